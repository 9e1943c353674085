/*
 * Maps a row of dbo.TblOption, a named entry that carries a number, a date-time, text and a
 * boolean value side by side, plus a description, a ControlVal string and an int parent id. No
 * associations are declared, so OptionParentID is a plain column and no object reference follows
 * it. Each setter acts only when the new value differs: it raises PropertyChanging, stores the
 * value and raises PropertyChanged, which lets a DataContext track edits. Number, boolean and
 * parent id are NOT NULL value types, so a new object saves 0, false and 0 for them unless they
 * are set.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace BellaVan
{
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.TblOption")]
	public class TblOption : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared empty-name args reused for every PropertyChanging event of this type.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private int _OptionID;

		private int _OptionParentID;

		private string _OptionName;

		private decimal _OptionValueNumber;

		private System.Nullable<System.DateTime> _OptionValueDateTime;

		private string _OptionValueText;

		private bool _OptionValueBoolean;

		private string _OptionDescription;
		
		private string _ControlVal;

		/// <summary>
		/// No association fields exist, so the constructor has nothing to set up.
		/// </summary>
		public TblOption()
		{
		}

		/// <summary>
		/// Int identity key, unlike the BigInt keys of the archive tables; AutoSync.OnInsert copies
		/// the new value back after insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OptionID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int OptionID
		{
			get
			{
				return this._OptionID;
			}
			set
			{
				if ((this._OptionID != value))
				{
					this.SendPropertyChanging();
					this._OptionID = value;
					this.SendPropertyChanged("OptionID");
				}
			}
		}

		/// <summary>
		/// Plain column with no association, so no reference object or foreign-key check guards it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OptionParentID", DbType="Int NOT NULL")]
		public int OptionParentID
		{
			get
			{
				return this._OptionParentID;
			}
			set
			{
				if ((this._OptionParentID != value))
				{
					this.SendPropertyChanging();
					this._OptionParentID = value;
					this.SendPropertyChanged("OptionParentID");
				}
			}
		}
		
		/// <summary>
		/// Required name; CanBeNull=false matches the NOT NULL database type.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OptionName", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		public string OptionName
		{
			get
			{
				return this._OptionName;
			}
			set
			{
				if ((this._OptionName != value))
				{
					this.SendPropertyChanging();
					this._OptionName = value;
					this.SendPropertyChanged("OptionName");
				}
			}
		}
		
		/// <summary>
		/// Decimal(18,5) allows 18 digits in total with 5 after the point, so at most 13 before it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OptionValueNumber", DbType="Decimal(18,5) NOT NULL")]
		public decimal OptionValueNumber
		{
			get
			{
				return this._OptionValueNumber;
			}
			set
			{
				if ((this._OptionValueNumber != value))
				{
					this.SendPropertyChanging();
					this._OptionValueNumber = value;
					this.SendPropertyChanged("OptionValueNumber");
				}
			}
		}
		
		/// <summary>
		/// DateTime2, unlike the DateTime columns of the archive tables, covers the full range of
		/// System.DateTime, including DateTime.MinValue.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OptionValueDateTime", DbType="DateTime2")]
		public System.Nullable<System.DateTime> OptionValueDateTime
		{
			get
			{
				return this._OptionValueDateTime;
			}
			set
			{
				// Null versus a date counts as a change, while two nulls count as equal, so
				// assigning null again raises no events.
				if ((this._OptionValueDateTime != value))
				{
					this.SendPropertyChanging();
					this._OptionValueDateTime = value;
					this.SendPropertyChanged("OptionValueDateTime");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OptionValueText", DbType="NVarChar(MAX)")]
		public string OptionValueText
		{
			get
			{
				return this._OptionValueText;
			}
			set
			{
				if ((this._OptionValueText != value))
				{
					this.SendPropertyChanging();
					this._OptionValueText = value;
					this.SendPropertyChanged("OptionValueText");
				}
			}
		}
		
		/// <summary>
		/// Bit NOT NULL, so an option never stores a null boolean.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OptionValueBoolean", DbType="Bit NOT NULL")]
		public bool OptionValueBoolean
		{
			get
			{
				return this._OptionValueBoolean;
			}
			set
			{
				if ((this._OptionValueBoolean != value))
				{
					this.SendPropertyChanging();
					this._OptionValueBoolean = value;
					this.SendPropertyChanged("OptionValueBoolean");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OptionDescription", DbType="NVarChar(MAX)")]
		public string OptionDescription
		{
			get
			{
				return this._OptionDescription;
			}
			set
			{
				if ((this._OptionDescription != value))
				{
					this.SendPropertyChanging();
					this._OptionDescription = value;
					this.SendPropertyChanged("OptionDescription");
				}
			}
		}

		/// <summary>
		/// Optional string limited to 50 characters by its NVarChar(50) column type.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ControlVal", DbType="NVarChar(50)")]
		public string ControlVal
		{
			get
			{
				return this._ControlVal;
			}
			set
			{
				if ((this._ControlVal != value))
				{
					this.SendPropertyChanging();
					this._ControlVal = value;
					this.SendPropertyChanged("ControlVal");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Skips the call when no listener is attached; every setter sends the same shared empty
		/// args through here.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// A fresh args object carries the changed property's name, unlike the shared empty args
		/// sent before the change.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
