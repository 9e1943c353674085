/*
 * Holds one serial row that pairs its entry side with its exit side. For each side it carries
 * document numbers, dates, times and customers. It also carries product, repository, factory and
 * group, plus the comparison flags and counts shared with the other serial reports. Every value
 * property is nullable.
 */
using System;
namespace BellaVan.CodeFirst.StoredProcedures
{
    
    
    public partial class sp_SerilaImportAndExport_ShortReportResult
    {
        
        public string ProductName { get; set; }
        
        public System.Nullable<long> ProductID { get; set; }
        
        public string SerialNumber { get; set; }
        
        public System.Nullable<int> RepositoryID { get; set; }
        
        public string RepositoryName { get; set; }
        
        public string FactoryName { get; set; }
        
        public System.Nullable<int> FactoryID { get; set; }
        
        /// <summary>
        /// Both document numbers are nullable, so a row can have one side filled and the other
        /// null.
        /// </summary>
        public System.Nullable<long> EntryDocumentNumber { get; set; }
        
        public System.Nullable<long> ExitDocumentNumber { get; set; }
        
        /// <summary>
        /// EntryDate and EntryTime are separate DateTime values, as are ExitDate and ExitTime;
        /// nothing here joins them.
        /// </summary>
        public System.Nullable<System.DateTime> EntryDate { get; set; }
        
        public System.Nullable<System.DateTime> ExitDate { get; set; }
        
        public string ProductSerial { get; set; }
        
        public System.Nullable<long> EntryCustomerID { get; set; }
        
        public System.Nullable<long> ExitCustomerID { get; set; }
        
        public string EntryCustomerName { get; set; }
        
        public string ExitCustomerName { get; set; }
        
        public string ProductGroupName { get; set; }
        
        public System.Nullable<long> ParentID { get; set; }
        
        public System.Nullable<System.DateTime> EntryTime { get; set; }
        
        public System.Nullable<System.DateTime> ExitTime { get; set; }
        
        public string Description { get; set; }
        
        /// <summary>
        /// Each flag has three states: true, false or null.
        /// </summary>
        public System.Nullable<bool> ExistInCurrentTotal { get; set; }
        
        public System.Nullable<bool> ExistInNewTotal { get; set; }
        
        /// <summary>
        /// The counts are decimals held as loaded; nothing here reconciles them.
        /// </summary>
        public System.Nullable<decimal> RepositoryTotalCount { get; set; }
        
        public System.Nullable<decimal> NewTotalCount { get; set; }
        
        public System.Nullable<decimal> SameSerialCount { get; set; }
        
        public System.Nullable<decimal> DiferentSerialCount { get; set; }
        
        /// <summary>
        /// StoreID is nullable, and unlike sp_ExistSerialListResult, this class has no StoreName or
        /// BoxCod.
        /// </summary>
        public System.Nullable<int> StoreID { get; set; }
    }
}
