/*
 * Holds one row of a product report with no logic. Each row carries the document, operation and
 * reference, three quantities and three totals with unit names, the unit price, the invoice time
 * and type, and the repository.
 */
using System;
using System.Data.Linq;
using System.Windows.Forms;

namespace BellaVan.CodeFirst.StoredProcedures
{
    public partial class sp_Report_ProductResult
    {

        public long MainDocumentID { get; set; }

        public long InvoiceDetailsID { get; set; }

        public long InvoiceID { get; set; }

        public string DocumentNumber { get; set; }

        public System.Nullable<System.DateTime> Date { get; set; }

        public string Operation { get; set; }

        public string RefrenceName { get; set; }

        /// <summary>
        /// Quantity1 is non-nullable, while Quantity2 and Quantity3 may be null.
        /// </summary>
        public decimal Quantity1 { get; set; }

        public System.Nullable<decimal> Quantity2 { get; set; }

        public System.Nullable<decimal> Quantity3 { get; set; }

        public System.Nullable<decimal> UnitPrice { get; set; }

        /// <summary>
        /// TotalAmount1 to TotalAmount3 are held as loaded; none of them is derived from UnitPrice
        /// and the quantities here.
        /// </summary>
        public System.Nullable<decimal> TotalAmount1 { get; set; }

        public System.Nullable<decimal> TotalAmount2 { get; set; }

        public System.Nullable<decimal> TotalAmount3 { get; set; }

        public string RowDescription { get; set; }

        public System.Nullable<System.DateTime> InvoiceSystemDateTime { get; set; }

        /// <summary>
        /// InvoiceType is a plain int with no named values in this class.
        /// </summary>
        public int InvoiceType { get; set; }

        public int RepositoryID { get; set; }

        public string RepositoryName { get; set; }

        public int RepositoryCod { get; set; }

        public string UnitName1 { get; set; }

        public string UnitName2 { get; set; }

        public string UnitName3 { get; set; }
    }
}
