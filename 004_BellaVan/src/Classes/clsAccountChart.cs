/*
 * Builds and queries an in-memory tree of the chart of accounts from TblCustomers, and supplies
 * the rules an editor applies to it. Load reads the account rows in one database pass, indexes
 * nodes by AccID in an AccountChart, links each node to its parent, adds per-node counts of person
 * rows, and assigns levels breadth-first from the top groups. Person rows are those with a join
 * parent, or type code 1 with an IdentityID other than 7. They are kept out of the tree and
 * fetched on demand by LoadHeavyChildren or Search, which mark them Heavy and hang them off nodes
 * already in the chart. The remaining helpers map group numbers to nature, default balance and
 * color, and check codes, names and document usage. WhyCannotDelete combines these checks in a
 * fixed order.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.SqlClient;
using System.Linq;

namespace BellaVan.Classes
{
    /// <summary>
    /// منطق دید/ویرایشگر درختی جدول حساب‌ها.
    /// نام‌های سطح‌ها: گروه کل (سطح صفر) ← کل ← معین ← تفصیلی.
    /// </summary>
    static class clsAccountChart
    {
        /// <summary>سطح صفرم=«گروه»؛ سطحهای پایین مطابق قرارداد دفتر مالی.</summary>
        public const string LevelGroup = "گروه";
        /// <summary>
        /// Maps a depth to a display name, and any depth above 3 falls to the default. For example,
        /// level 5 yields the detailed-level name followed by "(سطح 5)".
        /// </summary>
        public static string LevelName(int level)
        {
            switch (level)
            {
                case 0: return LevelGroup;       //گروه كل
                case 1: return "کل";             //حساب كل
                case 2: return "معین";           //حساب معين
                case 3: return "تفصیلی";         //حساب تفصيلي
                default: return "تفصیلی (سطح " + level + ")";
            }
        }

        /// <summary>نام سطح زیرمجموعه‌ی یک گره.</summary>
        public static string ChildLevelName(AccountNode parent)
        {
            // Depends on parent.Level having been set by Load's breadth-first pass or by
            // LoadHeavyChildren; a node left at its default level would give the wrong name.
            return LevelName(parent.Level + 1);
        }

        /// <summary>ماهیت صورتحسابی (Nature) از شماره گروه اصلی حساب: ۱ تا ۵ ترازنامه‌ای، ۶ تا ۸ سود و زیان، ۹ انتظامی.</summary>
        public static byte NatureOfGroup(long groupAccID)
        {
            // Groups 6 to 8 give 1 and group 9 gives 2. Every other number, including 0 and values
            // above 9, gives 0, which NatureText shows as balance-sheet.
            if (groupAccID >= 6 && groupAccID <= 8) return 1;
            if (groupAccID == 9) return 2;
            return 0;
        }

        /// <summary>متن فارسی ماهیت.</summary>
        public static string NatureText(byte nature)
        {
            // Any byte other than 1 or 2 falls to the balance-sheet text, which matches
            // NatureOfGroup's 0 result.
            switch (nature)
            {
                case 1: return "سود و زیان";
                case 2: return "انتظامی";
                default: return "ترازنامه‌ای";
            }
        }

        /// <summary>متن ماهیت مانده (بدهکار/بستانکار).</summary>
        public static string BalanceText(byte balance)
        {
            // A 0 or any value other than 1 or 2 shows as unknown, and that is what
            // DefaultBalanceOfGroup returns for group 9 and for out-of-range groups.
            switch (balance)
            {
                case 1: return "بدهکار";
                case 2: return "بستانکار";
                default: return "نامشخص";
            }
        }

        /// <summary>ماهیت پیش‌فرض هر گروه اصلی.</summary>
        public static byte DefaultBalanceOfGroup(long groupAccID)
        {
            // For example, group 7 yields 1 (debtor) and group 4 yields 2 (creditor). Group 9 and
            // any number outside 1 to 8 yield 0.
            switch (groupAccID)
            {
                case 1:
                case 2:
                case 7:
                case 8:
                    return 1;   //بدهکار
                case 3:
                case 4:
                case 5:
                case 6:
                    return 2;   //بستانکار
                default: return 0;  //حساب‌های انتظامی
            }
        }

        /// <summary>رنگ هویت برای تشخیص بصری گروه‌ها.</summary>
        public static System.Drawing.Color GroupColor(long groupAccID)
        {
            // The argument is compared only against group numbers 1 to 8; any other value,
            // including 9, gets the slate default.
            switch (groupAccID)
            {
                case 1: return System.Drawing.Color.FromArgb(37, 99, 235);       //آبی
                case 2: return System.Drawing.Color.FromArgb(14, 116, 144); //فیروزه‌ای
                case 3: return System.Drawing.Color.FromArgb(217, 119, 6);     //نارنجی
                case 4: return System.Drawing.Color.FromArgb(180, 83, 9);   //نارنجی تیره
                case 5: return System.Drawing.Color.FromArgb(124, 58, 237);      //بنفش
                case 6: return System.Drawing.Color.FromArgb(21, 128, 61);  //سبز
                case 7: return System.Drawing.Color.FromArgb(220, 38, 38);      //قرمز
                case 8: return System.Drawing.Color.FromArgb(190, 24, 93);      //ارغوانی
                default: return System.Drawing.Color.FromArgb(100, 116, 139);   //حساب‌های انتظامی
            }
        }

        /// <summary>انواع ارتباط مجاز برای زیرحساب‌های یک گره: زیر گروه انتظامی انواع بیشتری مجاز است.</summary>
        public static int[] RelationChoices(AccountNode parent)
        {
            // Only a direct child of group 9 (level 0, AccID 9) gets the wider set. Every other
            // parent, including deeper nodes under group 9, is limited to relation 2.
            if (parent.Level == 0 && parent.AccID == 9)
                return new int[] { 2, 3, 4, 5, 6, 8 };
            return new int[] { 2 };
        }

        /// <summary>حساب‌های سیستمی که اسناد خودکار برنامه از آن‌ها استفاده می‌کنند.</summary>
        static readonly HashSet<long> systemIds = new HashSet<long>(
            Enum.GetValues(typeof(EnumarationAccount.Main_cod)).Cast<int>().Select(v => (long)v)
        );
        /// <summary>
        /// Membership is tested by CustomerID, not AccID. The set holds every value of
        /// EnumarationAccount.Main_cod, cast through int to long, and is built once when the class
        /// is first used.
        /// </summary>
        public static bool IsSystemAccount(long customerID)
        {
            return systemIds.Contains(customerID);
        }

        /// <summary>
        /// بارگذاری سبک درخت: فقط حساب‌ها (بدون اشخاص)؛ تعداد اشخاص هر حساب + شماره حساب‌هایی که به بانک یا صندوق پیوند دارند.
        /// </summary>
        public static AccountChart Load()
        {
            // All three queries run inside one Core.Db.Read callback and are materialized with
            // ToList before it returns, so the returned object carries plain lists and a set
            // rather than pending queries.
            var data = Core.Db.Read(db =>
            {
                // Keeps non-recycled rows that are either a top group (parent 0 with AccID 1 to 9)
                // or have a positive parent. It drops person rows, which are exactly the rows
                // counted below and loaded lazily.
                var accountsQuery =
                    from c in db.TblCustomers
                    where c.Recycle == false
                          && c.AccParentID != null
                          && ((c.AccParentID == 0 && c.AccID >= 1 && c.AccID <= 9) || c.AccParentID > 0)
                          && c.CustomerJoinParentID == null
                          && !(c.CustomerTypeCode == 1 && c.IdentityID != 7)
                    select new
                    {
                        c.CustomerID,
                        c.AccID,
                        Parent = c.AccParentID.Value,
                        c.AccMainCod,
                        c.CustomerCod,
                        c.CustomerJoinParentID,
                        c.CustomerName,
                        c.Description,
                        c.Nature,
                        c.TypeOfBalance,
                        c.CustomerTypeCode,
                        c.RelationID,
                        c.IdentityID
                    };
                var accounts = accountsQuery.ToList();

                // Applies the complementary person-row filter, grouped by parent AccID, so each
                // account learns how many person rows sit directly under it without loading them.
                var counts = db.TblCustomers
                    .Where(c => c.Recycle == false && c.AccParentID != null && c.AccParentID > 0
                                && (c.CustomerJoinParentID != null
                                    || (c.CustomerTypeCode == 1 && c.IdentityID != 7)))
                    .GroupBy(c => c.AccParentID.Value)
                    .Select(g => new { Parent = g.Key, Count = g.Count() })
                    .ToList();

                // Collects the CustomerIDs referenced by any bank or cash row; a node in this set
                // is marked Linked, and WhyCannotDelete refuses to delete it.
                var htmpAccountIds = new HashSet<long>(db.TblBanks.Select(b => b.CustomerID).ToList());
                foreach (long cashAccountId in db.TblCashes.Select(c => c.CustomerID).ToList())
                    htmpAccountIds.Add(cashAccountId);

                return new { accounts, heavyCounts = counts, linked = htmpAccountIds };
            });

            var chart = new AccountChart();

            foreach (var a in data.accounts)
            {
                // When two rows share an AccID, only the first one returned is kept. The query has
                // no ordering, so which row wins depends on the database.
                if (chart.ByAccID.ContainsKey(a.AccID))
                    continue;
                chart.ByAccID.Add(a.AccID, new AccountNode
                {
                    CustomerID = a.CustomerID,
                    AccID = a.AccID,
                    ParentAccID = a.Parent,
                    MainCod = a.AccMainCod,
                    Cod = a.CustomerCod,
                    JoinParentID = a.CustomerJoinParentID,
                    Name = (a.CustomerName ?? "").Trim(),
                    Description = (a.Description ?? "").Trim(),
                    Nature = a.Nature,
                    TypeOfBalance = a.TypeOfBalance,
                    TypeCode = a.CustomerTypeCode,
                    RelationID = a.RelationID,
                    IdentityID = a.IdentityID,
                    Linked = data.linked.Contains(a.CustomerID),
                    IsSystem = IsSystemAccount(a.CustomerID)
                });
            }

            //پیوند حساب‌ها به پدرشان به ترتیب کد
            foreach (var node in chart.ByAccID.Values.OrderBy(a => a.Cod).ThenBy(a => a.AccID))
            {
                // Only the top groups (parent 0) reach this branch, because the query admits no
                // negative parent. Iterating by Cod and then AccID leaves Groups and every
                // Children list sorted that way.
                if (node.ParentAccID <= 0)
                {
                    chart.Groups.Add(node);
                    continue;
                }
                AccountNode parent;
                // A node whose parent AccID is absent from the chart gets no Parent and is not
                // added to Groups, so it cannot be reached from the roots. The ReferenceEquals
                // check stops a row that names itself as parent from becoming its own child.
                if (chart.ByAccID.TryGetValue(node.ParentAccID, out parent) && !ReferenceEquals(parent, node))
                {
                    node.Parent = parent;
                    parent.Children.Add(node);
                }
            }

            //تعداد اشخاص زیر هر حساب
            foreach (var c in data.heavyCounts)
            {
                AccountNode parent;
                // Counts whose parent AccID is not in the chart are dropped.
                if (chart.ByAccID.TryGetValue(c.Parent, out parent))
                    parent.ChildCount += c.Count;
            }

            //سطح و تعداد تجمیع از ریشه به برگ
            var queue = new System.Collections.Generic.Queue<AccountNode>(chart.Groups);
            // visited stops any node from being processed twice, so a cycle in the parent links
            // cannot loop forever, and each node takes its level from the first path that reaches
            // it.
            var visited = new System.Collections.Generic.HashSet<AccountNode>(chart.Groups);
            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                // ChildCount ends as person rows plus direct child accounts, not a total of deeper
                // descendants. For example, an account with 2 sub-accounts and 5 persons ends with
                // 7.
                node.ChildCount += node.Children.Count;
                foreach (var child in node.Children)
                {
                    if (!visited.Add(child)) continue;
                    // Nodes that cannot be reached from a group keep their default Level.
                    child.Level = node.Level + 1;
                    queue.Enqueue(child);
                }
            }
            return chart;
        }

        /// <summary>
        /// بخش سنگین باز شدن یک شاخه، فقط وقتی کاربر روی گره باز می‌کند خوانده می‌شود.
        /// </summary>
        public static List<AccountNode> LoadHeavyChildren(AccountNode parent, int take)
        {
            // Copied into a local so the query expression compares against a plain value rather
            // than a member of parent.
            var parentID = parent.AccID;
            // Uses the same person-row filter as the counts in Load, limited to one parent.
            // Ordering by code and then CustomerID before Take keeps the first take rows the same
            // across calls. The nodes are not added to parent.Children or to chart.ByAccID.
            return Core.Db.Read(db =>
                db.TblCustomers
                    .Where(c => c.Recycle == false && c.AccParentID == parentID
                                && (c.CustomerJoinParentID != null
                                    || (c.CustomerTypeCode == 1 && c.IdentityID != 7)))
                    .OrderBy(c => c.CustomerCod).ThenBy(c => c.CustomerID)
                    .Take(take)
                    .Select(c => new
                    {
                        c.CustomerID,
                        c.AccID,
                        c.AccMainCod,
                        c.CustomerCod,
                        c.CustomerJoinParentID,
                        c.CustomerName,
                        c.Description,
                        c.TypeOfBalance,
                        c.CustomerTypeCode,
                        c.RelationID,
                        c.IdentityID
                    })
                    .ToList())
                    .Select(c => new AccountNode
                    {
                        CustomerID = c.CustomerID,
                        AccID = c.AccID,
                        ParentAccID = parentID,
                        MainCod = c.AccMainCod,
                        Cod = c.CustomerCod,
                        JoinParentID = c.CustomerJoinParentID,
                        Name = (c.CustomerName ?? "").Trim(),
                        Description = (c.Description ?? "").Trim(),
                        TypeOfBalance = c.TypeOfBalance,
                        TypeCode = c.CustomerTypeCode,
                        RelationID = c.RelationID,
                        IdentityID = c.IdentityID,
                        Level = parent.Level + 1,
                        Parent = parent,
                        Heavy = true
                    })
                    .ToList();
        }

        /// <summary>هر واژه جداگانه روی نام شرط می‌شود.</summary>
        static IQueryable<TblCustomer> NameHasWords(IQueryable<TblCustomer> query, string[] words)
        {
            // Each word adds its own Where, so the conditions are ANDed: a name must contain every
            // word, in any order.
            foreach (string word in words) query = query.Where(c => c.CustomerName.Contains(word));
            return query;
        }

        /// <summary>
        /// جستجوی جمع‌وجور؛ حساب‌های باز شده در حافظه مستقیم از آن درخت جستجو می‌شوند تا سلسله مراتب درست بماند.
        /// </summary>
        public static List<AccountNode> Search(AccountChart chart, string text, int takeHeavy)
        {
            // Null or blank text returns an empty list without touching the database.
            text = (text ?? "").Trim();
            var found = new List<AccountNode>();
            if (text.Length == 0)
                return found;

            // Digits and words come from the same text. A tree node matches if its name contains
            // all the words or its FullCode starts with the digit string.
            var digits = clsSayad.Digits(text);
            var words = clsSearchWords.Split(text);

            // Shorter full codes come first, so parents tend to precede their children in the
            // result, with an ordinal comparison breaking ties.
            foreach (var node in chart.ByAccID.Values.OrderBy(a => a.FullCode.Length)
                         .ThenBy(a => a.FullCode, StringComparer.Ordinal))
            {
                // Skips accounts that were never linked into the tree (no parent and not a group),
                // since they have no place in the hierarchy.
                if (node.Parent == null && !chart.Groups.Contains(node))
                    continue;
                if (clsSearchWords.MatchesAll(node.Name, words)
                    || node.FullCode.StartsWith(digits, StringComparison.Ordinal))
                    found.Add(node);
            }

            // Person rows are matched only by name words, never by code, and are capped at
            // takeHeavy rows ordered by name.
            var heavy = Core.Db.Read(db =>
                NameHasWords(
                    db.TblCustomers.Where(c => c.Recycle == false && c.AccParentID != null && c.AccParentID > 0
                                               && (c.CustomerJoinParentID != null
                                                   || (c.CustomerTypeCode == 1 && c.IdentityID != 7))),
                    words)
                    .OrderBy(c => c.CustomerName)
                    .Take(takeHeavy)
                    .Select(c => new
                    {
                        c.CustomerID,
                        c.AccID,
                        Parent = c.AccParentID.Value,
                        c.AccMainCod,
                        c.CustomerCod,
                        c.CustomerJoinParentID,
                        c.CustomerName,
                        c.Description,
                        c.TypeOfBalance,
                        c.CustomerTypeCode,
                        c.RelationID,
                        c.IdentityID
                    })
                    .ToList());
            foreach (var c in heavy)
            {
                AccountNode parent;
                // A missing parent is tolerated, and such a node gets a null Parent and Level 3.
                chart.ByAccID.TryGetValue(c.Parent, out parent);
                found.Add(new AccountNode
                {
                    CustomerID = c.CustomerID,
                    AccID = c.AccID,
                    ParentAccID = c.Parent,
                    MainCod = c.AccMainCod,
                    Cod = c.CustomerCod,
                    JoinParentID = c.CustomerJoinParentID,
                    Name = (c.CustomerName ?? "").Trim(),
                    Description = (c.Description ?? "").Trim(),
                    TypeOfBalance = c.TypeOfBalance,
                    TypeCode = c.CustomerTypeCode,
                    RelationID = c.RelationID,
                    IdentityID = c.IdentityID,
                    Level = parent == null ? 3 : parent.Level + 1,
                    Parent = parent,
                    Heavy = true
                });
            }
            // Tree matches come first, then person rows. The two parts cannot overlap, because the
            // tree holds no person rows and this query returns only person rows.
            return found;
        }

        /// <summary>مسیر نمایشی گره با نام حساب‌ها از ریشه تا خود گره یا پدرش.</summary>
        public static string PathText(AccountNode node, bool includeSelf)
        {
            var parts = new List<string>();
            // Walks up the Parent links and inserts each name at the front, so the root ends up
            // first. For example, group A > B > node C gives "A ‹ B ‹ C" with includeSelf and "A ‹
            // B" without it.
            for (var n = includeSelf ? node : node.Parent; n != null; n = n.Parent)
                parts.Insert(0, n.Name);
            return string.Join(" ‹ ", parts.ToArray());
        }

        /// <summary>اگر این کد دقیقاً زیر همین پدر قبلاً صاحب دارد، نام صاحب را می‌دهد (مستقیم از دیتابیس).</summary>
        public static string FindCodeOwner(long parentAccID, long cod, long ignoreCustomerID)
        {
            // Returns null when no other non-recycled row under that parent uses the code. Passing
            // the edited row's own ID as ignoreCustomerID stops it from matching itself.
            return Core.Db.Read(db =>
                db.TblCustomers
                    .Where(c => c.Recycle == false && c.AccParentID == parentAccID && c.CustomerCod == cod
                                && c.CustomerID != ignoreCustomerID)
                    .Select(c => c.CustomerName)
                    .FirstOrDefault());
        }

        /// <summary>نام تکراری زیر یک پدر (مستقیم از دیتابیس).</summary>
        public static bool NameExists(long parentAccID, string name, long ignoreCustomerID)
        {
            // Compares the stored name for exact equality under the same parent, skipping the row
            // whose CustomerID is ignoreCustomerID.
            return Core.Db.Read(db =>
                db.TblCustomers.Any(c => c.Recycle == false && c.AccParentID == parentAccID
                                         && c.CustomerName == name && c.CustomerID != ignoreCustomerID));
        }

        /// <summary>تعداد ردیف‌های سند حسابداری که به این حساب تعلق دارند.</summary>
        public static int DocumentRows(long customerID)
        {
            // Counts only accounting documents whose Recycle equals 1. A detail row counts once
            // whether the account is its debit side, its credit side, or both.
            byte exist = 1;
            return Core.Db.Read(db =>
                (from tad in db.TblAccountDetails
                 join ta in db.TblAccounts on tad.AccountID equals ta.AccountID
                 where ta.Recycle == exist
                       && (tad.DebitID == customerID || tad.CreditorID == customerID)
                 select tad.AccountDetailsID).Count());
        }

        /// <summary>
        /// دلیل «نمی‌شود حذف کرد»؛ null یعنی مجاز است.
        /// </summary>
        public static string WhyCannotDelete(AccountNode node)
        {
            // Runs the in-memory checks first and reaches the database count only when all of them
            // pass; the message of the first failing rule is returned.
            if (node.Level == 0)
                return "گروه‌های اصلی حساب (۱ تا ۹) ثابت‌اند و حذف نمی‌شوند.";
            if (node.Heavy)
                return "این ردیف شخص (یا حساب ساخته‌شده برای یک شخص) است؛ از «تعریف اشخاص» اصلاح یا حذف می‌شود.";
            if (node.Linked)
                return "این حساب مربوط به یک بانک یا صندوق است؛ از «تعریف بانک» یا «تعریف صندوق» حذف می‌شود.";
            if (node.IsSystem)
                return "این حساب سیستمی است و سندهای خودکار برنامه (فاکتور، چک، ...) از آن استفاده می‌کنند؛ حذف نمی‌شود.";
            // Relies on the ChildCount from Load, which covers sub-accounts and person rows alike.
            if (node.ChildCount > 0)
                return "این حساب دارای زیرحساب (یا شخص) است و امکان حذف آن وجود ندارد.";
            int rows = DocumentRows(node.CustomerID);
            if (rows > 0)
                return "این حساب در " + rows + " ردیف از اسناد حسابداری استفاده شده است و امکان حذف آن وجود ندارد.";
            // A null result means the node may be deleted.
            return null;
        }
    }
}
