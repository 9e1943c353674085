/*
 * Holds one import or export serial operation row. It carries product, repository, factory,
 * customer, document number, dates, box and store, plus the same comparison flags and counts as
 * sp_ExistSerialListResult. All value properties are nullable and the class has no logic, so any
 * consumer must check for null.
 */
using System;
using System.Data.Linq;
using System.Windows.Forms;

namespace BellaVan.CodeFirst.StoredProcedures
{
    public partial class sp_ImportAndExportSerialReportResult
    {
        
        public string ProductName { get; set; }
        
        public System.Nullable<long> ProductID { get; set; }
        
        public System.Nullable<byte> OperationTypeID { get; set; }
        
        public string SerialNumber { get; set; }
        
        public string OperationTypeName { get; set; }
        
        public System.Nullable<int> RepositoryID { get; set; }
        
        public string RepositoryName { get; set; }
        
        public string FactoryName { get; set; }
        
        public System.Nullable<int> FactoryID { get; set; }
        
        public System.Nullable<long> ParentID { get; set; }
        
        public System.Nullable<long> CustomerID { get; set; }
        
        public string CustomerName { get; set; }
        
        public string ProductGroupName { get; set; }
        
        public string ProductSerial { get; set; }
        
        /// <summary>
        /// OperationDate and OperationSystemDateTime are two independent nullable timestamps.
        /// </summary>
        public System.Nullable<System.DateTime> OperationDate { get; set; }
        
        /// <summary>
        /// DocumentNumber is a nullable long here, whereas sp_Report_ProductResult stores its
        /// DocumentNumber as a string.
        /// </summary>
        public System.Nullable<long> DocumentNumber { get; set; }
        
        public System.Nullable<System.DateTime> OperationSystemDateTime { get; set; }
        
        public string Description { get; set; }
        
        /// <summary>
        /// Each flag has three states: true, false or null.
        /// </summary>
        public System.Nullable<bool> ExistInCurrentTotal { get; set; }
        
        public System.Nullable<bool> ExistInNewTotal { get; set; }
        
        /// <summary>
        /// These counts are decimals held as loaded; nothing here checks that they add up.
        /// </summary>
        public System.Nullable<decimal> RepositoryTotalCount { get; set; }
        
        public System.Nullable<decimal> NewTotalCount { get; set; }
        
        public System.Nullable<decimal> SameSerialCount { get; set; }
        
        public System.Nullable<decimal> DiferentSerialCount { get; set; }
        
        public string BoxCod { get; set; }
        
        /// <summary>
        /// RowIndex is a nullable int, the same type as in sp_ExistSerialListResult.
        /// </summary>
        public System.Nullable<int> RowIndex { get; set; }
        
        public string StoreName { get; set; }
        
        public System.Nullable<int> StoreID { get; set; }
    }
}
