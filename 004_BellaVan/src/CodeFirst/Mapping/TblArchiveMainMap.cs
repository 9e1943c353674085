/*
 * Maps TblArchiveMain to dbo.TblArchiveMain with an identity key, a required name of up to 250
 * characters and two datetime columns. Each archive must sit under one TblArchiveTitle, and that
 * title cannot be deleted while archives refer to it.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblArchiveMainMap : EntityTypeConfiguration<TblArchiveMain>
    {
        public TblArchiveMainMap()
        {
            // Table Name
            this.ToTable("TblArchiveMain", "dbo");

            this.HasKey(t => t.ArchiveMainID);

            this.Property(t => t.ArchiveMainID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            this.Property(t => t.ArchiveDescription).IsMaxLength();
            this.Property(t => t.ArchiveName).HasMaxLength(250).IsRequired();
            // These columns use datetime, not the datetime2 used in the account mapping, so dates
            // before 1753 are rejected here.
            this.Property(t => t.ArchiveDate).HasColumnType("datetime");
            this.Property(t => t.LastUpGradeDate).HasColumnType("datetime");

            // Relationships
            this.HasRequired(t => t.TblArchiveTitle).WithMany(p => p.TblArchiveMains).HasForeignKey(t => t.ArchiveTitleID).WillCascadeOnDelete(false);

        }
    }
}
