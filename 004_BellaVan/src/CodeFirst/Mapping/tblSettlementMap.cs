/*
 * Maps tblSettlement to dbo.tblSettlement with an identity key ID and a required Settlement string
 * of at most 50 characters.
 */
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class tblSettlementMap : EntityTypeConfiguration<tblSettlement>
    {
        public tblSettlementMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Properties
            this.Property(t => t.Settlement)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("tblSettlement", "dbo");

            // ID is generated by the database, so a new row is inserted without a key value.
            this.Property(t => t.ID)
            .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);



        }


    }
}
