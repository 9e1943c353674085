/*
 * Maps a dbo.TblCustomerRelation row for LINQ to SQL as a link between two customers. CustomerID
 * and LinkToCustomerID each point at TblCustomer through a separate EntityRef. The scalar setters
 * raise PropertyChanging before writing and PropertyChanged after, and only when the value
 * differs. The two reference setters keep each key equal to the referenced customer's CustomerID.
 * They also move this row between that customer's TblCustomerRelations or TblCustomerRelations1
 * collection.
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

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblCustomerRelation")]
	public class TblCustomerRelation : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared args object with an empty property name serves every PropertyChanging raise,
		/// so listeners learn that the entity is about to change but not which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _RelationID;
		
		private long _CustomerID;
		
		private long _LinkToCustomerID;
		
		private byte _Recycle;
		
		private EntityRef<TblCustomer> _TblCustomer;
		
		private EntityRef<TblCustomer> _TblCustomer1;
		
		public TblCustomerRelation()
		{
			this._TblCustomer = default(EntityRef<TblCustomer>);
			this._TblCustomer1 = default(EntityRef<TblCustomer>);
		}
		
		/// <summary>
		/// The database generates this key, and AutoSync.OnInsert copies it back into the property
		/// after an insert, so an unsaved row still holds 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RelationID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long RelationID
		{
			get
			{
				return this._RelationID;
			}
			set
			{
				if ((this._RelationID != value))
				{
					this.SendPropertyChanging();
					this._RelationID = value;
					this.SendPropertyChanged("RelationID");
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
					// Once the customer reference is loaded or assigned, a raw key change would
					// disagree with it, so this throws. Change the customer through the
					// TblCustomer property instead, which writes _CustomerID directly.
					if (this._TblCustomer.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CustomerID = value;
					this.SendPropertyChanged("CustomerID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LinkToCustomerID", DbType="BigInt NOT NULL")]
		public long LinkToCustomerID
		{
			get
			{
				return this._LinkToCustomerID;
			}
			set
			{
				if ((this._LinkToCustomerID != value))
				{
					if (this._TblCustomer1.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._LinkToCustomerID = value;
					this.SendPropertyChanged("LinkToCustomerID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Recycle", DbType="TinyInt NOT NULL")]
		public byte Recycle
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblCustomerRelation", Storage="_TblCustomer", ThisKey="CustomerID", OtherKey="CustomerID", IsForeignKey=true)]
		public TblCustomer TblCustomer
		{
			get
			{
				return this._TblCustomer.Entity;
			}
			set
			{
				TblCustomer previousValue = this._TblCustomer.Entity;
				// The second test admits a first assignment equal to the current value, such as
				// null on a fresh reference, so the key is still written and the reference counts
				// as assigned.
				if (((previousValue != value) 
							|| (this._TblCustomer.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblCustomer.Entity = null;
						previousValue.TblCustomerRelations.Remove(this);
					}
					// The entity is stored before Add. If the collection's add handling sets this
					// row's TblCustomer back, the re-entered setter then sees the same value on an
					// assigned reference and returns at once.
					this._TblCustomer.Entity = value;
					if ((value != null))
					{
						value.TblCustomerRelations.Add(this);
						// A customer with CustomerID 42 sets this row's CustomerID to 42,
						// bypassing the guarded setter.
						this._CustomerID = value.CustomerID;
					}
					else
					{
						// Clearing the reference resets the key to 0.
						this._CustomerID = default(long);
					}
					this.SendPropertyChanged("TblCustomer");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblCustomerRelation1", Storage="_TblCustomer1", ThisKey="LinkToCustomerID", OtherKey="CustomerID", IsForeignKey=true)]
		public TblCustomer TblCustomer1
		{
			get
			{
				return this._TblCustomer1.Entity;
			}
			set
			{
				TblCustomer previousValue = this._TblCustomer1.Entity;
				if (((previousValue != value) 
							|| (this._TblCustomer1.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblCustomer1.Entity = null;
						previousValue.TblCustomerRelations1.Remove(this);
					}
					this._TblCustomer1.Entity = value;
					if ((value != null))
					{
						value.TblCustomerRelations1.Add(this);
						this._LinkToCustomerID = value.CustomerID;
					}
					else
					{
						this._LinkToCustomerID = default(long);
					}
					this.SendPropertyChanged("TblCustomer1");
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
