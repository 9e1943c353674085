/*
 * Holds a festival date for a customer and a store, with a reference to that store and an empty
 * set of detail rows created in the constructor.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblFestival
    {
        public TblFestival()
        {
            this.TblFestivalDetails = new HashSet<TblFestivalDetail>();
        }

        public long FestivalID { get; set; }
        public System.DateTime FestivalDate { get; set; }
        public long CustomerID { get; set; }
        public int StoreID { get; set; }
    
        public virtual TblStore TblStore { get; set; }
        public virtual ICollection<TblFestivalDetail> TblFestivalDetails { get; set; }
    }
}
