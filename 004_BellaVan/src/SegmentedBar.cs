/*
 * Draws a row of equal-width text segments inside one rounded frame, with one segment selected at
 * a time. Segment 0 sits at the right edge and later ones follow leftward; hit testing and
 * painting both use RectOf for that layout, and the arrow keys step in the same direction. Every
 * selection change, by click, key or code, goes through SelectedIndex, which raises Changed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    // نوار بخشِ کاشی‌ای: دکمه‌ها کنار هم در یک بسته، بخش انتخاب‌شده پُرِ آبی.
    // با کلیدهای چپ/راست جابه‌جا می‌شوند.
    internal sealed class SegmentedBar : Control
    {
        public event System.EventHandler Changed;

        /// <summary>
        /// Segment labels in index order; the passed array is stored as is.
        /// </summary>
        private readonly string[] items;
        /// <summary>
        /// Starts at 0, so the first segment is selected at creation without a Changed event.
        /// </summary>
        private int selected;
        private int hot = -1;

        public SegmentedBar(params string[] names)
        {
            items = names;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            TabStop = true;
            Cursor = Cursors.Hand;
            Font = CheckFormKit.Regular(9.0f);
            // ارتفاع پیش‌فرض خودش را بدهد تا در همه صفحه‌ها یکدست باشد
            Height = 38;
        }

        public int SelectedIndex
        {
            get { return selected; }
            set
            {
                // Equal or out-of-range values are ignored with no event, so the arrow keys stop
                // at the ends instead of wrapping.
                if (value == selected || value < 0 || value >= items.Length) return;
                selected = value;
                Invalidate();
                if (Changed != null) Changed(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// The frame's 2.5-pixel margin on each side is removed first; width 305 with three items
        /// gives 100 per segment.
        /// </summary>
        private float SegmentWidth { get { return (Width - 5f) / items.Length; } }

        // بخش i از سمت راست چیده می‌شود
        private RectangleF RectOf(int i)
        {
            // With Width 305 and three items, segment 0 starts at x 202.5 and segment 2 at x 2.5.
            return new RectangleF(Width - 2.5f - (i + 1) * SegmentWidth, 2.5f, SegmentWidth, Height - 5f);
        }

        private int IndexAt(Point p)
        {
            for (int i = 0; i < items.Length; i++)
                if (RectOf(i).Contains(p)) return i;
            return -1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Parent colour fills the corners outside the rounded frame so they blend with the
            // surroundings.
            using (SolidBrush bg = new SolidBrush(Parent != null ? Parent.BackColor : Color.White))
                g.FillRectangle(bg, ClientRectangle);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            RectangleF r = new RectangleF(2.5f, 2.5f, Width - 5f, Height - 5f);
            // گردی گوشه‌ها وابسته به ارتفاع است
            float rad = System.Math.Max(4f, System.Math.Min(10f, Height / 4f));
            using (GraphicsPath bg = LoginPaint.RoundedRect(r, rad))
            {
                using (SolidBrush fill = new SolidBrush(Enabled ? Color.White : Color.FromArgb(243, 244, 246)))
                    g.FillPath(fill, bg);

                // بخش انتخاب‌شده پُرِ آبی، بخش زیر نشانگر با پس‌زمینهٔ ملایم
                for (int i = 0; i < items.Length; i++)
                {
                    RectangleF cell = RectOf(i);
                    bool on = i == selected;
                    // Only the selected and hovered cells get a fill; the others show the frame's
                    // background.
                    if (!on && i != hot) continue;
                    // The 2-pixel inset keeps filled cells inside the border, and the radius is
                    // reduced by the same amount to stay concentric.
                    cell.Inflate(-2f, -2f);
                    using (GraphicsPath cp = LoginPaint.RoundedRect(cell, System.Math.Max(3f, rad - 2f)))
                    using (SolidBrush cell_bg = new SolidBrush(on
                        ? (Enabled ? CheckFormKit.Accent : Color.FromArgb(147, 177, 242))
                        : CheckFormKit.SelectBack))
                        g.FillPath(cell_bg, cp);
                }
                using (Pen border = new Pen(Focused && Enabled ? CheckFormKit.Accent : LoginPaint.FieldBorder))
                    g.DrawPath(border, bg);
            }

            for (int i = 0; i < items.Length; i++)
            {
                bool on = i == selected;
                // A font is created for each segment on every paint and disposed right after
                // drawing.
                using (Font font = on ? CheckFormKit.Bold(9.0f) : CheckFormKit.Regular(9.0f))
                    TextRenderer.DrawText(g, items[i], font, Rectangle.Round(RectOf(i)),
                        on ? Color.White : (Enabled ? CheckFormKit.Ink : CheckFormKit.Muted),
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter
                        | TextFormatFlags.SingleLine | TextFormatFlags.RightToLeft | TextFormatFlags.NoPadding);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int index = IndexAt(e.Location);
            if (index != hot) { hot = index; Invalidate(); }
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            hot = -1;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Taking focus on click shows the accent border and sends later arrow keys here.
            Focus();
            int index = IndexAt(e.Location);
            if (index >= 0) SelectedIndex = index;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right: return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Out-of-range results of the arithmetic below are dropped by the SelectedIndex
            // setter.
            base.OnKeyDown(e);
            // چیدمان راست‌به‌چپ: راست به بخش قبلی می‌رود
            if (e.KeyCode == Keys.Right) SelectedIndex = selected - 1;
            else if (e.KeyCode == Keys.Left) SelectedIndex = selected + 1;
        }

        /// <summary>
        /// Fill, border and text colours depend on Enabled and Focused, so these changes repaint.
        /// </summary>
        protected override void OnEnabledChanged(System.EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }
        protected override void OnGotFocus(System.EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(System.EventArgs e) { base.OnLostFocus(e); Invalidate(); }
    }
}
