/*
 * Records a bank deposit, withdrawal or transfer between banks as an accounting document, and
 * computes a bank account's ledger balance. Save checks the request against bank, cash box and
 * customer records and builds a list of debit/credit side pairs, with parallel lists of amounts,
 * texts, notes and references. Only after every check passes does it insert a TblAccount header
 * and submit it. It then writes two TblAccountDetail rows per pair through AddLine and submits
 * again. Failures come back as a message string, and null means success.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>
    /// عملیات بانک: واریز، برداشت یا انتقال وجه بین حساب‌های بانکی.
    /// هر عملیات، ردیف‌های دوطرفهٔ حسابداری را با همان ساختار سند طرف‌حساب می‌سازد تا
    /// گردش حساب بانک با «مانده حساب بانک» در فرم طرف‌حساب یکسان باشد.
    /// </summary>
    public static class clsBankOperation
    {
        /// <summary>
        /// Kind selects which branch of Save runs; Title gives any value other than Withdraw or
        /// Transfer the deposit text.
        /// </summary>
        public enum Kind { Deposit, Withdraw, Transfer }

        /// <summary>حساب‌های پیش‌فرض هزینهٔ کارمزد.</summary>
        public static readonly long[] DefaultFeeAccounts = { 87, 95 };

        /// <summary>یک طرف واریز/برداشت: صندوق یا شخص، با مبلغ و پیگیری جداگانه.</summary>
        public class Party
        {
            /// <summary>
            /// A CashId above zero makes this party a cash box and CustomerId is then ignored;
            /// otherwise CustomerId must name an active customer.
            /// </summary>
            public int CashId;
            public long CustomerId;
            /// <summary>
            /// Must be above zero, and each party becomes its own pair of detail rows.
            /// </summary>
            public decimal Amount;
            /// <summary>
            /// Reference and Note are appended to this party's row text by RowText, after the
            /// operation text.
            /// </summary>
            public string Reference;
            public string Note;
        }

        /// <summary>
        /// درخواست عملیات بانکی. در واریز و برداشت، <see cref="Parties"/> تعداد دلخواهی طرف دارد
        /// و فیلدهای Amount و Fee فقط برای انتقال وجه استفاده می‌شوند.
        /// </summary>
        public class Request
        {
            /// <summary>
            /// Transfer reads Amount, Fee, FeeAccountId and ToBankId; Deposit and Withdraw read
            /// Parties and require Fee to be exactly zero.
            /// </summary>
            public Kind Kind;
            /// <summary>بانکی که عملیات روی آن حساب می‌شود (برای واریز و برداشت).</summary>
            public int BankId;
            /// <summary>بانک مقصد (فقط برای انتقال).</summary>
            public int ToBankId;
            /// <summary>مبلغ انتقال (فقط برای انتقال؛ واریز و برداشت مبلغ هر ردیف را در Parties دارد).</summary>
            public decimal Amount;
            /// <summary>کارمزد بانکی (فقط برای انتقال؛ همیشه برداشت از حساب مبدأ است).</summary>
            public decimal Fee;
            /// <summary>حساب هزینهٔ کارمزد (فقط برای انتقال وجه).</summary>
            public long FeeAccountId;
            /// <summary>
            /// Copied unchanged into the header's AccountDate.
            /// </summary>
            public DateTime Date;
            /// <summary>شماره پیگیری / رسید بانک.</summary>
            public string Reference;
            /// <summary>شرح مشترک سند.</summary>
            public string Description;
            /// <summary>طرف‌های واریز/برداشت — هر ردیف با مبلغ و پیگیری خود.</summary>
            public List<Party> Parties = new List<Party>();
        }

        /// <summary>
        /// One leg of a posting: the ledger account plus the bank or cash id written onto its
        /// detail row, with zero ids where the leg is neither.
        /// </summary>
        private class Side
        {
            public long AccountId;
            public int BankId;
            public int CashId;
        }

        /// <summary>
        /// Returns the leading text of the header description built in Save.
        /// </summary>
        public static string Title(Kind kind)
        {
            switch (kind)
            {
                case Kind.Withdraw:
                    return "برداشت وجه از حساب";
                case Kind.Transfer:
                    return "انتقال وجه بین بانک‌ها";
                default:
                    return "واریز وجه به حساب";
            }
        }


        /// <summary>مانده حساب بانک به همان شیوهٔ فرم طرف‌حساب (بدون فیلتر سال مالی).</summary>
        public static decimal Balance(BellaVanRepositorydbmlDataContext db, long accountId)
        {
            // Non-positive ids return zero without querying the database.
            if (accountId <= 0)
                return 0;

            // Only detail rows whose header has Recycle == 1 are counted, which is the value Save
            // writes on new headers.
            byte bytExist = 1;
            var lines = db.TblAccountDetails.Where(d => d.TblAccount.Recycle == bytExist);
            // The casts to decimal? let Sum yield null when no rows match, coalesced to 0. AddLine
            // puts both account ids on both rows of a pair but fills only one amount column, so
            // each pair adds its amount once per side. Example: a 500 deposit and a 200 withdrawal
            // give 300.
            decimal debit = lines.Where(d => d.DebitID == accountId).Sum(d => (decimal?)d.Debit) ?? 0;
            decimal credit = lines.Where(d => d.CreditorID == accountId).Sum(d => (decimal?)d.Creditor) ?? 0;
            return debit - credit;
        }

        private static string BankName(TblBank bank)
        {
            // A null BankName is treated as empty, and the Jari value is added in parentheses only
            // when it is non-empty.
            return "بانک " + ((bank.BankName ?? "").Trim()) + (string.IsNullOrEmpty(bank.Jari) ? "" : " (حساب " + bank.Jari.Trim() + ")");
        }

        private static string CashName(TblCash cash)
        {
            // Falls back to the generic cash-box label when the stored name is blank.
            return string.IsNullOrWhiteSpace(cash.CashName) ? "صندوق" : cash.CashName.Trim();
        }

        /// <summary>متن شرح یک ردیف: نوع عملیات + شماره پیگیری + شرح فرعی ردیف و شرح مشترک سند.</summary>
        private static string RowText(string text, string reference, string note, Request r)
        {
            // The text must not be null. Reference, row note and the shared document description
            // are added in that order, each only when non-blank.
            text = text.Trim();
            if (!string.IsNullOrWhiteSpace(reference)) text += "، پیگیری " + reference.Trim();
            if (!string.IsNullOrWhiteSpace(note)) text += "، " + note.Trim();
            if (!string.IsNullOrWhiteSpace(r.Description)) text += " - " + r.Description.Trim();
            // The result is cut to 250 characters. For example, a 240-character text plus a
            // reference keeps only its first 250.
            return text.Length > 250 ? text.Substring(0, 250) : text;
        }

        /// <summary>
        /// Writes a balanced pair: a credit row and then a debit row, each advancing rowIndex by
        /// one. Passing rowIndex by ref keeps numbering consecutive across calls, so three pairs
        /// get rows 1 to 6.
        /// </summary>
        private static void AddLine(BellaVanRepositorydbmlDataContext db, TblAccount ta, ref int rowIndex, Side debit, Side credit, decimal amount, string description)
        {
            // The same PayReceiptID is stamped on both rows of every pair.
            const int payReceiptID = 1;

            // ردیف بستانکار
            db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail()
            {
                AccountID = ta.AccountID,
                BankId = credit.BankId,
                CashID = credit.CashId,
                Creditor = amount,
                Debit = decimal.Zero,
                DraftCostID = 0,
                CreditorID = credit.AccountId,
                DebitID = debit.AccountId,
                PayReceiptID = payReceiptID,
                RowDescription = description,
                RowIndex = rowIndex++
            });

            // ردیف بدهکار
            db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail()
            {
                AccountID = ta.AccountID,
                BankId = debit.BankId,
                CashID = debit.CashId,
                Creditor = decimal.Zero,
                Debit = amount,
                DraftCostID = 0,
                CreditorID = credit.AccountId,
                DebitID = debit.AccountId,
                PayReceiptID = payReceiptID,
                RowDescription = description,
                RowIndex = rowIndex++
            });
        }

        private static TblBank FindBank(BellaVanRepositorydbmlDataContext db, int bankId)
        {
            // Non-positive ids and banks without Recycle == 0 both yield null, which Save reports
            // as no bank selected.
            if (bankId <= 0)
                return null;
            return db.TblBanks.FirstOrDefault(b => b.BankId == bankId && b.Recycle == 0);
        }

        /// <summary>
        /// سند عملیات بانکی را در حساب‌داری (TblAccount) ثبت می‌کند.
        /// در صورت موفقیت شماره سند در <paramref name="documentNumber"/> برگردانده می‌شود.
        /// </summary>
        public static string Save(Request r, out long documentNumber)
        {
            // Set first so every early error return leaves documentNumber at zero.
            documentNumber = 0;
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;

            // The fee sign is checked for every kind; a non-zero fee outside a transfer is
            // rejected later.
            if (r.Fee < 0)
                return "کارمزد نمی‌تواند منفی باشد.";

            // BankId is the operated bank for deposits and withdrawals and the source bank for
            // transfers.
            TblBank from = FindBank(db, r.BankId);
            if (from == null)
                return r.Kind == Kind.Transfer ? "حساب بانکی مبدأ را انتخاب کنید." : "حساب بانکی را انتخاب کنید.";
            // A bank without a ledger account (CustomerID) cannot be posted.
            if (from.CustomerID <= 0)
                return "حساب دفتری " + BankName(from) + " مشخص نشده است؛ آن را در تعریف بانک‌ها بررسی کنید.";

            // Shared by every pair, so all rows touch the same bank ledger account.
            var bankSide = new Side() { AccountId = from.CustomerID, BankId = from.BankId };
            // Key is the debit side and Value the credit side. The four lists below are appended
            // in step with it and read by the same index.
            var lines = new List<KeyValuePair<Side, Side>>();
            var rowTextParts = new List<string>();
            var amounts = new List<decimal>();
            var rowNotes = new List<string>();  // شرح فرعی هر ردیف
            var rowRefs = new List<string>();   // شماره پیگیری هر ردیف
            // The bank's ledger account is used as the header CustomerID and passed to
            // NewDocumentID.
            long strStoreID = from.CustomerID;

            if (r.Kind == Kind.Transfer)
            {
                if (r.Amount <= 0)
                    return "مبلغ را وارد کنید.";

                TblBank to = FindBank(db, r.ToBankId);
                if (to == null)
                    return "حساب بانکی مقصد را انتخاب کنید.";
                // The destination must differ from the source in both bank id and ledger account.
                if (to.BankId == from.BankId || to.CustomerID == from.CustomerID)
                    return "حساب بانکی مبدأ و مقصد نباید یکی باشند.";
                if (to.CustomerID <= 0)
                    return "حساب دفتری " + BankName(to) + " مشخص نشده است؛ آن را در تعریف بانک‌ها بررسی کنید.";

                // A transfer debits the destination bank and credits the source bank.
                lines.Add(new KeyValuePair<Side, Side>(
                    new Side() { AccountId = to.CustomerID, BankId = to.BankId },
                    bankSide));
                rowTextParts.Add("انتقال وجه از " + BankName(from) + " به " + BankName(to));
                amounts.Add(r.Amount);
                rowNotes.Add(null);
                rowRefs.Add(r.Reference);

                // The fee pair debits the fee account and credits the source bank. Example:
                // 1,000,000 with a 5,000 fee gives two pairs and four rows, and the source is
                // credited 1,005,000 in total.
                if (r.Fee > 0)
                {
                    long feeId = r.FeeAccountId;
                    // The fee account only has to exist in TblCustomers, and it must not be either
                    // bank's ledger account.
                    if (feeId <= 0 || !db.TblCustomers.Any(c => c.CustomerID == feeId))
                        return "حساب هزینه کارمزد را انتخاب کنید.";
                    if (feeId == from.CustomerID || feeId == to.CustomerID)
                        return "حساب هزینه کارمزد نباید همان حساب بانک باشد.";
                    lines.Add(new KeyValuePair<Side, Side>(
                        new Side() { AccountId = feeId },
                        bankSide));
                    rowTextParts.Add("کارمزد انتقال وجه از " + BankName(from));
                    amounts.Add(r.Fee);
                    rowNotes.Add(null);
                    rowRefs.Add(r.Reference);
                }
            }
            else
            {
                if (r.Fee != 0)
                    return "کارمزد فقط برای انتقال وجه ثبت می‌شود.";
                // A null or empty party list is rejected with wording that depends on Kind.
                if (r.Parties == null || r.Parties.Count == 0)
                    return r.Kind == Kind.Deposit
                        ? "واریزکننده (صندوق یا شخص) و مبلغ را وارد کنید."
                        : "دریافت‌کننده (صندوق یا شخص) و مبلغ را وارد کنید.";

                // Any failing party aborts the whole save, and no header or detail row is queued
                // before the loop finishes.
                foreach (Party p in r.Parties)
                {
                    if (p.Amount <= 0)
                        return "مبلغ همه ردیف‌ها باید بیشتر از صفر باشد.";

                    Side other;
                    string otherName;
                    bool isCash = p.CashId > 0;
                    if (isCash)
                    {
                        // A cash box must have Recycle == 1 and a ledger account to be used.
                        TblCash cash = db.TblCashes.FirstOrDefault(c => c.CashID == p.CashId && c.Recycle == 1);
                        if (cash == null)
                            return "صندوق یکی از ردیف‌ها پیدا نشد؛ آن را دوباره انتخاب کنید.";
                        if (cash.CustomerID <= 0)
                            return "حساب دفتری «" + CashName(cash) + "» مشخص نشده است؛ آن را در تعریف صندوق بررسی کنید.";
                        other = new Side() { AccountId = cash.CustomerID, CashId = cash.CashID };
                        otherName = CashName(cash);
                    }
                    else
                    {
                        // A customer must be active (Recycle false); a non-positive CustomerId
                        // skips the query and fails as not found.
                        TblCustomer cust = p.CustomerId > 0
                            ? db.TblCustomers.FirstOrDefault(c => c.CustomerID == p.CustomerId && c.Recycle == false)
                            : null;
                        if (cust == null)
                            return "شخص یکی از ردیف‌ها پیدا نشد؛ آن را دوباره انتخاب کنید.";
                        otherName = (cust.CustomerName ?? "").Trim();
                        // A customer equal to the bank's own ledger account would post the bank
                        // against itself.
                        if (cust.CustomerID == from.CustomerID)
                            return "«" + otherName + "» همان حساب دفتری بانک است و نمی‌تواند طرف حساب باشد.";
                        other = new Side() { AccountId = cust.CustomerID };
                    }

                    // A deposit debits the bank and credits the party; a withdrawal debits the
                    // party and credits the bank.
                    if (r.Kind == Kind.Deposit)
                    {
                        lines.Add(new KeyValuePair<Side, Side>(bankSide, other));
                        rowTextParts.Add(isCash ? "واریز نقدی از " + otherName + " به " + BankName(from) : "واریز " + otherName + " به " + BankName(from));
                    }
                    else
                    {
                        lines.Add(new KeyValuePair<Side, Side>(other, bankSide));
                        rowTextParts.Add(isCash ? "برداشت نقدی از " + BankName(from) + " به " + otherName : "برداشت از " + BankName(from) + " و پرداخت به " + otherName);
                    }
                    // The parallel lists receive this party's values in the same order as its
                    // pair.
                    amounts.Add(p.Amount);
                    rowNotes.Add(p.Note);
                    rowRefs.Add(p.Reference);
                }
            }

            // سند اصلی حسابداری
            const int accountType = 12;
            // The main document id is requested before the header is built and is stored in its
            // MainDocumentID.
            long mainDocumentID = clsMainDocument.NewDocumentID(
                (ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type)accountType,
                strStoreID, clsMainDocument.MaxDocumentSerialNumber(), from.BankId);

            // The header description is the Title, then an optional reference, then the shared
            // description, cut to 250 characters below.
            string description = Title(r.Kind) + (string.IsNullOrWhiteSpace(r.Reference) ? "" : "، پیگیری " + r.Reference.Trim());
            if (!string.IsNullOrWhiteSpace(r.Description))
                description += " - " + r.Description.Trim();

            // خلاصهٔ سند با حساب بانک به‌عنوان طرف‌حساب
            var ta = new TblAccount()
            {
                Recycle = 1,
                StoreID = clsPublic.StoreId,
                CustomerID = strStoreID,
                AccountDate = r.Date,
                Description = description.Length > 250 ? description.Substring(0, 250) : description,
                DocumentNumber = new clsAccount().MaxDocumentNumber(),
                DraftID = new long?(0),
                UserID = clsPublic.shortUserID,
                MainDocumentID = mainDocumentID,
                AccountDateTimeRegister = clsPublic.ServerDateTim(),
                AccountType = accountType
            };
            // The header is submitted before any detail row is built, and AddLine copies
            // ta.AccountID into every row.
            db.TblAccounts.InsertOnSubmit(ta);
            db.SubmitChanges();

            // Numbering starts at 1, so N pairs produce rows 1 to 2N.
            int rowIndex = 1;
            for (int i = 0; i < lines.Count; i++)
            {
                AddLine(db, ta, ref rowIndex, lines[i].Key, lines[i].Value, amounts[i],
                    RowText(rowTextParts[i], rowRefs[i], rowNotes[i], r));
            }
            db.SubmitChanges();

            // The number assigned from MaxDocumentNumber when the header was built is handed back
            // to the caller.
            documentNumber = ta.DocumentNumber;
            // A null return signals success to the caller.
            return null;
        }
    }
}
