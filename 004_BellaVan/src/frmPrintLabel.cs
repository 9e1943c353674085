/*
 * Prints price labels through Stimulsoft: the user picks a product, quantity, price and one of the
 * combo's label templates. Loading the form selects the first template. Leaving the product picker
 * copies its price into the price box. Printing adds the product quantity times to a list and
 * binds it to Reports\Barcode_N.mrt, where N is the template index plus one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObvaVo;

namespace BellaVan
{
    public partial class frmPrintLabel : frmJaltelin
    {
        public frmPrintLabel()
        {
            InitializeComponent();
        }

        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            // Index 0 opens Barcode_1.mrt in the designer.
            frmReportDesigner CopyfrmJaltelin =
                      new frmReportDesigner(Application.StartupPath.ToString() + @"\Reports\Barcode_" + (cmbTarh.SelectedIndex+1) + ".mrt");
            CopyfrmJaltelin.ShowDialog(this);
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Prints nothing without a product whose ID is positive, or with quantity zero.
            if (ucProductSelect1.TblProductInstance == null ||
                 ucProductSelect1.TblProductInstance.ProductID <= 0 ||
                  int.Parse(txtQuantity.Text) == 0)
            {
                return;
            }

            List<TblProduct> ListTblProduct = new List<TblProduct>();
            // Removing both comma forms turns "12,500" into 12500. This value replaces the
            // product's stored price.
            ucProductSelect1.TblProductInstance.SingleUnitPrice = decimal.Parse(txtUnitPrice.Text.Replace(",", "").Replace("،", ""));
            for (int I = 0; I < int.Parse(txtQuantity.Text); I++)
            {
                // Every entry is the same object, so each label shows one price.
                ListTblProduct.Add(ucProductSelect1.TblProductInstance);
            }
            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            report.ResetRenderedState();
            report.Render(false);
            report.Load(Application.StartupPath.ToString() + @"\Reports\Barcode_" + (cmbTarh.SelectedIndex + 1) + ".mrt");
            report.RegBusinessObject("Product", "Product", ListTblProduct);
            report.Show(this);
        }

        private void frmPrintLabel_Load(object sender, EventArgs e)
        {
            cmbTarh.SelectedIndex = 0;
        }

        private void ucProductSelect1_Leave(object sender, EventArgs e)
        {
            // Fills the price only when the product's ID is nonzero.
            if (ucProductSelect1.TblProductInstance != null && ucProductSelect1.TblProductInstance.ProductID != 0)
            {
                txtUnitPrice.Text = ucProductSelect1.TblProductInstance.SingleUnitPrice.ToString("##,#.##", clsPublic.farsi_Languege_Culture);
            }
        }
    }
}
