using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace BellaVan.ReceiptOcr
{
    /// <summary>
    /// تصویر رنگی 24بیتی در حافظه، BGR، سطر به سطر و بدون فاصله‌ی انتهای سطر.
    /// </summary>
    internal sealed class ColorImage
    {
        /// <summary>
        /// Bgr holds W × H × 3 bytes with rows exactly W × 3 apart, unlike GDI+ rows padded to
        /// Stride.
        /// </summary>
        public readonly int W, H;
        public readonly byte[] Bgr;

        public ColorImage(int w, int h) { W = w; H = h; Bgr = new byte[w * h * 3]; }

        public static ColorImage Load(string path)
        {
            // Decoding from a MemoryStream means the file is not held open. The stream must
            // outlive the Bitmap, which the nested usings ensure.
            byte[] file = File.ReadAllBytes(path);
            using (var ms = new MemoryStream(file))
            using (var bmp = new Bitmap(ms))
            {
                // Rotate before copying so that W and H describe the upright image.
                ApplyExifRotation(bmp);
                return FromBitmap(bmp);
            }
        }

        /// <summary>
        /// OCR gets the raw downloaded pixels, so a camera photo that merely carries an
        /// EXIF rotation flag would otherwise decode sideways. One transform here means
        /// every consumer (scaling, rectification, ink, segmentation) sees the receipt
        /// upright.
        /// </summary>
        private static void ApplyExifRotation(Bitmap bmp)
        {
            try
            {
                // 0x0112 is the EXIF Orientation tag. Checking the id list first avoids the
                // exception GetPropertyItem throws when the tag is absent. Value 1 and unknown
                // values leave the image as is.
                if (Array.IndexOf(bmp.PropertyIdList, 0x0112) < 0) return;
                int orientation = bmp.GetPropertyItem(0x0112).Value[0];
                RotateFlipType flip = RotateFlipType.RotateNoneFlipNone;
                switch (orientation)
                {
                    case 2: flip = RotateFlipType.RotateNoneFlipX; break;
                    case 3: flip = RotateFlipType.Rotate180FlipNone; break;
                    case 4: flip = RotateFlipType.Rotate180FlipX; break;
                    case 5: flip = RotateFlipType.Rotate90FlipX; break;
                    case 6: flip = RotateFlipType.Rotate90FlipNone; break;
                    case 7: flip = RotateFlipType.Rotate270FlipX; break;
                    case 8: flip = RotateFlipType.Rotate270FlipNone; break;
                }
                if (flip != RotateFlipType.RotateNoneFlipNone) bmp.RotateFlip(flip);
            }
            catch (Exception) { /* if the decoder refuses, orientation is all we lose */ }
        }

        /// <summary>تصویر را روی زمینه‌ی سفید به یک Bitmap تخت 24بیتی می‌کشد و از آن می‌خواند.</summary>
        public static ColorImage FromBitmap(Bitmap src)
        {
            int w = src.Width, h = src.Height;
            // Drawing onto a cleared 24-bit bitmap composites any transparency over white and
            // converts indexed or other formats. Nearest-neighbour with a 1:1 rectangle copies
            // pixels without resampling.
            using (var flat = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            {
                using (var g = System.Drawing.Graphics.FromImage(flat))
                {
                    g.Clear(Color.White);
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
                    g.DrawImage(src, new Rectangle(0, 0, w, h), 0, 0, w, h, GraphicsUnit.Pixel);
                }
                return FromFlat(flat);
            }
        }

        private static ColorImage FromFlat(Bitmap flat)
        {
            int w = flat.Width, h = flat.Height;
            var img = new ColorImage(w, h);
            var bd = flat.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            try
            {
                for (int y = 0; y < h; y++)
                    Marshal.Copy(bd.Scan0 + y * bd.Stride, img.Bgr, y * w * 3, w * 3);
            }
            finally
            {
                flat.UnlockBits(bd);
            }
            return img;
        }

        public Bitmap ToBitmap()
        {
            var bmp = new Bitmap(W, H, PixelFormat.Format24bppRgb);
            var bd = bmp.LockBits(new Rectangle(0, 0, W, H), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            try
            {
                for (int y = 0; y < H; y++)
                    Marshal.Copy(Bgr, y * W * 3, bd.Scan0 + y * bd.Stride, W * 3);
            }
            finally
            {
                bmp.UnlockBits(bd);
            }
            return bmp;
        }

        /// <summary>میانگین رنگ حاشیه‌ی تصویر، با نمونه‌برداری از هر سه پیکسل لبه‌ها.</summary>
        public Color BorderColor()
        {
            long r = 0, g = 0, b = 0, n = 0;
            Action<int, int> add = (x, y) =>
            {
                int i = (y * W + x) * 3;
                b += Bgr[i]; g += Bgr[i + 1]; r += Bgr[i + 2];
                n++;
            };
            // Every third pixel along each edge is sampled, and corners may be counted twice.
            for (int x = 0; x < W; x += 3) { add(x, 0); add(x, H - 1); }
            for (int y = 0; y < H; y += 3) { add(0, y); add(W - 1, y); }
            if (n == 0) return Color.White;
            return Color.FromArgb((int)(r / n), (int)(g / n), (int)(b / n));
        }

        /// <summary>
        /// تغییر مقیاس و چرخش حول مرکز: تصویر جدید (w*scale × h*scale) با رنگ حاشیه
        /// پر می‌شود و تصویر فعلی با درون‌یابی دومکعبی روی آن کشیده می‌شود.
        /// </summary>
        public ColorImage Transform(double scale, double angle)
        {
            // Size never drops below 1 × 1. Example: 1000 × 1500 at scale 0.5 gives 500 × 750.
            int nw = Math.Max(1, (int)Math.Round(W * scale));
            int nh = Math.Max(1, (int)Math.Round(H * scale));
            using (var src = ToBitmap())
            using (var dst = new Bitmap(nw, nh, PixelFormat.Format24bppRgb))
            {
                using (var g = System.Drawing.Graphics.FromImage(dst))
                using (var attr = new ImageAttributes())
                {
                    // Areas the rotation leaves uncovered take the border colour rather than
                    // black, so they stay close to the paper colour.
                    g.Clear(BorderColor());
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    // Mirrored wrap keeps bicubic sampling at the edges from pulling in the clear
                    // colour as a dark fringe.
                    attr.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                    // The angle is in degrees. Rotation is about the destination centre, so the
                    // output keeps its size and rotated corners are clipped.
                    if (Math.Abs(angle) > 0.01)
                    {
                        g.TranslateTransform(nw / 2f, nh / 2f);
                        g.RotateTransform((float)angle);
                        g.TranslateTransform(-nw / 2f, -nh / 2f);
                    }
                    g.DrawImage(src, new Rectangle(0, 0, nw, nh), 0, 0, W, H, GraphicsUnit.Pixel, attr);
                }
                return FromFlat(dst);
            }
        }
    }
}
