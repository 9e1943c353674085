/*
 * Names a car and its company ID, and starts its TblService set empty so items can be added
 * without a null check.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblCar
    {
        public TblCar()
        {
            this.TblServices = new HashSet<TblService>();
        }

        public int CarID { get; set; }
        public string CarName { get; set; }
        public int CompanyID { get; set; }

        public virtual ICollection<TblService> TblServices { get; set; }
    }
}
