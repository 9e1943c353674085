using System;
using System.Globalization;

namespace BellaVan.TouchPos
{
    /// <summary>
    /// ابزار نمایش فارسی برای فروشگاه لمسی.
    /// تمام اعداد، قیمت‌ها، تاریخ و عبارات زمان در این فایل قالب‌بندی می‌شوند
    /// تا نمای نهایی کاملاً فارسی باشد.
    /// </summary>
    public static class Persian
    {
        private static readonly PersianCalendar Calendar = new PersianCalendar();

        /// <summary>ارقام لاتین را به فارسی تبدیل می‌کند.</summary>
        public static string Digits(string text)
        {
            // Null comes back as null and empty as empty, unlike NormalizeForSearch, which turns
            // null into "".
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] >= '0' && chars[i] <= '9')
                {
                    // The ten Persian digits are contiguous, so the offset from '0' maps each one;
                    // for example, '7' becomes '۷'.
                    chars[i] = (char)('۰' + (chars[i] - '0'));
                }
                else if (chars[i] == ',')
                {
                    chars[i] = '٬';
                }
                else if (chars[i] == '.')
                {
                    // Any '.' becomes '/', so Quantity(2.5) shows as "۲/۵"; NormalizeForSearch
                    // does not map '/' back.
                    chars[i] = '/';
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// متن جستجو را به شکل ارقام لاتین، «ی» و «ک» یکسان‌سازی می‌کند تا
        /// جستجوی فارسی صرف‌نظر از نوع تایپ (۰-۹ / ٠-٩، ی/ي، ک/ك) جواب بدهد.
        /// </summary>
        public static string NormalizeForSearch(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                char c = chars[i];
                // Both Persian and Arabic-Indic digits fold to ASCII, so "۱۲" and "١٢" both search
                // as "12".
                if (c >= '۰' && c <= '۹')
                {
                    chars[i] = (char)('0' + (c - '۰'));
                }
                else if (c >= '٠' && c <= '٩')
                {
                    chars[i] = (char)('0' + (c - '٠'));
                }
                else if (c == 'ي' || c == 'ى')
                {
                    chars[i] = 'ی';
                }
                else if (c == 'ك')
                {
                    chars[i] = 'ک';
                }
                else if (c == '\u200c')
                {
                    chars[i] = ' ';
                }
            }
            return new string(chars).ToLowerInvariant();
        }

        /// <summary>عدد صحیح را با ارقام فارسی می‌گرداند.</summary>
        public static string Number(long value)
        {
            return Digits(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>مبلغ به ریال با جداکننده سه‌رقمی.</summary>
        public static string Money(decimal value)
        {
            // Math.Round uses banker's rounding, so 2.5 becomes 2 and 1234567.5 shows as
            // "۱٬۲۳۴٬۵۶۸".
            return Digits(Math.Round(value, 0).ToString("#,0", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>تعداد با دو رقم اعشار (در صورت نیاز).</summary>
        public static string Quantity(decimal value)
        {
            return Digits(value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>تاریخ به شمسی: ۱۴۰۵/۰۲/۱۸</summary>
        public static string Date(DateTime value)
        {
            // PersianCalendar throws for dates before its supported minimum, including
            // default(DateTime).
            return Digits(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "{0:0000}/{1:00}/{2:00}",
                Calendar.GetYear(value),
                Calendar.GetMonth(value),
                Calendar.GetDayOfMonth(value)));
        }

        public static string Time(DateTime value)
        {
            return Digits(value.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture));
        }

        public static string DayName(DateTime value)
        {
            switch (value.DayOfWeek)
            {
                case DayOfWeek.Saturday: return "شنبه";
                case DayOfWeek.Sunday: return "یکشنبه";
                case DayOfWeek.Monday: return "دوشنبه";
                case DayOfWeek.Tuesday: return "سه\u200cشنبه";
                case DayOfWeek.Wednesday: return "چهارشنبه";
                case DayOfWeek.Thursday: return "پنجشنبه";
                // Friday falls to default, as would any value outside the seven defined days.
                default: return "جمعه";
            }
        }

        /// <summary>متن شماره میز؛ در صورت بیرون‌بر بودن «بیرون‌بر».</summary>
        public static string TableText(int? tableNumber)
        {
            // Only null means takeaway; a table number of 0 still shows as a table.
            return tableNumber.HasValue ? "میز " + Number(tableNumber.Value) : "بیرون\u200cبر";
        }
    }
}
