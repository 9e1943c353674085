/*
 * Holds one row of per-box counts: entry, exit, total and shortage counts, plus the store and the
 * creation and delivery dates. Every value property is nullable.
 */
using System;
namespace BellaVan.CodeFirst.StoredProcedures
{
    
    
    public partial class sp_BoxTotalResult
    {
        
        public System.Nullable<long> BoxID { get; set; }
        
        public System.Nullable<System.DateTime> DateOfCreate { get; set; }
        
        public string BoxCod { get; set; }
        
        public System.Nullable<int> Count { get; set; }
        
        public System.Nullable<int> EntryCount { get; set; }
        
        public System.Nullable<int> ExitCount { get; set; }
        
        /// <summary>
        /// Total is not derived from the other counts here. With EntryCount 10 and ExitCount 4, it
        /// holds the loaded value, not a computed 6.
        /// </summary>
        public System.Nullable<int> Total { get; set; }
        
        public System.Nullable<int> shortageEntryCount { get; set; }
        
        public System.Nullable<int> shortageExitCount { get; set; }
        
        public string StoreName { get; set; }
        
        public System.Nullable<int> StoreID { get; set; }
        
        public System.Nullable<System.DateTime> DateOfDelivery { get; set; }
    }
}
