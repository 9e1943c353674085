/*
 * Maps one row of the dbo.TblArchiveDetails table to an object that LINQ to SQL can load, track
 * and write back. The row holds a stored file's bytes, extension, name, path and type id, and
 * links to its parent TblArchiveMain row. Each property setter does nothing when the value is
 * unchanged; otherwise it raises PropertyChanging, stores the field, then raises PropertyChanged
 * with the property's name, so a DataContext can record the old value before the edit. The
 * ArchiveMainID column and the TblArchiveMain reference share one key, and the reference setter
 * keeps both in step with the parent's TblArchiveDetails set.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace BellaVan
{
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblArchiveDetails")]
	public class TblArchiveDetail : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name is passed to every PropertyChanging
		/// call, so nothing is allocated per change, but listeners learn only that the object is
		/// about to change, not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private long _ArchiveDetailsID;

		private string _ArchiveDetialsDescription;

		private System.Data.Linq.Binary _ArchiveFile;

		private string _ArchiveFileExtension;

		private int _FileTypeID;

		private string _FileName;

		private string _Path;

		private long _ArchiveMainID;

		/// <summary>
		/// Holds the parent TblArchiveMain; its HasLoadedOrAssignedValue flag records whether a
		/// parent was loaded or assigned, and the ArchiveMainID setter checks that flag.
		/// </summary>
		private EntityRef<TblArchiveMain> _TblArchiveMain;

		public TblArchiveDetail()
		{
			// Starts with no loaded or assigned parent, so ArchiveMainID can be set directly until
			// TblArchiveMain is assigned.
			this._TblArchiveMain = default(EntityRef<TblArchiveMain>);
		}

		/// <summary>
		/// Primary key filled by the database identity; AutoSync.OnInsert copies the new value back
		/// into this field after the row is inserted, so a new object reads 0 here until then
		/// unless set.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveDetailsID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long ArchiveDetailsID
		{
			get
			{
				return this._ArchiveDetailsID;
			}
			set
			{
				// Assigning the same value raises no events and leaves the entity unmarked as
				// changed.
				if ((this._ArchiveDetailsID != value))
				{
					// PropertyChanging must fire before the field changes so that a tracking
					// DataContext can take a copy of the old value.
					this.SendPropertyChanging();
					this._ArchiveDetailsID = value;
					this.SendPropertyChanged("ArchiveDetailsID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveDetialsDescription", DbType="NVarChar(MAX)")]
		public string ArchiveDetialsDescription
		{
			get
			{
				return this._ArchiveDetialsDescription;
			}
			set
			{
				if ((this._ArchiveDetialsDescription != value))
				{
					this.SendPropertyChanging();
					this._ArchiveDetialsDescription = value;
					this.SendPropertyChanged("ArchiveDetialsDescription");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this large binary column out of the concurrency comparison on
		/// update, so only the other columns are checked against the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveFile", DbType="VarBinary(MAX)", UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary ArchiveFile
		{
			get
			{
				return this._ArchiveFile;
			}
			set
			{
				if ((this._ArchiveFile != value))
				{
					this.SendPropertyChanging();
					this._ArchiveFile = value;
					this.SendPropertyChanged("ArchiveFile");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveFileExtension", DbType="VarChar(10)")]
		public string ArchiveFileExtension
		{
			get
			{
				return this._ArchiveFileExtension;
			}
			set
			{
				if ((this._ArchiveFileExtension != value))
				{
					this.SendPropertyChanging();
					this._ArchiveFileExtension = value;
					this.SendPropertyChanged("ArchiveFileExtension");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FileTypeID", DbType="Int NOT NULL")]
		public int FileTypeID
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
		
		/// <summary>
		/// CanBeNull=false tells LINQ to SQL the column is required, which matches the NOT NULL
		/// database type.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FileName", DbType="NVarChar(150) NOT NULL", CanBeNull=false)]
		public string FileName
		{
			get
			{
				return this._FileName;
			}
			set
			{
				if ((this._FileName != value))
				{
					this.SendPropertyChanging();
					this._FileName = value;
					this.SendPropertyChanged("FileName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Path", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		public string Path
		{
			get
			{
				return this._Path;
			}
			set
			{
				if ((this._Path != value))
				{
					this.SendPropertyChanging();
					this._Path = value;
					this.SendPropertyChanged("Path");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveMainID", DbType="BigInt NOT NULL")]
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
					// Once a parent object is loaded or assigned, changing the raw key would leave
					// the key and the reference naming different rows, so this throws; assign
					// TblArchiveMain instead.
					if (this._TblArchiveMain.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ArchiveMainID = value;
					this.SendPropertyChanged("ArchiveMainID");
				}
			}
		}

		/// <summary>
		/// Foreign-key side of the link: a detail belongs to the TblArchiveMain whose ArchiveMainID
		/// equals its own.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblArchiveMain_TblArchiveDetail", Storage="_TblArchiveMain", ThisKey="ArchiveMainID", OtherKey="ArchiveMainID", IsForeignKey=true)]
		public TblArchiveMain TblArchiveMain
		{
			get
			{
				return this._TblArchiveMain.Entity;
			}
			set
			{
				TblArchiveMain previousValue = this._TblArchiveMain.Entity;
				// Runs when the parent differs, or when nothing was loaded or assigned yet, so
				// even assigning null marks the reference as set.
				if (((previousValue != value) 
							|| (this._TblArchiveMain.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The field is cleared before Remove because Remove calls the parent's
						// detach handler, which sets this property to null again; with the field
						// already null, that nested call sees no change and returns.
						this._TblArchiveMain.Entity = null;
						previousValue.TblArchiveDetails.Remove(this);
					}
					this._TblArchiveMain.Entity = value;
					if ((value != null))
					{
						// Add calls the new parent's attach handler, which assigns this same
						// parent again; the field already holds it, so that inner call does
						// nothing.
						value.TblArchiveDetails.Add(this);
						// The key goes straight into the field because the ArchiveMainID setter
						// would throw now that a reference is set.
						this._ArchiveMainID = value.ArchiveMainID;
					}
					else
					{
						// With no parent the key falls back to 0.
						this._ArchiveMainID = default(long);
					}
					this.SendPropertyChanged("TblArchiveMain");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// The null check skips the call when no listener is attached; being virtual, a derived
		/// class can override how notice is given.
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
				// A fresh args object carries the changed property's name, unlike the shared empty
				// one sent before the change.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
