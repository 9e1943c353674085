/*
 * Describes a check held under an account-detail row, with its number, amount, date and bank. It
 * carries references to the bank, the reference kind and the account detail, and a single status
 * record reference.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblCheck
    {
        public long AccountDetailsID { get; set; }
        public long CheckID { get; set; }
        public byte CheckType { get; set; }
        public long CheckNumber { get; set; }
        public string Jari { get; set; }
        public int BankId { get; set; }
        /// <summary>
        /// Amount is a whole long, so it cannot store fractional values.
        /// </summary>
        public long Amount { get; set; }
        public Nullable<int> BranchCode { get; set; }
        public string BranchName { get; set; }
        public System.DateTime CheckDate { get; set; }
        public long ParentID { get; set; }
        public int RefrenceID { get; set; }
        public string Description { get; set; }
        public long ClientCheckID { get; set; }
    
        public virtual TblAccountDetail TblAccountDetail { get; set; }
        public virtual TblBank TblBank { get; set; }
        public virtual TblChekRefrence TblChekRefrence { get; set; }
        public virtual TblCheckStatus TblCheckStatus { get; set; }
    }
}
