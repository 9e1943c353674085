/*
 * Shows products in a grid so the user can pick one, and hands the choice back through
 * TblProductInstance and DialogResult. The parameterless constructor binds every listed product
 * with FactoryID 0 from the shared data context. The list constructor binds only the products the
 * caller passes in. The first change to the search text swaps that subset for the full list before
 * filtering. Confirming by button, double-click, F2 or Enter loads the chosen entity, and
 * cancelling clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmSearchProductGroup : frmJaltelin
    {
        /// <summary>
        /// Set only by the list constructor and cleared on the first keystroke, so the full list
        /// replaces the caller's subset just once.
        /// </summary>
        bool bolSendProductFromOtherPaernt;
        public TblProduct TblProductInstance;
        public frmSearchProductGroup()
        {
            InitializeComponent();
            ProductList();
        }

        /// <summary>
        /// Rows are ordered by name, then by serial, so two products with the same name appear in
        /// serial order.
        /// </summary>
        void ProductList()
        {
            radGridView1.DataSource = clsPublic
              .BellaVanRepositorydbmlDataContextInstance.TblProducts
              .Where(product =>
                  product.FactoryID == 0 &&
                  product.showInList == true &&
                  product.ProductID > 0)
              .Select(product => new
              {
                  product.ProductID,
                  product.ProductName,
                  product.ProductSerial
              })
              .OrderBy(pn => pn.ProductName)
              .ThenBy(pn => pn.ProductSerial);
            lblTitr.Text = "جستجو در گروه کالا";
        }

        /// <summary>
        /// Joins the caller's products to the table on ProductID, so a passed product that has no
        /// row in the table is dropped; the shown fields come from the caller's objects.
        /// </summary>
        public frmSearchProductGroup(List<TblProduct> TblProductList)
        {
            InitializeComponent();
            var lst = TblProductList
                 .Join(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts,
                     product => product.ProductID,
                     ProductTable => ProductTable.ProductID,
                     (product, ProductTable) => new { product, ProductTable })
                 .Where(a => a.product.FactoryID == 0 && a.product.showInList == true && a.product.ProductID > 0)
                 .Select(a => new
                 {
                     a.product.ProductID,
                     a.product.ProductName,
                     a.product.ProductSerial
                 });

            radGridView1.DataSource = lst;
            bolSendProductFromOtherPaernt = true;
            lblTitr.Text = "کدام یک از گروه های ذیل مورد نظر شما است.";
        }

        private void frmSearchProduct_Load(object sender, EventArgs e)
        {
            StartPosition = FormStartPosition.CenterParent;
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // Reloads the full list before filtering, so a search covers all products and not only
            // the passed subset.
            if (bolSendProductFromOtherPaernt)
            {
                bolSendProductFromOtherPaernt = false;
                ProductList();
            }
            clsSearchWords.Apply(radGridView1, txtSearch.Text,
                "clmProductName" ,
                "clmProductSerial");
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // Reads the ID from the hidden column and loads the full entity; with no current row
            // or no ID, this falls through to the cancel path.
            if (radGridView1.CurrentRow != null && radGridView1.CurrentRow.Cells["clmProductID"].Value != null)
                TblProductInstance = clsPublic
               .BellaVanRepositorydbmlDataContextInstance.TblProducts
               .Where(pid =>
                   pid.ProductID == Convert.ToInt64(radGridView1.CurrentRow.Cells["clmProductID"].Value.ToString()) &&
                   pid.ProductID > 1)
               .FirstOrDefault();
            else
            {
                btnExitJaltelin_Click(sender, null);
                return;
            }
            // Also reached when FirstOrDefault finds no match, so callers should check
            // TblProductInstance for null even after OK.
            DialogResult = DialogResult.OK;
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            // Clears any earlier pick so a cancelled dialog returns no product.
            TblProductInstance = null;
            DialogResult = DialogResult.Cancel;
        }

        private void radGridView1_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            btnSaveJaltelin_Click(sender, null);
        }

        private void radGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Enter and F2 both go through the confirm handler; its event-args parameter is not
            // read.
            if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Enter)
                btnSaveJaltelin_Click(sender, null);
        }
    }
}
