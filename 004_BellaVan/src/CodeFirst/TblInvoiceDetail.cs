/*
 * Holds one invoice line: product, quantities, unit price, totals, discount and tax figures, with
 * its salesman, repository and factory. It references the parent invoice.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblInvoiceDetail
    {
        public long InvoiceID { get; set; }
        public long InvoiceDetailsID { get; set; }
        public long ProductID { get; set; }
        /// <summary>
        /// All amounts are decimal and none is derived here. If TotalAmount is to equal Quantity ×
        /// UnitPrice, for example 2.5 × 4000 = 10000, the caller must set it.
        /// </summary>
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal DiscountPercent { get; set; }
        public int SalesManID { get; set; }
        public int RepositoryID { get; set; }
        /// <summary>
        /// Quantity2 and Quantity3 may be null, unlike Quantity, which reads 0 when unset.
        /// </summary>
        public Nullable<decimal> Quantity2 { get; set; }
        public Nullable<decimal> Quantity3 { get; set; }
        public string RowDescription { get; set; }
        public Nullable<System.DateTime> DateOfTsv { get; set; }
        public decimal TotalAmountTaxDiscount { get; set; }
        public decimal TaxCityPercent { get; set; }
        public decimal TaxCityAmount { get; set; }
        public decimal TaxPercent { get; set; }
        public decimal TaxAmount { get; set; }
        public int FactoryID { get; set; }
    
        public virtual TblFactory TblFactory { get; set; }
        public virtual TblRepository TblRepository { get; set; }
        public virtual TblSalesMan TblSalesMan { get; set; }
        public virtual TblProduct TblProduct { get; set; }
        public virtual TblInvoice TblInvoice { get; set; }
    }
}
