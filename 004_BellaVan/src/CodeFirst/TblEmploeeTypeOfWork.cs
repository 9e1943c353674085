/*
 * Names a work type under a byte ID from 0 to 255 and starts its employee set empty.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblEmploeeTypeOfWork
    {
        public TblEmploeeTypeOfWork()
        {
            this.TblEmploees = new HashSet<TblEmploee>();
        }

        public byte TypeOfWorkID { get; set; }
        public string TypeOfWorkName { get; set; }

        public virtual ICollection<TblEmploee> TblEmploees { get; set; }
    }
}
