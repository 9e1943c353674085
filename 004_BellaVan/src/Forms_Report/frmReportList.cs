/*
 * Shows a list of objects of type T in a read-only Telerik RadGridView. The window adds a search
 * box, an optional filter combo, a type menu, a mark filter, sorting by header click, and a footer
 * with print, preview, close and any extra buttons. Callers construct it with a title and items,
 * then add columns and options before the form loads. OnLoad styles the footer, runs the first
 * Fill and attaches saved column settings and row marks. Fill is the one pipeline from allItems to
 * the bound list: predicate filter, hidden types, mark filter, search words, sort, then row
 * numbers, shownRows and the summary. Column widths are measured from shownRows only after
 * OnShown, and ScheduleFit defers later measuring to the end of the current message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace BellaVan.Forms_Report
{
    /// <summary>
    /// T must be a reference type because rows are read back with "as T", and null stands for "no
    /// row".
    /// </summary>
    public class frmReportList<T> : frmJaltelin where T : class
    {
        /// <summary>
        /// Height of the footer panel that holds the summary label and the button strip.
        /// </summary>
        private const int FooterHeight = 56;
        private const int FooterButtonHeight = 36;
        /// <summary>
        /// Floor for every footer button width in StyleFooterButtons; with FooterButtonHeight it is
        /// also the initial size from NewFooterButton.
        /// </summary>
        private const int FooterButtonMinWidth = 112;
        /// <summary>
        /// Icon glyph strings drawn at 18 px by ButtonStyler.RenderIcon through SetFooterIcon.
        /// </summary>
        private const string GlyphPrint = "\uE749";
        private const string GlyphPreview = "\uE8A1";
        private const string GlyphClose = "\uE711";

        /// <summary>
        /// Full unfiltered source list. The reference never changes; Reload replaces its contents,
        /// and Fill only reads it.
        /// </summary>
        private readonly List<T> allItems;
        /// <summary>
        /// Properties of columns added through AddColumn, in the order they were added. Search text
        /// and the default mark key are built from these, so computed and extra columns never take
        /// part in either.
        /// </summary>
        private readonly List<PropertyInfo> dataProperties = new List<PropertyInfo>();
        /// <summary>
        /// Column name to property for AddColumn columns. Only these columns can be sorted by
        /// header click and measured by reflection in LongestTexts.
        /// </summary>
        private readonly Dictionary<string, PropertyInfo> propertyOf = new Dictionary<string, PropertyInfo>();
        /// <summary>
        /// Columns whose text colour follows RowColor; other columns ignore it.
        /// </summary>
        private readonly HashSet<string> coloredColumns = new HashSet<string>();
        /// <summary>
        /// Natural width of each footer button, recorded once in StyleFooterButtons.
        /// FitFooterButtons always scales from these values, so repeated resizes never compound the
        /// shrinking.
        /// </summary>
        private readonly Dictionary<Control, int> footerWidths = new Dictionary<Control, int>();
        /// <summary>
        /// Buttons from AddButton. Their count is also the insertion index, which keeps them ahead
        /// of the divider in the order they were added.
        /// </summary>
        private readonly List<ObvaVo.Windows.Forms.Button> extraButtons = new List<ObvaVo.Windows.Forms.Button>();

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody header;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody footer;
        private FlowLayoutPanel footerButtons;
        private Label footerDivider;
        private ObvaVo.Windows.Forms.Label lblTitle;
        private Panel toolbar;
        private TextBox txtSearch;
        private Label lblFilter;
        private ComboBox cmbFilter;
        private RadGridView grid;
        private Label lblSummary;
        private ObvaVo.Windows.Forms.Button btnPrint;
        private ObvaVo.Windows.Forms.Button btnPreview;
        private ObvaVo.Windows.Forms.Button btnClose;
        private Button btnColumns;
        private Button btnTypes;

        /// <summary>
        /// Distinct type names taken from allItems when SetTypeFilter runs. Reload does not
        /// recompute them.
        /// </summary>
        private List<string> typeNames = new List<string>();
        /// <summary>
        /// Types the user has hidden. The menu from clsDocumentTypeFilter receives this set and
        /// changes it; Fill excludes rows whose type is in it.
        /// </summary>
        private readonly HashSet<string> hiddenTypes = new HashSet<string>();
        private Func<T, string> typeOf;
        private string[] filterNames;
        /// <summary>
        /// Receives a row and the selected filter index (FilterIndex); false drops the row in Fill.
        /// </summary>
        private Func<T, int, bool> filterPredicate;
        /// <summary>
        /// Name of the AddColumn column last clicked for sorting; null keeps allItems order.
        /// </summary>
        private string sortColumn;
        private bool sortDescending;
        /// <summary>شماره هر ردیف به ترتیب نمایش فعلی</summary>
        private Dictionary<T, int> rowNumbers = new Dictionary<T, int>(new ReferenceComparer());
        /// <summary>ستون‌های محاسبه‌ای: نام ستون ↔ تابع محاسبه متن</summary>
        private readonly Dictionary<string, Func<T, string>> extraColumns = new Dictionary<string, Func<T, string>>();
        /// <summary>
        /// Columns that get double weight when spare width is shared out in DistributeWidths.
        /// </summary>
        private readonly HashSet<string> fillColumns = new HashSet<string>();
        private readonly HashSet<string> fixedWidthColumns = new HashSet<string>();
        /// <summary>
        /// Name of the single column that can show the zero mark. A later SetZeroMark call replaces
        /// both this name and its test.
        /// </summary>
        private string zeroMarkColumn;
        private Func<T, bool> zeroMark;
        /// <summary>
        /// Static cache shared by every instance of this generic type, filled on first use by
        /// ZeroMarkImage.
        /// </summary>
        private static Image zeroMarkImage;
        /// <summary>
        /// Rows bound by the last Fill, in display order. LongestTexts samples them and RowNumber
        /// width is based on their count.
        /// </summary>
        private List<T> shownRows = new List<T>();

        /// <summary>
        /// Called with the rows in grid order, the current filter index and true for preview, false
        /// for print.
        /// </summary>
        public Action<List<T>, int, bool> PrintAction;
        /// <summary>
        /// Produces the footer summary from the shown rows. Without it the footer shows a count
        /// label.
        /// </summary>
        public Func<List<T>, string> SummaryText;
        /// <summary>
        /// Text colour per row, applied only to columns registered as colored; null leaves the
        /// default colour.
        /// </summary>
        public Func<T, Color?> RowColor;
        /// <summary>
        /// Background per row for every cell. Current or selected rows get a 14% darker version;
        /// null restores the theme fill.
        /// </summary>
        public Func<T, Color?> RowBackColor;

        /// <summary>کلید ذخیره آرایش ستونها و عرض آنها - خالی برای غیرفعال بودن</summary>
        public string SettingsKey;

        /// <summary>عمل اجراشده با دوبار کلیک یا اینتر روی ردیف</summary>
        public Action<T> RowAction;

        /// <summary>عملی که در پایان بارگذاری پنجره اجرا می‌شود</summary>
        public Action LoadedAction;

        /// <summary>
        /// Name of the synthetic row-number column. It has no FieldName, so GridCellFormatting
        /// writes its text from rowNumbers.
        /// </summary>
        private const string RowNumberColumn = "RowNumber";

        /// <summary>
        /// True once a saved layout exists or the user drags a column edge with the left mouse
        /// button. From then on FitColumns keeps existing widths and sizes only new columns.
        /// </summary>
        private bool widthsByUser;
        /// <summary>
        /// Set in OnShown. Before that the grid has no final size, so FitColumns and ScheduleFit do
        /// nothing.
        /// </summary>
        private bool shown;
        /// <summary>
        /// Re-entrancy guard. Width changes made by FitColumns raise ColumnWidthChanged; this flag
        /// keeps them from counting as user changes and from queueing another fit.
        /// </summary>
        private bool fitting;
        /// <summary>
        /// Ensures at most one deferred fit is queued at a time.
        /// </summary>
        private bool fitPending;
        /// <summary>
        /// Visible column names joined by "|" at the last fit. A non-forced fit is skipped while
        /// this is unchanged.
        /// </summary>
        private string fitSignature;

        /// <summary>
        /// Cap on the natural width of a column whose longest texts contain spaces, since such text
        /// can wrap instead.
        /// </summary>
        private const int MaxNaturalWidth = 300;
        private const int MinWrapWidth = 120;
        /// <summary>
        /// Added to measured cell text width. It is also reused as the footer divider height.
        /// </summary>
        private const int CellPadding = 24;
        /// <summary>
        /// Only this many shown rows are sampled when measuring extra or computed columns, because
        /// their getters run per row.
        /// </summary>
        private const int ExtraSampleRows = 200;

        /// <summary>
        /// Adds a custom footer button ahead of the fixed ones and shows the divider. With the
        /// initial order divider, print, preview, close, the first extra button goes to index 0 and
        /// the second to index 1. Only buttons present when OnLoad runs StyleFooterButtons get the
        /// skin and take part in footer scaling.
        /// </summary>
        public Button AddButton(string text, EventHandler click)
        {
            ObvaVo.Windows.Forms.Button button = NewFooterButton(text);
            button.Click += click;
            footerButtons.Controls.Add(button);
            footerButtons.Controls.SetChildIndex(button, extraButtons.Count);
            extraButtons.Add(button);
            footerDivider.Visible = true;
            return button;
        }

        /// <summary>ردیف جاری گرید - تهی وقتی چیزی انتخاب نشده</summary>
        public T CurrentItem => grid.CurrentRow == null ? null : grid.CurrentRow.DataBoundItem as T;

        /// <summary>بارگذاری مجدد فهرست از منبع داده و به روزرسانی پنجره</summary>
        public void Reload(IEnumerable<T> items)
        {
            // Contents are replaced rather than the list reassigned, because allItems is readonly.
            // A null sequence becomes an empty list.
            allItems.Clear();
            allItems.AddRange(items ?? Enumerable.Empty<T>());
            Fill();
            // Forced, so widths are remeasured even when the visible columns are unchanged, since
            // the data is new.
            ScheduleFit(true);
        }

        /// <summary>
        /// Names of columns FitColumns has already sized. While empty, the fit is the first pass.
        /// </summary>
        private readonly HashSet<string> knownColumns = new HashSet<string>();
        #region نمای تنبل فهرست
        /// <summary>سازنده: فهرست اشیا و امکانات اختیاری پس از ساخت قابل افزودن است</summary>
        public frmReportList(string title, IEnumerable<T> items)
        {
            // ToList takes a snapshot, so later changes to the caller's sequence do not reach the
            // window until Reload.
            allItems = (items ?? Enumerable.Empty<T>()).ToList();
            BuildUi(title);
        }

        /// <summary>
        /// Builds all controls with layout suspended. Columns and options are added by the caller
        /// afterwards.
        /// </summary>
        private void BuildUi(string title)
        {
            SuspendLayout();
            Text = title;
            FormType = ObvaVo.Windows.Enumaration.FormType.Professional;
            // Text runs right to left, but RightToLeftLayout is off, so docking is not mirrored.
            // The toolbar controls are placed by hand from the right edge instead.
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(1100, 640);
            MinimumSize = new Size(760, 420);

            header = new ObvaVo.Windows.Forms.PanelHeaderFooterBody
            {
                Dock = DockStyle.Top,
                Height = 49,
                ForeColor = Color.Black,
                UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header
            };
            lblTitle = new ObvaVo.Windows.Forms.Label
            {
                Dock = DockStyle.Fill,
                Font = new Font("2  Titr", 12.0f, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(178))),
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                AutoEllipsis = true,
                Text = title
            };
            header.Controls.Add(lblTitle);

            // Width is set now so the right-relative positions computed below are correct before
            // docking resizes the panel. The Right anchor then keeps them in place.
            toolbar = new Panel { Dock = DockStyle.Top, Height = 62, BackColor = Color.White, Width = ClientSize.Width };
            // Draws a one-pixel line along the bottom edge to separate the toolbar from the grid.
            toolbar.Paint += (s, e) =>
            {
                using (Pen divider = new Pen(CardBorder))
                    e.Graphics.DrawLine(divider, 0, toolbar.Height - 1, toolbar.Width, toolbar.Height - 1);
            };
            var lblSearch = new Label { Text = "جستجو:", AutoSize = true, ForeColor = TextMuted };
            txtSearch = new TextBox { Width = 260, Font = new Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(178))) };
            // Every keystroke reruns the whole Fill pipeline.
            txtSearch.TextChanged += (s, e) => Fill();
            txtSearch.KeyDown += (s, e) =>
            {
                // Down arrow moves focus into the grid when there are rows. It pairs with Up on
                // the first grid row, which returns focus here.
                if (e.KeyCode == Keys.Down && grid.RowCount > 0) { grid.Focus(); e.Handled = true; }
            };
            // The filter label and combo stay hidden until SetFilter supplies the options.
            lblFilter = new Label { Text = "نمایش:", AutoSize = true, ForeColor = TextMuted, Visible = false };
            cmbFilter = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 170, Visible = false };
            cmbFilter.SelectedIndexChanged += (s, e) => Fill();
            // Controls chain leftwards from the right edge. With a 1100 px toolbar and a 50 px
            // label, the label sits at 1034, the 260 px box at 1034-8-260=766, and the filter
            // label 30 px further left.
            lblSearch.Location = new Point(toolbar.Width - 16 - lblSearch.PreferredWidth, 22);
            txtSearch.Location = new Point(lblSearch.Left - 8 - txtSearch.Width, 18);
            lblFilter.Location = new Point(txtSearch.Left - 30 - lblFilter.PreferredWidth, 22);
            cmbFilter.Location = new Point(lblFilter.Left - 8 - cmbFilter.Width, 18);
            foreach (Control c in new Control[] { lblSearch, txtSearch, lblFilter, cmbFilter })
                c.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            toolbar.Controls.AddRange(new Control[] { lblSearch, txtSearch, lblFilter, cmbFilter });

            footer = new ObvaVo.Windows.Forms.PanelHeaderFooterBody
            {
                Dock = DockStyle.Bottom,
                Height = FooterHeight,
                ForeColor = Color.Black,
                UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header
            };
            lblSummary = new Label
            {
                Dock = DockStyle.Fill,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                Padding = new Padding(16, 0, 16, 0),
                AutoEllipsis = true,
                Font = new Font("Segoe UI", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(178))),
                BackColor = Color.Transparent,
                ForeColor = Color.FromArgb(30, 41, 59)
            };
            btnPrint = NewFooterButton("چاپ");
            btnPreview = NewFooterButton("پیش\u200Cنمایش");
            btnClose = NewFooterButton("بستن");
            btnPrint.Click += (s, e) => RunPrint(false);
            btnPreview.Click += (s, e) => RunPrint(true);
            btnClose.Click += (s, e) => Close();

            // Tooltip texts name the same shortcuts that ProcessCmdKey handles.
            new ToolTip().SetToolTip(btnPrint, "چاپ (F9)");
            new ToolTip().SetToolTip(btnPreview, "پیش\u200Cنمایش (F8)");
            new ToolTip().SetToolTip(btnClose, "بستن (Esc)");
            // Thin vertical separator between extra buttons and the fixed ones. AddButton makes it
            // visible, and FitFooterButtons then reserves its width and margins.
            footerDivider = new Label
            {
                AutoSize = false,
                Size = new Size(1, CellPadding),
                Margin = new Padding(8, 6, 8, 6),
                BackColor = CardBorder,
                Visible = false
            };
            // Auto-sized, non-wrapping strip docked left. It shrinks with its buttons, leaving the
            // rest of the footer to the summary.
            footerButtons = new FlowLayoutPanel
            {
                Dock = DockStyle.Left,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                WrapContents = false,
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                Padding = new Padding(10, 10, 10, 0),
                BackColor = Color.Transparent
            };
            footerButtons.Controls.AddRange(new Control[] { footerDivider, btnPrint, btnPreview, btnClose });
            footer.Controls.Add(footerButtons);
            footer.Controls.Add(lblSummary);
            // Brought to the front so it is docked last and fills whatever the left-docked button
            // strip leaves.
            lblSummary.BringToFront();

            grid = BuildGrid();

            // The column-customizing button is placed in the header but stays hidden until OnLoad
            // finds a SettingsKey.
            btnColumns = clsCustomizeButton.AddForGrid(header, this, grid);
            btnColumns.Visible = false;   // ظاهری ستونها فقط وقتی SettingsKey تنظیم شود
            // Type-filter button beside the column button. It stays hidden until SetTypeFilter,
            // and each click opens ShowTypeMenu.
            btnTypes = clsCustomizeButton.AddBeside(btnColumns, "نوع سندها: همه", "\uE71C", 170, "نمایش فقط نوع سندهای انتخاب\u200Cشده");
            btnTypes.Visible = false;
            btnTypes.Click += (s, e) => ShowTypeMenu();

            Controls.Add(grid);
            Controls.Add(toolbar);
            Controls.Add(header);
            Controls.Add(footer);
            // Brought to the front so the Fill-docked grid takes only the space left after the
            // header, toolbar and footer are docked.
            grid.BringToFront();

            ResumeLayout(true);
        }

        /// <summary>
        /// Creates a flat, borderless footer button at the minimum size. Focus-state colours and
        /// images are left empty; its look comes from RoundButtonSkin in StyleFooterButtons.
        /// </summary>
        private static ObvaVo.Windows.Forms.Button NewFooterButton(string text)
        {
            return new ObvaVo.Windows.Forms.Button
            {
                Back_Color_On_Focuse = Color.Empty,
                Back_Color_On_Lost_Focuse = Color.Empty,
                Fore_Color_On_Focuse = Color.Empty,
                Fore_Color_On_Lost_Focuse = Color.Empty,
                Cursor = Cursors.Hand,
                FlatStyle = FlatStyle.Flat,
                FlatAppearance = { BorderSize = 0 },
                Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(178))),
                Image_On_Focuse = null,
                Image_On_Lost_Focuse = null,
                RightToLeft = RightToLeft.Yes,
                Margin = new Padding(4, 0, 4, 0),
                Size = new Size(FooterButtonMinWidth, FooterButtonHeight),
                Text = text,
                TextImageRelation = TextImageRelation.ImageBeforeText,
                UseCompatibleTextRendering = true,
                UseVisualStyleBackColor = true
            };
        }

        /// <summary>
        /// Called once from OnLoad, after any AddButton calls. Each call adds another footer Resize
        /// handler.
        /// </summary>
        private void StyleFooterButtons()
        {
            // چاپ = عملکرد اصلی پنجره: زمینه رنگی و نوشته روشن
            RoundButtonSkin.Attach(btnPrint, UiKit.Accent, Color.FromArgb(29, 78, 216), Color.Empty, Color.White);
            SetFooterIcon(btnPrint, GlyphPrint, Color.White);
            RoundButtonSkin.AttachOutline(btnPreview);
            SetFooterIcon(btnPreview, GlyphPreview, OutlineIcon);
            RoundButtonSkin.AttachOutline(btnClose);
            SetFooterIcon(btnClose, GlyphClose, OutlineIcon);
            foreach (ObvaVo.Windows.Forms.Button b in extraButtons)
            {
                // Extra buttons get the outline skin with no icon and a width of at least 112. A
                // text needing 140 px becomes 148, and one needing 60 px stays 112.
                RoundButtonSkin.AttachOutline(b);
                b.Image = null;
                b.Width = Math.Max(FooterButtonMinWidth, FooterFit.Need(b) + 8);
            }
            ObvaVo.Windows.Forms.Button[] footerButtonList = new[] { btnPrint, btnPreview, btnClose };
            // دکمه‌های ثابت همه به عرض بزرگترین آنها
            int footerWidth = Math.Max(FooterButtonMinWidth, footerButtonList.Max(b => FooterFit.Need(b) + 8));
            foreach (ObvaVo.Windows.Forms.Button b in footerButtonList)
                b.Width = footerWidth;

            // Records natural widths of every Button in the strip, extra ones included; the
            // divider is a Label and is skipped.
            foreach (Control b in footerButtons.Controls.OfType<Button>())
                footerWidths[b] = b.Width;
            footer.Resize += (s, e) => FitFooterButtons();
            FitFooterButtons();
        }

        /// <summary>
        /// اگر دکمه‌ها در پهنای نوار جا نشوند همه را با یک نسبت کوتاه می‌کند؛
        /// هر وقت جا باشد عرض طبیعی بازگردانده می‌شود.
        /// </summary>
        private void FitFooterButtons()
        {
            // The 130 px reserved for the summary, the strip padding, button margins and the
            // visible divider are taken from the footer width. Footer 400, padding 20 and three 8
            // px margins leave 226 px for 336 natural px.
            int naturalWidth = footerWidths.Values.Sum();
            int available = footer.ClientSize.Width - 130 - footerButtons.Padding.Horizontal
                          - footerWidths.Keys.Sum(b => b.Margin.Horizontal)
                          - (footerDivider.Visible ? footerDivider.Width + footerDivider.Margin.Horizontal : 0);
            // Scale factor: 1 when everything fits or nothing was recorded, which avoids dividing
            // by zero. A negative available width gives 0. With 226/336≈0.67 each 112 px button
            // becomes 75, which is then raised to the 76 px floor.
            double fit = naturalWidth <= 0 || available >= naturalWidth ? 1 : Math.Max(0, available) / (double)naturalWidth;
            footerButtons.SuspendLayout();
            foreach (KeyValuePair<Control, int> kv in footerWidths)
                kv.Key.Width = Math.Max(76, (int)(kv.Value * fit));
            footerButtons.ResumeLayout(true);
        }

        private static void SetFooterIcon(ObvaVo.Windows.Forms.Button b, string glyph, Color color)
        {
            // Focus-state images are cleared so only the rendered glyph in Image is shown.
            b.Image_On_Focuse = null;
            b.Image_On_Lost_Focuse = null;
            b.Image = ButtonStyler.RenderIcon(glyph, color, 18);
        }

        #endregion

        #region گرید

        /// <summary>
        /// The grid is read-only, with no add, delete or edit and no cell menu. Sorting and
        /// grouping are off, and its events drive fitting, formatting, header sorting and
        /// RowAction.
        /// </summary>
        private RadGridView BuildGrid()
        {
            var g = new RadGridView
            {
                Dock = DockStyle.Fill,
                AutoGenerateHierarchy = false,
                AutoSizeRows = true,
                Font = new Font("Segoe UI", 11.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(178)))
            };
            g.MasterTemplate.AllowAddNewRow = false;
            g.MasterTemplate.AllowCellContextMenu = false;
            g.MasterTemplate.AllowDeleteRow = false;
            g.MasterTemplate.AllowEditRow = false;
            g.MasterTemplate.EnableAlternatingRowColor = true;
            g.MasterTemplate.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            // A width change counts as the user's own only when it happens outside FitColumns
            // while the left mouse button is down.
            g.ColumnWidthChanged += (s, e) => { if (!fitting && (System.Windows.Forms.Control.MouseButtons & System.Windows.Forms.MouseButtons.Left) != 0) widthsByUser = true; };
            // A change in visible columns requests a non-forced fit, which runs only if the set of
            // visible names differs from fitSignature.
            g.ViewColumnsChanged += (s, e) => ScheduleFit(false);
            // A resize forces a full fit, because the free width to share out has changed.
            g.SizeChanged += (s, e) => ScheduleFit(true);
            // The grid's own sorting stays off; GridCellClick sorts the list and rebinds it
            // through Fill.
            g.EnableSorting = false;   // مرتبسازی را خودمان با کلیک روی عنوان انجام میدهیم
            g.EnableGrouping = false;
            g.ShowGroupPanel = false;
            g.TableElement.RowHeight = 30;
            g.TableElement.TableHeaderHeight = 40;
            g.ViewCellFormatting += GridCellFormatting;
            g.CellClick += GridCellClick;
            // Double-click runs RowAction only on data rows with a bound T; header and other rows
            // are ignored.
            g.CellDoubleClick += (s, e) => { T item = e.Row is GridViewDataRowInfo ? e.Row.DataBoundItem as T : null; if (item != null && RowAction != null) RowAction(item); };
            g.KeyDown += (s, e) =>
            {
                // Enter on a data row runs RowAction and is consumed, so the grid does not also
                // move to the next row. It is consumed even when the row has no bound item.
                if (e.KeyCode == Keys.Return && RowAction != null && g.CurrentRow is GridViewDataRowInfo)
                {
                    T item = g.CurrentRow.DataBoundItem as T;
                    if (item != null) RowAction(item);
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
                else if (e.KeyCode == Keys.Up && g.CurrentRow != null && g.MasterView.ChildRows.Count > 0 && g.CurrentRow == g.MasterView.ChildRows[0])
                {
                    txtSearch.Focus();
                    e.Handled = true;
                }
            };
            return g;
        }

        /// <param name="fill">این ستون سهم بیشتری از فضای آزاد پنجره می‌گیرد</param>
        /// <param name="colored">رنگ سطر از RowColor روی متن این ستون هم اثر میکند</param>
        public void AddColumn(string header, string property, int width = 100, string format = null, bool fill = false, bool alignRight = false, bool colored = false)
        {
            // The property must exist on T; otherwise ArgumentException is thrown before any
            // column is added.
            PropertyInfo info = typeof(T).GetProperty(property);
            if (info == null)
                throw new ArgumentException("ویژگی " + property + " در " + typeof(T).Name + " وجود ندارد");

            // The column Name equals the property name. propertyOf, sorting and GridCellFormatting
            // all look columns up by that name.
            var column = new GridViewTextBoxColumn
            {
                Name = property,
                FieldName = property,
                HeaderText = header,
                Width = width,
                MinWidth = 40,
                WrapText = true,
                TextAlignment = alignRight ? StartAlignment : ContentAlignment.MiddleCenter
            };
            // A format such as "N0" becomes "{0:N0}". The grid and LongestTexts both apply it, but
            // search matches the unformatted value text.
            if (format != null)
                column.FormatString = "{0:" + format + "}";
            if (fill)
                fillColumns.Add(property);

            grid.Columns.Add(column);
            dataProperties.Add(info);
            propertyOf[property] = info;
            if (colored)
                coloredColumns.Add(property);
        }

        /// <summary>
        /// MiddleLeft when the form is right-to-left, otherwise MiddleRight.
        /// </summary>
        private ContentAlignment StartAlignment => RightToLeft == RightToLeft.Yes ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleRight;

        /// <summary>ستون اضافی پنهان که در چینش ستونها قابل نمایش است. متن را getter هر ردیف پر می‌کند.</summary>
        public void AddExtraColumn(string header, string name, Func<T, string> getter, int width = 110)
              => AddGetterColumn("cf_" + name, header, getter, width, StartAlignment);

        /// <summary>ستون پنهانی که مقدارش از ردیف محاسبه می‌شود نه از خواندن مستقیم ویژگی</summary>
        public void AddComputedColumn(string header, string name, Func<T, string> getter, int width = 110)
            => AddGetterColumn(name, header, getter, width, ContentAlignment.MiddleCenter);

        /// <summary>
        /// Getter columns have no FieldName and start hidden. GridCellFormatting writes their text
        /// from the stored getter, and reusing a name replaces its getter.
        /// </summary>
        private void AddGetterColumn(string columnName, string header, Func<T, string> getter, int width, ContentAlignment alignment)
        {
            var column = new GridViewTextBoxColumn
            {
                Name = columnName,
                HeaderText = header,
                Width = width,
                MinWidth = 40,
                WrapText = true,
                IsVisible = false,
                TextAlignment = alignment
            };
            grid.Columns.Add(column);
            extraColumns[columnName] = getter;
        }

        /// <summary>
        /// Returns the visible "cf_" columns in grid index order, each with its header text minus
        /// any trailing " ▲" or " ▼" and its getter. Computed columns added without the prefix are
        /// never included.
        /// </summary>
        public List<KeyValuePair<string, Func<T, string>>> VisibleExtraColumns()
        {
            List<KeyValuePair<string, Func<T, string>>> result = new List<KeyValuePair<string, Func<T, string>>>();
            foreach (GridViewDataColumn c in grid.Columns.OfType<GridViewDataColumn>().OrderBy(x => x.Index))
            {
                Func<T, string> getter;
                if (c.IsVisible && c.Name != null && c.Name.StartsWith("cf_") && extraColumns.TryGetValue(c.Name, out getter))
                {
                    string name = c.HeaderText ?? "";
                    if (name.EndsWith(" ▲") || name.EndsWith(" ▼")) name = name.Substring(0, name.Length - 2);
                    result.Add(new KeyValuePair<string, Func<T, string>>(name, getter));
                }
            }
            return result;
        }

        public void SetColumnVisible(string name, bool visible)
        {
            // When the indexer returns null for the name, nothing changes.
            GridViewDataColumn c = grid.Columns[name];
            if (c != null) c.IsVisible = visible;
        }

        /// <summary>
        /// علامت ضربدر قرمز کوچک در سمت چپ خانه ستون داده‌شده برای ردیف‌هایی که isZero برایشان درست است
        /// </summary>
        public void SetZeroMark(string property, Func<T, bool> isZero)
        {
            // Only the test is stored here. GridCellFormatting draws the image when each cell of
            // this column is formatted.
            zeroMarkColumn = property;
            zeroMark = isZero;
        }

        private static Image ZeroMarkImage()
        {
            // Draws a 13×13 red anti-aliased cross on first use and keeps it for the life of the
            // process for every instance.
            if (zeroMarkImage == null)
            {
                var bmp = new Bitmap(13, 13);
                using (Graphics g = Graphics.FromImage(bmp))
                using (var pen = new Pen(Color.FromArgb(220, 38, 38), 2f) { StartCap = System.Drawing.Drawing2D.LineCap.Round, EndCap = System.Drawing.Drawing2D.LineCap.Round })
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    g.DrawLine(pen, 2, 2, 11, 11);
                    g.DrawLine(pen, 11, 2, 2, 11);
                }
                zeroMarkImage = bmp;
            }
            return zeroMarkImage;
        }

        /// <summary>
        /// کلید نشانه‌گذاری هر ردیف - در صورت تهی بودن، محتوای ویژگی‌های ردیف کلید است
        /// </summary>
        public Func<T, string> MarkKey;

        /// <summary>
        /// دکمه‌ای در نوار جستجو با منوی چندانتخابی
        /// </summary>
        public Button AddCheckMenu(string title, IList<string> names, bool[] state, Action<int, bool> changed)
        {
            // Creates a toolbar button that opens a multi-check menu. names and state must line
            // up: the menu reads state[i] for each i below names.Count.
            var button = new Button
            {
                Font = new Font("Tahoma", 9),
                ForeColor = clsCustomizeButton.AccentColor,
                BackColor = Color.White,
                UseVisualStyleBackColor = false,
                FlatStyle = FlatStyle.Flat,
                Cursor = Cursors.Hand,
                RightToLeft = RightToLeft.Yes,
                Image = ButtonStyler.RenderIcon("\uE71C", clsCustomizeButton.AccentColor),
                TextImageRelation = TextImageRelation.ImageBeforeText,
                Size = new Size(160, 32)
            };

            button.FlatAppearance.BorderColor = Color.FromArgb(191, 219, 254);
            button.FlatAppearance.MouseOverBackColor = Color.FromArgb(239, 246, 255);
            // Placed 12 px left of the combo when SetFilter has already shown it, otherwise left
            // of the search box. Call order decides the position.
            Control anchor = cmbFilter.Visible ? (Control)cmbFilter : txtSearch;
            button.Location = new Point(anchor.Left - 12 - button.Width, 15);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            toolbar.Controls.Add(button);

            Action refreshCaption = null;
            // Caption counts checked entries: none gives "هیچ", all gives "همه", and 2 of 5 gives
            // "2 از 5", then clsDigits.Convert is applied.
            refreshCaption = () =>
            {
                int selected = state.Count(s => s);
                button.Text = clsDigits.Convert(title + ": " + (selected == 0 ? "هیچ" : selected == state.Length ? "همه" : selected + " از " + state.Length));
            };
            refreshCaption();

            button.Click += (s, e) =>
            {
                // The menu is rebuilt on each click from the current state array, which is changed
                // in place. The changed callback is the only notification; this method never calls
                // Fill.
                var menu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes, Font = new Font("Segoe UI", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(178))), ShowCheckMargin = true, ShowImageMargin = false };
                for (int i = 0; i < names.Count; i++)
                {
                    int index = i;
                    var item = new ToolStripMenuItem(names[i]) { CheckOnClick = true, Checked = state[i] };
                    item.CheckedChanged += (s2, e2) => { state[index] = item.Checked; refreshCaption(); changed(index, item.Checked); };
                    menu.Items.Add(item);
                }
                // منو پس از هر انتخاب باز می‌ماند
                menu.Closing += (s2, e2) => { if (e2.CloseReason == ToolStripDropDownCloseReason.ItemClicked) e2.Cancel = true; };
                // Disposal is posted with BeginInvoke so it runs after the Closed event has
                // finished using the menu.
                menu.Closed += (s2, e2) => BeginInvoke((Action)menu.Dispose);
                menu.Show(button, new Point(0, button.Height));
            };
            return button;
        }

        /// <summary>ستون شماره ردیف به ترتیب نمایش فعلی</summary>
        public void AddRowNumberColumn(string header = "ردیف", int width = 55)
        {
            // MinWidth equals width, so DistributeWidths can never squeeze the row-number column
            // below its starting width.
            var column = new GridViewTextBoxColumn
            {
                Name = RowNumberColumn,
                HeaderText = header,
                Width = width,
                MinWidth = width,
                TextAlignment = ContentAlignment.MiddleCenter
            };
            grid.Columns.Add(column);
            fixedWidthColumns.Add(RowNumberColumn);
        }

        /// <summary>نوع سندها و فعالسازی صافی نمایش بر اساس آن برای سندها</summary>
        public void SetTypeFilter(Func<T, string> type)
        {
            // Type names come from the items present now. The button caption is built from these
            // names and the hidden set.
            typeOf = type;
            typeNames = allItems.Select(type).Distinct().ToList();
            btnTypes.Text = clsDocumentTypeFilter.Caption(typeNames, hiddenTypes);
            btnTypes.Visible = true;
        }

        private void ShowTypeMenu()
        {
            // Each change in the menu updates the caption and refills the grid immediately.
            ContextMenuStrip menu = clsDocumentTypeFilter.Build(typeNames, hiddenTypes, () =>
            {
                btnTypes.Text = clsDocumentTypeFilter.Caption(typeNames, hiddenTypes);
                Fill();
            });
            menu.Closed += (s, e) => BeginInvoke((Action)menu.Dispose);
            menu.Show(btnTypes, new Point(0, btnTypes.Height));
        }

        /// <summary>
        /// گزینه‌های صافی نمایش و شرط هر گزینه
        /// </summary>
        public void SetFilter(string[] names, Func<T, int, bool> predicate, int selected = 0)
        {
            // Setting SelectedIndex raises SelectedIndexChanged, which runs Fill with the new
            // predicate; selected must be a valid index into names.
            filterNames = names;
            filterPredicate = predicate;
            cmbFilter.Items.Clear();
            cmbFilter.Items.AddRange(names);
            lblFilter.Visible = cmbFilter.Visible = true;
            cmbFilter.SelectedIndex = selected;
        }

        #endregion

        #region رفتار

        protected override void OnLoad(EventArgs e)
        {
            // The first Fill runs before Marks exists, so it applies no mark filter; FilterChanged
            // refills once marks are attached.
            base.OnLoad(e);
            StyleFooterButtons();
            Fill();

            // The grid is named from SettingsKey before HasSaved is asked, so any saved layout is
            // found under that name.
            if (!string.IsNullOrEmpty(SettingsKey))
                grid.Name = "grid_" + SettingsKey;
            widthsByUser = clsGridLayout.HasSaved(this, grid);
            if (!string.IsNullOrEmpty(SettingsKey))
            {
                clsGridColumns.Attach(grid, SettingsKey);
                btnColumns.Visible = true;
            }
            else if (btnTypes.Visible)
            {
                // Without SettingsKey the column button stays hidden, so the type button moves
                // into its place.
                btnTypes.Left = btnColumns.Left;
            }
            // Marks are stored under SettingsKey, or the window title when no key is set. Each
            // row's mark key comes from MarkKey or, by default, from its column values.
            Func<T, string> keyOf = MarkKey ?? ContentMarkKey;
            Marks = clsGridMarks.Attach(grid, !string.IsNullOrEmpty(SettingsKey) ? SettingsKey : Text, o => keyOf((T)o));
            Marks.CanFilter = true;
            Marks.FilterChanged += (s, ev) => Fill();
            // LoadedAction runs last, after the first Fill and after marks and column settings are
            // attached.
            if (LoadedAction != null) LoadedAction();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (grid.RowCount > 0)
                ActiveControl = grid;   // بلافاصله فلش بالا/پایین انتخاب ردیف و اینتر باز شدن سند کار کند
            // shown must be set before FitColumns, which does nothing while it is false.
            shown = true;
            FitColumns(true);
        }

        /// <summary>اندازه‌گیری ستون‌ها را به پایان نوبت جاری پیام‌ها موکول می‌کند</summary>
        private void ScheduleFit(bool force)
        {
            // BeginInvoke needs a window handle. The other checks drop requests before showing,
            // while one is queued, or while fitting is running.
            if (!shown || fitPending || fitting || !IsHandleCreated)
                return;
            fitPending = true;
            BeginInvoke((Action)(() => { fitPending = false; FitColumns(force); }));
        }

        private void FitColumns(bool force)
        {
            if (!shown || fitting || grid == null || grid.IsDisposed)
                return;
            // Only visible data columns are measured. The signature of their names lets non-forced
            // requests return early when nothing changed.
            List<GridViewDataColumn> cols = grid.Columns.OfType<GridViewDataColumn>().Where(c => c.IsVisible).ToList();
            string signature = string.Join("|", cols.Select(c => c.Name).ToArray());
            if (cols.Count == 0 || (!force && signature == fitSignature))
                return;
            fitSignature = signature;

            fitting = true;
            try
            {
                Font font = grid.Font;
                using (Font headerFont = new Font(font, FontStyle.Bold))
                {
                    // First pass means no column has been sized yet. With user widths it leaves
                    // every saved width alone.
                    bool firstPass = knownColumns.Count == 0;
                    var sizes = cols.ToDictionary(c => c, c => Measure(c, font, headerFont));
                    // With user or saved widths, only columns appearing for the first time get
                    // their natural width. Otherwise the whole width is redistributed.
                    if (widthsByUser)
                    {
                        // عرض ذخیره‌شده کاربر حفظ می‌شود؛ فقط ستون‌های تازه اندازه می‌گیرند
                        if (!firstPass)
                            foreach (GridViewDataColumn c in cols.Where(c => !knownColumns.Contains(c.Name)))
                                c.Width = Math.Max(c.MinWidth, sizes[c][0]);
                    }
                    else
                        DistributeWidths(cols, sizes);
                    // Remembers every visible column so later passes treat only genuinely new
                    // columns as new.
                    foreach (GridViewDataColumn c in cols)
                        knownColumns.Add(c.Name);

                }
            }
            finally { fitting = false; }
        }

        /// <summary>
        /// پهنای گرید را میان ستون‌ها تقسیم می‌کند: در کمبود جا ستون‌ها تا حداقل خود کوتاه می‌شوند و فضای اضافی به نسبت عرض (ستون‌های fill دو برابر) پخش می‌شود
        /// </summary>
        private void DistributeWidths(List<GridViewDataColumn> cols, Dictionary<GridViewDataColumn, int[]> sizes)
        {
            // Width to share out: client width minus a vertical scrollbar, 30 px for a row header
            // when shown, and 4 px. Each sizes entry is [natural, minimum].
            int free = grid.ClientSize.Width - SystemInformation.VerticalScrollBarWidth
                - (grid.MasterTemplate.ShowRowHeaderColumn ? 30 : 0) - 4;
            double total = cols.Sum(c => sizes[c][0]);
            var widths = cols.ToDictionary(c => c, c => (double)sizes[c][0]);

            if (total > free)
            {
                // Squeeze is the share of each column's slack given up. Free 500 with naturals
                // 300+300 and minimums 200+150 gives excess 250 and squeeze 0.4, so widths become
                // 260 and 240. Squeeze is capped at 1, which leaves every column at its minimum
                // even if that still overflows.
                double excess = cols.Sum(c => sizes[c][0] - sizes[c][1]);
                double squeeze = excess <= 0 ? 0 : Math.Min(1.0, (total - free) / excess);
                foreach (GridViewDataColumn c in cols)
                    widths[c] = sizes[c][0] - squeeze * (sizes[c][0] - sizes[c][1]);
            }
            else if (total < free)
            {
                // Spare width goes out in proportion to natural width, with fill columns counted
                // twice. Free 700 with a fill column of 200 and another of 300 gives weight 700,
                // so the widths become about 314 and 386.
                double weight = cols.Sum(c => sizes[c][0] * (fillColumns.Contains(c.Name) ? 2.0 : 1.0));
                foreach (GridViewDataColumn c in cols)
                    widths[c] = sizes[c][0] + (free - total) * sizes[c][0] * (fillColumns.Contains(c.Name) ? 2.0 : 1.0) / weight;
            }
            foreach (GridViewDataColumn c in cols)
                c.Width = Math.Max(c.MinWidth, (int)widths[c]);
        }

        /// <summary>
        /// عرض طبیعی ستون و کمترین عرض قابل قبول آن را از عنوان و بلندترین متن‌های ستون حساب می‌کند
        /// </summary>
        private int[] Measure(GridViewDataColumn c, Font font, Font headerFont)
        {
            // Any sort arrow is removed so it does not affect the measured header width.
            string header = c.HeaderText ?? "";
            if (header.EndsWith(" ▲") || header.EndsWith(" ▼"))
                header = header.Substring(0, header.Length - 2);
            int natural = TextWidth(header, headerFont) + 20;
            // The header can wrap at spaces, so its floor is its widest single word plus 20. A
            // two-word header 150 px wide with words of 70 and 80 px has floor 100 and natural
            // max(100, 75+20) = 100.
            int wrapFloor = header.Split(' ').Select(w => TextWidth(w, headerFont)).DefaultIfEmpty(0).Max() + 20;
            if (header.IndexOf(' ') >= 0)
                natural = Math.Max(wrapFloor, natural / 2 + 20);

            List<string> longest = LongestTexts(c);

            int cellNatural = longest.Select(t => TextWidth(t, font)).DefaultIfEmpty(0).Max() + CellPadding;
            bool longWord = longest.Any(t => t.IndexOf(' ') >= 0);
            // When any long text has a space, natural width is capped at 300 because it can wrap.
            // Cells measuring 400+24 give need max(header, 300); without spaces need stays 424.
            int need = Math.Max(natural, longWord ? Math.Min(cellNatural, MaxNaturalWidth) : cellNatural);
            need = Math.Max(need, c.MinWidth);
            // Minimum width: for wrappable text, the header word floor or up to 120. Otherwise it
            // equals need, so such a column is never squeezed. The result is [need, min(wrap,
            // need)].
            int wrap = longWord ? Math.Max(wrapFloor, Math.Min(need, MinWrapWidth)) : Math.Max(need, wrapFloor);
            return new[] { need, Math.Min(wrap, need) };
        }

        private static int TextWidth(string text, Font font)
        {
            // Measures one unpadded line with unlimited room, giving the width the text would take
            // unwrapped.
            return TextRenderer.MeasureText(text, font, new Size(int.MaxValue, int.MaxValue),
                TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width;
        }

        /// <summary>چند متن بلندتر ستون برای اندازه‌گیری عرض</summary>
        private List<string> LongestTexts(GridViewDataColumn c)
        {
            // Gives up to 12 texts of the column, longest by character count, for pixel measuring.
            PropertyInfo property;
            Func<T, string> get;
            IEnumerable<T> sample = shownRows;
            // For the row-number column the widest text is the total count. For example, 1234 rows
            // are measured as "1,234" after clsDigits.Convert.
            if (c.Name == RowNumberColumn)
                return new List<string>() { clsDigits.Convert(shownRows.Count.ToString("#,0")) };
            // Getter columns sample only the first 200 shown rows. Property columns read every
            // shown row through reflection with the column's format string.
            if (extraColumns.TryGetValue(c.Name, out get))
                sample = shownRows.Take(ExtraSampleRows);   // محاسبه ستون‌های اضافی ممکن است کند باشد
            else if (propertyOf.TryGetValue(c.Name, out property))
            {
                string format = c.FormatString;
                get = item =>
                {
                    object value = property.GetValue(item, null);
                    return value == null ? "" : string.IsNullOrEmpty(format) ? Convert.ToString(value) : string.Format(format, value);
                };
            }
            else
                return new List<string>();
            // Character length picks candidates before pixel widths are measured. An unknown
            // column returns an empty list, and Measure then uses padding alone.
            return sample.Select(item => clsDigits.Convert(get(item) ?? "")).OrderByDescending(t => t.Length).Take(12).ToList();
        }

        public clsGridMarks.Handle Marks { get; private set; }

        /// <param name="item">سند هر ردیف</param>
        public int MarkOf(T item)
        {
            // Returns 0 before OnLoad attaches Marks; otherwise the mark stored for this row.
            return Marks != null ? Marks.Get(item) : 0;
        }

        /// <summary>
        /// کلید پیش‌فرض نشانه‌گذاری هر ردیف: محتوای همه ویژگی‌های ستون‌ها
        /// </summary>
        private string ContentMarkKey(T item) =>
            "~" + string.Join("\u001F", dataProperties.Select(p => Convert.ToString(p.GetValue(item, null),
                System.Globalization.CultureInfo.InvariantCulture)).ToArray());

        /// <summary>
        /// With no selection the combo index is -1, which maps to the first option 0.
        /// </summary>
        private int FilterIndex => cmbFilter.SelectedIndex < 0 ? 0 : cmbFilter.SelectedIndex;

        private void Fill()
        {
            // Returns while the grid is not yet built.
            if (grid == null)
                return;

            IEnumerable<T> view = allItems;
            if (filterPredicate != null)
                view = view.Where(i => filterPredicate(i, FilterIndex));
            // The type filter applies only when SetTypeFilter was called and at least one type is
            // hidden.
            if (typeOf != null && hiddenTypes.Count > 0)
                view = view.Where(i => !hiddenTypes.Contains(typeOf(i)));
            if (Marks != null && Marks.Filter != clsGridMarks.MarkFilter.All)
                view = view.Where(i => Marks.Passes(i));

            // The search text is normalised and split on spaces. Every word must occur in the
            // normalised, space-joined values of the AddColumn properties, so "12 ab" matches only
            // rows containing both pieces.
            string[] words = Normalize(txtSearch.Text).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0)
                view = view.Where(i =>
                {
                    string hay = Normalize(string.Join(" ", dataProperties.Select(p => Convert.ToString(p.GetValue(i, null))).ToArray()));
                    return words.All(w => hay.Contains(w));
                });

            // The filter chain is materialised once here, so the predicates run one time per Fill.
            List<T> list = view.ToList();

            PropertyInfo sortProperty;
            // Sorting applies only to AddColumn columns and uses ValueComparer on the raw property
            // values.
            if (sortColumn != null && propertyOf.TryGetValue(sortColumn, out sortProperty))
            {
                Func<T, object> key = i => sortProperty.GetValue(i, null);
                list = (sortDescending
                    ? list.OrderByDescending(key, new ValueComparer())
                    : list.OrderBy(key, new ValueComparer())).ToList();
            }

            // Row numbers are 1-based in the final sorted order. A new reference-keyed dictionary
            // replaces the old one on every Fill.
            rowNumbers = new Dictionary<T, int>(new ReferenceComparer());
            for (int i = 0; i < list.Count; i++)
                rowNumbers[list[i]] = i + 1;
            shownRows = list;
            // Rebinding with a new BindingList replaces the grid rows; measuring later reads
            // shownRows rather than the grid.
            grid.DataSource = new BindingList<T>(list);

            lblSummary.Text = clsDigits.Convert(SummaryText != null ? SummaryText(list) : "تعداد: " + list.Count.ToString("#,0"));
            // Print and preview are disabled while no rows are shown; ProcessCmdKey checks these
            // flags too.
            btnPrint.Enabled = btnPreview.Enabled = list.Count > 0;
        }

        private void GridCellClick(object sender, GridViewCellEventArgs e)
        {
            // Only header clicks on AddColumn columns sort. Row-number, extra and computed columns
            // ignore clicks.
            if (!(e.Row is GridViewTableHeaderRowInfo) || e.Column == null || !propertyOf.ContainsKey(e.Column.Name))
                return;

            string property = e.Column.Name;
            // Clicking the sorted column again flips direction, and any other column starts
            // ascending. Clicking A gives ascending, A again descending, then B ascending.
            sortDescending = sortColumn == property && !sortDescending;
            sortColumn = property;
            Fill();

            // The arrow is removed from every header first, so at most one header shows " ▲" or "
            // ▼".
            foreach (GridViewDataColumn column in grid.Columns)
            {
                if (column.HeaderText != null && (column.HeaderText.EndsWith(" ▲") || column.HeaderText.EndsWith(" ▼")))
                    column.HeaderText = column.HeaderText.Substring(0, column.HeaderText.Length - 2);
            }
            GridViewDataColumn clicked = grid.Columns[property];
            if (clicked != null)
                clicked.HeaderText += sortDescending ? " ▼" : " ▲";
        }

        /// <summary>
        /// Runs for each visible data cell as it is formatted. Telerik reuses cell elements across
        /// rows, so every local value set here is reset in the matching else branch to avoid
        /// leaking onto other rows.
        /// </summary>
        private void GridCellFormatting(object sender, CellFormattingEventArgs e)
        {
            GridCellElement element = e.CellElement;
            if (element == null || e.Column == null || !(e.Row is GridViewDataRowInfo))
                return;

            string name = e.Column.Name;
            T item = e.Row.DataBoundItem as T;

            int number;
            Func<T, string> get;
            // Row-number and getter columns have no FieldName, so their text is written here on
            // each format.
            if (name == RowNumberColumn)
                element.Text = item != null && rowNumbers.TryGetValue(item, out number) ? clsDigits.Convert(number.ToString("#,0")) : "";
            else if (extraColumns.TryGetValue(name, out get))
                element.Text = item != null ? clsDigits.Convert(get(item)) : "";
            else
            {
                // Other cells keep the grid's formatted text, passed through clsDigits.Convert and
                // assigned only when it changes.
                string symbol = clsDigits.Convert(element.Text);
                if (symbol != element.Text)
                    element.Text = symbol;
            }

            if (RowBackColor != null)
            {
                Color? backColor = item == null ? (Color?)null : RowBackColor(item);
                if (backColor.HasValue)
                {
                    // Current or selected rows use a 14% darker version of the row colour so they
                    // stay distinguishable.
                    Color fill = e.Row.IsCurrent || e.Row.IsSelected ? Darken(backColor.Value, 0.14) : backColor.Value;
                    element.DrawFill = true;
                    element.NumberOfColors = 1;
                    element.GradientStyle = GradientStyles.Solid;
                    element.BackColor = fill;
                }
                else
                {
                    element.ResetValue(LightVisualElement.DrawFillProperty, ValueResetFlags.Local);
                    element.ResetValue(LightVisualElement.NumberOfColorsProperty, ValueResetFlags.Local);
                    element.ResetValue(LightVisualElement.GradientStyleProperty, ValueResetFlags.Local);
                    element.ResetValue(VisualElement.BackColorProperty, ValueResetFlags.Local);
                }
            }

            // Text colour applies only to columns registered with colored: true in AddColumn.
            if (RowColor != null && coloredColumns.Contains(name))
            {
                Color? color = item == null ? (Color?)null : RowColor(item);
                if (color.HasValue)
                    element.ForeColor = color.Value;
                else
                    element.ResetValue(VisualElement.ForeColorProperty, ValueResetFlags.Local);
            }

            if (zeroMark != null && name == zeroMarkColumn)
            {
                // The cross is overlaid on the left of the text and removed again for rows that
                // fail the test.
                if (item != null && zeroMark(item))
                {
                    element.Image = ZeroMarkImage();
                    element.ImageAlignment = ContentAlignment.MiddleLeft;
                    element.TextImageRelation = TextImageRelation.Overlay;
                }
                else
                {
                    element.ResetValue(LightVisualElement.ImageProperty, ValueResetFlags.Local);
                    element.ResetValue(LightVisualElement.TextImageRelationProperty, ValueResetFlags.Local);
                    element.ResetValue(LightVisualElement.ImageAlignmentProperty, ValueResetFlags.Local);
                }
            }
        }

        private static Color Darken(Color c, double amount)
        {
            // Scales each channel toward black and drops alpha to fully opaque. (200,100,50) with
            // 0.14 gives (172,86,43).
            return Color.FromArgb(
                (int)(c.R * (1 - amount)),
                (int)(c.G * (1 - amount)),
                (int)(c.B * (1 - amount)));
        }

        private static string Normalize(string text)
        {
            // Applies to both the search box and row text, so both sides are compared in the same
            // folded form.
            return clsSearchWords.Fold(text).Trim();
        }

        private void RunPrint(bool preview)
        {
            if (PrintAction == null)
                return;

            // Reads rows in the grid's current order, which follows Fill's list because grid
            // sorting is off, and skips rows without a bound T.
            List<T> rows = grid.Rows.Select(r => r.DataBoundItem as T).Where(r => r != null).ToList();
            if (rows.Count == 0)
                return;
            PrintAction(rows, FilterIndex, preview);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F9 or Ctrl+P prints and F8 previews. The keys are consumed even when printing is
            // disabled.
            if (keyData == Keys.F9 || keyData == (Keys.Control | Keys.P))
            {
                if (btnPrint.Enabled)
                    RunPrint(false);
                return true;
            }
            if (keyData == Keys.F8)
            {
                if (btnPreview.Enabled)
                    RunPrint(true);
                return true;
            }
            // Escape first clears a non-empty search, then closes the window on a second press.
            if (keyData == Keys.Escape)
            {
                if (txtSearch.Text.Length > 0)
                    txtSearch.Clear();
                else
                    Close();
                return true;
            }
            // Ctrl+F puts focus in the search box with its text selected for overwriting.
            if (keyData == (Keys.Control | Keys.F))
            {
                txtSearch.Focus();
                txtSearch.SelectAll();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        private static readonly Color PageBack = Color.FromArgb(243, 245, 249);
        /// <summary>
        /// Border colour for the toolbar's bottom line and the footer divider.
        /// </summary>
        private static readonly Color CardBorder = Color.FromArgb(226, 232, 240);
        private static readonly Color TextMuted = Color.FromArgb(100, 116, 139);
        private static readonly Color OutlineIcon = Color.FromArgb(71, 85, 105);

        /// <summary>مقایسه مقادیر هم‌نوع با خودشان و در غیر این صورت به صورت متن</summary>
        private class ValueComparer : IComparer<object>
        {
            public int Compare(object a, object b)
            {
                // Nulls sort first, and two nulls are equal.
                if (a == null || b == null)
                    return a == null ? (b == null ? 0 : -1) : 1;
                IComparable cmp = a as IComparable;
                // Values of different types, or ones that are not IComparable, compare as
                // current-culture text. The int 5 against the string "10" compares "5" with "10".
                if (cmp == null || a.GetType() != b.GetType())
                    return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
                return cmp.CompareTo(b);
            }
        }

        /// <summary>مقایسه ردیف‌ها بر اساس مرجع شیء</summary>
        private class ReferenceComparer : IEqualityComparer<T>
        {
            /// <summary>
            /// Rows are matched by identity, so two equal-valued items still get their own row
            /// numbers.
            /// </summary>
            public bool Equals(T a, T b) => ReferenceEquals(a, b);
            /// <summary>
            /// RuntimeHelpers.GetHashCode ignores any override on T, keeping hashing consistent
            /// with reference equality.
            /// </summary>
            public int GetHashCode(T item) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(item);
        }

    }
}
