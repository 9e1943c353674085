/*
 * Loads, validates, saves and tests the personal email account and the emailed-backup schedule on
 * the settings form, and builds the PcPos card-reader card at runtime. Email values go from
 * clsMyEmail and clsEmailBackup into controls, then come back through MyEmailFromForm and
 * MyEmailScheduleFromForm, which add messages to a shared error list used by validation, saving,
 * the test and backup-now. The myEmailLoading flag mutes provider-change side effects during
 * loading, and myEmailEditable gates editing and saving. The PcPos card keeps one link per bank in
 * pcPosLinks; PcPosStoreCurrent writes the shown bank's fields back before PcPosShowBank displays
 * the next bank, tracked by pcPosBankShown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using BellaVan.Classes;
using BellaVan.Classes.PcPos;

namespace BellaVan
{
    public partial class frmSettings : frmJaltelin
    {
        /// <summary>
        /// Setting the provider combo below raises the provider-change handler; with myEmailLoading
        /// raised, that handler only updates the hint and leaves the stored hosts and ports alone.
        /// </summary>
        private void LoadMyEmailSettings()
        {
            // The flag is cleared in finally, so an exception while loading cannot leave provider
            // changes muted.
            myEmailLoading = true;
            try
            {
                MyEmailSettings account = clsMyEmail.Load();
                cmbMyEmailProvider.SelectedItem = account.Provider;
                txtMyEmailAddress.Text = account.Address;
                // In read-only mode the stored password is never put into the box, so it stays
                // blank.
                txtMyEmailPassword.Text = myEmailEditable ? account.Password : "";
                // An empty stored host falls back to the provider default, so a saved SmtpHost of
                // "" shows the provider's SmtpHost instead.
                txtMyEmailSmtpHost.Text = account.SmtpHost.Length > 0 ? account.SmtpHost : account.Provider.SmtpHost;
                txtMyEmailSmtpPort.Text = account.SmtpPort.ToString();
                chkMyEmailTls.Checked = account.SmtpSsl;
                txtMyEmailImapHost.Text = account.ImapHost.Length > 0 ? account.ImapHost : account.Provider.ImapHost;
                txtMyEmailImapPort.Text = account.ImapPort.ToString();
                txtMyEmailRecipients.Text = account.ExtraRecipients;
                lblMyEmailHint.Text = account.Provider.Hint;

                EmailBackupSchedule schedule = clsEmailBackup.LoadSchedule();
                chkEmailBackupEnabled.Checked = schedule.Enabled;
                // Days holds seven flags, matched by index to the seven checkboxes in
                // chkEmailBackupDays.
                for (int i = 0; i < 7; i++)
                    chkEmailBackupDays[i].Checked = schedule.Days[i];
                txtEmailBackupTimes.Text = clsDigits.Convert(schedule.TimesText());
                chkEmailBackupCatchUp.Checked = schedule.CatchUp;
                // The stored OnExit value is clamped to 0..2 before use as an index; for example,
                // 5 becomes 2 and -1 becomes 0.
                cmbEmailBackupOnExit.SelectedIndex = Math.Max(0, Math.Min(2, schedule.OnExit));
                MyEmailShowBackupStatus(schedule);
            }
            finally { myEmailLoading = false; }
            // Runs after the loading flag is cleared, so the enabled state of the day, time and
            // catch-up fields follows the loaded enabled checkbox.
            MyEmailEnableBackupFields();
            // Read-only mode disables every non-label control inside both cards, and every other
            // control placed directly on the tab page except the two cards themselves, so labels
            // inside the cards stay enabled.
            if (!myEmailEditable)
            {
                foreach (Control control in cardMyEmail.Controls.Cast<Control>().Concat(cardEmailBackup.Controls.Cast<Control>()))
                {
                    if (!(control is Label))
                        control.Enabled = false;
                }
                foreach (Control control in tabEmailSetting.Controls)
                {
                    if (!ReferenceEquals(control, cardMyEmail) && !ReferenceEquals(control, cardEmailBackup))
                        control.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Builds the status label one line at a time: the last success, the last status if it
        /// starts with either prefix, the next slot if scheduling is on, and a note when this
        /// machine cannot back up. Lines are joined with newlines.
        /// </summary>
        private void MyEmailShowBackupStatus(EmailBackupSchedule schedule)
        {
            List<string> lines = new List<string>();
            // The last success is kept in UTC and converted to local time before ShamsiText
            // formats it.
            DateTime? last = clsEmailBackup.LastSuccessUtc;
            lines.Add("آخرین پشتیبان فرستاده‌شده: " + (last == null ? "هنوز فرستاده نشده" : clsEmailBackup.ShamsiText(last.Value.ToLocalTime())));
            string status = clsEmailBackup.LastStatus;
            // Only statuses that begin with one of these two prefixes add a line; any other status
            // shows nothing.
            if (status.StartsWith("خطا") || status.StartsWith("لغو"))
                lines.Add("آخرین تلاش: " + status);
            if (schedule.Enabled)
            {
                // A null NextSlot adds no line. DayIndex maps the slot's DayOfWeek to the index
                // used by DayNames.
                DateTime? next = schedule.NextSlot(DateTime.Now);
                if (next != null)
                    lines.Add("نوبت بعدی: " + clsEmailBackup.ShamsiText(next.Value) + "  (" + EmailBackupSchedule.DayNames[EmailBackupSchedule.DayIndex(next.Value.DayOfWeek)] + ")");
            }
            if (!clsEmailBackup.CanBackupHere)
                lines.Add("این کامپیوتر سرور نیست؛ پشتیبان روی کامپیوتر سرور گرفته و فرستاده می‌شود.");
            lblEmailBackupStatus.Text = string.Join("\n", lines);
        }

        /// <summary>
        /// The hint always follows the selected provider. The server fields are overwritten only
        /// outside loading and only for a non-custom provider, and TLS is then always switched on.
        /// </summary>
        private void MyEmailProviderChanged()
        {
            MyEmailProvider provider = cmbMyEmailProvider.SelectedItem as MyEmailProvider;
            if (provider == null)
                return;
            lblMyEmailHint.Text = provider.Hint;
            if (myEmailLoading || provider.Key == "custom")
                return;
            // A known provider fills the server settings; "custom" keeps what is typed.
            txtMyEmailSmtpHost.Text = provider.SmtpHost;
            txtMyEmailSmtpPort.Text = provider.SmtpPort.ToString();
            chkMyEmailTls.Checked = true;
            txtMyEmailImapHost.Text = provider.ImapHost;
            txtMyEmailImapPort.Text = provider.ImapPort.ToString();
        }

        /// <summary>
        /// Days, times and catch-up are enabled only when the backup toggle is on and the form is
        /// editable. The on-exit combo is not touched here.
        /// </summary>
        private void MyEmailEnableBackupFields()
        {
            bool enabled = chkEmailBackupEnabled.Checked && myEmailEditable;
            foreach (CheckBox day in chkEmailBackupDays)
                day.Enabled = enabled;
            txtEmailBackupTimes.Enabled = enabled;
            chkEmailBackupCatchUp.Enabled = enabled;
        }

        /// <summary>
        /// Reads the account from the controls without throwing and adds any problems to errors.
        /// The account is returned even when it is invalid, so each caller decides whether to stop.
        /// </summary>
        private MyEmailSettings MyEmailFromForm(List<string> errors)
        {
            MyEmailSettings account = new MyEmailSettings();
            // With nothing selected, the custom provider is used, so ProviderKey is never read
            // from a null provider here.
            MyEmailProvider provider = cmbMyEmailProvider.SelectedItem as MyEmailProvider ?? clsMyEmail.FindProvider("custom");
            account.ProviderKey = provider.Key;
            account.Address = txtMyEmailAddress.Text.Trim();
            // The password is not trimmed, so leading or trailing spaces are kept.
            account.Password = txtMyEmailPassword.Text;
            account.SmtpHost = txtMyEmailSmtpHost.Text.Trim();
            account.SmtpSsl = chkMyEmailTls.Checked;
            account.ImapHost = txtMyEmailImapHost.Text.Trim();
            account.ExtraRecipients = txtMyEmailRecipients.Text.Trim();
            int port;
            // Text that does not parse becomes port 0, which the range check below rejects; for
            // example, "abc" gives 0.
            account.SmtpPort = int.TryParse(clsEmailBackup.LatinDigits(txtMyEmailSmtpPort.Text.Trim()), out port) ? port : 0;
            account.ImapPort = int.TryParse(clsEmailBackup.LatinDigits(txtMyEmailImapPort.Text.Trim()), out port) ? port : 0;

            // When both address and password are empty, no checks run, so an account can be
            // cleared and saved with blank server fields.
            if (account.Address.Length != 0 || account.Password.Length != 0)
            {
                if (!clsMyEmail.IsValidAddress(account.Address))
                    errors.Add("آدرس ایمیل درست نیست.");
                if (account.Password.Length == 0)
                    errors.Add("رمز ایمیل وارد نشده است.");
                // The SMTP port must be 1..65535. Port 465 gets its own message, and because of
                // else-if only one SMTP message is added.
                if (account.SmtpHost.Length == 0 || account.SmtpPort <= 0 || account.SmtpPort > 65535)
                    errors.Add("سرور و پورت ارسال ایمیل (SMTP) درست نیست.");
                else if (account.SmtpPort == 465)
                    errors.Add("پورت ۴۶۵ پشتیبانی نمی‌شود؛ پورت SMTP را ۵۸۷ بگذارید.");
                // IMAP is optional: its port is checked only when a host has been entered.
                if (account.ImapHost.Length > 0 && (account.ImapPort <= 0 || account.ImapPort > 65535))
                    errors.Add("پورت سرور دریافت ایمیل (IMAP) درست نیست.");
                foreach (string recipient in clsMyEmail.SplitAddresses(account.ExtraRecipients))
                {
                    if (!clsMyEmail.IsValidAddress(recipient))
                        errors.Add("گیرنده «" + recipient + "» آدرس ایمیل درستی نیست.");
                }
            }
            return account;
        }

        /// <summary>
        /// Reads the schedule from the controls. The account is used only to check IsConfigured.
        /// </summary>
        private EmailBackupSchedule MyEmailScheduleFromForm(List<string> errors, MyEmailSettings account)
        {
            EmailBackupSchedule schedule = new EmailBackupSchedule();
            schedule.Enabled = chkEmailBackupEnabled.Checked;
            for (int i = 0; i < 7; i++)
                schedule.Days[i] = chkEmailBackupDays[i].Checked;
            schedule.Times = EmailBackupSchedule.ParseTimes(txtEmailBackupTimes.Text);
            schedule.CatchUp = chkEmailBackupCatchUp.Checked;
            schedule.OnExit = Math.Max(0, cmbEmailBackupOnExit.SelectedIndex);

            // ParseTimes returns null for bad text; an empty list replaces it so the Count check
            // below cannot throw, and only this one time error is reported.
            if (schedule.Times == null)
            {
                errors.Add("ساعت‌های پشتیبان ایمیل درست نیست (مثال: ۱۳:۰۰  ۲۰:۳۰).");
                schedule.Times = new List<int>();
            }
            // An enabled schedule needs at least one time and at least one checked day.
            if (schedule.Enabled && (schedule.Times.Count == 0 || !schedule.Days.Any(d => d)))
                errors.Add("برای پشتیبان خودکار به ایمیل، حداقل یک روز و یک ساعت انتخاب کنید.");
            // Both automatic backup and any on-exit choice other than index 0 need a configured
            // account.
            if ((schedule.Enabled || schedule.OnExit != 0) && !account.IsConfigured)
                errors.Add("برای پشتیبان خودکار به ایمیل، اول حساب ایمیل (آدرس و رمز) را کامل کنید.");
            return schedule;
        }

        /// <summary>
        /// Returns a validation message when the form can NOT be saved (""
        /// when everything valid).
        /// </summary>
        private string ValidateMyEmailSettings()
        {
            // Returns "" when the card is absent or read-only, so these settings never block the
            // save.
            if (cardMyEmail == null || !myEmailEditable)
                return "";
            List<string> errors = new List<string>();
            MyEmailSettings account = MyEmailFromForm(errors);
            MyEmailScheduleFromForm(errors, account);
            // Each message is prefixed with a newline; two errors A and B give "\nA\nB", and no
            // errors give "".
            return string.Concat(errors.Select(e => "\n" + e));
        }

        /// <summary>
        /// Rebuilds the same error list as ValidateMyEmailSettings and returns silently when it is
        /// not empty; the messages themselves are shown only through that validation.
        /// </summary>
        private void SaveMyEmailSettings()
        {
            if (cardMyEmail == null || !myEmailEditable)
                return;
            try
            {
                List<string> errors = new List<string>();
                MyEmailSettings account = MyEmailFromForm(errors);
                EmailBackupSchedule schedule = MyEmailScheduleFromForm(errors, account);
                if (errors.Count > 0)
                    return;
                // The account is saved before the schedule. If SaveSchedule throws, the account
                // stays saved and the catch reports the error.
                clsMyEmail.Save(account);
                clsEmailBackup.SaveSchedule(schedule);
                MyEmailShowBackupStatus(schedule);
            }
            catch (Exception ex)
            {
                AppMessageBox.Show("تنظیمات ایمیل ذخیره نشد:\n" + ex.Message, "اخطار...",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Tests the unsaved form values by sending a message to the account's own address, and
        /// then, when CanRead, by opening the mailbox. Nothing is saved here.
        /// </summary>
        private void MyEmailTest()
        {
            List<string> errors = new List<string>();
            MyEmailSettings account = MyEmailFromForm(errors);
            // IsConfigured is checked only when there are no other errors, so an empty form gets
            // just this one message.
            if (errors.Count == 0 && !account.IsConfigured)
                errors.Add("آدرس و رمز ایمیل را وارد کنید.");
            if (errors.Count > 0)
            {
                AppMessageBox.Show(this, string.Join("\n", errors), "آزمایش ایمیل",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            bool readOk = false;
            string readError = null;
            string result = frmEmailProgress.Run(this, "آزمایش ایمیل", (progress, token) =>
            {
                progress("ارسال ایمیل آزمایشی...", -1);
                clsMyEmail.Send(account, new[] { account.Address },
                    "آزمایش ایمیل آی حساب",
                    "این ایمیل برای آزمایش تنظیمات ایمیل نرم‌افزار آی حساب فرستاده شده است.<br>از این پس اطلاعات و پشتیبان‌ها به همین آدرس فرستاده می‌شوند.",
                    null, null, token);
                // A mailbox failure is caught separately, so a working send still counts as
                // success. Cancellation is rethrown instead of being recorded as a read error.
                if (account.CanRead)
                {
                    progress("آزمایش خواندن صندوق ایمیل (IMAP)...", -1);
                    try
                    {
                        clsEmailBackup.TestMailbox(account, token);
                        readOk = true;
                    }
                    catch (OperationCanceledException) { throw; }
                    catch (Exception exception)
                    {
                        readError = clsMyEmail.Describe(exception);
                    }
                }
            });

            // On cancel, no status text or message is shown.
            if (result == "\u0001canceled")
                return;
            if (result != null)
            {
                lblMyEmailStatus.Text = "آزمایش ناموفق بود.";
                AppMessageBox.Show(this, "ایمیل آزمایشی فرستاده نشد:\n\n" + result, "آزمایش ایمیل",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The message has three endings: read worked, read failed with readError, or no read
            // was tried because CanRead was false.
            string message = "ایمیل آزمایشی به " + account.Address + " فرستاده شد.";
            if (readOk)
                message += "\nخواندن صندوق ایمیل (برای بازیابی پشتیبان) هم درست کار می‌کند.";
            else if (readError != null)
                message += "\n\nاما خواندن صندوق ایمیل (IMAP، برای فهرست پشتیبان‌ها هنگام بازیابی) انجام نشد:\n" + readError;
            else
                message += "\n\nسرور دریافت (IMAP) ثبت نشده؛ بدون آن پشتیبان‌ها هنگام بازیابی از ایمیل دیده نمی‌شوند.";
            lblMyEmailStatus.Text = readOk
                ? "ارسال و دریافت ایمیل درست کار می‌کند. برای ثبت، «ذخیره» را بزنید."
                : "ارسال ایمیل درست کار می‌کند.";
            // The icon is Warning only when the mailbox read was tried and failed.
            AppMessageBox.Show(this, message + "\n\nبرای ثبت تنظیمات «ذخیره» را بزنید.", "آزمایش ایمیل",
                MessageBoxButtons.OK, readOk || readError == null ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Runs a backup right away with the unsaved form account, and only where CanBackupHere is
        /// true. Missing or invalid account data stops it before the progress dialog opens.
        /// </summary>
        private void MyEmailBackupNow()
        {
            if (!clsEmailBackup.CanBackupHere)
            {
                AppMessageBox.Show(this, "پشتیبان فقط روی کامپیوتری گرفته می‌شود که SQL Server روی آن نصب است (کامپیوتر سرور).",
                    "پشتیبان ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            List<string> errors = new List<string>();
            MyEmailSettings account = MyEmailFromForm(errors);
            if (errors.Count == 0 && !account.IsConfigured)
                errors.Add("اول حساب ایمیل (آدرس و رمز) را کامل کنید.");
            if (errors.Count > 0)
            {
                AppMessageBox.Show(this, string.Join("\n", errors), "پشتیبان ایمیل",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            string result = frmEmailProgress.Run(this, "ارسال پشتیبان به ایمیل", (progress, token) =>
            {
                clsEmailBackup.BackupAndSend(account, progress, token);
            });
            // Options are reloaded and the status refreshed after success, failure and cancel
            // alike, before the result is checked.
            clsOption.Reload();
            MyEmailShowBackupStatus(clsEmailBackup.LoadSchedule());
            if (result == "\u0001canceled")
                return;
            if (result != null)
                AppMessageBox.Show(this, "پشتیبان به ایمیل فرستاده نشد:\n\n" + result, "پشتیبان ایمیل",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else
                AppMessageBox.Show(this, "پشتیبان به " + account.Address + " فرستاده شد.", "پشتیبان ایمیل",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Adds a 160-wide right-aligned label in the right column at Left = card width - 176; a
        /// 600-wide card gives Left 424. It is anchored top-right so it stays in that column when
        /// the card is resized.
        /// </summary>
        private Label PcPosLabel(string text, int top)
        {
            Label l = new Label
            {
                AutoSize = false,
                BackColor = Color.Transparent,
                RightToLeft = RightToLeft.Yes,
                Text = text,
                TextAlign = ContentAlignment.MiddleRight
            };
            l.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(178)));
            l.SetBounds(cardPcPos.Width - 176, top, 160, 26);
            l.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cardPcPos.Controls.Add(l);
            return l;
        }

        /// <summary>
        /// Places the field left of the label column with an 8-pixel gap: Left = card width - 176 -
        /// width - 8. A 600-wide card and a 260-wide field give Left 156.
        /// </summary>
        private T PcPosField<T>(T c, int top, int width) where T : Control
        {
            c.RightToLeft = RightToLeft.Yes;
            c.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(178)));
            c.SetBounds(cardPcPos.Width - 176 - width - 8, top, width, 26);
            c.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cardPcPos.Controls.Add(c);
            return c;
        }

        /// <summary>
        /// Inserts a 300-high card 12 pixels below the touch-invoice card. Every control starting
        /// strictly below that card's Bottom moves down by 312, which is the 300 height plus the 12
        /// gap.
        /// </summary>
        private void AddPcPosSettingsCard()
        {
            Control touchInvoiceCard = cardTouchInvoice;
            foreach (Control c in tabPage2.Controls)
            {
                if (c.Top > touchInvoiceCard.Bottom)
                    c.Top += 312;
            }
            cardPcPos = new SettingsCard
            {
                Title = "PcPos (اتصال به کارتخوان)",
                Name = "cardPcPos",
                BackColor = Color.White,
                RightToLeft = RightToLeft.Yes
            };
            cardPcPos.Location = new Point(touchInvoiceCard.Left, touchInvoiceCard.Bottom + 12);
            cardPcPos.Size = new Size(touchInvoiceCard.Width, 300);
            cardPcPos.Anchor = touchInvoiceCard.Anchor;

            chkPcPosEnabled = new ToggleSwitch { Name = "chkPcPosEnabled", Text = "اتصال به PcPos فعال باشد (مبلغ کارت هنگام ثبت، خودکار روی دستگاه نمایش داده شود)" };
            chkPcPosEnabled.SetBounds(16, 48, cardPcPos.Width - 32, 28);
            chkPcPosEnabled.UseVisualStyleBackColor = true;
            cardPcPos.Controls.Add(chkPcPosEnabled);

            PcPosLabel("بانک (کارتخوان):", 84);
            cmbPcPosBank = PcPosField(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 84, 260);
            PcPosLabel("شرکت PcPos:", 116);
            cmbPcPosProvider = PcPosField(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 116, 260);
            PcPosLabel("دستگاه شناسایی‌شده:", 148);
            cmbPcPosFound = PcPosField(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 148, 260);
            PcPosLabel("آدرس IP و پورت:", 180);
            // The port box is created first at the standard position and then moved 78 pixels left
            // of the 180-wide host box, which is its 70 width plus an 8 gap.
            txtPcPosPort = PcPosField(new TextBox(), 180, 70);
            txtPcPosHost = PcPosField(new TextBox(), 180, 180);
            txtPcPosPort.Left = txtPcPosHost.Left - 78;

            btnPcPosScan = new Button { Text = "جستجوی خودکار", RightToLeft = RightToLeft.Yes, FlatStyle = FlatStyle.System };
            // Each button sits left of its field with an 8-pixel gap: 120 + 8 for scan and 100 + 8
            // for test.
            btnPcPosScan.SetBounds(cmbPcPosFound.Left - 128, 148, 120, 26);
            btnPcPosTest = new Button { Text = "تست اتصال", RightToLeft = RightToLeft.Yes, FlatStyle = FlatStyle.System };
            btnPcPosTest.SetBounds(txtPcPosPort.Left - 108, 180, 100, 26);
            cardPcPos.Controls.Add(btnPcPosScan);
            cardPcPos.Controls.Add(btnPcPosTest);

            lblPcPosStatus = new Label
            {
                AutoSize = false,
                BackColor = Color.Transparent,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.TopRight,
                ForeColor = Color.FromArgb(107, 114, 128)
            };
            lblPcPosStatus.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(178)));
            lblPcPosStatus.SetBounds(16, 214, cardPcPos.Width - 32, 76);
            lblPcPosStatus.Text = "با «جستجوی خودکار» دستگاه‌های PcPos داخل شبکه و پورت‌های سریال پیدا می‌شوند و شرکت هر دستگاه (مثلاً سامان کیش یا به‌پرداخت) خودکار تشخیص داده می‌شود؛ شرکت و آدرس خودکار پر می‌شود. هر بانک «خودمان» می‌تواند به یک دستگاه وصل شود. این تنظیم فقط روی همین کامپیوتر ذخیره می‌شود.";
            cardPcPos.Controls.Add(lblPcPosStatus);

            tabPage2.Controls.Add(cardPcPos);

            foreach (BellaVan.Classes.PcPos.PcPosProvider provider in BellaVan.Classes.PcPos.PcPosProviders.All)
                cmbPcPosProvider.Items.Add(provider);
            // The current fields are stored under the previous pcPosBankShown before PcPosShowBank
            // updates it. In the other order, the old bank's fields would be saved under the new
            // bank.
            cmbPcPosBank.SelectedIndexChanged += (o, e) => { PcPosStoreCurrent(); PcPosShowBank(); };
            // A provider's default port is filled in only when the port box is empty, not a
            // number, or not positive, so a port already typed is kept.
            cmbPcPosProvider.SelectedIndexChanged += (o, e) =>
            {
                BellaVan.Classes.PcPos.PcPosProvider provider = cmbPcPosProvider.SelectedItem as BellaVan.Classes.PcPos.PcPosProvider;
                if (provider != null)
                {
                    int port;
                    if (!int.TryParse(txtPcPosPort.Text, out port) || port <= 0)
                        txtPcPosPort.Text = provider.DefaultPort.ToString();
                }
            };
            // Choosing a detected device sets its provider when one was detected. A serial device
            // blanks host and port, while a network device fills them in.
            cmbPcPosFound.SelectedIndexChanged += (o, e) =>
            {
                BellaVan.Classes.PcPos.PcPosFound found = cmbPcPosFound.SelectedItem as BellaVan.Classes.PcPos.PcPosFound;
                if (found == null)
                    return;
                if (found.ProviderKey != null)
                    cmbPcPosProvider.SelectedItem = BellaVan.Classes.PcPos.PcPosProviders.Find(found.ProviderKey);
                if (found.ComPort != null)
                {
                    txtPcPosHost.Text = "";
                    txtPcPosPort.Text = "";
                }
                else
                {
                    txtPcPosHost.Text = found.Host;
                    txtPcPosPort.Text = found.Port.ToString();
                }
            };
            // Turning the switch on starts a scan only when a bank is shown, the scan button is
            // enabled, and that bank has no link yet.
            chkPcPosEnabled.CheckedChanged += (o, e) =>
            {
                if (chkPcPosEnabled.Checked && pcPosBankShown >= 0 && btnPcPosScan.Enabled
                    && !pcPosLinks.Any(l => l.BankId == pcPosBankShown))
                    PcPosScan();
            };
            btnPcPosScan.Click += (o, e) => PcPosScan();
            btnPcPosTest.Click += (o, e) => PcPosTest();
            // Settings are read in the form's Load event. Each saved link is copied into a new
            // PcPosLink, so edits change only pcPosLinks. Selecting index 0 raises the bank
            // handler, which shows the first bank. Any exception here is swallowed, and the form
            // still opens.
            this.Load += (o, e) =>
            {
                try
                {
                    BellaVan.Classes.PcPos.PcPosSettings.Load();
                    chkPcPosEnabled.Checked = BellaVan.Classes.PcPos.PcPosSettings.Enabled;
                    pcPosLinks = BellaVan.Classes.PcPos.PcPosSettings.Links
                        .Select(l => new PcPosLink { BankId = l.BankId, ProviderKey = l.ProviderKey, Host = l.Host, Port = l.Port, ComPort = l.ComPort })
                        .ToList();
                    foreach (BellaVan.TouchPos.PosCardReader reader in BellaVan.Classes.clsInvoicePayment.CardReaders())
                        cmbPcPosBank.Items.Add(new PcPosBankItem { BankId = reader.BankId, Name = reader.Name });
                    if (cmbPcPosBank.Items.Count > 0)
                        cmbPcPosBank.SelectedIndex = 0;
                }
                catch (Exception) { }
            };
        }

        /// <summary>
        /// Any link for the shown bank is removed first, so each bank has at most one link. A link
        /// is added back only when a provider is chosen and there is either a host or a serial
        /// device, so clearing the provider removes the bank's link. A port that does not parse is
        /// stored as 0.
        /// </summary>
        private void PcPosStoreCurrent()
        {
            if (pcPosBankShown < 0)
                return;
            pcPosLinks.RemoveAll(l => l.BankId == pcPosBankShown);
            BellaVan.Classes.PcPos.PcPosProvider provider = cmbPcPosProvider.SelectedItem as BellaVan.Classes.PcPos.PcPosProvider;
            int port;
            int.TryParse(txtPcPosPort.Text, out port);
            string host = txtPcPosHost.Text.Trim();
            BellaVan.Classes.PcPos.PcPosFound found = cmbPcPosFound.SelectedItem as BellaVan.Classes.PcPos.PcPosFound;
            if (provider == null || (host.Length == 0 && (found == null || found.ComPort == null)))
                return;
            pcPosLinks.Add(new PcPosLink
            {
                BankId = pcPosBankShown,
                ProviderKey = provider.Key,
                Host = host,
                Port = port,
                ComPort = found != null ? found.ComPort : null
            });
        }

        /// <summary>
        /// Sets pcPosBankShown to the selected bank, or -1 when none is selected. For a serial link
        /// with no host, the matching detected device is reused, or a new entry is added so the
        /// combo can show it.
        /// </summary>
        private void PcPosShowBank()
        {
            PcPosBankItem item = cmbPcPosBank.SelectedItem as PcPosBankItem;
            pcPosBankShown = item != null ? item.BankId : -1;
            PcPosLink link = pcPosLinks.FirstOrDefault(l => l.BankId == pcPosBankShown);
            PcPosFound selected = null;
            if (link != null && string.IsNullOrEmpty(link.Host) && !string.IsNullOrEmpty(link.ComPort))
            {
                selected = cmbPcPosFound.Items.OfType<PcPosFound>()
                    .FirstOrDefault(f => f.ComPort == link.ComPort);
                if (selected == null)
                    cmbPcPosFound.Items.Add(selected = new PcPosFound { ComPort = link.ComPort, ProviderKey = link.ProviderKey });
            }
            cmbPcPosFound.SelectedItem = selected;
            // Setting the device and provider combos can fire their handlers, which write host and
            // port. The assignments below run afterwards and set the link's own values, with port
            // 0 shown as blank.
            cmbPcPosProvider.SelectedItem = link != null ? BellaVan.Classes.PcPos.PcPosProviders.Find(link.ProviderKey) : null;
            txtPcPosHost.Text = link != null ? link.Host : "";
            txtPcPosPort.Text = link != null && link.Port > 0 ? link.Port.ToString() : "";
        }
    }
}
