/*
 * Joins two customers by ID and holds two TblCustomer references; setting either ID leaves both
 * references untouched.
 */
namespace BellaVan.CodeFirst
{
    public class TblCustomerRelation
    {
        public long RelationID { get; set; }
        public long CustomerID { get; set; }
        public long LinkToCustomerID { get; set; }
        public byte Recycle { get; set; }
    
        public virtual TblCustomer TblCustomer { get; set; }
        public virtual TblCustomer TblCustomer1 { get; set; }
    }
}
