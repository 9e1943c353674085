/*
 * Collects filters for a purchase and sales report, runs Sp_Sales_Report with them, and shows the
 * rows in a separate frm_Sales_Report window. Load fills the salesman list and resets the combos.
 * btnOk_Click turns each picker and combo into a procedure argument, sending 0 where nothing is
 * picked. It then fills the report form's grid, totals and date labels and shows it under this
 * dialog's owner. The two CheckedChanged handlers only enable or disable the inputs each check box
 * covers.
 */
using ObvaVo.Windows.Forms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan.Forms_Report
{
    public partial class frmPrint_Factors_Filter : frmJaltelin
    {
        public frmPrint_Factors_Filter()
        {
            InitializeComponent();
        }

        private void frmPrint_Factors_Filter_Load(object sender, EventArgs e)
        {
            List<TblSalesMan> salesMans = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans
                                    .OrderBy(od => od.SalesManName).ToList();
            // The row with SalesManID 0 is inserted after sorting so it stays first, and choosing
            // it makes btnOk_Click send 0.
            salesMans
                .Insert(0, new TblSalesMan() { SalesManName = "کلیه کارشناسان فروش", SalesManID = 0 });

            cmbSalesMan.DataSource = salesMans;
            cmbSalesMan.DisplayMember = "SalesManName";
            cmbSalesMan.ValueMember = "SalesManID";

            cmbFactorType.SelectedIndex = cmbInvoiceType.SelectedIndex = cmbTaxType.SelectedIndex = 0;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // A picker with no selection gives 0 rather than null, so these nullable IDs always
            // hold a value.
            int? repositoryID = ucRepositorySelect1.TblRepositoryInstance == null ? 0 : ucRepositorySelect1.TblRepositoryInstance.RepositoryID;

            long? productID = ucProductSelect1.TblProductInstance == null ? 0 : ucProductSelect1.TblProductInstance.ProductID;

            long? customerID = ucCustomerSelect1.TblCustomerInstance == null ? 0 : ucCustomerSelect1.TblCustomerInstance.CustomerID;

            // The group ID is read from the group picker's TblProductInstance.ProductID property.
            long? productGroupID = ucProductGroupSelect1.TblProductInstance == null ? 0 : ucProductGroupSelect1.TblProductInstance.ProductID;

            int? salesManID = int.Parse(cmbSalesMan.SelectedValue.ToString());

            // A date is sent only when the masked text has all 10 characters; the designer's
            // starting text "13" gives null. The ignore-date check box is not read here.
            DateTime? DateFrom = mskFromDate.Text.Length == 10 ? mskFromDate.English_Date : (DateTime?)null;
            DateTime? DateTo = mskTodate.Text.Length == 10 ? mskTodate.English_Date : (DateTime?)null;

            // Maps combo position to the stored invoice type: 1→2, 2→1, 3→4, 4→3, 5→6. Index 0 or
            // any other index sends 0. Example: the third item, index 2, sends 1.
            byte invoiceType = 0;
            if (cmbInvoiceType.SelectedIndex == 1)
                invoiceType = 2;
            else if (cmbInvoiceType.SelectedIndex == 2)
                invoiceType = 1;
            else if (cmbInvoiceType.SelectedIndex == 3)
                invoiceType = 4;
            else if (cmbInvoiceType.SelectedIndex == 4)
                invoiceType = 3;
            else if (cmbInvoiceType.SelectedIndex == 5)
                invoiceType = 6;

            // ToList runs the procedure at once, so it executes before the date checks further
            // down.
            List<Sp_Sales_ReportResult> result = clsPublic.BellaVanRepositorydbmlDataContextInstance
                .Sp_Sales_Report(
                repositoryID,
                productGroupID,
                productID,
                0,
                customerID,
                salesManID,
                DateFrom,
                DateTo,
                (byte)0,
                (byte)3,
                byte.Parse(cmbFactorType.SelectedIndex.ToString()),
                invoiceType).ToList();

            frm_Sales_Report frmReport = new frm_Sales_Report();
            frmReport.lblTitr.Text = "گزارش " + cmbInvoiceType.Text;
            frmReport.lblTitr.Tag = cmbInvoiceType.SelectedIndex.ToString();

            frmReport.grdSalesReport.DataSource = result;
            frmReport.grdSalesReport.Columns["clmUnitPrice"].IsVisible = false;

            // The salesman column stays visible if either option enables salesman selection.
            if (clsOption.SelectSalesManInFactorDetails == false && clsOption.SelectSalesManInSales == 0)//If Option is Off
            {
                frmReport.grdSalesReport.Columns["clmSalesManName"].IsVisible = false;
            }

            // Each sum is passed through ToString and decimal.Parse, then printed with at most two
            // decimals in the Farsi culture. For example, 12.50 shows as 12.5.
            frmReport.lblTotalCount.Text = decimal.Parse(result.Sum(t => t.Quantity).ToString()).ToString("0.##", clsPublic.farsi_Languege_Culture);
            frmReport.lblTotalPrice.Text = decimal.Parse(result.Sum(t => t.TotalAmount).ToString()).ToString("0.##", clsPublic.farsi_Languege_Culture);

            if (chkTaTarikheSabteSerial.Checked)
            {
                frmReport.lblDateFrom.Text = "بدون توجه به تاریخ";
                frmReport.lblDateTo.Text = "بدون توجه به تاریخ";
            }
            else
            {
                // Returning here leaves this dialog open and never shows frmReport, though the
                // query has already run.
                if (mskFromDate.Text.Length < 10)
                {
                    ObvaVo.Windows.Forms.AppMessageBox.Show("تاریخ شروع گزارش را کامل وارد کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    mskFromDate.Focus();
                    return;
                }
                frmReport.lblDateFrom.Text = mskFromDate.English_Date.ToShortDateString();

                if (mskTodate.Text.Length < 10)
                {
                    ObvaVo.Windows.Forms.AppMessageBox.Show("تاریخ پایان گزارش را کامل وارد کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    mskTodate.Focus();
                    return;
                }
                frmReport.lblDateTo.Text = mskTodate.English_Date.ToShortDateString();
            }

            // The dialog ends with Cancel, as hiding it does on Windows (Mono's Hide left the owner
            // disabled). The report gets this dialog's owner.
            this.DialogResult = DialogResult.Cancel;

            frmReport.Owner = this.Owner;
            frmReport.Show();
        }

        private void chkTaTarikheSabteSerial_TextChanged(object sender, EventArgs e)
        {
        }

        private void chkFactorNumber_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, the number range is ignored, so both boxes are disabled. btnOk_Click
            // does not read either box.
            txtFactorNumberFrom.Enabled = txtFactorNumberTo.Enabled = !chkFactorNumber.Checked;
        }

        private void chkTaTarikheSabteSerial_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, the date range is ignored, so both masks are disabled.
            mskFromDate.Enabled = mskTodate.Enabled = !chkTaTarikheSabteSerial.Checked;
        }
    }
}
