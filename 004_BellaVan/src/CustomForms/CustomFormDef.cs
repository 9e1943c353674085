using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace BellaVan.CustomForms
{
    /// <summary>
    /// قطعه‌ای از سند: فیلد، جدول تودرتو، بخش، متن ساکن یا خط
    /// </summary>
    public class CustomField
    {
        [XmlAttribute] public string Key = "";
        [XmlAttribute] public string Label = "";
        [XmlAttribute] public FieldType Type;

        /// <summary>
        /// عرض قطعه در چیدمان ۱۲ واحدی؛ صفر یعنی عرض از Span محاسبه شود
        /// </summary>
        [XmlAttribute] public int Units = 0;

        /// <summary>
        /// کنار هم بودن سنتی برپایهٔ ستون: سهم قطعه از ستون‌های ردیف
        /// </summary>
        [XmlAttribute] public int Span = 1;

        [XmlAttribute] public bool Required;
        [XmlAttribute] public bool ReadOnly;
        [XmlAttribute] public string Default = "";
        [XmlAttribute] public string Help = "";

        /// <summary>
        /// محدودهٔ عددی: کمینه و بیشینه به همان نوع داده (عدد یا تاریخ)
        /// </summary>
        [XmlAttribute] public string Min = "";
        [XmlAttribute] public string Max = "";

        /// <summary>
        /// عبارت محاسباتی فرمولی و محاسبه‌ای ستون جدول
        /// </summary>
        [XmlAttribute] public string Formula = "";

        /// <summary>
        /// نحوهٔ سنجش و گرد کردن فرمول
        /// </summary>
        [XmlAttribute] public int Decimals;
        [XmlAttribute] public int MaxLength;
        [XmlAttribute] public TextFormat Format;
        [XmlAttribute] public bool Unique;
        [XmlAttribute] public bool AskDuplicate;
        [XmlAttribute] public FormulaResult Result;

        /// <summary>
        /// نمایش در ستون‌های فهرست لیست سند
        /// </summary>
        [XmlAttribute] public bool ShowInList = true;

        /// <summary>
        /// ارتفاع به خط متن چندخطی
        /// </summary>
        [XmlAttribute] public int Lines = 3;

        [XmlArrayItem("Option")]
        public List<string> Options = new List<string>();

        /// <summary>
        /// ستون‌های جدول تودرتو
        /// </summary>
        [XmlArrayItem("Column")]
        public List<CustomColumn> Columns = new List<CustomColumn>();

        /// <summary>
        /// XmlSerializer calls this by naming convention and omits the Columns element when it is
        /// null or empty.
        /// </summary>
        public bool ShouldSerializeColumns() =>
            Columns != null && Columns.Count > 0;
        public CustomField Clone()
        {
            // The lists are rebuilt so that editing the copy's options or columns never touches
            // the original. A null Columns becomes an empty list.
            CustomField copy = (CustomField)MemberwiseClone();
            copy.Options = new List<string>(Options);
            copy.Columns = (Columns ?? new List<CustomColumn>())
                .Select(x => x.Clone()).ToList();
            return copy;
        }

        /// <summary>
        /// قطعه مقدار ذخیره می‌کند؟
        /// </summary>
        [XmlIgnore]
        public bool HasValue =>
            Type != FieldType.Section && Type != FieldType.Note;

        [XmlIgnore]
        public bool IsGrid => Type == FieldType.Grid;

        /// <summary>
        /// Label is tried before Key, so a column whose label equals another column's key hides it.
        /// With {c1 labeled "c2"} and {c2}, Column("c2") returns c1. A null or empty name, null
        /// Columns or no match gives null.
        /// </summary>
        public CustomColumn Column(string name)
        {
            if (Columns == null || string.IsNullOrEmpty(name))
                return null;
            return Columns.FirstOrDefault(c => c.Label == name) ??
                Columns.FirstOrDefault(c => c.Key == name);
        }

        /// <summary>
        /// One above the highest numeric suffix among keys of the form c&lt;n&gt;. Gaps are not
        /// reused and other keys are ignored. Keys c1, c3 and qty give c4. No columns give c1.
        /// </summary>
        public string NewColumnKey()
        {
            int next = 1;
            foreach (CustomColumn c in Columns)
            {
                int n;
                if (c.Key.StartsWith("c", StringComparison.Ordinal) &&
                    int.TryParse(c.Key.Substring(1), out n) && n >= next)
                    next = n + 1;
            }
            return "c" + next.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// چهرهٔ عملکردی فیلد: فرمول بر اساس نتیجهٔ سنجش
        /// </summary>
        [XmlIgnore]
        public FieldType Kind
        {
            get
            {
                // A formula behaves as the type of its result, so IsNumeric and IsOrdered treat it
                // like that type. Any Result not listed falls back to Number.
                if (Type != FieldType.Formula)
                    return Type;
                switch (Result)
                {
                    case FormulaResult.Money: return FieldType.Money;
                    case FormulaResult.Date: return FieldType.Date;
                    case FormulaResult.Time: return FieldType.Time;
                    case FormulaResult.YesNo: return FieldType.Check;
                    default: return FieldType.Number;
                }
            }
        }

        /// <summary>
        /// فیلدی که در جمع ستونی و فرمول‌ها عدد است
        /// </summary>
        [XmlIgnore]
        public bool IsNumeric =>
            Kind == FieldType.Number || Kind == FieldType.Money;

        /// <summary>
        /// فیلد شماره‌گذاری خودکار یا شمارهٔ سند
        /// </summary>
        [XmlIgnore]
        public bool IsNumbering =>
            Type == FieldType.AutoNumber || Type == FieldType.DocNumber;

        /// <summary>
        /// امکان مرتب کردن ستون در فهرست سند
        /// </summary>
        [XmlIgnore]
        public bool IsOrdered
        {
            get
            {
                FieldType kind = Kind;
                return IsNumeric || IsNumbering ||
                    kind == FieldType.Date || kind == FieldType.Time ||
                    kind == FieldType.Check;
            }
        }

        /// <summary>
        /// عرض قطعه در ۱۲ واحد چیدمان
        /// </summary>
        public int EffectiveUnits(int columns)
        {
            // Sections and notes always take a full row of 12 units, whatever Units or Span say.
            if (Type == FieldType.Section || Type == FieldType.Note)
                return 12;
            // An explicit Units wins and is capped at 12. Zero or negative falls through to the
            // Span rule.
            if (Units > 0)
                return Math.Min(12, Units);
            // سازگاری فرم‌های قدیمی: سهم ستون به نسبت ۱۲ تایی
            columns = Math.Max(1, Math.Min(4, columns));
            if (Span <= 0)
                return 12;
            // Span is capped at the column count and scaled to 12 with integer division. In 3
            // columns, Span 2 gives 2*12/3 = 8. In 4 columns, Span 1 gives 3. Span 5 in 2 columns
            // gives 12.
            return Math.Max(1,
                Math.Min(12, Math.Min(Span, columns) * 12 / columns));
        }

        /// <summary>
        /// کران پایین عددی مجاز
        /// </summary>
        public decimal? MinValue => CustomValue.ParseNumber(Min);

        /// <summary>
        /// کران بالای عددی مجاز
        /// </summary>
        public decimal? MaxValue => CustomValue.ParseNumber(Max);

        public override string ToString() => Label;
    }

    /// <summary>
    /// ستون یک جدول تودرتو
    /// </summary>
    public class CustomColumn
    {
        [XmlAttribute] public string Key = "";
        [XmlAttribute] public string Label = "";
        [XmlAttribute] public FieldType Type;
        [XmlAttribute] public int Width;
        [XmlAttribute] public bool Required;
        [XmlAttribute] public bool ReadOnly;
        [XmlAttribute] public int Decimals;
        [XmlAttribute] public string Default = "";
        [XmlAttribute] public string Formula = "";
        [XmlAttribute] public FormulaResult Result;

        /// <summary>
        /// حداقل و حداکثر مجاز فیلدهای عددی، تاریخ و زمان
        /// </summary>
        [XmlAttribute] public string Min = "";
        [XmlAttribute] public string Max = "";

        /// <summary>
        /// نوع جمع پایین ستون
        /// </summary>
        [XmlAttribute] public ColumnTotal Total;

        /// <summary>
        /// مقدار پیش‌فرض از کالا: یکی از کلیدهای ProductFill
        /// </summary>
        [XmlAttribute] public string Fill = "";
        [XmlAttribute] public string Help = "";

        [XmlArrayItem("Option")]
        public List<string> Options = new List<string>();

        public CustomColumn Clone()
        {
            CustomColumn copy = (CustomColumn)MemberwiseClone();
            copy.Options = new List<string>(Options ?? new List<string>());
            return copy;
        }

        /// <summary>
        /// چهرهٔ عملکردی ستون پس از درنظر گرفتن فرمول
        /// </summary>
        [XmlIgnore]
        public FieldType Kind => ToField().Kind;

        /// <summary>
        /// ستون عددی است؟
        /// </summary>
        [XmlIgnore]
        public bool IsNumeric
        {
            get
            {
                FieldType kind = Kind;
                return kind == FieldType.Number || kind == FieldType.Money;
            }
        }

        public decimal? MinValue => CustomValue.ParseNumber(Min);

        public decimal? MaxValue => CustomValue.ParseNumber(Max);

        /// <summary>
        /// تبدیل به قطعهٔ تک فیلدی برای انتخابگر، ویرایشگر و نمایش
        /// </summary>
        public CustomField ToField()
        {
            // Returns a new field on every call, so edits to it do not reach the column. Width,
            // Total and Fill are not carried over. Kind calls this on every access.
            return new CustomField
            {
                Key = Key,
                Label = Label,
                Type = Type,
                Required = Required,
                ReadOnly = ReadOnly,
                Decimals = Decimals,
                Default = Default,
                Formula = Formula,
                Result = Result,
                Min = Min,
                Max = Max,
                Help = Help,
                Options = new List<string>(
                    Options ?? new List<string>())
            };
        }

        public override string ToString() => Label;
    }

    /// <summary>
    /// از روی کاردکس محصولات سند را پر می‌کند: پیش‌فرض فیلدهای
    /// تک فیلدی و ستون‌های جدول تودرتو
    /// </summary>
    public static class ProductFill
    {
        /// <summary>
        /// These strings are stored in CustomColumn.Fill of saved forms. Changing one breaks forms
        /// that already use it.
        /// </summary>
        public const string Name = "name";
        public const string Code = "code";
        public const string Barcode = "barcode";
        public const string Price = "price";
        public const string SinglePrice = "price.single";
        public const string CooperationPrice = "price.coop";
        public const string MajorPrice = "price.major";
        public const string AgencyPrice = "price.agency";
        public const string Unit = "unit";

        /// <summary>
        /// پیشوند کلیدهای سفارشی
        /// </summary>
        public const string CustomPrefix = "pf:";

        /// <summary>
        /// The empty key means manual entry and equals the default of CustomColumn.Fill.
        /// </summary>
        public static readonly KeyValuePair<string, string>[] Builtin =
        {
            new KeyValuePair<string, string>("", "دستی (از کالا پر نمی‌شود)"),
            new KeyValuePair<string, string>(Price, "قیمت فروش کالا"),
            new KeyValuePair<string, string>(SinglePrice, "قیمت تکی"),
            new KeyValuePair<string, string>(CooperationPrice, "قیمت همکار"),
            new KeyValuePair<string, string>(MajorPrice, "قیمت عمده"),
            new KeyValuePair<string, string>(AgencyPrice, "قیمت نمایندگی"),
            new KeyValuePair<string, string>(Unit, "واحد کالا"),
            new KeyValuePair<string, string>(Code, "کد کالا"),
            new KeyValuePair<string, string>(Barcode, "بارکد"),
            new KeyValuePair<string, string>(Name, "نام کالا")
        };
    }

    /// <summary>
    /// پیوند اختصاصی فرم به فرم دیگر
    /// </summary>
    public class CustomFormLink
    {
        [XmlAttribute] public string Target = "";

        /// <summary>
        /// روش ساخت: داخل یا کنار سند
        /// </summary>
        [XmlAttribute]
        public LinkPlacement Placement = LinkPlacement.Inside;

        [XmlAttribute] public bool OnNew = true;
        [XmlAttribute] public bool OnEdit = true;
        [XmlAttribute] public bool ShowButton = true;
        [XmlAttribute] public bool Required;

        /// <summary>
        /// جای پیش‌فرض پنل در فرم، اندازه و حالت بسته
        /// </summary>
        [XmlAttribute] public InsideDock Dock;
        [XmlAttribute] public int Size;
        [XmlAttribute] public bool Collapsed;

        public CustomFormLink Clone()
        {
            return (CustomFormLink)MemberwiseClone();
        }
    }

    /// <summary>
    /// تعریف یک فرم سفارشی
    /// </summary>
    [XmlRoot("CustomForm")]
    public class CustomFormDef
    {
        /// <summary>
        /// شماره تعریف فرم در پایگاه داده
        /// </summary>
        [XmlIgnore]
        public int Id;

        [XmlAttribute] public string Title = "";
        [XmlAttribute] public string Description = "";

        /// <summary>
        /// تعداد ستون چیدمان روی کارت فرم
        /// </summary>
        [XmlAttribute] public int Columns = 2;

        /// <summary>
        /// رنگ تیتر و کاشی فرم، به صورت عدد ARGB
        /// </summary>
        [XmlAttribute] public int Color = unchecked((int)0xFF2563EB);

        /// <summary>
        /// نماد کاشی (کد نویسه)
        /// </summary>
        [XmlAttribute] public int Glyph = 0xE8A5;

        /// <summary>
        /// فرم فعال است
        /// </summary>
        [XmlAttribute] public bool Active = true;

        /// <summary>
        /// نمایش در جدول ابزارها و راهبر
        /// </summary>
        [XmlAttribute] public bool ShowInTools = true;

        /// <summary>
        /// شمارهٔ شروع شماره‌گذاری سندهای جدید
        /// </summary>
        [XmlAttribute] public long NumberStart = 1;

        /// <summary>
        /// Not written to XML. Clone copies these by hand.
        /// </summary>
        [XmlIgnore] public DateTime ModifiedAt;
        [XmlIgnore] public int RecordCount;

        /// <summary>
        /// نسخهٔ قالب XML برای سازگاری به‌روز‌رسانی
        /// </summary>
        [XmlAttribute] public int Schema = 1;

        public List<CustomField> Fields = new List<CustomField>();

        /// <summary>
        /// پیوند داده‌ای به فرم‌های دیگر
        /// </summary>
        public List<CustomFormLink> Links = new List<CustomFormLink>();

        public bool ShouldSerializePrintLayout() =>
            !string.IsNullOrEmpty(PrintLayout);
        /// <summary>
        /// An inactive Posting is not written. After a round trip, FromXml supplies a new
        /// CustomPosting and the inactive rules' settings are gone.
        /// </summary>
        public bool ShouldSerializePosting() =>
            Posting != null && Posting.IsActive;

        public IEnumerable<CustomField> Grids =>
            Fields.Where(f => f.IsGrid);

        public bool HasOwnNumber
        {
            get { return Fields.Any(f => f.IsNumbering); }
        }
        /// <summary>
        /// First field whose Type is Date. A formula with a Date result is not picked, because this
        /// tests Type, not Kind. Null if none.
        /// </summary>
        public CustomField DateField =>
            Fields.FirstOrDefault(f => f.Type == FieldType.Date);

        /// <summary>
        /// FromArgb reads the top byte as alpha. The default Color has alpha 0xFF, so the accent is
        /// opaque; it is stored as a negative int.
        /// </summary>
        public Color AccentColor => System.Drawing.Color.FromArgb(Color);
        public string GlyphText => ((char)Glyph).ToString();

        /// <summary>
        /// Null when no field has this key. With duplicate keys, the first in Fields wins.
        /// </summary>
        public CustomField Field(string key)
        {
            return Fields.FirstOrDefault(f => f.Key == key);
        }

        public IEnumerable<CustomField> ValueFields =>
            Fields.Where(f => f.HasValue);

        /// <summary>
        /// Same scheme as NewColumnKey with prefix f. Keys f1, f2 and f7 give f8.
        /// </summary>
        public string NewKey()
        {
            int next = 1;
            foreach (CustomField f in Fields)
            {
                int n;
                if (f.Key.StartsWith("f", StringComparison.Ordinal) &&
                    int.TryParse(f.Key.Substring(1), out n) && n >= next)
                    next = n + 1;
            }
            return "f" + next.ToString(CultureInfo.InvariantCulture);
        }
        public CustomFormDef Clone()
        {
            // Deep copy by XML round trip. Every XmlIgnore member is lost on the way and must be
            // copied below by hand. An inactive Posting comes back as a fresh default.
            CustomFormDef copy = FromXml(ToXml());
            copy.Id = Id;
            copy.ModifiedAt = ModifiedAt;
            copy.RecordCount = RecordCount;
            return copy;
        }
        public string ToXml()
        {
            using (StringWriter writer = new StringWriter(
                CultureInfo.InvariantCulture))
            {
                serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Malformed XML makes Deserialize throw InvalidOperationException.
        /// </summary>
        public static CustomFormDef FromXml(string xml)
        {
            CustomFormDef def;
            using (StringReader reader = new StringReader(xml))
                def = (CustomFormDef)serializer.Deserialize(reader);
            if (def.Posting == null)
                def.Posting = new CustomPosting();
            return def;
        }

        /// <summary>
        /// Built once and reused, because constructing an XmlSerializer is costly.
        /// </summary>
        private static readonly XmlSerializer serializer =
            new XmlSerializer(typeof(CustomFormDef));

        public override string ToString() => Title;

        /// <summary>
        /// قالب چاپ فرم: بدنهٔ XML صفحه‌ها و ناحیه‌ها که در هر سند فرم
        /// با داده‌های همان سند پر و رسم می‌شود
        /// </summary>
        public string PrintLayout = "";

        /// <summary>
        /// قوانین ثبت خودکار سند در حسابداری
        /// </summary>
        public CustomPosting Posting = new CustomPosting();
    }
}
