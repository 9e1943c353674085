/*
 * Lets the user enter opening stock per warehouse, with a quantity in up to three units and a
 * purchase price, working on clones of the given rows. Each grid row carries its clone in Tag.
 * FillGrid and WriteRow copy the model into the cells, and ReadRow copies the cells back into the
 * model. An edit runs through Grid_CellEndEdit: a price is suggested, the unit quantities are
 * synced, the row is read, its total is rewritten and UpdateSummary recomputes the cards. Enter
 * moves with MoveNext, while F2 or the OK button calls Confirm. Result is assigned only in
 * Confirm, so a cancelled dialog leaves it unset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    // جدول موجودی اول دوره: برای هر انبار یک ردیف قابل ویرایش با تعداد و فی خرید.
    // فی خالی از ردیف بالاتر پیشنهاد می‌شود و نتیجه فقط با تأیید برگردانده می‌شود.
    public class frmOpeningStock : Form
    {
        /// <summary>
        /// When false, the price and total columns and the average and amount cards are hidden, and
        /// Confirm skips the zero-price warning.
        /// </summary>
        private readonly bool _canSeeCost;
        /// <summary>
        /// Chooses between decimal and whole-number rounding in Round and the number format in
        /// Format and in the live editor.
        /// </summary>
        private readonly bool _decimals;
        /// <summary>
        /// Decides whether the qty2 and qty3 columns exist; later code checks Columns.Contains
        /// instead of reading this again.
        /// </summary>
        private readonly int _unitCount;
        /// <summary>
        /// Number of unit-2 or unit-3 pieces per unit 1, since unit 2 = unit 1 × ratio2; zero or
        /// negative turns syncing off for that unit.
        /// </summary>
        private readonly decimal _ratio2, _ratio3;
        /// <summary>
        /// The clones edited by the grid through each row's Tag; Confirm hands this same list out
        /// as Result.
        /// </summary>
        private readonly List<OpeningStockRow> _rows;

        // پس از تأیید با نتیجه پر می‌شود.
        public List<OpeningStockRow> Result { get; private set; }

        private readonly DataGridView grid = UiKit.Grid();
        private readonly Label lblTotalQty = new Label();
        private readonly Label lblTotalAmount = new Label();
        private readonly Label lblAvgPrice = new Label();

        /// <summary>
        /// Column names used as keys for every cell lookup; qty2 and qty3 may be absent from the
        /// grid.
        /// </summary>
        private const string cCod = "cod";
        private const string cName = "name";
        private const string cQty = "qty";
        private const string cQty2 = "qty2";
        private const string cQty3 = "qty3";
        private const string cPrice = "price";
        private const string cTotal = "total";

        /// <summary>
        /// _unitCount and _canSeeCost are set before BuildGrid and BuildSummary read them. The grid
        /// is added first so it fills whatever space the footer, header and summary strip leave
        /// after docking.
        /// </summary>
        public frmOpeningStock(string productName, IEnumerable<OpeningStockRow> rows,
                               decimal ratio2 = 0m, decimal ratio3 = 0m)
        {
            // تعدیل موقتی روی کپی ردیف‌ها انجام می‌شود و فقط با تأیید به نتیجه منتقل می‌شود.
            _rows = rows.Select(r => r.Clone()).ToList();
            _ratio2 = ratio2;
            _ratio3 = ratio3;
            _canSeeCost = clsAccess.CanSeeCost;
            _unitCount = SafeUnitCount();

            UiKit.Form(this, "موجودی اول دوره", new Size(720, 520));
            MinimumSize = new Size(560, 380);
            MaximizeBox = false;
            // Must be known before FillGrid and UpdateSummary format any value.
            _decimals = clsNumberDisplay.DecimalsAllowed(this);

            Controls.Add(BuildGrid());
            Controls.Add(BuildSummary());
            Controls.Add(BuildHeader(productName));
            Controls.Add(BuildFooter());

            FillGrid();
            UpdateSummary();

            // Puts the caret on the first quantity cell once the form is visible; with no rows
            // nothing is focused.
            Shown += (s, e) =>
            {
                if (grid.Rows.Count > 0)
                {
                    grid.CurrentCell = grid.Rows[0].Cells[cQty];
                    grid.Focus();
                }
            };
        }

        /// <summary>
        /// Any exception falls back to 1, so the grid shows only the unit-1 quantity column.
        /// </summary>
        private static int SafeUnitCount()
        {
            try { return clsOption.UnitCount; }
            catch (Exception) { return 1; }
        }

        // ---------- ظاهر ----------

        private Control BuildHeader(string productName)
        {
            var top = new Panel
            {
                Dock = DockStyle.Top,
                Height = 64,
                BackColor = Color.White,
                Padding = new Padding(16, 10, 16, 8)
            };
            // Draws a one-pixel separator along the bottom edge of the header.
            top.Paint += (s, e) => e.Graphics.DrawLine(new Pen(UiKit.Border),
                0, top.Height - 1, top.Width, top.Height - 1);

            // The product name is appended only when it is non-empty.
            var title = UiKit.Label("موجودی اول دوره" + (string.IsNullOrEmpty(productName) ? "" : "  —  " + productName), true);
            title.Font = clsUiFont.Make(11f, FontStyle.Bold);
            title.AutoSize = false;
            title.Dock = DockStyle.Top;
            title.Height = 24;
            title.TextAlign = ContentAlignment.MiddleLeft;
            var hint = UiKit.Label(clsDigits.Convert("تعداد و فی خرید را برای هر انبار وارد کنید. فی خالی از ردیف بالا پیشنهاد می‌شود؛ Enter: خانه بعد، F2: تأیید"), false, true);
            hint.AutoSize = false;
            hint.Dock = DockStyle.Top;
            hint.Height = 22;
            hint.TextAlign = ContentAlignment.MiddleLeft;
            // With Dock = Top the control added later docks first, so the title ends up above the
            // hint.
            top.Controls.Add(hint);
            top.Controls.Add(title);
            return top;
        }

        private Control BuildGrid()
        {
            var box = new Panel { Dock = DockStyle.Fill, Padding = new Padding(16, 12, 16, 8), BackColor = UiKit.Page };

            grid.Dock = DockStyle.Fill;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.EditMode = DataGridViewEditMode.EditOnKeystroke;
            grid.RowTemplate.Height = 26;
            grid.ColumnHeadersHeight = 30;
            grid.DefaultCellStyle.Font = clsUiFont.Make(9f, FontStyle.Regular);

            grid.Columns.Add(UiKit.TextColumn(cCod, "کد انبار", 14));
            grid.Columns.Add(UiKit.TextColumn(cName, "نام انبار", 34));
            grid.Columns.Add(NumberColumn(cQty, "تعداد", 16));
            // A unit count of 2 adds qty2, and a count of 3 or more adds both qty2 and qty3.
            if (_unitCount >= 2) grid.Columns.Add(NumberColumn(cQty2, "تعداد واحد ۲", 14));
            if (_unitCount >= 3) grid.Columns.Add(NumberColumn(cQty3, "تعداد واحد ۳", 14));
            grid.Columns.Add(NumberColumn(cPrice, "فی خرید", 20));
            var totalCol = UiKit.TextColumn(cTotal, "مبلغ کل", 22);
            totalCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            if (clsNumberFont.Active) totalCol.DefaultCellStyle.Font = clsNumberFont.Sized(10f, FontStyle.Regular);
            grid.Columns.Add(totalCol);

            grid.Columns[cCod].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grid.Columns[cCod].DefaultCellStyle.ForeColor = UiKit.Muted;

            // Only the display is hidden; the price values are still read and stored by ReadRow.
            if (!_canSeeCost)
                grid.Columns[cPrice].Visible = grid.Columns[cTotal].Visible = false;

            grid.CellFormatting += Grid_CellFormatting;
            grid.CellParsing += Grid_CellParsing;
            grid.CellEnter += Grid_CellEnter;
            grid.CellEndEdit += Grid_CellEndEdit;
            // Conversion failures are swallowed instead of raising the grid's error dialog, so the
            // bad edit is simply not accepted.
            grid.DataError += (s, e) => e.ThrowException = false;
            grid.KeyDown += Grid_KeyDown;
            grid.EditingControlShowing += (s, e) =>
            {
                // Each new editing TextBox gets live number handling with the current decimal
                // setting.
                if (e.Control is TextBox tb) clsLiveNumber.Attach(tb, _decimals);
            };

            box.Controls.Add(grid);
            return box;
        }

        /// <summary>
        /// Builds an editable decimal column whose cells parse text through ToDec.
        /// </summary>
        private static DataGridViewTextBoxColumn NumberColumn(string name, string header, float weight)
        {
            var col = UiKit.TextColumn(name, header, weight);
            col.ReadOnly = false;
            col.CellTemplate = new NumberCell();
            col.ValueType = typeof(decimal);
            col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            col.DefaultCellStyle.BackColor = Color.FromArgb(255, 255, 255);
            if (clsNumberFont.Active) col.DefaultCellStyle.Font = clsNumberFont.Sized(10f, FontStyle.Regular);
            return col;
        }

        // Mono's grid never raises CellParsing and converts the typed text itself, which fails on a
        // thousands separator; its number cells read the text as Grid_CellParsing does.
        private sealed class NumberCell : DataGridViewTextBoxCell
        {
            /// <summary>
            /// Text that is null becomes 0; any other text goes through clsLiveNumber.Parse.
            /// </summary>
            public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
                System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter) => ToDec(formattedValue);
        }

        private Control BuildSummary()
        {
            var strip = new TableLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 92,
                ColumnCount = 3,
                RowCount = 1,
                Padding = new Padding(16, 0, 16, 16),
                BackColor = UiKit.Page
            };
            // Three equal columns, one per summary card.
            for (int i = 0; i < 3; i++) strip.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3f));
            strip.Controls.Add(SummaryCard("جمع تعداد", lblTotalQty), 0, 0);
            strip.Controls.Add(SummaryCard("میانگین فی خرید", lblAvgPrice), 1, 0);
            strip.Controls.Add(SummaryCard("جمع مبلغ موجودی اول دوره", lblTotalAmount), 2, 0);
            // Hides the whole cards, not just the values; the labels already have their card
            // parents because SummaryCard has run by this point.
            if (!_canSeeCost)
                lblAvgPrice.Parent.Visible = lblTotalAmount.Parent.Visible = false;
            return strip;
        }

        /// <summary>
        /// The value label is added before the caption, so the caption docks at the top and the
        /// value fills the rest of the card.
        /// </summary>
        private static Control SummaryCard(string caption, Label value)
        {
            var card = new Panel
            {
                Dock = DockStyle.Fill,
                BackColor = Color.White,
                Margin = new Padding(4, 0, 4, 0),
                Padding = new Padding(10, 4, 10, 4)
            };
            card.Paint += (s, e) =>
            {
                using (var pen = new Pen(UiKit.Border)) e.Graphics.DrawRectangle(pen, 0, 0, card.Width - 1, card.Height - 1);
            };
            var cap = UiKit.Label(caption, false, true);
            cap.AutoSize = false;
            cap.Dock = DockStyle.Top;
            cap.Height = 20;
            cap.TextAlign = ContentAlignment.MiddleLeft;
            value.AutoSize = false;
            value.Dock = DockStyle.Fill;
            value.Font = clsNumberFont.Active ? clsNumberFont.Sized(12f, FontStyle.Bold) : clsUiFont.Make(10.5f, FontStyle.Bold);
            value.ForeColor = UiKit.Ink;
            value.TextAlign = ContentAlignment.MiddleLeft;
            value.BackColor = Color.Transparent;
            card.Controls.Add(value);
            card.Controls.Add(cap);
            return card;
        }

        private Control BuildFooter()
        {
            var footer = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                Height = 56,
                BackColor = Color.White,
                Padding = new Padding(12, 12, 12, 0),
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                WrapContents = false
            };
            footer.Paint += (s, e) => e.Graphics.DrawLine(new Pen(UiKit.Border), 0, 0, footer.Width, 0);

            var ok = UiKit.Button("تأیید (F2)", true);
            var clear = UiKit.Button("پاک کردن همه", false, true);
            var cancel = UiKit.Button("انصراف");

            ok.Click += (s, e) => Confirm();
            clear.Click += (s, e) => ClearAll();
            // Cancel closes the dialog without touching Result, and as CancelButton it also
            // answers Escape.
            cancel.DialogResult = DialogResult.Cancel;

            ok.Margin = clear.Margin = cancel.Margin = new Padding(0, 0, 8, 0);
            footer.Controls.Add(ok);
            footer.Controls.Add(cancel);
            footer.Controls.Add(clear);

            CancelButton = cancel;
            return footer;
        }

        // ---------- داده ----------

        private void FillGrid()
        {
            // One grid row per clone, in list order; the code and name cells are written here
            // only, and WriteRow fills the numbers.
            grid.Rows.Clear();
            foreach (var row in _rows)
            {
                int i = grid.Rows.Add();
                var r = grid.Rows[i];
                r.Tag = row;
                r.Cells[cCod].Value = row.RepositoryCod.ToString();
                r.Cells[cName].Value = row.RepositoryName;
                WriteRow(r);
            }
        }

        /// <summary>
        /// Copies the model into the cells; the total shown is the row's own Total, not something
        /// computed here.
        /// </summary>
        private void WriteRow(DataGridViewRow row)
        {
            var or = (OpeningStockRow)row.Tag;
            row.Cells[cQty].Value = or.Quantity;
            if (grid.Columns.Contains(cQty2)) row.Cells[cQty2].Value = or.Quantity2;
            if (grid.Columns.Contains(cQty3)) row.Cells[cQty3].Value = or.Quantity3;
            row.Cells[cPrice].Value = or.UnitPrice;
            row.Cells[cTotal].Value = or.Total;
        }

        /// <summary>
        /// Copies the cells into the model with rounding. When qty2 or qty3 has no column, the
        /// model's value is left as it was, and the total cell is not refreshed here.
        /// </summary>
        private void ReadRow(DataGridViewRow row)
        {
            var or = (OpeningStockRow)row.Tag;
            or.Quantity = Round(ToDec(row.Cells[cQty].Value));
            if (grid.Columns.Contains(cQty2)) or.Quantity2 = Round(ToDec(row.Cells[cQty2].Value));
            if (grid.Columns.Contains(cQty3)) or.Quantity3 = Round(ToDec(row.Cells[cQty3].Value));
            or.UnitPrice = Round(ToDec(row.Cells[cPrice].Value));
        }

        /// <summary>
        /// Without decimals the value is rounded away from zero, so 2.5 becomes 3 and -2.5 becomes
        /// -3; with decimals it passes through unchanged.
        /// </summary>
        private decimal Round(decimal d) =>
            _decimals ? d : Math.Round(d, 0, MidpointRounding.AwayFromZero);
        /// <summary>
        /// With decimals the value is rounded to the given places, so 10/3 becomes 3.3333; without
        /// decimals it becomes 3.
        /// </summary>
        private decimal Round(decimal d, int places) =>
            _decimals ? Math.Round(d, places, MidpointRounding.AwayFromZero) : Math.Round(d, 0, MidpointRounding.AwayFromZero);

        // مقدار سلول ممکن است به‌جای عدد، متن باشد.
        private static decimal ToDec(object v)
        {
            // An empty cell counts as zero.
            if (v == null) return 0m;
            if (v is decimal d) return d;
            return clsLiveNumber.Parse(v.ToString());
        }

        private string Format(decimal d) =>
            clsDigits.Convert(clsLiveNumber.Format(d, _decimals));

        // نزدیک‌ترین فی خرید مثبت در ردیف‌های بالاتر؛ منبع پیشنهاد فی.
        private decimal PriceAbove(int rowIndex)
        {
            // Walks upward and skips zero or negative prices; the first row or a column with no
            // positive price yields 0.
            for (int i = rowIndex - 1; i >= 0; i--)
            {
                decimal p = ToDec(grid.Rows[i].Cells[cPrice].Value);
                if (p > 0) return p;
            }
            return 0m;
        }

        /// <summary>
        /// True when any quantity column that is shown holds a positive value.
        /// </summary>
        private bool HasQuantity(DataGridViewRow row) =>
            ToDec(row.Cells[cQty].Value) > 0 ||
            (grid.Columns.Contains(cQty2) && ToDec(row.Cells[cQty2].Value) > 0) ||
            (grid.Columns.Contains(cQty3) && ToDec(row.Cells[cQty3].Value) > 0);

        /// <summary>
        /// Only unit-1 quantities are summed. For example, 4 at 100 and 6 at 200 give 1600 over 10,
        /// an average of 160, and a zero total quantity yields an average of 0.
        /// </summary>
        private void UpdateSummary()
        {
            decimal qty = 0, amount = 0;
            foreach (DataGridViewRow row in grid.Rows)
            {
                decimal q = ToDec(row.Cells[cQty].Value);
                qty += q;
                amount += q * ToDec(row.Cells[cPrice].Value);
            }
            lblTotalQty.Text = Format(qty);
            lblTotalAmount.Text = Format(amount);
            lblAvgPrice.Text = Format(qty != 0 ? Round(amount / qty) : 0m);
        }

        // ---------- ویرایش ----------

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Skips header cells and empty values.
            if (e.RowIndex < 0 || e.Value == null) return;
            var name = grid.Columns[e.ColumnIndex].Name;
            // Number columns are shown through Format, and the code column through digit
            // conversion.
            if (name == cQty || name == cQty2 || name == cQty3 || name == cPrice || name == cTotal)
            {
                e.Value = Format(ToDec(e.Value));
                e.FormattingApplied = true;
            }
            else if (name == cCod)
            {
                e.Value = clsDigits.Convert(e.Value.ToString());
                e.FormattingApplied = true;
            }
        }

        private void Grid_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            // The typed text is stored as a decimal, so it matches the columns' decimal ValueType.
            e.Value = ToDec(e.Value);
            e.ParsingApplied = true;
        }

        // با ورود به خانهٔ فی خرید خالی، فی ردیف بالاتر پیشنهاد و جمع ردیف به‌روز می‌شود.
        private void Grid_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Acts only on a price cell that is still zero, and only when a row above has a
            // positive price.
            if (grid.Columns[e.ColumnIndex].Name != cPrice) return;
            if (ToDec(grid.Rows[e.RowIndex].Cells[cPrice].Value) != 0) return;
            decimal prev = PriceAbove(e.RowIndex);
            if (prev <= 0) return;
            var row = grid.Rows[e.RowIndex];
            row.Cells[cPrice].Value = prev;
            // The model is updated right away so the total and summary show the suggested price
            // before any edit.
            ReadRow(row);
            row.Cells[cTotal].Value = ((OpeningStockRow)row.Tag).Total;
            UpdateSummary();
        }

        /// <summary>
        /// Also reached from the Delete key. The order is suggest a price, sync the units, read the
        /// row, write the total, then update the summary.
        /// </summary>
        private void Grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            var row = grid.Rows[e.RowIndex];
            var name = grid.Columns[e.ColumnIndex].Name;

            if (name == cQty || name == cQty2 || name == cQty3)
            {
                // A price is suggested only once the row has some quantity and its price is still
                // zero.
                if (HasQuantity(row) && ToDec(row.Cells[cPrice].Value) == 0)
                {
                    decimal prev = PriceAbove(e.RowIndex);
                    if (prev > 0) row.Cells[cPrice].Value = prev;
                }
            }

            SyncUnitQuantities(row, name);
            ReadRow(row);
            var orc = (OpeningStockRow)row.Tag;
            row.Cells[cTotal].Value = orc.Total;
            UpdateSummary();
        }

        // تعداد واحدها با ضریب تبدیل هم‌ارز می‌شوند؛ تعداد واحد ۱ مبنا است.
        private void SyncUnitQuantities(DataGridViewRow row, string edited)
        {
            // Editing qty2 or qty3 when its column is missing or its ratio is not positive returns
            // without syncing.
            bool has2 = grid.Columns.Contains(cQty2) && _ratio2 > 0;
            bool has3 = grid.Columns.Contains(cQty3) && _ratio3 > 0;
            // Price edits need no unit sync.
            if (edited != cQty && edited != cQty2 && edited != cQty3) return;

            // When unit 1 was edited, its rounded value is the base for the others.
            decimal q1 = Round(ToDec(row.Cells[cQty].Value));
            if (edited == cQty2)
            {
                if (!has2) return;
                // Example with ratio2 = 12 and 30 typed: with decimals q1 is 2.5 and qty2 keeps
                // 30. Without decimals q1 rounds to 3 and qty2 is rewritten as 36.
                q1 = Round(ToDec(row.Cells[cQty2].Value) / _ratio2, 4);
            }
            else if (edited == cQty3)
            {
                if (!has3) return;
                q1 = Round(ToDec(row.Cells[cQty3].Value) / _ratio3, 4);
            }

            // Unit 1 is always rewritten, even when another unit was edited.
            row.Cells[cQty].Value = q1;
            // بدون اعشار، تعداد واحدی که کاربر تایپ کرده با گرد شدن واحد ۱ دست نمی‌خورد.
            if (edited != cQty2 || !_decimals)
                if (has2) row.Cells[cQty2].Value = q1 * _ratio2;
            // The unit that was not edited is always recomputed from q1.
            if (edited != cQty3 || !_decimals)
                if (has3) row.Cells[cQty3].Value = q1 * _ratio3;
        }

        /// <summary>
        /// Delete zeroes the current editable cell and runs the same end-edit logic, so the totals
        /// and unit sync follow.
        /// </summary>
        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && grid.CurrentCell != null && !grid.CurrentCell.ReadOnly)
            {
                grid.CurrentCell.Value = 0m;
                Grid_CellEndEdit(grid, new DataGridViewCellEventArgs(grid.CurrentCell.ColumnIndex, grid.CurrentCell.RowIndex));
                e.Handled = true;
            }
        }

        // Enter به خانهٔ قابل ویرایش بعدی می‌رود؛ در ستون اول ردیف بدون تعداد به ردیف بعد
        // پرش می‌کند و در آخرین خانه تأیید می‌شود.
        private void MoveNext()
        {
            // Steps through visible editable columns in display order. In the first column, a row
            // with no quantity jumps straight to the next row, so with columns qty and price an
            // empty qty moves down. A current cell outside the list also moves down, and the last
            // cell of the last row confirms.
            if (grid.CurrentCell == null) return;
            var cols = grid.Columns.Cast<DataGridViewColumn>()
                .Where(c => c.Visible && !c.ReadOnly)
                .OrderBy(c => c.DisplayIndex).Select(c => c.Index).ToList();
            int col = grid.CurrentCell.ColumnIndex;
            int row = grid.CurrentCell.RowIndex;
            int pos = cols.IndexOf(col);
            if (pos == 0 && !HasQuantity(grid.Rows[row])) pos = -1;
            if (pos >= 0 && pos < cols.Count - 1)
                grid.CurrentCell = grid.Rows[row].Cells[cols[pos + 1]];
            else if (row < grid.Rows.Count - 1)
                grid.CurrentCell = grid.Rows[row + 1].Cells[cols[0]];
            else
                Confirm();
        }

        // ---------- میان‌برها ----------

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F2 confirms from anywhere in the form.
            if (keyData == Keys.F2)
            {
                Confirm();
                return true;
            }
            // Enter is taken over only while the grid has focus; elsewhere it keeps its normal
            // handling.
            if (keyData == Keys.Return && grid.ContainsFocus)
            {
                // ویرایش جاری ثبت می‌شود؛ اگر ثبت نشد، مکان‌نما همان‌جا می‌ماند.
                if (grid.IsCurrentCellInEditMode && !grid.EndEdit())
                    return true;
                MoveNext();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Zeroes every quantity but keeps the prices; the pending edit is committed first so it
        /// cannot overwrite the cleared values.
        /// </summary>
        private void ClearAll()
        {
            grid.EndEdit();
            foreach (DataGridViewRow row in grid.Rows)
            {
                var or = (OpeningStockRow)row.Tag;
                or.Quantity = or.Quantity2 = or.Quantity3 = 0m;
                WriteRow(row);
            }
            UpdateSummary();
        }

        private void Confirm()
        {
            // An edit that cannot be committed blocks confirmation.
            if (!grid.EndEdit()) return;
            // Every row is read again so the model matches the cells, including values that never
            // passed through CellEndEdit.
            foreach (DataGridViewRow row in grid.Rows) ReadRow(row);

            // برای انبار دارای موجودی با فی خرید خالی، پیش از ثبت هشدار داده می‌شود.
            var missing = _rows.Where(r => r.Quantity > 0 && r.UnitPrice <= 0)
                .Select(r => r.RepositoryName).ToList();
            // Only the unit-1 quantity is checked for the warning. The dialog's default button is
            // No, and any answer other than Yes stays on the form.
            if (_canSeeCost && missing.Count > 0 &&
                AppMessageBox.Show(this,
                    "فی خرید این انبارها وارد نشده و موجودی آنها با مبلغ صفر ثبت می‌شود:\n" +
                    string.Join("\n", missing.Select(n => "• " + n)) + "\n\nادامه می‌دهید؟",
                    "فی خرید", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            // Hands out the edited clones and closes the modal dialog with OK.
            Result = _rows;
            DialogResult = DialogResult.OK;
        }
    }
}
