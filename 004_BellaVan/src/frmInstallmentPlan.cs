/*
 * Turns a sales invoice's unpaid remainder into an installment schedule on one form. The user
 * picks or types an invoice and sets a prepayment, count, spacing, rounding, interest method and
 * late penalty, and the schedule, summary tiles, method comparison and chart are rebuilt as those
 * inputs change. Each change handler calls Recalculate, which reads the controls into an
 * InstallmentTerms through Terms, builds the schedule with InstallmentCalc, lays hand-edited
 * amounts over it and refills every result view. The filling and syncing flags mute the handlers
 * while code writes to controls, and manualDates and manualAmounts hold grid edits until an input
 * that reshapes the schedule changes. Saving hands the checked values to InstallmentSaveFlow, and
 * the draft interface stores only the hand edits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using BellaVan.Classes;
using BellaVan.Core;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>
    /// Form that converts one sales invoice to installments; it implements IDraftForm so hand edits
    /// to the schedule can be stored and restored as a draft.
    /// </summary>
    public class frmInstallmentPlan : frmJaltelin, IDraftForm
    {
        #region Constructor

        /// <summary>
        /// Rounding steps offered in cmbRound, in the same order as its items, so the selected
        /// index reads straight back in Terms; entry 0 means no rounding. ApplyDefaults looks up
        /// settings.RoundTo here and falls back to index 0 when the stored value is not one of
        /// these steps.
        /// </summary>
        static readonly decimal[] RoundValues = new decimal[] { 0, 10, 100, 1000, 10000, 100000, 1000000 };
        /// <summary>
        /// Interest methods in cmbMethod item order. The array index links the two both ways:
        /// CurrentMethod maps the combo index to a method, while ApplyDefaults and the comparison
        /// grid's click map a method back to an index with Array.IndexOf.
        /// </summary>
        static readonly InstallmentMethod[] Methods = new InstallmentMethod[]
        {
            InstallmentMethod.WithRas, InstallmentMethod.WithoutRas, InstallmentMethod.Bank, InstallmentMethod.Formula,
            InstallmentMethod.NoInterest
        };

        long invoiceId;                          // the sales invoice to convert; 0 until one is picked
        /// <summary>
        /// Defaults read by clsInstallment.LoadSettings in OnLoad. They set the initial field
        /// values, drive the suggested prepayment percentage and its rounding in LoadInvoice, and
        /// are passed on to the save flow.
        /// </summary>
        InstallmentSettings settings;
        clsInstallment.InvoiceCandidate invoice; // null while no invoice is chosen
        /// <summary>
        /// Last schedule built by Recalculate, with hand-edited amounts applied; null while no
        /// invoice is loaded. FillSchedule, FillTiles, the cell edit handler, SavePlan and
        /// PrintPreview all read it.
        /// </summary>
        InstallmentSchedule schedule;
        List<DateTime> manualDates;              // null = follow the formula
        /// <summary>
        /// placed marks that OnLoad's one-time setup has run and gates Recalculate; saved blocks a
        /// second save and the unsaved-exit prompt; filling mutes the change handlers while code
        /// writes to controls; syncing stops the prepayment amount and percent boxes from updating
        /// each other in a loop.
        /// </summary>
        bool placed, saved, filling, syncing;

        DocHeader header;
        DocChip chip;
        TextBox txtPlanNumber, txtInvoice, txtCustomer, txtNote;
        ObvaVo.Windows.Forms.MaskedTextBox mskPlanDate, mskFirstDue;
        Button btnPickInvoice;
        TextBox txtInvoiceAmount, txtPrior, txtPrePay, txtPrePayPercent, txtPrincipal;
        TextBox txtCount, txtInterval, txtRate, txtMonthlyRate, txtFormula, txtPenalty, txtGrace;
        ComboBox cmbUnit, cmbRound, cmbRemainder, cmbMethod, cmbFormulaTarget, cmbPenalty;
        CheckBox chkDefer;
        Label lblMethodHint;
        TableLayoutPanel formulaPanel;
        DataGridView grdSchedule, grdCompare;
        Panel cardSchedule;
        MultiColumnChart chart;
        Label lblMessage, lblScheduleSide;
        Button btnSave, btnPrint, btnCancel;

        /// <summary>
        /// Id of the plan returned by the save flow; set just before the form closes with
        /// DialogResult.OK.
        /// </summary>
        public long SavedPlanId { get; private set; }

        public long CurrentInvoiceId
        {
            // Before an invoice is loaded this returns the id given to the constructor (0 when
            // none); afterwards it returns the loaded invoice's id.
            get { return invoice == null ? invoiceId : invoice.InvoiceID; }
        }

        /// <summary>
        /// Opens with no invoice, so the user picks or types one in the header.
        /// </summary>
        public frmInstallmentPlan() : this(0L)
        {
        }

        public frmInstallmentPlan(long invoiceId)
        {
            // Kept so OnLoad can load this invoice once settings are read; a value of 0 skips that
            // load.
            this.invoiceId = invoiceId;
            ModernFields = false; // inherits runtime-created TextBoxes: keep them on System.Windows.Forms
            KeyPreview = true;
            Text = "تبدیل فاکتور به اقساط";

            var wa = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
            // Fits the form to the primary screen's working area: a 1280 x 1024 area gives 1260 x
            // 920, because the width is capped at area width minus 20 and the height at 920.
            ClientSize = new Size(Math.Min(1320, wa.Width - 20), Math.Min(920, wa.Height - 30));
            MinimumSize = new Size(1080, 700);
            StartPosition = FormStartPosition.CenterParent;
            BackColor = CheckFormKit.PageBack;
            ShowInTaskbar = false;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// Amounts typed into the schedule grid, keyed by installment number (ScheduleLine.No).
        /// BuildWithEdits lays them over each rebuilt schedule. Most input changes clear them, and
        /// count, interval, unit and first-due changes clear the manual dates as well.
        /// </summary>
        readonly Dictionary<int, decimal> manualAmounts = new Dictionary<int, decimal>(); // edited per-row amounts
        CheckBox chkNotify, chkSendPlan;

        protected override void OnLoad(EventArgs e)
        {
            // Runs the setup only on the first load. filling stays true throughout so the defaults
            // and the invoice written into the controls do not each start a recalculation; one
            // Recalculate follows at the end.
            if (!placed)
            {
                placed = true;
                filling = true;
                try
                {
                    // Schema and settings must be ready before ApplyDefaults, which reads settings
                    // for every field, and before LoadInvoice, which uses settings.PrePayPercent
                    // and RoundTo.
                    clsInstallment.EnsureSchema();
                    settings = clsInstallment.LoadSettings();
                    ApplyDefaults();
                    // The next plan number is shown at once and does not depend on the invoice.
                    ShowNextNumber();
                    if (invoiceId > 0)
                        LoadInvoice(invoiceId, true);
                }
                catch (Exception ex)
                {
                    // A failure is logged and shown in the footer, and the form stays open with
                    // whatever was applied before the error.
                    clsErrorLog.Write(ex, "بارگذاری تبدیل به اقساط");
                    ShowMessage("تنظیمات یا فاکتور خوانده نشد: " + ex.Message, true);
                }
                // Reset after the try/catch so the handlers work again even when loading failed.
                // The method and penalty panels are then brought in line with their combos and the
                // first schedule is built.
                filling = false;
                UpdateMethodUi();
                UpdatePenaltyUi();
                Recalculate();
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus goes to the invoice box when no invoice is loaded, otherwise to the prepayment
            // amount.
            if (invoice == null)
                DocHeader.FocusFirst(this, txtInvoice);
            else
                DocHeader.FocusFirst(this, txtPrePay);
        }

        /// <summary>
        /// One tooltip component shared by the guarantee note, the gradual-interest check box and
        /// the formula box.
        /// </summary>
        readonly ToolTip tips = new ToolTip();

        /// <summary>
        /// Value and note labels of the four summary tiles, filled through the out parameters of
        /// InstallmentUi.Tile in BuildLayout. Index 0 is the per-installment amount, 1 the total
        /// interest, 2 the total of installments and 3 the effective annual rate, which is the
        /// order FillTiles writes them in.
        /// </summary>
        Label[] tileValue = new Label[4], tileNote = new Label[4];

        #endregion

        #region Layout and events

        /// <summary>
        /// Builds every control once, from the constructor: the header, three parameter cards
        /// across the top, the editable schedule grid on the left, the tiles, comparison and chart
        /// on the right, then the footer buttons and action menu. WireEvents runs last, after every
        /// control it refers to exists.
        /// </summary>
        void BuildLayout()
        {
            var accent = InstallmentUi.Accent;

            // --- Header: invoice picker and dates ----------------------------------------------------
            txtPlanNumber = new TextBox { ReadOnly = true, TabStop = false, TextAlign = HorizontalAlignment.Center };
            mskPlanDate = InstallmentUi.DateBox();
            txtInvoice = InstallmentUi.NumberBox(18);
            // Same action as F3 in ProcessCmdKey; PickInvoice does nothing once the invoice box is
            // read-only.
            btnPickInvoice = new KitButton("انتخاب فاکتور", "F3", "\uE721", false, accent) { Width = 150 };
            btnPickInvoice.Click += delegate { PickInvoice(); };
            txtCustomer = new TextBox { ReadOnly = true, TabStop = false, RightToLeft = RightToLeft.Yes };
            txtNote = new TextBox { RightToLeft = RightToLeft.Yes, MaxLength = 400 };
            tips.SetToolTip(txtNote, "ضمانت (چک، سفته، ضامن) و هر توضیح دیگر؛ در چاپ جدول اقساط می\u200Cآید.");

            header = new DocHeader(Text, "پیش\u200Cپرداخت، روش سود و جدول اقساط فاکتور فروش", "\uE787", accent);
            header.AddDocField("شماره پرونده", txtPlanNumber);
            header.AddDocField("تاریخ تبدیل", mskPlanDate);
            header.AddField("فاکتور فروش", txtInvoice, 110);
            header.AddField("", btnPickInvoice, 150);
            header.AddField("طرف حساب", txtCustomer, 250);
            header.AddField("ضمانت / توضیحات", txtNote, 0);
            chip = new DocChip();
            header.SetTrailing(chip, 0);

            // --- Card 1: amount and settlements ------------------------------------------------------
            var cardAmount = InstallmentUi.Card("مبلغ و پیش\u200Cپرداخت");
            var amountGrid = InstallmentUi.FieldGrid(cardAmount, 2, 3);
            txtInvoiceAmount = InstallmentUi.ReadOnlyBox(false);
            txtPrior = InstallmentUi.ReadOnlyBox(false);
            txtPrePay = InstallmentUi.MoneyBox();
            txtPrePayPercent = InstallmentUi.NumberBox(6);
            txtPrincipal = InstallmentUi.ReadOnlyBox(true);
            txtPrincipal.ForeColor = accent;
            InstallmentUi.Field(amountGrid, "مبلغ فاکتور", txtInvoiceAmount, 0, 0, 1);
            InstallmentUi.Field(amountGrid, "دریافت\u200Cشده قبلی", txtPrior, 1, 0, 1);
            InstallmentUi.Field(amountGrid, "پیش\u200Cپرداخت (مبلغ)", txtPrePay, 0, 1, 1);
            InstallmentUi.Field(amountGrid, "پیش\u200Cپرداخت (درصد)", txtPrePayPercent, 1, 1, 1);
            InstallmentUi.Field(amountGrid, "مبلغ قابل تقسیط", txtPrincipal, 0, 2, 1);
            chkNotify = InstallmentUi.Check("یادآوری اقساط به مشتری", true);
            chkSendPlan = InstallmentUi.Check("ارسال خلاصه به مشتری", true);
            InstallmentUi.CheckCell(amountGrid, 1, 2, 1, chkNotify, chkSendPlan);

            // --- Card 2: installments and due dates --------------------------------------------------
            var cardDates = InstallmentUi.Card("تعداد و سررسید اقساط");
            var datesGrid = InstallmentUi.FieldGrid(cardDates, 6, 3);
            txtCount = InstallmentUi.NumberBox(3);
            txtInterval = InstallmentUi.NumberBox(3);
            cmbUnit = InstallmentUi.Combo("ماه", "روز");
            mskFirstDue = InstallmentUi.DateBox();
            // Item text follows RoundValues one to one: 0 shows as the no-rounding text and the
            // rest as formatted amounts, so cmbRound.SelectedIndex indexes RoundValues directly.
            cmbRound = InstallmentUi.Combo(RoundValues.Select(v => v == 0 ? "بدون گرد کردن" : clsInstallment.Money(v)).ToArray());
            // Index 0 puts the rounding difference on the last installment and index 1 on the
            // first; Terms turns index 1 into RemainderOnFirst.
            cmbRemainder = InstallmentUi.Combo("آخرین قسط", "اولین قسط");
            chkDefer = InstallmentUi.Check("سود تدریجی (با دریافت قسط)", false);
            tips.SetToolTip(chkDefer, "روشن: سود اول در حساب «سود تحقق\u200Cنیافته» می\u200Cماند و با دریافت هر قسط سهم سود همان قسط به درآمد منتقل می\u200Cشود.\nخاموش: همه سود هنگام تبدیل درآمد می\u200Cشود.");
            InstallmentUi.Field(datesGrid, "تعداد اقساط", txtCount, 0, 0, 2);
            InstallmentUi.Field(datesGrid, "فاصله اقساط", txtInterval, 2, 0, 2);
            InstallmentUi.Field(datesGrid, "واحد فاصله", cmbUnit, 4, 0, 2);
            InstallmentUi.Field(datesGrid, "سررسید قسط اول", mskFirstDue, 0, 1, 3);
            InstallmentUi.Field(datesGrid, "گرد کردن مبلغ هر قسط", cmbRound, 3, 1, 3);
            InstallmentUi.Field(datesGrid, "اختلاف گرد کردن در", cmbRemainder, 0, 2, 3);
            InstallmentUi.CheckCell(datesGrid, 3, 2, 3, chkDefer);

            // --- Card 3: method ----------------------------------------------------------------------
            var cardMethod = InstallmentUi.Card("روش محاسبه سود و جریمه");
            var methodGrid = InstallmentUi.FieldGrid(cardMethod, 6, 3);
            // Item names come from Methods in its order, which keeps the combo index equal to the
            // Methods index.
            cmbMethod = InstallmentUi.Combo(Methods.Select(InstallmentCalc.MethodName).ToArray());
            txtRate = InstallmentUi.NumberBox(8);
            txtMonthlyRate = InstallmentUi.ReadOnlyBox(false);
            txtFormula = new TextBox
                {
                    RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Left, MaxLength = 500,
                    Font = new Font("Consolas", 10F)
                };
            tips.SetToolTip(txtFormula, "متغیرها: P یا مبلغ (مبلغ قابل تقسیط)، N یا تعداد، R یا نرخ (درصد سالانه)، r یا نرخ_ماهانه (R÷۱۲۰۰)، M یا فاصله (ماه)، D یا مهلت (ماه تا قسط اول)، T یا مدت (ماه تا آخرین قسط)، Ras یا راس.   عملگرها: + − × ÷ ^ و پرانتز؛ تابع\u200Cها: round، floor، ceil، min، max، pow، abs، sqrt.   نمونه سود با راس: P*R*(N+1)/2400   نمونه قسط بانکی (خروجی «مبلغ هر قسط»): P*r*(1+r)^N/((1+r)^N-1)");
            cmbFormulaTarget = InstallmentUi.Combo("سود کل", "مبلغ هر قسط");
            // Items follow the penalty modes in this order. ApplyDefaults, UpdatePenaltyUi,
            // SavePlan and PenaltyText convert between the combo index and InstallmentPenalty by
            // casting, so this order must match the enum's numeric values.
            cmbPenalty = InstallmentUi.Combo(new[] { InstallmentPenalty.None, InstallmentPenalty.MonthlyPercent,
                                                        InstallmentPenalty.DailyAmount, InstallmentPenalty.OncePercent }
                .Select(InstallmentCalc.PenaltyName).ToArray());
            txtPenalty = InstallmentUi.NumberBox(14);
            txtGrace = InstallmentUi.NumberBox(3);
            InstallmentUi.Field(methodGrid, "روش محاسبه سود", cmbMethod, 0, 0, 4);
            InstallmentUi.Field(methodGrid, "نرخ سود سالانه (٪)", txtRate, 4, 0, 2);
            InstallmentUi.Field(methodGrid, "نرخ ماهانه", txtMonthlyRate, 0, 1, 2);
            // The formula editor and the method hint label share this one cell; UpdateMethodUi
            // shows the panel for the Formula method and the hint for every other method.
            var formulaCell = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Margin = new Padding(0) };
            formulaPanel = new TableLayoutPanel
                {
                    Dock = DockStyle.Fill, BackColor = Color.White, RightToLeft = RightToLeft.Yes,
                    ColumnCount = 2, RowCount = 1, Margin = new Padding(0), Visible = false
                };
            formulaPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 68F));
            formulaPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 32F));
            formulaPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            formulaPanel.Controls.Add(new FieldHost("فرمول (راهنما روی کادر)", txtFormula), 0, 0);
            formulaPanel.Controls.Add(new FieldHost("خروجی فرمول", cmbFormulaTarget), 1, 0);
            formulaCell.Controls.Add(formulaPanel);
            lblMethodHint = InstallmentUi.Info(8.25F);
            lblMethodHint.Dock = DockStyle.Fill;
            lblMethodHint.Padding = new Padding(4, 6, 6, 0);
            formulaCell.Controls.Add(lblMethodHint);
            methodGrid.Controls.Add(formulaCell, 2, 1);
            methodGrid.SetColumnSpan(formulaCell, 4);
            InstallmentUi.Field(methodGrid, "جریمه تأخیر", cmbPenalty, 0, 2, 2);
            InstallmentUi.Field(methodGrid, "مقدار جریمه", txtPenalty, 2, 2, 2);
            InstallmentUi.Field(methodGrid, "مهلت بدون جریمه (روز)", txtGrace, 4, 2, 2);

            // --- Parameters column (right) -----------------------------------------------------------
            var paramColumn = new TableLayoutPanel
                {
                    Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes,
                    ColumnCount = 3, RowCount = 1, Margin = new Padding(0)
                };
            paramColumn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 29F));
            paramColumn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33F));
            paramColumn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 38F));
            paramColumn.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            paramColumn.Controls.Add(cardAmount, 0, 0);
            paramColumn.Controls.Add(cardDates, 1, 0);
            paramColumn.Controls.Add(cardMethod, 2, 0);

            // --- Schedule card (left, widest) ---------------------------------------------------------
            lblScheduleSide = new Label();
            cardSchedule = CheckFormKit.Card("جدول اقساط", lblScheduleSide, accent);
            lblScheduleSide.Width = 520;
            grdSchedule = CheckFormKit.Grid();
            // Only the due date and amount columns stay editable; the others are set read-only
            // below, and ScheduleCellEndEdit ignores any other column.
            grdSchedule.ReadOnly = false;
            grdSchedule.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            InstallmentUi.NumberColumn(grdSchedule, "clmNo", "قسط", 50).ReadOnly = true;
            InstallmentUi.NumberColumn(grdSchedule, "clmDue", "سررسید (قابل تغییر)", 120);
            InstallmentUi.NumberColumn(grdSchedule, "clmDay", "روز", 80).ReadOnly = true;
            InstallmentUi.NumberColumn(grdSchedule, "clmAmount", "مبلغ قسط (قابل تغییر)", 140);
            InstallmentUi.NumberColumn(grdSchedule, "clmPrincipal", "اصل", 120).ReadOnly = true;
            InstallmentUi.NumberColumn(grdSchedule, "clmInterest", "سود", 110).ReadOnly = true;
            InstallmentUi.NumberColumn(grdSchedule, "clmBalance", "مانده بعد از قسط", 130).ReadOnly = true;
            grdSchedule.Columns["clmBalance"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grdSchedule.Columns["clmDue"].DefaultCellStyle.BackColor = Color.FromArgb(250, 250, 255);
            grdSchedule.Columns["clmAmount"].DefaultCellStyle.BackColor = Color.FromArgb(250, 250, 255);
            grdSchedule.CellEndEdit += ScheduleCellEndEdit;
            grdSchedule.CellBeginEdit += delegate(object s, DataGridViewCellCancelEventArgs e)
                {
                    // When a cell opens for editing, its text is passed through
                    // InstallmentUi.Latin and stripped of thousands separators, so the user edits
                    // a plain value instead of the formatted text FillSchedule wrote.
                    var cell = grdSchedule.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    cell.Value = InstallmentUi.Latin(Convert.ToString(cell.Value)).Replace(",", "");
                };
            // Grid conversion errors are swallowed; typed values are checked in
            // ScheduleCellEndEdit instead, which reports bad input in the footer.
            grdSchedule.DataError += delegate(object s, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            CheckFormKit.CardBody(cardSchedule).Controls.Add(grdSchedule);

            // --- Comparison and chart ------------------------------------------------------------------
            var sideColumn = new TableLayoutPanel
                {
                    Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes,
                    ColumnCount = 2, RowCount = 2, Margin = new Padding(0)
                };
            sideColumn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            sideColumn.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            sideColumn.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            sideColumn.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            string[] tileTitles = { "مبلغ هر قسط", "سود کل", "جمع اقساط", "نرخ مؤثر سالانه" };
            // Lays the four tiles out two by two: n % 2 gives the column and n / 2 the row, so
            // tiles 0 and 1 fill the first row and tiles 2 and 3 the second. Only tile 0 gets true
            // as the last argument.
            for (int n = 0; n < 4; n++)
                sideColumn.Controls.Add(InstallmentUi.Tile(tileTitles[n], out tileValue[n], out tileNote[n], n == 0),
                    n % 2, n / 2);

            var cardCompare = CheckFormKit.Card("همین مبلغ و نرخ با هر روش",
                new Label { Text = "برای انتخاب روش روی ردیف کلیک کنید", Width = 200 }, accent);
            grdCompare = CheckFormKit.Grid();
            grdCompare.TabStop = false;
            CheckFormKit.AddColumn(grdCompare, "clmMethod", "روش", 120).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            InstallmentUi.NumberColumn(grdCompare, "clmEach", "هر قسط", 105);
            InstallmentUi.NumberColumn(grdCompare, "clmInterest", "سود کل", 105);
            InstallmentUi.NumberColumn(grdCompare, "clmRate", "نرخ مؤثر", 70);
            grdCompare.RowTemplate.Height = 28;
            grdCompare.CellClick += delegate(object s, DataGridViewCellEventArgs e)
                {
                    // Clicking a comparison row selects its method in cmbMethod, whose change
                    // handler updates the method panel and recalculates. The header row (index -1)
                    // and rows whose Tag holds no method are ignored.
                    if (e.RowIndex < 0) return;
                    var method = grdCompare.Rows[e.RowIndex].Tag;
                    if (method is InstallmentMethod)
                        cmbMethod.SelectedIndex = Array.IndexOf(Methods, (InstallmentMethod)method);
                };
            CheckFormKit.CardBody(cardCompare).Controls.Add(grdCompare);

            var cardChart = CheckFormKit.Card("سهم اصل و سود هر قسط (کلیک: رفتن به قسط)", null, accent);
            chart = new MultiColumnChart { Dock = DockStyle.Fill, Stacked = true };
            chart.PointClicked += delegate(object s, int idx)
                {
                    // Chart points are added in the same loop as grid rows in FillSchedule, so a
                    // point index is also a row index, and the bounds check covers an index
                    // outside the grid. The scroll keeps up to two rows above the chosen one in
                    // view: clicking point 5 shows row 3 at the top.
                    if (idx >= 0 && idx < grdSchedule.Rows.Count)
                    {
                        grdSchedule.ClearSelection();
                        grdSchedule.Rows[idx].Selected = true;
                        grdSchedule.FirstDisplayedScrollingRowIndex = Math.Max(0, idx - 2);
                    }
                };
            CheckFormKit.CardBody(cardChart).Controls.Add(chart);

            var sideTabs = new BellaVan.Forms_Report.StatsTabs { Dock = DockStyle.Fill, Margin = new Padding(0, 4, 0, 0) };
            sideTabs.Add("مقایسه روش\u200Cها", '\uE8FD', accent);
            sideTabs.Add("نمودار اصل و سود", '\uE9D9', InstallmentUi.InterestColor);
            var sideDeck = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Margin = new Padding(0) };
            cardCompare.Dock = cardChart.Dock = DockStyle.Fill;
            cardCompare.Margin = cardChart.Margin = new Padding(0);
            sideDeck.Controls.Add(cardCompare); sideDeck.Controls.Add(cardChart);
            cardChart.Visible = false;
            // The two cards are stacked full-size in sideDeck, so switching tabs only changes
            // which one is visible.
            sideTabs.SelectedChanged += delegate
                {
                    cardCompare.Visible = sideTabs.SelectedIndex == 0;
                    cardChart.Visible = sideTabs.SelectedIndex == 1;
                };

            var results = new TableLayoutPanel
                {
                    Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes,
                    ColumnCount = 1, RowCount = 3, Margin = new Padding(4, 0, 0, 0)
                };
            results.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            // Fixed heights: 168 pixels for the tile grid and 42 for the tab strip; the comparison
            // or chart card takes the rest.
            results.RowStyles.Add(new RowStyle(SizeType.Absolute, 168F));
            results.RowStyles.Add(new RowStyle(SizeType.Absolute, 42F));
            results.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            results.Controls.Add(sideColumn, 0, 0);
            results.Controls.Add(sideTabs, 0, 1);
            results.Controls.Add(sideDeck, 0, 2);

            // --- Assemble the body ----------------------------------------------------------------
            var body = new TableLayoutPanel
                {
                    Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes,
                    ColumnCount = 2, RowCount = 1, Margin = new Padding(0)
                };
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 58F));
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 42F));
            body.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            cardSchedule.Margin = new Padding(4, 4, 0, 8);
            body.Controls.Add(cardSchedule, 0, 0);
            body.Controls.Add(results, 1, 0);

            var workArea = new TableLayoutPanel
                {
                    Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack,
                    ColumnCount = 1, RowCount = 2, Padding = new Padding(10, 2, 10, 0)
                };
            workArea.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            // The parameter cards get a fixed 260-pixel band, and the schedule and results body
            // stretches with the form.
            workArea.RowStyles.Add(new RowStyle(SizeType.Absolute, 260F));
            workArea.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            workArea.Controls.Add(paramColumn, 0, 0);
            workArea.Controls.Add(body, 0, 1);

            // --- Footer ------------------------------------------------------------------------------
            lblMessage = new Label();
            btnSave = CheckFormKit.NewButton("ثبت اقساط" + Environment.NewLine + "(F2)", true);
            btnSave.Name = "btnSaveInstallmentPlan";
            btnSave.Width = 150;
            btnSave.Click += delegate { SavePlan(); };
            btnPrint = CheckFormKit.NewButton("پیش\u200Cنمایش دفترچه" + Environment.NewLine + "(F4)", false);
            btnPrint.Name = "btnPrintInstallmentPlan";
            btnPrint.Width = 150;
            btnPrint.Click += delegate { PrintPreview(); };
            btnCancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            btnCancel.Name = "btnCancelInstallmentPlan";
            btnCancel.Width = 130;
            btnCancel.Click += delegate { Close(); };
            Controls.Add(workArea);
            var footer = CheckFormKit.Footer(lblMessage, btnSave, btnPrint, btnCancel);
            Controls.Add(footer);

            // The header comes last so its controls sit first in the tab order.
            Controls.Add(header);
            header.MakeFirstInTabOrder();

            // Attaches the footer buttons to the shared document action menu; Describe gives the
            // menu text for Save and Print and an empty string for Cancel.
            var actions = clsDocActions.AttachFooter(this, footer, btnCancel, btnSave, btnPrint);
            actions.Title = () => "کارهای تبدیل به اقساط";
            actions.Accent = accent;
            actions.Describe = b => b == btnSave ? "ثبت پرونده اقساط، سند سود و دریافت پیش\u200Cپرداخت"
                : b == btnPrint ? "پیش\u200Cنمایش و چاپ دفترچه اقساط (مشخصات، جدول و برگه هر قسط) برای امضای مشتری" : "";
            actions.Extras.Add(new clsDocActions.Extra
                {
                    Title = "بازگشت به محاسبه خودکار جدول",
                    Description = "تاریخ\u200Cها و مبلغ\u200Cهایی که دستی در جدول عوض شده\u200Cاند پاک شوند", Glyph = "\uE777",
                    Visible = () => manualDates != null || manualAmounts.Count > 0,
                    Run = delegate { ClearManual(); Recalculate(); }
                });
            // GoWizard asks for confirmation and then closes this form with SwitchToWizard set.
            actions.Extras.Add(new clsDocActions.Extra
                {
                    Title = "حالت ویزارد (مرحله\u200Cبه\u200Cمرحله)",
                    Description = "همین فاکتور را با ویزارد پنج\u200Cمرحله\u200Cای تبدیل کنید؛ مقدارهای وارد\u200Cشده در این فرم از نو پرسیده می\u200Cشود",
                    Glyph = "\uE8FD", Run = GoWizard
                });
            actions.Extras.Add(new clsDocActions.Extra
                {
                    Title = "راهنمای فرمول دلخواه", Description = "متغیرها، تابع\u200Cها و نمونه فرمول\u200Cها", Glyph = "\uE897",
                    Run = delegate
                        {
                            // The help text uses triple spaces between sections; replacing them
                            // with blank lines turns it into paragraphs for the message box.
                            AppMessageBox.Show(this, clsDigits.Convert(
                                "متغیرها: P یا مبلغ (مبلغ قابل تقسیط)، N یا تعداد، R یا نرخ (درصد سالانه)، r یا نرخ_ماهانه (R÷۱۲۰۰)، M یا فاصله (ماه)، D یا مهلت (ماه تا قسط اول)، T یا مدت (ماه تا آخرین قسط)، Ras یا راس.   عملگرها: + − × ÷ ^ و پرانتز؛ تابع\u200Cها: round، floor، ceil، min، max، pow، abs، sqrt.   نمونه سود با راس: P*R*(N+1)/2400   نمونه قسط بانکی (خروجی «مبلغ هر قسط»): P*r*(1+r)^N/((1+r)^N-1)"
                                    .Replace("   ", "\n\n")), "فرمول دلخواه", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                });
            actions.AddTo(header);

            WireEvents();
        }

        void WireEvents()
        {
            // recalc handles inputs that move the due dates or change the number of rows, so it
            // drops both the manual dates and the manual amounts. soft handles inputs that change
            // amounts or interest, so it keeps hand-set dates and drops only the amounts. Both do
            // nothing while filling is set.
            EventHandler recalc = delegate { if (!filling) { ClearManual(); Recalculate(); } };
            EventHandler soft = delegate { if (!filling) { manualAmounts.Clear(); Recalculate(); } };

            txtCount.TextChanged += recalc;
            txtInterval.TextChanged += recalc;
            cmbUnit.SelectedIndexChanged += recalc;
            mskFirstDue.TextChanged += recalc;
            mskPlanDate.TextChanged += soft;
            cmbRound.SelectedIndexChanged += soft;
            cmbRemainder.SelectedIndexChanged += soft;
            // UpdateMethodUi runs even while filling, so the formula panel follows the combo when
            // ApplyDefaults sets it; only the recalculation inside soft checks filling.
            cmbMethod.SelectedIndexChanged += delegate { UpdateMethodUi(); soft(null, null); };
            txtRate.TextChanged += soft;
            txtFormula.TextChanged += soft;
            cmbFormulaTarget.SelectedIndexChanged += soft;
            txtFormula.Enter += delegate
                {
                    ShowMessage("متغیرها: P یا مبلغ (مبلغ قابل تقسیط)، N یا تعداد، R یا نرخ (درصد سالانه)، r یا نرخ_ماهانه (R÷۱۲۰۰)، M یا فاصله (ماه)، D یا مهلت (ماه تا قسط اول)، T یا مدت (ماه تا آخرین قسط)، Ras یا راس.   عملگرها: + − × ÷ ^ و پرانتز؛ تابع\u200Cها: round، floor، ceil، min، max، pow، abs، sqrt.   نمونه سود با راس: P*R*(N+1)/2400   نمونه قسط بانکی (خروجی «مبلغ هر قسط»): P*r*(1+r)^N/((1+r)^N-1)", false);
                };
            cmbPenalty.SelectedIndexChanged += delegate { UpdatePenaltyUi(); };
            // Typing changes the amount or the percentage, never both: each leads the other.
            txtPrePay.TextChanged += delegate
                {
                    // The percent is rewritten only while the user types here (focus inside this
                    // box) and the percent handler is not the writer. When syncing is set, as when
                    // that handler fills this box, only the schedule is rebuilt. Example: a
                    // remaining 8,000,000 with 2,000,000 typed shows 25.
                    if (filling)
                        return;
                    if (!syncing && txtPrePay.ContainsFocus)
                    {
                        syncing = true;
                        decimal inv = invoice == null ? 0 : invoice.Remaining;
                        decimal amount = InstallmentUi.ParseMoney(txtPrePay);
                        txtPrePayPercent.Text = inv > 0 && amount > 0
                            ? InstallmentUi.NumberText(Math.Round(amount * 100 / inv, 2)) : "";
                        syncing = false;
                    }
                    manualAmounts.Clear();
                    Recalculate();
                };
            txtPrePayPercent.TextChanged += delegate
                {
                    // Reacts only to the user's typing: it returns while code is filling, while
                    // the amount handler is writing the percent, or when focus is elsewhere. The
                    // percent is clamped to 0..100 and turned into an amount rounded to
                    // clsInstallment.Decimals; 30 on a remaining 8,000,000 writes 2,400,000 into
                    // the amount box.
                    if (filling || syncing || !txtPrePayPercent.ContainsFocus)
                        return;
                    syncing = true;
                    decimal inv = invoice == null ? 0 : invoice.Remaining;
                    decimal pct = Math.Max(0, Math.Min(100, InstallmentUi.ParseNumber(txtPrePayPercent)));
                    InstallmentUi.SetMoney(txtPrePay,
                        InstallmentCalc.Round(inv * pct / 100, clsInstallment.Decimals));
                    syncing = false;
                    manualAmounts.Clear();
                    Recalculate();
                };
            txtInvoice.KeyDown += delegate(object s, KeyEventArgs e)
                {
                    // Enter loads the typed invoice number, and SuppressKeyPress keeps the key
                    // from reaching the box. ProcessCmdKey lets Enter through to this box instead
                    // of moving focus.
                    if (e.KeyCode == Keys.Return)
                    {
                        e.SuppressKeyPress = true;
                        LoadInvoiceByNumber();
                    }
                };
            // Leaving the box also loads. LoadInvoiceByNumber returns early when that number is
            // already loaded, so Enter followed by Tab loads once.
            txtInvoice.Leave += delegate { LoadInvoiceByNumber(); };
        }

        #endregion

        #region Invoice and settings

        /// <summary>
        /// Writes every parameter control from settings. OnLoad calls it while filling is set, so
        /// none of these writes starts a recalculation.
        /// </summary>
        void ApplyDefaults()
        {
            clsDateInput.SetDate(mskPlanDate, clsPublic.DefaultInputDate);
            txtCount.Text = clsDigits.Convert(settings.Count.ToString(CultureInfo.InvariantCulture));
            txtInterval.Text = clsDigits.Convert(settings.Interval.ToString(CultureInfo.InvariantCulture));
            cmbUnit.SelectedIndex = settings.Unit == InstallmentUnit.Day ? 1 : 0;
            // Must follow the plan date, interval and unit, because the suggested first due date
            // is computed from those three controls.
            SetFirstDueDefault();
            int roundIndex = Array.IndexOf(RoundValues, settings.RoundTo);
            cmbRound.SelectedIndex = roundIndex < 0 ? 0 : roundIndex;
            // Any value of RemainderOnFirst other than false selects index 1, the first
            // installment.
            cmbRemainder.SelectedIndex = settings.RemainderOnFirst != false ? 1 : 0;
            int methodIndex = Array.IndexOf(Methods, settings.Method);
            cmbMethod.SelectedIndex = methodIndex < 0 ? 0 : methodIndex;
            txtRate.Text = InstallmentUi.NumberText(settings.AnnualRate);
            txtFormula.Text = settings.Formula;
            cmbFormulaTarget.SelectedIndex = settings.FormulaTarget == InstallmentFormulaTarget.Installment ? 1 : 0;
            // Casts the penalty mode straight to the combo index, relying on the item order set in
            // BuildLayout.
            cmbPenalty.SelectedIndex = (byte)settings.PenaltyMode;
            // A zero penalty value shows as an empty box rather than 0.
            txtPenalty.Text = settings.PenaltyValue == 0 ? "" : InstallmentUi.NumberText(settings.PenaltyValue);
            txtGrace.Text = clsDigits.Convert(settings.GraceDays.ToString(CultureInfo.InvariantCulture));
            chkDefer.Checked = settings.DeferInterest;
            // Customer reminders start switched on every time; the plan summary option follows
            // settings.NotifyEnabled.
            chkNotify.Checked = true;
            chkSendPlan.Checked = settings.NotifyEnabled;
        }

        // Suggested from the plan date and the interval.
        void SetFirstDueDefault()
        {
            DateTime baseDate;
            // An unreadable plan date falls back to the default input date, and an empty or zero
            // interval counts as 1. Unit index 1 adds the interval as days, so interval 30 gives
            // the plan date plus 30 days; otherwise the months are added through
            // InstallmentCalc.AddPersianMonths.
            if (!InstallmentUi.ReadDate(mskPlanDate, out baseDate))
                baseDate = clsPublic.DefaultInputDate;
            int interval = Math.Max(1, (int)InstallmentUi.ParseNumber(txtInterval));
            DateTime due = cmbUnit.SelectedIndex == 1
                ? baseDate.AddDays(interval) : InstallmentCalc.AddPersianMonths(baseDate, interval);
            clsDateInput.SetDate(mskFirstDue, due);
        }

        /// <summary>
        /// Shows the next plan number as the highest PlanNumber in TblInstallmentPlan plus one, or
        /// 1 on an empty table through ISNULL. It is read before saving, and SavePlan reads it
        /// again after a save that did not go through.
        /// </summary>
        void ShowNextNumber()
        {
            long next = Db.Read(db =>
                db.ExecuteQuery<long>("SELECT ISNULL(MAX(PlanNumber), 0) + 1 FROM dbo.TblInstallmentPlan").First());
            txtPlanNumber.Text = clsDigits.Convert(next.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Switches the shared method cell between the formula editor and the hint text, and
        /// disables the rate box for the no-interest method, whose rate Terms forces to 0 anyway.
        /// </summary>
        void UpdateMethodUi()
        {
            var method = CurrentMethod;
            bool formula = method == InstallmentMethod.Formula;
            formulaPanel.Visible = formula;
            lblMethodHint.Visible = !formula;
            lblMethodHint.Text = InstallmentCalc.MethodHint(method);
            txtRate.Enabled = method != InstallmentMethod.NoInterest;
        }

        void UpdatePenaltyUi()
        {
            // Math.Max turns index -1 (no selection) into the first mode. The value and grace
            // boxes are disabled for no penalty, and the value caption names what the number
            // means: a daily amount, a monthly percentage or a one-off percentage.
            var mode = (InstallmentPenalty)Math.Max(0, cmbPenalty.SelectedIndex);
            txtPenalty.Enabled = txtGrace.Enabled = mode != InstallmentPenalty.None;
            var host = txtPenalty.Parent as FieldHost;
            if (host != null)
                host.Caption.Text = mode == InstallmentPenalty.DailyAmount ? "مبلغ جریمه هر روز"
                    : (mode == InstallmentPenalty.None ? "مقدار جریمه" : "درصد جریمه" + (mode == InstallmentPenalty.MonthlyPercent ? " ماهانه" : ""));
        }

        InstallmentMethod CurrentMethod
        {
            // Index -1 (no selection) falls back to the first entry of Methods.
            get { return Methods[Math.Max(0, cmbMethod.SelectedIndex)]; }
        }

        #endregion

        #region Invoice loading

        void LoadInvoiceByNumber()
        {
            long number;
            // Reads the invoice box as a document number after InstallmentUi.Latin; text that is
            // not a positive whole number is ignored without a message. A number that is already
            // loaded is not reloaded, so the prepayment and hand edits survive leaving the box.
            if (!long.TryParse(InstallmentUi.Latin(txtInvoice.Text).Trim(), out number) || number <= 0)
                return;
            if (invoice != null && invoice.DocumentNumber == number)
                return;
            // The lookup by document number only supplies the id; LoadInvoice reloads the invoice
            // by id and runs its own checks.
            var found = clsInstallment.InvoiceByNumber(number);
            if (found == null)
            {
                ShowMessage("فاکتور فروش شماره " + clsDigits.Convert(number.ToString()) + " پیدا نشد.", true);
                return;
            }
            LoadInvoice(found.InvoiceID, false);
        }

        /// <summary>
        /// Loads an invoice by id and fills the invoice fields, the suggested prepayment and the
        /// header chip. An invoice that is not found, is already converted, or whose customer
        /// account the user may not use is refused with a footer message, and the current state
        /// stays as it was. initial is true only when the form was opened on this invoice.
        /// </summary>
        void LoadInvoice(long id, bool initial)
        {
            var candidate = clsInstallment.Invoice(id);
            if (candidate == null)
            {
                ShowMessage("فاکتور فروش پیدا نشد؛ شاید اصلاح یا حذف شده است.", true);
                return;
            }
            if (candidate.Converted)
            {
                ShowMessage("فاکتور فروش " + clsDigits.Convert(candidate.DocumentNumber.ToString())
                    + " قبلاً به اقساط تبدیل شده است؛ از «مدیریت اقساط» آن را ببینید.", true);
                return;
            }
            if (!clsAccess.CanUseAccount(candidate.CustomerID))
            {
                ShowMessage("به حساب این شخص دسترسی ندارید.", true);
                return;
            }

            // The incoming filling value is saved and restored because OnLoad calls this while
            // filling is already set; only a call made outside filling recalculates at the end.
            bool was = filling;
            filling = true;
            invoice = candidate;
            invoiceId = candidate.InvoiceID;
            // The box shows the document number, not the id, and LoadInvoiceByNumber compares
            // against that number.
            txtInvoice.Text = clsDigits.Convert(candidate.DocumentNumber.ToString(CultureInfo.InvariantCulture));
            txtCustomer.Text = (candidate.CustomerName ?? "").Trim();
            InstallmentUi.SetMoney(txtInvoiceAmount, candidate.TotalAmount);
            txtInvoiceAmount.Text = clsInstallment.Money(candidate.TotalAmount);
            txtPrior.Text = clsInstallment.Money(candidate.Settled);
            // Suggests a prepayment of settings.PrePayPercent of the remaining amount, floored to
            // the rounding step. Example: remaining 10,350,000 at 20% gives 2,070,000; with
            // RoundTo 100,000 that floors to 2,000,000, and the percent box then shows 19.32.
            decimal suggested = InstallmentCalc.Round(candidate.Remaining * settings.PrePayPercent / 100,
                clsInstallment.Decimals);
            if (settings.RoundTo > 0 && suggested > 0)
                suggested = Math.Floor(suggested / settings.RoundTo) * settings.RoundTo;
            InstallmentUi.SetMoney(txtPrePay, suggested);
            txtPrePayPercent.Text = candidate.Remaining > 0 && suggested > 0
                ? InstallmentUi.NumberText(Math.Round(suggested * 100 / candidate.Remaining, 2)) : "";
            chip.SetText("فاکتور " + clsDigits.Convert(candidate.DocumentNumber.ToString()) + " • "
                + clsInstallment.Date(candidate.InvoiceDate) + " • مانده " + clsInstallment.Money(candidate.Remaining),
                InstallmentUi.AccentSoft, InstallmentUi.Accent);
            header.DoLayout();
            // When the form opens on a given invoice, the picker is disabled so the screen cannot
            // wander to a different invoice.
            txtInvoice.ReadOnly = initial;
            btnPickInvoice.Enabled = !initial;
            // Hand edits belong to the schedule of the previous invoice, so they are dropped.
            ClearManual();
            filling = was;
            if (!filling)
                Recalculate();
            ShowMessage("", false);
        }

        void PickInvoice()
        {
            // Does nothing while the invoice box is read-only, which LoadInvoice sets when the
            // form was opened on a fixed invoice; F3 arrives here as well.
            if (txtInvoice.ReadOnly)
                return;
            List<clsInstallment.InvoiceCandidate> list;
            try
            {
                // Lists up to 500 recent sales invoices; a read failure is logged and shown, and
                // the current invoice stays loaded.
                list = clsInstallment.RecentInvoices(500);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "فهرست فاکتورهای فروش برای اقساط");
                AppMessageBox.Show(this, "فهرست فاکتورها خوانده نشد: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            clsInstallment.InvoiceCandidate picked = null;
            using (var report = new frmReportList<clsInstallment.InvoiceCandidate>("انتخاب فاکتور فروش برای تبدیل به اقساط", list))
            {
                report.AddRowNumberColumn("ردیف", 55);
                report.AddColumn("شماره فاکتور", "DocumentNumber", 90, null, false, false, false);
                report.AddColumn("تاریخ", "DateText", 95, null, false, false, false);
                report.AddColumn("طرف حساب", "CustomerName", 100, null, true, true, false);
                report.AddColumn("مبلغ فاکتور", "TotalAmount", 120, "#,0.##", false, false, false);
                report.AddColumn("دریافت\u200Cشده", "Settled", 120, "#,0.##", false, false, false);
                report.AddColumn("مانده", "Remaining", 120, "#,0.##", false, false, true);
                // The filter starts on index 1, which keeps invoices with a remaining balance;
                // index 0 shows all.
                report.SetFilter(new[] { "همه", "دارای مانده" },
                    (i, index) => index == 0 || i.Remaining > 0, 1);
                // Choosing a row records it and closes the list. The invoice is loaded only after
                // the dialog is disposed, and closing without a choice leaves picked null and
                // changes nothing.
                report.RowAction = delegate(clsInstallment.InvoiceCandidate i) { picked = i; report.Close(); };
                report.ShowDialog(this);
            }
            if (picked != null)
                LoadInvoice(picked.InvoiceID, false);
        }
        #endregion

        #region Schedule

        /// <summary>
        /// Reads the current control values into a fresh InstallmentTerms. An unreadable plan date
        /// falls back to the default input date, and an unreadable first due date to
        /// AddPersianMonths of one month from the plan date. Principal is the remaining amount
        /// minus the prepayment, so it is zero or negative when the prepayment covers the balance,
        /// and with no invoice it is minus the prepayment. Count and interval are cast to int, and
        /// the no-interest method always gets rate 0.
        /// </summary>
        InstallmentTerms Terms()
        {
            DateTime baseDate;
            if (!InstallmentUi.ReadDate(mskPlanDate, out baseDate))
                baseDate = clsPublic.DefaultInputDate;
            DateTime firstDue;
            if (!InstallmentUi.ReadDate(mskFirstDue, out firstDue))
                firstDue = InstallmentCalc.AddPersianMonths(baseDate, 1);
            decimal remaining = invoice == null ? 0 : invoice.Remaining;
            decimal prePay = InstallmentUi.ParseMoney(txtPrePay);
            return new InstallmentTerms
            {
                Principal = remaining - prePay,
                Count = (int)InstallmentUi.ParseNumber(txtCount),
                AnnualRate = CurrentMethod == InstallmentMethod.NoInterest ? 0 : InstallmentUi.ParseNumber(txtRate),
                Method = CurrentMethod,
                Formula = txtFormula.Text,
                FormulaTarget = cmbFormulaTarget.SelectedIndex == 1
                    ? InstallmentFormulaTarget.Installment : InstallmentFormulaTarget.TotalInterest,
                Interval = (int)InstallmentUi.ParseNumber(txtInterval),
                Unit = cmbUnit.SelectedIndex == 1 ? InstallmentUnit.Day : InstallmentUnit.Month,
                BaseDate = baseDate, FirstDue = firstDue,
                RoundTo = RoundValues[Math.Max(0, cmbRound.SelectedIndex)],
                RemainderOnFirst = cmbRemainder.SelectedIndex == 1,
                Decimals = clsInstallment.Decimals
            };
        }

        // Builds the schedule from the terms and lays the hand-edited amounts over it.
        InstallmentSchedule BuildWithEdits(InstallmentTerms t)
        {
            // Hand-set dates are used only while their count still equals the installment count;
            // otherwise the calculated dates apply.
            var result = InstallmentCalc.Build(t, manualDates != null && manualDates.Count == t.Count
                ? manualDates : null);
            // Hand-edited amounts replace the calculated ones by installment number, and those
            // lines are flagged as edited. Rebalance then adjusts the schedule around them, and
            // any message it returns is stored as the result's error. Amounts for numbers beyond
            // the current count stay in manualAmounts but match no line.
            if (result.Ok && manualAmounts.Count > 0)
            {
                foreach (var line in result.Lines)
                {
                    decimal amount;
                    if (manualAmounts.TryGetValue(line.No, out amount))
                    {
                        line.Amount = amount;
                        line.Edited = true;
                    }
                }
                string error = InstallmentCalc.Rebalance(result, t.Decimals);
                if (error != null)
                    result.Error = error;
            }
            return result;
        }

        // The manual-edit state survives recalculations while the principal, count and dates stay put.
        void ClearManual()
        {
            manualDates = null;
            manualAmounts.Clear();
        }

        /// <summary>
        /// Central refresh called by the parameter change handlers. It rebuilds the terms and
        /// schedule, refills the principal and monthly rate boxes, grid, chart, tiles and
        /// comparison, and puts a status or error line in the footer. It does nothing before
        /// OnLoad's setup or while filling is set.
        /// </summary>
        void Recalculate()
        {
            if (!placed || filling)
                return;
            var terms = Terms();
            // A negative principal, from a prepayment above the remaining amount, shows as 0 here;
            // the overrun is reported in the footer below.
            txtPrincipal.Text = clsInstallment.Money(Math.Max(0m, terms.Principal));
            // The monthly rate is the annual rate divided by 12, so 18 shows as 1.5; the box stays
            // blank for the no-interest method.
            txtMonthlyRate.Text = terms.Method == InstallmentMethod.NoInterest ? ""
                : clsInstallment.Percent(terms.AnnualRate / 12);

            // Without an invoice the views are still refilled with schedule set to null, which
            // empties the grid, chart, tiles and comparison.
            if (invoice == null)
            {
                schedule = null;
                FillSchedule();
                FillTiles(terms);
                FillCompare(terms);
                ShowMessage("شماره فاکتور فروش را وارد کنید یا «انتخاب فاکتور» (F3) را بزنید.", false);
                return;
            }
            schedule = BuildWithEdits(terms);
            FillSchedule();
            FillTiles(terms);
            FillCompare(terms);
            // The schedule's own error is reported before the prepayment check, so the footer
            // shows one message at a time.
            if (!schedule.Ok)
            {
                ShowMessage(schedule.Error, true);
                return;
            }
            if (InstallmentUi.ParseMoney(txtPrePay) > invoice.Remaining)
            {
                ShowMessage("پیش\u200Cپرداخت از مانده فاکتور بیشتر است.", true);
                return;
            }
            // Builds the status line from the row count, interval text, typical installment and
            // total, and adds a notice while hand edits are active.
            ShowMessage(string.Format("{0} قسط {1}، هر قسط {2}؛ جمع اقساط {3}."
                + (manualDates != null || manualAmounts.Count > 0 ? " جدول دستی تغییر کرده است (Esc ← بازگشت به محاسبه خودکار)." : ""),
                clsDigits.Convert(schedule.Lines.Count.ToString()), IntervalText(terms),
                clsInstallment.Money(schedule.Typical), clsInstallment.Money(schedule.Total)), false);
        }

        /// <summary>
        /// Uses the save flow's wording, so the footer, tiles and printed sheet all describe the
        /// interval in one form.
        /// </summary>
        static string IntervalText(InstallmentTerms t) { return InstallmentSaveFlow.IntervalText(t); }

        /// <summary>
        /// Rebuilds the grid and chart from schedule. Each row's Tag holds its ScheduleLine, which
        /// ScheduleCellEndEdit reads to find the edited installment, and chart points are added in
        /// row order so their indexes match. With no valid schedule the grid, side label and chart
        /// are emptied.
        /// </summary>
        void FillSchedule()
        {
            grdSchedule.Rows.Clear();
            var lineColors = new List<ChartPoint>();
            if (schedule == null || !schedule.Ok)
            {
                lblScheduleSide.Text = "";
                chart.SetData(ChartSeriesList(), lineColors);
                return;
            }
            foreach (var line in schedule.Lines)
            {
                int row = grdSchedule.Rows.Add(clsDigits.Convert(line.No.ToString()),
                    clsInstallment.Date(line.Due), clsInstallment.WeekDay(line.Due),
                    clsInstallment.Money(line.Amount), clsInstallment.Money(line.Principal),
                    clsInstallment.Money(line.Interest), clsInstallment.Money(line.Balance));
                var gridRow = grdSchedule.Rows[row];
                gridRow.Tag = line;
                // Hand-set amounts are drawn in the accent color. Once any date has been edited,
                // every due date is colored, since manualDates replaces the whole date list.
                if (line.Edited || manualAmounts.ContainsKey(line.No))
                    gridRow.Cells["clmAmount"].Style.ForeColor = InstallmentUi.Accent;
                if (manualDates != null)
                    gridRow.Cells["clmDue"].Style.ForeColor = InstallmentUi.Accent;
                lineColors.Add(new ChartPoint
                {
                    Label = clsDigits.Convert(line.No.ToString()),
                    Values = new[] { line.Principal, line.Interest },
                    Tip = "قسط " + line.No + " - " + clsInstallment.Date(line.Due) + Environment.NewLine
                        + "مبلغ: " + clsInstallment.Money(line.Amount) + Environment.NewLine
                        + "اصل: " + clsInstallment.Money(line.Principal) + Environment.NewLine
                        + "سود: " + clsInstallment.Money(line.Interest)
                });
            }
            grdSchedule.ClearSelection();
            // Side summary: principal is derived as total minus total interest, and the Ras and
            // term months are rounded to two decimals, so 6.5 shows as 6.5 and 6.0 as 6.
            lblScheduleSide.Text = clsDigits.Convert(string.Format(
                "جمع {0}   •   اصل {1}   •   سود {2}   •   راس {3} ماه   •   مدت {4} ماه",
                clsInstallment.Money(schedule.Total), clsInstallment.Money(schedule.Total - schedule.TotalInterest),
                clsInstallment.Money(schedule.TotalInterest), Math.Round(schedule.RasMonths, 2).ToString("0.##", CultureInfo.InvariantCulture),
                Math.Round(schedule.TermMonths, 2).ToString("0.##", CultureInfo.InvariantCulture)));
            chart.SetData(ChartSeriesList(), lineColors);
        }

        static List<ChartSeries> ChartSeriesList()
        {
            return new List<ChartSeries>
            {
                new ChartSeries { Name = "اصل", Color = InstallmentUi.Accent },
                new ChartSeries { Name = "سود", Color = InstallmentUi.InterestColor }
            };
        }

        /// <summary>
        /// Fills the four tiles from schedule, or with dashes and empty notes when there is none.
        /// The total tile's note adds back the prepayment and the amount settled before conversion:
        /// installments of 9,000,000 plus a prepayment of 2,000,000 plus 500,000 already received
        /// gives 11,500,000.
        /// </summary>
        void FillTiles(InstallmentTerms t)
        {
            bool ok = schedule != null && schedule.Ok;
            tileValue[0].Text = ok ? clsInstallment.Money(schedule.Typical) : "-";
            tileNote[0].Text = ok ? clsDigits.Convert(schedule.Lines.Count.ToString() + " قسط " + IntervalText(t)) : "";
            tileValue[1].Text = ok ? clsInstallment.Money(schedule.TotalInterest) : "-";
            tileNote[1].Text = ok ? InstallmentCalc.MethodName(t.Method)
                + (t.Method == InstallmentMethod.NoInterest ? "" : "، " + clsInstallment.Percent(t.AnnualRate) + " سالانه") : "";
            decimal prePay = InstallmentUi.ParseMoney(txtPrePay);
            tileValue[2].Text = ok ? clsInstallment.Money(schedule.Total) : "-";
            tileNote[2].Text = ok ? "با پیش\u200Cپرداخت: "
                + clsInstallment.Money(schedule.Total + prePay + (invoice == null ? 0 : invoice.Settled)) : "";
            tileValue[3].Text = ok ? clsDigits.Convert(Math.Round(schedule.EffectiveAnnualRate, 2).ToString("0.##", CultureInfo.InvariantCulture) + "٪") : "-";
            tileNote[3].Text = ok ? "مرکب، از روی جریان واقعی اقساط" : "";
        }

        /// <summary>
        /// Builds a schedule for each method with the same principal, count, dates and rate so the
        /// user can compare them, and shows dashes for a method that fails. Hand-edited amounts are
        /// not applied here, only the hand-set dates. Each row's Tag holds its method for the click
        /// handler, and the current method's row is highlighted.
        /// </summary>
        void FillCompare(InstallmentTerms t)
        {
            grdCompare.Rows.Clear();
            // There is nothing to compare without an invoice or without a positive principal.
            if (invoice == null || t.Principal <= 0)
                return;
            foreach (var method in Methods)
            {
                // The Formula method appears only once a formula has been typed.
                if (method == InstallmentMethod.Formula && string.IsNullOrWhiteSpace(t.Formula))
                    continue;
                var terms = Copy(t);
                terms.Method = method;
                terms.AnnualRate = method == InstallmentMethod.NoInterest ? 0 : InstallmentUi.ParseNumber(txtRate);
                var result = InstallmentCalc.Build(terms, manualDates != null && manualDates.Count == terms.Count
                    ? manualDates : null);
                int row = result.Ok
                    ? grdCompare.Rows.Add(InstallmentCalc.MethodName(method), clsInstallment.Money(result.Typical),
                        clsInstallment.Money(result.TotalInterest),
                        clsDigits.Convert(Math.Round(result.EffectiveAnnualRate, 1).ToString("0.#", CultureInfo.InvariantCulture) + "٪"))
                    : grdCompare.Rows.Add(InstallmentCalc.MethodName(method), "-", "-", "-");
                var gridRow = grdCompare.Rows[row];
                gridRow.Tag = method;
                if (method == t.Method)
                {
                    gridRow.DefaultCellStyle.BackColor = InstallmentUi.AccentSoft;
                    gridRow.DefaultCellStyle.Font = CheckFormKit.Bold(8.75F);
                }
            }
            grdCompare.ClearSelection();
        }

        /// <summary>
        /// Field-by-field copy, so FillCompare can change Method and AnnualRate without touching
        /// the terms behind the main schedule; any InstallmentTerms property not listed here keeps
        /// its default in the copy.
        /// </summary>
        static InstallmentTerms Copy(InstallmentTerms t)
        {
            return new InstallmentTerms
            {
                Principal = t.Principal, Count = t.Count, AnnualRate = t.AnnualRate, Method = t.Method,
                Formula = t.Formula, FormulaTarget = t.FormulaTarget, Interval = t.Interval, Unit = t.Unit,
                BaseDate = t.BaseDate, FirstDue = t.FirstDue, RoundTo = t.RoundTo,
                RemainderOnFirst = t.RemainderOnFirst, Decimals = t.Decimals
            };
        }

        /// <summary>
        /// Applies a grid edit to the manual state and queues a rebuild. The first date edit copies
        /// the whole current date list into manualDates; the edited entry sits at index No - 1. An
        /// amount edit stores the rounded value under the installment number. Invalid input shows a
        /// footer message and refills the grid to restore the previous text.
        /// </summary>
        void ScheduleCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || schedule == null || !schedule.Ok)
                return;
            var line = grdSchedule.Rows[e.RowIndex].Tag as ScheduleLine;
            if (line == null)
                return;
            string column = grdSchedule.Columns[e.ColumnIndex].Name;
            string raw = Convert.ToString(grdSchedule.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            if (column == "clmDue")
            {
                DateTime date;
                if (!InstallmentUi.ParsePersianDate(raw, out date))
                {
                    ShowMessage("تاریخ را به شکل ۱۴۰۵/۰۹/۱۵ وارد کنید.", true);
                    // The refill is deferred with BeginInvoke so the grid finishes ending the edit
                    // before FillSchedule clears its rows.
                    BeginInvoke(new Action(FillSchedule));
                    return;
                }
                if (manualDates == null)
                    manualDates = schedule.Lines.Select(l => l.Due).ToList();
                manualDates[line.No - 1] = date;
                // Pushes each later date that falls before its predecessor up to that date, so
                // dates never run backwards. Example: with dues on the 10th of months 1, 2 and 3,
                // moving installment 1 to the 20th of month 2 lifts installment 2 to that same
                // date and leaves installment 3 alone.
                for (int n = line.No; n < manualDates.Count; n++)
                    if (manualDates[n] < manualDates[n - 1])
                        manualDates[n] = manualDates[n - 1];
            }
            else if (column == "clmAmount")
            {
                // Commas are removed first; InstallmentUi.ParseNumber reads from a TextBox, so a
                // temporary one carries the text.
                decimal amount = InstallmentUi.ParseNumber(new TextBox { Text = raw.Replace(",", "") });
                if (amount <= 0)
                {
                    ShowMessage("مبلغ قسط باید بیشتر از صفر باشد.", true);
                    BeginInvoke(new Action(FillSchedule));
                    return;
                }
                manualAmounts[line.No] = InstallmentCalc.Round(amount, clsInstallment.Decimals);
            }
            else return;
            // Deferred like the refills above, so the grid rows are rebuilt only after this edit
            // event has returned.
            BeginInvoke(new Action(Recalculate));
        }

        #endregion

        #region Save, print and shortcuts

        /// <summary>
        /// Puts one line in the footer, passed through clsDigits.Convert, in the danger color for
        /// errors and the muted color otherwise; null clears it.
        /// </summary>
        void ShowMessage(string text, bool error)
        {
            lblMessage.Text = clsDigits.Convert(text ?? "");
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
        }

        /// <summary>
        /// Checks and saves in this order: finish any open grid edit, rebuild, then require an
        /// invoice, a valid schedule, a prepayment no larger than the remaining amount, and a
        /// positive penalty value unless no penalty is chosen. The saving itself runs in
        /// InstallmentSaveFlow.Run with the values gathered here.
        /// </summary>
        void SavePlan()
        {
            // Stops F2 or a second click from saving the same plan twice.
            if (saved)
                return;
            // EndEdit raises CellEndEdit, which writes the pending date or amount into manualDates
            // or manualAmounts at once, so the Recalculate below already includes it.
            if (grdSchedule.IsCurrentCellInEditMode)
                grdSchedule.EndEdit();
            Recalculate();
            if (invoice == null)
            {
                AppMessageBox.Show(this, "فاکتور فروشی که به اقساط تبدیل می\u200Cشود را انتخاب کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                DocHeader.FocusFirst(this, txtInvoice);
                return;
            }
            if (schedule == null || !schedule.Ok)
            {
                AppMessageBox.Show(this, clsDigits.Convert(schedule == null ? "جدول اقساط محاسبه نشد." : schedule.Error), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            var terms = Terms();
            decimal prePay = InstallmentUi.ParseMoney(txtPrePay);
            if (prePay > invoice.Remaining)
            {
                AppMessageBox.Show(this, "پیش\u200Cپرداخت از مانده فاکتور بیشتر است.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtPrePay.Focus();
                return;
            }
            var penaltyMode = (InstallmentPenalty)Math.Max(0, cmbPenalty.SelectedIndex);
            decimal penaltyValue = InstallmentUi.ParseNumber(txtPenalty);
            if (penaltyMode != InstallmentPenalty.None && penaltyValue <= 0)
            {
                AppMessageBox.Show(this, "مقدار جریمه تأخیر را وارد کنید یا «بدون جریمه» را انتخاب کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtPenalty.Focus();
                return;
            }

            var result = InstallmentSaveFlow.Run(this, Text, new InstallmentSaveInput
                {
                    Invoice = invoice, Settings = settings, Terms = terms, Schedule = schedule,
                    ManualDates = manualDates, PrePay = prePay, PenaltyMode = penaltyMode,
                    PenaltyValue = penaltyValue, GraceDays = (int)InstallmentUi.ParseNumber(txtGrace),
                    Defer = chkDefer.Checked, Notify = chkNotify.Checked, SendPlan = chkSendPlan.Checked,
                    Guarantee = txtNote.Text
                });
            // When nothing was saved the form stays open; the next plan number is read again, and
            // an error from that read is ignored.
            if (!result.Saved)
            {
                try { ShowNextNumber(); } catch (Exception) { }
                return;
            }
            // saved is set before Close so OnFormClosing skips the unsaved-exit prompt, and
            // clsDraftRecovery is notified of the save.
            saved = true;
            SavedPlanId = result.PlanId;
            clsDraftRecovery.Saved(this);
            DialogResult = DialogResult.OK;
            Close();
        }

        void PrintPreview()
        {
            // Requires a loaded invoice and a valid schedule; otherwise a message is shown and
            // nothing is printed.
            if (schedule == null || !schedule.Ok || invoice == null)
            {
                AppMessageBox.Show(this, "اول فاکتور و مشخصات اقساط را کامل کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            var terms = Terms();
            // Built from the form, not by reloading a saved plan: the sheet must show exactly what
            // is on screen now. The number is 0 until the plan is saved.
            var sheet = new InstallmentPrint.Sheet
            {
                PlanNumber = 0, Customer = invoice.CustomerName, InvoiceNumber = invoice.DocumentNumber,
                PersonFields = InstallmentPersonFields.For(invoice.CustomerID), Mobile = InstallmentPersonFields.Mobile(invoice.CustomerID),
                PlanDate = terms.BaseDate, InvoiceAmount = invoice.TotalAmount, PriorPaid = invoice.Settled,
                PrePayment = InstallmentUi.ParseMoney(txtPrePay), Principal = terms.Principal,
                Interest = schedule.TotalInterest, Total = schedule.Total,
                Method = InstallmentCalc.MethodName(terms.Method)
                    + (terms.Method == InstallmentMethod.NoInterest ? "" : "، " + clsInstallment.Percent(terms.AnnualRate) + " سالانه"),
                Interval = IntervalText(terms), Guarantee = txtNote.Text, Penalty = PenaltyText(),
                Draft = true
            };
            // Copies each schedule line into the sheet, so hand-edited amounts and dates print as
            // they appear on screen.
            foreach (var l in schedule.Lines)
                sheet.Lines.Add(new InstallmentPrint.Line
                    { No = l.No, Due = l.Due, Amount = l.Amount, Principal = l.Principal, Interest = l.Interest, Balance = l.Balance });
            InstallmentBooklet.Print(sheet, true);
        }

        // Close this form and reopen the conversion as a wizard, losing what has been typed.
        void GoWizard()
        {
            // Asks only when there is an unsaved invoice to lose, and any answer but Yes keeps the
            // form open. SwitchToWizard is left for the caller to read after the form closes, and
            // switching suppresses the unsaved-exit prompt in OnFormClosing.
            if (!saved && invoice != null && AppMessageBox.Show(this,
                "به ویزارد می\u200Cروید؛ فاکتور می\u200Cماند ولی مقدارهایی که در این فرم وارد کرده\u200Cاید دوباره "
                + "باید وارد شوند. ادامه می\u200Cدهید؟", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                return;
            SwitchToWizard = true;
            switching = true;
            Close();
        }

        /// <summary>
        /// Read by the caller after the form closes; GoWizard sets it.
        /// </summary>
        public bool SwitchToWizard { get; private set; }
        /// <summary>
        /// Set together with SwitchToWizard so OnFormClosing does not ask again about unsaved work.
        /// </summary>
        bool switching;

        /// <summary>
        /// Builds the penalty text for the printed sheet from the current combo, value and grace
        /// days, without the checks SavePlan makes.
        /// </summary>
        string PenaltyText()
        {
            byte mode = (byte)Math.Max(0, cmbPenalty.SelectedIndex);
            decimal value = InstallmentUi.ParseNumber(txtPenalty);
            return InstallmentPrint.PenaltyText((InstallmentPenalty)mode, value,
                (int)InstallmentUi.ParseNumber(txtGrace));
        }
        #endregion

        /// <summary>
        /// F2 saves, F3 opens the invoice list and F4 the print preview, from any control. Enter
        /// moves to the next control, except inside the schedule grid, on buttons, and in the
        /// invoice box, where it goes on to the KeyDown handler that loads the invoice.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F2) { SavePlan(); return true; }
            if (keyData == Keys.F3) { PickInvoice(); return true; }
            if (keyData == Keys.F4) { PrintPreview(); return true; }
            // design: Enter moves between fields; it never fires the form default button (ثبت)
            if (keyData == Keys.Return && !grdSchedule.ContainsFocus && !(ActiveControl is Button) && !(ActiveControl is KitButton))
            {
                if (ActiveControl == txtInvoice || (ActiveControl != null && ActiveControl.Parent == txtInvoice))
                    return base.ProcessCmdKey(ref msg, keyData); // invoice box: Enter opens it
                SelectNextControl(ActiveControl, true, true, true, true);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The prompt appears only when the user closes an unsaved form with an invoice loaded,
            // not after a save, a wizard switch or a close with DialogResult.OK. Its default
            // button is No, and any answer but Yes cancels the close.
            if (!saved && !switching && DialogResult != DialogResult.OK && invoice != null
                && e.CloseReason == CloseReason.UserClosing
                && AppMessageBox.Show(this, "اقساط ثبت نشده است. بدون ذخیره خارج می\u200Cشوید؟", "خروج",
                   MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                e.Cancel = true;
                return;
            }
            // Once the close goes ahead without a save, clsDraftRecovery is told, including after
            // a wizard switch.
            if (!saved && invoice != null && !e.Cancel)
                clsDraftRecovery.CloseConfirmed(this);
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Writes only the hand edits as compact XML: one d element per manual date as yyyy-MM-dd,
        /// and one a element per amount with its installment number and invariant-format value,
        /// such as no 3 and v 1500000. Returns null when there are no edits, so an unedited form
        /// stores nothing.
        /// </summary>
        string IDraftForm.SaveDraft()
        {
            var root = new XElement("installment");
            if (manualDates != null)
                foreach (var d in manualDates)
                    root.Add(new XElement("d", d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
            foreach (var edit in manualAmounts)
                root.Add(new XElement("a", new XAttribute("no", edit.Key), new XAttribute("v",
                    edit.Value.ToString(CultureInfo.InvariantCulture))));
            return root.HasElements ? root.ToString(SaveOptions.DisableFormatting) : null;
        }

        /// <summary>
        /// Reverses SaveDraft: the date elements become manualDates (null when there are none), and
        /// the amount elements replace manualAmounts. The closing Recalculate does nothing before
        /// OnLoad has run.
        /// </summary>
        void IDraftForm.LoadDraft(string state)
        {
            var root = XElement.Parse(state);
            var dates = root.Elements("d")
                .Select(x => DateTime.ParseExact(x.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture)).ToList();
            manualDates = dates.Count > 0 ? dates : null;
            manualAmounts.Clear();
            foreach (var a in root.Elements("a"))
                manualAmounts[(int)a.Attribute("no")] = decimal.Parse((string)a.Attribute("v"), CultureInfo.InvariantCulture);
            Recalculate();
        }

        // After a draft is restored, reload the invoice it names and refresh the screen.
        internal void AfterDraftRestore()
        {
            // Reloads only when invoiceId is set and the loaded invoice is missing or different.
            if (invoiceId > 0 && (invoice == null || invoice.InvoiceID != invoiceId))
            {
                // LoadInvoice re-reads the suggested amounts; put the restored edits back on top.
                var manual = new Dictionary<int, decimal>(manualAmounts);
                var dates = manualDates;
                string prePay = txtPrePay.Text;
                LoadInvoice(invoiceId, false);
                // The prepayment is written back while filling is set, so its change handler
                // neither clears the restored amounts nor rebuilds early.
                filling = true;
                txtPrePay.Text = prePay;
                filling = false;
                manualDates = dates;
                foreach (var edit in manual)
                    manualAmounts[edit.Key] = edit.Value;
            }
            // Brings the method and penalty panels in line with their combos, then builds the
            // schedule with the restored edits.
            UpdateMethodUi();
            UpdatePenaltyUi();
            Recalculate();
        }

        /// <summary>
        /// One-line description for the draft list: the invoice number and customer, then the
        /// installment count and total when the schedule is valid; empty when neither is known.
        /// </summary>
        internal string DraftSummary()
        {
            var parts = new List<string>();
            if (invoice != null)
                parts.Add("فاکتور " + invoice.DocumentNumber + "، " + (invoice.CustomerName ?? "").Trim());
            if (schedule != null && schedule.Ok)
                parts.Add(schedule.Lines.Count + " قسط، جمع " + clsInstallment.Money(schedule.Total));
            return string.Join("، ", parts);
        }
    }
}
