/*
 * Holds one row of an accounting printout, with customer, amounts, description, operation, date
 * and document number, and has no logic of its own.
 */
using System;

namespace BellaVan.Classes
{
    public class AccountingPrint
    {
        public Int64 CostomerCode { get; set; }
        public string CustomerName { get; set; }
        public decimal Debit { get; set; }
        public decimal Creditor { get; set; }
        /// <summary>
        /// These and OperationDate and TotalAmount are nullable, so a row may leave them unset,
        /// while Debit and Creditor default to zero.
        /// </summary>
        public decimal? DebitID { get; set; }
        public decimal? CreditorID { get; set; }
        public string RowDescription { get; set; }
        public string Operation { get; set; }
        public DateTime? OperationDate { get; set; }
        public Int64 DocumentNumber { get; set; }
        public decimal? TotalAmount { get; set; }
        public AccountingPrint()
        {
        }
    }
}
