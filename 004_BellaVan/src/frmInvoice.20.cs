/*
 * Saves an invoice from this form's controls and returns whether it was saved. It first checks
 * that a customer is chosen and settles the delivery date. It then picks the document number (the
 * next automatic number or the typed one, with a prompt on duplicates) and inserts a new
 * TblInvoice row; an edit also inserts a new row, marks the old invoice, its main document and its
 * serial header with Recycle = 2, and logs a TblRecycle entry. Each grid row becomes a
 * TblInvoiceDetail, submitted at once so its generated ID can key that row's cost source, custom
 * values and serial details. Last, manual account documents move to the new invoice ID, a
 * pay/receipt form may open, the account to print is chosen, and the automatic accounting document
 * is built, all through the shared data context on clsPublic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Telerik.WinControls.UI;
using BellaVan.Core;
using static ObvaVo.Windows.Enumaration;
using System.Transactions;
using System.Data.Linq;
using Telerik.WinControls.Data;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls;
using BellaVan.Classes;
using ObvaVo;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using System.Management;
using Stimulsoft.Report.Design;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Chart;
using Stimulsoft.Report;
using System.Data.Entity;
using ObvaVo.Windows;

namespace BellaVan
{
    public partial class frmInvoice : frmJaltelin
    {
        #region :: Message_Event Or Result_Event ::

        /// <summary>
        /// Returns false only when the user must fix input: no customer, or a duplicate number the
        /// user declined and must retype. Nothing is written on those paths. It returns true after
        /// every write. The sender is passed on to the settlement form's number validation when an
        /// existing receipt is reopened.
        /// </summary>
        bool SaveinvoiceFactor(object sender = null)
        {
            #region :: کنترل های پیش از ثبت ::

            // A missing customer instance and a CustomerID of 0 both count as no selection.
            if (ucCustomerSelect1.TblCustomerInstance == null ||
                ucCustomerSelect1.TblCustomerInstance.CustomerID == 0)
            {
                AppMessageBox.Show("فاکتور برای چه حسابی صادر شود ؟ نام شخص را انتخاب نمایید.",
                    "اخطار...",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);

                // Focus goes back to the party input so the user can pick a customer, and the
                // method leaves before any database work.
                FocusPartyInput();
                return false;
            }

            #region [کنترل تاریخ تحویل - برای ثبت حواله فروش و فاکتور فروش]

            // When the option lets the user choose a delivery date, only a sales invoice whose
            // masked date is shorter than the full 10 characters triggers the prompt. Any answer
            // other than No fills in the default input date. No leaves the box incomplete, so
            // DeliveryDate is later saved as null.
            if (clsOption.SelectDateOfDelivery)
            {
                if (mskDateDelivery.Text.Length < 10 &&
                    _InvoiceType == Invoice_And_PayReceipt_Type.Sales)
                {
                    if (AppMessageBox.Show("تاریخ تحویل وارد نشده است آیا تحویل همین امروز میباشد؟"
                               , "اخطار..."
                               , MessageBoxButtons.YesNo
                               , MessageBoxIcon.Asterisk
                               , MessageBoxDefaultButton.Button2) != DialogResult.No)
                    {
                        #region حواله فروش برای تحویل همین امروز صادر میشود

                        // English_Date and Text are set together so the control's date value and
                        // its shown text agree.
                        mskDateDelivery.English_Date = clsPublic.DefaultInputDate;
                        mskDateDelivery.Text = clsPublic.DefaultInputDate.ToShortDateString();

                        #endregion
                    }
                }
            }
            else
            {
                //تاریخ ورودی برای تحویل همین تاریخ فروش است
                mskDateDelivery.English_Date = clsPublic.DefaultInputDate;
                // With the option off, any typed delivery date is overwritten by the default input
                // date.
                mskDateDelivery.Text = clsPublic.DefaultInputDate.ToShortDateString();
            }

            #endregion

            #endregion

            #region -> Declarations

            long lngDocumentNumber;
            long lngMainDocID = 0;
            TblInvoice tblInvoice;

            #endregion

            #region : Get lngMainDocID :

            // A new invoice (none loaded, as the number below is chosen) takes the next serial,
            // while an edit keeps the serial of its existing main document. The value feeds
            // NewDocumentID below.
            if (TblInvoiceForEditOrView == null || TblInvoiceForEditOrView.InvoiceID == 0)
                //صدور فاکتور جدید
                lngMainDocID = clsMainDocument.MaxDocumentSerialNumber();
            else
                //ویرایش سند
                lngMainDocID = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblMainDocuments.Where(
                        wid => wid.MainDocumentID == TblInvoiceForEditOrView.MainDocumentID).
                    FirstOrDefault().
                    DocumentSerialNumber;

            #endregion

            #region --> Asign lngDocumentNumber :

            // Only a new invoice chooses a number here; an edit keeps its old one in the else
            // branch.
            if (TblInvoiceForEditOrView == null || TblInvoiceForEditOrView.InvoiceID == 0)
            {
                // The duplicate lookup runs inside the scope from Core.Db.BeginTransaction and
                // uses its own data context built from the connection string, not the shared
                // instance.
                using (Core.Db.BeginTransaction(TransactionScopeOption.RequiresNew))
                {
                    #region [بررسی قبل از ذخیره فاکتور]

                    // Finds the newest live (Recycle == 1) invoice of the same type carrying the
                    // typed number. The number box must hold a number, because long.Parse throws
                    // on empty or non-numeric text.
                    TblInvoice invoiceRepeated = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString)
                        .TblInvoices.Where(invoiceN =>
                            invoiceN.Recycle == 1
                            && invoiceN.DocumentNumber == long.Parse(txtDocumentNumber.Text)
                            && invoiceN.InvoiceType == (byte)_InvoiceType).OrderByDescending(od => od.InvoiceID).FirstOrDefault();

                    // True when this invoice's family uses automatic numbering, because the
                    // matching by-user option is off. Purchase, purchase return and consignment
                    // form one family; sales, sales return and exit form the other. An automatic
                    // number skips the duplicate prompt and takes the next number in the else
                    // branch below.
                    bool duplicateCheckDisabled = (
                        (!clsOption.EntryFactorNumberBuyeByUser &&
                         (_InvoiceType == Invoice_And_PayReceipt_Type.ParchessRevert ||
                          _InvoiceType == Invoice_And_PayReceipt_Type.Parchess ||
                          _InvoiceType == Invoice_And_PayReceipt_Type.Consignment)) ||
                        (!clsOption.EntryFactorNumberSalesByUser && (_InvoiceType == Invoice_And_PayReceipt_Type.Sales ||
                                                                    _InvoiceType ==
                                                                    Invoice_And_PayReceipt_Type.SalesRevert ||
                                                                    _InvoiceType == Invoice_And_PayReceipt_Type.Exit))
                    );

                    if (invoiceRepeated != null && !duplicateCheckDisabled)
                    {
                        // The prompt names the earlier invoice's number, date and customer and
                        // asks whether to reuse the number.
                        if (AppMessageBox.Show(
                                $"شماره فاکتور {invoiceRepeated.DocumentNumber} در تاریخ {invoiceRepeated.InvoiceDate.ToShortDateString()} جهت {invoiceRepeated.TblCustomer.tblIdentity.IdentityName} {invoiceRepeated.TblCustomer.CustomerName} صادر شده است.آیا با این شماره مجددا فاکتور ثبت میکنید؟",
                                "فاکتور تکراری", MessageBoxButtons.YesNo,
                                MessageBoxIcon.Asterisk) == DialogResult.No)
                        {
                            // On No, an automatically numbered type takes the next number. Any
                            // other type returns focus to the number box and stops the save.
                            if ((!clsOption.EntryFactorNumberBuyeByUser &&
                                 (_InvoiceType == Invoice_And_PayReceipt_Type.ParchessRevert ||
                                  _InvoiceType == Invoice_And_PayReceipt_Type.Parchess ||
                                  _InvoiceType == Invoice_And_PayReceipt_Type.Consignment)) ||
                                (!clsOption.EntryFactorNumberSalesByUser &&
                                 (_InvoiceType == Invoice_And_PayReceipt_Type.Sales ||
                                  _InvoiceType == Invoice_And_PayReceipt_Type.SalesRevert ||
                                  _InvoiceType == Invoice_And_PayReceipt_Type.Exit)))
                            {
                                lngDocumentNumber = clsPublic.MaxDocumentNumberInvoice(_InvoiceType);
                            }
                            else
                            {
                                txtDocumentNumber.Focus();
                                ActiveControl = txtDocumentNumber;
                                return false;

                            }
                        }
                        else
                        {
                            // Yes keeps the typed number, so two live invoices of one type can
                            // share it.
                            lngDocumentNumber = long.Parse(txtDocumentNumber.Text);
                        }
                    }
                    else
                    {
                        // Without a duplicate, an automatically numbered type takes
                        // clsPublic.MaxDocumentNumberInvoice for its type, and every other type
                        // uses the typed text.
                        if ((!clsOption.EntryFactorNumberBuyeByUser &&
                             (_InvoiceType == Invoice_And_PayReceipt_Type.ParchessRevert ||
                              _InvoiceType == Invoice_And_PayReceipt_Type.Parchess ||
                              _InvoiceType == Invoice_And_PayReceipt_Type.Consignment)) ||
                            (!clsOption.EntryFactorNumberSalesByUser && (_InvoiceType == Invoice_And_PayReceipt_Type.Sales ||
                                                                         _InvoiceType ==
                                                                         Invoice_And_PayReceipt_Type.SalesRevert ||
                                                                         _InvoiceType == Invoice_And_PayReceipt_Type.Exit)))
                        {
                            lngDocumentNumber = clsPublic.MaxDocumentNumberInvoice(_InvoiceType);
                        }
                        else
                        {
                            lngDocumentNumber = long.Parse(txtDocumentNumber.Text);
                        }
                    }

                    #endregion
                }
            }
            else
            {
                // An edit always keeps the number of the invoice being replaced.
                lngDocumentNumber = TblInvoiceForEditOrView.DocumentNumber;
            }


            #region :: Calculate DiscountPercent ::

            if (cmbDiscountType.SelectedIndex != 0)
            {
                //درصد
                if (cmbDiscountType.SelectedIndex == 1)
                {
                    decimal decDiscount = numDiscountPercent.Value;
                }

                //مبلغ
                else if (cmbDiscountType.SelectedIndex == 2)
                {
                    decimal decDiscount = decimal.Parse(string.IsNullOrEmpty(txtDiscount.Text) ? "0" : txtDiscount.Text);
                }
            }

            #endregion :: Calculate DiscountPercent ::

            #endregion :: Get lngDocumentNumber ::

            #region -> Save Invoice

            long lngCustomerUniqueCode = 0;

            #region :: Calculate lngCustomerUniqueCode ::

            // The value from NewDocumentID, built from the type, customer and main document
            // serial, becomes the invoice's MainDocumentID.
            lngCustomerUniqueCode = clsMainDocument.NewDocumentID(_InvoiceType
                , ucCustomerSelect1.TblCustomerInstance.CustomerID
                , lngMainDocID
                , 0);

            #endregion :: Calculate lngCustomerUniqueCode ::

            #region -> savInvoice

            #region :: tblInvoice ::

            // A new row is built even when editing; the old row is only marked. Money boxes have
            // both ASCII and Arabic commas stripped before parsing, so "1,250,000" becomes
            // 1250000. Recycle = 1 marks a live row. InstallerID 0 is stored as null. CustomerName
            // falls back to the selected customer's name when the box is empty, and an empty
            // national code is stored as "0".
            tblInvoice = new TblInvoice()
            {
                PrePay = long.Parse(txtPrePay.Text.Replace("،", "").Replace(",", "")),
                InstallerTypeID = ComboValueOrZero(cmDeliveryType),
                MainDocumentID = lngCustomerUniqueCode,
                CustomerCodes = txtCustomerCodes.Text,
                PostalCod = txtPostalCod.Text,
                Address = txtAddress.Text,
                CustomerID = ucCustomerSelect1.TblCustomerInstance.CustomerID,
                CustomerName = string.IsNullOrEmpty(txtName.Text) ? ucCustomerSelect1.TblCustomerInstance.CustomerName : txtName.Text,
                InvoiceDate = mskDateSales.English_Date,
                DeliveryDate = mskDateDelivery.Text.Length == 10 ? (DateTime?)mskDateDelivery.English_Date : null,
                Mob = txtMob.Text,
                Recycle = 1,
                Tel = txtTel.Text,
                InstallerID = ComboValueOrZero(cmbInstaller) == 0 ? (int?)null : ComboValueOrZero(cmbInstaller),
                UserID = clsPublic.shortUserID,
                ChangeToFactor = 0,
                FromOtherDevice = false,
                InvoiceSystemDateTime = DateTime.Now,
                ChangeFromInvoiceID = lngChangeFromInvoiceID,
                InvoiceType = (byte)_InvoiceType,
                DocumentNumber = lngDocumentNumber,
                Decisive = true,
                IsDelivery = (byte)ComboValueOrZero(cmDeliveryType),
                IsPreInvoice = false,
                TotalAmount = decimal.Parse(!string.IsNullOrEmpty(txtTotalAmount.Text) ? txtTotalAmount.Text.Replace(",", "").Replace("،", "") : "0"),
                DiscountType = (byte)cmbDiscountType.SelectedIndex,
                DiscountPercent = numDiscountPercent.Value,
                DiscountAmount = decimal.Parse(string.IsNullOrEmpty(txtDiscount.Text) ? "0" : txtDiscount.Text),
                Transfer = !string.IsNullOrEmpty(txtHamloNaghl.Text) ? long.Parse(txtHamloNaghl.Text.Replace(",", "").Replace("،", "")) : 0,
                Description = txtDescription.Text,
                NationalCod = !string.IsNullOrEmpty(txtNationalCod.Text) ? txtNationalCod.Text : "0",
                ReceiptAndOtherType = (byte)cmbFactorStatus.SelectedIndex,
                StoreID = clsPublic.StoreId,
                SendEditToServer = 0,
                ClientInvoiceID = 0,
                ServerInvoiceID = 0
            };

            #endregion

            #region -> ReSave On Edit Mode

            // In edit mode the serial header of the old invoice is retired. Its DocumentNumber is
            // reused for the new serial header further down, so the serial document keeps its
            // number across edits.
            TblSerialMain tblSerialMain1 = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.Where(sm => TblInvoiceForEditOrView.InvoiceID > 0 &&
                                                                                                                             sm.InvoiceID == TblInvoiceForEditOrView.InvoiceID).FirstOrDefault();
            if (tblSerialMain1 != null)
            {
                tblSerialMain1.Recycle = 2;
            }
            #endregion

            // InsertOnSubmit only queues the row; the write happens at the SubmitChanges below.
            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.InsertOnSubmit(tblInvoice);

            if (TblInvoiceForEditOrView != null && TblInvoiceForEditOrView.InvoiceID != 0)
            {

                // The edited invoice is kept but marked Recycle = 2, and so is its main document
                // just below.
                TblInvoiceForEditOrView.Recycle = 2;

                #region  :: tblMainDocument ::

                if (TblInvoiceForEditOrView.InvoiceID != 0)
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblMainDocuments.Where(wid =>
                            wid.MainDocumentID == TblInvoiceForEditOrView.MainDocumentID).FirstOrDefault().Recycle = 2;
                }

                #endregion

                #region  :: tblRecycle ::

                // Logs the edit with machine name, user and time. The old invoice ID goes in
                // DocumetMainIDBeforeEdit and the invoice type in RefrenceID.
                TblRecycle tblRecycle = new TblRecycle()
                {
                    ComputerName = System.Environment.MachineName,
                    DocumetMainIDAfterEdit = lngInvoiceIDForPrint,
                    DocumetMainIDBeforeEdit = TblInvoiceForEditOrView.InvoiceID,
                    RecycleDateTime = DateTime.Now,
                    RecycleType = (int)Recycle.Edit,
                    RefrenceID = (int)_InvoiceType,
                    UserID = clsPublic.shortUserID
                };

                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRecycles.InsertOnSubmit(tblRecycle);

                #endregion

            }

            // A single SubmitChanges writes the new invoice together with the edit marks and the
            // recycle log. LINQ to SQL then fills tblInvoice.InvoiceID with the generated key that
            // every later step uses.
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

            #endregion

            #region -> savInvoiceDetails :
            var invoiceID = tblInvoice.InvoiceID;

            // For types clsConsignment.IsSource accepts, an edit hands the old and new invoice IDs
            // to Relink on the shared context.
            if (Classes.clsConsignment.IsSource((byte)_InvoiceType) && TblInvoiceForEditOrView != null && TblInvoiceForEditOrView.InvoiceID != 0)
                Classes.clsConsignment.Relink(clsPublic.BellaVanRepositorydbmlDataContextInstance,
                    TblInvoiceForEditOrView.InvoiceID,
                    invoiceID);

            // The new ID goes into a local and two fields. lngInvoiceIDForPrint later becomes the
            // settlement form's draft ID and the input of the accounting call.
            long lngInvoiceID = lngLastSavedInvoiceID = lngInvoiceIDForPrint = tblInvoice.InvoiceID;
            // Holds the replaced invoice's ID on edit, or 0 for a new invoice.
            apptEditedInvoiceId = TblInvoiceForEditOrView?.InvoiceID ?? 0;
            SaveInvoiceLevelValues(invoiceID);
            SaveInvoiceCurrency(invoiceID, tblInvoice.TotalAmount);

            #region TblSerialMain & TblSerialDetail
            // A serial header is created only if at least one grid row has a non-empty clmSerial
            // cell.
            bool  valueInGridRow = grdFactor.Rows.Count(r =>
                                        r.Cells["clmSerial"].Value != null &&
                                        r.Cells["clmSerial"].Value.ToString().Length > 0) > 0;

            TblSerialMain tblSerialMain = new TblSerialMain();
            long lngSerialMainID = 0;
            Byte byteSerialType = 0;
            if (valueInGridRow)
            {
                // Serial type 1 covers purchase and purchase return, and 2 covers sales, sales
                // return, pre-invoice, exit and consignment. Any other type leaves 0 before the
                // cast to clsPublic.Serial_Type.
                switch (_InvoiceType)
                {
                    case Invoice_And_PayReceipt_Type.Parchess:
                    case Invoice_And_PayReceipt_Type.ParchessRevert:
                        byteSerialType = 1;
                        break;

                    case Invoice_And_PayReceipt_Type.Sales:
                    case Invoice_And_PayReceipt_Type.SalesRevert:
                    case Invoice_And_PayReceipt_Type.PreInvoice:
                    case Invoice_And_PayReceipt_Type.Exit:
                    case Invoice_And_PayReceipt_Type.Consignment:
                        byteSerialType = 2;
                        break;
                }

                // An edit reuses the retired header's number; otherwise the next number for the
                // serial type is taken. The description joins the type name and invoice number,
                // such as the type name followed by " 1024".
                TblSerialMain tblSerialMainTemp = new TblSerialMain()
                {
                    StoreID = clsPublic.StoreId,
                    UserID = clsPublic.shortUserID,
                    InvoiceID = tblInvoice.InvoiceID,
                    DocumentNumber = tblSerialMain1 != null
                            ? tblSerialMain1.DocumentNumber
                            : clsPublic.MaxDocumentNumber((clsPublic.Serial_Type)byteSerialType),
                    CustomerID = ucCustomerSelect1.TblCustomerInstance.CustomerID,
                    CustomerName = txtName.Text,
                    OperationDate = tblInvoice.InvoiceDate,
                    OperationSystemDateTime = DateTime.Now,
                    OperationTypeID = byteSerialType,
                    Recycle = 1,
                    Description = strInvoiceTypeName + " " + tblInvoice.DocumentNumber
                };

                tblSerialMain = tblSerialMainTemp;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.InsertOnSubmit(tblSerialMain);
                // Submitted at once so SerialMainID exists for the serial detail rows.
                // lngSerialMainID stays 0 when no row carries serials.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                lngSerialMainID = tblSerialMain.SerialMainID;
            }
            #endregion

            TblInvoiceDetail tblInvoiceDetails = new TblInvoiceDetail();

            List<TblSerialDetail> tblSerialDetail = new List<TblSerialDetail>();


            #region :: TblInvoiceDetail ::

            foreach (Telerik.WinControls.UI.GridViewRowInfo vrow in grdFactor.Rows)
            {
                #region خواندن مقادیر فعلی درصد مالیات از گرید فاکتور
                // A null tax cell reads as 0. These are fields, so after the loop they hold the
                // last row's percentages.
                dclTaxPercent = decimal.Parse(vrow.Cells["clmTaxPercent"].Value == null
                ? "0"
                : vrow.Cells["clmTaxPercent"].Value.ToString());

                dclTaxCityPercent = decimal.Parse(vrow.Cells["clmTaxCityPercent"].Value == null
                   ? "0"
                   : vrow.Cells["clmTaxCityPercent"].Value.ToString());

                #endregion

                // Numeric cells have both comma kinds stripped. Totals and discount amounts are
                // rounded to 2 places with Math.Round's default to-even rule, so 1234.565 becomes
                // 1234.56 and 1234.567 becomes 1234.57. When SelectSalesManInSales is 0 or 1,
                // every row takes the form's salesman; otherwise the row's own cell is used, and a
                // null cell gives 1. A missing TSV date falls back to clsPublic.CurrentDateTime.
                tblInvoiceDetails = new TblInvoiceDetail()
                {
                    FactoryID = int.Parse(vrow.Cells["clmFactoryID"].Value == null
                        ? "0"
                        : vrow.Cells["clmFactoryID"].Value.ToString()),
                    TotalAmountTaxDiscount = Math.Round(decimal.Parse(vrow.Cells["clmTotalAmountAnTotalTax"].Value.ToString().Replace(",", "").Replace("،", "")), 2),
                    DateOfTsv = vrow.Cells["clmDateOfTsv"].Value != null
                        ? DateTime.Parse(vrow.Cells["clmDateOfTsv"].Value.ToString())
                        : clsPublic.CurrentDateTime,
                    RowDescription = vrow.Cells[cDesc].Value != null
                        ? vrow.Cells[cDesc].Value.ToString()
                        : "",
                    Quantity = decimal.Parse(vrow.Cells[cQty].Value.ToString().Replace(",", "").Replace("،", "")),
                    Quantity2 = vrow.Cells[cQty].Value != null
                        ? decimal.Parse(vrow.Cells[cQty2].Value.ToString().Replace(",", "").Replace("،", ""))
                        : default(decimal),
                    Quantity3 = vrow.Cells[cQty].Value != null
                        ? decimal.Parse(vrow.Cells[cQty].Value.ToString().Replace(",", "").Replace("،", ""))
                        : default(decimal),
                    UnitPrice = vrow.Cells[cPrice].Value != null
                        ? decimal.Parse(vrow.Cells[cPrice].Value.ToString().Replace(",", "").Replace("،", ""))
                        : default(decimal),
                    RepositoryID = int.Parse(vrow.Cells["clmRepositoryID"].Value.ToString()),
                    InvoiceID = invoiceID,
                    ProductID = long.Parse(vrow.Cells["clmProductID"].Value.ToString()),
                    SalesManID = clsOption.SelectSalesManInSales == 0 || clsOption.SelectSalesManInSales == 1
                        ? int.Parse(cmbSalesMan.SelectedValue.ToString())
                        : int.Parse(vrow.Cells["clmSalesManID"].Value == null
                            ? "1"
                            : vrow.Cells["clmSalesManID"].Value.ToString()),
                    TotalAmount = Math.Round(decimal.Parse(vrow.Cells[cTotal].Value.ToString().Replace(",", "").Replace("،", "")), 2),
                    DiscountPercent = vrow.Cells[cDiscP].Value != null
                        ? decimal.Parse(vrow.Cells[cDiscP].Value.ToString())
                        : default(decimal),
                    DiscountAmount = vrow.Cells[cDiscA].Value != null
                        ? Math.Round(decimal.Parse(vrow.Cells[cDiscA].Value.ToString()), 2)
                        : default(decimal),
                    TaxPercent = dclTaxPercent,
                    TaxCityPercent = dclTaxCityPercent
                };

                // Each row is submitted on its own so InvoiceDetailsID is generated before the
                // cost source, custom values and serial details reference it.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.InsertOnSubmit(tblInvoiceDetails);

                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                SaveCostSourceOfRow(vrow, tblInvoiceDetails.InvoiceDetailsID);
                SaveCustomValuesOfRow(vrow, tblInvoiceDetails.InvoiceDetailsID);
                #region :: tblSerialDetail ::
                // The serial cell is split on commas and empty pieces are skipped, so "A1,,B2"
                // gives two serial rows, A1 and B2. These inserts are only queued and are written
                // by the next row's SubmitChanges or the final one below.
                if (vrow.Cells["clmSerial"].Value != null)
                {
                    foreach (string vSerial in vrow.Cells["clmSerial"].Value.ToString().Split(','))
                    {
                        if (vSerial != "")
                        {
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.InsertOnSubmit(
                                new TblSerialDetail()
                                {
                                    RepositoryID = int.Parse(vrow.Cells["clmRepositoryID"].Value.ToString()),
                                    ProductID = long.Parse(vrow.Cells["clmProductID"].Value.ToString()),
                                    InvoiceDetailsID = tblInvoiceDetails.InvoiceDetailsID,
                                    SerialNumber = vSerial,
                                    SerialMainID = lngSerialMainID
                                });
                        }
                    }
                }
                #endregion

            }

            #region راهکاران
            // An invoice made from another one marks that source as converted (ChangeToFactor = 1,
            // Decisive). Sources of a type that clsConsignment.IsSource accepts are left as they
            // are.
            if (lngChangeFromInvoiceID > 0)
            {
                var changeFromInvoice = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.FirstOrDefault(iid => iid.InvoiceID == lngChangeFromInvoiceID);

                if (changeFromInvoice != null && !BellaVan.Classes.clsConsignment.IsSource(changeFromInvoice.InvoiceType))
                {
                    //تغییر به فاکتور
                    changeFromInvoice.ChangeToFactor = 1;
                    changeFromInvoice.Decisive = true;
                }
            }

            // Writes the conversion flags and any serial details still queued from the last grid
            // row.
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            #endregion

            #endregion

            #endregion

            #endregion :: Save Invoice ::

            #region -> تنظیم فرم سند مالی مربوط و نمایش داده بر اساس تنظیمات فاکتور

            // Edit mode comes from the form's Tag, compared case-insensitively with the name of
            // Document_Type.Edit.
            bool isEditMode = Tag.ToString().ToLower() == Document_Type.Edit.ToString().ToLower();
            // Maps the invoice type to its pay/receipt document kind; null means this type has
            // none.
            Classes.EnumarationAccount.AccountNoeSanad? settlementKind = SettlementDocumentKind(_InvoiceType);
            byte bytExist = 1;
            List<TblAccount> oldAccounts = new List<TblAccount>();

            if (isEditMode && TblInvoiceForEditOrView.InvoiceID != 0)
            {
                long lngOldInvoiceId = TblInvoiceForEditOrView.InvoiceID;

                // Collects the manual (Automatic == 0), live account documents drafted against the
                // replaced invoice, oldest first.
                oldAccounts = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts
                    .Where(aid => aid.DraftID == lngOldInvoiceId && aid.Automatic == 0 && aid.Recycle == bytExist)
                    .OrderBy(od => od.AccountID)
                    .ToList();

                List<TblAccount> differentDateAccounts = oldAccounts
                    .Where(acc => acc.AccountDate != mskDateSales.English_Date)
                    .ToList();

                if (differentDateAccounts.Count > 0)
                {
                    // The prompt lists the documents whose date differs from the invoice date and
                    // defaults to No. Only Yes moves them to the invoice date.
                    if (AppMessageBox.Show(
                            string.Format("تاریخ سند دریافت/پرداخت شماره {0} با تاریخ فاکتور متفاوت است آیا تاریخ سند به تاریخ فاکتور تغییر یابد؟",
                                string.Join("، ", differentDateAccounts.Select(acc => acc.DocumentNumber.ToString()).ToArray())),
                            "تاریخ سند با فاکتور مغایر است",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        differentDateAccounts.ForEach(acc => acc.AccountDate = mskDateSales.English_Date);
                    }
                }

                // Whatever the answer, every collected document is re-pointed to the new invoice
                // ID and then submitted.
                oldAccounts.ForEach(acc => acc.DraftID = invoiceID);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                // When installments apply, the old and new IDs, the number and the total go to
                // clsInstallment.AfterInvoiceEdited, and its result is kept in
                // installmentEditNote.
                if (InstallmentApplies)
                {
                    installmentEditNote = Classes.clsInstallment.AfterInvoiceEdited(lngOldInvoiceId, invoiceID, lngDocumentNumber, tblInvoice.TotalAmount);
                }
            }

            Classes.EnumarationAccount.AccountNoeSanad? formKind;
            // bolShowReceipt takes the kind mapped from the invoice type. Otherwise
            // settleWithPayment takes the kind held in settleKind. With neither, no form opens.
            if (bolShowReceipt)
                formKind = settlementKind;
            else if (settleWithPayment)
                formKind = settleKind;
            else
                formKind = null;

            Norrora.Forms.frmPayReceipt frmSettlement = null;
            if (formKind.HasValue)
            {
                // The settlement form gets the invoice date and customer, and its customer boxes
                // are disabled so the document stays with this invoice's party.
                frmSettlement = NewSettlementForm(formKind.Value);
                frmSettlement.mskDocumentDate.English_Date = mskDateSales.English_Date;
                frmSettlement.mskDocumentDate.Text = mskDateSales.Text;
                frmSettlement.mskDocumentDate.Enabled = true;
                frmSettlement.txtCustomerCode.Enabled = frmSettlement.txtCustomerName.Enabled = false;
                frmSettlement.txtCustomerName.Text = ucCustomerSelect1.TblCustomerInstance.CustomerName;
                frmSettlement.txtCustomerCode.Text = ucCustomerSelect1.TblCustomerInstance.CustomerCod.ToString();
                frmSettlement.TblCustomerInstance = ucCustomerSelect1.TblCustomerInstance;

                // The default title is the type name plus the document number. Its amount is the
                // invoice total when bolShowReceipt is set, otherwise settleAmount. A supplied
                // settleTitle instead brings its own amount and caption.
                if (bolShowReceipt || settleTitle == null)
                {
                    frmSettlement.AttachToInvoice(ucCustomerSelect1.TblCustomerInstance,
                        strInvoiceTypeName + " " + lngDocumentNumber,
                        bolShowReceipt ? tblInvoice.TotalAmount : settleAmount);
                }
                else
                {
                    frmSettlement.AttachToInvoice(ucCustomerSelect1.TblCustomerInstance, settleTitle, settleAmount, settleCaption);
                }

                frmSettlement.grdCost.Focus();

                // Only with bolShowReceipt is an existing document of the same kind reopened. The
                // form is switched to edit mode, and its number validation is run to load that
                // document.
                TblAccount existingAccount = bolShowReceipt
                    ? oldAccounts.FirstOrDefault(acc => acc.AccountType == (byte)formKind.Value)
                    : null;
                if (existingAccount != null)
                {
                    frmSettlement.DraftCostType = Classes.EnumarationAccount.Document_Type.Edit_Mode;
                    frmSettlement.txtDocumentNumber.Text = existingAccount.DocumentNumber.ToString();
                    frmSettlement.txtDocumentNumber_Validating(sender, null);
                }

                // The draft ID ties whatever the form saves to the new invoice. ShowDialog blocks
                // until the form closes.
                frmSettlement.lngDraftID = lngInvoiceIDForPrint;
                frmSettlement.ShowDialog(this);

                // When the form reports a save for this invoice, its kind name and text are kept;
                // a null text becomes "".
                if (frmSettlement.SavedForInvoice)
                {
                    paymentSaveKind = frmSettlement.DocumentKindName;
                    paymentSaveText = frmSettlement.SavedForInvoiceText ?? "";
                }
            }

            // Reset first, so it stays 0 when nothing matches. Among the new invoice's manual live
            // accounts, one of the mapped kind wins and ties go to the lowest AccountID. For
            // example, accounts 40 of another kind and 55 of the mapped kind give 55.
            lngPayReceiptIDForPrint = 0;
            if (settlementKind.HasValue)
            {
                byte bytSettleKind = (byte)settlementKind.Value;
                TblAccount settleAccount = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts
                    .Where(aid => aid.DraftID == invoiceID && aid.Automatic == 0 && aid.Recycle == bytExist)
                    .OrderBy(od => od.AccountType == bytSettleKind ? 0 : 1)
                    .ThenBy(od => od.AccountID)
                    .FirstOrDefault();
                if (settleAccount != null)
                {
                    lngPayReceiptIDForPrint = settleAccount.AccountID;
                }
            }

            // Builds the automatic accounting document from the new ID, the type and the replaced
            // invoice's ID. A Tag equal to "New" (any case) passes New and anything else passes
            // Edit.
            new Classes.clsAccount().Invoice_AccountingDocumentAtumatic(
                lngInvoiceIDForPrint,
                _InvoiceType,
                TblInvoiceForEditOrView.InvoiceID != 0 ? TblInvoiceForEditOrView.InvoiceID : 0,
                Tag.ToString().ToLower() == Document_Type.New.ToString().ToLower() ? Document_Type.New : Document_Type.Edit);

            // The optional callback runs last, after every write and any settlement form.
            if (afterInvoiceSaveWork != null)
            {
                afterInvoiceSaveWork();
            }

            #endregion

            return true;
        }

        #endregion Message_Event Or Result_Event
    }
}
