/*
 * Shows a borderless, right-to-left modal dialog that lists unsaved drafts as clickable cards,
 * newest first, each with a checkbox that starts checked. The constructor sizes the window from
 * the draft count, then lays out the header labels, a scrolling card list, a note strip and three
 * footer buttons. Restore closes with OK and Restored holding the checked drafts. Discard confirms
 * first, puts the checked drafts in Discarded and may also move the unchecked ones into Restored.
 * Later closes with Cancel. The caller reads Restored and Discarded after the dialog closes, and
 * every font made through NewFont is disposed with the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    // این فرم وقتی باز می‌شود که برنامه دفعه قبل درست بسته نشده و یک یا چند سند
    // ذخیره‌نشده مانده است. هر سند در یک کارت نشان داده می‌شود و کاربر انتخاب می‌کند
    // کدام‌ها بازیابی و کدام‌ها حذف شوند؛ بقیه دفعه بعد دوباره نمایش داده می‌شوند.
    internal sealed class frmDraftRecovery : Form
    {
        #region مشخصات ظاهری

        /// <summary>
        /// HeaderHeight is also the top of the card list and the band where a mouse press drags the
        /// window. FooterHeight is the painted footer band that the buttons sit inside.
        /// </summary>
        private const int HeaderHeight = 70;
        private const int FooterHeight = 62;
        private const int Pad = 22;
        private const int FormWidth = 600;

        /// <summary>
        /// Navy fills the header and Amber the top stripe and the saving warning; Blue marks
        /// checked cards and the Restore button, Line unchecked card borders.
        /// </summary>
        private static readonly Color Navy = Color.FromArgb(30, 41, 59);
        private static readonly Color Ink = Color.FromArgb(15, 23, 42);
        private static readonly Color Muted = Color.FromArgb(100, 116, 139);
        private static readonly Color HeaderMuted = Color.FromArgb(203, 213, 225);
        private static readonly Color Line = Color.FromArgb(226, 232, 240);
        private static readonly Color Border = Color.FromArgb(148, 163, 184);
        private static readonly Color FooterBg = Color.FromArgb(248, 250, 252);
        private static readonly Color Blue = Color.FromArgb(37, 99, 235);
        private static readonly Color BlueHot = Color.FromArgb(29, 78, 216);
        private static readonly Color BlueSoft = Color.FromArgb(239, 246, 255);
        private static readonly Color Red = Color.FromArgb(220, 38, 38);
        private static readonly Color RedSoft = Color.FromArgb(254, 226, 226);
        private static readonly Color Amber = Color.FromArgb(180, 83, 9);
        private static readonly Color AmberSoft = Color.FromArgb(254, 243, 199);

        #endregion

        /// <summary>
        /// Holds every font created through NewFont so Dispose can release them after the controls
        /// that use them.
        /// </summary>
        private readonly List<Font> fonts = new List<Font>();
        /// <summary>
        /// Pairs each card's checkbox with its draft, in card order (newest first); Checked and the
        /// discard handler read selections only from here.
        /// </summary>
        private readonly List<KeyValuePair<CheckBox, DraftData>> rows = new List<KeyValuePair<CheckBox, DraftData>>();

        // اسناد انتخاب‌شده برای بازیابی و اسناد انتخاب‌شده برای حذف
        public List<DraftData> Restored = new List<DraftData>();

        /// <summary>
        /// Filled only by a confirmed Discard click; it stays empty after Restore or Later.
        /// </summary>
        public List<DraftData> Discarded = new List<DraftData>();

        /// <summary>
        /// drafts must not be null: its Count sets the form height and picks the singular or plural
        /// header text.
        /// </summary>
        public frmDraftRecovery(List<DraftData> drafts)
        {
            // فونت فرم‌ها از AppMessageBoxForm؛ فونت Yekan کمی بزرگ‌تر نمایش داده می‌شود
            string family = AppMessageBoxForm.PickFont();
            // Yekan fonts get a factor of 1.2, so for example the 12-point title becomes 14.4
            // points.
            float scale = family.IndexOf("Yekan", StringComparison.OrdinalIgnoreCase) >= 0 ? 1.2f : 1f;

            Font titleFont = NewFont(family, 12f * scale, FontStyle.Bold);
            Font mutedFont = NewFont(family, 9f * scale, FontStyle.Regular);
            Font itemTitleFont = NewFont(family, 10.5f * scale, FontStyle.Bold);
            Font itemFont = NewFont(family, 9.5f * scale, FontStyle.Regular);
            Font buttonFont = NewFont(family, 9.5f * scale, FontStyle.Bold);

            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            KeyPreview = true;
            StartPosition = FormStartPosition.CenterParent;
            BackColor = Color.White;
            DoubleBuffered = true;
            Font = itemFont;
            RightToLeft = RightToLeft.Yes;
            Text = "بازیابی اطلاعات ذخیره‌نشده";

            // The height cap comes from the screen under the mouse pointer, not from the parent
            // window.
            Rectangle workArea = Screen.FromPoint(Cursor.Position).WorkingArea;
            // بدنه با تعداد ردیف‌ها بلندتر می‌شود تا لازم نشود با اسکرول پنهان
            // شوند؛ سقفش به فضای موجود، و فوتر همیشه دیده می‌شود (بدنه اسکرول دارد).
            int neededHeight = HeaderHeight + 100 + drafts.Count * 92 + 32;
            // Worked example: 3 drafts need 70+100+276+32=478; on a 900-pixel work area the cap is
            // min(640,765)=640, so the height is 478. Ten drafts need 1122 and get 640, and zero
            // drafts need 202 and are raised to the 300 minimum.
            int formHeight = Math.Max(300, Math.Min(Math.Min(640, (int)(workArea.Height * 0.85)), neededHeight));
            ClientSize = new Size(FormWidth, formHeight);

            HeaderLabel("بازیابی اطلاعات ذخیره‌نشده", titleFont, Color.White, top: 8, height: 32);
            HeaderLabel(
                drafts.Count == 1
                    ? "برنامه دفعه قبل درست بسته نشد (قطع برق، ریستارت یا خطا) و این سند هنوز ذخیره نشده بود."
                    : "برنامه دفعه قبل درست بسته نشد (قطع برق، ریستارت یا خطا) و این اسناد هنوز ذخیره نشده بودند.",
                mutedFont, HeaderMuted, top: 40, height: 24);

            FlowLayoutPanel list = new FlowLayoutPanel();
            list.FlowDirection = FlowDirection.TopDown;
            list.WrapContents = false;
            list.AutoScroll = true;
            list.RightToLeft = RightToLeft.Yes;
            list.BackColor = Color.White;
            list.Padding = new Padding(14, 12, 14, 6);
            // The list ends 46 pixels above the footer to leave room for the note. The 1-pixel
            // inset keeps the painted outer border visible.
            list.SetBounds(1, HeaderHeight, FormWidth - 2,
                ClientSize.Height - HeaderHeight - FooterHeight - 46);
            Controls.Add(list);

            // The scroll bar width is always subtracted, so cards keep the same width whether or
            // not the list later scrolls.
            int itemWidth = list.ClientSize.Width - list.Padding.Horizontal - SystemInformation.VerticalScrollBarWidth - 2;
            // Cards, and so the rows list, are added newest first by UpdatedUtc.
            foreach (DraftData draft in drafts.OrderByDescending(x => x.UpdatedUtc))
            {
                list.Controls.Add(Item(draft, itemWidth, itemTitleFont, itemFont));
            }

            Label note = new Label
            {
                AutoSize = false,
                UseMnemonic = false,
                Font = mutedFont,
                ForeColor = Muted,
                BackColor = Color.White,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                Text = "شماره سند هنگام بازیابی از نو گرفته می‌شود (ممکن است در شبکه همان شماره ثبت شده باشد). " +
                    "اسنادی که اکنون بازیابی یا حذف نکنید، دفعه بعد دوباره نمایش داده می‌شوند."
            };
            // The note fills the 44-pixel strip between the bottom of the list and the top of the
            // footer.
            note.SetBounds(Pad, ClientSize.Height - FooterHeight - 46, FormWidth - Pad * 2, 44);
            Controls.Add(note);

            Button buttonRestore = NewButton("بازیابی و ادامه کار", buttonFont, Blue, Color.White, BlueHot);
            Button buttonDiscard = NewButton("حذف انتخاب‌شده‌ها", buttonFont, Color.White, Red, RedSoft);
            buttonDiscard.FlatAppearance.BorderSize = 1;
            buttonDiscard.FlatAppearance.BorderColor = Red;
            Button buttonLater = NewButton("بعداً", buttonFont, Color.White, Ink, Line);
            buttonLater.FlatAppearance.BorderSize = 1;
            buttonLater.FlatAppearance.BorderColor = Border;

            // A 36-pixel button 13 pixels below the footer top leaves 13 pixels under it
            // (62-13-36).
            int buttonTop = ClientSize.Height - FooterHeight + 13;
            // Placement runs leftward from the right margin, so Restore ends up rightmost, then
            // Discard, then Later. Each button is at least 100 wide (text width plus 34), with
            // 10-pixel gaps.
            int x = FormWidth - Pad;
            foreach (Button button in new[] { buttonRestore, buttonDiscard, buttonLater })
            {
                int width = Math.Max(100, TextRenderer.MeasureText(button.Text, button.Font).Width + 34);
                x -= width;
                button.SetBounds(x, buttonTop, width, 36);
                x -= 10;
                Controls.Add(button);
            }

            buttonRestore.Click += (s, e) =>
            {
                // Restored is assigned even when empty; the early return then keeps the dialog
                // open.
                Restored = Checked();
                if (Restored.Count == 0)
                {
                    AppMessageBox.Show("هیچ سندی انتخاب نشده است.", "بازیابی اطلاعات",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                DialogResult = DialogResult.OK;
            };
            buttonDiscard.Click += (s, e) =>
            {
                List<DraftData> chosen = Checked();
                if (chosen.Count == 0)
                {
                    AppMessageBox.Show("هیچ سندی انتخاب نشده است.", "حذف اطلاعات",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // No is the default button, so pressing Enter in the confirmation does not delete
                // anything.
                if (AppMessageBox.Show(
                    chosen.Count == 1
                        ? "اطلاعات این سند برای همیشه پاک شود؟"
                        : clsDigits.Convert(string.Format("اطلاعات {0} سند انتخاب‌شده برای همیشه پاک شود؟", chosen.Count)),
                    "حذف اطلاعات", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    return;
                }
                Discarded = chosen;

                // The drafts not chosen, including any the user unchecked, are found by
                // List.Contains against the chosen list.
                List<DraftData> others = rows
                    .Where(r => !chosen.Contains(r.Value))
                    .Select(r => r.Value)
                    .ToList();
                // Answering No leaves the remaining drafts in neither list, so they appear again
                // next time. The dialog still closes with OK, because the discard was confirmed.
                if (others.Count > 0 && AppMessageBox.Show(
                    clsDigits.Convert(string.Format("{0} سند دیگر باقی مانده است. آن‌ها را هم اکنون بازیابی می‌کنید؟", others.Count)),
                    "بازیابی اطلاعات", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    Restored = others;
                }

                DialogResult = DialogResult.OK;
            };
            // Later only sets DialogResult; with CancelButton below, Escape does the same.
            buttonLater.DialogResult = DialogResult.Cancel;

            // Enter triggers Restore. The focus also starts on Restore, not on a card checkbox.
            AcceptButton = buttonRestore;
            CancelButton = buttonLater;
            ActiveControl = buttonRestore;
            ResumeLayout(false);
        }

        /// <summary>
        /// Returns the checked drafts in card order, read fresh from the checkboxes on each call.
        /// </summary>
        private List<DraftData> Checked()
        {
            return rows.Where(r => r.Key.Checked).Select(r => r.Value).ToList();
        }

        // یک سند = یک کارت؛ کلیک روی هر جای کارت علامت گزینه را برمی‌گرداند
        // تا لازم نباشد روی مربع ریز کنترل دقیق کلیک شود
        private Control Item(DraftData d, int width, Font titleFont, Font font)
        {
            Panel card = new Panel();
            card.BackColor = BlueSoft;
            card.Margin = new Padding(0, 0, 0, 10);
            card.RightToLeft = RightToLeft.Yes;

            CheckBox chk = new CheckBox();
            chk.Checked = true;
            chk.AutoSize = false;
            chk.BackColor = Color.Transparent;
            // The checkbox sits about 30 pixels in from the card's right edge. Text labels start
            // at x=12 and get width-50, so they stop short of it.
            chk.SetBounds(width - 30, 12, 20, 20);
            card.Controls.Add(chk);
            rows.Add(new KeyValuePair<CheckBox, DraftData>(chk, d));

            int textWidth = width - 50;
            int y = 8;

            Label title = TextLabel(clsDigits.Convert(string.IsNullOrEmpty(d.Title) ? "سند" : d.Title), titleFont, Ink, textWidth);
            title.Location = new Point(12, y);
            card.Controls.Add(title);
            // Each following row is placed under the previous label's Bottom, because the labels
            // grow in height as their text wraps.
            y = title.Bottom + 2;

            List<string> meta = new List<string>();
            if (!string.IsNullOrEmpty(d.Summary)) meta.Add(d.Summary);
            meta.Add("آخرین تغییر: " + When(d.UpdatedUtc.ToLocalTime()));
            // Optional summary and last-change lines are joined with newlines into one wrapped
            // label, passed through clsDigits.Convert.
            Label info = TextLabel(clsDigits.Convert(string.Join("\n", meta)), font, Muted, textWidth);
            info.Location = new Point(12, y);
            card.Controls.Add(info);
            y = info.Bottom + 4;

            // Saving drafts get an extra amber warning block under the metadata.
            if (d.Saving)
            {
                Label warn = TextLabel(
                    "هنگام قطع، این سند در حال ذخیره بود و ممکن است ذخیره شده باشد. " +
                    "بعد از بازیابی، قبل از ذخیره دوباره فهرست اسناد را بررسی کنید.",
                    font, Amber, textWidth);
                warn.BackColor = AmberSoft;
                warn.Padding = new Padding(4, 2, 4, 2);
                warn.Location = new Point(12, y);
                card.Controls.Add(warn);
                y = warn.Bottom + 4;
            }

            // Cards are at least 52 pixels tall, plus 6 pixels below the last label.
            card.Size = new Size(width, Math.Max(52, y + 6));

            // The toggle is wired to the card and every child except the checkbox, so a click on
            // the checkbox itself is not flipped twice. Only controls added before this loop are
            // covered.
            EventHandler toggle = (s, e) => chk.Checked = !chk.Checked;
            card.Click += toggle;
            foreach (Control child in card.Controls)
            {
                if (child != chk) child.Click += toggle;
            }
            // The border colour is read from the checkbox on each paint. The CheckedChanged
            // handler below invalidates the card so colour and background stay in step.
            card.Paint += (s, e) =>
            {
                using (Pen pen = new Pen(chk.Checked ? Blue : Line))
                {
                    e.Graphics.DrawRectangle(pen, 0, 0, card.Width - 1, card.Height - 1);
                }
            };
            chk.CheckedChanged += (s, e) =>
            {
                card.BackColor = chk.Checked ? BlueSoft : Color.White;
                card.Invalidate();
            };
            return card;
        }

        /// <summary>
        /// If the Persian date conversion throws, it falls back to an invariant yyyy/MM/dd date;
        /// the time is always invariant 24-hour HH:mm, e.g. 14:05.
        /// </summary>
        private static string When(DateTime local)
        {
            string date;
            try
            {
                date = clsPublic.ConvertEnglishDateToPersianDate(local);
            }
            catch (Exception)
            {
                date = local.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
            }
            return date + " ساعت " + local.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture);
        }

        private Label HeaderLabel(string text, Font font, Color color, int top, int height)
        {
            Label label = new Label
            {
                AutoSize = false,
                UseMnemonic = false,
                Font = font,
                ForeColor = color,
                BackColor = Color.Transparent,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                Text = text
            };
            // These labels cover most of the header, so they forward MouseDown themselves;
            // otherwise presses on them would not reach the form's drag handling.
            label.SetBounds(Pad, top, FormWidth - Pad * 2, height);
            // درگ فرم از بالای برگه (جایی که هدر سرمه‌ای رسم می‌شود) چون فرم بدون حاشیه است
            label.MouseDown += DragWindow;
            Controls.Add(label);
            return label;
        }

        /// <summary>
        /// Equal minimum and maximum widths fix the width, so AutoSize only grows the height as the
        /// text wraps.
        /// </summary>
        private static Label TextLabel(string text, Font font, Color color, int width)
        {
            Label label = new Label
            {
                AutoSize = true,
                UseMnemonic = false,
                Font = font,
                ForeColor = color,
                BackColor = Color.Transparent,
                RightToLeft = RightToLeft.Yes,
                MaximumSize = new Size(width, 0),
                MinimumSize = new Size(width, 0),
                Text = text
            };
            return label;
        }

        /// <summary>
        /// Flat button with no border, using the hot colour for both hover and press; callers add
        /// borders afterwards where needed.
        /// </summary>
        private Button NewButton(string text, Font font, Color back, Color fore, Color hot)
        {
            return new Button
            {
                Text = text,
                Font = font,
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = { BorderSize = 0, MouseOverBackColor = hot, MouseDownBackColor = hot },
                BackColor = back,
                ForeColor = fore,
                Cursor = Cursors.Hand,
                UseVisualStyleBackColor = false
            };
        }

        /// <summary>
        /// Every font is registered in fonts for disposal in Dispose.
        /// </summary>
        private Font NewFont(string family, float size, FontStyle style)
        {
            Font font = new Font(family, size, style);
            fonts.Add(font);
            return font;
        }

        /// <summary>
        /// Adds the drop-shadow class style, giving the borderless window some separation from what
        /// lies behind it.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                const int CS_DROPSHADOW = 0x20000;
                CreateParams p = base.CreateParams;
                p.ClassStyle |= CS_DROPSHADOW;
                return p;
            }
        }

        /// <summary>
        /// Paints, in order, the navy header, a 3-pixel amber stripe over its top edge, the footer
        /// band with its top line, and a 1-pixel outer border.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush brush = new SolidBrush(Navy))
            {
                g.FillRectangle(brush, 0, 0, Width, HeaderHeight);
            }
            using (SolidBrush brush = new SolidBrush(Amber))
            {
                g.FillRectangle(brush, 0, 0, Width, 3);
            }
            using (SolidBrush brush = new SolidBrush(FooterBg))
            {
                g.FillRectangle(brush, 0, Height - FooterHeight, Width, FooterHeight);
            }
            using (Pen pen = new Pen(Line))
            {
                g.DrawLine(pen, 0, Height - FooterHeight, Width, Height - FooterHeight);
            }
            using (Pen pen = new Pen(Border))
            {
                g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only presses inside the header band start a drag; the rest of the form ignores them.
            if (e.Y < HeaderHeight)
            {
                DragWindow(this, e);
            }
        }

        // درگ قاب بدون حاشیه با پیام استاندارد ویندوز
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool ReleaseCapture();

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Sending a non-client left press with the caption hit-test code makes Windows start its
        /// normal window-move loop.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HTCAPTION = 0x2;

        private void DragWindow(object sender, MouseEventArgs e)
        {
            // Only the left button drags. Mouse capture is released first so the press can be
            // handed to Windows as a caption press.
            if (e.Button == MouseButtons.Left)
            {
                try { ReleaseCapture(); } catch (TypeLoadException) { return; } // no user32 under Mono: the window is not dragged
                SendMessage(Handle, WM_NCLBUTTONDOWN, (IntPtr)HTCAPTION, IntPtr.Zero);
            }
        }

        /// <summary>
        /// The fonts are disposed after base.Dispose has released the controls using them. Clearing
        /// the list keeps a second Dispose from disposing them again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                foreach (Font font in fonts) font.Dispose();
                fonts.Clear();
            }
        }
    }
}
