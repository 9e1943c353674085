namespace BellaVan
{
    using System;
    using System.Collections.Generic;
    using Classes;
    using Classes.Mobile;
    using System.Drawing;
    using Newtonsoft.Json.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Creates a mobile device and shows its pairing QR code - and can re-show it later
    /// (lost phone, newly installed app). Both flows mint a fresh enrollment token, so a
    /// phone that never enrolled, or whose stored credentials are gone, gets one again.
    /// </summary>
    public class frmMobilePair : Form
    {
        private readonly TextBox txtName = new TextBox { MaxLength = 40, RightToLeft = RightToLeft.Yes };
        private readonly KitButton btnMake = new KitButton("ساخت QR", "Enter", '\uE722'.ToString(), true, Color.White);
        private readonly KitButton btnClose = new KitButton("بستن", "Esc", '\uE711'.ToString(), false, CheckFormKit.Danger);
        private readonly KitButton btnSave = new KitButton("ذخیره\u200cی تصویر QR", null, '\uE74E'.ToString(), false, CheckFormKit.Accent);
        private readonly KitButton btnCopy = new KitButton("کپی تصویر", null, '\uE8C8'.ToString(), false, CheckFormKit.Accent);
        private readonly PictureBox picture = new PictureBox
        {
            SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.White, Visible = false
        };
        private readonly Label lblHint = new Label();
        /// <summary>
        /// Non-null once this form has a device; Make then does nothing, so a second Enter or click
        /// never adds another.
        /// </summary>
        private MobileDevice created;
        private SettingsCard card;
        private int fullHeight;
        private int compactHeight;

        public frmMobilePair()
        {
            Text = "جفت\u200cسازی گوشی جدید";
            RightToLeft = RightToLeft.Yes;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            // Never taller than the working area, or the lower controls slide out of the window
            // on a short screen.
            Rectangle work = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(500, Math.Min(700, work.Height - 60));
            BackColor = CheckFormKit.PageBack;
            Font = CheckFormKit.Regular(9f);
            KeyPreview = true;

            // The form starts compact, with only the name field and buttons; the QR image,
            // save/copy buttons and hint are placed below but hidden, and the form grows
            // downward to its full height once the code is generated.
            var cardField = CheckFormKit.FieldCard("مشخصات گوشی", CheckFormKit.Accent);
            cardField.Dock = DockStyle.None;
            // The card starts at 76 and keeps a 14 px bottom margin, hence the 68+8+14
            // subtraction: a 700 px window gives a 610 px card.
            cardField.SetBounds(14, 76, ClientSize.Width - 28, ClientSize.Height - 68 - 8 - 14);
            cardField.Margin = Padding.Empty;
            cardField.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            card = cardField;
            // Taken before the form shrinks; ShowQr grows back to this height.
            fullHeight = ClientSize.Height;
            int y = 44;
            CheckFormKit.PlaceField(cardField, "نام گوشی (مثلاً: گوشی علی)", txtName,
                16, 440, y, AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            y += 66;
            btnMake.SetBounds(256, y, 200, 42);
            btnMake.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnMake.Click += (s, e) => Make();
            btnClose.SetBounds(118, y, 130, 42);
            btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClose.Click += (s, e) => Close();
            y += 54;
            // y is 44+66+54 = 164, so the compact window is 76+164+14 = 254 px high and the card
            // 164 px.
            compactHeight = 76 + y + 14;
            ClientSize = new Size(ClientSize.Width, compactHeight);
            cardField.Height = ClientSize.Height - 68 - 8 - 14;

            // These sit below the compact height, so they stay clipped as well as hidden until the
            // window grows.
            picture.SetBounds(96, y, 280, 280);
            picture.Anchor = AnchorStyles.Top;
            btnSave.SetBounds(256, y + 288, 200, 42);
            btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSave.Click += (s, e) => SaveImage();
            btnCopy.SetBounds(118, y + 288, 130, 42);
            btnCopy.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCopy.Click += (s, e) => CopyImage();
            btnSave.Visible = btnCopy.Visible = false;
            // The hint sits below the save and copy row: 164+288+38+12 = 502.
            lblHint.SetBounds(16, y + 288 + 38 + 12, 440, 90);
            lblHint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblHint.BackColor = Color.Transparent;
            lblHint.ForeColor = CheckFormKit.Muted;
            lblHint.RightToLeft = RightToLeft.Yes;
            lblHint.TextAlign = ContentAlignment.TopLeft;
            cardField.Controls.AddRange(new Control[] { btnMake, btnClose, picture, btnSave, btnCopy, lblHint });
            lblHint.Visible = false;

            Controls.Add(cardField);
            Controls.Add(CheckFormKit.Banner("جفت\u200cسازی گوشی",
                "نام گوشی را بدهید و QR را در اپ آی حساب اسکن یا از روی تصویر بارگذاری کنید",
                '\uE8EA'.ToString(), CheckFormKit.Accent));
            AcceptButton = btnMake;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape closes the dialog even while focus is in the name box, and is reported as
            // handled.
            if (keyData == Keys.Escape) { Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void Make()
        {
            if (created != null) { return; }
            string name = txtName.Text.Trim();
            if (name.Length == 0) { AppMessageBox.Show("نام گوشی را بنویسید."); txtName.Focus(); return; }
            string book = clsMobileDevices.CurrentBook();
            if (book.Length == 0) { AppMessageBox.Show("دفتر مالی باز نیست."); return; }

            // The row is added before enrolment because the server needs the device; it is removed
            // again if no token comes back.
            MobileDevice device = clsMobileDevices.Add(name, book);
            // The phone pairs over the internet, so its code has to carry a freshly minted,
            // single-use enrollment token.
            string token;
            if (!TryEnroll(device, out token))
            {
                clsMobileDevices.Remove(device.Id); // nothing could be delivered - do not orphan the row
                return;
            }
            // Set only after enrolment succeeds, so a failed attempt leaves the form usable for
            // another try.
            created = device;
            clsMobileHost.Start(); // the QR carries the server URL
            clsMobileHost.DevicesChanged();
            clsAuditLog.Write("ثبت", "اپ موبایل", created.Id, "گوشی «" + created.Name + "» جفت\u200cسازی شد");
            ShowQr(created, token);
        }

        /// <summary>
        /// Mints the phone's enrollment token on the server. False - nothing usable reached
        /// the phone, so the caller backs out - when the server cannot be reached or refuses:
        /// the full message stays visible, so the owner can pair again once it is.
        /// </summary>
        private bool TryEnroll(MobileDevice device, out string token)
        {
            token = null;
            // Without permit enforcement the token stays null and the QR is built without one.
            if (!clsMobileAuth.PermitEnforced) { return true; }
            try
            {
                Cursor = Cursors.WaitCursor;
                var response = clsMobileAuth.EnrollOnServer(device);
                token = (string)response["token"];
                // A missing or empty token counts as failure, and Make then removes the row.
                return !string.IsNullOrEmpty(token);
            }
            catch (Exception ex)
            {
                AppMessageBox.Show(clsMobileAuth.EnrollProblem(ex), "جفت\u200cسازی گوشی",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Re-show an existing device's pairing QR: a lost phone, or a fresh app
        /// install that forgot this device. Mints a new one-use enrollment token; the form
        /// closes if that fails.
        /// </summary>
        internal frmMobilePair(MobileDevice existing) : this()
        {
            Text = "QR دوباره\u200cی گوشی";
            // Setting created makes Make a no-op, so this form never adds a new device.
            created = existing;
            txtName.Text = existing.Name;
            // Runs once the form is on screen, so the warning appears over it and Close can
            // dismiss the visible dialog.
            Shown += (s, e) =>
            {
                string token;
                if (TryEnroll(existing, out token))
                {
                    ShowQr(existing, token);
                }
                else
                {
                    Close();
                }
            };
        }

        private void ShowQr(MobileDevice device, string token)
        {
            string text = clsMobileDevices.PairingText(device, clsSoftLock.ServerUrl,
                clsMobileDevices.CurrentBookTitle(), token);
            // Eight pixels per module: a 25-module code with its quiet zone gives (25+8)*8 = 264
            // px, zoomed into the 280 px box.
            picture.Image = QrBitmap(clsQrCode.Encode(text), 8);
            ClientSize = new Size(ClientSize.Width, fullHeight);
            card.Height = ClientSize.Height - 68 - 8 - 14; // the card re-fills, same as its built look
            // Re-centres after growing; skipped before the handle exists.
            if (IsHandleCreated) { CenterToParent(); }
            picture.Visible = true;
            btnSave.Visible = btnCopy.Visible = true;
            lblHint.Text = "در اپ آی حساب «جفت\u200cسازی» را بزنید و این QR را اسکن کنید؛ "
                + "اگر تصویر QR را برای صاحب گوشی می\u200cفرستید، در اپ «بارگذاری تصویر QR» را بزنند. "
                + "QR یک راز دارد؛ فقط برای صاحب همین گوشی بفرستید. برگه\u200cی مجوز داخل QR ۷۲ ساعت اعتبار دارد."
                + (clsMobileHost.Credentials() == null
                    ? " توجه: این کامپیوتر فعال\u200cسازی نرم\u200cافزاری (سریال و کلید) ندارد؛ پس فقط "
                    + "در همان شبکه\u200cی داخلی (وای\u200cفای یکسان) وصل می\u200cشود و از راه اینترنت جفت\u200cسازی نمی\u200cشود."
                    : "");
            lblHint.Visible = true;
            // Locks the name and make button so the shown QR cannot be replaced by a second
            // device.
            txtName.Enabled = btnMake.Enabled = false;
        }

        private void SaveImage()
        {
            if (picture.Image == null) { return; }
            using (var dlg = new SaveFileDialog())
            {
                dlg.Filter = "تصویر PNG|*.png";
                // The device name goes into the file name, or "phone" when there is no device.
                dlg.FileName = "iHesab-QR-" + (created != null ? created.Name : "phone") + ".png";
                if (dlg.ShowDialog(this) != DialogResult.OK) { return; }
                try
                {
                    picture.Image.Save(dlg.FileName, System.Drawing.Imaging.ImageFormat.Png);
                    clsAuditLog.Write("باز کردن فرم", "اپ موبایل", created != null ? created.Id : null,
                        "تصویر QR گوشی ذخیره شد");
                }
                catch (Exception ex) { AppMessageBox.Show("ذخیره نشد: " + ex.Message); }
            }
        }

        private void CopyImage()
        {
            if (picture.Image == null) { return; }
            // The clipboard can be held by another process, so a failure is reported rather than
            // thrown.
            try { Clipboard.SetImage(picture.Image); }
            catch (Exception ex) { AppMessageBox.Show("کپی نشد: " + ex.Message); }
        }

        /// <summary>Draws the module grid with quiet zone, crisp at any size.</summary>
        internal static Bitmap QrBitmap(bool[,] modules, int scale)
        {
            // The grid is taken as square; its first dimension sets both width and height.
            int count = modules.GetLength(0);
            // Four white modules on every side form the quiet zone scanners need.
            int quiet = 4;
            int side = (count + quiet * 2) * scale;
            var bitmap = new Bitmap(side, side);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                for (int r = 0; r < count; r++)
                {
                    for (int c = 0; c < count; c++)
                    {
                        // The grid is indexed [column, row].
                        if (modules[c, r])
                        {
                            g.FillRectangle(Brushes.Black,
                                (c + quiet) * scale, (r + quiet) * scale, scale, scale);
                        }
                    }
                }
            }
            return bitmap;
        }
    }
}
