/*
 * Records cheque operations chosen on a cheque-tracking form: depositing received cheques at a
 * bank, collecting deposited ones, passing the company's own issued cheques, and bouncing or
 * returning cheques. Each public operation follows the same path: LoadChecks reads the root
 * cheques, their status rows under an update lock and their earlier moves; the checks are
 * validated and an error message is returned if any fail; NewDocument inserts the accounting
 * document; AddLine queues paired debit and credit rows; then AddMove adds a child cheque record
 * per cheque and the status row is updated. All operations share the context from
 * clsPublic.BellaVanRepositorydbmlDataContextInstance. A null result means success, and any other
 * string is a message for the user.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Globalization;
using System.Linq;
using static ObvaVo.Windows.Enumaration;
using BellaVan;

namespace BellaVan.Classes
{
    /// <summary>
    /// ثبت عملیات چک مستقیم از فرم گردش چک — گذاشتن چک به حساب، وصول، برگشت و عودت
    /// </summary>
    public static class clsCheckOperation
    {
        // وضعیت‌های چک (رفرنس وضعیت)
        private const int Received = 1;       // نزد صندوق
        private const int Transferred = 2;    // واگذار شده به شخص
        private const int Deposited = 3;      // در جریان وصول (در بانک)
        private const int Collected = 4;      // وصول شده
        private const int BouncedInHand = 5;  // برگشتی (نزد صندوق)
        private const int BouncedFromHolder = 6; // برگشتی (از شخص)
        private const int BouncedFromBank = 15;  // برگشتی (از بانک)
        private const int ReturnedToOwner = 7;   // عودت شده به صاحب
        private const int ReturnedToOther = 16;  // عودت شده به شخص دیگر
        private const int OwnIssued = 8;         // چک خودمان - صادر شده
        private const int OwnPassed = 9;         // چک خودمان - پاس شده
        /// <summary>
        /// These three account IDs are written straight into DebitID and CreditorID of document
        /// rows and passed as the document's customer, so changing one changes which ledger account
        /// every operation posts to.
        /// </summary>
        private const long ReceivableAccount = 48; // « نزد صندوق »
        private const long InTransitAccount = 34;  // « درجریان وصول »
        private const long PayableAccount = 59;    // « پرداخت چک »

        // وضعیت‌های مجاز برای هر عملیات
        public static readonly int[] PassableStatuses = new int[] { OwnIssued };
        public static readonly int[] DepositableStatuses = new int[] { Received, BouncedInHand, BouncedFromHolder, BouncedFromBank };
        public static readonly int[] CollectableStatuses = new int[] { Deposited };
        public static readonly int[] BounceableStatuses = new int[] { Received, Transferred, Deposited };
        public static readonly int[] BouncedStatuses = new int[] { BouncedInHand, BouncedFromHolder, BouncedFromBank };

        /// <summary>
        /// آیا وضعیت چک «برگشتی» است؟ (نزد صندوق، از شخص، یا از بانک)
        /// </summary>
        public static bool IsBounced(int status)
        {
            // Covers the three bounced codes 5, 6 and 15, so callers need not know that the
            // bank-bounce code sits apart from the other two.
            return BouncedStatuses.Contains(status);
        }

        /// <summary>
        /// متن وضعیت چک در سیستم
        /// </summary>
        public static string StatusText(int status)
        {
            // OwnIssued and OwnPassed have no case here, so the company's own cheques show as "-",
            // as does any unknown code.
            switch (status)
            {
                case Received: return "نزد صندوق";
                case Transferred: return "واگذار شده";
                case Deposited: return "در جریان وصول";
                case Collected: return "وصول شده";
                case BouncedInHand:
                case BouncedFromHolder:
                case BouncedFromBank: return "برگشتی";
                case ReturnedToOwner:
                case ReturnedToOther: return "عودت شده";
                default: return "-";
            }
        }

        /// <summary>
        /// Groups one root cheque (ParentID 0), its status row, which may be null if none exists,
        /// and all its child move records from live documents.
        /// </summary>
        private class CheckRow
        {
            public TblCheck Root;
            public TblCheckStatus Status;
            public List<TblCheck> Moves;
            public TblCheck LastMove(int refrence)
            {
                // Returns the move with the highest CheckID among those whose RefrenceID equals
                // the given status, or null if the cheque never had one; Collect and Bounce use it
                // to find the bank or person from the latest deposit or transfer.
                return Moves.Where(m => m.RefrenceID == refrence).OrderByDescending(m => m.CheckID).FirstOrDefault();
            }
        }

        /// <summary>
        /// وضعیت یک چک (برای قفل ردیف در دیتابیس)
        /// </summary>
        private class LockedStatus
        {
            /// <summary>
            /// Holds only the two columns read by the raw locking query, so ExecuteQuery can map
            /// its rows by name.
            /// </summary>
            public long CheckID { get; set; }
            public int CheckStatus { get; set; }
        }

        /// <summary>
        /// خوانش چک‌های ریشه، وضعیت‌شان و جابجایی‌هایشان
        /// </summary>
        private static List<CheckRow> LoadChecks(BellaVanRepositorydbmlDataContext db, IEnumerable<long> checkIds)
        {
            // Duplicates are removed here, and callers compare against
            // checkIds.Distinct().Count(), so selecting the same cheque twice neither fails
            // validation nor posts it twice.
            List<long> ids = checkIds.Distinct().ToList();
            byte bytExist = 1;
            // Only root records with ParentID 0 are loaded; an id that belongs to a move record,
            // or no longer exists, is dropped, and Validate then reports the count mismatch.
            List<TblCheck> roots = db.TblChecks.Where(c => ids.Contains(c.CheckID) && c.ParentID == 0).ToList();
            // Statuses are read through the context before locking so that LockAndRefreshStatuses
            // can refresh these same tracked entities in place.
            Dictionary<long, TblCheckStatus> statuses = db.TblCheckStatus.Where(s => ids.Contains(s.CheckID)).ToDictionary(s => s.CheckID);
            // The lock and refresh must run before any status is checked, otherwise a status
            // changed by another computer since the context cached it would pass validation.
            LockAndRefreshStatuses(db, ids, statuses);
            // Moves are kept only if their document's Recycle equals 1, the same value NewDocument
            // writes, so moves in documents with another Recycle value are ignored; they are
            // grouped by ParentID for lookup per root.
            ILookup<long, TblCheck> moves = db.TblChecks
                .Where(c => ids.Contains(c.ParentID) && c.TblAccountDetail.TblAccount.Recycle == bytExist)
                .ToList()
                .ToLookup(c => c.ParentID);
            // A root with no status row gets a null Status, and a root with no moves gets an empty
            // list rather than null.
            return roots.Select(r => new CheckRow
            {
                Root = r,
                Status = statuses.ContainsKey(r.CheckID) ? statuses[r.CheckID] : null,
                Moves = moves[r.CheckID].ToList()
            }).ToList();
        }

        /// <summary>
        /// بازخوانی وضعیت‌ها با قفل ردیف در دیتابیس (برای حالت چند رایانه‌ای)
        /// </summary>
        private static void LockAndRefreshStatuses(BellaVanRepositorydbmlDataContext db, List<long> ids, Dictionary<long, TblCheckStatus> statuses)
        {
            // Ids are sent in batches of 1000 to keep each IN list bounded; for example 2500 ids
            // give three queries of 1000, 1000 and 500.
            foreach (List<long> chunk in Chunks(ids, 1000))
            {
                // The ids are longs formatted with the invariant culture, so the list holds only
                // digits, minus signs and commas whatever the regional settings.
                string inList = string.Join(",", chunk.Select(i => i.ToString(CultureInfo.InvariantCulture)));
                // UPDLOCK with ROWLOCK makes SQL Server take update locks on these status rows, so
                // a second session trying the same lock waits for as long as the enclosing
                // transaction holds them.
                List<LockedStatus> locked = db.ExecuteQuery<LockedStatus>(
                    "SELECT CheckID, CheckStatus FROM TblCheckStatus WITH (UPDLOCK, ROWLOCK) WHERE CheckID IN (" + inList + ")").ToList();
                foreach (LockedStatus dbStatus in locked)
                {
                    TblCheckStatus status;
                    // A refresh is issued only when the locked database value differs from the
                    // cached one, and only for ids that already had a tracked entity; rows found
                    // only by the raw query are ignored.
                    if (statuses.TryGetValue(dbStatus.CheckID, out status) && status.CheckStatus != dbStatus.CheckStatus)
                    {
                        // OverwriteCurrentValues replaces the entity's cached values with the
                        // database values, so the later Validate sees the status another user
                        // wrote.
                        db.Refresh(RefreshMode.OverwriteCurrentValues, status);
                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields consecutive slices of at most size items; the last slice is shorter, and
        /// an empty list yields nothing.
        /// </summary>
        private static IEnumerable<List<long>> Chunks(List<long> ids, int size)
        {
            for (int i = 0; i < ids.Count; i += size)
            {
                yield return ids.GetRange(i, Math.Min(size, ids.Count - i));
            }
        }

        /// <summary>
        /// بررسی اینکه همه چک‌های انتخاب‌شده هنوز در وضعیت مجاز هستند
        /// </summary>
        private static string Validate(List<CheckRow> checks, int expectedCount, int[] allowed, string notAllowedText)
        {
            // The checks run in order (empty list, missing cheques, wrong status), and the first
            // failure's message is returned.
            if (checks.Count == 0)
            {
                return "چکی برای ثبت انتخاب نشده است.";
            }
            // A smaller count means some requested ids did not load as roots, because they were
            // deleted or were not root records.
            if (checks.Count != expectedCount)
            {
                return "بعضی از چک‌های انتخاب‌شده دیگر وجود ندارند. فرم را ببندید و دوباره باز کنید.";
            }
            // A missing status row counts as not allowed; each rejected cheque is listed by
            // number, with its status text appended when a status exists.
            List<string> mismatched = checks
                .Where(c => c.Status == null || !allowed.Contains(c.Status.CheckStatus))
                .Select(c => c.Root.CheckNumber + (c.Status == null ? "" : " (" + StatusText(c.Status.CheckStatus) + ")"))
                .ToList();
            if (mismatched.Count > 0)
            {
                return "وضعیت این چک‌ها تغییر کرده (احتمالاً کاربر دیگری روی آن‌ها عملیات ثبت کرده) و " + notAllowedText + ":\n" +
                    string.Join("، ", mismatched) + "\n\nآن‌ها را از لیست حذف کنید.";
            }
            return null;
        }

        /// <summary>
        /// نام طرف حساب (مشتری/تأمین‌کننده/حساب شخصی)
        /// </summary>
        private static string CustomerName(BellaVanRepositorydbmlDataContext db, long customerId)
        {
            // Only the first matching customer's name is read; a missing customer and an empty
            // name are treated alike.
            string name = db.TblCustomers.Where(c => c.CustomerID == customerId).Select(c => c.CustomerName).FirstOrDefault();
            // Falls back to the account label followed by the numeric id, so document text always
            // names the party.
            return string.IsNullOrEmpty(name) ? "حساب " + customerId : name.Trim();
        }

        private static string BankName(TblBank bank)
        {
            // A null bank gives a generic bank label instead of failing.
            if (bank == null)
            {
                return "بانک";
            }
            // A null BankName becomes empty before trimming, and the Jari number is added in
            // parentheses only when it is present.
            return "بانک " + (bank.BankName ?? "").Trim() + (string.IsNullOrEmpty(bank.Jari) ? "" : " (حساب " + bank.Jari.Trim() + ")");
        }

        /// <summary>
        /// ایجاد سند جدید
        /// </summary>
        private static TblAccount NewDocument(BellaVanRepositorydbmlDataContext db, Invoice_And_PayReceipt_Type mainType,
            EnumarationAccount.AccountNoeSanad accountType, long customerId, int bankId, DateTime date, string description)
        {
            // The main document ID is built from the operation type, customer, next serial number
            // and bank before the accounting header exists.
            long mainDocumentId = clsMainDocument.NewDocumentID(mainType, customerId, clsMainDocument.MaxDocumentSerialNumber(), bankId);
            // Recycle is set to 1, the value LoadChecks and Pass require on move documents, so
            // moves attached to this document count in later operations.
            TblAccount ta = new TblAccount
            {
                Recycle = 1,
                StoreID = clsPublic.StoreId,
                CustomerID = customerId,
                AccountDate = date,
                Description = string.IsNullOrWhiteSpace(description) ? null : description.Trim(),
                DocumentNumber = new clsAccount().MaxDocumentNumber(),
                DraftID = 0,
                UserID = clsPublic.shortUserID,
                MainDocumentID = mainDocumentId,
                AccountDateTimeRegister = clsPublic.ServerDateTim(),
                AccountType = (byte)accountType
            };
            db.TblAccounts.InsertOnSubmit(ta);
            // Submitted at once so that the database assigns ta.AccountID; AddLine copies that id
            // into every row, and rows queued before this would get the unsaved value.
            db.SubmitChanges();
            return ta;
        }

        /// <summary>
        /// افزودن یک ردیف دوبل (بستانکار و بدهکار)
        /// </summary>
        private static TblAccountDetail AddLine(BellaVanRepositorydbmlDataContext db, TblAccount ta, ref int rowIndex,
            long debitId, long creditorId, decimal amount, int bankId, int payReceiptId, string description)
        {
            // Both rows carry the same DebitID and CreditorID and differ only in which amount
            // column holds the sum; the first row is the credit side.
            TblAccountDetail detail1 = new TblAccountDetail
            {
                AccountID = ta.AccountID,
                BankId = bankId,
                Creditor = amount,
                Debit = 0,
                CreditorID = creditorId,
                DebitID = debitId,
                PayReceiptID = payReceiptId,
                RowDescription = description,
                RowIndex = rowIndex++
            };
            TblAccountDetail detail2 = new TblAccountDetail
            {
                AccountID = ta.AccountID,
                BankId = bankId,
                Creditor = 0,
                Debit = amount,
                CreditorID = creditorId,
                DebitID = debitId,
                PayReceiptID = payReceiptId,
                RowDescription = description,
                RowIndex = rowIndex++
            };
            db.TblAccountDetails.InsertOnSubmit(detail1);
            db.TblAccountDetails.InsertOnSubmit(detail2);
            // rowIndex rises by two per call, so starting at 1 the first pair gets 1 and 2 and the
            // next pair 3 and 4; the returned debit row has no AccountDetailsID until the caller
            // submits.
            return detail2; // ردیف بدهکار — به آن چک جابه‌جایی شده می‌چسبد
        }

        /// <summary>
        /// ثبت جابه‌جایی چک روی یک ردیف سند
        /// </summary>
        private static void AddMove(BellaVanRepositorydbmlDataContext db, TblCheck root, TblAccountDetail detail, int refrence)
        {
            // The move copies the root's bank, branch, number, type, amount and date, points back
            // through ParentID, and stores the new status in RefrenceID; it is only queued, and a
            // null Jari is stored as "0".
            db.TblChecks.InsertOnSubmit(new TblCheck
            {
                AccountDetailsID = detail.AccountDetailsID,
                BankId = root.BankId,
                BranchName = root.BranchName,
                BranchCode = root.BranchCode,
                CheckNumber = root.CheckNumber,
                CheckType = root.CheckType,
                ParentID = root.CheckID,
                RefrenceID = refrence,
                Amount = root.Amount,
                CheckDate = root.CheckDate,
                Jari = root.Jari ?? "0"
            });
        }

        /// <summary>
        /// متن ردیف سند، با رعایت حداکثر طول ستون شرح ردیف
        /// </summary>
        private static string RowText(string text, string description)
        {
            // The combined text is cut to 250 characters; for example a 240-character text plus "
            // - " and a 20-character description becomes 263 characters and is cut to the first
            // 250.
            text = text.Trim();
            if (!string.IsNullOrWhiteSpace(description))
            {
                text = text + " - " + description.Trim();
            }
            return text.Length <= 250 ? text : text.Substring(0, 250);
        }

        /// <summary>
        /// گذاشتن چک‌ها در حساب بانکی: بدهکار درجریان وصول / بستانکار نزد صندوق
        /// </summary>
        public static string Deposit(IList<long> checkIds, int bankId, DateTime date, string description, out long documentNumber)
        {
            // Set before any early return, because an out parameter must be assigned on every
            // path.
            documentNumber = 0;
            BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            List<CheckRow> rows = LoadChecks(db, checkIds);
            // Besides cheques in hand, all three bounced statuses may be deposited again.
            string error = Validate(rows, checkIds.Distinct().Count(), DepositableStatuses, "دیگر نزد صندوق نیستند");
            if (error != null)
            {
                return error;
            }
            // The bank is looked up before the bankId check, so an id of zero or below is rejected
            // even if such a row exists.
            TblBank bank = db.TblBanks.FirstOrDefault(b => b.BankId == bankId);
            if (bank == null || bankId <= 0)
            {
                return "حساب بانکی مقصد پیدا نشد.";
            }
            // The document's customer is the in-transit account, and the chosen bank is passed as
            // the document's bank.
            TblAccount ta = NewDocument(db, Invoice_And_PayReceipt_Type.PecheckRaghami_to_Bank,
                EnumarationAccount.AccountNoeSanad.GozashtaneCheckBeHesab, InTransitAccount, bankId, date, description);
            int rowIndex = 1;
            // All cheques go into a single row pair for their total; for example three cheques of
            // 1,000,000, 2,500,000 and 500,000 give one debit and one credit of 4,000,000.
            decimal total = rows.Sum(c => (decimal)c.Root.Amount);
            string sanadText = string.Format("گذاشتن {0} فقره چک به حساب {1}", rows.Count, BankName(bank));
            // Debit goes to the in-transit account and credit to the in-hand account, with 12 as
            // PayReceiptID.
            TblAccountDetail posted = AddLine(db, ta, ref rowIndex, InTransitAccount, ReceivableAccount, total, bankId, 12, RowText(sanadText, description));
            // This save assigns posted.AccountDetailsID, which every AddMove below copies, so it
            // must come before the loop.
            db.SubmitChanges();
            foreach (CheckRow row in rows)
            {
                // Validate has already rejected cheques without a status row, so row.Status is not
                // null here.
                AddMove(db, row.Root, posted, Deposited);
                row.Status.CheckStatus = Deposited;
            }
            // Moves and status changes are saved together in this second submit, after the
            // document rows already saved above.
            db.SubmitChanges();
            documentNumber = ta.DocumentNumber;
            return null;
        }

        /// <summary>
        /// وصول چک‌های در جریان وصول: برای هر بانک یک ردیف — بدهکار حساب بانکی / بستانکار درجریان وصول
        /// </summary>
        public static string Collect(IList<long> checkIds, DateTime date, string description, out long documentNumber)
        {
            // Every error in this method is returned before NewDocument is called.
            documentNumber = 0;
            BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            List<CheckRow> rows = LoadChecks(db, checkIds);
            string error = Validate(rows, checkIds.Distinct().Count(), CollectableStatuses, "دیگر در جریان وصول نیستند");
            if (error != null)
            {
                return error;
            }
            // بانک واگذاری هر چک — از واگذاری آخر آن به «درجریان وصول»
            Dictionary<CheckRow, int> bankOf = new Dictionary<CheckRow, int>();
            // The bank comes from the detail row of the latest deposit move; a cheque with no
            // deposit move, or with a bank id of zero or below there, stops the whole operation.
            foreach (CheckRow row in rows)
            {
                TblCheck deposit = row.LastMove(Deposited);
                if (deposit == null || deposit.TblAccountDetail.BankId <= 0)
                {
                    return string.Format("بانک واگذاری چک {0} پیدا نشد؛ سند گذاشتن این چک به حساب را بررسی کنید.", row.Root.CheckNumber);
                }
                bankOf[row] = deposit.TblAccountDetail.BankId;
            }
            // Each bank must exist and have a ledger account (CustomerID above zero); the document
            // takes that bank only when all cheques share one bank, otherwise 0.
            List<int> bankIds = bankOf.Values.Distinct().ToList();
            Dictionary<int, TblBank> banks = db.TblBanks.Where(b => bankIds.Contains(b.BankId)).ToDictionary(b => b.BankId);
            foreach (int bankId in bankIds)
            {
                if (!banks.ContainsKey(bankId) || banks[bankId].CustomerID <= 0)
                {
                    return string.Format("حساب دفتری {0} پیدا نشد؛ آن را در تعریف بانک‌ها بررسی کنید.", banks.ContainsKey(bankId) ? BankName(banks[bankId]) : "بانک شماره " + bankId);
                }
            }
            // یک سند، با یک ردیف برای هر بانک
            TblAccount ta = NewDocument(db, Invoice_And_PayReceipt_Type.PecheckRaghami_to_Bank,
                EnumarationAccount.AccountNoeSanad.VosoleCheck, InTransitAccount, bankIds.Count == 1 ? bankIds[0] : 0, date, description);
            // Cheques are grouped by deposit bank in ascending bank id, one row pair per bank; for
            // example cheques A and B at bank 3 and C at bank 5 give rows 1–2 for bank 3 and 3–4
            // for bank 5.
            int rowIndex = 1;
            List<KeyValuePair<CheckRow, TblAccountDetail>> posted = new List<KeyValuePair<CheckRow, TblAccountDetail>>();
            foreach (var bankGroup in rows.GroupBy(c => bankOf[c]).OrderBy(g => g.Key))
            {
                TblBank bank = banks[bankGroup.Key];
                decimal total = bankGroup.Sum(c => (decimal)c.Root.Amount);
                string sanadText = bankGroup.Count() == 1
                    ? string.Format("وصول چک {0} در {1}", bankGroup.First().Root.CheckNumber, BankName(bank))
                    : string.Format("وصول {0} فقره چک در {1}", bankGroup.Count(), BankName(bank));
                // The bank's ledger account is debited and the in-transit account credited for the
                // group total.
                TblAccountDetail detail = AddLine(db, ta, ref rowIndex, bank.CustomerID, InTransitAccount, total, bank.BankId, 12, RowText(sanadText, description));
                foreach (CheckRow row in bankGroup)
                {
                    posted.Add(new KeyValuePair<CheckRow, TblAccountDetail>(row, detail));
                }
            }
            // Saving first gives each group's detail row its id, which the moves of every cheque
            // in the group then reference.
            db.SubmitChanges();
            foreach (KeyValuePair<CheckRow, TblAccountDetail> item in posted)
            {
                AddMove(db, item.Key.Root, item.Value, Collected);
                item.Key.Status.CheckStatus = Collected;
            }
            db.SubmitChanges();
            documentNumber = ta.DocumentNumber;
            return null;
        }

        /// <summary>
        /// پاس کردن چک‌های خودشرکت (صادر شده): بدهکار حساب «پرداخت چک» / بستانکار بانک صادرکننده
        /// </summary>
        public static string Pass(IList<long> checkIds, DateTime date, string description, out long documentNumber)
        {
            // Pass uses its own validation instead of Validate, because the company's own cheques
            // may have no status row yet.
            documentNumber = 0;
            BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            List<CheckRow> rows = LoadChecks(db, checkIds);
            if (rows.Count == 0)
            {
                return "چکی برای ثبت انتخاب نشده است.";
            }
            if (rows.Count != checkIds.Distinct().Count())
            {
                return "بعضی از چک‌های انتخاب‌شده دیگر وجود ندارند. فرم را ببندید و دوباره باز کنید.";
            }
            // A cheque is rejected if its CheckType is not 1, or if it has a status row whose
            // status is not OwnIssued; a missing status row is accepted.
            List<string> mismatched = rows
                .Where(c => c.Root.CheckType != 1 || (c.Status != null && !PassableStatuses.Contains(c.Status.CheckStatus)))
                .Select(c => c.Root.CheckNumber.ToString())
                .ToList();
            if (mismatched.Count > 0)
            {
                return "وضعیت این چک‌ها تغییر کرده (احتمالاً کاربر دیگری روی آن‌ها عملیات ثبت کرده) و دیگر پاس‌نشده نیستند:\n" +
                    string.Join("، ", mismatched) + "\n\nآن‌ها را از لیست حذف کنید.";
            }
            // These byte locals hold the values compared against Recycle and CheckType in the
            // query below.
            byte bytExist = 1;
            byte bytOwn = 1;
            // For cheques without a status row, an earlier pass is found by searching for a live
            // OwnPassed move with the same cheque number and bank; the first match stops the
            // operation.
            foreach (CheckRow row in rows.Where(c => c.Status == null))
            {
                long number = row.Root.CheckNumber;
                int bankIdRoot = row.Root.BankId;
                if (db.TblChecks.Any(x => x.ParentID != 0 && x.RefrenceID == OwnPassed && x.CheckType == bytOwn
                    && x.CheckNumber == number && x.BankId == bankIdRoot && x.TblAccountDetail.TblAccount.Recycle == bytExist))
                {
                    return string.Format("چک {0} قبلاً پاس شده است؛ آن را از لیست حذف کنید.", number);
                }
            }
            // بانک صادرکننده هر چک
            List<int> bankIds = rows.Select(c => c.Root.BankId).Distinct().ToList();
            // The issuing bank is the root cheque's own BankId, not a deposit move as in Collect,
            // and it must have a ledger account.
            Dictionary<int, TblBank> banks = db.TblBanks.Where(b => bankIds.Contains(b.BankId)).ToDictionary(b => b.BankId);
            foreach (CheckRow row in rows)
            {
                if (!banks.ContainsKey(row.Root.BankId) || banks[row.Root.BankId].CustomerID <= 0)
                {
                    return string.Format("حساب دفتری بانک چک {0} پیدا نشد؛ آن را در تعریف بانک‌ها بررسی کنید.", row.Root.CheckNumber);
                }
            }
            // یک سند، با یک ردیف برای هر بانک
            TblAccount ta = NewDocument(db, Invoice_And_PayReceipt_Type.PecheckPardakhti_from_Bank,
                EnumarationAccount.AccountNoeSanad.PaseCheck, PayableAccount, bankIds.Count == 1 ? bankIds[0] : 0, date, description);
            // One row pair per issuing bank in ascending bank id; the document's customer is the
            // cheque-payment account.
            int rowIndex = 1;
            List<KeyValuePair<CheckRow, TblAccountDetail>> posted = new List<KeyValuePair<CheckRow, TblAccountDetail>>();
            foreach (var bankGroup in rows.GroupBy(c => c.Root.BankId).OrderBy(g => g.Key))
            {
                TblBank bank = banks[bankGroup.Key];
                decimal total = bankGroup.Sum(c => (decimal)c.Root.Amount);
                string sanadText = bankGroup.Count() == 1
                    ? string.Format("پاس شدن چک {0} از {1}", bankGroup.First().Root.CheckNumber, BankName(bank))
                    : string.Format("پاس شدن {0} فقره چک از {1}", bankGroup.Count(), BankName(bank));
                // The cheque-payment account is debited and the bank's ledger account credited for
                // the group total, with PayReceiptID 12.
                TblAccountDetail detail = AddLine(db, ta, ref rowIndex, PayableAccount, bank.CustomerID, total, bank.BankId, 12, RowText(sanadText, description));
                foreach (CheckRow row in bankGroup)
                {
                    posted.Add(new KeyValuePair<CheckRow, TblAccountDetail>(row, detail));
                }
            }
            // Saved before the moves so the detail ids exist for AddMove.
            db.SubmitChanges();
            foreach (KeyValuePair<CheckRow, TblAccountDetail> item in posted)
            {
                CheckRow row = item.Key;
                AddMove(db, row.Root, item.Value, OwnPassed);
                // A missing status row is inserted as OwnPassed; an existing one is overwritten.
                if (row.Status == null)
                {
                    db.TblCheckStatus.InsertOnSubmit(new TblCheckStatus
                    {
                        CheckID = row.Root.CheckID,
                        CheckStatus = OwnPassed
                    });
                }
                else
                {
                    row.Status.CheckStatus = OwnPassed;
                }
            }
            db.SubmitChanges();
            documentNumber = ta.DocumentNumber;
            return null;
        }

        /// <summary>
        /// گزینه‌های برگشت چک
        /// </summary>
        public enum BounceAction
        {
            /// <summary>
            /// Keeps the cheque bounced, with no return row.
            /// </summary>
            KeepAsBounced,       // فقط برگشت چک - می‌ماند برگشتی
            /// <summary>
            /// Returns the cheque to the party credited on the root cheque's own detail row.
            /// </summary>
            ReturnToOwner,       // عودت به صاحب چک
            /// <summary>
            /// Returns the cheque to the customer given in otherCustomerId.
            /// </summary>
            ReturnToOther        // عودت به شخص دیگر
        }

        /// <summary>
        /// یک ردیف از اسناد برگشت
        /// </summary>
        private class BounceLine
        {
            /// <summary>
            /// A row pair waiting to be posted for one cheque; a cheque can have a bounce line, a
            /// return line, or both.
            /// </summary>
            public CheckRow Check;
            /// <summary>
            /// The status the cheque moves to when this line's move is recorded.
            /// </summary>
            public int Refrence;      // وضعیت جدید چک
            public long DebitID;
            public long CreditorID;
            public int BankId;
            public string Text;
            /// <summary>
            /// Filled after AddLine so the move can be attached once the rows are saved.
            /// </summary>
            public TblAccountDetail Detail;

            public BounceLine(CheckRow check, int refrence, long debitId, long creditorId, int bankId, string text)
            {
                Check = check;
                Refrence = refrence;
                DebitID = debitId;
                CreditorID = creditorId;
                BankId = bankId;
                Text = text;
            }
        }

        /// <summary>
        /// برگشت چک: در هر صورت سند برگشت ثبت می‌شود (نزد صندوق / به شخص / از بانک)
        /// و در صورت انتخاب عودت، ردیف عودت هم ثبت می‌شود
        /// </summary>
        public static string Bounce(IList<long> checkIds, DateTime date, BounceAction action, long otherCustomerId, string description, out long documentNumber)
        {
            documentNumber = 0;
            BellaVanRepositorydbmlDataContext db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            List<CheckRow> rows = LoadChecks(db, checkIds);
            // Plain bouncing needs a cheque in hand, transferred or deposited; a return also
            // accepts a cheque that is already bounced.
            int[] allowed = action == BounceAction.KeepAsBounced
                ? BounceableStatuses
                : BounceableStatuses.Concat(BouncedStatuses).ToArray();
            string error = Validate(rows, checkIds.Distinct().Count(), allowed,
                action == BounceAction.KeepAsBounced ? "قبلاً برگشت خورده، وصول یا عودت شده‌اند" : "وصول یا عودت شده‌اند");
            if (error != null)
            {
                return error;
            }
            // Only ReturnToOther uses otherCustomerId, and it may not be zero or below or either
            // internal cheque account.
            if (action == BounceAction.ReturnToOther)
            {
                if (otherCustomerId <= 0 || otherCustomerId == ReceivableAccount || otherCustomerId == InTransitAccount)
                {
                    return "شخصی را که چک به او عودت می‌شود انتخاب کنید.";
                }
            }
            // ردیف‌های برگشت و عودت
            List<BounceLine> bounces = new List<BounceLine>();
            // Lines are added per cheque in order: bounce first, then return, and this order
            // decides the cheque's final status later.
            foreach (CheckRow row in rows)
            {
                long number = row.Root.CheckNumber;
                // Validate guarantees a status row here; an already bounced cheque matches none of
                // the three branches and gets only a return line.
                int statusNow = row.Status.CheckStatus;
                // A deposited cheque is taken back from the in-transit account to the in-hand
                // account, tagged with the bank of its latest deposit move.
                if (statusNow == Deposited)
                {
                    TblCheck deposit = row.LastMove(Deposited);
                    if (deposit == null || deposit.TblAccountDetail.BankId <= 0)
                    {
                        return string.Format("بانک واگذاری چک {0} پیدا نشد؛ سند گذاشتن این چک به حساب را بررسی کنید.", number);
                    }
                    int bankIdOfCheck = deposit.TblAccountDetail.BankId;
                    bounces.Add(new BounceLine(row, BouncedFromBank, ReceivableAccount, InTransitAccount, bankIdOfCheck,
                        string.Format("برگشت چک {0} از {1}", number, BankName(db.TblBanks.FirstOrDefault(b => b.BankId == bankIdOfCheck)))));
                }
                else if (statusNow == Transferred)
                {
                    // The holder is the debit party on the detail row of the latest transfer move;
                    // a missing move or an id of zero or below stops the operation.
                    TblCheck transfer = row.LastMove(Transferred);
                    if (transfer == null || transfer.TblAccountDetail.DebitID <= 0)
                    {
                        return string.Format("شخصی که چک {0} به او واگذار شده پیدا نشد؛ سند پرداخت این چک را بررسی کنید.", number);
                    }
                    // The in-hand account is debited and the holder credited, with no bank
                    // attached.
                    long holderId = transfer.TblAccountDetail.DebitID;
                    bounces.Add(new BounceLine(row, BouncedFromHolder, ReceivableAccount, holderId, 0,
                        string.Format("برگشت چک {0} از {1}", number, CustomerName(db, holderId))));
                }
                else if (statusNow == Received)
                {
                    // A cheque still in hand posts a pair with the in-hand account on both sides,
                    // so it only records the status change.
                    bounces.Add(new BounceLine(row, BouncedInHand, ReceivableAccount, ReceivableAccount, 0,
                        string.Format("برگشت چک {0} (نزد صندوق)", number)));
                }
                // The return line debits the receiving customer and credits the in-hand account.
                if (action != BounceAction.KeepAsBounced)
                {
                    long returnCustomerId;
                    if (action == BounceAction.ReturnToOwner)
                    {
                        // The owner is the creditor on the root cheque's detail row; zero or
                        // below, or the in-hand account itself, means no owner can be found.
                        returnCustomerId = row.Root.TblAccountDetail.CreditorID;
                        if (returnCustomerId <= 0 || returnCustomerId == ReceivableAccount)
                        {
                            return string.Format("صاحب چک {0} در سند دریافت پیدا نشد؛ «عودت به شخص دیگر» را انتخاب کنید.", number);
                        }
                    }
                    else
                    {
                        returnCustomerId = otherCustomerId;
                    }
                    // The return line always follows the cheque's bounce line, if it has one, in
                    // the bounces list.
                    bounces.Add(new BounceLine(row, action == BounceAction.ReturnToOwner ? ReturnedToOwner : ReturnedToOther, returnCustomerId, ReceivableAccount, 0,
                        string.Format("عودت چک برگشتی {0} به {1}", number, CustomerName(db, returnCustomerId))));
                }
            }
            // طرف حساب سند
            List<long> returnCustomers = rows.Select(c => c.Root.TblAccountDetail.CreditorID).Distinct().ToList();
            // The document's party is the chosen other customer, or else the single owner shared
            // by all cheques; several owners, or one of zero or below, fall back to the in-hand
            // account.
            long docCustomerId;
            if (action == BounceAction.ReturnToOther)
            {
                docCustomerId = otherCustomerId;
            }
            else
            {
                docCustomerId = returnCustomers.Count == 1 && returnCustomers[0] > 0 ? returnCustomers[0] : ReceivableAccount;
            }
            // The bounce document carries no bank of its own; each row pair keeps its own bank,
            // which is set only for cheques bounced from a bank.
            TblAccount ta = NewDocument(db, Invoice_And_PayReceipt_Type.Cheque_ReceivedBounced,
                EnumarationAccount.AccountNoeSanad.BargashteCheck, docCustomerId, 0, date, description);
            int rowIndex = 1;
            foreach (BounceLine line in bounces)
            {
                // Each line posts the root cheque's full amount with PayReceiptID 14.
                line.Detail = AddLine(db, ta, ref rowIndex, line.DebitID, line.CreditorID, (decimal)line.Check.Root.Amount, line.BankId, 14, RowText(line.Text, description));
            }
            db.SubmitChanges();
            // The loop runs after the save above, so every line.Detail has its id when its move is
            // created.
            foreach (BounceLine line in bounces)
            {
                AddMove(db, line.Check.Root, line.Detail, line.Refrence);
                // A cheque with two lines has its status set twice, so for return actions it ends
                // as ReturnedToOwner or ReturnedToOther.
                line.Check.Status.CheckStatus = line.Refrence;
                // Changes are saved after each line, unlike the other operations, which save all
                // moves and statuses in one final submit.
                db.SubmitChanges();
            }
            // The document number is set only here; on every earlier error path it stays 0.
            documentNumber = ta.DocumentNumber;
            return null;
        }
    }
}
