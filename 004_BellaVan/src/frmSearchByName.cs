using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// A picker of named rows (banks, cash boxes): the rows by name, narrowed as the search box is
    /// typed in. Enter, F2 or a double click confirms.
    /// </summary>
    public abstract class frmSearchByName : frmJaltelin
    {
        private readonly TextBox txtSearch = new TextBox { Dock = DockStyle.Top };
        private readonly DataGridView grid = CheckFormKit.Grid();

        protected frmSearchByName(string title, string nameHeader)
        {
            Text = title;
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(440, 420);
            Font = CheckFormKit.Regular(9.5F);
            CloseFormWithEsc = true;
            grid.Dock = DockStyle.Fill;
            CheckFormKit.AddColumn(grid, "clmId", "", 0).Visible = false;
            CheckFormKit.AddColumn(grid, "clmName", nameHeader, 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Controls.Add(grid);
            Controls.Add(txtSearch);
            Controls.Add(new Label { Dock = DockStyle.Top, Height = 24, Text = "جستجو", TextAlign = ContentAlignment.BottomRight });
            txtSearch.TextChanged += delegate { Fill(); };
            txtSearch.KeyDown += (s, e) => { if (e.KeyCode == Keys.Down) { grid.Focus(); e.Handled = true; } else if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Confirm(); } };
            grid.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F2) { e.Handled = true; Confirm(); } };
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Confirm(); };
            Shown += delegate { Choose(null); txtSearch.Clear(); Fill(); txtSearch.Focus(); };
        }

        /// <summary>Every row that may be picked, as id and name, in name order.</summary>
        protected abstract IEnumerable<KeyValuePair<long, string>> Rows();

        /// <summary>Keeps the row with this id as the choice (null clears it); false when there is none.</summary>
        protected abstract bool Choose(long? id);

        private void Fill()
        {
            string[] words = txtSearch.Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            grid.Rows.Clear();
            foreach (var row in Rows())
                if (words.All(w => (row.Value ?? "").IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                    grid.Rows.Add(row.Key, row.Value);
        }

        private void Confirm()
        {
            if (grid.CurrentRow == null) return;
            long id = Convert.ToInt64(grid.CurrentRow.Cells["clmId"].Value);
            DialogResult = Choose(id) ? DialogResult.OK : DialogResult.Cancel;
        }
    }
}
