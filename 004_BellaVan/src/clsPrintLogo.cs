using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;

namespace BellaVan
{
    /// <summary>
    /// The logo printed on invoices and receipts: the picture (kept as PNG in the option
    /// "PrintLogoImage") and where it goes on the sheet (option "PrintLogoLayout"): its centre
    /// across and its top as shares of the sheet, and its height in millimetres.
    /// </summary>
    internal static class clsPrintLogo
    {
        private const string ImageOption = "PrintLogoImage", LayoutOption = "PrintLogoLayout";
        /// <summary>The longest side a stored logo keeps, in pixels.</summary>
        public const int MaxPixels = 600;
        private static Image current;
        private static bool loaded;

        public sealed class Settings
        {
            /// <summary>The logo's centre across the sheet, from 0 (left) to 1 (right).</summary>
            public double CenterX = 0.5;
            /// <summary>The logo's top down the sheet, from 0 to 1.</summary>
            public double TopY = 0.02;
            public int HeightMm = 20;
            public bool OnInvoice = true;
            public bool OnReceipt;

            public Settings Clone() { return (Settings)MemberwiseClone(); }
        }

        /// <summary>The stored layout, or the default one.</summary>
        public static Settings Get()
        {
            Settings s = new Settings();
            string text = clsOption.OptionValueReturn(LayoutOption, clsOption.Option_Type.Text);
            if (string.IsNullOrEmpty(text)) return s;
            string[] p = text.Split(';');
            CultureInfo inv = CultureInfo.InvariantCulture;
            try
            {
                s.CenterX = double.Parse(p[0], inv);
                s.TopY = double.Parse(p[1], inv);
                s.HeightMm = int.Parse(p[2], inv);
                s.OnInvoice = p[3] == "1";
                s.OnReceipt = p[4] == "1";
            }
            catch (Exception) { return new Settings(); }
            return s;
        }

        public static void Save(Settings s)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            clsOption.OptionValueSetValue(LayoutOption, clsOption.Option_Type.Text,
                s.CenterX.ToString(inv) + ";" + s.TopY.ToString(inv) + ";" + s.HeightMm.ToString(inv) + ";" + (s.OnInvoice ? "1" : "0") + ";" + (s.OnReceipt ? "1" : "0"));
        }

        /// <summary>The stored logo, or null when there is none.</summary>
        public static Image Current
        {
            get
            {
                if (loaded) return current;
                loaded = true;
                string text = clsOption.OptionValueReturn(ImageOption, clsOption.Option_Type.Text);
                if (string.IsNullOrEmpty(text)) return current = null;
                try { current = Image.FromStream(new MemoryStream(Convert.FromBase64String(text))); }
                catch (Exception) { current = null; }
                return current;
            }
        }

        /// <summary>Stores the logo (null removes it).</summary>
        public static void SetImage(Image image)
        {
            string text = "";
            if (image != null)
                using (MemoryStream ms = new MemoryStream())
                {
                    image.Save(ms, ImageFormat.Png);
                    text = Convert.ToBase64String(ms.ToArray());
                }
            clsOption.OptionValueSetValue(ImageOption, clsOption.Option_Type.Text, text);
            current = image == null ? null : new Bitmap(image);
            loaded = true;
        }

        /// <summary>A copy of the picture no longer than MaxPixels on its longest side, which outlives the source.</summary>
        public static Bitmap Fit(Image source)
        {
            double scale = Math.Min(1.0, MaxPixels / (double)Math.Max(source.Width, source.Height));
            int w = Math.Max(1, (int)Math.Round(source.Width * scale)), h = Math.Max(1, (int)Math.Round(source.Height * scale));
            Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.Clear(Color.Transparent);
                g.DrawImage(source, 0, 0, w, h);
            }
            return bmp;
        }

        /// <summary>
        /// The logo's box on a sheet, in millimetres: HeightMm high, as wide as the picture's
        /// aspect (width / height) gives, centred at CenterX and starting at TopY. With keepInside
        /// the box is moved back onto the sheet when it would stick out.
        /// </summary>
        public static RectangleF Place(Settings s, double aspect, double sheetWidth, double sheetHeight, bool keepInside)
        {
            double h = Math.Max(1, s.HeightMm), w = h * (aspect > 0 ? aspect : 1);
            double x = s.CenterX * sheetWidth - w / 2, y = s.TopY * sheetHeight;
            if (keepInside)
            {
                x = Math.Max(0, Math.Min(sheetWidth - w, x));
                y = Math.Max(0, Math.Min(sheetHeight - h, y));
            }
            return new RectangleF((float)x, (float)y, (float)w, (float)h);
        }
    }
}
