using System;
using System.Collections.Generic;
using System.Globalization;

namespace BellaVan
{
    /// <summary>یک مناسبت تقویم در یک روز</summary>
    public partial class DayEvent
    {
        public DateTime Date { get; set; }
        public string Title { get; set; }
        /// <summary>تعطیل رسمی است</summary>
        public bool Holiday { get; set; }
    }

    /// <summary>
    /// Official days off of the Iranian calendar: the fixed solar days and the lunar (Hijri)
    /// days, the latter by the tabular Hijri calendar, which may differ by a day from the
    /// announced sighting. Friday is a day off too.
    /// </summary>
    public static class IranCalendarEvents
    {
        private static readonly PersianCalendar Pc = new PersianCalendar();
        private static readonly HijriCalendar Hc = new HijriCalendar();

        private static readonly Dictionary<int, string> Solar = new Dictionary<int, string>
        {
            { 101, "نوروز" }, { 102, "نوروز" }, { 103, "نوروز" }, { 104, "نوروز" },
            { 112, "روز جمهوری اسلامی" }, { 113, "روز طبیعت" },
            { 314, "رحلت امام خمینی" }, { 315, "قیام ۱۵ خرداد" },
            { 1122, "پیروزی انقلاب اسلامی" }, { 1229, "روز ملی شدن صنعت نفت" }
        };

        private static readonly Dictionary<int, string> Lunar = new Dictionary<int, string>
        {
            { 109, "تاسوعای حسینی" }, { 110, "عاشورای حسینی" },
            { 220, "اربعین حسینی" }, { 228, "رحلت پیامبر و شهادت امام حسن مجتبی" }, { 230, "شهادت امام رضا" },
            { 308, "شهادت امام حسن عسکری" }, { 317, "میلاد پیامبر و امام جعفر صادق" },
            { 603, "شهادت حضرت فاطمه زهرا" },
            { 713, "ولادت امام علی" }, { 727, "مبعث پیامبر" },
            { 815, "ولادت حضرت قائم" },
            { 921, "شهادت امام علی" },
            { 1001, "عید فطر" }, { 1002, "تعطیل به مناسبت عید فطر" }, { 1025, "شهادت امام جعفر صادق" },
            { 1210, "عید قربان" }, { 1218, "عید غدیر خم" }
        };

        /// <summary>The events of a day, holidays first.</summary>
        public static List<DayEvent> On(DateTime date)
        {
            var d = date.Date;
            var list = new List<DayEvent>();
            string title;
            if (Solar.TryGetValue(Pc.GetMonth(d) * 100 + Pc.GetDayOfMonth(d), out title))
                list.Add(new DayEvent { Date = d, Title = title, Holiday = true });
            int hm = Hc.GetMonth(d), hd = Hc.GetDayOfMonth(d);
            if (Lunar.TryGetValue(hm * 100 + hd, out title))
                list.Add(new DayEvent { Date = d, Title = title, Holiday = true });
            // In a 29-day Safar, the 30th falls on the 1st of the next month.
            else if (hm == 3 && hd == 1 && Hc.GetDaysInMonth(Hc.GetYear(d.AddDays(-1)), 2) == 29)
                list.Add(new DayEvent { Date = d, Title = Lunar[230], Holiday = true });
            if (d.DayOfWeek == DayOfWeek.Friday)
                list.Add(new DayEvent { Date = d, Title = "جمعه", Holiday = true });
            return list;
        }

        public static bool IsHoliday(DateTime date)
        {
            foreach (var e in On(date))
                if (e.Holiday) return true;
            return false;
        }
    }
}
