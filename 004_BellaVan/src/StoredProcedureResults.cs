namespace BellaVan
{
    /// <summary>A row of dbo.PayReceiptForPrint: one line of a receipt or payment document with its cheque, for printing. LINQ to SQL result of the procedure the data context calls.</summary>
    public partial class PayReceiptForPrintResult
    {
        private long _MainDocumentID;
        private long _AccountID;
        private string _DocumentNumber;
        private System.DateTime _Date;
        private string _Operation;
        private System.Nullable<decimal> _Amount;
        private string _RowDescription;
        private string _Description;
        private System.Nullable<long> _DraftID;
        private System.Nullable<long> _CheckNumber;
        private string _Jari;
        private System.Nullable<System.DateTime> _CheckDate;
        private string _BranchName;
        private System.Nullable<int> _BranchCode;
        private string _BankName;
        private int _PayReceiptId;

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MainDocumentID", DbType="BigInt NOT NULL")]
        public long MainDocumentID
        {
            get { return this._MainDocumentID; }
            set { if ((this._MainDocumentID != value)) this._MainDocumentID = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountID", DbType="BigInt NOT NULL")]
        public long AccountID
        {
            get { return this._AccountID; }
            set { if ((this._AccountID != value)) this._AccountID = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocumentNumber", DbType="NVarChar(MAX)")]
        public string DocumentNumber
        {
            get { return this._DocumentNumber; }
            set { if ((this._DocumentNumber != value)) this._DocumentNumber = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Date", DbType="DateTime NOT NULL")]
        public System.DateTime Date
        {
            get { return this._Date; }
            set { if ((this._Date != value)) this._Date = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Operation", DbType="NVarChar(MAX)")]
        public string Operation
        {
            get { return this._Operation; }
            set { if ((this._Operation != value)) this._Operation = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Amount", DbType="Decimal(18,3)")]
        public System.Nullable<decimal> Amount
        {
            get { return this._Amount; }
            set { if ((this._Amount != value)) this._Amount = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RowDescription", DbType="NVarChar(MAX)")]
        public string RowDescription
        {
            get { return this._RowDescription; }
            set { if ((this._RowDescription != value)) this._RowDescription = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(MAX)")]
        public string Description
        {
            get { return this._Description; }
            set { if ((this._Description != value)) this._Description = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DraftID", DbType="BigInt")]
        public System.Nullable<long> DraftID
        {
            get { return this._DraftID; }
            set { if ((this._DraftID != value)) this._DraftID = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CheckNumber", DbType="BigInt")]
        public System.Nullable<long> CheckNumber
        {
            get { return this._CheckNumber; }
            set { if ((this._CheckNumber != value)) this._CheckNumber = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Jari", DbType="NVarChar(MAX)")]
        public string Jari
        {
            get { return this._Jari; }
            set { if ((this._Jari != value)) this._Jari = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CheckDate", DbType="DateTime")]
        public System.Nullable<System.DateTime> CheckDate
        {
            get { return this._CheckDate; }
            set { if ((this._CheckDate != value)) this._CheckDate = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BranchName", DbType="NVarChar(MAX)")]
        public string BranchName
        {
            get { return this._BranchName; }
            set { if ((this._BranchName != value)) this._BranchName = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BranchCode", DbType="Int")]
        public System.Nullable<int> BranchCode
        {
            get { return this._BranchCode; }
            set { if ((this._BranchCode != value)) this._BranchCode = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BankName", DbType="NVarChar(MAX)")]
        public string BankName
        {
            get { return this._BankName; }
            set { if ((this._BankName != value)) this._BankName = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PayReceiptId", DbType="Int NOT NULL")]
        public int PayReceiptId
        {
            get { return this._PayReceiptId; }
            set { if ((this._PayReceiptId != value)) this._PayReceiptId = value; }
        }
    }

    /// <summary>A row of dbo.Sp_Sales_Report: one sold or bought line with its product, store, customer and salesman. LINQ to SQL result of the procedure the data context calls.</summary>
    public partial class Sp_Sales_ReportResult
    {
        private System.Nullable<System.DateTime> _OperationSystemDateTime;
        private string _Description;
        private System.Nullable<int> _SalesManID;
        private string _SalesManName;
        private string _CustomerName;
        private System.Nullable<int> _RepositoryCod;
        private string _RepositoryName;
        private System.Nullable<int> _RepositoryID;
        private System.Nullable<long> _ProductID;
        private string _ProductModel;
        private string _ProductName;
        private System.Nullable<System.DateTime> _OperationDate;
        private System.Nullable<long> _InvoiceDetailsID;
        private System.Nullable<long> _DocumentNumber;
        private System.Nullable<decimal> _Quantity;
        private System.Nullable<decimal> _UnitPrice;
        private System.Nullable<decimal> _TotalAmount;
        private string _FactorType;
        private System.Nullable<long> _InvoiceID;
        private System.Nullable<long> _ProductCod;
        private string _Serial;

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationSystemDateTime", DbType="DateTime")]
        public System.Nullable<System.DateTime> OperationSystemDateTime
        {
            get { return this._OperationSystemDateTime; }
            set { if ((this._OperationSystemDateTime != value)) this._OperationSystemDateTime = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(MAX)")]
        public string Description
        {
            get { return this._Description; }
            set { if ((this._Description != value)) this._Description = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesManID", DbType="Int")]
        public System.Nullable<int> SalesManID
        {
            get { return this._SalesManID; }
            set { if ((this._SalesManID != value)) this._SalesManID = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesManName", DbType="NVarChar(MAX)")]
        public string SalesManName
        {
            get { return this._SalesManName; }
            set { if ((this._SalesManName != value)) this._SalesManName = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerName", DbType="NVarChar(MAX)")]
        public string CustomerName
        {
            get { return this._CustomerName; }
            set { if ((this._CustomerName != value)) this._CustomerName = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryCod", DbType="Int")]
        public System.Nullable<int> RepositoryCod
        {
            get { return this._RepositoryCod; }
            set { if ((this._RepositoryCod != value)) this._RepositoryCod = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryName", DbType="NVarChar(MAX)")]
        public string RepositoryName
        {
            get { return this._RepositoryName; }
            set { if ((this._RepositoryName != value)) this._RepositoryName = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepositoryID", DbType="Int")]
        public System.Nullable<int> RepositoryID
        {
            get { return this._RepositoryID; }
            set { if ((this._RepositoryID != value)) this._RepositoryID = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductID", DbType="BigInt")]
        public System.Nullable<long> ProductID
        {
            get { return this._ProductID; }
            set { if ((this._ProductID != value)) this._ProductID = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductModel", DbType="NVarChar(MAX)")]
        public string ProductModel
        {
            get { return this._ProductModel; }
            set { if ((this._ProductModel != value)) this._ProductModel = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductName", DbType="NVarChar(MAX)")]
        public string ProductName
        {
            get { return this._ProductName; }
            set { if ((this._ProductName != value)) this._ProductName = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OperationDate", DbType="DateTime")]
        public System.Nullable<System.DateTime> OperationDate
        {
            get { return this._OperationDate; }
            set { if ((this._OperationDate != value)) this._OperationDate = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceDetailsID", DbType="BigInt")]
        public System.Nullable<long> InvoiceDetailsID
        {
            get { return this._InvoiceDetailsID; }
            set { if ((this._InvoiceDetailsID != value)) this._InvoiceDetailsID = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DocumentNumber", DbType="BigInt")]
        public System.Nullable<long> DocumentNumber
        {
            get { return this._DocumentNumber; }
            set { if ((this._DocumentNumber != value)) this._DocumentNumber = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Quantity", DbType="Decimal(18,3)")]
        public System.Nullable<decimal> Quantity
        {
            get { return this._Quantity; }
            set { if ((this._Quantity != value)) this._Quantity = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UnitPrice", DbType="Decimal(18,3)")]
        public System.Nullable<decimal> UnitPrice
        {
            get { return this._UnitPrice; }
            set { if ((this._UnitPrice != value)) this._UnitPrice = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalAmount", DbType="Decimal(18,3)")]
        public System.Nullable<decimal> TotalAmount
        {
            get { return this._TotalAmount; }
            set { if ((this._TotalAmount != value)) this._TotalAmount = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FactorType", DbType="NVarChar(MAX)")]
        public string FactorType
        {
            get { return this._FactorType; }
            set { if ((this._FactorType != value)) this._FactorType = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceID", DbType="BigInt")]
        public System.Nullable<long> InvoiceID
        {
            get { return this._InvoiceID; }
            set { if ((this._InvoiceID != value)) this._InvoiceID = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductCod", DbType="BigInt")]
        public System.Nullable<long> ProductCod
        {
            get { return this._ProductCod; }
            set { if ((this._ProductCod != value)) this._ProductCod = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Serial", DbType="NVarChar(MAX)")]
        public string Serial
        {
            get { return this._Serial; }
            set { if ((this._Serial != value)) this._Serial = value; }
        }
    }

    /// <summary>A row of dbo.PayReceiptReport: one debit or credit line of the receipts and payments in a date range. LINQ to SQL result of the procedure the data context calls.</summary>
    public partial class PayReceiptReportResult
    {
        private System.Nullable<long> _AccountID;
        private System.Nullable<System.DateTime> _Date;
        private string _operation;
        private string _CustomerName;
        private System.Nullable<long> _DebitID;
        private System.Nullable<long> _CreditorID;
        private System.Nullable<decimal> _Debit;
        private System.Nullable<decimal> _Creditor;
        private System.Nullable<long> _PayReceiptID;
        private string _RowDescription;
        private System.Nullable<System.DateTime> _AccountDateTimeRegister;
        private System.Nullable<decimal> _TotalAmount;

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountID", DbType="BigInt")]
        public System.Nullable<long> AccountID
        {
            get { return this._AccountID; }
            set { if ((this._AccountID != value)) this._AccountID = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Date", DbType="Date")]
        public System.Nullable<System.DateTime> Date
        {
            get { return this._Date; }
            set { if ((this._Date != value)) this._Date = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_operation", DbType="NVarChar(MAX)")]
        public string operation
        {
            get { return this._operation; }
            set { if ((this._operation != value)) this._operation = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerName", DbType="NVarChar(MAX)")]
        public string CustomerName
        {
            get { return this._CustomerName; }
            set { if ((this._CustomerName != value)) this._CustomerName = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DebitID", DbType="BigInt")]
        public System.Nullable<long> DebitID
        {
            get { return this._DebitID; }
            set { if ((this._DebitID != value)) this._DebitID = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreditorID", DbType="BigInt")]
        public System.Nullable<long> CreditorID
        {
            get { return this._CreditorID; }
            set { if ((this._CreditorID != value)) this._CreditorID = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Debit", DbType="Decimal(18,3)")]
        public System.Nullable<decimal> Debit
        {
            get { return this._Debit; }
            set { if ((this._Debit != value)) this._Debit = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Creditor", DbType="Decimal(18,3)")]
        public System.Nullable<decimal> Creditor
        {
            get { return this._Creditor; }
            set { if ((this._Creditor != value)) this._Creditor = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PayReceiptID", DbType="BigInt")]
        public System.Nullable<long> PayReceiptID
        {
            get { return this._PayReceiptID; }
            set { if ((this._PayReceiptID != value)) this._PayReceiptID = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RowDescription", DbType="NVarChar(MAX)")]
        public string RowDescription
        {
            get { return this._RowDescription; }
            set { if ((this._RowDescription != value)) this._RowDescription = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountDateTimeRegister", DbType="DateTime")]
        public System.Nullable<System.DateTime> AccountDateTimeRegister
        {
            get { return this._AccountDateTimeRegister; }
            set { if ((this._AccountDateTimeRegister != value)) this._AccountDateTimeRegister = value; }
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalAmount", DbType="Decimal(18,3)")]
        public System.Nullable<decimal> TotalAmount
        {
            get { return this._TotalAmount; }
            set { if ((this._TotalAmount != value)) this._TotalAmount = value; }
        }
    }

}
