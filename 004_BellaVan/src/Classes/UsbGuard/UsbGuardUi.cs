/*
 * Draws a shield icon in the colour of a guard state and shows at most one small borderless notice
 * near the bottom right of the primary screen's working area. The notice reuses the same colour
 * for its side bar and the same drawing for its picture. The static current field holds the notice
 * on screen: Display first dismisses any earlier one, and its FormClosed handler clears the field
 * only while the field still points at that notice, so closing an old notice never forgets a newer
 * one. Every way a notice closes (click, close mark, timer, or a newer Display) runs its closed
 * action.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BellaVan.Classes.UsbGuard
{
    /// <summary>The guard's shield, drawn in the colour of its state, for the tray and the window.</summary>
    internal static class UsbGuardIcon
    {
        /// <summary>
        /// States without a case of their own, Normal among them, take the default colour; the
        /// toast's side bar uses the same mapping so both always match.
        /// </summary>
        public static Color ColorOf(GuardState state)
        {
            switch (state)
            {
                case GuardState.Scanning: return Color.FromArgb(37, 99, 235);
                case GuardState.Alert: return Color.FromArgb(234, 88, 12);
                case GuardState.Bad: return Color.FromArgb(220, 38, 38);
                default: return Color.FromArgb(22, 163, 74);
            }
        }

        public static Bitmap Draw(int size, GuardState state)
        {
            var bmp = new Bitmap(size, size);
            using (var g = Graphics.FromImage(bmp))
            using (var path = new GraphicsPath())
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // m is an 8% margin on every side; for size 16, m = 1.28, the point is at (8,
                // 1.28) and the shoulders sit at y = 3.52.
                float w = size, m = size * 0.08f;
                // The outline runs from the top centre to the right shoulder, curves down to the
                // bottom point, curves back up to the left shoulder and closes to the top.
                path.AddLine(w / 2, m, w - m, w * 0.22f);
                path.AddBezier(w - m, w * 0.22f, w - m, w * 0.62f, w * 0.7f, w * 0.82f, w / 2, w - m);
                path.AddBezier(w / 2, w - m, w * 0.3f, w * 0.82f, m, w * 0.62f, m, w * 0.22f);
                path.CloseFigure();
                using (var brush = new SolidBrush(ColorOf(state))) g.FillPath(brush, path);
                // Stroke width grows with the icon but never drops below 1.5: size 16 gives 1.5
                // (16/12 is only 1.33), size 40 gives about 3.33.
                using (var pen = new Pen(Color.White, Math.Max(1.5f, size / 12f)) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                {
                    // Normal gets a tick, Scanning a ring, and every other state an exclamation
                    // mark.
                    if (state == GuardState.Normal)
                        g.DrawLines(pen, new[] { new PointF(w * 0.32f, w * 0.5f), new PointF(w * 0.45f, w * 0.63f), new PointF(w * 0.68f, w * 0.38f) });
                    else if (state == GuardState.Scanning)
                        g.DrawEllipse(pen, w * 0.36f, w * 0.34f, w * 0.28f, w * 0.28f);
                    else
                    {
                        g.DrawLine(pen, w / 2, w * 0.3f, w / 2, w * 0.55f);
                        // A stroke only 1% long, drawn with round caps, shows as the dot under the
                        // exclamation bar.
                        g.DrawLine(pen, w / 2, w * 0.68f, w / 2, w * 0.69f);
                    }
                }
            }
            return bmp;
        }

        /// <summary>
        /// The caller owns and must dispose the returned Icon; the bitmap it was drawn from is
        /// disposed here.
        /// </summary>
        public static Icon Get(GuardState state, int size)
        {
            using (var bmp = Draw(size, state))
            {
                IntPtr handle = bmp.GetHicon();
                // Icon.FromHandle does not own the handle, so a copy is kept and the handle freed.
                using (var temp = Icon.FromHandle(handle))
                {
                    // The clone is taken before the handle is destroyed, so the returned icon does
                    // not depend on that handle.
                    var icon = (Icon)temp.Clone();
                    // user32 is absent under Mono, where the handle belongs to the bitmap library.
                    try { DestroyIcon(handle); } catch (EntryPointNotFoundException) { } catch (DllNotFoundException) { }
                    return icon;
                }
            }
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr handle);
    }

    /// <summary>
    /// A small notice at the bottom right of the screen. Only one shows at a time; clicking it
    /// opens the guard window, and closing it (by hand or after the given seconds, 0 = stays)
    /// calls the closed action.
    /// </summary>
    internal static class UsbGuardToast
    {
        /// <summary>
        /// The notice on screen, or null; only Display sets it and Dismiss or the notice's own
        /// closing clears it.
        /// </summary>
        private static Form current;

        public static void Display(GuardState state, string title, string text, int seconds, Action open, Action closed)
        {
            // Closing the earlier notice here also runs that notice's closed action.
            Dismiss();
            var form = new Form
            {
                FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false, TopMost = true,
                StartPosition = FormStartPosition.Manual, Size = new Size(360, 110), BackColor = Color.White,
                RightToLeft = RightToLeft.Yes
            };
            var bar = new Panel { Dock = DockStyle.Right, Width = 6, BackColor = UsbGuardIcon.ColorOf(state) };
            // With right-to-left layout the picture sits at the right, just inside the 6-pixel
            // colour bar, and the texts to its left.
            var pic = new PictureBox { Image = UsbGuardIcon.Draw(40, state), Size = new Size(40, 40), Location = new Point(form.Width - 56, 14) };
            var lblTitle = new Label { Text = title ?? "", Font = new Font(form.Font, FontStyle.Bold), Location = new Point(32, 12), Size = new Size(form.Width - 96, 22) };
            var lblText = new Label { Text = text ?? "", Location = new Point(12, 38), Size = new Size(form.Width - 76, 64) };
            var close = new Label { Text = "✕", Location = new Point(8, 8), AutoSize = true, Cursor = Cursors.Hand };
            form.Controls.AddRange(new Control[] { bar, pic, lblTitle, lblText, close });
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Keeps a 12-pixel gap from the right and bottom of the working area, which leaves the
            // taskbar clear.
            form.Location = new Point(area.Right - form.Width - 12, area.Bottom - form.Height - 12);

            // A click anywhere on the body dismisses first and then runs open; the close mark only
            // dismisses.
            EventHandler openClick = delegate { Dismiss(); if (open != null) open(); };
            foreach (Control c in new Control[] { form, pic, lblTitle, lblText }) c.Click += openClick;
            close.Click += delegate { Dismiss(); };
            // ReferenceEquals guards the case where a newer notice already replaced this one.
            form.FormClosed += delegate { if (ReferenceEquals(current, form)) current = null; if (closed != null) closed(); };
            if (seconds > 0)
            {
                // For seconds = 5 the interval is 5000 ms; the timer stops and disposes itself on
                // its first tick, and IsDisposed covers a notice already closed by hand.
                var timer = new Timer { Interval = seconds * 1000 };
                timer.Tick += delegate { timer.Stop(); timer.Dispose(); if (!form.IsDisposed) form.Close(); };
                timer.Start();
            }
            current = form;
            form.Show();
        }

        public static void Dismiss()
        {
            var form = current;
            // current is cleared before Close, so the FormClosed handler finds no match and leaves
            // it null.
            current = null;
            if (form != null && !form.IsDisposed) form.Close();
        }
    }
}
