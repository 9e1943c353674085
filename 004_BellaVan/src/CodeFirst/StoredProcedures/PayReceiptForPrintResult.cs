/*
 * Holds one payment or receipt document row prepared for printing. It carries the document header,
 * the amount, and optional check, branch and bank details as settable properties.
 */
using System;
namespace BellaVan.CodeFirst.StoredProcedures
{
    
    
    public partial class PayReceiptForPrintResult
    {
        
        public long MainDocumentID { get; set; }
        
        public long AccountID { get; set; }
        
        public string DocumentNumber { get; set; }
        
        /// <summary>
        /// Date is non-nullable, unlike CheckDate, so a row where it is never set shows
        /// DateTime.MinValue.
        /// </summary>
        public System.DateTime Date { get; set; }
        
        public string Operation { get; set; }
        
        public System.Nullable<decimal> Amount { get; set; }
        
        public string RowDescription { get; set; }
        
        public string Description { get; set; }
        
        public System.Nullable<long> DraftID { get; set; }
        
        /// <summary>
        /// The check fields are nullable or strings, so a row without a check can leave all of them
        /// empty.
        /// </summary>
        public System.Nullable<long> CheckNumber { get; set; }
        
        public string Jari { get; set; }
        
        public System.Nullable<System.DateTime> CheckDate { get; set; }
        
        public string BranchName { get; set; }
        
        public System.Nullable<int> BranchCode { get; set; }
        
        public string BankName { get; set; }
        
        /// <summary>
        /// PayReceiptId is an int, while the other identifiers here are longs.
        /// </summary>
        public int PayReceiptId { get; set; }
    }
}
