/*
 * Builds a trial balance, a profit and loss statement and a balance sheet, plus two-column
 * variants, from the accounting vouchers and the account tree. LoadTotals sums each account's
 * debit and credit postings into an opening part and a period part. LoadTree links accounts and
 * persons into a tree whose roots are the nine main groups. Load rolls those sums up to every
 * ancestor and adds stock values, the cost-of-goods check and the count of invoices without a
 * voucher. The statement builders then read root or child totals from that shared Period. Build
 * must run ProfitAndLoss before BalanceSheet, because the balance sheet reads the net profit the
 * profit and loss statement sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>سطح تراز آزمایشی (به ترتیب کمبوی فرم صورت‌های مالی، از ۱)</summary>
    public enum TrialBalanceLevel
    {
        Group = 1,
        Kol = 2,
        Moin = 3,
        /// <summary>
        /// All selects the whole tree rather than one depth; MaxDepth maps the other three to
        /// depths 0, 1 and 2.
        /// </summary>
        All = 4
    }

    /// <summary>
    /// تراز آزمایشی، سود و زیان و ترازنامه از اسناد حسابداری. حساب‌ها درخت TblCustomer اند
    /// (گروه سطح صفر با AccID ۱ تا ۹، سپس کل، معین و تفصیلی)؛ هر ردیف سند مبلغ بدهکار را به
    /// DebitID و مبلغ بستانکار را به CreditorID می‌زند.
    /// </summary>
    public class clsFinancialStatements
    {
        /// <summary>
        /// The Recycle value the SQL queries treat as a live voucher or invoice; rows with any
        /// other value are ignored.
        /// </summary>
        private const byte Exist = 1;
        /// <summary>حساب اختتامیه؛ سندهایی که به آن خورده‌اند در «بدون اختتامیه» کنار می‌روند</summary>
        private const long ClosingAccount = 90;
        /// <summary>حساب‌ها و اسناد دریافتنی و پرداختنی تجاری (AccID) که فرم اشخاص حساب‌های شخص را زیرشان می‌سازد</summary>
        private const long ReceivableAccID = 12, PayableAccID = 23;

        /// <summary>جمع یک حساب: مانده اول دوره و گردش دوره به تفکیک بدهکار و بستانکار</summary>
        public sealed class AccountTotal
        {
            /// <summary>
            /// Sums for one account ID; Balance and the nodes combine them as OpenD − OpenC + TurnD
            /// − TurnC, so debit balances are positive.
            /// </summary>
            public decimal OpenD, OpenC, TurnD, TurnC;
        }

        /// <summary>
        /// One account or person in the chart; after Load its four sums hold its own postings plus
        /// those of all its descendants.
        /// </summary>
        private sealed class Node
        {
            public long CustomerID, AccID, ParentAccID, Code;
            public string Name;
            public bool IsPerson;
            public Node Parent;
            public readonly List<Node> Children = new List<Node>();
            /// <summary>
            /// Distance from the group root: 0 for the group, 1 for Kol, 2 for Moin, deeper for
            /// detail accounts and persons.
            /// </summary>
            public int Depth;
            /// <summary>
            /// AccID of the root this node hangs under, copied down the tree so every descendant
            /// knows its main group.
            /// </summary>
            public int Group;
            public decimal OpenD, OpenC, TurnD, TurnC;
            /// <summary>
            /// Net opening balance, debit positive: OpenD 300 and OpenC 500 give −200, a credit of
            /// 200.
            /// </summary>
            public decimal Opening { get { return OpenD - OpenC; } }
            /// <summary>
            /// Net closing balance, debit positive: opening −200 plus TurnD 700 minus TurnC 100
            /// gives 400 debit.
            /// </summary>
            public decimal Closing { get { return OpenD - OpenC + TurnD - TurnC; } }
        }

        /// <summary>
        /// Receives one voucher line from the raw SQL in LoadTotals; property names match the
        /// column aliases so ExecuteQuery can fill them.
        /// </summary>
        private sealed class PostingRow
        {
            public long AccountID { get; set; }
            public DateTime AccountDate { get; set; }
            public decimal Debit { get; set; }
            public decimal Creditor { get; set; }
            /// <summary>
            /// Account ID the Debit amount is posted to; CreditorID is the account that receives
            /// the Creditor amount of the same line.
            /// </summary>
            public long DebitID { get; set; }
            public long CreditorID { get; set; }
        }

        // ------------------------------------------------------------------
        // Tree

        private static List<Node> LoadTree(BellaVanRepositorydbmlDataContext db, Dictionary<long, AccountTotal> totals = null)
        {
            // Only live rows that have a parent field enter the tree; parent 0 marks a top-level
            // row or a person saved under no account.
            var rows = db.TblCustomers
                .Where(c => c.Recycle == false && c.AccParentID != null)
                .Select(c => new
                {
                    c.CustomerID, c.AccID, Parent = c.AccParentID.Value, c.CustomerCod, c.CustomerName,
                    c.CustomerJoinParentID, c.CustomerTypeCode, c.IdentityID
                }).ToList();

            var byAcc = new Dictionary<long, Node>();
            var nodes = new List<Node>();
            foreach (var r in rows)
            {
                // The same split as the account chart: persons are rows with a join parent, or
                // type 1 with an identity other than 7; they hang under their AccParentID. The
                // people form saves its persons and debtors-creditors under no account (parent 0),
                // whatever their title.
                bool person = r.CustomerJoinParentID != null || (r.CustomerTypeCode == 1 && (r.IdentityID != 7 || r.Parent == 0));
                // A non-person row at the top level is kept only as one of the nine group roots
                // (AccID 1 to 9); any other top-level account is dropped.
                if (!person && r.Parent == 0 && (r.AccID < 1 || r.AccID > 9)) continue;
                var n = new Node
                {
                    CustomerID = r.CustomerID, AccID = r.AccID, ParentAccID = r.Parent, Code = r.CustomerCod,
                    Name = (r.CustomerName ?? "").Trim(), IsPerson = person
                };
                nodes.Add(n);
                // Persons are never used as parents, and when two accounts share an AccID the
                // first row read keeps the slot.
                if (!person && !byAcc.ContainsKey(r.AccID)) byAcc.Add(r.AccID, n);
            }
            // Linking in code order makes every Children list come out in code order, which Walk
            // and AddBook follow for display order.
            foreach (var n in nodes.OrderBy(n => n.Code).ThenBy(n => n.AccID))
            {
                Node parent;
                // The ReferenceEquals check keeps an account whose parent field names its own
                // AccID from becoming its own child.
                if (n.ParentAccID > 0 && byAcc.TryGetValue(n.ParentAccID, out parent) && !ReferenceEquals(parent, n))
                {
                    n.Parent = parent;
                    parent.Children.Add(n);
                }
                // A person the people form saved under no account hangs where that form puts its own
                // receivable and payable accounts: under trade payables while its balance is credit.
                else if (n.IsPerson && byAcc.TryGetValue(Balance(totals, n.CustomerID) < 0 ? PayableAccID : ReceivableAccID, out parent))
                {
                    n.Parent = parent;
                    parent.Children.Add(n);
                }
            }
            // Depth and group from the roots down; a loop in the data is visited once.
            var roots = nodes.Where(n => n.Parent == null && !n.IsPerson && n.ParentAccID == 0).OrderBy(n => n.AccID).ToList();
            var seen = new HashSet<Node>(roots);
            var queue = new Queue<Node>(roots);
            // Each root's group number is its own AccID, 1 to 9, and the loop below hands it to
            // every descendant.
            foreach (var r in roots) r.Group = (int)r.AccID;
            while (queue.Count > 0)
            {
                var n = queue.Dequeue();
                foreach (var c in n.Children)
                {
                    // A node already reached is skipped, so a node listed under two parents or a
                    // loop in the links is placed only once.
                    if (!seen.Add(c)) continue;
                    c.Depth = n.Depth + 1;
                    c.Group = n.Group;
                    queue.Enqueue(c);
                }
            }
            // Nodes never reached from a root drop out here, for example an account whose parent
            // is missing or a person with no receivable or payable account to hang under.
            return nodes.Where(n => seen.Contains(n)).ToList();
        }

        /// <summary>
        /// Net balance of one account ID, debit positive; returns 0 when there are no totals or the
        /// ID has no postings.
        /// </summary>
        private static decimal Balance(Dictionary<long, AccountTotal> totals, long id)
        {
            AccountTotal t;
            return totals != null && totals.TryGetValue(id, out t) ? t.OpenD - t.OpenC + t.TurnD - t.TurnC : 0;
        }

        /// <summary>The main group (1 to 9) of every account and person that hangs in the chart, by CustomerID.</summary>
        public Dictionary<long, int> AccountGroups(BellaVanRepositorydbmlDataContext db)
        {
            var map = new Dictionary<long, int>();
            // The tree is built without totals, so the persons saved under no account are placed
            // under the receivable account when their group is taken.
            foreach (var n in LoadTree(db))
                map[n.CustomerID] = n.Group;
            return map;
        }

        /// <summary>
        /// Accounts for the ledger books, parents before children in code order, with whether
        /// anything was posted to them before toExclusive.
        /// </summary>
        internal List<BookAccount> BookAccounts(BellaVanRepositorydbmlDataContext db, DateTime toExclusive)
        {
            // Passing toExclusive as both bounds puts every posting in the opening part; only
            // which IDs appear is used here.
            var totals = LoadTotals(db, toExclusive, toExclusive, false);
            var nodes = LoadTree(db, totals);
            // The totals hold every account with a non-zero debit or credit in a live voucher
            // before toExclusive, which is what was posted.
            var posted = new HashSet<long>(totals.Keys);
            var list = new List<BookAccount>();
            // In the list LoadTree returns, only group roots have no Parent, so this visits each
            // group once in AccID order.
            foreach (var root in nodes.Where(n => n.Parent == null).OrderBy(n => n.AccID))
                AddBook(list, root, posted, new HashSet<Node>());
            return list;
        }

        private static void AddBook(List<BookAccount> list, Node n, HashSet<long> posted, HashSet<Node> seen)
        {
            // The seen set stops a node from being listed twice even if it shows up under more
            // than one parent.
            if (!seen.Add(n)) return;
            list.Add(new BookAccount
            {
                ID = n.CustomerID, Name = n.Name, Code = n.Code.ToString(), Depth = n.Depth, GroupNo = n.Group,
                IsPerson = n.IsPerson, ParentID = n.Parent == null ? 0 : n.Parent.CustomerID,
                Level = n.Depth <= 0 ? (BookLevel)0 : n.Depth == 1 ? BookLevel.Kol : n.Depth == 2 ? BookLevel.Moin : BookLevel.Tafsili,
                HasPostings = posted.Contains(n.CustomerID)
            });
            // Recursion gives a pre-order list: each account comes before its children, and
            // children follow in their code order.
            foreach (var c in n.Children) AddBook(list, c, posted, seen);
        }

        // ------------------------------------------------------------------
        // Totals

        /// <summary>
        /// Opening (before from) and turnover (from up to toExclusive) of every account that has
        /// a posting, from live vouchers; with excludeClosing, vouchers touching the closing
        /// account are left out whole.
        /// </summary>
        public static Dictionary<long, AccountTotal> LoadTotals(DateTime from, DateTime toExclusive, bool excludeClosing)
        {
            // Opens a read context through Db.Read and delegates to the overload that takes an
            // existing context.
            return Db.Read(db => LoadTotals(db, from, toExclusive, excludeClosing));
        }

        private static Dictionary<long, AccountTotal> LoadTotals(BellaVanRepositorydbmlDataContext db, DateTime from, DateTime toExclusive, bool excludeClosing)
        {
            // All live voucher lines dated before toExclusive are read in one query; {0} and {1}
            // are passed as query parameters, and the split into opening and period parts happens
            // in memory below.
            var rows = db.ExecuteQuery<PostingRow>(
                "SELECT d.AccountID, CAST(a.AccountDate AS datetime) AS AccountDate, d.Debit, d.Creditor, d.DebitID, d.CreditorID " +
                "FROM dbo.TblAccountDetails d JOIN dbo.TblAccount a ON a.AccountID = d.AccountID " +
                "WHERE a.Recycle = {0} AND a.AccountDate < {1}", Exist, toExclusive).ToList();
            // The skip set holds voucher IDs, not line IDs, so one line touching the closing
            // account removes every line of that voucher.
            var skip = excludeClosing
                ? new HashSet<long>(rows.Where(r => r.DebitID == ClosingAccount || r.CreditorID == ClosingAccount).Select(r => r.AccountID))
                : new HashSet<long>();
            var totals = new Dictionary<long, AccountTotal>();
            // Creates an account's totals on first use, so the dictionary only ever holds IDs that
            // received a non-zero amount.
            Func<long, AccountTotal> of = id =>
            {
                AccountTotal t;
                if (!totals.TryGetValue(id, out t)) totals[id] = t = new AccountTotal();
                return t;
            };
            foreach (var r in rows)
            {
                if (skip.Contains(r.AccountID)) continue;
                // Only the date parts are compared, so a voucher dated on the from day counts as
                // turnover whatever its time.
                bool opening = r.AccountDate.Date < from.Date;
                // A single line can carry both a debit and a credit amount, and each side is
                // booked to its own account ID.
                if (r.Debit != 0)
                {
                    var t = of(r.DebitID);
                    if (opening) t.OpenD += r.Debit; else t.TurnD += r.Debit;
                }
                if (r.Creditor != 0)
                {
                    var t = of(r.CreditorID);
                    if (opening) t.OpenC += r.Creditor; else t.TurnC += r.Creditor;
                }
            }
            return totals;
        }

        /// <summary>Dates of the first and last live voucher; both null when there is none.</summary>
        public static void DocumentDateRange(out DateTime? first, out DateTime? last)
        {
            // MIN and MAX over live vouchers return one row, with nulls when there are none; the
            // null check below covers a missing row as well.
            var range = Db.Read(db => db.ExecuteQuery<DateRow>(
                "SELECT CAST(MIN(AccountDate) AS datetime) AS First, CAST(MAX(AccountDate) AS datetime) AS Last FROM dbo.TblAccount WHERE Recycle = {0}",
                Exist).FirstOrDefault());
            first = range == null ? null : range.First;
            last = range == null ? null : range.Last;
        }

        private sealed class DateRow
        {
            public DateTime? First { get; set; }
            public DateTime? Last { get; set; }
        }

        /// <summary>The first names of the list, joined, with "and N more" when it is longer.</summary>
        public static string DescribeSalesWithoutPurchase(List<SalesWithoutPurchaseItem> items, int take)
        {
            // An empty or null list gives an empty string, so callers can test the result for
            // emptiness.
            if (items == null || items.Count == 0) return "";
            string text = string.Join("، ", items.Take(take).Select(i => "«" + (i.Name ?? "").Trim() + "»"));
            // With five items and take 3, the three names are joined with the Persian comma and
            // the text for "and 2 more items" is appended.
            return items.Count > take ? text + " و " + (items.Count - take) + " کالای دیگر" : text;
        }

        // ------------------------------------------------------------------
        // Shared pieces of the statements

        private sealed class Period
        {
            public List<Node> Nodes;
            public List<Node> Roots;
            /// <summary>
            /// Stock values at the day before the period starts and at its last day, as returned by
            /// the inventory valuation.
            /// </summary>
            public decimal BeginInventory, EndInventory;
            public List<SalesWithoutPurchaseItem> SalesWithoutPurchase = new List<SalesWithoutPurchaseItem>();
            /// <summary>
            /// Count of sale or purchase invoices in the period that no live voucher shares a
            /// document number with.
            /// </summary>
            public int InvoicesWithoutDocument;
        }

        /// <summary>Tree with totals rolled up to every ancestor, plus inventory at both ends.</summary>
        private static Period Load(BellaVanRepositorydbmlDataContext db, DateTime from, DateTime to, bool excludeClosing, CostMethod method)
        {
            // Adding one day to to.Date makes the whole last day part of the period, whatever time
            // to carries.
            var totals = LoadTotals(db, from, to.Date.AddDays(1), excludeClosing);
            var p = new Period { Nodes = LoadTree(db, totals) };
            var byId = new Dictionary<long, Node>();
            foreach (var n in p.Nodes) byId[n.CustomerID] = n;
            foreach (var pair in totals)
            {
                Node n;
                // Totals for an ID that did not make it into the tree (a dropped account or an
                // unplaced person) are left out of every statement.
                if (!byId.TryGetValue(pair.Key, out n)) continue;
                // Each account's sums are added to itself and every ancestor, so a group root
                // holds the whole group; the cap of 64 steps stops the walk if the parent links
                // loop.
                for (int up = 0; n != null && up < 64; up++, n = n.Parent)
                {
                    n.OpenD += pair.Value.OpenD; n.OpenC += pair.Value.OpenC;
                    n.TurnD += pair.Value.TurnD; n.TurnC += pair.Value.TurnC;
                }
            }
            p.Roots = p.Nodes.Where(n => n.Parent == null).OrderBy(n => n.AccID).ToList();

            // The valuation returns two values: index 0 is taken as stock at the start and index 1
            // as stock at the end.
            decimal[] values = clsInventoryCost.InventoryValues(db, method, from.Date.AddDays(-1), to.Date);
            p.BeginInventory = values[0];
            p.EndInventory = values[1];

            Dictionary<long, CostProductInfo> products;
            var cost = clsCostOfGoods.Calculate(db, from, to, method, out products);
            // Cost lines sold with no cost basis are grouped by product and their quantities
            // summed; a product missing from the info map shows its ID as its name.
            foreach (var g in cost.Lines.Where(l => l.NoCostBasis).GroupBy(l => l.Movement.ProductID))
            {
                CostProductInfo info;
                products.TryGetValue(g.Key, out info);
                p.SalesWithoutPurchase.Add(new SalesWithoutPurchaseItem
                {
                    ProductID = g.Key, Code = info == null ? "" : info.ProductSerial, Name = info == null ? g.Key.ToString() : info.ProductName,
                    Quantity = g.Sum(l => l.Quantity)
                });
            }
            // Pre-invoices are excluded, and only invoice types 1 to 4 dated from from.Date to
            // to.Date inclusive are counted.
            p.InvoicesWithoutDocument = db.ExecuteQuery<int>(
                "SELECT COUNT(*) FROM dbo.TblInvoice i WHERE i.Recycle = {0} AND i.IsPreInvoice = 0 AND i.InvoiceType IN (1, 2, 3, 4) " +
                "AND i.InvoiceDate >= {1} AND i.InvoiceDate <= {2} " +
                "AND NOT EXISTS (SELECT 1 FROM dbo.TblAccount a WHERE a.DocumentNumber = i.DocumentNumber AND a.Recycle = {0})",
                Exist, from.Date, to.Date).FirstOrDefault();
            return p;
        }

        /// <summary>
        /// Depth-first pre-order walk that visits each node once even if the links repeat or loop.
        /// </summary>
        private static IEnumerable<Node> Walk(IEnumerable<Node> roots)
        {
            var seen = new HashSet<Node>();
            // Roots are pushed reversed and children in reverse index order, so the first root and
            // first child are popped first and the output keeps list order.
            var stack = new Stack<Node>(roots.Reverse());
            while (stack.Count > 0)
            {
                var n = stack.Pop();
                if (!seen.Add(n)) continue;
                yield return n;
                for (int i = n.Children.Count - 1; i >= 0; i--) stack.Push(n.Children[i]);
            }
        }

        private static bool IsIncome(int group) { return group == 6; }
        private static bool IsExpense(int group) { return group == 7 || group == 8; }

        /// <summary>Income less expenses of the period (the turnover of groups 6 to 8).</summary>
        private static decimal OperatingResult(Period p)
        {
            // Uses the group roots, which hold rolled-up turnover: income of 1000 credit and
            // expenses of 600 debit give 400.
            return p.Roots.Where(r => IsIncome(r.Group) || IsExpense(r.Group)).Sum(r => r.TurnC - r.TurnD);
        }

        // ------------------------------------------------------------------
        // Financial statements

        public FinancialStatementsResult Build(DateTime from, DateTime to, TrialBalanceLevel level, bool showZero,
            bool excludeClosing, decimal? manualEndInventory, CostMethod method)
        {
            var result = new FinancialStatementsResult { Method = method };
            using (var db = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString))
            {
                // The context is only read, so object tracking is turned off for the whole build.
                db.ObjectTrackingEnabled = false;
                var p = Load(db, from, to, excludeClosing, method);
                result.BeginInventory = Math.Round(p.BeginInventory, 0);
                result.ComputedEndInventory = Math.Round(p.EndInventory, 0);
                // A manual end stock replaces the computed one in every statement built below,
                // while the computed value stays in ComputedEndInventory.
                result.EndInventory = manualEndInventory ?? result.ComputedEndInventory;
                result.SalesWithoutPurchase.AddRange(p.SalesWithoutPurchase);
                result.InvoicesWithoutDocument = p.InvoicesWithoutDocument;

                // Order matters: ProfitAndLoss sets NetProfit, and BalanceSheet reads it along
                // with EndInventory.
                TrialBalance(result, p, level, showZero);
                ProfitAndLoss(result, p);
                BalanceSheet(result, p);
            }
            return result;
        }

        private static int MaxDepth(TrialBalanceLevel level)
        {
            switch (level)
            {
                case TrialBalanceLevel.Group: return 0;
                case TrialBalanceLevel.Kol: return 1;
                case TrialBalanceLevel.Moin: return 2;
                // All and any other value give int.MaxValue; TrialBalance does not compare depths
                // in tree mode.
                default: return int.MaxValue;
            }
        }

        private static void TrialBalance(FinancialStatementsResult result, Period p, TrialBalanceLevel level, bool showZero)
        {
            int depth = MaxDepth(level);
            // In tree mode every reachable account and person is listed in walk order; in flat
            // mode only the nodes at the chosen depth are.
            bool tree = level == TrialBalanceLevel.All;
            var total = new TrialBalanceLine { Code = "", AccountName = "جمع", IsTotal = true };
            foreach (var n in Walk(p.Roots))
            {
                // A flat level lists its own depth only; the tree lists every account and person.
                if (tree ? false : n.Depth != depth) continue;
                // Zero means no opening and no turnover on either side; a node whose debits and
                // credits cancel still has non-zero sums and is kept.
                bool zero = n.OpenD == 0 && n.OpenC == 0 && n.TurnD == 0 && n.TurnC == 0;
                if (zero && !showZero) continue;
                var line = Line(n);
                // In tree mode, groups and Kol accounts that have children are flagged as total
                // lines.
                line.IsTotal = tree && n.Depth <= 1 && n.Children.Count > 0;
                result.TrialBalance.Add(line);
                // Tree mode sums only the group roots, since they already include their children
                // and adding those too would count them twice; flat mode sums every listed line.
                if (!tree || n.Depth == 0)
                {
                    total.OpeningDebit += line.OpeningDebit; total.OpeningCreditor += line.OpeningCreditor;
                    total.TurnoverDebit += line.TurnoverDebit; total.TurnoverCreditor += line.TurnoverCreditor;
                    total.BalanceDebit += line.BalanceDebit; total.BalanceCreditor += line.BalanceCreditor;
                }
            }
            result.TrialBalance.Add(total);
            // Openings are netted per line, so this is the sum of the listed lines' net closing
            // balances, and it is 0 when debits and credits match.
            result.TrialBalanceDifference = (total.OpeningDebit + total.TurnoverDebit) - (total.OpeningCreditor + total.TurnoverCreditor);
        }

        private static TrialBalanceLine Line(Node n)
        {
            // Opening and closing are shown as a single net figure on one side, while turnover
            // keeps both gross sides.
            decimal opening = n.Opening, closing = n.Closing;
            return new TrialBalanceLine
            {
                Code = n.Code.ToString(), AccountName = n.Name, Depth = n.Depth,
                OpeningDebit = opening > 0 ? opening : 0, OpeningCreditor = opening < 0 ? -opening : 0,
                TurnoverDebit = n.TurnD, TurnoverCreditor = n.TurnC,
                BalanceDebit = closing > 0 ? closing : 0, BalanceCreditor = closing < 0 ? -closing : 0
            };
        }

        private static void ProfitAndLoss(FinancialStatementsResult result, Period p)
        {
            var lines = result.ProfitAndLoss;
            decimal income = 0, expenses = 0;
            lines.Add(new StatementLine(StatementLineType.Header, "درآمدها"));
            // Lines come from the Kol accounts directly under the income roots, each shown as
            // credit minus debit turnover; accounts whose turnover nets to zero are left out.
            foreach (var n in p.Roots.Where(r => IsIncome(r.Group)).SelectMany(r => r.Children))
            {
                decimal v = n.TurnC - n.TurnD;
                if (v == 0) continue;
                income += v;
                lines.Add(new StatementLine(StatementLineType.Item, n.Name, v, null, 1));
            }
            lines.Add(new StatementLine(StatementLineType.Subtotal, "جمع درآمدها", null, income));
            lines.Add(new StatementLine(StatementLineType.Header, "هزینه‌ها و خرید"));
            // Expense lines come from the Kol accounts under groups 7 and 8, shown as negative
            // amounts so that credits read as positive across the statement.
            foreach (var n in p.Roots.Where(r => IsExpense(r.Group)).SelectMany(r => r.Children))
            {
                decimal v = n.TurnD - n.TurnC;
                if (v == 0) continue;
                expenses += v;
                lines.Add(new StatementLine(StatementLineType.Item, n.Name, -v, null, 1));
            }
            lines.Add(new StatementLine(StatementLineType.Subtotal, "جمع هزینه‌ها و خرید", null, -expenses));
            // Purchases are among the expenses, so the change in stock turns them into the cost
            // of what was sold.
            decimal change = result.EndInventory - result.BeginInventory;
            lines.Add(new StatementLine(StatementLineType.Item, "موجودی کالای پایان دوره", result.EndInventory, null, 1));
            lines.Add(new StatementLine(StatementLineType.Item, "کسر می‌شود: موجودی کالای اول دوره", -result.BeginInventory, null, 1));
            // Income 1000, expenses and purchases 700, opening stock 200 and closing stock 300
            // give 1000 − 700 + 100 = 400 net profit.
            result.NetProfit = income - expenses + change;
            // The label switches between profit and loss by sign, while the amount keeps its sign.
            lines.Add(new StatementLine(StatementLineType.Total, result.NetProfit >= 0 ? "سود خالص" : "زیان خالص", null, result.NetProfit));
            if (result.InvoicesWithoutDocument > 0)
                lines.Add(new StatementLine(StatementLineType.Warning, result.InvoicesWithoutDocument + " فاکتور در این بازه سند حسابداری ندارد و در ارقام نیامده است."));
        }

        private static void BalanceSheet(FinancialStatementsResult result, Period p)
        {
            var lines = result.BalanceSheet;
            decimal assets = 0, claims = 0;
            foreach (var root in p.Roots.Where(r => r.Group >= 1 && r.Group <= 5))
            {
                // Groups whose default balance is 1 are treated as the asset side; the rest count
                // as liabilities and equity.
                bool debitSide = clsAccountChart.DefaultBalanceOfGroup(root.Group) == 1;
                lines.Add(new StatementLine(StatementLineType.Header, root.Name));
                decimal sum = 0;
                foreach (var n in root.Children)
                {
                    // Credit-side groups negate the closing balance, so a normal credit balance of
                    // 500 shows as +500.
                    decimal v = debitSide ? n.Closing : -n.Closing;
                    if (v == 0) continue;
                    sum += v;
                    lines.Add(new StatementLine(StatementLineType.Item, n.Name, v, null, 1));
                }
                if (root.Group == 1)
                {
                    // Stock is not an account in the tree, so the end stock is added to group 1
                    // here.
                    sum += result.EndInventory;
                    lines.Add(new StatementLine(StatementLineType.Item, "موجودی کالا", result.EndInventory, null, 1));
                }
                if (root.Group == 5)
                {
                    // The period result is added to group 5, so NetProfit must already be set by
                    // ProfitAndLoss.
                    sum += result.NetProfit;
                    lines.Add(new StatementLine(StatementLineType.Item, result.NetProfit >= 0 ? "سود دوره" : "زیان دوره", result.NetProfit, null, 1));
                }
                lines.Add(new StatementLine(StatementLineType.Subtotal, "جمع " + root.Name, null, sum));
                if (debitSide) assets += sum; else claims += sum;
            }
            lines.Add(new StatementLine(StatementLineType.Total, "جمع دارایی‌ها", null, assets));
            lines.Add(new StatementLine(StatementLineType.Total, "جمع بدهی‌ها و سرمایه", null, claims));
            // Any non-zero difference adds a warning line with the amount formatted with thousands
            // separators.
            result.BalanceSheetDifference = assets - claims;
            if (result.BalanceSheetDifference != 0)
                lines.Add(new StatementLine(StatementLineType.Warning, "ترازنامه تراز نیست؛ اختلاف: " + result.BalanceSheetDifference.ToString("#,0")));
        }

        // ------------------------------------------------------------------
        // Two-column reports

        /// <summary>
        /// Trial balance in two columns at a date: one line per Kol account of the balance-sheet
        /// groups (its Moin balances as items), the stock, and the period's profit or loss.
        /// </summary>
        public TwoColumnTrialResult BuildTwoColumn(DateTime to, CostMethod method)
        {
            var result = new TwoColumnTrialResult { To = to.Date, Method = method };
            DateTime? first, last;
            DocumentDateRange(out first, out last);
            result.FirstDate = first;
            // Starting at the first live voucher puts every posting into turnover; with no
            // vouchers the period shrinks to the single day to.
            DateTime from = (first ?? to).Date;
            using (var db = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString))
            {
                db.ObjectTrackingEnabled = false;
                // Vouchers touching the closing account are always left out here, so the closing
                // entries do not zero the balances.
                var p = Load(db, from, to, true, method);
                result.EndInventory = Math.Round(p.EndInventory, 0);
                result.InvoicesWithoutDocument = p.InvoicesWithoutDocument;
                result.SalesWithoutPurchase.AddRange(p.SalesWithoutPurchase);

                foreach (var root in p.Roots)
                {
                    // Income and expense accounts do not become lines; their closing balances go
                    // into ProfitItems, negated so that credits are positive.
                    bool statement = IsIncome(root.Group) || IsExpense(root.Group);
                    foreach (var n in root.Children)
                    {
                        decimal closing = n.Closing;
                        if (closing == 0) continue;
                        if (statement)
                        {
                            result.ProfitItems.Add(new TwoColumnItem { Code = n.Code.ToString(), Name = n.Name, Balance = -closing });
                            continue;
                        }
                        var line = new TwoColumnLine
                        {
                            Row = root.Group >= 1 && root.Group <= 5 ? TwoColumnRow.Account : TwoColumnRow.Other,
                            Title = n.Name, Debit = closing > 0 ? closing : 0, Creditor = closing < 0 ? -closing : 0
                        };
                        // The Moin items keep the signed closing balance, debit positive, and zero
                        // balances are skipped.
                        foreach (var c in n.Children.Where(c => c.Closing != 0))
                            line.Items.Add(new TwoColumnItem { Code = c.Code.ToString(), Name = c.Name, Balance = c.Closing });
                        result.Lines.Add(line);
                    }
                }
                if (result.EndInventory != 0)
                    result.Lines.Add(new TwoColumnLine
                    {
                        Row = TwoColumnRow.Inventory, Title = "موجودی کالا",
                        Debit = result.EndInventory > 0 ? result.EndInventory : 0, Creditor = result.EndInventory < 0 ? -result.EndInventory : 0
                    });
                // Uses the unrounded stock values, so the result can differ slightly from the
                // rounded EndInventory shown on the inventory line before it is rounded itself.
                result.NetProfit = OperatingResult(p) + p.EndInventory - p.BeginInventory;
                result.NetProfit = Math.Round(result.NetProfit, 0);
                // A profit is added to the credit total and a loss to the debit total, so the two
                // columns can be compared against each other.
                result.TotalDebit = result.Lines.Sum(l => l.Debit) + (result.NetProfit < 0 ? -result.NetProfit : 0);
                result.TotalCreditor = result.Lines.Sum(l => l.Creditor) + (result.NetProfit > 0 ? result.NetProfit : 0);
                result.BouncedCount = 0;
            }
            return result;
        }

        /// <summary>
        /// Profit and loss in two columns: expenses and purchases with the opening stock on the
        /// debit side, income and the closing stock on the credit side.
        /// </summary>
        public TwoColumnProfitResult BuildTwoColumnProfit(DateTime from, DateTime to, CostMethod method)
        {
            var result = new TwoColumnProfitResult { From = from.Date, To = to.Date, Method = method };
            using (var db = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString))
            {
                db.ObjectTrackingEnabled = false;
                var p = Load(db, from, to, true, method);
                result.BeginInventory = Math.Round(p.BeginInventory, 0);
                result.EndInventory = Math.Round(p.EndInventory, 0);
                result.InvoicesWithoutDocument = p.InvoicesWithoutDocument;
                result.SalesWithoutPurchase.AddRange(p.SalesWithoutPurchase);

                // Opening stock is an extra debit line ahead of the accounts, and closing stock an
                // extra credit line after them.
                result.Lines.Add(new TwoColumnProfitLine { Title = "موجودی کالای اول دوره", Debit = result.BeginInventory, Extra = true });
                foreach (var root in p.Roots.Where(r => IsIncome(r.Group) || IsExpense(r.Group)))
                    foreach (var n in root.Children)
                    {
                        // Each Kol account of groups 6 to 8 goes on the debit side when its
                        // turnover nets to a debit, otherwise on the credit side, with net-zero
                        // accounts skipped.
                        decimal v = n.TurnD - n.TurnC;
                        if (v == 0) continue;
                        var line = new TwoColumnProfitLine { Title = n.Name, Debit = v > 0 ? v : 0, Creditor = v < 0 ? -v : 0 };
                        foreach (var c in n.Children.Where(c => c.TurnD != c.TurnC))
                            line.Items.Add(new TwoColumnItem { Code = c.Code.ToString(), Name = c.Name, Balance = c.TurnD - c.TurnC });
                        result.Lines.Add(line);
                    }
                result.Lines.Add(new TwoColumnProfitLine { Title = "موجودی کالای پایان دوره", Creditor = result.EndInventory, Extra = true });

                decimal operating = OperatingResult(p);
                // PeriodProfit is the turnover result alone, while NetProfit also adds the change
                // in stock.
                result.PeriodProfit = Math.Round(operating, 0);
                result.NetProfit = Math.Round(operating + p.EndInventory - p.BeginInventory, 0);
                Dictionary<long, CostProductInfo> products;
                // The cost of goods is calculated again here, and gross profit is the rounded sum
                // of the Profit of its lines.
                result.GrossProfit = Math.Round(clsCostOfGoods.Calculate(db, from, to, method, out products).Lines.Sum(l => l.Profit), 0);
                foreach (var n in p.Roots.Where(r => IsIncome(r.Group) || IsExpense(r.Group)).SelectMany(r => r.Children).Where(n => n.TurnD != n.TurnC))
                    result.ProfitItems.Add(new TwoColumnItem { Code = n.Code.ToString(), Name = n.Name, Balance = n.TurnC - n.TurnD });
                // A profit is the balancing debit figure: opening 200 and expenses 700 against
                // income 1000 and closing 300 give 900 and 1300, and a profit of 400 brings both
                // to 1300.
                result.TotalDebit = result.Lines.Sum(l => l.Debit) + (result.NetProfit > 0 ? result.NetProfit : 0);
                result.TotalCreditor = result.Lines.Sum(l => l.Creditor) + (result.NetProfit < 0 ? -result.NetProfit : 0);
            }
            return result;
        }
    }
}
