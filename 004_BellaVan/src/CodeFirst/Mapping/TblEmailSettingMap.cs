/*
 * Maps TblEmailSetting onto dbo.TblEmailSetting: an identity key, required SMTP, user name and
 * password columns, and an optional description. Factories point to a row here through their
 * SendEmailFromEmailID link.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblEmailSettingMap : EntityTypeConfiguration<TblEmailSetting>
    {
        public TblEmailSettingMap(): base()
        {
            this.ToTable("TblEmailSetting", "dbo");
            this.HasKey(t => t.EmailID);
            this.Property(t => t.EmailID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            // SmTP, EmailUserName and EmailPassword are all NOT NULL, so a row cannot be saved
            // without each of them.
            this.Property(t => t.SmTP)
                .HasMaxLength(150)
                .IsRequired();

            this.Property(t => t.EmailUserName)
                .HasMaxLength(250)
                .IsRequired();

            this.Property(t => t.EmailPassword)
                .HasMaxLength(250)
                .IsRequired();

            // Only EmailDescription may be null, up to 350 long.
            this.Property(t => t.EmailDescription)
                .HasMaxLength(350);

      
        }
    }
}
