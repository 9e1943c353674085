/*
 * Names an identity kind and starts its customer set empty; TblCustomer.IdentityID holds the
 * matching ID.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class tblIdentity
    {
        public tblIdentity()
        {
            this.TblCustomers = new HashSet<TblCustomer>();
        }

        public int IdentityID { get; set; }
        public string IdentityName { get; set; }

        public virtual ICollection<TblCustomer> TblCustomers { get; set; }
    }
}
