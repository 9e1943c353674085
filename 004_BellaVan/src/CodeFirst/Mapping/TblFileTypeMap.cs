/*
 * Maps TblFileType onto dbo.TblFileType, with an identity key and a required FileTypeName capped
 * at 50.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblFileTypeMap : EntityTypeConfiguration<TblFileType>
    {
        public TblFileTypeMap(): base()
        {
            this.ToTable("TblFileType", "dbo");
            this.HasKey(t => t.FileTypeID);
            // FileTypeID is assigned by the database on insert.
            this.Property(t => t.FileTypeID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            this.Property(t => t.FileTypeName)
                .HasMaxLength(50)
                .IsRequired();

      
        }
    }
}
