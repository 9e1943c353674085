/*
 * Holds one row of per-customer totals as plain settable properties: contact details, account
 * identifiers, the total amount, and the last invoice and last payment dates.
 */
using System;
namespace BellaVan.CodeFirst.StoredProcedures
{

    public partial class CustomerTotalAmountResult
    {

        /// <summary>
        /// customerId, CustomerCod and accid are non-nullable longs, so an unset row reads 0 rather
        /// than null.
        /// </summary>
        public long customerId { get; set; }

        public string CustomerName { get; set; }

        public string CustomerMob { get; set; }

        public string CustomerTel { get; set; }

        public string CustomerAddress { get; set; }

        public long CustomerCod { get; set; }

        /// <summary>
        /// The total is nullable, so null and zero stay distinct, and code that sums these rows
        /// must handle null.
        /// </summary>
        public System.Nullable<decimal> CustomerTotalAmount { get; set; }

        public string AccountType { get; set; }

        public System.Nullable<System.DateTime> LastInvoiceDate { get; set; }

        public System.Nullable<System.DateTime> LastPayAndReceiptDate { get; set; }

        public string CustomerPostalCod { get; set; }

        public long accid { get; set; }

        public int CustomerAccType { get; set; }

        /// <summary>
        /// CustomerTypeCode is a byte, so it only holds values from 0 to 255.
        /// </summary>
        public byte CustomerTypeCode { get; set; }

        public System.Nullable<long> CustomerJoinParentID { get; set; }
    }
}
