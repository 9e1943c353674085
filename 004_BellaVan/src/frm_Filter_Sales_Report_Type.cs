/*
 * Fills the factory and salesperson combos from the data context, each with an "all" entry of ID 0
 * at the top, and registers every filter section with clsFilterItems so the user can show or hide
 * it. On OK, btnOk_Click turns the visible sections into arguments for Sp_Sales_Report. Hidden
 * sections and empty selectors send 0, and dates send null. It then adds line totals and
 * comma-joined serial numbers to each returned row and opens frm_Sales_Report with columns chosen
 * by report type. filterItems is created only in the Load handler, so btnOk_Click depends on Load
 * having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using BellaVan.Core;
using Telerik.WinControls.UI;

namespace BellaVan
{
    public partial class frm_Filter_Sales_Report_Type : frmJaltelin
    {
        public frm_Filter_Sales_Report_Type()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds data and sets default selections first, then builds filterItems over the already
        /// populated controls.
        /// </summary>
        private void frm_Select_Sales_Report_Type_Load(object sender, EventArgs e)
        {
            cmbFactorRefrence.SelectedIndex = 0;

            var lstFactories = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.OrderBy(od => od.FactoryName).ToList();
            // The placeholder has ID 0 and sits at index 0, so the default selection makes
            // btnOk_Click parse and send 0 for the factory.
            lstFactories.Insert(0, new TblFactory() { FactoryName = "کلیه شرکت های ثبت شده", FactoryID = 0 });
            cmbFactory.DataSource = lstFactories;
            cmbFactory.DisplayMember = "FactoryName";
            cmbFactory.ValueMember = "FactoryID";

            var lstSalesMan = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans.OrderBy(od => od.SalesManName).ToList();
            lstSalesMan.Insert(0, new TblSalesMan() { SalesManName = "کلیه کارشناسان فروش", SalesManID = 0 });
            cmbSalesMan.DataSource = lstSalesMan;
            cmbSalesMan.DisplayMember = "SalesManName";
            cmbSalesMan.ValueMember = "SalesManID";
            // The chained assignment selects the first item in all three combos.
            cmbFactorType.SelectedIndex = cmbProductFactoryType.SelectedIndex = cmbReportType.SelectedIndex = 0;


            // filterItems receives the form, a key name, groupBox1 as the main container and
            // grpDate as an extra control.
            filterItems = new clsFilterItems(this, "SalesReportFilter", groupBox1, new Control[] { grpDate });

            // Each key here is the one btnOk_Click later passes to IsShown. The number matches the
            // designer row of the listed controls: row 0 sits at y 40 and row 5 at y 322, where
            // three combos share one line.
            filterItems.Add("factorRef",    "نوع فاکتور (فروش، خرید، ...)", 0, new Control[] { label9, cmbFactorRefrence });
            filterItems.Add("factory",      "محصولات شرکت",                0, new Control[] { label3, cmbFactory });
            filterItems.Add("salesMan",     "کارشناس فروش",                0, new Control[] { label8, cmbSalesMan });
            filterItems.Add("customer",     "مشتری",                       1, new Control[] { ucCustomerSelect1 });
            filterItems.Add("productGroup", "گروه کالا",                   2, new Control[] { ucProductGroupSelect1 });
            filterItems.Add("product",      "کالا",                        3, new Control[] { ucProductSelect1 });
            filterItems.Add("repository",   "انبار",                       4, new Control[] { ucRepositorySelect1 });
            filterItems.Add("productType",  "نوع کالا (شرکتی / مصرفی)",   5, new Control[] { label5, cmbProductFactoryType });
            filterItems.Add("reportType",   "نوع گزارش",                   5, new Control[] { label6, cmbReportType });
            filterItems.Add("settlement",   "وضعیت تسویه فاکتور",         5, new Control[] { label7, cmbFactorType });
            // grpDate lies outside groupBox1, below it, so it is registered separately with
            // AddBelow.
            filterItems.AddBelow("dates",   "تاریخ عملیات",               grpDate);
            filterItems.Apply();
            filterItems.AttachButton(label1);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The "all" placeholder yields 0 here. A null SelectedValue would throw, so the combo
            // must stay bound.
            int? factoryID = int.Parse(cmbFactory.SelectedValue.ToString());
            bool showDates = filterItems.IsShown("dates");
            // A date is used only when the dates section is shown and the mask holds all ten
            // characters. Otherwise the bound stays null.
            DateTime? FromDate = (showDates && mskFromDate.TextLength == 10) ? (DateTime?)mskFromDate.English_Date : null;
            DateTime? ToDate = (showDates && mskTodate.TextLength == 10) ? (DateTime?)mskTodate.English_Date : null;
            // A hidden section or an empty selector sends 0 instead of null, matching the "all"
            // value of the combos.
            int? repositoryID = (filterItems.IsShown("repository") && ucRepositorySelect1.TblRepositoryInstance != null) ? ucRepositorySelect1.TblRepositoryInstance.RepositoryID : 0;
            long? productID = (filterItems.IsShown("product") && ucProductSelect1.TblProductInstance != null) ? ucProductSelect1.TblProductInstance.ProductID : 0;
            long? customerID = (filterItems.IsShown("customer") && ucCustomerSelect1.TblCustomerInstance != null) ? ucCustomerSelect1.TblCustomerInstance.CustomerID : 0;
            long? productGroupID = (filterItems.IsShown("productGroup") && ucProductGroupSelect1.TblProductInstance != null) ? ucProductGroupSelect1.TblProductInstance.ProductID : 0;
            int? salesManID = int.Parse(cmbSalesMan.SelectedValue.ToString());
            byte? productFactoryType = 0;
            if (cmbProductFactoryType.SelectedIndex < 2) productFactoryType = 0; else productFactoryType = 1;

            byte? factorRefrence = 0;
            // Index 0 stays 0, indexes 1 and 2 swap to 2 and 1, 3 and 4 swap to 4 and 3, and 5
            // becomes 6. The combo order therefore differs from the codes the procedure receives.
            if (cmbFactorRefrence.SelectedIndex == 1) factorRefrence = 2;
            else if (cmbFactorRefrence.SelectedIndex == 2) factorRefrence = 1;
            else if (cmbFactorRefrence.SelectedIndex == 3) factorRefrence = 4;
            else if (cmbFactorRefrence.SelectedIndex == 4) factorRefrence = 3;
            else if (cmbFactorRefrence.SelectedIndex == 5) factorRefrence = 6;

            // The report-type and settlement indexes are passed unchanged as bytes, so reordering
            // those combo items changes what is requested.
            var lst = clsPublic.BellaVanRepositorydbmlDataContextInstance.Sp_Sales_Report(repositoryID, productGroupID, productID, factoryID, customerID, salesManID, FromDate, ToDate, productFactoryType, byte.Parse(cmbReportType.SelectedIndex.ToString()), byte.Parse(cmbFactorType.SelectedIndex.ToString()), factorRefrence).ToList();

            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // Serial rows for every returned invoice detail are loaded through Db.ByIds in one
            // pass, ordered by SerialDetailsID and grouped by detail ID. A key with no serials
            // returns an empty sequence from the lookup.
            var serialsByInvoiceDetail = Db.ByIds(lst
                .Where(r => r.InvoiceDetailsID.HasValue)
                .Select(r => r.InvoiceDetailsID.Value),
                       ids => db.TblSerialDetails.Where(s => ids.Contains(s.InvoiceDetailsID)).ToList())
                .OrderBy(s => s.SerialDetailsID)
                .ToLookup(s => s.InvoiceDetailsID);

            foreach (var item in lst.ToList())
            {
                // TotalAmount is recomputed here, overwriting whatever value the procedure
                // returned.
                item.TotalAmount = item.UnitPrice * item.Quantity;
                int i = 1;
                var serials = item.InvoiceDetailsID.HasValue
                    ? serialsByInvoiceDetail[item.InvoiceDetailsID.Value].ToList()
                    : new List<TblSerialDetail>();
                foreach (var ser in serials)
                {
                    // A comma follows every serial but the last. For serials A, B and C this gives
                    // "A,B,C", which is appended to any existing Serial text.
                    item.Serial += (i < serials.Count()) ? ser.SerialNumber + "," : ser.SerialNumber;
                    i++;
                }
            }

            frm_Sales_Report f = new frm_Sales_Report();
            f.lblTitr.Text = "گزارش " + cmbFactorRefrence.Text;
            f.lblTitr.Tag = cmbFactorRefrence.SelectedIndex.ToString();
            f.grdSalesReport.DataSource = lst;
            // The salesperson column is hidden only when both salesperson options are off. Report
            // type 2 hides it regardless.
            if (!clsOption.SelectSalesManInFactorDetails && clsOption.SelectSalesManInSales == 0) { f.grdSalesReport.Columns["clmSalesManName"].IsVisible = false; }
            // The column visibility must follow the cmbReportType item order: detail rows,
            // per-item totals with salesperson, per-item totals without salesperson, and
            // per-invoice totals.
            if (cmbReportType.SelectedIndex == 0)
            {
                f.grdSalesReport.Columns["clmFactorType"].IsVisible = true;
            }
            else if (cmbReportType.SelectedIndex == 1)
            {
                f.grdSalesReport.Columns["clmRepositoryCod"].IsVisible = false;
                f.grdSalesReport.Columns["clmDocumentNumber"].IsVisible = false;
                f.grdSalesReport.Columns["clmCustomerName"].IsVisible = false;
                f.grdSalesReport.Columns["clmDescription"].IsVisible = false;
            }
            else if (cmbReportType.SelectedIndex == 2)
            {
                f.grdSalesReport.Columns["clmRepositoryCod"].IsVisible = false;
                f.grdSalesReport.Columns["clmDocumentNumber"].IsVisible = false;
                f.grdSalesReport.Columns["clmCustomerName"].IsVisible = false;
                f.grdSalesReport.Columns["clmDescription"].IsVisible = false;
                f.grdSalesReport.Columns["clmSalesManName"].IsVisible = false;
            }
            else if (cmbReportType.SelectedIndex == 3)
            {
                f.grdSalesReport.Columns["clmRepositoryCod"].IsVisible = false;
                f.grdSalesReport.Columns["clmCustomerName"].IsVisible = true;
                f.grdSalesReport.Columns["clmDescription"].IsVisible = true;
                f.grdSalesReport.Columns["clmProductName"].IsVisible = false;
            }
            // Sum over nullable values returns 0 for an empty list, so .Value does not fail when
            // no rows come back.
            f.lblTotalCount.Text = lst.Sum(t => t.Quantity).Value.ToString("0,0.##", clsPublic.farsi_Languege_Culture);
            f.lblTotalPrice.Text = lst.Sum(t => t.TotalAmount).Value.ToString("0,0.##", clsPublic.farsi_Languege_Culture);
            // Returning early on an incomplete date leaves the report form unshown and keeps this
            // dialog open with focus on the field to finish.
            if (showDates && !chkTaTarikheSabteSerial.Checked)
            {
                if (mskFromDate.Text.Length < 10)
                {
                    ObvaVo.Windows.Forms.AppMessageBox.Show("تاریخ شروع گزارش را کامل وارد کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    mskFromDate.Focus();
                    return;
                }
                f.lblDateFrom.Text = mskFromDate.English_Date.ToShortDateString();
                if (mskTodate.Text.Length < 10)
                {
                    ObvaVo.Windows.Forms.AppMessageBox.Show("تاریخ پایان گزارش را کامل وارد کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    mskTodate.Focus();
                    return;
                }
                f.lblDateTo.Text = mskTodate.English_Date.ToShortDateString();
            }
            else
            {
                // Both labels get the "regardless of date" text when the dates section is hidden
                // or the checkbox is ticked.
                f.lblDateFrom.Text = "بدون توجه به تاریخ";
                f.lblDateTo.Text = "بدون توجه به تاریخ";
            }
            // After the date check the dialog ends with Cancel, as hiding it does on Windows (Mono's
            // Hide left the owner disabled). The report takes this form's owner.
            this.DialogResult = DialogResult.Cancel;
            // The report form is shown modeless under this dialog's owner.
            f.Owner = this.Owner;
            f.Show();
        }
    }
}
