/*
 * Draws a thin clickable strip that hides and shows a set of target controls together, raising
 * Toggled after each real change of the Open state. A click flips Open. Once EnableResize has
 * attached a PanelResize.Dragger, left-button press and move drive that dragger, any release ends
 * it, and a click that follows a drag leaves Open as it is. The edge given to the constructor
 * fixes the bar's size, its hairline and which way the painted arrow points.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan.Letters
{
    /// <summary>
    /// A thin coloured bar that folds a set of panels away and shows them again. The whole
    /// strip is the target, and the caption and a small arrow say what it will do. It can
    /// also be used to drag a table column wider or narrower.
    /// </summary>
    internal sealed class CollapseBar : Control
    {
        public event EventHandler Toggled;

        readonly string caption;
        readonly DockStyle edge;
        readonly Control[] targets;
        /// <summary>
        /// Can be called after construction; it replaces the hand cursor with a horizontal-resize
        /// cursor and hands the table, column and key on to PanelResize.
        /// </summary>
        public void EnableResize(TableLayoutPanel table, int column, string key)
        {
            dragger = new PanelResize.Dragger(() => table, () => column, key);
            Cursor = Cursors.SizeWE;
            PanelResize.Restore(key, table, column);
        }
        PanelResize.Dragger dragger;

        bool open = true;
        bool hover;

        /// <summary>
        /// The targets are held as given and not hidden here, so the bar starts open whatever their
        /// current visibility.
        /// </summary>
        public CollapseBar(string caption, DockStyle edge, params Control[] targets)
        {
            this.caption = caption;
            this.edge = edge;
            this.targets = targets;
            bool vertical = edge == DockStyle.Left || edge == DockStyle.Right;
            Cursor = Cursors.Hand;
            Font = CheckFormKit.Regular(8.5f);
            TabStop = false;
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint
                   | ControlStyles.OptimizedDoubleBuffer, true);
            // Vertical bars only get a fixed width and are left undocked for the caller to place;
            // horizontal bars get a fixed height and dock themselves.
            if (vertical)
                Width = 16;
            else
            {
                Height = 24;
                Dock = edge == DockStyle.Bottom ? DockStyle.Bottom : DockStyle.Top;
            }
        }

        public bool Open
        {
            get => open;
            set
            {
                // Without this guard, setting the same value again would re-arrange the panels and
                // raise Toggled with no change.
                if (open == value) return;
                open = value;
                foreach (Control c in targets)
                {
                    c.Visible = value;
                    // Arrange runs only when a FieldPanel is shown again, not when it is hidden.
                    if (c is FieldPanel fp && value) fp.Arrange();
                }
                Invalidate();
                Toggled?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Moved lets the mouse-up that ends a drag also end as a click without folding the
            // panels.
            if (dragger != null && dragger.Moved) return;
            Open = !open;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (dragger != null && e.Button == MouseButtons.Left) dragger.Begin();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragger != null && e.Button == MouseButtons.Left) dragger.Move();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Ends the drag on release of any button, though only the left button begins or moves
            // it.
            if (dragger != null) dragger.End();
        }

        protected override void OnMouseEnter(EventArgs e) { base.OnMouseEnter(e); hover = true; Invalidate(); }
        protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); hover = false; Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(hover ? Color.FromArgb(226, 238, 250) : CheckFormKit.HeaderBack);
            using (var pen = new Pen(CheckFormKit.Hairline))
            {
                // The hairline goes on the side facing the content: a bottom bar gets it along its
                // top row, a top bar along its bottom row, and side bars get none.
                if (edge == DockStyle.Bottom) g.DrawLine(pen, 0, 0, Width, 0);
                else if (edge == DockStyle.Top) g.DrawLine(pen, 0, Height - 1, Width, Height - 1);
            }

            bool vertical = edge == DockStyle.Left || edge == DockStyle.Right;
            // Open, the arrow points towards the bar's edge; folded, the opposite way.
            DockStyle pointing = open ? edge : Opposite(edge);
            // On a horizontal bar the arrow sits 14 pixels in from the right, clear of the caption
            // box that ends 24 pixels from the right.
            float cx = vertical ? Width / 2f : Width - 14f;
            float cy = Height / 2f;
            float s = 4f;
            PointF[] arrow;
            switch (pointing)
            {
                case DockStyle.Top:
                    // With s = 4 each arrow is 8 pixels across its base and 4 pixels from base to
                    // tip, centred on (cx, cy).
                    arrow = new[] { new PointF(cx - s, cy + s / 2), new PointF(cx + s, cy + s / 2), new PointF(cx, cy - s / 2) }; break;
                case DockStyle.Bottom:
                    arrow = new[] { new PointF(cx - s, cy - s / 2), new PointF(cx + s, cy - s / 2), new PointF(cx, cy + s / 2) }; break;
                case DockStyle.Left:
                    arrow = new[] { new PointF(cx + s / 2, cy - s), new PointF(cx + s / 2, cy + s), new PointF(cx - s / 2, cy) }; break;
                default:
                    arrow = new[] { new PointF(cx - s / 2, cy - s), new PointF(cx - s / 2, cy + s), new PointF(cx + s / 2, cy) }; break;
            }
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using (var brush = new SolidBrush(LetterKit.Accent)) g.FillPolygon(brush, arrow);

            // For Width 200 the caption box runs from x 8 to 176, right-aligned and cut with an
            // ellipsis, while the arrow centre is at 186.
            if (!vertical && caption != null)
                TextRenderer.DrawText(g, caption, Font, new Rectangle(8, 0, Width - 32, Height), CheckFormKit.Ink,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.Right);
        }

        static DockStyle Opposite(DockStyle d)
        {
            switch (d)
            {
                case DockStyle.Top: return DockStyle.Bottom;
                case DockStyle.Bottom: return DockStyle.Top;
                case DockStyle.Left: return DockStyle.Right;
                // Right, and any other style such as Fill or None, maps to Left.
                default: return DockStyle.Left;
            }
        }
    }
}
