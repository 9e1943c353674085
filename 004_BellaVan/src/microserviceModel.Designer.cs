namespace BellaVan {
	using System;
	using System.ComponentModel;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblCheck")]
	public class TblCheck : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _AccountDetailsID;
		
		private long _CheckID;
		
		private byte _CheckType;
		
		private long _CheckNumber;
		
		private string _Jari;
		
		private int _BankId;
		
		private long _Amount;
		
		private System.Nullable<int> _BranchCode;
		
		private string _BranchName;
		
		private System.DateTime _CheckDate;
		
		private long _ParentID;
		
		private int _RefrenceID;
		
		private string _Description;
		
		private long _ClientCheckID;
		
		private EntityRef<TblCheckStatus> _TblCheckStatus;
		
		private EntityRef<TblAccountDetail> _TblAccountDetail;
		
		private EntityRef<TblBank> _TblBank;
		
		private EntityRef<TblChekRefrence> _TblChekRefrence;

		public TblCheck()
		{
			this._TblCheckStatus = default(EntityRef<TblCheckStatus>);
			this._TblAccountDetail = default(EntityRef<TblAccountDetail>);
			this._TblBank = default(EntityRef<TblBank>);
			this._TblChekRefrence = default(EntityRef<TblChekRefrence>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountDetailsID", DbType="BigInt NOT NULL")]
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
					if (this._TblAccountDetail.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._AccountDetailsID = value;
					this.SendPropertyChanged("AccountDetailsID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CheckID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long CheckID
		{
			get
			{
				return this._CheckID;
			}
			set
			{
				if ((this._CheckID != value))
				{
					this.SendPropertyChanging();
					this._CheckID = value;
					this.SendPropertyChanged("CheckID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CheckType", DbType="TinyInt NOT NULL")]
		public byte CheckType
		{
			get
			{
				return this._CheckType;
			}
			set
			{
				if ((this._CheckType != value))
				{
					this.SendPropertyChanging();
					this._CheckType = value;
					this.SendPropertyChanged("CheckType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CheckNumber", DbType="BigInt NOT NULL")]
		public long CheckNumber
		{
			get
			{
				return this._CheckNumber;
			}
			set
			{
				if ((this._CheckNumber != value))
				{
					this.SendPropertyChanging();
					this._CheckNumber = value;
					this.SendPropertyChanged("CheckNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Jari", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Amount", DbType="BigInt NOT NULL")]
		public long Amount
		{
			get
			{
				return this._Amount;
			}
			set
			{
				if ((this._Amount != value))
				{
					this.SendPropertyChanging();
					this._Amount = value;
					this.SendPropertyChanged("Amount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BranchCode", DbType="Int")]
		public System.Nullable<int> BranchCode
		{
			get
			{
				return this._BranchCode;
			}
			set
			{
				if ((this._BranchCode != value))
				{
					this.SendPropertyChanging();
					this._BranchCode = value;
					this.SendPropertyChanged("BranchCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BranchName", DbType="NVarChar(50)")]
		public string BranchName
		{
			get
			{
				return this._BranchName;
			}
			set
			{
				if ((this._BranchName != value))
				{
					this.SendPropertyChanging();
					this._BranchName = value;
					this.SendPropertyChanged("BranchName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CheckDate", DbType="Date NOT NULL")]
		public System.DateTime CheckDate
		{
			get
			{
				return this._CheckDate;
			}
			set
			{
				if ((this._CheckDate != value))
				{
					this.SendPropertyChanging();
					this._CheckDate = value;
					this.SendPropertyChanged("CheckDate");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RefrenceID", DbType="Int NOT NULL")]
		public int RefrenceID
		{
			get
			{
				return this._RefrenceID;
			}
			set
			{
				if ((this._RefrenceID != value))
				{
					if (this._TblChekRefrence.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._RefrenceID = value;
					this.SendPropertyChanged("RefrenceID");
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
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientCheckID", DbType="BigInt NOT NULL")]
		public long ClientCheckID
		{
			get
			{
				return this._ClientCheckID;
			}
			set
			{
				if ((this._ClientCheckID != value))
				{
					this.SendPropertyChanging();
					this._ClientCheckID = value;
					this.SendPropertyChanged("ClientCheckID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCheck_TblCheckStatus", Storage="_TblCheckStatus", ThisKey="CheckID", OtherKey="CheckID", IsUnique=true, IsForeignKey=false)]
		public TblCheckStatus TblCheckStatus
		{
			get
			{
				return this._TblCheckStatus.Entity;
			}
			set
			{
				TblCheckStatus previousValue = this._TblCheckStatus.Entity;
				if (((previousValue != value) 
							|| (this._TblCheckStatus.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblCheckStatus.Entity = null;
						previousValue.TblCheck = null;
					}
					this._TblCheckStatus.Entity = value;
					if ((value != null))
					{
						value.TblCheck = this;
					}
					this.SendPropertyChanged("TblCheckStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblAccountDetail_TblCheck", Storage="_TblAccountDetail", ThisKey="AccountDetailsID", OtherKey="AccountDetailsID", IsForeignKey=true)]
		public TblAccountDetail TblAccountDetail
		{
			get
			{
				return this._TblAccountDetail.Entity;
			}
			set
			{
				TblAccountDetail previousValue = this._TblAccountDetail.Entity;
				if (((previousValue != value) 
							|| (this._TblAccountDetail.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblAccountDetail.Entity = null;
						previousValue.TblChecks.Remove(this);
					}
					this._TblAccountDetail.Entity = value;
					if ((value != null))
					{
						value.TblChecks.Add(this);
						this._AccountDetailsID = value.AccountDetailsID;
					}
					else
					{
						this._AccountDetailsID = default(long);
					}
					this.SendPropertyChanged("TblAccountDetail");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblBank_TblCheck", Storage="_TblBank", ThisKey="BankId", OtherKey="BankId", IsForeignKey=true)]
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
						previousValue.TblChecks.Remove(this);
					}
					this._TblBank.Entity = value;
					if ((value != null))
					{
						value.TblChecks.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblChekRefrence_TblCheck", Storage="_TblChekRefrence", ThisKey="RefrenceID", OtherKey="RefrenceID", IsForeignKey=true)]
		public TblChekRefrence TblChekRefrence
		{
			get
			{
				return this._TblChekRefrence.Entity;
			}
			set
			{
				TblChekRefrence previousValue = this._TblChekRefrence.Entity;
				if (((previousValue != value) 
							|| (this._TblChekRefrence.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblChekRefrence.Entity = null;
						previousValue.TblChecks.Remove(this);
					}
					this._TblChekRefrence.Entity = value;
					if ((value != null))
					{
						value.TblChecks.Add(this);
						this._RefrenceID = value.RefrenceID;
					}
					else
					{
						this._RefrenceID = default(int);
					}
					this.SendPropertyChanged("TblChekRefrence");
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
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblAccount")]
	public class TblAccount : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _AccountID;
		
		private System.DateTime _AccountDate;
		
		private long _MainDocumentID;
		
		private long _DocumentNumber;
		
		private byte _Recycle;
		
		private short _UserID;
		
		private System.DateTime _AccountDateTimeRegister;
		
		private string _Description;
		
		private long _CustomerID;
		
		private byte _AccountType;
		
		private System.Nullable<long> _DraftID;
		
		private long _BillNumber;
		
		private byte _Automatic;
		
		private int _StoreID;
		
		private long _ClientAccountID;
		
		private long _ServerAccountID;
		
		private EntitySet<TblAccountDetail> _TblAccountDetails;
		
		private EntityRef<TblCustomer> _TblCustomer;
		
		private EntityRef<TblStore> _TblStore;

		public TblAccount()
		{
			this._TblAccountDetails = new EntitySet<TblAccountDetail>(new Action<TblAccountDetail>(this.attach_TblAccountDetails), new Action<TblAccountDetail>(this.detach_TblAccountDetails));
			this._TblCustomer = default(EntityRef<TblCustomer>);
			this._TblStore = default(EntityRef<TblStore>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
					this.SendPropertyChanging();
					this._AccountID = value;
					this.SendPropertyChanged("AccountID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountDate", DbType="DateTime2 NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime AccountDate
		{
			get
			{
				return this._AccountDate;
			}
			set
			{
				if ((this._AccountDate != value))
				{
					this.SendPropertyChanging();
					this._AccountDate = value;
					this.SendPropertyChanged("AccountDate");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountDateTimeRegister", DbType="DateTime2 NOT NULL", UpdateCheck=UpdateCheck.Never)]
		public System.DateTime AccountDateTimeRegister
		{
			get
			{
				return this._AccountDateTimeRegister;
			}
			set
			{
				if ((this._AccountDateTimeRegister != value))
				{
					this.SendPropertyChanging();
					this._AccountDateTimeRegister = value;
					this.SendPropertyChanged("AccountDateTimeRegister");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountType", DbType="TinyInt NOT NULL")]
		public byte AccountType
		{
			get
			{
				return this._AccountType;
			}
			set
			{
				if ((this._AccountType != value))
				{
					this.SendPropertyChanging();
					this._AccountType = value;
					this.SendPropertyChanged("AccountType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DraftID", DbType="BigInt")]
		public System.Nullable<long> DraftID
		{
			get
			{
				return this._DraftID;
			}
			set
			{
				if ((this._DraftID != value))
				{
					this.SendPropertyChanging();
					this._DraftID = value;
					this.SendPropertyChanged("DraftID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillNumber", DbType="BigInt NOT NULL")]
		public long BillNumber
		{
			get
			{
				return this._BillNumber;
			}
			set
			{
				if ((this._BillNumber != value))
				{
					this.SendPropertyChanging();
					this._BillNumber = value;
					this.SendPropertyChanged("BillNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Automatic", DbType="TinyInt NOT NULL")]
		public byte Automatic
		{
			get
			{
				return this._Automatic;
			}
			set
			{
				if ((this._Automatic != value))
				{
					this.SendPropertyChanging();
					this._Automatic = value;
					this.SendPropertyChanged("Automatic");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ClientAccountID", DbType="BigInt NOT NULL")]
		public long ClientAccountID
		{
			get
			{
				return this._ClientAccountID;
			}
			set
			{
				if ((this._ClientAccountID != value))
				{
					this.SendPropertyChanging();
					this._ClientAccountID = value;
					this.SendPropertyChanged("ClientAccountID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerAccountID", DbType="BigInt NOT NULL")]
		public long ServerAccountID
		{
			get
			{
				return this._ServerAccountID;
			}
			set
			{
				if ((this._ServerAccountID != value))
				{
					this.SendPropertyChanging();
					this._ServerAccountID = value;
					this.SendPropertyChanged("ServerAccountID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblAccount_TblAccountDetail", Storage="_TblAccountDetails", ThisKey="AccountID", OtherKey="AccountID")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblAccount", Storage="_TblCustomer", ThisKey="CustomerID", OtherKey="CustomerID", IsForeignKey=true)]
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
						previousValue.TblAccounts.Remove(this);
					}
					this._TblCustomer.Entity = value;
					if ((value != null))
					{
						value.TblAccounts.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblAccount", Storage="_TblStore", ThisKey="StoreID", OtherKey="StoreID", IsForeignKey=true)]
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
						previousValue.TblAccounts.Remove(this);
					}
					this._TblStore.Entity = value;
					if ((value != null))
					{
						value.TblAccounts.Add(this);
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
			entity.TblAccount = this;
		}
		
		private void detach_TblAccountDetails(TblAccountDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblAccount = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblRecycle")]
	public class TblRecycle : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _RecycleID;
		
		private int _RefrenceID;
		
		private System.DateTime _RecycleDateTime;
		
		private short _UserID;
		
		private byte _RecycleType;
		
		private long _DocumetMainIDBeforeEdit;
		
		private long _DocumetMainIDAfterEdit;
		
		private string _ComputerName;
		
		private long _ServerRecycleID;

		public TblRecycle()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecycleID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long RecycleID
		{
			get
			{
				return this._RecycleID;
			}
			set
			{
				if ((this._RecycleID != value))
				{
					this.SendPropertyChanging();
					this._RecycleID = value;
					this.SendPropertyChanged("RecycleID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RefrenceID", DbType="Int NOT NULL")]
		public int RefrenceID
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecycleDateTime", DbType="DateTime NOT NULL")]
		public System.DateTime RecycleDateTime
		{
			get
			{
				return this._RecycleDateTime;
			}
			set
			{
				if ((this._RecycleDateTime != value))
				{
					this.SendPropertyChanging();
					this._RecycleDateTime = value;
					this.SendPropertyChanged("RecycleDateTime");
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
					this.SendPropertyChanging();
					this._UserID = value;
					this.SendPropertyChanged("UserID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RecycleType", DbType="TinyInt NOT NULL")]
		public byte RecycleType
		{
			get
			{
				return this._RecycleType;
			}
			set
			{
				if ((this._RecycleType != value))
				{
					this.SendPropertyChanging();
					this._RecycleType = value;
					this.SendPropertyChanged("RecycleType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocumetMainIDBeforeEdit", DbType="BigInt NOT NULL")]
		public long DocumetMainIDBeforeEdit
		{
			get
			{
				return this._DocumetMainIDBeforeEdit;
			}
			set
			{
				if ((this._DocumetMainIDBeforeEdit != value))
				{
					this.SendPropertyChanging();
					this._DocumetMainIDBeforeEdit = value;
					this.SendPropertyChanged("DocumetMainIDBeforeEdit");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocumetMainIDAfterEdit", DbType="BigInt NOT NULL")]
		public long DocumetMainIDAfterEdit
		{
			get
			{
				return this._DocumetMainIDAfterEdit;
			}
			set
			{
				if ((this._DocumetMainIDAfterEdit != value))
				{
					this.SendPropertyChanging();
					this._DocumetMainIDAfterEdit = value;
					this.SendPropertyChanged("DocumetMainIDAfterEdit");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ComputerName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string ComputerName
		{
			get
			{
				return this._ComputerName;
			}
			set
			{
				if ((this._ComputerName != value))
				{
					this.SendPropertyChanging();
					this._ComputerName = value;
					this.SendPropertyChanged("ComputerName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServerRecycleID", DbType="BigInt NOT NULL")]
		public long ServerRecycleID
		{
			get
			{
				return this._ServerRecycleID;
			}
			set
			{
				if ((this._ServerRecycleID != value))
				{
					this.SendPropertyChanging();
					this._ServerRecycleID = value;
					this.SendPropertyChanged("ServerRecycleID");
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
}
#pragma warning restore 1591
