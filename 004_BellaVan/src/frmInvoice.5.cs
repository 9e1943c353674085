/*
 * Holds part of the invoice form: resetting it to a blank invoice, switching the discount inputs,
 * recalculating totals when inputs are validated, numbering grid rows, saving and printing the
 * invoice through Stimulsoft reports, and mapping function keys to actions. The print path starts
 * in button1_Click, which sets the print flags and calls SaveInvoice. SaveInvoice runs the save
 * handler, then reads lngInvoiceIDForPrint and stops when it is zero. Otherwise it renders one
 * report per chosen print design. Afterwards it either disposes the form or calls
 * btnCancelJaltelin_Click, which clears the shared invoice fields, controls and grid so the next
 * invoice can be entered.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Data.Linq;
using Telerik.WinControls.UI;
using BellaVan.Core;
using ObvaVo.Windows.Forms;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        #region Buttons

        /// <summary>
        /// Puts the form back to a blank invoice: flags, tax, discount, currency, customer,
        /// product, text boxes, dates and grid rows are cleared. For the rapid-sale invoice types
        /// it preselects the configured customer. SaveInvoice also calls it, with a null event
        /// argument, when the form stays open after printing.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            bolShowReceipt = false;
            settleWithPayment = false;
            settleInstallment = false;
            dclTaxPercent = dclTaxCityPercent = 0;
            // cmbTax is rebuilt with two entries, a no-tax entry and the combined city and general
            // rate in Persian culture formatting; for example, rates of 6 and 3 give the text %9.
            cmbTax.Items.Clear();
            cmbTax.Items.Add("ندارد");
            cmbTax.Items.Add("%" + (clsOption.TaxCity + clsOption.Tax).ToString("#,#.##", clsPublic.farsi_Languege_Culture));
            BellaVan.Core.Db.ResetShared();
            txtHamloNaghl.Text = "0";
            // Clearing the items drops the selection, so the no-tax entry is selected again only
            // after both entries exist.
            cmbTax.SelectedIndex = 0;
            SelectRepositoryAtumatic();
            bolPrint = false;
            lngInvoiceIDForPrint = 0;
            cmbDiscountType.SelectedIndex = 0;
            lngChangeFromInvoiceID = 0;
            ResetInvoiceLevelValues();
            ResetInvoiceCurrency();
            ucCustomerSelect1.TblCustomerInstance = null;
            // One chained assignment empties every listed text box, because each assignment passes
            // string.Empty on to the one on its left.
            ucCustomerSelect1.txtCustomerCod.Text = txtDescription.Text =
                ucProductSelect1.txtProductName.Text = txtAddress.Text = txtDiscount.Text = txtMob.Text =
                    txtName.Text = txtQuantity.Text = txtQuantity2.Text = txtQuantity3.Text = txtTotalAmountProduct.Text =
                        txtNationalCod.Text = txtPostalCod.Text = txtRowDiscountTotal.Text = txtRowDiscountPercent.Text = txtTedadRozeTasvie.Text = txtRowDescription.Text = txtTel.Text = txtUnitPrice.Text = txtTotalAmount.Text =
                            ucCustomerSelect1.txtCustomerName.Text = string.Empty;
            numDiscountPercent.Value = numTax.Value = 0;
            cmbSerialOperationType.SelectedIndex = 0;
            // These guards matter because setting SelectedIndex to 0 on a combo box with no items
            // throws ArgumentOutOfRangeException.
            if (cmbSalesMan.Items.Count > 0)
            {
                cmbSalesMan.SelectedIndex = 0;
            }
            if (cmbInstaller.Items.Count > 0)
            {
                cmbInstaller.SelectedIndex = 0;
            }
            ucCustomerSelect1.TblCustomerInstance = null;
            ucProductSelect1.TblProductInstance = null;
            // Both date fields get the same default date, and both show it as the short date
            // string of the delivery date.
            mskDateDelivery.English_Date = mskDateSales.English_Date = clsPublic.DefaultInputDate;
            mskDateSales.Text = mskDateDelivery.Text = mskDateDelivery.English_Date.ToShortDateString();
            // A new document number is fetched when the form is opened as an invoice or as a new
            // document, as its load does. The tag is compared without regard to case.
            if (this.Tag != null)
            {
                if (this.Tag.ToString().ToLower() == ObvaVo.Windows.Enumaration.Document_Type.Invoice.ToString().ToLower() ||
                    this.Tag.ToString().ToLower() == ObvaVo.Windows.Enumaration.Document_Type.New.ToString().ToLower())
                {
                    // The number comes from MaxDocumentNumberInvoice for the current _InvoiceType.
                    // With any other tag, for example Return, the current number stays as it is.
                    txtDocumentNumber.Text = clsPublic.MaxDocumentNumberInvoice(_InvoiceType).ToString();
                }
            }
            // Rows are deleted from last to first, at index i - 1. Each deletion then leaves the
            // indexes of the remaining rows unchanged; with three rows, indexes 2, 1 and 0 are
            // removed in turn.
            for (int i = grdFactor.Rows.Count(); i > 0; i--)
            {
                grdFactor.Rows[i - 1].Delete();
            }
            // Records whether focus was already put on the product serial box, so the focus step
            // further down does not move it back to the document start.
            bool rapidSaleReady = false;
            if (_InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.سفارش ||
                _InvoiceType == ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.فروش_سریع)
            {
                // Runs only when rapid sales are enabled and a nonzero customer id is configured.
                // If no customer has that id, FirstOrDefault gives null and the code and name
                // boxes stay empty, but focus still moves to the product box.
                if (clsOption.EnabledRapidSales && clsOption.RapidSaleCustomerID != 0)
                {
                    ucCustomerSelect1.TblCustomerInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(cid => cid.CustomerID == clsOption.RapidSaleCustomerID).FirstOrDefault();
                    if (ucCustomerSelect1.TblCustomerInstance != null)
                    {
                        ucCustomerSelect1.txtCustomerCod.Text = ucCustomerSelect1.TblCustomerInstance.CustomerCod.ToString();
                        ucCustomerSelect1.txtCustomerName.Text = ucCustomerSelect1.TblCustomerInstance.CustomerName.ToString();
                    }
                    this.ActiveControl = this.ucProductSelect1;
                    ucProductSelect1.Focus();
                    ucProductSelect1.txtProductSerial.Focus();
                    rapidSaleReady = true;
                }
            }
            // After clearing we return the cursor to the start of the invoice
            // document so the user can type again; skipped when the action came
            // from the document-number box itself.
            if (!rapidSaleReady && sender is Control && sender != txtDocumentNumber)
            {
                FocusDocStart();
            }
            // After clearing the invoice, the freshly opened row is
            // made available again
            if (bolInlineReady)
            {
                EnsureEntryRow();
            }
        }
        #endregion

        /// <summary>
        /// With exactly one repository row, that repository is bound to the selector, and the
        /// selector and the grid's repository column are hidden and disabled so each row uses it.
        /// With any other count, the selector's ProductID is set to 0 and its code and name boxes
        /// are emptied; Visible and Enabled are not changed in this branch.
        /// </summary>
        private void SelectRepositoryAtumatic()
        {
            // If there is only one repository, we will select it automatically and hide the selector
            if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Count() == 1)
            {
                ucRepositorySelect1.Visible = false;
                grdFactor.Columns["clmRepositoryName"].IsVisible = false;
                ucRepositorySelect1.TblRepositoryInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault();
                ucRepositorySelect1.txtRepositoryName.Text = ucRepositorySelect1.TblRepositoryInstance.RepositoryName;
                ucRepositorySelect1.txtRepositoryCod.Text = ucRepositorySelect1.TblRepositoryInstance.RepositoryCod.ToString();
                ucRepositorySelect1.txtRepositoryCod.Enabled = ucRepositorySelect1.Enabled = false;
            }
            else
            {
                ucRepositorySelect1.ProductID = 0;
                ucRepositorySelect1.txtRepositoryName.Text = ucRepositorySelect1.txtRepositoryCod.Text = "";
            }
        }
        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Index 0 (amount) and index 1 (percent) both disable txtDiscount and set it to "0". Index
        /// 1 also swaps in numDiscountPercent at the same position. Index 2 lets the discount be
        /// typed directly and zeroes the percent. Any other index changes nothing.
        /// </summary>
        private void cmbDiscount_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbDiscountType.SelectedIndex == 0)//مبلغی
            {
                txtDiscount.Enabled = false;
                txtDiscount.Text = "0";
                txtDiscount.Visible = true;
                numDiscountPercent.Visible = false;
            }
            else if (cmbDiscountType.SelectedIndex == 1)//درصدی
            {
                txtDiscount.Enabled = false;
                txtDiscount.Text = "0";
                txtDiscount.Visible = false;
                numDiscountPercent.Visible = true;
                numDiscountPercent.Top = txtDiscount.Top;
                numDiscountPercent.Left = txtDiscount.Left;
            }
            else if (cmbDiscountType.SelectedIndex == 2)
            {
                txtDiscount.Visible = true;
                txtDiscount.Enabled = true;
                numDiscountPercent.Value = 0;
                numDiscountPercent.Visible = false;
            }
        }

        /// <summary>
        /// This handler and the four Validating handlers after it recalculate the invoice totals
        /// when focus leaves a discount, tax or transport field. None of them sets e.Cancel, so
        /// focus always moves on.
        /// </summary>
        private void cmbDiscountType_Validating(object sender, CancelEventArgs e)
        {
            ClaculateTotalAmount();
        }

        private void txtDiscount_Validating(object sender, CancelEventArgs e)
        {
            ClaculateTotalAmount();
        }

        private void numDiscountPercent_Validating(object sender, CancelEventArgs e)
        {
            ClaculateTotalAmount();
        }

        private void numTax_Validating(object sender, CancelEventArgs e)
        {
            ClaculateTotalAmount();
        }

        private void txtHamloNaghl_Validating(object sender, CancelEventArgs e)
        {
            ClaculateTotalAmount();
        }
        private void grdFactor_UserAddingRow(object sender, GridViewRowCancelEventArgs e)
        {

        }

        /// <summary>
        /// Renumbers every row from 1, stored as text in clmRowNumber; three rows get "1", "2" and
        /// "3".
        /// </summary>
        private void grdFactor_CreateRow(object sender, GridViewCreateRowEventArgs e)
        {
            for (int i = 0; i < grdFactor.Rows.Count(); i++)
            {
                grdFactor.Rows[i].Cells["clmRowNumber"].Value = (i + 1).ToString();
            }
        }

        private void grdFactor_UserDeletingRow(object sender, GridViewRowCancelEventArgs e)
        {
        }

        /// <summary>
        /// The same renumbering runs after a deletion, so removing the second of three rows leaves
        /// "1" and "2" with no gap.
        /// </summary>
        private void grdFactor_UserDeletedRow(object sender, GridViewRowEventArgs e)
        {
            for (int i = 0; i < grdFactor.Rows.Count(); i++)
            {
                grdFactor.Rows[i].Cells["clmRowNumber"].Value = (i + 1).ToString();
            }
        }

        /// <summary>
        /// Turns on both the receipt and print flags before saving and printing; SaveInvoice itself
        /// reads neither flag.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            bolShowReceipt = bolPrint = true;
            SaveInvoice(sender);
        }
        /// <summary>
        /// Saves the invoice and then prints it with the designs chosen in frmPrintInvoiceList.
        /// this.Tag is read without a null check, so the form must have a Tag when this runs. The
        /// save handler is skipped for Return documents.
        /// </summary>
        private void SaveInvoice(object sender)
        {
            if (this.Tag.ToString().ToLower() != ObvaVo.Windows.Enumaration.Document_Type.Return.ToString().ToLower())
            {
                btnSaveJaltelin_Click(sender, null);
            }
            // A zero id means there is no saved invoice to print. The method then returns before
            // the dialog and also skips the close or reset step at its end.
            if (lngInvoiceIDForPrint == 0)
            {
                return;
            }
            BellaVan.Definition.frmPrintInvoiceList FRM = new BellaVan.Definition.frmPrintInvoiceList();
            // Without a selected customer, a warning is shown and the method returns. The form is
            // then neither reset nor closed.
            if (ucCustomerSelect1.TblCustomerInstance == null)
            {
                AppMessageBox.Show("انتخاب نام شخص و یا حساب الزامیست.",
                    "عدم انتخاب شخص و یا حساب", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            List<InvoiceFactorDetailsForPrint> invoiceRows = new List<InvoiceFactorDetailsForPrint>();
            Stimulsoft.Report.StiReport stm = new Stimulsoft.Report.StiReport();
            // Cancelling the dialog skips all printing, but the close-or-reset step after this
            // block still runs.
            if (FRM.ShowDialog() != DialogResult.Cancel)
            {
                invoiceRows = clsInvoicePrint.InvoiceRows(clsPublic.BellaVanRepositorydbmlDataContextInstance, lngInvoiceIDForPrint);
                // Loads the payment rows for lngPayReceiptIDForPrint and bytInvoiceType, keeping
                // only rows whose DraftID is greater than zero.
                List<PayReceiptForPrintResult> lstpaytblPayReceiptDetails =
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.PayReceiptForPrint(lngPayReceiptIDForPrint, bytInvoiceType).Where(dr => (dr.DraftID) > 0)
                        .ToList();

                var lstPayReceiptForFrint = new List<BellaVan.Classes.PayReceiptPropertyForFrint>();
                if (lstpaytblPayReceiptDetails != null)
                {
                    long intPrice = 0;
                    foreach (var item in lstpaytblPayReceiptDetails)
                    {
                        // The long cast drops any fractional part of the amount, so 1500.75 is
                        // printed as a Price of 1500.
                        intPrice = long.Parse(Convert.ToString((long)item.Amount.Value).Replace(",", "").Replace("،", ""));
                        lstPayReceiptForFrint.Add(new BellaVan.Classes.PayReceiptPropertyForFrint()
                        {
                            Price = intPrice,
                            PayReceiptTypeName = item.Operation,
                            Description = item.RowDescription
                        });
                    }
                }

                // If no design row in the dialog has a nonzero print count, the current row gets a
                // count of "1", so the selected design prints once. Rows with a null count are
                // ignored, and int.Parse throws on any count that is not numeric.
                if (FRM.grdPreInvoiceList.CurrentRow != null)
                {
                    if (FRM.grdPreInvoiceList.Rows.Where(cl => cl.Cells["clmPrintCount"].Value != null &&
                     int.Parse(cl.Cells["clmPrintCount"].Value.ToString()) != 0).Count() == 0)
                    {
                        FRM.grdPreInvoiceList.CurrentRow.Cells["clmPrintCount"].Value = "1";
                    }
                }

                // One pass runs for each design row with a nonzero count. The Where result is
                // copied with ToList before the loop starts.
                foreach (var Row in FRM.grdPreInvoiceList.Rows.Where(cl => cl.Cells["clmPrintCount"].Value != null &&
                    int.Parse(cl.Cells["clmPrintCount"].Value.ToString()) != 0).ToList())
                {
                    // The same StiReport is reused for each design. Its rendered state is reset
                    // before the design named in clmFile_Index is loaded through
                    // clsInvoiceLayout.EnsureDesignFile.
                    stm.ResetRenderedState();
                    stm.Render(false);
                    stm.Load(clsInvoiceLayout.EnsureDesignFile(Row.Cells["clmFile_Index"].Value.ToString())); // Printing Design : invoice or coil

                    // Invoice rows are handed to the report sorted by RepositoryID, so rows from
                    // the same repository print together.
                    stm.RegBusinessObject("InvoiceFactorDetailsForPrint", "InvoiceFactorDetailsForPrint",
                        invoiceRows.OrderBy(od => od.RepositoryID).ToList());

                    stm.RegBusinessObject("PayReceiptForPrint", "PayReceiptForPrint", lstPayReceiptForFrint);
                    clsInvoicePrint.RegisterLegacySources(
                        stm, clsPublic.BellaVanRepositorydbmlDataContextInstance, lngInvoiceIDForPrint, invoiceRows);


                    // PrePay is typed as Int64, so both Persian and Latin commas are removed from
                    // the typed text first; "1,250,000" becomes "1250000".
                    Stimulsoft.Report.Dictionary.StiVariable stiPrePay =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "PrePay", typeof(Int64),
                        txtPrePay.Text.Replace("،", "").Replace(",", ""), false);
                    Stimulsoft.Report.Dictionary.StiVariable Fax =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "Fax", typeof(String),
                        clsOption.StoreFax, false);
                    Stimulsoft.Report.Dictionary.StiVariable NationalCod =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "NationalCod", typeof(String),
                        clsOption.StoreNationalCod, false);
                    Stimulsoft.Report.Dictionary.StiVariable FactorFooter =
                        new Stimulsoft.Report.Dictionary.StiVariable("Footer", "FactorFooter", typeof(String),
                        clsHafez.FooterWithBeit(lngInvoiceIDForPrint), false);
                    Stimulsoft.Report.Dictionary.StiVariable UnitPrice =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "UnitPrice", typeof(String),
                        clsOption.UnitPrice, false);
                    Stimulsoft.Report.Dictionary.StiVariable StoreName =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreName", typeof(String),
                        clsOption.StoreName, false);
                    Stimulsoft.Report.Dictionary.StiVariable Tel_Fax =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "Tel_Fax", typeof(String),
                        clsOption.StoreTel, false);
                    Stimulsoft.Report.Dictionary.StiVariable StoreAddress =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreAddress", typeof(String),
                        clsOption.StoreAddress, false);
                    Stimulsoft.Report.Dictionary.StiVariable PostalCod =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "PostalCod", typeof(String),
                        clsOption.StorePostalCod, false);
                    Stimulsoft.Report.Dictionary.StiVariable StoreWebSite =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreWebSite", typeof(String),
                        clsOption.StoreWebsite, false);
                    Stimulsoft.Report.Dictionary.StiVariable StoreEmail =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreEmail", typeof(String),
                        clsOption.StoreEmail, false);
                    Stimulsoft.Report.Dictionary.StiVariable StoreFax =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreFax", typeof(String),
                        clsOption.StoreFax, false);
                    Stimulsoft.Report.Dictionary.StiVariable StoreCodes =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreCodes", typeof(String),
                        clsOption.StoreCodes, false);
                    Stimulsoft.Report.Dictionary.StiVariable StoreSubTitle =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreNameSubTitle", typeof(String),
                        clsOption.StoreNameSubTitle, false);
                    // Codes uses txtCustomerCodes when it is neither empty nor "0". Otherwise it
                    // uses the selected customer's Codes when that is set, and an empty string
                    // when it is not.
                    Stimulsoft.Report.Dictionary.StiVariable stiCodes =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "Codes", typeof(string),
                        !string.IsNullOrEmpty(txtCustomerCodes.Text) && txtCustomerCodes.Text != "0" ? txtCustomerCodes.Text :
                        (ucCustomerSelect1.TblCustomerInstance != null && !string.IsNullOrEmpty(ucCustomerSelect1.TblCustomerInstance.Codes)
                            ? ucCustomerSelect1.TblCustomerInstance.Codes : ""), false);
                    Stimulsoft.Report.Dictionary.StiVariable stiInvoiceFooterMessage =
                        new Stimulsoft.Report.Dictionary.StiVariable("Header", "InvoiceFooterMessage", typeof(string),
                        clsOption.InvoiceFooterMessage, false);


                    stm.Dictionary.Variables.Add(stiPrePay);
                    stm.Dictionary.Variables.Add(Fax);
                    stm.Dictionary.Variables.Add(UnitPrice);
                    // Currency variables are added by clsCurrency.AddPrintVariables. The two
                    // HafezBeit footer variables take parts 1 and 2 from clsHafez.BeitField for
                    // the same invoice.
                    clsCurrency.AddPrintVariables(stm, 1, lngInvoiceIDForPrint);
                    stm.Dictionary.Variables.Add(FactorFooter);
                    stm.Dictionary.Variables.Add(new Stimulsoft.Report.Dictionary.StiVariable("Footer", "HafezBeit1", typeof(string),
                        clsHafez.BeitField(lngInvoiceIDForPrint, 1), false));
                    stm.Dictionary.Variables.Add(new Stimulsoft.Report.Dictionary.StiVariable("Footer", "HafezBeit2", typeof(string),
                        clsHafez.BeitField(lngInvoiceIDForPrint, 2), false));
                    stm.Dictionary.Variables.Add(NationalCod);
                    stm.Dictionary.Variables.Add(stiCodes);
                    stm.Dictionary.Variables.Add(StoreSubTitle);
                    stm.Dictionary.Variables.Add(StoreCodes);
                    stm.Dictionary.Variables.Add(StoreFax);
                    stm.Dictionary.Variables.Add(StoreEmail);
                    stm.Dictionary.Variables.Add(PostalCod);
                    stm.Dictionary.Variables.Add(StoreWebSite);
                    stm.Dictionary.Variables.Add(StoreName);
                    stm.Dictionary.Variables.Add(Tel_Fax);
                    stm.Dictionary.Variables.Add(StoreAddress);
                    stm.Dictionary.Variables.Add(stiInvoiceFooterMessage);
                    // Depending on the option, the report is either shown modally as a preview, or
                    // printed directly with no dialog, using the row's print count parsed as a
                    // short for the number of copies.
                    if (clsOption.ShowPrintDialogInInvoiceSales)
                    {
                        stm.Show(this, true);
                    }
                    else
                    {
                        stm.Print(false, short.Parse(Row.Cells["clmPrintCount"].Value.ToString()));
                    }
                }
            }
            // After printing, or after the dialog was cancelled, the form is disposed or returned
            // to a blank invoice, depending on the option.
            if (clsOption.ClosFormAfterSaveData)
            {
                this.Dispose();
            }
            else
            {
                btnCancelJaltelin_Click(sender, null);
            }
        }

        private void txtDiscount_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void numDiscountPercent_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Selects the value's text so that typing replaces it; a value of 12.5 selects its four
        /// characters.
        /// </summary>
        private void numDiscountPercent_Enter(object sender, EventArgs e)
        {
            numDiscountPercent.Focus();
            numDiscountPercent.Select(0, numDiscountPercent.Value.ToString().Length);
        }

        private void numTax_Enter(object sender, EventArgs e)
        {
            numTax.Focus();
            numTax.Select(0, numTax.Value.ToString().Length);
        }

        /// <summary>
        /// Enter acts like Tab here and moves focus to the next control.
        /// </summary>
        private void numTax_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                System.Windows.Forms.SendKeys.Send("{Tab}");
            }
        }
        /// <summary>
        /// Maps function keys to actions. F4 without Alt saves and prints, leaving Alt+F4 to close
        /// the window. F5 and F2 work only while their buttons are enabled, and F6 only while the
        /// bar button is shown. F7 marks the key handled and picks a cost source for the current
        /// row. Each check is independent, but a key press matches at most one.
        /// </summary>
        private void frmInvoice_KeyDown(object sender, KeyEventArgs e)
        {
            if (!e.Alt && e.KeyCode == Keys.F4)
            {
                btnSaveAndPrint_Click(sender, null);
            }
            if (e.KeyCode == Keys.F5 && btnSaveReciptAndPrint.Enabled)
            {
                btnSaveReciptAndPrint_Click(sender, null);
            }
            if (e.KeyCode == Keys.F2 && btnSaveJaltelin.Enabled)
            {
                btnSaveJaltelin_Click(sender, null);
            }
            if (e.KeyCode == Keys.F6 && BarButtonShown(btnSaveAndGenrateSerial))
            {
                btnSaveAndGenrateSerial_Click(sender, null);
            }
            if (e.KeyCode == Keys.F7 && CostSourceEnabled)
            {
                e.Handled = true;
                SelectCostSourceForCurrentRow();
            }
        }
    }
}
