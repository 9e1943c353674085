/*
 * Entity for one row of an account document. It carries a debit amount, a creditor amount, a
 * description and a row index, plus IDs for the bank, cash box, customer and other linked records.
 * AccountID ties it to its TblAccount header. It has two customer navigations and a set of
 * TblCheck rows.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblAccountDetail
    {
        public TblAccountDetail()
        {
            // Empty set, so checks can be attached without a null check.
            this.TblChecks = new HashSet<TblCheck>();
        }
    
        public long AccountDetailsID { get; set; }
        public decimal Debit { get; set; }
        public decimal Creditor { get; set; }
        public long CustomerID { get; set; }
        public string RowDescription { get; set; }
        public long AccountID { get; set; }
        public int DraftCostID { get; set; }
        public int BankId { get; set; }
        public int PayReceiptID { get; set; }
        public long CreditorID { get; set; }
        public long DebitID { get; set; }
        public int RowIndex { get; set; }
        public int CashID { get; set; }
        public int SalesManID { get; set; }
    
        public virtual TblBank TblBank { get; set; }
        public virtual TblCash TblCash { get; set; }
        public virtual TblCustomer TblCustomer { get; set; }
        public virtual TblCustomer TblCustomer1 { get; set; }
        public virtual TblAccount TblAccount { get; set; }
        public virtual ICollection<TblCheck> TblChecks { get; set; }
    }
}
