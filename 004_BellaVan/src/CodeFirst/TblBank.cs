/*
 * Holds one bank entry with its branch and contact text, the owning customer's ID and an optional
 * account ID, plus links to that customer and to its checks and account details.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblBank
    {
        public TblBank()
        {
            this.TblChecks = new HashSet<TblCheck>();
            this.TblAccountDetails = new HashSet<TblAccountDetail>();
        }

        public int BankId { get; set; }
        public string BankName { get; set; }
        public int AsanBankID { get; set; }
        public byte Recycle { get; set; }
        public string Branch { get; set; }
        public string Jari { get; set; }
        public string Address { get; set; }
        public string Tel { get; set; }
        public Nullable<byte> Type { get; set; }
        public string BankCod { get; set; }
        public string Description { get; set; }
        public long CustomerID { get; set; }
        /// <summary>
        /// Null here means no account is set. CustomerID is a plain long, so it reads 0 when it was
        /// never assigned.
        /// </summary>
        public Nullable<int> AccID { get; set; }
    
        public virtual TblCustomer TblCustomer { get; set; }
        public virtual ICollection<TblCheck> TblChecks { get; set; }
        public virtual ICollection<TblAccountDetail> TblAccountDetails { get; set; }
    }
}
