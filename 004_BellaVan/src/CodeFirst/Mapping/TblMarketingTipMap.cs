/*
 * Maps TblMarketingTip onto dbo.TblMarketingTip, with an identity TipID key and required Topic and
 * TipText columns.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
namespace BellaVan.CodeFirst.Mapping
{
    public class TblMarketingTipMap : EntityTypeConfiguration<TblMarketingTip>
    {
        public TblMarketingTipMap(): base()
        {
            this.ToTable("TblMarketingTip", "dbo");
            this.HasKey(t => t.TipID);
            this.Property(t => t.TipID)
                  .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);;

            // Topic and TipText are both NOT NULL, capped at 100 and 500.
            this.Property(t => t.Topic)
                .IsRequired()
                .HasMaxLength(100);

            this.Property(t => t.TipText)
                .IsRequired()
                .HasMaxLength(500);

      
        }
    }
}
