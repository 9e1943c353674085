/*
 * Maps TblImportance onto dbo.TblImportance, with an identity key and a required name capped at
 * 150.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblImportanceMap : EntityTypeConfiguration<TblImportance>
    {
        public TblImportanceMap(): base()
        {
            this.ToTable("TblImportance", "dbo");
            this.HasKey(t => t.ImportanceID);
            this.Property(t => t.ImportanceID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            // The lower-case property name is used as it stands on the entity.
            this.Property(t => t.importanceName)
                .HasMaxLength(150)
                .IsRequired();

      
        }
    }
}
