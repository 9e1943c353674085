using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Full-width capsule cells, equally divided, with a dot marking the item picked.
    /// Works either as a one-of-many choice or, when momentary, as a strip of commands.
    /// </summary>
    internal sealed class ChoiceBar : Control
    {
        private static readonly Color clrEdge = Color.FromArgb(209, 213, 219);
        private static readonly Color clrEdgeHot = Color.FromArgb(148, 163, 184);

        private string[] items = new string[0];
        private int selected;
        private int focusIndex;
        private Font fTitle = new Font("Tahoma", 9.5f, FontStyle.Regular, GraphicsUnit.Point, 178);
        private Font fTitleBold = new Font("Tahoma", 9.5f, FontStyle.Bold, GraphicsUnit.Point, 178);
        private Font fCaption = new Font("Tahoma", 8f, FontStyle.Regular, GraphicsUnit.Point, 178);
        private Color accent = CheckFormKit.Accent;
        /// <summary>
        /// -1 means no capsule is under the mouse.
        /// </summary>
        private int hot = -1;
        private const int Gap = 6;

        public ChoiceBar()
        {
            // Selectable and TabStop let the bar take focus, so the arrow keys reach it.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.StandardClick | ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            TabStop = true;
            Height = 38;
            Cursor = Cursors.Hand;
            BackColor = Color.White;
        }

        /// <summary>Switch to the application's UI typeface, unless it is Tahoma already.</summary>
        public void UseUiFont()
        {
            // Keeps the constructor's Tahoma fonts when the UI font is Tahoma. Otherwise the old
            // fonts are disposed before being replaced.
            if (clsUiFont.Family == "Tahoma")
                return;
            fTitle.Dispose();
            fTitleBold.Dispose();
            fCaption.Dispose();
            fTitle = clsUiFont.Make(9.5f, FontStyle.Regular);
            fTitleBold = clsUiFont.Make(9.5f, FontStyle.Bold);
            fCaption = clsUiFont.Make(8f, FontStyle.Regular);
            Invalidate();
        }

        /// <summary>Brand blue by default. Where the choice carries a meaning — the two
        /// company scopes, a save versus a cancel — the instance says which meaning.</summary>
        public Color AccentColor { get { return accent; } set { accent = value; Invalidate(); } }

        public string[] Items
        {
            get { return items; }
            set
            {
                items = value ?? new string[0];
                // Clamps the selection into the new range, or to 0 when empty, without raising
                // SelectedIndexChanged. With selected at 4, three new items make it 2.
                selected = Math.Min(selected, Math.Max(items.Length - 1, 0));
                Invalidate();
            }
        }
        public int SelectedIndex
        {
            get { return selected; }
            set
            {
                // Ignored while there are no items, so the selection stays where it was.
                if (items.Length == 0)
                    return;
                // Out-of-range values are clamped, not rejected. An unchanged value raises no
                // event.
                value = Math.Max(0, Math.Min(value, items.Length - 1));
                if (value == selected)
                    return;
                selected = value;
                // Keyboard focus follows the selection.
                focusIndex = value;
                Invalidate();
                if (SelectedIndexChanged != null)
                    SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Optional second line for each capsule.
        /// </summary>
        public string[] Captions
        {
            get { return captions; }
            set { captions = value ?? new string[0]; Invalidate(); }
        }
        private string[] captions = new string[0];

        private Rectangle Cell(int index)
        {
            // n is at least 1, so an empty bar never divides by zero.
            int n = Math.Max(items.Length, 1);
            // Example: Width 301, three items and Gap 6 give w = (301 - 12) / 3 = 96. Cell 0 spans
            // 205–301 and cell 1 spans 103–199. The last cell starts at 0 with width 1 + 96 = 97.
            int w = (Width - (n - 1) * Gap) / n;
            // RTL: the strip reads from the right. The last cell soaks up the division's remainder.
            int x = Width - (index + 1) * w - index * Gap;
            if (index == n - 1)
                return new Rectangle(0, 0, x + w, Height);
            return new Rectangle(x, 0, w, Height);
        }
        private int HitTest(Point p)
        {
            // Returns -1 for a point in a gap or when there are no items.
            for (int i = 0; i < items.Length; i++)
                if (Cell(i).Contains(p))
                    return i;
            return -1;
        }
        private void Pick(int index)
        {
            // Also ignores the -1 from a click in a gap, so such a click changes nothing.
            if (index < 0 || index >= items.Length)
                return;
            focusIndex = index;
            if (Momentary)
            {
                // Nothing to hold on to — this is an action, not a choice.
                Chosen = index;
                Invalidate();
                // ItemChosen fires on every activation, even for the same capsule twice, and
                // Chosen is already set when it does.
                if (ItemChosen != null)
                    ItemChosen(this, EventArgs.Empty);
            }
            else
            {
                // Goes through the property so the clamp, the focus sync and the change event
                // apply. Picking the current item again raises nothing.
                SelectedIndex = index;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int h = HitTest(e.Location);
            if (h != hot) { hot = h; Invalidate(); }
        }
        protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); if (hot != -1) { hot = -1; Invalidate(); } }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            Focus();                 // keep keyboard navigation on the bar
            Pick(HitTest(e.Location));
        }

        /// <summary>A command strip, used where the row on offer does different things rather than presenting
        /// one of several mutually-exclusive choices. No capsule is drawn as selected.</summary>
        public bool Momentary { get; set; }

        /// <summary>The capsule that was activated, for a momentary strip. Read from <see cref="ItemChosen"/>.</summary>
        public int Chosen { get; private set; }
        public event EventHandler SelectedIndexChanged;

        /// <summary>Raised when a momentary strip's capsule is activated — by a click or by Space.</summary>
        public event EventHandler ItemChosen;

        protected override bool IsInputKey(Keys keyData)
        {
            // Arrows belong to us here: they move between the capsules.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left: case Keys.Right: case Keys.Up: case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case Keys.Left: case Keys.Down:
                    // Cells run from the right, so Left and Down move to the next index and Right
                    // and Up move to the previous one.
                    Step(1);
                    e.Handled = true;
                    break;
                case Keys.Right: case Keys.Up:
                    Step(-1);
                    e.Handled = true;
                    break;
                case Keys.Space:
                    // Space activates only a momentary strip. In choice mode it is consumed with
                    // no effect.
                    if (Momentary)
                        Pick(focusIndex);
                    e.Handled = true;
                    break;
            }
        }
        private void Step(int delta)
        {
            if (items.Length == 0)
                return;
            // Clamped at both ends; stepping never wraps.
            int n = Math.Max(0, Math.Min(focusIndex + delta, items.Length - 1));
            // A choice bar moves the selection at once and raises SelectedIndexChanged. A
            // momentary strip only moves the focus ring, and Space then fires the item.
            if (Momentary)
                focusIndex = n;
            else
                SelectedIndex = n;
            // Choice mode needs no extra repaint, since SelectedIndex invalidates when it changes.
            if (Momentary)
                Invalidate();
        }
        protected override void OnGotFocus(EventArgs e) { Invalidate(); base.OnGotFocus(e); }
        protected override void OnLostFocus(EventArgs e) { Invalidate(); base.OnLostFocus(e); }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush back = new SolidBrush(Parent != null ? Parent.BackColor : BackColor))
                g.FillRectangle(back, ClientRectangle);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The accent is blended 88% toward white. A channel of 0 becomes 224 (255 × 0.88 =
            // 224.4, truncated).
            Color tint = Color.FromArgb(
                (int)(accent.R + (255 - accent.R) * 0.88),
                (int)(accent.G + (255 - accent.G) * 0.88),
                (int)(accent.B + (255 - accent.B) * 0.88));
            for (int i = 0; i < items.Length; i++)
            {
                Rectangle cell = Cell(i);
                bool on = !Momentary && i == selected;      // a command strip has nothing of its own to look "held"
                bool over = i == hot;
                // The 1.5 inset leaves room for the focus halo, which spreads into the gap between
                // cells.
                RectangleF r = new RectangleF(cell.X + 1.5f, cell.Y + 1.5f, cell.Width - 3, cell.Height - 3);
                // A rounded capsule, the same shape KitButton uses.
                float cr = Math.Max(5f, Math.Min(10f, cell.Height / 4f));
                // Focus ring around the capsule that has keyboard focus.
                if (Focused && i == focusIndex && Enabled)
                {
                    RectangleF halo = r;
                    halo.Inflate(1.5f, 1.5f);
                    using (GraphicsPath hp = LoginPaint.RoundedRect(halo, cr + 1.5f))
                    using (Pen hpen = new Pen(Color.FromArgb(70, accent), 3f))
                        g.DrawPath(hpen, hp);
                }
                using (GraphicsPath path = LoginPaint.RoundedRect(r, cr))
                {
                    using (SolidBrush fill = new SolidBrush(on ? tint : over ? CheckFormKit.HeaderBack : Color.White))
                        g.FillPath(fill, path);
                    // The selected capsule gets an accent edge that is slightly thicker.
                    using (Pen edge = new Pen(on ? accent : over ? clrEdgeHot : clrEdge, on ? 1.6f : 1f))
                        g.DrawPath(edge, path);
                }
                bool sub = i < captions.Length && !string.IsNullOrEmpty(captions[i]);
                Color label = on ? accent : CheckFormKit.Ink;
                // The dot sits at the cell's right inner edge and the label is narrowed to keep
                // clear of it. Text is drawn right-to-left.
                Rectangle text = new Rectangle(cell.X + 8, cell.Y, cell.Width - 16, cell.Height);
                if (on)
                {
                    Rectangle dot = new Rectangle(cell.Right - 22, cell.Y + (cell.Height - 8) / 2, 8, 8);
                    using (SolidBrush b = new SolidBrush(accent))
                        g.FillEllipse(b, dot);
                    // The text now ends 6px short of the dot: it stops at Right - 28, and the dot
                    // starts at Right - 22.
                    text = new Rectangle(cell.X + 8, cell.Y, cell.Width - 36, cell.Height);
                }
                // Two-line layout: the title sits in y+7 to y+27 and the caption in y+27 to y+43.
                // The caption's box fits fully only when Height is at least 43.
                if (sub)
                {
                    TextRenderer.DrawText(g, items[i], on ? fTitleBold : fTitle,
                        new Rectangle(text.X, text.Y + 7, text.Width, 20), label,
                        TextFormatFlags.SingleLine | TextFormatFlags.NoPadding | TextFormatFlags.RightToLeft | TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    TextRenderer.DrawText(g, captions[i], fCaption,
                        new Rectangle(text.X, text.Y + 27, text.Width, 16), CheckFormKit.Muted,
                        TextFormatFlags.SingleLine | TextFormatFlags.NoPadding | TextFormatFlags.RightToLeft | TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
                else
                {
                    TextRenderer.DrawText(g, items[i], on ? fTitleBold : fTitle, text, label,
                        TextFormatFlags.SingleLine | TextFormatFlags.NoPadding | TextFormatFlags.RightToLeft | TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                fTitle.Dispose();
                fTitleBold.Dispose();
                fCaption.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
