/*
 * Maps one row of the dbo.TblProduct table to a LINQ to SQL entity. Each column sits in a private
 * backing field behind a property whose setter raises PropertyChanging before the write and
 * PropertyChanged after it, so a DataContext can track edits. Child collections (EntitySet) are
 * built in the constructor with attach/detach callbacks that set or clear each child's TblProduct
 * back-reference, which keeps both ends of a one-to-many link in step. Single references
 * (EntityRef) to a product type, three units and a paired product copy the related key into the
 * matching ID field when assigned. The matching ID setters throw once their reference is loaded or
 * assigned.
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
	/// The table attribute binds the class to dbo.TblProduct. Implementing INotifyPropertyChanging
	/// lets LINQ to SQL snapshot an entity only when it is about to change, instead of copying
	/// every tracked row up front.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblProduct")]
	public class TblProduct : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is passed on every PropertyChanging
		/// raise, so no allocation happens per change, but listeners cannot tell from it which
		/// property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Primary key, filled by the database identity on insert. It is also the key of the
		/// product-to-product association held in _TblProduct1 and _TblProduct2.
		/// </summary>
		private long _ProductID;
		
		private string _ProductName;
		
		private string _ProductSerial;
		
		private int _FactoryID;
		
		private long _ParentID;
		
		private bool _showInList;
		
		private string _BarcodModel;
		
		private long _ProductRefrenceID;
		
		private byte _SerialCharacterCount;
		
		/// <summary>
		/// Nullable because the DateTime column allows NULL; a null here is written as NULL rather
		/// than as a default date.
		/// </summary>
		private System.Nullable<System.DateTime> _DateOfUpdate;
		
		private string _ProductFactoryCode;
		
		private bool _IsGroup;
		
		private int _GroupID;
		
		private byte _Recycle;
		
		/// <summary>
		/// Unlike the other Money columns, UnitPrice allows NULL, so it is a decimal? rather than a
		/// plain decimal.
		/// </summary>
		private System.Nullable<decimal> _UnitPrice;
		
		private string _Image1;
		
		private string _Image2;
		
		private string _Image3;
		
		private string _Description;
		
		private bool _SerialIsRequire;
		
		private byte _ProductFactoryType;
		
		private decimal _UnitPriceSalesPercent;
		
		private decimal _UnitPriceSalesAmount;
		
		/// <summary>
		/// Nullable foreign keys to TblUnit: UnitID1 pairs with _TblUnit, UnitID2 with _TblUnit1,
		/// UnitID3 with _TblUnit2.
		/// </summary>
		private System.Nullable<int> _UnitID1;
		
		private System.Nullable<int> _UnitID2;
		
		private System.Nullable<int> _UnitID3;
		
		private System.Nullable<decimal> _Unit1Count;
		
		private System.Nullable<decimal> _Unit2Count;
		
		private System.Nullable<decimal> _Unit3Count;
		
		/// <summary>
		/// Foreign key to TblProductType, kept in step with _TblProductType by the TblProductType
		/// setter.
		/// </summary>
		private byte _ProductTypeID;
		
		private decimal _SingleUnitPrice;
		
		private decimal _CooperationUnitPrice;
		
		private decimal _MajorUnitPrice;
		
		private decimal _AgencyUnitPrice;
		
		private decimal _PointOfOrder;
		
		private long _ProductCod;
		
		private string _ProductBarcod;
		
		private decimal _ProductDiscountAmount;
		
		private decimal _ProductDiscountAmountPercent;
		
		private long _LinkToCustomerIDInEntry;
		
		private long _LinkToCustomerIDInExit;
		
		private long _LinkToCustomerIDInCancel;
		
		/// <summary>
		/// Each child collection is keyed on ProductID at both ends and is created in the
		/// constructor with this entity's attach/detach callbacks.
		/// </summary>
		private EntitySet<TblSendInformationDetail> _TblSendInformationDetails;
		
		private EntitySet<TblSalesManShare> _TblSalesManShares;
		
		private EntitySet<TblSerialDetail> _TblSerialDetails;
		
		private EntitySet<TblInvoiceDetail> _TblInvoiceDetails;
		
		/// <summary>
		/// _TblProduct2 and _TblProduct1 hold the two ends of the single TblProduct_TblProduct
		/// association, which joins ProductID to ProductID. _TblProduct1 is the foreign-key end,
		/// and _TblProduct2 is the unique, non-foreign-key end.
		/// </summary>
		private EntityRef<TblProduct> _TblProduct2;
		
		private EntitySet<TblFestivalDetail> _TblFestivalDetails;
		
		private EntitySet<TblMoreSerial> _TblMoreSerials;
		
		private EntityRef<TblProduct> _TblProduct1;
		
		private EntityRef<TblProductType> _TblProductType;
		
		private EntityRef<TblUnit> _TblUnit;
		
		private EntityRef<TblUnit> _TblUnit1;
		
		private EntityRef<TblUnit> _TblUnit2;
		
		/// <summary>
		/// Starts with empty child sets and with every EntityRef at its default. In that state
		/// HasLoadedOrAssignedValue is false, so the ID setters accept changes until a reference is
		/// loaded or assigned.
		/// </summary>
		public TblProduct()
		{
			// Passing the attach/detach methods makes every Add or Remove on the set also set or
			// clear the child's TblProduct reference.
			this._TblSendInformationDetails = new EntitySet<TblSendInformationDetail>(new Action<TblSendInformationDetail>(this.attach_TblSendInformationDetails), new Action<TblSendInformationDetail>(this.detach_TblSendInformationDetails));
			this._TblSalesManShares = new EntitySet<TblSalesManShare>(new Action<TblSalesManShare>(this.attach_TblSalesManShares), new Action<TblSalesManShare>(this.detach_TblSalesManShares));
			this._TblSerialDetails = new EntitySet<TblSerialDetail>(new Action<TblSerialDetail>(this.attach_TblSerialDetails), new Action<TblSerialDetail>(this.detach_TblSerialDetails));
			this._TblInvoiceDetails = new EntitySet<TblInvoiceDetail>(new Action<TblInvoiceDetail>(this.attach_TblInvoiceDetails), new Action<TblInvoiceDetail>(this.detach_TblInvoiceDetails));
			// A default EntityRef has no entity and no deferred source; it counts as loaded only
			// after the first assignment through the TblProduct2 setter.
			this._TblProduct2 = default(EntityRef<TblProduct>);
			this._TblFestivalDetails = new EntitySet<TblFestivalDetail>(new Action<TblFestivalDetail>(this.attach_TblFestivalDetails), new Action<TblFestivalDetail>(this.detach_TblFestivalDetails));
			this._TblMoreSerials = new EntitySet<TblMoreSerial>(new Action<TblMoreSerial>(this.attach_TblMoreSerials), new Action<TblMoreSerial>(this.detach_TblMoreSerials));
			this._TblProduct1 = default(EntityRef<TblProduct>);
			this._TblProductType = default(EntityRef<TblProductType>);
			this._TblUnit = default(EntityRef<TblUnit>);
			this._TblUnit1 = default(EntityRef<TblUnit>);
			this._TblUnit2 = default(EntityRef<TblUnit>);
		}
		
		/// <summary>
		/// IsDbGenerated with AutoSync.OnInsert means the value is read back from the database
		/// after an insert, so a new product's ID is 0 until SubmitChanges runs.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long ProductID
		{
			get
			{
				return this._ProductID;
			}
			set
			{
				// Skipping equal values stops PropertyChanging and PropertyChanged from firing,
				// and stops the row being marked changed, when nothing actually changes.
				if ((this._ProductID != value))
				{
					// ProductID is also the foreign key of TblProduct1. Once that reference is
					// loaded or assigned, changing the key directly would leave the two
					// disagreeing, so the setter throws and the change must go through
					// TblProduct1.
					if (this._TblProduct1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ProductID = value;
					this.SendPropertyChanged("ProductID");
				}
			}
		}
		
		/// <summary>
		/// NOT NULL with CanBeNull=false; the 150-character limit comes from the column mapping,
		/// and this setter does not check length.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string ProductName
		{
			get
			{
				return this._ProductName;
			}
			set
			{
				// String != in C# compares contents, so assigning equal text held in a different
				// string object raises no events.
				if ((this._ProductName != value))
				{
					this.SendPropertyChanging();
					this._ProductName = value;
					this.SendPropertyChanged("ProductName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductSerial", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string ProductSerial
		{
			get
			{
				return this._ProductSerial;
			}
			set
			{
				if ((this._ProductSerial != value))
				{
					this.SendPropertyChanging();
					this._ProductSerial = value;
					this.SendPropertyChanged("ProductSerial");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryID", DbType="Int NOT NULL")]
		public int FactoryID
		{
			get
			{
				return this._FactoryID;
			}
			set
			{
				if ((this._FactoryID != value))
				{
					this.SendPropertyChanging();
					this._FactoryID = value;
					this.SendPropertyChanged("FactoryID");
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
		
		/// <summary>
		/// The lower-case property name matches the column name that the mapping uses.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_showInList", DbType="Bit NOT NULL")]
		public bool showInList
		{
			get
			{
				return this._showInList;
			}
			set
			{
				if ((this._showInList != value))
				{
					this.SendPropertyChanging();
					this._showInList = value;
					this.SendPropertyChanged("showInList");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BarcodModel", DbType="NVarChar(50)")]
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
					this.SendPropertyChanging();
					this._BarcodModel = value;
					this.SendPropertyChanged("BarcodModel");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductRefrenceID", DbType="BigInt NOT NULL")]
		public long ProductRefrenceID
		{
			get
			{
				return this._ProductRefrenceID;
			}
			set
			{
				if ((this._ProductRefrenceID != value))
				{
					this.SendPropertyChanging();
					this._ProductRefrenceID = value;
					this.SendPropertyChanged("ProductRefrenceID");
				}
			}
		}
		
		/// <summary>
		/// TinyInt maps to byte, so values range from 0 to 255.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialCharacterCount", DbType="TinyInt NOT NULL")]
		public byte SerialCharacterCount
		{
			get
			{
				return this._SerialCharacterCount;
			}
			set
			{
				if ((this._SerialCharacterCount != value))
				{
					this.SendPropertyChanging();
					this._SerialCharacterCount = value;
					this.SendPropertyChanged("SerialCharacterCount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateOfUpdate", DbType="DateTime")]
		public System.Nullable<System.DateTime> DateOfUpdate
		{
			get
			{
				return this._DateOfUpdate;
			}
			set
			{
				// Nullable != treats two nulls as equal and null against any date as different, so
				// clearing a set date raises the events once.
				if ((this._DateOfUpdate != value))
				{
					this.SendPropertyChanging();
					this._DateOfUpdate = value;
					this.SendPropertyChanged("DateOfUpdate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductFactoryCode", DbType="NVarChar(50)")]
		public string ProductFactoryCode
		{
			get
			{
				return this._ProductFactoryCode;
			}
			set
			{
				if ((this._ProductFactoryCode != value))
				{
					this.SendPropertyChanging();
					this._ProductFactoryCode = value;
					this.SendPropertyChanged("ProductFactoryCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsGroup", DbType="Bit NOT NULL")]
		public bool IsGroup
		{
			get
			{
				return this._IsGroup;
			}
			set
			{
				if ((this._IsGroup != value))
				{
					this.SendPropertyChanging();
					this._IsGroup = value;
					this.SendPropertyChanged("IsGroup");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GroupID", DbType="Int NOT NULL")]
		public int GroupID
		{
			get
			{
				return this._GroupID;
			}
			set
			{
				if ((this._GroupID != value))
				{
					this.SendPropertyChanging();
					this._GroupID = value;
					this.SendPropertyChanged("GroupID");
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
		/// Comparison follows lifted decimal rules: null to 5.00 is a change, and 5.00 to 5.0 is
		/// not, because decimal equality ignores trailing zeros.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitPrice", DbType="Money")]
		public System.Nullable<decimal> UnitPrice
		{
			get
			{
				return this._UnitPrice;
			}
			set
			{
				if ((this._UnitPrice != value))
				{
					this.SendPropertyChanging();
					this._UnitPrice = value;
					this.SendPropertyChanged("UnitPrice");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Image1", DbType="NVarChar(150)")]
		public string Image1
		{
			get
			{
				return this._Image1;
			}
			set
			{
				if ((this._Image1 != value))
				{
					this.SendPropertyChanging();
					this._Image1 = value;
					this.SendPropertyChanged("Image1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Image2", DbType="NVarChar(150)")]
		public string Image2
		{
			get
			{
				return this._Image2;
			}
			set
			{
				if ((this._Image2 != value))
				{
					this.SendPropertyChanging();
					this._Image2 = value;
					this.SendPropertyChanged("Image2");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Image3", DbType="NVarChar(150)")]
		public string Image3
		{
			get
			{
				return this._Image3;
			}
			set
			{
				if ((this._Image3 != value))
				{
					this.SendPropertyChanging();
					this._Image3 = value;
					this.SendPropertyChanged("Image3");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialIsRequire", DbType="Bit NOT NULL")]
		public bool SerialIsRequire
		{
			get
			{
				return this._SerialIsRequire;
			}
			set
			{
				if ((this._SerialIsRequire != value))
				{
					this.SendPropertyChanging();
					this._SerialIsRequire = value;
					this.SendPropertyChanged("SerialIsRequire");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductFactoryType", DbType="TinyInt NOT NULL")]
		public byte ProductFactoryType
		{
			get
			{
				return this._ProductFactoryType;
			}
			set
			{
				if ((this._ProductFactoryType != value))
				{
					this.SendPropertyChanging();
					this._ProductFactoryType = value;
					this.SendPropertyChanged("ProductFactoryType");
				}
			}
		}
		
		/// <summary>
		/// Mapped as Money NOT NULL, so a plain decimal is used. The setter applies no range check
		/// to the value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitPriceSalesPercent", DbType="Money NOT NULL")]
		public decimal UnitPriceSalesPercent
		{
			get
			{
				return this._UnitPriceSalesPercent;
			}
			set
			{
				if ((this._UnitPriceSalesPercent != value))
				{
					this.SendPropertyChanging();
					this._UnitPriceSalesPercent = value;
					this.SendPropertyChanged("UnitPriceSalesPercent");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitPriceSalesAmount", DbType="Money NOT NULL")]
		public decimal UnitPriceSalesAmount
		{
			get
			{
				return this._UnitPriceSalesAmount;
			}
			set
			{
				if ((this._UnitPriceSalesAmount != value))
				{
					this.SendPropertyChanging();
					this._UnitPriceSalesAmount = value;
					this.SendPropertyChanged("UnitPriceSalesAmount");
				}
			}
		}
		
		/// <summary>
		/// The getter returns the stored key even when no TblUnit entity has been loaded, so it can
		/// be read without a database trip.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitID1", DbType="Int")]
		public System.Nullable<int> UnitID1
		{
			get
			{
				return this._UnitID1;
			}
			set
			{
				// The guard follows the equality test, so assigning the current value again never
				// throws, even when the reference is loaded.
				if ((this._UnitID1 != value))
				{
					// Once _TblUnit is loaded or assigned, the key can only change by assigning
					// TblUnit, which writes _UnitID1 directly and bypasses this check.
					if (this._TblUnit.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._UnitID1 = value;
					this.SendPropertyChanged("UnitID1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitID2", DbType="Int")]
		public System.Nullable<int> UnitID2
		{
			get
			{
				return this._UnitID2;
			}
			set
			{
				if ((this._UnitID2 != value))
				{
					// Same guard as UnitID1, tied to _TblUnit1, the reference that UnitID2 keys.
					if (this._TblUnit1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._UnitID2 = value;
					this.SendPropertyChanged("UnitID2");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitID3", DbType="Int")]
		public System.Nullable<int> UnitID3
		{
			get
			{
				return this._UnitID3;
			}
			set
			{
				if ((this._UnitID3 != value))
				{
					// Same guard, tied to _TblUnit2, the reference that UnitID3 keys.
					if (this._TblUnit2.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._UnitID3 = value;
					this.SendPropertyChanged("UnitID3");
				}
			}
		}
		
		/// <summary>
		/// Nullable Money values with no link in this class to the UnitID fields; each count is
		/// stored exactly as set.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Unit1Count", DbType="Money")]
		public System.Nullable<decimal> Unit1Count
		{
			get
			{
				return this._Unit1Count;
			}
			set
			{
				if ((this._Unit1Count != value))
				{
					this.SendPropertyChanging();
					this._Unit1Count = value;
					this.SendPropertyChanged("Unit1Count");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Unit2Count", DbType="Money")]
		public System.Nullable<decimal> Unit2Count
		{
			get
			{
				return this._Unit2Count;
			}
			set
			{
				if ((this._Unit2Count != value))
				{
					this.SendPropertyChanging();
					this._Unit2Count = value;
					this.SendPropertyChanged("Unit2Count");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Unit3Count", DbType="Money")]
		public System.Nullable<decimal> Unit3Count
		{
			get
			{
				return this._Unit3Count;
			}
			set
			{
				if ((this._Unit3Count != value))
				{
					this.SendPropertyChanging();
					this._Unit3Count = value;
					this.SendPropertyChanged("Unit3Count");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductTypeID", DbType="TinyInt NOT NULL")]
		public byte ProductTypeID
		{
			get
			{
				return this._ProductTypeID;
			}
			set
			{
				if ((this._ProductTypeID != value))
				{
					// The guard keeps ProductTypeID and the loaded TblProductType from
					// disagreeing; change the type through the TblProductType property instead.
					if (this._TblProductType.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ProductTypeID = value;
					this.SendPropertyChanged("ProductTypeID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SingleUnitPrice", DbType="Money NOT NULL")]
		public decimal SingleUnitPrice
		{
			get
			{
				return this._SingleUnitPrice;
			}
			set
			{
				if ((this._SingleUnitPrice != value))
				{
					this.SendPropertyChanging();
					this._SingleUnitPrice = value;
					this.SendPropertyChanged("SingleUnitPrice");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CooperationUnitPrice", DbType="Money NOT NULL")]
		public decimal CooperationUnitPrice
		{
			get
			{
				return this._CooperationUnitPrice;
			}
			set
			{
				if ((this._CooperationUnitPrice != value))
				{
					this.SendPropertyChanging();
					this._CooperationUnitPrice = value;
					this.SendPropertyChanged("CooperationUnitPrice");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MajorUnitPrice", DbType="Money NOT NULL")]
		public decimal MajorUnitPrice
		{
			get
			{
				return this._MajorUnitPrice;
			}
			set
			{
				if ((this._MajorUnitPrice != value))
				{
					this.SendPropertyChanging();
					this._MajorUnitPrice = value;
					this.SendPropertyChanged("MajorUnitPrice");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AgencyUnitPrice", DbType="Money NOT NULL")]
		public decimal AgencyUnitPrice
		{
			get
			{
				return this._AgencyUnitPrice;
			}
			set
			{
				if ((this._AgencyUnitPrice != value))
				{
					this.SendPropertyChanging();
					this._AgencyUnitPrice = value;
					this.SendPropertyChanged("AgencyUnitPrice");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PointOfOrder", DbType="Money NOT NULL")]
		public decimal PointOfOrder
		{
			get
			{
				return this._PointOfOrder;
			}
			set
			{
				if ((this._PointOfOrder != value))
				{
					this.SendPropertyChanging();
					this._PointOfOrder = value;
					this.SendPropertyChanged("PointOfOrder");
				}
			}
		}
		
		/// <summary>
		/// ProductCod is a plain BigInt column, separate from the identity ProductID, and is not
		/// generated or checked here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductCod", DbType="BigInt NOT NULL")]
		public long ProductCod
		{
			get
			{
				return this._ProductCod;
			}
			set
			{
				if ((this._ProductCod != value))
				{
					this.SendPropertyChanging();
					this._ProductCod = value;
					this.SendPropertyChanged("ProductCod");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductBarcod", DbType="NVarChar(75)")]
		public string ProductBarcod
		{
			get
			{
				return this._ProductBarcod;
			}
			set
			{
				if ((this._ProductBarcod != value))
				{
					this.SendPropertyChanging();
					this._ProductBarcod = value;
					this.SendPropertyChanged("ProductBarcod");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductDiscountAmount", DbType="Money NOT NULL")]
		public decimal ProductDiscountAmount
		{
			get
			{
				return this._ProductDiscountAmount;
			}
			set
			{
				if ((this._ProductDiscountAmount != value))
				{
					this.SendPropertyChanging();
					this._ProductDiscountAmount = value;
					this.SendPropertyChanged("ProductDiscountAmount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductDiscountAmountPercent", DbType="Money NOT NULL")]
		public decimal ProductDiscountAmountPercent
		{
			get
			{
				return this._ProductDiscountAmountPercent;
			}
			set
			{
				if ((this._ProductDiscountAmountPercent != value))
				{
					this.SendPropertyChanging();
					this._ProductDiscountAmountPercent = value;
					this.SendPropertyChanged("ProductDiscountAmountPercent");
				}
			}
		}
		
		/// <summary>
		/// These three customer links are plain BigInt columns with no association mapped in this
		/// class, so no reference is kept in step with them.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LinkToCustomerIDInEntry", DbType="BigInt NOT NULL")]
		public long LinkToCustomerIDInEntry
		{
			get
			{
				return this._LinkToCustomerIDInEntry;
			}
			set
			{
				if ((this._LinkToCustomerIDInEntry != value))
				{
					this.SendPropertyChanging();
					this._LinkToCustomerIDInEntry = value;
					this.SendPropertyChanged("LinkToCustomerIDInEntry");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LinkToCustomerIDInExit", DbType="BigInt NOT NULL")]
		public long LinkToCustomerIDInExit
		{
			get
			{
				return this._LinkToCustomerIDInExit;
			}
			set
			{
				if ((this._LinkToCustomerIDInExit != value))
				{
					this.SendPropertyChanging();
					this._LinkToCustomerIDInExit = value;
					this.SendPropertyChanged("LinkToCustomerIDInExit");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LinkToCustomerIDInCancel", DbType="BigInt NOT NULL")]
		public long LinkToCustomerIDInCancel
		{
			get
			{
				return this._LinkToCustomerIDInCancel;
			}
			set
			{
				if ((this._LinkToCustomerIDInCancel != value))
				{
					this.SendPropertyChanging();
					this._LinkToCustomerIDInCancel = value;
					this.SendPropertyChanged("LinkToCustomerIDInCancel");
				}
			}
		}
		
		/// <summary>
		/// Join on ProductID at both ends; the set holds every TblSendInformationDetail whose
		/// ProductID equals this product's.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProduct_TblSendInformationDetail", Storage="_TblSendInformationDetails", ThisKey="ProductID", OtherKey="ProductID")]
		public EntitySet<TblSendInformationDetail> TblSendInformationDetails
		{
			get
			{
				return this._TblSendInformationDetails;
			}
			set
			{
				// Assign fills the existing set rather than replacing the field, so the callbacks
				// wired in the constructor stay attached.
				this._TblSendInformationDetails.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProduct_TblSalesManShare", Storage="_TblSalesManShares", ThisKey="ProductID", OtherKey="ProductID")]
		public EntitySet<TblSalesManShare> TblSalesManShares
		{
			get
			{
				return this._TblSalesManShares;
			}
			set
			{
				this._TblSalesManShares.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProduct_TblSerialDetail", Storage="_TblSerialDetails", ThisKey="ProductID", OtherKey="ProductID")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProduct_TblInvoiceDetail", Storage="_TblInvoiceDetails", ThisKey="ProductID", OtherKey="ProductID")]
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
		/// The unique, non-foreign-key end of the product-to-product link. Its setter and the
		/// TblProduct1 setter call each other, and each one clears or sets its own field first, so
		/// the nested call finds nothing left to do and stops.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProduct_TblProduct", Storage="_TblProduct2", ThisKey="ProductID", OtherKey="ProductID", IsUnique=true, IsForeignKey=false)]
		public TblProduct TblProduct2
		{
			get
			{
				return this._TblProduct2.Entity;
			}
			set
			{
				TblProduct previousValue = this._TblProduct2.Entity;
				// The second test lets the first assignment go through even when the value equals
				// the current entity, including null, so the reference becomes marked as assigned.
				if (((previousValue != value) 
							|| (this._TblProduct2.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing this side before calling previousValue's setter matters. That
						// setter calls back into this property with null, finds the field already
						// null and assigned, and returns without recursing.
						this._TblProduct2.Entity = null;
						previousValue.TblProduct1 = null;
					}
					// The entity is stored before value.TblProduct1 is set. Example: A.TblProduct2
					// = B, with A.ProductID 7, calls B.TblProduct1 = A, which writes 7 into B's
					// ProductID and calls back here. That call then sees B already stored and does
					// nothing.
					this._TblProduct2.Entity = value;
					if ((value != null))
					{
						value.TblProduct1 = this;
					}
					this.SendPropertyChanged("TblProduct2");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProduct_TblFestivalDetail", Storage="_TblFestivalDetails", ThisKey="ProductID", OtherKey="ProductID")]
		public EntitySet<TblFestivalDetail> TblFestivalDetails
		{
			get
			{
				return this._TblFestivalDetails;
			}
			set
			{
				this._TblFestivalDetails.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProduct_TblMoreSerial", Storage="_TblMoreSerials", ThisKey="ProductID", OtherKey="ProductID")]
		public EntitySet<TblMoreSerial> TblMoreSerials
		{
			get
			{
				return this._TblMoreSerials;
			}
			set
			{
				this._TblMoreSerials.Assign(value);
			}
		}
		
		/// <summary>
		/// The foreign-key end of the link: this product's ProductID is the key and points at the
		/// other product's ProductID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProduct_TblProduct", Storage="_TblProduct1", ThisKey="ProductID", OtherKey="ProductID", IsForeignKey=true)]
		public TblProduct TblProduct1
		{
			get
			{
				return this._TblProduct1.Entity;
			}
			set
			{
				TblProduct previousValue = this._TblProduct1.Entity;
				// As in TblProduct2, assignment proceeds when the entity differs or nothing has
				// been assigned yet.
				if (((previousValue != value) 
							|| (this._TblProduct1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing this side before previousValue.TblProduct2 = null ends the
						// mutual call chain: the nested call sees a null field marked assigned and
						// returns.
						this._TblProduct1.Entity = null;
						previousValue.TblProduct2 = null;
					}
					this._TblProduct1.Entity = value;
					if ((value != null))
					{
						value.TblProduct2 = this;
						// The key field is written directly, so the ProductID setter's guard and
						// its change events are skipped. Example: linking to a product with ID 12
						// sets this._ProductID to 12.
						this._ProductID = value.ProductID;
					}
					else
					{
						// Clearing the reference writes 0 into _ProductID, the primary key itself,
						// without raising a ProductID change.
						this._ProductID = default(long);
					}
					this.SendPropertyChanged("TblProduct1");
				}
			}
		}
		
		/// <summary>
		/// Many products point to one TblProductType through ProductTypeID; the other end is that
		/// type's TblProducts collection.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProductType_TblProduct", Storage="_TblProductType", ThisKey="ProductTypeID", OtherKey="ProductTypeID", IsForeignKey=true)]
		public TblProductType TblProductType
		{
			get
			{
				return this._TblProductType.Entity;
			}
			set
			{
				TblProductType previousValue = this._TblProductType.Entity;
				if (((previousValue != value) 
							|| (this._TblProductType.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// This side is cleared before Remove, and set before Add below. If the
						// collection's callbacks assign back into this property, the setter then
						// finds the field already in place and stops.
						this._TblProductType.Entity = null;
						previousValue.TblProducts.Remove(this);
					}
					this._TblProductType.Entity = value;
					if ((value != null))
					{
						value.TblProducts.Add(this);
						// The key is copied straight into the field, bypassing the guarded setter.
						// Example: a type with ProductTypeID 3 makes _ProductTypeID 3.
						this._ProductTypeID = value.ProductTypeID;
					}
					else
					{
						// ProductTypeID is a non-nullable byte, so removing the type leaves 0
						// rather than null.
						this._ProductTypeID = default(byte);
					}
					this.SendPropertyChanged("TblProductType");
				}
			}
		}
		
		/// <summary>
		/// First of three unit links, each joining one product column to TblUnit.UnitID: UnitID1
		/// uses the unit's TblProducts, UnitID2 its TblProducts1, and UnitID3 its TblProducts2.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUnit_TblProduct", Storage="_TblUnit", ThisKey="UnitID1", OtherKey="UnitID", IsForeignKey=true)]
		public TblUnit TblUnit
		{
			get
			{
				return this._TblUnit.Entity;
			}
			set
			{
				TblUnit previousValue = this._TblUnit.Entity;
				if (((previousValue != value) 
							|| (this._TblUnit.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblUnit.Entity = null;
						// Removal uses TblProducts, the collection matching this association;
						// using TblProducts1 or TblProducts2 would touch a different link.
						previousValue.TblProducts.Remove(this);
					}
					this._TblUnit.Entity = value;
					if ((value != null))
					{
						value.TblProducts.Add(this);
						// A unit with UnitID 4 sets _UnitID1 to 4, without the UnitID1 guard or
						// its events.
						this._UnitID1 = value.UnitID;
					}
					else
					{
						// UnitID1 is nullable, so clearing the unit stores null, unlike
						// ProductTypeID, which falls back to 0.
						this._UnitID1 = default(Nullable<int>);
					}
					this.SendPropertyChanged("TblUnit");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUnit_TblProduct1", Storage="_TblUnit1", ThisKey="UnitID2", OtherKey="UnitID", IsForeignKey=true)]
		public TblUnit TblUnit1
		{
			get
			{
				return this._TblUnit1.Entity;
			}
			set
			{
				TblUnit previousValue = this._TblUnit1.Entity;
				if (((previousValue != value) 
							|| (this._TblUnit1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblUnit1.Entity = null;
						// This association is paired with the unit's TblProducts1 collection,
						// matching the TblUnit_TblProduct1 mapping.
						previousValue.TblProducts1.Remove(this);
					}
					this._TblUnit1.Entity = value;
					if ((value != null))
					{
						value.TblProducts1.Add(this);
						this._UnitID2 = value.UnitID;
					}
					else
					{
						// Clearing TblUnit1 sets UnitID2 to null, leaving UnitID1 and UnitID3
						// untouched.
						this._UnitID2 = default(Nullable<int>);
					}
					this.SendPropertyChanged("TblUnit1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUnit_TblProduct2", Storage="_TblUnit2", ThisKey="UnitID3", OtherKey="UnitID", IsForeignKey=true)]
		public TblUnit TblUnit2
		{
			get
			{
				return this._TblUnit2.Entity;
			}
			set
			{
				TblUnit previousValue = this._TblUnit2.Entity;
				if (((previousValue != value) 
							|| (this._TblUnit2.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblUnit2.Entity = null;
						// Paired with TblProducts2 on the unit, matching the TblUnit_TblProduct2
						// mapping and the UnitID3 key.
						previousValue.TblProducts2.Remove(this);
					}
					this._TblUnit2.Entity = value;
					if ((value != null))
					{
						value.TblProducts2.Add(this);
						this._UnitID3 = value.UnitID;
					}
					else
					{
						// Clearing TblUnit2 sets UnitID3 to null.
						this._UnitID3 = default(Nullable<int>);
					}
					this.SendPropertyChanged("TblUnit2");
				}
			}
		}
		
		/// <summary>
		/// Raised with the shared empty-name arguments before any tracked field or reference is
		/// written.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		/// <summary>
		/// Raised after a write with the name of the property that changed, or of the reference
		/// property for association setters.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// The null test skips raising the event when nobody subscribes. Being virtual, a subclass
		/// can override this hook for every setter at once.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A new PropertyChangedEventArgs is made on each call, since it carries the property name,
		/// unlike the shared changing args.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a detail is added to TblSendInformationDetails: the product is flagged as
		/// changing, then the child's back-reference is pointed here.
		/// </summary>
		private void attach_TblSendInformationDetails(TblSendInformationDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblProduct = this;
		}
		
		/// <summary>
		/// Runs when a detail leaves the set; clearing the child's TblProduct reference keeps the
		/// child from still pointing at this product.
		/// </summary>
		private void detach_TblSendInformationDetails(TblSendInformationDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblProduct = null;
		}
		
		/// <summary>
		/// Same attach pattern for TblSalesManShares: flag this product, then point the share's
		/// TblProduct at it.
		/// </summary>
		private void attach_TblSalesManShares(TblSalesManShare entity)
		{
			this.SendPropertyChanging();
			entity.TblProduct = this;
		}
		
		/// <summary>
		/// Detach counterpart for sales-man shares; the share's TblProduct becomes null.
		/// </summary>
		private void detach_TblSalesManShares(TblSalesManShare entity)
		{
			this.SendPropertyChanging();
			entity.TblProduct = null;
		}
		
		/// <summary>
		/// Attach callback for TblSerialDetails, wired in the constructor.
		/// </summary>
		private void attach_TblSerialDetails(TblSerialDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblProduct = this;
		}
		
		/// <summary>
		/// Detach callback for TblSerialDetails; the serial detail's TblProduct becomes null.
		/// </summary>
		private void detach_TblSerialDetails(TblSerialDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblProduct = null;
		}
		
		/// <summary>
		/// Attach callback for TblInvoiceDetails; PropertyChanging fires first so the change is
		/// flagged before the child is linked.
		/// </summary>
		private void attach_TblInvoiceDetails(TblInvoiceDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblProduct = this;
		}
		
		/// <summary>
		/// Detach callback for TblInvoiceDetails; the invoice detail's TblProduct becomes null.
		/// </summary>
		private void detach_TblInvoiceDetails(TblInvoiceDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblProduct = null;
		}
		
		/// <summary>
		/// Attach callback for TblFestivalDetails.
		/// </summary>
		private void attach_TblFestivalDetails(TblFestivalDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblProduct = this;
		}
		
		/// <summary>
		/// Detach callback for TblFestivalDetails; the festival detail's TblProduct becomes null.
		/// </summary>
		private void detach_TblFestivalDetails(TblFestivalDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblProduct = null;
		}
		
		/// <summary>
		/// Attach callback for TblMoreSerials, the last of the six child sets.
		/// </summary>
		private void attach_TblMoreSerials(TblMoreSerial entity)
		{
			this.SendPropertyChanging();
			entity.TblProduct = this;
		}
		
		/// <summary>
		/// Detach callback for TblMoreSerials; the entry's TblProduct becomes null.
		/// </summary>
		private void detach_TblMoreSerials(TblMoreSerial entity)
		{
			this.SendPropertyChanging();
			entity.TblProduct = null;
		}
	}
}
