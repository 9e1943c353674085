/*
 * Posts self-balancing accounting documents and reads the ledger balances behind them, here to
 * settle VAT. clsVatSettlement.Compute reads the VAT payable and receivable balances through a
 * date via clsStandardDoc.Balance. clsVatSettlement.Post validates the offset and the payment,
 * builds up to two Line objects and hands them to clsStandardDoc.Post, which writes a header and
 * two detail rows per line through the shared data context. Delete soft-deletes a posted header by
 * its document number. UnbalancedDocuments lists live headers whose detail rows do not net to
 * zero. EnsureAccount finds or creates a named ledger account under a chart group in its own
 * context.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Transactions;
using static ObvaVo.Windows.Enumaration;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// Automatically posted, already-balanced accounting documents (VAT settlement, VAT contra, opening balances, retained earnings).
    /// The account and the amounts are computed by the software; the caller supplies the date and, for a cash/bank payment, the cash or bank account.
    /// </summary>
    internal static class clsStandardDoc
    {
        /// <summary>
        /// Ledger account IDs stored in DebitID/CreditorID of detail rows; Balance and the VAT
        /// settlement read and post against the first two.
        /// </summary>
        public const long VatPayable = 26;
        public const long VatReceivable = 25;
        public const long OpeningBalance = 89;

        /// <summary>
        /// Null becomes an empty string, and the trimmed text is cut to at most max characters, so
        /// Trim(" abc ", 2) gives "ab".
        /// </summary>
        public static string Trim(string text, int max)
        {
            text = (text ?? "").Trim();
            return text.Length <= max ? text : text.Substring(0, max);
        }

        /// <summary>
        /// Posts a balanced document. A row whose amount is zero is dropped.
        /// <paramref name="billNumber"/> is the reference that relates this document to its source;
        /// it is <b>not</b> the document number.
        /// Returns the DocumentNumber of the posted document, or 0 when nothing was posted.
        /// </summary>
        public static long Post(DateTime date, string description, long billNumber, IList<Line> lines)
        {
            // Only positive amounts survive, so zero and negative rows are both dropped before
            // validation; a Line with unset accounts and amount 0 therefore never throws.
            List<Line> rows = lines.Where(l => l.Amount > 0).ToList();
            if (rows.Count == 0)
                return 0;
            foreach (Line l in rows)
                if (l.Debit <= 0 || l.Credit <= 0 || l.Debit == l.Credit)
                    throw new InvalidOperationException("حساب‌های سند کامل نیست؛ حساب بدهکار و بستانکار هر ردیف باید مشخص و متفاوت باشد.");

            BellaVanRepositorydbmlDataContext db = Db.Shared;
            // Allocates the main-document serial for the DailyCash type, which the header keeps in
            // MainDocumentID.
            long serial = clsMainDocument.NewDocumentID(Invoice_And_PayReceipt_Type.DailyCash, 0, clsMainDocument.MaxDocumentSerialNumber(), 0);
            TblAccount header = new TblAccount
            {
                Recycle = (int)Recycle.INUSEDATA,
                StoreID = clsPublic.StoreId,
                CustomerID = 0,
                AccountDate = date.Date,
                Description = Trim(description, 250),
                DocumentNumber = new clsAccount().MaxDocumentNumber(),
                DraftID = 0,
                BillNumber = billNumber,
                UserID = clsPublic.shortUserID,
                MainDocumentID = serial,
                AccountDateTimeRegister = clsPublic.ServerDateTim(),
                AccountType = (int)Invoice_And_PayReceipt_Type.DailyCash
            };
            // The header is submitted on its own first so that the database fills
            // header.AccountID, which every detail row below needs.
            db.TblAccounts.InsertOnSubmit(header);
            db.SubmitChanges();

            // Each Line becomes two detail rows with consecutive RowIndex values, credit row
            // first: the first line gives rows 1 and 2, the second rows 3 and 4.
            int rowIndex = 1;
            int payReceipt = (int)EnumarationAccount.PayReciptType.SanadeHesabdari;
            foreach (Line l in rows)
            {
                string text = Trim(l.Text, 250);
                // Credit-side row: Creditor holds the amount, Debit is 0, and it takes the credit
                // side's bank/cash IDs; both account IDs are stored on every row, which lets
                // Balance filter by either side.
                db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail
                {
                    AccountID = header.AccountID,
                    BankId = l.CreditBankId, CashID = l.CreditCashId, DraftCostID = 0,
                    Debit = 0, Creditor = l.Amount, DebitID = l.Debit, CreditorID = l.Credit,
                    PayReceiptID = payReceipt, RowDescription = text, RowIndex = rowIndex++
                });
                // The debit-side row mirrors the one above, so each Line adds equal totals to
                // Debit and Creditor and the document stays balanced.
                db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail
                {
                    AccountID = header.AccountID,
                    BankId = l.DebitBankId, CashID = l.DebitCashId, DraftCostID = 0,
                    Debit = l.Amount, Creditor = 0, DebitID = l.Debit, CreditorID = l.Credit,
                    PayReceiptID = payReceipt, RowDescription = text, RowIndex = rowIndex++
                });
            }
            db.SubmitChanges();
            return header.DocumentNumber;
        }

        /// <summary>
        /// Soft delete: live DailyCash headers with that number are flagged as recycled, and their
        /// detail rows stay but drop out of Balance and UnbalancedDocuments, which filter on the
        /// header's Recycle. A number of 0 or less, as Post returns when nothing was posted, is
        /// ignored.
        /// </summary>
        public static void Delete(long documentNumber)
        {
            if (documentNumber <= 0)
                return;
            byte exist = (byte)Recycle.INUSEDATA;
            BellaVanRepositorydbmlDataContext db = Db.Shared;
            foreach (TblAccount old in db.TblAccounts.Where(a => a.DocumentNumber == documentNumber && a.Recycle == exist && a.AccountType == (int)Invoice_And_PayReceipt_Type.DailyCash).ToList())
                old.Recycle = (int)Recycle.RECYCLEDDATA;
            db.SubmitChanges();
        }

        /// <summary>
        /// Property names match the column aliases in the SQL below, which ExecuteQuery uses to
        /// fill them.
        /// </summary>
        public sealed class UnbalancedDocument
        {
            public long DocumentNumber { get; set; }
            public decimal TotalDebit { get; set; }
            public decimal TotalCredit { get; set; }
        }

        /// <summary>
        /// Up to 20 live documents whose total debit differs from their total credit.
        /// </summary>
        public static List<UnbalancedDocument> UnbalancedDocuments()
        {
            byte exist = (byte)Recycle.INUSEDATA;
            // ExecuteQuery sends {0} as a query parameter. Grouping is per header, so two headers
            // sharing a DocumentNumber are checked separately; headers without detail rows are
            // excluded by the inner join, and every account type is included, not only DailyCash.
            return Db.Read(db => db.ExecuteQuery<UnbalancedDocument>(
                    "SELECT TOP 20 a.DocumentNumber AS DocumentNumber, SUM(d.Debit) AS TotalDebit, SUM(d.Creditor) AS TotalCredit " +
                    "FROM TblAccount a INNER JOIN TblAccountDetails d ON d.AccountID = a.AccountID " +
                    "WHERE a.Recycle = {0} GROUP BY a.AccountID, a.DocumentNumber HAVING SUM(d.Debit) <> SUM(d.Creditor) ORDER BY a.DocumentNumber", exist).ToList());
        }

        /// <summary>Debit minus credit of one ledger account over live documents dated up to <paramref name="to"/>.</summary>
        public static decimal Balance(long accountId, DateTime to)
        {
            if (accountId <= 0)
                return 0;
            byte exist = (byte)Recycle.INUSEDATA;
            // Comparing against the next midnight includes every entry dated on the 'to' day
            // whatever its time part: 10 March 15:00 gives before = 11 March 00:00.
            DateTime before = to.Date.AddDays(1);
            return Db.Read(db =>
            {
                IQueryable<TblAccountDetail> rows = db.TblAccountDetails.Where(d => d.TblAccount.Recycle == exist && d.TblAccount.AccountDate < before);
                // The decimal? cast makes Sum yield null on no rows, which becomes 0. A Line's
                // credit row stores Debit 0, so only its debit row adds here, and likewise only
                // its credit row adds below: a 100 line debiting 26 and crediting 25 gives
                // Balance(26) = 100 and Balance(25) = -100.
                decimal debit = rows.Where(d => d.DebitID == accountId).Sum(d => (decimal?)d.Debit) ?? 0;
                decimal credit = rows.Where(d => d.CreditorID == accountId).Sum(d => (decimal?)d.Creditor) ?? 0;
                return debit - credit;
            });
        }

        /// <summary>The live ledger account of that name under <paramref name="parentAccID"/>, created on first use.</summary>
        public static long EnsureAccount(string name, long parentAccID, long fallbackAccID, string description)
        {
            long parentId;
            // Suppress keeps the lookup and insert out of any ambient transaction, and this
            // context, separate from Db.Shared used by Post, is disposed at the end.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (BellaVanRepositorydbmlDataContext db = Db.NewContext())
            {
                AccountChart chart = clsAccountChart.Load();
                AccountNode parent;
                // Falls back to fallbackAccID when parentAccID is not in the chart, and throws
                // when neither is found.
                if (!chart.ByAccID.TryGetValue(parentAccID, out parent) && !chart.ByAccID.TryGetValue(fallbackAccID, out parent))
                    throw new InvalidOperationException("حساب «" + name + "» ساخته نشد: گروه حساب مربوط در کدینگ پیدا نشد.");
                parentId = parent.AccID;

                // An existing live account of the same name under the same parent is returned, so
                // repeated calls with one name create it once.
                TblCustomer existing = db.TblCustomers.FirstOrDefault(c => c.Recycle == false && c.AccParentID == parentId && c.CustomerName == name);
                if (existing != null)
                    return existing.CustomerID;

                // The top-level group of the chart decides the commerce type, balance type and
                // nature of the new account.
                AccountNode root = parent;
                while (root.Parent != null)
                    root = root.Parent;
                long prefix = parent.ChildPrefix;
                if (prefix < 0)
                    throw new InvalidOperationException("حساب «" + name + "» ساخته نشد: کد حساب گروه بیش از حد طولانی است.");
                // The next code is one past the highest live code under the parent, so the first
                // account in an empty group gets 1.
                long code = db.TblCustomers.Where(c => c.Recycle == false && c.AccParentID == parentId).Max(c => (long?)c.CustomerCod) ?? 0;
                code += 1;
                int acctype = root.AccID == (long)clsPublic.HesabTypeDetail.ModirAmel ? (int)clsPublic.CommerceType.Supplier
                    : root.AccID == (long)clsPublic.HesabTypeDetail.ModirMali ? (int)clsPublic.CommerceType.Customer
                    : (int)clsPublic.CommerceType.DealerOrAssociate;
                TblCustomer row = new TblCustomer
                {
                    StoreID = clsPublic.StoreId,
                    LevelID = 1,
                    TurnID = 1,
                    CustomerAccType = acctype,
                    AccID = clsAcc.MaxAccID(),
                    IdentityID = 7,
                    Recycle = false,
                    RelationID = 2,
                    CustomerName = name,
                    AccMainCod = prefix,
                    CustomerCod = code,
                    Description = description,
                    AccParentID = parentId,
                    TypeOfBalance = clsAccountChart.DefaultBalanceOfGroup(root.AccID),
                    Nature = clsAccountChart.NatureOfGroup(root.AccID),
                };
                db.TblCustomers.InsertOnSubmit(row);
                db.SubmitChanges();
                return row.CustomerID;
            }
        }

        /// <summary>Amounts on a balancing document are whole riyals.</summary>
        public static decimal RoundMoney(decimal value)
        {
            // Midpoints go away from zero, so 2.5 becomes 3 and -2.5 becomes -3, where
            // Math.Round's default would give 2 and -2.
            return Math.Round(value, 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// One debit/credit pair of a document, which Post turns into two detail rows; Debit and
        /// Credit are ledger account IDs that must be positive and differ whenever Amount is
        /// positive.
        /// </summary>
        public sealed class Line
        {
            public long Debit;
            public long Credit;
            public decimal Amount;
            public string Text;
            public int DebitBankId;
            public int DebitCashId;
            public int CreditBankId;
            public int CreditCashId;
        }
    }

    /// <summary>
    /// The settlement of VAT: the input tax is offset against the output tax, and the remaining output tax may be paid from a cash or bank account.
    /// </summary>
    internal static class clsVatSettlement
    {
        /// <summary>
        /// Payable is positive when VAT payable has a credit balance, and Receivable when VAT
        /// receivable has a debit balance. Payable 1000 and Receivable 300 give Offset 300,
        /// DueAfterOffset 700 and ClaimAfterOffset 0; Payable 200 and Receivable 500 give Offset
        /// 200, DueAfterOffset 0 and ClaimAfterOffset 300.
        /// </summary>
        public sealed class State
        {
            public decimal Payable;
            public decimal Receivable;
            /// <summary>The amount netted between output and input tax.</summary>
            public decimal Offset { get { return Payable > 0 && Receivable > 0 ? Math.Min(Payable, Receivable) : 0; } }
            public decimal DueAfterOffset { get { return Payable > 0 ? Payable - Offset : 0; } }
            public decimal ClaimAfterOffset { get { return Receivable > 0 ? Receivable - Offset : 0; } }
        }

        public static State Compute(DateTime to)
        {
            return new State
            {
                Payable = -clsStandardDoc.Balance(clsStandardDoc.VatPayable, to),
                Receivable = clsStandardDoc.Balance(clsStandardDoc.VatReceivable, to),
            };
        }

        /// <summary>
        /// Posts the adjustment document: debit VAT payable, credit VAT receivable for the offset; and debit VAT payable, credit the cash or bank account for the payment.
        /// Returns an error message, or null.
        /// </summary>
        public static string Post(DateTime date, long payAccount, int payBankId, int payCashId, decimal payAmount, string reference, out long documentNumber)
        {
            documentNumber = 0;
            // Balances are read through the posting date itself, so entries dated that day count.
            State state = Compute(date);
            decimal offset = clsStandardDoc.RoundMoney(state.Offset);
            // Rounded before the checks, while DueAfterOffset is compared unrounded.
            payAmount = clsStandardDoc.RoundMoney(payAmount);
            if (payAmount < 0)
                return "مبلغ پرداخت نمی‌تواند منفی باشد.";
            if (payAmount > 0 && payAccount <= 0)
                return "صندوق یا بانک پرداخت را انتخاب کنید.";
            if (payAmount > state.DueAfterOffset)
                return "مبلغ پرداخت از بدهی مالیات بر ارزش افزوده (" + state.DueAfterOffset.ToString("N0", System.Globalization.CultureInfo.InvariantCulture) + ") بیشتر است.";
            // At least one of the two lines must be positive, because Post drops the rest.
            if (offset <= 0 && payAmount <= 0)
                return "تا این تاریخ مبلغی برای تهاتر یا پرداخت مالیات بر ارزش افزوده نیست.";
            string description = "تسویه مالیات و عوارض بر ارزش افزوده تا " + clsDigits.Convert(clsPublic.ConvertEnglishDateToPersianDate(date))
                + (string.IsNullOrWhiteSpace(reference) ? "" : "، پیگیری " + reference.Trim());
            var lines = new List<clsStandardDoc.Line>();
            // A zero offset line is dropped by Post, as is a zero payment line, so payAccount may
            // be 0 when nothing is paid without failing Post's account check.
            lines.Add(new clsStandardDoc.Line { Debit = clsStandardDoc.VatPayable, Credit = clsStandardDoc.VatReceivable, Amount = offset, Text = "تهاتر مالیات خرید با مالیات فروش" });
            lines.Add(new clsStandardDoc.Line { Debit = clsStandardDoc.VatPayable, Credit = payAccount, Amount = payAmount, Text = "پرداخت مالیات بر ارزش افزوده به سازمان امور مالیاتی" + (string.IsNullOrWhiteSpace(reference) ? "" : "، پیگیری " + reference.Trim()), CreditBankId = payBankId, CreditCashId = payCashId });
            // With Payable 1000, Receivable 300 and a payment of 700, lines of 300 and 700 both
            // debit VAT payable, leaving both VAT balances at 0; a billNumber of 0 gives no source
            // reference.
            documentNumber = clsStandardDoc.Post(date, description, 0, lines);
            return null;
        }
    }
}
