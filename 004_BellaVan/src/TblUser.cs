/*
 * Maps a dbo.TblUser row for LINQ to SQL. It holds a user account with a number, a name, Password
 * and Edit_Password strings, an access level, display colour strings, optional Recycle and Active
 * flags, and a StoreID tying it to one TblStore. It owns four child collections, TblCashes,
 * TblNotes, TblBoxes and TblInvoices. Each is an EntitySet whose attach and detach callbacks set
 * the child's TblUser to this user or to null. The TblStore reference keeps StoreID in step and
 * moves the user between stores' TblUsers collections.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblUser")]
	public class TblUser : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// UserID and UserNumber are 16-bit, matching SmallInt columns, so values are limited to
		/// -32768 through 32767.
		/// </summary>
		private short _UserID;
		
		private short _UserNumber;
		
		private string _UserName;
		
		private string _Password;
		
		private short _AccessLevel;
		
		private string _TitleColor;
		
		private string _HeaderColor;
		
		private string _FooterColor;
		
		private string _BodyColor;
		
		private string _SpecificColor;
		
		private string _focuscolor;

        private string _Edit_Password;
		
		private System.Nullable<byte> _Recycle;
		
		private System.Nullable<bool> _Active;
		
		private int _StoreID;
		
		private EntitySet<TblCash> _TblCashes;
		
		private EntitySet<TblNote> _TblNotes;
		
		private EntitySet<TblBox> _TblBoxes;
		
		private EntitySet<TblInvoice> _TblInvoices;
		
		private EntityRef<TblStore> _TblStore;
		
		public TblUser()
		{
			// Each set gets its own pair of callbacks, built once here. An Add to TblCashes makes
			// the cash row's TblUser this user, and a Remove clears it.
			this._TblCashes = new EntitySet<TblCash>(new Action<TblCash>(this.attach_TblCashes), new Action<TblCash>(this.detach_TblCashes));
			this._TblNotes = new EntitySet<TblNote>(new Action<TblNote>(this.attach_TblNotes), new Action<TblNote>(this.detach_TblNotes));
			this._TblBoxes = new EntitySet<TblBox>(new Action<TblBox>(this.attach_TblBoxes), new Action<TblBox>(this.detach_TblBoxes));
			this._TblInvoices = new EntitySet<TblInvoice>(new Action<TblInvoice>(this.attach_TblInvoices), new Action<TblInvoice>(this.detach_TblInvoices));
			this._TblStore = default(EntityRef<TblStore>);
		}
		
		/// <summary>
		/// The identity is generated by the database and read back after insert. Child rows
		/// associate by UserID, so until then a new user's key is 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", AutoSync=AutoSync.OnInsert, DbType="SmallInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserNumber", DbType="SmallInt NOT NULL")]
		public short UserNumber
		{
			get
			{
				return this._UserNumber;
			}
			set
			{
				if ((this._UserNumber != value))
				{
					this.SendPropertyChanging();
					this._UserNumber = value;
					this.SendPropertyChanged("UserNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserName", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string UserName
		{
			get
			{
				return this._UserName;
			}
			set
			{
				if ((this._UserName != value))
				{
					this.SendPropertyChanging();
					this._UserName = value;
					this.SendPropertyChanged("UserName");
				}
			}
		}
		
		/// <summary>
		/// The setter writes the value as given; length and null limits come from the column
		/// mapping, NVarChar(500) NOT NULL, not from code here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Password", DbType="NVarChar(500) NOT NULL", CanBeNull=false)]
		public string Password
		{
			get
			{
				return this._Password;
			}
			set
			{
				if ((this._Password != value))
				{
					this.SendPropertyChanging();
					this._Password = value;
					this.SendPropertyChanged("Password");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccessLevel", DbType="SmallInt NOT NULL")]
		public short AccessLevel
		{
			get
			{
				return this._AccessLevel;
			}
			set
			{
				if ((this._AccessLevel != value))
				{
					this.SendPropertyChanging();
					this._AccessLevel = value;
					this.SendPropertyChanged("AccessLevel");
				}
			}
		}
		
		/// <summary>
		/// The colour properties are optional strings. TitleColor, HeaderColor, FooterColor and
		/// BodyColor map to 20-character columns, while SpecificColor and focuscolor map to 10.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TitleColor", DbType="NVarChar(20)")]
		public string TitleColor
		{
			get
			{
				return this._TitleColor;
			}
			set
			{
				if ((this._TitleColor != value))
				{
					this.SendPropertyChanging();
					this._TitleColor = value;
					this.SendPropertyChanged("TitleColor");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_HeaderColor", DbType="NVarChar(20)")]
		public string HeaderColor
		{
			get
			{
				return this._HeaderColor;
			}
			set
			{
				if ((this._HeaderColor != value))
				{
					this.SendPropertyChanging();
					this._HeaderColor = value;
					this.SendPropertyChanged("HeaderColor");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FooterColor", DbType="NVarChar(20)")]
		public string FooterColor
		{
			get
			{
				return this._FooterColor;
			}
			set
			{
				if ((this._FooterColor != value))
				{
					this.SendPropertyChanging();
					this._FooterColor = value;
					this.SendPropertyChanged("FooterColor");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BodyColor", DbType="NVarChar(20)")]
		public string BodyColor
		{
			get
			{
				return this._BodyColor;
			}
			set
			{
				if ((this._BodyColor != value))
				{
					this.SendPropertyChanging();
					this._BodyColor = value;
					this.SendPropertyChanged("BodyColor");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SpecificColor", DbType="NVarChar(10)")]
		public string SpecificColor
		{
			get
			{
				return this._SpecificColor;
			}
			set
			{
				if ((this._SpecificColor != value))
				{
					this.SendPropertyChanging();
					this._SpecificColor = value;
					this.SendPropertyChanged("SpecificColor");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_focuscolor", DbType="NVarChar(10)")]
		public string focuscolor
		{
			get
			{
				return this._focuscolor;
			}
			set
			{
				if ((this._focuscolor != value))
				{
					this.SendPropertyChanging();
					this._focuscolor = value;
					this.SendPropertyChanged("focuscolor");
				}
			}
		}

		/// <summary>
		/// Unlike Password, this column is nullable and limited to 50 characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Edit_Password", DbType="NVarChar(50)")]
		public string Edit_Password
		{
			get
			{
				return this._Edit_Password;
			}
			set
			{
				if ((this._Edit_Password != value))
				{
					this.SendPropertyChanging();
					this._Edit_Password = value;
					this.SendPropertyChanged("Edit_Password");
				}
			}
		}
		
		/// <summary>
		/// On Nullable&lt;byte&gt; the != is lifted: null against null counts as equal and raises
		/// nothing, while null against 0 counts as a change. Moving from no value to 0 therefore
		/// fires both events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Recycle", DbType="TinyInt")]
		public System.Nullable<byte> Recycle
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Active", DbType="Bit")]
		public System.Nullable<bool> Active
		{
			get
			{
				return this._Active;
			}
			set
			{
				// The same lifted comparison applies, so null, false and true are three distinct
				// states.
				if ((this._Active != value))
				{
					this.SendPropertyChanging();
					this._Active = value;
					this.SendPropertyChanged("Active");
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
					// Guarded like the other foreign keys: once TblStore is loaded or assigned,
					// moving the user to another store has to go through the TblStore property.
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUser_TblCash", Storage="_TblCashes", ThisKey="UserID", OtherKey="UserID")]
		public EntitySet<TblCash> TblCashes
		{
			get
			{
				return this._TblCashes;
			}
			set
			{
				// Assign loads the given entities into the existing set rather than swapping the
				// field, so the constructor's callbacks stay wired for later changes.
				this._TblCashes.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUser_TblNote", Storage="_TblNotes", ThisKey="UserID", OtherKey="UserID")]
		public EntitySet<TblNote> TblNotes
		{
			get
			{
				return this._TblNotes;
			}
			set
			{
				this._TblNotes.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUser_TblBox", Storage="_TblBoxes", ThisKey="UserID", OtherKey="UserID")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblUser_TblInvoice", Storage="_TblInvoices", ThisKey="UserID", OtherKey="UserID")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblUser", Storage="_TblStore", ThisKey="StoreID", OtherKey="StoreID", IsForeignKey=true)]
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
					// Worked case, moving a user from store A to store B: PropertyChanging fires
					// once, the user leaves A's TblUsers, B is stored, and the user joins B's
					// TblUsers. Then B's StoreID, for example 3, is copied into _StoreID.
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Nulling the entity before Remove means a re-entrant call from A's
						// removal handling, if any, finds nothing to detach.
						this._TblStore.Entity = null;
						previousValue.TblUsers.Remove(this);
					}
					this._TblStore.Entity = value;
					if ((value != null))
					{
						value.TblUsers.Add(this);
						this._StoreID = value.StoreID;
					}
					else
					{
						// A user with no store gets StoreID 0.
						this._StoreID = default(int);
					}
					this.SendPropertyChanged("TblStore");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Called by every setter and every child callback below. Subscribers therefore get a
		/// changing notice whenever a child joins or leaves a collection, not only on column
		/// writes.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A new args object per call carries the property name; the child callbacks below raise
		/// only the changing notice, never this one.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Runs when a TblCash joins TblCashes. It raises the user's changing notice first, then
		/// hands the link to the cash row's TblUser setter.
		/// </summary>
		private void attach_TblCashes(TblCash entity)
		{
			this.SendPropertyChanging();
			entity.TblUser = this;
		}
		
		/// <summary>
		/// Runs on Remove and clears the cash row's TblUser.
		/// </summary>
		private void detach_TblCashes(TblCash entity)
		{
			this.SendPropertyChanging();
			entity.TblUser = null;
		}
		
		/// <summary>
		/// Notes, boxes and invoices follow the same attach and detach pattern as cashes, each on
		/// its own set.
		/// </summary>
		private void attach_TblNotes(TblNote entity)
		{
			this.SendPropertyChanging();
			entity.TblUser = this;
		}
		
		private void detach_TblNotes(TblNote entity)
		{
			this.SendPropertyChanging();
			entity.TblUser = null;
		}
		
		private void attach_TblBoxes(TblBox entity)
		{
			this.SendPropertyChanging();
			entity.TblUser = this;
		}
		
		private void detach_TblBoxes(TblBox entity)
		{
			this.SendPropertyChanging();
			entity.TblUser = null;
		}
		
		private void attach_TblInvoices(TblInvoice entity)
		{
			this.SendPropertyChanging();
			entity.TblUser = this;
		}
		
		private void detach_TblInvoices(TblInvoice entity)
		{
			this.SendPropertyChanging();
			entity.TblUser = null;
		}
	}
}
#pragma warning restore 1591
