/*
 * Renders letters for printing and preview. On Windows, RTF bodies, headers and footers are laid
 * out through the RichEdit EM_FORMATRANGE message, either into enhanced metafiles or straight onto
 * a Graphics. Under Mono they are drawn as plain text instead. Paper sizes arrive in millimetres
 * and become hundredths of an inch, the world unit of every drawing routine here, and then twips
 * for RichEdit. PageCount calls BodyPage repeatedly, passing each page's first unprinted character
 * into the next call, while Render layers the first page of a letter into a bitmap: background or
 * dashed body frame, header captions, header and footer zones, body text or form fields, floating
 * fields, watermark and cancellation stamp.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BellaVan.Letters
{
    /// <summary>چاپ و پیش‌نمایش نامه: رندر متن RTF به Metafile و Bitmap.</summary>
    internal static class LetterPrint
    {
        /// <summary>
        /// Type.GetType("Mono.Runtime") is non-null only under Mono. This flag switches PageOf and
        /// FormatInto from the native RichEdit/GDI path to the DrawPlain bitmap fallback.
        /// </summary>
        private static readonly bool mono = Type.GetType("Mono.Runtime") != null;

        /// <summary>
        /// Matches the Win32 RECT layout. Inside FORMATRANGE its values are twips.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT { public int Left, Top, Right, Bottom; }

        /// <summary>
        /// A cpMax of -1 asks RichEdit to format up to the end of the text.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CHARRANGE { public int cpMin, cpMax; }

        /// <summary>
        /// Passed by ref to SendMessage, so the field order must match the native FORMATRANGE
        /// exactly; reordering would make RichEdit read the wrong rectangles or handles.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct FORMATRANGE
        {
            public IntPtr hdc;
            public IntPtr hdcTarget;
            public RECT rc;
            public RECT rcPage;
            public CHARRANGE chrg;
        }

        private const int EM_FORMATRANGE = 0x0439;
        /// <summary>
        /// The ref overload sends a real layout request; the IntPtr overload below sends a null
        /// lParam, which EM_FORMATRANGE uses to free its cached formatting data.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref FORMATRANGE lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Used with LOGPIXELSX in FormatInto to read the logical horizontal dpi of the target
        /// device context.
        /// </summary>
        [DllImport("gdi32.dll")] private static extern int GetDeviceCaps(IntPtr hdc, int index);
        [DllImport("gdi32.dll")] private static extern int SetMapMode(IntPtr hdc, int mode);
        [DllImport("gdi32.dll")] private static extern bool SetWindowExtEx(IntPtr hdc, int x, int y, out SIZE old);
        [DllImport("gdi32.dll")] private static extern bool SetViewportExtEx(IntPtr hdc, int x, int y, out SIZE old);
        private const int LOGPIXELSX = 88;
        private const int MM_ANISOTROPIC = 8;
        [StructLayout(LayoutKind.Sequential)]
        private struct SIZE { public int cx, cy; }

        #region واحدها

        /// <summary>میلی‌متر به صدم اینچ.</summary>
        public static float Hundredths(decimal mm)
        {
            // 1 inch is 25.4 mm, so for example 210 mm becomes 210 / 25.4 × 100 ≈ 826.77
            // hundredths.
            return (float)mm / 25.4f * 100f;
        }

        /// <summary>
        /// Maps the stored byte code to a PaperKind; any code not listed, including 0, yields
        /// PaperKind.Custom.
        /// </summary>
        public static PaperKind KindOf(byte kind)
        {
            switch (kind)
            {
                case 1: return PaperKind.A4;
                case 2: return PaperKind.A5;
                case 4: return PaperKind.B5;
                case 3: return PaperKind.Letter;
                default: return PaperKind.Custom;
            }
        }

        #endregion

        #region رندر

        /// <summary>تصویر زمینهٔ قالب کاغذ، با کش بر پایهٔ آرایهٔ بایت‌ها.</summary>
        private static readonly System.Collections.Generic.Dictionary<byte[], Image> imageCache
            = new System.Collections.Generic.Dictionary<byte[], Image>();

        /// <summary>
        /// The cache key is the byte array itself, compared by reference, so only the same array
        /// instance hits the cache and an equal copy is decoded again. A failed decode is cached as
        /// null, so that array is not decoded a second time.
        /// </summary>
        public static Image BackgroundOf(LetterPaper paper)
        {
            if (paper == null || paper.Background == null || paper.Background.Length == 0)
            {
                return null;
            }
            // The dictionary is its own lock, so concurrent callers cannot interleave lookup,
            // eviction and insertion.
            lock (imageCache)
            {
                Image cached;
                if (imageCache.TryGetValue(paper.Background, out cached))
                {
                    return cached;
                }
                Image image;
                try
                {
                    // Image.FromStream needs its stream for the image's lifetime, so the pixels
                    // are copied into a new Bitmap and both the stream and the source can be
                    // disposed at once.
                    using (MemoryStream stream = new MemoryStream(paper.Background))
                    using (Image source = Image.FromStream(stream))
                    {
                        image = new Bitmap(source);
                    }
                }
                catch (Exception)
                {
                    image = null;
                }
                // Eviction runs only when more than eight entries already exist: the ninth
                // distinct array is stored normally, the tenth disposes every cached image and
                // starts the cache over with one entry.
                if (imageCache.Count > 8)
                {
                    // بیش از هشت تصویر: کش آزاد و خالی می‌شود.
                    foreach (Image old in imageCache.Values.Where(i => i != null))
                    {
                        old.Dispose();
                    }
                    imageCache.Clear();
                }
                imageCache[paper.Background] = image;
                return image;
            }
        }

        /// <summary>یک صفحهٔ بدنه از متن از «from» تا پایان صفحه.</summary>
        public static Image BodyPage(RichTextBox box, LetterPaper paper, decimal top, decimal bottom, int from, out int next)
        {
            // The body width is the page width minus both side margins, and the height is the zone
            // between top and bottom, all in millimetres; for example 210 − 20 − 20 gives 170 mm.
            return PageOf(box, paper.PageWidth - paper.MarginLeft - paper.MarginRight, bottom - top, from, out next);
        }

        /// <summary>یک قطعهٔ متن در ابعاد دلخواه (سربرگ و پانویس) به Metafile.</summary>
        public static Image RtfBlock(string rtf, decimal widthMm, decimal heightMm)
        {
            // The temporary box is disposed after PageOf has finished recording. The result is
            // null when the block is too small or the RTF has no text.
            using (RichTextBox box = LetterFields.NewBox(rtf))
            {
                int next;
                return PageOf(box, widthMm, heightMm, 0, out next);
            }
        }

        /// <summary>تعداد صفحهٔ لازم برای متن با ابعاد و منطقه‌های داده شده.</summary>
        public static int PageCount(RichTextBox box, LetterPaper paper, LetterZones zones)
        {
            // Pages are counted by rendering each one and keeping only the returned next index.
            // BodyTop and BodyBottom are asked per page number, so the first page may have a
            // different body zone. Empty text still counts as one page, and the loop stops at 500
            // pages at most.
            int from = 0, page = 0;
            do
            {
                page++;
                int next;
                Image m = BodyPage(box, paper, zones.BodyTop(page), zones.BodyBottom(page), from, out next);
                if (m != null) { m.Dispose(); }
                from = next;
            } while (from < box.TextLength && page < 500);
            return page;
        }

        /// <summary>رندر متن از «from» به Metafile با EM_FORMATRANGE؛
        /// next نخستین نویسهٔ چاپ‌نشده است.</summary>
        private static Image PageOf(RichTextBox box, decimal widthMm, decimal heightMm, int from, out int next)
        {
            // Defaulting next to the text length means every early return reports all text as
            // consumed, which ends PageCount's loop.
            next = box.TextLength;
            float widthHundredths = Hundredths(widthMm);
            float heightHundredths = Hundredths(heightMm);
            // Zones narrower than 50 hundredths (about 12.7 mm), lower than 20 hundredths (about 5
            // mm), or starting past the end of the text produce no image.
            if (widthHundredths < 50 || heightHundredths < 20 || from >= box.TextLength)
            {
                return null;
            }
            if (mono)
            {
                // No RichEdit and no metafile recording under Mono: a 200 dpi bitmap of the text.
                Bitmap page = new Bitmap((int)(widthHundredths * 2), (int)(heightHundredths * 2));
                using (Graphics g = Graphics.FromImage(page))
                {
                    // With two bitmap pixels per hundredth, DrawPlain can draw in hundredths; a
                    // 170 mm body is 669.29 hundredths, so the bitmap is 1338 pixels wide.
                    g.ScaleTransform(2f, 2f);
                    next = DrawPlain(g, box, from, new RectangleF(0, 0, widthHundredths, heightHundredths));
                }
                // If nothing fitted, the rest of the text counts as consumed so callers looping on
                // next cannot stall.
                if (next <= from) next = box.TextLength;
                return page;
            }
            Metafile metafile;
            // The screen device context is the metafile's reference device, so the frame is given
            // in its pixels; 669.29 hundredths at 96 dpi is about 642.5 pixels.
            using (Graphics probe = Graphics.FromHwnd(IntPtr.Zero))
            {
                float nativeDpi = probe.DpiX;
                IntPtr probeDc = probe.GetHdc();
                try
                {
                    metafile = new Metafile(probeDc,
                        new RectangleF(0, 0, widthHundredths * nativeDpi / 100f, heightHundredths * nativeDpi / 100f),
                        MetafileFrameUnit.Pixel, EmfType.EmfOnly);
                }
                finally
                {
                    // The HDC must be released before the probe Graphics is disposed at the end of
                    // the using block.
                    probe.ReleaseHdc(probeDc);
                }
            }

            // Drawing on a Graphics made from the metafile records into it; disposing that
            // Graphics ends the recording before the metafile is returned.
            using (Graphics graphics = Graphics.FromImage(metafile))
            {
                IntPtr dc = graphics.GetHdc();
                try
                {
                    FORMATRANGE range = new FORMATRANGE();
                    range.hdc = dc;
                    // The same DC serves as render target and measuring device, so line breaks are
                    // computed for the metafile itself.
                    range.hdcTarget = dc;
                    // Both rectangles are in twips from the metafile origin, so the text fills the
                    // whole frame.
                    range.rc = new RECT { Left = 0, Top = 0, Right = Twips(widthHundredths), Bottom = Twips(heightHundredths) };
                    range.rcPage = range.rc;
                    range.chrg = new CHARRANGE { cpMin = from, cpMax = -1 };
                    // A wParam of 1 makes RichEdit draw, and the return value is the index of the
                    // first character that did not fit.
                    next = (int)SendMessage(box.Handle, EM_FORMATRANGE, (IntPtr)1, ref range);
                    // This releases RichEdit's cached formatting data after the page has been
                    // drawn.
                    SendMessage(box.Handle, EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero);
                }
                finally
                {
                    graphics.ReleaseHdc(dc);
                }
            }
            // A result not past from means no progress, for example content too tall for the zone,
            // so the rest is treated as consumed to prevent an endless PageCount loop.
            if (next <= from)
            {
                next = box.TextLength;
            }
            return metafile;
        }

        /// <summary>کوچک کردن اندازهٔ قلم یک فیلد تا متن در جعبهٔ آن جا شود.</summary>
        public static float FitSize(string text, FormItem item)
        {
            // A size of zero or less falls back to 10 pt. The target box is W − 1 mm wide (at
            // least 2 mm) and H + 0.5 mm high.
            float size = (float)(item.Size <= 0 ? 10M : item.Size);
            if (string.IsNullOrEmpty(text) || item.W <= 0 || item.H <= 0)
            {
                return size;
            }
            float widthMm = Math.Max(2, (float)item.W - 1);
            float heightMm = (float)item.H + 0.5f;
            FontStyle style = item.Bold ? FontStyle.Bold : FontStyle.Regular;
            try
            {
                using (Bitmap probe = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(probe))
                {
                    graphics.PageUnit = GraphicsUnit.Point;
                    // At most eight passes, and never below 5 pt. Each pass shrinks by the tighter
                    // of the width and height ratios times 0.98, floors to a half point, and drops
                    // at least 0.5 pt.
                    for (int pass = 0; pass < 8 && size > 5; pass++)
                    {
                        using (Font font = SafeFont(item.Font, size, style))
                        {
                            // The huge layout width prevents wrapping, so the measured width is
                            // that of a single line; points become millimetres through 25.4/72.
                            SizeF mm = graphics.MeasureString(text, font, 100000, StringFormat.GenericTypographic);
                            float widthMm1 = mm.Width * 25.4f / 72f;
                            // Height is the font's line height rather than the measured string, so
                            // the check is per line whatever the text contains.
                            float heightMm1 = font.GetHeight(graphics) * 25.4f / 72f;
                            if (widthMm1 <= widthMm && heightMm1 <= heightMm)
                            {
                                break;
                            }
                            float ratio = Math.Min(
                                widthMm1 > widthMm ? widthMm / widthMm1 : 1f,
                                heightMm1 > heightMm ? heightMm / heightMm1 : 1f);
                            // For example, 12 pt text measuring 60 mm in a 40 mm box gives a ratio
                            // of 0.667; 12 × 0.667 × 0.98 × 2 = 15.68, floored to 15 and halved,
                            // is 7.5 pt.
                            float next = (float)Math.Floor(size * ratio * 0.98f * 2) / 2f;
                            size = Math.Max(5, Math.Min(next, size - 0.5f));
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any measuring failure returns the unshrunk size.
                return (float)(item.Size <= 0 ? 10M : item.Size);
            }
            return size;
        }

        /// <summary>نسخهٔ بی‌سربرگ، بی‌پانویس و بی‌واترمارک، بدون شماره و تاریخ و پیوست.</summary>
        public static LetterPaper Bare(LetterPaper paper)
        {
            if (paper == null)
            {
                return null;
            }
            // Only the object returned by Clone is changed.
            LetterPaper bare = paper.Clone();
            bare.HeaderRtf = bare.FooterRtf = "";
            bare.WatermarkText = "";
            // A coordinate of -1 makes DrawHeaderItem return early, which hides the number, date
            // and attachment.
            bare.NumberX = bare.NumberY = bare.DateX = bare.DateY = bare.AttachX = bare.AttachY = -1;
            return bare;
        }

        /// <summary>خطوط یک فیلد با فاصلهٔ عمودی هر خط. در طراحی نام فیلد،
        /// در چاپ و پیش‌نمایش مقدار آن.</summary>
        public static System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, decimal>> ItemLines(
            LetterPage page, FormItem item, bool design)
        {
            // Each entry pairs a text with a vertical offset in millimetres that DrawItems adds to
            // item.Y.
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, decimal>> lines
                = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, decimal>>();
            // Null Values or Members become empty collections, so later lookups never dereference
            // null.
            System.Collections.Generic.Dictionary<string, string> values = page.Values ?? new System.Collections.Generic.Dictionary<string, string>();
            System.Collections.Generic.List<LetterMember> members = page.Members ?? new System.Collections.Generic.List<LetterMember>();
            // Rows of zero or less still give one row. A row whose text is empty is skipped, but
            // later rows keep their offset of RowStep × row.
            int capacity = Math.Max(1, item.Rows);
            for (int row = 0; row < capacity; row++)
            {
                string text = ItemText(item, row, values, members, design);
                if (string.IsNullOrEmpty(text))
                {
                    continue;
                }
                // Only single-row fields outside design mode are split on newlines; in design mode
                // or with several rows the text stays one entry.
                if (capacity == 1 && !design && text.IndexOf('\n') >= 0)
                {
                    // فیلد چندخطی: هر خط جدا، با گام قلم×۱٫۲۵ به‌اضافهٔ فاصلهٔ فهرست.
                    decimal step = ((item.Size <= 0 ? 10M : item.Size) * 1.25M + (decimal)page.ListGap) * 254M / 720M;
                    string[] lines1 = text.Replace("\r", "").Split('\n');
                    for (int i = 0; i < lines1.Length; i++)
                    {
                        // Blank lines add no entry but still advance i, so a blank line leaves a
                        // gap of one step.
                        if (lines1[i].Trim().Length > 0)
                        {
                            lines.Add(new System.Collections.Generic.KeyValuePair<string, decimal>(lines1[i], step * i));
                        }
                    }
                    continue;
                }
                lines.Add(new System.Collections.Generic.KeyValuePair<string, decimal>(text, item.RowStep * row));
            }
            return lines;
        }

        /// <summary>متن یک فیلد فرم در یک ردیف (پایان = خالی) - چاپ و پیش‌نمایش.</summary>
        public static string FormItemText(LetterPage page, FormItem item, int row)
        {
            // Design mode is off, so the result is a value, not a field name; for multi-row fields
            // a row past the last member yields an empty string.
            return ItemText(item, row,
                page.Values ?? new System.Collections.Generic.Dictionary<string, string>(),
                page.Members ?? new System.Collections.Generic.List<LetterMember>(), false);
        }

        /// <summary>کشیدن فیلدهای فرم در مختصات صدم اینچ.</summary>
        public static void DrawForm(Graphics g, LetterPage page, PointF offset, bool design)
        {
            // The offset is subtracted from every position, so callers can draw a region of the
            // page at their own origin.
            DrawItems(g, page, page.Items, offset, design);
        }

        /// <param name="design">طراحی: نام فیلد به جای مقدار.</param>
        private static void DrawItems(Graphics g, LetterPage page, System.Collections.Generic.List<FormItem> items, PointF offset, bool design)
        {
            if (items == null)
            {
                return;
            }
            foreach (FormItem item in items)
            {
                float size = (float)(item.Size <= 0 ? 10M : item.Size);
                using (Font font = WorldFont(item.Font, size, item.Bold ? FontStyle.Bold : FontStyle.Regular))
                using (StringFormat format = new StringFormat(StringFormatFlags.DirectionRightToLeft))
                {
                    // Align 1 is centred and 2 is Far; any other value is Near. With the
                    // right-to-left flag, Near is the right edge of the box.
                    format.Alignment = item.Align == 1 ? StringAlignment.Center : item.Align == 2 ? StringAlignment.Far : StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    // متن بلند در جعبهٔ تنگ کوتاه می‌شود.
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    foreach (System.Collections.Generic.KeyValuePair<string, decimal> line in ItemLines(page, item, design))
                    {
                        // X and Y plus the line's offset are converted from millimetres to
                        // hundredths; each line gets the item's full W × H box, with text centred
                        // vertically.
                        RectangleF box = new RectangleF(
                            Hundredths(item.X) - offset.X, Hundredths(item.Y + line.Value) - offset.Y,
                            Hundredths(item.W), Hundredths(item.H));
                        // ارقام فارسی؛ در طراحی اندازهٔ قلم ثابت می‌ماند.
                        string text = clsDigits.Convert(line.Key);
                        // Outside design mode, each line is shrunk separately until it fits the
                        // box.
                        float drawSize = design ? (float)(item.Size <= 0 ? 10M : item.Size) : FitSize(text, item);
                        using (Font lineFont = WorldFont(item.Font, drawSize, item.Bold ? FontStyle.Bold : FontStyle.Regular))
                        {
                            g.DrawString(text, lineFont, Brushes.Black, box, format);
                        }
                    }
                }
            }
        }

        private static string ItemText(FormItem item, int row, System.Collections.Generic.Dictionary<string, string> values,
            System.Collections.Generic.List<LetterMember> members, bool design)
        {
            // A field with no Field name shows its static Text on row 0 only.
            if (string.IsNullOrEmpty(item.Field))
            {
                return row == 0 ? item.Text : "";
            }
            if (design)
            {
                // طراحی: نام فیلد، با شمارهٔ ردیف برای فیلد چندردیفی.
                return item.Rows > 1 ? item.Field + " " + (row + 1) : item.Field;
            }
            string value;
            // For multi-row fields, row n reads the nth member, then falls back to the page-level
            // value, then to an empty string.
            if (item.Rows > 1)
            {
                // ردیف متناظر از اعضا، با بازگشت به مقدار تکی.
                if (row >= members.Count)
                {
                    return "";
                }
                LetterMember member = members[row];
                if (item.Field == "ردیف")
                {
                    // This field name returns the member's Row number formatted with the invariant
                    // culture.
                    return member.Row.ToString(CultureInfo.InvariantCulture);
                }
                return member.Values.TryGetValue(item.Field, out value) ? value
                    : values.TryGetValue(item.Field, out value) ? value : "";
            }
            // For single-row fields the page-level value wins, and the first member's value is
            // used only when the page has none.
            if (values.TryGetValue(item.Field, out value))
            {
                return value;
            }
            // بدون مقدار تکی: مقدار عضو نخست.
            return members.Count > 0 && members[0].Values.TryGetValue(item.Field, out value) ? value : "";
        }

        private static int Twips(float hundredths)
        {
            // 1440 twips make an inch, so each hundredth is 14.4 twips; for example 669.29
            // hundredths round to 9638.
            return (int)Math.Round(hundredths * 14.4f);
        }

        private static void DrawHeader(Graphics g, LetterPage page, LetterPaper paper, PointF offset)
        {
            // Number, date and attachment share one bold font, the header font size, with 10 pt as
            // the default.
            float size = (float)(paper.HeaderFontSize <= 0 ? 10M : paper.HeaderFontSize);
            using (Font font = WorldFont(paper.HeaderFont, size, FontStyle.Bold))
            using (StringFormat format = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap))
            {
                // With the right-to-left flag, Near starts the text at the right edge of its
                // rectangle.
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Near;
                DrawHeaderItem(g, font, format, paper, "شماره:", page.Number, paper.NumberX, paper.NumberY, offset);
                DrawHeaderItem(g, font, format, paper, "تاریخ:", page.Date, paper.DateX, paper.DateY, offset);
                DrawHeaderItem(g, font, format, paper, "پیوست:", page.Attachment, paper.AttachX, paper.AttachY, offset);
            }
        }

        private static void DrawHeaderItem(Graphics g, Font font, StringFormat format, LetterPaper paper,
            string caption, string value, decimal xMm, decimal yMm, PointF offset)
        {
            // A negative coordinate switches the item off; Bare sets all three to -1.
            if (xMm < 0 || yMm < 0)
            {
                return;
            }
            value = clsDigits.Convert(value ?? "");
            // With labels on, the caption is drawn even when the value is empty, because only
            // whitespace-only text is skipped.
            string text = paper.ShowHeaderLabels ? caption + " " + value : value;
            if (text.Trim().Length == 0)
            {
                return;
            }
            float x = Hundredths(xMm) - offset.X;
            float y = Hundredths(yMm) - offset.Y;
            // The 4-inch rectangle extends leftward from x, so x marks the right edge where the
            // right-to-left text begins; its height is 1.6 times the font size in world units.
            float width = 400;
            g.DrawString(text, font, Brushes.Black,
                new RectangleF(x - width, y, width, font.Size * 1.6f), format);
        }

        private static void DrawCancelled(Graphics g, SizeF pageSize, PointF offset)
        {
            // The transform is saved and restored, so the translation to the page centre and the
            // −30° rotation do not affect later drawing.
            GraphicsState state = g.Save();
            try
            {
                g.TranslateTransform(pageSize.Width / 2 - offset.X, pageSize.Height / 2 - offset.Y);
                g.RotateTransform(-30);
                // 60 pt Tahoma in red at alpha 70 lets the text underneath remain readable.
                using (Font font = WorldFont("Tahoma", 60, FontStyle.Bold))
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(70, 220, 38, 38)))
                using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    g.DrawString("باطل شد", font, brush, PointF.Empty, format);
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>قلم با واحد World که اندازه‌اش از امتیاز به صدم اینچ
        /// تبدیل شده، با جانشین Tahoma.</summary>
        private static Font WorldFont(string family, float points, FontStyle style)
        {
            // Points become hundredths of an inch through ÷72 × 100, so 12 pt is about 16.67.
            // Because the unit is World, the font follows the Graphics transform, such as Render's
            // scale.
            float size = points / 72f * 100f;
            try
            {
                return new Font(string.IsNullOrWhiteSpace(family) ? "Tahoma" : family, size, style, GraphicsUnit.World, 178);
            }
            catch (Exception)
            {
                // If the requested family cannot be created, the same size and style are used with
                // Tahoma.
                return new Font("Tahoma", size, style, GraphicsUnit.World, 178);
            }
        }

        /// <summary>قلم با واحد امتیاز و جانشین Tahoma.</summary>
        public static Font SafeFont(string family, float size, FontStyle style)
        {
            try
            {
                // Same fallback as WorldFont, but the size stays in points; FitSize measures with
                // it on a Graphics whose PageUnit is points.
                return new Font(string.IsNullOrWhiteSpace(family) ? "Tahoma" : family, size, style, GraphicsUnit.Point, 178);
            }
            catch (Exception)
            {
                return new Font("Tahoma", size, style, GraphicsUnit.Point, 178);
            }
        }
        #endregion

        /// <summary>پیش‌نمایش نامه‌ها.</summary>
        public static void Preview(IWin32Window owner, System.Collections.Generic.IList<LetterPage> pages, string title,
            Action<System.Collections.Generic.List<long>> printed)
        {
            // Only delegates; the pages, title and printed callback pass through unchanged.
            LetterStiPrint.Preview(owner, pages, title, printed);
        }

        /// <summary>برای نامه‌هایی که قالبشان تصویر زمینه دارد می‌پرسد که تصویر
        /// هم چاپ شود یا نه و پاسخ را روی صفحه‌ها می‌نشاند. انصراف = false.</summary>
        public static bool AskBackground(IWin32Window owner, string title, System.Collections.Generic.IList<LetterPage> pages)
        {
            // Only pages whose paper has a non-empty background image are asked about; if there
            // are none, the method returns true without showing a dialog.
            System.Collections.Generic.List<LetterPage> withBackground = pages
                .Where(p => p.Paper != null && p.Paper.Background != null && p.Paper.Background.Length > 0).ToList();
            if (withBackground.Count == 0)
            {
                return true;
            }
            // The default button follows the first such page's PrintsBackground, and the one
            // answer applies to every page in the list.
            DialogResult answer = AppMessageBox.Show(owner,
                "قالب کاغذ این نامه تصویر زمینه (سربرگ یا فرم) دارد.\n\n" +
                "بله: تصویر هم چاپ شود (روی کاغذ سفید)\n" +
                "خیر: فقط نوشته‌ها چاپ شوند (روی کاغذ سربرگ‌دار یا فرم چاپی)",
                title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
                withBackground[0].PrintsBackground ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2);
            if (answer == DialogResult.Cancel)
            {
                // Cancel leaves PrintBackground untouched on every page.
                return false;
            }
            foreach (LetterPage page in withBackground)
            {
                page.PrintBackground = answer == DialogResult.Yes;
            }
            return true;
        }

        /// <summary>چاپ نامه‌ها.</summary>
        public static void Print(IWin32Window owner, System.Collections.Generic.IList<LetterPage> pages, string title,
            Action<System.Collections.Generic.List<long>> printed)
        {
            // Only delegates to LetterStiPrint.Print.
            LetterStiPrint.Print(owner, pages, title, printed);
        }

        #region رندر پیش‌نمایش

        /// <summary>رندر صفحهٔ نخست نامه به Bitmap (پیش‌نمایش و ذخیرهٔ تصویر).</summary>
        public static Bitmap Render(LetterPage page, int widthPx)
        {
            LetterPaper paper = page.Paper ?? LetterPaper.Plain();
            float pageWidth = Hundredths(paper.PageWidth);
            float pageHeight = Hundredths(paper.PageHeight);
            // The scale is pixels per hundredth, clamped to 0.2–4. For A4 (826.77 hundredths) at
            // 800 pixels it is about 0.968, giving a height of 1169.29 × 0.968 ≈ 1131 pixels.
            float scale = Math.Max(0.2f, Math.Min(4f, widthPx / pageWidth));
            // Each side is at least 10 pixels, so a tiny widthPx still yields a valid bitmap.
            int width = Math.Max(10, (int)Math.Round(pageWidth * scale));
            int height = Math.Max(10, (int)Math.Round(pageHeight * scale));
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            using (RichTextBox box = LetterFields.NewBox(page.Rtf))
            {
                g.Clear(Color.White);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // Pixel units scaled by scale let every drawing routine work in hundredths of an
                // inch.
                g.PageUnit = GraphicsUnit.Pixel;
                g.ScaleTransform(scale, scale);
                DrawPreviewPage(g, box, page, new SizeF(pageWidth, pageHeight), scale);
            }
            return bitmap;
        }

        /// <summary>کشیدن زمینه، سربرگ، بدنه، پانویس، واترمارک و مهر ابطال
        /// صفحهٔ نخست، هر قطعه در منطقهٔ خودش.</summary>
        private static void DrawPreviewPage(Graphics g, RichTextBox box, LetterPage page, SizeF pageSize, float k)
        {
            LetterPaper paper = page.Paper ?? LetterPaper.Plain();
            LetterZones zones = LetterZones.For(page, paper);
            // The total page count is passed to FilledHeader and FilledFooter; a form always
            // counts as one page.
            int pageCount = page.IsForm ? 1 : PageCount(box, paper, zones);
            float left = Hundredths(paper.MarginLeft);
            float right = pageSize.Width - Hundredths(paper.MarginRight);
            float bodyTop = Hundredths(zones.BodyTop(1));
            float bodyBottom = Hundredths(zones.BodyBottom(1));
            Image background = BackgroundOf(paper);
            if (background != null)
            {
                g.DrawImage(background, new RectangleF(0, 0, pageSize.Width, pageSize.Height));
            }
            else if (!page.IsForm)
            {
                // A pen width of 1/k stays one pixel after scaling. The dashed frame marks the
                // first page's body zone only when there is no background image and the page is
                // not a form.
                using (Pen pen = new Pen(Color.FromArgb(203, 213, 225), 1f / k) { DashStyle = DashStyle.Dash })
                {
                    g.DrawRectangle(pen, left, bodyTop, right - left, bodyBottom - bodyTop);
                }
            }
            // Drawing order sets the layering: the background comes first, and the watermark and
            // cancellation stamp come last, on top of the text.
            DrawHeader(g, page, paper, PointF.Empty);
            if (zones.HeaderOn(1))
            {
                // The header zone runs from HeaderTop to HeaderTop + HeaderH + 3 mm, between the
                // side margins.
                DrawZone(g, zones.FilledHeader(1, pageCount), left, Hundredths(paper.HeaderTop),
                    right, Hundredths(paper.HeaderTop + zones.HeaderH + 3), pageSize, k);
            }
            if (zones.FooterOn(1))
            {
                DrawZone(g, zones.FilledFooter(1, pageCount), left, Hundredths(zones.FooterTop),
                    right, Hundredths(zones.FooterTop + zones.FooterBoxH), pageSize, k);
            }
            if (page.IsForm)
            {
                // فرم: بدون بدنهٔ متنی، فقط فیلدها.
                DrawForm(g, page, PointF.Empty, false);
                DrawWatermark(g, paper, pageSize);
                if (page.Cancelled)
                {
                    DrawCancelled(g, pageSize, PointF.Empty);
                }
                return;
            }
            // The body is rendered only when the zone is more than 50 hundredths in each direction
            // and the box has text.
            if (right - left > 50 && bodyBottom - bodyTop > 50 && box.TextLength > 0)
            {
                // Formatting always starts at character 0, into the first page's body rectangle.
                FormatInto(g, box, left, bodyTop, right, bodyBottom, pageSize, k);
            }
            // فیلدهای شناور روی متن.
            DrawItems(g, page, page.Floating, PointF.Empty, false);
            DrawWatermark(g, paper, pageSize);
            if (page.Cancelled)
            {
                DrawCancelled(g, pageSize, PointF.Empty);
            }
        }

        private static void DrawZone(Graphics g, string rtf, float left, float top, float right, float bottom,
            SizeF pageSize, float k)
        {
            // Each zone builds and disposes its own box, and empty RTF draws nothing.
            using (RichTextBox box = LetterFields.NewBox(rtf))
            {
                if (box.TextLength > 0)
                {
                    FormatInto(g, box, left, top, right, bottom, pageSize, k);
                }
            }
        }

        private static void DrawWatermark(Graphics g, LetterPaper paper, SizeF pageSize)
        {
            // Nothing is drawn when the paper reports no watermark.
            if (!paper.HasWatermark)
            {
                return;
            }
            GraphicsState state = g.Save();
            try
            {
                // Translating to the page centre before rotating by −WatermarkAngle turns the text
                // about the middle of the page.
                g.TranslateTransform(pageSize.Width / 2, pageSize.Height / 2);
                g.RotateTransform(-(float)paper.WatermarkAngle);
                using (Font font = WorldFont(paper.WatermarkFont, (float)paper.WatermarkSize, paper.WatermarkBold ? FontStyle.Bold : FontStyle.Regular))
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(paper.WatermarkColor)))
                using (StringFormat format = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap)
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center
                })
                {
                    // The rectangle is twice the page width and centred on the origin, so long
                    // text with NoWrap is not clipped before rotation.
                    float width = pageSize.Width * 2;
                    float height = pageSize.Height;
                    g.DrawString(clsDigits.Convert(paper.WatermarkText), font, brush,
                        new RectangleF(-width / 2, -height / 2, width, height), format);
                }
            }
            finally
            {
                g.Restore(state);
            }
        }

        /// <summary>رندر متن در یک منطقه با EM_FORMATRANGE، با نگاشت
        /// MM_ANISOTROPIC برای مقیاس k؛ rcPage کل صفحه است.</summary>
        private static void FormatInto(Graphics g, RichTextBox box, float left, float top, float right, float bottom,
            SizeF pageSize, float k)
        {
            // Under Mono the DrawPlain result is discarded, because the zone simply shows what
            // fits.
            if (mono)
            {
                DrawPlain(g, box, 0, RectangleF.FromLTRB(left, top, right, bottom));
                return;
            }
            IntPtr dc = g.GetHdc();
            try
            {
                // RichEdit turns twips into logical units at this dpi. A window extent of dpi and
                // a viewport extent of 100k map those units to hundredths × k device pixels,
                // matching the Graphics scale. Example: 1440 twips at 96 dpi is 96 logical units,
                // which become 100k pixels, one inch. Max guards against a zero dpi.
                int logicalPixels = Math.Max(1, GetDeviceCaps(dc, LOGPIXELSX));
                int savedMap = SetMapMode(dc, MM_ANISOTROPIC);
                SIZE windowOld;
                SetWindowExtEx(dc, logicalPixels, logicalPixels, out windowOld);
                SIZE viewportOld;
                SetViewportExtEx(dc, (int)Math.Round(100f * k), (int)Math.Round(100f * k), out viewportOld);
                FORMATRANGE range = new FORMATRANGE();
                range.hdc = dc;
                range.hdcTarget = dc;
                // rc is the zone to fill, and rcPage is the whole page, both in twips from the
                // page origin.
                range.rc = new RECT { Left = Twips(left), Top = Twips(top), Right = Twips(right), Bottom = Twips(bottom) };
                range.rcPage = new RECT { Left = 0, Top = 0, Right = Twips(pageSize.Width), Bottom = Twips(pageSize.Height) };
                range.chrg = new CHARRANGE { cpMin = 0, cpMax = -1 };
                SendMessage(box.Handle, EM_FORMATRANGE, (IntPtr)1, ref range);
                SendMessage(box.Handle, EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero);
                // Extents and map mode are restored before ReleaseHdc, so GDI+ drawing that
                // follows on the same Graphics is not distorted.
                SetViewportExtEx(dc, viewportOld.cx, viewportOld.cy, out viewportOld);
                SetWindowExtEx(dc, windowOld.cx, windowOld.cy, out windowOld);
                SetMapMode(dc, savedMap);
            }
            finally
            {
                g.ReleaseHdc(dc);
            }
        }

        /// <summary>
        /// Mono has neither RichEdit's EM_FORMATRANGE nor the gdi32 mapping calls: the text from
        /// "from" is drawn in the font and alignment it starts with, in hundredths of an inch, up
        /// to the last whole line that fits. Returns the first character not drawn.
        /// </summary>
        private static int DrawPlain(Graphics g, RichTextBox box, int from, RectangleF zone)
        {
            // An empty selection at from exposes the font and alignment in effect there;
            // SelectionFont can be null, so the box font is the fallback.
            box.Select(from, 0);
            Font first = box.SelectionFont ?? box.Font;
            HorizontalAlignment align = box.SelectionAlignment;
            string text = box.Text.Substring(from);
            using (Font font = WorldFont(first.Name, first.SizeInPoints, first.Style))
            using (StringFormat format = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.LineLimit))
            {
                // The right-to-left flag swaps sides, so Left alignment maps to Far and any other
                // non-centre alignment maps to Near.
                format.Alignment = align == HorizontalAlignment.Center ? StringAlignment.Center
                    : align == HorizontalAlignment.Left ? StringAlignment.Far : StringAlignment.Near;
                int chars, lines;
                // LineLimit makes MeasureString count only the characters on lines that fit whole;
                // chars is where the next page starts.
                g.MeasureString(text, font, zone.Size, format, out chars, out lines);
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                // Only the measured prefix is drawn, so a partly visible line is left for the next
                // call.
                g.DrawString(text.Substring(0, chars), font, Brushes.Black, zone, format);
                return from + chars;
            }
        }
        #endregion
    }
}
