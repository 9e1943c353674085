/*
 * Handles the settings form's save button: it checks the email fields, then stages email, SMS and
 * option values in the shared data context and commits them with one SubmitChanges. Validation
 * messages pile up in one string, and saving goes ahead only if that string still equals its
 * starting header. Option values are written by looking up TblOptions rows by name and setting
 * their text, boolean or number fields from the matching controls. After a successful commit,
 * shared state and clsOption are reloaded and open frmMain2 windows are refreshed. A chain of Save
 * helpers then runs before the confirmation box. If validation fails, nothing is staged and the
 * collected messages are shown instead.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;
using Telerik.WinControls.UI;

namespace BellaVan
{
    public partial class frmSettings : frmJaltelin
    {
        /// <summary>
        /// دکمه ذخیره برای اطلاعات تنظیمات 
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // Seeds the result with a fixed header. Each failed check appends a newline plus a
            // message, so the save passes only if this text is left exactly as it is, which the
            // equality test below checks.
            var strResult = "اطلاعات ذخیره نشد مشکل در :";

            // The email fields are checked only when an item past the first is chosen in
            // cmbEmailOperationType; with index 0 this block is skipped, and no email record is
            // built further down.
            if (cmbEmailOperationType.SelectedIndex > 0)
            {
                // A SelectedIndex of -1 (nothing selected) and 0 both count as missing here.
                if ((cmbEmailType.SelectedIndex) <= 0)
                {
                    strResult += "\nنوع ایمیل را انتخاب نمایید.";
                }

                // Only empty text is caught; text made only of spaces passes this check.
                if (string.IsNullOrEmpty(txtEmailSmtpAddress.Text))
                {
                    strResult += "\nآدرس اس ام تی پی وارد نشده است.";
                }

                // Only the exact text "0" is rejected by this check; the text is later turned into
                // the stored port number with int.Parse.
                if (txtEmailPortNumber.Text == @"0")
                {
                    strResult += "\nشماره پورت ایمیل وارد نشده است.";
                }

                if (string.IsNullOrEmpty(txtEmailUserName.Text))
                {
                    strResult += "\nنام کاربر ایمیل وارد نشده است.";
                }

                if (string.IsNullOrEmpty(txtEmailPassword.Text))
                {
                    strResult += "\nکلمه عبور ایمیل وارد نشده است.";
                }
            }

            // Appends whatever ValidateMyEmailSettings returns, even when the first email block
            // was skipped; any text it adds makes the header comparison fail and blocks the whole
            // save.
            strResult += ValidateMyEmailSettings();

            // True only when no check appended anything, for example when all five email checks
            // pass and ValidateMyEmailSettings adds no text.
            if (strResult == @"اطلاعات ذخیره نشد مشکل در :")
            {
                #region EmailSetting

                // Both combos must be off index 0 before an email record is built; the form values
                // are first gathered into a fresh TblEmailSetting.
                if (cmbEmailOperationType.SelectedIndex != 0 && cmbEmailType.SelectedIndex != 0)
                {
                    // EmailType stores the combo's position as a byte, so the item order in
                    // cmbEmailType defines the stored codes.
                    var emailSetting = new TblEmailSetting
                    {
                        EmailDescription = txtEmailDescription.Text,
                        EmailPassword = txtEmailPassword.Text,
                        EmailPortNumber = int.Parse(txtEmailPortNumber.Text),
                        EmailType = (byte)cmbEmailType.SelectedIndex,
                        EmailUserName = txtEmailUserName.Text,
                        IsSsl = chkSsl.Checked,
                        SmTP = txtEmailSmtpAddress.Text
                    };

                    // A new row is queued for insert only when no record was loaded for editing
                    // and the operation combo is on index 1. In every other case the values are
                    // copied field by field onto TblEmailSettingBeforeEdit, and the fresh object
                    // serves only to carry them.
                    if (TblEmailSettingBeforeEdit == null && cmbEmailOperationType.SelectedIndex == 1)
                    {
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblEmailSettings.InsertOnSubmit(emailSetting);
                    }
                    else
                    {
                        TblEmailSettingBeforeEdit.EmailDescription = emailSetting.EmailDescription;
                        TblEmailSettingBeforeEdit.EmailPassword = emailSetting.EmailPassword;
                        TblEmailSettingBeforeEdit.EmailPortNumber = emailSetting.EmailPortNumber;
                        TblEmailSettingBeforeEdit.EmailType = emailSetting.EmailType;
                        TblEmailSettingBeforeEdit.EmailUserName = emailSetting.EmailUserName;
                        TblEmailSettingBeforeEdit.IsSsl = emailSetting.IsSsl;
                        TblEmailSettingBeforeEdit.SmTP = emailSetting.SmTP;
                    }
                }

                #endregion EmailSetting

                #region SmsSetting
                // Loads the first TblSmsSettings row into the tblSms field; only that first row is
                // used, and when the table is empty a new row is built from the form.
                tblSms = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSmsSettings.FirstOrDefault();

                if (tblSms == null)
                {
                    // SmsCenterType comes from SelectedSmsCenterCode, and the password text passes
                    // through clsPrinter.SavePrinterName before storage, the same as in the update
                    // branch.
                    tblSms = new TblSmsSetting
                    {
                        SmsCenterType = SelectedSmsCenterCode(),
                        SMSNumber = txtsmsLineNumber.Text,
                        SmsPassword = Classes.clsPrinter.SavePrinterName(txtSmsPass.Text),
                        SmsUserName = txtSmsUserName.Text
                    };
                    // Only queued here; the insert reaches the database with the SubmitChanges
                    // further down.
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSmsSettings.InsertOnSubmit(tblSms);
                }
                else
                {
                    // Each of these four lines queries the first row again. Under LINQ to SQL
                    // identity tracking that query yields the same tracked row, so the values set
                    // here go out with the later SubmitChanges.
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSmsSettings.FirstOrDefault().SmsCenterType = SelectedSmsCenterCode();
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSmsSettings.FirstOrDefault().SMSNumber = txtsmsLineNumber.Text;
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSmsSettings.FirstOrDefault().SmsPassword = Classes.clsPrinter.SavePrinterName(txtSmsPass.Text);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSmsSettings.FirstOrDefault().SmsUserName = txtSmsUserName.Text;
                }

                #endregion SmsSetting

                #region Option(Variable)

                #region Shopping

                // From here on, each option is set by finding the TblOptions row whose OptionName
                // equals the given string. The code relies on each named row already existing, and
                // the strings must match the stored names exactly, spelling included.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "ServerConnectionStringForTotalProduct").FirstOrDefault().OptionValueText = txtServerConnectionStringForTotalProduct.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "SmsMassegaInSales").FirstOrDefault().OptionValueText = txtSmsMassegaeSales.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "SmsMassegaInDelivery").FirstOrDefault().OptionValueText = txtSmsMassegaInDelivery.Text;

                #region shomare hesab bank ha dar variable ha save mishavad
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "AccName").FirstOrDefault().OptionValueText = txtAccName.Text;
                #endregion

                // The fiscal year bounds are stored as text from English_Date.ToShortDateString,
                // so the stored format follows the current culture of the machine that saves.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "AccBeaginDate").FirstOrDefault().OptionValueText = mskSaleMaliAz.English_Date.ToShortDateString();
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "AccEndDate").FirstOrDefault().OptionValueText = mskSaleMaliTa.English_Date.ToShortDateString();
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "EntryFactorNumberSalesByUser").FirstOrDefault().OptionValueBoolean = chkEntryFactorNumberSalesByUser.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "EntryFactorNumberBuyeByUser").FirstOrDefault().OptionValueBoolean = chkEntryFactorNumberBuyeByUser.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "ClosFormAfterSaveData").FirstOrDefault().OptionValueBoolean = chkClosFormAfterSaveData.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "KasreArzeshAfzodeAzablagheFiVaNamayesheJodagane").FirstOrDefault().OptionValueBoolean = chkKasreArzeshAfzodeAzMablagheFiVaNamayesheJodagane.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "RapidSerialEntry").FirstOrDefault().OptionValueBoolean = chkRapidSerialEntry.Checked;
                // These six flags are set through clsOption properties rather than through a
                // TblOptions lookup in this method.
                clsOption.ShowSerialManagement = chkShowSerialManagement.Checked;
                clsOption.EnableLoginProductUpdate = chkEnableLoginProductUpdate.Checked;
                clsOption.EnableLoginOnlySerial = chkEnableLoginOnlySerial.Checked;
                clsOption.ShowInvoiceTotalDiscount = chkShowInvoiceTotalDiscount.Checked;
                clsOption.ShowInvoiceShipping = chkShowInvoiceShipping.Checked;
                clsOption.ShowInvoicePrePay = chkShowInvoicePrePay.Checked;
                // The store identity fields are saved as plain text exactly as typed, with no
                // checks on format.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "StoreNationalCod").FirstOrDefault().OptionValueText = txtNationalCod.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "StoreNamesubTitle").FirstOrDefault().OptionValueText = txtStoreSubTitelName.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "StoreWebsite").FirstOrDefault().OptionValueText = txtShoppingWebSite.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "StorePostalCod").FirstOrDefault().OptionValueText = txtShoppingPostalCod.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "StoreName").FirstOrDefault().OptionValueText = txtShoppingName.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "WallPaperPath").FirstOrDefault().OptionValueText = txtWallPaperPath.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "AutoBackPath").FirstOrDefault().OptionValueText = txtAutoBackupPath.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "StoreFax").FirstOrDefault().OptionValueText = txtFax.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "StoreTel").FirstOrDefault().OptionValueText = txtTel.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "StoreAddress").FirstOrDefault().OptionValueText = txtAddress.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "StoreEmail").FirstOrDefault().OptionValueText = txtShoppingEmail.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "StoreCodes").FirstOrDefault().OptionValueText = txtShoppingCodes.Text;
                // The ShowPrintDialogInInvoiceSales row holds two values: the checkbox goes into
                // its boolean field and the print count into its number field.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "ShowPrintDialogInInvoiceSales").FirstOrDefault().OptionValueBoolean = chkShowPrintDialogInInvoiceSale.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "ShowPrintDialogInInvoiceSales").FirstOrDefault().OptionValueNumber = txtInvoiceSalesPrintCount.Value;
                // Combo positions are stored as numbers, so reordering the items in
                // cmbTypeOfShowUnitPriceInSales changes what saved values mean; the same holds for
                // the other SelectedIndex assignments below.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "TypeOfShowUnitPriceInSales").FirstOrDefault().OptionValueNumber = cmbTypeOfShowUnitPriceInSales.SelectedIndex;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "SelectFactroyInProductDefine").FirstOrDefault().OptionValueBoolean = chkSelectFactroyInProductDefine.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "SelectTaxInSales").FirstOrDefault().OptionValueBoolean = chkSelectTaxInSales.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "EntryFactorNumberInPayReceipt").FirstOrDefault().OptionValueBoolean = chkEntryFactorNumberInPayReceipt.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "ShowProductListWithTypeInModelBox").FirstOrDefault().OptionValueBoolean = chkShowProductListWithTypeInModelBox.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "InvoiceFooterMessage").FirstOrDefault().OptionValueText = txtInvoiceMessage.Text;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "SelectDifferenteFactoryNameForProduct").FirstOrDefault().OptionValueBoolean = chkSelectDifferenteFactoryNameForProduct.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "EnabledRapidSales").FirstOrDefault().OptionValueBoolean = chkRapidSales.Checked;
                // EnabledRapidSales also pairs its flag with a number: the chosen customer's
                // CustomerID, or 0 when cuRapidSalecustomerselect has no customer instance.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "EnabledRapidSales").FirstOrDefault().OptionValueNumber = cuRapidSalecustomerselect.TblCustomerInstance == null ? 0 : cuRapidSalecustomerselect.TblCustomerInstance.CustomerID;

                // A customer ID is stored only when the code box is non-empty and converts to a
                // non-zero Int64; empty text or "0" stores 0. The stored ID comes from
                // TblCustomerInstance, not from the typed text.
                if (!string.IsNullOrEmpty(ucCustomerForOnlineSales.txtCustomerCod.Text) && Convert.ToInt64(ucCustomerForOnlineSales.txtCustomerCod.Text) != 0)
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "CustomerIDForOnlineSales").FirstOrDefault().OptionValueNumber = ucCustomerForOnlineSales.TblCustomerInstance.CustomerID;
                }
                else
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "CustomerIDForOnlineSales").FirstOrDefault().OptionValueNumber = 0;
                }

                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "SelectSerialInInvoice").FirstOrDefault().OptionValueBoolean = chkSelectSerialInInvoice.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "SelectDiscountRowInInvoice").FirstOrDefault().OptionValueBoolean = chkSelectDiscountRowInInvoice.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "SelectCustomerPropertyInSales").FirstOrDefault().OptionValueBoolean = chkSelectCustomerPropertyInSales.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "UseBarCodeDeviceInSales").FirstOrDefault().OptionValueBoolean = chkUseBarCodeDeviceInSales.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "UseBarCodeDeviceInBuye").FirstOrDefault().OptionValueBoolean = chkUseBarCodeDeviceInBuye.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "CalculateProductDiscountInSalesFromTblProduct").FirstOrDefault().OptionValueNumber = cmbCalculateProductDiscountInSalesFromTblProduct.SelectedIndex;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "EnabledProductNameInEntry").FirstOrDefault().OptionValueBoolean = chkEnabledProductNameInEntry.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "ShowSuccedMessageAfterSaveOdeEdit").FirstOrDefault().OptionValueBoolean = chkShowSuccedMessageAfterSaveOdeEdit.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "SelectSalesManInSales").FirstOrDefault().OptionValueNumber = cmbSelectSalesManInSales.SelectedIndex;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "SelectInestallerInSales").FirstOrDefault().OptionValueBoolean = chkSelectInestallerInSales.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "SelectDateOfDelivery").FirstOrDefault().OptionValueBoolean = chkSelectDateOfDelivery.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "SelectDateOfTsvInRowInvoice").FirstOrDefault().OptionValueBoolean = chkSelectDateOfTsvInRowInvoice.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "RegardlessFactoryPatternInEntry").FirstOrDefault().OptionValueBoolean = chkRegardlessFactoryPatternInEntry.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "SelectRepositoryNameAutomatic").FirstOrDefault().OptionValueBoolean = chkSelectRepositoryNameAutomatic.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "ShoCustomerNameAndTelInExitSerial").FirstOrDefault().OptionValueBoolean = chkShoCustomerNameAndTelInExitSerial.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "TaxCity").FirstOrDefault().OptionValueNumber = mnuTaxCity.Value;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "Tax").FirstOrDefault().OptionValueNumber = mnuTax.Value;
                // Stored one-based: the first item (index 0) saves 1, and the third item saves 3.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(sr => sr.OptionName == "UnitCount").FirstOrDefault().OptionValueNumber = cmb_UnitCount.SelectedIndex + 1;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "CreateUserOnCreateStore").FirstOrDefault().OptionValueBoolean = chkCreateUserOnCreateStore.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "EachStoreOnlyEditOwnData").FirstOrDefault().OptionValueBoolean = chkEachStoreOnlyEditOwnData.Checked;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "EachStoreUseOwnFactor").FirstOrDefault().OptionValueBoolean = chkEachStoreUseOwnFactor.Checked;

                // This must stay after SelectDiscountRowInInvoice is set from its checkbox. Any
                // discount-source choice past index 0 then forces that option to true whatever the
                // checkbox says; moved earlier, it would be overwritten by the checkbox.
                if (cmbCalculateProductDiscountInSalesFromTblProduct.SelectedIndex > 0)
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblOptions.Where(optname => optname.OptionName == "SelectDiscountRowInInvoice").FirstOrDefault().OptionValueBoolean = true;
                }

                // Everything above is only staged in the shared data context, and this single
                // SubmitChanges, wrapped by Db.Save, commits it. Its boolean result gates the
                // rest: when it is false, no reload, helper saves or confirmation happen.
                if (Db.Save(() => clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges()))
                {
                    // The exit handler is subscribed only after a successful submit, and one more
                    // subscription is added on each successful save.
                    btnExitJaltelin.Click += btnExitJaltelin_Click;

                    // Resetting and reloading come after the commit so that clsOption reads the
                    // values just saved.
                    Db.ResetShared();
                    clsOption.Reload(); // Refresh all options
                    // Mono hands no activation back to the main window when this window closes, so its
                    // serial button follows the saved option here.
                    foreach (var main in Application.OpenForms.OfType<frmMain2>().ToList()) main.ApplySerialManagementVisibility();

                    #endregion Option(Variable)

                    // These helper saves run one after another, only once the main submit has
                    // succeeded. The header validation covered the input of SaveMyEmailSettings
                    // alone, through ValidateMyEmailSettings.
                    SaveInvoiceMode();

                    SaveInvoiceLayoutSettings();

                    SaveCalendarSettings();

                    SaveAccountingPreviewSettings();

                    SaveDigitsSettings();

                    SaveModulesSettings();

                    SaveMultiCurrencySettings();

                    SavePrintCreditSettings();

                    SavePrintLogoSettings();

                    SaveCustomerCodesSettings();

                    SavePcPosSettings();
                    SaveHafezBeitSettings();

                    SaveSalePriceCheckSettings();

                    SaveZeroAmountInvoiceSettings();

                    SavePayReceiptSettings();

                    // Pairs with ValidateMyEmailSettings, whose result was checked before anything
                    // was staged.
                    SaveMyEmailSettings();

                    SaveMessengerSettings();

                    // AI Settings
                    SaveAiSettings();

                    // Shown only after the commit and every helper call have returned.
                    AppMessageBox.Show("بروزرسانی انجام شد.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                // Shows the header plus each collected message, one per line; in this branch
                // nothing was staged or submitted.
                AppMessageBox.Show(strResult, "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        #endregion Shopping

    }
}
