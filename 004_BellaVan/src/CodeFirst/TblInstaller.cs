/*
 * Records an installer with contact details, a code, a national code stored as a long, optional
 * start and end dates, an active flag and a store. Its invoice set starts empty.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblInstaller
    {
        public TblInstaller()
        {
            this.TblInvoices = new HashSet<TblInvoice>();
        }

        public int InstallerID { get; set; }
        public string InstallerName { get; set; }
        public string Tel { get; set; }
        public string Mob { get; set; }
        public string Address { get; set; }
        public int InstallerCod { get; set; }
        public Nullable<System.DateTime> InstallerStartDate { get; set; }
        public Nullable<System.DateTime> InstallerEndDate { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// A long keeps only the digits' value, so leading zeros are lost; 0012345 is stored as
        /// 12345.
        /// </summary>
        public long NationalCod { get; set; }
        public string Description { get; set; }
        public int StoreID { get; set; }
    
        public virtual TblStore TblStore { get; set; }
        public virtual ICollection<TblInvoice> TblInvoices { get; set; }
    }
}
