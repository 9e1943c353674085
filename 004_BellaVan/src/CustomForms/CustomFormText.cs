/*
 * Holds the fixed Persian display text for custom-form field types, with a title, a one-line hint
 * and an icon glyph code for each type, plus several read-only label lists and a named color
 * palette. Info and Title(FieldType) find a field type in Types by a linear scan, so a FieldType
 * can only be shown if it has a row there. The Title and Short overloads for LinkPlacement and
 * InsideDock map enum values to labels through a switch whose default case covers every remaining
 * value.
 */
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.CustomForms
{
    // عنوان های فارسی و معرفی نوع فیلد ها
    public static class CustomFormText
    {
        /// <summary>
        /// One row of the Types table, pairing a field type with its title, hint and glyph; the
        /// fields are plain and mutable, with no validation.
        /// </summary>
        public sealed class TypeInfo
        {
            public FieldType Type;
            public string Title;
            public string Hint;
            public int Glyph; // کد فونت آیکن
        }

        /// <summary>
        /// Info scans this table in order, so adding a FieldType means adding a row here, or Info
        /// will throw for that type.
        /// </summary>
        public static readonly TypeInfo[] Types = new[]
        {
            new TypeInfo { Type = FieldType.DocNumber,   Title = "شماره سند",        Hint = "شماره بعدی همین فرم پیشنهاد می\u200Cشود و دستی هم قابل تغییر است؛ تکراری بودن قابل تنظیم", Glyph = 0xE7C3 },
            new TypeInfo { Type = FieldType.AutoNumber,  Title = "شماره خودکار",     Hint = "شماره پشت سر هم که هنگام ذخیره داده می\u200Cشود و قابل تغییر نیست", Glyph = 0xE8ED },
            new TypeInfo { Type = FieldType.Text,        Title = "متن کوتاه",        Hint = "نام، کد، شماره تماس، ایمیل ...", Glyph = 0xE8D2 },
            new TypeInfo { Type = FieldType.Memo,        Title = "متن چندخطی",       Hint = "توضیحات و شرح", Glyph = 0xE8A4 },
            new TypeInfo { Type = FieldType.Number,      Title = "عدد",              Hint = "تعداد، وزن، درصد ...", Glyph = 0xE8EF },
            new TypeInfo { Type = FieldType.Money,       Title = "مبلغ",             Hint = "مبلغ با جداکننده هزارگان", Glyph = 0xE8C7 },
            new TypeInfo { Type = FieldType.Date,        Title = "تاریخ",            Hint = "تاریخ شمسی", Glyph = 0xE787 },
            new TypeInfo { Type = FieldType.Time,        Title = "ساعت",             Hint = "ساعت و دقیقه", Glyph = 0xE823 },
            new TypeInfo { Type = FieldType.Check,       Title = "بله / خیر",        Hint = "تیک", Glyph = 0xE73A },
            new TypeInfo { Type = FieldType.Choice,      Title = "فهرست کشویی",      Hint = "انتخاب یک گزینه از فهرست", Glyph = 0xE762 },
            new TypeInfo { Type = FieldType.Radio,       Title = "گزینه\u200Cای",         Hint = "یک گزینه از چند دکمه", Glyph = 0xECCB },
            new TypeInfo { Type = FieldType.MultiChoice, Title = "چندگزینه\u200Cای",      Hint = "انتخاب چند گزینه", Glyph = 0xE762 },
            new TypeInfo { Type = FieldType.Person,      Title = "شخص",              Hint = "انتخاب از اشخاص برنامه", Glyph = 0xE77B },
            new TypeInfo { Type = FieldType.Product,     Title = "کالا",             Hint = "انتخاب از کالاهای برنامه", Glyph = 0xE719 },
            new TypeInfo { Type = FieldType.Formula,     Title = "محاسباتی",         Hint = "فرمول از فیلدهای دیگر", Glyph = 0xE8EF },
            new TypeInfo { Type = FieldType.Grid,        Title = "جدول ردیف\u200Cها",     Hint = "اقلام فاکتور یا هر فهرست ردیفی با ستون\u200Cهای دلخواه، فرمول ردیف و جمع ستون", Glyph = 0xE80A },
            new TypeInfo { Type = FieldType.Attachment,  Title = "پیوست فایل",       Hint = "تصویر، PDF، اسکن مدارک", Glyph = 0xE723 },
            new TypeInfo { Type = FieldType.Section,     Title = "عنوان بخش",        Hint = "سرتیتر برای گروه\u200Cبندی فیلدها", Glyph = 0xE8A9 },
            new TypeInfo { Type = FieldType.Note,        Title = "متن راهنما",       Hint = "توضیح ثابت برای کاربر", Glyph = 0xE946 },
        };

        /// <summary>
        /// Returns the first row whose Type matches. Enumerable.First throws
        /// InvalidOperationException when no row matches, so an unlisted type fails here instead of
        /// yielding null.
        /// </summary>
        public static TypeInfo Info(FieldType type)
        {
            return Types.First(t => t.Type == type);
        }

        /// <summary>
        /// Shortcut to the title column; it throws in the same way as Info for unlisted types.
        /// </summary>
        public static string Title(FieldType type)
        {
            return Info(type).Title;
        }

        /// <summary>
        /// Labels for text input formats, with the free format first; only the labels are kept
        /// here, and no matching rules.
        /// </summary>
        public static readonly string[] Formats =
        {
            "آزاد", "موبایل", "تلفن", "ایمیل", "کد ملی", "فقط رقم", "کد پستی"
        };

        /// <summary>
        /// Ten brace-wrapped placeholder tokens: four standalone ones, and six that share one
        /// prefix ending in a dot.
        /// </summary>
        public static readonly string[] Tokens =
        {
            "{امروز}", "{ساعت}", "{کاربر}", "{آخرین}",
            "{سند.شماره}", "{سند.تاریخ}", "{سند.طرف حساب}", "{سند.مبلغ}", "{سند.شرح}", "{سند.عنوان}"
        };

        /// <summary>
        /// Nine field types in this fixed order. DocNumber, AutoNumber, Memo, Time, Radio,
        /// MultiChoice, Grid, Attachment, Section and Note are not in it.
        /// </summary>
        public static readonly FieldType[] ColumnTypes =
        {
            FieldType.Product, FieldType.Number, FieldType.Money, FieldType.Formula, FieldType.Text,
            FieldType.Choice, FieldType.Check, FieldType.Date, FieldType.Person
        };

        /// <summary>
        /// Labels for column summary kinds, with the no-total option first.
        /// </summary>
        public static readonly string[] Totals =
        {
            "بدون جمع", "جمع", "میانگین", "تعداد پر", "کمترین", "بیشترین"
        };

        // پالت رنگ آماده برای گزینه های فهرست، به جای کد رنگ
        public static readonly KeyValuePair<string, int>[] Colors = new[]
        {
            new KeyValuePair<string, int>("آبی", unchecked((int) 0xFF2563EB)),
            new KeyValuePair<string, int>("سبز", unchecked((int) 0xFF16A34A)),
            new KeyValuePair<string, int>("فیروزه\u200Cای", unchecked((int) 0xFF0D9488)),
            new KeyValuePair<string, int>("بنفش", unchecked((int) 0xFF7C3AED)),
            new KeyValuePair<string, int>("نارنجی", unchecked((int) 0xFFEA580C)),
            new KeyValuePair<string, int>("قرمز", unchecked((int) 0xFFDC2626)),
            new KeyValuePair<string, int>("کهربایی", unchecked((int) 0xFFD97706)),
            new KeyValuePair<string, int>("آسمانی", unchecked((int) 0xFF0284C7)),
            new KeyValuePair<string, int>("نیلی", unchecked((int) 0xFF4F46E5)),
            new KeyValuePair<string, int>("خاکستری", unchecked((int) 0xFF475569)),
        };

        /// <summary>
        /// These five labels are the same strings as the Type titles of Number, Money, Date, Time
        /// and Check in Types, in that order.
        /// </summary>
        public static readonly string[] Results =
        {
            "عدد", "مبلغ", "تاریخ", "ساعت", "بله / خیر"
        };

        /// <summary>
        /// Long label for a placement. Any value other than Before and Inside, including an
        /// undefined enum value, gets the after-save label.
        /// </summary>
        public static string Title(LinkPlacement p)
        {
            switch (p)
            {
                case LinkPlacement.Before: return "قبل از فرم (هنگام باز شدن برای ثبت جدید)";
                case LinkPlacement.Inside: return "داخل فرم (پنل کنار سند، همراه سند ذخیره می\u200Cشود)";
                default: return "بعد از ذخیره سند";
            }
        }

        /// <summary>
        /// Shorter versions of the same three labels, with the same default fallback.
        /// </summary>
        public static string Short(LinkPlacement p)
        {
            switch (p)
            {
                case LinkPlacement.Before: return "قبل از فرم";
                case LinkPlacement.Inside: return "داخل فرم";
                default: return "بعد از ذخیره";
            }
        }

        /// <summary>
        /// Any value other than Right and Left is labeled as the bottom of the form.
        /// </summary>
        public static string Title(InsideDock d)
        {
            switch (d)
            {
                case InsideDock.Right: return "سمت راست";
                case InsideDock.Left: return "سمت چپ";
                default: return "پایین فرم";
            }
        }
    }
}
