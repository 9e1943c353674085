/*
 * Records a box with its code, item count and creating user, the customer it came from and the
 * store it goes to, plus optional creation and delivery dates.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblBox
    {
        public long BoxID { get; set; }
        public string BoxCod { get; set; }
        public short UserID { get; set; }
        public int Count { get; set; }
        public Nullable<System.DateTime> DateOfCreate { get; set; }
        public byte Recycle { get; set; }
        public long ReceiveFromCustomerID { get; set; }
        public int DeliveryToStoreID { get; set; }
        public Nullable<System.DateTime> DateOfDelivery { get; set; }
    
        public virtual TblCustomer TblCustomer { get; set; }
        public virtual TblUser TblUser { get; set; }
    }
}
