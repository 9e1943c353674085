/*
 * Entity for an account document header: numbering fields, dates, the user and store that recorded
 * it, and foreign keys to a customer and a store. Its rows hang off TblAccountDetails. The virtual
 * navigation properties let Entity Framework load related rows lazily. DraftID is the only
 * nullable key.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblAccount
    {
        public TblAccount()
        {
            // Starts as an empty set, so detail rows can be added before saving without a null
            // check.
            this.TblAccountDetails = new HashSet<TblAccountDetail>();
        }
        public long AccountID { get; set; }
        public long BillNumber { get; set; }
        public DateTime AccountDate { get; set; }
        public long CustomerID { get; set; }
        public string Description { get; set; }
        public byte AccountType { get; set; }
        public byte Recycle { get; set; }
        public short UserID { get; set; }
        public DateTime AccountDateTimeRegister { get; set; }
        public long MainDocumentID { get; set; }
        public long DocumentNumber { get; set; }
        public long? DraftID { get; set; }
        public byte Automatic { get; set; }
        public int StoreID { get; set; }
        public long ClientAccountID { get; set; }
        public long ServerAccountID { get; set; }

        public virtual TblCustomer TblCustomer { get; set; }
        public virtual TblStore TblStore { get; set; }
        public virtual ICollection<TblAccountDetail> TblAccountDetails { get; set; }
    }
}
