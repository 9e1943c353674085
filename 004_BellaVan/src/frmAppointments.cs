/*
 * Holds the appointments window: construction, the shared fields, the banner and six-tab layout,
 * shared control builders, the day page and side panel, loading, and keyboard handling. The tab
 * order set in BuildLayout is the index that ShowPage, ReloadCurrent, NewBooking and the key
 * handlers switch on. The fields placed and loading gate every refresh, so OnLoad and settings
 * changes can fill controls without firing their change handlers. Grid rows carry a private Row
 * holding a slot and/or booking, and RowKey with RestoreRow uses it to keep the cursor on the same
 * item across rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using BellaVan.Classes;
using BellaVan.Forms_Report;
using MaskedTextBox = ObvaVo.Windows.Forms.MaskedTextBox;

namespace BellaVan
{
    public partial class frmAppointments : frmJaltelin
    {
        public frmAppointments()
        {
            ModernFields = false;
            KeyPreview = true;
            Text = "مدیریت " + ApptText.Section;
            var wa = Screen.PrimaryScreen.WorkingArea;
            // Fits the window inside the screen's working area. On a 1280-wide area the width
            // becomes 1260 instead of 1340.
            ClientSize = new Size(Math.Min(1340, wa.Width - 20), Math.Min(900, wa.Height - 30));
            MinimumSize = new Size(1080, 680);
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            // The whole layout is built in the constructor. Data is loaded only later, in OnLoad.
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        #region Fields

        private ApptDayStrip dayStrip;
        private ApptBoard board;
        private Label[] dayValue = new Label[4];
        private Label[] dayNote = new Label[4];
        private Panel dayHost;
        private Label lblSideTitle, lblSideInfo, lblSideStatus;
        private FlowLayoutPanel sideButtons;
        private KitButton btnToggleView;
        /// <summary>
        /// Side panel buttons looked up by the keys used in BuildSide, which UpdateSide uses to
        /// show and hide them.
        /// </summary>
        private Dictionary<string, Control> sideButton = new Dictionary<string, Control>();
        /// <summary>
        /// True when the day tab shows grdDay instead of the board. The selection readers branch on
        /// it.
        /// </summary>
        private bool tableView;
        private StatsTabs tabs;
        private Panel host;
        private List<Control> pages = new List<Control>();
        private List<ApptProvider> providers = new List<ApptProvider>();
        /// <summary>
        /// placed becomes true on the first OnLoad and stays true. loading is true while controls
        /// are filled in code, and change handlers and Fill methods check it.
        /// </summary>
        private bool placed, loading;
        private ToolTip tips = new ToolTip();
        private Label lblMessage;

        private ComboBox cmbDayProvider;
        private MaskedTextBox mskDay;
        private DataGridView grdDay;
        private Label lblDaySide;

        private MaskedTextBox mskFrom, mskTo;
        private ComboBox cmbProvider;
        private ComboBox cmbStatus;
        private TextBox txtSearch;
        private DataGridView grdList;
        private Label lblListSide;
        private Label[] listValue = new Label[4], listNote = new Label[4];

        private MaskedTextBox mskCanFrom, mskCanTo;
        private ComboBox cmbCanProvider, cmbCanKind;
        private DataGridView grdCancel;
        private Label lblCancelSide;
        private Label[] canValue = new Label[4], canNote = new Label[4];

        private ComboBox cmbWaitProvider, cmbWaitState;
        private DataGridView grdWait;
        private Label lblWaitSide;

        private MaskedTextBox mskRepFrom, mskRepTo;
        private DataGridView grdStats, grdDays;
        private Label[] repValue = new Label[4], repNote = new Label[4];

        private MaskedTextBox mskMsgFrom, mskMsgTo;
        private DataGridView grdMsg;
        private Label lblMsgSide;

        /// <summary>
        /// Day to open the day tab on. It is read once in OnLoad and defaults to today.
        /// </summary>
        public DateTime? StartDay;
        private List<ApptBooking> listRows = new List<ApptBooking>();
        private List<ApptBooking> cancelRows = new List<ApptBooking>();
        private List<ApptWait> waitRows = new List<ApptWait>();

        #endregion

        #region Layout

        private void BuildLayout()
        {
            var accent = ApptUi.Accent;

            var banner = CheckFormKit.Banner(Text, "برنامه\u200Cی روز، رزروها، لغو و جایگزینی، لیست انتظار، گزارش و پیام\u200Cها" +
                "   •   Ctrl+N " + ApptText.Booking + " تازه   •   F5 بروزرسانی", "\ue787", accent);
            var tools = CheckFormKit.BannerTools(banner, 520);
            var widths = new[] { 120, 130, 190 };
            var texts = new[] { "بروزرسانی", "تنظیمات", ApptText.Booking + " تازه" };
            var keys = new[] { "F5", "", "Ctrl+N" };
            var glyphs = new[] { '\0', '\ue713', '\ue710' };
            // Parallel to widths, texts, keys and glyphs; a '\0' glyph means no glyph.
            var clicks = new Action[] { () => ReloadAll(), OpenSettings, () => NewBooking(null) };
            int tTop = CheckFormKit.BannerTop(tools), tx = 14;
            for (int i = 0; i < texts.Length; i++)
            {
                var b = new KitButton(texts[i], string.IsNullOrEmpty(keys[i]) ? null : keys[i],
                    glyphs[i] == '\0' ? "" : glyphs[i].ToString(), i == 2, accent);
                b.Width = widths[i]; b.SetBounds(tx, tTop, widths[i], 38);
                // Copies i into k so each handler keeps its own index. The loop variable is
                // shared, so without the copy every button would read 3 after the loop and fail on
                // the array.
                int k = i; b.Click += (s, e) => clicks[k]();
                tools.Controls.Add(b);
                tx += widths[i] + 8;
            }

            tabs = new StatsTabs { Dock = DockStyle.Fill, Margin = new Padding(0, 6, 0, 0) };
            host = new Panel { Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack, Margin = new Padding(0) };
            // The order of these calls fixes the tab indexes 0 to 5 that ReloadCurrent and the key
            // handlers depend on.
            AddPage("برنامه\u200Cی روز", '\ue787', accent, BuildDayPage());
            AddPage(ApptText.Bookings, '\ue8fd', Color.FromArgb(37, 99, 235), BuildListPage());
            AddPage("لغوها", '\ue711', Color.FromArgb(185, 28, 28), BuildCancelPage());
            AddPage("لیست انتظار", '\ue8ab', Color.FromArgb(124, 58, 237), BuildWaitPage());
            AddPage("گزارش\u200Cها", '\ue9d9', Color.FromArgb(234, 88, 12), BuildReportPage());
            AddPage("پیام\u200Cها", '\uea8f', Color.FromArgb(22, 163, 74), BuildMessagePage());
            tabs.SelectedChanged += (s, e) => ShowPage();

            var page = CheckFormKit.Root(48, 0);
            page.Controls.Add(tabs, 0, 0);
            page.Controls.Add(host, 0, 1);

            lblMessage = new Label();
            var close = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)", false);
            close.Width = 120;
            close.Click += (s, e) => Close();
            // The page, footer and banner are added in this order. The order sets their z-order,
            // which WinForms uses when it lays out docked controls.
            Controls.Add(page);
            Controls.Add(CheckFormKit.Footer(lblMessage, new[] { close }));
            Controls.Add(banner);
        }

        private void AddPage(string title, char glyph, Color color, Control page)
        {
            page.Dock = DockStyle.Fill;
            // Only the first page added starts visible. ShowPage takes over after that.
            page.Visible = pages.Count == 0;
            pages.Add(page);
            host.Controls.Add(page);
            tabs.Add(title, glyph, color);
        }

        private void ShowPage()
        {
            // Relies on pages and tabs having been filled in the same order by AddPage.
            for (int i = 0; i < pages.Count; i++) pages[i].Visible = i == tabs.SelectedIndex;
            ReloadCurrent();
        }

        #endregion

        #region Shared controls

        private FlowLayoutPanel Bar()
        {
            return new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes, WrapContents = false,
                BackColor = CheckFormKit.PageBack, Padding = new Padding(0, 6, 0, 0),
                Margin = new Padding(0)
            };
        }

        /// <summary>
        /// Puts an input in a 44-high holder and frames it 40 high. right becomes the holder's
        /// right margin in the bar.
        /// </summary>
        private Panel Boxed(Control input, int width, int right)
        {
            var holder = new Panel
            {
                Width = width, Height = 44,
                BackColor = CheckFormKit.PageBack, Margin = new Padding(0, 0, right, 0)
            };
            holder.Controls.Add(input);
            FieldStyler.DecorateFramed(input, new Rectangle(0, 2, width, 40), 40);
            return holder;
        }

        private KitButton Btn(string text, string key, string glyph, bool primary, int width, Action click)
        {
            var b = new KitButton(text, key, glyph, primary, ApptUi.Accent);
            b.Width = width;
            b.Margin = new Padding(4, 3, 4, 0);
            b.Click += (s, e) => click();
            return b;
        }

        /// <summary>
        /// withSlot is not read here, so the day grid and the list grid get the same ten columns.
        /// AddBookingRow writes its values in this order.
        /// </summary>
        private static DataGridView BookingGrid(bool withSlot)
        {
            var g = CheckFormKit.Grid();
            InstallmentUi.NumberColumn(g, "clmNumber", "شماره", 65);
            InstallmentUi.NumberColumn(g, "clmDate", "تاریخ", 90);
            InstallmentUi.NumberColumn(g, "clmDay", "روز", 80);
            InstallmentUi.NumberColumn(g, "clmTime", "ساعت", 65);
            CheckFormKit.AddColumn(g, "clmProvider", ApptText.Provider, 140);
            CheckFormKit.AddColumn(g, "clmClient", ApptText.Client, 180).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            InstallmentUi.NumberColumn(g, "clmPhone", "موبایل", 105);
            CheckFormKit.AddColumn(g, "clmService", "خدمت", 150);
            InstallmentUi.NumberColumn(g, "clmStatus", "وضعیت", 125);
            InstallmentUi.NumberColumn(g, "clmInvoice", "فاکتور", 70);
            return g;
        }

        private void AddBookingRow(DataGridView g, ApptBooking b, ApptSlot slot)
        {
            int r;
            // An empty slot row shows the date, day name and time, and the slot state goes in the
            // client column: blank for free, the slot note for off, and a past or out-of-range
            // caption otherwise.
            if (b == null)
            {
                r = g.Rows.Add("", ApptUi.Date(slot.Date), ApptTime.DayName(slot.Date.DayOfWeek), slot.TimeText, "",
                    slot.State == ApptSlotState.Free ? "" : slot.State == ApptSlotState.Off ? slot.Note :
                    slot.State == ApptSlotState.Past ? "گذشته" : "خارج از بازه",
                    "", "", slot.State == ApptSlotState.Free ? "آزاد" : "", "");
                // Free slots get green text on white. Off slots get the off background, and all
                // other states the past background.
                g.Rows[r].DefaultCellStyle.ForeColor = slot.State == ApptSlotState.Free ?
                    Color.FromArgb(21, 128, 61) : CheckFormKit.Muted;
                g.Rows[r].DefaultCellStyle.BackColor = slot.State == ApptSlotState.Off ? ApptUi.OffBack :
                    slot.State == ApptSlotState.Free ? Color.White : ApptUi.PastBack;
                g.Rows[r].Tag = new Row { Slot = slot };
                return;
            }
            r = g.Rows.Add(ApptUi.Num(b.BookingNumber), ApptUi.Date(b.BookDate), ApptTime.DayName(b.BookDate.DayOfWeek),
                ApptTime.Text(b.StartMin), b.ProviderName, b.Display, clsDigits.Convert(b.PhoneToUse),
                b.Service, ApptStatusInfo.Name(b.Status), b.InvoiceID > 0 ? ApptUi.Num(b.InvoiceNumber) : "");
            ApptUi.StyleRow(g.Rows[r], b);
            // A booking row keeps its slot too, which can be null, so DaySlot can still find the
            // provider of a booked slot.
            g.Rows[r].Tag = new Row { Booking = b, Slot = slot };
        }

        /// <summary>
        /// Returns null when no row is current or the Tag is not a Row.
        /// </summary>
        private static Row RowOf(DataGridView g) => g.CurrentRow == null ? null : g.CurrentRow.Tag as Row;

        private void AddRowButtons(FlowLayoutPanel bar, Func<ApptBooking> current)
        {
            // Each button calls current() when clicked, so it acts on the row selected at that
            // moment and ignores a null booking.
            bar.Controls.Add(Btn("جزئیات", "F3", "", false, 100, () => { var b = current(); if (b != null) { ApptActions.Details(this, b.BookingID); ReloadAll(); } }));
            bar.Controls.Add(Btn("حاضر", null, "", false, 80, () => Status(current(), ApptStatus.Arrived)));
            bar.Controls.Add(Btn("انجام شد", null, "", false, 95, () => Status(current(), ApptStatus.Done)));
            bar.Controls.Add(Btn("غیبت", null, "", false, 75, () => Status(current(), ApptStatus.NoShow)));
            bar.Controls.Add(Btn("جابه\u200Cجایی", "F7", "\ue8ab", false, 125, () => { var b = current(); if (b != null && ApptActions.Move(this, b) != null) ReloadAll(); }));
            bar.Controls.Add(Btn("لغو", "Del", "\ue711", false, 90, () => { var b = current(); if (b != null && ApptActions.Cancel(this, b)) ReloadAll(); }));
            bar.Controls.Add(Btn("رسید", "F4", "\ue749", false, 95, () => { var b = current(); if (b != null) ApptActions.Receipt(b); }));
            bar.Controls.Add(Btn("پیام", null, "\uea8f", false, 80, () => { var b = current(); if (b != null) { ApptActions.Message(this, b); ReloadCurrent(); } }));
            bar.Controls.Add(Btn("فاکتور", "F9", "", false, 95, () => { var b = current(); if (b != null) ApptActions.Invoice(this, b); }));
        }

        /// <summary>A row of tiles: captions/values/notes are parallel arrays.</summary>
        private Control MakeTiles(string[] captions, Label[] values, Label[] notes)
        {
            // One column per caption, each taking 100 / n percent: four captions give 25 percent
            // each. values[i] and notes[i] receive the tile's labels, so both arrays must be at
            // least as long as captions.
            var r = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack,
                ColumnCount = captions.Length, RowCount = 1, Margin = new Padding(0)
            };
            for (int i = 0; i < captions.Length; i++)
            {
                r.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / captions.Length));
                r.Controls.Add(InstallmentUi.Tile(captions[i], out values[i], out notes[i], i == 0), i, 0);
            }
            return r;
        }

        private Control Compose(Control bar, Control body, Control actions = null, Control tiles = null)
        {
            // The bar and the body always take a row, and each optional part adds one. Bar,
            // actions, tiles and body give 4 rows.
            int rows = 2 + (actions == null ? 0 : 1) + (tiles == null ? 0 : 1);
            var m = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack,
                ColumnCount = 1, RowCount = rows, Padding = new Padding(10, 0, 10, 0)
            };
            m.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            m.RowStyles.Add(new RowStyle(SizeType.Absolute, 54));
            int row = 0;
            m.Controls.Add(bar, 0, row++);
            if (actions != null) { m.RowStyles.Add(new RowStyle(SizeType.Absolute, 48)); m.Controls.Add(actions, 0, row++); }
            if (tiles != null) { m.RowStyles.Add(new RowStyle(SizeType.Absolute, 104)); m.Controls.Add(tiles, 0, row++); }
            // The body goes last and takes whatever height the fixed rows leave.
            m.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            m.Controls.Add(body, 0, row);
            return m;
        }

        #endregion

        #region Page 1 — Day

        private Control BuildDayPage()
        {
            var accent = ApptUi.Accent;
            cmbDayProvider = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, Font = CheckFormKit.Regular(10f) };
            // A provider change refreshes both the strip and the day, since the strip's free
            // counts depend on the provider filter.
            cmbDayProvider.SelectedIndexChanged += (s, e) => { if (!loading) { LoadDayStrip(); FillDay(); } };
            mskDay = InstallmentUi.DateBox();
            // Only text that parses as a full date acts. A half-typed date leaves the strip and
            // the day as they are.
            mskDay.TextChanged += (s, e) => { DateTime d; if (!loading && InstallmentUi.ReadDate(mskDay, out d)) { dayStrip.Selected = d; FillDay(); } };

            var bar = Bar();
            bar.Controls.Add(Boxed(cmbDayProvider, 230, 8));
            bar.Controls.Add(Boxed(mskDay, 140, 6));
            bar.Controls.Add(Btn("امروز", null, "", false, 80, () => SetDay(clsPublic.DefaultInputDate)));
            btnToggleView = Btn("نمای جدول", null, "\ue8fd", false, 130, () => ToggleView());
            bar.Controls.Add(btnToggleView);
            bar.Controls.Add(Btn(ApptText.Booking + " تازه", "Ctrl+N", "\ue710", true, 170, () => NewBooking(null)));

            dayStrip = new ApptDayStrip { Dock = DockStyle.Fill };
            // Picking a day on the strip runs SetDay, which updates mskDay under the loading flag
            // so its TextChanged handler does not fill the day a second time.
            dayStrip.SelectedChanged += (s, e) => { if (!loading) SetDay(dayStrip.Selected); };
            dayStrip.RangeChanged += (s, e) => { if (!loading) LoadDayStrip(); };

            var tiles = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack,
                ColumnCount = 4, RowCount = 1, Margin = new Padding(0)
            };
            for (int i = 0; i < 4; i++) tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25f));
            string[] caps = { ApptText.Bookings + " این روز", "خانه\u200Cی آزاد", "حاضر و انجام\u200Cشده", "لغو و جابه\u200Cجایی" };
            for (int i = 0; i < 4; i++)
                tiles.Controls.Add(InstallmentUi.Tile(caps[i], out dayValue[i], out dayNote[i], i == 0), i, 0);

            board = new ApptBoard { Dock = DockStyle.Fill };
            // The board's selection drives the side panel directly. The grid's handler below does
            // so only in table view.
            board.SelectedChanged += (s, e) => UpdateSide();
            board.CellActivated += (s, e) => DayOpen();
            grdDay = BookingGrid(true);
            grdDay.Dock = DockStyle.Fill;
            // The board shows first. ToggleView swaps the visibility of the two views.
            grdDay.Visible = false;
            grdDay.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) DayOpen(); };
            grdDay.SelectionChanged += (s, e) => { if (tableView) UpdateSide(); };
            grdDay.KeyDown += (s, e) => { if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; DayOpen(); } };
            lblDaySide = new Label();
            var left = CheckFormKit.Card("برنامه\u200Cی روز", lblDaySide, accent);
            lblDaySide.Width = 520;
            dayHost = CheckFormKit.CardBody(left);
            dayHost.Controls.Add(board);
            dayHost.Controls.Add(grdDay);

            var right = BuildSide();

            // Day layout: the bar, strip and tiles span both columns, and the bottom row splits
            // into the day card and a 330-wide side panel.
            var page = new TableLayoutPanel
            {
                Dock = DockStyle.Fill, BackColor = CheckFormKit.PageBack,
                ColumnCount = 2, RowCount = 4, Padding = new Padding(10, 0, 10, 0),
                ColumnStyles =
                {
                    new ColumnStyle(SizeType.Percent, 100),
                    new ColumnStyle(SizeType.Absolute, 330)
                },
                RowStyles =
                {
                    new RowStyle(SizeType.Absolute, 54),
                    new RowStyle(SizeType.Absolute, 92),
                    new RowStyle(SizeType.Absolute, 104),
                    new RowStyle(SizeType.Percent, 100)
                },
                Controls = { { bar, 0, 0 } }
            };
            page.SetColumnSpan(bar, 2);
            page.Controls.Add(dayStrip, 0, 1); page.SetColumnSpan(dayStrip, 2);
            page.Controls.Add(tiles, 0, 2); page.SetColumnSpan(tiles, 2);
            page.Controls.Add(left, 0, 3);
            page.Controls.Add(right, 1, 3);
            return page;
        }

        private Panel BuildSide()
        {
            var accent = ApptUi.Accent;
            var panel = CheckFormKit.Card("انتخاب\u200Cشده", null, accent);
            var body = CheckFormKit.CardBody(panel);
            body.Padding = new Padding(8);
            lblSideTitle = new Label
            {
                Dock = DockStyle.Top, Height = 34, Font = CheckFormKit.Bold(12f),
                ForeColor = CheckFormKit.Ink, RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true,
                BackColor = Color.White
            };
            lblSideStatus = new Label
            {
                Dock = DockStyle.Top, Height = 26, Font = CheckFormKit.Bold(9.5f),
                RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.White
            };
            lblSideInfo = new Label
            {
                Dock = DockStyle.Top, Height = 118, Font = CheckFormKit.Regular(9.5f),
                ForeColor = Color.FromArgb(55, 65, 81), RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.TopLeft, BackColor = Color.White
            };
            sideButtons = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown,
                WrapContents = false, RightToLeft = RightToLeft.Yes,
                BackColor = Color.White, AutoScroll = true, Padding = new Padding(0, 6, 0, 0)
            };

            // Creates a side button, wires its click and stores it under key in sideButton so
            // UpdateSide can toggle it.
            Action<string, string, string, string, bool, Action> add = (key, text, shortcut, glyph, primary, click) =>
            {
                var b = new KitButton(text, shortcut, glyph, primary, accent) { Width = 290, Height = 38, Margin = new Padding(2, 2, 2, 3) };
                b.Click += (s, e) => click();
                sideButtons.Controls.Add(b);
                sideButton[key] = b;
            };
            add("new", ApptText.Booking + " برای این ساعت", "Enter", "\ue710", true, () => DayOpen());
            add("details", "جزئیات و سابقه", "F3", "", false, () => { var b = DayBooking(); if (b != null) { ApptActions.Details(this, b.BookingID); ReloadAll(); } });
            add("arrived", "حاضر شد", null, "", false, () => Status(DayBooking(), ApptStatus.Arrived));
            add("done", "انجام شد", null, "", false, () => Status(DayBooking(), ApptStatus.Done));
            add("noshow", "غیبت", null, "", false, () => Status(DayBooking(), ApptStatus.NoShow));
            add("move", "جابه\u200Cجایی", "F7", "\ue8ab", false, () => { var b = DayBooking(); if (b != null && ApptActions.Move(this, b) != null) ReloadAll(); });
            add("cancel", "لغو " + ApptText.Booking, "Del", "\ue711", false, () => { var b = DayBooking(); if (b != null && ApptActions.Cancel(this, b)) ReloadAll(); });
            add("receipt", "چاپ رسید", "F4", "\ue749", false, () => { var b = DayBooking(); if (b != null) ApptActions.Receipt(b); });
            add("message", "پیام به " + ApptText.Client, null, "\uea8f", false, () =>
            {
                var b = DayBooking(); if (b != null) { ApptActions.Message(this, b); ReloadCurrent(); }
            });
            add("invoice", "صدور فاکتور", "F9", "", false, () => { var b = DayBooking(); if (b != null) ApptActions.Invoice(this, b); });

            // The Fill panel is added first and the three Top labels after it. Docking handles
            // later-added controls first, so the title ends up on top, then status and info, and
            // the buttons take the rest of the space.
            body.Controls.Add(sideButtons);
            body.Controls.Add(lblSideInfo);
            body.Controls.Add(lblSideStatus);
            body.Controls.Add(lblSideTitle);
            return panel;
        }

        private void ToggleView()
        {
            tableView = !tableView;
            board.Visible = !tableView;
            grdDay.Visible = tableView;
            // The caption names the view a click would switch to.
            btnToggleView.Text = tableView ? "نمای تخته" : "نمای جدول";
            UpdateSide();
        }

        #endregion

        #region Loading

        protected override void OnLoad(EventArgs e)
        {
            // The setup runs only on the first load. The date boxes and combos are filled while
            // loading is set, so their handlers do not query data for each change.
            if (!placed)
            {
                placed = true;
                loading = true;
                try
                {
                    var today = clsDateInput.Today;
                    clsDateInput.SetDate(mskDay, StartDay ?? today);
                    // Set directly while loading is true, so the strip's SelectedChanged handler
                    // does not call SetDay.
                    dayStrip.Selected = StartDay ?? today;
                    clsDateInput.SetDate(mskFrom, today);
                    clsDateInput.SetDate(mskTo, today.AddDays(30));
                    clsDateInput.SetDate(mskCanFrom, clsDateInput.MonthStart(today));
                    clsDateInput.SetDate(mskCanTo, today.AddDays(30));
                    clsDateInput.SetDate(mskRepFrom, clsDateInput.MonthStart(today));
                    clsDateInput.SetDate(mskRepTo, today);
                    clsDateInput.SetDate(mskMsgFrom, today.AddDays(-7));
                    clsDateInput.SetDate(mskMsgTo, today);
                    LoadProviders();
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "بارگذاری مدیریت نوبت\u200Cدهی");
                    AppMessageBox.Show("بارگذاری انجام نشد: " + ex.Message, Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                finally { loading = false; }
                // One refresh for the tab shown once setup is done.
                ReloadCurrent();
                // With no providers, a hint in the footer tells the user to add them in settings.
                if (providers.Count == 0)
                {
                    lblMessage.ForeColor = CheckFormKit.Danger;
                    lblMessage.Text = "هنوز " + ApptText.Provider + "ای تعریف نشده است؛ از «تنظیمات» فروشنده/ویزیتور را با برنامه\u200Cی کاری اضافه کنید.";
                }
            }
            base.OnLoad(e);
        }

        private void LoadProviders()
        {
            providers = clsAppt.LoadProviders(false);
            foreach (var cmb in new[] { cmbDayProvider, cmbProvider, cmbCanProvider, cmbWaitProvider })
            {
                // Each combo starts with a plain string for all providers, so ProviderOf returns 0
                // for index 0. The providers follow and show their Name.
                cmb.Items.Clear();
                cmb.Items.Add("همه\u200Cی " + ApptText.Providers);
                foreach (var p in providers) cmb.Items.Add(p);
                cmb.DisplayMember = "Name";
                // Setting index 0 raises SelectedIndexChanged, and the loading flag held by the
                // callers keeps those handlers idle.
                cmb.SelectedIndex = 0;
            }
        }

        private static int ProviderOf(ComboBox c) => c.SelectedItem is ApptProvider p ? p.ProviderID : 0;

        /// <summary>
        /// Refreshes only the tab on screen. Other tabs refresh when they are shown, through
        /// ShowPage.
        /// </summary>
        private void ReloadAll() => ReloadCurrent();

        private void ReloadCurrent()
        {
            // Skips while loading and before the first OnLoad, when the controls are not filled
            // yet.
            if (loading || !placed) return;
            try
            {
                // The indexes follow the AddPage order in BuildLayout.
                switch (tabs.SelectedIndex)
                {
                    case 0: LoadDayStrip(); FillDay(); break;
                    case 1: FillList(); break;
                    case 2: FillCancel(); break;
                    case 3: FillWait(); break;
                    case 4: FillReport(); break;
                    case 5: FillMessages(); break;
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "بروزرسانی مدیریت نوبت\u200Cدهی");
                lblMessage.ForeColor = CheckFormKit.Danger;
                lblMessage.Text = "بروزرسانی انجام نشد: " + ex.Message;
            }
        }

        #endregion

        #region Day tab data

        private DateTime DateOf(MaskedTextBox box, DateTime fallback)
        {
            // Returns fallback whenever the box does not hold a readable date, so a blank box
            // gives the caller's default.
            return InstallmentUi.ReadDate(box, out var d) ? d : fallback;
        }
        private string HolidayNote(DateTime day)
        {
            return clsAppt.HolidayTitle(day, ApptSettings.Current);
        }

        /// <summary>
        /// Builds a key that survives a grid rebuild: booking 57 gives "b57", and an empty slot of
        /// provider 3 at minute 540 gives "s3:540". It returns null when nothing usable is
        /// selected.
        /// </summary>
        private static string RowKey(DataGridView g)
        {
            var row = RowOf(g);
            if (row == null) return null;
            if (row.Booking != null) return "b" + row.Booking.BookingID;
            if (row.Slot != null) return "s" + row.Slot.ProviderID + ":" + row.Slot.StartMin;
            return null;
        }

        private static void RestoreRow(DataGridView g, string key)
        {
            // Each row's key is built the same way as in RowKey. The first row that matches
            // becomes current, and with no match the selection is left as it is.
            if (key == null) return;
            foreach (DataGridViewRow r in g.Rows)
            {
                if (!(r.Tag is Row row)) continue;
                string k = row.Booking != null ? "b" + row.Booking.BookingID :
                    row.Slot == null ? null : "s" + row.Slot.ProviderID + ":" + row.Slot.StartMin;
                if (k == key) { g.CurrentCell = r.Cells[0]; return; }
            }
        }

        private void NewBooking(TblCustomer customer)
        {
            // On the day tab the new booking starts with that tab's provider and day. From any
            // other tab it uses provider 0 and DefaultInputDate. A start minute of -1 is passed in
            // both cases.
            int providerId = tabs.SelectedIndex == 0 ? ProviderOf(cmbDayProvider) : 0;
            var day = tabs.SelectedIndex == 0 ? DateOf(mskDay, clsPublic.DefaultInputDate) : clsPublic.DefaultInputDate;
            var created = ApptActions.NewBooking(this, providerId, day, -1, customer);
            if (created != null) ReloadAll();
        }

        private void Status(ApptBooking b, ApptStatus status)
        {
            // A null booking, as when nothing is selected, is ignored.
            if (b == null) return;
            if (ApptActions.SetStatus(this, b, status)) ReloadAll();
        }

        private void OpenDetails(DataGridView g)
        {
            var row = RowOf(g);
            if (row != null && row.Booking != null) { ApptActions.Details(this, row.Booking.BookingID); ReloadAll(); }
        }

        private void OpenSettings()
        {
            using (var f = new frmApptSettings())
            {
                f.ShowDialog(this);
            }
            Text = "مدیریت " + ApptText.Section;
            // The combos are refilled with loading set so their handlers stay idle, and then one
            // reload runs.
            loading = true;
            try { LoadProviders(); } finally { loading = false; }
            ReloadAll();
        }

        #endregion

        #region Keys

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F5:
                    ReloadAll();
                    return true;
                case Keys.Control | Keys.N:
                    // On the waiting-list tab Ctrl+N adds a waiter instead of a booking.
                    if (tabs.SelectedIndex == 3) AddWait(); else NewBooking(null);
                    return true;
                case Keys.Delete:
                case Keys.F3:
                case Keys.F4:
                case Keys.F7:
                case Keys.F9:
                    // When HandleRowKey does not use the key, it falls through to the base class,
                    // so grids and text boxes still get their normal keys.
                    if (HandleRowKey(keyData)) return true;
                    break;
                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private bool HandleRowKey(Keys key)
        {
            // Delete inside a text box is left for text editing.
            if (key == Keys.Delete && ActiveControl is TextBoxBase) return false;
            ApptBooking booking;
            // Only the list and cancel tabs have a grid here. The reports and messages tabs get
            // null and so return false below.
            var grid = tabs.SelectedIndex == 1 ? grdList : tabs.SelectedIndex == 2 ? grdCancel : null;
            // On the waiting list Delete removes the selected waiter, and the key counts as
            // handled even when nothing was removed.
            if (tabs.SelectedIndex == 3 && key == Keys.Delete) { RemoveWait(); return true; }
            if (tabs.SelectedIndex == 0)
            {
                booking = DayBooking();
            }
            else
            {
                var row = grid == null ? null : RowOf(grid);
                // While a cell is being edited, the key is left to the grid.
                if (row == null || grid.IsCurrentCellInEditMode) return false;
                booking = row.Booking;
            }
            if (booking == null) return false;
            switch (key)
            {
                case Keys.F3:
                    ApptActions.Details(this, booking.BookingID);
                    ReloadAll();
                    return true;
                case Keys.F4:
                    ApptActions.Receipt(booking);
                    return true;
                case Keys.F7:
                    if (ApptActions.Move(this, booking) != null) ReloadAll();
                    return true;
                case Keys.F9:
                    ApptActions.Invoice(this, booking);
                    return true;
                case Keys.Delete:
                    if (ApptActions.Cancel(this, booking)) ReloadAll();
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        /// <summary>
        /// Tag object for booking grid rows: an empty slot row has only Slot, a list row only
        /// Booking, and a booked day row can have both.
        /// </summary>
        private sealed class Row
        {
            public ApptSlot Slot;
            public ApptBooking Booking;
        }
    }
}
