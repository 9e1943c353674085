using System.Collections.Generic;

namespace BellaVan.Classes
{
    /// <summary>
    /// One invoice's profit and loss: sales, inventory, cost of sales and gross profit,
    /// with the gross profit as a percentage of net sales.
    /// </summary>
    public class InvoiceProfitLossResult
    {
        public InvoiceProfitLossResult()
        {
            // Lines is never null; its setter is private, so callers can only add to this one
            // list.
            Lines = new List<StatementLine>();
        }

        public CostMethod Method { get; set; }

        public List<StatementLine> Lines { get; private set; }

        public decimal GrossSales  { get; set; }
        public decimal NetSales    { get; set; }
        public decimal BeginInventory { get; set; }
        public decimal EndInventory   { get; set; }
        public decimal CostOfSales { get; set; }
        public decimal GrossProfit { get; set; }

        public decimal GrossProfitPercent
        {
            // Zero net sales gives 0 rather than dividing by zero. A gross profit of 250 on net
            // sales of 1000 gives 25.
            get { return NetSales == 0 ? 0 : GrossProfit * 100 / NetSales; }
        }
    }
}
