using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Picks a cash box (F3 on the cash amount box): the cash boxes by name, narrowed as the search
    /// box is typed in. Enter, F2 or a double click confirms; the choice is in TblCashInstance.
    /// </summary>
    public class frmSearchCash : frmJaltelin
    {
        /// <summary>The chosen cash box; null after cancel.</summary>
        public TblCash TblCashInstance;
        private readonly TextBox txtSearch = new TextBox { Dock = DockStyle.Top };
        private readonly DataGridView grid = CheckFormKit.Grid();

        public frmSearchCash()
        {
            Text = "جستجوی صندوق";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(440, 420);
            Font = CheckFormKit.Regular(9.5F);
            CloseFormWithEsc = true;
            grid.Dock = DockStyle.Fill;
            CheckFormKit.AddColumn(grid, "clmCashID", "", 0).Visible = false;
            CheckFormKit.AddColumn(grid, "clmCashName", "نام صندوق", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Controls.Add(grid);
            Controls.Add(txtSearch);
            Controls.Add(new Label { Dock = DockStyle.Top, Height = 24, Text = "جستجو", TextAlign = ContentAlignment.BottomRight });
            txtSearch.TextChanged += delegate { Fill(); };
            txtSearch.KeyDown += (s, e) => { if (e.KeyCode == Keys.Down) { grid.Focus(); e.Handled = true; } else if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Confirm(); } };
            grid.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F2) { e.Handled = true; Confirm(); } };
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Confirm(); };
            Shown += delegate { TblCashInstance = null; txtSearch.Clear(); Fill(); txtSearch.Focus(); };
        }

        private void Fill()
        {
            string[] words = txtSearch.Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            grid.Rows.Clear();
            foreach (var c in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCashes.Where(c => c.CashID > 0).OrderBy(c => c.CashName).ToList())
                if (words.All(w => (c.CashName ?? "").IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                    grid.Rows.Add(c.CashID, c.CashName);
        }

        private void Confirm()
        {
            if (grid.CurrentRow == null) return;
            long id = Convert.ToInt64(grid.CurrentRow.Cells["clmCashID"].Value);
            TblCashInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCashes.FirstOrDefault(c => c.CashID == id);
            DialogResult = TblCashInstance != null ? DialogResult.OK : DialogResult.Cancel;
        }
    }
}
