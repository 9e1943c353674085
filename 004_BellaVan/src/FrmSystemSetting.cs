using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace BellaVan
{
    // The page is a plain ScrollableControl whose system scrollbar is switched off
    // (AutoScroll = false). A thin bar is drawn here instead and the children are
    // shifted directly.
    //
    // While scrolled, every child's Top carries the offset; ScrollTo() moves the
    // children by the difference between the new offset and the current one, and
    // Unscroll()/Rescroll() take the offset out and put it back around a refresh.
    internal sealed class PageScroller
    {
        private const int BarWidth = 6;
        private const int BarInset = 2;
        private const int TrackPad = 4;
        private const int BottomPad = 10;
        private const int MinThumb = 32;
        private const int WheelStep = 60;
        // How much room is left above a focused field when the page has to move -
        // see OnChildEnter().
        private const int FocusPad = 32;
        private static readonly Color ThumbColor = Color.FromArgb(203, 213, 225);
        private static readonly Color ThumbHot = Color.FromArgb(148, 163, 184);

        // Scroller per page, keyed by the page.
        private static readonly System.Collections.Generic.Dictionary<ScrollableControl, PageScroller> attached =
            new System.Collections.Generic.Dictionary<ScrollableControl, PageScroller>();

        // Attach a scroller to a ScrollableControl and turn its system scrollbar off.
        public static void Attach(ScrollableControl page)
        {
            if (attached.ContainsKey(page)) return;   // already hooked
            // The system scroll position goes back to the origin first, so children start
            // unscrolled before this offset takes over.
            if (page.AutoScroll) { page.AutoScrollPosition = Point.Empty; page.AutoScroll = false; }
            attached.Add(page, new PageScroller(page));
            // The entry is dropped on dispose so the static map does not keep the page.
            page.Disposed += delegate { attached.Remove(page); };
        }

        // Undo an active scroll before the page is refreshed, moving every child back
        // to its unscrolled position. Returns the offset that was removed.
        public static int Unscroll(Control page)
        {
            ScrollableControl sp = page as ScrollableControl;
            PageScroller scroller;
            // Returns 0 for a page that is not scrollable, not attached or not scrolled.
            if (sp == null || !attached.TryGetValue(sp, out scroller) || scroller.offset == 0) return 0;
            int shift = scroller.offset;
            scroller.page.SuspendLayout();
            foreach (Control c in scroller.page.Controls)
                if (c.Dock == DockStyle.None) c.Top += shift;
            scroller.page.ResumeLayout(false);
            scroller.offset = 0;
            scroller.page.Invalidate();
            return shift;
        }

        // Restore an offset recorded before a refresh.
        public static void Rescroll(Control page, int offset)
        {
            ScrollableControl sp = page as ScrollableControl;
            PageScroller scroller;
            // A zero or negative offset is ignored. A positive one is clamped to the current range
            // by ScrollTo().
            if (offset > 0 && sp != null && attached.TryGetValue(sp, out scroller)) scroller.ScrollTo(offset);
        }

        private readonly ScrollableControl page;
        private int offset;
        private bool hot;
        private int dragFrom = -1;
        private int dragOffset;

        private PageScroller(ScrollableControl page)
        {
            this.page = page;
            page.Paint += OnPaint;
            page.MouseWheel += OnMouseWheel;
            page.MouseDown += OnMouseDown;
            page.MouseMove += OnMouseMove;
            // Releasing the button anywhere on the page ends a drag.
            page.MouseUp += delegate { dragFrom = -1; };
            page.MouseLeave += delegate { SetHot(false); };
            // Resizing or showing the page again clamps the offset to the new range.
            page.Resize += delegate { ScrollTo(offset); };
            page.VisibleChanged += delegate { ScrollTo(offset); };
            // Controls added later get the same focus handling - see OnChildEnter().
            page.ControlAdded += delegate(object s, ControlEventArgs e) { e.Control.Enter += OnChildEnter; };
            foreach (Control c in page.Controls) c.Enter += OnChildEnter;
        }

        // On a right-to-left page the bar sits on the left edge.
        private bool LeftSide { get { return page.RightToLeft == RightToLeft.Yes; } }

        // Lowest point of the content when the page is unscrolled.
        private int ContentHeight
        {
            get
            {
                int bottom = 0;
                foreach (Control c in page.Controls)
                    if (c.Dock == DockStyle.None && c.Visible) bottom = Math.Max(bottom, c.Bottom);
                // Children are shifted up by offset, so it is added back. For example, lowest
                // bottom 400 at offset 150 gives 400 + 150 + 10 = 560.
                return bottom + offset + BottomPad;
            }
        }

        /// <summary>
        /// For example, content 560 in a 400-pixel client gives a range of 0 to 160.
        /// </summary>
        private int MaxOffset { get { return Math.Max(0, ContentHeight - page.ClientSize.Height); } }

        private void ScrollTo(int value)
        {
            // A hidden page neither moves nor repaints. VisibleChanged calls back here once it
            // shows again.
            if (!page.Visible) return;
            // The offset is always kept within 0..MaxOffset.
            int newOffset = Math.Max(0, Math.Min(value, MaxOffset));
            int delta = newOffset - offset;
            if (delta != 0)
            {
                page.SuspendLayout();
                foreach (Control c in page.Controls)
                    if (c.Dock == DockStyle.None) c.Top -= delta;
                page.ResumeLayout(false);
                offset = newOffset;
            }
            page.Invalidate(BarBounds);   // repaint the bar for the new offset
        }

        // Bar along the side edge of the page, clear of the fields.
        private Rectangle BarBounds
        {
            get { return new Rectangle(LeftSide ? BarInset : page.ClientSize.Width - BarInset - BarWidth, 0, BarWidth, page.ClientSize.Height); }
        }

        // Thumb drawn inside a track inset from both ends of the bar by TrackPad.
        private Rectangle ThumbBounds
        {
            get
            {
                int range = MaxOffset;
                if (range <= 0) return Rectangle.Empty;
                int track = page.ClientSize.Height - TrackPad * 2;
                // The thumb is proportional to the visible share but never under MinThumb. For
                // example, client 400, track 392, content 800 gives a thumb of 196. At offset 200
                // of range 400, top = 4 + (392 - 196) * 200 / 400 = 102.
                int thumb = Math.Max(MinThumb, track * page.ClientSize.Height / ContentHeight);
                int top = TrackPad + (track - thumb) * offset / range;
                Rectangle bar = BarBounds;
                return new Rectangle(bar.X, top, BarWidth, thumb);
            }
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            Rectangle r = ThumbBounds;
            if (r.IsEmpty) return;
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (System.Drawing.Drawing2D.GraphicsPath p = new System.Drawing.Drawing2D.GraphicsPath())
            using (SolidBrush brush = new SolidBrush(hot || dragFrom >= 0 ? ThumbHot : ThumbColor))
            {
                // Rounded ends: two half arcs joined by the straight sides.
                int d = BarWidth;
                p.AddArc(r.X, r.Y, d, d, 180, 180);
                p.AddArc(r.X, r.Bottom - d, d, d, 0, 180);
                p.CloseFigure();
                e.Graphics.FillPath(brush, p);
            }
        }

        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (MaxOffset <= 0) return;
            // Each wheel event moves one fixed step, whatever the size of Delta. A negative Delta
            // scrolls down.
            ScrollTo(offset - Math.Sign(e.Delta) * WheelStep);
            HandledMouseEventArgs he = e as HandledMouseEventArgs;
            if (he != null) he.Handled = true;   // otherwise they bubble up and scroll the window too
        }

        private bool OverBar(Point p)
        {
            Rectangle r = BarBounds;
            r.Inflate(3, 0);   // a little live area around the bar
            // The bar reacts only while there is something to scroll.
            return MaxOffset > 0 && r.Contains(p);
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || !OverBar(e.Location)) return;
            Rectangle thumb = ThumbBounds;
            // A click on the track moves by one page less MinThumb, so 32 pixels of the previous
            // view stay in sight.
            if (e.Y < thumb.Top) { ScrollTo(offset - page.ClientSize.Height + MinThumb); return; }
            if (e.Y > thumb.Bottom) { ScrollTo(offset + page.ClientSize.Height - MinThumb); return; }
            dragFrom = e.Y;
            dragOffset = offset;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (dragFrom >= 0 && e.Button == MouseButtons.Left)
            {
                Rectangle thumb = ThumbBounds;
                int track = page.ClientSize.Height - TrackPad * 2 - thumb.Height;
                // Pointer travel maps to offset by the ratio of range to free travel. For example,
                // travel 196 and range 400 turn a 10-pixel drag into 20. The track > 0 test guards
                // the division.
                if (track > 0) ScrollTo(dragOffset + (e.Y - dragFrom) * MaxOffset / track);
                return;
            }
            SetHot(OverBar(e.Location));
        }

        private void SetHot(bool value)
        {
            if (hot == value) return;
            hot = value;
            page.Invalidate(BarBounds);
        }

        // Focusing a field does not move it, so on a scrolled page the keyboard can put
        // the cursor on a field that is no longer on screen. Keep it visible instead.
        // Posted rather than acted on now, so the focus change has completed.
        private void OnChildEnter(object sender, EventArgs e)
        {
            // BeginInvoke needs a window handle.
            if (!page.IsHandleCreated) return;
            page.BeginInvoke((MethodInvoker)delegate
            {
                Form f = page.FindForm();
                Control c = f != null ? f.ActiveControl : null;
                // Descend to the innermost active control so the field itself is measured, not its
                // container.
                while (c is ContainerControl && ((ContainerControl)c).ActiveControl != null)
                    c = ((ContainerControl)c).ActiveControl;
                // Nothing happens if focus has already left this page.
                if (c == null || c.IsDisposed || !page.Contains(c)) return;
                Rectangle r = page.RectangleToClient(c.RectangleToScreen(c.ClientRectangle));
                // Leave room above the field so the caption over it stays on screen.
                if (r.Top - FocusPad < 0) ScrollTo(offset + r.Top - FocusPad);
                else if (r.Bottom + BottomPad > page.ClientSize.Height) ScrollTo(offset + r.Bottom + BottomPad - page.ClientSize.Height);
            });
        }
    }

    // Flat styling for the RadPageView tab strips: a white strip with a thin border
    // line, tabs with an accent underline when selected and a light wash on hover,
    // and a content area with a single rule along its top.
    internal static class PageViewStyler
    {
        public static readonly Color PageBack = Color.FromArgb(248, 250, 252);
        private static readonly Color LineColor = Color.FromArgb(226, 232, 240);
        private static readonly Color TextColor = Color.FromArgb(100, 116, 139);
        private static readonly Color HotText = Color.FromArgb(30, 41, 59);
        private static readonly Color HotBack = Color.FromArgb(241, 245, 249);

        private const int UnderlineWidth = 3;
        private const int TabHeight = 46;

        public static void Apply(RadPageView view, Color accent)
        {
            RadPageViewStripElement strip = view.ViewElement as RadPageViewStripElement;
            // Only the strip view mode is styled; other view elements are left as they are.
            if (strip == null) return;

            view.BackColor = Color.White;   // no glass plate behind the tab row

            Solid(strip, Color.White);
            strip.DrawBorder = true;
            strip.BorderBoxStyle = BorderBoxStyle.SingleBorder;
            strip.BorderGradientStyle = GradientStyles.Solid;
            strip.BorderColor = LineColor;

            // no band shading behind the tabs - they sit on the strip itself
            strip.ItemContainer.DrawFill = false;
            strip.ItemContainer.DrawBorder = false;
            strip.ItemContainer.ItemLayout.DrawFill = false;
            strip.ItemContainer.ItemLayout.DrawBorder = false;

            // content area: a single rule along the top, no other borders
            Solid(strip.ContentArea, PageBack);
            strip.ContentArea.Shape = null;
            strip.ContentArea.DrawBorder = true;
            strip.ContentArea.BorderBoxStyle = BorderBoxStyle.FourBorders;
            strip.ContentArea.BorderGradientStyle = GradientStyles.Solid;
            strip.ContentArea.BorderTopWidth = 1;
            strip.ContentArea.BorderLeftWidth = strip.ContentArea.BorderRightWidth = strip.ContentArea.BorderBottomWidth = 0;
            strip.ContentArea.BorderTopColor = LineColor;

            foreach (RadPageViewPage page in view.Pages)
                page.BackColor = PageBack;

            EventHandler apply = delegate { Refresh(view, accent); };
            view.SelectedPageChanged += apply;
            view.PageAdded += delegate(object s, RadPageViewEventArgs e)
            {
                e.Page.BackColor = PageBack;
                Refresh(view, accent);
            };

            Refresh(view, accent);
        }

        // Solid fill in a single color.
        private static void Solid(Telerik.WinControls.UI.LightVisualElement e, Color color)
        {
            e.DrawFill = true;
            e.GradientStyle = GradientStyles.Solid;
            e.BackColor = color;
        }

        // Restyle each tab once, then paint it for its current state.
        private static void Refresh(RadPageView view, Color accent)
        {
            foreach (RadPageViewPage page in view.Pages)
            {
                RadPageViewItem item = page.Item;
                if (item == null) continue;

                // The "flat" tag marks a tab as already styled, so the hover handlers attach once
                // even though Refresh runs on every selection change and page addition. Any
                // earlier Tag value on the item is overwritten.
                if (item.Tag as string != "flat")
                {
                    item.Tag = "flat";
                    item.Shape = null;
                    item.BorderBoxStyle = BorderBoxStyle.FourBorders;
                    item.BorderGradientStyle = GradientStyles.Solid;
                    item.BorderTopWidth = item.BorderRightWidth = item.BorderLeftWidth = 0;
                    item.BorderBottomWidth = UnderlineWidth;
                    item.GradientStyle = GradientStyles.Solid;
                    // Set once; Paint() decides through DrawFill whether it shows.
                    item.BackColor = HotBack;               // hover fill; drawn only while hot
                    item.AutoSize = true;
                    item.MinSize = new Size(120, TabHeight);
                    item.Padding = new Padding(22, 0, 22, 0);
                    item.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    item.Font = clsUiFont.Make(10.5f, FontStyle.Regular);

                    item.MouseEnter += delegate { Paint(item, accent); };
                    item.MouseLeave += delegate { Paint(item, accent); };
                }

                Paint(item, accent);
            }
        }

        private static void Paint(RadPageViewItem item, Color accent)
        {
            bool selected = item.IsSelected;
            // The selected tab never counts as hot, so it never gets the wash.
            bool hot = !selected && item.IsMouseOver;

            item.DrawFill = hot;             // only wash the hover state, never the others
            // The accent underline is the bottom border, the only side with a width, and it is
            // drawn only for the selected tab.
            item.DrawBorder = selected;
            item.BorderBottomColor = accent;

            item.ForeColor = selected ? accent : (hot ? HotText : TextColor);

            FontStyle style = selected ? FontStyle.Bold : FontStyle.Regular;
            // A new font is made only when the style actually changes.
            if (item.Font == null || item.Font.Style != style)
                item.Font = clsUiFont.Make(10.5f, style);
        }
    }
}
