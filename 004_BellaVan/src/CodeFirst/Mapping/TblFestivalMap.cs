/*
 * Maps TblFestival onto dbo.TblFestival, with an identity key, a date-only FestivalDate and a
 * required store link.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblFestivalMap : EntityTypeConfiguration<TblFestival>
    {
        public TblFestivalMap(): base()
        {
            this.ToTable("TblFestival", "dbo");
            this.HasKey(t => t.FestivalID);
            this.Property(t => t.FestivalID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            // The date type keeps only the calendar day, so any time part of the DateTime is
            // dropped.
            this.Property(t => t.FestivalDate)
                .HasColumnType("date");

      
            // Every festival belongs to one store. Cascade is off, so a store with festivals
            // cannot be deleted directly.
            HasRequired<TblStore>(t => t.TblStore).WithMany(p => p.TblFestivals).HasForeignKey(t => t.StoreID).WillCascadeOnDelete(false);
        }
    }
}
