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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblAccountDetails")]
	public class TblAccountDetail : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _AccountDetailsID;
		
		private long _AccountID;
		
		private decimal _Debit;
		
		private decimal _Creditor;
		
		private long _CustomerID;

		private string _RowDescription;

		private int _DraftCostID;

		private int _BankId;

		private int _PayReceiptID;

		private long _CreditorID;

		private long _DebitID;

		private int _RowIndex;

		private int _CashID;

		private int _SalesManID;

		private EntitySet<TblCheck> _TblChecks;

		private EntityRef<TblBank> _TblBank;

		private EntityRef<TblCash> _TblCash;

		private EntityRef<TblCustomer> _TblCustomer;

		private EntityRef<TblCustomer> _TblCustomer1;

		private EntityRef<TblAccount> _TblAccount;

		public TblAccountDetail()
		{
			this._TblChecks = new EntitySet<TblCheck>(new Action<TblCheck>(this.attach_TblChecks), new Action<TblCheck>(this.detach_TblChecks));
			this._TblBank = default(EntityRef<TblBank>);
			this._TblCash = default(EntityRef<TblCash>);
			this._TblCustomer = default(EntityRef<TblCustomer>);
			this._TblCustomer1 = default(EntityRef<TblCustomer>);
			this._TblAccount = default(EntityRef<TblAccount>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountDetailsID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long AccountDetailsID
		{
			get
			{
				return this._AccountDetailsID;
			}
			set
			{
				if ((this._AccountDetailsID != value))
				{
					this.SendPropertyChanging();
					this._AccountDetailsID = value;
					this.SendPropertyChanged("AccountDetailsID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountID", DbType="BigInt NOT NULL")]
		public long AccountID
		{
			get
			{
				return this._AccountID;
			}
			set
			{
				if ((this._AccountID != value))
				{
					if (this._TblAccount.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._AccountID = value;
					this.SendPropertyChanged("AccountID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Debit", DbType="Money NOT NULL")]
		public decimal Debit
		{
			get
			{
				return this._Debit;
			}
			set
			{
				if ((this._Debit != value))
				{
					this.SendPropertyChanging();
					this._Debit = value;
					this.SendPropertyChanged("Debit");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Creditor", DbType="Money NOT NULL")]
		public decimal Creditor
		{
			get
			{
				return this._Creditor;
			}
			set
			{
				if ((this._Creditor != value))
				{
					this.SendPropertyChanging();
					this._Creditor = value;
					this.SendPropertyChanged("Creditor");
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
					this.SendPropertyChanging();
					this._CustomerID = value;
					this.SendPropertyChanged("CustomerID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RowDescription", DbType="NVarChar(MAX)")]
		public string RowDescription
		{
			get
			{
				return this._RowDescription;
			}
			set
			{
				if ((this._RowDescription != value))
				{
					this.SendPropertyChanging();
					this._RowDescription = value;
					this.SendPropertyChanged("RowDescription");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DraftCostID", DbType="Int NOT NULL")]
		public int DraftCostID
		{
			get
			{
				return this._DraftCostID;
			}
			set
			{
				if ((this._DraftCostID != value))
				{
					this.SendPropertyChanging();
					this._DraftCostID = value;
					this.SendPropertyChanged("DraftCostID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BankId", DbType="Int NOT NULL")]
		public int BankId
		{
			get
			{
				return this._BankId;
			}
			set
			{
				if ((this._BankId != value))
				{
					if (this._TblBank.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._BankId = value;
					this.SendPropertyChanged("BankId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PayReceiptID", DbType="Int NOT NULL")]
		public int PayReceiptID
		{
			get
			{
				return this._PayReceiptID;
			}
			set
			{
				if ((this._PayReceiptID != value))
				{
					this.SendPropertyChanging();
					this._PayReceiptID = value;
					this.SendPropertyChanged("PayReceiptID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreditorID", DbType="BigInt NOT NULL")]
		public long CreditorID
		{
			get
			{
				return this._CreditorID;
			}
			set
			{
				if ((this._CreditorID != value))
				{
					if (this._TblCustomer.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CreditorID = value;
					this.SendPropertyChanged("CreditorID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DebitID", DbType="BigInt NOT NULL")]
		public long DebitID
		{
			get
			{
				return this._DebitID;
			}
			set
			{
				if ((this._DebitID != value))
				{
					if (this._TblCustomer1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._DebitID = value;
					this.SendPropertyChanged("DebitID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RowIndex", DbType="Int NOT NULL")]
		public int RowIndex
		{
			get
			{
				return this._RowIndex;
			}
			set
			{
				if ((this._RowIndex != value))
				{
					this.SendPropertyChanging();
					this._RowIndex = value;
					this.SendPropertyChanged("RowIndex");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CashID", DbType="Int NOT NULL")]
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
					if (this._TblCash.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CashID = value;
					this.SendPropertyChanged("CashID");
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
					this.SendPropertyChanging();
					this._SalesManID = value;
					this.SendPropertyChanged("SalesManID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblAccountDetail_TblCheck", Storage="_TblChecks", ThisKey="AccountDetailsID", OtherKey="AccountDetailsID")]
		public EntitySet<TblCheck> TblChecks
		{
			get
			{
				return this._TblChecks;
			}
			set
			{
				this._TblChecks.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblBank_TblAccountDetail", Storage="_TblBank", ThisKey="BankId", OtherKey="BankId", IsForeignKey=true)]
		public TblBank TblBank
		{
			get
			{
				return this._TblBank.Entity;
			}
			set
			{
				TblBank previousValue = this._TblBank.Entity;
				if (((previousValue != value) 
							|| (this._TblBank.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblBank.Entity = null;
						previousValue.TblAccountDetails.Remove(this);
					}
					this._TblBank.Entity = value;
					if ((value != null))
					{
						value.TblAccountDetails.Add(this);
						this._BankId = value.BankId;
					}
					else
					{
						this._BankId = default(int);
					}
					this.SendPropertyChanged("TblBank");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCash_TblAccountDetail", Storage="_TblCash", ThisKey="CashID", OtherKey="CashID", IsForeignKey=true)]
		public TblCash TblCash
		{
			get
			{
				return this._TblCash.Entity;
			}
			set
			{
				TblCash previousValue = this._TblCash.Entity;
				if (((previousValue != value) 
							|| (this._TblCash.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblCash.Entity = null;
						previousValue.TblAccountDetails.Remove(this);
					}
					this._TblCash.Entity = value;
					if ((value != null))
					{
						value.TblAccountDetails.Add(this);
						this._CashID = value.CashID;
					}
					else
					{
						this._CashID = default(int);
					}
					this.SendPropertyChanged("TblCash");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblAccountDetail", Storage="_TblCustomer", ThisKey="CreditorID", OtherKey="CustomerID", IsForeignKey=true)]
		public TblCustomer TblCustomer
		{
			get
			{
				return this._TblCustomer.Entity;
			}
			set
			{
				TblCustomer previousValue = this._TblCustomer.Entity;
				if (((previousValue != value) 
							|| (this._TblCustomer.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblCustomer.Entity = null;
						previousValue.TblAccountDetails.Remove(this);
					}
					this._TblCustomer.Entity = value;
					if ((value != null))
					{
						value.TblAccountDetails.Add(this);
						this._CreditorID = value.CustomerID;
					}
					else
					{
						this._CreditorID = default(long);
					}
					this.SendPropertyChanged("TblCustomer");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblAccountDetail1", Storage="_TblCustomer1", ThisKey="DebitID", OtherKey="CustomerID", IsForeignKey=true)]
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
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblCustomer1.Entity = null;
						previousValue.TblAccountDetails1.Remove(this);
					}
					this._TblCustomer1.Entity = value;
					if ((value != null))
					{
						value.TblAccountDetails1.Add(this);
						this._DebitID = value.CustomerID;
					}
					else
					{
						this._DebitID = default(long);
					}
					this.SendPropertyChanged("TblCustomer1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblAccount_TblAccountDetail", Storage="_TblAccount", ThisKey="AccountID", OtherKey="AccountID", IsForeignKey=true)]
		public TblAccount TblAccount
		{
			get
			{
				return this._TblAccount.Entity;
			}
			set
			{
				TblAccount previousValue = this._TblAccount.Entity;
				if (((previousValue != value) 
							|| (this._TblAccount.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblAccount.Entity = null;
						previousValue.TblAccountDetails.Remove(this);
					}
					this._TblAccount.Entity = value;
					if ((value != null))
					{
						value.TblAccountDetails.Add(this);
						this._AccountID = value.AccountID;
					}
					else
					{
						this._AccountID = default(long);
					}
					this.SendPropertyChanged("TblAccount");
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

		private void attach_TblChecks(TblCheck entity)
		{
			this.SendPropertyChanging();
			entity.TblAccountDetail = this;
		}
		
		private void detach_TblChecks(TblCheck entity)
		{
			this.SendPropertyChanging();
			entity.TblAccountDetail = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblSalesManShare")]
	public class TblSalesManShare : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SalesManID;
		
		private long _ProductID;
		
		private long _SalesManShareID;
		
		private decimal _SharePercent;
		
		private decimal _ShareTotal;
		
		private byte _Recycle;
		
		private decimal _ProfitPercentOfRepresentation;
		
		private decimal _SharePercentOfProfit;
		
		private EntityRef<TblSalesMan> _TblSalesMan;
		
		private EntityRef<TblProduct> _TblProduct;
		
		public TblSalesManShare()
		{
			this._TblSalesMan = default(EntityRef<TblSalesMan>);
			this._TblProduct = default(EntityRef<TblProduct>);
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
					if (this._TblProduct.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ProductID = value;
					this.SendPropertyChanged("ProductID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesManShareID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long SalesManShareID
		{
			get
			{
				return this._SalesManShareID;
			}
			set
			{
				if ((this._SalesManShareID != value))
				{
					this.SendPropertyChanging();
					this._SalesManShareID = value;
					this.SendPropertyChanged("SalesManShareID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SharePercent", DbType="Money NOT NULL")]
		public decimal SharePercent
		{
			get
			{
				return this._SharePercent;
			}
			set
			{
				if ((this._SharePercent != value))
				{
					this.SendPropertyChanging();
					this._SharePercent = value;
					this.SendPropertyChanged("SharePercent");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ShareTotal", DbType="Money NOT NULL")]
		public decimal ShareTotal
		{
			get
			{
				return this._ShareTotal;
			}
			set
			{
				if ((this._ShareTotal != value))
				{
					this.SendPropertyChanging();
					this._ShareTotal = value;
					this.SendPropertyChanged("ShareTotal");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProfitPercentOfRepresentation", DbType="Money NOT NULL")]
		public decimal ProfitPercentOfRepresentation
		{
			get
			{
				return this._ProfitPercentOfRepresentation;
			}
			set
			{
				if ((this._ProfitPercentOfRepresentation != value))
				{
					this.SendPropertyChanging();
					this._ProfitPercentOfRepresentation = value;
					this.SendPropertyChanged("ProfitPercentOfRepresentation");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SharePercentOfProfit", DbType="Money NOT NULL")]
		public decimal SharePercentOfProfit
		{
			get
			{
				return this._SharePercentOfProfit;
			}
			set
			{
				if ((this._SharePercentOfProfit != value))
				{
					this.SendPropertyChanging();
					this._SharePercentOfProfit = value;
					this.SendPropertyChanged("SharePercentOfProfit");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblSalesMan_TblSalesManShare", Storage="_TblSalesMan", ThisKey="SalesManID", OtherKey="SalesManID", IsForeignKey=true)]
		public TblSalesMan TblSalesMan
		{
			get
			{
				return this._TblSalesMan.Entity;
			}
			set
			{
				TblSalesMan previousValue = this._TblSalesMan.Entity;
				if (((previousValue != value) 
							|| (this._TblSalesMan.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblSalesMan.Entity = null;
						previousValue.TblSalesManShares.Remove(this);
					}
					this._TblSalesMan.Entity = value;
					if ((value != null))
					{
						value.TblSalesManShares.Add(this);
						this._SalesManID = value.SalesManID;
					}
					else
					{
						this._SalesManID = default(int);
					}
					this.SendPropertyChanged("TblSalesMan");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProduct_TblSalesManShare", Storage="_TblProduct", ThisKey="ProductID", OtherKey="ProductID", IsForeignKey=true)]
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
						this._TblProduct.Entity = null;
						previousValue.TblSalesManShares.Remove(this);
					}
					this._TblProduct.Entity = value;
					if ((value != null))
					{
						value.TblSalesManShares.Add(this);
						this._ProductID = value.ProductID;
					}
					else
					{
						this._ProductID = default(long);
					}
					this.SendPropertyChanged("TblProduct");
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
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblAccRelation")]
	public class TblAccRelation : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _RelationID;
		
		private string _RelationName;
		
		public TblAccRelation()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RelationID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RelationName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string RelationName
		{
			get
			{
				return this._RelationName;
			}
			set
			{
				if ((this._RelationName != value))
				{
					this.SendPropertyChanging();
					this._RelationName = value;
					this.SendPropertyChanged("RelationName");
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
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblBank")]
	public class TblBank : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _BankId;
		
		private string _BankName;
		
		private int _AsanBankID;
		
		private byte _Recycle;
		
		private string _Branch;
		
		private string _Jari;
		
		private string _Address;
		
		private string _Tel;
		
		private System.Nullable<byte> _Type;
		
		private string _BankCod;
		
		private string _Description;
		
		private long _CustomerID;
		
		private System.Nullable<int> _AccID;

		private EntitySet<TblAccountDetail> _TblAccountDetails;

		private EntitySet<TblCheck> _TblChecks;

		private EntityRef<TblCustomer> _TblCustomer;

		public TblBank()
		{
			this._TblAccountDetails = new EntitySet<TblAccountDetail>(new Action<TblAccountDetail>(this.attach_TblAccountDetails), new Action<TblAccountDetail>(this.detach_TblAccountDetails));
			this._TblChecks = new EntitySet<TblCheck>(new Action<TblCheck>(this.attach_TblChecks), new Action<TblCheck>(this.detach_TblChecks));
			this._TblCustomer = default(EntityRef<TblCustomer>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BankId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int BankId
		{
			get
			{
				return this._BankId;
			}
			set
			{
				if ((this._BankId != value))
				{
					this.SendPropertyChanging();
					this._BankId = value;
					this.SendPropertyChanged("BankId");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BankName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string BankName
		{
			get
			{
				return this._BankName;
			}
			set
			{
				if ((this._BankName != value))
				{
					this.SendPropertyChanging();
					this._BankName = value;
					this.SendPropertyChanged("BankName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AsanBankID", DbType="Int NOT NULL")]
		public int AsanBankID
		{
			get
			{
				return this._AsanBankID;
			}
			set
			{
				if ((this._AsanBankID != value))
				{
					this.SendPropertyChanging();
					this._AsanBankID = value;
					this.SendPropertyChanged("AsanBankID");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Branch", DbType="NVarChar(50)")]
		public string Branch
		{
			get
			{
				return this._Branch;
			}
			set
			{
				if ((this._Branch != value))
				{
					this.SendPropertyChanging();
					this._Branch = value;
					this.SendPropertyChanged("Branch");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Jari", DbType="NVarChar(50)")]
		public string Jari
		{
			get
			{
				return this._Jari;
			}
			set
			{
				if ((this._Jari != value))
				{
					this.SendPropertyChanging();
					this._Jari = value;
					this.SendPropertyChanged("Jari");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="TinyInt")]
		public System.Nullable<byte> Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				if ((this._Type != value))
				{
					this.SendPropertyChanging();
					this._Type = value;
					this.SendPropertyChanged("Type");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BankCod", DbType="NVarChar(50)")]
		public string BankCod
		{
			get
			{
				return this._BankCod;
			}
			set
			{
				if ((this._BankCod != value))
				{
					this.SendPropertyChanging();
					this._BankCod = value;
					this.SendPropertyChanged("BankCod");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccID", DbType="Int")]
		public System.Nullable<int> AccID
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblBank_TblAccountDetail", Storage="_TblAccountDetails", ThisKey="BankId", OtherKey="BankId")]
		public EntitySet<TblAccountDetail> TblAccountDetails
		{
			get
			{
				return this._TblAccountDetails;
			}
			set
			{
				this._TblAccountDetails.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblBank_TblCheck", Storage="_TblChecks", ThisKey="BankId", OtherKey="BankId")]
		public EntitySet<TblCheck> TblChecks
		{
			get
			{
				return this._TblChecks;
			}
			set
			{
				this._TblChecks.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblBank", Storage="_TblCustomer", ThisKey="CustomerID", OtherKey="CustomerID", IsForeignKey=true)]
		public TblCustomer TblCustomer
		{
			get
			{
				return this._TblCustomer.Entity;
			}
			set
			{
				TblCustomer previousValue = this._TblCustomer.Entity;
				if (((previousValue != value) 
							|| (this._TblCustomer.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblCustomer.Entity = null;
						previousValue.TblBanks.Remove(this);
					}
					this._TblCustomer.Entity = value;
					if ((value != null))
					{
						value.TblBanks.Add(this);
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

		private void attach_TblAccountDetails(TblAccountDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblBank = this;
		}
		
		private void detach_TblAccountDetails(TblAccountDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblBank = null;
		}
		
		private void attach_TblChecks(TblCheck entity)
		{
			this.SendPropertyChanging();
			entity.TblBank = this;
		}
		
		private void detach_TblChecks(TblCheck entity)
		{
			this.SendPropertyChanging();
			entity.TblBank = null;
		}
	}
}
#pragma warning restore 1591
