/*
 * Shows an A4 page scaled into the control, with a grey sketch of an entry behind it, and lets the
 * user place a logo on it by dragging it with the mouse or moving it with the arrow keys. The logo
 * box comes from clsPrintLogo.Place in millimetres and is scaled to pixels through the Sheet
 * rectangle. Mouse and key handlers write the normalised CenterX and TopY fractions back into the
 * layout object, then repaint and raise Changed. LogoLayout returns that same object, so a caller
 * holding it sees every edit.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    // پیش‌نمایش برگۀ A4 با لوگو (جابجایی با ماوس و کلید مکان‌نما)
    internal sealed class PrintLogoPreview : Control
    {
        /// <summary>
        /// A4 size in millimetres; only its ratio and the px-per-mm factor derived from it are
        /// used.
        /// </summary>
        private const double SheetWidthMm = 210, SheetHeightMm = 297;
        private Image logo;
        private clsPrintLogo.Settings layout = new clsPrintLogo.Settings();
        /// <summary>
        /// True only from a left press on the logo until the next mouse-up; it also selects the
        /// darker frame colour.
        /// </summary>
        private bool dragging;
        private PointF grabOffset; // جابجایی بین نشانگر و موقعیت جعبه

        public Image Logo { get { return logo; } set { logo = value; Invalidate(); } }
        public clsPrintLogo.Settings LogoLayout
        {
            get { return layout; }
            // A null value is replaced by default settings, so later reads of CenterX and TopY
            // need no null checks.
            set { layout = value ?? new clsPrintLogo.Settings(); Invalidate(); }
        }
        public event System.EventHandler Changed;

        public PrintLogoPreview()
        {
            // Double buffering stops flicker while dragging; Selectable and TabStop let the
            // control take focus so the arrow keys reach it.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint
                     | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            TabStop = true;
            BackColor = Color.FromArgb(229, 231, 235);
        }

        // محل برگۀ A4 در بوم، با نسبت ثابت
        private RectangleF Sheet
        {
            get
            {
                float pad = 8f;
                float availW = Width - pad * 2, availH = Height - pad * 2;
                // The smaller factor keeps the A4 ratio, e.g. a 434x614 control leaves 418x598,
                // giving min(1.99, 2.01) = 1.99, a 418x591 page centred with about 11 px above it.
                double scale = System.Math.Min(availW / SheetWidthMm, availH / SheetHeightMm);
                float w = (float)(SheetWidthMm * scale), h = (float)(SheetHeightMm * scale);
                return new RectangleF((Width - w) / 2f, (Height - h) / 2f, w, h);
            }
        }

        // جعبۀ لوگو در بوم
        private RectangleF LogoRect()
        {
            if (logo == null) return RectangleF.Empty;
            RectangleF s = Sheet;
            // Because the ratio is fixed, one factor serves both axes.
            double pxPerMm = s.Width / SheetWidthMm;
            // The result is treated as millimetres on the sheet and then scaled and offset into
            // control pixels.
            RectangleF mm = clsPrintLogo.Place(layout, logo.Width / (double)logo.Height, SheetWidthMm, SheetHeightMm, false);
            return new RectangleF(s.X + (float)(mm.X * pxPerMm), s.Y + (float)(mm.Y * pxPerMm),
                                  (float)(mm.Width * pxPerMm), (float)(mm.Height * pxPerMm));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            RectangleF paper = Sheet;

            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush shadow = new SolidBrush(Color.FromArgb(40, 0, 0, 0)))
                g.FillRectangle(shadow, paper.X + 2, paper.Y + 2, paper.Width, paper.Height);
            g.FillRectangle(Brushes.White, paper);
            using (Pen border = new Pen(Color.FromArgb(180, 186, 195)))
                g.DrawRectangle(border, paper.X, paper.Y, paper.Width, paper.Height);

            // طرح کلی یک ورودی (پشت لوگو، مات عمدی)
            using (SolidBrush hdr = new SolidBrush(Color.FromArgb(226, 229, 234)))
            using (SolidBrush name = new SolidBrush(Color.FromArgb(205, 210, 218)))
            {
                // All sketch positions are fractions of the page, so the sketch scales with the
                // control.
                float cx = paper.X + paper.Width * 0.08f, cw = paper.Width * 0.84f;
                g.FillRectangle(name, cx + cw * 0.35f, paper.Y + paper.Height * 0.045f, cw * 0.30f, 5);
                g.FillRectangle(hdr, cx, paper.Y + paper.Height * 0.16f, cw, 14);
                for (int i = 0; i < 9; i++)
                    g.FillRectangle(hdr, cx, paper.Y + paper.Height * (0.25f + i * 0.055f), cw, 6);
                g.FillRectangle(hdr, cx + cw * 0.55f, paper.Y + paper.Height * 0.78f, cw * 0.45f, 12);
            }

            // With no logo, a hint is drawn in the top band of the page and the frame is skipped.
            if (logo == null)
            {
                using (Font f = new Font("Tahoma", 8.5f))
                using (StringFormat fmt = new StringFormat
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center,
                    FormatFlags = StringFormatFlags.DirectionRightToLeft
                })
                {
                    g.DrawString("جای لوگو", f, Brushes.Gray,
                        new RectangleF(paper.X, paper.Y + paper.Height * 0.02f, paper.Width, paper.Height * 0.12f), fmt);
                }
                return;
            }

            RectangleF l = LogoRect();
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(logo, l);
            // The frame turns darker while focused or dragging; the focus handlers repaint so this
            // updates.
            using (Pen frame = new Pen(Focused || dragging ? Color.FromArgb(37, 99, 235) : Color.FromArgb(147, 197, 253)))
            {
                frame.DashStyle = DashStyle.Dash;
                g.DrawRectangle(frame, l.X, l.Y, l.Width, l.Height);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Any click takes focus, so arrow keys work right after clicking.
            Focus();
            RectangleF l = LogoRect();
            if (logo != null && e.Button == MouseButtons.Left && l.Contains(e.Location))
            {
                dragging = true;
                // Remembers where inside the box it was grabbed, so that point stays under the
                // cursor while moving.
                grabOffset = new PointF(e.X - l.X, e.Y - l.Y);
                // Capture keeps move and up events coming even when the cursor leaves the control.
                Capture = true;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragging)
            {
                RectangleF s = Sheet;
                RectangleF l = LogoRect();
                float left = e.X - grabOffset.X, top = e.Y - grabOffset.Y;
                // Turns the box's pixel position into sheet fractions, e.g. sheet X 8, width 418,
                // box width 100, left 167 gives (167+50-8)/418 = 0.5.
                layout.CenterX = Clamp((left + l.Width / 2f - s.X) / s.Width);
                layout.TopY = Clamp((top - s.Y) / s.Height);
                Invalidate();
                RaiseChanged();
            }
            else
            {
                Cursor = logo != null && LogoRect().Contains(e.Location) ? Cursors.SizeAll : Cursors.Default;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Any button release ends a drag.
            dragging = false;
            Capture = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys would otherwise be used for focus navigation and never reach OnKeyDown.
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Left || key == Keys.Right || key == Keys.Up || key == Keys.Down || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Each press moves 1% of the sheet, or 5% with Shift, and the result is clamped to
            // 0..1.
            double step = e.Shift ? 0.05 : 0.01;
            bool handled = true;
            switch (e.KeyCode)
            {
                case Keys.Left:  layout.CenterX = Clamp(layout.CenterX - step); break;
                case Keys.Right: layout.CenterX = Clamp(layout.CenterX + step); break;
                case Keys.Up:    layout.TopY = Clamp(layout.TopY - step); break;
                case Keys.Down:  layout.TopY = Clamp(layout.TopY + step); break;
                default: handled = false; break;
            }
            if (handled) { e.Handled = true; Invalidate(); RaiseChanged(); }
            base.OnKeyDown(e);
        }

        protected override void OnGotFocus(System.EventArgs e) { Invalidate(); base.OnGotFocus(e); }
        protected override void OnLostFocus(System.EventArgs e) { Invalidate(); base.OnLostFocus(e); }

        private void RaiseChanged() { if (Changed != null) Changed(this, System.EventArgs.Empty); }
        private static double Clamp(double v) { return v < 0 ? 0 : (v > 1 ? 1 : v); }
    }
}
