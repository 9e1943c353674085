/*
 * Draws a full-size overlay that shows either a rotating blue arc or a red error badge, each with
 * a title and hint beneath it, so the area behind it is never blank. ShowLoading, ShowError and
 * HideLoader set the shared failed, title and hint fields and the visibility. Each of them then
 * calls UpdateSpinner, so the timer animates only while the spinner is on screen. OnPaint reads
 * that state on every repaint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// لایهٔ بارگذاری: اسپینر یا پیام خطا به جای صفحهٔ خالی
    /// </summary>
    internal sealed class DollarRateLoader : Control
    {
        /// <summary>
        /// Start angle of the arc in degrees, kept within 0–359 by the tick handler.
        /// </summary>
        private float angle;
        private bool failed;
        private readonly Timer spin = new Timer();
        private string title = "";
        private string hint = "";

        public DollarRateLoader()
        {
            // Double-buffered user painting avoids flicker from the repaint every 30 ms, and
            // ResizeRedraw keeps the centred drawing correct after a resize.
            SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.FromArgb(241, 245, 249);
            RightToLeft = RightToLeft.Yes;

            spin.Interval = 30;
            spin.Tick += delegate
            {
                // Each 30 ms tick turns the arc by 9 degrees, so a full turn takes 40 ticks, about
                // 1.2 seconds. The modulo wraps 351 + 9 back to 0.
                angle = (angle + 9) % 360;
                Invalidate();
            };
        }

        public void ShowLoading(string titleText, string hintText)
        {
            failed = false;
            title = titleText;
            hint = hintText;
            Visible = true;
            BringToFront();
            UpdateSpinner();
            Invalidate();
        }

        public void ShowError(string titleText, string hintText)
        {
            failed = true;
            title = titleText;
            hint = hintText;
            Visible = true;
            BringToFront();
            UpdateSpinner();
            Invalidate();
        }

        public void HideLoader()
        {
            Visible = false;
            UpdateSpinner();
        }

        private void UpdateSpinner()
        {
            // The timer runs only while the overlay is visible and in loading mode. The error view
            // is static, so ticking there would only cause needless repaints.
            spin.Enabled = Visible && !failed;
        }

        /// <summary>
        /// Visibility can also change outside the three public methods, for example when the parent
        /// is hidden, so the timer is synchronised here as well.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            UpdateSpinner();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(BackColor);

            int cx = Width / 2;
            // The badge is lifted 34 px above the vertical centre to leave room for the text
            // below, and the 52 px ring is centred on (cx, cy).
            int cy = Height / 2 - 34;
            Rectangle ring = new Rectangle(cx - 26, cy - 26, 52, 52);

            if (failed)
            {
                using (Brush circle = new SolidBrush(Color.FromArgb(254, 226, 226)))
                    g.FillEllipse(circle, ring);
                using (Pen pen = new Pen(Color.FromArgb(239, 68, 68), 3.5f))
                {
                    pen.StartCap = LineCap.Round;
                    pen.EndCap = LineCap.Round;
                    // A vertical stroke and a half-pixel stroke together draw an exclamation mark.
                    // The round caps widen the half-pixel stroke into a dot.
                    g.DrawLine(pen, cx, cy - 11, cx, cy + 3);
                    g.DrawLine(pen, cx, cy + 11, cx, cy + 11.5f);
                }
            }
            else
            {
                using (Pen pen = new Pen(Color.FromArgb(226, 232, 240), 5))
                    g.DrawEllipse(pen, ring);
                using (Pen pen = new Pen(Color.FromArgb(59, 130, 246), 5))
                {
                    pen.StartCap = LineCap.Round;
                    pen.EndCap = LineCap.Round;
                    // A 100-degree arc starting at the animated angle rides over the pale full
                    // ring.
                    g.DrawArc(pen, ring, angle, 100);
                }
            }

            TextFormatFlags flags = TextFormatFlags.HorizontalCenter
                | TextFormatFlags.RightToLeft | TextFormatFlags.WordBreak;
            // The title box starts 18 px below the ring's bottom edge (cy + 26), and the hint
            // follows 4 px under the 28 px title box. Both are inset 12 px from each side.
            Rectangle titleRect = new Rectangle(12, cy + 26 + 18, Width - 24, 28);
            Rectangle hintRect = new Rectangle(12, titleRect.Bottom + 4, Width - 24, 60);

            using (Font font = new Font("Tahoma", 11, FontStyle.Bold))
                TextRenderer.DrawText(g, title, font, titleRect,
                    Color.FromArgb(30, 41, 59), flags);
            using (Font font = new Font("Tahoma", 9))
                TextRenderer.DrawText(g, hint, font, hintRect,
                    Color.FromArgb(100, 116, 139), flags);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                spin.Dispose();
            base.Dispose(disposing);
        }
    }
}
