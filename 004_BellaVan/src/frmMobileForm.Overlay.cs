/*
 * Draws a rounded status pill: a right-aligned, right-to-left single-line label with a coloured
 * dot at its right end, all tinted from one tone. Set() changes text and tone together and
 * repaints only when either differs.
 */
namespace BellaVan
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    internal sealed class MobileStatusPill : Control
    {
        private string text = "";
        private Color tone = CheckFormKit.Muted;

        public MobileStatusPill()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.SupportsTransparentBackColor
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            RightToLeft = RightToLeft.Yes;
            Font = CheckFormKit.Bold(8.75f);
        }

        public void Set(string newText, Color newTone)
        {
            // Repeated calls with the same text and tone skip the Invalidate, so polling callers
            // cause no extra repaints.
            if (text == newText && tone == newTone) { return; }
            text = newText;
            tone = newTone;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            // The whole rectangle is filled first, so the corners outside the rounded path show
            // the parent's background, or white with no parent.
            using (var back = new SolidBrush(Parent != null ? Parent.BackColor : Color.White)) { g.FillRectangle(back, ClientRectangle); }
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The half-pixel inset keeps the one-pixel border inside the control, and a radius of
            // Height/2 makes both ends fully round.
            using (GraphicsPath path = LoginPaint.RoundedRect(
                new RectangleF(0.5f, 0.5f, Width - 1, Height - 1), Height / 2f))
            {
                using (var fill = new SolidBrush(Color.FromArgb(24, tone))) { g.FillPath(fill, path); }
                using (var border = new Pen(Color.FromArgb(100, tone))) { g.DrawPath(border, path); }
            }
            float cy = Height / 2f;
            // The 16px halo at Width-29 and the 8px dot at Width-25 share the centre x of
            // Width-21.
            using (var halo = new SolidBrush(Color.FromArgb(50, tone)))
                g.FillEllipse(halo, Width - 29, cy - 8, 16, 16);
            using (var dot = new SolidBrush(tone))
                g.FillEllipse(dot, Width - 25, cy - 4, 8, 8);
            // The text box spans x 8 to Width-32, so it stops just left of the halo, and long text
            // ends in an ellipsis.
            TextRenderer.DrawText(g, text, Font, new Rectangle(8, 0, Width - 40, Height), tone,
                TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.VerticalCenter
                | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis);
        }
    }
}
