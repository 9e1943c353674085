namespace BellaVan
{
    public class sp_BoxTotalResult
    {
        private System.Nullable<long> _BoxID;
        
        private System.Nullable<System.DateTime> _DateOfCreate;
        
        private string _BoxCod;
        
        private System.Nullable<int> _Count;
        
        private System.Nullable<int> _EntryCount;
        
        private System.Nullable<int> _ExitCount;
        
        private System.Nullable<int> _Total;
        
        private System.Nullable<int> _shortageEntryCount;
        
        private System.Nullable<int> _shortageExitCount;
        
        private string _StoreName;
        
        private System.Nullable<int> _StoreID;
        
        private System.Nullable<System.DateTime> _DateOfDelivery;
        
        public sp_BoxTotalResult()
        {
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BoxID", DbType="BigInt")]
        public System.Nullable<long> BoxID
        {
            get
            {
                return this._BoxID;
            }
            set
            {
                if ((this._BoxID != value))
                {
                    this._BoxID = value;
                }
            }
        }
        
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
                    this._DateOfCreate = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BoxCod", DbType="NVarChar(150)")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Count", DbType="Int")]
        public System.Nullable<int> Count
        {
            get
            {
                return this._Count;
            }
            set
            {
                if ((this._Count != value))
                {
                    this._Count = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EntryCount", DbType="Int")]
        public System.Nullable<int> EntryCount
        {
            get
            {
                return this._EntryCount;
            }
            set
            {
                if ((this._EntryCount != value))
                {
                    this._EntryCount = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ExitCount", DbType="Int")]
        public System.Nullable<int> ExitCount
        {
            get
            {
                return this._ExitCount;
            }
            set
            {
                if ((this._ExitCount != value))
                {
                    this._ExitCount = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Total", DbType="Int")]
        public System.Nullable<int> Total
        {
            get
            {
                return this._Total;
            }
            set
            {
                if ((this._Total != value))
                {
                    this._Total = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_shortageEntryCount", DbType="Int")]
        public System.Nullable<int> shortageEntryCount
        {
            get
            {
                return this._shortageEntryCount;
            }
            set
            {
                if ((this._shortageEntryCount != value))
                {
                    this._shortageEntryCount = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_shortageExitCount", DbType="Int")]
        public System.Nullable<int> shortageExitCount
        {
            get
            {
                return this._shortageExitCount;
            }
            set
            {
                if ((this._shortageExitCount != value))
                {
                    this._shortageExitCount = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StoreName", DbType="NVarChar(150)")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateOfDelivery", DbType="DateTime")]
        public System.Nullable<System.DateTime> DateOfDelivery
        {
            get
            {
                return this._DateOfDelivery;
            }
            set
            {
                if ((this._DateOfDelivery != value))
                {
                    this._DateOfDelivery = value;
                }
            }
        }
    }
    
    public class sp_SerilaDetailsWithBoxIDResult
    {
        private long _SerialDetailsID;
        
        private long _ProductID;
        
        private long _SerialMainID;
        
        private string _SerialNumber;
        
        private int _RepositoryID;
        
        private long _InvoiceDetailsID;
        
        private byte _SerialType;
        
        private short _UserID;
        
        private long _BoxID;
        
        private System.Nullable<int> _RowIndex;
        
        private long _SerialMainID1;
        
        private System.DateTime _OperationDate;
        
        private byte _OperationTypeID;
        
        private long _CustomerID;
        
        private string _Description;
        
        private long _DocumentNumber;
        
        private string _CustomerName;
        
        private string _CustomerMob;
        
        private string _CustomerTel;
        
        private byte _Recycle;
        
        private System.Nullable<System.DateTime> _OperationSystemDateTime;
        
        private short _UserID1;
        
        private long _TransferFromSerialMainID;
        
        private long _InvoiceID;
        
        private int _StoreID;
        
        public sp_SerilaDetailsWithBoxIDResult()
        {
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialDetailsID", DbType="BigInt NOT NULL")]
        public long SerialDetailsID
        {
            get
            {
                return this._SerialDetailsID;
            }
            set
            {
                if ((this._SerialDetailsID != value))
                {
                    this._SerialDetailsID = value;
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
                    this._ProductID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialMainID", DbType="BigInt NOT NULL")]
        public long SerialMainID
        {
            get
            {
                return this._SerialMainID;
            }
            set
            {
                if ((this._SerialMainID != value))
                {
                    this._SerialMainID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialNumber", DbType="VarChar(70) NOT NULL", CanBeNull=false)]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryID", DbType="Int NOT NULL")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceDetailsID", DbType="BigInt NOT NULL")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialType", DbType="TinyInt NOT NULL")]
        public byte SerialType
        {
            get
            {
                return this._SerialType;
            }
            set
            {
                if ((this._SerialType != value))
                {
                    this._SerialType = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", DbType="SmallInt NOT NULL")]
        public short UserID
        {
            get
            {
                return this._UserID;
            }
            set
            {
                if ((this._UserID != value))
                {
                    this._UserID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BoxID", DbType="BigInt NOT NULL")]
        public long BoxID
        {
            get
            {
                return this._BoxID;
            }
            set
            {
                if ((this._BoxID != value))
                {
                    this._BoxID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RowIndex", DbType="Int")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialMainID1", DbType="BigInt NOT NULL")]
        public long SerialMainID1
        {
            get
            {
                return this._SerialMainID1;
            }
            set
            {
                if ((this._SerialMainID1 != value))
                {
                    this._SerialMainID1 = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationDate", DbType="Date NOT NULL")]
        public System.DateTime OperationDate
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationTypeID", DbType="TinyInt NOT NULL")]
        public byte OperationTypeID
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
                    this._CustomerID = value;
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
                    this._Description = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocumentNumber", DbType="BigInt NOT NULL")]
        public long DocumentNumber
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerName", DbType="NVarChar(150)")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerMob", DbType="NVarChar(50)")]
        public string CustomerMob
        {
            get
            {
                return this._CustomerMob;
            }
            set
            {
                if ((this._CustomerMob != value))
                {
                    this._CustomerMob = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerTel", DbType="NVarChar(50)")]
        public string CustomerTel
        {
            get
            {
                return this._CustomerTel;
            }
            set
            {
                if ((this._CustomerTel != value))
                {
                    this._CustomerTel = value;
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
                    this._Recycle = value;
                }
            }
        }
        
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID1", DbType="SmallInt NOT NULL")]
        public short UserID1
        {
            get
            {
                return this._UserID1;
            }
            set
            {
                if ((this._UserID1 != value))
                {
                    this._UserID1 = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TransferFromSerialMainID", DbType="BigInt NOT NULL")]
        public long TransferFromSerialMainID
        {
            get
            {
                return this._TransferFromSerialMainID;
            }
            set
            {
                if ((this._TransferFromSerialMainID != value))
                {
                    this._TransferFromSerialMainID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceID", DbType="BigInt NOT NULL")]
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
                    this._StoreID = value;
                }
            }
        }
    }
    
    public class sp_SearchSerialResult
    {
        private long _SerialDetailsID;
        
        private long _ProductID;
        
        private long _SerialMainID;
        
        private string _SerialNumber;
        
        private int _RepositoryID;
        
        private long _InvoiceDetailsID;
        
        private byte _SerialType;
        
        private short _UserID;
        
        private long _BoxID;
        
        private System.Nullable<int> _RowIndex;
        
        private long _SerialMainID1;
        
        private System.DateTime _OperationDate;
        
        private byte _OperationTypeID;
        
        private long _CustomerID;
        
        private string _Description;
        
        private long _DocumentNumber;
        
        private string _CustomerName;
        
        private string _CustomerMob;
        
        private string _CustomerTel;
        
        private byte _Recycle;
        
        private System.Nullable<System.DateTime> _OperationSystemDateTime;
        
        private short _UserID1;
        
        private long _TransferFromSerialMainID;
        
        private long _InvoiceID;
        
        private int _StoreID;
        
        public sp_SearchSerialResult()
        {
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialDetailsID", DbType="BigInt NOT NULL")]
        public long SerialDetailsID
        {
            get
            {
                return this._SerialDetailsID;
            }
            set
            {
                if ((this._SerialDetailsID != value))
                {
                    this._SerialDetailsID = value;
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
                    this._ProductID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialMainID", DbType="BigInt NOT NULL")]
        public long SerialMainID
        {
            get
            {
                return this._SerialMainID;
            }
            set
            {
                if ((this._SerialMainID != value))
                {
                    this._SerialMainID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialNumber", DbType="VarChar(70) NOT NULL", CanBeNull=false)]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryID", DbType="Int NOT NULL")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceDetailsID", DbType="BigInt NOT NULL")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialType", DbType="TinyInt NOT NULL")]
        public byte SerialType
        {
            get
            {
                return this._SerialType;
            }
            set
            {
                if ((this._SerialType != value))
                {
                    this._SerialType = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", DbType="SmallInt NOT NULL")]
        public short UserID
        {
            get
            {
                return this._UserID;
            }
            set
            {
                if ((this._UserID != value))
                {
                    this._UserID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BoxID", DbType="BigInt NOT NULL")]
        public long BoxID
        {
            get
            {
                return this._BoxID;
            }
            set
            {
                if ((this._BoxID != value))
                {
                    this._BoxID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RowIndex", DbType="Int")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialMainID1", DbType="BigInt NOT NULL")]
        public long SerialMainID1
        {
            get
            {
                return this._SerialMainID1;
            }
            set
            {
                if ((this._SerialMainID1 != value))
                {
                    this._SerialMainID1 = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationDate", DbType="Date NOT NULL")]
        public System.DateTime OperationDate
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationTypeID", DbType="TinyInt NOT NULL")]
        public byte OperationTypeID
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
                    this._CustomerID = value;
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
                    this._Description = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocumentNumber", DbType="BigInt NOT NULL")]
        public long DocumentNumber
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerName", DbType="NVarChar(150)")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerMob", DbType="NVarChar(50)")]
        public string CustomerMob
        {
            get
            {
                return this._CustomerMob;
            }
            set
            {
                if ((this._CustomerMob != value))
                {
                    this._CustomerMob = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerTel", DbType="NVarChar(50)")]
        public string CustomerTel
        {
            get
            {
                return this._CustomerTel;
            }
            set
            {
                if ((this._CustomerTel != value))
                {
                    this._CustomerTel = value;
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
                    this._Recycle = value;
                }
            }
        }
        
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID1", DbType="SmallInt NOT NULL")]
        public short UserID1
        {
            get
            {
                return this._UserID1;
            }
            set
            {
                if ((this._UserID1 != value))
                {
                    this._UserID1 = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TransferFromSerialMainID", DbType="BigInt NOT NULL")]
        public long TransferFromSerialMainID
        {
            get
            {
                return this._TransferFromSerialMainID;
            }
            set
            {
                if ((this._TransferFromSerialMainID != value))
                {
                    this._TransferFromSerialMainID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceID", DbType="BigInt NOT NULL")]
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
                    this._StoreID = value;
                }
            }
        }
    }
    
    public class sp_SerilaDetailsWithSerialMainIDResult
    {
        private long _SerialDetailsID;
        
        private long _ProductID;
        
        private long _SerialMainID;
        
        private string _SerialNumber;
        
        private int _RepositoryID;
        
        private long _InvoiceDetailsID;
        
        private byte _SerialType;
        
        private short _UserID;
        
        private long _BoxID;
        
        private System.Nullable<int> _RowIndex;
        
        private long _SerialMainID1;
        
        private System.DateTime _OperationDate;
        
        private byte _OperationTypeID;
        
        private long _CustomerID;
        
        private string _Description;
        
        private long _DocumentNumber;
        
        private string _CustomerName;
        
        private string _CustomerMob;
        
        private string _CustomerTel;
        
        private byte _Recycle;
        
        private System.Nullable<System.DateTime> _OperationSystemDateTime;
        
        private short _UserID1;
        
        private long _TransferFromSerialMainID;
        
        private long _InvoiceID;
        
        private int _StoreID;
        
        public sp_SerilaDetailsWithSerialMainIDResult()
        {
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialDetailsID", DbType="BigInt NOT NULL")]
        public long SerialDetailsID
        {
            get
            {
                return this._SerialDetailsID;
            }
            set
            {
                if ((this._SerialDetailsID != value))
                {
                    this._SerialDetailsID = value;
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
                    this._ProductID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialMainID", DbType="BigInt NOT NULL")]
        public long SerialMainID
        {
            get
            {
                return this._SerialMainID;
            }
            set
            {
                if ((this._SerialMainID != value))
                {
                    this._SerialMainID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialNumber", DbType="VarChar(70) NOT NULL", CanBeNull=false)]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryID", DbType="Int NOT NULL")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceDetailsID", DbType="BigInt NOT NULL")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialType", DbType="TinyInt NOT NULL")]
        public byte SerialType
        {
            get
            {
                return this._SerialType;
            }
            set
            {
                if ((this._SerialType != value))
                {
                    this._SerialType = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID", DbType="SmallInt NOT NULL")]
        public short UserID
        {
            get
            {
                return this._UserID;
            }
            set
            {
                if ((this._UserID != value))
                {
                    this._UserID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BoxID", DbType="BigInt NOT NULL")]
        public long BoxID
        {
            get
            {
                return this._BoxID;
            }
            set
            {
                if ((this._BoxID != value))
                {
                    this._BoxID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RowIndex", DbType="Int")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SerialMainID1", DbType="BigInt NOT NULL")]
        public long SerialMainID1
        {
            get
            {
                return this._SerialMainID1;
            }
            set
            {
                if ((this._SerialMainID1 != value))
                {
                    this._SerialMainID1 = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationDate", DbType="Date NOT NULL")]
        public System.DateTime OperationDate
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationTypeID", DbType="TinyInt NOT NULL")]
        public byte OperationTypeID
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
                    this._CustomerID = value;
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
                    this._Description = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocumentNumber", DbType="BigInt NOT NULL")]
        public long DocumentNumber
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerName", DbType="NVarChar(150)")]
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerMob", DbType="NVarChar(50)")]
        public string CustomerMob
        {
            get
            {
                return this._CustomerMob;
            }
            set
            {
                if ((this._CustomerMob != value))
                {
                    this._CustomerMob = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerTel", DbType="NVarChar(50)")]
        public string CustomerTel
        {
            get
            {
                return this._CustomerTel;
            }
            set
            {
                if ((this._CustomerTel != value))
                {
                    this._CustomerTel = value;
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
                    this._Recycle = value;
                }
            }
        }
        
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
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserID1", DbType="SmallInt NOT NULL")]
        public short UserID1
        {
            get
            {
                return this._UserID1;
            }
            set
            {
                if ((this._UserID1 != value))
                {
                    this._UserID1 = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TransferFromSerialMainID", DbType="BigInt NOT NULL")]
        public long TransferFromSerialMainID
        {
            get
            {
                return this._TransferFromSerialMainID;
            }
            set
            {
                if ((this._TransferFromSerialMainID != value))
                {
                    this._TransferFromSerialMainID = value;
                }
            }
        }
        
        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceID", DbType="BigInt NOT NULL")]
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
                    this._StoreID = value;
                }
            }
        }
    }
}
