using System;
using System.Collections.Generic;

namespace BellaVan.CodeFirst
{
    public class TblInvoice
    {
        public TblInvoice()
        {
            this.TblAutoGenerateSerialMains = new HashSet<TblAutoGenerateSerialMain>();
            this.TblInvoiceDetails = new HashSet<TblInvoiceDetail>();
        }

        public long InvoiceID { get; set; }
        public long CustomerID { get; set; }
        public string CustomerName { get; set; }
        public string Address { get; set; }
        public string Mob { get; set; }
        public string Tel { get; set; }
        public System.DateTime InvoiceDate { get; set; }
        /// <summary>
        /// Decisive, IsPreInvoice, FromOtherDevice and IsView are bools. IsDelivery and
        /// ChangeToFactor are bytes and can hold values other than 0 and 1.
        /// </summary>
        public bool Decisive { get; set; }
        public string Description { get; set; }
        public byte Recycle { get; set; }
        public bool IsPreInvoice { get; set; }
        public byte IsDelivery { get; set; }
        public byte ChangeToFactor { get; set; }
        public bool FromOtherDevice { get; set; }
        public bool IsView { get; set; }
        public short UserID { get; set; }
        /// <summary>
        /// This is nullable, so an invoice can exist with no installer. InstallerTypeID, by
        /// contrast, is a plain int that reads 0 when unset.
        /// </summary>
        public Nullable<int> InstallerID { get; set; }
        public long ChangeFromInvoiceID { get; set; }
        public Nullable<System.DateTime> InvoiceSystemDateTime { get; set; }
        public Nullable<System.DateTime> DeliveryDate { get; set; }
        public long DocumentNumber { get; set; }
        public byte InvoiceType { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal DiscountPercent { get; set; }
        public long Transfer { get; set; }
        public byte DiscountType { get; set; }
        /// <summary>
        /// Nothing here sums TblInvoiceDetails into TotalAmount or applies DiscountAmount or
        /// DiscountPercent, so callers must keep the header figures in line with the rows.
        /// </summary>
        public decimal TotalAmount { get; set; }
        public string PostalCod { get; set; }
        public string NationalCod { get; set; }
        public string CustomerCodes { get; set; }
        public long MainDocumentID { get; set; }
        public long MergeFactorID { get; set; }
        public byte ReceiptAndOtherType { get; set; }
        public int StoreID { get; set; }
        public long ServerInvoiceID { get; set; }
        public long ClientInvoiceID { get; set; }
        public byte SendEditToServer { get; set; }
        public int InstallerTypeID { get; set; }
        public long PrePay { get; set; }
        public Nullable<int> TableNumber { get; set; }
    
        public virtual TblCustomer TblCustomer { get; set; }
        public virtual TblInstaller TblInstaller { get; set; }
        public virtual TblStore TblStore { get; set; }
        public virtual TblUser TblUser { get; set; }
        public virtual ICollection<TblAutoGenerateSerialMain> TblAutoGenerateSerialMains { get; set; }
        public virtual ICollection<TblInvoiceDetail> TblInvoiceDetails { get; set; }
    }
}
