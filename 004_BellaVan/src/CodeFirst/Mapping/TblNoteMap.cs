/*
 * Maps notes to dbo.TblNote, each required to belong to one user and one store through non-null
 * foreign keys. Neither link cascades, so the database rejects deleting a user or store that still
 * has notes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblNoteMap : EntityTypeConfiguration<TblNote>
    {
        public TblNoteMap()
        {
            // Primary Key
            this.HasKey(t => t.NoteID);

            // Properties
            this.Property(t => t.NoteID)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);

            // datetime keeps the time of day, unlike a date column.
            this.Property(t => t.NoteDateChange)
                .HasColumnType("datetime");

            // Note text is unbounded, stored as nvarchar(max).
            this.Property(t => t.NoteText)
                .IsMaxLength();

            // Table & Column Mappings
            this.ToTable("TblNote", "dbo");

            // Relationships
            this.HasRequired(t => t.TblUser)
                .WithMany(t => t.TblNotes)
                .HasForeignKey(t => t.UserID)
                .WillCascadeOnDelete(false);

            // Notes reference a store as well as a user, so both parents must exist when a note is
            // saved.
            this.HasRequired(t => t.TblStore)
                .WithMany(t => t.TblNotes)
                .HasForeignKey(t => t.StoreID)
                .WillCascadeOnDelete(false);

        }
    }
}
