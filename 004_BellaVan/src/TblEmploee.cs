/*
 * Maps one row of dbo.TblEmploee for LINQ to SQL. Each row holds the customer record the employee
 * belongs to, PeronalCode and Password text, an insurance code, and Salary and OverTimePrice
 * amounts. It also holds the CoOverTime, CoNightWork, CoHoliday, CoDelay and CoAbsence values, a
 * start and end date, a picture and an active flag. CustomerID, MethodOfSalaryID and TypeOfWorkID
 * are each paired with an EntityRef. The reference setters keep the key, this object and the
 * parent's TblEmploees collection consistent. Every setter writes only on a real change, raising
 * PropertyChanging before and PropertyChanged after.
 */
namespace BellaVan
{
	using System.Data.Linq.Mapping;
	using System.Data.Linq;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblEmploee")]
    public class TblEmploee : INotifyPropertyChanging, INotifyPropertyChanged
    {

        /// <summary>
        /// One shared argument with an empty property name serves every PropertyChanging raise, so
        /// listeners are not told which property is changing.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _EmployeeID;

		/// <summary>
		/// BigInt key of the owning TblCustomer row; the TblCustomer setter keeps it equal to that
		/// customer's CustomerID.
		/// </summary>
		private long _CustomerID;

		private string _PeronalCode;

		/// <summary>
		/// The column allows up to 1500 characters and may be null, unlike PeronalCode.
		/// </summary>
		private string _Password;

		private long _InsuranceCode;

		private int _MethodOfSalaryID;

		/// <summary>
		/// Money and SmallMoney columns both map to decimal, and the setters check no range. The
		/// SmallMoney ones (MaxHoursOfDelay and the Co values) hold only -214,748.3648 to
		/// 214,748.3647 with four decimal places, so a value such as 300000 fails at the database.
		/// </summary>
		private decimal _Salary;

		private decimal _OverTimePrice;

		private decimal _MaxHoursOfDelay;

		/// <summary>
		/// A plain TinyInt with no association, unlike TypeOfWorkID, which is the key into
		/// TblEmploeeTypeOfWork; both hold 0 to 255.
		/// </summary>
		private byte _TypeOfWorkTime;

		private decimal _CoOverTime;

		private decimal _CoNightWork;

		private decimal _CoHoliday;

		private decimal _CoDelay;

		private decimal _CoAbsence;

		private byte _TypeOfWorkID;

		private System.Nullable<System.DateTime> _DateStart;

		private System.Nullable<System.DateTime> _DateEnd;

		private string _Description;

		/// <summary>
		/// Binary wraps the bytes of the Image column; null means no picture is stored.
		/// </summary>
		private System.Data.Linq.Binary _Pic;

		private bool _IsActive;

		private EntityRef<TblEmploeeTypeOfWork> _TblEmploeeTypeOfWork;

		private EntityRef<TblMethodOfSalary> _TblMethodOfSalary;

		private EntityRef<TblCustomer> _TblCustomer;

		public TblEmploee()
		{
			// Each reference starts unloaded and unassigned, so the three key setters accept
			// changes until a reference is loaded or set.
			this._TblEmploeeTypeOfWork = default(EntityRef<TblEmploeeTypeOfWork>);
			this._TblMethodOfSalary = default(EntityRef<TblMethodOfSalary>);
			this._TblCustomer = default(EntityRef<TblCustomer>);
		}
		
		/// <summary>
		/// Identity column: the database assigns it on insert and AutoSync.OnInsert copies it back
		/// into this property.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmployeeID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int EmployeeID
		{
			get
			{
				return this._EmployeeID;
			}
			set
			{
				if ((this._EmployeeID != value))
				{
					this.SendPropertyChanging();
					this._EmployeeID = value;
					this.SendPropertyChanged("EmployeeID");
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
					// Once the customer reference is loaded or assigned, the raw key may not
					// change on its own, so the setter throws. For example, after TblCustomer is
					// set, assigning CustomerID = 9 throws, and the customer must be replaced
					// through TblCustomer instead.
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
		
		/// <summary>
		/// CanBeNull=false marks the column as required, but the setter itself does not reject
		/// null; the NOT NULL applies when the row reaches the database.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PeronalCode", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
		public string PeronalCode
		{
			get
			{
				return this._PeronalCode;
			}
			set
			{
				if ((this._PeronalCode != value))
				{
					this.SendPropertyChanging();
					this._PeronalCode = value;
					this.SendPropertyChanged("PeronalCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Password", DbType="NVarChar(1500)")]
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
		
		/// <summary>
		/// Plain BigInt with no association; any long is accepted here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InsuranceCode", DbType="BigInt NOT NULL")]
		public long InsuranceCode
		{
			get
			{
				return this._InsuranceCode;
			}
			set
			{
				if ((this._InsuranceCode != value))
				{
					this.SendPropertyChanging();
					this._InsuranceCode = value;
					this.SendPropertyChanged("InsuranceCode");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MethodOfSalaryID", DbType="Int NOT NULL")]
		public int MethodOfSalaryID
		{
			get
			{
				return this._MethodOfSalaryID;
			}
			set
			{
				if ((this._MethodOfSalaryID != value))
				{
					// Same guard as CustomerID, tied to the TblMethodOfSalary reference.
					if (this._TblMethodOfSalary.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._MethodOfSalaryID = value;
					this.SendPropertyChanged("MethodOfSalaryID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Salary", DbType="Money NOT NULL")]
		public decimal Salary
		{
			get
			{
				return this._Salary;
			}
			set
			{
				if ((this._Salary != value))
				{
					this.SendPropertyChanging();
					this._Salary = value;
					this.SendPropertyChanged("Salary");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OverTimePrice", DbType="Money NOT NULL")]
		public decimal OverTimePrice
		{
			get
			{
				return this._OverTimePrice;
			}
			set
			{
				if ((this._OverTimePrice != value))
				{
					this.SendPropertyChanging();
					this._OverTimePrice = value;
					this.SendPropertyChanged("OverTimePrice");
				}
			}
		}
		
		/// <summary>
		/// Stored as SmallMoney, so despite holding hours it has four decimal places and the
		/// SmallMoney range.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MaxHoursOfDelay", DbType="SmallMoney NOT NULL")]
		public decimal MaxHoursOfDelay
		{
			get
			{
				return this._MaxHoursOfDelay;
			}
			set
			{
				if ((this._MaxHoursOfDelay != value))
				{
					this.SendPropertyChanging();
					this._MaxHoursOfDelay = value;
					this.SendPropertyChanged("MaxHoursOfDelay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TypeOfWorkTime", DbType="TinyInt NOT NULL")]
		public byte TypeOfWorkTime
		{
			get
			{
				return this._TypeOfWorkTime;
			}
			set
			{
				if ((this._TypeOfWorkTime != value))
				{
					this.SendPropertyChanging();
					this._TypeOfWorkTime = value;
					this.SendPropertyChanged("TypeOfWorkTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CoOverTime", DbType="SmallMoney NOT NULL")]
		public decimal CoOverTime
		{
			get
			{
				return this._CoOverTime;
			}
			set
			{
				if ((this._CoOverTime != value))
				{
					this.SendPropertyChanging();
					this._CoOverTime = value;
					this.SendPropertyChanged("CoOverTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CoNightWork", DbType="SmallMoney NOT NULL")]
		public decimal CoNightWork
		{
			get
			{
				return this._CoNightWork;
			}
			set
			{
				if ((this._CoNightWork != value))
				{
					this.SendPropertyChanging();
					this._CoNightWork = value;
					this.SendPropertyChanged("CoNightWork");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CoHoliday", DbType="SmallMoney NOT NULL")]
		public decimal CoHoliday
		{
			get
			{
				return this._CoHoliday;
			}
			set
			{
				if ((this._CoHoliday != value))
				{
					this.SendPropertyChanging();
					this._CoHoliday = value;
					this.SendPropertyChanged("CoHoliday");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CoDelay", DbType="SmallMoney NOT NULL")]
		public decimal CoDelay
		{
			get
			{
				return this._CoDelay;
			}
			set
			{
				if ((this._CoDelay != value))
				{
					this.SendPropertyChanging();
					this._CoDelay = value;
					this.SendPropertyChanged("CoDelay");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CoAbsence", DbType="SmallMoney NOT NULL")]
		public decimal CoAbsence
		{
			get
			{
				return this._CoAbsence;
			}
			set
			{
				if ((this._CoAbsence != value))
				{
					this.SendPropertyChanging();
					this._CoAbsence = value;
					this.SendPropertyChanged("CoAbsence");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TypeOfWorkID", DbType="TinyInt NOT NULL")]
		public byte TypeOfWorkID
		{
			get
			{
				return this._TypeOfWorkID;
			}
			set
			{
				if ((this._TypeOfWorkID != value))
				{
					// Same guard, tied to the TblEmploeeTypeOfWork reference.
					if (this._TblEmploeeTypeOfWork.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._TypeOfWorkID = value;
					this.SendPropertyChanged("TypeOfWorkID");
				}
			}
		}
		
		/// <summary>
		/// SQL DateTime keeps the time of day but has a narrower range than .NET DateTime, so very
		/// early values such as DateTime.MinValue fail when saved.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateStart", DbType="DateTime")]
		public System.Nullable<System.DateTime> DateStart
		{
			get
			{
				return this._DateStart;
			}
			set
			{
				if ((this._DateStart != value))
				{
					this.SendPropertyChanging();
					this._DateStart = value;
					this.SendPropertyChanged("DateStart");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateEnd", DbType="DateTime")]
		public System.Nullable<System.DateTime> DateEnd
		{
			get
			{
				return this._DateEnd;
			}
			set
			{
				if ((this._DateEnd != value))
				{
					this.SendPropertyChanging();
					this._DateEnd = value;
					this.SendPropertyChanged("DateEnd");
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
		/// UpdateCheck.Never leaves the picture out of the optimistic concurrency comparison on
		/// update. A large image is therefore not sent back in the WHERE clause, and a change to it
		/// elsewhere does not raise a conflict.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Pic", DbType="Image", UpdateCheck=UpdateCheck.Never)]
		public System.Data.Linq.Binary Pic
		{
			get
			{
				return this._Pic;
			}
			set
			{
				if ((this._Pic != value))
				{
					this.SendPropertyChanging();
					this._Pic = value;
					this.SendPropertyChanged("Pic");
				}
			}
		}
		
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblEmploeeTypeOfWork_TblEmploee", Storage="_TblEmploeeTypeOfWork", ThisKey="TypeOfWorkID", OtherKey="TypeOfWorkID", IsForeignKey=true)]
		public TblEmploeeTypeOfWork TblEmploeeTypeOfWork
		{
			get
			{
				return this._TblEmploeeTypeOfWork.Entity;
			}
			set
			{
				TblEmploeeTypeOfWork previousValue = this._TblEmploeeTypeOfWork.Entity;
				// The second test lets the first assignment through even when it repeats the
				// current work type or is null, so that call still marks the reference as assigned
				// and sets the key.
				if (((previousValue != value) 
							|| (this._TblEmploeeTypeOfWork.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the old work type removes this employee.
						// Any call back into this setter with null during Remove finds both values
						// null on an assigned reference and does nothing.
						this._TblEmploeeTypeOfWork.Entity = null;
						previousValue.TblEmploees.Remove(this);
					}
					this._TblEmploeeTypeOfWork.Entity = value;
					if ((value != null))
					{
						value.TblEmploees.Add(this);
						// The field is written directly because the TypeOfWorkID setter would
						// throw on the now-assigned reference; a work type whose TypeOfWorkID is 3
						// sets the byte key to 3.
						this._TypeOfWorkID = value.TypeOfWorkID;
					}
					else
					{
						// Clearing the work type resets the key to 0 on a NOT NULL column.
						this._TypeOfWorkID = default(byte);
					}
					this.SendPropertyChanged("TblEmploeeTypeOfWork");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblMethodOfSalary_TblEmploee", Storage="_TblMethodOfSalary", ThisKey="MethodOfSalaryID", OtherKey="MethodOfSalaryID", IsForeignKey=true)]
		public TblMethodOfSalary TblMethodOfSalary
		{
			get
			{
				return this._TblMethodOfSalary.Entity;
			}
			set
			{
				TblMethodOfSalary previousValue = this._TblMethodOfSalary.Entity;
				// Same flow as TblEmploeeTypeOfWork. The old salary method's TblEmploees loses
				// this employee, the new one gains it, and MethodOfSalaryID is copied from it or
				// reset to 0.
				if (((previousValue != value) 
							|| (this._TblMethodOfSalary.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblMethodOfSalary.Entity = null;
						previousValue.TblEmploees.Remove(this);
					}
					this._TblMethodOfSalary.Entity = value;
					if ((value != null))
					{
						value.TblEmploees.Add(this);
						this._MethodOfSalaryID = value.MethodOfSalaryID;
					}
					else
					{
						this._MethodOfSalaryID = default(int);
					}
					this.SendPropertyChanged("TblMethodOfSalary");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="TblCustomer_TblEmploee", Storage="_TblCustomer", ThisKey="CustomerID", OtherKey="CustomerID", IsForeignKey=true)]
		public TblCustomer TblCustomer
		{
			get
			{
				return this._TblCustomer.Entity;
			}
			set
			{
				TblCustomer previousValue = this._TblCustomer.Entity;
				// Same flow again for the owning customer. The first assignment always passes, and
				// the previous customer's TblEmploees loses this employee before the new one gains
				// it.
				if (((previousValue != value) 
							|| (this._TblCustomer.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._TblCustomer.Entity = null;
						previousValue.TblEmploees.Remove(this);
					}
					this._TblCustomer.Entity = value;
					if ((value != null))
					{
						value.TblEmploees.Add(this);
						// Written directly for the same reason as the other keys; a customer with
						// CustomerID 40 leaves this field at 40.
						this._CustomerID = value.CustomerID;
					}
					else
					{
						// The long key resets to 0L when the customer is cleared.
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
		protected virtual void SendPropertyChanging() {
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null))
			{
				// A new argument carrying the property name is built for each raise, unlike the
				// shared changing argument.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
    }
    
}
