/*
 * Maps one customer row to an object for LINQ to SQL. Scalar columns live in private fields, each
 * behind a property that raises change notifications. Child rows are held in EntitySet collections
 * and parent rows in EntityRef holders. Association setters and the attach and detach callbacks
 * keep both ends of each relation in step, and copy parent keys into the foreign-key fields. Every
 * mutation calls SendPropertyChanging before writing and SendPropertyChanged after, so a tracker
 * listening to the two events can capture the old state before it is lost.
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
	/// The table attribute binds the class to dbo.TblCustomer. Column and association attributes on
	/// each property tell LINQ to SQL which private field to read and write through their Storage
	/// names, so loading and saving can use the fields directly rather than the public setters.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblCustomer")]
	public class TblCustomer : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared, immutable args object with an empty property name is reused for every
		/// PropertyChanging event, so no allocation happens per change. Listeners therefore cannot
		/// tell from this event which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Backing field for the primary key. The database assigns it on insert, and TblCustomer1
		/// can overwrite it directly.
		/// </summary>
		private long _CustomerID;
		
		private string _CustomerName;
		
		private string _CustomerWebSiteAddress;
		
		private string _CustomerSmsCenterNumber;
		
		private string _CustomerEmail;
		
		private string _CustomerMob;
		
		private string _CustomerTel;
		
		private string _CustomerFaxNumber;
		
		private string _Description;
		
		private long _CustomerCod;
		
		private string _CustomerAddress;
		
		private string _CustomerNationalCod;
		
		private string _CustomerPostalCod;
		
		private int _IdentityID;
		
		private bool _Active;
		
		private bool _Recycle;
		
		private long _AccID;
		
		/// <summary>
		/// The four date fields are nullable: a null here stands for a NULL DateTime2 column.
		/// </summary>
		private System.Nullable<System.DateTime> _DateOfMarried;
		
		private System.Nullable<System.DateTime> _BirthDay;
		
		private System.Nullable<System.DateTime> _Date3;
		
		private System.Nullable<System.DateTime> _Date4;
		
		private string _Favorites;
		
		private string _AccountNumber;
		
		private long _CustomerParentID;
		
		private string _CustomerAliasName;
		
		private string _WebSite;
		
		private string _Email;
		
		private long _CreditWithCheck;
		
		private long _CreditWithoutCheck;
		
		private bool _SettlementAccount1;
		
		private bool _SettlementAccount2;
		
		private bool _SettlementAccount3;
		
		private bool _SettlementAccount4;
		
		private bool _SettlementAccount5;
		
		private bool _SettlementAccount6;
		
		private bool _SettlementAccount7;
		
		private string _Codes;
		
		private byte _TypeOfBalance;
		
		private int _RelationID;
		
		private long _AccMainCod;
		
		private byte _Nature;
		
		/// <summary>
		/// AccParentID and CustomerJoinParentID are the only nullable numeric fields. The other
		/// long, int and byte keys map to NOT NULL columns and default to 0 on a new object.
		/// </summary>
		private System.Nullable<long> _AccParentID;
		
		private int _CustomerAccType;
		
		private byte _CustomerTypeCode;
		
		private System.Nullable<long> _CustomerJoinParentID;
		
		private byte _CustomerType;
		
		private long _CustomerMainCod;
		
		private int _LevelID;
		
		private int _TurnID;
		
		private string _IDNumber;
		
		private int _StoreID;

		/// <summary>
		/// Two sets of account details hang off one customer. This one matches CreditorID against
		/// CustomerID, and _TblAccountDetails1 matches DebitID.
		/// </summary>
		private EntitySet<TblAccountDetail> _TblAccountDetails;

		private EntitySet<TblAccountDetail> _TblAccountDetails1;

		private EntitySet<TblBank> _TblBanks;

		private EntitySet<TblCash> _TblCashes;

		private EntitySet<TblService> _TblServices;

		private EntitySet<TblEmploee> _TblEmploees;

		/// <summary>
		/// This field and _TblCustomer1 are the two ends of a one-to-one association of this table
		/// with itself, joined on CustomerID at both ends.
		/// </summary>
		private EntityRef<TblCustomer> _TblCustomer2;

		private EntitySet<TblCustomerRelation> _TblCustomerRelations;

		private EntitySet<TblCustomerRelation> _TblCustomerRelations1;

		private EntitySet<TblBox> _TblBoxes;

		private EntitySet<TblAccount> _TblAccounts;

		private EntitySet<TblSerialMain> _TblSerialMains;

		private EntitySet<TblInvoice> _TblInvoices;

		private EntityRef<TblCustomer> _TblCustomer1;

		/// <summary>
		/// These parent holders start empty and are filled by loading or by their property setters.
		/// While one holds a value, its matching ID setter throws.
		/// </summary>
		private EntityRef<tblIdentity> _tblIdentity;

		private EntityRef<TblLevel> _TblLevel;

		private EntityRef<TblTurn> _TblTurn;

		private EntityRef<TblStore> _TblStore;
		
		/// <summary>
		/// The constructor gives every child collection its attach and detach callbacks, so adding
		/// or removing an item through a set also rewrites that item's back-reference to this
		/// customer. The parent and self references are reset to empty holders with no value
		/// loaded.
		/// </summary>
		public TblCustomer()
		{
			this._TblAccountDetails = new EntitySet<TblAccountDetail>(new Action<TblAccountDetail>(this.attach_TblAccountDetails), new Action<TblAccountDetail>(this.detach_TblAccountDetails));
			this._TblAccountDetails1 = new EntitySet<TblAccountDetail>(new Action<TblAccountDetail>(this.attach_TblAccountDetails1), new Action<TblAccountDetail>(this.detach_TblAccountDetails1));
			this._TblBanks = new EntitySet<TblBank>(new Action<TblBank>(this.attach_TblBanks), new Action<TblBank>(this.detach_TblBanks));
			this._TblCashes = new EntitySet<TblCash>(new Action<TblCash>(this.attach_TblCashes), new Action<TblCash>(this.detach_TblCashes));
			this._TblServices = new EntitySet<TblService>(new Action<TblService>(this.attach_TblServices), new Action<TblService>(this.detach_TblServices));
			this._TblEmploees = new EntitySet<TblEmploee>(new Action<TblEmploee>(this.attach_TblEmploees), new Action<TblEmploee>(this.detach_TblEmploees));
			this._TblCustomer2 = default(EntityRef<TblCustomer>);
			this._TblCustomerRelations = new EntitySet<TblCustomerRelation>(new Action<TblCustomerRelation>(this.attach_TblCustomerRelations), new Action<TblCustomerRelation>(this.detach_TblCustomerRelations));
			this._TblCustomerRelations1 = new EntitySet<TblCustomerRelation>(new Action<TblCustomerRelation>(this.attach_TblCustomerRelations1), new Action<TblCustomerRelation>(this.detach_TblCustomerRelations1));
			this._TblBoxes = new EntitySet<TblBox>(new Action<TblBox>(this.attach_TblBoxes), new Action<TblBox>(this.detach_TblBoxes));
			this._TblAccounts = new EntitySet<TblAccount>(new Action<TblAccount>(this.attach_TblAccounts), new Action<TblAccount>(this.detach_TblAccounts));
			this._TblSerialMains = new EntitySet<TblSerialMain>(new Action<TblSerialMain>(this.attach_TblSerialMains), new Action<TblSerialMain>(this.detach_TblSerialMains));
			this._TblInvoices = new EntitySet<TblInvoice>(new Action<TblInvoice>(this.attach_TblInvoices), new Action<TblInvoice>(this.detach_TblInvoices));
			this._TblCustomer1 = default(EntityRef<TblCustomer>);
			this._tblIdentity = default(EntityRef<tblIdentity>);
			this._TblLevel = default(EntityRef<TblLevel>);
			this._TblTurn = default(EntityRef<TblTurn>);
			this._TblStore = default(EntityRef<TblStore>);
		}
		
		/// <summary>
		/// The key is an IDENTITY column generated by the database. AutoSync.OnInsert has LINQ to
		/// SQL read the generated value back into _CustomerID after an insert, so a new object
		/// holds 0 until it is submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long CustomerID
		{
			get
			{
				return this._CustomerID;
			}
			set
			{
				// Assigning the value the field already holds does nothing and raises no events.
				if ((this._CustomerID != value))
				{
					// Once TblCustomer1 is loaded or assigned, the key can only change by
					// assigning TblCustomer1. A direct write would let the key and the reference
					// disagree, so it throws instead.
					if (this._TblCustomer1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					// The changing event fires before the write and the changed event after it.
					// Reversing them would hand listeners the new value as if it were the old one.
					this.SendPropertyChanging();
					this._CustomerID = value;
					this.SendPropertyChanged("CustomerID");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false tells LINQ to SQL the column rejects NULL. The setter itself checks
		/// neither null nor the 150-character limit, so a bad value only fails when it is saved.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string CustomerName
		{
			get
			{
				return this._CustomerName;
			}
			set
			{
				// For strings, != compares content, not identity. An equal string built elsewhere
				// therefore raises no events.
				if ((this._CustomerName != value))
				{
					this.SendPropertyChanging();
					this._CustomerName = value;
					this.SendPropertyChanged("CustomerName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerWebSiteAddress", DbType="NVarChar(150)")]
		public string CustomerWebSiteAddress
		{
			get
			{
				return this._CustomerWebSiteAddress;
			}
			set
			{
				if ((this._CustomerWebSiteAddress != value))
				{
					this.SendPropertyChanging();
					this._CustomerWebSiteAddress = value;
					this.SendPropertyChanged("CustomerWebSiteAddress");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerSmsCenterNumber", DbType="NVarChar(50)")]
		public string CustomerSmsCenterNumber
		{
			get
			{
				return this._CustomerSmsCenterNumber;
			}
			set
			{
				if ((this._CustomerSmsCenterNumber != value))
				{
					this.SendPropertyChanging();
					this._CustomerSmsCenterNumber = value;
					this.SendPropertyChanged("CustomerSmsCenterNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerEmail", DbType="NVarChar(50)")]
		public string CustomerEmail
		{
			get
			{
				return this._CustomerEmail;
			}
			set
			{
				if ((this._CustomerEmail != value))
				{
					this.SendPropertyChanging();
					this._CustomerEmail = value;
					this.SendPropertyChanged("CustomerEmail");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerFaxNumber", DbType="NVarChar(50)")]
		public string CustomerFaxNumber
		{
			get
			{
				return this._CustomerFaxNumber;
			}
			set
			{
				if ((this._CustomerFaxNumber != value))
				{
					this.SendPropertyChanging();
					this._CustomerFaxNumber = value;
					this.SendPropertyChanged("CustomerFaxNumber");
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
		/// CustomerCod is an ordinary NOT NULL bigint with no relation attached. It is separate
		/// from the identity key CustomerID.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerCod", DbType="BigInt NOT NULL")]
		public long CustomerCod
		{
			get
			{
				return this._CustomerCod;
			}
			set
			{
				if ((this._CustomerCod != value))
				{
					this.SendPropertyChanging();
					this._CustomerCod = value;
					this.SendPropertyChanged("CustomerCod");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerAddress", DbType="NVarChar(MAX)")]
		public string CustomerAddress
		{
			get
			{
				return this._CustomerAddress;
			}
			set
			{
				if ((this._CustomerAddress != value))
				{
					this.SendPropertyChanging();
					this._CustomerAddress = value;
					this.SendPropertyChanged("CustomerAddress");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerNationalCod", DbType="NVarChar(50)")]
		public string CustomerNationalCod
		{
			get
			{
				return this._CustomerNationalCod;
			}
			set
			{
				if ((this._CustomerNationalCod != value))
				{
					this.SendPropertyChanging();
					this._CustomerNationalCod = value;
					this.SendPropertyChanged("CustomerNationalCod");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerPostalCod", DbType="NVarChar(50)")]
		public string CustomerPostalCod
		{
			get
			{
				return this._CustomerPostalCod;
			}
			set
			{
				if ((this._CustomerPostalCod != value))
				{
					this.SendPropertyChanging();
					this._CustomerPostalCod = value;
					this.SendPropertyChanged("CustomerPostalCod");
				}
			}
		}
		
		/// <summary>
		/// Foreign key to tblIdentity. It is guarded like CustomerID, because the tblIdentity
		/// reference, once set, owns this value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IdentityID", DbType="Int NOT NULL")]
		public int IdentityID
		{
			get
			{
				return this._IdentityID;
			}
			set
			{
				if ((this._IdentityID != value))
				{
					// Throws while _tblIdentity holds a loaded or assigned parent. To change the
					// ID, assign the tblIdentity property instead.
					if (this._tblIdentity.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._IdentityID = value;
					this.SendPropertyChanged("IdentityID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Active", DbType="Bit NOT NULL")]
		public bool Active
		{
			get
			{
				return this._Active;
			}
			set
			{
				if ((this._Active != value))
				{
					this.SendPropertyChanging();
					this._Active = value;
					this.SendPropertyChanged("Active");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Recycle", DbType="Bit NOT NULL")]
		public bool Recycle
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccID", DbType="BigInt NOT NULL")]
		public long AccID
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
		
		/// <summary>
		/// Nullable column. Lifted != treats two nulls as equal, and null against any date as
		/// different.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateOfMarried", DbType="DateTime2")]
		public System.Nullable<System.DateTime> DateOfMarried
		{
			get
			{
				return this._DateOfMarried;
			}
			set
			{
				// Example: changing null to null does nothing, while changing null to a date, or a
				// date to null, raises both events.
				if ((this._DateOfMarried != value))
				{
					this.SendPropertyChanging();
					this._DateOfMarried = value;
					this.SendPropertyChanged("DateOfMarried");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BirthDay", DbType="DateTime2")]
		public System.Nullable<System.DateTime> BirthDay
		{
			get
			{
				return this._BirthDay;
			}
			set
			{
				if ((this._BirthDay != value))
				{
					this.SendPropertyChanging();
					this._BirthDay = value;
					this.SendPropertyChanged("BirthDay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Date3", DbType="DateTime2")]
		public System.Nullable<System.DateTime> Date3
		{
			get
			{
				return this._Date3;
			}
			set
			{
				if ((this._Date3 != value))
				{
					this.SendPropertyChanging();
					this._Date3 = value;
					this.SendPropertyChanged("Date3");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Date4", DbType="DateTime2")]
		public System.Nullable<System.DateTime> Date4
		{
			get
			{
				return this._Date4;
			}
			set
			{
				if ((this._Date4 != value))
				{
					this.SendPropertyChanging();
					this._Date4 = value;
					this.SendPropertyChanged("Date4");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Favorites", DbType="NVarChar(MAX)")]
		public string Favorites
		{
			get
			{
				return this._Favorites;
			}
			set
			{
				if ((this._Favorites != value))
				{
					this.SendPropertyChanging();
					this._Favorites = value;
					this.SendPropertyChanged("Favorites");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountNumber", DbType="NVarChar(250)")]
		public string AccountNumber
		{
			get
			{
				return this._AccountNumber;
			}
			set
			{
				if ((this._AccountNumber != value))
				{
					this.SendPropertyChanging();
					this._AccountNumber = value;
					this.SendPropertyChanged("AccountNumber");
				}
			}
		}
		
		/// <summary>
		/// Despite its name, CustomerParentID has no association here. It is a plain bigint that
		/// nothing checks against another customer.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerParentID", DbType="BigInt NOT NULL")]
		public long CustomerParentID
		{
			get
			{
				return this._CustomerParentID;
			}
			set
			{
				if ((this._CustomerParentID != value))
				{
					this.SendPropertyChanging();
					this._CustomerParentID = value;
					this.SendPropertyChanged("CustomerParentID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerAliasName", DbType="NVarChar(250)")]
		public string CustomerAliasName
		{
			get
			{
				return this._CustomerAliasName;
			}
			set
			{
				if ((this._CustomerAliasName != value))
				{
					this.SendPropertyChanging();
					this._CustomerAliasName = value;
					this.SendPropertyChanged("CustomerAliasName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_WebSite", DbType="NVarChar(250)")]
		public string WebSite
		{
			get
			{
				return this._WebSite;
			}
			set
			{
				if ((this._WebSite != value))
				{
					this.SendPropertyChanging();
					this._WebSite = value;
					this.SendPropertyChanged("WebSite");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Email", DbType="NVarChar(250)")]
		public string Email
		{
			get
			{
				return this._Email;
			}
			set
			{
				if ((this._Email != value))
				{
					this.SendPropertyChanging();
					this._Email = value;
					this.SendPropertyChanged("Email");
				}
			}
		}
		
		/// <summary>
		/// The two credit amounts are whole numbers held as bigint. No range or sign is enforced
		/// here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreditWithCheck", DbType="BigInt NOT NULL")]
		public long CreditWithCheck
		{
			get
			{
				return this._CreditWithCheck;
			}
			set
			{
				if ((this._CreditWithCheck != value))
				{
					this.SendPropertyChanging();
					this._CreditWithCheck = value;
					this.SendPropertyChanged("CreditWithCheck");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreditWithoutCheck", DbType="BigInt NOT NULL")]
		public long CreditWithoutCheck
		{
			get
			{
				return this._CreditWithoutCheck;
			}
			set
			{
				if ((this._CreditWithoutCheck != value))
				{
					this.SendPropertyChanging();
					this._CreditWithoutCheck = value;
					this.SendPropertyChanged("CreditWithoutCheck");
				}
			}
		}
		
		/// <summary>
		/// The seven settlement flags are independent NOT NULL bit columns with the same get and
		/// set pattern, and none of them refers to another.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SettlementAccount1", DbType="Bit NOT NULL")]
		public bool SettlementAccount1
		{
			get
			{
				return this._SettlementAccount1;
			}
			set
			{
				if ((this._SettlementAccount1 != value))
				{
					this.SendPropertyChanging();
					this._SettlementAccount1 = value;
					this.SendPropertyChanged("SettlementAccount1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SettlementAccount2", DbType="Bit NOT NULL")]
		public bool SettlementAccount2
		{
			get
			{
				return this._SettlementAccount2;
			}
			set
			{
				if ((this._SettlementAccount2 != value))
				{
					this.SendPropertyChanging();
					this._SettlementAccount2 = value;
					this.SendPropertyChanged("SettlementAccount2");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SettlementAccount3", DbType="Bit NOT NULL")]
		public bool SettlementAccount3
		{
			get
			{
				return this._SettlementAccount3;
			}
			set
			{
				if ((this._SettlementAccount3 != value))
				{
					this.SendPropertyChanging();
					this._SettlementAccount3 = value;
					this.SendPropertyChanged("SettlementAccount3");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SettlementAccount4", DbType="Bit NOT NULL")]
		public bool SettlementAccount4
		{
			get
			{
				return this._SettlementAccount4;
			}
			set
			{
				if ((this._SettlementAccount4 != value))
				{
					this.SendPropertyChanging();
					this._SettlementAccount4 = value;
					this.SendPropertyChanged("SettlementAccount4");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SettlementAccount5", DbType="Bit NOT NULL")]
		public bool SettlementAccount5
		{
			get
			{
				return this._SettlementAccount5;
			}
			set
			{
				if ((this._SettlementAccount5 != value))
				{
					this.SendPropertyChanging();
					this._SettlementAccount5 = value;
					this.SendPropertyChanged("SettlementAccount5");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SettlementAccount6", DbType="Bit NOT NULL")]
		public bool SettlementAccount6
		{
			get
			{
				return this._SettlementAccount6;
			}
			set
			{
				if ((this._SettlementAccount6 != value))
				{
					this.SendPropertyChanging();
					this._SettlementAccount6 = value;
					this.SendPropertyChanged("SettlementAccount6");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SettlementAccount7", DbType="Bit NOT NULL")]
		public bool SettlementAccount7
		{
			get
			{
				return this._SettlementAccount7;
			}
			set
			{
				if ((this._SettlementAccount7 != value))
				{
					this.SendPropertyChanging();
					this._SettlementAccount7 = value;
					this.SendPropertyChanged("SettlementAccount7");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Codes", DbType="NVarChar(50)")]
		public string Codes
		{
			get
			{
				return this._Codes;
			}
			set
			{
				if ((this._Codes != value))
				{
					this.SendPropertyChanging();
					this._Codes = value;
					this.SendPropertyChanged("Codes");
				}
			}
		}
		
		/// <summary>
		/// TinyInt maps to byte, so only 0 to 255 fit. Nothing here limits which of those values
		/// are valid.
		/// </summary>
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Nature", DbType="TinyInt NOT NULL")]
		public byte Nature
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
		
		/// <summary>
		/// Nullable bigint with no association attached. null is stored as a NULL column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccParentID", DbType="BigInt")]
		public System.Nullable<long> AccParentID
		{
			get
			{
				return this._AccParentID;
			}
			set
			{
				if ((this._AccParentID != value))
				{
					this.SendPropertyChanging();
					this._AccParentID = value;
					this.SendPropertyChanged("AccParentID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerAccType", DbType="Int NOT NULL")]
		public int CustomerAccType
		{
			get
			{
				return this._CustomerAccType;
			}
			set
			{
				if ((this._CustomerAccType != value))
				{
					this.SendPropertyChanging();
					this._CustomerAccType = value;
					this.SendPropertyChanged("CustomerAccType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerTypeCode", DbType="TinyInt NOT NULL")]
		public byte CustomerTypeCode
		{
			get
			{
				return this._CustomerTypeCode;
			}
			set
			{
				if ((this._CustomerTypeCode != value))
				{
					this.SendPropertyChanging();
					this._CustomerTypeCode = value;
					this.SendPropertyChanged("CustomerTypeCode");
				}
			}
		}
		
		/// <summary>
		/// A nullable reference ID kept as a plain value. No EntityRef in this class is keyed on
		/// it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerJoinParentID", DbType="BigInt")]
		public System.Nullable<long> CustomerJoinParentID
		{
			get
			{
				return this._CustomerJoinParentID;
			}
			set
			{
				if ((this._CustomerJoinParentID != value))
				{
					this.SendPropertyChanging();
					this._CustomerJoinParentID = value;
					this.SendPropertyChanged("CustomerJoinParentID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerType", DbType="TinyInt NOT NULL")]
		public byte CustomerType
		{
			get
			{
				return this._CustomerType;
			}
			set
			{
				if ((this._CustomerType != value))
				{
					this.SendPropertyChanging();
					this._CustomerType = value;
					this.SendPropertyChanged("CustomerType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerMainCod", DbType="BigInt NOT NULL")]
		public long CustomerMainCod
		{
			get
			{
				return this._CustomerMainCod;
			}
			set
			{
				if ((this._CustomerMainCod != value))
				{
					this.SendPropertyChanging();
					this._CustomerMainCod = value;
					this.SendPropertyChanged("CustomerMainCod");
				}
			}
		}
		
		/// <summary>
		/// Foreign key to TblLevel. It becomes read-only through this setter once the TblLevel
		/// reference is loaded or assigned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LevelID", DbType="Int NOT NULL")]
		public int LevelID
		{
			get
			{
				return this._LevelID;
			}
			set
			{
				if ((this._LevelID != value))
				{
					// Throws rather than let LevelID drift away from the loaded TblLevel. Change
					// it by assigning the TblLevel property.
					if (this._TblLevel.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._LevelID = value;
					this.SendPropertyChanged("LevelID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TurnID", DbType="Int NOT NULL")]
		public int TurnID
		{
			get
			{
				return this._TurnID;
			}
			set
			{
				if ((this._TurnID != value))
				{
					// Same guard for TurnID: once _TblTurn holds a parent, the ID can only change
					// by assigning TblTurn.
					if (this._TblTurn.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._TurnID = value;
					this.SendPropertyChanged("TurnID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IDNumber", DbType="NVarChar(50)")]
		public string IDNumber
		{
			get
			{
				return this._IDNumber;
			}
			set
			{
				if ((this._IDNumber != value))
				{
					this.SendPropertyChanging();
					this._IDNumber = value;
					this.SendPropertyChanged("IDNumber");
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
					// Same guard for StoreID: once _TblStore holds a parent, the ID follows only
					// from assigning TblStore.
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
		/// Account details whose CreditorID equals this customer's CustomerID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblAccountDetail", Storage="_TblAccountDetails", ThisKey="CustomerID", OtherKey="CreditorID")]
		public EntitySet<TblAccountDetail> TblAccountDetails
		{
			get
			{
				return this._TblAccountDetails;
			}
			set
			{
				// Assign replaces the set's contents with the given items. Each item added or
				// removed runs attach_ or detach_TblAccountDetails, which rewrites that item's
				// TblCustomer.
				this._TblAccountDetails.Assign(value);
			}
		}
		
		/// <summary>
		/// Account details whose DebitID equals this customer's CustomerID. Their callbacks set
		/// TblCustomer1 on the item, not TblCustomer.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblAccountDetail1", Storage="_TblAccountDetails1", ThisKey="CustomerID", OtherKey="DebitID")]
		public EntitySet<TblAccountDetail> TblAccountDetails1
		{
			get
			{
				return this._TblAccountDetails1;
			}
			set
			{
				this._TblAccountDetails1.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblBank", Storage="_TblBanks", ThisKey="CustomerID", OtherKey="CustomerID")]
		public EntitySet<TblBank> TblBanks
		{
			get
			{
				return this._TblBanks;
			}
			set
			{
				this._TblBanks.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblCash", Storage="_TblCashes", ThisKey="CustomerID", OtherKey="CustomerID")]
		public EntitySet<TblCash> TblCashes
		{
			get
			{
				return this._TblCashes;
			}
			set
			{
				this._TblCashes.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblService", Storage="_TblServices", ThisKey="CustomerID", OtherKey="CustomerID")]
		public EntitySet<TblService> TblServices
		{
			get
			{
				return this._TblServices;
			}
			set
			{
				this._TblServices.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblEmploee", Storage="_TblEmploees", ThisKey="CustomerID", OtherKey="CustomerID")]
		public EntitySet<TblEmploee> TblEmploees
		{
			get
			{
				return this._TblEmploees;
			}
			set
			{
				this._TblEmploees.Assign(value);
			}
		}
		
		/// <summary>
		/// The non-key end of the self association: IsForeignKey=false, and IsUnique limits it to
		/// at most one row. It pairs with TblCustomer1, and setting either end updates the other.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblCustomer", Storage="_TblCustomer2", ThisKey="CustomerID", OtherKey="CustomerID", IsUnique=true, IsForeignKey=false)]
		public TblCustomer TblCustomer2
		{
			get
			{
				return this._TblCustomer2.Entity;
			}
			set
			{
				TblCustomer previousValue = this._TblCustomer2.Entity;
				// Runs when the target changes, or when nothing has been loaded or assigned yet.
				// Assigning null to an empty holder therefore still raises events and marks the
				// reference as assigned.
				if (((previousValue != value) 
							|| (this._TblCustomer2.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// This end is cleared before the old partner is told, which stops the
						// mutual setters from looping. When the partner's TblCustomer1 setter
						// calls back here, this holder already contains null, so the guard finds
						// nothing to do.
						this._TblCustomer2.Entity = null;
						previousValue.TblCustomer1 = null;
					}
					// Example: A.TblCustomer2 = B, where A previously held C. A empties its
					// holder, C.TblCustomer1 becomes null and C's key resets to 0, then A stores
					// B. B.TblCustomer1 = A copies A's CustomerID into B, and B's call back to A
					// finds B already stored and stops.
					this._TblCustomer2.Entity = value;
					if ((value != null))
					{
						value.TblCustomer1 = this;
					}
					this.SendPropertyChanged("TblCustomer2");
				}
			}
		}
		
		/// <summary>
		/// Relation rows whose CustomerID is this customer. TblCustomerRelations1 holds those whose
		/// LinkToCustomerID is this customer.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblCustomerRelation", Storage="_TblCustomerRelations", ThisKey="CustomerID", OtherKey="CustomerID")]
		public EntitySet<TblCustomerRelation> TblCustomerRelations
		{
			get
			{
				return this._TblCustomerRelations;
			}
			set
			{
				this._TblCustomerRelations.Assign(value);
			}
		}
		
		/// <summary>
		/// Its callbacks set the item's TblCustomer1, keeping this end apart from the CustomerID
		/// end.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblCustomerRelation1", Storage="_TblCustomerRelations1", ThisKey="CustomerID", OtherKey="LinkToCustomerID")]
		public EntitySet<TblCustomerRelation> TblCustomerRelations1
		{
			get
			{
				return this._TblCustomerRelations1;
			}
			set
			{
				this._TblCustomerRelations1.Assign(value);
			}
		}
		
		/// <summary>
		/// Boxes joined through ReceiveFromCustomerID rather than a column named CustomerID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblBox", Storage="_TblBoxes", ThisKey="CustomerID", OtherKey="ReceiveFromCustomerID")]
		public EntitySet<TblBox> TblBoxes
		{
			get
			{
				return this._TblBoxes;
			}
			set
			{
				this._TblBoxes.Assign(value);
			}
		}
		
		/// <summary>
		/// Accounts joined on CustomerID. The attach and detach callbacks keep each account's
		/// TblCustomer in step.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblAccount", Storage="_TblAccounts", ThisKey="CustomerID", OtherKey="CustomerID")]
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
		/// Serial rows joined on CustomerID. Adding one through this set points its TblCustomer at
		/// this customer.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblSerialMain", Storage="_TblSerialMains", ThisKey="CustomerID", OtherKey="CustomerID")]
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
		/// Invoices joined on CustomerID. Removing one through this set clears its TblCustomer.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblInvoice", Storage="_TblInvoices", ThisKey="CustomerID", OtherKey="CustomerID")]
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
		/// The foreign-key end of the self association. Assigning it copies the other customer's
		/// CustomerID into this object's own key field, so it rewrites this row's primary key, not
		/// a separate column.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblCustomer", Storage="_TblCustomer1", ThisKey="CustomerID", OtherKey="CustomerID", IsForeignKey=true)]
		public TblCustomer TblCustomer1
		{
			get
			{
				return this._TblCustomer1.Entity;
			}
			set
			{
				TblCustomer previousValue = this._TblCustomer1.Entity;
				if (((previousValue != value) 
							|| (this._TblCustomer1.HasLoadedOrAssignedValue == false)))
				{
					// The changing event fires before either end is touched, so a tracker can
					// capture the old reference.
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblCustomer1.Entity = null;
						// Tells the old partner to let go. Its setter sees that its holder no
						// longer points here only after this holder has been cleared.
						previousValue.TblCustomer2 = null;
					}
					this._TblCustomer1.Entity = value;
					if ((value != null))
					{
						value.TblCustomer2 = this;
						// Writes the field directly, not through CustomerID, whose setter would
						// throw because _TblCustomer1 now holds a value. Example: a partner with
						// CustomerID 42 sets this key to 42.
						this._CustomerID = value.CustomerID;
					}
					else
					{
						// With no partner, the key drops to 0, the default for long.
						this._CustomerID = default(long);
					}
					this.SendPropertyChanged("TblCustomer1");
				}
			}
		}
		
		/// <summary>
		/// Many-to-one link to a tblIdentity parent through IdentityID. The setter moves this
		/// customer out of the old parent's TblCustomers and into the new one's, so both ends
		/// agree.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="tblIdentity_TblCustomer", Storage="_tblIdentity", ThisKey="IdentityID", OtherKey="IdentityID", IsForeignKey=true)]
		public tblIdentity tblIdentity
		{
			get
			{
				return this._tblIdentity.Entity;
			}
			set
			{
				tblIdentity previousValue = this._tblIdentity.Entity;
				if (((previousValue != value) 
							|| (this._tblIdentity.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._tblIdentity.Entity = null;
						// Removes this customer from the old parent's collection after clearing
						// the holder, so any callback into this setter finds the holder already
						// empty.
						previousValue.TblCustomers.Remove(this);
					}
					this._tblIdentity.Entity = value;
					if ((value != null))
					{
						value.TblCustomers.Add(this);
						// Copies the parent's key straight into the field, bypassing the guarded
						// IdentityID setter. Example: a parent with IdentityID 5 makes this
						// customer's IdentityID 5.
						this._IdentityID = value.IdentityID;
					}
					else
					{
						// Clearing the parent resets IdentityID to 0, the default int, not to any
						// NULL.
						this._IdentityID = default(int);
					}
					this.SendPropertyChanged("tblIdentity");
				}
			}
		}
		
		/// <summary>
		/// Many-to-one link to TblLevel. It follows the same pattern: remove from the old parent,
		/// add to the new one, copy the key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblLevel_TblCustomer", Storage="_TblLevel", ThisKey="LevelID", OtherKey="LevelID", IsForeignKey=true)]
		public TblLevel TblLevel
		{
			get
			{
				return this._TblLevel.Entity;
			}
			set
			{
				TblLevel previousValue = this._TblLevel.Entity;
				if (((previousValue != value) 
							|| (this._TblLevel.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblLevel.Entity = null;
						previousValue.TblCustomers.Remove(this);
					}
					this._TblLevel.Entity = value;
					if ((value != null))
					{
						value.TblCustomers.Add(this);
						// LevelID takes the parent's value directly, since the LevelID setter
						// would throw once _TblLevel is assigned.
						this._LevelID = value.LevelID;
					}
					else
					{
						// Unassigning the level leaves LevelID at 0.
						this._LevelID = default(int);
					}
					this.SendPropertyChanged("TblLevel");
				}
			}
		}
		
		/// <summary>
		/// Many-to-one link to TblTurn, kept in step with TurnID in the same way.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblTurn_TblCustomer", Storage="_TblTurn", ThisKey="TurnID", OtherKey="TurnID", IsForeignKey=true)]
		public TblTurn TblTurn
		{
			get
			{
				return this._TblTurn.Entity;
			}
			set
			{
				TblTurn previousValue = this._TblTurn.Entity;
				if (((previousValue != value) 
							|| (this._TblTurn.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblTurn.Entity = null;
						previousValue.TblCustomers.Remove(this);
					}
					this._TblTurn.Entity = value;
					if ((value != null))
					{
						value.TblCustomers.Add(this);
						// TurnID is written straight into the field, because the guarded setter
						// would refuse it now that the reference holds a value.
						this._TurnID = value.TurnID;
					}
					else
					{
						// Unassigning the turn leaves TurnID at 0.
						this._TurnID = default(int);
					}
					this.SendPropertyChanged("TblTurn");
				}
			}
		}
		
		/// <summary>
		/// Many-to-one link to TblStore. Assigning it moves this customer between stores'
		/// TblCustomers collections and sets StoreID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblCustomer", Storage="_TblStore", ThisKey="StoreID", OtherKey="StoreID", IsForeignKey=true)]
		public TblStore TblStore
		{
			get
			{
				return this._TblStore.Entity;
			}
			set
			{
				TblStore previousValue = this._TblStore.Entity;
				if (((previousValue != value) 
							|| (this._TblStore.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblStore.Entity = null;
						previousValue.TblCustomers.Remove(this);
					}
					this._TblStore.Entity = value;
					if ((value != null))
					{
						value.TblCustomers.Add(this);
						// StoreID is copied from the new store, for example 7 if that store's
						// StoreID is 7, without going through the guarded setter.
						this._StoreID = value.StoreID;
					}
					else
					{
						// Unassigning the store leaves StoreID at 0.
						this._StoreID = default(int);
					}
					this.SendPropertyChanged("TblStore");
				}
			}
		}
		
		/// <summary>
		/// Raised before each field or reference write, and by every attach and detach callback.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		/// <summary>
		/// Raised after a property value has been stored, carrying that property's name.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises the event only when there are subscribers. It passes the shared empty-name args,
		/// so it never names the property.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, this one allocates new args on each call so that it can carry
		/// the property name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when an account detail joins TblAccountDetails. It raises this customer's changing
		/// event, then points the detail's TblCustomer at this customer so both ends agree.
		/// </summary>
		private void attach_TblAccountDetails(TblAccountDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = this;
		}
		
		/// <summary>
		/// Runs when an account detail leaves the set. It clears the detail's TblCustomer so it no
		/// longer names this customer.
		/// </summary>
		private void detach_TblAccountDetails(TblAccountDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = null;
		}
		
		/// <summary>
		/// Attach for the DebitID end: it sets the detail's TblCustomer1, leaving its TblCustomer
		/// untouched.
		/// </summary>
		private void attach_TblAccountDetails1(TblAccountDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer1 = this;
		}
		
		/// <summary>
		/// Detach for the DebitID end clears only TblCustomer1 on the detail.
		/// </summary>
		private void detach_TblAccountDetails1(TblAccountDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer1 = null;
		}
		
		/// <summary>
		/// Bank rows added to TblBanks get their TblCustomer set to this customer.
		/// </summary>
		private void attach_TblBanks(TblBank entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = this;
		}
		
		/// <summary>
		/// Bank rows removed from TblBanks get their TblCustomer cleared.
		/// </summary>
		private void detach_TblBanks(TblBank entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = null;
		}
		
		/// <summary>
		/// Cash rows added to TblCashes get their TblCustomer set to this customer.
		/// </summary>
		private void attach_TblCashes(TblCash entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = this;
		}
		
		/// <summary>
		/// Cash rows removed from TblCashes get their TblCustomer cleared.
		/// </summary>
		private void detach_TblCashes(TblCash entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = null;
		}
		
		/// <summary>
		/// Service rows added to TblServices get their TblCustomer set to this customer.
		/// </summary>
		private void attach_TblServices(TblService entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = this;
		}
		
		/// <summary>
		/// Service rows removed from TblServices get their TblCustomer cleared.
		/// </summary>
		private void detach_TblServices(TblService entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = null;
		}
		
		/// <summary>
		/// Rows added to TblEmploees get their TblCustomer set to this customer.
		/// </summary>
		private void attach_TblEmploees(TblEmploee entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = this;
		}
		
		/// <summary>
		/// Rows removed from TblEmploees get their TblCustomer cleared.
		/// </summary>
		private void detach_TblEmploees(TblEmploee entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = null;
		}
		
		/// <summary>
		/// The CustomerID end of the relation rows sets the item's TblCustomer.
		/// </summary>
		private void attach_TblCustomerRelations(TblCustomerRelation entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = this;
		}
		
		/// <summary>
		/// Detaching from the CustomerID end clears the item's TblCustomer only.
		/// </summary>
		private void detach_TblCustomerRelations(TblCustomerRelation entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = null;
		}
		
		/// <summary>
		/// The LinkToCustomerID end sets the item's TblCustomer1, so one relation row can point at
		/// two different customers through its two ends.
		/// </summary>
		private void attach_TblCustomerRelations1(TblCustomerRelation entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer1 = this;
		}
		
		/// <summary>
		/// Detaching from the LinkToCustomerID end clears the item's TblCustomer1 only.
		/// </summary>
		private void detach_TblCustomerRelations1(TblCustomerRelation entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer1 = null;
		}
		
		/// <summary>
		/// Boxes joined through ReceiveFromCustomerID still get their back-reference set through
		/// the box's TblCustomer property.
		/// </summary>
		private void attach_TblBoxes(TblBox entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = this;
		}
		
		/// <summary>
		/// Removing a box from TblBoxes clears that box's TblCustomer.
		/// </summary>
		private void detach_TblBoxes(TblBox entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = null;
		}
		
		/// <summary>
		/// Accounts added to TblAccounts get their TblCustomer set to this customer.
		/// </summary>
		private void attach_TblAccounts(TblAccount entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = this;
		}
		
		/// <summary>
		/// Accounts removed from TblAccounts get their TblCustomer cleared.
		/// </summary>
		private void detach_TblAccounts(TblAccount entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = null;
		}
		
		/// <summary>
		/// Serial rows added to TblSerialMains get their TblCustomer set to this customer.
		/// </summary>
		private void attach_TblSerialMains(TblSerialMain entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = this;
		}
		
		/// <summary>
		/// Serial rows removed from TblSerialMains get their TblCustomer cleared.
		/// </summary>
		private void detach_TblSerialMains(TblSerialMain entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = null;
		}
		
		/// <summary>
		/// Invoices added to TblInvoices get their TblCustomer set to this customer.
		/// </summary>
		private void attach_TblInvoices(TblInvoice entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = this;
		}
		
		/// <summary>
		/// Invoices removed from TblInvoices get their TblCustomer cleared.
		/// </summary>
		private void detach_TblInvoices(TblInvoice entity)
		{
			this.SendPropertyChanging();
			entity.TblCustomer = null;
		}
	}
}
#pragma warning restore 1591
