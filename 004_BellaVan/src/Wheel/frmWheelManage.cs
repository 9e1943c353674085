/*
 * Edits lucky wheels: choosing one in the right-hand list loads its title, prize validity window
 * in days, and its ordered, coloured items into the top panel and grid. ShowWheel sets editingId
 * from the selected wheel, while NewWheel sets it to 0 and fills in WheelDb's default items. Save
 * checks the input, creates or updates the wheel through WheelDb, then reloads the list with the
 * saved wheel selected, which loads it into the editor again. A row's colour lives in the Tag of
 * its second cell and is shown as that cell's background.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.Wheel
{
    /// <summary>تنظیم گردونه‌ها: عنوان، مدت اعتبار جایزه، خانه‌ها و رنگ هر خانه.</summary>
    public class frmWheelManage : Form
    {
        private readonly ListBox lstWheels = new ListBox();
        private readonly TextBox txtTitle = new TextBox();
        private readonly NumericUpDown numFrom = new NumericUpDown();
        private readonly NumericUpDown numTo = new NumericUpDown();
        private readonly DataGridView grid = new DataGridView();
        private readonly Label lblMessage = new Label();
        /// <summary>Id of the wheel being edited; 0 is a new wheel not saved yet.</summary>
        private int editingId;

        public frmWheelManage()
        {
            Text = "تنظیم گردونه‌ها";
            RightToLeft = RightToLeft.Yes; RightToLeftLayout = true;
            Font = new Font("Tahoma", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 178);
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(980, 640);
            MinimumSize = new Size(820, 520);
            BackColor = Color.FromArgb(241, 245, 249);
            KeyPreview = true;
            BuildUi();
            // LoadWheels falls back to index 0 when no wheel has the requested Id, so the form
            // opens on the first wheel.
            Load += (s, e) => LoadWheels(0);
        }

        private void BuildUi()
        {
            // فهرست گردونه‌ها
            var left = new Panel { Dock = DockStyle.Right, Width = 260, Padding = new Padding(10), BackColor = Color.White };
            var ltitle = new Label { Text = "گردونه‌ها", Dock = DockStyle.Top, Height = 30, Font = new Font("Tahoma", 11f, FontStyle.Bold, GraphicsUnit.Point, 178), TextAlign = ContentAlignment.MiddleRight };
            lstWheels.Dock = DockStyle.Fill; lstWheels.IntegralHeight = false; lstWheels.ItemHeight = 22;
            // A cleared selection passes null, which ShowWheel ignores. This is why NewWheel's
            // ClearSelected keeps the blank wheel NewWheel has just filled in.
            lstWheels.SelectedIndexChanged += (s, e) => ShowWheel(lstWheels.SelectedItem as WheelInfo);
            var lbar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 48, RightToLeft = RightToLeft.Yes, WrapContents = false, Padding = new Padding(0, 6, 0, 0) };
            lbar.Controls.Add(frmWheelReport.MakeButton("گردونه جدید", Color.FromArgb(22, 163, 74), (s, e) => NewWheel(), 110));
            lbar.Controls.Add(frmWheelReport.MakeButton("حذف", Color.FromArgb(220, 38, 38), (s, e) => DeleteWheel(), 80));
            left.Controls.Add(lstWheels); left.Controls.Add(lbar); left.Controls.Add(ltitle);

            // مشخصات گردونه
            var top = new Panel { Dock = DockStyle.Top, Height = 78, Padding = new Padding(12, 8, 12, 0), BackColor = Color.White };
            var bar = new FlowLayoutPanel { Dock = DockStyle.Fill, RightToLeft = RightToLeft.Yes, WrapContents = false };
            txtTitle.Width = 260; txtTitle.MaxLength = 100;
            // The minimum stays at its default of 0. Stored values outside 0..3650 are clamped in
            // ShowWheel, because assigning them to Value would throw.
            numFrom.Width = 170; numFrom.Maximum = 3650;
            numTo.Width = 170; numTo.Maximum = 3650;
            bar.Controls.Add(frmWheelReport.Field("عنوان گردونه", txtTitle));
            bar.Controls.Add(frmWheelReport.Field("اعتبار جایزه از (روز بعد)", numFrom));
            // The zero-means-no-end rule is the one Save's range check honours: a "to" of 0 is
            // never compared with "from".
            bar.Controls.Add(frmWheelReport.Field("تا (روز بعد؛ صفر: بی‌پایان)", numTo));
            top.Controls.Add(bar);

            // خانه‌ها
            grid.Dock = DockStyle.Fill; grid.AllowUserToAddRows = false; grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false; grid.RowHeadersVisible = false;
            grid.BackgroundColor = Color.White; grid.BorderStyle = BorderStyle.None;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect; grid.MultiSelect = false;
            grid.RightToLeft = RightToLeft.Yes; grid.RowTemplate.Height = 30; grid.ColumnHeadersHeight = 32;
            grid.EnableHeadersVisualStyles = false;
            grid.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(226, 232, 240);
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "cText", HeaderText = "متن خانه (جایزه)", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill, MaxInputLength = 100 });
            // The cell is read-only because its colour is changed only through the double-click
            // dialog.
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "cColor", HeaderText = "رنگ (دوبار کلیک)", Width = 130, ReadOnly = true });
            // RowIndex is -1 for the header row, so double-clicking the header opens no dialog.
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex == 1) ChooseColor(grid.Rows[e.RowIndex]); };

            var ibar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 48, RightToLeft = RightToLeft.Yes, WrapContents = false, Padding = new Padding(12, 6, 12, 0), BackColor = Color.White };
            ibar.Controls.Add(frmWheelReport.MakeButton("افزودن خانه", Color.FromArgb(22, 163, 74), (s, e) => AddItem("", WheelStore.NextRandomColor()), 110));
            ibar.Controls.Add(frmWheelReport.MakeButton("حذف خانه", Color.FromArgb(220, 38, 38), (s, e) => RemoveItem(), 100));
            ibar.Controls.Add(frmWheelReport.MakeButton("بالا", Color.FromArgb(100, 116, 139), (s, e) => MoveItem(-1), 60));
            ibar.Controls.Add(frmWheelReport.MakeButton("پایین", Color.FromArgb(100, 116, 139), (s, e) => MoveItem(1), 60));
            ibar.Controls.Add(frmWheelReport.MakeButton("رنگ‌های تازه", Color.FromArgb(124, 58, 237), (s, e) => RecolorAll(), 120));

            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 56, RightToLeft = RightToLeft.Yes, WrapContents = false, Padding = new Padding(12, 8, 12, 0), BackColor = Color.White };
            bottom.Controls.Add(frmWheelReport.MakeButton("ذخیره (F2)", Color.FromArgb(37, 99, 235), (s, e) => Save(), 120));
            bottom.Controls.Add(frmWheelReport.MakeButton("بستن (Esc)", Color.FromArgb(100, 116, 139), (s, e) => Close(), 110));
            lblMessage.AutoSize = false; lblMessage.Size = new Size(420, 34); lblMessage.TextAlign = ContentAlignment.MiddleRight;
            lblMessage.ForeColor = Color.FromArgb(75, 85, 99);
            bottom.Controls.Add(lblMessage);

            // Docking runs from the last added control backwards.
            Controls.Add(grid);
            Controls.Add(ibar);
            Controls.Add(top);
            Controls.Add(bottom);
            Controls.Add(left);
        }

        private void LoadWheels(int selectId)
        {
            try
            {
                lstWheels.Items.Clear();
                foreach (var w in WheelDb.GetWheelsOrCreateDefault()) lstWheels.Items.Add(w);
                // The index stays 0 when no item matches. For example, LoadWheels(0) after a
                // delete selects the first remaining wheel.
                int sel = 0;
                for (int i = 0; i < lstWheels.Items.Count; i++)
                    if (((WheelInfo)lstWheels.Items[i]).Id == selectId) sel = i;
                // Clear left the index at -1, so this assignment changes it and raises
                // SelectedIndexChanged, which runs ShowWheel for the chosen wheel.
                if (lstWheels.Items.Count > 0) lstWheels.SelectedIndex = sel;
            }
            catch (Exception ex) { AppMessageBox.Show("خواندن گردونه‌ها ممکن نشد:\r\n" + ex.Message, "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        }

        private void ShowWheel(WheelInfo w)
        {
            if (w == null) return;
            editingId = w.Id;
            txtTitle.Text = w.Title;
            // Example: a stored ValidFromDays of -5 shows as 0, and 5000 shows as 3650.
            numFrom.Value = Math.Min(numFrom.Maximum, Math.Max(0, w.ValidFromDays));
            numTo.Value = Math.Min(numTo.Maximum, Math.Max(0, w.ValidToDays));
            grid.Rows.Clear();
            // Rows go through AddItem so each one gets its colour Tag. If reading fails partway,
            // the rows read before the error stay in the grid.
            try { foreach (var it in WheelDb.GetItems(w.Id)) AddItem(it.Text, it.Color); }
            catch (Exception ex) { AppMessageBox.Show("خواندن خانه‌ها ممکن نشد:\r\n" + ex.Message, "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            lblMessage.Text = "";
        }

        private void NewWheel()
        {
            editingId = 0;
            lstWheels.ClearSelected();
            txtTitle.Text = "گردونه جدید";
            numFrom.Value = 0;
            numTo.Value = 30;
            grid.Rows.Clear();
            foreach (var it in WheelDb.DefaultItems()) AddItem(it.Text, it.Color);
            lblMessage.Text = "گردونه تازه؛ پس از تنظیم ذخیره کنید.";
            txtTitle.Focus();
            txtTitle.SelectAll();
        }

        private void DeleteWheel()
        {
            var w = lstWheels.SelectedItem as WheelInfo;
            if (w == null) return;
            if (AppMessageBox.Show(this, "گردونه «" + w.Title + "» حذف شود؟ سابقهٔ چرخش‌هایش در گزارش می‌ماند.", "حذف گردونه",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            try
            {
                WheelDb.DeleteWheel(w.Id);
                LoadWheels(0);
            }
            catch (Exception ex) { AppMessageBox.Show(this, "حذف ممکن نشد:\r\n" + ex.Message, "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        }

        private void AddItem(string text, Color color)
        {
            // Rows.Add returns the new row's index. The colour cell gets empty text, so only its
            // background shows the colour.
            int r = grid.Rows.Add(text, "");
            SetColor(grid.Rows[r], color);
        }

        private static void SetColor(DataGridViewRow row, Color color)
        {
            // Save and ChooseColor both read the colour from this Tag. The matching
            // SelectionBackColor keeps the colour visible while the row is selected.
            row.Cells[1].Tag = color;
            row.Cells[1].Style.BackColor = color;
            row.Cells[1].Style.SelectionBackColor = color;
        }

        private void ChooseColor(DataGridViewRow row)
        {
            // A row whose Tag holds no Color opens the dialog on white.
            using (var dlg = new ColorDialog { FullOpen = true, Color = row.Cells[1].Tag is Color ? (Color)row.Cells[1].Tag : Color.White })
                if (dlg.ShowDialog(this) == DialogResult.OK) SetColor(row, dlg.Color);
        }

        private void RemoveItem()
        {
            if (grid.CurrentRow == null) return;
            // CurrentRow is null when the grid has no rows, and nothing is removed.
            grid.Rows.Remove(grid.CurrentRow);
        }

        private void MoveItem(int by)
        {
            if (grid.CurrentRow == null) return;
            // Moves that would leave the grid are ignored. Example: moving row 0 by -1 gives j =
            // -1, and moving the last row by +1 gives j = Count.
            int i = grid.CurrentRow.Index, j = i + by;
            if (j < 0 || j >= grid.Rows.Count) return;
            // Commits any text still being typed in a cell, so the typed text moves with the row
            // rather than being lost when it is removed.
            grid.EndEdit();
            var row = grid.Rows[i];
            grid.Rows.RemoveAt(i);
            grid.Rows.Insert(j, row);
            // Keeps the moved row current, so pressing the same button again keeps moving it.
            grid.CurrentCell = grid.Rows[j].Cells[0];
        }

        private void RecolorAll()
        {
            WheelStore.ReseedColors();
            // Every row gets a fresh colour, drawn in grid order after the reseed.
            foreach (DataGridViewRow row in grid.Rows) SetColor(row, WheelStore.NextRandomColor());
        }

        private void Save()
        {
            // Text still being typed in a cell counts toward the save.
            grid.EndEdit();
            string title = txtTitle.Text.Trim();
            if (title.Length == 0) { lblMessage.Text = "عنوان گردونه را وارد کنید."; txtTitle.Focus(); return; }
            var items = new List<WheelItem>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                string text = Convert.ToString(row.Cells[0].Value ?? "").Trim();
                // Rows with empty or blank text are skipped rather than rejected. Four rows with
                // one blank save three items.
                if (text.Length == 0) continue;
                // A row whose Tag holds no Color is saved with a freshly drawn colour.
                items.Add(new WheelItem(text, row.Cells[1].Tag is Color ? (Color)row.Cells[1].Tag : WheelStore.NextRandomColor()));
            }
            // Counting happens after skipping blanks. Three rows with one blank give two items and
            // pass; two rows with one blank fail.
            if (items.Count < 2) { lblMessage.Text = "گردونه دست‌کم دو خانه با متن لازم دارد."; return; }
            int from = (int)numFrom.Value, to = (int)numTo.Value;
            // Example: from 10 and to 5 is rejected, while from 10 and to 0 is accepted as a
            // window with no end.
            if (to > 0 && to < from) { lblMessage.Text = "پایان اعتبار پیش از شروع آن است."; numTo.Focus(); return; }
            try
            {
                // The new Id is kept, so a second Save of the same wheel updates it instead of
                // creating a duplicate.
                if (editingId == 0)
                    editingId = WheelDb.CreateWheel(title, items, from, to);
                else
                {
                    // Wheel details and items are written in two calls. If SaveItems fails, the
                    // new title and window are already stored.
                    WheelDb.UpdateWheel(editingId, title, from, to);
                    WheelDb.SaveItems(editingId, items);
                }
                // Reloading selects the saved wheel and runs ShowWheel, which clears lblMessage.
                // That is why the success text is set only after the reload.
                LoadWheels(editingId);
                lblMessage.Text = "ذخیره شد.";
            }
            catch (Exception ex) { AppMessageBox.Show(this, "ذخیره ممکن نشد:\r\n" + ex.Message, "گردونه شانس", MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        }

        /// <summary>
        /// ProcessCmdKey sees keys before the focused control does, so F2 saves from any field,
        /// including a cell being edited.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F2) { Save(); return true; }
            // While a cell is being edited, Esc goes to the grid to cancel the edit instead of
            // closing the form.
            if (keyData == Keys.Escape && !grid.IsCurrentCellInEditMode) { Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
