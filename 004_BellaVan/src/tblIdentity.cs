/*
 * Maps the identity table for LINQ to SQL. Each setter raises PropertyChanging before a real
 * change and PropertyChanged after it, so change tracking notices only actual changes. The
 * TblCustomers set keeps each customer's tblIdentity back-reference in step through its attach and
 * detach callbacks.
 */
namespace BellaVan
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Lookup behind TblCustomer.IdentityID (the kind of person: real, legal ...). LINQ to SQL mapping of dbo.tblIdentity, like its neighbours.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.tblIdentity")]
    public partial class tblIdentity : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// A single shared instance with an empty property name is sent for every PropertyChanging,
        /// so listeners learn only that some value is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _IdentityID;
        private string _IdentityName;
        private EntitySet<TblCustomer> _TblCustomers;

        public tblIdentity()
        {
            // The callbacks run when a customer is added to or removed from the set, setting or
            // clearing that customer's tblIdentity.
            this._TblCustomers = new EntitySet<TblCustomer>(new Action<TblCustomer>(this.attach_TblCustomers), new Action<TblCustomer>(this.detach_TblCustomers));
        }

        /// <summary>
        /// Database-generated key; AutoSync.OnInsert copies the new value back into the entity
        /// after an insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IdentityID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int IdentityID
        {
            get { return this._IdentityID; }
            set
            {
                // Assigning an equal value raises no events and so does not mark the entity
                // changed.
                if ((this._IdentityID != value))
                {
                    this.SendPropertyChanging();
                    this._IdentityID = value;
                    this.SendPropertyChanged("IdentityID");
                }
            }
        }

        /// <summary>
        /// NOT NULL column; CanBeNull=false matches it on the mapping side.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IdentityName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string IdentityName
        {
            get { return this._IdentityName; }
            set
            {
                if ((this._IdentityName != value))
                {
                    this.SendPropertyChanging();
                    this._IdentityName = value;
                    this.SendPropertyChanged("IdentityName");
                }
            }
        }

        /// <summary>
        /// One identity to many customers, joined on IdentityID on both sides.
        /// </summary>
        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="tblIdentity_TblCustomer", Storage="_TblCustomers", ThisKey="IdentityID", OtherKey="IdentityID")]
        public EntitySet<TblCustomer> TblCustomers
        {
            get { return this._TblCustomers; }
            // Assign replaces the set's contents rather than the set object, so the attach and
            // detach callbacks stay in place.
            set { this._TblCustomers.Assign(value); }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
                this.PropertyChanging(this, emptyChangingEventArgs);
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void attach_TblCustomers(TblCustomer entity)
        {
            this.SendPropertyChanging();
            // Change notification is raised before the customer's reference is set.
            entity.tblIdentity = this;
        }

        private void detach_TblCustomers(TblCustomer entity)
        {
            this.SendPropertyChanging();
            // Removing a customer from the set clears its reference to this identity.
            entity.tblIdentity = null;
        }
    }
}
