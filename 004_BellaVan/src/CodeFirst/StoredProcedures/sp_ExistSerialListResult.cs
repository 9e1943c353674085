/*
 * Holds one row of an existing-serial listing. Each row carries product, operation type,
 * repository, factory, customer, box and store details, the latest entry and exit dates, and
 * comparison flags and counts. Every value property is nullable, so a row can leave any column
 * empty.
 */
using System;
using System.Data.Linq;
using System.Windows.Forms;

namespace BellaVan.CodeFirst.StoredProcedures
{
    public partial class sp_ExistSerialListResult
    {

        public string ProductName { get; set; }

        public System.Nullable<long> ProductID { get; set; }

        /// <summary>
        /// RowNumber is a nullable long, while RowIndex further down is a nullable int; the two are
        /// separate values.
        /// </summary>
        public System.Nullable<long> RowNumber { get; set; }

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
        /// MaxEntryDate and MaxExitDate are independent, and nothing here enforces an order between
        /// them.
        /// </summary>
        public System.Nullable<System.DateTime> MaxEntryDate { get; set; }

        public System.Nullable<System.DateTime> MaxExitDate { get; set; }

        public string Description { get; set; }

        public string BoxCod { get; set; }

        public System.Nullable<int> RowIndex { get; set; }

        public string StoreName { get; set; }

        public System.Nullable<int> StoreID { get; set; }

        /// <summary>
        /// Both Exist flags are nullable bools, so each has three states: true, false or null.
        /// </summary>
        public System.Nullable<bool> ExistInCurrentTotal { get; set; }

        public System.Nullable<bool> ExistInNewTotal { get; set; }

        /// <summary>
        /// The four counts are decimals and are not cross-checked here. SameSerialCount plus
        /// DiferentSerialCount need not equal either total.
        /// </summary>
        public System.Nullable<decimal> RepositoryTotalCount { get; set; }

        public System.Nullable<decimal> NewTotalCount { get; set; }

        public System.Nullable<decimal> SameSerialCount { get; set; }

        public System.Nullable<decimal> DiferentSerialCount { get; set; }
    }
}
