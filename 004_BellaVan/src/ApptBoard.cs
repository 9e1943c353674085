/*
 * Draws a scrollable, right-to-left day board with one column per provider: a header card, then
 * one cell per schedule slot, then one cell per extra booking. SetColumns replaces the data and
 * calls LayoutCells, which rebuilds every Cell and header rectangle in content coordinates;
 * painting and hit-testing both read those lists. Mouse clicks and the Up/Down keys change the
 * selected cell and raise SelectedChanged, and a double-click or Enter raises CellActivated. The
 * selection is matched by a key string, not by object, so it can be found again after the cells
 * are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>تابلوی یک روز: هر ستون یک ارائه‌دهنده با برنامه‌ی کاری او</summary>
    internal sealed class ApptBoard : Panel
    {
        /// <summary>
        /// Raised by SetColumns on every call, even when the selection is unchanged, and by a click
        /// on a cell or an Up/Down key press; a double-click changes the selection without raising
        /// it.
        /// </summary>
        public event EventHandler SelectedChanged;
        public event EventHandler CellActivated;

        /// <summary>
        /// Kept in column order; within a column the slot cells come first and the extra bookings
        /// follow, which is also the order the Up/Down keys walk.
        /// </summary>
        private readonly List<Column> columns = new List<Column>();
        private readonly List<Cell> cells = new List<Cell>();
        /// <summary>
        /// Parallel to columns: heads[c] is the header rectangle of columns[c].
        /// </summary>
        private readonly List<RectangleF> heads = new List<RectangleF>();
        private readonly ToolTip tip = new ToolTip();
        /// <summary>
        /// Points at a Cell object from an earlier layout, so after a rebuild it is compared
        /// through KeyOf rather than by reference.
        /// </summary>
        private Cell selected;
        private Cell hot;

        /// <summary>
        /// Height of a column header; the first cell starts at Pad + HeadH + 6 = 82 pixels.
        /// </summary>
        private const float HeadH = 66f;
        /// <summary>
        /// Vertical pitch per row; each cell is RowH - 4 = 48 pixels tall, which leaves a 4-pixel
        /// gap between rows.
        /// </summary>
        private const float RowH = 52f;
        private const float Gap = 6f;
        /// <summary>
        /// Besides the margin, also used as the 10-point size for the empty-board message font and
        /// the cell time font.
        /// </summary>
        private const float Pad = 10f;
        private const float TimeW = 52f;

        public ApptBoard()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            AutoScroll = true;
            BackColor = Color.White;
            RightToLeft = RightToLeft.Yes;
        }

        public Cell Selected { get { return selected; } }

        /// <summary>
        /// The key has to be taken before the lists are cleared, because LayoutCells builds new
        /// Cell objects. If no new cell has the same key, the selection ends up null.
        /// </summary>
        public void SetColumns(List<Column> list)
        {
            // خانه‌ای که کاربر برگزیده پس از بازسازی تابلو حفظ می‌شود
            string key = KeyOf(selected);
            columns.Clear();
            columns.AddRange(list);
            selected = null;
            LayoutCells();
            if (key != null)
            {
                selected = cells.FirstOrDefault((c) => KeyOf(c) == key);
            }
            Invalidate();
            if (SelectedChanged != null)
            {
                SelectedChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A cell with a booking is keyed by booking ID, for example "b42", even when it is also a
        /// slot cell. An empty slot is keyed by provider and start minute, for example provider 3
        /// at minute 540 gives "s3:540". Returns null when the cell has neither.
        /// </summary>
        private static string KeyOf(Cell c)
        {
            if (c == null)
            {
                return null;
            }
            return c.Booking != null ? "b" + c.Booking.BookingID : c.Slot != null ? "s" + c.ProviderId + ":" + c.Slot.StartMin : null;
        }

        /// <summary>
        /// The column width is the client width minus 20, less the gaps, shared equally, but never
        /// below 250. With a width of 820 and 3 columns: (800 - 12) / 3 ≈ 262.7. Columns run from
        /// the right edge: column 0 starts at 820 - 10 - 262.7 = 547.3.
        /// </summary>
        private void LayoutCells()
        {
            cells.Clear();
            heads.Clear();
            if (columns.Count == 0)
            {
                // With no columns there are no cells or headers, and scrolling is switched off.
                AutoScrollMinSize = Size.Empty;
                return;
            }
            float total = ClientSize.Width - 20f;
            float colW = Math.Max(250f, (total - (columns.Count - 1) * Gap) / columns.Count);
            float bottom = 0f;
            for (int c = 0; c < columns.Count; c++)
            {
                float left = ClientSize.Width - Pad - (c + 1) * colW - c * Gap;
                heads.Add(new RectangleF(left, Pad, colW, HeadH));
                float y0 = Pad + HeadH + 6f;
                Column col = columns[c];
                foreach (ApptSlot slot in col.Slots)
                {
                    cells.Add(new Cell { Rect = new RectangleF(left, y0, colW, RowH - 4f), Slot = slot, Booking = slot.Booking, ProviderId = col.Provider.ProviderID });
                    y0 += RowH;
                }
                foreach (ApptBooking bk in col.Extra)
                {
                    cells.Add(new Cell { Rect = new RectangleF(left, y0, colW, RowH - 4f), Booking = bk, ProviderId = col.Provider.ProviderID });
                    y0 += RowH;
                }
                // The tallest column sets how far the content scrolls vertically.
                bottom = Math.Max(bottom, y0);
            }
            // Uses the 250-pixel minimum width. Four columns need 4 * 250 + 18 + 20 = 1038 pixels,
            // and a horizontal scroll range is set only when that is wider than the client area.
            int wantW = columns.Count * 250 + (columns.Count - 1) * 6 + 20;
            AutoScrollMinSize = new Size(wantW > ClientSize.Width ? wantW : 0, (int)bottom + 10);
        }

        /// <summary>
        /// Rebuilding on every resize recomputes the column widths; the selection highlight
        /// survives because painting compares keys.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayoutCells();
        }

        /// <summary>
        /// AutoScrollPosition is zero or negative, so subtracting it turns a client point into
        /// content coordinates. Scrolled down 100 pixels, a click at y = 50 tests y = 150. The
        /// first matching cell in list order wins.
        /// </summary>
        private Cell CellAt(Point p)
        {
            PointF q = new PointF(p.X - AutoScrollPosition.X, p.Y - AutoScrollPosition.Y);
            return cells.FirstOrDefault((c) => c.Rect.Contains(q));
        }

        /// <summary>
        /// Repaints only when the hovered cell changes. The tooltip shows the booking summary, or
        /// the slot time and slot line, or nothing.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Cell c = CellAt(e.Location);
            if (c != hot)
            {
                hot = c;
                Cursor = c == null ? Cursors.Default : Cursors.Hand;
                tip.SetToolTip(this, c == null ? "" : (c.Booking != null ? ApptDraw.BookingTip(c.Booking) : (c.Slot == null ? "" : c.Slot.TimeText + " - " + ApptDraw.SlotLine(c.Slot))));
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hot = null;
            Invalidate();
        }

        /// <summary>
        /// Taking focus lets the arrow keys and Enter reach OnKeyDown afterwards. A click on empty
        /// space keeps the current selection.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            Focus();
            Cell c = CellAt(e.Location);
            if (c == null)
            {
                return;
            }
            selected = c;
            Invalidate();
            if (SelectedChanged != null)
            {
                SelectedChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            Cell c = CellAt(e.Location);
            if (c != null)
            {
                selected = c;
                if (CellActivated != null)
                {
                    CellActivated(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Claiming the arrow keys as input keys stops focus navigation from taking them; Left and
        /// Right are then ignored by OnKeyDown.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (cells.Count == 0)
            {
                return;
            }
            // The index is -1 when nothing is selected, or when the selected object is no longer
            // in the list.
            int cur = selected == null ? -1 : cells.IndexOf(selected);
            if (e.KeyCode == Keys.Return && selected != null)
            {
                if (CellActivated != null)
                {
                    CellActivated(this, EventArgs.Empty);
                }
                e.Handled = true;
                return;
            }
            // Only Down (+1) and Up (-1) move the selection; any other key leaves it unchanged.
            int step = e.KeyCode == Keys.Down ? 1 : e.KeyCode == Keys.Up ? -1 : 0;
            if (step == 0)
            {
                return;
            }
            // Clamped to the list bounds. With no selection, both Down (-1 + 1) and Up (max(0,
            // -2)) land on the first cell. Moving past a column's last cell continues at the top
            // of the next column.
            int next = Math.Max(0, Math.Min(cells.Count - 1, cur + step));
            selected = cells[next];
            ScrollTo(selected);
            Invalidate();
            if (SelectedChanged != null)
            {
                SelectedChanged(this, EventArgs.Empty);
            }
            e.Handled = true;
        }

        /// <summary>
        /// view is the content y shown at the top of the client area. A cell above it is scrolled
        /// to 8 pixels below the top edge, and a cell below the visible area is scrolled to 8
        /// pixels above the bottom edge. The X value is negated because the getter returns negative
        /// offsets while the setter takes positive ones.
        /// </summary>
        private void ScrollTo(Cell c)
        {
            int top = (int)c.Rect.Y;
            int bot = (int)c.Rect.Bottom;
            int view = -AutoScrollPosition.Y;
            if (top < view)
            {
                AutoScrollPosition = new Point(-AutoScrollPosition.X, top - 8);
            }
            else if (bot > view + ClientSize.Height)
            {
                AutoScrollPosition = new Point(-AutoScrollPosition.X, bot - ClientSize.Height + 8);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            g.Clear(BackColor);
            // The empty message is drawn before the scroll transform, so it stays centred in the
            // visible area.
            if (columns.Count == 0)
            {
                ApptDraw.Text(g, "ارائه‌دهنده‌ی فعالی با برنامه‌ی کاری تعریف نشده است.", CheckFormKit.Regular(Pad), ApptDraw.Muted, new RectangleF(0, 0, ClientSize.Width, ClientSize.Height), ApptDraw.RtlCenter);
                return;
            }
            // Shifting the drawing by the scroll offset lets the cell and header rectangles, which
            // are in content coordinates, be drawn as they are.
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            using (Font nameF = CheckFormKit.Bold(10.5f), smallF = CheckFormKit.Regular(8.5f), timeF = CheckFormKit.Bold(Pad), svcF = CheckFormKit.Bold(9.5f))
            {
                for (int c = 0; c < columns.Count; c++)
                {
                    Column col = columns[c];
                    RectangleF head = heads[c];
                    ApptDraw.Card(g, head, ApptUi.AccentSoft, Color.FromArgb(165, 243, 252), Pad, 1f);
                    RectangleF avatar = new RectangleF(head.Right - 48f, head.Y + 12f, 36f, 36f);
                    using (SolidBrush b = new SolidBrush(ApptUi.Accent))
                    {
                        g.FillEllipse(b, avatar);
                    }
                    // Uses the first character of the trimmed name as the avatar letter, or "؟"
                    // when the name is blank.
                    string ini = string.IsNullOrWhiteSpace(col.Provider.Name) ? "؟" : col.Provider.Name.Trim().Substring(0, 1);
                    ApptDraw.Text(g, ini, nameF, Color.White, avatar, ApptDraw.RtlCenter);
                    ApptDraw.Text(g, col.Provider.Name, nameF, ApptDraw.Ink, new RectangleF(head.X + 8, head.Y + 8, head.Width - 62, 22), ApptDraw.Rtl);
                    // total leaves out Off slots. taken counts Taken slots plus extra bookings
                    // that occupy time. free counts bookable slots. The info line shows "free of
                    // total" and turns red when a scheduled day has nothing free.
                    int total = col.Slots.Count(s => s.State != ApptSlotState.Off);
                    int taken = col.Slots.Count(s => s.State == ApptSlotState.Taken) + col.Extra.Count(x => x.Occupies);
                    int free = col.Slots.Count(s => s.Bookable);
                    string infoLine = (string.IsNullOrWhiteSpace(col.Provider.Title) ? "" : col.Provider.Title + "  ·  ") + (total == 0 ? "برنامه‌ی این روز ندارد" : ApptUi.Num(free) + " آزاد از " + ApptUi.Num(total));
                    ApptDraw.Text(g, infoLine, smallF, free == 0 && total > 0 ? ApptDraw.Red : ApptDraw.Muted, new RectangleF(head.X + 8, head.Y + 30, head.Width - 62, 16), ApptDraw.Rtl);
                    if (total > 0)
                    {
                        RectangleF bar = new RectangleF(head.X + 12, head.Bottom - 12, head.Width - 24, 4);
                        using (SolidBrush b = new SolidBrush(Color.FromArgb(207, 250, 254)))
                        {
                            g.FillRectangle(b, bar);
                        }
                        // Capped at 1 because the extra bookings can push taken above total: 7
                        // taken of 6 gives 1, and the bar turns red. The filled part grows
                        // leftward from the bar's right edge.
                        float frac = Math.Min(1f, (float)taken / total);
                        using (SolidBrush b = new SolidBrush(frac >= 1f ? ApptDraw.Red : ApptUi.Accent))
                        {
                            g.FillRectangle(b, bar.Right - bar.Width * frac, bar.Y, bar.Width * frac, bar.Height);
                        }
                    }
                }
                foreach (Cell cell in cells)
                {
                    // Compared by key so the highlight still matches after a resize has rebuilt
                    // the cells.
                    bool sel = selected != null && KeyOf(selected) == KeyOf(cell);
                    RectangleF r = cell.Rect;
                    ApptBooking bk = cell.Booking;
                    ApptSlot sl = cell.Slot;
                    Color back, line, ink;
                    // Only slot cells can lack a booking, so sl is non-null whenever bk is null.
                    string time = bk != null ? ApptTime.Text(bk.StartMin) : sl.TimeText;
                    string body;
                    string second = null;
                    if (bk != null)
                    {
                        back = ApptStatusInfo.Back(bk.Status);
                        line = ApptStatusInfo.Color(bk.Status);
                        ink = ApptDraw.Ink;
                        body = bk.Display;
                        second = ApptStatusInfo.Name(bk.Status) + (string.IsNullOrWhiteSpace(bk.Service) ? "" : "  ·  " + bk.Service);
                    }
                    else
                    {
                        // Free, Off and every other state each get their own colours; only a free
                        // slot reads "آزاد", while the other states show the slot line text.
                        switch (sl.State)
                        {
                            case ApptSlotState.Free:
                                back = Color.White; line = Color.FromArgb(203, 213, 225); ink = ApptDraw.Green; body = "آزاد";
                                break;
                            case ApptSlotState.Off:
                                back = ApptUi.OffBack; line = Color.FromArgb(245, 158, 11); ink = ApptDraw.Amber; body = ApptDraw.SlotLine(sl);
                                break;
                            default:
                                back = ApptUi.PastBack; line = Color.FromArgb(226, 232, 240); ink = ApptDraw.Muted; body = ApptDraw.SlotLine(sl);
                                break;
                        }
                    }
                    // Selection colours override the status colours; the hover tint applies only
                    // to a free slot with no booking.
                    if (sel)
                    {
                        back = Color.FromArgb(207, 250, 254); line = ApptUi.Accent;
                    }
                    else if (cell == hot && bk == null && sl.State == ApptSlotState.Free)
                    {
                        back = ApptUi.AccentSoft;
                    }
                    ApptDraw.Card(g, r, back, line, 8, sel ? 2f : 1f);
                    // Booking cells get a status-coloured stripe along their right edge.
                    if (bk != null)
                    {
                        using (SolidBrush b = new SolidBrush(line))
                        {
                            g.FillRectangle(b, r.Right - 4f, r.Y + 8, 3f, r.Height - 16);
                        }
                    }
                    ApptDraw.Text(g, time, timeF, bk != null ? ApptDraw.Ink : ink, new RectangleF(r.Right - TimeW - 8, r.Y, TimeW, r.Height), ApptDraw.RtlCenter);
                    // Slot cells show one vertically centred line. Booking cells show two: the
                    // display name, then the status and service in the status colour.
                    if (second == null)
                    {
                        ApptDraw.Text(g, body, smallF, ink, new RectangleF(r.X + 8, r.Y, r.Width - TimeW - 24, r.Height), ApptDraw.Rtl);
                    }
                    else
                    {
                        ApptDraw.Text(g, body, svcF, ink, new RectangleF(r.X + 8, r.Y + 5, r.Width - TimeW - 24, 20), ApptDraw.Rtl);
                        ApptDraw.Text(g, second, smallF, line, new RectangleF(r.X + 8, r.Y + 25, r.Width - TimeW - 24, 18), ApptDraw.Rtl);
                    }
                }
            }
        }

        /// <summary>
        /// One provider's data for the day; its Extra bookings are laid out below its Slots.
        /// </summary>
        public sealed class Column
        {
            public ApptProvider Provider;
            public List<ApptSlot> Slots = new List<ApptSlot>();
            public List<ApptBooking> Extra = new List<ApptBooking>();
        }

        /// <summary>
        /// For a slot cell, Booking is copied from the slot and may be null; for an extra cell,
        /// Slot is null.
        /// </summary>
        public sealed class Cell
        {
            public RectangleF Rect;
            public ApptSlot Slot;
            public ApptBooking Booking;
            public int ProviderId;
        }
    }
}
