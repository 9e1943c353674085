using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// A strip of ten days from Start, each showing its free appointment count; the arrows move the
    /// range by a week (RangeChanged), a click chooses a day (SelectedChanged). Choosing a day
    /// outside the range moves the range to it.
    /// </summary>
    internal sealed class ApptDayStrip : Control
    {
        private const int Days = 10, Arrow = 28;
        private readonly Dictionary<DateTime, clsAppt.DayFree> data = new Dictionary<DateTime, clsAppt.DayFree>();
        private DateTime start = DateTime.Today, selected = DateTime.Today;
        private int hot = -1;

        public event EventHandler SelectedChanged;
        public event EventHandler RangeChanged;

        public ApptDayStrip()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            RightToLeft = RightToLeft.Yes;
            BackColor = Color.White;
            Height = 64;
        }

        /// <summary>The first day shown.</summary>
        public DateTime Start { get { return start; } }

        public DateTime Selected
        {
            get { return selected; }
            set
            {
                DateTime d = value.Date;
                if (d < start || d >= start.AddDays(Days)) MoveTo(d.AddDays(-2));
                if (d == selected) { Invalidate(); return; }
                selected = d;
                Invalidate();
                if (SelectedChanged != null) SelectedChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>The free counts of the days shown; days missing from the list show no count.</summary>
        public void SetData(List<clsAppt.DayFree> days)
        {
            data.Clear();
            if (days != null) foreach (clsAppt.DayFree d in days) data[d.Date.Date] = d;
            Invalidate();
        }

        private void MoveTo(DateTime first)
        {
            start = first.Date;
            data.Clear();
            Invalidate();
            if (RangeChanged != null) RangeChanged(this, EventArgs.Empty);
        }

        private Rectangle Cell(int i)
        {
            float w = (Width - 2 * Arrow) / (float)Days;
            // Day 0 is on the right, as the strip reads right to left.
            int right = Width - Arrow - (int)(w * i);
            return new Rectangle(right - (int)w, 0, (int)w, Height - 1);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            using (Font day = CheckFormKit.Bold(9F), small = CheckFormKit.Regular(8F), arrow = CheckFormKit.Bold(12F))
            using (StringFormat center = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            using (Pen line = new Pen(CheckFormKit.Hairline))
            {
                g.DrawString("›", arrow, Brushes.Gray, new RectangleF(Width - Arrow, 0, Arrow, Height), center);
                g.DrawString("‹", arrow, Brushes.Gray, new RectangleF(0, 0, Arrow, Height), center);
                for (int i = 0; i < Days; i++)
                {
                    DateTime d = start.AddDays(i);
                    Rectangle r = Cell(i);
                    clsAppt.DayFree free;
                    data.TryGetValue(d, out free);
                    Color back = d == selected ? ApptUi.Accent : i == hot ? ApptUi.AccentSoft : free != null && free.Closed ? ApptUi.OffBack : Color.White;
                    using (SolidBrush b = new SolidBrush(back)) g.FillRectangle(b, r);
                    g.DrawRectangle(line, r);
                    Brush ink = d == selected ? Brushes.White : new SolidBrush(d == DateTime.Today ? ApptUi.Accent : CheckFormKit.Ink);
                    g.DrawString(ApptUi.DateWithDay(d), day, ink, new RectangleF(r.X, r.Y + 4, r.Width, r.Height / 2f), center);
                    string note = free == null ? "" : free.Closed ? "تعطیل" : clsDigits.Convert(free.Free + " آزاد");
                    g.DrawString(note, small, ink, new RectangleF(r.X, r.Y + r.Height / 2f, r.Width, r.Height / 2f - 2), center);
                    if (d != selected) ink.Dispose();
                }
            }
        }

        private int CellAt(Point p)
        {
            for (int i = 0; i < Days; i++) if (Cell(i).Contains(p)) return i;
            return -1;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int at = CellAt(e.Location);
            Cursor = at >= 0 || e.X < Arrow || e.X > Width - Arrow ? Cursors.Hand : Cursors.Default;
            if (at != hot) { hot = at; Invalidate(); }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hot = -1;
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.X > Width - Arrow) { MoveTo(start.AddDays(-7)); return; }
            if (e.X < Arrow) { MoveTo(start.AddDays(7)); return; }
            int at = CellAt(e.Location);
            if (at >= 0) Selected = start.AddDays(at);
        }
    }

    /// <summary>
    /// A day's appointment slots as buttons, one row per shift (its title from SetSlots). A click
    /// chooses a free slot (or a past one when AllowPast is set); a double click or Enter on the
    /// chosen slot raises SlotActivated.
    /// </summary>
    internal sealed class ApptSlotGrid : Panel
    {
        private readonly FlowLayoutPanel flow = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.RightToLeft, WrapContents = true };
        private readonly Label empty = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Visible = false };
        private List<ApptSlot> slots = new List<ApptSlot>();
        private Dictionary<int, string> shiftTitles = new Dictionary<int, string>();
        private ApptSlot selected;
        private readonly Dictionary<ApptSlot, Button> buttons = new Dictionary<ApptSlot, Button>();

        public event EventHandler SelectedChanged;
        public event EventHandler SlotActivated;

        /// <summary>Past slots may be chosen too.</summary>
        public bool AllowPast { get; set; }

        public ApptSlotGrid()
        {
            RightToLeft = RightToLeft.Yes;
            empty.ForeColor = CheckFormKit.Muted;
            empty.Font = CheckFormKit.Regular(10F);
            Controls.Add(flow);
            Controls.Add(empty);
        }

        public ApptSlot Selected { get { return selected; } }

        /// <summary>Shows the slots; with none, the empty text takes their place.</summary>
        public void SetSlots(List<ApptSlot> list, Dictionary<int, string> titles, string emptyText)
        {
            slots = list ?? new List<ApptSlot>();
            shiftTitles = titles ?? new Dictionary<int, string>();
            empty.Text = emptyText ?? "";
            ApptSlot old = selected;
            selected = old == null ? null : slots.FirstOrDefault(s => s.StartMin == old.StartMin && s.ShiftID == old.ShiftID && Choosable(s));
            Rebuild();
            if (old != selected && SelectedChanged != null) SelectedChanged(this, EventArgs.Empty);
        }

        /// <summary>Chooses the first choosable slot starting at the minute.</summary>
        public void Select(int startMin)
        {
            ApptSlot s = slots.FirstOrDefault(x => x.StartMin == startMin && Choosable(x));
            if (s != null) Choose(s);
        }

        private bool Choosable(ApptSlot s)
        {
            return s.Bookable || (AllowPast && s.State == ApptSlotState.Past);
        }

        private void Choose(ApptSlot s)
        {
            if (s == selected) return;
            ApptSlot old = selected;
            selected = s;
            Restyle(old);
            Restyle(s);
            if (SelectedChanged != null) SelectedChanged(this, EventArgs.Empty);
        }

        /// <summary>Gives a slot's button the look of its state and choice, without building it again.</summary>
        private void Restyle(ApptSlot slot)
        {
            Button b;
            if (slot == null || !buttons.TryGetValue(slot, out b)) return;
            using (Button look = ApptUi.SlotButton(slot, slot == selected))
            {
                b.BackColor = look.BackColor;
                b.ForeColor = look.ForeColor;
                b.FlatAppearance.BorderColor = look.FlatAppearance.BorderColor;
                b.Text = look.Text;
            }
        }

        private void Rebuild()
        {
            flow.SuspendLayout();
            foreach (Control c in flow.Controls.Cast<Control>().ToList()) c.Dispose();
            flow.Controls.Clear();
            buttons.Clear();
            empty.Visible = slots.Count == 0;
            flow.Visible = slots.Count > 0;
            foreach (var shift in slots.GroupBy(s => s.ShiftID))
            {
                string title;
                if (shiftTitles.TryGetValue(shift.Key, out title) && !string.IsNullOrEmpty(title))
                {
                    Label head = new Label { Text = title, AutoSize = false, Height = 26, Width = Math.Max(200, flow.ClientSize.Width - 30), Font = CheckFormKit.Bold(9.5F), ForeColor = ApptUi.Accent, TextAlign = ContentAlignment.BottomRight };
                    flow.Controls.Add(head);
                    flow.SetFlowBreak(head, true);
                }
                Control last = null;
                foreach (ApptSlot slot in shift)
                {
                    Button b = ApptUi.SlotButton(slot, slot == selected);
                    b.Enabled = Choosable(slot) || slot.State == ApptSlotState.Taken;
                    b.Click += delegate { if (Choosable(slot)) Choose(slot); };
                    // A button raises no DoubleClick, so the second press of a double click is caught here.
                    b.MouseDown += (s, e) => { if (e.Clicks >= 2 && Choosable(slot)) { Choose(slot); if (SlotActivated != null) SlotActivated(this, EventArgs.Empty); } };
                    b.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter && slot == selected && SlotActivated != null) SlotActivated(this, EventArgs.Empty); };
                    flow.Controls.Add(b);
                    buttons[slot] = b;
                    last = b;
                }
                if (last != null) flow.SetFlowBreak(last, true);
            }
            flow.ResumeLayout();
        }
    }
}
