/*
 * Paints flat menu buttons from two pieces of artwork: a normal background and a highlighted one.
 * ApplyIcon cuts a one-pixel background column and an icon strip from each piece of art and stores
 * them in a per-button Skin. Attach then hooks that Skin's state flags to mouse and focus events,
 * and Paint calls Draw. Draw picks the normal or highlighted images from the flags, fits the label
 * by shrinking it or stretching it through Stretch and Build, and caches stretched strings in a
 * static dictionary. Chain is independent of the skins and only moves focus between buttons with
 * the arrow keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using ObvaVo.Windows.Forms;
using Button = ObvaVo.Windows.Forms.Button;

namespace BellaVan
{
    /// <summary>
    /// Paints menu buttons over their standard drawing. A single background column is stretched across
    /// the button, the icon strip is drawn at the right edge, and the right-to-left label is shrunk to
    /// fit or stretched with kashidas to fill the space. Hover, focus and the active state all use the
    /// highlighted artwork.
    /// </summary>
    public static class MenuButtonSkin
    {
        /// <summary>
        /// Per-button drawing state: the Back images are one-pixel-wide columns and the Icon images
        /// are strips from the right edge. Hot, Focused and Active each select the highlighted
        /// images when any of them is true.
        /// </summary>
        private class Skin
        {
            public Bitmap BackNormal;
            public Bitmap BackHover;
            public Bitmap IconNormal;
            public Bitmap IconHover;
            public bool Hot;
            public bool Focused;
            public bool Active;
        }

        /// <summary>
        /// Maps each skinned control to its Skin so that SetActive can find it; controls passed to
        /// SetActive without a Skin are ignored.
        /// </summary>
        private static readonly Dictionary<Control, Skin> skins = new Dictionary<Control, Skin>();

        // Cache of stretched labels, keyed by font, width and text.
        private static readonly Dictionary<string, string> stretched = new Dictionary<string, string>();

        private static Font menuFont;

        /// <summary>
        /// The first installed Persian font from the preferred list, falling back to Tahoma.
        /// </summary>
        private static Font MenuFont
        {
            get
            {
                // Built once and shared by every button. The outer loop follows the preferred
                // order, so the first listed name that is installed wins, even if later names are
                // also present.
                if (menuFont == null)
                {
                    string name = "Tahoma";
                    foreach (string wanted in new string[] { "Vazirmatn", "Vazir", "Vazir FD", "B Titr" })
                    {
                        foreach (FontFamily installed in FontFamily.Families)
                        {
                            if (string.Equals(installed.Name, wanted, StringComparison.OrdinalIgnoreCase))
                            {
                                name = installed.Name;
                                break;
                            }
                        }
                        // name stays "Tahoma" only while no wanted family has matched, so a change
                        // means a match was found.
                        if (name != "Tahoma")
                            break;
                    }

                    // Point size depends on the family found: 13 for Tahoma, 14 for B Titr, 12.5
                    // for the others.
                    float size = name == "Tahoma" ? 13f : name == "B Titr" ? 14f : 12.5f;
                    menuFont = new Font(name, size, FontStyle.Bold);
                }
                return menuFont;
            }
        }

        // The column of the source art that is stretched across the whole button.
        private const int BackColumn = 12;

        // The icon strip cut from the right edge of the source art.
        private const int StripW = 51;
        private const int StripH = 54;
        private const int EdgeCol = 47;
        private const int BgCol = 44;
        private const float IconSize = 40f;
        private const float CenterX = 25f;
        private const float CenterY = 27f;

        private const TextFormatFlags DrawFlags = TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine;
        private const char Kashida = 'ـ';
        private const int MaxKashidaPerGap = 30;
        private const float StretchTarget = 0.72f;

        /// <summary>
        /// Marks a skinned button as the active one, so it keeps the highlighted artwork.
        /// </summary>
        public static void SetActive(Control b, bool active)
        {
            Skin skin;
            // Returns early without repainting when the control is null, has no Skin, or already
            // has the requested state.
            if (b == null || !skins.TryGetValue((Control)b, out skin) || skin.Active == active)
                return;
            skin.Active = active;
            b.Invalidate();
        }

        public static void ApplyIcon(Button b, Image icon)
        {
            Attach(
                b,
                new Skin
                {
                    BackNormal = Column(Properties.Resources.Sales_Blue),
                    BackHover = Column(Properties.Resources.Sales_Red),
                    IconNormal = IconOnly(Properties.Resources.Sales_Blue, icon),
                    IconHover = IconOnly(Properties.Resources.Sales_Red, icon)
                });
        }

        private static void Attach(Button b, Skin s)
        {
            // Sets the button's own images to null and removes the flat border, so the artwork
            // painted in Draw is the only visible decoration.
            b.Image = null;
            b.BackgroundImage = null;
            b.Image_On_Focuse = null;
            b.Image_On_Lost_Focuse = null;
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;

            // The handlers capture b and s directly; the dictionary entry is only used by
            // SetActive.
            skins[b] = s;
            b.MouseEnter += delegate { s.Hot = true; b.Invalidate(); };
            b.MouseLeave += delegate { s.Hot = false; b.Invalidate(); };
            b.GotFocus += delegate { s.Focused = true; b.Invalidate(); };
            b.LostFocus += delegate { s.Focused = false; b.Invalidate(); };
            // Paint runs after the button's own drawing, so Draw paints over it.
            b.Paint += delegate (object o, PaintEventArgs e) { Draw(b, s, e.Graphics); };
        }

        private static Bitmap Column(Image img)
        {
            Bitmap src = (Bitmap)img;
            // Takes source column BackColumn from every row into a 1-by-height bitmap. Draw
            // stretches this bitmap horizontally to fill the button, so the background shows no
            // horizontal detail.
            Bitmap col = new Bitmap(1, src.Height);
            for (int y = 0; y < src.Height; y++)
                col.SetPixel(0, y, src.GetPixel(BackColumn, y));
            return col;
        }

        private static Bitmap RawStrip(Image img)
        {
            Bitmap src = (Bitmap)img;
            // Cuts the rightmost StripW columns at the full source height and converts them to
            // 32-bit ARGB so that pixels can be set afterwards.
            return src.Clone(new Rectangle(src.Width - StripW, 0, StripW, src.Height), PixelFormat.Format32bppArgb);
        }

        // Paints over the art's own icon with the strip's background colour, row by row.
        private static void EraseIcon(Bitmap strip)
        {
            for (int y = 0; y < strip.Height; y++)
            {
                // The colour is sampled again for each row, so a vertical gradient in the art is
                // kept. Columns 0 to EdgeCol-1 are overwritten, and columns EdgeCol to StripW-1
                // keep the art's edge.
                Color fill = strip.GetPixel(BgCol, y);
                for (int x = 0; x < EdgeCol; x++)
                    strip.SetPixel(x, y, fill);
            }
        }

        private static void PlaceIcon(Bitmap strip, Image icon)
        {
            using (Graphics g = Graphics.FromImage(strip))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.HighQuality;
                // The icon is scaled to a 40 by 40 box at (5, 7) in strip coordinates, before the
                // strip itself is scaled in Draw.
                g.DrawImage(icon, new RectangleF(5f, 7f, IconSize, IconSize));
            }
        }

        private static Bitmap IconOnly(Image baseImg, Image icon)
        {
            // Called once for the normal art and once for the highlighted art, so each state gets
            // its own strip with the same icon.
            Bitmap strip = RawStrip(baseImg);
            EraseIcon(strip);
            PlaceIcon(strip, icon);
            return strip;
        }

        /// <summary>
        /// Lets the Up and Down keys move focus through the buttons in order, wrapping around and
        /// skipping hidden or disabled ones.
        /// </summary>
        public static void Chain(params Control[] buttons)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                // Copies the loop variable so that each handler keeps its own button's position.
                int index = i;
                Control button = buttons[i];
                button.PreviewKeyDown += delegate (object o, PreviewKeyDownEventArgs e)
                {
                    // Arrow keys are normally taken for dialog navigation before KeyDown; marking
                    // them as input keys sends them to the KeyDown handler below.
                    if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                        e.IsInputKey = true;
                };
                button.KeyDown += delegate (object o, KeyEventArgs e)
                {
                    if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down)
                        return;
                    int step = e.KeyCode == Keys.Down ? 1 : -1;
                    int next = index;
                    // At most one full lap is tried, and the last try lands on the starting
                    // button. If no button is visible and enabled, focus does not move.
                    for (int n = 0; n < buttons.Length; n++)
                    {
                        // Adding buttons.Length keeps the value non-negative before the modulo.
                        // With 4 buttons, Up from index 0 gives (0 - 1 + 4) % 4 = 3.
                        next = (next + step + buttons.Length) % buttons.Length;
                        if (buttons[next].Visible && buttons[next].Enabled)
                        {
                            buttons[next].Focus();
                            break;
                        }
                    }
                    e.Handled = true;
                };
            }
        }

        private static void Draw(Control b, Skin s, Graphics g)
        {
            bool lit = s.Hot || s.Focused || s.Active;
            Bitmap back = lit ? s.BackHover : s.BackNormal;
            Bitmap strip = lit ? s.IconHover : s.IconNormal;
            Rectangle r = b.ClientRectangle;

            // Nearest-neighbour sampling with a half-pixel offset keeps the scaled one-pixel
            // column and the strip from being blended at their edges.
            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            g.PixelOffsetMode = PixelOffsetMode.Half;
            // The button's own text is drawn before Paint; the art covers it only where it is opaque.
            g.Clear(b.BackColor);
            g.DrawImage(back, r);

            // The strip is scaled to the button height and keeps its aspect ratio. For example, a
            // 51-pixel-wide strip cut from art 54 pixels high is 102 pixels wide on a
            // 108-pixel-high button.
            int stripWidth = strip.Width * r.Height / strip.Height;
            g.DrawImage(strip, new Rectangle(r.Right - stripWidth, 0, stripWidth, r.Height));

            // The text area starts 6 pixels from the left and stops 8 pixels before the strip.
            Rectangle textRect = new Rectangle(r.Left + 6, r.Top, r.Width - stripWidth - 14, r.Height);
            Font font = MenuFont;
            Font shrunk = null;
            int textWidth = TextRenderer.MeasureText(g, b.Text, font, Size.Empty, DrawFlags).Width;
            if (textWidth > textRect.Width && textRect.Width > 0)
            {
                // Scales the font by the ratio of available width to measured width, minus 0.3 for
                // rounding, with a floor of 8. For example, at 12.5 points with 100 pixels free
                // and 125 measured: 12.5 × 100 / 125 − 0.3 = 9.7.
                float size = Math.Max(8f, font.Size * textRect.Width / textWidth - 0.3f);
                shrunk = new Font(font.FontFamily, size, font.Style);
                font = shrunk;
            }

            // Only the original measurement is compared, so shrunk text is never stretched. Lit
            // buttons stretch towards the full width, and other buttons towards StretchTarget of
            // it.
            string text = textWidth < textRect.Width
                ? Stretch(g, b.Text, font, lit ? textRect.Width : (int)(textRect.Width * StretchTarget))
                : b.Text;
            TextRenderer.DrawText(g, text, font, textRect, Color.White, TextFormatFlags.Right | DrawFlags | TextFormatFlags.VerticalCenter);

            // Only the temporary shrunk font is disposed; MenuFont stays cached.
            if (shrunk != null)
                shrunk.Dispose();
        }

        // Whether an Arabic/Persian letter connects to the letter after it.
        private static bool JoinsNext(char c)
        {
            // Non-letters return false, so kashidas are never inserted next to spaces, digits or
            // punctuation.
            if (!IsLetter(c))
                return false;
            switch (c)
            {
                // These letters connect only to the letter before them, so a kashida placed after
                // them would not join anything.
                case 'ء':
                case 'آ':
                case 'أ':
                case 'ؤ':
                case 'إ':
                case 'ا':
                case 'ة':
                case 'د':
                case 'ذ':
                case 'ر':
                case 'ز':
                case 'و':
                case 'ژ':
                    return false;
                default:
                    return true;
            }
        }

        private static bool IsLetter(char c)
        {
            // Accepts the range from hamza to yeh, plus the Persian letters listed below.
            if (c >= 'ء' && c <= 'ي')
                return true;
            switch (c)
            {
                case 'پ':
                case 'چ':
                case 'ژ':
                case 'ک':
                case 'گ':
                    return true;
            }
            return c == 'ی';
        }

        /// <summary>
        /// Widens the text towards the given width by inserting kashidas between joined letters,
        /// spreading them evenly over the words. Results are cached.
        /// </summary>
        private static string Stretch(Graphics g, string text, Font font, int width)
        {
            if (string.IsNullOrEmpty(text) || width <= 0)
                return text;

            // The key holds font name, size, target width and text, so any change in these builds
            // a new entry.
            string key = font.Name + "|" + font.Size.ToString("0.##", CultureInfo.InvariantCulture) + "|" + width.ToString() + "|" + text;
            string cached;
            if (stretched.TryGetValue(key, out cached))
                return cached;

            // Positions after which a kashida may go, grouped by word.
            List<List<int>> words = new List<List<int>>();
            List<int> word = null;
            // Each run of letters is one word. The positions recorded in a word are those of
            // letters that join the following letter.
            for (int i = 0; i < text.Length; i++)
            {
                if (!IsLetter(text[i]))
                {
                    word = null;
                    continue;
                }
                if (word == null)
                {
                    word = new List<int>();
                    words.Add(word);
                }
                bool joins = i + 1 < text.Length && JoinsNext(text[i]) && IsLetter(text[i + 1])
                    && (text[i] != 'ل' || "اآأإ".IndexOf(text[i + 1]) < 0);
                if (joins)
                    word.Add(i);
            }

            // Tier n holds the n-th gap of every word, so kashidas are spread across all words.
            List<List<int>> tiers = new List<List<int>>();
            // Stops at the first n where no word has an n-th gap. Words with fewer gaps drop out
            // of the later tiers.
            for (int n = 0; ; n++)
            {
                List<int> tier = new List<int>();
                foreach (List<int> w in words)
                {
                    if (n < w.Count)
                        tier.Add(w[n]);
                }
                if (tier.Count == 0)
                    break;
                tiers.Add(tier);
            }

            int gaps = 0;
            foreach (List<int> tier in tiers)
                gaps += tier.Count;

            string result = text;
            if (gaps > 0)
            {
                int current = TextRenderer.MeasureText(g, text, font, Size.Empty, DrawFlags).Width;
                int maxCount = gaps * MaxKashidaPerGap;
                if (current < width)
                {
                    // Adds kashidas one at a time and measures each candidate, keeping the last
                    // one that still fits. The loop stops at the first overflow or at
                    // MaxKashidaPerGap per gap.
                    for (int count = 1; count <= maxCount; count++)
                    {
                        string candidate = Build(text, tiers, count);
                        if (TextRenderer.MeasureText(g, candidate, font, Size.Empty, DrawFlags).Width > width)
                            break;
                        result = candidate;
                    }
                }
            }

            // Failed or unneeded stretches are cached too, as the unchanged text.
            stretched[key] = result;
            return result;
        }

        private static string Build(string text, List<List<int>> tiers, int count)
        {
            int[] added = new int[text.Length];
            foreach (List<int> tier in tiers)
            {
                // Fills the tiers in order. Within a tier, kashidas go round-robin to each
                // position, up to MaxKashidaPerGap rounds, before the next tier gets any. With
                // tiers [1, 7] and [3] and count 3, position 1 gets 2, position 7 gets 1 and
                // position 3 gets none.
                for (int round = 0; round < MaxKashidaPerGap && count > 0; round++)
                {
                    foreach (int pos in tier)
                    {
                        if (count > 0)
                        {
                            added[pos]++;
                            count--;
                        }
                    }
                }
                if (count == 0)
                    break;
            }

            StringBuilder sb = new StringBuilder(text.Length + count);
            for (int i = 0; i < text.Length; i++)
            {
                sb.Append(text[i]);
                // Kashidas are appended after the character at a recorded position, so they sit
                // between it and the next letter.
                if (added[i] > 0)
                    sb.Append(Kashida, added[i]);
            }
            return sb.ToString();
        }
    }
}
