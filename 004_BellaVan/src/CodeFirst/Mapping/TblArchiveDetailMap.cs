/*
 * Maps TblArchiveDetail to dbo.TblArchiveDetails. Each row is a file entry that must belong to one
 * TblArchiveMain through ArchiveMainID, and there is no cascade delete.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblArchiveDetailMap : EntityTypeConfiguration<TblArchiveDetail>
    {
        public TblArchiveDetailMap()
        {
            // Table Name
            this.ToTable("TblArchiveDetails", "dbo");

            this.HasKey(t => t.ArchiveDetailsID);

            this.Property(t => t.ArchiveDetailsID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            this.Property(t => t.ArchiveDetialsDescription).IsMaxLength();
            this.Property(t => t.ArchiveFile).IsMaxLength();
            // IsUnicode(false) makes the extension a non-Unicode varchar(10) column instead of
            // nvarchar.
            this.Property(t => t.ArchiveFileExtension).HasMaxLength(10).IsUnicode(false);
            this.Property(t => t.FileName).HasMaxLength(150).IsRequired();
            // Path and FileName are both required, so a row cannot be saved if either is null.
            this.Property(t => t.Path).IsMaxLength().IsRequired();

            // Relationships
            this.HasRequired(t => t.TblArchiveMain).WithMany(p => p.TblArchiveDetails).HasForeignKey(t => t.ArchiveMainID).WillCascadeOnDelete(false);

        }
    }
}
