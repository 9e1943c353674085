/*
 * Holds the result of reading a bank receipt: named ReceiptField entries plus page-level amount,
 * currency, kind, status and the lines that were read. ToJson writes all of it with the fields in
 * a fixed display order. RoFold brings Persian and Arabic letter variants, digits and spacing to
 * one form, so TryGregorian and text comparisons see a single spelling. RoBanks finds a bank name
 * from a card's six-digit prefix or from the code inside a sheba number. It also checks card
 * numbers with the Luhn test and sheba numbers with the mod-97 test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BellaVan.ReceiptOcr
{
    /// <summary>یک فیلد خوانده‌شده از فیش: مقدار نرمال، متن خام، اطمینان و آزمون‌هایی که گذرانده.</summary>
    public sealed class ReceiptField
    {
        /// <summary>
        /// The key is one of the names in FieldOrder and FieldTitles; ToJson uses it as the
        /// property name.
        /// </summary>
        public string Key = "";
        /// <summary>برچسبی که روی فیش کنار مقدار دیده شد.</summary>
        public string Label = "";
        /// <summary>
        /// Get returns Value and ToJson writes it under "value"; Raw is written beside it under
        /// "raw".
        /// </summary>
        public string Value = "";
        public string Raw = "";
        /// <summary>۰ تا ۱.</summary>
        public double Confidence;
        /// <summary>نام آزمون‌ها: luhn، iban، bin، date، words، text، repaired.</summary>
        public readonly List<string> Checks = new List<string>();
        /// <summary>رشته‌ی رقم‌هایی که مقدار از آن آمد (برای خودآموزی)؛ مقدار متنی null است.</summary>
        internal NumberRun Run;
    }

    /// <summary>نتیجه‌ی خواندن یک فیش بانکی.</summary>
    public sealed class ReceiptResult
    {
        /// <summary>ترتیب نمایش فیلدها.</summary>
        public static readonly string[] FieldOrder =
        {
            "amount", "amountWords", "fee", "date", "time", "tracking", "reference", "terminal", "depositId",
            "sourceCard", "sourceSheba", "sourceAccount", "sourceBank", "sourceName",
            "destCard", "destSheba", "destAccount", "destBank", "destName",
            "description", "kindText", "statusText", "issuer"
        };

        /// <summary>
        /// Holds a Persian title for each of the 23 keys in FieldOrder.
        /// </summary>
        public static readonly Dictionary<string, string> FieldTitles = new Dictionary<string, string>
        {
            { "amount", "مبلغ" }, { "amountWords", "مبلغ به حروف" }, { "fee", "کارمزد" },
            { "date", "تاریخ" }, { "time", "ساعت" }, { "tracking", "شماره پیگیری" }, { "reference", "شماره مرجع" },
            { "terminal", "پایانه" }, { "depositId", "شناسه واریز" },
            { "sourceCard", "کارت مبدأ" }, { "sourceSheba", "شبای مبدأ" }, { "sourceAccount", "حساب مبدأ" },
            { "sourceBank", "بانک مبدأ" }, { "sourceName", "نام واریزکننده" },
            { "destCard", "کارت مقصد" }, { "destSheba", "شبای مقصد" }, { "destAccount", "حساب مقصد" },
            { "destBank", "بانک مقصد" }, { "destName", "نام گیرنده" },
            { "description", "شرح" }, { "kindText", "نوع تراکنش" }, { "statusText", "وضعیت" }, { "issuer", "صادرکننده" }
        };

        /// <summary>
        /// Keyed by field key, so a key holds at most one field.
        /// </summary>
        public readonly Dictionary<string, ReceiptField> Fields = new Dictionary<string, ReceiptField>();
        public readonly List<string> Warnings = new List<string>();
        /// <summary>سطرهای خوانده‌شده (قطعه‌ها با « | » جدا).</summary>
        public readonly List<string> Lines = new List<string>();
        public bool IsReceipt;
        public double Confidence;
        /// <summary>
        /// Stays null when no amount was set; ToJson then writes a JSON null.
        /// </summary>
        public long? AmountRial;
        /// <summary>IRR یا IRT (تومان).</summary>
        public string Currency = "";
        /// <summary>card، satna، paya، pol، purchase، transfer.</summary>
        public string Kind = "";
        public string KindTitle = "";
        /// <summary>خالی، failed یا pending.</summary>
        public string Status = "";
        /// <summary>چرخش اعمال‌شده به تصویر (درجه).</summary>
        public double Rotation;
        public int LearnedGlyphs;
        public long Milliseconds;

        /// <summary>مقدار فیلد، یا رشته‌ی خالی.</summary>
        public string Get(string key)
        {
            ReceiptField f;
            // Returns "" for a null key, a missing key or a null Value, so callers never get null.
            return key != null && Fields.TryGetValue(key, out f) && f.Value != null ? f.Value : "";
        }

        public JObject ToJson()
        {
            var fields = new JObject();
            // Keys present in FieldOrder come first, in that order, followed by any other keys in
            // dictionary order. For example, fields "note", "fee" and "amount" are written as
            // amount, fee, note.
            foreach (var key in FieldOrder.Where(Fields.ContainsKey).Concat(Fields.Keys.Where(k => Array.IndexOf(FieldOrder, k) < 0)))
            {
                var f = Fields[key];
                fields[key] = new JObject
                {
                    { "label", f.Label }, { "value", f.Value }, { "raw", f.Raw },
                    { "confidence", Math.Round(f.Confidence, 3) }, { "checks", new JArray(f.Checks) }
                };
            }
            return new JObject
            {
                { "isReceipt", IsReceipt },
                { "confidence", Math.Round(Confidence, 3) },
                { "amountRial", AmountRial.HasValue ? (JToken)AmountRial.Value : JValue.CreateNull() },
                { "currency", Currency },
                { "kind", Kind },
                { "kindTitle", KindTitle },
                { "status", Status },
                { "rotation", Rotation },
                { "milliseconds", Milliseconds },
                { "fields", fields },
                { "warnings", new JArray(Warnings) },
                { "lines", new JArray(Lines) }
            };
        }

        /// <summary>تاریخ شمسی (۱۴۰۳/۰۲/۰۵، ارقام فارسی یا لاتین) به میلادی.</summary>
        public static bool TryGregorian(string jalali, out DateTime date)
        {
            date = default(DateTime);
            if (string.IsNullOrWhiteSpace(jalali)) return false;
            // Fold turns Persian digits into ASCII and '٫' into '.', so "۱۴۰۳٫۰۲٫۰۵" becomes
            // "1403.02.05" and splits into three parts.
            var p = RoFold.Fold(jalali).Trim().Split('/', '-', '.');
            int y, m, d;
            // Exactly three integer parts are required: "1403/2/5" passes, while "1403/02" and
            // "1403/02/05/1" fail.
            if (p.Length != 3 || !int.TryParse(p[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out y)
                || !int.TryParse(p[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out m)
                || !int.TryParse(p[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out d)) return false;
            // A year below 100 is taken as 14xx, so "03/02/05" becomes 1403/02/05.
            if (y < 100) y += 1400;
            // PersianCalendar rejects an impossible date with ArgumentOutOfRangeException, which
            // is returned as false. Month 13 fails, and so does "1403/07/31", because months 7 to
            // 11 have 30 days.
            try { date = new PersianCalendar().ToDateTime(y, m, d, 0, 0, 0, 0); return true; }
            catch (ArgumentOutOfRangeException) { return false; }
        }
    }

    /// <summary>یکسان‌سازی متن فارسی برای مقایسه: ی و ک عربی، الف‌ها، ارقام، اعراب و فاصله‌ها.</summary>
    internal static class RoFold
    {
        public static string Fold(string s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            var sb = new StringBuilder(s.Length);
            bool space = false;
            foreach (char c0 in s)
            {
                char c = c0;
                // Extended Persian digits and Arabic-Indic digits both become ASCII digits, so '۵'
                // and '٥' each become '5'.
                if (c >= '۰' && c <= '۹') c = (char)('0' + (c - '۰'));
                else if (c >= '٠' && c <= '٩') c = (char)('0' + (c - '٠'));
                else switch (c)
                {
                    // Arabic yeh, alef maksura and yeh with hamza all fold to Persian yeh, so the
                    // spellings compare equal.
                    case 'ي': case 'ى': case 'ئ': c = 'ی'; break;
                    case 'ك': c = 'ک'; break;
                    case 'ة': case 'ۀ': c = 'ه'; break;
                    case 'أ': case 'إ': case 'آ': case 'ٱ': c = 'ا'; break;
                    case 'ؤ': c = 'و'; break;
                    case '٫': c = '.'; break;
                    case '٬': c = ','; break;
                    // ZWNJ, the direction marks and no-break space become ordinary spaces, so a
                    // ZWNJ-joined compound compares as two words.
                    case '\u200C': case '\u200F': case '\u200E': case '\u00A0': c = ' '; break;
                }
                // Diacritics, the superscript alef and tatweel carry no letter.
                if ((c >= '\u064B' && c <= '\u065F') || c == '\u0670' || c == '\u0640') continue;
                if (char.IsWhiteSpace(c))
                {
                    // Only the first whitespace after a letter appends a space; the space flag
                    // skips the rest of the run, and sb.Length > 0 drops leading ones.
                    if (!space && sb.Length > 0) sb.Append(' ');
                    space = true;
                    continue;
                }
                space = false;
                sb.Append(c);
            }
            return sb.ToString().TrimEnd();
        }

        public static bool HasPersianLetter(string s)
        {
            // Only letters in U+0600 to U+06FF count, so digits in that block do not: "۱۲۳" gives
            // false.
            return !string.IsNullOrEmpty(s) && s.Any(c => c >= '\u0600' && c <= '\u06FF' && char.IsLetter(c));
        }
    }

    /// <summary>بانک‌های ایران: پیشوند کارت (BIN)، کد بانک در شبا، و آزمون‌های لان و شبا.</summary>
    internal static class RoBanks
    {
        /// <summary>
        /// Maps a six-digit card prefix to a bank name; several prefixes can share one name.
        /// </summary>
        private static readonly Dictionary<string, string> Bins = new Dictionary<string, string>
        {
            { "603799", "ملی" }, { "589210", "سپه" }, { "627648", "توسعه صادرات" }, { "207177", "توسعه صادرات" },
            { "627961", "صنعت و معدن" }, { "603770", "کشاورزی" }, { "639217", "کشاورزی" }, { "628023", "مسکن" },
            { "627760", "پست بانک" }, { "502908", "توسعه تعاون" }, { "627412", "اقتصاد نوین" }, { "622106", "پارسیان" },
            { "639194", "پارسیان" }, { "627884", "پارسیان" }, { "502229", "پاسارگاد" }, { "639347", "پاسارگاد" },
            { "627488", "کارآفرین" }, { "502910", "کارآفرین" }, { "621986", "سامان" }, { "639346", "سینا" },
            { "639607", "سرمایه" }, { "636214", "آینده" }, { "502806", "شهر" }, { "504706", "شهر" },
            { "502938", "دی" }, { "603769", "صادرات" }, { "610433", "ملت" }, { "991975", "ملت" },
            { "627353", "تجارت" }, { "585983", "تجارت" }, { "589463", "رفاه" }, { "627381", "انصار" },
            { "505785", "ایران زمین" }, { "636949", "حکمت" }, { "505416", "گردشگری" }, { "606373", "مهر ایران" },
            { "504172", "رسالت" }, { "505801", "کوثر" }, { "507677", "نور" }, { "606256", "ملل" },
            { "585947", "خاورمیانه" }, { "636795", "مرکزی" }, { "628157", "توسعه" }, { "621029", "بلو" }
        };

        private static readonly Dictionary<string, string> ShebaCodes = new Dictionary<string, string>
        {
            { "010", "مرکزی" }, { "011", "صنعت و معدن" }, { "012", "ملت" }, { "013", "رفاه" }, { "014", "مسکن" },
            { "015", "سپه" }, { "016", "کشاورزی" }, { "017", "ملی" }, { "018", "تجارت" }, { "019", "صادرات" },
            { "020", "توسعه صادرات" }, { "021", "پست بانک" }, { "022", "توسعه تعاون" }, { "051", "توسعه" },
            { "053", "کارآفرین" }, { "054", "پارسیان" }, { "055", "اقتصاد نوین" }, { "056", "سامان" },
            { "057", "پاسارگاد" }, { "058", "سرمایه" }, { "059", "سینا" }, { "060", "مهر ایران" },
            { "061", "شهر" }, { "062", "آینده" }, { "063", "انصار" }, { "064", "گردشگری" }, { "065", "حکمت" },
            { "066", "دی" }, { "069", "ایران زمین" }, { "070", "رسالت" }, { "073", "کوثر" }, { "075", "ملل" },
            { "078", "خاورمیانه" }, { "080", "نور" }
        };

        /// <summary>پیشوند شش‌رقمی (یا کارت کامل) جزو بانک‌های شناخته‌شده است؟</summary>
        public static bool KnownBin(string card)
        {
            // Reads only the first six characters, so either a bare prefix or a full card number
            // works.
            return card != null && card.Length >= 6 && Bins.ContainsKey(card.Substring(0, 6));
        }

        public static string ByCard(string card)
        {
            string bank;
            // Gives "" for null text, text shorter than six characters or an unknown prefix.
            return card != null && card.Length >= 6 && Bins.TryGetValue(card.Substring(0, 6), out bank) ? bank : "";
        }

        /// <summary>نام بانک از شبا (IR + ۲۴ رقم): سه رقم پس از رقم‌های کنترل.</summary>
        public static string BySheba(string sheba)
        {
            // Non-digits such as "IR" and spaces are dropped first. Exactly 24 digits must remain,
            // and the bank code is the three digits after the two check digits: "IR06 017..."
            // gives "017".
            string digits = new string((sheba ?? "").Where(char.IsDigit).ToArray());
            string bank;
            return digits.Length == 24 && ShebaCodes.TryGetValue(digits.Substring(2, 3), out bank) ? bank : "";
        }

        /// <summary>آزمون لان روی ۱۶ رقم کارت.</summary>
        public static bool Luhn(string card)
        {
            // Only exactly 16 ASCII digits are tested; null or any other length gives false.
            if (card == null || card.Length != 16 || !card.All(c => c >= '0' && c <= '9')) return false;
            int sum = 0;
            for (int i = 0; i < 16; i++)
            {
                int d = card[15 - i] - '0';
                // Every second digit from the rightmost one is doubled, and a result above 9 loses
                // 9, so 8 becomes 16 and then 7.
                if (i % 2 == 1) { d *= 2; if (d > 9) d -= 9; }
                sum += d;
            }
            return sum % 10 == 0;
        }

        /// <summary>رقم کنترل شبا (ISO 13616، باقی‌مانده‌ی ۹۷) روی ۲۴ رقمِ پس از IR.</summary>
        public static bool ShebaValid(string digits)
        {
            // Expects the 24 digits without "IR"; any letter or another length gives false.
            if (digits == null || digits.Length != 24 || !digits.All(c => c >= '0' && c <= '9')) return false;
            // IR becomes 18 27; the country code and check digits move to the end.
            string moved = digits.Substring(2) + "1827" + digits.Substring(0, 2);
            int rest = 0;
            // The remainder is built digit by digit, so it stays below 97 and rest * 10 + 9 cannot
            // overflow an int, even for the 28-digit number.
            foreach (char c in moved) rest = (rest * 10 + (c - '0')) % 97;
            // A valid number leaves remainder 1 under the mod-97 rule.
            return rest == 1;
        }
    }
}
