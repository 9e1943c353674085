/*
 * Two result-row classes that LINQ to SQL fills from stored-procedure results, one per report.
 * Each Column-attributed property is matched to a result column, with Storage naming the backing
 * field. The customer row also has unmapped Statement* members and ExtraFields, which other code
 * fills after the query. Two of these, StatementAmount and StatementAmountType, are computed on
 * every read from Debit and Creditor. Neither class raises change notifications. The setters only
 * compare and assign.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;

namespace BellaVan
{
	/// <summary>
	/// One row of the customer report. It carries document, invoice and account keys, quantities,
	/// debit and credit money columns, repository and unit names, and an account type.
	/// </summary>
	public class sp_Report_Customer_CompleteResult
	{

		/// <summary>
		/// Backing fields are named in each ColumnAttribute's Storage. LINQ to SQL writes query
		/// values straight into them rather than going through the setters.
		/// </summary>
		private long _MainDocumentID;

		private long _AccountID;

		private long _AccountDetailsID;

		private long _InvoiceDetailsID;

		private long _InvoiceID;

		private string _DocumentNumber;

		private System.Nullable<System.DateTime> _Date;

		private string _Operation;

		private string _RefrenceName;

		private System.Nullable<long> _DebitID;

		private System.Nullable<long> _CreditorID;

		private System.Nullable<decimal> _Quantity1;

		private System.Nullable<decimal> _Quantity2;

		private System.Nullable<decimal> _Quantity3;

		private decimal _UnitPrice;

		private System.Nullable<decimal> _Debit;

		private System.Nullable<decimal> _Creditor;

		private System.Nullable<decimal> _TotalAmount;

		private string _RowDescription;

		private System.Nullable<System.DateTime> _DateTimeOFRegister;

		private int _RefrenceID;

		private int _RepositoryID;

		private string _RepositoryName;

		private int _RepositoryCod;

		private string _UnitName1;

		private string _UnitName2;

		private string _UnitName3;

		private string _AccountType;

		private int _StatementGroup;

		private int _StatementMark;

		private string _StatementKey;

		private int _StatementRowNumber;

		/// <summary>
		/// The Statement* fields below have no ColumnAttribute, so the query never fills them. They
		/// keep their defaults (0, null, false) until other code assigns them.
		/// </summary>
		private bool _StatementNote;

		public sp_Report_Customer_CompleteResult()
		{
		}

		/// <summary>
		/// An unmapped value with a plain get and set. Grouping, marking, keys and row numbers for
		/// a statement view are all left to the calling code.
		/// </summary>
		public int StatementGroup
		{
			get
			{
				return this._StatementGroup;
			}
			set
			{
				this._StatementGroup = value;
			}
		}

		public bool StatementNote
		{
			get
			{
				return this._StatementNote;
			}
			set
			{
				this._StatementNote = value;
			}
		}


		public int StatementMark
		{
			get
			{
				return this._StatementMark;
			}
			set
			{
				this._StatementMark = value;
			}
		}

		public string StatementKey
		{
			get
			{
				return this._StatementKey;
			}
			set
			{
				this._StatementKey = value;
			}
		}

		/// <summary>
		/// An unmapped row number. It starts at 0 and is never filled by the query.
		/// </summary>
		public int StatementRowNumber
		{
			get
			{
				return this._StatementRowNumber;
			}
			set
			{
				this._StatementRowNumber = value;
			}
		}

		/// <summary>
		/// Computed from Debit minus Creditor, with a missing side counted as zero. Example: Debit
		/// 500, Creditor 200 gives 300. Debit null, Creditor 200 gives -200. A zero result is
		/// returned as null.
		/// </summary>
		public System.Nullable<decimal> StatementAmount
		{
			get
			{
				// GetValueOrDefault turns a null Debit or Creditor into 0, so one missing side
				// does not make the whole amount null.
				decimal amount = this.Debit.GetValueOrDefault() - this.Creditor.GetValueOrDefault();
				// A zero balance becomes null, so Debit 100 with Creditor 100 shows as empty
				// rather than 0.
				if (amount != 0)
				{
					return amount;
				}
				else
				{
					return null;
				}
			}
			// The value is always derived from Debit and Creditor. Assigning it has no effect.
			set
			{

			}
		}

		/// <summary>
		/// Labels the sign of StatementAmount. Positive gets the first label and negative gets the
		/// second. Null, which includes a zero balance, gets an empty string. Example: Debit 500,
		/// Creditor 200 gives 300, which takes the first label.
		/// </summary>
		public string StatementAmountType
		{
			get
			{
				System.Nullable<decimal> amount = this.StatementAmount;
				if (amount.HasValue)
				{
					// Zero can't reach this test, because StatementAmount already turned zero into
					// null. So the else branch only sees negatives.
					if ((amount.GetValueOrDefault() > 0))
					{
						return "بد";
					}
					else
					{
						return "بس";
					}
				}
				else
				{
					return "";
				}
			}
			// Derived from StatementAmount, so assignments have no effect.
			set
			{

			}
		}

		/// <summary>
		/// Unmapped and never created here. It stays null until a caller assigns a dictionary.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, string> _ExtraFields;

		/// <summary>
		/// Browsable(false) keeps this property out of TypeDescriptor-based property lists, such as
		/// columns a bound grid generates automatically.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public System.Collections.Generic.Dictionary<int, string> ExtraFields
		{
			get => _ExtraFields;
			set => _ExtraFields = value;
		}



		/// <summary>
		/// A non-nullable long matched to a NOT NULL BigInt column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_MainDocumentID", DbType = "BigInt NOT NULL")]
		public long MainDocumentID
		{
			get
			{
				return this._MainDocumentID;
			}
			set
			{
				// The comparison only skips a redundant assignment. No event or tracking follows a
				// change.
				if ((this._MainDocumentID != value))
				{
					this._MainDocumentID = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_AccountID", DbType = "BigInt NOT NULL")]
		public long AccountID
		{
			get
			{
				return this._AccountID;
			}
			set
			{
				if ((this._AccountID != value))
				{
					this._AccountID = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_AccountDetailsID", DbType = "BigInt NOT NULL")]
		public long AccountDetailsID
		{
			get
			{
				return this._AccountDetailsID;
			}
			set
			{
				if ((this._AccountDetailsID != value))
				{
					this._AccountDetailsID = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_InvoiceDetailsID", DbType = "BigInt NOT NULL")]
		public long InvoiceDetailsID
		{
			get
			{
				return this._InvoiceDetailsID;
			}
			set
			{
				if ((this._InvoiceDetailsID != value))
				{
					this._InvoiceDetailsID = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_InvoiceID", DbType = "BigInt NOT NULL")]
		public long InvoiceID
		{
			get
			{
				return this._InvoiceID;
			}
			set
			{
				if ((this._InvoiceID != value))
				{
					this._InvoiceID = value;
				}
			}
		}

		/// <summary>
		/// The first nullable string column. A null from the procedure is kept as null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_DocumentNumber", DbType = "NVarChar(50)")]
		public string DocumentNumber
		{
			get
			{
				return this._DocumentNumber;
			}
			set
			{
				if ((this._DocumentNumber != value))
				{
					this._DocumentNumber = value;
				}
			}
		}

		/// <summary>
		/// DateTime2 is read into a nullable DateTime, so a missing date stays null instead of
		/// becoming DateTime.MinValue.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Date", DbType = "DateTime2")]
		public System.Nullable<System.DateTime> Date
		{
			get
			{
				return this._Date;
			}
			set
			{
				if ((this._Date != value))
				{
					this._Date = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Operation", DbType = "NVarChar(284)")]
		public string Operation
		{
			get
			{
				return this._Operation;
			}
			set
			{
				if ((this._Operation != value))
				{
					this._Operation = value;
				}
			}
		}

		/// <summary>
		/// CanBeNull = false declares that the procedure returns no NULL here. The string is still
		/// null until a row is materialized.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_RefrenceName", DbType = "NVarChar(150) NOT NULL", CanBeNull = false)]
		public string RefrenceName
		{
			get
			{
				return this._RefrenceName;
			}
			set
			{
				if ((this._RefrenceName != value))
				{
					this._RefrenceName = value;
				}
			}
		}

		/// <summary>
		/// Nullable, unlike the key columns above. A row may have no debit reference or no creditor
		/// reference.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_DebitID", DbType = "BigInt")]
		public System.Nullable<long> DebitID
		{
			get
			{
				return this._DebitID;
			}
			set
			{
				if ((this._DebitID != value))
				{
					this._DebitID = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_CreditorID", DbType = "BigInt")]
		public System.Nullable<long> CreditorID
		{
			get
			{
				return this._CreditorID;
			}
			set
			{
				if ((this._CreditorID != value))
				{
					this._CreditorID = value;
				}
			}
		}

		/// <summary>
		/// Decimal(22,4) keeps four decimal places. The three quantities are nullable here, unlike
		/// UnitPrice.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Quantity1", DbType = "Decimal(22,4)")]
		public System.Nullable<decimal> Quantity1
		{
			get
			{
				return this._Quantity1;
			}
			set
			{
				if ((this._Quantity1 != value))
				{
					this._Quantity1 = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Quantity2", DbType = "Decimal(22,4)")]
		public System.Nullable<decimal> Quantity2
		{
			get
			{
				return this._Quantity2;
			}
			set
			{
				if ((this._Quantity2 != value))
				{
					this._Quantity2 = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Quantity3", DbType = "Decimal(22,4)")]
		public System.Nullable<decimal> Quantity3
		{
			get
			{
				return this._Quantity3;
			}
			set
			{
				if ((this._Quantity3 != value))
				{
					this._Quantity3 = value;
				}
			}
		}

		/// <summary>
		/// UnitPrice is a non-nullable decimal because its Money column is NOT NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_UnitPrice", DbType = "Money NOT NULL")]
		public decimal UnitPrice
		{
			get
			{
				return this._UnitPrice;
			}
			set
			{
				if ((this._UnitPrice != value))
				{
					this._UnitPrice = value;
				}
			}
		}

		/// <summary>
		/// Debit and Creditor are the two inputs to StatementAmount. Changing either changes the
		/// computed amount and its label on the next read.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Debit", DbType = "Money")]
		public System.Nullable<decimal> Debit
		{
			get
			{
				return this._Debit;
			}
			set
			{
				if ((this._Debit != value))
				{
					this._Debit = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Creditor", DbType = "Money")]
		public System.Nullable<decimal> Creditor
		{
			get
			{
				return this._Creditor;
			}
			set
			{
				if ((this._Creditor != value))
				{
					this._Creditor = value;
				}

			}
		}

		/// <summary>
		/// Decimal(18,0) has scale 0, so this column holds whole numbers.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_TotalAmount", DbType = "Decimal(18,0)")]
		public System.Nullable<decimal> TotalAmount
		{
			get
			{
				return this._TotalAmount;
			}
			set
			{
				if ((this._TotalAmount != value))
				{
					this._TotalAmount = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_RowDescription", DbType = "NVarChar(MAX)")]
		public string RowDescription
		{
			get
			{
				return this._RowDescription;
			}
			set
			{
				if ((this._RowDescription != value))
				{
					this._RowDescription = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_DateTimeOFRegister", DbType = "DateTime2")]
		public System.Nullable<System.DateTime> DateTimeOFRegister
		{
			get
			{
				return this._DateTimeOFRegister;
			}
			set
			{
				if ((this._DateTimeOFRegister != value))
				{
					this._DateTimeOFRegister = value;
				}
			}
		}

		/// <summary>
		/// RefrenceID and the repository columns are int, while the document and invoice keys above
		/// are long.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_RefrenceID", DbType = "Int NOT NULL")]
		public int RefrenceID
		{
			get
			{
				return this._RefrenceID;
			}
			set
			{
				if ((this._RefrenceID != value))
				{
					this._RefrenceID = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_RepositoryID", DbType = "Int NOT NULL")]
		public int RepositoryID
		{
			get
			{
				return this._RepositoryID;
			}
			set
			{
				if ((this._RepositoryID != value))
				{
					this._RepositoryID = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_RepositoryName", DbType = "NVarChar(150) NOT NULL", CanBeNull = false)]
		public string RepositoryName
		{
			get
			{
				return this._RepositoryName;
			}
			set
			{
				if ((this._RepositoryName != value))
				{
					this._RepositoryName = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_RepositoryCod", DbType = "Int NOT NULL")]
		public int RepositoryCod
		{
			get
			{
				return this._RepositoryCod;
			}
			set
			{
				if ((this._RepositoryCod != value))
				{
					this._RepositoryCod = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_UnitName1", DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
		public string UnitName1
		{
			get
			{
				return this._UnitName1;
			}
			set
			{
				if ((this._UnitName1 != value))
				{
					this._UnitName1 = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_UnitName2", DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
		public string UnitName2
		{
			get
			{
				return this._UnitName2;
			}
			set
			{
				if ((this._UnitName2 != value))
				{
					this._UnitName2 = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_UnitName3", DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
		public string UnitName3
		{
			get
			{
				return this._UnitName3;
			}
			set
			{
				if ((this._UnitName3 != value))
				{
					this._UnitName3 = value;
				}
			}
		}

		/// <summary>
		/// VarChar(1) NOT NULL, so a single non-Unicode character.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_AccountType", DbType = "VarChar(1) NOT NULL", CanBeNull = false)]
		public string AccountType
		{
			get
			{
				return this._AccountType;
			}
			set
			{
				if ((this._AccountType != value))
				{
					this._AccountType = value;
				}
			}
		}
	}

	/// <summary>
	/// One row of the product report. Like the customer row, it has invoice and document keys,
	/// three quantity and unit-name columns and repository data. It adds three total amounts, an
	/// invoice type and an invoice system timestamp. Only StatementMark is unmapped.
	/// </summary>
	public class sp_Report_ProductResult
	{

		private long _MainDocumentID;

		private long _InvoiceDetailsID;

		private long _InvoiceID;

		private string _DocumentNumber;

		private System.Nullable<System.DateTime> _Date;

		private string _Operation;

		private string _RefrenceName;

		private decimal _Quantity1;

		private System.Nullable<decimal> _Quantity2;

		private System.Nullable<decimal> _Quantity3;

		private System.Nullable<decimal> _UnitPrice;

		private System.Nullable<decimal> _TotalAmount1;

		private System.Nullable<decimal> _TotalAmount2;

		private System.Nullable<decimal> _TotalAmount3;

		private string _RowDescription;

		private System.Nullable<System.DateTime> _InvoiceSystemDateTime;

		private int _InvoiceType;

		private int _RepositoryID;

		private string _RepositoryName;

		private int _RepositoryCod;

		private string _UnitName1;

		private string _UnitName2;

		private string _UnitName3;

		/// <summary>
		/// The only field here without a column mapping.
		/// </summary>
		private int _StatementMark;

		public sp_Report_ProductResult()
		{
		}

		/// <summary>
		/// Not filled by the query. It stays 0 until other code sets it.
		/// </summary>
		public int StatementMark
		{
			get
			{
				return this._StatementMark;
			}
			set
			{
				this._StatementMark = value;
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_MainDocumentID", DbType = "BigInt NOT NULL")]
		public long MainDocumentID
		{
			get
			{
				return this._MainDocumentID;
			}
			set
			{
				if ((this._MainDocumentID != value))
				{
					this._MainDocumentID = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_InvoiceDetailsID", DbType = "BigInt NOT NULL")]
		public long InvoiceDetailsID
		{
			get
			{
				return this._InvoiceDetailsID;
			}
			set
			{
				if ((this._InvoiceDetailsID != value))
				{
					this._InvoiceDetailsID = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_InvoiceID", DbType = "BigInt NOT NULL")]
		public long InvoiceID
		{
			get
			{
				return this._InvoiceID;
			}
			set
			{
				if ((this._InvoiceID != value))
				{
					this._InvoiceID = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_DocumentNumber", DbType = "NVarChar(50)")]
		public string DocumentNumber
		{
			get
			{
				return this._DocumentNumber;
			}
			set
			{
				if ((this._DocumentNumber != value))
				{
					this._DocumentNumber = value;
				}
			}
		}

		/// <summary>
		/// Mapped to a SQL Date column, so the time part read back is midnight.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Date", DbType = "Date")]
		public System.Nullable<System.DateTime> Date
		{
			get
			{
				return this._Date;
			}
			set
			{
				if ((this._Date != value))
				{
					this._Date = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Operation", DbType = "NVarChar(324)")]
		public string Operation
		{
			get
			{
				return this._Operation;
			}
			set
			{
				if ((this._Operation != value))
				{
					this._Operation = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_RefrenceName", DbType = "NVarChar(150) NOT NULL", CanBeNull = false)]
		public string RefrenceName
		{
			get
			{
				return this._RefrenceName;
			}
			set
			{
				if ((this._RefrenceName != value))
				{
					this._RefrenceName = value;
				}
			}
		}

		/// <summary>
		/// Unlike the customer row, Quantity1 here is a non-nullable decimal on a NOT NULL Money
		/// column. Quantity2 and Quantity3 stay nullable.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Quantity1", DbType = "Money NOT NULL")]
		public decimal Quantity1
		{
			get
			{
				return this._Quantity1;
			}
			set
			{
				if ((this._Quantity1 != value))
				{
					this._Quantity1 = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Quantity2", DbType = "Money")]
		public System.Nullable<decimal> Quantity2
		{
			get
			{
				return this._Quantity2;
			}
			set
			{
				if ((this._Quantity2 != value))
				{
					this._Quantity2 = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_Quantity3", DbType = "Money")]
		public System.Nullable<decimal> Quantity3
		{
			get
			{
				return this._Quantity3;
			}
			set
			{
				if ((this._Quantity3 != value))
				{
					this._Quantity3 = value;
				}
			}
		}

		/// <summary>
		/// UnitPrice is nullable here, while the customer row's UnitPrice is NOT NULL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_UnitPrice", DbType = "Money")]
		public System.Nullable<decimal> UnitPrice
		{
			get
			{
				return this._UnitPrice;
			}
			set
			{
				if ((this._UnitPrice != value))
				{
					this._UnitPrice = value;
				}
			}
		}

		/// <summary>
		/// TotalAmount1, TotalAmount2 and TotalAmount3 are separate nullable Money columns. This
		/// class computes nothing from them.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_TotalAmount1", DbType = "Money")]
		public System.Nullable<decimal> TotalAmount1
		{
			get
			{
				return this._TotalAmount1;
			}
			set
			{
				if ((this._TotalAmount1 != value))
				{
					this._TotalAmount1 = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_TotalAmount2", DbType = "Money")]
		public System.Nullable<decimal> TotalAmount2
		{
			get
			{
				return this._TotalAmount2;
			}
			set
			{
				if ((this._TotalAmount2 != value))
				{
					this._TotalAmount2 = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_TotalAmount3", DbType = "Money")]
		public System.Nullable<decimal> TotalAmount3
		{
			get
			{
				return this._TotalAmount3;
			}
			set
			{
				if ((this._TotalAmount3 != value))
				{
					this._TotalAmount3 = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_RowDescription", DbType = "NVarChar(MAX)")]
		public string RowDescription
		{
			get
			{
				return this._RowDescription;
			}
			set
			{
				if ((this._RowDescription != value))
				{
					this._RowDescription = value;
				}
			}
		}

		/// <summary>
		/// Mapped as SQL DateTime, while Date above is a date-only column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_InvoiceSystemDateTime", DbType = "DateTime")]
		public System.Nullable<System.DateTime> InvoiceSystemDateTime
		{
			get
			{
				return this._InvoiceSystemDateTime;
			}
			set
			{
				if ((this._InvoiceSystemDateTime != value))
				{
					this._InvoiceSystemDateTime = value;
				}
			}
		}

		/// <summary>
		/// A NOT NULL int read as a plain int. Its values are not interpreted in this class.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_InvoiceType", DbType = "Int NOT NULL")]
		public int InvoiceType
		{
			get
			{
				return this._InvoiceType;
			}
			set
			{
				if ((this._InvoiceType != value))
				{
					this._InvoiceType = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_RepositoryID", DbType = "Int NOT NULL")]
		public int RepositoryID
		{
			get
			{
				return this._RepositoryID;
			}
			set
			{
				if ((this._RepositoryID != value))
				{
					this._RepositoryID = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_RepositoryName", DbType = "NVarChar(150) NOT NULL", CanBeNull = false)]
		public string RepositoryName
		{
			get
			{
				return this._RepositoryName;
			}
			set
			{
				if ((this._RepositoryName != value))
				{
					this._RepositoryName = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_RepositoryCod", DbType = "Int NOT NULL")]
		public int RepositoryCod
		{
			get
			{
				return this._RepositoryCod;
			}
			set
			{
				if ((this._RepositoryCod != value))
				{
					this._RepositoryCod = value;
				}
			}
		}

		/// <summary>
		/// UnitName1 through UnitName3 are NOT NULL strings, each stored exactly as the procedure
		/// returns it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_UnitName1", DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
		public string UnitName1
		{
			get
			{
				return this._UnitName1;
			}
			set
			{
				if ((this._UnitName1 != value))
				{
					this._UnitName1 = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_UnitName2", DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
		public string UnitName2
		{
			get
			{
				return this._UnitName2;
			}
			set
			{
				if ((this._UnitName2 != value))
				{
					this._UnitName2 = value;
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_UnitName3", DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
		public string UnitName3
		{
			get
			{
				return this._UnitName3;
			}
			set
			{
				if ((this._UnitName3 != value))
				{
					this._UnitName3 = value;
				}
			}
		}
	}
}
