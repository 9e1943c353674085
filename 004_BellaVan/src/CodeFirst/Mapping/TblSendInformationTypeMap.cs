/*
 * Maps the send information type entity onto dbo.TblSendInformationType with an identity key, a
 * required name of up to 50 characters, and a picture.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblSendInformationTypeMap : EntityTypeConfiguration<TblSendInformationType>
    {
        public TblSendInformationTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.SendInformationTypeID);

            // Properties
            Property(t => t.SendInformationTypeID)
                        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(t => t.SendInformationTypeName)
                .IsRequired()
                .HasMaxLength(50);
            // The image SQL type stores the picture's raw bytes in an unbounded binary column.
            Property(t => t.SendInformationImage)
               .HasColumnType("image");

            // Table & Column Mappings
            this.ToTable("TblSendInformationType", "dbo");
        }
    }
}
