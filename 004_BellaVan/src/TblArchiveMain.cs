/*
 * Maps a row of dbo.TblArchiveMain, an archive record with a name, document number, two nullable
 * dates, a change count and a customer id. It sits in the middle of two one-to-many links: it is a
 * child of a TblArchiveTitle through ArchiveTitleID and the parent of TblArchiveDetail rows
 * through its own ArchiveMainID. Scalar setters raise PropertyChanging before and PropertyChanged
 * after each real change so a DataContext can track edits. The TblArchiveDetails set is built with
 * attach and detach callbacks that write into each detail's TblArchiveMain property. The
 * TblArchiveTitle setter updates the title's TblArchiveMains set, so editing either side of a link
 * updates the other.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace BellaVan
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblArchiveMain")]
	public class TblArchiveMain : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared empty-name args reused for every PropertyChanging event raised by this type.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private long _ArchiveMainID;

		private long _ArchiveTitleID;

		private string _ArchiveDescription;

		private string _ArchiveName;

		private long _DocumentNumber;

		private System.Nullable<System.DateTime> _ArchiveDate;

		private System.Nullable<System.DateTime> _LastUpGradeDate;

		private int _CountOfChange;

		private long _CustomerID;

		/// <summary>
		/// Child details whose ArchiveMainID matches this row; created in the constructor with
		/// callbacks that run on each add and remove.
		/// </summary>
		private EntitySet<TblArchiveDetail> _TblArchiveDetails;

		/// <summary>
		/// Parent title reference; while it is loaded or assigned, the ArchiveTitleID setter
		/// refuses raw key changes.
		/// </summary>
		private EntityRef<TblArchiveTitle> _TblArchiveTitle;

		public TblArchiveMain()
		{
			// The callbacks must be wired before any detail is added; without them, adding a
			// detail would not set its parent reference or key.
			this._TblArchiveDetails = new EntitySet<TblArchiveDetail>(new Action<TblArchiveDetail>(this.attach_TblArchiveDetails), new Action<TblArchiveDetail>(this.detach_TblArchiveDetails));
			this._TblArchiveTitle = default(EntityRef<TblArchiveTitle>);
		}

		/// <summary>
		/// Database identity key, copied back after insert; a detail attached to this row copies
		/// whatever value this holds at that moment into its own ArchiveMainID.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveMainID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long ArchiveMainID
		{
			get
			{
				return this._ArchiveMainID;
			}
			set
			{
				if ((this._ArchiveMainID != value))
				{
					this.SendPropertyChanging();
					this._ArchiveMainID = value;
					this.SendPropertyChanged("ArchiveMainID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveTitleID", DbType="BigInt NOT NULL")]
		public long ArchiveTitleID
		{
			get
			{
				return this._ArchiveTitleID;
			}
			set
			{
				if ((this._ArchiveTitleID != value))
				{
					// Changing the raw key while a title object is loaded or assigned would split
					// key and reference, so this throws; assign TblArchiveTitle instead.
					if (this._TblArchiveTitle.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ArchiveTitleID = value;
					this.SendPropertyChanged("ArchiveTitleID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveDescription", DbType="NVarChar(MAX)")]
		public string ArchiveDescription
		{
			get
			{
				return this._ArchiveDescription;
			}
			set
			{
				if ((this._ArchiveDescription != value))
				{
					this.SendPropertyChanging();
					this._ArchiveDescription = value;
					this.SendPropertyChanged("ArchiveDescription");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveName", DbType="NVarChar(250) NOT NULL", CanBeNull=false)]
		public string ArchiveName
		{
			get
			{
				return this._ArchiveName;
			}
			set
			{
				if ((this._ArchiveName != value))
				{
					this.SendPropertyChanging();
					this._ArchiveName = value;
					this.SendPropertyChanged("ArchiveName");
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
		
		/// <summary>
		/// Nullable date: null maps to SQL NULL, and the setter treats null versus a date as a
		/// change while two nulls are equal.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveDate", DbType="DateTime")]
		public System.Nullable<System.DateTime> ArchiveDate
		{
			get
			{
				return this._ArchiveDate;
			}
			set
			{
				if ((this._ArchiveDate != value))
				{
					this.SendPropertyChanging();
					this._ArchiveDate = value;
					this.SendPropertyChanged("ArchiveDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastUpGradeDate", DbType="DateTime")]
		public System.Nullable<System.DateTime> LastUpGradeDate
		{
			get
			{
				return this._LastUpGradeDate;
			}
			set
			{
				if ((this._LastUpGradeDate != value))
				{
					this.SendPropertyChanging();
					this._LastUpGradeDate = value;
					this.SendPropertyChanged("LastUpGradeDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CountOfChange", DbType="Int NOT NULL")]
		public int CountOfChange
		{
			get
			{
				return this._CountOfChange;
			}
			set
			{
				if ((this._CountOfChange != value))
				{
					this.SendPropertyChanging();
					this._CountOfChange = value;
					this.SendPropertyChanged("CountOfChange");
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

		/// <summary>
		/// Parent side of the details link; ThisKey and OtherKey both name ArchiveMainID, and
		/// IsForeignKey is absent because the key lives in the detail rows.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblArchiveMain_TblArchiveDetail", Storage="_TblArchiveDetails", ThisKey="ArchiveMainID", OtherKey="ArchiveMainID")]
		public EntitySet<TblArchiveDetail> TblArchiveDetails
		{
			get
			{
				return this._TblArchiveDetails;
			}
			set
			{
				// Assign fills the existing set from the given items instead of replacing the
				// field, so the attach and detach callbacks set in the constructor stay in force.
				this._TblArchiveDetails.Assign(value);
			}
		}

		/// <summary>
		/// Foreign-key side of the link to TblArchiveTitle, matched on ArchiveTitleID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblArchiveTitle_TblArchiveMain", Storage="_TblArchiveTitle", ThisKey="ArchiveTitleID", OtherKey="ArchiveTitleID", IsForeignKey=true)]
		public TblArchiveTitle TblArchiveTitle
		{
			get
			{
				return this._TblArchiveTitle.Entity;
			}
			set
			{
				TblArchiveTitle previousValue = this._TblArchiveTitle.Entity;
				// Runs on a different title, or on the first assignment even of null, so that the
				// reference becomes marked as set.
				if (((previousValue != value) 
							|| (this._TblArchiveTitle.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing the field first makes the detach handler's nested assignment of
						// null a no-op.
						this._TblArchiveTitle.Entity = null;
						previousValue.TblArchiveMains.Remove(this);
					}
					this._TblArchiveTitle.Entity = value;
					if ((value != null))
					{
						// The title's attach handler assigns this same title back; since the field
						// already holds it, that call does nothing.
						value.TblArchiveMains.Add(this);
						// Written to the field directly, since the ArchiveTitleID setter would
						// throw with a reference set.
						this._ArchiveTitleID = value.ArchiveTitleID;
					}
					else
					{
						// With no title the key falls back to 0.
						this._ArchiveTitleID = default(long);
					}
					this.SendPropertyChanged("TblArchiveTitle");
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
		/// Called by the set when a detail is added: raises this row's PropertyChanging, then
		/// points the detail at this row, which also copies ArchiveMainID into the detail.
		/// </summary>
		private void attach_TblArchiveDetails(TblArchiveDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblArchiveMain = this;
		}
		
		/// <summary>
		/// Called on removal: setting the detail's parent to null also resets its ArchiveMainID to
		/// 0.
		/// </summary>
		private void detach_TblArchiveDetails(TblArchiveDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblArchiveMain = null;
		}
	}
}
