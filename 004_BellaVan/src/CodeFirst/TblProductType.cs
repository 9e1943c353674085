/*
 * Product category keyed by a byte, so there can be at most 256 distinct ids. The constructor
 * starts its product collection empty, so products can be added at once.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblProductType
    {
        public TblProductType()
        {
            this.TblProducts = new HashSet<TblProduct>();
        }

        public byte ProductTypeID { get; set; }
        public string ProductTypeName { get; set; }
        public string Description { get; set; }
    
        public virtual ICollection<TblProduct> TblProducts { get; set; }
    }
}
