/*
 * Maps a row of dbo.TblArchiveTitle, a named entry with a parent id, a description, an optional
 * creation date and an importance id, and forms the parent side of the link to TblArchiveMain rows
 * through ArchiveTitleID. Each scalar setter acts only when the value differs: it raises
 * PropertyChanging, stores the value and raises PropertyChanged. The TblArchiveMains set calls
 * back into each main row's TblArchiveTitle property on add and remove, so each child's reference
 * and key follow its membership in the set.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace BellaVan
{
    [global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblArchiveTitle")]
	public class TblArchiveTitle : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared empty-name args reused for every PropertyChanging event of this type.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private long _ArchiveTitleID;

		private long _ArchiveTitleParentID;

		private string _ArchiveTitleName;

		private string _ArchiveDescription;

		private System.Nullable<System.DateTime> _DateOfCreate;

		private int _ImportanceID;

		/// <summary>
		/// Main rows whose ArchiveTitleID matches this title; built in the constructor with add and
		/// remove callbacks.
		/// </summary>
		private EntitySet<TblArchiveMain> _TblArchiveMains;

		public TblArchiveTitle()
		{
			// Wiring the callbacks here means adding a main row sets its TblArchiveTitle to this
			// object, and removing one clears it.
			this._TblArchiveMains = new EntitySet<TblArchiveMain>(new Action<TblArchiveMain>(this.attach_TblArchiveMains), new Action<TblArchiveMain>(this.detach_TblArchiveMains));
		}

		/// <summary>
		/// Database identity key, copied back into this field after insert; main rows attached
		/// before then copy its current value.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveTitleID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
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
					this.SendPropertyChanging();
					this._ArchiveTitleID = value;
					this.SendPropertyChanged("ArchiveTitleID");
				}
			}
		}
		
		/// <summary>
		/// A plain NOT NULL column with no association declared, so LINQ to SQL links it to no
		/// object and a new title saves 0 unless set.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveTitleParentID", DbType="BigInt NOT NULL")]
		public long ArchiveTitleParentID
		{
			get
			{
				return this._ArchiveTitleParentID;
			}
			set
			{
				if ((this._ArchiveTitleParentID != value))
				{
					this.SendPropertyChanging();
					this._ArchiveTitleParentID = value;
					this.SendPropertyChanged("ArchiveTitleParentID");
				}
			}
		}
		
		/// <summary>
		/// Required name, up to 250 characters by its column type.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ArchiveTitleName", DbType="NVarChar(250) NOT NULL", CanBeNull=false)]
		public string ArchiveTitleName
		{
			get
			{
				return this._ArchiveTitleName;
			}
			set
			{
				if ((this._ArchiveTitleName != value))
				{
					this.SendPropertyChanging();
					this._ArchiveTitleName = value;
					this.SendPropertyChanged("ArchiveTitleName");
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
		
		/// <summary>
		/// Nullable date: null maps to SQL NULL, and the setter treats null versus a date as a
		/// change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateOfCreate", DbType="DateTime")]
		public System.Nullable<System.DateTime> DateOfCreate
		{
			get
			{
				return this._DateOfCreate;
			}
			set
			{
				if ((this._DateOfCreate != value))
				{
					this.SendPropertyChanging();
					this._DateOfCreate = value;
					this.SendPropertyChanged("DateOfCreate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ImportanceID", DbType="Int NOT NULL")]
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

		/// <summary>
		/// Parent side of the link to TblArchiveMain; IsForeignKey is absent because the key is
		/// stored in each main row.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblArchiveTitle_TblArchiveMain", Storage="_TblArchiveMains", ThisKey="ArchiveTitleID", OtherKey="ArchiveTitleID")]
		public EntitySet<TblArchiveMain> TblArchiveMains
		{
			get
			{
				return this._TblArchiveMains;
			}
			set
			{
				// Assign fills the existing set from the given items rather than replacing the
				// field, so the callbacks set in the constructor stay attached.
				this._TblArchiveMains.Assign(value);
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Skips the call when no listener is attached.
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
		/// Called when a main row is added: raises this title's PropertyChanging, then points the
		/// row at this title, which also copies ArchiveTitleID into it.
		/// </summary>
		private void attach_TblArchiveMains(TblArchiveMain entity)
		{
			this.SendPropertyChanging();
			entity.TblArchiveTitle = this;
		}
		
		/// <summary>
		/// Called on removal: setting the row's title to null also resets its ArchiveTitleID to 0.
		/// </summary>
		private void detach_TblArchiveMains(TblArchiveMain entity)
		{
			this.SendPropertyChanging();
			entity.TblArchiveTitle = null;
		}
	}
}
