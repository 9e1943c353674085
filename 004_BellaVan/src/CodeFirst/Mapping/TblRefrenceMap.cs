/*
 * Maps the reference entity onto dbo.TblRefrence with an identity key, a required name and a
 * description, each capped at 150 characters.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblRefrenceMap : EntityTypeConfiguration<TblRefrence>
    {
        public TblRefrenceMap()
        {
            // Primary Key
            this.HasKey(t => t.RefrenceID);

            // Properties
            Property(t => t.RefrenceID)
                        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(t => t.RefrenceName)
                .IsRequired()
                .HasMaxLength(150);
            // Without IsRequired this column stays nullable, unlike the name above.
            Property(t => t.RefrenceDescription)
                .HasMaxLength(150);

            // Table & Column Mappings
            this.ToTable("TblRefrence", "dbo");
        }
    }
}
