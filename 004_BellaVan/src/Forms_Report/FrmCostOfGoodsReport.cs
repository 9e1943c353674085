/*
 * Builds a report window that shows sales, cost of goods sold and profit for a date range. The
 * window is laid out entirely in code. RunReport checks the two Persian dates, then asks
 * clsCostOfGoods.Calculate for sale lines and per-product summaries under the chosen cost method,
 * and narrows both by the product text box. The results fill three grids (sale lines, per-product
 * summary, profit-and-loss statement), a totals bar and a warning band. The stored range and the
 * ready flag change only after a successful calculation; UpdateTitle and the CSV export read them,
 * so the title shows a range and export works only once a report has run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BellaVan.Classes;

namespace BellaVan.Forms_Report
{
    /// <summary>
    /// گزارش سود و زیان کالا (بهای تمام شده). اگر برای کالای فروخته شده موجودی کافی از خریدهای قبلی
    /// در اختیار نباشد، بهای کسری با آخرین میانگین موزون همان کالا برآورد می شود و با خرید بعدی آن کالا
    /// در تاریخ خرید تعدیل می گردد.
    /// </summary>
    [MarkableReport]
    public class frmCostOfGoodsReport : frmJaltelin
    {
        #region فرم و ابزارها

        /// <summary>
        /// Positive amounts get thousands separators, negatives go in parentheses and zero prints
        /// "0"; -1234.6 shows as "(1,235)".
        /// </summary>
        private const string AmountFormat = "#,0;(#,0);0";
        /// <summary>
        /// Quantities keep up to two decimals, so 2.5 shows as "2.5" and 3 as "3".
        /// </summary>
        private const string QuantityFormat = "#,0.##;(#,0.##);0";
        /// <summary>
        /// The percent sign is quoted as a literal so the value, already a percentage, is not
        /// multiplied by 100 again (25 shows "25%"); the third section prints nothing for zero.
        /// </summary>
        private const string PercentFormat = "0.#'%';(0.#'%');''";
        /// <summary>
        /// Shared palette used by the grid styling, the profit colouring and the warning band.
        /// </summary>
        private static readonly Color PageBack = Color.FromArgb(243, 245, 249);
        private static readonly Color HeaderBack = Color.FromArgb(241, 245, 249);
        private static readonly Color TextDark = Color.FromArgb(15, 23, 42);
        private static readonly Color BlueAccent = Color.FromArgb(37, 99, 235);
        private static readonly Color TotalBack = Color.FromArgb(226, 232, 240);
        private static readonly Color NegativeRed = Color.FromArgb(185, 28, 28);
        private static readonly Color ProfitGreen = Color.FromArgb(21, 128, 61);
        private static readonly Color WarningBack = Color.FromArgb(254, 243, 199);

        /// <summary>
        /// Every control here is created in BuildUi, not by InitializeComponent.
        /// </summary>
        private Label lblTitle;
        private Label lblWarning;
        private Label lblTotals;
        private MaskedTextBox mskDateFrom;
        private MaskedTextBox mskDateTo;
        private ComboBox cmbMethod;
        private TextBox txtProduct;
        private Button btnShow;
        private Button btnExport;
        private Button btnClose;
        private TabControl tabReports;
        private DataGridView grdLines;
        private DataGridView grdProducts;
        private DataGridView grdStatement;

        /// <summary>
        /// Date range of the last successful run; UpdateTitle shows it even if the date boxes have
        /// since been edited.
        /// </summary>
        private DateTime _dateFrom;
        private DateTime _dateTo;
        /// <summary>
        /// Stays false until clsCostOfGoods.Calculate first succeeds; it gates the range in the
        /// title and the export button.
        /// </summary>
        private bool _bolReportReady;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// With no argument the window opens on the weighted-average method.
        /// </summary>
        public frmCostOfGoodsReport() : this(CostMethod.WeightedAverage)
        {
        }

        /// <summary>
        /// The method argument only preselects the combo; the report is not run until the user
        /// asks.
        /// </summary>
        public frmCostOfGoodsReport(CostMethod method)
        {
            // Must run before BuildUi, which copies the caption set there into lblTitle and builds
            // fonts from the form font.
            InitializeComponent();
            BuildUi();
            // Must come after BuildUi, because setting SelectedIndex fires SelectedIndexChanged
            // and so UpdateTitle, which needs cmbMethod and lblTitle. A method missing from
            // ReportMethods gives -1, which leaves the combo empty; SelectedMethod then falls back
            // to the first method.
            cmbMethod.SelectedIndex = Array.IndexOf(clsCostOfGoods.ReportMethods, method);
        }

        /// <summary>
        /// کل فرم به صورت داینامیک ساخته می شود تا دستخوش تغییرات دیزاینر برنامه نشود.
        /// </summary>
        private void BuildUi()
        {
            // Paired with ResumeLayout(true) at the end so all docking is computed once after
            // every control exists.
            SuspendLayout();
            BackColor = PageBack;
            // KeyPreview lets the form see F5 even while a grid or text box has focus.
            KeyPreview = true;
            KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.F5)
                {
                    // Marking F5 handled keeps the focused control from also processing it.
                    e.Handled = true;
                    RunReport();
                }
            };

            // ردیف عنوان
            var pnlHeader = new Panel
            {
                Dock = DockStyle.Top,
                Height = 52,
                BackColor = Color.White,
                Padding = new Padding(16, 0, 16, 0)
            };
            // Starts with the form caption from InitializeComponent; UpdateTitle replaces it on
            // Load and after each run.
            lblTitle = new Label
            {
                Dock = DockStyle.Fill,
                Text = Text,
                Font = new Font(Font.FontFamily, 14F, FontStyle.Bold),
                ForeColor = TextDark,
                TextAlign = ContentAlignment.MiddleRight
            };
            pnlHeader.Controls.Add(lblTitle);

            // نوار بازه و فیلترها
            var pnlFilters = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                WrapContents = true,
                Padding = new Padding(10, 8, 10, 4),
                BackColor = PageBack
            };

            // Both boxes use a yyyy/mm/dd mask and get their starting values on Load, not here.
            mskDateFrom = NewDateBox();
            mskDateTo = NewDateBox();

            cmbMethod = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Width = 230,
                Margin = new Padding(3, 4, 12, 3)
            };
            // Items are added in the same order as clsCostOfGoods.ReportMethods; SelectedMethod
            // and the constructor map between index and method by that order, so the two must stay
            // aligned.
            cmbMethod.Items.AddRange(clsCostOfGoods.ReportMethods.Select(m => (object)clsCostOfGoods.MethodName(m)).ToArray());
            // Changing the method only renames the title; the grids keep the old figures until the
            // report runs again.
            cmbMethod.SelectedIndexChanged += (s, e) => UpdateTitle();

            txtProduct = new TextBox
            {
                Width = 160,
                Margin = new Padding(3, 4, 12, 3)
            };
            // Pressing Enter in the product box runs the report at once with the new filter.
            txtProduct.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Return)
                {
                    // SuppressKeyPress stops the Return from also reaching the text box as a key
                    // press.
                    e.SuppressKeyPress = true;
                    RunReport();
                }
            };

            // Only the show button uses the accent colour; all three share the flat style from
            // NewButton.
            btnShow = NewButton("نمایش (F5)", BlueAccent, Color.White);
            btnExport = NewButton("خروجی اکسل", Color.White, TextDark);
            btnClose = NewButton("خروج", Color.White, TextDark);
            btnShow.Click += (s, e) => RunReport();
            btnExport.Click += btnExport_Click;
            btnClose.Click += (s, e) => Close();

            // The flow panel places the controls in this order and wraps them onto new lines when
            // the window is narrow.
            pnlFilters.Controls.AddRange(new Control[]
            {
                NewLabel("از تاریخ:"), mskDateFrom,
                NewLabel("تا تاریخ:"), mskDateTo,
                NewLabel("روش محاسبه:"), cmbMethod,
                NewLabel("نام یا کد کالا:"), txtProduct,
                btnShow, btnExport, btnClose
            });

            // نوار هشدار (در صورت وجود ردیف با بهای کسری یا تعدیلی)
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

            // نوار جمع کل
            lblTotals = new Label
            {
                Dock = DockStyle.Bottom,
                Height = 38,
                BackColor = Color.White,
                ForeColor = TextDark,
                Font = new Font(Font, FontStyle.Bold),
                Padding = new Padding(16, 0, 16, 0),
                TextAlign = ContentAlignment.MiddleRight
            };

            // سه دید گزارش
            tabReports = new TabControl
            {
                Dock = DockStyle.Fill,
                RightToLeftLayout = true,
                Padding = new Point(18, 6)
            };

            // FillLines adds rows by position, so this column order (15 columns) must match the
            // order of the values it passes; the fill weights are relative widths because NewGrid
            // uses Fill sizing.
            grdLines = NewGrid();
            AddColumn(grdLines, "clmDate", "تاریخ", 70, false, null);
            AddColumn(grdLines, "clmType", "نوع", 70, false, null);
            AddColumn(grdLines, "clmDocument", "ش فاکتور", 55, false, null);
            AddColumn(grdLines, "clmCustomer", "مشتری", 110, false, null);
            AddColumn(grdLines, "clmProductSerial", "کد کالا", 70, false, null);
            AddColumn(grdLines, "clmProductName", "نام کالا", 130, false, null);
            AddColumn(grdLines, "clmQuantity", "تعداد", 50, true, QuantityFormat);
            AddColumn(grdLines, "clmUnitSales", "فی فروش", 75, true, AmountFormat);
            AddColumn(grdLines, "clmSales", "مبلغ فروش", 85, true, AmountFormat);
            AddColumn(grdLines, "clmInvoiceDiscount", "سهم تخفیف فاکتور", 75, true, AmountFormat);
            AddColumn(grdLines, "clmNetSales", "فروش خالص", 85, true, AmountFormat);
            AddColumn(grdLines, "clmUnitCost", "فی تمام شده", 75, true, AmountFormat);
            AddColumn(grdLines, "clmCost", "بهای تمام شده", 85, true, AmountFormat);
            AddColumn(grdLines, "clmProfit", "سود (زیان)", 85, true, AmountFormat);
            AddColumn(grdLines, "clmBasis", "مبنای محاسبه بها", 150, false, null);

            // FillProducts also fills by position, so these 11 columns must match its value order.
            grdProducts = NewGrid();
            AddColumn(grdProducts, "clmProductSerial", "کد کالا", 70, false, null);
            AddColumn(grdProducts, "clmProductName", "نام کالا", 160, false, null);
            AddColumn(grdProducts, "clmPurchaseQty", "خرید خالص (تعداد)", 65, true, QuantityFormat);
            AddColumn(grdProducts, "clmSaleQty", "فروش خالص (تعداد)", 65, true, QuantityFormat);
            AddColumn(grdProducts, "clmSales", "مبلغ فروش", 90, true, AmountFormat);
            AddColumn(grdProducts, "clmInvoiceDiscount", "سهم تخفیف فاکتور", 80, true, AmountFormat);
            AddColumn(grdProducts, "clmCost", "بهای تمام شده", 90, true, AmountFormat);
            AddColumn(grdProducts, "clmProfit", "سود (زیان)", 90, true, AmountFormat);
            AddColumn(grdProducts, "clmPercent", "درصد سود", 55, true, PercentFormat);
            AddColumn(grdProducts, "clmEndQty", "موجودی پایان", 65, true, QuantityFormat);
            AddColumn(grdProducts, "clmEndValue", "ارزش موجودی پایان", 90, true, AmountFormat);

            // One handler colours profit and percent cells in both detail grids; the statement
            // grid is not hooked and keeps plain colours.
            grdLines.CellFormatting += ProfitCellFormatting;
            grdProducts.CellFormatting += ProfitCellFormatting;
            tabReports.TabPages.Add(NewTab("ریز فروش کالا", grdLines));
            tabReports.TabPages.Add(NewTab("خلاصه سود و زیان هر کالا", grdProducts));

            // In the statement the middle column holds item and detail amounts, and the right
            // column holds the running subtotal and final result.
            grdStatement = NewGrid();
            AddColumn(grdStatement, "clmTitle", "شرح", 300, false, null);
            AddColumn(grdStatement, "clmAmount", "مبلغ", 110, true, AmountFormat);
            AddColumn(grdStatement, "clmTotal", "جمع", 110, true, AmountFormat);
            tabReports.TabPages.Add(NewTab("صورت سود و زیان", grdStatement));

            var pnlGrid = new Panel
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(10, 4, 10, 4),
                BackColor = PageBack
            };
            // The tab control sits inside a padded panel so the grids get a margin from the window
            // edges.
            pnlGrid.Controls.Add(tabReports);

            // ترتیب افزودن (چینش راست به چپ: عنوان، فیلتر، هشدار، گرید، جمع)
            Controls.Add(pnlGrid);
            Controls.Add(lblTotals);
            // The warning band stays hidden with zero height until ShowWarnings runs, so before
            // the first report it takes no space.
            Controls.Add(lblWarning);
            Controls.Add(pnlFilters);
            Controls.Add(pnlHeader);

            // Default dates are filled on Load rather than in the constructor.
            Load += frmCostOfGoodsReport_Load;
            // Passing true applies the suspended layout right away.
            ResumeLayout(true);
        }

        private Label NewLabel(string text)
        {
            // The top margin of 8 lines the caption text up with the taller date and combo boxes
            // beside it in the flow panel.
            return new Label { Text = text, AutoSize = true, Margin = new Padding(3, 8, 3, 3), ForeColor = TextDark };
        }

        /// <summary>
        /// RightToLeft.No keeps the year/month/day digits in typing order inside the right-to-left
        /// form.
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

        /// <summary>
        /// AutoSize with a minimum size lets longer captions grow the button while short ones keep
        /// a common size.
        /// </summary>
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
            // Each tab holds exactly one grid, which fills it through the grid's own Dock.
            return new TabPage(text) { BackColor = Color.White, Padding = new Padding(0), Controls = { content } };
        }

        /// <summary>
        /// With user row adding switched off the grid has no placeholder row, so Rows.Count counts
        /// only data and total rows, which the export check depends on.
        /// </summary>
        private DataGridView NewGrid()
        {
            return new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                BackgroundColor = Color.White,
                BorderStyle = BorderStyle.None,
                CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal,
                GridColor = Color.FromArgb(226, 232, 240),
                RightToLeft = RightToLeft.Yes,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize,
                EnableHeadersVisualStyles = false,
                ColumnHeadersDefaultCellStyle = { BackColor = HeaderBack, ForeColor = TextDark, Font = new Font(Font, FontStyle.Bold), Alignment = DataGridViewContentAlignment.MiddleCenter, WrapMode = DataGridViewTriState.True, Padding = new Padding(0, 6, 0, 6) },
                DefaultCellStyle = { SelectionBackColor = Color.FromArgb(219, 234, 254), SelectionForeColor = TextDark, ForeColor = TextDark },
                RowTemplate = { Height = 28 }
            };
        }

        /// <summary>
        /// Numeric columns are typed decimal and get a format string, so the stored numbers are
        /// shown formatted while the cells keep raw decimals for export and colouring. Sorting is
        /// disabled so a click on a header cannot move the total row away from the bottom.
        /// </summary>
        private static void AddColumn(DataGridView g, string name, string header, int fillWeight, bool numeric, string format)
        {
            var col = new DataGridViewTextBoxColumn
            {
                Name = name,
                HeaderText = header,
                FillWeight = fillWeight,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                ValueType = numeric ? typeof(decimal) : typeof(string)
            };
            col.DefaultCellStyle.Alignment = numeric ? DataGridViewContentAlignment.MiddleLeft : DataGridViewContentAlignment.MiddleRight;
            if (format != null)
            {
                col.DefaultCellStyle.Format = format;
            }
            g.Columns.Add(col);
        }

        /// <summary>
        /// Colours only the profit and percent columns by sign: -500 turns red, 1200 green, and
        /// zero keeps the default colour.
        /// </summary>
        private void ProfitCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var g = (DataGridView)sender;
            // A negative row index means a header cell, which has no value to colour.
            if (e.RowIndex < 0)
            {
                return;
            }
            if (g.Columns[e.ColumnIndex].Name != "clmProfit" && g.Columns[e.ColumnIndex].Name != "clmPercent")
            {
                return;
            }
            // Blank cells (null) and text cells are skipped; every number the fill methods put
            // here is a decimal from Math.Round.
            if (!(e.Value is decimal value))
            {
                return;
            }
            if (value < 0)
            {
                e.CellStyle.ForeColor = NegativeRed;
            }
            else if (value > 0)
            {
                e.CellStyle.ForeColor = ProfitGreen;
            }
        }

        #endregion

        #region بارگذاری و اجرای گزارش

        private void frmCostOfGoodsReport_Load(object sender, EventArgs e)
        {
            // clsDateInput fills both boxes with the starting range before the first run.
            clsDateInput.SetReportRange(mskDateFrom, mskDateTo);
            // At this point no report is ready, so the title shows only the method name.
            UpdateTitle();
        }

        /// <summary>
        /// Math.Max turns an empty selection (-1) into index 0, so a method is always returned.
        /// </summary>
        private CostMethod SelectedMethod => clsCostOfGoods.ReportMethods[Math.Max(cmbMethod.SelectedIndex, 0)];

        private void UpdateTitle()
        {
            string title = "سود و زیان کالا  -  " + clsCostOfGoods.MethodName(SelectedMethod);
            // The range is added only after a successful run, and it is the stored range of that
            // run.
            if (_bolReportReady)
            {
                title += "  -  از " + clsPublic.ConvertEnglishDateToPersianDate(_dateFrom)
                    + " تا " + clsPublic.ConvertEnglishDateToPersianDate(_dateTo);
            }
            lblTitle.Text = title;
        }

        /// <summary>
        /// The checks run in order, start date, end date, then their order; on any failure the user
        /// sees a message, focus goes to the bad box and the grids keep the previous report. A
        /// start of 1403/05/01 with an end of 1403/04/01 passes both parse checks but is stopped by
        /// the third.
        /// </summary>
        private void RunReport()
        {
            if (!frmFinancialStatements.TryParsePersianDate(mskDateFrom.Text, out DateTime dateFrom))
            {
                AppMessageBox.Show("تاریخ شروع گزارش صحیح نیست.", "اشکال در تاریخ گزارش", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                mskDateFrom.Focus();
                return;
            }
            if (!frmFinancialStatements.TryParsePersianDate(mskDateTo.Text, out DateTime dateTo))
            {
                AppMessageBox.Show("تاریخ پایان گزارش صحیح نیست.", "اشکال در تاریخ گزارش", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                mskDateTo.Focus();
                return;
            }
            if (dateFrom > dateTo)
            {
                AppMessageBox.Show("تاریخ شروع نباید بعد از تاریخ پایان باشد.", "اشکال در تاریخ گزارش", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                mskDateFrom.Focus();
                return;
            }

            // The cursor is reset on both paths. On failure the method returns before any stored
            // state or grid changes, so an earlier report stays on screen and can still be
            // exported.
            Cursor = Cursors.WaitCursor;
            CostOfGoodsResult result;
            Dictionary<long, CostProductInfo> products;
            try
            {
                // Calculate returns the lines and per-product summaries and, through the out
                // argument, product code and name keyed by product ID.
                result = clsCostOfGoods.Calculate(dateFrom, dateTo, SelectedMethod, out products);
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                AppMessageBox.Show("خطا در تهیه گزارش:\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Cursor = Cursors.Default;

            // Updated only after Calculate succeeds, so the title and export always refer to the
            // data in the grids.
            _dateFrom = dateFrom;
            _dateTo = dateTo;
            _bolReportReady = true;

            // An empty filter matches every product. Otherwise the text must appear inside the
            // name or the code, and string.Contains here is case-sensitive; "12" matches code
            // "A120". When a filter is set, a product ID missing from the dictionary never
            // matches.
            string filter = txtProduct.Text.Trim();
            Func<long, bool> match = id =>
            {
                if (filter.Length == 0)
                {
                    return true;
                }
                return products.TryGetValue(id, out var info)
                    && ((info.ProductName ?? "").Contains(filter) || (info.ProductSerial ?? "").Contains(filter));
            };

            // Lines are ordered by date, then document number, then invoice detail ID, so lines in
            // the same document keep a stable order.
            var lines = result.Lines
                .Where(l => match(l.Movement.ProductID))
                .OrderBy(l => l.Movement.Date).ThenBy(l => l.Movement.DocumentNumber)
                .ThenBy(l => l.Movement.InvoiceDetailsID)
                .ToList();

            // Products with zero sales, purchases and ending stock are dropped; the filter applies
            // here as well.
            var productRows = result.Products
                .Where(p => match(p.ProductID)
                    && (p.SaleQuantity != 0 || p.PurchaseQuantity != 0 || p.EndQuantity != 0))
                .ToList();

            // The statement, totals and warnings are built from the same filtered lines, so they
            // describe only the matched products; UpdateTitle comes last to show the new range.
            FillLines(lines, products);
            FillProducts(productRows, products);
            FillStatement(lines);
            ShowTotals(lines);
            ShowWarnings(lines);
            UpdateTitle();
        }

        /// <summary>
        /// A product ID missing from the dictionary gets a blank code and name, so its row still
        /// shows instead of failing.
        /// </summary>
        private static CostProductInfo Product(Dictionary<long, CostProductInfo> products, long id)
        {
            return products.TryGetValue(id, out var info)
                ? info
                : new CostProductInfo { ProductID = id, ProductName = "", ProductSerial = "" };
        }

        /// <summary>
        /// Rebuilds the detail grid from scratch: one row per line, then a total row when any line
        /// exists.
        /// </summary>
        private void FillLines(List<CostSaleLine> lines, Dictionary<long, CostProductInfo> products)
        {
            grdLines.SuspendLayout();
            grdLines.Rows.Clear();
            foreach (var line in lines)
            {
                var p = Product(products, line.Movement.ProductID);
                bool returned = line.Movement.Type == CostMovementType.SaleReturn;
                string basis = line.CostBasis;
                // The note about an unused chosen purchase goes before the basis text, so it shows
                // first in the cell.
                if (line.SourceNotUsed)
                {
                    basis = "خرید انتخابی مانده نداشت؛ " + basis;
                }
                // Cost-adjustment rows carry only cost and profit; the six quantity, price,
                // discount and net-sales cells stay empty because no goods moved.
                if (line.IsAdjustment)
                {
                    int ri = grdLines.Rows.Add(
                        clsPublic.ConvertEnglishDateToPersianDate(line.Movement.Date),
                        "تعدیل بها",
                        line.Movement.DocumentNumber.ToString(),
                        line.Movement.CustomerName,
                        p.ProductSerial,
                        p.ProductName,
                        null, null, null, null, null, null,
                        Math.Round(line.CostAmount, 0),
                        Math.Round(line.Profit, 0),
                        basis);
                    grdLines.Rows[ri].Cells["clmBasis"].Style.BackColor = WarningBack;
                    continue;
                }

                int rowIndex = grdLines.Rows.Add(
                    clsPublic.ConvertEnglishDateToPersianDate(line.Movement.Date),
                    returned ? "برگشت از فروش" : "فروش",
                    line.Movement.DocumentNumber.ToString(),
                    line.Movement.CustomerName,
                    p.ProductSerial,
                    p.ProductName,
                    line.Quantity,
                    Math.Round(line.UnitSalesPrice, 0),
                    Math.Round(line.SalesAmount, 0),
                    Math.Round(line.InvoiceDiscount, 0),
                    Math.Round(line.NetSalesAmount, 0),
                    Math.Round(line.UnitCost, 0),
                    Math.Round(line.CostAmount, 0),
                    Math.Round(line.Profit, 0),
                    basis);
                // The basis cell is highlighted for lines partly costed with a shortage estimate
                // or whose chosen purchase could not be used, matching the counts in ShowWarnings.
                if (line.ShortageQuantity > 0 || line.SourceNotUsed)
                {
                    grdLines.Rows[rowIndex].Cells["clmBasis"].Style.BackColor = WarningBack;
                }
            }

            // سطر جمع
            if (lines.Count > 0)
            {
                // Totals are summed from unrounded values and rounded once, so they can differ
                // from the sum of the rounded cells above; three lines of 0.4 each show 0 but
                // total 1. Adjustment lines are included, so the cost total contains them. The
                // unit price and unit cost cells are left empty.
                int total = grdLines.Rows.Add(
                    "جمع کل", "", "", "", "", "",
                    lines.Sum(l => l.Quantity),
                    null,
                    Math.Round(lines.Sum(l => l.SalesAmount), 0),
                    Math.Round(lines.Sum(l => l.InvoiceDiscount), 0),
                    Math.Round(lines.Sum(l => l.NetSalesAmount), 0),
                    null,
                    Math.Round(lines.Sum(l => l.CostAmount), 0),
                    Math.Round(lines.Sum(l => l.Profit), 0),
                    "");
                StyleTotalRow(grdLines.Rows[total]);
            }
            grdLines.ResumeLayout();
        }

        /// <summary>
        /// Rows are ordered by profit, highest first, and the total row is added after the loop so
        /// it stays last.
        /// </summary>
        private void FillProducts(List<CostProductSummary> summaries, Dictionary<long, CostProductInfo> products)
        {
            grdProducts.SuspendLayout();
            grdProducts.Rows.Clear();
            foreach (var p in summaries.OrderByDescending(x => x.Profit))
            {
                var info = Product(products, p.ProductID);
                grdProducts.Rows.Add(
                    info.ProductSerial, info.ProductName,
                    p.PurchaseQuantity, p.SaleQuantity,
                    Math.Round(p.SalesAmount, 0),
                    Math.Round(p.InvoiceDiscount, 0),
                    Math.Round(p.CostAmount, 0),
                    Math.Round(p.Profit, 0),
                    p.NetSalesAmount != 0 ? (decimal?)Math.Round(p.Profit * 100 / p.NetSalesAmount, 1) : null,
                    p.EndQuantity,
                    Math.Round(p.EndValue, 0));
            }

            // The total percent is the summed profit over summed net sales, not an average of the
            // row percents: rows 100/1000 and 300/500 give 400/1500, shown as 26.7%.
            if (summaries.Count > 0)
            {
                decimal netSales = summaries.Sum(s => s.NetSalesAmount);
                decimal profit = summaries.Sum(s => s.Profit);
                int total = grdProducts.Rows.Add(
                    "", "جمع کل",
                    null, null,
                    Math.Round(summaries.Sum(s => s.SalesAmount), 0),
                    Math.Round(summaries.Sum(s => s.InvoiceDiscount), 0),
                    Math.Round(summaries.Sum(s => s.CostAmount), 0),
                    Math.Round(profit, 0),
                    netSales != 0 ? (decimal?)Math.Round(profit * 100 / netSales, 1) : null,
                    null,
                    Math.Round(summaries.Sum(s => s.EndValue), 0));
                StyleTotalRow(grdProducts.Rows[total]);
            }
            grdProducts.ResumeLayout();
        }

        /// <summary>
        /// Builds the statement from the movement amounts of the filtered lines: sale values minus
        /// return values, for both amounts and each discount kind.
        /// </summary>
        private void FillStatement(List<CostSaleLine> lines)
        {
            var sales = lines.Where(l => !l.IsAdjustment && l.Movement.Type == CostMovementType.Sale).ToList();
            var returns = lines.Where(l => !l.IsAdjustment && l.Movement.Type == CostMovementType.SaleReturn).ToList();
            decimal adjustments = lines.Where(l => l.IsAdjustment).Sum(l => l.CostAmount);

            // Each discount kind is the sales total minus the returns total, because a return
            // reverses the discount given on the sale.
            decimal gross = sales.Sum(l => l.Movement.RowDiscount) - returns.Sum(l => l.Movement.RowDiscount);
            decimal header = sales.Sum(l => l.Movement.HeaderDiscount) - returns.Sum(l => l.Movement.HeaderDiscount);
            decimal item = sales.Sum(l => l.Movement.ItemDiscount) - returns.Sum(l => l.Movement.ItemDiscount);
            decimal discounts = gross + header + item;
            // Adding the row discount back to Amount gives the value before row discounts: a sale
            // with Amount 900, row discount 100 and header discount 50 gives gross 1000, discounts
            // 150 and net sales 850.
            decimal grossSales = sales.Sum(l => l.Movement.Amount + l.Movement.RowDiscount);
            decimal salesReturn = returns.Sum(l => l.Movement.Amount + l.Movement.RowDiscount);
            decimal netSales = grossSales - salesReturn - discounts;
            // Cost is summed over all lines, adjustments included, so the adjustment detail row
            // below is a breakdown of this figure, not an extra deduction.
            decimal costOfSales = lines.Sum(l => l.CostAmount);
            decimal profit = netSales - costOfSales;

            grdStatement.SuspendLayout();
            grdStatement.Rows.Clear();
            AddStatementRow("فروش", null, null, StatementRow.Header);
            AddStatementRow("فروش ناخالص", grossSales, null, StatementRow.Item);
            AddStatementRow("کسر می\u200Cشود: برگشت از فروش", -salesReturn, null, StatementRow.Item);
            AddStatementRow("کسر می\u200Cشود: جمع تخفیفات فروش", -discounts, null, StatementRow.Item);
            AddStatementRow("          تخفیف ردیف\u200Cهای فاکتور", -gross, null, StatementRow.Detail);
            AddStatementRow("          تخفیف کلی فاکتور", -header, null, StatementRow.Detail);
            AddStatementRow("          کالای تخفیف", -item, null, StatementRow.Detail);
            AddStatementRow("فروش خالص", null, netSales, StatementRow.Subtotal);
            AddStatementRow("کسر می\u200Cشود: بهای تمام شده کالای فروش رفته (" + clsCostOfGoods.MethodName(SelectedMethod) + ")",
                null, -costOfSales, StatementRow.Item);
            // The adjustment detail appears only when it rounds to a nonzero whole amount.
            if (Math.Round(adjustments, 0) != 0)
            {
                AddStatementRow("          از جمله تعدیل بها (اصلاح بهای فروش بدون موجودی با خرید بعدی و ...)",
                    -adjustments, null, StatementRow.Detail);
            }
            // The caption changes between profit and loss by the sign, while the number keeps its
            // sign.
            AddStatementRow(profit >= 0 ? "سود ناخالص" : "زیان ناخالص", null, profit, StatementRow.Total);
            grdStatement.ResumeLayout();
        }

        /// <summary>
        /// Selects the styling AddStatementRow applies; Item rows keep the grid defaults.
        /// </summary>
        private enum StatementRow { Header, Item, Detail, Subtotal, Total }

        /// <summary>
        /// Values are rounded to whole units and null leaves a cell empty; callers put line items
        /// in the amount column and subtotals or results in the total column.
        /// </summary>
        private void AddStatementRow(string title, decimal? amount, decimal? total, StatementRow type)
        {
            int index = grdStatement.Rows.Add(title,
                amount.HasValue ? (object)Math.Round(amount.Value, 0) : null,
                total.HasValue ? (object)Math.Round(total.Value, 0) : null);
            var row = grdStatement.Rows[index];
            switch (type)
            {
                case StatementRow.Header:
                    row.DefaultCellStyle.Font = new Font(grdStatement.Font, FontStyle.Bold);
                    row.DefaultCellStyle.ForeColor = BlueAccent;
                    break;
                case StatementRow.Detail:
                    row.DefaultCellStyle.ForeColor = Color.FromArgb(100, 116, 139);
                    // Detail rows are dimmed and half a point smaller to set them apart from the
                    // lines they break down.
                    row.DefaultCellStyle.Font = new Font(grdStatement.Font.FontFamily, grdStatement.Font.Size - 0.5F);
                    break;
                case StatementRow.Subtotal:
                    row.DefaultCellStyle.Font = new Font(grdStatement.Font, FontStyle.Bold);
                    row.DefaultCellStyle.BackColor = HeaderBack;
                    break;
                case StatementRow.Total:
                    StyleTotalRow(row);
                    break;
            }
        }

        /// <summary>
        /// Used for the total rows of all three grids; the bold font is always taken from grdLines.
        /// </summary>
        private void StyleTotalRow(DataGridViewRow row)
        {
            row.DefaultCellStyle.BackColor = TotalBack;
            row.DefaultCellStyle.Font = new Font(grdLines.Font, FontStyle.Bold);
        }

        /// <summary>
        /// Works from the per-line sales, invoice-discount and cost fields, not the movement
        /// amounts the statement uses. With sales 1,000,000, discount 50,000 and cost 1,100,000,
        /// net sales are 950,000 and the bar shows a gross loss of 150,000 (-15.8%); the loss
        /// amount is shown without a sign, and the percent is left out when net sales are zero.
        /// </summary>
        private void ShowTotals(List<CostSaleLine> lines)
        {
            decimal gross = lines.Sum(l => l.SalesAmount);
            decimal header = lines.Sum(l => l.InvoiceDiscount);
            decimal netSales = gross - header;
            decimal cost = lines.Sum(l => l.CostAmount);
            decimal profit = netSales - cost;
            lblTotals.Text = "فروش: " + gross.ToString("#,0")
                + "     |     تخفیف فاکتورها: " + header.ToString("#,0")
                + "     |     فروش خالص: " + netSales.ToString("#,0")
                + "     |     بهای تمام شده کالای فروش رفته: " + cost.ToString("#,0")
                + "     |     " + (profit >= 0 ? "سود ناخالص: " : "زیان ناخالص: ") + Math.Abs(profit).ToString("#,0")
                + (netSales != 0 ? "  (" + (profit * 100 / netSales).ToString("0.#") + "%)" : "");
            // The whole bar turns red on a loss.
            lblTotals.ForeColor = profit < 0 ? NegativeRed : TextDark;
        }

        /// <summary>
        /// Counts lines in three problem groups and adds a sentence for each group that has any
        /// lines.
        /// </summary>
        private void ShowWarnings(List<CostSaleLine> lines)
        {
            var messages = new List<string>();
            int shortage = lines.Count(l => l.ShortageQuantity > 0);
            if (shortage > 0)
            {
                messages.Add(shortage + " ردیف با موجودی صفر یا منفی فروخته شده: بهای کسری با آخرین میانگین موزون برآورد شد و با خرید بعدی همان کالا در تاریخ خرید «تعدیل بها» می\u200Cشود.");
            }
            int noBasis = lines.Count(l => l.NoCostBasis);
            if (noBasis > 0)
            {
                messages.Add(noBasis + " ردیف کالایی است که هنوز هیچ خریدی ندارد؛ سودی برایش شناسایی نشد (بها = مبلغ فروش) تا خرید یا موجودی اول دوره با فی ثبت شود.");
            }
            int picked = lines.Count(l => l.SourceNotUsed);
            if (picked > 0)
            {
                messages.Add(picked + " ردیف، خرید انتخابی\u200Cاش مانده نداشت یا حذف شده بود و بها از سایر خریدها محاسبه شد.");
            }
            // This note on tax and the spreading of invoice discounts is always added, so the band
            // is never empty and becomes visible after every run.
            messages.Add("مبالغ بدون مالیات است. تخفیف کلی هر فاکتور (و کالای تخفیف) به نسبت مبلغ ردیف\u200Cهای کالا بین آن\u200Cها تقسیم و از سود کسر شده است.");

            lblWarning.Text = string.Join("   ", messages);
            lblWarning.Visible = true;
            // Giving the band a height is what makes it take space, since it was created with zero
            // height.
            lblWarning.Height = 32;
        }

        #endregion

        #region خروجی فایل

        private void btnExport_Click(object sender, EventArgs e)
        {
            // The active tab picks the grid to export: 0 is the detail lines, 1 the product
            // summary, anything else the statement.
            DataGridView grid = tabReports.SelectedIndex == 0
                ? grdLines
                : (tabReports.SelectedIndex == 1 ? grdProducts : grdStatement);
            // Nothing happens before a report has run, or when the grid is empty, for example when
            // the product filter matched nothing.
            if (!_bolReportReady || grid.Rows.Count == 0)
            {
                return;
            }

            // The tab caption becomes the suggested file name.
            using (var dlg = new SaveFileDialog { Filter = "Excel (CSV)|*.csv", FileName = tabReports.SelectedTab.Text + ".csv" })
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                var sb = new StringBuilder();
                // The file holds the report title first, then the column headers, then every grid
                // row including the total row.
                sb.AppendLine(frmFinancialStatements.CsvValue(lblTitle.Text));
                sb.AppendLine(string.Join(",", grid.Columns.Cast<DataGridViewColumn>()
                    .Select(c => frmFinancialStatements.CsvValue(c.HeaderText))));
                foreach (DataGridViewRow row in grid.Rows)
                {
                    // Decimals are written in invariant culture without display formatting, so
                    // -1234 is written as "-1234", not "(1,234)", and spreadsheets read it as a
                    // number. Any other value goes through CsvValue, and an empty cell becomes an
                    // empty string through Convert.ToString.
                    sb.AppendLine(string.Join(",", row.Cells.Cast<DataGridViewCell>().Select(c =>
                        c.Value is decimal dec
                            ? dec.ToString(CultureInfo.InvariantCulture)
                            : frmFinancialStatements.CsvValue(Convert.ToString(c.Value)))));
                }
                try
                {
                    // The true argument writes a byte order mark so spreadsheet programs read the
                    // file as UTF-8 and the Persian text appears correctly; a write failure only
                    // shows a message.
                    File.WriteAllText(dlg.FileName, sb.ToString(), new UTF8Encoding(true));
                }
                catch (Exception ex)
                {
                    AppMessageBox.Show("ذخیره فایل انجام نشد:\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #endregion

        #region کد تولید فرم

        /// <summary>
        /// Disposes the designer container, if any, before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the window size, the minimum size and the caption that BuildUi copies into the
        /// title label.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            ClientSize = new Size(1250, 680);
            MinimumSize = new Size(900, 500);
            Name = "frmCostOfGoodsReport";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "سود و زیان کالا (بهای تمام شده)";
            ResumeLayout(false);
        }

        #endregion
    }
}
