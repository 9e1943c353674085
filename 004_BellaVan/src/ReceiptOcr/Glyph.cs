using System.Collections.Generic;

namespace BellaVan.ReceiptOcr
{
    /// <summary>مستطیل پوشش یک گروه از پیکسل‌های همبسته.</summary>
    internal sealed class Blob
    {
        public int Id;
        public int X0, Y0, X1, Y1;
        public int Area;
        public byte Peak;
        /// <summary>
        /// Bounds are inclusive, so W and Hh add one and a single-pixel blob is 1 × 1.
        /// </summary>
        public int W { get { return X1 - X0 + 1; } }
        public int Hh { get { return Y1 - Y0 + 1; } }
        /// <summary>
        /// Stays -1 until the blob is assigned to a line.
        /// </summary>
        public int Line = -1;
    }

    /// <summary>مرز نهایی یک گلیف؛ Blobs بلاب‌هایی است که گلیف از ترکیبشان ساخته شده است.</summary>
    internal sealed class Glyph
    {
        public int X0, Y0, X1, Y1;
        public readonly List<Blob> Blobs = new List<Blob>();
        public byte[] Feature;
        public float Aspect;
        public GlyphRead Read;
        /// <summary>
        /// Inclusive bounds, as in Blob.
        /// </summary>
        public int W { get { return X1 - X0 + 1; } }
        public int Hh { get { return Y1 - Y0 + 1; } }
    }

    /// <summary>بخشی از یک خط متن با گلیف‌ها، رشته‌های عددی و کلمه‌هایش.</summary>
    internal sealed class Segment
    {
        public int X0, Y0, X1, Y1;
        public readonly List<Glyph> Glyphs = new List<Glyph>();
        public readonly List<NumberRun> Runs = new List<NumberRun>();
        public readonly List<OcrWord> Words = new List<OcrWord>();
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string Text = "";
        public TextLineBox Line;
    }

    /// <summary>یک خط متن با بلاب‌ها، گلیف‌ها و بخش‌هایش.</summary>
    internal sealed class TextLineBox
    {
        public int Index;
        public int Y0, Y1;
        public readonly List<Blob> Blobs = new List<Blob>();
        public readonly List<Glyph> Glyphs = new List<Glyph>();
        public readonly List<Segment> Segments = new List<Segment>();
        public int GlyphH;
        public int TallH;
    }

    /// <summary>یک کلمه‌ی OCR با میزان اطمینان.</summary>
    internal sealed class OcrWord
    {
        public int X0;
        public int X1;
        public float Conf;
        public string Text;
    }
}
