/*
 * Joins a salesman to a product with share and profit percentages and a total. The int SalesManID
 * and long ProductID match the key types of TblSalesMan and TblProduct, the two navigation
 * targets.
 */
namespace BellaVan.CodeFirst
{
    public class TblSalesManShare
    {
        public int SalesManID { get; set; }
        public long ProductID { get; set; }
        public long SalesManShareID { get; set; }
        public decimal SharePercent { get; set; }
        public decimal ShareTotal { get; set; }
        public byte Recycle { get; set; }
        public decimal ProfitPercentOfRepresentation { get; set; }
        public decimal SharePercentOfProfit { get; set; }
    
        public virtual TblSalesMan TblSalesMan { get; set; }
        public virtual TblProduct TblProduct { get; set; }
    }
}
