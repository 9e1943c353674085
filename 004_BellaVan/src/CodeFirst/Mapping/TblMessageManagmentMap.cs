/*
 * Maps the message management entity to dbo.TblMessageManagment with an identity key, three
 * datetime columns and an unbounded description, and no relationships.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblMessageManagmentMap : EntityTypeConfiguration<TblMessageManagment>
    {
        public TblMessageManagmentMap()
        {
            // Primary Key
            this.HasKey(t => t.MessageID);

            // Properties
            this.Property(t => t.MessageID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // These datetime columns keep the time of day, rounded to steps of about 3
            // milliseconds, and only hold dates from 1753 on.
            this.Property(t => t.MessageDateTime)
                .HasColumnType("datetime");

            this.Property(t => t.MessageSendFromDateTime)
                .HasColumnType("datetime");

            this.Property(t => t.MessageSendToDateTime)
                .HasColumnType("datetime");

            // Description is nvarchar(max) with no length check.
            this.Property(t => t.Description)
                .IsMaxLength();

            // Table & Column Mappings
            this.ToTable("TblMessageManagment", "dbo");
        }
    }
}
