/*
 * Maps the send information main entity onto dbo.TblSendInformationMain: an identity key, a send
 * date, user and system descriptions, five file paths and a message header, with each row tied to
 * one factory.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblSendInformationMainMap : EntityTypeConfiguration<TblSendInformationMain>
    {
        public TblSendInformationMainMap()
        {
            // Primary Key
            this.HasKey(t => t.SendInformationID);

            // Properties
            Property(t => t.SendInformationID)
                        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(t => t.SendInformationDate)
               .HasColumnType("datetime");
            Property(t => t.UserDescription)
               .IsMaxLength();
            Property(t => t.SystemDescription)
               .IsMaxLength();
            // The five file path columns are nvarchar(max), so no path is cut short by a length
            // limit, and without IsRequired unused ones may be null.
            Property(t => t.FilePath1)
               .IsMaxLength();
            Property(t => t.FilePath2)
               .IsMaxLength();
            Property(t => t.FilePath3)
               .IsMaxLength();
            Property(t => t.FilePath4)
               .IsMaxLength();
            Property(t => t.FilePath5)
               .IsMaxLength();
            // MessageHeader is capped at 500 characters, and a longer header fails validation on
            // save.
            Property(t => t.MessageHeader)
               .HasMaxLength(500);

            // Table & Column Mappings
            this.ToTable("TblSendInformationMain", "dbo");

            // Relationships
            this.HasRequired(t => t.TblFactory)
                .WithMany(p => p.TblSendInformationMains)
                .HasForeignKey(t => t.FactoryID)
                .WillCascadeOnDelete(false);

        }
    }
}
