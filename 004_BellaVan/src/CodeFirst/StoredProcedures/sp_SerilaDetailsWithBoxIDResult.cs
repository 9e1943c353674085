/*
 * Holds one serial detail row together with its main operation and customer data. Its properties
 * match sp_SearchSerialResult in name, type and order.
 */
using System;
using System.Data.Linq;
using System.Windows.Forms;

namespace BellaVan.CodeFirst.StoredProcedures
{
    public partial class sp_SerilaDetailsWithBoxIDResult
    {
        
        public long SerialDetailsID { get; set; }
        
        public long ProductID { get; set; }
        
        public long SerialMainID { get; set; }
        
        public string SerialNumber { get; set; }
        
        public int RepositoryID { get; set; }
        
        public long InvoiceDetailsID { get; set; }
        
        public byte SerialType { get; set; }
        
        public short UserID { get; set; }
        
        /// <summary>
        /// BoxID is a non-nullable long, so an unset row has 0.
        /// </summary>
        public long BoxID { get; set; }
        
        /// <summary>
        /// RowIndex and OperationSystemDateTime are the only nullable properties in this class.
        /// </summary>
        public System.Nullable<int> RowIndex { get; set; }

        public long SerialMainID1 { get; set; }

        public System.DateTime OperationDate { get; set; }

        public byte OperationTypeID { get; set; }

        public long CustomerID { get; set; }

        public string Description { get; set; }

        public long DocumentNumber { get; set; }

        public string CustomerName { get; set; }

        public string CustomerMob { get; set; }

        public string CustomerTel { get; set; }

        public byte Recycle { get; set; }

        public System.Nullable<System.DateTime> OperationSystemDateTime { get; set; }

        public short UserID1 { get; set; }

        /// <summary>
        /// TransferFromSerialMainID is non-nullable, so a missing link reads as 0 rather than null.
        /// </summary>
        public long TransferFromSerialMainID { get; set; }

        public long InvoiceID { get; set; }

        public int StoreID { get; set; }
    }
}
