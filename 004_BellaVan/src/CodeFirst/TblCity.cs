/*
 * Stores a city with its name and code, OstanCode and OstanName text, and a ParentID that reads 0
 * when never assigned. Its store collection starts empty.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblCity
    {
        public TblCity()
        {
            this.TblStores = new HashSet<TblStore>();
        }

        public int CityID { get; set; }
        public string CityName { get; set; }
        public int ParentID { get; set; }
        public long CityCode { get; set; }
        public string OstanCode { get; set; }
        public string OstanName { get; set; }

        public virtual ICollection<TblStore> TblStores { get; set; }
    }
}
