/*
 * Holds one row of a query result whose columns are mapped by LINQ to SQL Column attributes, one
 * field and one property per column. Each attribute's Storage names the private field that holds
 * the value, and its DbType records the database column type: NVarChar, BigInt, Int, TinyInt, Bit,
 * DateTime or Decimal(18,0). The type has no behaviour beyond storing values. Every value type is
 * Nullable, so a database NULL arrives as null instead of a default such as 0 or false. Nothing
 * here raises change notifications, so the objects are plain value carriers once filled.
 */
using System;
using System.Data.Linq.Mapping;

namespace BellaVan
{
    public class sp_ExistSerialListResult
    {
        /// <summary>
        /// Backing fields are the Storage targets named in the Column attributes, so the mapper can
        /// fill a row through these private members rather than through the public setters.
        /// </summary>
        private string _ProductName;
        private Nullable<long> _ProductID;
        private Nullable<long> _RowNumber;
        private Nullable<byte> _OperationTypeID;
        private string _SerialNumber;
        private string _OperationTypeName;
        private Nullable<int> _RepositoryID;
        private string _RepositoryName;
        private string _FactoryName;
        private Nullable<int> _FactoryID;
        private Nullable<long> _ParentID;
        private Nullable<long> _CustomerID;
        private string _CustomerName;
        private string _ProductGroupName;
        private string _ProductSerial;
        /// <summary>
        /// MaxEntryDate and MaxExitDate map DateTime columns; null means the row carried no date,
        /// not a minimum DateTime.
        /// </summary>
        private Nullable<DateTime> _MaxEntryDate;
        private Nullable<DateTime> _MaxExitDate;
        private string _Description;
        private string _BoxCod;
        private Nullable<int> _RowIndex;
        private string _StoreName;
        private Nullable<int> _StoreID;
        /// <summary>
        /// Nullable bool gives three states: true and false from a Bit column, and null when the
        /// column is NULL.
        /// </summary>
        private Nullable<bool> _ExistInCurrentTotal;
        private Nullable<bool> _ExistInNewTotal;
        /// <summary>
        /// These four counts come from Decimal(18,0) columns, so they hold whole numbers stored as
        /// decimal, up to 18 digits, with no fractional part.
        /// </summary>
        private Nullable<decimal> _RepositoryTotalCount;
        private Nullable<decimal> _NewTotalCount;
        private Nullable<decimal> _SameSerialCount;
        private Nullable<decimal> _DiferentSerialCount;

        /// <summary>
        /// Leaves every field null; values arrive only through the mapped fields or the setters.
        /// </summary>
        public sp_ExistSerialListResult()
        {
        }

        /// <summary>
        /// The NVarChar(250) length is a database-side limit; the setter does not check or trim the
        /// string, so longer values are kept in memory as given.
        /// </summary>
        [Column(Storage = "_ProductName", DbType = "NVarChar(250)")]
        public string ProductName
        {
            get { return this._ProductName; }
            // The setter assigns only when the value differs; string != compares contents, so
            // setting an equal string changes nothing, and null to null is also a no-op.
            set { if (this._ProductName != value) { this._ProductName = value; } }
        }

        [Column(Storage = "_ProductID", DbType = "BigInt")]
        public Nullable<long> ProductID
        {
            get { return this._ProductID; }
            set { if (this._ProductID != value) { this._ProductID = value; } }
        }

        [Column(Storage = "_RowNumber", DbType = "BigInt")]
        public Nullable<long> RowNumber
        {
            get { return this._RowNumber; }
            set { if (this._RowNumber != value) { this._RowNumber = value; } }
        }

        /// <summary>
        /// TinyInt maps to byte, so this value ranges 0 to 255 when present.
        /// </summary>
        [Column(Storage = "_OperationTypeID", DbType = "TinyInt")]
        public Nullable<byte> OperationTypeID
        {
            get { return this._OperationTypeID; }
            set { if (this._OperationTypeID != value) { this._OperationTypeID = value; } }
        }

        [Column(Storage = "_SerialNumber", DbType = "NVarChar(250)")]
        public string SerialNumber
        {
            get { return this._SerialNumber; }
            set { if (this._SerialNumber != value) { this._SerialNumber = value; } }
        }

        [Column(Storage = "_OperationTypeName", DbType = "NVarChar(250)")]
        public string OperationTypeName
        {
            get { return this._OperationTypeName; }
            set { if (this._OperationTypeName != value) { this._OperationTypeName = value; } }
        }

        [Column(Storage = "_RepositoryID", DbType = "Int")]
        public Nullable<int> RepositoryID
        {
            get { return this._RepositoryID; }
            set { if (this._RepositoryID != value) { this._RepositoryID = value; } }
        }

        [Column(Storage = "_RepositoryName", DbType = "NVarChar(250)")]
        public string RepositoryName
        {
            get { return this._RepositoryName; }
            set { if (this._RepositoryName != value) { this._RepositoryName = value; } }
        }

        [Column(Storage = "_FactoryName", DbType = "NVarChar(250)")]
        public string FactoryName
        {
            get { return this._FactoryName; }
            set { if (this._FactoryName != value) { this._FactoryName = value; } }
        }

        [Column(Storage = "_FactoryID", DbType = "Int")]
        public Nullable<int> FactoryID
        {
            get { return this._FactoryID; }
            set { if (this._FactoryID != value) { this._FactoryID = value; } }
        }

        [Column(Storage = "_ParentID", DbType = "BigInt")]
        public Nullable<long> ParentID
        {
            get { return this._ParentID; }
            set { if (this._ParentID != value) { this._ParentID = value; } }
        }

        [Column(Storage = "_CustomerID", DbType = "BigInt")]
        public Nullable<long> CustomerID
        {
            get { return this._CustomerID; }
            set { if (this._CustomerID != value) { this._CustomerID = value; } }
        }

        [Column(Storage = "_CustomerName", DbType = "NVarChar(250)")]
        public string CustomerName
        {
            get { return this._CustomerName; }
            set { if (this._CustomerName != value) { this._CustomerName = value; } }
        }

        [Column(Storage = "_ProductGroupName", DbType = "NVarChar(250)")]
        public string ProductGroupName
        {
            get { return this._ProductGroupName; }
            set { if (this._ProductGroupName != value) { this._ProductGroupName = value; } }
        }

        [Column(Storage = "_ProductSerial", DbType = "NVarChar(250)")]
        public string ProductSerial
        {
            get { return this._ProductSerial; }
            set { if (this._ProductSerial != value) { this._ProductSerial = value; } }
        }

        /// <summary>
        /// Lifted != on Nullable&lt;DateTime&gt; treats two nulls as equal and null versus a date
        /// as different, so clearing a set date does assign null.
        /// </summary>
        [Column(Storage = "_MaxEntryDate", DbType = "DateTime")]
        public Nullable<DateTime> MaxEntryDate
        {
            get { return this._MaxEntryDate; }
            set { if (this._MaxEntryDate != value) { this._MaxEntryDate = value; } }
        }

        [Column(Storage = "_MaxExitDate", DbType = "DateTime")]
        public Nullable<DateTime> MaxExitDate
        {
            get { return this._MaxExitDate; }
            set { if (this._MaxExitDate != value) { this._MaxExitDate = value; } }
        }

        [Column(Storage = "_Description", DbType = "NVarChar(250)")]
        public string Description
        {
            get { return this._Description; }
            set { if (this._Description != value) { this._Description = value; } }
        }

        /// <summary>
        /// BoxCod and StoreName use NVarChar(150) rather than the 250 used by the other string
        /// columns; again the length is not enforced here.
        /// </summary>
        [Column(Storage = "_BoxCod", DbType = "NVarChar(150)")]
        public string BoxCod
        {
            get { return this._BoxCod; }
            set { if (this._BoxCod != value) { this._BoxCod = value; } }
        }

        [Column(Storage = "_RowIndex", DbType = "Int")]
        public Nullable<int> RowIndex
        {
            get { return this._RowIndex; }
            set { if (this._RowIndex != value) { this._RowIndex = value; } }
        }

        [Column(Storage = "_StoreName", DbType = "NVarChar(150)")]
        public string StoreName
        {
            get { return this._StoreName; }
            set { if (this._StoreName != value) { this._StoreName = value; } }
        }

        [Column(Storage = "_StoreID", DbType = "Int")]
        public Nullable<int> StoreID
        {
            get { return this._StoreID; }
            set { if (this._StoreID != value) { this._StoreID = value; } }
        }

        /// <summary>
        /// Comparing Nullable&lt;bool&gt; with != means switching from false to null counts as a
        /// change and is stored.
        /// </summary>
        [Column(Storage = "_ExistInCurrentTotal", DbType = "Bit")]
        public Nullable<bool> ExistInCurrentTotal
        {
            get { return this._ExistInCurrentTotal; }
            set { if (this._ExistInCurrentTotal != value) { this._ExistInCurrentTotal = value; } }
        }

        [Column(Storage = "_ExistInNewTotal", DbType = "Bit")]
        public Nullable<bool> ExistInNewTotal
        {
            get { return this._ExistInNewTotal; }
            set { if (this._ExistInNewTotal != value) { this._ExistInNewTotal = value; } }
        }

        /// <summary>
        /// Decimal(18,0) values compare by numeric value, so 5 and 5.0 are equal under != and a set
        /// with either leaves the field unchanged.
        /// </summary>
        [Column(Storage = "_RepositoryTotalCount", DbType = "Decimal(18,0)")]
        public Nullable<decimal> RepositoryTotalCount
        {
            get { return this._RepositoryTotalCount; }
            set { if (this._RepositoryTotalCount != value) { this._RepositoryTotalCount = value; } }
        }

        [Column(Storage = "_NewTotalCount", DbType = "Decimal(18,0)")]
        public Nullable<decimal> NewTotalCount
        {
            get { return this._NewTotalCount; }
            set { if (this._NewTotalCount != value) { this._NewTotalCount = value; } }
        }

        [Column(Storage = "_SameSerialCount", DbType = "Decimal(18,0)")]
        public Nullable<decimal> SameSerialCount
        {
            get { return this._SameSerialCount; }
            set { if (this._SameSerialCount != value) { this._SameSerialCount = value; } }
        }

        /// <summary>
        /// Last mapped column; adding a column means adding a field, a property and a matching
        /// Storage name.
        /// </summary>
        [Column(Storage = "_DiferentSerialCount", DbType = "Decimal(18,0)")]
        public Nullable<decimal> DiferentSerialCount
        {
            get { return this._DiferentSerialCount; }
            set { if (this._DiferentSerialCount != value) { this._DiferentSerialCount = value; } }
        }
    }
}
