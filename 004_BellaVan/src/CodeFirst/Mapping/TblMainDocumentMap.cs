/*
 * Maps the main document entity to dbo.TblMainDocument with only a database-generated key and a
 * required store link. No column lengths or types are set here, so other properties follow Entity
 * Framework conventions. Deleting a store that still has documents is blocked because the link
 * does not cascade.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblMainDocumentMap : EntityTypeConfiguration<TblMainDocument>
    {
        public TblMainDocumentMap()
        {
            // Primary Key
            this.HasKey(t => t.MainDocumentID);

            // Properties
            this.Property(t => t.MainDocumentID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // Table & Column Mappings
            this.ToTable("TblMainDocument", "dbo");

            // Relationships
            this.HasRequired(t => t.TblStore)
                .WithMany(t => t.TblMainDocuments)
                .HasForeignKey(t => t.StoreID)
                .WillCascadeOnDelete(false);
        }
    }
}
