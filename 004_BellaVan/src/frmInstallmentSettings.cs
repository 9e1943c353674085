/*
 * Edits the installment-sale settings: it loads one InstallmentSettings object, copies its values
 * into the controls, and writes them back to the same object on save. OnLoad calls Fill once.
 * SaveSettings validates the count, interval, rate and custom formula, clamps the other numbers,
 * copies every control back into `s`, and hands it to clsInstallment.SaveSettings. The five
 * message templates are edited through one text box, with an array holding the text of the
 * templates not on screen. The account pickers, the Save button and F2 all lead to shared fields
 * that SaveSettings reads.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;

// تنظیمات فروش اقساطی: پیش\u200Cفرض\u200Cهای محاسبه، جریمه تأخیر،
// حساب\u200Cهای سند و یادآوری به مشتری.
namespace BellaVan
{
    public class frmInstallmentSettings : frmJaltelin
    {
        /// <summary>
        /// Rounding steps in the same order as the cmbRound items, so combo index i stands for
        /// RoundValues[i]; the 0 entry is shown as the no-rounding item.
        /// </summary>
        private static readonly decimal[] RoundValues = { 0m, 10m, 100m, 1000m, 10000m, 100000m, 1000000m };
        /// <summary>
        /// Defines both the order of the cmbMethod items and how an index maps to a method. Fill
        /// and SaveSettings go through this array, not through the enum's numeric values, so
        /// reordering it reorders the combo without breaking stored settings.
        /// </summary>
        private static readonly InstallmentMethod[] Methods = {
            InstallmentMethod.WithRas, InstallmentMethod.WithoutRas, InstallmentMethod.Bank,
            InstallmentMethod.Formula, InstallmentMethod.NoInterest };

        /// <summary>
        /// The settings object read in OnLoad; SaveSettings overwrites its properties in place
        /// before persisting it.
        /// </summary>
        private InstallmentSettings s;
        /// <summary>
        /// Guards OnLoad so that settings are loaded and the controls filled only the first time
        /// the form loads.
        /// </summary>
        private bool placed;

        private ComboBox cmbEntryMode;
        private ComboBox cmbMethod, cmbUnit, cmbRound, cmbRemainder, cmbFormulaTarget;
        private ComboBox cmbSurplus, cmbPenalty, cmbTemplate;
        private TextBox txtRate, txtCount, txtInterval, txtPrePay, txtFormula;
        private TextBox txtPenalty, txtGrace;
        private CheckBox chkDefer, chkEnabled, chkSms, chkBale, chkTelegram, chkWhatsApp, chkAll;
        private CheckBox chkDueDay, chkOverdue, chkReceipt, chkStartup;
        private TextBox txtDaysBefore, txtEvery, txtMax, txtHour;
        private TextBox txtInterestAccount, txtDeferredAccount, txtPenaltyAccount;
        /// <summary>
        /// Account ids picked in the dialog, held here until save; zero or less means no account is
        /// chosen and AccountText shows the auto-create label.
        /// </summary>
        private long interestAccount, deferredAccount, penaltyAccount;
        private TextBox txtTemplate;
        private Label lblMessage;
        /// <summary>
        /// Which slot of `templates` is currently shown in txtTemplate (0 to 4, in cmbTemplate
        /// order).
        /// </summary>
        private int templateIndex;
        /// <summary>
        /// Working copy of the five message texts; only the one at templateIndex lives in the text
        /// box, the rest are kept here until SaveSettings copies all five into `s`.
        /// </summary>
        private readonly string[] templates = new string[5];

        public frmInstallmentSettings()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "تنظیمات فروش اقساطی";
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // Takes the smaller of the preferred size and the working area minus a margin; e.g. a
            // 1366×728 working area gives 1180×698. MinimumSize below can still hold the window at
            // 1000×700.
            ClientSize = new Size(Math.Min(1180, wa.Width - 20), Math.Min(860, wa.Height - 30));
            MinimumSize = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            MinimizeBox = false;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// Builds four field cards and one template card, stacks them in a right and a left column,
        /// and adds the footer and banner. It only creates controls; values arrive later through
        /// Fill.
        /// </summary>
        private void BuildLayout()
        {
            Color accent = InstallmentUi.Accent;

            // ستون راست: پیش\u200Cفرض\u200Cهای محاسبه
            SettingsCard calc = InstallmentUi.Card("پیش\u200Cفرض\u200Cهای تبدیل فاکتور به اقساط");
            TableLayoutPanel c = InstallmentUi.FieldGrid(calc, 6, 3);
            // Item text comes from Methods in array order, which keeps combo indices aligned with
            // the Methods array used by Fill and SaveSettings.
            cmbMethod = InstallmentUi.Combo(Methods.Select(m => InstallmentCalc.MethodName(m)).ToArray());
            txtRate = InstallmentUi.NumberBox(8);
            txtCount = InstallmentUi.NumberBox(3);
            txtInterval = InstallmentUi.NumberBox(3);
            cmbUnit = InstallmentUi.Combo(new[] { "ماه", "روز" });
            txtPrePay = InstallmentUi.NumberBox(6);
            cmbRound = InstallmentUi.Combo(RoundValues.Select(v => v == 0m ? "بدون گرد کردن" : clsInstallment.Money(v)).ToArray());
            cmbRemainder = InstallmentUi.Combo(new[] { "آخرین قسط", "اولین قسط" });
            // The formula is a Latin expression (P, N, R, operators), so this box is left-to-right
            // with a monospaced font, unlike the rest of the form.
            txtFormula = new TextBox { RightToLeft = RightToLeft.No, MaxLength = 500, Font = new Font("Consolas", 10f) };
            new ToolTip().SetToolTip(txtFormula, "متغیرها: P یا مبلغ (مبلغ قابل تقسیط)، N یا تعداد، R یا نرخ (درصد سالانه)،"
                + " r یا نرخ_ماهانه (R÷۱۲۰۰)، M یا فاصله (ماه)، D یا مهلت (ماه تا قسط اول)، T یا مدت (ماه تا آخرین قسط)، Ras یا راس.   "
                + "عملگرها: + − × ÷ ^ و پرانتز؛ تابع\u200Cها: round، floor، ceil، min، max، pow، abs، sqrt.   "
                + "نمونه سود با راس: P*R*(N+1)/2400   نمونه قسط بانکی (خروجی «مبلغ هر قسط»): P*r*(1+r)^N/((1+r)^N-1)");
            cmbFormulaTarget = InstallmentUi.Combo(new[] { "سود کل", "مبلغ هر قسط" });
            InstallmentUi.Field(c, "روش محاسبه سود", cmbMethod, 0, 0, 2);
            InstallmentUi.Field(c, "نرخ سالانه ٪", txtRate, 2, 0, 1);
            InstallmentUi.Field(c, "تعداد اقساط", txtCount, 3, 0, 1);
            InstallmentUi.Field(c, "فاصله اقساط", txtInterval, 4, 0, 1);
            InstallmentUi.Field(c, "واحد", cmbUnit, 5, 0, 1);
            InstallmentUi.Field(c, "پیش\u200Cپرداخت (٪ مانده فاکتور)", txtPrePay, 0, 1, 2);
            InstallmentUi.Field(c, "گرد کردن مبلغ قسط", cmbRound, 2, 1, 2);
            InstallmentUi.Field(c, "اختلاف گرد کردن در", cmbRemainder, 4, 1, 2);
            InstallmentUi.Field(c, "فرمول دلخواه پیش\u200Cفرض", txtFormula, 0, 2, 4);
            InstallmentUi.Field(c, "خروجی فرمول", cmbFormulaTarget, 4, 2, 2);

            // ستون راست: دریافت قسط و جریمه تأخیر
            SettingsCard recv = InstallmentUi.Card("دریافت قسط و جریمه تأخیر");
            TableLayoutPanel f = InstallmentUi.FieldGrid(recv, 6, 2);
            // The item order must match the InstallmentSurplus numbering, because Fill casts the
            // enum to an index and SaveSettings casts the index back to the enum.
            cmbSurplus = InstallmentUi.Combo(new[] {
                InstallmentCalc.SurplusName(InstallmentSurplus.Ask),
                InstallmentCalc.SurplusName(InstallmentSurplus.NextInOrder),
                InstallmentCalc.SurplusName(InstallmentSurplus.LastBackward),
                InstallmentCalc.SurplusName(InstallmentSurplus.Spread) });
            // Same rule as cmbSurplus: the list position is cast directly to and from
            // InstallmentPenalty.
            cmbPenalty = InstallmentUi.Combo(new[] {
                InstallmentCalc.PenaltyName(InstallmentPenalty.None),
                InstallmentCalc.PenaltyName(InstallmentPenalty.MonthlyPercent),
                InstallmentCalc.PenaltyName(InstallmentPenalty.DailyAmount),
                InstallmentCalc.PenaltyName(InstallmentPenalty.OncePercent) });
            txtPenalty = InstallmentUi.NumberBox(14);
            txtGrace = InstallmentUi.NumberBox(3);
            // Position 0..2 is cast to and from InstallmentEntryMode, so the stored mode must fall
            // in that range.
            cmbEntryMode = InstallmentUi.Combo(new[] { "هر بار بپرس", "فرم کامل (همه در یک صفحه)", "ویزارد (مرحله\u200Cبه\u200Cمرحله)" });
            InstallmentUi.Field(f, "اگر مبلغ دریافتی از قسط بیشتر بود، مازاد", cmbSurplus, 0, 0, 4);
            InstallmentUi.Field(f, "روش تبدیل فاکتور به اقساط", cmbEntryMode, 4, 0, 2);
            InstallmentUi.Field(f, "جریمه تأخیر پیش\u200Cفرض", cmbPenalty, 0, 1, 2);
            InstallmentUi.Field(f, "مقدار (درصد یا مبلغ)", txtPenalty, 2, 1, 2);
            InstallmentUi.Field(f, "مهلت بدون جریمه (روز)", txtGrace, 4, 1, 2);

            // ستون راست ردیف سوم: حساب\u200Cهای سند
            SettingsCard accounts = InstallmentUi.Card("حساب\u200Cهای سند");
            TableLayoutPanel h = InstallmentUi.FieldGrid(accounts, 6, 3);
            // The lambda reads the txtInterestAccount field when it runs, on click, not when it is
            // created; by then the field holds the box, so the picker can write the chosen name
            // back into it.
            txtInterestAccount = AccountBox(() => PickAccount("حساب درآمد سود فروش اقساطی", v => interestAccount = v, txtInterestAccount));
            txtDeferredAccount = AccountBox(() => PickAccount("حساب سود تحقق\u200Cنیافته", v => deferredAccount = v, txtDeferredAccount));
            txtPenaltyAccount = AccountBox(() => PickAccount("حساب درآمد جریمه تأخیر", v => penaltyAccount = v, txtPenaltyAccount));
            chkDefer = InstallmentUi.Check("سود تدریجی (با دریافت قسط)", false);
            InstallmentUi.Field(h, "درآمد سود فروش اقساطی (کلیک برای انتخاب)", txtInterestAccount, 0, 0, 3);
            InstallmentUi.Field(h, "درآمد جریمه تأخیر (کلیک برای انتخاب)", txtPenaltyAccount, 3, 0, 3);
            InstallmentUi.Field(h, "سود تحقق\u200Cنیافته (کلیک برای انتخاب)", txtDeferredAccount, 0, 1, 3);
            InstallmentUi.CheckCell(h, 3, 1, 3, chkDefer);
            Label note = InstallmentUi.Info(8.25f);
            note.Dock = DockStyle.Fill;
            note.Text = "اگر حسابی انتخاب نشود، اولین بار زیر «سایر درآمدهای عملیاتی» (سود تحقق\u200Cنیافته زیر «درآمدهای انتقالی») ساخته می\u200Cشود. "
                      + "سند سود: شخص بدهکار، حساب سود بستانکار؛ سند جریمه: شخص بدهکار، درآمد جریمه بستانکار.";
            h.Controls.Add(note, 0, 2);
            h.SetColumnSpan(note, 6);

            // ستون چپ ردیف اول: یادآوری و اطلاع\u200Cرسانی
            SettingsCard notify = InstallmentUi.Card("یادآوری و اطلاع\u200Cرسانی");
            TableLayoutPanel k = InstallmentUi.FieldGrid(notify, 6, 4);
            chkEnabled = InstallmentUi.Check("یادآوری خودکار روزانه روشن باشد", true);
            chkStartup = InstallmentUi.Check("اقساط سررسید و معوق هنگام ورود نمایش داده شود", true);
            InstallmentUi.CheckCell(k, 0, 0, 6, chkEnabled, chkStartup);
            chkSms = InstallmentUi.Check("پیامک", true);
            chkBale = InstallmentUi.Check("بله", true);
            chkTelegram = InstallmentUi.Check("تلگرام", true);
            chkWhatsApp = InstallmentUi.Check("واتس\u200Cاپ", true);
            chkAll = InstallmentUi.Check("ارسال در همه کانال\u200Cها (وگرنه فقط اولین کانال آماده)", false);
            FlowLayoutPanel chanRow = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes,
                BackColor = Color.White, Padding = new Padding(0, 10, 4, 0), Margin = new Padding(4, 2, 4, 2),
            };
            // Each channel check box gets the same right margin, so the flow panel spaces them
            // evenly.
            foreach (CheckBox ch in new[] { chkBale, chkTelegram, chkWhatsApp, chkSms, chkAll })
            {
                ch.Margin = new Padding(0, 0, 18, 0);
                chanRow.Controls.Add(ch);
            }
            k.Controls.Add(chanRow, 0, 1);
            k.SetColumnSpan(chanRow, 6);
            txtDaysBefore = InstallmentUi.NumberBox(2);
            txtEvery = InstallmentUi.NumberBox(3);
            txtMax = InstallmentUi.NumberBox(3);
            txtHour = InstallmentUi.NumberBox(2);
            chkDueDay = InstallmentUi.Check("پیام روز سررسید", true);
            chkOverdue = InstallmentUi.Check("پیام اقساط معوق", true);
            chkReceipt = InstallmentUi.Check("رسید دریافت قسط", true);
            InstallmentUi.Field(k, "چند روز قبل از سررسید", txtDaysBefore, 0, 2, 2);
            InstallmentUi.Field(k, "معوق: هر چند روز یک بار", txtEvery, 2, 2, 2);
            InstallmentUi.Field(k, "معوق: حداکثر چند بار", txtMax, 4, 2, 2);
            InstallmentUi.Field(k, "ساعت ارسال (از)", txtHour, 0, 3, 2);
            InstallmentUi.CheckCell(k, 2, 3, 2, chkDueDay, chkOverdue);
            InstallmentUi.CheckCell(k, 4, 3, 2, chkReceipt);

            // ستون چپ ردیف دوم: متن پیام\u200Cها
            SettingsCard texts = InstallmentUi.Card("متن پیام\u200Cها");
            texts.Padding = new Padding(12, 40, 12, 8);
            // The five items line up with the `templates` slots and with the case numbers in
            // DefaultTemplate.
            cmbTemplate = InstallmentUi.Combo(new[] { "یادآوری قبل از سررسید", "روز سررسید", "قسط معوق", "رسید دریافت قسط", "خلاصه پرونده (بعد از تبدیل)" });
            // The order matters: the text on screen is first stored into the old slot, then the
            // index moves, then the new slot is shown. Updating templateIndex first would save the
            // edited text into the wrong template.
            cmbTemplate.SelectedIndexChanged += (o, e) => { templates[templateIndex] = txtTemplate.Text; templateIndex = cmbTemplate.SelectedIndex; txtTemplate.Text = templates[templateIndex]; };
            Panel tplBar = new Panel { Dock = DockStyle.Top, Height = 46, BackColor = Color.White };
            tplBar.Controls.Add(cmbTemplate);
            FieldStyler.DecorateFramed(cmbTemplate, new Rectangle(0, 2, 300, 38), 38);
            Button btnDefault = CheckFormKit.NewButton("متن پیش\u200Cفرض", false);
            btnDefault.SetBounds(310, 2, 130, 38);
            // Replaces only the text in the box for the selected template; it reaches `templates`
            // on the next combo switch or on save.
            btnDefault.Click += (o, e) => txtTemplate.Text = DefaultTemplate(cmbTemplate.SelectedIndex);
            tplBar.Controls.Add(btnDefault);
            txtTemplate = new TextBox
            {
                Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(10f), AcceptsReturn = true,
            };
            Label keys = InstallmentUi.Info(8.25f);
            keys.Dock = DockStyle.Bottom;
            keys.Height = 54;
            // These keys must match the braces used in DefaultTemplate.
            keys.Text = "کلیدها: {نام}  {شماره_قسط}  {تعداد_اقساط}  {مبلغ}  {سررسید}  {روز}  {روز_تاخیر}  {جریمه}  {مانده_کل}  {فاکتور}  {مبلغ_دریافتی}  {تاریخ}  {قسط_بعدی}  {مبلغ_قسط}  {سررسید_اول}  {جمع_اقساط}  {فروشگاه}  {تلفن}  {واحد}";
            Panel tplHost = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Padding = new Padding(0, 4, 0, 4) };
            // Docking is applied in reverse add order, so the Fill host is added first and laid
            // out last, in the space the bottom key label and the top bar leave free.
            tplHost.Controls.Add(txtTemplate);
            texts.Controls.Add(tplHost);
            texts.Controls.Add(keys);
            texts.Controls.Add(tplBar);

            // چیدمان خارجی: ستون راست = پیش\u200Cفرض + جریمه/دریافت + حساب\u200Cها ؛ ستون چپ = یادآوری + متن پیام
            TableLayoutPanel right = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, ColumnCount = 1, RowCount = 3, Margin = new Padding(0),
            };
            right.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            right.RowStyles.Add(new RowStyle(SizeType.Absolute, 256f));
            right.RowStyles.Add(new RowStyle(SizeType.Absolute, 190f));
            right.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            right.Controls.Add(calc, 0, 0);
            right.Controls.Add(recv, 0, 1);
            right.Controls.Add(accounts, 0, 2);

            TableLayoutPanel left = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, ColumnCount = 1, RowCount = 2, Margin = new Padding(0),
            };
            left.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            left.RowStyles.Add(new RowStyle(SizeType.Absolute, 322f));
            left.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            left.Controls.Add(notify, 0, 0);
            left.Controls.Add(texts, 0, 1);

            // RightToLeft on this table mirrors its columns, so column 0 (the calculation, payment
            // and account cards) appears on the right.
            TableLayoutPanel body = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes,
                ColumnCount = 2, RowCount = 1, Padding = new Padding(10, 4, 10, 0),
            };
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 54f));
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 46f));
            body.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            body.Controls.Add(right, 0, 0);
            body.Controls.Add(left, 1, 0);

            lblMessage = new Label();
            Button btnOk = CheckFormKit.NewButton("ذخیره" + Environment.NewLine + "(F2)", true);
            btnOk.Width = 130;
            btnOk.Click += (o, e) => SaveSettings();
            Button btnCancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            btnCancel.Width = 130;
            btnCancel.Click += (o, e) => Close();

            // As with the template card, the Fill body goes in first so the footer and banner
            // claim their docked edges before it.
            Controls.Add(body);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnOk, btnCancel));
            Controls.Add(CheckFormKit.Banner(Text, "پیش\u200Cفرض\u200Cهای اقساط، جریمه، حساب\u200Cها و یادآوری به مشتری با پیامک، بله، تلگرام و واتس\u200Cاپ"
                + "   •   F2 ذخیره", "\uE713", accent));
        }

        /// <summary>
        /// Builds a read-only box that acts as a button: a click, Enter or F3 runs `pick`.
        /// SuppressKeyPress stops the key from reaching the box after the picker has handled it.
        /// </summary>
        private TextBox AccountBox(Action pick)
        {
            TextBox box = new TextBox
            {
                ReadOnly = true, RightToLeft = RightToLeft.Yes,
                Cursor = Cursors.Hand, BackColor = Color.White,
            };
            box.Click += (o, e) => pick();
            box.KeyDown += (o, e) =>
            {
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.F3)
                {
                    e.SuppressKeyPress = true;
                    pick();
                }
            };
            return box;
        }

        /// <summary>
        /// Opens the customer search in its account mode and stores a result only when the dialog
        /// returns OK with a positive CustomerID. Cancelling or an empty choice leaves both the
        /// stored id and the box text as they were. `set` writes to one of the three account
        /// fields, which SaveSettings copies into the settings object.
        /// </summary>
        private void PickAccount(string title, Action<long> set, TextBox box)
        {
            using (frmSearchCustomer frm = new frmSearchCustomer(true))
            {
                frm.lblTitr.Text = title + " را انتخاب کنید";
                if (frm.ShowDialog(this) == DialogResult.OK && frm.TblCustomerInstance != null && frm.TblCustomerInstance.CustomerID > 0)
                {
                    set(frm.TblCustomerInstance.CustomerID);
                    box.Text = frm.TblCustomerInstance.CustomerName;
                }
            }
        }

        /// <summary>
        /// Gives the default text for a cmbTemplate index: 1 due day, 2 overdue, 3 receipt, 4
        /// conversion summary; 0 and any other value fall to the pre-due reminder. Lines are joined
        /// with "\n", and the braced keys are left for the sending code to fill in.
        /// </summary>
        private static string DefaultTemplate(int index)
        {
            switch (index)
            {
                case 1:
                    return "{نام} عزیز، سلام" + "\n"
                         + "امروز {سررسید} سررسید قسط {شماره_قسط} شما به مبلغ {مبلغ} {واحد} است. لطفاً نسبت به پرداخت اقدام فرمایید." + "\n"
                         + "{فروشگاه} {تلفن}";
                case 2:
                    return "{نام} عزیز، سلام" + "\n"
                         + "قسط {شماره_قسط} شما به مبلغ {مبلغ} {واحد} با سررسید {سررسید}، {روز_تاخیر} روز معوق است.{جریمه}" + "\n"
                         + "لطفاً هرچه زودتر پرداخت فرمایید." + "\n"
                         + "{فروشگاه} {تلفن}";
                case 3:
                    return "{نام} عزیز، سلام" + "\n"
                         + "مبلغ {مبلغ_دریافتی} {واحد} بابت اقساط فاکتور {فاکتور} در تاریخ {تاریخ} دریافت شد. سپاسگزاریم." + "\n"
                         + "مانده اقساط: {مانده_کل} {واحد}{قسط_بعدی}" + "\n"
                         + "{فروشگاه}";
                case 4:
                    return "{نام} عزیز، سلام" + "\n"
                         + "فاکتور {فاکتور} به {تعداد_اقساط} قسط تبدیل شد؛ مبلغ هر قسط {مبلغ_قسط} {واحد} و سررسید قسط اول {سررسید_اول}." + "\n"
                         + "جمع اقساط: {جمع_اقساط} {واحد}" + "\n"
                         + "{فروشگاه} {تلفن}";
                default:
                    return "{نام} عزیز، سلام" + "\n"
                         + "قسط {شماره_قسط} از {تعداد_اقساط} شما به مبلغ {مبلغ} {واحد} در تاریخ {سررسید} ({روز}) سررسید می\u200Cشود." + "\n"
                         + "مانده اقساط: {مانده_کل} {واحد}" + "\n"
                         + "{فروشگاه} {تلفن}";
            }
        }

        /// <summary>
        /// Loads the stored settings once per form. If loading throws, the error is logged and a
        /// default InstallmentSettings is used so the form still opens. Users who cannot edit still
        /// see the values, with the warning text placed in lblMessage.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                try
                {
                    s = clsInstallment.LoadSettings();
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "تنظیمات فروش اقساطی");
                    s = new InstallmentSettings();
                }
                Fill();
                // The warning set here is also the message SaveSettings shows when it refuses to
                // save, so it has to be set before any save attempt.
                if (!CanEdit)
                {
                    lblMessage.ForeColor = CheckFormKit.Danger;
                    lblMessage.Text = "تنظیمات فروش اقساطی را فقط کاربر اصلی یا کاربری که به «تنظیمات نرم\u200Cافزار» دسترسی دارد ثبت می\u200Cکند.";
                }
            }
            base.OnLoad(e);
        }

        private static bool CanEdit
        {
            // Editing is allowed for the main user or for anyone holding the "tools.settings.open"
            // permission.
            get { return clsAccess.IsMain || clsAccess.Can("tools.settings.open"); }
        }

        private static string Num(decimal v)
        {
            return InstallmentUi.NumberText(v);
        }

        private void Fill()
        {
            // Each value is shown in the form's own encoding: entry mode, surplus and penalty by
            // direct cast, method and rounding by array lookup, and the flags as index 0 or 1.
            cmbEntryMode.SelectedIndex = (int)s.EntryMode;
            cmbMethod.SelectedIndex = Math.Max(0, Array.IndexOf(Methods, s.Method));
            txtRate.Text = Num(s.AnnualRate);
            txtCount.Text = Num(s.Count);
            txtInterval.Text = Num(s.Interval);
            cmbUnit.SelectedIndex = s.Unit == InstallmentUnit.Day ? 1 : 0;
            // A zero pre-payment or penalty value is shown as an empty box rather than "0"; on
            // save, an empty box is parsed back.
            txtPrePay.Text = s.PrePayPercent == 0m ? "" : Num(s.PrePayPercent);
            cmbRound.SelectedIndex = Math.Max(0, Array.IndexOf(RoundValues, s.RoundTo));
            cmbRemainder.SelectedIndex = s.RemainderOnFirst ? 1 : 0;
            txtFormula.Text = s.Formula;
            cmbFormulaTarget.SelectedIndex = s.FormulaTarget == InstallmentFormulaTarget.Installment ? 1 : 0;
            cmbSurplus.SelectedIndex = (byte)s.Surplus;
            cmbPenalty.SelectedIndex = (byte)s.PenaltyMode;
            txtPenalty.Text = s.PenaltyValue == 0m ? "" : Num(s.PenaltyValue);
            txtGrace.Text = Num(s.GraceDays);
            chkDefer.Checked = s.DeferInterest;
            // The ids are copied into the fields so a cancelled picker keeps the loaded value, and
            // SaveSettings writes these fields back whether or not they were changed.
            interestAccount = s.InterestAccount;
            deferredAccount = s.DeferredAccount;
            penaltyAccount = s.PenaltyAccount;
            txtInterestAccount.Text = AccountText(interestAccount);
            txtDeferredAccount.Text = AccountText(deferredAccount);
            txtPenaltyAccount.Text = AccountText(penaltyAccount);
            chkEnabled.Checked = s.NotifyEnabled;
            chkStartup.Checked = s.ShowAtStartup;
            chkSms.Checked = s.NotifySms;
            chkBale.Checked = s.NotifyBale;
            chkTelegram.Checked = s.NotifyTelegram;
            chkWhatsApp.Checked = s.NotifyWhatsApp;
            chkAll.Checked = s.NotifyAllChannels;
            txtDaysBefore.Text = Num(s.DaysBefore);
            chkDueDay.Checked = s.OnDueDay;
            chkOverdue.Checked = s.NotifyOverdue;
            txtEvery.Text = Num(s.OverdueEvery);
            txtMax.Text = Num(s.OverdueMax);
            chkReceipt.Checked = s.ReceiptThanks;
            txtHour.Text = Num(s.SendHour);
            templates[0] = s.TextBefore;
            templates[1] = s.TextDue;
            templates[2] = s.TextOverdue;
            templates[3] = s.TextReceipt;
            templates[4] = s.TextPlan;
            // Loads the five stored texts into the working array; from here on edits go to the
            // array and reach `s` only when SaveSettings runs.
            templateIndex = 0;
            cmbTemplate.SelectedIndex = 0;
            txtTemplate.Text = templates[0];
        }

        /// <summary>
        /// A non-positive id shows the auto-create label. A positive id whose name lookup comes
        /// back null or empty shows the not-found label, but the id itself stays in the field and
        /// is saved as it is.
        /// </summary>
        private static string AccountText(long id)
        {
            if (id <= 0) return "(خودکار ساخته می\u200Cشود)";
            string n = clsInstallment.AccountName(id);
            return string.IsNullOrEmpty(n) ? "(حساب پیدا نشد؛ خودکار ساخته می\u200Cشود)" : n;
        }

        /// <summary>
        /// Refuses to save without edit rights. It then validates before changing `s`, so an
        /// invalid entry leaves `s` untouched. Next it copies every control into `s` with clamping
        /// and persists it, closing with DialogResult.OK only when the save succeeds.
        /// </summary>
        private void SaveSettings()
        {
            if (!CanEdit)
            {
                AppMessageBox.Show(this, lblMessage.Text, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // txtTemplate is written into its slot only on a combo switch, so the current text has
            // to be flushed here or the last edit would be lost.
            templates[templateIndex] = txtTemplate.Text;
            decimal rate = InstallmentUi.ParseNumber(txtRate);
            // The cast truncates toward zero: "12.7" becomes 12 and "0.5" becomes 0, which the
            // range check then rejects.
            int count = (int)InstallmentUi.ParseNumber(txtCount);
            int interval = (int)InstallmentUi.ParseNumber(txtInterval);
            if (count < 1 || count > 600 || interval < 1 || rate < 0m || rate > 1000m)
            {
                AppMessageBox.Show(this, "تعداد اقساط (۱ تا ۶۰۰)، فاصله (دست\u200Cکم ۱) و نرخ سود (۰ تا ۱۰۰۰٪) را درست وارد کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // بررسی فرمول با یک نمونه (P=1,000,000 و قسط میانی)
            if (Methods[cmbMethod.SelectedIndex] == InstallmentMethod.Formula || !string.IsNullOrWhiteSpace(txtFormula.Text))
            {
                InstallmentTerms probe = new InstallmentTerms { Principal = 1000000m, Count = count, AnnualRate = rate, Interval = interval };
                string evalError;
                // The computed value is ignored; only evalError matters, and any non-null error
                // stops the save.
                InstallmentCalc.Evaluate(txtFormula.Text,
                    InstallmentCalc.FormulaVariables(probe, (count + 1) / 2.0, count, 1), out evalError);
                if (evalError != null)
                {
                    AppMessageBox.Show(this, clsDigits.Convert(evalError), "فرمول دلخواه", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtFormula.Focus();
                    return;
                }
            }
            // Past validation, every control is written into `s`; the values below are clamped
            // rather than rejected.
            s.EntryMode = (InstallmentEntryMode)Math.Max(0, cmbEntryMode.SelectedIndex);
            s.Method = Methods[cmbMethod.SelectedIndex];
            s.AnnualRate = rate;
            s.Count = count;
            s.Interval = interval;
            s.Unit = cmbUnit.SelectedIndex == 1 ? InstallmentUnit.Day : InstallmentUnit.Month;
            // The percentage is clamped to 0..100, so 150 is saved as 100 and -5 as 0.
            s.PrePayPercent = Math.Max(0m, Math.Min(100m, InstallmentUi.ParseNumber(txtPrePay)));
            s.RoundTo = RoundValues[Math.Max(0, cmbRound.SelectedIndex)];
            s.RemainderOnFirst = cmbRemainder.SelectedIndex == 1;
            s.Formula = txtFormula.Text.Trim();
            s.FormulaTarget = cmbFormulaTarget.SelectedIndex == 1
                ? InstallmentFormulaTarget.Installment : InstallmentFormulaTarget.TotalInterest;
            s.Surplus = (InstallmentSurplus)cmbSurplus.SelectedIndex;
            s.PenaltyMode = (InstallmentPenalty)cmbPenalty.SelectedIndex;
            s.PenaltyValue = Math.Max(0m, InstallmentUi.ParseNumber(txtPenalty));
            s.GraceDays = Math.Max(0, (int)InstallmentUi.ParseNumber(txtGrace));
            s.DeferInterest = chkDefer.Checked;
            s.InterestAccount = interestAccount;
            s.DeferredAccount = deferredAccount;
            s.PenaltyAccount = penaltyAccount;
            s.NotifyEnabled = chkEnabled.Checked;
            s.ShowAtStartup = chkStartup.Checked;
            s.NotifySms = chkSms.Checked;
            s.NotifyBale = chkBale.Checked;
            s.NotifyTelegram = chkTelegram.Checked;
            s.NotifyWhatsApp = chkWhatsApp.Checked;
            s.NotifyAllChannels = chkAll.Checked;
            s.DaysBefore = Math.Max(0, (int)InstallmentUi.ParseNumber(txtDaysBefore));
            s.OnDueDay = chkDueDay.Checked;
            s.NotifyOverdue = chkOverdue.Checked;
            // At least 1 day between overdue reminders, so 0 or a negative entry becomes 1; the
            // maximum count may be 0.
            s.OverdueEvery = Math.Max(1, (int)InstallmentUi.ParseNumber(txtEvery));
            s.OverdueMax = Math.Max(0, (int)InstallmentUi.ParseNumber(txtMax));
            s.ReceiptThanks = chkReceipt.Checked;
            // Clamped to 0..23, a valid hour of the day; 30 becomes 23.
            s.SendHour = Math.Max(0, Math.Min(23, (int)InstallmentUi.ParseNumber(txtHour)));
            s.TextBefore = templates[0];
            s.TextDue = templates[1];
            s.TextOverdue = templates[2];
            s.TextReceipt = templates[3];
            s.TextPlan = templates[4];
            // If persisting fails, the error is logged and shown and the form stays open. `s`
            // already holds the new values, so another F2 tries again with them.
            try
            {
                clsInstallment.SaveSettings(s);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره تنظیمات فروش اقساطی");
                AppMessageBox.Show(this, "تنظیمات ذخیره نشد: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Works at form level before the focused control sees the key, so F2 saves and Esc closes
        /// even from the multiline template box. Returning true marks the key as handled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F2)
            {
                SaveSettings();
                return true;
            }
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
