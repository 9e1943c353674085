/*
 * Holds the data model for letter templates, form layouts and issued letters, and turns parts of
 * it to and from compact XML strings. A template is either free text or a form whose FormItem
 * positions and optional ListSpec table LayoutToXml writes as a "layout" element. ParseLayout,
 * ParseAuto and ParseGap read that element back. FieldsXml/ParseFields and ValuesXml/ParseValues
 * do the same for custom fields and per-letter values. Every reader returns empty or default
 * results on blank or malformed XML instead of throwing. The Clone methods give editors copies
 * whose lists can change without touching the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BellaVan.Letters
{
    /// <summary>آیتم‌هایی که کاربر در قالب ویرایش می‌بیند: فیلدهای خودش + فیلدهای دوره (تا نام یک متغیر را درست بنویسد).</summary>
    public sealed class LetterCustomField
    {
        public string Name = "";
        public LetterFieldType Type = LetterFieldType.Text;
        public string Default = "";
        /// <summary>در تولید انبوه، این مقدار برای هر نفر پرسیده می‌شود؛ خاموش: یک بار برای همه.</summary>
        public bool PerRecipient = true;
        /// <summary>
        /// Stored as the "ask" attribute; Normalize forces it to false for person fields.
        /// </summary>
        public bool AskOnPrint;

        /// <summary>کپی مستقل برای ویرایشگر (تا انصراف بی‌اثر بماند).</summary>
        public LetterCustomField Clone() { return (LetterCustomField)MemberwiseClone(); }

        public bool IsPerson { get { return Type == LetterFieldType.Person; } }

        /// <summary>نام‌های قابل جانشینی زیر این فیلد: خودش یا فرعیات شخص.</summary>
        public List<string> Names()
        {
            // A person field expands to the sub-field names from LetterFields.PersonSubFields; any
            // other field yields just its own name. Knows relies on this list.
            return IsPerson ? LetterFields.PersonSubFields(Name) : new List<string> { Name };
        }

        /// <summary>شخص گسترده است؛ پیش‌فرض و پرسشِ جانشینی قشنگ نیست.</summary>
        public void Normalize()
        {
            // ParseFields calls this after every read, so a stored person field with each="1" or
            // ask="1" comes back with both false.
            if (IsPerson) { PerRecipient = false; AskOnPrint = false; }
        }

        public string TypeName
        {
            get
            {
                // Any type not listed here, Text included, falls to the default label.
                switch (Type)
                {
                    case LetterFieldType.Number: return "عدد";
                    case LetterFieldType.Date: return "تاریخ";
                    case LetterFieldType.Money: return "مبلغ";
                    case LetterFieldType.Person: return "شخص";
                    default: return "متن";
                }
            }
        }
    }

    /// <summary>آیتم یک قالب فرم. فیلد خالی، نوشتارِ ثابت روی فرم است.</summary>
    public sealed class FormItem
    {
        /// <summary>
        /// When empty, Caption and the layout treat the item as the fixed Text instead of a field.
        /// </summary>
        public string Field = "";
        public string Text = "";
        public decimal X;
        public decimal Y;
        /// <summary>چند ردیف برای هر ردیف جدول/نفر.</summary>
        public int Rows = 1;
        /// <summary>فاصلهٔ عمودی سطرها بر حسب میلی‌متر.</summary>
        public decimal RowStep = 8M;
        /// <summary>
        /// These defaults (50, 7, Tahoma, 10, rows 1, step 8) are repeated as fallbacks in
        /// ParseLayout, so a changed default must change there too.
        /// </summary>
        public decimal W = 50;
        public decimal H = 7;
        public string Font = "Tahoma";
        public decimal Size = 10;
        public bool Bold;
        /// <summary>
        /// Written and read as a plain number in the "align" attribute.
        /// </summary>
        public byte Align;

        /// <summary>
        /// A memberwise copy is independent here because every member is a value type or a string.
        /// </summary>
        public FormItem Clone() { return (FormItem)MemberwiseClone(); }

        public string Caption
        {
            // A field item shows its LetterFields.Token; a fixed-text item shows its text inside
            // «».
            get { return !string.IsNullOrEmpty(Field) ? LetterFields.Token(Field) : "«" + Text + "»"; }
        }
    }

    /// <summary>جدول اشخاصِ در قالب فرم: سطرهای ثابت از «جدول اشخاص» صفحه‌بندی می‌شود.</summary>
    public sealed class ListSpec
    {
        /// <summary>
        /// These columns only apply to a new ListSpec; ParseLayout replaces them with the stored
        /// "col" elements, so a stored list without columns parses with an empty list.
        /// </summary>
        public List<string> Columns = new List<string> { "ردیف", "نام", "کد ملی" };
        /// <summary>
        /// ParseLayout uses 10 when "rows" is missing and clamps the value to at least 1.
        /// </summary>
        public int Rows = 10;
        /// <summary>پر کردن سطرهای خالی به مقدار «تعداد سطر».</summary>
        public bool PadEmpty;

        /// <summary>
        /// The Columns list is copied so that editing columns on the clone leaves this instance
        /// alone.
        /// </summary>
        public ListSpec Clone() { var c = (ListSpec)MemberwiseClone(); c.Columns = new List<string>(Columns); return c; }
    }

    /// <summary>یک فرازِ قالب.</summary>
    public sealed class LetterSnippet
    {
        public int Id;
        public string Name = "";
        public string Body = "";

        public override string ToString() { return Name; }
    }

    /// <summary>شخصی که نامه برایش صادر می‌شود (یک سند فرم به ازای هر نفر).</summary>
    public sealed class LetterMember
    {
        public int Row;
        public long CustomerId;
        public string Name = "";
        public string NationalCode = "";
        public string PersonalCode = "";
        public Dictionary<string, string> Values = new Dictionary<string, string>();
    }

    /// <summary>قالب نامه: الگو + طرح + پیوست + فیلدها. «حالت» مشخص می‌کند کجا چاپ می‌شود.</summary>
    public sealed class LetterTemplate
    {
        public int Id;
        public LetterKind Kind = LetterKind.Letter;
        public string Name = "";
        public string Subject = "";
        public string Body = "";
        public string Attachment = "";
        public List<LetterCustomField> Fields = new List<LetterCustomField>();
        public int TitleId;
        public int PaperId;
        public bool Active = true;
        public DateTime ModifiedAt;
        public TemplateMode Mode = TemplateMode.Text;
        public List<FormItem> Items = new List<FormItem>();
        public int Letters;
        /// <summary>
        /// Null means the template has no persons table; the layout XML then has no "list" element
        /// and text-mode IsGroup is false.
        /// </summary>
        public ListSpec List;
        /// <summary>فاصلهٔ عمودیِ تکرارِ صفحه در پیش‌نمایش و چاپ.</summary>
        public float ListGap;
        /// <summary>نوشتارِ ثابتِ طبلک.</summary>
        public bool? PaperText;

        public override string ToString() { return Name; }

        public bool UsesPeriod()
        {
            // کارخواست فقط در دورهٔ مشخص معنی دارد.
            if (Kind == LetterKind.Mission) return true;
            // Form mode looks only at item fields; text mode adds the names LetterFields.Used
            // finds in the plain-text body. Both also add the names used in Subject. Items with no
            // field contribute an empty name to the check.
            var names = (Mode == TemplateMode.Form ? Items.Select(i => i.Field) : LetterFields.Used(LetterFields.PlainText(Body)).Concat(Items.Select(i => i.Field)))
                .Concat(LetterFields.Used(Subject));
            // True as soon as one collected name is in LetterFields.PeriodFields.
            return names.Any(n => LetterFields.PeriodFields.Contains(n));
        }

        public bool Knows(string name)
        {
            // A person field matches any of its sub-field names, not its own bare name.
            if (Fields.Any(f => f.Names().Contains(name))) return true;
            // {تاریخ.سال} و صورت‌های مشابه، از هر فیلد تاریخ می‌آیند.
            return LetterFields.DatePartNamesFor(Fields.Where(f => f.Type == LetterFieldType.Date && !f.IsPerson).Select(f => f.Name)).Contains(name);
        }

        public LetterTemplate Clone()
        {
            // The memberwise copy shares only scalar values and strings; each mutable list is
            // replaced below.
            var c = (LetterTemplate)MemberwiseClone();
            c.Fields = Fields.Select(f => f.Clone()).ToList();
            c.Items = Items.Select(i => i.Clone()).ToList();
            c.List = List == null ? null : List.Clone();
            return c;
        }

        /// <summary>کل نامه نشان می‌دهد که باید به ازای هر «GroupSize» نفر یک سند چاپ شود؟</summary>
        public bool IsGroup
        {
            get
            {
                // A form is grouped when some item repeats for several rows. Text is grouped only
                // when a list exists and the body uses the "جدول اشخاص" token.
                return Mode == TemplateMode.Form
                    ? Items.Any(i => i.Rows > 1)
                    : List != null && LetterFields.Used(LetterFields.PlainText(Body)).Contains("جدول اشخاص");
            }
        }

        /// <summary>تعداد هر گروه: بزرگ‌ترین تعداد ردیف.</summary>
        public int GroupSize
        {
            get
            {
                // Form mode takes the largest item Rows (1 when there are no items); text mode
                // takes List.Rows. Example: items with rows 1, 4 and 3 give 4. The outer Max keeps
                // the result at least 1.
                return Math.Max(1, Mode == TemplateMode.Form ? Items.Select(i => i.Rows).DefaultIfEmpty(1).Max() : List == null ? 1 : List.Rows);
            }
        }

        /// <summary>چیدمان فرم به‌صورت XML، با همان تگ و صفتِ قالب طبلک.</summary>
        public string LayoutXml() { return LayoutToXml(Items, List, ListGap, ShowsPaperText); }

        /// <summary><see cref="PaperText"/>پیش‌فرض: در حالت متن طبق الگو آشکار می‌شود.</summary>
        public bool ShowsPaperText { get { return PaperText ?? Mode == TemplateMode.Text; } }

        /// <summary>
        /// A gap of 0 and a null paperText leave out the "gap" and "auto" attributes.
        /// </summary>
        public static string LayoutToXml(IEnumerable<FormItem> items, ListSpec list) { return LayoutToXml(items, list, 0f); }

        public static string LayoutToXml(IEnumerable<FormItem> items, ListSpec list, float gap) { return LayoutToXml(items, list, gap, null); }

        public static string LayoutToXml(IEnumerable<FormItem> items, ListSpec list, float gap, bool? paperText)
        {
            var x = new XElement("layout");
            // ParseAuto reads a missing "auto" back as null, so null round-trips.
            if (paperText.HasValue) x.Add(new XAttribute("auto", paperText.Value ? 1 : 0));
            // Invariant culture keeps a dot as separator whatever the locale; 12.5 writes "12.5"
            // and 3 writes "3".
            if (gap > 0) x.Add(new XAttribute("gap", gap.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)));
            foreach (var i in items)
                x.Add(new XElement("item",
                    new XAttribute("field", i.Field ?? ""),
                    new XAttribute("text", i.Text ?? ""),
                    new XAttribute("x", i.X), new XAttribute("y", i.Y),
                    new XAttribute("w", i.W), new XAttribute("h", i.H),
                    new XAttribute("font", i.Font ?? "Tahoma"), new XAttribute("size", i.Size),
                    new XAttribute("bold", i.Bold ? 1 : 0), new XAttribute("align", i.Align),
                    new XAttribute("rows", i.Rows), new XAttribute("step", i.RowStep)));
            // The "list" element is written only for a non-null list, which ParseLayout then reads
            // back as non-null.
            if (list != null)
                x.Add(new XElement("list",
                    new XAttribute("rows", list.Rows), new XAttribute("pad", list.PadEmpty ? 1 : 0),
                    list.Columns.Select(c => new XElement("col", c))));
            // XElement.ToString writes no XML declaration, so the string starts with "<layout",
            // which is what Letter.IsForm tests.
            return x.ToString(SaveOptions.DisableFormatting);
        }

        public static bool? ParseAuto(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml)) return null;
            try
            {
                var v = (string)XElement.Parse(xml).Attribute("auto");
                // Only "1" and "0" give a value; a missing or other attribute gives null.
                return v == "1" ? true : v == "0" ? (bool?)false : null;
            }
            catch (Exception) { return null; }
        }

        public static float ParseGap(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml)) return 0;
            try
            {
                float v;
                // A missing, unparsable or non-positive "gap" gives 0; "350" gives 200, "-5" gives
                // 0.
                return float.TryParse((string)XElement.Parse(xml).Attribute("gap"), System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out v) && v > 0 ? Math.Min(v, 200) : 0f;
            }
            catch (Exception) { return 0; }
        }

        /// <summary>چیدمان را از XML می‌خواند.</summary>
        public static void ParseLayout(string xml, out List<FormItem> items, out ListSpec list)
        {
            // Both outputs are set before the early return, so callers always get a non-null items
            // list.
            items = new List<FormItem>(); list = null;
            if (string.IsNullOrWhiteSpace(xml)) return;
            try
            {
                var root = XElement.Parse(xml);
                // Reads a decimal attribute with invariant culture and falls back to the given
                // default when it is missing or unparsable.
                Func<XElement, string, decimal, decimal> num = (x, n, def) =>
                {
                    decimal v;
                    return decimal.TryParse((string)x.Attribute(n), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : def;
                };
                foreach (var i in root.Elements("item"))
                    items.Add(new FormItem
                    {
                        Field = (string)i.Attribute("field") ?? "", Text = (string)i.Attribute("text") ?? "",
                        X = num(i, "x", 0), Y = num(i, "y", 0), W = num(i, "w", 50), H = num(i, "h", 7),
                        Font = (string)i.Attribute("font") ?? "Tahoma", Size = num(i, "size", 10),
                        Bold = (string)i.Attribute("bold") == "1", Align = (byte)num(i, "align", 0),
                        Rows = Math.Max(1, (int)num(i, "rows", 1)), RowStep = num(i, "step", 8),
                    });
                var l = root.Element("list");
                if (l != null)
                    list = new ListSpec
                    {
                        Rows = Math.Max(1, (int)num(l, "rows", 10)), PadEmpty = (string)l.Attribute("pad") == "1",
                        Columns = l.Elements("col").Select(c => c.Value).Where(c => c.Length > 0).ToList(),
                    };
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن چیدمان قالب نامه");
            }
        }

        public string FieldsXml()
        {
            // Type is stored as its numeric value, and each/ask as 1 or 0.
            var x = new XElement("fields",
                Fields.Select(f => new XElement("f",
                    new XAttribute("name", f.Name ?? ""), new XAttribute("type", (byte)f.Type), new XAttribute("default", f.Default ?? ""),
                    new XAttribute("each", f.PerRecipient ? 1 : 0), new XAttribute("ask", f.AskOnPrint ? 1 : 0))));
            return x.ToString(SaveOptions.DisableFormatting);
        }

        public static List<LetterCustomField> ParseFields(string xml)
        {
            var list = new List<LetterCustomField>();
            if (string.IsNullOrWhiteSpace(xml)) return list;
            try
            {
                foreach (var f in XElement.Parse(xml).Elements("f"))
                {
                    // A missing type is read as "1"; an unparsable one leaves t at 0. Any number
                    // not defined in LetterFieldType then becomes Text.
                    byte t; byte.TryParse((string)f.Attribute("type") ?? "1", out t);
                    var one = new LetterCustomField
                    {
                        Name = (string)f.Attribute("name") ?? "",
                        Type = Enum.IsDefined(typeof(LetterFieldType), t) ? (LetterFieldType)t : LetterFieldType.Text,
                        Default = (string)f.Attribute("default") ?? "",
                        PerRecipient = ((string)f.Attribute("each") ?? "1") != "0",
                        AskOnPrint = (string)f.Attribute("ask") == "1",
                    };
                    one.Normalize();
                    list.Add(one);
                }
            }
            catch (Exception ex)
            {
                // Fields read before the failing element are still returned.
                clsErrorLog.Write(ex, "خواندن فیلدهای قالب نامه");
            }
            return list;
        }
    }

    /// <summary>اطلاعات ماموریت یک نامه.</summary>
    public sealed class MissionInfo
    {
        public DateTime? From;
        public DateTime? To;
        public string Origin = "";
        public string Destination = "";
        public string Vehicle = "";
        public string Purpose = "";

        /// <summary>تعداد روزها، با احتساب روز اول و آخر.</summary>
        public int Days
        {
            get
            {
                // Returns 0 unless both dates exist and To is not before From; times of day are
                // ignored.
                if (!From.HasValue || !To.HasValue || To.Value.Date < From.Value.Date) return 0;
                // Both ends count: 1st at 18:00 to 3rd at 08:00 gives 2 days apart plus 1, so 3.
                return (int)(To.Value.Date - From.Value.Date).TotalDays + 1;
            }
        }
    }

    /// <summary>نامهٔ صادرشده.</summary>
    public sealed class Letter
    {
        public long Id;
        public long Number;
        public string NumberText = "";
        public DateTime Date;
        public LetterKind Kind;
        public int TitleId;
        public int TemplateId;
        public int PaperId;
        public Guid Batch;
        public long CustomerId;
        public string RecipientName = "";
        public string NationalCode = "";
        public string PersonalCode = "";
        public string Mobile = "";
        public string Subject = "";
        public string Attachment = "";
        public string Body = "";
        public Dictionary<string, string> Values = new Dictionary<string, string>();
        /// <summary>
        /// Starts non-null, so callers can read Mission without a null check.
        /// </summary>
        public MissionInfo Mission = new MissionInfo();
        public List<LetterMember> Members = new List<LetterMember>();
        public LetterStatus Status = LetterStatus.Issued;
        public string CancelReason = "";
        public string Description = "";
        public int PrintCount;
        public DateTime? LastPrintAt;
        public short UserId;
        public DateTime CreatedAt;
        public int CountOfChange;
        public string TitleName = "";
        public string TemplateName = "";
        public string UserName = "";

        public string ValuesXml() { return ValuesXml(Values); }

        /// <summary>
        /// A null key is written as "" and values pass through DraftSafe before being put in an
        /// attribute.
        /// </summary>
        public static string ValuesXml(Dictionary<string, string> values)
        {
            var x = new XElement("values");
            foreach (var v in values)
                x.Add(new XElement("v", new XAttribute("k", v.Key ?? ""), new XAttribute("t", DraftSafe(v.Value ?? ""))));
            return x.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>متن نامه چیدمان فرم است؟</summary>
        public bool IsForm { get { return (Body ?? "").StartsWith("<layout", StringComparison.Ordinal); } }

        public static Dictionary<string, string> ParseValues(string xml)
        {
            var values = new Dictionary<string, string>();
            if (string.IsNullOrWhiteSpace(xml)) return values;
            try
            {
                foreach (var v in XElement.Parse(xml).Elements("v"))
                    values[(string)v.Attribute("k") ?? ""] = (string)v.Attribute("t") ?? "";
            }
            catch (Exception) { }
            return values;
        }

        /// <summary>نویسه‌های کنترلی که در XML مجاز نیستند حذف می‌شوند.</summary>
        private static string DraftSafe(string s)
        {
            return new string(s.Where(c => c == '\t' || c == '\n' || c == '\r' || c >= ' ').ToArray());
        }
    }
}
