namespace BellaVan
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Lookup behind TblEmploee.MethodOfSalaryID (how an employee is paid). LINQ to SQL mapping of dbo.TblMethodOfSalary, like its neighbours.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblMethodOfSalary")]
    public partial class TblMethodOfSalary : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _MethodOfSalaryID;
        private string _MethodOfSalaryName;
        private EntitySet<TblEmploee> _TblEmploees;

        public TblMethodOfSalary()
        {
            this._TblEmploees = new EntitySet<TblEmploee>(new Action<TblEmploee>(this.attach_TblEmploees), new Action<TblEmploee>(this.detach_TblEmploees));
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MethodOfSalaryID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int MethodOfSalaryID
        {
            get { return this._MethodOfSalaryID; }
            set
            {
                if ((this._MethodOfSalaryID != value))
                {
                    this.SendPropertyChanging();
                    this._MethodOfSalaryID = value;
                    this.SendPropertyChanged("MethodOfSalaryID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MethodOfSalaryName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string MethodOfSalaryName
        {
            get { return this._MethodOfSalaryName; }
            set
            {
                if ((this._MethodOfSalaryName != value))
                {
                    this.SendPropertyChanging();
                    this._MethodOfSalaryName = value;
                    this.SendPropertyChanged("MethodOfSalaryName");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblMethodOfSalary_TblEmploee", Storage="_TblEmploees", ThisKey="MethodOfSalaryID", OtherKey="MethodOfSalaryID")]
        public EntitySet<TblEmploee> TblEmploees
        {
            get { return this._TblEmploees; }
            set { this._TblEmploees.Assign(value); }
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

        private void attach_TblEmploees(TblEmploee entity)
        {
            this.SendPropertyChanging();
            entity.TblMethodOfSalary = this;
        }

        private void detach_TblEmploees(TblEmploee entity)
        {
            this.SendPropertyChanging();
            entity.TblMethodOfSalary = null;
        }
    }
}
