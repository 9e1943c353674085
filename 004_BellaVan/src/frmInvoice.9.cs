/*
 * These are the invoice form's event handlers for filling in a row's price, quantity, discount and
 * tax. When the product selector loses focus on either of the two invoice types checked below, an
 * empty unit price is filled in. The price is the customer's last sale price if there is one,
 * otherwise it comes from the pricing rule set in clsOption. In barcode mode the row is then
 * finished and added with no further input. The row's discount percent and amount are kept in step
 * with each other, and tax uses either the saved invoice's rates or the configured rates. The save
 * buttons set the shared print and receipt flags before calling SaveInvoice.
 */
using System;
using ObvaVo.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Telerik.WinControls.Localization;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Localization;
using Stimulsoft.Report;
using Stimulsoft.Base;
using System.Linq;
using static ObvaVo.Windows.Enumaration;
using Telerik.WinControls;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        /// <summary>
        /// Acts only when a product is selected and the invoice type matches. A unit price the user
        /// typed in is kept, because the box is filled only when it is empty or "0".
        /// </summary>
        private void ucProductSelect1_Leave(object sender, EventArgs e)
        {
            // Both locals hold a looked-up price, and 0 stands for "no earlier row found".
            decimal dclMaxprice = 0;
            decimal Totalprice = 0;
            if (ucProductSelect1.TblProductInstance != null)
            {
                if (_InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_فروش || _InvoiceType == Invoice_And_PayReceipt_Type.فاکتور_پشتیبانی_مصرف)
                {
                    if (string.IsNullOrEmpty(txtUnitPrice.Text) || txtUnitPrice.Text == "0")
                    {
                        #region قیمت واحد را از تنظیمات به فاکتور متصل میکند
                        {
                            // A positive last sale price to this customer wins over the configured
                            // rule. A result of zero or less falls through to the switch.
                            decimal lastDohezSalePrice = this.LastSalePriceToCustomer(ucProductSelect1.TblProductInstance.ProductID);
                            if (lastDohezSalePrice > 0)
                            {
                                txtUnitPrice.Text = lastDohezSalePrice.ToString("##.##", clsPublic.farsi_Languege_Culture);
                            }
                            else
                            {
                                // The option value picks a pricing rule. A value outside 0 to 8
                                // matches no case and leaves the box as it is.
                                switch (clsOption.TypeOfShowUnitPriceInSales)
                                {
                                    case 0: //بدون قیمت
                                        {
                                            txtUnitPrice.Text = "";
                                            break;
                                        }
                                    case 1: //اخرین قیمت فروش-همه فاکتور ها
                                        {
                                            // Takes the newest detail row, by highest
                                            // InvoiceDetailsID, for this product whose invoice has
                                            // type 2. The query runs once for the null check and
                                            // again to read UnitPrice. If there is no row the
                                            // price is 0.
                                            Totalprice = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ucProductSelect1.TblProductInstance.ProductID && inv.TblInvoice.InvoiceType == 2).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault() == null ? 0 : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ucProductSelect1.TblProductInstance.ProductID && inv.TblInvoice.InvoiceType == 2).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault().UnitPrice;
                                            // A price of zero or less is shown as "0", not left
                                            // blank.
                                            txtUnitPrice.Text = Totalprice > decimal.Zero ? txtUnitPrice.Text = Totalprice.ToString("##.##", clsPublic.farsi_Languege_Culture) : "0";
                                            break;
                                        }
                                    case 2: //اخرین قیمت فروش-به مشتری
                                        {
                                            // Works like case 1 but also filters on the selected
                                            // customer. With no customer selected it compares
                                            // against CustomerID 0.
                                            Totalprice = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.TblInvoice.CustomerID == (this.ucCustomerSelect1.TblCustomerInstance == null ? 0 : this.ucCustomerSelect1.TblCustomerInstance.CustomerID) && inv.ProductID == ucProductSelect1.TblProductInstance.ProductID && inv.TblInvoice.InvoiceType == 2).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault() == null ? 0 : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.TblInvoice.CustomerID == (this.ucCustomerSelect1.TblCustomerInstance == null ? 0 : this.ucCustomerSelect1.TblCustomerInstance.CustomerID) && inv.ProductID == ucProductSelect1.TblProductInstance.ProductID && inv.TblInvoice.InvoiceType == 2).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault().UnitPrice;
                                            txtUnitPrice.Text = Totalprice > decimal.Zero ? txtUnitPrice.Text = Totalprice.ToString("##.##", clsPublic.farsi_Languege_Culture) : "0";
                                            break;
                                        }
                                    case 3: //قیمت مصرف
                                        {
                                            // Cases 3 to 6 copy one of the product's fixed price
                                            // fields. With the "##.##" format a zero price becomes
                                            // an empty string, not "0".
                                            txtUnitPrice.Text = ucProductSelect1.TblProductInstance.SingleUnitPrice.ToString("##.##", clsPublic.farsi_Languege_Culture);
                                            break;
                                        }
                                    case 4: //قیمت همکار
                                        {
                                            txtUnitPrice.Text = ucProductSelect1.TblProductInstance.CooperationUnitPrice.ToString("##.##", clsPublic.farsi_Languege_Culture);
                                            break;
                                        }
                                    case 5: //قیمت عمده فروشی
                                        {
                                            txtUnitPrice.Text = ucProductSelect1.TblProductInstance.MajorUnitPrice.ToString("##.##", clsPublic.farsi_Languege_Culture);
                                            break;
                                        }
                                    case 6: //قیمت نمایندگی
                                        {
                                            txtUnitPrice.Text = ucProductSelect1.TblProductInstance.AgencyUnitPrice.ToString("##.##", clsPublic.farsi_Languege_Culture);
                                            break;
                                        }
                                    case 7: //آخرین قیمت خرید+مبلغ فروش به ازای هر عدد
                                        {
                                            // Thousands separators, both "," and the Arabic comma,
                                            // are removed before parsing. This branch is reached
                                            // only when the box is empty or "0", so the test
                                            // passes.
                                            if (double.Parse(string.IsNullOrEmpty(txtUnitPrice.Text) ? "0" : txtUnitPrice.Text.Replace(",", "").Replace("،", "")) == 0)
                                            {
                                                // Newest unit price for this product from a type 1
                                                // invoice, or 0 if there is none.
                                                dclMaxprice = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ucProductSelect1.TblProductInstance.ProductID && inv.TblInvoice.InvoiceType == 1).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault() == null ? 0 : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ucProductSelect1.TblProductInstance.ProductID && inv.TblInvoice.InvoiceType == 1).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault().UnitPrice;
                                                // Adds the product's fixed per-unit amount. For
                                                // example, a last price of 1000 plus
                                                // UnitPriceSalesAmount 200 gives 1200. With no
                                                // earlier row the box shows "0".
                                                txtUnitPrice.Text = dclMaxprice > decimal.Zero ? txtUnitPrice.Text = (dclMaxprice + ucProductSelect1.TblProductInstance.UnitPriceSalesAmount).ToString("##.##", clsPublic.farsi_Languege_Culture) : "0";
                                            }
                                            break;
                                        }
                                    case 8: //آخرین قیمت خرید+درصد سود تعیین شده
                                        {
                                            if (double.Parse(string.IsNullOrEmpty(txtUnitPrice.Text) ? "0" : txtUnitPrice.Text.Replace(",", "").Replace("،", "")) == 0)
                                            {
                                                dclMaxprice = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ucProductSelect1.TblProductInstance.ProductID && inv.TblInvoice.InvoiceType == 1).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault() == null ? 0 : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.Where(inv => inv.ProductID == ucProductSelect1.TblProductInstance.ProductID && inv.TblInvoice.InvoiceType == 1).OrderByDescending(od => od.InvoiceDetailsID).FirstOrDefault().UnitPrice;
                                                // Adds a percentage markup. For example, 1000 at
                                                // UnitPriceSalesPercent 15 gives 150 + 1000 = 1150.
                                                txtUnitPrice.Text = dclMaxprice > decimal.Zero ? txtUnitPrice.Text = ((ucProductSelect1.TblProductInstance.UnitPriceSalesPercent * dclMaxprice / 100) + dclMaxprice).ToString("##.##", clsPublic.farsi_Languege_Culture) : "0";
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                        #endregion
                    }

                    // In barcode mode one scan completes and adds the row, so the repository,
                    // quantity, price and discount are all defaulted here.
                    if (clsOption.UseBarCodeDeviceInSales)
                    {
                        if (ucRepositorySelect1.TblRepositoryInstance == null)
                        {
                            // With no repository chosen, the first repository in the data context
                            // is used. Its code and name are copied into the selector's text boxes
                            // so the display matches.
                            this.ucRepositorySelect1.TblRepositoryInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault();
                            this.ucRepositorySelect1.txtRepositoryCod.Text = this.ucRepositorySelect1.TblRepositoryInstance.RepositoryCod.ToString();
                            this.ucRepositorySelect1.txtRepositoryName.Text = this.ucRepositorySelect1.TblRepositoryInstance.RepositoryName.ToString();
                        }
                        // The quantity defaults to the product's ProductCountInSerial when that is
                        // nonzero. Only the next check then sets it to 1, because it runs only if
                        // the box is still empty or "0".
                        if (string.IsNullOrEmpty(txtQuantity.Text) || txtQuantity.Text == "0")
                        {
                            if (ucProductSelect1.ProductCountInSerial != 0)
                            {
                                this.txtQuantity.Text = ucProductSelect1.ProductCountInSerial.ToString("##.##", clsPublic.farsi_Languege_Culture);
                            }
                        }
                        if (string.IsNullOrEmpty(txtQuantity.Text) || txtQuantity.Text == "0")
                        {
                            if (ucProductSelect1.ProductCountInSerial == 0)
                            {
                                txtQuantity.Text = "1";
                            }
                        }

                        // The handlers are called directly with null event args in a fixed order:
                        // price first, then discount, then add, so the row is added last.
                        this.txtUnitPrice_Leave(sender, null);

                        // Option 2 works out the percent from the discount amount already typed
                        // in. Option 1 works out the amount from the percent. Any other value
                        // leaves the discount as it is.
                        if (clsOption.CalculateProductDiscountInSalesFromTblProduct == 2)
                        {
                            this.txtRowDiscountTotal_Validating(sender, null);
                        }
                        else
                            if (clsOption.CalculateProductDiscountInSalesFromTblProduct == 1)
                            {
                                this.txtRowDiscountPercent_Validating(sender, null);
                            }

                        // Adds the completed row with the same sender and null event args.
                        this.btnAdd_Click(sender, null);
                    }
                }
            }
        }

        private void ucRepositorySelect1_Enter(object sender, EventArgs e)
        {
            // On entry the repository selector gets the current product's ID. If no product is
            // selected, the ProductID it had before stays.
            if (ucProductSelect1.TblProductInstance != null) this.ucRepositorySelect1.ProductID = ucProductSelect1.TblProductInstance.ProductID;
        }

        private void btnSaveAndPrint_Click(object sender, EventArgs e)
        {
            // The print flag is set before SaveInvoice, so the save sees it.
            bolPrint = true;
            this.SaveInvoice(sender);
        }

        public void OpenDocument(long lngDocumentNumber)
        {
            // Focus moves to the grid, then the document number is entered and its validating
            // handler is called with null sender and args so the document loads.
            this.ActiveControl = grdFactor;
            this.txtDocumentNumber.Text = lngDocumentNumber.ToString();
            this.txtDocumentNumber_Validating(null, null);
        }

        public void PrintLoaded()
        {
            // Sets the same print flag as the save-and-print button and saves with the form as
            // sender, for callers outside the form.
            bolPrint = true;
            SaveInvoice(this);
        }
        
        private void btnSaveReciptAndPrint_Click(object sender, EventArgs e)
        {
            // Sets both flags. The failure flag is reset so an earlier failure can't stop this
            // run. If the save sets it to true, the form stays open as it is.
            bolShowReceipt = bolPrint = true;
            bolLastSaveFailed = false;
            SaveInvoice(sender);
            if (bolLastSaveFailed == true) return;
            // After a good save the form is either disposed or reset through the cancel handler,
            // depending on ClosFormAfterSaveData.
            if (clsOption.ClosFormAfterSaveData)
                Dispose();
            else btnCancelJaltelin_Click(sender, null);
        }

        private void txtRowDiscountPercent_Validating(object sender, CancelEventArgs e)
        {
            // Discount amount = row total × percent / 100. For example, 2,000,000 × 5 / 100 =
            // 100,000. Empty boxes count as 0. The result uses grouping and up to four decimals,
            // and "." is then replaced with "/" as the decimal mark.
            txtRowDiscountTotal.Text = (Double.Parse(!string.IsNullOrEmpty(txtTotalAmountProduct.Text) ? txtTotalAmountProduct.Text.Replace(",", "").Replace("،", "") : "0") * Double.Parse(!string.IsNullOrEmpty(txtRowDiscountPercent.Text) ? txtRowDiscountPercent.Text.Replace(",", "").Replace("،", "") : "0") / 100).ToString("#,#.####", clsPublic.farsi_Languege_Culture).Replace(".", "/");
        }

        private void txtRowDiscountTotal_Validating(object sender, CancelEventArgs e)
        {
            // The reverse of the percent handler: percent = amount / row total × 100. For example,
            // 100,000 / 2,000,000 × 100 = 5. It uses the same formatting.
            txtRowDiscountPercent.Text = (Double.Parse(!string.IsNullOrEmpty(txtRowDiscountTotal.Text) ? txtRowDiscountTotal.Text.Replace(",", "").Replace("،", "") : "0") / Double.Parse(!string.IsNullOrEmpty(txtTotalAmountProduct.Text) ? txtTotalAmountProduct.Text.Replace(",", "").Replace("،", "") : "0") * 100).ToString("#,#.####", clsPublic.farsi_Languege_Culture).Replace(".", "/");
        }

        private void cmbTax_SelectedIndexChanged(object sender, EventArgs e)
        {
            TaxCalCulate();
        }

        private void TaxCalCulate()
        {
            // Index 0 means no tax: the total and both stored rates are set to zero, so later code
            // sees no tax.
            if (cmbTax.SelectedIndex == 0)
            {
                txtTaxTotal.Text = "0";
                dclTaxCityPercent = dclTaxPercent = 0;
            }
            else
            {
                // When editing a saved invoice (nonzero InvoiceID) with index 1, the rates come
                // from that invoice's own details, not the current options. The first detail row
                // used is one whose product has the physical-goods type and where both rates are
                // positive. If there is no such row, both rates are 0 and the tax is 0.
                if (TblInvoiceForEditOrView.InvoiceID != 0 && cmbTax.SelectedIndex == 1)
                {
                    // Tax = (row total − row discount) × (TaxPercent + TaxCityPercent) / 100. For
                    // example, (1,000,000 − 100,000) × (6 + 3) / 100 = 81,000. It uses the same
                    // "/" decimal formatting as the discount fields.
                    txtTaxTotal.Text = ((Double.Parse(!string.IsNullOrEmpty(txtTotalAmountProduct.Text) ? txtTotalAmountProduct.Text.Replace(",", "").Replace("،", "") : "0") - Double.Parse(!string.IsNullOrEmpty(txtRowDiscountTotal.Text) ? txtRowDiscountTotal.Text.Replace(",", "").Replace("،", "") : "0")) * ((double)(TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == (int)ObvaVo.Windows.Enumaration.ProductType.کالای_فیزیکی && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault() == null ? 0 : TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == (int)ObvaVo.Windows.Enumaration.ProductType.کالای_فیزیکی && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault().TaxPercent) + (double)(TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == (int)ObvaVo.Windows.Enumaration.ProductType.کالای_فیزیکی && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault() == null ? 0 : TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == (int)ObvaVo.Windows.Enumaration.ProductType.کالای_فیزیکی && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault().TaxCityPercent)) / 100).ToString("#,#.####", clsPublic.farsi_Languege_Culture).Replace(".", "/");
                    dclTaxCityPercent = TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == (int)ObvaVo.Windows.Enumaration.ProductType.کالای_فیزیکی && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault() == null ? 0 : TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == (int)ObvaVo.Windows.Enumaration.ProductType.کالای_فیزیکی && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault().TaxCityPercent;
                    dclTaxPercent = TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == (int)ObvaVo.Windows.Enumaration.ProductType.کالای_فیزیکی && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault() == null ? 0 : TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == (int)ObvaVo.Windows.Enumaration.ProductType.کالای_فیزیکی && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault().TaxPercent;
                }
                else
                {
                    // Used for new invoices and for any index other than 0 and 1. It applies the
                    // same formula with clsOption.Tax + clsOption.TaxCity and stores those two
                    // rates.
                    txtTaxTotal.Text = ((Double.Parse(!string.IsNullOrEmpty(txtTotalAmountProduct.Text) ? txtTotalAmountProduct.Text.Replace(",", "").Replace("،", "") : "0") - Double.Parse(!string.IsNullOrEmpty(txtRowDiscountTotal.Text) ? txtRowDiscountTotal.Text.Replace(",", "").Replace("،", "") : "0")) * (double)(clsOption.Tax + clsOption.TaxCity) / 100).ToString("#,#.####", clsPublic.farsi_Languege_Culture).Replace(".", "/");
                    dclTaxCityPercent = clsOption.TaxCity;
                    dclTaxPercent = clsOption.Tax;
                }
            }
        }

        private void radDateTimePicker1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
        }

        private void radDateTimePicker1_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is turned into a Tab keystroke, so pressing Enter in the date picker moves
            // focus to the next control.
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = false;
                System.Windows.Forms.SendKeys.Send("{TAB}");
            }
        }

        private void radDateTimePicker1_Validating(object sender, CancelEventArgs e)
        {
        }

        private void txtTedadRozeTasvie_Validating(object sender, CancelEventArgs e)
        {
            // More than 50000 days shows a message and cancels validation, which keeps focus in
            // the box. Any other value, including an empty one, recomputes the settlement date.
            if (!string.IsNullOrEmpty(txtTedadRozeTasvie.Text) && double.Parse(txtTedadRozeTasvie.Text) > 50000)
            {
                AppMessageBox.Show("تعداد روز تسویه نمیتواند بیش از پنجاه هزار روز باشد.", "خطا در روز تسویه", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
            }
            else
            {
                TarikheTasvieShow();
            }
        }

        private void TarikheTasvieShow()
        {
            // Settlement date = the sale date's English_Date plus the number of days, shown as a
            // short date string. For example, 30 days from the sale date gives the date 30 days
            // later. An empty box gives the sale date itself.
            this.mskTarikheTasvie.Text = this.mskDateSales.English_Date.AddDays(Convert.ToDouble(!string.IsNullOrEmpty(txtTedadRozeTasvie.Text) ? txtTedadRozeTasvie.Text : "0")).ToShortDateString();
        }

        private void txtQuantity2_Leave(object sender, EventArgs e)
        {
            // Only when the configured UnitCount is 3, a product is selected, both first
            // quantities are nonzero and the third is empty or "0". A value already in the third
            // box is never overwritten.
            if (clsOption.UnitCount == 3)
            {
                if (ucProductSelect1.TblProductInstance != null)
                {
                    if (!string.IsNullOrEmpty(txtQuantity.Text) && !string.IsNullOrEmpty(txtQuantity2.Text) && txtQuantity.Text != "0" && txtQuantity2.Text != "0")
                    {
                        if (string.IsNullOrEmpty(txtQuantity3.Text) || txtQuantity3.Text == "0")
                        {
                            // Third quantity = first × second × the product's Unit3Count. For
                            // example, 2 × 12 × 10 = 240. Separators are removed before parsing.
                            this.txtQuantity3.Text = (Double.Parse(txtQuantity.Text.Replace(",", "").Replace("،", "")) * Double.Parse(txtQuantity2.Text.Replace(",", "").Replace("،", "")) * (double)ucProductSelect1.TblProductInstance.Unit3Count).ToString();
                        }
                    }
                }
            }
        }

        private void txtQuantity1_Leave(object sender, EventArgs e)
        {
        }

        private void btnCustomer_Click(object sender, EventArgs e)
        {
            // Opens the customer form modally, centred on screen, with this form as owner.
            frmCustomer frm = new frmCustomer()
            {
                StartPosition = FormStartPosition.CenterScreen
            };
            frm.ShowDialog(this);
        }

        private void btnProduct_Click(object sender, EventArgs e)
        {
            // Opens the product form modally. Its Owner is set only after the dialog has closed.
            frmProduct frm = new frmProduct();
            frm.ShowDialog(this);
            frm.Owner = this;
        }
    }
}
