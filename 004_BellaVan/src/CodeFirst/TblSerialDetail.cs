/*
 * One serial number recorded under a serial main. It is tied to a product and a repository, and
 * carries type, user, box and row-index fields.
 */
using System;

namespace BellaVan.CodeFirst
{
    public class TblSerialDetail
    {
        public long SerialDetailsID { get; set; }
        public long ProductID { get; set; }
        public long SerialMainID { get; set; }
        public string SerialNumber { get; set; }
        public int RepositoryID { get; set; }
        public long InvoiceDetailsID { get; set; }
        public byte SerialType { get; set; }
        public short UserID { get; set; }
        public long BoxID { get; set; }
        /// <summary>
        /// Nullable, so a row may carry no position.
        /// </summary>
        public Nullable<int> RowIndex { get; set; }

        public virtual TblRepository TblRepository { get; set; }
        public virtual TblProduct TblProduct { get; set; }
        public virtual TblSerialMain TblSerialMain { get; set; }
    }
}
