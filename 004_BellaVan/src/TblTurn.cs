namespace BellaVan
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Lookup behind TblCustomer.TurnID. LINQ to SQL mapping of dbo.TblTurn, like its neighbours.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblTurn")]
    public partial class TblTurn : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _TurnID;
        private string _TurnName;
        private EntitySet<TblCustomer> _TblCustomers;

        public TblTurn()
        {
            this._TblCustomers = new EntitySet<TblCustomer>(new Action<TblCustomer>(this.attach_TblCustomers), new Action<TblCustomer>(this.detach_TblCustomers));
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TurnID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int TurnID
        {
            get { return this._TurnID; }
            set
            {
                if ((this._TurnID != value))
                {
                    this.SendPropertyChanging();
                    this._TurnID = value;
                    this.SendPropertyChanged("TurnID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TurnName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string TurnName
        {
            get { return this._TurnName; }
            set
            {
                if ((this._TurnName != value))
                {
                    this.SendPropertyChanging();
                    this._TurnName = value;
                    this.SendPropertyChanged("TurnName");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblTurn_TblCustomer", Storage="_TblCustomers", ThisKey="TurnID", OtherKey="TurnID")]
        public EntitySet<TblCustomer> TblCustomers
        {
            get { return this._TblCustomers; }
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
            entity.TblTurn = this;
        }

        private void detach_TblCustomers(TblCustomer entity)
        {
            this.SendPropertyChanging();
            entity.TblTurn = null;
        }
    }
}
