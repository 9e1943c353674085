/*
 * Maps TblUnit to dbo.TblUnit with an identity key UnitID and a required UnitName of at most 50
 * characters; no relationships are set here.
 */
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblUnitMap : EntityTypeConfiguration<TblUnit>
    {
        public TblUnitMap()
        {
            // Primary Key
            this.HasKey(t => t.UnitID);

            // Properties
            this.Property(t => t.UnitName)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("TblUnit", "dbo");

            // UnitID is filled by the database on insert and read back by EF.
            this.Property(t => t.UnitID)
            .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);



        }


    }
}
