/*
 * Maps a row of the colour table to a trackable LINQ to SQL object: ColorID, ColorName and
 * ColorArg, plus the set of services whose ColorID matches. Setters raise PropertyChanging and
 * PropertyChanged only when the new value differs, so the DataContext records a change only for
 * real edits. The set's attach and detach callbacks keep each service's TblColor reference pointed
 * at the colour whose set holds it.
 */
namespace BellaVan
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// A colour a service row (TblService.ColorID) can name; ColorArg holds its ARGB value. LINQ to SQL mapping of dbo.TblColor, like its neighbours.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblColor")]
    public partial class TblColor : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _ColorID;
        private string _ColorName;
        private int _ColorArg;
        /// <summary>
        /// Filled in the constructor and never replaced; the TblServices setter changes its
        /// contents instead.
        /// </summary>
        private EntitySet<TblService> _TblServices;

        public TblColor()
        {
            this._TblServices = new EntitySet<TblService>(new Action<TblService>(this.attach_TblServices), new Action<TblService>(this.detach_TblServices));
        }

        /// <summary>
        /// Database identity key, copied back after an insert by AutoSync.OnInsert. A new colour
        /// therefore holds 0 here until it is saved.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ColorID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int ColorID
        {
            get { return this._ColorID; }
            set
            {
                if ((this._ColorID != value))
                {
                    this.SendPropertyChanging();
                    this._ColorID = value;
                    this.SendPropertyChanged("ColorID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ColorName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string ColorName
        {
            get { return this._ColorName; }
            set
            {
                if ((this._ColorName != value))
                {
                    this.SendPropertyChanging();
                    this._ColorName = value;
                    this.SendPropertyChanged("ColorName");
                }
            }
        }

        /// <summary>
        /// A signed 32-bit int. If it holds a packed ARGB value, any alpha byte of 0x80 or above
        /// makes the stored number negative.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ColorArg", DbType="Int NOT NULL")]
        public int ColorArg
        {
            get { return this._ColorArg; }
            set
            {
                if ((this._ColorArg != value))
                {
                    this.SendPropertyChanging();
                    this._ColorArg = value;
                    this.SendPropertyChanged("ColorArg");
                }
            }
        }

        [global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblColor_TblService", Storage="_TblServices", ThisKey="ColorID", OtherKey="ColorID")]
        public EntitySet<TblService> TblServices
        {
            get { return this._TblServices; }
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

        /// <summary>
        /// The set calls this when a service is added. It raises this colour's PropertyChanging
        /// first and then gives the service its back reference.
        /// </summary>
        private void attach_TblServices(TblService entity)
        {
            this.SendPropertyChanging();
            entity.TblColor = this;
        }

        private void detach_TblServices(TblService entity)
        {
            this.SendPropertyChanging();
            // Clears the service's back reference once the service is taken out of this colour's
            // set.
            entity.TblColor = null;
        }
    }
}
