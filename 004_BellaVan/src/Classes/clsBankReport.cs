/*
 * Builds a per-bank ledger report of deposits and withdrawals for a chosen set of general-ledger
 * bank accounts and date range. Banks supplies the selectable accounts, Load reads the opening
 * balance and the in-range document lines, and a single Context of lookups is built from them.
 * Build turns each line into one or more Row objects, either check rows or transfer, cash, fee and
 * other rows. Load then accumulates a running balance in row order, totals the rows and inserts
 * the opening row first. Matches filters the finished rows by the index of an entry in
 * FilterNames.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>
    /// گزارش عملیات بانکی — لیست تفکیکی حساب‌های بانکی.
    /// هر سند (سند حسابداری، سند پرداخت، سند دریافت، هزینه و …) به یک عملیات بانکی
    /// (واریز یا برداشت) تبدیل می‌شود و روی رَدیف مربوط به بانک نقش می‌بندد:
    ///   واریز  : بانک روی سطر بدهکار (Debit) سند است.
    ///   برداشت : بانک روی سطر بستانکار (Creditor) سند است.
    /// چک‌های دریافت/پرداختی که به همین رَدیف روی حساب بانک چسبیده‌اند
    /// (TblChecks.AccountDetailsID) به واریز یا برداشت بانک تفکیک می‌شوند و
    /// شماره/تاریخ سررسید/گیرنده‌ی آن‌ها به شرح اضافه می‌شود.
    /// </summary>
    public static class clsBankReport
    {
        private const int Collected = 4;
        private static readonly byte OwnCheck = 1;

        /// <summary>نوع عملیات — هم فیلتر قابل انتخاب و هم فیلدِ دسته‌بندی هر ردیف.</summary>
        public enum Category
        {
            Opening = 0,   // سطر «مانده از قبل» (مبنای افتتاحیه)
            Check = 1,     // چک (واریز یا واگذاری چک)
            Transfer = 2,  // انتقال بین بانک‌های خودمان
            Cash = 3,      // واریز/برداشت نقدی از صندوق
            Fee = 4,       // کارمزد بانکی
            Other = 5      // هر چیز دیگری — مثل سند مربوط به یک شخص
        }

        /// <summary>
        /// فیلتر قابل انتخاب در گزارش.
        /// </summary>
        public static readonly string[] FilterNames = { "همه عملیات", "فقط واریزها", "فقط برداشت‌ها",
            "چک‌ها", "انتقال بین بانک‌ها", "واریز و برداشت نقدی", "سایر (اشخاص و اسناد)" };

        /// <summary>
        /// Filter values are positions in FilterNames: 0 and any unknown value keep everything, 1
        /// and 2 test the amount side, and 3 to 6 test the category. Fee rows fall under filter 6
        /// together with Other.
        /// </summary>
        public static bool Matches(Row row, int filter)
        {
            // The opening row passes every filter, so a filtered view still starts from the
            // balance carried in.
            if (row.Category == Category.Opening) return true;

            switch (filter)
            {
                case 1: return row.Deposit > 0;
                case 2: return row.Withdraw > 0;
                case 3: return row.Category == Category.Check;
                case 4: return row.Category == Category.Transfer;
                case 5: return row.Category == Category.Cash;
                case 6: return row.Category == Category.Other || row.Category == Category.Fee;
                default: return true;
            }
        }

        /// <summary>
        /// One displayed operation; Deposit and Withdraw are exclusive, because NewRow sets exactly
        /// one of them from the deposit flag.
        /// </summary>
        public class Row
        {
            public long AccountID;          // شماره حساب سند
            public long DocumentNumber;
            public byte DocumentType;
            public DateTime Date;
            public string Bank = "";        // فقط وقتی بیش از یک بانک انتخاب شده باشد پر می‌شود
            public string Operation = "";   // «دریافت وجه»، «برداشت»، «انتقال از …» و …
            public string Party = "";       // مبدأ یا مقصد واریز/برداشت
            public string Description = "";
            public Category Category;

            // اطلاعات چک در سطرهای مربوط به چک پُر می‌شوند
            public string CheckNumber = "";
            public DateTime? CheckDue;      // تاریخ سررسید چک
            public long CheckID;            // ریشهٔ چک
            /// <summary>
            /// Deposit, Withdraw and Balance are filled by NewRow and the running-balance loop in
            /// Load; Balance includes every earlier row in list order.
            /// </summary>
            public decimal Deposit;
            public decimal Withdraw;
            public decimal Balance;

            public long BankAccountId;      // حساب بانکی که عملیات روی آن ثبت شده است
            public bool IsOpening { get { return Category == Category.Opening; } }
        }

        /// <summary>
        /// Opening and the totals cover only the built rows, not the opening row that Load inserts
        /// afterwards, so Closing is not counted twice.
        /// </summary>
        public class Result
        {
            public decimal Opening;
            public List<Row> Rows = new List<Row>();
            public decimal TotalDeposit;
            public decimal TotalWithdraw;
            public int DepositCount;
            public int WithdrawCount;

            /// <summary>
            /// Worked example: Opening 1,000, TotalDeposit 500 and TotalWithdraw 200 give a Closing
            /// of 1,300.
            /// </summary>
            public decimal Closing { get { return Opening + TotalDeposit - TotalWithdraw; } }
        }

        // ------------------------------ بانک‌ها ------------------------------

        public class BankAccount
        {
            public int BankId;       // شماره ردیف در TblBanks
            public long AccountId;   // شماره حساب در دفترکل
            public string Title;
            public string Detail;

            /// <summary>
            /// Shown in pickers as Title alone when Detail is empty, otherwise as "Title، Detail".
            /// </summary>
            public override string ToString()
            {
                return string.IsNullOrEmpty(Detail) ? Title : Title + "، " + Detail;
            }
        }

        /// <summary>فهرست بانک‌های تعریف‌شده در برنامه — به همراه شماره حساب دفترکل</summary>
        public static List<BankAccount> Banks()
        {
            // Only rows with Recycle 0, Type 0, a positive BankId and a positive ledger account
            // (CustomerID) are listed, ordered by bank name, and the data is read inside one
            // Db.Read call.
            var rows = BellaVan.Core.Db.Read(db =>
                (from b in db.TblBanks
                 where b.Recycle == 0 && b.Type == 0 && b.BankId > 0 && b.CustomerID > 0
                 orderby b.BankName
                 select new { b.BankId, b.CustomerID, b.BankName, b.Branch, b.Jari }).ToList());

            return rows.Select(b => new BankAccount
            {
                BankId = b.BankId,
                AccountId = b.CustomerID,
                Title = (b.BankName ?? "").Trim(),
                Detail = BankDetail(b.Branch, b.Jari)
            }).ToList();
        }

        /// <summary>
        /// Empty or whitespace parts are dropped, so the result is "" when both branch and jari are
        /// blank, and a single part has no separator.
        /// </summary>
        private static string BankDetail(string branch, string jari)
        {
            var parts = new List<string>();
            if (!string.IsNullOrWhiteSpace(branch)) parts.Add("شعبه " + branch.Trim());
            if (!string.IsNullOrWhiteSpace(jari)) parts.Add("حساب " + jari.Trim());
            return string.Join("   •   ", parts);
        }

        // ------------------------------ گزارش ------------------------------

        public static Result Load(IList<long> bankAccountIds, DateTime from, DateTime to)
        {
            // Non-positive and duplicate ids are removed; every later Contains test against the
            // document lines uses this cleaned list.
            var ids = bankAccountIds.Where(i => i > 0).Distinct().ToList();
            DateTime start = from.Date;
            // The end date is exclusive: choosing 1 to 10 of a month gives start = day 1 00:00 and
            // end = day 11 00:00, so all of day 10 is included whatever its time part.
            DateTime end = to.Date.AddDays(1);
            byte exist = 1;

            return BellaVan.Core.Db.Read(db =>
            {
                var result = new Result();

                // ---- مانده قبل از بازه: جمع واریز منهای جمع برداشت همهٔ حساب‌های انتخابی
                var opening =
                    from d in db.TblAccountDetails
                    where d.TblAccount.Recycle == exist && d.TblAccount.AccountDate < start
                    select d;

                // Casting to decimal? makes Sum return null on an empty set, and ?? turns that
                // into 0. The opening balance is bank debits minus bank credits, so deposits raise
                // it.
                decimal debit = opening.Where(d => ids.Contains(d.DebitID) && d.Debit > 0).Sum(d => (decimal?)d.Debit) ?? 0;
                decimal credit = opening.Where(d => ids.Contains(d.CreditorID) && d.Creditor > 0).Sum(d => (decimal?)d.Creditor) ?? 0;
                result.Opening = debit - credit;

                // ---- عملیات داخل بازه
                var lines = (from d in db.TblAccountDetails
                             where d.TblAccount.Recycle == exist
                                && d.TblAccount.AccountDate >= start && d.TblAccount.AccountDate < end
                                && ((ids.Contains(d.DebitID) && d.Debit > 0)
                                 || (ids.Contains(d.CreditorID) && d.Creditor > 0))
                             select new Line
                             {
                                 AccountDetailsID = d.AccountDetailsID,
                                 AccountID = d.AccountID,
                                 Debit = d.Debit,
                                 Creditor = d.Creditor,
                                 DebitID = d.DebitID,
                                 CreditorID = d.CreditorID,
                                 RowDescription = d.RowDescription,
                                 PayReceiptID = d.PayReceiptID,
                                 Date = d.TblAccount.AccountDate,
                                 DocumentNumber = d.TblAccount.DocumentNumber,
                                 DocumentType = d.TblAccount.AccountType,
                                 DocumentDescription = d.TblAccount.Description
                             }).ToList()
                            .OrderBy(l => l.Date.Date).ThenBy(l => l.DocumentNumber)
                            .ThenBy(l => l.AccountDetailsID).ToList();

                // Detail ids whose checks are needed: the line itself, and for credit lines also
                // the id one higher, since the withdrawal branch below also looks up checks under
                // AccountDetailsID + 1.
                var detailIds = new List<long>();
                foreach (var l in lines)
                {
                    detailIds.Add(l.AccountDetailsID);
                    if (l.Creditor > 0) detailIds.Add(l.AccountDetailsID + 1);
                }

                // چک‌های ثبت‌شده روی سطرهای سند + ریشهٔ هر چک
                var checksRaw = Chunked(detailIds.Distinct().ToList(), chunk =>
                    (from c in db.TblChecks
                     where chunk.Contains(c.AccountDetailsID)
                     select new CheckInfo
                     {
                         CheckID = c.CheckID,
                         ParentID = c.ParentID,
                         AccountDetailsID = c.AccountDetailsID,
                         DetailAccountID = c.TblAccountDetail.AccountID,
                         DetailDebitID = c.TblAccountDetail.DebitID,
                         DetailCreditorID = c.TblAccountDetail.CreditorID,
                         CheckNumber = c.CheckNumber,
                         Amount = c.Amount,
                         CheckDate = c.CheckDate,
                         BankId = c.BankId,
                         BranchName = c.BranchName,
                         CheckType = c.CheckType,
                         RefrenceID = c.RefrenceID
                     }).ToList());
                // A lookup returns an empty sequence for an id with no checks, so the indexing in
                // the loop below needs no existence test.
                var checksByDetail = checksRaw.ToLookup(c => c.AccountDetailsID);

                // شماره سند و طرفین هر ریشهٔ چک از سطر سند همان چک
                var rootsById = Chunked(checksRaw.Select(c => c.RootID).Distinct().ToList(), chunk =>
                    (from c in db.TblChecks
                     where chunk.Contains(c.CheckID)
                     select new RootInfo
                     {
                         CheckID = c.CheckID,
                         OwnerID = c.TblAccountDetail.CreditorID,
                         PayeeID = c.TblAccountDetail.DebitID,
                         DocumentNumber = c.TblAccountDetail.TblAccount.DocumentNumber,
                         DocumentType = c.TblAccountDetail.TblAccount.AccountType
                     }).ToList())
                    .GroupBy(r => r.CheckID)
                    .ToDictionary(g => g.Key, g => g.First());

                // ---- نام‌هایی که در شرح و طرف سند پیدا می‌شوند
                var contactIds = lines.SelectMany(l => new[] { l.DebitID, l.CreditorID })
                    .Concat(rootsById.Values.SelectMany(r => new[] { r.OwnerID, r.PayeeID }))
                    .Where(i => i > 0).Distinct().ToList();

                var names = Chunked(contactIds, chunk =>
                    (from c in db.TblCustomers
                     where chunk.Contains(c.CustomerID)
                     select new { c.CustomerID, c.CustomerName }).ToList())
                    .GroupBy(c => c.CustomerID)
                    .ToDictionary(g => g.Key, g => (g.First().CustomerName ?? "").Trim());

                // Every bank row is read, with no filter. checkBanks maps the issuing BankId of a
                // check to a plain name, while ourBanks keeps only Type 0 rows with a ledger
                // account and maps that account to a BankTitle.
                var allBanks = (from b in db.TblBanks
                                select new { b.BankId, b.CustomerID, b.BankName, b.Jari, b.Type, b.Recycle }).ToList();
                var checkBanks = allBanks.GroupBy(b => b.BankId).ToDictionary(g => g.Key, g => (g.First().BankName ?? "").Trim());
                var ourBanks = allBanks.Where(b => b.Type == 0 && b.CustomerID > 0)
                    .GroupBy(b => b.CustomerID).ToDictionary(g => g.Key, g => BankTitle(g.First().BankName, g.First().Jari));

                // A cash account with a blank name is shown as the generic word for cash box; the
                // first entry wins for a duplicate account.
                var cashes = (from c in db.TblCashes where c.CustomerID > 0 select new { c.CustomerID, c.CashName })
                    .ToList().GroupBy(c => c.CustomerID)
                    .ToDictionary(g => g.Key, g => string.IsNullOrWhiteSpace(g.First().CashName) ? "صندوق" : g.First().CashName.Trim());

                // Context is only read after this point, and all of Build's name and bank lookups
                // go through it.
                var ctx = new Context
                {
                    Names = names,
                    CheckBanks = checkBanks,
                    OurBanks = ourBanks,
                    Cashes = cashes,
                    Roots = rootsById
                };

                // A line with a selected bank on both sides yields both a deposit row and a
                // withdrawal row.
                foreach (var l in lines)
                {
                    // ---------- واریز: حساب بانک روی بدهکار ----------
                    if (l.Debit > 0 && ids.Contains(l.DebitID))
                        result.Rows.AddRange(Build(ctx, l, deposit: true,
                            lineChecks: checksByDetail[l.AccountDetailsID].Where(c => SameLine(c, l))));

                    // ---------- برداشت: حساب بانک روی بستانکار ----------
                    if (l.Creditor > 0 && ids.Contains(l.CreditorID))
                        result.Rows.AddRange(Build(ctx, l, deposit: false,
                            lineChecks: checksByDetail[l.AccountDetailsID].Concat(checksByDetail[l.AccountDetailsID + 1]).Where(c => SameLine(c, l))));
                }

                // ----- موجودی جاری
                decimal balance = result.Opening;
                // Running balance in final row order: with Opening 1,000, a deposit of 300 and
                // then a withdrawal of 100, the Balance values are 1,300 and then 1,200.
                foreach (var r in result.Rows)
                {
                    balance += r.Deposit - r.Withdraw;
                    r.Balance = balance;
                    // The bank column is filled only when more than one account is selected; with
                    // a single bank it stays "".
                    if (ids.Count > 1) r.Bank = ctx.Bank(r.BankAccountId);
                }

                result.TotalDeposit = result.Rows.Sum(r => r.Deposit);
                result.TotalWithdraw = result.Rows.Sum(r => r.Withdraw);
                // The counts are rows, not documents, so a split check line adds one to the count
                // for each check.
                result.DepositCount = result.Rows.Count(r => r.Deposit > 0);
                result.WithdrawCount = result.Rows.Count(r => r.Withdraw > 0);

                // Inserted last at index 0, so it is excluded from the totals and counts and gets
                // no Bank value; its Balance equals Opening.
                result.Rows.Insert(0, new Row
                {
                    Category = Category.Opening,
                    Date = start,
                    Operation = "مانده از قبل",
                    Description = "مانده حساب تا پیش از " + clsPublic.ConvertEnglishDateToPersianDate(start),
                    Balance = result.Opening
                });

                return result;
            });
        }

        /// <summary>
        /// یک عملیات بانکی (واریز یا برداشت) را از روی سند مربوط می‌سازد.
        /// نوع عملیات از روی نوع سند، چک‌های همان رَدیف و حساب مقابل تعیین می‌شود.
        /// </summary>
        private static IEnumerable<Row> Build(Context ctx, Line l, bool deposit, IEnumerable<CheckInfo> lineChecks)
        {
            // The bank's side decides the amount: a deposit uses Debit with the bank as DebitID,
            // and a withdrawal uses Creditor with the bank as CreditorID, so the other side is the
            // counterparty.
            decimal amount = deposit ? l.Debit : l.Creditor;
            long bank = deposit ? l.DebitID : l.CreditorID;       // حسابی که بانک است
            long other = deposit ? l.CreditorID : l.DebitID;      // حساب مقابل
            var type = (EnumarationAccount.AccountNoeSanad)l.DocumentType;

            // هر چک یک بار — اگر جمع چندین چک برابر مبلغ رَدیف باشد هر چک ردیف جدا می‌گیرد؛
            // وگرنه یک عملیات است و همهٔ چک‌ها داخل آن می‌آیند.
            var checks = lineChecks.GroupBy(c => c.CheckID).Select(g => g.First())
                .OrderBy(c => c.CheckNumber).ToList();

            if (checks.Count > 0)
            {
                // Example: checks of 100, 200 and 300 on a line of 600 split into three rows of
                // 100, 200 and 300. On a line of 500 they become one combined row of 500. A single
                // check always gets one row carrying the full line amount, not the check amount.
                bool split = checks.Count > 1 && checks.Sum(c => (decimal)c.Amount) == amount;
                if (split || checks.Count == 1)
                {
                    foreach (var c in checks)
                    {
                        var r = NewRow(l, bank, deposit, split ? c.Amount : amount, Category.Check);
                        r.Operation = CheckOperation(type, c, deposit);
                        r.CheckNumber = c.CheckNumber.ToString();
                        r.CheckDue = c.CheckDate;
                        r.CheckID = c.RootID;
                        r.Party = CheckParty(ctx, c);
                        r.Description = Join(CheckText(ctx, c, false), CheckNote(l, type));
                        yield return r;
                    }
                }
                else
                {
                    var r = NewRow(l, bank, deposit, amount, Category.Check);
                    // The combined row takes its operation text from the first check and appends
                    // the number of checks; CheckDue and CheckID stay unset because there are
                    // several checks.
                    r.Operation = CheckOperation(type, checks[0], deposit) + " (" + checks.Count + " فقره)";
                    r.CheckNumber = string.Join("، ", checks.Select(c => c.CheckNumber.ToString()));
                    // Empty parties are skipped and repeated ones appear once.
                    r.Party = string.Join("، ", checks.Select(c => CheckParty(ctx, c)).Where(p => p.Length > 0).Distinct());
                    r.Description = Join(string.Join("؛ ", checks.Select(c => CheckText(ctx, c, true))), CheckNote(l, type));
                    yield return r;
                }
                // Once any check is found, the line is reported only as check rows, and the
                // transfer, cash and fee tests below are skipped.
                yield break;
            }

            string note = RowNote(l);
            Row row;
            // The counterparty counts as a transfer only when it is another of our bank accounts,
            // not the same one; this is checked before cash, so an account present in both maps is
            // treated as a bank.
            if (other != bank && ctx.OurBanks.ContainsKey(other))
            {
                row = NewRow(l, bank, deposit, amount, Category.Transfer);
                row.Operation = deposit ? "انتقال از بانک دیگر" : "انتقال به بانک دیگر";
                row.Party = ctx.OurBanks[other];
                string text = deposit
                    ? "انتقال وجه از " + ctx.OurBanks[other] + " به " + ctx.Bank(bank)
                    : "انتقال وجه از " + ctx.Bank(bank) + " به " + ctx.OurBanks[other];
                // A row or document note, when present, replaces the generated "from X to Y" text.
                row.Description = note.Length > 0 ? note : text;
            }
            else if (ctx.Cashes.ContainsKey(other))
            {
                row = NewRow(l, bank, deposit, amount, Category.Cash);
                row.Operation = deposit ? "واریز نقدی از صندوق" : "برداشت نقدی به صندوق";
                row.Party = ctx.Cashes[other];
                row.Description = note;
            }
            else
            {
                // هزینه بانکی که طرفش یکی از حساب‌های کارمزد تعریف‌شده است، کارمزد بانکی است.
                bool fee = type == EnumarationAccount.AccountNoeSanad.SanadeHesabdari && !deposit
                    && l.PayReceiptID == 1
                    && clsBankOperation.DefaultFeeAccounts.Contains(other);
                row = NewRow(l, bank, deposit, amount, fee ? Category.Fee : Category.Other);
                row.Operation = fee ? "کارمزد بانکی" : Operation(type, l.PayReceiptID, deposit);
                row.Party = ctx.Name(other);
                row.Description = note;
            }
            yield return row;
        }

        /// <summary>
        /// Document fields are copied from the line; the amount goes to Deposit or to Withdraw
        /// depending on the flag, and the other is 0.
        /// </summary>
        private static Row NewRow(Line l, long bank, bool deposit, decimal amount, Category category)
        {
            return new Row
            {
                AccountID = l.AccountID,
                DocumentNumber = l.DocumentNumber,
                DocumentType = l.DocumentType,
                Date = l.Date,
                Category = category,
                BankAccountId = bank,
                Deposit = deposit ? amount : 0,
                Withdraw = deposit ? 0 : amount
            };
        }

        /// <summary>
        /// Label for non-check Other rows, chosen by document type and, for accounting documents,
        /// by PayReceiptID; unknown types get the generic "other documents" label.
        /// </summary>
        private static string Operation(EnumarationAccount.AccountNoeSanad type, int payReceiptId, bool deposit)
        {
            switch (type)
            {
                case EnumarationAccount.AccountNoeSanad.Daryaft: return deposit ? "دریافت وجه" : "سند دریافت";
                case EnumarationAccount.AccountNoeSanad.Pardakht: return deposit ? "سند پرداخت" : "پرداخت وجه";
                case EnumarationAccount.AccountNoeSanad.HazineKala: return "هزینه";
                case EnumarationAccount.AccountNoeSanad.GozashtaneCheckBeHesab: return "گذاشتن چک به حساب";
                case EnumarationAccount.AccountNoeSanad.BargashteCheck: return "برگشت چک";
                case EnumarationAccount.AccountNoeSanad.VosoleCheck: return "وصول چک";
                case EnumarationAccount.AccountNoeSanad.PaseCheck: return "پاس چک خودمان";
                case EnumarationAccount.AccountNoeSanad.SanadeHesabdari:
                    // Only PayReceiptID 1 gives the deposit and withdrawal wording; any other
                    // value gives the plain accounting-document label.
                    return payReceiptId == 1
                        ? (deposit ? "واریز به حساب" : "برداشت از حساب")
                        : "سند حسابداری";
                default: return "سایر اسناد";
            }
        }

        /// <summary>
        /// نوع عملیاتِ چکِ رَدیف — از روی نوع سندِ ایجادکنندهٔ رَدیف و در غیر این صورت از خودِ چک.
        /// </summary>
        private static string CheckOperation(EnumarationAccount.AccountNoeSanad type, CheckInfo c, bool deposit)
        {
            // The document type wins. Only when it matches no case does the check itself decide:
            // RefrenceID equal to Collected first, then CheckType equal to OwnCheck, and finally
            // the deposit flag.
            bool ownCheck = c.CheckType == OwnCheck;
            switch (type)
            {
                case EnumarationAccount.AccountNoeSanad.VosoleCheck: return "وصول چک";
                case EnumarationAccount.AccountNoeSanad.PaseCheck: return "پاس چک خودمان";
                case EnumarationAccount.AccountNoeSanad.BargashteCheck: return "برگشت چک";
                case EnumarationAccount.AccountNoeSanad.GozashtaneCheckBeHesab: return "گذاشتن چک به حساب";
                case EnumarationAccount.AccountNoeSanad.Daryaft: return "دریافت چک";
                case EnumarationAccount.AccountNoeSanad.Pardakht:
                    return ownCheck ? "پرداخت چک خودمان" : "واگذاری چک";
                default:
                    if (c.RefrenceID == Collected) return "وصول چک";
                    if (ownCheck) return "چک خودمان";
                    return deposit ? "واریز چک" : "چک";
            }
        }

        /// <summary>
        /// Returns "" when the root was not loaded. For an own check the party is the root's payee,
        /// otherwise the root's owner.
        /// </summary>
        private static string CheckParty(Context ctx, CheckInfo c)
        {
            RootInfo root;
            if (!ctx.Roots.TryGetValue(c.RootID, out root)) return "";
            return ctx.Name(c.CheckType == OwnCheck ? root.PayeeID : root.OwnerID);
        }

        /// <summary>
        /// Builds the check text: number, issuing bank, branch, due date, an optional amount, then
        /// the party and source document taken from the root. The amount is added only for combined
        /// rows, where the line total differs from each check.
        /// </summary>
        private static string CheckText(Context ctx, CheckInfo c, bool withAmount)
        {
            bool ownCheck = c.CheckType == OwnCheck;
            string bank;
            // A missing BankId leaves bank null, and the IsNullOrWhiteSpace test below skips it.
            ctx.CheckBanks.TryGetValue(c.BankId, out bank);

            string text = "چک " + c.CheckNumber;
            if (!string.IsNullOrWhiteSpace(bank)) text += " بانک " + bank.Trim();
            // A blank branch name and a branch name of "0" are both left out.
            if (!string.IsNullOrWhiteSpace(c.BranchName) && c.BranchName.Trim() != "0") text += " شعبه " + c.BranchName.Trim();
            text += "، سررسید " + clsPublic.ConvertEnglishDateToPersianDate(c.CheckDate);
            if (withAmount && c.Amount > 0) text += "، مبلغ " + c.Amount.ToString("#,0");

            RootInfo root;
            if (ctx.Roots.TryGetValue(c.RootID, out root))
            {
                string party = ctx.Name(ownCheck ? root.PayeeID : root.OwnerID);
                if (party.Length > 0) text += ownCheck ? "، در وجه " + party : "، صاحب چک: " + party;
                // A root document number of 0 or less adds no document reference.
                if (root.DocumentNumber > 0)
                    text += ownCheck ? " (سند پرداخت " + root.DocumentNumber + ")" : " (دریافت با سند " + root.DocumentNumber + ")";
            }
            return text;
        }

        /// <summary>
        /// For these four check document types the row description is ignored and only the document
        /// description is used; other types go through RowNote.
        /// </summary>
        private static string CheckNote(Line l, EnumarationAccount.AccountNoeSanad type)
        {
            return (type == EnumarationAccount.AccountNoeSanad.VosoleCheck
                 || type == EnumarationAccount.AccountNoeSanad.PaseCheck
                 || type == EnumarationAccount.AccountNoeSanad.GozashtaneCheckBeHesab
                 || type == EnumarationAccount.AccountNoeSanad.BargashteCheck)
                ? (l.DocumentDescription ?? "").Trim() : RowNote(l);
        }

        /// <summary>
        /// Uses the trimmed row description when it is non-empty, otherwise the trimmed document
        /// description, and "" when both are null or blank.
        /// </summary>
        private static string RowNote(Line l)
        {
            string text = (l.RowDescription ?? "").Trim();
            return text.Length > 0 ? text : (l.DocumentDescription ?? "").Trim();
        }

        /// <summary>
        /// Example: name "Melli" with jari "123" gives "بانک Melli (حساب 123)"; a blank jari drops
        /// the part in parentheses.
        /// </summary>
        private static string BankTitle(string name, string jari)
        {
            return "بانک " + (name ?? "").Trim() + (string.IsNullOrWhiteSpace(jari) ? "" : " (حساب " + jari.Trim() + ")");
        }

        /// <summary>
        /// Avoids repeating a note: when second is empty or already inside first, first is returned
        /// unchanged. first must not be null.
        /// </summary>
        private static string Join(string first, string second)
        {
            return string.IsNullOrEmpty(second) || first.Contains(second) ? first : first + " — " + second;
        }

        /// <summary>
        /// A check counts for a line only if its own detail line has the same document and the same
        /// debit and credit accounts; this discards checks reached only through the id-plus-one
        /// lookup that belong to other lines.
        /// </summary>
        private static bool SameLine(CheckInfo c, Line l)
        {
            return c.DetailAccountID == l.AccountID && c.DetailDebitID == l.DebitID && c.DetailCreditorID == l.CreditorID;
        }

        /// <summary>پرس‌وجوهای Contains روی لیست بلند به‌خاطر محدودیت پارامتر SQL به چند بخش تقسیم می‌شوند.</summary>
        private static List<T> Chunked<T>(List<long> ids, Func<List<long>, List<T>> query)
        {
            var result = new List<T>();
            for (int i = 0; i < ids.Count; i += 1000)
                result.AddRange(query(ids.GetRange(i, Math.Min(1000, ids.Count - i))));
            return result;
        }

        /// <summary>یک سطر سند که حساب بانک روی بدهکار یا بستانکار آن است.</summary>
        private class Line
        {
            public long AccountDetailsID;
            public long AccountID;
            public decimal Debit;
            public decimal Creditor;
            public long DebitID;
            public long CreditorID;
            public string RowDescription;
            public int PayReceiptID;
            public DateTime Date;
            public long DocumentNumber;
            public byte DocumentType;
            public string DocumentDescription;
        }

        /// <summary>چکی که از دیتابیس خوانده می‌شود — همراه با حساب‌های سطر سندی که به آن چسبیده است.</summary>
        private class CheckInfo
        {
            public long CheckID;
            public long ParentID;
            public long AccountDetailsID;
            public long DetailAccountID;
            public long DetailDebitID;
            public long DetailCreditorID;
            public long CheckNumber;
            public long Amount;
            public DateTime CheckDate;
            public int BankId;
            public string BranchName;
            public byte CheckType;
            public int RefrenceID;

            /// <summary>ریشهٔ چک: ParentID اگر داشته باشد، وگرنه خود چک.</summary>
            public long RootID { get { return ParentID != 0 ? ParentID : CheckID; } }
        }

        /// <summary>شمارهٔ سند و طرفین ریشهٔ یک چک — از سطر سند همان چک خوانده می‌شود.</summary>
        private class RootInfo
        {
            public long CheckID;      // شناسهٔ چک ریشه
            public long OwnerID;      // AccountDetails.CreditorID = صاحب ریشه
            public long PayeeID;      // AccountDetails.DebitID = در وجه
            public long DocumentNumber;
            public byte DocumentType;
        }

        /// <summary>
        /// Lookup tables filled once in Load and shared by Build and the text helpers; they are
        /// only read afterwards.
        /// </summary>
        private class Context
        {
            public Dictionary<long, string> Names;
            public Dictionary<int, string> CheckBanks;
            public Dictionary<long, string> OurBanks;
            public Dictionary<long, string> Cashes;
            public Dictionary<long, RootInfo> Roots;

            /// <summary>
            /// نام هر حساب: عنوان بانک خودمان یا صندوق، وگرنه نام ثبت‌شده،
            /// و اگر نامی نباشد «حساب» به همراه شمارهٔ آن.
            /// </summary>
            public string Name(long id)
            {
                if (id <= 0) return "";
                string value;
                if (OurBanks.TryGetValue(id, out value)) return value;
                if (Cashes.TryGetValue(id, out value)) return value;
                return Names.TryGetValue(id, out value) && value.Length > 0 ? value : "حساب " + id;
            }

            /// <summary>عنوان بانک خودمان؛ وگرنه نام حساب.</summary>
            public string Bank(long accountId)
            {
                string value;
                return OurBanks.TryGetValue(accountId, out value) ? value : Name(accountId);
            }
        }
    }
}
