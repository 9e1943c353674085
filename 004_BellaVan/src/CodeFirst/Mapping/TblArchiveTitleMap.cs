/*
 * Maps TblArchiveTitle to dbo.TblArchiveTitle with an identity key, a required name of up to 250
 * characters, an unbounded description and a datetime creation date. It declares no relationships
 * of its own; archives link to it from their own mapping.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblArchiveTitleMap : EntityTypeConfiguration<TblArchiveTitle>
    {
        public TblArchiveTitleMap()
        {
            // Table Name
            this.ToTable("TblArchiveTitle", "dbo");

            this.HasKey(t => t.ArchiveTitleID);

            this.Property(t => t.ArchiveTitleID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            this.Property(t => t.ArchiveTitleName).HasMaxLength(250).IsRequired();
            this.Property(t => t.ArchiveDescription).IsMaxLength();
            this.Property(t => t.DateOfCreate).HasColumnType("datetime");
        }
    }
}
