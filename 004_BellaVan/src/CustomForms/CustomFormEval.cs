using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BellaVan.CustomForms
{
    /// <summary>
    /// ارزیابیِ فرمول‌های فرمِ سفارشی: مقدارِ عددیِ فیلدها، تجمیعِ ستون‌های
    /// جدول، فرمولِ سرِ فرم و ردیف، و جای‌گذاریِ قالبِ متن.
    /// </summary>
    public static class CustomFormEval
    {
        /// <summary>مقدار یک کلید در گروهی از مقدارها؛ کلید تهی را هم البته مقدارِ تهی می‌شناسد.</summary>
        public static CustomValue Get(IDictionary<string, CustomValue> values, string key)
        {
            CustomValue v;
            // This never returns null. A missing key, a null key, a null dictionary or a null
            // entry all give a new empty value.
            return values != null && key != null && values.TryGetValue(key, out v) && v != null
                ? v : new CustomValue();
        }

        /// <summary>خود فیلد — با نام شرحی گزینه یا با کلید فنی.</summary>
        public static CustomField FieldOf(CustomFormDef def, string name)
        {
            // A label match on any field beats a key match on another. Fields without HasValue are
            // never found.
            return def.Fields.FirstOrDefault(x => x.HasValue && x.Label == name)
                ?? def.Fields.FirstOrDefault(x => x.HasValue && x.Key == name);
        }

        /// <summary>
        /// مقدارِ عددیِ هر فیلد. تاریخ به شمارهٔ روز، زمان به دقیقه،
        /// فهرست/گزینه به عددِ نوشته‌شده یا شمارهٔ گزینه، جدول به تعداد ردیف.
        /// </summary>
        public static decimal? NumberOf(CustomField f, CustomValue v)
        {
            if (v == null || v.IsEmpty) return null;
            switch (f.Kind)
            {
                case FieldType.Date:
                    return CustomFormFormula.DayNumber(v.Text);
                case FieldType.Time:
                    return CustomFormFormula.Minutes(v.Text);
                case FieldType.Choice:
                case FieldType.Radio:
                    // اگر متنِ گزینه خودش عدد باشد همان عدد، وگرنه شمارهٔ گزینه در فهرست
                    var n = CustomValue.ParseNumber(v.Text);
                    if (n != null) return n;
                    int i = f.Options.IndexOf(v.Text);
                    return i >= 0 ? (decimal?)(i + 1) : null;
                case FieldType.Text:
                case FieldType.Memo:
                    return CustomValue.ParseNumber(v.Text);
                case FieldType.Grid:
                    // A grid counts its rows. Only when Rows is null does it fall back to the
                    // stored number.
                    return v.Rows != null ? v.Rows.Count : v.Number;
            }
            return v.Number;
        }

        // -------- جدول --------
        /// <summary>
        /// نام‌گذاری ستون‌ها در فرمول — جفت «جدول.ستون»، با نام شرحی یا
        /// کلیدِ جدول.
        /// </summary>
        public static bool SplitColumn(CustomFormDef def, string name,
            out CustomField grid, out CustomColumn column)
        {
            grid = null; column = null;
            if (string.IsNullOrEmpty(name)) return false;
            foreach (var g in def.Grids)
            {
                foreach (string prefix in new[] { g.Label, g.Key })
                {
                    if (string.IsNullOrEmpty(prefix)) continue;
                    // The name must be longer than prefix + "." so the column part is non-empty.
                    // Matching is ordinal and case-sensitive. For each grid, its label is tried
                    // before its key, and the first grid that matches wins.
                    if (name.Length <= prefix.Length + 1 ||
                        !name.StartsWith(prefix + ".", StringComparison.Ordinal)) continue;
                    var c = g.Column(name.Substring(prefix.Length + 1).Trim());
                    if (c != null) { grid = g; column = c; return true; }
                }
            }
            return false;
        }

        public static List<Dictionary<string, CustomValue>> RowsOf(IDictionary<string, CustomValue> values, CustomField grid)
        {
            var rows = Get(values, grid.Key).Rows;
            // When the grid has no stored rows, the list returned is new and not held in values.
            return rows ?? new List<Dictionary<string, CustomValue>>();
        }

        /// <summary>تجمیعِ ستونی از جدول (count/avg/min/max، و در بقیهٔ حالت‌ها جمع).</summary>
        public static decimal? Aggregate(CustomColumn column,
            IEnumerable<Dictionary<string, CustomValue>> rows, string op)
        {
            var f = column.ToField();
            var nums = new List<decimal>();
            foreach (var r in rows)
            {
                // Cells that do not give a number are skipped. As a result, "count" counts numeric
                // cells, not rows.
                decimal? n = NumberOf(f, Get(r, column.Key));
                if (n != null) nums.Add(n.Value);
            }
            switch (op)
            {
                case "count": return nums.Count;
                case "avg": return nums.Count == 0 ? (decimal?)null : nums.Average();
                case "min": return nums.Count == 0 ? (decimal?)null : nums.Min();
                case "max": return nums.Count == 0 ? (decimal?)null : nums.Max();
                // Any unrecognised op is treated as a sum. Apart from count, an aggregate with no
                // numeric cells is null, not 0.
                default: return nums.Count == 0 ? (decimal?)null : nums.Sum();
            }
        }

        public static decimal? Aggregate(CustomColumn column,
            IEnumerable<Dictionary<string, CustomValue>> rows, ColumnTotal total)
        {
            switch (total)
            {
                case ColumnTotal.Sum: return Aggregate(column, rows, "sum");
                case ColumnTotal.Average: return Aggregate(column, rows, "avg");
                case ColumnTotal.Count: return Aggregate(column, rows, "count");
                case ColumnTotal.Min: return Aggregate(column, rows, "min");
                case ColumnTotal.Max: return Aggregate(column, rows, "max");
            }
            // A ColumnTotal value without a case gives null.
            return null;
        }

        // -------- فرمول سرِ فرم --------
        /// <summary>مقدارِ یک نام در سطحِ سرِ فرم؛ ستونِ جدول را به جمعِ ستون می‌برد.</summary>
        public static decimal? Resolve(CustomFormDef def, IDictionary<string, CustomValue> values, string name)
        {
            CustomField f = FieldOf(def, name);
            if (f != null) return NumberOf(f, Get(values, f.Key));
            CustomField g; CustomColumn c;
            if (SplitColumn(def, name, out g, out c))
                return Aggregate(c, RowsOf(values, g), "sum");
            return null;
        }

        /// <summary>تجمیع در سطحِ فرم؛ «rows» تعداد ردیف‌های یک جدول را می‌دهد.</summary>
        public static decimal? AggregateOf(CustomFormDef def, IDictionary<string, CustomValue> values,
            string op, string name)
        {
            if (op == "rows")
            {
                // تعداد ردیف‌های یک جدول
                CustomField g = FieldOf(def, name);
                // "rows" on a name that is not a grid falls back to that field's plain value.
                if (g == null || !g.IsGrid) return Resolve(def, values, name);
                return RowsOf(values, g).Count;
            }
            CustomField gg; CustomColumn c;
            if (SplitColumn(def, name, out gg, out c))
                return Aggregate(c, RowsOf(values, gg), op);
            return Resolve(def, values, name);
        }

        /// <summary>متن یک فیلدِ سرِ فرم در فرمول‌های شرطی.</summary>
        public static string TextOf(CustomFormDef def, IDictionary<string, CustomValue> values, string name)
        {
            CustomField f = FieldOf(def, name);
            return f != null ? (Get(values, f.Key).Text ?? "") : "";
        }

        /// <summary>
        /// مقدارِ یک فرمولِ سرِ فرم.
        /// </summary>
        public static decimal? EvaluateForm(CustomFormDef def, IDictionary<string, CustomValue> values, string formula)
        {
            bool any = false;
            int referenced = 0;
            decimal? got = CustomFormFormula.Evaluate(formula,
                n => { referenced++; decimal? v = Resolve(def, values, n); if (v != null) any = true; return v; },
                n => TextOf(def, values, n),
                (op, n) => { referenced++; any = true; return AggregateOf(def, values, op, n); });
            // فرمولی که به مقدارها ارجاع دارد ولی هیچ‌کدام پُر نیستند، نتیجه ندارد
            if (!any && referenced > 0) return null;
            return got;
        }

        // -------- فرمول داخل ردیفِ جدول --------
        public static decimal? ResolveRow(CustomFormDef def, CustomField grid,
            IDictionary<string, CustomValue> row, IDictionary<string, CustomValue> values, string name)
        {
            CustomColumn c = grid.Column(name);
            // A column of the current row shadows any form field with the same name.
            if (c != null) return NumberOf(c.ToField(), Get(row, c.Key));
            return Resolve(def, values, name);
        }

        public static string TextOfRow(CustomFormDef def, CustomField grid,
            IDictionary<string, CustomValue> row, IDictionary<string, CustomValue> values, string name)
        {
            CustomColumn c = grid.Column(name);
            return c != null ? (Get(row, c.Key).Text ?? "") : TextOf(def, values, name);
        }

        /// <summary>
        /// فرمولِ یک ردیف. نام‌ها نخست به ستون‌های همان ردیف می‌روند و
        /// بعد به فیلدهای سرِ فرم.
        /// </summary>
        public static decimal? EvaluateRow(CustomFormDef def, CustomField grid,
            IDictionary<string, CustomValue> row, IDictionary<string, CustomValue> values, string formula)
        {
            bool any = false;
            int referenced = 0;
            decimal? got = CustomFormFormula.Evaluate(formula,
                n => { referenced++; decimal? v = ResolveRow(def, grid, row, values, n); if (v != null) any = true; return v; },
                n => TextOfRow(def, grid, row, values, n),
                (op, n) => { referenced++; any = true; return AggregateOf(def, values, op, n); });
            // فرمولی که به مقدارها ارجاع دارد ولی هیچ‌کدام پُر نیستند، نتیجه ندارد
            if (!any && referenced > 0) return null;
            return got;
        }

        /// <summary>
        /// فرمول‌های یک ردیف را چند بار پشتِ سرِ هم حساب می‌کند تا فرمولی
        /// که به فرمولِ دیگر وابسته است هم درست شود. ردیفِ تهی
        /// (همه‌چیز خالی) تهی می‌ماند.
        /// </summary>
        public static void ComputeRow(CustomFormDef def, CustomField grid,
            Dictionary<string, CustomValue> row, IDictionary<string, CustomValue> values)
        {
            var formulas = grid.Columns.Where(c => c.Type == FieldType.Formula).ToList();
            if (formulas.Count == 0) return;
            // ردیفی که هنوز در آن چیزی نوشته نشده، فرمولش هم مقدار نمی‌گیرد
            bool filled = grid.Columns.Any(c => c.Type != FieldType.Formula && !Get(row, c.Key).IsEmpty);
            // There is a fixed three passes. Within a pass, formulas run in column order and read
            // values already written to the row. A formula that depends on a formula column later
            // in the list gets a current value only on a following pass. Chains deeper than the
            // pass count may not settle.
            for (int pass = 0; pass < 3; pass++)
                foreach (var c in formulas)
                    row[c.Key] = filled
                        ? FormulaValue(c.ToField(), EvaluateRow(def, grid, row, values, c.Formula))
                        : new CustomValue();
        }

        /// <summary>
        /// همهٔ فرمول‌های سرِ فرم بعد از تغییر ردیف‌های جدول دوباره حساب
        /// می‌شوند، تا دو فرمولی که یکی به دیگری وصل است درست بماند.
        /// </summary>
        public static void ComputeAll(CustomFormDef def, Dictionary<string, CustomValue> values)
        {
            // Grid rows are computed before form formulas. A row formula that reads a form formula
            // sees the previous pass's value, so the second pass picks up the updated form
            // results.
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (var g in def.Grids)
                    foreach (var row in RowsOf(values, g))
                        ComputeRow(def, g, row, values);
                foreach (var f in def.Fields.Where(x => x.Type == FieldType.Formula))
                    values[f.Key] = FormulaValue(f, EvaluateForm(def, values, f.Formula));
            }
        }

        /// <summary>نتیجهٔ عددی را به قالبِ نوعِ نتیجهٔ فرمول (تاریخ، زمان، بله/خیر، مبلغ، عدد) درمی‌آورد.</summary>
        public static CustomValue FormulaValue(CustomField f, decimal? value)
        {
            if (value == null) return new CustomValue();
            decimal v = value.Value;
            switch (f.Result)
            {
                case FormulaResult.Date:
                {
                    string text = CustomValue.NormalizeDate(CustomFormFormula.DateText(v));
                    // If the date text does not normalise, the result is empty rather than a
                    // partial date.
                    return text != null
                        ? new CustomValue(text, CustomValue.DateNumber(text))
                        : new CustomValue();
                }
                case FormulaResult.Time:
                {
                    // Time results are stored as an hhmm-style number, not as minutes: 125 minutes
                    // gives 2*100 + 5 = 205. For negative input, C# / and % truncate toward zero,
                    // so -65 gives -100 + -5 = -105.
                    long m = (long)Math.Round(v);
                    return new CustomValue(CustomFormFormula.TimeText(v),
                        m / 60 * 100 + (decimal)(m % 60));
                }
                case FormulaResult.YesNo:
                    return new CustomValue(v != 0 ? "بله" : "خیر", v != 0 ? 1m : 0m);
                case FormulaResult.Money:
                    // Money keeps at most 2 decimals. A negative Decimals setting counts as 0.
                    // Midpoints round away from zero, so 2.345 gives 2.35.
                    v = Math.Round(v, Math.Max(0, Math.Min(2, f.Decimals)), MidpointRounding.AwayFromZero);
                    break;
                default:
                    // Other numbers keep 0 to 6 decimals, clamped the same way.
                    v = Math.Round(v, Math.Max(0, Math.Min(6, f.Decimals)), MidpointRounding.AwayFromZero);
                    break;
            }
            return new CustomValue(v.ToString(CultureInfo.InvariantCulture), v);
        }

        public static bool IsBlankRow(CustomField grid, IDictionary<string, CustomValue> row)
        {
            // ردیف تهی است اگر هیچ ستونِ داده‌ایِ بی‌پیش‌فرض (یا اگر چنین
            // ستونی نیست، هیچ ستونِ داده‌ای) مقدار نداشته باشد
            var datalike = grid.Columns.Where(c => c.Type != FieldType.Formula && c.Type != FieldType.Check).ToList();
            // Check columns are ignored. Columns with a default are ignored too, unless every data
            // column has one. A row holding only defaulted values therefore counts as blank.
            var required = datalike.Where(c => string.IsNullOrEmpty(c.Default)).ToList();
            return !(required.Count > 0 ? required : datalike)
                .Any(c => !Get(row, c.Key).IsEmpty);
        }

        // ================================================================
        // خواندن قالبِ شمارهٔ فرم
        // ================================================================
        /// <summary>
        /// مشخّصه‌ها را با مقدارِ همراهشان در قالب جای‌گذاری می‌کند.
        /// [نام] مقدارِ همان فیلد را می‌آورد و {نام} نوعِ دیگر مقدار
        /// (شماره، فرم، تاریخ، کاربر). در ردیفِ جدول، ستونِ همان ردیف
        /// تقدم دارد، و «[جدول.ستون]» جمعِ آن ستون است.
        /// </summary>
        public static string Template(CustomFormDef def, CustomRecord rec, string text,
            CustomField grid = null, IDictionary<string, CustomValue> row = null)
        {
            if (string.IsNullOrEmpty(text)) return "";
            var sb = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                char close = c == '{' ? '}' : (c == '[' ? ']' : '\0');
                // There is no nesting. The first matching closer ends the token, so "{a[b}" yields
                // the name "a[b". An opener without a closer is copied as a plain character.
                int e = close == '\0' ? -1 : text.IndexOf(close, i + 1);
                if (e < 0) { sb.Append(c); i++; continue; }
                string name = text.Substring(i + 1, e - i - 1).Trim();
                string token = close == ']' ? FieldText(def, rec, name, grid, row) : TokenText(def, rec, name);
                // A null result means an unknown name, and the whole token, brackets included, is
                // kept verbatim. An empty string removes the token.
                sb.Append(token ?? text.Substring(i, e - i + 1));
                i = e + 1;
            }
            // The final result is trimmed, so tokens that resolve to "" at either end leave no
            // surrounding spaces.
            return sb.ToString().Trim();
        }

        static string FieldText(CustomFormDef def, CustomRecord rec, string name, CustomField grid,
            IDictionary<string, CustomValue> row)
        {
            // ستونِ همین ردیف تقدم دارد و بعد فیلدِ سرِ فرم؛ «جدول.ستون» جمعِ ستون را می‌آورد.
            if (grid != null && row != null)
            {
                var c = grid.Column(name);
                if (c != null) return CustomFormPrint.Display(c.ToField(), Get(row, c.Key));
            }
            CustomField f = FieldOf(def, name);
            if (f != null) return CustomFormPrint.Display(f, rec.Value(f.Key));
            CustomField g; CustomColumn col;
            if (SplitColumn(def, name, out g, out col))
            {
                decimal? sum = Aggregate(col, RowsOf(rec.Values, g), "sum");
                // This returns "" rather than null when no cell is numeric, so a known column sum
                // never leaves its bracket text behind.
                return sum != null ? CustomValue.FormatNumber(sum.Value, col.Decimals) : "";
            }
            return null;
        }

        static string TokenText(CustomFormDef def, CustomRecord rec, string name)
        {
            switch (name)
            {
                case "شماره": return clsDigits.Convert(CustomFormDb.NumberText(def, rec));
                case "فرم": return def.Title;
                case "تاریخ": return clsDigits.Convert(rec.Date ?? "");
                case "کاربر":
                    // Any failure while looking up the user name gives an empty token instead of
                    // propagating.
                    try { return clsAccess.UserName(clsPublic.shortUserID) ?? ""; }
                    catch (Exception) { return ""; }
            }
            return null;
        }
    }
}
