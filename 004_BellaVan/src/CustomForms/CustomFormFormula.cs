/*
 * Evaluates the formulas of custom forms, which may use English or Persian function names, and
 * also checks formulas, renames field references inside them and lists the functions offered for
 * insertion. Evaluate and Validate each build a private recursive-descent Parser over the formula
 * text. The parser reads field values, field text and table-column aggregates through callbacks
 * supplied by the caller, so it holds no form data of its own. Dates are carried as day counts
 * from DayZero and times as minute counts, so ordinary arithmetic and comparison work on them, and
 * helpers turn those numbers back into Persian-calendar or clock text. Parse and arithmetic
 * failures are thrown inside the parser and become a null result or an error message at the public
 * entry points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BellaVan.CustomForms
{
    /// <summary>
    /// All members are static. Each call to Evaluate or Validate builds its own Parser, so the read
    /// position and the collected names are never shared between calls.
    /// </summary>
    public static class CustomFormFormula
    {
        /// <summary>
        /// These are the operation keys passed as the first argument of the aggregate callback.
        /// Function maps each column function to one of them, and "rows" is also accepted as an
        /// English function name for the row count.
        /// </summary>
        public const string AggregateSum = "sum";
        public const string AggregateAverage = "avg";
        public const string AggregateMin = "min";
        public const string AggregateMax = "max";
        public const string AggregateCount = "count";
        public const string AggregateRows = "rows";

        // فهرست تابع‌ها برای پنجرهٔ «درج تابع»:
        // گروه + عنوان + متنی که درج می‌شود + راهنما. هرجا «|» باشد مکان‌نما می‌آید.
        public sealed class Item
        {
            public string Group, Title, Insert, Help;
        }
        /// <summary>
        /// Shorthand used only by Catalog, so that each entry fits on one line.
        /// </summary>
        private static Item It(string group, string title, string insert, string help) => new () { Group = group, Title = title, Insert = insert, Help = help };

        /// <summary>
        /// Entries are listed group by group in display order. Every function Insert uses a name
        /// that Function or Call accepts. The first table entry is a plain bracketed reference,
        /// which the Parser passes to resolve and not to the aggregate callback.
        /// </summary>
        public static readonly Item[] Catalog =
        {
            It("عملگرها", "+   جمع", " + ", "جمع دو مقدار"),
            It("عملگرها", "-   تفریق", " - ", "تفریق؛ تفریق دو تاریخ تعداد روز بین آن‌ها است"),
            It("عملگرها", "*   ضرب", " * ", "ضرب دو مقدار"),
            It("عملگرها", "/   تقسیم", " / ", "تقسیم؛ تقسیم بر صفر نتیجه خالی می‌دهد"),
            It("عملگرها", "%   باقیمانده", " % ", "باقیمانده تقسیم، مثل 17 % 5 = 2"),
            It("عملگرها", "^   توان", "^", "توان، مثل 2^3 = 8"),
            It("عملگرها", "( )   پرانتز", "(|)", "ترتیب محاسبه"),
            It("عملگرها", ">   بزرگ‌تر", " > ", "مقایسه؛ درست = ۱ و نادرست = ۰ (برای «اگر»)"),
            It("عملگرها", "<   کوچک‌تر", " < ", "مقایسه؛ درست = ۱ و نادرست = ۰"),
            It("عملگرها", ">=   بزرگ‌تر یا مساوی", " >= ", "مقایسه"),
            It("عملگرها", "<=   کوچک‌تر یا مساوی", " <= ", "مقایسه"),
            It("عملگرها", "=   مساوی", " = ", "مقایسه"),
            It("عملگرها", "<>   نامساوی", " <> ", "مقایسه"),

            It("ریاضی", "گرد(عدد; رقم اعشار)", "گرد(|; 0)", "گرد کردن؛ گرد([مبلغ] / 3; 0)"),
            It("ریاضی", "گرد_بالا(عدد; رقم اعشار)", "گرد_بالا(|; 0)", "گرد کردن به بالا"),
            It("ریاضی", "گرد_پایین(عدد; رقم اعشار)", "گرد_پایین(|; 0)", "گرد کردن به پایین"),
            It("ریاضی", "گرد_به(عدد; مضرب)", "گرد_به(|; 1000)", "گرد کردن به نزدیک‌ترین مضرب؛ گرد_به([مبلغ]; 1000)"),
            It("ریاضی", "صحیح(عدد)", "صحیح(|)", "قسمت صحیح (بدون اعشار)"),
            It("ریاضی", "قدرمطلق(عدد)", "قدرمطلق(|)", "مقدار مثبت عدد"),
            It("ریاضی", "جذر(عدد)", "جذر(|)", "ریشه دوم"),
            It("ریاضی", "توان(عدد; توان)", "توان(|; 2)", "توان؛ توان(2; 3) = 8"),
            It("ریاضی", "باقیمانده(عدد; مقسوم‌علیه)", "باقیمانده(|; 2)", "باقیمانده تقسیم"),
            It("ریاضی", "علامت(عدد)", "علامت(|)", "۱ برای مثبت، ۱- برای منفی، ۰ برای صفر"),
            It("ریاضی", "درصد(عدد; درصد)", "درصد(|; 9)", "چند درصد یک عدد؛ درصد([مبلغ]; 9) = ۹٪ مبلغ"),
            It("ریاضی", "جمع(...)", "جمع(|)", "جمع چند مقدار؛ جمع([الف]; [ب]; [ج])"),
            It("ریاضی", "میانگین(...)", "میانگین(|)", "میانگین چند مقدار"),
            It("ریاضی", "حداقل(...)", "حداقل(|)", "کمترین مقدار"),
            It("ریاضی", "حداکثر(...)", "حداکثر(|)", "بیشترین مقدار"),

            It("شرط و منطق", "اگر(شرط; اگر درست; اگر نادرست)", "اگر(|; ; 0)", "اگر([مبلغ] > 1000000; [مبلغ] * 9 / 100; 0)"),
            It("شرط و منطق", "و(شرط; شرط; ...)", "و(|; )", "همه شرط‌ها درست باشند: ۱"),
            It("شرط و منطق", "یا(شرط; شرط; ...)", "یا(|; )", "حداقل یکی درست باشد: ۱"),
            It("شرط و منطق", "نقیض(شرط)", "نقیض(|)", "درست را نادرست و نادرست را درست می‌کند"),
            It("شرط و منطق", "بین(عدد; از; تا)", "بین(|; ; )", "عدد بین دو مقدار است (با خود آن‌ها): ۱"),
            It("شرط و منطق", "خالی([فیلد])", "خالی([|])", "فیلد پر نشده: ۱"),
            It("شرط و منطق", "پر([فیلد])", "پر([|])", "فیلد پر شده: ۱"),
            It("شرط و منطق", "اگر_خالی([فیلد]; مقدار)", "اگر_خالی([|]; 0)", "مقدار فیلد، یا اگر خالی است مقدار دوم"),
            It("شرط و منطق", "تعداد_پر([فیلد]; [فیلد]; ...)", "تعداد_پر([|])", "چند تا از فیلدها پر شده‌اند"),
            It("شرط و منطق", "برابر([فیلد]; \"متن\")", "برابر([|]; \"\")", "متن فیلد (مثلاً گزینه انتخاب‌شده) همین متن است: ۱"),
            It("شرط و منطق", "شامل([فیلد]; \"متن\")", "شامل([|]; \"\")", "متن فیلد این کلمه را دارد: ۱ (چندگزینه‌ای: گزینه انتخاب شده است)"),

            It("تاریخ", "امروز()", "امروز()", "تاریخ امروز؛ امروز() - [تاریخ تحویل] = تعداد روز گذشته"),
            It("تاریخ", "تاریخ(سال; ماه; روز)", "تاریخ(1405; |; 1)", "تاریخ شمسی ثابت؛ تاریخ(1405; 1; 1)"),
            It("تاریخ", "افزودن_روز(تاریخ; روز)", "افزودن_روز([|]; 30)", "چند روز بعد (یا قبل با عدد منفی)؛ همان [تاریخ] + 30"),
            It("تاریخ", "افزودن_ماه(تاریخ; ماه)", "افزودن_ماه([|]; 1)", "چند ماه بعد در تقویم شمسی؛ مثلاً سررسید یک ماهه"),
            It("تاریخ", "افزودن_سال(تاریخ; سال)", "افزودن_سال([|]; 1)", "چند سال بعد؛ مثلاً پایان گارانتی"),
            It("تاریخ", "روز(از تاریخ; تا تاریخ)", "روز([|]; امروز())", "تعداد روز بین دو تاریخ"),
            It("تاریخ", "ماه_بین(از تاریخ; تا تاریخ)", "ماه_بین([|]; امروز())", "تعداد ماه کامل بین دو تاریخ"),
            It("تاریخ", "سال_بین(از تاریخ; تا تاریخ)", "سال_بین([|]; امروز())", "تعداد سال کامل بین دو تاریخ"),
            It("تاریخ", "سن(تاریخ تولد)", "سن([|])", "سن به سال تا امروز"),
            It("تاریخ", "سال(تاریخ)", "سال([|])", "سال شمسی تاریخ، مثل 1405"),
            It("تاریخ", "ماه(تاریخ)", "ماه([|])", "شماره ماه (۱ تا ۱۲)"),
            It("تاریخ", "روز_ماه(تاریخ)", "روز_ماه([|])", "روز ماه (۱ تا ۳۱)"),
            It("تاریخ", "روز_هفته(تاریخ)", "روز_هفته([|])", "شنبه = ۱ ... جمعه = ۷"),
            It("تاریخ", "اول_ماه(تاریخ)", "اول_ماه([|])", "روز اول همان ماه"),
            It("تاریخ", "پایان_ماه(تاریخ)", "پایان_ماه([|])", "روز آخر همان ماه"),

            It("ساعت", "اکنون()", "اکنون()", "ساعت فعلی (به دقیقه)"),
            It("ساعت", "زمان(ساعت; دقیقه)", "زمان(|; 0)", "ساعت ثابت؛ زمان(8; 30)"),
            It("ساعت", "ساعت(زمان)", "ساعت([|])", "ساعت یک زمان؛ ساعت([پایان] - [شروع]) = چند ساعت کار"),
            It("ساعت", "دقیقه(زمان)", "دقیقه([|])", "دقیقه یک زمان؛ تفریق دو فیلد ساعت مدت به دقیقه است (برای نمایش ساعت:دقیقه «نوع نتیجه» را ساعت بگذارید)"),

            It("جدول ردیف‌ها", "[جدول.ستون]   جمع ستون", "[|]", "جمع یک ستون جدول، مثل [اقلام.وزن] یا [اقلام.مبلغ کل]"),
            It("جدول ردیف‌ها", "تعداد_ردیف([جدول])", "تعداد_ردیف([|])", "تعداد ردیف‌های پر جدول"),
            It("جدول ردیف‌ها", "میانگین_ستون([جدول.ستون])", "میانگین_ستون([|])", "میانگین مقدارهای پر یک ستون"),
            It("جدول ردیف‌ها", "حداقل_ستون([جدول.ستون])", "حداقل_ستون([|])", "کمترین مقدار یک ستون"),
            It("جدول ردیف‌ها", "حداکثر_ستون([جدول.ستون])", "حداکثر_ستون([|])", "بیشترین مقدار یک ستون"),
            It("جدول ردیف‌ها", "تعداد_پر_ستون([جدول.ستون])", "تعداد_پر_ستون([|])", "چند ردیف این ستون را پر کرده‌اند"),
        };

        /// <summary>«1405/01/15» را به روز از مبدأ تبدیل می‌کند؛ تفریق دو تاریخ تعداد روز می‌شود.</summary>
        public static decimal? DayNumber(string persianDate)
        {
            // Reading the text is left to CustomValue.ToDate. A null date gives a null day number,
            // not zero.
            DateTime? d = CustomValue.ToDate(persianDate);
            return d == null ? null : DayNumber(d.Value);
        }

        /// <summary>روز از مبدأ را به تاریخ شمسی رشته‌ای برمی‌گرداند، مثل 1405/06/08.</summary>
        public static string DateText(decimal day)
        {
            try
            {
                DateTime d = FromDayNumber(day);
                // FromDayNumber rounds to a whole day first. For example, day 10 is 1900-01-11 in
                // the Gregorian calendar, and it is printed as a Persian year/month/day padded to
                // four and two digits.
                return string.Format(CultureInfo.InvariantCulture, "{0:0000}/{1:00}/{2:00}", Persian.GetYear(d), Persian.GetMonth(d), Persian.GetDayOfMonth(d));
            }
            catch (ArgumentException)
            {
                // A day number outside the range that DateTime or PersianCalendar supports throws
                // an ArgumentException subtype, and the text comes back as null.
                return null;
            }
        }

        // نام تابع را یکی می‌کند تا ی/ی و ک/ک و نیم‌فاصله/زیرخط فرق نکنند.
        private static string Normalize(string name) =>
            name.ToLowerInvariant().Replace('ي', 'ی').Replace('ك', 'ک').Replace("\u200C", "_");

        // متن برای مقایسه در «برابر» و «شامل»: ارقام انگلیسی، بدون فاصلهٔ دو طرف، ی/ک یکسان و حروف کوچک.
        private static string TextKey(string text) =>
            CustomValue.Ascii(text ?? "").Trim().Replace('ي', 'ی').Replace('ك', 'ک').ToLowerInvariant();

        /// <summary>اختلاف دو تاریخ به تعداد ماه کامل شمسی.</summary>
        private static decimal MonthsBetween(DateTime from, DateTime to)
        {
            int sign = 1;
            // The dates are swapped so that the count is always taken forward, and the sign is
            // restored at the end.
            if (to < from) { (from, to) = (to, from); sign = -1; }
            // This is the raw month difference from the Persian years and months. For example,
            // 1404/11/20 to 1405/02/10 gives 12 + 2 - 11 = 3.
            int months = (Persian.GetYear(to) - Persian.GetYear(from)) * 12 + Persian.GetMonth(to) - Persian.GetMonth(from);
            // A month counts only once its day of month is reached. In the example above, day 10
            // comes before day 20, so the result is 2.
            if (Persian.GetDayOfMonth(to) < Persian.GetDayOfMonth(from)) months -= 1;
            // Multiplying by sign restores the direction, so a "to" date earlier than "from" gives
            // a negative count.
            return sign * Math.Max(0, months);
        }

        /// <summary>«8:30» را به دقیقه تبدیل می‌کند.</summary>
        public static decimal? Minutes(string time)
        {
            // The text goes through CustomValue.Ascii, as the formula text does, and spaces are
            // removed, so "8 : 30" reads the same as "8:30".
            string[] parts = CustomValue.Ascii(time ?? "").Replace(" ", "").Split(':');
            // Exactly one colon is required. Minutes must be 0–59 and hours must not be negative,
            // but hours have no upper limit. So "25:15" gives 1515, while "8", "8:60" and "-1:00"
            // all give null.
            if (parts.Length != 2 || !int.TryParse(parts[0], out int h) || !int.TryParse(parts[1], out int m) || m < 0 || m > 59 || h < 0) return null;
            // For example, "8:30" gives 8 * 60 + 30 = 510.
            return h * 60 + m;
        }

        /// <summary>دقیقه را به «8:30» برمی‌گرداند؛ منفی را هم درست نشان می‌دهد.</summary>
        public static string TimeText(decimal minutes)
        {
            // Fractional minutes are rounded to a whole minute. Decimal Math.Round defaults to
            // banker's rounding, so 2.5 becomes 2.
            long m = (long)Math.Round(minutes);
            string sign = m < 0 ? "-" : "";
            m = Math.Abs(m);
            // The sign is split off so that hours and minutes print as positive parts: -90 gives
            // "-01:30" and 510 gives "08:30". Hours above 99 simply print with more digits.
            return sign + string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", m / 60, m % 60);
        }

        /// <summary>
        /// This one calendar instance is used by every conversion in the class between day numbers
        /// and Persian year, month and day.
        /// </summary>
        private static readonly PersianCalendar Persian = new ();
        /// <summary>همهٔ تاریخ‌ها به روز حساب می‌شوند، تا تفریق و جمع و مقایسه ساده بماند.</summary>
        private static readonly DateTime DayZero = new (1900, 1, 1);
        /// <summary>تاریخ به عدد روز از مبدأ؛ تفریق دو تاریخ تعداد روز بین آنهاست.</summary>
        public static decimal DayNumber(DateTime date) => (decimal)(date.Date - DayZero).TotalDays;
        /// <summary>
        /// This is the inverse of DayNumber(DateTime). A fractional day number is rounded first, so
        /// 10.6 becomes 1900-01-12. A value outside DateTime's range throws.
        /// </summary>
        public static DateTime FromDayNumber(decimal day) => DayZero.AddDays((double)Math.Round(day));

        /// <summary>
        /// محاسبهٔ فرمول؛ فرمول نادرست نتیجهٔ خالی می‌دهد.
        /// </summary>
        /// <param name="resolve">مقدار یک فیلد؛ برای تاریخ و زمان عدد روز/دقیقه برمی‌گرداند.</param>
        /// <param name="text">متن یک فیلد، برای برابر/شامل.</param>
        public static decimal? Evaluate(string formula, Func<string, decimal?> resolve, Func<string, string> text = null, Func<string, string, decimal?> aggregate = null)
        {
            // A blank formula returns null without building a parser.
            if (string.IsNullOrWhiteSpace(formula)) return null;
            try
            {
                // A new Parser is built for each call, so the read position and the collected
                // names belong to this evaluation only.
                var parser = new Parser(formula, resolve, text, aggregate);
                decimal result = parser.Run();
                return result;
            }
            catch (Exception)
            {
                // Every exception ends up here. This includes division by zero, decimal cast
                // overflow after Math.Pow or Math.Sqrt, and calendar range errors from the date
                // functions.
                return null; // فرمول نادرست: خالی بماند و فرم خراب نشود
            }
        }

        /// <summary>پیام خطای فرمول را برمی‌گرداند، یا null اگر فرمول درست است.</summary>
        public static string Validate(string formula, ICollection<string> knownNames)
        {
            // Unlike Evaluate, a blank formula is reported here as an error message and is not
            // treated as an empty result.
            if (string.IsNullOrWhiteSpace(formula)) return "فرمول خالی است.";
            // The probe resolves every field to 1 and every text to an empty string, so the whole
            // formula is parsed without real data. With no aggregate callback, the column
            // functions fall back to resolve and also get 1.
            var probe = new Parser(formula, n => 1M, n => "");
            // A FormatException carries the parser's message for the user. Any other exception,
            // such as a division by [a] - [a] when every field is 1, is ignored here, so failures
            // that depend on values do not mark the formula as invalid.
            try { probe.Run(); }
            catch (FormatException ex) { return ex.Message; }
            catch (Exception) { }
            // Names holds every field reference read before parsing stopped, in order and with
            // repeats, and the first one not found in knownNames is reported. If an ignored
            // exception stopped parsing early, references after that point are not checked.
            string unknown = probe.Names.FirstOrDefault(n => !knownNames.Contains(n));
            return unknown == null ? null : "فیلد «" + unknown + "» در این فرم نیست (یا در فرمول قابل استفاده نیست).";
        }

        /// <summary>
        /// نام فیلد در داخل فرمول هم عوض می‌شود؛ وگرنه فرمولی که به نام قدیمی اشاره دارد خطا می‌دهد و فرم خراب می‌شود.
        /// ضرب و تقسیم («[الف] * [ب]») هرگز با شناسه اشتباه نمی‌شوند چون دقیقاً داخل کروشه را عوض می‌کنیم.
        /// </summary>
        public static string Rename(string formula, string oldName, string newName)
        {
            // For empty input or an unchanged name, nothing is done and the given string is
            // returned as is.
            if (string.IsNullOrEmpty(formula) || string.IsNullOrEmpty(oldName) || oldName == newName) return formula;
            var output = new StringBuilder();
            int i = 0;
            while (i < formula.Length)
            {
                int open = formula.IndexOf('[', i);
                // If no "[" is left, or the last "[" is never closed, the rest of the text is
                // copied unchanged.
                if (open < 0) { output.Append(formula, i, formula.Length - i); break; }
                int close = formula.IndexOf(']', open + 1);
                if (close < 0) { output.Append(formula, i, formula.Length - i); break; }
                output.Append(formula, i, open - i);
                string inner = formula.Substring(open + 1, close - open - 1);
                // Only a bracket whose trimmed content equals oldName exactly (ordinal,
                // case-sensitive) is replaced, and the spaces inside it are dropped. For example,
                // renaming "a" to "c" turns "[ a ] * [ab]" into "[c] * [ab]". Other bracket
                // contents are copied as they were.
                output.Append('[').Append(inner.Trim() == oldName ? newName : inner).Append(']');
                // Scanning resumes after the "]", so any "[" before that "]" belongs to the
                // current bracket's text and does not start a new reference.
                i = close + 1;
            }
            return output.ToString();
        }

        /// <summary>
        /// همان بالا، برای جداول ردیف‌ها: وقتی نام یک جدول عوض می‌شود، هر ارجاع «[جدول.ستون]» هم باید عوض شود.
        /// </summary>
        public static string RenamePrefix(string formula, string oldPrefix, string newPrefix)
        {
            // As in Rename, empty input or an unchanged prefix returns the formula untouched.
            if (string.IsNullOrEmpty(formula) || string.IsNullOrEmpty(oldPrefix) || oldPrefix == newPrefix) return formula;
            var output = new StringBuilder();
            int i = 0;
            while (i < formula.Length)
            {
                int open = formula.IndexOf('[', i);
                int close = open < 0 ? -1 : formula.IndexOf(']', open + 1);
                // Text with no further "[", or with an unclosed one, is copied to the end
                // unchanged.
                if (open < 0 || close < 0) { output.Append(formula, i, formula.Length - i); break; }
                output.Append(formula, i, open - i);
                string inner = formula.Substring(open + 1, close - open - 1);
                string trimmed = inner.Trim();
                // A match needs the trimmed content to start with oldPrefix followed by a dot. So
                // "[items.weight]" becomes "[goods.weight]", while a bare "[items]" or
                // "[itemsX.w]" is left as is. A rewritten reference loses its inner padding.
                if (trimmed.StartsWith(oldPrefix + ".", StringComparison.Ordinal)) inner = newPrefix + trimmed.Substring(oldPrefix.Length);
                output.Append('[').Append(inner).Append(']');
                i = close + 1;
            }
            return output.ToString();
        }

        /// <summary>
        /// This evaluator computes while it parses. Each method below handles one precedence tier,
        /// starting with the lowest: Compare, Add, Mul, Unary, Primary. Function and Call handle
        /// named functions. The position p only moves forward, so one Parser serves a single Run.
        /// </summary>
        private sealed class Parser
        {
            private readonly string s;
            private int p;
            private readonly Func<string, decimal?> resolve;
            private readonly Func<string, string> text;
            private readonly Func<string, string, decimal?> aggregate;
            /// <summary>
            /// Holds every field name read by FieldName, in order and with duplicates. Validate
            /// reads it after Run.
            /// </summary>
            public readonly List<string> Names = new ();

            public Parser(string formula, Func<string, decimal?> resolve, Func<string, string> text, Func<string, string, decimal?> aggregate = null)
            {
                // ارقام فارسی/عربی را به انگلیسی تبدیل می‌کنیم تا فرمولی که با صفحه‌کلید فارسی تایپ شده محاسبه شود.
                s = CustomValue.Ascii(formula ?? "");
                this.resolve = resolve;
                // Without a text callback, a field's text is its resolved number in invariant
                // format, or an empty string when it has no value.
                this.text = text ?? (n => { var v = resolve(n); return v == null ? "" : v.Value.ToString(CultureInfo.InvariantCulture); });
                // بدون تابع جدول، مقدار خود فیلد برگردانده می‌شود
                this.aggregate = aggregate ?? ((op, n) => resolve(n));
            }

            public decimal Run()
            {
                // Parsing starts at the lowest-precedence tier.
                decimal value = Compare();
                Skip();
                // Anything left after the top expression is an error. Examples are an extra ")" or
                // a second comparison such as "1 < 2 < 3", because Compare takes at most one
                // operator.
                if (p < s.Length) throw new FormatException("نویسه اضافه در فرمول: «" + s.Substring(p) + "»");
                return value;
            }

            private void Skip() { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }

            private bool Take(string token)
            {
                Skip();
                // The token is compared ordinally against the text at p, and p advances only on a
                // match. A failed Take therefore consumes nothing except the whitespace it
                // skipped.
                if (string.CompareOrdinal(s, p, token, 0, token.Length) == 0) { p += token.Length; return true; }
                return false;
            }

            /// <summary>
            /// Arguments may be separated by ";", ",", the Arabic comma or the Arabic semicolon. A
            /// "," between digits is claimed first by the number reader whenever IsGroupComma calls
            /// it a thousands separator.
            /// </summary>
            private bool TakeSeparator() => Take(";") || Take(",") || Take("،") || Take("؛");

            // مقایسه‌ها پایین‌ترین تقدم را دارند: «1+2 = 3» یعنی «(1+2) = 3».
            private decimal Compare()
            {
                decimal left = Add();
                Skip();
                // Two-character operators are tried before the one-character operators they begin
                // with, so ">=" is never read as ">" followed by "=".
                if (Take(">=")) return left >= Add() ? 1M : 0M;
                if (Take("<=")) return left <= Add() ? 1M : 0M;
                // "<>" and "!=" both mean not-equal. "<>" is checked before "<" for the same
                // reason.
                if (Take("<>") || Take("!=")) return left != Add() ? 1M : 0M;
                if (Take(">")) return left > Add() ? 1M : 0M;
                if (Take("<")) return left < Add() ? 1M : 0M;
                // "==" and "=" both mean equal. Every comparison yields 1 or 0, and if, and, or
                // and not treat any non-zero value as true.
                if (Take("==") || Take("=")) return left == Add() ? 1M : 0M;
                // Without a comparison operator the sum is returned unchanged, so plain arithmetic
                // passes straight through.
                return left;
            }

            private decimal Add()
            {
                // Addition and subtraction are left-associative: 10 - 3 - 2 is (10 - 3) - 2 = 5,
                // because each new term is folded into value inside the loop.
                decimal value = Mul();
                while (true)
                {
                    if (Take("+")) value += Mul();
                    else if (Take("-")) value -= Mul();
                    else return value;
                }
            }

            private decimal Mul()
            {
                decimal value = Unary();
                while (true)
                {
                    // "×" and "÷" are accepted alongside "*" and "/".
                    if (Take("*") || Take("×")) { value *= Unary(); continue; }
                    if (Take("/") || Take("÷"))
                    {
                        decimal y = Unary();
                        // Division by zero throws, and Evaluate turns that into a null result.
                        if (y == 0) throw new DivideByZeroException();
                        value /= y; continue;
                    }
                    // "%" and the Arabic percent sign mean remainder, not percentage: 17 % 5 is 2.
                    // Decimal % keeps the sign of the left operand, so -17 % 5 is -2.
                    if (Take("%") || Take("٪"))
                    {
                        decimal y = Unary();
                        if (y == 0) throw new DivideByZeroException();
                        value %= y; continue;
                    }
                    return value;
                }
            }

            private decimal Unary()
            {
                // Leading signs can nest, so "--3" is 3. The sign applies after the power, so -2^2
                // is -(2^2) = -4, because the recursive Unary reads 2^2 first.
                if (Take("-")) return -Unary();
                if (Take("+")) return Unary();
                decimal value = Primary();
                // The exponent may carry its own sign: 2^-1 = 0.5. The power is computed in double
                // and cast back, so a result beyond the decimal range throws.
                if (Take("^")) value = (decimal)Math.Pow((double)value, (double)Unary()); // توان از راست: 2^3^2 = 2^9
                return value;
            }

            // «,» جداکنندهٔ هزارگان است اگر پس از آن دقیقاً سه رقم بیاید
            private bool IsGroupComma(int at)
            {
                // Here at is the index of a ",". It is a thousands separator only when exactly
                // three digits follow and no fourth digit comes after them. So "1,000" counts, but
                // "1,5" and "1,0000" do not. As a result, "max(1,234)" reads as the single number
                // 1234, while "max(1,23)" reads as two arguments.
                for (int k = 1; k <= 3; k++)
                    if (at + k >= s.Length || !char.IsDigit(s[at + k])) return false;
                return at + 4 >= s.Length || !char.IsDigit(s[at + 4]);
            }

            // نام فیلد را می‌خواند و در Names می‌گذارد تا فیلدهای ناشناخته پیدا شوند
            private string FieldName()
            {
                Skip();
                // Field references must always be in brackets. A bare word is read as a function
                // name, not a field.
                if (p >= s.Length || s[p] != '[') throw new FormatException("اینجا نام فیلد داخل [ ] لازم است.");
                int close = s.IndexOf(']', p + 1);
                if (close < 0) throw new FormatException("نام فیلد با «]» بسته نشده است.");
                // The name is the trimmed text between the brackets. It cannot contain "]",
                // because the first "]" closes it.
                string name = s.Substring(p + 1, close - p - 1).Trim();
                p = close + 1;
                // The name is recorded before its value is resolved, so Validate's name check sees
                // it even for functions that only test for blanks.
                Names.Add(name);
                return name;
            }

            // متن داخل " " یا « » را می‌خواند
            private string Literal()
            {
                Skip();
                if (p >= s.Length || (s[p] != '"' && s[p] != '«')) throw new FormatException("اینجا متن داخل \" \" لازم است.");
                // A "«" must be closed by "»", and a double quote by another double quote. A quote
                // of the same kind cannot appear inside the text.
                char end = s[p] == '«' ? '»' : '"';
                int close = s.IndexOf(end, p + 1);
                if (close < 0) throw new FormatException("متن با " + end + " بسته نشده است.");
                // The raw text is returned, and the callers normalize it with TextKey.
                string value = s.Substring(p + 1, close - p - 1);
                p = close + 1;
                return value;
            }

            private void Close(string name)
            {
                if (!Take(")")) throw new FormatException("پرانتز تابع «" + name + "» بسته نشده است.");
            }

            private decimal Primary()
            {
                Skip();
                // This is reached when an operator or "(" has nothing after it, as in "5 +".
                if (p >= s.Length) throw new FormatException("فرمول ناقص است.");
                char ch = s[p];
                if (ch == '(')
                {
                    p++;
                    // A parenthesized group starts again at Compare, so comparisons can appear
                    // inside sub-expressions and function arguments.
                    decimal v = Compare();
                    if (!Take(")")) throw new FormatException("پرانتز بسته نشده است.");
                    return v;
                }
                // A field without a value counts as 0 in arithmetic. Only the blank-testing
                // functions in Function see the null.
                if (ch == '[') return resolve(FieldName()) ?? 0M;
                if (ch == '"' || ch == '«') throw new FormatException("متن داخل \" \" فقط در تابع‌های «برابر» و «شامل» می‌آید.");
                if (char.IsDigit(ch) || ch == '.')
                {
                    int start = p;
                    while (p < s.Length && (char.IsDigit(s[p]) || s[p] == '.' || (s[p] == ',' && IsGroupComma(p)))) p++;
                    string number = s.Substring(start, p - start).Replace(",", "");
                    if (!decimal.TryParse(number, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out decimal value))
                        throw new FormatException("عدد «" + s.Substring(start, p - start) + "» درست نیست.");
                    return value;
                }
                if (char.IsLetter(ch))
                {
                    int start = p;
                    while (p < s.Length && (char.IsLetterOrDigit(s[p]) || s[p] == '_' || s[p] == '\u200C')) p++;
                    string name = Normalize(s.Substring(start, p - start));
                    // Every bare name must be followed by "(", because the formula language has no
                    // named constants or bare field names.
                    if (!Take("(")) throw new FormatException("بعد از تابع «" + name + "» پرانتز لازم است. نام فیلد را داخل [ ] بنویسید.");
                    return Function(name);
                }
                throw new FormatException("نویسه نامعتبر در فرمول: «" + ch + "»");
            }

            /// <summary>
            /// Functions whose arguments are field names or text literals are handled in the switch
            /// before ordinary argument parsing, because those arguments are not expressions. Every
            /// other name falls through to Call with its arguments already evaluated.
            /// </summary>
            private decimal Function(string name)
            {
                // تابع‌هایی که آرگومان‌شان نام فیلد یا متن است
                switch (name)
                {
                    case "isblank": case "خالی":
                    {
                        string field = FieldName(); Close(name);
                        // Tests the raw resolve result for null, which Primary would have turned
                        // into 0.
                        return resolve(field) == null ? 1M : 0M;
                    }
                    case "notblank": case "پر":
                    {
                        string field = FieldName(); Close(name);
                        return resolve(field) != null ? 1M : 0M;
                    }
                    case "ifblank": case "اگر_خالی":
                    {
                        string field = FieldName();
                        if (!TakeSeparator()) throw new FormatException("تابع «" + name + "» دو آرگومان لازم دارد.");
                        // The fallback expression is always evaluated. ifblank([x]; 0) returns the
                        // field's number, or 0 when the field has no value.
                        decimal fallback = Compare();
                        Close(name);
                        return resolve(field) ?? fallback;
                    }
                    case "countblank": case "تعداد_پر":
                    {
                        int filled = 0;
                        // Reads one or more bracketed fields and counts those that resolve gives a
                        // value for. With [a] filled and [b] empty, the result is 1.
                        do { if (resolve(FieldName()) != null) filled++; } while (TakeSeparator());
                        Close(name);
                        return filled;
                    }
                    case AggregateRows: case "تعداد_ردیف":
                        // Each column function reads one bracketed name and passes the matching
                        // Aggregate* key to the callback. A null answer counts as 0.
                        return Aggregate(name, AggregateRows) ?? 0M;
                    case "colsum": case "جمع_ستون":
                        return Aggregate(name, AggregateSum) ?? 0M;
                    case "colavg": case "میانگین_ستون":
                        return Aggregate(name, AggregateAverage) ?? 0M;
                    case "colmin": case "حداقل_ستون":
                        return Aggregate(name, AggregateMin) ?? 0M;
                    case "colmax": case "حداکثر_ستون":
                        return Aggregate(name, AggregateMax) ?? 0M;
                    case "colcount": case "تعداد_پر_ستون":
                        return Aggregate(name, AggregateCount) ?? 0M;
                    case "contains": case "شامل":
                    case "equals": case "برابر":
                    {
                        string field = FieldName();
                        if (!TakeSeparator()) throw new FormatException("تابع «" + name + "» نام فیلد و یک متن لازم دارد.");
                        string value = CustomFormFormula.TextKey(Literal());
                        Close(name);
                        // The text comes from the text callback and may hold several lines.
                        string actual = text(field) ?? "";
                        // equals normalizes each line with TextKey and compares it separately, so
                        // a match on any single line is enough. contains searches the whole
                        // normalized text ordinally for the normalized literal.
                        bool match = name == "equals" || name == "برابر"
                            ? actual.Split('\n').Any(x => CustomFormFormula.TextKey(x) == value)
                            : CustomFormFormula.TextKey(actual).IndexOf(value, StringComparison.Ordinal) >= 0;
                        return match ? 1M : 0M;
                    }
                }

                var a = new List<decimal>();
                // Empty parentheses give zero arguments.
                if (!Take(")"))
                {
                    // Each argument is a full expression, and all of them are evaluated before
                    // Call decides anything. In if(), both branches therefore run, and a division
                    // by zero in the unused branch still fails the formula.
                    do { a.Add(Compare()); } while (TakeSeparator());
                    Close(name);
                }
                return Call(name, a);
            }

            private decimal? Aggregate(string function, string op)
            {
                string column = FieldName();
                Close(function);
                // op is one of the Aggregate* keys. Without a caller-supplied callback, the
                // constructor's fallback ignores op and returns the field's own value.
                return aggregate(op, column); // ستون جدول: هر ردیف را جدا بگیرد
            }

            private static decimal Call(string name, List<decimal> a)
            {
                // Maps a normalized name, in English or Persian form, to its computation. Need
                // checks the argument count before any argument is used.
                switch (name)
                {
                    case "round": case "گرد":
                        Need(name, a, 1, 2);
                        // The digit count comes from Digits. Halves round away from zero:
                        // round(2.5) = 3, and round(1.235; 2) = 1.24.
                        return Math.Round(a[0], Digits(a), MidpointRounding.AwayFromZero);
                    case "roundup": case "گرد_بالا":
                    {
                        Need(name, a, 1, 2);
                        decimal m = Pow10(Digits(a));
                        // Scales by 10^digits, takes the ceiling, then scales back: roundup(1.231;
                        // 2) goes 123.1 → 124 → 1.24. Ceiling moves toward plus infinity, so for
                        // negative numbers it moves toward zero.
                        return Math.Ceiling(a[0] * m) / m;
                    }
                    case "rounddown": case "گرد_پایین":
                    {
                        Need(name, a, 1, 2);
                        decimal m = Pow10(Digits(a));
                        // Same scaling with floor: rounddown(-1.231; 2) goes -123.1 → -124 →
                        // -1.24.
                        return Math.Floor(a[0] * m) / m;
                    }
                    case "roundto": case "mround": case "گرد_به":
                        Need(name, a, 2, 2);
                        if (a[1] == 0) throw new DivideByZeroException();
                        // Rounds to the nearest multiple of the second argument: roundto(12500;
                        // 1000) goes 12.5 → 13 → 13000.
                        return Math.Round(a[0] / a[1], MidpointRounding.AwayFromZero) * a[1];
                    case "floor": case "کف":
                        Need(name, a, 1, 1); return Math.Floor(a[0]);
                    case "ceiling": case "ceil": case "سقف":
                        Need(name, a, 1, 1); return Math.Ceiling(a[0]);
                    case "trunc": case "int": case "صحیح":
                        // Truncate drops the fraction toward zero, so int(-2.7) is -2, unlike
                        // floor(-2.7), which is -3.
                        Need(name, a, 1, 1); return Math.Truncate(a[0]);
                    case "abs": case "قدرمطلق":
                        Need(name, a, 1, 1); return Math.Abs(a[0]);
                    case "sqrt": case "جذر":
                        Need(name, a, 1, 1);
                        // A negative input throws instead of producing NaN. The root is computed
                        // in double.
                        if (a[0] < 0) throw new ArgumentOutOfRangeException(name);
                        return (decimal)Math.Sqrt((double)a[0]);
                    case "power": case "pow": case "توان":
                        Need(name, a, 2, 2); return (decimal)Math.Pow((double)a[0], (double)a[1]);
                    case "mod": case "باقیمانده":
                        Need(name, a, 2, 2);
                        if (a[1] == 0) throw new DivideByZeroException();
                        return a[0] % a[1];
                    case "sign": case "علامت":
                        Need(name, a, 1, 1); return Math.Sign(a[0]);
                    case "min": case "حداقل":
                        Need(name, a, 1, 99); return a.Min();
                    case "max": case "حداکثر":
                        Need(name, a, 1, 99); return a.Max();
                    case "sum": case "جمع":
                        // Of the list functions, only sum has no count check, so sum() with no
                        // arguments gives 0.
                        return a.Sum();
                    case "average": case "avg": case "میانگین":
                        Need(name, a, 1, 99); return a.Average();
                    case "percent": case "درصد":
                        // For example, percent(200000; 9) = 200000 * 9 / 100 = 18000.
                        Need(name, a, 2, 2); return a[0] * a[1] / 100M;
                    case "if": case "اگر":
                        // A non-zero condition picks the second argument. If the third argument is
                        // omitted, the false result is 0.
                        Need(name, a, 2, 3); return a[0] != 0 ? a[1] : (a.Count > 2 ? a[2] : 0M);
                    case "and": case "و":
                        // and and or return 1 or 0, and any non-zero argument counts as true.
                        Need(name, a, 1, 99); return a.All(x => x != 0) ? 1M : 0M;
                    case "or": case "یا":
                        Need(name, a, 1, 99); return a.Any(x => x != 0) ? 1M : 0M;
                    case "not": case "نقیض":
                        Need(name, a, 1, 1); return a[0] == 0 ? 1M : 0M;
                    case "between": case "بین":
                        // The bounds may be given in either order and are inclusive, so between(5;
                        // 10; 1) is 1.
                        Need(name, a, 3, 3); return (a[0] >= Math.Min(a[1], a[2]) && a[0] <= Math.Max(a[1], a[2])) ? 1M : 0M;
                    case "today": case "امروز":
                        // Returns today's date as a day number, so today() - [date] is the number
                        // of days that have passed.
                        Need(name, a, 0, 0); return DayNumber(DateTime.Today);
                    case "date": case "تاریخ":
                    {
                        Need(name, a, 3, 3);
                        // The arguments are the Persian year, month and day, each truncated to an
                        // integer. The constructor throws on an invalid Persian date, such as
                        // month 13.
                        int y = (int)a[0]; if (y < 100) y += 1400; // سال کوتاه: 5 یعنی 1405
                        return DayNumber(new DateTime(y, (int)a[1], (int)a[2], Persian));
                    }
                    case "days": case "روز":
                        // days(from; to) is to - from, so the result is negative when from is
                        // later.
                        Need(name, a, 2, 2); return a[1] - a[0];
                    case "adddays": case "افزودن_روز":
                        // Adding days is plain addition on day numbers.
                        Need(name, a, 2, 2); return a[0] + a[1];
                    case "addmonths": case "افزودن_ماه":
                        // Months and years are added through PersianCalendar. The day number is
                        // first rounded to a date, and the count is truncated to an integer.
                        Need(name, a, 2, 2); return DayNumber(Persian.AddMonths(FromDayNumber(a[0]), (int)a[1]));
                    case "افزودن_سال": case "addyears":
                        Need(name, a, 2, 2); return DayNumber(Persian.AddYears(FromDayNumber(a[0]), (int)a[1]));
                    case "months": case "ماه_بین":
                        Need(name, a, 2, 2); return MonthsBetween(FromDayNumber(a[0]), FromDayNumber(a[1]));
                    case "years": case "سال_بین":
                        // years and age divide the full Persian months by 12 and truncate, so 23
                        // full months gives 1.
                        Need(name, a, 2, 2); return Math.Truncate(MonthsBetween(FromDayNumber(a[0]), FromDayNumber(a[1])) / 12);
                    case "age": case "سن":
                        Need(name, a, 1, 1); return Math.Truncate(MonthsBetween(FromDayNumber(a[0]), DateTime.Today) / 12);
                    case "year": case "سال":
                        // The arguments are day numbers, not date text. The result is the Persian
                        // year, month or day of month.
                        Need(name, a, 1, 1); return Persian.GetYear(FromDayNumber(a[0]));
                    case "month": case "ماه":
                        Need(name, a, 1, 1); return Persian.GetMonth(FromDayNumber(a[0]));
                    case "day": case "روز_ماه":
                        Need(name, a, 1, 1); return Persian.GetDayOfMonth(FromDayNumber(a[0]));
                    case "weekday": case "روز_هفته":
                        // DayOfWeek counts Sunday as 0 and Saturday as 6. So Saturday gives (6 +
                        // 1) % 7 + 1 = 1, Sunday gives (0 + 1) % 7 + 1 = 2, and Friday gives (5 +
                        // 1) % 7 + 1 = 7.
                        Need(name, a, 1, 1); return ((int)FromDayNumber(a[0]).DayOfWeek + 1) % 7 + 1; // شنبه = 1
                    case "monthstart": case "اول_ماه":
                    {
                        Need(name, a, 1, 1);
                        DateTime d = FromDayNumber(a[0]);
                        // Steps back by the day of month minus one. A date on day 15 becomes a[0]
                        // - 15 + 1, which is day 1 of the same month.
                        return a[0] - Persian.GetDayOfMonth(d) + 1;
                    }
                    case "eomonth": case "monthend": case "پایان_ماه":
                    {
                        Need(name, a, 1, 1);
                        DateTime d = FromDayNumber(a[0]);
                        // Steps back to day 0 of the month and then forward by the month's length.
                        // On day 15 of a 31-day month, the result is a[0] + 16.
                        return a[0] - Persian.GetDayOfMonth(d) + Persian.GetDaysInMonth(Persian.GetYear(d), Persian.GetMonth(d));
                    }
                    // زمان‌ها به دقیقه حساب می‌شوند
                    case "now": case "اکنون":
                        // Minutes since midnight from the local clock, so 14:05 gives 845.
                        Need(name, a, 0, 0); return DateTime.Now.Hour * 60 + DateTime.Now.Minute;
                    case "time": case "زمان":
                        // time(8; 30) = 510, the same scale that Minutes produces from "8:30".
                        Need(name, a, 2, 2); return a[0] * 60 + a[1];
                    case "hour": case "ساعت":
                        // hour truncates toward zero and minute keeps the sign of its argument.
                        // For -90 minutes, hour gives -1 and minute gives -30.
                        Need(name, a, 1, 1); return Math.Truncate(a[0] / 60);
                    case "minute": case "دقیقه":
                        Need(name, a, 1, 1); return a[0] % 60;
                    default:
                        // Any name neither switch knows ends here, and this message is the one
                        // Validate shows.
                        throw new FormatException("تابع «" + name + "» شناخته نشد.");
                }
            }

            /// <summary>
            /// The second argument, when given, is clamped to 0..10 and then truncated by the int
            /// cast. So round(x; 2.9) uses 2 digits, and round(x; -1) uses 0.
            /// </summary>
            private static int Digits(List<decimal> a) => a.Count > 1 ? (int)Math.Max(0, Math.Min(10, a[1])) : 0;
            /// <summary>
            /// Builds an exact decimal power of ten by repeated multiplication. n is at most 10,
            /// because its only caller passes the result of Digits.
            /// </summary>
            private static decimal Pow10(int n) { decimal r = 1; for (int k = 0; k < n; k++) r *= 10; return r; }
            private static void Need(string name, List<decimal> a, int min, int max)
            {
                // Both bounds are inclusive. The list functions use 99 as their upper limit.
                if (a.Count < min || a.Count > max) throw new FormatException("تعداد آرگومان‌های تابع «" + name + "» درست نیست.");
            }
        }
    }
}
