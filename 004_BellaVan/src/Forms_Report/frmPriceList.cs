/*
 * Builds and shows a product price list, then prints it or exports it to CSV. The filter card's
 * controls are read by Collect into a PriceListQuery, and clsPriceList.Build turns that query into
 * items. BuildColumns then describes the columns as Col objects, each with a text delegate.
 * BuildRows uses those delegates to turn the items into ListRow display rows, with optional group
 * header rows, and FillGrid copies the rows into the grid. Print and Export reuse the same cols,
 * rows and last* fields, so they always match the last successful load. Option changes are
 * debounced through reloadTimer, and the placed and loading flags mute the change handlers during
 * setup and preset application.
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
using BellaVan.Classes;

namespace BellaVan.Forms_Report {

    /// <summary>
    /// لیست قیمت — فرم فقط واسط کار است؛ داده را Classes.clsPriceList می\u200Cسازد.
    /// </summary>
    public class frmPriceList : frmJaltelin {

        // ================= ساختار =================

        public frmPriceList() {
            this.ModernFields = false;
            // KeyPreview lets the form see keys first, although the F5/F8/F9/Esc shortcuts are
            // handled in ProcessCmdKey.
            this.KeyPreview = true;

            this.Text = "لیست قیمت";

            // The size is capped by the primary screen's working area. For example, a 1366×728
            // area gives a client size of min(1200, 1346) × min(900, 688) = 1200 × 688.
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            this.ClientSize = new Size(Math.Min(1200, area.Width - 20), Math.Min(900, area.Height - 40));
            this.MinimumSize = new Size(Math.Min(1120, area.Width - 20), 640);
            this.StartPosition = FormStartPosition.CenterScreen;

            this.BackColor = CheckFormKit.PageBack;
            this.RightToLeft = RightToLeft.Yes;

            // BuildLayout only creates the controls. Positioning needs the real card width, so it
            // waits until OnLoad calls PlaceFields.
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private SettingsCard cardFilter;
        /// <summary>
        /// Each combo's item position is what Collect reads, so these lists and their
        /// order-dependent mappings must stay in step.
        /// </summary>
        private ComboBox cmbPreset, cmbGroup, cmbWarehouse, cmbStockFilter, cmbSort, cmbStockMode, cmbRound;
        private TextBox txtSearch, txtTitle, txtNote;
        private NumericUpDown numAdjust;
        private CheckBox chkPrice, chkStock, chkRow, chkCode, chkBarcode, chkUnit, chkDescription, chkGroupTitles, chkHidePriceless, chkHeader;
        private Button btnShow, btnPrint, btnPreview, btnExport;
        private Label lblSide, lblMessage;

        private DataGridView grid;
        /// <summary>
        /// Single-shot debounce timer: ScheduleReload restarts it, and its Tick stops it before
        /// loading, so a burst of changes causes only one reload.
        /// </summary>
        private Timer reloadTimer;
        /// <summary>
        /// Index of the last entry in Presets. Selecting it never applies a preset; it only marks
        /// that the options were edited by hand.
        /// </summary>
        private const int PresetCustom = 4;
        /// <summary>
        /// placed becomes true only after OnLoad has laid out fields and filled the combos. loading
        /// is true while code sets controls, so that the handlers ignore those changes.
        /// </summary>
        private bool placed, loading;
        /// <summary>
        /// Column definitions from the last BuildColumns. Grid column i, print column i and CSV
        /// column i all map to cols[i].
        /// </summary>
        private List<Col> cols = new List<Col>();
        /// <summary>
        /// Display rows (group headers plus items) from the last BuildRows. Print and Export walk
        /// this list rather than the grid.
        /// </summary>
        private List<ListRow> rows = new List<ListRow>();
        /// <summary>
        /// Number of real items, not counting group rows. Zero disables print, preview and export.
        /// </summary>
        private int itemCount;
        private string lastGroupText = "", lastWarehouseText = "";
        /// <summary>
        /// Query of the last successful load. It stays null until a load succeeds, and Print and
        /// Export return early while it is null.
        /// </summary>
        private PriceListQuery lastQuery;
        /// <summary>
        /// Stock display mode captured at load time. Export uses it to decide whether stock is
        /// written as a raw number.
        /// </summary>
        private int lastStockMode;

        private static readonly Color GroupBack = Color.FromArgb(226, 232, 240);
        private static readonly Color PriceInk = Color.FromArgb(21, 128, 61);

        /// <summary>
        /// Creates a drop-down-only combo and selects the first item. The change handler is
        /// attached after that selection, so the initial SelectedIndex = 0 never triggers a reload.
        /// </summary>
        private ComboBox NewCombo(params string[] items) {
            ComboBox combo = new ComboBox {
                DropDownStyle = ComboBoxStyle.DropDownList,
                RightToLeft = RightToLeft.Yes,
            };
            combo.Items.AddRange(items.Select(i => (object)i).ToArray());
            if (items.Length > 0) {
                combo.SelectedIndex = 0;
            }
            combo.SelectedIndexChanged += OptionChanged;
            return combo;
        }

        /// <summary>
        /// Same pattern as NewCombo: Checked is set in the initializer before OptionChanged is
        /// attached, so the initial state raises no event.
        /// </summary>
        private CheckBox NewCheck(string text, bool value) {
            CheckBox check = new CheckBox {
                Text = text,
                Checked = value,
                RightToLeft = RightToLeft.Yes,
                AutoSize = false,
                BackColor = Color.Transparent,
                ForeColor = Color.FromArgb(75, 85, 99),
                Font = CheckFormKit.Regular(8.75f),
            };
            check.CheckedChanged += OptionChanged;
            return check;
        }

        /// <summary>
        /// Creates every control and hooks up its events. kindChecks is already an empty list here
        /// because field initializers run before the constructor body.
        /// </summary>
        private void BuildLayout() {
            Color accent = CheckFormKit.Accent;

            cmbPreset = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            cmbPreset.Items.AddRange(Presets.Select(p => (object)p).ToArray());
            cmbPreset.SelectedIndex = 0;
            cmbPreset.SelectedIndexChanged += (s, e) => {
                // The custom entry is set by MarkCustom and must not reset the options. Changes
                // made before OnLoad finishes, or while ApplyPreset is running, are ignored as
                // well.
                if (!placed || loading || cmbPreset.SelectedIndex == PresetCustom) {
                    return;
                }
                ApplyPreset(cmbPreset.SelectedIndex);
                ScheduleReload();
            };

            cmbGroup = NewCombo("همه کالاها");
            cmbWarehouse = NewCombo("جمع همه انبارها");
            cmbStockFilter = NewCombo(StockFilters);
            cmbSort = NewCombo(SortNames);
            cmbStockMode = NewCombo(StockModes);
            cmbRound = NewCombo(RoundNames);

            txtSearch = new TextBox { RightToLeft = RightToLeft.Yes };
            txtSearch.TextChanged += OptionChanged;
            // Enter loads immediately instead of waiting for the timer, which LoadReport stops.
            // SuppressKeyPress keeps the key from reaching the text box.
            txtSearch.KeyDown += (s, e) => {
                if (e.KeyCode == Keys.Return) {
                    e.Handled = e.SuppressKeyPress = true;
                    LoadReport();
                }
            };

            txtTitle = new TextBox { RightToLeft = RightToLeft.Yes, Text = "لیست قیمت" };
            txtNote = new TextBox { RightToLeft = RightToLeft.Yes };
            // Title and note only affect print and export output, so they switch the preset to
            // custom but do not schedule a reload.
            txtTitle.TextChanged += (s, e) => MarkCustom();
            txtNote.TextChanged += (s, e) => MarkCustom();

            // Price adjustment in percent, from -90 to +500, passed to the query as AdjustPercent.
            // For example, 10 is sent as 10.
            numAdjust = new NumericUpDown {
                RightToLeft = RightToLeft.Yes,
                Minimum = -90,
                Maximum = 500,
                DecimalPlaces = 0,
                TextAlign = HorizontalAlignment.Center,
            };
            numAdjust.ValueChanged += OptionChanged;

            chkPrice = NewCheck("نمایش قیمت", true);
            chkStock = NewCheck("نمایش موجودی", true);
            chkRow = NewCheck("ردیف", true);
            chkCode = NewCheck("کد کالا", false);
            chkBarcode = NewCheck("بارکد", false);
            chkUnit = NewCheck("واحد", true);
            chkDescription = NewCheck("توضیحات کالا", false);
            chkGroupTitles = NewCheck("عنوان گروه\u200Cها بین کالاها", true);
            chkHidePriceless = NewCheck("کالای بدون قیمت نیاید", true);
            chkHeader = NewCheck("نام و تلفن فروشگاه بالای چاپ", true);

            // This handler runs after the OptionChanged handler that NewCheck attached. It enables
            // or disables the price-kind boxes whenever the price checkbox changes.
            chkPrice.CheckedChanged += (s, e) => {
                // اگر قیمت هیچ\u200Cکدام نمایش داده نشود گزینه\u200Cهای نوع را بی\u200Cمعنی می\u200Cکنیم.
                foreach (CheckBox k in kindChecks) {
                    k.Enabled = chkPrice.Checked;
                }
            };

            // One checkbox per price kind. Only kind 3 starts checked, and the kind id is stored
            // in Tag so that Collect and ApplyPreset can read it back.
            foreach (PriceListKind kind in clsPriceList.Kinds) {
                CheckBox check = NewCheck(kind.Name, kind.Id == 3);
                check.Tag = kind.Id;
                kindChecks.Add(check);
            }

            btnShow = CheckFormKit.NewButton("نمایش (F5)", true);
            btnShow.Click += (s, e) => LoadReport();

            // ---- کارت فیلترها ----

            cardFilter = CheckFormKit.FieldCard("تنظیمات و فیلترهای لیست قیمت", accent);

            // ---- کارت لیست ----

            lblSide = new Label();
            Panel cardList = CheckFormKit.Card("لیست", lblSide, accent);

            grid = CheckFormKit.Grid();
            grid.CellFormatting += GridCellFormatting;
            CheckFormKit.CardBody(cardList).Controls.Add(grid);

            // The filter card goes in row 0, whose height PlaceFields later sets to fit the
            // fields, and the list card goes in row 1.
            TableLayoutPanel body = CheckFormKit.Root(300, 0);
            body.Controls.Add(cardFilter, 0, 0);
            body.Controls.Add(cardList, 0, 1);

            // ---- پانل پایین ----

            lblMessage = new Label();

            btnPrint = CheckFormKit.NewButton("چاپ" + Environment.NewLine + "(F9)", true);
            btnPrint.Width = 120;
            btnPrint.Click += (s, e) => Print(preview: false);

            btnPreview = CheckFormKit.NewButton("پیش\u200Cنمایش" + Environment.NewLine + "(F8)");
            btnPreview.Width = 120;
            btnPreview.Click += (s, e) => Print(preview: true);

            btnExport = CheckFormKit.NewButton("خروجی اکسل");
            btnExport.Width = 120;
            btnExport.Click += (s, e) => Export();

            Button btnClose = CheckFormKit.NewButton("بستن" + Environment.NewLine + "(Esc)");
            btnClose.Name = "btnExitPriceList";
            btnClose.Width = 120;
            btnClose.Click += (s, e) => Close();

            this.Controls.Add(body);
            this.Controls.Add(CheckFormKit.Footer(lblMessage, btnPrint, btnPreview, btnExport, btnClose));
            this.Controls.Add(CheckFormKit.Banner("لیست قیمت", "لیست قیمت کالا برای مشتری یا ویزیتور، بر اساس گروه کالا و انبار، با قیمت و موجودی دلخواه   •   F5 نمایش   •   F9 چاپ", '\uE8EC'.ToString(), accent));

            reloadTimer = new Timer { Interval = 450 };
            // Stopping first makes the timer fire once per scheduled reload rather than every 450
            // ms.
            reloadTimer.Tick += (s, e) => {
                reloadTimer.Stop();
                LoadReport();
            };
        }

        /// <summary>چیدمان فیلدها — از راست به چپ، سطر به سطر.</summary>
        private void PlaceFields() {
            // Controls are laid out right-to-left from the card's right edge, with anchors that
            // keep them stuck to the top-right when the card resizes.
            AnchorStyles topRight = AnchorStyles.Top | AnchorStyles.Right;
            int top = 44;

            // ردیف اول: انتخاب گزارش و گستره.
            int right = cardFilter.Width - 16;
            // Each call moves the shared right edge left by the field width, places the field,
            // then leaves an 8-pixel gap. For example, with a card width of 1100, right starts at
            // 1084, the preset combo sits at x = 884, and right becomes 876.
            Action<string, Control, int> place = (caption, control, width) => {
                right -= width;
                CheckFormKit.PlaceField(cardFilter, caption, control, right, width, top, topRight);
                right -= 8;
            };
            right = cardFilter.Width - 16;
            place("الگوی آماده", cmbPreset, 200);
            place("گروه کالا", cmbGroup, 220);
            place("انبار", cmbWarehouse, 160);
            place("وضعیت موجودی", cmbStockFilter, 140);
            place("جستجوی نام، کد یا بارکد", txtSearch, 180);
            // The Show button takes the 100 pixels left of the last field but never goes closer
            // than 16 pixels to the card's left edge.
            CheckFormKit.PlaceButton(cardFilter, btnShow, Math.Max(16, right - 100), 100, top, topRight);
            top += 68;

            // ردیف دوم: شکل قیمت و متن چاپ.
            right = cardFilter.Width - 16;
            place("مرتب\u200Cسازی", cmbSort, 150);
            place("نمایش موجودی به شکل", cmbStockMode, 170);
            place("درصد تغییر قیمت", numAdjust, 120);
            place("رند کردن قیمت", cmbRound, 140);
            place("عنوان چاپ", txtTitle, 190);
            place("یادداشت پایین چاپ", txtNote, 230);
            top += 68;

            // ردیف\u200Cهای گزینه\u200Cها.
            top = PlaceChecks(
                "نمایش:",
                new[] { chkPrice, chkStock, chkRow, chkCode, chkBarcode, chkUnit, chkDescription, chkGroupTitles, chkHidePriceless, chkHeader },
                top);
            // Each PlaceChecks call returns the top of the next free line, so the price-kind boxes
            // go below the display options. The filter row is then sized to top + 14 so the whole
            // card fits.
            top = PlaceChecks("قیمت\u200Cها:", kindChecks.ToArray(), top);

            ((TableLayoutPanel)cardFilter.Parent).RowStyles[0] = new RowStyle(SizeType.Absolute, top + 14);
        }

        /// <summary>گزینه\u200Cها را از راست به چپ می\u200Cچیند و در صورت کمبود جا به خط بعد می\u200Cبرد.</summary>
        private int PlaceChecks(string caption, CheckBox[] boxes, int top) {
            AnchorStyles topRight = AnchorStyles.Top | AnchorStyles.Right;
            int height = 28;
            int right = cardFilter.Width - 16;

            Label label = new Label {
                Parent = cardFilter,
                AutoSize = false,
                BackColor = Color.Transparent,
                Font = CheckFormKit.Bold(8.75f),
                ForeColor = CheckFormKit.Ink,
                RightToLeft = RightToLeft.Yes,
                TextAlign = ContentAlignment.MiddleLeft,
                Text = caption,
            };
            int captionWidth = 70;
            right -= captionWidth;
            label.SetBounds(right, top, captionWidth, height);
            label.Anchor = topRight;
            right -= 6;

            // Wrapped lines restart at lineRight, just left of the caption, so later lines line up
            // under the first box rather than under the caption.
            int lineRight = right;
            foreach (CheckBox check in boxes) {
                int width = TextRenderer.MeasureText(check.Text, check.Font).Width + 34;
                // If the box would pass the 16-pixel left margin, it moves down one 28-pixel line.
                // A single box wider than the card still goes on its own line.
                if (right - width < 16) {
                    top += height;
                    right = lineRight;
                }
                right -= width;
                check.Parent = cardFilter;
                check.SetBounds(right, top, width, height);
                check.Anchor = topRight;
                right -= 6;
            }

            // The extra 4 pixels separate this group of boxes from whatever is placed below it.
            return top + height + 4;
        }

        // ================= داده =================

        private List<PriceListGroup> groups = new List<PriceListGroup>();
        private List<PriceListWarehouse> warehouses = new List<PriceListWarehouse>();
        /// <summary>
        /// Filled in BuildLayout in the order of clsPriceList.Kinds. Each Tag holds the kind id as
        /// an int.
        /// </summary>
        private List<CheckBox> kindChecks = new List<CheckBox>();

        /// <summary>
        /// PerformLayout is called first so that cardFilter has its real width before PlaceFields
        /// computes positions. placed is set last, so events raised while the combos are filled are
        /// ignored.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            if (!placed) {
                PerformLayout();
                PlaceFields();
                LoadChoices();
                placed = true;
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// The first report is loaded only after the form is visible. Focus moves to the grid only
        /// if rows came back.
        /// </summary>
        protected override void OnShown(EventArgs e) {
            base.OnShown(e);
            LoadReport();
            if (grid.RowCount > 0) {
                grid.Focus();
            }
        }

        /// <summary>
        /// If loading fails, the error is logged and the combos keep only their first "all" entry,
        /// because the lists keep whatever they held.
        /// </summary>
        private void LoadChoices() {
            loading = true;
            try {
                groups = clsPriceList.Groups();
                warehouses = clsPriceList.Warehouses();
            } catch (Exception exception) {
                clsErrorLog.Write(exception, "لیست قیمت: گروه\u200Cها و انبارها");
            }

            // سلسله\u200Cمراتب گروه\u200Cهای کالا را با تورفتگی نشان می\u200Cدهیم.
            foreach (PriceListGroup group in groups) {
                // Combo item k+1 corresponds to groups[k], because entry 0 is the "all" item. Each
                // entry is indented by three spaces per depth level, so depth 2 gets six spaces.
                cmbGroup.Items.Add(new string(' ', group.Depth * 3) + group.Path);
            }
            foreach (PriceListWarehouse warehouse in warehouses) {
                cmbWarehouse.Items.Add(warehouse.Name);
            }

            loading = false;
        }

        /// <summary>
        /// Setting the preset combo to the custom index raises its SelectedIndexChanged. The
        /// handler returns early for that index, so no preset is applied.
        /// </summary>
        private void MarkCustom() {
            // با عوض کردن یک گزینه جزئی، الگوی آماده به «سفارشی» می\u200Cرود.
            if (!placed || loading) {
                return;
            }
            cmbPreset.SelectedIndex = PresetCustom;
        }

        /// <summary>
        /// Shared handler for most filters and options: any change switches the preset to custom
        /// and restarts the reload delay.
        /// </summary>
        private void OptionChanged(object sender, EventArgs e) {
            if (!placed || loading) {
                return;
            }
            if (!ReferenceEquals(sender, cmbPreset)) {
                MarkCustom();
            }
            ScheduleReload();
        }

        /// <summary>
        /// Stop-then-start restarts the 450 ms countdown, so the reload happens only after the user
        /// pauses.
        /// </summary>
        private void ScheduleReload() {
            reloadTimer.Stop();
            reloadTimer.Start();
        }

        /// <summary>
        /// loading is held true so the many control changes below neither mark the preset custom
        /// nor each schedule a reload. The caller schedules one reload afterwards.
        /// </summary>
        private void ApplyPreset(int preset) {
            loading = true;
            try {
                bool printList = preset != 3;     // کاربر انبار فقط موجودی می\u200Cخواهد،
                bool priceDetail = preset != 1;   // مشتری فقط قیمت را کافی است.

                chkPrice.Checked = printList;
                chkStock.Checked = priceDetail;
                chkRow.Checked = true;
                // Presets 2 and 3 show the item code. Barcode and description are always turned
                // off.
                chkCode.Checked = preset == 2 || preset == 3;
                chkBarcode.Checked = false;
                chkUnit.Checked = true;
                chkDescription.Checked = false;
                chkGroupTitles.Checked = true;
                chkHidePriceless.Checked = printList;
                // Preset 0 uses the second stock mode (index 1). Every other preset uses the
                // numeric mode (index 0).
                cmbStockMode.SelectedIndex = preset == 0 ? 1 : 0;

                foreach (CheckBox check in kindChecks) {
                    int id = (int)check.Tag;
                    // Preset 2 checks price kinds 3, 4 and 5. Every other preset checks only kind
                    // 3, and preset 3 also disables the boxes because prices are hidden.
                    check.Checked = preset == 2
                        ? id == 3 || id == 4 || id == 5
                        : id == 3;
                    check.Enabled = printList;
                }
            }
            finally {
                loading = false;
            }
        }

        /// <summary>
        /// Reads the current controls into a new query. Combo positions are cast straight to
        /// PriceListStock and PriceListSort, so the StockFilters and SortNames order is what
        /// selects the enum value.
        /// </summary>
        private PriceListQuery Collect() {
            PriceListQuery query = new PriceListQuery();
            // Index 0 means no group filter (ID 0). Otherwise the entry is shifted by one to skip
            // the "all" item, and the bounds check guards against index mismatches. For example,
            // SelectedIndex 3 gives groups[2].ID.
            query.GroupID = cmbGroup.SelectedIndex > 0 && cmbGroup.SelectedIndex - 1 < groups.Count
                ? groups[cmbGroup.SelectedIndex - 1].ID : 0L;
            query.RepositoryID = cmbWarehouse.SelectedIndex > 0 && cmbWarehouse.SelectedIndex - 1 < warehouses.Count
                ? warehouses[cmbWarehouse.SelectedIndex - 1].ID : 0;
            query.Search = txtSearch.Text.Trim();
            query.Stock = (PriceListStock)Math.Max(0, cmbStockFilter.SelectedIndex);
            query.Sort = (PriceListSort)Math.Max(0, cmbSort.SelectedIndex);
            query.AdjustPercent = numAdjust.Value;
            // RoundValues runs parallel to RoundNames. For example, position 2 gives a rounding
            // step of 100 and position 0 gives 0, meaning no rounding.
            query.Rounding = RoundValues[Math.Max(0, cmbRound.SelectedIndex)];
            query.HidePriceless = chkHidePriceless.Checked;
            query.NeedStock = chkStock.Checked;

            // Kinds are filled only when prices are shown. They come from the checked boxes, in
            // the order those boxes were created.
            if (chkPrice.Checked) {
                query.Kinds = kindChecks.Where(k => k.Checked).Select(k => (int)k.Tag).ToList();
            }
            return query;
        }

        /// <summary>
        /// Runs the query, then rebuilds the columns, the rows and the grid, in that order. Rows
        /// use the column delegates, and the grid uses both.
        /// </summary>
        private void LoadReport() {
            // Stops any pending debounced reload, since this load already reflects the current
            // options.
            reloadTimer.Stop();
            PriceListQuery query = Collect();

            List<PriceListItem> items;
            Cursor previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try {
                items = clsPriceList.Build(query);
            } catch (Exception exception) {
                clsErrorLog.Write(exception, "لیست قیمت");
                ShowMessage("لیست ساخته نشد: " + exception.Message, true);
                // On failure, lastQuery, cols and rows keep the previous successful load. The
                // grid, print and export keep working on that old data.
                return;
            } finally {
                Cursor.Current = previous;
            }

            // These captures describe the data now being shown. Later edits to the combos do not
            // change what Print and Export label the output with.
            lastQuery = query;
            // Stored before BuildRows, which reads lastStockMode to set each row's colour tone.
            lastStockMode = Math.Max(0, cmbStockMode.SelectedIndex);
            lastGroupText = cmbGroup.SelectedIndex > 0 ? groups[cmbGroup.SelectedIndex - 1].Path : "همه کالاها";
            lastWarehouseText = cmbWarehouse.SelectedIndex > 0 ? cmbWarehouse.Text : "جمع همه انبارها";

            BuildColumns(query);
            BuildRows(items, query);
            FillGrid();
        }

        /// <summary>
        /// ستون\u200Cهای لیست — عرض هر ستون وزن دارد تا همهٔ عرض لیست پر شود
        /// و نام کالا با عرض زیاد نمایش داده شود.
        /// </summary>
        private void BuildColumns(PriceListQuery q) {
            // Weights are relative. The name column's 3.6 against 1.5 for a price column makes the
            // name 2.4 times as wide in both the grid and print.
            cols = new List<Col>();

            if (chkRow.Checked) {
                // The row column ignores the item and prints the running number n that BuildRows
                // passes in.
                cols.Add(new Col { Header = "ردیف", Weight = 0.6f, Center = true, Text = (i, n) => n.ToString() });
            }
            if (chkCode.Checked) {
                cols.Add(new Col { Header = "کد", Weight = 0.9f, Center = true, Text = (i, n) => i.Code.ToString() });
            }
            cols.Add(new Col { Header = "نام کالا", Weight = 3.6f, Fill = true, Text = (i, n) => i.Name });
            if (chkBarcode.Checked) {
                cols.Add(new Col { Header = "بارکد", Weight = 1.5f, Center = true, Text = (i, n) => i.Barcode });
            }
            if (chkUnit.Checked) {
                cols.Add(new Col { Header = "واحد", Weight = 0.9f, Center = true, Text = (i, n) => i.Unit });
            }
            foreach (int id in q.Kinds) {
                // The loop variable is copied so each column's delegate keeps its own kind id. A
                // missing or non-positive price shows as "-".
                int kindId = id;
                cols.Add(new Col {
                    Header = clsPriceList.KindName(kindId),
                    Weight = 1.5f,
                    Center = true,
                    IsPrice = true,
                    Text = (i, n) => i.Prices.ContainsKey(kindId) && i.Prices[kindId] > 0 ? Money(i.Prices[kindId]) : "-",
                });
            }
            if (chkStock.Checked) {
                // The mode is captured when the columns are built, so the cell text follows the
                // mode in force at load time.
                int mode = Math.Max(0, cmbStockMode.SelectedIndex);
                cols.Add(new Col {
                    Header = "موجودی",
                    Weight = mode == 0 ? 1.1f : 1.2f,
                    Center = true,
                    IsStock = true,
                    Text = (i, n) => StockText(i, mode),
                });
            }
            if (chkDescription.Checked) {
                cols.Add(new Col { Header = "توضیحات", Weight = 2.2f, Text = (i, n) => i.Description });
            }
        }

        /// <summary>همان کالاها به صورت سطرهای نمایش (سرگروه\u200Cها جدا می\u200Cشوند).</summary>
        private void BuildRows(List<PriceListItem> items, PriceListQuery q) {
            // Cells are rendered to strings once here. The grid and print show these strings,
            // while Export reformats some columns from the item itself.
            rows = new List<ListRow>();
            itemCount = items.Count;

            int stockMode = lastStockMode;
            Action<PriceListItem, int> addItem = (item, number) => {
                ListRow row = new ListRow {
                    Item = item,
                    Cells = cols.Select(c => c.Text(item, number)).ToArray(),
                };
                if (chkStock.Checked) {
                    // Tone 2 when stock is zero or less. Tone 1 in the three-state mode when a
                    // positive reorder point is reached. For example, stock 3 with reorder point 5
                    // gives 1, and stock 0 gives 2. Without a stock column the tone stays 0.
                    row.Tone = item.Stock <= 0 ? 2 : stockMode == 2 && item.PointOfOrder > 0 && item.Stock <= item.PointOfOrder ? 1 : 0;
                }
                rows.Add(row);
            };

            int number = 0;
            if (chkGroupTitles.Checked) {
                // Groups are compared case-insensitively with fa-IR rules. The empty path sorts
                // after all named groups and gets a generic title.
                StringComparer comparer = StringComparer.Create(CultureInfo.GetCultureInfo("fa-IR"), true);
                // Items inside a group keep the order clsPriceList returned. Numbering continues
                // across groups instead of restarting.
                foreach (IGrouping<string, PriceListItem> group in items
                    .GroupBy(i => i.GroupPath ?? "")
                    .OrderBy(g => g.Key.Length == 0 ? 1 : 0)
                    .ThenBy(g => g.Key, comparer)) {
                    rows.Add(new ListRow {
                        IsGroup = true,
                        Title = group.Key.Length == 0 ? "بدون گروه" : group.Key,
                    });
                    foreach (PriceListItem item in group) {
                        addItem(item, ++number);
                    }
                }
            } else {
                foreach (PriceListItem item in items) {
                    addItem(item, ++number);
                }
            }
        }

        /// <summary>
        /// Columns are rebuilt on every load because the set of columns depends on the options.
        /// Clearing the rows first drops all earlier Tag references.
        /// </summary>
        private void FillGrid() {
            grid.SuspendLayout();
            grid.Columns.Clear();
            grid.Rows.Clear();

            foreach (Col c in cols) {
                // Columns are named clm0, clm1 and so on. All of them are fill-sized, so the
                // weights split the grid width.
                DataGridViewTextBoxColumn column = CheckFormKit.AddColumn(grid, "clm" + grid.Columns.Count.ToString(), c.Header, 100);
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                // FillWeight takes the Col weight times 100. For example, 3.6 becomes 360 and 0.6
                // becomes 60.
                column.FillWeight = c.Weight * 100f;
                column.MinimumWidth = 50;
                if (c.Center) {
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
            }

            // The name column is always added, so this index is never -1. Group rows put their
            // title in that column.
            int fillIndex = cols.FindIndex(c => c.Fill);
            foreach (ListRow row in rows) {
                // A group row gets an array of nulls except its title. Item rows copy their
                // pre-rendered strings.
                object[] cells = row.IsGroup
                    ? new object[cols.Count]
                    : row.Cells.Cast<object>().ToArray();
                if (row.IsGroup) {
                    cells[fillIndex] = row.Title;
                }
                int index = grid.Rows.Add(cells);
                // The ListRow in Tag is what GridCellFormatting reads to pick colours.
                grid.Rows[index].Tag = row;
                if (row.IsGroup) {
                    grid.Rows[index].DefaultCellStyle.BackColor = GroupBack;
                    grid.Rows[index].DefaultCellStyle.SelectionBackColor = GroupBack;
                    grid.Rows[index].DefaultCellStyle.Font = CheckFormKit.Bold(8.75f);
                }
            }
            grid.ResumeLayout();
            grid.ClearSelection();

            // Print, preview and export stay enabled only while the last load returned items.
            bool any = itemCount > 0;
            btnPrint.Enabled = btnPreview.Enabled = btnExport.Enabled = any;

            int groupCount = rows.Count(r => r.IsGroup);
            lblSide.Text = clsDigits.Convert(itemCount.ToString("#,0") + " کالا" + (groupCount > 0 ? " در " + groupCount.ToString("#,0") + " گروه" : ""));

            if (!any) {
                ShowMessage("با این فیلترها کالایی پیدا نشد.", false);
            } else {
                // The percent part appears only when an adjustment was applied. Positive values
                // get an explicit sign, so 12.5 shows as "+12.5" and -5 as "-5".
                ShowMessage(
                    "گروه: " + lastGroupText + "   •   انبار: " + lastWarehouseText
                    + (lastQuery.AdjustPercent != 0 ? "   •   تغییر قیمت: " + (lastQuery.AdjustPercent > 0 ? "+" : "") + lastQuery.AdjustPercent.ToString("0.##") + "٪" : ""),
                    false);
            }
        }

        /// <summary>رنگ موجودی بر اساس وضع کالا.</summary>
        private void GridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e) {
            // Header cells (row -1) and any column outside cols are left to the default style.
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.ColumnIndex >= cols.Count) {
                return;
            }
            ListRow row = grid.Rows[e.RowIndex].Tag as ListRow;
            if (row == null || row.IsGroup) {
                return;
            }

            // Price cells are green and bold. Stock cells take their colour from the row's tone,
            // and tone 0 keeps the default.
            Col col = cols[e.ColumnIndex];
            if (col.IsPrice) {
                e.CellStyle.ForeColor = PriceInk;
                e.CellStyle.Font = CheckFormKit.Bold(8.75f);
                return;
            }
            if (col.IsStock) {
                if (row.Tone == 2) {
                    e.CellStyle.ForeColor = CheckFormKit.Danger;
                } else if (row.Tone == 1) {
                    e.CellStyle.ForeColor = CheckFormKit.WarnInk;
                }
            }
        }

        /// <summary>
        /// Errors use the danger colour and other messages the muted one. The text is passed
        /// through clsDigits.Convert before display.
        /// </summary>
        private void ShowMessage(string text, bool error) {
            lblMessage.ForeColor = error ? CheckFormKit.Danger : CheckFormKit.Muted;
            lblMessage.Text = clsDigits.Convert(text);
        }

        // ================= ابزار =================

        private static readonly string[] Presets = {
            "مشتری: قیمت و موجود / ناموجود",
            "مشتری: فقط قیمت",
            "ویزیتور: چند قیمت و موجودی",
            "انبار: فقط موجودی",
            "سفارشی",
        };

        private static readonly string[] StockModes = { "عدد موجودی", "موجود / ناموجود", "موجود / کم / ناموجود" };
        private static readonly string[] RoundNames = { "بدون رند", "به مضرب ۱۰", "به مضرب ۱۰۰", "به مضرب ۱٬۰۰۰", "به مضرب ۱۰٬۰۰۰" };
        /// <summary>
        /// Must stay index-aligned with RoundNames. Collect picks the value by the combo position.
        /// </summary>
        private static readonly int[] RoundValues = { 0, 10, 100, 1000, 10000 };
        private static readonly string[] SortNames = { "نام کالا", "کد کالا", "گروه و نام", "ارزان\u200Cترین اول", "گران\u200Cترین اول", "بیشترین موجودی" };
        private static readonly string[] StockFilters = { "همه کالاها", "فقط کالاهای موجود", "فقط کالاهای ناموجود" };

        /// <summary>عنوان چاپ — خالی که باشد «لیست قیمت» است.</summary>
        private string ListTitle {
            get {
                // Trimmed, so a title of only spaces also falls back to the default.
                return txtTitle.Text.Trim().Length > 0 ? txtTitle.Text.Trim() : "لیست قیمت";
            }
        }

        /// <summary>
        /// Uses two decimals only when clsNumberDisplay.UseDecimals is set, with group separators
        /// in the Farsi culture clsPublic provides.
        /// </summary>
        private static string Money(decimal value) {
            return value.ToString(clsNumberDisplay.UseDecimals ? "#,0.##" : "#,0", clsPublic.farsi_Languege_Culture);
        }

        /// <summary>
        /// Negative stock is formatted as its absolute value with a leading word. For example, -3
        /// becomes that word followed by 3, rather than a minus sign.
        /// </summary>
        private static string Quantity(decimal value) {
            string text = (value < 0 ? -value : value).ToString(clsNumberDisplay.UseDecimals ? "#,0.####" : "#,0", clsPublic.farsi_Languege_Culture);
            return value < 0 ? "منفی " + text : text;
        }

        /// <summary>
        /// Mirrors the tone rule in BuildRows: mode 0 shows the number, mode 1 shows two states,
        /// and mode 2 adds the low state when a positive reorder point is reached.
        /// </summary>
        private static string StockText(PriceListItem item, int mode) {
            if (mode == 0) {
                return Quantity(item.Stock);
            }
            if (item.Stock <= 0) {
                return "ناموجود";
            }
            return mode == 2 && item.PointOfOrder > 0 && item.Stock <= item.PointOfOrder ? "کم" : "موجود";
        }

        private static string PersianDate(DateTime value) {
            return clsPublic.ConvertEnglishDateToPersianDate(value);
        }

        /// <summary>
        /// F5 reloads, F9 or Ctrl+P prints, F8 previews and Esc closes. The print keys are consumed
        /// even when printing is disabled, so they are not passed on.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            switch (keyData) {
                case Keys.F5:
                    LoadReport();
                    return true;
                case Keys.F9:
                case Keys.Control | Keys.P:
                    if (btnPrint.Enabled) {
                        Print(preview: false);
                    }
                    return true;
                case Keys.F8:
                    if (btnPreview.Enabled) {
                        Print(preview: true);
                    }
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        /// <summary>
        /// The timer was created in code rather than added to a components container, so it is
        /// disposed here.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && reloadTimer != null) {
                reloadTimer.Dispose();
            }
            base.Dispose(disposing);
        }

        // ================= خروجی اکسل =================

        private void Export() {
            // Nothing is exported before a successful load or when it returned no items.
            if (lastQuery == null || itemCount == 0) {
                return;
            }

            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Excel (CSV)|*.csv", FileName = ListTitle + ".csv" }) {
                if (dialog.ShowDialog(this) != DialogResult.OK) {
                    return;
                }

                StringBuilder csv = new StringBuilder();
                // The first line is a title line combining the list title, group, warehouse and
                // today's date. It is followed by one header line from cols.
                csv.AppendLine(frmFinancialStatements.CsvValue(ListTitle + " - " + lastGroupText + " - " + lastWarehouseText + " - " + PersianDate(DateTime.Now)));
                csv.AppendLine(string.Join(",", cols.Select(c => frmFinancialStatements.CsvValue(c.Header))));

                int number = 0;
                foreach (ListRow row in rows) {
                    // A group header becomes a line with a single cell, and it is not counted in
                    // the row numbering.
                    if (row.IsGroup) {
                        csv.AppendLine(frmFinancialStatements.CsvValue(row.Title));
                        continue;
                    }
                    // This recomputes the same numbering BuildRows used, because group rows are
                    // skipped in both places.
                    number++;
                    List<string> cells = new List<string>();
                    for (int i = 0; i < cols.Count; i++) {
                        Col col = cols[i];
                        if (col.IsPrice) {
                            // The k-th price column belongs to the k-th kind in the query, so k is
                            // the number of price columns before i. For example, with columns row,
                            // name, unit, price, price, i = 4 gives Kinds[1].
                            int kindId = lastQuery.Kinds[cols.Take(i).Count(x => x.IsPrice)];
                            decimal rate = row.Item.Prices.ContainsKey(kindId) ? row.Item.Prices[kindId] : 0;
                            cells.Add(rate > 0 ? rate.ToString(CultureInfo.InvariantCulture) : "");
                        } else if (col.IsStock && lastStockMode == 0) {
                            cells.Add(row.Item.Stock.ToString(CultureInfo.InvariantCulture));
                        } else if (col.Header == "ردیف") {
                            cells.Add(number.ToString());
                        } else if (col.Header == "کد") {
                            cells.Add(row.Item.Code.ToString());
                        } else {
                            cells.Add(frmFinancialStatements.CsvValue(row.Cells[i]));
                        }
                    }
                    csv.AppendLine(string.Join(",", cells));
                }

                try {
                    // The UTF-8 encoding writes a byte-order mark, so Excel detects the encoding
                    // of the Persian text. Write errors are logged and shown to the user.
                    File.WriteAllText(dialog.FileName, csv.ToString(), new UTF8Encoding(true));
                } catch (Exception exception) {
                    clsErrorLog.Write(exception, "خروجی لیست قیمت");
                    AppMessageBox.Show(this, "ذخیره فایل انجام نشد:\n" + exception.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        // ================= چاپ و پیش\u200Cنمایش =================

        private void Print(bool preview) {
            // Draws rows page by page on a PrintDocument and sends it to the preview dialog or the
            // printer.
            if (lastQuery == null || itemCount == 0) {
                return;
            }

            string title = ListTitle;
            string note = txtNote.Text.Trim();
            bool header = chkHeader.Checked;
            // The warehouse appears in the subtitle only when stock is shown or a stock filter
            // other than the first one is active.
            string subtitle = "گروه: " + lastGroupText + (chkStock.Checked || lastQuery.Stock != 0 ? "      انبار: " + lastWarehouseText : "") + "      تاریخ: " + PersianDate(DateTime.Now);

            string[] heads = cols.Select(c => c.Header).ToArray();
            float[] weights = cols.Select(c => c.Weight).ToArray();
            // Nine or more columns switch to landscape, and the font shrinks with the column
            // count: up to 6 columns use 10 pt, 7–8 use 9 pt, and more use 8 pt.
            bool landscape = cols.Count >= 9;
            float fontSize = cols.Count <= 6 ? 10f : cols.Count <= 8 ? 9f : 8f;
            // Row height scales with the font. For example, 9 pt gives 26.1 units per row.
            float rowHeight = fontSize * 2.9f;

            // index and page are captured by the page handler and shared across its calls. index
            // is the next row in rows to draw.
            int index = 0, page = 0;

            using (PrintDocument document = new PrintDocument()) {
                document.DefaultPageSettings.Margins = new Margins(40, 40, 40, 40);
                document.DefaultPageSettings.Landscape = landscape;
                document.DocumentName = title;

                // Preview renders the document again before printing, so BeginPrint resets the
                // counters and each run starts at the first row.
                document.BeginPrint += (s, e) => {
                    index = page = 0;
                };
                clsPrintCredit.Attach(document);
                document.PrintPage += (s, e) => {
                    page++;
                    Graphics g = e.Graphics;
                    Rectangle area = e.MarginBounds;

                    float total = weights.Sum();
                    // Column widths split the margin width by weight. For example, weights 0.6,
                    // 3.6 and 1.8 on a 720-wide area give 72, 432 and 216.
                    float[] widths = weights.Select(w => area.Width * w / total).ToArray();

                    float y = area.Top;
                    using (Font body = new Font("Tahoma", 9f))
                    using (Font titleFont = new Font("Tahoma", 13f, FontStyle.Bold))
                    using (Font small = new Font("Tahoma", fontSize, FontStyle.Bold))
                    using (Font normal = new Font("Tahoma", fontSize))
                    using (Font priceFont = new Font("Tahoma", fontSize, FontStyle.Bold))
                    using (StringFormat center = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
                    using (StringFormat start = new StringFormat(StringFormatFlags.DirectionRightToLeft) { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter }) {

                        if (header) {
                            string storeLine = clsDigits.Convert((clsOption.StoreName + (string.IsNullOrWhiteSpace(clsOption.StoreTel) ? "" : "      تلفن: " + clsOption.StoreTel)).Trim());
                            if (storeLine.Length > 0) {
                                g.DrawString(storeLine, body, Brushes.Black, new RectangleF(area.Left, y, area.Width, 18), center);
                                y += 18;
                            }
                        }
                        g.DrawString(clsDigits.Convert(title), titleFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, 26), center);
                        y += 26;
                        g.DrawString(clsDigits.Convert(subtitle), body, Brushes.Black, new RectangleF(area.Left, y, area.Width, 18), center);
                        y += 24;

                        DrawRow(g, heads, widths, area.Right, y, rowHeight + 4, small, center, center, Brushes.Gainsboro, Brushes.Black);
                        y += rowHeight + 4;

                        // Space reserved at the page bottom: 34 with a note, to fit the note plus
                        // the page number, and 18 for the page number alone.
                        float noteHeight = note.Length > 0 ? 34 : 18;
                        while (index < rows.Count) {
                            ListRow row = rows[index];
                            // A row that would run into the reserved footer ends the page. The
                            // check only applies once y is more than 100 below the top, so every
                            // page prints some rows and printing cannot loop on empty pages.
                            if (y + rowHeight > area.Bottom - noteHeight && y > area.Top + 100) {
                                break;
                            }

                            if (row.IsGroup) {
                                RectangleF box = new RectangleF(area.Left, y, area.Width, rowHeight);
                                g.FillRectangle(Brushes.Gainsboro, box);
                                g.DrawRectangle(Pens.Gray, box.X, box.Y, box.Width, box.Height);
                                g.DrawString(clsDigits.Convert(row.Title), small, Brushes.Black, new RectangleF(box.X + 4, box.Y + 1, box.Width - 8, box.Height - 2), start);
                            } else {
                                // Cells are drawn from the strings rendered at load time. Price
                                // columns use the bold font and stock cells follow the row tone
                                // inside DrawRow.
                                string[] cells = row.Cells.Select(c => clsDigits.Convert(c ?? "")).ToArray();
                                DrawRow(g, cells, widths, area.Right, y, rowHeight, normal, center, start, null, Brushes.Black, i => cols[i].IsPrice ? priceFont : null, row, cols);
                            }
                            y += rowHeight;
                            index++;
                        }

                        // The note prints only on the page where the last row was drawn.
                        if (note.Length > 0 && index >= rows.Count) {
                            g.DrawString(clsDigits.Convert(note), body, Brushes.Black, new RectangleF(area.Left, area.Bottom - 34, area.Width, 18), center);
                        }
                        g.DrawString(clsDigits.Convert("صفحه " + page.ToString()), normal, Brushes.Gray, new RectangleF(area.Left, area.Bottom - 14, area.Width, 14), center);
                    }

                    // Another page is requested while rows remain. The next PrintPage call redraws
                    // the headings and continues from index.
                    e.HasMorePages = index < rows.Count;
                };

                try {
                    // Errors from the dialogs or the printer are caught here, logged and shown to
                    // the user.
                    if (preview) {
                        using (PrintPreviewDialog preview_ = new PrintPreviewDialog { Document = document, WindowState = FormWindowState.Maximized, RightToLeft = RightToLeft.Yes }) {
                            preview_.ShowDialog(this);
                        }
                    } else {
                        using (PrintDialog dialog = new PrintDialog { Document = document, UseEXDialog = true }) {
                            if (dialog.ShowDialog(this) == DialogResult.OK) {
                                document.Print();
                            }
                        }
                    }
                } catch (Exception exception) {
                    clsErrorLog.Write(exception, "چاپ لیست قیمت");
                    AppMessageBox.Show(this, "چاپ انجام نشد.\n" + exception.Message, "خطا", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>یک سطر از راست به چپ روی برگهٔ چاپ می\u200Cکشد.</summary>
        private static void DrawRow(Graphics g, string[] cells, float[] widths, float right, float y, float height, Font font, StringFormat center, StringFormat start, Brush back, Brush ink, System.Func<int, Font> fontOf = null, ListRow row = null, List<Col> columns = null) {
            // x starts at the right edge and moves left by each width, so cells[0] is the
            // rightmost cell, matching the right-to-left grid.
            float x = right;
            for (int i = 0; i < cells.Length; i++) {
                x -= widths[i];
                RectangleF box = new RectangleF(x, y, widths[i], height);
                if (back != null) {
                    g.FillRectangle(back, box);
                }
                g.DrawRectangle(Pens.Gray, box.X, box.Y, box.Width, box.Height);

                // Without column info, as for the heading row, every cell is centred. Otherwise
                // the column's Center flag chooses the format.
                bool isCenter = columns == null || columns[i].Center;
                StringFormat format = isCenter ? center : start;
                Brush brush = ink;
                if (row != null && columns != null && columns[i].IsStock) {
                    // Print uses its own tone colours: tone 2 in firebrick, tone 1 in dark orange,
                    // and tone 0 in the normal ink.
                    brush = row.Tone == 2 ? Brushes.Firebrick : row.Tone == 1 ? Brushes.DarkOrange : ink;
                }
                // A null from fontOf, meaning a non-price column, falls back to the row's normal
                // font.
                Font cellFont = fontOf != null ? fontOf(i) ?? font : font;
                g.DrawString(cells[i] ?? "", cellFont, brush, new RectangleF(box.X + 3, box.Y + 1, box.Width - 6, box.Height - 2), format);
            }
        }

        /// <summary>
        /// One column of the list. Weight sets the relative width, Fill marks the column that holds
        /// group titles, and IsPrice and IsStock choose colours and export formatting.
        /// </summary>
        private class Col {
            public string Header;
            public float Weight;
            public bool Center;
            public bool Fill;
            public bool IsPrice;
            public bool IsStock;
            /// <summary>
            /// Takes the item and its running row number, and returns the cell text shown in the
            /// grid and in print.
            /// </summary>
            public Func<PriceListItem, int, string> Text;
        }

        /// <summary>
        /// A display row: either a group header (IsGroup with Title) or an item with its
        /// pre-rendered Cells, which line up with cols.
        /// </summary>
        private class ListRow {
            public bool IsGroup;
            public string Title;
            public PriceListItem Item;
            public string[] Cells;
            public int Tone;   // 0 عادی، 1 هشدار، 2 ناموجود
        }
    }
}
