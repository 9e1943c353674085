/*
 * Holds an invoice draft as plain mutable fields: header values (type, customer, optional date,
 * invoice-level discount) and a list of rows, each carrying product, quantity, unit price,
 * discount amount and percent, tax percent and description.
 */
using System;
using System.Collections.Generic;
using static ObvaVo.Windows.Enumaration;

namespace BellaVan
{
    internal sealed class AiInvoiceDraft
    {
        public sealed class Row
        {
            public long ProductID;
            public decimal Quantity;
            public decimal UnitPrice;
            public decimal DiscountAmount;
            public decimal DiscountPercent;
            public decimal TaxPercent;
            public string Description = "";
        }

        public Invoice_And_PayReceipt_Type Type;
        public long CustomerID;
        public DateTime? Date;
        public decimal InvoiceDiscount;
        public List<Row> Rows = new List<Row>();
    }
}
