/*
 * Runs the accounting program's period-end work from one tabbed form: settling value added tax,
 * registering, depreciating and disposing of fixed assets, checking accounting documents, and
 * opening a new fiscal-year book. Each action checks the posting permission through CanPost, asks
 * the user to confirm, and passes the real work to clsVatSettlement, clsFixedAsset, clsAccount,
 * clsStandardDoc or clsYearEnd. Writes run inside Db.Save with a delegate that returns false when
 * an error string comes back. Results reach the user through Fail, which turns the shared footer
 * label red and also shows a warning box, or through Done, which only sets a green footer message.
 * The asset grid and the document check reload each time their tab is selected. The new-year book
 * is built on a BackgroundWorker that streams progress text into the same footer label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;

namespace BellaVan
{
    /// <summary>
    /// عملیات پایان دوره: تسویه مالیات بر ارزش افزوده، دارایی‌های ثابت و استهلاک آن‌ها، کنترل سندها و ایجاد دفتر مالی سال جدید با سند افتتاحیه و سند اختتامیه اختیاری.
    /// </summary>
    public class frmPeriodEnd : frmJaltelin
    {
        /// <summary>
        /// Tab order matters, because the SelectedIndexChanged handler in BuildLayout treats index
        /// 1 as the asset tab and index 2 as the check tab.
        /// </summary>
        TabControl tabs;
        /// <summary>
        /// Footer status line shared by every tab. Fail, Done, the tab-switch handler and the
        /// year-end progress callback all overwrite it.
        /// </summary>
        Label lblMessage;

        /// <summary>
        /// Read-only VAT figures that ShowVat fills from clsVatSettlement.State. They are for
        /// display only, and PostVat recomputes the state instead of reading them back.
        /// </summary>
        TextBox txtPayable, txtReceivable, txtOffset, txtDue, txtClaim;
        MaskedTextBox mskVatDate;
        ComboBox cmbVatSource;
        /// <summary>
        /// Optional payment amount and tracking reference. A positive amount in txtVatPay makes
        /// PostVat require a cash or bank source.
        /// </summary>
        TextBox txtVatPay, txtVatRef;

        /// <summary>
        /// Each grid row stores its clsFixedAsset.Asset in Tag, and Selected reads it back from
        /// there, so the displayed text is never parsed.
        /// </summary>
        DataGridView grdAssets;
        Label lblMissing, lblUnbalanced;
        MaskedTextBox mskYearEnd;
        TextBox txtYearName, txtBookName, txtDbName, txtAdminUser, txtAdminPass;
        Label lblYearInfo;
        Button btnYear;

        /// <summary>
        /// Holds the last list read by LoadAssets. Each load replaces it completely, and it is
        /// reset to an empty list if reading fails.
        /// </summary>
        List<BellaVan.Classes.clsFixedAsset.Asset> assets = new List<BellaVan.Classes.clsFixedAsset.Asset>();

        public frmPeriodEnd()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "عملیات پایان دوره";

            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // The client size is clamped to the primary working area. For example, a 1366×728
            // working area gives min(1180, 1346) = 1180 wide and min(780, 698) = 698 high.
            ClientSize = new Size(Math.Min(1180, wa.Width - 20), Math.Min(780, wa.Height - 30));
            MinimumSize = new Size(900, 600);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            // The whole UI is built up front, but the asset and check tabs read no data until they
            // are selected.
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        void BuildLayout()
        {
            tabs = new TabControl { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, RightToLeftLayout = true, Font = CheckFormKit.Regular(10F), Padding = new Point(18, 6) };
            TabPage vatPage = new TabPage("تسویه مالیات بر ارزش افزوده") { BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes };
            TabPage assetPage = new TabPage("دارایی‌های ثابت و استهلاک") { BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes };
            TabPage checkPage = new TabPage("کنترل سندها") { BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes };
            TabPage yearPage = new TabPage("سال مالی") { BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes };

            BuildVat(vatPage);
            BuildAssets(assetPage);
            BuildCheck(checkPage);
            BuildYear(yearPage);

            // Pages are added in this order so that the indexes tested in the SelectedIndexChanged
            // handler below (1 for assets, 2 for the check) match.
            tabs.TabPages.Add(vatPage);
            tabs.TabPages.Add(assetPage);
            tabs.TabPages.Add(checkPage);
            tabs.TabPages.Add(yearPage);

            lblMessage = new Label();
            Button btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            btnClose.Width = 130;
            btnClose.Click += delegate { Close(); };

            // WinForms docks controls from the last-added backwards, so the banner and footer
            // added after the Fill-docked tabs claim their top and bottom strips first, and the
            // tabs take the space that remains.
            Controls.Add(tabs);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnClose));
            Controls.Add(CheckFormKit.Banner(Text, "تسویه ارزش افزوده، ثبت و استهلاک دارایی ثابت و فروش آن؛ همه با سند حسابداری استاندارد و خودکار", "", InstallmentUi.Accent));

            // Switching tabs clears the previous message. The asset list and the document check
            // are re-read on every visit, so they reflect postings made on other tabs. The VAT and
            // year tabs keep what was typed.
            tabs.SelectedIndexChanged += delegate
            {
                lblMessage.Text = "";
                if (tabs.SelectedIndex == 1) LoadAssets();
                if (tabs.SelectedIndex == 2) RefreshCheck();
            };
        }

        #region Vat

        /// <summary>
        /// Lays out the VAT tab: a date box, five read-only result boxes, an optional payment
        /// block, and the calculate and post buttons.
        /// </summary>
        void BuildVat(TabPage page)
        {
            SettingsCard card = InstallmentUi.Card("وضعیت مالیات بر ارزش افزوده تا تاریخ");
            var layout = InstallmentUi.FieldGrid(card, 4, 3);

            mskVatDate = InstallmentUi.DateBox();
            txtPayable = InstallmentUi.ReadOnlyBox(true);
            txtReceivable = InstallmentUi.ReadOnlyBox(true);
            txtOffset = InstallmentUi.ReadOnlyBox(true);
            txtDue = InstallmentUi.ReadOnlyBox(true);
            txtClaim = InstallmentUi.ReadOnlyBox(true);
            InstallmentUi.Field(layout, "تا تاریخ (پایان دوره)", mskVatDate, 0, 0);
            InstallmentUi.Field(layout, "مالیات فروش (پرداختی)", txtPayable, 1, 0);
            InstallmentUi.Field(layout, "مالیات خرید (دریافتنی)", txtReceivable, 2, 0);
            InstallmentUi.Field(layout, "مبلغ قابل تهاتر", txtOffset, 3, 0);
            InstallmentUi.Field(layout, "بدهی به سازمان امور مالیاتی", txtDue, 1, 1);
            InstallmentUi.Field(layout, "طلب از سازمان امور مالیاتی", txtClaim, 2, 1);

            cmbVatSource = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.5F) };
            // This list omits the person option, so a VAT payment can only come from a cash box or
            // a bank. If no source exists the combo has no selection, and PostVat then refuses any
            // positive payment.
            foreach (Source item in Sources(false)) cmbVatSource.Items.Add(item);
            if (cmbVatSource.Items.Count > 0) cmbVatSource.SelectedIndex = 0;
            txtVatPay = InstallmentUi.MoneyBox();
            txtVatRef = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 60 };
            InstallmentUi.Field(layout, "پرداخت از (اختیاری)", cmbVatSource, 0, 2);
            InstallmentUi.Field(layout, "مبلغ پرداخت به سازمان", txtVatPay, 1, 2);
            InstallmentUi.Field(layout, "شماره پیگیری", txtVatRef, 2, 2);

            Button btnCalc = CheckFormKit.NewButton("محاسبه", false);
            btnCalc.Click += delegate { ShowVat(); };
            Button btnPost = CheckFormKit.NewButton("ثبت سند تسویه", true);
            btnPost.Click += delegate { PostVat(); };
            FlowLayoutPanel buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 64,
                FlowDirection = FlowDirection.RightToLeft,
                RightToLeft = RightToLeft.Yes,
                Padding = new Padding(6, 10, 6, 6),
                BackColor = CheckFormKit.PageBack
            };
            btnCalc.Width = btnPost.Width = 170;
            buttons.Controls.Add(btnCalc);
            buttons.Controls.Add(btnPost);

            Label note = InstallmentUi.Info(9F);
            note.Dock = DockStyle.Top;
            note.Height = 90;
            note.Padding = new Padding(10, 6, 10, 0);
            note.Text = "سند تسویه: بدهکار «مالیات بر ارزش افزوده پرداختی» و بستانکار «دریافتنی» به اندازه کمتر دو مانده. اگر مبلغ پرداخت وارد شود، پرداخت به سازمان امور مالیاتی هم (بدهکار مالیات پرداختی، بستانکار صندوق یا بانک) در همان سند ثبت می‌شود. اگر مالیات خرید بیشتر باشد، مانده طلب در حساب «دریافتنی» به دوره بعد می‌رود.";

            // All three controls are docked to the top. The card is added last, so it sits at the
            // very top, with the buttons below it and the note under them.
            card.Dock = DockStyle.Top;
            card.Height = 256;
            page.Controls.Add(note);
            page.Controls.Add(buttons);
            page.Controls.Add(card);
            // OnShown relies on this default date to compute the VAT figures once when the form
            // opens.
            clsDateInput.SetDate(mskVatDate, clsPublic.DefaultInputDate);
        }
        #endregion

        #region Assets

        void BuildAssets(TabPage page)
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 66,
                FlowDirection = FlowDirection.RightToLeft,
                RightToLeft = RightToLeft.Yes,
                Padding = new Padding(6, 10, 6, 6),
                BackColor = CheckFormKit.PageBack
            };
            Button btnNew = CheckFormKit.NewButton("دارایی جدید", true);
            Button btnDep = CheckFormKit.NewButton("ثبت استهلاک", true);
            Button btnDispose = CheckFormKit.NewButton("فروش / کنارگذاری", false);
            Button btnUndo = CheckFormKit.NewButton("ابطال سند استهلاک", false);
            foreach (Button button in new[] { btnNew, btnDep, btnDispose, btnUndo }) { button.Width = 170; buttons.Controls.Add(button); }
            btnNew.Click += delegate { NewAsset(); };
            btnDep.Click += delegate { Depreciate(); };
            btnDispose.Click += delegate { DisposeAsset(); };
            btnUndo.Click += delegate { UndoDepreciation(); };

            grdAssets = CheckFormKit.Grid();
            grdAssets.Dock = DockStyle.Fill;
            CheckFormKit.AddColumn(grdAssets, "code", "کد", 70);
            CheckFormKit.AddColumn(grdAssets, "name", "نام دارایی", 220);
            CheckFormKit.AddColumn(grdAssets, "cat", "گروه", 150);
            InstallmentUi.NumberColumn(grdAssets, "date", "تاریخ خرید", 100);
            InstallmentUi.NumberColumn(grdAssets, "cost", "بهای تمام‌شده", 120);
            InstallmentUi.NumberColumn(grdAssets, "accum", "استهلاک انباشته", 120);
            InstallmentUi.NumberColumn(grdAssets, "book", "ارزش دفتری", 120);
            InstallmentUi.NumberColumn(grdAssets, "to", "استهلاک تا", 100);
            InstallmentUi.NumberColumn(grdAssets, "status", "وضعیت", 130);

            page.Controls.Add(grdAssets);
            page.Controls.Add(buttons);
        }

        /// <summary>
        /// حساب‌هایی که پرداخت/دریافت را می‌توان به آن‌ها نسبت داد: صندوق‌های فعال و بانک‌های اصلی، و در صورت نیاز انتخاب شخص.
        /// </summary>
        static List<Source> Sources(bool includePerson)
        {
            // The list is built fresh on every call, so each dialog sees the current cash boxes
            // and banks.
            List<Source> sources = new List<Source>();
            byte exist = 1;
            Db.Read(delegate (BellaVanRepositorydbmlDataContext db)
            {
                // Cash boxes are included only where Recycle equals 1 and a ledger account
                // (CustomerID) is linked, ordered by id. Banks below are included only where
                // Recycle and Type are both 0, BankId is positive and an account is linked,
                // ordered by name.
                foreach (TblCash cash in db.TblCashes.Where(c => c.Recycle == exist && c.CustomerID > 0).OrderBy(c => c.CashID).ToList())
                {
                    sources.Add(new Source { Text = "صندوق: " + (string.IsNullOrWhiteSpace(cash.CashName) ? "صندوق" : cash.CashName.Trim()), Account = cash.CustomerID, CashId = cash.CashID });
                }
                foreach (TblBank bank in db.TblBanks.Where(b => b.Recycle == 0 && b.Type == 0 && b.BankId > 0 && b.CustomerID > 0).OrderBy(b => b.BankName).ToList())
                {
                    // The Jari suffix is added only when it has text. For example, BankName " X "
                    // with Jari "12" shows as the bank prefix followed by "X (12)", and with an
                    // empty Jari only "X" follows the prefix.
                    sources.Add(new Source { Text = "بانک: " + (bank.BankName ?? "").Trim() + (string.IsNullOrEmpty(bank.Jari) ? "" : " (" + bank.Jari.Trim() + ")"), Account = bank.CustomerID, BankId = bank.BankId });
                }
                // The lambda's return value is not used here, because the list is filled as a side
                // effect.
                return 0;
            });
            if (includePerson)
            {
                // This entry is a placeholder with no account. Resolve swaps it for the person
                // picked in a search dialog at the moment of posting.
                sources.Add(new Source { Text = "شخص (نسیه / حساب شخص)...", PickPerson = true });
            }
            return sources;
        }

        /// <summary>
        /// One payment or receipt target. Account is the ledger account to post against. BankId or
        /// CashId names the bank or cash-box row it came from, and both stay 0 for a person.
        /// </summary>
        sealed class Source
        {
            public string Text;
            public long Account;
            public int BankId;
            public int CashId;
            public bool PickPerson;
            public override string ToString() { return Text; }
        }

        /// <summary>
        /// Returns cash and bank choices unchanged. Only the person placeholder opens the customer
        /// search. Callers treat a null result as "nothing chosen" and show their own error.
        /// </summary>
        Source Resolve(Source chosen)
        {
            if (chosen == null || !chosen.PickPerson) return chosen;
            using (frmSearchCustomer form = new frmSearchCustomer(false))
            {
                form.lblTitr.Text = "شخص را انتخاب کنید";
                // Cancelling, or a customer without a positive id, yields null rather than a
                // partial source.
                if (form.ShowDialog(this) != DialogResult.OK || form.TblCustomerInstance == null || form.TblCustomerInstance.CustomerID <= 0) return null;
                // A resolved person carries only the account, so BankId and CashId stay 0 and the
                // posting code treats it as neither a bank nor a cash box.
                return new Source { Text = (form.TblCustomerInstance.CustomerName ?? "").Trim(), Account = form.TblCustomerInstance.CustomerID };
            }
        }

        static string DateText(DateTime d)
        {
            // Converts the Gregorian DateTime to a Persian-calendar string, then passes it through
            // clsDigits.Convert for display in grids, messages and prompts.
            return clsDigits.Convert(clsPublic.ConvertEnglishDateToPersianDate(d));
        }

        bool CanPost()
        {
            // The main user passes without a permission lookup. Everyone else needs the
            // "periodend.post" permission, and on refusal Fail explains why, so callers simply
            // return.
            if (clsAccess.IsMain || clsAccess.Can("periodend.post")) return true;
            Fail("دسترسی «ثبت سند تسویه، استهلاک و فروش دارایی» به این کاربر داده نشده است.");
            return false;
        }

        void Fail(string text)
        {
            // Fail both marks the footer and shows a modal warning. Use Done for success, which
            // writes the footer only.
            lblMessage.ForeColor = CheckFormKit.Danger;
            lblMessage.Text = text;
            AppMessageBox.Show(this, text, "عملیات پایان دوره", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        void Done(string text)
        {
            lblMessage.ForeColor = CheckFormKit.Success;
            lblMessage.Text = text;
        }
        #endregion

        #region Vat

        /// <summary>
        /// On an incomplete date it reports the error through Fail and returns false, leaving state
        /// null. Callers must check the result before touching state.
        /// </summary>
        bool ReadVatState(out DateTime date, out clsVatSettlement.State state)
        {
            state = null;
            if (!InstallmentUi.ReadDate(mskVatDate, out date))
            {
                Fail("تاریخ پایان دوره را کامل وارد کنید.");
                return false;
            }
            state = clsVatSettlement.Compute(date);
            return true;
        }

        void ShowVat()
        {
            DateTime date;
            clsVatSettlement.State state;
            if (!ReadVatState(out date, out state)) return;
            // The five boxes mirror the computed state. Offset is the part of payable and
            // receivable that cancels out, leaving either a due amount or a claim.
            InstallmentUi.SetMoney(txtPayable, state.Payable);
            InstallmentUi.SetMoney(txtReceivable, state.Receivable);
            InstallmentUi.SetMoney(txtOffset, state.Offset);
            InstallmentUi.SetMoney(txtDue, state.DueAfterOffset);
            InstallmentUi.SetMoney(txtClaim, state.ClaimAfterOffset);
            // بدهی پس از تهاتر، پیشنهاد مبلغ پرداخت به سازمان امور مالیاتی است؛ فقط وقتی که هنوز وارد نشده باشد.
            if (state.DueAfterOffset > 0 && InstallmentUi.ParseMoney(txtVatPay) == 0)
            {
                InstallmentUi.SetMoney(txtVatPay, state.DueAfterOffset);
            }
        }

        void PostVat()
        {
            DateTime date;
            if (!CanPost()) return;
            // ShowVat runs first so the boxes reflect the chosen date. Because it prefills an
            // empty pay box with the due amount, posting with an empty pay box and a positive due
            // will include a payment and therefore requires a source.
            ShowVat();
            // Returns silently, because ShowVat has already shown the date error through
            // ReadVatState.
            if (!InstallmentUi.ReadDate(mskVatDate, out date)) return;
            decimal pay = InstallmentUi.ParseMoney(txtVatPay);
            // The source is resolved, possibly opening the person search, only when a payment is
            // entered. With no payment the settlement posts with no counter account.
            Source pick = pay > 0 ? Resolve(cmbVatSource.SelectedItem as Source) : null;
            if (pay > 0 && pick == null)
            {
                Fail("صندوق یا بانک پرداخت را انتخاب کنید.");
                return;
            }
            if (AppMessageBox.Show(this, "سند تسویه مالیات بر ارزش افزوده تا " + DateText(date) + " ثبت شود؟", "تسویه ارزش افزوده", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            string error = null;
            long number = 0;
            string reference = txtVatRef.Text;
            if (!Db.Save(delegate
            {
                // With no payment, zero account, bank and cash ids are passed. On success, Post
                // fills number with the new document number.
                error = clsVatSettlement.Post(date, pick == null ? 0L : pick.Account, pick == null ? 0 : pick.BankId, pick == null ? 0 : pick.CashId, pay, reference, out number);
                return error == null;
            }))
            {
                // If the save failed without an error string from Post, the method returns with no
                // message.
                if (error != null) Fail(error);
                return;
            }
            Done("سند تسویه مالیات بر ارزش افزوده با شماره " + clsDigits.Convert(number.ToString(CultureInfo.InvariantCulture)) + " ثبت شد.");
            // The pay box is cleared before recalculating, so the refreshed balances show and
            // ShowVat can suggest a new due amount if one remains.
            txtVatPay.Text = "";
            ShowVat();
        }
        #endregion

        #region Check

        void BuildCheck(TabPage page)
        {
            lblMissing = InstallmentUi.Info(10F);
            lblMissing.Dock = DockStyle.Top;
            lblMissing.Height = 56;
            lblMissing.Padding = new Padding(12, 14, 12, 0);
            lblUnbalanced = InstallmentUi.Info(10F);
            lblUnbalanced.Dock = DockStyle.Top;
            lblUnbalanced.Height = 120;
            lblUnbalanced.Padding = new Padding(12, 14, 12, 0);

            Button btnRefresh = CheckFormKit.NewButton("بررسی دوباره", false);
            Button btnPost = CheckFormKit.NewButton("ثبت سند فاکتورهای بدون سند", true);
            btnRefresh.Width = 170;
            btnPost.Width = 240;
            btnRefresh.Click += delegate { RefreshCheck(); };
            btnPost.Click += delegate { PostMissing(); };
            FlowLayoutPanel buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 66,
                FlowDirection = FlowDirection.RightToLeft,
                RightToLeft = RightToLeft.Yes,
                Padding = new Padding(6, 10, 6, 6),
                BackColor = CheckFormKit.PageBack
            };
            buttons.Controls.Add(btnRefresh);
            buttons.Controls.Add(btnPost);

            // All three are top-docked and added in reverse, so the buttons sit at the top, the
            // missing-document line below them, and the unbalanced list beneath.
            page.Controls.Add(lblUnbalanced);
            page.Controls.Add(lblMissing);
            page.Controls.Add(buttons);
        }

        /// <summary>
        /// Re-reads both checks each time: the number of final invoices without an accounting
        /// document, and documents whose debit and credit totals differ.
        /// </summary>
        void RefreshCheck()
        {
            try
            {
                int missing = clsAccount.InvoicesWithoutDocument().Count;
                lblMissing.ForeColor = missing == 0 ? CheckFormKit.Success : CheckFormKit.WarnInk;
                lblMissing.Text = missing == 0
                    ? "همه فاکتورهای قطعی (خرید، فروش و برگشت‌ها) سند حسابداری دارند."
                    : clsDigits.Convert(missing.ToString(CultureInfo.InvariantCulture)) + " فاکتور قطعی سند حسابداری ندارد (مثلاً موجودی اول دوره‌ای که قبلاً سند نمی‌خورد). با دکمه زیر سند استاندارد آن‌ها ساخته می‌شود.";

                // At most six unbalanced documents are listed, each with its debit and credit
                // totals. With ten unbalanced documents, only the first six appear and the rest
                // are not counted in the text.
                List<clsStandardDoc.UnbalancedDocument> unbalanced = clsStandardDoc.UnbalancedDocuments();
                lblUnbalanced.ForeColor = unbalanced.Count == 0 ? CheckFormKit.Success : CheckFormKit.Danger;
                lblUnbalanced.Text = unbalanced.Count == 0
                    ? "همه اسناد حسابداری متوازن‌اند (جمع بدهکار = جمع بستانکار)."
                    : "سندهای نامتوازن (داده قدیمی؛ از فرم سند حسابداری اصلاح شوند):" + Environment.NewLine
                        + string.Join(Environment.NewLine, unbalanced.Take(6).Select(
                            b => "سند " + clsDigits.Convert(b.DocumentNumber.ToString(CultureInfo.InvariantCulture))
                                + ": بدهکار " + clsInstallment.Money(b.TotalDebit)
                                + " — بستانکار " + clsInstallment.Money(b.TotalCredit)));
            }
            catch (Exception error)
            {
                clsErrorLog.Write(error, "کنترل سندها");
                lblMissing.Text = "خواندن وضعیت سندها ممکن نشد: " + error.Message;
            }
        }

        void PostMissing()
        {
            if (!CanPost()) return;
            // Asks first because a single click creates documents for every qualifying invoice.
            if (AppMessageBox.Show(this, "برای همه فاکتورهای قطعی بدون سند، سند حسابداری استاندارد ساخته شود؟", "ثبت سند فاکتورها", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            int count = 0;
            if (!Db.Save(delegate
            {
                // PostMissingInvoiceDocuments returns how many documents it created, and the Done
                // message reports that count.
                count = new clsAccount().PostMissingInvoiceDocuments();
                return true;
            })) return;
            Done(clsDigits.Convert(count.ToString(CultureInfo.InvariantCulture)) + " سند حسابداری ساخته شد.");
            // The check is rerun so the missing count reflects the documents just created.
            RefreshCheck();
        }
        #endregion

        #region Year-end

        /// <summary>
        /// Builds the year-end tab. The defaults are the current fiscal year's end as the closing
        /// date, the next year number as the book name, and the current book name.
        /// </summary>
        void BuildYear(TabPage page)
        {
            SettingsCard card = InstallmentUi.Card("دفتر سال مالی جدید");
            var layout = InstallmentUi.FieldGrid(card, 3, 3);
            mskYearEnd = InstallmentUi.DateBox();
            txtYearName = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 30 };
            txtBookName = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 100 };
            txtDbName = new TextBox { RightToLeft = RightToLeft.No, MaxLength = 60 };
            // The new book's admin name defaults to "admin". The password box is masked and starts
            // empty, so the user must fill it.
            txtAdminUser = new TextBox { RightToLeft = RightToLeft.No, MaxLength = 50, Text = "admin" };
            txtAdminPass = new TextBox { RightToLeft = RightToLeft.No, MaxLength = 50, UseSystemPasswordChar = true };
            InstallmentUi.Field(layout, "پایان سال مالی جاری", mskYearEnd, 0, 0);
            InstallmentUi.Field(layout, "نام سال مالی جدید (مثلاً ۱۴۰۶)", txtYearName, 1, 0);
            InstallmentUi.Field(layout, "نام دفتر", txtBookName, 2, 0);
            InstallmentUi.Field(layout, "نام لاتین دیتابیس (حرف انگلیسی و رقم)", txtDbName, 0, 1);
            InstallmentUi.Field(layout, "نام کاربری مدیر دفتر جدید", txtAdminUser, 1, 1);
            InstallmentUi.Field(layout, "رمز مدیر دفتر جدید", txtAdminPass, 2, 1);
            card.Dock = DockStyle.Top;
            card.Height = 256;

            btnYear = CheckFormKit.NewButton("بستن سال و ساخت دفتر جدید", true);
            btnYear.Width = 260;
            btnYear.Click += delegate { CloseYear(); };
            FlowLayoutPanel buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 66,
                FlowDirection = FlowDirection.RightToLeft,
                RightToLeft = RightToLeft.Yes,
                Padding = new Padding(6, 10, 6, 6),
                BackColor = CheckFormKit.PageBack
            };
            buttons.Controls.Add(btnYear);

            lblYearInfo = InstallmentUi.Info(9.5F);
            lblYearInfo.Dock = DockStyle.Fill;
            lblYearInfo.Padding = new Padding(12, 6, 12, 0);
            lblYearInfo.Text = "دفتر جدید با همان کدینگ ساخته می‌شود؛ اشخاص، حساب‌ها، بانک‌ها، صندوق‌ها و کالاها از دفتر جاری کپی می‌شوند و سند افتتاحیه ثبت می‌شود: مانده هر حساب ترازنامه‌ای در برابر «تراز افتتاحیه» و سود یا زیان سال در «سود و زیان انباشته». سند اختتامیه دفتر جاری اختیاری است و موقع ثبت از شما پرسیده می‌شود." + Environment.NewLine + Environment.NewLine + "منتقل نمی‌شود: موجودی کالا (طبق روال همیشگی با «موجودی اول دوره» در تعریف کالا یا اکسل وارد شود و سند خودکار می‌خورد)، فهرست چک‌ها (مانده حساب چک‌ها در سند افتتاحیه هست) و سریال‌ها. قبل از شروع از دفتر جاری پشتیبان بگیرید.";

            page.Controls.Add(lblYearInfo);
            page.Controls.Add(buttons);
            page.Controls.Add(card);

            DateTime start, end;
            int year;
            // DefaultFiscalYear derives the fiscal year, its start and its end from the default
            // input date. The end becomes the suggested closing date and year + 1 the new year
            // name; for example, year 1405 suggests 1406.
            clsFinancialBook.DefaultFiscalYear(clsPublic.DefaultInputDate, out year, out start, out end);
            clsDateInput.SetDate(mskYearEnd, end);
            txtYearName.Text = clsDigits.Convert((year + 1).ToString(CultureInfo.InvariantCulture));
            // If reading the current book name throws, the box is left empty and the user types
            // the name.
            try { txtBookName.Text = clsOption.AccName; }
            catch (Exception) { }
        }

        void CloseYear()
        {
            DateTime closeDate;
            if (!CanPost()) return;
            if (!InstallmentUi.ReadDate(mskYearEnd, out closeDate))
            {
                Fail("تاریخ پایان سال مالی جاری را کامل وارد کنید.");
                return;
            }
            // The year name is normalised through InstallmentUi.Latin, and the database name
            // through clsFinancialBook.CleanNamePart. A name that cleans down to nothing fails the
            // empty check below.
            string year = InstallmentUi.Latin(txtYearName.Text).Trim();
            string database = clsFinancialBook.CleanNamePart(txtDbName.Text);
            // Every field is trimmed for this check except the password, so a password of spaces
            // counts as entered.
            if (year.Length == 0 || txtBookName.Text.Trim().Length == 0 || database.Length == 0 || txtAdminUser.Text.Trim().Length == 0 || txtAdminPass.Text.Length == 0)
            {
                Fail("نام سال، نام دفتر، نام لاتین دیتابیس و نام کاربری و رمز مدیر دفتر جدید را کامل وارد کنید.");
                return;
            }
            // A book that already has a closing document is refused, so it cannot be closed twice.
            if (clsYearEnd.ClosingExists())
            {
                Fail("سند اختتامیه این دفتر قبلاً ثبت شده است؛ این دفتر بسته شده است.");
                return;
            }

            List<clsYearEnd.Balance> plan;
            try
            {
                // Plan produces the balances to carry forward as of closeDate. Errors are logged
                // and shown, and nothing is created.
                plan = clsYearEnd.Plan(closeDate);
            }
            catch (Exception error)
            {
                clsErrorLog.Write(error, "محاسبه مانده‌های پایان سال");
                Fail("محاسبه مانده حساب‌ها ممکن نشد: " + error.Message);
                return;
            }
            // The sign of profit selects the word shown (profit when ≥ 0, loss otherwise), and its
            // absolute value is the amount shown.
            decimal profit = clsYearEnd.Profit(plan);
            // Yes also posts a closing document in the current book, No only creates the new book
            // with its opening document, and Cancel aborts. Button2 is the default, so pressing
            // Enter picks No and leaves the current book untouched.
            DialogResult question = AppMessageBox.Show(this,
                "دفتر سال مالی جدید با " + clsDigits.Convert(plan.Count.ToString(CultureInfo.InvariantCulture)) + " حساب دارای مانده ساخته می‌شود. " + (profit >= 0 ? "سود" : "زیان") + " سال بر اساس حساب‌های دفتر: " + clsInstallment.Money(Math.Abs(profit)) + Environment.NewLine + Environment.NewLine
                + "آیا سند اختتامیه در دفتر جاری هم ثبت شود؟" + Environment.NewLine
                + "بله: دفتر جاری بسته می‌شود (حساب‌ها با «تراز اختتامیه» بسته می‌شوند؛ صورت‌های مالی این سند را حساب نمی‌کنند)." + Environment.NewLine
                + "خیر: دفتر جاری دست‌نخورده می‌ماند و فقط در دفتر جدید سند افتتاحیه صادر می‌شود.",
                "بستن سال مالی", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (question == DialogResult.Cancel) return;
            bool closeOld = question == DialogResult.Yes;

            int nextYear;
            DateTime nextStart, nextEnd;
            // Only nextEnd from this call is used. The new book starts on the day after closeDate
            // whatever start the call returns; for example, closing on the last day of a year
            // starts the new book the next day.
            clsFinancialBook.DefaultFiscalYear(closeDate.Date.AddDays(1), out nextYear, out nextStart, out nextEnd);
            clsFinancialBook.NewBookInfo info = new clsFinancialBook.NewBookInfo
            {
                FiscalYearName = year,
                BookName = txtBookName.Text.Trim(),
                DatabaseName = database,
                StoreName = clsPublic.TblStoreInstance != null ? clsPublic.TblStoreInstance.StoreName : "فروشگاه",
                StartDate = closeDate.Date.AddDays(1),
                EndDate = nextEnd,
                AdminUserName = txtAdminUser.Text.Trim(),
                AdminPassword = txtAdminPass.Text
            };

            // The button is disabled while the worker runs, so a second click cannot start a
            // parallel build; the completion handler re-enables it.
            btnYear.Enabled = false;
            Cursor = Cursors.WaitCursor;
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += delegate (object o, DoWorkEventArgs e)
            {
                // CreateNextBook runs on a worker thread and must not touch controls. It reports
                // text through the callback, which forwards it with ReportProgress.
                e.Result = clsYearEnd.CreateNextBook(info, closeDate, closeOld, delegate (string text) { worker.ReportProgress(0, text); });
            };
            // This must be true before ReportProgress is called, or BackgroundWorker throws
            // InvalidOperationException. It is set before RunWorkerAsync, which is early enough.
            worker.WorkerReportsProgress = true;
            // ProgressChanged is raised on the UI thread, so the footer label can be updated
            // directly here.
            worker.ProgressChanged += delegate (object o, ProgressChangedEventArgs e)
            {
                lblMessage.ForeColor = CheckFormKit.Muted;
                lblMessage.Text = Convert.ToString(e.UserState);
            };
            // Runs on the UI thread whether the work succeeded or threw. The cursor and button are
            // restored before the result is examined.
            worker.RunWorkerCompleted += delegate (object o, RunWorkerCompletedEventArgs e)
            {
                Cursor = Cursors.Default;
                btnYear.Enabled = true;
                // An exception thrown inside CreateNextBook arrives here as e.Error, and is logged
                // and shown instead of crashing the form.
                if (e.Error != null)
                {
                    clsErrorLog.Write(e.Error, "ساخت دفتر سال جدید");
                    Fail("ساخت دفتر جدید ناموفق بود: " + e.Error.Message);
                    return;
                }
                // Only a successful run reaches this cast. ClosingDocument greater than 0 means a
                // closing document was posted, which happens when the user answered Yes.
                clsYearEnd.NextBookResult result = (clsYearEnd.NextBookResult)e.Result;
                Done("دفتر جدید ساخته شد. سند افتتاحیه شماره " + clsDigits.Convert(result.OpeningDocument.ToString(CultureInfo.InvariantCulture)) + (result.ClosingDocument > 0 ? " و سند اختتامیه دفتر جاری شماره " + clsDigits.Convert(result.ClosingDocument.ToString(CultureInfo.InvariantCulture)) : "") + " ثبت شد.");
                // The running session stays on the current book, so the user must restart the
                // program and pick the new book.
                AppMessageBox.Show(this, "دفتر مالی جدید «" + info.BookName + "» ساخته شد." + Environment.NewLine + "برای کار در آن، از برنامه خارج شوید و دوباره وارد شوید و دفتر جدید را انتخاب کنید.", "بستن سال مالی", MessageBoxButtons.OK, MessageBoxIcon.Information);
            };
            worker.RunWorkerAsync();
        }
        #endregion

        #region Depreciation UI

        /// <summary>
        /// Reloads the asset list and rebuilds the grid. A failed read is logged and shows an empty
        /// grid rather than an error box.
        /// </summary>
        void LoadAssets()
        {
            try
            {
                assets = clsFixedAsset.List();
            }
            catch (Exception error)
            {
                clsErrorLog.Write(error, "فهرست دارایی‌های ثابت");
                assets = new List<BellaVan.Classes.clsFixedAsset.Asset>();
            }
            grdAssets.Rows.Clear();
            foreach (BellaVan.Classes.clsFixedAsset.Asset asset in assets)
            {
                // Status text: active assets show as in service. Inactive assets show as sold when
                // DisposeAmount > 0, and as retired otherwise, including those disposed with
                // amount 0.
                var rowIndex = grdAssets.Rows.Add(clsDigits.Convert(asset.AssetCode), asset.AssetName, asset.Category, DateText(asset.AcquireDate),
                    clsInstallment.Money(asset.Cost), clsInstallment.Money(asset.AccumDep), clsInstallment.Money(asset.GetBookValue()), DateText(asset.DepreciatedTo),
                    asset.IsActive() ? "در خدمت" : asset.DisposeAmount > 0 ? "فروخته‌شده" : "کنارگذاشته‌شده");
                grdAssets.Rows[rowIndex].Tag = asset;
                // Inactive assets stay listed but are greyed out.
                if (!asset.IsActive()) grdAssets.Rows[rowIndex].DefaultCellStyle.ForeColor = CheckFormKit.Muted;
            }
        }

        clsFixedAsset.Asset Selected()
        {
            // Returns null when no row is current, so callers must check before use.
            return grdAssets.CurrentRow == null ? null : grdAssets.CurrentRow.Tag as clsFixedAsset.Asset;
        }

        /// <summary>
        /// Builds a fixed, centred, right-to-left dialog. The caller adds the controls, shows it
        /// modally and disposes it.
        /// </summary>
        Form Dialog(string title, int width, int height)
        {
            Form form = new Form
            {
                Text = title,
                StartPosition = FormStartPosition.CenterParent,
                RightToLeft = RightToLeft.Yes,
                BackColor = CheckFormKit.PageBack,
                ClientSize = new Size(width, height),
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                ShowInTaskbar = false,
                KeyPreview = true
            };
            // KeyPreview lets Escape close the dialog even while a text box has focus.
            form.KeyDown += delegate (object o, KeyEventArgs e) { if (e.KeyCode == Keys.Escape) form.Close(); };
            return form;
        }

        /// <summary>
        /// Creates a read-only drop-down of the given sources with the first one preselected. An
        /// empty list leaves no selection, which Resolve then turns into null.
        /// </summary>
        static ComboBox SourceCombo(List<Source> sources)
        {
            ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(9.5F) };
            foreach (Source item in sources) combo.Items.Add(item);
            if (combo.Items.Count > 0) combo.SelectedIndex = 0;
            return combo;
        }

        /// <summary>
        /// Opens the new-asset dialog. Saving creates the asset's accounts if needed, registers the
        /// asset with its accounting document, and reloads the grid on success.
        /// </summary>
        void NewAsset()
        {
            if (!CanPost()) return;
            Form form = Dialog("دارایی ثابت جدید", 900, 470);
            SettingsCard card = InstallmentUi.Card("مشخصات دارایی");
            var layout = InstallmentUi.FieldGrid(card, 3, 5);
            // The code box starts with clsFixedAsset.NextCode converted for display. The save step
            // converts it back with InstallmentUi.Latin.
            TextBox txtCode = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center, MaxLength = 30, Text = clsDigits.Convert(clsFixedAsset.NextCode()) };
            TextBox txtName = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 200 };
            ComboBox cmbCategory = InstallmentUi.Combo(clsFixedAsset.Categories);
            // Index 0 means a new purchase, posted against a payment source. Index 1 means an
            // asset already owned, posted through the opening balance together with its
            // accumulated depreciation.
            ComboBox cmbKind = InstallmentUi.Combo(new[] { "خرید تازه (سند خرید)", "موجود از قبل (سند افتتاحیه)" });
            MaskedTextBox mskDate = InstallmentUi.DateBox();
            clsDateInput.SetDate(mskDate, clsPublic.DefaultInputDate);
            TextBox txtCost = InstallmentUi.MoneyBox();
            TextBox txtSalvage = InstallmentUi.MoneyBox();
            TextBox txtVat = InstallmentUi.MoneyBox();
            // The selected index becomes Method: 0 is straight line over LifeMonths, 1 is
            // declining balance at the yearly Rate.
            ComboBox cmbMethod = InstallmentUi.Combo(new[] { "خط مستقیم (عمر مفید)", "نزولی (نرخ سالانه)" });
            TextBox txtLife = InstallmentUi.NumberBox(4);
            TextBox txtRate = InstallmentUi.NumberBox(6);
            List<Source> sources = Sources(true);
            ComboBox cmbPay = SourceCombo(sources);
            TextBox txtAccum = InstallmentUi.MoneyBox();
            MaskedTextBox mskTo = InstallmentUi.DateBox();
            clsDateInput.SetDate(mskTo, clsPublic.DefaultInputDate);
            TextBox txtDesc = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 400 };
            InstallmentUi.Field(layout, "کد دارایی", txtCode, 0, 0);
            InstallmentUi.Field(layout, "نام دارایی", txtName, 1, 0, 2);
            InstallmentUi.Field(layout, "گروه دارایی", cmbCategory, 0, 1);
            InstallmentUi.Field(layout, "نحوه ثبت", cmbKind, 1, 1);
            InstallmentUi.Field(layout, "تاریخ خرید / سند", mskDate, 2, 1);
            InstallmentUi.Field(layout, "بهای تمام‌شده", txtCost, 0, 2);
            InstallmentUi.Field(layout, "ارزش اسقاط", txtSalvage, 1, 2);
            InstallmentUi.Field(layout, "مالیات ارزش افزوده خرید", txtVat, 2, 2);
            InstallmentUi.Field(layout, "روش استهلاک", cmbMethod, 0, 3);
            InstallmentUi.Field(layout, "عمر مفید (ماه)", txtLife, 1, 3);
            InstallmentUi.Field(layout, "نرخ سالانه نزولی ٪", txtRate, 2, 3);
            InstallmentUi.Field(layout, "پرداخت از (خرید)", cmbPay, 0, 4);
            InstallmentUi.Field(layout, "استهلاک انباشته (موجود از قبل)", txtAccum, 1, 4);
            InstallmentUi.Field(layout, "استهلاک انباشته تا تاریخ", mskTo, 2, 4);
            card.Dock = DockStyle.Top;
            card.Height = 388;

            // Enables only the relevant inputs. A purchase enables the payment source and VAT. An
            // existing asset enables the accumulated depreciation and its date, except for the
            // first category (land). That category also disables the method, salvage, life and
            // rate, and life or rate follows the chosen method.
            Action refresh = delegate
            {
                bool purchase = cmbKind.SelectedIndex == 0;
                bool land = cmbCategory.SelectedIndex == 0;
                cmbPay.Enabled = txtVat.Enabled = purchase;
                txtAccum.Enabled = mskTo.Enabled = !purchase && !land;
                cmbMethod.Enabled = txtSalvage.Enabled = !land;
                txtLife.Enabled = !land && cmbMethod.SelectedIndex == 0;
                txtRate.Enabled = !land && cmbMethod.SelectedIndex == 1;
            };
            cmbKind.SelectedIndexChanged += delegate { refresh(); };
            cmbCategory.SelectedIndexChanged += delegate { refresh(); };
            cmbMethod.SelectedIndexChanged += delegate { refresh(); };
            // Called once so the initial enabled state matches the default selections before the
            // dialog appears.
            refresh();

            Label note = InstallmentUi.Info(9F);
            note.Dock = DockStyle.Fill;
            note.Padding = new Padding(10, 6, 10, 0);
            note.Text = "خرید تازه: بدهکار حساب دارایی (و مالیات خرید)، بستانکار صندوق، بانک یا شخص. موجود از قبل: بدهکار دارایی، بستانکار تراز افتتاحیه، و استهلاک انباشته در همان سند. حساب‌های دارایی، استهلاک انباشته و هزینه استهلاک خودکار ساخته می‌شوند. زمین استهلاک ندارد.";

            Label message = new Label();
            Button btnSave = CheckFormKit.NewButton("ثبت دارایی" + Environment.NewLine + "(F2)", true);
            btnSave.Width = 150;
            Button btnCancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            btnCancel.Width = 130;
            btnCancel.Click += delegate { form.Close(); };
            Action save = delegate
            {
                DateTime date;
                if (!InstallmentUi.ReadDate(mskDate, out date)) { message.ForeColor = CheckFormKit.Danger; message.Text = "تاریخ را کامل وارد کنید."; return; }
                bool purchase = cmbKind.SelectedIndex == 0;
                string category = clsFixedAsset.Categories[cmbCategory.SelectedIndex];
                DateTime accumTo = DateTime.MinValue;
                // The accumulated-to date is demanded only for an existing, depreciable asset with
                // a positive accumulated amount. For example, an existing vehicle with 2,000
                // accumulated needs a date, while the same vehicle with 0 does not.
                if (!purchase && clsFixedAsset.Depreciable(category) && InstallmentUi.ParseMoney(txtAccum) > 0 && !InstallmentUi.ReadDate(mskTo, out accumTo))
                {
                    message.ForeColor = CheckFormKit.Danger; message.Text = "تاریخی که استهلاک انباشته تا آن محاسبه شده را وارد کنید."; return;
                }
                // For an existing asset with no accumulated date, depreciation is taken as counted
                // up to the acquisition date. For a purchase it stays DateTime.MinValue.
                if (!purchase && accumTo == DateTime.MinValue) accumTo = date;
                // The payment source is resolved, possibly opening the person search, only for a
                // purchase.
                Source pay = purchase ? Resolve(cmbPay.SelectedItem as Source) : null;
                if (purchase && pay == null) { message.ForeColor = CheckFormKit.Danger; message.Text = "صندوق، بانک یا شخص پرداخت را انتخاب کنید."; return; }
                clsFixedAsset.NewAsset asset = new clsFixedAsset.NewAsset
                {
                    Code = InstallmentUi.Latin(txtCode.Text),
                    Name = txtName.Text,
                    Category = category,
                    Description = txtDesc.Text,
                    Date = date,
                    Cost = InstallmentUi.ParseMoney(txtCost),
                    Salvage = InstallmentUi.ParseMoney(txtSalvage),
                    Vat = InstallmentUi.ParseMoney(txtVat),
                    AccumDep = InstallmentUi.ParseMoney(txtAccum),
                    LifeMonths = (int)InstallmentUi.ParseNumber(txtLife),
                    Method = (byte)cmbMethod.SelectedIndex,
                    Rate = InstallmentUi.ParseNumber(txtRate),
                    Purchase = purchase,
                    PayAccount = pay == null ? 0L : pay.Account,
                    PayBankId = pay == null ? 0 : pay.BankId,
                    PayCashId = pay == null ? 0 : pay.CashId,
                    DepreciatedTo = accumTo
                };
                string error = null;
                long number = 0;
                bool ok = false;
                try
                {
                    long assetAccount, accumAccount, expenseAccount;
                    // The asset, accumulated-depreciation and expense accounts for the category
                    // are created outside the Db.Save call. Any exception, here or in the save, is
                    // logged and shown in the dialog.
                    clsFixedAsset.EnsureAccounts(category, out assetAccount, out accumAccount, out expenseAccount);
                    ok = Db.Save(delegate
                    {
                        // Register returns null on success and fills number with the document
                        // number. Any other value aborts the save.
                        error = clsFixedAsset.Register(asset, out number);
                        return error == null;
                    });
                }
                catch (Exception exception)
                {
                    clsErrorLog.Write(exception, "ثبت دارایی ثابت");
                    error = exception.Message;
                }
                // ok stays false both when the save reports failure and when an exception was
                // caught, so one message path handles both cases.
                if (!ok)
                {
                    message.ForeColor = CheckFormKit.Danger;
                    message.Text = error ?? "ثبت انجام نشد.";
                    return;
                }
                Done("دارایی «" + asset.Name.Trim() + "» با سند شماره " + clsDigits.Convert(number.ToString(CultureInfo.InvariantCulture)) + " ثبت شد.");
                // Setting DialogResult closes the modal dialog, and the OK result makes the caller
                // reload the asset grid.
                form.DialogResult = DialogResult.OK;
            };
            btnSave.Click += delegate { save(); };
            form.KeyDown += delegate (object o, KeyEventArgs e)
            {
                // F2 saves from anywhere in the dialog, and SuppressKeyPress keeps the key from
                // reaching the focused control.
                if (e.KeyCode == Keys.F2) { e.SuppressKeyPress = true; save(); }
            };

            form.Controls.Add(note);
            form.Controls.Add(card);
            form.Controls.Add(CheckFormKit.Footer(message, btnSave, btnCancel));
            // The using block disposes the dialog after ShowDialog returns, whether the user saved
            // or cancelled.
            using (form)
            {
                if (form.ShowDialog(this) == DialogResult.OK) LoadAssets();
            }
        }

        /// <summary>
        /// Opens the depreciation dialog. It previews each asset's charge up to the chosen date and
        /// posts them all in one document on save.
        /// </summary>
        void Depreciate()
        {
            if (!CanPost()) return;
            Form form = Dialog("ثبت استهلاک دارایی‌های ثابت", 900, 520);
            MaskedTextBox mskDate = InstallmentUi.DateBox();
            clsDateInput.SetDate(mskDate, clsPublic.DefaultInputDate);
            SettingsCard card = InstallmentUi.Card("استهلاک تا تاریخ");
            InstallmentUi.Field(InstallmentUi.FieldGrid(card, 3, 1), "تا تاریخ (پایان دوره)", mskDate, 0, 0);
            card.Dock = DockStyle.Top;
            card.Height = 124;

            DataGridView grid = CheckFormKit.Grid();
            grid.Dock = DockStyle.Fill;
            CheckFormKit.AddColumn(grid, "name", "دارایی", 260);
            CheckFormKit.AddColumn(grid, "cat", "گروه", 160);
            InstallmentUi.NumberColumn(grid, "from", "استهلاک تا", 110);
            InstallmentUi.NumberColumn(grid, "amount", "استهلاک این دوره", 140);
            Label total = InstallmentUi.Info(10F);
            total.Dock = DockStyle.Bottom;
            total.Height = 28;
            total.Padding = new Padding(10, 4, 10, 0);
            Label message = new Label();

            // Rebuilds the preview from clsFixedAsset.Preview. An incomplete date clears the total
            // and leaves the grid empty, so nothing is previewed for a half-typed date.
            Action preview = delegate
            {
                grid.Rows.Clear();
                DateTime date;
                if (!InstallmentUi.ReadDate(mskDate, out date)) { total.Text = ""; return; }
                List<clsFixedAsset.DepreciationRow> rows = clsFixedAsset.Preview(date);
                foreach (clsFixedAsset.DepreciationRow row in rows)
                {
                    grid.Rows.Add(row.Asset.AssetName, row.Asset.Category, DateText(row.Asset.DepreciatedTo), clsInstallment.Money(row.Amount));
                }
                // Shows the sum and the asset count. For example, two rows of 1,000 and 500 show a
                // total of 1,500 for 2 assets.
                total.Text = rows.Count == 0 ? "برای این تاریخ استهلاکی نیست." : "جمع استهلاک: " + clsInstallment.Money(rows.Sum(r => r.Amount)) + " — " + clsDigits.Convert(rows.Count.ToString(CultureInfo.InvariantCulture)) + " دارایی";
            };
            // The preview is recomputed on every text change in the date box. Incomplete dates
            // fall out early in preview.
            mskDate.TextChanged += delegate { preview(); };

            Button btnSave = CheckFormKit.NewButton("ثبت سند استهلاک" + Environment.NewLine + "(F2)", true);
            btnSave.Width = 170;
            Button btnCancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            btnCancel.Width = 130;
            btnCancel.Click += delegate { form.Close(); };
            Action save = delegate
            {
                DateTime date;
                if (!InstallmentUi.ReadDate(mskDate, out date)) { message.ForeColor = CheckFormKit.Danger; message.Text = "تاریخ را کامل وارد کنید."; return; }
                string error = null;
                long number = 0;
                if (!Db.Save(delegate
                {
                    // PostDepreciation posts for the chosen date. On success it fills number with
                    // the document number, and a non-null error aborts the save.
                    error = clsFixedAsset.PostDepreciation(date, 0L, out number);
                    return error == null;
                }))
                {
                    message.ForeColor = CheckFormKit.Danger;
                    message.Text = error ?? "ثبت انجام نشد.";
                    return;
                }
                Done("سند استهلاک با شماره " + clsDigits.Convert(number.ToString(CultureInfo.InvariantCulture)) + " ثبت شد.");
                form.DialogResult = DialogResult.OK;
            };
            btnSave.Click += delegate { save(); };
            form.KeyDown += delegate (object o, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.F2) { e.SuppressKeyPress = true; save(); }
            };

            form.Controls.Add(grid);
            form.Controls.Add(total);
            form.Controls.Add(card);
            form.Controls.Add(CheckFormKit.Footer(message, btnSave, btnCancel));
            // The first preview runs before the dialog is shown, so the default date's figures are
            // visible immediately.
            preview();
            using (form)
            {
                if (form.ShowDialog(this) == DialogResult.OK) LoadAssets();
            }
        }

        /// <summary>
        /// Sells or retires the selected asset. A positive amount is a sale received into a cash
        /// box, bank or person, and 0 means retirement with no receiver.
        /// </summary>
        void DisposeAsset()
        {
            if (!CanPost()) return;
            clsFixedAsset.Asset asset = Selected();
            // Only an active asset can be disposed of. With no selection, or an already disposed
            // asset, the method stops after the warning.
            if (asset == null || !asset.IsActive()) { Fail("یک دارایی در خدمت را از فهرست انتخاب کنید."); return; }
            Form form = Dialog("فروش یا کنارگذاری دارایی", 760, 330);
            SettingsCard card = InstallmentUi.Card(asset.AssetName + " (کد " + clsDigits.Convert(asset.AssetCode) + ")");
            var layout = InstallmentUi.FieldGrid(card, 3, 2);
            MaskedTextBox mskDate = InstallmentUi.DateBox();
            clsDateInput.SetDate(mskDate, clsPublic.DefaultInputDate);
            TextBox txtAmount = InstallmentUi.MoneyBox();
            List<Source> sources = Sources(true);
            ComboBox cmbReceive = SourceCombo(sources);
            TextBox txtBook = InstallmentUi.ReadOnlyBox(true);
            // Shows the book value as of the last recorded depreciation.
            InstallmentUi.SetMoney(txtBook, asset.GetBookValue());
            InstallmentUi.Field(layout, "تاریخ فروش", mskDate, 0, 0);
            InstallmentUi.Field(layout, "مبلغ فروش (۰ = کنارگذاری)", txtAmount, 1, 0);
            InstallmentUi.Field(layout, "دریافت در", cmbReceive, 2, 0);
            InstallmentUi.Field(layout, "ارزش دفتری تا آخرین استهلاک", txtBook, 0, 1);
            card.Dock = DockStyle.Top;
            card.Height = 190;
            Label note = InstallmentUi.Info(9F);
            note.Dock = DockStyle.Fill;
            note.Padding = new Padding(10, 6, 10, 0);
            note.Text = "استهلاک تا تاریخ فروش خودکار ثبت می‌شود. سند: بدهکار دریافت‌کننده و استهلاک انباشته، بستانکار حساب دارایی؛ تفاوت مبلغ فروش با ارزش دفتری به «سود یا زیان فروش دارایی ثابت» می‌رود.";

            Label message = new Label();
            Button btnSave = CheckFormKit.NewButton("ثبت" + Environment.NewLine + "(F2)", true);
            btnSave.Width = 130;
            Button btnCancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            btnCancel.Width = 130;
            btnCancel.Click += delegate { form.Close(); };
            Action save = delegate
            {
                DateTime date;
                if (!InstallmentUi.ReadDate(mskDate, out date)) { message.ForeColor = CheckFormKit.Danger; message.Text = "تاریخ را کامل وارد کنید."; return; }
                decimal amount = InstallmentUi.ParseMoney(txtAmount);
                // The receiver is resolved only when money is received. With amount 0, zero
                // account, bank and cash ids are passed to Dispose.
                Source receive = amount > 0 ? Resolve(cmbReceive.SelectedItem as Source) : null;
                if (amount > 0 && receive == null) { message.ForeColor = CheckFormKit.Danger; message.Text = "صندوق، بانک یا شخص دریافت‌کننده را انتخاب کنید."; return; }
                string error = null;
                long number = 0;
                bool ok = false;
                try
                {
                    // The disposal gain and loss accounts are created before the transactional
                    // save, and exceptions from either step are logged and shown below.
                    clsFixedAsset.EnsureDisposalAccounts();
                    ok = Db.Save(delegate
                    {
                        // Dispose identifies the asset by AssetID. On success it fills number with
                        // the document number, and a non-null error aborts the save.
                        error = clsFixedAsset.Dispose(asset.AssetID, date, amount, receive == null ? 0L : receive.Account, receive == null ? 0 : receive.BankId, receive == null ? 0 : receive.CashId, out number);
                        return error == null;
                    });
                }
                catch (Exception exception)
                {
                    clsErrorLog.Write(exception, "فروش دارایی ثابت");
                    error = exception.Message;
                }
                if (!ok)
                {
                    message.ForeColor = CheckFormKit.Danger;
                    message.Text = error ?? "ثبت انجام نشد.";
                    return;
                }
                Done("سند فروش دارایی با شماره " + clsDigits.Convert(number.ToString(CultureInfo.InvariantCulture)) + " ثبت شد.");
                form.DialogResult = DialogResult.OK;
            };
            btnSave.Click += delegate { save(); };
            form.KeyDown += delegate (object o, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.F2) { e.SuppressKeyPress = true; save(); }
            };

            form.Controls.Add(note);
            form.Controls.Add(card);
            form.Controls.Add(CheckFormKit.Footer(message, btnSave, btnCancel));
            using (form)
            {
                if (form.ShowDialog(this) == DialogResult.OK) LoadAssets();
            }
        }

        /// <summary>
        /// Cancels a depreciation document by its number. The text in the prompt limits this to the
        /// latest depreciation document of each asset.
        /// </summary>
        void UndoDepreciation()
        {
            if (!CanPost()) return;
            string reference = AppInputBox.Show(this, "ابطال سند استهلاک", "شماره سند استهلاکی که باید ابطال شود را وارد کنید (فقط آخرین سند استهلاک هر دارایی):", "");
            // A blank entry or a cancelled prompt exits quietly.
            if (string.IsNullOrWhiteSpace(reference)) return;
            long number;
            // The entry is normalised with InstallmentUi.Latin and trimmed before parsing.
            // Non-numeric text, zero and negative numbers are rejected.
            if (!long.TryParse(InstallmentUi.Latin(reference).Trim(), out number) || number <= 0) { Fail("شماره سند معتبر نیست."); return; }
            // Defaults to No, so pressing Enter does not cancel the document.
            if (AppMessageBox.Show(this, "سند استهلاک شماره " + clsDigits.Convert(number.ToString(CultureInfo.InvariantCulture)) + " ابطال شود؟", "ابطال سند", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            string error = null;
            if (!Db.Save(delegate
            {
                error = clsFixedAsset.UndoDepreciation(number);
                return error == null;
            }))
            {
                // If the save failed without an error string, the method returns silently.
                if (error != null) Fail(error);
                return;
            }
            Done("سند استهلاک ابطال شد.");
            LoadAssets();
        }
        #endregion

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            DateTime date;
            // The date is checked first because ShowVat would otherwise show a warning box as the
            // form opens. A valid default date fills the VAT figures once.
            if (InstallmentUi.ReadDate(mskVatDate, out date)) ShowVat();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape closes the whole form whenever a control has focus, before that control can
            // handle the key. The child dialogs are separate forms and handle Escape in their own
            // KeyDown.
            if (keyData == Keys.Escape && ActiveControl != null)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
