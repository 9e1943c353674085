using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// اسکرول خودکار فرم\u200Cهای ابعاد ثابت.
    /// وقتی یک کنترل از لبهٔ ناحیهٔ کار بیرون می\u200Cزند، بخشی از فرم دیده نمی\u200Cشود.
    /// رویداد Idle برنامه همهٔ فرم\u200Cهای باز را مرتب می\u200Cکند: فرمی که بزرگتر از
    /// نمایشگر است در اندازهٔ صفحه جا می\u200Cشود، و مستطیلی که همهٔ کنترل\u200Cهای بیرون
    /// زده را در بر بگیرد به‌عنوان اندازهٔ اسکرول تنظیم می\u200Cشود.
    /// فرم\u200Cهایی که AutoScroll خودشان را تنظیم کرده باشند دست‌نخورده می\u200Cمانند.
    /// </summary>
    static class clsFormScroll
    {
        // کنترل\u200Cهایی که از لبهٔ کار کمتر از این مقدار بیرون بزنند حساب نمی\u200Cشوند
        private const int Tolerance = 8;
        // حاشیهٔ انتهایی محتوا به پیکسل
        private const int EndPad = 8;

        /// <summary>
        /// Install runs at most once; a second call would attach the Idle handler twice.
        /// </summary>
        private static bool installed;
        // وضعیت هر فرم به‌صورت ضعیف ارجاع نگهداری می\u200Cشود؛ با بسته شدن فرم
        // حذف می\u200Cگردد تا هیچ‌چیزی در حافظه نماند
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Form, State> states =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Form, State>();

        /// <summary>
        /// OwnScroll is true only while FitContent has set AutoScrollMinSize itself. Dirty asks for
        /// a new measurement on the next Idle.
        /// </summary>
        private sealed class State
        {
            public bool OwnScroll;
            /// <summary>
            /// Starts true so a form is measured on the first Idle pass that sees it.
            /// </summary>
            public bool Dirty = true;
        }

        public static void Install()
        {
            if (installed) return;
            installed = true;
            System.Windows.Forms.Application.Idle += Application_Idle;
        }

        private static void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                // فهرست جدا می\u200Cشود تا هنگام پردازش، فرمی که بسته می\u200Cشود نگیرد
                List<Form> forms = new List<Form>();
                foreach (Form f in System.Windows.Forms.Application.OpenForms) forms.Add(f);

                foreach (Form f in forms)
                {
                    // Disposed or hidden forms, and forms without a handle, are left for a later
                    // pass.
                    if (f.IsDisposed || !f.IsHandleCreated || !f.Visible) continue;
                    Check(f);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends this pass for the remaining forms; the next Idle starts over.
                clsErrorLog.Write(ex, "اسکرول خودکار فرم\u200Cها");
            }
        }

        private static void Check(Form form)
        {
            State state;
            if (!states.TryGetValue(form, out state))
            {
                state = new State();
                states.Add(form, state);
                State own = state;
                form.SizeChanged += (s, e) => own.Dirty = true;
                form.ControlAdded += (s, e) => own.Dirty = true;
                form.Disposed += (s, e) => states.Remove((Form)s);
                // FitToScreen runs only once per form, on the first pass that sees it. Later
                // resizes only remeasure content.
                if (!(Skip(form))) FitToScreen(form);
            }

            // ترازکردن محتوا فقط هنگام لازم شدن (تغییر اندازهٔ فرم یا افزوده شدن کنترل)
            if (!state.Dirty) return;
            state.Dirty = false;

            // Skip is checked again because the form may have been minimized since it was first
            // seen.
            if (!(Skip(form))) FitContent(form, state);
        }

        private static bool Skip(Form f)
        {
            // Child, MDI container, borderless and minimized forms are never fitted or scrolled.
            return !f.TopLevel || f.IsMdiContainer || f.FormBorderStyle == FormBorderStyle.None ||
                f.WindowState == FormWindowState.Minimized ||
                // فرم اصلی خودش اندازه و مکان را هر بار بازنشانی تمام\u200Cصفحه می\u200Cکند
                f.GetType().Name.StartsWith("frmMain", StringComparison.Ordinal);
        }

        private static void FitToScreen(Form f)
        {
            if (f.WindowState != FormWindowState.Normal || f.IsMdiChild) return;
            Screen screen = Screen.FromControl(f);
            Rectangle work = screen.WorkingArea;
            if (f.Bounds == screen.Bounds) return;                // تمام\u200Cصفحه آگاهانه
            // Up to 4 px over the work area is tolerated. With a 1920×1040 work area, a 1924×1044
            // form is left as is.
            if (f.Width <= work.Width + 4 && f.Height <= work.Height + 4) return;

            Size chrome = new Size(f.Width - f.ClientSize.Width, f.Height - f.ClientSize.Height);
            Size oldClient = f.ClientSize;                        // پایهٔ تشخیص کنترل های بیرون زده
            Size oldMin = f.MinimumSize;
            int w = Math.Min(f.Width, work.Width);
            int h = Math.Min(f.Height, work.Height);
            // حداقل اندازه نباید از نمایشگر بزرگ تر بماند وگرنه فرم کوچک نمی شود
            f.MinimumSize = new Size(Math.Min(oldMin.Width, w), Math.Min(oldMin.Height, h));
            f.Size = new Size(w, h);
            // فرم درون ناحیهٔ کار نگه داشته می\u200Cشود
            f.Location = new Point(
                Math.Max(work.Left, Math.Min(f.Left, work.Right - w)),
                Math.Max(work.Top, Math.Min(f.Top, work.Bottom - h)));
            // The scroll area keeps the old client size, so controls keep their positions and are
            // reached by scrolling. Example: a 1600×1200 form with 16×39 chrome has a 1584×1161
            // client. On a 1920×1040 work area it becomes 1600×1040, and the scroll size stays
            // 1584×1161.
            Size min = f.AutoScrollMinSize;
            f.AutoScrollMinSize = new Size(
                Math.Max(min.Width, Math.Max(oldClient.Width, oldMin.Width - chrome.Width)),
                Math.Max(min.Height, Math.Max(oldClient.Height, oldMin.Height - chrome.Height)));
        }

        /// <summary>
        /// Setting AutoScrollMinSize to a non-empty size turns AutoScroll on, so OwnScroll tells
        /// this helper's scrolling apart from the form's own. A form shrunk by FitToScreen has
        /// AutoScroll on without OwnScroll and is not remeasured here.
        /// </summary>
        private static void FitContent(Form f, State state)
        {
            // حالت دست نخوردهٔ AutoScroll خود فرم
            if (f.AutoScroll && !state.OwnScroll) return;

            // کنترل\u200Cها به مختصات صفحه\u200Cی اسکرول برده می\u200Cشوند تا با مقدار فعلی
            // اسکرول هیچ تصمیم اشتباهی گرفته نشود
            Point offset = f.AutoScrollPosition;
            Size client = f.ClientSize;

            int right = 0;
            int bottom = 0;
            foreach (Control c in f.Controls)
            {
                // Docked controls follow the client area, so they are not counted.
                if (!c.Visible || c.Dock != DockStyle.None) continue;

                // AutoScrollPosition is zero or negative. Scrolled down by 200 it is (0,-200), and
                // a control at Top 50 lies at 250 on the canvas.
                int left = c.Left - offset.X;
                int top = c.Top - offset.Y;

                // فقط کنترل\u200Cهایی که روی صحنه قرار دارند حساب می\u200Cشوند
                if (left >= client.Width || top >= client.Height) continue;
                // Controls wholly to the left of or above the origin are not counted either.
                if (left + c.Width <= 0 || top + c.Height <= 0) continue;

                // With a client width of 800, a control ending at 806 is ignored, and one ending
                // at 820 gives a scroll width of 828.
                AnchorStyles a = c.Anchor;
                // کنترل\u200Cهایی که به لبهٔ راست یا پایین چسبیده\u200Cاند با فرم جابجا
                // می\u200Cشوند و در همان جهت حساب نمی\u200Cشوند
                if (left + c.Width > client.Width + Tolerance && (a & AnchorStyles.Right) == 0)
                    right = Math.Max(right, left + c.Width + EndPad);
                if (top + c.Height > client.Height + Tolerance && (a & AnchorStyles.Bottom) == 0)
                    bottom = Math.Max(bottom, top + c.Height + EndPad);
            }

            if (right > 0 || bottom > 0)
            {
                state.OwnScroll = true;
                Size desired = new Size(right, bottom);
                // The size is assigned only when it differs, so an unchanged form is not laid out
                // again.
                if (f.AutoScrollMinSize != desired) f.AutoScrollMinSize = desired;
            }
            else if (state.OwnScroll)
            {
                // Scrolling is switched off only when this helper turned it on, so a form's own
                // AutoScroll is not undone.
                state.OwnScroll = false;
                f.AutoScrollMinSize = Size.Empty;
                f.AutoScroll = false;
            }
        }
    }
}
