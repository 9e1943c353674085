using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Picks a bank: the banks by name, narrowed as the search
    /// box is typed in. Enter, F2 or a double click confirms; the choice is in TblBankInstance.
    /// </summary>
    public class frmSearchBank : frmJaltelin
    {
        /// <summary>The chosen bank; null after cancel.</summary>
        public TblBank TblBankInstance;
        private readonly TextBox txtSearch = new TextBox { Dock = DockStyle.Top };
        private readonly DataGridView grid = CheckFormKit.Grid();

        public frmSearchBank()
        {
            Text = "جستجوی بانک";
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(440, 420);
            Font = CheckFormKit.Regular(9.5F);
            CloseFormWithEsc = true;
            grid.Dock = DockStyle.Fill;
            CheckFormKit.AddColumn(grid, "clmBankId", "", 0).Visible = false;
            CheckFormKit.AddColumn(grid, "clmBankName", "نام بانک", 300).AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Controls.Add(grid);
            Controls.Add(txtSearch);
            Controls.Add(new Label { Dock = DockStyle.Top, Height = 24, Text = "جستجو", TextAlign = ContentAlignment.BottomRight });
            txtSearch.TextChanged += delegate { Fill(); };
            txtSearch.KeyDown += (s, e) => { if (e.KeyCode == Keys.Down) { grid.Focus(); e.Handled = true; } else if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Confirm(); } };
            grid.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F2) { e.Handled = true; Confirm(); } };
            grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) Confirm(); };
            Shown += delegate { TblBankInstance = null; txtSearch.Clear(); Fill(); txtSearch.Focus(); };
        }

        private void Fill()
        {
            string[] words = txtSearch.Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            grid.Rows.Clear();
            foreach (var c in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBanks.Where(c => c.BankId != 0).OrderBy(c => c.BankName).ToList())
                if (words.All(w => (c.BankName ?? "").IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                    grid.Rows.Add(c.BankId, c.BankName);
        }

        private void Confirm()
        {
            if (grid.CurrentRow == null) return;
            long id = Convert.ToInt64(grid.CurrentRow.Cells["clmBankId"].Value);
            TblBankInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBanks.FirstOrDefault(c => c.BankId == id);
            DialogResult = TblBankInstance != null ? DialogResult.OK : DialogResult.Cancel;
        }
    }
}
