/*
 * Shows a modal dialog that sends a document, built by a caller-supplied factory, to a customer
 * through one of the messenger channels. Open checks permission, loads settings, prepares the
 * outbox schema and builds the document before the form exists. The constructor lays out the
 * controls and preselects a channel and phone. UpdateMethod runs again on every channel or phone
 * change to explain whether sending will be automatic or a manual handoff, and to relabel the send
 * button. SendClicked renders the files and saves the channel in the registry, then either hands
 * off to the messenger app and locks the form through Finish, or queues the job and sends it
 * behind a progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan
{
    // فاکتور یا صورتحساب را در واتس‌اپ، بله یا تلگرام برای مشتری می‌فرستد؛ اگر ارسال خودکار
    // ممکن نباشد، پیام‌رسان با گفتگوی همان شماره برای ارسال دستی باز می‌شود.
    internal sealed class frmSendMessenger : Form
    {
        /// <summary>
        /// The constructor may add a phone to this document's Phones list; Title, Values and
        /// CustomerId feed the message text, the audit entries and the outbox job.
        /// </summary>
        private readonly MessengerDocument doc;
        private readonly MessengerSettings settings;
        /// <summary>
        /// Holds one toggle-style radio button per entry of clsMessenger.Channels; SelectedChannel
        /// reads whichever one is checked.
        /// </summary>
        private readonly Dictionary<MessengerChannel, RadioButton> channelButtons = new Dictionary<MessengerChannel, RadioButton>();
        private readonly ComboBox cmbPhone;
        private readonly ComboBox cmbLayout;
        private readonly RadioButton optPdf;
        private readonly RadioButton optImage;
        private readonly TextBox txtText;
        private readonly Label lblMethod;
        private readonly Label lblResult;
        private readonly LinkLabel lnkCopyBot;
        private readonly LinkLabel lnkRecheck;
        private readonly Button btnSend;
        private readonly Button btnCancel;
        /// <summary>
        /// Set only by Finish after a manual handoff; from then on UpdateMethod returns at once and
        /// the send button closes the form.
        /// </summary>
        private bool finished;

        /// <summary>
        /// Subkey under HKEY_CURRENT_USER where LastChannel and SaveLastChannel keep the last used
        /// channel as a decimal string of its byte value.
        /// </summary>
        private const string RegistryPath = @"Software\IHesab\Messenger";

        private frmSendMessenger(MessengerDocument doc, MessengerSettings settings,
                                 MessengerChannel? preferredChannel, string preferredPhone)
        {
            // A preferred phone that is not yet in the list goes in at index 0; one already
            // present keeps its position and is selected later through IndexOf.
            if (preferredPhone != null && !doc.Phones.Contains(preferredPhone))
                doc.Phones.Insert(0, preferredPhone);

            this.doc = doc;
            this.settings = settings;
            UiKit.Form(this, "ارسال در واتس‌اپ، بله یا تلگرام", new Size(640, 600));
            Padding = new Padding(16);

            var grid = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 2,
                RowCount = 8,
                RightToLeft = RightToLeft.Yes,
                BackColor = Color.Transparent,
            };
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 36));
            grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 48));
            grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 36));
            grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 84));
            // When the document has no layouts this row has zero height and the layout combo is
            // never added to the grid.
            grid.RowStyles.Add(new RowStyle(SizeType.Absolute, doc.HasLayouts ? 36 : 0));
            grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            grid.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            grid.RowStyles.Add(new RowStyle(SizeType.Absolute, 4));

            var title = UiKit.Label(doc.Title, true, false);
            title.Dock = DockStyle.Fill; title.AutoSize = false; title.AutoEllipsis = true;
            title.TextAlign = ContentAlignment.MiddleRight;
            grid.Controls.Add(title, 0, 0); grid.SetColumnSpan(title, 2);

            var channelRow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                WrapContents = false,
                Padding = new Padding(0, 4, 0, 0),
            };
            foreach (MessengerChannel eachChannel in clsMessenger.Channels)
            {
                // The handler and colours below use this per-button copy, so each button recolours
                // with its own channel's accent.
                var channelLocal = eachChannel;
                var button = new RadioButton
                {
                    Text = clsMessenger.Title(channelLocal),
                    Appearance = Appearance.Button,
                    FlatStyle = FlatStyle.Flat,
                    TextAlign = ContentAlignment.MiddleCenter,
                    Size = new Size(120, 34),
                    Font = new Font("Tahoma", 10F, FontStyle.Bold),
                    Cursor = Cursors.Hand,
                    Margin = new Padding(0, 0, 8, 0),
                    BackColor = Color.White,
                    ForeColor = clsMessenger.Accent(channelLocal),
                };
                button.FlatAppearance.BorderColor = clsMessenger.Accent(channelLocal);
                button.FlatAppearance.CheckedBackColor = clsMessenger.Accent(channelLocal);
                // Checking a button inverts its colours; only the newly checked button calls
                // UpdateMethod, so the button being unchecked by the same click does not trigger a
                // second refresh.
                button.CheckedChanged += delegate
                {
                    button.ForeColor = button.Checked ? Color.White : clsMessenger.Accent(channelLocal);
                    if (button.Checked) UpdateMethod();
                };
                channelButtons[channelLocal] = button;
                channelRow.Controls.Add(button);
            }
            grid.Controls.Add(Caption("پیام‌رسان:"), 0, 1); grid.Controls.Add(channelRow, 1, 1);

            cmbPhone = new ComboBox
            {
                Width = 220,
                RightToLeft = RightToLeft.No,
                DropDownStyle = ComboBoxStyle.DropDown,
                Font = new Font("Tahoma", 10F),
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
            };
            // The combo shows display-formatted numbers, while the Phone property converts
            // whatever text is in the combo, typed or picked, back to international form.
            foreach (string phone in doc.Phones)
                cmbPhone.Items.Add(clsMessenger.DisplayPhone(phone));
            if (cmbPhone.Items.Count > 0)
                cmbPhone.SelectedIndex = preferredPhone != null ? Math.Max(0, doc.Phones.IndexOf(preferredPhone)) : 0;
            // Attached after the initial selection, so it fires for later picks and for every
            // keystroke, and the method description updates while the number is typed.
            cmbPhone.TextChanged += delegate { UpdateMethod(); };
            grid.Controls.Add(Caption("شماره موبایل:"), 0, 2); grid.Controls.Add(cmbPhone, 1, 2);

            var methodBox = new Panel { Dock = DockStyle.Fill, BackColor = Color.Transparent };
            lblMethod = UiKit.Label("", false, true);
            lblMethod.AutoSize = false;
            lblMethod.Dock = DockStyle.Fill;
            lblMethod.TextAlign = ContentAlignment.TopRight;
            lblMethod.Padding = new Padding(0, 6, 0, 0);
            var methodLinks = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 22,
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                WrapContents = false,
            };
            lnkCopyBot = new LinkLabel
            {
                AutoSize = true,
                Text = "کپی لینک ربات برای مشتری",
                LinkColor = UiKit.Accent,
                Margin = new Padding(0, 0, 16, 0),
            };
            lnkRecheck = new LinkLabel
            {
                AutoSize = true,
                Text = "مشتری شماره‌اش را فرستاد؛ بررسی دوباره",
                LinkColor = UiKit.Accent,
            };
            methodLinks.Controls.Add(lnkCopyBot);
            methodLinks.Controls.Add(lnkRecheck);
            methodBox.Controls.Add(lblMethod);
            methodBox.Controls.Add(methodLinks);
            grid.Controls.Add(Caption("روش ارسال:"), 0, 3); grid.Controls.Add(methodBox, 1, 3);

            cmbLayout = new ComboBox
            {
                Width = 320,
                DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes,
                Anchor = AnchorStyles.Top | AnchorStyles.Right,
            };
            if (doc.HasLayouts)
            {
                // Layouts are read from the database only when the document supports them;
                // otherwise cmbLayout stays empty and SendClicked passes a null layout.
                LoadLayouts();
                grid.Controls.Add(Caption("طرح فاکتور:"), 0, 4); grid.Controls.Add(cmbLayout, 1, 4);
            }

            var formatPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                WrapContents = false,
            };
            optPdf = new RadioButton { Text = "PDF", AutoSize = true, Margin = new Padding(0, 6, 24, 0) };
            optImage = new RadioButton { Text = "تصویر (پیش‌نمایش در گفتگو)", AutoSize = true, Margin = new Padding(0, 6, 0, 0) };
            formatPanel.Controls.Add(optPdf);
            formatPanel.Controls.Add(optImage);
            (settings.SendAsImage ? optImage : optPdf).Checked = true;
            grid.Controls.Add(Caption("قالب فایل:"), 0, 5); grid.Controls.Add(formatPanel, 1, 5);

            txtText = new TextBox
            {
                Dock = DockStyle.Fill,
                Multiline = true,
                ScrollBars = ScrollBars.Vertical,
                AcceptsReturn = true,
                Font = new Font("Tahoma", 9.5F),
            };
            // The expanded template is normalised in two steps, CRLF to LF and then every LF to
            // CRLF, so mixed line endings all display as line breaks in the multiline box;
            // SendClicked converts them back to LF.
            txtText.Text = clsMessenger.Expand(doc.TextTemplate(settings), doc.Values)
                .Replace("\r\n", "\n").Replace("\n", "\r\n");
            grid.Controls.Add(Caption("متن پیام:"), 0, 6); grid.Controls.Add(txtText, 1, 6);

            lblResult = UiKit.Label("", false, true);
            lblResult.Dock = DockStyle.Bottom;
            lblResult.AutoSize = false;
            lblResult.Height = 44;
            lblResult.TextAlign = ContentAlignment.MiddleRight;

            btnSend = UiKit.Button("ارسال");
            btnCancel = UiKit.Button("انصراف", primary: false);
            btnCancel.DialogResult = DialogResult.Cancel;
            var buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 44,
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                Padding = new Padding(0, 6, 0, 0),
            };
            buttons.Controls.Add(btnSend);
            buttons.Controls.Add(btnCancel);

            // The grid fills whatever space remains after the two bottom-docked panels, the result
            // label and the button row.
            Controls.Add(grid);
            Controls.Add(lblResult);   // قبل از پنل پایین؛ نوار Dock از پایین بچینیم
            Controls.Add(buttons);
            CancelButton = btnCancel;

            // The same button sends before Finish and closes the dialog after it.
            btnSend.Click += delegate
            {
                if (finished) Close();
                else SendClicked();
            };
            lnkCopyBot.LinkClicked += delegate { CopyBotLink(); };
            lnkRecheck.LinkClicked += delegate { Recheck(); };

            // A channel given by the caller wins; otherwise the registry's last channel is used,
            // or WhatsApp. The lookup assumes the channel is one of clsMessenger.Channels.
            var channel = preferredChannel ?? LastChannel();
            channelButtons[channel].Checked = true;
            UpdateMethod();
            // Clears the highlighted text the DropDown combo shows after selection and puts focus
            // on the send button once the form is visible.
            Shown += delegate { cmbPhone.SelectionLength = 0; btnSend.Focus(); };
        }

        /// <summary>
        /// Creates a left-column caption that fills its cell, aligns top-right and has a top
        /// padding so it lines up with the first line of the control beside it.
        /// </summary>
        private static Label Caption(string text)
        {
            var label = UiKit.Label(text);
            label.Dock = DockStyle.Fill; label.AutoSize = false;
            label.TextAlign = ContentAlignment.TopRight;
            label.Padding = new Padding(0, 8, 0, 0);
            return label;
        }

        /// <summary>
        /// Fills cmbLayout from the invoice print layouts ordered by RowIndex. A database error is
        /// logged and treated like an empty result, which adds a single standard layout with file
        /// index 1. The entry whose FileIndex equals settings.InvoiceLayout is selected: for items
        /// with indices 1 and 3 and a setting of 3, at is 1; with no match, FindIndex gives -1 and
        /// Math.Max selects the first item.
        /// </summary>
        private void LoadLayouts()
        {
            try
            {
                foreach (var l in Db.Read(d => d.TblInvoiceForPrints.OrderBy(x => x.RowIndex)
                    .Select(x => new { x.PrintLable, x.FileNameIndex }).ToList()))
                    cmbLayout.Items.Add(new LayoutItem { Title = clsDigits.Convert(l.PrintLable ?? ""), FileIndex = l.FileNameIndex });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "طرح‌های فاکتور برای پیام‌رسان"); }
            if (cmbLayout.Items.Count == 0)
                cmbLayout.Items.Add(new LayoutItem { Title = "طرح استاندارد", FileIndex = 1 });
            int at = cmbLayout.Items.Cast<LayoutItem>().ToList().FindIndex(l => l.FileIndex == settings.InvoiceLayout);
            cmbLayout.SelectedIndex = Math.Max(0, at);
        }

        /// <summary>
        /// Combo entry: ToString supplies the shown title, and SendClicked passes FileIndex to
        /// doc.Render as a string.
        /// </summary>
        private sealed class LayoutItem
        {
            public string Title;
            public int FileIndex;
            public override string ToString() => Title;
        }

        /// <summary>
        /// First throws when no button is checked; UpdateMethod guards against that, and every
        /// other caller runs after the constructor has checked one.
        /// </summary>
        private MessengerChannel SelectedChannel => channelButtons.First(p => p.Value.Checked).Key;
        /// <summary>
        /// A null result means the combo text is not a usable number; both UpdateMethod and
        /// SendClicked rely on that.
        /// </summary>
        private string Phone => clsMessenger.InternationalPhone(cmbPhone.Text);

        /// <summary>
        /// واتس‌اپ وقتی خودکار است که سامانه‌اش انتخاب شده باشد؛ بله و تلگرام وقتی که ربات ثبت شده
        /// و این شماره به ربات وصل باشد.
        /// </summary>
        private bool Automatic(MessengerChannel channel, string phone)
        {
            // For WhatsApp only a configured template counts and the phone is ignored.
            if (channel == MessengerChannel.WhatsApp)
                return settings.WhatsAppTemplate != null;
            // Bot channels need a registered bot and a valid phone. Any exception from the chat
            // lookup counts as not linked, so sending falls back to the manual handoff.
            if (!settings.HasBot(channel) || phone == null) return false;
            try { return clsMessengerOutbox.ChatId(channel, phone) != null; }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Picks one of five cases in order: missing phone, WhatsApp with or without a template,
        /// bot channel without a bot, bot with a linked number, and bot with an unlinked number.
        /// Each case sets the explanation text, its colour and the send button label.
        /// </summary>
        private void UpdateMethod()
        {
            // Returns during construction, before any channel is checked, and after Finish, so a
            // locked form keeps its final text.
            if (finished || channelButtons.Count == 0 || !channelButtons.Values.Any(b => b.Checked)) return;
            var channel = SelectedChannel;
            string app = clsMessenger.Title(channel);
            string phone = Phone;
            // Both links and the muted colour are reset first, so only the last, unlinked-number
            // case shows the links.
            lnkCopyBot.Visible = lnkRecheck.Visible = false;
            lblMethod.ForeColor = UiKit.Muted;
            if (phone == null)
            {
                lblMethod.ForeColor = UiKit.Danger;
                lblMethod.Text = "شماره موبایل گیرنده را وارد کنید (مثل ۰۹۱۲۱۲۳۴۵۶۷).";
                btnSend.Text = "ارسال";
                return;
            }
            if (channel == MessengerChannel.WhatsApp)
            {
                var wa = settings.WhatsAppTemplate;
                lblMethod.Text = wa != null
                    ? "ارسال خودکار با سامانه «" + wa.Title + "». اگر اینترنت قطع باشد، پیام در صف می‌ماند و خودکار فرستاده می‌شود."
                    : "واتس‌اپ (دسکتاپ یا وب) با گفتگوی همین شماره باز می‌شود؛ فایل کپی شده و با Ctrl+V در گفتگو چسبانده می‌شود.\n" +
                      "برای ارسال خودکار، سامانه واتس‌اپ را در «تنظیمات ← پیام‌رسان‌ها» انتخاب کنید.";
                btnSend.Text = wa != null ? "ارسال" : "باز کردن واتس‌اپ";
                return;
            }
            if (!settings.HasBot(channel))
            {
                lblMethod.Text = app + " با گفتگوی همین شماره باز می‌شود؛ فایل کپی شده و با Ctrl+V در گفتگو چسبانده می‌شود.\n" +
                                 "برای ارسال خودکار، ربات " + app + " را در «تنظیمات ← پیام‌رسان‌ها» ثبت کنید.";
                btnSend.Text = "باز کردن " + app;
                return;
            }
            // The bot name is looked up only once a bot is registered. When the lookup fails it is
            // null, which leaves the handle out of the text and hides the copy-link link.
            string bot = SafeBotName(channel);
            if (Automatic(channel, phone))
            {
                lblMethod.ForeColor = Color.FromArgb(21, 128, 61);
                lblMethod.Text = "✓ ارسال خودکار با ربات " + app + (bot != null ? " (@" + bot + ")" : "") +
                                 "؛ این شماره به ربات وصل است.\nاگر اینترنت قطع باشد، پیام در صف می‌ماند و خودکار فرستاده می‌شود.";
                btnSend.Text = "ارسال";
                return;
            }
            lblMethod.ForeColor = Color.FromArgb(180, 83, 9);
            lblMethod.Text = "این شماره هنوز به ربات " + app + " وصل نشده است. " +
                             "لینک ربات را برای مشتری بفرستید تا ربات را باز کند و دکمه «ارسال شماره موبایل» را بزند؛ " +
                             "از آن به بعد ارسال خودکار است. فعلاً " + app + " باز می‌شود تا دستی بفرستید.";
            lnkCopyBot.Visible = bot != null;
            lnkRecheck.Visible = true;
            btnSend.Text = "باز کردن " + app;
        }

        /// <summary>
        /// Returns null instead of throwing when the bot name cannot be read.
        /// </summary>
        private string SafeBotName(MessengerChannel channel)
        {
            try { return clsMessengerOutbox.BotUserName(channel); }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Copies an invitation text ending in the bot's chat link to the clipboard. When
        /// doc.Values has a non-empty shop entry, its name is attached to the invoice phrase;
        /// otherwise the phrase stands alone.
        /// </summary>
        private void CopyBotLink()
        {
            var channel = SelectedChannel;
            string bot = SafeBotName(channel);
            // Without a bot name there is nothing to link to, and nothing is copied.
            if (string.IsNullOrEmpty(bot)) return;
            string link = clsMessengerBot.ChatLink(channel, bot);
            string shop = doc.Values.ContainsKey("فروشگاه") ? doc.Values["فروشگاه"] : "";
            Clipboard.SetText("برای دریافت فاکتورها و صورتحساب‌ها" + (shop.Length > 0 ? "ی " + shop : "") +
                              " در " + clsMessenger.Title(channel) + "، این لینک را باز کنید و دکمه «ارسال شماره موبایل» را بزنید:\n" + link);
            ShowResult("پیام و لینک ربات کپی شد؛ می‌توانید آن را با پیامک یا پیام‌رسان برای مشتری بفرستید.", false);
        }

        /// <summary>بعد از آنکه مشتری در ربات شماره را فرستاد، بدون بستن پنجره دوباره سر می‌زند.</summary>
        private void Recheck()
        {
            // The channel is read on the UI thread before the background poll starts, so a channel
            // switch during the poll does not change which bot was checked.
            var channel = SelectedChannel;
            // Disabled until the continuation finishes, so only one poll runs at a time.
            lnkRecheck.Enabled = false;
            ShowResult("در حال بررسی پیام‌های ربات...", false);
            // PollBot runs on a pool thread so the dialog stays responsive. Its continuation also
            // runs off the UI thread, which is why the results are marshalled back with
            // BeginInvoke.
            Task.Run(() => clsMessengerOutbox.PollBot(settings, channel, 3))
                .ContinueWith(task =>
                {
                    // Skips the UI update when the dialog was closed while the poll was running.
                    if (IsDisposed) return;
                    BeginInvoke(new Action(() =>
                    {
                        lnkRecheck.Enabled = true;
                        // A faulted task reports its innermost exception message. A non-faulted
                        // poll with a null result is treated as success, and linkage is then
                        // judged by calling Automatic again with the current phone.
                        var result = task.IsFaulted ? null : task.Result;
                        if (task.IsFaulted || (result != null && !result.Ok))
                            ShowResult("پیام‌های ربات خوانده نشد: " + (task.IsFaulted ? task.Exception.GetBaseException().Message : result.Message), true);
                        else
                            ShowResult(Automatic(channel, Phone)
                                ? "این شماره به ربات وصل شد."
                                : "هنوز پیامی با این شماره از مشتری به ربات نرسیده است.", false);
                        // Refreshes the method text, which switches to the automatic case and
                        // hides the links if the number is now linked.
                        UpdateMethod();
                    }));
                });
        }

        /// <summary>
        /// Writes into the status strip above the buttons, using the danger colour for errors and
        /// the normal ink colour otherwise.
        /// </summary>
        private void ShowResult(string text, bool error)
        {
            lblResult.ForeColor = error ? UiKit.Danger : UiKit.Ink;
            lblResult.Text = text;
        }

        /// <summary>
        /// Validates the phone, renders the files and records the channel, then takes the manual or
        /// automatic path. The dialog closes with OK only after an automatic send that succeeded,
        /// was queued offline, or ended in an unknown state.
        /// </summary>
        private void SendClicked()
        {
            var channel = SelectedChannel;
            string app = clsMessenger.Title(channel);
            string phone = Phone;
            if (phone == null)
            {
                AppMessageBox.Show(this, "شماره موبایل گیرنده معتبر نیست.", "ارسال در پیام‌رسان",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                cmbPhone.Focus();
                return;
            }
            // Converts back to LF line endings and trims outer whitespace before the text is sent.
            string text = txtText.Text.Replace("\r\n", "\n").Trim();
            // The layout index is passed only when layouts exist and one is selected; otherwise
            // Render gets null.
            string layout = doc.HasLayouts && cmbLayout.SelectedItem != null
                ? ((LayoutItem)cmbLayout.SelectedItem).FileIndex.ToString() : null;

            List<MessengerFile> files;
            Cursor = Cursors.WaitCursor;
            try
            {
                ShowResult("در حال ساختن فایل...", false);
                // Lets the status label repaint before the synchronous Render blocks the UI
                // thread.
                Application.DoEvents();
                files = doc.Render(layout, optImage.Checked);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ساخت فایل برای پیام‌رسان");
                // Clears the building message before the error box appears.
                ShowResult("", false);
                AppMessageBox.Show(this, "فایل برای ارسال ساخته نشد:\n\n" + ex.Message,
                    "ارسال در پیام‌رسان", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            finally { Cursor = Cursors.Default; }

            // Saved after rendering succeeds but before sending, so the channel is remembered even
            // if the handoff or send then fails.
            SaveLastChannel(channel);

            // ارسال خودکار ممکن نیست: پیام‌رسان با گفتگوی همین شماره برای ارسال دستی باز می‌شود.
            if (!Automatic(channel, phone))
            {
                try
                {
                    // Handoff opens the messenger app and returns a hint that Finish shows; the
                    // audit entry is marked as manual.
                    string hint = clsMessengerDocuments.Handoff(channel, phone, text, files);
                    Audit(app + " (دستی)", phone);
                    Finish(hint);
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "باز کردن " + app);
                    AppMessageBox.Show(this, app + " باز نشد:\n\n" + ex.Message,
                        "ارسال در پیام‌رسان", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return;
            }

            // Assigned inside the progress callback, so it stays null if the callback fails or is
            // cancelled before SendNow returns.
            ApiResult result = null;
            string error = frmEmailProgress.Run(this, "ارسال در " + app, (progress, token) =>
            {
                progress("ثبت در صف ارسال...", -1);
                var ids = clsMessengerOutbox.Enqueue(new clsMessengerOutbox.Job
                {
                    Channel = channel, Phone = phone, Text = text, Files = files,
                    Title = doc.Title, CustomerId = doc.CustomerId,
                });
                progress("ارسال به " + app + "...", -1);
                result = clsMessengerOutbox.SendNow(ids, settings);
            });
            // This marker from the progress dialog means the user cancelled; the form stays open
            // with no message.
            if (error == "\u0001canceled") return;
            // A returned error string or a missing result both count as failure, and the form
            // stays open for another try.
            if (error != null || result == null)
            {
                AppMessageBox.Show(this, "ارسال انجام نشد:\n\n" + (error ?? "نتیجه‌ای برنگشت."),
                    "ارسال در " + app, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Success, offline queueing and an unknown outcome all close the dialog. An unknown
            // outcome writes no audit entry, and any other failure keeps the form open and
            // refreshes the method text.
            if (result.Ok)
            {
                Audit(app, phone);
                AppMessageBox.Show(this, doc.Title + "\n\nدر " + app + " برای " + clsMessenger.DisplayPhone(phone) + " فرستاده شد.",
                    "ارسال در " + app, MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = DialogResult.OK;
            }
            else if (result.Failure == ApiFailure.Offline)
            {
                Audit(app + " (در صف)", phone);
                AppMessageBox.Show(this, result.Message + "\n\nپیام در صف ارسال ماند و با وصل شدن اینترنت (تا سه روز) خودکار فرستاده می‌شود.",
                    "ارسال در " + app, MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = DialogResult.OK;
            }
            else if (result.Failure == ApiFailure.Unknown)
            {
                AppMessageBox.Show(this, result.Message + "\n\nمعلوم نشد پیام رسید یا نه؛ پیش از ارسال دوباره از مشتری بپرسید.",
                    "ارسال در " + app, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DialogResult = DialogResult.OK;
            }
            else
            {
                AppMessageBox.Show(this, "ارسال نشد:\n\n" + result.Message, "ارسال در " + app,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The refresh re-evaluates the channel state after a failure, for example after
                // the bot link has changed.
                UpdateMethod();
            }
        }

        /// <summary>
        /// Locks the form after a manual handoff. The flag is set before the result is shown, so
        /// later change events reach UpdateMethod and return at once. The result colour is set
        /// after ShowResult, which overrides its ink colour.
        /// </summary>
        private void Finish(string hint)
        {
            finished = true;
            ShowResult(hint, false);
            lblResult.ForeColor = Color.FromArgb(21, 128, 61);
            btnSend.Text = "بستن"; btnCancel.Visible = false;
            // Disables the inputs so the shown hint stays consistent with what was sent; only the
            // close button remains usable.
            foreach (Control c in new Control[] { cmbPhone, cmbLayout, optPdf, optImage, txtText })
                c.Enabled = false;
            foreach (var button in channelButtons.Values)
                button.Enabled = false;
        }

        /// <summary>
        /// Audit failures are swallowed, so a logging problem never interrupts a send that already
        /// happened.
        /// </summary>
        private void Audit(string channelText, string phone)
        {
            try { clsAuditLog.Write("ارسال در " + channelText, null, null, doc.Title + " ← " + clsMessenger.DisplayPhone(phone)); }
            catch (Exception) { }
        }

        /// <summary>پیام‌رسانی که آخرین بار با آن فرستاده شد (در HKCU)؛ پیش‌فرض واتس‌اپ.</summary>
        private static MessengerChannel LastChannel()
        {
            // A missing key or value, a non-numeric value, a code that is not a defined channel,
            // or any exception all fall back to WhatsApp. For example, a stored "2" returns the
            // channel whose byte value is 2, if it is defined.
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegistryPath))
                {
                    object value = key == null ? null : key.GetValue("LastChannel");
                    if (value != null && int.TryParse(value.ToString(), out int code)
                        && Enum.IsDefined(typeof(MessengerChannel), (byte)code))
                        return (MessengerChannel)(byte)code;
                }
            }
            catch (Exception) { }
            return MessengerChannel.WhatsApp;
        }

        /// <summary>
        /// Stores the channel's byte value as a decimal string, the format LastChannel parses.
        /// Registry errors are ignored, so remembering the channel is best effort.
        /// </summary>
        private static void SaveLastChannel(MessengerChannel channel)
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegistryPath))
                    key.SetValue("LastChannel", ((byte)channel).ToString());
            }
            catch (Exception) { }
        }

        /// <summary>
        /// پنجرهٔ ارسال سندی را که <paramref name="build"/> می‌سازد در پیام‌رسان باز می‌کند؛
        /// <paramref name="channel"/> و <paramref name="phone"/> در صورت وجود از پیش انتخاب می‌شوند.
        /// </summary>
        public static void Open(IWin32Window owner, Func<MessengerDocument> build,
            MessengerChannel? channel = null, string phone = null)
        {
            // The permission check, settings load, schema check and document build all run before
            // the dialog exists; an exception from any of them is logged and shown as a warning
            // instead of reaching the caller.
            try
            {
                if (!clsAccess.Can("tools.messenger.open"))
                {
                    AppMessageBox.Show(owner,
                        "شما اجازه ارسال فاکتور و صورتحساب در پیام‌رسان‌ها را ندارید.\n\n" +
                        "برای گرفتن دسترسی با مدیر سیستم تماس بگیرید.",
                        "ارسال در پیام‌رسان", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                var settings = clsMessenger.Load();
                clsMessengerOutbox.EnsureSchema();
                MessengerDocument doc = build();
                // A null document from the factory cancels silently.
                if (doc == null) return;

                // The dialog is disposed when ShowDialog returns, whichever way it was closed.
                using (var dialog = new frmSendMessenger(doc, settings, channel, phone))
                    dialog.ShowDialog(owner);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ارسال در پیام‌رسان");
                AppMessageBox.Show(owner, "پنجره ارسال باز نشد:\n\n" + ex.Message,
                    "ارسال در پیام‌رسان", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Shortcut for invoices with no preselected channel or phone, so the remembered channel
        /// and the document's first phone are used.
        /// </summary>
        public static void OpenInvoice(IWin32Window owner, long invoiceId)
        {
            Open(owner, () => clsMessengerDocuments.Invoice(invoiceId));
        }
    }
}
