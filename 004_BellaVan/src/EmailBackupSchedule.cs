/*
 * Holds a weekly email-backup schedule: on/off flags for each weekday (Saturday first), a list of
 * times as minutes of the day, a catch-up flag and an on-exit mode. It converts times to and from
 * text, and finds the latest past or next upcoming scheduled moment. EmailBackupEntry describes
 * one backup set sent as numbered parts, each mapped to a uid and a size, and reports whether
 * parts 1 to PartCount are all present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace BellaVan
{
    /// <summary>
    /// زمان‌های پشتیبان‌گیری ایمیلی.
    /// </summary>
    internal sealed class EmailBackupSchedule
    {
        public bool Enabled;
        /// <summary>
        /// Index 0 is Saturday, matching DayIndex; all seven days are on by default.
        /// </summary>
        public bool[] Days = new[] { true, true, true, true, true, true, true }; // شنبه … جمعه
        /// <summary>
        /// Minutes since midnight, so the default 1200 is 20:00.
        /// </summary>
        public List<int> Times = new List<int> { 20 * 60 };                      // دقیقهٔ روز
        public bool CatchUp = true;   // اگر ایستگاه در آن لحظه روشن نبود، بعداً جبران شود
        /// <summary>
        /// Holds one of the Exit constants below; the default 0 equals ExitNever.
        /// </summary>
        public int OnExit;            // هیچ / هر بار / یک بار در روز

        // گزینه‌های OnExit
        public const int ExitNever = 0;
        public const int ExitEveryTime = 1;
        public const int ExitOncePerDay = 2;

        public static readonly string[] DayNames =
            { "شنبه", "یکشنبه", "دوشنبه", "سه\u200Cشنبه", "چهارشنبه", "پنجشنبه", "جمعه" };

        /// <summary>شمارهٔ روز در هفته با شروع از شنبه.</summary>
        public static int DayIndex(DayOfWeek d)
        {
            // DayOfWeek numbers Sunday 0 to Saturday 6, so adding one mod 7 gives Saturday (6) →
            // 0, Sunday (0) → 1, Friday (5) → 6.
            return ((int)d + 1) % 7; // شنبه→0 … جمعه→6
        }

        public string TimesText()
        {
            // Sorted and zero-padded, with three spaces between times: Times {1050, 720} gives
            // "12:00   17:30".
            return string.Join("   ",
                Times.OrderBy(t => t)
                     .Select(t => (t / 60).ToString("00") + ":" + (t % 60).ToString("00")));
        }

        /// <summary>«12:00  17.30» → دقیقه‌ها. ورودی نادرست: null.</summary>
        public static List<int> ParseTimes(string text)
        {
            // A null input becomes empty and yields an empty list rather than null.
            text = clsEmailBackup.LatinDigits(text ?? "");
            var result = new List<int>();
            // Splits on whitespace, commas, semicolons and the Arabic comma; the empty pieces this
            // can leave are skipped.
            foreach (string part in Regex.Split(text, @"[\s,;،]+"))
            {
                if (part.Length == 0) continue;
                // A one- or two-digit hour, optionally followed by minutes after ':', '.', '٫' or
                // '/'; "9" gives 540 and "17.30" gives 1050.
                var m = Regex.Match(part, @"^(\d{1,2})(?:[:.٫/](\d{1,2}))?$");
                // One bad token rejects the whole text rather than being skipped.
                if (!m.Success) return null;
                int h = int.Parse(m.Groups[1].Value);
                int mi = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0;
                if (h > 23 || mi > 59) return null;
                // Duplicates are dropped, so "12 12:00" yields a single 720.
                if (!result.Contains(h * 60 + mi)) result.Add(h * 60 + mi);
            }
            result.Sort();
            return result;
        }

        /// <summary>
        /// آخرین زمانِ زمان‌بندی‌شده‌ای که تا این لحظه گذشته است.
        /// </summary>
        public DateTime? LastSlot(DateTime now)
        {
            if (Times.Count == 0 || !Days.Any(d => d)) return null;
            // هفت روز عقب‌تر کافی است و سقف حلقه است
            for (int back = 0; back <= 8; back++)
            {
                // Walks back from today; on each enabled day it tries the latest time first. With
                // Times {720, 1200} on an enabled day, now 15:00 gives today 12:00, while now
                // 11:00 falls through to an earlier enabled day at 20:00.
                DateTime day = now.Date.AddDays(-back);
                if (!Days[DayIndex(day.DayOfWeek)]) continue;
                foreach (int t in Times.OrderByDescending(x => x))
                {
                    DateTime slot = day.AddMinutes(t);
                    // A slot exactly at now counts as already passed.
                    if (slot <= now) return slot;
                }
            }
            return null;
        }

        public DateTime? NextSlot(DateTime now)
        {
            if (Times.Count == 0 || !Days.Any(d => d)) return null;
            // Mirrors LastSlot going forward, earliest time first; a slot exactly at now is
            // skipped because it must be strictly later.
            for (int forward = 0; forward <= 8; forward++)
            {
                DateTime day = now.Date.AddDays(forward);
                if (!Days[DayIndex(day.DayOfWeek)]) continue;
                foreach (int t in Times.OrderBy(x => x))
                {
                    DateTime slot = day.AddMinutes(t);
                    if (slot > now) return slot;
                }
            }
            return null;
        }
    }

    internal sealed class EmailBackupEntry
    {
        public string SetId;
        public string DatabaseName;
        public DateTime CreatedUtc;
        public int PartCount;
        public long ZipSize;
        public string Sha256;
        public string Machine;
        public string Subject;
        /// <summary>
        /// Key is the part number; the value pairs the message uid with its size.
        /// </summary>
        public Dictionary<int, KeyValuePair<string, long>> Parts =
            new Dictionary<int, KeyValuePair<string, long>>(); // index → (uid, size)
        /// <summary>
        /// Parts {1, 3} with PartCount 3 is incomplete; PartCount 0 is never complete.
        /// </summary>
        public bool Complete { get { return PartCount > 0 && Enumerable.Range(1, PartCount).All(Parts.ContainsKey); } }
    }
}
