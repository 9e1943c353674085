/*
 * Lets the user reorder invoice-grid columns and toggle their visibility, working directly on the
 * list of Item objects the caller passes in. The grid is rebuilt from that list by Fill, so grid
 * row i always shows items[i]. Edits to the visibility check cell write straight back to the
 * matching Item. Move and ResetToDefault reorder the list itself and then call Fill again. Because
 * the caller's list is changed in place, the caller sees every edit however the dialog closes.
 * AllTypes reports the footer checkbox.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// درخواست ۶۹ ج#۴: پنجره‌ی سفارشی‌سازی ستون‌های جدول فاکتور یک شرکت
    /// (نمایش/عدم نمایش، ترتیب راست به چپ و چیدمان پیش‌فرض)
    /// </summary>
    public class frmInvoiceColumns : Form
    {
        public class Item
        {
            public string Name;
            public string Caption;
            public bool Visible;
            public bool Mandatory;     // مدل کالا، تعداد، مبلغ فی — همیشه نمایش داده می‌شوند
            public bool OffInSettings; // ستونی که در تنظیمات گروه/شرکت خاموش است
        }

        /// <summary>
        /// Returns the same list instance passed to the constructor, not a copy.
        /// </summary>
        public List<Item> Result { get { return items; } }
        public bool AllTypes { get { return chkAllTypes.Checked; } }

        /// <summary>
        /// Order here is the display order: a lower index means further right in the invoice grid.
        /// </summary>
        private readonly List<Item> items;
        /// <summary>
        /// Column names in their default order. ResetToDefault sorts by position in this list.
        /// </summary>
        private readonly List<string> defaultOrder;
        private readonly DataGridView grd = UiKit.Grid();
        private readonly CheckBox chkAllTypes = new CheckBox();

        public frmInvoiceColumns(List<Item> columns, List<string> defaults, string strInvoiceTypeName)
        {
            items = columns;
            defaultOrder = defaults;
            UiKit.Form(this, "سفارشی\u200Cسازی ستون\u200Cهای جدول فاکتور", new Size(640, 520));
            MinimumSize = new Size(560, 420);

            var pnlHint = new Panel
            {
                Dock = DockStyle.Top,
                Height = 74,
                BackColor = Color.Transparent,
                Padding = new Padding(12, 10, 12, 0)
            };
            var lblHint = UiKit.Label(
                "تیک «نمایش» را بردارید تا ستون در جدول دیده نشود. ستون بالاتر سمت راست جدول می\u200Cآید؛ با دکمه\u200Cها یا کشیدن سرستون در خود فاکتور جابجا کنید.\n" +
                "مدل کالا، تعداد و مبلغ فی همیشه نمایش داده می\u200Cشوند. ستونی که در تنظیمات خاموش است با روشن کردن همان تنظیم دیده می\u200Cشود.",
                false, true);
            lblHint.AutoSize = false;
            lblHint.Dock = DockStyle.Fill;
            pnlHint.Controls.Add(lblHint);

            grd.Dock = DockStyle.Fill;
            grd.Columns.Add(UiKit.CheckColumn("visible", "نمایش", 50f, false));
            grd.Columns.Add(UiKit.TextColumn("caption", "ستون", 200f));
            grd.Columns.Add(UiKit.TextColumn("note", "", 150f));
            grd.Columns["note"].DefaultCellStyle.ForeColor = UiKit.Muted;
            // Only the visibility cell can be edited, and only for non-mandatory items. Every
            // other cell and every mandatory row cancels the edit.
            grd.CellBeginEdit += (s, e) =>
            {
                Item i = ItemAt(e.RowIndex);
                if (e.ColumnIndex != grd.Columns["visible"].Index || i == null || i.Mandatory)
                    e.Cancel = true;
            };
            // Copies the check state back into Item.Visible. ItemAt returns null for row indexes
            // outside the list, such as -1 for the header.
            grd.CellValueChanged += (s, e) =>
            {
                Item i = ItemAt(e.RowIndex);
                if (i != null && e.ColumnIndex == grd.Columns["visible"].Index)
                    i.Visible = Convert.ToBoolean(grd.Rows[e.RowIndex].Cells["visible"].Value);
            };
            // Ctrl+Up and Ctrl+Down move the current row, the same as the side buttons, and mark
            // the key handled.
            grd.KeyDown += (s, e) =>
            {
                if (e.Control && e.KeyCode == Keys.Up) { Move(-1); e.Handled = true; }
                else if (e.Control && e.KeyCode == Keys.Down) { Move(1); e.Handled = true; }
            };

            var btnUp = UiKit.Button("بالاتر (سمت راست)  ▲", false, false);
            var btnDown = UiKit.Button("پایین\u200Cتر (سمت چپ)  ▼", false, false);
            var btnReset = UiKit.Button("چیدمان پیش\u200Cفرض", false, false);
            btnUp.Click += (s, e) => Move(-1);
            btnDown.Click += (s, e) => Move(1);
            btnReset.Click += (s, e) => ResetToDefault();

            FlowLayoutPanel pnlSide = UiKit.ButtonColumn(new Control[] { btnUp, btnDown, btnReset });

            var pnlBody = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12, 6, 12, 6), BackColor = Color.Transparent };
            pnlBody.Controls.Add(grd);
            pnlBody.Controls.Add(pnlSide);

            var footer = new Panel { Dock = DockStyle.Bottom, Height = 56, BackColor = Color.White, Padding = new Padding(12) };
            footer.Paint += (s, e) =>
            {
                // Draws a one-pixel border line across the top edge of the footer.
                e.Graphics.DrawLine(new Pen(UiKit.Border), 0, 0, footer.Width, 0);
            };
            var btnOk = UiKit.Button("ذخیره و بستن", true, false);
            var btnCancel = UiKit.Button("انصراف", false, false);
            btnOk.DialogResult = DialogResult.OK;
            btnCancel.DialogResult = DialogResult.Cancel;
            // Appends the current invoice type name to the label when one is given. Otherwise the
            // label stays generic.
            chkAllTypes.Text = "همین چیدمان برای همه انواع فاکتور" + (string.IsNullOrEmpty(strInvoiceTypeName) ? "" : " (نه فقط " + strInvoiceTypeName + ")");
            chkAllTypes.AutoSize = true;
            chkAllTypes.Font = new Font("Tahoma", 9f);
            chkAllTypes.BackColor = Color.Transparent;
            btnOk.Location = new Point(12, 12);
            btnCancel.Location = new Point(btnOk.Right + 8, 12);
            chkAllTypes.Location = new Point(btnCancel.Right + 16, 18);
            footer.Controls.AddRange(new Control[] { btnOk, btnCancel, chkAllTypes });
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            Controls.Add(pnlBody);
            Controls.Add(pnlHint);
            Controls.Add(footer);
            // Fills the grid and selects the first row, so the move buttons have a current row
            // from the start.
            Fill(0);
        }

        private Item ItemAt(int row)
        {
            return row >= 0 && row < items.Count ? items[row] : null;
        }

        /// <summary>
        /// Clears the grid and re-adds one row per item, in list order. Mandatory items always show
        /// as checked, even if their Visible flag is false. Rows for mandatory items or for items
        /// switched off in settings get muted caption text and a note explaining why.
        /// </summary>
        private void Fill(int select)
        {
            grd.Rows.Clear();
            foreach (Item it in items)
            {
                string note = it.Mandatory ? "همیشه نمایش داده می\u200Cشود" : (it.OffInSettings ? "در تنظیمات خاموش است" : "");
                int r = grd.Rows.Add(it.Visible || it.Mandatory, it.Caption, note);
                if (it.Mandatory || it.OffInSettings)
                    grd.Rows[r].Cells["caption"].Style.ForeColor = UiKit.Muted;
            }
            // An out-of-range select leaves no row chosen, for example when the list is empty.
            if (select >= 0 && select < grd.Rows.Count)
            {
                grd.CurrentCell = grd.Rows[select].Cells["caption"];
                grd.Rows[select].Selected = true;
            }
        }

        /// <summary>
        /// Example: current row 2 with step -1 removes items[2] and inserts it at index 1, then
        /// rebuilds the grid with row 1 selected. A move past either end does nothing.
        /// </summary>
        private void Move(int step)
        {
            if (grd.CurrentRow == null) return;
            int i = grd.CurrentRow.Index, j = i + step;
            if (j < 0 || j >= items.Count) return;
            Item it = items[i];
            items.RemoveAt(i);
            items.Insert(j, it);
            Fill(j);
        }

        /// <summary>
        /// Turns every item visible, then sorts by default position. Items whose names are missing
        /// from the default list sort last. List.Sort is not stable, so their order among
        /// themselves is not fixed.
        /// </summary>
        private void ResetToDefault()
        {
            foreach (Item it in items)
                it.Visible = true;
            items.Sort((a, b) => Index(a.Name).CompareTo(Index(b.Name)));
            Fill(0);
        }

        private int Index(string name)
        {
            // A name absent from the defaults maps to int.MaxValue, which places it after every
            // known name.
            int i = defaultOrder.IndexOf(name);
            return i < 0 ? int.MaxValue : i;
        }
    }
}
