using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// فیلدهای قابل استخراج از متن آزاد AI برای موجودیت فعال (کالا یا شخص)، بر پایهٔ همان
    /// تعریف فیلدهای ورود از Excel.
    /// </summary>
    internal static class clsAiFields
    {
        /// <summary>فیلدهای تعریف‌شدهٔ موجودیت، بدون فیلدهایی که جداگانه پر می‌شوند.</summary>
        private static List<ImportField> Schema(bool product)
        {
            // Any failure yields an empty schema, so PromptList is empty and Read returns nothing.
            try
            {
                return clsExcelImport.Fields(product ? ImportTarget.Product : ImportTarget.Person)
                    .Where(f => !Handled.Contains(f.Key))
                    .ToList();
            }
            catch (Exception) { return new List<ImportField>(); }
        }

        /// <summary>فهرست مختصر برچسب=کلید برای پرامپت AI — تنها برچسب است، هرگز مقدار واقعی.</summary>
        public static string PromptList(bool product)
        {
            // Semicolons in captions are replaced because they separate the entries.
            return string.Join("; ", Schema(product)
                .Select(f => f.Key + "=" + f.Caption.Replace(";", "،")));
        }

        /// <summary>
        /// خواندن JSON مقدارهای AI با شرط هر فیلد: عدد باید مثبت باشد و شماره فقط رقم و خط تیره
        /// نگه می‌دارد. فقط فیلدهای تعریف‌شده خوانده می‌شوند.
        /// </summary>
        public static Dictionary<string, string> Read(JObject fields, bool product)
        {
            var dict = new Dictionary<string, string>();
            if (fields == null) return dict;
            var schema = Schema(product);
            foreach (var prop in fields.Properties())
            {
                string val = (prop.Value == null || prop.Value.Type == JTokenType.Null)
                    ? "" : clsAiMatch.Latin(prop.Value.ToString()).Trim();
                if (val.Length == 0) continue;
                string key = (prop.Name ?? "").Trim();
                // An exact key match, ignoring case, wins; only then are the normalized caption
                // and aliases tried. Two properties resolving to one field leave the later value.
                var hit = schema.FirstOrDefault(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase))
                    ?? schema.FirstOrDefault(x => clsExcelImport.Norm(x.Caption) == clsExcelImport.Norm(key)
                        || x.Aliases.Any(a => clsExcelImport.Norm(a) == clsExcelImport.Norm(key)));
                if (hit == null) continue;
                string safe = val;
                if (hit.Kind == ImportFieldKind.Number)
                {
                    decimal d = clsAiMatch.NumberValue(val);
                    // Values of zero or below are dropped rather than stored.
                    if (d <= 0) continue;
                    // Stored in invariant form with up to four decimals, e.g. 12.50000 becomes
                    // "12.5", so Scale can parse it back with the same culture.
                    safe = d.ToString("0.####", CultureInfo.InvariantCulture);
                }
                else if (hit.Kind == ImportFieldKind.Phone)
                {
                    // For example, "(021) 555-12" keeps "021555-12".
                    safe = new string(val.Where(c => char.IsDigit(c) || c == '-').ToArray());
                    if (safe.Length == 0) continue;
                }
                dict[hit.Key] = safe;
            }
            return dict;
        }

        /// <summary>
        /// ستون‌های مبلغی یک آیتم را در عامل داده‌شده ضرب می‌کند.
        /// </summary>
        public static void Scale(Dictionary<string, string> fields, decimal factor)
        {
            if (fields == null || factor == 1) return;
            // Keys are copied to a list first, because assigning fields[k] while enumerating the
            // live Keys collection would throw InvalidOperationException.
            foreach (string k in fields.Keys.Where(x => Money.Contains(x)).ToList())
            {
                decimal v;
                // Values that do not parse are left unchanged; for example, 1500 with factor 10
                // becomes "15000".
                if (decimal.TryParse(fields[k], NumberStyles.Number, CultureInfo.InvariantCulture, out v))
                    fields[k] = (v * factor).ToString("0.####", CultureInfo.InvariantCulture);
            }
        }

        public static string Caption(bool product, string key)
        {
            var f = Schema(product).FirstOrDefault(x => x.Key == key);
            return f == null ? key : f.Caption;
        }

        /// <summary>
        /// فیلدهایی که جداگانه پر می‌شوند و اینجا با متن آزاد پر نمی‌شوند.
        /// </summary>
        private static readonly HashSet<string> Handled = new HashSet<string>
        {
            "code", "name", "group", "balance", "nature", "debit", "credit",
            "openqty", "openprice", "serial"
        };
        private static readonly HashSet<string> Money = new HashSet<string>
        {
            "creditcheck", "creditnocheck", "single", "major", "cooperation", "agency", "discount"
        };
    }
}
