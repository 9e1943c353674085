/*
 * Maintains the list of currencies and each currency's dated exchange rates, where every rate says
 * how many units of the program's default unit one unit of that currency is worth. The constructor
 * creates the editor inputs and wires their events, and BuildLayout assembles the summary tiles,
 * the editor card, the currency grid, the rate-history grid and the footer buttons. OnLoad places
 * the editor fields once, fills the grid through Reload and enters create mode through StartNew.
 * Picking a grid row runs Activate, which fills the editor and loads that currency's rates. The
 * shared field current is null while creating and holds the edited currency otherwise, and the
 * loading flag stops grid events from activating rows while the code changes the selection itself.
 * DoSave validates the input, saves the currency, may then add a rate, and finally reloads the
 * grid and reselects the row.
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
using Button = System.Windows.Forms.Button;

namespace BellaVan
{
    /// <summary>
    /// تعریف ارزها و نرخ تبدیل آن‌ها.
    /// </summary>
    public class frmCurrency : frmJaltelin
    {
        //Currencies and their exchange rates
        public frmCurrency()
        {
            ModernFields = false;
            // KeyPreview lets the form receive key events before the focused control does.
            KeyPreview = true;
            Text = "ارزها و نرخ تبدیل";

            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // The window asks for 1120x740 but shrinks to fit the primary screen's working area
            // less a margin; for a 1024x728 working area the client size becomes 1004x688 and the
            // minimum size 1004x680.
            ClientSize = new Size(Math.Min(1120, wa.Width - 20), Math.Min(740, wa.Height - 40));
            MinimumSize = new Size(Math.Min(1020, wa.Width - 20), Math.Min(680, wa.Height - 40));
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;

            txtName = new TextBox { MaxLength = 50, RightToLeft = RightToLeft.Yes };
            txtSymbol = new TextBox { MaxLength = 10, RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Center };
            cmbDecimals = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            // The item index equals the number of decimal digits (0 to 4); Activate relies on this
            // when it selects an index and DoSave when it casts SelectedIndex back to a digit
            // count.
            for (int d = 0; d <= 4; d++) cmbDecimals.Items.Add(clsDigits.Convert(d.ToString()));
            cmbStatus = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes };
            // Index 0 means active and index 1 inactive; DoSave and Activate both use this
            // mapping.
            cmbStatus.Items.AddRange(new object[] { "فعال", "غیرفعال" });
            mskRateDate = new ObvaVo.Windows.Forms.MaskedTextBox { Masked = ObvaVo.Windows.Forms.Mask.PersianDate, Text = "13", TextAlign = HorizontalAlignment.Center, RightToLeft = RightToLeft.No };
            clsDateInput.Mark(mskRateDate, DateRole.Operation);
            txtRate = new TextBox { MaxLength = 30, RightToLeft = RightToLeft.No, TextAlign = HorizontalAlignment.Left };
            clsDigits.MarkNumberBox(txtRate);
            clsNumericKeyShortcut.MarkNumeric(txtRate, allowDecimal: true);
            txtNote = new TextBox { MaxLength = 200, RightToLeft = RightToLeft.Yes };

            // Typing in the name or rate box refreshes the live explanation under the fields.
            txtName.TextChanged += (s, e) => UpdatePreview();
            txtRate.TextChanged += (s, e) => UpdatePreview();
            // When focus leaves the rate box, a parsable positive rate is rewritten in
            // FormatRate's form; any other text stays as typed, so DoSave can report it.
            txtRate.Leave += (s, e) => {
                decimal r;
                if (clsCurrency.TryParseAmount(txtRate.Text, out r) && r > 0) txtRate.Text = clsCurrency.FormatRate(r);
            };
            // Enter in the rate or note box saves; Handled and SuppressKeyPress keep the key from
            // reaching the text box itself.
            KeyEventHandler enterSave = (s, e) => {
                if (e.KeyCode == Keys.Return) {
                    e.Handled = e.SuppressKeyPress = true;
                    DoSave();
                }
            };
            txtRate.KeyDown += enterSave;
            txtNote.KeyDown += enterSave;

            BuildLayout();
            FormStyler.StyleShell(this);
        }

        // Editor card on the right side, currencies table on the left side.
        private void BuildLayout()
        { 
            // One row of three equal summary tiles; each Tile call hands back the value label and
            // the note label that Reload fills later.
            TableLayoutPanel tiles = new TableLayoutPanel();
            tiles.Dock = DockStyle.Fill;
            tiles.RightToLeft = RightToLeft.Yes;
            tiles.ColumnCount = 3;
            tiles.RowCount = 1;
            tiles.Margin = new Padding(0, 10, 0, 4);
            for (int i = 0; i < 3; i++) tiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / 3));
            tiles.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            tiles.Controls.Add(frmBankCashSummary.Tile("تعداد ارزها", Accent, out lblTile1, out lblTile1Note), 0, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("واحد پیش‌فرض برنامه", CheckFormKit.Success, out lblTile2, out lblTile2Note), 1, 0);
            tiles.Controls.Add(frmBankCashSummary.Tile("ارز بدون نرخ", CheckFormKit.Muted, out lblTile3, out lblTile3Note), 2, 0);

            editorCard = CheckFormKit.FieldCard("ارز تازه", Accent);
            editorCard.Dock = DockStyle.Fill;
            editorCard.Margin = new Padding(0, 4, 8, 8);
            // The preview label gets its parent and its bounds in OnLoad, after the editor fields
            // are placed.
            lblPreview = new Label { AutoSize = false, BackColor = Color.Transparent, Font = CheckFormKit.Regular(8.75f), ForeColor = CheckFormKit.Muted, RightToLeft = RightToLeft.Yes, TextAlign = System.Drawing.ContentAlignment.TopLeft };
            
            lblCount = new Label();
            Panel listCard = CheckFormKit.Card("ارزهای تعریف‌شده", lblCount, Accent);
            listCard.Margin = new Padding(8, 4, 0, 4);
            lblCount.Width = 140;
            grid = CheckFormKit.Grid();
            grid.RowTemplate.Height = 34;
            // Each column is bound by name to a Row property and is named "clm" plus that
            // property; SelectRow and CellFormatting look columns up by these names. The title
            // column fills the width that is left over, never going below 120 px.
            DataGridViewTextBoxColumn title = AddColumn(grid, "Title", "ارز", 160);
            title.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            title.MinimumWidth = 120;
            AddColumn(grid, "Symbol", "نماد", 70);
            AddColumn(grid, "RateText", "ارزش هر ۱ واحد", 230);
            AddColumn(grid, "Kind", "وضعیت", 90);
            grid.CellFormatting += CellFormatting;
            // Both events route to OnGridSelection, which ignores a row whose currency is already
            // the one being edited, so the pair does not reload the editor twice.
            grid.SelectionChanged += (s, e) => OnGridSelection();
            grid.CurrentCellChanged += (s, e) => OnGridSelection();
            // Enter in the grid moves focus into the editor: to the name box for the default
            // currency, whose rate fields are disabled, and to the rate box for any other
            // currency.
            grid.KeyDown += (s, e) => {
                if (e.KeyCode == Keys.Return) { e.Handled = e.SuppressKeyPress = true; (current != null && current.IsDefault ? (Control)txtName : txtRate).Focus(); }
            };
            CheckFormKit.CardBody(listCard).Controls.Add(grid);

            lblRateSide = new Label();
            Panel rateCard = CheckFormKit.Card("تاریخچه نرخ", lblRateSide, Accent);
            rateCard.Margin = new Padding(8, 4, 0, 8);
            lblRateSide.Width = 260;
            // The rate grid is not data-bound: LoadRates adds its rows by hand and keeps each
            // RateRow in the row's Tag.
            gridRate = CheckFormKit.Grid();
            gridRate.RowTemplate.Height = 32;
            AddColumn(gridRate, "Date", "از تاریخ", 120);
            AddColumn(gridRate, "Rate", "نرخ", 200);
            AddColumn(gridRate, "Note", "توضیح", 200).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            gridRate.SelectionChanged += (s, e) => UpdateButtons();
            // A double-click copies the chosen rate back into the editor through UseSelectedRate.
            gridRate.CellDoubleClick += (s, e) => UseSelectedRate();
            CheckFormKit.CardBody(rateCard).Controls.Add(gridRate);

            TableLayoutPanel sideStack = new TableLayoutPanel();
            sideStack.Dock = DockStyle.Fill;
            sideStack.RightToLeft = RightToLeft.Yes;
            sideStack.ColumnCount = 1;
            sideStack.RowCount = 2;
            sideStack.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // The currency list gets 56% of the side column's height and the rate history the
            // other 44%.
            sideStack.RowStyles.Add(new RowStyle(SizeType.Percent, 56)); // Currencies
            sideStack.RowStyles.Add(new RowStyle(SizeType.Percent, 44)); // Rates
            sideStack.Controls.Add(listCard, 0, 0);
            sideStack.Controls.Add(rateCard, 0, 1);

            TableLayoutPanel body = new TableLayoutPanel();
            body.Dock = DockStyle.Fill;
            body.RightToLeft = RightToLeft.Yes;
            body.ColumnCount = 2;
            body.RowCount = 1;
            // With RightToLeft set, column 0, the fixed 430 px editor, is shown on the right and
            // the grids fill the rest on the left.
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 430));
            body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            body.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            body.Controls.Add(editorCard, 0, 0);
            body.Controls.Add(sideStack, 1, 0);

            TableLayoutPanel content = CheckFormKit.Root(108, 0);
            content.Controls.Add(tiles, 0, 0);
            // Row 0 of the root holds the tiles and row 1 holds the editor and the grids.
            content.Controls.Add(body, 0, 1);

            lblMessage = new Label { Font = CheckFormKit.Regular(9), AutoEllipsis = true };
            btnSave = new KitButton("ذخیره", "F2", "\uE74E", true, Color.White);
            btnSave.Name = "btnSaveJaltelin";
            btnSave.Width = 150;
            btnSave.Click += (s, e) => DoSave();
            btnNew = new KitButton("جدید", null, "\uE710", false, CheckFormKit.Accent);
            btnNew.Name = "btnNewJaltelin";
            btnNew.Width = 120;
            btnNew.Click += (s, e) => StartNew();
            btnDelete = new KitButton("حذف ارز", null, "\uE74D", false, CheckFormKit.Danger);
            btnDelete.Name = "btnDeleteJaltelin";
            btnDelete.Width = 130;
            // Both delete buttons start disabled; UpdateButtons enables them once a currency, and
            // for rates a history row, is selected.
            btnDelete.Enabled = false;
            btnDelete.Click += (s, e) => DoDelete();
            btnDeleteRate = new KitButton("حذف نرخ", null, "\uE74D", false, CheckFormKit.Danger);
            btnDeleteRate.Name = "btnDeleteRate";
            btnDeleteRate.Width = 130;
            btnDeleteRate.Enabled = false;
            btnDeleteRate.Click += (s, e) => DoDeleteRate();
            KitButton close = new KitButton("بستن", "Esc", "\uE711", false, CheckFormKit.Danger);
            close.Name = "btnExitJaltelin";
            close.Width = 130;
            close.Click += (s, e) => Close();

            string titleGlyph = "\uE8AB";
            Panel banner = CheckFormKit.Banner("ارزها و نرخ تبدیل", "هر ارز را با «هر ۱ واحد = چند واحد پیش‌فرض» تعریف کنید   •   انتخاب یک ردیف: اصلاح   •   F2 ذخیره", titleGlyph, Accent);
            // The fill content is added first and the banner last; WinForms docks controls
            // starting from the back of the z-order, so the edges taken by the banner and the
            // footer are reserved before the content fills what remains.
            Controls.Add(content);
            Panel footer = CheckFormKit.Footer(lblMessage, new Button[] { btnSave, btnNew, btnDelete, btnDeleteRate, close });
            Controls.Add(footer);
            Controls.Add(banner);
            clsDocActions docActions = clsDocActions.AttachFooter(this, footer, close, new Button[] { btnSave, btnNew, btnDelete, btnDeleteRate });
            docActions.Glyph = titleGlyph;
            docActions.Accent = Accent;
            docActions.Title = () => "ارزها و نرخ تبدیل";
            // The subtitle is a lambda, so it reads current on every call and follows the switch
            // between creating and editing.
            docActions.Subtitle = () => current == null ? "ارز تازه" : "اصلاح " + current.Name;
            CheckFormKit.AddBannerActions(banner, docActions);
        }

        private static DataGridViewTextBoxColumn AddColumn(DataGridView target, string property, string header, int width)
        {
            // The "clm" prefix plus the property name is the column name, and DataPropertyName
            // binds the column to the Row property with the same name.
            DataGridViewTextBoxColumn column = CheckFormKit.AddColumn(target, "clm" + property, header, width);
            column.DataPropertyName = property;
            return column;
        }

        // One aligned editor field in the editor card.
        private Label Place(string caption, Control input, int line, int half)
        {
            int pad = 16;
            int full = editorCard.Width - pad * 2;
            int cell = (full - 10) / 2;
            int x = pad;
            int w = full;
            AnchorStyles anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            if (half != 0)
            {
                w = cell;
                x = half == 1 ? pad + full - cell : pad;
                anchor = AnchorStyles.Top | AnchorStyles.Left;
            }
            return CheckFormKit.PlaceField(editorCard, caption, input, x, w, 48 + line * RowHeight, anchor);
        }

        protected override void OnLoad(EventArgs e)
        {
            // The fields are placed only once. PerformLayout runs first so that editorCard.Width
            // already has its docked size when Place reads it.
            if (!placed)
            {
                PerformLayout();
                // line 0: name (full width)
                Place("نام ارز", txtName, 0, 0);
                // line 1: symbol and displayed decimals
                Place("نماد", txtSymbol, 1, 1);
                Place("رقم اعشار مبلغ ارزی", cmbDecimals, 1, 2);
                // line 2: status and beginning date
                Place("وضعیت", cmbStatus, 2, 1);
                Place("از تاریخ", mskRateDate, 2, 2);
                // line 3: rate
                lblRateCaption = Place("نرخ", txtRate, 3, 0);
                // line 4: note
                Place("توضیح نرخ", txtNote, 4, 0);
                int pad = 16;
                lblPreview.Parent = editorCard;
                // The preview goes below the last field line, which begins at y 304, and stretches
                // with the card.
                lblPreview.SetBounds(pad, 370, editorCard.Width - pad * 2, 56);
                lblPreview.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                placed = true;
                // Reload(0) fills the grid with nothing selected, and StartNew then puts the
                // editor in create mode; UpdatePreview now works because lblRateCaption has been
                // set.
                Reload(0);
                StartNew();
            }
            base.OnLoad(e);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            txtName.Focus();
        }

        // Reload currencies list and available rates default.
        private void Reload(int selectId)
        {
            List<clsCurrency.Currency> data;
            // If the list cannot be read, the error is logged and shown, and the grid and tiles
            // keep their previous contents.
            try { data = clsCurrency.List(false); }
            catch (Exception exception) { clsErrorLog.Write(exception, "فهرست ارزها"); AppMessageBox.Show("خواندن ارزها ممکن نشد:\n" + exception.Message, "ارزها", MessageBoxButtons.OK, MessageBoxIcon.Error); return; }
            string baseName = clsCurrency.BaseName;
            int withoutRate = 0;
            rows = new List<Row>();
            foreach (clsCurrency.Currency c in data)
            {
                // The default currency always counts as rate 1; for any other currency a current
                // rate of zero or less is treated as having no rate.
                decimal rate = c.IsDefault ? 1m : clsCurrency.CurrentRate(c.CurrencyID);
                // Only active, non-default currencies without a positive rate are counted; an
                // inactive currency still shows the no-rate text in the grid but is left out of
                // this tile.
                if (!c.IsDefault && c.Active && rate <= 0) withoutRate++;
                // RateText has three forms: the default-unit label, a formatted rate followed by
                // the base name, or the no-rate text that CellFormatting matches word for word.
                rows.Add(new Row
                {
                    Item = c,
                    Inactive = !c.Active,
                    Title = c.Name,
                    Symbol = c.Symbol,
                    RateText = c.IsDefault ? "۱ " + baseName + " (واحد پیش‌فرض)" : (rate > 0 ? clsCurrency.FormatRate(rate) + " " + baseName : "نرخ ثبت نشده"),
                    Kind = c.IsDefault ? "پیش‌فرض" : (c.Active ? "فعال" : "غیرفعال")
                });
            }
            lblTile1.Text = clsDigits.Convert(data.Count.ToString("#,0"));
            // The note reports how many currencies are inactive, or says that all of them are
            // active when none is.
            lblTile1Note.Text = clsDigits.Convert(data.Count(c => !c.Active) == 0 ? "همه ارزها فعال‌اند" : data.Count(c => !c.Active).ToString("#,0") + " ارز غیرفعال");
            lblTile2.Text = baseName;
            lblTile2Note.Text = "نرخ آن ۱ است   •   تغییر: تنظیمات ← واحد پول";
            lblTile3.Text = clsDigits.Convert(withoutRate.ToString("#,0"));
            // The no-rate tile turns red when at least one active currency lacks a rate and green
            // otherwise.
            lblTile3.ForeColor = withoutRate > 0 ? CheckFormKit.Danger : CheckFormKit.Success;
            lblTile3Note.Text = withoutRate == 0 ? "برای همه ارزهای فعال نرخ ثبت شده" : "در فاکتور و سند قابل استفاده نیستند";
            // The loading flag is held while the grid is rebound and cleared, so the selection
            // events this raises do not activate a row; the editor state is left untouched here.
            loading = true;
            grid.DataSource = null;
            grid.DataSource = rows;
            grid.ClearSelection();
            grid.CurrentCell = null;
            loading = false;
            lblCount.Text = clsDigits.Convert(rows.Count.ToString("#,0") + " ارز");
            // With selectId 0 the grid is left with no selection, so callers that want create mode
            // follow up with StartNew.
            if (selectId != 0)
                SelectRow(selectId);
        }

        private void SelectRow(int id)
        {
            // Rows are matched by CurrencyID; if no row matches, nothing is selected and the
            // editor keeps its previous state.
            foreach (DataGridViewRow r in grid.Rows)
            {
                Row item = r.DataBoundItem as Row;
                if (item != null && item.Item.CurrencyID == id)
                {
                    // The selection is changed under loading so OnGridSelection ignores it, and
                    // Activate is then called directly; this refreshes the editor even when the
                    // same currency was already current, which OnGridSelection alone would skip.
                    loading = true;
                    grid.CurrentCell = r.Cells["clmTitle"];
                    r.Selected = true;
                    loading = false;
                    Activate(item);
                    return;
                }
            }
        }

        // Gray colors for the inactive currencies.
        private void CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The order of the checks matters: inactive rows turn gray in every column, and only
            // active rows get the red no-rate text or the green default label.
            if (e.RowIndex < 0 || e.RowIndex >= grid.Rows.Count) return;
            Row row = grid.Rows[e.RowIndex].DataBoundItem as Row;
            if (row == null) return;
            if (row.Inactive) { e.CellStyle.ForeColor = CheckFormKit.Muted; return; }
            // This test compares the shown text with the exact no-rate string built in Reload, so
            // the two must change together.
            if (grid.Columns[e.ColumnIndex].Name == "clmRateText" && !row.Item.IsDefault && (e.Value as string) == "نرخ ثبت نشده") { e.CellStyle.ForeColor = CheckFormKit.Danger; return; }
            if (grid.Columns[e.ColumnIndex].Name == "clmKind" && row.Item.IsDefault) e.CellStyle.ForeColor = CheckFormKit.Success;
        }

        private void OnGridSelection()
        {
            // Grid events are ignored while the code itself changes the selection or when there is
            // no current cell.
            if (loading || grid.CurrentCell == null) return;
            Row row = grid.Rows[grid.CurrentCell.RowIndex].DataBoundItem as Row;
            if (row != null && (current == null || current.CurrencyID != row.Item.CurrencyID)) Activate(row);
        }

        // Put the selected currency in edit mode and load its exchange rates history.
        private void Activate(Row r)
        {
            current = r.Item;
            txtName.Text = current.Name;
            txtSymbol.Text = current.Symbol;
            // The stored digit count is capped at 4 because the combo holds only the items 0 to 4.
            cmbDecimals.SelectedIndex = Math.Min(4, (int)current.Decimals);
            cmbStatus.SelectedIndex = current.Active ? 0 : 1;
            // The default currency's status cannot be changed from this form.
            cmbStatus.Enabled = !current.IsDefault;
            LoadRates();
            bool bothOff = current.IsDefault;
            // The default currency's rate is fixed at 1, so its date, rate and note inputs are
            // disabled.
            mskRateDate.Enabled = txtRate.Enabled = txtNote.Enabled = !bothOff;
            clsDateInput.SetDate(mskRateDate, clsDateInput.DefaultFor(DateRole.Operation));
            // The rate box is prefilled with the rate in effect now, or left blank if there is
            // none; DoSave adds a rate only when the typed value differs from the rate on the
            // chosen date, so saving without touching the rate adds nothing.
            decimal now = bothOff ? 1m : clsCurrency.CurrentRate(current.CurrencyID);
            txtRate.Text = now > 0 ? clsCurrency.FormatRate(now) : "";
            txtNote.Text = "";
            ShowEditorState();
        }

        private void LoadRates()
        {
            // The grid and the rates list are emptied even when no currency or the default one is
            // current, so ConfirmRate never sees another currency's history.
            gridRate.Rows.Clear();
            rates = new List<clsCurrency.RateRow>();
            if (current == null || current.IsDefault)
            {
                lblRateSide.Text = current == null ? "" : "واحد پیش‌فرض نرخ ندارد (همیشه ۱)";
                return;
            }
            rates = clsCurrency.Rates(current.CurrencyID);
            foreach (clsCurrency.RateRow r in rates)
            {
                int index = gridRate.Rows.Add(clsDigits.Convert(clsDateInput.ToText(r.RateDate)), clsCurrency.FormatRate(r.Rate) + " " + clsCurrency.BaseName, r.Note ?? "");
                gridRate.Rows[index].Tag = r;
            }
            lblRateSide.Text = clsDigits.Convert(current.Name + "   •   " + rates.Count.ToString("#,0") + " نرخ");
            // Nothing is selected after loading, so the delete-rate button stays disabled until
            // the user picks a row.
            gridRate.ClearSelection();
            gridRate.CurrentCell = null;
        }

        private void UseSelectedRate()
        {
            clsCurrency.RateRow r = SelectedRate();
            // This does nothing when no rate row is selected, when no currency is being edited, or
            // for the default currency.
            if (r == null || current == null || current.IsDefault) return;
            clsDateInput.SetDate(mskRateDate, r.RateDate);
            txtRate.Text = clsCurrency.FormatRate(r.Rate);
            txtNote.Text = r.Note ?? "";
            txtRate.Focus();
        }

        private clsCurrency.RateRow SelectedRate()
        {
            if (gridRate.CurrentRow == null) return null;
            // This returns null when the current row has no RateRow in its Tag.
            return gridRate.CurrentRow.Tag as clsCurrency.RateRow;
        }

        private void ShowEditorState()
        {
            editorCard.Title = current == null ? "ارز تازه" : "اصلاح ارز: " + current.Name;
            // Invalidate repaints the card so its changed title is shown.
            editorCard.Invalidate();
            UpdateButtons();
            UpdatePreview();
        }

        private void UpdateButtons()
        {
            // Delete is enabled for any current currency, including the default one; deleting a
            // rate also needs a non-default currency and a selected history row.
            btnDelete.Enabled = current != null;
            btnDeleteRate.Enabled = current != null && !current.IsDefault && SelectedRate() != null;
            btnSave.Text = current == null ? "ذخیره" : "ذخیره اصلاحات";
            btnSave.Invalidate();
        }

        // Live explanation of what the currently typed rate means.
        private void UpdatePreview()
        {
            // This does nothing until OnLoad has placed the fields and kept the caption label.
            if (lblRateCaption == null) return;
            string baseName = clsCurrency.BaseName;
            // An empty name falls back to a generic word for currency in the caption and the
            // preview.
            string name = txtName.Text.Trim().Length == 0 ? "ارز" : txtName.Text.Trim();
            if (current != null && current.IsDefault)
            {
                lblRateCaption.Text = "نرخ";
                lblPreview.Text = "«" + current.Name + "» واحد پیش‌فرض برنامه است و نرخش همیشه ۱ است؛ نرخ همه ارزهای دیگر نسبت به آن تعریف می‌شود.\nواحد پیش‌فرض را در تنظیمات (واحد پول) از همین فهرست انتخاب می‌کنید.";
                return;
            }
            lblRateCaption.Text = clsDigits.Convert("نرخ:  هر ۱ " + name + " چند " + baseName + " است؟");
            decimal value;
            // Both directions of a valid rate are shown: typing 3 gives 1 currency = 3 base and 1
            // base = 1/3, rounded to 12 decimals (0.333333333333) before FormatRate formats it.
            // Text that is empty, cannot be parsed or is not positive shows the usage hint
            // instead.
            if (clsCurrency.TryParseAmount(txtRate.Text, out value) && value > 0)
                lblPreview.Text = clsDigits.Convert("۱ " + name + " = " + clsCurrency.FormatRate(value) + " " + baseName + "\n۱ " + baseName + " = " + clsCurrency.FormatRate(Math.Round(1m / value, 12)) + " " + name);
            else
                lblPreview.Text = "نرخ را به عدد وارد کنید. مثلاً اگر هر ۱ " + name + " برابر ۱۰ " + baseName + " است، عدد ۱۰ را بنویسید.\nنرخ از تاریخ انتخاب‌شده تا نرخ بعدی معتبر است و اسناد قبلی را عوض نمی‌کند.";
        }

        // New currency.
        private void StartNew()
        {
            current = null;
            // The selection is cleared under loading so OnGridSelection does not reactivate a row.
            loading = true;
            grid.ClearSelection();
            grid.CurrentCell = null;
            loading = false;
            txtName.Text = txtSymbol.Text = txtRate.Text = txtNote.Text = "";
            // New currencies default to index 2, which is two decimal digits.
            cmbDecimals.SelectedIndex = 2;
            cmbStatus.SelectedIndex = 0;
            cmbStatus.Enabled = true;
            // These inputs are enabled again because Activate disables them for the default
            // currency.
            mskRateDate.Enabled = txtRate.Enabled = txtNote.Enabled = true;
            clsDateInput.SetDate(mskRateDate, clsDateInput.DefaultFor(DateRole.Operation));
            // With current null, LoadRates empties the rate history and its side label.
            LoadRates();
            ShowEditorState();
            txtName.Focus();
        }

        private void Say(string text, bool good)
        {
            lblMessage.ForeColor = good ? CheckFormKit.Success : CheckFormKit.Danger;
            lblMessage.Text = text;
        }

        /// <summary>
        /// Shows a dialog with a single OK button.
        /// </summary>
        private void Info(string text, string title, MessageBoxIcon icon) { AppMessageBox.Show(text, title, MessageBoxButtons.OK, icon); }

        private void DoSave()
        {
            string name = txtName.Text.Trim();
            // A name is required before anything else is checked.
            if (name.Length == 0) { Info("نام ارز را وارد کنید.", "ارز", MessageBoxIcon.Information); txtName.Focus(); return; }
            bool creating = current == null;
            bool defaultCurrency = !creating && current.IsDefault;
            decimal rate = 0;
            DateTime? rateDate = null;
            bool addRate = false;
            // The default currency never gets a rate. A new currency must have one, while an
            // edited currency gets a new rate only when the rate box is not empty.
            if (!defaultCurrency && (creating || txtRate.Text.Trim().Length > 0))
            {
                if (!clsCurrency.TryParseAmount(txtRate.Text, out rate) || rate <= 0) { Info("نرخ را به عدد (بزرگ‌تر از صفر) وارد کنید.\nنرخ = هر ۱ " + name + " چند " + clsCurrency.BaseName + " است.", "نرخ", MessageBoxIcon.Information); txtRate.Focus(); return; }
                // A null date means the date is incomplete, and the save stops with focus on the
                // date box.
                rateDate = BellaVan.Forms_Report.CheckReports.ParseDate(mskRateDate.Text);
                if (!rateDate.HasValue) { Info("تاریخ شروع نرخ را کامل وارد کنید.", "نرخ", MessageBoxIcon.Information); mskRateDate.Focus(); return; }
                // For an edit, a rate is added only if the typed rate differs from the rate in
                // effect on that date: with 42000 in effect, typing 42000 adds nothing, while
                // typing 43000 goes through ConfirmRate.
                addRate = creating || clsCurrency.RateOn(current.CurrencyID, rateDate.Value) != rate;
                if (addRate && !creating && !ConfirmRate(current.CurrencyID, rateDate.Value, rate)) return;
            }
            // A new currency is saved with id 0 and sort order 0; AddRate and Reload below then
            // use whatever CurrencyID Save leaves in c.
            clsCurrency.Currency c = new clsCurrency.Currency
            {
                CurrencyID = creating ? 0 : current.CurrencyID,
                SortOrder = creating ? 0 : current.SortOrder,
                Name = name,
                Symbol = txtSymbol.Text.Trim(),
                Decimals = (byte)Math.Max(0, cmbDecimals.SelectedIndex),
                Active = cmbStatus.SelectedIndex == 0
            };
            // Save and AddRate report success with null and failure with a message text.
            string error = clsCurrency.Save(c);
            if (error != null) { Info(error, creating ? "ارز تازه" : "اصلاح ارز", MessageBoxIcon.Information); txtName.Focus(); return; }
            if (addRate)
            {
                error = clsCurrency.AddRate(c.CurrencyID, rateDate.Value, rate, txtNote.Text);
                // The currency has already been saved when AddRate fails, so the grid is reloaded
                // before the partial failure is reported.
                if (error != null) { Reload(c.CurrencyID); Info("ارز ذخیره شد ولی نرخ ثبت نشد:\n" + error, "نرخ", MessageBoxIcon.Information); return; }
            }
            Reload(c.CurrencyID);
            // The conditional operator binds more loosely than +, so the new-rate suffix is added
            // only to the message for an edited currency.
            Say(creating ? "ارز «" + name + "» ذخیره شد." : "ارز «" + name + "» اصلاح شد." + (addRate ? " نرخ تازه ثبت شد." : ""), true);
            // After a create the editor returns to create mode; after an edit it stays on the
            // reselected currency.
            if (creating) StartNewKeepingMessage();
        }

        private void StartNewKeepingMessage()
        {
            // The success message set just above is read back and shown again after StartNew
            // resets the editor.
            string message = lblMessage.Text;
            StartNew();
            Say(message, true);
        }

        // Warn before replacing an existing rate for the same date or a wild jump in it.
        private bool ConfirmRate(int currencyId, DateTime date, decimal rate)
        {
            // The same-date check searches the history loaded by LoadRates and compares dates
            // without their time part; the default button is No.
            clsCurrency.RateRow sameDay = rates.FirstOrDefault(r => r.RateDate.Date == date.Date);
            if (sameDay != null && sameDay.Rate != rate)
            {
                if (AppMessageBox.Show("برای همین تاریخ نرخ " + clsCurrency.FormatRate(sameDay.Rate) + " ثبت شده است. جایگزین شود؟\nاسنادی که قبلاً با آن نرخ ثبت شده‌اند تغییر نمی‌کنند.",
                    "ثبت نرخ", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return false;
            }
            decimal before = clsCurrency.RateOn(currencyId, date);
            // A jump counts as wild when the new rate is more than 1.5 times the old one or less
            // than the old one divided by 1.5. With 100 in effect, 66.67 to 150 passes quietly,
            // while 151 or 66 asks for confirmation; both questions can be asked in turn.
            if (before > 0 && (rate > before * 1.5m || rate < before / 1.5m))
            {
                if (AppMessageBox.Show("نرخ وارد شده با نرخ قبلی (" + clsCurrency.FormatRate(before) + ") بیش از ۵۰٪ تفاوت دارد. مطمئنید؟",
                    "ثبت نرخ", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return false;
            }
            return true;
        }

        private void DoDelete()
        {
            if (current == null) return;
            // The currency is copied into c because StartNew below sets current to null and the
            // success message still needs the name.
            clsCurrency.Currency c = current;
            if (AppMessageBox.Show("ارز «" + c.Name + "» و نرخ‌هایش حذف شود؟", "حذف ارز", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            string error = clsCurrency.Delete(c.CurrencyID);
            // If the delete fails, the message is shown and the grid and the editor stay as they
            // were.
            if (error != null) { Info(error, "حذف ارز", MessageBoxIcon.Information); return; }
            Reload(0);
            StartNew();
            Say("ارز «" + c.Name + "» حذف شد.", true);
        }

        private void DoDeleteRate()
        {
            clsCurrency.RateRow r = SelectedRate();
            if (current == null || r == null) return;
            if (AppMessageBox.Show("نرخ " + clsCurrency.FormatRate(r.Rate) + " مورخ " + clsDigits.Convert(clsDateInput.ToText(r.RateDate)) + " حذف شود؟\nاسنادی که با این نرخ ثبت شده‌اند تغییر نمی‌کنند.",
                "حذف نرخ", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            // The id is saved before the reload; Reload(keep) reselects the currency, and Activate
            // then reloads its shortened rate history.
            int keep = current.CurrencyID;
            clsCurrency.DeleteRate(r.RateID, keep);
            Reload(keep);
            Say("نرخ حذف شد.", true);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F2 and Esc are handled at form level whatever control has focus, and returning true
            // stops further processing of the key.
            if (keyData == Keys.F2) { DoSave(); return true; }
            if (keyData == Keys.Escape) { Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Data binding uses only the four public properties as columns; Item and Inactive are
        /// fields, so they are carried with the row but not shown.
        /// </summary>
        private class Row
        {
            public clsCurrency.Currency Item;
            public bool Inactive;
            public string Title { get; set; }
            public string Symbol { get; set; }
            public string RateText { get; set; }
            public string Kind { get; set; }
        }

        /// <summary>
        /// The vertical step between editor lines, used by Place.
        /// </summary>
        private const int RowHeight = 64;
        private static readonly Color Accent = Color.FromArgb(0x7C, 0x3A, 0xED);

        private SettingsCard editorCard;
        private DataGridView grid;
        private DataGridView gridRate;
        private List<Row> rows = new List<Row>();
        private Label lblCount, lblRateSide, lblMessage, lblRateCaption, lblPreview;
        private Label lblTile1, lblTile1Note, lblTile2, lblTile2Note, lblTile3, lblTile3Note;
        private TextBox txtName, txtSymbol, txtRate, txtNote;
        private ComboBox cmbDecimals, cmbStatus;
        private ObvaVo.Windows.Forms.MaskedTextBox mskRateDate;
        private KitButton btnSave, btnNew, btnDelete, btnDeleteRate;
        /// <summary>
        /// Null means a new currency is being created; Activate sets this field, and StartNew
        /// clears it.
        /// </summary>
        private clsCurrency.Currency current;
        /// <summary>
        /// The history of the current currency, filled by LoadRates and searched by ConfirmRate for
        /// a rate on the same date.
        /// </summary>
        private List<clsCurrency.RateRow> rates = new List<clsCurrency.RateRow>();
        /// <summary>
        /// placed makes the field placement in OnLoad run only once; loading makes OnGridSelection
        /// ignore selection changes made by the code itself.
        /// </summary>
        private bool placed, loading;
    }
}
