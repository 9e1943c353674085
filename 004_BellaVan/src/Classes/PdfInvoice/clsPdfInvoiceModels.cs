using System;
using System.Collections.Generic;

namespace BellaVan.Classes.PdfInvoice
{
    /// <summary>
    /// An invoice line as printed in the PDF.
    /// </summary>
    internal sealed class PdfInvoiceRow
    {
        public int Page;

        public decimal Qty;
        public decimal UnitPrice;
        public decimal DiscountAmount;
        public decimal DiscountPercent;
        public decimal PrintedTotal;
        public decimal Tax;
        public decimal TaxPercent;

        /// <summary>
        /// These flags are kept apart from the values, which default to zero and so cannot show by
        /// themselves whether anything was set.
        /// </summary>
        public bool HasQty;
        public bool HasPrice;
        public bool HasTotal;
        public bool HasDiscount;

        /// <summary>
        /// Whether <see cref="PrintedTotal"/> is the amount payable for the
        /// row (qty*price minus discount) rather than the gross row amount.
        /// </summary>
        public bool TotalIsNet;

        /// <summary>qty*price, rounded to two decimals.</summary>
        public decimal Gross { get { return Math.Round(Qty * UnitPrice, 2, MidpointRounding.AwayFromZero); } }

        /// <summary>Amount payable for the row, after the discount.</summary>
        public decimal Net { get { return Gross - DiscountAmount; } }

        public string Name = "";
        public string Code = "";
        public string Unit = "";
        public string StuffId = "";
        public List<string> Notes = new List<string>();
    }

    internal sealed class PdfInvoiceData
    {
        public int Pages;

        public string Number = "";
        public string DateText = "";
        public string Buyer = "";
        public string Seller = "";
        public DateTime? Date;

        public List<PdfInvoiceRow> Rows = new List<PdfInvoiceRow>();

        /// <summary>
        /// Invoice level totals read off the footer of the file.
        /// </summary>
        public decimal? PrintedSum;
        /// <summary>
        /// These totals are nullable so that an absent value can be told apart from a printed zero.
        /// </summary>
        public decimal? PrintedPayable;
        public decimal? PrintedTax;
        public decimal? PrintedTransfer;
        public decimal InvoiceDiscount;

        /// <summary>
        /// Whether the printed row totals already subtract the discount.
        /// </summary>
        public bool RowTotalsAreNet;

        public List<decimal> PrintedDiscounts = new List<decimal>();

        public int RialWords, TomanWords;

        public decimal TaxPercent;

        public List<string> Warnings = new List<string>();

        public string ColumnsFound = "";
    }
}
