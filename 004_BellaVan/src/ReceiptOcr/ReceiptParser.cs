/*
 * Turns the OCR layout of one Persian bank-transfer receipt into a ReceiptResult with keyed
 * fields, confidences, checks, warnings, a transaction kind, a status and an overall score. The
 * constructor builds a label table from BaseLabels plus learned phrases and sorts it longest
 * first. Parse walks each row right to left and matches segments to labels by bounded edit
 * distance. It gathers value candidates from the same row and the neighbouring rows and routes
 * them through Apply to the Take* extractors, which validate card numbers by Luhn and known BIN,
 * IBANs by mod 97, and can repair one misread digit. Fallbacks then fills the unlabeled date,
 * IBAN, card and amount, and Finish derives the kind, status, issuer, warnings and score. Per-call
 * state lives in instance fields that Parse resets, so calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BellaVan.ReceiptOcr
{
    /// <summary>
    /// متن مرتب‌شدهٔ فیش را به فیلدها تبدیل می‌کند.
    ///
    /// برچسب‌ها روی هر سطر پیدا می‌شوند و مقدارِ هر برچسب از همان سطر یا سطرِ بعد
    /// گرفته می‌شود. برچسب‌های یادگرفته هم در سازنده به جدول پایه افزوده می‌شوند.
    ///
    /// هر فیلد چند نشانه دارد و مبنای اطمینان همین نشانه‌هاست (الگوریتم Luhn،
    /// کنترل شبا، بودن شماره در جدول بانک‌ها).
    /// </summary>
    internal sealed class ReceiptParser
    {
        #region داده‌های پایه

        // هر ردیف: نام فیلد و سپس عبارت‌هایی که روی فیش برای آن می‌آیند.
        // داده‌های یادگرفته (Key=Label و Value=FaKey) در سازنده بالای این‌ها می‌آیند.
        static readonly string[][] BaseLabels = new[]
        {
            new[] { "amount",
                "مبلغ", "مبلغ انتقال", "مبلغ حواله", "مبلغ تراکنش", "مبلغ واریز", "مبلغ واریزی",
                "مبلغ (ریال)", "مبلغ ریال", "مبلغ کل", "مبلغ خرید", "مبلغ برداشت", "مبلغ به ریال",
                "مبلغ انتقال وجه", "میلغ", "مبلق", "میلق", "مبلع", "میلع" },
            new[] { "amountWords", "مبلغ به حروف" },
            new[] { "fee", "کارمزد", "کارمزد انتقال", "حداکثر کارمزد", "مبلغ کارمزد" },
            new[] { "date", "تاریخ", "تاریخ تراکنش", "تاریخ موثر", "در تاریخ",
                "تاریخ انتقال", "تاریخ ثبت" },
            new[] { "datetime", "تاریخ و زمان", "تاریخ و ساعت", "زمان", "زمان تراکنش",
                "زمان انتقال پول", "زمان ثبت انتقال", "زمان انتقال", "تاریخ ثبت انتقال وجه",
                "زمان ثبت" },
            new[] { "time", "ساعت", "ساعت تراکنش" },
            new[] { "tracking", "شماره پیگیری", "کد پیگیری", "شماره رهگیری", "کد رهگیری",
                "شماره تراکنش", "پیگیری", "شماره پیگیری بانک مرکزی", "کد رهگیری بانک مرکزی",
                "مرجع/پیگیری", "شماره پیگیری تراکنش", "کدپیگیری" },
            new[] { "reference", "شماره مرجع", "شماره ارجاع", "کد مرجع", "مرجع", "شماره سند",
                "شماره مرجع تراکنش" },
            new[] { "terminal", "کد ترمینال", "شماره ترمینال", "پایانه", "شماره پایانه",
                "کد کارتخوان", "پایانه/کد کارتخوان", "شماره پذیرنده", "کد پذیرنده" },
            new[] { "source", "مبدا", "از کارت", "کارت مبدا", "شماره کارت مبدا",
                "از حساب", "حساب مبدا", "شماره حساب مبدا", "از سپرده", "سپرده مبدا",
                "شماره سپرده مبدا", "شبا مبدا", "شماره شبا مبدا", "شماره شبای مبدا",
                "انتقال از", "برداشت از", "درخواست برداشت از حساب", "از شماره", "از" },
            new[] { "dest", "مقصد", "به کارت", "کارت مقصد", "شماره کارت مقصد",
                "به حساب", "حساب مقصد", "شماره حساب مقصد", "به سپرده", "سپرده مقصد",
                "به شبا", "شبا مقصد", "شبای مقصد", "شماره شبا مقصد", "شماره شبای مقصد",
                "شماره شبا", "شبا", "واریز به", "واریز به شبا", "شماره حساب / شماره ملت کارت",
                "انتقال به", "به شماره", "شماره حساب", "شماره سپرده", "سپرده" },
            new[] { "destName", "نام صاحب کارت", "صاحب کارت", "نام صاحب حساب", "صاحب حساب",
                "نام دارنده", "دارنده مقصد", "دارنده حساب", "متعلق به", "به نام",
                "نام گیرنده", "گیرنده", "نام صاحب حساب مقصد", "مشخصات شبا مقصد",
                "نام خانوادگی صاحب حساب مقصد", "در وجه", "نام صاحب سپرده",
                "نام دارنده کارت", "نام صاحب حساب/فرستنده" },
            new[] { "sourceName", "انتقال دهنده", "نام انتقال دهنده", "واریز کننده",
                "نام واریز کننده", "پرداخت کننده", "فرستنده", "نام فرستنده",
                "نام صاحب حساب مبدا" },
            new[] { "name", "نام" },            // اولی نام مبدا و دومی نام مقصد می‌شود
            new[] { "destBank", "بانک مقصد", "نام بانک مقصد", "بانک", "به", "بانک عامل" },
            new[] { "sourceBank", "بانک مبدا" },
            new[] { "description", "بابت", "شرح", "توضیحات", "شرح تراکنش", "شرح مبدا",
                "شرح مقصد", "بابت انتقال", "یادداشت" },
            new[] { "depositId", "شناسه واریز", "شناسه پرداخت" },
            new[] { "kindText", "نوع تراکنش", "نوع انتقال", "روش انتقال", "نوع عملیات" },
            new[] { "statusText", "وضعیت", "وضعیت تراکنش", "نتیجه", "نتیجه عملیات",
                "وضعیت انتقال" },
            // اینها هیچ‌وقت مقدار نمی‌خواهند و نباید به ستون فیلد برسند.
            new[] { "skip", "نوع حساب", "زمان تقریبی واریز از", "زمان تقریبی واریز",
                "شروع انجام تراکنش از", "شروع انجام تراکنش", "موجودی", "مانده", "شرح عملیات",
                "پشتیبانی", "وضعیت سپرده مقصد", "نام خانوادگی", "شماره", "تلفن", "مرکز تماس" },
        };

        /// <summary>
        /// Four-digit year starting 13 or 14, then month and day separated by '/', '-' or '.' with
        /// at most one space around each. The lookbehind stops the year from starting inside a
        /// longer number. Example: "1404/7/3" gives groups 1404, 7, 3, which ParseDate formats as
        /// "1404/07/03". The day group has no lookahead, so "1404/7/123" yields day 12.
        /// </summary>
        static readonly Regex DateRx = new Regex(
            @"(?<!\d)(1[34]\d{2})\s?[/\-.]\s?(\d{1,2})\s?[/\-.]\s?(\d{2}|\d)", RegexOptions.Compiled);
        /// <summary>
        /// Two-digit year starting 0 or 9, e.g. "04/07/10"; ParseDate maps 90–99 to 1390–1399 and
        /// 00–09 to 1400–1409.
        /// </summary>
        static readonly Regex ShortDateRx = new Regex(
            @"(?<!\d)(0\d|9\d)\s?[/\-.]\s?(\d{1,2})\s?[/\-.]\s?(\d{1,2})(?!\d)", RegexOptions.Compiled);
        /// <summary>
        /// Hour 0–23, two-digit minutes and optional seconds, with optional single spaces around
        /// colons. "9:05:30" gives groups 9, 05, 30, which ParseTime renders as "09:05:30".
        /// </summary>
        static readonly Regex TimeRx = new Regex(
            @"(?<!\d)([01]?\d|2[0-3])\s?:\s?([0-5]\d)(?:\s?:\s?([0-5]\d))?(?!\d)", RegexOptions.Compiled);

        /// <summary>
        /// Index plus one is the month number written by ParseDate; these spellings are matched
        /// against folded text.
        /// </summary>
        static readonly string[] Months =
        {
            "فروردین", "اردیبهشت", "خرداد", "تیر", "مرداد", "شهریور",
            "مهر", "ابان", "اذر", "دی", "بهمن", "اسفند"
        };

        /// <summary>
        /// Values added into the current group by WordsToNumber; "صد" and the scale words هزار,
        /// میلیون and میلیارد are handled separately there.
        /// </summary>
        static readonly Dictionary<string, long> NumberWords = new Dictionary<string, long>
        {
            { "یک", 1 }, { "دو", 2 }, { "سه", 3 }, { "چهار", 4 }, { "پنج", 5 },
            { "شش", 6 }, { "هفت", 7 }, { "هشت", 8 }, { "نه", 9 }, { "ده", 10 },
            { "یازده", 11 }, { "دوازده", 12 }, { "سیزده", 13 }, { "چهارده", 14 },
            { "پانزده", 15 }, { "شانزده", 16 }, { "هفده", 17 }, { "هجده", 18 },
            { "هیجده", 18 }, { "نوزده", 19 }, { "بیست", 20 }, { "سی", 30 },
            { "چهل", 40 }, { "پنجاه", 50 }, { "شصت", 60 }, { "هفتاد", 70 },
            { "هشتاد", 80 }, { "نود", 90 },
            { "یکصد", 100 }, { "دویست", 200 }, { "سیصد", 300 }, { "چهارصد", 400 },
            { "پانصد", 500 }, { "ششصد", 600 }, { "هفتصد", 700 }, { "هشتصد", 800 },
            { "نهصد", 900 },
        };

        // فقط برای نام نهاد صادرکنندهٔ فیش.
        static readonly string[][] IssuerWords =
        {
            new[] { "بلو", "blubank", "بلوبانک" },
            new[] { "ملت", "بانک ملت", "bank mellat", "همراه بانک ملت" },
            new[] { "تجارت", "بانک تجارت", "tejaratbank" },
            new[] { "ملی", "بانک ملی", "baam.bmi", "bmi.ir" },
            new[] { "سپه", "بانک سپه" },
            new[] { "مسکن", "بانک مسکن" },
            new[] { "شهر", "بانک شهر" },
            new[] { "قرض‌الحسنه رسالت", "رسالت" },
            new[] { "قرض‌الحسنه مهر ایران", "مهر ایران", "qmb.ir" },
            new[] { "سامان", "بانک سامان" },
            new[] { "پارسیان", "بانک پارسیان" },
            new[] { "کارآفرین", "کارافرین", "karafarin" },
            new[] { "صادرات", "بانک صادرات" },
            new[] { "رفاه", "بانک رفاه" },
            new[] { "کشاورزی", "بانک کشاورزی" },
            new[] { "پاسارگاد", "بانک پاسارگاد" },
            new[] { "آینده", "بانک اینده" },
            new[] { "سینا", "بانک سینا" },
            new[] { "اقتصاد نوین", "اقتصادنوین" },
        };

        /// <summary>
        /// One phrase-to-field entry. Compact is the only form used for matching, and Key is the
        /// field name, or "skip" for labels whose values are thrown away.
        /// </summary>
        sealed class LabelDef
        {
            public string Phrase;
            public string Key;
            public string Compact;      // بدون فاصله و اعراب
        }

        /// <summary>
        /// Outcome of matching a line against a label, with the matched definition, the head text
        /// as read and any value text on the same segment.
        /// </summary>
        sealed class LabelHit
        {
            public LabelDef Def;
            public string Rest = "";    // متن پشت برچسب روی همان سطر
            public string Seen = "";    // همان برچسب که واقعاً خوانده شد
        }

        #endregion

        #region سازنده و داده‌های یادگرفته

        /// <summary>
        /// Label table, sorted longest Compact first after construction; both matching loops in
        /// FindLabelCore rely on that order to prefer longer labels.
        /// </summary>
        readonly List<LabelDef> labels = new List<LabelDef>();

        /// <summary>
        /// <paramref name="learnedLabels"/>: عبارت روی فیش → نامِ فیلد.
        /// نام‌های تازه از فیش‌هایی که کاربر فیلد را دستی پر کرده و ثبت شده‌اند.
        /// </summary>
        public ReceiptParser(IDictionary<string, string> learnedLabels)
        {
            // Element 0 of each row is the field key; every later element is a phrase for it.
            foreach (var row in BaseLabels)
                for (int i = 1; i < row.Length; i++) AddLabel(row[i], row[0]);

            // کلید = عبارت روی فیش، مقدار = نام فیلد.
            if (learnedLabels != null)
                foreach (var kv in learnedLabels)
                {
                    // اگر همین عبارت قبلاً داده بود، نام قبلی دیگر درست نیست.
                    labels.RemoveAll(l => l.Compact == Compact(kv.Key));
                    // A learned phrase first removes every entry with the same compact form, so it
                    // overrides the base key. Its value is taken as the key unchecked, so it can
                    // also be "skip" or any other string.
                    AddLabel(kv.Key, kv.Value);
                }

            // برچسبِ بلندتر قبل‌تر؛ «مبلغ (ریال)» نباید با «مبلغ» در هم ریزد.
            labels.Sort((a, b) => b.Compact.Length.CompareTo(a.Compact.Length));
        }

        /// <summary>
        /// Phrases whose compact form is empty are not added.
        /// </summary>
        void AddLabel(string phrase, string key)
        {
            string c = Compact(phrase);
            if (c.Length > 0) labels.Add(new LabelDef { Phrase = phrase, Key = key, Compact = c });
        }

        /// <summary>
        /// Keeps only the letters and digits of the folded text, lowercased invariantly. Spaces,
        /// colons, parentheses and slashes disappear, so "مبلغ (ریال)" and "مبلغ ریال" compact to
        /// the same string and count as one label.
        /// </summary>
        public static string Compact(string s)
        {
            var sb = new StringBuilder();
            string f = RoFold.Fold(s);
            for (int i = 0; i < f.Length; i++)
                if (char.IsLetterOrDigit(f[i])) sb.Append(char.ToLowerInvariant(f[i]));
            return sb.ToString();
        }

        #endregion

        #region تطبیق فاصله‌ای

        // هر برچسب آستانهٔ خودش را دارد؛ برچسب کوتاه هیچ خطایی نمی‌پذیرد، متوسط یک
        // حرف و بلند دو حرف.
        static int Tolerance(int length)
        {
            // The argument is a compact length: 3 or less allows no edit, 4–7 allows one and 8 or
            // more allows two. For example, "مبلغ" (4) tolerates the misreading "مبلق".
            if (length <= 3) return 0;
            return length <= 7 ? 1 : 2;
        }

        // فاصلهٔ لونشتاین، پنجره‌دار و با هرس: اگر از آستانه بگذرد به‌جای عدد دقیق
        // max+1 برمی‌گردد تا سطرِ بلند محاسبه نشود.
        static int EditDistance(string a, string b, int max)
        {
            // The length difference is a lower bound on the distance, so a line much longer or
            // shorter than the label is rejected without filling the table.
            if (Math.Abs(a.Length - b.Length) > max) return max + 1;
            // Two rolling rows of the classic table; prev holds row i-1 and cur row i.
            int[] prev = new int[b.Length + 1], cur = new int[b.Length + 1];
            for (int j = 0; j <= b.Length; j++) prev[j] = j;
            for (int i = 1; i <= a.Length; i++)
            {
                cur[0] = i;
                // best tracks the minimum of the current row; the row minimum never decreases from
                // one row to the next.
                int best = cur[0];
                for (int j = 1; j <= b.Length; j++)
                {
                    int cost = a[i - 1] == b[j - 1] ? 0 : 1;
                    // Deletion, insertion, or substitution or match at the given cost.
                    cur[j] = Math.Min(Math.Min(prev[j] + 1, cur[j - 1] + 1), prev[j - 1] + cost);
                    if (cur[j] < best) best = cur[j];
                }
                // If every cell in this row exceeds max, no later row can come back under it, so
                // returning max+1 is exact for the caller's test d <= max.
                if (best > max) return max + 1;     // هیچ ستونی دیگر زیر آستانه نمی‌آید
                var t = prev; prev = cur; cur = t;
            }
            // After the final swap prev holds the last row. For an empty a this is b.Length; for
            // "مبلق" against "مبلغ" it is 1.
            return prev[b.Length];
        }
        #endregion

        #region تشخیص برچسب

        /// <summary>
        /// Tries the line as read, and only if that finds nothing and the line has Persian letters,
        /// once more with each Persian word reversed.
        /// </summary>
        LabelHit FindLabel(string text)
        {
            var r = FindLabelCore(text);
            if (r != null || string.IsNullOrWhiteSpace(text) || !RoFold.HasPersianLetter(text)) return r;
            // سطری که حروف فارسی‌اش وارونه خوانده شده، یک بار دیگر با واژه‌های
            // برگردانده سنجیده می‌شود.
            string un = Unreverse(text);
            // When reversing changes nothing, for example a line of single-letter words, the
            // second attempt is skipped.
            return un == text ? null : FindLabelCore(un);
        }

        /// <summary>دنبالهٔ فارسی‌ای هر واژه را برمی‌گرداند؛ عدد و برچسب دست‌نخورده می‌مانند.</summary>
        static string Unreverse(string text)
        {
            // Splits on single spaces only, so runs of spaces become empty words that pass through
            // unchanged.
            string[] words = text.Split(' ');
            for (int i = 0; i < words.Length; i++)
            {
                string w = words[i];
                // Words with any digit or with no Persian letter are left as they are, so numbers
                // and Latin text keep their order.
                if (!RoFold.HasPersianLetter(w) || w.Any(char.IsDigit)) continue;
                // نشانه‌های غیرحرفیِ ابتدای واژه به انتها می‌روند
                string lead = new string(w.TakeWhile(c => !char.IsLetter(c)).ToArray());
                char[] core = w.Substring(lead.Length).ToCharArray();
                Array.Reverse(core);    // واژه‌های تک‌حرفی هم درست می‌مانند
                // Leading non-letters are moved to the end after reversal: ":غلبم" becomes
                // "مبلغ:", which the colon split then handles normally.
                words[i] = new string(core) + lead;
            }
            return string.Join(" ", words);
        }

        LabelHit FindLabelCore(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            // Only text before the first colon is compared with labels; everything after it
            // becomes Rest.
            int colon = text.IndexOf(':');
            string head = colon >= 0 ? text.Substring(0, colon) : text;
            string h = Compact(head);
            // Heads with more than 40 compact characters are not treated as labels.
            if (h.Length == 0 || h.Length > 40) return null;

            // complete is true in every case, so a whole-head match always returns immediately.
            bool complete = colon >= 0 || true;

            // Picks the label with the smallest distance within that label's own tolerance. Ties
            // keep the earlier, longer label because of the sort.
            LabelDef best = null;
            int bestDist = int.MaxValue;
            foreach (var l in labels)
            {
                int up = Tolerance(l.Compact.Length);
                int d = EditDistance(h, l.Compact, up);
                if (d <= up && d < bestDist) { best = l; bestDist = d; }
            }
            // The prefix scan below runs only when no whole-head match was found and the line has
            // no colon.
            if (best != null && complete)
                return new LabelHit { Def = best, Seen = head.Trim(),
                    Rest = colon >= 0 ? text.Substring(colon + 1).Trim() : "" };

            // برچسبی که مقدارش بی‌دونقطه پشتش آمده: ابتدای سطر با برچسب سنجیده می‌شود.
            if (colon < 0)
            {
                // starts[k] is the position in folded of the k-th kept character, mapping a
                // compact prefix length back to a cut point in the real text.
                var starts = new List<int>();
                var sb = new StringBuilder();
                string folded = RoFold.Fold(text);
                for (int i = 0; i < folded.Length; i++)
                    if (char.IsLetterOrDigit(folded[i]))
                    {
                        sb.Append(char.ToLowerInvariant(folded[i]));
                        starts.Add(i);
                    }
                string ht = sb.ToString();
                foreach (var l in labels)
                {
                    int n = l.Compact.Length;
                    // Labels under four compact characters are skipped here, and a label must be
                    // strictly shorter than the line so something is left after it.
                    if (n < 4 || n >= ht.Length) continue;      // کوتاه‌ترها پیشوند همه‌چیز می‌شوند
                    // Prefix matching allows at most one edit even for long labels, so only prefix
                    // lengths n and n-1 are tried.
                    int up = Tolerance(n) > 1 ? 1 : Tolerance(n);
                    for (int k = n; k >= n - up && k > 0; k--)
                    {
                        if (k > ht.Length) continue;
                        if (EditDistance(ht.Substring(0, k), l.Compact, up) > up) continue;
                        // after is the folded-text position just past the last matched character.
                        int after = starts[k - 1] + 1;
                        // The match is refused if the prefix ends inside a word, meaning the next
                        // character is a letter. A digit right after is accepted, as in
                        // "مبلغ1000".
                        if (after < folded.Length && char.IsLetterOrDigit(folded[after]) && !char.IsDigit(folded[after])) continue;
                        // Seen and Rest are cut from the folded text, not the original, and Rest
                        // drops surrounding spaces, colons, dashes and equals signs.
                        return new LabelHit
                        { Def = l, Seen = folded.Substring(0, after).Trim(),
                          Rest = folded.Substring(after).Trim(' ', ':', '-', '=') };
                    }
                }
            }
            return null;
        }

        #endregion

        #region تاریخ و زمان و عدد حروفی

        /// <summary>
        /// Tries numeric dates, then dates with month names, then two-digit-year dates, and returns
        /// "yyyy/MM/dd" or null. Day and month are range-checked only; there is no check of month
        /// length.
        /// </summary>
        static string ParseDate(string text)
        {
            var m = DateRx.Match(text);
            if (m.Success)
            {
                int y = int.Parse(m.Groups[1].Value), mo = int.Parse(m.Groups[2].Value), d = int.Parse(m.Groups[3].Value);
                // A DateRx match with an out-of-range month or day falls through to the month-name
                // and short forms.
                if (mo >= 1 && mo <= 12 && d >= 1 && d <= 31)
                    return $"{y}/{mo:00}/{d:00}";
            }

            // تاریخ حروفی: «1 فروردین ماه 1405» و «1405 فروردین 1»
            string t = RoFold.Fold(text);

            // «ا» یا «|» پیش از نام ماه همان عدد یک است که بد خوانده شده.
            foreach (var month in Months) t = Regex.Replace(t, @"(^|[\s,:])[|اIl!]\s*(?=" + month + @"\s*(ماه\s*)?1[34]\d{2})", "$1 1 ");

            // Months are tried in table order, and the first month with a usable match wins.
            for (int i = 0; i < Months.Length; i++)
            {
                var dm = Regex.Match(t, @"(?<!\d)(\d{1,2})\s*" + Months[i] + @"(?:\s*ماه)?\s*(1[34]\d{2})(?!\d)");
                if (!dm.Success) dm = Regex.Match(t, @"(?<!\d)(1[34]\d{2})\s*" + Months[i] + @"\s*(\d{1,2})(?!\d)");
                if (dm.Success)
                {
                    int a = int.Parse(dm.Groups[1].Value), b = int.Parse(dm.Groups[2].Value);
                    // The number above 31 is the year. "1405 فروردین 3" matches the second pattern
                    // with a=1405 and b=3, giving "1405/01/03"; "3 فروردین ماه 1405" gives the
                    // same through the first.
                    int year = a > 31 ? a : b, day = a > 31 ? b : a;
                    if (day >= 1 && day <= 31) return $"{year}/{i + 1:00}/{day:00}";
                }
                // روز و ماه کنار هم و سال جای دیگری از سطر
                var dm2 = Regex.Match(t, @"(?<!\d)(\d{1,2})\s*" + Months[i] + @"(?![\u0621-\u06cc])");
                // The year must not touch a digit, slash or colon, so it is not taken from inside
                // a numeric date, time or longer number.
                var ym = Regex.Match(t, @"(?<![\d/:])(1[34]\d{2})(?![\d/:])");
                if (dm2.Success && ym.Success && int.Parse(dm2.Groups[1].Value) >= 1 && int.Parse(dm2.Groups[1].Value) <= 31)
                    return $"{ym.Groups[1].Value}/{i + 1:00}/{int.Parse(dm2.Groups[1].Value):00}";
            }

            // تاریخ کوتاه: «04/07/10» (سال ۱۴۰۰ تا ۱۴۰۹ و ۱۳۹۰ تا ۱۳۹۹).
            m = ShortDateRx.Match(text);
            if (m.Success)
            {
                int y = int.Parse(m.Groups[1].Value), mo = int.Parse(m.Groups[2].Value), d = int.Parse(m.Groups[3].Value);
                if (mo >= 1 && mo <= 12 && d >= 1 && d <= 31)
                    return $"{(y >= 90 ? 1300 + y : 1400 + y)}/{mo:00}/{d:00}";
            }
            return null;
        }

        /// <summary>
        /// Returns "HH:mm" or "HH:mm:ss" from the first time on the line, or null.
        /// </summary>
        static string ParseTime(string text)
        {
            // تاریخ پیش از جست‌وجوی ساعت حذف می‌شود
            string t = DateRx.Replace(text, " ");
            // Numeric dates are blanked first, so the time search runs only on the rest of the
            // line.
            var m = TimeRx.Match(t);
            if (!m.Success) return null;
            // The hour is zero-padded and minutes and seconds are kept as printed; TimeRx already
            // enforces their ranges.
            string r = int.Parse(m.Groups[1].Value).ToString("00") + ":" + m.Groups[2].Value;
            if (m.Groups[3].Success) r += ":" + m.Groups[3].Value;
            return r;
        }

        /// <summary>
        /// عدد حروفی فارسی را به عدد تبدیل می‌کند؛ اگر خالی یا مبهم باشد → null.
        /// </summary>
        public static long? WordsToNumber(string text)
        {
            // ghdon accumulates finished scale groups, band holds the current group below a
            // thousand, and n counts recognised number words.
            long ghdon = 0, band = 0; int n = 0;
            foreach (string w in RoFold.Fold(text).Split(new[] { ' ', '\t', ',', '.', '-' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Connector, currency and closing words are skipped without counting.
                if (w == "و" || w == "ریال" || w == "تومان" || w == "تمام") continue;
                long v;
                // Words add into the group: "بیست و پنج" gives 20 + 5 = 25.
                if (NumberWords.TryGetValue(w, out v)) { band += v; n++; }
                else if (w == "صد") { band = (band == 0 ? 1 : band) * 100; n++; }
                else if (w == "هزار" || w == "میلیون" || w == "میلیارد")
                {
                    long mul = w == "هزار" ? 1000 : w == "میلیون" ? 1000000 : 1000000000;
                    // Closes the group at the scale. "دو میلیون و پانصد هزار" gives 2 → 2,000,000,
                    // then 500 → +500,000, totalling 2,500,000. An empty group counts as one, so
                    // "هزار" alone is 1,000.
                    ghdon += (band == 0 ? 1 : band) * mul;
                    band = 0; n++;
                }
                else return null;                      // واژهٔ گمراه‌نما
            }
            // Text with no number words, such as "ریال" alone, gives null rather than zero.
            return n == 0 ? (long?)null : ghdon + band;
        }

        #endregion

        #region پارس

        /// <summary>
        /// Per-call state shared by every method below: the current layout, the result being
        /// filled, and the count of generic "نام" labels seen.
        /// </summary>
        PageLayout page;
        ReceiptResult result;
        int nameCount;
        /// <summary>
        /// Segments already consumed as a label or a whole value; they are never offered as
        /// candidates again.
        /// </summary>
        readonly HashSet<Segment> used = new HashSet<Segment>();
        /// <summary>
        /// Number runs already stored in some field, so no run feeds two fields.
        /// </summary>
        readonly HashSet<NumberRun> usedRuns = new HashSet<NumberRun>();

        public ReceiptResult Parse(PageLayout layout)
        {
            page = layout;
            result = new ReceiptResult();
            // State from a previous call is cleared before anything else reads it.
            used.Clear(); usedRuns.Clear(); nameCount = 0;

            // قطعه‌های هر سطر از راست به چپ بر اساس X مرتب می‌شوند.
            var rows = new List<List<Segment>>();
            foreach (var ln in page.Lines)
            {
                // Segments with empty text are dropped, and the rest are ordered by decreasing X0,
                // which is right-to-left reading order.
                var segs = ln.Segments.Where(s => s.Text.Length > 0).OrderByDescending(s => s.X0).ToList();
                if (segs.Count == 0) continue;
                rows.Add(segs);
                // Each kept row is also written to result.Lines. Finish searches these for kind,
                // status and issuer words.
                result.Lines.Add(string.Join("  |  ", segs.Select(s => s.Text)));
            }

            int labeled = 0;
            for (int ri = 0; ri < rows.Count; ri++)
            {
                var row = rows[ri];
                foreach (var seg in row)
                {
                    // Segments already used as a value or label are not matched as labels again.
                    if (used.Contains(seg)) continue;
                    var hit = FindLabel(seg.Text);
                    if (hit == null) continue;

                    // نامزدهای مقدار: متن پشت برچسب، بقیهٔ همان سطر، سطر بعد.
                    var cands = new List<Cand>();
                    // Value text on the label's own segment comes first, but only if it has a
                    // letter or digit.
                    if (hit.Rest.Any(char.IsLetterOrDigit))
                        cands.Add(new Cand { Seg = seg, Text = hit.Rest });
                    // Then the segments to the left of the label on the same row, nearest first,
                    // which is the next text in right-to-left order.
                    foreach (var s in row.Where(s => !ReferenceEquals(s, seg) && s.X0 < seg.X0).OrderByDescending(s => s.X0))
                        cands.Add(new Cand { Seg = s, Text = s.Text });
                    // Then the segments to the right, nearest first.
                    foreach (var s in row.Where(s => !ReferenceEquals(s, seg) && s.X0 > seg.X0).OrderBy(s => s.X0))
                        cands.Add(new Cand { Seg = s, Text = s.Text });
                    // Then every segment of the following row in its right-to-left order.
                    if (ri + 1 < rows.Count)
                        foreach (var s in rows[ri + 1]) cands.Add(new Cand { Seg = s, Text = s.Text });
                    // برچسبی که تنها روی سطرش آمده، مقدارش ممکن است سطر بالاتر افتاده باشد.
                    if (ri > 0 && row.Count == 1)
                        foreach (var s in rows[ri - 1]) cands.Add(new Cand { Seg = s, Text = s.Text });
                    // Candidates already used or that are themselves labels are dropped, except
                    // the label's own segment when it carries Rest text.
                    cands = cands.Where(c => ReferenceEquals(c.Seg, seg) || (!used.Contains(c.Seg) && FindLabel(c.Text) == null)).ToList();

                    if (Apply(hit, cands)) labeled++;
                    // The label segment is marked used whether or not a value was taken, so it
                    // cannot be read later as a value.
                    used.Add(seg);
                }
            }

            // Fallbacks must run after every label has claimed its values, because it only looks
            // at unused runs and missing fields.
            Fallbacks(rows);
            Finish(rows, labeled);
            return result;
        }

        #endregion

        #region جذب مقدار

        /// <summary>
        /// One value candidate: the segment it came from and the text to read, which is either the
        /// whole segment text or a label's Rest.
        /// </summary>
        sealed class Cand { public Segment Seg; public string Text; }

        /// <summary>
        /// Stores a field only if the value is non-empty and the key is still free, so the first
        /// writer wins. Confidence is clamped to [0, 1], empty checks are dropped, and a given run
        /// is marked used.
        /// </summary>
        void Put(string key, string label, string value, string raw, double confidence,
            NumberRun run = null, params string[] checks)
        {
            if (string.IsNullOrEmpty(value) || result.Fields.ContainsKey(key)) return;
            var f = new ReceiptField
            {
                Key = key, Label = label ?? "", Value = value,
                Raw = raw ?? value, Confidence = Math.Max(0, Math.Min(1, confidence)), Run = run,
            };
            f.Checks.AddRange(checks.Where(c => !string.IsNullOrEmpty(c)));
            result.Fields[key] = f;
            if (run != null) usedRuns.Add(run);
        }

        // ---- بانک
        // بانکی که از شبا یا شمارهٔ کارت درآمده جای خود را به بانکِ متنی نمی‌دهد.
        void PutBank(string side, string bank, double confidence, string check)
        {
            if (string.IsNullOrEmpty(bank)) return;
            ReceiptField cur;
            if (result.Fields.TryGetValue(side + "Bank", out cur) && !cur.Checks.Contains("iban")
                && !cur.Checks.Contains("bin"))
                result.Fields.Remove(side + "Bank");
            Put(side + "Bank", "", bank, "", confidence, null, check);
        }

        bool Apply(LabelHit hit, List<Cand> cands)
        {
            string key = hit.Def.Key;
            // Skip labels take no field, but their first candidate is consumed so a balance or
            // phone number is not picked up by the next label.
            if (key == "skip")
            {
                // مقدارِ برچسبِ بی‌مصرف کنار گذاشته می‌شود تا به برچسب دیگری نرسد
                foreach (var c in cands.Take(1))
                    if (c.Seg.Text != hit.Seen) used.Add(c.Seg);
                return false;
            }
            if (key == "amount" || key == "fee")
            {
                // Two passes over all candidates: a grouped or unit-marked amount anywhere in the
                // list beats a plain number in an earlier candidate.
                foreach (bool strict in new[] { true, false })
                    foreach (var c in cands)
                        if (TakeAmount(key, hit, c, strict))
                        {
                            // The segment is marked used only when the whole segment was the
                            // value; a label's Rest lives on the label segment, which is marked
                            // anyway.
                            if (c.Seg.Text == c.Text) used.Add(c.Seg);
                            return true;
                        }
                return false;
            }
            foreach (var c in cands)
            {
                bool ok = false;
                switch (key)
                {
                    // Number words give the "amountWords" field; Finish compares it with the
                    // numeric amount or uses it in place of one.
                    case "amountWords":
                        long? n = WordsToNumber(c.Text);
                        if (n.HasValue && n.Value > 0)
                        { Put("amountWords", hit.Seen, n.Value.ToString(), c.Text, 0.8, null); ok = true; }
                        break;
                    case "date":
                    case "time":
                    case "datetime":
                        // A "time" label never yields a date; "date" and "datetime" try both.
                        string date = key == "time" ? null : ParseDate(c.Text);
                        string time = ParseTime(c.Text);
                        if (date == null && time == null) break;
                        // The run with the most digits is taken as the evidence; its OCR
                        // confidence scales the score from 0.55 to 1, with 0.6 when the segment
                        // has no runs.
                        var run = c.Seg.Runs.OrderByDescending(x => x.DigitCount).FirstOrDefault();
                        double conf = run != null ? 0.55 + 0.45 * run.Confidence : 0.6;
                        if (date != null) Put("date", hit.Seen, date, c.Text, conf, run, "date");
                        // The run is attached to the time only when no date took it, so Put marks
                        // it used once.
                        if (time != null) Put("time", hit.Seen, time, c.Text, conf, date == null ? run : null);
                        ok = true;
                        break;
                    case "tracking":
                    case "terminal":
                    case "reference":
                    case "depositId":
                        ok = TakeCode(key, hit, c);
                        break;
                    case "dest":
                    case "source":
                        ok = TakeParty(key, hit, c);
                        break;
                    case "description":
                    case "name":
                    case "destName":
                    case "destBank":
                    case "kindText":
                    case "sourceName":
                    case "sourceBank":
                    case "statusText":
                        ok = TakeText(key, hit, c);
                        break;
                }
                // The first candidate that yields a value ends the search; other candidates stay
                // free for later labels.
                if (ok)
                {
                    if (c.Seg.Text == c.Text) used.Add(c.Seg);
                    return true;
                }
            }
            return false;
        }

        static string DigitsOnly(string s)
        {
            var sb = new StringBuilder();
            // Only ASCII digits are kept; any other character, including '*', is dropped.
            foreach (char c in s) if (c >= '0' && c <= '9') sb.Append(c);
            return sb.ToString();
        }

        static bool HasWord(string text, string word)
        {
            // Containment on compact forms, so the word can match inside a longer word and across
            // spaces.
            return Compact(text).Contains(Compact(word));
        }

        /// <summary>
        /// مبلغ یا کارمزد را از عددهای قطعه می‌خواند. در حالت سخت‌گیر فقط عددی پذیرفته
        /// می‌شود که واحد کنارش آمده یا سه‌رقمی جدا شده باشد.
        /// </summary>
        bool TakeAmount(string key, LabelHit hit, Cand c, bool strict)
        {
            // A currency word on the candidate, or "ریال" in the label itself, relaxes the strict
            // pass.
            bool unitNear = HasWord(c.Text, "ریال") || HasWord(c.Text, "تومان")
                || HasWord(hit.Seen, "ریال");
            // Runs with more digits are tried first.
            foreach (var run in c.Seg.Runs.OrderByDescending(r => r.DigitCount))
            {
                // In the strict pass without a unit, only three-digit-grouped numbers such as
                // "1,250,000" qualify.
                if (strict && !unitNear && !Regex.IsMatch(NumberReader.AmountForm(run.Text), @"^\d{1,3}([,./]\d{3})+$")) continue;
                if (usedRuns.Contains(run)) continue;
                string norm = NumberReader.AmountForm(run.Text);
                if (!Regex.IsMatch(norm, @"^\d[\d,./]*$")) continue;
                string digits = DigitsOnly(norm);
                // More than 15 digits is rejected, which keeps long.Parse within range.
                if (digits.Length == 0 || digits.Length > 15) continue;
                bool grouped = Regex.IsMatch(norm, @"^\d{1,3}([,./]\d{3})+$");
                bool plain = Regex.IsMatch(norm, @"^\d+$");
                // Only fully grouped or fully plain forms pass; "12,34" and "1.2.3" are refused.
                if (!grouped && !plain) continue;
                long n = long.Parse(digits);
                // Amounts under 1000 are skipped; fees have no lower bound.
                if (key == "amount" && n < 1000) continue;   // عددهای کوتاه مبلغ نیستند

                string around = c.Text + " " + hit.Seen;
                bool toman = HasWord(around, "تومان") || HasWord(around, "تومن");
                bool rial = HasWord(around, "ریال") || HasWord(around, "rial") || HasWord(around, "irr");
                double conf = 0.5 + 0.5 * run.Confidence;
                if (grouped) conf = Math.Min(1, conf + 0.1);
                if (key == "amount")
                {
                    // The field keeps the number as printed, while AmountRial is converted.
                    // "150,000 تومان" stores 150000 and sets AmountRial to 1,500,000 with currency
                    // IRT.
                    result.AmountRial = toman ? n * 10 : n;
                    result.Currency = toman ? "IRT" : "IRR";
                    if (!toman && !rial) result.Warnings.Add("واحد مبلغ روی فیش دیده نشد؛ ریال فرض شد");
                }
                Put(key, hit.Seen, n.ToString(), run.Text + (toman ? " تومان" : rial ? " ریال" : ""),
                    conf, run, grouped ? "grouping" : "");
                return true;
            }
            // Falls back to words OCR did not read as number runs; only grouped forms with a fixed
            // 0.45 confidence are taken, and no unit warning is added.
            foreach (var t in TextNumbers(c.Seg))
            {
                if (!Regex.IsMatch(t, @"^\d{1,3}([,./]\d{3})+$")) continue;
                long n = long.Parse(DigitsOnly(t));
                if (n == 0) continue;
                string around = c.Text + " " + hit.Seen;
                bool toman = HasWord(around, "تومان") || HasWord(around, "تومن");
                if (key == "amount")
                {
                    result.AmountRial = toman ? n * 10 : n;
                    result.Currency = toman ? "IRT" : "IRR";
                }
                Put(key, hit.Seen, n.ToString(), t, 0.45, null, "text");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Yields words of the segment that overlap no number run horizontally, start with a digit,
        /// and contain only digits and , . / : - *.
        /// </summary>
        static IEnumerable<string> TextNumbers(Segment seg)
        {
            foreach (var w in seg.Words)
            {
                bool shared = false;
                foreach (var r in seg.Runs)
                    if (Math.Min(w.X1, r.X1) - Math.Max(w.X0, r.X0) > 0) { shared = true; break; }
                if (shared) continue;                 // واژه‌ای که عددش جداگانه خوانده شده
                string t = RoFold.Fold(w.Text).Trim();
                if (t.Length == 0 || !char.IsDigit(t[0])) continue;
                if (!Regex.IsMatch(t, @"^[\d,./:\-*]+$")) continue;
                yield return t;
            }
        }

        // ---- کد ترمینال و شناسهٔ واریز
        bool TakeCode(string key, LabelHit hit, Cand c)
        {
            // Takes the run with the most digits that has 3–30 digits and, spaces aside, only
            // digits, dashes and slashes.
            foreach (var run in c.Seg.Runs.OrderByDescending(r => r.DigitCount))
            {
                if (usedRuns.Contains(run)) continue;
                string digits = DigitsOnly(run.Text);
                if (digits.Length >= 3 && digits.Length <= 30
                    && Regex.IsMatch(run.Text.Replace(" ", ""), @"^[\d\-/]+$"))
                {
                    // شمارهٔ پیگیری و ترمینالِ اسلش‌دار همان‌طور که چاپ شده نگه داشته می‌شود.
                    string val = run.Text.Contains("/") && (key == "tracking" || key == "terminal")
                        ? run.Text.Replace(" ", "") : digits;
                    Put(key, hit.Seen, val, run.Text, 0.5 + 0.5 * run.Confidence, run);
                    return true;
                }
            }
            // Text fallback needs 4–30 plain digits and gets a fixed 0.4 confidence.
            foreach (var t in TextNumbers(c.Seg))
                if (Regex.IsMatch(t, @"^\d{4,30}$"))
                { Put(key, hit.Seen, t, t, 0.4, null, "text"); return true; }
            return false;
        }

        // ---- شماره کارت و شبا و حساب
        bool TakeParty(string side, LabelHit hit, Cand c)
        {
            // Tries the longest unused runs first; the first one that forms an IBAN, card or
            // account wins.
            foreach (var run in c.Seg.Runs.OrderByDescending(r => r.DigitCount))
            {
                if (usedRuns.Contains(run)) continue;
                if (TakePartyRun(side, hit.Seen, run, c)) return true;
            }
            return false;
        }

        bool TakePartyRun(string side, string label, NumberRun run, Cand c)
        {
            // Spaces and dashes are removed, and each '*' counts as a masked digit.
            string body = run.Text.Replace(" ", "").Replace("-", "");
            string digits = DigitsOnly(body);
            int masked = body.Count(ch => ch == '*');

            // شبا
            if (masked == 0 && digits.Length >= 20 && digits.Length <= 26)
            {
                string sb = FixSheba(run, digits);
                if (sb != null)
                {
                    Put(side + "Sheba", label, "IR" + sb, run.Text, 0.99, run, "iban");
                    PutBank(side, RoBanks.BySheba("IR" + sb), 0.95, "iban");
                    return true;
                }
                // Exactly 24 digits that fail every check are still stored, at low confidence and
                // with a warning; other lengths go on to the card and account tests.
                if (digits.Length == 24)
                {
                    Put(side + "Sheba", label, "IR" + digits, run.Text, 0.35 * run.Confidence, run);
                    result.Warnings.Add("رقم کنترل شبای " + (side == "source" ? "مبدأ" : "مقصد") + " درست درنیامد؛ ارقام را بازبینی کنید");
                    return true;
                }
            }

            // شماره کارت: ۱۶ رقم، شاید با ستاره
            if (digits.Length + masked == 16 && Regex.IsMatch(body, @"^[\d*]+$"))
            {
                string card = body;
                // An unmasked card goes through FixCard; a repaired number adds a "repaired" check
                // next to "luhn".
                if (masked == 0)
                {
                    string fixedCard = FixCard(run, card);
                    if (fixedCard != null)
                    { Put(side + "Card", label, fixedCard, run.Text, 0.99, run, "luhn", fixedCard != card ? "repaired" : ""); PutBank(side, RoBanks.ByCard(fixedCard), 0.95, "bin"); return true; }
                    Put(side + "Card", label, card, run.Text, 0.35 * run.Confidence, run);
                    result.Warnings.Add("رقم کنترل کارت " + (side == "source" ? "مبدأ" : "مقصد") + " درست درنیامد؛ ارقام را بازبینی کنید");
                    return true;
                }
                // «6037-6976-...-3116» را از راست نوشته بودند
                if (!RoBanks.KnownBin(card.Substring(0, 6)))
                {
                    var rev = string.Join("", run.Text.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries).Reverse());
                    if (rev.Length == 16 && RoBanks.KnownBin(rev.Substring(0, 6))) card = rev;
                }
                // Masked cards cannot be Luhn-checked, so confidence tops out at 0.95, with a
                // "bin" check only for a known prefix.
                Put(side + "Card", label, card, run.Text, 0.5 + 0.45 * run.Confidence, run, RoBanks.KnownBin(card) ? "bin" : "");
                PutBank(side, RoBanks.ByCard(card), 0.9, "bin");
                return true;
            }

            // حساب
            if (digits.Length >= 5 && Regex.IsMatch(run.Text.Replace(" ", ""), @"^[\d.\-/*]+$"))
            {
                Put(side + "Account", label, run.Text.Replace(" ", ""), run.Text, 0.5 + 0.5 * run.Confidence, run);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the card as given when Luhn and BIN both hold. If only Luhn holds, reversed
        /// groups are tried and the card is otherwise kept. If Luhn fails, reversed groups are
        /// tried, then single-digit repairs, accepted only when exactly one passes. Otherwise null.
        /// </summary>
        static string FixCard(NumberRun run, string card)
        {
            if (RoBanks.Luhn(card))
            {
                if (RoBanks.KnownBin(card)) return card;
                var rev = string.Join("", run.Text.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries).Reverse());
                if (rev.Length == 16 && RoBanks.Luhn(rev) && RoBanks.KnownBin(rev)) return rev;
                return card;
            }
            var r = string.Join("", run.Text.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries).Reverse());
            if (r.Length == 16 && RoBanks.Luhn(r) && RoBanks.KnownBin(r)) return r;
            var fixes = Repairs(run, card, s => RoBanks.Luhn(s) && RoBanks.KnownBin(s));
            return fixes.Count == 1 ? fixes[0] : null;
        }

        /// <summary>شبا را با کنترل عدد (mod 97) تأیید یا ترمیم می‌کند.</summary>
        string FixSheba(NumberRun run, string digits)
        {
            if (digits.Length == 24 && RoBanks.ShebaValid(digits)) return digits;

            // برعکس نوشته شده باشد
            var rev = string.Join("", run.Text.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries).Reverse());
            if (rev.Length == 24 && RoBanks.ShebaValid(rev)) return rev;

            // شبای کوتاه: بقیهٔ ارقام ممکن است روی سطر بعد افتاده باشد.
            if (digits.Length < 24)
            {
                // Lines are found by Index, so this relies on Line.Index numbering consecutive
                // lines.
                var line = page.Lines.FirstOrDefault(l => l.Index == run.Seg.Line.Index + 1);
                if (line != null)
                    foreach (var seg in line.Segments)
                        foreach (var r in seg.Runs)
                        {
                            string d = DigitsOnly(r.Text);
                            // The first run on the next line that brings the total to 24 valid
                            // digits is consumed, both run and segment, so no other field reads
                            // it.
                            if (digits.Length + d.Length == 24 && RoBanks.ShebaValid(digits + d))
                            { usedRuns.Add(r); used.Add(seg); return digits + d; }
                        }
            }
            if (digits.Length == 24)
            {
                var fixes = Repairs(run, digits, RoBanks.ShebaValid);
                if (fixes.Count == 1) return fixes[0];
            }
            return null;
        }

        /// <summary>یک رقمِ خوانده‌شده را با رقمِ جایگزینِ آن عوض می‌کند تا کنترل درست شود.</summary>
        static List<string> Repairs(NumberRun run, string digits, Func<string, bool> valid)
        {
            var fixes = new List<string>();
            var gly = run.Glyphs.Where(g => g.Read.IsDigit).ToList();
            // Digit glyphs must line up one to one with the digits; otherwise positions are
            // unknown and nothing is tried.
            if (gly.Count != digits.Length) return fixes;
            for (int i = 0; i < digits.Length; i++)
            {
                var rd = gly[i].Read;
                if (rd.Alt < '0' || rd.Alt > '9') continue;
                // The alternative is used only if its distance is within 0.03 of the chosen
                // reading's, so only near-ties are considered.
                if (rd.AltDist - rd.Dist > 0.03f) continue;    // گمانِ ضعیف معیار نمی‌شود
                string t = digits.Substring(0, i) + rd.Alt + digits.Substring(i + 1);
                if (valid(t) && !fixes.Contains(t)) fixes.Add(t);
            }
            return fixes;
        }

        // ---- متن
        bool TakeText(string key, LabelHit hit, Cand c)
        {
            // Surrounding spaces and common punctuation are trimmed; at least two characters with
            // one letter are required.
            string txt = c.Text.Trim(' ', ':', '-', '.', '،', ',', '|');
            if (txt.Length < 2 || !txt.Any(char.IsLetter)) return false;
            // Confidence is the segment's mean word confidence on a 0–100 scale, floored at 0.3,
            // or 0.5 when there are no words.
            double conf = c.Seg.Words.Count > 0
                ? Math.Max(0.3, c.Seg.Words.Average(w => w.Conf) / 100.0) : 0.5;

            // «نام» اولین بار نام مبدا و بار بعد نام مقصد است.
            if (key == "name") { key = nameCount == 0 ? "sourceName" : "destName"; nameCount++; }
            if (key == "kindText" || key == "statusText")
            { Put(key, hit.Seen, txt, txt, conf); return true; }
            if (key == "destBank" || key == "sourceBank")
            {
                // A leading "بانک " is stripped from the stored bank name; the raw text keeps it.
                string b = txt.StartsWith("بانک ") ? txt.Substring(5).Trim() : txt;
                // «به» تنها فقط وقتی برچسب بانک است که مقدارش با «بانک» شروع شود.
                if (hit.Def.Compact == "به" && !txt.StartsWith("بانک")) return false;
                Put(key, hit.Seen, b, txt, conf); return true;
            }
            if (key == "destName" || key == "sourceName")
            {
                // Names with more than three digits are refused, since they are more likely a
                // number than a person.
                if (DigitsOnly(txt).Length > 3) return false;
            }
            Put(key, hit.Seen, txt, txt, conf);
            return true;
        }

        #endregion

        #region جذب بدون برچسب

        /// <summary>
        /// بعد از برچسب‌ها: چیزهایی که برچسب ندارند ولی الگوهایشان یکتاست، فقط با شکل
        /// و محل پیدا می‌شوند.
        /// </summary>
        void Fallbacks(List<List<Segment>> rows)
        {
            // Snapshot of the runs still free after labels; the loop below rechecks usedRuns
            // because FixSheba can consume runs on the way.
            var freeRuns = rows.SelectMany(r => r).SelectMany(s => s.Runs).Where(r => !usedRuns.Contains(r)).ToList();

            // تاریخ و ساعت بی‌برچسب؛ سطری که برچسبِ بی‌مصرف دارد کنار می‌رود.
            if (!result.Fields.ContainsKey("date") || !result.Fields.ContainsKey("time"))
                foreach (var row in rows)
                {
                    // Rows carrying a used skip label are passed over, so dates near a balance or
                    // approximate-deposit line are not taken.
                    if (row.Any(s => used.Contains(s) && FindLabel(s.Text)?.Def.Key == "skip")) continue;
                    string txt = string.Join(" ", row.Select(s => s.Text));
                    string date = ParseDate(txt), time = ParseTime(txt);
                    var run = row.SelectMany(s => s.Runs).OrderByDescending(r => r.DigitCount).FirstOrDefault();
                    // Unlabeled dates score 0.1 lower than labeled ones for the same run
                    // confidence.
                    double conf = run != null ? 0.45 + 0.45 * run.Confidence : 0.5;
                    if (date != null)
                    {
                        Put("date", "", date, txt, conf, run, "date");
                        if (time != null) Put("time", "", time, txt, conf, null);
                    }
                }

            // شبا و کارتِ بی‌برچسب: اولی مقصد و بعدی مبدا.
            foreach (var run in freeRuns)
            {
                if (usedRuns.Contains(run)) continue;
                string body = run.Text.Replace(" ", "").Replace("-", "");
                int masked = body.Count(ch => ch == '*');
                string dg = DigitsOnly(body);

                // IBAN-like here means 22–24 unmasked digits, narrower than TakePartyRun's 20–26.
                bool looksSheba = masked == 0 && dg.Length >= 22 && dg.Length <= 24;
                // A masked card needs a known BIN at the start or in the fully reversed string; an
                // unmasked one must survive FixCard.
                bool looksCard = dg.Length + masked == 16 && (masked > 0
                    ? (RoBanks.KnownBin(body.Substring(0, 6)) || RoBanks.KnownBin(new string(body.Reverse().ToArray()))) : FixCard(run, body) != null);
                if (!looksSheba && !looksCard) continue;

                // The first unlabeled IBAN or card goes to dest, and once dest exists later ones
                // go to source.
                string side = looksSheba
                    ? (result.Fields.ContainsKey("destSheba") ? "source" : "dest")
                    : (result.Fields.ContainsKey("destCard") ? "source" : "dest");
                // An IBAN that cannot be verified is skipped here, unlike the labeled path, which
                // stores a bad 24-digit value with a warning.
                if (looksSheba && FixSheba(run, dg) == null) continue;
                TakePartyRun(side, "", run, new Cand { Seg = run.Seg, Text = run.Seg.Text });
            }

            // مبلغ بی‌برچسب: درشت‌ترین عددِ سه‌رقمی جداشده؛ بی‌واحد دست‌کم دو گروه لازم است.
            if (!result.Fields.ContainsKey("amount"))
            {
                // Picks the unused grouped number drawn tallest; runs without a band count as
                // height 1, so any banded run taller than that wins.
                NumberRun best = null; Segment bestSeg = null; double bestScore = 0;
                foreach (var row in rows)
                {
                    string rt = string.Join(" ", row.Select(s => s.Text));
                    bool unitRow = HasWord(rt, "ریال") || HasWord(rt, "تومان");
                    // Rows with a currency word accept one group, as in "250,000"; other rows need
                    // two or more, as in "1,250,000".
                    string pattern = unitRow ? @"^\d{1,3}([,./]\d{3})+$" : @"^\d{1,3}([,./]\d{3}){2,}$";
                    foreach (var seg in row)
                        foreach (var run in seg.Runs)
                        {
                            if (usedRuns.Contains(run)) continue;
                            if (!Regex.IsMatch(NumberReader.AmountForm(run.Text), pattern)) continue;
                            double height = run.HasBand ? run.Band.Height : 1f;
                            if (height > bestScore)
                            { bestScore = height; best = run; bestSeg = seg; }
                        }
                }
                if (best != null)
                    TakeAmount("amount", new LabelHit { Seen = "" },
                        new Cand { Seg = bestSeg, Text = string.Join(" ",
                            rows.First(r => r.Contains(bestSeg)).Select(s => s.Text)) }, false);
            }
        }

        #endregion

        #region نوع، وضعیت و امتیاز

        void Finish(List<List<Segment>> rows, int labeled)
        {
            // Padding and joining all lines gives one string for kind, status and issuer searches.
            string all = " " + string.Join(" ", result.Lines) + " ";
            string comp = Compact(all);
            // The kindText field, if any, is put in front, so a labeled transaction type is also
            // searched.
            string kindText = (result.Fields.TryGetValue("kindText", out var kt) ? kt.Value + " " : "") + all;
            string kind = Compact(kindText);

            // Order matters: card-to-card wins over everything, and also applies whenever both
            // sides have cards; then satna, paya, pol as a whole word, terminal purchase and
            // generic transfer. With no match, Kind keeps its initial value.
            if (kind.Contains("کارتبهکارت") || kind.Contains("وجهبهکارت") || kind.Contains("انتقالکارتی")
                || (result.Fields.ContainsKey("sourceCard") && result.Fields.ContainsKey("destCard")))
            { result.Kind = "card"; result.KindTitle = "کارت به کارت"; }
            else if (kind.Contains("ساتنا")) { result.Kind = "satna"; result.KindTitle = "ساتنا"; }
            else if (kind.Contains("پایا")) { result.Kind = "paya"; result.KindTitle = "پایا"; }
            else if (Regex.IsMatch(RoFold.Fold(kindText), @"(^|\s)پل(\s|$)")) { result.Kind = "pol"; result.KindTitle = "پل"; }
            else if (kind.Contains("خرید") && (kind.Contains("پایانه") || kind.Contains("کارتخوان")
                || kind.Contains("پذیرنده"))) { result.Kind = "purchase"; result.KindTitle = "خرید کارتخوان"; }
            else if (kind.Contains("حواله") || kind.Contains("انتقال") || kind.Contains("واریز"))
            { result.Kind = "transfer"; result.KindTitle = "انتقال وجه"; }

            // "ناموفق" is tested first because it contains "موفق".
            if (comp.Contains("ناموفق")) result.Status = "failed";
            else if (comp.Contains("موفق") || comp.Contains("انجامشد") || comp.Contains("ثبتشد"))
                result.Status = comp.Contains("درانتظار") || comp.Contains("درصف") || comp.Contains("درحال")
                    ? "pending" : "success";
            else if (comp.Contains("درانتظار") || comp.Contains("درصف")) result.Status = "pending";

            // متن نوع و وضعیت فقط برای تشخیص بود و فیلد نمی‌شود.
            result.Fields.Remove("kindText"); result.Fields.Remove("statusText");

            // نهاد صادرکنندهٔ فیش
            string folded = RoFold.Fold(all).ToLowerInvariant();
            // The first entry of each row is the stored issuer name, and only the later entries
            // are searched. The first row that matches wins.
            foreach (var issuer in IssuerWords)
                if (issuer.Skip(1).Any(w => folded.Contains(RoFold.Fold(w).ToLowerInvariant())))
                { Put("issuer", "", issuer[0], "", 0.7); break; }

            // مبلغ به حروف: مبلغ عددی را تأیید می‌کند یا جای خالی آن را پر می‌کند.
            if (result.Fields.TryGetValue("amountWords", out var wf))
            {
                // Holds the number read from words; the amount label's unit is not applied to it
                // here.
                long toman = long.Parse(wf.Value);
                if (result.Fields.TryGetValue("amount", out var af))
                {
                    // Both values are decimal strings of longs, so string equality is numeric
                    // equality.
                    if (af.Value == wf.Value)    // هر دو یک عدد دادند: تأییدی قاطع است
                    { af.Confidence = Math.Max(af.Confidence, 0.99); af.Checks.Add("words"); }
                    else result.Warnings.Add($"مبلغ عددی ({af.Value}) با مبلغ به حروف ({toman}) یکی نیست");
                }
                else
                {
                    // With no numeric amount, the words become the amount at 0.8 with a "words"
                    // check, and AmountRial is converted when the raw text says تومان.
                    Put("amount", wf.Label, wf.Value, wf.Raw, 0.8, null, "words");
                    result.AmountRial = HasWord(wf.Raw, "تومان") ? toman * 10 : toman;
                    result.Currency = HasWord(wf.Raw, "تومان") ? "IRT" : "IRR";
                }
                // amountWords is only a cross-check and is not returned as a field.
                result.Fields.Remove("amountWords");
            }

            foreach (var f in result.Fields.Values)
            {
                // Low-confidence warnings cover only fields read from a number run with confidence
                // under 0.6.
                if (f.Run == null || f.Confidence >= 0.6) continue;
                if (f.Key == "issuer") continue;
                // The display title comes from FieldTitles when present, otherwise the raw key is
                // shown.
                string title; ReceiptResult.FieldTitles.TryGetValue(f.Key, out title);
                result.Warnings.Add($"«{title ?? f.Key}» با اطمینان کم خوانده شد؛ بازبینی کنید");
            }

            // فیش است اگر سه فیلد اصلی، یا مبلغ و دست‌کم یکی دیگر، پیدا شده باشد.
            bool hasAmount = result.Fields.ContainsKey("amount");
            int found = new[] { "amount", "date", "tracking", "reference", "sourceCard", "destCard",
                "destSheba", "sourceSheba", "destAccount", "sourceAccount" }.Count(result.Fields.ContainsKey);
            // Amount plus date already counts as a receipt; date plus tracking needs a third field
            // such as destCard.
            result.IsReceipt = found >= 3 || (hasAmount && found >= 2);
            if (!result.IsReceipt)
                result.Warnings.Insert(0, "این تصویر شبیه فیش بانکی نیست یا خوانا نیست");

            if (result.IsReceipt && !hasAmount)
                result.Warnings.Add("مبلغ پیدا نشد");

            // اطمینان کل، کمترینِ اطمینانِ فیلدهای اصلی است و بی‌مبلغ نصف می‌شود.
            var confs = new[] { "amount", "date", "tracking" }
                .Where(result.Fields.ContainsKey).Select(k => result.Fields[k].Confidence).ToList();
            // Score is the lowest of the amount, date and tracking confidences, halved without an
            // amount. For example, date 0.9 and tracking 0.7 with no amount gives 0.35;
            // non-receipts score 0.
            result.Confidence = !result.IsReceipt || confs.Count == 0 ? 0 : confs.Min() * (hasAmount ? 1 : 0.5);
        }

        #endregion
    }
}
