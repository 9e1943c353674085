/*
 * A horizontal strip that lays out open order tabs from right to left, next to two fixed buttons
 * on the right edge, and lets the user scroll the tabs by dragging or with the mouse wheel. All
 * geometry is worked out on demand from the control width and one scroll offset, so the
 * hit-testing in OnMouseUp and the drawing in OnPaint always agree. A press starts tracking, and
 * movement past a threshold turns it into a drag that scrolls. A release without a drag is
 * hit-tested into add, list, close or select events. SetTabs replaces the tab list and scrolls the
 * selected tab into view.
 */
namespace BellaVan.TouchPos.Controls
{
    /// <summary>نوار جابجایی بین چند فاکتور هم‌زمان؛ با لمس یا ماوس قابل کشیدن است.</summary>
    public class OrderTabStrip : System.Windows.Forms.Control
    {
        /// <summary>
        /// Pixel sizes: each tab is TabW wide with Gap between tabs, AddW and ListW are the two
        /// fixed buttons, and the leftmost CloseW pixels of a tab act as its close area.
        /// </summary>
        private const int TabW = 200, Gap = 8, AddW = 150, ListW = 150, CloseW = 38;
        /// <summary>
        /// A press must move more than this many pixels horizontally before it becomes a drag; the
        /// value is also used as the close glyph's inset from a tab's left edge.
        /// </summary>
        private const int DragThreshold = 10;
        /// <summary>
        /// Scroll offset in pixels, kept within ClampScroll's range; a larger value shifts every
        /// tab rightward and reveals the later tabs, which sit further left.
        /// </summary>
        private int _scroll;
        private bool _down;
        private bool _dragging;
        private System.Drawing.Point _downPoint;
        /// <summary>
        /// Offset at press time; drag scrolling is computed from it plus the total pointer
        /// movement, not added up move by move.
        /// </summary>
        private int _downScroll;
        private System.Collections.Generic.List<OrderTab> _tabs = new System.Collections.Generic.List<OrderTab>();

        public OrderTabStrip()
        {
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint | System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.AllPaintingInWmPaint | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = PosTheme.Background;
            Cursor = System.Windows.Forms.Cursors.Hand;
            Height = 72;
        }

        public event System.EventHandler<OrderTabEventArgs> TabClick;
        public event System.EventHandler<OrderTabEventArgs> TabClose;
        public event System.EventHandler AddClick;
        public event System.EventHandler ListClick;

        /// <summary>جایگزینی کامل تب‌ها.</summary>
        public void SetTabs(System.Collections.Generic.IEnumerable<OrderTab> tabs)
        {
            _tabs = new System.Collections.Generic.List<OrderTab>(tabs);
            var sel = _tabs.FindIndex(t => t.Selected);
            if (sel >= 0)
            {
                // A selected tab cut off on the left is scrolled right until its left edge sits
                // Gap pixels inside; a tab that passes AreaRight is scrolled left until its right
                // edge meets AreaRight.
                var left = TabLeft(sel);
                var right = left + TabW;
                if (left < 0) _scroll += -left + Gap;
                else if (right > AreaRight) _scroll -= right - AreaRight;
            }
            // Clamping also handles a shorter new list, which can leave the old offset beyond the
            // new maximum.
            _scroll = ClampScroll(_scroll);
            Invalidate();
        }

        /// <summary>
        /// Right edge of the tab area: the width minus both fixed buttons and 24 pixels (8 right
        /// margin, Gap between the buttons, 8 before the list button).
        /// </summary>
        private int AreaRight { get { return ClientSize.Width - ListW - AddW - 24; } }
        /// <summary>
        /// Tab 0 is rightmost and ends at AreaRight when _scroll is 0; each later index sits TabW +
        /// Gap further left, e.g. with AreaRight 676, tab 1 starts at 676 - 400 - 8 = 268 before
        /// scrolling.
        /// </summary>
        private int TabLeft(int index) { return AreaRight - (index + 1) * TabW - index * Gap + _scroll; }
        /// <summary>
        /// Limits the offset to the range from 0 to the amount the tabs overflow the area; despite
        /// its name, min holds that upper bound. For example, 5 tabs give a total of 1040, and with
        /// AreaRight 676 the offset may reach 1040 - 676 - 8 = 356.
        /// </summary>
        private int ClampScroll(int value) { int total = _tabs.Count * (TabW + Gap); int min = System.Math.Max(0, total - AreaRight - Gap); return System.Math.Max(0, System.Math.Min(min, value)); }
        private System.Drawing.Rectangle AddRect { get { return new System.Drawing.Rectangle(ClientSize.Width - AddW - 8, 8, AddW, ClientSize.Height - 16); } }
        private System.Drawing.Rectangle ListRect { get { return new System.Drawing.Rectangle(AddRect.Left - Gap - ListW, 8, ListW, ClientSize.Height - 16); } }
        private System.Drawing.Rectangle TabRect(int index) { return new System.Drawing.Rectangle(TabLeft(index), 8, TabW, ClientSize.Height - 16); }

        protected override void OnResize(System.EventArgs e) { base.OnResize(e); _scroll = ClampScroll(_scroll); }
        /// <summary>
        /// Only the left button starts tracking; the press point and the current offset anchor a
        /// possible drag.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e) { base.OnMouseDown(e); if (e.Button != System.Windows.Forms.MouseButtons.Left) return; _down = true; _dragging = false; _downPoint = e.Location; _downScroll = _scroll; }
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_down) return;
            // A drag starts only if the press began left of the list button, so presses on either
            // fixed button always stay clicks.
            if (!_dragging && System.Math.Abs(e.X - _downPoint.X) > DragThreshold && _downPoint.X < ListRect.Left) _dragging = true;
            if (_dragging) { _scroll = ClampScroll(_downScroll + e.X - _downPoint.X); Invalidate(); }
        }
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!_down) return;
            _down = false;
            // A release that ends a drag is consumed, so scrolling never also selects or closes a
            // tab.
            if (_dragging) { _dragging = false; return; }
            var p = e.Location;
            if (AddRect.Contains(p)) { var h = AddClick; if (h != null) h(this, System.EventArgs.Empty); return; }
            if (ListRect.Contains(p)) { var h = ListClick; if (h != null) h(this, System.EventArgs.Empty); return; }
            // Releases in the margin before the buttons, or on a tab scrolled under the buttons,
            // hit nothing.
            if (p.X > AreaRight) return;
            for (int i = 0; i < _tabs.Count; i++)
            {
                var r = TabRect(i);
                if (!r.Contains(p)) continue;
                // The leftmost CloseW pixels of a tab raise TabClose and cover the drawn close
                // glyph; the rest of the tab raises TabClick with that tab.
                var h = p.X < r.Left + CloseW ? TabClose : TabClick;
                if (h != null) h(this, new OrderTabEventArgs(_tabs[i]));
                return;
            }
        }
        /// <summary>
        /// A standard wheel notch of 120 moves the offset 60 pixels; wheeling up scrolls toward the
        /// later tabs.
        /// </summary>
        protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e) { base.OnMouseWheel(e); _scroll = ClampScroll(_scroll + e.Delta / 2); Invalidate(); }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            var g = e.Graphics; g.Clear(BackColor); PosTheme.Prepare(g);
            // Clipping to the tab area plus Gap keeps scrolled tabs from painting under the fixed
            // buttons; tabs entirely outside the control are skipped.
            var old = g.Clip; g.SetClip(new System.Drawing.Rectangle(0, 0, System.Math.Max(0, AreaRight + Gap), ClientSize.Height));
            for (int i = 0; i < _tabs.Count; i++)
            {
                var r = TabRect(i);
                if (r.Right >= 0 && r.Left <= ClientSize.Width) DrawTab(g, _tabs[i], r);
            }
            g.Clip = old;
            DrawFixedButton(g, AddRect, "+  فاکتور جدید", PosTheme.Success, false);
            DrawFixedButton(g, ListRect, "فاکتورهای ثبت‌شده", PosTheme.Header, false);
            // The hint is considered only when the tabs overflow the area.
            if (_tabs.Count * (TabW + Gap) > AreaRight) DrawScrollHint(g);
        }

        private void DrawTab(System.Drawing.Graphics g, OrderTab t, System.Drawing.Rectangle r)
        {
            // A selected tab is filled with its own colour and has white text; an unselected one
            // uses the surface colour and shows its colour only as a thin bar near its right edge.
            var fill = t.Selected ? t.Color : PosTheme.Surface;
            var title = t.Selected ? System.Drawing.Color.White : PosTheme.Text;
            var meta = t.Selected ? System.Drawing.Color.FromArgb(235, 255, 255, 255) : PosTheme.MutedText;
            using (var shadow = PosTheme.RoundRect(new System.Drawing.RectangleF(r.X, r.Y + 2, r.Width, r.Height), 14))
            using (var sh = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(24, 60, 30, 50))) g.FillPath(sh, shadow);
            using (var path = PosTheme.RoundRect(r, 14))
            {
                using (var b = new System.Drawing.SolidBrush(fill)) g.FillPath(b, path);
                using (var pen = new System.Drawing.Pen(t.Selected ? PosTheme.Darken(t.Color, 0.12F) : PosTheme.Border, 2)) g.DrawPath(pen, path);
            }
            if (!t.Selected)
                using (var bar = new System.Drawing.SolidBrush(t.Color))
                using (var p = PosTheme.RoundRect(new System.Drawing.RectangleF(r.Right - 8, r.Y + 12, 4, r.Height - 24), 2)) g.FillPath(bar, p);
            // Text runs from the close area to 14 pixels before the right edge, with the title in
            // the upper half and the subtitle in the lower half.
            var t1 = new System.Drawing.RectangleF(r.Left + CloseW, r.Y, r.Width - CloseW - 14, r.Height);
            var a = new System.Drawing.RectangleF(t1.X, t1.Y + 7, t1.Width, (t1.Height * 0.5F) - 4);
            var b2 = new System.Drawing.RectangleF(t1.X, t1.Y + t1.Height * 0.5F, t1.Width, (t1.Height * 0.5F) - 6);
            using (var f = PosTheme.Font(12F, System.Drawing.FontStyle.Bold)) using (var brush = new System.Drawing.SolidBrush(title)) using (var fmt = PosTheme.Rtl(System.Drawing.StringAlignment.Near, System.Drawing.StringAlignment.Center)) g.DrawString(t.Title, f, brush, a, fmt);
            using (var f = PosTheme.Font(9.5F, System.Drawing.FontStyle.Regular)) using (var brush = new System.Drawing.SolidBrush(meta)) using (var fmt = PosTheme.Rtl(System.Drawing.StringAlignment.Near, System.Drawing.StringAlignment.Center)) g.DrawString(t.SubTitle, f, brush, b2, fmt);
            // The 22-pixel close glyph sits 10 pixels in from the left edge and ends at 32, inside
            // the 38-pixel close hit area.
            var close = new System.Drawing.RectangleF(r.Left + DragThreshold, r.Y + (r.Height - 22) / 2F, 22, 22);
            using (var pen = new System.Drawing.Pen(t.Selected ? System.Drawing.Color.White : PosTheme.MutedText, 2.2F)) { float s = 5.5F, cx = close.X + close.Width / 2F, cy = close.Y + close.Height / 2F; g.DrawLine(pen, cx - s, cy - s, cx + s, cy + s); g.DrawLine(pen, cx - s, cy + s, cx + s, cy - s); }
        }

        private static void DrawFixedButton(System.Drawing.Graphics g, System.Drawing.Rectangle r, string text, System.Drawing.Color color, bool outline)
        {
            using (var path = PosTheme.RoundRect((System.Drawing.RectangleF)r, 14)) using (var b = new System.Drawing.SolidBrush(color)) g.FillPath(b, path);
            using (var f = PosTheme.Font(11F, System.Drawing.FontStyle.Bold)) using (var fmt = PosTheme.Rtl(System.Drawing.StringAlignment.Center, System.Drawing.StringAlignment.Center)) g.DrawString(text, f, System.Drawing.Brushes.White, r, fmt);
        }
        private void DrawScrollHint(System.Drawing.Graphics g)
        {
            // ClampScroll(int.MaxValue) gives the maximum offset, so the left-pointing hint
            // disappears once no more tabs lie to the left.
            if (_scroll >= ClampScroll(int.MaxValue)) return;
            var h = new System.Drawing.Rectangle(2, ClientSize.Height / 2 - 14, 18, 28);
            using (var path = PosTheme.RoundRect(h, 7)) using (var b = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(150, PosTheme.Header))) g.FillPath(b, path);
            using (var pen = new System.Drawing.Pen(System.Drawing.Color.White, 2.4F))
            { g.DrawLine(pen, h.Right - 6, h.Y + 8, h.Left + 6, h.Y + h.Height / 2F); g.DrawLine(pen, h.Left + 6, h.Y + h.Height / 2F, h.Right - 6, h.Bottom - 8); }
        }
    }
}
