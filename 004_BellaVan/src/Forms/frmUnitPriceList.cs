/*
 * Builds a read-only list of candidate unit prices for one product and returns the one the user
 * picks. The two-argument constructor queries the data context for recent invoice prices and the
 * product's stored list prices, and writes each row's amount as a formatted string. The
 * five-argument constructor first runs that constructor, then rebuilds the grid with the caller's
 * current price as row 0 followed only by the non-zero earlier rows. It also attaches red
 * highlighting for prices under the unit cost and can add a box of cost lines. OK, Enter or a
 * double-click closes the form with OK, and the caller then reads SelectedPrice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using ObvaVo;

namespace BellaVan.Forms
{
    public partial class frmUnitPriceList : frmJaltelin
    {
        /// <summary>
        /// Label of the first row built by the below-cost constructor, whose amount is the caller's
        /// current price.
        /// </summary>
        public const string ConfirmCurrentPriceText = "همین قیمت تایید شود";
        /// <summary>
        /// Replaced in the two-argument constructor by the query result, which is null when no
        /// product has the given ID.
        /// </summary>
        private BellaVan.TblProduct tp = new BellaVan.TblProduct();
        /// <summary>
        /// Unit cost used for red highlighting; 0 turns highlighting off, as in every constructor
        /// except the below-cost one when cost viewing is not allowed.
        /// </summary>
        private decimal dclBelowCostUnit = 0;

        public frmUnitPriceList()
        {
            InitializeComponent();
        }

        public frmUnitPriceList(long productID, long customerID)
        {
            InitializeComponent();

            // Every row below depends on this product; when it is null the grid stays empty and
            // the title keeps its designer text.
            tp = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(tps => tps.ProductID == productID).FirstOrDefault();

            foreach (Telerik.WinControls.UI.GridViewRowInfo gvr in grdPriceList.Rows)
            {
                gvr.Delete();
            }

            // Reused for three lookups: the last price to this customer, then twice the last
            // InvoiceType 1 price.
            decimal dclAmountSaleOut = 0;
            decimal dclAmountSaleIn = 0;
            if (tp != null)
            {
                // Latest InvoiceType 2 line for the product by highest detail ID, for any customer
                // and with no Recycle filter; 0 when there is none.
                dclAmountSaleIn = clsPublic.BellaVanRepositorydbmlDataContextInstance.
                    TblInvoiceDetails.
                    Where(inv => inv.ProductID == productID && inv.TblInvoice.InvoiceType==2).
                    OrderByDescending(od=>od.InvoiceDetailsID).
                    FirstOrDefault() == null ? 0 : clsPublic.BellaVanRepositorydbmlDataContextInstance.
                    TblInvoiceDetails.
                    Where(inv => inv.ProductID == productID && inv.TblInvoice.InvoiceType == 2).
                    OrderByDescending(od => od.InvoiceDetailsID).
                    FirstOrDefault().UnitPrice;

                // Each block appends a row and fills the last row by index, so rows appear in
                // exactly the order of these blocks. Amounts are stored as strings, which is why
                // SelectedPrice and the below-cost constructor parse them back through AmountOf.
                grdPriceList.Rows.AddNew();
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceName"].Value = "آخرین فی فروش";
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceAmount"].Value = dclAmountSaleIn > 0 ? dclAmountSaleIn.ToString("##.##", clsPublic.farsi_Languege_Culture) : "0";

                // Same lookup as above, narrowed to this customer and to invoices with Recycle
                // equal to 1.
                dclAmountSaleOut = clsPublic.BellaVanRepositorydbmlDataContextInstance.
                    TblInvoiceDetails.
                    Where(inv => inv.TblInvoice.Recycle == 1 && inv.TblInvoice.CustomerID==customerID && inv.ProductID == productID && inv.TblInvoice.InvoiceType == 2).
                    OrderByDescending(od => od.InvoiceDetailsID).
                    FirstOrDefault() == null ? 0 : clsPublic.BellaVanRepositorydbmlDataContextInstance.
                    TblInvoiceDetails.
                    Where(inv => inv.TblInvoice.Recycle == 1 && inv.TblInvoice.CustomerID == customerID && inv.ProductID == productID && inv.TblInvoice.InvoiceType == 2).
                    OrderByDescending(od => od.InvoiceDetailsID).
                    FirstOrDefault().UnitPrice;
                grdPriceList.Rows.AddNew();
                // A customer ID of 0 keeps the label without a customer name and skips the
                // customer lookup.
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceName"].Value = customerID!=0? "آخرین فروش به " + clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(cid => cid.CustomerID == customerID).FirstOrDefault().CustomerName: "آخرین فروش به";
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceAmount"].Value = dclAmountSaleOut > 0 ? dclAmountSaleOut.ToString("##.##", clsPublic.farsi_Languege_Culture) : "0";

                grdPriceList.Rows.AddNew();
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceName"].Value = "فروش تکی";
                // The four stored list prices use "#,#.##", which groups thousands; zero or
                // negative prices are shown as "0".
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceAmount"].Value = tp.SingleUnitPrice > 0 ? tp.SingleUnitPrice.ToString("#,#.##", clsPublic.farsi_Languege_Culture) : "0";

                grdPriceList.Rows.AddNew();
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceName"].Value = "فروش همکاری";
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceAmount"].Value = tp.CooperationUnitPrice > 0 ? tp.CooperationUnitPrice.ToString("#,#.##", clsPublic.farsi_Languege_Culture) : "0";

                grdPriceList.Rows.AddNew();
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceName"].Value = "فروش عمده";
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceAmount"].Value = tp.MajorUnitPrice > 0 ? tp.MajorUnitPrice.ToString("#,#.##", clsPublic.farsi_Languege_Culture) : "0";

                grdPriceList.Rows.AddNew();
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceName"].Value = "فروش نمایندگی";
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceAmount"].Value = tp.AgencyUnitPrice > 0 ? tp.AgencyUnitPrice.ToString("#,#.##", clsPublic.farsi_Languege_Culture) : "0";

                // Latest InvoiceType 1 price with Recycle equal to 1; the next two rows derive
                // their amounts from it.
                dclAmountSaleOut = clsPublic.BellaVanRepositorydbmlDataContextInstance.
                    TblInvoiceDetails.
                    Where(inv => inv.TblInvoice.Recycle == 1 && inv.ProductID == productID && inv.TblInvoice.InvoiceType == 1).
                    OrderByDescending(od => od.InvoiceDetailsID).
                    FirstOrDefault() == null ? 0 : clsPublic.BellaVanRepositorydbmlDataContextInstance.
                    TblInvoiceDetails.
                    Where(inv => inv.TblInvoice.Recycle == 1 && inv.ProductID == productID && inv.TblInvoice.InvoiceType == 1).
                    OrderByDescending(od => od.InvoiceDetailsID).
                    FirstOrDefault().UnitPrice;

                grdPriceList.Rows.AddNew();
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceName"].Value = "فروش نسبت به آخرین خرید مبلغی";
                // Adds a fixed amount to that price, for example 1000 + UnitPriceSalesAmount 150 =
                // 1150; if no such price exists the row shows "0" instead of the bare markup.
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceAmount"].Value = dclAmountSaleOut > 0 ? (dclAmountSaleOut + tp.UnitPriceSalesAmount).ToString("##.##", clsPublic.farsi_Languege_Culture) : "0";

                dclAmountSaleOut = clsPublic.BellaVanRepositorydbmlDataContextInstance.
                    TblInvoiceDetails.
                    Where(inv => inv.TblInvoice.Recycle == 1 && inv.ProductID == productID && inv.TblInvoice.InvoiceType == 1).
                    OrderByDescending(od => od.InvoiceDetailsID).
                    FirstOrDefault() == null ? 0 : clsPublic.BellaVanRepositorydbmlDataContextInstance.
                    TblInvoiceDetails.
                    Where(inv => inv.TblInvoice.Recycle == 1 && inv.ProductID == productID && inv.TblInvoice.InvoiceType == 1).
                    OrderByDescending(od => od.InvoiceDetailsID).
                    FirstOrDefault().UnitPrice;

                grdPriceList.Rows.AddNew();
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceName"].Value = "فروش نسبت به آخرین خرید درصدی";
                // Adds a percentage of that price, for example UnitPriceSalesPercent 20 on 1000
                // gives 20 * 1000 / 100 + 1000 = 1200.
                grdPriceList.Rows[grdPriceList.Rows.Count() - 1].Cells["clmUnitPriceAmount"].Value = dclAmountSaleOut > 0 ? (tp.UnitPriceSalesPercent * dclAmountSaleOut / 100 + dclAmountSaleOut).ToString("##.##", clsPublic.farsi_Languege_Culture) : "0";


                // Preselecting the first row lets Enter confirm at once; this only runs when the
                // product was found.
                grdPriceList.CurrentRow = grdPriceList.Rows[0];
                grdPriceList.Rows[0].IsSelected = true;
                lblTitr.Text = "قیمت فروش " + tp.ProductName;
            }
        }

        /// <summary>
        /// فروش زیر قیمت خرید. ردیف اول همین قیمت فعلی است و پس از آن قیمت‌های غیرصفر فهرست قبلی می‌آیند.
        /// </summary>
        public frmUnitPriceList(long productID, long customerID, decimal dclCurrentPrice, decimal dclUnitCost,
                                List<Classes.clsSalePriceCheck.CostLine> costs)
            : this(productID, customerID)
        {
            // Running the chained constructor first means the grid already holds the string rows
            // that are collected here.
            var rows = new List<KeyValuePair<string, decimal>>();
            rows.Add(new KeyValuePair<string, decimal>(ConfirmCurrentPriceText, dclCurrentPrice));

            foreach (Telerik.WinControls.UI.GridViewRowInfo old in grdPriceList.Rows)
            {
                // Rows whose amount is "0" or fails to parse are dropped, so only real prices
                // follow the current-price row.
                decimal amount = AmountOf(old.Cells["clmUnitPriceAmount"].Value);
                if (amount > 0)
                    rows.Add(new KeyValuePair<string, decimal>(Convert.ToString(old.Cells["clmUnitPriceName"].Value), amount));
            }

            // After the rebuild the amount cells hold decimals rather than strings; AmountOf
            // accepts both.
            grdPriceList.Rows.Clear();
            foreach (var row in rows)
                grdPriceList.Rows.Add(row.Key, row.Value);

            // Filtering is turned off, which keeps row 0 as the current-price row that the bold
            // formatting relies on.
            grdPriceList.MasterTemplate.EnableFiltering = false;
            // Row 0 always exists here because the current-price row is added even when the
            // product lookup found nothing.
            grdPriceList.CurrentRow = grdPriceList.Rows[0];
            grdPriceList.Rows[0].IsSelected = true;

            // When costs may not be shown, the unit cost is replaced by 0 so that no row turns
            // red.
            dclBelowCostUnit = clsSalePriceCheck.CanSeeCost ? dclUnitCost : 0;
            grdPriceList.CellFormatting += grdPriceList_BelowCostFormatting;

            if (costs != null && costs.Count > 0)
                AddCostBox(costs);

            lblTitr.Text = "فروش زیر قیمت خرید" + (tp != null ? " : " + tp.ProductName : "");
            btnOk.Text = "تایید";
        }

        /// <summary>
        /// Lays the cost lines out two per row in a tinted panel between the header and the grid,
        /// and grows the form so the grid keeps its height.
        /// </summary>
        private void AddCostBox(List<Classes.clsSalePriceCheck.CostLine> costs)
        {
            // Rounds up so an odd count still fits, for example 5 lines give 3 rows and a height
            // of 3 * 28 + 12 = 96.
            int rowsCount = (costs.Count + 1) / 2;

            var table = new TableLayoutPanel();
            table.Dock = DockStyle.Top;
            table.Height = (rowsCount * 28) + 12;
            table.Padding = new Padding(10, 6, 10, 6);
            table.BackColor = Color.FromArgb(254, 243, 199);
            table.RightToLeft = RightToLeft.Yes;
            table.ColumnCount = 2;
            table.RowCount = rowsCount;
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            for (int i = 0; i < rowsCount; i++)
            {
                table.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / rowsCount));
            }

            // Labels fill the two columns in list order; the basis line is bold and gets a suffix,
            // and a line without an amount shows fixed text instead of a number.
            foreach (var cost in costs)
            {
                var label = new Label();
                label.AutoSize = false;
                label.Dock = DockStyle.Fill;
                label.RightToLeft = RightToLeft.Yes;
                label.TextAlign = ContentAlignment.MiddleRight;
                label.ForeColor = Color.FromArgb(146, 64, 14);
                label.Font = new Font("Tahoma", 9.75F, cost.IsBasis ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point, ((byte)(178)));
                label.Text = BellaVan.clsDigits.Convert(cost.Title + " : " + (cost.Amount == null ? "ندارد" : BellaVan.clsNumberDisplay.Format(cost.Amount.Value)) + (cost.IsBasis ? "  (مبنا)" : ""));
                table.Controls.Add(label);
            }

            this.Controls.Add(table);
            // WinForms docks children from the highest index down, so at index 1 the panel docks
            // after the header and before the fill-docked grid at index 0.
            this.Controls.SetChildIndex(table, 1); // زیر هدر، بالای جدول
            this.ClientSize = new Size(this.ClientSize.Width, this.ClientSize.Height + table.Height);
        }

        /// <summary>
        /// مبلغ قیمت انتخاب شده. پارس حتی اگر ستون ناخواسته به فرمت معمول Grid تبدیل شده باشد امن می‌ماند.
        /// </summary>
        public decimal SelectedPrice
        {
            // Returns 0 when no row is current, so a caller cannot tell that case apart from a
            // zero price.
            get
            {
                if (grdPriceList.CurrentRow != null)
                    return AmountOf(grdPriceList.CurrentRow.Cells["clmUnitPriceAmount"].Value);
                return 0;
            }
        }

        /// <summary>
        /// Telerik reuses cell elements while scrolling, so each branch that sets a local color or
        /// font has a matching reset; without the reset, red or bold would move to unrelated rows.
        /// </summary>
        private void grdPriceList_BelowCostFormatting(object sender, Telerik.WinControls.UI.CellFormattingEventArgs e)
        {
            if (e.CellElement == null || e.CellElement.RowInfo == null || e.CellElement.ColumnInfo == null)
                return;

            bool fixedRow = e.CellElement.RowInfo.Index == 0;
            // Only the amount cell turns red, and only when a unit cost is set and the row's
            // parsed amount is below it.
            bool belowCost = dclBelowCostUnit > 0 && e.CellElement.ColumnInfo.Name == "clmUnitPriceAmount" && AmountOf(e.CellElement.RowInfo.Cells["clmUnitPriceAmount"].Value) < dclBelowCostUnit;

            if (belowCost)
                e.CellElement.ForeColor = Color.FromArgb(185, 28, 28);
            else
                e.CellElement.ResetValue(Telerik.WinControls.VisualElement.ForeColorProperty, Telerik.WinControls.ValueResetFlags.Local);

            // Row 0 is bolded in both columns to mark the current-price row.
            if (fixedRow)
                e.CellElement.Font = new Font(grdPriceList.Font, FontStyle.Bold);
            else
                e.CellElement.ResetValue(Telerik.WinControls.VisualElement.FontProperty, Telerik.WinControls.ValueResetFlags.Local);
        }

        /// <summary>
        /// Turns a cell value into a decimal. Null gives 0 and a decimal is returned unchanged;
        /// other values are read as text.
        /// </summary>
        private static decimal AmountOf(object value)
        {
            if (value == null)
                return 0;
            if (value is decimal)
                return (decimal)value;

            // Strips the comma, the Arabic comma and the Arabic thousands separator, so "1,250.5"
            // becomes "1250.5" before parsing.
            string amount = Convert.ToString(value).Replace(",", "").Replace("،", "").Replace("٬", "").Trim();
            decimal result;
            // Tries the current culture first, then the invariant culture; text that parses in
            // neither gives 0.
            if (decimal.TryParse(amount, out result)
                || decimal.TryParse(amount, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out result))
                return result;
            return 0;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a modal form; the caller then reads SelectedPrice.
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void grdPriceList_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void frmUnitPriceList_Shown(object sender, EventArgs e)
        {
            grdPriceList.Focus();
        }

        private void grdPriceList_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Enter is caught here because the grid has focus from the Shown handler; it confirms
            // the current row like the OK button.
            if (e.KeyCode == Keys.Enter)
                btnOk_Click(sender, null);
        }
    }
}
