/*
 * Maps the sales man share entity onto dbo.TblSalesManShare, which ties one sales man to one
 * product and stores share and profit figures in money columns.
 */
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace BellaVan.CodeFirst.Mapping
{
    public class TblSalesManShareMap : EntityTypeConfiguration<TblSalesManShare>
    {
        public TblSalesManShareMap()
        {
            // Primary Key
            this.HasKey(t => t.SalesManShareID);

            // Properties
            Property(t => t.SalesManShareID)
                        .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
            // Percent values also use the money type with four decimals, so 12.5 percent is held
            // as 12.5000.
            Property(t => t.SharePercent)
               .HasColumnType("money");
            Property(t => t.ShareTotal)
               .HasColumnType("money");
            Property(t => t.ProfitPercentOfRepresentation)
               .HasColumnType("money");
            Property(t => t.SharePercentOfProfit)
               .HasColumnType("money");

            // Table & Column Mappings
            this.ToTable("TblSalesManShare", "dbo");

            // Relationships
            this.HasRequired(t => t.TblSalesMan)
                .WithMany(p => p.TblSalesManShares)
                .HasForeignKey(t => t.SalesManID)
                .WillCascadeOnDelete(false);
            this.HasRequired(t => t.TblProduct)
                .WithMany(p => p.TblSalesManShares)
                .HasForeignKey(t => t.ProductID)
                .WillCascadeOnDelete(false);

        }
    }
}
