using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace BellaVan.ReceiptOcr
{
    /// <summary>صفحه‌ی آماده برای خواندن: تصویر صاف‌شده، نقشه‌ی جوهر و چیدمان سطرها.</summary>
    internal sealed class PreparedPage
    {
        public ColorImage Image;
        public PageLayout Layout;
        /// <summary>چرخش اعمال‌شده (درجه): ۹۰ یا ۲۷۰ برای فیش خوابیده، به‌علاوه‌ی کجی.</summary>
        public double Rotation;
        /// <summary>بزرگ‌نمایی اعمال‌شده تا قد متن به اندازه‌ی خواندنی برسد.</summary>
        public double Scale = 1;
    }

    /// <summary>
    /// آماده‌سازی تصویر فیش: نقشه‌ی جوهر، بزرگ‌نمایی متن ریز، چرخاندن فیش خوابیده و صاف
    /// کردن کجی، ساختن سطرها و قطعه‌ها، و خواندن عددها با بانک نمونه‌ها.
    /// </summary>
    internal static class PagePreparer
    {
        /// <summary>متن کوتاه‌تر از این (پیکسل) بزرگ می‌شود تا رقم‌ها خوانا شوند.</summary>
        private const int MinTextHeight = 18;
        private const int TargetTextHeight = 28;

        public static PreparedPage Prepare(ColorImage image, GlyphBank bank)
        {
            double rotation = 0, scale = 1;
            var layout = PageLayout.Blobify(InkMap.Compute(image));
            if (layout.TextH > 0 && layout.TextH < MinTextHeight)
            {
                scale = Math.Min(3.0, TargetTextHeight / (double)layout.TextH);
                image = image.Transform(scale, 0);
                layout = PageLayout.Blobify(InkMap.Compute(image));
            }

            bool sideways;
            double skew = layout.EstimateSkew(out sideways);
            if (sideways)
            {
                // Which way the page lies is not known from the projection, so both quarter turns
                // are read and the one whose digits read more surely wins.
                var right = Turn(image, RotateFlipType.Rotate90FlipNone);
                var left = Turn(image, RotateFlipType.Rotate270FlipNone);
                var a = Finish(right, bank);
                var b = Finish(left, bank);
                bool useRight = Score(a) >= Score(b);
                var chosen = useRight ? a : b;
                chosen.Rotation = (useRight ? 90 : 270) + chosen.Rotation;
                chosen.Scale = scale;
                return chosen;
            }
            if (Math.Abs(skew) > 0.05)
            {
                image = image.Transform(1, skew);
                rotation = skew;
                layout = PageLayout.Blobify(InkMap.Compute(image));
            }
            layout.BuildLines();
            NumberReader.Read(layout, bank);
            return new PreparedPage { Image = image, Layout = layout, Rotation = rotation, Scale = scale };
        }

        /// <summary>صاف کردن کجی باقی‌مانده، سطرها و خواندن عددهای یک جهت.</summary>
        private static PreparedPage Finish(ColorImage image, GlyphBank bank)
        {
            var layout = PageLayout.Blobify(InkMap.Compute(image));
            bool sideways;
            double skew = layout.EstimateSkew(out sideways);
            double rotation = 0;
            if (!sideways && Math.Abs(skew) > 0.05)
            {
                image = image.Transform(1, skew);
                rotation = skew;
                layout = PageLayout.Blobify(InkMap.Compute(image));
            }
            layout.BuildLines();
            NumberReader.Read(layout, bank);
            return new PreparedPage { Image = image, Layout = layout, Rotation = rotation };
        }

        /// <summary>جمع رقم‌های خوانده‌شده وزن‌دار با اطمینان.</summary>
        private static double Score(PreparedPage page)
        {
            double s = 0;
            foreach (var line in page.Layout.Lines)
                foreach (var seg in line.Segments)
                    foreach (var run in seg.Runs)
                        s += run.DigitCount * run.Confidence;
            return s;
        }

        private static ColorImage Turn(ColorImage image, RotateFlipType turn)
        {
            using (var bmp = image.ToBitmap())
            {
                bmp.RotateFlip(turn);
                return ColorImage.FromBitmap(bmp);
            }
        }
    }

    /// <summary>
    /// خواندن متن قطعه‌ها با Tesseract: کل صفحه یک بار خوانده می‌شود و هر واژه به قطعه‌ای
    /// که مرکزش در آن است می‌رسد. بی Tesseract متن قطعه همان عددهای خوانده‌شده است.
    /// </summary>
    internal static class TextReader2
    {
        public static void Read(PageLayout page, TesseractRunner tess)
        {
            List<TessWord> words = null;
            if (tess != null && tess.Ready && page.Ink != null)
            {
                try
                {
                    using (var bmp = Paper(page.Ink))
                        words = tess.Read(bmp, 4);
                }
                catch (Exception)
                {
                    // A failed run leaves only the numbers, the same as a missing Tesseract.
                    words = null;
                }
            }

            foreach (var line in page.Lines)
                foreach (var seg in line.Segments)
                {
                    seg.Words.Clear();
                    if (words != null)
                    {
                        foreach (var w in words)
                        {
                            int cx = w.Left + w.Width / 2, cy = w.Top + w.Height / 2;
                            if (cx < seg.X0 || cx > seg.X1 || cy < seg.Y0 - 2 || cy > seg.Y1 + 2) continue;
                            seg.Words.Add(new OcrWord { X0 = w.Left, X1 = w.Left + w.Width - 1, Conf = w.Conf, Text = w.Text });
                        }
                    }
                    // Right to left, the order the receipt is read in.
                    var parts = seg.Words.OrderByDescending(w => w.X1).Select(w => w.Text).Where(t => t.Length > 0).ToList();
                    if (parts.Count == 0)
                        parts = seg.Runs.OrderByDescending(r => r.X1).Select(r => r.Text).Where(t => t.Length > 0).ToList();
                    seg.Text = string.Join(" ", parts);
                }
        }

        /// <summary>جوهر تیره روی زمینه‌ی سفید، همان چیزی که Tesseract می‌خواهد.</summary>
        private static Bitmap Paper(GrayImage ink)
        {
            var paper = new GrayImage(ink.W, ink.H);
            for (int i = 0; i < ink.Px.Length; i++) paper.Px[i] = (byte)(255 - ink.Px[i]);
            return paper.ToBitmap();
        }
    }
}
