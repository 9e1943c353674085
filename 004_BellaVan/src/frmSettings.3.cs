/*
 * Event handlers for the settings form. On load, stored values from clsOption and from rows in the
 * repository data context are copied into the controls, and any exception during that copy shows a
 * warning and disposes the form. The email editor shares the TblEmailSettingBeforeEdit field: a
 * grid double-click fills it and the editor boxes, and the email-type combo's change handler
 * writes preset SMTP values. Checkbox handlers enable or disable dependent controls, matching the
 * enabled states the load sets at the start. Other handlers list and create financial books, and
 * map F2 to save and Ctrl+F to the search box.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using BellaVan.Classes;

namespace BellaVan
{
    public partial class frmSettings : frmJaltelin
    {
        #region EventHandler.

        /// <summary>
        /// Email types 1 to 3 get a preset SMTP host, port 587 and SSL on; type 4 clears the host,
        /// sets port 0 and turns SSL off so the user enters their own server. Index 0 matches no
        /// branch, so choosing it leaves the boxes unchanged.
        /// </summary>
        private void cmbEmailType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbEmailType.SelectedIndex == 1)
            {
                txtEmailSmtpAddress.Text = "smtp.mail.yahoo.com";
                chkSsl.Checked = true;
                txtEmailPortNumber.Text = "587";
            }
            if (cmbEmailType.SelectedIndex == 2)
            {
                txtEmailSmtpAddress.Text = "smtp.gmail.com";
                txtEmailPortNumber.Text = "587";
                chkSsl.Checked = true;
            }
            if (cmbEmailType.SelectedIndex == 3)
            {
                txtEmailSmtpAddress.Text = "smtp.live.com";
                txtEmailPortNumber.Text = "587";
                chkSsl.Checked = true;
            }
            if (cmbEmailType.SelectedIndex == 4)
            {
                txtEmailSmtpAddress.Text = "";
                txtEmailPortNumber.Text = "0";
                chkSsl.Checked = false;
            }
        }

        private void frmSettings_Load(object sender, EventArgs e)
        {
            // If a totalProduct.txt file is in the startup folder, the admin panel is locked for
            // the whole session.
            if (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "\\totalProduct.txt"))
            {
                pnlAdmin.Enabled = false;
            }

            // This call sits outside the try below, so a failure here does not dispose the form;
            // it handles its own errors.
            LoadFinancialBooks();

            try
            {
                txtAutoBackupPath.Text = clsOption.AutoBackPath;
                txtWallPaperPath.Text = clsOption.WallPaperPath;
                txtShoppingPostalCod.Text = clsOption.StorePostalCod;
                txtShoppingName.Text = clsOption.StoreName;
                txtFax.Text = clsOption.StoreFax;
                txtTel.Text = clsOption.StoreTel;
                txtAddress.Text = clsOption.StoreAddress;
                txtShoppingWebSite.Text = clsOption.StoreWebsite;
                txtShoppingEmail.Text = clsOption.StoreEmail;
                txtShoppingCodes.Text = clsOption.StoreCodes;
                txtStoreSubTitelName.Text = clsOption.StoreNameSubTitle;
                txtNationalCod.Text = clsOption.StoreNationalCod;
                // A null option becomes an empty string rather than reaching the text box.
                txtSmsMassegaeSales.Text = !string.IsNullOrEmpty(clsOption.SmsMessageForSales) ? clsOption.SmsMessageForSales : "";
                txtSmsMassegaInDelivery.Text = !string.IsNullOrEmpty(clsOption.SmsMassegaInDelivery) ? clsOption.SmsMassegaInDelivery : "";

                #region AccountantData

                txtAccName.Text = clsOption.AccName;


                DateTime dt_Now = DateTime.Now;

                // With no stored start date, the fiscal year defaults to January 1 of the current
                // year. The Persian text is then derived from that English date, so the English
                // date must be set first.
                mskSaleMaliAz.English_Date = string.IsNullOrEmpty(clsOption.AccBeaginDate) ? DateTime.Parse(dt_Now.Year.ToString() + "-01-01") : DateTime.Parse(clsOption.AccBeaginDate.ToString());
                mskSaleMaliAz.Text = clsPublic.ConvertEnglishDateToPersianDate(mskSaleMaliAz.English_Date);

                // With no stored end date, DateTime.MaxValue supplies month 12 and day 31, giving
                // December 31 of the current year.
                mskSaleMaliTa.English_Date = !string.IsNullOrEmpty(clsOption.AccEndDate) ? DateTime.Parse(clsOption.AccEndDate.ToString()) : DateTime.Parse(dt_Now.Year.ToString() + "-" + DateTime.MaxValue.Month.ToString() + "-" + DateTime.MaxValue.Day.ToString());
                mskSaleMaliTa.Text = clsPublic.ConvertEnglishDateToPersianDate(mskSaleMaliTa.English_Date);

                #endregion

                #region tax
                mnuTaxCity.Value = clsOption.TaxCity;
                mnuTax.Value = clsOption.Tax;
                #endregion

                #region OnLineSales

                // FirstOrDefault returns null when no option row has this name, so reading
                // OptionValueText then throws and the load falls into the catch below.
                txtServerConnectionStringForTotalProduct.Text = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "ServerConnectionStringForTotalProduct").FirstOrDefault().OptionValueText;

                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "Tax").FirstOrDefault().OptionValueNumber = mnuTax.Value;

                txtInvoiceMessage.Text = clsOption.InvoiceFooterMessage;

                // A customer ID of 0 means none is stored, so the lookup is skipped. An ID whose
                // customer no longer exists leaves the picker empty.
                if (clsOption.CustomerIDForOnlineSales != 0)
                {
                    if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(sr => sr.CustomerID == clsOption.CustomerIDForOnlineSales).FirstOrDefault() != null)
                    {
                        ucCustomerForOnlineSales.TblCustomerInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(sr => sr.CustomerID == clsOption.CustomerIDForOnlineSales).FirstOrDefault();

                        ucCustomerForOnlineSales.txtCustomerCod.Text = ucCustomerForOnlineSales.TblCustomerInstance.CustomerCod.ToString();
                        ucCustomerForOnlineSales.txtCustomerName.Text = ucCustomerForOnlineSales.TblCustomerInstance.CustomerName;
                    }
                }


                #endregion

                #region Tab-Option


                chkCreateUserOnCreateStore.Checked = clsOption.CreateUserOnCreateStore;
                chkEachStoreOnlyEditOwnData.Checked = clsOption.EachStoreOnlyEditOwnData;
                chkEachStoreUseOwnFactor.Checked = clsOption.EachStoreUseOwnFactor;
                chkKasreArzeshAfzodeAzMablagheFiVaNamayesheJodagane.Checked = clsOption.KasreArzeshAfzodeAzablagheFiVaNamayesheJodagane;

                chkRapidSerialEntry.Checked = clsOption.RapidSerialEntry;
                chkShowSerialManagement.Checked = clsOption.ShowSerialManagement;
                chkEnableLoginProductUpdate.Checked = clsOption.EnableLoginProductUpdate;
                chkEnableLoginOnlySerial.Checked = clsOption.EnableLoginOnlySerial;
                chkShowInvoiceTotalDiscount.Checked = clsOption.ShowInvoiceTotalDiscount;
                chkShowInvoiceShipping.Checked = clsOption.ShowInvoiceShipping;
                chkShowInvoicePrePay.Checked = clsOption.ShowInvoicePrePay;
                chkSelectDifferenteFactoryNameForProduct.Checked = clsOption.SelectDifferenteFactoryNameForProduct;
                chkEntryFactorNumberInPayReceipt.Checked = clsOption.EntryFactorNumberInPayReceipt;
                chkShowProductListWithTypeInModelBox.Checked = clsOption.ShowProductListWithTypeInModelBox;
                chkShowPrintDialogInInvoiceSale.Checked = clsOption.ShowPrintDialogInInvoiceSales;
                // The print-count box is editable only when the print dialog is not shown, the
                // same rule the checkbox handler applies later.
                txtInvoiceSalesPrintCount.Enabled = !clsOption.ShowPrintDialogInInvoiceSales;
                txtInvoiceSalesPrintCount.Value = clsOption.InvoiceSalesPrintCount;
                chkSelectRepositoryNameAutomatic.Checked = clsOption.SelectRepositoryNameAutomatic;
                chkShoCustomerNameAndTelInExitSerial.Checked = clsOption.ShoCustomerNameAndTelInExitSerial;
                chkEnabledProductNameInEntry.Checked = clsOption.EnabledProductNameInEntry;
                chkRegardlessFactoryPatternInEntry.Checked = clsOption.RegardlessFactoryPatternInEntry;
                chkSelectTaxInSales.Checked = clsOption.SelectTaxInSales;
                chkSelectDateOfTsvInRowInvoice.Checked = clsOption.SelectDateOfTsvInRowInvoice;
                chkSelectFactroyInProductDefine.Checked = clsOption.SelectFactroyInProductDefine;
                
                cmbSelectSalesManInSales.SelectedIndex = clsOption.SelectSalesManInSales;
                chkClosFormAfterSaveData.Checked = clsOption.ClosFormAfterSaveData;
                chkShowSuccedMessageAfterSaveOdeEdit.Checked = clsOption.ShowSuccedMessageAfterSaveOdeEdit;
                chkSelectInestallerInSales.Checked = clsOption.SelectInestallerInSales;
                chkSelectDateOfDelivery.Checked = clsOption.SelectDateOfDelivery;
                chkSelectCustomerPropertyInSales.Checked = clsOption.SelectCustomerPropertyInSales;
                chkRapidSales.Checked = clsOption.EnabledRapidSales;
                chkEntryFactorNumberSalesByUser.Checked = clsOption.EntryFactorNumberSalesByUser;
                chkEntryFactorNumberBuyeByUser.Checked = clsOption.EntryFactorNumberBuyeByUser;
                chkUseBarCodeDeviceInSales.Checked = clsOption.UseBarCodeDeviceInSales;
                chkUseBarCodeDeviceInBuye.Checked = clsOption.UseBarCodeDeviceInBuye;
                // The stored enum value is cast straight to a combo index, so the enum order and
                // the item order must match.
                cmbCalculateProductDiscountInSalesFromTblProduct.SelectedIndex = (int)clsOption.CalculateProductDiscountInSalesFromTblProduct;

                // The stored unit count is 1-based and the combo is 0-based: a count of 1 selects
                // index 0.
                cmb_UnitCount.SelectedIndex = clsOption.UnitCount - 1;

                #endregion

                #region Email
                // Setting cmbEmailType to 0 raises its change handler, but index 0 matches no
                // branch, so the SMTP boxes stay as they are.
                cmbEmailOperationType.SelectedIndex = cmbSmsCenter.SelectedIndex = cmbEmailType.SelectedIndex = 0;

                // ToList materializes every email setting row, so the grid shows a snapshot and
                // does not track later changes.
                grdEmail.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblEmailSettings.ToList();

                #endregion

                #region Sales
                cmbTypeOfShowUnitPriceInSales.SelectedIndex = clsOption.TypeOfShowUnitPriceInSales;
                chkSelectSerialInInvoice.Checked = clsOption.SelectSerialInInvoice;
                chkSelectDiscountRowInInvoice.Checked = clsOption.SelectDiscountRowInInvoice;

                #endregion

                #region RapidSale
                // The rapid-sale customer is the one whose ID equals the numeric value of the
                // EnabledRapidSales option. A missing option row throws into the catch; a missing
                // customer leaves the instance null.
                cuRapidSalecustomerselect.TblCustomerInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.FirstOrDefault(cid => cid.CustomerID == clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.FirstOrDefault(optname => optname.OptionName == "EnabledRapidSales").OptionValueNumber);

                // Both a null instance and an ID of 0 leave the code and name boxes untouched.
                if (cuRapidSalecustomerselect.TblCustomerInstance != null)
                    if (cuRapidSalecustomerselect.TblCustomerInstance.CustomerID != 0)
                    {
                        cuRapidSalecustomerselect.txtCustomerCod.Text = cuRapidSalecustomerselect.TblCustomerInstance.CustomerCod.ToString();
                        cuRapidSalecustomerselect.txtCustomerName.Text = cuRapidSalecustomerselect.TblCustomerInstance.CustomerName;
                    }

                #endregion

                LoadDefaultCurrencyUnit();

                // The SMS tab shows the stored row; the save writes this tab's boxes back over it.
                tblSms = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSmsSettings.FirstOrDefault();
                if (tblSms != null)
                {
                    // The password box is filled from SmsPassword after passing it through
                    // clsPrinter.ReturnPrinterName.
                    txtSmsPass.Text = BellaVan.Classes.clsPrinter.ReturnPrinterName(tblSms.SmsPassword);
                    txtsmsLineNumber.Text = tblSms.SMSNumber;
                    txtSmsUserName.Text = tblSms.SmsUserName;
                    SelectSmsCenter(tblSms.SmsCenterType);
                }
            }
            catch (Exception q)
            {
                // The exception text is appended to the warning. Dispose then closes the form, so
                // a half-filled form is never shown.
                AppMessageBox.Show("تنظیمات نرم افزار باید بروزرسانی شود." + "\n" + q.Message, "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Dispose();
            }

        }

        /// <summary>
        /// The numeric code in the clmnoeemail column (1 to 4, the same codes as cmbEmailType's
        /// indexes) is turned into a display name in the clmEmailType cell of that row. Any other
        /// value leaves the cell as it is.
        /// </summary>
        private void grdEmail_CellFormatting(object sender, CellFormattingEventArgs e)
        {
            if (e.Column.Name == clmnoeemail.Name)
            {
                if (e.CellElement.Value.ToString() == "2")
                {
                    e.Row.Cells[clmEmailType.Name].Value = "جی میل";
                }
                if (e.CellElement.Value.ToString() == "1")
                {
                    e.Row.Cells[clmEmailType.Name].Value = "یاهو";
                }
                if (e.CellElement.Value.ToString() == "3")
                {
                    e.Row.Cells[clmEmailType.Name].Value = "هات میل";
                }
                if (e.CellElement.Value.ToString() == "4")
                {
                    e.Row.Cells[clmEmailType.Name].Value = "دیگر شرکت ها";
                }
            }
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void grdEmail_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            // Clicks that carry no row are ignored before the ID cell is read.
            if (e.Row == null)
            {
                return;
            }

            // The row's ID cell is parsed as an int and the matching setting is kept in
            // TblEmailSettingBeforeEdit, the shared field that the editor's later steps use.
            TblEmailSettingBeforeEdit = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblEmailSettings.FirstOrDefault(eid => eid.EmailID == int.Parse(e.Row.Cells[clmEmailID.Name].Value.ToString()));

            cmbEmailOperationType.SelectedIndex = 2;

            // The type is set before the other boxes because this raises cmbEmailType's change
            // handler, which writes preset host, port and SSL values. The stored values written
            // next then replace those presets.
            cmbEmailType.SelectedIndex = (int)TblEmailSettingBeforeEdit.EmailType;
            txtEmailDescription.Text = TblEmailSettingBeforeEdit.EmailDescription;
            txtEmailPassword.Text = TblEmailSettingBeforeEdit.EmailPassword;
            txtEmailPortNumber.Text = TblEmailSettingBeforeEdit.EmailPortNumber.ToString();
            txtEmailSmtpAddress.Text = TblEmailSettingBeforeEdit.SmTP.ToString();
            txtEmailUserName.Text = TblEmailSettingBeforeEdit.EmailUserName;
            chkSsl.Checked = TblEmailSettingBeforeEdit.IsSsl;
        }

        private void chkShowPassword_CheckedChanged(object sender, EventArgs e)
        {
            txtEmailPassword.UseSystemPasswordChar = !chkShowPassword.Checked;
        }

        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            // Index 0 in the type combo triggers no preset, so the text boxes cleared below stay
            // empty. The SSL checkbox is not reset.
            cmbEmailType.SelectedIndex = cmbEmailOperationType.SelectedIndex = 0;
            txtEmailDescription.Text = txtEmailPassword.Text = txtEmailPortNumber.Text = txtEmailSmtpAddress.Text = txtEmailUserName.Text = null;
        }

        private void frmSettings_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 saves only while the save button is enabled, and passes null event args to the
            // click handler.
            if (e.KeyCode == Keys.F2 && btnSaveJaltelin.Enabled)
            {
                btnSaveJaltelin_Click(sender, null);
            }

            if (e.KeyCode == Keys.F && e.Control)
            {
                txtSettingsSearch.Focus();
                txtSettingsSearch.SelectAll();
                // SuppressKeyPress stops the F keystroke from reaching the focused search box as
                // typed text.
                e.SuppressKeyPress = true;
            }
        }

        private void chkDeleteEntryAndExitSerial_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking the master option both disables and unchecks the four dependent delete
            // options. Checking it again only re-enables them, so they come back unchecked.
            if (!chkDeleteEntryAndExitSerial.Checked)
            {
                chkDeleteFactory.Enabled = chkDeleteRepository.Enabled = chkDeleteProduct.Enabled = chkDeleteCustomer.Enabled = false;

                chkDeleteFactory.Checked = chkDeleteRepository.Checked = chkDeleteProduct.Checked = chkDeleteCustomer.Checked = false;

                return;
            }

            chkDeleteFactory.Enabled = chkDeleteRepository.Enabled = chkDeleteProduct.Enabled = chkDeleteCustomer.Enabled = true;
        }

        private void LoadFinancialBooks()
        {
            lstFinancialBooks.Items.Clear();
            // For a network connection, the create button is disabled and the list stays empty.
            btnCreateFinancialBook.Enabled = !clsPublic.bolConnectionFromNet;
            if (clsPublic.bolConnectionFromNet)
            {
                return;
            }

            try
            {
                // Each title is the account name, then the fiscal year if present, then the
                // database name in parentheses. The database matching clsPublic.CurrentDBName,
                // compared without case, gets a trailing marker. Example: name X, year Y, database
                // Z gives "X  -  ... Y  (Z)".
                foreach (var book in clsFinancialBook.ListBooks(clsFinancialBook.ServerConnectionString()))
                {
                    string title = book.AccName;
                    if (!string.IsNullOrEmpty(book.FiscalYearName))
                    {
                        title += "  -  سال مالی " + book.FiscalYearName;
                    }
                    title += "  (" + book.DataBaseName + ")";
                    if (string.Equals(book.DataBaseName, clsPublic.CurrentDBName, StringComparison.OrdinalIgnoreCase))
                    {
                        title += "  ← دفتر جاری";
                    }
                    lstFinancialBooks.Items.Add(title);
                }
            }
            catch (Exception ex)
            {
                // On failure, the error text becomes a list item instead of a message box, so the
                // settings form stays usable.
                lstFinancialBooks.Items.Add("فهرست دفترها خوانده نشد: " + ex.Message);
            }
        }

        private void btnCreateFinancialBook_Click(object sender, EventArgs e)
        {
            string createdName;
            // The created name is read inside the using block, before the dialog is disposed. Any
            // result other than OK ends the handler with no changes.
            using (frmFinancialBook dlg = new frmFinancialBook())
            {
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                createdName = dlg.CreatedDatabaseName;
            }

            // The list is reloaded so the new book shows up even if the user declines the restart.
            LoadFinancialBooks();

            if (AppMessageBox.Show("برای کار با دفتر جدید، برنامه باید دوباره اجرا شود و دفتر از فهرست دفترها انتخاب شود." +
                "\n\nبرنامه الان دوباره اجرا شود؟", "دفتر مالی " + createdName, MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The flag on frmMain is set before Application.Restart runs.
                frmMain.bolEndOrRestartProgramFromCode = true;
                Application.Restart();
            }
        }

        #endregion

        private void btnUsers_Click(object sender, EventArgs e)
        {
            // The users form opens modally, so this form waits until it closes.
            new frmUsers().ShowDialog();
        }

        private void txtEmailUserName_TextChanged(object sender, EventArgs e)
        {
            // Every '/' is replaced by '.'. Setting Text inside its own change handler can raise
            // the handler again, but that pass finds no '/' and changes nothing.
            txtEmailUserName.Text = txtEmailUserName.Text.Replace('/', '.');
            // Replacing Text resets the caret, so it is moved back to the end to let typing
            // continue.
            txtEmailUserName.SelectionStart = txtEmailUserName.Text.Length;
        }

        private void chekBox1_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chkShoCustomerNameAndTelInExitSerial_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chkSelectTaxInSales_CheckedChanged(object sender, EventArgs e)
        {
            // Both tax inputs are editable only while tax selection in sales is on.
            mnuTax.Enabled = mnuTaxCity.Enabled = chkSelectTaxInSales.Checked;
        }

        private void btnSelectWallPaperPath_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.Description = "مسیر عکس ها را مشخص نمایید.";
            // The wallpaper path changes only when the folder dialog returns OK.
            if (folderBrowserDialog1.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                txtWallPaperPath.Text = folderBrowserDialog1.SelectedPath.ToString();

            }
        }

        private void chkRapidSales_CheckedChanged(object sender, EventArgs e)
        {
            // The rapid-sale customer picker is usable only while rapid sales is checked.
            cuRapidSalecustomerselect.Enabled = chkRapidSales.Checked;
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        private void label33_Click(object sender, EventArgs e)
        {

        }

        private void chkShowPrintDialogInInvoiceSale_CheckedChanged(object sender, EventArgs e)
        {
            // While the print dialog is shown, the fixed print count is disabled; this mirrors the
            // rule applied at load.
            txtInvoiceSalesPrintCount.Enabled = !chkShowPrintDialogInInvoiceSale.Checked;
        }
    }
}
