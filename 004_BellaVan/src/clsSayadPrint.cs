using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace BellaVan.Classes
{
    /// <summary>
    /// Printing on a Sayad cheque leaf (170 x 85 mm): where each field goes, in millimetres from the
    /// leaf's top left, how the leaf enters the printer, and the amounts and dates in words. The
    /// layout is kept as XML in the option "SayadPrintLayout".
    /// </summary>
    internal static partial class clsSayadPrint
    {
        public const float LeafWidth = 170f, LeafHeight = 85f;
        private const string OptionName = "SayadPrintLayout";

        /// <summary>The things printed on the leaf.</summary>
        public enum Field { Date, DateWords, Amount, AmountWords, Payee, PayeeId, Description }

        /// <summary>How the field's text lines up inside its width.</summary>
        public enum Align { Right, Center, Left }

        /// <summary>Where the leaf sits in the printer's tray, across the paper's width.</summary>
        public enum Feed { Center, Right, Left }

        /// <summary>How far the leaf is turned on the page, clockwise.</summary>
        public enum Rotation { None, Quarter, Half, ThreeQuarters }

        /// <summary>The digits the numbers are written with.</summary>
        public enum Mode { Persian, Latin }

        public static readonly string[] AlignNames = { "راست", "وسط", "چپ" };
        public static readonly string[] FeedNames = { "وسط سینی", "لبه راست سینی", "لبه چپ سینی" };
        public static readonly string[] RotationNames = { "بدون چرخش", "۹۰ درجه", "۱۸۰ درجه", "۲۷۰ درجه" };

        public static string Title(Field field)
        {
            switch (field)
            {
                case Field.Date: return "تاریخ (عدد)";
                case Field.DateWords: return "تاریخ (حروف)";
                case Field.Amount: return "مبلغ (عدد)";
                case Field.AmountWords: return "مبلغ (حروف)";
                case Field.Payee: return "در وجه";
                case Field.PayeeId: return "کد/شناسه ملی گیرنده";
                default: return "بابت";
            }
        }

        /// <summary>One field's place on the leaf. FontSize 0 takes the layout's font size.</summary>
        public sealed class FieldLayout
        {
            public Field Key;
            public bool Enabled = true;
            public float X, Y, Width, FontSize;
            public Align Align;
            public string Prefix = "", Suffix = "";
        }

        /// <summary>A whole layout: printer, tray, offsets, font, date style and the fields.</summary>
        public sealed class Settings
        {
            public string Printer = "";
            public Feed Feed;
            public Rotation Rotation;
            public float OffsetX, OffsetY;
            public string FontName = "Tahoma";
            public float FontSize = 10f;
            public bool Bold = true;
            /// <summary>The month of the numeric date is written as its name.</summary>
            public bool MonthWord;
            /// <summary>The numeric date is written day first (dd/mm/yyyy).</summary>
            public bool DayFirst;
            public string DateSeparator = "/";
            /// <summary>A scan of a leaf shown under the fields while editing; not printed.</summary>
            public string BackImage = "";
            public List<FieldLayout> Fields = new List<FieldLayout>();

            public FieldLayout this[Field key]
            {
                get
                {
                    FieldLayout f = Fields.FirstOrDefault(x => x.Key == key);
                    if (f == null)
                    {
                        f = Default().Fields.First(x => x.Key == key);
                        Fields.Add(f);
                    }
                    return f;
                }
            }
        }

        /// <summary>What is printed on one cheque.</summary>
        public sealed class CheckData
        {
            public long Amount;
            public DateTime? Date;
            public long CheckNumber;
            public string SayadId = "";
            public string Payee = "";
            public string PayeeId = "";
            public string Description = "";

            public static CheckData Sample()
            {
                return new CheckData { Amount = 125000000, Date = DateTime.Today, CheckNumber = 123456, SayadId = "1234567890123456", Payee = "علی رضایی", PayeeId = "0012345678", Description = "بابت خرید کالا" };
            }
        }

        /// <summary>The places of the fields on a common Sayad leaf.</summary>
        public static Settings Default()
        {
            Settings s = new Settings();
            s.Fields.Add(new FieldLayout { Key = Field.Date, X = 128, Y = 10, Width = 36, Align = Align.Center });
            s.Fields.Add(new FieldLayout { Key = Field.DateWords, X = 40, Y = 20, Width = 110, Align = Align.Right });
            s.Fields.Add(new FieldLayout { Key = Field.AmountWords, X = 30, Y = 31, Width = 120, Align = Align.Right });
            s.Fields.Add(new FieldLayout { Key = Field.Payee, X = 60, Y = 42, Width = 90, Align = Align.Right });
            s.Fields.Add(new FieldLayout { Key = Field.PayeeId, X = 10, Y = 42, Width = 45, Align = Align.Center });
            s.Fields.Add(new FieldLayout { Key = Field.Description, X = 40, Y = 53, Width = 110, Align = Align.Right, Enabled = false });
            s.Fields.Add(new FieldLayout { Key = Field.Amount, X = 8, Y = 64, Width = 48, Align = Align.Center, Prefix = "#", Suffix = "#" });
            return s;
        }

        public static Settings Load()
        {
            Settings s = Default();
            string xml = null;
            try { xml = clsOption.OptionValueReturn(OptionName, clsOption.Option_Type.Text); }
            catch (Exception ex) { clsErrorLog.Write(ex, "خواندن تنظیمات چاپ چک"); }
            if (string.IsNullOrWhiteSpace(xml)) return s;
            try
            {
                XElement root = XElement.Parse(xml);
                CultureInfo inv = CultureInfo.InvariantCulture;
                Func<string, string, string> a = (n, d) => (string)root.Attribute(n) ?? d;
                s.Printer = a("printer", "");
                s.Feed = (Feed)int.Parse(a("feed", "0"), inv);
                s.Rotation = (Rotation)int.Parse(a("rotation", "0"), inv);
                s.OffsetX = float.Parse(a("ox", "0"), inv);
                s.OffsetY = float.Parse(a("oy", "0"), inv);
                s.FontName = a("font", s.FontName);
                s.FontSize = float.Parse(a("size", "10"), inv);
                s.Bold = a("bold", "1") == "1";
                s.MonthWord = a("monthWord", "0") == "1";
                s.DayFirst = a("dayFirst", "0") == "1";
                s.DateSeparator = a("sep", "/");
                s.BackImage = a("back", "");
                foreach (XElement f in root.Elements("f"))
                {
                    Field key;
                    if (!Enum.TryParse((string)f.Attribute("k"), out key)) continue;
                    FieldLayout l = s[key];
                    l.Enabled = (string)f.Attribute("on") == "1";
                    l.X = float.Parse((string)f.Attribute("x"), inv);
                    l.Y = float.Parse((string)f.Attribute("y"), inv);
                    l.Width = float.Parse((string)f.Attribute("w"), inv);
                    l.FontSize = float.Parse((string)f.Attribute("s") ?? "0", inv);
                    l.Align = (Align)int.Parse((string)f.Attribute("a") ?? "0", inv);
                    l.Prefix = (string)f.Attribute("pre") ?? "";
                    l.Suffix = (string)f.Attribute("suf") ?? "";
                }
            }
            catch (Exception ex)
            {
                // A damaged layout gives the default one rather than stopping the print.
                clsErrorLog.Write(ex, "خواندن تنظیمات چاپ چک");
                return Default();
            }
            return s;
        }

        public static void Save(Settings s)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            XElement root = new XElement("sayad",
                new XAttribute("printer", s.Printer ?? ""), new XAttribute("feed", (int)s.Feed), new XAttribute("rotation", (int)s.Rotation),
                new XAttribute("ox", s.OffsetX.ToString(inv)), new XAttribute("oy", s.OffsetY.ToString(inv)),
                new XAttribute("font", s.FontName ?? "Tahoma"), new XAttribute("size", s.FontSize.ToString(inv)),
                new XAttribute("bold", s.Bold ? "1" : "0"), new XAttribute("monthWord", s.MonthWord ? "1" : "0"),
                new XAttribute("dayFirst", s.DayFirst ? "1" : "0"), new XAttribute("sep", s.DateSeparator ?? ""),
                new XAttribute("back", s.BackImage ?? ""),
                s.Fields.Select(f => new XElement("f", new XAttribute("k", f.Key.ToString()), new XAttribute("on", f.Enabled ? "1" : "0"),
                    new XAttribute("x", f.X.ToString(inv)), new XAttribute("y", f.Y.ToString(inv)), new XAttribute("w", f.Width.ToString(inv)),
                    new XAttribute("s", f.FontSize.ToString(inv)), new XAttribute("a", (int)f.Align),
                    new XAttribute("pre", f.Prefix ?? ""), new XAttribute("suf", f.Suffix ?? ""))));
            clsOption.OptionValueSetValue(OptionName, clsOption.Option_Type.Text, root.ToString(SaveOptions.DisableFormatting));
        }

        // ---------------- words ----------------

        private static readonly string[] Ones = { "", "یک", "دو", "سه", "چهار", "پنج", "شش", "هفت", "هشت", "نه", "ده", "یازده", "دوازده", "سیزده", "چهارده", "پانزده", "شانزده", "هفده", "هجده", "نوزده" };
        private static readonly string[] Tens = { "", "", "بیست", "سی", "چهل", "پنجاه", "شصت", "هفتاد", "هشتاد", "نود" };
        private static readonly string[] Hundreds = { "", "صد", "دویست", "سیصد", "چهارصد", "پانصد", "ششصد", "هفتصد", "هشتصد", "نهصد" };
        private static readonly string[] Scales = { "", "هزار", "میلیون", "میلیارد", "هزار میلیارد", "میلیون میلیارد", "میلیارد میلیارد" };
        public static readonly string[] MonthNames = { "فروردین", "اردیبهشت", "خرداد", "تیر", "مرداد", "شهریور", "مهر", "آبان", "آذر", "دی", "بهمن", "اسفند" };

        private static string Below1000(int n)
        {
            List<string> parts = new List<string>();
            if (n >= 100) { parts.Add(Hundreds[n / 100]); n %= 100; }
            if (n >= 20) { parts.Add(Tens[n / 10]); n %= 10; }
            if (n > 0) parts.Add(Ones[n]);
            return string.Join(" و ", parts);
        }

        /// <summary>The number in Persian words: 1250 gives "یک هزار و دویست و پنجاه".</summary>
        public static string NumberWords(long number)
        {
            if (number == 0) return "صفر";
            if (number < 0) return "منفی " + NumberWords(number == long.MinValue ? long.MaxValue : -number);
            List<string> parts = new List<string>();
            for (int scale = 0; number > 0; scale++, number /= 1000)
            {
                int group = (int)(number % 1000);
                if (group == 0) continue;
                parts.Insert(0, Below1000(group) + (Scales[scale].Length > 0 ? " " + Scales[scale] : ""));
            }
            return string.Join(" و ", parts);
        }

        /// <summary>An amount in words as written on a cheque; the unit is added by the caller.</summary>
        public static string AmountWords(long amount)
        {
            return NumberWords(amount);
        }

        /// <summary>Ordinal in words: 1 "یکم", 3 "سوم", 30 "سی‌ام", 15 "پانزدهم".</summary>
        private static string Ordinal(int n)
        {
            string w = NumberWords(n);
            if (w.EndsWith("سه")) return w.Substring(0, w.Length - 2) + "سوم";
            if (w.EndsWith("ی")) return w + "\u200Cام";
            return w + "م";
        }

        /// <summary>A Persian date in words: "پانزدهم اردیبهشت یک هزار و چهارصد و سه", without the year when asked.</summary>
        public static string DateWords(DateTime date, bool withYear)
        {
            PersianCalendar pc = new PersianCalendar();
            string text = Ordinal(pc.GetDayOfMonth(date)) + " " + MonthNames[pc.GetMonth(date) - 1];
            return withYear ? text + " " + NumberWords(pc.GetYear(date)) : text;
        }

        // ---------------- drawing ----------------

        private static string Digits(string text, Mode mode)
        {
            return mode == Mode.Persian ? clsDigits.Convert(text) : text;
        }

        /// <summary>The text of a field for this cheque, with its prefix and suffix; "" when there is nothing to print.</summary>
        public static string TextOf(Settings s, FieldLayout f, CheckData data, Mode mode)
        {
            string body;
            switch (f.Key)
            {
                case Field.Date:
                    if (!data.Date.HasValue) return "";
                    PersianCalendar pc = new PersianCalendar();
                    DateTime d = data.Date.Value;
                    string day = pc.GetDayOfMonth(d).ToString("00"), year = pc.GetYear(d).ToString("0000");
                    string month = s.MonthWord ? MonthNames[pc.GetMonth(d) - 1] : pc.GetMonth(d).ToString("00");
                    string sep = s.DateSeparator ?? "";
                    body = s.DayFirst ? day + sep + month + sep + year : year + sep + month + sep + day;
                    break;
                case Field.DateWords: body = data.Date.HasValue ? DateWords(data.Date.Value, true) : ""; break;
                case Field.Amount: body = data.Amount > 0 ? data.Amount.ToString("#,0", CultureInfo.InvariantCulture) : ""; break;
                case Field.AmountWords: body = data.Amount > 0 ? AmountWords(data.Amount) : ""; break;
                case Field.Payee: body = data.Payee ?? ""; break;
                case Field.PayeeId: body = data.PayeeId ?? ""; break;
                default: body = data.Description ?? ""; break;
            }
            if (body.Length == 0) return "";
            return Digits((f.Prefix ?? "") + body + (f.Suffix ?? ""), mode);
        }

        private static Font FontOf(Settings s, FieldLayout f)
        {
            float size = f.FontSize > 0 ? f.FontSize : (s.FontSize > 0 ? s.FontSize : 10f);
            try { return new Font(string.IsNullOrEmpty(s.FontName) ? "Tahoma" : s.FontName, size, s.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point); }
            catch (ArgumentException) { return new Font("Tahoma", size, s.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point); }
        }

        /// <summary>The box a field takes on the leaf, in millimetres and without the offsets; the graphics must draw in millimetres.</summary>
        public static RectangleF FieldBox(Graphics g, Settings s, FieldLayout f)
        {
            using (Font font = FontOf(s, f))
            {
                float height = font.GetHeight(g);
                return new RectangleF(f.X, f.Y, Math.Max(5f, f.Width), height);
            }
        }

        /// <summary>
        /// Draws the leaf on graphics that work in millimetres with the leaf's top left at 0,0: the
        /// back image (when the layout names one that exists) and a frame, then every enabled field,
        /// moved by the offsets. The selected field gets a box.
        /// </summary>
        public static void DrawLeaf(Graphics g, Settings s, CheckData data, Mode mode, Field? selected)
        {
            RectangleF leaf = new RectangleF(0, 0, LeafWidth, LeafHeight);
            g.FillRectangle(Brushes.White, leaf);
            if (!string.IsNullOrEmpty(s.BackImage) && File.Exists(s.BackImage))
            {
                try { using (Image img = Image.FromFile(s.BackImage)) g.DrawImage(img, leaf); }
                catch (Exception) { }
            }
            using (Pen frame = new Pen(Color.FromArgb(148, 163, 184), 0.3f)) g.DrawRectangle(frame, 0, 0, LeafWidth, LeafHeight);
            DrawFields(g, s, data, mode, selected);
        }

        private static void DrawFields(Graphics g, Settings s, CheckData data, Mode mode, Field? selected)
        {
            foreach (FieldLayout f in s.Fields)
            {
                if (!f.Enabled) continue;
                RectangleF box = FieldBox(g, s, f);
                box.Offset(s.OffsetX, s.OffsetY);
                if (selected.HasValue && selected.Value == f.Key)
                    using (Pen p = new Pen(Color.FromArgb(13, 148, 136), 0.4f)) g.DrawRectangle(p, box.X, box.Y, box.Width, box.Height);
                string text = TextOf(s, f, data, mode);
                if (text.Length == 0) continue;
                using (Font font = FontOf(s, f))
                using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.DirectionRightToLeft))
                {
                    sf.LineAlignment = StringAlignment.Center;
                    // With right-to-left text, Near is the right edge.
                    sf.Alignment = f.Align == Align.Right ? StringAlignment.Near : f.Align == Align.Left ? StringAlignment.Far : StringAlignment.Center;
                    g.DrawString(text, font, Brushes.Black, box, sf);
                }
            }
        }

        /// <summary>Prints (or previews) one cheque with the layout: the fields only, never the back image.</summary>
        public static void Print(Settings s, CheckData data, bool preview, IWin32Window owner)
        {
            Print(s, data, preview, owner, false);
        }

        /// <summary>A test print of the sample cheque on plain paper, with the leaf's frame to lay the leaf on.</summary>
        public static void PrintTest(Settings s, bool preview, IWin32Window owner)
        {
            Print(s, CheckData.Sample(), preview, owner, true);
        }

        private static void Print(Settings s, CheckData data, bool preview, IWin32Window owner, bool frame)
        {
            using (PrintDocument doc = new PrintDocument())
            {
                doc.DocumentName = "چک صیادی";
                if (!string.IsNullOrEmpty(s.Printer)) doc.PrinterSettings.PrinterName = s.Printer;
                doc.PrintPage += (sender, e) =>
                {
                    Graphics g = e.Graphics;
                    g.PageUnit = GraphicsUnit.Millimeter;
                    float paperWidth = e.PageBounds.Width * 25.4f / 100f;
                    bool turned = s.Rotation == Rotation.Quarter || s.Rotation == Rotation.ThreeQuarters;
                    float across = turned ? LeafHeight : LeafWidth;
                    float left = s.Feed == Feed.Right ? paperWidth - across : s.Feed == Feed.Left ? 0 : (paperWidth - across) / 2f;
                    g.TranslateTransform(left, 0);
                    switch (s.Rotation)
                    {
                        case Rotation.Quarter: g.TranslateTransform(LeafHeight, 0); g.RotateTransform(90); break;
                        case Rotation.Half: g.TranslateTransform(LeafWidth, LeafHeight); g.RotateTransform(180); break;
                        case Rotation.ThreeQuarters: g.TranslateTransform(0, LeafWidth); g.RotateTransform(270); break;
                    }
                    if (frame) using (Pen p = new Pen(Color.Black, 0.2f)) g.DrawRectangle(p, 0, 0, LeafWidth, LeafHeight);
                    DrawFields(g, s, data, Mode.Persian, null);
                };
                try
                {
                    if (preview)
                        using (PrintPreviewDialog dialog = new PrintPreviewDialog { Document = doc, Width = 900, Height = 600 })
                            dialog.ShowDialog(owner);
                    else
                        doc.Print();
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "چاپ چک");
                    AppMessageBox.Show("چاپ انجام نشد: " + ex.Message, "چاپ چک", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
