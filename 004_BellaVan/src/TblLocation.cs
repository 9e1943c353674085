namespace BellaVan
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// A named place that customers are filed under (TblLocationDetails links each customer to places). LINQ to SQL mapping of dbo.TblLocation, like its neighbours.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblLocation")]
    public partial class TblLocation : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _LocationID;
        private string _LocationName;
        private EntitySet<TblLocationDetail> _TblLocationDetails;

        public TblLocation()
        {
            this._TblLocationDetails = new EntitySet<TblLocationDetail>(new Action<TblLocationDetail>(this.attach_TblLocationDetails), new Action<TblLocationDetail>(this.detach_TblLocationDetails));
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LocationID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int LocationID
        {
            get { return this._LocationID; }
            set
            {
                if ((this._LocationID != value))
                {
                    this.SendPropertyChanging();
                    this._LocationID = value;
                    this.SendPropertyChanged("LocationID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LocationName", DbType="NVarChar(250) NOT NULL", CanBeNull=false)]
        public string LocationName
        {
            get { return this._LocationName; }
            set
            {
                if ((this._LocationName != value))
                {
                    this.SendPropertyChanging();
                    this._LocationName = value;
                    this.SendPropertyChanged("LocationName");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblLocation_TblLocationDetail", Storage="_TblLocationDetails", ThisKey="LocationID", OtherKey="LocationID")]
        public EntitySet<TblLocationDetail> TblLocationDetails
        {
            get { return this._TblLocationDetails; }
            set { this._TblLocationDetails.Assign(value); }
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

        private void attach_TblLocationDetails(TblLocationDetail entity)
        {
            this.SendPropertyChanging();
            entity.TblLocation = this;
        }

        private void detach_TblLocationDetails(TblLocationDetail entity)
        {
            this.SendPropertyChanging();
            entity.TblLocation = null;
        }
    }
}
