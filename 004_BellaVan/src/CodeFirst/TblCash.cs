/*
 * Describes a cash fund tied to a customer, a salesman and a user, with an active flag and an
 * optional account ID. The constructor creates its set of account details empty.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblCash
    {
        public TblCash()
        {
            this.TblAccountDetails = new HashSet<TblAccountDetail>();
        }

        public int CashID { get; set; }
        public string CashName { get; set; }
        public long CustomerID { get; set; }
        public int SalesManID { get; set; }
        public short UserID { get; set; }
        public byte Recycle { get; set; }
        /// <summary>
        /// This is nullable, so an account that was never set stays null rather than 0.
        /// </summary>
        public Nullable<long> AccID { get; set; }
        public int CashCod { get; set; }
        public bool IsActive { get; set; }
        public string Description { get; set; }
    
        public virtual TblSalesMan TblSalesMan { get; set; }
        public virtual TblCustomer TblCustomer { get; set; }
        public virtual TblUser TblUser { get; set; }
        public virtual ICollection<TblAccountDetail> TblAccountDetails { get; set; }
    }
}
