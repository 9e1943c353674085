using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// جستجوی کلمه‌ای: متن جستجو به کلمه‌هایی که با فاصله می‌آیند شکسته می‌شود و همهٔ کلمه‌ها،
    /// بدون توجه به ترتیب، باید پیدا شوند. کلمه‌ها با هم And هستند و برای هر کلمه ردیف می‌تواند
    /// آن را در هر کدام از ستون‌ها داشته باشد (Or بین آن‌ها).
    /// </summary>
    public static class clsSearchWords
    {
        /// <summary>متن جستجو به کلمه‌ها (خالی، بدون کلمهٔ خالی).</summary>
        public static string[] Split(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new string[0];
            // A null separator splits on any whitespace, and RemoveEmptyEntries drops runs of
            // spaces: "  a   b " gives ["a", "b"].
            return text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>یکسان‌سازی برای مقایسه: فاصلهٔ غیرچاپی و کشیده حذف، ی/ک و رقم فارسی/عربی به همان شکل.</summary>
        public static string Fold(string s)
        {
            if (string.IsNullOrEmpty(s)) return "";
            char[] c = s.ToCharArray();
            int n = 0;
            for (int i = 0; i < c.Length; i++)
            {
                char ch = c[i];
                // Zero-width non-joiner and joiner, tatweel and the left-to-right and
                // right-to-left marks are dropped, so words typed with or without them compare
                // equal.
                if (ch == 0x200C || ch == 0x200D || ch == 0x0640 || ch == 0x200E || ch == 0x200F) continue;
                if (ch >= '۰' && ch <= '۹') ch = (char)('0' + (ch - '۰'));
                else if (ch >= '٠' && ch <= '٩') ch = (char)('0' + (ch - '٠'));
                else if (ch == 'ي' || ch == 'ى') ch = 'ی';
                else if (ch == 'ك') ch = 'ک';
                c[n++] = ch;
            }
            // Example: "ك۱۲" folds to "ک12". The result is also lower-cased, so matching ignores
            // Latin case.
            return new string(c, 0, n).ToLowerInvariant();
        }

        /// <summary>کلمه‌های متن همگی در متن وجود دارند (Contains، بی‌اعتنا به ترتیب).</summary>
        public static bool MatchesAll(string haystack, string text)
        {
            return MatchesAll(haystack, Split(text));
        }

        public static bool MatchesAll(string haystack, string[] words)
        {
            // No words means no restriction: every haystack matches, null included.
            if (words == null || words.Length == 0) return true;
            string h = Fold(haystack);
            // Both sides are folded and then compared ordinally. Each word only has to appear
            // somewhere, in any order, and matches may overlap.
            foreach (string word in words)
                if (h.IndexOf(Fold(word), StringComparison.Ordinal) < 0) return false;
            return true;
        }

        /// <summary>
        /// فیلتر گرید: هر کلمه باید در حداقل یکی از ستون‌ها باشد (Or)، و کلمه‌ها با هم And هستند
        /// (CompositeFilterDescriptor تو در تو). برای هر کلمه شکل‌های ی/ک و ارقام آن هم جستجو می‌شوند.
        /// </summary>
        public static CompositeFilterDescriptor BuildFilter(string text, params string[] columns)
        {
            string[] words = Split(text);
            if (words.Length == 0 || columns == null || columns.Length == 0) return null;
            CompositeFilterDescriptor root = new CompositeFilterDescriptor();
            root.LogicalOperator = FilterLogicalOperator.And;
            foreach (string word in words)
            {
                CompositeFilterDescriptor anyColumn = new CompositeFilterDescriptor();
                anyColumn.LogicalOperator = FilterLogicalOperator.Or;
                // Each word becomes one Or group over every column and variant, and the groups are
                // joined with And. A row must therefore contain every word in at least one column.
                foreach (string column in columns)
                    foreach (string variant in Variants(word))
                        anyColumn.FilterDescriptors.Add(new FilterDescriptor(column, FilterOperator.Contains, variant));
                root.FilterDescriptors.Add(anyColumn);
            }
            return root;
        }

        /// <summary>ستون‌های متنی موجود را انتخاب می‌کند و فیلتر کلمه‌ای را روی گرید می‌گذارد.</summary>
        public static void Apply(RadGridView grid, string text, params string[] columns)
        {
            // Earlier descriptors are removed first, so each call replaces the previous search
            // instead of adding to it.
            grid.FilterDescriptors.Clear();
            List<string> usable = new List<string>();
            foreach (string name in columns ?? new string[0])
            {
                GridViewDataColumn column = grid.Columns[name];
                // Unknown names, unbound columns and non-string columns are skipped. If none
                // remain, BuildFilter returns null and filtering is switched off.
                if (column != null && !string.IsNullOrEmpty(column.FieldName) && column.DataType == typeof(string))
                    usable.Add(column.Name);
            }
            CompositeFilterDescriptor filter = BuildFilter(text, usable.ToArray());
            if (filter == null)
            {
                grid.EnableFiltering = false;
                return;
            }
            grid.FilterDescriptors.LogicalOperator = FilterLogicalOperator.And;
            grid.FilterDescriptors.Add(filter);
            grid.EnableFiltering = true;
        }

        /// <summary>همان کلمه با ی/ک عربی و فارسی و ارقام لاتین، فارسی و عربی.</summary>
        private static IEnumerable<string> Variants(string word)
        {
            // The filter compares against raw grid values, so the word is offered in every
            // spelling the stored data might use. Example: "ي12" yields "ي12", "ی12", "ی۱۲",
            // "ي۱۲", "ی١٢" and "ي١٢"; the set removes duplicates.
            HashSet<string> variants = new HashSet<string> { word };
            string folded = Fold(word);
            foreach (string v in new[] { folded, MapDigits(folded, '۰'), MapDigits(folded, '٠') })
            {
                variants.Add(v);
                variants.Add(v.Replace('ی', 'ي').Replace('ک', 'ك'));
            }
            // A word made only of dropped characters folds to empty. Empty variants are removed so
            // that no empty Contains value ends up in a group.
            return variants.Where(v => v.Length > 0);
        }

        /// <summary>
        /// Shifts ASCII digits into the ten-digit block that starts at zero. With '۰', "a10"
        /// becomes "a۱۰".
        /// </summary>
        private static string MapDigits(string s, char zero)
        {
            char[] c = s.ToCharArray();
            for (int i = 0; i < c.Length; i++)
                if (c[i] >= '0' && c[i] <= '9') c[i] = (char)(zero + (c[i] - '0'));
            return new string(c);
        }
    }
}
