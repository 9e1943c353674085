/*
 * Filters a cached list of serial records by whether each serial appears in the current stock, in
 * the new count, or in both, and shows the result in the details grid. The cache is filled from
 * the details grid's own data source when the form is first shown. From then on, the combo box
 * index picks the filter. Indexes 2 and 3 filter across all products. Indexes 4 to 6 filter by the
 * product row selected in the upper grid. Printing copies both grids' visible rows into a
 * Stimulsoft report, and the file button opens a modal export form.
 */
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmMoghayerateSerial : BellaVan.frmJaltelin
    {
        /// <summary>
        /// Full serial list that every filter reads from. It starts empty, so the filters show
        /// nothing new until the Shown handler replaces it.
        /// </summary>
        List<sp_ExistSerialListResult> ListeKoleSerialHa = new List<sp_ExistSerialListResult>();
        public frmMoghayerateSerial()
        {
            InitializeComponent();
        }

        private void grdMoghayeratDetails_CellClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {

        }

        private void grdSerialList_CurrentRowChanging(object sender, Telerik.WinControls.UI.CurrentRowChangingEventArgs e)
        {

        }

        private void grdSerialList_CurrentRowChanged(object sender, Telerik.WinControls.UI.CurrentRowChangedEventArgs e)
        {

            // Without a selected product row that carries a product ID, there is nothing to filter
            // by, and the details grid is left as it is.
            if (grdSerialList.CurrentRow == null || grdSerialList.CurrentRow.Cells["clmProductID"].Value == null)
                return;
            // Only indexes 4, 5 and 6 act here. For indexes 1 to 3 the grid keeps what the combo
            // handler bound.
            if (cmbMoghayeratType.SelectedIndex >= 1 && ListeKoleSerialHa.Count() != 0)
            {
                if (cmbMoghayeratType.SelectedIndex == 4)
                {
                    // Keeps the serials of the selected product that appear in both lists. The
                    // product ID cell is parsed again for each record the filter checks.
                    grdMoghayeratDetails.DataSource = ListeKoleSerialHa.Where(wh =>
                    wh.ProductID == long.Parse(grdSerialList.CurrentRow.Cells["clmProductID"].Value.ToString()) &&
                    wh.ExistInNewTotal == true && wh.ExistInCurrentTotal == true).ToList();
                }
                else if (cmbMoghayeratType.SelectedIndex == 5)
                {
                    // Keeps the serials of this product that are in current stock but missing from
                    // the new count.
                    grdMoghayeratDetails.DataSource = ListeKoleSerialHa.Where(wh =>
                        wh.ProductID == long.Parse(grdSerialList.CurrentRow.Cells["clmProductID"].Value.ToString()) &&
                        wh.ExistInNewTotal == false && wh.ExistInCurrentTotal == true).ToList();

                }
                else if (cmbMoghayeratType.SelectedIndex == 6)
                {
                    // Keeps the serials of this product that are in the new count but not in
                    // current stock.
                    grdMoghayeratDetails.DataSource = ListeKoleSerialHa.Where(wh =>
                        wh.ProductID == long.Parse(grdSerialList.CurrentRow.Cells["clmProductID"].Value.ToString()) &&
                        wh.ExistInNewTotal == true && wh.ExistInCurrentTotal == false).ToList();
                }
            }
        }

        private void cmbMoghayeratType_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            // Indexes 0 and 1 show every cached serial, copied into a new list by ToList. If the
            // cache is empty, control falls through to the final else branch.
            if (cmbMoghayeratType.SelectedIndex <= 1 && ListeKoleSerialHa.Count() != 0)
            {
                grdMoghayeratDetails.DataSource = ListeKoleSerialHa.ToList();
            }

            else if (cmbMoghayeratType.SelectedIndex == 2)
            {
                grdMoghayeratDetails.DataSource = ListeKoleSerialHa.Where(wh =>
                    wh.ExistInCurrentTotal == false && wh.ExistInNewTotal == true).ToList();
            }
            else if (cmbMoghayeratType.SelectedIndex == 3)
            {
                grdMoghayeratDetails.DataSource = ListeKoleSerialHa.Where(wh =>
                    wh.ExistInCurrentTotal == true && wh.ExistInNewTotal == false).ToList();
            }
            else
            {
                // Indexes 4 to 6, and 0 or 1 with an empty cache, are handed to the per-product
                // filter using the upper grid's current row. Example: during Load, index 0 with an
                // empty cache reaches this branch, and the row handler returns because the index
                // is below 1.
                grdSerialList_CurrentRowChanged(sender, new Telerik.WinControls.UI.CurrentRowChangedEventArgs(null, grdSerialList.CurrentRow));
            }
        }

        private void frmMoghayerateSerial_Load(object sender, System.EventArgs e)
        {
            // Setting the index raises SelectedIndexChanged, and it leaves a selected item for the
            // file button to read.
            cmbMoghayeratType.SelectedIndex = 0;


        }

        private void btnPrint_Click(object sender, System.EventArgs e)
        {

            // Report variables in the Header category carry the form title and today's short date.
            StiVariable Var = new StiVariable("Header", "Title", typeof(string), this.lblTitr.Text, false);

            StiVariable Var2 = new StiVariable("Header", "ReportDate", typeof(string), System.DateTime.Now.ToShortDateString(), false);

            StiReport report = new StiReport();
            List<clsMoghayeratSerial> _listMoghayeratSerial = new List<clsMoghayeratSerial>();

            report.BusinessObjectsStore.Clear();
            report.Render(false);
            report.ResetRenderedState();
            report.ClearAllStates();
            // Copies each details row into a report object. Missing factory, name, model or
            // repository values default to 0 or "". Product ID, serial and both flags are read
            // without a null check, so those cells must hold values.
            foreach (Telerik.WinControls.UI.GridViewRowInfo item in grdMoghayeratDetails.MasterView.Rows)
            {

                _listMoghayeratSerial.Add(
                    new clsMoghayeratSerial
                    {
                        FactoryID = (item.Cells["clmFactoryID"].Value == null) ? 0 : int.Parse(item.Cells["clmFactoryID"].Value.ToString()),
                        FactoryName = (item.Cells["clmFactoryName"].Value == null) ? "" : item.Cells["clmFactoryName"].Value.ToString(),
                        ProductID = long.Parse(item.Cells["clmProductID"].Value.ToString()),
                        ProductName = (item.Cells["clmProductName"].Value == null) ? "" : item.Cells["clmProductName"].Value.ToString(),
                        ProductSerial = (item.Cells["clmProductModel"].Value == null) ? "" : item.Cells["clmProductModel"].Value.ToString(),
                        RepositoryID = int.Parse((item.Cells["clmRepositpryID"].Value == null) ? "0" : item.Cells["clmRepositpryID"].Value.ToString()),
                        RepositoryName = (item.Cells["clmRepositoryName"].Value == null) ? "" : item.Cells["clmRepositoryName"].Value.ToString(),
                        SerialNumber = item.Cells["clmSerialNumber"].Value.ToString(),
                        SerialInNewTotal = bool.Parse(item.Cells["clmExitInNewTotal"].Value.ToString()),
                        ExitInRepository = bool.Parse(item.Cells["clmExitInRepository"].Value.ToString()),

                    });

            }
            List<clsMoghayeratSerial> _listProduct = new List<clsMoghayeratSerial>();

            // Builds one summary object per product row. The four count cells are parsed as int
            // and must be non-null.
            foreach (Telerik.WinControls.UI.GridViewRowInfo item in grdSerialList.MasterView.Rows)
            {

                _listProduct.Add(
                    new clsMoghayeratSerial
                    {
                        FactoryID = (item.Cells["clmFactoryID"].Value == null) ? 0 : int.Parse(item.Cells["clmFactoryID"].Value.ToString()),
                        FactoryName = (item.Cells["clmFactoryName"].Value == null) ? "" : item.Cells["clmFactoryName"].Value.ToString(),
                        ProductID = long.Parse(item.Cells["clmProductID"].Value.ToString()),
                        ProductName = (item.Cells["clmProductName"].Value == null) ? "" : item.Cells["clmProductName"].Value.ToString(),
                        ProductSerial = (item.Cells["clmProductModel"].Value == null) ? "" : item.Cells["clmProductModel"].Value.ToString(),
                        NewTotalCount = int.Parse(item.Cells["clmMoghsyeratTotalCount"].Value.ToString()),
                        DiferentSerialCount = int.Parse(item.Cells["clmNoSameSerialCount"].Value.ToString()),
                        RepositoryTotalCount = int.Parse(item.Cells["clmRepositoryTotalCount"].Value.ToString()),
                        SameSerialCount = int.Parse(item.Cells["clmSameSerialCount"].Value.ToString()),

                    });

            }

            // The template path is relative to the application's startup folder.
            report.Load(Application.StartupPath + @"\Reports\rpt_MoghayeratDetails1.mrt");

            // Distinct relies on clsMoghayeratSerial's equality to drop repeated serial rows
            // before they are registered.
            report.RegBusinessObject("SerialDetails", "SerialDetails", _listMoghayeratSerial.Distinct().ToList());
            report.RegBusinessObject("ProductMain", "ProductMain", _listProduct.ToList());

            report.Dictionary.Variables.Add(Var2);
            report.Dictionary.Variables.Add(Var);


            report.Show();
        }

        private void btnSaveSerialToFile_Click(object sender, System.EventArgs e)
        {
            frmConvertToFile frmConverttoFile = new frmConvertToFile();
            // The dialog title is the text of the chosen display mode.
            frmConverttoFile.strFileTitle = cmbMoghayeratType.SelectedItem.ToString();
            frmConverttoFile.Owner = this;
            frmConverttoFile.ShowDialog(this);


        }

        private void grdSerialList_Click(object sender, System.EventArgs e)
        {

        }

        private void grdSerialList_CellClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            // Clicking a product re-runs the current filter. For indexes 4 to 6 this refreshes the
            // details grid for the clicked product.
            if (cmbMoghayeratType.SelectedIndex > 0)
            {
                cmbMoghayeratType_SelectedIndexChanged(sender, null);
            }
        }

        private void frmMoghayerateSerial_Shown(object sender, System.EventArgs e)
        {
            // Captures the list that is already bound to the details grid as the filter source. It
            // must be a List of sp_ExistSerialListResult for the cast to succeed.
            this.ListeKoleSerialHa = (List<sp_ExistSerialListResult>)grdMoghayeratDetails.DataSource;
        }
    }
}
