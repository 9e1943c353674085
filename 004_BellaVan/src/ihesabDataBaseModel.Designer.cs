namespace BellaVan
{
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Data;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System;

    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblInstaller")]
	public class TblInstaller : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _InstallerID;
		
		private string _InstallerName;
		
		private string _Tel;
		
		private string _Mob;
		
		private string _Address;
		
		private int _InstallerCod;
		
		private System.Nullable<System.DateTime> _InstallerStartDate;
		
		private System.Nullable<System.DateTime> _InstallerEndDate;
		
		private bool _IsActive;
		
		private long _NationalCod;
		
		private string _Description;
		
		private int _StoreID;

		private EntitySet<TblInvoice> _TblInvoices;
		
		private EntityRef<TblStore> _TblStore;

		public TblInstaller()
		{
			this._TblInvoices = new EntitySet<TblInvoice>(new Action<TblInvoice>(this.attach_TblInvoices), new Action<TblInvoice>(this.detach_TblInvoices));
			this._TblStore = default(EntityRef<TblStore>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstallerID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int InstallerID
		{
			get
			{
				return this._InstallerID;
			}
			set
			{
				if ((this._InstallerID != value))
				{
					this.SendPropertyChanging();
					this._InstallerID = value;
					this.SendPropertyChanged("InstallerID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstallerName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string InstallerName
		{
			get
			{
				return this._InstallerName;
			}
			set
			{
				if ((this._InstallerName != value))
				{
					this.SendPropertyChanging();
					this._InstallerName = value;
					this.SendPropertyChanged("InstallerName");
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
					this.SendPropertyChanging();
					this._Address = value;
					this.SendPropertyChanged("Address");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstallerCod", DbType="Int NOT NULL")]
		public int InstallerCod
		{
			get
			{
				return this._InstallerCod;
			}
			set
			{
				if ((this._InstallerCod != value))
				{
					this.SendPropertyChanging();
					this._InstallerCod = value;
					this.SendPropertyChanged("InstallerCod");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstallerStartDate", DbType="Date")]
		public System.Nullable<System.DateTime> InstallerStartDate
		{
			get
			{
				return this._InstallerStartDate;
			}
			set
			{
				if ((this._InstallerStartDate != value))
				{
					this.SendPropertyChanging();
					this._InstallerStartDate = value;
					this.SendPropertyChanged("InstallerStartDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InstallerEndDate", DbType="Date")]
		public System.Nullable<System.DateTime> InstallerEndDate
		{
			get
			{
				return this._InstallerEndDate;
			}
			set
			{
				if ((this._InstallerEndDate != value))
				{
					this.SendPropertyChanging();
					this._InstallerEndDate = value;
					this.SendPropertyChanged("InstallerEndDate");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NationalCod", DbType="BigInt NOT NULL")]
		public long NationalCod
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblInstaller_TblInvoice", Storage="_TblInvoices", ThisKey="InstallerID", OtherKey="InstallerID")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblInstaller", Storage="_TblStore", ThisKey="StoreID", OtherKey="StoreID", IsForeignKey=true)]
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
						previousValue.TblInstallers.Remove(this);
					}
					this._TblStore.Entity = value;
					if ((value != null))
					{
						value.TblInstallers.Add(this);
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
		
		private void attach_TblInvoices(TblInvoice entity)
		{
			this.SendPropertyChanging();
			entity.TblInstaller = this;
		}
		
		private void detach_TblInvoices(TblInvoice entity)
		{
			this.SendPropertyChanging();
			entity.TblInstaller = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblSerialDetails")]
	public class TblSerialDetail : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _SerialDetailsID;
		
		private long _ProductID;
		
		private long _SerialMainID;
		
		private string _SerialNumber;
		
		private int _RepositoryID;
		
		private long _InvoiceDetailsID;
		
		private byte _SerialType;
		
		private short _UserID;
		
		private long _BoxID;
		
		private System.Nullable<int> _RowIndex;
		
		private EntityRef<TblSerialDetail> _TblSerialDetail2;
		
		private EntityRef<TblRepository> _TblRepository;
		
		private EntityRef<TblSerialDetail> _TblSerialDetail1;
		
		private EntityRef<TblProduct> _TblProduct;
		
		private EntityRef<TblSerialMain> _TblSerialMain;
		public TblSerialDetail()
		{
			this._TblSerialDetail2 = default(EntityRef<TblSerialDetail>);
			this._TblRepository = default(EntityRef<TblRepository>);
			this._TblSerialDetail1 = default(EntityRef<TblSerialDetail>);
			this._TblProduct = default(EntityRef<TblProduct>);
			this._TblSerialMain = default(EntityRef<TblSerialMain>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialDetailsID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long SerialDetailsID
		{
			get
			{
				return this._SerialDetailsID;
			}
			set
			{
				if ((this._SerialDetailsID != value))
				{
					if (this._TblSerialDetail1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._SerialDetailsID = value;
					this.SendPropertyChanged("SerialDetailsID");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialMainID", DbType="BigInt NOT NULL")]
		public long SerialMainID
		{
			get
			{
				return this._SerialMainID;
			}
			set
			{
				if ((this._SerialMainID != value))
				{
					if (this._TblSerialMain.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._SerialMainID = value;
					this.SendPropertyChanged("SerialMainID");
				}
			}
		}
		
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
					this.SendPropertyChanging();
					this._SerialNumber = value;
					this.SendPropertyChanged("SerialNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryID", DbType="Int NOT NULL")]
		public int RepositoryID
		{
			get
			{
				return this._RepositoryID;
			}
			set
			{
				if ((this._RepositoryID != value))
				{
					if (this._TblRepository.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._RepositoryID = value;
					this.SendPropertyChanged("RepositoryID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceDetailsID", DbType="BigInt NOT NULL")]
		public long InvoiceDetailsID
		{
			get
			{
				return this._InvoiceDetailsID;
			}
			set
			{
				if ((this._InvoiceDetailsID != value))
				{
					this.SendPropertyChanging();
					this._InvoiceDetailsID = value;
					this.SendPropertyChanged("InvoiceDetailsID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialType", DbType="TinyInt NOT NULL")]
		public byte SerialType
		{
			get
			{
				return this._SerialType;
			}
			set
			{
				if ((this._SerialType != value))
				{
					this.SendPropertyChanging();
					this._SerialType = value;
					this.SendPropertyChanged("SerialType");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BoxID", DbType="BigInt NOT NULL")]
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
					this.SendPropertyChanging();
					this._BoxID = value;
					this.SendPropertyChanged("BoxID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RowIndex", DbType="Int")]
		public System.Nullable<int> RowIndex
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblSerialDetail_TblSerialDetail", Storage="_TblSerialDetail2", ThisKey="SerialDetailsID", OtherKey="SerialDetailsID", IsUnique=true, IsForeignKey=false)]
		public TblSerialDetail TblSerialDetail2
		{
			get
			{
				return this._TblSerialDetail2.Entity;
			}
			set
			{
				TblSerialDetail previousValue = this._TblSerialDetail2.Entity;
				if (((previousValue != value) 
							|| (this._TblSerialDetail2.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblSerialDetail2.Entity = null;
						previousValue.TblSerialDetail1 = null;
					}
					this._TblSerialDetail2.Entity = value;
					if ((value != null))
					{
						value.TblSerialDetail1 = this;
					}
					this.SendPropertyChanged("TblSerialDetail2");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblRepository_TblSerialDetail", Storage="_TblRepository", ThisKey="RepositoryID", OtherKey="RepositoryID", IsForeignKey=true)]
		public TblRepository TblRepository
		{
			get
			{
				return this._TblRepository.Entity;
			}
			set
			{
				TblRepository previousValue = this._TblRepository.Entity;
				if (((previousValue != value) 
							|| (this._TblRepository.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblRepository.Entity = null;
						previousValue.TblSerialDetails.Remove(this);
					}
					this._TblRepository.Entity = value;
					if ((value != null))
					{
						value.TblSerialDetails.Add(this);
						this._RepositoryID = value.RepositoryID;
					}
					else
					{
						this._RepositoryID = default(int);
					}
					this.SendPropertyChanged("TblRepository");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblSerialDetail_TblSerialDetail", Storage="_TblSerialDetail1", ThisKey="SerialDetailsID", OtherKey="SerialDetailsID", IsForeignKey=true)]
		public TblSerialDetail TblSerialDetail1
		{
			get
			{
				return this._TblSerialDetail1.Entity;
			}
			set
			{
				TblSerialDetail previousValue = this._TblSerialDetail1.Entity;
				if (((previousValue != value) 
							|| (this._TblSerialDetail1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblSerialDetail1.Entity = null;
						previousValue.TblSerialDetail2 = null;
					}
					this._TblSerialDetail1.Entity = value;
					if ((value != null))
					{
						value.TblSerialDetail2 = this;
						this._SerialDetailsID = value.SerialDetailsID;
					}
					else
					{
						this._SerialDetailsID = default(long);
					}
					this.SendPropertyChanged("TblSerialDetail1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProduct_TblSerialDetail", Storage="_TblProduct", ThisKey="ProductID", OtherKey="ProductID", IsForeignKey=true)]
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
						previousValue.TblSerialDetails.Remove(this);
					}
					this._TblProduct.Entity = value;
					if ((value != null))
					{
						value.TblSerialDetails.Add(this);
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblSerialMain_TblSerialDetail", Storage="_TblSerialMain", ThisKey="SerialMainID", OtherKey="SerialMainID", IsForeignKey=true)]
		public TblSerialMain TblSerialMain
		{
			get
			{
				return this._TblSerialMain.Entity;
			}
			set
			{
				TblSerialMain previousValue = this._TblSerialMain.Entity;
				if (((previousValue != value) 
							|| (this._TblSerialMain.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblSerialMain.Entity = null;
						previousValue.TblSerialDetails.Remove(this);
					}
					this._TblSerialMain.Entity = value;
					if ((value != null))
					{
						value.TblSerialDetails.Add(this);
						this._SerialMainID = value.SerialMainID;
					}
					else
					{
						this._SerialMainID = default(long);
					}
					this.SendPropertyChanged("TblSerialMain");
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
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblMessage")]
	public class TblMessage : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _MessageID;
		
		private string _MessageName;

		public TblMessage()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int MessageID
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageName", DbType="NVarChar(250) NOT NULL", CanBeNull=false)]
		public string MessageName
		{
			get
			{
				return this._MessageName;
			}
			set
			{
				if ((this._MessageName != value))
				{
					this.SendPropertyChanging();
					this._MessageName = value;
					this.SendPropertyChanged("MessageName");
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
