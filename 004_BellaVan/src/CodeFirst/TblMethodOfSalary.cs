/*
 * Names a salary method and starts its employee set empty; TblEmploee.MethodOfSalaryID holds the
 * matching ID.
 */
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblMethodOfSalary
    {
        public TblMethodOfSalary()
        {
            this.TblEmploees = new HashSet<TblEmploee>();
        }

        public int MethodOfSalaryID { get; set; }
        public string MethodOfSalaryName { get; set; }

        public virtual ICollection<TblEmploee> TblEmploees { get; set; }
    }
}
