/*
 * Draws a button as a rounded card with a tinted icon plate on the right and a right-to-left title
 * and description on the left, and reports how tall the card must be for its text. Mouse and focus
 * overrides only set two flags and invalidate, and OnPaint reads those flags together with Enabled
 * and Focused to pick every colour. MeasureText is shared by GetPreferredHeight and OnPaint, so
 * the size a layout asks for matches what is painted. Fonts are created lazily and cached. The
 * static FontName and CreateTextFormat are also used by DefinitionGroupHeader, so headers and
 * tiles share one family and one text direction.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// One tile in the management page grid:
    ///   - a tinted icon plate at the right side;
    ///   - the title (bold) and a description under it, laid out right-to-left;
    ///   - a soft accent wash and border that light up on hover/focus.
    ///
    /// Extends <see cref="Button"/> but draws itself with UserPaint.
    /// </summary>
    [ToolboxItem(true)]
    public class DefinitionTile : Button
    {
        /// <summary>
        /// Used as the corner radius of both the card and the icon plate, as the icon's right inset
        /// in FitText mode, and as the floor for the text width.
        /// </summary>
        const int Radius = 10;
        /// <summary>
        /// Side of the square icon plate in pixels; the plate is always centred vertically.
        /// </summary>
        const int IconBox = 44;

        /// <summary>
        /// Ink is the enabled title colour, Muted serves both the disabled title and every
        /// description, and Hairline is the resting border.
        /// </summary>
        static readonly Color Ink = Color.FromArgb(17, 24, 39);
        static readonly Color Muted = Color.FromArgb(100, 116, 139);
        static readonly Color Hairline = Color.FromArgb(226, 232, 240);

        /// <summary>
        /// _hot follows mouse enter and leave; _pressed is true only while the left button is held,
        /// and is cleared on button up or when the mouse leaves.
        /// </summary>
        bool _hot, _pressed;

        /// <summary>
        /// A null field means the font is built on its next access; DisposeFonts sets the fields
        /// back to null.
        /// </summary>
        Font _titleFont, _descriptionFont, _glyphFont;

        /// <summary>
        /// Both strings are kept non-null, because the setters map null to "" and the Length checks
        /// in measuring and painting rely on that.
        /// </summary>
        string _description = "", _glyph = "";
        Color _accentColor = Color.FromArgb(37, 99, 235);

        public DefinitionTile()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
                     ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            BackColor = Color.Transparent;
            Cursor = Cursors.Hand;
            Size = new Size(200, 78);
            Margin = new Padding(6);
        }

        [Category("Appearance"), DefaultValue("")]
        public string Description
        {
            get { return _description; }
            // Copying the description into AccessibleDescription lets accessibility clients read
            // the same text the tile shows.
            set { _description = value ?? ""; AccessibleDescription = _description; Invalidate(); }
        }

        [Category("Appearance"), DefaultValue("")]
        public string Glyph   // Segoe MDL2 Assets codepoint (a PUA character)
        {
            get { return _glyph; }
            set { _glyph = value ?? ""; Invalidate(); }
        }

        [Category("Appearance"), DefaultValue(typeof(Color), "37, 99, 235")]
        public Color AccentColor
        {
            get { return _accentColor; }
            set { _accentColor = value; Invalidate(); }
        }

        /// <summary>
        /// Lets the title wrap over up to three lines instead of being cut to one line with an
        /// ellipsis, and uses smaller insets so the text gets more width.
        /// </summary>
        [Category("Appearance"), DefaultValue(false)]
        public bool FitText
        {
            get { return _fitText; }
            set { _fitText = value; Invalidate(); }
        }
        bool _fitText;

        // FitText uses smaller insets so wrapped lines keep more width.
        const int CompactInset = 8;
        /// <summary>
        /// Caps the wrapped title even when the measured text would need more lines.
        /// </summary>
        const int MaxTitleLines = 3;

        int IconRightInset
        {
            // FitText pulls the icon closer to the edge: 10px against the normal 14px.
            get { return _fitText ? Radius : 14; }
        }

        int TextAreaWidth
        {
            get
            {
                // The plate's left edge minus the gap on both sides. At Width 200 without FitText:
                // 200-14-44-12=130, then 130-12=118. With FitText: 200-10-44-8=138, then 130. Very
                // narrow tiles still get at least 10px.
                int plate = Width - IconRightInset - IconBox - (_fitText ? CompactInset : 12);
                return Math.Max(Radius, plate - (_fitText ? CompactInset : 12));
            }
        }

        /// <summary>Measures what the text will occupy at the given width. Title: one line by
        /// default, or up to MaxTitleLines when FitText wraps it. Description: wrapped, up to
        /// two lines.</summary>
        void MeasureText(Graphics g, int textWidth, out int titleHeight, out int descriptionHeight)
        {
            // The single-line height at this Graphics is the unit for counting title and
            // description lines.
            float titleOne = TitleFont.GetHeight(g);
            int titleLines = 1;

            if (_fitText && Text.Length > 0)
            {
                using (StringFormat fmt = CreateTextFormat(true))
                {
                    SizeF size = g.MeasureString(Text, TitleFont, textWidth, fmt);
                    // The line count is the rounded ratio, clamped to 1..3. A measured height of
                    // 50 over a line of 17 gives 2.94, which becomes 3; a height of 60 gives 4,
                    // which is clamped to 3.
                    titleLines = Math.Max(1, Math.Min(MaxTitleLines, (int)Math.Round(size.Height / titleOne)));
                }
            }
            // Without FitText the title is always one line, whatever its length, since its format
            // is NoWrap with an ellipsis.
            titleHeight = _fitText ? (int)Math.Ceiling(titleOne * titleLines) : (int)Math.Ceiling(titleOne);

            int line = (int)Math.Ceiling(DescriptionFont.GetHeight(g));
            descriptionHeight = 0;
            if (_description.Length > 0)
            {
                using (StringFormat fmt = CreateTextFormat(true))
                {
                    SizeF size = g.MeasureString(_description, DescriptionFont, textWidth, fmt);
                    // Ceiling, then a cap of two lines: a description that measures three lines
                    // still reserves only 2*line, and the ellipsis trims the rest. An empty
                    // description yields 0, which also removes the gap.
                    int lines = (int)Math.Ceiling(size.Height / line);
                    descriptionHeight = Math.Min(lines, 2) * line;
                }
            }
        }

        /// <summary>How tall this tile must be so its (wrapped) text is not clipped, but never
        /// less than <paramref name="minHeight"/>.</summary>
        public int GetPreferredHeight(int minHeight)
        {
            // Uses the same AntiAlias hint as OnPaint so the measured heights agree with the
            // painted text.
            using (Graphics g = CreateGraphics())
            {
                g.TextRenderingHint = TextRenderingHint.AntiAlias;

                int titleHeight, descriptionHeight;
                MeasureText(g, TextAreaWidth, out titleHeight, out descriptionHeight);

                // The 2px gap matches OnPaint, and the extra 24 is vertical padding. A 17px title
                // and a 28px description give 47+24=71, so a minHeight of 78 still returns 78.
                int bandHeight = titleHeight + (descriptionHeight > 0 ? 2 + descriptionHeight : 0);
                return Math.Max(minHeight, bandHeight + 24);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // The cached fonts come from FontName with fixed sizes, not from Font, so they are
            // rebuilt the same way after being dropped here.
            DisposeFonts();
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e) { base.OnMouseEnter(e); _hot = true; Invalidate(); }
        protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); _hot = false; _pressed = false; Invalidate(); }
        /// <summary>
        /// Any button other than the left one leaves the tile unpressed.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); _pressed = e.Button == MouseButtons.Left; Invalidate(); }
        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); _pressed = false; Invalidate(); }
        /// <summary>
        /// Focus changes the border width and colour, so the tile must repaint.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The rounded corners show through to whatever this clears to, so clearing to the
            // parent's colour stands in for transparency.
            Color parent = Parent != null ? Parent.BackColor : SystemColors.Control;
            g.Clear(parent);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            bool enabled = Enabled;
            // The active state drives the glow, the face tint, the plate fill and the glyph
            // colour; a disabled tile is never active.
            bool active = enabled && (_hot || Focused);
            Color accent = enabled ? _accentColor : Color.FromArgb(148, 163, 184);

            // The 1px offset and the -3 size keep the 2px focus pen and the glow, which is shifted
            // 2px down and reaches the bottom edge, inside the control.
            RectangleF card = new RectangleF(1f, 1f, Width - 3f, Height - 3f);
            // A pressed card shrinks by 1px on every side.
            if (_pressed) card.Inflate(-1f, -1f);   // a small press-in

            Color face = !enabled
                ? Color.FromArgb(248, 250, 252)
                : (active ? Blend(Color.White, accent, 0.05f) : Color.White);

            using (GraphicsPath path = LoginPaint.RoundedRect(card, Radius))
            {
                // The glow is left out while pressed, so the press reads as flat.
                if (active && !_pressed)
                {
                    // a soft accent shadow, offset 2px below the card
                    using (GraphicsPath glow = LoginPaint.RoundedRect(
                               new RectangleF(card.X, card.Y + 2f, card.Width, card.Height), Radius))
                    using (SolidBrush wash = new SolidBrush(Color.FromArgb(28, accent)))
                        g.FillPath(wash, glow);
                }

                using (SolidBrush b = new SolidBrush(face)) g.FillPath(b, path);
                // A focused tile gets a 2px pen in full accent, a hovered one a 1px border blended
                // 55% toward the accent, and otherwise the hairline.
                using (Pen pen = new Pen(Focused ? accent : (active ? Blend(Hairline, accent, 0.55f) : Hairline),
                                          Focused ? 2f : 1f))
                    g.DrawPath(pen, path);
            }

            // icon plate at the right side ...
            Rectangle plate = new Rectangle(Width - IconRightInset - IconBox, (Height - IconBox) / 2, IconBox, IconBox);
            // The plate is filled with the full accent when active and a 13% tint otherwise; the
            // glyph below swaps to white or accent so it always contrasts with the plate.
            using (GraphicsPath tilePath = LoginPaint.RoundedRect(plate, Radius))
            using (SolidBrush tb = new SolidBrush(active ? accent : Blend(Color.White, accent, 0.13f)))
                g.FillPath(tb, tilePath);

            // ... glyph centred on it, mirrored when the icon direction rules say so.
            if (_glyph.Length > 0)
            {
                g.TextRenderingHint = TextRenderingHint.AntiAlias;
                using (SolidBrush gb = new SolidBrush(active ? Color.White : accent))
                using (StringFormat glyphFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                {
                    // The glyph box is the plate moved down 1px.
                    RectangleF glyphBounds = new RectangleF(plate.X, plate.Y + 1, plate.Width, plate.Height);
                    // Save and Restore bracket any mirror transform so the title and description
                    // drawn afterwards are not flipped.
                    GraphicsState state = g.Save();
                    // Whether to mirror depends on the glyph and on whether the title reads
                    // right-to-left.
                    if (clsIconDirection.Mirrors(_glyph, clsIconDirection.IsRtl(this.Text)))
                        clsIconDirection.Mirror(g, glyphBounds);
                    g.DrawString(_glyph, GlyphFont, gb, glyphBounds, glyphFormat);
                    g.Restore(state);
                }
            }

            // ... title and description, vertically centred as one band.
            int textWidth = TextAreaWidth;
            // Text runs from inset to inset+textWidth. At Width 200 without FitText that is 12 to
            // 130, and the plate starts at 200-14-44=142.
            int inset = _fitText ? CompactInset : 12;

            g.TextRenderingHint = TextRenderingHint.AntiAlias;

            int titleHeight, descriptionHeight;
            MeasureText(g, textWidth, out titleHeight, out descriptionHeight);

            int gap = descriptionHeight > 0 ? 2 : 0;
            // The band is centred: Height 78 with a 17px title, a 2px gap and a 14px description
            // gives a top of (78-33)/2=22.
            int bandTop = (Height - titleHeight - gap - descriptionHeight) / 2;

            // The title wraps only in FitText mode; otherwise it is one line with an ellipsis.
            using (StringFormat fmt = CreateTextFormat(_fitText))
            using (SolidBrush tbrush = new SolidBrush(enabled ? Ink : Muted))
                g.DrawString(Text, TitleFont, tbrush, new RectangleF(inset, bandTop, textWidth, titleHeight), fmt);

            if (descriptionHeight > 0)
            {
                using (StringFormat fmt = CreateTextFormat(true))
                using (SolidBrush db = new SolidBrush(Muted))
                    g.DrawString(_description, DescriptionFont, db,
                                 new RectangleF(inset, bandTop + titleHeight + gap, textWidth, descriptionHeight), fmt);
            }

        }

        /// <remarks>
        /// Right-to-left text format, anchored at the reading start. Without <paramref name="wrap"/>
        /// the text stays on one line and is trimmed with an ellipsis.
        /// </remarks>
        internal static StringFormat CreateTextFormat(bool wrap)
        {
            // LineLimit stops a partial last line from being drawn when the layout box is too
            // short.
            StringFormat format = new StringFormat(
                StringFormatFlags.DirectionRightToLeft | StringFormatFlags.LineLimit);
            if (!wrap) format.FormatFlags |= StringFormatFlags.NoWrap;
            format.Alignment = StringAlignment.Near;   // with DirectionRightToLeft: the right edge
            // Wrapped text is trimmed at a word boundary, single-line text at a character.
            format.Trimming = wrap ? StringTrimming.EllipsisWord : StringTrimming.EllipsisCharacter;
            return format;
        }

        // Bold 10.5pt title and 8.25pt description in the Arabic character set. The family is a
        // Vazir font when one is installed, otherwise Tahoma; the lookup is done once and cached.
        Font TitleFont
        {
            get { return _titleFont ?? (_titleFont = new Font(FontName, 10.5f, FontStyle.Bold,
                                                              GraphicsUnit.Point, (byte)178)); }
        }
        Font DescriptionFont
        {
            get { return _descriptionFont ?? (_descriptionFont = new Font(FontName, 8.25f, FontStyle.Regular,
                                                                          GraphicsUnit.Point, (byte)178)); }
        }

        static string _fontName;

        internal static string FontName
        {
            get
            {
                // Resolved once per process and shared by every tile and header. The first
                // installed family whose name starts with "Vazir" wins, otherwise Tahoma.
                if (_fontName == null)
                {
                    _fontName = "Tahoma";
                    using (InstalledFontCollection installed = new InstalledFontCollection())
                        foreach (FontFamily family in installed.Families)
                            if (family.Name.StartsWith("Vazir", StringComparison.OrdinalIgnoreCase))
                            {
                                _fontName = family.Name;
                                break;
                            }
                }
                return _fontName;
            }
        }

        Font GlyphFont
        {
            // Sized in pixels, like the 44px plate the glyph is centred on.
            get { return _glyphFont ?? (_glyphFont = new Font("Segoe MDL2 Assets", 18f, FontStyle.Regular, GraphicsUnit.Pixel)); }
        }

        internal static Color Blend(Color from, Color to, float amount)
        {
            // Linear interpolation per channel, truncated, and the result is always opaque.
            // Blend(White, (37,99,235), 0.05) gives R=255-10.9→244, G=255-7.8→247, B=255-1→254.
            return Color.FromArgb(
                (int)(from.R + (to.R - from.R) * amount),
                (int)(from.G + (to.G - from.G) * amount),
                (int)(from.B + (to.B - from.B) * amount));
        }

        void DisposeFonts()
        {
            // Each field is reset to null so the lazy getters build a fresh font on their next
            // access.
            if (_titleFont != null) { _titleFont.Dispose(); _titleFont = null; }
            if (_descriptionFont != null) { _descriptionFont.Dispose(); _descriptionFont = null; }
            if (_glyphFont != null) { _glyphFont.Dispose(); _glyphFont = null; }
        }

        protected override void Dispose(bool disposing)
        {
            // The cached fonts are released only on an explicit dispose, not from the finalizer
            // path.
            if (disposing) DisposeFonts();
            base.Dispose(disposing);
        }
    }
}
