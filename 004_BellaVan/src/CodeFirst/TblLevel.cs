/*
 * Names a customer level with a parent level ID (0 when unset) and starts its customer set empty.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblLevel
    {
        public TblLevel()
        {
            this.TblCustomers = new HashSet<TblCustomer>();
        }

        public int LevelID { get; set; }
        public string LevelName { get; set; }
        public int LevelParentID { get; set; }

        public virtual ICollection<TblCustomer> TblCustomers { get; set; }
    }
}
