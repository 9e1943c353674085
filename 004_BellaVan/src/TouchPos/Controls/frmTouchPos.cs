/*
 * A touch-friendly button that paints itself as a rounded rectangle, darkening on hover and press
 * and shrinking slightly while pressed, with an optional outline style, a two-line caption and a
 * focus ring. Mouse handlers only update the pressed and hover flags and repaint, and OnPaint
 * derives the whole appearance from those flags, Enabled and the public properties. Enter, Space
 * and PerformClick all reach OnClick only while the button is enabled and visible. A plain
 * property holder for tile data sits alongside it.
 */
namespace BellaVan.TouchPos.Controls
{
    public class PosButton : System.Windows.Forms.Control
    {
        /// <summary>
        /// Set between mouse down and mouse up, and also cleared on leave, so dragging off the
        /// button drops the pressed look.
        /// </summary>
        private bool _pressed;
        private bool _hover;

        public PosButton()
        {
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.SupportsTransparentBackColor | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            Radius = 14;
            Color = PosTheme.Accent;
            ForeColor = System.Drawing.Color.White;
            Font = PosTheme.Font(12F, System.Drawing.FontStyle.Bold);
            Cursor = System.Windows.Forms.Cursors.Hand;
            Size = new System.Drawing.Size(140, 56);
        }

        public System.Drawing.Color Color { get; set; }
        public int Radius { get; set; }
        public string SubText { get; set; }
        public bool Outline { get; set; }
        /// <summary>
        /// Turns on both Enter/Space activation and the inner focus ring; without it the button
        /// responds to neither.
        /// </summary>
        public bool KeyboardFocus { get; set; }

        public void PerformClick()
        {
            // Calling OnClick directly lets keyboard input and code fire Click handlers, but never
            // for a hidden or disabled button.
            if (Enabled && Visible) OnClick(System.EventArgs.Empty);
        }

        protected override void OnGotFocus(System.EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(System.EventArgs e) { base.OnLostFocus(e); Invalidate(); }
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Only an unmodified Enter or Space that is not already handled activates the button;
            // SuppressKeyPress stops the key from also producing a character.
            if (!e.Handled && KeyboardFocus && e.Modifiers == System.Windows.Forms.Keys.None && (e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == System.Windows.Forms.Keys.Space))
            {
                e.SuppressKeyPress = true;
                PerformClick();
            }
        }

        protected override void OnTextChanged(System.EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnEnabledChanged(System.EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) { base.OnMouseDown(e); _pressed = true; Invalidate(); }
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e) { base.OnMouseUp(e); _pressed = false; Invalidate(); }
        protected override void OnMouseEnter(System.EventArgs e) { base.OnMouseEnter(e); _hover = true; Invalidate(); }
        protected override void OnMouseLeave(System.EventArgs e) { base.OnMouseLeave(e); _hover = false; _pressed = false; Invalidate(); }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            var g = e.Graphics;
            PosTheme.Prepare(g);
            // A transparent back colour is imitated by clearing with the parent's back colour, or
            // with the theme background when there is no parent.
            var parentBack = Parent != null ? Parent.BackColor : PosTheme.Background;
            g.Clear(BackColor == System.Drawing.Color.Transparent ? parentBack : BackColor);

            var color = Enabled ? Color : PosTheme.NeutralDark;
            // Pressing darkens by 15 percent and hovering by 6, and the pressed state wins when
            // both apply; a disabled button starts from the neutral dark colour.
            if (_pressed) color = PosTheme.Darken(color, 0.15F);
            else if (_hover) color = PosTheme.Darken(color, 0.06F);

            // The rectangle is inset one pixel and made three pixels smaller so the 2-pixel
            // outline pen stays inside the control; pressing shrinks it by 2 more on each side.
            var r = new System.Drawing.RectangleF(1, 1, Width - 3, Height - 3);
            if (_pressed) r.Inflate(-2, -2);
            using (var path = PosTheme.RoundRect(r, Radius))
            {
                if (Outline)
                {
                    using (var bg = new System.Drawing.SolidBrush(_pressed ? PosTheme.Neutral : PosTheme.Surface)) g.FillPath(bg, path);
                    using (var pen = new System.Drawing.Pen(color, 2)) g.DrawPath(pen, path);
                }
                else using (var br = new System.Drawing.SolidBrush(color)) g.FillPath(br, path);
            }

            if (KeyboardFocus && Focused)
                using (var fp = PosTheme.RoundRect(System.Drawing.RectangleF.Inflate(r, -4, -4), System.Math.Max(2, Radius - 4)))
                using (var pen = new System.Drawing.Pen(Outline ? color : System.Drawing.Color.White, 2.5F))
                    g.DrawPath(pen, fp);

            // Outline buttons draw their text in the state colour; filled ones use ForeColor, or
            // white when disabled.
            using (var brush = new System.Drawing.SolidBrush(Outline ? color : Enabled ? ForeColor : System.Drawing.Color.White))
            using (var format = PosTheme.Rtl(System.Drawing.StringAlignment.Center, System.Drawing.StringAlignment.Center))
            {
                if (string.IsNullOrEmpty(SubText)) g.DrawString(Text, Font, brush, r, format);
                else
                {
                    // With a subtitle, the caption takes the top 55 percent and the subtitle the
                    // bottom 45 percent at 72 percent of the font size, so the two bands overlap
                    // by 5 percent.
                    var a = new System.Drawing.RectangleF(r.X, r.Y + 2, r.Width, r.Height * 0.55F);
                    var b = new System.Drawing.RectangleF(r.X, r.Y + r.Height * 0.5F, r.Width, r.Height * 0.45F);
                    g.DrawString(Text, Font, brush, a, format);
                    using (var f = new System.Drawing.Font(Font.FontFamily, Font.Size * 0.72F, System.Drawing.FontStyle.Regular)) g.DrawString(SubText, f, brush, b, format);
                }
            }
        }
    }

    /// <summary>
    /// A plain property bag for a tile, with no logic of its own.
    /// </summary>
    public class Tile
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public System.Drawing.Image Image { get; set; }
        public System.Drawing.Color Color { get; set; }
        public object Tag { get; set; }
        public string Badge { get; set; }
        public bool Selected { get; set; }
        public bool Muted { get; set; }
        public string IconText { get; set; }
    }
}
