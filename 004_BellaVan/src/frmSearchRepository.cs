/*
 * Lets the user pick a warehouse from a grid and, when opened for a product, shows that product's
 * stock in each warehouse along with purchase, sale and rank figures. The product constructor
 * fills the grid from sp_TotalProduct, either from the local data context or, when
 * totalProduct.txt exists, from a remote server on a worker thread. The list constructor instead
 * binds a list supplied by the caller. Confirming stores the chosen row's TblRepository in
 * TblRepositoryInstance and closes with OK, while exit clears it and closes with Cancel. In edit
 * mode the count, unit-price and total-value boxes recompute one another as cells and boxes
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using BellaVan.Classes;
using BellaVan;
using System.Threading;
using ObvaVo.Windows.Forms;

namespace BellaVan
{
    public partial class frmSearchRepository : frmJaltelin
    {
        #region properties
        /// <summary>
        /// When true the grid edits opening quantities. Only clmTotalCount cells accept edits,
        /// Enter no longer confirms, double-click does nothing, and the price boxes derive each
        /// other.
        /// </summary>
        bool _Edit_TotalAmount_InRepository;
        private long _ProductID { get; set; }
        /// <summary>
        /// Set by OnlineProduct to record whether the remote load finished.
        /// </summary>
        bool bolReturnOnlineProduct;
        string connectionstring;
        /// <summary>
        /// True only after the list constructor binds a caller's list; the first search keystroke
        /// clears it.
        /// </summary>
        bool bolSendRepositoryFromOtherPaernt;
        /// <summary>
        /// Result for the caller: the repository picked on confirm, or null after exit.
        /// </summary>
        public BellaVan.TblRepository TblRepositoryInstance;
        #endregion
        public frmSearchRepository(long ProductID, bool Edit_TotalAmount_InRepository)
        {
            InitializeComponent();
            _Edit_TotalAmount_InRepository = Edit_TotalAmount_InRepository;
            this._ProductID = ProductID;
            // Any ProductID of zero or less hides the product summary panel.
            pnlProductProperty.Visible = _ProductID > 0;

            BellaVan.Classes.clsProductReport instanceProduct = new BellaVan.Classes.clsProductReport();
            txtLastBuyUnitPrice.Text = instanceProduct.ProductLastBuyPrice(ProductID).ToString("##,#.##", clsPublic.farsi_Languege_Culture);
            txtLastSalesUnitPrice.Text = instanceProduct.ProductLastSalesPrice(ProductID).ToString("##,#.##", clsPublic.farsi_Languege_Culture);
            // Each date query runs twice; a null date leaves the box empty.
            txtLastBuyDate.Text = instanceProduct.ProductLastBuyDate(ProductID) != null ? instanceProduct.ProductLastBuyDate(ProductID).Value.ToShortDateString() : "";
            txtLastSalesDate.Text = instanceProduct.ProductLastSalesDate(ProductID) != null ? instanceProduct.ProductLastSalesDate(ProductID).Value.ToShortDateString() : "";
            txtRotbe.Text = BellaVan.Classes.Persian_Number_To_String.GET_Number_To_PersianString(instanceProduct.ProductRank(ProductID).ToString());
            txtTotalCount.Text = instanceProduct.ProductTotalCount(ProductID).ToString("##,#.##", clsPublic.farsi_Languege_Culture);
            try
            {
                // The presence of this file selects the remote source. The worker thread lets the
                // constructor return without waiting, and any exception in choosing or loading the
                // source is swallowed.
                if (System.IO.File.Exists(Application.StartupPath + @"\totalProduct.txt"))
                {
                    System.Threading.Thread _workerThread = new System.Threading.Thread(() => OnlineProduct(ProductID));
                    _workerThread.Start();
                }
                else
                    radGridView1.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_TotalProduct(ProductID, 0, true).Where(r => r.RepositoryName != null).ToList();
            }
            catch (Exception)
            {
            }
            // Inventory cost figures replace the report's purchase price only outside edit mode,
            // and only for IDs from 1 up to 9999999999998.
            if (!Edit_TotalAmount_InRepository && ProductID > 0 && ProductID < 9999999999999L)
                ShowPurchasePrices(ProductID);
            // In edit mode the sale, date and rank fields and the phone column are hidden. The
            // last-buy box then holds the total stock value, and the panel shrinks to the price
            // row.
            if (Edit_TotalAmount_InRepository)
            {
                lblGheimateAkharinForosh.Visible = lblGheimateKharidFifo.Visible = lblRotbeForosh.Visible = lblTarikheAkharinForosh.Visible = lblTarikheAkharinKharid.Visible = radGridView1.Columns["clmRepositoryTel"].IsVisible = false;
                txtFifoBuyUnitPrice.Visible = txtLastBuyDate.Visible = txtLastSalesDate.Visible = txtLastSalesUnitPrice.Visible = txtRotbe.Visible = false;
                lblGheimateAkharinKharid.Text = "مبلغ کل موجودی اول دوره :";
                lblGheimateAkharinKharid.Left -= 45;
                txtLastBuyUnitPrice.Width = 180;
                txtLastBuyUnitPrice.Left -= 60;
                this.pnlProductProperty.Height = pnlGheimate.Height;
                // Derives the starting unit price from the value and count already shown, for
                // example 1,200 / 40 = 30.
                txtLastBuyUnitPrice_Validating(null, null);
            }
        }

        /// <summary>
        /// Fills the three purchase boxes from clsInventoryCost and makes the average and FIFO
        /// boxes read-only. A weighted average of zero or less shows as empty. Without
        /// clsAccess.CanSeeCost all three boxes are masked and the last-buy box is locked too. The
        /// remaining boxes then get their digits converted by clsDigits. An exception stops the
        /// work partway, leaving earlier boxes as already set.
        /// </summary>
        private void ShowPurchasePrices(long ProductID)
        {
            try
            {
                var cost = BellaVan.Classes.clsInventoryCost.Product(ProductID);
                label7.Text = "میانگین موزون :";
                txtAvgBuyUnitPrice.Text = PriceText(cost.WeightedAverage > 0 ? (decimal?)cost.WeightedAverage : null);
                txtFifoBuyUnitPrice.Text = PriceText(cost.Fifo);
                txtLastBuyUnitPrice.Text = PriceText(cost.LastPurchase);
                txtAvgBuyUnitPrice.ReadOnly = txtFifoBuyUnitPrice.ReadOnly = true;
                if (!clsAccess.CanSeeCost)
                {
                    txtFifoBuyUnitPrice.Text = txtLastBuyUnitPrice.Text = txtAvgBuyUnitPrice.Text = "•••";
                    txtLastBuyUnitPrice.ReadOnly = true;
                }
                txtLastSalesUnitPrice.Text = clsDigits.Convert(txtLastSalesUnitPrice.Text);
                txtTotalCount.Text = clsDigits.Convert(txtTotalCount.Text);
                txtLastBuyDate.Text = clsDigits.Convert(txtLastBuyDate.Text);
                txtLastSalesDate.Text = clsDigits.Convert(txtLastSalesDate.Text);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Null gives an empty string. Otherwise the value is formatted with grouping and at most
        /// two decimals, so 1234.5 becomes 1,234.5 under a comma-grouping culture, before the
        /// digits are converted.
        /// </summary>
        private static string PriceText(decimal? value)
        {
            return value.HasValue ? clsDigits.Convert(value.Value.ToString("#,0.##")) : "";
        }

        /// <summary>
        /// Runs on the worker thread started by the constructor. The first four lines of
        /// totalProduct.txt, each passed through clsPrinter.ReturnPrinterName, supply server,
        /// database, user and password for a SQL Server connection string.
        /// </summary>
        void OnlineProduct(long ProductID)
        {
            try
            {
                clsPublic.DisplaySplashScreen_Start();
                string[] connectionstring =
                System.IO.File.ReadAllLines(Application.StartupPath + @"\totalProduct.txt");
                // A file with fewer than four lines fails here, so the outer catch clears
                // bolReturnOnlineProduct and raises a new exception.
                string dataserver = clsPrinter.ReturnPrinterName(connectionstring[0]);
                string database = clsPrinter.ReturnPrinterName(connectionstring[1]);
                string userid = clsPrinter.ReturnPrinterName(connectionstring[2]);
                string password = clsPrinter.ReturnPrinterName(connectionstring[3]);
                string connectionstring1 = "Server=" + dataserver + ";Database=" + database + ";User Id=" + userid + "; Password=" + password + ";";
                
                var totalOnline = new BellaVanRepositorydbmlDataContext(connectionstring1);
                try
                {
                    // Invoke moves the query and the binding onto the grid's UI thread, because
                    // this method runs off that thread.
                    radGridView1.Invoke(new MethodInvoker(() =>
                    {
                        radGridView1.DataSource = totalOnline.sp_TotalProduct(ProductID, 0, true).Where(r => r.RepositoryName != null).ToList();

                    }));

                }
                catch (Exception ex)
                {
                    // On a failed remote query the user is told, and the grid falls back to local
                    // data.
                    AppMessageBox.Show("امکان برقراری ارتباط با سرور اصلی وجود ندارد آمار آفلاین نمایش داده میشود.\n" + ex.Message, "عدم اتصال به سرور", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    radGridView1.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_TotalProduct(ProductID, 0, true).Where(r => r.RepositoryName != null).ToList();
                }
                bolReturnOnlineProduct = true;
                clsPublic.SplashScreen_End();
            }
            catch (Exception)
            {
                bolReturnOnlineProduct = false;
                throw new Exception();
            }
        }
        /// <summary>
        /// Opens the form with an empty grid and the default title.
        /// </summary>
        public frmSearchRepository()
        {
            InitializeComponent();
            RepositoryList();
        }

        void RepositoryList()
        {
            lblTitr.Text = "جستجوی انبار";
        }
        /// <summary>
        /// Binds a projection of the caller's repositories; its RepositoryID feeds the hidden
        /// clmRepositoryID column that confirm reads.
        /// </summary>
        public frmSearchRepository(List<TblRepository> TblRepositoryList)
        {
            InitializeComponent();
            var tblRepoList = from Repository in TblRepositoryList
                              select new { Repository.RepositoryID, Repository.RepositoryCod, Repository.RepositoryName, Repository.RepositoryMob };
            radGridView1.DataSource = tblRepoList;
            bolSendRepositoryFromOtherPaernt = true;
            lblTitr.Text = "کدام یک از انبارهای ذیل مورد نظر شما است.";
        }

        private void frmSearchRepository_Load(object sender, EventArgs e)
        {
            // clsOption.UnitCount decides how many unit-count columns show. Rows auto-size only
            // when all three are visible. Any other value keeps the designer's column settings.
            if (clsOption.UnitCount == 1)
            {
                radGridView1.AutoSizeRows = false;
                radGridView1.Columns["clmTotalCount2"].IsVisible = false;
                radGridView1.Columns["clmTotalCount3"].IsVisible = false;
            }
            else if (clsOption.UnitCount == 2)
            {
                radGridView1.AutoSizeRows = false;
                radGridView1.Columns["clmTotalCount2"].IsVisible = true;
                radGridView1.Columns["clmTotalCount3"].IsVisible = false;
            }
            else if (clsOption.UnitCount == 3)
            {
                radGridView1.AutoSizeRows = true;
                radGridView1.Columns["clmTotalCount3"].IsVisible = radGridView1.Columns["clmTotalCount2"].IsVisible = true;
            }
        }
        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // The first keystroke after the list constructor restores the default title.
            if (bolSendRepositoryFromOtherPaernt)
            {
                bolSendRepositoryFromOtherPaernt = false;
                RepositoryList();
            }
            // Filters the grid by the search text over the name and phone columns.
            clsSearchWords.Apply(radGridView1, txtSearch.Text, new[] { "clmRepositoryName", "clmRepositoryTel" });
        }


        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // The entity is looked up by clmRepositoryID in the shared local context, not taken
            // from the grid row. An ID that is not found leaves null but still returns OK.
            if (radGridView1.CurrentRow != null && radGridView1.CurrentRow.Cells["clmRepositoryID"].Value != null)
            {
                TblRepositoryInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories
                .Where(pid => (pid.RepositoryID == (Convert.ToInt64(radGridView1.CurrentRow.Cells["clmRepositoryID"].Value.ToString())))).FirstOrDefault();
            }
            else
            {
                // With no current row or no ID, the click acts as exit.
                btnExitJaltelin_Click(sender, null);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            // Clears any earlier pick so Cancel never carries a stale repository.
            TblRepositoryInstance = null;
            DialogResult = DialogResult.Cancel;
        }
        private void radGridView1_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            // Double-click confirms only outside edit mode, so editing a count cannot close the
            // form.
            if (!_Edit_TotalAmount_InRepository)
                btnSaveJaltelin_Click(sender, null);
        }

        private void radGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (!_Edit_TotalAmount_InRepository)
            {
                // Outside edit mode both F2 and Enter confirm. In edit mode only F2 confirms,
                // leaving Enter for cell editing.
                if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Return)
                    btnSaveJaltelin_Click(sender, null);
            }
            else
            {
                if (e.KeyCode == Keys.F2)
                    btnSaveJaltelin_Click(sender, null);
            }
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {

        }

        private void textBox3_TextChanged(object sender, EventArgs e)
        {

        }

        private void textBox4_TextChanged(object sender, EventArgs e)
        {

        }

        private void panel3_Paint(object sender, PaintEventArgs e)
        {

        }

        private void radGridView1_CellBeginEdit(object sender, GridViewCellCancelEventArgs e)
        {
            // Cancels every edit unless the form is in edit mode and the cell belongs to
            // clmTotalCount.
            if (!_Edit_TotalAmount_InRepository || e.Column.Name != "clmTotalCount")
                e.Cancel = true;
        }

        private void radGridView1_CellEndEdit(object sender, GridViewCellEventArgs e)
        {
            if (_Edit_TotalAmount_InRepository)
            {
                // Re-sums every row's non-null count and sets total value = sum × unit price. For
                // example, counts 10 and 5.5 at unit price 20 give 15.5 and 310. Commas are
                // stripped before parsing.
                decimal total = radGridView1.Rows.Where(sm => sm.Cells["clmTotalCount"].Value != null).Sum(sm => decimal.Parse(sm.Cells["clmTotalCount"].Value.ToString()));
                txtTotalCount.Text = total.ToString("##,#.##", clsPublic.farsi_Languege_Culture);
                decimal unitPrice = decimal.Parse(!string.IsNullOrEmpty(txtAvgBuyUnitPrice.Text) ? txtAvgBuyUnitPrice.Text.Replace(",", "").Replace("،", "") : "0");
                txtLastBuyUnitPrice.Text = (total * unitPrice).ToString("##,#.##", clsPublic.farsi_Languege_Culture);
            }
        }

        private void txtAvgBuyUnitPrice_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Recomputes total value from the typed unit price, so count 40 at price 30 gives
            // 1,200.
            if (_Edit_TotalAmount_InRepository)
            {
                decimal total = decimal.Parse(!string.IsNullOrEmpty(txtTotalCount.Text) ? txtTotalCount.Text.Replace(",", "").Replace("،", "") : "0");
                decimal unitPrice = decimal.Parse(!string.IsNullOrEmpty(txtAvgBuyUnitPrice.Text) ? txtAvgBuyUnitPrice.Text.Replace(",", "").Replace("،", "") : "0");

                txtLastBuyUnitPrice.Text = (total * unitPrice).ToString("##,#.##", clsPublic.farsi_Languege_Culture);
            }
        }

        private void txtLastBuyUnitPrice_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Works in the reverse direction: unit price = total value / count.
            if (_Edit_TotalAmount_InRepository)
            {
                decimal total = decimal.Parse(!string.IsNullOrEmpty(txtTotalCount.Text) ? txtTotalCount.Text.Replace(",", "").Replace("،", "") : "0");
                decimal totalPrice = decimal.Parse(!string.IsNullOrEmpty(txtLastBuyUnitPrice.Text) ? txtLastBuyUnitPrice.Text.Replace(",", "").Replace("،", "") : "0");
                // Skipped when the value is not positive or the count is zero, so the unit price
                // keeps its previous text.
                if (totalPrice > 0 && total != 0)
                    txtAvgBuyUnitPrice.Text = (totalPrice / total).ToString("##,#.##", clsPublic.farsi_Languege_Culture);
            }
        }

        private void btnShowProperty_Click(object sender, EventArgs e)
        {
            pnlProductProperty.Visible = !pnlProductProperty.Visible;
            // The arrow image follows the panel's new visibility.
            btnShowProperty.Image = pnlProductProperty.Visible ? BellaVan.Properties.Resources.nav_up_blue : BellaVan.Properties.Resources.nav_down_green;
        }
    }
}
