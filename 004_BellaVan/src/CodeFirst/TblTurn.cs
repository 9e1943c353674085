/*
 * Named turn entity. Its constructor starts the customer collection empty, so customers can be
 * added to a new turn without a null check.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblTurn
    {
        public TblTurn()
        {
            this.TblCustomers = new HashSet<TblCustomer>();
        }

        public int TurnID { get; set; }
        public string TurnName { get; set; }
    
        public virtual ICollection<TblCustomer> TblCustomers { get; set; }
    }
}
