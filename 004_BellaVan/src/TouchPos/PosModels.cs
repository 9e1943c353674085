using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.TouchPos
{
    /// <summary>
    /// گروه کالا در صفحه فروش
    /// </summary>
    public class PosCategory
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string ImagePath { get; set; }
        /// <summary>تصویر بندانگشتی (برچسب‌های دکمه)</summary>
        public System.Drawing.Image Thumbnail { get; set; }
    }

    /// <summary>
    /// کالا در صفحه فروش
    /// </summary>
    public class PosProduct
    {
        public long Id { get; set; }
        public long GroupId { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public int FactoryId { get; set; }
        public string ImagePath { get; set; }
        /// <summary>تصویر بندانگشتی برای نمایش روان (برچسب‌های دکمه)</summary>
        public System.Drawing.Image Thumbnail { get; set; }
        public decimal DiscountPerUnit { get; set; }
        public decimal DiscountPercent { get; set; }
    }

    /// <summary>
    /// یک ردیف فاکتور فروش
    /// </summary>
    public class CartLine
    {
        public PosProduct Product { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>تخفیف مبلغی برای هر واحد</summary>
        public decimal DiscountPerUnit { get; set; }
        /// <summary>تخفیف درصدی (اگر بزرگ‌تر از صفر باشد بر تخفیف مبلغی غلبه دارد)</summary>
        public decimal DiscountPercent { get; set; }

        /// <summary>مبلغ ناخالص ردیف (ریال)</summary>
        public decimal LineTotal => Quantity * Product.Price;

        /// <summary>تخفیف ردیف (ریال)</summary>
        public decimal Discount
        {
            // A percentage above zero replaces the per-unit amount entirely: 3 × 10,000 with 10%
            // gives 3,000, and with 500 per unit gives 1,500.
            get
            {
                decimal raw = DiscountPercent > 0
                    ? LineTotal * DiscountPercent / 100m
                    : DiscountPerUnit * Quantity;
                // Rounded to two decimals and clamped to 0..LineTotal, so NetTotal is never
                // negative; a 12,000 per-unit discount on a 10,000 item gives a net of 0.
                return Math.Min(Math.Max(Math.Round(raw, 2), 0m), Math.Max(LineTotal, 0m));
            }
        }

        /// <summary>مبلغ خالص ردیف پس از تخفیف</summary>
        public decimal NetTotal => LineTotal - Discount;
    }

    /// <summary>
    /// مشتری/حساب طرف‌حساب فروش
    /// </summary>
    public class PosCustomer
    {
        public long Id { get; set; }
        public long Code { get; set; }
        public string Name { get; set; }
        public string Mobile { get; set; }
        public string Tel { get; set; }
    }

    /// <summary>
    /// دستگاه کارت خوان مبدأ پرداخت (BankId)
    /// </summary>
    public class PosCardReader
    {
        public int BankId { get; set; }
        public string Name { get; set; }
        public string Detail { get; set; }
    }

    /// <summary>
    /// یک ردیف پرداختی فاکتور (نقد با BankId=0 یا کارت‌خوان)
    /// </summary>
    public class PosPayment
    {
        public int BankId { get; set; }
        public string Title { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Cash is identified only by BankId 0; any other value is a card reader.
        /// </summary>
        public bool IsCash => BankId == 0;

        /// <summary>
        /// Returns a new instance, so later edits to the copy's fields leave the source unchanged.
        /// </summary>
        public PosPayment Clone() => new PosPayment { BankId = BankId, Title = Title, Amount = Amount };
    }

    /// <summary>
    /// خلاصه یک فاکتور فروش برای نمایش در گفت‌وگوی سبد خریدها
    /// </summary>
    public class PosInvoiceSummary
    {
        public long InvoiceId { get; set; }
        public long DocumentNumber { get; set; }
        public DateTime DateTime { get; set; }
        public int? TableNumber { get; set; }
        public decimal Total { get; set; }
        /// <summary>تعداد کالا</summary>
        public decimal ItemCount { get; set; }
        /// <summary>مجموع پرداختی ثبت‌شده برای فاکتور</summary>
        public decimal Received { get; set; }
        /// <summary>مبلغ باقی‌مانده (بدهکار) فاکتور</summary>
        public decimal Debt => Math.Max(0m, Total - Received);
        /// <summary>فاکتور کاملاً تسویه است</summary>
        public bool Settled => Debt <= 0m;
    }

    /// <summary>
    /// حالت سند فعلی صفحه فروش
    /// </summary>
    public class PosOrder
    {
        public PosOrder()
        {
            // Lines is created once and its setter is private; Clear empties this same list rather
            // than replacing it.
            Lines = new List<CartLine>();
            Mode = PosMode.New;
        }

        public PosMode Mode { get; set; }
        /// <summary>شماره سند (کلید فاکتور) در حالت باز کردن یا ویرایش</summary>
        public long InvoiceId { get; set; }
        /// <summary>شماره فاکتور قابل مشاهده</summary>
        public long DocumentNumber { get; set; }
        /// <summary>درصد مالیات</summary>
        public decimal? TaxPercent { get; set; }
        /// <summary>درصد عوارض شهرداری</summary>
        public decimal? TaxCityPercent { get; set; }

        /// <summary>طرف‌حساب فروش (0 = مشتری نقدی)</summary>
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
        /// <summary>شماره موبایل وارد شده فعلی</summary>
        public string Mobile { get; set; }

        /// <summary>مبلغ دریافتی کاربر برای محاسبه باقی‌مانده (ریال)</summary>
        public decimal? Received { get; set; }
        public int Sequence { get; set; }

        /// <summary>
        /// InvoiceId 0 means not yet saved; Clear returns the order to that state.
        /// </summary>
        public bool IsSaved => InvoiceId != 0;

        public List<CartLine> Lines { get; private set; }
        public int? TableNumber { get; set; }
        public bool Takeaway { get; set; }
        /// <summary>تخفیف کل فاکتور (ریال)</summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// ردیف‌های پرداخت فاکتور. null یعنی هنوز روش پرداختی ثبت/بارگذاری نشده است.
        /// </summary>
        public List<PosPayment> Payments { get; set; }

        /// <summary>
        /// روش‌های پرداختی که در پایگاه داده ذخیره شده‌اند؛ برای مقایسه با <see cref="Payments"/>.
        /// </summary>
        public List<PosPayment> SavedPayments { get; set; }

        /// <summary>فاکتور به میز یا بیرون‌بر وصل شده است.</summary>
        public bool HasTarget => Takeaway || TableNumber.HasValue;

        /// <summary>
        /// Mobile must be null, not empty, to count as untouched; tax, Received and Payments are
        /// not checked.
        /// </summary>
        public bool IsUntouched => Mode == PosMode.New && Lines.Count == 0 && !HasTarget &&
            Discount == 0m && CustomerId == 0 && Mobile == null;

        /// <summary>جمع ناخالص کالاها (قبل از هر تخفیف)</summary>
        public decimal SubTotal => Lines.Sum(l => l.LineTotal);

        /// <summary>جمع تخفیف ردیف‌ها</summary>
        public decimal ProductDiscount => Lines.Sum(l => l.Discount);

        /// <summary>جمع تمام تخفیف‌ها (ردیف + فاکتور)</summary>
        public decimal TotalDiscount => ProductDiscount + Discount;

        /// <summary>
        /// Quantities are summed as decimals, so 2 and 1.5 give an item count of 3.5.
        /// </summary>
        public decimal ItemCount => Lines.Sum(l => l.Quantity);

        public CartLine Add(PosProduct product, decimal quantity)
        {
            // There is at most one line per product Id; adding the same product again only changes
            // that line's quantity.
            CartLine line = Lines.FirstOrDefault(l => l.Product.Id == product.Id);
            if (line == null)
            {
                // Discounts are copied from the product only when the line is created; later
                // changes to the product do not reach an existing line.
                line = new CartLine { Product = product, Quantity = 0m,
                    DiscountPerUnit = product.DiscountPerUnit, DiscountPercent = product.DiscountPercent };
                Lines.Add(line);
            }
            // A negative quantity subtracts, and the line is dropped at zero or below but still
            // returned, so its Quantity shows whether it was removed.
            line.Quantity += quantity;
            if (line.Quantity <= 0m)
            {
                Lines.Remove(line);
            }
            return line;
        }

        public decimal QuantityOf(long productId)
        {
            CartLine line = Lines.FirstOrDefault(l => l.Product.Id == productId);
            // An absent product reports 0 rather than failing.
            return line == null ? 0m : line.Quantity;
        }

        public void Clear()
        {
            // Every field is reset except Sequence, which keeps its value across Clear.
            Lines.Clear();
            Discount = 0m;
            TableNumber = null;
            Takeaway = false;
            Mode = PosMode.New;
            InvoiceId = 0;
            DocumentNumber = 0;
            TaxPercent = null;
            TaxCityPercent = null;
            CustomerId = 0;
            CustomerName = null;
            Mobile = null;
            Received = null;
            // Null, not an empty list, marks payments as not yet loaded.
            Payments = null;
            SavedPayments = null;
        }
    }

    /// <summary>
    /// یک ردیف چاپ فاکتور/رسید
    /// </summary>
    public class ReceiptLine
    {
        public string Name { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal Total { get; set; }
        public decimal Discount { get; set; }
    }

    /// <summary>
    /// اطلاعات چاپ فاکتور/پیش‌فاکتور فروش
    /// </summary>
    public class ReceiptData
    {
        public ReceiptData()
        {
            Lines = new List<ReceiptLine>();
            CurrencyUnit = "ریال";
        }

        public string ShopName { get; set; }
        public string ShopSubTitle { get; set; }
        public string ShopAddress { get; set; }
        public string ShopTel { get; set; }
        public string FooterMessage { get; set; }
        public string CurrencyUnit { get; set; }

        public long InvoiceId { get; set; }
        public long DocumentNumber { get; set; }
        public DateTime DateTime { get; set; }
        public int? TableNumber { get; set; }
        public string CopyTitle { get; set; }

        public List<ReceiptLine> Lines { get; private set; }

        public decimal SubTotal { get; set; }
        public decimal ProductDiscount { get; set; }
        public decimal InvoiceDiscount { get; set; }
        public decimal Discount => ProductDiscount + InvoiceDiscount;
        public decimal Tax { get; set; }
        /// <summary>
        /// Payable is stored, not derived from SubTotal, Discount and Tax, so the caller keeps them
        /// consistent.
        /// </summary>
        public decimal Payable { get; set; }

        /// <summary>روش‌های پرداختی فاکتور — اگر پرداختی ثبت نشده باشد خالی است.</summary>
        public List<PosPayment> Payments { get; set; }

        /// <summary>
        /// مبلغ باقی‌مانده‌ای که هنوز پرداخت نشده است — در صورت تسویه کامل یا نبود پرداختی صفر.
        /// </summary>
        public decimal Unpaid
        {
            get
            {
                // Null payments give 0, but an empty list gives the full Payable, since nothing is
                // subtracted.
                if (Payments == null)
                {
                    return 0m;
                }
                // Overpayment clamps to 0: a Payable of 500,000 with 300,000 paid leaves 200,000,
                // and with 600,000 paid leaves 0.
                return Math.Max(0m, Payable - Payments.Sum(p => p.Amount));
            }
        }
    }
}
