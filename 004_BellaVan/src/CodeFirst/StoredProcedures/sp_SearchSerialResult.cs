/*
 * Holds one serial-search row that combines serial detail, serial main operation and customer
 * columns. Almost every property is non-nullable, so unset values read as zero or
 * DateTime.MinValue.
 */
using System;
using System.Data.Linq;
using System.Windows.Forms;

namespace BellaVan.CodeFirst.StoredProcedures
{
    public partial class sp_SearchSerialResult
    {

        public long SerialDetailsID { get; set; }

        public long ProductID { get; set; }

        public long SerialMainID { get; set; }

        public string SerialNumber { get; set; }

        public int RepositoryID { get; set; }

        public long InvoiceDetailsID { get; set; }

        /// <summary>
        /// SerialType, OperationTypeID and Recycle are bytes, so they are limited to 0 through 255.
        /// </summary>
        public byte SerialType { get; set; }

        /// <summary>
        /// UserID and UserID1 are shorts, so they range from -32768 to 32767.
        /// </summary>
        public short UserID { get; set; }

        public long BoxID { get; set; }

        public System.Nullable<int> RowIndex { get; set; }

        /// <summary>
        /// SerialMainID1 is a separate property from SerialMainID, and nothing here keeps the two
        /// equal.
        /// </summary>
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

        /// <summary>
        /// RowIndex and this timestamp are the only nullable properties.
        /// </summary>
        public System.Nullable<System.DateTime> OperationSystemDateTime { get; set; }

        public short UserID1 { get; set; }

        public long TransferFromSerialMainID { get; set; }

        public long InvoiceID { get; set; }

        public int StoreID { get; set; }
    }
}
