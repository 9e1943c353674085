using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace BellaVan
{
    /// <summary>
    /// The font numbers are shown in (grids, number boxes, totals). It is the family named in the
    /// option "NumberFontFamily" when that font is installed; otherwise it is off (Active false)
    /// and Family is the usual Tahoma. Fonts are cached by size and style.
    /// </summary>
    internal static class clsNumberFont
    {
        private const string DefaultFamily = "Tahoma";
        private static string family;
        private static bool? active;
        private static bool? thinComma;
        private static readonly Dictionary<string, Font> cache = new Dictionary<string, Font>();

        private static void Load()
        {
            if (active.HasValue) return;
            string name = null;
            try { name = clsOption.OptionValueReturn("NumberFontFamily", clsOption.Option_Type.Text); } catch (Exception) { }
            bool installed = !string.IsNullOrWhiteSpace(name)
                && FontFamily.Families.Any(f => string.Equals(f.Name, name.Trim(), StringComparison.OrdinalIgnoreCase));
            family = installed ? name.Trim() : DefaultFamily;
            active = installed;
        }

        /// <summary>A number font is set and installed.</summary>
        public static bool Active { get { Load(); return active.Value; } }

        public static string Family { get { Load(); return family; } }

        /// <summary>Thousands are separated with a thin comma (option "NumberFontThinComma").</summary>
        public static bool ThinComma
        {
            get
            {
                if (!thinComma.HasValue)
                {
                    try { thinComma = string.Equals(clsOption.OptionValueReturn("NumberFontThinComma", clsOption.Option_Type.Bool), "True", StringComparison.OrdinalIgnoreCase); }
                    catch (Exception) { return false; }
                }
                return thinComma.Value;
            }
        }

        public static bool IsNumberFont(Font font)
        {
            return font != null && Active && string.Equals(font.FontFamily.Name, Family, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The number font at a size and style (cached; do not dispose).</summary>
        public static Font Sized(float size, FontStyle style)
        {
            string key = size.ToString("0.##") + "|" + (int)style;
            Font font;
            lock (cache)
                if (!cache.TryGetValue(key, out font))
                    cache[key] = font = new Font(Family, Math.Max(5f, size), style, GraphicsUnit.Point, 178);
            return font;
        }

        /// <summary>The number font scaled from a base font, keeping its style.</summary>
        public static Font Get(Font baseFont, float scale)
        {
            return Sized(baseFont.SizeInPoints * scale, baseFont.Style);
        }

        /// <summary>The number font whose line is as high as the given font's.</summary>
        public static Font SameHeight(Font font)
        {
            float size = font.SizeInPoints;
            Font candidate = Sized(size, font.Style);
            float target = font.GetHeight();
            while (size > 5f && candidate.GetHeight() > target)
            {
                size -= 0.5f;
                candidate = Sized(size, font.Style);
            }
            return candidate;
        }
    }
}
