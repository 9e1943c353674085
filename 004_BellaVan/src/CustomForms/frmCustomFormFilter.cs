/*
 * Shows a dialog where the user builds a list of field conditions for one custom form and returns
 * them as RecordFilter objects. The constructor copies the incoming filters, OnLoad turns them
 * into grid rows, and the toolbar, keys and cell events edit those rows. Grid_CellValueChanged
 * keeps each row's condition among those CustomFormReport.OpsFor allows for the chosen field.
 * Apply reads every row back, stops at the first invalid one, and only replaces Filters and
 * returns OK when all rows pass.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.CustomForms
{
    /// <summary>
    /// فیلتر دلخواه روی فیلدهای یک فرم شخصی‌سازی — جدول با ردیف‌هایی که هر کدام
    /// «فیلد + شرط + مقدار» هستند و همه با هم اعمال می‌شوند.
    /// </summary>
    public class frmCustomFormFilter : frmJaltelin
    {
        /// <summary>
        /// Form definition that supplies the selectable fields, the title and the accent colour,
        /// and is used to resolve a row's field key back to a field.
        /// </summary>
        private readonly CustomFormDef def;
        private DataGridView grid;
        private Label lblMessage;

        /// <summary>
        /// Result for the caller; it is only replaced by Apply, so after Cancel it still holds the
        /// copies made in the constructor.
        /// </summary>
        public List<RecordFilter> Filters { get; private set; }

        public frmCustomFormFilter(CustomFormDef def, IEnumerable<RecordFilter> current)
        {
            this.def = def;
            // A null list counts as empty, and each filter is copied field by field so edits here
            // never change the caller's objects.
            Filters = (current ?? Enumerable.Empty<RecordFilter>())
                .Select(f => new RecordFilter { Key = f.Key, Op = f.Op, Value = f.Value, Value2 = f.Value2 })
                .ToList();
            ModernFields = false;
            KeyPreview = true;
            Text = "فیلتر روی فیلدها - " + def.Title;
            ClientSize = new Size(900, 520);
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
            var card = CheckFormKit.Card("شرط‌ها (همه با هم اعمال می‌شوند)", null, def.AccentColor);
            grid = CheckFormKit.Grid();
            grid.ReadOnly = false;
            grid.EditMode = DataGridViewEditMode.EditOnEnter;
            grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            grid.RowTemplate.Height = 34;
            // A cell value missing from a combo's list would otherwise raise the default error
            // dialog.
            grid.DataError += (s, e) => e.ThrowException = false;     // no exception dialog on a typed value
            grid.Columns.Add(new DataGridViewComboBoxColumn
            {
                Name = "clmField", HeaderText = "فیلد", Width = 230, DisplayMember = "Text", ValueMember = "Value",
                FlatStyle = FlatStyle.Flat,
                DataSource = def.ValueFields.Select(f => new Item(f.Key, f.Label + "  (" + CustomFormText.Title(f.Type) + ")")).ToList()
            });
            // Each item stores the enum's integer value and takes its title from OpTitles at that
            // same index, so op cells hold boxed ints, read back with Convert.ToInt32.
            grid.Columns.Add(new DataGridViewComboBoxColumn
            {
                Name = "clmOp", HeaderText = "شرط", Width = 140, DisplayMember = "Text", ValueMember = "Value",
                FlatStyle = FlatStyle.Flat,
                DataSource = ((FilterOp[])Enum.GetValues(typeof(FilterOp))).Select(o => new Item((int)o, RecordFilter.OpTitles[(int)o])).ToList()
            });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "clmValue", HeaderText = "مقدار", Width = 220, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "clmValue2", HeaderText = "تا (برای «بین»)", Width = 160 });
            foreach (DataGridViewColumn c in grid.Columns)
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
            grid.CellValueChanged += Grid_CellValueChanged;
            // Commits a combo choice at once, so CellValueChanged fires on selection instead of
            // when the cell is left, and the condition is corrected immediately.
            grid.CurrentCellDirtyStateChanged += (s, e) => { if (grid.IsCurrentCellDirty && grid.CurrentCell is DataGridViewComboBoxCell) grid.CommitEdit(DataGridViewDataErrorContexts.Commit); };

            var toolbar = new FlowLayoutPanel
            {
                Dock = DockStyle.Top, Height = 48, FlowDirection = FlowDirection.RightToLeft, RightToLeft = RightToLeft.No,
                WrapContents = false, Padding = new Padding(12, 5, 12, 5), BackColor = Color.White
            };
            toolbar.Controls.Add(Tool("افزودن شرط", "Ins", 0xE710, CheckFormKit.Success, AddRow));
            toolbar.Controls.Add(Tool("حذف شرط", "Del", 0xE74D, CheckFormKit.Danger, RemoveRow));
            toolbar.Controls.Add(Tool("پاک کردن همه", null, 0xE894, CheckFormKit.Danger, () => grid.Rows.Clear()));

            var hint = new Label
            {
                Dock = DockStyle.Bottom, Height = 44, ForeColor = CheckFormKit.Muted, Font = CheckFormKit.Regular(8.25f),
                RightToLeft = RightToLeft.Yes, Padding = new Padding(14, 4, 14, 4),
                Text = "تاریخ را مثل ۱۴۰۵/۰۷/۰۱ و عدد را با یا بدون جداکننده بنویسید. برای بله/خیر «بله» یا «خیر». شرط «شامل» برای متن، بخشی از متن را پیدا می‌کند و برای چندگزینه‌ای یعنی آن گزینه انتخاب شده باشد."
            };
            var body = CheckFormKit.CardBody(card);
            body.Controls.Add(grid);
            body.Controls.Add(hint);
            body.Controls.Add(toolbar);

            var root = CheckFormKit.Root(new float[1]);
            root.Controls.Add(card, 0, 0);

            lblMessage = new Label();
            var apply = CheckFormKit.NewButton("اعمال فیلتر" + Environment.NewLine + "(F2)", true);
            apply.Width = 130;
            apply.Click += (s, e) => Apply();
            var cancel = CheckFormKit.NewButton("انصراف" + Environment.NewLine + "(Esc)", false);
            cancel.Width = 120;
            cancel.Click += (s, e) => Close();

            Controls.Add(root);
            Controls.Add(CheckFormKit.Footer(lblMessage, new Button[] { apply, cancel }));
            Controls.Add(CheckFormKit.Banner(Text, "فقط رکوردهایی که همه این شرط‌ها را دارند در فهرست و گزارش خلاصه می‌آیند", "\uE71C", def.AccentColor));
        }

        internal static Button Tool(string text, string key, int glyph, Color hover, Action action)
        {
            var b = new KitButton(text, key, ((char)glyph).ToString(), false, hover);
            // Width is the measured label plus key text, with 48 pixels of padding without a key
            // and 70 with one.
            b.Width = System.Windows.Forms.TextRenderer.MeasureText(text + key, b.Font).Width + (key == null ? 48 : 70);
            b.Height = 36;
            b.Margin = new Padding(0, 0, 6, 0);
            b.TabStop = false;
            b.Click += (s, e) => action();
            return b;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (var f in Filters)
            {
                // Filters whose field no longer exists in the definition get no row, so Apply
                // drops them from the result.
                if (def.Field(f.Key) == null) continue;
                grid.Rows.Add(f.Key, (int)f.Op, f.Value, f.Value2);
            }
            // An empty grid always starts with one row, so the user can type straight away.
            if (grid.Rows.Count == 0) AddRow();
        }

        private void AddRow()
        {
            // Commits any open cell edit before the row list changes.
            grid.EndEdit();
            var first = def.ValueFields.FirstOrDefault();
            // A definition with no value fields adds nothing.
            if (first == null) return;
            // New rows use the first value field and the first condition allowed for it, with both
            // values empty.
            int row = grid.Rows.Add(first.Key, (int)CustomFormReport.OpsFor(first)[0], "", "");
            grid.CurrentCell = grid.Rows[row].Cells[0];
            grid.Focus();
        }

        private void RemoveRow()
        {
            if (grid.CurrentRow == null) return;
            grid.EndEdit();
            grid.Rows.Remove(grid.CurrentRow);
        }

        private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only changes in the field column matter; header events have a negative row index.
            if (e.RowIndex < 0 || e.ColumnIndex != 0) return;
            var row = grid.Rows[e.RowIndex];
            var field = def.Field(row.Cells["clmField"].Value as string);
            var allowed = CustomFormReport.OpsFor(field);
            int op = Convert.ToInt32(row.Cells["clmOp"].Value ?? 0);
            // For example, if the row held a condition the newly chosen field does not allow, it
            // is reset to that field's first allowed condition.
            if (!allowed.Contains((FilterOp)op)) row.Cells["clmOp"].Value = (int)allowed[0];
            // A yes/no field with no value yet gets the yes word the hint describes, so the row is
            // valid without typing.
            if (field != null && field.Kind == FieldType.Check && (row.Cells["clmValue"].Value + "").Length == 0)
                row.Cells["clmValue"].Value = "بله";
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // While a cell is being edited, Escape and Delete go to the editor, cancelling the
            // edit or deleting text, instead of closing the dialog or removing the row.
            if (keyData == Keys.Escape && !grid.IsCurrentCellInEditMode) { Close(); return true; }
            if (keyData == Keys.F2) { Apply(); return true; }
            if (keyData == Keys.Insert) { AddRow(); return true; }
            if (keyData == Keys.Delete && !grid.IsCurrentCellInEditMode) { RemoveRow(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void Apply()
        {
            // Pushes the text in the active editor into its cell, or the last typed value would be
            // missed.
            grid.EndEdit();
            var list = new List<RecordFilter>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                string key = row.Cells["clmField"].Value as string;
                var field = def.Field(key);
                // Rows with no field chosen are skipped rather than reported.
                if (field == null) continue;
                // Null cells become empty strings through the concatenation, and a missing
                // condition becomes enum value 0.
                var f = new RecordFilter
                {
                    Key = key,
                    Op = (FilterOp)Convert.ToInt32(row.Cells["clmOp"].Value ?? 0),
                    Value = (row.Cells["clmValue"].Value + "").Trim(),
                    Value2 = (row.Cells["clmValue2"].Value + "").Trim()
                };
                // Validation stops at the first bad row, shows a message and moves the cursor to
                // the offending cell, leaving Filters unchanged and the dialog open.
                if (!CustomFormReport.OpsFor(field).Contains(f.Op))
                {
                    AppMessageBox.Show(this, "شرط «" + RecordFilter.OpTitles[(int)f.Op] + "» برای «" + field.Label + "» معنی ندارد.", "فیلتر", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    grid.CurrentCell = row.Cells["clmOp"];
                    return;
                }
                if (f.NeedsValue && f.Value.Length == 0)
                {
                    AppMessageBox.Show(this, "مقدار شرط «" + field.Label + "» را وارد کنید.", "فیلتر", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    grid.CurrentCell = row.Cells["clmValue"];
                    return;
                }
                // Between is the only condition checked for a second value.
                if (f.Op == FilterOp.Between && f.Value2.Length == 0)
                {
                    AppMessageBox.Show(this, "برای «بین» مقدار «تا» را هم وارد کنید.", "فیلتر", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    grid.CurrentCell = row.Cells["clmValue2"];
                    return;
                }
                list.Add(f);
            }
            // An empty grid passes with an empty list, which clears all filters for the caller.
            Filters = list;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Display and value pair for the combo columns' DataSource; the columns bind Text for
        /// display and Value for the stored cell value.
        /// </summary>
        public sealed class Item
        {
            public object Value { get; set; }
            public string Text { get; set; }
            public Item(object value, string text) { Value = value; Text = text; }
            public override string ToString() { return Text; }
        }
    }
}
