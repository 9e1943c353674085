/*
 * Configures how the installer entity maps to the dbo.TblInstaller table under Entity Framework
 * Code First. The key is an identity the database generates, the text and date columns get length
 * and type limits, and each installer must link to a store whose deletion does not cascade.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblInstallerMap : EntityTypeConfiguration<TblInstaller>
    {
        public TblInstallerMap()
        {
            // Primary Key
            this.HasKey(t => t.InstallerID);

            // Properties
            this.Property(t => t.InstallerID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // Not null and at most 150 characters, so Entity Framework validation rejects a
            // missing or longer name when saving.
            this.Property(t => t.InstallerName)
                .IsRequired()
                .HasMaxLength(150);

            this.Property(t => t.Tel)
                .HasMaxLength(50);

            this.Property(t => t.Mob)
                .HasMaxLength(50);

            this.Property(t => t.Address)
                .HasMaxLength(50);

            // Both dates are stored as SQL date, so a value of 14:30 on a given day is read back
            // at midnight.
            this.Property(t => t.InstallerStartDate)
                .HasColumnType("date");

            this.Property(t => t.InstallerEndDate)
                .HasColumnType("date");

            this.Property(t => t.Description)
                .HasMaxLength(250);

            // Table & Column Mappings
            this.ToTable("TblInstaller", "dbo");

            // Relationships
            this.HasRequired(t => t.TblStore)
                .WithMany(t => t.TblInstallers)
                .HasForeignKey(t => t.StoreID)
                .WillCascadeOnDelete(false);
        }
    }
}
