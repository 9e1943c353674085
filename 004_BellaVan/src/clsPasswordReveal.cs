/*
 * Attaches an eye-shaped show/hide button to single-line masked text boxes on every open form.
 * Install hooks Application.Idle once, and each idle pass walks the control tree of each open
 * form. Every visited control is recorded in a weak table so it is walked only once, and
 * containers subscribe to ControlAdded so controls added later are walked too. A text box that
 * cannot take a button yet retries each time its handle is created. EyeButton keeps the box's
 * mask, reserves a text margin under itself and toggles the mask on each click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// همه‌ی فرم‌های باز برنامه را در زمان بیکاری بررسی می‌کند و به هر TextBox
    /// تک‌خطی که رفتار «رمز عبور» دارد یک دکمه‌ی نمایش/پنهان‌سازی (نماد چشم)
    /// می‌چسباند. در فرم‌های RTL دکمه سمت چپ قرار می‌گیرد.
    /// </summary>
    public static class clsPasswordReveal
    {
        /// <summary>
        /// Keys are held weakly, so closed forms can still be collected. Only the presence of a key
        /// matters, so every entry stores the same marker object.
        /// </summary>
        private static readonly ConditionalWeakTable<Control, object> handled = new ConditionalWeakTable<Control, object>();
        /// <summary>
        /// Also lets IsPasswordBox stay true while a box is revealed and has no mask set.
        /// </summary>
        private static readonly ConditionalWeakTable<TextBox, EyeButton> attached = new ConditionalWeakTable<TextBox, EyeButton>();
        private static readonly object marker = new object();
        /// <summary>
        /// May be null if the private field is not found, in which case IsMasked uses only the
        /// public properties.
        /// </summary>
        private static readonly FieldInfo passwordCharField =
            typeof(TextBox).GetField("passwordChar", BindingFlags.Instance | BindingFlags.NonPublic);

        private static bool installed;

        public static void Install()
        {
            // A second call returns here, so the Idle handler is subscribed only once.
            if (installed) return;
            installed = true;
            Application.Idle += Application_Idle;
        }

        /// <summary>
        /// آیا این TextBox یک کادر «رمز عبور» است؟
        /// </summary>
        public static bool IsPasswordBox(TextBox tb)
            => tb != null && (IsMasked(tb) || attached.TryGetValue(tb, out EyeButton _));

        private static bool IsMasked(TextBox tb)
        {
            if (tb.UseSystemPasswordChar) return true;
            // Before the handle exists, the private field is read directly. If reflection throws,
            // the error is swallowed and the PasswordChar property decides.
            if (!tb.IsHandleCreated && passwordCharField != null)
            {
                try { return (char)passwordCharField.GetValue(tb) != '\0'; } catch { }
            }
            return tb.PasswordChar != '\0';
        }

        private static void Application_Idle(object sender, EventArgs e)
        {
            // Any exception ends this pass silently. Controls already marked in handled are
            // skipped on later passes.
            try
            {
                // The loop runs over a copy, so it does not enumerate OpenForms while Walk runs.
                var forms = new List<Form>();
                foreach (Form f in Application.OpenForms) forms.Add(f);

                foreach (Form f in forms)
                    Walk(f);
            }
            catch { }
        }

        private static void Walk(Control c)
        {
            // The control is marked before its children are visited, so a ControlAdded event
            // during the walk cannot walk it again.
            if (handled.TryGetValue(c, out _)) return;
            handled.Add(c, marker);

            // Text boxes are leaves, so their own children, including an attached EyeButton, are
            // never walked. A box that is multiline or never masked keeps the HandleCreated
            // handler.
            if (c is TextBox tb)
            {
                if (!TryAttach(tb))
                    tb.HandleCreated += TextBox_HandleCreated;
                return;
            }

            c.ControlAdded += (s, ev) => Walk(ev.Control);
            foreach (Control child in c.Controls)
                Walk(child);
        }

        private static void TextBox_HandleCreated(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (TryAttach(tb)) tb.HandleCreated -= TextBox_HandleCreated;
        }

        private static bool TryAttach(TextBox tb)
        {
            // A box that already has a button counts as success, which lets TextBox_HandleCreated
            // unsubscribe.
            if (attached.TryGetValue(tb, out _)) return true;
            if (tb.Multiline || !IsMasked(tb)) return false;

            attached.Add(tb, new EyeButton(tb));
            return true;
        }

        // دکمه‌ی داخل کادر که با هر کلیک ماسک رمز را برمی‌دارد یا برمی‌گرداند.
        private sealed class EyeButton : Control
        {
            /// <summary>
            /// In EM_SETMARGINS, the low word of lParam is the left margin and the high word is the
            /// right margin. The flag in wParam chooses which of the two is applied.
            /// </summary>
            private const int EM_SETMARGINS = 0xD3;
            private const int EC_LEFTMARGIN = 0x1;
            private const int EC_RIGHTMARGIN = 0x2;

            private readonly TextBox box;
            private bool useSystemChar;
            private char passwordChar;
            private bool hover;

            [DllImport("user32.dll")]
            private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

            public EyeButton(TextBox box)
            {
                this.box = box;
                // TryAttach only builds a button for a masked box, so the original mask is
                // captured here.
                RememberMask();

                // The button is not selectable and not a tab stop, so it does not join keyboard
                // focus or tab order.
                SetStyle(ControlStyles.Selectable, false);
                SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                TabStop = false;
                Cursor = Cursors.Hand;

                ToolTip tip = new ToolTip();
                tip.SetToolTip(this, "نمایش / پنهان کردن رمز");

                // As a child of the box, the button is laid out in the box's client coordinates.
                box.Controls.Add(this);
                // ApplyMargin needs a handle, so the margin is set again whenever the box's handle
                // is created.
                box.HandleCreated += (s, e) => { Place(); Invalidate(); };
                box.FontChanged += (s, e) => Place();
                box.ClientSizeChanged += (s, e) => Place();
                box.RightToLeftChanged += (s, e) => Place();
                box.BackColorChanged += (s, e) => Invalidate();
                box.EnabledChanged += (s, e) => Invalidate();
                Place();
            }

            // در کادرهای RTL دکمه سمت چپ قرار می‌گیرد.
            private bool OnLeft => box.RightToLeft == RightToLeft.Yes;

            private int BorderInset()
            {
                // Returns 0 when there is no border, or when the client area already excludes it
                // (ClientSize differs from Size). Otherwise it returns 2 for Fixed3D and 1 for
                // other borders.
                if (box.BorderStyle == BorderStyle.None || box.ClientSize != box.Size) return 0;
                return box.BorderStyle == BorderStyle.Fixed3D ? 2 : 1;
            }

            private void Place()
            {
                int inset = BorderInset();
                int height = Math.Max(1, box.ClientSize.Height - 2 * inset);
                // Width is height + 4, kept between 18 and 26. For example, height 20 gives 24,
                // height 30 gives 26 and height 10 gives 18.
                int w = Math.Max(18, Math.Min(26, height + 4));
                // For example, client width 200, inset 0 and w 24 give x = 176.
                int x = OnLeft ? inset : box.ClientSize.Width - inset - w;
                SetBounds(x, inset, w, height);
                ApplyMargin();
            }

            private bool Revealed => !IsMasked(box);

            private void RememberMask()
            {
                if (!IsMasked(box)) return;
                useSystemChar = box.UseSystemPasswordChar;
                passwordChar = box.PasswordChar;
            }

            // حاشیه‌ی متن کادر را در سمتی که دکمه قرار دارد به اندازه‌ی دکمه
            // بزرگ می‌کند تا متن زیر دکمه نرود.
            private void ApplyMargin()
            {
                if (!box.IsHandleCreated) return;
                // For example, width 24 and inset 0 give a margin of 26.
                int total = Width + BorderInset() + 2;
                bool left = OnLeft;
                int point = left ? EC_LEFTMARGIN : EC_RIGHTMARGIN;
                // A right margin must go in the high word, so 26 becomes 26 << 16 = 1703936.
                int value = left ? total : unchecked(total << 16);
                SendMessage(box.Handle, EM_SETMARGINS, new IntPtr(point), new IntPtr(value));
            }

            protected override void OnMouseEnter(EventArgs e) { hover = true; Invalidate(); base.OnMouseEnter(e); }
            protected override void OnMouseLeave(EventArgs e) { hover = false; Invalidate(); base.OnMouseLeave(e); }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                if (e.Button != MouseButtons.Left || !box.Enabled) return;

                // The selection is saved so it can be put back after the mask changes.
                int selStart = box.SelectionStart;
                int selLen = box.SelectionLength;

                if (Revealed)
                {
                    // اگر ماسک قبلی معتبر نبود (صفر)، از ماسک ویندوز استفاده می‌شود.
                    if (!useSystemChar && passwordChar == '\0') useSystemChar = true;
                    box.PasswordChar = passwordChar;
                    box.UseSystemPasswordChar = useSystemChar;
                }
                else
                {
                    // The mask is captured again before it is cleared, so a mask set by code after
                    // construction is the one restored.
                    RememberMask();
                    box.UseSystemPasswordChar = false;
                    box.PasswordChar = '\0';
                }

                // Focus and selection are restored only for editable boxes.
                if (!box.ReadOnly)
                {
                    box.Focus();
                    box.Select(selStart, selLen);
                }
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                Graphics g = e.Graphics;

                // کل ناحیه‌ی دکمه با رنگ زمینه‌ی کادر پوشانده می‌شود.
                using (SolidBrush back = new SolidBrush(box.BackColor))
                    g.FillRectangle(back, ClientRectangle);
                g.SmoothingMode = SmoothingMode.AntiAlias;

                // Grey text when the box is disabled, one fixed colour on hover and another
                // otherwise.
                Color ink = !box.Enabled ? SystemColors.GrayText
                    : (hover ? Color.FromArgb(0x19, 0x76, 0xD2) : Color.FromArgb(0x6E, 0x6E, 0x6E));

                // The eye is at most 16 wide and 62% as tall. For example, width 24 gives w = 16
                // and h = 9.92.
                float w = Math.Min(Width - 6, 16f);
                float h = w * 0.62f;
                float cx = Width / 2f, cy = Height / 2f;
                RectangleF eye = new RectangleF(cx - w / 2f, cy - h / 2f, w, h);

                using (Pen pen = new Pen(ink, 1.5f))
                using (GraphicsPath path = new GraphicsPath())
                {
                    // The upper and lower lids are two Bezier curves that meet at the vertical
                    // centre. Their control points sit 15% of h beyond the top and bottom edges.
                    path.AddBezier(eye.Left, cy,
                        eye.Left + w * 0.25f, eye.Top - h * 0.15f,
                        eye.Right - w * 0.25f, eye.Top - h * 0.15f,
                        eye.Right, cy);
                    path.AddBezier(eye.Right, cy,
                        eye.Right - w * 0.25f, eye.Bottom + h * 0.15f,
                        eye.Left + w * 0.25f, eye.Bottom + h * 0.15f,
                        eye.Left, cy);
                    g.DrawPath(pen, path);

                    // The pupil radius is 32% of h, about 3.17 when h is 9.92.
                    float r = h * 0.32f;
                    using (SolidBrush brush = new SolidBrush(ink))
                        g.FillEllipse(brush, cx - r, cy - r, r * 2f, r * 2f);

                    // When the password is shown, the eye gets a slash. A wide stroke in the
                    // background colour cuts a gap first, then the thin ink line is drawn on top.
                    if (Revealed)
                    {
                        using (Pen back = new Pen(box.BackColor, 3.5f))
                            g.DrawLine(back, eye.Left + 1f, eye.Top - 1f, eye.Right - 1f, eye.Bottom + 1f);
                        g.DrawLine(pen, eye.Left + 1f, eye.Top - 1f, eye.Right - 1f, eye.Bottom + 1f);
                    }
                }
            }
        }
    }
}
