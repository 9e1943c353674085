/*
 * Store entity with contact fields, a code, active dates and a FactorFrom–FactorTo range. It
 * belongs to a city and owns nine child collections: customers, accounts, main documents,
 * festivals, installers, serial mains, users, invoices and notes. The constructor sets each
 * collection to an empty HashSet, so a new store can take children at once.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblStore
    {
        public TblStore()
        {
            this.TblCustomers = new HashSet<TblCustomer>();
            this.TblAccounts = new HashSet<TblAccount>();
            this.TblMainDocuments = new HashSet<TblMainDocument>();
            this.TblFestivals = new HashSet<TblFestival>();
            this.TblInstallers = new HashSet<TblInstaller>();
            this.TblSerialMains = new HashSet<TblSerialMain>();
            this.TblUsers = new HashSet<TblUser>();
            this.TblInvoices = new HashSet<TblInvoice>();
            this.TblNotes = new HashSet<TblNote>();
        }

        public int StoreID { get; set; }
        public string StoreName { get; set; }
        public string Tel { get; set; }
        public string Mob { get; set; }
        public string Address { get; set; }
        public int StoreCod { get; set; }
        /// <summary>
        /// Both dates are nullable and are kept separate from the IsActive flag.
        /// </summary>
        public Nullable<System.DateTime> StoreStartDate { get; set; }
        public Nullable<System.DateTime> StoreEndDate { get; set; }
        public bool IsActive { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Both bounds are longs that default to 0. Nothing in this class checks that FactorFrom is
        /// not above FactorTo.
        /// </summary>
        public long FactorFrom { get; set; }
        public long FactorTo { get; set; }
        public int CityID { get; set; }
    
        public virtual TblCity TblCity { get; set; }
        public virtual ICollection<TblCustomer> TblCustomers { get; set; }
        public virtual ICollection<TblAccount> TblAccounts { get; set; }
        public virtual ICollection<TblMainDocument> TblMainDocuments { get; set; }
        public virtual ICollection<TblFestival> TblFestivals { get; set; }
        public virtual ICollection<TblInstaller> TblInstallers { get; set; }
        public virtual ICollection<TblSerialMain> TblSerialMains { get; set; }
        public virtual ICollection<TblUser> TblUsers { get; set; }
        public virtual ICollection<TblInvoice> TblInvoices { get; set; }
        public virtual ICollection<TblNote> TblNotes { get; set; }
    }
}
