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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblFileType")]
	public class TblFileType : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private byte _FileTypeID;
		
		private string _FileTypeName;

		public TblFileType()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FileTypeID", AutoSync=AutoSync.OnInsert, DbType="TinyInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public byte FileTypeID
		{
			get
			{
				return this._FileTypeID;
			}
			set
			{
				if ((this._FileTypeID != value))
				{
					this.SendPropertyChanging();
					this._FileTypeID = value;
					this.SendPropertyChanged("FileTypeID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FileTypeName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string FileTypeName
		{
			get
			{
				return this._FileTypeName;
			}
			set
			{
				if ((this._FileTypeName != value))
				{
					this.SendPropertyChanging();
					this._FileTypeName = value;
					this.SendPropertyChanged("FileTypeName");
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblSendInformationType")]
	public class TblSendInformationType : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private byte _SendInformationTypeID;
		
		private string _SendInformationTypeName;
		
		private System.Data.Linq.Binary _SendInformationImage;

		public TblSendInformationType()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendInformationTypeID", AutoSync=AutoSync.OnInsert, DbType="TinyInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public byte SendInformationTypeID
		{
			get
			{
				return this._SendInformationTypeID;
			}
			set
			{
				if ((this._SendInformationTypeID != value))
				{
					this.SendPropertyChanging();
					this._SendInformationTypeID = value;
					this.SendPropertyChanged("SendInformationTypeID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendInformationTypeName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string SendInformationTypeName
		{
			get
			{
				return this._SendInformationTypeName;
			}
			set
			{
				if ((this._SendInformationTypeName != value))
				{
					this.SendPropertyChanging();
					this._SendInformationTypeName = value;
					this.SendPropertyChanged("SendInformationTypeName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendInformationImage", DbType="Image", UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary SendInformationImage
		{
			get
			{
				return this._SendInformationImage;
			}
			set
			{
				if ((this._SendInformationImage != value))
				{
					this.SendPropertyChanging();
					this._SendInformationImage = value;
					this.SendPropertyChanged("SendInformationImage");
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblEmailSetting")]
	public class TblEmailSetting : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _EmailID;
		
		private byte _EmailType;
		
		private string _SmTP;
		
		private int _EmailPortNumber;
		
		private bool _IsSsl;
		
		private string _EmailUserName;
		
		private string _EmailPassword;
		
		private string _EmailDescription;
		
		private EntitySet<TblFactory> _TblFactories;

		public TblEmailSetting()
		{
			this._TblFactories = new EntitySet<TblFactory>(new Action<TblFactory>(this.attach_TblFactories), new Action<TblFactory>(this.detach_TblFactories));
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmailID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int EmailID
		{
			get
			{
				return this._EmailID;
			}
			set
			{
				if ((this._EmailID != value))
				{
					this.SendPropertyChanging();
					this._EmailID = value;
					this.SendPropertyChanged("EmailID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmailType", DbType="TinyInt NOT NULL")]
		public byte EmailType
		{
			get
			{
				return this._EmailType;
			}
			set
			{
				if ((this._EmailType != value))
				{
					this.SendPropertyChanging();
					this._EmailType = value;
					this.SendPropertyChanged("EmailType");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SmTP", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string SmTP
		{
			get
			{
				return this._SmTP;
			}
			set
			{
				if ((this._SmTP != value))
				{
					this.SendPropertyChanging();
					this._SmTP = value;
					this.SendPropertyChanged("SmTP");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmailPortNumber", DbType="Int NOT NULL")]
		public int EmailPortNumber
		{
			get
			{
				return this._EmailPortNumber;
			}
			set
			{
				if ((this._EmailPortNumber != value))
				{
					this.SendPropertyChanging();
					this._EmailPortNumber = value;
					this.SendPropertyChanged("EmailPortNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsSsl", DbType="Bit NOT NULL")]
		public bool IsSsl
		{
			get
			{
				return this._IsSsl;
			}
			set
			{
				if ((this._IsSsl != value))
				{
					this.SendPropertyChanging();
					this._IsSsl = value;
					this.SendPropertyChanged("IsSsl");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmailUserName", DbType="NVarChar(250) NOT NULL", CanBeNull=false)]
		public string EmailUserName
		{
			get
			{
				return this._EmailUserName;
			}
			set
			{
				if ((this._EmailUserName != value))
				{
					this.SendPropertyChanging();
					this._EmailUserName = value;
					this.SendPropertyChanged("EmailUserName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmailPassword", DbType="NVarChar(250) NOT NULL", CanBeNull=false)]
		public string EmailPassword
		{
			get
			{
				return this._EmailPassword;
			}
			set
			{
				if ((this._EmailPassword != value))
				{
					this.SendPropertyChanging();
					this._EmailPassword = value;
					this.SendPropertyChanged("EmailPassword");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmailDescription", DbType="NVarChar(350)")]
		public string EmailDescription
		{
			get
			{
				return this._EmailDescription;
			}
			set
			{
				if ((this._EmailDescription != value))
				{
					this.SendPropertyChanging();
					this._EmailDescription = value;
					this.SendPropertyChanged("EmailDescription");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblEmailSetting_TblFactory", Storage="_TblFactories", ThisKey="EmailID", OtherKey="SendEmailFromEmailID")]
		public EntitySet<TblFactory> TblFactories
		{
			get
			{
				return this._TblFactories;
			}
			set
			{
				this._TblFactories.Assign(value);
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
		
		private void attach_TblFactories(TblFactory entity)
		{
			this.SendPropertyChanging();
			entity.TblEmailSetting = this;
		}
		
		private void detach_TblFactories(TblFactory entity)
		{
			this.SendPropertyChanging();
			entity.TblEmailSetting = null;
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblSmsSetting")]
	public class TblSmsSetting : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _SmsID;
		
		private string _SMSNumber;
		
		private string _SmsUserName;
		
		private string _SmsPassword;
		
		private byte _SmsCenterType;

		public TblSmsSetting()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SmsID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int SmsID
		{
			get
			{
				return this._SmsID;
			}
			set
			{
				if ((this._SmsID != value))
				{
					this.SendPropertyChanging();
					this._SmsID = value;
					this.SendPropertyChanged("SmsID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SMSNumber", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string SMSNumber
		{
			get
			{
				return this._SMSNumber;
			}
			set
			{
				if ((this._SMSNumber != value))
				{
					this.SendPropertyChanging();
					this._SMSNumber = value;
					this.SendPropertyChanged("SMSNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SmsUserName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string SmsUserName
		{
			get
			{
				return this._SmsUserName;
			}
			set
			{
				if ((this._SmsUserName != value))
				{
					this.SendPropertyChanging();
					this._SmsUserName = value;
					this.SendPropertyChanged("SmsUserName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SmsPassword", DbType="NVarChar(250) NOT NULL", CanBeNull=false)]
		public string SmsPassword
		{
			get
			{
				return this._SmsPassword;
			}
			set
			{
				if ((this._SmsPassword != value))
				{
					this.SendPropertyChanging();
					this._SmsPassword = value;
					this.SendPropertyChanged("SmsPassword");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SmsCenterType", DbType="TinyInt NOT NULL")]
		public byte SmsCenterType
		{
			get
			{
				return this._SmsCenterType;
			}
			set
			{
				if ((this._SmsCenterType != value))
				{
					this.SendPropertyChanging();
					this._SmsCenterType = value;
					this.SendPropertyChanged("SmsCenterType");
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblSendInformationDetails")]
	public class TblSendInformationDetail : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _SendInformationDetailsID;
		
		private long _SendInformationID;
		
		private long _ProductID;
		
		private byte _SendByWebSiteStatus;
		
		private string _SerialNumber;
		
		private byte _ByEmailSendStatus;
		
		private byte _SendByFaxStatus;
		
		private byte _SendBySmsStatus;
		
		private byte _SendByTelStatus;
		
		private System.Nullable<System.DateTime> _DateTimeSendToWebSite;
		
		private System.Nullable<System.DateTime> _DateTimeSentToEmail;
		
		private System.Nullable<System.DateTime> _DateTimeSentToFax;
		
		private System.Nullable<System.DateTime> _DateTimeSentToSms;
		
		private System.Nullable<System.DateTime> _DateTimeSentToTel;
		
		private string _SendToWebSiteErrorDescription;
		
		private string _SendToEmailErrorDescription;
		
		private string _SendToFaxErrorDescription1;
		
		private string _SendToSmsErrorDescription1;
		
		private string _SendToTellErrorDescription1;
		
		private EntityRef<TblSendInformationMain> _TblSendInformationMain;
		
		private EntityRef<TblProduct> _TblProduct;

		public TblSendInformationDetail()
		{
			this._TblSendInformationMain = default(EntityRef<TblSendInformationMain>);
			this._TblProduct = default(EntityRef<TblProduct>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendInformationDetailsID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long SendInformationDetailsID
		{
			get
			{
				return this._SendInformationDetailsID;
			}
			set
			{
				if ((this._SendInformationDetailsID != value))
				{
					this.SendPropertyChanging();
					this._SendInformationDetailsID = value;
					this.SendPropertyChanged("SendInformationDetailsID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendInformationID", DbType="BigInt NOT NULL")]
		public long SendInformationID
		{
			get
			{
				return this._SendInformationID;
			}
			set
			{
				if ((this._SendInformationID != value))
				{
					if (this._TblSendInformationMain.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._SendInformationID = value;
					this.SendPropertyChanged("SendInformationID");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendByWebSiteStatus", DbType="TinyInt NOT NULL")]
		public byte SendByWebSiteStatus
		{
			get
			{
				return this._SendByWebSiteStatus;
			}
			set
			{
				if ((this._SendByWebSiteStatus != value))
				{
					this.SendPropertyChanging();
					this._SendByWebSiteStatus = value;
					this.SendPropertyChanged("SendByWebSiteStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialNumber", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ByEmailSendStatus", DbType="TinyInt NOT NULL")]
		public byte ByEmailSendStatus
		{
			get
			{
				return this._ByEmailSendStatus;
			}
			set
			{
				if ((this._ByEmailSendStatus != value))
				{
					this.SendPropertyChanging();
					this._ByEmailSendStatus = value;
					this.SendPropertyChanged("ByEmailSendStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendByFaxStatus", DbType="TinyInt NOT NULL")]
		public byte SendByFaxStatus
		{
			get
			{
				return this._SendByFaxStatus;
			}
			set
			{
				if ((this._SendByFaxStatus != value))
				{
					this.SendPropertyChanging();
					this._SendByFaxStatus = value;
					this.SendPropertyChanged("SendByFaxStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendBySmsStatus", DbType="TinyInt NOT NULL")]
		public byte SendBySmsStatus
		{
			get
			{
				return this._SendBySmsStatus;
			}
			set
			{
				if ((this._SendBySmsStatus != value))
				{
					this.SendPropertyChanging();
					this._SendBySmsStatus = value;
					this.SendPropertyChanged("SendBySmsStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendByTelStatus", DbType="TinyInt NOT NULL")]
		public byte SendByTelStatus
		{
			get
			{
				return this._SendByTelStatus;
			}
			set
			{
				if ((this._SendByTelStatus != value))
				{
					this.SendPropertyChanging();
					this._SendByTelStatus = value;
					this.SendPropertyChanged("SendByTelStatus");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTimeSendToWebSite", DbType="DateTime")]
		public System.Nullable<System.DateTime> DateTimeSendToWebSite
		{
			get
			{
				return this._DateTimeSendToWebSite;
			}
			set
			{
				if ((this._DateTimeSendToWebSite != value))
				{
					this.SendPropertyChanging();
					this._DateTimeSendToWebSite = value;
					this.SendPropertyChanged("DateTimeSendToWebSite");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTimeSentToEmail", DbType="DateTime")]
		public System.Nullable<System.DateTime> DateTimeSentToEmail
		{
			get
			{
				return this._DateTimeSentToEmail;
			}
			set
			{
				if ((this._DateTimeSentToEmail != value))
				{
					this.SendPropertyChanging();
					this._DateTimeSentToEmail = value;
					this.SendPropertyChanged("DateTimeSentToEmail");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTimeSentToFax", DbType="DateTime")]
		public System.Nullable<System.DateTime> DateTimeSentToFax
		{
			get
			{
				return this._DateTimeSentToFax;
			}
			set
			{
				if ((this._DateTimeSentToFax != value))
				{
					this.SendPropertyChanging();
					this._DateTimeSentToFax = value;
					this.SendPropertyChanged("DateTimeSentToFax");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTimeSentToSms", DbType="DateTime")]
		public System.Nullable<System.DateTime> DateTimeSentToSms
		{
			get
			{
				return this._DateTimeSentToSms;
			}
			set
			{
				if ((this._DateTimeSentToSms != value))
				{
					this.SendPropertyChanging();
					this._DateTimeSentToSms = value;
					this.SendPropertyChanged("DateTimeSentToSms");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateTimeSentToTel", DbType="DateTime")]
		public System.Nullable<System.DateTime> DateTimeSentToTel
		{
			get
			{
				return this._DateTimeSentToTel;
			}
			set
			{
				if ((this._DateTimeSentToTel != value))
				{
					this.SendPropertyChanging();
					this._DateTimeSentToTel = value;
					this.SendPropertyChanged("DateTimeSentToTel");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendToWebSiteErrorDescription", DbType="NVarChar(MAX)")]
		public string SendToWebSiteErrorDescription
		{
			get
			{
				return this._SendToWebSiteErrorDescription;
			}
			set
			{
				if ((this._SendToWebSiteErrorDescription != value))
				{
					this.SendPropertyChanging();
					this._SendToWebSiteErrorDescription = value;
					this.SendPropertyChanged("SendToWebSiteErrorDescription");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendToEmailErrorDescription", DbType="NVarChar(MAX)")]
		public string SendToEmailErrorDescription
		{
			get
			{
				return this._SendToEmailErrorDescription;
			}
			set
			{
				if ((this._SendToEmailErrorDescription != value))
				{
					this.SendPropertyChanging();
					this._SendToEmailErrorDescription = value;
					this.SendPropertyChanged("SendToEmailErrorDescription");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendToFaxErrorDescription1", DbType="NVarChar(MAX)")]
		public string SendToFaxErrorDescription1
		{
			get
			{
				return this._SendToFaxErrorDescription1;
			}
			set
			{
				if ((this._SendToFaxErrorDescription1 != value))
				{
					this.SendPropertyChanging();
					this._SendToFaxErrorDescription1 = value;
					this.SendPropertyChanged("SendToFaxErrorDescription1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendToSmsErrorDescription1", DbType="NVarChar(MAX)")]
		public string SendToSmsErrorDescription1
		{
			get
			{
				return this._SendToSmsErrorDescription1;
			}
			set
			{
				if ((this._SendToSmsErrorDescription1 != value))
				{
					this.SendPropertyChanging();
					this._SendToSmsErrorDescription1 = value;
					this.SendPropertyChanged("SendToSmsErrorDescription1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendToTellErrorDescription1", DbType="NVarChar(MAX)")]
		public string SendToTellErrorDescription1
		{
			get
			{
				return this._SendToTellErrorDescription1;
			}
			set
			{
				if ((this._SendToTellErrorDescription1 != value))
				{
					this.SendPropertyChanging();
					this._SendToTellErrorDescription1 = value;
					this.SendPropertyChanged("SendToTellErrorDescription1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblSendInformationMain_TblSendInformationDetail", Storage="_TblSendInformationMain", ThisKey="SendInformationID", OtherKey="SendInformationID", IsForeignKey=true)]
		public TblSendInformationMain TblSendInformationMain
		{
			get
			{
				return this._TblSendInformationMain.Entity;
			}
			set
			{
				TblSendInformationMain previousValue = this._TblSendInformationMain.Entity;
				if (((previousValue != value) 
							|| (this._TblSendInformationMain.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblSendInformationMain.Entity = null;
						previousValue.TblSendInformationDetails.Remove(this);
					}
					this._TblSendInformationMain.Entity = value;
					if ((value != null))
					{
						value.TblSendInformationDetails.Add(this);
						this._SendInformationID = value.SendInformationID;
					}
					else
					{
						this._SendInformationID = default(long);
					}
					this.SendPropertyChanged("TblSendInformationMain");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProduct_TblSendInformationDetail", Storage="_TblProduct", ThisKey="ProductID", OtherKey="ProductID", IsForeignKey=true)]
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
						previousValue.TblSendInformationDetails.Remove(this);
					}
					this._TblProduct.Entity = value;
					if ((value != null))
					{
						value.TblSendInformationDetails.Add(this);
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblImportance")]
	public class TblImportance : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ImportanceID;
		
		private string _importanceName;
		
		private byte _ImportanceGrade;

		public TblImportance()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ImportanceID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ImportanceID
		{
			get
			{
				return this._ImportanceID;
			}
			set
			{
				if ((this._ImportanceID != value))
				{
					this.SendPropertyChanging();
					this._ImportanceID = value;
					this.SendPropertyChanged("ImportanceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_importanceName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string importanceName
		{
			get
			{
				return this._importanceName;
			}
			set
			{
				if ((this._importanceName != value))
				{
					this.SendPropertyChanging();
					this._importanceName = value;
					this.SendPropertyChanged("importanceName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ImportanceGrade", DbType="TinyInt NOT NULL")]
		public byte ImportanceGrade
		{
			get
			{
				return this._ImportanceGrade;
			}
			set
			{
				if ((this._ImportanceGrade != value))
				{
					this.SendPropertyChanging();
					this._ImportanceGrade = value;
					this.SendPropertyChanged("ImportanceGrade");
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
