/*
 * Maps one row of dbo.TblServices for LINQ to SQL. Each row links a car, a color and a customer
 * through CarID, ColorID and CustomerID, and adds car number, chassis and certificate text, a
 * start and end date and an active flag. Each setter writes only on a real change, raising
 * PropertyChanging before and PropertyChanged after. Every foreign key is held twice, as a plain
 * key field and as an EntityRef. The reference setters keep the key, this object and the parent's
 * TblServices collection consistent. Once a reference is loaded or assigned, its key can change
 * only through that reference.
 */
namespace BellaVan
{
	using System.Data.Linq.Mapping;
	using System.Data.Linq;
	using System.ComponentModel;
	using System;


	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblServices")]
	public class TblService : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared for every PropertyChanging raise; the empty name tells listeners the object is
		/// changing without naming the property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _ServiceID;

		private long _CustomerID;

		private int _CarID;

		private string _CarNumber;

		private System.Nullable<int> _CarModel;

		private int _ColorID;

		private System.Nullable<System.DateTime> _StartDate;

		private System.Nullable<System.DateTime> _EndDate;

		private bool _IsActive;

		private string _CertificateNumber;

		private string _ChassisNumber;

		private string _Description;

		/// <summary>
		/// EntityRef is a struct whose HasLoadedOrAssignedValue stays false until Entity is loaded
		/// or set; the key setters and the reference setters below both test it.
		/// </summary>
		private EntityRef<TblCar> _TblCar;

		private EntityRef<TblColor> _TblColor;

		private EntityRef<TblCustomer> _TblCustomer;

		public TblService()
		{
			// default leaves each reference unloaded and unassigned, so the three key setters
			// accept changes until a reference is loaded or set.
			this._TblCar = default(EntityRef<TblCar>);
			this._TblColor = default(EntityRef<TblColor>);
			this._TblCustomer = default(EntityRef<TblCustomer>);
		}

		/// <summary>
		/// Identity column: the database assigns it on insert and AutoSync.OnInsert copies it back
		/// into this property.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ServiceID
		{
			get
			{
				return this._ServiceID;
			}
			set
			{
				if ((this._ServiceID != value))
				{
					this.SendPropertyChanging();
					this._ServiceID = value;
					this.SendPropertyChanged("ServiceID");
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
					// Once the customer reference is loaded or assigned, changing only the raw key
					// would let the two disagree, so the setter throws. For example, after
					// TblCustomer has been set, assigning CustomerID = 7 throws, and the customer
					// must be changed through TblCustomer instead. Setting the same value skips
					// this block and does not throw.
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CarID", DbType="Int NOT NULL")]
		public int CarID
		{
			get
			{
				return this._CarID;
			}
			set
			{
				if ((this._CarID != value))
				{
					// Same guard as CustomerID, tied to the TblCar reference.
					if (this._TblCar.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._CarID = value;
					this.SendPropertyChanged("CarID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CarNumber", DbType="NVarChar(50)")]
		public string CarNumber
		{
			get
			{
				return this._CarNumber;
			}
			set
			{
				if ((this._CarNumber != value))
				{
					this.SendPropertyChanging();
					this._CarNumber = value;
					this.SendPropertyChanged("CarNumber");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CarModel", DbType="Int")]
		public System.Nullable<int> CarModel
		{
			get
			{
				return this._CarModel;
			}
			set
			{
				// The nullable comparison is lifted: null against null counts as equal and raises
				// nothing, while null against any number counts as a change.
				if ((this._CarModel != value))
				{
					this.SendPropertyChanging();
					this._CarModel = value;
					this.SendPropertyChanged("CarModel");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ColorID", DbType="Int NOT NULL")]
		public int ColorID
		{
			get
			{
				return this._ColorID;
			}
			set
			{
				if ((this._ColorID != value))
				{
					// Same guard, tied to the TblColor reference.
					if (this._TblColor.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._ColorID = value;
					this.SendPropertyChanged("ColorID");
				}
			}
		}

		/// <summary>
		/// The SQL Date type keeps only the day, so any time of day set here is not kept when the
		/// row is saved.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StartDate", DbType="Date")]
		public System.Nullable<System.DateTime> StartDate
		{
			get
			{
				return this._StartDate;
			}
			set
			{
				if ((this._StartDate != value))
				{
					this.SendPropertyChanging();
					this._StartDate = value;
					this.SendPropertyChanged("StartDate");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EndDate", DbType="Date")]
		public System.Nullable<System.DateTime> EndDate
		{
			get
			{
				return this._EndDate;
			}
			set
			{
				if ((this._EndDate != value))
				{
					this.SendPropertyChanging();
					this._EndDate = value;
					this.SendPropertyChanged("EndDate");
				}
			}
		}

		/// <summary>
		/// NOT NULL bit mapped to bool; a new object starts false until set.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsActive", DbType="Bit NOT NULL")]
		public bool IsActive
		{
			get
			{
				return this._IsActive;
			}
			set
			{
				if ((this._IsActive != value))
				{
					this.SendPropertyChanging();
					this._IsActive = value;
					this.SendPropertyChanged("IsActive");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CertificateNumber", DbType="NVarChar(50)")]
		public string CertificateNumber
		{
			get
			{
				return this._CertificateNumber;
			}
			set
			{
				if ((this._CertificateNumber != value))
				{
					this.SendPropertyChanging();
					this._CertificateNumber = value;
					this.SendPropertyChanged("CertificateNumber");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ChassisNumber", DbType="NVarChar(50)")]
		public string ChassisNumber
		{
			get
			{
				return this._ChassisNumber;
			}
			set
			{
				if ((this._ChassisNumber != value))
				{
					this.SendPropertyChanging();
					this._ChassisNumber = value;
					this.SendPropertyChanged("ChassisNumber");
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCar_TblService", Storage="_TblCar", ThisKey="CarID", OtherKey="CarID", IsForeignKey=true)]
		public TblCar TblCar
		{
			get
			{
				return this._TblCar.Entity;
			}
			set
			{
				TblCar previousValue = this._TblCar.Entity;
				// The second test lets the first assignment through even when it repeats the
				// current car or is null, so that call still marks the reference as assigned and
				// stores the key.
				if (((previousValue != value) 
							|| (this._TblCar.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the old car's collection removes this
						// service. Any call back into this setter with null during Remove then
						// finds both values null on an assigned reference and does nothing.
						this._TblCar.Entity = null;
						previousValue.TblServices.Remove(this);
					}
					this._TblCar.Entity = value;
					if ((value != null))
					{
						value.TblServices.Add(this);
						// The key field is written directly, not through CarID, because the CarID
						// setter would now throw on the assigned reference. For example, assigning
						// a car whose CarID is 12 sets CarID to 12, with events raised only for
						// TblCar.
						this._CarID = value.CarID;
					}
					else
					{
						// Clearing the car resets the key to 0. The column is NOT NULL, so a
						// service saved in this state carries CarID 0.
						this._CarID = default(int);
					}
					this.SendPropertyChanged("TblCar");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblColor_TblService", Storage="_TblColor", ThisKey="ColorID", OtherKey="ColorID", IsForeignKey=true)]
		public TblColor TblColor
		{
			get
			{
				return this._TblColor.Entity;
			}
			set
			{
				TblColor previousValue = this._TblColor.Entity;
				// Same flow as TblCar. The first assignment always passes, the old color's
				// TblServices loses this service and the new color's gains it. ColorID is then
				// copied from the new color or reset to 0.
				if (((previousValue != value) 
							|| (this._TblColor.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblColor.Entity = null;
						previousValue.TblServices.Remove(this);
					}
					this._TblColor.Entity = value;
					if ((value != null))
					{
						value.TblServices.Add(this);
						this._ColorID = value.ColorID;
					}
					else
					{
						this._ColorID = default(int);
					}
					this.SendPropertyChanged("TblColor");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblService", Storage="_TblCustomer", ThisKey="CustomerID", OtherKey="CustomerID", IsForeignKey=true)]
		public TblCustomer TblCustomer
		{
			get
			{
				return this._TblCustomer.Entity;
			}
			set
			{
				TblCustomer previousValue = this._TblCustomer.Entity;
				if (((previousValue != value) 
							|| (this._TblCustomer.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblCustomer.Entity = null;
						previousValue.TblServices.Remove(this);
					}
					this._TblCustomer.Entity = value;
					if ((value != null))
					{
						value.TblServices.Add(this);
						// Written directly for the same reason as CarID; a customer with
						// CustomerID 40 leaves this field at 40.
						this._CustomerID = value.CustomerID;
					}
					else
					{
						// CustomerID is a long here, so clearing the customer resets it to 0L.
						this._CustomerID = default(long);
					}
					this.SendPropertyChanged("TblCustomer");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Runs before every field write, so LINQ to SQL change tracking can note the entity as
		/// modified while the old value is still in place; with no subscriber nothing is raised.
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
				// A new argument carrying the property name is built for each raise, unlike the
				// shared changing argument.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
