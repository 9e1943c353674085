/*
 * Manages installment plans made from sales invoices: Reload loads settings, every plan the user
 * may access and all installment payments, and the four pages draw from those in-memory lists. The
 * plans page is a filtered grid of plans; selecting one fills the installment rows grid and the
 * side details through CurrentPlan and FillRows. The loading flag is raised while grids and the
 * notify checkbox are refilled, so their change handlers neither cascade nor write back to the
 * database. Actions open dialogs or call clsInstallment, then set selectPlanId and call Reload so
 * the same plan stays selected. Bulk reminders run on a background task and report back on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;
using BellaVan.Definition;
using BellaVan.Forms_Report;

namespace BellaVan
{
    /// <summary>تبدیل فاکتور نقدی به اقساط: پرونده\u200Cها، دریافت قسط، سررسید و معوق، نمودارها، گزارش\u200Cها و اطلاع\u200Cرسانی به مشتری.</summary>
    public class frmInstallments : frmJaltelin
    {
        /// <summary>
        /// All loaded plans, replaced wholesale by each successful Reload. Grids, charts, report
        /// tiles and bulk sends all read this field, so database changes appear only after the next
        /// Reload.
        /// </summary>
        private List<InstallmentPlanInfo> plans = new List<InstallmentPlanInfo>();
        /// <summary>
        /// Every installment payment loaded by Reload through Payments(null); only the dashboard's
        /// month-collection tile and monthly chart read it.
        /// </summary>
        private List<InstallmentPayInfo> pays = new List<InstallmentPayInfo>();
        /// <summary>
        /// Null until the first successful Reload; FillNotify returns early while it is null, and
        /// the reminder methods pass it on to clsInstallmentNotify.
        /// </summary>
        private InstallmentSettings settings;

        /// <summary>
        /// Guards OnLoad so the date-range setup and the first Reload happen once, even if OnLoad
        /// runs again.
        /// </summary>
        private bool placed;
        /// <summary>
        /// True while FillPlans and FillRows rebuild controls. It stops grdPlans.SelectionChanged
        /// from calling FillRows for every added row, and stops the per-plan notify checkbox from
        /// saving when its value is set from code.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Plan to reselect on the next Reload. It is set by the planId constructor and after a
        /// receive, edit or new plan; Reload reads it first and then resets it to zero.
        /// </summary>
        private long selectPlanId;

        // ---- صفحه‌ها و کنترل‌ها
        private StatsTabs tabs;
        /// <summary>
        /// Holds all four pages stacked on top of each other; ShowPage makes only the selected one
        /// visible.
        /// </summary>
        private Panel host;
        /// <summary>
        /// Index i here is the page for tab i, because AddPage appends to both lists in the same
        /// call; ShowPage depends on this pairing.
        /// </summary>
        private readonly List<Control> pages = new List<Control>();

        private TextBox txtSearch;
        private ComboBox cmbStatus;
        private DataGridView grdPlans;
        private DataGridView grdRows;
        private Label lblPlanSide;
        private Label lblRowsSide;
        private Label lblPlanInfo;
        private CheckBox chkPlanNotify;

        /// <summary>
        /// Four dashboard tiles in caption order: total remaining, overdue to date, due this month,
        /// collected this month. FillDashboard writes each value and note label by this index.
        /// </summary>
        private readonly Label[] dashValue = new Label[4];
        private readonly Label[] dashNote = new Label[4];
        private MultiColumnChart flowChart;
        private DonutChart donut;
        private ColumnChart aging;
        private RankChart rank;

        private Label lblChannels;
        private DataGridView grdNotify;
        private ObvaVo.Windows.Forms.MaskedTextBox mskNotifyFrom;
        private ObvaVo.Windows.Forms.MaskedTextBox mskNotifyTo;
        private readonly ToolTip tips = new ToolTip();
        private Label lblMessage;

        /// <summary>
        /// Fits the form into the primary screen's working area; BuildLayout creates every control
        /// before the constructor returns, so later methods can use the fields without null checks
        /// except where noted.
        /// </summary>
        public frmInstallments()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "مدیریت اقساط";

            var wa = Screen.PrimaryScreen.WorkingArea;
            // Caps the client size at 1340×900 and otherwise leaves a margin. For example, a
            // 1280×720 working area gives min(1340, 1260) by min(900, 690), so 1260×690.
            ClientSize = new Size(Math.Min(1340, wa.Width - 20), Math.Min(900, wa.Height - 30));
            MinimumSize = new Size(1080, 680);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            BuildLayout();
            FormStyler.StyleShell(this);
        }

        /// <summary>باز کردن مستقیم پرونده</summary>
        public frmInstallments(long planId) : this()
        {
            // The id is only stored here. It takes effect when OnLoad calls Reload, which prefers
            // selectPlanId over the current grid row.
            selectPlanId = planId;
        }

        // ====================================================================
        //  ساخت چیدمان
        // ====================================================================

        private void BuildLayout()
        {
            // The banner, tabs, page host and footer are built here; each tab page is built by its
            // own Build method and handed to AddPage.
            var accent = InstallmentUi.Accent;

            var banner = CheckFormKit.Banner("مدیریت اقساط",
                "پرونده\u200Cها، دریافت قسط، سررسید و معوق، نمودارها و یادآوری به مشتری"
                + "   •   F5 بروزرسانی   •   F2 دریافت قسط   •   Ctrl+N تبدیل فاکتور", "\uE787", accent);

            // The three banner buttons are placed by hand, left to right with 8-pixel gaps: reload
            // spans x 14–134, settings 142–292, and the convert button starts at 300.
            var tools = CheckFormKit.BannerTools(banner, 520);
            var build = new KitButton("تبدیل فاکتور به اقساط", "Ctrl+N", "\uE710", true, accent) { Width = 230 };
            // Invoice id 0 is passed, the same call that Ctrl+N makes in ProcessCmdKey.
            build.Click += (s, e) => NewPlan(0);
            var settingsB = new KitButton("تنظیمات اقساط", null, "\uE713", false, accent) { Width = 150 };
            settingsB.Click += (s, e) => OpenSettings();
            var reload = new KitButton("بروزرسانی", "F5", "\uE72C", false, accent) { Width = 120 };
            reload.Click += (s, e) => Reload();
            int y = CheckFormKit.BannerTop(tools);
            reload.SetBounds(14, y, 120, 38);
            settingsB.SetBounds(reload.Right + 8, y, 150, 38);
            build.SetBounds(settingsB.Right + 8, y, 230, 38);
            tools.Controls.AddRange(new Control[] { reload, settingsB, build });

            tabs = new StatsTabs { Dock = DockStyle.Fill, Margin = new Padding(0, 6, 0, 0) };
            host = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Margin = new Padding(0) };
            // The order of these calls fixes the tab indices: 0 plans, 1 dashboard, 2 reports, 3
            // notifications. ShowPage, Reload, OnLoad's follow-up and ProcessCmdKey test those
            // numbers, so reordering pages means updating them too.
            AddPage("پرونده\u200Cهای اقساط", '\uE787', accent, BuildPlansPage());
            AddPage("نمودارها", '\uE9D9', CheckFormKit.Teal, BuildDashboardPage());
            AddPage("گزارش\u200Cها", '\uE8FD', Color.FromArgb(234, 88, 12), BuildReportsPage());
            AddPage("اطلاع\u200Cرسانی", '\uEA8F', Color.FromArgb(22, 163, 74), BuildNotifyPage());
            // Switching tabs only toggles visibility, plus a refill of the dashboard or
            // notification page from the lists already in memory; it does not reload from the
            // database.
            tabs.SelectedChanged += (s, e) => ShowPage();

            var root = CheckFormKit.Root(new[] { 48f, 0f });
            root.Controls.Add(tabs, 0, 0);
            root.Controls.Add(host, 0, 1);

            lblMessage = new Label();
            var close = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            close.Width = 120;
            close.Click += (s, e) => Close();
            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, new[] { close }));
            Controls.Add(banner);
        }

        private void AddPage(string title, char glyph, Color color, Control page)
        {
            // Only the first page added starts visible, because pages is still empty at that
            // moment. The plans page is therefore on screen before any tab change.
            page.Dock = DockStyle.Fill;
            page.Visible = pages.Count == 0;
            pages.Add(page);
            host.Controls.Add(page);
            tabs.Add(title, glyph, color);
        }

        private void ShowPage()
        {
            // The reports page needs no refill here, because each report tile reads the plans
            // field when it is clicked. The dashboard (index 1) and the notification page (index
            // 3) are rebuilt every time they are shown.
            for (int i = 0; i < pages.Count; i++) pages[i].Visible = i == tabs.SelectedIndex;
            if (tabs.SelectedIndex == 1) FillDashboard();
            else if (tabs.SelectedIndex == 3) FillNotify();
        }

        // ====================================================================
        //  پرونده\u200Cهای اقساط
        // ====================================================================

        private Control BuildPlansPage()
        {
            // The plans page has a toolbar row, the plans grid, and below them the selected plan's
            // installments beside its details card.
            var accent = InstallmentUi.Accent;

            txtSearch = new TextBox { RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(10F) };
            // Every keystroke refilters the grid; FillPlans keeps the current plan selected if it
            // still passes the filter.
            txtSearch.TextChanged += (s, e) => FillPlans();
            // Index order matters: 0 plans with a remaining balance, 1 plans with an overdue
            // installment, 2 due within seven days, 3 settled, 4 all. Matches switches on these
            // indices, and index 4 is used elsewhere to mean "show everything".
            cmbStatus = InstallmentUi.Combo(new[]
            {
                "جاری (دارای مانده)", "دارای قسط معوق", "سررسید تا ۷ روز آینده", "تسویه\u200Cشده", "همه پرونده\u200Cها"
            });
            cmbStatus.SelectedIndexChanged += (s, e) => FillPlans();

            var bar = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes,
                WrapContents = false, BackColor = CheckFormKit.PageBack, Padding = new Padding(0, 6, 0, 0), Margin = new Padding(0)
            };
            var find = new Panel { Width = 250, Height = 44, BackColor = CheckFormKit.PageBack, Margin = new Padding(0, 0, 8, 0) };
            find.Controls.Add(txtSearch);
            FieldStyler.DecorateFramed(txtSearch, new Rectangle(0, 2, 250, 40), 40);
            tips.SetToolTip(txtSearch, "جستجو در نام مشتری، موبایل، شماره فاکتور و شماره پرونده");
            var comboP = new Panel { Width = 190, Height = 44, BackColor = CheckFormKit.PageBack, Margin = new Padding(0, 0, 16, 0) };
            comboP.Controls.Add(cmbStatus);
            FieldStyler.DecorateFramed(cmbStatus, new Rectangle(0, 2, 190, 40), 40);

            var receive = new KitButton("دریافت قسط", "F2", "\uE896", true, accent) { Width = 140, Margin = new Padding(4, 3, 4, 0) };
            receive.Click += (s, e) => Receive();
            var book = new KitButton("دفترچه اقساط", "F4", "\uE749", false, accent) { Width = 140, Margin = new Padding(4, 3, 4, 0) };
            // The booklet and table print buttons read CurrentPlan at click time and do nothing
            // when no plan row is current. The booklet is also bound to F4 in ProcessCmdKey.
            book.Click += (s, e) => { var p = CurrentPlan; if (p != null) InstallmentBooklet.PrintPlan(p.PlanID, true); };
            var print = new KitButton("چاپ جدول", null, "\uE749", false, accent) { Width = 115, Margin = new Padding(4, 3, 4, 0) };
            print.Click += (s, e) => { var p = CurrentPlan; if (p != null) InstallmentPrint.PrintPlan(p.PlanID, true); };
            var remind = new KitButton("یادآوری", null, "\uEA8F", false, accent) { Width = 110, Margin = new Padding(4, 3, 4, 0) };
            remind.Click += (s, e) => RemindCurrent();
            var invoiceB = new KitButton("فاکتور", null, "\uE8A5", false, accent) { Width = 100, Margin = new Padding(4, 3, 4, 0) };
            invoiceB.Click += (s, e) => OpenInvoice();
            var delete = new KitButton("حذف پرونده", null, "\uE74D", false, CheckFormKit.Danger) { Width = 125, Margin = new Padding(4, 3, 4, 0) };
            delete.Click += (s, e) => DeleteCurrent();
            bar.Controls.AddRange(new Control[] { find, comboP, receive, book, print, remind, invoiceB, delete });

            lblPlanSide = new Label();
            var left = CheckFormKit.Card("پرونده\u200Cها", lblPlanSide, accent);
            lblPlanSide.Width = 620;
            grdPlans = CheckFormKit.Grid();
            InstallmentUi.NumberColumn(grdPlans, "clmNumber", "پرونده", 60);
            CheckFormKit.AddColumn(grdPlans, "clmCustomer", "مشتری", 200).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            InstallmentUi.NumberColumn(grdPlans, "clmInvoice", "فاکتور", 70);
            InstallmentUi.NumberColumn(grdPlans, "clmDate", "تاریخ تبدیل", 90);
            InstallmentUi.NumberColumn(grdPlans, "clmCount", "اقساط", 75);
            InstallmentUi.NumberColumn(grdPlans, "clmTotal", "جمع اقساط", 115);
            InstallmentUi.NumberColumn(grdPlans, "clmPaid", "پرداخت\u200Cشده", 115);
            InstallmentUi.NumberColumn(grdPlans, "clmRemaining", "مانده", 115);
            InstallmentUi.NumberColumn(grdPlans, "clmOverdue", "معوق", 105);
            InstallmentUi.NumberColumn(grdPlans, "clmNext", "قسط بعدی", 175);
            InstallmentUi.NumberColumn(grdPlans, "clmStatus", "وضعیت", 105);
            // While FillPlans adds rows, selection changes are ignored; FillPlans calls FillRows
            // once after it picks the final row.
            grdPlans.SelectionChanged += (s, e) => { if (!loading) FillRows(); };
            // Double-clicking the header gives RowIndex -1, which is ignored, so only real rows
            // open the receive dialog.
            grdPlans.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Receive(); };
            // Enter is suppressed so the grid does not move to the next row before Receive reads
            // CurrentPlan; otherwise the wrong plan would be received.
            grdPlans.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = e.Handled = true; Receive(); } };
            CheckFormKit.CardBody(left).Controls.Add(grdPlans);

            lblRowsSide = new Label();
            var mid = CheckFormKit.Card("اقساط پرونده", lblRowsSide, accent);
            lblRowsSide.Width = 460;
            grdRows = CheckFormKit.Grid();
            InstallmentUi.NumberColumn(grdRows, "clmNo", "قسط", 45);
            InstallmentUi.NumberColumn(grdRows, "clmDue", "سررسید", 90);
            InstallmentUi.NumberColumn(grdRows, "clmDay", "روز", 75);
            InstallmentUi.NumberColumn(grdRows, "clmAmount", "مبلغ", 110);
            InstallmentUi.NumberColumn(grdRows, "clmPaid", "پرداخت\u200Cشده", 110);
            InstallmentUi.NumberColumn(grdRows, "clmRemain", "مانده", 105);
            InstallmentUi.NumberColumn(grdRows, "clmState", "وضعیت", 150);
            InstallmentUi.NumberColumn(grdRows, "clmPenalty", "جریمه تا امروز", 95);
            CheckFormKit.AddColumn(grdRows, "clmNote", "یادداشت", 120).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grdRows.CellDoubleClick += (s, e) =>
            {
                // The row Tag is the InstallmentInfo stored by FillRows; the as cast gives null
                // for anything else, and EditInstallment returns on null.
                if (e.RowIndex >= 0) EditInstallment(grdRows.Rows[e.RowIndex].Tag as InstallmentInfo);
            };
            CheckFormKit.CardBody(mid).Controls.Add(grdRows);

            var right = CheckFormKit.Card("مشخصات پرونده", null, accent);
            var sideBody = CheckFormKit.CardBody(right);
            sideBody.Padding = new Padding(14, 6, 14, 6);
            lblPlanInfo = new Label
            {
                Dock = DockStyle.Fill, Font = CheckFormKit.Regular(9F), ForeColor = CheckFormKit.Ink,
                RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.TopLeft
            };
            chkPlanNotify = InstallmentUi.Check("یادآوری خودکار برای این پرونده", true);
            chkPlanNotify.Dock = DockStyle.Bottom;
            chkPlanNotify.Height = 28;
            chkPlanNotify.CheckedChanged += (s, e) =>
            {
                var p = CurrentPlan;
                // Only user changes are saved. Changes are skipped while loading (FillRows sets
                // the box from code), when no plan is current, or when the box already matches the
                // plan.
                if (loading || p == null || p.Notify == chkPlanNotify.Checked) return;
                clsInstallment.SetNotify(p.PlanID, chkPlanNotify.Checked);
                // The in-memory plan is updated at once, so toggling back compares against the
                // saved value without waiting for a Reload.
                p.Notify = chkPlanNotify.Checked;
            };
            sideBody.Controls.Add(lblPlanInfo);
            sideBody.Controls.Add(chkPlanNotify);

            var split = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes,
                ColumnCount = 2, RowCount = 1, Margin = new Padding(0)
            };
            // The installments card takes 68% of the lower row and the plan details card 32%.
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 68F));
            split.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 32F));
            split.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            mid.Margin = new Padding(0, 4, 0, 8);
            right.Margin = new Padding(8, 4, 0, 8);
            split.Controls.Add(mid, 0, 0);
            split.Controls.Add(right, 1, 0);

            // Page rows: a fixed 54-pixel toolbar, then 44% for the plans grid and 56% for the
            // installments and details split.
            return new TableLayoutPanel
            {
                BackColor = CheckFormKit.PageBack, ColumnCount = 1, RowCount = 3, Margin = new Padding(0),
                ColumnStyles = { new ColumnStyle(SizeType.Percent, 100F) },
                RowStyles = { new RowStyle(SizeType.Absolute, 54F), new RowStyle(SizeType.Percent, 44F), new RowStyle(SizeType.Percent, 56F) },
                Controls = { { bar, 0, 0 }, { left, 0, 1 }, { split, 0, 2 } }
            };
        }

        // ====================================================================
        //  داشبورد
        // ====================================================================

        private Control BuildDashboardPage()
        {
            // Dashboard layout: four equal tiles in a 100-pixel row over a two-by-two grid of
            // charts.
            var tiles = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes,
                ColumnCount = 4, RowCount = 1, Margin = new Padding(0, 4, 0, 4)
            };
            for (int i = 0; i < 4; i++)
                tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            tiles.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            string[] caps = { "مانده کل اقساط", "معوق تا امروز", "سررسید ماه جاری", "وصول ماه جاری" };
            Color[] cols = { InstallmentUi.Accent, InstallmentUi.OverdueColor, InstallmentUi.TodayColor, InstallmentUi.PaidColor };
            for (int i = 0; i < 4; i++)
                tiles.Controls.Add(frmBankCashSummary.Tile(caps[i], cols[i], out dashValue[i], out dashNote[i]), i, 0);

            var flowCard = CheckFormKit.Card("سررسید و وصول ماهانه (۶ ماه گذشته تا ۶ ماه آینده)",
                new Label { Text = "روی ستون ماه بروید تا جزئیات را ببینید", Width = 300 }, InstallmentUi.Accent);
            flowChart = new MultiColumnChart
            {
                Dock = DockStyle.Fill, Stacked = false, EmptyText = "هنوز قسطی ثبت نشده است."
            };
            CheckFormKit.CardBody(flowCard).Controls.Add(flowChart);

            var donutCard = CheckFormKit.Card("وضعیت مبلغ اقساط", null, CheckFormKit.Teal);
            donut = new DonutChart { Dock = DockStyle.Fill, EmptyText = "هنوز قسطی ثبت نشده است." };
            CheckFormKit.CardBody(donutCard).Controls.Add(donut);

            var agingCard = CheckFormKit.Card("سن بدهی اقساط معوق", null, InstallmentUi.OverdueColor);
            aging = new ColumnChart
            {
                Dock = DockStyle.Fill, Positive = InstallmentUi.OverdueColor,
                Caption = "معوق", EmptyText = "قسط معوقی نیست."
            };
            CheckFormKit.CardBody(agingCard).Controls.Add(aging);

            var rankCard = CheckFormKit.Card("بیشترین مانده اقساط (دوبار کلیک: پرونده\u200Cها)", null, Color.FromArgb(124, 58, 237));
            rank = new RankChart { Dock = DockStyle.Fill, Accent = Color.FromArgb(124, 58, 237), EmptyText = "مانده\u200Cای نیست." };
            // On double-click or activation, the selected row's Tag is the InstallmentCustomerRow
            // set in FillDashboard; its customer name becomes the plans-page search text.
            rank.RowActivated += (s, e) =>
            {
                var r = rank.Selected == null ? null : rank.Selected.Tag as InstallmentCustomerRow;
                if (r != null) ShowCustomerPlans(r.Customer);
            };
            CheckFormKit.CardBody(rankCard).Controls.Add(rank);

            var charts = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, RightToLeft = RightToLeft.Yes,
                ColumnCount = 2, RowCount = 2, Margin = new Padding(0)
            };
            charts.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            charts.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            charts.RowStyles.Add(new RowStyle(SizeType.Percent, 52F));
            charts.RowStyles.Add(new RowStyle(SizeType.Percent, 48F));
            // Every chart card gets the same outer margin so the two-by-two grid has even gaps.
            foreach (Panel p in new[] { flowCard, donutCard, rankCard, agingCard }) p.Margin = new Padding(4, 4, 4, 6);
            charts.Controls.Add(flowCard, 0, 0);
            charts.Controls.Add(donutCard, 1, 0);
            charts.Controls.Add(rankCard, 0, 1);
            charts.Controls.Add(agingCard, 1, 1);

            return new TableLayoutPanel
            {
                BackColor = CheckFormKit.PageBack, ColumnCount = 1, RowCount = 2, Margin = new Padding(0),
                ColumnStyles = { new ColumnStyle(SizeType.Percent, 100F) },
                RowStyles = { new RowStyle(SizeType.Absolute, 100F), new RowStyle(SizeType.Percent, 100F) },
                Controls = { { tiles, 0, 0 }, { charts, 0, 1 } }
            };
        }

        // ====================================================================
        //  گزارش‌ها
        // ====================================================================

        private Control BuildReportsPage()
        {
            // The report tiles wrap in a scrolling flow; each opens an InstallmentReports view
            // with the plans field as it is at click time.
            var flow = new FlowLayoutPanel
            {
                BackColor = CheckFormKit.PageBack, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes,
                WrapContents = true, Padding = new Padding(8, 14, 8, 8), AutoScroll = true
            };
            // Most reports receive OpenPlan as their callback, so choosing a plan in a report
            // switches to the plans tab with that plan selected.
            AddReport(flow, "اقساط سررسید", "امروز، هفته، ماه یا همه اقساط پیش رو با موبایل مشتری", "\uE787",
                InstallmentUi.TodayColor, () => InstallmentReports.Due(this, plans, id => OpenPlan(id)));
            AddReport(flow, "اقساط معوق", "روز تأخیر، سن بدهی ۳۰، ۶۰ و ۹۰ روز، جریمه تا امروز و ضمانت", "\uE7BA",
                InstallmentUi.OverdueColor, () => InstallmentReports.Overdue(this, plans, id => OpenPlan(id)));
            AddReport(flow, "همه اقساط", "همه اقساط با وضعیت پرداخت\u200Cشده، ناقص، معوق، امروز و آینده", "\uE8FD",
                InstallmentUi.Accent, () => InstallmentReports.All(this, plans, id => OpenPlan(id)));
            AddReport(flow, "دریافت\u200Cهای اقساط", "دریافت هر قسط و جریمه با شماره سند", "\uE896",
                InstallmentUi.PaidColor, () => InstallmentReports.Payments(this, plans, id => OpenPlan(id)));
            // This report calls back with a customer id. The id is mapped to the name on the first
            // matching plan and searched for; an id with no plan yields null, which
            // ShowCustomerPlans turns into an empty search.
            AddReport(flow, "مانده اقساط مشتریان", "جمع، پرداخت\u200Cشده، مانده، معوق و قسط بعدی هر مشتری", "\uE716",
                Color.FromArgb(124, 58, 237), () => InstallmentReports.Customers(this, plans, id =>
                    ShowCustomerPlans(plans.Where(p => p.CustomerID == id).Select(p => p.CustomerName).FirstOrDefault())));
            // The monthly report gets no callback, so it has no way to jump to a plan.
            AddReport(flow, "سررسید و وصول ماهانه", "مبلغ سررسید، وصول\u200Cشده و باز هر ماه و پیش\u200Cبینی ماه\u200Cهای آینده", "\uE9D9",
                CheckFormKit.Teal, () => InstallmentReports.Months(this, plans));
            return flow;
        }

        private void AddReport(FlowLayoutPanel flow, string title, string hint, string glyph, Color color, Action open)
        {
            // A clickable, focusable report card made of plain panels and labels; TabStop lets it
            // be reached with the keyboard.
            var tile = new Panel
            {
                Width = 300, Height = 112, Margin = new Padding(8), BackColor = Color.White,
                Cursor = Cursors.Hand, RightToLeft = RightToLeft.Yes, TabStop = true
            };
            var bar = new Panel { Dock = DockStyle.Right, Width = 4, BackColor = color };
            var icon = new Label
            {
                Dock = DockStyle.Right, Width = 58, Image = ButtonStyler.RenderIcon(glyph, color, 30),
                ImageAlign = ContentAlignment.MiddleCenter, BackColor = Color.Transparent
            };
            var titleLabel = new Label
            {
                Dock = DockStyle.Top, Height = 40, Text = title, Font = CheckFormKit.Bold(10.5F),
                ForeColor = CheckFormKit.Ink, TextAlign = ContentAlignment.BottomLeft,
                RightToLeft = RightToLeft.Yes, BackColor = Color.Transparent, Padding = new Padding(8, 0, 4, 2)
            };
            var hintLabel = new Label
            {
                Dock = DockStyle.Fill, Text = hint, Font = CheckFormKit.Regular(8.5F), ForeColor = CheckFormKit.Muted,
                TextAlign = ContentAlignment.TopLeft, RightToLeft = RightToLeft.Yes, BackColor = Color.Transparent,
                Padding = new Padding(8, 4, 4, 0)
            };
            // Docking is laid out starting from the last control added. The colour bar therefore
            // takes the right edge first, the icon sits just inside it, the title spans the
            // remaining top, and the hint fills the rest.
            tile.Controls.Add(hintLabel);
            tile.Controls.Add(titleLabel);
            tile.Controls.Add(icon);
            tile.Controls.Add(bar);
            tile.Paint += (s, e) =>
            {
                // The border takes the tile's colour while it has focus or while the cursor is
                // anywhere over it, including over its child labels; otherwise it is a hairline.
                // Width-1 and Height-1 keep the right and bottom edges inside the client area.
                var focus = tile.ContainsFocus || tile.ClientRectangle.Contains(tile.PointToClient(Cursor.Position));
                using (var pen = new Pen(focus ? color : CheckFormKit.Hairline))
                    e.Graphics.DrawRectangle(pen, 0, 0, tile.Width - 1, tile.Height - 1);
            };
            // The labels cover most of the tile and receive their own clicks, so the click and
            // hover handlers go on the children as well as the tile. Moving between children fires
            // leave then enter, which ends on the hover colour again.
            foreach (Control c in new Control[] { tile, icon, titleLabel, hintLabel })
            {
                c.Click += (s, e) => open();
                c.MouseEnter += (s, e) => { tile.BackColor = Color.FromArgb(248, 250, 252); tile.Invalidate(); };
                c.MouseLeave += (s, e) => { tile.BackColor = Color.White; tile.Invalidate(); };
            }
            // Enter or Space opens the report when the tile has keyboard focus.
            tile.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Space) open(); };
            // Repaints on focus changes so the focus border appears and disappears.
            tile.GotFocus += (s, e) => tile.Invalidate();
            tile.LostFocus += (s, e) => tile.Invalidate();
            flow.Controls.Add(tile);
        }

        // ====================================================================
        //  اطلاع‌رسانی
        // ====================================================================

        private Control BuildNotifyPage()
        {
            // The notification page shows a channel status card with send buttons above a filtered
            // history of sent messages.
            var green = Color.FromArgb(22, 163, 74);
            var channelsCard = CheckFormKit.Card("کانال\u200Cها و یادآوری خودکار", null, green);
            var channelsBody = CheckFormKit.CardBody(channelsCard);
            channelsBody.Padding = new Padding(14, 4, 14, 6);
            lblChannels = new Label
            {
                Dock = DockStyle.Fill, Font = CheckFormKit.Regular(9F), ForeColor = CheckFormKit.Ink,
                RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.TopLeft
            };
            var buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom, Height = 48, FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes, BackColor = Color.White
            };
            var sendToday = new KitButton("ارسال یادآوری\u200Cهای امروز", null, "\uEA8F", true, green) { Width = 220 };
            sendToday.Click += (s, e) => SendTodayNow();
            var sendOverdue = new KitButton("پیام به همه معوق\u200Cها", null, "\uE7BA", false, green) { Width = 190 };
            sendOverdue.Click += (s, e) => SendOverdueNow();
            var history = new KitButton("متن پیام\u200Cها و تنظیمات", null, "\uE713", false, green) { Width = 200 };
            // The message texts are edited in the installment settings dialog, so this button
            // opens the same dialog as the banner's settings button.
            history.Click += (s, e) => OpenSettings();
            buttons.Controls.AddRange(new Control[] { sendToday, sendOverdue, history });
            channelsBody.Controls.Add(lblChannels);
            channelsBody.Controls.Add(buttons);

            var histCard = CheckFormKit.Card("سابقه پیام\u200Cهای اقساط", null, green);
            var histBody = CheckFormKit.CardBody(histCard);
            var bar = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 50, FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes,
                BackColor = Color.White, Padding = new Padding(10, 4, 10, 0)
            };
            // These date boxes are filled with a report range in OnLoad; FillNotify falls back to
            // its own range when a box does not parse.
            mskNotifyFrom = InstallmentUi.DateBox();
            mskNotifyTo = InstallmentUi.DateBox();
            var fromP = new Panel { Width = 130, Height = 42, BackColor = Color.White };
            var toP = new Panel { Width = 130, Height = 42, BackColor = Color.White };
            fromP.Controls.Add(mskNotifyFrom);
            toP.Controls.Add(mskNotifyTo);
            FieldStyler.DecorateFramed(mskNotifyFrom, new Rectangle(0, 2, 130, 38), 38);
            FieldStyler.DecorateFramed(mskNotifyTo, new Rectangle(0, 2, 130, 38), 38);
            var show = new KitButton("نمایش", null, "\uE72C", false, green) { Width = 100 };
            show.Click += (s, e) => FillNotify();
            bar.Controls.AddRange(new Control[]
            {
                new Label { Text = "از تاریخ:", AutoSize = true, Margin = new Padding(4, 14, 4, 0) }, fromP,
                new Label { Text = "تا تاریخ:", AutoSize = true, Margin = new Padding(12, 14, 4, 0) }, toP, show
            });
            grdNotify = CheckFormKit.Grid();
            InstallmentUi.NumberColumn(grdNotify, "clmTime", "زمان", 120);
            CheckFormKit.AddColumn(grdNotify, "clmCustomer", "مشتری", 170);
            InstallmentUi.NumberColumn(grdNotify, "clmKind", "نوع پیام", 130);
            InstallmentUi.NumberColumn(grdNotify, "clmNo", "قسط", 50);
            InstallmentUi.NumberColumn(grdNotify, "clmChannel", "کانال", 90);
            InstallmentUi.NumberColumn(grdNotify, "clmPhone", "شماره", 110);
            InstallmentUi.NumberColumn(grdNotify, "clmState", "وضعیت", 150);
            CheckFormKit.AddColumn(grdNotify, "clmText", "متن / خطا", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // Double-clicking a history row shows the full message body, with any error text
            // appended after a blank line.
            grdNotify.CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex < 0) return;
                var h = grdNotify.Rows[e.RowIndex].Tag as InstallmentNotifyRow;
                if (h != null) AppMessageBox.Show(this,
                    clsDigits.Convert(h.Body + (string.IsNullOrEmpty(h.Error) ? "" : "\n\nخطا: " + h.Error)),
                    "متن پیام", MessageBoxButtons.OK, MessageBoxIcon.Information);
            };
            histBody.Controls.Add(grdNotify);
            histBody.Controls.Add(bar);
            // The grid is brought to the front so the top-docked date bar is laid out before it
            // and the grid takes the area that is left.
            grdNotify.BringToFront();

            // The channel card gets a fixed 220 pixels and the history card the rest.
            var page = new TableLayoutPanel
            {
                BackColor = CheckFormKit.PageBack, ColumnCount = 1, RowCount = 2, Margin = new Padding(0),
                ColumnStyles = { new ColumnStyle(SizeType.Percent, 100F) },
                RowStyles = { new RowStyle(SizeType.Absolute, 220F), new RowStyle(SizeType.Percent, 100F) }
            };
            channelsCard.Margin = new Padding(0, 4, 0, 6);
            page.Controls.Add(channelsCard, 0, 0);
            page.Controls.Add(histCard, 0, 1);
            return page;
        }

        // ====================================================================
        //  بارگذاری
        // ====================================================================

        protected override void OnLoad(EventArgs e)
        {
            // The date range is set before the first Reload, so any FillNotify call reads filled
            // date boxes.
            if (!placed)
            {
                placed = true;
                clsDateInput.SetReportRange(mskNotifyFrom, mskNotifyTo);
                Reload();
            }
            base.OnLoad(e);
        }

        /// <summary>باز شدن فوری روی اقساط معوق.</summary>
        public bool StartWithOverdue { get; set; }

        /// <summary>
        /// Focus starts in the search box so typing filters at once.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            txtSearch.Focus();
            // BeginInvoke defers the overdue report until OnShown has returned and the form is on
            // screen; the report uses the plans loaded in OnLoad.
            if (StartWithOverdue)
                BeginInvoke((Action)(() => InstallmentReports.Overdue(this, plans, id => OpenPlan(id))));
        }

        private void Reload()
        {
            // Plan to keep selected: the pending selectPlanId first, then the current row, else
            // none. For example, after receiving a payment on plan 57, selectPlanId is 57 even if
            // the grid has since changed.
            long keep = selectPlanId > 0 ? selectPlanId : CurrentPlan == null ? 0 : CurrentPlan.PlanID;
            // Cleared so later reloads fall back to whichever row is current.
            selectPlanId = 0;
            try
            {
                settings = clsInstallment.LoadSettings();
                // Plans whose customer account the user may not use are dropped here, so they
                // appear in no grid, chart, report or bulk send.
                plans = clsInstallment.LoadAll().Where(p => clsAccess.CanUseAccount(p.CustomerID)).ToList();
                pays = clsInstallment.Payments(null);
            }
            catch (Exception ex)
            {
                // On failure the error is logged and shown in the footer, and the method returns
                // before the grid is refilled, so the earlier rows stay on screen.
                clsErrorLog.Write(ex, "بارگذاری مدیریت اقساط");
                SetMessage("اطلاعات اقساط خوانده نشد: " + ex.Message, true);
                return;
            }
            // If the kept plan no longer passes the current filter, for example a plan just
            // settled while the filter is "remaining balance", the filter switches to "all". The
            // combo handler then refills once, and FillPlans(keep) refills again with the kept
            // plan selected.
            if (keep > 0 && cmbStatus.SelectedIndex != 4)
            {
                var stillVisible = plans.FirstOrDefault(p => p.PlanID == keep);
                if (stillVisible != null && !Matches(stillVisible, cmbStatus.SelectedIndex)) cmbStatus.SelectedIndex = 4;
            }
            FillPlans(keep);
            // The visible dashboard or notification page is refreshed; hidden ones refill when
            // their tab is next shown.
            if (tabs.SelectedIndex == 1) FillDashboard();
            if (tabs.SelectedIndex == 3) FillNotify();

            // The footer summarises all loaded plans, not just the filtered grid: unsettled plan
            // count, total remaining, overdue as of DefaultInputDate, and the remaining amount of
            // unpaid rows due exactly today.
            var today = clsPublic.DefaultInputDate;
            SetMessage(clsDigits.Convert(string.Format("{0} پرونده   •   مانده اقساط {1}   •   معوق {2}   •   سررسید امروز {3}",
                plans.Count(p => !p.Settled),
                clsInstallment.Money(plans.Sum(p => p.Remaining)),
                clsInstallment.Money(plans.Sum(p => p.OverdueAmount(today))),
                clsInstallment.Money(plans.SelectMany(p => p.Rows).Where(r => !r.IsPaid && r.DueDate.Date == today).Sum(r => r.Remaining)))), false);
        }

        private void SetMessage(string text, bool error)
        {
            // Error text is shown in the danger colour; ordinary status uses the muted colour.
            lblMessage.Text = text;
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
        }

        // ====================================================================
        //  جدول پرونده‌ها و اقساط
        // ====================================================================

        private static bool Matches(InstallmentPlanInfo p, int status)
        {
            // The status value is the combo index; any value outside 0–3, including 4 and -1,
            // matches every plan.
            var today = clsPublic.DefaultInputDate;
            switch (status)
            {
                case 0: return !p.Settled;
                case 1: return p.OverdueCount(today) > 0;
                // Unpaid rows due from today through seven days ahead, both ends included. With
                // today as the 10th, a row due the 17th counts (7 days) but one due the 18th does
                // not; rows already past due are excluded.
                case 2: return p.Rows.Any(r => !r.IsPaid && r.DueDate.Date >= today && (r.DueDate.Date - today).TotalDays <= 7);
                case 3: return p.Settled;
                default: return true;
            }
        }

        private void FillPlans(long select = 0)
        {
            // Returns early when called before the plans grid exists.
            if (grdPlans == null) return;
            // Without an explicit plan to select, the current row's plan is kept.
            if (select == 0 && CurrentPlan != null) select = CurrentPlan.PlanID;
            // The query is trimmed and passed through InstallmentUi.Latin. A plan matches on a
            // case-insensitive substring of the customer name, a substring of the normalised
            // mobile, or an exact invoice or plan number. For example, "12" finds plan 12 but not
            // plan 120, yet it matches any mobile containing 12.
            string q = InstallmentUi.Latin((txtSearch.Text ?? "").Trim());
            var today = clsPublic.DefaultInputDate;
            var shown = plans.Where(p => Matches(p, cmbStatus.SelectedIndex)).Where(p =>
                q.Length == 0
                || (p.CustomerName ?? "").IndexOf(q, StringComparison.CurrentCultureIgnoreCase) >= 0
                || InstallmentUi.Latin(p.CustomerMob ?? "").Contains(q)
                || p.InvoiceNumber.ToString(CultureInfo.InvariantCulture) == q
                || p.PlanNumber.ToString(CultureInfo.InvariantCulture) == q).ToList();

            // The loading flag holds through the rebuild, so SelectionChanged does not call
            // FillRows for every added row.
            loading = true;
            grdPlans.Rows.Clear();
            int pick = -1;
            foreach (var p in shown)
            {
                var next = p.NextOpen;
                decimal over = p.OverdueAmount(today);
                // The values are in the grid's column order, from plan number through status;
                // adding a column means inserting its value at the same position.
                int i = grdPlans.Rows.Add(
                    clsDigits.Convert(p.PlanNumber.ToString()), (p.CustomerName ?? "").Trim(), clsDigits.Convert(p.InvoiceNumber.ToString()),
                    clsInstallment.Date(p.PlanDate),
                    clsDigits.Convert(p.PaidCount + " از " + p.Rows.Count),
                    clsInstallment.Money(p.Rows.Sum(r => r.Amount)), clsInstallment.Money(p.PaidTotal), clsInstallment.Money(p.Remaining),
                    over > 0 ? clsInstallment.Money(over) : "",
                    next == null ? "" : clsInstallment.Date(next.DueDate) + " • " + clsInstallment.Money(next.Remaining),
                    p.StatusText(today));
                var row = grdPlans.Rows[i];
                row.Tag = p;
                // Status colour priority: settled first, then any overdue amount, then a next
                // installment due today, else the normal ink colour.
                Color color = p.Settled ? InstallmentUi.PaidColor
                    : over > 0 ? InstallmentUi.OverdueColor
                    : next != null && next.DueDate.Date == today ? InstallmentUi.TodayColor
                    : CheckFormKit.Ink;
                row.Cells["clmStatus"].Style.ForeColor = color;
                // The overdue column is always drawn in the overdue colour; cells with nothing
                // overdue are empty.
                row.Cells["clmOverdue"].Style.ForeColor = InstallmentUi.OverdueColor;
                if (p.PlanID == select) pick = i;
            }
            // The side label totals only the plans that passed the filter and search.
            lblPlanSide.Text = clsDigits.Convert(string.Format("{0} پرونده   •   جمع مانده {1}   •   معوق {2}",
                shown.Count, clsInstallment.Money(shown.Sum(p => p.Remaining)), clsInstallment.Money(shown.Sum(p => p.OverdueAmount(today)))));
            grdPlans.ClearSelection();
            if (grdPlans.Rows.Count > 0)
            {
                // Falls back to the first row when the wanted plan was filtered out. CurrentCell
                // is set as well as Selected, because CurrentPlan reads CurrentRow, which only
                // follows the current cell.
                int at = pick >= 0 ? pick : 0;
                grdPlans.Rows[at].Selected = true;
                grdPlans.CurrentCell = grdPlans.Rows[at].Cells["clmCustomer"];
            }
            loading = false;
            // FillRows is called directly because selection events were ignored during the
            // rebuild; with an empty grid it shows the "no plan selected" text.
            FillRows();
        }

        /// <summary>
        /// Null when the grid is not built yet, no row is current, or the row Tag is not a plan.
        /// </summary>
        private InstallmentPlanInfo CurrentPlan
        {
            get { return grdPlans == null || grdPlans.CurrentRow == null ? null : grdPlans.CurrentRow.Tag as InstallmentPlanInfo; }
        }

        private void FillRows()
        {
            // The row grid is cleared first, so with no plan current it stays empty.
            grdRows.Rows.Clear();
            var plan = CurrentPlan;
            if (plan == null)
            {
                lblPlanInfo.Text = "پرونده\u200Cای انتخاب نشده است.";
                lblRowsSide.Text = "";
                return;
            }
            var today = clsPublic.DefaultInputDate;
            // Rows are listed by installment number, whatever order the plan holds them in.
            foreach (var r in plan.Rows.OrderBy(x => x.RowNo))
            {
                // Penalty is computed as of DefaultInputDate and left blank when it is zero.
                decimal pen = r.PenaltyOn(today);
                // The paid column is capped at the row amount, so an overpaid row shows its
                // amount. The remaining column is blank for paid rows.
                int i = grdRows.Rows.Add(clsDigits.Convert(r.RowNo.ToString()), clsInstallment.Date(r.DueDate), clsInstallment.WeekDay(r.DueDate),
                    clsInstallment.Money(r.Amount),
                    r.Paid > 0 ? clsInstallment.Money(Math.Min(r.Paid, r.Amount)) : "",
                    r.IsPaid ? "" : clsInstallment.Money(r.Remaining),
                    InstallmentUi.DaysText(r, today), pen > 0 ? clsInstallment.Money(pen) : "", r.Note);
                var grid = grdRows.Rows[i];
                grid.Tag = r;
                grid.DefaultCellStyle.BackColor = InstallmentUi.StatusBack(r, today);
                grid.Cells["clmState"].Style.ForeColor = InstallmentUi.StatusColor(r, today);
            }
            grdRows.ClearSelection();
            lblRowsSide.Text = clsDigits.Convert((plan.CustomerName ?? "").Trim() + " • فاکتور " + plan.InvoiceNumber
                + " • دوبار کلیک روی قسط باز: تغییر سررسید و یادداشت");

            // The checkbox is set from code inside the loading flag so its handler does not save
            // the value back.
            loading = true;
            chkPlanNotify.Checked = plan.Notify;
            loading = false;

            // Lines of the plan details card; optional lines are added only when their data
            // exists, and digits are converted once at the end.
            var lines = new List<string>();
            lines.Add("شماره پرونده: " + plan.PlanNumber + "   •   تاریخ تبدیل: " + clsInstallment.Date(plan.PlanDate));
            lines.Add("فاکتور فروش " + plan.InvoiceNumber + "، مبلغ " + clsInstallment.Money(plan.InvoiceAmount));
            lines.Add("دریافت قبلی: " + clsInstallment.Money(plan.PriorPaid) + "   •   پیش\u200Cپرداخت: " + clsInstallment.Money(plan.PrePayment)
                + (plan.PrePayDocNumber > 0 ? " (سند " + plan.PrePayDocNumber + ")" : ""));
            lines.Add("مبلغ تقسیط: " + clsInstallment.Money(plan.Principal) + "   •   " + plan.InstallmentCount + " قسط " + plan.IntervalText);
            // The formula is appended only when Method equals 4 and a formula text exists.
            lines.Add("روش سود: " + plan.MethodText + (plan.Method == 4 && !string.IsNullOrEmpty(plan.Formula) ? " (" + plan.Formula + ")" : ""));
            // The interest document number, and the deferred-recognition note, appear only when an
            // interest document exists.
            lines.Add("سود کل: " + clsInstallment.Money(plan.TotalInterest) + (plan.InterestDocNumber > 0 ? " (سند " + plan.InterestDocNumber + (plan.DeferInterest ? "، تحقق هنگام دریافت" : "") + ")" : ""));
            lines.Add("جمع اقساط: " + clsInstallment.Money(plan.Rows.Sum(r => r.Amount)) + "   •   پرداخت\u200Cشده: " + clsInstallment.Money(plan.PaidTotal)
                + "   •   مانده: " + clsInstallment.Money(plan.Remaining));
            // An empty penalty text means no line is added.
            string penalty = InstallmentPrint.PenaltyText((InstallmentPenalty)plan.PenaltyMode, plan.PenaltyValue, plan.GraceDays);
            if (penalty.Length > 0) lines.Add(penalty);
            if (!string.IsNullOrWhiteSpace(plan.Guarantee)) lines.Add("ضمانت / توضیحات: " + plan.Guarantee.Trim());
            var person = InstallmentPersonFields.For(plan.CustomerID);
            // Extra customer fields come in as key and value pairs and are joined on a single
            // line.
            if (person.Count > 0) lines.Add("مشخصات مشتری: " + string.Join("   •   ", person.Select(c => c.Key + ": " + c.Value).ToArray()));
            // Line breaks in the plan notes are replaced with separators so the history stays on
            // one line of the card.
            if (!string.IsNullOrWhiteSpace(plan.Notes)) lines.Add("سابقه: " + plan.Notes.Trim().Replace("\n", " | "));
            lblPlanInfo.Text = clsDigits.Convert(string.Join(Environment.NewLine, lines.ToArray()));
        }

        private void ShowCustomerPlans(string name)
        {
            // Shows the plans tab with the "all" filter and the customer's name as the search.
            // Each change fires its own handler, which calls FillPlans, so no explicit refill is
            // needed here.
            tabs.SelectedIndex = 0;
            cmbStatus.SelectedIndex = 4;
            txtSearch.Text = (name ?? "").Trim();
            txtSearch.Focus();
        }

        private void OpenPlan(long planId)
        {
            // An id not in the loaded list only switches the tab.
            tabs.SelectedIndex = 0;
            var row = plans.FirstOrDefault(x => x.PlanID == planId);
            if (row == null) return;
            // Clearing the search and widening the filter ensure the plan is shown;
            // FillPlans(planId) then selects it even if the handlers already refilled with another
            // selection.
            txtSearch.Text = "";
            if (!Matches(row, cmbStatus.SelectedIndex)) cmbStatus.SelectedIndex = 4;
            FillPlans(planId);
        }

        // ====================================================================
        //  فرم‌ها و عملیات
        // ====================================================================

        private void NewPlan(long invoiceId)
        {
            // A positive return value means a plan was created. The filter is set to "remaining
            // balance" and Reload selects the new plan, widening the filter to "all" if the new
            // plan does not match.
            if (!clsAccess.Demand("inv.installment.new", this)) return;
            long planId = InstallmentLauncher.OpenNew(this, invoiceId);
            if (planId > 0)
            {
                selectPlanId = planId;
                cmbStatus.SelectedIndex = 0;
                Reload();
            }
        }

        private void Receive()
        {
            var plan = CurrentPlan;
            if (plan == null) return;
            // Settled plans are refused before the permission check, so a user without receive
            // permission still sees this message.
            if (plan.Settled)
            {
                AppMessageBox.Show(this, "همه اقساط این پرونده پرداخت شده است.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!clsAccess.Demand("inv.installment.receive", this)) return;
            using (var f = new frmInstallmentReceive(plan.PlanID))
            {
                // Only a confirmed dialog reloads; the plan is selected again afterwards.
                if (f.ShowDialog(this) == DialogResult.OK)
                {
                    selectPlanId = plan.PlanID;
                    Reload();
                }
            }
        }

        private void EditInstallment(InstallmentInfo r)
        {
            if (r == null) return;
            // Paid rows cannot have their due date or note changed. Unpaid rows are changed with
            // the same permission used to create plans.
            if (r.IsPaid)
            {
                AppMessageBox.Show(this, "این قسط پرداخت شده است.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!clsAccess.Demand("inv.installment.new", this)) return;
            // The box is prefilled with the current due date in Persian form; cancelling returns
            // null and leaves the row unchanged.
            string input = AppInputBox.Show(this, "تغییر سررسید قسط " + r.RowNo,
                clsDigits.Convert("سررسید تازه قسط " + r.RowNo + " (مثل ۱۴۰۵/۰۹/۱۵):"), clsPublic.ConvertEnglishDateToPersianDate(r.DueDate));
            if (input == null) return;
            DateTime due;
            if (!InstallmentUi.ParsePersianDate(input, out due))
            {
                AppMessageBox.Show(this, "تاریخ درست نیست.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // An existing note is offered as it stands. When there is no note and the date was
            // moved, a suggested note recording the old due date is offered instead; an unchanged
            // date with no note offers the empty note.
            string note = AppInputBox.Show(this, "یادداشت قسط " + r.RowNo,
                "یادداشت (مثلاً «تمدید با درخواست مشتری»):",
                !string.IsNullOrEmpty(r.Note) || due == r.DueDate.Date
                    ? r.Note : "تمدید سررسید از " + clsPublic.ConvertEnglishDateToPersianDate(r.DueDate));
            // Cancelling the note box keeps the old note but still saves the new due date.
            if (note == null) note = r.Note;
            clsInstallment.UpdateInstallment(r.InstallmentID, due, note);
            selectPlanId = r.PlanID;
            Reload();
        }

        private void DeleteCurrent()
        {
            var plan = CurrentPlan;
            if (plan == null) return;
            if (!clsAccess.Demand("inv.installment.delete", this)) return;
            // A plan with any received amount cannot be deleted here; the message points the user
            // to the payments report to remove those receipts first.
            if (plan.Rows.Any(r => r.Paid > 0))
            {
                AppMessageBox.Show(this, "برای این پرونده قسط دریافت شده است و حذف نمی\u200Cشود. اگر لازم است، اول سندهای دریافت اقساط را از گزارش «دریافت\u200Cهای اقساط» پیدا و حذف کنید.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            string message = string.Format("پرونده اقساط شماره {0} ({1}، فاکتور {2}) حذف شود؟\nسند سود آن ({3}) هم حذف می\u200Cشود؛ پیش\u200Cپرداخت به\u200Cعنوان دریافت فاکتور می\u200Cماند و مانده فاکتور بدهکار شخص است.",
                plan.PlanNumber, (plan.CustomerName ?? "").Trim(), plan.InvoiceNumber, clsInstallment.Money(plan.TotalInterest));
            // The default button is No (Button2), so pressing Enter does not delete.
            if (AppMessageBox.Show(this, clsDigits.Convert(message), "حذف پرونده اقساط", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            string problem = null;
            // The lambda stores DeletePlan's problem text and reports success only when it is
            // null. The text is shown only when Db.Save returns false and a problem was recorded;
            // Reload runs in every case.
            if (!Db.Save(() => { problem = clsInstallment.DeletePlan(plan.PlanID); return problem == null; })
                && problem != null)
                AppMessageBox.Show(this, problem, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            Reload();
        }

        private void OpenInvoice()
        {
            var plan = CurrentPlan;
            if (plan == null) return;
            // Opens the plan's sales invoice in view mode.
            clsDocumentOpener.OpenInvoice(this, plan.InvoiceID, frmCustomerReport.DocumentAction.View, "فاکتور فروش " + plan.InvoiceNumber);
        }

        private void OpenSettings()
        {
            // Reloads only after a confirmed dialog, so changed settings reach the notify page and
            // later reminders.
            using (var f = new frmInstallmentSettings())
                if (f.ShowDialog(this) == DialogResult.OK) Reload();
        }

        private void RemindCurrent()
        {
            var plan = CurrentPlan;
            if (plan == null) return;
            if (!clsAccess.Demand("inv.installment.notify", this)) return;
            var today = clsPublic.DefaultInputDate;
            // The target row is the selected row in the installments grid when it is unpaid, else
            // the earliest overdue row, else the next open row. SelectedRows is checked because
            // FillRows clears the selection while a current row may remain. For example, with
            // nothing selected and rows 3 and 4 overdue, row 3 is used.
            var row = grdRows.CurrentRow != null && grdRows.SelectedRows.Count > 0 ? grdRows.CurrentRow.Tag as InstallmentInfo : null;
            if (row == null || row.IsPaid)
                row = plan.Rows.Where(r => r.IsOverdue(today)).OrderBy(r => r.DueDate).FirstOrDefault()
                    ?? plan.NextOpen;
            if (row == null)
            {
                AppMessageBox.Show(this, "قسط بازی برای یادآوری نیست.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The message kind and default text are built from the settings for this row and date;
            // the user may edit the text, and an empty answer or cancel sends nothing.
            var kind = clsInstallmentNotify.KindFor(row, today);
            string body = clsInstallmentNotify.Text(settings, kind, plan, row, today, 0);
            string answer = AppInputBox.Show(this, "یادآوری قسط " + row.RowNo + " به " + (plan.CustomerName ?? "").Trim(),
                "متن پیام (قابل ویرایش):", body);
            if (string.IsNullOrWhiteSpace(answer)) return;
            Cursor = Cursors.WaitCursor;
            clsInstallmentNotify.Result result;
            try
            {
                // Sent as a Manual message with the edited text. The finally block restores the
                // cursor even if Send throws, and the exception still propagates.
                result = clsInstallmentNotify.Send(settings, plan, row, InstallmentNotifyKind.Manual, answer, today, true, 0);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            // Queued messages list their channels; otherwise the returned problem, or a generic
            // failure, is shown. The information icon is used when anything was queued or any
            // channel was reported.
            string report = result.Queued > 0
                ? "پیام در صف ارسال قرار گرفت: " + string.Join("، ", result.Channels.ToArray())
                : (result.Problem ?? "ارسال نشد.");
            AppMessageBox.Show(this, report, "یادآوری قسط", MessageBoxButtons.OK,
                result.Queued > 0 || result.Channels.Count > 0 ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
        }

        private void SendTodayNow()
        {
            if (!clsAccess.Demand("inv.installment.notify", this)) return;
            // clsInstallmentNotify.DueToday picks the reminders for this date from the plans and
            // settings; nothing is sent unless the user confirms the count.
            var today = DateTime.Today;
            var due = clsInstallmentNotify.DueToday(settings, today, plans);
            if (due.Count == 0)
            {
                AppMessageBox.Show(this, "امروز یادآوری فرستاده\u200Cنشده\u200Cای نیست (قبل از سررسید، روز سررسید و معوق\u200Cها بر اساس تنظیمات).", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (AppMessageBox.Show(this, clsDigits.Convert(due.Count + " یادآوری امروز فرستاده شود؟"), Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            SendMany(due.Select(d => new KeyValuePair<InstallmentInfo, InstallmentNotifyKind>(d.Row, d.Kind)).ToList());
        }

        private void SendOverdueNow()
        {
            if (!clsAccess.Demand("inv.installment.notify", this)) return;
            var today = clsPublic.DefaultInputDate;
            // Only plans with reminders enabled take part, and each contributes at most its
            // earliest overdue row. A plan with three overdue installments therefore gets one
            // message, about the oldest.
            var rows = plans.Where(p => p.Notify).Select(p =>
                    p.Rows.Where(r => r.IsOverdue(today)).OrderBy(r => r.DueDate).FirstOrDefault())
                .Where(r => r != null).ToList();
            if (rows.Count == 0)
            {
                AppMessageBox.Show(this, "قسط معوقی نیست.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (AppMessageBox.Show(this, clsDigits.Convert("به " + rows.Count + " مشتری دارای قسط معوق پیام فرستاده شود؟"), Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            SendMany(rows.Select(r => new KeyValuePair<InstallmentInfo, InstallmentNotifyKind>(r, InstallmentNotifyKind.Overdue)).ToList());
        }

        /// <summary>
        /// The settings and date are copied into locals before the task starts, so the background
        /// loop works from one snapshot even if Reload replaces settings meanwhile.
        /// </summary>
        private void SendMany(List<KeyValuePair<InstallmentInfo, InstallmentNotifyKind>> items)
        {
            var setting = settings;
            var now = DateTime.Today;
            SetMessage(clsDigits.Convert("در حال ثبت " + items.Count + " پیام در صف ارسال..."), false);
            Cursor = Cursors.WaitCursor;
            Task.Factory.StartNew(() =>
            {
                // Each item counts as queued or failed; an exception is logged and counted as a
                // failure, and the loop moves on to the next item.
                int queued = 0, failed = 0;
                foreach (var item in items)
                    try
                    {
                        var res = clsInstallmentNotify.Send(setting, item.Key.Plan, item.Key, item.Value, null, now, false, 0);
                        if (res.Queued > 0) queued++;
                        else failed++;
                    }
                    catch (Exception ex)
                    {
                        failed++;
                        clsErrorLog.Write(ex, "ارسال گروهی یادآوری اقساط");
                    }
                return new[] { queued, failed };
            }).ContinueWith(t =>
            {
                Cursor = Cursors.Default;
                if (IsDisposed) return;
                // The continuation runs on the UI thread through the captured synchronization
                // context. It returns if the form is gone, counts every item as failed if the task
                // faulted, colours the footer as an error when any item failed, and refreshes the
                // history.
                var result = t.IsFaulted ? new[] { 0, items.Count } : t.Result;
                SetMessage(clsDigits.Convert(result[0] + " پیام در صف ارسال قرار گرفت"
                    + (result[1] > 0 ? "؛ " + result[1] + " مورد کانال ارسال نداشت (سابقه را ببینید)" : "") + "."), result[1] > 0);
                FillNotify();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        // ====================================================================
        //  داشبورد و اطلاع‌رسانی
        // ====================================================================

        private void FillDashboard()
        {
            // Returns early when the charts do not exist.
            if (flowChart == null) return;
            var today = clsPublic.DefaultInputDate;
            var monthStart = clsDateInput.MonthStart(today);
            // The current Persian month is the half-open range from monthStart up to, but not
            // including, the start of the next month.
            var monthEnd = InstallmentCalc.AddPersianMonths(monthStart, 1);
            var rows = plans.SelectMany(p => p.Rows).ToList();

            decimal open = rows.Sum(r => r.Remaining);
            decimal over = rows.Where(r => r.IsOverdue(today)).Sum(r => r.Remaining);
            var monthRows = rows.Where(r => r.DueDate >= monthStart && r.DueDate < monthEnd).ToList();
            decimal monthDue = monthRows.Sum(r => r.Amount);
            // Month collection counts only payments with Live set and Kind equal to 1 whose date
            // falls inside the current month.
            decimal monthCollected = pays.Where(p => p.Live && p.Kind == 1
                && p.PayDate >= monthStart && p.PayDate < monthEnd).Sum(p => p.Amount);

            dashValue[0].Text = clsInstallment.Money(open);
            dashNote[0].Text = clsDigits.Convert(plans.Count(p => !p.Settled) + " پرونده جاری، "
                + rows.Count(r => !r.IsPaid) + " قسط باز");
            dashValue[1].Text = clsInstallment.Money(over);
            // The overdue note adds overdue as a share of all remaining, to one decimal place. For
            // example, 2,500,000 overdue out of 10,000,000 remaining gives 25%. The share is
            // omitted when nothing remains.
            dashNote[1].Text = clsDigits.Convert(rows.Count(r => r.IsOverdue(today)) + " قسط از "
                + plans.Count(p => p.OverdueCount(today) > 0) + " پرونده"
                + (open > 0 ? "، " + Math.Round(over * 100 / open, 1).ToString("0.#", CultureInfo.InvariantCulture) + "٪ مانده" : ""));
            dashValue[2].Text = clsInstallment.Money(monthDue);
            decimal monthOpen = monthRows.Sum(r => r.Remaining);
            dashNote[2].Text = clsDigits.Convert(monthRows.Count + " قسط، باز " + clsInstallment.Money(monthOpen));
            dashValue[3].Text = clsInstallment.Money(monthCollected);
            // Collection rate for this month is the amount due minus what is still open, over the
            // amount due. For example, 8,000,000 due with 2,000,000 open gives 75%. The note is
            // blank when nothing falls due this month.
            dashNote[3].Text = monthDue > 0
                ? clsDigits.Convert("وصول از سررسید ماه: " + Math.Round((monthDue - monthOpen) * 100 / monthDue, 0).ToString("0", CultureInfo.InvariantCulture) + "٪")
                : "";

            // سررسید و وصول ۶ ماه گذشته تا ۶ ماه آینده
            var months = new List<ChartPoint>();
            // The range runs from six months before the current month to the day before the month
            // six ahead. The current month is marked and labelled, and Persian month 1 shows its
            // year as a divider.
            foreach (var m in InstallmentReports.MonthRows(plans, pays, InstallmentCalc.AddPersianMonths(monthStart, -6),
                         InstallmentCalc.AddPersianMonths(monthStart, 6).AddDays(-1)))
                months.Add(new ChartPoint
                {
                    Label = InstallmentReports.MonthName(m.Start), Values = new[] { m.Due, m.PaidOfDue, m.Collected },
                    Mark = m.Start == monthStart,
                    Sub = m.Start == monthStart ? "ماه جاری" : new PersianCalendar().GetMonth(m.Start) == 1 ? new PersianCalendar().GetYear(m.Start).ToString(CultureInfo.InvariantCulture) : "",
                    Tip = m.Month + Environment.NewLine + "سررسید: " + clsInstallment.Money(m.Due) + " (" + m.Count + " قسط)" + Environment.NewLine
                        + "پرداخت\u200Cشده از همین اقساط: " + clsInstallment.Money(m.PaidOfDue) + Environment.NewLine
                        + "باز: " + clsInstallment.Money(m.Open) + Environment.NewLine
                        + "کل دریافتی ماه: " + clsInstallment.Money(m.Collected)
                });
            // Series order must match each point's Values order: due, paid of due, collected.
            flowChart.SetData(new List<ChartSeries>
            {
                new ChartSeries { Name = "سررسید", Color = Color.FromArgb(165, 180, 252) },
                new ChartSeries { Name = "پرداخت\u200Cشده از سررسید", Color = InstallmentUi.Accent },
                new ChartSeries { Name = "کل دریافتی ماه", Color = InstallmentUi.PaidColor }
            }, months);

            // وضعیت مبلغ اقساط
            decimal paid = rows.Sum(r => Math.Min(r.Paid, r.Amount));
            // Donut buckets: paid (capped per row at its amount), overdue, unpaid rows due within
            // the next 0–30 days, and the rest. "Later" is clamped at zero, slices with no value
            // are dropped, and the centre shows paid as a share of paid plus open; for example,
            // 6,000,000 paid and 4,000,000 open gives 60%.
            decimal soon = rows.Where(r => !r.IsPaid && r.DueDate.Date >= today && (r.DueDate.Date - today).TotalDays <= 30).Sum(r => r.Remaining);
            decimal later = open - over - soon;
            decimal total = paid + open;
            donut.SetSlices(new List<DonutSlice>
            {
                new DonutSlice { Label = "پرداخت\u200Cشده", Value = paid, ValueText = clsInstallment.Money(paid), Color = InstallmentUi.PaidColor },
                new DonutSlice { Label = "معوق", Value = over, ValueText = clsInstallment.Money(over), Color = InstallmentUi.OverdueColor },
                new DonutSlice { Label = "سررسید تا ۳۰ روز", Value = soon, ValueText = clsInstallment.Money(soon), Color = InstallmentUi.TodayColor },
                new DonutSlice { Label = "آینده", Value = Math.Max(0, later), ValueText = clsInstallment.Money(Math.Max(0, later)), Color = Color.FromArgb(165, 180, 252) }
            }.Where(s => s.Value > 0).ToList(),
                total > 0 ? clsDigits.Convert(Math.Round(paid * 100 / total, 0).ToString("0", CultureInfo.InvariantCulture) + "٪") : "", "وصول\u200Cشده");

            // سن بدهی اقساط معوق
            var late = InstallmentReports.Rows(plans, today).Where(r => r.Row.IsOverdue(today)).ToList();
            // Aging buckets 1 to 4 each sum the remaining amount of overdue rows with that
            // AgingIndex; index 0 of AgingNames is not charted.
            aging.SetData(Enumerable.Range(1, 4).Select(i => new StatBucket
            {
                Label = InstallmentReports.AgingNames[i], Value = late.Where(r => r.AgingIndex == i).Sum(r => r.Remaining),
                Title = InstallmentReports.AgingNames[i] + " (" + late.Count(r => r.AgingIndex == i) + " قسط)"
            }).ToList());

            // بیشترین مانده
            var customers = InstallmentReports.CustomerRows(plans, today).Where(c => c.Remaining > 0).ToList();
            // Each customer's share is taken from the total remaining of the listed customers, to
            // one decimal place.
            decimal sum = customers.Sum(c => c.Remaining);
            // The local rank counter hides the rank field, hence this.rank below. ToList runs the
            // Select at once, so ranks are numbered 1 to n in the order CustomerRows returns.
            int rank = 0;
            this.rank.SetRows(customers.Select(c => new RankRow
            {
                Tag = c, Name = c.Customer, Rank = ++rank,
                Sub = clsDigits.Convert(c.Mobile + (c.Overdue > 0 ? "   •   معوق " + clsInstallment.Money(c.Overdue) : "")),
                ValueText = clsInstallment.Money(c.Remaining),
                ShareText = sum > 0 ? clsDigits.Convert(Math.Round(c.Remaining * 100 / sum, 1).ToString("0.#", CultureInfo.InvariantCulture) + "٪") : "",
                Value = c.Remaining,
                Tip = clsDigits.Convert(c.Customer + Environment.NewLine + "مانده: " + clsInstallment.Money(c.Remaining) + Environment.NewLine
                    + "معوق: " + clsInstallment.Money(c.Overdue) + Environment.NewLine + "قسط بعدی: " + c.NextDue)
            }).ToList(), true);
        }

        private void FillNotify()
        {
            // Returns while the grid is missing or no settings have loaded yet.
            if (grdNotify == null || settings == null) return;
            var channels = new List<string>();
            MessengerSettings messenger = null;
            TblSmsSetting sms = null;
            // Failures reading messenger or SMS settings are swallowed; the null that remains
            // makes those channels show as not configured.
            try { messenger = clsMessenger.Load(); } catch (Exception) { }
            try { sms = Db.Read(db => db.TblSmsSettings.FirstOrDefault()); } catch (Exception) { }
            Func<bool, string> onOff = b => b ? "فعال" : "خاموش";
            // Channel card lines: automatic reminder schedule, reminder rules, each channel's
            // readiness, then whether messages go to all ready channels or only the first.
            channels.Add("یادآوری خودکار: " + (settings.NotifyEnabled
                ? "روشن، هر روز بعد از ساعت " + settings.SendHour + " از هر کامپیوتری که برنامه باز است"
                : "خاموش (در تنظیمات اقساط روشن کنید)"));
            channels.Add("قوانین: " + settings.DaysBefore + " روز قبل از سررسید، روز سررسید: " + onOff(settings.OnDueDay)
                + "، معوق: " + (settings.NotifyOverdue ? "هر " + settings.OverdueEvery + " روز تا " + settings.OverdueMax + " بار" : "خاموش")
                + "   •   رسید دریافت قسط: " + onOff(settings.ReceiptThanks));
            // A channel shows as ready only when it is enabled in the installment settings and its
            // own configuration is present.
            channels.Add("پیامک: " + (!settings.NotifySms ? "خاموش"
                : sms != null && clsSms.MissingSettings(sms) == null ? "آماده" : "مشخصات سامانه پیامک وارد نشده است"));
            channels.Add("بله: " + (!settings.NotifyBale ? "خاموش"
                : messenger != null && messenger.HasBot(MessengerChannel.Bale) ? "آماده (فقط مشتریانی که ربات را شروع کرده\u200Cاند)" : "توکن ربات بله ثبت نشده است"));
            channels.Add("تلگرام: " + (!settings.NotifyTelegram ? "خاموش"
                : messenger != null && messenger.HasBot(MessengerChannel.Telegram) ? "آماده (فقط مشتریانی که ربات را شروع کرده\u200Cاند)" : "توکن ربات تلگرام ثبت نشده است"));
            channels.Add("واتس\u200Cاپ: " + (!settings.NotifyWhatsApp ? "خاموش"
                : messenger != null && messenger.WhatsAppTemplate != null ? "آماده (سامانه " + messenger.WhatsAppTemplate.Title + ")"
                : "سامانه واتس\u200Cاپ انتخاب نشده؛ ارسال دستی از «ارسال یادآوری» گفتگوی واتس\u200Cاپ را باز می\u200Cکند"));
            channels.Add(settings.NotifyAllChannels ? "هر پیام در همه کانال\u200Cهای آماده فرستاده می\u200Cشود."
                : "هر پیام فقط در اولین کانال آماده (بله، تلگرام، واتس\u200Cاپ، پیامک) فرستاده می\u200Cشود.");
            lblChannels.Text = clsDigits.Convert(string.Join(Environment.NewLine, channels.ToArray()));

            DateTime from;
            // When a date box does not parse, "from" falls back to the start of the current month
            // and "to" to DefaultInputDate.
            if (!InstallmentUi.ReadDate(mskNotifyFrom, out from)) from = clsDateInput.MonthStart(clsPublic.DefaultInputDate);
            DateTime to;
            if (!InstallmentUi.ReadDate(mskNotifyTo, out to)) to = clsPublic.DefaultInputDate;
            List<InstallmentNotifyRow> rows;
            // The upper bound passed is midnight after the chosen end day, so messages later on
            // that day fall before it. On failure the error is logged and the previous rows stay
            // in the grid.
            try { rows = clsInstallmentNotify.History(from, to.AddDays(1)); }
            catch (Exception ex) { clsErrorLog.Write(ex, "سابقه پیام\u200Cهای اقساط"); return; }
            grdNotify.Rows.Clear();
            foreach (var n in rows)
            {
                int i = grdNotify.Rows.Add(
                    clsDigits.Convert(clsPublic.ConvertEnglishDateToPersianDate(n.CreatedAt) + " " + n.CreatedAt.ToString("HH:mm", CultureInfo.InvariantCulture)),
                    (n.CustomerName ?? "").Trim(), clsInstallmentNotify.KindName(n.Kind),
                    n.RowNo > 0 ? clsDigits.Convert(n.RowNo.ToString()) : "",
                    clsInstallmentNotify.ChannelName(n.Channel), clsDigits.Convert(n.Phone ?? ""),
                    clsInstallmentNotify.StateName(n.State),
                    clsDigits.Convert(string.IsNullOrEmpty(n.Error) ? (n.Body ?? "").Replace("\n", " ") : n.Error));
                var g = grdNotify.Rows[i];
                g.Tag = n;
                // State 2 uses the paid colour, state 1 the due-today colour, and any other state
                // the overdue colour.
                g.Cells["clmState"].Style.ForeColor = n.State == 2 ? InstallmentUi.PaidColor : n.State == 1 ? InstallmentUi.TodayColor : InstallmentUi.OverdueColor;
            }
            grdNotify.ClearSelection();
        }

        // ====================================================================
        //  کلیدها
        // ====================================================================

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The form sees these keys before the focused control does. F5, Ctrl+N, Ctrl+F and Esc
            // work on every tab; F2 and F4 act only on the plans tab and otherwise pass through to
            // the base handler, and F4 also needs a current plan.
            switch (keyData)
            {
                case Keys.F5:
                    Reload();
                    return true;
                case Keys.F2:
                    if (tabs.SelectedIndex == 0) { Receive(); return true; }
                    break;
                case Keys.F4:
                    if (tabs.SelectedIndex == 0 && CurrentPlan != null) { InstallmentBooklet.PrintPlan(CurrentPlan.PlanID, true); return true; }
                    break;
                case Keys.Control | Keys.N:
                    NewPlan(0);
                    return true;
                case Keys.Control | Keys.F:
                    // Ctrl+F switches to the plans tab and selects the search text so typing
                    // replaces it.
                    tabs.SelectedIndex = 0;
                    txtSearch.Focus();
                    txtSearch.SelectAll();
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
