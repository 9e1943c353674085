using ObvaVo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// ربات‌های بله و تلگرام و کانال واتس‌اپ برای ارسال خودکار فاکتور/صورتحساب
    /// به موبایل مشتری: کاربر اصلی ربات‌ها را می‌سازد و به هر مشتری می‌دهد،
    /// مشتری خودش یک‌بار در ربات ثبت می‌کند و بعد از آن سند به صورت خودکار
    /// ارسال می‌شود.
    /// </summary>
    public partial class frmSettings : frmJaltelin
    {
        /// <summary>
        /// Builds the messenger tab, inserts it after the SMS tab and loads the stored values. For
        /// anyone but the main user, every control is then disabled.
        /// </summary>
        void AddMessengerTab()
        {
            tabMessenger = new TabPage
            {
                Name = "tabMessenger",
                Text = "پیام‌رسان‌ها",
                AutoScroll = true,
                AutoScrollMargin = new System.Drawing.Size(0, 12),
                BackColor = tabSmsSetting.BackColor,
                Padding = new Padding(3),
                RightToLeft = RightToLeft.Yes,
            };
            // If the main-user check fails, the tab opens read-only.
            try { messengerEditable = clsAccess.IsMain; }
            catch (Exception) { messengerEditable = false; }

            cardMessengerBots = new SettingsCard
            {
                Title = "ربات بله و تلگرام (ارسال خودکار فاکتور و صورتحساب)",
                Name = "cardMessengerBots",
                BackColor = System.Drawing.Color.White,
                RightToLeft = RightToLeft.Yes,
            };
            cardMessengerBots.SetBounds(12, 12, 806, 418);
            cardMessengerBots.AccentColor = BellaVan.Classes.clsMessenger.Accent(BellaVan.Classes.MessengerChannel.Telegram);
            var botsHint = MyEmailHint(cardMessengerBots, 46, 22);
            botsHint.Text = messengerEditable
                ? "فقط کاربر اصلی این بخش را ویرایش می‌کند. توکن‌ها رمزنگاری‌شده ذخیره می‌شوند."
                : "فقط کاربر اصلی (اولین کاربر تعریف‌شده) می‌تواند تنظیمات پیام‌رسان‌ها را ثبت یا ویرایش کند.";
            if (!messengerEditable)
                botsHint.ForeColor = System.Drawing.Color.FromArgb(180, 83, 9);

            MyEmailLabel(cardMessengerBots, "توکن ربات بله:", 76);
            txtBaleToken = MyEmailField(cardMessengerBots, new TextBox
            { Name = "txtBaleToken", RightToLeft = RightToLeft.No, UseSystemPasswordChar = true, MaxLength = 200 }, 76);
            var btnBaleTest = MessengerButton(cardMessengerBots, "آزمایش ربات بله", 76, txtBaleToken);
            lblBaleStatus = MyEmailHint(cardMessengerBots, 106, AiPanelHeader);

            MyEmailLabel(cardMessengerBots, "توکن ربات تلگرام:", 152);
            txtTelegramToken = MyEmailField(cardMessengerBots, new TextBox
            { Name = "txtTelegramToken", RightToLeft = RightToLeft.No, UseSystemPasswordChar = true, MaxLength = 200 }, 152);
            var btnTelegramTest = MessengerButton(cardMessengerBots, "آزمایش ربات تلگرام", 152, txtTelegramToken);
            MyEmailLabel(cardMessengerBots, "پراکسی تلگرام:", 184);
            txtTelegramProxy = MyEmailField(cardMessengerBots, new TextBox
            { Name = "txtTelegramProxy", RightToLeft = RightToLeft.No, MaxLength = 200 }, 184, AiUrlWidth);
            var proxyHint = MyEmailHint(cardMessengerBots, 188, 22);
            // The hint fills the space left of the field, with a 24px margin.
            proxyHint.Width = txtTelegramProxy.Left - 24;
            proxyHint.Text = "اختیاری، مثل 127.0.0.1:10809 (تلگرام در ایران فیلتر است)";
            MyEmailLabel(cardMessengerBots, "آدرس API تلگرام:", 216);
            txtTelegramApiUrl = MyEmailField(cardMessengerBots, new TextBox
            { Name = "txtTelegramApiUrl", RightToLeft = RightToLeft.No, MaxLength = 300 }, 216, AiUrlWidth);
            var apiHint = MyEmailHint(cardMessengerBots, AiUrlWidth, 22);
            apiHint.Width = txtTelegramApiUrl.Left - 24;
            apiHint.Text = "اختیاری؛ واسط تلگرام روی سرور خودتان (https://.../bot)";
            lblTelegramStatus = MyEmailHint(cardMessengerBots, 246, AiPanelHeader);

            var botsNote = MyEmailHint(cardMessengerBots, 292, 116);
            botsNote.Text =
                "ساخت ربات: در بله یا تلگرام با «\u202A@BotFather\u202C» گفتگو کنید، دستور \u202A/newbot\u202C را بزنید و توکنی را که می‌دهد اینجا وارد کنید.\n" +
                "اتصال مشتری (یک بار): مشتری لینک ربات را باز می‌کند و دکمه «ارسال شماره موبایل» را می‌زند؛ از آن به بعد فاکتور و صورتحساب با یک کلیک (و بدون باز کردن پیام‌رسان) برایش فرستاده می‌شود. لینک ربات در پنجره ارسال قابل کپی است.\n" +
                "اگر هنگام ارسال اینترنت قطع باشد، پیام در صف می‌ماند و تا سه روز خودکار فرستاده می‌شود. ربات نباید وب‌هوک داشته باشد.";
            MessengerFitHint(botsNote);
            // Card height follows the measured note, so the initial 418 is only a starting value.
            cardMessengerBots.Height = botsNote.Bottom + 14;

            btnBaleTest.Click += (s, e) => MessengerTestBot(BellaVan.Classes.MessengerChannel.Bale, btnBaleTest);
            btnTelegramTest.Click += (s, e) => MessengerTestBot(BellaVan.Classes.MessengerChannel.Telegram, btnTelegramTest);

            cardMessengerWhatsApp = new SettingsCard
            {
                Title = "واتس‌اپ",
                Name = "cardMessengerWhatsApp",
                BackColor = System.Drawing.Color.White,
                RightToLeft = RightToLeft.Yes,
            };
            // Cards are stacked 12px apart. The text card is moved again whenever the WhatsApp
            // card resizes.
            cardMessengerWhatsApp.SetBounds(12, cardMessengerBots.Bottom + 12, 806, 120);
            cardMessengerWhatsApp.AccentColor = BellaVan.Classes.clsMessenger.Accent(BellaVan.Classes.MessengerChannel.WhatsApp);
            MyEmailLabel(cardMessengerWhatsApp, "روش ارسال:", 50);
            cmbWhatsAppMethod = MyEmailField(cardMessengerWhatsApp, new ComboBox
            { Name = "cmbWhatsAppMethod", DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes }, 50, 440);
            // Item 0 has no template and stands for the manual method; the gateway templates
            // follow it.
            cmbWhatsAppMethod.Items.Add(new WhatsAppMethodItem());
            foreach (var template in BellaVan.Classes.clsApiConnector.Templates("whatsapp"))
                cmbWhatsAppMethod.Items.Add(new WhatsAppMethodItem { Template = template });
            cmbWhatsAppMethod.SelectedIndexChanged += (s, e) => MessengerBuildWhatsAppFields();
            lblWhatsAppHint = MyEmailHint(cardMessengerWhatsApp, 80, 34);

            cardMessengerText = new SettingsCard
            {
                Title = "متن پیام و فایل",
                Name = "cardMessengerText",
                BackColor = System.Drawing.Color.White,
                RightToLeft = RightToLeft.Yes,
            };
            cardMessengerText.SetBounds(12, cardMessengerWhatsApp.Bottom + 12, 806, 396);
            cardMessengerText.AccentColor = BellaVan.Classes.clsMessenger.Accent(BellaVan.Classes.MessengerChannel.Bale);
            MyEmailLabel(cardMessengerText, "متن پیام فاکتور:", 50);
            txtMessengerInvoiceText = MyEmailField(cardMessengerText, new TextBox
            {
                Name = "txtMessengerInvoiceText",
                Multiline = true,
                ScrollBars = ScrollBars.Vertical,
                AcceptsReturn = true,
                MaxLength = 1000,
            }, 50, 606);
            txtMessengerInvoiceText.Height = 70;
            txtMessengerInvoiceText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            MyEmailLabel(cardMessengerText, "متن پیام صورتحساب:", 128);
            txtMessengerStatementText = MyEmailField(cardMessengerText, new TextBox
            {
                Name = "txtMessengerStatementText",
                Multiline = true,
                ScrollBars = ScrollBars.Vertical,
                AcceptsReturn = true,
                MaxLength = 1000,
            }, 128, 606);
            txtMessengerStatementText.Height = 70;
            txtMessengerStatementText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            MyEmailLabel(cardMessengerText, "متن رسید دریافت/پرداخت:", 206);
            txtMessengerReceiptText = MyEmailField(cardMessengerText, new TextBox
            {
                Name = "txtMessengerReceiptText",
                Multiline = true,
                ScrollBars = ScrollBars.Vertical,
                AcceptsReturn = true,
                MaxLength = 1000,
            }, 206, 606);
            txtMessengerReceiptText.Height = 70;
            txtMessengerReceiptText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            var keysHint = MyEmailHint(cardMessengerText, 282, 22);
            keysHint.Text = "کلیدها: {نام}  {نوع}  {شماره}  {تاریخ}  {مبلغ}  {واحد}  {بازه}  {مانده}  {فروشگاه}  {تلفن}";
            MyEmailLabel(cardMessengerText, "طرح فاکتور:", 312);
            cmbMessengerLayout = MyEmailField(cardMessengerText, new ComboBox
            { Name = "cmbMessengerLayout", DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes }, 312, 320);
            chkMessengerImage = new ToggleSwitch
            { Name = "chkMessengerImage", Text = "پیش‌فرض ارسال به صورت تصویر (به جای PDF)", UseVisualStyleBackColor = true };
            chkMessengerImage.SetBounds(16, 350, 774, 28);
            chkMessengerImage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cardMessengerText.Controls.Add(chkMessengerImage);

            tabMessenger.Controls.Add(cardMessengerBots);
            tabMessenger.Controls.Add(cardMessengerWhatsApp);
            tabMessenger.Controls.Add(cardMessengerText);

            // TabPages is rebuilt from a list so the messenger tab sits right after the SMS tab,
            // or at the end when there is no SMS tab.
            var tabs = tab.TabPages.Cast<TabPage>().ToList();
            int smsIndex = tabs.IndexOf(tabSmsSetting);
            tabs.Insert(smsIndex < 0 ? tabs.Count : smsIndex + 1, tabMessenger);
            tab.TabPages.Clear();
            tab.TabPages.AddRange(tabs.ToArray());
            // Clearing the pages resets the selection, so the first tab is selected again
            // explicitly.
            tab.SelectedIndex = 0;
            tab.SelectedIndexChanged += (s, e) =>
            {
                // Each time the tab is opened it scrolls back to the top.
                if (tab.SelectedTab == tabMessenger)
                    tabMessenger.AutoScrollPosition = new System.Drawing.Point(0, 0);
            };

            // Must run after every control exists and before the lock-down below, because it fills
            // the controls and triggers the WhatsApp field build.
            LoadMessengerSettings();
            // The WhatsApp field boxes are not in this list because they are rebuilt whenever the
            // method changes. They take Enabled from messengerEditable when they are created.
            if (!messengerEditable)
                foreach (var ctl in new Control[]
                {
                    txtBaleToken, txtTelegramToken, txtTelegramProxy, txtTelegramApiUrl,
                    cmbWhatsAppMethod, txtMessengerInvoiceText, txtMessengerStatementText,
                    txtMessengerReceiptText, cmbMessengerLayout, chkMessengerImage,
                    btnBaleTest, btnTelegramTest
                })
                    ctl.Enabled = false;
        }

        /// <summary>ارتفاع برچسب را به اندازه‌ی لازم برای دیده شدن تمام متن آن تنظیم می‌کند.</summary>
        void MessengerFitHint(Label l)
        {
            // Width is fixed and height is unbounded, so the measured height covers every wrapped
            // line. The extra 6px is added padding.
            var size = TextRenderer.MeasureText(l.Text, l.Font, new System.Drawing.Size(l.Width, int.MaxValue),
                TextFormatFlags.RightToLeft | TextFormatFlags.WordBreak);
            l.Height = size.Height + 6;
        }

        Button MessengerButton(SettingsCard card, string text, int top, Control beside)
        {
            var button = new Button
            {
                Text = text,
                RightToLeft = RightToLeft.Yes,
                FlatStyle = FlatStyle.System,
                Font = MyEmailFont,
            };
            // The button is 150px wide and sits 8px to the left of the field. It is anchored right
            // to match the right-to-left layout.
            button.SetBounds(beside.Left - 8 - 150, top - 1, 150, 28);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            card.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Fills the form from stored settings and from the invoice layout list, then shows both
        /// bot statuses.
        /// </summary>
        void LoadMessengerSettings()
        {
            try { messengerLoaded = BellaVan.Classes.clsMessenger.Load(); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن تنظیمات پیام‌رسان‌ها");
                // Falls back to default settings so the tab still opens after a read error.
                messengerLoaded = new BellaVan.Classes.MessengerSettings();
            }
            // توکن ربات‌ها به کاربران غیر از کاربر اصلی نشان داده نمی‌شود؛ فقط می‌بینند که ثبت شده.
            txtBaleToken.Text = messengerEditable ? messengerLoaded.BaleToken
                : messengerLoaded.HasBot(BellaVan.Classes.MessengerChannel.Bale) ? "••••••••" : "";
            txtTelegramToken.Text = messengerEditable ? messengerLoaded.TelegramToken
                : messengerLoaded.HasBot(BellaVan.Classes.MessengerChannel.Telegram) ? "••••••••" : "";
            txtTelegramProxy.Text = messengerLoaded.TelegramProxy;
            txtTelegramApiUrl.Text = messengerLoaded.TelegramApiUrl;
            txtMessengerInvoiceText.Text = Lines(messengerLoaded.InvoiceText);
            txtMessengerStatementText.Text = Lines(messengerLoaded.StatementText);
            txtMessengerReceiptText.Text = Lines(messengerLoaded.ReceiptText);
            chkMessengerImage.Checked = messengerLoaded.SendAsImage;
            int selectedMethod = 0;
            // Starts at 1 because item 0 is the manual method with a null Template. A stored
            // gateway that matches no template falls back to 0, and if several keys match, the
            // last one wins.
            for (int i = 1; i < cmbWhatsAppMethod.Items.Count; i++)
                if (string.Equals(((WhatsAppMethodItem)cmbWhatsAppMethod.Items[i]).Template.Key,
                    messengerLoaded.WhatsAppGateway, StringComparison.OrdinalIgnoreCase))
                    selectedMethod = i;
            // Setting the index raises SelectedIndexChanged and builds the WhatsApp fields, so
            // messengerLoaded must already be assigned here. The combo starts at -1, so this
            // always fires, even for index 0.
            cmbWhatsAppMethod.SelectedIndex = selectedMethod;
            try
            {
                var layouts = BellaVan.Core.Db.Read(dc => dc.dbo_PrintLables.ToList());
                foreach (var layout in layouts)
                    cmbMessengerLayout.Items.Add(new MessengerLayoutItem
                    {
                        Title = clsDigits.Convert(layout.PrintLable ?? ""),
                        FileIndex = layout.FileNameIndex,
                    });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "طرح‌های فاکتور در تنظیمات پیام‌رسان"); }
            // FindIndex returns -1 when the stored layout no longer exists; Math.Max then selects
            // the first layout.
            if (cmbMessengerLayout.Items.Count > 0)
                cmbMessengerLayout.SelectedIndex = Math.Max(0, cmbMessengerLayout.Items.Cast<MessengerLayoutItem>().ToList()
                    .FindIndex(l => l.FileIndex == messengerLoaded.InvoiceLayout));
            MessengerShowBotStatus(BellaVan.Classes.MessengerChannel.Bale);
            MessengerShowBotStatus(BellaVan.Classes.MessengerChannel.Telegram);
        }

        /// <summary>
        /// Newlines are first folded to \n and then expanded, so text that already holds \r\n is
        /// not doubled; "a\r\nb\nc" becomes "a\r\nb\r\nc", which the multiline TextBox shows as
        /// three lines. Saving turns them back into \n.
        /// </summary>
        static string Lines(string text) => (text ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n");

        Label MessengerStatusLabel(BellaVan.Classes.MessengerChannel channel)
            => channel == BellaVan.Classes.MessengerChannel.Bale ? lblBaleStatus : lblTelegramStatus;

        /// <summary>وضعیت ربات (نام کاربری و تعداد مشتری وصل‌شده) را نشان می‌دهد.</summary>
        void MessengerShowBotStatus(BellaVan.Classes.MessengerChannel channel)
        {
            var label = MessengerStatusLabel(channel);
            label.ForeColor = MyEmailMuted;
            // Without a token no status query is made.
            if (!messengerLoaded.HasBot(channel))
            {
                label.Text = "ربات ثبت نشده است؛ " + BellaVan.Classes.clsMessenger.Title(channel)
                    + " برای ارسال دستی باز می‌شود.";
                return;
            }
            try
            {
                string name = BellaVan.Classes.clsMessengerOutbox.BotUserName(channel);
                int linked = BellaVan.Classes.clsMessengerOutbox.LinkCount(channel);
                // When no user name is known yet, only the linked-customer count is shown.
                label.Text = (name == null ? "" : "ربات @" + name + "  —  لینک: "
                    + BellaVan.Classes.clsMessengerBot.ChatLink(channel, name) + "  —  ")
                    + clsDigits.Convert(linked.ToString()) + " مشتری به ربات وصل شده‌اند.";
            }
            catch (Exception ex) { label.Text = "وضعیت ربات خوانده نشد: " + ex.Message; }
        }

        /// <summary>
        /// Checks the bot token against the values currently in the form, without saving anything.
        /// </summary>
        void MessengerTestBot(BellaVan.Classes.MessengerChannel channel, Button button)
        {
            // Only the token of the tested channel must be present; the other fields are passed as
            // they stand.
            string token = (channel == BellaVan.Classes.MessengerChannel.Bale
                ? txtBaleToken : txtTelegramToken).Text.Trim();
            var status = MessengerStatusLabel(channel);
            if (token.Length == 0)
            {
                status.ForeColor = MessengerError;
                status.Text = "توکن ربات را وارد کنید.";
                return;
            }
            // آزمایش روی مقدار فعلی فرم (حتی قبل از ثبت) و بدون ذخیره
            var test = new BellaVan.Classes.MessengerSettings
            {
                BaleToken = txtBaleToken.Text.Trim(),
                TelegramToken = txtTelegramToken.Text.Trim(),
                TelegramProxy = txtTelegramProxy.Text.Trim(),
                TelegramApiUrl = txtTelegramApiUrl.Text.Trim(),
                BaleApiUrl = messengerLoaded == null ? "" : messengerLoaded.BaleApiUrl,
            };
            // Blocks a second test on the same channel until this one finishes.
            button.Enabled = false;
            status.ForeColor = MyEmailMuted;
            status.Text = "در حال آزمایش ربات...";
            // The network call runs off the UI thread so the form stays responsive.
            System.Threading.Tasks.Task.Run(() =>
            {
                var result = BellaVan.Classes.clsMessengerBot.GetMe(test, channel);
                // The username is read only when the call succeeded and the reply has a "result"
                // object; otherwise it stays null.
                string userName = result.Ok && result.Values["result"] != null
                    ? (string)result.Values["result"]["username"] : null;
                // The bot user name is stored as soon as the test succeeds, even before the
                // settings are saved.
                if (userName != null) BellaVan.Classes.clsMessengerOutbox.SaveBotUserName(channel, userName);
                return Tuple.Create(result, userName);
            }).ContinueWith(t =>
            {
                // Once the form is closed, the result is dropped instead of being posted back to
                // it.
                if (IsDisposed) return;
                // The continuation runs on a pool thread, so label and button updates are
                // marshalled to the UI thread.
                BeginInvoke(new Action(() =>
                {
                    button.Enabled = true;
                    // A fault comes from GetMe or from saving the user name. Either way the button
                    // is already enabled again.
                    if (t.IsFaulted)
                    {
                        status.ForeColor = MessengerError;
                        status.Text = "آزمایش انجام نشد: " + t.Exception.GetBaseException().Message;
                        return;
                    }
                    var result = t.Result.Item1;
                    status.ForeColor = result.Ok ? MessengerOk : MessengerError;
                    status.Text = result.Ok
                        ? "✓ ربات @" + t.Result.Item2 + " آماده است. لینک برای مشتری‌ها: "
                            + BellaVan.Classes.clsMessengerBot.ChatLink(channel, t.Result.Item2)
                            + "  (بعد از «ثبت» تنظیمات فعال می‌شود)"
                        : result.Message;
                }));
            });
        }

        /// <summary>فیلدهای ورود وابسته به «روش ارسال» واتس‌اپ را می‌سازد؛
        /// مقدار فیلدهای هم‌نام قبلی حفظ می‌شود.</summary>
        void MessengerBuildWhatsAppFields()
        {
            // Typed values are kept by field key, so switching methods keeps entries under keys
            // that both templates share.
            var preserved = whatsAppFieldBoxes.ToDictionary(p => p.Key, p => p.Value.Text);
            foreach (var item in whatsAppFieldControls)
            {
                // The old labels and boxes are disposed as well as removed, so repeated method
                // changes do not pile up window handles.
                cardMessengerWhatsApp.Controls.Remove(item);
                item.Dispose();
            }

            whatsAppFieldControls.Clear();
            whatsAppFieldBoxes.Clear();
            var selected = cmbWhatsAppMethod.SelectedItem as WhatsAppMethodItem;
            var template = selected == null ? null : selected.Template;
            // The first field row starts just below the method combo at 50.
            int top = 82;
            if (template != null && template.Fields != null)
            {
                // اگر روش فعلی همان روش ذخیره‌شده در تنظیمات است، مقدار ذخیره‌شده را نمایش می‌دهد.
                bool sameMethod = messengerLoaded != null &&
                    string.Equals(messengerLoaded.WhatsAppGateway, template.Key, StringComparison.OrdinalIgnoreCase);
                foreach (var field in template.Fields)
                {
                    var label = MyEmailLabel(cardMessengerWhatsApp, field.Value + ":", top);
                    string value;
                    // Value order: what was typed under the same key before the switch, then the
                    // stored value if this is the saved method, otherwise empty.
                    if (!preserved.TryGetValue(field.Key, out value))
                        if (!sameMethod || !messengerLoaded.WhatsAppFields.TryGetValue(field.Key, out value))
                            value = "";
                    // A field is treated as secret when its key contains "secret" or "token", in
                    // any case.
                    bool secret = field.Key.IndexOf("secret", StringComparison.OrdinalIgnoreCase) >= 0
                        || field.Key.IndexOf("token", StringComparison.OrdinalIgnoreCase) >= 0;
                    var box = MyEmailField(cardMessengerWhatsApp, new TextBox
                    {
                        RightToLeft = RightToLeft.No,
                        MaxLength = 300,
                        UseSystemPasswordChar = secret,
                        Enabled = messengerEditable,
                    }, top);
                    // Non-main users see only a mask for secret values, and nothing when the value
                    // is empty.
                    box.Text = messengerEditable || !secret ? value : (value.Length > 0 ? "••••••••" : "");
                    whatsAppFieldControls.Add(label);
                    whatsAppFieldControls.Add(box);
                    whatsAppFieldBoxes[field.Key] = box;
                    top += 32;
                }
            }

            lblWhatsAppHint.Top = top + 2;
            lblWhatsAppHint.Text = template == null
                ? "واتس‌اپ ربات رایگان ندارد؛ در این روش گفتگوی همان شماره در واتس‌اپ دسکتاپ (یا وب) باز می‌شود، متن آماده است و فایل کپی شده تا با Ctrl+V چسبانده شود.\nبرای ارسال خودکار، حساب یک سامانه واتس‌اپ (مثل UltraMsg) بگیرید و اینجا انتخاب کنید؛ سامانه‌های دیگر با فایل الگو در پوشه Connectors اضافه می‌شوند."
                : "پیام‌ها خودکار از طریق این سامانه و شماره واتس‌اپی که در آن وصل کرده‌اید فرستاده می‌شوند؛ اگر اینترنت قطع باشد در صف می‌مانند.";
            MessengerFitHint(lblWhatsAppHint);
            int newHeight = lblWhatsAppHint.Bottom + 12;
            // The text card moves by the same amount the WhatsApp card grew or shrank, so the 12px
            // gap stays. For example, 120 to 200 moves cardMessengerText down 80.
            int delta = newHeight - cardMessengerWhatsApp.Height;
            cardMessengerWhatsApp.Height = newHeight;
            cardMessengerText.Top += delta;
        }

        /// <summary>
        /// Writes the form back to storage and refreshes the bot status lines. A failure is
        /// reported to the user and nothing else changes.
        /// </summary>
        void SaveMessengerSettings()
        {
            if (tabMessenger == null) return;
            // Non-main users see masked tokens and secrets, so saving their form would overwrite
            // the stored ones. Returning here keeps the stored values.
            if (!messengerEditable) return;  // کاربر غیر اصلی مجوز ویرایش ندارد
            try
            {
                var settings = new BellaVan.Classes.MessengerSettings
                {
                    BaleToken = txtBaleToken.Text.Trim(),
                    TelegramToken = txtTelegramToken.Text.Trim(),
                    TelegramProxy = txtTelegramProxy.Text.Trim(),
                    TelegramApiUrl = txtTelegramApiUrl.Text.Trim(),
                    BaleApiUrl = messengerLoaded == null ? "" : messengerLoaded.BaleApiUrl,
                    InvoiceText = txtMessengerInvoiceText.Text.Replace("\r\n", "\n").Trim(),
                    StatementText = txtMessengerStatementText.Text.Replace("\r\n", "\n").Trim(),
                    ReceiptText = txtMessengerReceiptText.Text.Replace("\r\n", "\n").Trim(),
                    SendAsImage = chkMessengerImage.Checked,
                    InvoiceLayout = cmbMessengerLayout.SelectedItem is MessengerLayoutItem ? ((MessengerLayoutItem)cmbMessengerLayout.SelectedItem).FileIndex : 0,
                };
                var waMethod = cmbWhatsAppMethod.SelectedItem as WhatsAppMethodItem;
                // The manual method has no template and is stored as an empty gateway.
                settings.WhatsAppGateway = waMethod != null && waMethod.Template != null ? waMethod.Template.Key : "";
                settings.WhatsAppFields = whatsAppFieldBoxes.ToDictionary(p => p.Key, p => p.Value.Text.Trim());
                BellaVan.Classes.clsMessenger.Save(settings);
                // Later status reads and the sameMethod check in the field builder now use what
                // was just saved.
                messengerLoaded = settings;
                MessengerShowBotStatus(BellaVan.Classes.MessengerChannel.Bale);
                MessengerShowBotStatus(BellaVan.Classes.MessengerChannel.Telegram);
            }
            catch (Exception ex)
            {
                AppMessageBox.Show("تنظیمات پیام‌رسان‌ها ذخیره نشد:\n" + ex.Message,
                    "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        static void AiCue(TextBox box, string text)
        {
            const int EM_SETCUEBANNER = 0x1501;
            // The cue is set on HandleCreated because the message needs a window handle, and it is
            // applied again whenever the handle is recreated. A wParam of 1 keeps the cue visible
            // while the box has focus.
            box.HandleCreated += (s, e) => AiSendCue(box.Handle, EM_SETCUEBANNER, (IntPtr)1, text);
        }

        AiPanel AiActive => aiPanels[aiProvider];
    }
}
