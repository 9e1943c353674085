/*
 * Imports people (customers) or products from spreadsheet rows into the database, in four stages.
 * First, Fields builds the field list and AutoMap ties sheet headers to field keys, helped by
 * small profile files that remember earlier choices. Next, UnifyTables and ApplyLayout clean the
 * raw sheet: they merge repeated header rows, drop total rows and derive a group column. Prepare
 * then loads one Reference snapshot and runs CheckRow on each row, which sets its state (new,
 * update, skip or error), code, group and existing id. Last, Run saves the new and update rows
 * through a CustomerImporter or ProductImporter inside one Db.Save, and writes custom-field values
 * after that transaction, so Prepare has to run before Run.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Globalization;
using System.Linq;
using System.Text;
using BellaVan.Core;

namespace BellaVan.Classes
{
    internal static class clsExcelImport
    {
        /// <summary>
        /// Keys that both field lists share. ImportRow.Values, the column maps and the constants
        /// are read by these keys, so renaming one means changing every lookup that uses it by
        /// name.
        /// </summary>
        public const string KeyCode = "code", KeyName = "name", KeyGroup = "group";

        /// <summary>
        /// Builds one ImportField. The aliases are the other header spellings that AutoMap and
        /// UnifyTables compare, after Norm, against the sheet's headers.
        /// </summary>
        private static ImportField F(string key, string caption, ImportFieldKind kind, int maxLength,
            params string[] aliases)
        {
            return new ImportField { Key = key, Caption = caption, Kind = kind, MaxLength = maxLength, Aliases = aliases };
        }

        /// <summary>
        /// Each call builds a new list: the built-in fields for the target, then one entry for each
        /// active custom field. Callers may therefore change Required, Hint or OnlyNew on the
        /// result without touching later calls.
        /// </summary>
        public static List<ImportField> Fields(ImportTarget target)
        {
            List<ImportField> result = target == ImportTarget.Customer ? CustomerFields() : ProductFields();
            // فیلدهای سفارشی فعال هم (منطبق با فرم اشخاص/کالا) ستون اکسل می‌شوند تا
            // مقدارشان واقعاً برای هر رکورد ثبت شود
            List<ProductCustomField> custom;
            // If loading the active custom fields throws, the import goes on with the built-in
            // fields alone, and the error is swallowed.
            try
            {
                custom = target == ImportTarget.Customer ? clsCustomerCustomization.ActiveFields()
                    : clsProductCustomization.ActiveFields();
            }
            catch { custom = new List<ProductCustomField>(); }
            foreach (ProductCustomField f in custom)
            {
                // A custom field's key is "cf:" plus its field id. No built-in key contains a
                // colon, so the two can't collide. The field's caption is its only alias, so a
                // header equal to that caption maps on its own. Run reads the CustomField
                // reference later to save values, and CheckRow uses it to validate them.
                result.Add(new ImportField
                {
                    Key = "cf:" + f.FieldID.ToString(), Caption = "فیلد سفارشی: " + f.Caption, Kind = ImportFieldKind.Custom,
                    MaxLength = 2000, Aliases = new[] { f.Caption }, CustomField = f
                });
            }
            return result;
        }

        /// <summary>
        /// List order is display order. It is also the order in which AutoMap tries the fields, so
        /// when two fields could claim one header, the earlier field wins. A MaxLength of 0 means
        /// CheckRow never truncates that field.
        /// </summary>
        private static List<ImportField> CustomerFields()
        {
            List<ImportField> fields = new List<ImportField>
            {
                F(KeyCode, "کد شخص", ImportFieldKind.Code, 0,
                    "کد", "کد شخص", "کد مشتری", "کد طرف حساب", "کد حساب", "کد تفصیلی", KeyCode),
                F(KeyName, "نام شخص", ImportFieldKind.Text, 150,
                    "نام", "نام شخص", "نام و نام خانوادگی", "نام مشتری", "نام طرف حساب", "طرف حساب", "شرح حساب", "عنوان حساب", KeyName),
                F(KeyGroup, "گروه (سرگروه)", ImportFieldKind.Lookup, 150,
                    "گروه", "گروه اشخاص", "گروه مشتری", "گروه مشتریان", "سرگروه", KeyGroup),
                F("identity", "هویت (آقای، خانم، شرکت...)", ImportFieldKind.Lookup, 50,
                    "هویت", "عنوان", "پیشوند", "جنسیت", "لقب"),
                F("acctype", "نوع حساب", ImportFieldKind.Lookup, 150, "نوع حساب"),
                F("custtype", "نوع شخص (حقیقی / حقوقی)", ImportFieldKind.Lookup, 0,
                    "نوع شخص", "حقیقی/حقوقی", "حقیقی یا حقوقی", "نوع"),
                F("alias", "نام مستعار", ImportFieldKind.Text, 250, "نام مستعار", "نام تجاری", "نام فروشگاه", "نام شرکت"),
                F("mob", "شماره همراه", ImportFieldKind.Phone, 50,
                    "شماره همراه", "همراه", "موبایل", "تلفن همراه", "شماره موبایل", "mobile"),
                F("tel", "تلفن", ImportFieldKind.Text, 50, "تلفن", "تلفن ثابت", "شماره تلفن", "tel", "phone"),
                F("address", "آدرس", ImportFieldKind.Text, 0, "آدرس", "نشانی", "address"),
                F("national", "کد ملی / شناسه ملی", ImportFieldKind.Text, 50, "کد ملی", "کدملی", "شناسه ملی", "شماره ملی"),
                F("economic", "کد اقتصادی", ImportFieldKind.Phone, 50, "کد اقتصادی", "شماره اقتصادی"),
                F("postal", "کد پستی", ImportFieldKind.Phone, 50, "کد پستی", "کدپستی"),
                F("email", "ایمیل", ImportFieldKind.Text, 250, "ایمیل", "پست الکترونیک", "email"),
                F("website", "وب سایت", ImportFieldKind.Text, 250, "وب سایت", "سایت", "website"),
                F("account", "شماره کارت و یا حساب", ImportFieldKind.Text, 250, "شماره حساب", "شماره کارت", "شبا", "شماره شبا"),
                F("birthday", "تاریخ تولد", ImportFieldKind.Date, 0, "تاریخ تولد"),
                F("married", "تاریخ ازدواج", ImportFieldKind.Date, 0, "تاریخ ازدواج"),
                F("creditcheck", "اعتبار کل با سند", ImportFieldKind.Number, 0, "اعتبار کل با سند", "سقف اعتبار", "اعتبار"),
                F("creditnocheck", "اعتبار بدون سند", ImportFieldKind.Number, 0, "اعتبار بدون سند"),
                F("favorites", "علاقه مندی ها", ImportFieldKind.Text, 0, "علاقه مندی ها", "علاقه مندی"),
                F("description", "توضیحات", ImportFieldKind.Text, 0, "توضیحات", "شرح", "توضیح", "description"),
                F("balance", "مانده اول دوره (مثبت بدهکار، منفی بستانکار)", ImportFieldKind.Number, 0,
                    "مانده", "مانده حساب", "مانده اول دوره", "مانده افتتاحیه"),
                F("nature", "ماهیت مانده (بدهکار / بستانکار)", ImportFieldKind.Lookup, 0,
                    "ماهیت", "ماهیت حساب", "ماهیت مانده", "تشخیص", "بد/بس"),
                F("debit", "بدهکار اول دوره", ImportFieldKind.Number, 0, "بدهکار", "بدهی", "مانده بدهکار"),
                F("credit", "بستانکار اول دوره", ImportFieldKind.Number, 0, "بستانکار", "طلب", "مانده بستانکار")
            };
            // Name is the only required customer field. CheckRow fails any row whose name is still
            // empty after the mapped cell and the constant are both tried.
            fields.First(x => x.Key == KeyName).Required = true;
            fields.First(x => x.Key == KeyCode).Hint = "خالی = کد خودکار مثل فرم اشخاص";
            fields.First(x => x.Key == KeyGroup).Hint = "نام حساب سرگروه؛ اگر نباشد ساخته می‌شود";
            // The opening-balance fields are marked OnlyNew because the update branch of
            // CustomerImporter.Save never reads them. Only a newly created person gets an opening
            // document, built from OpeningBalance.
            foreach (ImportField f in fields.Where(x => x.Key == "balance" || x.Key == "nature" || x.Key == "debit" || x.Key == "credit"))
            {
                f.OnlyNew = true;       // مانده اول دوره فقط به پرونده تازه با سند حسابداری
                f.Hint = "سند مانده اول دوره برای هر شخص ثبت می‌شود";
            }
            return fields;
        }

        /// <summary>
        /// Built the same way as the customer list. Field order again decides contested headers in
        /// AutoMap. For example, the unit1 alias "unit" is tried before the price aliases, so a
        /// header like "Unit price list" goes to unit1.
        /// </summary>
        private static List<ImportField> ProductFields()
        {
            List<ImportField> fields = new List<ImportField>
            {
                F(KeyCode, "کد کالا", ImportFieldKind.Code, 0, "کد", "کد کالا", "کد خدمت", "کد کالا/خدمت", KeyCode),
                F(KeyName, "نام کالا", ImportFieldKind.Text, 150,
                    "نام", "نام کالا", "نام خدمت", "نام کالا/خدمت", "شرح کالا", "عنوان کالا", "کالا", "product", KeyName),
                F(KeyGroup, "گروه کالا", ImportFieldKind.Lookup, 150,
                    "گروه", "گروه کالا", "گروه کالایی", "دسته", "دسته بندی", KeyGroup, "category"),
                F("serial", "کد فنی کالا", ImportFieldKind.Text, 150,
                    "کد فنی", "کد فنی کالا", "مدل", "پارت نامبر", "part number", "شماره فنی"),
                F("barcode", "بارکد کالا", ImportFieldKind.Phone, 75, "بارکد", "بارکد کالا", "barcode"),
                F("producttype", "نوع کالا", ImportFieldKind.Lookup, 150, "نوع کالا", "نوع"),
                F("factory", "نام شرکت (سازنده)", ImportFieldKind.Lookup, 150,
                    "شرکت", "نام شرکت", "سازنده", "برند", "تولید کننده", "brand"),
                F("unit1", "واحد شمارش", ImportFieldKind.Lookup, 50, "واحد", "واحد شمارش", "واحد اصلی", "unit"),
                F("unit2", "واحد شمارش 2", ImportFieldKind.Lookup, 50, "واحد دوم", "واحد شمارش 2", "واحد فرعی"),
                F("unit2count", "ضریب واحد شمارش 2", ImportFieldKind.Number, 0, "ضریب واحد شمارش 2", "ضریب واحد دوم", "ضریب"),
                F("unit3", "واحد شمارش 3", ImportFieldKind.Lookup, 50, "واحد سوم", "واحد شمارش 3"),
                F("unit3count", "ضریب واحد شمارش 3", ImportFieldKind.Number, 0, "ضریب واحد شمارش 3", "ضریب واحد سوم"),
                F("single", "فی فروش تکی", ImportFieldKind.Number, 0,
                    "فی فروش تکی", "فی فروش", "قیمت فروش", "قیمت", "قیمت مصرف کننده", "قیمت تکی", "price"),
                F("major", "فی فروش عمده", ImportFieldKind.Number, 0, "فی فروش عمده", "قیمت عمده", "عمده"),
                F("cooperation", "فی فروش همکاری", ImportFieldKind.Number, 0, "فی فروش همکاری", "قیمت همکار", "قیمت همکاری", "همکار"),
                F("agency", "فی فروش نمایندگی", ImportFieldKind.Number, 0, "فی فروش نمایندگی", "قیمت نمایندگی", "نمایندگی"),
                F("discount", "مبلغ تخفیف در فروش", ImportFieldKind.Number, 0, "مبلغ تخفیف", "تخفیف", "مبلغ تخفیف در فروش"),
                F("discountpercent", "درصد تخفیف در فروش", ImportFieldKind.Number, 0, "درصد تخفیف", "درصد تخفیف در فروش"),
                F("pointoforder", "نقطه سفارش", ImportFieldKind.Number, 0, "نقطه سفارش", "حداقل موجودی"),
                F("openqty", "موجودی اول دوره (تعداد)", ImportFieldKind.Number, 0,
                    "موجودی", "موجودی اول دوره", "تعداد", "مقدار", "موجودی انبار"),
                F("openprice", "فی خرید موجودی اول دوره", ImportFieldKind.Number, 0,
                    "فی خرید", "قیمت خرید", "بهای خرید", "بهای تمام شده", "فی خرید اول دوره", "قیمت تمام شده"),
                F("repository", "انبار موجودی اول دوره", ImportFieldKind.Lookup, 150, "انبار", "نام انبار", "کد انبار")
            };
            // Name is again the only required field. An empty code is accepted here, and
            // ProductImporter later fills it through NextCode under the row's group.
            fields.First(x => x.Key == KeyName).Required = true;
            fields.First(x => x.Key == KeyCode).Hint = "خالی = کد خودکار زیر گروه کالا";
            fields.First(x => x.Key == KeyGroup).Hint = "نام گروه کالا؛ اگر نباشد ساخته می‌شود";
            // Opening stock applies only to new products. ProductImporter.Save calls OpeningStock
            // in the new-row branch alone, and only when the quantity is above zero.
            foreach (ImportField f in fields.Where(x => x.Key == "openqty" || x.Key == "openprice" || x.Key == "repository"))
            {
                f.OnlyNew = true;       // موجودی اول دوره فقط به کالای تازه با فاکتور خرید موجودی اول دوره
                f.Hint = "فاکتور موجودی اول دوره برای هر کالا ثبت می‌شود";
            }
            fields.First(x => x.Key == "unit1").Hint = "اگر نباشد تعریف می‌شود";
            fields.First(x => x.Key == "factory").Hint = "اگر نباشد تعریف می‌شود";
            return fields;
        }

        /// <summary>فیلدهایی که با هم «فرد یکسان» را تشخیص می‌دهند (ترتیب = ترتیب نمایش).</summary>
        public static List<ImportField> DuplicateFields(ImportTarget target)
        {
            // Products have no selectable identity keys, and callers read an empty list as
            // "nothing to load or save". For customers, each key is looked up with First in a
            // freshly built CustomerFields list, so every key in this array must exist in that
            // list, or First throws.
            if (target != ImportTarget.Customer) return new List<ImportField>();
            string[] keys = { KeyCode, KeyName, "alias", "mob", "tel", "national", "economic", "postal", "email", "account" };
            List<ImportField> all = CustomerFields();
            return keys.Select(k => all.First(f => f.Key == k)).ToList();
        }

        #region تشخیص و تبدیل مقدار

        /// <summary>نرمال‌سازی برای مقایسه ستون‌ها: ی/ک/ارقام فارسی، حذف فاصله و نیم‌فاصله و اعراب.</summary>
        public static string Norm(string s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            StringBuilder sb = new StringBuilder(s.Length);
            string t = clsProductCustomization.NormalizeDigits(s);
            for (int i = 0; i < t.Length; i++)
            {
                char c = t[i];
                if (c == 'ي' || c == 'ى' || c == 'ئ') c = 'ی';
                else if (c == 'ك') c = 'ک';
                else if (c == 'ة') c = 'ه';
                else if (c == 'أ' || c == 'إ') c = 'ا';
                // فقط حرف و رقم؛ فاصله، نیم‌فاصله، هشتک، ستاره و ... در همه جا حذف می‌شوند
                if (char.IsLetterOrDigit(c)) sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }

        /// <summary>ی و ک عربی متن نمایشی.</summary>
        public static string Persian(string s)
        {
            // Unlike Norm, this keeps spaces, punctuation and case. It only folds Arabic yeh/kaf
            // and trims, so the result is fit to store or display. Null becomes "".
            return (s ?? "").Replace('ي', 'ی').Replace('ى', 'ی').Replace('ك', 'ک').Trim();
        }

        /// <summary>عدد با , . \' و - و ارقام فارسی؛ منفی داخل پرانتز هم پذیرفته می‌شود.</summary>
        public static bool TryNumber(string text, out decimal value)
        {
            // Empty or null text returns true with value 0, so "no value" counts as a valid zero.
            // Callers that need to tell empty apart check the text length first.
            value = 0;
            string s = clsProductCustomization.NormalizeDigits(text ?? "").Trim();
            if (s.Length == 0) return true;
            bool negative = false;
            // A value wrapped in parentheses is negative. A trailing minus also marks it negative.
            // A leading minus flips the sign, so combined markers cancel out: "(-5)" gives +5.
            if (s.StartsWith("(") && s.EndsWith(")")) { negative = true; s = s.Substring(1, s.Length - 2); }
            s = s.Replace('−', '-');
            if (s.EndsWith("-")) { negative = true; s = s.TrimEnd('-'); }
            if (s.StartsWith("-")) { negative = !negative; s = s.Substring(1); }
            StringBuilder num = new StringBuilder();
            // Digits are kept. A dot or slash becomes the decimal point, so "12/5" reads as 12.5.
            // Commas, Arabic separators, spaces and apostrophes are dropped as grouping marks.
            // Letters are skipped silently, so a unit word after the number is ignored. Any other
            // symbol rejects the value.
            foreach (char c in s)
            {
                if (c >= '0' && c <= '9') num.Append(c);
                else if (c == '.' || c == '/') num.Append('.');
                else if (c == ',' || c == '،' || c == '٬' || c == ' ' || c == '\'') continue;
                else if (!char.IsLetter(c)) return false;
            }
            // Text with only letters or separators leaves nothing to parse and fails. A second
            // decimal point makes TryParse fail too. For example, "1,250.5-" becomes "1250.5" and
            // then -1250.5.
            if (num.Length == 0) return false;
            if (!decimal.TryParse(num.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out value)) return false;
            if (negative) value = -value;
            return true;
        }

        /// <summary>تاریخ شمسی: ۱۳۷۲/۱/۱ ، ۱۳۷۵-۰۴-۲۵ ، ۱۳۷۲۰۱۰۱ ، ‎۱۳۷۲-۰۱-۰۱‎ .</summary>
        public static DateTime? TryDate(string text)
        {
            string s = clsProductCustomization.NormalizeDigits(text ?? "").Trim();
            // A compact eight-digit date such as 13720101 is split as yyyy/mm/dd before the common
            // parsing. Dashes and dots are accepted as separators in place of slashes.
            if (s.Length == 8 && s.All(char.IsDigit))
            {
                s = s.Substring(0, 4) + "/" + s.Substring(4, 2) + "/" + s.Substring(6, 2);
            }
            string[] p = s.Replace('-', '/').Replace('.', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            int y, m, d;
            // Anything other than exactly three integer parts returns null, including a time part
            // or a two-part month/year.
            if (p.Length != 3 || !int.TryParse(p[0], out y) || !int.TryParse(p[1], out m) || !int.TryParse(p[2], out d)) return null;
            try
            {
                // A year above 1700 is read as Gregorian. A two-digit year is widened: below 50 it
                // gets 1400 added, otherwise 1300, so 02/1/1 becomes 1402/1/1 and 72/1/1 becomes
                // 1372/1/1. All other years go through PersianCalendar. An impossible month or day
                // throws, and that is turned into null.
                if (y > 1700) return new DateTime(y, m, d);
                if (y < 100) y += 1300 + (y < 50 ? 100 : 0);
                return new PersianCalendar().ToDateTime(y, m, d, 0, 0, 0, 0);
            }
            catch (ArgumentOutOfRangeException) { return null; }
        }

        /// <summary>شماره تلفن: هر چیز غیر عدد (فاصله، خط تیره، پرانتز، ساختار بین‌المللی) حذف می‌شود و با صفر شروع می‌شود.</summary>
        private static string Digits(ImportField field, string text)
        {
            // Serves Phone fields, and DuplicatePart for mob, tel and national. A barcode keeps
            // its exact form after digit normalization, because any leading zeros and separators
            // are part of the code.
            string s = clsProductCustomization.NormalizeDigits(text ?? "").Trim();
            if (field.Key == "barcode") return s;       // بارکد عین خودش نگه داشته می‌شود
            // Spaces, dashes and parentheses are removed, and a leading "+" becomes "00". If
            // anything other than digits is left, the trimmed original is returned unchanged, so
            // text such as an extension note is kept as typed.
            string n = new string(s.Where(ch => !char.IsWhiteSpace(ch) && ch != '-' && ch != '(' && ch != ')').ToArray());
            if (n.StartsWith("+")) n = "00" + n.Substring(1);
            if (!n.All(char.IsDigit)) return s;         // شماره خط ۱۲۳۴ یا کد بانکی: عیناً
            // Mobile numbers are reduced to the local leading-zero form. For example, "+98 912 123
            // 4567" becomes "00989121234567" and then "09121234567". "989121234567" (12 digits)
            // and "9121234567" (10 digits starting with 9) also end as "09121234567".
            if (field.Key == "mob")
            {
                if (n.StartsWith("0098")) n = "0" + n.Substring(4);
                else if (n.StartsWith("98") && n.Length == 12) n = "0" + n.Substring(2);
                else if (n.Length == 10 && n[0] == '9') n = "0" + n;
            }
            return n;
        }
        #endregion

        #region نگاشت ستون‌ها

        /// <summary>نگاشت خودکار: برچسب و نام‌های جایگزین هر فیلد با سرعنوان‌های فایل مقایسه می‌شوند؛ ‎-1 = نگرفته.</summary>
        public static Dictionary<string, int> AutoMap(ImportTarget target, List<ImportField> fields, IList<string> headers)
        {
            // Every field key starts at -1, which means unmapped. The used set makes sure one
            // sheet column is given to at most one field in all stages.
            Dictionary<string, int> map = fields.ToDictionary(f => f.Key, f => -1);
            List<string> norm = headers.Select(Norm).ToList();
            HashSet<int> used = new HashSet<int>();
            // نگاشت آموخته‌شدهٔ قبلی — در صورتی که آن ستون در فایل تازه باشد
            foreach (KeyValuePair<string, string> taught in LoadProfile(target))
            {
                if (!map.ContainsKey(taught.Key)) continue;
                int i = norm.IndexOf(Norm(taught.Value));
                if (i >= 0 && !used.Contains(i)) { map[taught.Key] = i; used.Add(i); }
            }
            // هر فیلد: اول برابر (دقیق)، بعد شامل‌شدن — هر دو رو به نام فیلد؛ هر ستون فقط یک‌بار
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (ImportField f in fields)
                {
                    if (map[f.Key] >= 0) continue;
                    List<string> needles = new[] { f.Caption }.Concat(f.Aliases)
                        .Select(Norm).Where(n => n.Length > 0).ToList();
                    for (int i = 0; i < norm.Count; i++)
                    {
                        if (used.Contains(i) || norm[i].Length == 0) continue;
                        bool hit = pass == 0 ? needles.Contains(norm[i])
                            : needles.Any(n => n.Length >= 3 && norm[i].Contains(n));
                        if (hit) { map[f.Key] = i; used.Add(i); break; }
                    }
                }
            }
            return map;
        }

        /// <summary>
        /// The profile lives in a fixed subfolder of the user's application-data folder. The file
        /// name comes from the target enum name, so customers and products keep separate mappings.
        /// </summary>
        private static string ProfilePath(ImportTarget target)
        {
            return System.IO.Path.Combine(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "IHesab", "ExcelImport"), target + ".map");
        }

        /// <summary>
        /// Each line is key=header, split at the first '='. A header containing '=' therefore
        /// survives, because field keys have none. A line without '=', or starting with it, is
        /// skipped. Any read error yields whatever was collected so far.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> LoadProfile(ImportTarget target)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            try
            {
                string path = ProfilePath(target);
                if (System.IO.File.Exists(path))
                    foreach (string line in System.IO.File.ReadAllLines(path, Encoding.UTF8))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) list.Add(new KeyValuePair<string, string>(line.Substring(0, i), line.Substring(i + 1)));
                    }
            }
            catch { /* خراب‌بودن پروفایل نگاشت نباید مانع کار شود */ }
            return list;
        }

        /// <summary>
        /// Only real mappings are written: in-range indexes whose header text is not empty. The
        /// header text is stored rather than the index, which lets LoadProfile find the column
        /// again in a file laid out differently. The whole file is overwritten each time.
        /// </summary>
        public static void SaveProfile(ImportTarget target, Dictionary<string, int> map, IList<string> headers)
        {
            try
            {
                string path = ProfilePath(target);
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                System.IO.File.WriteAllLines(path, map.Where(p => p.Value >= 0 && p.Value < headers.Count && !string.IsNullOrEmpty(headers[p.Value]))
                    .Select(p => p.Key + "=" + headers[p.Value]), Encoding.UTF8);
            }
            catch { /* ذخیرهٔ پروفایل نگاشت نباید مانع کار شود */ }
        }
        #endregion

        #region چند جدولی و چیدمان گروه‌ها

        /// <summary>
        /// Null and "" count as empty, but whitespace does not. A zero-length array counts as
        /// blank, which is how cleared rows are marked.
        /// </summary>
        private static bool IsBlank(string[] cells)
        {
            return cells.All(string.IsNullOrEmpty);
        }

        /// <summary>
        /// Letters are ruled out first because TryNumber silently skips them, so "12 pcs" would
        /// otherwise pass. Empty text is ruled out too, because TryNumber accepts it as zero.
        /// </summary>
        private static bool LooksNumeric(string v)
        {
            decimal n;
            return v.Length > 0 && !v.Any(char.IsLetter) && TryNumber(v, out n);
        }

        /// <summary>
        /// Applied to the first non-empty cell of a row and anchored at its start. It catches the
        /// Persian sum/total wordings plus English total, sub-total and grand total, in any letter
        /// case.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex TotalRowPattern =
            new System.Text.RegularExpressions.Regex(@"^\s*(جمع\s*(کل|کلی|گروه|گروهی|صفحه|ستون)|مجموع(\s*(کل|کلی|گروه|گروهی))?|جمع\s*[:：]|total|sub\s*-?\s*total|grand\s*total)",
            System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant);

        /// <summary>
        /// Auto lets ApplyLayout choose one of the other four. FillDown copies the last group value
        /// down to rows that lack one. HeaderAbove and HeaderBelow treat title rows as the group of
        /// the rows after or before them. None leaves the group column as it is.
        /// </summary>
        internal enum GroupLayoutMode { Auto, None, FillDown, HeaderAbove, HeaderBelow }

        /// <summary>
        /// برگهٔ خوانده‌شده پس از حذف ردیف‌های «مجموع/جمع کل» و «عنوان گروه» و تشخیص چیدمان گروه.
        /// </summary>
        internal sealed class SheetLayout
        {
            /// <summary>
            /// Cleared rows are zero-length arrays rather than removed entries. Row indexes
            /// therefore still match the sheet, which Prepare depends on when it computes ExcelRow
            /// as firstExcelRow plus the index.
            /// </summary>
            public List<string[]> Rows;
            /// <summary>
            /// A copy of the caller's map. Its group entry may be redirected to the column that
            /// ApplyLayout appends.
            /// </summary>
            public Dictionary<string, int> Map;
            public int ExtraTables;
            public int GroupRows;
            /// <summary>
            /// Set to the number of rows still non-blank after total rows are cleared, counted
            /// before any group title rows are removed.
            /// </summary>
            public int TotalRows;
            public GroupLayoutMode Mode = GroupLayoutMode.None;
            public string Summary = "";
        }

        /// <summary>برگه پس از یکی‌شدن جدول‌های تکراری: سرعنوان‌های یکی‌شده و ردیف‌های داده.</summary>
        internal sealed class TableUnion
        {
            /// <summary>
            /// Can grow past SheetColumns when a later table in the sheet brings a column name the
            /// first header lacks.
            /// </summary>
            public List<string> Headers = new List<string>();
            public List<string[]> Rows = new List<string[]>();
            public int ExtraTables;
            public int SheetColumns;      // ستون‌های خود برگه؛ نام ستون‌های ادغام‌شده از جدول‌های بعدی نمی‌آیند
        }

        /// <summary>
        /// برگهٔ خام را یکبار می‌سازد: ردیف‌های مجموع حذف می‌شوند؛ اگر ستون یا حالت گروه داده نشده، چیدمان سطر عنوان گروه تشخیص داده شد،
        /// ستون گروه ساخته می‌شود و ردیف‌های عنوان حذف می‌شوند. هر بار یک نتیجهٔ جدید برمی‌گرداند (برگهٔ پایه دست نمی‌خورد).
        /// </summary>
        public static SheetLayout ApplyLayout(GroupLayoutMode mode, Dictionary<string, int> map, TableUnion union)
        {
            // Copies the map and the row list, but not the row arrays. Cleared and regrouped rows
            // are replaced with new arrays rather than edited in place, so the union's rows stay
            // intact and the layout can be recomputed with another mode.
            SheetLayout layout = new SheetLayout { Map = new Dictionary<string, int>(map), Rows = new List<string[]>(union.Rows), ExtraTables = union.ExtraTables };
            List<string[]> rows = layout.Rows;
            // The width is the larger of the header count and the widest row, so a row longer than
            // the header still keeps all its cells.
            int cols = Math.Max(union.Headers.Count, rows.Count == 0 ? 0 : rows.Max(r => r.Length));
            // ۱) ردیف‌های خالی و مجموع را خالی می‌کنیم تا تحلیل و نگاشت داده آن‌ها را نبیند
            for (int i = 0; i < rows.Count; i++)
            {
                // A whitespace-only row counts as non-blank to IsBlank, so it is turned into an
                // empty array here first.
                if (rows[i].All(string.IsNullOrWhiteSpace)) { rows[i] = new string[0]; continue; }
                string first = rows[i].FirstOrDefault(c => !string.IsNullOrEmpty(c));
                // A special character is replaced with a space and Arabic yeh/kaf are folded
                // before the match, so total wordings typed in either letter form are caught.
                if (first != null && TotalRowPattern.IsMatch(first.Replace('‌', ' ').Replace('ي', 'ی').Replace('ك', 'ک')))
                    rows[i] = new string[0];
            }
            int groupCol;
            // With no group mapping, groupCol is -1, and Auto can then only choose between the
            // title-row layouts and None.
            if (!map.TryGetValue(KeyGroup, out groupCol)) groupCol = -1;
            List<int> data = Enumerable.Range(0, rows.Count).Where(i => !IsBlank(rows[i])).ToList();
            layout.TotalRows = data.Count;
            // تعداد معمول خانه‌های پر هر سطر (میانه)؛ ۰ = تشخیص نشد
            List<int> counts = data.Select(i => rows[i].Count(c => !string.IsNullOrEmpty(c))).OrderBy(n => n).ToList();
            int typical = counts.Count == 0 ? 0 : counts[counts.Count / 2];
            string[] title = new string[rows.Count];
            // Title holds the detected group title for each data row, or null when the row looks
            // like an ordinary item.
            foreach (int i in data) title[i] = GroupTitle(rows[i], typical);
            int titleRows = title.Count(t => t != null);

            if (mode == GroupLayoutMode.Auto)
            {
                // Counts data rows whose group cell is filled.
                int filled = groupCol < 0 ? 0 : data.Count(i => groupCol < rows[i].Length && !string.IsNullOrEmpty(rows[i][groupCol]));
                // If the column is filled on some rows but not all, and the first row has a value,
                // FillDown is chosen. If every row is filled, or the first row is empty, the
                // layout is None.
                if (filled > 0)
                    mode = filled < data.Count && !string.IsNullOrEmpty(rows[data[0]].ElementAtOrDefault(groupCol))
                        ? GroupLayoutMode.FillDown : GroupLayoutMode.None;
                else if (titleRows > 0 && titleRows * 5 <= data.Count * 3)
                    mode = title[data[0]] == null && title[data[data.Count - 1]] != null
                        ? GroupLayoutMode.HeaderBelow : GroupLayoutMode.HeaderAbove;
                else
                    mode = GroupLayoutMode.None;
            }
            layout.Mode = mode;
            if (mode != GroupLayoutMode.None && data.Count > 0)
            {
                string[] group = new string[rows.Count];      // به‌ترتیب هر سطر داده
                if (mode == GroupLayoutMode.FillDown)
                {
                    string cur = "";
                    foreach (int i in data)
                    {
                        string g = groupCol >= 0 && groupCol < rows[i].Length ? rows[i][groupCol] ?? "" : "";
                        // In FillDown, a row whose only filled cell is the group cell, in a sheet
                        // where rows usually have at least two cells, is a separator. It sets the
                        // current group, is cleared, and is counted in GroupRows.
                        if (g.Length > 0 && rows[i].Count(c => !string.IsNullOrEmpty(c)) == 1 && typical >= 2)
                        { cur = g; rows[i] = new string[0]; layout.GroupRows++; continue; }     // ردیف جداکنندهٔ گروه
                        // A row carrying its own group value switches the current group for itself
                        // and the rows that follow. Rows before the first value get "".
                        if (g.Length > 0) cur = g;
                        group[i] = cur;
                    }
                }
                else if (mode == GroupLayoutMode.HeaderAbove)
                {
                    string cur = "";
                    foreach (int i in data)
                    {
                        // Title rows set the current group and are cleared. Items before the first
                        // title keep an empty group.
                        if (title[i] != null) { cur = title[i]; rows[i] = new string[0]; layout.GroupRows++; }
                        else group[i] = cur;
                    }
                }
                else   // HeaderBelow: هر (چند) سطر عنوان، گروهِ اقلام بالای خود
                {
                    // Items wait in pending until the next title closes them. Items after the last
                    // title are never assigned, and they end with an empty group.
                    List<int> pending = new List<int>();
                    foreach (int i in data)
                    {
                        if (title[i] != null)
                        {
                            foreach (int j in pending) group[j] = title[i];
                            pending.Clear();
                            rows[i] = new string[0];
                            layout.GroupRows++;
                        }
                        else pending.Add(i);
                    }
                }
                // ستون گروه در انتهای جدول؛ در FillDown یا وقتی سطر گروه خود را ندارد، گروه تشخیص‌داده‌شده می‌گیرد
                for (int i = 0; i < rows.Count; i++)
                {
                    // Cleared rows stay zero-length and are skipped, so nothing is appended to
                    // them.
                    if (rows[i].Length == 0) continue;
                    // Every surviving row is widened by one. The group value goes into the extra
                    // last column at index cols, and the original group cell is left where it was.
                    string[] r = new string[cols + 1];
                    Array.Copy(rows[i], r, Math.Min(rows[i].Length, cols));
                    string own = groupCol >= 0 && groupCol < rows[i].Length ? rows[i][groupCol] ?? "" : "";
                    // In FillDown the carried group always wins. In the other modes a row's own
                    // group cell wins when filled, and the detected group only fills the gap.
                    r[cols] = mode == GroupLayoutMode.FillDown || own.Length <= 0 ? group[i] ?? "" : own;
                    rows[i] = r;
                }
                // Later stages (GroupsInFile, Prepare) read the group from the appended column
                // through this map entry.
                layout.Map[KeyGroup] = cols;
            }
            List<string> notes = new List<string>();
            // The table count reported is the repeated headers found by UnifyTables plus the
            // original header.
            if (layout.ExtraTables > 0) notes.Add((layout.ExtraTables + 1) + " جدول در برگه پیدا شد (ستون‌ها بر اساس عنوان یکی شدند)");
            if (layout.GroupRows > 0)
                notes.Add(layout.GroupRows + " سطر عنوان گروه" + (mode == GroupLayoutMode.HeaderBelow ? " (زیر اقلام)" : mode == GroupLayoutMode.HeaderAbove ? " (بالای اقلام)" : ""));
            else if (mode == GroupLayoutMode.FillDown)
                notes.Add("ستون گروه برای سطرهای خالی از سطر بالا پر شد");
            layout.Summary = string.Join("؛ ", notes);
            return layout;
        }

        private static string GroupTitle(string[] cells, int typical)
        {
            // A typical count below 2 means a single-column sheet, where every row would look like
            // a title, so no titles are detected.
            if (typical < 2) return null;
            List<string> filled = cells.Where(c => !string.IsNullOrEmpty(c)).ToList();
            // One filled non-numeric cell is a title. One numeric cell, such as a lone amount, is
            // not.
            if (filled.Count == 1) return LooksNumeric(filled[0]) ? null : Persian(filled[0]);
            // In wide sheets a code plus a name also counts: the numeric cells are dropped and the
            // text kept. For example, "12" and "Oils" give "Oils".
            if (filled.Count == 2 && typical >= 4)   // کد + عنوان
            {
                List<string> text = filled.Where(c => !LooksNumeric(c)).ToList();
                if (text.Count > 0) return Persian(string.Join(" ", text));
            }
            return null;
        }

        /// <summary>
        /// برگه را یکی می‌کند: سطری در میان داده‌ها که شبیه سرعنوان است، سرعنوان جدول دیگری است
        /// و ستون‌های جدول بعدی با نام‌هایشان به ستون‌های هم‌نام نگاشت می‌شوند. ستون‌هایی که در سرعنوان اصلی
        /// نامی ندارند، نام می‌گیرند یا به انتهای سرعنوان افزوده می‌شوند.
        /// </summary>
        public static TableUnion UnifyTables(List<ImportField> fields, string[] header, List<string[]> dataRows)
        {
            // The data rows are copied into a new list. Rows are later replaced, not edited, so
            // the caller's row arrays stay unchanged.
            TableUnion u = new TableUnion { Rows = new List<string[]>(dataRows) };
            int cols = Math.Max(header.Length, dataRows.Count == 0 ? 0 : dataRows.Max(r => r.Length));
            // The header is padded with "" up to the widest row, so each data column has a header
            // slot that can be named later.
            for (int c = 0; c < cols; c++) u.Headers.Add(c < header.Length ? header[c] ?? "" : "");
            u.SheetColumns = cols;

            // Maps a normalized header name to its column indexes in order. Duplicate headers keep
            // all their positions, and FreeColumn hands them out one at a time.
            Dictionary<string, List<int>> byName = new Dictionary<string, List<int>>();
            Action<int> addName = c =>
            {
                string n = Norm(u.Headers[c]);
                if (n.Length == 0) return;
                List<int> l;
                if (!byName.TryGetValue(n, out l)) byName[n] = l = new List<int>();
                l.Add(c);
            };
            for (int c = 0; c < u.Headers.Count; c++) addName(c);
            // With no named header there is nothing to match repeated headers against, so rows are
            // only padded.
            if (byName.Count == 0) return NormalizeRows(u);       // عنوان‌ها خالی: همان ستون‌ها

            Dictionary<string, HashSet<string>> aliases = new Dictionary<string, HashSet<string>>();
            HashSet<string> nameNeedles = new HashSet<string>();
            foreach (ImportField f in fields)
            {
                // Each normalized caption or alias points to the whole alias set of the first
                // field that claims it. A repeated header using another spelling of the same field
                // can then find the column named by any alias.
                HashSet<string> all = new HashSet<string>(new[] { f.Caption }.Concat(f.Aliases).Select(Norm).Where(n => n.Length > 0));
                foreach (string n in all) if (!aliases.ContainsKey(n)) aliases[n] = all;
                if (f.Key == KeyName) nameNeedles = all;
            }

            // Carry holds the column mapping of the most recent repeated header. Rows before the
            // first repeated header are never stamped and keep their original positions.
            int[] carry = null;
            Dictionary<int, int[]> stamped = new Dictionary<int, int[]>();
            for (int i = 0; i < u.Rows.Count; i++)
            {
                string[] row = u.Rows[i];
                List<string> cells = row.Where(c => !string.IsNullOrWhiteSpace(c)).ToList();
                // Rows with fewer than two cells, or with any number-like cell, cannot be headers.
                // They are stamped with the current mapping if a repeated header has been seen.
                if (cells.Count < 2 || cells.Any(LooksNumeric))     // سطر عنوان گروه / ردیف نیمه‌خالی / ردیف داده
                {
                    if (carry != null && cells.Count > 0) stamped[i] = carry;
                    continue;
                }
                HashSet<int> used = new HashSet<int>();
                int[] c2 = new int[row.Length];
                int matched = 0;
                bool nameHit = false;
                for (int c = 0; c < row.Length; c++)
                {
                    c2[c] = -1;
                    string n = Norm(row[c]);
                    if (n.Length == 0) continue;
                    // The same name is tried first, then any other alias of the same field.
                    // Columns already used by this row are skipped, so two cells can't land in one
                    // column.
                    int col = FreeColumn(byName, n, used);
                    if (col < 0 && aliases.TryGetValue(n, out HashSet<string> aka))
                        foreach (string a in aka) if ((col = FreeColumn(byName, a, used)) >= 0) break;
                    // A match is a hit on the name field if either the cell text or the target
                    // column's header is one of the name field's spellings.
                    if (col >= 0) { c2[c] = col; used.Add(col); matched++; if (nameNeedles.Contains(n) || nameNeedles.Contains(Norm(u.Headers[col]))) nameHit = true; }
                }
                // A row counts as a header with two matched cells, or with one that hits the name
                // field. Anything less is treated as data.
                if (matched < 2 && !nameHit)                        // سطر داده است (یک نام ستون به‌تنهایی کافی نیست)
                {
                    if (carry != null) stamped[i] = carry;
                    continue;
                }
                // Unmatched cells of a header row still need a column. They go to a free column of
                // the same name, or an unnamed sheet column at the same index, or a new header
                // appended at the end.
                for (int c = 0; c < row.Length; c++)                // ستون‌های بی‌نام: سرعنوان اضافه
                {
                    if (c2[c] >= 0 || string.IsNullOrWhiteSpace(row[c])) continue;
                    string n = Norm(row[c]);
                    int col = n.Length == 0 ? -1 : FreeColumn(byName, n, used);
                    if (col < 0)
                    {
                        // Example: headers Code, Name, Price, and a later row Name, Code, Stock.
                        // Name and Code match columns 1 and 0. Stock's index 2 is already named
                        // Price, so Stock is appended as column 3.
                        if (c < u.SheetColumns && Norm(u.Headers[c]).Length == 0 && !used.Contains(c)) { u.Headers[c] = row[c].Trim(); col = c; }
                        else { u.Headers.Add(row[c].Trim()); col = u.Headers.Count - 1; }
                        addName(col);
                    }
                    c2[c] = col;
                    used.Add(col);
                }
                carry = c2;
                // The repeated header row is cleared so it is never imported as data. ExtraTables
                // counts it for the summary.
                u.Rows[i] = new string[0];          // سرعنوان جدول تکرارشده از داده‌ها خط می‌خورد
                u.ExtraTables++;
            }
            foreach (KeyValuePair<int, int[]> rm in stamped)
            {
                string[] row = u.Rows[rm.Key];
                // Stamped rows are rebuilt at the final header width, after all new columns are
                // known. With the example above, cells 0, 1 and 2 move to columns 1, 0 and 3.
                string[] remapped = new string[u.Headers.Count];
                for (int j = 0; j < remapped.Length; j++) remapped[j] = "";
                for (int j = 0; j < row.Length; j++)
                    if (!string.IsNullOrEmpty(row[j]) && j < rm.Value.Length && rm.Value[j] >= 0) remapped[rm.Value[j]] = row[j];
                int nonEmpty = row.Count(c => !string.IsNullOrEmpty(c));
                // A sparse row (two non-empty cells or fewer) is left as it was if remapping would
                // drop any of its cells, such as a group title sitting in a column the current
                // header doesn't cover.
                if (nonEmpty <= 2 && remapped.Count(c => c.Length > 0) != nonEmpty) continue;   // ستون تنهایی که جایش این جدول نیست
                u.Rows[rm.Key] = remapped;
            }
            return NormalizeRows(u);
        }

        /// <summary>
        /// Returns the first column with this normalized name that the current row has not used
        /// yet, or -1.
        /// </summary>
        private static int FreeColumn(Dictionary<string, List<int>> byName, string name, HashSet<int> used)
        {
            List<int> l;
            if (byName.TryGetValue(name, out l)) foreach (int c in l) if (!used.Contains(c)) return c;
            return -1;
        }

        /// <summary>طول همهٔ ردیف‌ها را با سرعنوان یکسان می‌کند.</summary>
        private static TableUnion NormalizeRows(TableUnion u)
        {
            // Shorter non-empty rows are padded with "", and nulls in them become "". Cleared rows
            // stay zero-length, and longer rows are not trimmed.
            for (int i = 0; i < u.Rows.Count; i++)
                if (u.Rows[i].Length > 0 && u.Rows[i].Length < u.Headers.Count)
                {
                    string[] r = new string[u.Headers.Count];
                    for (int c = 0; c < r.Length; c++) r[c] = c < u.Rows[i].Length ? u.Rows[i][c] ?? "" : "";
                    u.Rows[i] = r;
                }
            return u;
        }

        /// <summary>گروه هر ردیفِ داده: ستون گروه، اگر خالی بود مقدار ثابت گروه.</summary>
        internal sealed class FileGroup { public string Key, Name; public int Rows; }
        internal sealed class GroupLookup { public readonly Dictionary<string, long> ByName = new Dictionary<string, long>(); public readonly Dictionary<long, string> Text = new Dictionary<long, string>(); }

        /// <summary>
        /// Lists the distinct group names in the order they first appear, with a row count for
        /// each. An empty group cell falls back to the group constant. Rows that are entirely
        /// empty, and rows whose name normalizes to nothing, are not counted.
        /// </summary>
        public static List<FileGroup> GroupsInFile(Dictionary<string, int> map, Dictionary<string, string> constants,
            List<string[]> dataRows)
        {
            List<FileGroup> list = new List<FileGroup>();
            Dictionary<string, FileGroup> byKey = new Dictionary<string, FileGroup>();
            int col;
            map.TryGetValue(KeyGroup, out col);
            string constant;
            if (constants == null || !constants.TryGetValue(KeyGroup, out constant)) constant = "";
            foreach (string[] r in dataRows)
            {
                if (r.All(string.IsNullOrEmpty)) continue;
                string name = col >= 0 && col < r.Length ? r[col] ?? "" : "";
                if (name.Length == 0) name = constant.Trim();
                name = Persian(name);
                string key = Norm(name);
                if (key.Length == 0) continue;
                FileGroup g;
                if (!byKey.TryGetValue(key, out g)) { g = new FileGroup { Key = key, Name = name }; byKey[key] = g; list.Add(g); }
                g.Rows++;
            }
            return list;
        }

        public static List<KeyValuePair<long, string>> GroupCandidates(ImportTarget target)
        {
            // Product groups are the non-recycled group records coded above 100, sorted by name.
            // The query runs in the database until ToList, and GroupText is applied in memory
            // afterwards.
            return Db.Read(db => target == ImportTarget.Product
                ? db.TblProducts.Where(p => p.IsGroup && p.Recycle == 1 && p.ProductCod > 100).OrderBy(p => p.ProductName)
                    .ToList().Select(p => new KeyValuePair<long, string>(p.ProductID, GroupText(p.ProductName, p.ProductCod))).ToList()
                : CustomerCandidates(db));
        }

        /// <summary>سرگروه‌های اشخاص: حساب‌هایی که دست‌کم یک شخص زیرمجموعه دارند.</summary>
        private static List<KeyValuePair<long, string>> CustomerCandidates(BellaVanRepositorydbmlDataContext db)
        {
            byte person = 1;
            // A head account qualifies when it is not recycled, has AccMainCod 0, a code above
            // 100, and at least one non-recycled child whose CustomerTypeCode is 1.
            return db.TblCustomers.Where(c => c.Recycle == false && c.AccMainCod == 0 && c.CustomerCod > 100
                    && db.TblCustomers.Any(ch => ch.CustomerParentID == c.CustomerID && ch.Recycle == false && ch.CustomerTypeCode == person))
                .OrderBy(c => c.CustomerName).ToList()
                .Select(c => new KeyValuePair<long, string>(c.CustomerID, GroupText(c.CustomerName, c.CustomerCod)))
                .ToList();
        }

        public static string GroupText(string name, long code)
        {
            // Name followed by its invariant-formatted code in parentheses, with the whole string
            // passed through clsDigits.Convert.
            return clsDigits.Convert(name + "  (کد " + code.ToString(CultureInfo.InvariantCulture) + ")");
        }

        /// <summary>فهرست گروه‌ها (همه آنچه در گزینه‌های سرگروه هست) برای تطبیق و نمایش در فرم نگاشت.</summary>
        public static GroupLookup LoadGroupLookup(ImportTarget target)
        {
            // With null duplicate keys, DuplicateKey returns null, so DuplicateToId stays empty.
            // Only the name and id dictionaries are used here.
            Reference r = LoadReference(target, null);
            GroupLookup lk = new GroupLookup();
            foreach (KeyValuePair<string, long> p in r.GroupByName) lk.ByName[p.Key] = p.Value;
            // Text covers every record LoadReference read, not only groups, so any id chosen
            // elsewhere can still be shown. A missing code shows as 0.
            foreach (KeyValuePair<long, string> p in r.IdToName) lk.Text[p.Key] = GroupText(p.Value, r.IdToCode.ContainsKey(p.Key) ? r.IdToCode[p.Key] : 0);
            return lk;
        }
        #endregion

        #region گزینه‌های آموختهٔ گروه و قرارداد فیلدهای تشخیصی

        private static string GroupProfilePath(ImportTarget target)
        {
            // The profile is kept per database: the current database name, with invalid file-name
            // characters replaced by '_', goes into the file name, so group choices made for one
            // database are not offered for another.
            string db = new string((clsPublic.CurrentDBName ?? "").Select(ch => System.IO.Path.GetInvalidFileNameChars().Contains(ch) ? '_' : ch).ToArray());
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(ProfilePath(target)), target + "." + db + ".groups");
        }

        /// <summary>نام گروه در فایل (نرمال) ← شماره گروه در برنامه که کاربر آموخته است.</summary>
        public static Dictionary<string, long> LoadGroupProfile(ImportTarget target)
        {
            Dictionary<string, long> d = new Dictionary<string, long>();
            try
            {
                string path = GroupProfilePath(target);
                if (System.IO.File.Exists(path))
                    foreach (string line in System.IO.File.ReadAllLines(path, Encoding.UTF8))
                    {
                        // Splits at the last '='. Keys are normalized names, from which Norm has
                        // already stripped '='. An unparsable id skips the line, and a later line
                        // for the same key overwrites an earlier one.
                        int i = line.LastIndexOf('=');
                        long id;
                        if (i > 0 && long.TryParse(line.Substring(i + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                            d[line.Substring(0, i)] = id;
                    }
            }
            catch { /* خراب‌بودن پروفایل گروه نباید مانع کار شود */ }
            return d;
        }

        public static void SaveGroupProfile(ImportTarget target, Dictionary<string, long> choices)
        {
            try
            {
                // Merges rather than replaces: existing entries remain, and a choice with the same
                // key overwrites the stored id. The merged set is then written back in full.
                Dictionary<string, long> d = LoadGroupProfile(target);
                foreach (KeyValuePair<string, long> p in choices) d[p.Key] = p.Value;
                string path = GroupProfilePath(target);
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                System.IO.File.WriteAllLines(path, d.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)), Encoding.UTF8);
            }
            catch { /* نباید مانع کار شود */ }
        }

        private static string DuplicateProfilePath(ImportTarget target)
        {
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(ProfilePath(target)), target + ".dupkeys");
        }

        public static List<string> LoadDuplicateKeys(ImportTarget target)
        {
            List<ImportField> fields = DuplicateFields(target);
            List<string> result = new List<string>();
            // For products, DuplicateFields is empty, so nothing is read.
            if (fields.Count == 0) return result;       // در کالا تشخیص هم‌نام همیشه نام است
            HashSet<string> valid = new HashSet<string>(fields.Select(f => f.Key));
            try
            {
                string path = DuplicateProfilePath(target);
                if (System.IO.File.Exists(path))
                    foreach (string line in System.IO.File.ReadAllLines(path, Encoding.UTF8))
                    {
                        string key = line.Trim();
                        // Only keys valid for the target are kept, trimmed and without duplicates,
                        // in file order. Stale or hand-edited keys are dropped.
                        if (valid.Contains(key) && !result.Contains(key)) result.Add(key);
                    }
            }
            catch { /* خراب‌بودن پروفایل فرد یکسان نباید مانع کار شود */ }
            return result;
        }

        public static void SaveDuplicateKeys(ImportTarget target, IList<string> keys)
        {
            // For products, nothing is written. Null keys write an empty file, which clears the
            // stored choice.
            if (DuplicateFields(target).Count == 0) return;
            try
            {
                HashSet<string> valid = new HashSet<string>(DuplicateFields(target).Select(f => f.Key));
                // Invalid keys are filtered out and repeats removed.
                List<string> clean = keys == null ? new List<string>() : keys.Where(k => valid.Contains(k)).Distinct().ToList();
                string path = DuplicateProfilePath(target);
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
                System.IO.File.WriteAllLines(path, clean, Encoding.UTF8);
            }
            catch { /* نباید مانع کار شود */ }
        }

        private static void AddFirst<T>(Dictionary<string, T> d, string name, T value)
        {
            // Names are keyed in normalized form. The first value wins, and LoadReference reads
            // records in id order, so the oldest record owns a shared name. Names that normalize
            // to "" are ignored.
            string n = Norm(name);
            if (n.Length > 0 && !d.ContainsKey(n)) d[n] = value;       // اولی می‌ماند
        }

        /// <summary>
        /// بخش کلید یکتا برای یک فیلد (ترکیب نرمال شده با جداکنندهٔ غیر قابل چاپ)؛ یک فیلد خالی = کلید نمی‌سازد.
        /// </summary>
        private static string DuplicatePart(string key, string value)
        {
            // A blank value gives "", which makes DuplicateKey return null for the whole row.
            if (string.IsNullOrWhiteSpace(value)) return "";
            // شکل‌های متفاوت یک شماره در اکسل توسط همان ساختار برنامه یکی می‌شوند: فاصله و خط تیره
            // یا ساختار بین‌المللی +98912... در موبایل
            if (key == "mob" || key == "tel" || key == "national") value = Digits(new ImportField { Key = key }, value);
            // Mobile, phone and national code go through Digits first, so "0912-123 4567" and
            // "+989121234567" give the same part. The throwaway ImportField carries only Key,
            // which is all Digits reads.
            return Norm(value);
        }

        private static string DuplicateKey(IList<string> keys, Func<string, string> get)
        {
            // With no identity fields chosen, no key is built and nothing is matched by identity.
            if (keys == null || keys.Count == 0) return null;
            StringBuilder sb = new StringBuilder();
            foreach (string key in keys)
            {
                string part = DuplicatePart(key, get(key));
                // A record missing any chosen field gets no key. Such a record is never matched,
                // in the database or in the file.
                if (part.Length == 0) return null;
                if (sb.Length > 0) sb.Append('\u0001');
                sb.Append(part);
            }
            return sb.ToString();
        }

        private static string DuplicateCaptions(IList<string> keys)
        {
            List<ImportField> fields = DuplicateFields(ImportTarget.Customer);
            // Captions come from the customer field list, in the order of the keys given, for use
            // in messages.
            return string.Join("، ", keys.Select(k => fields.First(f => f.Key == k).Caption).ToArray());
        }

        /// <summary>
        /// مرجع موجودیت‌ها یک‌بار از بانک خوانده می‌شود: همهٔ رکوردهای تعریفی را پیش از ثبت
        /// بررسی کنیم (نام سازنده مثلاً چند بار در فایل می‌آید) بدون رفت و برگشت هر بار به بانک.
        /// </summary>
        private sealed class Reference
        {
            /// <summary>
            /// CodeToId keeps the first id seen for each code. NameToId and DuplicateToId find an
            /// existing record for update or skip. IdToCode and IdToName cover every loaded record.
            /// The lookup dictionaries are keyed by normalized name through AddFirst.
            /// </summary>
            public readonly Dictionary<long, long> CodeToId = new Dictionary<long, long>();
            public readonly Dictionary<string, long> NameToId = new Dictionary<string, long>();            // همهٔ رکوردها
            public readonly Dictionary<string, long> DuplicateToId = new Dictionary<string, long>();       // رکورد تعریفی
            public readonly Dictionary<string, long> BarcodeToId = new Dictionary<string, long>();
            public readonly Dictionary<long, long> IdToCode = new Dictionary<long, long>();
            public readonly Dictionary<long, string> IdToName = new Dictionary<long, string>();
            public readonly Dictionary<string, long> GroupByName = new Dictionary<string, long>();
            public readonly Dictionary<string, int> Identities = new Dictionary<string, int>();
            public readonly Dictionary<string, int> AccTypes = new Dictionary<string, int>();
            public readonly Dictionary<string, int> Units = new Dictionary<string, int>();
            public readonly Dictionary<string, int> Factories = new Dictionary<string, int>();
            public readonly Dictionary<string, byte> ProductTypes = new Dictionary<string, byte>();
            public readonly Dictionary<string, int> Repositories = new Dictionary<string, int>();
        }
        #endregion

        #region پیش‌بررسی و تعیین وضعیت

        private static Reference LoadReference(ImportTarget target, IList<string> duplicateKeys)
        {
            Reference r = new Reference();
            // Runs all reads through Db.Read. The returned true only satisfies the delegate.
            Db.Read(db =>
            {
                if (target == ImportTarget.Customer)
                {
                    byte person = 1;
                    // Customers are read ordered by id, so ContainsKey and AddFirst keep the
                    // oldest record for each code, name and identity key. Records with AccMainCod
                    // other than 0 are left out.
                    foreach (var c in db.TblCustomers
                             .Where(c => c.Recycle == false && c.CustomerCod > 100 && c.AccMainCod == 0)
                             .Select(c => new { c.CustomerID, c.CustomerCod, c.CustomerName, c.CustomerTypeCode, c.CustomerMob, c.CustomerTel, c.CustomerNationalCod, c.CustomerPostalCod, c.CustomerAliasName, c.Email, c.AccountNumber, c.Codes })
                             .OrderBy(c => c.CustomerID))
                    {
                        if (!r.CodeToId.ContainsKey(c.CustomerCod)) r.CodeToId[c.CustomerCod] = c.CustomerID;
                        r.IdToCode[c.CustomerID] = c.CustomerCod;
                        r.IdToName[c.CustomerID] = c.CustomerName;
                        // Only CustomerTypeCode 1 records can be found by name or identity key.
                        // Every loaded record can still serve as a group parent.
                        if (c.CustomerTypeCode == person)
                        {
                            AddFirst(r.NameToId, c.CustomerName, c.CustomerID);
                            // Builds the identity key from the stored columns under the same
                            // DuplicateKey rules used for file rows, so the two sides compare
                            // equal.
                            string key = DuplicateKey(duplicateKeys, key2 =>
                            {
                                switch (key2)
                                {
                                    case KeyCode: return c.CustomerCod.ToString(CultureInfo.InvariantCulture);
                                    case KeyName: return c.CustomerName;
                                    case "alias": return c.CustomerAliasName;
                                    case "mob": return c.CustomerMob;
                                    case "tel": return c.CustomerTel;
                                    case "national": return c.CustomerNationalCod;
                                    case "economic": return c.Codes;
                                    case "postal": return c.CustomerPostalCod;
                                    case "email": return c.Email;
                                    case "account": return c.AccountNumber;
                                    default: return "";
                                }
                            });
                            if (key != null && !r.DuplicateToId.ContainsKey(key)) r.DuplicateToId[key] = c.CustomerID;
                        }
                        AddFirst(r.GroupByName, c.CustomerName, c.CustomerID);     // هر سرگروهِ موجود (شخص یا حساب) ممکن است والد شود
                    }
                    foreach (var i in db.tblIdentities.Select(i => new { i.IdentityID, i.IdentityName })) AddFirst(r.Identities, i.IdentityName, i.IdentityID);
                    foreach (var a in db.TblCustomerAccTypes.Select(a => new { a.CustomerAccTypeID, a.CustomerAccTypeName })) AddFirst(r.AccTypes, a.CustomerAccTypeName, a.CustomerAccTypeID);
                }
                else
                {
                    // Products are read once into memory, ordered by id, and reused for all the
                    // dictionaries below.
                    var all = db.TblProducts.Where(p => p.Recycle == 1)
                        .Select(p => new { p.ProductID, p.ProductCod, p.ProductName, p.ProductBarcod, p.IsGroup, p.ParentID }).OrderBy(p => p.ProductID).ToList();
                    foreach (var p in all)
                    {
                        // Only codes above 100 enter CodeToId. IdToCode and IdToName still cover
                        // every product, so a group with a smaller code can be named and used as a
                        // prefix.
                        if (p.ProductCod > 100 && !r.CodeToId.ContainsKey(p.ProductCod)) r.CodeToId[p.ProductCod] = p.ProductID;
                        r.IdToCode[p.ProductID] = p.ProductCod;
                        r.IdToName[p.ProductID] = p.ProductName;
                        AddFirst(r.NameToId, p.ProductName, p.ProductID);
                        if (!string.IsNullOrEmpty(p.ProductBarcod)) AddFirst(r.BarcodeToId, p.ProductBarcod, p.ProductID);
                    }
                    // Group candidates are the group records first, then root items (ParentID 0).
                    // Because AddFirst keeps the first value, a group wins over a root item of the
                    // same name.
                    foreach (var p in all.Where(p => p.IsGroup))
                        AddFirst(r.GroupByName, p.ProductName, p.ProductID);
                    foreach (var p in all.Where(p => p.ParentID == 0))
                        AddFirst(r.GroupByName, p.ProductName, p.ProductID);               // ریشه‌ها هم گروه حساب می‌شوند (مثل فرم کالا)
                    foreach (var u in db.TblUnits.Select(u => new { u.UnitID, u.UnitName })) AddFirst(r.Units, u.UnitName, u.UnitID);
                    foreach (var f in db.TblFactories.Select(f => new { f.FactoryID, f.FactoryName })) AddFirst(r.Factories, f.FactoryName, f.FactoryID);
                    foreach (var t in db.TblProductTypes.Select(t => new { t.ProductTypeID, t.ProductTypeName })) AddFirst(r.ProductTypes, t.ProductTypeName, t.ProductTypeID);
                    // A repository is found both by name and by its code written as invariant
                    // text, so a repository column may hold either.
                    foreach (var x in db.TblRepositories.Select(x => new { x.RepositoryID, x.RepositoryName, x.RepositoryCod }))
                    {
                        AddFirst(r.Repositories, x.RepositoryName, x.RepositoryID);
                        AddFirst(r.Repositories, x.RepositoryCod.ToString(CultureInfo.InvariantCulture), x.RepositoryID);
                    }
                }
                return true;
            });
            return r;
        }

        /// <summary>
        /// Exact normalized lookup. On a miss it returns default(T), which is 0 for the id types
        /// used here.
        /// </summary>
        private static T Find<T>(Dictionary<string, T> d, string name, out bool found)
        {
            T value;
            found = d.TryGetValue(Norm(name), out value);
            return value;
        }

        /// <summary>تطبیق با هر دو سو: نام ستون فایل در نام موجودیت می‌آید یا برعکس (مثلاً «نقره‌ای» ↔ «نقره‌ای خودرو»).</summary>
        private static T FindLoose<T>(Dictionary<string, T> d, string name, out bool found)
        {
            // An exact hit is taken first. Failing that, either name may be a prefix of the other,
            // as long as both are at least three normalized characters. For example, "pcs" matches
            // a stored "pcsbox". The first pair in dictionary order wins.
            T value = Find(d, name, out found);
            if (!found)
            {
                string n = Norm(name);
                if (n.Length >= 3)
                {
                    KeyValuePair<string, T> hit = d.FirstOrDefault(p => p.Key.Length >= 3 && (p.Key.StartsWith(n) || n.StartsWith(p.Key)));
                    if (hit.Key != null) { found = true; value = hit.Value; }
                }
            }
            return value;
        }

        /// <summary>هر سطر داده را به وضعیت تعیین‌شده می‌رساند (جدید، به‌روزرسانی، رد شده، خطا).</summary>
        public static List<ImportRow> Prepare(ImportOptions options, List<ImportField> fields,
            Dictionary<string, int> map, Dictionary<string, string> constants,
            List<string[]> dataRows, int firstExcelRow)
        {
            // The reference snapshot is loaded once for the whole file. Rows are checked against
            // it, and the dictionaries below catch conflicts between rows of the same file.
            Reference reference = LoadReference(options.Target, options.DuplicateKeys);
            List<ImportRow> rows = new List<ImportRow>();
            Dictionary<long, int> codesInFile = new Dictionary<long, int>();
            Dictionary<string, int> namesInFile = new Dictionary<string, int>();
            Dictionary<string, int> duplicatesInFile = new Dictionary<string, int>();
            Dictionary<string, int> barcodesInFile = new Dictionary<string, int>();
            bool customer = options.Target == ImportTarget.Customer;
            long inheritPrefix = 0;                // کدهای زیر سرگروه باید با کد سرگروه شروع شوند
            // InheritPrefix is the code of the chosen default parent. It stays 0 when no parent is
            // set or the id is not among the loaded records.
            if (options.ParentId > 0) reference.IdToCode.TryGetValue(options.ParentId, out inheritPrefix);
            for (int i = 0; i < dataRows.Count; i++)
            {
                string[] cells = dataRows[i];
                // Empty rows, including those cleared by the layout step, are skipped. Because i
                // still counts them, ExcelRow stays aligned with the sheet.
                if (cells.All(string.IsNullOrEmpty)) continue;
                ImportRow row = new ImportRow { ExcelRow = firstExcelRow + i, State = ImportRowState.New };
                foreach (ImportField f in fields)
                {
                    int col;
                    // Each field takes its mapped cell. An unmapped field, or an empty cell, falls
                    // back to the field's constant when one is given.
                    string value = map.TryGetValue(f.Key, out col) && col >= 0 && col < cells.Length ? cells[col] ?? "" : "";
                    string constant;
                    if (value.Length == 0 && constants != null && constants.TryGetValue(f.Key, out constant))
                        value = (constant ?? "").Trim();
                    row.Values[f.Key] = value;
                }
                // CheckRow converts the values in place and sets State, Code, group and
                // ExistingId. The checks within the file run only on its result.
                CheckRow(options, fields, reference, row);
                if (row.State != ImportRowState.Error)
                {
                    string name = Norm(row.Get(KeyName));
                    int prior;
                    string duplicateKey = customer ? DuplicateKey(options.DuplicateKeys, row.Get) : null;
                    // A code repeated within the file always fails the later row. The message
                    // cites the Excel row of the earlier one.
                    if (row.Code > 0 && codesInFile.TryGetValue(row.Code, out prior)) Fail(row, "کد در سطر " + prior + " فایل هم آمده است");
                    else if (customer)
                    {
                        // For customers, a repeated identity key fails a row that would update, or
                        // one that would be new when the duplicate action is not AddNew. With
                        // AddNew, two new rows may share the key.
                        if (duplicateKey != null && duplicatesInFile.TryGetValue(duplicateKey, out prior)
                            && (row.State == ImportRowState.Update || (row.State == ImportRowState.New && options.Duplicates != DuplicateAction.AddNew)))
                            Fail(row, "«" + DuplicateCaptions(options.DuplicateKeys) + "» در سطر " + prior + " فایل هم آمده است");
                    }
                    else
                    {
                        // For products, a repeated name always fails a new row, whatever the
                        // duplicate action, and also fails an update. A repeated barcode fails
                        // when the name does not clash.
                        if (namesInFile.TryGetValue(name, out prior) && (row.State == ImportRowState.Update
                            || (row.State == ImportRowState.New && (options.Duplicates != DuplicateAction.AddNew || options.Target == ImportTarget.Product))))
                            Fail(row, "نام در سطر " + prior + " فایل هم آمده است");
                        else if (options.Target == ImportTarget.Product && row.Get("barcode").Length > 0
                            && barcodesInFile.TryGetValue(Norm(row.Get("barcode")), out prior))
                            Fail(row, "بارکد در سطر " + prior + " فایل هم آمده است");
                    }
                }
                // Skipped rows are registered too, so a later row repeating their code or name is
                // still reported. Rows that failed are not registered.
                if (row.State != ImportRowState.Error)
                {
                    if (row.Code > 0) codesInFile[row.Code] = row.ExcelRow;
                    namesInFile[Norm(row.Get(KeyName))] = row.ExcelRow;
                    string duplicateKey = customer ? DuplicateKey(options.DuplicateKeys, row.Get) : null;
                    if (duplicateKey != null) duplicatesInFile[duplicateKey] = row.ExcelRow;
                    if (row.Get("barcode").Length > 0) barcodesInFile[Norm(row.Get("barcode"))] = row.ExcelRow;
                }
                // A new row with an explicit code and no group of its own must extend the default
                // parent's code as text. With parent code 12, code 1205 passes and 2105 fails.
                // Reserved codes are exempt.
                if (row.State == ImportRowState.New && !row.ReservedOk && row.Code > 0 && row.GroupName.Length == 0
                    && row.GroupId == 0 && inheritPrefix > 0 && !row.Code.ToString(CultureInfo.InvariantCulture).StartsWith(inheritPrefix.ToString(CultureInfo.InvariantCulture)))
                    Fail(row, "کد زیرمجموعه باید با کد سرگروه (" + inheritPrefix + ") شروع شود");
                rows.Add(row);
            }
            return rows;
        }

        private static void Fail(ImportRow row, string message)
        {
            // Any failure turns the whole row into an error. Messages accumulate, so a row can
            // list several reasons.
            row.State = ImportRowState.Error;
            row.Messages.Add(message);
        }
        #endregion

        #region بررسی تک سطر

        /// <summary>عنوان گروه رزرو بر اساس پیشوند کد.</summary>
        private static string ReservedTitle(int prefix)
        {
            // Titles for the four reserved prefixes. Any other prefix gives "".
            switch (prefix)
            {
                case 999: return "تخفیف";
                case 998: return "خدمات تعدادی - ریالی";
                case 997: return "خدمات ریالی";
                case 996: return "مالیات";
                default: return "";
            }
        }

        /// <summary>
        /// کد رزرو ↔ نوع کالای متناظر با هم: در فایل هر کالا فقط کد می‌آید و نوع جدا از پیشوند خوانده می‌شود،
        /// پس تطابق داده یک‌به‌یک باید تأمین شود؛ با ناسازگاری، سطر مردود می‌شود تا نوع کالا نادرست ثبت نشود.
        /// </summary>
        private static void CheckReservedCode(ImportRow row, Reference reference, ImportOptions options)
        {
            // The reserved fields are reset on every check so that values from an earlier pass
            // don't linger.
            row.ReservedPrefix = 0; row.ReservedOk = false; row.ReservedText = "";
            if (row.Code <= 0 || !frmProduct.IsSpecialCode(row.Code)) return;
            // The prefix is the code divided by 10000. For example, 9980005 / 10000 = 998, which
            // selects the expected product type and title.
            int pre = (int)(row.Code / 10000);
            byte existing = frmProduct.ProductTypeOfPrefix(pre);
            string title = ReservedTitle(pre);
            row.ReservedPrefix = pre;
            string typeRaw = row.Get("producttype");
            bool typeFound = false;
            // The row's type comes from its product-type column through loose matching. An
            // unmatched name becomes 0, so it can't match. An empty column takes the import's
            // default type.
            byte rowType = typeRaw.Length > 0 ? FindLoose(reference.ProductTypes, typeRaw, out typeFound) : options.ProductTypeId;
            if (typeRaw.Length > 0 && !typeFound) rowType = 0;
            long existingId;
            string describe = reference.CodeToId.TryGetValue(row.Code, out existingId) && reference.IdToName.ContainsKey(existingId)
                ? "«" + reference.IdToName[existingId] + "»" : "";
            string about = describe.Length > 0 ? "با کالای " + describe + " در برنامه یکی است" : "با کدهای رزرو برنامه یکی است";
            // A match marks the row ReservedOk. The message is added as information, the row stays
            // valid, and ProductImporter later creates it as a group.
            if (rowType == existing)
            {
                row.ReservedOk = true;
                row.ReservedText = "کد " + row.Code + " " + about + "؛ نوع کالا «" + title + "» است و زیر سرفصل " + title + " ثبت می‌شود";
                row.Messages.Add(row.ReservedText);
                return;
            }
            row.ReservedText = "کد " + row.Code + " " + about + " و برای «" + title + "» رزرو است؛ نوع کالای این سطر "
                + (typeRaw.Length > 0 ? "(«" + typeRaw + "») " : "(مشخص نشده) ") + "با آن یکی نیست؛ کد را در فایل عوض کنید";
            // A type mismatch fails the row, because a reserved code would otherwise be stored
            // with the wrong product type.
            Fail(row, row.ReservedText);
        }

        private static void CheckRow(ImportOptions options, List<ImportField> fields, Reference reference, ImportRow row)
        {
            bool customer = options.Target == ImportTarget.Customer;
            // Phase one: each non-empty value is converted according to its kind and written back
            // into Values. Every later step reads the converted text.
            foreach (ImportField f in fields)
            {
                string text = row.Get(f.Key);
                if (text.Length == 0) continue;
                switch (f.Kind)
                {
                    case ImportFieldKind.Text:
                    case ImportFieldKind.Lookup:
                        // ی/ک: متن‌های موجودیت برنامه عربی نیستند؛ تلفن و کد ملی فقط ارقام را نرمال می‌کنند
                        text = f.Key == "tel" || f.Key == "national" ? clsProductCustomization.NormalizeDigits(text).Trim() : Persian(text);
                        break;
                    case ImportFieldKind.Phone:
                        text = Digits(f, text);
                        break;
                    case ImportFieldKind.Code:
                        text = clsProductCustomization.NormalizeDigits(text).Replace(" ", "");
                        long code;
                        // NumberStyles.None allows no sign, separators or decimals. A code below
                        // 101 fails, so "100" fails and "101" passes, in line with the reference
                        // ignoring codes of 100 or less.
                        if (!long.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out code) || code < 101)
                            Fail(row, "کد «" + text + "» معتبر نیست (عدد و حداقل ۱۰۱)");
                        else row.Code = code;
                        break;
                    case ImportFieldKind.Number:
                        decimal number;
                        // An unparsable number is blanked with a warning rather than failing the
                        // row. Num later reads the blank as 0.
                        if (!TryNumber(text, out number))
                        {
                            row.Messages.Add("«" + f.Caption + "» عدد نیست و صفر در نظر گرفته شد");
                            text = "";
                        }
                        else
                        {
                            // Without decimal support, amounts are rounded half away from zero, so
                            // 12.5 becomes 13. Quantities, unit ratios and the percentage keep
                            // their fractions. The value is stored in invariant form for TryNumber
                            // later.
                            if (!clsOption.UseDecimals && f.Key != "openqty" && f.Key != "unit2count" && f.Key != "unit3count" && f.Key != "discountpercent")
                                number = Math.Round(number, 0, MidpointRounding.AwayFromZero);
                            text = number.ToString(CultureInfo.InvariantCulture);
                        }
                        break;
                    case ImportFieldKind.Date:
                        // The date is only validated here, and the original text is kept.
                        // CustomerImporter.PickDate parses it again when saving.
                        if (TryDate(text) == null)
                        {
                            row.Messages.Add("تاریخ «" + f.Caption + "» معتبر نیست و ثبت نشد");
                            text = "";
                        }
                        break;
                    case ImportFieldKind.Custom:
                        ProductCustomField cf = f.CustomField;
                        decimal cn;
                        // A numeric custom field accepts either parser's format. A value that
                        // passes is converted to its stored form by ToStored after yeh/kaf
                        // folding.
                        if (cf.IsNumeric && !clsProductCustomization.TryNumber(text, out cn) && !TryNumber(text, out cn))
                        {
                            row.Messages.Add("«" + cf.Caption + "» عدد نیست و ثبت نشد");
                            text = "";
                        }
                        else if (cf.FieldType == ProductFieldType.Date && clsProductCustomization.NormalizeDate(text) == null)
                        {
                            row.Messages.Add("تاریخ «" + cf.Caption + "» معتبر نیست و ثبت نشد");
                            text = "";
                        }
                        else text = clsProductCustomization.ToStored(cf, Persian(text));
                        break;
                }
                // Truncation happens after conversion, so the limit applies to the stored text. A
                // MaxLength of 0 means no limit.
                if (f.MaxLength > 0 && text.Length > f.MaxLength)
                {
                    text = text.Substring(0, f.MaxLength);
                    row.Messages.Add("«" + f.Caption + "» بیش از " + f.MaxLength + " نویسه بود و کوتاه شد");
                }
                row.Values[f.Key] = text;
            }
            foreach (ImportField f in fields.Where(f => f.Required))
                if (row.Get(f.Key).Length == 0) Fail(row, "«" + f.Caption + "» خالی است");
            // Required and conversion failures stop the row here, before any group or duplicate
            // logic runs.
            if (row.State == ImportRowState.Error) return;
            if (!customer)
            {
                // The reserved check must come first because ReservedOk blanks the row's group
                // name and sets its group text in the next step.
                CheckReservedCode(row, reference, options);     // کدهای رزرو: پیش از گروه (گروه و نوع از همانجا تعیین می‌شود)
                if (row.State == ImportRowState.Error) return;
            }

            // گروه (کالا) / سرگروه (شخص)
            row.GroupName = row.ReservedOk ? "" : row.Get(KeyGroup);
            row.GroupId = 0;
            row.GroupText = row.ReservedOk ? ReservedTitle(row.ReservedPrefix) : "پیش‌فرض";
            // When the file gives a group, an explicit choice in GroupMap, keyed by normalized
            // name, takes priority over automatic matching.
            if (row.GroupName.Length > 0)
            {
                long mapped;
                // -1, or no entry, means match automatically. 0 drops the group, so the row falls
                // back to the default parent. Any other id must still be among the loaded records.
                if (options.GroupMap.TryGetValue(Norm(row.GroupName), out mapped) && mapped != -1)
                {
                    if (mapped == 0) row.GroupName = "";
                    else if (!reference.IdToName.ContainsKey(mapped)) Fail(row, "گروه انتخاب‌شده برای «" + row.GroupName + "» دیگر وجود ندارد");
                    else row.GroupId = mapped;
                }
                else
                {
                    bool found;
                    // Automatic matching is exact after normalization. A missing group fails the
                    // row unless groups may be created, in which case the importer creates it once
                    // for all rows that share the name.
                    long gid = Find(reference.GroupByName, row.GroupName, out found);
                    if (found) row.GroupId = gid;
                    else if (!options.CreateMissingGroups) Fail(row, "گروه «" + row.GroupName + "» تعریف نشده است");
                    else
                    {
                        row.GroupText = row.GroupName + " (تازه)";
                        row.Messages.Add("گروه «" + row.GroupName + "» ساخته می‌شود");
                    }
                }
            }
            // Group ids reaching this point are known, from the map check or GroupByName, so
            // IdToName has them.
            if (row.GroupId > 0)
            {
                row.GroupText = reference.IdToName[row.GroupId];
                long prefix;
                // An explicit code must extend its group's code as text. With group code 12, row
                // code 1305 fails. Generated codes come from NextCode under the group and are not
                // checked here.
                if (row.Code > 0 && reference.IdToCode.TryGetValue(row.GroupId, out prefix) && prefix > 0
                    && !row.Code.ToString(CultureInfo.InvariantCulture).StartsWith(prefix.ToString(CultureInfo.InvariantCulture)))
                    Fail(row, "کد زیرمجموعه «" + row.GroupText + "» باید با " + prefix + " شروع شود");
            }

            // موجودیت‌های پیرو: تعریف‌نشده → پیام (تعریف می‌شود یا پیش‌فرض ثبت می‌شود)
            if (customer)
            {
                LookupMessage(row, "identity", reference.Identities, true, options.CreateMissingLookups ? "هویت «{0}» تعریف می‌شود" : "هویت «{0}» تعریف نشده؛ هویت پیش‌فرض ثبت می‌شود");
                LookupMessage(row, "acctype", reference.AccTypes, true, "نوع حساب «{0}» تعریف نشده؛ نوع پیش‌فرض ثبت می‌شود");
                if (row.Get("custtype").Length > 0 && CustomerTypeIndex(row.Get("custtype")) < 0)
                    row.Messages.Add("نوع شخص «" + row.Get("custtype") + "» شناخته نشد؛ نوع پیش‌فرض ثبت می‌شود");
                if (row.Get("nature").Length > 0 && NatureSign(row.Get("nature")) == 0)
                    row.Messages.Add("ماهیت «" + row.Get("nature") + "» شناخته نشد؛ علامت مبلغ ملاک است");
            }
            else
            {
                // The first format is filled with the word for "unit" and a literal "{0}", leaving
                // a placeholder that LookupMessage fills with the unit's own value.
                string refText = options.CreateMissingLookups ? "{0} «{1}» تعریف می‌شود" : "{0} «{1}» تعریف نشده؛ پیش‌فرض ثبت می‌شود";
                foreach (string key in new[] { "unit1", "unit2", "unit3" }) LookupMessage(row, key, reference.Units, true, string.Format(refText, "واحد", "{0}"));
                // Factory and repository are matched exactly. Every other lookup matches loosely,
                // to agree with how the importers resolve them.
                LookupMessage(row, "factory", reference.Factories, false, options.CreateMissingLookups ? "شرکت «{0}» تعریف می‌شود" : "شرکت «{0}» تعریف نشده و ثبت نمی‌شود");
                LookupMessage(row, "producttype", reference.ProductTypes, true, "نوع کالای «{0}» تعریف نشده؛ نوع پیش‌فرض ثبت می‌شود");
                LookupMessage(row, "repository", reference.Repositories, false, "انبار «{0}» تعریف نشده؛ انبار پیش‌فرض ثبت می‌شود");
                decimal openQty, percent;
                // An empty cell parses as 0, so a missing quantity or percentage passes these
                // range checks.
                TryNumber(row.Get("openqty"), out openQty);
                if (openQty < 0) Fail(row, "موجودی اول دوره منفی است");
                TryNumber(row.Get("discountpercent"), out percent);
                if (percent < 0 || percent > 100) Fail(row, "درصد تخفیف باید بین ۰ تا ۱۰۰ باشد");
            }
            if (row.State == ImportRowState.Error) return;

            // تشخیص آیتم تعریف‌شده و تعیین وضعیت
            long existingId = 0;
            string duplicate = null;
            bool published = false;
            // An existing record is found in this order: by code; for products, by barcode; for
            // customers, by identity key; for products, by name. A code match also marks the row
            // published, which decides how AddNew treats it.
            if (row.Code > 0 && reference.CodeToId.TryGetValue(row.Code, out existingId))
            {
                duplicate = "کد " + row.Code + " قبلا تعریف شده"; published = true;
            }
            else if (!customer && row.Get("barcode").Length > 0 && reference.BarcodeToId.TryGetValue(Norm(row.Get("barcode")), out existingId))
            {
                long nameId;
                // A barcode already in use counts as the same product only if the name points to
                // the same id. Otherwise the row fails, and the message names the other product's
                // code.
                if (!reference.NameToId.TryGetValue(Norm(row.Get(KeyName)), out nameId) || nameId != existingId)
                {
                    Fail(row, "بارکد «" + row.Get("barcode") + "» قبلا برای کالای دیگری (کد "
                        + (reference.IdToCode.ContainsKey(existingId) ? reference.IdToCode[existingId] : 0) + ") تعریف شده");
                    return;
                }
                duplicate = "بارکد و نام قبلا تعریف شده";
            }
            else if (customer)
            {
                // The customer identity key is built from the converted row values with the same
                // rules used for stored records.
                string key = DuplicateKey(options.DuplicateKeys, row.Get);
                if (key != null && reference.DuplicateToId.TryGetValue(key, out existingId))
                    duplicate = "بر اساس «" + DuplicateCaptions(options.DuplicateKeys) + "» با شخص کد "
                        + (reference.IdToCode.ContainsKey(existingId) ? reference.IdToCode[existingId] : 0) + " یکی است";
            }
            else if (reference.NameToId.TryGetValue(Norm(row.Get(KeyName)), out existingId))
            {
                // Reached only for products, since customers stop at the identity-key branch. The
                // message includes the matching product's code.
                duplicate = "هم‌نام با " + (customer ? "شخص" : "کالای") + " کد " + (reference.IdToCode.ContainsKey(existingId) ? reference.IdToCode[existingId] : 0);
            }
            if (duplicate == null)
            {
                // A new product needs some group source: its own group, a reserved code, the
                // default parent, or a new default group name. Otherwise it fails.
                if (!customer && !row.ReservedOk && row.GroupName.Length == 0 && row.GroupId == 0
                    && options.ParentId <= 0 && string.IsNullOrEmpty(options.NewGroupName))
                    Fail(row, "گروه کالا مشخص نیست (ستون گروه خالی است و گروه پیش‌فرض انتخاب نشده)");
                return;                                 // تازه
            }
            // ExistingId is set before the action is chosen. Update keeps it. AddNew clears it for
            // customers being added as new records.
            row.ExistingId = existingId;
            switch (options.Duplicates)
            {
                case DuplicateAction.Update:
                    row.State = ImportRowState.Update; row.Messages.Insert(0, duplicate + "؛ مشخصات اصلاح می‌شود"); break;
                case DuplicateAction.AddNew:
                    // With AddNew, a product, or any record matched by code, is still skipped.
                    // Only a customer matched by identity key stays new and gets a fresh code.
                    if (published || !customer) { row.State = ImportRowState.Skip; row.Messages.Insert(0, duplicate + "؛ ثبت نمی‌شود"); return; }
                    row.ExistingId = 0; row.Messages.Insert(0, duplicate + "؛ با کد تازه ثبت می‌شود"); break;
                default: row.State = ImportRowState.Skip; row.Messages.Insert(0, duplicate + "؛ ثبت نمی‌شود"); break;
            }
        }

        /// <summary>
        /// Adds a message when a value is not found. The row's state is never changed, so missing
        /// lookups are warnings only.
        /// </summary>
        private static void LookupMessage<T>(ImportRow row, string key, Dictionary<string, T> d, bool loose, string format)
        {
            string value = row.Get(key);
            if (value.Length == 0) return;
            bool found;
            if (loose) FindLoose(d, value, out found); else Find(d, value, out found);
            if (!found) row.Messages.Add(string.Format(format, value));
        }

        /// <summary>
        /// 0 is real, 2 government-like, 1 legal, and -1 unknown, which the callers replace with a
        /// default. The order of the tests matters: text holding both the government word and the
        /// company word returns 2, because the government test runs first.
        /// </summary>
        private static int CustomerTypeIndex(string text)
        {
            string n = Norm(text);
            if (n == "0" || n.Contains("حقیقی") || n == "real") return 0;
            if (n == "2" || n.Contains("دولت") || n.Contains("وزار") || n.Contains("سازمان")) return 2;
            if (n == "1" || n.Contains("حقوقی") || n.Contains("شرکت")) return 1;
            return -1;
        }

        /// <summary>علامت مبلغ از ماهیت مانده: +1 بدهکار، -1 بستانکار، صفر نامشخص.</summary>
        private static int NatureSign(string text)
        {
            string n = Norm(text);
            if (n.StartsWith("بد") || n == "debit" || n == "dr" || n == "د") return 1;
            if (n.StartsWith("بس") || n.StartsWith("طلب") || n == "credit" || n == "cr" || n == "س") return -1;
            return 0;
        }

        /// <summary>
        /// Returns the parsed number. Empty or unparsable text gives 0.
        /// </summary>
        private static decimal Num(ImportRow row, string key)
        {
            decimal n;
            return TryNumber(row.Get(key), out n) ? n : 0;
        }

        /// <summary>مانده اول دوره با علامت واقعی: ستون‌های بدهکار/بستانکار یا ستون مبلغ + ماهیت.</summary>
        private static decimal OpeningBalance(ImportRow row)
        {
            // Separate debit/credit columns take priority when either is filled, and their
            // absolute values are netted. Debit 500 with credit 200 gives +300.
            if (row.Get("debit").Length > 0 || row.Get("credit").Length > 0)
                return Math.Abs(Num(row, "debit")) - Math.Abs(Num(row, "credit"));
            decimal amount = Num(row, "balance");
            int sign = NatureSign(row.Get("nature"));
            // A known nature forces the sign onto the absolute amount, so -700 with a debit nature
            // gives +700. Without one, the amount's own sign is kept.
            return sign != 0 ? sign * Math.Abs(amount) : amount;
        }
        #endregion

        #region ثبت

        /// <summary>
        /// موارد تازه و به‌روزرسانی را در «یک» تراکنش ثبت می‌کند؛ اگر ثبت ناموفق باشد null برمی‌گرداند.
        /// </summary>
        public static ImportResult Run(ImportOptions options, List<ImportField> fields, List<ImportRow> rows, Action<int, int> progress)
        {
            // Skipped and failed rows are counted up front. Only new and update rows are passed to
            // the importer.
            ImportResult result = new ImportResult { Skipped = rows.Count(r => r.State == ImportRowState.Skip), Errors = rows.Count(r => r.State == ImportRowState.Error) };
            List<ImportRow> work = rows.Where(r => r.State == ImportRowState.New || r.State == ImportRowState.Update).ToList();
            Dictionary<ImportRow, long> savedIds = new Dictionary<ImportRow, long>();
            // One importer instance serves the whole run, so its caches (next codes, created
            // groups, created lookups) are shared by every row.
            Importer importer = options.Target == ImportTarget.Product
                ? (Importer)new ProductImporter(options, result)
                : new CustomerImporter(options, result);
            // All rows are saved within the single Db.Save call. If it reports failure, Run
            // returns null and the counts are not filled in.
            bool saved = Db.Save(() =>
            {
                // The id map is cleared at the start of the body, so if the body is entered again
                // it starts from an empty map.
                savedIds.Clear();
                importer.Begin();
                for (int i = 0; i < work.Count; i++)
                {
                    // Save submits its own changes as it goes, so later rows can refer to the ids
                    // of records created for earlier ones, such as groups and lookups.
                    long id = importer.Save(work[i]);
                    savedIds[work[i]] = id;
                    work[i].SavedId = id;            // شناسهٔ رکورد ثبت‌شدهٔ این سطر
                    if (progress != null) progress(i + 1, work.Count);
                }
                // همه چیز بر پایه شماره‌های تازه ساخته شده، پیش از خاتمه، به بانک می‌رود
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            });
            // On failure, custom values are not attempted and ResetShared is not called.
            if (!saved) return null;
            result.Added = work.Count(r => r.State == ImportRowState.New);
            result.Updated = work.Count(r => r.State == ImportRowState.Update);
            // Custom-field values are written after the main transaction. A failure there is
            // logged and reported in CustomValuesError, but it does not undo the imported records.
            List<ImportField> custom = fields.Where(f => f.CustomField != null).ToList();
            if (custom.Count > 0)
            {
                try
                {
                    foreach (KeyValuePair<ImportRow, long> pair in savedIds)
                    {
                        Dictionary<int, string> values = new Dictionary<int, string>();
                        foreach (ImportField f in custom)
                        {
                            string text = pair.Key.Get(f.Key);
                            // A filled cell is always written. An empty cell writes the field's
                            // default only for new rows, so updating a record keeps its existing
                            // custom values.
                            if (text.Length > 0) values[f.CustomField.FieldID] = text;
                            else if (pair.Key.State == ImportRowState.New && !string.IsNullOrEmpty(f.CustomField.DefaultValue))
                                values[f.CustomField.FieldID] = f.CustomField.DefaultValue;
                        }
                        // Rows with nothing to write are skipped, so a record is not touched when
                        // all its custom cells are empty and no defaults apply.
                        if (values.Count == 0) continue;
                        if (options.Target == ImportTarget.Customer) clsCustomerCustomization.SaveValues(pair.Value, values);
                        else clsProductCustomization.SaveValues(pair.Value, values);
                    }
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "ورود از اکسل: فیلدهای سفارشی");
                    result.CustomValuesError = ex.Message;
                }
            }
            // Cleared after a successful run.
            Db.ResetShared();                        // حافظهٔ مشترک پاک می‌شود
            return result;
        }

        /// <summary>
        /// ثبت یک سطر (جدید/به‌روزرسانی) داخل تراکنشی که فراخواننده گشوده است؛ در پایان SubmitChanges
        /// فراخوانده می‌شود و شناسهٔ رکورد ثبت‌شده برمی‌گردد.
        /// </summary>
        internal static long SaveInTransaction(ImportOptions options, ImportRow row)
        {
            // A single-row variant for callers that already hold a transaction. Begin runs on
            // every call, so the reference, used codes and counters are reloaded each time.
            ImportResult result = new ImportResult();
            Importer importer = options.Target == ImportTarget.Product
                ? (Importer)new ProductImporter(options, result)
                : new CustomerImporter(options, result);
            importer.Begin();
            long id = importer.Save(row);
            row.SavedId = id;
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            return id;
        }

        /// <summary>
        /// پایهٔ ثبت مشترک دو نوع مورد: شناسه و کد تازه (شماره پیاپی در حافظه، نه هر بار از پایگاه)
        /// و گروه‌های ساخته‌شده در همین ثبت.
        /// </summary>
        private abstract class Importer
        {
            /// <summary>
            /// Options and Result are shared with the subclasses. Result collects the counts of
            /// created groups, lookups and opening documents.
            /// </summary>
            protected readonly ImportOptions Options;
            protected readonly ImportResult Result;
            /// <summary>
            /// UsedCodes is filled by Begin in each subclass and must be set before NextCode is
            /// called.
            /// </summary>
            protected HashSet<long> UsedCodes;
            /// <summary>
            /// The next free code for each parent, cached after the first database query, so later
            /// codes in the run are assigned from memory.
            /// </summary>
            private readonly Dictionary<long, long> nextCode = new Dictionary<long, long>();
            protected readonly Dictionary<string, long> CreatedGroups = new Dictionary<string, long>();

            protected Importer(ImportOptions options, ImportResult result) { Options = options; Result = result; }

            public abstract void Begin();
            public abstract long Save(ImportRow row);

            /// <summary>کد بعدی زیر گروه از پایگاه.</summary>
            protected abstract long MaxCode(long parentId);
            protected virtual long SkipReserved(long code) { return code; }

            protected BellaVanRepositorydbmlDataContext Db
            {
                get { return clsPublic.BellaVanRepositorydbmlDataContextInstance; }
            }

            protected long NextCode(long parentId)
            {
                long code;
                // The first request for a parent asks the database through MaxCode. Later requests
                // continue from the cached value. A result of 0 or less throws, which makes the
                // surrounding Db.Save fail.
                if (!nextCode.TryGetValue(parentId, out code))
                {
                    code = MaxCode(parentId);
                    if (code <= 0) throw new InvalidOperationException("کد تازه زیر این گروه ساخته نشد (حداکثر ۵ سطح قابل تعریف است).");
                }
                // Reserved ranges and codes already in use are stepped over. If MaxCode returns
                // 1205 and 1205 was taken by an explicit code in the file, 1206 is returned and
                // 1207 is cached.
                code = SkipReserved(code);
                while (UsedCodes.Contains(code)) code = SkipReserved(code + 1);
                UsedCodes.Add(code);
                nextCode[parentId] = code + 1;
                return code;
            }
        }

        private sealed class CustomerImporter : Importer
        {
            private Reference reference;
            private long nextAccId;
            private readonly Dictionary<long, long> nextAccCod = new Dictionary<long, long>();
            private int levelId = 1, turnId = 1;
            public CustomerImporter(ImportOptions options, ImportResult result) : base(options, result) { }

            public override void Begin()
            {
                // The caches are cleared so that running Begin again does not reuse groups or
                // account codes from an earlier attempt.
                CreatedGroups.Clear();
                nextAccCod.Clear();
                // The reference is reloaded here, rather than reusing the one from Prepare, so
                // that lookups see the same DataContext the inserts go through.
                reference = LoadReferenceOn(Db);            // مرجع از همان DataContext که ثبت روی آن انجام می‌شود
                // Codes of all non-recycled main records, at any value, so NextCode avoids every
                // code already in use, not only those above 100.
                UsedCodes = new HashSet<long>(Db.TblCustomers.Where(c => c.Recycle == false && c.AccMainCod == 0).Select(c => c.CustomerCod));
                // AccId hands out this value first and then increments it, so each new record and
                // sub-account within the run gets its own AccID.
                nextAccId = clsAcc.MaxAccID();
                // The first level and turn by id are used for new records. An empty table falls
                // back to 1.
                TblLevel level = Db.TblLevels.OrderBy(l => l.LevelID).FirstOrDefault();
                TblTurn turn = Db.TblTurns.OrderBy(t => t.TurnID).FirstOrDefault();
                levelId = level != null ? level.LevelID : 1;
                turnId = turn != null ? turn.TurnID : 1;
            }

            /// <summary>
            /// مرجع سرگروه‌ها، هویت‌ها و انواع حساب اشخاص از همان پایگاهی که ثبت روی آن است.
            /// </summary>
            private Reference LoadReferenceOn(BellaVanRepositorydbmlDataContext db)
            {
                Reference r = new Reference();
                // Only the data needed for saving is loaded here: group names, identities and
                // account types. The code, name and identity-key dictionaries stay empty.
                foreach (var c in db.TblCustomers.Where(c => c.Recycle == false && c.CustomerCod > 100 && c.AccMainCod == 0)
                         .Select(c => new { c.CustomerID, c.CustomerName }).OrderBy(c => c.CustomerID))
                    AddFirst(r.GroupByName, c.CustomerName, c.CustomerID);
                foreach (var i in db.tblIdentities.Select(i => new { i.IdentityID, i.IdentityName })) AddFirst(r.Identities, i.IdentityName, i.IdentityID);
                foreach (var a in db.TblCustomerAccTypes.Select(a => new { a.CustomerAccTypeID, a.CustomerAccTypeName })) AddFirst(r.AccTypes, a.CustomerAccTypeName, a.CustomerAccTypeID);
                return r;
            }

            protected override long MaxCode(long parentId) { return clsCustomer.MaxCustomerCod(parentId); }

            private long AccId() { return nextAccId++; }

            /// <summary>
            /// Account codes are counted per account parent. The first one comes from
            /// clsAcc.MaxAccCod, and each call after that adds one in memory.
            /// </summary>
            private long AccCod(long accParentId)
            {
                long code;
                if (!nextAccCod.TryGetValue(accParentId, out code)) code = clsAcc.MaxAccCod(accParentId);
                nextAccCod[accParentId] = code + 1;
                return code;
            }

            /// <summary>والد پیش‌فرض حساب بر اساس نوع حساب اشخاص.</summary>
            private static long AccParentFor(int accType)
            {
                // Maps a person's account type to a fixed account parent id. Types not listed get
                // 0.
                switch (accType)
                {
                    case 2: return 58;
                    case 3: return 59;
                    case 4: return 60;
                    case 5: return 1;
                    case 6: return 17;
                    case 7: return 1;
                    default: return 0;
                }
            }

            /// <summary>
            /// An empty identity cell uses the default. A loose name match uses the stored
            /// identity. An unknown name is created when allowed, or else falls back to the
            /// default.
            /// </summary>
            private int Identity(ImportRow row)
            {
                string text = row.Get("identity");
                if (text.Length == 0) return Options.IdentityId;
                bool found;
                int value = FindLoose(reference.Identities, text, out found);
                if (found) return value;
                if (!Options.CreateMissingLookups) return Options.IdentityId;
                // The name is cut to 50 characters and submitted at once to obtain its id. The
                // reference is updated, so later rows with the same name reuse it instead of
                // creating a duplicate.
                tblIdentity identity = new tblIdentity { IdentityName = text.Length > 50 ? text.Substring(0, 50) : text };
                Db.tblIdentities.InsertOnSubmit(identity);
                Db.SubmitChanges();
                reference.Identities[Norm(text)] = identity.IdentityID;
                Result.LookupsCreated++;
                return identity.IdentityID;
            }

            private int AccType(ImportRow row)
            {
                bool found;
                // FindLoose returns 0 on a miss, so an unknown or empty type falls back to the
                // default account type.
                int value = row.Get("acctype").Length > 0 ? FindLoose(reference.AccTypes, row.Get("acctype"), out found) : 0;
                return value > 0 ? value : Options.AccTypeId;
            }

            private long Parent(ImportRow row)
            {
                // Parent resolution order: the group id fixed by CheckRow, then the default parent
                // when no group is named, then a group created earlier in this run, then an
                // existing group, and finally a new group record.
                if (row.GroupId > 0) return row.GroupId;
                if (row.GroupName.Length == 0) return Options.ParentId;
                string key = Norm(row.GroupName);
                long id;
                if (CreatedGroups.TryGetValue(key, out id)) return id;
                bool found;
                id = Find(reference.GroupByName, row.GroupName, out found);
                if (found) return id;
                // A new group is a normal customer record under the default parent, with the next
                // free code there and the default type, identity and customer type. It is
                // submitted at once so its id can become the parent of the rows that follow.
                TblCustomer group = NewCustomer(Options.ParentId, NextCode(Options.ParentId), row.GroupName, Options.AccTypeId, Options.IdentityId, Options.CustomerType);
                Db.TblCustomers.InsertOnSubmit(group);
                Db.SubmitChanges();
                AddSubAccounts(group);
                CreatedGroups[key] = group.CustomerID;
                Result.GroupsCreated++;
                return group.CustomerID;
            }

            private TblCustomer NewCustomer(long parentId, long code, string name, int accType, int identity, int customerType)
            {
                // Each call takes a fresh AccID. CustomerTypeCode is 1, the same value
                // LoadReference uses to pick people for name and identity matching.
                return new TblCustomer
                {
                    AccID = AccId(), AccParentID = AccParentFor(accType), RelationID = 1, Recycle = false, Active = true,
                    CustomerCod = code, CustomerName = name, IdentityID = identity, CustomerAccType = accType,
                    CustomerParentID = parentId, CustomerTypeCode = 1, CustomerType = (byte)customerType,
                    LevelID = levelId, TurnID = turnId, StoreID = clsPublic.StoreId
                };
            }

            private void AddSubAccounts(TblCustomer person)
            {
                // Only account type 1 gets the two linked sub-accounts.
                if (person.CustomerAccType != 1) return;        // سرفصل‌های حساب فقط برای نوع حساب ۱
                var subs = new[] { new { Title = "حساب ها و اسناد دریافتنی تجاری", Parent = 12L, Main = 3L }, new { Title = "حساب ها و اسناد پرداختنی تجاری", Parent = 23L, Main = 1L } };
                foreach (var s in subs)
                {
                    string name = person.CustomerName + " - " + s.Title;
                    // Each sub-account is a child record with AccMainCod set. LoadReference and
                    // the group lists exclude such records, so sub-accounts never show up as
                    // people or groups. The name is cut to 150 characters.
                    Db.TblCustomers.InsertOnSubmit(new TblCustomer
                    {
                        AccMainCod = s.Main, AccID = AccId(), AccParentID = s.Parent, RelationID = 1, Recycle = false, Active = true,
                        CustomerCod = AccCod(s.Parent), CustomerName = name.Length > 150 ? name.Substring(0, 150) : name, IdentityID = 7,
                        CustomerAccType = person.CustomerAccType, CustomerParentID = person.CustomerID, CustomerJoinParentID = person.CustomerID,
                        CustomerTypeCode = 2, CustomerType = person.CustomerType, LevelID = person.LevelID, TurnID = person.TurnID,
                        StoreID = clsPublic.StoreId
                    });
                }
                Db.SubmitChanges();
            }

            /// <summary>ستون خالی مقدار فعلی را نگه می‌دارد (مثل فرم اشخاص در ویرایش)، مگر برای پاک‌کردن علامت خورده باشد.</summary>
            private static string Pick(ImportRow row, string key, string current)
            {
                // A key in row.Clear empties the stored value. A filled cell replaces it.
                // Otherwise the current value is kept.
                if (row.Clear.Contains(key)) return "";      // در ویرایش: ستون خالی یعنی حذف
                string text = row.Get(key);
                return text.Length > 0 ? text : current;     // خالی: موجود می‌ماند
            }

            private static DateTime? PickDate(ImportRow row, string key, DateTime? current)
            {
                if (row.Clear.Contains(key)) return null;
                string text = row.Get(key);
                // An empty cell keeps the current date. An unparsable one does too, although
                // CheckRow has already blanked invalid dates.
                if (text.Length <= 0) return current;
                DateTime? date = clsExcelImport.TryDate(text);
                return date ?? current;
            }

            /// <summary>عدد صحیح (اعتبار)؛ ستون خالی = مقدار قبلی.</summary>
            private static long PickLong(ImportRow row, string key, long current)
            {
                if (row.Clear.Contains(key)) return 0;
                if (row.Get(key).Length <= 0) return current;
                // The cast to long truncates any fraction, so 1500.9 becomes 1500. Without decimal
                // support, CheckRow has already rounded the value.
                return (long)Num(row, key);
            }

            /// <summary>
            /// Copies the optional columns through Pick, so a value is only changed when the file
            /// provides it or the field is marked to be cleared. Name, code and parent are not
            /// touched here.
            /// </summary>
            private void Fill(TblCustomer c, ImportRow row)
            {
                c.CustomerMob = Pick(row, "mob", c.CustomerMob);
                c.CustomerTel = Pick(row, "tel", c.CustomerTel);
                c.CustomerAddress = Pick(row, "address", c.CustomerAddress);
                c.CustomerNationalCod = Pick(row, "national", c.CustomerNationalCod);
                c.CustomerPostalCod = Pick(row, "postal", c.CustomerPostalCod);
                c.CustomerAliasName = Pick(row, "alias", c.CustomerAliasName);
                c.WebSite = Pick(row, "website", c.WebSite);
                c.Email = Pick(row, "email", c.Email);
                c.Codes = Pick(row, "economic", c.Codes);             // کد اقتصادی
                c.AccountNumber = Pick(row, "account", c.AccountNumber);
                c.Favorites = Pick(row, "favorites", c.Favorites);
                c.Description = Pick(row, "description", c.Description);
                // تاریخ نامعتبر مقدار قبلی را نگه می‌دارد
                c.BirthDay = PickDate(row, "birthday", c.BirthDay);
                c.DateOfMarried = PickDate(row, "married", c.DateOfMarried);
                // اعتبار با/بدون سند (مثل فرم اشخاص)
                c.CreditWithCheck = PickLong(row, "creditcheck", c.CreditWithCheck);
                c.CreditWithoutCheck = PickLong(row, "creditnocheck", c.CreditWithoutCheck);
                int type = CustomerTypeIndex(row.Get("custtype"));
                // Only a recognized customer type changes the stored one. Unknown text keeps the
                // current value.
                if (type >= 0) c.CustomerType = (byte)type;
            }

            public override long Save(ImportRow row)
            {
                if (row.State == ImportRowState.Update)
                {
                    // به‌روزرسانی فقط ستون‌های معین در فایل را عوض می‌کند (نام و سرگروه را هرگز)
                    TblCustomer ex = Db.TblCustomers.First(c => c.CustomerID == row.ExistingId);
                    // Refreshing reloads the stored values, so the "current" arguments passed to
                    // Pick are the database's values, not an older cached copy. First throws if
                    // the record no longer exists, which fails the whole save.
                    Db.Refresh(RefreshMode.OverwriteCurrentValues, ex);
                    Fill(ex, row);
                    // The identity is replaced only when the file gives one. An empty cell keeps
                    // the stored identity rather than falling back to the default.
                    if (row.Get("identity").Length > 0) ex.IdentityID = Identity(row);
                    Db.SubmitChanges();
                    return ex.CustomerID;
                }
                // Parent is resolved before the code, because a generated code is numbered under
                // that parent.
                long parentId = Parent(row);
                long code = row.Code > 0 ? row.Code : NextCode(parentId);
                // An explicit code is recorded as used, so later generated codes step around it.
                UsedCodes.Add(code);
                int type = CustomerTypeIndex(row.Get("custtype"));
                TblCustomer c = NewCustomer(parentId, code, row.Get(KeyName), AccType(row), Identity(row), type >= 0 ? type : Options.CustomerType);
                Fill(c, row);
                Db.TblCustomers.InsertOnSubmit(c);
                // Submitted here to obtain CustomerID, which AddSubAccounts and OpeningDocument
                // both need.
                Db.SubmitChanges();
                AddSubAccounts(c);
                decimal balance = OpeningBalance(row);
                if (balance != 0) { OpeningDocument(c.CustomerID, balance); Result.OpeningDocuments++; }
                return c.CustomerID;
            }

            /// <summary>سند حسابداری مانده اول دوره: دو ردیف متوازن بین شخص و حساب ۸۹.</summary>
            private void OpeningDocument(long customerId, decimal balance)
            {
                // The header is submitted first to get its AccountID. The two detail lines below
                // carry equal amounts, so the document balances.
                TblAccount account = new TblAccount
                {
                    StoreID = clsPublic.StoreId, AccountDate = DateTime.Now, AccountType = 12,
                    DocumentNumber = new clsAccount().MaxDocumentNumber(), CustomerID = 0,
                    Recycle = 1, UserID = clsPublic.shortUserID, AccountDateTimeRegister = DateTime.Now,
                    Description = "مانده اول دوره (ورود از اکسل)"
                };
                Db.TblAccounts.InsertOnSubmit(account);
                Db.SubmitChanges();
                decimal amount = Math.Abs(balance);
                const long capitalAccount = 89;
                // A positive balance debits the person and credits the account held in
                // capitalAccount. A negative one reverses this. A balance of -300 becomes a 300
                // credit on the person and a 300 debit on that account. PayReceiptID is 4 on the
                // debit line and 5 on the credit line.
                if (balance > 0)
                {
                    Db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail { CashID = 0, SalesManID = 1, AccountID = account.AccountID, BankId = 0,
                        Creditor = 0, CreditorID = capitalAccount, CustomerID = customerId, Debit = amount, DebitID = customerId,
                        PayReceiptID = 4, RowIndex = 1 });
                    Db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail { CashID = 0, SalesManID = 1, AccountID = account.AccountID, BankId = 0,
                        Creditor = amount, CreditorID = capitalAccount, CustomerID = customerId, Debit = 0, DebitID = customerId,
                        PayReceiptID = 5, RowIndex = 2 });
                }
                else
                {
                    Db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail { CashID = 0, SalesManID = 1, AccountID = account.AccountID, BankId = 0,
                        Creditor = amount, CreditorID = customerId, CustomerID = customerId, Debit = 0, DebitID = capitalAccount,
                        PayReceiptID = 5, RowIndex = 1 });
                    Db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail { CashID = 0, SalesManID = 1, AccountID = account.AccountID, BankId = 0,
                        Creditor = 0, CreditorID = customerId, CustomerID = customerId, Debit = amount, DebitID = capitalAccount,
                        PayReceiptID = 4, RowIndex = 2 });
                }
                Db.SubmitChanges();
            }
        }

        private sealed class ProductImporter : Importer
        {
            private Reference reference;
            /// <summary>
            /// The next product group number, taken from clsPublic.MaxProductGroupID and increased
            /// by one for each group or reserved-code record created.
            /// </summary>
            private int nextGroupId;
            private long defaultGroupId;
            private List<int> salesMen;
            /// <summary>
            /// The id of the first email setting, or null when there is none. Factory creation
            /// needs it, and without it Factory falls back.
            /// </summary>
            private int? emailId;
            public ProductImporter(ImportOptions options, ImportResult result) : base(options, result) { }

            public override void Begin()
            {
                // The reference is rebuilt from the write DataContext, and the run-level caches
                // are cleared.
                CreatedGroups.Clear();
                reference = new Reference();
                // همه کالاها (جز حذف‌شده‌ها) با ترتیب ثبت؛ کد در بین گروه و کالاها یکتا (مثل فرم اصلی)
                List<TblProduct> products = Db.TblProducts.Where(p => p.Recycle == 1).OrderBy(p => p.ProductID).ToList();
                // Groups are added before root items, so a group keeps its name when a root item
                // has the same normalized name.
                foreach (TblProduct p in products.Where(p => p.IsGroup)) AddFirst(reference.GroupByName, p.ProductName, p.ProductID);
                // ریشه‌ها هم گروه حساب می‌شوند — همان گزینه‌های پیش‌فرض
                foreach (TblProduct p in products.Where(p => p.ParentID == 0)) AddFirst(reference.GroupByName, p.ProductName, p.ProductID);
                foreach (TblUnit u in Db.TblUnits) AddFirst(reference.Units, u.UnitName, u.UnitID);
                foreach (TblFactory f in Db.TblFactories) AddFirst(reference.Factories, f.FactoryName, f.FactoryID);
                foreach (TblProductType t in Db.TblProductTypes) AddFirst(reference.ProductTypes, t.ProductTypeName, t.ProductTypeID);
                foreach (TblRepository r in Db.TblRepositories)
                {
                    AddFirst(reference.Repositories, r.RepositoryName, r.RepositoryID);
                    AddFirst(reference.Repositories, r.RepositoryCod.ToString(CultureInfo.InvariantCulture), r.RepositoryID);
                }
                // Every non-recycled product code, groups included, so generated codes stay unique
                // across groups and items.
                UsedCodes = new HashSet<long>(products.Select(p => p.ProductCod));
                nextGroupId = clsPublic.MaxProductGroupID();
                salesMen = Db.TblSalesMans.Where(s => s.SalesManID > 0).Select(s => s.SalesManID).ToList();
                emailId = Db.TblEmailSettings.OrderBy(e => e.EmailID).Select(e => (int?)e.EmailID).FirstOrDefault();
                defaultGroupId = Options.ParentId;
                // A new default group is created here, before any row is saved, so every row
                // without its own group shares it.
                if (defaultGroupId <= 0 && !string.IsNullOrEmpty(Options.NewGroupName)) defaultGroupId = Group(Options.NewGroupName);
            }

            protected override long MaxCode(long parentId)
            {
                return clsProduct.MaxProductCod(parentId);
            }

            /// <summary>کدهای رزرو برنامه هرگز تخصیص داده نمی‌شوند (۹۹۶۰۰۰۰ تا ۹۹۹۹۹۹۹).</summary>
            protected override long SkipReserved(long code)
            {
                // Reserved codes 9960000 to 9999999 jump straight to 10000000. NextCode then keeps
                // stepping while codes are taken, so 9959999 passes and the next request gets
                // 10000000.
                return code < 9960000 || code > 9999999 ? code : 10000000;
            }

            /// <summary>
            /// Reuses a group created in this run, then an existing group matched exactly.
            /// Otherwise it creates a root group (ParentID 0) coded through NextCode(0), with the
            /// default units and a new group number.
            /// </summary>
            private long Group(string name)
            {
                const int unit = 1;
                string key = Norm(name);
                long id;
                if (CreatedGroups.TryGetValue(key, out id)) return id;
                bool found;
                id = Find(reference.GroupByName, name, out found);
                if (found) return id;
                // گروه بر همان قرارداد کالاهای گروهی فرم کالا ساخته می‌شود (واحدها پیش‌فرض برای خود گروه)
                TblProduct group = new TblProduct
                {
                    ProductName = name, ProductSerial = "", ProductCod = NextCode(0), ParentID = 0,
                    GroupID = nextGroupId++, IsGroup = true, Recycle = 1, showInList = true,
                    ProductTypeID = Options.ProductTypeId,
                    UnitID1 = Options.UnitId, UnitID2 = Options.UnitId, UnitID3 = Options.UnitId,
                    Unit1Count = unit, Unit2Count = 0, Unit3Count = 0,
                    Image1 = "", BarcodModel = ""
                };
                Db.TblProducts.InsertOnSubmit(group);
                // Submitted at once so the new ProductID can serve as the parent of this row and
                // later ones.
                Db.SubmitChanges();
                CreatedGroups[key] = group.ProductID;
                Result.GroupsCreated++;
                return group.ProductID;
            }

            /// <summary>
            /// An empty cell returns the fallback. A loose match uses the stored unit. An unknown
            /// name is created when allowed, and the reference is updated so later rows reuse it.
            /// </summary>
            private int Unit(ImportRow row, string key, int fallback)
            {
                string name = row.Get(key);
                if (name.Length == 0) return fallback;
                bool found;
                int id = FindLoose(reference.Units, name, out found);
                if (found) return id;
                if (!Options.CreateMissingLookups) return fallback;
                TblUnit unit = new TblUnit { UnitName = name };
                Db.TblUnits.InsertOnSubmit(unit);
                Db.SubmitChanges();
                reference.Units[Norm(name)] = unit.UnitID;
                Result.LookupsCreated++;
                return unit.UnitID;
            }

            private int Factory(ImportRow row, int fallback)
            {
                string name = row.Get("factory");
                if (name.Length == 0) return fallback;
                bool found;
                int id = Find(reference.Factories, name, out found);
                if (found) return id;
                // Factory matching is exact. Creation needs both permission and an email setting
                // id, since a new factory is stored with that id. Otherwise the fallback is kept.
                if (!Options.CreateMissingLookups || emailId == null) return fallback;
                TblFactory factory = new TblFactory { FactoryName = name, SendEmailFromEmailID = emailId.Value };
                Db.TblFactories.InsertOnSubmit(factory);
                Db.SubmitChanges();
                reference.Factories[Norm(name)] = factory.FactoryID;
                Result.LookupsCreated++;
                return factory.FactoryID;
            }

            private byte ProductType(ImportRow row, byte fallback)
            {
                bool found;
                // FindLoose gives 0 on a miss, so an unknown or empty type keeps the fallback.
                byte id = row.Get("producttype").Length > 0 ? FindLoose(reference.ProductTypes, row.Get("producttype"), out found) : (byte)0;
                return id > 0 ? id : fallback;
            }

            private static decimal Pick(ImportRow row, string key, decimal current)
            {
                // Cleared gives 0, a filled cell gives its number, and an empty cell keeps the
                // current value.
                if (row.Clear.Contains(key)) return 0;
                return row.Get(key).Length > 0 ? Num(row, key) : current;
            }

            private void Fill(TblProduct p, ImportRow row)
            {
                // Serial and barcode change only when a value is given or the field is marked for
                // clearing. Clearing writes the empty cell text.
                if (row.Get("serial").Length > 0 || row.Clear.Contains("serial")) p.ProductSerial = row.Get("serial");
                if (row.Get("barcode").Length > 0 || row.Clear.Contains("barcode")) p.ProductBarcod = row.Get("barcode");
                p.SingleUnitPrice = Pick(row, "single", p.SingleUnitPrice);
                p.MajorUnitPrice = Pick(row, "major", p.MajorUnitPrice);
                p.CooperationUnitPrice = Pick(row, "cooperation", p.CooperationUnitPrice);
                p.AgencyUnitPrice = Pick(row, "agency", p.AgencyUnitPrice);
                p.ProductDiscountAmount = Pick(row, "discount", p.ProductDiscountAmount);
                p.ProductDiscountAmountPercent = Pick(row, "discountpercent", p.ProductDiscountAmountPercent);
                p.PointOfOrder = Pick(row, "pointoforder", p.PointOfOrder);
                p.Unit2Count = Pick(row, "unit2count", p.Unit2Count ?? 0);
                p.Unit3Count = Pick(row, "unit3count", p.Unit3Count ?? 0);
                // Unit 1 is set first because units 2 and 3 fall back to it when they have no
                // value. On a new product UnitID1 starts as null, so it falls back to the default
                // unit.
                p.UnitID1 = Unit(row, "unit1", p.UnitID1 ?? Options.UnitId);
                p.UnitID2 = Unit(row, "unit2", p.UnitID2 ?? p.UnitID1.Value);
                p.UnitID3 = Unit(row, "unit3", p.UnitID3 ?? p.UnitID1.Value);
                p.ProductTypeID = ProductType(row, p.ProductTypeID);
                // Clearing sets the factory to 0. Otherwise a found or created factory replaces
                // it, and an empty cell keeps the current one.
                p.FactoryID = row.Clear.Contains("factory") ? 0 : Factory(row, p.FactoryID);
            }

            public override long Save(ImportRow row)
            {
                const int unit = 1;                                // مثل گروه کالا در فرم کالا
                if (row.State == ImportRowState.Update)
                {
                    // سرگروه و کد هرگز تغییر نمی‌کند
                    TblProduct ex = Db.TblProducts.First(p => p.ProductID == row.ExistingId);
                    // Refreshing makes sure the fallbacks in Fill read the stored values.
                    Db.Refresh(RefreshMode.OverwriteCurrentValues, ex);
                    // The name changes only when the row asks for it and gives a non-empty name.
                    if (row.RenameOnUpdate && row.Get(KeyName).Length > 0) ex.ProductName = row.Get(KeyName);
                    Fill(ex, row);
                    Db.SubmitChanges();
                    return ex.ProductID;
                }
                bool asGroup = row.ReservedOk;                      // کد رزرو برنامه: به‌صورت گروه ساخته می‌شود
                // Group order: a reserved code becomes a root group (0); then the group id from
                // CheckRow; then a named group, found or created; then the default group.
                long groupId = asGroup ? 0 : row.GroupId > 0 ? row.GroupId : row.GroupName.Length > 0 ? Group(row.GroupName) : defaultGroupId;
                // The parent is read for its group number, which a new item takes over. First
                // throws if the parent id no longer exists, which fails the save.
                TblProduct parent = asGroup ? null : Db.TblProducts.First(p => p.ProductID == groupId);
                // An explicit code is kept. Otherwise the next free code under the group is
                // generated. Either way it is added to UsedCodes so later codes avoid it.
                long code = row.Code > 0 ? row.Code : NextCode(groupId);
                UsedCodes.Add(code);
                TblProduct p = new TblProduct
                {
                    ProductName = row.Get(KeyName), ProductSerial = "", ProductCod = code, ParentID = groupId,
                    GroupID = asGroup ? nextGroupId++ : parent.GroupID,     // قرارداد فرم کالا: گروه شمارهٔ گروه تازه، ریز شمارهٔ گروه والد
                    IsGroup = asGroup,
                    Recycle = 1, showInList = true, ProductTypeID = Options.ProductTypeId,
                    Unit1Count = unit, UnitID1 = null, ProductFactoryType = 0, Image1 = "", BarcodModel = "", FactoryID = 0
                };
                Fill(p, row);
                Db.TblProducts.InsertOnSubmit(p);
                // Submitted to obtain ProductID before the salesman shares and the opening invoice
                // refer to it.
                Db.SubmitChanges();
                // One share row per salesman loaded in Begin.
                foreach (int smId in salesMen)
                {
                    Db.TblSalesManShares.InsertOnSubmit(new TblSalesManShare { ProductID = p.ProductID, SalesManID = smId });
                }
                Db.SubmitChanges();
                decimal qty = Num(row, "openqty");
                // Stock is posted only for a positive quantity. A zero or empty quantity skips the
                // opening invoice.
                if (qty > 0) { OpeningStock(p, qty, Num(row, "openprice"), Repository(row)); Result.OpeningDocuments++; }
                return p.ProductID;
            }

            private int Repository(ImportRow row)
            {
                bool found;
                // Repository matching is exact, by name or by code text. A miss or an empty cell
                // uses the default repository.
                int id = row.Get("repository").Length > 0 ? Find(reference.Repositories, row.Get("repository"), out found) : 0;
                return id > 0 ? id : Options.RepositoryId;
            }

            /// <summary>فاکتور خرید موجودی اول دوره + سند حسابداری خودکار آن.</summary>
            private void OpeningStock(TblProduct product, decimal qty, decimal unitPrice, int repositoryId)
            {
                // Amount is quantity times unit price. For example, 24 × 1500000 = 36000000.
                // Without decimal support it is rounded half away from zero.
                decimal amount = qty * unitPrice;
                if (!clsOption.UseDecimals) amount = Math.Round(amount, 0, MidpointRounding.AwayFromZero);
                TblInvoice invoice = new TblInvoice
                {
                    StoreID = clsPublic.StoreId, CustomerID = 89, Description = "موجودی اول دوره",
                    DocumentNumber = clsPublic.MaxDocumentNumberInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.InvoicePurchase),
                    InstallerID = null, InvoiceDate = clsPublic.CurrentDateTime, InvoiceSystemDateTime = DateTime.Now,
                    InvoiceType = 1, IsPreInvoice = false, IsDelivery = 0, Recycle = 1, UserID = clsPublic.shortUserID, TotalAmount = amount
                };
                Db.TblInvoices.InsertOnSubmit(invoice);
                // The invoice is submitted to get its id for the detail line. The detail must
                // exist before the automatic accounting document is built from the invoice.
                Db.SubmitChanges();
                Db.TblInvoiceDetails.InsertOnSubmit(new TblInvoiceDetail
                {
                    InvoiceID = invoice.InvoiceID, ProductID = product.ProductID, Quantity = qty, Quantity2 = 0, Quantity3 = 0,
                    RepositoryID = repositoryId, SalesManID = 1, UnitPrice = unitPrice, TotalAmount = amount, TotalAmountTaxDiscount = amount
                });
                Db.SubmitChanges();
                new clsAccount().Invoice_AccountingDocumentAtumatic(invoice.InvoiceID, ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.InvoicePurchase, 0, ObvaVo.Windows.Enumaration.Document_Type.ImmediatePayment);
            }
        }
        #endregion

        #region قالب و فایل خطاها

        public static void WriteTemplate(string path, ImportTarget target)
        {
            // Uses the current field list, so active custom fields also get template columns.
            // Fields without a sample value get an empty cell.
            List<ImportField> fields = Fields(target);
            Dictionary<string, string> sample = target == ImportTarget.Customer
                ? new Dictionary<string, string>
                {
                    { KeyName, "علی محمدی" }, { KeyGroup, "مشتریان تهران" }, { "identity", "آقای" }, { "custtype", "حقیقی" },
                    { "mob", "09121234567" }, { "tel", "02188776655" }, { "address", "تهران، خیابان آزادی" }, { "national", "0012345678" },
                    { "balance", "2500000" }, { "nature", "بدهکار" }
                }
                : new Dictionary<string, string>
                {
                    { KeyName, "روغن موتور ۴ لیتری" }, { KeyGroup, "روغن" }, { "serial", "SN-4L" }, { "barcode", "6260000000012" },
                    { "unit1", "عدد" }, { "single", "1850000" }, { "major", "1750000" }, { "openqty", "24" }, { "openprice", "1500000" }
                };
            // The template has one header row of captions and one sample row. The sheet name
            // depends on the target.
            clsExcelReader.WriteXlsx(path, target == ImportTarget.Customer ? "اشخاص" : "کالا",
                fields.Select(f => f.Caption).ToList(),
                new IList<string>[] { fields.Select(f => sample.TryGetValue(f.Key, out string s) ? s : "").ToList() });
        }

        public static void WriteProblems(string path, IList<string> headers, List<string[]> dataRows,
            int firstExcelRow, List<ImportRow> rows)
        {
            List<string> allHeaders = new List<string> { "سطر اکسل", "وضعیت", "علت" };
            allHeaders.AddRange(headers);
            List<IList<string>> body = new List<IList<string>>();
            // Only failed and skipped rows are exported, each with its Excel row, state and
            // reasons ahead of the original cells.
            foreach (ImportRow row in rows.Where(r => r.State == ImportRowState.Error || r.State == ImportRowState.Skip))
            {
                List<string> line = new List<string> { row.ExcelRow.ToString(CultureInfo.InvariantCulture), row.StateText, row.MessageText };
                // The original cells are found by reversing Prepare's numbering (ExcelRow minus
                // firstExcelRow). This only lines up when the same dataRows list and starting row
                // are passed. A row outside the range gets just the three leading columns.
                int index = row.ExcelRow - firstExcelRow;
                if (index >= 0 && index < dataRows.Count) line.AddRange(dataRows[index]);
                body.Add(line);
            }
            clsExcelReader.WriteXlsx(path, "خطاها", allHeaders, body);
        }
        #endregion
    }
}
