/*
 * Defines two row classes that LINQ to SQL fills from query result sets. The first carries
 * operation-level columns such as an operation type, one customer, one document number and one
 * date, plus box, row index and store columns. The second carries paired entry and exit columns
 * (document number, date, time and customer) for the same product and serial. Each class keeps one
 * private nullable backing field per column and a public property whose column attribute names
 * that field as Storage, so materialization writes the fields directly. The two classes share no
 * state and follow the same guarded-setter pattern throughout.
 */
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace BellaVan
{
		/// <summary>
		/// Row shape for a result set with one operation per row: identity columns for product,
		/// repository, factory, customer and store, the operation's type, date and document number,
		/// and the same count and flag columns that the second class also carries. Instances are
		/// plain holders with no behaviour beyond storing what LINQ to SQL or calling code assigns.
		/// </summary>
		public class sp_ImportAndExportSerialReportResult
        {
			/// <summary>
			/// Backing fields are named in each property's Storage setting, so renaming a field
			/// without updating that string breaks mapping for that column.
			/// </summary>
			private string _ProductName;
			
			private System.Nullable<long> _ProductID;
			
			/// <summary>
			/// Holds a TinyInt column, so any value the database returns fits in a byte, from 0 to
			/// 255.
			/// </summary>
			private System.Nullable<byte> _OperationTypeID;
			
			private string _SerialNumber;
			
			private string _OperationTypeName;
			
			private System.Nullable<int> _RepositoryID;
			
			private string _RepositoryName;
			
			private string _FactoryName;
			
			private System.Nullable<int> _FactoryID;
			
			private System.Nullable<long> _ParentID;
			
			private System.Nullable<long> _CustomerID;
			
			private string _CustomerName;
			
			private string _ProductGroupName;
			
			private string _ProductSerial;
			
			/// <summary>
			/// Nullable so that a row whose date column is NULL materializes as null instead of
			/// failing or defaulting to DateTime.MinValue.
			/// </summary>
			private System.Nullable<System.DateTime> _OperationDate;
			
			private System.Nullable<long> _DocumentNumber;
			
			private System.Nullable<System.DateTime> _OperationSystemDateTime;

			private string _Description;
			
			private System.Nullable<bool> _ExistInCurrentTotal;
			
			private System.Nullable<bool> _ExistInNewTotal;
			
			private System.Nullable<decimal> _RepositoryTotalCount;
			
			private System.Nullable<decimal> _NewTotalCount;
			
			private System.Nullable<decimal> _SameSerialCount;
			
			/// <summary>
			/// The spelling here must stay in step with the Storage string on the
			/// DiferentSerialCount property.
			/// </summary>
			private System.Nullable<decimal> _DiferentSerialCount;

			private string _BoxCod;
            
			private System.Nullable<int> _RowIndex;
            private string _StoreName;
            private System.Nullable<int> _StoreID;

            /// <summary>
            /// LINQ to SQL creates each row through a parameterless constructor before filling its
            /// fields, so this constructor must stay public and argument-free; adding only
            /// parameterized constructors would stop rows from being built.
            /// </summary>
            public sp_ImportAndExportSerialReportResult()
            {}
            
			/// <summary>
			/// No Name is given in the attribute, so the column is matched by the property name;
			/// the result set must expose a column called ProductName, and renaming the property
			/// breaks the match. Because Storage is set, LINQ to SQL writes _ProductName directly
			/// and does not run this setter while loading rows.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductName", DbType="NVarChar(250)")]
			public string ProductName
			{
				get
				{
					return this._ProductName;
				}
				set
				{
					// String inequality compares contents, not references: assigning a different
					// string instance holding the same text leaves the field untouched. No change
					// notification is raised either way, so the guard only skips a redundant
					// write.
					if ((this._ProductName != value))
					{
						this._ProductName = value;
					}
				}
			}
			
			/// <summary>
			/// BigInt maps to long, so the full 64-bit range of the column fits without truncation.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductID", DbType="BigInt")]
			public System.Nullable<long> ProductID
			{
				get
				{
					return this._ProductID;
				}
				set
				{
					// Nullable inequality is lifted: null compared with null counts as equal and
					// skips the write, while null compared with 5 counts as different, so
					// assigning null over 5 clears the field.
					if ((this._ProductID != value))
					{
						this._ProductID = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationTypeID", DbType="TinyInt")]
			public System.Nullable<byte> OperationTypeID
			{
				get
				{
					return this._OperationTypeID;
				}
				set
				{
					if ((this._OperationTypeID != value))
					{
						this._OperationTypeID = value;
					}
				}
			}
			
			/// <summary>
			/// Declared as NVarChar(250), but the setter enforces no length; a longer string
			/// assigned in code is stored as is.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialNumber", DbType="NVarChar(250)")]
			public string SerialNumber
			{
				get
				{
					return this._SerialNumber;
				}
				set
				{
					if ((this._SerialNumber != value))
					{
						this._SerialNumber = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationTypeName", DbType="NVarChar(250)")]
			public string OperationTypeName
			{
				get
				{
					return this._OperationTypeName;
				}
				set
				{
					if ((this._OperationTypeName != value))
					{
						this._OperationTypeName = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryID", DbType="Int")]
			public System.Nullable<int> RepositoryID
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
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryName", DbType="NVarChar(250)")]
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
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryName", DbType="NVarChar(250)")]
			public string FactoryName
			{
				get
				{
					return this._FactoryName;
				}
				set
				{
					if ((this._FactoryName != value))
					{
						this._FactoryName = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryID", DbType="Int")]
			public System.Nullable<int> FactoryID
			{
				get
				{
					return this._FactoryID;
				}
				set
				{
					if ((this._FactoryID != value))
					{
						this._FactoryID = value;
					}
				}
			}
			
			/// <summary>
			/// Like every other nullable field here, a NULL column leaves this property null rather
			/// than zero, so callers must check HasValue before using the number.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentID", DbType="BigInt")]
			public System.Nullable<long> ParentID
			{
				get
				{
					return this._ParentID;
				}
				set
				{
					if ((this._ParentID != value))
					{
						this._ParentID = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerID", DbType="BigInt")]
			public System.Nullable<long> CustomerID
			{
				get
				{
					return this._CustomerID;
				}
				set
				{
					if ((this._CustomerID != value))
					{
						this._CustomerID = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerName", DbType="NVarChar(250)")]
			public string CustomerName
			{
				get
				{
					return this._CustomerName;
				}
				set
				{
					if ((this._CustomerName != value))
					{
						this._CustomerName = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductGroupName", DbType="NVarChar(250)")]
			public string ProductGroupName
			{
				get
				{
					return this._ProductGroupName;
				}
				set
				{
					if ((this._ProductGroupName != value))
					{
						this._ProductGroupName = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductSerial", DbType="NVarChar(250)")]
			public string ProductSerial
			{
				get
				{
					return this._ProductSerial;
				}
				set
				{
					if ((this._ProductSerial != value))
					{
						this._ProductSerial = value;
					}
				}
			}
			
			/// <summary>
			/// DateTime columns map to DateTime?; the setter compares the full value, ticks
			/// included, so two times differing by a millisecond both count as a change.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationDate", DbType="DateTime")]
			public System.Nullable<System.DateTime> OperationDate
			{
				get
				{
					return this._OperationDate;
				}
				set
				{
					if ((this._OperationDate != value))
					{
						this._OperationDate = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocumentNumber", DbType="BigInt")]
			public System.Nullable<long> DocumentNumber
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
			/// A second DateTime column kept alongside OperationDate; both are stored
			/// independently, and neither setter touches the other.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationSystemDateTime", DbType="DateTime")]
			public System.Nullable<System.DateTime> OperationSystemDateTime
			{
				get
				{
					return this._OperationSystemDateTime;
				}
				set
				{
					if ((this._OperationSystemDateTime != value))
					{
						this._OperationSystemDateTime = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(250)")]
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
						this._Description = value;
					}
				}
			}
			
			/// <summary>
			/// A Bit column becomes bool?, giving three states: true, false, and null when the
			/// column is NULL.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExistInCurrentTotal", DbType="Bit")]
			public System.Nullable<bool> ExistInCurrentTotal
			{
				get
				{
					return this._ExistInCurrentTotal;
				}
				set
				{
					if ((this._ExistInCurrentTotal != value))
					{
						this._ExistInCurrentTotal = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExistInNewTotal", DbType="Bit")]
			public System.Nullable<bool> ExistInNewTotal
			{
				get
				{
					return this._ExistInNewTotal;
				}
				set
				{
					if ((this._ExistInNewTotal != value))
					{
						this._ExistInNewTotal = value;
					}
				}
			}
			
			/// <summary>
			/// Decimal(18,0) has no fractional digits, so values from the database arrive as whole
			/// numbers of up to 18 digits, for example 42, held in a decimal? rather than an
			/// integer type.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryTotalCount", DbType="Decimal(18,0)")]
			public System.Nullable<decimal> RepositoryTotalCount
			{
				get
				{
					return this._RepositoryTotalCount;
				}
				set
				{
					if ((this._RepositoryTotalCount != value))
					{
						this._RepositoryTotalCount = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NewTotalCount", DbType="Decimal(18,0)")]
			public System.Nullable<decimal> NewTotalCount
			{
				get
				{
					return this._NewTotalCount;
				}
				set
				{
					if ((this._NewTotalCount != value))
					{
						this._NewTotalCount = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SameSerialCount", DbType="Decimal(18,0)")]
			public System.Nullable<decimal> SameSerialCount
			{
				get
				{
					return this._SameSerialCount;
				}
				set
				{
					if ((this._SameSerialCount != value))
					{
						this._SameSerialCount = value;
					}
				}
			}
			
			/// <summary>
			/// Matched by this exact property name, so the result column must carry the same
			/// spelling.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DiferentSerialCount", DbType="Decimal(18,0)")]
			public System.Nullable<decimal> DiferentSerialCount
			{
				get
				{
					return this._DiferentSerialCount;
				}
				set
				{
					if ((this._DiferentSerialCount != value))
					{
						this._DiferentSerialCount = value;
					}
				}
			}

            /// <summary>
            /// Column and ColumnAttribute are the same attribute type, since C# lets the Attribute
            /// suffix be dropped; mapping behaves exactly as on the other properties.
            /// </summary>
            [global::System.Data.Linq.Mapping.Column(Storage = "_BoxCod", DbType = "NVarChar(150)")]
            public string BoxCod
            {
				get
				{
					return this._BoxCod;
				}
				set
				{
					if ((this._BoxCod != value))
					{
						this._BoxCod = value;
					}
				}
			}

            /// <summary>
            /// Int maps to int?, so an Int column value always fits; a NULL leaves the property
            /// null.
            /// </summary>
            [global::System.Data.Linq.Mapping.Column(Storage = "_RowIndex", DbType = "Int")]
            public System.Nullable<int> RowIndex
            {
				get
				{
					return this._RowIndex;
				}
				set
				{
					if ((this._RowIndex != value))
                    {
						this._RowIndex = value;
                    }
                }
            }

            /// <summary>
            /// Declared with length 150 rather than the 250 used for most text columns; as
            /// elsewhere, the setter does not check the length.
            /// </summary>
            [global::System.Data.Linq.Mapping.ColumnAttribute(Storage = "_StoreName", DbType = "NVarChar(150)")]
            public string StoreName
            {
				get
				{
					return this._StoreName;
				}
				set
				{
					if ((this._StoreName != value))
					{
						this._StoreName = value;
					}
				}
			}

			/// <summary>
			/// Last column of the first class; it follows the same Storage-plus-guard pattern, and
			/// a NULL store column leaves it null.
			/// </summary>
			[global::System.Data.Linq.Mapping.Column(Storage = "_StoreID", DbType = "Int")]
			public System.Nullable<int> StoreID
			{
				get
				{
					return this._StoreID;
				}
				set
				{
					if ((this._StoreID != value))
					{
						this._StoreID = value;
					}
				}
			}
		}

		/// <summary>
		/// Row shape for a result set that holds entry and exit data for a product serial in one
		/// row, using separate document number, date, time and customer columns for each side. It
		/// repeats the product, repository, factory, group, description, count and flag columns of
		/// the first class, but has no operation type, box code, row index or store name.
		/// </summary>
		public class sp_SerilaImportAndExport_ShortReportResult
        {
			
			/// <summary>
			/// Backing fields mirror the first class where names match; they are distinct members
			/// of this class, and a change to one class's mapping does not carry over to the other.
			/// </summary>
			private string _ProductName;
			
			private System.Nullable<long> _ProductID;
			
			private string _SerialNumber;
			
			private System.Nullable<int> _RepositoryID;
			
			private string _RepositoryName;
			
			private string _FactoryName;
			
			private System.Nullable<int> _FactoryID;
			
			/// <summary>
			/// Entry and exit document numbers are independent nullable columns, so a row can carry
			/// one side with the other left null.
			/// </summary>
			private System.Nullable<long> _EntryDocumentNumber;
			
			private System.Nullable<long> _ExitDocumentNumber;
			
			/// <summary>
			/// Dates and times for entry and exit are held in separate DateTime? fields, and each
			/// is assigned on its own.
			/// </summary>
			private System.Nullable<System.DateTime> _EntryDate;
			
			private System.Nullable<System.DateTime> _ExitDate;
			
			private string _ProductSerial;
			
			/// <summary>
			/// Entry and exit customers each have an ID and a name column; nothing in this class
			/// checks that an ID and its name agree.
			/// </summary>
			private System.Nullable<long> _EntryCustomerID;
			
			private System.Nullable<long> _ExitCustomerID;
			
			private string _EntryCustomerName;
			
			private string _ExitCustomerName;
			
			private string _ProductGroupName;
			
			private System.Nullable<long> _ParentID;
			
			/// <summary>
			/// Mapped as a full DateTime like EntryDate, so the time of day is not split out by
			/// type; both hold whatever the column returns.
			/// </summary>
			private System.Nullable<System.DateTime> _EntryTime;
			
			private System.Nullable<System.DateTime> _ExitTime;
			
			private string _Description;
			
			/// <summary>
			/// The two flag columns are Bit columns mapped to bool?, each with three possible
			/// states.
			/// </summary>
			private System.Nullable<bool> _ExistInCurrentTotal;
			
			private System.Nullable<bool> _ExistInNewTotal;
			
			private System.Nullable<decimal> _RepositoryTotalCount;
			
			private System.Nullable<decimal> _NewTotalCount;
			
			private System.Nullable<decimal> _SameSerialCount;
			
			private System.Nullable<decimal> _DiferentSerialCount;

            /// <summary>
            /// StoreID appears here without a matching StoreName, unlike the first class.
            /// </summary>
            private System.Nullable<int> _StoreID;

            /// <summary>
            /// Parameterless constructor required by LINQ to SQL to create each row before its
            /// fields are filled.
            /// </summary>
            public sp_SerilaImportAndExport_ShortReportResult() { }
            			
			/// <summary>
			/// Name-based matching applies here too: each property name must equal a column name in
			/// the result set.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductName", DbType="NVarChar(250)")]
			public string ProductName
			{
				get
				{
					return this._ProductName;
				}
				set
				{
					if ((this._ProductName != value))
					{
						this._ProductName = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductID", DbType="BigInt")]
			public System.Nullable<long> ProductID
			{
				get
				{
					return this._ProductID;
				}
				set
				{
					if ((this._ProductID != value))
					{
						this._ProductID = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialNumber", DbType="NVarChar(250)")]
			public string SerialNumber
			{
				get
				{
					return this._SerialNumber;
				}
				set
				{
					if ((this._SerialNumber != value))
					{
						this._SerialNumber = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryID", DbType="Int")]
			public System.Nullable<int> RepositoryID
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
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryName", DbType="NVarChar(250)")]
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
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryName", DbType="NVarChar(250)")]
			public string FactoryName
			{
				get
				{
					return this._FactoryName;
				}
				set
				{
					if ((this._FactoryName != value))
					{
						this._FactoryName = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactoryID", DbType="Int")]
			public System.Nullable<int> FactoryID
			{
				get
				{
					return this._FactoryID;
				}
				set
				{
					if ((this._FactoryID != value))
					{
						this._FactoryID = value;
					}
				}
			}
			
			/// <summary>
			/// BigInt column; a NULL leaves the value null, and assigning null over a number clears
			/// it through the lifted inequality check.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntryDocumentNumber", DbType="BigInt")]
			public System.Nullable<long> EntryDocumentNumber
			{
				get
				{
					return this._EntryDocumentNumber;
				}
				set
				{
					if ((this._EntryDocumentNumber != value))
					{
						this._EntryDocumentNumber = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExitDocumentNumber", DbType="BigInt")]
			public System.Nullable<long> ExitDocumentNumber
			{
				get
				{
					return this._ExitDocumentNumber;
				}
				set
				{
					if ((this._ExitDocumentNumber != value))
					{
						this._ExitDocumentNumber = value;
					}
				}
			}
			
			/// <summary>
			/// Nullable so a row with no entry date loads as null instead of a default date.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntryDate", DbType="DateTime")]
			public System.Nullable<System.DateTime> EntryDate
			{
				get
				{
					return this._EntryDate;
				}
				set
				{
					if ((this._EntryDate != value))
					{
						this._EntryDate = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExitDate", DbType="DateTime")]
			public System.Nullable<System.DateTime> ExitDate
			{
				get
				{
					return this._ExitDate;
				}
				set
				{
					if ((this._ExitDate != value))
					{
						this._ExitDate = value;
					}
				}
			}
			
			/// <summary>
			/// Text column declared as NVarChar(250); as in the first class, the setter performs no
			/// trimming or length check.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductSerial", DbType="NVarChar(250)")]
			public string ProductSerial
			{
				get
				{
					return this._ProductSerial;
				}
				set
				{
					if ((this._ProductSerial != value))
					{
						this._ProductSerial = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntryCustomerID", DbType="BigInt")]
			public System.Nullable<long> EntryCustomerID
			{
				get
				{
					return this._EntryCustomerID;
				}
				set
				{
					if ((this._EntryCustomerID != value))
					{
						this._EntryCustomerID = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExitCustomerID", DbType="BigInt")]
			public System.Nullable<long> ExitCustomerID
			{
				get
				{
					return this._ExitCustomerID;
				}
				set
				{
					if ((this._ExitCustomerID != value))
					{
						this._ExitCustomerID = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntryCustomerName", DbType="NVarChar(250)")]
			public string EntryCustomerName
			{
				get
				{
					return this._EntryCustomerName;
				}
				set
				{
					if ((this._EntryCustomerName != value))
					{
						this._EntryCustomerName = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExitCustomerName", DbType="NVarChar(250)")]
			public string ExitCustomerName
			{
				get
				{
					return this._ExitCustomerName;
				}
				set
				{
					if ((this._ExitCustomerName != value))
					{
						this._ExitCustomerName = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductGroupName", DbType="NVarChar(250)")]
			public string ProductGroupName
			{
				get
				{
					return this._ProductGroupName;
				}
				set
				{
					if ((this._ProductGroupName != value))
					{
						this._ProductGroupName = value;
					}
				}
			}
			
			/// <summary>
			/// Same BigInt-to-long? mapping as ParentID in the first class.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentID", DbType="BigInt")]
			public System.Nullable<long> ParentID
			{
				get
				{
					return this._ParentID;
				}
				set
				{
					if ((this._ParentID != value))
					{
						this._ParentID = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntryTime", DbType="DateTime")]
			public System.Nullable<System.DateTime> EntryTime
			{
				get
				{
					return this._EntryTime;
				}
				set
				{
					if ((this._EntryTime != value))
					{
						this._EntryTime = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExitTime", DbType="DateTime")]
			public System.Nullable<System.DateTime> ExitTime
			{
				get
				{
					return this._ExitTime;
				}
				set
				{
					if ((this._ExitTime != value))
					{
						this._ExitTime = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(250)")]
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
						this._Description = value;
					}
				}
			}
			
			/// <summary>
			/// Null, true and false are all distinct here: assigning false over null counts as a
			/// change and is stored.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExistInCurrentTotal", DbType="Bit")]
			public System.Nullable<bool> ExistInCurrentTotal
			{
				get
				{
					return this._ExistInCurrentTotal;
				}
				set
				{
					if ((this._ExistInCurrentTotal != value))
					{
						this._ExistInCurrentTotal = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExistInNewTotal", DbType="Bit")]
			public System.Nullable<bool> ExistInNewTotal
			{
				get
				{
					return this._ExistInNewTotal;
				}
				set
				{
					if ((this._ExistInNewTotal != value))
					{
						this._ExistInNewTotal = value;
					}
				}
			}
			
			/// <summary>
			/// Decimal(18,0), so whole numbers only; for example, a count of 7 arrives as 7m in the
			/// decimal?.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryTotalCount", DbType="Decimal(18,0)")]
			public System.Nullable<decimal> RepositoryTotalCount
			{
				get
				{
					return this._RepositoryTotalCount;
				}
				set
				{
					if ((this._RepositoryTotalCount != value))
					{
						this._RepositoryTotalCount = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NewTotalCount", DbType="Decimal(18,0)")]
			public System.Nullable<decimal> NewTotalCount
			{
				get
				{
					return this._NewTotalCount;
				}
				set
				{
					if ((this._NewTotalCount != value))
					{
						this._NewTotalCount = value;
					}
				}
			}
			
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SameSerialCount", DbType="Decimal(18,0)")]
			public System.Nullable<decimal> SameSerialCount
			{
				get
				{
					return this._SameSerialCount;
				}
				set
				{
					if ((this._SameSerialCount != value))
					{
						this._SameSerialCount = value;
					}
				}
			}
			
			/// <summary>
			/// Matched by this exact property name, spelled as in the first class.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DiferentSerialCount", DbType="Decimal(18,0)")]
			public System.Nullable<decimal> DiferentSerialCount
			{
				get
				{
					return this._DiferentSerialCount;
				}
				set
				{
					if ((this._DiferentSerialCount != value))
					{
						this._DiferentSerialCount = value;
					}
				}
			}

			/// <summary>
			/// Last column of the second class: an Int column held as int?, loaded directly into
			/// _StoreID through Storage and guarded the same way when assigned in code.
			/// </summary>
			[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreID", DbType="Int")]
			public System.Nullable<int> StoreID
			{
				get
				{
					return this._StoreID;
				}
				set
				{
					if ((this._StoreID != value))
					{
                        this._StoreID = value;
					}
				}
			}
		}
}
