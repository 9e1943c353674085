/*
 * Draws a wrapping strip of rounded buttons, one for each page of a bound TabControl, and turns
 * mouse input into tab selection or a context callback. Bind stores the TabControl and repaints
 * whenever its selection or page list changes. OnPaint lays out every page's button, records each
 * page with its rectangle in _items, and resizes the control's height to fit the rows. The mouse
 * handlers hit-test against _items from the last paint, so hover and clicks match exactly what was
 * drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// نوار صفحه‌های یک TabControl که سربرگ‌هایش پنهان است: برای هر صفحه یک دکمه با نماد و متن؛
    /// کلیک صفحه را برمی‌گزیند و کلیک راست TabContext را با صفحهٔ زیر نشانگر (یا null) می‌دهد.
    /// </summary>
    public class NavStrip : Control
    {
        private TabControl _tabs;
        /// <summary>
        /// Cleared and refilled on every paint, so it stays empty until the first paint after Bind.
        /// </summary>
        private readonly List<KeyValuePair<TabPage, Rectangle>> _items = new List<KeyValuePair<TabPage, Rectangle>>();
        /// <summary>
        /// The page under the pointer, drawn with the soft hover fill. OnMouseLeave sets it back to
        /// null.
        /// </summary>
        private TabPage _hot;

        /// <summary>نماد هر صفحه (کاراکتر قلم نمادها)، یا null.</summary>
        public Func<TabPage, string> GlyphFor;

        public event Action<TabPage, Point> TabContext;

        public NavStrip()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            RightToLeft = RightToLeft.Yes;
            BackColor = PageUi.Surface;
            Height = 52;
        }

        public void Bind(TabControl tabs)
        {
            _tabs = tabs;
            tabs.SelectedIndexChanged += (s, e) => Invalidate();
            tabs.ControlAdded += (s, e) => Invalidate();
            // ControlRemoved goes through BeginInvokeSafe. Once a handle exists, it posts the
            // Invalidate to the message queue; before that, it calls Invalidate directly.
            tabs.ControlRemoved += (s, e) => BeginInvokeSafe();
            Invalidate();
        }

        private void BeginInvokeSafe()
        {
            if (IsHandleCreated) BeginInvoke(new Action(Invalidate));
            else Invalidate();
        }

        private TabPage PageAt(Point p)
        {
            // A linear scan of the last painted rectangles. Over gaps, padding or blank space it
            // returns null.
            foreach (var item in _items)
                if (item.Value.Contains(p)) return item.Key;
            return null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            TabPage hot = PageAt(e.Location);
            // The cursor and the repaint change only when the hovered page changes, so moving
            // inside one button causes no repaints.
            if (hot != _hot) { _hot = hot; Cursor = hot != null ? Cursors.Hand : Cursors.Default; Invalidate(); }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _hot = null;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            TabPage page = PageAt(e.Location);
            // A left click on a page selects it, and SelectedIndexChanged then repaints. A right
            // click raises TabContext even over empty space, passing a null page and the
            // control-relative point. Other buttons do nothing.
            if (e.Button == MouseButtons.Left && page != null && _tabs != null) _tabs.SelectedTab = page;
            else if (e.Button == MouseButtons.Right) TabContext?.Invoke(page, e.Location);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            _items.Clear();
            if (_tabs == null) return;
            bool rtl = RightToLeft == RightToLeft.Yes;
            // The layout cursor starts 8 px in from the leading edge. In right-to-left mode it
            // begins at Width - 8 and moves left. Rows are 38 px high, and the first row starts at
            // y = 7.
            int start = rtl ? Width - 8 : 8, x = start, h = 38, y = 7;
            foreach (TabPage page in _tabs.TabPages)
            {
                string glyph = GlyphFor == null ? null : GlyphFor(page);
                bool icon = !string.IsNullOrEmpty(glyph) && PageUi.HasIconFont;
                // Text 60 px wide gives a 108 px button with a glyph and 88 px without one.
                int w = TextRenderer.MeasureText(page.Text, Font).Width + (icon ? 48 : 28);
                // A tab that doesn't fit starts another row, so every page stays reachable.
                if (x != start && (rtl ? x - w < 8 : x + w > Width - 8)) { x = start; y += h + 6; }
                // With Width 300 in right-to-left mode, start is 292. A 100 px tab gets X 192, and
                // x moves to 86. The next 100 px tab fails 86 - 100 >= 8, so it wraps to x = 292,
                // y = 51.
                Rectangle r = new Rectangle(rtl ? x - w : x, y, w, h);
                x = rtl ? x - w - 6 : x + w + 6;
                _items.Add(new KeyValuePair<TabPage, Rectangle>(page, r));
                bool selected = ReferenceEquals(page, _tabs.SelectedTab);
                // A selected page gets a white fill and a hovered page a soft blue fill. If a page
                // is both, the selected fill is used.
                if (selected || page == _hot)
                    using (GraphicsPath path = PageUi.Round(r, 10))
                    using (SolidBrush b = new SolidBrush(selected ? Color.White : PageUi.BlueSoft)) g.FillPath(b, path);
                // The selected page also gets a 3 px bar along its bottom edge, half the button's
                // width and centred.
                if (selected)
                    using (GraphicsPath bar = PageUi.Round(new Rectangle(r.X + r.Width / 4, r.Bottom - 3, r.Width / 2, 3), 1))
                    using (SolidBrush b = new SolidBrush(PageUi.Blue)) g.FillPath(b, bar);
                Color fore = selected ? PageUi.Blue : PageUi.Ink;
                Rectangle text = r;
                if (icon)
                {
                    // The glyph gets a 24 px box 10 px in from the leading edge, which is the
                    // right side in right-to-left mode. The text box then loses 38 px of width on
                    // that side.
                    Rectangle ir = new Rectangle(rtl ? r.Right - 34 : r.X + 10, r.Y, 24, r.Height);
                    PageUi.DrawGlyph(g, glyph, fore, ir, 16F);
                    text = new Rectangle(rtl ? r.X + 4 : r.X + 34, r.Y, r.Width - 38, r.Height);
                }
                TextRenderer.DrawText(g, page.Text, Font, text, fore, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            // The height is set to the last row's bottom plus 7. One row gives 7 + 38 + 7 = 52,
            // the constructor's default. The check skips the assignment when the height is
            // unchanged.
            if (Height != y + h + 7) Height = y + h + 7;
        }
    }
}
