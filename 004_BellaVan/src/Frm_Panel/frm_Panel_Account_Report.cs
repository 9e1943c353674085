/*
 * Builds a report launcher around buttons the designer already created. The constructor runs
 * InitializeComponent and then ApplyModernStyle once. That method restyles each button as a row,
 * builds a header with a search box, a scrolling body and a description line, and sizes the window
 * to fit the rows. LayoutRows places the rows; it runs at construction, on each body resize that
 * changes the size, and on each change of the search text, and it sets contentHeight and the
 * scroll bar that EnsureVisible, SetScroll and the mouse wheel rely on. The description line
 * paints whatever describedRow holds, and Describe sets it from mouse, focus and layout events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BellaVan.Definition;

namespace BellaVan.Frm_Panel
{
    /// <summary>
    /// Report launcher: a header with a search box, a grid of report rows
    /// that wraps to the form width, a description line and a footer.
    /// Every report button is repositioned and restyled and keeps its
    /// original Click handler. Typing filters the reports by title, tag
    /// and description.
    /// </summary>
    public partial class frm_Panel_Account_Report : frmJaltelin
    {
        /// <summary>The report rows, in the order they are laid out.</summary>
        private readonly List<ReportRow> rows = new List<ReportRow>();

        /// <summary>Control to row, for tidying the description line while
        /// a row has the keyboard focus without a mouse pointer over it.</summary>
        private readonly Dictionary<Control, ReportRow> rowOf = new Dictionary<Control, ReportRow>();

        /// <summary>
        /// Overwritten by every LayoutRowsFor call: between one and three, depending on the width
        /// available for the grid.
        /// </summary>
        private int columns = 3;
        /// <summary>
        /// Recomputed with columns on each layout, so the 264 here holds only until the first
        /// layout.
        /// </summary>
        private int rowWidth = RowWidth;

        /// <summary>Client size the rows were laid out for, so a Resize of
        /// the body that keeps this size can be ignored.</summary>
        private Size laidOutSize = Size.Empty;
        /// <summary>
        /// Height the last layout needed, in canvas pixels; SetScroll and the window sizing read
        /// it.
        /// </summary>
        private int contentHeight;
        /// <summary>
        /// Set while LayoutRows runs, so a call that arrives during a layout returns at once
        /// instead of nesting.
        /// </summary>
        private bool laying;
        /// <summary>
        /// Row shown in the description line; null leaves the line empty apart from its top border.
        /// </summary>
        private ReportRow describedRow;
        private TextBox txtSearch;
        private Panel body;
        private Panel canvas;
        private VScrollBar scrollBar;
        private Panel searchBox;
        private Panel descBar;
        private Label lblNoResult;

        private BellaVan.Definition.frmCustomerReport fcr = new BellaVan.Definition.frmCustomerReport();
        private BellaVan.Definition.frmReportSelectDateAndCustomer frmReportSelectDateAndCustomerInstance = new frmReportSelectDateAndCustomer();

        private System.ComponentModel.IContainer components;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnCustomerReport;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btnCustomerTotal;
        private System.Windows.Forms.Button btn_Kholase_Vaziate_DarAmadVaHazine;
        private System.Windows.Forms.Button btnInstallerReport;
        private System.Windows.Forms.Button btnSalesManReport;
        private System.Windows.Forms.Button btnProductTotal;
        private System.Windows.Forms.Button btnListePishFactor;
        private System.Windows.Forms.Button btnTax;
        private System.Windows.Forms.ContextMenuStrip mnuTax;
        private System.Windows.Forms.ToolStripMenuItem mnuSoratHesabeMalyatVaAvarez1;
        private System.Windows.Forms.ToolStripMenuItem mnuSoratHesabeMalyatVaAvarezRiz;
        private System.Windows.Forms.ToolStripMenuItem mnuGozaresheMalyatAzJameFactor;
        private System.Windows.Forms.ToolStripMenuItem mnuJameMalyatVaAvarez;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem mnuTTMSExport;
        private Stimulsoft.Report.StiReport stiReport1;
        private System.Windows.Forms.ContextMenuStrip mnuTotalCustomer;
        private System.Windows.Forms.ToolStripMenuItem mnuAllCustomerTotalAmount;
        private System.Windows.Forms.ToolStripMenuItem mnuCustomerDebit;
        private System.Windows.Forms.ToolStripMenuItem mnuCustomerCreditor;
        private System.Windows.Forms.Button btn_view;
        private System.Windows.Forms.Button btnCashReport;
        private System.Windows.Forms.Button btnFactors;
        private System.Windows.Forms.Button btn_Dafater;
        private System.Windows.Forms.Button btnCost;
        private System.Windows.Forms.Button btnRepositoryTransferReport;
        private System.Windows.Forms.Button btnSorateMali;
        private System.Windows.Forms.ContextMenuStrip mnuSorathayeMali;
        private System.Windows.Forms.ToolStripMenuItem mnuSorateSodVaZian;
        private System.Windows.Forms.ToolStripMenuItem mnuSorattarazeGozreshiMaliat;
        private System.Windows.Forms.ToolStripMenuItem mnuTarazeKol;
        private System.Windows.Forms.ToolStripMenuItem mnuSodVaZianAzAsnad;
        private System.Windows.Forms.ToolStripMenuItem mnuTaraznameh;
        private System.Windows.Forms.ToolStripMenuItem mnuSodVaZianKala;
        private System.Windows.Forms.ToolStripMenuItem mnuSorateDarAmadVaHazine;
        private System.Windows.Forms.Button btnBankReport;

        // Row metrics, in pixels.
        private const int PageMargin = 16;
        private const int RowGap = 8;
        /// <summary>
        /// Column x positions are counted from the right edge, so column 0 is the rightmost one.
        /// </summary>
        private const int RowWidth = 264;   // 16 + 3 * 264 + 2 * 8 = 824, inside the 840 form
        private const int RowHeight = 48;
        private const int ColumnCount = 3;
        private const int HeaderHeight = 66;
        private const int DescHeight = 38;  // description line above the footer
        private const int FooterHeight = 34;
        private const int IconBox = 32;
        /// <summary>
        /// With the empty search and at least two columns, rows 0 to 8 stay in column 0 while the
        /// other rows wrap beside them.
        /// </summary>
        private const int PriorityCount = 9;   // rows kept in the first column
        /// <summary>
        /// 840 minus a 16 px margin on each side; the width of the no-result label before the first
        /// layout.
        /// </summary>
        private const int ContentWidth = 808;
        /// <summary>
        /// Below this width a row no longer gets a column of its own, which sets the column count
        /// in LayoutRowsFor.
        /// </summary>
        private const int MinRowWidth = 230;

        /// <summary>
        /// Called from the search box's HandleCreated handler, where a TypeLoadException is caught
        /// where no user32 is present.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        /// <summary>The Vazir family when the optional font is installed,
        /// Tahoma otherwise.</summary>
        private static string uiFamily;

        public frm_Panel_Account_Report()
        {
            // ApplyModernStyle restyles and reparents designer controls, so InitializeComponent
            // must run first.
            InitializeComponent();
            ApplyModernStyle();
        }

        /// <summary>The font family of the screen, looked up once.</summary>
        private static string UiFamily
        {
            get
            {
                // Computed on first use and kept for the life of the process; every UiFont call
                // after that reuses the cached family name.
                if (uiFamily == null)
                {
                    uiFamily = "Tahoma";
                    // The name is compared ignoring case; the collection is disposed once the
                    // check is done.
                    using (var installed = new InstalledFontCollection())
                    if (installed.Families.Any(f => string.Equals(f.Name, "Vazir", StringComparison.OrdinalIgnoreCase)))
                        uiFamily = "Vazir";
                }
                return uiFamily;
            }
        }

        private static Font UiFont(float size, FontStyle style = FontStyle.Regular)
        {
            // Each call creates a new Font, which the caller owns; the last argument is the
            // gdiCharSet, passed as given.
            return new Font(UiFamily, size, style, GraphicsUnit.Point, 178);
        }

        private void ApplyModernStyle()
        {
            SuspendLayout();
            // With scaling off, the fixed pixel metrics above are used exactly as written,
            // whatever the system DPI.
            AutoScaleMode = AutoScaleMode.None;
            // The form does not scroll itself; the body panel scrolls the canvas through its own
            // scroll bar.
            AutoScroll = false;
            ModernFields = false;
            BackColor = PageBack;
            Font = UiFont(9F);
            StartPosition = FormStartPosition.CenterParent;
            label1.Visible = label2.Visible = false;
            UseProfessionalMenus();

            body = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = PageBack,
                TabIndex = 1
            };
            // The canvas is taller than the body once the window gets too
            // small to show every row; it is moved up by the value of the
            // scroll bar that sits on its far edge.
            canvas = new Panel { BackColor = PageBack };
            // The bar starts hidden; LayoutRows shows it only when the rows are taller than the
            // body.
            scrollBar = new VScrollBar { Dock = DockStyle.Left, Visible = false, TabStop = false };
            // Moving the canvas up by the value scrolls the content; a value of 120 puts the
            // canvas top at -120.
            scrollBar.ValueChanged += (s, e) => { canvas.Top = -scrollBar.Value; };
            body.Controls.Add(canvas);
            body.Controls.Add(scrollBar);

            // The order of these calls is the tab order and the layout order, and with an empty
            // search the first nine rows fill the first column.
            AddRow(CreateTwoColumnProfitTile(), "تراز سود و زیان دو ستونی", "حسابداری", "خرید، فروش، موجودی اول و پایان دوره، هزینه\u200Cها و درآمدها با سود ویژه، از تاریخ تا تاریخ", "\uE9D2");
            AddRow(CreateTwoColumnTrialTile(), "تراز کل دو ستونی", "حسابداری", "مانده صندوق، بانک، اشخاص، اسناد، سرمایه و سود ویژه از اولین سند تا تاریخ", "\uE8A9");
            AddRow(btnSorateMali, "صورت\u200Cهای مالی", "حسابداری", "سود و زیان، تراز، ترازنامه و سود و زیان کالا", "\uE9F9");
            AddRow(btnCustomerReport, "کاردکس اشخاص", "اشخاص", "صورتحساب کامل یک شخص در بازه تاریخ", "\uE77B");
            AddRow(button1, "کاردکس کالا", "کالا", "ورود، خروج و مانده یک کالا", "\uE7B8");
            AddRow(btnCustomerTotal, "مانده حساب اشخاص", "اشخاص", "کلیه اشخاص، بدهکاران یا بستانکاران", "\uE716");
            AddRow(btnProductTotal, "آمار کالا", "کالا", "موجودی و آمار همه کالاها با فیلتر انبار و قیمت", "\uE9D9");
            AddRow(btnBankReport, "گزارش بانک", "بانک و صندوق", "گردش کامل یک حساب بانکی با چک\u200Cها و انتقال\u200Cها", "\uE825");
            AddRow(btn_view, "مشاهده سند", "حسابداری", "جستجو و مشاهده سند ثبت\u200Cشده", "\uE8A5");
            AddRow(btnSalesManReport, "گزارش خرید و فروش", "خرید و فروش", "ریز خرید و فروش بر اساس نوع گزارش", "\uE7BF");
            AddRow(btnFactors, "گزارش فاکتور", "خرید و فروش", "فهرست و چاپ فاکتورها با فیلتر", "\uE8FD");
            AddRow(btnCashReport, "گزارش صندوق", "بانک و صندوق", "دریافت و پرداخت نقدی در بازه تاریخ", "\uE8C7");
            AddRow(CreateJournalTile(), "دفتر روزنامه", "حسابداری", "همه ثبت\u200Cهای روزانه و دفترهای کل فروش، خرید و ...", "\uE8F1");
            AddRow(btnListePishFactor, "لیست پیش\u200Cفاکتور", "خرید و فروش", "پیش\u200Cفاکتورهای صادرشده و وضعیت آن\u200Cها", "\uE8FD");
            AddRow(CreatePreInvoiceReportTile(), "گزارش کامل پیش\u200Cفاکتور", "خرید و فروش", "تاریخ ثبت، ویرایش\u200Cها و تبدیل به فاکتور", "\uE81C");
            AddRow(CreateBankCashTile(), "بانک و صندوق", "بانک و صندوق", "جمع واریز و برداشت هر بانک و صندوق و موجودی فعلی", "\uE80A");
            AddRow(CreateCheckReportTile(), "گزارش اسناد", "بانک و صندوق", "چک\u200Cها و اسناد دریافتی و پرداختی", "\uE73E");
            AddRow(btnCost, "هزینه\u200Cها", "حسابداری", "لیست هزینه\u200Cها از زیاد به کم", "\uE8FD");
            AddRow(CreateFundStatusTile(), "خلاصه بانک، صندوق و اسناد", "بانک و صندوق", "وضعیت همه در بازه تاریخ (Shift+F6)", "\uE9F9");
            AddRow(CreatePriceListTile(), "لیست قیمت", "کالا", "برای مشتری یا ویزیتور، بر اساس گروه کالا و انبار", "\uE8EC");
            AddRow(btnRepositoryTransferReport, "جابه\u200Cجایی کالا در انبار", "کالا", "انتقال کالا بین انبارها", "\uE8AB");
            AddRow(btn_Dafater, "دفاتر حسابداری", "حسابداری", "دفتر کل، معین و تفصیلی با گردش و مانده", "\uE736");
            AddRow(btn_Kholase_Vaziate_DarAmadVaHazine, "خلاصه درآمد و هزینه", "حسابداری", "وضعیت درآمد و هزینه در یک نگاه", "\uE9D9");
            AddRow(btnTax, "مالیات و عوارض", "مالیات", "صورتحساب، ریز و جمع مالیات و عوارض", "\uE8EF");
            AddRow(CreateMoadianTile(), "سامانه مودیان", "مالیات", "ارسال صورتحساب به سازمان امور مالیاتی", "\uE753");
            AddRow(CreateInstallmentTile(), "اقساط و فروش اقساطی", "اشخاص", "پرونده\u200Cها، اقساط سررسید و معوق، یادآوری به مشتری", "\uE787");
            AddRow(CreateStatsTile(), "آمار و نمودارها", "تحلیل", "رتبه\u200Cبندی و روند کالا، اشخاص و هزینه\u200Cها", "\uE9D9");
            AddRow(CreateCustomReportTile(), "گزارش\u200Cساز", "کالا", "گزارش دلخواه از کالاها و فاکتورها", "\uE713");
            AddRow(btnInstallerReport, "دفتر نصب", "خرید و فروش", "کارهای نصب به تفکیک نصاب", "\uE8B9");
            AddRow(CreateRecordControlTile(), "کنترل رکوردها", "تحلیل", "تعداد سند و ردیف ثبت\u200Cشده در هر بخش", "\uE73A");
            // Adds further rows after the fixed ones, so they come last in the tab and layout
            // order.
            AddCustomFormRows();

            lblNoResult = new Label
            {
                Text = "گزارشی با این عبارت پیدا نشد",
                Font = UiFont(11F),
                ForeColor = TextMuted,
                TextAlign = ContentAlignment.MiddleCenter,
                Bounds = new Rectangle(PageMargin, 40, ContentWidth, 40),
                Visible = false
            };
            // The label sits on the canvas under the rows and is shown only when the search hides
            // every row.
            canvas.Controls.Add(lblNoResult);

            var header = BuildHeader();
            // descBar must exist before the first LayoutRows, which ends by describing the first
            // visible row.
            descBar = BuildDescriptionBar();
            var footer = BuildFooter();
            Controls.Add(body);
            Controls.Add(header);
            Controls.Add(descBar);
            Controls.Add(footer);
            // Docking runs in reverse z-order, so the Fill body is brought to the front to be
            // docked last and take the space left by the header, description bar and footer.
            body.BringToFront();

            // The window keeps the design width (840) and grows with the
            // rows; contents that still do not fit get the scroll bar.
            int formWidth = 840;
            // A forced width makes visibleHeight int.MaxValue, so this first layout never turns on
            // the scroll bar; it only measures contentHeight for the window size.
            LayoutRows(formWidth);
            // The window height is capped 40 px short of the primary screen's working area.
            int maxHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - 40;
            // For example, a contentHeight of 528 gives 66 + 528 + 38 + 34 = 666 px of client
            // height, unless the cap is lower.
            int formHeight = Math.Min(HeaderHeight + contentHeight + DescHeight + FooterHeight, maxHeight);
            int clientWidth = formWidth;
            // When the cap applies, the rows will need the scroll bar, so the window is widened by
            // its width to keep 840 px for the grid.
            if (formHeight == maxHeight)
                clientWidth += SystemInformation.VerticalScrollBarWidth;
            ClientSize = new Size(clientWidth, formHeight);
            // A 262 px client width leaves exactly the 230 px minimum for one column, and 306 px
            // leaves 168 px of body between the 138 px of header, description and footer.
            MinimumSize = SizeFromClientSize(new Size(262, 306));
            // The rows are laid out again whenever the body changes size.
            body.Resize += (s, e) =>
            {
                // The size check skips resizes that leave the laid-out size unchanged, and the
                // width check skips a collapsed body.
                if (body.ClientSize.Width > 0 && body.ClientSize != laidOutSize)
                    LayoutRows();
            };
            ResumeLayout(true);
        }

        /// <summary>Wires one report button as a row of the layout, with
        /// its description in a common line below the grid.</summary>
        private void AddRow(Button button, string title, string tag, string description, string glyph)
        {
            // The title replaces the designer text, and the click handler stays attached to the
            // button.
            button.Text = title;
            ReportRow row = new ReportRow
            {
                Button = button,
                Title = title,
                Tag = tag,
                Description = description,
                Icon = ButtonStyler.RenderIcon(glyph, BlueAccent, 18)
            };
            rows.Add(row);
            // Keyed by the button itself, which is what ActiveControl returns when a row has
            // focus.
            rowOf[button] = row;
            button.RightToLeft = RightToLeft.No;
            button.FlatStyle = FlatStyle.Flat;
            button.FlatAppearance.BorderSize = 0;
            button.UseVisualStyleBackColor = false;
            button.BackColor = PageBack;
            button.Cursor = Cursors.Hand;
            // TabIndex follows the order of the AddRow calls, so Tab moves through the rows in
            // layout order.
            button.TabIndex = rows.Count - 1;
            button.Image = row.Icon;
            button.Paint += PaintRow;
            button.MouseEnter += (s, e) => { row.Hot = true; button.Invalidate(); Describe(row); };
            // Once the pointer leaves, the line falls back to the focused row, or is cleared when
            // no row has focus.
            button.MouseLeave += (s, e) => { row.Hot = false; button.Invalidate(); Describe(FocusedRow()); };
            // Keyboard focus scrolls the row into view as well as describing it.
            button.GotFocus += (s, e) => { button.Invalidate(); Describe(row); EnsureVisible(row); };
            button.LostFocus += (s, e) => { button.Invalidate(); };
            canvas.Controls.Add(button);
        }

        /// <summary>The report row that has the keyboard focus, for tidying
        /// the description line once the mouse leaves a row.</summary>
        private ReportRow FocusedRow()
        {
            ReportRow row;
            // ActiveControl belongs to the form, so this is null while the search box or any other
            // non-row control has focus.
            return ActiveControl != null && rowOf.TryGetValue(ActiveControl, out row) ? row : null;
        }

        /// <summary>Lays the rows out again for the width of the body and
        /// the search text.</summary>
        private void LayoutRows()
        {
            LayoutRows(0);
        }

        /// <summary>Lays the rows out for forcedWidth when it is positive,
        /// otherwise for the width of the body, switching the scroll bar
        /// on when the contents are taller than the visible area.</summary>
        private void LayoutRows(int forcedWidth)
        {
            if (laying)
                return;
            laying = true;
            try
            {
                // A forced width comes from the constructor before the window has its real size;
                // otherwise the body's client area is used.
                int totalWidth = forcedWidth > 0 ? forcedWidth : body.ClientSize.Width;
                int visibleHeight = forcedWidth > 0 ? int.MaxValue : body.ClientSize.Height;
                // The old scroll position is kept and later clamped, so a resize or a search does
                // not jump back to the top.
                int position = scrollBar.Value;

                bool scrolling = false;
                // The first pass assumes no scroll bar; only if the rows overflow is a second pass
                // run on the narrower width.
                int tall = LayoutRowsFor(totalWidth);
                if (tall > visibleHeight)
                {
                    // The scroll bar takes its own width out of the grid.
                    scrolling = true;
                    // The narrower grid may wrap to more rows, so its height is measured again
                    // instead of reusing the first result.
                    totalWidth -= scrollBar.Width;
                    tall = LayoutRowsFor(totalWidth);
                }
                contentHeight = tall;

                scrollBar.Visible = scrolling;
                if (scrolling)
                {
                    scrollBar.Minimum = 0;
                    // With Maximum = tall - 1 and LargeChange = visibleHeight, the highest
                    // reachable Value is tall - visibleHeight, e.g. 1000 - 400 = 600, which
                    // matches the clamp below.
                    scrollBar.Maximum = tall - 1;
                    scrollBar.LargeChange = Math.Max(visibleHeight, 1);
                    // One arrow step moves one row plus its gap, 56 px.
                    scrollBar.SmallChange = RowHeight + RowGap;
                    position = Math.Max(0, Math.Min(position, tall - visibleHeight));
                    scrollBar.Value = position;
                }
                else
                {
                    position = 0;
                    scrollBar.Value = 0;
                }
                // When scrolling, the canvas starts right of the left-docked bar; its top is
                // -position, as the ValueChanged handler also sets.
                canvas.SetBounds(scrolling ? scrollBar.Width : 0, -position, totalWidth, tall);
                // Recorded so the body's Resize handler can skip a later resize that keeps this
                // size.
                laidOutSize = body.ClientSize;
            }
            finally
            {
                laying = false;
            }
            // The line is left alone while a row has focus; otherwise it shows the first visible
            // row, or is cleared when the search hides every row.
            if (FocusedRow() == null)
                Describe(VisibleRows().FirstOrDefault());
        }

        /// <summary>Places the visible rows for one canvas width and returns
        /// the height the rows need. With the empty search and at least two
        /// columns, the first nine rows fill the first column and the rest
        /// wrap over the other columns beside them.</summary>
        private int LayoutRowsFor(int totalWidth)
        {
            // At 840 px this gives 808; at the 262 px minimum it gives 230, and the floor keeps it
            // at 230 for anything narrower.
            int available = Math.Max(totalWidth - PageMargin - PageMargin, MinRowWidth);
            // Between one and three columns, so a screen narrower than 840
            // px still keeps every report reachable.
            columns = Math.Max(1, Math.Min(ColumnCount, (available + RowGap) / (MinRowWidth + RowGap)));
            // At 808 px with three columns: (808 - 2 * 8) / 3 = 264, the RowWidth constant; at 468
            // with two: (468 - 8) / 2 = 230.
            rowWidth = (available - (columns - 1) * RowGap) / columns;
            // The search text is normalized like the row text and split on spaces only, so every
            // space-separated word must match.
            string[] words = Normalize(txtSearch != null ? txtSearch.Text : "")
                .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            bool searching = words.Length > 0;
            // A search lays matches out in plain reading order; a single column has no room beside
            // the pinned rows.
            bool pinned = !searching && columns > 1;

            int count = 0, visibleRow = 0, visibleCol = 0;
            int bottomRow = -1;
            foreach (ReportRow row in rows)
            {
                // Title, tag and description are searched as one string, so words may come from
                // different parts in any order.
                bool visible = !searching || ContainsAll(Normalize(row.Title + " " + row.Tag + " " + row.Description), words);
                row.Button.Visible = visible;
                if (!visible)
                    continue;

                if (pinned && count < PriorityCount)
                {
                    row.Row = count;
                    row.Col = 0;
                }
                else
                {
                    // The tenth row starts at the top of column 1, beside the pinned ones.
                    if (pinned && count == PriorityCount)
                    {
                        visibleRow = 0;
                        visibleCol = 1;
                    }
                    row.Row = visibleRow;
                    row.Col = visibleCol;
                    if (++visibleCol == columns)
                    {
                        visibleRow++;
                        // With three columns, rows 9 and 10 go to (0,1) and (0,2), the next to
                        // (1,1); from grid row 9 down, past the pinned column, wrapping starts
                        // again at column 0.
                        visibleCol = pinned && visibleRow < PriorityCount ? 1 : 0;
                    }
                }
                count++;
                // Rows are not placed in grid order, so the deepest row is tracked instead of
                // taking the last one placed.
                bottomRow = Math.Max(bottomRow, row.Row);
                // At 840 px with 264 px rows, columns 0, 1 and 2 start at x = 560, 288 and 16, and
                // grid row r starts at y = 16 + 56 * r.
                row.Button.Bounds = new Rectangle(totalWidth - PageMargin - (row.Col + 1) * rowWidth - row.Col * RowGap,
                    PageMargin + row.Row * (RowHeight + RowGap), rowWidth, RowHeight);
            }

            lblNoResult.Bounds = new Rectangle(PageMargin, 40, Math.Max(available, 0), 40);
            lblNoResult.Visible = count == 0;
            // Nine grid rows need 32 + 9 * 56 - 8 = 528 px. With no visible row, bottomRow stays
            // -1 and the height is 80 px, just enough for the no-result label at y 40 to 80.
            return PageMargin + PageMargin + (Math.Max(bottomRow + 1, 1)) * (RowHeight + RowGap) - RowGap;
        }

        private void EnsureVisible(ReportRow row)
        {
            // Without the scroll bar every row is already visible.
            if (!scrollBar.Visible)
                return;
            int visible = body.ClientSize.Height;
            Rectangle r = row.Button.Bounds;

            int value = scrollBar.Value;
            // The row is kept 16 px inside the view: with value 0, a 300 px view and a row from
            // 408 to 456, the value becomes 456 + 16 - 300 = 172.
            if (r.Top - PageMargin < value)
                value = r.Top - PageMargin;
            else if (r.Bottom + PageMargin > value + visible)
                value = r.Bottom + PageMargin - visible;
            SetScroll(value);
        }

        private void SetScroll(int value)
        {
            if (!scrollBar.Visible)
                return;
            // The clamp uses the stored contentHeight, so it matches the range set in the last
            // layout.
            int max = Math.Max(0, contentHeight - body.ClientSize.Height);
            scrollBar.Value = Math.Max(0, Math.Min(value, max));
        }

        /// <summary>The mouse wheel moves the scroll bar while it is shown.</summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (scrollBar != null && scrollBar.Visible)
            {
                // Only the sign of Delta is used, so each wheel event moves two rows, 112 px,
                // whatever its size.
                SetScroll(scrollBar.Value - Math.Sign(e.Delta) * 2 * (RowHeight + RowGap));
                HandledMouseEventArgs handled = e as HandledMouseEventArgs;
                if (handled != null)
                    handled.Handled = true;
                return;
            }
            base.OnMouseWheel(e);
        }

        private List<ReportRow> VisibleRows()
        {
            // Ordered by grid row and then column, so the first entry is the top row's rightmost
            // visible cell.
            return rows.Where(r => r.Button.Visible).OrderBy(r => r.Row).ThenBy(r => r.Col).ToList();
        }

        /// <summary>The text folded for the search, without surrounding
        /// spaces.</summary>
        private static string Normalize(string text)
        {
            // Search words and row text both go through this, so they are compared in the same
            // folded form.
            return clsSearchWords.Fold(text).Trim();
        }

        private static bool ContainsAll(string text, string[] words)
        {
            // Ordinal matching after folding; any single missing word rejects the row.
            foreach (string word in words)
                if (text.IndexOf(word, StringComparison.Ordinal) < 0)
                    return false;
            return true;
        }

        private Panel BuildHeader()
        {
            // The children are placed for the design width; their anchors and the Resize handler
            // below keep them in place once the header has its real width.
            int formWidth = 840;
            Panel header = new Panel
            {
                Dock = DockStyle.Top,
                Width = formWidth,
                Height = HeaderHeight,
                BackColor = Color.White,
                TabIndex = 0
            };
            header.Paint += (s, e) =>
            {
                using (Pen border = new Pen(CardBorder))
                    e.Graphics.DrawLine(border, 0, header.Height - 1, header.Width, header.Height - 1);
            };

            Label title = new Label
            {
                Text = "گزارشات",
                Font = UiFont(14F, FontStyle.Bold),
                ForeColor = TextDark,
                TextAlign = ContentAlignment.MiddleRight,
                AutoSize = false,
                Size = new Size(120, 30),
                Location = new Point(formWidth - PageMargin - 120, 8),
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };
            Label subtitle = new Label
            {
                Text = "با کلیدهای جهت\u200Cدار گزارش را انتخاب کنید یا نامش را تایپ کنید",
                Font = UiFont(8.5F),
                ForeColor = TextMuted,
                TextAlign = ContentAlignment.MiddleRight,
                AutoSize = false,
                Size = new Size(380, 20),
                Location = new Point(formWidth - PageMargin - 380, 38),
                Anchor = AnchorStyles.Top | AnchorStyles.Right
            };

            // BuildSearchBox sets searchBox and txtSearch, which the Resize handler below depends
            // on, so it must run first.
            header.Controls.Add(BuildSearchBox());
            header.Controls.Add(title);
            header.Controls.Add(subtitle);
            header.Resize += (s, e) =>
            {
                // At 840 px this is 840 - 32 - 120 - 12 = 676, capped to a 280 px box; at 262 px
                // it is 98, raised to the 120 px floor.
                int free = header.ClientSize.Width - IconBox - title.Width - 12;
                searchBox.Width = Math.Max(Math.Min(280, free), 120);
                // The text box leaves 48 px on the right for the magnifier.
                txtSearch.Width = searchBox.Width - RowHeight;
                // Index 1 is the magnifier because BuildSearchBox adds the text box first and the
                // magnifier second.
                searchBox.Controls[1].Left = searchBox.Width - FooterHeight; // the magnifier
                // Under 720 px the subtitle would run into the search box, so it is hidden.
                subtitle.Visible = header.ClientSize.Width >= 720;
            };
            return header;
        }

        private Panel BuildSearchBox()
        {
            searchBox = new Panel
            {
                Size = new Size(280, 36),
                Location = new Point(PageMargin, 15),
                BackColor = PageBack,
                Anchor = AnchorStyles.Top | AnchorStyles.Left
            };
            searchBox.Paint += (s, e) =>
            {
                // The border turns to the accent colour while the text box has focus; the focus
                // handlers below repaint the box.
                using (Pen border = new Pen(txtSearch.Focused ? BlueAccent : CardBorder))
                    e.Graphics.DrawRectangle(border, 0, 0, searchBox.Width - 1, searchBox.Height - 1);
            };

            Label search = new Label
            {
                Image = ButtonStyler.RenderIcon("\uE721", TextMuted, 16), // magnifier
                ImageAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.Transparent,
                Bounds = new Rectangle(searchBox.Width - FooterHeight, 1, 30, searchBox.Height - 2)
            };

            txtSearch = new TextBox
            {
                BorderStyle = BorderStyle.None,
                BackColor = PageBack,
                ForeColor = TextDark,
                RightToLeft = RightToLeft.Yes,
                Font = UiFont(9.75F),
                TabIndex = 0
            };
            // Centred vertically using the height the text box takes from its font.
            txtSearch.Location = new Point(10, (searchBox.Height - txtSearch.Height) / 2);
            txtSearch.Width = searchBox.Width - RowHeight;
            txtSearch.GotFocus += (s, e) => { searchBox.BackColor = txtSearch.BackColor = Color.White; searchBox.Invalidate(); };
            txtSearch.LostFocus += (s, e) => { searchBox.BackColor = txtSearch.BackColor = PageBack; searchBox.Invalidate(); };
            // Each change of the search text re-filters and re-lays out the rows.
            txtSearch.TextChanged += (s, e) => { LayoutRows(); };
            txtSearch.KeyDown += txtSearch_KeyDown;
            // The cue text goes to the native control, so it can be set only once the handle
            // exists.
            txtSearch.HandleCreated += (s, e) => { try { SendMessage(txtSearch.Handle, 0x1501, new IntPtr(1), "جستجوی گزارش..."); } catch (TypeLoadException) { } }; // no user32 under Mono: no cue text

            searchBox.Controls.Add(txtSearch);
            searchBox.Controls.Add(search);
            return searchBox;
        }

        private Panel BuildDescriptionBar()
        {
            Panel bar = new Panel
            {
                Dock = DockStyle.Bottom,
                Height = DescHeight,
                BackColor = Color.White,
                TabIndex = 3
            };
            // Both fonts are created once with the bar and reused by every paint.
            Font titleFont = UiFont(9.5F, FontStyle.Bold);
            Font textFont = UiFont(9F);
            bar.Paint += (s, e) =>
            {
                using (Pen border = new Pen(CardBorder))
                    e.Graphics.DrawLine(border, 0, 0, bar.Width, 0);
                if (describedRow == null)
                    return;
                // Title, then the description, right to left.
                int right = bar.Width - PageMargin;
                // The title is measured first, so the description can take the remaining width to
                // its left.
                int titleWidth = TextRenderer.MeasureText(describedRow.Title, titleFont, new Size(int.MaxValue, DescHeight),
                    TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding).Width;
                TextRenderer.DrawText(e.Graphics, describedRow.Title, titleFont, new Rectangle(right - titleWidth, 0, titleWidth, bar.Height), TextDark,
                    TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
                // A 10 px gap separates the title from the description.
                int dotRight = right - titleWidth - 10;
                // The width is clamped at 0 and the text ends with an ellipsis, so a long
                // description or a narrow bar cuts it short instead of overlapping the title.
                TextRenderer.DrawText(e.Graphics, describedRow.Description, textFont, new Rectangle(PageMargin, 0, Math.Max(dotRight - PageMargin, 0), bar.Height), TextMuted,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.Right | TextFormatFlags.RightToLeft | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            };
            // The title and description are placed from the bar's width, so any resize needs a
            // full repaint.
            bar.Resize += (s, e) => bar.Invalidate();
            return bar;
        }

        /// <summary>Shows the selected report's name and description in the
        /// common line at the foot of the list.</summary>
        private void Describe(ReportRow row)
        {
            // Clearing a line that is already empty is skipped, so no repaint is requested for it.
            if (row == null && describedRow == null)
                return;
            describedRow = row;
            // The bar is built after the rows are added, so a call before then only records the
            // row.
            if (descBar != null)
                descBar.Invalidate();
        }
    }
}
