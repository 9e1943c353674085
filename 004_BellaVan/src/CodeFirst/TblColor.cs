/*
 * Names a color with an int ColorArg value and starts its TblService set empty, so services can be
 * added at once.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblColor
    {
        public TblColor()
        {
            this.TblServices = new HashSet<TblService>();
        }

        public int ColorID { get; set; }
        public string ColorName { get; set; }
        public int ColorArg { get; set; }

        public virtual ICollection<TblService> TblServices { get; set; }
    }
}
