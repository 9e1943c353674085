/*
 * Unit of measure with three product collections, matching the three TblUnit references on
 * TblProduct. The constructor starts all three as empty sets.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblUnit
    {
        public TblUnit()
        {
            this.TblProducts = new HashSet<TblProduct>();
            this.TblProducts1 = new HashSet<TblProduct>();
            this.TblProducts2 = new HashSet<TblProduct>();
        }

        public int UnitID { get; set; }
        public string UnitName { get; set; }
    
        public virtual ICollection<TblProduct> TblProducts { get; set; }
        public virtual ICollection<TblProduct> TblProducts1 { get; set; }
        public virtual ICollection<TblProduct> TblProducts2 { get; set; }
    }
}
