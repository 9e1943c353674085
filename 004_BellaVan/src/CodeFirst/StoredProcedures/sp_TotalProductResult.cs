/*
 * Holds one row of per-product totals for a repository. Sales, sales returns, purchases, purchase
 * returns and pre-invoice quantities each come in three numbered variants. The row also carries
 * the product count, the last prices and the total prices. Every value property is nullable and
 * nothing is computed.
 */
using System;
using System.Data.Linq;
using System.Windows.Forms;

namespace BellaVan.CodeFirst.StoredProcedures
{
    public partial class sp_TotalProductResult
    {

        public System.Nullable<long> ProductId { get; set; }

        public System.Nullable<long> ParentId { get; set; }

        public string productname { get; set; }

        /// <summary>
        /// Each quantity group has suffixes 1, 2 and 3; nothing here converts between them or sums
        /// them.
        /// </summary>
        public System.Nullable<decimal> TotalQuantitySales1 { get; set; }

        public System.Nullable<decimal> TotalQuantitySales2 { get; set; }

        public System.Nullable<decimal> TotalQuantitySales3 { get; set; }

        public System.Nullable<decimal> TotalQuantityReturnOfSales1 { get; set; }

        public System.Nullable<decimal> TotalQuantityReturnOfSales2 { get; set; }

        public System.Nullable<decimal> TotalQuantityReturnOfSales3 { get; set; }

        public System.Nullable<decimal> TotalQuantityBuy1 { get; set; }

        public System.Nullable<decimal> TotalQuantityBuy2 { get; set; }

        public System.Nullable<decimal> TotalQuantityBuy3 { get; set; }

        public System.Nullable<decimal> TotalQuantityReturnOfBuy1 { get; set; }

        public System.Nullable<decimal> TotalQuantityReturnOfBuy2 { get; set; }

        public System.Nullable<decimal> TotalQuantityReturnOfBuy3 { get; set; }

        public System.Nullable<decimal> TotalQuantityPreInvoice1 { get; set; }

        public System.Nullable<decimal> TotalQuantityPreInvoice2 { get; set; }

        public System.Nullable<decimal> TotalQuantityPreInvoice3 { get; set; }

        /// <summary>
        /// ProductTotalCount is held as loaded. With TotalQuantityBuy1 10 and TotalQuantitySales1
        /// 4, this class does not set it to 6.
        /// </summary>
        public System.Nullable<decimal> ProductTotalCount { get; set; }

        public System.Nullable<int> RepositoryID { get; set; }

        public string RepositoryName { get; set; }

        public System.Nullable<int> RepositoryCod { get; set; }

        public string RepositoryTel { get; set; }

        /// <summary>
        /// The last buy and sales prices are kept apart from the total price fields.
        /// </summary>
        public System.Nullable<decimal> LastBuyePrice { get; set; }

        public System.Nullable<decimal> LastSalesPrice { get; set; }

        /// <summary>
        /// Both total prices are nullable decimals that are independent of the quantities.
        /// </summary>
        public System.Nullable<decimal> TotalPriceBuye { get; set; }

        public System.Nullable<decimal> TotalPriceSeals { get; set; }
    }
}
