using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// تطبیق خودکار طرح با عرض صفحه.
    ///
    /// کنترل‌های بدون Dock به نسبت عرض صفحه کشیده می‌شوند (هرگز کوچک‌تر
    /// از طرح نمی‌شوند). اگر همه کنترل‌های سطح اول صفحه ظرف باشند، در
    /// ارتفاع بزرگ‌تر عمودی هم کشیده می‌شوند؛ در اندازه کوچک‌تر صفحه
    /// اسکرول می‌خورد.
    ///
    /// کنترل‌های داخل کانتینرها فقط در جهت افقی جابجا و پهن می‌شوند.
    /// </summary>
    public class ResponsiveScaler
    {
        private readonly ScrollableControl _page;
        private readonly Control _verticalContainer;
        private Size _designSize;
        private bool _applying;

        /// <summary>وقتی درست باشد جبران‌سازی متوقّف است (مثل حالت تمام‌صفحه).</summary>
        public bool Suspended { get; set; }

        // هندسه طراحی هر کنترل
        private readonly Dictionary<Control, Rectangle> _design =
            new Dictionary<Control, Rectangle>();
        // ترتیب ثبت: بالایی‌ها پدران، پایینی‌ها فرزندان
        private readonly List<Control> _order = new List<Control>();
        private bool _stretchVertical = true;

        /// <summary>
        /// AutoScroll together with AutoScrollMinSize makes the page scroll when it is smaller than
        /// the design size.
        /// </summary>
        public ResponsiveScaler(ScrollableControl page, Control verticalContainer = null)
        {
            _page = page;
            _verticalContainer = verticalContainer;
            _page.AutoScroll = true;
            _page.Resize += (s, e) => Apply();
            _page.VisibleChanged += (s, e) => { if (_page.Visible) Apply(); };
            Rebuild();
        }

        public void Reset()
        {
            // Puts every tracked control back at its recorded design bounds. The next resize
            // scales them again unless Suspended is set.
            Place(1f, 1f);
        }

        /// <summary>
        /// هندسه طراحی را از نو می‌سنجد و اِعمال می‌کند. پس از افزودن،
        /// حذف، نمایش یا جابجایی کنترل‌های صفحه لازم است.
        /// </summary>
        public void Rebuild()
        {
            // Bounds are recorded at scroll origin so the design geometry is unscrolled. The
            // offset is restored at the end.
            Point scroll = new Point(-_page.AutoScrollPosition.X, -_page.AutoScrollPosition.Y);
            if (scroll != Point.Empty)
                _page.AutoScrollPosition = Point.Empty;
            _design.Clear();
            _order.Clear();

            Track(_page);

            int w = 0, h = 0;
            _stretchVertical = true;
            foreach (Control c in _page.Controls)
            {
                if (!IsShown(c) || c.Dock != DockStyle.None) continue;
                // کشش عمودی فقط وقتی است که همه کنترل‌های سطح اول ظرف
                // باشند و هیچ‌کدام LoginField نباشد.
                if (!c.HasChildren || c is LoginField) _stretchVertical = false;
                w = Math.Max(w, c.Right);
                h = Math.Max(h, c.Bottom);
            }
            // A 10px margin is added: if the furthest edges are 790 and 590, the design size is
            // 800 x 600.
            _designSize = new Size(w + 10, h + 10);

            _page.AutoScrollMinSize = _designSize;
            Apply();
            if (scroll != Point.Empty)
                _page.AutoScrollPosition = scroll;
        }

        // وضعیت نمایش خود کنترل، مستقل از نمایش والدها، از GetState داخلی
        // خوانده می‌شود؛ در صورت نبود آن (Mono) از clsDocActions.OwnVisible.
        private static bool IsShown(Control c)
        {
            try
            {
                if (getState != null)
                    return (bool)getState.Invoke(c, new object[] { 2 });
            }
            catch (Exception) { }
            // If the reflected call throws, Visible is used, which is also false while any parent
            // is hidden; under Mono, which lacks it, clsDocActions reads the own flag.
            return getState == null ? clsDocActions.OwnVisible(c) : c.Visible;
        }

        private static readonly System.Reflection.MethodInfo getState =
            typeof(Control).GetMethod("GetState",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        private void Track(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                // Docked controls are skipped together with all their descendants.
                if (c.Dock != DockStyle.None) continue;
                _design[c] = c.Bounds;
                // Parents are added before their children, so Place sizes a container before its
                // contents.
                _order.Add(c);
                // فرزندان UserControl و کنترل‌های Telerik دنبال نمی‌شوند
                if (c is UserControl || c.GetType().Namespace.StartsWith("Telerik")) continue;
                Track(c);
            }
        }

        private void Apply()
        {
            // Setting bounds can resize the page and re-enter through Resize. _designSize stays
            // zero until Rebuild has measured the page.
            if (_applying || Suspended || _designSize.Width <= 0) return;
            // With a 1200px client and 800px design, sx = 1.5, so X 100 and width 200 become 150
            // and 300. A narrower page is never shrunk below 1; it scrolls instead.
            float sx = Math.Max(1f, (float)_page.ClientSize.Width / _designSize.Width);
            float sy = _stretchVertical
                ? Math.Max(1f, (float)_page.ClientSize.Height / _designSize.Height)
                : 1f;
            Place(sx, sy);
        }

        private void Place(float sx, float sy)
        {
            _applying = true;
            _page.SuspendLayout();
            try
            {
                Point scroll = new Point(-_page.AutoScrollPosition.X, -_page.AutoScrollPosition.Y);
                // هندسه طراحی در مختصات اسکرول‌نشده صفحه است؛ پس از
                // جابجایی، موقعیت اسکرول بازگردانده می‌شود.
                _page.AutoScrollPosition = Point.Empty;
                foreach (Control c in _order)
                {
                    Rectangle d = _design[c];
                    // Only controls directly on the page or on the vertical container are scaled
                    // on both axes. Deeper controls keep their current Y and Height.
                    bool child = c.Parent == _page ||
                        (_verticalContainer != null && c.Parent == _verticalContainer);
                    int x = (int)Math.Round(d.X * sx);
                    int width = (int)Math.Round(d.Width * sx);
                    if (child)
                        c.SetBounds(x, (int)Math.Round(d.Y * sy),
                            width, (int)Math.Round(d.Height * sy));
                    else
                        c.SetBounds(x, 0, width, 0,
                            BoundsSpecified.X | BoundsSpecified.Width);
                }
                _page.AutoScrollPosition = scroll;
            }
            finally
            {
                _page.ResumeLayout(true);
                _applying = false;
            }
        }
    }
}
