/*
 * Maps a row of the work-type lookup table to a LINQ to SQL object with its ID, its name and the
 * set of TblEmploee rows whose TypeOfWorkID matches. Setters raise change notices only on a real
 * change, which lets the DataContext track edits. Adding an employee to TblEmploees runs
 * attach_TblEmploees and removing one runs detach_TblEmploees, and each sets or clears that
 * employee's TblEmploeeTypeOfWork reference.
 */
namespace BellaVan
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// Lookup behind TblEmploee.TypeOfWorkID. LINQ to SQL mapping of dbo.TblEmploeeTypeOfWork, like its neighbours.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblEmploeeTypeOfWork")]
    public partial class TblEmploeeTypeOfWork : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// A TinyInt identity held as a byte, so keys fit in the range 0 to 255.
        /// </summary>
        private byte _TypeOfWorkID;
        private string _TypeOfWorkName;
        private EntitySet<TblEmploee> _TblEmploees;

        public TblEmploeeTypeOfWork()
        {
            // Creating the set here means TblEmploees is never null, even on an object that was
            // never loaded from the database.
            this._TblEmploees = new EntitySet<TblEmploee>(new Action<TblEmploee>(this.attach_TblEmploees), new Action<TblEmploee>(this.detach_TblEmploees));
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TypeOfWorkID", AutoSync=AutoSync.OnInsert, DbType="TinyInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public byte TypeOfWorkID
        {
            get { return this._TypeOfWorkID; }
            set
            {
                if ((this._TypeOfWorkID != value))
                {
                    this.SendPropertyChanging();
                    this._TypeOfWorkID = value;
                    this.SendPropertyChanged("TypeOfWorkID");
                }
            }
        }

        /// <summary>
        /// The setter accepts null and text of any length, although the column is declared NOT NULL
        /// with at most 50 characters.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TypeOfWorkName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string TypeOfWorkName
        {
            get { return this._TypeOfWorkName; }
            set
            {
                if ((this._TypeOfWorkName != value))
                {
                    this.SendPropertyChanging();
                    this._TypeOfWorkName = value;
                    this.SendPropertyChanged("TypeOfWorkName");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblEmploeeTypeOfWork_TblEmploee", Storage="_TblEmploees", ThisKey="TypeOfWorkID", OtherKey="TypeOfWorkID")]
        public EntitySet<TblEmploee> TblEmploees
        {
            get { return this._TblEmploees; }
            // Assign swaps the contents and keeps the same set, so the attach and detach callbacks
            // run for each employee moved in or out.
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
            // Raised before the link changes, so this lookup row is marked as changing too.
            this.SendPropertyChanging();
            entity.TblEmploeeTypeOfWork = this;
        }

        private void detach_TblEmploees(TblEmploee entity)
        {
            this.SendPropertyChanging();
            entity.TblEmploeeTypeOfWork = null;
        }
    }
}
