/*
 * Builds a report window that totals income and expense over a Persian-calendar date range, month
 * by month, and shows the totals in four summary tiles, a bar chart and a grid, with print,
 * preview and CSV export. The preset combo, the two date boxes, the Show button and F5 all lead to
 * LoadReport, which parses the range, asks clsIncomeExpenseSummary.Build for a result and keeps it
 * in the shared result field. Fill then writes that one result into the grid, chart and tiles. The
 * placed and loading flags keep the form's own date writes from acting like user edits.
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
using ObvaVo.Windows.Forms;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using BellaVan.Classes;

namespace BellaVan.Forms_Report
{
    //----------------------------------------------------------------
    /// <summary>
    /// صورت خلاصه وضعیت درآمد و هزینه: بازه تاریخی با جمع درآمد و هزینه،
    /// سود یا زیان هر ماه و نمودار ستونی درآمد و هزینه.
    /// </summary>
    [MarkableReport]
    public class frmIncomeExpenseSummary : frmJaltelin
    {
        //----------------------------------------------------------------
        #region " === Construct === "

        /// <summary>بازه دلخواه</summary>
        const int PresetCustom = 4;

        /// <summary>
        /// Becomes true only at the end of the first OnLoad, after the fields are positioned and
        /// the first preset is written; until then the combo and date-box handlers return at once.
        /// </summary>
        bool placed;
        /// <summary>
        /// Raised while the form itself sets the combo index or the date boxes, so those writes
        /// neither switch the combo to the custom preset nor start a reload.
        /// </summary>
        bool loading;
        /// <summary>
        /// Last successful build, or null after a failed build; Fill, Export and Print all read it,
        /// and the print, preview and export buttons are enabled only while it is non-null.
        /// </summary>
        IncomeExpenseResult result;
        SettingsCard cardFilter;
        ComboBox cmbPreset;
        ObvaVo.Windows.Forms.MaskedTextBox mskFrom;
        ObvaVo.Windows.Forms.MaskedTextBox mskTo;
        Button btnShow;
        Button btnPrint;
        Button btnPreview;
        Button btnExport;
        Label lblIncome;
        Label lblIncomeNote;
        Label lblExpense;
        Label lblExpenseNote;
        Label lblNet;
        Label lblNetNote;
        Label lblMargin;
        Label lblMarginNote;
        Label lblSide;
        Label lblMessage;
        ChartPanel chart;
        DataGridView grid;

        //----------------------------------------------------------------
        static readonly string[] Presets = { "سال جاری", "ماه جاری", "۳ ماه اخیر", "سال گذشته", "بازه دلخواه" };
        /// <summary>
        /// Ten headers in the same order as the grid columns, RowCells, the CSV rows and the ten
        /// print weights; adding a column means changing all of these together.
        /// </summary>
        static readonly string[] Headers = { "ماه", "فروش کالا", "درآمد خدمات", "سایر درآمدها", "جمع درآمد", "خرید خالص", "سایر هزینه‌ها", "جمع هزینه", "سود (زیان) ماه", "جمع تجمعی" };

        /// <summary>
        /// Shared Persian calendar used by ApplyPreset to find the start of the Persian year and to
        /// step back by months and years.
        /// </summary>
        static readonly PersianCalendar Pc = new PersianCalendar();
        static readonly Color IncomeInk = CheckFormKit.Accent;
        static readonly Color ExpenseInk = Color.FromArgb(194, 65, 12);
        static readonly Color TotalBack = Color.FromArgb(226, 232, 240);

        /// <summary>
        /// Sets the window's size and right-to-left layout and creates the controls; the filter
        /// fields are positioned later in OnLoad, once the filter card has its laid-out width.
        /// </summary>
        public frmIncomeExpenseSummary()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "صورت خلاصه وضعیت درآمد و هزینه";
            Rectangle work = Screen.PrimaryScreen.WorkingArea;
            // Caps the client area at 1180 by 860 but keeps a margin inside the primary screen's
            // working area; on a 1024 by 728 working area it becomes 1004 by 688, and MinimumSize
            // below then still applies.
            ClientSize = new Size(Math.Min(1180, work.Width - 20), Math.Min(860, work.Height - 40));
            MinimumSize = new Size(960, 640);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        void BuildLayout()
        {
            Color accent = CheckFormKit.Accent;

            cmbPreset = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            cmbPreset.Items.AddRange(Presets.Select(p => (object)p).ToArray());
            // This first selection happens before placed is set, so the handler below returns
            // without loading anything.
            cmbPreset.SelectedIndex = 0;
            // Choosing the custom entry (index 4) only keeps the typed dates and does not reload;
            // any other preset writes its own dates and then reloads the report.
            cmbPreset.SelectedIndexChanged += (s, e) =>
            {
                if (!placed || loading)
                {
                    return;
                }
                if (cmbPreset.SelectedIndex != PresetCustom)
                {
                    ApplyPreset(cmbPreset.SelectedIndex);
                    LoadReport();
                }
            };

            // Both boxes start with the text "13"; OnLoad replaces it through ApplyPreset before
            // the form is shown.
            mskFrom = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = Mask.Date, Text = "13" };
            mskTo = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = Mask.Date, Text = "13" };
            // After setup, any edit to either date box moves the combo to the custom entry; the
            // combo handler does not reload for that entry, so the new range takes effect only
            // when Show or F5 is used.
            EventHandler rangeChanged = (s, e) => { if (placed && !loading) cmbPreset.SelectedIndex = PresetCustom; };
            mskFrom.TextChanged += rangeChanged;
            mskTo.TextChanged += rangeChanged;

            btnShow = CheckFormKit.NewButton("نمایش (F5)", primary: true);
            btnShow.Click += (s, e) => LoadReport();

            cardFilter = CheckFormKit.FieldCard("بازه گزارش", accent);

            // Four equal 25% columns, one for each summary tile: income, expense, net result and
            // margin.
            TableLayoutPanel tiles = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 4,
                RowCount = 1,
                Margin = new Padding(0, 4, 0, 4)
            };
            for (int i = 0; i < 4; i++)
            {
                tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            }
            tiles.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            // Each Tile call returns a tile control and hands back its value label and note label
            // through out parameters; Fill writes those labels later.
            tiles.Controls.Add(frmBankCashSummary.Tile("جمع درآمد", IncomeInk, out lblIncome, out lblIncomeNote), 0, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("جمع هزینه", ExpenseInk, out lblExpense, out lblExpenseNote), 1, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("سود (زیان) بازه", CheckFormKit.Muted, out lblNet, out lblNetNote), 2, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("حاشیه سود", CheckFormKit.Teal, out lblMargin, out lblMarginNote), 3, 0);

            Panel cardChart = CheckFormKit.Card("نمودار ماهانه درآمد و هزینه", null, accent);
            chart = new ChartPanel { Dock = DockStyle.Fill };
            // The chart fills the body of its card; it stays empty until Fill hands it the months.
            CheckFormKit.CardBody(cardChart).Controls.Add(chart);

            lblSide = new Label();
            Panel cardGrid = CheckFormKit.Card("جدول ماهانه", lblSide, accent);
            grid = CheckFormKit.Grid();
            // The column names given here are the keys that GridCellFormatting and the fill-weight
            // rule below match on, so renaming one means changing those checks too.
            AddColumn("clmMonth", "ماه", 140);
            AddColumn("clmSales", "فروش کالا", 120);
            AddColumn("clmServices", "درآمد خدمات", 120);
            AddColumn("clmOtherIncome", "سایر درآمدها", 120);
            AddColumn("clmIncome", "جمع درآمد", 130).DefaultCellStyle.Font = CheckFormKit.Bold(8.25f);
            AddColumn("clmPurchase", "خرید خالص", 120);
            AddColumn("clmOtherExpense", "سایر هزینه‌ها", 120);
            AddColumn("clmExpense", "جمع هزینه", 130).DefaultCellStyle.Font = CheckFormKit.Bold(8.25f);
            AddColumn("clmNet", "سود (زیان) ماه", 140).DefaultCellStyle.Font = CheckFormKit.Bold(8.25f);
            AddColumn("clmCumulative", "جمع تجمعی", 140);
            foreach (DataGridViewColumn column in grid.Columns)
            {
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                column.MinimumWidth = 84;
                // In Fill mode the widths come from these weights: 120 for the month column, 112
                // for the income, expense and net totals, 100 for the rest; the total is 1056, so
                // the month column gets about 11.4% of the grid width but never less than 84 px.
                column.FillWeight = column.Index == 0 ? 120 : column.Name == "clmIncome" || column.Name == "clmExpense" || column.Name == "clmNet" ? 112 : 100;
                // Every column except the month name is centred, in both its cells and its header.
                if (column.Index != 0)
                {
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
            }
            grid.CellFormatting += new DataGridViewCellFormattingEventHandler(GridCellFormatting);
            CheckFormKit.CardBody(cardGrid).Controls.Add(grid);

            // The filter card, tiles, chart and grid go into rows 0 to 3 of this table, in that
            // order.
            TableLayoutPanel root = CheckFormKit.Root(128, 98, 190, 0);
            root.Controls.Add(cardFilter, 0, 0);
            root.Controls.Add(tiles, 0, 1);
            root.Controls.Add(cardChart, 0, 2);
            root.Controls.Add(cardGrid, 0, 3);

            lblMessage = new Label();
            btnPrint = CheckFormKit.NewButton("چاپ" + Environment.NewLine + "(F9)", primary: true);
            btnPrint.Width = 120;
            btnPrint.Click += (s, e) => Print(false);
            btnPreview = CheckFormKit.NewButton("پیش‌نمایش" + Environment.NewLine + "(F8)", primary: false);
            btnPreview.Width = 120;
            btnPreview.Click += (s, e) => Print(true);
            btnExport = CheckFormKit.NewButton("خروجی اکسل", primary: false);
            btnExport.Width = 120;
            btnExport.Click += (s, e) => Export();
            Button btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", primary: false);
            btnClose.Width = 120;
            btnClose.Click += (s, e) => Close();

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, btnPrint, btnPreview, btnExport, btnClose));
            // Banner text for the window; the F5 hint in it matches the key handled in
            // ProcessCmdKey.
            Controls.Add(CheckFormKit.Banner("صورت خلاصه وضعیت درآمد و هزینه",
                "درآمد و هزینه هر ماه شمسی از اسناد حسابداری، با سود یا زیان ماه و جمع تجمعی   •   F5 نمایش",
                ((char)0xE825).ToString(), accent));
        }

        /// <summary>
        /// Returns the new column so callers can change its style in the same statement, as the
        /// bold total columns do.
        /// </summary>
        DataGridViewTextBoxColumn AddColumn(string name, string header, int width)
        {
            return CheckFormKit.AddColumn(grid, name, header, width);
        }

        #endregion

        //----------------------------------------------------------------
        #region " === Filter === "
        void PlaceFields()
        {
            // Lays the combo, the two date boxes and the Show button out in one row from right to
            // left, 44 px from the top of the filter card.
            AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Right;
            const int rowTop = 44;
            // With a card 900 px wide the four positions come out as 704, 556, 408 and 290.
            int right = cardFilter.Width - 16 - 180;
            CheckFormKit.PlaceField(cardFilter, "بازه آماده", cmbPreset, right, 180, rowTop, anchor);
            right -= 180 - 32;
            CheckFormKit.PlaceField(cardFilter, "از تاریخ", mskFrom, right, 140, rowTop, anchor);
            right -= 140 + 8;
            CheckFormKit.PlaceField(cardFilter, "تا تاریخ", mskTo, right, 140, rowTop, anchor);
            right -= 110 + 8;
            CheckFormKit.PlaceButton(cardFilter, btnShow, right, 110, rowTop, anchor);
        }

        /// <summary>
        /// Writes the date range for a preset into the two date boxes; case 0 and any other index
        /// outside 1 to 3 fall to the default of the current Persian year up to today.
        /// </summary>
        void ApplyPreset(int preset)
        {
            DateTime today = clsDateInput.Today.Date;
            // Day 1 of month 1 of today's Persian year.
            DateTime yearStart = new DateTime(Pc.GetYear(today), 1, 1, Pc);
            DateTime from;
            DateTime to = today;
            switch (preset)
            {
                case 1: // ماه جاری
                    from = clsDateInput.MonthStart(today);
                    break;
                case 2: // ۳ ماه اخیر
                    // Start of the current month moved back two months, which gives three whole
                    // months counting the current one; if today falls in month 5, the range starts
                    // on day 1 of month 3.
                    from = Pc.AddMonths(clsDateInput.MonthStart(today), -2);
                    break;
                case 3: // سال گذشته
                    // The whole previous Persian year, from its first day to the day before this
                    // year's first day.
                    from = Pc.AddYears(yearStart, -1);
                    to = yearStart.AddDays(-1);
                    break;
                default: // سال جاری
                    from = yearStart;
                    break;
            }
            // Saves and then restores loading rather than clearing it, so a call made from OnLoad,
            // where loading is already set, leaves it set.
            bool previous = loading;
            loading = true;
            clsDateInput.SetDate(mskFrom, from);
            clsDateInput.SetDate(mskTo, to);
            loading = previous;
        }

        /// <summary>
        /// Runs its setup only once; later loads go straight to the base class.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                // The layout pass runs first so that cardFilter.Width is final before PlaceFields
                // works out positions from it.
                PerformLayout();
                PlaceFields();
                loading = true;
                // Moving to -1 and back to 0 raises SelectedIndexChanged even though 0 was already
                // selected; the handler returns at once because loading is set.
                cmbPreset.SelectedIndex = -1;
                cmbPreset.SelectedIndex = 0;
                clsDateInput.Mark(mskFrom, DateRole.ReportStart);
                clsDateInput.Mark(mskTo, DateRole.ReportEnd);
                ApplyPreset(0);
                loading = false;
                // Set last, so nothing above triggers the handlers that watch placed.
                placed = true;
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// The first report is built only after the form is shown, and only after OnLoad has filled
        /// in the date range.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            LoadReport();
        }
        #endregion

        //----------------------------------------------------------------
        #region " === Data === "
        void LoadReport()
        {
            DateTime? from = CheckReports.ParseDate(mskFrom.Text);
            DateTime? to = CheckReports.ParseDate(mskTo.Text);
            // A null from ParseDate for either box stops the load, and focus goes to the first box
            // that could not be read.
            if (!from.HasValue || !to.HasValue)
            {
                ShowMessage("تاریخ شروع و پایان گزارش را کامل وارد کنید (مثلاً ۱۴۰۵/۰۱/۰۱).", true);
                (!from.HasValue ? (Control)mskFrom : mskTo).Focus();
                return;
            }
            // Equal dates are accepted, giving a one-day range.
            if (from.Value > to.Value)
            {
                ShowMessage("تاریخ شروع از تاریخ پایان بزرگ‌تر است.", true);
                mskFrom.Focus();
                return;
            }

            // The previous cursor is put back in the finally block, whether Build succeeds or
            // throws.
            Cursor previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                result = clsIncomeExpenseSummary.Build(from.Value, to.Value);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "صورت خلاصه وضعیت درآمد و هزینه");
                // Clearing result before Fill empties the grid and chart, resets the tiles and
                // disables print and export; the return skips the lines below, which would read
                // result.
                result = null;
                Fill();
                ShowMessage("گزارش ساخته نشد: " + ex.Message, true);
                return;
            }
            finally
            {
                Cursor.Current = previous;
            }

            Fill();
            // The side label shows the From and To dates on the returned result, not the text
            // typed in the boxes.
            lblSide.Text = clsDigits.Convert("از " + PersianDate(result.From) + " تا " + PersianDate(result.To));
            // All is also true for an empty month list, so a range with no months shows the
            // no-documents message.
            if (result.Months.All(m => m.IsEmpty))
            {
                ShowMessage("در این بازه سند درآمد یا هزینه‌ای ثبت نشده است.", false);
            }
            else
            {
                ShowMessage("هزینه شامل خرید خالص و هزینه‌های ثبت‌شده است؛ موجودی و بهای تمام شده کالا حساب نشده. سود ناخالص و خالص: «صورت سود و زیان».", false);
            }
        }

        /// <summary>
        /// Rebuilds the grid from result with the period total as the first row, then one row per
        /// month, and fills the chart and the tiles from the same data; a null result leaves
        /// everything blank.
        /// </summary>
        void Fill()
        {
            grid.SuspendLayout();
            grid.Rows.Clear();
            if (result != null)
            {
                DataGridViewRow total = grid.Rows[grid.Rows.Add(RowCells("جمع بازه",
                    result.Sales, result.Services, result.OtherIncome, result.Income,
                    result.Purchase, result.OtherExpense, result.Expense, result.Net, ""))];
                total.DefaultCellStyle.BackColor = TotalBack;
                total.DefaultCellStyle.Font = CheckFormKit.Bold(8.75f);
                // The string tag marks the total row; Print finds it by this tag and moves it to
                // the end of the printout.
                total.Tag = "total";
                foreach (IncomeExpenseMonth month in result.Months)
                {
                    // Month rows show the running total in the last column; the total row leaves
                    // that column empty.
                    grid.Rows.Add(RowCells(clsIncomeExpenseSummary.MonthName(month.Month) + " " + month.Year,
                        month.Sales, month.Services, month.OtherIncome, month.Income,
                        month.Purchase, month.OtherExpense, month.Expense, month.Net, Signed(month.Cumulative)));
                }
            }
            grid.ResumeLayout();
            grid.ClearSelection();
            // A null list makes the chart paint its no-data message.
            chart.SetData(result == null ? null : result.Months);

            bool hasData = result != null;
            btnPrint.Enabled = btnPreview.Enabled = btnExport.Enabled = hasData;
            if (!hasData)
            {
                // When there is no result, the tiles show "-" and empty notes and keep their
                // previous colours.
                lblIncome.Text = lblExpense.Text = lblNet.Text = lblMargin.Text = "-";
                lblIncomeNote.Text = lblExpenseNote.Text = lblNetNote.Text = lblMarginNote.Text = "";
                return;
            }
            lblIncome.Text = Money(result.Income);
            lblIncomeNote.Text = "فروش " + Short(result.Sales + result.Services) + " • سایر " + Short(result.OtherIncome);
            lblExpense.Text = Money(result.Expense);
            lblExpenseNote.Text = "خرید " + Short(result.Purchase) + " • سایر " + Short(result.OtherExpense);
            // A loss is shown as a positive amount after the word for loss and painted red; zero
            // and profit are painted green.
            lblNet.Text = result.Net >= 0 ? Money(result.Net) : "زیان " + Money(-result.Net);
            lblNet.ForeColor = result.Net < 0 ? CheckFormKit.Danger : CheckFormKit.Success;
            lblNetNote.Text = result.Months.Count.ToString("#,0") + " ماه";
            // Margin is net times 100 divided by income, so with income 2,000,000 and net −150,000
            // it is −7.5 and shows as the word for negative followed by 7.5%. The guard also skips
            // zero and negative income, which would otherwise divide by zero or give a sign that
            // makes no sense.
            if (result.Income > 0)
            {
                decimal margin = result.Net * 100 / result.Income;
                // Math.Round on a decimal rounds halves to even by default, so 12.25 becomes 12.2.
                lblMargin.Text = (margin < 0 ? "منفی " : "") + Math.Abs(Math.Round(margin, 1)).ToString("0.#", clsPublic.farsi_Languege_Culture) + "%";
                lblMargin.ForeColor = margin < 0 ? CheckFormKit.Danger : CheckFormKit.Teal;
                lblMarginNote.Text = "سود نسبت به جمع درآمد";
            }
            else
            {
                lblMargin.Text = "-";
                lblMargin.ForeColor = CheckFormKit.Muted;
                lblMarginNote.Text = "درآمدی ثبت نشده";
            }
            // Digit conversion runs once at the end, after every tile text has been built.
            foreach (Label card in new[] { lblIncome, lblIncomeNote, lblExpense, lblExpenseNote, lblNet, lblNetNote, lblMargin, lblMarginNote })
            {
                card.Text = clsDigits.Convert(card.Text);
            }
        }

        /// <summary>
        /// Builds the ten display strings for one grid row; net always goes through Signed, so a
        /// zero net reads "0", while zero amounts in the other columns read "-". The running total
        /// arrives already formatted.
        /// </summary>
        static string[] RowCells(string title, decimal sales, decimal services, decimal otherIncome, decimal income,
            decimal purchase, decimal otherExpense, decimal expense, decimal net, string cumulative)
        {
            return new[]
            {
                title, Cell(sales), Cell(services), Cell(otherIncome), Cell(income), Cell(purchase),
                Cell(otherExpense), Cell(expense), Signed(net), cumulative
            };
        }

        /// <summary>
        /// Zero shows as "-", which GridCellFormatting then greys out.
        /// </summary>
        static string Cell(decimal value)
        {
            return value == 0 ? "-" : Signed(value);
        }

        /// <summary>
        /// Colours cells by their stored text, first match winning: "-" is muted, the income and
        /// expense total columns get their fixed colours, net or running-total text that starts
        /// with the negative word turns red, and any other non-empty net other than "0" turns
        /// green.
        /// </summary>
        void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            string column = grid.Columns[e.ColumnIndex].Name;
            string value = grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value as string ?? "";
            if (value == "-")
            {
                e.CellStyle.ForeColor = CheckFormKit.Muted;
            }
            else if (column == "clmIncome") { e.CellStyle.ForeColor = IncomeInk; }
            else if (column == "clmExpense") { e.CellStyle.ForeColor = ExpenseInk; }
            else if ((column == "clmNet" || column == "clmCumulative") && value.StartsWith("منفی")) { e.CellStyle.ForeColor = CheckFormKit.Danger; }
            else if (column == "clmNet" && value != "" && value != "0") { e.CellStyle.ForeColor = CheckFormKit.Success; }
        }

        /// <summary>
        /// The footer message is red for errors and muted otherwise.
        /// </summary>
        void ShowMessage(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblMessage.Text = clsDigits.Convert(text);
        }

        /// <summary>
        /// Whole amounts with group separators in the application's Persian culture; the "#,0"
        /// format rounds away any fraction.
        /// </summary>
        static string Money(decimal value)
        {
            return value.ToString("#,0", clsPublic.farsi_Languege_Culture);
        }

        /// <summary>
        /// A negative value is written as the word for negative followed by its absolute amount,
        /// not with a minus sign.
        /// </summary>
        static string Signed(decimal value)
        {
            return value < 0 ? "منفی " + Money(-value) : Money(value);
        }

        /// <summary>
        /// Compact amount for tile notes and chart axes: 2,345,000,000 gives 2.3 followed by the
        /// word for billion, 1,250,000 rounds half to even to 1.2 followed by the word for million,
        /// and anything under a million is shown in full with separators. Negative values get the
        /// negative word in front.
        /// </summary>
        internal static string Short(decimal value)
        {
            decimal magnitude = Math.Abs(value);
            string unit;
            if (magnitude >= 1000000000m)
            {
                unit = Math.Round(magnitude / 1000000000m, 1).ToString("0.#", clsPublic.farsi_Languege_Culture) + " میلیارد";
            }
            else if (magnitude >= 1000000m)
            {
                unit = Math.Round(magnitude / 1000000m, 1).ToString("0.#", clsPublic.farsi_Languege_Culture) + " میلیون";
            }
            else
            {
                unit = magnitude.ToString("#,0", clsPublic.farsi_Languege_Culture);
            }
            return value < 0 ? "منفی " + unit : unit;
        }

        static string PersianDate(DateTime value)
        {
            return clsPublic.ConvertEnglishDateToPersianDate(value);
        }
        #endregion

        //----------------------------------------------------------------
        #region " === Behavior === "
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F5:
                    LoadReport();
                    return true;
                case Keys.F9:
                case Keys.Control | Keys.P:
                    if (btnPrint.Enabled)
                    {
                        Print(false);
                    }
                    return true;
                case Keys.F8:
                    if (btnPreview.Enabled)
                    {
                        Print(true);
                    }
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Writes a title line, the headers, one line per month and the period total last, which is
        /// the reverse of the grid, where the total row comes first.
        /// </summary>
        void Export()
        {
            if (result == null)
            {
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Excel (CSV)|*.csv", FileName = "صورت خلاصه وضعیت درآمد و هزینه.csv" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                StringBuilder csv = new StringBuilder();
                csv.AppendLine(frmFinancialStatements.CsvValue("صورت خلاصه وضعیت درآمد و هزینه - از " + PersianDate(result.From) + " تا " + PersianDate(result.To)));
                // Header text and month names go through CsvValue, while numbers are written
                // unquoted through Num.
                csv.AppendLine(string.Join(",", Headers.Select(frmFinancialStatements.CsvValue)));
                foreach (IncomeExpenseMonth m in result.Months)
                {
                    csv.AppendLine(string.Join(",",
                        frmFinancialStatements.CsvValue(clsIncomeExpenseSummary.MonthName(m.Month) + " " + m.Year),
                        Num(m.Sales), Num(m.Services), Num(m.OtherIncome), Num(m.Income),
                        Num(m.Purchase), Num(m.OtherExpense), Num(m.Expense), Num(m.Net), Num(m.Cumulative)));
                }
                csv.AppendLine(string.Join(",",
                    frmFinancialStatements.CsvValue("جمع بازه"), Num(result.Sales), Num(result.Services), Num(result.OtherIncome), Num(result.Income),
                    Num(result.Purchase), Num(result.OtherExpense), Num(result.Expense), Num(result.Net), ""));
                try
                {
                    // UTF8Encoding(true) writes a byte-order mark, which helps spreadsheet
                    // programs read the Persian text correctly; write errors are logged and
                    // reported in a message box, and the report stays as it was.
                    File.WriteAllText(dialog.FileName, csv.ToString(), new UTF8Encoding(true));
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "خروجی صورت خلاصه وضعیت درآمد و هزینه");
                    AppMessageBox.Show(this, "ذخیره فایل انجام نشد:\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Invariant culture with no grouping keeps the figures numeric in a spreadsheet and keeps
        /// every stored decimal, so 1500.50 is written as "1500.50".
        /// </summary>
        static string Num(decimal value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        //----------------------------------------------------------------
        #region " === Print === "
        void Print(bool preview)
        {
            if (result == null)
            {
                return;
            }
            // Month rows keep their grid order, and the tagged total row is added after them so it
            // prints last.
            List<DataGridViewRow> printRows = grid.Rows.Cast<DataGridViewRow>().Where(r => !(r.Tag is string)).ToList();
            printRows.AddRange(grid.Rows.Cast<DataGridViewRow>().Where(r => r.Tag is string));
            List<string[]> cells = printRows
                .Select(row => row.Cells.Cast<DataGridViewCell>().Select(cell => clsDigits.Convert(cell.Value as string ?? "")).ToArray())
                .ToList();

            // Ten relative column widths, one per header; their sum is 14, so the month column
            // gets 1.7/14, about 12%, of the width between the margins.
            float[] weights = { 1.7f, 1.3f, 1.3f, 1.3f, 1.4f, 1.3f, 1.3f, 1.4f, 1.5f, 1.5f };
            string title = "صورت خلاصه وضعیت درآمد و هزینه";
            string subtitle = string.Format("از تاریخ {0} تا تاریخ {1}      تاریخ چاپ: {2}",
                PersianDate(result.From), PersianDate(result.To), PersianDate(DateTime.Now));

            // Row marks may be absent (null), in which case every row prints with its default
            // colours.
            clsGridMarks.Handle marks = clsGridMarks.Find(grid);
            int index = 0;
            int page = 0;
            using (PrintDocument document = new PrintDocument())
            {
                document.DefaultPageSettings.Landscape = true;
                document.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
                document.DocumentName = title;
                // Page and row counters live outside the handler and are reset at the start of
                // each print run, so printing from the preview window starts again at the first
                // row.
                document.BeginPrint += (s, e) => { index = 0; page = 0; };
                clsPrintCredit.Attach(document);
                document.PrintPage += (s, e) =>
                {
                    page++;
                    Graphics g = e.Graphics;
                    Rectangle area = e.MarginBounds;
                    float total = weights.Sum();
                    float[] widths = weights.Select(w => area.Width * w / total).ToArray();
                    float y = area.Top;
                    using (Font titleFont = new Font("Tahoma", 9f))
                    using (Font headFont = new Font("Tahoma", 12f, FontStyle.Bold))
                    using (Font labelFont = new Font("Tahoma", 8.5f, FontStyle.Bold))
                    using (Font textFont = new Font("Tahoma", 8.5f))
                    using (StringFormat format = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    {
                        g.DrawString(clsDigits.Convert(clsOption.StoreName ?? ""), titleFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, 18), format);
                        y += 18;
                        g.DrawString(clsDigits.Convert(title), headFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, 24), format);
                        y += 24;
                        g.DrawString(clsDigits.Convert(subtitle), titleFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, 18), format);
                        // Moving 24 px after an 18 px line leaves a 6 px gap above the header row.
                        y += 24;
                        DrawRow(g, Headers, widths, area.Right, y, 30, labelFont, format, Brushes.Gainsboro, null);
                        y += 30;
                        while (index < cells.Count)
                        {
                            bool isTotal = printRows[index].Tag is string;
                            float height = 24;
                            // A row goes to the next page if it would come within 20 px of the
                            // bottom margin, where the page number goes. The header block ends 96
                            // px below the top, so the y > top + 100 test is false for the first
                            // row on each page; that row always prints, and each page makes
                            // progress.
                            if (y + height > area.Bottom - 20 && y > area.Top + 100)
                            {
                                break;
                            }
                            Brush back = isTotal ? Brushes.Gainsboro : null;
                            Brush ink = null;
                            // A row mark replaces both the fill and the text colour, including the
                            // grey of the total row.
                            int mark = marks == null ? 0 : marks.MarkOf(printRows[index]);
                            if (mark != 0)
                            {
                                back = clsGridMarks.PrintBackBrush(mark);
                                ink = clsGridMarks.PrintTextBrush(mark);
                            }
                            DrawRow(g, cells[index], widths, area.Right, y, height, isTotal ? labelFont : textFont, format, back, ink);
                            y += height;
                            index++;
                        }
                        g.DrawString(clsDigits.Convert("صفحه " + page), textFont, Brushes.Gray,
                            new RectangleF(area.Left, area.Bottom - 14, area.Width, 14), format);
                    }
                    // More pages are requested until every row has been drawn.
                    e.HasMorePages = index < cells.Count;
                };
                try
                {
                    if (preview)
                    {
                        using (PrintPreviewDialog dialog = new PrintPreviewDialog
                        {
                            Document = document,
                            WindowState = FormWindowState.Maximized,
                            RightToLeft = RightToLeft.Yes
                        })
                        {
                            dialog.ShowDialog(this);
                        }
                    }
                    else
                    {
                        using (PrintDialog printDialog = new PrintDialog { Document = document, UseEXDialog = true })
                        {
                            if (printDialog.ShowDialog(this) == DialogResult.OK)
                            {
                                document.Print();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "چاپ صورت خلاصه وضعیت درآمد و هزینه");
                    AppMessageBox.Show(this, "چاپ انجام نشد.\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Draws one row of boxed cells from the right edge leftward, so cell 0 is the rightmost;
        /// cells and widths must have the same length, and every call here passes ten. A null back
        /// brush leaves the cells unfilled and a null text brush means black.
        /// </summary>
        static void DrawRow(Graphics g, string[] cells, float[] widths, float right, float y, float height, Font font, StringFormat format, Brush back, Brush text)
        {
            float x = right;
            for (int i = 0; i < cells.Length; i++)
            {
                x -= widths[i];
                RectangleF rect = new RectangleF(x, y, widths[i], height);
                if (back != null)
                {
                    g.FillRectangle(back, rect);
                }
                g.DrawRectangle(Pens.Gray, rect.X, rect.Y, rect.Width, rect.Height);
                g.DrawString(cells[i] ?? "", font, text ?? Brushes.Black,
                    new RectangleF(rect.X + 3, rect.Y + 2, rect.Width - 6, rect.Height - 4), format);
            }
        }
        #endregion

        //----------------------------------------------------------------
        /// <summary>
        /// نمودار ستونی درآمد (سبز) در برابر هزینه (مس) در هر ماه بازه.
        /// </summary>
        class ChartPanel : Panel
        {
            /// <summary>
            /// Months currently shown; null or empty makes OnPaint draw only the no-data message.
            /// </summary>
            List<IncomeExpenseMonth> months;
            /// <summary>
            /// Index of the month slot under the mouse, or −1 when there is none; OnPaint shades
            /// that slot.
            /// </summary>
            int hot = -1;
            /// <summary>
            /// Last tooltip text shown, so the same text is not shown again.
            /// </summary>
            string lastTip;
            const int PadLeft = 16;
            const int PadRight = 16;
            const int PadTop = 34;
            const int PadBottom = 26;
            const int AxisWidth = 84;

            readonly ToolTip tip = new ToolTip();

            public ChartPanel()
            {
                DoubleBuffered = true;
                BackColor = Color.White;
                ResizeRedraw = true;
                RightToLeft = RightToLeft.Yes;
            }

            public void SetData(List<IncomeExpenseMonth> data)
            {
                months = data;
                hot = -1;
                Invalidate();
            }

            /// <summary>
            /// Plot area inside the padding, leaving AxisWidth on the right for value labels and
            /// never shrinking below 10 px; an 800 by 300 panel gives x 16, y 34, width 684, height
            /// 240.
            /// </summary>
            RectangleF Plot
            {
                get
                {
                    return new RectangleF(PadLeft, PadTop, Math.Max(10, Width - PadLeft - PadRight - AxisWidth), Math.Max(10, Height - PadTop - PadBottom));
                }
            }

            /// <summary>بازه مقیاس، گرد به عدد گرد.</summary>
            void Scale(out decimal min, out decimal max)
            {
                min = 0;
                max = 0;
                foreach (IncomeExpenseMonth m in months)
                {
                    max = Math.Max(max, Math.Max(m.Income, m.Expense));
                    min = Math.Min(min, Math.Min(m.Income, m.Expense));
                }
                if (max == 0 && min == 0)
                {
                    max = 1;
                }
                max = Nice(max);
                min = min < 0 ? -Nice(-min) : 0;
            }

            /// <summary>عدد گرد ۱، ۲ یا ۵ در توانی از ده.</summary>
            static decimal Nice(decimal value)
            {
                if (value <= 0)
                {
                    return 0;
                }
                decimal scale = 1;
                while (value / scale >= 10) scale *= 10;
                while (value / scale < 1) scale /= 10;
                decimal mantissa = value / scale;
                decimal step = mantissa <= 1 ? 1 : mantissa <= 2 ? 2 : mantissa <= 5 ? 5 : 10;
                return step * scale;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                Graphics g = e.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                using (StringFormat format = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                using (Font small = CheckFormKit.Regular(8f))
                using (Brush muted = new SolidBrush(CheckFormKit.Muted))
                {
                    // A list where every month is empty counts as no data, the same test
                    // LoadReport uses for its message.
                    if (months == null || months.Count == 0 || months.All(m => m.IsEmpty))
                    {
                        g.DrawString(clsDigits.Convert("در این بازه سند درآمد یا هزینه‌ای ثبت نشده است."), CheckFormKit.Regular(9f), muted, new RectangleF(0, 0, Width, Height), format);
                        return;
                    }
                    DrawLegend(g, small);

                    decimal min;
                    decimal max;
                    Scale(out min, out max);
                    RectangleF plot = Plot;
                    decimal span = max - min;
                    // Maps a value to a pixel row with min at the plot bottom and max at the top;
                    // with min 0, max 5,000,000 and a 240 px plot, 2,500,000 lands 120 px above
                    // the bottom.
                    Func<decimal, float> y = v => plot.Bottom - (float)((v - min) / span) * plot.Height;

                    using (Pen grid = new Pen(CheckFormKit.Hairline))
                    using (Pen zero = new Pen(Color.FromArgb(148, 163, 184)))
                    using (StringFormat axisFormat = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center })
                    {
                        // Five gridlines at the quarters of the span; the darker zero pen is used
                        // only where a quarter falls exactly on zero.
                        for (int step = 0; step <= 4; step++)
                        {
                            decimal value = min + span * step / 4;
                            float line = y(value);
                            g.DrawLine(value == 0 ? zero : grid, plot.Left, line, plot.Right, line);
                            g.DrawString(clsDigits.Convert(ShortAxis(value)), small, muted, new RectangleF(plot.Right + 6, line - 9, AxisWidth + 10, 18), axisFormat);
                        }
                    }

                    int count = months.Count;
                    // Slots run right to left, month 0 in the rightmost slot, matching the
                    // right-to-left layout and the inverse sum in SlotAt.
                    float slot = plot.Width / count;
                    // Bars are 34% of a slot, kept between 2 and 26 px, with a 1 to 2 px gap
                    // between the income and expense bars.
                    float barWidth = Math.Max(2, Math.Min(26, slot * 0.34f));
                    float gap = Math.Max(1, Math.Min(2, barWidth / 4));
                    float zeroLine = y(0);
                    // Labels need about 46 px each, so with 20 px slots only every third month
                    // (Ceiling of 2.3) is labelled.
                    int labelStep = Math.Max(1, (int)Math.Ceiling(46f / slot));

                    using (Brush income = new SolidBrush(IncomeInk))
                    using (Brush expense = new SolidBrush(ExpenseInk))
                    using (Brush hover = new SolidBrush(Color.FromArgb(241, 245, 249)))
                    {
                        for (int i = 0; i < count; i++)
                        {
                            IncomeExpenseMonth m = months[i];
                            float center = plot.Right - slot * (i + 0.5f);
                            if (i == hot)
                            {
                                g.FillRectangle(hover, center - slot / 2, plot.Top, slot, plot.Height);
                            }
                            // Income is drawn just right of the slot centre and expense just left
                            // of it.
                            DrawBar(g, income, center + gap / 2, barWidth, y(m.Income), zeroLine);
                            DrawBar(g, expense, center - gap / 2 - barWidth, barWidth, y(m.Expense), zeroLine);
                            if (i % labelStep == 0)
                            {
                                string label = clsIncomeExpenseSummary.MonthName(m.Month);
                                if (slot < 60f)
                                {
                                    // In slots narrower than 60 px, names longer than four
                                    // characters are cut to their first three.
                                    label = label.Length > 4 ? label.Substring(0, 3) : label;
                                }
                                // The year is added at the first month of each year and at the
                                // first bar, so every year on screen is named.
                                if (m.Month == 1 || i == 0)
                                {
                                    label += " " + m.Year;
                                }
                                g.DrawString(clsDigits.Convert(label), small, muted,
                                    new RectangleF(center - Math.Max(slot, 60f) / 2, plot.Bottom + 4, Math.Max(slot, 60f), 18), format);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Bars less than 1 px tall are skipped; a negative value gives a bar hanging down from
            /// the zero line.
            /// </summary>
            static void DrawBar(Graphics g, Brush brush, float left, float width, float top, float zero)
            {
                float height = zero - top;
                if (Math.Abs(height) < 1f)
                {
                    return;
                }
                RectangleF bar = height >= 0 ? new RectangleF(left, top, width, height) : new RectangleF(left, zero, width, -height);
                g.FillRectangle(brush, bar);
            }

            /// <summary>
            /// Draws the two legend entries from the right edge, each a 10 px swatch followed by
            /// its label, 80 px apart.
            /// </summary>
            void DrawLegend(Graphics g, Font font)
            {
                using (StringFormat format = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center })
                using (Brush label = new SolidBrush(CheckFormKit.Ink))
                {
                    float x = Width - PadRight;
                    foreach (var item in new[] { new { Name = "درآمد", Color = IncomeInk }, new { Name = "هزینه", Color = ExpenseInk } })
                    {
                        using (Brush swatch = new SolidBrush(item.Color))
                        {
                            g.FillRectangle(swatch, x - 10, 12, 10, 10);
                        }
                        g.DrawString(clsDigits.Convert(item.Name), font, label, new RectangleF(x - 70, 7, 56, 20), format);
                        x -= 80;
                    }
                }
            }

            /// <summary>
            /// Axis ticks use the form's compact Short format, so large ticks read in millions or
            /// billions.
            /// </summary>
            static string ShortAxis(decimal v)
            {
                return v == 0 ? "0" : Short(v);
            }

            /// <summary>
            /// Turns a point into a month index by reversing the slot layout; with plot right at
            /// 700, width 684 and 12 months, slots are 57 px wide and x = 600 falls in slot 1.
            /// </summary>
            int SlotAt(Point p)
            {
                if (months == null || months.Count == 0)
                {
                    return -1;
                }
                RectangleF plot = Plot;
                if (!plot.Contains(p))
                {
                    return -1;
                }
                int slot = (int)((plot.Right - p.X) / (plot.Width / months.Count));
                return slot >= 0 && slot < months.Count ? slot : -1;
            }

            /// <summary>
            /// Repaints and updates the tooltip only when the hovered slot changes; leaving the
            /// plot hides the tooltip.
            /// </summary>
            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                int slot = SlotAt(e.Location);
                if (slot == hot)
                {
                    return;
                }
                hot = slot;
                Invalidate();
                if (slot < 0)
                {
                    tip.Hide(this);
                    lastTip = null;
                    return;
                }
                IncomeExpenseMonth m = months[slot];
                string text = clsDigits.Convert(clsIncomeExpenseSummary.MonthName(m.Month) + " " + m.Year
                    + Environment.NewLine + "درآمد: " + Money(m.Income)
                    + Environment.NewLine + "هزینه: " + Money(m.Expense)
                    + Environment.NewLine + (m.Net < 0 ? "زیان: " + Money(-m.Net) : "سود: " + Money(m.Net)));
                // The tooltip sits just below and right of the cursor and hides after four
                // seconds.
                if (text != lastTip)
                {
                    lastTip = text;
                    tip.Show(text, this, e.X + 14, e.Y + 18, 4000);
                }
            }

            /// <summary>
            /// Clears the hover shading and the tooltip when the mouse leaves the panel.
            /// </summary>
            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                hot = -1;
                lastTip = null;
                tip.Hide(this);
                Invalidate();
            }

            /// <summary>
            /// The tooltip is a component the panel creates, so the panel disposes it along with
            /// itself.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    tip.Dispose();
                }
                base.Dispose(disposing);
            }

            static string Money(decimal value)
            {
                return value.ToString("#,0", clsPublic.farsi_Languege_Culture);
            }
        }
    }
}
