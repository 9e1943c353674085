/*
 * Saves an installment plan for a sales invoice and supplies the helpers around it: the save flow,
 * customer custom fields for reports and prints, and the choice between the full form and the
 * wizard. Run shows a confirmation with the proposed figures and makes sure the installment
 * accounts exist. Inside one Db.Save call it collects any prepayment through the receipt form,
 * rebuilds the schedule if the amount actually received differs, and saves the plan. After that it
 * reports the result, offers the booklet print, and may send a plan summary on a background task.
 * InstallmentLauncher reads the entry mode from settings, or asks once through AskForm, then
 * alternates between the wizard and the full form while either one asks to switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Norrora.Forms;
using BellaVan.Classes;
using BellaVan.Core;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>
    /// ثبت یک طرح اقساط (و اختیاراً پیش\u200cپرداخت و سند سود).
    /// </summary>
    internal static class InstallmentSaveFlow
    {
        /// <summary>«هر ۱۰ روز» / «هر ۳ ماه» / «ماهانه» برای پیغام تأیید و برگهٔ جدول.</summary>
        public static string IntervalText(InstallmentTerms t)
        {
            // Day units always state the count. With Interval 10 and Unit Day the text reads every
            // 10 days, with the digits passed through clsDigits.Convert.
            if (t.Unit == InstallmentUnit.Day) return "هر " + clsDigits.Convert(t.Interval.ToString()) + " روز";
            // An interval of one month gets the single word for monthly. Interval 3 gives every 3
            // months.
            return t.Interval == 1 ? "ماهانه" : "هر " + clsDigits.Convert(t.Interval.ToString()) + " ماه";
        }

        /// <summary>
        /// Every early exit returns a result whose Saved is still unset. Saved and PlanId are
        /// filled only after Db.Save succeeds, so callers can rely on Saved alone.
        /// </summary>
        public static InstallmentSaveResult Run(Form owner, string title, InstallmentSaveInput input)
        {
            // The result is created up front so the cancel and failure paths can return it
            // unchanged.
            InstallmentSaveResult result = new InstallmentSaveResult();
            clsInstallment.InvoiceCandidate invoice = input.Invoice;
            InstallmentSettings settings = input.Settings;
            InstallmentTerms terms = input.Terms;
            InstallmentSchedule schedule = input.Schedule;
            decimal prePay = input.PrePay;
            List<DateTime> manualDates = input.ManualDates;

            // ۱) تأیید به تفکیک: پیش\u200Cپرداخت، اقساط و سود
            string confirm = string.Format(
                "فاکتور فروش {0} برای {1}\n" +
                "پیش\u200Cپرداخت: {2}\nمبلغ قابل تقسیط: {3}\n" +
                "{4} قسط {5}، هر قسط {6} (قسط اول {7})\n" +
                "سود ({8}): {9}\nجمع اقساط: {10}\n\nپرونده اقساط ثبت شود؟{11}",
                invoice.DocumentNumber, invoice.CustomerName,
                clsInstallment.Money(prePay), clsInstallment.Money(terms.Principal),
                schedule.Lines.Count, IntervalText(terms),
                clsInstallment.Money(schedule.Typical), clsInstallment.Date(schedule.Lines[0].Due),
                InstallmentCalc.MethodName(terms.Method), clsInstallment.Money(schedule.TotalInterest),
                clsInstallment.Money(schedule.Total),
                prePay > 0 ? "\nبعد از تأیید، فرم دریافت پیش\u200Cپرداخت باز می\u200Cشود تا روش دریافت وجه (نقد، کارت، چک، ...) را مشخص کنید." : "");
            // The message reads schedule.Lines[0] for the first due date, so the incoming schedule
            // needs at least one line. Any answer other than Yes returns before accounts or data
            // are touched.
            if (AppMessageBox.Show(owner, clsDigits.Convert(confirm), "ثبت اقساط",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return result;

            // DeferInterest is set on settings before EnsureAccounts runs, so that call sees the
            // current deferral choice. The same flag is also stored on the plan.
            bool defer = input.Defer;
            string problem = null; long planId = 0, planNumber = 0;
            try { settings.DeferInterest = defer; clsInstallment.EnsureAccounts(settings); }
            catch (Exception ex)
            {
                // If the accounts cannot be prepared, the error is logged and shown, and the
                // method returns without saving anything.
                clsErrorLog.Write(ex, "حساب\u200Cهای فروش اقساطی");
                AppMessageBox.Show(owner, ex.Message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return result;
            }

            // The terms' base date serves both as the receipt date for the prepayment and as the
            // plan date.
            DateTime planDate = terms.BaseDate;
            bool recomputed = false;
            // final starts as the schedule the user confirmed. It is replaced only when the
            // recorded prepayment differs from the proposed one, and the closing summary reads
            // final, not schedule.
            InstallmentSchedule final = schedule;
            // actualPre stays 0 when there is no prepayment.
            decimal actualPre = 0;
            // پیش\u200Cپرداخت با همان فرم دریافت حساب ثبت می\u200Cشود
            if (!Db.Save(() =>
                {
                    // The prepayment document number stays 0 when no prepayment is taken.
                    long prePayDoc = 0;
                    if (prePay > 0)
                    {
                        string note = "پیش\u200Cپرداخت اقساط فاکتور فروش " + invoice.DocumentNumber;
                        // The receipt form is preloaded with the customer, date, note, amount and
                        // invoice, so the user only picks how the money is received.
                        frmPayReceipt receipt = InstallmentUi.ReceiptForm(invoice.CustomerID, planDate, note, prePay,
                            "پیش\u200Cپرداخت", invoice.InvoiceID,
                            "پیش\u200Cپرداخت فروش اقساطی فاکتور فروش " + invoice.DocumentNumber);
                        receipt.ShowDialog(owner);
                        // If the user closes the receipt form without saving it against this
                        // invoice, or no account id comes back, the lambda returns false. The plan
                        // is then not saved, and the explanation waits in problem.
                        if (!receipt.SavedForInvoice || receipt.SavedAccountId <= 0)
                        {
                            problem = "پیش\u200Cپرداخت ثبت نشد و پرونده اقساط هم ذخیره نشد. اگر پیش\u200Cپرداخت ندارید مبلغ آن را خالی بگذارید.";
                            return false;
                        }
                        // The amount actually received is read back from the saved account,
                        // because the user may have changed it or given a discount in the receipt
                        // form.
                        actualPre = clsInstallment.ReceivedFrom(Db.Shared, receipt.SavedAccountId, invoice.CustomerID);
                        long savedAccountId = receipt.SavedAccountId;
                        // The saved receipt's document number is stored on the plan as
                        // PrePayDocNumber.
                        prePayDoc = Db.Shared.TblAccounts.Where(a => a.AccountID == savedAccountId)
                                      .Select(a => a.DocumentNumber).First();
                        // اگر کاربر مبلغ را در فرم دریافت عوض کرده یا تخفیف زده، جدول اقساط با مبلغ واقعی حساب می\u200Cشود
                        if (actualPre != prePay)
                        {
                            // The principal is rebuilt from the invoice balance minus the real
                            // prepayment. With Remaining 10,000,000, a proposed 2,000,000 and
                            // 1,500,000 actually received, the principal becomes 8,500,000 instead
                            // of 8,000,000.
                            terms.Principal = invoice.Remaining - actualPre;
                            // Manual due dates are reused only when their count still equals
                            // terms.Count. Otherwise Build receives null.
                            List<DateTime> dates = manualDates != null && manualDates.Count == terms.Count ? manualDates : null;
                            final = InstallmentCalc.Build(terms, dates);
                            recomputed = true;
                            // If the schedule cannot be rebuilt for the new principal, the save
                            // stops and Build's error is reported together with the recorded
                            // amount.
                            if (!final.Ok)
                            {
                                problem = "با پیش\u200Cپرداخت ثبت\u200Cشده (" + clsInstallment.Money(actualPre) + ") جدول اقساط ساخته نشد: " + final.Error;
                                return false;
                            }
                        }
                    }
                    // PrePayment is 0 when none was asked for. PenaltyValue is forced to 0 when
                    // the penalty mode is None, and a null guarantee becomes an empty string.
                    clsInstallment.PlanRequest plan = new clsInstallment.PlanRequest
                    {
                        InvoiceId = invoice.InvoiceID, PlanDate = planDate, Terms = terms, Schedule = final,
                        PrePayment = prePay > 0 ? actualPre : 0,
                        PrePayDocNumber = prePayDoc, PenaltyMode = input.PenaltyMode,
                        PenaltyValue = input.PenaltyMode == InstallmentPenalty.None ? 0 : input.PenaltyValue,
                        GraceDays = input.GraceDays,
                        DeferInterest = defer, Guarantee = input.Guarantee ?? "",
                        Description = "",
                        Notify = input.Notify, Settings = settings
                    };
                    // SavePlan returns null on success and an error message otherwise. The plan id
                    // and number come back through the out parameters for the summary and the
                    // print.
                    problem = clsInstallment.SavePlan(plan, out planId, out planNumber);
                    return problem == null;
                }))
            {
                // problem is null when the failure was not raised by this lambda, so a message is
                // shown only when the lambda set one.
                if (problem != null)
                    AppMessageBox.Show(owner, clsDigits.Convert(problem), title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return result;
            }

            result.Saved = true;
            result.PlanId = planId;
            // The summary uses final, so the installment count and total match what was actually
            // saved, including a recomputed schedule.
            string saveInfo = string.Format("پرونده اقساط شماره {0} ثبت شد: {1} قسط، جمع {2}.",
                planNumber, final.Lines.Count, clsInstallment.Money(final.Total));
            // When the schedule was rebuilt, the summary adds a note that the recorded prepayment
            // differed from the proposed one.
            if (recomputed)
                saveInfo += "\nپیش\u200Cپرداخت ثبت\u200Cشده (" + clsInstallment.Money(actualPre) + ") با مبلغ پیشنهادی فرق داشت؛ اقساط با مبلغ واقعی حساب شد.";
            // The interest line appears only when the final schedule carries interest, and it is
            // marked as unrealized when interest is deferred.
            if (final.TotalInterest > 0)
                saveInfo += "\nسند سود " + clsInstallment.Money(final.TotalInterest) + (defer ? " (تحقق\u200Cنیافته)" : "") + " ثبت شد.";
            saveInfo += "\n\nدفترچه اقساط (مشخصات، جدول اقساط و برگه هر قسط) برای امضای مشتری چاپ شود؟";
            // Printing is offered only after the plan is saved. Declining leaves the saved plan
            // untouched.
            if (AppMessageBox.Show(owner, clsDigits.Convert(saveInfo), "ثبت اقساط",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                InstallmentBooklet.PrintPlan(planId, true);

            // The summary is sent only when both SendPlan and Notify are set on the input.
            if (input.SendPlan && input.Notify)
            {
                // The id is copied into its own local before the task lambda captures it.
                long sendPlanId = planId;
                // The task is not awaited, so Run returns at once. Failures inside it are only
                // logged and never reach the user or the result.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        // The plan is reloaded by id on the background thread. If it cannot be
                        // found, nothing is sent.
                        InstallmentPlanInfo info = clsInstallment.LoadPlan(sendPlanId);
                        if (info != null) clsInstallmentNotify.Send(clsInstallment.LoadSettings(), info, null,
                            InstallmentNotifyKind.Plan, null, DateTime.Today, false, 0);
                    }
                    catch (Exception ex) { clsErrorLog.Write(ex, "ارسال خلاصه اقساط"); }
                });
            }
            return result;
        }
    }

    /// <summary>
    /// فیلدهای سفارشیِ شخص در گزارش‌ها و چاپ‌های فروش اقساطی: ستون‌های فعال
    /// در گزارش‌ها، و مقدارهای همان فیلدها برای چاپِ برگهٔ هر قسط و دفترچه.
    /// </summary>
    internal static class InstallmentPersonFields
    {
        /// <summary>
        /// The cache is invalidated before each read, so every call sees the current active fields.
        /// If the read fails, an empty list is returned, so callers add no columns and print no
        /// values.
        /// </summary>
        public static List<ProductCustomField> Fields()
        {
            try { clsCustomerCustomization.InvalidateCache(); return clsCustomerCustomization.ActiveFields(); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "فیلدهای سفارشی اشخاص در فروش اقساطی");
                return new List<ProductCustomField>();
            }
        }

        /// <summary>مقدار نمایشیِ (به فرمتِ همان فیلد) هر فیلد فعالِ یک شخص؛
        /// فیلدهای بی‌مقدار حذف می‌شوند. برای چاپ روی برگه و دفترچه.</summary>
        public static List<KeyValuePair<string, string>> For(long customerId)
        {
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
            // A non-positive customer id returns the empty list without touching data.
            if (customerId <= 0) return result;
            try
            {
                List<ProductCustomField> fields = Fields();
                if (fields.Count == 0) return result;
                Dictionary<int, string> values = clsCustomerCustomization.Values(customerId);
                foreach (ProductCustomField f in fields)
                {
                    string raw;
                    // Fields with no stored value are skipped. A null display value counts as
                    // empty, and text that is empty after trimming is left out.
                    if (!values.TryGetValue(f.FieldID, out raw)) continue;
                    string shown = (clsProductCustomization.Display(f, raw) ?? "").Trim();
                    if (shown.Length > 0) result.Add(new KeyValuePair<string, string>(f.Caption, shown));
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "فیلدهای سفارشی مشتری در چاپ اقساط"); }
            // If an error occurs midway, the pairs collected before it are still returned after
            // logging.
            return result;
        }

        /// <summary>موبایل مشتری برای چاپ روی برگه و دفترچهٔ اقساط.</summary>
        public static string Mobile(long customerId)
        {
            try
            {
                // A missing customer or a null mobile becomes an empty string, and surrounding
                // spaces are trimmed.
                return (Db.Read(db => db.TblCustomers.Where(c => c.CustomerID == customerId)
                        .Select(c => c.CustomerMob).FirstOrDefault()) ?? "").Trim();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "موبایل مشتری در چاپ اقساط");
                return "";
            }
        }

        /// <summary>
        /// Adds one report column per active field, keyed by the field id and 110 wide. Each
        /// column's header is the field caption behind a person prefix, and its cells look up the
        /// row's customer through customerOf.
        /// </summary>
        public static void AddColumns<T>(frmReportList<T> form, Func<T, long> customerOf) where T : class
        {
            List<ProductCustomField> fields = Fields();
            if (fields.Count == 0) return;
            // The cache is filled on the first cell request with every customer's values and is
            // then shared by all columns. This avoids one query per row.
            Dictionary<long, Dictionary<int, string>> cache = null;
            Func<long, Dictionary<int, string>> valuesOf = id =>
            {
                try
                {
                    if (cache == null) cache = clsCustomerCustomization.AllValues();
                    Dictionary<int, string> values;
                    return cache.TryGetValue(id, out values) ? values : null;
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "فیلدهای سفارشی اشخاص در گزارش اقساط");
                    // After a failure the cache is set to an empty dictionary, so later cells do
                    // not query again and show blank.
                    cache = new Dictionary<long, Dictionary<int, string>>();
                    return null;
                }
            };
            foreach (ProductCustomField f in fields)
            {
                // Each column's lambda captures its own field through this local.
                ProductCustomField current = f;
                form.AddExtraColumn("شخص: " + current.Caption, current.FieldID.ToString(), row =>
                {
                    Dictionary<int, string> values = valuesOf(customerOf(row));
                    string raw;
                    // A customer with no values, or with no value for this field, gets an empty
                    // cell. Otherwise the formatted value has its digits converted.
                    return values == null || !values.TryGetValue(current.FieldID, out raw)
                        ? "" : clsDigits.Convert(clsProductCustomization.Display(current, raw));
                }, 110);
            }
        }
    }

    /// <summary>
    /// مسیر باز کردن فرم «تبدیل به اقساط» از فاکتور فروش. انتخاب فرم کامل یا
    /// ویزارد از تنظیمات فروش اقساطی گرفته می شود؛ اگر روی «هربار بپرس» مانده
    /// باشد همان اول یک پنجرهٔ کوچک می پرسد و (در صورت تیک) انتخاب در تنظیمات
    /// ذخیره می شود تا دفعات بعد نپرسد.
    /// </summary>
    internal static class InstallmentLauncher
    {
        /// <returns>شناسهٔ پروندهٔ ثبت\u200Cشده از همین فرم، یا ۰ اگر ذخیره نشد</returns>
        public static long OpenNew(IWin32Window owner, long invoiceId)
        {
            // If the settings cannot be loaded, the full form is used.
            InstallmentEntryMode mode = InstallmentEntryMode.Full;
            try { mode = clsInstallment.LoadSettings().EntryMode; }
            catch (Exception ex) { clsErrorLog.Write(ex, "روش تبدیل به اقساط"); }
            if (mode == InstallmentEntryMode.Ask)
            {
                mode = AskMode(owner);
                // AskMode returns Ask when the dialog is cancelled, and that cancel opens nothing
                // and returns 0.
                if (mode == InstallmentEntryMode.Ask) return 0;
            }
            try
            {
                // Each form can ask to switch to the other one, carrying over the invoice it was
                // showing. The loop reopens the other form with that invoice and ends with the
                // SavedPlanId of the form that closes without switching.
                while (true)
                {
                    if (mode == InstallmentEntryMode.Wizard)
                    {
                        using (frmInstallmentWizard wizard = new frmInstallmentWizard(invoiceId))
                        {
                            wizard.ShowDialog(owner);
                            if (!wizard.SwitchToFull) return wizard.SavedPlanId;
                            invoiceId = wizard.CurrentInvoiceId;
                            mode = InstallmentEntryMode.Full;
                            continue;
                        }
                    }
                    using (frmInstallmentPlan plan = new frmInstallmentPlan(invoiceId))
                    {
                        plan.ShowDialog(owner);
                        if (!plan.SwitchToWizard) return plan.SavedPlanId;
                        invoiceId = plan.CurrentInvoiceId;
                        mode = InstallmentEntryMode.Wizard;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while opening either form is logged and shown, and 0 is returned
                // as if nothing had been saved.
                clsErrorLog.Write(ex, "تبدیل فاکتور به اقساط");
                AppMessageBox.Show(owner, "فرم تبدیل به اقساط باز نشد: " + ex.Message, "فروش اقساطی",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return 0;
            }
        }

        /// <summary>
        /// Returns Ask only on cancel, which the caller treats as abort. Otherwise it returns the
        /// chosen mode.
        /// </summary>
        private static InstallmentEntryMode AskMode(IWin32Window owner)
        {
            using (AskForm dlg = new AskForm())
            {
                if (dlg.ShowDialog(owner) != DialogResult.OK) return InstallmentEntryMode.Ask;
                // With Remember ticked, the choice is written to settings so later calls do not
                // ask again. A failure to save is only logged, and the choice is still used this
                // time.
                if (dlg.Remember)
                {
                    try
                    {
                        InstallmentSettings settings = clsInstallment.LoadSettings();
                        settings.EntryMode = dlg.Chosen;
                        clsInstallment.SaveSettings(settings);
                    }
                    catch (Exception ex) { clsErrorLog.Write(ex, "ذخیره روش تبدیل به اقساط"); }
                }
                return dlg.Chosen;
            }
        }

        /// <summary>
        /// AskForm lets the user pick a mode by clicking one of two panels or by using the keys
        /// handled in ProcessCmdKey.
        /// </summary>
        private sealed class AskForm : Form
        {
            private readonly CheckBox chkRemember;
            public InstallmentEntryMode Chosen { get; private set; }
            /// <summary>
            /// Remember reads the checkbox when asked, so it reflects the state at the moment the
            /// dialog closes.
            /// </summary>
            public bool Remember { get { return chkRemember.Checked; } }

            public AskForm()
            {
                Text = "تبدیل فاکتور به اقساط";
                ClientSize = new System.Drawing.Size(560, 270);
                StartPosition = FormStartPosition.CenterParent;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MaximizeBox = MinimizeBox = false;
                ShowInTaskbar = false;
                RightToLeft = RightToLeft.Yes;
                RightToLeftLayout = true;
                BackColor = CheckFormKit.PageBack;
                KeyPreview = true;
                Label note = new Label
                {
                    Text = "تبدیل فاکتور به اقساط را به کدام روش انجام می‌دهید؟",
                    Dock = DockStyle.Top, Height = 54, Font = CheckFormKit.Bold(11f),
                    ForeColor = CheckFormKit.Ink, TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                    Padding = new Padding(18, 0, 18, 0), RightToLeft = RightToLeft.Yes
                };
                Panel full = Choice("فرم کامل", "همه کادرها، جدول قابل ویرایش، مقایسه روش‌ها و نمودار در یک صفحه؛ مناسب کاربر حرفه‌ای (F1)", InstallmentEntryMode.Full);
                Panel wizard = Choice("ویزارد", "پنج مرحله ساده: فاکتور، پیش‌پرداخت، تعداد و سررسید، سود و جریمه، بازبینی؛ مناسب سرعت و ساده‌نویسی (F2)", InstallmentEntryMode.Wizard);
                full.SetBounds(290, 64, 252, 130);
                wizard.SetBounds(18, 64, 252, 130);
                // The remember box starts unticked.
                chkRemember = InstallmentUi.Check("این انتخاب را به خاطر بسپار (در تنظیمات اقساط قابل تغییر است)", false);
                chkRemember.SetBounds(18, 210, 524, 24);
                Controls.Add(note);
                Controls.Add(full);
                Controls.Add(wizard);
                Controls.Add(chkRemember);
            }

            private Panel Choice(string caption, string text, InstallmentEntryMode mode)
            {
                Panel p = new Panel { BackColor = System.Drawing.Color.White, Cursor = Cursors.Hand, RightToLeft = RightToLeft.Yes };
                Label title = new Label
                {
                    Text = caption, Dock = DockStyle.Top, Height = 38, Font = CheckFormKit.Bold(12f),
                    ForeColor = InstallmentUi.Accent, TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                    Padding = new Padding(12, 0, 12, 0), Cursor = Cursors.Hand
                };
                Label desc = new Label
                {
                    Text = text, Dock = DockStyle.Fill, Font = CheckFormKit.Regular(9f), ForeColor = CheckFormKit.Muted,
                    TextAlign = System.Drawing.ContentAlignment.TopLeft, Padding = new Padding(12, 4, 12, 8), Cursor = Cursors.Hand
                };
                // The Fill label is added before the Top label, so the title docks at the top and
                // the description fills the rest of the panel.
                p.Controls.Add(desc);
                p.Controls.Add(title);
                // The same handler is attached to the panel and to both labels, because a click on
                // a label does not reach the panel beneath it.
                EventHandler click = (s, e) => { Chosen = mode; DialogResult = DialogResult.OK; Close(); };
                p.Click += click;
                title.Click += click;
                desc.Click += click;
                // A one-pixel border is drawn on every paint, inset by one so it stays inside the
                // panel.
                p.Paint += (s, e) => e.Graphics.DrawRectangle(new System.Drawing.Pen(CheckFormKit.Hairline), 0, 0, p.Width - 1, p.Height - 1);
                // The panel is highlighted while the pointer is over it and turns white again when
                // the pointer leaves.
                p.MouseEnter += (s, e) => p.BackColor = InstallmentUi.AccentSoft;
                p.MouseLeave += (s, e) => p.BackColor = System.Drawing.Color.White;
                return p;
            }

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                // F1 or the top-row 1 key picks the full form, F2 or the top-row 2 key picks the
                // wizard, and Escape cancels. Every other key goes to the base handler.
                if (keyData == Keys.F1 || keyData == Keys.D1)
                {
                    Chosen = InstallmentEntryMode.Full;
                    DialogResult = DialogResult.OK;
                    Close();
                    return true;
                }
                if (keyData == Keys.F2 || keyData == Keys.D2)
                {
                    Chosen = InstallmentEntryMode.Wizard;
                    DialogResult = DialogResult.OK;
                    Close();
                    return true;
                }
                if (keyData == Keys.Escape)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return true;
                }
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }
    }
}
