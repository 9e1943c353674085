#pragma warning disable 1591

namespace BellaVan
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblUnit")]
	public class TblUnit : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name is reused for every PropertyChanging
		/// event, so handlers learn that some change is pending but not which property it concerns.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _UnitID;
		
		private string _UnitName;
		
		/// <summary>
		/// Three separate collections, because TblProduct refers to a unit through three distinct
		/// key columns: UnitID1, UnitID2 and UnitID3 (see the association attributes below).
		/// </summary>
		private EntitySet<TblProduct> _TblProducts;
		
		private EntitySet<TblProduct> _TblProducts1;
		
		private EntitySet<TblProduct> _TblProducts2;
		
		public TblUnit()
		{
			// Each set gets its own attach and detach callbacks, so adding a product to a set
			// updates only the back-reference that matches that set's key column.
			this._TblProducts = new EntitySet<TblProduct>(new Action<TblProduct>(this.attach_TblProducts), new Action<TblProduct>(this.detach_TblProducts));
			this._TblProducts1 = new EntitySet<TblProduct>(new Action<TblProduct>(this.attach_TblProducts1), new Action<TblProduct>(this.detach_TblProducts1));
			this._TblProducts2 = new EntitySet<TblProduct>(new Action<TblProduct>(this.attach_TblProducts2), new Action<TblProduct>(this.detach_TblProducts2));
		}
		
		/// <summary>
		/// Identity column: the database assigns the value, and AutoSync.OnInsert reads it back
		/// into this property after an insert, so new rows need no key set by hand.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int UnitID
		{
			get
			{
				return this._UnitID;
			}
			set
			{
				// The equality check means assigning the current value raises no events. For
				// strings, != compares contents rather than references.
				if ((this._UnitID != value))
				{
					this.SendPropertyChanging();
					this._UnitID = value;
					this.SendPropertyChanged("UnitID");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false matches the NOT NULL column; a null left here on submit is refused by
		/// the database, not by this setter.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string UnitName
		{
			get
			{
				return this._UnitName;
			}
			set
			{
				if ((this._UnitName != value))
				{
					this.SendPropertyChanging();
					this._UnitName = value;
					this.SendPropertyChanged("UnitName");
				}
			}
		}
		
		/// <summary>
		/// Products whose UnitID1 equals this UnitID. TblProducts1 and TblProducts2 below follow
		/// the same pattern through UnitID2 and UnitID3.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUnit_TblProduct", Storage="_TblProducts", ThisKey="UnitID", OtherKey="UnitID1")]
		public EntitySet<TblProduct> TblProducts
		{
			get
			{
				return this._TblProducts;
			}
			set
			{
				// Assign replaces the whole contents of the existing set with the given items
				// rather than swapping the set object. Removed items therefore go through the
				// detach callback and added items go through attach.
				this._TblProducts.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUnit_TblProduct1", Storage="_TblProducts1", ThisKey="UnitID", OtherKey="UnitID2")]
		public EntitySet<TblProduct> TblProducts1
		{
			get
			{
				return this._TblProducts1;
			}
			set
			{
				this._TblProducts1.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUnit_TblProduct2", Storage="_TblProducts2", ThisKey="UnitID", OtherKey="UnitID3")]
		public EntitySet<TblProduct> TblProducts2
		{
			get
			{
				return this._TblProducts2;
			}
			set
			{
				this._TblProducts2.Assign(value);
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Called before any stored value changes, so that listeners such as the change tracker can
		/// record the entity's state before it is modified.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				// Uses the shared static args, so no allocation is made per change.
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, a new args object is built each time because it carries the
		/// specific property name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a product enters TblProducts. This unit announces a pending change first, then
		/// the product's TblUnit reference is pointed at this unit so both sides of the link agree.
		/// </summary>
		private void attach_TblProducts(TblProduct entity)
		{
			this.SendPropertyChanging();
			entity.TblUnit = this;
		}
		
		/// <summary>
		/// Runs when a product leaves TblProducts. It clears that product's TblUnit reference but
		/// leaves TblUnit1 and TblUnit2 untouched.
		/// </summary>
		private void detach_TblProducts(TblProduct entity)
		{
			this.SendPropertyChanging();
			entity.TblUnit = null;
		}
		
		/// <summary>
		/// Same pattern as attach_TblProducts, but it repoints TblUnit1, which pairs with the
		/// UnitID2 key.
		/// </summary>
		private void attach_TblProducts1(TblProduct entity)
		{
			this.SendPropertyChanging();
			entity.TblUnit1 = this;
		}
		
		private void detach_TblProducts1(TblProduct entity)
		{
			this.SendPropertyChanging();
			entity.TblUnit1 = null;
		}
		
		/// <summary>
		/// Same pattern, repointing TblUnit2, which pairs with the UnitID3 key.
		/// </summary>
		private void attach_TblProducts2(TblProduct entity)
		{
			this.SendPropertyChanging();
			entity.TblUnit2 = this;
		}
		
		private void detach_TblProducts2(TblProduct entity)
		{
			this.SendPropertyChanging();
			entity.TblUnit2 = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblProductType")]
	public class TblProductType : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// A TinyInt identity, so keys range from 0 to 255.
		/// </summary>
		private byte _ProductTypeID;
		
		private string _ProductTypeName;
		
		/// <summary>
		/// Nullable column of up to 250 characters; no CanBeNull restriction is set.
		/// </summary>
		private string _Description;
		
		private EntitySet<TblProduct> _TblProducts;
		
		public TblProductType()
		{
			this._TblProducts = new EntitySet<TblProduct>(new Action<TblProduct>(this.attach_TblProducts), new Action<TblProduct>(this.detach_TblProducts));
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductTypeID", AutoSync=AutoSync.OnInsert, DbType="TinyInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
					this.SendPropertyChanging();
					this._ProductTypeID = value;
					this.SendPropertyChanged("ProductTypeID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductTypeName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string ProductTypeName
		{
			get
			{
				return this._ProductTypeName;
			}
			set
			{
				if ((this._ProductTypeName != value))
				{
					this.SendPropertyChanging();
					this._ProductTypeName = value;
					this.SendPropertyChanged("ProductTypeName");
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
		
		/// <summary>
		/// Products whose ProductTypeID equals this type's key. Both sides use the same column
		/// name.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProductType_TblProduct", Storage="_TblProducts", ThisKey="ProductTypeID", OtherKey="ProductTypeID")]
		public EntitySet<TblProduct> TblProducts
		{
			get
			{
				return this._TblProducts;
			}
			set
			{
				this._TblProducts.Assign(value);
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
		/// Keeps TblProduct.TblProductType pointing at the type whose set the product was added to.
		/// </summary>
		private void attach_TblProducts(TblProduct entity)
		{
			this.SendPropertyChanging();
			entity.TblProductType = this;
		}
		
		private void detach_TblProducts(TblProduct entity)
		{
			this.SendPropertyChanging();
			entity.TblProductType = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblInvoiceForPrint")]
	public class TblInvoiceForPrint : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// SmallInt identity, generated by the database, with values up to 32767.
		/// </summary>
		private short _PrintID;
		
		private string _PrintLable;
		
		/// <summary>
		/// A plain NOT NULL TinyInt with no association, so nothing in these classes checks its
		/// value against another table.
		/// </summary>
		private byte _FileNameIndex;
		
		private byte _RowIndex;
		
		public TblInvoiceForPrint()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PrintID", AutoSync=AutoSync.OnInsert, DbType="SmallInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public short PrintID
		{
			get
			{
				return this._PrintID;
			}
			set
			{
				if ((this._PrintID != value))
				{
					this.SendPropertyChanging();
					this._PrintID = value;
					this.SendPropertyChanged("PrintID");
				}
			}
		}
		
		/// <summary>
		/// Nullable; this is the only optional column in the class.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PrintLable", DbType="NVarChar(150)")]
		public string PrintLable
		{
			get
			{
				return this._PrintLable;
			}
			set
			{
				if ((this._PrintLable != value))
				{
					this.SendPropertyChanging();
					this._PrintLable = value;
					this.SendPropertyChanged("PrintLable");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FileNameIndex", DbType="TinyInt NOT NULL")]
		public byte FileNameIndex
		{
			get
			{
				return this._FileNameIndex;
			}
			set
			{
				if ((this._FileNameIndex != value))
				{
					this.SendPropertyChanging();
					this._FileNameIndex = value;
					this.SendPropertyChanged("FileNameIndex");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RowIndex", DbType="TinyInt NOT NULL")]
		public byte RowIndex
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
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblRefrence")]
	public class TblRefrence : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Database-generated identity key. This class has no associations, so the key is not
		/// checked against another table here.
		/// </summary>
		private int _RefrenceID;
		
		private string _RefrenceName;
		
		private string _RefrenceDescription;
		
		public TblRefrence()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RefrenceID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RefrenceName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string RefrenceName
		{
			get
			{
				return this._RefrenceName;
			}
			set
			{
				if ((this._RefrenceName != value))
				{
					this.SendPropertyChanging();
					this._RefrenceName = value;
					this.SendPropertyChanged("RefrenceName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RefrenceDescription", DbType="NVarChar(150)")]
		public string RefrenceDescription
		{
			get
			{
				return this._RefrenceDescription;
			}
			set
			{
				if ((this._RefrenceDescription != value))
				{
					this.SendPropertyChanging();
					this._RefrenceDescription = value;
					this.SendPropertyChanged("RefrenceDescription");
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
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblChekRefrence")]
	public class TblChekRefrence : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Same key layout as TblRefrence, but RefrenceName is limited to 50 characters here, not
		/// 150, and this class also owns a check collection.
		/// </summary>
		private int _RefrenceID;
		
		private string _RefrenceName;
		
		private EntitySet<TblCheck> _TblChecks;
		
		public TblChekRefrence()
		{
			this._TblChecks = new EntitySet<TblCheck>(new Action<TblCheck>(this.attach_TblChecks), new Action<TblCheck>(this.detach_TblChecks));
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RefrenceID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RefrenceName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string RefrenceName
		{
			get
			{
				return this._RefrenceName;
			}
			set
			{
				if ((this._RefrenceName != value))
				{
					this.SendPropertyChanging();
					this._RefrenceName = value;
					this.SendPropertyChanged("RefrenceName");
				}
			}
		}
		
		/// <summary>
		/// Checks whose RefrenceID matches this row's key.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblChekRefrence_TblCheck", Storage="_TblChecks", ThisKey="RefrenceID", OtherKey="RefrenceID")]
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
			// Points the added check's TblChekRefrence back at this row so both sides of the link
			// match.
			entity.TblChekRefrence = this;
		}
		
		private void detach_TblChecks(TblCheck entity)
		{
			this.SendPropertyChanging();
			entity.TblChekRefrence = null;
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblCheckStatus")]
	public class TblCheckStatus : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Serves as both the primary key and the foreign key to TblCheck, so a status row shares
		/// its key with exactly one check. It is not generated by the database.
		/// </summary>
		private long _CheckID;
		
		private int _CheckStatus;
		
		private EntityRef<TblCheck> _TblCheck;
		
		public TblCheckStatus()
		{
			// Starts as an empty reference with HasLoadedOrAssignedValue false, which is what lets
			// CheckID be set freely until a check is attached or loaded.
			this._TblCheck = default(EntityRef<TblCheck>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CheckID", DbType="BigInt NOT NULL", IsPrimaryKey=true)]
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
					// Once the TblCheck reference is loaded or assigned, the key can only change
					// through the TblCheck property. Changing CheckID directly would leave the key
					// and the referenced check disagreeing, so it throws instead.
					if (this._TblCheck.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CheckID = value;
					this.SendPropertyChanged("CheckID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CheckStatus", DbType="Int NOT NULL")]
		public int CheckStatus
		{
			get
			{
				return this._CheckStatus;
			}
			set
			{
				if ((this._CheckStatus != value))
				{
					this.SendPropertyChanging();
					this._CheckStatus = value;
					this.SendPropertyChanged("CheckStatus");
				}
			}
		}
		
		/// <summary>
		/// IsForeignKey marks this side as the holder of the CheckID key. The setter below keeps
		/// _CheckID equal to the referenced check's CheckID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCheck_TblCheckStatus", Storage="_TblCheck", ThisKey="CheckID", OtherKey="CheckID", IsForeignKey=true)]
		public TblCheck TblCheck
		{
			get
			{
				return this._TblCheck.Entity;
			}
			set
			{
				TblCheck previousValue = this._TblCheck.Entity;
				// Runs when the check differs from the current one, or when nothing has been
				// loaded or assigned yet. In the second case even assigning null to a fresh row
				// goes through, marking the reference as assigned.
				if (((previousValue != value) 
							|| (this._TblCheck.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// Detaches the old check first. The stored reference is cleared, then the old
					// check's TblCheckStatus is set to null, so neither side still points at the
					// other.
					if ((previousValue != null))
					{
						this._TblCheck.Entity = null;
						previousValue.TblCheckStatus = null;
					}
					this._TblCheck.Entity = value;
					if ((value != null))
					{
						// Links both directions and copies the key. For example, assigning a check
						// whose CheckID is 42 sets that check's TblCheckStatus to this row and
						// _CheckID to 42. Writing the field directly bypasses the CheckID setter,
						// so its exception and its own change events are skipped.
						value.TblCheckStatus = this;
						this._CheckID = value.CheckID;
					}
					else
					{
						// With no check, the key falls back to 0.
						this._CheckID = default(long);
					}
					// Only a TblCheck change event is raised, even though CheckID may also have
					// changed.
					this.SendPropertyChanged("TblCheck");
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
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.tblSettlement")]
	public class tblSettlement : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Database-generated identity key. Settlement below is the only other column, and this
		/// class has no associations.
		/// </summary>
		private int _ID;
		
		private string _Settlement;
		
		public tblSettlement()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		/// <summary>
		/// Required text of up to 50 characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Settlement", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string Settlement
		{
			get
			{
				return this._Settlement;
			}
			set
			{
				// The same equality check means repeating the current settlement text raises no
				// events and marks nothing as changed.
				if ((this._Settlement != value))
				{
					this.SendPropertyChanging();
					this._Settlement = value;
					this.SendPropertyChanged("Settlement");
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
