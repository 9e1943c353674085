/*
 * Builds a stock report window for products and fills it from several data sources. BuildUi
 * creates the filter bar, grid, column menu and totals bar in code, and the Load handler then
 * fills the combos and calls LoadData. LoadData rereads warehouses and products, including the
 * latest invoice unit prices, only on a full reload. It always rereads stock from sp_TotalProduct
 * and the consignment lines that still have a remaining quantity, and it fetches inventory costs
 * only while a cost column is visible. ApplyFilter joins these cached collections in memory into
 * StockRow objects, filters them and passes them to FillGrid, ShowTotals and UpdateTitle. Printing
 * and CSV export both work from those filtered rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using Stimulsoft.Report;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan.Forms_Report
{
    /// <summary>
    ///     گزارش «آمار کالا» بر پایه فرم‌های گزارش (frmJaltelin).
    ///     موجودی از sp_TotalProduct و چاپ با دیتاسورس clsProductTotalAmount؛ آخرین فی خرید/فروش
    ///     از آخرین فاکتور خرید/فروش خوانده می‌شود.
    ///     ستون‌ها: موجودی متعلق به ما با امانی‌های دریافتی و واگذارشده، ستون‌های قیمت تمام‌شده
    ///     پشت مجوز، و نقطه سفارش نارنجی.
    /// </summary>
    [MarkableReport]
    public class frmTotalProduct : frmJaltelin
    {
        // ---------------- نقشه ظاهری ----------------
        private static readonly Color PageBack = Color.FromArgb(243, 245, 249);
        private static readonly Color HeaderBack = Color.FromArgb(241, 245, 249);
        private static readonly Color TextDark = Color.FromArgb(15, 23, 42);
        private static readonly Color TextMuted = Color.FromArgb(148, 163, 184);
        private static readonly Color BlueAccent = Color.FromArgb(37, 99, 235);
        private static readonly Color NegativeRed = Color.FromArgb(185, 28, 28);
        private static readonly Color OrderPointAmber = Color.FromArgb(180, 83, 9);
        /// <summary>
        /// Quantity format: the negative section shows parentheses and the zero section shows "0",
        /// so -3.5 becomes "(3.5)" and 0 stays "0".
        /// </summary>
        private const string CountFormat = "#,0.####;(#,0.####);0";
        /// <summary>
        /// Amount format: same pattern, but a zero amount shows "-" so empty prices stand out from
        /// real values.
        /// </summary>
        private const string AmountFormat = "#,0.##;(#,0.##);-";

        /// <summary>قیمت‌های فروش یک کالا (مقدارهای TypeOfShowUnitPriceInSales)</summary>
        private static readonly PriceKind[] PriceKinds = new PriceKind[]
        {
            new PriceKind {Name = "آخرین فروش", Option = 1},
            new PriceKind {Name = "فروش تکی", Option = 3},
            new PriceKind {Name = "فروش همکاری", Option = 4},
            new PriceKind {Name = "فروش عمده", Option = 5},
            new PriceKind {Name = "نمایندگی", Option = 6},
            new PriceKind {Name = "آخرین خرید + مبلغ سود", Option = 7},
            new PriceKind {Name = "آخرین خرید + درصد سود", Option = 8}
        };

        /// <summary>
        /// The member order must match the items added to cmbStatus, because SelectedStatus casts
        /// the combo index straight to this enum.
        /// </summary>
        private enum StockStatus
        {
            All,
            WithStock,
            Negative,
            Zero,
            OrderPoint
        }

        /// <summary>
        /// Columns whose values come from clsInventoryCost. Their visibility decides whether costs
        /// are loaded, and they are hidden and left out of the menu without cost access.
        /// </summary>
        private static readonly string[] CostColumns =
            {"clmWeightedAverage", "clmLastPurchase", "clmFifo", "clmLifo"};

        /// <summary>
        /// One entry of cmbPrice. Option is the setting code that SalePrice switches on and
        /// DefaultPriceIndex searches for.
        /// </summary>
        private class PriceKind
        {
#pragma warning disable IDE1006
            public string Name;
            public int Option;
#pragma warning restore IDE1006
        }

        /// <summary>
        /// Holds only the product fields the report uses, projected from TblProducts in
        /// LoadProducts and keyed by ProductID.
        /// </summary>
        private class ProductInfo
        {
            public long ProductID { get; set; }
            public long ProductCod { get; set; }
            public string ProductSerial { get; set; }
            public decimal PointOfOrder { get; set; }
            public decimal SingleUnitPrice { get; set; }
            public decimal CooperationUnitPrice { get; set; }
            public decimal MajorUnitPrice { get; set; }
            public decimal AgencyUnitPrice { get; set; }
            public decimal UnitPriceSalesAmount { get; set; }
            public decimal UnitPriceSalesPercent { get; set; }
        }

        /// <summary>
        /// One grid row after the join in ApplyFilter. It is stored in the row's Tag so formatting,
        /// marks and the kardex can reach the data behind a row.
        /// </summary>
        private class StockRow
        {
#pragma warning disable IDE1006
            public sp_TotalProductResult Source;
            public ProductInfo Product;
            /// <summary>
            /// Stock quantity from the stored procedure, with null read as zero.
            /// </summary>
            public decimal Count;
            public decimal ConsignmentIn;
            public decimal ConsignmentOut;
            /// <summary>
            /// Count minus consignment held for others plus our own goods held elsewhere.
            /// </summary>
            public decimal Owned;
            public decimal LastBuy;
            public decimal LastSale;
            public decimal SalePrice;
            /// <summary>
            /// The four cost fields stay null when no cost data is loaded or the product has no
            /// entry, so their cells hold no number.
            /// </summary>
            public decimal? WeightedAverage;
            public decimal? LastPurchase;
            public decimal? Fifo;
            public decimal? Lifo;
            /// <summary>
            /// Null in the all-warehouses mode; the marks key and the consignment match use it in
            /// per-warehouse mode.
            /// </summary>
            public int? RepositoryID;
            public string RepositoryName;
#pragma warning restore IDE1006
        }

        public frmTotalProduct()
        {
            InitializeComponent();
            // BuildUi must run after InitializeComponent because it reads the form's Text and Font
            // set there.
            BuildUi();
        }

        /// <summary>
        ///     متن اولیه جست‌وجو — وقتی از لیست کالا با دکمه «آمار کالا» آمده‌ایم
        /// </summary>
        public string PresetSearch { get; set; }

        // ---------------- آمادگی پنجره ----------------
        private void BuildUi()
        {
            SuspendLayout();
            BackColor = PageBack;
            // Esc = خروج (CloseFormWithEsc از frmJaltelin)
            KeyPreview = true;
            // F5 does a full reload, the same as the refresh button; KeyPreview lets the form see
            // the key even when the grid has focus.
            KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.F5)
                {
                    e.Handled = true;
                    LoadData(true);
                }
            };

            var header = new Panel
            {
                Dock = DockStyle.Top,
                Height = 52,
                BackColor = Color.White,
                Padding = new Padding(16, 0, 16, 0)
            };
            // Starts with the form text; UpdateTitle replaces it after each filter pass.
            lblTitle = new Label
            {
                Dock = DockStyle.Fill,
                Text = Text,
                Font = new Font(Font.FontFamily, 14, FontStyle.Bold),
                ForeColor = TextDark,
                TextAlign = ContentAlignment.MiddleRight
            };
            header.Controls.Add(lblTitle);

            var filters = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                WrapContents = true,
                Padding = new Padding(10, 8, 10, 4),
                BackColor = PageBack
            };
            cmbWarehouse = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList, Width = 170, Margin = new Padding(3, 4, 12, 3)
            };
            cmbStatus = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList, Width = 170, Margin = new Padding(3, 4, 12, 3)
            };
            // Item order must follow the StockStatus enum.
            cmbStatus.Items.AddRange(new object[]
            {
                "همه کالاها", "دارای موجودی", "موجودی منفی", "موجودی صفر", "رسیده به نقطه سفارش"
            });
            cmbPrice = new ComboBox
            {
                DropDownStyle = ComboBoxStyle.DropDownList, Width = 190, Margin = new Padding(3, 4, 12, 3)
            };
            // Items follow the PriceKinds array order so that SelectedIndex can index it directly.
            cmbPrice.Items.AddRange(PriceKinds.Select(p => (object) p.Name).ToArray());
            txtSearch = new TextBox
            {
                Width = 170, Margin = new Padding(3, 4, 12, 3)
            };
            btnRefresh = NewButton("بازخوانی (F5)", BlueAccent, Color.White);
            btnColumns = NewButton("ستون‌های قیمت ▾", Color.White, TextDark);
            btnPrint = NewButton("چاپ", Color.White, TextDark);
            btnExport = NewButton("ذخیره در اکسل", Color.White, TextDark);
            btnClose = NewButton("خروج", Color.White, TextDark);

            btnRefresh.Click += (s, e) => LoadData(true);
            btnColumns.Click += (s, e) =>
                mnuColumns.Show(btnColumns, new Point(btnColumns.Width, btnColumns.Height),
                    ToolStripDropDownDirection.BelowLeft);
            btnPrint.Click += btnPrint_Click;
            btnExport.Click += btnExport_Click;
            btnClose.Click += (s, e) => Close();
            // Switching between summed and per-warehouse stock changes the stored procedure's
            // argument, so stock is reread, while products and prices stay cached.
            cmbWarehouse.SelectedIndexChanged += (s, e) =>
            {
                // _bolLoading is set while the combo is filled by code, so those index changes do
                // not start a load.
                if (!_bolLoading)
                {
                    // تغییر انبار: بازخوانی موجودی بدون خواندن دوباره کالاها
                    LoadData(false);
                }
            };
            // Status and price only change how cached rows are filtered and priced, so no database
            // read is needed.
            cmbStatus.SelectedIndexChanged += (s, e) => ApplyFilter();
            cmbPrice.SelectedIndexChanged += (s, e) => ApplyFilter();
            // Each keystroke restarts the 250 ms timer, so the filter runs once, 250 ms after the
            // last keystroke.
            tmrSearch = new Timer {Interval = 250}; // debounce جست‌وجو
            tmrSearch.Tick += (s, e) =>
            {
                // Stopping first makes the tick fire only once per pause in typing.
                tmrSearch.Stop();
                ApplyFilter();
            };
            txtSearch.TextChanged += (s, e) =>
            {
                tmrSearch.Stop();
                tmrSearch.Start();
            };

            filters.Controls.AddRange(new Control[]
            {
                NewLabel("انبار:"), cmbWarehouse, NewLabel("وضعیت موجودی:"), cmbStatus,
                NewLabel("قیمت فروش بر اساس:"), cmbPrice, NewLabel("نام یا کد کالا:"), txtSearch,
                btnRefresh, btnColumns, btnPrint, btnExport, btnClose
            });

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

            // AddColumn calls must keep this order, because FillGrid passes cell values
            // positionally in the same sequence.
            grdStock = NewGrid();
            AddColumn("clmProductCod", "کد کالا", 55, false, null);
            AddColumn("clmProductSerial", "کد فنی", 70, false, null);
            AddColumn("clmProductName", "نام کالا", 200, false, null);
            AddColumn("clmRepository", "انبار", 90, false, null);
            AddColumn("clmCount", "موجودی انبار", 65, true, CountFormat);
            AddColumn("clmConsignmentIn", "امانی نزد ما", 60, true, CountFormat);
            AddColumn("clmConsignmentOut", "امانی ما نزد دیگران", 65, true, CountFormat);
            AddColumn("clmOwned", "موجودی متعلق به ما", 65, true, CountFormat);
            AddColumn("clmPointOfOrder", "نقطه سفارش", 60, true, CountFormat);
            AddColumn("clmLastBuy", "آخرین فی خرید", 85, true, AmountFormat);
            AddColumn("clmLastSale", "آخرین فی فروش", 85, true, AmountFormat);
            AddColumn("clmSingle", "فروش تکی", 80, true, AmountFormat);
            AddColumn("clmCooperation", "فروش همکاری", 80, true, AmountFormat);
            AddColumn("clmMajor", "فروش عمده", 80, true, AmountFormat);
            AddColumn("clmAgency", "نمایندگی", 80, true, AmountFormat);
            AddColumn("clmWeightedAverage", "میانگین موزون", 85, true, AmountFormat);
            AddColumn("clmLastPurchase", "آخرین خرید (خالص)", 85, true, AmountFormat);
            AddColumn("clmFifo", "خرید FIFO", 85, true, AmountFormat);
            AddColumn("clmLifo", "خرید LIFO", 85, true, AmountFormat);
            AddColumn("clmSalePrice", "فی فروش", 90, true, AmountFormat);
            AddColumn("clmBuyValue", "ارزش موجودی (خرید)", 100, true, AmountFormat);
            AddColumn("clmSaleValue", "ارزش موجودی (فروش)", 100, true, AmountFormat);
            // Product codes are stored as long values, which CellFormatting handles in its long
            // branch.
            grdStock.Columns["clmProductCod"].ValueType = typeof(long);
            grdStock.Columns["clmProductCod"].DefaultCellStyle.Alignment =
                DataGridViewContentAlignment.MiddleCenter;
            grdStock.CellFormatting += grdStock_CellFormatting;
            // Row identity for clsGridMarks is the product and warehouse pair: product 42 in
            // warehouse 3 gives "P42:3", and in summed mode "P42:0".
            clsGridMarks.Attach(grdStock, "TotalProduct",
                o => o is StockRow row ? "P" + row.Product.ProductID + ":" +
                                           (row.RepositoryID.HasValue ? row.RepositoryID.ToString() : "0") : null);
            grdStock.KeyDown += grdStock_KeyDown;
            // Double-clicking a header cell gives RowIndex -1 and is ignored.
            grdStock.CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex >= 0)
                {
                    OpenKardex();
                }
            };

            // ستون‌های اختیاری قیمت؛ ستون‌های قیمت تمام‌شده فقط با مجوز و به پیش‌فرض
            // ستون‌های انتخاب‌شده در جست‌وجوی کالا.
            var saved = SavedSearchColumns();
            mnuColumns = new ContextMenuStrip {RightToLeft = RightToLeft.Yes};
            AddColumnMenu("clmLastSale", false, null);
            AddColumnMenu("clmSingle", false, null);
            AddColumnMenu("clmCooperation", false, null);
            AddColumnMenu("clmMajor", false, null);
            AddColumnMenu("clmAgency", false, null);
            // With cost access, the cost columns start visible according to the product search
            // window's saved column flags, combined bitwise.
            if (clsAccess.CanSeeCost)
            {
                mnuColumns.Items.Add(new ToolStripSeparator());
                AddColumnMenu("clmWeightedAverage", (saved & SearchProductColumn.WeightedAverage) != 0,
                    "میانگین موزون موجودی فعلی؛ با هر بار صفر شدن موجودی از نو حساب می‌شود");
                AddColumnMenu("clmLastPurchase", (saved & SearchProductColumn.LastPurchase) != 0,
                    "فی خالص (بعد از تخفیف ردیف) آخرین فاکتور خرید");
                AddColumnMenu("clmFifo", (saved & SearchProductColumn.Fifo) != 0,
                    "فی قدیمی‌ترین خریدی که هنوز موجودی دارد");
                AddColumnMenu("clmLifo", (saved & SearchProductColumn.Lifo) != 0,
                    "فی جدیدترین خریدی که هنوز موجودی دارد");
            }
            else
            {
                // Without cost access, the cost columns, the last purchase price and the purchase
                // value stay hidden and get no menu item, so the user cannot show them.
                foreach (var col in CostColumns.Concat(new[] {"clmLastBuy", "clmBuyValue"}))
                {
                    grdStock.Columns[col].Visible = false;
                }
            }

            var gridHost = new Panel {Dock = DockStyle.Fill, Padding = new Padding(10, 4, 10, 4), BackColor = PageBack};
            gridHost.Controls.Add(grdStock);

            // The fill panel is added first and the header last, so the header docks at the very
            // top, the filters below it, the totals at the bottom and the grid takes what remains.
            Controls.Add(gridHost);
            Controls.Add(lblTotals);
            Controls.Add(filters);
            Controls.Add(header);
            // Data loading is deferred to the Load event so the combos are filled only once the
            // form is being shown.
            Load += frmTotalProduct_Load;
            ResumeLayout(true);
        }

        /// <summary>
        ///     الگوی انتخابگر ستون‌های جست‌وجوی کالا — همان تنظیمات پنجره جست‌وجو
        /// </summary>
        private static SearchProductColumn SavedSearchColumns()
        {
            // Any failure reading the option falls back to None, which leaves every cost column
            // hidden by default.
            try
            {
                return clsOption.SearchProductColumns;
            }
            catch (Exception)
            {
                return SearchProductColumn.None;
            }
        }

        private void AddColumnMenu(string columnName, bool visible, string tooltip)
        {
            var column = grdStock.Columns[columnName];
            // The column starts with the same visibility as the menu item's check.
            column.Visible = visible;
            var item = new ToolStripMenuItem(column.HeaderText)
            {
                CheckOnClick = true, Checked = visible, ToolTipText = tooltip
            };
            item.CheckedChanged += (s, e) =>
            {
                // Visibility is set before the reload so that LoadData's check of visible cost
                // columns sees this column and fetches costs.
                column.Visible = item.Checked;
                // ستون قیمت تمام‌شده تازه دیده شده و قیمت‌ها هنوز حساب نشده‌اند
                if (item.Checked && CostColumns.Contains(columnName) && _costs == null && _products != null)
                {
                    LoadData(false);
                }
            };
            mnuColumns.Items.Add(item);
        }

        private Label NewLabel(string text)
        {
            return new Label
            {
                Text = text, AutoSize = true, Margin = new Padding(3, 8, 3, 3), ForeColor = TextDark
            };
        }

        private Button NewButton(string text, Color back, Color fore)
        {
            return new Button
            {
                Text = text, AutoSize = true, MinimumSize = new Size(90, 32),
                FlatStyle = FlatStyle.Flat, BackColor = back, ForeColor = fore, Cursor = Cursors.Hand,
                Margin = new Padding(3, 2, 3, 3), FlatAppearance = {BorderColor = Color.FromArgb(203, 213, 225)}
            };
        }

        private DataGridView NewGrid()
        {
            // Read-only, single full-row selection and right-to-left layout; columns share the
            // width through their fill weights.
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
                ColumnHeadersDefaultCellStyle =
                {
                    BackColor = HeaderBack,
                    ForeColor = TextDark,
                    Font = new Font(Font, FontStyle.Bold),
                    Alignment = DataGridViewContentAlignment.MiddleCenter,
                    WrapMode = DataGridViewTriState.True,
                    Padding = new Padding(0, 6, 0, 6)
                },
                DefaultCellStyle =
                {
                    SelectionBackColor = Color.FromArgb(219, 234, 254),
                    SelectionForeColor = TextDark,
                    ForeColor = TextDark
                },
                RowTemplate = {Height = 28}
            };
        }

        private void AddColumn(string name, string header, int fillWeight, bool numeric, string format)
        {
            // Numeric columns are typed decimal and other columns string; FillGrid supplies boxed
            // values of those types.
            var column = new DataGridViewTextBoxColumn
            {
                Name = name,
                HeaderText = header,
                FillWeight = fillWeight,
                SortMode = DataGridViewColumnSortMode.Automatic,
                ValueType = numeric ? typeof(decimal) : typeof(string)
            };
            // Numbers are centred and text is aligned right for the right-to-left layout.
            column.DefaultCellStyle.Alignment = numeric
                ? DataGridViewContentAlignment.MiddleCenter
                : DataGridViewContentAlignment.MiddleRight;
            if (format != null)
            {
                column.DefaultCellStyle.Format = format;
            }

            grdStock.Columns.Add(column);
        }

        /// <summary>
        ///     قالب‌بندی عددها و متن‌ها با clsDigits و رنگ ردیف بر اساس وضعیت موجودی
        /// </summary>
        private void grdStock_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // A negative row index means a header cell, which needs no formatting.
            if (e.RowIndex < 0)
            {
                return;
            }

            var column = grdStock.Columns[e.ColumnIndex];
            // Decimals are formatted here with the column's own format string in the invariant
            // culture and then passed to clsDigits.Convert. FormattingApplied stops the grid from
            // formatting them again.
            if (e.Value is decimal number)
            {
                e.Value =
                    clsDigits.Convert(string.Format(CultureInfo.InvariantCulture, "{0:" + column.DefaultCellStyle.Format + "}",
                        number));
                e.FormattingApplied = true;
            }
            else if (e.Value is long integer)
            {
                e.Value = clsDigits.Convert(integer.ToString(CultureInfo.InvariantCulture));
                e.FormattingApplied = true;
            }
            else if (e.Value is string text)
            {
                e.Value = clsDigits.Convert(text);
                e.FormattingApplied = true;
            }

            // رنگ معنایی: منفی قرمز، رسیده به نقطه سفارش نارنجی، موجودی صفر کمرنگ
            if (!(grdStock.Rows[e.RowIndex].Tag is StockRow row))
            {
                return;
            }

            // The colours are checked in order: negative stock is red first, then the order point
            // in amber, and only then zero stock muted. A zero count with a positive order point
            // therefore shows amber, not muted.
            if (row.Count < 0)
            {
                e.CellStyle.ForeColor = NegativeRed;
            }
            else if (IsOrderPoint(row))
            {
                e.CellStyle.ForeColor = OrderPointAmber;
            }
            else if (row.Count == 0)
            {
                e.CellStyle.ForeColor = TextMuted;
            }
        }

        private void grdStock_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is handled; all other keys keep their normal grid behaviour.
            if (e.KeyCode != Keys.Return)
            {
                return;
            }

            // Enter = گردش حساب کالای انتخاب‌شده
            e.Handled = true;
            // SuppressKeyPress keeps Enter from also moving the selection down a row before the
            // kardex opens.
            e.SuppressKeyPress = true;
            OpenKardex();
        }

        private void OpenKardex()
        {
            // Does nothing when there is no current row or its Tag is not a StockRow.
            if (!(grdStock.CurrentRow?.Tag is StockRow row))
            {
                return;
            }

            ReportLists.ShowProductKardex(this, row.Product.ProductID, row.Source.productname);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The timer is not in a container, so it is disposed here by hand.
            tmrSearch.Dispose();
            base.OnFormClosed(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Setting the text raises TextChanged, so the preset search is applied through the
            // debounce timer after the data from Load is in place.
            if (!string.IsNullOrEmpty(PresetSearch))
            {
                txtSearch.Text = PresetSearch;
            }

            ActiveControl = grdStock;
        }

        // ---------------- منطق گزارش ----------------
        private bool _bolLoading;
        /// <summary>
        /// True whenever the warehouse combo is not on the summed entry. Specific warehouses also
        /// load per-warehouse rows and then filter them.
        /// </summary>
        private bool _bolByRepository;
        /// <summary>
        /// Raw stored procedure rows, reread by every LoadData call.
        /// </summary>
        private List<sp_TotalProductResult> _stock;
        /// <summary>
        /// Products, last buy and last sale prices are cached and rebuilt only on a full reload.
        /// </summary>
        private Dictionary<long, ProductInfo> _products;
        private Dictionary<long, decimal> _lastBuy;
        private Dictionary<long, decimal> _lastSale;
        /// <summary>
        /// Null means costs are not loaded. It is reset on every full reload and filled only while
        /// a cost column is visible.
        /// </summary>
        private Dictionary<long, ProductCost> _costs;
        /// <summary>
        /// Only consignment lines with a nonzero remaining quantity; an empty list hides the
        /// consignment columns and totals.
        /// </summary>
        private List<ConsignmentLine> _consignment;
        /// <summary>
        /// A lookup returns an empty sequence for products without consignment, so their
        /// consignment values stay zero.
        /// </summary>
        private ILookup<long, ConsignmentLine> _consignmentByProduct;
        private List<TblRepository> _repositories;
        /// <summary>
        /// The rows currently shown, in grid fill order, shared by the totals, printing and the
        /// empty-print check.
        /// </summary>
        private List<StockRow> _visible = new List<StockRow>();

        /// <summary>
        /// Math.Max turns an unselected combo (-1) into the first entry.
        /// </summary>
        private PriceKind SelectedPrice => PriceKinds[Math.Max(cmbPrice.SelectedIndex, 0)];
        private StockStatus SelectedStatus => (StockStatus) Math.Max(cmbStatus.SelectedIndex, 0);

        private void frmTotalProduct_Load(object sender, EventArgs e)
        {
            // Guards the combo changes below so that neither LoadData nor ApplyFilter runs before
            // the first full load.
            _bolLoading = true;
            cmbStatus.SelectedIndex = 0;
            cmbPrice.SelectedIndex = DefaultPriceIndex();
            // The first two warehouse entries are fixed: index 0 sums all warehouses and index 1
            // splits by warehouse. Real warehouses start at index 2.
            cmbWarehouse.Items.Add("کلیه انبارها (جمع)");
            cmbWarehouse.Items.Add("به تفکیک انبار");
            cmbWarehouse.SelectedIndex = 0;
            _bolLoading = false;
            LoadData(true);
        }

        /// <summary>
        ///     برابر کد تنظیم گزارش: 0 آخرین خرید / 1 آخرین فروش / 3 تکی / 4 همکاری / 5 عمده
        ///     / 6 نمایندگی / 7 آخرین خرید + مبلغ سود / 8 آخرین خرید + درصد سود
        /// </summary>
        private static int DefaultPriceIndex()
        {
            // Maps the sales price setting to an index in PriceKinds. For example, code 2 becomes
            // 1 and selects index 0 (last sale), code 5 selects index 3, and code 0 has no entry,
            // so it falls back to index 1.
            int code;
            try
            {
                code = clsOption.TypeOfShowUnitPriceInSales;
            }
            catch (Exception)
            {
                // A failure reading the option is treated as code 0, which ends at the fallback
                // index.
                code = 0;
            }

            // کد 2 مانند آخرین فروش در نظر گرفته می‌شود
            if (code == 2)
            {
                code = 1;
            }

            for (int i = 0; i < PriceKinds.Length; i++)
            {
                if (PriceKinds[i].Option == code)
                {
                    return i;
                }
            }

            // Fallback for codes that have no entry in PriceKinds.
            return 1; // فروش تکی
        }

        /// <summary>
        /// Reload levels: reloadAll, or the first call, reread warehouses, products and invoice
        /// prices and drop costs. Every call rereads stock and consignment and then refilters.
        /// </summary>
        private void LoadData(bool reloadAll)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                if (reloadAll || _products == null)
                {
                    // انبارها و کالاها از نو خوانده می‌شوند
                    ReloadWarehouses();
                    LoadProducts();
                    // Costs are recomputed against the freshly read products.
                    _costs = null;
                }

                // Costs are fetched only while a cost column is visible, so the report skips that
                // work when none is shown.
                if (_costs == null && CostColumns.Any(c => grdStock.Columns[c].Visible))
                {
                    _costs = clsInventoryCost.AllProducts(null);
                }

                // Must be read after ReloadWarehouses, which may reset the combo index.
                _bolByRepository = cmbWarehouse.SelectedIndex != 0;
                clsConsignment.TryEnsureSchema();
                // The third argument is the per-warehouse flag; in summed mode the rows carry no
                // warehouse.
                _stock = clsPublic.BellaVanRepositorydbmlDataContextInstance
                    .sp_TotalProduct(0, 0, _bolByRepository).ToList();
                // امانی‌هایی که هنوز مانده دارند
                _consignment = Db.Read(db => clsConsignment.Lines(db, 0, 0))
                    .Where(l => l.Remaining != 0).ToList();
                // Built after the filter so the lookup indexes only lines with a remaining
                // quantity.
                _consignmentByProduct = _consignment.ToLookup(l => l.ProductID);
            }
            catch (Exception ex)
            {
                // On failure the cursor is restored and the method returns before ApplyFilter, so
                // the grid keeps its previous rows.
                Cursor = Cursors.Default;
                AppMessageBox.Show("خطا در تهیه گزارش:\n" + ex.Message, "خطا", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            Cursor = Cursors.Default;
            ApplyFilter();
        }

        private void ReloadWarehouses()
        {
            // The selection is remembered so a full reload stays on the same entry when that index
            // still exists.
            int keep = cmbWarehouse.SelectedIndex;
            _repositories = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories
                .OrderBy(r => r.RepositoryCod).ToList();
            _bolLoading = true;
            // Removes only the warehouse entries and keeps the two fixed modes.
            while (cmbWarehouse.Items.Count > 2)
            {
                cmbWarehouse.Items.RemoveAt(2);
            }

            foreach (var repository in _repositories)
            {
                cmbWarehouse.Items.Add(repository.RepositoryName);
            }

            // An out-of-range index, for example after warehouses were deleted, falls back to the
            // summed entry.
            cmbWarehouse.SelectedIndex = keep >= 0 && keep < cmbWarehouse.Items.Count ? keep : 0;
            _bolLoading = false;
        }

        private void LoadProducts()
        {
            // فقط ستون‌هایی که استفاده می‌شوند
            _products = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Select(p => new ProductInfo
            {
                ProductID = p.ProductID,
                ProductCod = p.ProductCod,
                ProductSerial = p.ProductSerial,
                PointOfOrder = p.PointOfOrder,
                SingleUnitPrice = p.SingleUnitPrice,
                CooperationUnitPrice = p.CooperationUnitPrice,
                MajorUnitPrice = p.MajorUnitPrice,
                AgencyUnitPrice = p.AgencyUnitPrice,
                UnitPriceSalesAmount = p.UnitPriceSalesAmount,
                UnitPriceSalesPercent = p.UnitPriceSalesPercent
            }).ToDictionary(p => p.ProductID);

            // آخرین فی خرید و آخرین فی فروش هر کالا از آخرین فاکتور خرید/فروش
            const byte BuyType = 1, SaleType = 2, ExistState = 1;
            // Filled into local dictionaries and assigned to the fields only after the query has
            // finished.
            var lastBuy = new Dictionary<long, decimal>();
            var lastSale = new Dictionary<long, decimal>();
            clsReportSql.Run(delegate(System.Data.SqlClient.SqlConnection connection)
            {
                // ROW_NUMBER numbers each product's lines separately for purchase and sale
                // invoices, newest invoice date first and, on the same date, the higher detail ID
                // first. Position 1 keeps one latest line per product and invoice type.
                const string latest = @"
SELECT ProductID, UnitPrice, InvoiceType FROM
(
    SELECT d.ProductID, d.UnitPrice, i.InvoiceType,
           ROW_NUMBER() OVER (PARTITION BY d.ProductID, i.InvoiceType ORDER BY i.InvoiceDate DESC, d.InvoiceDetailsID DESC) AS Position
    FROM dbo.TblInvoiceDetails d JOIN dbo.TblInvoice i ON i.InvoiceID = d.InvoiceID
    WHERE i.Recycle = @exist AND (i.InvoiceType = @buy OR i.InvoiceType = @sale)
) x
WHERE Position = 1";
                using (var command = clsReportSql.Command(connection, latest))
                {
                    command.Parameters.AddWithValue("@exist", ExistState);
                    command.Parameters.AddWithValue("@buy", BuyType);
                    command.Parameters.AddWithValue("@sale", SaleType);
                    using (var reader = command.ExecuteReader())
                    {
                        // Column 2 is the invoice type read as a byte; a purchase row goes to
                        // lastBuy and any other row to lastSale. A later row for the same product
                        // overwrites an earlier one.
                        while (reader.Read())
                        {
                            (reader.GetByte(2) == BuyType ? lastBuy : lastSale)[reader.GetInt64(0)] =
                                reader.GetDecimal(1);
                        }
                    }
                }
            });
            _lastBuy = lastBuy;
            _lastSale = lastSale;
        }

        private static decimal Price(decimal? value)
        {
            // Turns a nullable value into a number, with null read as zero. It is used for
            // quantities as well as prices.
            return value ?? 0;
        }

        /// <summary>
        /// Resolves the sale price for the chosen kind. Options 7 and 8 add profit to the last buy
        /// price: with last buy 200000, amount 5000 gives 205000 and percent 15 gives 230000. Both
        /// give 0 when there is no last buy price.
        /// </summary>
        private static decimal SalePrice(PriceKind kind, ProductInfo p, decimal lastBuy, decimal lastSale)
        {
            switch (kind.Option)
            {
                case 1:
                    return lastSale;
                case 3:
                    return p.SingleUnitPrice;
                case 4:
                    return p.CooperationUnitPrice;
                case 5:
                    return p.MajorUnitPrice;
                case 6:
                    return p.AgencyUnitPrice;
                case 7:
                    return lastBuy > 0 ? lastBuy + p.UnitPriceSalesAmount : 0;
                case 8:
                    return lastBuy > 0 ? lastBuy + p.UnitPriceSalesPercent * lastBuy / 100 : 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only products with a positive order point qualify. With order point 5, a count of 5 or 0
        /// matches and 6 does not, and a negative count also matches.
        /// </summary>
        private static bool IsOrderPoint(StockRow row)
        {
            return row.Product.PointOfOrder > 0 && row.Count <= row.Product.PointOfOrder;
        }

        private bool Matches(StockRow row, StockStatus status, string search)
        {
            // Each guarded case rejects a row that fails its status. All, and any row that passes
            // its guard, go on to the search check.
            switch (status)
            {
                case StockStatus.WithStock when row.Count <= 0:
                case StockStatus.Negative when row.Count >= 0:
                case StockStatus.Zero when row.Count != 0:
                case StockStatus.OrderPoint when !IsOrderPoint(row):
                    return false;
            }

            // An empty search keeps every row that passed the status filter.
            if (search.Length == 0)
            {
                return true;
            }

            // Every search word must match within one field: name, technical code or product code.
            // Words split across fields do not match.
            var words = clsSearchWords.Split(search);
            return clsSearchWords.MatchesAll(row.Source.productname, words) ||
                   clsSearchWords.MatchesAll(row.Product.ProductSerial, words) ||
                   clsSearchWords.MatchesAll(row.Product.ProductCod.ToString(), words);
        }

        private void ApplyFilter()
        {
            // Runs only after a successful load and never during a combo fill, since the combo
            // events also call it.
            if (_stock == null || _products == null || _bolLoading)
            {
                return;
            }

            var price = SelectedPrice;
            var status = SelectedStatus;
            var search = txtSearch.Text.Trim();
            // Index 2 and above maps to _repositories[index - 2]; indexes 0 and 1, or an index
            // past the list, mean no single-warehouse filter.
            int? warehouse =
                cmbWarehouse.SelectedIndex >= 2 && cmbWarehouse.SelectedIndex - 2 < _repositories.Count
                    ? (int?) _repositories[cmbWarehouse.SelectedIndex - 2].RepositoryID
                    : null;

            var rows = new List<StockRow>();
            foreach (var stock in _stock)
            {
                // Stock rows without a product ID, or whose product is not in the cached
                // dictionary, are dropped.
                if (!stock.ProductId.HasValue || !_products.TryGetValue(stock.ProductId.Value, out var product))
                {
                    continue;
                }

                // فقط ردیف‌های انبار انتخاب‌شده
                if (warehouse.HasValue && stock.RepositoryID != warehouse)
                {
                    continue;
                }

                // The latest invoice price wins, and the stored procedure's own last price is used
                // only when the product has no such invoice line.
                if (!_lastBuy.TryGetValue(product.ProductID, out var lastBuy))
                {
                    lastBuy = Price(stock.LastBuyePrice);
                }

                if (!_lastSale.TryGetValue(product.ProductID, out var lastSale))
                {
                    lastSale = Price(stock.LastSalesPrice);
                }

                // در حالت به تفکیک انبار فقط امانی‌های همان انبار حساب می‌شوند
                decimal consignmentIn = 0, consignmentOut = 0;
                if (_consignmentByProduct != null)
                {
                    // IsOurGoods lines count as ours held elsewhere (out) and the others as goods
                    // held for others (in). In per-warehouse mode a line counts only on the row of
                    // its own warehouse.
                    foreach (var link in _consignmentByProduct[product.ProductID])
                    {
                        if (_bolByRepository && link.RepositoryID != stock.RepositoryID)
                        {
                            continue;
                        }

                        if (link.IsOurGoods)
                        {
                            consignmentOut += link.Remaining;
                        }
                        else
                        {
                            consignmentIn += link.Remaining;
                        }
                    }
                }

                // Example: count 10 with 3 held for others and 2 of ours elsewhere gives Owned =
                // 10 - 3 + 2 = 9.
                var row = new StockRow
                {
                    Source = stock,
                    Product = product,
                    Count = Price(stock.ProductTotalCount),
                    ConsignmentIn = consignmentIn,
                    ConsignmentOut = consignmentOut,
                    Owned = Price(stock.ProductTotalCount) - consignmentIn + consignmentOut,
                    LastBuy = lastBuy,
                    LastSale = lastSale,
                    SalePrice = SalePrice(price, product, lastBuy, lastSale),
                    RepositoryID = stock.RepositoryID,
                    RepositoryName = stock.RepositoryName
                };
                if (_costs != null && _costs.TryGetValue(product.ProductID, out var cost))
                {
                    // A weighted average of zero or below is stored as null, so that cell shows no
                    // number instead of "-".
                    row.WeightedAverage = cost.WeightedAverage > 0 ? cost.WeightedAverage : (decimal?) null;
                    row.LastPurchase = cost.LastPurchase;
                    row.Fifo = cost.Fifo;
                    row.Lifo = cost.Lifo;
                }

                // The filter runs after the whole row is built, because the status check needs
                // Count and the product's order point.
                if (Matches(row, status, search))
                {
                    rows.Add(row);
                }
            }

            // به ترتیب کد کالا و سپس نام انبار
            _visible = rows.OrderBy(r => r.Product.ProductCod).ThenBy(r => r.RepositoryName).ToList();
            FillGrid();
            ShowTotals();
            UpdateTitle();
        }

        private void FillGrid()
        {
            // The user's sort column and direction are captured before the rows are cleared so
            // they can be restored afterwards.
            var sortColumn = grdStock.SortedColumn;
            var direction = grdStock.SortOrder == SortOrder.Descending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
            var autoSize = grdStock.AutoSizeColumnsMode;
            // Fill sizing is switched off during the bulk add and restored at the end, so column
            // widths are not recalculated while rows go in.
            grdStock.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            grdStock.SuspendLayout();
            grdStock.Rows.Clear();
            // The warehouse column is meaningful only for per-warehouse rows.
            grdStock.Columns["clmRepository"].Visible = _bolByRepository;
            bool consignmentExists = _consignment != null && _consignment.Count > 0;
            // ستون‌های امانی و موجودی متعلق به ما فقط وقتی امانیِ دارای مانده داریم دیده می‌شوند
            grdStock.Columns["clmConsignmentIn"].Visible =
                grdStock.Columns["clmConsignmentOut"].Visible =
                    grdStock.Columns["clmOwned"].Visible = consignmentExists;
            grdStock.Columns["clmSalePrice"].HeaderText = "فی فروش (" + SelectedPrice.Name + ")";
            var rows = new List<DataGridViewRow>(_visible.Count);
            foreach (var stockRow in _visible)
            {
                var cells = new DataGridViewRow();
                // Values are positional and must follow the AddColumn order in BuildUi. The two
                // value columns are Owned times price, rounded to whole units with Math.Round's
                // default half-to-even rule, so 9 × 1250.5 = 11254.5 becomes 11254.
                cells.CreateCells(grdStock,
                    stockRow.Product.ProductCod,
                    stockRow.Product.ProductSerial,
                    stockRow.Source.productname,
                    stockRow.RepositoryName,
                    stockRow.Count,
                    stockRow.ConsignmentIn,
                    stockRow.ConsignmentOut,
                    stockRow.Owned,
                    stockRow.Product.PointOfOrder,
                    stockRow.LastBuy,
                    stockRow.LastSale,
                    stockRow.Product.SingleUnitPrice,
                    stockRow.Product.CooperationUnitPrice,
                    stockRow.Product.MajorUnitPrice,
                    stockRow.Product.AgencyUnitPrice,
                    stockRow.WeightedAverage,
                    stockRow.LastPurchase,
                    stockRow.Fifo,
                    stockRow.Lifo,
                    stockRow.SalePrice,
                    Math.Round(stockRow.Owned * stockRow.LastBuy, 0),
                    Math.Round(stockRow.Owned * stockRow.SalePrice, 0));
                // The Tag is what formatting, marks and the kardex read back from each grid row.
                cells.Tag = stockRow;
                rows.Add(cells);
            }

            grdStock.Rows.AddRange(rows.ToArray());
            // The previous sort is reapplied only if its column is still visible, for example not
            // the warehouse column after leaving per-warehouse mode.
            if (sortColumn != null && sortColumn.Visible)
            {
                grdStock.Sort(sortColumn, direction);
            }

            grdStock.AutoSizeColumnsMode = autoSize;
            grdStock.ResumeLayout();
        }

        private void ShowTotals()
        {
            // The currency unit is optional; a failed read leaves it empty and the totals still
            // show.
            string unit = "";
            try
            {
                unit = (clsOption.UnitPrice ?? "").Trim();
            }
            catch (Exception)
            {
            }

            decimal totalCount = _visible.Sum(r => r.Count);
            // Rows are rounded before summing, so the totals equal the sum of the visible value
            // cells.
            decimal totalBuyValue = _visible.Sum(r => Math.Round(r.Owned * r.LastBuy, 0));
            decimal totalSaleValue = _visible.Sum(r => Math.Round(r.Owned * r.SalePrice, 0));
            // The purchase value part appears only with cost access, and the consignment parts
            // only when consignment with a remaining quantity exists, the same rule FillGrid uses
            // for those columns.
            lblTotals.Text = clsDigits.Convert(
                "تعداد ردیف: " + _visible.Count.ToString("#,0", CultureInfo.InvariantCulture)
                + "     |     جمع موجودی انبار: " +
                totalCount.ToString("#,0.####", CultureInfo.InvariantCulture)
                // امانی‌ها فقط وقتی امانیِ دارای مانده هست نمایش داده می‌شوند
                + (_consignment != null && _consignment.Count > 0
                    ? "     |     امانی نزد ما: " + _visible.Sum(r => r.ConsignmentIn)
                        .ToString("#,0.####", CultureInfo.InvariantCulture)
                      + "     |     امانی ما نزد دیگران: " +
                      _visible.Sum(r => r.ConsignmentOut).ToString("#,0.####", CultureInfo.InvariantCulture)
                    : "")
                + (clsAccess.CanSeeCost
                    ? "     |     ارزش موجودی به قیمت خرید: " +
                      totalBuyValue.ToString("#,0", CultureInfo.InvariantCulture) + " " + unit
                    : "")
                + "     |     ارزش موجودی به قیمت فروش: " +
                totalSaleValue.ToString("#,0", CultureInfo.InvariantCulture) + " " + unit);
        }

        private void UpdateTitle()
        {
            // Built from the status combo text and the mode, so the CSV export's first line
            // describes the current filter.
            string title = "آمار کالا  -  " + cmbStatus.Text + "  -  " +
                           (_bolByRepository ? "به تفکیک انبار" : "کلیه انبارها");
            lblTitle.Text = clsDigits.Convert(title);
        }

        // ---------------- چاپ / اکسل ----------------
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Printing uses the filtered rows, so nothing is printed when the filter leaves no
            // rows.
            if (_visible.Count == 0)
            {
                AppMessageBox.Show("ردیفی برای چاپ وجود ندارد.", "چاپ", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // قالب 1 برای جمع انبارها و قالب 2 برای حالت به تفکیک انبار
            var fileName = Application.StartupPath + "\\Reports\\rpt_ProductTotalAmount_" + (_bolByRepository ? "2" : "1") +
                           ".mrt";
            // A missing template is reported with its full path, and nothing is printed.
            if (!File.Exists(fileName))
            {
                AppMessageBox.Show("فایل گزارش چاپ پیدا نشد:\n" + fileName, "خطا", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            // داده چاپ با کلاس دیتاسورس قالب (clsProductTotalAmount)
            var report = _visible.Select(r => new clsProductTotalAmount
            {
                ProductCod = r.Product.ProductCod,
                ParentId = r.Source.ParentId,
                ProductId = r.Source.ProductId,
                productname = r.Source.productname,
                ProductTotalCount = r.Source.ProductTotalCount,
                RepositoryCod = r.Source.RepositoryCod,
                RepositoryID = r.Source.RepositoryID,
                RepositoryName = r.Source.RepositoryName,
                RepositoryTel = r.Source.RepositoryTel,
                TotalQuantityBuy1 = r.Source.TotalQuantityBuy1,
                TotalQuantityBuy2 = r.Source.TotalQuantityBuy2,
                TotalQuantityBuy3 = r.Source.TotalQuantityBuy3,
                TotalQuantityPreInvoice1 = r.Source.TotalQuantityPreInvoice1,
                TotalQuantityPreInvoice2 = r.Source.TotalQuantityPreInvoice2,
                TotalQuantityPreInvoice3 = r.Source.TotalQuantityPreInvoice3,
                SingleUnitPrice = r.SalePrice,
                ProductSerial = r.Product.ProductSerial,
                LastBuyePrice = r.LastBuy,
                LastSalesPrice = r.LastSale
            }).ToList();
            // OrderBy is stable, so within each warehouse the rows keep their product-code order.
            if (_bolByRepository)
            {
                // چاپ به تفکیک انبار به ترتیب نام انبار
                report = report.OrderBy(od => od.RepositoryName).ToList();
            }

            var print = new StiReport();
            print.Load(fileName);
            // The template reads the rows through the business object name "TotalProduct".
            print.RegBusinessObject("TotalProduct", "TotalProduct", report);
            print.Show(this);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Nothing is exported when the grid is empty, and no save dialog is shown.
            if (grdStock.Rows.Count == 0)
            {
                return;
            }

            // خروجی CSV از ستون‌های پیدای گرید به ترتیب نمایش
            using (var saveDialog = new SaveFileDialog {Filter = "Excel (CSV)|*.csv", FileName = "آمار کالا.csv"})
            {
                if (saveDialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                // Only visible columns are exported, in the order the user sees them; hidden cost
                // columns are therefore left out.
                var columns = grdStock.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible)
                    .OrderBy(c => c.DisplayIndex).ToList();
                var builder = new StringBuilder();
                builder.AppendLine(frmFinancialStatements.CsvValue(lblTitle.Text));
                builder.AppendLine(string.Join(",", columns.Select(c => frmFinancialStatements.CsvValue(c.HeaderText))));
                // Rows are written in the grid's current order, including any sort the user
                // applied.
                foreach (DataGridViewRow row in grdStock.Rows)
                {
                    builder.AppendLine(string.Join(",", columns.Select(c =>
                    {
                        var value = row.Cells[c.Index].Value;
                        // Decimals are written raw in the invariant culture, without the display
                        // format or digit conversion; other values go through CsvValue, and a null
                        // cell becomes empty.
                        return value is decimal number
                            ? number.ToString(CultureInfo.InvariantCulture)
                            : frmFinancialStatements.CsvValue(Convert.ToString(value));
                    })));
                }

                try
                {
                    // The UTF-8 encoding writes a byte order mark so spreadsheet programs read the
                    // Persian text correctly.
                    File.WriteAllText(saveDialog.FileName, builder.ToString(), new UTF8Encoding(true));
                }
                catch (Exception ex)
                {
                    AppMessageBox.Show("ذخیره فایل انجام نشد:\n" + ex.Message, "خطا", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Designer

        /// <summary>
        /// Sets only the form-level properties, including the base class's Esc closing and report
        /// type; every control is created afterwards by BuildUi.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            ClientSize = new Size(1150, 680);
            CloseFormWithEsc = true;
            FormType = FormType.Report;
            MinimumSize = new Size(900, 500);
            Name = "frmTotalProduct";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "آمار کالا";
            ResumeLayout(false);
        }

        private Label lblTitle;
        private Label lblTotals;
        private ComboBox cmbWarehouse;
        private ComboBox cmbStatus;
        private ComboBox cmbPrice;
        private TextBox txtSearch;
        private System.Windows.Forms.Timer tmrSearch;
        private Button btnRefresh;
        private Button btnColumns;
        private Button btnPrint;
        private Button btnExport;
        private Button btnClose;
        private ContextMenuStrip mnuColumns;
        private DataGridView grdStock;
        private IContainer components;

        #endregion
    }
}
