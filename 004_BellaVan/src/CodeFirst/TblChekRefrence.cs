/*
 * Names a check reference kind by RefrenceID and starts its TblCheck collection empty;
 * TblCheck.RefrenceID holds the matching number.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblChekRefrence
    {
        public TblChekRefrence()
        {
            this.TblChecks = new HashSet<TblCheck>();
        }

        public int RefrenceID { get; set; }
        public string RefrenceName { get; set; }

        public virtual ICollection<TblCheck> TblChecks { get; set; }
    }
}
