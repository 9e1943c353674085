/*
 * Maps a dbo.TblFestivalDetails row for LINQ to SQL: one serial-numbered line under a TblFestival,
 * pointing at a TblProduct and carrying a JobCode. FestivalID and ProductID are foreign keys, each
 * paired with an EntityRef. Each reference setter copies the parent's id into the key and adds
 * this row to the parent's TblFestivalDetails collection. TblFestival's attach and detach
 * callbacks call back into the TblFestival setter here, so that setter has to tolerate being
 * re-entered with the value it already stores.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblFestivalDetails")]
	public class TblFestivalDetail : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _FestivalDetailsID;
		
		private string _SerialNumber;
		
		private long _FestivalID;
		
		private long _ProductID;
		
		private long _JobCode;
		
		private EntityRef<TblFestival> _TblFestival;
		
		private EntityRef<TblProduct> _TblProduct;
		
		public TblFestivalDetail()
		{
			this._TblFestival = default(EntityRef<TblFestival>);
			this._TblProduct = default(EntityRef<TblProduct>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FestivalDetailsID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long FestivalDetailsID
		{
			get
			{
				return this._FestivalDetailsID;
			}
			set
			{
				if ((this._FestivalDetailsID != value))
				{
					this.SendPropertyChanging();
					this._FestivalDetailsID = value;
					this.SendPropertyChanged("FestivalDetailsID");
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
				// The != test compares string contents, so assigning an equal string raises no
				// events.
				if ((this._SerialNumber != value))
				{
					this.SendPropertyChanging();
					this._SerialNumber = value;
					this.SendPropertyChanged("SerialNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FestivalID", DbType="BigInt NOT NULL")]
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
					// Throws once TblFestival is loaded or assigned. For a detail fetched with its
					// festival, a move to another festival must go through the TblFestival
					// property.
					if (this._TblFestival.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._FestivalID = value;
					this.SendPropertyChanged("FestivalID");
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_JobCode", DbType="BigInt NOT NULL")]
		public long JobCode
		{
			get
			{
				return this._JobCode;
			}
			set
			{
				if ((this._JobCode != value))
				{
					this.SendPropertyChanging();
					this._JobCode = value;
					this.SendPropertyChanged("JobCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblFestival_TblFestivalDetail", Storage="_TblFestival", ThisKey="FestivalID", OtherKey="FestivalID", IsForeignKey=true)]
		public TblFestival TblFestival
		{
			get
			{
				return this._TblFestival.Entity;
			}
			set
			{
				TblFestival previousValue = this._TblFestival.Entity;
				if (((previousValue != value) 
							|| (this._TblFestival.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing first matters because Remove runs detach_TblFestivalDetails,
						// which sets this property to null. With the reference already null and
						// assigned, that inner call is a no-op instead of a second removal.
						this._TblFestival.Entity = null;
						previousValue.TblFestivalDetails.Remove(this);
					}
					// Worked path for detail.TblFestival = f: f is stored here first, then
					// f.TblFestivalDetails.Add(detail) runs attach_TblFestivalDetails, which
					// assigns detail.TblFestival = f again. The re-entered setter sees
					// previousValue equal to f on an assigned reference and skips, and only
					// afterwards is _FestivalID copied from f.
					this._TblFestival.Entity = value;
					if ((value != null))
					{
						value.TblFestivalDetails.Add(this);
						// The key is read from the parent at assignment time, so a festival whose
						// FestivalID is still 0 before insert gives 0 here.
						this._FestivalID = value.FestivalID;
					}
					else
					{
						this._FestivalID = default(long);
					}
					this.SendPropertyChanged("TblFestival");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblProduct_TblFestivalDetail", Storage="_TblProduct", ThisKey="ProductID", OtherKey="ProductID", IsForeignKey=true)]
		public TblProduct TblProduct
		{
			get
			{
				return this._TblProduct.Entity;
			}
			set
			{
				TblProduct previousValue = this._TblProduct.Entity;
				// The product side follows the same order against TblProduct's TblFestivalDetails
				// collection, whose add and remove handling belongs to that class.
				if (((previousValue != value) 
							|| (this._TblProduct.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblProduct.Entity = null;
						previousValue.TblFestivalDetails.Remove(this);
					}
					this._TblProduct.Entity = value;
					if ((value != null))
					{
						value.TblFestivalDetails.Add(this);
						this._ProductID = value.ProductID;
					}
					else
					{
						// With no product the key falls back to 0, not a missing value.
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
}
#pragma warning restore 1591
