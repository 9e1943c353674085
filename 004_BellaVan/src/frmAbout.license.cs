/*
 * Builds a fixed-size, right-to-left About and License dialog and manages the list of serials
 * allowed to open the current book. The constructor lays out every control top to bottom with a
 * running y offset and sizes the terms box last so it fills whatever height remains. The license
 * card rows come from LicenseRows. The serial list, its status note and the two buttons are
 * rebuilt by RefreshSerials, which runs once at the end of construction and again after each add
 * or remove. Adding and removing go through clsBookGuard, which returns null on success or an
 * error message to show.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>فرم «درباره ما و لایسنس».</summary>
    public class frmAboutLicense : Form
    {
        public frmAboutLicense()
        {
            // Layout is suspended while all controls are created and positioned, then resumed once
            // without a forced layout pass, because every control already has explicit bounds.
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.White;
            ClientSize = new Size(520, 800);
            Font = new Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)178);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // KeyPreview lets the form's KeyDown handler see Escape even when a child control such
            // as the list or the terms box has focus.
            KeyPreview = true;
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterParent;
            Text = "درباره ما و لایسنس";

            // Running vertical offset. Each block places itself at y and then advances it by its
            // height plus a gap, so inserting a block shifts everything below it and shrinks the
            // terms box.
            int y = 14;

            var logo = new PictureBox
            {
                Image = Properties.Resources.IHesabLogo,
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.White,
                TabStop = false,
            };
            logo.SetBounds(110, y, 300, 64);
            y += 68;

            var version = MakeLabel("نسخهٔ برنامه: " + Application.ProductVersion, 9F,
                FontStyle.Regular, Muted, ContentAlignment.MiddleCenter);
            // The version string is set left to right so the version number is not reordered by
            // the form's right-to-left setting.
            version.RightToLeft = RightToLeft.No;
            version.SetBounds(30, y, 460, 22);
            y += 30;

            // Each row is key, value and an optional third element; the value is drawn red only
            // when that third element is exactly "warn".
            string[][] rows = LicenseRows();
            const int rowH = 30;

            var card = new Panel
            {
                BackColor = Card,
                BorderStyle = BorderStyle.FixedSingle,
            };
            // Card height is rows × 30 + 14, which leaves 7 px above the first row (see the 7 + i
            // × rowH offsets) and 7 px below the last. With 5 rows that is 164 px.
            card.SetBounds(30, y, 460, rows.Length * rowH + 14);
            for (int i = 0; i < rows.Length; i++)
            {
                var key = MakeLabel(rows[i][0], 9F, FontStyle.Regular, Muted,
                    ContentAlignment.MiddleRight);
                key.SetBounds(328, 7 + i * rowH, 120, rowH);
                Color valueColor = rows[i].Length > 2 && rows[i][2] == "warn"
                    ? Color.FromArgb(220, 38, 38) : Ink;
                var value = MakeLabel(rows[i][1], 10F, FontStyle.Bold, valueColor,
                    ContentAlignment.MiddleRight);
                value.SetBounds(12, 7 + i * rowH, 308, rowH);
                card.Controls.Add(key);
                card.Controls.Add(value);
            }
            // The card's height depends on the row count, so the next block starts from its actual
            // bottom rather than from a fixed offset.
            y = card.Bottom + 10;

            var listLabel = MakeLabel("سریال‌های مجاز این دفتر", 11F, FontStyle.Bold, Ink,
                ContentAlignment.MiddleRight);
            listLabel.SetBounds(30, y, 460, 26);
            y += 28;
            serialList = new ListView
            {
                View = View.Details,
                FullRowSelect = true,
                HideSelection = false,
                MultiSelect = false,
                BorderStyle = BorderStyle.FixedSingle,
                RightToLeft = RightToLeft.Yes,
                RightToLeftLayout = true,
                Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)178),
                BackColor = Color.White,
            };
            serialList.Columns.Add("سریال", 100);
            serialList.Columns.Add("نوع", 112);
            serialList.Columns.Add("توضیح", 126);
            serialList.Columns.Add("تاریخ", 98);
            serialList.SetBounds(30, y, 460, 104);
            y += 108;

            serialNote = MakeLabel("", 8.5F, FontStyle.Regular, Muted,
                ContentAlignment.MiddleRight);
            serialNote.SetBounds(30, y, 460, 20);
            y += 22;

            // These buttons start enabled. RefreshSerials enables them only for the main user when
            // the guard status is Ok.
            btnAddSerial = new Button { Text = "افزودن سریال", FlatStyle = FlatStyle.System };
            btnAddSerial.SetBounds(360, y, 130, 30);
            btnAddSerial.Click += (s, e) => AddSerialDialog();

            btnRemoveSerial = new Button { Text = "حذف سریال انتخاب‌شده", FlatStyle = FlatStyle.System };
            btnRemoveSerial.SetBounds(180, y, 170, 30);
            btnRemoveSerial.Click += (s, e) => RemoveSelectedSerial();
            y += 40;

            var site = new LinkLabel
            {
                AutoSize = false,
                Text = "وب‌سایت شرکت: vendor-site.example",
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.Transparent,
                UseMnemonic = false,
                Cursor = Cursors.Hand,
            };
            // Any exception from launching the browser is caught and dropped, so clicking the link
            // never shows an error.
            site.LinkClicked += (s, e) =>
            {
                try { System.Diagnostics.Process.Start("https://vendor-site.example"); }
                catch (Exception) { }
            };
            site.SetBounds(30, y, 460, 24);
            y += 34;

            var terms = MakeLabel("شرایط استفاده از نرم‌افزار", 11F, FontStyle.Bold, Ink,
                ContentAlignment.MiddleRight);
            terms.SetBounds(30, y, 460, 26);
            y += 30;

            var termsBox = new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                BorderStyle = BorderStyle.FixedSingle,
                BackColor = Color.FromArgb(249, 250, 251),
                ForeColor = LabelInk,
                Font = new Font("Tahoma", 9.5F, FontStyle.Regular, GraphicsUnit.Point, (byte)178),
                RightToLeft = RightToLeft.Yes,
                Text =
                    "(۱) در صورت مفقود شدن قفل سخت‌افزاری، شرکت هیچ‌گونه تعهدی ندارد و برای ادامهٔ استفاده، نرم‌افزار باید مجدداً خریداری شود.\r\n\r\n"
                    + "(۲) خدمات و پشتیبانی (گارانتی) تلفنی و اینترنتی نرم‌افزار تا یک سال از تاریخ فعال‌سازی رایگان است. برای ادامهٔ دریافت خدمات و پشتیبانی پس از یک سال، هزینهٔ گارانتی دریافت می‌شود.\r\n\r\n"
                    + "۱-۲) گارانتی شامل رفع مشکل به‌صورت تلفنی و اینترنتی است.\r\n\r\n"
                    + "۲-۲) به‌روزرسانی نرم‌افزار از طریق وب‌سایت رسمی شرکت یا از طریق نرم‌افزارهای اتصال از راه دور اینترنتی مانند AnyDesk و DorsanDesk انجام می‌شود.\r\n\r\n"
                    + "۳-۲) در صورت پایان مدت گارانتی و عدم تمدید به‌موقع آن، شرکت هیچ‌گونه تعهدی در ارائهٔ خدمات و پشتیبانی ندارد.\r\n\r\n"
                    + "(۳) هرگونه تغییر در شکل ظاهری قفل سخت‌افزاری، قفل را از شمول گارانتی خارج می‌کند. در این صورت شرکت قفل را در ازای دریافت هزینه تعویض خواهد کرد.\r\n\r\n"
                    + "(۴) تهیهٔ نسخهٔ پشتیبان (بک‌آپ) از اطلاعات بر عهدهٔ مشتری است. شرکت اطلاعات مشتری را نگهداری نمی‌کند؛ بنابراین در صورت عدم تهیهٔ نسخهٔ پشتیبان یا از بین رفتن و آسیب دیدن اطلاعات بر اثر ویروس و عوامل مشابه، شرکت هیچ‌گونه تعهدی در قبال مشتری ندارد.\r\n\r\n"
                    + "(۵) هرگونه سوءاستفادهٔ احتمالی از نرم‌افزار، از جمله استفادهٔ غیرقانونی، کپی غیرمجاز و عدم رعایت قانون کپی‌رایت، پیگرد قانونی دارد.",
            };
            // The terms box takes the remaining client height minus a 16 px margin. With 5 card
            // rows, y reaches 548 here, so the height is 800 − 548 − 16 = 236. With 4 rows it is
            // 266.
            int termsH = ClientSize.Height - y - 16;
            termsBox.SetBounds(30, y, 460, termsH);
            // Places the caret at the start with nothing selected, so the read-only text opens at
            // its top.
            termsBox.Select(0, 0);

            Controls.AddRange(new Control[] { logo, version, card, listLabel, serialList,
                serialNote, btnAddSerial, btnRemoveSerial, site, terms, termsBox });
            ResumeLayout(false);

            KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape)
                    Close();
            };

            // This must follow the creation of serialList, serialNote and both buttons, because
            // RefreshSerials writes to all four.
            RefreshSerials();
        }

        /// <summary>
        /// Created in the constructor and rewritten by RefreshSerials.
        /// </summary>
        private ListView serialList;
        private Label serialNote;
        private Button btnAddSerial;
        private Button btnRemoveSerial;

        /// <summary>خواندن دوبارهٔ فهرست سریال‌ها و فعال/غیرفعال شدن اختیار مدیر.</summary>
        private void RefreshSerials()
        {
            // The list is rebuilt from scratch on each call, so repeated refreshes never duplicate
            // rows.
            serialList.Items.Clear();
            var guard = clsBookGuard.InspectCurrent();
            foreach (var serial in guard.Serials)
            {
                var item = new ListViewItem(serial.Serial);
                item.SubItems.Add(serial.KindText);
                item.SubItems.Add(serial.Note);
                // Dates with a year of 1900 or earlier are treated as unset and shown blank
                // instead of being converted.
                item.SubItems.Add(serial.AddedAt.Year > 1900 ? clsPublic.ConvertEnglishDateToPersianDate(serial.AddedAt) : "");
                // The row keeps its BookSerial in Tag. RemoveSelectedSerial reads the Id back from
                // there.
                item.Tag = serial;
                // سریالی که الان روی این دستگاه با آن کار می‌شود جدا معلوم باشد.
                if (string.Equals(clsLicenseKey.NormalizeSerial(serial.Serial), clsBookGuard.CurrentSerial, StringComparison.Ordinal))
                    item.Font = new Font(serialList.Font, FontStyle.Bold);
                serialList.Items.Add(item);
            }

            bool admin = false;
            // If the user check throws, admin stays false and both buttons end up disabled.
            try { admin = clsAccess.IsMainUser(clsPublic.shortUserID); }
            catch (Exception) { /* دکمه‌ها غیرفعال می‌مانند */ }
            // Editing is allowed only in the Ok state. Error, Tampered and Unprotected all keep
            // the buttons disabled, even for the main user.
            bool editable = guard.Status == BookGuardStatus.Ok;
            btnAddSerial.Enabled = btnRemoveSerial.Enabled = admin && editable;

            // The checks run in this order, so a storage problem takes priority over the non-admin
            // hint. Only in the Ok state with an admin user does the note explain the bold row.
            if (guard.Status == BookGuardStatus.Error)
                serialNote.Text = "خواندن فهرست ممکن نشد.";
            else if (guard.Status == BookGuardStatus.Tampered)
                serialNote.Text = guard.Message;
            else if (guard.Status == BookGuardStatus.Unprotected)
                serialNote.Text = "این دفتر هنوز محافظت نشده است؛ با اولین ورود سریال همان سیستم ثبت می‌شود.";
            else if (!admin)
                serialNote.Text = "فقط مدیر سیستم (کاربر اصلی) می‌تواند سریال اضافه یا حذف کند.";
            else
                serialNote.Text = "سریالِ پررنگ، سریالی است که الان با آن کار می‌کنید.";
        }

        /// <summary>دیالوگ افزودن سریال.</summary>
        private void AddSerialDialog()
        {
            // A throwaway modal form built in code and disposed by the using block once ShowDialog
            // returns.
            using (var dlg = new Form())
            {
                dlg.Text = "افزودن سریال";
                dlg.Font = new Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, (byte)178);
                dlg.RightToLeft = RightToLeft.Yes;
                dlg.RightToLeftLayout = true;
                dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
                dlg.MaximizeBox = dlg.MinimizeBox = false;
                dlg.ShowInTaskbar = false;
                dlg.StartPosition = FormStartPosition.CenterParent;
                dlg.ClientSize = new Size(400, 250);

                var kindLabel = MakeLabel("نوع سریال", 9.5F, FontStyle.Regular, LabelInk, ContentAlignment.MiddleRight);
                kindLabel.SetBounds(20, 14, 360, 22);
                var kind = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                kind.Items.AddRange(new object[] { "قفل سخت‌افزاری", "سریال نرم‌افزاری" });
                // The kind preselects whatever kind the current session uses: Software maps to
                // index 1, and anything else maps to hardware at index 0.
                kind.SelectedIndex = clsBookGuard.CurrentKind == BookSerialKind.Software ? 1 : 0;
                kind.SetBounds(20, 38, 360, 28);

                var serialLabel = MakeLabel("شمارهٔ سریال (روی قفل یا شمارهٔ اشتراک)", 9.5F, FontStyle.Regular, LabelInk, ContentAlignment.MiddleRight);
                serialLabel.SetBounds(20, 74, 360, 22);
                // Serials are typed left to right and capped at 32 characters. The note is capped
                // at 120.
                var serial = new TextBox { RightToLeft = RightToLeft.No, MaxLength = 32 };
                serial.SetBounds(20, 98, 360, 28);

                var noteLabel = MakeLabel("توضیح (اختیاری، مثلاً «حسابداری»)", 9.5F, FontStyle.Regular, LabelInk, ContentAlignment.MiddleRight);
                noteLabel.SetBounds(20, 134, 360, 22);
                var note = new TextBox { MaxLength = 120 };
                note.SetBounds(20, 158, 360, 28);

                var btnAdd = new Button { Text = "ثبت", FlatStyle = FlatStyle.System };
                btnAdd.SetBounds(270, 202, 110, 32);
                var btnCancel = new Button { Text = "انصراف", FlatStyle = FlatStyle.System, DialogResult = DialogResult.Cancel };
                btnCancel.SetBounds(150, 202, 110, 32);
                // Enter triggers btnAdd and Escape triggers btnCancel. Cancel closes the dialog
                // through its own DialogResult.
                dlg.AcceptButton = btnAdd;
                dlg.CancelButton = btnCancel;

                btnAdd.Click += (s, e) =>
                {
                    // AddSerial returns null on success or a message describing why the serial was
                    // rejected.
                    string error = clsBookGuard.AddSerial(
                        kind.SelectedIndex == 1 ? BookSerialKind.Software : BookSerialKind.Hardware,
                        serial.Text, note.Text);
                    if (error != null)
                    {
                        AppMessageBox.Show(dlg, error, "افزودن سریال",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        serial.Focus();
                        // Returning without setting DialogResult keeps the dialog open with focus
                        // back on the serial, so the user can correct it.
                        return;
                    }
                    // Setting DialogResult closes the modal dialog, and ShowDialog below then
                    // returns OK.
                    dlg.DialogResult = DialogResult.OK;
                };

                dlg.Controls.AddRange(new Control[] { kindLabel, kind, serialLabel, serial,
                    noteLabel, note, btnAdd, btnCancel });
                dlg.ActiveControl = serial;
                // The list is refreshed only after a successful add. Cancelling leaves it
                // untouched.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    RefreshSerials();
            }
        }

        /// <summary>حذف سریال برگزیده از فهرست با تأیید صریح کاربر.</summary>
        private void RemoveSelectedSerial()
        {
            // MultiSelect is off, so at most one row can be selected and index 0 is that row.
            if (serialList.SelectedItems.Count == 0)
            {
                AppMessageBox.Show(this, "اول یک ردیف از فهرست را انتخاب کنید.",
                    "حذف سریال", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            var serial = (BookSerial)serialList.SelectedItems[0].Tag;
            // Button2 makes No the default, so pressing Enter on the confirmation does not remove
            // the serial.
            if (AppMessageBox.Show(this,
                    "سریال «" + serial.Serial + "» از سریال‌های مجاز این دفتر برداشته شود؟\n" +
                    "با آن قفل / سریال دیگر نمی‌شود این دفتر را باز کرد.",
                    "حذف سریال", MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            // Removal is by the stored Id rather than the displayed serial text.
            string error = clsBookGuard.RemoveSerial(serial.Id);
            if (error != null)
                AppMessageBox.Show(this, error, "حذف سریال",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // The list is refreshed whether or not removal failed, so it always reflects what
            // clsBookGuard now holds.
            RefreshSerials();
        }

        // ردیف‌های مشخصات: [کلید، مقدار، حالت رنگ(«warn» = قرمز)].
        private static string[][] LicenseRows()
        {
            // Produces 4 rows, or 5 when a customer name is present: optional name, serial,
            // license type, guarantee end, support.
            var rows = new System.Collections.Generic.List<string[]>();
            string buyer = clsPrinterProperty.PrinterName;
            if (!string.IsNullOrWhiteSpace(buyer))
                rows.Add(new[] { "نام مشتری", buyer });
            string serial = clsPrinterProperty.PrinterIndexMain;
            // A blank serial is shown as a dash, so this row is always present.
            rows.Add(new[] { "شمارهٔ سریال", string.IsNullOrWhiteSpace(serial) ? "—" : serial });

            bool softLock = clsSoftLock.Active;
            rows.Add(new[]
            {
                "نوع لایسنس",
                softLock ? "قفل نرم‌افزاری (" + clsSoftLock.Users + " کاربره)" : "قفل سخت‌افزاری",
            });

            DateTime end = DateTime.MinValue;
            // For a soft lock, end is assigned SupportEnd and counts as known only when it is
            // later than MinValue. Otherwise Resolve both reports whether a date is known and
            // fills end through its out parameter.
            bool known = softLock
                ? (end = clsSoftLock.SupportEnd) > DateTime.MinValue
                : clsLockGuarantee.Resolve(out _, out end);
            if (known)
            {
                // Whole days between today and the end date, both taken at midnight. An end 10
                // days ahead gives "10 days left". An end 3 days past gives −3, which is shown as
                // 3 days past and marked "warn" so it is drawn in red.
                int days = (int)(end.Date - DateTime.Today).TotalDays;
                string tail = days < 0
                    ? Math.Abs(days) + " روز از پایان گذشته"
                    : days + " روز مانده";
                rows.Add(new[] { "پایان گارانتی", clsPublic.ConvertEnglishDateToPersianDate(end) + "  (" + tail + ")", days < 0 ? "warn" : "" });
            }
            else
            {
                rows.Add(new[] { "پایان گارانتی", "—" });
            }

            rows.Add(new[] { "پشتیبانی", "۰۲۱-۰۰۰۰۰۰۰۰  |  ۰۹۰۰۰۰۰۰۰۰۰" });
            return rows.ToArray();
        }

        /// <summary>
        /// AutoSize is off so the SetBounds calls control the size, and UseMnemonic is off so an
        /// ampersand in the text is displayed literally.
        /// </summary>
        private static Label MakeLabel(string text, float size, FontStyle style,
            Color color, ContentAlignment align)
        {
            return new Label
            {
                AutoSize = false,
                Text = text,
                Font = new Font("Tahoma", size, style, GraphicsUnit.Point, (byte)178),
                ForeColor = color,
                TextAlign = align,
                BackColor = Color.Transparent,
                UseMnemonic = false,
            };
        }

        /// <summary>
        /// Shared static palette for the labels, the card background and the terms text.
        /// </summary>
        private static readonly Color Ink = Color.FromArgb(17, 24, 39);
        private static readonly Color Muted = Color.FromArgb(107, 114, 128);
        private static readonly Color LabelInk = Color.FromArgb(55, 65, 81);
        private static readonly Color Card = Color.FromArgb(248, 250, 252);
        private static readonly Color Line = Color.FromArgb(226, 232, 240);
    }
}
