namespace BellaVan
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Links one customer to one place of TblLocation, with an optional note. LINQ to SQL mapping of dbo.TblLocationDetails, like its neighbours.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblLocationDetails")]
    public partial class TblLocationDetail : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private long _LocationDetailsID;
        private int _LocationID;
        private long _CustomerID;
        private string _Description;
        private EntityRef<TblLocation> _TblLocation;

        public TblLocationDetail()
        {
            this._TblLocation = default(EntityRef<TblLocation>);
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LocationDetailsID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public long LocationDetailsID
        {
            get { return this._LocationDetailsID; }
            set
            {
                if ((this._LocationDetailsID != value))
                {
                    this.SendPropertyChanging();
                    this._LocationDetailsID = value;
                    this.SendPropertyChanged("LocationDetailsID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LocationID", DbType="Int NOT NULL")]
        public int LocationID
        {
            get { return this._LocationID; }
            set
            {
                if ((this._LocationID != value))
                {
                    if (this._TblLocation.HasLoadedOrAssignedValue)
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    this.SendPropertyChanging();
                    this._LocationID = value;
                    this.SendPropertyChanged("LocationID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerID", DbType="BigInt NOT NULL")]
        public long CustomerID
        {
            get { return this._CustomerID; }
            set
            {
                if ((this._CustomerID != value))
                {
                    this.SendPropertyChanging();
                    this._CustomerID = value;
                    this.SendPropertyChanged("CustomerID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(150)")]
        public string Description
        {
            get { return this._Description; }
            set
            {
                if ((this._Description != value))
                {
                    this.SendPropertyChanging();
                    this._Description = value;
                    this.SendPropertyChanged("Description");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblLocation_TblLocationDetail", Storage="_TblLocation", ThisKey="LocationID", OtherKey="LocationID", IsForeignKey=true)]
        public TblLocation TblLocation
        {
            get { return this._TblLocation.Entity; }
            set
            {
                TblLocation previousValue = this._TblLocation.Entity;
                if (((previousValue != value) || (this._TblLocation.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._TblLocation.Entity = null;
                        previousValue.TblLocationDetails.Remove(this);
                    }
                    this._TblLocation.Entity = value;
                    if ((value != null))
                    {
                        value.TblLocationDetails.Add(this);
                        this._LocationID = value.LocationID;
                    }
                    else
                    {
                        this._LocationID = default(int);
                    }
                    this.SendPropertyChanged("TblLocation");
                }
            }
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
    }
}
