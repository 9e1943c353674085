/*
 * Lists sales staff in a grid and hands the chosen one back to the caller. The default constructor
 * loads every record from the shared data context sorted by name. The list constructor instead
 * shows only the passed entries with a code above 100 and sets a flag. The first search keystroke
 * swaps that list for the full one before filtering. Confirming by button, double-click, F2 or
 * Enter loads the selected entity by ID into TblSalesManInstance and sets DialogResult to OK,
 * while cancelling clears it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmSearchSalesMan : frmJaltelin
    {
        /// <summary>
        /// True only while the grid shows the caller's list; cleared at the first search so the
        /// full list is reloaded once.
        /// </summary>
        private bool bolSendSalesManFromOtherPaernt = false;
        /// <summary>
        /// Holds the selected entity after OK, or null after cancel.
        /// </summary>
        public TblSalesMan TblSalesManInstance = null;


        public frmSearchSalesMan()
        {
            InitializeComponent();
            SalesManList();
        }

        private void SalesManList()
        {
            radGridView1.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans.OrderBy(SalesMan => SalesMan.SalesManName).Select(SalesMan => new { SalesMan.SalesManID, SalesMan.SalesManCod, SalesMan.SalesManName, SalesMan.SalesManMob });
            lblTitr.Text = "جستجوی کارشناس";
        }

        public frmSearchSalesMan(List<TblSalesMan> TblSalesManList)
        {
            InitializeComponent();

            // For example, passed codes 50, 120 and 300 show only 120 and 300.
            radGridView1.DataSource = TblSalesManList.Where( SalesMan => SalesMan.SalesManCod > 100).OrderBy(SalesMan => SalesMan.SalesManName).Select(SalesMan => new { SalesMan.SalesManID, SalesMan.SalesManCod, SalesMan.SalesManName, SalesMan.SalesManMob });
            bolSendSalesManFromOtherPaernt = true;
            lblTitr.Text = "کدام یک از اشخاص ذیل کارشناس مورد نظر شما است.";
        }


        private void frmSearchSalesMan_Load(object sender, EventArgs e)
        {
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            if (bolSendSalesManFromOtherPaernt)
            {
                bolSendSalesManFromOtherPaernt = false;
                SalesManList();
            }

            clsSearchWords.Apply(radGridView1, txtSearch.Text, new[] { "clmSalesManName", "clmSalesManCode", "clmSalesManMob" });
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // Reads the entity again by the hidden ID column, because grid rows hold anonymous
            // objects, not entities.
            if (radGridView1.CurrentRow != null && radGridView1.CurrentRow.Cells["clmSalesManID"].Value != null)
                TblSalesManInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans.Where(pid => pid.SalesManID == Convert.ToInt64(radGridView1.CurrentRow.Cells["clmSalesManID"].Value.ToString())).FirstOrDefault();
            else
            {
                // With no current row or no ID, confirming behaves as cancel.
                btnExitJaltelin_Click(sender, null);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            TblSalesManInstance = null;
            DialogResult = DialogResult.Cancel;
        }

        private void radGridView1_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            btnSaveJaltelin_Click(sender, null);
        }

        private void radGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Enter)
                btnSaveJaltelin_Click(sender, null);
        }
    }

}
