/*
 * Maps four database tables to LINQ to SQL entity classes whose properties each hold one column of
 * a row. Every setter that sees a real change raises PropertyChanging before writing the field and
 * PropertyChanged after, so a DataContext can snapshot the old value before it is overwritten.
 * TblSerialMain is the only class with relations: it owns two child EntitySets wired to attach and
 * detach callbacks, and three EntityRef parent references whose setters keep the matching ID
 * fields and the parents' TblSerialMains collections in step. The other three classes are flat
 * rows with a database-generated identity key and plain column properties.
 */
namespace BellaVan {
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Data;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System;
    
	/// <summary>
	/// Row of dbo.TblSerialMain. Besides its own columns it links to child rows through
	/// SerialMainID and to a customer, an operation type and a store through their IDs. Each of
	/// those IDs can be changed either directly or through the matching reference property, and the
	/// setters stop the two from disagreeing.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblSerialMain")]
	public class TblSerialMain : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance, sent with every PropertyChanging event of this class. Its empty
		/// property name means "some property", so no new args object is built per change;
		/// listeners cannot tell from it which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _SerialMainID;
		
		private System.DateTime _OperationDate;
		
		private byte _OperationTypeID;
		
		private long _CustomerID;
		
		private string _Description;
		
		private long _DocumentNumber;
		
		private string _CustomerName;
		
		private string _CustomerMob;
		
		private string _CustomerTel;
		
		private byte _Recycle;
		
		private System.Nullable<System.DateTime> _OperationSystemDateTime;
		
		private short _UserID;
		
		private long _TransferFromSerialMainID;
		
		private long _InvoiceID;
		
		private int _StoreID;
		
		private long _ClientSerialMain;
		
		private long _ServerSerialMain;
		
		/// <summary>
		/// Children that point back here by SerialMainID. It is built in the constructor with the
		/// attach and detach callbacks, so it is never null on an instance made through that
		/// constructor.
		/// </summary>
		private EntitySet<TblAutoGenerateSerialMain> _TblAutoGenerateSerialMains;
		
		private EntitySet<TblSerialDetail> _TblSerialDetails;
		
		/// <summary>
		/// EntityRef fields start as default structs: no entity loaded or assigned, so
		/// HasLoadedOrAssignedValue is false until the reference is loaded or set.
		/// </summary>
		private EntityRef<TblCustomer> _TblCustomer;
		
		private EntityRef<TblOperationType> _TblOperationType;

		private EntityRef<TblStore> _TblStore;

		/// <summary>
		/// Each EntitySet is given the attach and detach methods of this class as its add and
		/// remove callbacks, so adding a child to either collection also sets that child's
		/// TblSerialMain reference, and removing it clears that reference.
		/// </summary>
		public TblSerialMain()
		{
			this._TblAutoGenerateSerialMains = new EntitySet<TblAutoGenerateSerialMain>(new Action<TblAutoGenerateSerialMain>(this.attach_TblAutoGenerateSerialMains), new Action<TblAutoGenerateSerialMain>(this.detach_TblAutoGenerateSerialMains));
			this._TblSerialDetails = new EntitySet<TblSerialDetail>(new Action<TblSerialDetail>(this.attach_TblSerialDetails), new Action<TblSerialDetail>(this.detach_TblSerialDetails));
			this._TblCustomer = default(EntityRef<TblCustomer>);
			this._TblOperationType = default(EntityRef<TblOperationType>);
			this._TblStore = default(EntityRef<TblStore>);
		}
		
		/// <summary>
		/// Identity primary key. IsDbGenerated means the server supplies it on insert, and
		/// AutoSync.OnInsert copies the new value back into this property after the insert, so
		/// before the first submit it stays at the default of zero.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialMainID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long SerialMainID
		{
			get
			{
				return this._SerialMainID;
			}
			set
			{
				// Equal values return early, so assigning the current value raises no events and
				// marks nothing as changed. This same guard appears in every scalar setter of this
				// file.
				if ((this._SerialMainID != value))
				{
					// Changing is raised before the field is written so a change tracker still
					// sees the old value; reversing the two lines would let it record the new
					// value as the original.
					this.SendPropertyChanging();
					this._SerialMainID = value;
					this.SendPropertyChanged("SerialMainID");
				}
			}
		}
		
		/// <summary>
		/// DbType Date keeps only the day; any time part on the DateTime is not represented by the
		/// column type.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationDate", DbType="Date NOT NULL")]
		public System.DateTime OperationDate
		{
			get
			{
				return this._OperationDate;
			}
			set
			{
				if ((this._OperationDate != value))
				{
					this.SendPropertyChanging();
					this._OperationDate = value;
					this.SendPropertyChanged("OperationDate");
				}
			}
		}
		
		/// <summary>
		/// TinyInt maps to byte, so values run from 0 to 255. It is the key behind the
		/// TblOperationType reference.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationTypeID", DbType="TinyInt NOT NULL")]
		public byte OperationTypeID
		{
			get
			{
				return this._OperationTypeID;
			}
			set
			{
				if ((this._OperationTypeID != value))
				{
					// Once a TblOperationType entity has been loaded or assigned, the raw ID may
					// no longer be changed, since the ID and the reference would then name
					// different rows. Changing the operation type then has to go through the
					// TblOperationType property, which rewrites this field itself.
					if (this._TblOperationType.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._OperationTypeID = value;
					this.SendPropertyChanged("OperationTypeID");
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
					// Same lock as for the operation type: with a customer loaded or assigned,
					// only the TblCustomer property may move this ID.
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
		
		/// <summary>
		/// NVarChar(MAX) without NOT NULL, so null is a valid value and is stored as SQL NULL.
		/// </summary>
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocumentNumber", DbType="BigInt NOT NULL")]
		public long DocumentNumber
		{
			get
			{
				return this._DocumentNumber;
			}
			set
			{
				if ((this._DocumentNumber != value))
				{
					this.SendPropertyChanging();
					this._DocumentNumber = value;
					this.SendPropertyChanged("DocumentNumber");
				}
			}
		}
		
		/// <summary>
		/// NVarChar(150) sets the column width; the setter itself does not check string length.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerName", DbType="NVarChar(150)")]
		public string CustomerName
		{
			get
			{
				return this._CustomerName;
			}
			set
			{
				if ((this._CustomerName != value))
				{
					this.SendPropertyChanging();
					this._CustomerName = value;
					this.SendPropertyChanged("CustomerName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerMob", DbType="NVarChar(50)")]
		public string CustomerMob
		{
			get
			{
				return this._CustomerMob;
			}
			set
			{
				if ((this._CustomerMob != value))
				{
					this.SendPropertyChanging();
					this._CustomerMob = value;
					this.SendPropertyChanged("CustomerMob");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerTel", DbType="NVarChar(50)")]
		public string CustomerTel
		{
			get
			{
				return this._CustomerTel;
			}
			set
			{
				if ((this._CustomerTel != value))
				{
					this.SendPropertyChanging();
					this._CustomerTel = value;
					this.SendPropertyChanged("CustomerTel");
				}
			}
		}
		
		/// <summary>
		/// Stored as TinyInt NOT NULL, so any byte 0 to 255 is accepted; the setter gives no
		/// meaning to the values.
		/// </summary>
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
		/// Nullable column: null and a DateTime compare unequal under the lifted != operator, so
		/// switching between null and a value raises both events, while null to null raises none.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationSystemDateTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> OperationSystemDateTime
		{
			get
			{
				return this._OperationSystemDateTime;
			}
			set
			{
				if ((this._OperationSystemDateTime != value))
				{
					this.SendPropertyChanging();
					this._OperationSystemDateTime = value;
					this.SendPropertyChanged("OperationSystemDateTime");
				}
			}
		}
		
		/// <summary>
		/// SmallInt maps to short, giving a range of -32768 to 32767 here, unlike the int UserID of
		/// TblMessageManagment.
		/// </summary>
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
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
				}
			}
		}
		
		/// <summary>
		/// Plain BigInt column with no association attribute, so nothing ties it to another row's
		/// SerialMainID and no reference guard applies to it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TransferFromSerialMainID", DbType="BigInt NOT NULL")]
		public long TransferFromSerialMainID
		{
			get
			{
				return this._TransferFromSerialMainID;
			}
			set
			{
				if ((this._TransferFromSerialMainID != value))
				{
					this.SendPropertyChanging();
					this._TransferFromSerialMainID = value;
					this.SendPropertyChanged("TransferFromSerialMainID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceID", DbType="BigInt NOT NULL")]
		public long InvoiceID
		{
			get
			{
				return this._InvoiceID;
			}
			set
			{
				if ((this._InvoiceID != value))
				{
					this.SendPropertyChanging();
					this._InvoiceID = value;
					this.SendPropertyChanged("InvoiceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreID", DbType="Int NOT NULL")]
		public int StoreID
		{
			get
			{
				return this._StoreID;
			}
			set
			{
				if ((this._StoreID != value))
				{
					// Same lock as for the customer and operation type: with a store loaded or
					// assigned, change the store through TblStore instead.
					if (this._TblStore.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._StoreID = value;
					this.SendPropertyChanged("StoreID");
				}
			}
		}
		
		/// <summary>
		/// ClientSerialMain and ServerSerialMain are plain BigInt NOT NULL columns with no
		/// association or check in this class; a new instance holds zero in both until they are
		/// set.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientSerialMain", DbType="BigInt NOT NULL")]
		public long ClientSerialMain
		{
			get
			{
				return this._ClientSerialMain;
			}
			set
			{
				if ((this._ClientSerialMain != value))
				{
					this.SendPropertyChanging();
					this._ClientSerialMain = value;
					this.SendPropertyChanged("ClientSerialMain");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerSerialMain", DbType="BigInt NOT NULL")]
		public long ServerSerialMain
		{
			get
			{
				return this._ServerSerialMain;
			}
			set
			{
				if ((this._ServerSerialMain != value))
				{
					this.SendPropertyChanging();
					this._ServerSerialMain = value;
					this.SendPropertyChanged("ServerSerialMain");
				}
			}
		}
		
		/// <summary>
		/// One-to-many link: rows in the child table whose SerialMainID equals this row's
		/// SerialMainID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblSerialMain_TblAutoGenerateSerialMain", Storage="_TblAutoGenerateSerialMains", ThisKey="SerialMainID", OtherKey="SerialMainID")]
		public EntitySet<TblAutoGenerateSerialMain> TblAutoGenerateSerialMains
		{
			get
			{
				return this._TblAutoGenerateSerialMains;
			}
			set
			{
				// Assign replaces the set's contents with the items of value instead of swapping
				// the EntitySet object, so the attach and detach callbacks given in the
				// constructor keep running for the items that are added and removed.
				this._TblAutoGenerateSerialMains.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblSerialMain_TblSerialDetail", Storage="_TblSerialDetails", ThisKey="SerialMainID", OtherKey="SerialMainID")]
		public EntitySet<TblSerialDetail> TblSerialDetails
		{
			get
			{
				return this._TblSerialDetails;
			}
			set
			{
				this._TblSerialDetails.Assign(value);
			}
		}
		
		/// <summary>
		/// Parent reference keyed by CustomerID. IsForeignKey marks this side as holding the key,
		/// which is why its setter writes _CustomerID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblSerialMain", Storage="_TblCustomer", ThisKey="CustomerID", OtherKey="CustomerID", IsForeignKey=true)]
		public TblCustomer TblCustomer
		{
			get
			{
				return this._TblCustomer.Entity;
			}
			set
			{
				// The old parent is read before anything changes, since it is needed below to drop
				// this row from that parent's collection.
				TblCustomer previousValue = this._TblCustomer.Entity;
				// Runs on a real change, and also on the first assignment even when it equals the
				// current value. Example: on a new instance, setting null finds previousValue
				// null, equal to value, but HasLoadedOrAssignedValue false, so the body still
				// runs, marks the reference as assigned and sets _CustomerID to zero.
				if (((previousValue != value) 
							|| (this._TblCustomer.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove runs. If the parent's removal
						// callback sets this property back to null, the guard then sees null equal
						// to null on an assigned reference and returns at once instead of
						// repeating this work.
						this._TblCustomer.Entity = null;
						previousValue.TblSerialMains.Remove(this);
					}
					// The new entity is stored before it is added to its collection, so if an add
					// callback assigns this property again it finds the same value on an assigned
					// reference and stops there.
					this._TblCustomer.Entity = value;
					if ((value != null))
					{
						value.TblSerialMains.Add(this);
						// The field is written directly, not through CustomerID, whose setter
						// would throw now that the reference holds a value; for that reason no
						// CustomerID change event is raised here. Example: a customer with
						// CustomerID 42 leaves _CustomerID at 42.
						this._CustomerID = value.CustomerID;
					}
					else
					{
						// With no customer the key falls back to zero, the default of long.
						this._CustomerID = default(long);
					}
					this.SendPropertyChanged("TblCustomer");
				}
			}
		}
		
		/// <summary>
		/// Same pattern as TblCustomer, keyed by OperationTypeID; setting null writes zero into
		/// _OperationTypeID and setting an entity copies its byte key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblOperationType_TblSerialMain", Storage="_TblOperationType", ThisKey="OperationTypeID", OtherKey="OperationTypeID", IsForeignKey=true)]
		public TblOperationType TblOperationType
		{
			get
			{
				return this._TblOperationType.Entity;
			}
			set
			{
				// Saved before any change so the old operation type can be told to drop this row
				// from its TblSerialMains.
				TblOperationType previousValue = this._TblOperationType.Entity;
				if (((previousValue != value) 
							|| (this._TblOperationType.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Cleared before Remove for the same reason as in the customer setter: a
						// callback that sets this property back to null then finds nothing to do.
						this._TblOperationType.Entity = null;
						previousValue.TblSerialMains.Remove(this);
					}
					this._TblOperationType.Entity = value;
					if ((value != null))
					{
						value.TblSerialMains.Add(this);
						this._OperationTypeID = value.OperationTypeID;
					}
					else
					{
						this._OperationTypeID = default(byte);
					}
					this.SendPropertyChanged("TblOperationType");
				}
			}
		}
		
		/// <summary>
		/// Same pattern again, keyed by StoreID; it is the only relation of this class with an int
		/// key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblSerialMain", Storage="_TblStore", ThisKey="StoreID", OtherKey="StoreID", IsForeignKey=true)]
		public TblStore TblStore
		{
			get
			{
				return this._TblStore.Entity;
			}
			set
			{
				// Read first, since both the guard and the removal from the old store's collection
				// need it.
				TblStore previousValue = this._TblStore.Entity;
				if (((previousValue != value) 
							|| (this._TblStore.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblStore.Entity = null;
						previousValue.TblSerialMains.Remove(this);
					}
					this._TblStore.Entity = value;
					if ((value != null))
					{
						value.TblSerialMains.Add(this);
						// Written straight into the field, bypassing the StoreID setter and its
						// lock; setting null instead stores zero.
						this._StoreID = value.StoreID;
					}
					else
					{
						this._StoreID = default(int);
					}
					this.SendPropertyChanged("TblStore");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Does nothing when no handler is attached; otherwise sends the shared empty-name args.
		/// Every setter and every attach or detach callback of this class calls it before changing
		/// state.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Builds a new args object per call with the property's own name, so unlike the changing
		/// event, listeners learn exactly which property changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Called by _TblAutoGenerateSerialMains when a child is added. Raises changing on this row
		/// first, then points the child back at this row.
		/// </summary>
		private void attach_TblAutoGenerateSerialMains(TblAutoGenerateSerialMain entity)
		{
			this.SendPropertyChanging();
			entity.TblSerialMain = this;
		}
		
		/// <summary>
		/// Called when a child leaves the set; clears the child's back reference so it no longer
		/// points here.
		/// </summary>
		private void detach_TblAutoGenerateSerialMains(TblAutoGenerateSerialMain entity)
		{
			this.SendPropertyChanging();
			entity.TblSerialMain = null;
		}
		
		/// <summary>
		/// Same as the other attach callback, for _TblSerialDetails.
		/// </summary>
		private void attach_TblSerialDetails(TblSerialDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblSerialMain = this;
		}
		
		/// <summary>
		/// Called when a detail leaves _TblSerialDetails; it clears that detail's reference to this
		/// row.
		/// </summary>
		private void detach_TblSerialDetails(TblSerialDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblSerialMain = null;
		}
	}
	
	/// <summary>
	/// Row of dbo.TblInstallerType: identity key, a number and a name, with no relations to other
	/// tables in these mappings.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblInstallerType")]
	public class TblInstallerType : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared empty-name changing args, as in the other classes; each class keeps its own
		/// static copy.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _InstallerTypeID;
		
		private int _InstallerTypeNumber;
		
		private string _InstallerTypeName;

		public TblInstallerType()
		{
		}
		
		/// <summary>
		/// Identity int key, filled in by the database and copied back after insert through
		/// AutoSync.OnInsert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstallerTypeID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int InstallerTypeID
		{
			get
			{
				return this._InstallerTypeID;
			}
			set
			{
				if ((this._InstallerTypeID != value))
				{
					this.SendPropertyChanging();
					this._InstallerTypeID = value;
					this.SendPropertyChanged("InstallerTypeID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstallerTypeNumber", DbType="Int NOT NULL")]
		public int InstallerTypeNumber
		{
			get
			{
				return this._InstallerTypeNumber;
			}
			set
			{
				if ((this._InstallerTypeNumber != value))
				{
					this.SendPropertyChanging();
					this._InstallerTypeNumber = value;
					this.SendPropertyChanged("InstallerTypeNumber");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false and NOT NULL describe the column to the mapping; the setter itself
		/// accepts null like any other string and raises events for it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstallerTypeName", DbType="NVarChar(250) NOT NULL", CanBeNull=false)]
		public string InstallerTypeName
		{
			get
			{
				return this._InstallerTypeName;
			}
			set
			{
				if ((this._InstallerTypeName != value))
				{
					this.SendPropertyChanging();
					this._InstallerTypeName = value;
					this.SendPropertyChanged("InstallerTypeName");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Same two-event pattern as in TblSerialMain: the shared args before a change, a named
		/// args object after it, and nothing when no handler is attached.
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
	
	/// <summary>
	/// Row of dbo.TblMessageDetails: one entry per number and message text, with send and delivery
	/// status. MessageID is a plain column here and carries no association to TblMessageManagment.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblMessageDetails")]
	public class TblMessageDetail : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _MessageDetailsID;
		
		private long _MessageID;
		
		private string _Number;
		
		private string _Message;
		
		private string _MessageRefrenceID;
		
		private bool _BeSent;
		
		private byte _CountOfSent;
		
		private System.Nullable<System.DateTime> _DeliveryDateTime;

		public TblMessageDetail()
		{
		}
		
		/// <summary>
		/// The key is named MessageDetailsID while the table is TblMessageDetails; the Storage and
		/// Name values here have to match the mapped names as written.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageDetailsID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long MessageDetailsID
		{
			get
			{
				return this._MessageDetailsID;
			}
			set
			{
				if ((this._MessageDetailsID != value))
				{
					this.SendPropertyChanging();
					this._MessageDetailsID = value;
					this.SendPropertyChanged("MessageDetailsID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageID", DbType="BigInt NOT NULL")]
		public long MessageID
		{
			get
			{
				return this._MessageID;
			}
			set
			{
				if ((this._MessageID != value))
				{
					this.SendPropertyChanging();
					this._MessageID = value;
					this.SendPropertyChanged("MessageID");
				}
			}
		}
		
		/// <summary>
		/// NVarChar(50) NOT NULL with CanBeNull=false; neither the length nor null is checked in
		/// the setter.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Number", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string Number
		{
			get
			{
				return this._Number;
			}
			set
			{
				if ((this._Number != value))
				{
					this.SendPropertyChanging();
					this._Number = value;
					this.SendPropertyChanged("Number");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Message", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		public string Message
		{
			get
			{
				return this._Message;
			}
			set
			{
				if ((this._Message != value))
				{
					this.SendPropertyChanging();
					this._Message = value;
					this.SendPropertyChanged("Message");
				}
			}
		}
		
		/// <summary>
		/// The column is spelled MessageRefrenceID; renaming the property or its Storage value
		/// would break the mapping unless the database column is renamed too.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageRefrenceID", DbType="NVarChar(50)")]
		public string MessageRefrenceID
		{
			get
			{
				return this._MessageRefrenceID;
			}
			set
			{
				if ((this._MessageRefrenceID != value))
				{
					this.SendPropertyChanging();
					this._MessageRefrenceID = value;
					this.SendPropertyChanged("MessageRefrenceID");
				}
			}
		}
		
		/// <summary>
		/// Bit NOT NULL maps to bool, so this column cannot hold null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BeSent", DbType="Bit NOT NULL")]
		public bool BeSent
		{
			get
			{
				return this._BeSent;
			}
			set
			{
				if ((this._BeSent != value))
				{
					this.SendPropertyChanging();
					this._BeSent = value;
					this.SendPropertyChanged("BeSent");
				}
			}
		}
		
		/// <summary>
		/// TinyInt maps to byte, so the count stays within 0 to 255; code outside this class that
		/// adds one to 255 in a byte context wraps to zero unless it runs checked.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CountOfSent", DbType="TinyInt NOT NULL")]
		public byte CountOfSent
		{
			get
			{
				return this._CountOfSent;
			}
			set
			{
				if ((this._CountOfSent != value))
				{
					this.SendPropertyChanging();
					this._CountOfSent = value;
					this.SendPropertyChanged("CountOfSent");
				}
			}
		}
		
		/// <summary>
		/// Nullable DateTime column; null is a legal value here, as opposed to the NOT NULL
		/// MessageDateTime of TblMessageManagment.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeliveryDateTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> DeliveryDateTime
		{
			get
			{
				return this._DeliveryDateTime;
			}
			set
			{
				if ((this._DeliveryDateTime != value))
				{
					this.SendPropertyChanging();
					this._DeliveryDateTime = value;
					this.SendPropertyChanged("DeliveryDateTime");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Same notification pair as the other entities, sending nothing when no handler is
		/// attached.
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
	
	/// <summary>
	/// Row of dbo.TblMessageManagment: one record per message with its type, send window, owning
	/// user and two BigInt links. No association attributes are declared, so those links are plain
	/// numbers to this mapping.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblMessageManagment")]
	public class TblMessageManagment : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _MessageID;
		
		private int _SendTypeID;
		
		private int _MessageType;
		
		private System.DateTime _MessageDateTime;
		
		private int _UserID;
		
		private System.Nullable<System.DateTime> _MessageSendFromDateTime;
		
		private System.Nullable<System.DateTime> _MessageSendToDateTime;
		
		private string _Description;
		
		private byte _Recycle;
		
		/// <summary>
		/// Both fields are long to match BigInt NOT NULL; a new instance holds zero in each until
		/// set.
		/// </summary>
		private long _DocumentID;
        
        private long _RefrenceID;

		public TblMessageManagment()
		{
		}
		
		/// <summary>
		/// Identity key, generated by the database and read back after insert; it stays zero on an
		/// unsaved instance.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long MessageID
		{
			get
			{
				return this._MessageID;
			}
			set
			{
				if ((this._MessageID != value))
				{
					this.SendPropertyChanging();
					this._MessageID = value;
					this.SendPropertyChanged("MessageID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendTypeID", DbType="Int NOT NULL")]
		public int SendTypeID
		{
			get
			{
				return this._SendTypeID;
			}
			set
			{
				if ((this._SendTypeID != value))
				{
					this.SendPropertyChanging();
					this._SendTypeID = value;
					this.SendPropertyChanged("SendTypeID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageType", DbType="Int NOT NULL")]
		public int MessageType
		{
			get
			{
				return this._MessageType;
			}
			set
			{
				if ((this._MessageType != value))
				{
					this.SendPropertyChanging();
					this._MessageType = value;
					this.SendPropertyChanged("MessageType");
				}
			}
		}
		
		/// <summary>
		/// DateTime NOT NULL, so this value type property always sends a value and is never null;
		/// an unset instance holds DateTime.MinValue.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageDateTime", DbType="DateTime NOT NULL")]
		public System.DateTime MessageDateTime
		{
			get
			{
				return this._MessageDateTime;
			}
			set
			{
				if ((this._MessageDateTime != value))
				{
					this.SendPropertyChanging();
					this._MessageDateTime = value;
					this.SendPropertyChanged("MessageDateTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", DbType="Int NOT NULL")]
		public int UserID
		{
			get
			{
				return this._UserID;
			}
			set
			{
				if ((this._UserID != value))
				{
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
				}
			}
		}
		
		/// <summary>
		/// From and to bounds are separate nullable columns; the class does not check that the from
		/// value is not later than the to value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageSendFromDateTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> MessageSendFromDateTime
		{
			get
			{
				return this._MessageSendFromDateTime;
			}
			set
			{
				if ((this._MessageSendFromDateTime != value))
				{
					this.SendPropertyChanging();
					this._MessageSendFromDateTime = value;
					this.SendPropertyChanged("MessageSendFromDateTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageSendToDateTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> MessageSendToDateTime
		{
			get
			{
				return this._MessageSendToDateTime;
			}
			set
			{
				if ((this._MessageSendToDateTime != value))
				{
					this.SendPropertyChanging();
					this._MessageSendToDateTime = value;
					this.SendPropertyChanged("MessageSendToDateTime");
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
		/// TinyInt NOT NULL, so 0 to 255; the setter gives no meaning to any value.
		/// </summary>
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
		
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocumentID", DbType="BigInt NOT NULL")]
        public long DocumentID
        {
            get
            {
                return this._DocumentID;
            }
            set
            {
                if ((this._DocumentID != value))
                {
                    this.SendPropertyChanging();
                    this._DocumentID = value;
                    this.SendPropertyChanged("DocumentID");
                }
            }
        }
        
        /// <summary>
        /// BigInt NOT NULL with the spelling RefrenceID, which Storage and the property must keep
        /// as written to stay mapped.
        /// </summary>
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RefrenceID", DbType="BigInt NOT NULL")]
        public long RefrenceID
        {
            get
            {
                return this._RefrenceID;
            }
            set
            {
                if ((this._RefrenceID != value))
                {
                    this.SendPropertyChanging();
                    this._RefrenceID = value;
                    this.SendPropertyChanged("RefrenceID");
                }
            }
        }

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Sends the shared empty-name args, so listeners learn that a change is coming but not
		/// which property it affects.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Called after the field is written, with the property's own name in a newly built args
		/// object, so the handler sees the new value.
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
