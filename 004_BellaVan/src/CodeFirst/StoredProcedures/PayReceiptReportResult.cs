/*
 * Holds one row of a payment and receipt report, with separate debit and creditor sides. Every
 * value property is nullable, so any column may be absent.
 */
using System;
namespace BellaVan.CodeFirst.StoredProcedures
{
    
    
    public partial class PayReceiptReportResult
    {
        
        public System.Nullable<long> AccountID { get; set; }
        
        public System.Nullable<System.DateTime> Date { get; set; }
        
        public string operation { get; set; }
        
        public string CustomerName { get; set; }
        
        public System.Nullable<long> DebitID { get; set; }
        
        public System.Nullable<long> CreditorID { get; set; }
        
        /// <summary>
        /// Debit and Creditor are separate nullable decimals. A row can have Debit 500 and Creditor
        /// null, so code that combines them must treat null as its own case.
        /// </summary>
        public System.Nullable<decimal> Debit { get; set; }
        
        public System.Nullable<decimal> Creditor { get; set; }
        
        public System.Nullable<long> PayReceiptID { get; set; }
        
        public string RowDescription { get; set; }
        
        public System.Nullable<System.DateTime> AccountDateTimeRegister { get; set; }
        
        /// <summary>
        /// TotalAmount is stored as given; nothing here derives it from Debit and Creditor.
        /// </summary>
        public System.Nullable<decimal> TotalAmount { get; set; }
    }
}
