/*
 * Lets the user pick one store from a grid that filters as they type, leaving the pick in
 * TblStoreInstance and closing with OK. Fill reloads the stores ordered by name, both on load and
 * on each text change, keeps each store whose name or code contains the trimmed search text, and
 * puts each entity in its row's Tag. Choose reads the current row's Tag back.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>انتخاب یک دفتر (فروشگاه): جستجو با نام یا کد؛ دوبار کلیک یا Enter آن را برمی‌گزیند.</summary>
    public class frmSearchStore : frmJaltelin
    {
        public TblStore TblStoreInstance;
        private readonly TextBox txtSearch;
        private readonly DataGridView grid;

        public frmSearchStore()
        {
            UiKit.Form(this, "انتخاب دفتر", new Size(520, 420));
            Name = "frmSearchStore";
            txtSearch = new TextBox { Dock = DockStyle.Top };
            txtSearch.TextChanged += (s, e) => Fill();
            // Enter in the search box picks the grid's current row, so a match can be chosen
            // without leaving the box; SuppressKeyPress keeps the key from also reaching the box.
            txtSearch.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Choose(); } };
            grid = UiKit.Grid();
            grid.Dock = DockStyle.Fill;
            grid.Columns.Add(UiKit.TextColumn("cod", "کد", 20));
            grid.Columns.Add(UiKit.TextColumn("name", "نام دفتر", 80));
            grid.CellDoubleClick += (s, e) => Choose();
            grid.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Choose(); } };
            Controls.Add(grid);
            Controls.Add(txtSearch);
            Load += (s, e) => Fill();
        }

        private void Fill()
        {
            grid.Rows.Clear();
            string text = txtSearch.Text.Trim();
            try
            {
                // Filtering runs in memory after ToList, so a null name counts as empty and the
                // code is matched by its string form; an empty search keeps every store.
                foreach (TblStore store in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.OrderBy(s => s.StoreName).ToList()
                    .Where(s => text.Length == 0 || (s.StoreName ?? "").Contains(text) || s.StoreCod.ToString().Contains(text)))
                {
                    int i = grid.Rows.Add(store.StoreCod, store.StoreName);
                    grid.Rows[i].Tag = store;
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "فهرست دفترها"); }
        }

        private void Choose()
        {
            TblStoreInstance = grid.CurrentRow == null ? null : grid.CurrentRow.Tag as TblStore;
            // With no current row, or a row whose Tag is not a store, the dialog stays open and
            // DialogResult is left unchanged.
            if (TblStoreInstance == null) return;
            DialogResult = DialogResult.OK;
        }
    }
}
