/*
 * Runs the full-screen touch sales window. It has a header with the shop name, table button, clock
 * and tool buttons; a category column; a searchable product grid; a cart panel with totals and
 * save actions; and tabs for several open orders at once. The static _instance keeps a single
 * window. The catalog loads on a thread-pool thread after the form is shown, and until it returns
 * a loading label covers the form and drafts are held back. Each change to the active order _order
 * ends in UpdateOrderView, which redraws the cart, totals, buttons, tabs and product badges.
 * Saving passes the order to PosService, optionally prints it through ReceiptPrinter and removes
 * its tab.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.TouchPos.Controls;

namespace BellaVan.TouchPos
{
    /// <summary>تب سفارش لمسی.</summary>
    public partial class frmTouchPos : Form, IDraftForm
    {
        /// <summary>
        /// The one live window. The FormClosed handler in ShowOrActivate clears it only while it
        /// still points at the closing form.
        /// </summary>
        private static frmTouchPos _instance;
        private readonly PosSettings _settings;
        private readonly PosService _service;
        private readonly ReceiptPrinter _printer;
        private List<PosCategory> _categories = new List<PosCategory>();
        private List<PosProduct> _products = new List<PosProduct>();
        /// <summary>
        /// Product ids for the best-seller pseudo-category with id -1, filtered in OnCatalogLoaded
        /// to ids present in _products.
        /// </summary>
        private List<long> _bestSellers = new List<long>();
        private const string CategoryEmptyText = "محصولی در این گروه نیست";
        /// <summary>
        /// The same set is passed to clsSalePriceCheck.Confirm on every save, so it lasts as long
        /// as the form.
        /// </summary>
        private readonly HashSet<string> _salePriceAccepted = new HashSet<string>();
        /// <summary>
        /// The clock refreshes every 15 seconds, and the toast hides 2.6 seconds after it was last
        /// shown.
        /// </summary>
        private readonly System.Windows.Forms.Timer _clockTimer = new System.Windows.Forms.Timer { Interval = 15000 };
        private readonly System.Windows.Forms.Timer _toastTimer = new System.Windows.Forms.Timer { Interval = 2600 };
        private TextBox _search;
        private SearchPill _searchPill;
        /// <summary>
        /// Set while SelectCategory empties the search box, so the TextChanged handler does not run
        /// ApplySearch again.
        /// </summary>
        private bool _suppressSearch;
        /// <summary>
        /// Mode passed to ShowOrActivate. OnCatalogLoaded reads it to decide between asking for a
        /// table and opening the invoice list.
        /// </summary>
        private PosMode _startMode;

        /// <summary>سفارش‌های باز؛ هر کدام یک فاکتور مستقل.</summary>
        private readonly List<PosOrder> _orders = new List<PosOrder>();
        /// <summary>
        /// The order shown in the cart. It is kept as a member of _orders: every path that replaces
        /// or removes an entry assigns it again.
        /// </summary>
        private PosOrder _order;
        /// <summary>
        /// Category id currently shown; -1 is the best-seller list.
        /// </summary>
        private long _selectedCategory;
        /// <summary>
        /// Default customer read on the loading thread; it stays null if that read fails.
        /// </summary>
        private PosCustomer _cashCustomer;
        /// <summary>
        /// Receipt of the most recent successful save. Reprint uses it when the active order is not
        /// itself saved.
        /// </summary>
        private ReceiptData _lastReceipt;
        /// <summary>
        /// Cart width chosen by dragging the splitter, also persisted through SaveCartWidth. A
        /// value of 0 means ApplyPanelWidths uses its automatic width.
        /// </summary>
        private int _cartWidth;

        private readonly Panel _categoryPanel;
        private readonly Panel _cartPanel;
        private readonly TileGrid _categoryGrid;
        private readonly TileGrid _productGrid;
        private readonly CartView _cart;
        private readonly PosButton _btnTable;
        private readonly Label _lblClock;
        private readonly Label _lblCategoryTitle;
        private readonly Label _lblCartTitle;
        private readonly Label _lblSubTotal;
        private readonly Label _lblProductDiscount;
        private readonly Label _lblDiscount;
        private readonly Label _lblTotalDiscount;
        private readonly Label _capTotalDiscount;
        private readonly TableLayoutPanel _summary;
        /// <summary>
        /// Summary height with five visible rows. UpdateOrderView grows it to 172 when the
        /// total-discount row is shown.
        /// </summary>
        private const int SummaryHeight = 148;
        private readonly Label _lblTax;
        private readonly Label _lblPayable;
        private readonly PosButton _btnSavePrint;
        private readonly PosButton _btnSave;
        private readonly PosButton _btnReprint;
        private readonly PosButton _btnClear;
        private readonly PosButton _btnCustomer;
        private readonly PosButton _btnDiscount;
        private readonly OrderTabStrip _tabs;
        private readonly Label _toast;
        private readonly Label _loading;

        /// <summary>فاکتوری که همین حالا درحال ذخیره است.</summary>
        private PosOrder _draftSaving;
        /// <summary>پیش‌نویسی که هنگام بازگردانی کالاهای کاتالوگ هنوز بار نشده‌اند.</summary>
        private string _draftPending;
        /// <summary>
        /// Set once the catalog is loaded; before that, LoadDraft only queues.
        /// </summary>
        private bool _catalogReady;

        /// <summary>
        /// Used only to send EM_SETCUEBANNER for the search placeholder.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        public frmTouchPos() : this(PosSettings.FromApplication()) { }

        /// <summary>
        /// Reuses the live window if there is one: it restores and activates it, then starts a new
        /// order or opens the invoice list for the mode. Otherwise it builds a form and records the
        /// mode, which OnCatalogLoaded applies later.
        /// </summary>
        public static void ShowOrActivate(PosMode mode)
        {
            if (_instance != null && !_instance.IsDisposed)
            {
                var open = _instance;
                if (open.WindowState == FormWindowState.Minimized)
                    open.WindowState = FormWindowState.Maximized;
                open.Activate();
                if (mode == PosMode.New)
                    open.NewOrder();
                else
                    open.ShowInvoiceList(mode);
                return;
            }

            var form = new frmTouchPos();
            form._startMode = mode;
            _instance = form;
            // The ReferenceEquals check stops an older form that closes late from clearing a newer
            // window's registration.
            form.FormClosed += (s, e) => { if (ReferenceEquals(_instance, form)) _instance = null; };
            form.Show();
        }

        public frmTouchPos(PosSettings settings)
        {
            _settings = settings;
            _cartWidth = settings.CartWidth;
            _service = new PosService(settings);
            _printer = new ReceiptPrinter(settings);
            // The first blank order exists before any control is built; UpdateOrderView at the end
            // of the constructor draws it.
            _order = AddBlankOrder();

            Text = "فروش لمسی";
            BackColor = PosTheme.Background;
            Font = PosTheme.Font(10);
            RightToLeft = RightToLeft.Yes;
            StartPosition = FormStartPosition.CenterScreen;
            WindowState = FormWindowState.Maximized;
            FormBorderStyle = FormBorderStyle.None;
            MinimumSize = new Size(1024, 700);
            // KeyPreview lets OnKeyDown see shortcut keys even while a child control has focus.
            KeyPreview = true;
            DoubleBuffered = true;

            var header = new Panel { Dock = DockStyle.Top, Height = 76, BackColor = PosTheme.Header };
            var lblShop = new Label
            {
                Text = string.IsNullOrEmpty(settings.ShopName) ? "فروش لمسی" : settings.ShopName,
                Dock = DockStyle.Right,
                Width = 360,
                Font = PosTheme.Font(17, FontStyle.Bold),
                ForeColor = PosTheme.HeaderText,
                TextAlign = ContentAlignment.MiddleRight,
                Padding = new Padding(0, 0, 20, 0),
            };
            // انتخاب میز سرِ صفحه و در مرکز چیده می‌شود؛ جای خروج و تنظیمات سمت چپ است.
            _btnTable = new PosButton { Size = new Size(250, 58), Color = PosTheme.Accent, Font = PosTheme.Font(15, FontStyle.Bold), BackColor = PosTheme.Header };
            _btnTable.Click += (s, e) => ChooseTable();

            var btnClose = new PosButton { Text = "خروج", Size = new Size(96, 50), Color = Color.FromArgb(120, 100, 125), BackColor = PosTheme.Header, Font = PosTheme.Font(11, FontStyle.Bold) };
            btnClose.Click += (s, e) => Close();
            var btnSettings = new PosButton { Text = "تنظیمات", Size = new Size(110, 50), Color = Color.FromArgb(120, 100, 125), BackColor = PosTheme.Header, Font = PosTheme.Font(11, FontStyle.Bold) };
            btnSettings.Click += (s, e) => ShowSettings();
            var btnReport = new PosButton { Text = "گزارش فروش", Size = new Size(130, 50), Color = Color.FromArgb(120, 100, 125), BackColor = PosTheme.Header, Font = PosTheme.Font(11, FontStyle.Bold) };
            btnReport.Click += (s, e) => ShowSalesReport();
            var btnBanks = new PosButton { Text = "بانک‌ها", Size = new Size(100, 50), Color = Color.FromArgb(120, 100, 125), BackColor = PosTheme.Header, Font = PosTheme.Font(11, FontStyle.Bold) };
            btnBanks.Click += (s, e) => ShowBankSummary();
            var btnWheel = new PosButton
            {
                Text = "گردونه شانس", Size = new Size(140, 50),
                Color = Color.FromArgb(217, 119, 6), BackColor = PosTheme.Header, Font = PosTheme.Font(11, FontStyle.Bold),
            };
            btnWheel.Click += (s, e) => BellaVan.Wheel.frmWheel.ShowOrActivate(false);
            _lblClock = new Label { AutoSize = false, Size = new Size(170, 60), Font = PosTheme.Font(10, FontStyle.Bold), ForeColor = PosTheme.HeaderText, TextAlign = ContentAlignment.MiddleCenter };

            header.Controls.Add(lblShop);
            header.Controls.Add(_btnTable);
            header.Controls.Add(btnClose);
            header.Controls.Add(btnSettings);
            header.Controls.Add(btnReport);
            header.Controls.Add(btnBanks);
            header.Controls.Add(btnWheel);
            header.Controls.Add(_lblClock);
            // Tool buttons are placed left to right from x = 14, the clock follows them, and the
            // table button is centred in the gap between the clock and the shop label. For
            // example, at header width 1920 the shop label is 380 wide, left = 816, right = 1530,
            // and the table button is 260 wide at x = 1043.
            header.Resize += (s, e) =>
            {
                lblShop.Width = Math.Min(380, header.Width * 3 / 10);
                btnClose.Location = new Point(14, 13);
                btnSettings.Location = new Point(btnClose.Right + 10, 13);
                btnReport.Location = new Point(btnSettings.Right + 10, 13);
                btnBanks.Location = new Point(btnReport.Right + 10, 13);
                btnWheel.Location = new Point(btnBanks.Right + 10, 13);
                _lblClock.Location = new Point(btnWheel.Right + 6, 8);

                int left = _lblClock.Right + 10;
                int right = header.Width - lblShop.Width - 10;
                // The width is clamped to 170 to 260 pixels. Math.Max(0, ...) keeps the button
                // from starting left of the gap when the gap is narrower than the button.
                _btnTable.Width = Math.Max(170, Math.Min(260, right - left));
                _btnTable.Location = new Point(left + Math.Max(0, (right - left - _btnTable.Width) / 2), 9);
            };

            // گروه‌های کالا.
            _categoryPanel = new Panel { Dock = DockStyle.Right, Width = 230, BackColor = PosTheme.Neutral };
            _categoryGrid = new TileGrid { Dock = DockStyle.Fill, TileStyle = TileStyle.Row, RowHeight = 72, BackColor = PosTheme.Neutral, EmptyText = "" };
            _categoryGrid.TileClick += (s, e) => SelectCategory((long)e.Tile.Tag);
            _categoryPanel.Controls.Add(_categoryGrid);

            // سبد خرید.
            _cartPanel = new Panel { Dock = DockStyle.Left, Width = 440, BackColor = PosTheme.Surface };
            _lblCartTitle = new Label
            {
                Dock = DockStyle.Top,
                Height = 56,
                Font = PosTheme.Font(13, FontStyle.Bold),
                ForeColor = PosTheme.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(0, 0, 16, 0),
                BackColor = PosTheme.Surface,
            };
            _cart = new CartView { Dock = DockStyle.Fill };
            _cart.LineClick += Cart_LineClick;

            // Two columns, captions at 40% and values at 60%. Five fixed 24-pixel rows sit above a
            // last row that takes the remaining height for the payable amount.
            _summary = new TableLayoutPanel { Dock = DockStyle.Bottom, Height = SummaryHeight, ColumnCount = 2, RowCount = 6, Padding = new Padding(16, 6, 16, 0), BackColor = PosTheme.Background };
            _summary.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            _summary.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
            for (int i = 0; i < 5; i++) _summary.RowStyles.Add(new RowStyle(SizeType.Absolute, 24));
            _summary.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            _lblSubTotal = SummaryValue(false);
            _lblProductDiscount = SummaryValue(false);
            _lblDiscount = SummaryValue(false);
            _lblTotalDiscount = SummaryValue(false);
            _lblTax = SummaryValue(false);
            _lblPayable = SummaryValue(true);
            AddSummaryRow(_summary, 0, "جمع سفارش", _lblSubTotal, false);
            AddSummaryRow(_summary, 1, "تخفیف کالاها", _lblProductDiscount, false);
            AddSummaryRow(_summary, 2, "تخفیف کل فاکتور", _lblDiscount, false);
            // The caption label is kept so UpdateOrderView can hide it together with its value.
            _capTotalDiscount = AddSummaryRow(_summary, 3, "جمع تخفیف", _lblTotalDiscount, false);
            AddSummaryRow(_summary, 4, "مالیات", _lblTax, false);
            AddSummaryRow(_summary, 5, "قابل پرداخت", _lblPayable, true);

            var actions = new TableLayoutPanel { Dock = DockStyle.Bottom, Height = 150, ColumnCount = 4, RowCount = 2, Padding = new Padding(8, 6, 8, 8), BackColor = PosTheme.Background };
            for (int i = 0; i < 4; i++) actions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
            actions.RowStyles.Add(new RowStyle(SizeType.Absolute, 58));
            actions.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            _btnClear = ActionButton("پاک کردن", PosTheme.Accent, true);
            // For a new order this button empties the cart; for an edited or viewed invoice it
            // closes the tab instead.
            _btnClear.Click += (s, e) => { if (_order.Mode == PosMode.New) ClearOrder(true); else CloseOrder(_order); };
            _btnDiscount = ActionButton("تخفیف", PosTheme.Header, true);
            _btnDiscount.Click += (s, e) => AskDiscount();
            _btnReprint = ActionButton("چاپ مجدد", PosTheme.Header, true);
            _btnReprint.Click += (s, e) => Reprint();
            _btnSave = ActionButton("فقط ثبت", PosTheme.SuccessDark, true);
            _btnSave.Click += (s, e) => SaveOrder(false);
            _btnSavePrint = new PosButton { Text = "ثبت و چاپ فاکتور", Dock = DockStyle.Fill, Margin = new Padding(4), Color = PosTheme.Success, Font = PosTheme.Font(17, FontStyle.Bold) };
            _btnSavePrint.Click += (s, e) => SaveOrder(true);

            actions.Controls.Add(_btnClear, 0, 0);
            actions.Controls.Add(_btnDiscount, 1, 0);
            actions.Controls.Add(_btnReprint, 2, 0);
            actions.Controls.Add(_btnSave, 3, 0);
            actions.Controls.Add(_btnSavePrint, 0, 1);
            actions.SetColumnSpan(_btnSavePrint, 4);

            var border = new Panel { Dock = DockStyle.Right, Width = 1, BackColor = PosTheme.Border };
            // Docked children are laid out with the last-added claiming its edge first. The
            // border, title and customer bar therefore take the top and right, actions and summary
            // the bottom, and the cart list fills what remains.
            _cartPanel.Controls.Add(_cart);
            _cartPanel.Controls.Add(_summary);
            _cartPanel.Controls.Add(actions);

            _btnCustomer = new PosButton { Dock = DockStyle.Fill, Radius = 12, Outline = true, Color = PosTheme.Header, Font = PosTheme.Font(11, FontStyle.Bold) };
            _btnCustomer.Click += (s, e) => AskCustomer();
            var customerBar = new Panel { Dock = DockStyle.Top, Height = 70, Padding = new Padding(10, 4, 10, 4), BackColor = PosTheme.Surface };
            customerBar.Controls.Add(_btnCustomer);
            _cartPanel.Controls.Add(customerBar);
            _cartPanel.Controls.Add(_lblCartTitle);
            _cartPanel.Controls.Add(border);

            // جدول کالاها: جستجو و عنوان گروه.
            var productsPanel = new Panel { Dock = DockStyle.Fill, BackColor = PosTheme.Background };
            _lblCategoryTitle = new Label
            {
                Dock = DockStyle.Right,
                Width = 250,
                Font = PosTheme.Font(14, FontStyle.Bold),
                ForeColor = PosTheme.Text,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(0, 0, 14, 0),
            };
            _productGrid = new TileGrid { Dock = DockStyle.Fill, TileStyle = TileStyle.Card, MinTileWidth = 140, EmptyText = CategoryEmptyText };
            _productGrid.TileClick += (s, e) => AddProduct((PosProduct)e.Tile.Tag);
            var searchBar = new Panel { Dock = DockStyle.Top, Height = 62, BackColor = PosTheme.Background, Padding = new Padding(8, 7, 8, 7) };
            _search = new TextBox { BorderStyle = BorderStyle.None, Font = PosTheme.Font(15), ForeColor = PosTheme.Text, BackColor = PosTheme.Surface };
            // The pill takes _search as its child and positions it.
            _searchPill = new SearchPill(_search) { Dock = DockStyle.Fill };
            // The cue banner needs a window handle, so it is set when the handle is created.
            _search.HandleCreated += (s, e) => SetSearchCue(_search, "جستجوی محصول ...");
            _search.TextChanged += (s, e) => { if (!_suppressSearch) ApplySearch(); };
            _search.KeyDown += (s, e) =>
            {
                // Enter adds the product when the search has narrowed the grid to exactly one
                // tile, then clears the search. SuppressKeyPress keeps the key out of the box.
                if (e.KeyCode == Keys.Return && _productGrid.Tiles.Count == 1 && _search.Text.Trim().Length > 0)
                {
                    AddProduct((PosProduct)_productGrid.Tiles[0].Tag);
                    _search.Text = "";
                    e.Handled = e.SuppressKeyPress = true;
                }
                else if (e.KeyCode == Keys.Escape && _search.Text.Length > 0)
                {
                    // Emptying the text raises TextChanged, and ApplySearch then returns to the
                    // selected category.
                    _search.Text = "";
                    e.Handled = e.SuppressKeyPress = true;
                }
            };
            _searchPill.ClearClick += (s, e) => { _search.Text = ""; _search.Focus(); };
            // Focus comes first so the on-screen keyboard types into the search box.
            _searchPill.KeyboardClick += (s, e) => { _search.Focus(); frmCustomerPick.ShowTouchKeyboard(); };
            searchBar.Controls.Add(_searchPill);
            searchBar.Controls.Add(_lblCategoryTitle);
            productsPanel.Controls.Add(_productGrid);
            productsPanel.Controls.Add(searchBar);

            _toast = new Label
            {
                Visible = false,
                AutoSize = false,
                Size = new Size(520, 64),
                Font = PosTheme.Font(13, FontStyle.Bold),
                ForeColor = Color.White,
                BackColor = PosTheme.Header,
                TextAlign = ContentAlignment.MiddleCenter,
            };
            _toastTimer.Tick += (s, e) => { _toastTimer.Stop(); _toast.Visible = false; };

            _loading = new Label
            {
                Dock = DockStyle.Fill,
                Text = "در حال آماده‌سازی...",
                Font = PosTheme.Font(18, FontStyle.Bold),
                ForeColor = PosTheme.Text,
                BackColor = PosTheme.Background,
                TextAlign = ContentAlignment.MiddleCenter,
            };

            _tabs = new OrderTabStrip { Dock = DockStyle.Top, Height = 72 };
            _tabs.TabClick += (s, e) => { var o = e.Tab.Tag as PosOrder; if (o != null) SwitchTo(o); };
            _tabs.TabClose += (s, e) => { var o = e.Tab.Tag as PosOrder; if (o != null) CloseOrder(o); };
            _tabs.AddClick += (s, e) => NewOrder();
            _tabs.ListClick += (s, e) => ShowInvoiceList(PosMode.Edit);

            // The header, added last among the docked panels, takes the top and the tabs sit below
            // it. The cart docks left with the splitter beside it, categories dock right, and
            // products fill the middle.
            Controls.Add(productsPanel);
            Controls.Add(_categoryPanel);
            var splitter = new CartSplitter();
            // Dragging stores the new width as the user's choice. Double-click resets it to 0,
            // which restores the automatic width.
            splitter.SplitterMoved += (s, e) => { _cartWidth = _cartPanel.Width; SaveCartWidth(); };
            splitter.DoubleClick += (s, e) => { _cartWidth = 0; SaveCartWidth(); ApplyPanelWidths(); };
            Controls.Add(splitter);
            Controls.Add(_cartPanel);
            Controls.Add(_tabs);
            Controls.Add(header);
            Controls.Add(_toast);
            Controls.Add(_loading);
            // _loading covers the form until the catalog arrives, and the toast is kept above it
            // so early messages remain visible.
            _loading.BringToFront();
            _toast.BringToFront();

            _clockTimer.Tick += (s, e) => UpdateClock();
            UpdateClock();
            // Draws the blank order and empty totals before the catalog exists.
            UpdateOrderView(null);
        }

        /// <summary>
        /// EM_SETCUEBANNER shows placeholder text in an empty edit control. A failure only loses
        /// the placeholder.
        /// </summary>
        private static void SetSearchCue(TextBox box, string text)
        {
            const int EM_SETCUEBANNER = 0x1501;
            try { SendMessage(box.Handle, EM_SETCUEBANNER, IntPtr.Zero, text); }
            catch (Exception) { /* ignored */ }
        }

        /// <summary>
        /// The clock starts here. All database work runs on a thread-pool thread so the window can
        /// paint first.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _clockTimer.Start();

            // Captured on the UI thread so the results can be posted back to it.
            var ui = System.Threading.SynchronizationContext.Current;
            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                Exception error = null;
                List<PosCategory> categories = null;
                List<PosProduct> products = null;
                var best = new List<long>();
                try
                {
                    _service.UpgradeDatabase();
                    _service.LoadCatalog(out categories, out products);
                    // Best sellers and the default customer are optional: their failures are
                    // swallowed, leaving an empty list or null. A failure in the upgrade or the
                    // catalog load is passed on to OnCatalogLoaded.
                    try { best = _service.BestSellerIds(24); }
                    catch (Exception) { }
                    try { _cashCustomer = _service.GetDefaultCustomer(); }
                    catch (Exception) { }
                }
                catch (Exception ex) { error = ex; }
                // Posts back to the UI thread; all list and control updates happen in
                // OnCatalogLoaded.
                ui.Post(__ => OnCatalogLoaded(error, categories, products, best), null);
            });
        }

        private void OnCatalogLoaded(Exception error, List<PosCategory> categories, List<PosProduct> products, List<long> best)
        {
            // The form may have been closed while the catalog was loading.
            if (IsDisposed) return;

            if (error != null)
            {
                _loading.Text = "خطا در اتصال به بانک اطلاعاتی";
                ShowMessage("آماده‌سازی فروش لمسی انجام نشد:" + "\n\n" + ErrorText(error), MessageBoxIcon.Error);
                // A pending draft was never applied, so clsDraftRecovery.Release is called for
                // this form before it closes.
                if (_draftPending != null) clsDraftRecovery.Release(this);
                Close();
                return;
            }

            _categories = categories;
            _products = products;
            // Keeps only best-seller ids that exist in the catalog. SelectCategory relies on this
            // when it calls First for id -1.
            _bestSellers = best.Where(id => _products.Any(p => p.Id == id)).ToList();
            if (_bestSellers.Count > 0)
                _categories.Insert(0, new PosCategory { Id = -1, Name = "پرفروش‌ها" });

            _loading.Visible = false;
            UpdateCustomerButton();

            if (_categories.Count == 0)
                ShowToast("هیچ کالایی تعریف نشده است");
            else
                SelectCategory(_categories[0].Id);

            // Thumbnails load after the tiles are shown. Drafts are applied only now, because
            // _products can resolve their ids.
            LoadThumbnailsInBackground();
            DraftCatalogReady();

            // In new mode a table is asked for if the settings require one; any other startup mode
            // opens the invoice list.
            if (_startMode == PosMode.New)
            {
                if (_settings.AskTable && !_order.HasTarget)
                    ChooseTable();
            }
            else
                ShowInvoiceList(_startMode);
        }

        /// <summary>
        /// The lists are copied on the UI thread, but the worker sets Thumbnail on the same
        /// category and product objects and posts refreshes back. Categories refresh once; products
        /// refresh after every 12 loaded images and once more at the end.
        /// </summary>
        private void LoadThumbnailsInBackground()
        {
            var ui = System.Threading.SynchronizationContext.Current;
            var cats = _categories.ToList();
            var prods = _products.ToList();
            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                foreach (var c in cats)
                    c.Thumbnail = _service.LoadThumbnail(c.ImagePath, 120);
                ui.Post(__ => { if (!IsDisposed) RefreshCategories(); }, null);

                int loaded = 0;
                foreach (var p in prods)
                {
                    p.Thumbnail = _service.LoadThumbnail(p.ImagePath, 320);
                    if (p.Thumbnail == null)
                        continue;

                    // For example, 30 products with images refresh after the 12th and 24th, then
                    // once at the end. Products without an image do not advance the count.
                    if (++loaded % 12 == 0)
                        ui.Post(__ => { if (!IsDisposed) RefreshProducts(); }, null);
                }
                ui.Post(__ => { if (!IsDisposed) RefreshProducts(); }, null);
            });
        }

        private void ApplySearch()
        {
            // The query is normalised the same way as product names. An empty query returns to the
            // selected category, provided categories exist.
            string q = Persian.NormalizeForSearch(_search.Text).Trim();
            // The clear button shows for any text, even spaces only.
            _searchPill.ClearVisible = _search.Text.Length > 0;
            if (q.Length == 0)
            {
                if (_categories.Count > 0) SelectCategory(_selectedCategory);
                return;
            }

            // چند کلمه، چنانچه همه را داشته باشد کافی است.
            var words = q.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Each word must appear somewhere in the normalised name, in any order, so a two-word
            // query finds names containing both.
            var matches = _products.Where(p =>
            {
                string name = Persian.NormalizeForSearch(p.Name);
                return words.All(w => name.Contains(w));
            }).ToList();

            _lblCategoryTitle.Text = "نتیجه جستجو (" + Persian.Number(matches.Count) + ")";
            // This empty-grid text applies only while searching; SelectCategory sets the category
            // text back.
            _productGrid.EmptyText = "محصولی با این نام پیدا نشد";
            _productGrid.SetTiles(matches.Select(ProductTile));
        }

        /// <summary>
        /// Cancels any search without triggering ApplySearch, marks the category, then shows its
        /// products. For id -1 the best sellers are shown in _bestSellers order.
        /// </summary>
        private void SelectCategory(long id)
        {
            if (_search.Text.Length > 0)
            {
                _suppressSearch = true;
                _search.Text = "";
                _suppressSearch = false;
                _searchPill.ClearVisible = false;
            }
            _productGrid.EmptyText = CategoryEmptyText;

            _selectedCategory = id;
            RefreshCategories();
            _lblCategoryTitle.Text = _categories.FirstOrDefault(c => c.Id == id)?.Name ?? "";

            // First is used because OnCatalogLoaded already filtered _bestSellers to existing
            // products.
            IEnumerable<PosProduct> shown = id == -1
                ? _bestSellers.Select(bs => _products.First(p => p.Id == bs)) : _products.Where(p => p.GroupId == id);
            _productGrid.SetTiles(shown.Select(ProductTile));
        }

        /// <summary>
        /// The badge shows the quantity of this product already in the active order.
        /// </summary>
        private Tile ProductTile(PosProduct p)
        {
            decimal qty = _order.QuantityOf(p.Id);
            return new Tile
            {
                Title = p.Name,
                SubTitle = Persian.Money(p.Price) + " " + _settings.CurrencyUnit,
                Image = p.Thumbnail,
                Color = PosTheme.PaletteColor(p.GroupId + p.Id),
                Tag = p,
                Badge = qty > 0 ? Persian.Quantity(qty) : null,
            };
        }

        /// <summary>
        /// SetTilesKeepScroll rebuilds the category tiles while keeping the scroll position. The
        /// best-seller tile uses the warning colour.
        /// </summary>
        private void RefreshCategories()
        {
            _categoryGrid.SetTilesKeepScroll(_categories.Select(c => new Tile
            {
                Title = c.Name,
                Image = c.Thumbnail,
                Color = c.Id == -1 ? PosTheme.Warning : PosTheme.PaletteColor(c.Id),
                Tag = c.Id,
                Selected = c.Id == _selectedCategory,
            }));
        }

        /// <summary>
        /// Updates badges and images on the existing tiles instead of rebuilding the grid. It runs
        /// after every order change and from the thumbnail loader.
        /// </summary>
        private void RefreshProducts()
        {
            foreach (var tile in _productGrid.Tiles)
            {
                var p = (PosProduct)tile.Tag;
                decimal qty = _order.QuantityOf(p.Id);
                tile.Badge = qty > 0 ? Persian.Quantity(qty) : null;
                tile.Image = p.Thumbnail;
            }
            _productGrid.RefreshTiles();
        }

        // ---------- فاکتورهاي باز ----------

        private PosOrder AddBlankOrder()
        {
            // Sequence numbers title the tabs of new orders that have no table or takeaway.
            var o = new PosOrder { Sequence = NextSequence() };
            _orders.Add(o);
            return o;
        }

        /// <summary>
        /// Returns the smallest positive number not used by any open order, so numbers of closed
        /// tabs are reused. For example, sequences 1, 2 and 4 give 3.
        /// </summary>
        private int NextSequence()
        {
            int n = 1;
            while (_orders.Any(o => o.Sequence == n)) n++;
            return n;
        }

        /// <summary>
        /// Guard for editing actions: a view-mode order shows a toast and the action is rejected.
        /// </summary>
        private bool BlockedByViewMode()
        {
            if (_order.Mode != PosMode.View) return false;
            ShowToast("این فاکتور فقط برای مشاهده باز شده است");
            return true;
        }

        private void SwitchTo(PosOrder order)
        {
            // Ignores orders that are no longer open.
            if (order == null || !_orders.Contains(order)) return;
            _order = order;
            UpdateOrderView();
        }

        /// <summary>
        /// An untouched tab is reused instead of adding another empty one. A table is then asked
        /// for when the settings require it.
        /// </summary>
        public void NewOrder()
        {
            var blank = _orders.FirstOrDefault(o => o.IsUntouched);
            if (blank != null) SwitchTo(blank);
            else
            {
                _order = AddBlankOrder();
                UpdateOrderView();
            }
            if (_settings.AskTable && !_order.HasTarget)
                ChooseTable();
        }

        private void CloseOrder(PosOrder order)
        {
            // The last untouched tab is not closed, since RemoveOrder would only put a blank one
            // back.
            if (_orders.Count == 1 && order.IsUntouched)
            { ShowToast("فاکتور خالی است"); return; }

            // Confirmation is asked only when something could be lost: any edit-mode order, or a
            // new order with lines. View-mode and empty new orders close at once.
            if (order.Mode == PosMode.Edit || (order.Mode == PosMode.New && order.Lines.Count > 0))
            {
                if (AppMessageBox.Show(this,
                        order.Mode == PosMode.Edit ? "تغییرات این فاکتور ذخیره نشده است. بسته شود؟" : "این فاکتور ثبت نشده است. بسته شود؟", "بستن فاکتور",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2,
                        MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading)
                    != DialogResult.Yes)
                    return;
            }

            RemoveOrder(order);
        }

        /// <summary>
        /// Keeps at least one tab. If the removed order was active, the order now at the same index
        /// becomes active, or the last one if it was at the end. For example, removing index 2 of 3
        /// selects index 1.
        /// </summary>
        private void RemoveOrder(PosOrder order)
        {
            int index = _orders.IndexOf(order);
            if (index < 0) return;
            _orders.RemoveAt(index);
            if (_orders.Count == 0)
                AddBlankOrder();
            if (ReferenceEquals(order, _order))
                _order = _orders[Math.Min(index, _orders.Count - 1)];
            UpdateOrderView();
        }

        /// <summary>
        /// If the dialog fails to open, the error is shown and nothing is opened.
        /// </summary>
        private void ShowInvoiceList(PosMode initial)
        {
            long id;
            PosMode mode;
            try
            {
                using (var list = new frmInvoiceList(_service, initial, _settings.CurrencyUnit))
                {
                    if (list.ShowDialog(this) != DialogResult.OK)
                        return;

                    id = list.SelectedInvoiceId;
                    mode = list.SelectedMode;
                }
            }
            catch (Exception ex)
            {
                ShowMessage(ErrorText(ex), MessageBoxIcon.Error);
                return;
            }
            OpenInvoice(id, mode);
        }

        /// <summary>
        /// An invoice already open in the same mode is only activated. If it is open in another
        /// mode, it is reloaded and replaces that tab; otherwise it replaces an untouched active
        /// tab or is added as a new one.
        /// </summary>
        public void OpenInvoice(long invoiceId, PosMode mode)
        {
            var existing = _orders.FirstOrDefault(o => o.InvoiceId == invoiceId);
            if (existing != null && existing.Mode == mode)
            { SwitchTo(existing); return; }

            PosOrder loaded;
            try { loaded = _service.LoadOrder(invoiceId, mode); }
            catch (Exception ex) { ShowMessage(ErrorText(ex), MessageBoxIcon.Warning); return; }

            // Lines loaded from the database take their thumbnail and group from the live catalog
            // when the product still exists.
            foreach (var line in loaded.Lines)
            {
                var live = _products.FirstOrDefault(p => p.Id == line.Product.Id);
                if (live != null)
                {
                    line.Product.Thumbnail = live.Thumbnail;
                    line.Product.GroupId = live.GroupId;
                }
            }

            // The sequence is chosen while the old entry is still listed, so it differs from the
            // number of the tab it replaces.
            loaded.Sequence = NextSequence();
            int where = existing != null ? _orders.IndexOf(existing) : -1;
            if (where >= 0)
                _orders[where] = loaded;
            else if (_order.IsUntouched)
                _orders[_orders.IndexOf(_order)] = loaded;
            else
                _orders.Add(loaded);

            _order = loaded;
            UpdateOrderView();
        }

        // ---------- سبد ----------

        private void AddProduct(PosProduct product)
        {
            if (BlockedByViewMode()) return;
            // Adds one unit and highlights the returned line in the cart.
            var line = _order.Add(product, 1);
            UpdateOrderView(line);
        }

        /// <summary>
        /// Plus adds one unit. Minus subtracts one, or the fractional remainder when less than one
        /// is left. Remove drops the line, and any other part opens the number pad.
        /// </summary>
        private void Cart_LineClick(object sender, CartEventArgs e)
        {
            if (BlockedByViewMode()) return;
            var line = e.Line;
            switch (e.Part)
            {
                case CartPart.Plus:
                    _order.Add(e.Line.Product, 1);
                    break;
                case CartPart.Minus:
                    // For example, quantity 3 subtracts 1, while quantity 0.5 subtracts 0.5.
                    _order.Add(e.Line.Product, e.Line.Quantity >= 1 ? -1 : -e.Line.Quantity);
                    break;
                case CartPart.Remove:
                    _order.Lines.Remove(e.Line);
                    line = null;
                    break;
                default:
                    AskQuantity(e.Line);
                    return;
            }
            // The line is highlighted only if it is still in the order.
            UpdateOrderView(_order.Lines.Contains(line) ? line : null);
        }

        /// <summary>
        /// Null means the pad was cancelled. Zero or less removes the line.
        /// </summary>
        private void AskQuantity(CartLine line)
        {
            if (BlockedByViewMode()) return;
            var qty = frmNumPad.Ask(this, "تعداد " + line.Product.Name, line.Quantity, true);
            if (qty == null) return;

            if (qty.Value <= 0)
                _order.Lines.Remove(line);
            else
                line.Quantity = qty.Value;
            UpdateOrderView(_order.Lines.Contains(line) ? line : null);
        }

        private void AskDiscount()
        {
            if (BlockedByViewMode()) return;
            if (_order.Lines.Count == 0)
            { ShowToast("سفارش خالی است"); return; }

            var discount = frmNumPad.Ask(this, "تخفیف کل فاکتور (" + _settings.CurrencyUnit + ")", _order.Discount, false);
            if (discount == null) return;

            // The invoice discount is capped at subtotal minus product discounts plus tax. For
            // example, with a subtotal of 2,900,000, product discounts of 100,000 and no tax, a
            // request of 3,000,000 becomes 2,800,000.
            decimal ceiling = _order.SubTotal - _order.ProductDiscount + _service.TaxOf(_order);
            _order.Discount = Math.Min(discount.Value, ceiling);
            UpdateOrderView();
        }

        /// <summary>
        /// The current mobile is passed only for an order without a customer. Clearing resets
        /// everything, choosing a customer copies its id, name and mobile, and otherwise only the
        /// typed mobile is kept.
        /// </summary>
        private void AskCustomer()
        {
            if (BlockedByViewMode()) return;
            using (var pick = new frmCustomerPick(
                _service, _order.CustomerId == 0 ? _order.Mobile : null, _cashCustomer))
            {
                if (pick.ShowDialog(this) != DialogResult.OK) return;
                if (pick.Cleared)
                {
                    _order.CustomerId = 0;
                    _order.CustomerName = null;
                    _order.Mobile = null;
                }
                else if (pick.Customer != null)
                {
                    _order.CustomerId = pick.Customer.Id;
                    _order.CustomerName = pick.Customer.Name;
                    _order.Mobile = pick.Customer.Mobile;
                }
                else
                {
                    _order.CustomerId = 0;
                    _order.CustomerName = null;
                    _order.Mobile = pick.Mobile;
                }
            }
            UpdateOrderView();
        }

        /// <summary>
        /// The text covers three cases: a known customer with an optional phone, the cash customer
        /// with a phone, or the cash customer with a prompt. The colour is success when a customer
        /// or phone is set; otherwise it is the header colour, or warning when no cash customer
        /// exists.
        /// </summary>
        private void UpdateCustomerButton()
        {
            // Visible is false until the form is shown, so the constructor's call does nothing;
            // OnCatalogLoaded calls this again.
            if (!_btnCustomer.Visible) return;
            string phone = string.IsNullOrWhiteSpace(_order.Mobile)
                ? null : Persian.Digits(_order.Mobile.Trim());
            bool informed = _order.CustomerId != 0 || phone != null;
            string cash = _cashCustomer != null ? "مشتری نقدی: " + _cashCustomer.Name : "مشتری نقدی تعریف نشده";

            if (_order.CustomerId != 0)
                _btnCustomer.Text = (_order.CustomerName ?? "مشتری") + (phone != null ? "   •   " + phone : "");
            else if (phone != null)
                _btnCustomer.Text = cash + "   •   " + phone;
            else
                _btnCustomer.Text = cash + "   •   تغییر مشتری / ثبت موبایل";

            _btnCustomer.Color = informed ? PosTheme.Success : (_cashCustomer != null ? PosTheme.Header : PosTheme.Warning);
            _btnCustomer.Enabled = _order.Mode != PosMode.View;
            _btnCustomer.Invalidate();
        }

        /// <summary>
        /// Busy tables are those with orders today, from the service, plus tables held by other
        /// open tabs. An accepted dialog sets both the table and the takeaway flag, and the view
        /// refreshes even after a cancel.
        /// </summary>
        private void ChooseTable()
        {
            if (BlockedByViewMode()) return;
            List<int> numbers;
            HashSet<int> busy;
            try
            {
                numbers = _service.TableNumbers();
                busy = _service.TablesWithOrdersToday();
                foreach (var o in _orders.Where(o => !ReferenceEquals(o, _order) && !o.Takeaway && o.TableNumber.HasValue))
                    busy.Add(o.TableNumber.Value);
            }
            catch (Exception ex) { ShowMessage(ErrorText(ex), MessageBoxIcon.Error); return; }

            using (var selector = new frmTableSelect(numbers, busy, _order.TableNumber, _order.Takeaway))
            {
                if (selector.ShowDialog(this) == DialogResult.OK)
                {
                    _order.TableNumber = selector.SelectedTable;
                    _order.Takeaway = selector.Takeaway;
                }
            }
            UpdateOrderView();
        }

        /// <summary>
        /// Only new orders can be cleared. When ask is set and the cart has lines, the user
        /// confirms first.
        /// </summary>
        private void ClearOrder(bool ask)
        {
            if (_order.Mode != PosMode.New) return;
            if (ask && _order.Lines.Count > 0 && AppMessageBox.Show(this, "سفارش فعلی پاک شود؟", "پاک کردن سفارش",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2,
                    MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading)
                != DialogResult.Yes)
                return;

            _order.Clear();
            UpdateOrderView();
        }

        /// <summary>
        /// Central refresh after any order change; highlight marks a cart line.
        /// </summary>
        private void UpdateOrderView(CartLine highlight = null)
        {
            _cart.SetLines(_order.Lines, highlight);
            string items = _order.Lines.Count == 0 ? "" : "  (" + Persian.Quantity(_order.ItemCount) + " قلم)";
            switch (_order.Mode)
            {
                case PosMode.Edit: _lblCartTitle.Text = "اصلاح فاکتور شماره " + Persian.Number(_order.DocumentNumber) + items; break;
                case PosMode.View: _lblCartTitle.Text = "مشاهده فاکتور شماره " + Persian.Number(_order.DocumentNumber) + items; break;
                default: _lblCartTitle.Text = _order.Lines.Count == 0 ? "سفارش جدید" : "سفارش" + items; break;
            }

            decimal subTotal = _order.SubTotal;
            decimal tax = _service.TaxOf(_order);
            _lblSubTotal.Text = Persian.Money(subTotal);
            _lblProductDiscount.Text = Persian.Money(_order.ProductDiscount);
            _lblDiscount.Text = Persian.Money(_order.Discount);
            _lblTotalDiscount.Text = Persian.Money(_order.TotalDiscount);
            // The total-discount row appears only when both product and invoice discounts are
            // positive. Hiding it sets its row height to 0 and shrinks the panel back by 24
            // pixels.
            bool showTotalDiscount = _order.ProductDiscount > 0 && _order.Discount > 0;
            _capTotalDiscount.Visible = _lblTotalDiscount.Visible = showTotalDiscount;
            _summary.RowStyles[3].Height = showTotalDiscount ? 24 : 0;
            _summary.Height = showTotalDiscount ? 172 : SummaryHeight;
            _lblTax.Text = Persian.Money(tax);
            _lblPayable.Text = Persian.Money(_service.PayableOf(_order)) + " " + _settings.CurrencyUnit;

            _btnTable.Text = _order.Takeaway ? "بیرون‌بر" :
                (_order.TableNumber.HasValue ? Persian.TableText(_order.TableNumber) : "انتخاب میز");
            _btnTable.Color = _order.HasTarget ? PosTheme.Accent : PosTheme.Warning;
            _btnTable.Invalidate();

            bool viewing = _order.Mode == PosMode.View;
            bool anyLines = _order.Lines.Count > 0;
            // Saving is possible only with lines and outside view mode.
            _btnSavePrint.Enabled = _btnSave.Enabled = anyLines && !viewing;
            _btnDiscount.Enabled = !viewing;
            _btnSavePrint.Text = _order.Mode == PosMode.Edit ? "ثبت اصلاحات و چاپ" : "ثبت و چاپ فاکتور";
            _btnSave.Text = _order.Mode == PosMode.Edit ? "فقط ثبت اصلاح" : "فقط ثبت";
            _btnClear.Text = _order.Mode == PosMode.New ? "پاک کردن" : "بستن";
            // Reprint works for a saved active order or, failing that, for the last receipt from
            // this window.
            _btnReprint.Enabled = _order.IsSaved || _lastReceipt != null;
            _btnSavePrint.Invalidate();
            _btnSave.Invalidate();
            _btnClear.Invalidate();
            UpdateCustomerButton();
            RefreshTabs();
            RefreshProducts();
        }

        /// <summary>
        /// Rebuilds the whole tab strip from _orders. New-order tabs are titled takeaway, table or
        /// sequence number, and edit and view tabs show the document number.
        /// </summary>
        private void RefreshTabs()
        {
            var tabs = new List<OrderTab>();
            foreach (var o in _orders)
            {
                decimal payable = _service.PayableOf(o);
                string title;
                Color color;
                switch (o.Mode)
                {
                    case PosMode.Edit:
                        title = "اصلاح " + Persian.Number(o.DocumentNumber);
                        color = PosTheme.Warning;
                        break;
                    case PosMode.View:
                        title = "مشاهده " + Persian.Number(o.DocumentNumber);
                        color = PosTheme.Header;
                        break;
                    default:
                        title = o.Takeaway ? "بیرون‌بر" : (o.TableNumber.HasValue ? Persian.TableText(o.TableNumber) : "فاکتور " + Persian.Number(o.Sequence));
                        color = PosTheme.Accent;
                        break;
                }
                string sub = o.Lines.Count == 0
                    ? "خالی"
                    : Persian.Quantity(o.ItemCount) + " قلم • " + Persian.Money(payable);
                tabs.Add(new OrderTab { Title = title, SubTitle = sub, Color = color, Selected = ReferenceEquals(o, _order), Tag = o });
            }
            _tabs.SetTabs(tabs);
        }

        // ---------- ثبت و چاپ ----------

        private void SaveOrder(bool print)
        {
            // If a table is required and missing, the dialog is shown and saving stops when still
            // none is chosen.
            if (_order.Lines.Count == 0 || _order.Mode == PosMode.View) return;
            if (_settings.AskTable && !_order.HasTarget)
            {
                ChooseTable();
                if (!_order.HasTarget) return;
            }

            // Lines with a positive quantity and zero price block saving unless the option allows
            // it. Failing to read the option counts as not allowed.
            var unpriced = _order.Lines.Where(l => l.Quantity > 0 && l.Product.Price == 0).ToList();
            bool zeroAllowed = false;
            try { zeroAllowed = clsOption.AllowZeroAmountInvoice; } catch (Exception) { }
            if (unpriced.Count > 0 && !zeroAllowed)
            {
                ShowMessage("این کالاها قیمت ندارند:" + "\n" + string.Join("، ", unpriced.Select(l => l.Product.Name))
                    + "\n\nبرای ثبت فاکتور بدون مبلغ، در تنظیمات ← فاکتور گزینه"
                    + " «ثبت فاکتور خرید و فروش بدون مبلغ مجاز باشد» را روشن کنید.", MessageBoxIcon.Information);
                return;
            }

            // The sale-price check sees each line's net total. The invoice id is passed in edit
            // mode, and 0 for a new invoice.
            var salePriceLines = _order.Lines.Select(l => new BellaVan.Classes.clsSalePriceCheck.SaleLine
            {
                ProductID = l.Product.Id, ProductName = l.Product.Name, Quantity = l.Quantity, NetTotal = l.NetTotal,
            }).ToList();
            if (!BellaVan.Classes.clsSalePriceCheck.Confirm(this, salePriceLines, null,
                _order.Mode == PosMode.Edit ? _order.InvoiceId : 0, _salePriceAccepted)) return;

            decimal payable = _service.PayableOf(_order);
            List<PosCardReader> readers;
            try { readers = _service.CardReaders(); }
            catch (Exception ex) { ShowMessage("فهرست کارتخوان‌ها خوانده نشد:" + "\n\n" + ErrorText(ex), MessageBoxIcon.Error); return; }

            // The payment dialog starts from payments entered earlier in this session, or else
            // those saved with the invoice. Null means cancelled.
            var payments = frmPayment.Ask(this, payable, readers,
                _order.Payments ?? _order.SavedPayments, _settings.CurrencyUnit);
            if (payments == null) return;
            _order.Payments = payments;
            _order.Received = payments.Sum(p => p.Amount);

            var saving = _order;
            Cursor = Cursors.WaitCursor;
            _btnSavePrint.Enabled = _btnSave.Enabled = false;
            try
            {
                // Marking the order as saving and refreshing the draft removes it from the stored
                // draft while the service writes it.
                _draftSaving = saving;
                clsDraftRecovery.Refresh(this);
                _lastReceipt = _service.SaveOrder(saving);
            }
            catch (Exception ex)
            {
                // On failure the mark is cleared, so the next draft refresh includes the order
                // again. UpdateOrderView re-enables the save buttons.
                clsErrorLog.Write(ex, "ثبت فاکتور فروش لمسی");
                _draftSaving = null;
                Cursor = Cursors.Default;
                UpdateOrderView();
                ShowMessage("فاکتور ذخیره نشد:" + "\n\n" + ErrorText(ex), MessageBoxIcon.Error);
                return;
            }
            Cursor = Cursors.Default;
            var receipt = _lastReceipt;
            _draftSaving = null;

            // After success the tab is removed and the draft is refreshed without it.
            RemoveOrder(saving);
            clsDraftRecovery.Refresh(this);
            ShowToast("فاکتور شماره " + Persian.Number(receipt.DocumentNumber)
                + (saving.Mode == PosMode.Edit ? " اصلاح شد" : " ثبت شد") + "  -  " + Persian.TableText(receipt.TableNumber));

            // Printing happens only after the order is stored, so a print failure only warns.
            if (print) PrintReceipt(receipt);
            BellaVan.Classes.clsMessengerAuto.AfterInvoiceSave(this, receipt.InvoiceId);

            // A non-null LastWarning after a successful save is shown as an extra warning.
            if (_service.LastWarning != null)
                ShowMessage("فاکتور شماره " + Persian.Number(receipt.DocumentNumber) + " ذخیره شد، اما:" + "\n\n" + _service.LastWarning,
                    MessageBoxIcon.Warning);
        }

        private void PrintReceipt(ReceiptData receipt)
        {
            try
            {
                _printer.Print(receipt, this);
            }
            catch (Exception ex)
            {
                ShowMessage("فاکتور ذخیره شد ولی چاپ نشد:" + "\n\n" + ErrorText(ex)
                    + "\n\nبا دکمه «چاپ مجدد» می‌توانید دوباره چاپ کنید.", MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Picks the active saved invoice, or else the last receipt. A null load falls back to
        /// _lastReceipt; an exception falls back to it only when its id matches.
        /// </summary>
        private void Reprint()
        {
            long id = _order.IsSaved ? _order.InvoiceId : (_lastReceipt != null ? _lastReceipt.InvoiceId : 0);
            if (id == 0) return;
            try
            {
                var receipt = _service.LoadReceipt(id) ?? _lastReceipt;
                if (receipt != null) PrintReceipt(receipt);
            }
            catch (Exception)
            {
                if (_lastReceipt != null && _lastReceipt.InvoiceId == id)
                    PrintReceipt(_lastReceipt);
                else
                    ShowMessage("چاپ مجدد فاکتور انجام نشد.", MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// The settings dialog receives a test-print callback that prints a fixed sample receipt
        /// with the candidate settings. The view refreshes if the dialog is accepted.
        /// </summary>
        private void ShowSettings()
        {
            using (var form = new frmPosSettings(_settings, probe =>
            {
                var sample = _service.NewReceipt();
                sample.DocumentNumber = 1234;
                sample.DateTime = DateTime.Now;
                sample.TableNumber = 7;
                sample.CopyTitle = "چاپ آزمایشی";
                sample.Lines.Add(new ReceiptLine { Name = "بستنی وانیلی دو اسکوپ", Quantity = 2, UnitPrice = 850000, Total = 1700000, Discount = 100000 });
                sample.Lines.Add(new ReceiptLine { Name = "شیک شکلات", Quantity = 1, UnitPrice = 1200000, Total = 1200000 });
                // The sample totals agree: 1,700,000 + 1,200,000 = 2,900,000, and minus 100,000
                // and 50,000 this gives 2,750,000.
                sample.SubTotal = 2900000;
                sample.ProductDiscount = 100000;
                sample.InvoiceDiscount = 50000;
                sample.Payable = 2750000;
                try { new ReceiptPrinter(probe).Print(sample, this); }
                catch (Exception ex) { ShowMessage(ErrorText(ex), MessageBoxIcon.Warning); }
            }))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                    UpdateOrderView();
            }
        }

        // ---------- متفرقه ----------

        private void UpdateClock()
        {
            DateTime now = DateTime.Now;
            _lblClock.Text = Persian.DayName(now) + "  " + Persian.Date(now) + "\n" + Persian.Time(now);
        }

        /// <summary>
        /// Centres the toast 40 pixels above the bottom. Restarting the timer gives each new
        /// message the full 2.6 seconds.
        /// </summary>
        private void ShowToast(string text)
        {
            _toast.Text = text;
            _toast.Location = new Point((ClientSize.Width - _toast.Width) / 2, ClientSize.Height - _toast.Height - 40);
            _toast.Visible = true;
            _toast.BringToFront();
            _toastTimer.Stop();
            _toastTimer.Start();
        }

        private void ShowMessage(string text, MessageBoxIcon icon)
        {
            AppMessageBox.Show(this, text, "فروش لمسی", MessageBoxButtons.OK, icon, MessageBoxDefaultButton.Button1,
                MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
        }

        /// <summary>
        /// Returns the innermost exception's message.
        /// </summary>
        private static string ErrorText(Exception ex)
        {
            while (ex.InnerException != null) ex = ex.InnerException;
            return ex.Message;
        }

        private static Label SummaryValue(bool big) => new Label
        {
            Dock = DockStyle.Fill,
            Font = PosTheme.Font(big ? 16 : 11, FontStyle.Bold),
            ForeColor = big ? PosTheme.AccentDark : PosTheme.Text,
            TextAlign = ContentAlignment.MiddleRight,
        };

        /// <summary>
        /// Returns the caption so the caller can hide it.
        /// </summary>
        private static Label AddSummaryRow(TableLayoutPanel table, int row, string caption, Label value, bool big)
        {
            var lbl = new Label
            {
                Text = caption,
                Dock = DockStyle.Fill,
                Font = PosTheme.Font(big ? 13 : 10.5f, big ? FontStyle.Bold : FontStyle.Regular),
                ForeColor = big ? PosTheme.Text : PosTheme.MutedText,
                TextAlign = ContentAlignment.MiddleLeft,
            };
            table.Controls.Add(lbl, 0, row);
            table.Controls.Add(value, 1, row);
            return lbl;
        }

        private static PosButton ActionButton(string text, Color color, bool outline) => new PosButton
        {
            Text = text,
            Dock = DockStyle.Fill,
            Margin = new Padding(4),
            Color = color,
            Outline = outline,
            Font = PosTheme.Font(10.5f, FontStyle.Bold),
            Radius = 12,
        };

        /// <summary>
        /// Widths are recomputed before the base resize handling runs.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            ApplyPanelWidths();
            base.OnResize(e);
        }

        /// <summary>
        /// The category column is 16% of the width, between 180 and 250. The cart is 31%, between
        /// 370 and 470, unless the user chose a width; that width is clamped to at least 300 and
        /// must leave 420 for products plus 16 for the splitter.
        /// </summary>
        private void ApplyPanelWidths()
        {
            // OnResize can run while the constructor is still setting window properties, before
            // the panels exist.
            if (_cartPanel == null) return;

            _categoryPanel.Width = Math.Max(180, Math.Min(250, ClientSize.Width * 16 / 100));
            int wanted = Math.Max(370, Math.Min(470, ClientSize.Width * 31 / 100));
            if (_cartWidth > 0)
            {
                // For example, at width 1920 with a chosen width of 900: categories take 250, max
                // = 1920 - 250 - 436 = 1234, and the cart stays 900.
                int max = Math.Max(300, ClientSize.Width - _categoryPanel.Width - 420 - 16);
                wanted = Math.Max(300, Math.Min(_cartWidth, max));
            }
            _cartPanel.Width = wanted;

            // Wider minimum tiles on screens at least 1600 pixels wide.
            _productGrid.MinTileWidth = ClientSize.Width >= 1600 ? 215 : 140;
        }

        /// <summary>
        /// Persisting can fail silently; the in-memory setting still holds the width for this
        /// session.
        /// </summary>
        private void SaveCartWidth()
        {
            _settings.CartWidth = _cartWidth;
            try { PosSettings.SetCartWidth(_cartWidth); }
            catch (Exception) { }
        }

        /// <summary>
        /// Maps the pressed keys to touch shortcut names. Keys with no match are left unhandled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (clsShortcutKeys.Find(clsShortcutKeys.Scope.Touch, e.KeyData))
            {
                case "touch.save": SaveOrder(true); break;
                case "touch.table": ChooseTable(); break;
                case "touch.discount": AskDiscount(); break;
                case "touch.newOrder": NewOrder(); break;
                case "touch.invoices": ShowInvoiceList(PosMode.Edit); break;
                case "touch.salesReport": ShowSalesReport(); break;
                case "touch.banks": ShowBankSummary(); break;
                default: return;
            }
            e.Handled = true;
        }

        private void ShowSalesReport()
        {
            using (var report = new frmSalesReport(_service, _settings.CurrencyUnit))
                report.ShowDialog(this);
        }

        private void ShowBankSummary()
        {
            using (var banks = new frmBankCashPos(_settings.CurrencyUnit))
                banks.ShowDialog(this);
        }

        /// <summary>
        /// Confirms only user-initiated closes, counting new orders that have lines. Edit-mode tabs
        /// are not counted.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            int unsaved = _orders.Count(o => o.Mode == PosMode.New && o.Lines.Count > 0);
            if (unsaved > 0 && e.CloseReason == CloseReason.UserClosing)
            {
                if (AppMessageBox.Show(this, unsaved == 1 ? "سفارش ثبت نشده است. خارج می‌شوید؟" : Persian.Number(unsaved) + " فاکتور ثبت نشده است. خارج می‌شوید؟",
                        "خروج", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2,
                        MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading)
                    != DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// The timers belong to the form and are disposed with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _clockTimer.Dispose();
                _toastTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Invariant culture for the draft XML and the summary counts.
        /// </summary>
        private static readonly System.Globalization.CultureInfo Inv = System.Globalization.CultureInfo.InvariantCulture;

        /// <summary>
        /// Splitter between the cart and products. MinSize 300 and MinExtra 420 match the limits in
        /// ApplyPanelWidths.
        /// </summary>
        private class CartSplitter : Splitter
        {
            public CartSplitter()
            {
                Dock = DockStyle.Left;
                Width = 16;
                MinSize = 300;
                MinExtra = 420;
                Cursor = Cursors.VSplit;
                BackColor = PosTheme.Background;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(BackColor);
                PosTheme.Prepare(e.Graphics);
                // Draws a 6 by 72 rounded grip in the middle of the bar.
                using (var grip = PosTheme.RoundRect(new RectangleF(Width / 2f - 3, Height / 2f - 36, 6, 72), 3))
                using (var brush = new SolidBrush(PosTheme.NeutralDark))
                    e.Graphics.FillPath(brush, grip);
            }
        }

        private class NoFocusButton : PosButton
        {
            public NoFocusButton()
            {
                SetStyle(ControlStyles.Selectable, false);
                TabStop = false;
            }
        }
    }
}
