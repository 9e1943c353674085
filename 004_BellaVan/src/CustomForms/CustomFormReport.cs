using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BellaVan.CustomForms
{
    /// <summary>شرط فیلتر روی یک فیلد؛ ترتیب همان RecordFilter.OpTitles است</summary>
    public enum FilterOp { Equals, NotEquals, Contains, Greater, Less, Between, Empty, NotEmpty }

    /// <summary>یک شرط فیلتر فهرست رکوردها: فیلد + شرط + مقدار (و مقدار دوم برای «بین»)</summary>
    public class RecordFilter
    {
        public static readonly string[] OpTitles =
        {
            "برابر", "مخالف", "شامل", "بیشتر از", "کمتر از", "بین", "خالی", "پر"
        };

        public string Key = "";
        public FilterOp Op;
        public string Value = "";
        public string Value2 = "";

        /// <summary>«خالی» و «پر» مقدار نمی‌خواهند.</summary>
        public bool NeedsValue { get { return Op != FilterOp.Empty && Op != FilterOp.NotEmpty; } }
    }

    /// <summary>
    /// فیلتر و خلاصهٔ رکوردهای یک فرم سفارشی: شرط‌های مجاز هر نوع فیلد و سنجش رکورد با شرط‌ها.
    /// </summary>
    public static class CustomFormReport
    {
        /// <summary>شرط‌هایی که برای نوع فیلد معنی دارند؛ اولی پیش‌فرض ردیف تازه است.</summary>
        public static FilterOp[] OpsFor(CustomField field)
        {
            if (field == null) return new[] { FilterOp.Equals };
            switch (field.Kind)
            {
                case FieldType.Number:
                case FieldType.Money:
                case FieldType.Date:
                case FieldType.Time:
                case FieldType.AutoNumber:
                case FieldType.DocNumber:
                    return new[] { FilterOp.Equals, FilterOp.NotEquals, FilterOp.Greater, FilterOp.Less, FilterOp.Between, FilterOp.Empty, FilterOp.NotEmpty };
                case FieldType.Check:
                    return new[] { FilterOp.Equals };
                case FieldType.Choice:
                case FieldType.Radio:
                    return new[] { FilterOp.Equals, FilterOp.NotEquals, FilterOp.Empty, FilterOp.NotEmpty };
                case FieldType.MultiChoice:
                    return new[] { FilterOp.Contains, FilterOp.Empty, FilterOp.NotEmpty };
                case FieldType.Grid:
                case FieldType.Attachment:
                    return new[] { FilterOp.Empty, FilterOp.NotEmpty };
                default:
                    return new[] { FilterOp.Contains, FilterOp.Equals, FilterOp.NotEquals, FilterOp.Empty, FilterOp.NotEmpty };
            }
        }

        /// <summary>رکورد همهٔ شرط‌ها را دارد؟ شرطی که فیلدش در فرم نیست نادیده گرفته می‌شود.</summary>
        public static bool Matches(CustomFormDef def, CustomRecord rec, IEnumerable<RecordFilter> filters)
        {
            if (filters == null) return true;
            foreach (var f in filters)
            {
                var field = def.Field(f.Key);
                if (field == null) continue;
                if (!Matches(field, rec.Value(f.Key), f)) return false;
            }
            return true;
        }

        public static bool Matches(CustomField field, CustomValue v, RecordFilter f)
        {
            bool empty = v == null || v.IsEmpty && (v.Rows == null || v.Rows.Count == 0);
            if (f.Op == FilterOp.Empty) return empty;
            if (f.Op == FilterOp.NotEmpty) return !empty;
            FieldType kind = field.Kind;
            if (kind == FieldType.Check)
            {
                bool yes = v != null && v.Number.HasValue && v.Number.Value != 0;
                bool wanted = Fold(f.Value) != Fold("خیر") && Fold(f.Value) != "0";
                return f.Op == FilterOp.NotEquals ? yes != wanted : yes == wanted;
            }
            decimal? key = SortKey(field, v);
            decimal? a = ParseFor(kind, f.Value), b = ParseFor(kind, f.Value2);
            bool ordered = field.IsNumeric || field.IsNumbering || kind == FieldType.Date || kind == FieldType.Time;
            if (ordered && (a.HasValue || f.Op == FilterOp.Between))
            {
                switch (f.Op)
                {
                    case FilterOp.Equals: return key.HasValue && key.Value == a.Value;
                    case FilterOp.NotEquals: return !key.HasValue || key.Value != a.Value;
                    case FilterOp.Greater: return key.HasValue && key.Value > a.Value;
                    case FilterOp.Less: return key.HasValue && key.Value < a.Value;
                    case FilterOp.Between:
                        return key.HasValue && (!a.HasValue || key.Value >= a.Value) && (!b.HasValue || key.Value <= b.Value);
                }
            }
            string text = Fold(v == null ? "" : v.Text);
            string want = Fold(f.Value);
            switch (f.Op)
            {
                case FilterOp.Contains:
                    if (kind == FieldType.MultiChoice)
                        return text.Split(CustomValue.MultiSeparator).Any(x => x.Trim() == want);
                    return text.Contains(want);
                case FilterOp.NotEquals: return text != want;
                case FilterOp.Equals: return text == want;
                default: return false;
            }
        }

        /// <summary>کلید عددی مرتب‌سازی و مقایسه: عدد، تاریخ (yyyymmdd) یا ساعت (hhmm).</summary>
        public static decimal? SortKey(CustomField field, CustomValue v)
        {
            if (v == null) return null;
            switch (field.Kind)
            {
                case FieldType.Date: return v.Number ?? CustomValue.DateNumber(v.Text);
                case FieldType.Time: return v.Number ?? TimeNumber(v.Text);
                default: return v.Number ?? CustomValue.ParseNumber(v.Text);
            }
        }

        private static decimal? ParseFor(FieldType kind, string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            if (kind == FieldType.Date) return CustomValue.DateNumber(text);
            if (kind == FieldType.Time) return TimeNumber(text);
            return CustomValue.ParseNumber(text);
        }

        private static decimal? TimeNumber(string text)
        {
            var p = CustomValue.Ascii(text ?? "").Trim().Split(':');
            int h, m = 0;
            if (p.Length < 1 || !int.TryParse(p[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out h)) return null;
            if (p.Length > 1 && !int.TryParse(p[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out m)) return null;
            return h * 100 + m;
        }

        /// <summary>ارقام لاتین، ی و ک عربی به فارسی، بی‌فاصلهٔ اضافه و حروف کوچک.</summary>
        private static string Fold(string s)
        {
            return CustomValue.Ascii(s ?? "").Replace('ي', 'ی').Replace('ك', 'ک').Trim().ToLowerInvariant();
        }

        /// <summary>خلاصهٔ ستون‌های عددی رکوردها: نام فیلد و جمع.</summary>
        public static List<KeyValuePair<string, decimal>> Totals(CustomFormDef def, IEnumerable<CustomRecord> records)
        {
            var list = new List<KeyValuePair<string, decimal>>();
            var rows = records.ToList();
            foreach (var f in def.ValueFields.Where(x => x.IsNumeric))
                list.Add(new KeyValuePair<string, decimal>(f.Label, rows.Sum(r => { var v = r.Value(f.Key); return v != null && v.Number.HasValue ? v.Number.Value : 0m; })));
            return list;
        }
    }
}
