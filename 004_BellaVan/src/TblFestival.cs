/*
 * Maps a dbo.TblFestival row for LINQ to SQL: a dated entry tied to one store through StoreID,
 * with a CustomerID column that has no association here. It owns a set of TblFestivalDetail rows.
 * The TblStore reference keeps StoreID in step and moves this row between stores' TblFestivals
 * collections. Adding to or removing from TblFestivalDetails runs attach_TblFestivalDetails or
 * detach_TblFestivalDetails, which set the detail's TblFestival, so each side of the link updates
 * the other.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblFestival")]
	public class TblFestival : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _FestivalID;
		
		private System.DateTime _FestivalDate;
		
		private long _CustomerID;
		
		private int _StoreID;
		
		private EntitySet<TblFestivalDetail> _TblFestivalDetails;
		
		private EntityRef<TblStore> _TblStore;
		
		public TblFestival()
		{
			// The callbacks are fixed here at construction. Every Add or Remove on the set,
			// including one made by a detail's own TblFestival setter, re-points that detail at
			// this festival or away from it.
			this._TblFestivalDetails = new EntitySet<TblFestivalDetail>(new Action<TblFestivalDetail>(this.attach_TblFestivalDetails), new Action<TblFestivalDetail>(this.detach_TblFestivalDetails));
			this._TblStore = default(EntityRef<TblStore>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FestivalID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long FestivalID
		{
			get
			{
				return this._FestivalID;
			}
			set
			{
				if ((this._FestivalID != value))
				{
					this.SendPropertyChanging();
					this._FestivalID = value;
					this.SendPropertyChanged("FestivalID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FestivalDate", DbType="Date NOT NULL")]
		public System.DateTime FestivalDate
		{
			get
			{
				return this._FestivalDate;
			}
			set
			{
				if ((this._FestivalDate != value))
				{
					this.SendPropertyChanging();
					this._FestivalDate = value;
					this.SendPropertyChanged("FestivalDate");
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
					// No reference guards this key, so it can be set freely; nothing in this class
					// checks it against a customer.
					this.SendPropertyChanging();
					this._CustomerID = value;
					this.SendPropertyChanged("CustomerID");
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblFestival_TblFestivalDetail", Storage="_TblFestivalDetails", ThisKey="FestivalID", OtherKey="FestivalID")]
		public EntitySet<TblFestivalDetail> TblFestivalDetails
		{
			get
			{
				return this._TblFestivalDetails;
			}
			set
			{
				// Assign copies the given entities into the existing set instead of replacing the
				// field, so the attach and detach callbacks set in the constructor stay in force.
				this._TblFestivalDetails.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblStore_TblFestival", Storage="_TblStore", ThisKey="StoreID", OtherKey="StoreID", IsForeignKey=true)]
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
						previousValue.TblFestivals.Remove(this);
					}
					this._TblStore.Entity = value;
					if ((value != null))
					{
						value.TblFestivals.Add(this);
						this._StoreID = value.StoreID;
					}
					else
					{
						// StoreID is an int, so detaching from a store leaves 0, not a null key.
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
		
		/// <summary>
		/// Called by the set on Add. It first raises PropertyChanging on the festival itself, since
		/// gaining a child counts as a change to it. It then hands the link to the detail's
		/// TblFestival setter, which writes the detail's FestivalID.
		/// </summary>
		private void attach_TblFestivalDetails(TblFestivalDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblFestival = this;
		}
		
		/// <summary>
		/// Runs on Remove. Setting the detail's festival to null resets its FestivalID to 0, so a
		/// removed detail no longer carries this festival's key.
		/// </summary>
		private void detach_TblFestivalDetails(TblFestivalDetail entity)
		{
			this.SendPropertyChanging();
			entity.TblFestival = null;
		}
	}
}
#pragma warning restore 1591
