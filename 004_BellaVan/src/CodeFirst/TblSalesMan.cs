/*
 * Salesman entity with contact fields, a code, a national code, a password and active-period data.
 * It owns cash, share and invoice-detail collections, and the constructor starts each of them
 * empty. Because of this, a new salesman can take children without a null check.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblSalesMan
    {
        public TblSalesMan()
        {
            this.TblCashes = new HashSet<TblCash>();
            this.TblSalesManShares = new HashSet<TblSalesManShare>();
            this.TblInvoiceDetails = new HashSet<TblInvoiceDetail>();
        }

        public int SalesManID { get; set; }
        public string SalesManName { get; set; }
        public string SalesManTel { get; set; }
        public string SalesManMob { get; set; }
        public string SalesManAddress { get; set; }
        /// <summary>
        /// Both dates are nullable, so either end of the period may be unset. IsActive is a
        /// separate flag and is not computed from these dates.
        /// </summary>
        public Nullable<System.DateTime> DateOfStart { get; set; }
        public Nullable<System.DateTime> DateOfEnd { get; set; }
        public string password { get; set; }
        public bool IsActive { get; set; }
        public int SalesManCod { get; set; }
        public string SalesManDescription { get; set; }
        /// <summary>
        /// Stored as a long, so any leading zeros in the code are not kept.
        /// </summary>
        public long NationalCod { get; set; }
    
        public virtual ICollection<TblCash> TblCashes { get; set; }
        public virtual ICollection<TblSalesManShare> TblSalesManShares { get; set; }
        public virtual ICollection<TblInvoiceDetail> TblInvoiceDetails { get; set; }
    }
}
