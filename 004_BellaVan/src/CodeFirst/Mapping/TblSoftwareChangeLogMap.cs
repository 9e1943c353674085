/*
 * Maps TblSoftwareChangeLog to dbo.TblSoftwareChangeLog, with an identity key, a date-only
 * operation date, a required unlimited description and a short version string.
 */
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblSoftwareChangeLogMap : EntityTypeConfiguration<TblSoftwareChangeLog>
    {
        public TblSoftwareChangeLogMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Properties
            this.Property(t => t.DateOfOperation)
            .HasColumnType("date");

            // The description is NOT NULL and has no length cap.
            this.Property(t => t.Description)
                .IsRequired()
                .IsMaxLength();

            // Table & Column Mappings
            this.ToTable("TblSoftwareChangeLog", "dbo");
            this.Property(t => t.ID).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);
            // The lower-case version property is limited to 20 characters and stays nullable
            // because it is not marked required.
            this.Property(t => t.version).HasMaxLength(20);

        }


    }
}
