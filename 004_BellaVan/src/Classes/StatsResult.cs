using System;
using System.Collections.Generic;

namespace BellaVan.Classes
{
    /// <summary>
    /// یک ردیف آماری در جدول کنار نمودار.
    /// </summary>
    public class StatItem
    {
        /// <summary>شناسه رکورد منبع.</summary>
        public long ID { get; set; }

        public string Name { get; set; }
        public string Code { get; set; }

        /// <summary>مبلغ/مقدار مثبت (درآمد، فروش، دریافت).</summary>
        public decimal Amount { get; set; }

        /// <summary>بهای تمام شده (هزینه) برای حاشیه سود.</summary>
        public decimal Cost { get; set; }

        /// <summary>مقدار واحد.</summary>
        public decimal Quantity { get; set; }

        /// <summary>مانده فعلی.</summary>
        public decimal Balance { get; set; }

        /// <summary>تعداد.</summary>
        public int Count { get; set; }

        /// <summary>آخرین تاریخ مربوط به ردیف.</summary>
        public DateTime? Last { get; set; }

        /// <summary>سود = مبلغ - بهای تمام شده.</summary>
        public decimal Profit => Amount - Cost;

        /// <summary>حاشیه سود ٪ (صفر در مبلغ صفر، برای پرهیز از تقسیم بر صفر).</summary>
        public decimal Margin => Amount == 0 ? 0 : (Amount - Cost) * 100 / Math.Abs(Amount);
    }

    /// <summary>
    /// نتیجه تجمیع آمار یک دوره: سطل‌های روند در <see cref="Buckets"/> و ردیف‌های
    /// گروه‌بندی در <see cref="Items"/>.
    /// </summary>
    public class StatsResult
    {
        /// <summary>
        /// نگاشت تاریخ به اندیس سطل، برای پرهیز از محاسبهٔ دوباره.
        /// </summary>
        internal readonly Dictionary<DateTime, int> DayIndex = new Dictionary<DateTime, int>();

        /// <summary>
        /// If to falls before from, the result is daily with no buckets, and Add ignores every
        /// date.
        /// </summary>
        public StatsResult(DateTime from, DateTime to)
        {
            // Dropping the time makes To include its whole day, matching the date-only comparison
            // in Add.
            From = from.Date;
            To = to.Date;
            Items = new List<StatItem>();
            Buckets = new List<StatBucket>();
            // This must run last, because Fill reads From and To and adds to Buckets, which must
            // already exist.
            StatBuckets.Fill(this);
        }

        /// <summary>ابتدای بازه تجمیع.</summary>
        public DateTime From { get; private set; }

        /// <summary>انتهای بازه تجمیع.</summary>
        public DateTime To { get; private set; }

        /// <summary>true یعنی سطل روز، false یعنی سطل ماه.</summary>
        public bool Daily { get; set; }

        /// <summary>ردیف‌های گروه‌بندی برای جدول.</summary>
        public List<StatItem> Items { get; private set; }

        /// <summary>سطل‌های روند برای محور افقی نمودار.</summary>
        public List<StatBucket> Buckets { get; private set; }

        public int Population { get; set; }

        /// <summary>شمار سند/فاکتور شمارش‌شده در نتیجه.</summary>
        public int Documents { get; set; }
    }
}
