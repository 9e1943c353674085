/*
 * Maps one invoice table row onto an object whose property setters report each change, then adds
 * three plain row types that receive stored-procedure results. Every scalar setter on TblInvoice
 * compares the new value with the old one and, if they differ, raises PropertyChanging before
 * writing the field and PropertyChanged after it, which is the hook LINQ to SQL change tracking
 * listens on. Four foreign-key columns are kept in step with their object references, and two
 * child collections call back into the invoice when items join or leave. The result classes only
 * hold column values and raise no events. Warning 1591 about missing XML documentation on public
 * members is turned off here and back on after the namespace.
 */
#pragma warning disable 1591

namespace BellaVan
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblInvoice")]
	public partial class TblInvoice : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance is reused for every PropertyChanging event, so listeners are told
		/// that something is about to change but not which property; only PropertyChanged carries a
		/// name.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Primary key filled by the database identity; a new invoice holds 0 here until the insert
		/// is submitted and the value is synced back.
		/// </summary>
		private long _InvoiceID;
		
		private long _CustomerID;
		
		private string _CustomerName;
		
		private string _Address;
		
		private string _Mob;
		
		private string _Tel;
		
		private System.DateTime _InvoiceDate;
		
		private bool _Decisive;
		
		private string _Description;
		
		private byte _Recycle;
		
		private bool _IsPreInvoice;
		
		private byte _IsDelivery;
		
		private byte _ChangeToFactor;
		
		private bool _FromOtherDevice;
		
		private bool _IsView;
		
		private short _UserID;
		
		/// <summary>
		/// The only nullable foreign key on the invoice, so an invoice may have no installer at
		/// all, unlike customer, store and user, whose keys default to 0.
		/// </summary>
		private System.Nullable<int> _InstallerID;
		
		private long _ChangeFromInvoiceID;
		
		private System.Nullable<System.DateTime> _InvoiceSystemDateTime;
		
		private System.Nullable<System.DateTime> _DeliveryDate;
		
		private long _DocumentNumber;
		
		private byte _InvoiceType;
		
		private decimal _DiscountAmount;
		
		private decimal _DiscountPercent;
		
		private long _Transfer;
		
		private byte _DiscountType;
		
		private decimal _TotalAmount;
		
		private string _PostalCod;
		
		private string _NationalCod;
		
		private string _CustomerCodes;
		
		private long _MainDocumentID;
		
		private long _MergeFactorID;
		
		private byte _ReceiptAndOtherType;
		
		private int _StoreID;
		
		private long _ServerInvoiceID;
		
		private long _ClientInvoiceID;
		
		private byte _SendEditToServer;
		
		private int _InstallerTypeID;
		
		private long _PrePay;
		
		/// <summary>
		/// Child rows whose InvoiceID matches this invoice's key; the collection is loaded on
		/// demand and reports adds and removes through the callbacks wired in the constructor.
		/// </summary>
		private EntitySet<TblAutoGenerateSerialMain> _TblAutoGenerateSerialMains;
		
		/// <summary>
		/// Detail lines of this invoice, matched on InvoiceID and wired the same way as the serial
		/// collection above.
		/// </summary>
		private EntitySet<TblInvoiceDetail> _TblInvoiceDetails;
		
		/// <summary>
		/// Holds the customer object for CustomerID; it stays empty until loaded or assigned, and
		/// that state decides whether CustomerID may still be set directly.
		/// </summary>
		private EntityRef<TblCustomer> _TblCustomer;
		
		private EntityRef<TblInstaller> _TblInstaller;
		
		private EntityRef<TblStore> _TblStore;
		
		private EntityRef<TblUser> _TblUser;

        /// <summary>
        /// Both collections must exist before any property is touched, because their getters return
        /// the fields as they stand and the association attributes point at them.
        /// </summary>
        public TblInvoice()
		{
			// Passing attach and detach methods makes adding a child to this set also point the
			// child's TblInvoice back at this invoice, and removing it clear that link, so both
			// sides of the relation stay consistent.
			this._TblAutoGenerateSerialMains = new EntitySet<TblAutoGenerateSerialMain>(new Action<TblAutoGenerateSerialMain>(this.attach_TblAutoGenerateSerialMains), new Action<TblAutoGenerateSerialMain>(this.detach_TblAutoGenerateSerialMains));
			this._TblInvoiceDetails = new EntitySet<TblInvoiceDetail>(new Action<TblInvoiceDetail>(this.attach_TblInvoiceDetails), new Action<TblInvoiceDetail>(this.detach_TblInvoiceDetails));
			// A default EntityRef reports HasLoadedOrAssignedValue as false, which lets the scalar
			// key setters below accept new values until a reference is assigned.
			this._TblCustomer = default(EntityRef<TblCustomer>);
			this._TblInstaller = default(EntityRef<TblInstaller>);
			this._TblStore = default(EntityRef<TblStore>);
			this._TblUser = default(EntityRef<TblUser>);
		}
		
		/// <summary>
		/// Because the column is an identity with AutoSync OnInsert, the value written here is
		/// replaced by the one the database produces when the row is inserted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long InvoiceID
		{
			get
			{
				return this._InvoiceID;
			}
			set
			{
				// The inequality guard keeps an unchanged value from raising events, so assigning
				// the same number does not mark the row as modified.
				if ((this._InvoiceID != value))
				{
					// Changing is raised before the field is written so a tracker can still read
					// the old value; reversing the order would hand it the new one.
					this.SendPropertyChanging();
					this._InvoiceID = value;
					this.SendPropertyChanged("InvoiceID");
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
					// Once a customer object has been loaded or assigned, the key may only change
					// through the TblCustomer property; setting a different CustomerID here throws
					// instead of letting the number and the object disagree.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerName", DbType="NVarChar(250)")]
		public string CustomerName
		{
			get
			{
				return this._CustomerName;
			}
			set
			{
				// Strings compare by value, and null differs from an empty string, so changing
				// null to "" counts as a change and raises both events.
				if ((this._CustomerName != value))
				{
					this.SendPropertyChanging();
					this._CustomerName = value;
					this.SendPropertyChanged("CustomerName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address", DbType="NVarChar(MAX)")]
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
					this.SendPropertyChanging();
					this._Address = value;
					this.SendPropertyChanged("Address");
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
					this.SendPropertyChanging();
					this._Mob = value;
					this.SendPropertyChanged("Mob");
				}
			}
		}
		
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
					this.SendPropertyChanging();
					this._Tel = value;
					this.SendPropertyChanged("Tel");
				}
			}
		}
		
		/// <summary>
		/// The column is a SQL date, so any time-of-day part set here is not kept once the row is
		/// stored.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceDate", DbType="Date NOT NULL")]
		public System.DateTime InvoiceDate
		{
			get
			{
				return this._InvoiceDate;
			}
			set
			{
				if ((this._InvoiceDate != value))
				{
					this.SendPropertyChanging();
					this._InvoiceDate = value;
					this.SendPropertyChanged("InvoiceDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Decisive", DbType="Bit NOT NULL")]
		public bool Decisive
		{
			get
			{
				return this._Decisive;
			}
			set
			{
				if ((this._Decisive != value))
				{
					this.SendPropertyChanging();
					this._Decisive = value;
					this.SendPropertyChanged("Decisive");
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
		/// TinyInt maps to byte, so the stored range is 0 to 255; a larger number cannot be
		/// assigned without an explicit cast, which wraps it.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsPreInvoice", DbType="Bit NOT NULL")]
		public bool IsPreInvoice
		{
			get
			{
				return this._IsPreInvoice;
			}
			set
			{
				if ((this._IsPreInvoice != value))
				{
					this.SendPropertyChanging();
					this._IsPreInvoice = value;
					this.SendPropertyChanged("IsPreInvoice");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsDelivery", DbType="TinyInt NOT NULL")]
		public byte IsDelivery
		{
			get
			{
				return this._IsDelivery;
			}
			set
			{
				if ((this._IsDelivery != value))
				{
					this.SendPropertyChanging();
					this._IsDelivery = value;
					this.SendPropertyChanged("IsDelivery");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChangeToFactor", DbType="TinyInt NOT NULL")]
		public byte ChangeToFactor
		{
			get
			{
				return this._ChangeToFactor;
			}
			set
			{
				if ((this._ChangeToFactor != value))
				{
					this.SendPropertyChanging();
					this._ChangeToFactor = value;
					this.SendPropertyChanged("ChangeToFactor");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FromOtherDevice", DbType="Bit NOT NULL")]
		public bool FromOtherDevice
		{
			get
			{
				return this._FromOtherDevice;
			}
			set
			{
				if ((this._FromOtherDevice != value))
				{
					this.SendPropertyChanging();
					this._FromOtherDevice = value;
					this.SendPropertyChanged("FromOtherDevice");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsView", DbType="Bit NOT NULL")]
		public bool IsView
		{
			get
			{
				return this._IsView;
			}
			set
			{
				if ((this._IsView != value))
				{
					this.SendPropertyChanging();
					this._IsView = value;
					this.SendPropertyChanged("IsView");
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
					// Same rule as CustomerID: after a TblUser object is present, the key can only
					// change through that reference.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstallerID", DbType="Int")]
		public System.Nullable<int> InstallerID
		{
			get
			{
				return this._InstallerID;
			}
			set
			{
				// Lifted comparison on Nullable<int>: null against null counts as equal and raises
				// nothing, while null against 5 counts as a change.
				if ((this._InstallerID != value))
				{
					// With an installer object already loaded or assigned, a differing InstallerID
					// throws rather than splitting key and reference.
					if (this._TblInstaller.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._InstallerID = value;
					this.SendPropertyChanged("InstallerID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChangeFromInvoiceID", DbType="BigInt NOT NULL")]
		public long ChangeFromInvoiceID
		{
			get
			{
				return this._ChangeFromInvoiceID;
			}
			set
			{
				if ((this._ChangeFromInvoiceID != value))
				{
					this.SendPropertyChanging();
					this._ChangeFromInvoiceID = value;
					this.SendPropertyChanged("ChangeFromInvoiceID");
				}
			}
		}
		
		/// <summary>
		/// A SQL datetime column covers a narrower range than DateTime, so an unset
		/// default(DateTime) cannot be saved here; null is the way to leave it empty.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceSystemDateTime", DbType="DateTime")]
		public System.Nullable<System.DateTime> InvoiceSystemDateTime
		{
			get
			{
				return this._InvoiceSystemDateTime;
			}
			set
			{
				if ((this._InvoiceSystemDateTime != value))
				{
					this.SendPropertyChanging();
					this._InvoiceSystemDateTime = value;
					this.SendPropertyChanged("InvoiceSystemDateTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DeliveryDate", DbType="DateTime")]
		public System.Nullable<System.DateTime> DeliveryDate
		{
			get
			{
				return this._DeliveryDate;
			}
			set
			{
				if ((this._DeliveryDate != value))
				{
					this.SendPropertyChanging();
					this._DeliveryDate = value;
					this.SendPropertyChanged("DeliveryDate");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceType", DbType="TinyInt NOT NULL")]
		public byte InvoiceType
		{
			get
			{
				return this._InvoiceType;
			}
			set
			{
				if ((this._InvoiceType != value))
				{
					this.SendPropertyChanging();
					this._InvoiceType = value;
					this.SendPropertyChanged("InvoiceType");
				}
			}
		}
		
		/// <summary>
		/// Money holds four decimal places, so extra decimal digits in the value do not survive a
		/// round trip through the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DiscountAmount", DbType="Money NOT NULL")]
		public decimal DiscountAmount
		{
			get
			{
				return this._DiscountAmount;
			}
			set
			{
				if ((this._DiscountAmount != value))
				{
					this.SendPropertyChanging();
					this._DiscountAmount = value;
					this.SendPropertyChanged("DiscountAmount");
				}
			}
		}
		
		/// <summary>
		/// SmallMoney has both a much smaller range than Money and four decimal places, so a
		/// discount percent outside that range fails when the row is saved.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DiscountPercent", DbType="SmallMoney NOT NULL")]
		public decimal DiscountPercent
		{
			get
			{
				return this._DiscountPercent;
			}
			set
			{
				if ((this._DiscountPercent != value))
				{
					this.SendPropertyChanging();
					this._DiscountPercent = value;
					this.SendPropertyChanged("DiscountPercent");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Transfer", DbType="BigInt NOT NULL")]
		public long Transfer
		{
			get
			{
				return this._Transfer;
			}
			set
			{
				if ((this._Transfer != value))
				{
					this.SendPropertyChanging();
					this._Transfer = value;
					this.SendPropertyChanged("Transfer");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DiscountType", DbType="TinyInt NOT NULL")]
		public byte DiscountType
		{
			get
			{
				return this._DiscountType;
			}
			set
			{
				if ((this._DiscountType != value))
				{
					this.SendPropertyChanging();
					this._DiscountType = value;
					this.SendPropertyChanged("DiscountType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalAmount", DbType="Money NOT NULL")]
		public decimal TotalAmount
		{
			get
			{
				return this._TotalAmount;
			}
			set
			{
				if ((this._TotalAmount != value))
				{
					this.SendPropertyChanging();
					this._TotalAmount = value;
					this.SendPropertyChanged("TotalAmount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PostalCod", DbType="NVarChar(50)")]
		public string PostalCod
		{
			get
			{
				return this._PostalCod;
			}
			set
			{
				if ((this._PostalCod != value))
				{
					this.SendPropertyChanging();
					this._PostalCod = value;
					this.SendPropertyChanged("PostalCod");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NationalCod", DbType="NVarChar(50)")]
		public string NationalCod
		{
			get
			{
				return this._NationalCod;
			}
			set
			{
				if ((this._NationalCod != value))
				{
					this.SendPropertyChanging();
					this._NationalCod = value;
					this.SendPropertyChanged("NationalCod");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerCodes", DbType="NVarChar(50)")]
		public string CustomerCodes
		{
			get
			{
				return this._CustomerCodes;
			}
			set
			{
				if ((this._CustomerCodes != value))
				{
					this.SendPropertyChanging();
					this._CustomerCodes = value;
					this.SendPropertyChanged("CustomerCodes");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MainDocumentID", DbType="BigInt NOT NULL")]
		public long MainDocumentID
		{
			get
			{
				return this._MainDocumentID;
			}
			set
			{
				if ((this._MainDocumentID != value))
				{
					this.SendPropertyChanging();
					this._MainDocumentID = value;
					this.SendPropertyChanged("MainDocumentID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MergeFactorID", DbType="BigInt NOT NULL")]
		public long MergeFactorID
		{
			get
			{
				return this._MergeFactorID;
			}
			set
			{
				if ((this._MergeFactorID != value))
				{
					this.SendPropertyChanging();
					this._MergeFactorID = value;
					this.SendPropertyChanged("MergeFactorID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ReceiptAndOtherType", DbType="TinyInt NOT NULL")]
		public byte ReceiptAndOtherType
		{
			get
			{
				return this._ReceiptAndOtherType;
			}
			set
			{
				if ((this._ReceiptAndOtherType != value))
				{
					this.SendPropertyChanging();
					this._ReceiptAndOtherType = value;
					this.SendPropertyChanged("ReceiptAndOtherType");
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
					// Store key follows the same rule: a differing value throws once a TblStore
					// object is present.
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerInvoiceID", DbType="BigInt NOT NULL")]
		public long ServerInvoiceID
		{
			get
			{
				return this._ServerInvoiceID;
			}
			set
			{
				if ((this._ServerInvoiceID != value))
				{
					this.SendPropertyChanging();
					this._ServerInvoiceID = value;
					this.SendPropertyChanged("ServerInvoiceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientInvoiceID", DbType="BigInt NOT NULL")]
		public long ClientInvoiceID
		{
			get
			{
				return this._ClientInvoiceID;
			}
			set
			{
				if ((this._ClientInvoiceID != value))
				{
					this.SendPropertyChanging();
					this._ClientInvoiceID = value;
					this.SendPropertyChanged("ClientInvoiceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendEditToServer", DbType="TinyInt NOT NULL")]
		public byte SendEditToServer
		{
			get
			{
				return this._SendEditToServer;
			}
			set
			{
				if ((this._SendEditToServer != value))
				{
					this.SendPropertyChanging();
					this._SendEditToServer = value;
					this.SendPropertyChanged("SendEditToServer");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstallerTypeID", DbType="Int NOT NULL")]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PrePay", DbType="BigInt NOT NULL")]
		public long PrePay
		{
			get
			{
				return this._PrePay;
			}
			set
			{
				if ((this._PrePay != value))
				{
					this.SendPropertyChanging();
					this._PrePay = value;
					this.SendPropertyChanged("PrePay");
				}
			}
		}
		
		/// <summary>
		/// One-to-many link: child rows whose InvoiceID equals this invoice's InvoiceID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblInvoice_TblAutoGenerateSerialMain", Storage="_TblAutoGenerateSerialMains", ThisKey="InvoiceID", OtherKey="InvoiceID")]
		public EntitySet<TblAutoGenerateSerialMain> TblAutoGenerateSerialMains
		{
			get
			{
				return this._TblAutoGenerateSerialMains;
			}
			set
			{
				// Assign swaps the set's contents for the given items, and the attach and detach
				// callbacks run for the entities that join or leave.
				this._TblAutoGenerateSerialMains.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblInvoice_TblInvoiceDetail", Storage="_TblInvoiceDetails", ThisKey="InvoiceID", OtherKey="InvoiceID")]
		public EntitySet<TblInvoiceDetail> TblInvoiceDetails
		{
			get
			{
				return this._TblInvoiceDetails;
			}
			set
			{
				this._TblInvoiceDetails.Assign(value);
			}
		}
		
		/// <summary>
		/// IsForeignKey marks this side as holding the key, so setting the object is what writes
		/// CustomerID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblInvoice", Storage="_TblCustomer", ThisKey="CustomerID", OtherKey="CustomerID", IsForeignKey=true)]
		public TblCustomer TblCustomer
		{
			get
			{
				return this._TblCustomer.Entity;
			}
			set
			{
				// Trace: moving an invoice from customer A to B removes it from A.TblInvoices,
				// sets the reference to B, adds it to B.TblInvoices and copies B's CustomerID into
				// the key field.
				TblCustomer previousValue = this._TblCustomer.Entity;
				// The second test forces the body on a reference that was never loaded or
				// assigned, so assigning null to a new invoice still marks the reference as
				// assigned and resets the key to 0.
				if (((previousValue != value) 
							|| (this._TblCustomer.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before removal, so if the Remove leads back
						// into this setter with null it finds nothing left to change and does not
						// recurse.
						this._TblCustomer.Entity = null;
						previousValue.TblInvoices.Remove(this);
					}
					this._TblCustomer.Entity = value;
					if ((value != null))
					{
						value.TblInvoices.Add(this);
						// The key is written to the field, not the CustomerID property, because
						// that setter would throw now that the reference holds a value.
						this._CustomerID = value.CustomerID;
					}
					else
					{
						// With no customer the key falls back to 0, which is not null even though
						// no customer is linked.
						this._CustomerID = default(long);
					}
					this.SendPropertyChanged("TblCustomer");
				}
			}
		}
		
		/// <summary>
		/// Optional association; clearing it leaves InstallerID null rather than 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblInstaller_TblInvoice", Storage="_TblInstaller", ThisKey="InstallerID", OtherKey="InstallerID", IsForeignKey=true)]
		public TblInstaller TblInstaller
		{
			get
			{
				return this._TblInstaller.Entity;
			}
			set
			{
				TblInstaller previousValue = this._TblInstaller.Entity;
				if (((previousValue != value) 
							|| (this._TblInstaller.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblInstaller.Entity = null;
						previousValue.TblInvoices.Remove(this);
					}
					this._TblInstaller.Entity = value;
					if ((value != null))
					{
						value.TblInvoices.Add(this);
						// Copies the installer's key straight into the nullable field, bypassing
						// the InstallerID setter and its check.
						this._InstallerID = value.InstallerID;
					}
					else
					{
						// default(Nullable<int>) is null, so removing the installer leaves the
						// column empty.
						this._InstallerID = default(Nullable<int>);
					}
					this.SendPropertyChanged("TblInstaller");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblInvoice", Storage="_TblStore", ThisKey="StoreID", OtherKey="StoreID", IsForeignKey=true)]
		public TblStore TblStore
		{
			get
			{
				return this._TblStore.Entity;
			}
			set
			{
				// Same sequence as the customer setter: detach from the old store's invoices,
				// attach to the new one, then copy StoreID, with 0 when no store is given.
				TblStore previousValue = this._TblStore.Entity;
				if (((previousValue != value) 
							|| (this._TblStore.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblStore.Entity = null;
						previousValue.TblInvoices.Remove(this);
					}
					this._TblStore.Entity = value;
					if ((value != null))
					{
						value.TblInvoices.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUser_TblInvoice", Storage="_TblUser", ThisKey="UserID", OtherKey="UserID", IsForeignKey=true)]
		public TblUser TblUser
		{
			get
			{
				return this._TblUser.Entity;
			}
			set
			{
				// User link follows the same steps, and a null user leaves UserID at 0.
				TblUser previousValue = this._TblUser.Entity;
				if (((previousValue != value) 
							|| (this._TblUser.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblUser.Entity = null;
						previousValue.TblInvoices.Remove(this);
					}
					this._TblUser.Entity = value;
					if ((value != null))
					{
						value.TblInvoices.Add(this);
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
		
		/// <summary>
		/// Raised before every change; nothing happens when no one is subscribed.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Builds new event arguments for each call carrying the property's name, unlike the shared
		/// ones used for changing.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when an item is added to TblAutoGenerateSerialMains; the invoice announces a change
		/// first, then points the child's reference at this invoice.
		/// </summary>
		private void attach_TblAutoGenerateSerialMains(TblAutoGenerateSerialMain entity)
		{
			this.SendPropertyChanging();
			entity.TblInvoice = this;
		}
		
		/// <summary>
		/// Runs when an item leaves the set; setting the child's reference to null breaks the link
		/// from the child's side.
		/// </summary>
		private void detach_TblAutoGenerateSerialMains(TblAutoGenerateSerialMain entity)
		{
			this.SendPropertyChanging();
			entity.TblInvoice = null;
		}
		
		/// <summary>
		/// Detail lines join in the same way: announce the change, then make this invoice the
		/// detail's parent.
		/// </summary>
		private void attach_TblInvoiceDetails(TblInvoiceDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblInvoice = this;
		}
		
		/// <summary>
		/// Removing a detail from the collection clears its link to this invoice.
		/// </summary>
		private void detach_TblInvoiceDetails(TblInvoiceDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblInvoice = null;
		}
	}

	/// <summary>
	/// Receives one row of a stored-procedure result; setters only store values and raise no
	/// events, so rows are not change-tracked.
	/// </summary>
	public class sp_ArchiveListResult
	{
		
		private string _ArchiveTitleName;
		
		private System.Nullable<long> _ArchiveTitleParentID;
		
		private System.Nullable<long> _ArchiveTitleID;
		
		/// <summary>
		/// Nullable because the result column allows null; it is read as given and not computed
		/// here.
		/// </summary>
		private System.Nullable<int> _GENERATION;
		
		/// <summary>
		/// Limited to 30 characters by its column type.
		/// </summary>
		private string _hierarchy;
		
		private string _ArchiveName;
		
		public sp_ArchiveListResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveTitleName", DbType="NVarChar(250)")]
		public string ArchiveTitleName
		{
			get
			{
				return this._ArchiveTitleName;
			}
			set
			{
				if ((this._ArchiveTitleName != value))
				{
					this._ArchiveTitleName = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveTitleParentID", DbType="BigInt")]
		public System.Nullable<long> ArchiveTitleParentID
		{
			get
			{
				return this._ArchiveTitleParentID;
			}
			set
			{
				if ((this._ArchiveTitleParentID != value))
				{
					this._ArchiveTitleParentID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveTitleID", DbType="BigInt")]
		public System.Nullable<long> ArchiveTitleID
		{
			get
			{
				return this._ArchiveTitleID;
			}
			set
			{
				if ((this._ArchiveTitleID != value))
				{
					this._ArchiveTitleID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GENERATION", DbType="Int")]
		public System.Nullable<int> GENERATION
		{
			get
			{
				return this._GENERATION;
			}
			set
			{
				if ((this._GENERATION != value))
				{
					this._GENERATION = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_hierarchy", DbType="NVarChar(30)")]
		public string hierarchy
		{
			get
			{
				return this._hierarchy;
			}
			set
			{
				if ((this._hierarchy != value))
				{
					this._hierarchy = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveName", DbType="NVarChar(250)")]
		public string ArchiveName
		{
			get
			{
				return this._ArchiveName;
			}
			set
			{
				if ((this._ArchiveName != value))
				{
					this._ArchiveName = value;
				}
			}
		}
	}

	/// <summary>
	/// Holds the single text column of a stored-procedure result row.
	/// </summary>
	public class sp_DeleteTableDataResult
	{
		
		private string _Message;
		
		public sp_DeleteTableDataResult()
		{
		}
		
		/// <summary>
		/// CanBeNull=false declares the column never null, and its type caps it at 14 characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Message", DbType="NVarChar(14) NOT NULL", CanBeNull=false)]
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
					this._Message = value;
				}
			}
		}
	}

	/// <summary>
	/// Row shape for a stored-procedure result that lists products with serial numbers; like the
	/// other result types it holds values only.
	/// </summary>
	public class ExistSerialListInRepositoryResult
	{
		
		private string _ProductName;
		
		private long _productid;
		
		private System.Nullable<long> _INDEX;
		
		private byte _OperationTypeID;
		
		private string _SerialNumber;
		
		public ExistSerialListInRepositoryResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string ProductName
		{
			get
			{
				return this._ProductName;
			}
			set
			{
				if ((this._ProductName != value))
				{
					this._ProductName = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_productid", DbType="BigInt NOT NULL")]
		public long productid
		{
			get
			{
				return this._productid;
			}
			set
			{
				if ((this._productid != value))
				{
					this._productid = value;
				}
			}
		}
		
		/// <summary>
		/// Name is bracketed because INDEX is a reserved word in SQL, so the column is quoted when
		/// it is mapped.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Name="[INDEX]", Storage="_INDEX", DbType="BigInt")]
		public System.Nullable<long> INDEX
		{
			get
			{
				return this._INDEX;
			}
			set
			{
				if ((this._INDEX != value))
				{
					this._INDEX = value;
				}
			}
		}
		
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
					this._OperationTypeID = value;
				}
			}
		}
		
		/// <summary>
		/// VarChar, not NVarChar, so the serial is stored as non-Unicode text of up to 70
		/// characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialNumber", DbType="VarChar(70) NOT NULL", CanBeNull=false)]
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
					this._SerialNumber = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
