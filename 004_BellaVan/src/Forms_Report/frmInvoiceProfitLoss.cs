/*
 * A report window that builds a profit-and-loss statement from invoices for a chosen date range
 * and cost-of-goods method, then shows it in a grid, prints it or exports it to CSV. The
 * constructor builds the controls, OnLoad places the filter fields once and fills the date boxes,
 * and OnShown runs the first LoadReport. LoadReport checks the dates, calls
 * clsInvoiceProfitLoss.Build and keeps the outcome in result, reportFrom and reportTo, which Fill,
 * Print and Export all read afterwards. Preset has an effect only if it is called before the form
 * loads, because OnLoad reads the preset dates only once.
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
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;
using BellaVan.Classes;

namespace BellaVan.Forms_Report
{
    /// <summary>صورت سود و زیان ساخته شده از روی فاکتورها.</summary>
    [MarkableReport]
    public class frmInvoiceProfitLoss : frmJaltelin
    {
        /// <summary>
        /// Shows amounts as grouped whole numbers, negatives in parentheses and zero as a plain 0;
        /// for example -1500 becomes (1,500) with the culture's group separator.
        /// </summary>
        private const string AmountFormat = "#,0;(#,0);0";
        private static readonly Color TotalBack = Color.FromArgb(226, 232, 240);
        private static readonly Color SubtotalBack = Color.FromArgb(241, 245, 249);

        /// <summary>
        /// Becomes true once OnLoad has placed the fields; the method combo ignores changes until
        /// then.
        /// </summary>
        private bool placed;
        /// <summary>
        /// Raised while OnLoad fills the date boxes, so the method combo's handler does not reload
        /// the report during setup.
        /// </summary>
        private bool loading;
        /// <summary>
        /// The last statement built successfully, or null before the first build or after a failed
        /// one; print, preview and export depend on it.
        /// </summary>
        private InvoiceProfitLossResult result;
        /// <summary>
        /// The range that produced result; it is updated only on success, so printed and exported
        /// headings always match the data shown.
        /// </summary>
        private DateTime reportFrom;
        private DateTime reportTo;
        /// <summary>
        /// Cost methods in the same order as the combo items, so the combo's SelectedIndex indexes
        /// straight into this array.
        /// </summary>
        private CostMethod[] methods;
        private SettingsCard cardFilter;
        private ComboBox cmbMethod;
        private MaskedTextBox mskFrom;
        private MaskedTextBox mskTo;
        private Button btnShow;
        private Button btnPrint;
        private Button btnPreview;
        private Button btnExport;
        private DataGridView grid;
        private Label lblSide;
        private Label lblMessage;
        /// <summary>
        /// Dates passed to Preset; both are set together and are applied once in OnLoad in place of
        /// the default range.
        /// </summary>
        private DateTime? presetFrom;
        private DateTime? presetTo;

        public frmInvoiceProfitLoss()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "صورت سود و زیان (خلاصه از فاکتورها)";
            var area = Screen.PrimaryScreen.WorkingArea;
            // Fits the window inside the working area. On a 1024 by 728 area it gets 1004 by 688
            // instead of 1100 by 820.
            ClientSize = new Size(Math.Min(1100, area.Width - 20), Math.Min(820, area.Height - 40));
            MinimumSize = new Size(900, 600);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            Color accent = CheckFormKit.Accent;
            methods = clsCostOfGoods.ReportMethods;

            cmbMethod = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            cmbMethod.Items.AddRange(methods.Select(m => (object)clsCostOfGoods.MethodName(m)).ToArray());
            // Starts on weighted average. If that method is not in the list, IndexOf gives -1 and
            // SelectedMethod falls back to the first method.
            cmbMethod.SelectedIndex = Array.IndexOf(methods, CostMethod.WeightedAverage);
            // Changing the method rebuilds the report only after setup and only when a report
            // already exists. Before the first successful build, F5 or the show button is needed.
            cmbMethod.SelectedIndexChanged += (s, e) => { if (placed && !loading && result != null) LoadReport(); };

            mskFrom = new MaskedTextBox { Masked = Mask.Mask1, Text = "13" };
            mskTo = new MaskedTextBox { Masked = Mask.Mask1, Text = "13" };

            btnShow = CheckFormKit.NewButton("نمایش (F5)", true);
            btnShow.Click += (s, e) => LoadReport();

            cardFilter = CheckFormKit.FieldCard("نوع قیمت و بازه گزارش", accent);
            lblSide = new Label();
            var card = CheckFormKit.Card("صورت سود و زیان", lblSide, accent);

            grid = CheckFormKit.Grid();
            grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            var colTitle = CheckFormKit.AddColumn(grid, "clmTitle", "شرح", 520);
            // The description column takes the leftover width but keeps at least 260 pixels, and
            // wraps long text. Because rows size to all cells, wrapped titles make the row taller.
            colTitle.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colTitle.MinimumWidth = 260;
            colTitle.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            CheckFormKit.AddColumn(grid, "clmAmount", "مبلغ (ریال)", 170).DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            CheckFormKit.AddColumn(grid, "clmTotal", "جمع (ریال)", 170).DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            CheckFormKit.CardBody(card).Controls.Add(grid);

            var root = CheckFormKit.Root(new float[] { 128f, 0f });
            root.Controls.Add(cardFilter, 0, 0);
            root.Controls.Add(card, 0, 1);

            lblMessage = new Label();
            btnPrint = CheckFormKit.NewButton("چاپ" + Environment.NewLine + "(F9)", true);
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

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, new[] { btnPrint, btnPreview, btnExport, btnClose }));
            Controls.Add(CheckFormKit.Banner("صورت سود و زیان (خلاصه از فاکتورها)",
                "فروش، تخفیف، گردش موجودی و بهای تمام شده از فاکتورها؛ نوع قیمت: میانگین موزون، FIFO، LIFO، آخرین قیمت خرید یا نقطه به نقطه   •   F5 نمایش", '\uE825'.ToString(), accent));
        }

        private void PlaceFields()
        {
            // Lays the fields out right to left from the card's right edge. Each next field moves
            // left by its own width plus an 8-pixel gap (124+8, 110+8). On a 1000-pixel card the
            // method combo starts at 664, the dates at 532 and 400, and the button at 282.
            // Top-right anchoring keeps them pinned when the form resizes.
            const AnchorStyles tr = AnchorStyles.Top | AnchorStyles.Right;
            const int top = 44;
            int right = cardFilter.Width - 16 - 320;
            CheckFormKit.PlaceField(cardFilter, "نوع قیمت (روش بهای تمام شده)", cmbMethod, right, 320, top, tr);
            right -= 132;
            CheckFormKit.PlaceField(cardFilter, "از تاریخ", mskFrom, right, 124, top, tr);
            right -= 132;
            CheckFormKit.PlaceField(cardFilter, "تا تاریخ", mskTo, right, 124, top, tr);
            right -= 118;
            CheckFormKit.PlaceButton(cardFilter, btnShow, right, 110, top, tr);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                // Layout is forced first so the filter card's width is settled before PlaceFields
                // computes positions from it.
                PerformLayout();
                PlaceFields();
                loading = true;
                clsDateInput.SetReportRange(mskFrom, mskTo);
                // presetTo is read without a check because Preset always sets both dates together.
                if (presetFrom.HasValue)
                {
                    clsDateInput.SetDate(mskFrom, presetFrom.Value);
                    clsDateInput.SetDate(mskTo, presetTo.Value);
                }
                loading = false;
                placed = true;
            }
            base.OnLoad(e);
        }

        public void Preset(DateTime from, DateTime to)
        {
            presetFrom = from.Date;
            presetTo = to.Date;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            LoadReport();
        }

        /// <summary>
        /// Math.Max maps a SelectedIndex of -1 (nothing selected) to the first method, so this
        /// never indexes out of range.
        /// </summary>
        private CostMethod SelectedMethod { get { return methods[Math.Max(cmbMethod.SelectedIndex, 0)]; } }

        private void LoadReport()
        {
            var from = CheckReports.ParseDate(mskFrom.Text);
            var to = CheckReports.ParseDate(mskTo.Text);
            // Sends focus to the first date box that failed to parse: the end box when only the
            // start date is valid, otherwise the start box.
            if (!from.HasValue || !to.HasValue)
            {
                ShowMessage("تاریخ شروع و پایان گزارش را کامل وارد کنید (مثلاً ۱۴۰۵/۰۱/۰۱).", true);
                (from.HasValue ? mskTo : (Control)mskFrom).Focus();
                return;
            }
            if (from.Value > to.Value)
            {
                ShowMessage("تاریخ شروع از تاریخ پایان بزرگ‌تر است.", true);
                mskFrom.Focus();
                return;
            }
            var cursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // Any exception from the build is logged and shown in the footer. The report is then
            // cleared so the old grid and the export and print buttons do not stay active with
            // stale data.
            try
            {
                result = clsInvoiceProfitLoss.Build(from.Value, to.Value, SelectedMethod);
            }
            catch (Exception exc)
            {
                clsErrorLog.Write(exc, "صورت سود و زیان (خلاصه از فاکتورها)");
                result = null;
                Fill();
                ShowMessage("گزارش ساخته نشد: " + exc.Message, true);
                return;
            }
            finally
            {
                // Restores the cursor on both success and failure, including the early return from
                // the catch block.
                Cursor.Current = cursor;
            }
            reportFrom = from.Value;
            reportTo = to.Value;
            Fill();
            lblSide.Text = clsDigits.Convert("از " + PersianDate(reportFrom) + " تا " + PersianDate(reportTo) + "  -  " + clsCostOfGoods.MethodName(result.Method));
            // The wording depends on the sign of gross profit, and only its absolute value is
            // printed. The margin percentage is added only when net sales are nonzero. The message
            // turns red on a loss.
            ShowMessage(string.Format("فروش خالص: {0}   •   بهای تمام شده: {1}   •   {2}: {3}{4}",
                Money(result.NetSales), Money(result.CostOfSales), result.GrossProfit >= 0 ? "سود ناخالص" : "زیان ناخالص",
                Money(Math.Abs(result.GrossProfit)), result.NetSales != 0 ? " (" + Percent(result.GrossProfitPercent) + ")" : ""), result.GrossProfit < 0);
        }

        /// <summary>
        /// Rebuilds the grid from result, one row per statement line in the same order. Print
        /// depends on that order to find a line's grid row and its mark. With no result the grid is
        /// left empty and the output buttons are disabled.
        /// </summary>
        private void Fill()
        {
            grid.SuspendLayout();
            grid.Rows.Clear();
            if (result != null)
            {
                foreach (StatementLine line in result.Lines)
                {
                    // Rows.Add returns the new row's index, which is used to fetch the row and
                    // style it by line type.
                    var row = grid.Rows[grid.Rows.Add(RowCells(line))];
                    switch (line.LineType)
                    {
                        case StatementLineType.Header:
                            row.DefaultCellStyle.Font = CheckFormKit.Bold(9f);
                            row.DefaultCellStyle.ForeColor = CheckFormKit.Accent;
                            break;
                        case StatementLineType.Subtotal:
                            row.DefaultCellStyle.Font = CheckFormKit.Bold(9f);
                            row.DefaultCellStyle.BackColor = SubtotalBack;
                            break;
                        case StatementLineType.Total:
                            row.DefaultCellStyle.Font = CheckFormKit.Bold(9.5f);
                            row.DefaultCellStyle.BackColor = TotalBack;
                            // Only the total column of a total row is coloured: danger when the
                            // total is negative, success when it is zero or positive or missing.
                            row.Cells[2].Style.ForeColor = line.Total.HasValue && line.Total.Value < 0 ? CheckFormKit.Danger : CheckFormKit.Success;
                            break;
                        case StatementLineType.Warning:
                            row.DefaultCellStyle.BackColor = CheckFormKit.WarnBack;
                            row.DefaultCellStyle.ForeColor = CheckFormKit.WarnInk;
                            break;
                    }
                    // Item lines nested deeper than one level are muted so they read as detail
                    // under their parent line.
                    if (line.LineType == StatementLineType.Item && line.Indent > 1)
                        row.DefaultCellStyle.ForeColor = CheckFormKit.Muted;
                }
            }
            grid.ResumeLayout();
            grid.ClearSelection();
            btnPrint.Enabled = btnPreview.Enabled = btnExport.Enabled = result != null;
        }

        /// <summary>
        /// Builds the three display strings for a line: the indented title, then the amount and the
        /// total, each blank when absent. Indentation is six spaces per level, so Indent 2 gives 12
        /// spaces.
        /// </summary>
        private static string[] RowCells(StatementLine line)
        {
            string indent = new string(' ', line.Indent * 6);
            return new[]
            {
                indent + line.Title,
                line.Amount.HasValue ? Money(line.Amount.Value) : "",
                line.Total.HasValue ? Money(line.Total.Value) : ""
            };
        }

        private void ShowMessage(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Ink;
            lblMessage.Text = clsDigits.Convert(text);
        }

        private static string Money(decimal value) { return value.ToString(AmountFormat, clsPublic.farsi_Languege_Culture); }

        /// <summary>
        /// Rounds to one decimal and drops a trailing zero, so 12.34 becomes "12.3%" and 12.0
        /// becomes "12%".
        /// </summary>
        private static string Percent(decimal value) { return Math.Round(value, 1).ToString("0.#", clsPublic.farsi_Languege_Culture) + "%"; }

        private static string PersianDate(DateTime value) { return clsPublic.ConvertEnglishDateToPersianDate(value); }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F5:
                    LoadReport();
                    return true;
                case Keys.F9:
                case Keys.Control | Keys.P:
                    // Print keys are consumed even when printing is disabled, so they never pass
                    // on to the base form.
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

        private string ReportTitle()
        {
            return "صورت سود و زیان (خلاصه از فاکتورها) - " + clsCostOfGoods.MethodName(result.Method);
        }

        /// <summary>
        /// Writes a CSV with a title line holding the method and date range, a header line, and one
        /// line per statement line. Titles go in without the grid's indentation, and amounts are
        /// written in invariant culture, so they have a dot decimal and no grouping and stay
        /// numeric in spreadsheets.
        /// </summary>
        private void Export()
        {
            if (result == null) return;
            using (var save = new SaveFileDialog { Filter = "Excel (CSV)|*.csv", FileName = "صورت سود و زیان از فاکتورها.csv" })
            {
                if (save.ShowDialog(this) != DialogResult.OK) return;
                var sb = new StringBuilder();
                sb.AppendLine(frmFinancialStatements.CsvValue(ReportTitle() +
                    " - از " + PersianDate(reportFrom) + " تا " + PersianDate(reportTo)));
                sb.AppendLine(string.Join(",", new[] { "شرح", "مبلغ", "جمع" }.Select(frmFinancialStatements.CsvValue)));
                foreach (StatementLine line in result.Lines)
                    sb.AppendLine(string.Join(",", new[]
                    {
                        frmFinancialStatements.CsvValue(line.Title),
                        line.Amount.HasValue ? line.Amount.Value.ToString(CultureInfo.InvariantCulture) : "",
                        line.Total.HasValue ? line.Total.Value.ToString(CultureInfo.InvariantCulture) : ""
                    }));
                try
                {
                    // The UTF-8 encoder is created with a byte order mark so spreadsheet programs
                    // detect the Persian text as UTF-8.
                    File.WriteAllText(save.FileName, sb.ToString(), new UTF8Encoding(true));
                }
                catch (Exception exc)
                {
                    clsErrorLog.Write(exc, "خروجی صورت سود و زیان از فاکتورها");
                    AppMessageBox.Show(this, "ذخیره فایل انجام نشد:\n" + exc.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Paginates the statement onto printed pages, either straight to a printer after the print
        /// dialog or through a preview dialog. The cells are converted once up front; the page
        /// handler then advances the shared index across pages.
        /// </summary>
        private void Print(bool preview)
        {
            if (result == null) return;
            List<StatementLine> lines = result.Lines;
            List<string[]> cells = lines.Select(l => RowCells(l).Select(clsDigits.Convert).ToArray()).ToList();
            float[] weights = { 5f, 1.4f, 1.4f };
            string[] headers = { "شرح", "مبلغ (ریال)", "جمع (ریال)" };
            string title = ReportTitle();
            string subtitle = string.Format("از تاریخ {0} تا تاریخ {1}      تاریخ چاپ: {2}",
                PersianDate(reportFrom), PersianDate(reportTo), PersianDate(DateTime.Now));
            var marks = clsGridMarks.Find(grid);
            int index = 0, page = 0;
            using (var doc = new PrintDocument())
            {
                doc.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
                doc.DocumentName = title;
                // Index and page are captured by the page handler and reset at every print start,
                // so printing from the preview window after rendering it begins again at page 1.
                doc.BeginPrint += (s, e) => { index = 0; page = 0; };
                clsPrintCredit.Attach(doc);
                doc.PrintPage += (s, e) =>
                {
                    page++;
                    Graphics g = e.Graphics;
                    Rectangle area = e.MarginBounds;
                    float total = weights.Sum();
                    // Splits the margin width by weights 5 : 1.4 : 1.4. On a 780-pixel-wide area
                    // the columns are 500, 140 and 140.
                    float[] widths = weights.Select(w => area.Width * w / total).ToArray();
                    float y = area.Top;
                    using (var nameFont = new Font("Tahoma", 9f))
                    using (var titleFont = new Font("Tahoma", 12f, FontStyle.Bold))
                    using (var headFont = new Font("Tahoma", 8.5f, FontStyle.Bold))
                    using (var normFont = new Font("Tahoma", 8.5f))
                    using (var format = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    using (var textFormat = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
                    {
                        g.DrawString(clsDigits.Convert(clsOption.StoreName ?? ""), nameFont, Brushes.Black,
                            new RectangleF(area.Left, y, area.Width, 18), format);
                        y += 18;
                        g.DrawString(clsDigits.Convert(title), titleFont, Brushes.Black,
                            new RectangleF(area.Left, y, area.Width, 24), format);
                        y += 24;
                        g.DrawString(clsDigits.Convert(subtitle), nameFont, Brushes.Black,
                            new RectangleF(area.Left, y, area.Width, 18), format);
                        // The extra 6 pixels beyond the subtitle's 18-pixel box leave a gap before
                        // the header row.
                        y += 24;
                        float rowHeight = RowHeight(g, headers, widths, headFont, 24f);
                        DrawRow(g, headers, widths, area.Right, y, rowHeight, headFont, format, format, Brushes.Gainsboro);
                        y += rowHeight;
                        while (index < cells.Count)
                        {
                            bool bold = lines[index].LineType != StatementLineType.Item && lines[index].LineType != StatementLineType.Warning;
                            float h = RowHeight(g, cells[index], widths, bold ? headFont : normFont, 22f);
                            // A row that does not fit moves to the next page, but only once
                            // something already sits below the headings. Headings take at least 90
                            // pixels, so a tall row on an almost empty page is still drawn rather
                            // than pushed forward forever.
                            if (y + h > area.Bottom - 20 && y > area.Top + 100) break;
                            Brush back = lines[index].LineType == StatementLineType.Total ? Brushes.Gainsboro
                                : lines[index].LineType == StatementLineType.Subtotal ? Brushes.WhiteSmoke
                                : lines[index].LineType == StatementLineType.Warning ? Brushes.LightYellow : null;
                            // Grid row i holds the same line as lines[i] because Fill adds them in
                            // order. A user mark on that row replaces the type-based background
                            // and text colour.
                            int mark = marks != null && index < grid.Rows.Count ? marks.MarkOf(grid.Rows[index]) : 0;
                            if (mark != 0) back = clsGridMarks.PrintBackBrush(mark);
                            DrawRow(g, cells[index], widths, area.Right, y, h, bold ? headFont : normFont, textFormat, format, back,
                                mark != 0 ? clsGridMarks.PrintTextBrush(mark) : null);
                            y += h;
                            index++;
                        }
                        g.DrawString(clsDigits.Convert("صفحه " + page.ToString()), normFont, Brushes.Gray,
                            new RectangleF(area.Left, area.Bottom - 14, area.Width, 14), format);
                    }
                    // Pages continue while unprinted lines remain.
                    e.HasMorePages = index < cells.Count;
                };
                // Errors from either the preview or the print path are logged and reported in a
                // message box instead of escaping the click handler.
                try
                {
                    if (preview)
                    {
                        using (var dialog = new PrintPreviewDialog { Document = doc, WindowState = FormWindowState.Maximized, RightToLeft = RightToLeft.Yes })
                            dialog.ShowDialog(this);
                    }
                    else
                    {
                        using (var dialog = new PrintDialog { Document = doc, UseEXDialog = true })
                        {
                            if (dialog.ShowDialog(this) == DialogResult.OK) doc.Print();
                        }
                    }
                }
                catch (Exception exc)
                {
                    clsErrorLog.Write(exc, "چاپ صورت سود و زیان از فاکتورها");
                    AppMessageBox.Show(this, "چاپ انجام نشد.\n" + exc.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Returns the height needed by the tallest non-empty cell when wrapped to its column width
        /// less 6 pixels, at least 10 pixels wide, plus 6 for padding. The result is never below
        /// min and never above 120. For example, text measuring 40 high gives 46, while a 200-high
        /// cell is capped at 120.
        /// </summary>
        private static float RowHeight(Graphics g, string[] cells, float[] widths, Font font, float min)
        {
            float height = min;
            using (var format = new StringFormat(StringFormatFlags.DirectionRightToLeft))
            {
                for (int i = 0; i < cells.Length; i++)
                    if (!string.IsNullOrEmpty(cells[i]))
                        height = Math.Max(height, g.MeasureString(cells[i], font, (int)Math.Max(10, widths[i] - 6), format).Height + 6);
            }
            return Math.Min(height, 120);
        }

        /// <summary>
        /// Draws the cells right to left starting at the right edge, so the first cell (the
        /// description) is the rightmost column. It uses textFormat (near-aligned with an
        /// ellipsis), and all other cells use numberFormat. Text is inset 3 pixels on each side and
        /// 2 pixels vertically, matching the 6 pixels RowHeight adds.
        /// </summary>
        private static void DrawRow(Graphics g, string[] cells, float[] widths, float right, float y, float height, Font font, StringFormat textFormat, StringFormat numberFormat, Brush back, Brush text = null)
        {
            float x = right;
            for (int i = 0; i < cells.Length; i++)
            {
                x -= widths[i];
                var rect = new RectangleF(x, y, widths[i], height);
                if (back != null) g.FillRectangle(back, rect);
                g.DrawRectangle(Pens.Gray, rect.X, rect.Y, rect.Width, rect.Height);
                g.DrawString(cells[i] ?? "", font, text ?? Brushes.Black, new RectangleF(rect.X + 3, rect.Y + 2, rect.Width - 6, rect.Height - 4), i == 0 ? textFormat : numberFormat);
            }
        }
    }
}
