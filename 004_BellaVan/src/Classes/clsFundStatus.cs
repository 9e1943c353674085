/*
 * Builds a period report of bank and cash-box balances and of cheque counts and amounts by status.
 * Load turns the two dates into whole-day bounds and reads the bank list first. It then adds one
 * Line per bank and per cash box and, inside a single Db.Read, has FillAccounts set opening
 * balances and per-user movement before FillChecks fills the cheque categories and the summary
 * counters. Closing balances are derived from the other fields, and the Total overloads add up
 * lines for a totals row.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// موجودی صندوق‌ها و بانک‌ها و وضعیت چک‌ها برای یک بازهٔ زمانی.
    /// </summary>
    public static class clsFundStatus
    {
        // آی‌دی وضعیت‌های دستهٔ چک در جدول TblCheckStatus.
        private const int Received = 1;
        /// <summary>
        /// Status 3 is also the only Ref of the in-collection category; here it alone selects the
        /// InCollection summary.
        /// </summary>
        private const int Deposited = 3;
        /// <summary>
        /// Status 8 is also the only Ref of the unpaid own-cheque category; here it alone selects
        /// the OwnPending summary.
        /// </summary>
        private const int OwnIssued = 8;

        // دسته‌های چک در گزارش.
        private static readonly CheckDef[] CheckDefs =
        {
            new CheckDef { Title = "دریافت از مشتری (نزد صندوق)", View = 1, Refs = new[] { 1 } },
            new CheckDef { Title = "واگذاری به دیگران", View = 2, Refs = new[] { 2 } },
            new CheckDef { Title = "به حساب گذاشتن (در جریان وصول)", View = 3, Refs = new[] { 3 } },
            new CheckDef { Title = "وصول شده", View = 4, Refs = new[] { 4 } },
            new CheckDef { Title = "برگشتی", View = -1, Refs = new[] { 5, 6, 15 } },
            new CheckDef { Title = "عودت شده", View = -1, Refs = new[] { 7, 16 } },
            new CheckDef { Title = "پرداخت چک خودمان (پاس\u200Cنشده)", Own = true, View = 5, Refs = new[] { 8 } },
            new CheckDef { Title = "پاس شدن چک خودمان", Own = true, View = 5, Refs = new[] { 9 } },
            new CheckDef { Title = "برگشت چک خودمان", Own = true, View = 5, Refs = new[] { 10 } }
        };

        // وضعیت‌هایی که چک نزد ما شمرده می‌شود.
        private static readonly int[] HeldStatuses = { 1, 5, 6, 15 };

        /// <summary>یک سطر گزارش (بانک، صندوق یا کاربر).</summary>
        public class Line
        {
            /// <summary>شناسهٔ بانک.</summary>
            public int BankId;
            /// <summary>آی‌دی حساب.</summary>
            public long AccountId;
            /// <summary>عنوان ردیف؛ برای بانک: نام بانک؛ برای صندوق: نام صندوق.</summary>
            public string Title = "";
            /// <summary>توضیح کوتاه ردیف.</summary>
            public string Detail = "";
            /// <summary>موجودی اول بازه (مانده پیش از آغاز بازه).</summary>
            public decimal Opening;
            /// <summary>جمع مبالغ بدهکار حساب در بازه.</summary>
            public decimal Receipt;
            /// <summary>جمع مبالغ بستانکار حساب در بازه.</summary>
            public decimal Payment;
            /// <summary>تعداد ردیف‌های بدهکار در بازه.</summary>
            public int ReceiptCount;
            /// <summary>تعداد ردیف‌های بستانکار در بازه.</summary>
            public int PaymentCount;
            /// <summary>موجودی پایان بازه.</summary>
            public decimal Closing
            {
                // Derived on every read and never stored, so it follows any later change to the
                // three fields. For example, Opening 500, Receipt 200 and Payment 50 give 650.
                get { return Opening + Receipt - Payment; }
            }
            /// <summary>تفکیک جملات بازه به کاربران ثبت‌کننده.</summary>
            public List<Line> Users = new List<Line>();
        }

        /// <summary>یک ردیف گزارش چک.</summary>
        public class CheckLine
        {
            /// <summary>عنوان دسته: «دریافت از مشتری (نزد صندوق)» و غیره.</summary>
            public string Title = "";
            /// <summary>چک‌های خودمان (True) یا دریافتی از مشتری (False).</summary>
            public bool Own;
            /// <summary>
            /// Copied from the matching CheckDef.View; the bounced and returned categories, and
            /// lines built by Total, keep -1.
            /// </summary>
            public int View = -1;
            /// <summary>تعداد چک‌های این دسته که در بازه ثبت شده‌اند.</summary>
            public int MoveCount;
            /// <summary>جمع مبالغ حرکت در بازه.</summary>
            public long MoveAmount;
            /// <summary>تعداد چک‌هایی که اکنون در این دسته‌اند.</summary>
            public int NowCount;
            /// <summary>جمع مبالغ موجودی فعلی.</summary>
            public long NowAmount;
            /// <summary>تفکیک حرکت به کاربران ثبت‌کننده.</summary>
            public List<CheckLine> Users = new List<CheckLine>();
        }

        /// <summary>همهٔ اعداد یک محدودهٔ زمانی.</summary>
        public class Result
        {
            /// <summary>آغاز بازهٔ محاسبه (از روز این مقدار به بعد).</summary>
            public DateTime From;
            /// <summary>پایان بازهٔ محاسبه (تا پایان همین روز).</summary>
            public DateTime To;
            /// <summary>بانک‌ها.</summary>
            public List<Line> Banks = new List<Line>();
            /// <summary>صندوق‌ها.</summary>
            public List<Line> Cashes = new List<Line>();
            /// <summary>چک‌های دریافتی از مشتری.</summary>
            public List<CheckLine> CustomerChecks = new List<CheckLine>();
            /// <summary>چک‌های خودمان.</summary>
            public List<CheckLine> OwnChecks = new List<CheckLine>();
            /// <summary>تعداد چک‌های نزد ما (وضعیت‌های ۱، ۵، ۶ و ۱۵).</summary>
            public int HeldCount;
            /// <summary>مبلغ کل آن.</summary>
            public long HeldAmount;
            /// <summary>تعداد چک‌های به حساب گذاشته (وضعیت ۳).</summary>
            public int InCollectionCount;
            /// <summary>مبلغ کل آن.</summary>
            public long InCollectionAmount;
            /// <summary>تعداد چک‌های خودمان که پاس نشده‌اند (وضعیت ۸).</summary>
            public int OwnPendingCount;
            /// <summary>مبلغ کل آن.</summary>
            public long OwnPendingAmount;
            public Result() { }
        }

        // تعریف یک دستهٔ چک در گزارش.
        private class CheckDef
        {
            /// <summary>
            /// Becomes the Title of the category line in the report.
            /// </summary>
            public string Title;
            /// <summary>
            /// Chooses whether the line is added to OwnChecks or to CustomerChecks.
            /// </summary>
            public bool Own;
            public int View;
            /// <summary>
            /// Status ids matched against RefrenceID for period movement and against the current
            /// CheckStatus for current holdings. The sets of the nine categories do not overlap, so
            /// each live cheque falls into at most one category.
            /// </summary>
            public int[] Refs;
            public CheckDef() { }
        }

        // جمع بدهکار یا بستانکار یک حساب برای یک کاربر.
        private class Flow
        {
            public long AccountId;
            public int UserId;
            /// <summary>
            /// Each Flow comes from either the debit query or the credit query, so one of Receipt
            /// and Payment (and its count) is always zero. FillAccounts groups them by user and
            /// sums them.
            /// </summary>
            public decimal Receipt;
            public decimal Payment;
            public int ReceiptCount;
            public int PaymentCount;
            public Flow() { }
        }

        /// <summary>جمع ردیف‌های گزارش.</summary>
        public static Line Total(IEnumerable<Line> lines)
        {
            // Only the amounts and counts are summed; Title, Detail, ids and Users stay empty.
            // Closing follows from the sums, for example lines with Opening 100 and 200 and
            // Receipt 50 give a total Opening of 300 and Receipt of 50.
            var total = new Line();
            foreach (var line in lines)
            {
                total.Opening += line.Opening;
                total.Receipt += line.Receipt;
                total.Payment += line.Payment;
                total.ReceiptCount += line.ReceiptCount;
                total.PaymentCount += line.PaymentCount;
            }
            return total;
        }

        /// <summary>جمع ردیف‌های گزارش چک.</summary>
        public static CheckLine Total(IEnumerable<CheckLine> lines)
        {
            // Own and View keep their defaults, and Users stays empty.
            var total = new CheckLine();
            foreach (var line in lines)
            {
                total.MoveCount += line.MoveCount;
                total.MoveAmount += line.MoveAmount;
                total.NowCount += line.NowCount;
                total.NowAmount += line.NowAmount;
            }
            return total;
        }

        /// <summary>بارگذاری همهٔ اعداد بازه.</summary>
        public static Result Load(DateTime from, DateTime to)
        {
            // Every query keeps only rows whose Recycle equals this value.
            byte exist = 1;
            var start = from.Date;
            // Exclusive upper bound: the queries use "< end", so the whole last day is included.
            // For example, to = the 10th at 15:30 gives end = the 11th at 00:00.
            var end = to.Date.AddDays(1);
            // Keeps the date part only, unlike end, which is the following midnight.
            var result = new Result { From = start, To = to.Date };
            // The bank list is read before the Db.Read block opens.
            var banks = clsBankReport.Banks();
            return Db.Read(db =>
            {
                // نام کاربران یک‌جا خوانده می‌شود.
                var users = db.TblUsers
                    .Select(u => new { u.UserID, u.UserName })
                    .ToList()
                    .GroupBy(u => (int)u.UserID)
                    .ToDictionary(g => g.Key, g => (g.First().UserName ?? "").Trim());
                // A missing id or a blank name falls back to "کاربر " followed by the id. Because
                // users are grouped by id first, duplicate ids keep the first name instead of
                // making ToDictionary throw.
                Func<int, string> userName = id =>
                    users.ContainsKey(id) && users[id].Length > 0 ? users[id] : "کاربر " + id;

                // Only cash boxes with a positive CashID and a non-zero CustomerID are kept.
                // CustomerID serves as the account id matched against account details.
                var cashes = db.TblCashes
                    .Where(c => c.Recycle == exist && c.CashID > 0 && c.CustomerID != 0)
                    .OrderBy(c => c.CashName)
                    .Select(c => new { c.CustomerID, c.CashName })
                    .ToList();

                foreach (var b in banks)
                    result.Banks.Add(new Line
                    {
                        BankId = b.BankId,
                        AccountId = b.AccountId,
                        Title = b.Title,
                        Detail = b.Detail
                    });
                foreach (var c in cashes)
                    result.Cashes.Add(new Line
                    {
                        AccountId = c.CustomerID,
                        Title = string.IsNullOrWhiteSpace(c.CashName) ? "صندوق" : c.CashName.Trim()
                    });

                // Distinct keeps repeated ids out of the queries. If a bank and a cash box share
                // an account, both lines still receive the same figures. When there are no lines,
                // FillAccounts is skipped and every figure stays zero.
                var ids = result.Banks.Concat(result.Cashes).Select(l => l.AccountId).Distinct().ToList();
                if (ids.Count > 0) FillAccounts(db, result, ids, start, end, exist, userName);

                // Runs even when there are no accounts, since cheques do not depend on the bank or
                // cash lines.
                FillChecks(db, result, start, end, exist, userName);
                return result;
            });
        }

        private static void FillAccounts(
            BellaVanRepositorydbmlDataContext db,
            Result result,
            List<long> ids,
            DateTime start,
            DateTime end,
            byte exist,
            Func<int, string> userName)
        {
            // مانده پیش از آغاز بازه: جمع بدهکار و جمع بستانکار هر حساب.
            var debits = db.TblAccountDetails
                .Where(d => d.TblAccount.Recycle == exist
                    && d.TblAccount.AccountDate < start
                    && d.Debit > 0 && ids.Contains(d.DebitID))
                .GroupBy(d => d.DebitID)
                .Select(g => new { Id = g.Key, Sum = g.Sum(x => x.Debit) })
                .ToList()
                .ToDictionary(x => x.Id, x => x.Sum);
            // Same as debits but on the credit side. An account missing from either dictionary is
            // treated as zero later.
            var credits = db.TblAccountDetails
                .Where(d => d.TblAccount.Recycle == exist
                    && d.TblAccount.AccountDate < start
                    && d.Creditor > 0 && ids.Contains(d.CreditorID))
                .GroupBy(d => d.CreditorID)
                .Select(g => new { Id = g.Key, Sum = g.Sum(x => x.Creditor) })
                .ToList()
                .ToDictionary(x => x.Id, x => x.Sum);

            // Debit and credit movement are collected into one list so that each account can later
            // be grouped by user in a single pass.
            var flows = new List<Flow>();

            // حرکت هر حساب در بازه، به تفکیک کاربر ثبت‌کنندهٔ سند.
            flows.AddRange(db.TblAccountDetails
                .Where(d => d.TblAccount.Recycle == exist
                    && d.TblAccount.AccountDate >= start && d.TblAccount.AccountDate < end
                    && d.Debit > 0 && ids.Contains(d.DebitID))
                .GroupBy(d => new { d.DebitID, d.TblAccount.UserID })
                .Select(g => new
                {
                    Id = g.Key.DebitID,
                    User = g.Key.UserID,
                    Sum = g.Sum(x => x.Debit),
                    Count = g.Count()
                })
                .ToList()
                .Select(x => new Flow
                {
                    AccountId = x.Id,
                    UserId = x.User,
                    Receipt = x.Sum,
                    ReceiptCount = x.Count
                }));
            // Credit rows in the period become the payment side of a Flow.
            flows.AddRange(db.TblAccountDetails
                .Where(d => d.TblAccount.Recycle == exist
                    && d.TblAccount.AccountDate >= start && d.TblAccount.AccountDate < end
                    && d.Creditor > 0 && ids.Contains(d.CreditorID))
                .GroupBy(d => new { d.CreditorID, d.TblAccount.UserID })
                .Select(g => new
                {
                    Id = g.Key.CreditorID,
                    User = g.Key.UserID,
                    Sum = g.Sum(x => x.Creditor),
                    Count = g.Count()
                })
                .ToList()
                .Select(x => new Flow
                {
                    AccountId = x.Id,
                    UserId = x.User,
                    Payment = x.Sum,
                    PaymentCount = x.Count
                }));

            // Opening is all debits before start minus all credits before start. For example, 1000
            // debit and 300 credit give 700.
            foreach (var line in result.Banks.Concat(result.Cashes))
            {
                decimal dr, cr;
                line.Opening = (debits.TryGetValue(line.AccountId, out dr) ? dr : 0)
                    - (credits.TryGetValue(line.AccountId, out cr) ? cr : 0);
                // Flows for this account are merged per user, so a user with both debits and
                // credits yields one sub-line. Sub-lines are ordered by display name.
                foreach (var g in flows.Where(f => f.AccountId == line.AccountId).GroupBy(f => f.UserId)
                    .OrderBy(g => userName(g.Key)))
                {
                    var sub = new Line
                    {
                        Title = userName(g.Key),
                        Receipt = g.Sum(f => f.Receipt),
                        Payment = g.Sum(f => f.Payment),
                        ReceiptCount = g.Sum(f => f.ReceiptCount),
                        PaymentCount = g.Sum(f => f.PaymentCount)
                    };
                    // Each account total is built only from its user sub-lines, so the line always
                    // equals the sum of its Users.
                    line.Users.Add(sub);
                    line.Receipt += sub.Receipt;
                    line.Payment += sub.Payment;
                    line.ReceiptCount += sub.ReceiptCount;
                    line.PaymentCount += sub.PaymentCount;
                }
            }
        }

        /// <summary>
        /// Movement counts every cheque whose voucher falls in the period. Current holdings count
        /// only cheques with ParentID 0 and a status, whatever their date.
        /// </summary>
        private static void FillChecks(
            BellaVanRepositorydbmlDataContext db,
            Result result,
            DateTime start,
            DateTime end,
            byte exist,
            Func<int, string> userName)
        {
            // حرکت: چک‌هایی که سندشان در بازه ثبت شده است.
            var moved = db.TblChecks
                .Where(c => c.TblAccountDetail.TblAccount.Recycle == exist
                    && c.TblAccountDetail.TblAccount.AccountDate >= start
                    && c.TblAccountDetail.TblAccount.AccountDate < end)
                .Select(c => new
                {
                    Ref = c.RefrenceID,
                    Amount = c.Amount,
                    User = c.TblAccountDetail.TblAccount.UserID
                })
                .ToList();

            // موجودی فعلی: وضعیت کنونی چک‌های اصلی.
            var live = db.TblChecks
                .Where(c => c.ParentID == 0 && c.TblAccountDetail.TblAccount.Recycle == exist
                    && c.TblCheckStatus != null)
                .Select(c => new
                {
                    Status = c.TblCheckStatus.CheckStatus,
                    Amount = c.Amount
                })
                .ToList();

            // The nine definitions are processed in array order, which is the row order inside
            // OwnChecks and CustomerChecks.
            foreach (var def in CheckDefs)
            {
                var line = new CheckLine { Title = def.Title, Own = def.Own, View = def.View };
                // Movement is matched on RefrenceID rather than on the current status, so a cheque
                // counts in the category of the step that was recorded.
                var inMoved = moved.Where(m => def.Refs.Contains(m.Ref)).ToList();
                line.MoveCount = inMoved.Count;
                line.MoveAmount = inMoved.Sum(m => m.Amount);
                // Splits the category movement by the user who entered the voucher, ordered by
                // name, as FillAccounts does.
                foreach (var g in inMoved.GroupBy(m => (int)m.User).OrderBy(g => userName(g.Key)))
                {
                    line.Users.Add(new CheckLine
                    {
                        Title = userName(g.Key),
                        Own = def.Own,
                        MoveCount = g.Count(),
                        MoveAmount = g.Sum(m => m.Amount)
                    });
                }
                // Uses the current status, so this shows what is in the category now, independent
                // of the period. Statuses in no Refs set are counted nowhere.
                var nowList = live.Where(s => def.Refs.Contains(s.Status)).ToList();
                line.NowCount = nowList.Count;
                line.NowAmount = nowList.Sum(s => s.Amount);
                (def.Own ? result.OwnChecks : result.CustomerChecks).Add(line);
            }

            // خلاصه برای صفحهٔ نخست.
            var held = live.Where(s => HeldStatuses.Contains(s.Status)).ToList();
            // Held covers statuses 1, 5, 6 and 15, which span the customer-held category and the
            // bounced category.
            result.HeldCount = held.Count;
            result.HeldAmount = held.Sum(s => s.Amount);
            // Cheques currently in status 3 (deposited and awaiting collection).
            var audit = live.Where(s => s.Status == Deposited).ToList();
            result.InCollectionCount = audit.Count;
            result.InCollectionAmount = audit.Sum(s => s.Amount);
            // Own cheques currently in status 8, that is, issued but not yet paid.
            var ownPending = live.Where(s => s.Status == OwnIssued).ToList();
            result.OwnPendingCount = ownPending.Count;
            result.OwnPendingAmount = ownPending.Sum(s => s.Amount);
        }
    }
}
#pragma warning restore 1591
