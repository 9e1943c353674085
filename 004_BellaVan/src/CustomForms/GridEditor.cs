/*
 * Edits a table-style field inside a custom form. Columns are built from the field's column
 * definitions, and values are converted both ways between grid cells and CustomValue records. A
 * second, header-less grid docked underneath shows column totals and is kept at the same widths
 * and horizontal scroll. The host pushes data in through WriteRows, reads it back through ReadRows
 * and Validate, and calls Compute to refresh formula cells and totals; user edits are reported
 * only through the changed callback. The loading and computing flags are shared guards that keep
 * programmatic writes from being reported as user changes or from re-entering computation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Core;

namespace BellaVan.CustomForms
{
    /// <summary>
    /// ستون «ردیف‌ها» — یک DataGridView درون فرم، مثل جدول فاکتور.
    /// ردیف جدید = Insert … کالا/شخص = Enter/F3 …
    /// فرمول در همان‌جا با هر ویرایش محاسبه می‌شود و ته ستون جمع دارد.
    /// </summary>
    internal sealed class GridEditor : Panel
    {
        /// <summary>
        /// Host view; its Style decides design versus live behaviour, and its Context feeds the
        /// token resolution of column defaults.
        /// </summary>
        private readonly CustomFormView view;
        private readonly CustomField field;
        /// <summary>
        /// Host callback, invoked from AfterRowsChanged after a user edit, row addition, removal or
        /// pick; suppressed while loading or computing.
        /// </summary>
        private readonly Action changed;
        private readonly RowGrid grid;
        /// <summary>
        /// One-row grid whose columns match the main grid's by position; SyncFooter and
        /// UpdateTotals both rely on index i meaning the same column in each.
        /// </summary>
        private readonly DataGridView footer;
        private readonly FlowLayoutPanel bar;
        private readonly KitButton btnAdd;
        private readonly KitButton btnDelete;
        private readonly Label lblCount;
        /// <summary>
        /// True when ApplyReadOnly was given true or the view is in design style; every editing
        /// entry point (Pick, AddRow, DeleteRow, key handlers, OnEnter) returns early on it.
        /// </summary>
        private bool readOnly;
        /// <summary>
        /// Raised around programmatic writes so CellChanged, RowsRemoved and UserAddedRow do not
        /// call AfterRowsChanged; Reformat and ApplyDefaults restore the previous value so they can
        /// nest inside AddRow or Pick.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Re-entrancy guard for Compute; it also makes CellChanged ignore the value changes caused
        /// when formula results are written back.
        /// </summary>
        private bool computing;

        private const int BarHeight = 36;
        private const int RowHeight = 30;
        /// <summary>
        /// Used both for the grid's column header height and for the footer's height, so the footer
        /// row lines up with a header-sized strip.
        /// </summary>
        private const int HeaderHeight = 32;

        public GridEditor(CustomFormView view, CustomField field, Action changed)
        {
            this.view = view;
            this.field = field;
            this.changed = changed;
            DoubleBuffered = true;
            BackColor = Color.White;
            RightToLeft = RightToLeft.Yes;
            Font = view.Font;

            // The fill-docked grid is added to Controls before the bar and footer, so it is docked
            // last and takes whatever space the top bar and bottom footer leave.
            grid = new RowGrid { Dock = DockStyle.Fill };
            Style(grid);
            grid.ColumnHeadersVisible = true;

            // ردیف جمع: گرید پایین‌دست — درست مثل جدول فاکتور
            footer = new DataGridView { Dock = DockStyle.Bottom, Height = HeaderHeight, TabStop = false };
            // The footer gets the same base styling as the main grid so borders, padding and
            // column alignment match, and is then given the header colours and bold font below.
            Style(footer);
            footer.ColumnHeadersVisible = false;
            footer.ReadOnly = true;
            footer.DefaultCellStyle.SelectionBackColor = CheckFormKit.HeaderBack;
            footer.DefaultCellStyle.SelectionForeColor = CheckFormKit.Ink;
            // Clearing the selection on every change stops the footer from ever showing a
            // highlighted cell.
            footer.SelectionChanged += delegate { footer.ClearSelection(); };
            footer.DefaultCellStyle.BackColor = CheckFormKit.HeaderBack;
            footer.DefaultCellStyle.Font = CheckFormKit.Bold(8.75f);
            footer.BackgroundColor = CheckFormKit.HeaderBack;
            // No scroll bars of its own; its horizontal offset is copied from the main grid in
            // SyncFooter.
            footer.ScrollBars = ScrollBars.None;

            // نوار افزودن/حذف + شمارنده — سمت راست (همانند آیتم‌های فاکتور)
            bar = new FlowLayoutPanel
            {
                Dock = DockStyle.Top,
                Height = BarHeight,
                FlowDirection = FlowDirection.LeftToRight,
                RightToLeft = RightToLeft.Yes,
                WrapContents = false,
                BackColor = Color.White,
                Padding = new Padding(0, 2, 0, 2),
            };
            btnAdd = new KitButton("ردیف تازه", "Ins", '\uE710'.ToString(), false, CheckFormKit.Success) { TabStop = false };
            btnAdd.Click += delegate { AddRow(); };
            btnDelete = new KitButton("حذف ردیف", "Ctrl+Del", '\uE74D'.ToString(), false, CheckFormKit.Danger) { TabStop = false };
            btnDelete.Click += delegate { DeleteRow(); };
            foreach (KitButton button in new[] { btnAdd, btnDelete })
            {
                button.Height = RowHeight;    // هماهنگ با ارتفاع ردیف گرید
                // Each button is measured on its own text plus the longer shortcut label
                // "Ctrl+Del", plus 48 pixels for glyph and padding, so both buttons leave room for
                // either shortcut label.
                button.Width = TextRenderer.MeasureText(button.Text + "Ctrl+Del", button.Font).Width + 48;
                button.Margin = new Padding(0, 0, 6, 0);
                bar.Controls.Add(button);
            }
            lblCount = new Label
            {
                AutoSize = true,
                ForeColor = CheckFormKit.Muted,
                Font = CheckFormKit.Regular(8.5f),
                Margin = new Padding(10, 8, 0, 0),
                BackColor = Color.Transparent,
            };
            bar.Controls.Add(lblCount);

            Controls.Add(grid);
            Controls.Add(footer);
            Controls.Add(bar);

            // Builds the grid columns and the matching footer columns together, so the footer
            // always has the same column count even while it is hidden.
            BuildColumns();
            // The totals footer is shown only when at least one column asks for a total;
            // UpdateTotals and SyncFooter do nothing while it is hidden.
            footer.Visible = field.Columns.Any(c => c.Total != ColumnTotal.None);

            // OnEnter is handed to the grid so Enter moves or opens a picker, as shown in OnEnter.
            grid.EnterPressed = OnEnter;

            // ثبت تغییر
            grid.CellValueChanged += (s, e) => CellChanged(e.RowIndex, e.ColumnIndex);
            grid.CurrentCellDirtyStateChanged += delegate
            {
                // چک‌باکس و کومبو با یک کلیک باید «تغییر» ثبت کند نه با خروج از سلول
                if (grid.IsCurrentCellDirty
                    && (grid.CurrentCell is DataGridViewCheckBoxCell || grid.CurrentCell is DataGridViewComboBoxCell))
                {
                    // Committing right away makes CellValueChanged fire on the click itself, so
                    // totals and the host see the new tick or choice without waiting for the cell
                    // to lose focus.
                    grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };
            // After an edit ends, number and date cells are re-parsed and rewritten in their
            // canonical display form.
            grid.CellEndEdit += (s, e) => Reformat(e.RowIndex, e.ColumnIndex);
            // Fires when the user starts typing into the new-row placeholder, so that row receives
            // column defaults just as AddRow's rows do.
            grid.DefaultValuesNeeded += (s, e) => ApplyDefaults(e.Row);
            // Row removal from DeleteRow reports a change here; WriteRows clears rows under
            // loading, so it does not.
            grid.RowsRemoved += delegate { if (!loading) AfterRowsChanged(); };
            grid.UserAddedRow += delegate { if (!loading) AfterRowsChanged(); };
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex >= 0) PickIfPicker(e.RowIndex, e.ColumnIndex); };
            grid.KeyDown += Grid_KeyDown;
            grid.KeyPress += Grid_KeyPress;
            // Conversion failures, for example a combo value that is not in the column's items,
            // are swallowed instead of raising the grid's error dialog.
            grid.DataError += (s, e) => e.ThrowException = false;

            // گرید پایین‌دست را به پهنا و برش افقی گرید اصلی هماهنگ نگه می‌دارد
            grid.ColumnWidthChanged += (s, e) => SyncFooter();
            // Only horizontal scrolling shifts the columns, so vertical scrolling leaves the
            // footer alone.
            grid.Scroll += (s, e) => { if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll) SyncFooter(); };
            grid.SizeChanged += delegate { SyncFooter(); };

            // In design style the grid shows the layout only: no editing, no placeholder row, and
            // two empty rows so the height and column headers can be previewed.
            if (view.Style == ViewStyle.Design)
            {
                grid.ReadOnly = true;                 // DesignMode ردیف تازه‌ای اضافه نمی‌کند،
                grid.AllowUserToAddRows = false;      // اما نما باید ردیف‌ها را نشان دهد
                grid.DefaultCellStyle.SelectionBackColor = Color.White;
                grid.Rows.Add(2);                     // نمونه برای سنجش ارتفاع و نمایش طرح
                btnAdd.Enabled = btnDelete.Enabled = false;
            }

            // Applies the initial editable state; in design style readOnly still ends up true,
            // while the bar stays visible with disabled buttons.
            ApplyReadOnly(false);
            UpdateCount();
        }

        /// <summary>
        /// Shared look and behaviour for both the main grid and the footer; the callers override
        /// individual settings after this.
        /// </summary>
        private static void Style(DataGridView g)
        {
            g.RightToLeft = RightToLeft.Yes;
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.FixedSingle;
            g.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            g.GridColor = CheckFormKit.Hairline;
            g.RowHeadersVisible = false;
            // Left off here; ApplyReadOnly turns it on for the main grid when editable, which
            // creates the new-row placeholder that DataRows filters out.
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.AllowUserToResizeRows = false;
            g.AllowUserToOrderColumns = false;
            g.MultiSelect = false;
            g.SelectionMode = DataGridViewSelectionMode.CellSelect;
            g.AutoGenerateColumns = false;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            g.ColumnHeadersHeight = HeaderHeight;
            g.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            g.ColumnHeadersDefaultCellStyle.BackColor = CheckFormKit.HeaderBack;
            g.ColumnHeadersDefaultCellStyle.ForeColor = CheckFormKit.Muted;
            g.ColumnHeadersDefaultCellStyle.SelectionBackColor = CheckFormKit.HeaderBack;
            g.ColumnHeadersDefaultCellStyle.Font = CheckFormKit.Bold(8.25f);
            g.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.DefaultCellStyle.ForeColor = CheckFormKit.Ink;
            g.DefaultCellStyle.SelectionBackColor = CheckFormKit.SelectBack;
            g.DefaultCellStyle.SelectionForeColor = CheckFormKit.Ink;
            g.DefaultCellStyle.Padding = new Padding(3, 0, 3, 0);
            g.DefaultCellStyle.Font = CheckFormKit.Regular(9f);
            g.RowTemplate.Height = RowHeight;
            g.StandardTab = false;                // Tab بین سلول‌ها جابه‌جا می‌شود
            // Typing starts an edit, which is why Grid_KeyPress intercepts printable keys on
            // picker columns before they reach a text editor.
            g.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            // Columns with a fixed definition width opt out with AutoSizeMode None in
            // BuildColumns; the rest share the width by FillWeight.
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;

            // رقم‌های متن سلول‌ها هنگام نمایش تبدیل می‌شوند
            g.CellFormatting += (s, e) =>
            {
                // Only string values are converted, and only for display; the stored cell Value
                // keeps the text as written, and that is what CellValue parses.
                if (e.Value is string) { e.Value = clsDigits.Convert((string)e.Value); e.FormattingApplied = true; }
            };
        }

        /// <summary>پهنای نسبی ستون بر اساس نوع.</summary>
        private static int Weight(CustomColumn c)
        {
            switch (c.Type)
            {
                case FieldType.Text:
                case FieldType.Person:
                case FieldType.Product: return 200;
                case FieldType.Check: return 55;
                case FieldType.Date: return 100;
                case FieldType.Choice: return 110;
                case FieldType.Money: return 120;
                // A formula column is as wide as a money column only when its result type is
                // money.
                case FieldType.Formula: return c.Result == FormulaResult.Money ? 120 : 95;
                default: return 90;
            }
        }

        /// <summary>
        /// Creates one grid column and one footer column per definition, in definition order, and
        /// keeps the CustomColumn in the column Tag; every other method casts Tag back to read the
        /// definition.
        /// </summary>
        private void BuildColumns()
        {
            foreach (CustomColumn c in field.Columns)
            {
                DataGridViewColumn column;
                switch (c.Type)
                {
                    case FieldType.Check:
                        column = new DataGridViewCheckBoxColumn();
                        break;
                    case FieldType.Choice:
                        var combo = new DataGridViewComboBoxColumn
                        {
                            FlatStyle = FlatStyle.Flat,
                            DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing
                        };
                        // An empty first item lets a choice cell be set back to blank; WriteCell
                        // writes "" for an empty value.
                        combo.Items.Add("");
                        foreach (string o in c.Options) combo.Items.Add(o);
                        column = combo;
                        break;
                    case FieldType.Date:
                        column = new GridDateColumn();
                        break;
                    default:
                        column = new DataGridViewTextBoxColumn();
                        break;
                }
                column.Name = "col_" + c.Key;
                column.HeaderText = c.Label + (c.Required ? " *" : "");
                column.Tag = c;
                column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
                // Formula and picker columns never accept typed text; pickers are filled only
                // through Pick. ApplyReadOnly repeats this rule, so the two must stay in step.
                column.ReadOnly = c.ReadOnly || c.Type == FieldType.Formula || c.Type == FieldType.Product || c.Type == FieldType.Person;
                column.ToolTipText = string.IsNullOrEmpty(c.Help) ? ColumnHint(c) : c.Help;
                // A positive definition width gives a fixed-width column; zero or negative falls
                // back to a weighted fill column with a 50-pixel minimum.
                if (c.Width > 0)
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                    column.Width = c.Width;
                }
                else
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    column.FillWeight = Weight(c);
                    column.MinimumWidth = 50;
                }
                if (c.IsNumeric || c.Type == FieldType.Date)
                    column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                if (c.Type == FieldType.Formula || c.ReadOnly)
                    column.DefaultCellStyle.BackColor = Color.FromArgb(248, 250, 252);
                if (c.Type == FieldType.Product || c.Type == FieldType.Person)
                    column.DefaultCellStyle.ForeColor = CheckFormKit.Accent;
                grid.Columns.Add(column);
                // ته ستون = گرید پایین‌دست با همان پهنا
                var foot = new DataGridViewTextBoxColumn
                {
                    Name = column.Name,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                    Width = column.Width,
                };
                foot.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                footer.Columns.Add(foot);
            }
            // A single footer row receives the totals; UpdateTotals writes into Rows[0] and
            // returns if that row is missing.
            if (footer.Columns.Count > 0) footer.Rows.Add();
        }

        /// <summary>
        /// Tooltip used only when the definition has no help text; other column types get no
        /// tooltip.
        /// </summary>
        private static string ColumnHint(CustomColumn c)
        {
            switch (c.Type)
            {
                case FieldType.Product: return "Enter یا F3: انتخاب کالا   •   Delete: پاک کردن";
                case FieldType.Person: return "Enter یا F3: انتخاب شخص   •   Delete: پاک کردن";
                case FieldType.Formula: return "محاسباتی: " + c.Formula;
                default: return null;
            }
        }

        /// <summary>هماهنگ‌سازی گرید پایین‌دست با گرید ردیف‌ها — هر دو باید همیشه هم‌پهنا باشند</summary>
        private void SyncFooter()
        {
            // Skips work while the footer is hidden or if the column counts ever differ, since
            // widths are copied by index.
            if (!footer.Visible || footer.Columns.Count != grid.Columns.Count) return;
            for (int i = 0; i < grid.Columns.Count; i++)
                if (footer.Columns[i].Width != grid.Columns[i].Width) footer.Columns[i].Width = grid.Columns[i].Width;
            // Copying the scroll offset keeps each total under its column when the main grid is
            // scrolled sideways.
            footer.HorizontalScrollingOffset = grid.HorizontalScrollingOffset;
        }

        public int PreferredHeight
        {
            get
            {
                int rows = Math.Max(2, Math.Min(RowHeight, field.Lines <= 0 ? 6 : field.Lines));
                return (bar.Visible ? BarHeight : 0) + HeaderHeight + rows * RowHeight + 4 + (footer.Visible ? HeaderHeight : 0);
            }
        }

        public Control FocusTarget { get { return grid; } }
        public bool IsEditing { get { return grid.IsCurrentCellInEditMode; } }

        /// <summary>
        /// Sets the editing state for live views. In design style readOnly stays true, the grid
        /// settings from the constructor are left untouched and the bar stays visible with its
        /// buttons disabled.
        /// </summary>
        public void ApplyReadOnly(bool value)
        {
            readOnly = value || view.Style == ViewStyle.Design;
            if (view.Style != ViewStyle.Design)
            {
                grid.ReadOnly = readOnly;
                // When editing is turned back on, column read-only flags are reapplied from the
                // definitions so formula and picker columns stay locked.
                if (!readOnly)
                    foreach (DataGridViewColumn column in grid.Columns)
                    {
                        CustomColumn c = (CustomColumn)column.Tag;
                        column.ReadOnly = c.ReadOnly || c.Type == FieldType.Formula || c.Type == FieldType.Product || c.Type == FieldType.Person;
                    }
                // The new-row placeholder exists only while editable.
                grid.AllowUserToAddRows = !readOnly;
            }
            bar.Visible = !readOnly || view.Style == ViewStyle.Design;
            btnAdd.Visible = btnDelete.Visible = !readOnly || view.Style == ViewStyle.Design;
        }

        /// <summary>
        /// Converts one cell into a CustomValue by column type. A check cell gives the Persian yes
        /// or no word with 1 or 0. Picker and formula cells return a Clone of the CustomValue kept
        /// in the cell Tag, because the displayed text is only a label. Numbers are re-stored with
        /// invariant text, so a parsed 1250.5 gives text "1250.5" and number 1250.5. Dates are
        /// normalised with a numeric date key. Other text is trimmed. Unparseable or blank input
        /// gives an empty CustomValue.
        /// </summary>
        private static CustomValue CellValue(CustomColumn c, DataGridViewCell cell)
        {
            switch (c.Type)
            {
                case FieldType.Check:
                    bool on = cell.Value is bool && (bool)cell.Value;
                    return new CustomValue(on ? "بله" : "خیر", on ? 1m : 0m);
                case FieldType.Person:
                case FieldType.Product:
                case FieldType.Formula:
                    // پشت کالا/شخص شناسهٔ عددی می‌ماند
                    var stored = cell.Tag as CustomValue;
                    return stored != null ? stored.Clone() : new CustomValue();
            }
            string raw = Convert.ToString(cell.Value) ?? "";
            switch (c.Type)
            {
                case FieldType.Number:
                case FieldType.Money:
                {
                    decimal? n = CustomValue.ParseNumber(raw);
                    return n.HasValue
                        ? new CustomValue(n.Value.ToString(System.Globalization.CultureInfo.InvariantCulture), n)
                        : new CustomValue();
                }
                case FieldType.Date:
                {
                    string d = CustomValue.NormalizeDate(CustomValue.Ascii(raw));
                    return d != null ? new CustomValue(d, CustomValue.DateNumber(d)) : new CustomValue();
                }
                default:
                    raw = raw.Trim();
                    return raw.Length > 0 ? new CustomValue(raw) : new CustomValue();
            }
        }

        /// <summary>
        /// Inverse of CellValue. Picker and formula cells keep the value in Tag and show
        /// CustomFormPrint.Display text, and an empty value clears both; OnEnter treats a null Tag
        /// as "not picked yet". Money shows at most 2 decimals, so Decimals 4 shows 2, while Number
        /// uses Decimals as given.
        /// </summary>
        private void WriteCell(CustomColumn c, DataGridViewCell cell, CustomValue v)
        {
            if (v == null) v = new CustomValue();
            switch (c.Type)
            {
                case FieldType.Person:
                case FieldType.Product:
                case FieldType.Formula:
                    cell.Tag = v.IsEmpty ? null : v.Clone();
                    cell.Value = v.IsEmpty ? null : CustomFormPrint.Display(c.ToField(), v);
                    return;
                case FieldType.Check:
                    // A numeric value wins; without one, only the Persian yes word ticks the box.
                    cell.Value = v.Number.HasValue ? v.Number.Value != 0m : v.Text == "بله";
                    return;
                case FieldType.Number:
                case FieldType.Money:
                {
                    // The number is taken from Number first and otherwise parsed from Text, so
                    // values from either source display the same way.
                    decimal? n = v.Number ?? CustomValue.ParseNumber(v.Text);
                    cell.Value = n.HasValue
                        ? CustomValue.FormatNumber(n.Value, c.Type == FieldType.Money ? Math.Min(2, c.Decimals) : c.Decimals)
                        : null;
                    return;
                }
                case FieldType.Date:
                {
                    string d = CustomValue.NormalizeDate(v.Text);
                    cell.Value = d == null ? null : clsDigits.Convert(d);
                    return;
                }
                case FieldType.Choice:
                {
                    string s = v.Text ?? "";
                    var combo = (DataGridViewComboBoxColumn)grid.Columns[cell.ColumnIndex];
                    // Combo items belong to the whole column, so a stored value missing from the
                    // options is added once and then accepted in every row, instead of failing as
                    // a combo value.
                    if (s.Length > 0 && !combo.Items.Contains(s)) combo.Items.Add(s);
                    cell.Value = s;
                    return;
                }
                default:
                    cell.Value = v.Text ?? "";
                    return;
            }
        }

        /// <summary>
        /// Builds a key-to-value map for one row using the definition keys in column order; if two
        /// columns share a key, the later column's value wins.
        /// </summary>
        private Dictionary<string, CustomValue> ReadRow(DataGridViewRow row)
        {
            var values = new Dictionary<string, CustomValue>();
            foreach (DataGridViewColumn column in grid.Columns)
            {
                CustomColumn c = (CustomColumn)column.Tag;
                values[c.Key] = CellValue(c, row.Cells[column.Index]);
            }
            return values;
        }

        /// <summary>
        /// All rows except the grid's new-row placeholder, which is never real data.
        /// </summary>
        private IEnumerable<DataGridViewRow> DataRows
        {
            get { return grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow); }
        }

        /// <summary>
        /// Returns the non-blank rows in grid order; blank rows are dropped here, and design style
        /// always yields an empty list.
        /// </summary>
        public List<Dictionary<string, CustomValue>> ReadRows()
        {
            if (view.Style == ViewStyle.Design) return new List<Dictionary<string, CustomValue>>();
            return DataRows.Select(ReadRow).Where(r => !CustomFormEval.IsBlankRow(field, r)).ToList();
        }

        /// <summary>
        /// Replaces all rows with the given data. loading keeps the clear, the row additions and
        /// each cell write from calling changed, so loading saved data does not count as an edit. A
        /// null list just clears the grid.
        /// </summary>
        public void WriteRows(List<Dictionary<string, CustomValue>> rows)
        {
            if (view.Style == ViewStyle.Design) return;
            loading = true;
            try
            {
                // Cancelling first keeps a pending editor value from being committed into a row
                // that is about to be cleared.
                if (grid.IsCurrentCellInEditMode) grid.CancelEdit();
                grid.Rows.Clear();
                foreach (Dictionary<string, CustomValue> r in rows ?? new List<Dictionary<string, CustomValue>>())
                {
                    int i = grid.Rows.Add();
                    foreach (DataGridViewColumn column in grid.Columns)
                    {
                        CustomColumn c = (CustomColumn)column.Tag;
                        WriteCell(c, grid.Rows[i].Cells[column.Index], CustomFormEval.Get(r, c.Key));
                    }
                }
            }
            finally { loading = false; }
            // Refreshes the counter here because the loading flag kept AfterRowsChanged from
            // running.
            UpdateCount();
        }

        /// <summary>
        /// Pushes a pending editor's text into the cell value so reads and validation see what the
        /// user typed; does nothing when no cell is in edit mode.
        /// </summary>
        public void Commit()
        {
            if (grid.IsCurrentCellInEditMode)
            {
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                grid.EndEdit();
            }
        }

        /// <summary>
        /// محاسبه‌ی همه‌ی ستون‌های فرمول (و ته ستون جمع). فراخوانی تودرتو
        /// از طریق computing مسدود است.
        /// </summary>
        public void Compute(CustomFormDef def, IDictionary<string, CustomValue> values)
        {
            // Reads each data row, lets CustomFormEval.ComputeRow fill the formula keys from the
            // row and the form-level values, writes back only the formula cells whose result
            // changed, and then refreshes totals from the non-blank rows.
            if (computing || view.Style == ViewStyle.Design) return;
            computing = true;
            try
            {
                List<DataGridViewColumn> formulae = grid.Columns.Cast<DataGridViewColumn>()
                    .Where(c => ((CustomColumn)c.Tag).Type == FieldType.Formula).ToList();
                var rows = new List<Dictionary<string, CustomValue>>();
                foreach (DataGridViewRow row in DataRows)
                {
                    Dictionary<string, CustomValue> r = ReadRow(row);
                    // With no formula columns the rows are still collected, because the totals
                    // need them.
                    if (formulae.Count > 0)
                    {
                        CustomFormEval.ComputeRow(def, field, r, values);
                        foreach (DataGridViewColumn column in formulae)
                        {
                            CustomColumn c = (CustomColumn)column.Tag;
                            CustomValue now = CustomFormEval.Get(r, c.Key);
                            var shown = (row.Cells[column.Index].Tag as CustomValue ?? new CustomValue());
                            // Comparing against the value held in the cell Tag avoids rewriting,
                            // and repainting, cells whose result is unchanged.
                            if (!shown.Equals(now))
                                WriteCell(c, row.Cells[column.Index], now);
                        }
                    }
                    if (!CustomFormEval.IsBlankRow(field, r)) rows.Add(r);
                }
                UpdateTotals(rows);
            }
            finally { computing = false; }
        }

        /// <summary>
        /// Fills the footer row. Totalled columns get CustomFormEval.Aggregate formatted to the
        /// column's decimals, with money capped at 2; for example a money column with Decimals 3
        /// summing to 1234.5 is formatted with 2 decimals. Count totals use 0 decimals, and a null
        /// aggregate leaves the cell empty.
        /// </summary>
        private void UpdateTotals(List<Dictionary<string, CustomValue>> rows)
        {
            if (!footer.Visible || footer.Rows.Count == 0) return;
            bool label = false;   // برچسب «جمع» فقط در ستون اول، اگر آن ستون جمع ندارد
            for (int i = 0; i < grid.Columns.Count; i++)
            {
                CustomColumn c = (CustomColumn)grid.Columns[i].Tag;
                string text = "";
                if (c.Total != ColumnTotal.None)
                {
                    decimal? total = CustomFormEval.Aggregate(c, rows, c.Total);
                    if (total.HasValue)
                        text = c.Total == ColumnTotal.Count ? CustomValue.FormatNumber(total.Value, 0)
                             : CustomValue.FormatNumber(total.Value, c.Kind == FieldType.Money ? Math.Min(2, c.Decimals) : c.Decimals);
                }
                else if (!label && i == 0)
                {
                    text = "جمع";
                    label = true;
                }
                // Every footer cell is rewritten on each call, so a total that becomes null or a
                // column without a total is blanked rather than keeping stale text.
                footer.Rows[0].Cells[i].Value = text;
            }
            SyncFooter();
        }

        /// <summary>
        /// In design style the label lists the column labels; otherwise it counts all data rows,
        /// blank ones included, with digits converted for display.
        /// </summary>
        private void UpdateCount()
        {
            int rows = view.Style == ViewStyle.Design ? 0 : DataRows.Count();
            lblCount.Text = view.Style == ViewStyle.Design
                ? "ستون\u200Cها: " + string.Join("، ", field.Columns.Select(c => c.Label).ToArray())
                : clsDigits.Convert(rows + " ردیف");
        }

        /// <summary>
        /// Ignores programmatic writes and header cells, whose indexes are -1.
        /// </summary>
        private void CellChanged(int rowIndex, int columnIndex)
        {
            if (loading || computing || rowIndex < 0 || columnIndex < 0) return;
            AfterRowsChanged();
        }

        /// <summary>
        /// The single place where user-visible changes are reported: the counter is refreshed
        /// first, then the host is notified.
        /// </summary>
        private void AfterRowsChanged()
        {
            UpdateCount();
            changed();
        }

        /// <summary>بعد از خروج از سلول عدد/تاریخ، همان سلول دوباره قالب‌بندی می‌شود</summary>
        private void Reformat(int rowIndex, int columnIndex)
        {
            if (rowIndex < 0 || columnIndex < 0 || rowIndex >= grid.Rows.Count) return;
            CustomColumn c = (CustomColumn)grid.Columns[columnIndex].Tag;
            if (!c.IsNumeric && c.Type != FieldType.Date) return;
            DataGridViewCell cell = grid.Rows[rowIndex].Cells[columnIndex];
            CustomValue v = CellValue(c, cell);
            bool wasLoading = loading;
            loading = true;
            try { if (!v.IsEmpty || string.IsNullOrWhiteSpace(Convert.ToString(cell.Value))) WriteCell(c, cell, v); }
            finally { loading = wasLoading; }
        }

        /// <summary>مقدار پیش‌فرض هر ستون — به ردیف تازه</summary>
        private void ApplyDefaults(DataGridViewRow row)
        {
            bool wasLoading = loading;
            loading = true;
            try
            {
                foreach (DataGridViewColumn column in grid.Columns)
                {
                    CustomColumn c = (CustomColumn)column.Tag;
                    if (string.IsNullOrEmpty(c.Default) || c.Type == FieldType.Formula
                        || c.Type == FieldType.Product || c.Type == FieldType.Person)
                        continue;
                    string resolved = CustomFormView.ResolveTokens(c.Default, view.Context);
                    if (resolved == null) continue;
                    CustomValue v;
                    if (c.IsNumeric) v = new CustomValue("", CustomValue.ParseNumber(resolved));
                    else if (c.Type == FieldType.Check) v = new CustomValue("", (resolved.Trim() == "1" || resolved.Trim() == "بله") ? 1m : 0m);
                    else v = new CustomValue(resolved);
                    WriteCell(c, row.Cells[column.Index], v);
                }
            }
            finally { loading = wasLoading; }
        }

        /// <summary>
        /// Commits any pending edit, then checks non-blank rows cell by cell. The first problem
        /// selects the cell and returns a message naming the field, the row and the column; null
        /// means everything passed. Row numbers count blank rows too, so they match the visible
        /// positions.
        /// </summary>
        public string Validate()
        {
            Commit();
            int number = 0;
            foreach (DataGridViewRow row in DataRows)
            {
                number++;
                Dictionary<string, CustomValue> r = ReadRow(row);
                if (CustomFormEval.IsBlankRow(field, r)) continue;
                foreach (DataGridViewColumn column in grid.Columns)
                {
                    CustomColumn c = (CustomColumn)column.Tag;
                    CustomValue v = r[c.Key];
                    string raw = Convert.ToString(row.Cells[column.Index].Value) ?? "";
                    string where = clsDigits.Convert("«" + field.Label + "»، ردیف " + number + "، «" + c.Label + "»: ");
                    string message = null;
                    // For a required check column, an unticked box counts as empty.
                    if (c.Required && c.Type != FieldType.Formula && (v.IsEmpty || (c.Type == FieldType.Check && v.Number == 0m)))
                        message = c.Type == FieldType.Check ? "باید تیک بخورد." : "خالی است.";
                    else if ((c.Type == FieldType.Number || c.Type == FieldType.Money)
                             && raw.Trim().Length > 0 && !v.Number.HasValue)
                        message = "باید عدد باشد.";
                    else if (c.Type == FieldType.Date && raw.Trim().Length > 0 && v.IsEmpty
                             && System.Text.RegularExpressions.Regex.IsMatch(CustomValue.Ascii(raw), @"\d{3,}"))
                        message = "تاریخ معتبر نیست.";
                    else if (c.IsNumeric && v.Number.HasValue && c.Type != FieldType.Formula)
                    {
                        decimal? min = c.MinValue, max = c.MaxValue;
                        if (min.HasValue && v.Number.Value < min.Value) message = clsDigits.Convert("نباید کمتر از " + CustomValue.FormatNumber(min.Value, 6) + " باشد.");
                        else if (max.HasValue && v.Number.Value > max.Value) message = clsDigits.Convert("نباید بیشتر از " + CustomValue.FormatNumber(max.Value, 6) + " باشد.");
                    }
                    if (message != null)
                    {
                        grid.CurrentCell = row.Cells[column.Index];
                        return where + message;
                    }
                }
            }
            return null;
        }

        #region ویرایش با صفحه‌کلید

        /// <summary>
        /// Returns the definition behind a column index, or null when the index is out of range,
        /// such as -1.
        /// </summary>
        private CustomColumn ColumnAt(int index)
        {
            return index >= 0 && index < grid.Columns.Count ? (CustomColumn)grid.Columns[index].Tag : null;
        }

        /// <summary>
        /// Definitions marked read-only are excluded, so they never open a dialog even though every
        /// picker column is read-only in the grid itself.
        /// </summary>
        private static bool IsPicker(CustomColumn c)
        {
            return c != null && (c.Type == FieldType.Product || c.Type == FieldType.Person) && !c.ReadOnly;
        }

        /// <summary>
        /// ۱. سلول خالی کالا/شخص → انتخاب.
        /// ۲. در حال ویرایش → پایان ویرایش.
        /// ۳. ستون ورودی بعدی در همین ردیف → رفتن؛
        /// ۴. وگرنه → اولین ستون ورودی ردیف بعد، اگر باشد.
        /// </summary>
        private bool OnEnter()
        {
            if (readOnly || grid.CurrentCell == null) return false;
            DataGridViewCell cell = grid.CurrentCell;
            // Only an empty picker cell opens the dialog; a filled one falls through and Enter
            // moves on, so the user does not re-pick by accident.
            if (IsPicker(ColumnAt(cell.ColumnIndex)) && !grid.IsCurrentCellInEditMode && cell.Tag == null)
            {
                Pick(cell.RowIndex, cell.ColumnIndex);
                return true;
            }
            Commit();
            DataGridViewRow row = grid.Rows[cell.RowIndex];
            // On the placeholder row Enter only commits and does nothing else.
            if (row.IsNewRow) return false;
            // Targets are visible columns that accept input (editable, or pickers) in display
            // order; with columns A (picker), B (formula) and C (number), Enter on C in row 0 goes
            // to A in row 1.
            var editable = grid.Columns.Cast<DataGridViewColumn>().Where(x => x.Visible && (!x.ReadOnly || IsPicker((CustomColumn)x.Tag))).OrderBy(x => x.DisplayIndex).ToList();
            DataGridViewColumn next = editable.FirstOrDefault(x => x.DisplayIndex > grid.Columns[cell.ColumnIndex].DisplayIndex);
            if (next != null)
            {
                grid.CurrentCell = row.Cells[next.Index];
                return true;
            }
            if (editable.Count == 0) return false;
            int nextRow = cell.RowIndex + 1;
            // On the last row Enter stops instead of adding a row; Insert or the bar button adds
            // one.
            if (nextRow >= grid.Rows.Count) return false;
            grid.CurrentCell = grid.Rows[nextRow].Cells[editable[0].Index];
            return true;
        }

        /// <summary>
        /// Handles F3 on pickers, Ctrl+Delete to delete a row, Insert to add one, and Delete or
        /// Backspace to clear a picker. Ctrl+Delete is tested before plain Delete, so on a picker
        /// it deletes the row rather than clearing the cell.
        /// </summary>
        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (readOnly || grid.CurrentCell == null) return;
            CustomColumn c = ColumnAt(grid.CurrentCell.ColumnIndex);
            if (e.KeyCode == Keys.F3 && IsPicker(c))
            {
                e.SuppressKeyPress = true;
                Pick(grid.CurrentCell.RowIndex, grid.CurrentCell.ColumnIndex);
            }
            else if (e.KeyCode == Keys.Delete && e.Control)
            {
                e.SuppressKeyPress = true;
                DeleteRow();
            }
            else if (e.KeyCode == Keys.Insert)
            {
                e.SuppressKeyPress = true;
                AddRow();
            }
            else if ((e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back) && IsPicker(c) && !grid.CurrentRow.IsNewRow)
            {
                e.SuppressKeyPress = true;
                WriteCell(c, grid.CurrentCell, new CustomValue());
                CellChanged(grid.CurrentCell.RowIndex, grid.CurrentCell.ColumnIndex);
            }
        }

        /// <summary>
        /// Any printable key on a picker column opens the dialog instead of starting a text edit;
        /// control characters such as Enter and Backspace pass through.
        /// </summary>
        private void Grid_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (readOnly || grid.CurrentCell == null || char.IsControl(e.KeyChar)) return;
            if (IsPicker(ColumnAt(grid.CurrentCell.ColumnIndex)))
            {
                e.Handled = true;
                Pick(grid.CurrentCell.RowIndex, grid.CurrentCell.ColumnIndex);
            }
        }

        private void PickIfPicker(int rowIndex, int columnIndex)
        {
            if (!readOnly && IsPicker(ColumnAt(columnIndex))) Pick(rowIndex, columnIndex);
        }

        /// <summary>
        /// Opens the person or product search dialog for the column. A selection counts only when
        /// the dialog returns OK with a positive ID; it becomes a CustomValue whose text is the
        /// trimmed name and whose number is the ID. Cancelling just returns focus to the grid.
        /// </summary>
        private void Pick(int rowIndex, int columnIndex)
        {
            CustomColumn c = ColumnAt(columnIndex);
            if (c == null || readOnly) return;
            IWin32Window owner = FindForm();
            CustomValue picked = null;
            if (c.Type == FieldType.Person)
            {
                using (frmSearchCustomer dialog = new frmSearchCustomer(false))   // همان مودال کل برنامه
                {
                    dialog.lblTitr.Text = "«" + c.Label + "» را انتخاب کنید";
                    if (dialog.ShowDialog(owner) == DialogResult.OK
                        && dialog.TblCustomerInstance != null
                        && dialog.TblCustomerInstance.CustomerID > 0)
                    {
                        picked = new CustomValue((dialog.TblCustomerInstance.CustomerName ?? "").Trim(),
                            dialog.TblCustomerInstance.CustomerID);
                    }
                }
            }
            else
            {
                using (frmSearchProduct dialog = new frmSearchProduct())    // همان مودال فاکتورها
                {
                    dialog.lblTitr.Text = "«" + c.Label + "» را انتخاب کنید";
                    if (dialog.ShowDialog(owner) == DialogResult.OK
                        && dialog.TblProductInstance != null
                        && dialog.TblProductInstance.ProductID > 0)
                    {
                        picked = new CustomValue((dialog.TblProductInstance.ProductName ?? "").Trim(),
                            dialog.TblProductInstance.ProductID);
                    }
                }
            }
            if (picked == null) { grid.Focus(); return; }
            if (grid.IsCurrentCellInEditMode) grid.EndEdit();
            // Picking on the placeholder row, or past the end, first adds a real row with its
            // defaults.
            if (rowIndex >= grid.Rows.Count || grid.Rows[rowIndex].IsNewRow)
            {
                loading = true;
                try { rowIndex = grid.Rows.Add(); ApplyDefaults(grid.Rows[rowIndex]); }
                finally { loading = false; }
            }
            DataGridViewRow row = grid.Rows[rowIndex];
            // The pick and any product fill are written under loading, followed by a single
            // AfterRowsChanged, so the host sees one change per pick.
            loading = true;
            try
            {
                WriteCell(c, row.Cells[columnIndex], picked);
                // پر شدن ستون‌های وابسته به کالا (قیمت، واحد و …)
                if (c.Type == FieldType.Product) FillFromProduct(row, (long)picked.Number);
            }
            finally { loading = false; }
            AfterRowsChanged();
            grid.Focus();
            grid.CurrentCell = row.Cells[columnIndex];
            // The cell's Tag is now set, so OnEnter moves on to the next input column instead of
            // reopening the dialog.
            OnEnter();
        }

        /// <summary>
        /// ستون‌های متصل به کالا همگی با همان کالا پر شوند. فیلدهای سفارشی بر اساس
        /// شناسه‌ی فیلد («pf:» + شناسه) شناخته می‌شوند و فقط در صورت نیاز یک بار خوانده می‌شوند.
        /// </summary>
        private void FillFromProduct(DataGridViewRow row, long productId)
        {
            var connected = grid.Columns.Cast<DataGridViewColumn>()
                .Where(x => !string.IsNullOrEmpty(((CustomColumn)x.Tag).Fill)).ToList();
            if (connected.Count == 0) return;
            try
            {
                var product = Db.Read(db => (from p in db.TblProducts
                                             where p.ProductID == productId
                                             select new
                                             {
                                                 p.ProductName, p.ProductCod, p.ProductBarcod, p.UnitPrice,
                                                 p.SingleUnitPrice, p.CooperationUnitPrice, p.MajorUnitPrice, p.AgencyUnitPrice,
                                                 Unit = p.TblUnit == null ? "" : p.TblUnit.UnitName
                                             })
                                            .FirstOrDefault());
                // A product that no longer exists leaves the row untouched.
                if (product == null) return;
                Dictionary<int, string> extra = null;
                List<ProductCustomField> fields = null;
                foreach (DataGridViewColumn column in connected)
                {
                    CustomColumn c = (CustomColumn)column.Tag;
                    string s = null;
                    decimal? n = null;
                    switch (c.Fill)
                    {
                        case "name": s = (product.ProductName ?? "").Trim(); break;
                        case "code": n = product.ProductCod; break;
                        case "barcode": s = product.ProductBarcod ?? ""; break;
                        // Only the base price falls back to 0; the other prices stay null, which
                        // leaves a numeric cell empty.
                        case "price": n = product.UnitPrice ?? 0m; break;
                        case "price.single": n = product.SingleUnitPrice; break;
                        case "price.coop": n = product.CooperationUnitPrice; break;
                        case "price.major": n = product.MajorUnitPrice; break;
                        case "price.agency": n = product.AgencyUnitPrice; break;
                        case "unit": s = (product.Unit ?? "").Trim(); break;
                        default:
                            int fieldId;
                            if (!c.Fill.StartsWith("pf:", StringComparison.Ordinal)
                                || !int.TryParse(c.Fill.Substring("pf:".Length), System.Globalization.NumberStyles.Integer,
                                                 System.Globalization.CultureInfo.InvariantCulture, out fieldId)) continue;
                            if (extra == null)
                            {
                                extra = clsProductCustomization.Values(productId);
                                fields = clsProductCustomization.ActiveFieldsSafe();
                            }
                            string raw;
                            if (!extra.TryGetValue(fieldId, out raw)) raw = "";
                            ProductCustomField definition = fields.FirstOrDefault(x => x.FieldID == fieldId);
                            s = definition != null ? clsProductCustomization.DisplayValues(definition, raw) : raw;
                            break;
                    }
                    CustomValue v;
                    // Numeric columns take the number or parse the text. Check columns tick on
                    // "1", the Persian yes word or a non-zero number. Text columns take the text
                    // or the number in invariant form, so a price of 2500 in a text column shows
                    // "2500".
                    if (c.IsNumeric)
                    {
                        decimal? number = n ?? CustomValue.ParseNumber(s);
                        v = number.HasValue
                            ? new CustomValue(number.Value.ToString(System.Globalization.CultureInfo.InvariantCulture), number)
                            : new CustomValue();
                    }
                    else if (c.Type == FieldType.Check)
                    {
                        string t = (s ?? "").Trim();
                        v = new CustomValue("", (t == "بله" || t == "1" || (n.HasValue && n.Value != 0m)) ? 1m : 0m);
                    }
                    else v = new CustomValue(s ?? (n.HasValue ? n.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : ""));
                    if (c.Type != FieldType.Formula) WriteCell(c, row.Cells[column.Index], v);
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "پر کردن ستون از کالا در فرم سفارشی"); }
        }

        /// <summary>
        /// Commits any open edit, adds a real row with defaults under loading, focuses its first
        /// input column in display order and reports one change.
        /// </summary>
        private void AddRow()
        {
            if (readOnly) return;
            Commit();
            int rowIndex;
            loading = true;
            try { rowIndex = grid.Rows.Add(); ApplyDefaults(grid.Rows[rowIndex]); }
            finally { loading = false; }
            DataGridViewColumn first = grid.Columns.Cast<DataGridViewColumn>().Where(x => !x.ReadOnly || IsPicker((CustomColumn)x.Tag)).OrderBy(x => x.DisplayIndex).FirstOrDefault();
            grid.Focus();
            if (first != null) grid.CurrentCell = grid.Rows[rowIndex].Cells[first.Index];
            AfterRowsChanged();
        }

        /// <summary>
        /// Deletes the current data row. Blank rows go without asking, while non-blank rows need a
        /// Yes in the confirmation, which numbers rows from 1. The change is reported through the
        /// RowsRemoved handler, because loading is false here.
        /// </summary>
        private void DeleteRow()
        {
            if (readOnly || grid.CurrentRow == null || grid.CurrentRow.IsNewRow) return;
            int rowIndex = grid.CurrentRow.Index;
            if (!CustomFormEval.IsBlankRow(field, ReadRow(grid.CurrentRow)))
            {
                if (AppMessageBox.Show(FindForm(),
                        clsDigits.Convert("ردیف " + (rowIndex + 1) + " «" + field.Label + "» حذف شود؟"),
                        "حذف ردیف", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
            }
            // Cancelling keeps a pending edit from being committed into the row being removed.
            if (grid.IsCurrentCellInEditMode) grid.CancelEdit();
            grid.Rows.RemoveAt(rowIndex);
            grid.Focus();
        }

        #endregion
    }
}
