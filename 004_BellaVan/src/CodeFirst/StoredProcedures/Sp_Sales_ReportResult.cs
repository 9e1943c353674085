/*
 * Holds one line of a sales report as plain properties with no logic. Each line joins the
 * operation time, salesperson, customer, repository, product and invoice line with quantity, unit
 * price, total and serial.
 */
using System;
namespace BellaVan.CodeFirst.StoredProcedures
{
    
    
    public partial class Sp_Sales_ReportResult
    {
        
        /// <summary>
        /// This timestamp is independent of OperationDate further down; both are nullable and
        /// nothing links them.
        /// </summary>
        public System.Nullable<System.DateTime> OperationSystemDateTime { get; set; }
        
        public string Description { get; set; }
        
        /// <summary>
        /// SalesManID and the repository fields are ints, while the product, invoice and document
        /// identifiers are longs.
        /// </summary>
        public System.Nullable<int> SalesManID { get; set; }
        
        public string SalesManName { get; set; }
        
        public string CustomerName { get; set; }
        
        public System.Nullable<int> RepositoryCod { get; set; }
        
        public string RepositoryName { get; set; }
        
        public System.Nullable<int> RepositoryID { get; set; }
        
        public System.Nullable<long> ProductID { get; set; }
        
        public string ProductModel { get; set; }
        
        public string ProductName { get; set; }
        
        public System.Nullable<System.DateTime> OperationDate { get; set; }
        
        public System.Nullable<long> InvoiceDetailsID { get; set; }
        
        public System.Nullable<long> DocumentNumber { get; set; }
        
        /// <summary>
        /// Quantity, UnitPrice and TotalAmount are stored separately. For Quantity 3 and UnitPrice
        /// 10, TotalAmount holds whatever value was loaded, which is not necessarily 30.
        /// </summary>
        public System.Nullable<decimal> Quantity { get; set; }
        
        public System.Nullable<decimal> UnitPrice { get; set; }
        
        public System.Nullable<decimal> TotalAmount { get; set; }
        
        public string FactorType { get; set; }
        
        public System.Nullable<long> InvoiceID { get; set; }
        
        public System.Nullable<long> ProductCod { get; set; }
        
        /// <summary>
        /// Serial is a single string per row.
        /// </summary>
        public string Serial { get; set; }
    }
}
