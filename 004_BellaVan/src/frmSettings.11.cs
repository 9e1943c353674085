/*
 * Builds several settings cards at run time on two tabs of the settings form and links them to
 * values stored in clsOption. Each Add method first moves the controls below a reference card down
 * by the new card's height plus a gap. It then puts the new card in that space and registers a
 * Load handler that copies the stored options into the new controls. The matching Save methods
 * copy the control state back. The reference cards are chosen with ?? chains, so each card sits
 * below the latest earlier card that exists. The email section adds two cards to the top of the
 * email tab, lays them out with shared label, field and hint helpers, and wires their buttons and
 * the address field to handler methods.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using BellaVan.Classes;

namespace BellaVan
{
    // ═══════════════════════════════════════════════════════════════════════════
    //  1)  بیت حافظ زیر فاکتور
    // ═══════════════════════════════════════════════════════════════════════════
    public partial class frmSettings : frmJaltelin
    {
        /// <summary>
        /// Places the card under cardPcPos, or under cardTouchInvoice when cardPcPos is null. The
        /// shift of 130 is the card height of 118 plus the 12-pixel gap. For example, if the anchor
        /// ends at 300, a control that was at 310 moves to 440, which leaves a 12-pixel gap under
        /// the card's bottom edge at 312 + 118 = 430.
        /// </summary>
        private void AddHafezBeitSettingsCard()
        {
            Control anchor = cardPcPos ?? cardTouchInvoice;
            // The shift runs before the new card is added, so the card itself is never moved. Only
            // controls that start strictly below the anchor's bottom edge move, so the anchor and
            // everything above it stay put.
            foreach (Control c in tabPage2.Controls)
                if (c.Top > anchor.Bottom) c.Top += 130;

            cardHafezBeit = new SettingsCard();
            cardHafezBeit.Title = "بیت حافظ زیر فاکتور";
            cardHafezBeit.Name = "cardHafezBeit";
            cardHafezBeit.BackColor = Color.White;
            cardHafezBeit.RightToLeft = RightToLeft.Yes;
            // The card takes the anchor's left edge, width and Anchor flags, so it lines up and
            // resizes with the card above it.
            cardHafezBeit.Location = new Point(anchor.Left, anchor.Bottom + 12);
            cardHafezBeit.Size = new Size(anchor.Width, 118);
            cardHafezBeit.Anchor = anchor.Anchor;

            chkPrintHafezBeit = new ToggleSwitch();
            chkPrintHafezBeit.Name = "chkPrintHafezBeit";
            chkPrintHafezBeit.Text = "چاپ یک بیت از دیوان حافظ زیر فاکتور";
            // Leaves a 16-pixel margin on both sides of the card, so the toggle is the card width
            // minus 32.
            chkPrintHafezBeit.SetBounds(16, 52, cardHafezBeit.Width - 2 * 16, 28);
            chkPrintHafezBeit.UseVisualStyleBackColor = true;

            var hint = new Label();
            hint.AutoSize = false;
            hint.BackColor = Color.Transparent;
            hint.ForeColor = Color.FromArgb(107, 114, 128);
            hint.RightToLeft = RightToLeft.Yes;
            hint.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 178);
            hint.TextAlign = ContentAlignment.MiddleRight;
            hint.Text = "برای هر فاکتور یک بیت از غزلیات حافظ، زیر «پیام پایین فاکتور» چاپ می‌شود (چاپ دوباره همان فاکتور همان بیت را دارد).";
            hint.SetBounds(16, 84, cardHafezBeit.Width - 2 * 16, 24);

            cardHafezBeit.Controls.Add(chkPrintHafezBeit);
            cardHafezBeit.Controls.Add(hint);
            tabPage2.Controls.Add(cardHafezBeit);

            // The stored value is read when the form loads, not while the card is built. Any
            // exception is swallowed, and the toggle then keeps whatever state it already had.
            Load += (o, e) =>
            {
                try { chkPrintHafezBeit.Checked = clsOption.PrintHafezBeitOnInvoice; } catch { }
            };
        }

        /// <summary>
        /// Must run after the Load handler above has filled the toggle. Otherwise the unchanged
        /// default would be written over the stored option.
        /// </summary>
        private void SaveHafezBeitSettings()
        {
            clsOption.PrintHafezBeitOnInvoice = chkPrintHafezBeit.Checked;
        }

        // ═══════════════════════════════════════════════════════════════════════
        //  1-الف) بررسی فی فروش زیر قیمت خرید
        // ═══════════════════════════════════════════════════════════════════════
        private void AddSalePriceCheckSettingsCard()
        {
            // Stacks under the Hafez card when it exists. Otherwise it falls back to cardPcPos and
            // then to cardTouchInvoice. The shift of 162 is the card height of 150 plus the 12
            // gap.
            Control anchor = cardHafezBeit ?? cardPcPos ?? cardTouchInvoice;
            foreach (Control c in tabPage2.Controls)
                if (c.Top > anchor.Bottom) c.Top += 162;

            cardSalePriceCheck = new SettingsCard();
            cardSalePriceCheck.Title = "هشدار فروش زیر قیمت خرید";
            cardSalePriceCheck.Name = "cardSalePriceCheck";
            cardSalePriceCheck.BackColor = Color.White;
            cardSalePriceCheck.RightToLeft = RightToLeft.Yes;
            cardSalePriceCheck.Location = new Point(anchor.Left, anchor.Bottom + 12);
            cardSalePriceCheck.Size = new Size(anchor.Width, 150);
            cardSalePriceCheck.Anchor = anchor.Anchor;

            var lbl = new Label();
            lbl.AutoSize = false;
            lbl.BackColor = Color.Transparent;
            lbl.ForeColor = Color.FromArgb(75, 85, 99);
            lbl.RightToLeft = RightToLeft.Yes;
            lbl.TextAlign = ContentAlignment.MiddleLeft;
            lbl.Text = "بررسی فی فروش بر اساس قیمت خرید :";
            // The label and the combo are right-aligned, with a 16-pixel right margin. On a card
            // 700 wide, for example, both start at 700 - 16 - 375 = 309.
            lbl.SetBounds(cardSalePriceCheck.Width - 16 - 375, 48, 375, 20);

            cmbSalePriceBelowCost = new ComboBox();
            cmbSalePriceBelowCost.Name = "cmbSalePriceBelowCost";
            cmbSalePriceBelowCost.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSalePriceBelowCost.RightToLeft = RightToLeft.Yes;
            cmbSalePriceBelowCost.Items.AddRange(clsSalePriceCheck.BasisNames);
            // Index 1 is what stays shown if the stored option cannot be applied when the form
            // loads.
            cmbSalePriceBelowCost.SelectedIndex = 1;
            cmbSalePriceBelowCost.SetBounds(cardSalePriceCheck.Width - 16 - 375, 70, 375, 24);

            var hint = new Label();
            hint.AutoSize = false;
            hint.BackColor = Color.Transparent;
            hint.ForeColor = Color.FromArgb(107, 114, 128);
            hint.RightToLeft = RightToLeft.Yes;
            hint.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 178);
            hint.TextAlign = ContentAlignment.MiddleRight;
            hint.Tag = "nosearch";
            hint.Text = "در فاکتور فروش، پیش‌فاکتور و فروش لمسی اگر فی فروش (بعد از تخفیف ردیف، بدون مالیات) کمتر از قیمت خرید باشد، " +
                        "هنگام ثبت ردیف و ذخیره پیغام می‌دهد و می‌توانید ادامه دهید یا قیمت را اصلاح کنید. کالایی که خرید ندارد بررسی نمی‌شود.";
            hint.SetBounds(16, 102, cardSalePriceCheck.Width - 2 * 16, AiPanelHeader);

            cardSalePriceCheck.Controls.Add(lbl);
            cardSalePriceCheck.Controls.Add(cmbSalePriceBelowCost);
            cardSalePriceCheck.Controls.Add(hint);
            tabPage2.Controls.Add(cardSalePriceCheck);

            Load += (o, e) =>
            {
                // If the stored basis is outside the range of BasisNames, setting SelectedIndex
                // throws ArgumentOutOfRangeException. The catch leaves the default index 1 in
                // place.
                try { cmbSalePriceBelowCost.SelectedIndex = clsOption.SalePriceBelowCostBasis; } catch { }
            };
        }

        private void SaveSalePriceCheckSettings()
        {
            // Math.Max turns the -1 of an empty selection into 0, so a negative basis is never
            // stored.
            clsOption.SalePriceBelowCostBasis = Math.Max(0, cmbSalePriceBelowCost.SelectedIndex);
        }

        // ═══════════════════════════════════════════════════════════════════════
        //  1-ب) اجازه ثبت فاکتور با مبلغ صفر (فاکتور بدون فی)
        // ═══════════════════════════════════════════════════════════════════════
        private void AddZeroAmountInvoiceSettingsCard()
        {
            // Stacks under the sale-price card, then the Hafez card, then cardTouchInvoice,
            // depending on which exists. The shift of 130 again equals the card height of 118 plus
            // 12.
            Control anchor = cardSalePriceCheck ?? cardHafezBeit ?? cardTouchInvoice;
            foreach (Control c in tabPage2.Controls)
                if (c.Top > anchor.Bottom) c.Top += 130;

            cardZeroAmountInvoice = new SettingsCard();
            cardZeroAmountInvoice.Title = "فاکتور بدون مبلغ";
            cardZeroAmountInvoice.Name = "cardZeroAmountInvoice";
            cardZeroAmountInvoice.BackColor = Color.White;
            cardZeroAmountInvoice.RightToLeft = RightToLeft.Yes;
            cardZeroAmountInvoice.Location = new Point(anchor.Left, anchor.Bottom + 12);
            cardZeroAmountInvoice.Size = new Size(anchor.Width, 118);
            cardZeroAmountInvoice.Anchor = anchor.Anchor;

            chkAllowZeroAmountInvoice = new ToggleSwitch();
            chkAllowZeroAmountInvoice.Name = "chkAllowZeroAmountInvoice";
            chkAllowZeroAmountInvoice.Text = "ثبت فاکتور خرید و فروش بدون مبلغ مجاز باشد";
            chkAllowZeroAmountInvoice.SetBounds(16, 52, cardZeroAmountInvoice.Width - 32, 28);
            chkAllowZeroAmountInvoice.UseVisualStyleBackColor = true;

            var hint = new Label();
            hint.AutoSize = false;
            hint.BackColor = Color.Transparent;
            hint.ForeColor = Color.FromArgb(107, 114, 128);
            hint.RightToLeft = RightToLeft.Yes;
            hint.Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 178);
            hint.TextAlign = ContentAlignment.MiddleRight;
            hint.Tag = "nosearch";
            hint.Text = "اگر خاموش باشد، در فاکتور خرید، فروش، برگشت‌ها، پیش‌فاکتور و فروش لمسی هر ردیف کالا باید مبلغ فی یا مبلغ کل داشته باشد و فاکتوری که ردیف بدون مبلغ دارد ذخیره نمی‌شود.";
            hint.SetBounds(16, 84, cardZeroAmountInvoice.Width - 32, 26);

            cardZeroAmountInvoice.Controls.Add(chkAllowZeroAmountInvoice);
            cardZeroAmountInvoice.Controls.Add(hint);
            tabPage2.Controls.Add(cardZeroAmountInvoice);

            Load += (o, e) =>
            {
                try { chkAllowZeroAmountInvoice.Checked = clsOption.AllowZeroAmountInvoice; } catch { }
            };
        }

        /// <summary>
        /// Copies the toggle straight into the option, with no check of other settings.
        /// </summary>
        private void SaveZeroAmountInvoiceSettings()
        {
            clsOption.AllowZeroAmountInvoice = chkAllowZeroAmountInvoice.Checked;
        }

        // ═══════════════════════════════════════════════════════════════════════
        //  1-ج) کارت دریافت و پرداخت: شرح خودکار واریز به حساب دیگران + کد پیگیری
        // ═══════════════════════════════════════════════════════════════════════
        private void AddPayReceiptSettingsCard()
        {
            // The shift of 198 equals the card height of 186 plus 12. The card holds two
            // toggle-and-hint pairs, with the toggles at 52 and 118 and the hints at 84 and 150.
            Control anchor = cardZeroAmountInvoice ?? cardSalePriceCheck ?? cardTouchInvoice;
            foreach (Control c in tabPage2.Controls)
                if (c.Top > anchor.Bottom) c.Top += 198;

            cardPayReceipt = new SettingsCard();
            cardPayReceipt.Title = "دریافت و پرداخت";
            cardPayReceipt.Name = "cardPayReceipt";
            cardPayReceipt.BackColor = Color.White;
            cardPayReceipt.RightToLeft = RightToLeft.Yes;
            cardPayReceipt.Location = new Point(anchor.Left, anchor.Bottom + 12);
            cardPayReceipt.Size = new Size(anchor.Width, 186);
            cardPayReceipt.Anchor = anchor.Anchor;

            chkAutoDescriptionForDepositToOthers = new ToggleSwitch();
            chkAutoDescriptionForDepositToOthers.Name = "chkAutoDescriptionForDepositToOthers";
            chkAutoDescriptionForDepositToOthers.Text = "شرح خودکار «واریز به حساب دیگران» در توضیحات دریافت";
            chkAutoDescriptionForDepositToOthers.SetBounds(16, 52, cardPayReceipt.Width - 32, 28);
            chkAutoDescriptionForDepositToOthers.UseVisualStyleBackColor = true;

            // Hint builds the grey, right-to-left label. Only the size and position are set here.
            var depositHint = Hint("با انتخاب شخص در ردیف «واریز به حساب دیگران»، ستون توضیحات با نام دو طرف پر می‌شود؛ مثلاً «رحیمی واریز کرد به حساب محمدی».");
            depositHint.SetBounds(16, 84, cardPayReceipt.Width - 32, 26);

            chkPayTrackingCode = new ToggleSwitch();
            chkPayTrackingCode.Name = "chkPayTrackingCode";
            chkPayTrackingCode.Text = "ثبت کد پیگیری در دریافت و پرداخت";
            chkPayTrackingCode.SetBounds(16, 118, cardPayReceipt.Width - 32, 28);
            chkPayTrackingCode.UseVisualStyleBackColor = true;

            var trackHint = Hint("ستون «کد پیگیری» برای ردیف‌های بانک و واریز به حساب دیگران؛ اگر همان کد با همان مبلغ قبلاً ثبت شده باشد، هنگام ذخیره نام، مبلغ و تاریخ ثبت‌های قبلی نشان داده می‌شود و تأیید گرفته می‌شود.");
            trackHint.SetBounds(16, 150, cardPayReceipt.Width - 32, 30);

            cardPayReceipt.Controls.Add(chkAutoDescriptionForDepositToOthers);
            cardPayReceipt.Controls.Add(depositHint);
            cardPayReceipt.Controls.Add(chkPayTrackingCode);
            cardPayReceipt.Controls.Add(trackHint);
            tabPage2.Controls.Add(cardPayReceipt);

            Load += (o, e) =>
            {
                try { chkAutoDescriptionForDepositToOthers.Checked = clsOption.AutoDescriptionForDepositToOthers; } catch { }
                try { chkPayTrackingCode.Checked = clsOption.PayTrackingCode; } catch { }
            };
        }

        /// <summary>
        /// Returns an unplaced label. The caller must set its bounds and add it to a card. Tag
        /// "nosearch" matches the tag set on the other hint labels in this file.
        /// </summary>
        private static Label Hint(string text)
        {
            return new Label
            {
                AutoSize = false,
                BackColor = Color.Transparent,
                ForeColor = Color.FromArgb(107, 114, 128),
                RightToLeft = RightToLeft.Yes,
                Font = new Font("Tahoma", 9F, FontStyle.Regular, GraphicsUnit.Point, 178),
                TextAlign = ContentAlignment.MiddleRight,
                Tag = "nosearch",
                Text = text
            };
        }

        /// <summary>
        /// Writes both toggles of the payment card back to clsOption in one step.
        /// </summary>
        private void SavePayReceiptSettings()
        {
            clsOption.AutoDescriptionForDepositToOthers = chkAutoDescriptionForDepositToOthers.Checked;
            clsOption.PayTrackingCode = chkPayTrackingCode.Checked;
        }

        // ═══════════════════════════════════════════════════════════════════════
        //  2) کارت‌های تنظیمات ایمیل من
        // ═══════════════════════════════════════════════════════════════════════
        private Label MyEmailLabel(SettingsCard card, string text, int top)
        {
            // Every label sits in a right-hand column 160 wide whose left edge is at card.Width -
            // 176, which leaves a 16-pixel right margin. It is anchored to the top-right so it
            // keeps that margin when the card is resized.
            var l = new Label { AutoSize = false, BackColor = Color.Transparent, RightToLeft = RightToLeft.Yes, Text = text, TextAlign = ContentAlignment.MiddleRight, Font = MyEmailFont };
            l.SetBounds(card.Width - 176, top, 160, 26);
            l.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            card.Controls.Add(l);
            return l;
        }

        private T MyEmailField<T>(SettingsCard card, T c, int top, int width, int rightOffset = 0) where T : Control
        {
            c.Font = MyEmailFont;
            // Puts the field to the left of the label column, with an 8-pixel gap, shifted further
            // left by rightOffset. For example, on an 800-wide card a 260-wide combo starts at 800
            // - 176 - 260 - 8 = 356. A 64-wide port field with offset 228 starts at 800 - 176 - 64
            // - 8 - 228 = 324.
            c.SetBounds(card.Width - 176 - width - 8 - rightOffset, top, width, 26);
            c.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            card.Controls.Add(c);
            return c;
        }

        private Label MyEmailHint(SettingsCard card, int top, int height)
        {
            var l = new Label { AutoSize = false, BackColor = Color.Transparent, ForeColor = MyEmailMuted, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.TopRight, Font = MyEmailFont, Tag = "nosearch" };
            // Spans the full card width inside 16-pixel margins. It is anchored left and right, so
            // it stretches with the card. The caller supplies the text.
            l.SetBounds(16, top, card.Width - 32, height);
            l.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            card.Controls.Add(l);
            return l;
        }

        private void AddMyEmailSettingsCards()
        {
            // These two heights drive both the shift of the existing tab content and the size of
            // the new cards, so changing one without the other causes overlaps.
            int myEmailCardHeight = 414;
            int emailBackupCardHeight = 350;

            Control anchor = cardEmailAccount;
            // Every control already on the tab moves down by 414 + 350 + 24 = 788, which is the
            // two card heights plus two 12-pixel gaps. This happens before the new cards are
            // added, so they stay at the top.
            foreach (Control t in tabEmailSetting.Controls)
                t.Top += myEmailCardHeight + emailBackupCardHeight + 24;

            // If IsMain throws, the card is treated as read-only rather than editable.
            try { myEmailEditable = clsAccess.IsMain; } catch { myEmailEditable = false; }

            // ── کارت ایمیل من ──
            cardMyEmail = new SettingsCard
            {
                Title = "ایمیل من (ارسال اطلاعات و پشتیبان به ایمیل خودتان)",
                Name = "cardMyEmail",
                BackColor = Color.White,
                RightToLeft = RightToLeft.Yes
            };
            // The first card takes the reference card's left edge, width and Anchor, but it is
            // pinned to a top of 12.
            cardMyEmail.SetBounds(anchor.Left, 12, anchor.Width, myEmailCardHeight);
            cardMyEmail.Anchor = anchor.Anchor;

            lblMyEmailOwner = MyEmailHint(cardMyEmail, 46, 36);
            lblMyEmailOwner.Text = myEmailEditable
                ? "فقط کاربر اصلی این بخش را ویرایش می‌کند؛ کاربران فقط به همین آدرس‌ها می‌توانند ایمیل بفرستند."
                : "فقط کاربر اصلی (اولین کاربر تعریف‌شده) می‌تواند تنظیمات ایمیل را ثبت یا ویرایش کند.";
            // Only in the read-only case does the owner notice turn a warning colour.
            if (!myEmailEditable) lblMyEmailOwner.ForeColor = Color.FromArgb(180, 83, 9);

            // سرویس ایمیل
            MyEmailLabel(cardMyEmail, "سرویس ایمیل:", 90);
            cmbMyEmailProvider = MyEmailField(cardMyEmail, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes }, 90, 260);
            // Provider objects are added as they are. The address Leave handler below compares the
            // selection to them by reference.
            foreach (var p in clsMyEmail.Providers) cmbMyEmailProvider.Items.Add(p);

            MyEmailLabel(cardMyEmail, "آدرس ایمیل:", 122);
            txtMyEmailAddress = MyEmailField(cardMyEmail, new TextBox { RightToLeft = RightToLeft.No, MaxLength = 120 }, 122, 300);

            MyEmailLabel(cardMyEmail, "رمز ایمیل (رمز برنامه):", 154);
            txtMyEmailPassword = MyEmailField(cardMyEmail, new TextBox { RightToLeft = RightToLeft.No, UseSystemPasswordChar = true, MaxLength = 200 }, 154, 300);

            MyEmailLabel(cardMyEmail, "سرور ارسال (SMTP):", 186);
            txtMyEmailSmtpHost = MyEmailField(cardMyEmail, new TextBox { RightToLeft = RightToLeft.No }, 186, AiUrlWidth);
            // The port and TLS boxes share the host row. Their right offsets of 228 and 300 push
            // them left of the host field.
            txtMyEmailSmtpPort = MyEmailField(cardMyEmail, new TextBox { RightToLeft = RightToLeft.No, MaxLength = 5 }, 186, 64, 228);
            chkMyEmailTls = MyEmailField(cardMyEmail, new CheckBox { Text = "TLS", RightToLeft = RightToLeft.Yes, BackColor = Color.Transparent }, 186, 60, 300);

            MyEmailLabel(cardMyEmail, "سرور دریافت (IMAP):", 218);
            txtMyEmailImapHost = MyEmailField(cardMyEmail, new TextBox { RightToLeft = RightToLeft.No }, 218, AiUrlWidth);
            txtMyEmailImapPort = MyEmailField(cardMyEmail, new TextBox { RightToLeft = RightToLeft.No, MaxLength = 5 }, 218, 64, 228);

            MyEmailLabel(cardMyEmail, "گیرنده‌های دیگر:", 250);
            // With this width the field's left edge works out to card.Width - 176 - width - 8 =
            // 16, so it spans to the left margin. The anchor is then widened to stretch with the
            // card.
            txtMyEmailRecipients = MyEmailField(cardMyEmail, new TextBox { RightToLeft = RightToLeft.No, MaxLength = 500 }, 250, cardMyEmail.Width - 176 - 8 - 16);
            txtMyEmailRecipients.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            MyEmailHint(cardMyEmail, 278, 20).Text = "اختیاری؛ چند آدرس را با ویرگول جدا کنید. پشتیبان‌ها همیشه به خود «آدرس ایمیل» فرستاده می‌شوند تا هنگام بازیابی از همان صندوق خوانده شوند.";

            lblMyEmailHint = MyEmailHint(cardMyEmail, 302, 44);

            btnMyEmailTest = new Button
            {
                Text = "آزمایش اتصال (ارسال ایمیل آزمایشی)",
                RightToLeft = RightToLeft.Yes,
                FlatStyle = FlatStyle.System,
                Font = MyEmailFont
            };
            btnMyEmailTest.SetBounds(cardMyEmail.Width - 16 - 250, 354, 250, 30);
            btnMyEmailTest.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cardMyEmail.Controls.Add(btnMyEmailTest);

            lblMyEmailStatus = MyEmailHint(cardMyEmail, 360, 46);
            // The status label starts at 16 and ends 8 pixels before the test button, so its text
            // never runs under the button.
            lblMyEmailStatus.Width = btnMyEmailTest.Left - 24;
            lblMyEmailStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblMyEmailStatus.Text = "با کلید Ctrl+Shift+E در هر پنجره، تصویر و جدول‌های همان پنجره، و با دکمه ایمیل پیش‌نمایش گزارش‌ها، خود گزارش به این ایمیل فرستاده می‌شود.";

            // ── کارت پشتیبان خودکار به ایمیل ──
            cardEmailBackup = new SettingsCard
            {
                Title = "پشتیبان خودکار به ایمیل",
                Name = "cardEmailBackup",
                BackColor = Color.White,
                RightToLeft = RightToLeft.Yes
            };
            // Placed 12 below the first card, at a top of 12 + 414 + 12 = 438. That makes its
            // bottom 788, which matches the shift applied to the older controls.
            cardEmailBackup.SetBounds(anchor.Left, cardMyEmail.Bottom + 12, anchor.Width, emailBackupCardHeight);
            cardEmailBackup.Anchor = anchor.Anchor;

            chkEmailBackupEnabled = new ToggleSwitch { Name = "chkEmailBackupEnabled", Text = "ارسال خودکار پشتیبان اطلاعات به ایمیل در روزها و ساعت‌های زیر", UseVisualStyleBackColor = true };
            chkEmailBackupEnabled.SetBounds(16, 48, cardEmailBackup.Width - 32, 28);
            chkEmailBackupEnabled.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cardEmailBackup.Controls.Add(chkEmailBackupEnabled);

            MyEmailLabel(cardEmailBackup, "روزهای هفته:", 84);
            chkEmailBackupDays = new CheckBox[7];
            // Day boxes are laid out from right to left, starting just left of the label column.
            // dx is the right edge of the next box.
            int dx = cardEmailBackup.Width - 176 - 8;
            for (int i = 0; i < 7; i++)
            {
                var cb = new CheckBox { Text = EmailBackupSchedule.DayNames[i], RightToLeft = RightToLeft.Yes, BackColor = Color.Transparent, Font = MyEmailFont, Tag = "nosearch" };
                // Each width is the measured text plus 26 pixels for the check glyph. For a day
                // name 40 pixels wide, the box is 66 wide, is placed at dx - 66, and dx then drops
                // by 72 to leave a 6-pixel gap.
                int w = TextRenderer.MeasureText(cb.Text, MyEmailFont).Width + 26;
                cb.SetBounds(dx - w, 84, w, 26);
                cb.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                dx -= (w + 6);
                cardEmailBackup.Controls.Add(cb);
                // The array keeps the seven boxes in DayNames order, so index i matches the day at
                // position i.
                chkEmailBackupDays[i] = cb;
            }

            MyEmailLabel(cardEmailBackup, "ساعت‌ها:", 116);
            txtEmailBackupTimes = MyEmailField(cardEmailBackup, new TextBox { RightToLeft = RightToLeft.No, MaxLength = 120 }, 116, AiUrlWidth);
            var tHint = new Label { AutoSize = false, BackColor = Color.Transparent, ForeColor = MyEmailMuted, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleRight, Font = MyEmailFont, Tag = "nosearch" };
            tHint.Text = clsDigits.Convert("چند ساعت را با فاصله جدا کنید؛ مثلا 13:00  20:30");
            // The example text fills the space to the left of the times field and ends 8 pixels
            // before it.
            tHint.SetBounds(16, 116, txtEmailBackupTimes.Left - 24, 26);
            tHint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cardEmailBackup.Controls.Add(tHint);

            chkEmailBackupCatchUp = new ToggleSwitch { Name = "chkEmailBackupCatchUp", Text = "اگر برنامه در آن ساعت باز نبود، در اولین اجرای بعدی برنامه فرستاده شود", UseVisualStyleBackColor = true };
            chkEmailBackupCatchUp.SetBounds(16, 150, cardEmailBackup.Width - 32, 28);
            chkEmailBackupCatchUp.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cardEmailBackup.Controls.Add(chkEmailBackupCatchUp);

            MyEmailLabel(cardEmailBackup, "هنگام خروج از برنامه:", 186);
            cmbEmailBackupOnExit = MyEmailField(cardEmailBackup, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes }, 186, 260);
            // The items are added in a fixed order. Any stored value for this combo is an index
            // into these three entries.
            cmbEmailBackupOnExit.Items.AddRange(new object[] { "ارسال نشود", "هر بار پشتیبان فرستاده شود", "روزی یک بار (اولین خروج هر روز)" });

            lblEmailBackupStatus = MyEmailHint(cardEmailBackup, 222, 44);

            MyEmailHint(cardEmailBackup, 268, 36).Text = "پشتیبان فقط روی کامپیوتری گرفته می‌شود که SQL Server روی آن نصب است (کامپیوتر سرور) و برنامه روی آن باز است. پشتیبان فشرده می‌شود و اگر بزرگ باشد در چند ایمیل فرستاده می‌شود. برای بازیابی: امکانات ← بازیابی پشتیبان ← «از ایمیل».";

            btnEmailBackupNow = new Button
            {
                Text = "ارسال پشتیبان همین الان",
                RightToLeft = RightToLeft.Yes,
                FlatStyle = FlatStyle.System,
                Font = MyEmailFont
            };
            btnEmailBackupNow.SetBounds(cardEmailBackup.Width - 16 - 200, 308, 200, 30);
            btnEmailBackupNow.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            cardEmailBackup.Controls.Add(btnEmailBackupNow);

            tabEmailSetting.Controls.Add(cardMyEmail);
            tabEmailSetting.Controls.Add(cardEmailBackup);

            // رویدادها
            cmbMyEmailProvider.SelectedIndexChanged += (s, e) => MyEmailProviderChanged();
            // When focus leaves the address, the provider inferred from the text is selected. The
            // reference check skips the assignment when that provider is already selected. A new
            // selection raises SelectedIndexChanged, which runs MyEmailProviderChanged.
            txtMyEmailAddress.Leave += (s, e) =>
            {
                var p = clsMyEmail.ProviderForAddress(txtMyEmailAddress.Text);
                if (p != null && !ReferenceEquals(cmbMyEmailProvider.SelectedItem, p)) cmbMyEmailProvider.SelectedItem = p;
            };
            chkEmailBackupEnabled.CheckedChanged += (s, e) => MyEmailEnableBackupFields();
            btnMyEmailTest.Click += (s, e) => MyEmailTest();
            btnEmailBackupNow.Click += (s, e) => MyEmailBackupNow();

            // Loads the stored email settings once the form is shown. A disposed form is skipped.
            // A failure does not stop the form from opening; its message is shown in the status
            // label.
            Load += (o, e) =>
            {
                if (IsDisposed) return;
                try { LoadMyEmailSettings(); }
                catch (Exception ex) { lblMyEmailStatus.Text = "تنظیمات ایمیل خوانده نشد: " + ex.Message; }
            };
        }
    }
}
