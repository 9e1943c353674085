namespace BellaVan
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System;

	public class sp_ProductRankingResult
	{
		
		private System.Nullable<long> _Rank;
		
		private long _ProductId;
		
		private long _ParentId;
		
		private string _productname;
		
		private System.Nullable<decimal> _TotalSales;
		
		private System.Nullable<decimal> _TotalReturn;
		
		private System.Nullable<decimal> _TotalSalesAfterReturn;
		
		public sp_ProductRankingResult()
		{
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Rank", DbType="BigInt")]
		public System.Nullable<long> Rank
		{
			get
			{
				return this._Rank;
			}
			set
			{
				if ((this._Rank != value))
				{
					this._Rank = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductId", DbType="BigInt NOT NULL")]
		public long ProductId
		{
			get
			{
				return this._ProductId;
			}
			set
			{
				if ((this._ProductId != value))
				{
					this._ProductId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentId", DbType="BigInt NOT NULL")]
		public long ParentId
		{
			get
			{
				return this._ParentId;
			}
			set
			{
				if ((this._ParentId != value))
				{
					this._ParentId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_productname", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string productname
		{
			get
			{
				return this._productname;
			}
			set
			{
				if ((this._productname != value))
				{
					this._productname = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalSales", DbType="Money")]
		public System.Nullable<decimal> TotalSales
		{
			get
			{
				return this._TotalSales;
			}
			set
			{
				if ((this._TotalSales != value))
				{
					this._TotalSales = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalReturn", DbType="Money")]
		public System.Nullable<decimal> TotalReturn
		{
			get
			{
				return this._TotalReturn;
			}
			set
			{
				if ((this._TotalReturn != value))
				{
					this._TotalReturn = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalSalesAfterReturn", DbType="Money")]
		public System.Nullable<decimal> TotalSalesAfterReturn
		{
			get
			{
				return this._TotalSalesAfterReturn;
			}
			set
			{
				if ((this._TotalSalesAfterReturn != value))
				{
					this._TotalSalesAfterReturn = value;
				}
			}
		}
	}
	
	public class sp_TotalProductResult
	{
		
		private System.Nullable<long> _ProductId;
		
		private System.Nullable<long> _ParentId;
		
		private string _productname;
		
		private System.Nullable<decimal> _TotalQuantitySales1;
		
		private System.Nullable<decimal> _TotalQuantitySales2;
		
		private System.Nullable<decimal> _TotalQuantitySales3;
		
		private System.Nullable<decimal> _TotalQuantityReturnOfSales1;
		
		private System.Nullable<decimal> _TotalQuantityReturnOfSales2;
		
		private System.Nullable<decimal> _TotalQuantityReturnOfSales3;
		
		private System.Nullable<decimal> _TotalQuantityBuy1;
		
		private System.Nullable<decimal> _TotalQuantityBuy2;
		
		private System.Nullable<decimal> _TotalQuantityBuy3;
		
		private System.Nullable<decimal> _TotalQuantityReturnOfBuy1;
		
		private System.Nullable<decimal> _TotalQuantityReturnOfBuy2;
		
		private System.Nullable<decimal> _TotalQuantityReturnOfBuy3;
		
		private System.Nullable<decimal> _TotalQuantityPreInvoice1;
		
		private System.Nullable<decimal> _TotalQuantityPreInvoice2;
		
		private System.Nullable<decimal> _TotalQuantityPreInvoice3;
		
		private System.Nullable<decimal> _ProductTotalCount;
		
		private System.Nullable<int> _RepositoryID;
		
		private string _RepositoryName;
		
		private System.Nullable<int> _RepositoryCod;
		
		private string _RepositoryTel;
		
		private System.Nullable<decimal> _LastBuyePrice;
		
		private System.Nullable<decimal> _LastSalesPrice;
		
		private System.Nullable<decimal> _TotalPriceBuye;
		
		private System.Nullable<decimal> _TotalPriceSeals;
		
		public sp_TotalProductResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductId", DbType="BigInt")]
		public System.Nullable<long> ProductId
		{
			get
			{
				return this._ProductId;
			}
			set
			{
				if ((this._ProductId != value))
				{
					this._ProductId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentId", DbType="BigInt")]
		public System.Nullable<long> ParentId
		{
			get
			{
				return this._ParentId;
			}
			set
			{
				if ((this._ParentId != value))
				{
					this._ParentId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_productname", DbType="NVarChar(150)")]
		public string productname
		{
			get
			{
				return this._productname;
			}
			set
			{
				if ((this._productname != value))
				{
					this._productname = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantitySales1", DbType="Money")]
		public System.Nullable<decimal> TotalQuantitySales1
		{
			get
			{
				return this._TotalQuantitySales1;
			}
			set
			{
				if ((this._TotalQuantitySales1 != value))
				{
					this._TotalQuantitySales1 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantitySales2", DbType="Money")]
		public System.Nullable<decimal> TotalQuantitySales2
		{
			get
			{
				return this._TotalQuantitySales2;
			}
			set
			{
				if ((this._TotalQuantitySales2 != value))
				{
					this._TotalQuantitySales2 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantitySales3", DbType="Money")]
		public System.Nullable<decimal> TotalQuantitySales3
		{
			get
			{
				return this._TotalQuantitySales3;
			}
			set
			{
				if ((this._TotalQuantitySales3 != value))
				{
					this._TotalQuantitySales3 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantityReturnOfSales1", DbType="Money")]
		public System.Nullable<decimal> TotalQuantityReturnOfSales1
		{
			get
			{
				return this._TotalQuantityReturnOfSales1;
			}
			set
			{
				if ((this._TotalQuantityReturnOfSales1 != value))
				{
					this._TotalQuantityReturnOfSales1 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantityReturnOfSales2", DbType="Money")]
		public System.Nullable<decimal> TotalQuantityReturnOfSales2
		{
			get
			{
				return this._TotalQuantityReturnOfSales2;
			}
			set
			{
				if ((this._TotalQuantityReturnOfSales2 != value))
				{
					this._TotalQuantityReturnOfSales2 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantityReturnOfSales3", DbType="Money")]
		public System.Nullable<decimal> TotalQuantityReturnOfSales3
		{
			get
			{
				return this._TotalQuantityReturnOfSales3;
			}
			set
			{
				if ((this._TotalQuantityReturnOfSales3 != value))
				{
					this._TotalQuantityReturnOfSales3 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantityBuy1", DbType="Money")]
		public System.Nullable<decimal> TotalQuantityBuy1
		{
			get
			{
				return this._TotalQuantityBuy1;
			}
			set
			{
				if ((this._TotalQuantityBuy1 != value))
				{
					this._TotalQuantityBuy1 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantityBuy2", DbType="Money")]
		public System.Nullable<decimal> TotalQuantityBuy2
		{
			get
			{
				return this._TotalQuantityBuy2;
			}
			set
			{
				if ((this._TotalQuantityBuy2 != value))
				{
					this._TotalQuantityBuy2 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantityBuy3", DbType="Money")]
		public System.Nullable<decimal> TotalQuantityBuy3
		{
			get
			{
				return this._TotalQuantityBuy3;
			}
			set
			{
				if ((this._TotalQuantityBuy3 != value))
				{
					this._TotalQuantityBuy3 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantityReturnOfBuy1", DbType="Money")]
		public System.Nullable<decimal> TotalQuantityReturnOfBuy1
		{
			get
			{
				return this._TotalQuantityReturnOfBuy1;
			}
			set
			{
				if ((this._TotalQuantityReturnOfBuy1 != value))
				{
					this._TotalQuantityReturnOfBuy1 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantityReturnOfBuy2", DbType="Money")]
		public System.Nullable<decimal> TotalQuantityReturnOfBuy2
		{
			get
			{
				return this._TotalQuantityReturnOfBuy2;
			}
			set
			{
				if ((this._TotalQuantityReturnOfBuy2 != value))
				{
					this._TotalQuantityReturnOfBuy2 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantityReturnOfBuy3", DbType="Money")]
		public System.Nullable<decimal> TotalQuantityReturnOfBuy3
		{
			get
			{
				return this._TotalQuantityReturnOfBuy3;
			}
			set
			{
				if ((this._TotalQuantityReturnOfBuy3 != value))
				{
					this._TotalQuantityReturnOfBuy3 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantityPreInvoice1", DbType="Money")]
		public System.Nullable<decimal> TotalQuantityPreInvoice1
		{
			get
			{
				return this._TotalQuantityPreInvoice1;
			}
			set
			{
				if ((this._TotalQuantityPreInvoice1 != value))
				{
					this._TotalQuantityPreInvoice1 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantityPreInvoice2", DbType="Money")]
		public System.Nullable<decimal> TotalQuantityPreInvoice2
		{
			get
			{
				return this._TotalQuantityPreInvoice2;
			}
			set
			{
				if ((this._TotalQuantityPreInvoice2 != value))
				{
					this._TotalQuantityPreInvoice2 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalQuantityPreInvoice3", DbType="Money")]
		public System.Nullable<decimal> TotalQuantityPreInvoice3
		{
			get
			{
				return this._TotalQuantityPreInvoice3;
			}
			set
			{
				if ((this._TotalQuantityPreInvoice3 != value))
				{
					this._TotalQuantityPreInvoice3 = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductTotalCount", DbType="Money")]
		public System.Nullable<decimal> ProductTotalCount
		{
			get
			{
				return this._ProductTotalCount;
			}
			set
			{
				if ((this._ProductTotalCount != value))
				{
					this._ProductTotalCount = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryID", DbType="Int")]
		public System.Nullable<int> RepositoryID
		{
			get
			{
				return this._RepositoryID;
			}
			set
			{
				if ((this._RepositoryID != value))
				{
					this._RepositoryID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryName", DbType="NVarChar(50)")]
		public string RepositoryName
		{
			get
			{
				return this._RepositoryName;
			}
			set
			{
				if ((this._RepositoryName != value))
				{
					this._RepositoryName = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryCod", DbType="Int")]
		public System.Nullable<int> RepositoryCod
		{
			get
			{
				return this._RepositoryCod;
			}
			set
			{
				if ((this._RepositoryCod != value))
				{
					this._RepositoryCod = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryTel", DbType="NVarChar(50)")]
		public string RepositoryTel
		{
			get
			{
				return this._RepositoryTel;
			}
			set
			{
				if ((this._RepositoryTel != value))
				{
					this._RepositoryTel = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastBuyePrice", DbType="Money")]
		public System.Nullable<decimal> LastBuyePrice
		{
			get
			{
				return this._LastBuyePrice;
			}
			set
			{
				if ((this._LastBuyePrice != value))
				{
					this._LastBuyePrice = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastSalesPrice", DbType="Money")]
		public System.Nullable<decimal> LastSalesPrice
		{
			get
			{
				return this._LastSalesPrice;
			}
			set
			{
				if ((this._LastSalesPrice != value))
				{
					this._LastSalesPrice = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalPriceBuye", DbType="Decimal(18,0)")]
		public System.Nullable<decimal> TotalPriceBuye
		{
			get
			{
				return this._TotalPriceBuye;
			}
			set
			{
				if ((this._TotalPriceBuye != value))
				{
					this._TotalPriceBuye = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalPriceSeals", DbType="Decimal(18,0)")]
		public System.Nullable<decimal> TotalPriceSeals
		{
			get
			{
				return this._TotalPriceSeals;
			}
			set
			{
				if ((this._TotalPriceSeals != value))
				{
					this._TotalPriceSeals = value;
				}
			}
		}
	}
	
	public class CustomerHierarchyListResult
	{
		
		private System.Nullable<long> _CustomerID;
		
		private System.Nullable<long> _AccID;
		
		private string _CustomerName;
		
		private System.Nullable<long> _CustomerParentID;
		
		private System.Nullable<long> _AccParentID;
		
		private string _Parents;
		
		private System.Nullable<long> _MainParent;
		
		private string _ParentName;
		
		public CustomerHierarchyListResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerID", DbType="BigInt")]
		public System.Nullable<long> CustomerID
		{
			get
			{
				return this._CustomerID;
			}
			set
			{
				if ((this._CustomerID != value))
				{
					this._CustomerID = value;
				}
			}
		}
		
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
					this._AccID = value;
				}
			}
		}
		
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
					this._CustomerName = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerParentID", DbType="BigInt")]
		public System.Nullable<long> CustomerParentID
		{
			get
			{
				return this._CustomerParentID;
			}
			set
			{
				if ((this._CustomerParentID != value))
				{
					this._CustomerParentID = value;
				}
			}
		}
		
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
					this._AccParentID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Parents", DbType="VarChar(MAX)")]
		public string Parents
		{
			get
			{
				return this._Parents;
			}
			set
			{
				if ((this._Parents != value))
				{
					this._Parents = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MainParent", DbType="BigInt")]
		public System.Nullable<long> MainParent
		{
			get
			{
				return this._MainParent;
			}
			set
			{
				if ((this._MainParent != value))
				{
					this._MainParent = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentName", DbType="NVarChar(150)")]
		public string ParentName
		{
			get
			{
				return this._ParentName;
			}
			set
			{
				if ((this._ParentName != value))
				{
					this._ParentName = value;
				}
			}
		}
	}
	
	public class AccHierarchyListResult
	{
		
		private System.Nullable<long> _CustomerID;
		
		private System.Nullable<long> _AccID;
		
		private string _CustomerName;
		
		private System.Nullable<long> _CustomerParentID;
		
		private System.Nullable<long> _AccParentID;
		
		private string _Parents;
		
		private System.Nullable<long> _MainParent;
		
		private string _ParentName;
		
		public AccHierarchyListResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerID", DbType="BigInt")]
		public System.Nullable<long> CustomerID
		{
			get
			{
				return this._CustomerID;
			}
			set
			{
				if ((this._CustomerID != value))
				{
					this._CustomerID = value;
				}
			}
		}
		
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
					this._AccID = value;
				}
			}
		}
		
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
					this._CustomerName = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerParentID", DbType="BigInt")]
		public System.Nullable<long> CustomerParentID
		{
			get
			{
				return this._CustomerParentID;
			}
			set
			{
				if ((this._CustomerParentID != value))
				{
					this._CustomerParentID = value;
				}
			}
		}
		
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
					this._AccParentID = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Parents", DbType="VarChar(MAX)")]
		public string Parents
		{
			get
			{
				return this._Parents;
			}
			set
			{
				if ((this._Parents != value))
				{
					this._Parents = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MainParent", DbType="BigInt")]
		public System.Nullable<long> MainParent
		{
			get
			{
				return this._MainParent;
			}
			set
			{
				if ((this._MainParent != value))
				{
					this._MainParent = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentName", DbType="NVarChar(150)")]
		public string ParentName
		{
			get
			{
				return this._ParentName;
			}
			set
			{
				if ((this._ParentName != value))
				{
					this._ParentName = value;
				}
			}
		}
	}
	
	public class CustomerTotalAmountResult
	{
		
		private long _customerId;
		
		private string _CustomerName;
		
		private string _CustomerMob;
		
		private string _CustomerTel;
		
		private string _CustomerAddress;
		
		private long _CustomerCod;
		
		private System.Nullable<decimal> _CustomerTotalAmount;
		
		private string _AccountType;
		
		private System.Nullable<System.DateTime> _LastInvoiceDate;
		
		private System.Nullable<System.DateTime> _LastPayAndReceiptDate;
		
		private string _CustomerPostalCod;
		
		private long _accid;
		
		private int _CustomerAccType;
		
		private byte _CustomerTypeCode;
		
		private System.Nullable<long> _CustomerJoinParentID;
		
		public CustomerTotalAmountResult()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_customerId", DbType="BigInt NOT NULL")]
		public long customerId
		{
			get
			{
				return this._customerId;
			}
			set
			{
				if ((this._customerId != value))
				{
					this._customerId = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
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
					this._CustomerName = value;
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
					this._CustomerMob = value;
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
					this._CustomerTel = value;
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
					this._CustomerAddress = value;
				}
			}
		}
		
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
					this._CustomerCod = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerTotalAmount", DbType="Money")]
		public System.Nullable<decimal> CustomerTotalAmount
		{
			get
			{
				return this._CustomerTotalAmount;
			}
			set
			{
				if ((this._CustomerTotalAmount != value))
				{
					this._CustomerTotalAmount = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountType", DbType="NVarChar(8)")]
		public string AccountType
		{
			get
			{
				return this._AccountType;
			}
			set
			{
				if ((this._AccountType != value))
				{
					this._AccountType = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastInvoiceDate", DbType="Date")]
		public System.Nullable<System.DateTime> LastInvoiceDate
		{
			get
			{
				return this._LastInvoiceDate;
			}
			set
			{
				if ((this._LastInvoiceDate != value))
				{
					this._LastInvoiceDate = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastPayAndReceiptDate", DbType="DateTime2")]
		public System.Nullable<System.DateTime> LastPayAndReceiptDate
		{
			get
			{
				return this._LastPayAndReceiptDate;
			}
			set
			{
				if ((this._LastPayAndReceiptDate != value))
				{
					this._LastPayAndReceiptDate = value;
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
					this._CustomerPostalCod = value;
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_accid", DbType="BigInt NOT NULL")]
		public long accid
		{
			get
			{
				return this._accid;
			}
			set
			{
				if ((this._accid != value))
				{
					this._accid = value;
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
					this._CustomerAccType = value;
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
					this._CustomerTypeCode = value;
				}
			}
		}
		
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
					this._CustomerJoinParentID = value;
				}
			}
		}
	}
}
#pragma warning restore 1591
