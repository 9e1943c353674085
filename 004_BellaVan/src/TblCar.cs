/*
 * Maps one row of the car table to an object that LINQ to SQL can track and save. Each column
 * setter raises PropertyChanging before it stores a new value and PropertyChanged after it, so the
 * DataContext's change tracker sees the object as modified. Assigning the value already held
 * raises nothing. TblServices holds the services whose CarID matches, and adding or removing one
 * runs attach_TblServices or detach_TblServices, which keep that service's car reference in step.
 */
namespace BellaVan
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// A car model a service row (TblService.CarID) can name. LINQ to SQL mapping of dbo.TblCar, like its neighbours.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblCar")]
    public partial class TblCar : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty property name serves every change notice, so no
        /// event-args object is allocated on each set.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _CarID;
        private string _CarName;
        private int _CompanyID;
        private EntitySet<TblService> _TblServices;

        public TblCar()
        {
            // The set is created here so TblServices is never null, and the two callbacks run
            // whenever a service is added to it or removed from it.
            this._TblServices = new EntitySet<TblService>(new Action<TblService>(this.attach_TblServices), new Action<TblService>(this.detach_TblServices));
        }

        /// <summary>
        /// The database fills this identity key, and AutoSync.OnInsert copies the new value back
        /// into CarID after the row is inserted. Until then a new car holds 0 here unless it is
        /// set.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CarID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int CarID
        {
            get { return this._CarID; }
            set
            {
                if ((this._CarID != value))
                {
                    this.SendPropertyChanging();
                    this._CarID = value;
                    this.SendPropertyChanged("CarID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CarName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string CarName
        {
            get { return this._CarName; }
            set
            {
                if ((this._CarName != value))
                {
                    this.SendPropertyChanging();
                    this._CarName = value;
                    this.SendPropertyChanged("CarName");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CompanyID", DbType="Int NOT NULL")]
        public int CompanyID
        {
            get { return this._CompanyID; }
            set
            {
                if ((this._CompanyID != value))
                {
                    this.SendPropertyChanging();
                    this._CompanyID = value;
                    this.SendPropertyChanged("CompanyID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCar_TblService", Storage="_TblServices", ThisKey="CarID", OtherKey="CarID")]
        public EntitySet<TblService> TblServices
        {
            get { return this._TblServices; }
            // Assign replaces the contents of the existing set with the given services rather than
            // swapping in a new set object, so the detach and attach callbacks run for the
            // services taken out and put in.
            set { this._TblServices.Assign(value); }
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

        private void attach_TblServices(TblService entity)
        {
            this.SendPropertyChanging();
            // Gives the newly added service its reference back to this car.
            entity.TblCar = this;
        }

        private void detach_TblServices(TblService entity)
        {
            this.SendPropertyChanging();
            entity.TblCar = null;
        }
    }
}
