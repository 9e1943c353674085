/*
 * Loads, checks and prints invoices through two handlers on the partial invoice form. The
 * document-number Validating handler enforces the store's number range, warns about a number
 * reused in a new document, and in edit or view mode reads the stored invoice into the header
 * fields, tax combo, customer selector and grid. Its loading path relies on the form's cancel
 * handler, the inline entry-row helpers, the per-row and invoice-level loaders and
 * ClaculateTotalAmount. The second handler saves the invoice, sets a post-save hook that generates
 * serials, then prints them. Both share form state such as TblInvoiceForEditOrView,
 * lngInvoiceIDForPrint and the form's Tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using SSP1126.PcPos;
using System.Collections.Concurrent;
using Telerik.WinControls.UI;
using Telerik.WinControls.Data;
using Telerik.WinControls.GridView.GroupExpand;
using Telerik.WinControls;
using System.Data.Linq.SqlClient;
using Stimulsoft.Report;
using System.Data.SqlTypes;
using Newtonsoft.Json;
using Telerik.WinControls.Enumerations;
using Stimulsoft.Base;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        private void txtDocumentNumber_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // When the number box is still the active control, nothing is checked.
            if (this.ActiveControl.Equals(sender)) { return; }

            // An empty or zero number skips every check, so an unnumbered document can be left
            // without warnings.
            if (string.IsNullOrEmpty(txtDocumentNumber.Text) || txtDocumentNumber.Text == "0") { return; }

            //اینکه شماره فاکتور باید در محدوده اختصاصی یک فروشگاه باشد چک می شود
            if (_InvoiceType == Invoice_And_PayReceipt_Type.InvoiceSale || _InvoiceType == Invoice_And_PayReceipt_Type.InvoiceBazargardan)
            {
                // The range check runs only for the two invoice types above, and only when each
                // store has its own number range. Both bounds are inclusive: with FactorFrom 1000
                // and FactorTo 1999, 1999 passes and 2000 is rejected.
                if (clsOption.EachStoreUseOwnFactor)
                {
                    if (int.Parse(txtDocumentNumber.Text) < clsPublic.TblStoreInstance.FactorFrom || int.Parse(txtDocumentNumber.Text) > clsPublic.TblStoreInstance.FactorTo)
                    {
                        AppMessageBox.Show(string.Format("شماره فاکتور باید بین {0} تا {1} باشد.", clsPublic.TblStoreInstance.FactorFrom, clsPublic.TblStoreInstance.FactorTo), "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // Cancelling the event keeps focus in the number box until the user enters
                        // a number inside the range.
                        e.Cancel = true;
                        txtDocumentNumber.Focus();
                        return;
                    }
                }
            }

            // In a new document the number is only checked for reuse. The stored invoice is never
            // loaded, and this branch always returns before the total is recalculated.
            if (this.Tag.ToString().ToLower() == Document_Type.New.ToString().ToLower())
            {
                // Only rows with Recycle equal to 1 and the same invoice type count as duplicates.
                // When several match, ordering by descending InvoiceID shows the most recently
                // created one in the prompt.
                TblInvoice TblInvoiceTemp = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(invoiceN => invoiceN.Recycle == 1 && invoiceN.DocumentNumber == long.Parse(txtDocumentNumber.Text) && invoiceN.InvoiceType == (byte)_InvoiceType).OrderByDescending(od => od.InvoiceID).FirstOrDefault();
                if (TblInvoiceTemp != null)
                {
                    DialogResult dlgRes = AppMessageBox.Show(string.Format("شماره فاکتور {0} در تاریخ {1} جهت {2} صادر شده است.آیا با این شماره مجددا فاکتور ثبت میکنید؟", TblInvoiceTemp.DocumentNumber.ToString(), TblInvoiceTemp.InvoiceDate.ToShortDateString(), TblInvoiceTemp.TblCustomer.tblIdentity.IdentityName + " " + TblInvoiceTemp.TblCustomer.CustomerName), "فاکتور تکراری", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    // Answering No puts focus back on the number box without cancelling the event.
                    // Answering Yes keeps the typed number for the new invoice.
                    if (dlgRes == DialogResult.No)
                    {
                        txtDocumentNumber.Focus();
                        this.ActiveControl = txtDocumentNumber;
                        return;
                    }
                }
                return;
            }
            else
            {
                // This branch applies when an invoice is already loaded (non-zero InvoiceID) and
                // the user typed a different number. It asks before switching to the other
                // invoice.
                if (TblInvoiceForEditOrView != null && TblInvoiceForEditOrView.InvoiceID != 0 && !string.IsNullOrEmpty(txtDocumentNumber.Text) && TblInvoiceForEditOrView.DocumentNumber != long.Parse(txtDocumentNumber.Text))
                {
                    TblInvoice TblInvoiceTemp = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(typ => typ.InvoiceType == (byte)_InvoiceType && typ.DocumentNumber == long.Parse(txtDocumentNumber.Text) && typ.Recycle == 1).FirstOrDefault();
                    if (TblInvoiceTemp != null)
                    {
                        DialogResult dlgRes = AppMessageBox.Show(string.Format("شماره فاکتور {0} در تاریخ {1} جهت {2} صادر شده است.آیا میخواهید آن فاکتور را اصلاح کنید؟", TblInvoiceTemp.DocumentNumber.ToString(), TblInvoiceTemp.InvoiceDate.ToShortDateString(), TblInvoiceTemp.TblCustomer.tblIdentity.IdentityName + " " + TblInvoiceTemp.TblCustomer.CustomerName), "شماره فاکتور وارد شده موجود است", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                        if (dlgRes == DialogResult.No)
                        {
                            txtDocumentNumber.Focus();
                            this.ActiveControl = txtDocumentNumber;
                            return;
                        }
                        // The form's cancel handler runs before the new invoice is read, so the
                        // grid and fields are refilled from the state it leaves behind.
                        btnCancelJaltelin_Click(sender, null);
                        TblInvoiceForEditOrView = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(typ => typ.InvoiceType == (byte)_InvoiceType && typ.DocumentNumber == long.Parse(txtDocumentNumber.Text) && typ.Recycle == 1).FirstOrDefault();
                    }
                    else
                    {
                        // If no invoice has the new number, the loaded invoice stays in place and
                        // the typed number is left as entered.
                        return;
                    }
                }
                else
                {
                    // With nothing loaded yet, or the same number retyped, the form is reset and
                    // the invoice with this number is fetched directly without a prompt.
                    btnCancelJaltelin_Click(sender, null);
                    TblInvoiceForEditOrView = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(typ => typ.InvoiceType == (byte)_InvoiceType && typ.DocumentNumber == long.Parse(txtDocumentNumber.Text) && typ.Recycle == 1).FirstOrDefault();
                }

                if (TblInvoiceForEditOrView != null)
                {
                    // Store 1 is exempt from this rule. Any other store, when the option is on,
                    // may not open an invoice from a different StoreID. The number is then cleared
                    // so the foreign invoice is not shown.
                    if (clsOption.EachStoreOnlyEditOwnData && clsPublic.StoreId != 1 && TblInvoiceForEditOrView.StoreID != clsPublic.StoreId)
                    {
                        AppMessageBox.Show("شما اجازه اصلاح و مشاهده فاکتور دیگر فروشگاه ها را ندارید..", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtDocumentNumber.Focus();
                        txtDocumentNumber.Text = "";
                        return;
                    }

                    // The invoice's tax rates come from its first detail whose product has
                    // ProductTypeID 1 and whose city and general tax percents are both positive.
                    // If no detail qualifies, both rates become 0.
                    dclTaxCityPercent = TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == 1 && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault() != null ? TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == 1 && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault().TaxCityPercent : 0;
                    dclTaxPercent = TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == 1 && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault() != null ? TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == 1 && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault().TaxPercent : 0;

                    // The linked payment record is matched by DraftID equal to the invoice ID.
                    // lngPayReceiptIDForPrint stays 0 when there is none.
                    TblAccount TblAccountInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts.Where(did => did.DraftID == TblInvoiceForEditOrView.InvoiceID).FirstOrDefault();
                    if (TblAccountInstance != null)
                    {
                        lngPayReceiptIDForPrint = TblAccountInstance.AccountID;
                    }
                    else
                    {
                        lngPayReceiptIDForPrint = 0;
                    }


                    // Delete is enabled only in edit mode. Viewing an invoice never allows
                    // deletion.
                    if (this.Tag.ToString().ToLower() == Document_Type.Edit.ToString().ToLower())
                    {
                        btnDeleteJaltelin.Enabled = true;
                    }
                    else
                    {
                        btnDeleteJaltelin.Enabled = false;
                    }
                    lngInvoiceIDForPrint = TblInvoiceForEditOrView.InvoiceID;
                    lngChangeFromInvoiceID = TblInvoiceForEditOrView.ChangeFromInvoiceID;
                    txtPrePay.Text = TblInvoiceForEditOrView.PrePay.ToString();
                    txtDescription.Text = TblInvoiceForEditOrView.Description;
                    txtAddress.Text = TblInvoiceForEditOrView.Address;
                    numDiscountPercent.Value = TblInvoiceForEditOrView.DiscountPercent;
                    txtNationalCod.Text = TblInvoiceForEditOrView.NationalCod != null ? TblInvoiceForEditOrView.NationalCod.ToString() : "";
                    txtPostalCod.Text = TblInvoiceForEditOrView.PostalCod != null ? TblInvoiceForEditOrView.PostalCod : "";
                    cmbFactorStatus.SelectedIndex = (int)TblInvoiceForEditOrView.ReceiptAndOtherType;
                    cmbDiscountType.SelectedIndex = (int)TblInvoiceForEditOrView.DiscountType;
                    cmDeliveryType.SelectedValue = (int)TblInvoiceForEditOrView.IsDelivery;
                    txtDiscount.Text = TblInvoiceForEditOrView.DiscountAmount.ToString("#,#.##", clsPublic.farsi_Languege_Culture);
                    txtHamloNaghl.Text = TblInvoiceForEditOrView.Transfer.ToString();
                    txtMob.Text = TblInvoiceForEditOrView.Mob;
                    // The name saved on the invoice wins. Otherwise the name is read from the
                    // customer record.
                    if (!string.IsNullOrEmpty(TblInvoiceForEditOrView.CustomerName))
                    {
                        txtName.Text = TblInvoiceForEditOrView.CustomerName;
                    }
                    else
                    {
                        txtName.Text = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(cid => cid.CustomerID == TblInvoiceForEditOrView.CustomerID).FirstOrDefault().CustomerName;
                    }
                    txtTel.Text = TblInvoiceForEditOrView.Tel;
                    cmbInstaller.SelectedValue = TblInvoiceForEditOrView.InstallerID.GetValueOrDefault();
                    // Without a stored delivery date, the delivery field keeps whatever value it
                    // already held.
                    cmbSalesMan.SelectedValue = TblInvoiceForEditOrView.TblInvoiceDetails.FirstOrDefault().SalesManID;
                    if (TblInvoiceForEditOrView.DeliveryDate.HasValue)
                    {
                        mskDateDelivery.Text = TblInvoiceForEditOrView.DeliveryDate.Value.ToShortDateString();
                        // Going through ToShortDateString and DateTime.Parse drops the time of
                        // day, so only the calendar date reaches English_Date.
                        mskDateDelivery.English_Date = DateTime.Parse(TblInvoiceForEditOrView.DeliveryDate.Value.ToShortDateString());
                    }
                    mskDateSales.Text = TblInvoiceForEditOrView.InvoiceDate.ToShortDateString();
                    mskDateSales.English_Date = DateTime.Parse(TblInvoiceForEditOrView.InvoiceDate.ToShortDateString());

                    // The tax combo is rebuilt only when the invoice's stored rates differ from
                    // the current options. It then offers no tax, the old combined rate, and the
                    // current combined rate. For example, stored 3 and 6 against options 1 and 9
                    // give entries of 9 percent old and 10 percent new.
                    if (TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == 1 && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault() != null)
                    {
                        if (TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == 1 && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault().TaxCityPercent != clsOption.TaxCity || TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == 1 && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault().TaxPercent != clsOption.Tax)
                        {
                            cmbTax.Items.Clear();
                            cmbTax.Items.Add("ندارد");
                            cmbTax.Items.Add("%" + (TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == 1 && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault().TaxCityPercent + TblInvoiceForEditOrView.TblInvoiceDetails.Where(tp => tp.TblProduct.ProductTypeID == 1 && tp.TaxCityPercent > 0 && tp.TaxPercent > 0).FirstOrDefault().TaxPercent).ToString("#,#.##", clsPublic.farsi_Languege_Culture) + " قدیم ");
                            cmbTax.Items.Add("%" + (clsOption.TaxCity + clsOption.Tax).ToString() + " جدید ");
                        }
                    }

                    // The customer selector gets the full customer record, and its code and name
                    // boxes are filled from that record.
                    ucCustomerSelect1.TblCustomerInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(cid => cid.CustomerID == TblInvoiceForEditOrView.CustomerID).FirstOrDefault();
                    ucCustomerSelect1.txtCustomerCod.Text = ucCustomerSelect1.TblCustomerInstance.CustomerCod.ToString();
                    ucCustomerSelect1.txtCustomerName.Text = ucCustomerSelect1.TblCustomerInstance.CustomerName.ToString();
                    txtCustomerCodes.Text = TblInvoiceForEditOrView.CustomerCodes;

                    // Any inline entry rows are removed before the stored lines are added, so
                    // loaded lines cannot land among blank entry rows.
                    if (bolInlineReady)
                        RemoveEntryRows();

                    // Only lines with a positive Quantity or Quantity2 are shown. Lines where both
                    // are zero or less are skipped.
                    foreach (TblInvoiceDetail item in TblInvoiceForEditOrView.TblInvoiceDetails.Where(wh => wh.Quantity > 0 || wh.Quantity2 > 0).ToList())
                    {
                        grdFactor.Rows.AddNew();
                        // Row numbers are 1-based and follow the grid index, so the third row
                        // added shows 3.
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmRowNumber"].Value = grdFactor.Rows[grdFactor.Rows.Count - 1].Index + 1;
                        // Lines whose product has ProductTypeID 2 are shown with the name and
                        // amount columns in red.
                        if (item.TblProduct.ProductTypeID == 2)
                        {
                            grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmProductName"].Style.ForeColor = System.Drawing.Color.Red;
                            grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTotalAmount"].Style.ForeColor = System.Drawing.Color.Red;
                            grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmProductName"].Style.ForeColor = System.Drawing.Color.Red;
                            grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTotalAmountAnTotalTax"].Style.ForeColor = System.Drawing.Color.Red;
                        }
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmFactoryName"].Value = item.TblFactory.FactoryName;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmFactoryID"].Value = item.FactoryID;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTaxCityPercent"].Value = item.TaxCityPercent;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTaxPercent"].Value = item.TaxPercent;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmProductModel"].Value = item.TblProduct.ProductSerial;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmProductName"].Value = item.TblProduct.ProductName;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmRepositoryName"].Value = item.TblRepository.RepositoryName;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmQuantity"].Value = item.Quantity;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmQuantity2"].Value = item.Quantity2;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmQuantity3"].Value = item.Quantity3;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmRowDescription"].Value = item.RowDescription;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmRowDiscountPercent"].Value = item.DiscountPercent;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmRowDiscountAmount"].Value = item.DiscountAmount;

                        // The amount after discount, the tax and the total with tax are worked out
                        // again from the stored line. For example, TotalAmount 1,000,000 with
                        // discount 100,000 and rates 3 plus 6 gives 900,000, then tax 81,000, then
                        // 981,000.
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTotalAmountAfterDsicount"].Value = item.TotalAmount - item.DiscountAmount;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTotalTax"].Value = (item.TotalAmount - item.DiscountAmount) * (item.TaxCityPercent + item.TaxPercent) / 100;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmDateOfTsv"].Value = item.DateOfTsv;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTotalAmountAnTotalTax"].Value = (item.TotalAmount - item.DiscountAmount) + ((item.TotalAmount - item.DiscountAmount) * (item.TaxCityPercent + item.TaxPercent) / 100);
                        //آیمیلها
                        foreach (TblSerialDetail _TblSerialDetail in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.Where(invoiceDetailsId => invoiceDetailsId.InvoiceDetailsID == item.InvoiceDetailsID))
                        {
                            // Each serial is appended with a comma after it, so two serials read
                            // "A,B," including a trailing comma.
                            grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmSerial"].Value += _TblSerialDetail.SerialNumber + ",";
                        }
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmUnitPrice"].Value = item.UnitPrice;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmTotalAmount"].Value = item.TotalAmount;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmProductid"].Value = item.ProductID;
                        // These two loaders run after price, amount and product ID are set, and
                        // they receive the line's InvoiceDetailsID so they can read data saved
                        // against that line.
                        LoadCostSourceOfRow(grdFactor.Rows[grdFactor.Rows.Count - 1], item.InvoiceDetailsID);
                        ApplySavedCustomValues(grdFactor.Rows[grdFactor.Rows.Count - 1], item.InvoiceDetailsID);

                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmRepositoryID"].Value = item.RepositoryID;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmSalesManID"].Value = item.SalesManID;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmSalesManName"].Value = item.TblSalesMan.SalesManName;
                        grdFactor.Rows[grdFactor.Rows.Count - 1].Cells["clmUnit1Name"].Value = item.TblProduct.TblUnit.UnitName;
                    }


                    // Invoice-level values and currency are loaded only after every grid row
                    // exists.
                    LoadInvoiceLevelValues(TblInvoiceForEditOrView.InvoiceID);
                    LoadInvoiceCurrency(TblInvoiceForEditOrView.InvoiceID);

                    // An entry row is added back at the end only when inline entry is ready, the
                    // grid is editable and the form is not in view mode.
                    if (bolInlineReady && !grdFactor.ReadOnly)
                    {
                        if (this.Tag.ToString().ToLower() != Document_Type.View.ToString().ToLower())
                            EnsureEntryRow();
                    }

                }
                else
                {
                    // When the number matches no invoice, a not-found message is shown and the
                    // number is cleared.
                    if (this.Tag.ToString().ToLower() != Document_Type.New.ToString().ToLower())
                    {
                        AppMessageBox.Show("فاکتور مورد نظر پیدا نشد.", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtDocumentNumber.Focus();
                        txtDocumentNumber.Text = "";
                        return;
                    }

                }


                // In view mode the discount, tax and two other panels are disabled so the loaded
                // values cannot be changed.
                if (this.Tag.ToString().ToLower() == Document_Type.View.ToString().ToLower())
                {
                    pnlDiscountInKosoratAndEzafatPanel.Enabled = panel16.Enabled = pnlTaxInpnlKosoratEzafat.Enabled = panel30.Enabled = false;
                }

            }

            // The total is recalculated here, reached only through the edit and view path.
            ClaculateTotalAmount();
        }

        /// <summary>
        /// Saves the invoice and then prints its generated serials. In view mode there is no save,
        /// and the serials of the loaded invoice are printed.
        /// </summary>
        private void btnSaveAndGenrateSerial_Click(object sender, System.EventArgs e)
        {
            // This flag is set before saving and is not reset in this handler.
            bolGenrateSerial = true;
            if (this.Tag.ToString().ToLower() != Document_Type.View.ToString().ToLower())
            {
                // In Ahead mode no post-save serial generation is attached, but the save still
                // runs.
                if (this.Tag.ToString().ToLower() != Document_Type.Ahead.ToString().ToLower())
                    afterInvoiceSaveWork = GenerateSerialsOfInvoice;

                // The finally block clears the post-save hook even if the save throws, so a later
                // ordinary save will not generate serials.
                try { this.btnSaveJaltelin_Click(sender, null); }
                finally { afterInvoiceSaveWork = null; }
            }
            // Printing needs a saved or loaded invoice ID. A zero ID means nothing was saved or
            // loaded, so nothing is printed.
            if (lngInvoiceIDForPrint == 0)
                return;

            PrintGeneratedSerials(sender);
        }
    }
}
