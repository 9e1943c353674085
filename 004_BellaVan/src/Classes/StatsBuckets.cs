using System;
using System.Globalization;

namespace BellaVan.Classes
{
    /// <summary>
    /// یک سطل در محور افقی نمودار روند؛ روزانه یا ماهانه (تقویم شمسی).
    /// </summary>
    public class StatBucket
    {
        /// <summary>ابتدای بازه سطل.</summary>
        public DateTime Start { get; set; }

        /// <summary>انتهای بازه سطل (در تجمیع روزانه برابر Start است).</summary>
        public DateTime End { get; set; }

        /// <summary>برچسب محور (روز یا نام ماه).</summary>
        public string Label { get; set; }

        /// <summary>عنوان ظرف‌نما (تاریخ یا نام ماه).</summary>
        public string Title { get; set; }

        /// <summary>مقدار تجمیع‌شده در سطل.</summary>
        public decimal Value { get; set; }
    }

    /// <summary>
    /// ساخت و پر کردن سطل‌های روند یک <see cref="StatsResult"/>.
    /// </summary>
    public static class StatBuckets
    {
        /// <summary>
        /// بازهٔ کوتاه‌تر از این تعداد روز روزانه تجمیع می‌شود؛ بازهٔ بلندتر ماهانه.
        /// </summary>
        private const int DailyMaxDays = 62;

        /// <summary>سطل‌های روند را برای بازهٔ نتیجه می‌سازد.</summary>
        public static void Fill(StatsResult result)
        {
            // Days is the gap between the dates, so a 61-day gap still counts as daily and yields
            // 62 buckets, e.g. From day 1 to day 62. A gap of 62 or more switches to months.
            result.Daily = (result.To - result.From).Days < DailyMaxDays;

            if (result.Daily)
            {
                // Both ends are inclusive, so bucket i is always From plus i days, which is the
                // index Add computes.
                for (DateTime d = result.From; d <= result.To; d = d.AddDays(1))
                {
                    result.Buckets.Add(new StatBucket
                    {
                        Start = d,
                        End = d,
                        Label = Pc.GetDayOfMonth(d).ToString(CultureInfo.InvariantCulture),
                        Title = clsPublic.ConvertEnglishDateToPersianDate(d)
                    });
                }
                return;
            }

            // A month is encoded as year*12+month so months can be compared across a year change,
            // e.g. year 1402 month 12 gives 16836 and year 1403 month 1 gives 16837.
            int last = Pc.GetYear(result.To) * 12 + Pc.GetMonth(result.To);
            int y = Pc.GetYear(result.From);
            int m = Pc.GetMonth(result.From);
            while (y * 12 + m <= last)
            {
                // A bucket spans its whole Persian month, so the first and last buckets may start
                // before From or end after To.
                result.Buckets.Add(new StatBucket
                {
                    Start = new DateTime(y, m, 1, Pc),
                    End = new DateTime(y, m, Pc.GetDaysInMonth(y, m), Pc),
                    Label = clsIncomeExpenseSummary.MonthName(m) + (m == 1 ? " " + y : ""),
                    Title = clsIncomeExpenseSummary.MonthName(m) + " " + y
                });
                if (++m > 12)
                {
                    m = 1;
                    y++;
                }
            }
        }

        /// <summary>مقدار یک رخداد را به سطل تاریخ آن اضافه می‌کند.</summary>
        public static void Add(StatsResult result, DateTime date, decimal value)
        {
            // The time part is dropped so every moment of a day maps to one cache key and one
            // bucket.
            date = date.Date;
            if (date < result.From || date > result.To) return;

            int i;
            if (!result.DayIndex.TryGetValue(date, out i))
            {
                // The month index subtracts the encoded From month, matching the order in which
                // Fill adds months.
                i = result.Daily
                    ? (date - result.From).Days
                    : Pc.GetYear(date) * 12 + Pc.GetMonth(date) -
                      (Pc.GetYear(result.From) * 12 + Pc.GetMonth(result.From));
                result.DayIndex[date] = i;
            }
            // Out-of-range indexes are skipped rather than thrown.
            if (i >= 0 && i < result.Buckets.Count)
                result.Buckets[i].Value += value;
        }

        /// <summary>گرد کردن مقدار تجمیع‌شدهٔ سطل‌ها به عدد صحیح.</summary>
        public static void Round(StatsResult result)
        {
            // Math.Round defaults to rounding halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
            foreach (var b in result.Buckets)
                b.Value = Math.Round(b.Value, 0);
        }

        private static readonly PersianCalendar Pc = new PersianCalendar();
    }
}
