/*
 * Turns the entry controls into an invoice grid row and then recomputes the invoice totals.
 * btnAdd_Click checks the inputs, checks stock for the outgoing invoice types, and may strip VAT
 * from the unit price. It then either merges the entry into an existing row (rapid sales) or
 * writes a new or edited row. The row it writes is indexed by int_Selected_Row and carries serials
 * gathered from a frmSerial dialog. ClaculateTotalAmount sums the grid's tax-inclusive column and
 * applies the invoice discount, transport cost and prepayment. TotalPriceProductCalculate fills
 * the row discount, the second-unit quantity and the row total from the quantity and unit price.
 */
using System;
using System.Data;
using System.Data.Linq;
using System.Drawing;
using System.Linq;
using System.Transactions;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using BellaVan;
namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        #region Button Clicks

        // Add void to DataGridView
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Reset on every call, so the flag is true only when this call ends in a rapid-sales
            // merge.
            bolLastAddMerged = false;
            // Checks run in this order: customer, product, repository, then quantity. Each failure
            // shows a warning, focuses the missing input and returns before the grid is touched.
            if (ucCustomerSelect1.TblCustomerInstance == null)
            {
                AppMessageBox.Show("انتخاب نام شخص الزامیست", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                FocusPartyInput();
                return;
            }
            if (ucProductSelect1.TblProductInstance == null)
            {
                AppMessageBox.Show("انتخاب نام کالا الزامیست", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                ucProductSelect1.Select();
                return;
            }

            if (ucRepositorySelect1.TblRepositoryInstance == null)
            {
                AppMessageBox.Show("انتخاب نام انبار الزامیست", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                ucRepositorySelect1.Select();
                return;
            }

            // Both the ASCII comma and the Arabic comma are stripped before parsing, because
            // amounts are shown with farsi culture grouping; "1,250" parses as 1250, and a
            // quantity of zero is rejected.
            if (string.IsNullOrEmpty(txtQuantity.Text) || double.Parse(txtQuantity.Text.Replace(",", "").Replace("،", "")) == 0)
            {
                AppMessageBox.Show("تعداد وارد نشده است", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtQuantity.Select();
                return;
            }
            // The stock check covers sales invoices not converted from another invoice
            // (lngChangeFromInvoiceID is 0), sales returns, purchase returns and repository exits
            // for use.
            if ((_InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.SalesInvoice && lngChangeFromInvoiceID == 0) ||
                _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.SalesReturnInvoice || _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.PurchaseReturnInvoice ||
                _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.RepositoryExitForUse)
            {
                string str;
                var entityTotalProduct = clsPublic.BellaVanRepositorydbmlDataContextInstance.
                    sp_TotalProduct(ucProductSelect1.TblProductInstance.ProductID, ucRepositorySelect1.TblRepositoryInstance == null ? clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault().RepositoryID : ucRepositorySelect1.TblRepositoryInstance.RepositoryID, false);

                // The stored procedure's result is filtered to the selected product and only the
                // first matching row is used.
                var productTotalCount = (from pid in entityTotalProduct where pid.ProductId == ucProductSelect1.TblProductInstance.ProductID select pid).FirstOrDefault();

                // Starts at zero, so a product with no row from the procedure counts as zero
                // stock. It becomes null only when a row exists whose ProductTotalCount is null.
                decimal? decOstanTotal = 0;

                if (productTotalCount != null)
                    decOstanTotal = productTotalCount.ProductTotalCount;

                // A null stock prompts for any product type. A quantity above stock prompts only
                // for ProductTypeID 1: with stock 5 and quantity 8, type 1 asks while type 3 goes
                // on silently.
                if (decOstanTotal == null || (decimal.Parse(txtQuantity.Text.Replace(",", "").Replace("،", "")) > decOstanTotal && ucProductSelect1.TblProductInstance.ProductTypeID == 1))
                {
                    if (decOstanTotal == null)
                    {
                        str = " از این کالا در انبار موجودی نداریم آیا آنرا از انبار خارج میکنید ؟ ";
                    }
                    else
                    {
                        // Zero is written out as "0" because the "#,#.##" format turns zero into
                        // an empty string.
                        if (decOstanTotal.Value != 0)
                            str = string.Format(" کل موجودی {0} در انبار {1} {2} است آیا بیش از موجودی کالا خارج میکنید ؟", ucProductSelect1.TblProductInstance.ProductName, decOstanTotal.Value != 0 ? decOstanTotal.Value.ToString("#,#.##", clsPublic.farsi_Languege_Culture) : "0", ucProductSelect1.TblProductInstance.TblUnit.UnitName);
                        else
                            str = string.Format(" کل موجودی {0} در انبار {1} {2} است آیا بیش از موجودی کالا خارج میکنید ؟", ucProductSelect1.TblProductInstance.ProductName, "0", ucProductSelect1.TblProductInstance.TblUnit.UnitName);
                    }

                    // Any answer other than Yes sends the user back to the quantity with nothing
                    // added.
                    if (AppMessageBox.Show(str, "خروج بیش از موجودی", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
                    {
                        txtQuantity.Select();
                        return;
                    }
                }
            }
            frmSerial frmSerialInstance = null;
            string serialStr = null;

            // Offered only when the option is on and a tax is chosen (index above 0). Cancel
            // aborts the add, and No keeps the price as entered.
            if (clsOption.KasreArzeshAfzodeAzablagheFiVaNamayesheJodagane && cmbTax.SelectedIndex > 0)
            {
                var msg = AppMessageBox.Show("آیا ارزش افزوده از مبلغ فی کسر گردد و ارزش افزوده اتوماتیک حساب شود؟", "کسر ارزش افزوده از مبلغ فی", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button3);
                if (msg == DialogResult.Cancel)
                {
                    txtUnitPrice.Focus();
                    return;
                }
                else if (msg == DialogResult.Yes)
                {
                    // The tax helpers run before the price is reduced. The price then loses (Tax +
                    // TaxCity) percent of itself: 1,000,000 with Tax 9 and TaxCity 0 becomes
                    // 910,000.
                    cmbTax_SelectedIndexChanged(sender, null);
                    TotalPriceProductCalculate();
                    TaxCalCulate();
                    txtUnitPrice.Text = (decimal.Parse(txtUnitPrice.Text.Replace(",", "").Replace("،", "")) - decimal.Parse(txtUnitPrice.Text.Replace(",", "").Replace("،", "")) * (clsOption.Tax + clsOption.TaxCity) / 100).ToString("#,#.##", clsPublic.farsi_Languege_Culture);
                }

            }
            // If ConfirmRowSalePrice returns false, the add stops and focus goes back to the unit
            // price.
            if (!ConfirmRowSalePrice())
            { txtUnitPrice.Select(); return; }

            // RAPID SALES: چند آیتم از یک کالا در یک فاکتور؟ یک ردیف با جمع تعداد.
            // فقط در افزودن تازه (نه ویرایش ردیف)؛ حالت سریالی و کالاهای نوع ۲ و ۴ از ادغام مستثنا می‌شوند.
            if (!bolEditRow && clsOption.EnabledRapidSales)
            {
                // Merging applies only to a fresh add with rapid sales enabled. On a match, the
                // quantities go into that row, the entry is cleared and the method returns before
                // any new row, serial or cell code runs.
                var mergeRow = FindRapidSaleMergeRow(ucProductSelect1.TblProductInstance);
                if (mergeRow != null)
                {
                    MergeIntoExistingRow(mergeRow);
                    bolLastAddMerged = true;
                    btnCancelRow_Click(sender, null);
                    return;
                }
            }

            if (bolEditRow == false)    //Add void
            {

                // A new row is appended and becomes the target. In edit mode int_Selected_Row
                // keeps its current value, so the cell writes below overwrite the edited row.
                grdFactor.Rows.AddNew();

                int_Selected_Row = grdFactor.Rows.Count() - 1;


                // Sales, sales returns and both repository exits open the serial dialog in Khoroj
                // mode. Purchase invoices and purchase returns open it in Vorod mode.
                if (_InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.SalesInvoice ||
                    _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.SalesReturnInvoice ||
                    _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.RepositoryExitForSale ||
                    _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.RepositoryExitForUse)
                    frmSerialInstance = new frmSerial(clsPublic.Serial_Type.Khoroj);

                else if (_InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.PurchaseInvoice ||
                        _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.PurchaseReturnInvoice)
                    frmSerialInstance = new frmSerial(clsPublic.Serial_Type.Vorod);

                // Index 1 is manual serial entry. serialStr first holds whatever rows the dialog
                // already has, each followed by a comma, as in "A1,A2,". It is rebuilt from the
                // dialog's rows only on OK, so a cancelled dialog keeps the earlier string.
                if (cmbSerialOperationType.SelectedIndex == 1) // عمليات سريال به صورت دستي يا مسئول فروش
                {
                    foreach (var row in frmSerialInstance.radGridView1.Rows)
                        serialStr += row.Cells["clmProductSerial"].Value.ToString() + ",";
                    frmSerialInstance.bolInsertSerialFromFrmEntryAndExitSerial = true;
                    frmSerialInstance.lngProductID = ucProductSelect1.TblProductInstance.ProductID;
                    frmSerialInstance.lngRepositoryIDForSerial = ucRepositorySelect1.TblRepositoryInstance.RepositoryID;
                    // int.Parse needs the quantity text to be a plain integer here. The edit path
                    // below rounds instead, so "2.6" there gives 3 serials.
                    frmSerialInstance.SerialCount = int.Parse(txtQuantity.Text);
                    if (frmSerialInstance.ShowDialog() == DialogResult.OK)
                    {
                        serialStr = "";
                        foreach (var row in frmSerialInstance.radGridView1.Rows)
                        {
                            serialStr += row.Cells["clmProductSerial"].Value.ToString() + ",";
                        }
                    }
                }
            }
            else //Editing of void
            {
                // Editing reuses frmSerialInEditOrViewMode, so the serials already attached to the
                // row are preloaded into serialStr and into the dialog.
                if (cmbSerialOperationType.SelectedIndex == 1) // عمليات سريال به صورت دستي يا مسئول فروش
                {
                    foreach (var row in frmSerialInEditOrViewMode.radGridView1.Rows)
                        serialStr += row.Cells["clmProductSerial"].Value.ToString() + ",";
                    frmSerialInEditOrViewMode.bolInsertSerialFromFrmEntryAndExitSerial = true;
                    frmSerialInEditOrViewMode.lngProductID = ucProductSelect1.TblProductInstance.ProductID;
                    frmSerialInEditOrViewMode.lngRepositoryIDForSerial = ucRepositorySelect1.TblRepositoryInstance.RepositoryID;
                    frmSerialInEditOrViewMode.SerialCount = (int)Math.Round(double.Parse(txtQuantity.Text), 0);
                    if (frmSerialInEditOrViewMode.ShowDialog() == DialogResult.OK)
                    {
                        serialStr = "";
                        foreach (var row in frmSerialInEditOrViewMode.radGridView1.Rows)
                        {
                            serialStr += row.Cells["clmProductSerial"].Value.ToString() + ",";
                        }
                    }
                }
            }




            // An empty row discount total, or the text "NaN", counts as 0.
            decimal decDiscountTotal = (string.IsNullOrEmpty(txtRowDiscountTotal.Text) || txtRowDiscountTotal.Text == "NaN" ? decimal.Parse("0") : decimal.Parse(txtRowDiscountTotal.Text.Replace(",", "").Replace("،", "")));
            // Line total = unit price × quantity, with an empty field read as 0: 25,000 × 3 =
            // 75,000.
            decimal decProductTotal = decProductTotal = decimal.Parse(txtUnitPrice.Text == "" ? "0" : txtUnitPrice.Text.Replace(",", "").Replace("،", "")) * decimal.Parse(txtQuantity.Text.Replace(",", "").Replace("،", "") == "" ? "0" : txtQuantity.Text.Replace(",", "").Replace("،", ""));


            // For ProductTypeID 2 the line total is negated and the row is painted red, so a
            // 75,000 line adds −75,000 to the grid sum.
            if (ucProductSelect1.TblProductInstance.ProductTypeID == 2)
            {
                decProductTotal *= -1;
                grdFactor.Rows[int_Selected_Row].Cells[cName].Style.ForeColor = Color.Red;
                grdFactor.Rows[int_Selected_Row].Cells[cTotal].Style.ForeColor = Color.Red;
                grdFactor.Rows[int_Selected_Row].Cells[cName].Style.ForeColor = Color.Red;
                grdFactor.Rows[int_Selected_Row].Cells["clmTotalAmountAnTotalTax"].Style.ForeColor = Color.Red;
            }

            // The tax amount is taken from txtTaxTotal as already computed, with an empty field
            // read as 0.
            decimal decTax = decimal.Parse(!string.IsNullOrEmpty(txtTaxTotal.Text) ? txtTaxTotal.Text.Replace(",", "").Replace("،", "") : "0");

            // The same cell writes serve both new and edited rows, and every value comes from the
            // current entry controls.
            grdFactor.Rows[int_Selected_Row].Cells["clmFactoryName"].Value = cmbFactory.Text.ToString();
            grdFactor.Rows[int_Selected_Row].Cells["clmFactoryID"].Value = cmbFactory.SelectedValue.ToString();
            grdFactor.Rows[int_Selected_Row].Cells["clmUnit1Name"].Value = ucProductSelect1.TblProductInstance.TblUnit.UnitName;
            grdFactor.Rows[int_Selected_Row].Cells["clmSalesManName"].Value = SalesManDisplayName();
            grdFactor.Rows[int_Selected_Row].Cells["clmSalesManID"].Value = int.Parse(cmbSalesMan.SelectedValue.ToString());
            grdFactor.Rows[int_Selected_Row].Cells[cDesc].Value = txtRowDescription.Text;
            // An empty discount percent, "nan" in any case, or its Persian form is stored as 0.
            grdFactor.Rows[int_Selected_Row].Cells[cDiscP].Value = string.IsNullOrEmpty(txtRowDiscountPercent.Text) || txtRowDiscountPercent.Text.ToLower() == "nan" || txtRowDiscountPercent.Text.ToLower() == "ناعدد" ? decimal.Parse("0") : decimal.Parse(txtRowDiscountPercent.Text.Replace(",", "").Replace("،", ""));
            grdFactor.Rows[int_Selected_Row].Cells[cDiscA].Value = decDiscountTotal;
            // The amount after discount is the line total minus the discount total: 75,000 − 5,000
            // = 70,000.
            grdFactor.Rows[int_Selected_Row].Cells["clmTotalAmountAfterDsicount"].Value = decProductTotal - decDiscountTotal;
            grdFactor.Rows[int_Selected_Row].Cells["clmProductId"].Value = ucProductSelect1.TblProductInstance.ProductID;
            grdFactor.Rows[int_Selected_Row].Cells[cModel].Value = ucProductSelect1.TblProductInstance.ProductSerial;
            grdFactor.Rows[int_Selected_Row].Cells[cName].Value = ucProductSelect1.TblProductInstance.ProductName;
            grdFactor.Rows[int_Selected_Row].Cells[cQty].Value = decimal.Parse(txtQuantity.Text == "" ? "0" : txtQuantity.Text.Replace(",", "").Replace("،", ""));
            grdFactor.Rows[int_Selected_Row].Cells[cQty2].Value = decimal.Parse(txtQuantity2.Text == "" ? "0" : txtQuantity2.Text.Replace(",", "").Replace("،", ""));
            grdFactor.Rows[int_Selected_Row].Cells[cQty3].Value = decimal.Parse(txtQuantity3.Text == "" ? "0" : txtQuantity3.Text.Replace(",", "").Replace("،", ""));
            grdFactor.Rows[int_Selected_Row].Cells[cTotal].Value = decProductTotal;
            grdFactor.Rows[int_Selected_Row].Cells[cPrice].Value = decimal.Parse(txtUnitPrice.Text == "" ? "0" : txtUnitPrice.Text.Replace(",", "").Replace("،", ""));
            grdFactor.Rows[int_Selected_Row].Cells["clmRepositoryName"].Value = ucRepositorySelect1.TblRepositoryInstance == null ? clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault().RepositoryName : ucRepositorySelect1.TblRepositoryInstance.RepositoryName;
            grdFactor.Rows[int_Selected_Row].Cells["clmRepositoryID"].Value = ucRepositorySelect1.TblRepositoryInstance == null ? clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault().RepositoryID : ucRepositorySelect1.TblRepositoryInstance.RepositoryID;
            grdFactor.Rows[int_Selected_Row].Cells["clmTotalTax"].Value = decTax;

            // If the settlement date mask holds fewer than 10 characters, the sales date is stored
            // instead.
            grdFactor.Rows[int_Selected_Row].Cells["clmDateOfTsv"].Value = mskTarikheTasvie.Text.Length < 10 ? DateTime.Parse(mskDateSales.Text) : DateTime.Parse(mskTarikheTasvie.Text);
            // The tax-inclusive amount is the line total minus discount plus tax: 75,000 − 5,000 +
            // 6,300 = 76,300. ClaculateTotalAmount sums this column.
            grdFactor.Rows[int_Selected_Row].Cells["clmTotalAmountAnTotalTax"].Value = decProductTotal - decDiscountTotal + decTax;
            grdFactor.Rows[int_Selected_Row].Cells["clmSerial"].Value = serialStr;

            // Tax index 0 stores the string "0" for both rates. Otherwise the configured Tax and
            // TaxCity option values are stored.
            if (cmbTax.SelectedIndex == 0)
            {
                grdFactor.Rows[int_Selected_Row].Cells["clmTaxPercent"].Value = "0";
                grdFactor.Rows[int_Selected_Row].Cells["clmTaxCityPercent"].Value = "0";
            }
            else
            {
                grdFactor.Rows[int_Selected_Row].Cells["clmTaxPercent"].Value = clsOption.Tax;
                grdFactor.Rows[int_Selected_Row].Cells["clmTaxCityPercent"].Value = clsOption.TaxCity;
            }
            // Totals are recomputed from the updated grid before btnCancelRow_Click clears the
            // entry fields for the next item.
            ClaculateTotalAmount();
            btnCancelRow_Click(sender, null);
        }

        // RAPID SALES: اولین ردیف فاکتور که همین کالا را دارد.
        private GridViewRowInfo FindRapidSaleMergeRow(TblProduct product)
        {
            // Returns the first grid row holding the same product id. It returns null for a null
            // product, in serial mode and for product types 2 and 4.
            if (product == null) return null;
            // حالت سریالی: هر ردیف سریال‌های خودش را دارد و ادغام نمی‌شود.
            if (cmbSerialOperationType.SelectedIndex == 1) return null;
            // كالاهای نوع ۲ و ۴ ادغام نمی‌شوند.
            if (product.ProductTypeID == 2 || product.ProductTypeID == 4) return null;
            foreach (var r in grdFactor.Rows)
            {
                // Rows whose product id cell is empty are skipped rather than compared.
                if (r.Cells["clmProductid"].Value == null) continue;
                if (Convert.ToInt64(r.Cells["clmProductid"].Value) != product.ProductID) continue;
                return r;
            }
            return null;
        }

        // RAPID SALES: افزودن تعداد (و تعداد۲/۳) به ردیف موجود، سپس بازمحاسبه مبالغ.
        private void MergeIntoExistingRow(GridViewRowInfo row)
        {
            // The row's quantity always grows by the entered quantity: 2 in the row plus 3 entered
            // gives 5. The second and third quantities are added only when the entered value is
            // positive.
            decimal extraQ2 = ToDec(txtQuantity2.Text), extraQ3 = ToDec(txtQuantity3.Text);
            row.Cells[cQty].Value = ToDec(row.Cells[cQty].Value) + ToDec(txtQuantity.Text);
            if (extraQ2 > 0) row.Cells[cQty2].Value = ToDec(row.Cells[cQty2].Value) + extraQ2;
            if (extraQ3 > 0) row.Cells[cQty3].Value = ToDec(row.Cells[cQty3].Value) + extraQ3;
            // فی جدید فقط در صورت وارد شدن (قابل ویرایش)؛ درصد تخفیف غیرصفر قبلی نگه‌داشته می‌شود.
            decimal newPrice = ToDec(txtUnitPrice.Text);
            // The row price is replaced only by a positive entered price; otherwise the row keeps
            // its old price.
            if (newPrice > 0) row.Cells[cPrice].Value = newPrice;
            decimal discPct = ToDec(row.Cells[cDiscP].Value);
            // A nonzero discount percent already on the row is passed to RecalcRow as cDiscP so it
            // is kept. Otherwise an empty column name is passed.
            RecalcRow(row, discPct > 0 ? cDiscP : "");
        }
        #endregion

        /// <summary>
        /// An empty grid returns at once, leaving the total and remaining text boxes as they were.
        /// </summary>
        private void ClaculateTotalAmount()
        {
            if (grdFactor.Rows.Count() == 0)
                return;
            dclTotalAmount = new decimal();
            // The sum of the tax-inclusive column is evaluated over all rows, and a null result is
            // treated as zero.
            dclgridTotalAmount = (grdFactor.Evaluate("Sum(clmTotalAmountAnTotalTax)", grdFactor.Rows) == null ? decimal.Zero : decimal.Parse(grdFactor.Evaluate("Sum(clmTotalAmountAnTotalTax)", grdFactor.Rows).ToString()));

            dclDiscount = 0;
            dclTotalAmount = dclgridTotalAmount;

            // Discount type 1 is a percent of the grid sum: 10% of 1,000,000 gives 100,000. It is
            // written back with "##.##", which adds no grouping.
            if (cmbDiscountType.SelectedIndex == 1 && numDiscountPercent.Value > 0)//تخفیف درصدی
            {
                dclDiscount = (dclgridTotalAmount * (numDiscountPercent.Value)) / 100;
                txtDiscount.Text = dclDiscount.ToString("##.##", clsPublic.farsi_Languege_Culture);
            }
            else if (cmbDiscountType.SelectedIndex == 2 && !string.IsNullOrEmpty(txtDiscount.Text) || txtDiscount.Text == "0")//تخفیف عددی
                dclDiscount = decimal.Parse(txtDiscount.Text);

            dclTotalAmount = dclTotalAmount - dclDiscount;


            if (numTax.Value > 0) dclTax = (dclTotalAmount * numTax.Value) / 100;//جساب مالیات

            // The transport cost is added only when its field is non-empty and not "0". Both comma
            // kinds are stripped before parsing.
            if (!string.IsNullOrEmpty(txtHamloNaghl.Text) && txtHamloNaghl.Text != "0")
            {
                //تنظیم هزینه حمل و نقل و جابجایی
                dclTransfer = decimal.Parse(txtHamloNaghl.Text.Replace("،", "").Replace(",", ""));
                dclTotalAmount = dclTotalAmount + dclTransfer;
            }

            txtTotalAmount.Text = dclTotalAmount.ToString("#,#.##", clsPublic.farsi_Languege_Culture);
            // Remaining = total − prepayment. The prepayment text is parsed as a long once its
            // separators are removed.
            txtMande.Text = (dclTotalAmount - long.Parse(txtPrePay.Text.Replace("،", "").Replace(",", ""))).ToString("#,#.##", clsPublic.farsi_Languege_Culture);

        }


        #region Others
        /// <summary>
        /// Leaving the unit price refreshes the row total first and the row tax second.
        /// </summary>
        private void txtUnitPrice_Leave(object sender, EventArgs e)
        {
            TotalPriceProductCalculate();
            TaxCalCulate();
        }
        private void TotalPriceProductCalculate()
        {
            double _Quantity, _Price, _TotalPrice;

            #region محسابه  تخفیف کالا
            // Option 2 sets the row discount total to the product's per-unit discount × quantity.
            // Option 1 copies the product's discount percent. Each then runs that box's Validating
            // handler so dependent fields update, while 0 leaves the discount as typed.
            if (clsOption.CalculateProductDiscountInSalesFromTblProduct > 0)
            {
                if (clsOption.CalculateProductDiscountInSalesFromTblProduct == 2)
                {
                    txtRowDiscountTotal.Text = (ucProductSelect1.TblProductInstance.ProductDiscountAmount * decimal.Parse(!string.IsNullOrEmpty(txtQuantity.Text) ? txtQuantity.Text.Replace(",", "").Replace("،", "") : "0")).ToString("##.##", clsPublic.farsi_Languege_Culture);
                    txtRowDiscountTotal_Validating(txtRowDiscountTotal, null);
                }
                else if (clsOption.CalculateProductDiscountInSalesFromTblProduct == 1)
                {
                    txtRowDiscountPercent.Text = (ucProductSelect1.TblProductInstance.ProductDiscountAmountPercent).ToString();
                    txtRowDiscountPercent_Validating(txtRowDiscountPercent, null);
                }
            }
            #endregion

            // An empty quantity or price is read as 0 before the multiplication.
            if (string.IsNullOrEmpty(txtQuantity.Text))
                _Quantity = 0;
            else
                _Quantity = double.Parse(txtQuantity.Text);

            if (string.IsNullOrEmpty(txtUnitPrice.Text))
                _Price = 0;
            else
                _Price = double.Parse(txtUnitPrice.Text);

            //محاسبه تعداد واحد دوم در صورتی كه واحد دوم انتخاب شده باشد
            if (clsOption.UnitCount == 2 && ucProductSelect1.TblProductInstance != null && !string.IsNullOrEmpty(txtQuantity.Text) && txtQuantity.Text != "0")
                if (string.IsNullOrEmpty(txtQuantity2.Text) || txtQuantity2.Text == "0")
                    txtQuantity2.Text = (double.Parse(txtQuantity.Text.Replace(",", "").Replace("،", "")) * (double)(double)ucProductSelect1.TblProductInstance.Unit2Count).ToString();

            // The row total shown is quantity × price, formatted with farsi culture grouping. It
            // is not saved in the grid here.
            _TotalPrice = _Quantity * _Price;
            txtTotalAmountProduct.Text = _TotalPrice.ToString("#,#.##", clsPublic.farsi_Languege_Culture);
        }

        private void txtUnitPrice_TextChanged(object sender, EventArgs e)
        {

        }
        private void txtTotalAmount_Leave(object sender, EventArgs e)
        {


        }
        #endregion
    }
}
