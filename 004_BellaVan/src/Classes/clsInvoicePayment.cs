/*
 * Loads and saves the payment-receipt accounting document tied to a sales invoice, all through the
 * shared data context on clsPublic. CardReaders offers active banks of type 0 as card readers.
 * TryLoad turns the debit rows of an invoice's single active, non-automatic type-8 document into
 * PosPayment entries. Save either moves the replaced invoice's documents to the new invoice, or
 * archives them and writes a new type-8 document with a credit row and a debit row per positive
 * payment. Save calls SubmitChanges several times, so a later exception does not undo steps
 * already sent to the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.TouchPos;

namespace BellaVan.Classes
{
    internal static class clsInvoicePayment
    {
        // عنوان ثابت ردیف پرداخت نقدی.
        private const string CashTitle = "نقد";

        /// <summary>
        /// The filtered banks are materialized with ToList before the projection, so Trim and the
        /// null checks run in memory. Banks with BankId 0 or less are excluded, since 0 stands for
        /// cash in TryLoad and Save. Detail uses Branch when it holds non-whitespace text,
        /// otherwise Jari, with null treated as empty.
        /// </summary>
        public static List<PosCardReader> CardReaders()
        {
            return (from b in
                    (from b in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBanks
                     where b.Recycle == 0 && b.Type == 0 && b.BankId > 0
                     orderby b.BankName
                     select b).ToList()
                   select new PosCardReader
                   {
                       BankId = b.BankId,
                       Name = (b.BankName ?? "").Trim(),
                       Detail = !string.IsNullOrWhiteSpace(b.Branch) ? b.Branch.Trim() : (b.Jari ?? "").Trim(),
                   }).ToList();
        }

        /// <summary>
        /// وضعیت پرداخت فاکتور را بارگذاری می‌کند.
        /// true با فهرست تهی: برای فاکتور سند دریافت وجهی ثبت نشده است.
        /// true با فهرست: پرداخت‌های ثبت‌شده فاکتور.
        /// false: بیش از یک سند، نوع سند دیگر یا ردیف با نوع دریافت نامعلوم — بارگذاری ممکن نیست.
        /// </summary>
        public static bool TryLoad(long invoiceId, out List<PosPayment> payments)
        {
            // The list is assigned first so callers get a non-null, empty list even when false is
            // returned.
            payments = new List<PosPayment>();
            var ctx = clsPublic.BellaVanRepositorydbmlDataContextInstance;

            // Recycle 1 marks live rows; Save writes 2 or 3 here when it archives a document.
            const byte exist = 1;   // رکوردهای فعال.

            var documents = ctx.TblAccounts
                .Where(a => a.DraftID == invoiceId && a.Automatic == 0 && a.Recycle == exist)
                .ToList();

            if (documents.Count == 0)
                return true;                // سند دریافت وجهی برای فاکتور نیست.

            // Only one type-8 document can be mapped back to payments; any other shape makes
            // loading impossible.
            if (documents.Count > 1 || documents[0].AccountType != 8)
                return false;               // چند سند یا نوع دیگر سند.

            long accountId = documents[0].AccountID;
            var details = ctx.TblAccountDetails.Where(d => d.AccountID == accountId).ToList();

            // ردیفی جز نقد (0) و بانک (1) بارگذاری نمی‌شود.
            if (details.Any(d => d.PayReceiptID != 0 && d.PayReceiptID != 1))
                return false;

            // ردیف‌های بدهکار (وجه دریافتی) به ترتیب ردیف.
            foreach (var r in details.Where(r => r.Debit > 0).OrderBy(r => r.RowIndex))
            {
                // A row counts as cash when PayReceiptID is 0 or when a bank row has BankId 0. For
                // example, PayReceiptID 1 with BankId 0 becomes a cash payment with BankId 0 and
                // CashTitle.
                bool cash = r.PayReceiptID == 0 || r.BankId == 0;
                string title = CashTitle;
                if (!cash)
                {
                    int bankId = r.BankId;
                    // A missing bank or a null name falls back to the fixed card-reader title.
                    title = ctx.TblBanks.Where(b => b.BankId == bankId).Select(b => b.BankName).FirstOrDefault() ?? "کارتخوان";
                }

                // Save writes each payment as a credit row and a debit row sharing one RowIndex,
                // so reading only rows with Debit > 0 yields one payment per pair.
                payments.Add(new PosPayment
                {
                    BankId = cash ? 0 : r.BankId,
                    Title = title,
                    Amount = r.Debit,
                });
            }

            return true;
        }

        /// <summary>
        /// سند دریافت وجه فاکتور را ثبت می‌کند و سندهای فاکتور جایگزین‌شده را بایگانی می‌کند.
        /// payments = null یعنی سندهای فاکتور جایگزین‌شده بدون تغییر به فاکتور جدید منتقل شوند.
        /// </summary>
        public static long Save(long invoiceId, long replacedInvoiceId, IList<PosPayment> payments)
        {
            var ctx = clsPublic.BellaVanRepositorydbmlDataContextInstance;

            const byte exist = 1;

            // سندهای دریافت وجه فعال فاکتور جایگزین‌شده.
            var replacedDocuments = replacedInvoiceId == 0L
                ? new List<TblAccount>()
                : ctx.TblAccounts
                    .Where(a => a.DraftID == replacedInvoiceId && a.Automatic == 0 && a.Recycle == exist)
                    .ToList();

            // انتقال سندهای قبلی به فاکتور جدید
            if (payments == null)
            {
                // Each active document of the replaced invoice is re-pointed to the new invoice.
                // With replacedInvoiceId 0 the list is empty, so nothing changes and 0 is
                // returned.
                foreach (var account in replacedDocuments)
                    account.DraftID = invoiceId;

                ctx.SubmitChanges();
                return replacedDocuments.Count > 0 ? replacedDocuments[0].AccountID : 0L;
            }

            // The invoice is only required when payments is non-null; the transfer path above
            // never reads it.
            var invoice = ctx.TblInvoices.FirstOrDefault(i => i.InvoiceID == invoiceId);
            if (invoice == null)
                throw new InvalidOperationException("فاکتور برای ثبت دریافت وجه پیدا نشد.");

            // ردیف‌های صفر و منفی کنار گذاشته می‌شوند.
            var list = payments.Where(p => p.Amount > 0).ToList();

            // شماره سریال سند قبلی حفظ می‌شود.
            var previous = replacedDocuments.FirstOrDefault();
            // If the old main document row is missing, FirstOrDefault yields 0, and a fresh serial
            // is taken further down.
            long documentSerialNumber = 0L;
            if (previous != null)
            {
                long mainDocumentId = previous.MainDocumentID;
                documentSerialNumber = ctx.TblMainDocuments
                    .Where(m => m.MainDocumentID == mainDocumentId)
                    .Select(m => m.DocumentSerialNumber).FirstOrDefault();
            }

            // Code 2 is used when positive payments will replace the old document, 3 when none
            // remain. For example, payments of 0 and -5 leave list empty, so the old documents get
            // 3 and Save returns 0.
            byte oldDocumentRecycle = list.Count > 0 ? (byte)2 : (byte)3;   // 2=اصلاح، 3=حذف
            foreach (var account in replacedDocuments)
            {
                account.Recycle = oldDocumentRecycle;
                long mainId = account.MainDocumentID;
                var oldMain = ctx.TblMainDocuments.FirstOrDefault(m => m.MainDocumentID == mainId);
                if (oldMain != null)
                    oldMain.Recycle = oldDocumentRecycle;

                // Each archived document gets one TblRecycle row holding its old MainDocumentID,
                // the machine, the user and the time.
                ctx.TblRecycles.InsertOnSubmit(new TblRecycle
                {
                    ComputerName = Environment.MachineName,
                    DocumetMainIDBeforeEdit = account.MainDocumentID,
                    RecycleDateTime = DateTime.Now,
                    RecycleType = oldDocumentRecycle,
                    RefrenceID = 4,
                    UserID = clsPublic.shortUserID,
                });
            }

            // The archive is submitted before the new document is built, so it persists even if a
            // later check throws.
            ctx.SubmitChanges();
            if (list.Count == 0)
                return 0L;

            // حساب وجه نقد از نخستین صندوق فعال.
            long cashCustomerId = 0;
            bool hasCash = list.Any(p => p.IsCash);
            // The cash account is only looked up when some payment is cash. It comes from the
            // active cash box with the lowest CashID; a missing box or CustomerID 0 throws.
            if (hasCash)
            {
                var cash = ctx.TblCashes.Where(c => c.Recycle == exist).OrderBy(c => c.CashID).FirstOrDefault();
                if (cash == null || cash.CustomerID == 0)
                    throw new InvalidOperationException("صندوق تعریف نشده است؛ دریافت نقد ثبت نمی‌شود. ابتدا صندوق را تعریف کنید.");
                cashCustomerId = cash.CustomerID;
            }

            if (documentSerialNumber == 0)
                documentSerialNumber = clsMainDocument.MaxDocumentSerialNumber();

            // The new main document takes the invoice customer and the kept or newly drawn serial
            // number.
            long mainDocumentId2 = clsMainDocument.NewDocumentID(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.PayFactor, invoice.CustomerID, documentSerialNumber, 0);

            // StoreID and DocumentNumber come from the replaced document when there is one, so a
            // re-saved receipt keeps its number. AccountType 8 and Automatic 0 match the filter
            // TryLoad reads back.
            var account2 = new TblAccount
            {
                StoreID = previous != null ? previous.StoreID : invoice.StoreID,
                MainDocumentID = mainDocumentId2,
                Recycle = exist,
                CustomerID = invoice.CustomerID,
                AccountDate = invoice.InvoiceDate,
                Description = "دریافت وجه فاکتور فروش شماره " + invoice.DocumentNumber,
                DocumentNumber = previous != null ? previous.DocumentNumber : new clsAccount().MaxDocumentNumber(),
                UserID = clsPublic.shortUserID,
                AccountDateTimeRegister = clsPublic.ServerDateTim(),
                AccountType = 8,
                BillNumber = invoice.DocumentNumber,
                DraftID = invoice.InvoiceID,
                Automatic = 0,
            };
            ctx.TblAccounts.InsertOnSubmit(account2);
            // Submitted here so account2.AccountID is set before the detail rows reference it.
            ctx.SubmitChanges();

            // One RowIndex per payment, starting at 1 and shared by that payment's two rows.
            int rowIndex = 1;
            foreach (var p in list)
            {
                long debitCustomerId;
                int bankId = 0;
                string rowDescription;

                if (p.IsCash)
                {
                    debitCustomerId = cashCustomerId;
                    rowDescription = "دریافت نقد";
                }
                else
                {
                    int card = p.BankId;
                    var bank = ctx.TblBanks.Where(b => b.BankId == card).FirstOrDefault();
                    // This throws after the header is already submitted but before any detail row
                    // is written.
                    if (bank == null || bank.CustomerID == 0)
                        throw new InvalidOperationException(string.Format("حساب کارتخوان «{0}» در تعریف بانک مشخص نشده است.", p.Title));

                    debitCustomerId = bank.CustomerID;
                    bankId = bank.BankId;
                    rowDescription = "";
                }

                // These are the only PayReceiptID values TryLoad accepts.
                byte payReceiptType = p.IsCash ? (byte)0 : (byte)1;     // 0=نقد، 1=بانک

                // Both rows carry the same accounts, CreditorID as the invoice customer and
                // DebitID as the cash or bank account; only Creditor and Debit differ. For
                // example, a 500 card payment at row 2 yields one row with Creditor 500 and one
                // with Debit 500, both with RowIndex 2.
                ctx.TblAccountDetails.InsertOnSubmit(new TblAccountDetail
                {
                    AccountID = account2.AccountID,
                    BankId = bankId,
                    Creditor = p.Amount,
                    Debit = 0,
                    DraftCostID = 0,
                    RowDescription = rowDescription,
                    CreditorID = invoice.CustomerID,
                    DebitID = debitCustomerId,
                    PayReceiptID = payReceiptType,
                    RowIndex = rowIndex,
                });
                ctx.TblAccountDetails.InsertOnSubmit(new TblAccountDetail
                {
                    AccountID = account2.AccountID,
                    BankId = bankId,
                    Creditor = 0,
                    Debit = p.Amount,
                    DraftCostID = 0,
                    RowDescription = rowDescription,
                    CreditorID = invoice.CustomerID,
                    DebitID = debitCustomerId,
                    PayReceiptID = payReceiptType,
                    RowIndex = rowIndex,
                });
                rowIndex++;
            }

            // The final submit writes all detail rows, and the new document's AccountID is
            // returned.
            ctx.SubmitChanges();
            return account2.AccountID;
        }
    }
}
