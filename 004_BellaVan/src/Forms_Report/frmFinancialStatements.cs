/*
 * Builds and runs a Windows Forms screen that shows three financial reports in tabs: a trial
 * balance, a profit and loss statement and a balance sheet. The filter row collects a Persian date
 * range, a trial balance level, a cost of goods method and options. RunReport validates those
 * inputs, passes them to clsFinancialStatements.Build and fills the three grids and a warning
 * strip from the single result it returns. The start and end dates of the last successful run are
 * kept in fields, together with a ready flag. Printing and CSV export read those fields and the
 * grid of the selected tab, so they only act after a report has been built. Printing pages through
 * the rows with a shared row cursor that is reset at the start of each print run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan.Forms_Report
{
    /// <summary>
    /// گزارش صورت‌های مالی: تراز کل، صورت سود و زیان و ترازنامه.
    /// </summary>
    [MarkableReport]
    public class frmFinancialStatements : frmJaltelin
    {
        /// <summary>
        /// Each value equals the index of its tab page, because BuildUi adds the pages in this
        /// order; the constructor, UpdateTitle, CurrentGrid and ReportPeriodText all cast between
        /// this enum and tabReports.SelectedIndex.
        /// </summary>
        public enum ReportTab
        {
            TrialBalance = 0,
            ProfitAndLoss = 1,
            BalanceSheet = 2
        }

        /// <summary>
        /// Three-section .NET format: positives get thousands separators, negatives go in
        /// parentheses and zero prints as "0". For example, -1500 shows as (1,500).
        /// </summary>
        private const string AmountFormat = "#,0;(#,0);0";
        /// <summary>
        /// Same as AmountFormat except that the empty third section leaves zero cells blank, so 0
        /// in a trial balance column shows nothing while 2500000 shows 2,500,000.
        /// </summary>
        private const string TrialBalanceFormat = "#,0;(#,0);''";

        /// <summary>
        /// Colour palette used by the page, the grid headers, total rows, negative totals and the
        /// warning strip; FillTrialBalance and FillStatement apply TotalBack and WarningBack to
        /// rows.
        /// </summary>
        readonly Color PageBack = Color.FromArgb(243, 245, 249);
        readonly Color HeaderBack = Color.FromArgb(241, 245, 249);
        readonly Color TextDark = Color.FromArgb(15, 23, 42);
        readonly Color BlueAccent = Color.FromArgb(37, 99, 235);
        readonly Color BlueTint = Color.FromArgb(239, 246, 255);
        readonly Color TotalBack = Color.FromArgb(226, 232, 240);
        readonly Color NegativeRed = Color.FromArgb(185, 28, 28);
        readonly Color WarningBack = Color.FromArgb(254, 243, 199);

        private Label lblTitle;
        private Label lblWarning;
        private MaskedTextBox mskDateFrom;
        private MaskedTextBox mskDateTo;
        private ComboBox cmbLevel;
        private ComboBox cmbCostMethod;
        private CheckBox chkShowZero;
        private CheckBox chkExcludeClosing;
        private CheckBox chkManualInventory;
        private TextBox txtEndInventory;
        private Button btnShow;
        private Button btnPrint;
        private Button btnExport;
        private Button btnClose;
        private TabControl tabReports;
        private DataGridView grdTrialBalance;
        private DataGridView grdProfitAndLoss;
        private DataGridView grdBalanceSheet;

        /// <summary>
        /// Dates of the last successful RunReport, kept as Gregorian DateTime values; the print and
        /// export period text is built from these and not from the live date boxes.
        /// </summary>
        private DateTime _dateFrom;
        private DateTime _dateTo;
        /// <summary>
        /// Set only after Build succeeds; until then UpdateTitle shows just the tab name, and the
        /// print and export buttons do nothing.
        /// </summary>
        private bool _bolReportReady;
        /// <summary>
        /// Grid captured when Print is clicked, so switching tabs during the preview does not
        /// change what PrintPage draws.
        /// </summary>
        private DataGridView _printGrid;
        /// <summary>
        /// Index of the next row PrintPage will draw; it carries over between pages and is reset to
        /// zero by BeginPrint.
        /// </summary>
        private int _printRowIndex;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the components container, when one exists, before the base form disposes
        /// itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region "   BUILD UI   "

        /// <summary>
        /// Sets only the form's size, minimum size, start position and caption; every child control
        /// is created in code by BuildUi.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // frmFinancialStatements
            //
            this.ClientSize = new System.Drawing.Size(1150, 680);
            this.MinimumSize = new System.Drawing.Size(900, 500);
            this.Name = "frmFinancialStatements";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "صورت‌های مالی";
            this.ResumeLayout(false);
        }

        public frmFinancialStatements() : this(ReportTab.TrialBalance, TrialBalanceLevel.Kol)
        {
        }

        /// <summary>
        /// BuildUi must run before the two assignments below, because they use controls it creates.
        /// The level combo index is the enum value minus one, which RunReport reverses by adding
        /// one.
        /// </summary>
        public frmFinancialStatements(ReportTab tab, TrialBalanceLevel level)
        {
            InitializeComponent();
            BuildUi();
            cmbLevel.SelectedIndex = (int)level - 1;
            tabReports.SelectedIndex = (int)tab;
        }

        /// <summary>
        /// Builds the whole layout from code: a title bar, a wrapping filter row, a hidden warning
        /// strip and a tab control with one grid per report, and wires every event handler.
        /// </summary>
        private void BuildUi()
        {
            this.SuspendLayout();
            this.BackColor = PageBack;
            this.KeyDown += frmFinancialStatements_KeyDown;

            // عنوان صفحه
            Panel title = new Panel { Dock = DockStyle.Top, Height = 52, BackColor = Color.White, Padding = new Padding(16, 0, 16, 0) };
            lblTitle = new Label
            {
                Dock = DockStyle.Fill,
                Text = "صورت‌های مالی",
                Font = new Font(Font.FontFamily, 14.0F, FontStyle.Bold),
                ForeColor = TextDark,
                TextAlign = ContentAlignment.MiddleRight
            };
            title.Controls.Add(lblTitle);

            // ردیف فیلترها
            FlowLayoutPanel filters = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                WrapContents = true,
                Padding = new Padding(10, 8, 10, 4),
                BackColor = PageBack
            };
            mskDateFrom = NewDateBox();
            mskDateTo = NewDateBox();
            cmbLevel = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Width = 170,
                Margin = new Padding(3, 4, 12, 3)
            };
            cmbLevel.Items.AddRange(new object[] { "گروه", "کل", "معین", "همه سطوح (تا تفصیلی)" });
            cmbCostMethod = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Width = 230,
                Margin = new Padding(3, 4, 12, 3)
            };
            // Combo items come from clsCostOfGoods.ReportMethods in array order, so a combo index
            // maps straight back to that array in SelectedCostMethod.
            cmbCostMethod.Items.AddRange(clsCostOfGoods.ReportMethods.Select(m => (object)clsCostOfGoods.MethodName(m)).ToArray());
            // Selects the weighted average method by default; if it is not in the array, IndexOf
            // yields -1 and SelectedCostMethod falls back to the first method.
            cmbCostMethod.SelectedIndex = Array.IndexOf(clsCostOfGoods.ReportMethods, CostMethod.WeightedAverage);
            cmbCostMethod.SelectedIndexChanged += (s, e) => UpdateTitle();
            chkShowZero = new CheckBox
            {
                Text = "نمایش حساب‌های بدون گردش",
                AutoSize = true,
                Margin = new Padding(3, 7, 12, 3)
            };
            chkExcludeClosing = new CheckBox
            {
                Text = "بدون سند اختتامیه",
                AutoSize = true,
                Checked = true,
                Margin = new Padding(3, 7, 12, 3)
            };
            chkManualInventory = new CheckBox
            {
                Text = "موجودی کالای پایان دوره دستی:",
                AutoSize = true,
                Margin = new Padding(3, 7, 3, 3)
            };
            // Stays read-only until the manual inventory box is ticked; when it is not ticked,
            // RunReport writes the computed ending inventory into it.
            txtEndInventory = new TextBox
            {
                Width = 130,
                ReadOnly = true,
                RightToLeft = RightToLeft.No,
                TextAlign = HorizontalAlignment.Right,
                Margin = new Padding(3, 4, 12, 3)
            };
            chkManualInventory.CheckedChanged += (s, e) =>
            {
                txtEndInventory.ReadOnly = !chkManualInventory.Checked;
                if (chkManualInventory.Checked)
                {
                    txtEndInventory.Focus();
                }
            };
            // On leave, a parsable amount is rewritten with thousands separators, so typing
            // ۱۲۵۰۰۰۰ becomes 1,250,000. Empty text parses as zero and becomes "0", while invalid
            // or negative text is left as it is.
            txtEndInventory.Leave += (s, e) =>
            {
                decimal dcl;
                if (TryParseAmount(txtEndInventory.Text, out dcl))
                {
                    txtEndInventory.Text = dcl.ToString("#,0");
                }
            };
            btnShow = NewButton("نمایش (F5)", BlueAccent, Color.White);
            btnPrint = NewButton("چاپ", Color.White, TextDark);
            btnExport = NewButton("خروجی اکسل", Color.White, TextDark);
            btnClose = NewButton("خروج", Color.White, TextDark);
            btnShow.Click += (s, e) => RunReport();
            btnPrint.Click += btnPrint_Click;
            btnExport.Click += btnExport_Click;
            btnClose.Click += (s, e) => Close();

            filters.Controls.AddRange(new Control[]
            {
                NewLabel("از تاریخ:"), mskDateFrom,
                NewLabel("تا تاریخ:"), mskDateTo,
                NewLabel("سطح تراز:"), cmbLevel,
                NewLabel("روش بهای تمام شده:"), cmbCostMethod,
                chkShowZero, chkExcludeClosing,
                chkManualInventory, txtEndInventory,
                btnShow, btnPrint, btnExport, btnClose
            });

            // پیام‌های هشدار
            lblWarning = new Label
            {
                Dock = DockStyle.Top,
                AutoSize = false,
                Height = 0,
                Visible = false,
                BackColor = WarningBack,
                ForeColor = Color.FromArgb(146, 64, 14),
                Padding = new Padding(12, 6, 12, 6),
                TextAlign = ContentAlignment.MiddleRight
            };

            // تب‌ها
            tabReports = new TabControl
            {
                Dock = DockStyle.Fill,
                RightToLeftLayout = true,
                Padding = new Point(18, 6)
            };
            grdTrialBalance = NewGrid();
            AddColumn(grdTrialBalance, "clmCode", "کد حساب", 70, false);
            AddColumn(grdTrialBalance, "clmAccountName", "نام حساب", 190, false);
            // Six numeric trial balance columns with equal weight; together with the code and name
            // columns the fill weights total 70+190+6×85 = 770.
            AddColumn(grdTrialBalance, "clmOpeningDebit", "مانده اول دوره - بدهکار", 85, true, TrialBalanceFormat);
            AddColumn(grdTrialBalance, "clmOpeningCreditor", "مانده اول دوره - بستانکار", 85, true, TrialBalanceFormat);
            AddColumn(grdTrialBalance, "clmTurnoverDebit", "گردش بدهکار", 85, true, TrialBalanceFormat);
            AddColumn(grdTrialBalance, "clmTurnoverCreditor", "گردش بستانکار", 85, true, TrialBalanceFormat);
            AddColumn(grdTrialBalance, "clmBalanceDebit", "مانده پایان دوره - بدهکار", 85, true, TrialBalanceFormat);
            AddColumn(grdTrialBalance, "clmBalanceCreditor", "مانده پایان دوره - بستانکار", 85, true, TrialBalanceFormat);
            grdProfitAndLoss = NewGrid();
            AddStatementColumns(grdProfitAndLoss);
            grdBalanceSheet = NewGrid();
            AddStatementColumns(grdBalanceSheet);
            tabReports.TabPages.Add(NewTab("تراز کل", grdTrialBalance));
            tabReports.TabPages.Add(NewTab("صورت سود و زیان", grdProfitAndLoss));
            tabReports.TabPages.Add(NewTab("ترازنامه", grdBalanceSheet));
            tabReports.SelectedIndexChanged += (s, e) => UpdateTitle();

            Panel body = new Panel { Dock = DockStyle.Fill, Padding = new Padding(10, 4, 10, 10), BackColor = PageBack };
            body.Controls.Add(tabReports);

            // WinForms docks controls in reverse order of addition, so the title (added last)
            // takes the very top, then the filter row, then the warning strip, and the body fills
            // what is left.
            this.Controls.Add(body);
            this.Controls.Add(lblWarning);
            this.Controls.Add(filters);
            this.Controls.Add(title);

            // Load fills the date boxes before the form is shown, and Shown then runs the report,
            // so the first display already has data for the default range.
            Load += frmFinancialStatements_Load;
            // نمایش گزارش با تاریخ پیش‌فرض
            Shown += (s, e) => RunReport();

            this.ResumeLayout(true);
        }

        private Label NewLabel(string text)
        {
            return new Label { Text = text, AutoSize = true, Margin = new Padding(3, 8, 3, 3), ForeColor = TextDark };
        }

        /// <summary>
        /// The mask takes a four-digit year and a two-digit month and day separated by slashes;
        /// left-to-right text keeps the digit order readable inside the right-to-left form.
        /// </summary>
        private MaskedTextBox NewDateBox()
        {
            return new MaskedTextBox
            {
                Mask = "0000/00/00",
                Width = 100,
                RightToLeft = RightToLeft.No,
                TextAlign = HorizontalAlignment.Center,
                Margin = new Padding(3, 4, 12, 3)
            };
        }

        private Button NewButton(string text, Color back, Color fore)
        {
            return new Button
            {
                Text = text,
                AutoSize = true,
                MinimumSize = new Size(90, 32),
                FlatStyle = FlatStyle.Flat,
                BackColor = back,
                ForeColor = fore,
                Cursor = Cursors.Hand,
                Margin = new Padding(3, 2, 3, 3),
                FlatAppearance = { BorderColor = Color.FromArgb(203, 213, 225) }
            };
        }

        private static TabPage NewTab(string text, Control content)
        {
            TabPage page = new TabPage(text);
            page.BackColor = Color.White;
            page.Padding = new Padding(0);
            page.Controls.Add(content);
            return page;
        }

        /// <summary>
        /// Read-only, single full-row selection, no row headers, and columns that share the width
        /// by FillWeight; PrintPage reuses those weights to size the printed columns.
        /// </summary>
        private DataGridView NewGrid()
        {
            DataGridView grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.AllowUserToOrderColumns = false;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            grid.BackgroundColor = Color.White;
            grid.BorderStyle = BorderStyle.None;
            grid.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            grid.GridColor = Color.FromArgb(226, 232, 240);
            grid.RightToLeft = RightToLeft.Yes;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            grid.EnableHeadersVisualStyles = false;
            grid.ColumnHeadersDefaultCellStyle.BackColor = HeaderBack;
            grid.ColumnHeadersDefaultCellStyle.ForeColor = TextDark;
            grid.ColumnHeadersDefaultCellStyle.Font = new Font(Font, FontStyle.Bold);
            grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
            grid.DefaultCellStyle.SelectionBackColor = Color.FromArgb(219, 234, 254);
            grid.DefaultCellStyle.SelectionForeColor = TextDark;
            grid.DefaultCellStyle.ForeColor = TextDark;
            grid.RowTemplate.Height = 28;
            grid.ColumnHeadersDefaultCellStyle.Padding = new Padding(0, 6, 0, 6);
            return grid;
        }

        /// <summary>
        /// Numeric columns are typed as decimal so the format string applies on screen and in
        /// FormattedValue. The CSV export and PrintPage also detect numbers through this type:
        /// numbers are centred and text is right-aligned.
        /// </summary>
        private static void AddColumn(DataGridView g, string name, string header, int fillWeight, bool numeric, string format = null)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.Name = name;
            column.HeaderText = header;
            column.FillWeight = fillWeight;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.ValueType = numeric ? typeof(decimal) : typeof(string);
            column.DefaultCellStyle.Alignment = numeric ? DataGridViewContentAlignment.MiddleCenter : DataGridViewContentAlignment.MiddleRight;
            if (format != null)
            {
                column.DefaultCellStyle.Format = format;
            }
            g.Columns.Add(column);
        }

        /// <summary>
        /// Both statement grids share three columns: a title, a line amount and a running total,
        /// which FillStatement fills in that order.
        /// </summary>
        private static void AddStatementColumns(DataGridView g)
        {
            AddColumn(g, "clmTitle", "شرح", 300, false);
            AddColumn(g, "clmAmount", "مبلغ", 110, true, AmountFormat);
            AddColumn(g, "clmTotal", "جمع", 110, true, AmountFormat);
        }
        #endregion

        #region "   EVENTS   "

        /// <summary>
        /// Dates are filled here, before Shown triggers the first RunReport, so that run finds both
        /// boxes filled.
        /// </summary>
        private void frmFinancialStatements_Load(object sender, EventArgs e)
        {
            clsDateInput.SetReportRange(mskDateFrom, mskDateTo);
            UpdateTitle();
        }

        private void frmFinancialStatements_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 is marked handled so no other control also reacts to it, and it runs the same
            // path as the Show button.
            if (e.KeyCode == Keys.F5)
            {
                e.Handled = true;
                RunReport();
            }
        }

        /// <summary>
        /// The label gets the tab name plus the period taken from the live date boxes, and for the
        /// two statements also the cost method name. The form caption always stays just the tab
        /// name. Before the first successful run only the tab name is shown.
        /// </summary>
        private void UpdateTitle()
        {
            string tabName = tabReports.SelectedTab != null ? tabReports.SelectedTab.Text : "صورت‌های مالی";
            if (_bolReportReady)
            {
                // The balance sheet is a position at one date, so it shows only the end date; the
                // other two tabs show the from–to range.
                if (tabReports.SelectedIndex == (int)ReportTab.BalanceSheet)
                {
                    tabName = tabName + "  -  در تاریخ " + mskDateTo.Text;
                }
                else
                {
                    tabName = tabName + "  -  از " + mskDateFrom.Text + " تا " + mskDateTo.Text;
                }
                if (tabReports.SelectedIndex != (int)ReportTab.TrialBalance)
                {
                    tabName = tabName + "  -  " + clsCostOfGoods.MethodName(SelectedCostMethod);
                }
            }
            lblTitle.Text = tabName;
            this.Text = tabReports.SelectedTab != null ? tabReports.SelectedTab.Text : "صورت‌های مالی";
        }

        /// <summary>
        /// Math.Max turns a -1 selection into index 0, so a method is always returned as long as
        /// ReportMethods is not empty.
        /// </summary>
        private CostMethod SelectedCostMethod
        {
            get { return clsCostOfGoods.ReportMethods[Math.Max(cmbCostMethod.SelectedIndex, 0)]; }
        }

        /// <summary>
        /// Validates in order (start date, end date, their order, then the manual inventory if
        /// ticked) and stops at the first failure, focusing the faulty box. Nothing is cleared on
        /// failure, so the grids keep the previous report.
        /// </summary>
        private void RunReport()
        {
            DateTime dtmFrom;
            if (!TryParsePersianDate(mskDateFrom.Text, out dtmFrom))
            {
                AppMessageBox.Show("تاریخ شروع گزارش صحیح نیست.", "اشکال در تاریخ گزارش", MessageBoxButtons.OK, MessageBoxIcon.Information);
                mskDateFrom.Focus();
                return;
            }
            DateTime dtmTo;
            if (!TryParsePersianDate(mskDateTo.Text, out dtmTo))
            {
                AppMessageBox.Show("تاریخ پایان گزارش صحیح نیست.", "اشکال در تاریخ گزارش", MessageBoxButtons.OK, MessageBoxIcon.Information);
                mskDateTo.Focus();
                return;
            }
            if (dtmFrom > dtmTo)
            {
                AppMessageBox.Show("تاریخ شروع نباید بعد از تاریخ پایان باشد.", "اشکال در تاریخ گزارش", MessageBoxButtons.OK, MessageBoxIcon.Information);
                mskDateFrom.Focus();
                return;
            }
            // Null tells Build to compute the ending inventory itself; a ticked box with empty
            // text is sent as zero, because TryParseAmount accepts empty text.
            decimal? dclManualEndInventory = null;
            if (chkManualInventory.Checked)
            {
                decimal dcl;
                if (!TryParseAmount(txtEndInventory.Text, out dcl))
                {
                    AppMessageBox.Show("مبلغ موجودی کالای پایان دوره صحیح نیست.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtEndInventory.Focus();
                    return;
                }
                dclManualEndInventory = dcl;
            }

            Cursor = Cursors.WaitCursor;
            FinancialStatementsResult result;
            try
            {
                clsFinancialStatements builder = new clsFinancialStatements();
                // The combo index plus one gives the enum value, matching the constructor's minus
                // one.
                result = builder.Build(dtmFrom, dtmTo,
                    (TrialBalanceLevel)(cmbLevel.SelectedIndex + 1),
                    chkShowZero.Checked, chkExcludeClosing.Checked,
                    dclManualEndInventory, SelectedCostMethod);
            }
            catch (Exception ex)
            {
                // The cursor is restored in both the failure and the success path, because the
                // catch returns early.
                Cursor = Cursors.Default;
                AppMessageBox.Show("خطا در تهیه گزارش:\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Cursor = Cursors.Default;

            // State changes only after Build succeeds, so the dates, the ready flag and the grids
            // always describe the same run.
            _dateFrom = dtmFrom;
            _dateTo = dtmTo;
            _bolReportReady = true;
            if (!chkManualInventory.Checked)
            {
                // Shows the inventory Build computed, so the user can see it or tick the manual
                // box and adjust it; a manually entered figure is left untouched.
                txtEndInventory.Text = result.ComputedEndInventory.ToString("#,0");
            }
            FillTrialBalance(result.TrialBalance);
            FillStatement(grdProfitAndLoss, result.ProfitAndLoss);
            FillStatement(grdBalanceSheet, result.BalanceSheet);
            ShowWarnings(result);
            UpdateTitle();
        }

        /// <summary>
        /// Index 3 is the all-levels entry, which turns on tree display: each name is indented by
        /// five non-breaking spaces per depth level, so depth 2 gets ten.
        /// </summary>
        private void FillTrialBalance(List<TrialBalanceLine> lines)
        {
            bool tree = cmbLevel.SelectedIndex == 3;
            grdTrialBalance.SuspendLayout();
            grdTrialBalance.Rows.Clear();
            foreach (TrialBalanceLine line in lines)
            {
                string name = tree ? new string('\u00A0', line.Depth * 5) + line.AccountName : line.AccountName;
                int rowIndex = grdTrialBalance.Rows.Add(line.Code, name,
                    line.OpeningDebit, line.OpeningCreditor,
                    line.TurnoverDebit, line.TurnoverCreditor,
                    line.BalanceDebit, line.BalanceCreditor);
                DataGridViewRow row = grdTrialBalance.Rows[rowIndex];
                // Total rows take priority over depth styling; in tree mode, top-level rows are
                // tinted and bold and second-level rows are bold only.
                if (line.IsTotal)
                {
                    row.DefaultCellStyle.BackColor = TotalBack;
                    row.DefaultCellStyle.Font = new Font(grdTrialBalance.Font, FontStyle.Bold);
                }
                else if (tree && line.Depth == 0)
                {
                    row.DefaultCellStyle.BackColor = BlueTint;
                    row.DefaultCellStyle.Font = new Font(grdTrialBalance.Font, FontStyle.Bold);
                }
                else if (tree && line.Depth == 1)
                {
                    row.DefaultCellStyle.Font = new Font(grdTrialBalance.Font, FontStyle.Bold);
                }
            }
            grdTrialBalance.ResumeLayout();
            grdTrialBalance.ClearSelection();
        }

        /// <summary>
        /// Indents titles by six non-breaking spaces per indent level, and passes a missing Amount
        /// or Total as null so that cell stays empty and not 0.
        /// </summary>
        private void FillStatement(DataGridView grid, List<StatementLine> lines)
        {
            grid.SuspendLayout();
            grid.Rows.Clear();
            foreach (StatementLine line in lines)
            {
                string title = new string('\u00A0', line.Indent * 6) + line.Title;
                int rowIndex = grid.Rows.Add(title,
                    line.Amount.HasValue ? (object)line.Amount.Value : null,
                    line.Total.HasValue ? (object)line.Total.Value : null);
                DataGridViewRow row = grid.Rows[rowIndex];
                switch (line.LineType)
                {
                    case StatementLineType.Header:
                        row.DefaultCellStyle.Font = new Font(grid.Font, FontStyle.Bold);
                        row.DefaultCellStyle.ForeColor = BlueAccent;
                        break;
                    case StatementLineType.Subtotal:
                        row.DefaultCellStyle.Font = new Font(grid.Font, FontStyle.Bold);
                        row.DefaultCellStyle.BackColor = Color.FromArgb(248, 250, 252);
                        break;
                    case StatementLineType.Total:
                        row.DefaultCellStyle.Font = new Font(grid.Font, FontStyle.Bold);
                        row.DefaultCellStyle.BackColor = TotalBack;
                        break;
                    case StatementLineType.Warning:
                        row.DefaultCellStyle.BackColor = WarningBack;
                        break;
                }
                // Only a negative figure in the total column of a Total line is coloured red;
                // negative amounts on other lines keep the normal colour and show only the
                // parentheses from AmountFormat.
                if (line.Total.HasValue && line.Total.Value < 0 && line.LineType == StatementLineType.Total)
                {
                    row.Cells["clmTotal"].Style.ForeColor = NegativeRed;
                }
            }
            grid.ResumeLayout();
            grid.ClearSelection();
        }

        /// <summary>
        /// Gathers up to four messages, joins them one per line, and sizes the strip to fit them:
        /// it shows when at least one message applies and otherwise collapses to zero height.
        /// </summary>
        private void ShowWarnings(FinancialStatementsResult result)
        {
            List<string> warnings = new List<string>();
            if (result.InvoicesWithoutDocument > 0)
            {
                warnings.Add(string.Format(
                    "{0} فاکتور تا این تاریخ سند حسابداری خودکار ندارد و مبالغ آن در این گزارش‌ها لحاظ نشده است (با ویرایش و ذخیره مجدد فاکتور، سند آن ساخته می‌شود).",
                    result.InvoicesWithoutDocument));
            }
            if (result.SalesWithoutPurchase.Count > 0)
            {
                warnings.Add(string.Format(
                    "{0} کالا فروش رفته ولی خرید با مبلغ مثبت ندارد (خرید ندارد یا فی خرید/موجودی اول دوره ثبت نشده): {1}. " +
                    "فروش بدون موجودی این کالاها بدون سود حساب شد (نه کل فروش سود) و موجودی بدون فی با بهای صفر؛ " +
                    "تا خرید با فی ثبت نشود، سود این کالاها واقعی نیست.",
                    result.SalesWithoutPurchase.Count, clsFinancialStatements.DescribeSalesWithoutPurchase(result.SalesWithoutPurchase, 4)));
            }
            if (result.TrialBalanceDifference != 0)
            {
                warnings.Add("جمع مانده بدهکار و بستانکار تراز " + Math.Abs(result.TrialBalanceDifference).ToString("#,0") + " ریال اختلاف دارد.");
            }
            // Compared with the trial balance difference and not with zero: for example, a trial
            // difference of 0 with a balance sheet difference of 500 reports 500, while equal
            // differences add no second message.
            if (result.BalanceSheetDifference != result.TrialBalanceDifference)
            {
                warnings.Add("ترازنامه " + Math.Abs(result.BalanceSheetDifference).ToString("#,0") + " ریال اختلاف دارد (مانده حساب‌های انتظامی یا طبقه‌بندی نشده).");
            }
            lblWarning.Text = string.Join("\n", warnings);
            lblWarning.Visible = warnings.Count > 0;
            // The text is measured at the client width less 24, which matches the 12-pixel left
            // and right padding, then vertical padding plus 6 is added.
            lblWarning.Height = warnings.Count > 0
                ? TextRenderer.MeasureText(lblWarning.Text, lblWarning.Font, new Size(ClientSize.Width - 24, 0), TextFormatFlags.WordBreak).Height + lblWarning.Padding.Vertical + 6
                : 0;
        }

        /// <summary>
        /// جدول تبی که الان انتخاب است.
        /// </summary>
        private DataGridView CurrentGrid()
        {
            // Any index other than the two statement tabs, including -1 when no tab is selected,
            // falls back to the trial balance grid.
            switch ((ReportTab)tabReports.SelectedIndex)
            {
                case ReportTab.ProfitAndLoss:
                    return grdProfitAndLoss;
                case ReportTab.BalanceSheet:
                    return grdBalanceSheet;
                default:
                    return grdTrialBalance;
            }
        }

        /// <summary>
        /// Uses the stored dates of the last run, converted back to Persian form, so printed and
        /// exported headings match the data even if the date boxes have since been edited.
        /// </summary>
        private string ReportPeriodText()
        {
            if (tabReports.SelectedIndex == (int)ReportTab.BalanceSheet)
            {
                return "در تاریخ " + clsPublic.ConvertEnglishDateToPersianDate(_dateTo);
            }
            return "از تاریخ " + clsPublic.ConvertEnglishDateToPersianDate(_dateFrom)
                + " تا تاریخ " + clsPublic.ConvertEnglishDateToPersianDate(_dateTo);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            DataGridView grid = CurrentGrid();
            // Does nothing before a successful run or when the current grid has no rows.
            if (!_bolReportReady || grid.Rows.Count == 0)
            {
                return;
            }
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Excel (CSV)|*.csv";
            dlg.FileName = tabReports.SelectedTab.Text + ".csv";
            using (dlg)
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                StringBuilder sb = new StringBuilder();
                // The first CSV line is the report title with its period, the second holds the
                // column headers, and then one line follows per grid row.
                sb.AppendLine(CsvValue(tabReports.SelectedTab.Text + " - " + ReportPeriodText()));
                sb.AppendLine(string.Join(",", grid.Columns.Cast<DataGridViewColumn>().Select(c => CsvValue(c.HeaderText))));
                foreach (DataGridViewRow row in grid.Rows)
                {
                    // Decimals are written with the invariant culture without quotes or
                    // separators, so -1500 becomes -1500. All other cells are quoted after their
                    // indent spaces are turned into normal spaces and trimmed, which drops the
                    // tree indentation, and an empty cell becomes "".
                    sb.AppendLine(string.Join(",", row.Cells.Cast<DataGridViewCell>().Select(c =>
                        c.Value is decimal ? ((decimal)c.Value).ToString(CultureInfo.InvariantCulture)
                                           : CsvValue(Convert.ToString(c.Value).Replace('\u00A0', ' ').Trim()))));
                }
                try
                {
                    // UTF8Encoding(true) writes a byte order mark, which marks the file as UTF-8
                    // so the Persian text is read correctly.
                    File.WriteAllText(dlg.FileName, sb.ToString(), new UTF8Encoding(true));
                }
                catch (Exception ex)
                {
                    AppMessageBox.Show("ذخیره فایل انجام نشد:\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Wraps a value in double quotes and doubles any inner quote, so a"b becomes "a""b"; null
        /// returns an empty, unquoted string.
        /// </summary>
        internal static string CsvValue(string value)
        {
            if (value == null)
            {
                return "";
            }
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
        #endregion

        #region "   PRINT   "

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Captured before the ready check so PrintPage has a grid to read; the same two guards
            // as the export apply.
            _printGrid = CurrentGrid();
            if (!_bolReportReady || _printGrid.Rows.Count == 0)
            {
                return;
            }
            using (PrintDocument doc = new PrintDocument())
            {
                doc.DocumentName = tabReports.SelectedTab.Text;
                // Only the eight-column trial balance prints in landscape; the three-column
                // statements use portrait.
                doc.DefaultPageSettings.Landscape = _printGrid == grdTrialBalance;
                doc.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
                // The preview renders the document and printing from the preview renders it again,
                // so each run must start back at the first row.
                doc.BeginPrint += delegate(object s, PrintEventArgs a)
                {
                    _printRowIndex = 0;
                };
                clsPrintCredit.Attach(doc);
                doc.PrintPage += PrintPage;
                using (PrintPreviewDialog preview = new PrintPreviewDialog())
                {
                    preview.Document = doc;
                    preview.WindowState = FormWindowState.Maximized;
                    preview.ShowIcon = false;
                    preview.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Each page repeats the store name (when set), the tab title, the period and the column
        /// header, then draws rows until the next row would cross the bottom margin.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            Rectangle bounds = e.MarginBounds;
            float y = bounds.Top;
            using (Font titleFont = new Font(Font.FontFamily, 13.0F, FontStyle.Bold))
            using (Font subFont = new Font(Font.FontFamily, 9.5F, FontStyle.Regular))
            using (Font cellFont = new Font(Font.FontFamily, 9.0F, FontStyle.Regular))
            using (Font boldFont = new Font(Font.FontFamily, 9.0F, FontStyle.Bold))
            using (StringFormat titleFormat = new StringFormat(StringFormatFlags.DirectionRightToLeft))
            using (StringFormat cellFormat = new StringFormat(StringFormatFlags.DirectionRightToLeft | StringFormatFlags.NoWrap))
            using (Pen pen = new Pen(Color.FromArgb(203, 213, 225)))
            {
                titleFormat.Alignment = StringAlignment.Center;
                titleFormat.LineAlignment = StringAlignment.Center;
                titleFormat.Trimming = StringTrimming.EllipsisCharacter;
                cellFormat.Alignment = StringAlignment.Near;
                cellFormat.LineAlignment = StringAlignment.Center;
                cellFormat.Trimming = StringTrimming.EllipsisCharacter;

                string storeName = clsOption.StoreName;
                if (!string.IsNullOrEmpty(storeName))
                {
                    e.Graphics.DrawString(storeName, subFont, Brushes.Black, new RectangleF(bounds.Left, y, bounds.Width, subFont.Height + 4), titleFormat);
                    y += subFont.Height + 4;
                }
                e.Graphics.DrawString(tabReports.SelectedTab.Text, titleFont, Brushes.Black, new RectangleF(bounds.Left, y, bounds.Width, titleFont.Height + 6), titleFormat);
                y += titleFont.Height + 6;
                e.Graphics.DrawString(ReportPeriodText(), subFont, Brushes.Black, new RectangleF(bounds.Left, y, bounds.Width, subFont.Height + 4), titleFormat);
                y += subFont.Height + 12;

                // ستون‌های قابل نمایش (مثل نمایش جدول)
                List<DataGridViewColumn> columns = _printGrid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).ToList();
                // Printed widths follow the grid's fill weights: in the trial balance the name
                // column gets 190/770 of the width, and in a statement the title gets 300/520,
                // about 58 percent.
                float totalWeight = columns.Sum(c => c.FillWeight);
                float[] widths = columns.Select(c => bounds.Width * c.FillWeight / totalWeight).ToArray();

                // سربرگ جدول
                float headerHeight = boldFont.Height * 2 + 8;
                // Columns are laid out from the right margin leftward, matching the right-to-left
                // grid.
                float x = bounds.Right;
                for (int i = 0; i < columns.Count; i++)
                {
                    RectangleF cell = new RectangleF(x - widths[i], y, widths[i], headerHeight);
                    e.Graphics.FillRectangle(Brushes.Gainsboro, cell);
                    e.Graphics.DrawRectangle(pen, cell.X, cell.Y, cell.Width, cell.Height);
                    e.Graphics.DrawString(columns[i].HeaderText, boldFont, Brushes.Black, cell, titleFormat);
                    x -= widths[i];
                }
                y += headerHeight;

                float rowHeight = cellFont.Height + 8;
                while (_printRowIndex < _printGrid.Rows.Count)
                {
                    // Leaves _printRowIndex on the row that did not fit, so the next PrintPage
                    // call starts with it.
                    if (y + rowHeight > bounds.Bottom)
                    {
                        e.HasMorePages = true;
                        return;
                    }
                    DataGridViewRow row = _printGrid.Rows[_printRowIndex];
                    // Bold text and row background are copied from the row styles that
                    // FillTrialBalance and FillStatement set.
                    bool bold = row.DefaultCellStyle.Font != null && row.DefaultCellStyle.Font.Bold;
                    Color background = row.DefaultCellStyle.BackColor;
                    clsGridMarks.Handle handle = clsGridMarks.Find(_printGrid);
                    int mark = handle == null ? 0 : handle.MarkOf(row);
                    // A non-zero mark from clsGridMarks replaces the row background and the text
                    // brush; 0 means the row has no mark.
                    if (mark != 0)
                    {
                        background = clsGridMarks.BackColor(mark);
                    }
                    Brush foreground = mark != 0 ? clsGridMarks.PrintTextBrush(mark) : Brushes.Black;
                    x = bounds.Right;
                    // Empty or white backgrounds are not filled, so plain rows stay unpainted.
                    if (!background.IsEmpty && background != Color.White)
                    {
                        using (SolidBrush fill = new SolidBrush(background))
                        {
                            e.Graphics.FillRectangle(fill, bounds.Left, y, bounds.Width, rowHeight);
                        }
                    }
                    for (int i = 0; i < columns.Count; i++)
                    {
                        RectangleF cell = new RectangleF(x - widths[i], y, widths[i], rowHeight);
                        // FormattedValue applies the column format, so printed numbers carry the
                        // same separators, parentheses and blank zeros as the screen.
                        string value = Convert.ToString(row.Cells[columns[i].Index].FormattedValue);
                        bool numeric = columns[i].ValueType == typeof(decimal);
                        RectangleF textArea = new RectangleF(cell.X + 3, cell.Y, cell.Width - 6, cell.Height);
                        // Numbers use the centred title format; text uses the near alignment,
                        // which in right-to-left direction places it at the right edge.
                        e.Graphics.DrawString(value, bold ? boldFont : cellFont, foreground, textArea, numeric ? titleFormat : cellFormat);
                        x -= widths[i];
                    }
                    e.Graphics.DrawLine(pen, bounds.Left, y + rowHeight, bounds.Right, y + rowHeight);
                    y += rowHeight;
                    _printRowIndex++;
                }
                e.HasMorePages = false;
            }
        }
        #endregion

        #region "   HELPERS   "

        /// <summary>
        /// Converts Persian and Arabic-Indic digits, splits on slashes, and needs exactly three
        /// integer parts. For example, ۱۴۰۳/۰۱/۱۵ becomes 1403/01/15, year 1403 month 1 day 15,
        /// which PersianCalendar turns into a Gregorian DateTime.
        /// </summary>
        internal static bool TryParsePersianDate(string strDate, out DateTime dt)
        {
            dt = DateTime.MinValue;
            string[] parts = ToLatinDigits(strDate ?? "").Split('/');
            int year;
            int month;
            int day;
            if (parts.Length != 3 || !int.TryParse(parts[0].Trim(), out year) || !int.TryParse(parts[1].Trim(), out month) || !int.TryParse(parts[2].Trim(), out day))
            {
                return false;
            }
            try
            {
                // An out-of-range month or day, such as month 13, makes the constructor throw, and
                // the catch turns that into false.
                dt = new DateTime(year, month, day, new PersianCalendar());
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes Latin commas, the Arabic comma and the Arabic thousands separator before
        /// parsing. Empty input counts as zero and succeeds, and negative values are rejected.
        /// </summary>
        private static bool TryParseAmount(string strAmount, out decimal dcl)
        {
            string s = ToLatinDigits(strAmount ?? "").Replace(",", "").Replace("،", "").Replace("٬", "").Trim();
            if (s.Length == 0)
            {
                dcl = 0;
                return true;
            }
            return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out dcl) && dcl >= 0;
        }

        /// <summary>
        /// Maps each Persian (U+06F0–U+06F9) and Arabic-Indic (U+0660–U+0669) digit to ASCII by its
        /// offset from that range's zero, so '۷' minus '۰' is 7 and gives '7'. Every other
        /// character is copied unchanged.
        /// </summary>
        private static string ToLatinDigits(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c >= '۰' && c <= '۹')
                {
                    sb.Append((char)('0' + (c - '۰')));
                }
                else if (c >= '٠' && c <= '٩')
                {
                    sb.Append((char)('0' + (c - '٠')));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        #endregion
    }
}
