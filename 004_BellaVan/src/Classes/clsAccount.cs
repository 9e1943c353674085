/*
 * Builds balanced automatic accounting documents from invoices, and offers lookups and next-number
 * helpers for account documents. Invoice_AccountingDocumentAtumatic reads an invoice and its
 * detail lines and totals them by product type. AddInvoiceRow turns those totals into debit/credit
 * rows, and the method then saves a TblAccount header followed by its TblAccountDetail rows. On
 * edit or delete, the earlier automatic document found by DraftID is flagged through its Recycle
 * value rather than removed; an edited one passes its document number to the replacement.
 * InvoicesWithoutDocument and PostMissingInvoiceDocuments find invoices with no existing automatic
 * document and create one for each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaVo.Windows;
using System.Data.Linq.SqlClient;
using static ObvaVo.Windows.Enumaration;
using System.Data.SqlClient;
using ComboBox = System.Windows.Forms.ComboBox;
using System.Security.Principal;
using ObvaVo;
using System.Windows.Forms;
using Telerik.WinControls.UI;

using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// Groups invoice posting with pay/receipt type lists, document lookups and numbering helpers;
    /// it keeps no fields, and its instance methods work through the data context held by
    /// clsPublic.
    /// </summary>
    class clsAccount
    {
        ///این متد به عنوان انتخاببندهی طراحئ سند حسابداری فاکتور عمل میکند

        public long Invoice_AccountingDocumentAtumatic(long InvoiceID,
            Invoice_And_PayReceipt_Type InvoiceType, long InvoiceIDBeforeEdit, Document_Type Document_Type)
        {
            var dc = clsPublic.BellaVanRepositorydbmlDataContextInstance; // آماده سازی دیتا کانتکست
            // Only an automatic document whose DraftID is the pre-edit invoice ID and whose
            // Recycle is 1 counts as the old one. With InvoiceIDBeforeEdit 0 no lookup is made, so
            // a new invoice always gets a fresh document number.
            var oOldAccount = (InvoiceIDBeforeEdit == 0) ? null : dc.TblAccounts.Where(w => w.DraftID == InvoiceIDBeforeEdit && w.Automatic == 1 && w.Recycle == 1).FirstOrDefault();
            // Deleting only flags the old header with Recycle.Delete and leaves its detail rows in
            // place. It returns 0 whether or not an old document was found.
            if (Document_Type == Document_Type.DeleteDocument)
            {
                if (oOldAccount !=null)
                {
                    oOldAccount.Recycle = (int)Recycle.Delete;
                    dc.SubmitChanges();
                }
                return 0;               
            }
            else
            {
                // Each invoice type fixes the six account IDs and the side flag. With true, the
                // customer is debited in the first row, and the discount row also goes on the
                // debit side; false reverses every row.
                bool bolBuyOfByInvoiceTypeOfSide;
                long lngByInvoiceTypeOfID, lngUnForseBuyOfSalesID/*دریافتنی خرید ( کالای در راه) خرید/فروش*/,
                   lngPaidReceivedID /*واریزی*/, lngReturnSaleID/*تعدیل نسبت به برگشت فروش*/, lngMakerID;/*فروش/سازنده*/

                // Sale and SanadePardakht share accounts 78, 101 and 26 but take opposite sides;
                // purchase and SanadeDaryaft do the same with 100 and 25. Any other type writes
                // nothing and returns 0.
                switch (InvoiceType)
                {
                    case Invoice_And_PayReceipt_Type.Forosh:
                        bolBuyOfByInvoiceTypeOfSide = true;
                        lngByInvoiceTypeOfID = 77;
                        lngReturnSaleID = lngUnForseBuyOfSalesID = 78;  //هزینه تعدیل فروش
                        lngPaidReceivedID = 101; // حسابهای واریز
                        lngMakerID = 26; //	مالیات بر ارزش افزوده فرو ش
                        break;
                    case Invoice_And_PayReceipt_Type.SanadePardakht:
                        bolBuyOfByInvoiceTypeOfSide = false;
                        lngByInvoiceTypeOfID = 18;
                        lngReturnSaleID = lngUnForseBuyOfSalesID = 78;  //هزینه های تعدیل فروش 
                        lngPaidReceivedID = 101; //حسابهای واریز
                        lngMakerID = 26; //مالیات بر ارزش افزوده فروش
                        break;
                    case Invoice_And_PayReceipt_Type.Kharid:
                        bolBuyOfByInvoiceTypeOfSide = false;
                        //خرید
                        lngByInvoiceTypeOfID = lngReturnSaleID = 99;
                        // Goods lines on purchases post to the account from
                        // PurchasedServicesAccountID; when it falls back to 99, that is the same
                        // account as the main purchase row.
                        lngUnForseBuyOfSalesID = PurchasedServicesAccountID();
                        lngPaidReceivedID = 100; //پرداختنی ها
                        lngMakerID = 25; //مالیات بر ارزش افزوده خرید
                        break;
                    case Invoice_And_PayReceipt_Type.SanadeDaryaft:
                        bolBuyOfByInvoiceTypeOfSide = true;
                        lngByInvoiceTypeOfID = lngReturnSaleID = 19;
                        lngUnForseBuyOfSalesID = PurchasedServicesAccountID();
                        lngPaidReceivedID = 100; //پرداختنی ها
                        lngMakerID = 25; //مالیات بر ارزش افزوده خرید
                        break;
                    default:
                        return 0;
                }


                var r = dc.TblInvoices.FirstOrDefault(iid => iid.InvoiceID == InvoiceID);
                // A missing invoice returns 0 before anything is written, even when an old
                // document was found.
                if (r == null) return 0;

                // Purchase-side types book goods lines net of their line discount, so for product
                // types 4 and 5 that discount is not also added to the discount total.
                bool bolIsPurchaseDocument = InvoiceType == Invoice_And_PayReceipt_Type.Kharid || InvoiceType == Invoice_And_PayReceipt_Type.SanadeDaryaft;

                decimal dclSumProductsByProductTypeOfPrice = 0,
                      dclSumProductsByProductTypeOfPriceDiscount = 0,
                      dclSumProductsByProductTypeOfPriceDiscountReduceing = 0,
                      dclBeforeAddPriceDiscountFactorReduceing = 0,
                      dclTaxission = 0,
                      dclSumProductsByProductTypeOfTax = 0;


                // Every line adds TotalAmountTaxDiscount to the customer total, and the switch
                // then splits it. Type 2 sends its negated TotalAmount and its discount to the
                // discount row, and type 3 goes wholly to tax. Types 4 and 5 go to the goods
                // account, and any other type goes to the main account. Outside type 3, tax is
                // whatever TotalAmountTaxDiscount holds above TotalAmount minus DiscountAmount.
                foreach (var oInvoiceDetail in dc.TblInvoiceDetails.Where(w => w.InvoiceID == InvoiceID).ToList())
                {
                    dclBeforeAddPriceDiscountFactorReduceing += oInvoiceDetail.TotalAmountTaxDiscount;
                    switch (oInvoiceDetail.TblProduct.ProductTypeID)
                    {
                        case 2:
                            dclTaxission += (-oInvoiceDetail.TotalAmount);
                            dclSumProductsByProductTypeOfPriceDiscount += oInvoiceDetail.DiscountAmount;
                            dclSumProductsByProductTypeOfTax += oInvoiceDetail.TotalAmountTaxDiscount - (oInvoiceDetail.TotalAmount - oInvoiceDetail.DiscountAmount);
                            break;
                        case 3:
                            dclSumProductsByProductTypeOfTax += oInvoiceDetail.TotalAmountTaxDiscount;
                            break;
                        case 4:
                        case 5:
                            dclSumProductsByProductTypeOfPrice += !bolIsPurchaseDocument ? oInvoiceDetail.TotalAmount : oInvoiceDetail.TotalAmount - oInvoiceDetail.DiscountAmount;
                            if (!bolIsPurchaseDocument)
                                dclSumProductsByProductTypeOfPriceDiscount += oInvoiceDetail.DiscountAmount;
                            dclSumProductsByProductTypeOfTax += oInvoiceDetail.TotalAmountTaxDiscount - (oInvoiceDetail.TotalAmount - oInvoiceDetail.DiscountAmount);
                            break;

                        default:
                            dclSumProductsByProductTypeOfPriceDiscountReduceing += oInvoiceDetail.TotalAmount;
                            dclSumProductsByProductTypeOfPriceDiscount += oInvoiceDetail.DiscountAmount;
                            dclSumProductsByProductTypeOfTax += oInvoiceDetail.TotalAmountTaxDiscount - (oInvoiceDetail.TotalAmount - oInvoiceDetail.DiscountAmount);
                            break;
                    }
                }

                var dclTransfer = (decimal)r.Transfer;
                // The discount row gathers the type 2 amounts, the line discounts and the
                // invoice-level discount. The customer total is the line totals, less the invoice
                // discount, plus Transfer. Transfer also gets its own row on the opposite side, so
                // both sides grow by the same amount.
                var dclDiscountPrice = (dclTaxission + dclSumProductsByProductTypeOfPriceDiscount) + r.DiscountAmount;
                var dclSumPriceReceipt = (dclBeforeAddPriceDiscountFactorReduceing - r.DiscountAmount);
                dclSumPriceReceipt += dclTransfer; //انتقالی ها

                var arrDetail = new List<TblAccountDetail>();
                // Example sale with one type 4 line (TotalAmount 100, DiscountAmount 10,
                // TotalAmountTaxDiscount 99): goods 100, discount 10, tax 99 - 90 = 9, customer
                // 99. The rows are customer debit 99, 78 credit 100, 101 debit 10 and 26 credit 9.
                // The two zero rows are skipped, giving 109 on each side.
                AddInvoiceRow(arrDetail, r.CustomerID, lngByInvoiceTypeOfID, bolBuyOfByInvoiceTypeOfSide, dclSumPriceReceipt, r.Description);
                AddInvoiceRow(arrDetail, lngByInvoiceTypeOfID, r.CustomerID, !bolBuyOfByInvoiceTypeOfSide, dclSumProductsByProductTypeOfPriceDiscountReduceing, r.Description);
                AddInvoiceRow(arrDetail, lngUnForseBuyOfSalesID, r.CustomerID, !bolBuyOfByInvoiceTypeOfSide, dclSumProductsByProductTypeOfPrice, r.Description);
                AddInvoiceRow(arrDetail, lngReturnSaleID, r.CustomerID, !bolBuyOfByInvoiceTypeOfSide, dclTransfer, r.Description);
                AddInvoiceRow(arrDetail, lngPaidReceivedID, r.CustomerID, bolBuyOfByInvoiceTypeOfSide, dclDiscountPrice, r.Description);
                AddInvoiceRow(arrDetail, lngMakerID, r.CustomerID, !bolBuyOfByInvoiceTypeOfSide, dclSumProductsByProductTypeOfTax, r.Description);

                // The balance is checked before the old document is flagged, so an unbalanced
                // invoice throws while the old document keeps its state and nothing new is saved.
                if (arrDetail.Sum(row => row.Debit) != arrDetail.Sum(row => row.Creditor))
                    throw new InvalidOperationException("جمع بدهکار و بستانکار سند حسابداری فاکتور شماره " + r.DocumentNumber + " برابر نیست.");

                long lngOldDocumentNumber = 0;
                // On edit the old header is flagged Recycle.Edit and its number is reused, so the
                // document number stays the same across edits.
                if (oOldAccount != null)
                {
                    oOldAccount.Recycle = (int)Recycle.Edit;
                    lngOldDocumentNumber = oOldAccount.DocumentNumber;
                    dc.SubmitChanges();
                }
                // DraftID links the header back to its invoice; later edits, deletes and
                // InvoicesWithoutDocument find it that way. BillNumber carries the invoice's own
                // number.
                var oAccount = new TblAccount
                {
                    StoreID = clsPublic.StoreId,
                    Automatic = 1,
                    MainDocumentID = r.MainDocumentID,
                    Recycle = (int)Recycle.Exist,
                    CustomerID = r.TblCustomer.CustomerID,
                    AccountDate = r.InvoiceDate,
                    Description = r.Description,
                    DocumentNumber = (lngOldDocumentNumber == 0 ? MaxDocumentNumber() : lngOldDocumentNumber),
                    UserID = clsPublic.shortUserID,
                    AccountDateTimeRegister = clsPublic.ServerDateTim(),
                    AccountType = (int)EnumarationAccount.AccountNoeSanad.SanadeHesabdari,
                    BillNumber = r.DocumentNumber,
                    DraftID = r.InvoiceID
                };

                // The header is submitted first, so its AccountID is set before being copied into
                // each detail row.
                dc.TblAccounts.InsertOnSubmit(oAccount);
                dc.SubmitChanges();
                // RowIndex numbers the kept rows from 1 in the order they were added; skipped zero
                // rows leave no gaps.
                int intRight = 1;
                foreach (var d in arrDetail)
                {
                    d.AccountID = oAccount.AccountID;
                    d.RowIndex = intRight++;
                    dc.TblAccountDetails.InsertOnSubmit(d);
                }

                dc.SubmitChanges();
                return oAccount.AccountID;
            }
        }

        /// <summary>
        /// Lists, in ascending InvoiceID order, each existing non-pre-invoice of the four posting
        /// types that has no automatic document with Recycle equal to Exist, paired with its type
        /// byte. The anonymous projection is loaded with ToList before the KeyValuePair values are
        /// built, so that step runs in memory.
        /// </summary>
        public static System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<long, byte>> InvoicesWithoutDocument ()
        {
            byte exist = (byte)Recycle.Exist; byte buy = (byte)Invoice_And_PayReceipt_Type.Kharid;
            byte sale = (byte)Invoice_And_PayReceipt_Type.Forosh;
            byte returnOfSale = (byte)Invoice_And_PayReceipt_Type.SanadePardakht;
             byte returnOfBuy = (byte)Invoice_And_PayReceipt_Type.SanadeDaryaft;
            return BellaVan.Core.Db.Read (db =>  db.TblInvoices.Where(ti => ti.Recycle == exist && ti.IsPreInvoice == false && (ti.InvoiceType == buy || ti.InvoiceType == sale || ti.InvoiceType == returnOfSale || ti.InvoiceType == returnOfBuy) && !db.TblAccounts.Any(ta => ta.DraftID == ti.InvoiceID && ta.Automatic == 1 && ta.Recycle == exist)).OrderBy(ti => ti.InvoiceID).Select(ti => new { ti.InvoiceID, ti.InvoiceType }).ToList().Select(x => new KeyValuePair<long, byte> (x.InvoiceID, x.InvoiceType)).ToList ());
        }

        /// <summary>
        /// Posts a new document for each invoice found and counts the calls that return an
        /// AccountID above 0. An unbalanced invoice throws and stops the loop, while the documents
        /// already posted stay saved.
        /// </summary>
        public int PostMissingInvoiceDocuments()
        {
            int count = 0;
            foreach (var item in InvoicesWithoutDocument())
            {
                if (Invoice_AccountingDocumentAtumatic(item.Key, (Invoice_And_PayReceipt_Type)item.Value, 0, Document_Type.AddDocument) > 0)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Returns 85 while a customer with that ID exists and is not recycled, and 99 otherwise.
        /// </summary>
        private static Int64 PurchasedServicesAccountID()
        {
            var haveDefined = 85L; //خدمات خریداری شده
            if (!clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Any(c => c.CustomerID == haveDefined && c.Recycle == false))
                return 99;
            return haveDefined;
        }

        /// <summary>
        /// Adds one detail row holding both IDs: the account on the chosen side and the partner on
        /// the other. A zero amount adds nothing. A negative amount becomes positive on the
        /// opposite side, so -50 asked as a debit is stored as a 50 credit. Each row gets BankId 0
        /// and PayReceiptID 8.
        /// </summary>
        private static void AddInvoiceRow(List<TblAccountDetail> rows, Int64 lngAccountID,
            Int64 lngPartnerID, bool bolDebitSide, decimal dclAmount, string strDescription)
        {
            if (dclAmount == 0)
                return;

            if (dclAmount < 0)
            {
                bolDebitSide = !bolDebitSide;
                dclAmount = -dclAmount;
            }

            rows.Add(new TblAccountDetail
            {
                BankId = 0,
                Debit = bolDebitSide ? dclAmount : 0,
                Creditor = bolDebitSide ? 0 : dclAmount,
                DebitID = (bolDebitSide ? lngAccountID : lngPartnerID),
                CreditorID = (bolDebitSide ? lngPartnerID : lngAccountID),
                RowDescription = strDescription,
                PayReceiptID = 8 //سند حسابداری 
            });
        }

        /// <summary>
        /// Returns the pay/receipt types allowed for a document kind, sorted by PayReceiptValue in
        /// memory after loading. Daryaft and Pardakht share Diposit, RestoreAccounting and
        /// LendToMe. HazineKala takes every type except MoneyReturn, and an unlisted kind gets all
        /// types.
        /// </summary>
        public static List<TblPayReceiptType> PayReciptList(EnumarationAccount.AccountNoeSanad noeSanad)
        {
            switch (noeSanad)
            {
                case EnumarationAccount.AccountNoeSanad.Daryaft:
                    return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblPayReceiptTypes.Where(wc =>
                                    wc.PayReceiptValue == (int)Gooder_PayReceiptTypeForm.Diposit ||
                                    wc.PayReceiptValue == (int)Gooder_PayReceiptTypeForm.RestoreAccounting ||
                                    wc.PayReceiptValue == (int)Gooder_PayReceiptTypeForm.LendToMe ||
                                    wc.PayReceiptValue == (int)Gooder_PayReceiptTypeForm.MoneyReturn ||
                                    wc.PayReceiptValue == (int)Gooder_PayReceiptTypeForm.IncomeInterest).ToList().
                                    OrderBy(od => od.PayReceiptValue).ToList();

                case EnumarationAccount.AccountNoeSanad.Pardakht:
                    return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblPayReceiptTypes.Where(wc =>
                                    wc.PayReceiptValue == (int)Gooder_PayReceiptTypeForm.Diposit ||
                                    wc.PayReceiptValue == (int)Gooder_PayReceiptTypeForm.RestoreAccounting ||
                                    wc.PayReceiptValue == (int)Gooder_PayReceiptTypeForm.LendToMe ||
                                    wc.PayReceiptValue == (int)Gooder_PayReceiptTypeForm.LendFromMe ||
                                    wc.PayReceiptValue == (int)Gooder_PayReceiptTypeForm.AmountPayable).ToList().
                                    OrderBy(od => od.PayReceiptValue).ToList();

                case EnumarationAccount.AccountNoeSanad.SanadeHesabdari:
                    return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblPayReceiptTypes.Where(wc =>
                                    wc.PayReceiptValue == (int)Gooder_PayReceiptTypeForm.AccountingAccount ||
                                    wc.PayReceiptValue == (int)Gooder_PayReceiptTypeForm.RestoreAccounting ||
                                    wc.PayReceiptValue == (int)Gooder_PayReceiptTypeForm.MillitaryCharges).ToList().
                                    OrderBy(od => od.PayReceiptValue).ToList();

                case EnumarationAccount.AccountNoeSanad.HazineKala:
                    return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblPayReceiptTypes.Where(wc =>
                                    wc.PayReceiptValue != (int)Gooder_PayReceiptTypeForm.MoneyReturn).ToList().
                                    OrderBy(od => od.PayReceiptValue).ToList();

                default:
                    return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblPayReceiptTypes.ToList().
                                   OrderBy(od => od.PayReceiptValue).ToList();

            }
        }

        /// <summary>
        /// Returns the first existing document with this number, or null when none matches.
        /// </summary>
        internal TblAccount ReturnTblAccountWithDocumentNumber(long lngDocumentNumber)
        {
            var oTable = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts.
                 Where(aid => aid.DocumentNumber == lngDocumentNumber &&
                              aid.Recycle == (int)Recycle.Exist).FirstOrDefault();
            if (oTable != null)
                return oTable;
            else
                return null;
        }

        /// <summary>
        /// ToList yields an empty list rather than null when the account has no rows, so the null
        /// branch is never taken.
        /// </summary>
        internal List<TblAccountDetail> ReturnTblAccountDetails(long lngAccountID)
        {
            var oTable = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails.
                 Where(aid => aid.AccountID == lngAccountID).ToList();
            if (oTable != null)
                return oTable;
            else
                return null;
        }
        #region     شماره گذاری

        /// <summary>
        /// Proposes one above the largest document number across all accounts, recycled ones
        /// included. A maximum of 0 gives 1, and so does an empty table, whose Max throws and is
        /// caught. The proposal goes to clsNetworkDb.ReserveNumber under the AccountDocument key,
        /// and that call's result is returned.
        /// </summary>
        internal long MaxDocumentNumber()
        {
            long lngMaxNumber = 0;
            try
            {
                lngMaxNumber = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts.
                              Max(mx => mx.DocumentNumber);
                if (lngMaxNumber != 0) lngMaxNumber++;
                else lngMaxNumber = 1;
            }
            catch (Exception)
            {
                lngMaxNumber = 1;
            }

            return clsNetworkDb.ReserveNumber("AccountDocument", lngMaxNumber); 
        }
        /// <summary>
        /// Uses the same one-above-maximum rule for AccountID, with 1 for an empty table, but does
        /// not reserve the number.
        /// </summary>
        internal long MaxAccountID()
        {
            long lngMaxAccountID = 0;// متغیر شماره نمودار حسابداری
            try
            {
                lngMaxAccountID = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts.Max(mx => mx.AccountID);
                if (lngMaxAccountID != 0) lngMaxAccountID += 1;
                else lngMaxAccountID = 1;
            }
            catch (Exception)
            {
                lngMaxAccountID = 1;
            }

            return lngMaxAccountID;
        }

        #endregion
    }


    /// <summary>
    /// Plain holder for one pay/receipt line: type name, price, check date, check serial and
    /// description.
    /// </summary>
    public class PayReceiptPropertyForFrint
    {
        public string PayReceiptTypeName { get; set; }

        public long Price { get; set; }

        public DateTime CheckDate { get; set; }

        public int SerialeCheck { get; set; }

        public string Description { get; set; }

    }
}
