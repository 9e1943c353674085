/*
 * Maps the installer type entity to dbo.TblInstallerType with an identity key that the database
 * fills in on insert.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblInstallerTypeMap : EntityTypeConfiguration<TblInstallerType>
    {
        public TblInstallerTypeMap()
        {
            // Primary Key
            this.HasKey(t => t.InstallerTypeID);

            // Properties
            this.Property(t => t.InstallerTypeID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // The name is required and capped at 250 characters, so saving a null or longer value
            // fails validation.
            this.Property(t => t.InstallerTypeName)
                .IsRequired()
                .HasMaxLength(250);

            // Table & Column Mappings
            this.ToTable("TblInstallerType", "dbo");
        }
    }
}
