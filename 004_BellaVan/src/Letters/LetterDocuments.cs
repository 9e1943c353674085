/*
 * Defines data records for letters: LetterTitle for a numbered letter series, and LetterPaper for
 * a page layout. A page layout covers margins, positions of the number, date and attachment
 * labels, header and footer RTF, a watermark and a background image. Sizes and positions are
 * decimals in millimetres. LetterPaper works out the oriented page size from its stored width and
 * height, looks up standard sizes by paper-kind code, and provides the Kinds list of codes with
 * labels and a Plain default.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using Stimulsoft.Base;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Export;
using BellaVan.Classes;
using BellaVan.Forms_Report;
using Telerik.WinControls.Data;

namespace BellaVan.Letters
{
    public sealed class LetterTitle
    {
        public int Id;
        public string Name = "", Prefix = "", Description = "";
        public long StartNumber = 1;
        public int Letters;                       // نامه‌های صادرشده
        public override string ToString() { return Name; }
    }

    public sealed class LetterPaper
    {
        public int Id;
        public string Name = "";
        /// <summary>
        /// The defaults describe a portrait A4 sheet, kind PaperA4 at 210 × 297 mm, matching what
        /// StandardSize returns for that kind.
        /// </summary>
        public byte PaperKind = PaperA4;
        public decimal WidthMm = 210, HeightMm = 297;
        public decimal MarginTop = 45, MarginRight = 20, MarginBottom = 25, MarginLeft = 20;
        public bool ShowHeaderLabels = true;
        public decimal NumberX = 62, NumberY = 18, DateX = 62, DateY = 25, AttachX = 62, AttachY = 32;

        // سرنویس و پانویس
        public string HeaderFont = "Tahoma"; public decimal HeaderFontSize = 10;
        public string HeaderRtf = "", FooterRtf = "";
        public decimal HeaderTop = 10, FooterBottom = 10;
        public bool HeaderFirstPage = true;

        // واترمارک
        public string WatermarkText = "";
        public string WatermarkFont = "Tahoma";
        public decimal WatermarkSize = 80, WatermarkAngle = 45;
        public int WatermarkColor = (int)0x50808080;        // ARGB با شفافیت
        public bool WatermarkBold = true;
        public byte[] Background;                 // تصویر پس‌زمینه کاغذ
        public bool PrintBackground;              // گزینه صریح چاپ تصویر
        public bool Landscape;
        public bool IsDefault; public int Templates;

        /// <summary>
        /// PaperCustom is 9, not the next value in sequence, and StandardSize gives no size for it.
        /// </summary>
        public const byte PaperA4 = 1, PaperA5 = 2, PaperLetter = 3, PaperB5 = 4, PaperCustom = 9;

        // عرض و ارتفاع فیزیکی برگه: در حالت افقی عرض و ارتفاع جابه‌جا می‌شوند
        public decimal PageWidth { get { return Landscape ? Math.Max(WidthMm, HeightMm) : Math.Min(WidthMm, HeightMm); } }
        public decimal PageHeight { get { return Landscape ? Math.Min(WidthMm, HeightMm) : Math.Max(WidthMm, HeightMm); } }

        public bool HasHeader { get { return LetterFields.HasContent(HeaderRtf); } }
        public bool HasFooter { get { return LetterFields.HasContent(FooterRtf); } }
        public bool HasWatermark { get { return !string.IsNullOrWhiteSpace(WatermarkText); } }

        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the same Background byte array and an
        /// in-place change to its bytes shows in both; reassigning a field affects only one copy.
        /// </summary>
        public LetterPaper Clone() { return (LetterPaper)MemberwiseClone(); }
        public override string ToString() { return Name; }

        // ابعاد استاندارد کاغذ برای اندازه‌های ثابت — اندازه دلخواه از مقدار خام خوانده می‌شود
        public static bool StandardSize(byte kind, out decimal width, out decimal height)
        {
            switch (kind)
            {
                case PaperA4: width = 210; height = 297; return true;
                case PaperA5: width = 148; height = 210; return true;
                case PaperB5: width = 176; height = 250; return true;
                case PaperLetter: width = 215.9m; height = 279.4m; return true;
                default: width = 0; height = 0; return false;
            }
        }

        /// <summary>
        /// Pairs each kind code with a display label, and the Letter label rounds 215.9 × 279.4 to
        /// 216 × 279.
        /// </summary>
        public static readonly KeyValuePair<byte, string>[] Kinds = new KeyValuePair<byte, string>[]
        {
            new KeyValuePair<byte, string>(PaperA4, "A4 (۲۱۰ × ۲۹۷)"),
            new KeyValuePair<byte, string>(PaperA5, "A5 (۱۴۸ × ۲۱۰)"),
            new KeyValuePair<byte, string>(PaperB5, "B5 (۱۷۶ × ۲۵۰)"),
            new KeyValuePair<byte, string>(PaperLetter, "Letter (۲۱۶ × ۲۷۹)"),
            new KeyValuePair<byte, string>(PaperCustom, "اندازه دلخواه")
        };

        public static LetterPaper Plain()
        {
            // Every value except Name comes from the field initializers, giving a portrait A4 page
            // with the default margins and empty header, footer and watermark text.
            return new LetterPaper { Id = 0, Name = "A4 ساده" };
        }
    }
}
