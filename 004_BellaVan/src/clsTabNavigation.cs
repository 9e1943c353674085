using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using BellaVan.CustomForms;

namespace BellaVan
{
    /// <summary>
    /// جابه‌جایی بین تب‌ها با Alt+Left / Alt+Right.
    ///
    /// همهٔ تب‌بندهای برنامه سه نوع بودند: TabControl ویندوز، RadPageView تلريك، و دکمه‌های CustomFormTab.
    /// کلید در هر سه به یک صورت عمل می‌کند: تب بعدی/قبلی را برمی‌دارد و اگر تمرکز داخل همان تب بود
    /// آن را به اولین کنترل تب تازه می‌سپارد.
    /// </summary>
    public class clsTabNavigation : IMessageFilter
    {
        // نشانه‌های جهت دور نام کلید تا در متن راست‌به‌چپ درست نمایش داده شود.
        public const string LeftKeyText = "\u202AAlt + ←\u202C";
        public const string RightKeyText = "\u202AAlt + →\u202C";
        public const string Hint = "جابه\u200Cجایی بین تب\u200Cها:  \u202AAlt + ←\u202C  و  \u202AAlt + →\u202C";

        private static bool bolInstalled = false;

        // پس از بلعیدن Alt+← یا Alt+→، رها شدن Alt هم باید بلعیده شود وگرنه منوی فرم فعال می‌شود.
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSKEYUP = 0x0105;
        // راهنمای کلید به هر تب‌بند وقتی ماوس رویش می‌رود یک بار وصل می‌شود.
        private const int WM_MOUSEMOVE = 0x0200;

        // هر کنترل یک بار راهنما می‌گیرد؛ با Dispose از فهرست بیرون می‌رود.
        private static readonly ToolTip tip = new ToolTip { InitialDelay = 700, AutoPopDelay = 6000, ReshowDelay = 300 };
        private static readonly HashSet<Control> hinted = new HashSet<Control>();

        public static void Install()
        {
            if (bolInstalled) return;
            Application.AddMessageFilter(new clsTabNavigation());
            bolInstalled = true;
        }

        /// <summary>
        /// Mouse moves only attach hints and are never consumed. The Alt+arrow key-down is consumed
        /// only when a tab actually changed, and only then is the following Alt release consumed
        /// too.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            if (m.Msg == WM_MOUSEMOVE)
            {
                AttachHint(Control.FromHandle(m.HWnd));
                return false;
            }

            // The flag is cleared only by an Alt (Menu) release, so a key-up for another key
            // leaves it set for the next one.
            if (m.Msg == WM_SYSKEYUP && bolSwallowAltUp)
            {
                if (m.WParam.ToInt32() == (int)Keys.Menu)
                {
                    bolSwallowAltUp = false;
                    return true;
                }
            }

            if (m.Msg != WM_SYSKEYDOWN)
                return false;

            Keys key = (Keys)m.WParam.ToInt32();
            // ModifierKeys must be exactly Alt, so Ctrl+Alt or Shift+Alt with an arrow passes
            // through untouched.
            if ((key != Keys.Left && key != Keys.Right)
                || Control.ModifierKeys != Keys.Alt)
                return false;

            // Any exception while switching lets the key through as unhandled, and the Alt release
            // is not swallowed.
            try
            {
                if (Move(Control.FromHandle(m.HWnd), key == Keys.Left))
                {
                    bolSwallowAltUp = true;
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Per-instance state, but Install adds only one instance, so it acts as shared state.
        /// </summary>
        private bool bolSwallowAltUp;

        private static bool Move(Control focused, bool toLeft)
        {
            Form form = focused != null ? focused.FindForm() : null;
            if (form == null) form = Form.ActiveForm;

            // اگر تمرکز روی خود فرم MDI است، تب‌بندهای فرم فرزند فعال به کار می‌روند.
            if (form != null && form.IsMdiContainer && form.ActiveMdiChild != null
                && (focused == null || focused == form))
                form = form.ActiveMdiChild;
            if (form == null) return false;

            // تب‌بندی که تمرکز داخل آن است.
            for (Control c = focused; c != null && c != form; c = c.Parent)
            {
                Control host = IsTabHost(c) ? c
                    : c is CustomFormTab ? c.Parent
                    : null;
                if (host == null || !Usable(host)) continue;
                // Focus counts as inside only when it is on a child of the host, not on the host
                // itself.
                if (Step(host, toLeft, focused, focused != host)) return true;
            }

            // تمرکز بیرون از تب‌بند: بزرگ‌ترین تب‌بند فرم.
            Control practical = AllHosts(form).Where(Usable)
                .OrderByDescending(h => h.Width * h.Height).FirstOrDefault();
            return practical != null && Step(practical, toLeft, focused, false);
        }

        /// <summary>
        /// تب‌بند: TabControl، RadPageView، یا کنترلی که دست‌کم دو CustomFormTab پیدا دارد.
        /// </summary>
        private static bool IsTabHost(Control c)
        {
            return c is TabControl || c is RadPageView ||
                c.Controls.OfType<CustomFormTab>().Count(t => t.Visible) >= 2;
        }

        private static IEnumerable<Control> AllHosts(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (IsTabHost(c)) yield return c;
                foreach (Control h in AllHosts(c)) yield return h;
            }
        }

        private static bool Usable(Control host)
        {
            if (!host.Visible || !host.Enabled) return false;
            // تب‌بندی که سرتب‌هایش پنهان شده به کار نمی‌آید.
            if (host is TabControl tc && (tc.ItemSize.Height <= 2
                || tc.SizeMode == TabSizeMode.Fixed && tc.ItemSize.Width <= 2)) return false;
            return Pages(host).Count >= 2;
        }

        private static List<object> Pages(Control host)
        {
            // ترتیب صفحه‌ها از چپ به راست روی صفحهٔ نمایش؛ در چیدمان راست‌به‌چپ برعکس می‌شود.
            if (host is TabControl system)
            {
                List<object> list = system.TabPages.Cast<TabPage>().Where(p => p.Enabled).Cast<object>().ToList();
                // TabControl draws its headers mirrored only when both RightToLeft and
                // RightToLeftLayout are set, so both are required before reversing.
                if (system.RightToLeft == RightToLeft.Yes && system.RightToLeftLayout) list.Reverse();
                return list;
            }
            if (host is RadPageView telerik)
            {
                List<object> list = telerik.Pages.Cast<RadPageViewPage>()
                    .Where(p => p.Enabled && (p.Item == null || p.Item.Visibility == Telerik.WinControls.ElementVisibility.Visible)).Cast<object>().ToList();
                if (telerik.RightToLeft == RightToLeft.Yes) list.Reverse();
                return list;
            }
            // تب‌های دکمه‌ای به ترتیب جایشان از چپ به راست روی صفحه
            return host.Controls.OfType<CustomFormTab>().Where(t => t.Visible && t.Enabled)
                .OrderBy(t => t.PointToScreen(System.Drawing.Point.Empty).X).Cast<object>().ToList();
        }

        private static object Current(Control host)
        {
            if (host is TabControl system) return system.SelectedTab;
            if (host is RadPageView telerik) return telerik.SelectedPage;
            return host.Controls.OfType<CustomFormTab>().FirstOrDefault(t => t.Selected);
        }

        private static bool Step(Control host, bool toLeft, Control focused, bool focusInside)
        {
            List<object> pages = Pages(host);
            if (pages.Count < 2) return false;

            int i = pages.IndexOf(Current(host));
            // Wraps around at both ends. With 3 pages, current 0 and Left: (0 - 1 + 3) % 3 = 2. A
            // current page missing from the list (disabled, or none selected) goes to the first
            // page.
            int next = i < 0 ? 0 : (i + (toLeft ? -1 : 1) + pages.Count) % pages.Count;
            object page = pages[next];

            if (host is TabControl system)
            {
                system.SelectedTab = (TabPage)page;
                // If the control refused the page, focus is left alone but the key still counts as
                // handled.
                if (system.SelectedTab != page) return true;
            }
            else if (host is RadPageView telerik)
            {
                telerik.SelectedPage = (RadPageViewPage)page;
                if (telerik.SelectedPage != page) return true;
            }
            else
            {
                ((CustomFormTab)page).PerformClick();
                // Button tabs handle their own switching on click, and focus is not moved here.
                return true;
            }

            // تمرکزی که داخل تب بود به اولین کنترل تب تازه می‌رود؛ وگرنه سر جایش می‌ماند.
            if (focusInside)
            {
                // Tab-stop controls inside nested containers are tried without wrapping. If the
                // page has none, focus falls back to the host.
                if (!((Control)page).SelectNextControl(null, true, true, true, false)) host.Focus();
            }
            else if (focused != null && !focused.Focused && focused.CanFocus) focused.Focus();
            return true;
        }

        private static void AttachHint(Control c)
        {
            if (c == null || hinted.Contains(c)) return;
            // Only the tab controls themselves get the hint. A move over a page or a control on it
            // does not attach one.
            if (!(c is TabControl) && !(c is RadPageView) && !(c is CustomFormTab)) return;

            hinted.Add(c);
            tip.SetToolTip(c, Hint);
            c.Disposed += delegate { hinted.Remove(c); tip.SetToolTip(c, null); };
        }
    }
}
