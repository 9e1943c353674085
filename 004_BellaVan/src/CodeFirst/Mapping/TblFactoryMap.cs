/*
 * Maps TblFactory onto dbo.TblFactory, setting length caps on its contact, website and store
 * columns. It stores FactoryImage as an image column and Description without a length cap. Every
 * factory must reference one TblEmailSetting row through SendEmailFromEmailID.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblFactoryMap : EntityTypeConfiguration<TblFactory>
    {
        public TblFactoryMap(): base()
        {
            this.ToTable("TblFactory", "dbo");
            this.HasKey(t => t.FactoryID);
            this.Property(t => t.FactoryID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            // FactoryName is the only required column; the other text columns accept null.
            this.Property(t => t.FactoryName)
                .HasMaxLength(150)
                .IsRequired();

            this.Property(t => t.FactoryWebSiteAddress)
                .HasMaxLength(150);

            this.Property(t => t.FactorySmsCenterNumber)
                .HasMaxLength(50);

            this.Property(t => t.FactoryEmail)
                .HasMaxLength(50);

            this.Property(t => t.FactoryWebSiteUserName)
                .HasMaxLength(50);

            this.Property(t => t.FactoryWebSitePassword)
                .HasMaxLength(50);

            this.Property(t => t.FactoryFaxNumber)
                .HasMaxLength(50);

            // Unbounded nvarchar(max), unlike the capped columns around it.
            this.Property(t => t.Description)
                .IsMaxLength();

            // The image type stores the picture as binary data in the row.
            this.Property(t => t.FactoryImage)
                .HasColumnType("image");

            this.Property(t => t.StoreName)
                .HasMaxLength(150);

            this.Property(t => t.StoreCode)
                .HasMaxLength(50);

      
            // SendEmailFromEmailID is a NOT NULL key, so a factory cannot be saved without an
            // email setting. With cascade off, deleting an email setting still in use fails.
            HasRequired<TblEmailSetting>(t => t.TblEmailSetting).WithMany(p => p.TblFactories).HasForeignKey(t => t.SendEmailFromEmailID).WillCascadeOnDelete(false);
        }
    }
}
