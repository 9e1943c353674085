/*
 * Shared helpers for the appointment screens. ApptStatusInfo maps a stored status byte to a
 * display name, a text color and a background color, and answers whether the status holds its time
 * or counts as cancelled. ApptTime converts between minutes after midnight, as stored, and "HH:mm"
 * text, normalises Persian and Arabic-Indic digits to Latin, and names weekdays. A status byte
 * outside the listed cases gets an empty name, black text and a white background.
 */
#pragma warning disable 1591

using System;
using System.Globalization;
using System.Text;

namespace BellaVan.Classes
{
    /// <summary>نام وضعیت و رنگ هر وضعیت در همه‌جا یکسان است.</summary>
    public static partial class ApptStatusInfo
    {
        public static string Name(byte status)
        {
            // The byte is cast straight to ApptStatus, so any value without a case falls to the
            // default.
            switch ((ApptStatus)status)
            {
                case ApptStatus.Booked:            return "رزرو شده";
                case ApptStatus.Arrived:           return "حاضر";
                case ApptStatus.Done:              return "انجام شد";
                case ApptStatus.CancelledByClient: return "لغو توسط مراجع";
                case ApptStatus.CancelledByProvider: return "لغو توسط ارائه‌دهنده";
                case ApptStatus.NoShow:            return "غیبت";
                case ApptStatus.Moved:             return "جابه‌جا شد";
                default:                           return "";
            }
        }

        /// <summary>وضعیت‌هایی که زمان را اشغال می‌کنند.</summary>
        public static bool Occupies(byte status)
        {
            // The same statuses as clsAppt.OccupyingSql: a no-show still holds its slot; the
            // cancelled statuses and the old half of a move free it.
            return status == (byte)ApptStatus.Booked || status == (byte)ApptStatus.Arrived
                || status == (byte)ApptStatus.Done   || status == (byte)ApptStatus.NoShow;
        }

        /// <summary>لغوشده‌ها.</summary>
        public static bool IsCancelled(byte status)
        {
            // NoShow is counted here as well as in Occupies, so a no-show reads as cancelled while
            // still keeping its time.
            return status == (byte)ApptStatus.CancelledByClient
                || status == (byte)ApptStatus.CancelledByProvider
                || status == (byte)ApptStatus.NoShow;
        }

        /// <summary>
        /// Color gives a strong color per status; Back gives a light tint for the same status, and
        /// the two switches list the same cases.
        /// </summary>
        public static System.Drawing.Color Color(byte status)
        {
            switch ((ApptStatus)status)
            {
                case ApptStatus.Booked:             return System.Drawing.Color.FromArgb(37, 99, 235);
                case ApptStatus.Arrived:            return System.Drawing.Color.FromArgb(13, 148, 136);
                case ApptStatus.Done:               return System.Drawing.Color.FromArgb(21, 128, 61);
                case ApptStatus.CancelledByClient:  return System.Drawing.Color.FromArgb(185, 28, 28);
                case ApptStatus.CancelledByProvider: return System.Drawing.Color.FromArgb(194, 65, 12);
                case ApptStatus.NoShow:             return System.Drawing.Color.FromArgb(124, 58, 237);
                case ApptStatus.Moved:              return System.Drawing.Color.FromArgb(100, 116, 139);
                default:                            return System.Drawing.Color.Black;
            }
        }

        /// <summary>رنگ آرام پس‌زمینه هر وضعیت.</summary>
        public static System.Drawing.Color Back(byte status)
        {
            switch ((ApptStatus)status)
            {
                case ApptStatus.Booked:             return System.Drawing.Color.FromArgb(239, 246, 255);
                case ApptStatus.Arrived:            return System.Drawing.Color.FromArgb(240, 253, 250);
                case ApptStatus.Done:               return System.Drawing.Color.FromArgb(240, 253, 244);
                case ApptStatus.CancelledByClient:  return System.Drawing.Color.FromArgb(254, 242, 242);
                case ApptStatus.CancelledByProvider: return System.Drawing.Color.FromArgb(255, 247, 237);
                case ApptStatus.NoShow:             return System.Drawing.Color.FromArgb(245, 243, 255);
                case ApptStatus.Moved:              return System.Drawing.Color.FromArgb(248, 250, 252);
                default:                            return System.Drawing.Color.White;
            }
        }
    }

    /// <summary>
    /// تبدیل ساعت: در پایگاه دقیقه از نیمه‌شب، در رابط «۰۸:۴۵».
    /// ورود لاتین و فارسی هر دو پذیرفته می‌شود.
    /// </summary>
    public static class ApptTime
    {
        public static string Text(int minutes)
        {
            // Wraps any value into 0..1439 before formatting. For example, -30 becomes 1410
            // ("23:30") and 1500 becomes 60 ("01:00"). The 1440 that Parse accepts for 24:00 shows
            // as "00:00".
            minutes = ((minutes % 1440) + 1440) % 1440;
            int h = minutes / 60, m = minutes % 60;
            return clsDigits.Convert(
                h.ToString("00", CultureInfo.InvariantCulture) + ":" +
                m.ToString("00", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// متن ساعت را به دقیقه از نیمه‌شب تبدیل می‌کند.
        /// قالب‌های «۸:۴۵»، «8:45»، «8.45» و «0845» پشتیبانی می‌شوند.
        /// در صورت نامعتبر بودن، عدد منفی برمی‌گرداند.
        /// </summary>
        public static int Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return -1;
            // Digits are converted first, so "۸٫۴۵" becomes "8.45"; the dot and slash then become
            // colons, giving "8:45".
            string s = Latin(text).Trim().Replace('.', ':').Replace('/', ':');

            int h, m;
            if (s.IndexOf(':') >= 0)
            {
                string[] p = s.Split(':');
                // Exactly one colon is allowed, so "8:45:00" is rejected.
                if (p.Length != 2 || !int.TryParse(p[0], out h) || !int.TryParse(p[1], out m))
                    return -1;
            }
            else
            {
                int n;
                if (!int.TryParse(s, out n)) return -1;
                // Without a separator, one or two digits are hours only ("8" gives 480). Longer
                // input is read as HHMM: "0845" and "845" both give 8 and 45, which is 525. "1275"
                // gives minute 75 and is rejected below.
                if (s.Length <= 2) { h = n; m = 0; }
                else               { h = n / 100; m = n % 100; }
            }
            // Hours run from 0 to 24, and 24 is accepted only as 24:00, which returns 1440. A
            // negative entry like "-5" fails this check.
            if (h < 0 || h > 24 || m < 0 || m > 59) return -1;
            if (h == 24 && m != 0) return -1;
            return h * 60 + m;
        }

        /// <summary>رقم‌های فارسی و عربی را لاتین می‌کند.</summary>
        public static string Latin(string text)
        {
            if (text == null) return "";
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                // Persian digits (U+06F0–U+06F9) and Arabic-Indic digits (U+0660–U+0669) are
                // shifted to '0'–'9'. The Arabic decimal separator becomes '.', which Parse then
                // treats as a colon. A null input gives an empty string.
                if (c >= '۰' && c <= '۹') sb.Append((char)('0' + (c - '۰')));
                else if (c >= '٠' && c <= '٩') sb.Append((char)('0' + (c - '٠')));
                else if (c == '٫') sb.Append('.');
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public static string DayName(DayOfWeek day)
        {
            // Indexes by the numeric DayOfWeek value, where Sunday is 0; display order starting
            // from Saturday comes from WeekOrder instead.
            return Days[(int)day];
        }

        /// <summary>
        /// The order must follow the DayOfWeek enum, so Sunday's name comes first.
        /// </summary>
        private static readonly string[] Days = new[]
            { "یکشنبه", "دوشنبه", "سه‌شنبه", "چهارشنبه", "پنجشنبه", "جمعه", "شنبه" };

        /// <summary>ترتیب نمایش هفته در ایران: از شنبه.</summary>
        public static readonly DayOfWeek[] WeekOrder = new[]
        {
            DayOfWeek.Saturday, DayOfWeek.Sunday, DayOfWeek.Monday, DayOfWeek.Tuesday,
            DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday
        };
    }
}
