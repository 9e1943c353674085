/*
 * A column chart control that shows one slot per point, with one bar per series either side by
 * side or stacked in a single column. SetData replaces the series and points, clears hover and
 * tooltip state, resets the scrollbar and calls Replay. Points are laid out from right to left,
 * starting at the plot's right edge. When the slots need more room than the plot has, a scrollbar
 * value shifts them into view. Painting scales every value against a rounded axis maximum and
 * multiplies bar heights by Progress. The mouse handlers use SlotAt, the inverse of the paint
 * geometry, to highlight a slot, show its tooltip, raise PointClicked and scroll with the wheel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>
    /// نمودار ستونی چندسری: به ازای هر نقطه یک ستون گروهی (کنار هم) یا انباشته (روی هم).
    /// نقطه‌ها با لغزاننده و چرخ ماوس پیموده می‌شوند و نقطهٔ علامت‌دار با رنگ زمینهٔ جدا دیده می‌شود.
    /// </summary>
    internal sealed class MultiColumnChart : BellaVan.Forms_Report.StatsControl
    {
        private const int PadLeft = 12;
        private const int PadRight = 10;
        private const int PadTop = 40;
        private const int PadBottom = 40;
        /// <summary>
        /// Strip reserved to the right of the plot; the value labels are drawn there at plot.Right
        /// + 6.
        /// </summary>
        private const int AxisWidth = 76;

        public bool Stacked { get; set; }
        public string EmptyText { get; set; }

        /// <summary>
        /// Carries the index of the clicked point in the list passed to SetData.
        /// </summary>
        public event EventHandler<int> PointClicked;

        private readonly HScrollBar scroll = new HScrollBar();
        private readonly ToolTip tip = new ToolTip();
        private List<ChartSeries> series = new List<ChartSeries>();
        private List<ChartPoint> points = new List<ChartPoint>();
        /// <summary>
        /// Index of the point under the mouse, or -1 for none; painting uses it for the highlight
        /// and darker bars.
        /// </summary>
        private int hot = -1;
        /// <summary>
        /// Last tooltip text shown, kept so the same text is not shown again.
        /// </summary>
        private string lastTip;

        public MultiColumnChart()
        {
            this.EmptyText = "داده\u200Cای برای نمایش نیست.";
            this.scroll.Dock = DockStyle.Bottom;
            this.scroll.RightToLeft = RightToLeft.Yes;
            this.scroll.Visible = false;
            this.scroll.Scroll += delegate { this.Invalidate(); };
            this.Controls.Add(this.scroll);
        }

        /// <summary>
        /// Null arguments become empty lists. The scroll value is reset after UpdateScroll, so new
        /// data opens on its first, rightmost points.
        /// </summary>
        public void SetData(List<ChartSeries> seriesList, List<ChartPoint> data)
        {
            this.series = seriesList ?? new List<ChartSeries>();
            this.points = data ?? new List<ChartPoint>();
            this.hot = -1;
            this.lastTip = null;
            this.tip.Hide(this);
            this.UpdateScroll();
            if (this.scroll.Visible) this.scroll.Value = 0;
            this.Replay();
        }

        /// <summary>
        /// Grouped mode needs 12 points per series plus 8, but at least 26; three series give 44.
        /// Stacked mode needs only 16.
        /// </summary>
        private int MinSlot
        {
            get
            {
                // گروهی: هر سری تو ستون خودش؛ انباشته: یک ستون تا سقف جمع.
                if (!this.Stacked) return Math.Max(26, this.series.Count * 12 + 8);
                return 16;
            }
        }

        /// <summary>
        /// Width and height never drop below PadRight (10), so a tiny control still yields a usable
        /// rectangle. The height also gives up room to a visible scrollbar.
        /// </summary>
        private RectangleF Plot
        {
            get
            {
                var barsShare = this.scroll.Visible ? this.scroll.Height : 0;
                return new RectangleF(PadLeft, PadTop,
                    Math.Max(PadRight, this.Width - PadLeft - PadRight - AxisWidth),
                    Math.Max(PadRight, this.Height - PadTop - PadBottom - barsShare));
            }
        }

        /// <summary>
        /// The plot width is split evenly but never below MinSlot. A 400-wide plot with 40 points
        /// and two grouped series gives 400/40 = 10, raised to 32.
        /// </summary>
        private float Slot
        {
            get { return this.points.Count == 0 ? 0 : Math.Max(this.MinSlot, this.Plot.Width / this.points.Count); }
        }

        private float ScrollX
        {
            get
            {
                return this.scroll.Visible ? this.scroll.Value : 0;
            }
        }

        /// <summary>
        /// With that example, the content is 32*40 = 1280 wide, more than 400. So the scrollbar
        /// shows, with Maximum 1279 and LargeChange 400, and its value can reach 880.
        /// </summary>
        private void UpdateScroll()
        {
            if (this.points.Count == 0)
            {
                this.scroll.Visible = false;
                return;
            }
            float width = Math.Max(PadRight, this.Width - PadLeft - PadRight - AxisWidth);
            var contentWidth = (int)Math.Ceiling(Math.Max(this.MinSlot, width / this.points.Count) * this.points.Count);
            // The extra 1 absorbs the rounding up from Ceiling, so content that just fits does not
            // show a scrollbar.
            if (contentWidth <= width + 1)
            {
                this.scroll.Visible = false;
                return;
            }
            this.scroll.Minimum = 0;
            this.scroll.Maximum = contentWidth - 1;
            this.scroll.LargeChange = Math.Max(1, (int)width);
            this.scroll.SmallChange = this.MinSlot;
            var maxScroll = contentWidth - (int)width;
            // Clamps the current value when a resize leaves less to scroll.
            if (this.scroll.Value > maxScroll) this.scroll.Value = maxScroll;
            this.scroll.Visible = true;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.UpdateScroll();
        }

        /// <summary>
        /// Counts positive values only, matching stacked drawing, which treats negatives as zero.
        /// </summary>
        private decimal Total(ChartPoint p)
        {
            return p.Values == null ? 0 : p.Values.Where(v => v > 0).Sum();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(this.BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            using (Font font = CheckFormKit.Regular(8F), small = CheckFormKit.Regular(7.5F))
            {
                this.DrawLegend(g, font);
                // Shows EmptyText when there are no points or every value is zero.
                if (this.points.Count == 0 || this.points.All(delegate(ChartPoint p)
                {
                    return p.Values == null || p.Values.All(v => v == 0);
                }))
                {
                    using (Font empty = CheckFormKit.Regular(9F))
                    {
                        StatsDraw.Text(g, this.EmptyText, empty, CheckFormKit.Muted, new RectangleF(0, PadTop, this.Width, this.Height - PadTop), StatsDraw.Center);
                        return;
                    }
                }

                // The axis has to reach the tallest column: in stacked mode that is the largest
                // total, in grouped mode the largest single value.
                decimal high = this.Stacked
                    ? this.points.Max(delegate(ChartPoint p) { return this.Total(p); })
                    : this.points.Max(delegate(ChartPoint p) { return p.Values.Max(); });
                decimal step = high <= 0 ? 1 : StatsDraw.Nice(high / 4);
                // The maximum is rounded up to a whole number of steps, and is at least one step;
                // with a step of 250 and a high of 900, Math.Ceiling(3.6) = 4, giving 1000.
                decimal max = Math.Max(step, step * Math.Ceiling(high / step));
                var plot = this.Plot;
                // Maps 0 to the plot bottom and max to the plot top.
                Func<decimal, float> yOf = delegate(decimal v) { return (float)(plot.Bottom - (float)(v / max) * plot.Height); };

                using (Pen grid = new Pen(CheckFormKit.Hairline), axis = new Pen(Color.FromArgb(148, 163, 184)))
                {
                    for (decimal v = 0; v <= max; v += step)
                    {
                        float y = yOf(v);
                        g.DrawLine(v == 0 ? axis : grid, plot.Left, y, plot.Right, y);
                        StatsDraw.Text(g, v == 0 ? "0" : Forms_Report.frmIncomeExpenseSummary.Short(v), font, CheckFormKit.Muted, new RectangleF(plot.Right + 6, y - 9, 80, 18), StatsDraw.Left);
                    }
                }

                float slot = this.Slot;
                float scrollX = this.ScrollX;
                var seriesCount = Math.Max(1, this.series.Count);
                // The group is at most 34 wide when stacked, or 18 per series when grouped, never
                // more than 70% of the slot, and at least 4. With two series and a 32 slot, that
                // is 22.4, and each bar is 22.4/2 - 2 = 9.2.
                float group = Math.Max(4, Math.Min(this.Stacked ? 34 : 18 * seriesCount, slot * 0.7F));
                float each = this.Stacked ? group : Math.Max(3, group / seriesCount - 2);
                // Only every skip-th point gets its label, keeping labels about 36 apart; a
                // 10-wide slot gives Math.Ceiling(3.6) = 4.
                int skip = Math.Max(1, (int)Math.Ceiling(36 / slot));

                var state = g.Save();
                // Clipping to the plot's width keeps scrolled bars off the axis strip. The full
                // height leaves room for the labels under the plot.
                g.SetClip(new RectangleF(plot.Left, 0, plot.Width, this.Height));
                for (int i = 0; i < this.points.Count; i++)
                {
                    // Point i is centered i + 0.5 slots left of plot.Right; a larger scroll value
                    // moves everything right, bringing later points into view.
                    float right = plot.Right - slot * (i + 0.5F) + scrollX;
                    // Slots lying wholly outside the plot are skipped.
                    if (right + slot / 2 < plot.Left || right - slot / 2 > plot.Right) continue;
                    var point = this.points[i];
                    // The hovered slot gets the hot background, which takes precedence over the
                    // lighter tint used for a marked point.
                    if (i == this.hot || point.Mark)
                    {
                        using (var brush = new SolidBrush(i == this.hot ? StatsPalette.HotBack : Color.FromArgb(245, 243, 255)))
                            g.FillRectangle(brush, right - slot / 2, plot.Top, slot, plot.Height);
                    }

                    if (this.Stacked)
                    {
                        // Each series segment is placed on top of the previous one, starting from
                        // the plot bottom.
                        float bottom = plot.Bottom;
                        for (int j = 0; j < point.Values.Length && j < this.series.Count; j++)
                        {
                            decimal value = Math.Max(0, point.Values[j]);
                            float height = (plot.Bottom - yOf(value)) * Progress;
                            if (height < 0.5F) continue;
                            var color = i == this.hot ? ControlPaint.Dark(this.series[j].Color, 0.1F) : this.series[j].Color;
                            var bar = new RectangleF(right - each / 2, bottom - height, each, height);
                            using (var brush = new SolidBrush(color)) g.FillRectangle(brush, bar);
                            bottom -= height;
                        }
                    }
                    else
                    {
                        // x starts at the group's right edge and moves left by each + 2 before
                        // every bar, so the first series is rightmost. The step happens before the
                        // height check, so a zero value still keeps its place.
                        float x = right + group / 2;
                        for (int j = 0; j < point.Values.Length && j < this.series.Count; j++)
                        {
                            decimal value = Math.Max(0, point.Values[j]);
                            float height = (plot.Bottom - yOf(value)) * Progress;
                            x -= each + 2;
                            if (height < 0.5F) continue;
                            var color = i == this.hot ? ControlPaint.Dark(this.series[j].Color, 0.1F) : this.series[j].Color;
                            StatsDraw.FillRound(g, color, new RectangleF(x + 1, plot.Bottom - height, each, height), Math.Min(3, each / 3));
                        }
                    }

                    if (i % skip == 0)
                    {
                        float w = Math.Max(slot, 36);
                        StatsDraw.Text(g, point.Label, small, point.Mark ? InstallmentUi.Accent : CheckFormKit.Muted,
                            new RectangleF(right - w / 2, plot.Bottom + 4, w, 16), StatsDraw.Center);
                        if (!string.IsNullOrEmpty(point.Sub))
                            StatsDraw.Text(g, point.Sub, small, Color.FromArgb(148, 163, 184),
                                new RectangleF(right - w / 2, plot.Bottom + 19, w, 14), StatsDraw.Center);
                    }
                }
                // Restores the clip region saved before the loop.
                g.Restore(state);
            }
        }

        private void DrawLegend(Graphics g, Font font)
        {
            // Legend entries run leftward from the top-right corner: a swatch, then the name to
            // its left, then the next entry 40 points beyond the text width.
            float x = this.Width - PadRight - 4;
            foreach (var item in this.series)
            {
                var size = g.MeasureString(item.Name, font);
                StatsDraw.FillRound(g, item.Color, new RectangleF(x - 12, 14, 12, 12), 3);
                StatsDraw.Text(g, item.Name, font, CheckFormKit.Ink, new RectangleF(x - 18 - size.Width - 4, 10, size.Width + 6, 20), StatsDraw.Right);
                x -= size.Width + 40;
            }
        }

        private int SlotAt(Point p)
        {
            if (this.points.Count == 0) return -1;
            var plot = this.Plot;
            if (!plot.Contains(p)) return -1;
            // This inverts the paint layout: distance from plot.Right plus the scroll value,
            // divided by the slot width. With a 32 slot, no scroll and the mouse 40 left of
            // plot.Right, 1.25 truncates to index 1.
            int index = (int)((plot.Right + this.ScrollX - p.X) / this.Slot);
            return index < 0 || index >= this.points.Count ? -1 : index;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int at = this.SlotAt(e.Location);
            // Acts only when the hovered slot changes, so the tooltip stays put while the mouse
            // moves inside one slot.
            if (at == this.hot) return;
            this.hot = at;
            this.Invalidate();
            if (at < 0)
            {
                this.tip.Hide(this);
                this.lastTip = null;
                return;
            }
            // A point's own Tip is used if set; otherwise the text is built from the label and
            // sub-label plus one line per series value.
            string text = this.points[at].Tip;
            if (string.IsNullOrEmpty(text))
            {
                var lines = new List<string> { this.points[at].Label + (string.IsNullOrEmpty(this.points[at].Sub) ? "" : " " + this.points[at].Sub) };
                for (int i = 0; i < this.series.Count && i < this.points[at].Values.Length; i++)
                    lines.Add(this.series[i].Name + ": " + clsInstallment.Money(this.points[at].Values[i]));
                text = string.Join(Environment.NewLine, lines.ToArray());
            }
            text = clsDigits.Convert(text);
            if (text != this.lastTip)
            {
                this.lastTip = text;
                // مدت نمایش طولانی: ماوس ساکن روی ستون مدتی، قبل از بسته شدن، خوانده می‌شود.
                this.tip.Show(text, this, e.X + 14, e.Y + 18, 5000);
            }
        }

        /// <summary>
        /// Leaving the control clears the hover, tooltip and highlight.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.hot = -1;
            this.lastTip = null;
            this.tip.Hide(this);
            this.Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            int at = this.SlotAt(e.Location);
            if (at >= 0 && this.PointClicked != null) this.PointClicked(this, at);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!this.scroll.Visible) return;
            // Each wheel notch moves two MinSlots; a positive delta (wheel up) lowers the value.
            int value = this.scroll.Value - Math.Sign(e.Delta) * this.MinSlot * 2;
            // The upper clamp, Maximum - LargeChange + 1, is the highest value the user can reach
            // by dragging. In the example it is 1279 - 400 + 1 = 880, the same as the limit set in
            // UpdateScroll.
            value = Math.Max(0, Math.Min(value, this.scroll.Maximum - this.scroll.LargeChange + 1));
            this.scroll.Value = value;
            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            // The tooltip is not in Controls, so it is disposed here; the scrollbar is a child
            // control and goes with the base disposal.
            if (disposing) this.tip.Dispose();
            base.Dispose(disposing);
        }
    }
}
