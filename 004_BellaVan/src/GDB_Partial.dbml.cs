/*
 * Maps one row of dbo.TblLevel for LINQ to SQL and keeps the level's set of TblCustomer rows in
 * step with each customer's back reference. Each scalar setter writes only when the value differs,
 * raising PropertyChanging before the write and PropertyChanged after it. Adding a customer to
 * TblCustomers runs the attach callback, which points that customer's TblLevel at this level.
 * Removing one runs the detach callback, which clears it.
 */
namespace BellaVan {
	using System.Data.Linq.Mapping;
	using System.Data.Linq;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblLevel")]
	public class TblLevel : INotifyPropertyChanging, INotifyPropertyChanged {
		
		/// <summary>
		/// One shared argument with an empty property name is reused for every PropertyChanging
		/// raise, so listeners learn that the object is about to change but not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _LevelID;

		private string _LevelName;

		private int _LevelParentID;

		private EntitySet<TblCustomer> _TblCustomers;

		public TblLevel() {
			// The callbacks fire on every add and remove, so the set is built here, before any
			// customer can be added.
			this._TblCustomers = new EntitySet<TblCustomer>(new Action<TblCustomer>(this.attach_TblCustomers), new Action<TblCustomer>(this.detach_TblCustomers));
		}

		/// <summary>
		/// The database fills this identity on insert, and AutoSync.OnInsert copies the new value
		/// back into the property afterwards.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LevelID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int LevelID {
			get {
				return this._LevelID;
			}
			set {
				if ((this._LevelID != value)) {
					this.SendPropertyChanging();
					this._LevelID = value;
					this.SendPropertyChanged("LevelID");
				}
			}
		}

		/// <summary>
		/// The setter does not check length or null; the 150-character limit and NOT NULL come from
		/// the column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LevelName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string LevelName {
			get {
				return this._LevelName;
			}
			set {
				if ((this._LevelName != value)) {
					this.SendPropertyChanging();
					this._LevelName = value;
					this.SendPropertyChanged("LevelName");
				}
			}
		}

		/// <summary>
		/// Plain integer with no association declared here, so nothing checks that it names an
		/// existing level.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LevelParentID", DbType="Int NOT NULL")]
		public int LevelParentID {
			get {
				return this._LevelParentID;
			}
			set {
				if ((this._LevelParentID != value)) {
					this.SendPropertyChanging();
					this._LevelParentID = value;
					this.SendPropertyChanged("LevelParentID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblLevel_TblCustomer", Storage="_TblCustomers", ThisKey="LevelID", OtherKey="LevelID")]
		public EntitySet<TblCustomer> TblCustomers {
			get {
				return this._TblCustomers;
			}
			set {
				// Assign copies the given customers into the existing set instead of replacing the
				// set object, so the callbacks wired in the constructor stay attached.
				this._TblCustomers.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging() {
			if ((this.PropertyChanging != null)) {
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null)) {
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		private void attach_TblCustomers(TblCustomer entity) {
			// This level is reported as changing before the added customer's TblLevel is pointed
			// here, so both sides of the association agree.
			this.SendPropertyChanging();
			entity.TblLevel = this;
		}
		
		private void detach_TblCustomers(TblCustomer entity) {
			// Same order as attach: the changing notice goes out first, then the removed
			// customer's back reference is cleared.
			this.SendPropertyChanging();
			entity.TblLevel = null;
		}
	}
}
