/*
 * Maps the location entity to dbo.TblLocation with an identity key generated by the database.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblLocationMap : EntityTypeConfiguration<TblLocation>
    {
        public TblLocationMap()
        {
            // Primary Key
            this.HasKey(t => t.LocationID);

            // Properties
            this.Property(t => t.LocationID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // The name must be present and at most 250 characters long, or saving fails
            // validation.
            this.Property(t => t.LocationName)
                .IsRequired()
                .HasMaxLength(250);

            // Table & Column Mappings
            this.ToTable("TblLocation", "dbo");
        }
    }
}
