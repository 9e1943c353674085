/*
 * Maps the repository entity onto dbo.TblRepository: an identity key, a required name of up to 150
 * characters, and contact and description columns, each with its own limit.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblRepositoryMap : EntityTypeConfiguration<TblRepository>
    {
        public TblRepositoryMap()
        {
            // Primary Key
            this.HasKey(t => t.RepositoryID);

            // Properties
            Property(t => t.RepositoryID)
                        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            Property(t => t.RepositoryName)
                .IsRequired()
                .HasMaxLength(150);
            // Address and description are nvarchar(max) and so have no length check, while the
            // telephone column is capped at 150 characters and the mobile column at 50.
            Property(t => t.RepositoryAddress)
                .IsMaxLength();
            Property(t => t.RepositoryTel)
                .HasMaxLength(150);
            Property(t => t.RepositoryMob)
                .HasMaxLength(50);
            Property(t => t.RepositoryDescription)
                .IsMaxLength();

            // Table & Column Mappings
            this.ToTable("TblRepository", "dbo");
        }
    }
}
