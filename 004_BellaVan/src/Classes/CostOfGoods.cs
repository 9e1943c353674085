using System;

namespace BellaVan.Classes
{
    /// <summary>یک حرکت کالا از دید بهای تمام‌شده (فاکتوری یا بدون فاکتور فروش)</summary>
    public class CostMovement
    {
        public long InvoiceDetailsID { get; set; }
        public long InvoiceID { get; set; }
        public long ProductID { get; set; }
        public DateTime Date { get; set; }
        public long DocumentNumber { get; set; }
        public string CustomerName { get; set; }
        public CostMovementType Type { get; set; }
        /// <summary>تعداد — همیشه مثبت</summary>
        public decimal Quantity { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Sum of header and item discounts; RowDiscount is not part of it.
        /// </summary>
        public decimal InvoiceDiscount
        {
            get { return HeaderDiscount + ItemDiscount; }
        }
        public decimal RowDiscount { get; set; }
        public decimal HeaderDiscount { get; set; }
        public decimal ItemDiscount { get; set; }
        /// <summary>شناسه ردیف منبع برای روش شناسایی ویژه؛ خالی = بدون منبع</summary>
        public long? SourceInvoiceDetailsID { get; set; }

        /// <summary>
        /// Zero when Quantity is zero; Amount 1200 over Quantity 3 gives 400. A purchase uses this
        /// as its layer cost and as the latest purchase price.
        /// </summary>
        public decimal UnitPrice
        {
            get { return Quantity == 0m ? 0m : Amount / Quantity; }
        }

        /// <summary>
        /// Purchases and sale returns add stock; ordering puts them ahead of same-day sales.
        /// </summary>
        public bool IsInflow { get { return Type == CostMovementType.Purchase || Type == CostMovementType.SaleReturn; } }
    }

    /// <summary>یک لایهٔ هزینهٔ موجودی</summary>
    public class CostLayer
    {
        public long InvoiceDetailsID { get; set; }
        public DateTime Date { get; set; }
        public long DocumentNumber { get; set; }
        public string CustomerName { get; set; }
        public bool IsPurchase { get; set; }
        public decimal UnitCost { get; set; }
        /// <summary>
        /// Whole quantity of the receiving movement; part of it may have covered earlier shortages,
        /// so Remaining can start below it.
        /// </summary>
        public decimal Quantity { get; set; }
        /// <summary>مقدار باقی‌ماندهٔ این لایه در موجودی پایان دوره</summary>
        public decimal Remaining { get; set; }
    }

    /// <summary>نتیجهٔ تسویهٔ یک فروش</summary>
    public class CostSaleLine
    {
        public CostMovement Movement { get; set; }
        /// <summary>مقدار تسویه‌شده: مثبت برای فروش، منفی برای برگشت</summary>
        public decimal Quantity { get; set; }
        public decimal SalesAmount { get; set; }
        public decimal InvoiceDiscount { get; set; }
        public decimal CostAmount { get; set; }
        public decimal ShortageQuantity { get; set; }
        /// <summary>ردیف منبع پیدا نشد یا مانده‌ای نداشت</summary>
        public bool SourceNotUsed { get; set; }
        /// <summary>شرح مبنای محاسبهٔ بهای تمام‌شده</summary>
        public string CostBasis { get; set; }
        /// <summary>ردیفِ تعدیل ارزش موجودی (نه فروش)</summary>
        public bool IsAdjustment { get; set; }
        /// <summary>کالا بهای مبنا نداشت و بها برابر مبلغ فروش در نظر گرفته شد</summary>
        public bool NoCostBasis { get; set; }
        /// <summary>تعدیل بهای فروشِ بدون موجودی که با رسیدن خرید یا برگشت از فروش بعدی محاسبه می‌شود</summary>
        public decimal LaterAdjustment { get; set; }
        /// <summary>بهای تمام‌شدهٔ نهایی پس از تعدیل</summary>
        public decimal FinalCost { get { return CostAmount + LaterAdjustment; } }
        /// <summary>سود نهایی پس از تعدیل</summary>
        public decimal FinalProfit { get { return NetSalesAmount - FinalCost; } }
        /// <summary>مبلغ فروش خالص = مبلغ سطر − تخفیف فاکتوری</summary>
        public decimal NetSalesAmount { get { return SalesAmount - InvoiceDiscount; } }
        /// <summary>سود ناخالص به تفکیک کالا = مبلغ فروش خالص − بهای تمام‌شده</summary>
        public decimal Profit { get { return NetSalesAmount - CostAmount; } }
        /// <summary>
        /// Returns carry negative Quantity and SalesAmount, so the unit figures stay positive for
        /// them too.
        /// </summary>
        public decimal UnitSalesPrice { get { return Quantity == 0m ? 0m : SalesAmount / Quantity; } }
        public decimal UnitCost { get { return Quantity == 0m ? 0m : CostAmount / Quantity; } }
    }

    /// <summary>خلاصهٔ بهای تمام‌شدهٔ یک کالا در یک روش</summary>
    public class CostProductSummary
    {
        public long ProductID { get; set; }
        public decimal PurchaseQuantity { get; set; }
        public decimal PurchaseAmount { get; set; }
        /// <summary>
        /// Sale returns count negatively, so this is the net quantity sold.
        /// </summary>
        public decimal SaleQuantity { get; set; }
        public decimal SalesAmount { get; set; }
        public decimal InvoiceDiscount { get; set; }
        /// <summary>
        /// Includes adjustment rows, which are also totalled on their own in AdjustmentAmount.
        /// </summary>
        public decimal CostAmount { get; set; }
        /// <summary>بهای کل ردیف‌های تعدیل موجودی در دوره</summary>
        public decimal AdjustmentAmount { get; set; }
        public decimal ShortageQuantity { get; set; }
        /// <summary>
        /// Can be negative while sales beyond stock wait for later receipts.
        /// </summary>
        public decimal EndQuantity { get; set; }
        public decimal EndValue { get; set; }
        public decimal AverageCost { get; set; }

        /// <summary>مبلغ فروش خالص = کل مبلغ فروش − تخفیف فاکتوری</summary>
        public decimal NetSalesAmount { get { return SalesAmount - InvoiceDiscount; } }
        /// <summary>سود ناخالص = مبلغ فروش خالص − بهای تمام‌شده</summary>
        public decimal Profit { get { return NetSalesAmount - CostAmount; } }
    }
}
