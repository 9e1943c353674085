namespace BellaVan.Classes
{
    internal partial class clsDailyBooks
    {
        /// <summary>Values of TblInvoice.InvoiceType the daily books read.</summary>
        private static class InvoiceType
        {
            public const byte Purchase = 1;
            public const byte Sale = 2;
            public const byte Purchase_Returns = 3;
            public const byte Returns = 4;
            /// <summary>خروج کالا برای انتقال بین انبارها</summary>
            public const byte Forward = 15;
        }

        /// <summary>The consignment and transfer invoice types (TblInvoice.InvoiceType).</summary>
        private enum enumInvoiceType : short
        {
            ConsignmentPurchase = 7,
            ConsignmentSales = 10,
            TransferKala = 15,
            ConsignmentSalesReturn = 17,
            ConsignmentPurchaseReturn = 18
        }

        /// <summary>PayReceiptID of a voucher line that is an accounting entry, not a way of paying.</summary>
        private static class PayType
        {
            public const int Adjust = (int)EnumarationAccount.PayReciptType.SanadeHesabdari;
        }
    }
}
