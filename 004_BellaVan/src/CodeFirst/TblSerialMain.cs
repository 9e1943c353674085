/*
 * Header of a serial operation with a date, operation type, customer, store, user, document and
 * invoice numbers, and the serial detail rows under it. Its byte OperationTypeID, int StoreID and
 * short UserID match the key types of TblOperationType, TblStore and TblUser. Both child
 * collections start as empty sets.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblSerialMain
    {
        public TblSerialMain()
        {
            this.TblAutoGenerateSerialMains = new HashSet<TblAutoGenerateSerialMain>();
            this.TblSerialDetails = new HashSet<TblSerialDetail>();
        }

        public long SerialMainID { get; set; }
        public System.DateTime OperationDate { get; set; }
        public byte OperationTypeID { get; set; }
        public long CustomerID { get; set; }
        public string Description { get; set; }
        public long DocumentNumber { get; set; }
        /// <summary>
        /// The customer's name, mobile and phone are stored here beside CustomerID as separate
        /// fields, so they can differ from the linked customer row.
        /// </summary>
        public string CustomerName { get; set; }
        public string CustomerMob { get; set; }
        public string CustomerTel { get; set; }
        public byte Recycle { get; set; }
        public Nullable<System.DateTime> OperationSystemDateTime { get; set; }
        public short UserID { get; set; }
        public long TransferFromSerialMainID { get; set; }
        public long InvoiceID { get; set; }
        public int StoreID { get; set; }
        /// <summary>
        /// Separate client-side and server-side ids for the same header, both longs that default to
        /// 0.
        /// </summary>
        public long ClientSerialMain { get; set; }
        public long ServerSerialMain { get; set; }
    
        public virtual TblCustomer TblCustomer { get; set; }
        public virtual TblOperationType TblOperationType { get; set; }
        public virtual TblStore TblStore { get; set; }
        public virtual ICollection<TblAutoGenerateSerialMain> TblAutoGenerateSerialMains { get; set; }
        public virtual ICollection<TblSerialDetail> TblSerialDetails { get; set; }
    }
}
