/*
 * Maps four database tables to LINQ to SQL entity classes: stores, boxes, extra serial patterns
 * per product, and software change log entries. Each column setter does nothing when the value is
 * unchanged. Otherwise it calls the partial Changing hook, raises PropertyChanging, stores the
 * value, raises PropertyChanged, then calls the partial Changed hook, so a DataContext can see
 * every edit. Foreign-key ids are kept in step with their EntityRef references: assigning the
 * reference rewrites the id and updates the parent's child set, while assigning the id directly
 * throws once the reference is loaded or assigned. A store's child collections are EntitySets
 * whose attach and detach callbacks set or clear each child's back-reference.
 */
namespace BellaVan
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblStore")]
	public partial class TblStore : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared argument object with an empty property name, reused by SendPropertyChanging
		/// for every property. Listeners to PropertyChanging therefore learn that the store is
		/// about to change, but not which member.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Identity key filled in by the database. Because of AutoSync.OnInsert it is read back
		/// after the insert, so a new store keeps 0 here until SubmitChanges succeeds.
		/// </summary>
		private int _StoreID;
		
		private string _StoreName;
		
		private string _Tel;
		
		private string _Mob;
		
		private string _Address;
		
		private int _StoreCod;
		
		private System.Nullable<System.DateTime> _StoreStartDate;
		
		private System.Nullable<System.DateTime> _StoreEndDate;
		
		private bool _IsActive;
		
		private string _Description;
		
		private long _FactorFrom;

		private long _FactorTo;

		/// <summary>
		/// Foreign key to the store's city. The TblCity setter writes this field directly, so it
		/// always matches the assigned city's CityID.
		/// </summary>
		private int _CityID;

		/// <summary>
		/// Child collections, one for each table whose StoreID column points back at this store.
		/// Each is built in the constructor with this class's attach and detach callbacks.
		/// </summary>
		private System.Data.Linq.EntitySet<TblNote> _TblNotes;
		
		private System.Data.Linq.EntitySet<TblCustomer> _TblCustomers;
		
		private System.Data.Linq.EntitySet<TblInstaller> _TblInstallers;
		
		private System.Data.Linq.EntitySet<TblMainDocument> _TblMainDocuments;
		
		private System.Data.Linq.EntitySet<TblUser> _TblUsers;
		
		private System.Data.Linq.EntitySet<TblFestival> _TblFestivals;
		
		private System.Data.Linq.EntitySet<TblAccount> _TblAccounts;
		private System.Data.Linq.EntitySet<TblSerialMain> _TblSerialMains;
		private System.Data.Linq.EntitySet<TblInvoice> _TblInvoices;
		/// <summary>
		/// Holds the city once it is loaded or assigned. Its default value has no entity and
		/// HasLoadedOrAssignedValue false, which is the only state in which CityID may still be set
		/// directly.
		/// </summary>
		private System.Data.Linq.EntityRef<TblCity> _TblCity;

		#region Extensibility Method Definitions
		/// <summary>
		/// LINQ to SQL calls OnLoaded after it fills a store from a row and OnValidate before it
		/// submits a change. OnCreated is called at the end of the constructor.
		/// </summary>
		partial void OnLoaded();
		partial void OnValidate(System.Data.Linq.ChangeAction action);
		partial void OnCreated();
		/// <summary>
		/// Each Changing hook receives the proposed value before anything is stored. If it throws,
		/// the old value stays and no events fire. Each Changed hook runs after PropertyChanged.
		/// </summary>
		partial void OnStoreIDChanging(int value);
		partial void OnStoreIDChanged();
		partial void OnStoreNameChanging(string value);		
		partial void OnStoreNameChanged();
		partial void OnTelChanging(string value);
		partial void OnTelChanged();
		partial void OnMobChanging(string value);
		partial void OnMobChanged();
		partial void OnAddressChanging(string value);
		partial void OnAddressChanged();
		partial void OnStoreCodChanging(int value);
		partial void OnStoreCodChanged();
		partial void OnStoreStartDateChanging(System.Nullable<System.DateTime> value);
		partial void OnStoreStartDateChanged();
		partial void OnStoreEndDateChanging(System.Nullable<System.DateTime> value);
		partial void OnStoreEndDateChanged();
		partial void OnIsActiveChanging(bool value);
		partial void OnIsActiveChanged();
		partial void OnDescriptionChanging(string value);
		partial void OnDescriptionChanged();
		partial void OnFactorFromChanging(long value);
		partial void OnFactorFromChanged();
		partial void OnFactorToChanging(long value);
		partial void OnFactorToChanged();
		partial void OnCityIDChanging(int value);
		partial void OnCityIDChanged();
		#endregion
		
		/// <summary>
		/// Wires every EntitySet to this store's attach and detach methods, so adding or removing a
		/// child also updates that child's TblStore reference. OnCreated runs last, so a hook
		/// implementation sees fully built collections.
		/// </summary>
		public TblStore()
		{
			this._TblNotes = new EntitySet<TblNote>(new Action<TblNote>(this.attach_TblNotes), new Action<TblNote>(this.detach_TblNotes));
			this._TblCustomers = new EntitySet<TblCustomer>(new Action<TblCustomer>(this.attach_TblCustomers), new Action<TblCustomer>(this.detach_TblCustomers));
			this._TblInstallers = new EntitySet<TblInstaller>(new Action<TblInstaller>(this.attach_TblInstallers), new Action<TblInstaller>(this.detach_TblInstallers));
			this._TblMainDocuments = new EntitySet<TblMainDocument>(new Action<TblMainDocument>(this.attach_TblMainDocuments), new Action<TblMainDocument>(this.detach_TblMainDocuments));
			this._TblUsers = new EntitySet<TblUser>(new Action<TblUser>(this.attach_TblUsers), new Action<TblUser>(this.detach_TblUsers));
			this._TblFestivals = new EntitySet<TblFestival>(new Action<TblFestival>(this.attach_TblFestivals), new Action<TblFestival>(this.detach_TblFestivals));
			this._TblAccounts = new EntitySet<TblAccount>(new Action<TblAccount>(this.attach_TblAccounts), new Action<TblAccount>(this.detach_TblAccounts));
			this._TblSerialMains = new EntitySet<TblSerialMain>(new Action<TblSerialMain>(this.attach_TblSerialMains), new Action<TblSerialMain>(this.detach_TblSerialMains));
			this._TblInvoices = new EntitySet<TblInvoice>(new Action<TblInvoice>(this.attach_TblInvoices), new Action<TblInvoice>(this.detach_TblInvoices));
			// An empty reference, meaning neither loaded nor assigned, which leaves CityID free to
			// be set until a city is attached.
			this._TblCity = default(EntityRef<TblCity>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int StoreID
		{
			get
			{
				return this._StoreID;
			}
			set
			{
				// Assigning the value the property already holds raises no events and does not
				// mark the store as modified.
				if ((this._StoreID != value))
				{
					this.OnStoreIDChanging(value);
					this.SendPropertyChanging();
					this._StoreID = value;
					this.SendPropertyChanged("StoreID");
					this.OnStoreIDChanged();
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false matches the NOT NULL column, but this setter does not check for null.
		/// The constraint only takes effect when the row is written.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string StoreName
		{
			get
			{
				return this._StoreName;
			}
			set
			{
				// The string == operator compares contents, so assigning an equal string held in a
				// different instance counts as no change.
				if ((this._StoreName != value))
				{
					this.OnStoreNameChanging(value);
					this.SendPropertyChanging();
					this._StoreName = value;
					this.SendPropertyChanged("StoreName");
					this.OnStoreNameChanged();
				}
			}
		}
		
		/// <summary>
		/// Nullable column limited to 50 characters. Nothing here trims or checks the length, so
		/// the limit is left to the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Tel", DbType="NVarChar(50)")]
		public string Tel
		{
			get
			{
				return this._Tel;
			}
			set
			{
				if ((this._Tel != value))
				{
					this.OnTelChanging(value);
					this.SendPropertyChanging();
					this._Tel = value;
					this.SendPropertyChanged("Tel");
					this.OnTelChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Mob", DbType="NVarChar(50)")]
		public string Mob
		{
			get
			{
				return this._Mob;
			}
			set
			{
				if ((this._Mob != value))
				{
					this.OnMobChanging(value);
					this.SendPropertyChanging();
					this._Mob = value;
					this.SendPropertyChanged("Mob");
					this.OnMobChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address", DbType="NVarChar(50)")]
		public string Address
		{
			get
			{
				return this._Address;
			}
			set
			{
				if ((this._Address != value))
				{
					this.OnAddressChanging(value);
					this.SendPropertyChanging();
					this._Address = value;
					this.SendPropertyChanged("Address");
					this.OnAddressChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreCod", DbType="Int NOT NULL")]
		public int StoreCod
		{
			get
			{
				return this._StoreCod;
			}
			set
			{
				if ((this._StoreCod != value))
				{
					this.OnStoreCodChanging(value);
					this.SendPropertyChanging();
					this._StoreCod = value;
					this.SendPropertyChanged("StoreCod");
					this.OnStoreCodChanged();
				}
			}
		}
		
		/// <summary>
		/// The Date column type keeps only the calendar day, so any time part set here does not
		/// survive a round trip through the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreStartDate", DbType="Date")]
		public System.Nullable<System.DateTime> StoreStartDate
		{
			get
			{
				return this._StoreStartDate;
			}
			set
			{
				// Nullable comparison: null against null counts as unchanged, and null against any
				// date counts as a change.
				if ((this._StoreStartDate != value))
				{
					this.OnStoreStartDateChanging(value);
					this.SendPropertyChanging();
					this._StoreStartDate = value;
					this.SendPropertyChanged("StoreStartDate");
					this.OnStoreStartDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreEndDate", DbType="Date")]
		public System.Nullable<System.DateTime> StoreEndDate
		{
			get
			{
				return this._StoreEndDate;
			}
			set
			{
				if ((this._StoreEndDate != value))
				{
					this.OnStoreEndDateChanging(value);
					this.SendPropertyChanging();
					this._StoreEndDate = value;
					this.SendPropertyChanged("StoreEndDate");
					this.OnStoreEndDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsActive", DbType="Bit NOT NULL")]
		public bool IsActive
		{
			get
			{
				return this._IsActive;
			}
			set
			{
				if ((this._IsActive != value))
				{
					this.OnIsActiveChanging(value);
					this.SendPropertyChanging();
					this._IsActive = value;
					this.SendPropertyChanged("IsActive");
					this.OnIsActiveChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(250)")]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.OnDescriptionChanging(value);
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
					this.OnDescriptionChanged();
				}
			}
		}
		
		/// <summary>
		/// BigInt maps to long. FactorFrom and FactorTo are independent columns with no relation
		/// between them enforced in this class.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactorFrom", DbType="BigInt NOT NULL")]
		public long FactorFrom
		{
			get
			{
				return this._FactorFrom;
			}
			set
			{
				if ((this._FactorFrom != value))
				{
					this.OnFactorFromChanging(value);
					this.SendPropertyChanging();
					this._FactorFrom = value;
					this.SendPropertyChanged("FactorFrom");
					this.OnFactorFromChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactorTo", DbType="BigInt NOT NULL")]
		public long FactorTo
		{
			get
			{
				return this._FactorTo;
			}
			set
			{
				if ((this._FactorTo != value))
				{
					this.OnFactorToChanging(value);
					this.SendPropertyChanging();
					this._FactorTo = value;
					this.SendPropertyChanged("FactorTo");
					this.OnFactorToChanged();
				}
			}
		}

		/// <summary>
		/// Plain foreign-key column paired with the TblCity association below.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CityID", DbType="Int NOT NULL")]
		public int CityID
		{
			get
			{
				return this._CityID;
			}
			set
			{
				if ((this._CityID != value))
				{
					// After a city has been loaded or assigned, a direct id change would leave the
					// id and the reference out of step, so it is refused. Change TblCity instead,
					// and that setter rewrites _CityID.
					if (this._TblCity.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnCityIDChanging(value);
					this.SendPropertyChanging();
					this._CityID = value;
					this.SendPropertyChanged("CityID");
					this.OnCityIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Rows of TblNote whose StoreID equals this store's StoreID. The association carries no
		/// IsForeignKey, so the key lives on the note side.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblNote", Storage="_TblNotes", ThisKey="StoreID", OtherKey="StoreID")]
		public EntitySet<TblNote> TblNotes
		{
			get
			{
				return this._TblNotes;
			}
			set
			{
				// Assign replaces the contents of the existing set instead of swapping in a new
				// instance, so the attach and detach callbacks wired in the constructor stay in
				// effect.
				this._TblNotes.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblCustomer", Storage="_TblCustomers", ThisKey="StoreID", OtherKey="StoreID")]
		public EntitySet<TblCustomer> TblCustomers
		{
			get
			{
				return this._TblCustomers;
			}
			set
			{
				this._TblCustomers.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblInstaller", Storage="_TblInstallers", ThisKey="StoreID", OtherKey="StoreID")]
		public EntitySet<TblInstaller> TblInstallers
		{
			get
			{
				return this._TblInstallers;
			}
			set
			{
				this._TblInstallers.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblMainDocument", Storage="_TblMainDocuments", ThisKey="StoreID", OtherKey="StoreID")]
		public EntitySet<TblMainDocument> TblMainDocuments
		{
			get
			{
				return this._TblMainDocuments;
			}
			set
			{
				this._TblMainDocuments.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblUser", Storage="_TblUsers", ThisKey="StoreID", OtherKey="StoreID")]
		public EntitySet<TblUser> TblUsers
		{
			get
			{
				return this._TblUsers;
			}
			set
			{
				this._TblUsers.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblFestival", Storage="_TblFestivals", ThisKey="StoreID", OtherKey="StoreID")]
		public EntitySet<TblFestival> TblFestivals
		{
			get
			{
				return this._TblFestivals;
			}
			set
			{
				this._TblFestivals.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblAccount", Storage="_TblAccounts", ThisKey="StoreID", OtherKey="StoreID")]
		public EntitySet<TblAccount> TblAccounts
		{
			get
			{
				return this._TblAccounts;
			}
			set
			{
				this._TblAccounts.Assign(value);
			}
		}
		/// <summary>
		/// Same one-to-many pattern, keyed on StoreID on both sides, for serial main records.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name = "TblStore_TblSerialMain", Storage = "_TblSerialMains", ThisKey = "StoreID", OtherKey = "StoreID")]
		public EntitySet<TblSerialMain> TblSerialMains
		{
			get
			{
				return this._TblSerialMains;
			}
			set
			{
				this._TblSerialMains.Assign(value);
			}
		}
		/// <summary>
		/// Same one-to-many pattern for invoices belonging to this store.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name = "TblStore_TblInvoice", Storage = "_TblInvoices", ThisKey = "StoreID", OtherKey = "StoreID")]
		public EntitySet<TblInvoice> TblInvoices
		{
			get
			{
				return this._TblInvoices;
			}
			set
			{
				this._TblInvoices.Assign(value);
			}
		}
		/// <summary>
		/// IsForeignKey=true marks this side as the holder of the key. CityID here is matched to
		/// CityID on the city.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCity_TblStore", Storage="_TblCity", ThisKey="CityID", OtherKey="CityID", IsForeignKey=true)]
		public TblCity TblCity
		{
			get
			{
				return this._TblCity.Entity;
			}
			set
			{
				TblCity previousValue = this._TblCity.Entity;
				// The second condition lets a first assignment run even when the new value equals
				// the current empty entity, for example null. That assignment marks the reference
				// as assigned, and from then on the CityID setter throws.
				if (((previousValue != value) 
							|| (this._TblCity.HasLoadedOrAssignedValue == false)))
				{
					// A single PropertyChanging is raised for the whole switch, before either the
					// reference or the key field is touched.
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove. Any call back into this setter
						// during Remove therefore finds null already stored and returns without
						// doing anything, instead of recursing.
						this._TblCity.Entity = null;
						previousValue.TblStores.Remove(this);
					}
					// The new city is stored before it is added to that city's TblStores, so a
					// callback from Add sees the reference already in place.
					this._TblCity.Entity = value;
					if ((value != null))
					{
						value.TblStores.Add(this);
						// The key is copied from the city. For example, assigning a city with
						// CityID 7 sets _CityID to 7 and raises a change only for "TblCity", not
						// for "CityID".
						this._CityID = value.CityID;
					}
					else
					{
						// Clearing the city stores 0, the int default, in CityID.
						this._CityID = default(int);
					}
					this.SendPropertyChanged("TblCity");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Called before every field write. LINQ to SQL's change tracking listens to
		/// PropertyChanging so it can record original values before the first edit.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, this creates new arguments carrying the property name on each
		/// call, so PropertyChanged listeners can tell which member changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a note is added to TblNotes. It raises PropertyChanging on the store, then
		/// points the note at this store through the note's own TblStore setter.
		/// </summary>
		private void attach_TblNotes(TblNote entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = this;
		}
		
		/// <summary>
		/// Runs when a note leaves TblNotes and clears the note's store reference.
		/// </summary>
		private void detach_TblNotes(TblNote entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = null;
		}
		
		/// <summary>
		/// Same attach pattern for customers: adding a customer to TblCustomers sets its TblStore
		/// to this store.
		/// </summary>
		private void attach_TblCustomers(TblCustomer entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = this;
		}
		
		/// <summary>
		/// Clears the customer's store reference when it is removed from the set.
		/// </summary>
		private void detach_TblCustomers(TblCustomer entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = null;
		}
		
		/// <summary>
		/// Attach callback for installers, setting the installer's back-reference to this store.
		/// </summary>
		private void attach_TblInstallers(TblInstaller entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = this;
		}
		
		/// <summary>
		/// Detach callback for installers, clearing the back-reference.
		/// </summary>
		private void detach_TblInstallers(TblInstaller entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = null;
		}
		
		/// <summary>
		/// Attach callback for main documents.
		/// </summary>
		private void attach_TblMainDocuments(TblMainDocument entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = this;
		}
		
		/// <summary>
		/// Detach callback for main documents.
		/// </summary>
		private void detach_TblMainDocuments(TblMainDocument entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = null;
		}
		
		/// <summary>
		/// Attach callback for users belonging to this store.
		/// </summary>
		private void attach_TblUsers(TblUser entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = this;
		}
		
		/// <summary>
		/// Detach callback for users.
		/// </summary>
		private void detach_TblUsers(TblUser entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = null;
		}
		
		/// <summary>
		/// Attach callback for festivals.
		/// </summary>
		private void attach_TblFestivals(TblFestival entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = this;
		}
		
		/// <summary>
		/// Detach callback for festivals.
		/// </summary>
		private void detach_TblFestivals(TblFestival entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = null;
		}
		
		/// <summary>
		/// Attach callback for accounts.
		/// </summary>
		private void attach_TblAccounts(TblAccount entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = this;
		}
		
		/// <summary>
		/// Detach callback for accounts.
		/// </summary>
		private void detach_TblAccounts(TblAccount entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = null;
		}
		/// <summary>
		/// Attach callback for serial main records, wired to _TblSerialMains in the constructor.
		/// </summary>
		private void attach_TblSerialMains(TblSerialMain entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = this;
		}

		/// <summary>
		/// Detach callback for serial main records.
		/// </summary>
		private void detach_TblSerialMains(TblSerialMain entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = null;
		}
		/// <summary>
		/// Attach callback for invoices, wired to _TblInvoices in the constructor.
		/// </summary>
		private void attach_TblInvoices(TblInvoice entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = this;
		}

		/// <summary>
		/// Detach callback for invoices. As in every detach above, the child's reference is set to
		/// null rather than the child being deleted.
		/// </summary>
		private void detach_TblInvoices(TblInvoice entity)
		{
			this.SendPropertyChanging();
			entity.TblStore = null;
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblBox")]
	public partial class TblBox : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared empty-name argument object, used the same way as in TblStore.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Identity key generated by the database and read back on insert.
		/// </summary>
		private long _BoxID;
		
		private string _BoxCod;
		
		/// <summary>
		/// SmallInt foreign key to the user, kept in step with _TblUser by the TblUser setter.
		/// </summary>
		private short _UserID;
		
		private int _Count;
		
		private System.Nullable<System.DateTime> _DateOfCreate;
		
		/// <summary>
		/// TinyInt column, so it holds only 0 through 255.
		/// </summary>
		private byte _Recycle;
		
		/// <summary>
		/// Foreign key matched against CustomerID on the customer, as declared on the TblCustomer
		/// association below.
		/// </summary>
		private long _ReceiveFromCustomerID;
		
		/// <summary>
		/// Stored as a plain column with no association or EntityRef in this class. Setting it
		/// touches no store object and is never refused.
		/// </summary>
		private int _DeliveryToStoreID;
		
		private System.Nullable<System.DateTime> _DateOfDelivery;
		private System.Data.Linq.EntityRef<TblCustomer> _TblCustomer;
		private System.Data.Linq.EntityRef<TblUser> _TblUser;

		#region Extensibility Method Definitions
		partial void OnLoaded();
		partial void OnValidate(System.Data.Linq.ChangeAction action);
		partial void OnCreated();
		partial void OnBoxIDChanging(long value);
		partial void OnBoxIDChanged();
		partial void OnBoxCodChanging(string value);		
		partial void OnBoxCodChanged();
		partial void OnUserIDChanging(short value);
		partial void OnUserIDChanged();
		partial void OnCountChanging(int value);
		partial void OnCountChanged();
		partial void OnDateOfCreateChanging(System.Nullable<System.DateTime> value);
		partial void OnDateOfCreateChanged();
		partial void OnRecycleChanging(byte value);
		partial void OnRecycleChanged();
		partial void OnReceiveFromCustomerIDChanging(long value);
		partial void OnReceiveFromCustomerIDChanged();
		partial void OnDeliveryToStoreIDChanging(int value);
		partial void OnDeliveryToStoreIDChanged();
		partial void OnDateOfDeliveryChanging(System.Nullable<System.DateTime> value);
		partial void OnDateOfDeliveryChanged();
		#endregion
		
		/// <summary>
		/// Both references start empty, so UserID and ReceiveFromCustomerID can be set directly
		/// until a user or customer is attached.
		/// </summary>
		public TblBox()
		{
			this._TblCustomer = default(EntityRef<TblCustomer>);
			this._TblUser = default(EntityRef<TblUser>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BoxID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long BoxID
		{
			get
			{
				return this._BoxID;
			}
			set
			{
				if ((this._BoxID != value))
				{
					this.OnBoxIDChanging(value);
					this.SendPropertyChanging();
					this._BoxID = value;
					this.SendPropertyChanged("BoxID");
					this.OnBoxIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BoxCod", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string BoxCod
		{
			get
			{
				return this._BoxCod;
			}
			set
			{
				if ((this._BoxCod != value))
				{
					this.OnBoxCodChanging(value);
					this.SendPropertyChanging();
					this._BoxCod = value;
					this.SendPropertyChanged("BoxCod");
					this.OnBoxCodChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", DbType="SmallInt NOT NULL")]
		public short UserID
		{
			get
			{
				return this._UserID;
			}
			set
			{
				if ((this._UserID != value))
				{
					// Refused once a user is loaded or assigned. Assign TblUser instead to change
					// the user.
					if (this._TblUser.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnUserIDChanging(value);
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
					this.OnUserIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Count", DbType="Int NOT NULL")]
		public int Count
		{
			get
			{
				return this._Count;
			}
			set
			{
				if ((this._Count != value))
				{
					this.OnCountChanging(value);
					this.SendPropertyChanging();
					this._Count = value;
					this.SendPropertyChanged("Count");
					this.OnCountChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateOfCreate", DbType="DateTime")]
		public System.Nullable<System.DateTime> DateOfCreate
		{
			get
			{
				return this._DateOfCreate;
			}
			set
			{
				if ((this._DateOfCreate != value))
				{
					this.OnDateOfCreateChanging(value);
					this.SendPropertyChanging();
					this._DateOfCreate = value;
					this.SendPropertyChanged("DateOfCreate");
					this.OnDateOfCreateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Recycle", DbType="TinyInt NOT NULL")]
		public byte Recycle
		{
			get
			{
				return this._Recycle;
			}
			set
			{
				if ((this._Recycle != value))
				{
					this.OnRecycleChanging(value);
					this.SendPropertyChanging();
					this._Recycle = value;
					this.SendPropertyChanged("Recycle");
					this.OnRecycleChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReceiveFromCustomerID", DbType="BigInt NOT NULL")]
		public long ReceiveFromCustomerID
		{
			get
			{
				return this._ReceiveFromCustomerID;
			}
			set
			{
				if ((this._ReceiveFromCustomerID != value))
				{
					// Refused once a customer is loaded or assigned. Assign TblCustomer instead,
					// which rewrites this field.
					if (this._TblCustomer.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnReceiveFromCustomerIDChanging(value);
					this.SendPropertyChanging();
					this._ReceiveFromCustomerID = value;
					this.SendPropertyChanged("ReceiveFromCustomerID");
					this.OnReceiveFromCustomerIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeliveryToStoreID", DbType="Int NOT NULL")]
		public int DeliveryToStoreID
		{
			get
			{
				return this._DeliveryToStoreID;
			}
			set
			{
				if ((this._DeliveryToStoreID != value))
				{
					this.OnDeliveryToStoreIDChanging(value);
					this.SendPropertyChanging();
					this._DeliveryToStoreID = value;
					this.SendPropertyChanged("DeliveryToStoreID");
					this.OnDeliveryToStoreIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateOfDelivery", DbType="Date")]
		public System.Nullable<System.DateTime> DateOfDelivery
		{
			get
			{
				return this._DateOfDelivery;
			}
			set
			{
				if ((this._DateOfDelivery != value))
				{
					this.OnDateOfDeliveryChanging(value);
					this.SendPropertyChanging();
					this._DateOfDelivery = value;
					this.SendPropertyChanged("DateOfDelivery");
					this.OnDateOfDeliveryChanged();
				}
			}
		}
		/// <summary>
		/// Here the key names differ: this entity's ReceiveFromCustomerID is matched to the
		/// customer's CustomerID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblBox", Storage="_TblCustomer", ThisKey="ReceiveFromCustomerID", OtherKey="CustomerID", IsForeignKey=true)]
		public TblCustomer TblCustomer
		{
			get
			{
				return this._TblCustomer.Entity;
			}
			set
			{
				TblCustomer previousValue = this._TblCustomer.Entity;
				// As in TblStore.TblCity, a first assignment runs even when it equals the empty
				// current value, which marks the reference as assigned.
				if (((previousValue != value) 
							|| (this._TblCustomer.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the box is removed from the old
						// customer's TblBoxes, so a call back into this setter does nothing.
						this._TblCustomer.Entity = null;
						previousValue.TblBoxes.Remove(this);
					}
					this._TblCustomer.Entity = value;
					if ((value != null))
					{
						value.TblBoxes.Add(this);
						// Copies the customer's key. A customer with CustomerID 42 leaves
						// ReceiveFromCustomerID at 42, and the change is announced only as
						// "TblCustomer".
						this._ReceiveFromCustomerID = value.CustomerID;
					}
					else
					{
						// Clearing the customer stores 0, the long default.
						this._ReceiveFromCustomerID = default(long);
					}
					this.SendPropertyChanged("TblCustomer");
				}
			}
		}
		
		/// <summary>
		/// The same foreign-key pattern for the user, keyed on UserID on both sides.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUser_TblBox", Storage="_TblUser", ThisKey="UserID", OtherKey="UserID", IsForeignKey=true)]
		public TblUser TblUser
		{
			get
			{
				return this._TblUser.Entity;
			}
			set
			{
				TblUser previousValue = this._TblUser.Entity;
				if (((previousValue != value) 
							|| (this._TblUser.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared first for the same reason as in the customer
						// setter.
						this._TblUser.Entity = null;
						previousValue.TblBoxes.Remove(this);
					}
					this._TblUser.Entity = value;
					if ((value != null))
					{
						value.TblBoxes.Add(this);
						// Copies the user's key into the short field. The cast-free copy shows
						// that the user's UserID is itself a short.
						this._UserID = value.UserID;
					}
					else
					{
						// Clearing the user stores 0, the short default.
						this._UserID = default(short);
					}
					this.SendPropertyChanged("TblUser");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before each field write so change tracking can snapshot the original values.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Carries the changed property's name to listeners.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblMoreSerial")]
	public partial class TblMoreSerial : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared empty-name argument object for PropertyChanging.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Foreign key to the product, kept in step with _TblProduct by the TblProduct setter.
		/// </summary>
		private long _ProductID;
		
		private string _BarcodModel;
		
		/// <summary>
		/// Identity primary key. ProductID is not part of the key, so one product can have many
		/// rows here.
		/// </summary>
		private int _ID;
		
		/// <summary>
		/// TinyInt column, range 0 to 255.
		/// </summary>
		private byte _StartBarcodLenght;
		
		private System.Data.Linq.EntityRef<TblProduct> _TblProduct;

		#region Extensibility Method Definitions
		partial void OnLoaded();
		partial void OnValidate(System.Data.Linq.ChangeAction action);
		partial void OnCreated();
		partial void OnProductIDChanging(long value);
		partial void OnProductIDChanged();
		partial void OnBarcodModelChanging(string value);		
		partial void OnBarcodModelChanged();
		partial void OnIDChanging(int value);		
		partial void OnIDChanged();
		partial void OnStartBarcodLenghtChanging(byte value);
		partial void OnStartBarcodLenghtChanged();
		#endregion
		
		/// <summary>
		/// The product reference starts empty, so ProductID may be set directly until a product is
		/// attached.
		/// </summary>
		public TblMoreSerial()
		{
			this._TblProduct = default(EntityRef<TblProduct>);
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductID", DbType="BigInt NOT NULL")]
		public long ProductID
		{
			get
			{
				return this._ProductID;
			}
			set
			{
				if ((this._ProductID != value))
				{
					// Refused once a product is loaded or assigned, which keeps the id equal to
					// the attached product's ProductID.
					if (this._TblProduct.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnProductIDChanging(value);
					this.SendPropertyChanging();
					this._ProductID = value;
					this.SendPropertyChanged("ProductID");
					this.OnProductIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BarcodModel", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string BarcodModel
		{
			get
			{
				return this._BarcodModel;
			}
			set
			{
				if ((this._BarcodModel != value))
				{
					this.OnBarcodModelChanging(value);
					this.SendPropertyChanging();
					this._BarcodModel = value;
					this.SendPropertyChanged("BarcodModel");
					this.OnBarcodModelChanged();
				}
			}
		}
		
		/// <summary>
		/// Database-generated identity, read back after insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				if ((this._ID != value))
				{
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StartBarcodLenght", DbType="TinyInt NOT NULL")]
		public byte StartBarcodLenght
		{
			get
			{
				return this._StartBarcodLenght;
			}
			set
			{
				if ((this._StartBarcodLenght != value))
				{
					this.OnStartBarcodLenghtChanging(value);
					this.SendPropertyChanging();
					this._StartBarcodLenght = value;
					this.SendPropertyChanged("StartBarcodLenght");
					this.OnStartBarcodLenghtChanged();
				}
			}
		}
		
		/// <summary>
		/// Many rows of this table can point at one product. The product side exposes them as
		/// TblMoreSerials.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProduct_TblMoreSerial", Storage="_TblProduct", ThisKey="ProductID", OtherKey="ProductID", IsForeignKey=true)]
		public TblProduct TblProduct
		{
			get
			{
				return this._TblProduct.Entity;
			}
			set
			{
				TblProduct previousValue = this._TblProduct.Entity;
				if (((previousValue != value) 
							|| (this._TblProduct.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before removal from the old product's
						// TblMoreSerials, so a re-entrant call does nothing.
						this._TblProduct.Entity = null;
						previousValue.TblMoreSerials.Remove(this);
					}
					this._TblProduct.Entity = value;
					if ((value != null))
					{
						value.TblMoreSerials.Add(this);
						// Copies the product's key. A product with ProductID 15 leaves this row's
						// ProductID at 15.
						this._ProductID = value.ProductID;
					}
					else
					{
						// Clearing the product stores 0, the long default.
						this._ProductID = default(long);
					}
					this.SendPropertyChanged("TblProduct");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raised before each write so the DataContext can keep original values.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// New arguments on each call, naming the changed property.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name = "dbo.TblSoftwareChangeLog")]
	public partial class TblSoftwareChangeLog : INotifyPropertyChanging, INotifyPropertyChanged
	{

		/// <summary>
		/// Shared empty-name argument object. This class has no associations, so only column
		/// setters use it.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _SoftwareID;

		/// <summary>
		/// Non-nullable DateTime mapped to a Date NOT NULL column, so the time of day is not kept
		/// and a new entity starts at DateTime.MinValue.
		/// </summary>
		private System.DateTime _DateOfOperation;

		private string _Description;

		private int _ID;

		private byte _Status;
		
		/// <summary>
		/// Backs the lowercase property version. Its hooks are spelled OnVersionChanging and
		/// OnVersionChanged, but the event still reports the name "version".
		/// </summary>
		private string _version;

		#region Extensibility Method Definitions
		partial void OnLoaded();
		partial void OnValidate(System.Data.Linq.ChangeAction action);
		partial void OnCreated();
		partial void OnSoftwareIDChanging(int value);
		partial void OnSoftwareIDChanged();
		partial void OnDateOfOperationChanging(System.DateTime value);
		partial void OnDateOfOperationChanged();
		partial void OnDescriptionChanging(string value);
		partial void OnDescriptionChanged();
		partial void OnIDChanging(int value);
		partial void OnIDChanged();
		partial void OnStatusChanging(byte value);
		partial void OnStatusChanged();
		partial void OnVersionChanging(string value);
		partial void OnVersionChanged();
		#endregion

		/// <summary>
		/// No EntityRef or EntitySet fields exist here, so the constructor only runs the OnCreated
		/// hook.
		/// </summary>
		public TblSoftwareChangeLog()
		{
			OnCreated();
		}

		/// <summary>
		/// SoftwareID is a plain int column with no association in this class, so setting it is
		/// never refused.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_SoftwareID", DbType = "Int NOT NULL")]
		public int SoftwareID
		{
			get
			{
				return this._SoftwareID;
			}
			set
			{
				if ((this._SoftwareID != value))
				{
					this.OnSoftwareIDChanging(value);
					this.SendPropertyChanging();
					this._SoftwareID = value;
					this.SendPropertyChanged("SoftwareID");
					this.OnSoftwareIDChanged();
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_DateOfOperation", DbType = "Date NOT NULL")]
		public System.DateTime DateOfOperation
		{
			get
			{
				return this._DateOfOperation;
			}
			set
			{
				if ((this._DateOfOperation != value))
				{
					this.OnDateOfOperationChanging(value);
					this.SendPropertyChanging();
					this._DateOfOperation = value;
					this.SendPropertyChanged("DateOfOperation");
					this.OnDateOfOperationChanged();
				}
			}
		}

		/// <summary>
		/// NVarChar(MAX) NOT NULL: there is no length limit, but null is not allowed when the row
		/// is written.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Description", DbType = "NVarChar(MAX) NOT NULL", CanBeNull = false)]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.OnDescriptionChanging(value);
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
					this.OnDescriptionChanged();
				}
			}
		}

		/// <summary>
		/// Identity primary key, read back after insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_ID", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				if ((this._ID != value))
				{
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}

		/// <summary>
		/// TinyInt status value, range 0 to 255. No meaning is attached to its values in this
		/// class.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Status", DbType = "TinyInt NOT NULL")]
		public byte Status
		{
			get
			{
				return this._Status;
			}
			set
			{
				if ((this._Status != value))
				{
					this.OnStatusChanging(value);
					this.SendPropertyChanging();
					this._Status = value;
					this.SendPropertyChanged("Status");
					this.OnStatusChanged();
				}
			}
		}
		
		/// <summary>
		/// The mapping uses the lowercase property name, and PropertyChanged reports "version" to
		/// match it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_version", DbType="NVarChar(20)")]
		public string version
		{
			get
			{
				return this._version;
			}
			set
			{
				if ((this._version != value))
				{
					this.OnVersionChanging(value);
					this.SendPropertyChanging();
					this._version = value;
					this.SendPropertyChanged("version");
					this.OnVersionChanged();
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Same change-tracking hook as in the other entities: it runs before every field write.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Reports the changed property name, including the lowercase "version".
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
