/*
 * Maps location detail rows to dbo.TblLocationDetails, each tied to exactly one location through a
 * required LocationID. Cascade delete is off, so a location with detail rows cannot be deleted
 * until those rows are removed.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblLocationDetailMap : EntityTypeConfiguration<TblLocationDetail>
    {
        public TblLocationDetailMap()
        {
            // Primary Key
            this.HasKey(t => t.LocationDetailsID);

            // Properties
            this.Property(t => t.LocationDetailsID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // Optional text of at most 150 characters.
            this.Property(t => t.Description)
                .HasMaxLength(150);

            // Table & Column Mappings
            this.ToTable("TblLocationDetails", "dbo");

            // Relationships
            this.HasRequired(t => t.TblLocation)
                .WithMany(t => t.TblLocationDetails)
                .HasForeignKey(t => t.LocationID)
                .WillCascadeOnDelete(false);
        }
    }
}
