/*
 * Holds one row of a complete customer report that combines account and invoice details. Each row
 * carries the document, operation, reference, debit and creditor sides, three quantities with unit
 * names, amounts and repository. It is a plain property bag with no logic.
 */
using System;
using System.Data.Linq;
using System.Windows.Forms;

namespace BellaVan.CodeFirst.StoredProcedures
{
    public partial class sp_Report_Customer_CompleteResult
    {

        /// <summary>
        /// The identifier properties are non-nullable, so an unset row has zeros rather than null.
        /// </summary>
        public long MainDocumentID { get; set; }

        public long AccountID { get; set; }

        public long AccountDetailsID { get; set; }

        public long InvoiceDetailsID { get; set; }

        public long InvoiceID { get; set; }

        public string DocumentNumber { get; set; }

        public System.Nullable<System.DateTime> Date { get; set; }

        public string Operation { get; set; }

        public string RefrenceName { get; set; }

        public System.Nullable<long> DebitID { get; set; }

        public System.Nullable<long> CreditorID { get; set; }

        /// <summary>
        /// Quantity1 to Quantity3 pair with UnitName1 to UnitName3 only by their number; nothing
        /// here converts between units.
        /// </summary>
        public System.Nullable<decimal> Quantity1 { get; set; }

        public System.Nullable<decimal> Quantity2 { get; set; }

        public System.Nullable<decimal> Quantity3 { get; set; }

        /// <summary>
        /// UnitPrice is a non-nullable decimal, unlike Debit, Creditor and TotalAmount.
        /// </summary>
        public decimal UnitPrice { get; set; }

        public System.Nullable<decimal> Debit { get; set; }

        public System.Nullable<decimal> Creditor { get; set; }

        /// <summary>
        /// TotalAmount is not computed from quantity and price. For Quantity1 2 and UnitPrice 50,
        /// it holds the loaded value, which is not necessarily 100.
        /// </summary>
        public System.Nullable<decimal> TotalAmount { get; set; }

        public string RowDescription { get; set; }

        public System.Nullable<System.DateTime> DateTimeOFRegister { get; set; }

        /// <summary>
        /// RefrenceID is an int, while DebitID and CreditorID are nullable longs.
        /// </summary>
        public int RefrenceID { get; set; }

        public int RepositoryID { get; set; }

        public string RepositoryName { get; set; }

        public int RepositoryCod { get; set; }

        public string UnitName1 { get; set; }

        public string UnitName2 { get; set; }

        public string UnitName3 { get; set; }

        public string AccountType { get; set; }
    }
}
