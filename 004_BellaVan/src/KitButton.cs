/*
 * Paints a rounded command button itself: each paint clears to the parent's colour, draws an
 * optional focus halo, fills the body from the Fill property and outlines non-primary buttons,
 * then lays out the glyph, caption and shortcut chip as one centred group running right to left.
 * The mouse, focus and enabled overrides only flip the hover and pressed flags and invalidate, so
 * every visual change goes through OnPaint. Glyph bitmaps are rendered lazily on first paint,
 * cached in fields and released in Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// A command button with a small leading glyph. Drawn owner-style so the corners are
    /// anti-aliased; the accelerator sits in a shortcut chip beside the caption.
    /// </summary>
    internal class KitButton : Button
    {
        private static readonly Color Border = LoginPaint.FieldBorder;
        private static readonly Color BorderHover = LoginPaint.FieldBorderHover;

        private readonly bool primary;
        private readonly string glyph;
        private readonly Color hoverGlyph;
        private bool hover;
        private bool pressed;
        private Image icon;
        private Image iconHover;
        private Color accent = CheckFormKit.Accent;

        /// <summary>filled is primary and iconColor or background the glyph's hover colour, under the names some forms use.</summary>
        public KitButton(string caption, string shortcut, string glyph, bool primary = false, Color hoverGlyph = default(Color),
                         bool filled = false, Color? background = null, Color? iconColor = null)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // The filled argument is just another way to ask for a primary button; either flag
            // makes it primary.
            this.primary = primary || filled;
            this.glyph = glyph;
            // iconColor wins over background, which wins over hoverGlyph; with none of them given
            // the hover glyph colour is default(Color).
            this.hoverGlyph = iconColor ?? background ?? hoverGlyph;
            Text = caption;
            Shortcut = shortcut;
            Font = CheckFormKit.Regular(9f);
            Height = 38;
            Cursor = Cursors.Hand;
            FlatStyle = FlatStyle.Flat;
            UseVisualStyleBackColor = false;
            RightToLeft = RightToLeft.Yes;
        }

        public string Shortcut { get; set; }

        /// <summary>The button's meaning colour — a save is green, a cancel is red. Defaults to the brand blue.</summary>
        public Color AccentColor
        {
            get { return accent; }
            set { accent = value; Invalidate(); }
        }

        /// <summary>Linear blend of two colours, used to derive the hover / pressed / disabled variants of the accent.</summary>
        private static Color Mix(Color a, Color b, double t)
        {
            return Color.FromArgb(
                (int)(a.R + (b.R - a.R) * t),
                (int)(a.G + (b.G - a.G) * t),
                (int)(a.B + (b.B - a.B) * t));
        }

        private Color Fill
        {
            get
            {
                // The fixed RGB shades below apply only while the accent is still the brand
                // default; any other accent gets its variants from Mix. For example, disabled with
                // an accent channel of 100 gives 100 + 155 * 0.55 = 185.
                bool blue = accent == CheckFormKit.Accent;
                if (!Enabled)
                    return primary ? (blue ? Color.FromArgb(147, 177, 242) : Mix(accent, Color.White, 0.55))
                                   : Color.FromArgb(243, 244, 246);
                if (primary)
                    return pressed ? (blue ? Color.FromArgb(30, 64, 175) : Mix(accent, Color.Black, 0.35))
                         : hover ? (blue ? Color.FromArgb(29, 78, 216) : Mix(accent, Color.Black, 0.15))
                         : accent;
                // A non-primary button ignores the accent for its fill and only steps through
                // white, header grey and pressed grey.
                return pressed ? Color.FromArgb(241, 245, 249) : hover ? CheckFormKit.HeaderBack : Color.White;
            }
        }

        protected override void OnMouseEnter(EventArgs e) { hover = true; Invalidate(); base.OnMouseEnter(e); }
        /// <summary>
        /// Leaving also clears pressed, so dragging off a held button drops the pressed look even
        /// before the mouse is released.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e) { hover = pressed = false; Invalidate(); base.OnMouseLeave(e); }
        /// <summary>
        /// Only the left button sets pressed, while OnMouseUp clears it for any button.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) { if (e.Button == MouseButtons.Left) { pressed = true; Invalidate(); } base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { pressed = false; Invalidate(); base.OnMouseUp(e); }
        protected override void OnGotFocus(EventArgs e) { Invalidate(); base.OnGotFocus(e); }
        protected override void OnLostFocus(EventArgs e) { Invalidate(); base.OnLostFocus(e); }
        protected override void OnEnabledChanged(EventArgs e) { Invalidate(); base.OnEnabledChanged(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush back = new SolidBrush(Parent != null ? Parent.BackColor : Color.White))
                g.FillRectangle(back, ClientRectangle);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // Corner radius is a quarter of the height clamped to 4..10, so the default height of
            // 38 gives 9.5.
            float r = Math.Max(4f, Math.Min(10f, Height / 4f));
            RectangleF body = new RectangleF(2.5f, 2.5f, Width - 5, Height - 5);
            if (Focused && Enabled)
            {
                RectangleF halo = body;
                halo.Inflate(1.5f, 1.5f);
                using (GraphicsPath hp = LoginPaint.RoundedRect(halo, r + 1.5f))
                using (Pen hpen = new Pen(Color.FromArgb(70, accent), 3f))
                    g.DrawPath(hpen, hp);
            }
            using (GraphicsPath path = LoginPaint.RoundedRect(body, r))
            {
                using (SolidBrush fill = new SolidBrush(Fill))
                    g.FillPath(fill, path);
                // Primary buttons draw no outline; a focused, enabled secondary button takes the
                // accent as its edge colour.
                if (!primary)
                    using (Pen edge = new Pen(Focused && Enabled ? accent : hover ? BorderHover : Border))
                        g.DrawPath(edge, path);
            }
            Color ink = primary ? Color.White : (Enabled ? CheckFormKit.Ink : CheckFormKit.Muted);

            Image pic = null;
            if (glyph != null)
            {
                // Both bitmaps are built once, so a later change of Text does not re-check the
                // direction or re-render the glyph.
                if (icon == null)
                {
                    // Rendered once, on first paint, mirrored to match the caption's direction.
                    bool rtl = clsIconDirection.IsRtl(Text);
                    icon = ButtonStyler.RenderIcon(glyph, primary ? Color.White : CheckFormKit.Muted, 14, rtl);
                    // A primary button reuses the same bitmap for hover, which is why Dispose
                    // compares the two before freeing.
                    iconHover = primary ? icon : ButtonStyler.RenderIcon(glyph, hoverGlyph, 14, rtl);
                }
                // A disabled button always shows the normal glyph, even under the mouse.
                pic = hover && Enabled ? iconHover : icon;
            }

            int gut = 4;
            Size textSize = TextRenderer.MeasureText(g, Text, Font, Size.Empty,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            Font keyFont = null;
            Size chipSize = Size.Empty;
            if (!string.IsNullOrEmpty(Shortcut))
            {
                // This font is created on every paint that has a shortcut and disposed at the end
                // of the chip branch.
                keyFont = new Font("Tahoma", 7.5f, FontStyle.Regular, GraphicsUnit.Point);
                chipSize = TextRenderer.MeasureText(g, Shortcut, keyFont, Size.Empty,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                // The chip is the measured shortcut width plus 10 pixels of padding, at a fixed
                // height of 18.
                chipSize = new Size(chipSize.Width + 10, 18);
            }
            // RTL: the glyph leads, then the caption, then the shortcut chip.
            int iw = pic != null ? pic.Width : 0;
            // The group width counts a 4-pixel gutter after the glyph and 8 pixels before the
            // chip, matching the steps by which right moves below.
            int total = iw + (pic != null ? gut : 0) + textSize.Width + (keyFont != null ? 8 + chipSize.Width : 0);
            // Right edge of the centred group: with Width 120 and total 60, right is 90 and the
            // group spans 30 to 90.
            int right = (Width + total) / 2;
            int cy = Height / 2;
            if (pic != null)
            {
                g.DrawImage(pic, right - iw, cy - pic.Height / 2, pic.Width, pic.Height);
                // Moves left past the glyph plus the 4-pixel gutter, since 8 - gut equals gut
                // here.
                right -= iw + 8 - gut;
            }
            TextRenderer.DrawText(g, Text, Font,
                new Rectangle(right - textSize.Width, 0, textSize.Width, Height), ink,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            right -= textSize.Width + 8;

            if (keyFont != null)
            {
                // The half-pixel offset and the one-pixel-smaller size make the 1-pixel hairline
                // fall on pixel centres.
                RectangleF chip = new RectangleF(right - chipSize.Width + 0.5f, cy - chipSize.Height / 2 + 0.5f, chipSize.Width - 1, chipSize.Height - 1);
                using (GraphicsPath cp = LoginPaint.RoundedRect(chip, 4f))
                {
                    using (SolidBrush fill = new SolidBrush(primary ? Color.FromArgb(45, Color.White) : Color.FromArgb(241, 245, 249)))
                        g.FillPath(fill, cp);
                    if (!primary)
                        using (Pen hair = new Pen(CheckFormKit.Hairline))
                            g.DrawPath(hair, cp);
                }
                TextRenderer.DrawText(g, Shortcut, keyFont, Rectangle.Round(chip),
                    primary ? Color.FromArgb(225, 235, 255) : CheckFormKit.Muted,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                keyFont.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // primaries use one bitmap for both the hover and the normal state
                if (iconHover != null && iconHover != icon) iconHover.Dispose();
                // The normal icon is freed last, so a primary's shared bitmap is disposed exactly
                // once.
                if (icon != null) icon.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
