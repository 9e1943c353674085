/*
 * Runs a five-step Windows Forms wizard that turns one sales invoice into an installment plan. The
 * constructor builds five hidden page panels, a step bar, a live summary strip and a footer of
 * buttons. GoStep shows one page at a time. Next checks everything up to the current step, then
 * either moves on or, on the last page, passes the collected values to InstallmentSaveFlow.Run.
 * Most field changes lead to Recalculate, which rebuilds InstallmentTerms from the controls, asks
 * InstallmentCalc.Build for a schedule, and refreshes the live strip and, on the review page, the
 * tiles and grid. The filling and syncing flags mute that chain while code writes fields itself.
 * Draft recovery keeps only the step index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>
    /// ویزارد تبدیل فاکتور فروش به اقساط: پنج مرحله ساده به جای یک فرم شلوغ.
    /// محاسبه با InstallmentCalc و ذخیره با InstallmentSaveFlow انجام می‌شود؛
    /// فرم کامل از دکمه «فرم کامل» در دسترس می ماند.
    /// </summary>
    public class frmInstallmentWizard : frmJaltelin, IDraftForm
    {
        /// <summary>
        /// Starts as the constructor argument, where zero means the user picks the invoice.
        /// LoadInvoice replaces it with each accepted invoice's id, and AfterDraftRestore reads it
        /// to reload the invoice.
        /// </summary>
        private long invoiceId;
        /// <summary>
        /// Read once in OnLoad. It supplies the field defaults, the default prepayment percent and
        /// the RoundTo step used to floor prepayment amounts.
        /// </summary>
        private InstallmentSettings settings;
        /// <summary>
        /// Stays null until an invoice passes LoadInvoice's checks (found, not yet converted,
        /// account accessible). Validate rejects every step while it is null.
        /// </summary>
        private clsInstallment.InvoiceCandidate invoice;
        /// <summary>
        /// Result of the most recent Recalculate. It is null while no invoice is loaded, and
        /// Validate and SavePlan use it as it stands.
        /// </summary>
        private InstallmentSchedule schedule;
        /// <summary>
        /// Set by the first OnLoad so initialization runs once. Recalculate does nothing before it
        /// is set, so change events fired while the constructor builds the controls are ignored.
        /// </summary>
        private bool placed;
        /// <summary>
        /// Set only after InstallmentSaveFlow reports success. It stops a second save and skips the
        /// unsaved-exit question in OnFormClosing.
        /// </summary>
        private bool saved;
        /// <summary>
        /// True while code fills fields itself (OnLoad, LoadInvoice, AfterDraftRestore), so the
        /// TextChanged and SelectedIndexChanged handlers skip Recalculate and the prepayment sync.
        /// </summary>
        private bool filling;
        /// <summary>
        /// True while the prepayment amount and percent boxes write to each other, so one write
        /// does not bounce back and overwrite what the user typed.
        /// </summary>
        private bool syncing;
        /// <summary>
        /// Set by GoFull just before Close, so OnFormClosing does not ask the unsaved-exit question
        /// a second time.
        /// </summary>
        private bool switching;
        /// <summary>
        /// Zero-based index into pages and StepNames: 0 is the invoice page and 4 is the review
        /// page.
        /// </summary>
        private int step;
        /// <summary>
        /// Step read from a recovered draft. The value -1 means there is none, and then
        /// AfterDraftRestore does not navigate.
        /// </summary>
        private int restoredStep = -1;

        private WizardStepBar stepBar;
        private Label lblLive;
        private Label lblMessage;
        private Button btnNext;
        private Button btnBack;
        private Button btnFull;
        private Button btnCancel;
        private TextBox txtInvoice;
        private TextBox txtCustomer;
        private TextBox txtInvoiceAmount;
        private TextBox txtPrior;
        private TextBox txtRemaining;
        private TextBox txtPrePay;
        private TextBox txtPrePayPercent;
        private TextBox txtPrincipal;
        private TextBox txtCount;
        private TextBox txtInterval;
        private TextBox txtRate;
        private TextBox txtMonthlyRate;
        private TextBox txtFormula;
        private TextBox txtPenalty;
        private TextBox txtGrace;
        private TextBox txtNote;
        private ComboBox cmbUnit;
        private ComboBox cmbRound;
        private ComboBox cmbRemainder;
        private ComboBox cmbMethod;
        private ComboBox cmbFormulaTarget;
        private ComboBox cmbPenalty;
        private ObvaVo.Windows.Forms.MaskedTextBox mskFirstDue;
        private CheckBox chkNotify;
        private CheckBox chkSendPlan;
        private CheckBox chkDefer;
        private Label lblMethodHint;
        private Label lblInvoiceNote;
        private Label lblPrePayNote;
        private TableLayoutPanel formulaPanel;
        private DataGridView grdSchedule;
        private Label lblReview;
        /// <summary>
        /// Four review tiles in caption order: amount per installment, total interest, installment
        /// total and effective annual rate. FillReview fills them by index.
        /// </summary>
        private Label[] tileValue = new Label[4];
        private Label[] tileNote = new Label[4];

        /// <summary>
        /// Index i here matches item i of cmbRound. Terms reads
        /// RoundValues[cmbRound.SelectedIndex], so both lists must keep the same order, with 0
        /// meaning no rounding.
        /// </summary>
        private static readonly decimal[] RoundValues = new decimal[] { 0, 10, 100, 1000, 10000, 100000, 1000000 };
        /// <summary>
        /// The order matches the items of cmbMethod. CurrentMethod maps the selected index back
        /// through this array, and ApplyDefaults maps a setting to an index with Array.IndexOf.
        /// </summary>
        private static readonly InstallmentMethod[] Methods = new InstallmentMethod[]
        {
            InstallmentMethod.WithRas, InstallmentMethod.WithoutRas, InstallmentMethod.Bank,
            InstallmentMethod.Formula, InstallmentMethod.NoInterest
        };
        /// <summary>
        /// One name per page, in the same order as pages. The step bar shows them and highlights
        /// entry `step`.
        /// </summary>
        private static readonly string[] StepNames = new string[] { "فاکتور", "پیش‌پرداخت", "تعداد و سررسید", "سود و جریمه", "بازبینی و ثبت" };

        /// <summary>
        /// Filled in BuildLayout in step order, so pages[step] is the visible page.
        /// </summary>
        private readonly List<Panel> pages = new List<Panel>();

        /// <summary>
        /// Opens with invoiceId zero, so the wizard starts on the invoice page and the user types
        /// or picks an invoice.
        /// </summary>
        public frmInstallmentWizard() : this(0)
        {
        }

        /// <param name="invoiceId">فاکتور فروشی که تبدیل می‌شود؛ صفر یعنی کاربر انتخاب کند.</param>
        public frmInstallmentWizard(long invoiceId)
        {
            this.invoiceId = invoiceId;
            ModernFields = false;
            KeyPreview = true;
            Text = "تبدیل فاکتور به اقساط (ویزارد)";
            // Fits the window to the primary screen's working area. For example, a 1366×728 area
            // gives a client size of min(1120, 1346) × min(800, 698) = 1120×698. MinimumSize below
            // can still force a height of 640.
            Rectangle work = Screen.PrimaryScreen.WorkingArea;
            ClientSize = new Size(Math.Min(1120, work.Width - 20), Math.Min(800, work.Height - 30));
            MinimumSize = new Size(900, 640);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            RightToLeft = RightToLeft.Yes;
            // BuildLayout also attaches the change handlers. Those handlers exist before OnLoad
            // writes the defaults, which is why OnLoad raises filling first.
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>شماره بند ثبت‌شده پس از موفقیت.</summary>
        public long SavedPlanId { get; private set; }

        /// <summary>کاربر گفت فرم کامل باز شود (همین فاکتور ادامه پیدا می‌کند).</summary>
        public bool SwitchToFull { get; private set; }

        /// <summary>شماره فاکتوری که اکنون روی ویزارد است.</summary>
        public long CurrentInvoiceId
        {
            // Returns the constructor or draft id before an invoice has loaded. The caller can use
            // it to carry the same invoice into the full form after SwitchToFull.
            get { return invoice == null ? invoiceId : invoice.InvoiceID; }
        }

        /// <summary>
        /// Creates every control, groups them into five page panels, and docks the pages inside one
        /// stage panel with the strips and footer around it. Controls are added in a set order
        /// because WinForms docks the last-added control first.
        /// </summary>
        private void BuildLayout()
        {
            Color accent = InstallmentUi.Accent;
            stepBar = new WizardStepBar { Dock = DockStyle.Top, Height = 74, Steps = StepNames, Accent = accent };

            // مرحله فاکتور: شماره فاکتور فروش تنها فیلدی است که باید تایپ شود.
            txtInvoice = InstallmentUi.NumberBox(18);
            txtCustomer = InstallmentUi.ReadOnlyBox(false);
            txtCustomer.RightToLeft = RightToLeft.Yes;
            txtInvoiceAmount = InstallmentUi.ReadOnlyBox(false);
            txtPrior = InstallmentUi.ReadOnlyBox(false);
            txtRemaining = InstallmentUi.ReadOnlyBox(true);
            txtRemaining.ForeColor = accent;

            TableLayoutPanel invGrid;
            // Six columns by two rows. The help sentence is kept in the page's Tag, and AddBelow
            // moves it into lblInvoiceNote because that label is still empty. LoadInvoice later
            // replaces it with a one-line invoice summary.
            Panel page1 = NewPage("فاکتور فروش", "شماره فاکتور فروش را وارد کنید و Enter بزنید، یا از فهرست انتخاب کنید. فقط فاکتوری که هنوز اقساطی نشده است پذیرفته می‌شود.", 6, 2, out invGrid);
            InstallmentUi.Field(invGrid, "شماره فاکتور فروش", txtInvoice, 0, 0, 2);
            InstallmentUi.Field(invGrid, "طرف حساب", txtCustomer, 2, 0, 4);
            InstallmentUi.Field(invGrid, "مبلغ فاکتور", txtInvoiceAmount, 0, 1, 2);
            InstallmentUi.Field(invGrid, "دریافت‌شده قبلی", txtPrior, 2, 1, 2);
            InstallmentUi.Field(invGrid, "مانده قابل تقسیط", txtRemaining, 4, 1, 2);
            // The same action is bound to F3 in ProcessCmdKey, but only on step 0. PickInvoice
            // refuses when the invoice box is read-only.
            KitButton pick = new KitButton("انتخاب از فهرست فاکتورها", "F3", "", false, accent) { Width = 230 };
            pick.Click += delegate { PickInvoice(); };
            lblInvoiceNote = InstallmentUi.Info(9f);
            AddBelow(page1, new Control[] { pick }, lblInvoiceNote);

            // مرحله پیش‌پرداخت.
            txtPrePay = InstallmentUi.MoneyBox();
            txtPrePayPercent = InstallmentUi.NumberBox(6);
            txtPrincipal = InstallmentUi.ReadOnlyBox(true);
            txtPrincipal.ForeColor = accent;
            TableLayoutPanel preGrid;
            // No help text is given here, because lblPrePayNote below already carries the
            // explanation and AddBelow copies the help only into an empty note.
            Panel page2 = NewPage("پیش‌پرداخت", "", 6, 1, out preGrid);
            InstallmentUi.Field(preGrid, "پیش‌پرداخت (مبلغ)", txtPrePay, 0, 0, 2);
            InstallmentUi.Field(preGrid, "پیش‌پرداخت (درصد مانده)", txtPrePayPercent, 2, 0, 2);
            InstallmentUi.Field(preGrid, "مبلغ قابل تقسیط", txtPrincipal, 4, 0, 2);
            List<Control> preButtons = new List<Control>();
            // Preset buttons for 0–50 percent of the remaining amount. Each closure captures its
            // own copy of the percent, and a click goes through SetPrePayPercent, which does
            // nothing until an invoice is loaded.
            foreach (int pct in new int[] { 0, 10, 20, 30, 40, 50 })
            {
                int percent = pct;
                KitButton b = new KitButton(percent == 0 ? "بدون پیش‌پرداخت" : clsDigits.Convert(percent + "٪"), null, "", false, accent) { Width = percent == 0 ? 150 : 80, Margin = new Padding(0, 0, 6, 0) };
                b.Click += delegate { SetPrePayPercent(percent); };
                preButtons.Add(b);
            }
            lblPrePayNote = InstallmentUi.Info(9f);
            lblPrePayNote.Text = "اگر پیش‌پرداخت بزنید، هنگام «ثبت اقساط» فرم کامل دریافت وجه باز می‌شود تا روش دریافت (نقد، کارت، چک، ...) و حساب مقصد را مشخص کنید؛ فقط بعد از ثبت همان سند، پرونده اقساط ذخیره می‌شود. اگر مبلغ واقعی دریافتی با پیشنهاد فرق کند، اقساط با مبلغ واقعی حساب می‌شود.";
            AddBelow(page2, preButtons.ToArray(), lblPrePayNote);

            // مرحله تعداد و سررسید.
            txtCount = InstallmentUi.NumberBox(3);
            txtInterval = InstallmentUi.NumberBox(3);
            cmbUnit = InstallmentUi.Combo(new string[] { "ماه", "روز" });
            mskFirstDue = InstallmentUi.DateBox();
            // The captions are built from RoundValues in the same order, so a selected index maps
            // straight back to a rounding step.
            cmbRound = InstallmentUi.Combo(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(RoundValues, delegate(decimal v) { return v == 0 ? "بدون گرد کردن" : clsInstallment.Money(v); })));
            cmbRemainder = InstallmentUi.Combo(new string[] { "آخرین قسط", "اولین قسط" });
            TableLayoutPanel termGrid;
            Panel page3 = NewPage("تعداد و سررسید اقساط", "", 6, 2, out termGrid);
            InstallmentUi.Field(termGrid, "تعداد اقساط", txtCount, 0, 0, 2);
            InstallmentUi.Field(termGrid, "فاصله اقساط", txtInterval, 2, 0, 2);
            InstallmentUi.Field(termGrid, "واحد فاصله", cmbUnit, 4, 0, 2);
            InstallmentUi.Field(termGrid, "سررسید قسط اول", mskFirstDue, 0, 1, 2);
            InstallmentUi.Field(termGrid, "گرد کردن مبلغ هر قسط", cmbRound, 2, 1, 2);
            InstallmentUi.Field(termGrid, "اختلاف گرد کردن در", cmbRemainder, 4, 1, 2);
            List<Control> termButtons = new List<Control>();
            // Count presets only write txtCount. Its TextChanged handler then runs Recalculate, so
            // the live strip follows each click.
            foreach (int cnt in new int[] { 3, 6, 9, 12, 18, 24, 36 })
            {
                int count = cnt;
                KitButton b = new KitButton(clsDigits.Convert(count + " قسط"), null, "", false, accent) { Width = 90, Margin = new Padding(0, 0, 6, 0) };
                b.Click += delegate { txtCount.Text = clsDigits.Convert(count.ToString(System.Globalization.CultureInfo.InvariantCulture)); };
                termButtons.Add(b);
            }
            Label note = InstallmentUi.Info(9f);
            note.Text = "تعداد را تایپ کنید یا یکی از دکمه‌ها را بزنید. سررسید قسط اول به‌طور پیش‌فرض یک فاصله بعد از امروز است. تاریخ و مبلغ تک‌تک اقساط را در فرم کامل می‌توان دستی تغییر داد.";
            AddBelow(page3, termButtons.ToArray(), note);

            // مرحله روش سود و جریمه.
            cmbMethod = InstallmentUi.Combo(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(Methods, delegate(InstallmentMethod m) { return InstallmentCalc.MethodName(m); })));
            txtRate = InstallmentUi.NumberBox(8);
            txtMonthlyRate = InstallmentUi.ReadOnlyBox(false);
            txtFormula = new TextBox { RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Left, MaxLength = 500, Font = new Font("Consolas", 10f) };
            // The tooltip is the only in-form help for the formula syntax, which the formula
            // method evaluates from txtFormula together with the target chosen in
            // cmbFormulaTarget.
            new ToolTip().SetToolTip(txtFormula, "متغیرها: P یا مبلغ (مبلغ قابل تقسیط)، N یا تعداد، R یا نرخ (درصد سالانه)، r یا نرخ_ماهانه (R÷۱۲۰۰)، M یا فاصله (ماه)، D یا مهلت (ماه تا قسط اول)، T یا مدت (ماه تا آخرین قسط)، Ras یا راس.   عملگرها: + − × ÷ ^ و پرانتز؛ تابع‌ها: round، floor، ceil، min، max، pow، abs، sqrt.   نمونه سود با راس: P*R*(N+1)/2400   نمونه قسط بانکی (خروجی «مبلغ هر قسط»): P*r*(1+r)^N/((1+r)^N-1)");
            cmbFormulaTarget = InstallmentUi.Combo(new string[] { "سود کل", "مبلغ هر قسط" });
            // This order must match the numeric values of InstallmentPenalty. ApplyDefaults,
            // UpdatePenaltyUi and SavePlan convert between SelectedIndex and the enum by a direct
            // cast.
            cmbPenalty = InstallmentUi.Combo(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(new InstallmentPenalty[] { InstallmentPenalty.None, InstallmentPenalty.MonthlyPercent, InstallmentPenalty.DailyAmount, InstallmentPenalty.OncePercent }, delegate(InstallmentPenalty p) { return InstallmentCalc.PenaltyName(p); })));
            txtPenalty = InstallmentUi.NumberBox(14);
            txtGrace = InstallmentUi.NumberBox(3);

            TableLayoutPanel rateGrid;
            Panel page4 = NewPage("روش محاسبه سود و جریمه تأخیر", "", 6, 3, out rateGrid);
            InstallmentUi.Field(rateGrid, "روش محاسبه سود", cmbMethod, 0, 0, 3);
            InstallmentUi.Field(rateGrid, "نرخ سود سالانه (٪)", txtRate, 3, 0, 2);
            InstallmentUi.Field(rateGrid, "نرخ ماهانه", txtMonthlyRate, 5, 0, 1);
            // The formula panel and the method hint both fill this one area. UpdateMethodUi makes
            // only one of them visible, so the formula editor appears just for the Formula method.
            Panel methodArea = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Margin = new Padding(0) };
            lblMethodHint = InstallmentUi.Info(8.25f);
            lblMethodHint.Dock = DockStyle.Fill;
            lblMethodHint.Padding = new Padding(4, 6, 6, 0);
            // Hidden at first. UpdateMethodUi shows it when the Formula method is selected.
            formulaPanel = new TableLayoutPanel { Dock = DockStyle.Fill, BackColor = Color.White, RightToLeft = RightToLeft.Yes, ColumnCount = 2, RowCount = 1, Margin = new Padding(0), Visible = false };
            formulaPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 68F));
            formulaPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 32F));
            formulaPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            formulaPanel.Controls.Add(new FieldHost("فرمول (راهنما روی کادر)", txtFormula), 0, 0);
            formulaPanel.Controls.Add(new FieldHost("خروجی فرمول", cmbFormulaTarget), 1, 0);
            methodArea.Controls.Add(formulaPanel);
            methodArea.Controls.Add(lblMethodHint);
            rateGrid.Controls.Add(methodArea, 0, 1);
            rateGrid.SetColumnSpan(methodArea, 6);
            InstallmentUi.Field(rateGrid, "جریمه تأخیر", cmbPenalty, 0, 2, 2);
            InstallmentUi.Field(rateGrid, "مقدار جریمه", txtPenalty, 2, 2, 2);
            InstallmentUi.Field(rateGrid, "مهلت بدون جریمه (روز)", txtGrace, 4, 2, 2);
            chkDefer = InstallmentUi.Check("سود تدریجی (با دریافت هر قسط)", false);
            chkDefer.Margin = new Padding(0, 6, 0, 0);
            Label deferNote = InstallmentUi.Info(9f);
            deferNote.Text = "سود تدریجی روشن: سود اول در حساب «سود تحقق‌نیافته» می‌ماند و با دریافت هر قسط سهم سود همان قسط درآمد می‌شود. خاموش: همه سود هنگام تبدیل درآمد می‌شود.";
            AddBelow(page4, new Control[] { chkDefer }, deferNote);

            // مرحله بازبینی و ثبت.
            Panel page5 = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Visible = false };
            TableLayoutPanel tiles = new TableLayoutPanel { Dock = DockStyle.Top, Height = 92, BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes, ColumnCount = 4, RowCount = 1, Margin = new Padding(0) };
            for (int column = 0; column < 4; column++)
            {
                tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            }
            tiles.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            string[] caption = new string[] { "مبلغ هر قسط", "سود کل", "جمع اقساط", "نرخ مؤثر سالانه" };
            for (int index = 0; index < 4; index++)
            {
                // The tile helper returns the value and note labels through out parameters into
                // tileValue and tileNote. Only the first tile gets true as the last argument.
                tiles.Controls.Add(InstallmentUi.Tile(caption[index], out tileValue[index], out tileNote[index], index == 0), index, 0);
            }
            Panel gridCard = CheckFormKit.Card("جدول اقساط", null, accent);
            grdSchedule = CheckFormKit.Grid();
            grdSchedule.ReadOnly = true;
            InstallmentUi.NumberColumn(grdSchedule, "clmNo", "قسط", 50);
            InstallmentUi.NumberColumn(grdSchedule, "clmDue", "سررسید", 110);
            InstallmentUi.NumberColumn(grdSchedule, "clmDay", "روز", 80);
            InstallmentUi.NumberColumn(grdSchedule, "clmAmount", "مبلغ قسط", 130);
            InstallmentUi.NumberColumn(grdSchedule, "clmPrincipal", "اصل", 120);
            InstallmentUi.NumberColumn(grdSchedule, "clmInterest", "سود", 110);
            // The balance column takes up any leftover width.
            InstallmentUi.NumberColumn(grdSchedule, "clmBalance", "مانده بعد از قسط", 130).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            CheckFormKit.CardBody(gridCard).Controls.Add(grdSchedule);
            gridCard.Dock = DockStyle.Fill;
            gridCard.Margin = new Padding(4, 8, 4, 4);

            Panel reviewBottom = new Panel { Dock = DockStyle.Bottom, Height = 118, BackColor = CheckFormKit.PageBack };
            lblReview = InstallmentUi.Info(9f);
            lblReview.Dock = DockStyle.Top;
            lblReview.Height = 40;
            txtNote = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 400 };
            Panel guarantee = new Panel { Dock = DockStyle.Top, Height = 62, BackColor = Color.White, Padding = new Padding(8, 0, 8, 0) };
            guarantee.Controls.Add(new FieldHost("ضمانت / توضیحات (چک، سفته، ضامن؛ در دفترچه چاپ می‌شود)", txtNote) { Dock = DockStyle.Fill });
            chkNotify = InstallmentUi.Check("یادآوری اقساط به مشتری", true);
            chkSendPlan = InstallmentUi.Check("ارسال خلاصه به مشتری", true);
            FlowLayoutPanel opts = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes, Padding = new Padding(8, 4, 8, 0), BackColor = CheckFormKit.PageBack };
            chkSendPlan.Margin = chkNotify.Margin = new Padding(0, 0, 18, 0);
            opts.Controls.Add(chkNotify);
            opts.Controls.Add(chkSendPlan);
            // Within each container the Fill part is added before its edge-docked siblings.
            // WinForms docks the last-added controls first, so the edges get their fixed heights
            // and the Fill part takes what remains.
            reviewBottom.Controls.Add(opts);
            reviewBottom.Controls.Add(guarantee);
            reviewBottom.Controls.Add(lblReview);
            page5.Controls.Add(gridCard);
            page5.Controls.Add(reviewBottom);
            page5.Controls.Add(tiles);

            // The list order is the step order. GoStep and the step bar both rely on it.
            pages.AddRange(new Panel[] { page1, page2, page3, page4, page5 });
            Panel stage = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Padding = new Padding(14, 0, 14, 0) };
            // All five pages are docked Fill in the same stage. GoStep keeps exactly one of them
            // visible, so only that page takes up the space.
            foreach (Panel p in System.Linq.Enumerable.Reverse(pages))
            {
                stage.Controls.Add(p);
            }

            // Live one-line summary of the current schedule, or its error. GoStep shows it only on
            // steps 1 to 3.
            lblLive = new Label { Dock = DockStyle.Bottom, Height = 36, BackColor = InstallmentUi.AccentSoft, ForeColor = accent, Font = CheckFormKit.Bold(9.5f), RightToLeft = RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.MiddleLeft, Padding = new Padding(16, 0, 16, 0) };

            // Footer message area. ShowMessage writes validation and lookup errors here in the
            // danger color.
            lblMessage = new Label();
            btnNext = CheckFormKit.NewButton("بعدی" + Environment.NewLine + "(Enter)", true);
            btnNext.Name = "btnWizardNext";
            btnNext.Width = 150;
            // The same button advances on steps 0–3 and saves on step 4, where GoStep relabels it.
            btnNext.Click += delegate { Next(); };
            btnBack = CheckFormKit.NewButton("قبلی" + Environment.NewLine + "(Alt+←)", false);
            btnBack.Name = "btnWizardBack";
            btnBack.Width = 120;
            btnBack.Click += delegate { Back(); };
            btnFull = CheckFormKit.NewButton("فرم کامل" + Environment.NewLine + "(همه در یک صفحه)", false);
            btnFull.Name = "btnWizardFull";
            btnFull.Width = 150;
            btnFull.Click += delegate { GoFull(); };
            btnCancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            btnCancel.Name = "btnWizardCancel";
            btnCancel.Width = 120;
            // Close goes through OnFormClosing, which asks before discarding an unsaved plan for a
            // loaded invoice.
            btnCancel.Click += delegate { Close(); };

            // Stage is added first so it fills what the live strip, footer, step bar and banner
            // leave. The banner is added last and so sits at the very top, above the step bar.
            Controls.Add(stage);
            Controls.Add(lblLive);
            Controls.Add(CheckFormKit.Footer(lblMessage, new Button[] { btnCancel, btnFull, btnBack, btnNext }));
            Controls.Add(stepBar);
            Controls.Add(CheckFormKit.Banner(Text, "پنج مرحله ساده: فاکتور، پیش‌پرداخت، تعداد و سررسید، سود و جریمه، بازبینی و ثبت", "\uE787", accent));
            // Handlers are attached only after every control exists, because several of them read
            // other controls.
            WireEvents();
        }

        /// <summary>
        /// Creates a hidden page holding a titled card whose field grid has the given columns and
        /// rows. The card height is 40 + rows × 66 + 18, for example 124 for one row, 190 for two
        /// and 256 for three. The help text goes in the page Tag for AddBelow.
        /// </summary>
        private Panel NewPage(string title, string help, int columns, int rows, out TableLayoutPanel grid)
        {
            SettingsCard card = InstallmentUi.Card(title);
            grid = InstallmentUi.FieldGrid(card, columns, rows);
            card.Dock = DockStyle.Top;
            card.Height = 40 + rows * 66 + 18;
            Panel page = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Visible = false, Tag = help };
            page.Controls.Add(card);
            return page;
        }

        /// <summary>
        /// Rebuilds a NewPage page as card, button row and note, top to bottom. It expects the card
        /// to be the page's only child, at index 0. The note is added first so it fills the
        /// remaining space, then the row, then the card, which docks at the very top.
        /// </summary>
        private static void AddBelow(Panel page, Control[] buttons, Label note)
        {
            FlowLayoutPanel row = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 58, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes, WrapContents = false, Padding = new Padding(8, 10, 8, 0), BackColor = CheckFormKit.PageBack };
            foreach (Control c in buttons)
            {
                // Only controls still on the 3-pixel default margin are changed. The preset
                // buttons keep their explicit 6-pixel spacing.
                if (c.Margin == new Padding(3))
                {
                    c.Margin = new Padding(0, 0, 8, 0);
                }
                row.Controls.Add(c);
            }
            note.Dock = DockStyle.Fill;
            note.Padding = new Padding(10, 6, 10, 0);
            string help = page.Tag as string;
            // The page's help is copied only into an empty note, so notes given text earlier keep
            // it.
            if (!string.IsNullOrEmpty(help) && string.IsNullOrEmpty(note.Text))
            {
                note.Text = help;
            }
            Control card = page.Controls[0];
            page.Controls.Clear();
            page.Controls.Add(note);
            page.Controls.Add(row);
            page.Controls.Add(card);
        }

        private void WireEvents()
        {
            // Shared handler for the schedule fields. It recalculates unless code is filling the
            // fields.
            EventHandler soft = delegate { if (!filling) { Recalculate(); } };
            txtCount.TextChanged += soft;
            txtInterval.TextChanged += soft;
            cmbUnit.SelectedIndexChanged += soft;
            mskFirstDue.TextChanged += soft;
            cmbRound.SelectedIndexChanged += soft;
            cmbRemainder.SelectedIndexChanged += soft;
            // The method UI is switched before recalculating, so the rate box is already disabled
            // for the no-interest method when the schedule rebuilds.
            cmbMethod.SelectedIndexChanged += delegate(object s, EventArgs ea) { UpdateMethodUi(); soft(s, ea); };
            txtRate.TextChanged += soft;
            txtFormula.TextChanged += soft;
            cmbFormulaTarget.SelectedIndexChanged += soft;
            // Penalty settings do not enter Terms, so a change only updates the enabled state and
            // captions, without a recalculation.
            cmbPenalty.SelectedIndexChanged += delegate { UpdatePenaltyUi(); };
            // Only typing in the amount box (ContainsFocus) rewrites the percent. For example,
            // remaining 10,000,000 and prepayment 2,500,000 give 25. Amounts written by code skip
            // the percent sync, but the schedule is still recalculated.
            txtPrePay.TextChanged += delegate
            {
                if (filling)
                {
                    return;
                }
                if (!syncing && txtPrePay.ContainsFocus)
                {
                    syncing = true;
                    decimal remaining = invoice == null ? 0 : invoice.Remaining;
                    decimal pre = InstallmentUi.ParseMoney(txtPrePay);
                    txtPrePayPercent.Text = remaining > 0 && pre > 0 ? InstallmentUi.NumberText(Math.Round(pre * 100M / remaining, 2)) : "";
                    syncing = false;
                }
                Recalculate();
            };
            // Reacts only to the user typing in the percent box. The value is clamped to 0–100 and
            // converted to an amount. writePercent is false so the user's text is not replaced,
            // and ApplyPrePayPercent's syncing flag stops the amount handler from writing back.
            txtPrePayPercent.TextChanged += delegate
            {
                if (filling || syncing || !txtPrePayPercent.ContainsFocus)
                {
                    return;
                }
                decimal pct = Math.Max(0, Math.Min(100, InstallmentUi.ParseNumber(txtPrePayPercent)));
                ApplyPrePayPercent(pct, false);
            };
            // Enter loads the typed invoice and advances only if an invoice ends up loaded.
            // ProcessCmdKey lets Enter through for this box so that this handler receives it.
            txtInvoice.KeyDown += delegate(object s, KeyEventArgs ke)
            {
                if (ke.KeyCode == Keys.Return)
                {
                    ke.SuppressKeyPress = true;
                    LoadInvoiceByNumber();
                    if (invoice != null)
                    {
                        Next();
                    }
                }
            };
            // Leaving the box also loads the number. LoadInvoiceByNumber ignores a number that is
            // already loaded, so the prepayment is not reset.
            txtInvoice.Leave += delegate { LoadInvoiceByNumber(); };
        }

        #region بارگذاری

        /// <summary>
        /// Runs once under filling, so defaults and the initial invoice load do not set off
        /// recalculations. A failure is logged and shown, but the wizard still opens. Afterwards
        /// the method and penalty UI are synced, one schedule is built, and the wizard starts on
        /// step 1 if an invoice loaded, otherwise on step 0.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                placed = true;
                filling = true;
                try
                {
                    clsInstallment.EnsureSchema();
                    settings = clsInstallment.LoadSettings();
                    ApplyDefaults();
                    if (invoiceId > 0)
                    {
                        LoadInvoice(invoiceId, true);
                    }
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "بارگذاری ویزارد تبدیل به اقساط");
                    ShowMessage("تنظیمات یا فاکتور خوانده نشد: " + ex.Message, true);
                }
                // Cleared after the try block, so a failed load does not leave every change
                // handler muted.
                filling = false;
                UpdateMethodUi();
                UpdatePenaltyUi();
                Recalculate();
                GoStep(invoice == null ? 0 : 1);
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Copies the saved settings into the fields. Interval and unit are set before
        /// SetFirstDueDefault because it reads them to work out the first due date.
        /// </summary>
        private void ApplyDefaults()
        {
            txtCount.Text = clsDigits.Convert(settings.Count.ToString(System.Globalization.CultureInfo.InvariantCulture));
            txtInterval.Text = clsDigits.Convert(settings.Interval.ToString(System.Globalization.CultureInfo.InvariantCulture));
            cmbUnit.SelectedIndex = settings.Unit == InstallmentUnit.Day ? 1 : 0;
            SetFirstDueDefault();
            int roundIndex = Array.IndexOf(RoundValues, settings.RoundTo);
            // A rounding step or method that is not in the arrays falls back to index 0, which is
            // no rounding or the first method.
            cmbRound.SelectedIndex = roundIndex < 0 ? 0 : roundIndex;
            // Index 1 is "first installment", chosen unless the setting compares equal to false.
            cmbRemainder.SelectedIndex = settings.RemainderOnFirst != false ? 1 : 0;
            int methodIndex = Array.IndexOf(Methods, settings.Method);
            cmbMethod.SelectedIndex = methodIndex < 0 ? 0 : methodIndex;
            txtRate.Text = InstallmentUi.NumberText(settings.AnnualRate);
            txtFormula.Text = settings.Formula;
            cmbFormulaTarget.SelectedIndex = settings.FormulaTarget == InstallmentFormulaTarget.Installment ? 1 : 0;
            cmbPenalty.SelectedIndex = (int)settings.PenaltyMode;
            // A zero penalty value is shown as an empty box instead of 0.
            txtPenalty.Text = settings.PenaltyValue == 0 ? "" : InstallmentUi.NumberText(settings.PenaltyValue);
            txtGrace.Text = clsDigits.Convert(settings.GraceDays.ToString(System.Globalization.CultureInfo.InvariantCulture));
            chkDefer.Checked = settings.DeferInterest;
            // Reminders start switched on regardless of settings, while sending the summary
            // follows NotifyEnabled.
            chkNotify.Checked = true;
            chkSendPlan.Checked = settings.NotifyEnabled;
        }

        /// <summary>سررسید قسط اول: یک فاصله بعد از امروز.</summary>
        private void SetFirstDueDefault()
        {
            // The due date is one interval after the base input date. A blank or sub-1 interval
            // counts as 1. For example, interval 3 with unit month gives base date plus three
            // Persian months, and unit day (index 1) gives base date plus 3 days.
            DateTime baseDate = clsPublic.DefaultInputDate;
            int interval = Math.Max(1, (int)InstallmentUi.ParseNumber(txtInterval));
            DateTime due = cmbUnit.SelectedIndex == 1 ? baseDate.AddDays(interval) : InstallmentCalc.AddPersianMonths(baseDate, interval);
            clsDateInput.SetDate(mskFirstDue, due);
        }

        /// <summary>
        /// Switches between the formula editor and the method hint. The rate box is disabled for
        /// the no-interest method, and Terms independently forces the rate to zero for that method.
        /// </summary>
        private void UpdateMethodUi()
        {
            InstallmentMethod method = CurrentMethod;
            bool formula = method == InstallmentMethod.Formula;
            formulaPanel.Visible = formula;
            lblMethodHint.Visible = !formula;
            lblMethodHint.Text = InstallmentCalc.MethodHint(method);
            txtRate.Enabled = method != InstallmentMethod.NoInterest;
        }

        private void UpdatePenaltyUi()
        {
            // Math.Max turns a -1 index (nothing selected) into None before the cast.
            InstallmentPenalty mode = (InstallmentPenalty)Math.Max(0, cmbPenalty.SelectedIndex);
            bool none = mode == InstallmentPenalty.None;
            txtPenalty.Enabled = !none;
            txtGrace.Enabled = !none;
            // The caption changes only when the penalty box sits directly in a FieldHost, as
            // InstallmentUi.Field is expected to place it. The new caption says whether the value
            // is a daily amount, a monthly percent or a one-time percent.
            FieldHost host = txtPenalty.Parent as FieldHost;
            if (host != null)
            {
                host.Caption.Text = mode == InstallmentPenalty.DailyAmount ? "مبلغ جریمه هر روز" : (mode == InstallmentPenalty.None ? "مقدار جریمه" : "درصد جریمه" + (mode == InstallmentPenalty.MonthlyPercent ? " ماهانه" : ""));
            }
        }

        private InstallmentMethod CurrentMethod
        {
            // A -1 index (nothing selected) is treated as the first method.
            get { return Methods[Math.Max(0, cmbMethod.SelectedIndex)]; }
        }

        #endregion

        #region ناوبری

        /// <summary>
        /// Clamps the index to the page range (GoStep(7) becomes 4), shows only that page, updates
        /// the step bar and buttons, then recalculates. step is set before Recalculate because the
        /// review tiles and grid are filled only when step is the last page. Focus then moves to
        /// the first field of the page.
        /// </summary>
        private void GoStep(int index)
        {
            step = Math.Max(0, Math.Min(pages.Count - 1, index));
            for (int i = 0; i < pages.Count; i++)
            {
                pages[i].Visible = (i == step);
            }
            stepBar.Current = step;
            stepBar.Invalidate();
            btnBack.Enabled = step > 0;
            bool last = step == pages.Count - 1;
            btnNext.Text = last ? "ثبت اقساط" + Environment.NewLine + "(F2)" : "بعدی" + Environment.NewLine + "(Enter)";
            // The live strip duplicates the review tiles, so it is hidden on the review page and
            // on the invoice page.
            lblLive.Visible = step >= 1 && !last;
            Recalculate();
            if (step == 0)
            {
                txtInvoice.Focus();
            }
            else if (step == 1)
            {
                txtPrePay.Focus();
            }
            else if (step == 2)
            {
                txtCount.Focus();
            }
            else if (step == 3)
            {
                cmbMethod.Focus();
            }
            else
            {
                txtNote.Focus();
            }
        }

        /// <summary>
        /// Going back skips validation, so earlier steps can be edited freely.
        /// </summary>
        private void Back()
        {
            if (step > 0)
            {
                GoStep(step - 1);
            }
        }

        /// <summary>
        /// Advances only after the current step and every earlier one pass Validate. On the last
        /// step it saves instead.
        /// </summary>
        private void Next()
        {
            // Commits any open grid cell edit before the values are read.
            if (grdSchedule != null && grdSchedule.IsCurrentCellInEditMode)
            {
                grdSchedule.EndEdit();
            }
            if (step == 0)
            {
                // On the invoice step the typed number is loaded here too, in case Enter or Leave
                // did not fire first.
                LoadInvoiceByNumber();
            }
            // Recalculating before validation means the schedule check judges the values now in
            // the fields.
            Recalculate();
            string error = Validate(step);
            if (error != null)
            {
                ShowMessage(error, true);
                return;
            }
            if (step == pages.Count - 1)
            {
                SavePlan();
            }
            else
            {
                GoStep(step + 1);
            }
        }

        /// <summary>
        /// Checks are cumulative. The argument is the step being left, and each higher step adds
        /// rules. For example, on step 1 a prepayment equal to the remaining amount fails with
        /// "nothing left", while count and date are not checked until step 2. The schedule itself
        /// must be Ok from step 2 onward. Returns null when everything passes.
        /// </summary>
        private string Validate(int index)
        {
            if (invoice == null)
            {
                return "شماره فاکتور فروش را وارد کنید یا از فهرست انتخاب کنید.";
            }
            if (index >= 1)
            {
                decimal pre = InstallmentUi.ParseMoney(txtPrePay);
                if (pre > invoice.Remaining)
                {
                    return "پیش‌پرداخت از مانده فاکتور بیشتر است.";
                }
                if (invoice.Remaining - pre <= 0M)
                {
                    return "همه مانده فاکتور پیش‌پرداخت شده است و چیزی برای تقسیط نمانده.";
                }
            }
            if (index >= 2)
            {
                int count = (int)InstallmentUi.ParseNumber(txtCount);
                // Count is truncated to an integer and must lie in 1–600.
                if (count < 1 || count > 600)
                {
                    return "تعداد اقساط باید بین ۱ و ۶۰۰ باشد.";
                }
                if ((int)InstallmentUi.ParseNumber(txtInterval) < 1)
                {
                    return "فاصله اقساط دست‌کم ۱ است.";
                }
                DateTime first;
                if (!InstallmentUi.ReadDate(mskFirstDue, out first))
                {
                    return "سررسید قسط اول را کامل و درست وارد کنید.";
                }
            }
            // The penalty value is only required from step 3 onward, and only when a mode other
            // than None (index 0) is selected.
            if (index >= 3 && Math.Max(0, cmbPenalty.SelectedIndex) != 0 && InstallmentUi.ParseNumber(txtPenalty) <= 0M)
            {
                return "مقدار جریمه تأخیر را وارد کنید یا «بدون جریمه» را انتخاب کنید.";
            }
            if (index >= 2)
            {
                if (schedule == null || !schedule.Ok)
                {
                    // When the schedule exists but failed, its own error text is shown.
                    return clsDigits.Convert(schedule == null ? "جدول اقساط محاسبه نشد." : schedule.Error);
                }
            }
            return null;
        }

        /// <summary>ویزارد بسته می‌شود تا فرم کامل باز شود.</summary>
        private void GoFull()
        {
            // Confirmation is asked only when there is unsaved work on a loaded invoice.
            // SwitchToFull is set before switching so the caller can see it, and switching keeps
            // OnFormClosing from asking again.
            if (!saved && invoice != null && AppMessageBox.Show(this, "به فرم کامل می‌روید؛ فاکتور می‌ماند ولی مقدارهایی که در ویزارد وارد کرده‌اید دوباره باید وارد شوند. ادامه می‌دهید؟", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
            {
                return;
            }
            SwitchToFull = true;
            switching = true;
            Close();
        }

        #endregion

        private void ShowMessage(string text, bool error)
        {
            // A null text clears the message. Digits are converted with clsDigits before display.
            lblMessage.Text = clsDigits.Convert(text ?? "");
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
        }

        #region فاکتور

        /// <summary>
        /// Parses the invoice box after converting it with InstallmentUi.Latin. Unparsable, zero or
        /// negative numbers are ignored without a message. The number of the invoice already loaded
        /// is also ignored, so repeated Enter or Leave events do not reset the prepayment.
        /// </summary>
        private void LoadInvoiceByNumber()
        {
            long number;
            if (!long.TryParse(InstallmentUi.Latin(txtInvoice.Text).Trim(), out number) || number <= 0)
            {
                return;
            }
            if (invoice != null && invoice.DocumentNumber == number)
            {
                return;
            }
            clsInstallment.InvoiceCandidate found = clsInstallment.InvoiceByNumber(number);
            if (found == null)
            {
                ShowMessage("فاکتور فروش شماره " + clsDigits.Convert(number.ToString()) + " پیدا نشد.", true);
                return;
            }
            // The lookup by number only supplies the id. LoadInvoice fetches the invoice again by
            // id and runs all the acceptance checks.
            LoadInvoice(found.InvoiceID, false);
        }

        /// <summary>
        /// Accepts an invoice only if it exists, has not been converted already and its customer
        /// account is accessible. Otherwise it shows why and keeps any previously loaded invoice.
        /// On success it fills the read-only boxes and the default prepayment under filling.
        /// </summary>
        private void LoadInvoice(long id, bool initial)
        {
            clsInstallment.InvoiceCandidate found = clsInstallment.Invoice(id);
            if (found == null)
            {
                ShowMessage("فاکتور فروش پیدا نشد؛ شاید اصلاح یا حذف شده است.", true);
                return;
            }
            if (found.Converted)
            {
                ShowMessage("فاکتور فروش " + clsDigits.Convert(found.DocumentNumber.ToString()) + " قبلاً به اقساط تبدیل شده است؛ از «مدیریت اقساط» آن را ببینید.", true);
                return;
            }
            if (!clsAccess.CanUseAccount(found.CustomerID))
            {
                ShowMessage("به حساب این شخص دسترسی ندارید.", true);
                return;
            }
            // The caller's filling state is saved and restored. Called from OnLoad it leaves
            // recalculation to OnLoad, and otherwise it recalculates here.
            bool wasFilling = filling;
            filling = true;
            invoice = found;
            this.invoiceId = found.InvoiceID;
            txtInvoice.Text = clsDigits.Convert(found.DocumentNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));
            txtCustomer.Text = (found.CustomerName ?? "").Trim();
            txtInvoiceAmount.Text = clsInstallment.Money(found.TotalAmount);
            txtPrior.Text = clsInstallment.Money(found.Settled);
            txtRemaining.Text = clsInstallment.Money(found.Remaining);
            // The default prepayment is the remaining amount times the settings percent, rounded
            // to the configured decimals, then floored to RoundTo. For example, 12,345,000 at 20%
            // gives 2,469,000, which a 100,000 step floors to 2,400,000. The percent box then
            // shows 19.44.
            decimal pre = InstallmentCalc.Round(found.Remaining * settings.PrePayPercent / 100M, clsInstallment.Decimals);
            if (settings.RoundTo > 0 && pre > 0)
            {
                pre = Math.Floor(pre / settings.RoundTo) * settings.RoundTo;
            }
            InstallmentUi.SetMoney(txtPrePay, pre);
            txtPrePayPercent.Text = found.Remaining > 0 && pre > 0 ? InstallmentUi.NumberText(Math.Round(pre * 100M / found.Remaining, 2)) : "";
            lblInvoiceNote.Text = clsDigits.Convert("فاکتور " + found.DocumentNumber + " • " + clsInstallment.Date(found.InvoiceDate) + " • " + (found.CustomerName ?? "").Trim() + " • مانده " + clsInstallment.Money(found.Remaining));
            // An invoice passed in at open time becomes fixed: the box turns read-only and
            // PickInvoice refuses to run.
            txtInvoice.ReadOnly = initial;
            filling = wasFilling;
            if (!filling)
            {
                Recalculate();
            }
            ShowMessage("", false);
        }

        /// <summary>
        /// Shows recent invoices in a list dialog, with the "has remaining" filter (index 1)
        /// selected. A row action records the choice and closes the list. The invoice is loaded
        /// through LoadInvoice only after the dialog is disposed. A failed read is logged and
        /// shown, and nothing changes.
        /// </summary>
        private void PickInvoice()
        {
            if (txtInvoice.ReadOnly)
            {
                return;
            }
            List<clsInstallment.InvoiceCandidate> candidates;
            try
            {
                candidates = clsInstallment.RecentInvoices(500);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "فهرست فاکتورهای فروش برای اقساط");
                AppMessageBox.Show(this, "فهرست فاکتورها خوانده نشد: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            clsInstallment.InvoiceCandidate picked = null;
            using (frmReportList<clsInstallment.InvoiceCandidate> list = new frmReportList<clsInstallment.InvoiceCandidate>("انتخاب فاکتور فروش برای تبدیل به اقساط", candidates))
            {
                list.AddRowNumberColumn("ردیف", 55);
                list.AddColumn("شماره فاکتور", "DocumentNumber", 90, null, false, false, false);
                list.AddColumn("تاریخ", "DateText", 95, null, false, false, false);
                list.AddColumn("طرف حساب", "CustomerName", 100, null, true, true, false);
                list.AddColumn("مبلغ فاکتور", "TotalAmount", 120, "#,0.##", false, false, false);
                list.AddColumn("دریافت‌شده", "Settled", 120, "#,0.##", false, false, false);
                list.AddColumn("مانده", "Remaining", 120, "#,0.##", false, false, true);
                list.SetFilter(new string[] { "همه", "دارای مانده" }, delegate(clsInstallment.InvoiceCandidate i, int n) { return n == 0 || i.Remaining > 0M; }, 1);
                list.RowAction = delegate(clsInstallment.InvoiceCandidate i)
                {
                    picked = i;
                    list.Close();
                };
                list.ShowDialog(this);
            }
            if (picked != null)
            {
                LoadInvoice(picked.InvoiceID, false);
            }
        }

        #endregion

        #region پیش‌پرداخت

        /// <summary>
        /// Entry point for the preset percent buttons. It does nothing until an invoice is loaded.
        /// </summary>
        private void SetPrePayPercent(int percent)
        {
            if (invoice == null)
            {
                return;
            }
            ApplyPrePayPercent(percent, true);
        }

        /// <summary>
        /// Turns a percent of the remaining amount into a prepayment, rounded to the configured
        /// decimals and then floored to RoundTo. For example, 7,350,000 at 30% gives 2,205,000,
        /// which becomes 2,200,000 with a 100,000 step. syncing stays true while the amount is
        /// written, so the amount handler does not recompute the percent.
        /// </summary>
        private void ApplyPrePayPercent(decimal pct, bool writePercent)
        {
            syncing = true;
            decimal amount = InstallmentCalc.Round((invoice == null ? 0 : invoice.Remaining) * pct / 100M, clsInstallment.Decimals);
            if (settings != null && settings.RoundTo > 0 && amount > 0)
            {
                amount = Math.Floor(amount / settings.RoundTo) * settings.RoundTo;
            }
            InstallmentUi.SetMoney(txtPrePay, amount);
            if (writePercent)
            {
                // Only the preset buttons rewrite the percent box, and 0 leaves it empty.
                txtPrePayPercent.Text = pct > 0 ? InstallmentUi.NumberText(pct) : "";
            }
            syncing = false;
            Recalculate();
        }

        #endregion

        #region محاسبه زنده

        /// <summary>
        /// Builds calculation terms from the current control values. An incomplete due date falls
        /// back to one Persian month after the base date. Principal is the remaining amount minus
        /// the prepayment and can be zero or negative; Validate rejects that case. Count and
        /// interval are truncated to integers, and the no-interest method gets a zero rate.
        /// </summary>
        private InstallmentTerms Terms()
        {
            DateTime baseDate = clsPublic.DefaultInputDate;
            DateTime due;
            if (!InstallmentUi.ReadDate(mskFirstDue, out due))
            {
                due = InstallmentCalc.AddPersianMonths(baseDate, 1);
            }
            decimal remaining = invoice == null ? 0M : invoice.Remaining;
            decimal pre = InstallmentUi.ParseMoney(txtPrePay);
            return new InstallmentTerms
            {
                Principal = remaining - pre,
                Count = (int)InstallmentUi.ParseNumber(txtCount),
                AnnualRate = CurrentMethod == InstallmentMethod.NoInterest ? 0M : InstallmentUi.ParseNumber(txtRate),
                Method = CurrentMethod,
                Formula = txtFormula.Text,
                FormulaTarget = cmbFormulaTarget.SelectedIndex == 1 ? InstallmentFormulaTarget.Installment : InstallmentFormulaTarget.TotalInterest,
                Interval = (int)InstallmentUi.ParseNumber(txtInterval),
                Unit = cmbUnit.SelectedIndex == 1 ? InstallmentUnit.Day : InstallmentUnit.Month,
                BaseDate = baseDate,
                FirstDue = due,
                RoundTo = RoundValues[Math.Max(0, cmbRound.SelectedIndex)],
                RemainderOnFirst = cmbRemainder.SelectedIndex == 1,
                Decimals = clsInstallment.Decimals
            };
        }

        /// <summary>
        /// Skipped before OnLoad and while filling. Otherwise it shows the principal (clamped at
        /// zero) and the monthly rate, for example 24 annual shown as 2. With no invoice it clears
        /// the schedule. Otherwise it builds the schedule, writes the summary or error to the live
        /// strip, and on the last step refreshes the review.
        /// </summary>
        private void Recalculate()
        {
            if (!placed || filling)
            {
                return;
            }
            InstallmentTerms terms = Terms();
            txtPrincipal.Text = clsInstallment.Money(Math.Max(0, terms.Principal));
            txtMonthlyRate.Text = terms.Method == InstallmentMethod.NoInterest ? "" : clsInstallment.Percent(terms.AnnualRate / 12);
            if (invoice == null)
            {
                schedule = null;
                lblLive.Text = "";
                return;
            }
            // The second argument is null here, matching the ManualDates = null that SavePlan
            // passes on.
            schedule = InstallmentCalc.Build(terms, null);
            if (schedule.Ok)
            {
                lblLive.Text = clsDigits.Convert(string.Format("{0} قسط {1}   •   هر قسط {2}   •   سود کل {3}   •   جمع اقساط {4}",
                    schedule.Lines.Count, InstallmentSaveFlow.IntervalText(terms), clsInstallment.Money(schedule.Typical), clsInstallment.Money(schedule.TotalInterest), clsInstallment.Money(schedule.Total)));
            }
            else
            {
                lblLive.Text = clsDigits.Convert(schedule.Error ?? "");
            }
            lblLive.ForeColor = schedule.Ok ? InstallmentUi.Accent : CheckFormKit.Danger;
            // The review is filled only on the last step. That is also why FillReview can use
            // invoice without a null check: this point is reached only after the null return
            // above.
            if (step == pages.Count - 1)
            {
                FillReview(terms);
            }
        }

        /// <summary>
        /// Refills the schedule grid and the four tiles, showing "-" when the schedule failed, then
        /// writes the review line. The line mentions that the receipt form will open when a
        /// prepayment is set.
        /// </summary>
        private void FillReview(InstallmentTerms terms)
        {
            bool ok = schedule != null && schedule.Ok;
            grdSchedule.Rows.Clear();
            if (ok)
            {
                foreach (ScheduleLine line in schedule.Lines)
                {
                    grdSchedule.Rows.Add(
                        clsDigits.Convert(line.No.ToString()),
                        clsInstallment.Date(line.Due),
                        clsInstallment.WeekDay(line.Due),
                        clsInstallment.Money(line.Amount),
                        clsInstallment.Money(line.Principal),
                        clsInstallment.Money(line.Interest),
                        clsInstallment.Money(line.Balance));
                }
                grdSchedule.ClearSelection();
            }
            decimal pre = InstallmentUi.ParseMoney(txtPrePay);
            tileValue[0].Text = ok ? clsInstallment.Money(schedule.Typical) : "-";
            tileNote[0].Text = ok ? clsDigits.Convert(schedule.Lines.Count + " قسط " + InstallmentSaveFlow.IntervalText(terms)) : "";
            tileValue[1].Text = ok ? clsInstallment.Money(schedule.TotalInterest) : "-";
            tileNote[1].Text = ok ? InstallmentCalc.MethodName(terms.Method) + (terms.Method == InstallmentMethod.NoInterest ? "" : "، " + clsInstallment.Percent(terms.AnnualRate) + " سالانه") : "";
            tileValue[2].Text = ok ? clsInstallment.Money(schedule.Total) : "-";
            // The grand total adds the prepayment and the amount settled before. For example,
            // installments 9,000,000, prepayment 2,000,000 and settled 1,000,000 show 13,000,000.
            tileNote[2].Text = ok ? "با پیش‌پرداخت: " + clsInstallment.Money(schedule.Total + pre + (invoice == null ? 0M : invoice.Settled)) : "";
            // The rate is rounded to two places, and "0.##" drops trailing zeros, so 27.50 is
            // shown as 27.5.
            tileValue[3].Text = ok ? clsDigits.Convert(Math.Round(schedule.EffectiveAnnualRate, 2).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "٪") : "-";
            tileNote[3].Text = ok ? "مرکب، از روی جریان واقعی اقساط" : "";
            lblReview.Text = clsDigits.Convert(string.Format("فاکتور فروش {0} برای {1}   •   پیش‌پرداخت {2}   •   مبلغ قابل تقسیط {3}.{4}",
                invoice.DocumentNumber, (invoice.CustomerName ?? "").Trim(), clsInstallment.Money(pre), clsInstallment.Money(terms.Principal),
                pre > 0 ? " با «ثبت اقساط» فرم دریافت پیش‌پرداخت باز می‌شود تا روش دریافت وجه را مشخص کنید." : ""));
        }

        /// <summary>
        /// Hands the invoice, settings, terms, the schedule built by Next's Recalculate, and the
        /// options to InstallmentSaveFlow.Run. If it does not report a save, the wizard stays open
        /// unchanged. On success it records the plan id, tells draft recovery, and closes with OK.
        /// saved is set first so OnFormClosing does not ask.
        /// </summary>
        private void SavePlan()
        {
            if (saved)
            {
                return;
            }
            InstallmentTerms terms = Terms();
            InstallmentPenalty mode = (InstallmentPenalty)Math.Max(0, cmbPenalty.SelectedIndex);
            InstallmentSaveResult result = InstallmentSaveFlow.Run(this, Text, new InstallmentSaveInput
            {
                Invoice = invoice,
                Settings = settings,
                Terms = terms,
                Schedule = schedule,
                ManualDates = null,
                PrePay = InstallmentUi.ParseMoney(txtPrePay),
                PenaltyMode = mode,
                PenaltyValue = InstallmentUi.ParseNumber(txtPenalty),
                GraceDays = (int)InstallmentUi.ParseNumber(txtGrace),
                Defer = chkDefer.Checked,
                Notify = chkNotify.Checked,
                SendPlan = chkSendPlan.Checked,
                Guarantee = txtNote.Text
            });
            if (!result.Saved)
            {
                return;
            }
            saved = true;
            SavedPlanId = result.PlanId;
            clsDraftRecovery.Saved(this);
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion

        #region کلید انتخاب‌گر و نیمه‌خودکار

        /// <summary>کلید انتخابگر: F2 ثبت، F3 فهرست فاکتور، Alt+چپ قبلی، Esc بستن.</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F2 works like Next on every step: it advances on steps 0–3 and saves only on the
            // last one.
            if (keyData == Keys.F2)
            {
                Next();
                return true;
            }
            if (keyData == Keys.F3 && step == 0)
            {
                PickInvoice();
                return true;
            }
            // PageUp is a second shortcut for going back besides Alt+Left.
            if (keyData == (Keys.Alt | Keys.Left) || keyData == Keys.PageUp)
            {
                Back();
                return true;
            }
            if (keyData == Keys.Escape)
            {
                Close();
                return true;
            }
            // Enter moves on unless a button has focus, a combo's list is open, or the grid has
            // focus. In the invoice box it is passed on so the box's KeyDown handler can load the
            // invoice and decide whether to advance.
            if (keyData == Keys.Enter && !(ActiveControl is Button) && !(ActiveControl is KitButton))
            {
                ComboBox combo = ActiveControl as ComboBox;
                if (combo == null || !combo.DroppedDown)
                {
                    if (!grdSchedule.ContainsFocus)
                    {
                        if (ActiveControl == txtInvoice)
                        {
                            return base.ProcessCmdKey(ref msg, keyData);
                        }
                        Next();
                        return true;
                    }
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Asks before discarding only when the user closes an unsaved wizard that has an invoice
        /// and is not switching to the full form. No is the default button. Any confirmed unsaved
        /// close with an invoice, including a switch, is reported to draft recovery.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!saved && !switching && DialogResult != DialogResult.OK && invoice != null && e.CloseReason == CloseReason.UserClosing)
            {
                if (AppMessageBox.Show(this, "اقساط ثبت نشده است. بدون ذخیره خارج می‌شوید؟", "خروج", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }
            if (!saved && invoice != null && !e.Cancel)
            {
                clsDraftRecovery.CloseConfirmed(this);
            }
            base.OnFormClosing(e);
        }

        #endregion

        #region بازیابی نشست

        /// <summary>فقط مرحله جاری نگه داشته می‌شود.</summary>
        string IDraftForm.SaveDraft()
        {
            // The step is written with invariant culture so LoadDraft can parse it back.
            return step.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An unparsable state leaves restoredStep at -1, and then AfterDraftRestore stays on the
        /// step OnLoad chose.
        /// </summary>
        void IDraftForm.LoadDraft(string state)
        {
            int value;
            if (int.TryParse(state, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                restoredStep = value;
            }
        }

        /// <summary>پس از برگردانیدن مقدارها: فاکتور باز می‌شود، محاسبه به‌روز می‌شود، مرحله قبلی می‌آید.</summary>
        internal void AfterDraftRestore()
        {
            // LoadInvoice resets the prepayment box to the default, so the restored text is saved
            // first and written back under filling to avoid a percent sync. The step is clamped by
            // GoStep, and with no loaded invoice the wizard falls back to step 0.
            if (invoiceId > 0 && (invoice == null || invoice.InvoiceID != invoiceId))
            {
                string pre = txtPrePay.Text;
                LoadInvoice(invoiceId, false);
                filling = true;
                txtPrePay.Text = pre;
                filling = false;
            }
            UpdateMethodUi();
            UpdatePenaltyUi();
            Recalculate();
            if (restoredStep >= 0)
            {
                GoStep(invoice == null ? 0 : restoredStep);
            }
        }

        /// <summary>خلاصه کوتاه برای نمایش در پرسش بازیابی.</summary>
        internal string DraftSummary()
        {
            // Joins the invoice and schedule parts with a Persian comma. The result is empty when
            // no invoice is loaded and no valid schedule exists.
            List<string> parts = new List<string>();
            if (invoice != null)
            {
                parts.Add("فاکتور " + invoice.DocumentNumber + "، " + (invoice.CustomerName ?? "").Trim());
            }
            if (schedule != null && schedule.Ok)
            {
                parts.Add(schedule.Lines.Count + " قسط، جمع " + clsInstallment.Money(schedule.Total));
            }
            return string.Join("، ", parts);
        }

        #endregion
    }
}
