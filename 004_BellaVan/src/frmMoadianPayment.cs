/*
 * Lets the user record a payment against an invoice's last successful submission to the Moadian
 * system, using the invoice held in row.LastSuccess. The constructor builds the controls. OnLoad
 * places the input fields once the cards have real widths. OnShown fills the payment history and
 * suggests the unpaid remainder as the amount. Save checks the input, runs clsMoadian.SendPayment
 * on a worker thread and then reloads the history. The shared busy flag blocks a second save, Esc
 * and closing while a send is in progress.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Classes.Moadian;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>
    /// صفحهٔ ثبت پرداخت صورتحساب در سامانه مودیان.
    /// پرداخت امروز با زمان فعلی ثبت می‌شود و پرداخت روزهای گذشته با ظهر همان روز.
    /// کلیدها: F2 ثبت در سامانه و Esc بستن فرم.
    /// </summary>
    public class frmMoadianPayment : frmJaltelin
    {
        /// <summary>
        /// Both are fixed at construction; the banner, history and send all read the invoice, so
        /// row.LastSuccess must not be null.
        /// </summary>
        readonly clsMoadian.PanelRow row;
        readonly clsMoadian.SendRecord invoice;

        TextBox txtAmount, txtTerminal, txtReference;
        ObvaVo.Windows.Forms.MaskedTextBox mskDate;
        ComboBox cmbMethod;
        SettingsCard cardPay, cardIds;
        DataGridView grid;
        Label lblMessage;
        Button btnSave;

        /// <summary>
        /// placed keeps PlaceFields from running twice if OnLoad repeats; busy is true only between
        /// the start of a send and its finally block.
        /// </summary>
        bool placed, busy;

        public frmMoadianPayment(clsMoadian.PanelRow row)
        {
            this.row = row;
            invoice = row.LastSuccess;

            ModernFields = false;
            KeyPreview = true;
            Text = "ثبت پرداخت در سامانه مودیان";

            var screen = Screen.PrimaryScreen.WorkingArea;
            // Caps the client area at 980x660 but shrinks it to fit the primary screen's working
            // area, keeping 20 and 40 pixel margins.
            ClientSize = new Size(Math.Min(980, screen.Width - 20), Math.Min(660, screen.Height - 40));
            MinimumSize = new Size(820, 520);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;

            BuildLayout();
            FormStyler.StyleShell(this);
        }

        void BuildLayout()
        {
            Color accent = CheckFormKit.Teal;

            txtAmount = new TextBox { MaxLength = 18, RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center };
            clsNumericKeyShortcut.MarkNumeric(txtAmount, false);
            // The initial text is replaced with today's date in OnLoad.
            mskDate = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = ObvaVo.Windows.Forms.Mask.ShamsiDate, Text = "13" };
            cmbMethod = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            // Items follow the order of PaymentMethods, which lets Save map SelectedIndex straight
            // back into that list.
            cmbMethod.Items.AddRange(clsMoadian.PaymentMethods.Select(m => (object)clsMoadian.PaymentMethodText(m)).ToArray());
            cmbMethod.SelectedIndex = 0;

            cardPay = CheckFormKit.FieldCard("پرداخت", accent);

            txtTerminal = new TextBox { MaxLength = 40, RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center };
            txtReference = new TextBox { MaxLength = 60, RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center };
            cardIds = CheckFormKit.FieldCard("شماره پایانه و مرجع (اختیاری، برای پرداخت با پوز یا درگاه)", accent);

            Label history = new Label { Text = "پرداخت\u200Cهای ثبت\u200Cشده در سامانه برای این صورتحساب" };
            Panel cardHistory = CheckFormKit.Card("سابقه پرداخت", history, accent);
            grid = CheckFormKit.Grid();
            CheckFormKit.AddColumn(grid, "clmTime", "زمان ثبت", 130);
            CheckFormKit.AddColumn(grid, "clmPaid", "تاریخ پرداخت", 100);
            CheckFormKit.AddColumn(grid, "clmAmount", "مبلغ (ریال)", 130);
            CheckFormKit.AddColumn(grid, "clmMethod", "روش", 140);
            CheckFormKit.AddColumn(grid, "clmStatus", "وضعیت", 90).DefaultCellStyle.Font = CheckFormKit.Bold(8.25f);
            CheckFormKit.AddColumn(grid, "clmMessage", "پیام سامانه", 260).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.CardBody(cardHistory).Controls.Add(grid);

            // The two field cards get fixed row heights of 118, and the history card goes in the
            // third row.
            TableLayoutPanel page = CheckFormKit.Root(118f, 118f, 0f);
            page.Controls.Add(cardPay, 0, 0);
            page.Controls.Add(cardIds, 0, 1);
            page.Controls.Add(cardHistory, 0, 2);

            lblMessage = new Label();
            btnSave = CheckFormKit.NewButton("ثبت در سامانه" + Environment.NewLine + "(F2)", true);
            btnSave.Name = "btnSaveMoadianPayment";
            btnSave.Width = 150;
            btnSave.Click += (s, e) => Save();
            Button btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            btnClose.Name = "btnExitMoadianPayment";
            btnClose.Width = 110;
            btnClose.Click += (s, e) => Close();

            Controls.Add(page);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnSave, btnClose));
            // The subtitle shows the document number and the invoice's tax ID; its digits pass
            // through clsDigits.Convert.
            Controls.Add(CheckFormKit.Banner("ثبت پرداخت در سامانه مودیان", clsDigits.Convert("فاکتور " + row.DocumentNumber + " — شماره مالیاتی " + invoice.TaxID + "   •   F2 ثبت"), '\uE8A5'.ToString(), accent));
        }

        // چیدمان پس از نمایش (عرض واقعی کارت‌ها).
        void PlaceFields()
        {
            // Fields are laid out right to left from 16 pixels inside the card's right edge, with
            // an 8 pixel gap. For a card 900 wide, the amount goes at x=684, the date at x=546 and
            // the method at x=318.
            const AnchorStyles AR = AnchorStyles.Top | AnchorStyles.Right;
            int anchorY = 44;

            int right = cardPay.Width - 16;
            // The unit label follows RialFactor, so when the factor is 10 the amount is entered in
            // the larger unit, matching the division in LoadHistory.
            string rialWord = clsMoadian.RialFactor() == 10 ? "تومان" : "ریال";
            CheckFormKit.PlaceField(cardPay, "مبلغ پرداخت (" + rialWord + ")", txtAmount, right - 200, 200, anchorY, AR);
            right -= 200 + 8;
            CheckFormKit.PlaceField(cardPay, "تاریخ پرداخت", mskDate, right - 130, 130, anchorY, AR);
            right -= 130 + 8;
            CheckFormKit.PlaceField(cardPay, "روش پرداخت", cmbMethod, right - 220, 220, anchorY, AR);

            right = cardIds.Width - 16;
            CheckFormKit.PlaceField(cardIds, "شماره پایانه", txtTerminal, right - 220, 220, anchorY, AR);
            right -= 220 + 8;
            CheckFormKit.PlaceField(cardIds, "شماره مرجع پرداخت", txtReference, right - 260, 260, anchorY, AR);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                // Forces a layout pass first, so the card widths that PlaceFields reads are the
                // docked sizes rather than the defaults.
                PerformLayout();
                PlaceFields();
                clsDateInput.SetDate(mskDate, DateTime.Today);
                placed = true;
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // LoadHistory also overwrites txtAmount with the suggested remainder, so it must run
            // before SelectAll, which lets the user type over the suggestion.
            LoadHistory();
            txtAmount.Focus();
            txtAmount.SelectAll();
        }

        // سابقه پرداخت‌های ثبت‌شده و مجموع پرداخت‌های تأییدشده.
        void LoadHistory()
        {
            List<clsMoadian.PaymentRecord> list = clsMoadian.Payments(invoice.MoadianID);
            grid.Rows.Clear();
            // Rows are added in the reverse of the order that Payments returns.
            foreach (clsMoadian.PaymentRecord p in list.AsEnumerable().Reverse())
            {
                int idx = grid.Rows.Add(p.CreatedAt.ToString("yyyy/MM/dd HH:mm"), p.PaidAt.ToShortDateString(),
                    CheckFormKit.Money(p.Amount), clsMoadian.PaymentMethodText(p.Method),
                    clsMoadian.PaymentStatusText(p.Status), p.Errors ?? "");
                // Status 1 and status 2 each get their own color; every other status shares a
                // third.
                grid.Rows[idx].Cells["clmStatus"].Style.ForeColor = p.Status == 1 ? Color.FromArgb(0x15, 0x80, 0x3D)
                    : p.Status == 2 ? Color.FromArgb(0xB9, 0x1C, 0x1C) : Color.FromArgb(0xB4, 0x53, 0x09);
            }
            grid.ClearSelection();

            // پیشنهاد مبلغ: باقی‌ماندۀ صورتحساب (تبدیل ریال به واحد مبلغ پرداخت سامانه).
            long reported = list.Where(p => p.Status == 1).Sum(p => p.Amount);
            decimal factor = clsMoadian.RialFactor();
            // Clamped at zero so an overpaid invoice suggests 0, not a negative amount; with a
            // factor of 10 the example above gives 100,000.
            decimal remainder = Math.Max(0m, (decimal)(invoice.TotalBill - reported) / factor);
            // Math.Round on a decimal rounds halves to even, so a remainder of 1234.5 becomes
            // 1234.
            txtAmount.Text = Math.Round(remainder, 0).ToString("0");
            ShowMessage(clsDigits.Convert("مبلغ صورتحساب " + invoice.TotalBill.ToString("#,0") + " ریال   •   ثبت\u200Cشده در سامانه " + reported.ToString("#,0") + " ریال   •   مانده " + Math.Max(0L, invoice.TotalBill - reported).ToString("#,0") + " ریال"), false);
        }

        void ShowMessage(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblMessage.Text = clsDigits.Convert(text ?? "");
        }

        /// <summary>
        /// async void, so the try/catch below is the only place a send failure is handled; the
        /// checks run amount, then date, then the future-date limit.
        /// </summary>
        async void Save()
        {
            if (busy) return;
            decimal amount;
            // NumberStyles.Integer accepts only an optional sign and surrounding spaces, so
            // decimals and thousands separators fail, as do zero and negative values.
            if (!decimal.TryParse(clsSayad.Digits(txtAmount.Text).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out amount) || amount <= 0)
            {
                ShowMessage("مبلغ پرداخت را با رقم و بیشتر از صفر وارد کنید.", true);
                txtAmount.Focus();
                return;
            }
            DateTime? day = CheckReports.ParseDate(mskDate.Text);
            if (day == null)
            {
                ShowMessage("تاریخ پرداخت را کامل وارد کنید.", true);
                mskDate.Focus();
                return;
            }
            if (day.Value.Date > DateTime.Today)
            {
                ShowMessage("تاریخ پرداخت از امروز جلوتر است.", true);
                mskDate.Focus();
                return;
            }
            // پرداخت همان روز: زمان همان لحظۀ ثبت؛ وگرنه ظهر همان روز.
            DateTime paidAt = day.Value.Date == DateTime.Today ? DateTime.Now : day.Value.Date.AddHours(12);
            // Math.Max keeps an index of -1 from reaching the list.
            string method = clsMoadian.PaymentMethods[Math.Max(0, cmbMethod.SelectedIndex)];
            string terminal = txtTerminal.Text;
            string reference = txtReference.Text;

            // Set before the first await, so a second F2 press during the send returns at the busy
            // check.
            busy = true;
            btnSave.Enabled = false;
            Cursor = Cursors.AppStarting;
            ShowMessage("در حال ثبت پرداخت در سامانه...", false);
            try
            {
                bool ok = false;
                // SendPayment reports success through an out parameter, which the lambda copies
                // into ok; the await resumes on the UI thread, so the controls below can be
                // updated directly.
                string result = await Task.Run(() =>
                {
                    bool success;
                    string message = clsMoadian.SendPayment(invoice, amount, paidAt, method, terminal, reference, out success);
                    ok = success;
                    return message;
                });
                // Reloaded on both success and failure, so the grid and the suggested amount
                // reflect whatever the send recorded.
                LoadHistory();
                ShowMessage(result, !ok);
                if (!ok)
                    AppMessageBox.Show(clsDigits.Convert(result), "ثبت پرداخت در سامانه مودیان", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                // The exception is logged and shown, and the finally block still re-enables
                // saving.
                clsErrorLog.Write(ex, "سامانه مودیان: ثبت پرداخت");
                ShowMessage(ex.Message, true);
                AppMessageBox.Show(ex.Message, "ثبت پرداخت در سامانه مودیان", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                busy = false;
                btnSave.Enabled = true;
                Cursor = Cursors.Default;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Esc is consumed even while busy but only closes the form when idle; F2 relies on
            // Save's own busy check.
            if (keyData == Keys.Escape) { if (!busy) Close(); return true; }
            if (keyData == Keys.F2) { Save(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // This also cancels closing through the title-bar button while a send is running.
            if (busy) { e.Cancel = true; return; }
            base.OnFormClosing(e);
        }
    }
}
