/*
 * Hosts a WheelPanel in a single-instance window that can switch into a borderless full-screen
 * presentation mode. ShowOrActivate creates the form if none exists or the last one was disposed,
 * then shows and activates it. The panel's present button, F11 and Escape all go through
 * TogglePresentation, which saves the border style and window state before going full screen and
 * puts them back when leaving.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan.Wheel
{
    /// <summary>
    /// گردونه شانس — فرم مستقل (حالت عادی / تمام‌صفحه + حالت نمایش برای پروژکتور).
    /// استفاده از میزبان اصلی: frmWheel.ShowOrActivate();
    /// </summary>
    public class frmWheel : Form
    {
        /// <summary>
        /// Shared by ShowOrActivate; a closed form is disposed, so IsDisposed is checked before
        /// reuse.
        /// </summary>
        private static frmWheel instance;
        private readonly WheelPanel panel = new WheelPanel();
        private bool presenting;
        /// <summary>
        /// Captured on entering presentation so that leaving it restores whatever the user had
        /// before.
        /// </summary>
        private FormBorderStyle savedBorder;
        private FormWindowState savedState;

        public frmWheel()
        {
            Text = "گردونه شانس";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(1200, 780);
            MinimumSize = new Size(860, 600);
            WindowState = FormWindowState.Maximized;
            KeyPreview = true;
            BackColor = Color.FromArgb(15, 23, 42);

            panel.Dock = DockStyle.Fill;
            panel.PresentClicked += delegate { TogglePresentation(); };
            Controls.Add(panel);

            // بعد از نمایش فرم، گردونه با اندازه واقعی دوباره بارگذاری می‌شود.
            Shown += delegate { panel.Reload(); };
        }

        /// <summary>
        /// نمایش تک‌نمونه. اگر قبلاً باز باشد فقط فعال می‌شود (می‌تواند نمایش را هم روشن کند).
        /// </summary>
        public static void ShowOrActivate(bool presentNow = false)
        {
            if (instance == null || instance.IsDisposed)
                instance = new frmWheel();
            if (!instance.Visible)
                instance.Show();
            instance.Activate();
            if (presentNow && !instance.presenting)
                instance.TogglePresentation();
        }

        private void TogglePresentation()
        {
            presenting = !presenting;
            panel.Presentation = presenting;
            if (presenting)
            {
                savedBorder = FormBorderStyle;
                savedState = WindowState;
                // Dropping to Normal before removing the border and maximizing again makes the
                // maximized bounds be recomputed for the borderless window.
                WindowState = FormWindowState.Normal;
                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Maximized;
            }
            else
            {
                FormBorderStyle = savedBorder;
                WindowState = savedState;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape only leaves presentation while F11 toggles both ways; returning true keeps
            // the key from reaching the panel.
            if (keyData == Keys.Escape && presenting)
            {
                TogglePresentation();
                return true;
            }
            if (keyData == Keys.F11)
            {
                TogglePresentation();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
