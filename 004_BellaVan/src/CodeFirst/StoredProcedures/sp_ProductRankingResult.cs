/*
 * Holds one product ranking row with sales, returns, and sales after returns. ProductId and
 * ParentId are non-nullable longs, while Rank and the totals may be null.
 */
namespace BellaVan.CodeFirst.StoredProcedures
{

    public partial class sp_ProductRankingResult
    {

        public long? Rank { get; set; }

        public long ProductId { get; set; }

        public long ParentId { get; set; }

        public string productname { get; set; }

        public decimal? TotalSales { get; set; }

        public decimal? TotalReturn { get; set; }

        public decimal? TotalSalesAfterReturn { get; set; }
    }
}
