/*
 * Entity for a group of generated serial numbers tied to an invoice and a TblSerialMain, with
 * creation and last-print dates and a Recycle flag byte. Its serials are the rows in
 * TblAutoGenerateSerialDetails, started as an empty set.
 */
using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblAutoGenerateSerialMain
    {
        public TblAutoGenerateSerialMain()
        {
            this.TblAutoGenerateSerialDetails = new HashSet<TblAutoGenerateSerialDetail>();
        }
    
        public long AutoGenerateSerialMainID { get; set; }
        public DateTime LastDateOfPrint { get; set; }
        public long InvoiceID { get; set; }
        public DateTime DateOfCreate { get; set; }
        public long SerialMainID { get; set; }
        public byte Recycle { get; set; }

        public virtual TblSerialMain TblSerialMain { get; set; }
        public virtual TblInvoice TblInvoice { get; set; }
        public virtual ICollection<TblAutoGenerateSerialDetail> TblAutoGenerateSerialDetails { get; set; }
    }
}
