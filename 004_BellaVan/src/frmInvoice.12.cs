/*
 * Supports the invoice form in several ways: it styles buttons, routes hotkeys, asks how a saved
 * invoice is settled, offers to convert an edited pre-invoice, and guards sale prices that fall
 * below cost. ProcessCmdKey sends keys first to the messenger shortcut, then to the view-only
 * block, compact mode and the inline grid handlers, and finally to Enter-based focus movement.
 * AskInvoiceSettlement and AskEditedInvoiceSettlement put their answer in the shared settle*
 * fields rather than in a return value. AskPreInvoiceConvert sets convertPreInvoiceAfterSave
 * before saving, and ConvertSavedPreInvoice consumes it after saving. The price checks share
 * intSalePriceAsked, salePricePending, salePriceAccepted and the bolSalePriceChecking guard.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ObvaVo.Windows;
using static ObvaVo.Windows.Enumaration;
using System.Linq;
using Norrora.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.Data;
using BellaVan.Classes;
using BellaVan.Core;
using BellaVan.Forms;
using AccountNoeSanad = BellaVan.Classes.EnumarationAccount.AccountNoeSanad;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        /// <summary>
        /// گرادیان کم‌کنتراست + تایپوگرافی برای دکمه‌های استراتژی (ذخیره/حذف/بازگشت/معرف و ...)
        /// </summary>
        private void StyleButton(System.Windows.Forms.Button b)
        {
            // The null name becomes an empty string, and the lowercase copy makes matching
            // case-insensitive. The checks are ordered, so a name holding both "save" and "delete"
            // gets the save pair. For example, "btnSaveInvoice" becomes "btnsaveinvoice" and picks
            // the green pair.
            string n = (b.Name ?? "").ToLower();
            Color back = Color.FromArgb(239, 246, 255), hover = Color.FromArgb(37, 99, 235);
            if (n.Contains("save") || n == "btnadd") { back = Color.FromArgb(220, 252, 231); hover = Color.FromArgb(22, 163, 74); }
            else if (n.Contains("delete")) { back = Color.FromArgb(254, 226, 226); hover = Color.FromArgb(220, 38, 38); }
            else if (n.Contains("cancel") || n.Contains("exit")) { back = Color.FromArgb(241, 245, 249); hover = Color.FromArgb(100, 116, 139); }
            // دکمه‌های کوچکِ تصویردار دست‌نخورده می‌مانند
            if (b.Width < 60 && b.Image != null) return;
            // The hover colour and the resting colour are passed to SetProp under the two named
            // properties. Skipped small image buttons never reach this point, so they keep their
            // existing look.
            SetProp(b, "Back_Color_On_Focuse", hover);
            SetProp(b, "Back_Color_On_Lost_Focuse", back);
            // The flat style is needed for the FlatAppearance border settings to take effect.
            // Turning off UseVisualStyleBackColor lets the BackColor below actually paint.
            b.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 1;
            b.FlatAppearance.BorderColor = hover;
            b.UseVisualStyleBackColor = false;
            b.BackColor = back;
            b.ForeColor = Color.FromArgb(30, 41, 59);
            // The skin gradient attached next runs from the resting colour to a shade 14 lower in
            // each channel, clamped at 0. For 239,246,255 the lower shade is 225,232,241.
            b.Cursor = System.Windows.Forms.Cursors.Hand;
            // گرادیان لطیف
            RoundButtonSkin.Attach(b, back,
                Color.FromArgb(System.Math.Max(0, back.R - 14), System.Math.Max(0, back.G - 14), System.Math.Max(0, back.B - 14)), hover, b.ForeColor);
        }
        /// <summary>
        /// Walks down the chain of nested ContainerControl.ActiveControl values to the innermost
        /// focused control. If nothing inside is active, the form itself is returned.
        /// </summary>
        private System.Windows.Forms.Control GetFocusedControl()
        {
            System.Windows.Forms.Control active = this;
            while (active is System.Windows.Forms.ContainerControl container && container.ActiveControl != null)
                active = container.ActiveControl;
            return active;
        }
        /// <summary>فاکتور حساب: فقط چاپ — ثبت و ویرایش و حذف قفل می‌شوند</summary>
        public void ApplyViewOnly()
        {
            // ProcessCmdKey reads bolViewOnly to block keys. The form and four buttons go to
            // clsViewOnly.Lock. The print button is then forced back to enabled and visible,
            // whatever Lock did to it.
            bolViewOnly = true;
            clsViewOnly.Lock(this, btnSaveReciptAndPrint, btnExitJaltelin, btnMessenger, btnActions);
            // دکمه چاپ در دسترس می‌ماند
            btnSaveReciptAndPrint.Enabled = btnSaveReciptAndPrint.Visible = true;
        }
        /// <summary>هات‌کی‌های محلی فاکتور</summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            // F11 = پیام‌رسان، در هر حالت فرم (نوار/لیست/سلول)
            if (keyData == System.Windows.Forms.Keys.F11 && btnMessenger != null && BarButtonShown(btnMessenger))
            {
                // F11 works only while the messenger button exists and is shown on its bar.
                // Returning true consumes the key, so no other handler sees it.
                SendToMessenger();
                return true;
            }
            // «فقط مشاهده» (همگانی): کلیدهای ثبت فاکتور، زدن ترازو و... بسته
            if (bolViewOnly && clsViewOnly.BlockKey(keyData, System.Windows.Forms.Keys.F4)) return true;
            // خلوت حرفه‌ای (F9)
            if (HandleCompactKey(keyData)) return true;

            // حالت مستقیم در ردیف آخر: کلیدهای درون‌خطیِ شفاف
            if (bolInlineReady && grdFactor != null && grdFactor.ContainsFocus)
            {
                // The key code and its modifiers are split out of the combined keyData. For
                // example, Shift+Tab gives code Tab with shift true and ctrl false.
                System.Windows.Forms.Keys code = keyData & System.Windows.Forms.Keys.KeyCode;
                bool shift = (keyData & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift;
                bool ctrl = (keyData & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control;
                // Only Return, Tab, F3, Escape and Ctrl+Delete are offered to HandleGridKey. If it
                // declines, the key falls through to the typing handlers below.
                if (code == System.Windows.Forms.Keys.Return || code == System.Windows.Forms.Keys.Tab ||
                    code == System.Windows.Forms.Keys.F3 || code == System.Windows.Forms.Keys.Escape ||
                    (code == System.Windows.Forms.Keys.Delete && ctrl))
                {
                    if (HandleGridKey(code, shift, ctrl)) return true;
                }
                // تایپ مستقیم: اول سلول تدارک (منطق پایه)، بعد سلول ساخته‌شده
                if (TryTypeToEdit(keyData)) return true;
                // The order matters: base-logic typing is tried first, then the custom cell
                // typing, which receives the message by reference, then arrow handling. This
                // branch always ends in base.ProcessCmdKey, so the Enter navigation further down
                // never runs while the inline grid has focus.
                if (TryTypeToEditCustom(ref msg, keyData)) return true;
                if (HandleEditArrowKey(keyData)) return true;
                return base.ProcessCmdKey(ref msg, keyData);
            }

            // Outside the inline grid, Enter and Shift+Enter act like field navigation, unless the
            // focused control needs Enter for itself.
            if (keyData == System.Windows.Forms.Keys.Return || keyData == (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Return))
            {
                System.Windows.Forms.Control focusedControl = this.GetFocusedControl();
                // Buttons, grids, multiline text boxes and open combo boxes keep Enter for their
                // own use, as does a null focus. For these the key goes on to base processing.
                bool enterBelongsToControl = focusedControl == null ||
                    focusedControl is System.Windows.Forms.Button ||
                    focusedControl is RadGridView ||
                    (focusedControl is System.Windows.Forms.TextBoxBase tbxEnter && tbxEnter.Multiline) ||
                    (focusedControl is System.Windows.Forms.ComboBox cboDrop && cboDrop.DroppedDown);
                if (!enterBelongsToControl)
                {
                    // Plain Return moves forward and Shift+Return moves backward. The arguments
                    // ask for tab stops only, include nested controls and wrap around at the ends.
                    this.SelectNextControl(focusedControl, keyData == System.Windows.Forms.Keys.Return, true, true, true);
                    // پس از رفتن به کنترل بعدی، در ردیف آخر وارد حالت مستقیم می‌شویم.
                    if (bolInlineReady && grdFactor.ContainsFocus) FocusEntry();
                    // If navigation lands inside grdFactor while inline mode is ready, FocusEntry
                    // is called first so typing starts in the entry row. Enter is always consumed
                    // here.
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>عکس سند: دریافتی↔پرداختی</summary>
        private static AccountNoeSanad OppositeKind(AccountNoeSanad kind)
        {
            // Any value other than Daryaft maps to Daryaft, so Pardakht and every other kind give
            // Daryaft.
            return kind == AccountNoeSanad.Daryaft ? AccountNoeSanad.Pardakht : AccountNoeSanad.Daryaft;
        }

        /// <summary>جمع آنچه تا این لحظه با مشتری بابت این فاکتور تسویه شده</summary>
        private static decimal SettledOnInvoice(long invoiceId, long customerId, AccountNoeSanad kind)
        {
            // Sums the settlement already recorded against the invoice. Only detail lines count
            // whose account has DraftID equal to the invoice, Automatic equal to 0 and Recycle
            // equal to 1. The local byte is used so the comparison runs inside the query.
            byte exist = 1;
            decimal[] t = BellaVan.Core.Db.Read(db =>
            {
                var lines = db.TblAccountDetails.Where(d =>
                    d.TblAccount.DraftID == invoiceId && d.TblAccount.Automatic == 0 && d.TblAccount.Recycle == exist);
                // The cast to decimal? lets an empty match produce null in the database sum, and
                // that null becomes 0. Credit and debit are summed only where the customer is the
                // creditor or the debtor side.
                decimal credit = lines.Where(d => d.CreditorID == customerId).Sum(d => (decimal?)d.Creditor) ?? 0;
                decimal debit = lines.Where(d => d.DebitID == customerId).Sum(d => (decimal?)d.Debit) ?? 0;
                return new[] { credit, debit };
            });
            // The result is signed by the kind. Say the customer was credited 500 and debited 100.
            // Daryaft then gives 400, and Pardakht gives -400.
            return kind == AccountNoeSanad.Daryaft ? (t[0] - t[1]) : (t[1] - t[0]);
        }

        /// <summary>
        /// Forush and BargashtKharid settle with Daryaft, and Kharid and BargashtForush with
        /// Pardakht. Any other type, such as Pish_Factor, gives null, and AskInvoiceSettlement then
        /// skips the prompt.
        /// </summary>
        private static AccountNoeSanad? SettlementDocumentKind(Invoice_And_PayReceipt_Type type)
        {
            switch (type)
            {
                case Invoice_And_PayReceipt_Type.Forush:
                case Invoice_And_PayReceipt_Type.BargashtKharid:
                    return AccountNoeSanad.Daryaft;
                case Invoice_And_PayReceipt_Type.Kharid:
                case Invoice_And_PayReceipt_Type.BargashtForush:
                    return AccountNoeSanad.Pardakht;
                default:
                    return null;
            }
        }
        /// <summary>
        /// پیغام ذخیره فاکتور (و سند تسویه).
        /// اگر به‌خاطر برخورد شماره، شماره عوض شده کاربر خبردار می‌شود.
        /// </summary>
        private void ShowInvoiceSavedMessage(long changedInvoiceNumber, long shownInvoiceNumber = 0)
        {
            // A nonzero changedInvoiceNumber reports the saved number. When shownInvoiceNumber is
            // also nonzero, the message names both numbers, because the displayed number was taken
            // by someone else.
            var lines = new List<string>();
            if (changedInvoiceNumber != 0)
                lines.Add(shownInvoiceNumber != 0
                    ? string.Format("شماره {0} را کاربر دیگری زودتر ثبت کرده بود؛ فاکتور با شماره {1} ذخیره شد.", shownInvoiceNumber, changedInvoiceNumber)
                    : string.Format("فاکتور با شماره {0} ذخیره شد.", changedInvoiceNumber));
            if (!string.IsNullOrEmpty(paymentSaveText)) lines.Add(paymentSaveText);
            // The success line appears only when the option is enabled. It names the payment
            // document kind when paymentSaveKind is set.
            if (clsOption.ShowSuccedMessageAfterSaveOdeEdit)
                lines.Add(paymentSaveKind != null ? string.Format("فاکتور و سند {0} با موفقیت ذخیره شد.", paymentSaveKind) : ".اطلاعات با موفقیت ذخیره شد");
            // The payment fields are cleared here, so a later save does not repeat this save's
            // payment text.
            paymentSaveKind = null; paymentSaveText = "";
            // The box is shown only when at least one line was collected, with the lines joined by
            // newlines.
            if (lines.Count > 0) AppMessageBox.Show(string.Join("\n", lines.ToArray()), "پیغام",
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }
        /// <summary>فاکتور قبلی است که ویرایش می‌شود (بعد از ذخیره)</summary>
        private bool IsEditingSavedInvoice
        {
            get
            {
                // Tag is compared as a lowercase string against Edit_Mode. A loaded record with a
                // nonzero InvoiceID is also required, so an unsaved form never counts as editing.
                return Tag != null && Tag.ToString().ToLower() == Document_Type.Edit_Mode.ToString().ToLower() &&
                       TblInvoiceForEditOrView != null && TblInvoiceForEditOrView.InvoiceID != 0;
            }
        }
        /// <summary>
        /// پرسش تسویه: مبلغ فاکتور همین حالا با سند دریافت/پرداخت تسویه شود، به اقساط تبدیل شود
        /// یا به حساب شخص برود. عنوان و مبلغ سند در settle* نگه داشته می‌شوند.
        /// </summary>
        private bool AskInvoiceSettlement()
        {
            // Every settle* field is reset first, so each early return leaves "no settlement"
            // behind. Every path returns true, and the answer lives only in these fields.
            settleWithPayment = false; settleInstallment = false; settleKind = null; settleAmount = 0;
            settleTitle = settleCaption = null;
            // The prompt is skipped while a receipt is shown, when Tag is null or equals
            // Sanim_Invoice, and when no customer is selected.
            if (bolShowReceipt) return true;
            if (Tag == null || Tag.ToString().ToLower() == Document_Type.Sanim_Invoice.ToString().ToLower()) return true;
            if (ucCustomerSelect1.TblCustomerInstance == null || ucCustomerSelect1.TblCustomerInstance.CustomerID == 0) return true;
            AccountNoeSanad? kind = SettlementDocumentKind(_InvoiceType);
            if (kind == null) return true;
            decimal invoiceTotal;
            // Both the Latin comma and the Arabic comma are stripped before parsing, so
            // "1,250,000" becomes 1250000. A parse failure leaves invoiceTotal at 0.
            decimal.TryParse((txtTotalAmount.Text ?? "").Replace(",", "").Replace("،", ""), out invoiceTotal);
            // فاکتور اقساطی پرسش تسویه ندارد
            if (EditingInstallmentInvoice()) return true;
            // When a saved invoice already has a manual settlement document, only the difference
            // is asked about, and the normal prompt is skipped. Without one, the code falls
            // through and the full total is offered.
            if (IsEditingSavedInvoice)
            {
                long invoiceId = TblInvoiceForEditOrView.InvoiceID;
                byte exist = 1;
                bool hasSettlement = BellaVan.Core.Db.Read(db => db.TblAccounts.Any(a =>
                    a.DraftID == invoiceId && a.Automatic == 0 && a.Recycle == exist));
                if (hasSettlement)
                    return AskEditedInvoiceSettlement(kind.Value, invoiceTotal,
                        SettledOnInvoice(invoiceId, TblInvoiceForEditOrView.CustomerID, kind.Value));
            }

            // A zero total, including an unparsable one, ends the prompt with no settlement
            // chosen.
            if (invoiceTotal == 0) return true;
            // The kind and the full total are stored before the question. They remain set even if
            // the user sends the amount to the account, so callers must check settleWithPayment or
            // settleInstallment.
            settleKind = kind; settleAmount = invoiceTotal;
            bool receipt = kind == AccountNoeSanad.Daryaft;
            string action = receipt ? "دریافت وجه" : "پرداخت وجه";
            string side = receipt ? "بدهکار" : "بستانکار";
            // The message states the invoice type, the formatted total and the customer. It then
            // asks whether to settle now or leave the customer's account as debtor or creditor,
            // depending on the kind.
            string text = string.Format("{0} به مبلغ {1} برای {2} صادر شد\n\nمبلغ فاکتور همین حالا {3} می‌شود یا حساب شخص {4} شود؟",
                strInvoiceTypeName, clsNumberDisplay.Format(invoiceTotal), ucCustomerSelect1.TblCustomerInstance.CustomerName,
                receipt ? "دریافت" : "پرداخت", side);
            // دسترسی اقساط: دکمهٔ «تبدیل به اقساط» — وگرنه فقط ذخیره/تسویه
            if (InstallmentMenusOn && clsAccess.Can("inv.installment.new"))
            {
                // With installment menus on and the inv.installment.new permission, a three-button
                // box is shown. Index 0 means pay now, 1 means convert to installments, and 2 or
                // Esc means leave it on the account.
                int pick = ChooseSettlement("تسویه فاکتور", receipt,
                    clsDigits.Convert(text.Replace("یا حساب شخص", "، به اقساط تبدیل شود یا حساب شخص")),
                    action, "تبدیل به اقساط", side);
                // The rewritten text inserts the installment option into the sentence. Without the
                // permission, a two-button box is used, where only index 0 sets settleWithPayment.
                settleWithPayment = (pick == 0); settleInstallment = (pick == 1);
            }
            else settleWithPayment = (ChooseSettlement("تسویه فاکتور", receipt, clsDigits.Convert(text), action, side) == 0);
            return true;
        }
        /// <summary>
        /// کادرِ انتخابِ روشِ تسویه؛ دریافت سبز و پرداخت نارنجی.
        /// بستن کادر همان آخرین دکمه حساب می‌شود.
        /// </summary>
        private int ChooseSettlement(string heading, bool receipt, string text, params string[] buttons)
        {
            // One item is built per button text, and button i answers to the digit key D1+i, so
            // the first button is key 1. The first, last and middle buttons get different glyphs.
            var items = new List<ActionBox.Item>();
            for (int i = 0; i < buttons.Length; i++)
            {
                bool first = (i == 0), last = (i == buttons.Length - 1);
                items.Add(new ActionBox.Item
                {
                    Title = buttons[i], Glyph = ((char)(first ? '\uE73E' : (last ? '\uE8A5' : '\uE787'))).ToString(),
                    KeyText = clsDigits.Convert((i + 1).ToString()), Key = (System.Windows.Forms.Keys)(System.Windows.Forms.Keys.D1 + i)
                });
            }
            // The accent and tint colours depend only on whether the document is a receipt.
            Color accent = receipt ? Color.FromArgb(22, 163, 74) : Color.FromArgb(234, 88, 12);
            Color tint = receipt ? Color.FromArgb(220, 252, 231) : Color.FromArgb(255, 237, 213);
            int chosen;
            // The last button text is passed to the box along with the items, the message and a
            // width of 540.
            using (var box = new ActionBox(heading, "", '\uE897'.ToString(), accent, tint, items, text, 540, true, buttons[buttons.Length - 1]))
            {
                box.TintHeader = true; box.CenterTitles = true; box.CenterOn(this);
                // Any dialog result other than OK becomes -1.
                chosen = box.ShowDialog(this) == System.Windows.Forms.DialogResult.OK ? box.Chosen : -1;
            }
            // A negative choice is mapped to the last index. With three buttons, closing the box
            // gives 2.
            return chosen >= 0 ? chosen : buttons.Length - 1;   // Esc = آخرین دکمه
        }

        /// <summary>
        /// بعد از اصلاح فاکتوری که از قبل تسویه شده بود:
        /// سند تازه فقط مابه‌التفاوت را می‌زند؛ اگر بیش از مبلغ فاکتور تسویه شده، مبلغ اضافه با سند عکس برمی‌گردد.
        /// عنوان و مبلغِ سند در settle* ذخیره می‌شوند.
        /// </summary>
        private bool AskEditedInvoiceSettlement(AccountNoeSanad kind, decimal total, decimal settled)
        {
            // The balance is the total minus what was already settled. For example, a total of
            // 1000 with 1200 settled gives -200: extra is false, the document kind flips to the
            // opposite of kind, and the amount is 200.
            decimal balance = total - settled;
            // With a zero balance nothing is asked, and the settle* fields stay as
            // AskInvoiceSettlement reset them.
            if (balance == 0) return true;   // مانده‌ای برای تسویه نیست
            bool extra = balance > 0;        // چیزی از مشتری مانده؟ وگرنه به حسابِ او برمی‌گردد
            AccountNoeSanad docKind = extra ? kind : OppositeKind(kind);
            bool receipt = docKind == AccountNoeSanad.Daryaft;
            decimal amount = Math.Abs(balance);
            // action describes the earlier settlement's kind. actionText and side describe the new
            // document, which may be the opposite kind.
            string action = kind == AccountNoeSanad.Daryaft ? "دریافت" : "پرداخت";
            string actionText = receipt ? "دریافت وجه" : "پرداخت وجه";
            string side = receipt ? "بدهکار" : "بستانکار";
            // The label joins the invoice type name and its saved document number. It appears in
            // both the question and settleTitle.
            string number = strInvoiceTypeName + " " + TblInvoiceForEditOrView.DocumentNumber.ToString();
            string customer = ucCustomerSelect1.TblCustomerInstance.CustomerName;
            // The first wording asks about collecting the remaining difference. The second asks
            // about returning the excess and says the method is chosen in the next form.
            string question = extra
                ? string.Format("{0} برای {1} اصلاح شد: مبلغ فاکتور {2} است و قبلاً {3} برای آن {4} شده است.\n\nمابه‌التفاوت {5} همین حالا {6} می‌شود یا حساب شخص {7} شود؟",
                    number, customer, clsNumberDisplay.Format(total), clsNumberDisplay.Format(settled), action,
                    clsNumberDisplay.Format(amount), receipt ? "دریافت" : "پرداخت", side)
                : string.Format("{0} برای {1} اصلاح شد: مبلغ فاکتور {2} است ولی قبلاً {3} برای آن {4} شده است.\n\nمبلغ اضافه {5} همین حالا {6} می‌شود (روش آن را در فرم بعد انتخاب کنید) یا حساب شخص {7} شود؟",
                    number, customer, clsNumberDisplay.Format(total), clsNumberDisplay.Format(settled), action,
                    clsNumberDisplay.Format(amount), receipt ? "از شخص دریافت" : "به شخص پرداخت", side);
            // This box has two buttons. Index 0 settles now, while index 1 or closing leaves it on
            // the account.
            settleWithPayment = (ChooseSettlement(extra ? "تسویه مابه‌التفاوت فاکتور" : "برگشت وجه به شخص", receipt, clsDigits.Convert(question),
                actionText, side) == 0);
            // The kind and the absolute amount are stored whatever the answer was. The title and
            // caption tell later steps whether this is a difference or a refund.
            settleKind = docKind; settleAmount = amount;
            settleTitle = (extra ? "مابه‌التفاوت " : "برگشت وجه ") + number;
            settleCaption = extra ? "مابه‌التفاوت" : "مبلغ برگشتی";
            return true;
        }

        /// <summary>فرم سندِ تسویه در حالت ثبت.</summary>
        private static Norrora.Forms.frmPayReceipt NewSettlementForm(AccountNoeSanad kind)
        {
            // Builds a frmPayReceipt in save mode. Tag and DraftCostType are both set to
            // Save_Mode, the save button is made visible, and the title follows the kind.
            var payReceipt = new Norrora.Forms.frmPayReceipt(kind);
            payReceipt.btnSaveJaltelin.Visible = true;
            payReceipt.Tag = BellaVan.Classes.EnumarationAccount.Document_Type.Save_Mode;
            payReceipt.DraftCostType = BellaVan.Classes.EnumarationAccount.Document_Type.Save_Mode;
            payReceipt.lblTitrJaltelin.Text = (kind == AccountNoeSanad.Daryaft) ? "ثبت سند دریافت" : "سند پرداخت";
            return payReceipt;
        }

        /// <summary>
        /// بعد از ویرایش پیش‌فاکتور ذخیره‌شده: فقط ذخیره شود یا به فاکتور فروش تبدیل شود.
        /// </summary>
        private void AskPreInvoiceConvert()
        {
            // The flag is cleared first, so every early return means "just save". Only an edited,
            // saved Pish_Factor with a selected customer is asked, and not while printing, showing
            // a receipt or generating serials.
            convertPreInvoiceAfterSave = false;
            if (_InvoiceType != Invoice_And_PayReceipt_Type.Pish_Factor || !IsEditingSavedInvoice) return;
            if (bolPrint || bolShowReceipt || bolGenrateSerial) return;
            if (ucCustomerSelect1.TblCustomerInstance == null || ucCustomerSelect1.TblCustomerInstance.CustomerID == 0) return;
            var items = new List<ActionBox.Item>
            {
                new ActionBox.Item { Title = "ذخیره پیش‌فاکتور", Glyph = '\uE74E'.ToString(), KeyText = clsDigits.Convert(("1")), Key = System.Windows.Forms.Keys.D1 },
                new ActionBox.Item { Title = "تبدیل به فاکتور", Glyph = '\uE8AB'.ToString(), KeyText = clsDigits.Convert(("2")), Key = System.Windows.Forms.Keys.D2 }
            };
            int chosen;
            // The box shows the pre-invoice number and the customer name. Its last argument is the
            // "save pre-invoice" button text.
            using (var box = new ActionBox("ذخیره پیش‌فاکتور", "", '\uE897'.ToString(), Color.FromArgb(37, 99, 235), Color.FromArgb(219, 234, 254), items,
                clsDigits.Convert(string.Format("پیش‌فاکتور شماره {0} برای {1}\n\nفقط ذخیره شود یا به فاکتور فروش تبدیل شود؟", TblInvoiceForEditOrView.DocumentNumber, ucCustomerSelect1.TblCustomerInstance.CustomerName)), 540, true, "ذخیره پیش‌فاکتور"))
            {
                box.TintHeader = true;
                box.CenterTitles = true;
                box.CenterOn(this);
                chosen = box.ShowDialog(this) == System.Windows.Forms.DialogResult.OK ? box.Chosen : -1;
            }
            // Only index 1 requests conversion, so closing the box, which gives -1, keeps it a
            // plain save.
            convertPreInvoiceAfterSave = chosen == 1;
        }

        private bool ConvertSavedPreInvoice(long preInvoiceId)
        {
            // The flag is consumed before the id is checked. A second call, or a call after a
            // rejected id, returns false.
            if (!convertPreInvoiceAfterSave) return false;
            convertPreInvoiceAfterSave = false;
            if (preInvoiceId <= 0) return false;
            // The conversion form runs modally before this form closes. True tells the caller that
            // the form is closing.
            OpenPreInvoiceConversion(this, preInvoiceId);
            Close();
            return true;
        }

        public static void OpenPreInvoiceConversion(System.Windows.Forms.IWin32Window owner, long preInvoiceId)
        {
            // Opens a new frmInvoice loaded from the pre-invoice id in Sanim mode, with the
            // conversion title and the delete button shown and enabled. The same id is kept as
            // lngInvoiceIDForPrint.
            var convert = new frmInvoice(preInvoiceId);
            convert.Tag = Document_Type.Sanim;
            convert.lblTitr.Text = "تبدیل پیش فاکتور به فاکتور فروش";
            convert.btnDeleteJaltelin.Visible = true;
            convert.lngInvoiceIDForPrint = preInvoiceId;
            convert.btnDeleteJaltelin.Enabled = true;
            // ShowDialog blocks until the conversion form closes. The form is disposed afterwards,
            // because closing a modal form does not dispose it.
            convert.ShowDialog(owner);
            convert.Dispose();
        }

        /// <summary>بررسی قیمت جاری در این فاکتور: فقط فروش و پیش‌فاکتور</summary>
        private bool SalePriceCheckEnabled
        {
            // Only Forush and Pish_Factor invoices are checked against cost.
            get { return _InvoiceType == Invoice_And_PayReceipt_Type.Forush || _InvoiceType == Invoice_And_PayReceipt_Type.Pish_Factor; }
        }
        private long SalePriceEditingInvoiceID
        {
            // Returns 0 for a new invoice, and the saved id when editing.
            get { return TblInvoiceForEditOrView == null ? 0L : TblInvoiceForEditOrView.InvoiceID; }
        }
        private DateTime? SalePriceDate
        {
            // The date is passed only when the masked text is full at 10 characters. Otherwise
            // null goes to the price check.
            get { return (mskDateSales.Text.Length == 10) ? (DateTime?)mskDateSales.English_Date : null; }
        }

        /// <summary>بررسی قیمت هنگام پایان ویرایش سلول و ترک ردیف.</summary>
        private void SetupInlineSalePriceCheck()
        {
            // Both handlers are attached on each call, so calling this twice would run every check
            // twice.
            grdFactor.CellEndEdit += grdFactor_SalePriceCellEndEdit;
            grdFactor.CurrentRowChanged += grdFactor_SalePriceCurrentRowChanged;
        }

        /// <summary>
        /// قیمت فروش کالا را با بهای تمام‌شده مقایسه می‌کند و در صورت زیان، قیمت را از کاربر می‌پرسد.
        /// </summary>
        private bool ResolveSalePrice(long lngProductID, string strProductName, decimal dclQuantity, ref decimal dclUnitPrice, Func<decimal, decimal> netTotalOf)
        {
            // Returns true when the price is acceptable or accepted, and false when the user
            // cancels the price list. A disabled check, a missing product or a nonpositive
            // quantity all pass at once.
            if (!SalePriceCheckEnabled || lngProductID <= 0 || dclQuantity <= 0) return true;
            // تعداد پرسش‌ها محدود است تا حلقه بی‌پایان نشود
            for (int attempt = 0; attempt < 10; attempt++)
            {
                // The net total is recomputed from the current candidate price on every round, so
                // discounts are applied to each new price.
                var line = new BellaVan.Classes.clsSalePriceCheck.SaleLine
                {
                    ProductID = lngProductID,
                    ProductName = strProductName,
                    Quantity = dclQuantity,
                    NetTotal = netTotalOf(dclUnitPrice)
                };
                decimal? belowCost = BellaVan.Classes.clsSalePriceCheck.BelowCostUnit(line, SalePriceDate, SalePriceEditingInvoiceID, salePriceAccepted);
                if (belowCost == null) return true;     // قیمت زیر بهای تمام‌شده نیست
                // The deferred grid handlers compare against this counter to skip a check when a
                // question was asked in the meantime.
                intSalePriceAsked++;                     // شمارش پرسش‌ها
                decimal picked;
                using (var list = new BellaVan.Forms.frmUnitPriceList(lngProductID,
                           ucCustomerSelect1.TblCustomerInstance != null ? ucCustomerSelect1.TblCustomerInstance.CustomerID : 0, dclUnitPrice, belowCost.Value,
                           BellaVan.Classes.clsSalePriceCheck.CostBreakdown(lngProductID, dclQuantity, SalePriceDate, SalePriceEditingInvoiceID)))
                {
                    // Cancelling the list rejects the price, and the caller decides what to do
                    // with the rejection.
                    if (list.ShowDialog(this) != System.Windows.Forms.DialogResult.OK) return false;
                    picked = list.SelectedPrice;
                }
                // Keeping the same price, or choosing a nonpositive one, records the line in
                // salePriceAccepted so it is not asked about again.
                if (picked == dclUnitPrice || picked <= 0)
                {
                    // قیمت فعلی پذیرفته می‌شود و دوباره پرسیده نمی‌شود
                    BellaVan.Classes.clsSalePriceCheck.Accept(salePriceAccepted, line);
                    return true;
                }
                // After ten rounds the loop exits with the last picked price and returns true.
                dclUnitPrice = picked;                   // قیمت تازه دوباره بررسی می‌شود
            }
            return true;
        }

        /// <summary>سطر ورود کالا: قیمت تأییدشده در همان فیلدها می‌نشیند.</summary>
        private bool ConfirmRowSalePrice()
        {
            // bolSalePriceRejected is reset on each call and set only when the user cancels.
            bolSalePriceRejected = false;
            if (!SalePriceCheckEnabled || bolDeferRowSalePrice) return true;
            TblProduct product = ucProductSelect1.TblProductInstance;
            if (product == null || product.ProductTypeID == 2) return true;

            decimal qty = ToDec(txtQuantity.Text);
            decimal oldPrice = ToDec(txtUnitPrice.Text), price = oldPrice;
            decimal discountPercent = ToDec(txtRowDiscountPercent.Text), discount = ToDec(txtRowDiscountTotal.Text);
            // A percent discount scales the gross; otherwise a fixed discount amount is
            // subtracted. Price 100 with quantity 3 gives 270 at 10 percent, or 280 with a fixed
            // discount of 20.
            Func<decimal, decimal> netOf = pr => discountPercent > 0 ? pr * qty * (1 - discountPercent / 100m) : pr * qty - discount;
            if (!ResolveSalePrice(product.ProductID, product.ProductName, qty, ref price, netOf)) { bolSalePriceRejected = true; return false; }
            if (price != oldPrice)
            {
                // When the price changes, the field is rewritten. A percent-based discount total
                // is recomputed, for example 3 × 90 × 10% = 27. The leave handler is then called
                // directly to rerun the row's calculations.
                txtUnitPrice.Text = Txt(price);
                if (discountPercent > 0) txtRowDiscountTotal.Text = Txt(price * qty * discountPercent / 100m);
                // محاسبات ردیف با قیمت جدید
                txtUnitPrice_Leave(txtUnitPrice, System.EventArgs.Empty);
            }
            return true;
        }

        /// <summary>سطر گرید: قیمت انتخاب‌شده در سلول قیمت می‌نشیند و ردیف دوباره محاسبه می‌شود.</summary>
        private void CheckGridRowSalePrice(GridViewRowInfo row)
        {
            // The guard flag stops re-entry while this method itself changes cells. Detached rows
            // (null ViewTemplate), a disposed form and a read-only grid are skipped.
            if (bolSalePriceChecking || row == null || row.ViewTemplate == null || IsDisposed || grdFactor.ReadOnly) return;
            // The entry row takes its product from the product selector. It is checked only while
            // the selector's serial still equals the row's model cell, so an outdated selection is
            // not checked against this row.
            bool entry = IsEntryRow(row);
            long productID = 0;
            string productName = Convert.ToString(row.Cells[cName].Value);
            if (entry)
            {
                TblProduct product = ucProductSelect1.TblProductInstance;
                if (product == null || product.ProductTypeID == 2 || SerialOf(product) != Convert.ToString(row.Cells[cModel].Value).Trim()) return;
                productID = product.ProductID;
                productName = product.ProductName;
            }
            else
            {
                object id = row.Cells["clmProductid"].Value;
                if (id == null || Convert.ToString(id).Length == 0) return;
                productID = Convert.ToInt64(id);
            }
            decimal qty = ToDec(row.Cells[cQty].Value), oldPrice = ToDec(row.Cells[cPrice].Value), price = oldPrice;
            // Rows with a nonpositive quantity or price, or a negative total, are not checked.
            if (qty <= 0 || oldPrice <= 0 || ToDec(row.Cells[cTotal].Value) < 0) return;
            decimal discountPercent = ToDec(row.Cells[cDiscP].Value), discount = ToDec(row.Cells[cDiscA].Value);
            Func<decimal, decimal> netOf = pr => discountPercent > 0 ? pr * qty * (1 - discountPercent / 100m) : pr * qty - discount;
            // Setting the value and calling RecalcRow below can raise CellEndEdit again; the flag
            // makes those events return at once.
            bolSalePriceChecking = true;
            try
            {
                // On rejection the row stays in salePricePending and focus moves to its price
                // cell.
                if (!ResolveSalePrice(productID, productName, qty, ref price, netOf)) { GotoCell(row, cPrice); return; }
                salePricePending.Remove(row);
                if (price == oldPrice) return;
                row.Cells[cPrice].Value = price;
                // The entry row only gets quantity × price. Other rows are recalculated from the
                // discount-percent column when a percent is set, so the discount follows the new
                // price.
                if (entry) row.Cells[cTotal].Value = qty * price;
                else RecalcRow(row, discountPercent > 0 ? cDiscP : cPrice);
            }
            finally { bolSalePriceChecking = false; }
        }

        void grdFactor_SalePriceCellEndEdit(object sender, GridViewCellEventArgs e)
        {
            // Only edits to the price, total or discount columns count, and only while inline mode
            // is ready and the check applies.
            if (bolSalePriceChecking || !bolInlineReady || !SalePriceCheckEnabled || e.Row == null || e.Column == null) return;
            string column = e.Column.Name;
            if (column != cPrice && column != cTotal && column != cDiscP && column != cDiscA) return;
            GridViewRowInfo row = e.Row;
            // The counter value is captured so that the deferred check is dropped if another price
            // question was asked before it runs.
            int asked = intSalePriceAsked;
            // بررسی پس از پایان پردازش همین ویرایش
            BeginInvoke(new Action(() => {
                if (asked == intSalePriceAsked) CheckGridRowSalePrice(row);
            }));
        }

        void grdFactor_SalePriceCurrentRowChanged(object sender, CurrentRowChangedEventArgs e)
        {
            // Only rows waiting in salePricePending are rechecked when the user leaves them.
            GridViewRowInfo oldRow = e.OldRow;
            if (oldRow == null || !salePricePending.Contains(oldRow)) return;
            int asked = intSalePriceAsked;
            BeginInvoke(new Action(() => {
                // اگر در این فاصله پرسشی شده یا ردیف دیگر در انتظار نیست، کاری نمی‌کنیم
                if (!salePricePending.Contains(oldRow) || asked != intSalePriceAsked) return;
                // A row that has been removed from the grid is dropped from the pending set
                // without a check. The row is checked only if the user has really moved off it.
                if (oldRow.ViewTemplate == null) { salePricePending.Remove(oldRow); return; }
                if (!ReferenceEquals(grdFactor.CurrentRow, oldRow)) CheckGridRowSalePrice(oldRow);
            }));
        }

        /// <summary>
        /// آخرین بررسی قیمت‌های فروش پیش از ذخیره نهایی.
        /// </summary>
        private bool ConfirmInvoiceSalePrices()
        {
            // A last pass over every grid row before saving.
            if (!SalePriceCheckEnabled) return true;
            var lines = new System.Collections.Generic.List<BellaVan.Classes.clsSalePriceCheck.SaleLine>();
            foreach (GridViewRowInfo row in grdFactor.Rows)
            {
                object id = row.Cells["clmProductId"].Value;
                if (id == null || Convert.ToString(id).Length == 0) continue;
                decimal qty = ToDec(row.Cells[cQty].Value);
                // The net is the total minus the discount amount. A total of 300 with a discount
                // of 30 gives 270.
                decimal net = ToDec(row.Cells[cTotal].Value) - ToDec(row.Cells[cDiscA].Value);
                lines.Add(new BellaVan.Classes.clsSalePriceCheck.SaleLine
                {
                    ProductID = Convert.ToInt64(id),
                    ProductName = Convert.ToString(row.Cells[cName].Value),
                    Quantity = qty,
                    NetTotal = net
                });
            }
            // If any confirmation fails, saving stops. On success nothing is left pending.
            if (!BellaVan.Classes.clsSalePriceCheck.Confirm(this, lines, SalePriceDate, SalePriceEditingInvoiceID, salePriceAccepted)) return false;
            salePricePending.Clear();
            return true;
        }
        /// <summary>
        /// Only Forush and BargashtForush invoices count for profit.
        /// </summary>
        private bool ProfitApplies
        {
            get { return _InvoiceType == Invoice_And_PayReceipt_Type.Forush || _InvoiceType == Invoice_And_PayReceipt_Type.BargashtForush; }
        }
    }
}
