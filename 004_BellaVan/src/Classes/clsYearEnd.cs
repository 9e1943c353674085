/*
 * Handles year end for the accounting book. Per-account balances up to a close date are worked out
 * in Plan and reused to post a closing document into the current book and an opening document into
 * a new one. CreateNextBook runs the whole chain in order: compute the plan, create the new
 * database, copy definition tables, post the opening, and then, if asked, post the closing in the
 * current book. Copying works directly in SQL across both databases over one server connection.
 * Definition tables are taken in parent-before-child foreign-key order, constraints are switched
 * off during the copy, and only rows whose primary key is missing in the target are inserted.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// اختتام مالی و افتتاحیه دفتر جدید.
    ///
    /// اختتام: مانده هر حساب با یک سند به حساب اختتامیه بسته می‌شود.
    ///
    /// افتتاحیه دفتر جدید: اطلاعات پایه (اشخاص، بانک، صندوق، کالا …) به دفتر جدید کپی
    /// می‌شود و مانده حساب‌های ردیف ۰ تا ۵ با یک سند افتتاحیه ثبت می‌شود.
    /// </summary>
    internal static class clsYearEnd
    {
        /// <summary>
        /// One account's net balance at the close date. Amount is debit turnover minus credit
        /// turnover, and Group is the account's row number from AccountGroups.
        /// </summary>
        public sealed class Balance
        {
            public long AccountId;
            public string Name;
            public int Group; // ردیف
            public decimal Amount; // بدهکار مثبت
            /// <summary>
            /// Group 0 to 5 is carried into the new book. Group 6 to 8 feeds the profit figure.
            /// </summary>
            public bool IsBalanceSheet { get { return Group <= 5; } }
            public bool IsProfitLoss { get { return Group >= 6 && Group <= 8; } }
        }

        public const long RetainedEarnings = 76; // سود انباشته

        /// <summary>
        /// جدول حساب‌های ردیف ۰ تا ۸ و مانده هر کدام.
        /// </summary>
        public static List<Balance> Plan(DateTime closeDate)
        {
            // حساب اختتامیه و «سود سال جاری» از ارقام حذف می‌شوند
            // وگرنه سال بعد روی خودشان بسته می‌شوند.
            const long closing = 90;
            const long currentYearProfit = 89;
            Dictionary<long, int> groups;
            // A read-only context is used only to fetch the account-to-group map. The totals below
            // are loaded separately.
            using (var db = Core.Db.NewReadOnlyContext()) groups = new clsFinancialStatements().AccountGroups(db);
            // Totals run from the start date given here up to the day after closeDate, so the plan
            // reflects every entry up to the close.
            var totals = clsFinancialStatements.LoadTotals(new DateTime(1900, 1, 1), closeDate.Date.AddDays(1), true);
            var plan = new List<Balance>();
            foreach (var pair in totals)
            {
                // A positive value is a debit balance. For example, TurnD 500 and TurnC 800 give
                // -300, a credit balance. Accounts that net to zero are skipped.
                decimal bd = pair.Value.TurnD - pair.Value.TurnC;
                if (bd == 0 || pair.Key == currentYearProfit || pair.Key == closing)
                    continue;
                // An account with no group entry is treated as group 0 and so as a balance-sheet
                // account.
                int g; if (!groups.TryGetValue(pair.Key, out g)) g = 0;
                // Groups 9 and above are left out of both the closing and the opening.
                if (g >= 9) continue;
                plan.Add(new Balance { AccountId = pair.Key, Group = g, Amount = bd });
            }

            var ids = plan.Select(b => (long)b.AccountId).ToList();
            var names = new Dictionary<long, string>();
            foreach (var chunk in Chunks(ids, 1000)) // محدودیت تعداد پارامتر سرور
            {
                // شناسه‌ها عددی‌اند و مستقیم در متن پرس‌وجو می‌آیند.
                var idList = string.Join(",", chunk.Select(i => i.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                // Names come from TblCustomer by account id. Ids with no row are simply missing
                // from the dictionary and get the fallback label below.
                foreach (var row in Core.Db.Read(db => db.ExecuteQuery<NameRow>("SELECT CustomerID, CustomerName FROM dbo.TblCustomer WHERE CustomerID IN (" + idList + ")").ToList()))
                    names[row.CustomerID] = (row.CustomerName ?? "").Trim();
            }
            foreach (var b in plan)
                b.Name = names.TryGetValue(b.AccountId, out var n) ? n : "حساب " + b.AccountId.ToString(System.Globalization.CultureInfo.InvariantCulture);

            // Ordering by group and then by name fixes the order of lines in the documents posted
            // from this plan.
            return plan.OrderBy(b => b.Group).ThenBy(b => b.Name).ToList();
        }

        /// <summary>
        /// Splits the list into consecutive pieces of at most size ids. For example, 2500 ids give
        /// pieces of 1000, 1000 and 500, and an empty list gives none.
        /// </summary>
        static IEnumerable<List<long>> Chunks(List<long> ids, int size)
        {
            for (int i = 0; i < ids.Count; i += size)
                yield return ids.GetRange(i, Math.Min(size, ids.Count - i));
        }

        private sealed class NameRow
        {
            public long CustomerID { get; set; }
            public string CustomerName { get; set; }
        }

        /// <summary>سود خالص: مانده بدهکار مثبت است، پس منفیِ مجموع درآمد و هزینه = سود</summary>
        public static decimal Profit(IEnumerable<Balance> plan)
        {
            // Debit balances are positive, so the sign is flipped. For example, revenue at -1000
            // and expense at +600 sum to -400, which gives a profit of 400. A negative result is a
            // loss.
            return -plan.Where(b => b.IsProfitLoss).Sum(b => b.Amount);
        }

        /// <summary>
        /// Any detail line that touches account 90 on either side under a header whose Recycle is 1
        /// counts as an existing closing.
        /// </summary>
        public static bool ClosingExists()
        {
            const byte exist = 1;
            const long closing = 90;
            return Core.Db.Read(db =>
                db.TblAccountDetails.Any(d => d.TblAccount.Recycle == exist
                    && (d.DebitID == closing || d.CreditorID == closing)));
        }

        /// <summary>سند اختتامیه سال: مانده هر حساب به حساب اختتامیه بسته می‌شود.</summary>
        public static string PostClosing(DateTime closeDate, out long documentNumber)
        {
            // Set before any early return, so callers see 0 whenever an error message comes back.
            documentNumber = 0;
            if (ClosingExists())
                return "سند اختتامیه این دفتر قبلاً ثبت شده است.";
            var plan = Plan(closeDate);
            if (plan.Count == 0) return "حسابی با مانده برای بستن پیدا نشد.";

            var lines = new List<clsStandardDoc.Line>();
            const long closing = 90;
            foreach (var b in plan)
            {
                string text = "بستن حساب " + b.Name;
                // A debit balance is cleared by crediting the account. For example, Amount 300
                // becomes Debit 90, Credit the account, 300. A credit balance is reversed and
                // posted as a positive amount.
                if (b.Amount > 0)
                    lines.Add(new clsStandardDoc.Line { Debit = closing, Credit = b.AccountId, Amount = b.Amount, Text = text });
                else
                    lines.Add(new clsStandardDoc.Line { Debit = b.AccountId, Credit = closing, Amount = -b.Amount, Text = text });
            }
            // The header text includes the close date converted to the Persian calendar and passed
            // through clsDigits.Convert. Returning null tells the caller the post succeeded.
            documentNumber = clsStandardDoc.Post(closeDate,
                "سند اختتامیه سال مالی منتهی به " + clsDigits.Convert(clsPublic.ConvertEnglishDateToPersianDate(closeDate)),
                0, lines);
            return null;
        }

        // ------------------------------------------------- دفتر جدید

        private static string Q(string name)
        {
            // Wraps a name in square brackets and doubles any closing bracket inside it. For
            // example, a]b becomes [a]]b]. Every database, table and column name goes through this
            // before being placed into SQL text.
            return "[" + name.Replace("]", "]]") + "]";
        }

        sealed class ColumnRow
        {
            public string Name { get; set; }
        }

        sealed class EdgeRow
        {
            public string Child { get; set; }
            public string Parent { get; set; }
        }

        /// <summary>
        /// جدول‌های تعریفی (اشخاص، حساب‌ها، بانک، صندوق، کالا …) با ترتیب والد پیش از فرزند.
        /// </summary>
        static List<string> DefinitionTables(SqlConnection connection, string oldDb)
        {
            // ریشه‌ها: اشخاص/بانک/صندوق/کالا/بازاریاب
            var roots = new[] { "TblCustomer", "TblBank", "TblCash", "TblProduct", "TblSalesMan", "TblSalesManShare" };

            // والدهای هر جدول از روی کلیدهای خارجی
            var parentsOf = new Dictionary<string, HashSet<string>>(StringComparer.OrdinalIgnoreCase);
            // Reads every foreign key in the old database as a child table and parent table pair,
            // using that database's system catalog through a three-part name.
            using (var cmd = new SqlCommand(
                "SELECT c.name, p.name FROM " + Q(oldDb) + ".sys.foreign_keys fk " +
                "JOIN " + Q(oldDb) + ".sys.tables c ON c.object_id = fk.parent_object_id " +
                "JOIN " + Q(oldDb) + ".sys.tables p ON p.object_id = fk.referenced_object_id", connection))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var child = reader.GetString(0);
                    var parent = reader.GetString(1);
                    HashSet<string> set;
                    // A child always gets an entry, even when its only key points to itself. The
                    // self-reference is dropped so a table is never its own parent.
                    if (!parentsOf.TryGetValue(child, out set)) parentsOf[child] = set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    if (!child.Equals(parent, StringComparison.OrdinalIgnoreCase))
                        set.Add(parent);
                }
            }

            var ordered = new List<string>();
            var visiting = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            Action<string> visit = null;
            // A depth-first walk that adds each table's parents before the table itself. Only the
            // root tables and the tables they reference, directly or further up, end up in the
            // list, while tables that reference the roots are not included.
            visit = table =>
            {
                // The visiting set stops the walk on a foreign-key cycle. A table already in
                // progress returns at once, so the cycle ends instead of recursing forever.
                if (ordered.Contains(table, StringComparer.OrdinalIgnoreCase) || !visiting.Add(table))
                    return;
                HashSet<string> parents;
                if (parentsOf.TryGetValue(table, out parents))
                    foreach (var p in parents.OrderBy(x => x))
                        visit(p);
                ordered.Add(table);
            };
            foreach (var root in roots)
                visit(root);
            return ordered;
        }

        /// <summary>
        /// Copies rows of one table from the old database into the same table in the new one. Only
        /// columns that exist by name in both tables are used, computed columns and system_type_id
        /// 189 are left out, and the old column order is kept.
        /// </summary>
        static void CopyTable(SqlConnection connection, string oldDb, string newDb, string table)
        {
            var columns = new List<string>();
            using (var cmd = new SqlCommand(
                "SELECT o.name FROM " + Q(oldDb) + ".sys.columns o " +
                "JOIN " + Q(newDb) + ".sys.columns n ON n.name = o.name " +
                "WHERE o.object_id = OBJECT_ID(@oldTable) AND n.object_id = OBJECT_ID(@newTable) " +
                "AND o.is_computed = 0 AND n.is_computed = 0 AND o.system_type_id <> 189 ORDER BY o.column_id", connection))
            {
                cmd.Parameters.AddWithValue("@oldTable", Q(oldDb) + ".dbo." + Q(table));
                cmd.Parameters.AddWithValue("@newTable", Q(newDb) + ".dbo." + Q(table));
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                        columns.Add(reader.GetString(0));
            }
            // No shared columns means there is nothing to copy, so the table is left alone.
            if (columns.Count == 0)
                return;

            // ستون‌های کلید اصلی
            var pk = new List<string>();
            using (var cmd = new SqlCommand(
                "SELECT c.name FROM " + Q(oldDb) + ".sys.indexes i " +
                "JOIN " + Q(oldDb) + ".sys.index_columns ic ON ic.object_id = i.object_id AND ic.index_id = i.index_id " +
                "JOIN " + Q(oldDb) + ".sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id " +
                "WHERE i.is_primary_key = 1 AND i.object_id = OBJECT_ID(@oldTable) ORDER BY ic.key_ordinal", connection))
            {
                cmd.Parameters.AddWithValue("@oldTable", Q(oldDb) + ".dbo." + Q(table));
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                        pk.Add(reader.GetString(0));
            }
            if (pk.Count == 0 || pk.Any(k => !columns.Contains(k)))
                return; // بدون کلید اصلی، ردیف‌های تکراری قابل تشخیص نیستند

            string target = Q(newDb) + ".dbo." + Q(table);
            string colList = string.Join(", ", columns.Select(Q));
            string selectList = string.Join(", ", columns.Select(c => "s." + Q(c)));
            // Builds the primary-key match used in NOT EXISTS. For a key (A, B) it reads d.[A] =
            // s.[A] AND d.[B] = s.[B].
            string match = string.Join(" AND ", pk.Select(k => "d." + Q(k) + " = s." + Q(k)));

            var sb = new StringBuilder();
            // The batch checks at run time whether the target has an identity column and turns
            // IDENTITY_INSERT on only in that case, so key values can be copied unchanged.
            sb.AppendLine("DECLARE @identity bit = CASE WHEN EXISTS (SELECT 1 FROM " + Q(newDb) + ".sys.identity_columns WHERE object_id = OBJECT_ID(N'" + target.Replace("'", "''") + "')) THEN 1 ELSE 0 END;");
            sb.AppendLine("IF @identity = 1 SET IDENTITY_INSERT " + target + " ON;");
            // Only rows whose key is not already in the target are inserted, so running the copy
            // again adds just the missing rows.
            sb.AppendLine("INSERT INTO " + target + " (" + colList + ") SELECT " + selectList + " FROM " + Q(oldDb) + ".dbo." + Q(table) + " s WHERE NOT EXISTS (SELECT 1 FROM " + target + " d WHERE " + match + ");");
            sb.AppendLine("IF @identity = 1 SET IDENTITY_INSERT " + target + " OFF;");

            using (var insert = new SqlCommand(sb.ToString(), connection))
            {
                insert.CommandTimeout = 600;
                insert.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// کپی اشخاص، حساب‌ها، بانک، صندوق، کالا و … از دفتر جاری به دفتر جدید.
        /// </summary>
        public static int CopyDefinitions(string serverConnectionString, string oldDb, string newDb, Action<string> progress)
        {
            // Counts each table whose CopyTable call returned without error, including tables it
            // skipped for having no shared columns or no usable key.
            int copied = 0;
            using (var connection = new SqlConnection(serverConnectionString))
            {
                connection.Open();
                var tables = DefinitionTables(connection, oldDb);
                // Constraints on every target table are switched off first, so parent-first order
                // is not the only protection against foreign-key failures. Errors here are
                // ignored, for example when a table does not exist in the new database.
                foreach (var table in tables)
                    Exec(connection, "ALTER TABLE " + Q(newDb) + ".dbo." + Q(table) + " NOCHECK CONSTRAINT ALL", true);
                foreach (var table in tables)
                {
                    if (progress != null) progress("کپی " + table);
                    // Any failure is rethrown with the table name attached, and the remaining
                    // tables are not copied.
                    try { CopyTable(connection, oldDb, newDb, table); copied++; }
                    catch (Exception ex) { throw new InvalidOperationException("کپی جدول " + table + " به دفتر جدید ناموفق بود: " + ex.Message, ex); }
                }
                // WITH NOCHECK turns the constraints back on without re-checking the rows just
                // copied.
                foreach (var table in tables)
                    Exec(connection, "ALTER TABLE " + Q(newDb) + ".dbo." + Q(table) + " WITH NOCHECK CHECK CONSTRAINT ALL", true);
            }
            return copied;
        }

        /// <summary>
        /// Runs one statement with a 300-second timeout. When ignoreErrors is true, a SqlException
        /// is swallowed. Other exception types always propagate.
        /// </summary>
        static void Exec(SqlConnection connection, string sql, bool ignoreErrors)
        {
            try
            {
                using (var command = new SqlCommand(sql, connection)) { command.CommandTimeout = 300; command.ExecuteNonQuery(); }
            }
            catch (SqlException)
            {
                if (!ignoreErrors) throw;
            }
        }

        /// <summary>سند افتتاحیه دفتر جدید: مانده حساب‌های ردیف ۰ تا ۵ و سود یا زیان سال قبل.</summary>
        public static long PostOpening(string newConnectionString, DateTime date, IList<Balance> plan, int storeId, short userId)
        {
            // Uses the same account id that Plan skips as current-year profit. Here it is the
            // counterpart of every opening line.
            const long openingBalance = 89;
            var lines = new List<clsStandardDoc.Line>();
            // Only groups 0 to 5 are carried forward. For example, Amount 300 gives Debit the
            // account, Credit 89. Amount -200 gives Debit 89, Credit the account, 200.
            foreach (var b in plan.Where(b => b.IsBalanceSheet))
            {
                string text = "مانده اول دوره " + b.Name;
                if (b.Amount > 0)
                    lines.Add(new clsStandardDoc.Line { Debit = b.AccountId, Credit = openingBalance, Amount = b.Amount, Text = text });
                else
                    lines.Add(new clsStandardDoc.Line { Debit = openingBalance, Credit = b.AccountId, Amount = -b.Amount, Text = text });
            }
            // سود انباشته هر چه هست، در سند افتتاحیه تراز می‌شود
            decimal profit = Profit(plan);
            // A profit is credited to retained earnings and a loss is debited. When the result is
            // exactly zero, no line is added.
            if (profit > 0)
                lines.Add(new clsStandardDoc.Line { Debit = openingBalance, Credit = RetainedEarnings, Amount = profit, Text = "سود سال مالی قبل" });
            else if (profit < 0)
                lines.Add(new clsStandardDoc.Line { Debit = RetainedEarnings, Credit = openingBalance, Amount = -profit, Text = "زیان سال مالی قبل" });
            // Lines with a zero amount are dropped. If nothing is left, 0 is returned and nothing
            // is written.
            lines = lines.Where(l => l.Amount > 0).ToList();
            if (lines.Count == 0)
                return 0;

            using (var db = new BellaVanRepositorydbmlDataContext(newConnectionString))
            {
                // Written straight into the new database through its own context, not through
                // clsStandardDoc.Post. The main document is submitted first so its generated id
                // exists.
                var main = new TblMainDocument { StoreID = storeId, CustomerID = 0, RefrenceID = (int)EnumarationAccount.AccountNoeSanad.SanadeHesabdari, DocumentSerialNumber = 1 };
                db.TblMainDocuments.InsertOnSubmit(main);
                db.SubmitChanges();
                var account = new TblAccount
                {
                    Recycle = 1,
                    StoreID = storeId,
                    CustomerID = 0,
                    AccountDate = date.Date,
                    Description = "سند افتتاحیه سال مالی جدید",
                    DocumentNumber = 1,
                    DraftID = 0,
                    BillNumber = 0,
                    UserID = userId,
                    MainDocumentID = main.MainDocumentID,
                    AccountDateTimeRegister = DateTime.Now,
                    AccountType = (int)EnumarationAccount.AccountNoeSanad.SanadeHesabdari
                };
                db.TblAccounts.InsertOnSubmit(account);
                // A second submit generates AccountID, which the detail rows below reference.
                db.SubmitChanges();
                int index = 1;
                foreach (var line in lines)
                {
                    string text = clsStandardDoc.Trim(line.Text, 250);
                    // Each line becomes two rows that carry the same DebitID and CreditorID pair:
                    // this one holds the amount as Creditor, and the next holds it as Debit.
                    // RowIndex increases across all rows, giving 1, 2 for the first line and 3, 4
                    // for the second.
                    db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail
                    {
                        AccountID = account.AccountID, BankId = 0, CashID = 0, DraftCostID = 0,
                        Debit = 0, Creditor = line.Amount, DebitID = line.Debit, CreditorID = line.Credit,
                        PayReceiptID = (int)EnumarationAccount.PayReciptType.SanadeHesabdari, RowDescription = text, RowIndex = index++
                    });
                    db.TblAccountDetails.InsertOnSubmit(new TblAccountDetail
                    {
                        AccountID = account.AccountID, BankId = 0, CashID = 0, DraftCostID = 0,
                        Debit = line.Amount, Creditor = 0, DebitID = line.Debit, CreditorID = line.Credit,
                        PayReceiptID = (int)EnumarationAccount.PayReciptType.SanadeHesabdari, RowDescription = text, RowIndex = index++
                    });
                }
                db.SubmitChanges();
                // DocumentNumber was set to 1 above, so a successful opening always returns 1.
                return account.DocumentNumber;
            }
        }

        /// <summary>
        /// Summary returned to the caller: the new database name, the posted document numbers (0
        /// when a document was not posted), how many accounts the plan held, and the net profit.
        /// </summary>
        public sealed class NextBookResult
        {
            public string DatabaseName;
            public long ClosingDocument;
            public long OpeningDocument;
            public int Accounts;
            public decimal Profit;
        }

        public static NextBookResult CreateNextBook(clsFinancialBook.NewBookInfo info, DateTime closeDate, bool closeOldBook, Action<string> progress)
        {
            var result = new NextBookResult();
            // The plan is computed once here from the current book for the opening. PostClosing
            // computes it again itself.
            var plan = Plan(closeDate);
            result.Accounts = plan.Count;
            result.Profit = Profit(plan);

            string server = clsFinancialBook.ServerConnectionString();
            // The old database name comes from the current connection string's initial catalog.
            string oldDb = new SqlConnectionStringBuilder(clsPublic.strConnectionString).InitialCatalog;
            string newDb = clsFinancialBook.Create(server, info, progress);
            result.DatabaseName = newDb;

            if (progress != null) progress("کپی اشخاص، حساب‌ها، بانک، صندوق و کالاها");
            CopyDefinitions(server, oldDb, newDb, progress);

            if (progress != null) progress("ثبت سند افتتاحیه");
            // Connection pooling is turned off for the new database's connection string.
            var newBuilder = new SqlConnectionStringBuilder(server) { InitialCatalog = newDb, Pooling = false };
            // The opening is dated the day after the close date and written with store id 1 and
            // the current user.
            result.OpeningDocument = PostOpening(newBuilder.ConnectionString, closeDate.Date.AddDays(1), plan, 1, clsPublic.shortUserID);

            if (closeOldBook)
            {
                if (progress != null) progress("ثبت سند اختتامیه در دفتر جاری");
                long closingDoc = 0;
                string error = null;
                // Closing runs last and only on request, inside Db.Save. The delegate reports
                // success only when PostClosing returned no error message.
                bool ok = Db.Save(() =>
                {
                    error = PostClosing(closeDate, out closingDoc);
                    return error == null;
                });
                // By this point the new book already exists, so the exception names it along with
                // the closing error, or a generic save-failure message if no error text came back.
                if (!ok)
                    throw new InvalidOperationException("دفتر جدید ساخته شد (" + newDb + ") ولی سند اختتامیه دفتر جاری ثبت نشد: " + (error ?? "خطا در ذخیره"));
                result.ClosingDocument = closingDoc;
            }
            return result;
        }
    }
}
