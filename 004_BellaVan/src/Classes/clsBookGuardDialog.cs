/*
 * Shows a modal, borderless status dialog for a failed book check. It places its controls by hand
 * from top to bottom and paints its own header, footer and border. The constructor picks one of
 * three texts from state.Status; only the non-Error states add the request number box and the code
 * entry, so in the Error state txtCode stays null. Submit either returns Retry, or passes the
 * trimmed code to clsBookGuard.AuthorizeWithCode and closes with OK when that reports no failure.
 * Every error and the copy notice share lblMessage, and dragging the header moves the window
 * through native calls.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BellaVan.Classes
{
    /// <summary>
    /// Single status dialog for BookGuard — owner-drawn to match the app's
    /// custom-drawn message boxes (navy header bar, red accent, white body).
    /// States:
    ///   Mismatch / Tampered → شماره درخواست + input for the vendor's کد تأیید
    ///   Error               → خواندن سریال‌های مجاز این دفتر ممکن نشد + تلاش دوباره
    /// "خروج از برنامه" closes the app; the action button returns DialogResult.Retry
    /// in the Error state and DialogResult.OK once the code is accepted.
    /// </summary>
    internal sealed class clsBookGuardDialog : Form
    {
        /// <summary>
        /// Height of the painted navy band; the title label, the drag zone in OnMouseDown and
        /// OnPaint all use this value.
        /// </summary>
        private const int HeaderHeight = 46;
        /// <summary>
        /// Height of the painted footer band; the constructor adds it below the content and centres
        /// the 36-pixel buttons in it with 14 pixels above and below.
        /// </summary>
        private const int FooterHeight = 64;
        private const int Pad = 24;
        private const int FormWidth = 520;

        /// <summary>
        /// Sending WM_NCLBUTTONDOWN with HTCAPTION makes Windows treat the click as one on a title
        /// bar and run its own window-move loop.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HTCAPTION = 0x2;

        private static readonly Color Navy = Color.FromArgb(30, 41, 59);
        private static readonly Color Ink = Color.FromArgb(15, 23, 42);
        private static readonly Color Line = Color.FromArgb(226, 232, 240);
        private static readonly Color Border = Color.FromArgb(148, 163, 184);
        private static readonly Color FooterBg = Color.FromArgb(248, 250, 252);
        private static readonly Color Red = Color.FromArgb(220, 38, 38);
        private static readonly Color Green = Color.FromArgb(22, 163, 74);

        /// <summary>
        /// These fonts are created for each dialog and released in Dispose.
        /// </summary>
        private readonly Font bodyFont;
        private readonly Font titleFont;
        private readonly Font buttonFont;
        private readonly Font codeFont;
        private readonly string connectionString;

        /// <summary>
        /// Null in the Error state, where no code entry is built; Fail checks for that and
        /// ActiveControl falls back to the button.
        /// </summary>
        private readonly TextBox txtCode;
        private readonly Label lblMessage;
        private readonly Button ok;

        public clsBookGuardDialog(BookGuardState state, string connectionString, string cancelText = "خروج از برنامه")
        {
            this.connectionString = connectionString;
            bool failed = state.Status == BookGuardStatus.Error;

            // Font sizes are two points larger when the picked family's name contains the checked
            // substring (case-insensitive), e.g. body 12 instead of 10.
            string family = AppMessageBoxForm.PickFont();
            bool yekan = family.IndexOf("Yekan", StringComparison.OrdinalIgnoreCase) >= 0;
            bodyFont = new Font(family, yekan ? 12F : 10F, FontStyle.Regular);
            titleFont = new Font(family, yekan ? 12.5F : 10.5F, FontStyle.Bold);
            buttonFont = new Font(family, yekan ? 11.5F : 9.5F, FontStyle.Bold);
            codeFont = new Font("Consolas", 14F, FontStyle.Bold);

            SuspendLayout();
            // Scaling is off because every control below is placed with fixed pixel bounds.
            AutoScaleMode = AutoScaleMode.None;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = true;
            KeyPreview = true;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.White;
            RightToLeft = RightToLeft.No;
            Font = bodyFont;
            DoubleBuffered = true;
            TopMost = true;
            Text = "سریال دفتر";

            // Width of the content column: 520 minus 24 on each side gives 472.
            var innerWidth = FormWidth - (Pad * 2);

            var lblTitle = MakeLabel(
                failed ? "بررسی دفتر انجام نشد" : "این دفتر برای این سیستم مجاز نیست",
                titleFont, Color.White, ContentAlignment.MiddleLeft);
            // The title starts at y 3 so it sits below the 3-pixel red accent drawn by OnPaint; it
            // covers most of the header, so it gets its own drag handler instead of relying on the
            // form's OnMouseDown.
            lblTitle.SetBounds(Pad, 3, innerWidth, HeaderHeight - 3);
            lblTitle.MouseDown += DragWindow;

            string explanation;
            if (failed)
            {
                explanation = "خواندن سریال‌های مجاز این دفتر ممکن نشد. اتصال به سرور دیتابیس را بررسی کنید و «تلاش دوباره» را بزنید.\n\n" + state.Message;
            }
            else if (state.Status == BookGuardStatus.Tampered)
            {
                explanation = state.Message + "\nبرای ادامه، «شمارهٔ درخواست» زیر را به شرکت نمونه‌افزار اعلام کنید. بعد از احراز هویت، «کد تأیید دفتر» به شما داده می‌شود.";
            }
            else
            {
                explanation = "اطلاعات این دفتر برای قفل / سریال این سیستم تأیید نشده است، پس باز نمی‌شود.\n"
                              + "اگر قفل دیگری را قبلاً تأیید کرده‌اید، با همان وارد شوید و در «درباره ما و لایسنس ← افزودن سریال» این سریال را اضافه کنید. در غیر این صورت «شمارهٔ درخواست» زیر را به شرکت نمونه‌افزار اعلام کنید؛ بعد از احراز هویت «کد تأیید دفتر» می‌گیرید و سریال این قفل به سریال‌های مجاز دفتر افزوده می‌شود.";
            }

            var lblExplain = MakeLabel(explanation, bodyFont, Ink, ContentAlignment.TopLeft);
            // Measured with a fixed width and zero height so the label is as tall as its wrapped
            // text, and the form height then follows from it.
            var explainHeight = lblExplain.GetPreferredSize(new Size(innerWidth, 0)).Height;
            lblExplain.SetBounds(Pad, 62, innerWidth, explainHeight);

            // contentBottom is the running y position; each later block is placed at it and moves
            // it down.
            var contentBottom = lblExplain.Bottom + 12;
            Controls.AddRange(new Control[] { lblTitle, lblExplain });

            if (!failed)
            {
                // Adds the read-only request number with its copy button and moves contentBottom
                // below them.
                AddReadOnly("شمارهٔ درخواست (این عدد را به شرکت نمونه‌افزار بگویید)", clsBookGuard.RequestNumber(state), ref contentBottom, innerWidth);

                var lblCode = MakeLabel("کد تأییدی که از شرکت نمونه‌افزار دریافت کرده‌اید را وارد کنید", bodyFont, Ink, ContentAlignment.MiddleLeft);
                lblCode.SetBounds(Pad, contentBottom, innerWidth, Pad);
                Controls.Add(lblCode);

                txtCode = new TextBox
                {
                    BorderStyle = BorderStyle.FixedSingle,
                    Multiline = true,
                    Font = new Font("Consolas", 10F, FontStyle.Bold),
                    RightToLeft = RightToLeft.No,
                    MaxLength = 200,
                };
                // A 66-pixel multiline box lets a long code wrap; Enter still triggers
                // AcceptButton because the box does not accept returns.
                txtCode.SetBounds(Pad, lblCode.Bottom + 2, innerWidth, 66);
                // Any edit removes the previous error or copy notice.
                txtCode.TextChanged += (s, e) => ClearMessage();
                Controls.Add(txtCode);

                contentBottom = txtCode.Bottom + 10;
            }

            lblMessage = MakeLabel("", bodyFont, Red, ContentAlignment.TopLeft);
            // Shared area for errors in red and the copy notice in green; it is placed in every
            // state, so both layouts end the same way.
            lblMessage.SetBounds(Pad, contentBottom, innerWidth, 44);
            Controls.Add(lblMessage);

            // Example: if lblMessage ends at y 300, the client height is 300 + 8 + 64 = 372 and
            // footerTop is 308.
            var contentHeight = lblMessage.Bottom + 8 + FooterHeight;
            ClientSize = new Size(FormWidth, contentHeight);

            var footerTop = contentHeight - FooterHeight;
            ok = MakeButton(failed ? "تلاش دوباره" : "تأیید کد", true);
            // Right-aligned: 520 - 24 - 130 gives x 366, and quit sits 10 pixels to its left at x
            // 226.
            ok.SetBounds(FormWidth - Pad - 130, footerTop + 14, 130, 36);
            ok.Click += (s, e) => Submit(retryOnly: failed);

            // external DialogResult → closes without handler validation
            var quit = MakeButton(cancelText, false);
            quit.SetBounds(ok.Left - 10 - 130, footerTop + 14, 130, 36);
            quit.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { ok, quit });

            // Enter runs ok's click, and Escape triggers quit's Cancel result.
            AcceptButton = ok;
            CancelButton = quit;
            // In the Error state txtCode is null, so focus goes to the button.
            ActiveControl = failed ? (Control)ok : txtCode;
            ResumeLayout(false);
        }

        /// <summary>
        /// Places a caption label at y, a read-only centred box holding value below it and a copy
        /// button to the box's right, then returns through y the position 10 pixels below the box.
        /// </summary>
        private void AddReadOnly(string caption, string value, ref int y, int width)
        {
            var lbl = MakeLabel(caption, bodyFont, Ink, ContentAlignment.MiddleLeft);
            lbl.SetBounds(Pad, y, width, 24);
            Controls.Add(lbl);

            var txt = new TextBox
            {
                ReadOnly = true,
                BorderStyle = BorderStyle.FixedSingle,
                BackColor = FooterBg,
                Font = codeFont,
                RightToLeft = RightToLeft.No,
                TextAlign = HorizontalAlignment.Center,
                Text = value,
            };
            // The box is 90 pixels narrower than the column, leaving a 10-pixel gap and room for
            // the 80-pixel copy button.
            txt.SetBounds(Pad, lbl.Bottom + 2, width - 90, txt.PreferredHeight);
            // Selecting all on focus lets the user copy by hand when the copy button cannot.
            txt.GotFocus += (s, e) => txt.SelectAll();
            Controls.Add(txt);

            var copy = MakeButton("کپی", false);
            copy.SetBounds(txt.Right + 10, txt.Top - 1, 80, txt.Height + 2);
            // lblMessage is read at click time, so it is already assigned even though this method
            // runs before the constructor creates it.
            copy.Click += (s, e) =>
            {
                try
                {
                    Clipboard.SetText(txt.Text);
                    lblMessage.ForeColor = Green;
                    lblMessage.Text = caption + " کپی شد.";
                }
                catch (Exception)
                {
                    // If the clipboard call throws, focus moves to the box, whose GotFocus handler
                    // selects its text.
                    txt.Focus();
                }
            };
            Controls.Add(copy);

            y = txt.Bottom + 10;
        }

        /// <summary>
        /// Labels are fixed-size with AutoSize off, so SetBounds decides their size; they show
        /// '&amp;' literally since mnemonics are off and render right-to-left text over the painted
        /// background.
        /// </summary>
        private Label MakeLabel(string text, Font font, Color color, ContentAlignment align)
        {
            return new Label
            {
                AutoSize = false,
                UseMnemonic = false,
                Font = font,
                ForeColor = color,
                BackColor = Color.Transparent,
                Text = text,
                RightToLeft = RightToLeft.Yes,
                TextAlign = align,
            };
        }

        /// <summary>
        /// A primary button is filled red with no border; any other button is white with a grey
        /// border.
        /// </summary>
        private Button MakeButton(string text, bool primary)
        {
            return new Button
            {
                Font = buttonFont,
                Text = text,
                FlatStyle = FlatStyle.Flat,
                Cursor = Cursors.Hand,
                FlatAppearance = { BorderSize = primary ? 0 : 1, BorderColor = Border },
                BackColor = primary ? Red : Color.White,
                ForeColor = primary ? Color.White : Ink,
                RightToLeft = RightToLeft.Yes,
            };
        }

        /// <summary>
        /// Resets the colour to red so the next message is shown as an error unless a copy sets
        /// green again.
        /// </summary>
        private void ClearMessage()
        {
            lblMessage.ForeColor = Red;
            lblMessage.Text = "";
        }

        /// <summary>
        /// Called by ok's click. retryOnly is true in the Error state and just closes the modal
        /// dialog with Retry; otherwise a code that is empty after trimming keeps the dialog open
        /// with a prompt.
        /// </summary>
        private void Submit(bool retryOnly)
        {
            if (retryOnly)
            {
                DialogResult = DialogResult.Retry;
                return;
            }

            var code = txtCode.Text.Trim();
            if (code.Length == 0)
            {
                Fail("کد تأیید دفتر را وارد کنید.");
                return;
            }

            // ok is disabled and the wait cursor shown while the check runs; the finally block
            // restores both even if AuthorizeWithCode throws, and the exception then leaves
            // Submit.
            ok.Enabled = false;
            Cursor = Cursors.WaitCursor;
            string failure;
            try
            {
                failure = clsBookGuard.AuthorizeWithCode(connectionString, code);
            }
            finally
            {
                Cursor = Cursors.Default;
                ok.Enabled = true;
            }

            // AuthorizeWithCode returns null on success and a message to show otherwise.
            if (failure != null)
            {
                Fail(failure);
                return;
            }

            // Setting DialogResult on a modal form closes it with OK.
            DialogResult = DialogResult.OK;
        }

        private void Fail(string message)
        {
            lblMessage.ForeColor = Red;
            lblMessage.Text = message;
            // txtCode is null in the Error state.
            if (txtCode != null)
            {
                txtCode.Focus();
            }
            System.Media.SystemSounds.Exclamation.Play();
        }

        #region Window painting and dragging

        /// <summary>
        /// Paints, in order, the navy header, a 3-pixel red accent over its top, the footer band,
        /// the separator above it and a one-pixel border, with later fills drawing over earlier
        /// ones. The border uses Width - 1 and Height - 1 so its right and bottom edges stay inside
        /// the window.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;

            using (var headerBrush = new SolidBrush(Navy))
            {
                g.FillRectangle(headerBrush, 0, 0, Width, HeaderHeight);
            }

            using (var accentBrush = new SolidBrush(Red))
            {
                g.FillRectangle(accentBrush, 0, 0, Width, 3);
            }

            using (var footerBrush = new SolidBrush(FooterBg))
            {
                g.FillRectangle(footerBrush, 0, Height - FooterHeight, Width, FooterHeight);
            }

            using (var linePen = new Pen(Line))
            {
                g.DrawLine(linePen, 0, Height - FooterHeight, Width, Height - FooterHeight);
            }

            using (var borderPen = new Pen(Border))
            {
                g.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only presses on the form itself within the header strip start a drag; child controls
            // receive their own mouse events.
            if (e.Y < HeaderHeight)
            {
                DragWindow(this, e);
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// ReleaseCapture drops the mouse capture taken by the button press, so the caption message
        /// sent next can start the move.
        /// </summary>
        private void DragWindow(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            try { ReleaseCapture(); } catch (TypeLoadException) { return; } // no user32 under Mono: the window is not dragged
            SendMessage(Handle, WM_NCLBUTTONDOWN, (IntPtr)HTCAPTION, IntPtr.Zero);
        }

        [DllImport("user32.dll")]
        private static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Releases the four fonts this dialog created, only on an explicit dispose, before the
        /// base form releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bodyFont.Dispose();
                titleFont.Dispose();
                buttonFont.Dispose();
                codeFont.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
