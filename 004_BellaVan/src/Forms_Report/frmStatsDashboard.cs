/*
 * Builds a four-page statistics dashboard over a date range: sales by product, persons, expense
 * accounts and product profit. Each page has four summary tiles, a searchable ranking list, a
 * share donut and a trend column chart, all created once in BuildLayout and BuildPage. Changing
 * the range, tab or cost method calls LoadCurrent. LoadCurrent runs the matching clsStatsData
 * query on a background task and, back on the UI thread, stores the result on the page and redraws
 * it through RebuildAll. Each page keeps its own cached result and cache key, so moving between
 * tabs only queries again when the range or method has changed. The placed and loading flags keep
 * control events from starting loads while the form is still being set up or while code fills in
 * the date fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Button = System.Windows.Forms.Button;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using BellaVan.Classes;

namespace BellaVan.Forms_Report
{
    /// <summary>آمار و نمودارهای کالا، اشخاص، هزینه\u200cها و سود کالا.</summary>
    public class frmStatsDashboard : frmJaltelin
    {
        /// <summary>
        /// Index of the last Presets entry. Choosing it never runs ApplyPreset; typing in a date
        /// box selects it instead.
        /// </summary>
        const int PresetCustom = 4;
        /// <summary>
        /// Most named slices the donut shows. Any further items are merged into one remainder
        /// slice.
        /// </summary>
        const int TopSlices = 7;
        /// <summary>
        /// Minimum scrollable height of the page host. Below this height the host scrolls instead
        /// of squeezing the charts.
        /// </summary>
        const int MinPageHeight = 580;
        const string SelectHint = "یک ردیف را انتخاب کنید؛ دوبار کلیک روی شخص یا کالا صورت\u200Cحساب آن را باز می\u200Cکند.";

        /// <summary>
        /// Shared Persian calendar used by ApplyPreset to find the first day of the Persian year
        /// and to step back by months and years.
        /// </summary>
        static readonly PersianCalendar Pc = new PersianCalendar();
        /// <summary>
        /// The order of these entries is the preset number ApplyPreset switches on: 0 current year,
        /// 1 current month, 2 last three months, 3 previous year, 4 custom.
        /// </summary>
        static readonly string[] Presets = new[] { "سال جاری", "ماه جاری", "۳ ماه اخیر", "سال گذشته", "بازه دلخواه" };

        /// <summary>
        /// One choice in a page's metric combo. Of takes the ranked number from an item, and Text
        /// formats that number for the list, the donut and the tooltips.
        /// </summary>
        class Metric
        {
            public string Name;
            public Func<StatItem, decimal> Of;
            public Func<decimal, string> Text;
            /// <summary>
            /// True when values add up to a meaningful total. Only such metrics get a
            /// percent-of-total in the ranking and can drive the donut. Ratios such as average
            /// price or margin set it to false.
            /// </summary>
            public bool Share;
        }

        /// <summary>
        /// Holds everything about one tab: its fixed definition from Definitions, the controls
        /// BuildPage creates, and its last loaded result.
        /// </summary>
        class StatPage
        {
            public int Index;
            public string Title;
            public string TrendTitle;
            public string TrendCaption;
            public string EmptyText;
            public string[] TileCaptions;
            public Color Accent;
            public char Glyph;
            public Metric[] Metrics;
            /// <summary>
            /// Set only on the profit page. It shows the cost-method combo and adds the method to
            /// the cache key.
            /// </summary>
            public bool UsesMethod;

            /// <summary>
            /// Controls filled in by BuildPage and BuildRankBody. Value and Note each hold four
            /// labels, one per tile.
            /// </summary>
            public Panel Root;
            public Panel Overlay;
            public Panel CardRank;
            public Panel CardDonut;
            public Panel CardTrend;
            public Label OverlayText;
            public Label Side;
            public Label Detail;
            public Label[] Value;
            public Label[] Note;
            public RankChart Rank;
            public DonutChart Donut;
            public ColumnChart Trend;
            public ComboBox CmbMetric;
            public ComboBox CmbOrder;
            public TextBox Search;
            /// <summary>
            /// Data is the last successful result and Key is the range and method string it was
            /// loaded for. Both are cleared on failure so that the next LoadCurrent queries again.
            /// </summary>
            public StatsResult Data;
            public string Key;
            /// <summary>
            /// Increments on each load started for this page. A finished task only applies its
            /// result if the ticket still matches, so a slower earlier query cannot overwrite a
            /// newer one.
            /// </summary>
            public int Ticket;
            /// <summary>
            /// Items shown in the ranking, kept in the same order as its rows and rebuilt together
            /// with them.
            /// </summary>
            public List<StatItem> Listed = new List<StatItem>();
            public bool Rebuilding;
        }

        readonly List<StatPage> pages = new List<StatPage>();
        /// <summary>
        /// placed becomes true at the end of the first OnLoad. loading is true while code sets the
        /// date fields or combos. Event handlers check both so these programmatic changes do not
        /// start a reload or switch the preset to custom.
        /// </summary>
        bool placed, loading;

        SettingsCard cardFilter;
        ComboBox cmbPreset, cmbMethod;
        Label lblMethod;
        ObvaVo.Windows.Forms.MaskedTextBox mskFrom, mskTo;
        Button btnShow, btnExport;
        Label lblMessage;
        StatsTabs tabs;
        Panel host;

        /// <summary>
        /// Sets up the window and builds all controls. Field placement and the first data load wait
        /// for OnLoad and OnShown, when real sizes are known.
        /// </summary>
        public frmStatsDashboard()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "آمار و نمودارها";
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // Fits the primary screen's working area, at most 1240 by 900, with a margin.
            // MinimumSize still applies on small screens.
            ClientSize = new Size(Math.Min(1240, wa.Width - 20), Math.Min(900, wa.Height - 40));
            MinimumSize = new Size(1040, 700);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>
        /// Formats an amount with grouped digits and no decimals in the Persian culture. For a
        /// negative value it formats the absolute value after a word for negative, instead of a
        /// minus sign.
        /// </summary>
        static string Money(decimal value)
        {
            return value < 0
                ? "منفی " + (-value).ToString("#,0", clsPublic.farsi_Languege_Culture)
                : value.ToString("#,0", clsPublic.farsi_Languege_Culture);
        }

        /// <summary>
        /// When clsNumberDisplay.UseDecimals is set, shows up to two decimals. Otherwise rounds to
        /// a whole number with banker's rounding, so 2.5 shows as 2 and 3.5 as 4. A negative value
        /// gets the negative word in front of its absolute value.
        /// </summary>
        static string Quantity(decimal value)
        {
            return (value < 0 ? "منفی " : "")
                + (clsNumberDisplay.UseDecimals
                    ? Math.Abs(value).ToString("#,0.##", clsPublic.farsi_Languege_Culture)
                    : Math.Abs(Math.Round(value, 0)).ToString("#,0", clsPublic.farsi_Languege_Culture));
        }

        /// <summary>
        /// Whole-number count text. It takes the absolute value, so any sign is dropped.
        /// </summary>
        static string Whole(decimal value)
        {
            return Math.Abs(value).ToString("#,0", clsPublic.farsi_Languege_Culture);
        }

        /// <summary>
        /// Rounds to one decimal place and appends a percent sign. For example, -12.34 becomes the
        /// negative word followed by 12.3%, and 40 becomes 40% with no trailing zero.
        /// </summary>
        static string Percent(decimal value)
        {
            return (value < 0 ? "منفی " : "")
                + Math.Abs(Math.Round(value, 1)).ToString("0.#", clsPublic.farsi_Languege_Culture) + "%";
        }

        /// <summary>
        /// A missing date, such as an item with no last sale, shows as a dash.
        /// </summary>
        static string DateText(DateTime? date)
        {
            return date == null ? "-" : clsPublic.ConvertEnglishDateToPersianDate(date.Value);
        }

        /// <summary>
        /// Defines the four pages in tab order. Index must equal the position here, because pages,
        /// tabs, LoadCurrent, FillTiles, Lines, OpenSelected and Export all switch on it. Metric 0
        /// of each page also titles the donut at first and is its fallback. On the persons page,
        /// debtors are positive balances and creditors are negative balances turned positive, so
        /// both rank as positive values.
        /// </summary>
        static StatPage[] Definitions()
        {
            Color products = CheckFormKit.Accent;
            Color persons = Color.FromArgb(124, 58, 237);
            Color expenses = Color.FromArgb(234, 88, 12);
            Color profit = CheckFormKit.Success;

            return new[]
            {
                new StatPage
                {
                    // The average-price metric returns 0 when Quantity is 0, which avoids dividing
                    // by zero. RebuildRank then drops that item because of its zero value.
                    Index = 0, Title = "کالا", Glyph = '\uE719', Accent = products,
                    EmptyText = "در این بازه فروشی ثبت نشده است.",
                    TileCaptions = new[] { "جمع فروش خالص", "کالای فروخته\u200Cشده", "پرفروش\u200Cترین کالا", "سهم ۱۰ کالای برتر" },
                    TrendTitle = "روند فروش", TrendCaption = "فروش",
                    Metrics = new[]
                    {
                        new Metric { Name = "مبلغ فروش", Of = i => i.Amount, Text = Money, Share = true },
                        new Metric { Name = "تعداد فروش", Of = i => i.Quantity, Text = Quantity, Share = true },
                        new Metric { Name = "دفعات فروش", Of = i => i.Count, Text = v => Whole(v) + " بار", Share = true },
                        new Metric { Name = "میانگین فی فروش", Of = i => i.Quantity == 0 ? 0m : Math.Round(i.Amount / i.Quantity, 0), Text = Money, Share = false }
                    }
                },
                new StatPage
                {
                    Index = 1, Title = "اشخاص", Glyph = '\uE716', Accent = persons,
                    EmptyText = "شخصی با این معیار پیدا نشد.",
                    TileCaptions = new[] { "جمع طلب (بدهکاران)", "جمع بدهی (بستانکاران)", "مشتریان فعال بازه", "سهم ۱۰ مشتری برتر" },
                    TrendTitle = "روند فروش به اشخاص", TrendCaption = "فروش",
                    Metrics = new[]
                    {
                        new Metric { Name = "بدهکاران (مانده حساب)", Of = i => i.Balance > 0 ? i.Balance : 0m, Text = Money, Share = true },
                        new Metric { Name = "بستانکاران (مانده حساب)", Of = i => i.Balance < 0 ? -i.Balance : 0m, Text = Money, Share = true },
                        new Metric { Name = "فروش به شخص در بازه", Of = i => i.Amount, Text = Money, Share = true },
                        new Metric { Name = "تعداد فاکتور فروش", Of = i => i.Count, Text = v => Whole(v) + " فاکتور", Share = true }
                    }
                },
                new StatPage
                {
                    Index = 2, Title = "هزینه\u200Cها", Glyph = '\uE8C7', Accent = expenses,
                    EmptyText = "در این بازه هزینه\u200Cای ثبت نشده است.",
                    TileCaptions = new[] { "جمع هزینه", "بیشترین هزینه", "میانگین هر دوره", "سهم ۵ هزینه برتر" },
                    TrendTitle = "روند هزینه", TrendCaption = "هزینه",
                    Metrics = new[]
                    {
                        new Metric { Name = "مبلغ هزینه", Of = i => i.Amount, Text = Money, Share = true },
                        new Metric { Name = "دفعات ثبت", Of = i => i.Count, Text = v => Whole(v) + " بار", Share = true }
                    }
                },
                new StatPage
                {
                    Index = 3, Title = "سود کالا", Glyph = '\uEAFC', Accent = profit, UsesMethod = true,
                    EmptyText = "در این بازه کالایی فروخته نشده است.",
                    TileCaptions = new[] { "سود (زیان) کل", "حاشیه سود کل", "سودآورترین کالا", "کالاهای زیان\u200Cده" },
                    TrendTitle = "روند سود", TrendCaption = "سود",
                    Metrics = new[]
                    {
                        new Metric { Name = "سود (زیان)", Of = i => i.Profit, Text = Money, Share = true },
                        new Metric { Name = "حاشیه سود", Of = i => Math.Round(i.Margin, 1), Text = Percent, Share = false },
                        new Metric { Name = "فروش خالص", Of = i => i.Amount, Text = Money, Share = true },
                        new Metric { Name = "بهای تمام\u200Cشده", Of = i => i.Cost, Text = Money, Share = true },
                        new Metric { Name = "تعداد فروش", Of = i => i.Quantity, Text = Quantity, Share = true }
                    }
                }
            };
        }

        /// <summary>
        /// Creates the filter card, the tabs, the page host and the footer, and builds every page.
        /// All pages are built up front, and only the selected one is visible.
        /// </summary>
        void BuildLayout()
        {
            Color accent = CheckFormKit.Accent;

            cmbPreset = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            cmbPreset.Items.AddRange(Presets.Select(p => (object)p).ToArray());
            cmbPreset.SelectedIndex = 0;
            cmbPreset.SelectedIndexChanged += delegate
            {
                // Ignores the change during setup or programmatic updates, and for the custom
                // entry, which keeps whatever dates were typed. A real preset fills the dates and
                // forces a reload without refreshing person balances.
                if (!placed || loading || cmbPreset.SelectedIndex == PresetCustom) return;
                ApplyPreset(cmbPreset.SelectedIndex);
                LoadCurrent(true, false);
            };

            // Both date boxes start with only the century digits. OnLoad's ApplyPreset(0) then
            // replaces them with the current-year range.
            mskFrom = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = Mask.Date, Text = "13" };
            mskTo = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = Mask.Date, Text = "13" };
            // Any user edit of a date switches the preset combo to custom. ApplyPreset sets
            // loading around its own writes so that filling a preset does not trigger this.
            EventHandler manual = delegate
            {
                if (placed && !loading) cmbPreset.SelectedIndex = PresetCustom;
            };
            mskFrom.TextChanged += manual;
            mskTo.TextChanged += manual;

            cmbMethod = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            cmbMethod.Items.AddRange(clsCostOfGoods.ReportMethods.Select(m => (object)clsCostOfGoods.MethodName(m)).ToArray());
            // Starts on weighted average. OnLoad sets it again after the -1 reset.
            cmbMethod.SelectedIndex = Array.IndexOf(clsCostOfGoods.ReportMethods, CostMethod.WeightedAverage);
            // A non-forced load only queries again if the cache key changed. Only the profit page
            // includes the method in its key, so on other tabs this does nothing.
            cmbMethod.SelectedIndexChanged += delegate { if (placed && !loading) LoadCurrent(false); };

            btnShow = CheckFormKit.NewButton("نمایش (F5)", true);
            btnShow.Click += delegate { LoadCurrent(true); };

            cardFilter = CheckFormKit.FieldCard("بازه آمار", accent);

            tabs = new StatsTabs { Dock = DockStyle.Fill, Margin = new Padding(0, 6, 0, 0) };

            // AutoScroll with a minimum height lets the page scroll on short windows instead of
            // squeezing the charts.
            host = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Margin = new Padding(0), AutoScroll = true, AutoScrollMinSize = new Size(0, MinPageHeight) };

            // The tabs are added in the same order as pages, so tabs.SelectedIndex can index pages
            // directly in Current.
            foreach (StatPage page in Definitions())
            {
                BuildPage(page);
                pages.Add(page);
                tabs.Add(page.Title, page.Glyph, page.Accent);
                host.Controls.Add(page.Root);
                page.Root.Visible = page.Index == 0;
            }

            // Switching tabs shows the page, toggles the method field and loads the page only if
            // its cached key differs.
            tabs.SelectedChanged += delegate { ShowPage(); };

            TableLayoutPanel root = CheckFormKit.Root(new float[] { 128, 48, 0 });
            root.Controls.Add(cardFilter, 0, 0);
            root.Controls.Add(tabs, 0, 1);
            root.Controls.Add(host, 0, 2);

            // The footer label carries range and timing text after a load and validation or query
            // errors, through ShowMessage.
            lblMessage = new Label();
            btnExport = CheckFormKit.NewButton("خروجی اکسل", false);
            btnExport.Width = 120;
            btnExport.Click += delegate { Export(); };
            Button closeButton = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            closeButton.Width = 120;
            closeButton.Click += delegate { Close(); };

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, new[] { btnExport, closeButton }));
            Controls.Add(CheckFormKit.Banner("آمار و نمودارها", "کالا، اشخاص، هزینه\u200Cها و سود کالا با رتبه\u200Cبندی و نمودار   •   F5 بروزرسانی   •   Ctrl+F جستجو", "\uE9D9", accent));
        }

        /// <summary>
        /// Builds one page: a 100-pixel row of four tiles over a body split 58/42 between the
        /// ranking card and a column with the donut and the trend chart. An overlay panel covers
        /// the page while a load runs.
        /// </summary>
        void BuildPage(StatPage page)
        {
            TableLayoutPanel main = new TableLayoutPanel();
            main.Dock = DockStyle.Fill;
            main.RightToLeft = RightToLeft.Yes;
            main.ColumnCount = 1;
            main.RowCount = 2;
            main.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            main.RowStyles.Add(new RowStyle(SizeType.Absolute, 100));
            main.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            main.BackColor = CheckFormKit.PageBack;
            main.Padding = new Padding(0);
            page.Root = main;

            TableLayoutPanel tiles = new TableLayoutPanel();
            tiles.Dock = DockStyle.Fill;
            tiles.RightToLeft = RightToLeft.Yes;
            tiles.ColumnCount = 4;
            tiles.RowCount = 1;
            tiles.Margin = new Padding(0, 4, 0, 4);
            for (int i = 0; i < 4; i++) tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
            tiles.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            page.Value = new Label[4];
            page.Note = new Label[4];
            // Default tile colors. FillTiles sets the final colors on every load.
            Color[] colors = { page.Accent, CheckFormKit.Teal, Color.FromArgb(217, 119, 6), CheckFormKit.Muted };
            for (int i = 0; i < 4; i++)
            {
                tiles.Controls.Add(frmBankCashSummary.Tile(page.TileCaptions[i], colors[i], out page.Value[i], out page.Note[i]), i, 0);
            }
            main.Controls.Add(tiles, 0, 0);

            TableLayoutPanel body = new TableLayoutPanel();
            body.Dock = DockStyle.Fill;
            body.RightToLeft = RightToLeft.Yes;
            body.ColumnCount = 2;
            body.RowCount = 1;
            body.Margin = new Padding(0);
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 58));
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 42));
            body.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            page.Side = new Label();
            page.CardRank = CheckFormKit.Card("رتبه\u200Cبندی", page.Side, page.Accent);
            page.CardRank.Margin = new Padding(0, 4, 0, 6);
            page.Side.Width = 150;
            BuildRankBody(page);

            TableLayoutPanel right = new TableLayoutPanel();
            right.Dock = DockStyle.Fill;
            right.RightToLeft = RightToLeft.Yes;
            right.ColumnCount = 1;
            right.RowCount = 2;
            right.Margin = new Padding(0);
            right.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            right.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
            right.RowStyles.Add(new RowStyle(SizeType.Percent, 50));

            // The donut title starts from metric 0. BuildDonut retitles it for the metric it
            // actually draws.
            page.CardDonut = CheckFormKit.Card("سهم از " + page.Metrics[0].Name, null, page.Accent);
            page.CardDonut.Margin = new Padding(8, 4, 0, 4);
            page.Donut = new DonutChart { Dock = DockStyle.Fill };
            CheckFormKit.CardBody(page.CardDonut).Controls.Add(page.Donut);

            page.CardTrend = CheckFormKit.Card(page.TrendTitle, null, page.Accent);
            page.CardTrend.Margin = new Padding(8, 4, 0, 6);
            page.Trend = new ColumnChart { Dock = DockStyle.Fill, Positive = page.Accent, Caption = page.TrendCaption };
            CheckFormKit.CardBody(page.CardTrend).Controls.Add(page.Trend);

            right.Controls.Add(page.CardDonut, 0, 0);
            right.Controls.Add(page.CardTrend, 0, 1);
            body.Controls.Add(page.CardRank, 0, 0);
            body.Controls.Add(right, 1, 0);
            main.Controls.Add(body, 0, 1);

            // The overlay is hidden until LoadCurrent shows it. Adding it last and bringing it to
            // the front lets it cover the tiles and charts during a query.
            page.Overlay = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Visible = false };
            page.OverlayText = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = CheckFormKit.Regular(11), ForeColor = CheckFormKit.Muted, RightToLeft = RightToLeft.Yes };
            page.Overlay.Controls.Add(page.OverlayText);
            page.Root.Controls.Add(page.Overlay);
            page.Overlay.BringToFront();
        }

        /// <summary>
        /// Fills the ranking card: the RankChart, a toolbar with the metric, order and search
        /// fields, and a bottom strip for the selected row's details.
        /// </summary>
        void BuildRankBody(StatPage page)
        {
            Panel body = CheckFormKit.CardBody(page.CardRank);

            page.Rank = new RankChart { Dock = DockStyle.Fill, Accent = page.Accent, EmptyText = page.EmptyText };
            // Selecting a row updates the detail strip. Activating a row, by double-click per the
            // hint text, opens its statement or kardex.
            page.Rank.SelectedChanged += delegate { ShowDetail(page); };
            page.Rank.RowActivated += delegate { OpenSelected(page); };

            FlowLayoutPanel toolbar = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = 44,
                RightToLeft = RightToLeft.Yes,
                FlowDirection = FlowDirection.LeftToRight,
                WrapContents = false,
                Padding = new Padding(10, 8, 10, 0),
                BackColor = System.Drawing.Color.White
            };

            page.CmbMetric = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Width = 172, Margin = new Padding(0, 0, 8, 0) };
            page.CmbMetric.Items.AddRange(page.Metrics.Select(m => (object)m.Name).ToArray());
            page.CmbMetric.SelectedIndex = 0;
            // A metric change rebuilds with animation, which also redraws the donut. Order and
            // search changes below pass false, so they only reorder or filter the list and leave
            // the donut as it is.
            page.CmbMetric.SelectedIndexChanged += delegate { if (!page.Rebuilding) RebuildRank(page, true); };

            page.CmbOrder = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Width = 122, Margin = new Padding(0, 0, 8, 0) };
            page.CmbOrder.Items.AddRange(new object[] { "بیشترین\u200Cها اول", "کمترین\u200Cها اول" });
            page.CmbOrder.SelectedIndex = 0;
            page.CmbOrder.SelectedIndexChanged += delegate { if (!page.Rebuilding) RebuildRank(page, false); };

            Label lblSearch = new Label { Text = "جستجو", AutoSize = false, Width = 50, Height = 24, TextAlign = ContentAlignment.MiddleLeft, ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(8.5f), Margin = new Padding(0, 1, 0, 0) };
            page.Search = new TextBox { RightToLeft = RightToLeft.Yes, Width = 140, Margin = new Padding(0, 1, 0, 0) };
            page.Search.TextChanged += delegate { if (!page.Rebuilding) RebuildRank(page, false); };
            // Down moves focus into the ranking list. Escape clears a non-empty search here. When
            // the search is empty, ProcessCmdKey closes the form instead.
            page.Search.KeyDown += delegate (object s, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Down) { e.Handled = e.SuppressKeyPress = true; page.Rank.Focus(); }
                else if (e.KeyCode == Keys.Escape && page.Search.Text.Length > 0) { e.Handled = e.SuppressKeyPress = true; page.Search.Clear(); }
            };

            toolbar.Controls.Add(page.CmbMetric);
            toolbar.Controls.Add(page.CmbOrder);
            toolbar.Controls.Add(lblSearch);
            toolbar.Controls.Add(page.Search);

            // The detail strip is separated from the list by a hairline drawn along its top edge.
            Panel strip = new Panel { Dock = DockStyle.Bottom, Height = 52, BackColor = CheckFormKit.HeaderBack };
            strip.Paint += delegate (object s, PaintEventArgs e)
            {
                using (Pen p = new Pen(CheckFormKit.Hairline)) e.Graphics.DrawLine(p, 0, 0, strip.Width, 0);
            };
            page.Detail = new Label { Dock = DockStyle.Fill, AutoSize = false, RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft, ForeColor = CheckFormKit.Ink, Font = CheckFormKit.Regular(8.5f), Padding = new Padding(14, 2, 14, 2), Text = SelectHint };
            strip.Controls.Add(page.Detail);

            // The fill control is added first so it sits at the front of the z-order. Docking then
            // gives the top toolbar and bottom strip their space before the ranking fills what is
            // left.
            body.Controls.Add(page.Rank);
            body.Controls.Add(toolbar);
            body.Controls.Add(strip);
        }

        /// <summary>
        /// Places the filter fields right to left from the card's right edge with 8-pixel gaps:
        /// preset 180, from 140, to 140, button 110, method 250. They are anchored top-right so
        /// they keep their places when the window is resized. This needs the card's real width, so
        /// OnLoad calls it after PerformLayout.
        /// </summary>
        void PlaceFields()
        {
            const AnchorStyles top = AnchorStyles.Top | AnchorStyles.Right;
            int y = 44;

            int left = cardFilter.Width - 16 - 180;
            CheckFormKit.PlaceField(cardFilter, "بازه آماده", cmbPreset, left, 180, y, top);
            left -= 140 + 8;
            CheckFormKit.PlaceField(cardFilter, "از تاریخ", mskFrom, left, 140, y, top);
            left -= 140 + 8;
            CheckFormKit.PlaceField(cardFilter, "تا تاریخ", mskTo, left, 140, y, top);
            left -= 110 + 8;
            CheckFormKit.PlaceButton(cardFilter, btnShow, left, 110, y, top);
            left -= 250 + 8;
            // The label returned here is kept so UpdateMethodVisibility can hide it together with
            // the combo.
            lblMethod = CheckFormKit.PlaceField(cardFilter, "روش بهای تمام\u200Cشده (سود کالا)", cmbMethod, left, 250, y, top);
        }

        /// <summary>
        /// Fills the date boxes for a preset number using the Persian calendar. The end date is
        /// today, except for the previous-year preset.
        /// </summary>
        void ApplyPreset(int preset)
        {
            DateTime today = clsDateInput.Today.Date;
            DateTime from;
            DateTime to = today;
            int year = Pc.GetYear(today);
            // First day of the current Persian year, used by the year presets.
            DateTime firstOfYear = new DateTime(year, 1, 1, Pc);
            switch (preset)
            {
                case 1:
                    from = clsDateInput.MonthStart(today);
                    break;
                case 2:
                    // Start of the current month moved back two months. Together with the current
                    // month this covers three months up to today.
                    from = Pc.AddMonths(clsDateInput.MonthStart(today), -2);
                    break;
                case 3:
                    // The previous Persian year: from its first day through the day before the
                    // current year starts.
                    from = Pc.AddYears(firstOfYear, -1);
                    to = firstOfYear.AddDays(-1);
                    break;
                default:
                    from = firstOfYear;
                    break;
            }

            // Saves and restores loading instead of clearing it, because OnLoad calls this while
            // loading is already true and must stay true until OnLoad finishes.
            bool before = loading;
            loading = true;
            clsDateInput.SetDate(mskFrom, from);
            clsDateInput.SetDate(mskTo, to);
            loading = before;
        }

        /// <summary>
        /// One-time setup on first load. It places the fields, resets the combos, marks the date
        /// roles and fills the current-year range while loading is true, then sets placed so later
        /// events act normally.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!placed)
            {
                PerformLayout();
                PlaceFields();
                loading = true;
                // Resetting to -1 before setting the real index makes the index actually change.
                // Because loading is true and placed is still false, the handlers return without
                // loading.
                cmbPreset.SelectedIndex = -1;
                cmbPreset.SelectedIndex = 0;
                cmbMethod.SelectedIndex = -1;
                cmbMethod.SelectedIndex = Array.IndexOf(clsCostOfGoods.ReportMethods, CostMethod.WeightedAverage);
                clsDateInput.Mark(mskFrom, DateRole.ReportStart);
                clsDateInput.Mark(mskTo, DateRole.ReportEnd);
                ApplyPreset(0);
                loading = false;
                placed = true;
                UpdateMethodVisibility();
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// The first data load runs after the form is visible, so the overlay text is seen during
        /// the query.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            LoadCurrent(false);
        }

        /// <summary>
        /// Valid only because tabs and pages were filled in the same order in BuildLayout.
        /// </summary>
        StatPage Current { get { return pages[tabs.SelectedIndex]; } }

        /// <summary>
        /// Only the selected page's root is visible. All pages share the host panel.
        /// </summary>
        void ShowPage()
        {
            foreach (StatPage page in pages) page.Root.Visible = page.Index == tabs.SelectedIndex;
            UpdateMethodVisibility();
            LoadCurrent(false);
        }

        /// <summary>
        /// lblMethod is null until PlaceFields runs, which is why it is checked here.
        /// </summary>
        void UpdateMethodVisibility()
        {
            bool show = Current.UsesMethod;
            if (lblMethod != null) lblMethod.Visible = show;
            cmbMethod.Visible = show;
        }

        /// <summary>
        /// Parses both date boxes. On a missing or incomplete date, or a start after the end, it
        /// shows an error, focuses the field at fault and returns false. Equal dates are accepted
        /// as a one-day range.
        /// </summary>
        bool ReadRange(out DateTime from, out DateTime to)
        {
            // The out values must be assigned on every path. Callers only use them when the method
            // returns true.
            from = to = DateTime.Today;
            DateTime? start = CheckReports.ParseDate(mskFrom.Text);
            DateTime? end = CheckReports.ParseDate(mskTo.Text);
            if (start == null || end == null)
            {
                ShowMessage("تاریخ شروع و پایان را کامل وارد کنید (مثلاً ۱۴۰۵/۰۱/۰۱).", true);
                (start == null ? mskFrom : mskTo).Focus();
                return false;
            }
            if (start.Value > end.Value)
            {
                ShowMessage("تاریخ شروع از تاریخ پایان بزرگ\u200Cتر است.", true);
                mskFrom.Focus();
                return false;
            }
            from = start.Value;
            to = end.Value;
            return true;
        }

        void LoadCurrent(bool force)
        {
            LoadCurrent(force, true);
        }

        /// <summary>
        /// Loads the current page for the entered range. A non-forced call skips the query when
        /// cached data exists for the same key. refreshBalances is passed only to the persons
        /// query.
        /// </summary>
        void LoadCurrent(bool force, bool refreshBalances)
        {
            DateTime from, to;
            if (!ReadRange(out from, out to)) return;
            StatPage page = Current;
            // Guards against an unselected combo (-1), so method always indexes ReportMethods.
            int methodIndex = Math.Max(0, cmbMethod.SelectedIndex);
            CostMethod method = clsCostOfGoods.ReportMethods[methodIndex];
            // Range ticks plus the method index, but the method only on the profit page. For
            // example, switching methods changes the key from …|0 to …|2 there, while other pages
            // keep the same key.
            string key = from.Ticks + "|" + to.Ticks + "|" + (page.UsesMethod ? methodIndex : 0);
            if (!force && page.Data != null && page.Key == key) return;

            // Claims a new ticket before starting. Any task still running for this page becomes
            // stale.
            int ticket = ++page.Ticket;
            page.Overlay.Visible = true;
            page.Overlay.BringToFront();
            page.OverlayText.Text = clsDigits.Convert(page.UsesMethod
                ? "در حال محاسبه بهای تمام\u200Cشده و سود کالاها... (ممکن است چند ثانیه طول بکشد)"
                : "در حال محاسبه...");
            ShowMessage("", false);

            // Wall-clock start time, used to report in the footer how long the calculation took.
            DateTime started = DateTime.Now;
            Func<StatsResult> work;
            // Picks the query by page Index. Any index beyond 2 runs the profit query with the
            // chosen cost method.
            switch (page.Index)
            {
                case 0: work = delegate { return clsStatsData.Products(from, to); }; break;
                case 1: work = delegate { return clsStatsData.Persons(from, to, refreshBalances); }; break;
                case 2: work = delegate { return clsStatsData.Expenses(from, to); }; break;
                default: work = delegate { return clsStatsData.Profit(from, to, method); }; break;
            }

            // The query runs on the thread pool. The continuation is scheduled on the UI
            // synchronization context, so it can touch controls.
            Task.Factory.StartNew(work).ContinueWith(delegate (Task<StatsResult> task)
            {
                // Drops the result if the form has closed or a newer load has started. In that
                // case the overlay stays for the newer load to clear.
                if (IsDisposed || page.Ticket != ticket) return;
                page.Overlay.Visible = false;
                if (task.IsFaulted)
                {
                    Exception error = task.Exception.GetBaseException();
                    clsErrorLog.Write(error, "آمار و نمودارها - " + page.Title);
                    // Clearing Data and Key makes the next LoadCurrent query again instead of
                    // reusing a cache after a failure.
                    page.Data = null;
                    page.Key = null;
                    ShowMessage("آمار ساخته نشد: " + error.Message, true);
                    return;
                }
                page.Data = task.Result;
                page.Key = key;
                RebuildAll(page);
                // Timing is reported with one decimal and never below 0.1 seconds.
                double seconds = (DateTime.Now - started).TotalSeconds;
                ShowMessage("از " + clsPublic.ConvertEnglishDateToPersianDate(page.Data.From)
                    + " تا " + clsPublic.ConvertEnglishDateToPersianDate(page.Data.To)
                    + "   •   محاسبه در " + Math.Max(0.1, Math.Round(seconds, 1)).ToString("0.#", clsPublic.farsi_Languege_Culture) + " ثانیه",
                    false);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Applies a fresh result: tiles, ranking (animated, which also redraws the donut) and the
        /// trend columns from Data.Buckets.
        /// </summary>
        void RebuildAll(StatPage page)
        {
            if (page.Data == null) return;
            FillTiles(page);
            RebuildRank(page, true);
            page.Trend.SetData(page.Data.Buckets);
        }

        /// <summary>
        /// Math.Max guards against an unselected combo, falling back to metric 0.
        /// </summary>
        Metric MetricOf(StatPage page)
        {
            return page.Metrics[Math.Max(0, page.CmbMetric.SelectedIndex)];
        }

        /// <summary>
        /// Folds text for search matching: Arabic yeh and kaf become their Persian forms,
        /// zero-width non-joiners are removed, Persian and Arabic-Indic digits become ASCII digits,
        /// and other characters are lowercased. Both the query and each item's name and code go
        /// through it.
        /// </summary>
        static string Normalize(string text)
        {
            if (string.IsNullOrEmpty(text)) return "";
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c == 'ي') sb.Append('ی');
                else if (c == 'ك') sb.Append('ک');
                else if (c == '\u200C') continue;
                else if (c >= '۰' && c <= '۹') sb.Append((char)('0' + (c - '۰')));
                else if (c >= '٠' && c <= '٩') sb.Append((char)('0' + (c - '٠')));
                else sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Rebuilds the ranking list from cached data using the chosen metric, order and search
        /// words. When animate is true it also redraws the donut.
        /// </summary>
        void RebuildRank(StatPage page, bool animate)
        {
            if (page.Data == null) return;
            Metric metric = MetricOf(page);
            bool ascending = page.CmbOrder.SelectedIndex == 1;

            // Items whose metric value is exactly zero are left out of the ranking and of the
            // shown-of-total count.
            List<KeyValuePair<StatItem, decimal>> scored = page.Data.Items
                .Select(i => new KeyValuePair<StatItem, decimal>(i, metric.Of(i)))
                .Where(x => x.Value != 0)
                .ToList();
            // Only positive values make up the total. For example, values 300, 100 and -50 give a
            // total of 400, and 300 shows as 75% of it.
            decimal total = scored.Where(x => x.Value > 0).Sum(x => x.Value);

            // Ties are ordered by name, so equal values keep a stable order.
            List<KeyValuePair<StatItem, decimal>> ordered = (ascending
                ? scored.OrderBy(x => x.Value)
                : scored.OrderByDescending(x => x.Value))
                .ThenBy(x => x.Key.Name).ToList();

            // Search words are split on spaces. An item is shown only if every word appears in its
            // folded name and code.
            string[] words = Normalize(page.Search.Text).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            List<RankRow> rows = new List<RankRow>();
            page.Listed.Clear();
            for (int i = 0; i < ordered.Count; i++)
            {
                StatItem item = ordered[i].Key;
                if (words.Length > 0)
                {
                    string haystack = Normalize(item.Name + " " + item.Code);
                    if (words.Any(w => haystack.IndexOf(w, StringComparison.Ordinal) < 0)) continue;
                }

                decimal value = ordered[i].Value;
                // Rank is the position in the full sorted list, before search filtering. A
                // filtered list can therefore show ranks such as 3 and 7 that keep their place in
                // the overall order.
                rows.Add(new RankRow
                {
                    Tag = item,
                    Rank = i + 1,
                    Name = item.Name,
                    Sub = string.IsNullOrEmpty(item.Code) ? "" : "کد " + item.Code,
                    Value = value,
                    ValueText = metric.Text(value),
                    ShareText = metric.Share && total > 0 && value > 0 ? Percent(value * 100 / total) + " از کل" : "",
                    TipFactory = () => TipOf(page, item)
                });
                // Each shown row adds its item, so Listed stays in step with the rows.
                page.Listed.Add(item);
            }

            // Separates "nothing in this range" (no items at all) from "nothing matches the search
            // or metric".
            page.Rank.EmptyText = page.Data.Items.Count == 0 ? page.EmptyText : "مورد مطابق جستجو یا معیار پیدا نشد.";
            page.Rank.SetRows(rows, animate);
            // Shows how many rows the search left out of all non-zero items.
            page.Side.Text = clsDigits.Convert("نمایش " + Whole(rows.Count) + " از " + Whole(ordered.Count));
            CheckFormKit.SetCardTitle(page.CardRank, "رتبه\u200Cبندی: " + metric.Name + (ascending ? " (کمترین\u200Cها)" : ""));
            ShowDetail(page);
            if (animate) BuildDonut(page, metric);
        }

        /// <summary>
        /// Draws the share donut from positive values only. If the chosen metric is not additive
        /// (Share false), it uses the page's first metric instead.
        /// </summary>
        void BuildDonut(StatPage page, Metric chosen)
        {
            Metric metric = chosen.Share ? chosen : page.Metrics[0];
            List<KeyValuePair<StatItem, decimal>> ordered = page.Data.Items
                .Select(i => new KeyValuePair<StatItem, decimal>(i, metric.Of(i)))
                .Where(x => x.Value > 0)
                .OrderByDescending(x => x.Value)
                .ToList();
            decimal total = ordered.Sum(x => x.Value);

            List<DonutSlice> slices = new List<DonutSlice>();
            // The largest items each get a slice, up to TopSlices, with palette colors repeating
            // if the palette is shorter.
            for (int i = 0; i < ordered.Count && i < TopSlices; i++)
            {
                slices.Add(new DonutSlice
                {
                    Label = ordered[i].Key.Name,
                    Value = ordered[i].Value,
                    ValueText = metric.Text(ordered[i].Value),
                    Color = StatsPalette.Series[i % StatsPalette.Series.Length]
                });
            }
            // For example, with 10 positive items the donut shows 7 named slices and one remainder
            // slice for 3 items, with their summed value.
            if (ordered.Count > TopSlices)
            {
                decimal rest = ordered.Skip(TopSlices).Sum(x => x.Value);
                slices.Add(new DonutSlice
                {
                    Label = "سایر (" + Whole(ordered.Count - TopSlices) + " مورد)",
                    Value = rest,
                    ValueText = metric.Text(rest),
                    Color = StatsPalette.Other
                });
            }

            CheckFormKit.SetCardTitle(page.CardDonut, "سهم از " + metric.Name);
            page.Donut.EmptyText = page.EmptyText;
            // The center shows the short form of the total, or nothing when the total is zero.
            page.Donut.SetSlices(slices, total == 0 ? "" : (metric.Name == "حاشیه سود" ? "" : frmIncomeExpenseSummary.Short(total)), "جمع");
        }

        /// <summary>
        /// Computes the four tile values and notes for the page from its cached result. Empty cases
        /// show a dash, and every text is passed through clsDigits.Convert before display.
        /// </summary>
        void FillTiles(StatPage page)
        {
            StatsResult data = page.Data;
            string[] values = new string[4];
            string[] notes = new string[4];
            // Base colors. Each page case below may replace some of them, for example red and
            // green for debtors and creditors.
            Color[] colors = { page.Accent, CheckFormKit.Teal, Color.FromArgb(217, 119, 6), CheckFormKit.Ink };

            switch (page.Index)
            {
                case 0:
                {
                    decimal amount = data.Items.Sum(i => i.Amount);
                    // The product total sums all items, including negative returns. Selling items
                    // are those with positive amount or quantity, sorted by amount, so the top
                    // seller is the first of them.
                    List<StatItem> selling = data.Items.Where(i => i.Amount > 0 || i.Quantity > 0).OrderByDescending(i => i.Amount).ToList();
                    values[0] = Money(amount);
                    notes[0] = Whole(data.Documents) + " فاکتور فروش";
                    values[1] = Whole(selling.Count);
                    notes[1] = "از " + Whole(data.Population) + " کالای تعریف\u200Cشده";
                    values[2] = selling.Count == 0 ? "-" : selling[0].Name;
                    notes[2] = selling.Count == 0 ? "" : frmIncomeExpenseSummary.Short(selling[0].Amount);
                    decimal topTen = selling.Take(10).Sum(i => i.Amount);
                    decimal sum = selling.Sum(i => i.Amount);
                    // Share of the top ten in the selling total. For example, 800 out of 1000
                    // shows 80%. With no positive total it shows a dash.
                    values[3] = sum > 0 ? Percent(topTen * 100 / sum) : "-";
                    notes[3] = "تمرکز فروش در ۱۰ کالا";
                    break;
                }
                case 1:
                {
                    // Debtors have positive balances and creditors negative ones. Active persons
                    // are those with sales in the range, sorted for the top-ten share.
                    List<StatItem> debtors = data.Items.Where(i => i.Balance > 0).ToList();
                    List<StatItem> creditors = data.Items.Where(i => i.Balance < 0).ToList();
                    List<StatItem> active = data.Items.Where(i => i.Amount > 0).OrderByDescending(i => i.Amount).ToList();
                    values[0] = Money(debtors.Sum(i => i.Balance));
                    notes[0] = Whole(debtors.Count) + " شخص بدهکار";
                    // The creditor sum is negative, so it is negated to show a positive amount.
                    values[1] = Money(-creditors.Sum(i => i.Balance));
                    notes[1] = Whole(creditors.Count) + " شخص بستانکار";
                    values[2] = Whole(active.Count);
                    notes[2] = "از " + Whole(data.Population) + " شخص";
                    decimal topTen = active.Take(10).Sum(i => i.Amount);
                    decimal sum = active.Sum(i => i.Amount);
                    values[3] = sum > 0 ? Percent(topTen * 100 / sum) : "-";
                    notes[3] = "تمرکز فروش در ۱۰ شخص";
                    colors[0] = CheckFormKit.Danger;
                    colors[1] = CheckFormKit.Success;
                    break;
                }
                case 2:
                {
                    decimal amount = data.Items.Sum(i => i.Amount);
                    List<StatItem> order = data.Items.OrderByDescending(i => i.Amount).ToList();
                    values[0] = Money(amount);
                    notes[0] = Whole(data.Documents) + " ثبت در " + Whole(data.Items.Count) + " حساب";
                    values[1] = order.Count == 0 ? "-" : order[0].Name;
                    notes[1] = order.Count == 0 ? "" : frmIncomeExpenseSummary.Short(order[0].Amount);
                    // Average per trend bucket, rounded to a whole amount. For example, 12000 over
                    // 4 monthly buckets shows 3000. Data.Daily tells whether a bucket is a day or
                    // a month.
                    values[2] = data.Buckets.Count == 0 ? "-" : Money(Math.Round(amount / data.Buckets.Count, 0));
                    notes[2] = data.Daily ? "در هر روز" : "در هر ماه";
                    decimal topFive = order.Take(5).Sum(i => i.Amount);
                    values[3] = amount > 0 ? Percent(topFive * 100 / amount) : "-";
                    notes[3] = "تمرکز هزینه در ۵ حساب";
                    colors[0] = Color.FromArgb(234, 88, 12);
                    break;
                }
                default:
                {
                    decimal profit = data.Items.Sum(i => i.Profit);
                    decimal amount = data.Items.Sum(i => i.Amount);
                    // The best item is shown only when its profit is positive. Otherwise the tile
                    // shows a dash.
                    StatItem best = data.Items.OrderByDescending(i => i.Profit).FirstOrDefault();
                    List<StatItem> loss = data.Items.Where(i => i.Profit < 0).ToList();
                    values[0] = Money(profit);
                    notes[0] = Whole(data.Items.Count) + " کالا • " + Whole(data.Documents) + " ردیف فروش";
                    // Margin is profit over the absolute net sales, so the sign follows profit
                    // even when net sales are negative. For example, profit 250 on sales 1000
                    // gives 25%.
                    values[1] = amount != 0 ? Percent(profit * 100 / Math.Abs(amount)) : "-";
                    notes[1] = "نسبت به فروش خالص " + frmIncomeExpenseSummary.Short(amount);
                    values[2] = best == null || best.Profit <= 0 ? "-" : best.Name;
                    notes[2] = best == null || best.Profit <= 0 ? "" : frmIncomeExpenseSummary.Short(best.Profit);
                    values[3] = Whole(loss.Count);
                    notes[3] = loss.Count == 0 ? "کالای زیان\u200Cده نداریم" : "جمع زیان " + frmIncomeExpenseSummary.Short(-loss.Sum(i => i.Profit));
                    colors[0] = profit < 0 ? CheckFormKit.Danger : CheckFormKit.Success;
                    colors[1] = profit < 0 ? CheckFormKit.Danger : CheckFormKit.Teal;
                    colors[3] = loss.Count > 0 ? CheckFormKit.Danger : CheckFormKit.Success;
                    break;
                }
            }

            // Writes the texts through clsDigits.Convert together with the colors chosen above.
            for (int i = 0; i < 4; i++)
            {
                page.Value[i].Text = clsDigits.Convert(values[i]);
                page.Value[i].ForeColor = colors[i];
                page.Note[i].Text = clsDigits.Convert(notes[i]);
            }
        }

        /// <summary>
        /// Detail lines for one item, per page. They are shared by the row tooltip (TipOf) and the
        /// detail strip (ShowDetail), so both always show the same figures.
        /// </summary>
        List<string> Lines(StatPage page, StatItem item)
        {
            List<string> lines = new List<string>();
            switch (page.Index)
            {
                case 0:
                    lines.Add("فروش خالص: " + Money(item.Amount));
                    lines.Add("تعداد: " + Quantity(item.Quantity));
                    lines.Add("دفعات فروش: " + Whole(item.Count));
                    lines.Add("آخرین فروش: " + DateText(item.Last));
                    break;
                case 1:
                    lines.Add(item.Balance > 0 ? "بدهکار: " + Money(item.Balance) : (item.Balance < 0 ? "بستانکار: " + Money(-item.Balance) : "تسویه"));
                    lines.Add("فروش در بازه: " + Money(item.Amount));
                    lines.Add("فاکتور فروش: " + Whole(item.Count));
                    lines.Add("آخرین فاکتور: " + DateText(item.Last));
                    break;
                case 2:
                    lines.Add("مبلغ: " + Money(item.Amount));
                    lines.Add("تعداد ثبت: " + Whole(item.Count));
                    lines.Add("آخرین ثبت: " + DateText(item.Last));
                    break;
                default:
                    lines.Add("فروش خالص: " + Money(item.Amount));
                    lines.Add("بهای تمام\u200Cشده: " + Money(item.Cost));
                    lines.Add((item.Profit < 0 ? "زیان: " : "سود: ") + Money(Math.Abs(item.Profit)));
                    lines.Add("حاشیه: " + Percent(item.Margin));
                    lines.Add("تعداد فروش: " + Quantity(item.Quantity));
                    break;
            }
            return lines;
        }

        /// <summary>
        /// Tooltip text: name, code when present, then one detail line per row. RankRow calls it
        /// through TipFactory.
        /// </summary>
        string TipOf(StatPage page, StatItem item)
        {
            return item.Name + (string.IsNullOrEmpty(item.Code) ? "" : "  (کد " + item.Code + ")") + Environment.NewLine
                + string.Join(Environment.NewLine, Lines(page, item));
        }

        /// <summary>
        /// With no selected row the strip shows the hint again. Otherwise it joins the detail lines
        /// on one line and adds the row's rank.
        /// </summary>
        void ShowDetail(StatPage page)
        {
            RankRow row = page.Rank.Selected;
            if (row == null)
            {
                page.Detail.Text = clsDigits.Convert(SelectHint);
                return;
            }
            StatItem item = (StatItem)row.Tag;
            page.Detail.Text = clsDigits.Convert("«" + item.Name + "»   •   " + string.Join("   •   ", Lines(page, item)) + "   •   رتبه " + Whole(row.Rank));
        }

        /// <summary>
        /// Opens the selected row: a customer statement for the loaded range on the persons page,
        /// or the product kardex on the product and profit pages, each only if clsAccess allows it.
        /// The expenses page opens nothing.
        /// </summary>
        void OpenSelected(StatPage page)
        {
            RankRow row = page.Rank.Selected;
            if (row == null || page.Data == null) return;
            StatItem item = (StatItem)row.Tag;
            try
            {
                // Uses Data.From and Data.To from the loaded result, not the current text boxes,
                // so the statement matches the figures on screen.
                if (page.Index == 1 && clsAccess.Can("rep.customer.open"))
                    BellaVan.Frm_Panel.frm_Panel_Account_Report.OpenCustomerStatement(item.ID, page.Data.From, page.Data.To, this);
                else if ((page.Index == 0 || page.Index == 3) && clsAccess.Can("rep.product.open"))
                    ReportLists.ShowProductKardex(this, item.ID, item.Name);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "باز کردن جزئیات آمار");
                AppMessageBox.Show(this, "باز کردن جزئیات انجام نشد:\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Errors are shown in the danger color, other messages in muted. An empty text clears the
        /// label.
        /// </summary>
        void ShowMessage(string text, bool error)
        {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblMessage.Text = clsDigits.Convert(text);
        }

        /// <summary>
        /// Form-wide keys: F5 forces a reload, Ctrl+F focuses the current page's search, Ctrl+1 to
        /// Ctrl+4 pick a tab, and Escape closes the form.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F5:
                    LoadCurrent(true);
                    return true;
                case Keys.Control | Keys.F:
                    Current.Search.Focus();
                    Current.Search.SelectAll();
                    return true;
                case Keys.Control | Keys.D1:
                case Keys.Control | Keys.D2:
                case Keys.Control | Keys.D3:
                case Keys.Control | Keys.D4:
                    // Subtracting the Ctrl+1 key value turns the key into a zero-based tab index.
                    // For example, Ctrl+3 gives 2.
                    tabs.SelectedIndex = (int)(keyData - (Keys.Control | Keys.D1));
                    return true;
                case Keys.Escape:
                    // Escape closes the form unless focus is in a TextBox that has text. In that
                    // case the key passes through, and the search box's KeyDown clears the text.
                    if (!(ActiveControl is TextBox) || ((TextBox)ActiveControl).Text.Length == 0)
                    {
                        Close();
                        return true;
                    }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Writes the current page to CSV in the same metric and order as the ranking but without
        /// the search filter, so ranks run 1, 2, 3 and so on over all non-zero items.
        /// </summary>
        void Export()
        {
            StatPage page = Current;
            if (page.Data == null || page.Data.Items.Count == 0) { ShowMessage("داده\u200Cای برای خروجی نیست.", true); return; }
            Metric metric = MetricOf(page);
            bool ascending = page.CmbOrder.SelectedIndex == 1;
            // Zero-value items are left out and ties are sorted by name, matching RebuildRank.
            List<StatItem> ordered = page.Data.Items.Where(i => metric.Of(i) != 0).ToList();
            ordered = (ascending ? ordered.OrderBy(i => metric.Of(i)) : ordered.OrderByDescending(i => metric.Of(i))).ThenBy(i => i.Name).ToList();

            string[] headers;
            Func<StatItem, string[]> extra;
            switch (page.Index)
            {
                case 0:
                    headers = new[] { "رتبه", "نام کالا", "کد", "فروش خالص", "تعداد", "دفعات فروش", "آخرین فروش" };
                    extra = i => new[] { Num(i.Amount), Num(i.Quantity), Num(i.Count), DateText(i.Last) };
                    break;
                case 1:
                    headers = new[] { "رتبه", "نام شخص", "کد", "مانده (بدهکار مثبت)", "فروش در بازه", "فاکتور فروش", "آخرین فاکتور" };
                    extra = i => new[] { Num(i.Balance), Num(i.Amount), Num(i.Count), DateText(i.Last) };
                    break;
                case 2:
                    headers = new[] { "رتبه", "حساب هزینه", "کد", "مبلغ", "تعداد ثبت", "آخرین ثبت" };
                    extra = i => new[] { Num(i.Amount), Num(i.Count), DateText(i.Last) };
                    break;
                default:
                    headers = new[] { "رتبه", "نام کالا", "کد", "فروش خالص", "بهای تمام\u200Cشده", "سود (زیان)", "حاشیه سود", "تعداد فروش" };
                    extra = i => new[] { Num(i.Amount), Num(i.Cost), Num(i.Profit), Num(Math.Round(i.Margin, 1)), Num(i.Quantity) };
                    break;
            }

            string title = "آمار " + page.Title + " - " + metric.Name;
            // The default file name is the page and metric title. Cancelling the dialog writes
            // nothing.
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Excel (CSV)|*.csv", FileName = title + ".csv" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                StringBuilder sb = new StringBuilder();
                // First line: a quoted title with the loaded range. Second line: quoted headers.
                // Then one line per item.
                sb.AppendLine(frmFinancialStatements.CsvValue(title + " - از " + clsPublic.ConvertEnglishDateToPersianDate(page.Data.From) + " تا " + clsPublic.ConvertEnglishDateToPersianDate(page.Data.To)));
                sb.AppendLine(string.Join(",", headers.Select(frmFinancialStatements.CsvValue)));
                for (int i = 0; i < ordered.Count; i++)
                {
                    List<string> cells = new List<string> { Num(i + 1), frmFinancialStatements.CsvValue(ordered[i].Name), frmFinancialStatements.CsvValue(ordered[i].Code ?? "") };
                    // Numbers written by Num are left bare. Cells containing letters or a slash,
                    // such as dates, go through CsvValue.
                    cells.AddRange(extra(ordered[i]).Select(c => c.Any(char.IsLetter) || c.Contains("/") ? frmFinancialStatements.CsvValue(c) : c));
                    sb.AppendLine(string.Join(",", cells));
                }
                try
                {
                    // UTF-8 with a byte-order mark so spreadsheet programs read the Persian text
                    // correctly. Write failures are logged and shown, not thrown.
                    File.WriteAllText(dialog.FileName, sb.ToString(), new UTF8Encoding(true));
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "خروجی آمار و نمودارها");
                    AppMessageBox.Show(this, "ذخیره فایل انجام نشد:\n" + ex.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Invariant-culture number with a dot as the decimal separator and no digit grouping, so
        /// the value does not clash with the CSV commas.
        /// </summary>
        static string Num(decimal value)
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
