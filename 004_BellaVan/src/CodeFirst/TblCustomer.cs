/*
 * Gathers what is kept about one customer: contact and identity text, codes, credit limits,
 * settlement flags, account and hierarchy numbers and optional dates. It also references the
 * identity, level, turn and store records. The constructor fills twelve collection properties with
 * empty HashSets, so each can be enumerated or added to right after construction without a null
 * check. Scalar keys such as IdentityID, LevelID, TurnID and StoreID sit beside their navigation
 * properties, and nothing in the class keeps a key and its reference in step.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblCustomer
    {
        public TblCustomer()
        {
            this.TblAccounts = new HashSet<TblAccount>();
            this.TblEmploees = new HashSet<TblEmploee>();
            this.TblAccountDetails = new HashSet<TblAccountDetail>();
            // This is a second, independent TblAccountDetail set; adding a row to one set does not
            // add it to the other.
            this.TblAccountDetails1 = new HashSet<TblAccountDetail>();
            this.TblCashes = new HashSet<TblCash>();
            this.TblCustomerRelations = new HashSet<TblCustomerRelation>();
            // TblCustomerRelation carries two TblCustomer references, and this class keeps two
            // matching relation sets that are filled independently.
            this.TblCustomerRelations1 = new HashSet<TblCustomerRelation>();
            this.TblSerialMains = new HashSet<TblSerialMain>();
            this.TblBoxes = new HashSet<TblBox>();
            this.TblServices = new HashSet<TblService>();
            this.TblInvoices = new HashSet<TblInvoice>();
            this.TblBanks = new HashSet<TblBank>();
        }

        public long CustomerID { get; set; }
        public string CustomerName { get; set; }
        public string CustomerWebSiteAddress { get; set; }
        public string CustomerSmsCenterNumber { get; set; }
        public string CustomerEmail { get; set; }
        public string CustomerMob { get; set; }
        public string CustomerTel { get; set; }
        public string CustomerFaxNumber { get; set; }
        public string Description { get; set; }
        public long CustomerCod { get; set; }
        public string CustomerAddress { get; set; }
        public string CustomerNationalCod { get; set; }
        public string CustomerPostalCod { get; set; }
        public int IdentityID { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// Recycle is a bool here, while TblBank, TblInvoice and the other classes that declare
        /// Recycle use a byte.
        /// </summary>
        public bool Recycle { get; set; }
        public long AccID { get; set; }
        public Nullable<System.DateTime> DateOfMarried { get; set; }
        public Nullable<System.DateTime> BirthDay { get; set; }
        public Nullable<System.DateTime> Date3 { get; set; }
        public Nullable<System.DateTime> Date4 { get; set; }
        public string Favorites { get; set; }
        public string AccountNumber { get; set; }
        public long CustomerParentID { get; set; }
        public string CustomerAliasName { get; set; }
        public string WebSite { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Both credit limits are whole longs, so they hold no fractional part, and they read 0
        /// when unset.
        /// </summary>
        public long CreditWithCheck { get; set; }
        public long CreditWithoutCheck { get; set; }
        /// <summary>
        /// These are seven independent flags; nothing here relates them to each other or to the
        /// credit limits.
        /// </summary>
        public bool SettlementAccount1 { get; set; }
        public bool SettlementAccount2 { get; set; }
        public bool SettlementAccount3 { get; set; }
        public bool SettlementAccount4 { get; set; }
        public bool SettlementAccount5 { get; set; }
        public bool SettlementAccount6 { get; set; }
        public bool SettlementAccount7 { get; set; }
        public string Codes { get; set; }
        public byte TypeOfBalance { get; set; }
        public int RelationID { get; set; }
        public long AccMainCod { get; set; }
        public byte Nature { get; set; }
        /// <summary>
        /// AccParentID and CustomerJoinParentID are nullable and can be left as null.
        /// CustomerParentID is a plain long and reads 0 when never set.
        /// </summary>
        public Nullable<long> AccParentID { get; set; }
        public int CustomerAccType { get; set; }
        public byte CustomerTypeCode { get; set; }
        public Nullable<long> CustomerJoinParentID { get; set; }
        public byte CustomerType { get; set; }
        public long CustomerMainCod { get; set; }
        public int LevelID { get; set; }
        public int TurnID { get; set; }
        public string IDNumber { get; set; }
        /// <summary>
        /// StoreID is a plain int. Assigning TblStore does not update it, and changing it does not
        /// reload TblStore.
        /// </summary>
        public int StoreID { get; set; }
    
        public virtual tblIdentity tblIdentity { get; set; }
        public virtual TblLevel TblLevel { get; set; }
        public virtual TblTurn TblTurn { get; set; }
        public virtual TblStore TblStore { get; set; }
        public virtual ICollection<TblAccount> TblAccounts { get; set; }
        public virtual ICollection<TblEmploee> TblEmploees { get; set; }
        public virtual ICollection<TblAccountDetail> TblAccountDetails { get; set; }
        public virtual ICollection<TblAccountDetail> TblAccountDetails1 { get; set; }
        public virtual ICollection<TblCash> TblCashes { get; set; }
        public virtual ICollection<TblCustomerRelation> TblCustomerRelations { get; set; }
        public virtual ICollection<TblCustomerRelation> TblCustomerRelations1 { get; set; }
        public virtual ICollection<TblSerialMain> TblSerialMains { get; set; }
        public virtual ICollection<TblBox> TblBoxes { get; set; }
        public virtual ICollection<TblService> TblServices { get; set; }
        public virtual ICollection<TblInvoice> TblInvoices { get; set; }
        public virtual ICollection<TblBank> TblBanks { get; set; }
    }
}
