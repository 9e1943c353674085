/*
 * Maps the message entity to dbo.TblMessage with a database-generated identity key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblMessageMap : EntityTypeConfiguration<TblMessage>
    {
        public TblMessageMap()
        {
            // Primary Key
            this.HasKey(t => t.MessageID);

            // Properties
            this.Property(t => t.MessageID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // MessageName must be non-null and no longer than 250 characters for a save to pass
            // validation.
            this.Property(t => t.MessageName)
                .IsRequired()
                .HasMaxLength(250);

            // Table & Column Mappings
            this.ToTable("TblMessage", "dbo");
        }
    }
}
