/*
 * Maps the send information detail entity onto dbo.TblSendInformationDetails, a plural table name
 * that differs from the class. Each detail row belongs to one send information main row and one
 * product, carries a required serial number of up to 50 characters, and records, for each channel,
 * when it was sent and any error text.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblSendInformationDetailMap : EntityTypeConfiguration<TblSendInformationDetail>
    {
        public TblSendInformationDetailMap()
        {
            // Primary Key
            this.HasKey(t => t.SendInformationDetailsID);

            // Properties
            Property(t => t.SendInformationDetailsID)
                        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(t => t.SerialNumber)
               .IsRequired()
               .HasMaxLength(50);
            // Each channel has its own send time. The datetime type cannot hold dates before 1753,
            // so saving a DateTime left at its default of year 1 fails unless the property is
            // nullable.
            Property(t => t.DateTimeSendToWebSite)
               .HasColumnType("datetime");
            Property(t => t.DateTimeSentToEmail)
               .HasColumnType("datetime");
            Property(t => t.DateTimeSentToFax)
               .HasColumnType("datetime");
            Property(t => t.DateTimeSentToSms)
               .HasColumnType("datetime");
            Property(t => t.DateTimeSentToTel)
               .HasColumnType("datetime");
            // The error texts are nvarchar(max), so an error message of any length fits without
            // truncation.
            Property(t => t.SendToWebSiteErrorDescription)
               .IsMaxLength();
            Property(t => t.SendToEmailErrorDescription)
               .IsMaxLength();
            Property(t => t.SendToFaxErrorDescription1)
               .IsMaxLength();
            Property(t => t.SendToSmsErrorDescription1)
               .IsMaxLength();
            Property(t => t.SendToTellErrorDescription1)
               .IsMaxLength();

            // Table & Column Mappings
            this.ToTable("TblSendInformationDetails", "dbo");

            // Relationships
            this.HasRequired(t => t.TblSendInformationMain)
                .WithMany(p => p.TblSendInformationDetails)
                .HasForeignKey(t => t.SendInformationID)
                .WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblProduct)
                .WithMany(p => p.TblSendInformationDetails)
                .HasForeignKey(t => t.ProductID)
                .WillCascadeOnDelete(false);

        }
    }
}
