/*
 * Builds a report of expense amounts per account over a Persian-calendar date range, showing
 * summary tiles, a bar chart over time buckets and a grid, with printing, print preview and CSV
 * export. The constructor builds every control. OnLoad positions the filter fields and fills the
 * dates from the first preset, or from dates passed to Preset before the form loads. OnShown then
 * runs LoadReport, which validates the dates, asks clsExpenseList.Build for an ExpenseListResult
 * and keeps it in the result field. Fill pushes that result into the grid, chart and tiles, and
 * Export and Print read the same field. The placed and loading flags keep the combo and date-field
 * handlers quiet while code, rather than the user, changes those controls.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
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
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;
using BellaVan.Classes;

namespace BellaVan.Forms_Report
{
    /// <summary>گزارش «لیست هزینه‌ها»: هزینه هر حساب در بازهٔ تاریخی</summary>
    /// <remarks>خرید کالا در این لیست نمایش داده نمی‌شود:
    /// به صورت خلاصه وضعیت درآمد و هزینه نگاه کنید.</remarks>
    [MarkableReport]
    public class frmExpenseList : frmJaltelin
    {
        /// <summary>
        /// Index of the last entry in Presets. Choosing it in the combo does not reload the report,
        /// and any user edit to a date field switches the combo to it.
        /// </summary>
        private const int PresetCustom = 4;

        /// <summary>
        /// Shared colour for the amount column text, the total tile and the chart bars.
        /// </summary>
        private static readonly Color ExpenseInk = Color.FromArgb(194, 65, 12);
        private static readonly Color TotalBack = Color.FromArgb(226, 232, 240);
        /// <summary>
        /// Used by ApplyPreset so that year starts and month arithmetic follow Persian months and
        /// years.
        /// </summary>
        private static readonly PersianCalendar Pc = new PersianCalendar();

        /// <summary>
        /// Order matters: the indices match the switch in ApplyPreset (0 current month, 1 three
        /// months, 2 current year, 3 previous year), and index 4 equals PresetCustom.
        /// </summary>
        private static readonly string[] Presets =
            { "ماه جاری", "۳ ماه اخیر", "سال جاری", "سال گذشته", "بازه دلخواه" };

        /// <summary>
        /// Column titles for the printed header row and the CSV header. Their order must match the
        /// grid columns, the print weights and the CSV item lines.
        /// </summary>
        private static readonly string[] Headers =
            { "ردیف", "کد", "عنوان هزینه", "مبلغ", "سهم از کل", "تعداد ثبت", "آخرین ثبت" };

        /// <summary>
        /// placed becomes true at the end of the first OnLoad. loading is true while code fills
        /// controls, so the change handlers ignore those edits.
        /// </summary>
        private bool placed, loading;
        /// <summary>
        /// Last report built. It is null before the first load and after a failed build, and Fill,
        /// Export and Print all check it.
        /// </summary>
        private ExpenseListResult result;

        private SettingsCard cardFilter;
        private ComboBox cmbPreset;
        private MaskedTextBox mskFrom, mskTo;
        private Button btnShow;
        private Button btnPrint, btnPreview, btnExport;
        private Label lblTotal, lblTotalNote, lblTop, lblTopNote, lblAvg, lblAvgNote;
        private Label lblCount, lblCountNote;
        private Label lblSide, lblMessage, lblChartSide;
        private ChartPanel chart;
        private DataGridView grid;

        /// <summary>
        /// Dates stored by Preset. OnLoad reads them once to replace the dates from the first
        /// preset.
        /// </summary>
        private DateTime? presetFrom, presetTo;

        public frmExpenseList()
        {
            ModernFields = false;
            KeyPreview = true;

            Text = "لیست هزینه ها";
            var work = Screen.PrimaryScreen.WorkingArea;
            // Caps the size at the screen's working area minus a margin. For example, a 1024×768
            // work area gives 1004×728, and MinimumSize still keeps the form at least 960×640.
            ClientSize = new Size(Math.Min(1180, work.Width - 20), Math.Min(860, work.Height - 40));
            MinimumSize = new Size(960, 640);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            // The controls are built before FormStyler.StyleShell runs, so they already exist when
            // the form is styled.
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            var accent = CheckFormKit.Accent;

            cmbPreset = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes
            };
            cmbPreset.Items.AddRange(Presets.Select(p => (object)p).ToArray());
            cmbPreset.SelectedIndex = 0;
            // Ignores changes before the first load finishes, during code-driven updates, and when
            // the custom range is picked. Any other choice refills both dates and reloads at once.
            cmbPreset.SelectedIndexChanged += (s, e) =>
            {
                if (!placed || loading || cmbPreset.SelectedIndex == PresetCustom) return;
                ApplyPreset(cmbPreset.SelectedIndex);
                LoadReport();
            };

            mskFrom = new MaskedTextBox { Masked = Mask.DatePersian, Text = "13" };
            mskTo = new MaskedTextBox { Masked = Mask.DatePersian, Text = "13" };
            // A user edit to either date marks the range as custom. Setting the combo to
            // PresetCustom re-enters the handler above, which returns without reloading.
            // ApplyPreset raises loading, so its own writes do not trip this.
            EventHandler dateChanged = (s, e) =>
            {
                if (placed && !loading) cmbPreset.SelectedIndex = PresetCustom;
            };
            mskFrom.TextChanged += dateChanged;
            mskTo.TextChanged += dateChanged;

            btnShow = CheckFormKit.NewButton("نمایش (F5)", primary: true);
            btnShow.Click += (s, e) => LoadReport();

            cardFilter = CheckFormKit.FieldCard("بازه گزارش", accent);

            var summaryRow = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                ColumnCount = 4,
                RowCount = 1,
                Margin = new Padding(0, 4, 0, 4)
            };
            // Four equal 25% columns for the four summary tiles.
            for (int i = 0; i < 4; i++)
                summaryRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            summaryRow.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            // Tile returns the tile control and hands back its value label and note label, which
            // Fill rewrites on every load.
            summaryRow.Controls.Add(frmBankCashSummary.Tile("جمع هزینه", ExpenseInk, out lblTotal, out lblTotalNote), 0, 0);
            summaryRow.Controls.Add(frmBankCashSummary.Tile("بیشترین هزینه", CheckFormKit.Accent, out lblTop, out lblTopNote), 1, 0);
            summaryRow.Controls.Add(frmBankCashSummary.Tile("میانگین", CheckFormKit.Teal, out lblAvg, out lblAvgNote), 2, 0);
            summaryRow.Controls.Add(frmBankCashSummary.Tile("تعداد حساب هزینه", CheckFormKit.Muted, out lblCount, out lblCountNote), 3, 0);

            lblChartSide = new Label();
            var cardChart = CheckFormKit.Card("نمودار هزینه", lblChartSide, accent);
            chart = new ChartPanel { Dock = DockStyle.Fill };
            CheckFormKit.CardBody(cardChart).Controls.Add(chart);

            lblSide = new Label();
            var cardGrid = CheckFormKit.Card("هزینه به تفکیک حساب", lblSide, accent);
            grid = CheckFormKit.Grid();
            AddColumn("clmRow", "ردیف", 60);
            AddColumn("clmCode", "کد", 80);
            AddColumn("clmName", "عنوان هزینه", 260);
            AddColumn("clmAmount", "مبلغ", 150).DefaultCellStyle.Font = CheckFormKit.Bold(8.25f);
            AddColumn("clmShare", "سهم از کل", 90);
            AddColumn("clmCount", "تعداد ثبت", 90);
            AddColumn("clmLast", "آخرین ثبت", 110);
            // Every column fills the width in proportion to FillWeight: name 220, amount 130, all
            // others 90. Each column except the name is centred.
            foreach (DataGridViewColumn column in grid.Columns)
            {
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                column.MinimumWidth = 70;
                column.FillWeight = column.Name == "clmName" ? 220 : column.Name == "clmAmount" ? 130 : 90;
                if (column.Name != "clmName")
                {
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
            }
            // Colours amount cells, including the total row. A negative index means a header cell,
            // so those are skipped.
            grid.CellFormatting += (s, e) =>
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0)
                    return;
                if (grid.Columns[e.ColumnIndex].Name == "clmAmount")
                    e.CellStyle.ForeColor = ExpenseInk;
            };
            CheckFormKit.CardBody(cardGrid).Controls.Add(grid);

            // The root table takes the four sections in rows 0 to 3: filter card, tiles, chart,
            // grid.
            var root = CheckFormKit.Root(128, 98, 220, 0);
            root.Controls.Add(cardFilter, 0, 0);
            root.Controls.Add(summaryRow, 0, 1);
            root.Controls.Add(cardChart, 0, 2);
            root.Controls.Add(cardGrid, 0, 3);

            lblMessage = new Label();
            btnPrint = CheckFormKit.NewButton("چاپ" + Environment.NewLine + "(F9)", primary: true);
            btnPrint.Width = 120;
            btnPrint.Click += (s, e) => Print(false);
            btnPreview = CheckFormKit.NewButton("پیش‌نمایش" + Environment.NewLine + "(F8)");
            btnPreview.Width = 120;
            btnPreview.Click += (s, e) => Print(true);
            btnExport = CheckFormKit.NewButton("خروجی اکسل");
            btnExport.Width = 120;
            btnExport.Click += (s, e) => Export();
            var btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)");
            btnClose.Width = 120;
            btnClose.Click += (s, e) => Close();

            var footer = CheckFormKit.Footer(lblMessage, btnPrint, btnPreview, btnExport, btnClose);

            Controls.Add(root);
            Controls.Add(footer);
            Controls.Add(CheckFormKit.Banner("لیست هزینه ها",
                "هزینه هر حساب در بازه تاریخی از اسناد حسابداری، با نمودار روزانه یا ماهانه   •   F5 نمایش",
                '\uE825'.ToString(), accent));
        }

        private DataGridViewTextBoxColumn AddColumn(string name, string header, int width)
        {
            return CheckFormKit.AddColumn(grid, name, header, width);
        }

        /// <summary>
        /// Lays the filter controls out from the card's right edge towards the left with an 8-pixel
        /// gap. For a card 1000 wide, the combo starts at x=804, From at 656 (148 = 140 width + 8),
        /// To at 508, and the button at 390 (118 = 110 + 8). It needs the card's final width, so
        /// OnLoad calls it after PerformLayout.
        /// </summary>
        private void PlaceFields()
        {
            const AnchorStyles tr = AnchorStyles.Top | AnchorStyles.Right;
            int fy = 44;
            int x = cardFilter.Width - 16 - 180;

            CheckFormKit.PlaceField(cardFilter, "بازه آماده", cmbPreset, x, 180, fy, tr);
            x -= 148;

            CheckFormKit.PlaceField(cardFilter, "از تاریخ", mskFrom, x, 140, fy, tr);
            x -= 148;

            CheckFormKit.PlaceField(cardFilter, "تا تاریخ", mskTo, x, 140, fy, tr);
            x -= 118;

            CheckFormKit.PlaceButton(cardFilter, btnShow, x, 110, fy, tr);
        }

        /// <summary>کنترل‌های بازهٔ گزارش را بر اساس عبارت آمادهٔ انتخاب‌شده پر می‌کند</summary>
        private void ApplyPreset(int preset)
        {
            // Every preset ends today except the previous-year one.
            DateTime today = clsDateInput.Today.Date;
            // Day 1 of month 1 of today's Persian year, built through Pc so the numbers are read
            // as Persian.
            DateTime yearStart = new DateTime(Pc.GetYear(today), 1, 1, Pc);
            DateTime from, to = today;
            switch (preset)
            {
                // Three months counting the current one: when today is in Persian month 5, from
                // becomes the first day of month 3.
                case 1:
                    from = Pc.AddMonths(clsDateInput.MonthStart(today), -2);
                    break;
                case 2:
                    from = yearStart;
                    break;
                // The whole previous Persian year, from its first day up to the day before the
                // current year starts.
                case 3:
                    from = Pc.AddYears(yearStart, -1);
                    to = yearStart.AddDays(-1);
                    break;
                // Handles index 0, which OnLoad passes, and any other index not listed above.
                default:
                    from = clsDateInput.MonthStart(today);
                    break;
            }
            // Restores the earlier flag instead of clearing it. OnLoad calls this while already
            // loading and needs the flag to stay set until it finishes.
            bool wasLoading = loading;
            loading = true;
            clsDateInput.SetDate(mskFrom, from);
            clsDateInput.SetDate(mskTo, to);
            loading = wasLoading;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Runs only on the first load.
            if (!placed)
            {
                // Forces layout so cardFilter has its real width before PlaceFields computes
                // positions from it.
                PerformLayout();
                PlaceFields();

                loading = true;
                // Setting -1 and then 0 raises SelectedIndexChanged even when the index was
                // already 0. The handler returns because loading is set and placed is still false.
                cmbPreset.SelectedIndex = -1;
                cmbPreset.SelectedIndex = 0;
                clsDateInput.Mark(mskFrom, DateRole.ReportStart);
                clsDateInput.Mark(mskTo, DateRole.ReportEnd);
                ApplyPreset(0);

                // Dates passed to Preset overwrite the ones just set from the first preset.
                if (presetFrom.HasValue)
                {
                    clsDateInput.SetDate(mskFrom, presetFrom.Value);
                    clsDateInput.SetDate(mskTo, presetTo.Value);
                }
                // From here on, user changes to the combo and date fields go through their
                // handlers.
                loading = false;
                placed = true;
            }
            base.OnLoad(e);
        }

        /// <summary>بازهٔ اولیهٔ گزارش؛ فرم نمایش/چاپ آن را به‌طور خودکار اجرا می‌کند</summary>
        public void Preset(DateTime from, DateTime to)
        {
            // The time part is dropped so only the calendar days count.
            presetFrom = from.Date;
            presetTo = to.Date;
        }

        /// <summary>
        /// The first report is built once the window is visible, using the dates OnLoad set.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            LoadReport();
        }

        private void LoadReport()
        {
            // A null from ParseDate counts as an incomplete date. Focus goes to the first field
            // that failed.
            DateTime? from = CheckReports.ParseDate(mskFrom.Text);
            DateTime? to = CheckReports.ParseDate(mskTo.Text);
            if (!from.HasValue || !to.HasValue)
            {
                ShowMessage("تاریخ شروع و پایان گزارش را کامل وارد کنید (مثلاً ۱۴۰۵/۰۱/۰۱).", error: true);
                (!from.HasValue ? (Control)mskFrom : mskTo).Focus();
                return;
            }
            // Equal dates pass, giving a one-day report.
            if (from > to)
            {
                ShowMessage("تاریخ شروع از تاریخ پایان بزرگ‌تر است.", error: true);
                mskFrom.Focus();
                return;
            }

            // The finally block puts back the previous cursor whether Build succeeds or throws.
            Cursor previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                result = clsExpenseList.Build(from.Value, to.Value);
            }
            catch (Exception ex)
            {
                // On failure the error is logged, result is cleared, and Fill empties the grid,
                // chart and tiles and disables print and export, so figures from an earlier run
                // are not left on screen.
                clsErrorLog.Write(ex, "لیست هزینه ها");
                result = null;
                Fill();
                ShowMessage("گزارش ساخته نشد: " + ex.Message, error: true);
                return;
            }
            finally
            {
                Cursor.Current = previous;
            }

            // The range label uses result.From and result.To as returned by Build.
            Fill();
            lblSide.Text = clsDigits.Convert("از " + PersianDate(result.From) + " تا " + PersianDate(result.To));
            lblChartSide.Text = result.Daily ? "روزانه" : "ماهانه";
            if (result.Items.Count == 0)
                ShowMessage("در این بازه هزینه‌ای ثبت نشده است.", error: false);
            else
                ShowMessage("فقط حساب‌هایی که در این بازه هزینه ثبت شده دارند نمایش داده می‌شوند. خرید کالا: «صورت خلاصه وضعیت درآمد و هزینه».", error: false);
        }

        /// <summary>
        /// Rebuilds the grid from result. The total row is added first so it sits at the top, and
        /// its string Tag lets Print find it and move it to the end.
        /// </summary>
        private void Fill()
        {
            grid.SuspendLayout();
            grid.Rows.Clear();
            if (result != null && result.Items.Count > 0)
            {
                // Rows.Add returns the new row's index, which is used to fetch the row and style
                // it. Its share is shown as a fixed 100%.
                DataGridViewRow totalRow = grid.Rows[grid.Rows.Add("", "", "جمع",
                    Money(result.Total), Percent(100M), Count(result.Entries), "")];
                totalRow.DefaultCellStyle.BackColor = TotalBack;
                totalRow.DefaultCellStyle.Font = CheckFormKit.Bold(8.75f);
                totalRow.Tag = "total";

                int row = 0;
                foreach (ExpenseItem item in result.Items)
                {
                    // Row numbers start at 1. Amounts go through Signed, so a negative balance
                    // reads with the word for minus instead of a sign.
                    grid.Rows.Add(clsDigits.Convert((++row).ToString()), clsDigits.Convert(item.Code.ToString()),
                        item.Name, Signed(item.Amount), Percent(item.Share),
                        Count(item.Count), PersianDate(item.LastDate));
                }
            }
            grid.ResumeLayout();
            grid.ClearSelection();
            // The chart also receives null. ChartPanel treats null as nothing to plot and shows
            // its empty message.
            chart.SetData(result);

            // With no result or no items, the print, preview and export buttons are disabled and
            // the tiles show a dash.
            bool hasData = result != null && result.Items.Count > 0;
            btnPrint.Enabled = btnPreview.Enabled = btnExport.Enabled = hasData;
            if (!hasData)
            {
                lblTotal.Text = lblTop.Text = lblAvg.Text = lblCount.Text = "-";
                lblTotalNote.Text = lblTopNote.Text = lblAvgNote.Text = lblCountNote.Text = "";
                return;
            }

            // The largest-expense tile shows result.Items[0], so it depends on the order in which
            // Build returns the items.
            ExpenseItem top = result.Items[0];
            int slots = result.Buckets.Count;
            lblTotal.Text = Money(result.Total);
            lblTotalNote.Text = Count(result.Entries) + " ثبت";
            lblTop.Text = Money(top.Amount);
            lblTopNote.Text = top.Name;
            // Average per chart bucket, per day or per month, rounded to a whole amount. For
            // example, 1,200,000 over 30 daily buckets gives 40,000. Math.Max keeps a zero bucket
            // count from dividing by zero.
            lblAvg.Text = Money(Math.Round(result.Total / Math.Max(1, slots), 0));
            lblAvgNote.Text = result.Daily ? "میانگین هر روز" : "میانگین هر ماه";
            lblCount.Text = Count(result.Items.Count);
            lblCountNote.Text = "حساب دارای هزینه";
            // All tile texts, including the account name note, pass through clsDigits.Convert in
            // one pass.
            foreach (Label label in new[] { lblTotal, lblTotalNote, lblTop, lblTopNote,
                lblAvg, lblAvgNote, lblCount, lblCountNote })
                label.Text = clsDigits.Convert(label.Text);
        }

        private void ShowMessage(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblMessage.Text = clsDigits.Convert(text);
        }

        /// <summary>
        /// Groups thousands and shows no decimals, so fractional amounts are rounded in the text.
        /// </summary>
        private static string Money(decimal value)
        {
            return value.ToString("#,0", clsPublic.farsi_Languege_Culture);
        }

        /// <summary>مبلغ منفی را با واژه «منفی» می‌نویسد</summary>
        private static string Signed(decimal value)
        {
            // For example, -2500 becomes the word for minus followed by the formatted 2,500.
            return value < 0 ? "منفی " + Money(-value) : Money(value);
        }

        private static string Count(int value)
        {
            return clsDigits.Convert(value.ToString("#,0", clsPublic.farsi_Languege_Culture));
        }

        /// <summary>
        /// Rounds to one decimal, and "0.#" drops a trailing zero: 12.34 becomes 12.3%, and 40
        /// becomes 40%.
        /// </summary>
        private static string Percent(decimal value)
        {
            return clsDigits.Convert(Math.Round(value, 1).ToString("0.#", clsPublic.farsi_Languege_Culture) + "%");
        }

        private static string PersianDate(DateTime value)
        {
            return clsPublic.ConvertEnglishDateToPersianDate(value);
        }

        /// <summary>
        /// F5 reloads, F9 or Ctrl+P prints, F8 previews and Esc closes. Print keys are consumed
        /// even when their button is disabled, so they do nothing then.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F5:
                    LoadReport();
                    return true;
                case Keys.F9:
                case Keys.Control | Keys.P:
                    if (btnPrint.Enabled) Print(false);
                    return true;
                case Keys.F8:
                    if (btnPreview.Enabled) Print(true);
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Writes a CSV file: a title line, the header line, one line per item and a total line.
        /// Unlike the grid, numbers are raw invariant-culture values, shares are rounded to one
        /// decimal, and dates are Gregorian yyyy-MM-dd.
        /// </summary>
        private void Export()
        {
            if (result == null) return;
            using (var dialog = new SaveFileDialog())
            {
                dialog.Filter = "Excel (CSV)|*.csv";
                dialog.FileName = "لیست هزینه ها.csv";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;

                var sb = new StringBuilder();
                sb.AppendLine(frmFinancialStatements.CsvValue("لیست هزینه ها - از " + PersianDate(result.From) + " تا " + PersianDate(result.To)));
                sb.AppendLine(string.Join(",", Headers.Select(frmFinancialStatements.CsvValue)));
                int row = 0;
                foreach (ExpenseItem item in result.Items)
                    sb.AppendLine(string.Join(",", (++row).ToString(), item.Code.ToString(),
                        frmFinancialStatements.CsvValue(item.Name), item.Amount.ToString(CultureInfo.InvariantCulture),
                        Math.Round(item.Share, 1).ToString(CultureInfo.InvariantCulture),
                        item.Count.ToString(), item.LastDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
                // The total line mirrors the grid's total row, with a literal 100 as its share.
                sb.AppendLine(string.Join(",", "", "", frmFinancialStatements.CsvValue("جمع"),
                    result.Total.ToString(CultureInfo.InvariantCulture), "100", result.Entries.ToString(), ""));

                try
                {
                    // UTF8Encoding(true) writes a byte-order mark at the start of the file,
                    // marking the Persian text as UTF-8. Write errors are logged and shown in a
                    // message box.
                    File.WriteAllText(dialog.FileName, sb.ToString(), new UTF8Encoding(true));
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "خروجی لیست هزینه ها");
                    AppMessageBox.Show(this, "ذخیره فایل انجام نشد:\n" + ex.Message, "خطا",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Prints or previews the rows currently in the grid, not a fresh query, so the printout
        /// matches what is on screen.
        /// </summary>
        private void Print(bool preview)
        {
            if (result == null) return;

            // Item rows come first and rows with a string Tag (the total row) go last, so on paper
            // the total sits at the bottom rather than the top.
            List<DataGridViewRow> printRows = grid.Rows.Cast<DataGridViewRow>()
                .Where(r => !(r.Tag is string)).ToList();
            printRows.AddRange(grid.Rows.Cast<DataGridViewRow>().Where(r => r.Tag is string));
            // Each cell's displayed string is taken with digits converted. Any value that is not a
            // string prints as empty.
            List<string[]> cells = printRows
                .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => clsDigits.Convert(c.Value as string ?? "")).ToArray())
                .ToList();
            // Relative column widths in Headers order. The sum is 10.1, so on a 700-unit area the
            // name column gets 700 × 3.2 / 10.1 ≈ 222.
            float[] weights = { 0.7f, 0.9f, 3.2f, 1.7f, 1.1f, 1.1f, 1.4f };
            const string title = "لیست هزینه ها";
            string subtitle = $"از تاریخ {PersianDate(result.From)} تا تاریخ {PersianDate(result.To)}"
                            + $"      تاریخ چاپ: {PersianDate(DateTime.Now)}";

            // With no mark handle, every row prints without mark colours.
            clsGridMarks.Handle marks = clsGridMarks.Find(grid);
            int index = 0;
            int page = 0;
            using (var document = new PrintDocument())
            {
                document.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
                document.DocumentName = title;
                // index and page are shared by the PrintPage handler. Resetting them at BeginPrint
                // makes each render, in preview or on the printer, start at the first row and page
                // 1.
                document.BeginPrint += delegate { index = 0; page = 0; };
                clsPrintCredit.Attach(document);
                document.PrintPage += delegate (object s, PrintPageEventArgs e)
                {
                    page++;
                    Graphics g = e.Graphics;
                    Rectangle area = e.MarginBounds;
                    float total = weights.Sum();
                    float[] widths = weights.Select(w => area.Width * w / total).ToArray();
                    float y = area.Top;

                    using (var titleFont = new Font("Tahoma", 9))
                    using (var headFont = new Font("Tahoma", 12, FontStyle.Bold))
                    using (var bold = new Font("Tahoma", 8.5f, FontStyle.Bold))
                    using (var regular = new Font("Tahoma", 8.5f))
                    using (var centered = new StringFormat(StringFormatFlags.DirectionRightToLeft)
                    {
                        Alignment = StringAlignment.Center,
                        LineAlignment = StringAlignment.Center
                    })
                    {
                        // Store name, title and subtitle repeat at the top of every page. After
                        // the subtitle, y moves 24 for an 18-high line, which leaves a 6-unit gap.
                        g.DrawString(clsDigits.Convert(clsOption.StoreName ?? ""), titleFont, Brushes.Black,
                            new RectangleF(area.Left, y, area.Width, 18), centered);
                        y += 18;
                        g.DrawString(clsDigits.Convert(title), headFont, Brushes.Black,
                            new RectangleF(area.Left, y, area.Width, 24), centered);
                        y += 24;
                        g.DrawString(clsDigits.Convert(subtitle), titleFont, Brushes.Black,
                            new RectangleF(area.Left, y, area.Width, 18), centered);
                        y += 24;

                        const float lineHeight = 24;
                        // The column header row repeats on each page, 30 units high.
                        DrawRow(g, Headers, widths, area.Right, y, 30, bold, centered, Brushes.Gainsboro, null);
                        y += 30;
                        while (index < cells.Count)
                        {
                            bool isTotalRow = printRows[index].Tag is string;
                            float height = lineHeight;
                            // Stops the page when the next row would reach the 20 units kept for
                            // the page number. The header block uses 96 units (18 + 24 + 24 + 30),
                            // so y is never past Top + 100 before the first row, and every page
                            // prints at least one row.
                            if (y + height > area.Bottom - 20 && y > area.Top + 100)
                                break;
                            Brush back = isTotalRow ? Brushes.Gainsboro : null;
                            Brush text = null;
                            // A row mark's colours replace the grey total-row background.
                            int m = marks == null ? 0 : marks.MarkOf(printRows[index]);
                            if (m != 0) { back = clsGridMarks.PrintBackBrush(m); text = clsGridMarks.PrintTextBrush(m); }
                            DrawRow(g, cells[index], widths, area.Right, y, height,
                                isTotalRow ? bold : regular, centered, back, text);
                            y += height;
                            index++;
                        }
                        g.DrawString(clsDigits.Convert("صفحه " + page), regular, Brushes.Gray,
                            new RectangleF(area.Left, area.Bottom - 14, area.Width, 14), centered);
                    }
                    // Another page is requested while rows remain. The next PrintPage call
                    // continues from the saved index.
                    e.HasMorePages = index < cells.Count;
                };

                // Failures in the dialogs or in printing are logged and shown instead of being
                // thrown.
                try
                {
                    if (preview)
                    {
                        using (var dialog = new PrintPreviewDialog
                        {
                            Document = document,
                            WindowState = FormWindowState.Maximized,
                            RightToLeft = RightToLeft.Yes
                        })
                            dialog.ShowDialog(this);
                    }
                    else
                    {
                        // Print runs only when the user confirms the print dialog.
                        using (var dialog = new PrintDialog { Document = document, UseEXDialog = true })
                        {
                            if (dialog.ShowDialog(this) == DialogResult.OK)
                                document.Print();
                        }
                    }
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "چاپ لیست هزینه ها");
                    AppMessageBox.Show(this, "چاپ انجام نشد.\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Draws cells from the right edge towards the left, so the first cell is rightmost,
        /// matching the right-to-left grid. The text sits 3 units in from the sides and 2 from the
        /// top and bottom. A null back skips the fill, and a null text brush draws in black.
        /// </summary>
        private static void DrawRow(Graphics g, string[] cells, float[] widths, float right, float y,
            float height, Font font, StringFormat format, Brush back, Brush text)
        {
            float x = right;
            for (int i = 0; i < cells.Length; i++)
            {
                x -= widths[i];
                var rect = new RectangleF(x, y, widths[i], height);
                if (back != null)
                    g.FillRectangle(back, rect);
                g.DrawRectangle(Pens.Gray, rect.X, rect.Y, rect.Width, rect.Height);
                g.DrawString(cells[i] ?? "", font, text ?? Brushes.Black,
                    new RectangleF(rect.X + 3, rect.Y + 2, rect.Width - 6, rect.Height - 4), format);
            }
        }

        /// <summary>نمودار میله‌ای هزینه‌ها</summary>
        private class ChartPanel : Panel
        {
            /// <summary>
            /// The same result object the form holds. Null means there is nothing to plot.
            /// </summary>
            private ExpenseListResult data;
            /// <summary>
            /// Index of the bucket under the mouse, or -1. OnPaint draws a light band behind it.
            /// </summary>
            private int hot = -1;
            /// <summary>
            /// Last tooltip text shown, so the same text is not shown again.
            /// </summary>
            private string lastTip;
            private readonly ToolTip tip = new ToolTip();

            private const int PadLeft = 16;
            private const int PadRight = 16;
            private const int PadTop = 16;
            private const int PadBottom = 26;
            /// <summary>
            /// Width kept free to the right of the plot for the axis value labels, which start 6
            /// units past plot.Right.
            /// </summary>
            private const int AxisWidth = 84;

            public ChartPanel()
            {
                // Double buffering and ResizeRedraw repaint the whole chart on resize without
                // drawing it piece by piece.
                DoubleBuffered = true;
                BackColor = Color.White;
                ResizeRedraw = true;
                RightToLeft = RightToLeft.Yes;
            }

            public void SetData(ExpenseListResult result)
            {
                data = result;
                // Clears the hover index so it cannot point past the end of a new, shorter bucket
                // list.
                hot = -1;
                Invalidate();
            }

            private RectangleF Plot
            {
                get
                {
                    // Neither side goes below 10. For example, an 800-wide panel gives a plot 800
                    // − 16 − 16 − 84 = 684 wide.
                    return new RectangleF(PadLeft, PadTop,
                        Math.Max(10, Width - PadLeft - PadRight - AxisWidth),
                        Math.Max(10, Height - PadTop - PadBottom));
                }
            }

            /// <summary>سقف محور را روی یک عدد خوشِ ۱، ۲، ۵، ۱۰ × توان ده می‌گذارد</summary>
            private static decimal Nice(decimal value)
            {
                // Zero or negative input gives 1. Otherwise the value is scaled to between 1 and
                // 10 and rounded up to 1, 2, 5 or 10. For 3,700,000 the scale becomes 1,000,000,
                // the step 3.7 rounds up to 5, and the result is 5,000,000. For 0.03 the result is
                // 0.05.
                if (value <= 0)
                    return 1;
                decimal scale = 1;
                while (value / scale >= 10) scale *= 10;
                while (value / scale < 1) scale /= 10;
                decimal step = value / scale;
                return (step <= 1 ? 1 : step <= 2 ? 2 : step <= 5 ? 5 : 10) * scale;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                Graphics g = e.Graphics;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                using (var centered = new StringFormat(StringFormatFlags.DirectionRightToLeft)
                {
                    Alignment = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center
                })
                using (var font = CheckFormKit.Regular(8))
                using (var muted = new SolidBrush(CheckFormKit.Muted))
                {
                    // Shows the empty message when there is no result, no buckets, or every bucket
                    // is zero.
                    if (data == null || data.Buckets.Count == 0 || data.Buckets.All(b => b.Amount == 0))
                    {
                        g.DrawString(clsDigits.Convert("در این بازه هزینه‌ای ثبت نشده است."), CheckFormKit.Regular(9),
                            muted, new RectangleF(0, 0, Width, Height), centered);
                        return;
                    }

                    // The top of the axis is the rounded-up maximum. The bottom is 0 unless a
                    // bucket is negative, and then it is the negative rounded-up magnitude. Nice
                    // returns at least a positive value, so span is never zero.
                    decimal max = Nice(data.Buckets.Max(b => b.Amount));
                    decimal min = data.Buckets.Min(b => b.Amount) < 0 ? -Nice(-data.Buckets.Min(b => b.Amount)) : 0;
                    decimal span = max - min;
                    RectangleF plot = Plot;
                    // Maps values linearly, with min at plot.Bottom and max at plot.Top. With min
                    // 0, max 5,000,000, a 200-high plot and a bottom at 216, the value 2,500,000
                    // lands at y=116.
                    Func<decimal, float> ToY = v => plot.Bottom - (float)((v - min) / span) * plot.Height;

                    using (var grid = new Pen(CheckFormKit.Hairline))
                    using (var zero = new Pen(Color.FromArgb(148, 163, 184)))
                    using (var axis = new StringFormat(StringFormatFlags.DirectionRightToLeft)
                    {
                        Alignment = StringAlignment.Far,
                        LineAlignment = StringAlignment.Center
                    })
                    {
                        // Five grid lines at quarter steps of the span. The line whose value is
                        // exactly zero uses the darker pen, and its label is written as plain 0.
                        for (int i = 0; i <= 4; i++)
                        {
                            decimal value = min + span * i / 4;
                            float y = ToY(value);
                            g.DrawLine(value == 0 ? zero : grid, plot.Left, y, plot.Right, y);
                            g.DrawString(clsDigits.Convert(value == 0 ? "0" : frmIncomeExpenseSummary.Short(value)), font, muted,
                                new RectangleF(plot.Right + 6, y - 9, 94, 18), axis);
                        }
                    }

                    int slots = data.Buckets.Count;
                    // Each bucket gets an equal slot. A bar is 60% of its slot, kept between 2 and
                    // 34 units.
                    float step = plot.Width / slots;
                    float barW = Math.Max(2, Math.Min(34, step * 0.6f));
                    float zeroY = ToY(0);
                    // Labels are kept at least about 40 units apart. With a 12-unit slot,
                    // Ceiling(40 / 12) = 4, so every fourth bucket gets a label.
                    int labelEvery = Math.Max(1, (int)Math.Ceiling(40f / step));

                    using (var brush = new SolidBrush(ExpenseInk))
                    using (var hotBrush = new SolidBrush(Color.FromArgb(241, 245, 249)))
                    {
                        for (int i = 0; i < slots; i++)
                        {
                            ExpenseBucket bucket = data.Buckets[i];
                            // Bucket 0 sits in the rightmost slot and later buckets move left,
                            // matching the right-to-left layout.
                            float center = plot.Right - step * (i + 0.5f);
                            if (i == hot)
                                g.FillRectangle(hotBrush, center - step / 2, plot.Top, step, plot.Height);

                            float top = ToY(bucket.Amount);
                            float height = zeroY - top;
                            // Bars under 1 unit tall are skipped. Negative amounts hang below the
                            // zero line instead of rising above it.
                            if (Math.Abs(height) >= 1)
                                g.FillRectangle(brush, height >= 0
                                    ? new RectangleF(center - barW / 2, top, barW, height)
                                    : new RectangleF(center - barW / 2, zeroY, barW, -height));

                            if (i % labelEvery == 0)
                            {
                                string label = bucket.Label;
                                // On narrow monthly slots (under 60 wide), labels longer than 4
                                // characters are cut to their first 3.
                                if (!data.Daily && step < 60 && label.Length > 4)
                                    label = label.Substring(0, 3);
                                // Each label box is at least 50 wide, even when the slot is
                                // narrower.
                                g.DrawString(clsDigits.Convert(label), font, muted,
                                    new RectangleF(center - Math.Max(step, 50) / 2, plot.Bottom + 4,
                                        Math.Max(step, 50), 18), centered);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The inverse of the bar layout: distance from the plot's right edge divided by the
            /// slot width. With a right edge at 700, a width of 684 and 12 buckets (57 each), x=600
            /// gives 100 / 57 = bucket 1.
            /// </summary>
            private int SlotAt(Point p)
            {
                if (data == null || data.Buckets.Count == 0) return -1;
                RectangleF plot = Plot;
                if (!plot.Contains(p)) return -1;
                int slot = (int)((plot.Right - p.X) / (plot.Width / data.Buckets.Count));
                return slot < 0 || slot >= data.Buckets.Count ? -1 : slot;
            }

            /// <summary>
            /// Only a change of bucket repaints the highlight and updates the tooltip, which stays
            /// for 4000 ms. Leaving the plot hides the tooltip.
            /// </summary>
            protected override void OnMouseMove(MouseEventArgs e)
            {
                base.OnMouseMove(e);
                int slot = SlotAt(e.Location);
                if (slot != hot)
                {
                    hot = slot;
                    Invalidate();
                    if (slot < 0)
                    {
                        tip.Hide(this);
                        lastTip = null;
                    }
                    else
                    {
                        ExpenseBucket b = data.Buckets[slot];
                        string text = clsDigits.Convert(b.Title + Environment.NewLine
                            + "هزینه: " + b.Amount.ToString("#,0", clsPublic.farsi_Languege_Culture));
                        if (text != lastTip)
                        {
                            lastTip = text;
                            tip.Show(text, this, e.X + 14, e.Y + 18, 4000);
                        }
                    }
                }
            }

            /// <summary>
            /// Leaving the panel clears the highlight and the tooltip, so neither stays visible
            /// after the mouse has gone.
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
            /// The ToolTip is created by this panel, so the panel disposes it along with itself.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    tip.Dispose();
                base.Dispose(disposing);
            }
        }
    }
}
