/*
 * Maps five database tables (TblCustomerAccType, TblCash, TblCity, TblDepartment and dbo.TblNews)
 * to LINQ to SQL entity classes that a DataContext can query, track and save. Every column
 * property follows one setter pattern. It compares the new value with the stored field and, only
 * if they differ, raises PropertyChanging, writes the field, then raises PropertyChanged with the
 * property name; this is how the change tracker learns an entity is dirty. TblCash and TblCity
 * also hold associations: EntitySet collections with attach and detach callbacks for child rows,
 * and EntityRef references for parent rows. Their setters keep both sides and the foreign-key
 * column in step.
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

	/// <summary>
	/// Entity for dbo.TblCustomerAccType with scalar columns only and no associations, so every
	/// setter is the plain compare, notify, write, notify sequence.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblCustomerAccType")]
	public class TblCustomerAccType : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is reused for every PropertyChanging
		/// event, so listeners learn only that this entity is about to change, not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _CustomerAccTypeID;
		
		private string _CustomerAccTypeName;
		
		private long _ParentID;
		
		private long _AccCod;
		
		private byte _Level;
		
		private string _AccDescription;
		
		private byte _TypeOfBalance;
		
		private System.Nullable<byte> _Nature;
		
		private int _RelationID;
		
		private byte _Recycle;
		
		private long _AccMainCod;
		
		public TblCustomerAccType()
		{
		}
		
		/// <summary>
		/// Identity primary key. IsDbGenerated lets the database choose the value on insert, and
		/// AutoSync.OnInsert copies it back into _CustomerAccTypeID after the insert is submitted,
		/// so any value set before insertion is overwritten.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerAccTypeID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int CustomerAccTypeID
		{
			get
			{
				return this._CustomerAccTypeID;
			}
			set
			{
				// Equality guard: assigning the value already held raises no events, so the entity
				// is not marked as modified; setting 5 over 5 does nothing, while 5 over 4 raises
				// both events.
				if ((this._CustomerAccTypeID != value))
				{
					this.SendPropertyChanging();
					this._CustomerAccTypeID = value;
					this.SendPropertyChanged("CustomerAccTypeID");
				}
			}
		}
		
		/// <summary>
		/// The mapping declares the column NOT NULL with CanBeNull=false, but the setter itself
		/// accepts null; the mismatch only surfaces when changes are sent to the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerAccTypeName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string CustomerAccTypeName
		{
			get
			{
				return this._CustomerAccTypeName;
			}
			set
			{
				// For strings, != compares contents, so assigning a different string instance with
				// the same text raises no events.
				if ((this._CustomerAccTypeName != value))
				{
					this.SendPropertyChanging();
					this._CustomerAccTypeName = value;
					this.SendPropertyChanged("CustomerAccTypeName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentID", DbType="BigInt NOT NULL")]
		public long ParentID
		{
			get
			{
				return this._ParentID;
			}
			set
			{
				if ((this._ParentID != value))
				{
					this.SendPropertyChanging();
					this._ParentID = value;
					this.SendPropertyChanged("ParentID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccCod", DbType="BigInt NOT NULL")]
		public long AccCod
		{
			get
			{
				return this._AccCod;
			}
			set
			{
				if ((this._AccCod != value))
				{
					this.SendPropertyChanging();
					this._AccCod = value;
					this.SendPropertyChanged("AccCod");
				}
			}
		}
		
		/// <summary>
		/// Name is bracketed so the column name is quoted as an identifier in the SQL that LINQ to
		/// SQL generates, while the property keeps the plain name Level.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Level", Name="[Level]", DbType="TinyInt NOT NULL")]
		public byte Level
		{
			get
			{
				return this._Level;
			}
			set
			{
				if ((this._Level != value))
				{
					this.SendPropertyChanging();
					this._Level = value;
					this.SendPropertyChanged("Level");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccDescription", DbType="NVarChar(250)")]
		public string AccDescription
		{
			get
			{
				return this._AccDescription;
			}
			set
			{
				if ((this._AccDescription != value))
				{
					this.SendPropertyChanging();
					this._AccDescription = value;
					this.SendPropertyChanged("AccDescription");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TypeOfBalance", DbType="TinyInt NOT NULL")]
		public byte TypeOfBalance
		{
			get
			{
				return this._TypeOfBalance;
			}
			set
			{
				if ((this._TypeOfBalance != value))
				{
					this.SendPropertyChanging();
					this._TypeOfBalance = value;
					this.SendPropertyChanged("TypeOfBalance");
				}
			}
		}
		
		/// <summary>
		/// Nullable comparison is lifted: null versus null counts as equal, but null versus 0
		/// differs, so clearing a stored 0 to null does raise both events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Nature", DbType="TinyInt")]
		public System.Nullable<byte> Nature
		{
			get
			{
				return this._Nature;
			}
			set
			{
				if ((this._Nature != value))
				{
					this.SendPropertyChanging();
					this._Nature = value;
					this.SendPropertyChanged("Nature");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RelationID", DbType="Int NOT NULL")]
		public int RelationID
		{
			get
			{
				return this._RelationID;
			}
			set
			{
				if ((this._RelationID != value))
				{
					this.SendPropertyChanging();
					this._RelationID = value;
					this.SendPropertyChanged("RelationID");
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
					this.SendPropertyChanging();
					this._Recycle = value;
					this.SendPropertyChanged("Recycle");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccMainCod", DbType="BigInt NOT NULL")]
		public long AccMainCod
		{
			get
			{
				return this._AccMainCod;
			}
			set
			{
				if ((this._AccMainCod != value))
				{
					this.SendPropertyChanging();
					this._AccMainCod = value;
					this.SendPropertyChanged("AccMainCod");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised before the field is written so a tracker can capture the entity's state before
		/// the change; the null check skips the call when nothing is subscribed, and virtual lets a
		/// subclass change how it is raised.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Raised after the field is written; unlike the changing event, it allocates new arguments
		/// each time so the property name can be passed on.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

	/// <summary>
	/// Entity for dbo.TblCash. It is the child of TblSalesMan, TblCustomer and TblUser through the
	/// foreign keys SalesManID, CustomerID and UserID, and the parent of TblAccountDetail rows
	/// sharing its CashID.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblCash")]
	public class TblCash : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _CashID;
		
		private string _CashName;
		
		private long _CustomerID;
		
		private int _SalesManID;
		
		private short _UserID;
		
		private byte _Recycle;
		
		private System.Nullable<long> _AccID;
		
		private int _CashCod;
		
		private bool _IsActive;
		
		private string _Description;
		
		/// <summary>
		/// Child TblAccountDetail rows whose CashID matches this row's CashID; the collection is
		/// created in the constructor with callbacks that fix each child's back-reference.
		/// </summary>
		private EntitySet<TblAccountDetail> _TblAccountDetails;
		
		/// <summary>
		/// Parent references start empty; HasLoadedOrAssignedValue stays false until the parent is
		/// loaded from the database or assigned through its property.
		/// </summary>
		private EntityRef<TblSalesMan> _TblSalesMan;
		
		private EntityRef<TblCustomer> _TblCustomer;
		
		private EntityRef<TblUser> _TblUser;
		
		public TblCash()
		{
			// Adding a detail to this set runs attach_TblAccountDetails and removing one runs
			// detach_TblAccountDetails, so changing the collection also changes the child's
			// TblCash reference.
			this._TblAccountDetails = new EntitySet<TblAccountDetail>(new Action<TblAccountDetail>(this.attach_TblAccountDetails), new Action<TblAccountDetail>(this.detach_TblAccountDetails));
			// default gives an EntityRef with no entity and no assigned value, which the
			// foreign-key setters below test before allowing a raw id change.
			this._TblSalesMan = default(EntityRef<TblSalesMan>);
			this._TblCustomer = default(EntityRef<TblCustomer>);
			this._TblUser = default(EntityRef<TblUser>);
		}
		
		/// <summary>
		/// Database-generated identity, read back after insert; it is also the key that
		/// TblAccountDetails matches on.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CashID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int CashID
		{
			get
			{
				return this._CashID;
			}
			set
			{
				if ((this._CashID != value))
				{
					this.SendPropertyChanging();
					this._CashID = value;
					this.SendPropertyChanged("CashID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CashName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string CashName
		{
			get
			{
				return this._CashName;
			}
			set
			{
				if ((this._CashName != value))
				{
					this.SendPropertyChanging();
					this._CashName = value;
					this.SendPropertyChanged("CashName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerID", DbType="BigInt NOT NULL")]
		public long CustomerID
		{
			get
			{
				return this._CustomerID;
			}
			set
			{
				if ((this._CustomerID != value))
				{
					// Once TblCustomer has been loaded or assigned, changing the raw id throws
					// ForeignKeyReferenceAlreadyHasValueException, because the id and the
					// reference would then disagree; change the TblCustomer property instead,
					// which rewrites _CustomerID itself. The check runs only when the value
					// actually differs.
					if (this._TblCustomer.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CustomerID = value;
					this.SendPropertyChanged("CustomerID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesManID", DbType="Int NOT NULL")]
		public int SalesManID
		{
			get
			{
				return this._SalesManID;
			}
			set
			{
				if ((this._SalesManID != value))
				{
					// Same rule as CustomerID: with TblSalesMan loaded or assigned, a different
					// raw id throws, and the id must be changed through the TblSalesMan property.
					if (this._TblSalesMan.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._SalesManID = value;
					this.SendPropertyChanged("SalesManID");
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
					// Same rule for UserID against the TblUser reference.
					if (this._TblUser.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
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
					this.SendPropertyChanging();
					this._Recycle = value;
					this.SendPropertyChanged("Recycle");
				}
			}
		}
		
		/// <summary>
		/// Nullable column with no association declared here, so unlike the three foreign keys
		/// above it has no reference guard.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccID", DbType="BigInt")]
		public System.Nullable<long> AccID
		{
			get
			{
				return this._AccID;
			}
			set
			{
				if ((this._AccID != value))
				{
					this.SendPropertyChanging();
					this._AccID = value;
					this.SendPropertyChanged("AccID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CashCod", DbType="Int NOT NULL")]
		public int CashCod
		{
			get
			{
				return this._CashCod;
			}
			set
			{
				if ((this._CashCod != value))
				{
					this.SendPropertyChanging();
					this._CashCod = value;
					this.SendPropertyChanged("CashCod");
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
					this.SendPropertyChanging();
					this._IsActive = value;
					this.SendPropertyChanged("IsActive");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(MAX)")]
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
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}
		
		/// <summary>
		/// One-to-many link from this cash row's CashID to TblAccountDetail.CashID; without
		/// IsForeignKey, this side is the parent and holds no key column of its own.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCash_TblAccountDetail", Storage="_TblAccountDetails", ThisKey="CashID", OtherKey="CashID")]
		public EntitySet<TblAccountDetail> TblAccountDetails
		{
			get
			{
				return this._TblAccountDetails;
			}
			set
			{
				// Assign loads the given items into the existing EntitySet instead of replacing
				// the field, so the set built in the constructor, with its attach and detach
				// callbacks, stays in place.
				this._TblAccountDetails.Assign(value);
			}
		}
		
		/// <summary>
		/// IsForeignKey marks this side as the one holding the key, SalesManID, that refers to
		/// TblSalesMan.SalesManID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblSalesMan_TblCash", Storage="_TblSalesMan", ThisKey="SalesManID", OtherKey="SalesManID", IsForeignKey=true)]
		public TblSalesMan TblSalesMan
		{
			get
			{
				return this._TblSalesMan.Entity;
			}
			set
			{
				TblSalesMan previousValue = this._TblSalesMan.Entity;
				// Proceeds when a different salesman is given, or when nothing has been loaded or
				// assigned yet; the second test lets a first assignment of null still go through,
				// marking the reference as assigned and setting SalesManID to 0.
				if (((previousValue != value) 
							|| (this._TblSalesMan.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// The reference is cleared before removing this row from the old salesman's
					// TblCashes, so if that removal calls back into this setter it finds
					// previousValue null and the value unchanged, and returns without doing
					// anything.
					if ((previousValue != null))
					{
						this._TblSalesMan.Entity = null;
						previousValue.TblCashes.Remove(this);
					}
					// New parent is stored first, then this row joins its TblCashes and the key is
					// copied from it; for example, a salesman with SalesManID 7 sets _SalesManID
					// to 7 directly, bypassing the SalesManID setter, its guard and its events.
					this._TblSalesMan.Entity = value;
					if ((value != null))
					{
						value.TblCashes.Add(this);
						this._SalesManID = value.SalesManID;
					}
					else
					{
						// Clearing the parent resets the key to 0 rather than leaving the old
						// salesman's id behind.
						this._SalesManID = default(int);
					}
					this.SendPropertyChanged("TblSalesMan");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblCash", Storage="_TblCustomer", ThisKey="CustomerID", OtherKey="CustomerID", IsForeignKey=true)]
		public TblCustomer TblCustomer
		{
			get
			{
				return this._TblCustomer.Entity;
			}
			set
			{
				// Same sequence as TblSalesMan: detach from the old customer's TblCashes, attach
				// to the new one's, then copy its CustomerID, or reset it to 0 when the new value
				// is null.
				TblCustomer previousValue = this._TblCustomer.Entity;
				if (((previousValue != value) 
							|| (this._TblCustomer.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblCustomer.Entity = null;
						previousValue.TblCashes.Remove(this);
					}
					// Entity is stored before value.TblCashes.Add, so a callback from that
					// collection sees the new parent already in place and finds nothing to change.
					this._TblCustomer.Entity = value;
					if ((value != null))
					{
						value.TblCashes.Add(this);
						this._CustomerID = value.CustomerID;
					}
					else
					{
						this._CustomerID = default(long);
					}
					this.SendPropertyChanged("TblCustomer");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUser_TblCash", Storage="_TblUser", ThisKey="UserID", OtherKey="UserID", IsForeignKey=true)]
		public TblUser TblUser
		{
			get
			{
				return this._TblUser.Entity;
			}
			set
			{
				// Same sequence for TblUser, with the copied or reset key held as a short to match
				// the SmallInt UserID column.
				TblUser previousValue = this._TblUser.Entity;
				if (((previousValue != value) 
							|| (this._TblUser.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblUser.Entity = null;
						previousValue.TblCashes.Remove(this);
					}
					this._TblUser.Entity = value;
					if ((value != null))
					{
						value.TblCashes.Add(this);
						this._UserID = value.UserID;
					}
					else
					{
						this._UserID = default(short);
					}
					this.SendPropertyChanged("TblUser");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Called by the EntitySet when a detail is added: it notifies that this cash row is
		/// changing, then points the detail's TblCash at this row so both sides agree.
		/// </summary>
		private void attach_TblAccountDetails(TblAccountDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblCash = this;
		}
		
		/// <summary>
		/// Called when a detail is removed from the set: it notifies the change, then clears the
		/// detail's TblCash reference.
		/// </summary>
		private void detach_TblAccountDetails(TblAccountDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblCash = null;
		}
	}
	
	/// <summary>
	/// Entity for dbo.TblCity, the parent of TblStore rows through CityID; it holds no parent
	/// references of its own.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblCity")]
	public class TblCity : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _CityID;
		
		private string _CityName;
		
		private int _ParentID;
		
		private long _CityCode;

		/// <summary>
		/// OstanCode is a nullable NVarChar(50) column, while OstanName below is declared NOT NULL.
		/// </summary>
		private string _OstanCode;
		
		private string _OstanName;

		private EntitySet<TblStore> _TblStores;
		
		public TblCity()
		{
			// Adding or removing a store in TblStores runs attach_TblStores or detach_TblStores,
			// which set or clear that store's TblCity.
			this._TblStores = new EntitySet<TblStore>(new Action<TblStore>(this.attach_TblStores), new Action<TblStore>(this.detach_TblStores));
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CityID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
					this.SendPropertyChanging();
					this._CityID = value;
					this.SendPropertyChanged("CityID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CityName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string CityName
		{
			get
			{
				return this._CityName;
			}
			set
			{
				if ((this._CityName != value))
				{
					this.SendPropertyChanging();
					this._CityName = value;
					this.SendPropertyChanged("CityName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentID", DbType="Int NOT NULL")]
		public int ParentID
		{
			get
			{
				return this._ParentID;
			}
			set
			{
				if ((this._ParentID != value))
				{
					this.SendPropertyChanging();
					this._ParentID = value;
					this.SendPropertyChanged("ParentID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CityCode", DbType="BigInt NOT NULL")]
		public long CityCode
		{
			get
			{
				return this._CityCode;
			}
			set
			{
				if ((this._CityCode != value))
				{
					this.SendPropertyChanging();
					this._CityCode = value;
					this.SendPropertyChanged("CityCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OstanCode", DbType="NVarChar(50)")]
		public string OstanCode
		{
			get
			{
				return this._OstanCode;
			}
			set
			{
				if ((this._OstanCode != value))
				{
					this.SendPropertyChanging();
					this._OstanCode = value;
					this.SendPropertyChanged("OstanCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OstanName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string OstanName
		{
			get
			{
				return this._OstanName;
			}
			set
			{
				if ((this._OstanName != value))
				{
					this.SendPropertyChanging();
					this._OstanName = value;
					this.SendPropertyChanged("OstanName");
				}
			}
		}
		
		/// <summary>
		/// One-to-many link from CityID to TblStore.CityID; the setter loads the given stores into
		/// the existing set through Assign, keeping the callbacks.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCity_TblStore", Storage="_TblStores", ThisKey="CityID", OtherKey="CityID")]
		public EntitySet<TblStore> TblStores
		{
			get
			{
				return this._TblStores;
			}
			set
			{
				this._TblStores.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a store is added to TblStores: it raises this city's changing event, then sets
		/// the store's back-reference to this city.
		/// </summary>
		private void attach_TblStores(TblStore entity)
		{
			this.SendPropertyChanging();
			entity.TblCity = this;
		}
		
		/// <summary>
		/// Runs when a store is removed from TblStores: it raises the changing event and sets the
		/// store's TblCity to null.
		/// </summary>
		private void detach_TblStores(TblStore entity)
		{
			this.SendPropertyChanging();
			entity.TblCity = null;
		}
	}
	
	/// <summary>
	/// Entity for dbo.TblDepartment with just an identity key and a required name, and no
	/// associations.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblDepartment")]
	public class TblDepartment : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _DepartmentID;
		
		private string _DepartmentName;
		
		public TblDepartment()
		{
		}
		
		/// <summary>
		/// Database-generated identity, read back into _DepartmentID after insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DepartmentID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int DepartmentID
		{
			get
			{
				return this._DepartmentID;
			}
			set
			{
				if ((this._DepartmentID != value))
				{
					this.SendPropertyChanging();
					this._DepartmentID = value;
					this.SendPropertyChanged("DepartmentID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DepartmentName", DbType="NVarChar(250) NOT NULL", CanBeNull=false)]
		public string DepartmentName
		{
			get
			{
				return this._DepartmentName;
			}
			set
			{
				if ((this._DepartmentName != value))
				{
					this.SendPropertyChanging();
					this._DepartmentName = value;
					this.SendPropertyChanged("DepartmentName");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}

    /// <summary>
    /// Entity class TblNew maps the dbo.TblNews table with scalar columns only; its key is a BigInt
    /// identity rather than the Int used by the other tables here.
    /// </summary>
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblNews")]
    public class TblNew : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        private long _NewsID;
        private long _NewsGrouprID;
        private string _NewsHeader;
        private string _NewsText;
        private string _NewsHeaderImage;
        private System.DateTime _NewsStartDate;
        /// <summary>
        /// Nullable end date, while the start date is required.
        /// </summary>
        private System.Nullable<System.DateTime> _NewsEndDate;
        private byte _Importance;
        private string _SerialNumber;
        private long _NewsRefrenceID;
        private string _NewsWebPage;

        public TblNew()
        {
        }

        /// <summary>
        /// Identity key held as long to match BigInt; it is assigned by the database and copied
        /// back after insert.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NewsID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public long NewsID
        {
            get
            {
                return this._NewsID;
            }
            set
            {
                if ((this._NewsID != value))
                {
                    this.SendPropertyChanging();
                    this._NewsID = value;
                    this.SendPropertyChanged("NewsID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NewsGrouprID", DbType="BigInt NOT NULL")]
        public long NewsGrouprID
        {
            get
            {
                return this._NewsGrouprID;
            }
            set
            {
                if ((this._NewsGrouprID != value))
                {
                    this.SendPropertyChanging();
                    this._NewsGrouprID = value;
                    this.SendPropertyChanged("NewsGrouprID");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NewsHeader", DbType="NVarChar(250) NOT NULL", CanBeNull=false)]
        public string NewsHeader
        {
            get
            {
                return this._NewsHeader;
            }
            set
            {
                if ((this._NewsHeader != value))
                {
                    this.SendPropertyChanging();
                    this._NewsHeader = value;
                    this.SendPropertyChanged("NewsHeader");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NewsText", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
        public string NewsText
        {
            get
            {
                return this._NewsText;
            }
            set
            {
                if ((this._NewsText != value))
                {
                    this.SendPropertyChanging();
                    this._NewsText = value;
                    this.SendPropertyChanged("NewsText");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NewsHeaderImage", DbType="NVarChar(MAX)")]
        public string NewsHeaderImage
        {
            get
            {
                return this._NewsHeaderImage;
            }
            set
            {
                if ((this._NewsHeaderImage != value))
                {
                    this.SendPropertyChanging();
                    this._NewsHeaderImage = value;
                    this.SendPropertyChanged("NewsHeaderImage");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NewsStartDate", DbType="DateTime NOT NULL")]
        public System.DateTime NewsStartDate
        {
            get
            {
                return this._NewsStartDate;
            }
            set
            {
                // DateTime != compares ticks only and ignores DateTimeKind, so assigning the same
                // instant with a different Kind raises no events and does not mark the entity
                // changed.
                if ((this._NewsStartDate != value))
                {
                    this.SendPropertyChanging();
                    this._NewsStartDate = value;
                    this.SendPropertyChanged("NewsStartDate");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NewsEndDate", DbType="DateTime")]
        public System.Nullable<System.DateTime> NewsEndDate
        {
            get
            {
                return this._NewsEndDate;
            }
            set
            {
                // Lifted comparison on a nullable DateTime: clearing a set date to null, or
                // setting one where none was stored, counts as a change.
                if ((this._NewsEndDate != value))
                {
                    this.SendPropertyChanging();
                    this._NewsEndDate = value;
                    this.SendPropertyChanged("NewsEndDate");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Importance", DbType="TinyInt NOT NULL")]
        public byte Importance
        {
            get
            {
                return this._Importance;
            }
            set
            {
                if ((this._Importance != value))
                {
                    this.SendPropertyChanging();
                    this._Importance = value;
                    this.SendPropertyChanged("Importance");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialNumber", DbType="NVarChar(50)")]
        public string SerialNumber
        {
            get
            {
                return this._SerialNumber;
            }
            set
            {
                if ((this._SerialNumber != value))
                {
                    this.SendPropertyChanging();
                    this._SerialNumber = value;
                    this.SendPropertyChanged("SerialNumber");
                }
            }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NewsRefrenceID", DbType="BigInt NOT NULL")]
        public long NewsRefrenceID
        {
            get
            {
                return this._NewsRefrenceID;
            }
            set
            {
                if ((this._NewsRefrenceID != value))
                {
                    this.SendPropertyChanging();
                    this._NewsRefrenceID = value;
                    this.SendPropertyChanged("NewsRefrenceID");
                }
            }
        }

        /// <summary>
        /// The mapping gives the column a 500-character limit, but the setter does not check the
        /// length of the string it stores.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NewsWebPage", DbType="NVarChar(500)")]
        public string NewsWebPage
        {
            get
            {
                return this._NewsWebPage;
            }
            set
            {
                if ((this._NewsWebPage != value))
                {
                    this.SendPropertyChanging();
                    this._NewsWebPage = value;
                    this.SendPropertyChanged("NewsWebPage");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Same notification pair as the other entities: the changing event uses the shared
        /// empty-name arguments, and the changed event carries the property name.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
