namespace BellaVan
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Lookup behind TblSerialMain.OperationTypeID (entry, exit ... of serials). LINQ to SQL mapping of dbo.TblOperationType, like its neighbours.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblOperationType")]
    public partial class TblOperationType : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private byte _OperationTypeID;
        private string _OperationTypeName;
        private EntitySet<TblSerialMain> _TblSerialMains;

        public TblOperationType()
        {
            this._TblSerialMains = new EntitySet<TblSerialMain>(new Action<TblSerialMain>(this.attach_TblSerialMains), new Action<TblSerialMain>(this.detach_TblSerialMains));
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationTypeID", AutoSync=AutoSync.OnInsert, DbType="TinyInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public byte OperationTypeID
        {
            get { return this._OperationTypeID; }
            set
            {
                if ((this._OperationTypeID != value))
                {
                    this.SendPropertyChanging();
                    this._OperationTypeID = value;
                    this.SendPropertyChanged("OperationTypeID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationTypeName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string OperationTypeName
        {
            get { return this._OperationTypeName; }
            set
            {
                if ((this._OperationTypeName != value))
                {
                    this.SendPropertyChanging();
                    this._OperationTypeName = value;
                    this.SendPropertyChanged("OperationTypeName");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblOperationType_TblSerialMain", Storage="_TblSerialMains", ThisKey="OperationTypeID", OtherKey="OperationTypeID")]
        public EntitySet<TblSerialMain> TblSerialMains
        {
            get { return this._TblSerialMains; }
            set { this._TblSerialMains.Assign(value); }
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

        private void attach_TblSerialMains(TblSerialMain entity)
        {
            this.SendPropertyChanging();
            entity.TblOperationType = this;
        }

        private void detach_TblSerialMains(TblSerialMain entity)
        {
            this.SendPropertyChanging();
            entity.TblOperationType = null;
        }
    }
}
