/*
 * Names a location and starts its detail set empty, so detail rows can be added right after
 * construction.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblLocation
    {
        public TblLocation()
        {
            this.TblLocationDetails = new HashSet<TblLocationDetail>();
        }

        public int LocationID { get; set; }
        public string LocationName { get; set; }

        public virtual ICollection<TblLocationDetail> TblLocationDetails { get; set; }
    }
}
