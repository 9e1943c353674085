/*
 * Maps three SQL Server tables to LINQ to SQL entity classes: a send-information header, a
 * factory, and a repository. The classes are linked by associations. Every column setter does
 * nothing when the new value equals the current one. Otherwise it raises PropertyChanging before
 * writing the field and PropertyChanged after, which lets a DataContext track edits. One-to-many
 * links are EntitySets whose attach and detach callbacks set the child's back-reference.
 * Many-to-one links are EntityRefs whose setters keep both sides and the raw key column
 * consistent. Once such a reference is loaded or assigned, the raw key setter throws, so a key can
 * then only change through the reference property.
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
	/// One row per send-information header, tied to a single factory through FactoryID and owning
	/// the detail rows whose SendInformationID matches its own.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblSendInformationMain")]
	public class TblSendInformationMain : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared args object with an empty property name. SendPropertyChanging always
		/// passes this same instance, so PropertyChanging listeners learn only that something on
		/// the entity is about to change, not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _SendInformationID;
		
		private System.DateTime _SendInformationDate;
		
		private int _FactoryID;
		
		private string _UserDescription;

		private string _SystemDescription;
		
		/// <summary>
		/// The five SendInformationBy fields map to TinyInt NOT NULL columns, so each holds 0 to
		/// 255 and can never be null; the code itself places no further limit on them.
		/// </summary>
		private byte _SendInformationByFax;
		
		private byte _SendInformationByEmail;
		
		private byte _SendInformationBySms;
		
		private byte _SendInformationByTel;
		
		private byte _SendInformationByWebSite;
		
		private string _FilePath1;
		
		private string _FilePath2;
		
		private string _FilePath3;
		
		private string _FilePath4;
		
		private string _FilePath5;
		
		private string _MessageHeader;

		/// <summary>
		/// The detail rows belonging to this header; the constructor builds the set with callbacks
		/// so that adding or removing a detail also updates that detail's link back to this header.
		/// </summary>
		private EntitySet<TblSendInformationDetail> _TblSendInformationDetails;
		
		/// <summary>
		/// The parent factory reference. A default EntityRef reports no loaded or assigned value
		/// until the TblFactory setter runs or the context loads it, and the FactoryID setter
		/// depends on that state.
		/// </summary>
		private EntityRef<TblFactory> _TblFactory;
		
		public TblSendInformationMain()
		{
			// EntitySet invokes the first delegate when an item is added and the second when one
			// is removed; these delegates are what keep the detail side of the link in step with
			// this collection.
			this._TblSendInformationDetails = new EntitySet<TblSendInformationDetail>(new Action<TblSendInformationDetail>(this.attach_TblSendInformationDetails), new Action<TblSendInformationDetail>(this.detach_TblSendInformationDetails));
			this._TblFactory = default(EntityRef<TblFactory>);
		}
		
		/// <summary>
		/// Identity key generated by the database. AutoSync.OnInsert reads the generated value back
		/// after the row is inserted, so a new, unsaved header still reports 0 here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendInformationID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long SendInformationID
		{
			get
			{
				return this._SendInformationID;
			}
			set
			{
				// Skipping equal values means a redundant assignment raises no notifications; the
				// same guard appears in every scalar setter in these classes.
				if ((this._SendInformationID != value))
				{
					this.SendPropertyChanging();
					this._SendInformationID = value;
					this.SendPropertyChanged("SendInformationID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendInformationDate", DbType="DateTime NOT NULL")]
		public System.DateTime SendInformationDate
		{
			get
			{
				return this._SendInformationDate;
			}
			set
			{
				if ((this._SendInformationDate != value))
				{
					this.SendPropertyChanging();
					this._SendInformationDate = value;
					this.SendPropertyChanged("SendInformationDate");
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
					// Once the factory reference has been loaded or assigned, writing a different
					// raw key would leave it disagreeing with the referenced object, so this
					// throws ForeignKeyReferenceAlreadyHasValueException. The throw happens before
					// any notification or write, so the entity is left unchanged. Change the
					// factory through the TblFactory property in that case.
					if (this._TblFactory.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._FactoryID = value;
					this.SendPropertyChanged("FactoryID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserDescription", DbType="NVarChar(MAX)")]
		public string UserDescription
		{
			get
			{
				return this._UserDescription;
			}
			set
			{
				if ((this._UserDescription != value))
				{
					this.SendPropertyChanging();
					this._UserDescription = value;
					this.SendPropertyChanged("UserDescription");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SystemDescription", DbType="NVarChar(MAX)")]
		public string SystemDescription
		{
			get
			{
				return this._SystemDescription;
			}
			set
			{
				if ((this._SystemDescription != value))
				{
					this.SendPropertyChanging();
					this._SystemDescription = value;
					this.SendPropertyChanged("SystemDescription");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendInformationByFax", DbType="TinyInt NOT NULL")]
		public byte SendInformationByFax
		{
			get
			{
				return this._SendInformationByFax;
			}
			set
			{
				if ((this._SendInformationByFax != value))
				{
					this.SendPropertyChanging();
					this._SendInformationByFax = value;
					this.SendPropertyChanged("SendInformationByFax");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendInformationByEmail", DbType="TinyInt NOT NULL")]
		public byte SendInformationByEmail
		{
			get
			{
				return this._SendInformationByEmail;
			}
			set
			{
				if ((this._SendInformationByEmail != value))
				{
					this.SendPropertyChanging();
					this._SendInformationByEmail = value;
					this.SendPropertyChanged("SendInformationByEmail");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendInformationBySms", DbType="TinyInt NOT NULL")]
		public byte SendInformationBySms
		{
			get
			{
				return this._SendInformationBySms;
			}
			set
			{
				if ((this._SendInformationBySms != value))
				{
					this.SendPropertyChanging();
					this._SendInformationBySms = value;
					this.SendPropertyChanged("SendInformationBySms");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendInformationByTel", DbType="TinyInt NOT NULL")]
		public byte SendInformationByTel
		{
			get
			{
				return this._SendInformationByTel;
			}
			set
			{
				if ((this._SendInformationByTel != value))
				{
					this.SendPropertyChanging();
					this._SendInformationByTel = value;
					this.SendPropertyChanged("SendInformationByTel");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendInformationByWebSite", DbType="TinyInt NOT NULL")]
		public byte SendInformationByWebSite
		{
			get
			{
				return this._SendInformationByWebSite;
			}
			set
			{
				if ((this._SendInformationByWebSite != value))
				{
					this.SendPropertyChanging();
					this._SendInformationByWebSite = value;
					this.SendPropertyChanged("SendInformationByWebSite");
				}
			}
		}
		
		/// <summary>
		/// FilePath1 to FilePath5 are independent nullable NVarChar(MAX) columns; nothing here
		/// orders them or requires earlier slots to be filled first.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FilePath1", DbType="NVarChar(MAX)")]
		public string FilePath1
		{
			get
			{
				return this._FilePath1;
			}
			set
			{
				if ((this._FilePath1 != value))
				{
					this.SendPropertyChanging();
					this._FilePath1 = value;
					this.SendPropertyChanged("FilePath1");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FilePath2", DbType="NVarChar(MAX)")]
		public string FilePath2
		{
			get
			{
				return this._FilePath2;
			}
			set
			{
				if ((this._FilePath2 != value))
				{
					this.SendPropertyChanging();
					this._FilePath2 = value;
					this.SendPropertyChanged("FilePath2");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FilePath3", DbType="NVarChar(MAX)")]
		public string FilePath3
		{
			get
			{
				return this._FilePath3;
			}
			set
			{
				if ((this._FilePath3 != value))
				{
					this.SendPropertyChanging();
					this._FilePath3 = value;
					this.SendPropertyChanged("FilePath3");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FilePath4", DbType="NVarChar(MAX)")]
		public string FilePath4
		{
			get
			{
				return this._FilePath4;
			}
			set
			{
				if ((this._FilePath4 != value))
				{
					this.SendPropertyChanging();
					this._FilePath4 = value;
					this.SendPropertyChanged("FilePath4");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FilePath5", DbType="NVarChar(MAX)")]
		public string FilePath5
		{
			get
			{
				return this._FilePath5;
			}
			set
			{
				if ((this._FilePath5 != value))
				{
					this.SendPropertyChanging();
					this._FilePath5 = value;
					this.SendPropertyChanged("FilePath5");
				}
			}
		}
		
		/// <summary>
		/// The column is declared as NVarChar(500), but the setter does not check length; any limit
		/// is applied by the database when changes are submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MessageHeader", DbType="NVarChar(500)")]
		public string MessageHeader
		{
			get
			{
				return this._MessageHeader;
			}
			set
			{
				if ((this._MessageHeader != value))
				{
					this.SendPropertyChanging();
					this._MessageHeader = value;
					this.SendPropertyChanged("MessageHeader");
				}
			}
		}
		
		/// <summary>
		/// Holds the details whose SendInformationID equals this row's. The setter calls Assign to
		/// replace the contents of the existing set rather than swapping in a new instance, so the
		/// attach and detach callbacks stay wired.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblSendInformationMain_TblSendInformationDetail", Storage="_TblSendInformationDetails", ThisKey="SendInformationID", OtherKey="SendInformationID")]
		public EntitySet<TblSendInformationDetail> TblSendInformationDetails
		{
			get
			{
				return this._TblSendInformationDetails;
			}
			set
			{
				this._TblSendInformationDetails.Assign(value);
			}
		}
		
		/// <summary>
		/// Foreign-key side of the factory link. The getter returns the referenced factory, which
		/// the context may load on first access; the setter moves this header between factories'
		/// collections and copies the key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblFactory_TblSendInformationMain", Storage="_TblFactory", ThisKey="FactoryID", OtherKey="FactoryID", IsForeignKey=true)]
		public TblFactory TblFactory
		{
			get
			{
				return this._TblFactory.Entity;
			}
			set
			{
				TblFactory previousValue = this._TblFactory.Entity;
				// The second condition makes the body run even when both old and new values are
				// null but nothing was assigned yet. Assigning null to a fresh header therefore
				// still marks the reference as assigned and sets FactoryID to 0.
				if (((previousValue != value) 
							|| (this._TblFactory.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// The reference is cleared before Remove for a reason. Remove triggers the
					// factory's detach callback, which sets this property to null again; that
					// nested call sees previousValue null, equal to value, with an assigned
					// reference, so it returns at once instead of recursing.
					if ((previousValue != null))
					{
						this._TblFactory.Entity = null;
						previousValue.TblSendInformationMains.Remove(this);
					}
					// The new factory is stored before Add for the same reason. Add triggers the
					// attach callback, which assigns this same factory back; the nested call sees
					// previousValue equal to value and does nothing.
					this._TblFactory.Entity = value;
					if ((value != null))
					{
						value.TblSendInformationMains.Add(this);
						// Writes the field directly, so the guard in the FactoryID setter is
						// bypassed. The key becomes whatever FactoryID the factory holds at this
						// moment, for example 7 for a saved factory with key 7.
						this._FactoryID = value.FactoryID;
					}
					else
					{
						// Clearing the reference resets the key to 0, because the column is NOT
						// NULL and cannot hold null.
						this._FactoryID = default(int);
					}
					this.SendPropertyChanged("TblFactory");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Does nothing when no one subscribes; it is virtual, so a subclass can change how
		/// notification happens.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, each call builds new args carrying the property name, so
		/// PropertyChanged listeners can tell which member changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a detail is added to TblSendInformationDetails. It notifies that this header
		/// is changing, then points the detail at this header so both sides of the link agree.
		/// </summary>
		private void attach_TblSendInformationDetails(TblSendInformationDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblSendInformationMain = this;
		}
		
		/// <summary>
		/// Runs when a detail is removed from the collection; it clears the detail's reference to
		/// this header.
		/// </summary>
		private void detach_TblSendInformationDetails(TblSendInformationDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblSendInformationMain = null;
		}
	}

	/// <summary>
	/// One row per factory. It is the parent of send-information headers, expressions and invoice
	/// details through FactoryID, and the child of an email setting through SendEmailFromEmailID
	/// matched to EmailID.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblFactory")]
	public class TblFactory : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _FactoryID;
		
		private string _FactoryName;
		
		private string _FactoryWebSiteAddress;
		
		private string _FactorySmsCenterNumber;
		
		private string _FactoryEmail;
		
		private string _FactoryWebSiteUserName;
		
		private string _FactoryWebSitePassword;
		
		private string _FactoryFaxNumber;
		
		private string _Description;
		
		/// <summary>
		/// Image column data held as a Binary; the column mapping at the property excludes it from
		/// update checks.
		/// </summary>
		private System.Data.Linq.Binary _FactoryImage;

		private string _StoreName;
		
		private string _StoreCode;
		
		/// <summary>
		/// Raw key of the email setting; it is guarded the same way as FactoryID on the header,
		/// against the TblEmailSetting reference below.
		/// </summary>
		private int _SendEmailFromEmailID;
		
		/// <summary>
		/// A plain integer column; no association in these classes uses it.
		/// </summary>
		private int _FactoryRefrenceID;
		
		/// <summary>
		/// Three child collections, all keyed by FactoryID; each has its own attach and detach pair
		/// below.
		/// </summary>
		private EntitySet<TblSendInformationMain> _TblSendInformationMains;

		private EntitySet<TblExpression> _TblExpressions;

		private EntitySet<TblInvoiceDetail> _TblInvoiceDetails;

		private EntityRef<TblEmailSetting> _TblEmailSetting;
		
		public TblFactory()
		{
			this._TblSendInformationMains = new EntitySet<TblSendInformationMain>(new Action<TblSendInformationMain>(this.attach_TblSendInformationMains), new Action<TblSendInformationMain>(this.detach_TblSendInformationMains));
			this._TblExpressions = new EntitySet<TblExpression>(new Action<TblExpression>(this.attach_TblExpressions), new Action<TblExpression>(this.detach_TblExpressions));
			this._TblInvoiceDetails = new EntitySet<TblInvoiceDetail>(new Action<TblInvoiceDetail>(this.attach_TblInvoiceDetails), new Action<TblInvoiceDetail>(this.detach_TblInvoiceDetails));
			this._TblEmailSetting = default(EntityRef<TblEmailSetting>);
		}
		
		/// <summary>
		/// Database-generated identity, read back on insert; every child collection matches its
		/// rows against this value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
		
		/// <summary>
		/// The mapping declares the column non-null, but the setter accepts any string; the
		/// non-null rule is enforced by the mapping and database, not by this code.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string FactoryName
		{
			get
			{
				return this._FactoryName;
			}
			set
			{
				if ((this._FactoryName != value))
				{
					this.SendPropertyChanging();
					this._FactoryName = value;
					this.SendPropertyChanged("FactoryName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryWebSiteAddress", DbType="NVarChar(150)")]
		public string FactoryWebSiteAddress
		{
			get
			{
				return this._FactoryWebSiteAddress;
			}
			set
			{
				if ((this._FactoryWebSiteAddress != value))
				{
					this.SendPropertyChanging();
					this._FactoryWebSiteAddress = value;
					this.SendPropertyChanged("FactoryWebSiteAddress");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactorySmsCenterNumber", DbType="NVarChar(50)")]
		public string FactorySmsCenterNumber
		{
			get
			{
				return this._FactorySmsCenterNumber;
			}
			set
			{
				if ((this._FactorySmsCenterNumber != value))
				{
					this.SendPropertyChanging();
					this._FactorySmsCenterNumber = value;
					this.SendPropertyChanged("FactorySmsCenterNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryEmail", DbType="NVarChar(50)")]
		public string FactoryEmail
		{
			get
			{
				return this._FactoryEmail;
			}
			set
			{
				if ((this._FactoryEmail != value))
				{
					this.SendPropertyChanging();
					this._FactoryEmail = value;
					this.SendPropertyChanged("FactoryEmail");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryWebSiteUserName", DbType="NVarChar(50)")]
		public string FactoryWebSiteUserName
		{
			get
			{
				return this._FactoryWebSiteUserName;
			}
			set
			{
				if ((this._FactoryWebSiteUserName != value))
				{
					this.SendPropertyChanging();
					this._FactoryWebSiteUserName = value;
					this.SendPropertyChanged("FactoryWebSiteUserName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryWebSitePassword", DbType="NVarChar(50)")]
		public string FactoryWebSitePassword
		{
			get
			{
				return this._FactoryWebSitePassword;
			}
			set
			{
				if ((this._FactoryWebSitePassword != value))
				{
					this.SendPropertyChanging();
					this._FactoryWebSitePassword = value;
					this.SendPropertyChanged("FactoryWebSitePassword");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryFaxNumber", DbType="NVarChar(50)")]
		public string FactoryFaxNumber
		{
			get
			{
				return this._FactoryFaxNumber;
			}
			set
			{
				if ((this._FactoryFaxNumber != value))
				{
					this.SendPropertyChanging();
					this._FactoryFaxNumber = value;
					this.SendPropertyChanged("FactoryFaxNumber");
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
		/// UpdateCheck.Never leaves this column out of optimistic concurrency comparisons, so a
		/// change made elsewhere to the image alone does not cause a conflict on update.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryImage", DbType="Image", UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary FactoryImage
		{
			get
			{
				return this._FactoryImage;
			}
			set
			{
				if ((this._FactoryImage != value))
				{
					this.SendPropertyChanging();
					this._FactoryImage = value;
					this.SendPropertyChanged("FactoryImage");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreName", DbType="NVarChar(150)")]
		public string StoreName
		{
			get
			{
				return this._StoreName;
			}
			set
			{
				if ((this._StoreName != value))
				{
					this.SendPropertyChanging();
					this._StoreName = value;
					this.SendPropertyChanged("StoreName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreCode", DbType="NVarChar(50)")]
		public string StoreCode
		{
			get
			{
				return this._StoreCode;
			}
			set
			{
				if ((this._StoreCode != value))
				{
					this.SendPropertyChanging();
					this._StoreCode = value;
					this.SendPropertyChanged("StoreCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SendEmailFromEmailID", DbType="Int NOT NULL")]
		public int SendEmailFromEmailID
		{
			get
			{
				return this._SendEmailFromEmailID;
			}
			set
			{
				if ((this._SendEmailFromEmailID != value))
				{
					// Throws once the email setting reference is loaded or assigned; after that,
					// the key can only be changed by assigning TblEmailSetting.
					if (this._TblEmailSetting.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._SendEmailFromEmailID = value;
					this.SendPropertyChanged("SendEmailFromEmailID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryRefrenceID", DbType="Int NOT NULL")]
		public int FactoryRefrenceID
		{
			get
			{
				return this._FactoryRefrenceID;
			}
			set
			{
				if ((this._FactoryRefrenceID != value))
				{
					this.SendPropertyChanging();
					this._FactoryRefrenceID = value;
					this.SendPropertyChanged("FactoryRefrenceID");
				}
			}
		}
		
		/// <summary>
		/// Send-information headers whose FactoryID equals this factory's. Assign replaces their
		/// contents in place, and TblSendInformationMain's TblFactory setter adds or removes
		/// headers here to keep both sides matched.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblFactory_TblSendInformationMain", Storage="_TblSendInformationMains", ThisKey="FactoryID", OtherKey="FactoryID")]
		public EntitySet<TblSendInformationMain> TblSendInformationMains
		{
			get
			{
				return this._TblSendInformationMains;
			}
			set
			{
				this._TblSendInformationMains.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblFactory_TblExpression", Storage="_TblExpressions", ThisKey="FactoryID", OtherKey="FactoryID")]
		public EntitySet<TblExpression> TblExpressions
		{
			get
			{
				return this._TblExpressions;
			}
			set
			{
				this._TblExpressions.Assign(value);
			}
		}
		
		/// <summary>
		/// Invoice details linked by FactoryID. A TblInvoiceDetail can also belong to a repository
		/// through TblRepository.TblInvoiceDetails, so it has two parents.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblFactory_TblInvoiceDetail", Storage="_TblInvoiceDetails", ThisKey="FactoryID", OtherKey="FactoryID")]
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
		/// Foreign-key side of the email setting link; it keeps the setting's TblFactories
		/// collection and SendEmailFromEmailID in step.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblEmailSetting_TblFactory", Storage="_TblEmailSetting", ThisKey="SendEmailFromEmailID", OtherKey="EmailID", IsForeignKey=true)]
		public TblEmailSetting TblEmailSetting
		{
			get
			{
				return this._TblEmailSetting.Entity;
			}
			set
			{
				TblEmailSetting previousValue = this._TblEmailSetting.Entity;
				// As on the header's factory reference, the second condition lets the first null
				// assignment run, so the key becomes 0 and the reference counts as assigned.
				if (((previousValue != value) 
							|| (this._TblEmailSetting.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before Remove and set before Add, so the
						// re-entrant call from the other side finds nothing to change. This
						// mirrors the order in TblSendInformationMain.TblFactory.
						this._TblEmailSetting.Entity = null;
						previousValue.TblFactories.Remove(this);
					}
					this._TblEmailSetting.Entity = value;
					if ((value != null))
					{
						value.TblFactories.Add(this);
						// Copies the key directly, bypassing the guarded setter; for example, a
						// setting whose EmailID is 3 makes SendEmailFromEmailID 3.
						this._SendEmailFromEmailID = value.EmailID;
					}
					else
					{
						// With no setting, the NOT NULL key falls back to 0.
						this._SendEmailFromEmailID = default(int);
					}
					this.SendPropertyChanged("TblEmailSetting");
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
		/// Runs when a header is added to TblSendInformationMains; it notifies this factory, then
		/// sets the header's TblFactory, whose setter copies this FactoryID into the header.
		/// </summary>
		private void attach_TblSendInformationMains(TblSendInformationMain entity)
		{
			this.SendPropertyChanging();
			entity.TblFactory = this;
		}
		
		/// <summary>
		/// Runs on removal; setting the header's factory to null also resets that header's
		/// FactoryID to 0.
		/// </summary>
		private void detach_TblSendInformationMains(TblSendInformationMain entity)
		{
			this.SendPropertyChanging();
			entity.TblFactory = null;
		}
		
		/// <summary>
		/// Same pattern for expressions: notify first, then point the child at this factory.
		/// </summary>
		private void attach_TblExpressions(TblExpression entity)
		{
			this.SendPropertyChanging();
			entity.TblFactory = this;
		}
		
		private void detach_TblExpressions(TblExpression entity)
		{
			this.SendPropertyChanging();
			entity.TblFactory = null;
		}
		
		/// <summary>
		/// Sets only the invoice detail's factory link; its repository link is left as it is.
		/// </summary>
		private void attach_TblInvoiceDetails(TblInvoiceDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblFactory = this;
		}
		
		/// <summary>
		/// Clears only the factory side of the invoice detail's two links.
		/// </summary>
		private void detach_TblInvoiceDetails(TblInvoiceDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblFactory = null;
		}
	}

	/// <summary>
	/// One row per repository. It is the parent of serial details and invoice details matched on
	/// RepositoryID and holds no foreign key of its own.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblRepository")]
	public class TblRepository : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _RepositoryID;
		
		private string _RepositoryName;
		
		private string _RepositoryAddress;
		
		private string _RepositoryTel;
		
		private string _RepositoryMob;
		
		private string _RepositoryDescription;
		
		/// <summary>
		/// A required integer column kept separately from the identity RepositoryID; no association
		/// uses it.
		/// </summary>
		private int _RepositoryCod;

		/// <summary>
		/// Both child sets are keyed on RepositoryID, and each has its own attach and detach pair.
		/// </summary>
		private EntitySet<TblSerialDetail> _TblSerialDetails;

		private EntitySet<TblInvoiceDetail> _TblInvoiceDetails;
		
		public TblRepository()
		{
			this._TblSerialDetails = new EntitySet<TblSerialDetail>(new Action<TblSerialDetail>(this.attach_TblSerialDetails), new Action<TblSerialDetail>(this.detach_TblSerialDetails));
			this._TblInvoiceDetails = new EntitySet<TblInvoiceDetail>(new Action<TblInvoiceDetail>(this.attach_TblInvoiceDetails), new Action<TblInvoiceDetail>(this.detach_TblInvoiceDetails));
		}
		
		/// <summary>
		/// Database-generated identity, read back on insert; it is 0 for a repository that has not
		/// been saved.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
					this.SendPropertyChanging();
					this._RepositoryID = value;
					this.SendPropertyChanged("RepositoryID");
				}
			}
		}
		
		/// <summary>
		/// Declared non-null in the mapping; the setter itself accepts null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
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
					this.SendPropertyChanging();
					this._RepositoryName = value;
					this.SendPropertyChanged("RepositoryName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryAddress", DbType="NVarChar(MAX)")]
		public string RepositoryAddress
		{
			get
			{
				return this._RepositoryAddress;
			}
			set
			{
				if ((this._RepositoryAddress != value))
				{
					this.SendPropertyChanging();
					this._RepositoryAddress = value;
					this.SendPropertyChanged("RepositoryAddress");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryTel", DbType="NVarChar(150)")]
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
					this.SendPropertyChanging();
					this._RepositoryTel = value;
					this.SendPropertyChanged("RepositoryTel");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryMob", DbType="NVarChar(50)")]
		public string RepositoryMob
		{
			get
			{
				return this._RepositoryMob;
			}
			set
			{
				if ((this._RepositoryMob != value))
				{
					this.SendPropertyChanging();
					this._RepositoryMob = value;
					this.SendPropertyChanged("RepositoryMob");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryDescription", DbType="NVarChar(MAX)")]
		public string RepositoryDescription
		{
			get
			{
				return this._RepositoryDescription;
			}
			set
			{
				if ((this._RepositoryDescription != value))
				{
					this.SendPropertyChanging();
					this._RepositoryDescription = value;
					this.SendPropertyChanged("RepositoryDescription");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryCod", DbType="Int NOT NULL")]
		public int RepositoryCod
		{
			get
			{
				return this._RepositoryCod;
			}
			set
			{
				if ((this._RepositoryCod != value))
				{
					this.SendPropertyChanging();
					this._RepositoryCod = value;
					this.SendPropertyChanged("RepositoryCod");
				}
			}
		}
		
		/// <summary>
		/// Serial details whose RepositoryID matches this row; Assign replaces the contents of the
		/// existing set, so the callbacks stay wired.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblRepository_TblSerialDetail", Storage="_TblSerialDetails", ThisKey="RepositoryID", OtherKey="RepositoryID")]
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
		/// Invoice details linked by RepositoryID; the same entities can also sit in a factory's
		/// TblInvoiceDetails through their FactoryID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblRepository_TblInvoiceDetail", Storage="_TblInvoiceDetails", ThisKey="RepositoryID", OtherKey="RepositoryID")]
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
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Raises PropertyChanging with the shared empty-name args, and only when there are
		/// subscribers.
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
		
		/// <summary>
		/// Runs when a serial detail is added; it notifies this repository, then points the detail
		/// at it.
		/// </summary>
		private void attach_TblSerialDetails(TblSerialDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblRepository = this;
		}
		
		/// <summary>
		/// Runs when a serial detail is removed; it clears that detail's repository reference.
		/// </summary>
		private void detach_TblSerialDetails(TblSerialDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblRepository = null;
		}
		
		/// <summary>
		/// Sets only the invoice detail's repository link; its factory link is left untouched.
		/// </summary>
		private void attach_TblInvoiceDetails(TblInvoiceDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblRepository = this;
		}
		
		/// <summary>
		/// Clears only the repository side of the invoice detail's two links.
		/// </summary>
		private void detach_TblInvoiceDetails(TblInvoiceDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblRepository = null;
		}
	}
}
