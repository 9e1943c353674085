/*
 * Maps TblFestivalDetail onto dbo.TblFestivalDetails, a detail row linking one festival to one
 * product with a required SerialNumber.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblFestivalDetailMap : EntityTypeConfiguration<TblFestivalDetail>
    {
        public TblFestivalDetailMap(): base()
        {
            // The table name is plural and does not match the class name, so renaming it here
            // changes which table is used.
            this.ToTable("TblFestivalDetails", "dbo");
            this.HasKey(t => t.FestivalDetailsID);
            this.Property(t => t.FestivalDetailsID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            this.Property(t => t.SerialNumber)
                .HasMaxLength(50)
                .IsRequired();

      
            // Both foreign keys are NOT NULL. Deleting a festival or product that still has detail
            // rows fails, because cascade is off.
            HasRequired<TblFestival>(t => t.TblFestival).WithMany(p => p.TblFestivalDetails).HasForeignKey(t => t.FestivalID).WillCascadeOnDelete(false);
            HasRequired<TblProduct>(t => t.TblProduct).WithMany(p => p.TblFestivalDetails).HasForeignKey(t => t.ProductID).WillCascadeOnDelete(false);
        }
    }
}
