/*
 * Edits one custom field's values for a line item as a two-column grid, one row per unit, and
 * returns them through Values only when the dialog closes with OK. The constructor stores the
 * inputs, builds the value column to suit the field type, and fills the rows by turning each
 * stored value into display form with clsProductCustomization.Display. Accept reverses this with
 * ToStored after it validates numbers and dates. Typed text passes through NormalizeDigits when it
 * is parsed and through clsDigits.Convert when it is shown. FillEmpty, the clear button and Accept
 * all call EndEdit first, so a cell that is still being edited is included.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Excel-style editor for a custom field of a line item. There is one editable row per piece of
    /// the item, so "Colour" becomes one cell per unit and can legitimately differ between pieces.
    /// </summary>
    internal class frmCustomFieldValues : Form
    {
        private readonly ProductCustomField _field;
        /// <summary>
        /// Unit count of the line item; rows past it are surplus values kept from a larger earlier
        /// count.
        /// </summary>
        private readonly int _count;
        private readonly bool _readOnly;
        /// <summary>
        /// When non-empty, FillEmpty copies this instead of the first row; the constructor turns
        /// null into an empty string.
        /// </summary>
        private readonly string _fill;
        private readonly DataGridView grid = UiKit.Grid();

        /// <summary>
        /// Stored-form values, one per row. Only Accept replaces this list, so after Cancel it is
        /// still the list passed in, or an empty list if null was passed.
        /// </summary>
        public List<string> Values { get; private set; }

        public frmCustomFieldValues(ProductCustomField field, string productName, int count, List<string> values, string fill, bool readOnly)
        {
            _field = field;
            _count = count;
            _readOnly = readOnly;
            _fill = fill ?? "";
            // Values must be assigned before ValueColumn is called below, because the combo column
            // adds every existing value to its items.
            Values = values ?? new List<string>();
            UiKit.Form(this, "«" + field.Caption + "»" + (string.IsNullOrEmpty(productName) ? "" : "  —  " + productName), new Size(580, 540));
            MaximizeBox = false;

            Panel top = new Panel { Dock = DockStyle.Top, Height = 46, Padding = new Padding(12, 0, 12, 0), BackColor = Color.Transparent };
            Label hint = UiKit.Label(clsDigits.Convert(count > 0
                ? "برای هر عدد کالا یک مقدار (" + count + " مقدار)" + (readOnly ? "" : "؛ Enter: ردیف بعد، روی ردیف آخر: تأیید")
                : "تعداد کالای این ردیف وارد نشده است؛ اول تعداد را وارد کنید."), false, true);
            hint.AutoSize = false;
            hint.Dock = DockStyle.Fill;
            hint.RightToLeft = RightToLeft.Yes;
            hint.TextAlign = ContentAlignment.MiddleLeft;
            top.Controls.Add(hint);

            grid.Dock = DockStyle.Fill;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.EditMode = DataGridViewEditMode.EditOnEnter;
            grid.ReadOnly = readOnly;
            grid.Columns.Add(UiKit.TextColumn("row", "ردیف", 22));
            grid.Columns.Add(ValueColumn());
            // Suppresses the exception DataGridView would otherwise raise for a cell value it
            // cannot use, such as one missing from the combo's items.
            grid.DataError += (s, e) => e.ThrowException = false;
            grid.CellFormatting += Grid_CellFormatting;
            // Only text columns are normalized; a combo cell must keep the exact item string so it
            // matches its list.
            grid.CellParsing += (s, e) =>
            {
                if (e.Value is string && !(grid.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn))
                {
                    e.Value = clsProductCustomization.NormalizeDigits((string)e.Value);
                    e.ParsingApplied = true;
                }
            };
            // The row count is the larger of the unit count and the stored values, so no existing
            // value is dropped. For example, count 3 with 5 values gives 5 rows, and rows 4 and 5
            // are tinted as surplus; count 0 with no values gives no rows.
            for (int i = Math.Max(count, Values.Count), n = 0; n < i; n++)
            {
                string value = n < Values.Count ? Values[n] : "";
                int row = grid.Rows.Add(new object[] { (n + 1).ToString(), clsProductCustomization.Display(field, value) });
                if (n >= count)
                {
                    grid.Rows[row].DefaultCellStyle.BackColor = Color.FromArgb(254, 226, 226);
                }
            }

            FlowLayoutPanel footer = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom, Height = 56, BackColor = Color.White, Padding = new Padding(12, 12, 12, 0),
                FlowDirection = FlowDirection.LeftToRight, RightToLeft = RightToLeft.Yes, WrapContents = false
            };
            footer.Paint += (s, e) => e.Graphics.DrawLine(new Pen(UiKit.Border), 0, 0, footer.Width, 0);
            if (readOnly)
            {
                Button close = UiKit.Button("بستن", true, false);
                close.DialogResult = DialogResult.Cancel;
                footer.Controls.Add(close);
                CancelButton = close;
            }
            else
            {
                Button ok = UiKit.Button("تأیید", true, false);
                Button cancel = UiKit.Button("انصراف", false, false);
                // The caption shows which source FillEmpty will copy: the passed fill value if
                // there is one, otherwise the first row.
                Button btnFill = UiKit.Button(_fill.Length > 0 ? "خالی\u200cها = مقدار کالا" : "خالی\u200cها = ردیف اول", false, false);
                Button clear = UiKit.Button("پاک کردن همه", false, true);
                foreach (Button b in new[] { ok, cancel, btnFill, clear })
                {
                    b.Margin = new Padding(4, 0, 4, 0);
                }
                cancel.DialogResult = DialogResult.Cancel;
                ok.Click += (s, e) => Accept();
                btnFill.Click += (s, e) => FillEmpty();
                // Clearing only blanks the cells; the rows stay, so Accept still returns one entry
                // per row.
                clear.Click += (s, e) =>
                {
                    grid.EndEdit();
                    foreach (DataGridViewRow row in grid.Rows)
                    {
                        row.Cells[1].Value = "";
                    }
                };
                // The narrow empty panel only separates the confirm and cancel pair from the fill
                // and clear pair.
                footer.Controls.AddRange(new Control[] { ok, cancel, new Panel { Width = 16, Height = 1, Margin = new Padding(0) }, btnFill, clear });
                CancelButton = cancel;
            }

            // The Fill grid is added first, so it is docked last and takes the space left between
            // the footer and the hint bar.
            Controls.Add(grid);
            Controls.Add(footer);
            Controls.Add(top);
            Shown += (s, e) =>
            {
                if (grid.Rows.Count == 0)
                {
                    return;
                }
                // Focus goes to the first row with an empty value, so reopening a partly filled
                // list resumes where entry stopped; if no row is empty, focus goes to the first
                // row.
                DataGridViewRow first = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => string.IsNullOrEmpty(Convert.ToString(r.Cells[1].Value))) ?? grid.Rows[0];
                grid.CurrentCell = first.Cells[1];
                grid.Focus();
            };
        }

        private DataGridViewColumn ValueColumn()
        {
            // Yes/no and list fields use a drop-down whose first item is empty, so a unit can be
            // left without a value.
            if (_field.FieldType == ProductFieldType.YesNo || _field.FieldType == ProductFieldType.List)
            {
                DataGridViewComboBoxColumn combo = new DataGridViewComboBoxColumn
                {
                    Name = "value", HeaderText = _field.Caption, FillWeight = 78,
                    FlatStyle = FlatStyle.Flat, DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing,
                    SortMode = DataGridViewColumnSortMode.NotSortable
                };
                List<string> items = new List<string> { "" };
                items.AddRange(_field.FieldType == ProductFieldType.YesNo ? new[] { "بله", "خیر" } : _field.Options());
                // Stored values that are not among the current options are appended, so such a
                // value still displays and survives the round trip through Accept.
                foreach (string stored in Values.Select(v => clsProductCustomization.Display(_field, v)))
                {
                    if (!items.Contains(stored))
                    {
                        items.Add(stored);
                    }
                }
                combo.Items.AddRange(items.Cast<object>().ToArray());
                return combo;
            }
            return new DataGridViewTextBoxColumn
            {
                Name = "value", HeaderText = _field.Caption, FillWeight = 78,
                MaxInputLength = 2000, SortMode = DataGridViewColumnSortMode.NotSortable
            };
        }

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Only the shown text changes; the cell keeps the value that parsing produced.
            if (e.Value is string && !(grid.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn))
            {
                e.Value = clsDigits.Convert((string)e.Value);
                e.FormattingApplied = true;
            }
        }

        private void FillEmpty()
        {
            grid.EndEdit();
            string source = _fill.Length > 0 ? clsProductCustomization.Display(_field, _fill) : (grid.Rows.Count > 0 ? Convert.ToString(grid.Rows[0].Cells[1].Value) : "");
            if (string.IsNullOrEmpty(source))
            {
                return;
            }
            // Only rows within the unit count are filled, so surplus rows stay as they are; with
            // count 0 the bound is 1. Example: with count 4 and a first row of "Red", empty rows 2
            // and 4 both become "Red".
            for (int i = 0; i < Math.Min(grid.Rows.Count, Math.Max(_count, 1)); i++)
            {
                if (string.IsNullOrEmpty(Convert.ToString(grid.Rows[i].Cells[1].Value)))
                {
                    grid.Rows[i].Cells[1].Value = source;
                }
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enter on the last row accepts instead of moving on; on any other row it falls
            // through to normal handling.
            if (!_readOnly && keyData == Keys.Return && grid.ContainsFocus && grid.CurrentCell != null && grid.CurrentCell.RowIndex == grid.Rows.Count - 1)
            {
                Accept();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void Accept()
        {
            grid.EndEdit();
            List<string> result = new List<string>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                // Convert.ToString turns a null cell into an empty string, so blank rows pass
                // validation and are returned as whatever ToStored gives for empty text.
                string display = Convert.ToString(row.Cells[1].Value).Trim();
                string stored = clsProductCustomization.ToStored(_field, display);
                decimal number;
                string problem = null;
                // Empty cells skip both checks. The first invalid row stops the loop, reports its
                // one-based number and receives the cursor, and Values and the dialog result stay
                // unchanged.
                if (display.Length > 0 && _field.IsNumeric && !clsProductCustomization.TryNumber(display, out number))
                {
                    problem = "مقدار ردیف {0} باید عدد باشد.";
                }
                else if (display.Length > 0 && _field.FieldType == ProductFieldType.Date && clsProductCustomization.NormalizeDate(display) == null)
                {
                    problem = "تاریخ ردیف {0} معتبر نیست؛ به شکل 1403/05/20 وارد کنید.";
                }
                if (problem != null)
                {
                    AppMessageBox.Show(clsDigits.Convert(string.Format(problem, row.Index + 1)), _field.Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    grid.CurrentCell = row.Cells[1];
                    return;
                }
                result.Add(stored);
            }
            // The result has one entry per grid row, surplus rows included.
            Values = result;
            DialogResult = DialogResult.OK;
        }
    }
}
