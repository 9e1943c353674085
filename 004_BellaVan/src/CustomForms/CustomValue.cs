/*
 * Carries one field value of a custom-form record, along with the parsing and formatting helpers
 * it uses. CustomValue keeps text, an optional number and, for grid fields, a list of rows that
 * map column keys to nested values. ParseNumber and the date helpers first turn Persian and
 * Arabic-Indic digits into ASCII with Ascii, then parse with the invariant culture. FormatNumber
 * and CustomFile.ToString turn the decimal point into a slash before passing the text to
 * clsDigits.Convert. CustomRecord holds a record's values by field key, together with header data,
 * file changes and posts, and CustomFile describes one attachment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BellaVan.CustomForms
{
    // مقدار هر فیلد در رکورد: متن همیشه هست و برای فیلدهای عددی عدد هم پر می شود.
    // فیلدهای جدولی مثل ردیف های فاکتور در فهرست Rows نگه داشته می شوند.
    public sealed class CustomValue
    {
        // جداکننده کلیدهای فهرست در متن ذخیره شده
        public const char MultiSeparator = '\n';

        /// <summary>
        /// Starts empty, and the text constructor maps null to empty. The field is public, though,
        /// so Equals and GetHashCode still treat null as empty.
        /// </summary>
        public string Text = "";
        public decimal? Number;
        public List<Dictionary<string, CustomValue>> Rows; // فقط برای فیلدهای نوع جدول

        public CustomValue()
        { }

        public CustomValue(string text, decimal? number = null)
        {
            Text = text ?? "";
            Number = number;
        }

        /// <summary>
        /// Wraps grid rows so the value also reads as a row count: three rows give Text "3" and
        /// Number 3. Null or no rows give empty text and no number, which keeps IsEmpty true. The
        /// list is stored as given, not copied.
        /// </summary>
        public static CustomValue FromRows(List<Dictionary<string, CustomValue>> rows)
        {
            if (rows == null) rows = new List<Dictionary<string, CustomValue>>();
            var countText = rows.Count == 0 ? "" : rows.Count.ToString(CultureInfo.InvariantCulture);
            return new CustomValue(countText, rows.Count == 0 ? (decimal?) null : rows.Count)
            {
                Rows = rows
            };
        }

        /// <summary>
        /// Whitespace-only text counts as empty; a value is empty only when its text, number and
        /// rows are all absent.
        /// </summary>
        public bool IsEmpty => string.IsNullOrWhiteSpace(Text) && !Number.HasValue
            && (Rows == null || Rows.Count == 0);

        /// <summary>
        /// Deep copy in which each row dictionary and each cell is cloned recursively, and a null
        /// cell becomes a new empty value. Editing the copy's rows therefore never changes this
        /// instance.
        /// </summary>
        public CustomValue Clone()
        {
            var c = new CustomValue(Text, Number);
            if (Rows != null)
                c.Rows = Rows.Select(r => r.ToDictionary(p => p.Key,
                    p => p.Value == null ? new CustomValue() : p.Value.Clone())).ToList();
            return c;
        }

        /// <summary>
        /// Text and Number must match exactly, and rows are compared by position. Inside a row,
        /// empty cells are ignored, so a row {a:"x", b:""} equals a row {a:"x"}. Every non-empty
        /// cell must exist under the same key on both sides and be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as CustomValue;
            if (o == null) return false;
            if ((o.Text ?? "") != (Text ?? "") || o.Number != Number) return false;
            var a = Rows == null ? 0 : Rows.Count;
            var b = o.Rows == null ? 0 : o.Rows.Count;
            if (a != b) return false;
            for (int i = 0; i < a; i++)
            {
                var r1 = Rows[i];
                var r2 = o.Rows[i];
                // ستون های خالی مقایسه نمی شوند
                if (r1.Count(p => !p.Value.IsEmpty) != r2.Count(p => !p.Value.IsEmpty)) return false;
                foreach (var kv in r1)
                    if (!kv.Value.IsEmpty && (!r2.TryGetValue(kv.Key, out var v) || !kv.Value.Equals(v)))
                        return false;
            }
            return true;
        }

        /// <summary>
        /// Hashes only the text. This stays consistent with Equals, because equal values always
        /// have equal text (with null counted as empty).
        /// </summary>
        public override int GetHashCode() => (Text ?? "").GetHashCode();

        // تبدیل اعداد فارسی و عربی به انگلیسی برای محاسبه
        public static string Ascii(string text)
        {
            // Null becomes empty. Each Extended Arabic-Indic or Arabic-Indic digit is shifted by
            // its offset from its block's zero, so '۷' becomes '7'; all other characters are kept.
            if (string.IsNullOrEmpty(text)) return text ?? "";
            var sb = new StringBuilder(text.Length);
            foreach (var c in text)
            {
                if (c >= '۰' && c <= '۹') sb.Append((char) ('0' + (c - '۰')));
                else if (c >= '٠' && c <= '٩') sb.Append((char) ('0' + (c - '٠')));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        public static decimal? ParseNumber(string text)
        {
            var t = Ascii(text ?? "").Trim();
            if (t.Length == 0) return null;
            // Grouping marks, spaces and zero-width non-joiners are removed, and the slash and the
            // Arabic decimal separator become the decimal point. For example, "۱۲٬۵۰۰/۵-" becomes
            // "12500.5-", which then returns -12500.5.
            t = t.Replace(",", "").Replace("٬", "").Replace("،", "")
                .Replace(" ", "").Replace("\u200C", "");
            t = t.Replace("/", ".").Replace("٫", ".");
            // منفی در برنامه به صورت سمت راست منفی نوشته می شود: 12-
            bool negative = false;
            if (t.EndsWith("-", StringComparison.Ordinal))
            {
                negative = true;
                t = t.Substring(0, t.Length - 1);
            }
            decimal n;
            // Text that still does not parse returns null rather than throwing.
            if (!decimal.TryParse(t, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign,
                CultureInfo.InvariantCulture, out n))
                return null;
            return negative ? -n : n;
        }

        public static string FormatNumber(decimal value, int decimals)
        {
            // Decimal places are clamped to 0–6, and rounding goes away from zero. The '#' pattern
            // drops trailing zeros, so (1234.5, 2) gives "1,234.5", which becomes "1,234/5" before
            // conversion.
            decimals = Math.Max(0, Math.Min(6, decimals));
            var v = Math.Round(value, decimals, MidpointRounding.AwayFromZero);
            var text = v.ToString(decimals == 0 ? "#,0" : "#,0." + new string('#', decimals),
                CultureInfo.InvariantCulture);
            return clsDigits.Convert(text.Replace(".", "/"));
        }

        // تاریخ شمسی 1401/02/25 به عدد ساده 14010225 برای مقایسه و محاسبه بازه
        public static decimal? DateNumber(string persianDate)
        {
            var t = Ascii(persianDate ?? "").Trim();
            var p = t.Split('/');
            int y, m, d;
            if (p.Length != 3 || !int.TryParse(p[0], out y) || !int.TryParse(p[1], out m)
                || !int.TryParse(p[2], out d)) return null;
            // Two-digit years are read as 14xx: "02/3/5" gives 1402 and the number 14020305.
            if (y < 100) y += 1400;
            // Only these ranges are checked here, not month lengths; NormalizeDate does the
            // calendar check.
            if (m < 1 || m > 12 || d < 1 || d > 31) return null;
            return y * 10000 + m * 100 + d;
        }

        public static string NormalizeDate(string persianDate)
        {
            var n = DateNumber(persianDate);
            if (n == null) return null;
            int v = (int) n.Value;
            try
            {
                // Building a DateTime with PersianCalendar throws for a day past the end of its
                // month, which turns that date into null; the DateTime is built only for this
                // check.
                var dt = new DateTime(v / 10000, v / 100 % 100, v % 100,
                    new PersianCalendar());
            }
            catch (Exception)
            {
                return null;
            }
            // Returns zero-padded ASCII text, e.g. "1401/2/5" becomes "1401/02/05".
            return string.Format(CultureInfo.InvariantCulture, "{0:0000}/{1:00}/{2:00}", v / 10000, v / 100 % 100, v % 100);
        }

        public static DateTime? ToDate(string persianDate)
        {
            var t = NormalizeDate(persianDate);
            if (t == null) return null;
            var p = t.Split('/');
            // The parts come from NormalizeDate's checked output, so these parses succeed; the
            // result is the DateTime for that Persian date.
            return new DateTime(int.Parse(p[0], CultureInfo.InvariantCulture),
                int.Parse(p[1], CultureInfo.InvariantCulture),
                int.Parse(p[2], CultureInfo.InvariantCulture), new PersianCalendar());
        }
    }

    // یک رکورد (سند) از فرم
    public sealed class CustomRecord
    {
        public long Id;
        public int FormId;
        public long Number;          // شماره همان فرم
        public string Date = "";
        public string Target = "";   // طرف حساب / نام
        public long LinkId;
        public string LinkTitle = "";
        public short UserId;
        public string UserName = "";
        public DateTime CreatedAt;
        public DateTime ModifiedAt;

        public Dictionary<string, CustomValue> Values = new Dictionary<string, CustomValue>();

        public HashSet<string> AutoKeys = new HashSet<string>();

        public List<CustomFile> NewFiles = new List<CustomFile>();
        public List<long> DeletedFiles = new List<long>();

        public List<CustomPost> Posts = new List<CustomPost>();

        /// <summary>
        /// A record counts as linked only when it has both a non-empty target and a positive link
        /// id.
        /// </summary>
        public bool IsLinked => !string.IsNullOrEmpty(Target) && LinkId > 0;

        /// <summary>
        /// A missing key returns a new empty value that is not added to Values, so any change made
        /// to it is lost.
        /// </summary>
        public CustomValue Value(string key)
        {
            CustomValue v;
            return Values.TryGetValue(key, out v) ? v : new CustomValue();
        }
    }

    public sealed class CustomFile
    {
        public long Id;
        public string FieldKey = "";
        public string FileName = "";
        public long Size;
        public byte[] Data;

        public override string ToString()
        {
            // Sizes of at least 1 MiB show in MB with at most one decimal, e.g. 1572864 gives "1.5
            // MB". Smaller sizes show whole KB rounded down but never below 1, so 500 bytes shows
            // "1 KB".
            string s = Size >= 1048576
                ? ((decimal) Size / 1024 / 1024).ToString("0.#", CultureInfo.InvariantCulture) + " MB"
                : Math.Max(1, Size / 1024).ToString(CultureInfo.InvariantCulture) + " KB";
            // The decimal point becomes a slash before clsDigits.Convert, the same way as in
            // FormatNumber.
            return FileName + "   (" + clsDigits.Convert(s.Replace(".", "/")) + ")";
        }
    }
}
