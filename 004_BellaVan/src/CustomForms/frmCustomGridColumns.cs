/*
 * Edits the column definitions of one nested-grid field in an editable grid, one row per column,
 * and returns the result through Columns and Renames. It works on clones of the field's columns,
 * and each row keeps its source column in Tag so properties without a grid cell, such as Key,
 * carry through editing. ReadRows turns the rows back into columns, optionally validating them.
 * Apply uses it, compares keys with the columns loaded at open to collect label changes, and
 * closes with OK, so callers should read Columns and Renames only after an OK result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.CustomForms
{
    /// <summary>
    /// طراح ستون‌های یک جدول تودرتو: نام، نوع، فرمول ردیف، جمع پایین ستون، پر شدن از کالا
    /// و گزینه‌ها. تغییر نام ستون‌ها در Renames (نام قدیم ← نام تازه) برمی‌گردد تا فرمول‌ها هم عوض شوند.
    /// </summary>
    public class frmCustomGridColumns : frmJaltelin
    {
        private readonly CustomFormDef def;
        private readonly CustomField gridField;
        private DataGridView grid;
        private Label lblMessage;

        /// <summary>ستون‌های ویرایش‌شده؛ فقط با تأیید معتبر است.</summary>
        public List<CustomColumn> Columns { get; private set; }

        /// <summary>نام قدیم ← نام تازهٔ ستون‌هایی که تغییر نام داده‌اند.</summary>
        public Dictionary<string, string> Renames { get; private set; }

        public frmCustomGridColumns(CustomFormDef def, CustomField gridField)
        {
            this.def = def;
            this.gridField = gridField;
            // Columns start as clones of the field's columns; a field without columns starts
            // empty.
            Columns = (gridField.Columns ?? new List<CustomColumn>()).Select(c => c.Clone()).ToList();
            Renames = new Dictionary<string, string>();
            ModernFields = false;
            KeyPreview = true;
            Text = "ستون‌های جدول - " + gridField.Label;
            ClientSize = new Size(1100, 560);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            BackColor = CheckFormKit.PageBack;
            RightToLeft = RightToLeft.Yes;
            BuildLayout();
            FormStyler.StyleShell(this);
        }

        private void BuildLayout()
        {
            var card = CheckFormKit.Card("ستون‌ها به ترتیب نمایش (از راست)", null, def.AccentColor);
            grid = CheckFormKit.Grid();
            grid.ReadOnly = false;
            grid.EditMode = DataGridViewEditMode.EditOnEnter;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.RowTemplate.Height = 34;
            // Swallows grid data errors, such as a combo value missing from its list, instead of
            // throwing.
            grid.DataError += (s, e) => e.ThrowException = false;
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "clmLabel", HeaderText = "نام ستون", Width = 150 });
            grid.Columns.Add(new DataGridViewComboBoxColumn
            {
                Name = "clmType", HeaderText = "نوع", Width = 110, DisplayMember = "Text", ValueMember = "Value", FlatStyle = FlatStyle.Flat,
                DataSource = CustomFormText.ColumnTypes.Select(t => new frmCustomFormFilter.Item((int)t, CustomFormText.Title(t))).ToList()
            });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "clmWidth", HeaderText = "عرض", Width = 60 });
            grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "clmRequired", HeaderText = "اجباری", Width = 55 });
            grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "clmReadOnly", HeaderText = "فقط خواندنی", Width = 70 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "clmDecimals", HeaderText = "اعشار", Width = 50 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "clmFormula", HeaderText = "فرمول ردیف (مثل [مقدار] * [فی])", Width = 200 });
            grid.Columns.Add(new DataGridViewComboBoxColumn
            {
                Name = "clmResult", HeaderText = "نتیجه فرمول", Width = 90, DisplayMember = "Text", ValueMember = "Value", FlatStyle = FlatStyle.Flat,
                DataSource = CustomFormText.Results.Select((t, i) => new frmCustomFormFilter.Item(i, t)).ToList()
            });
            grid.Columns.Add(new DataGridViewComboBoxColumn
            {
                Name = "clmTotal", HeaderText = "جمع پایین", Width = 90, DisplayMember = "Text", ValueMember = "Value", FlatStyle = FlatStyle.Flat,
                DataSource = CustomFormText.Totals.Select((t, i) => new frmCustomFormFilter.Item(i, t)).ToList()
            });
            grid.Columns.Add(new DataGridViewComboBoxColumn
            {
                Name = "clmFill", HeaderText = "از کالا", Width = 120, DisplayMember = "Text", ValueMember = "Value", FlatStyle = FlatStyle.Flat,
                DataSource = ProductFill.Builtin.Select(p => new frmCustomFormFilter.Item(p.Key, p.Value)).ToList()
            });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "clmDefault", HeaderText = "پیش‌فرض", Width = 90 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "clmOptions", HeaderText = "گزینه‌ها (با ، جدا)", Width = 160, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            // Sorting is off because row order is the column display order and changes only
            // through the up and down buttons.
            foreach (DataGridViewColumn c in grid.Columns)
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Check boxes and combo boxes commit as soon as they change, so their value is in the
            // cell without leaving it; text cells keep editing until the user moves on.
            grid.CurrentCellDirtyStateChanged += (s, e) => { if (grid.IsCurrentCellDirty && !(grid.CurrentCell is DataGridViewTextBoxCell)) grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };

            var toolbar = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 48, FlowDirection = FlowDirection.RightToLeft, RightToLeft = RightToLeft.No,
                WrapContents = false, Padding = new Padding(12, 5, 12, 5), BackColor = Color.White
            };
            toolbar.Controls.Add(frmCustomFormFilter.Tool("افزودن ستون", "Ins", 0xE710, CheckFormKit.Success, AddRow));
            toolbar.Controls.Add(frmCustomFormFilter.Tool("حذف ستون", "Del", 0xE74D, CheckFormKit.Danger, RemoveRow));
            toolbar.Controls.Add(frmCustomFormFilter.Tool("بالا", null, 0xE70E, CheckFormKit.Accent, () => MoveRow(-1)));
            toolbar.Controls.Add(frmCustomFormFilter.Tool("پایین", null, 0xE70D, CheckFormKit.Accent, () => MoveRow(1)));

            var hint = new Label
            {
                Dock = DockStyle.Bottom, Height = 44, ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(8.25f),
                RightToLeft = RightToLeft.Yes, Padding = new Padding(14, 4, 14, 4),
                Text = "در فرمول ردیف، ستون‌های همین جدول را با نامشان در کروشه بیاورید؛ مثل [مقدار] * [فی]. «از کالا» ستون را با انتخاب کالای ردیف پر می‌کند."
            };
            var body = CheckFormKit.CardBody(card);
            body.Controls.Add(grid);
            body.Controls.Add(hint);
            body.Controls.Add(toolbar);

            var root = CheckFormKit.Root(new float[1]);
            root.Controls.Add(card, 0, 0);

            lblMessage = new Label();
            var ok = CheckFormKit.NewButton("تایید" + Environment.NewLine + "(F2)", true);
            ok.Width = 130;
            ok.Click += (s, e) => Apply();
            var cancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            cancel.Width = 120;
            cancel.Click += (s, e) => Close();

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, new Button[] { ok, cancel }));
            Controls.Add(CheckFormKit.Banner(Text, "ستون‌های جدول «" + gridField.Label + "»؛ فرمول ردیف و جمع ستون", "\uE80A", def.AccentColor));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Rows are filled here from the cloned columns; a field with no columns gets one
            // starter row.
            foreach (var c in Columns) AddRow(c);
            if (grid.Rows.Count == 0) AddRow();
        }

        private void AddRow(CustomColumn c)
        {
            // A type outside ColumnTypes is shown as Text, since the combo lists only ColumnTypes;
            // a width of 0 shows as blank, and options are joined with the Persian comma.
            int r = grid.Rows.Add(c.Label, (int)(CustomFormText.ColumnTypes.Contains(c.Type) ? c.Type : FieldType.Text),
                c.Width > 0 ? c.Width.ToString() : "", c.Required, c.ReadOnly, c.Decimals.ToString(), c.Formula,
                (int)c.Result, (int)c.Total, c.Fill ?? "", c.Default, string.Join("، ", c.Options ?? new List<string>()));
            // The column kept in Tag lets ReadRows start from it, keeping its Key and other
            // properties that have no cell.
            grid.Rows[r].Tag = c;
        }

        private void AddRow()
        {
            // Commits the cell being edited so ReadRows sees its value.
            grid.EndEdit();
            // Reads the current rows without validation so NewColumnKey can pick a key that is not
            // already used.
            var probe = new CustomField { Columns = ReadRows(false) ?? new List<CustomColumn>() };
            // The default label numbers the column one past the existing rows, e.g. the fourth
            // when three rows exist.
            var c = new CustomColumn { Key = probe.NewColumnKey(), Label = "ستون " + clsDigits.Convert((grid.Rows.Count + 1).ToString()), Type = FieldType.Text };
            AddRow(c);
            grid.CurrentCell = grid.Rows[grid.Rows.Count - 1].Cells[0];
            grid.Focus();
        }

        private void RemoveRow()
        {
            if (grid.CurrentRow == null) return;
            grid.EndEdit();
            // The removed column is simply left out of the list; Apply finds no match for it, so
            // it adds no rename.
            grid.Rows.Remove(grid.CurrentRow);
        }

        private void MoveRow(int by)
        {
            if (grid.CurrentRow == null) return;
            grid.EndEdit();
            // `by` is -1 for up and 1 for down; a move past the first or last row does nothing.
            int i = grid.CurrentRow.Index, j = i + by;
            if (j < 0 || j >= grid.Rows.Count) return;
            var row = grid.Rows[i];
            // The same row object is re-inserted, so its cells and Tag move with it.
            grid.Rows.RemoveAt(i);
            grid.Rows.Insert(j, row);
            grid.CurrentCell = grid.Rows[j].Cells[0];
        }

        /// <summary>ستون‌ها از ردیف‌های جدول؛ با validate اولین ردیف نادرست را نشان می‌دهد و null برمی‌گرداند.</summary>
        private List<CustomColumn> ReadRows(bool validate)
        {
            var list = new List<CustomColumn>();
            var labels = new HashSet<string>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                // A row without a Tag starts from a new column; in both cases a clone is edited,
                // not the stored object.
                var old = row.Tag as CustomColumn ?? new CustomColumn();
                var c = old.Clone();
                c.Label = (row.Cells["clmLabel"].Value + "").Trim();
                c.Type = (FieldType)Convert.ToInt32(row.Cells["clmType"].Value ?? (int)FieldType.Text);
                int n;
                // Text is normalized with CustomValue.Ascii before parsing; a negative or
                // unreadable width becomes 0.
                c.Width = int.TryParse(CustomValue.Ascii(row.Cells["clmWidth"].Value + ""), out n) ? Math.Max(0, n) : 0;
                c.Required = Convert.ToBoolean(row.Cells["clmRequired"].Value ?? false);
                c.ReadOnly = Convert.ToBoolean(row.Cells["clmReadOnly"].Value ?? false);
                // Decimals are clamped to 0..6, e.g. 9 becomes 6 and -2 becomes 0; unreadable text
                // gives 0.
                c.Decimals = int.TryParse(CustomValue.Ascii(row.Cells["clmDecimals"].Value + ""), out n) ? Math.Max(0, Math.Min(6, n)) : 0;
                c.Formula = (row.Cells["clmFormula"].Value + "").Trim();
                c.Result = (FormulaResult)Convert.ToInt32(row.Cells["clmResult"].Value ?? 0);
                c.Total = (ColumnTotal)Convert.ToInt32(row.Cells["clmTotal"].Value ?? 0);
                // Fill is a ProductFill key, or empty when the cell holds no string.
                c.Fill = row.Cells["clmFill"].Value as string ?? "";
                c.Default = (row.Cells["clmDefault"].Value + "").Trim();
                // Options split on the Persian comma, a comma or a newline, are trimmed, lose
                // empties and keep the first of any duplicates, e.g. "a، b,a" gives a and b.
                c.Options = (row.Cells["clmOptions"].Value + "").Split(new[] { '،', ',', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => x.Trim()).Where(x => x.Length > 0).Distinct().ToList();
                // A column still without a key gets one that does not clash with the columns read
                // so far.
                if (string.IsNullOrEmpty(c.Key)) c.Key = new CustomField { Columns = list }.NewColumnKey();
                if (validate)
                {
                    // Checks run in order and the first failure wins: empty name; brackets, which
                    // row formulas put around column names, or a dot; a repeated name, where
                    // labels.Add also records the name; a Formula column without a formula; a
                    // Choice column without options.
                    string error = c.Label.Length == 0 ? "نام ستون را وارد کنید."
                        : c.Label.IndexOfAny(new[] { '[', ']', '.' }) >= 0 ? "نام ستون نباید [ ] یا نقطه داشته باشد."
                        : !labels.Add(c.Label) ? "نام ستون «" + c.Label + "» تکراری است."
                        : c.Type == FieldType.Formula && c.Formula.Length == 0 ? "فرمول ستون «" + c.Label + "» را بنویسید."
                        : c.Type == FieldType.Choice && c.Options.Count == 0 ? "گزینه‌های ستون «" + c.Label + "» را بنویسید."
                        : null;
                    if (error != null)
                    {
                        lblMessage.Text = error;
                        // Puts the cursor on the failing row's name cell and returns null so
                        // nothing is applied.
                        grid.CurrentCell = row.Cells["clmLabel"];
                        return null;
                    }
                }
                list.Add(c);
            }
            return list;
        }

        private void Apply()
        {
            grid.EndEdit();
            var list = ReadRows(true);
            if (list == null) return;
            // Zero columns are refused even when every row is valid.
            if (list.Count == 0) { lblMessage.Text = "جدول دست‌کم یک ستون لازم دارد."; return; }
            var renames = new Dictionary<string, string>();
            foreach (var c in list)
            {
                // Columns still holds the columns as loaded at open, so matching by Key finds each
                // column's previous label; new columns find no match.
                var before = Columns.FirstOrDefault(x => x.Key == c.Key);
                // Records old label to new, e.g. a column renamed from Qty to Count adds Qty to
                // Count, so callers can rewrite [Qty] in formulas.
                if (before != null && before.Label != c.Label) renames[before.Label] = c.Label;
            }
            // Columns and Renames are replaced only after validation succeeds, just before closing
            // with OK.
            Columns = list;
            Renames = renames;
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Esc and Delete act on the dialog only when no cell is being edited, so inside a cell
            // they keep their text-editing meaning.
            if (keyData == Keys.Escape && !grid.IsCurrentCellInEditMode) { Close(); return true; }
            // F2 applies even during a cell edit, since Apply ends the edit first.
            if (keyData == Keys.F2) { Apply(); return true; }
            if (keyData == Keys.Insert) { AddRow(); return true; }
            if (keyData == Keys.Delete && !grid.IsCurrentCellInEditMode) { RemoveRow(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
