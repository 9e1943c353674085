/*
 * Maps TblSmsSetting to dbo.TblSmsSetting with a database-generated key and three required string
 * columns holding an SMS number, user name and password.
 */
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblSmsSettingMap : EntityTypeConfiguration<TblSmsSetting>
    {
        public TblSmsSettingMap()
        {
            // Primary Key
            this.HasKey(t => t.SmsID);

            // Properties
            this.Property(t => t.SMSNumber)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.SmsUserName)
                .IsRequired()
                .HasMaxLength(50);

            // IsRequired makes the column NOT NULL, so EF validation rejects a null password on
            // SaveChanges; the password gets 250 characters, more than the other two fields.
            this.Property(t => t.SmsPassword)
                .IsRequired()
                .HasMaxLength(250);

            // Table & Column Mappings
            this.ToTable("TblSmsSetting", "dbo");

            // The key is an identity column, so any value set in code before insert is replaced by
            // the database.
            this.Property(t => t.SmsID)
            .HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);




        }


    }
}
