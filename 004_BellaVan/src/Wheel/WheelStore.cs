using System;
using System.Drawing;

namespace BellaVan.Wheel
{
    // WheelItem, WheelInfo and WheelSpin are built from WheelItem.cs (properties and ValidityFor); this copy stays out of the build.
#if WHEEL_FIELD_MODELS
    /// <summary>یک گزینه روی چرخ.</summary>
    public class WheelItem
    {
        public string Text;
        public Color Color;
        public WheelItem(string t, Color c) { Text = t; Color = c; }
    }

    /// <summary>تعریف یک گردونه (نام + بازه اعتبار جایزه).</summary>
    public class WheelInfo
    {
        public int Id;
        public string Title;
        public DateTime Created;
        public int ValidFromDays;
        public int ValidToDays;
        public override string ToString() { return Title; }
    }

    /// <summary>یک چرخش ثبت‌شده.</summary>
    public class WheelSpin
    {
        public long Id;
        public int WheelId;
        public string WheelTitle;
        public DateTime Date;
        public string Person;
        public string Mobile;
        public string Result;
        public DateTime? ValidFrom;
        public DateTime? ValidTo;
    }
#endif

    /// <summary>تولید رنگ تصادفی دل‌پذیر برای گزینه‌ها (با فضای HSL).</summary>
    public static class WheelStore
    {
        static readonly Random rnd = new Random();
        /// <summary>
        /// The starting hue is random, so separate runs do not produce the same palette.
        /// </summary>
        static double hue = rnd.NextDouble();

        public static Color NextRandomColor()
        {
            // Each step advances the hue by about 0.618 modulo 1. For example, 0.1 becomes
            // 0.718034 and then 0.336068, so consecutive slots land far apart on the colour wheel.
            hue = (hue + 0.618034) % 1;   // نسبت طلایی → گزینه‌های همسایه رنگ‌های متمایز دارند
            // Saturation is kept within 0.62–0.82 and lightness within 0.46–0.56, so no slot comes
            // out grey, black or white.
            return FromHsl(hue, 0.62 + rnd.NextDouble() * 0.2, 0.46 + rnd.NextDouble() * 0.1);
        }

        public static void ReseedColors() { hue = rnd.NextDouble(); }

        /// <summary>
        /// h, s and l are in [0,1). For example, h=0, s=1, l=0.5 gives c=1, x=0, m=0, which is pure
        /// red (255,0,0).
        /// </summary>
        static Color FromHsl(double h, double s, double l)
        {
            double c = (1 - Math.Abs(2 * l - 1)) * s;
            double x = c * (1 - Math.Abs(((h * 6) % 2) - 1));
            double m = l - c / 2;
            double r, g, b;
            // Because h is below 1, the sector index is 0–5. The default branch is sector 5,
            // magenta to red.
            switch ((int)(h * 6))
            {
                case 0: r = c; g = x; b = 0; break;
                case 1: r = x; g = c; b = 0; break;
                case 2: r = 0; g = c; b = x; break;
                case 3: r = 0; g = x; b = c; break;
                case 4: r = x; g = 0; b = c; break;
                default: r = c; g = 0; b = x; break;
            }
            return Color.FromArgb((int)((r + m) * 255), (int)((g + m) * 255), (int)((b + m) * 255));
        }
    }
}
