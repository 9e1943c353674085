/*
 * Keeps a change book of document edits, deletions, restores and check edits in the TblChangeBook
 * table, and reads it back for display. The table is created on first use, filled once from
 * TblAuditLog, and then fed in two steps: Inspect turns a pending audit entry into a Candidate
 * while the DataContext still tracks the changes, and Commit inserts the candidates later.
 * Restores and check edits are written directly by RecordRestore and RecordCheckEdit. Read queries
 * the book with a Filter, and Describe builds readable detail text by reading the document's
 * current header, rows and checks from the live tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Transactions;

namespace BellaVan
{
    /// <summary>
    /// دفتر اصلاحات: هر اصلاح، حذف یا بازیابی سند، در جدول جداگانه ی
    /// TblChangeBook ثبت می‌شود.
    /// </summary>
    internal static class clsChangeBook
    {
        /// <summary>
        /// اصلاح: سند با سند تازه جایگزین می‌شود یا در محل تغییر می‌کند.
        /// </summary>
        public const string KindEdit = "اصلاح";

        /// <summary>
        /// حذف سند.
        /// </summary>
        public const string KindDelete = "حذف";

        /// <summary>
        /// بازیابی سند حذف‌شده از سطل زباله.
        /// </summary>
        public const string KindRestore = "بازیابی";

        /// <summary>
        /// اصلاح مشخصات چک.
        /// </summary>
        public const string KindCheckEdit = "اصلاح مشخصات چک";

        /// <summary>
        /// دسته‌ی سند در ستون DocGroup. عدد ثابت است؛ برچسب را DocTitle می‌سازد.
        /// </summary>
        public const byte GroupInvoice = 1;

        /// <summary>
        /// The SQL strings in this class use the literal numbers 1 to 4 for DocGroup instead of
        /// these constants, so changing a value here means changing the SQL too.
        /// </summary>
        public const byte GroupAccount = 2;

        public const byte GroupSerial = 3;

        public const byte GroupCheck = 4;


        // نوع سندهای حسابداری که با هم فرق دارند:
        //  8 = دریافت، 9 = پرداخت، 12 = سند ساده، 13 = هزینه خرید،
        // 14 تا 17 = عملیات چک (گذاشتن/برگشت/وصول/پاس شدن).
        private const byte AccDaryaft = 8;
        /// <summary>
        /// Together with AccDaryaft, this marks the receive/pay kinds that the PayReceipt filter
        /// selects and the Accounting filter leaves out.
        /// </summary>
        private const byte AccPardakht = 9;
        /// <summary>
        /// AccCheckFirst and AccCheckLast are inclusive bounds used in SQL BETWEEN, so kinds 14,
        /// 15, 16 and 17 all count as check operations.
        /// </summary>
        private const byte AccCheckFirst = 14;
        private const byte AccCheckLast = 17;

        /// <summary>
        /// Holds the connection string for which EnsureTable last confirmed the table exists. After
        /// a switch to another connection string the check runs again, and if EnsureTable throws
        /// the field keeps its old value, so the next call retries.
        /// </summary>
        private static string ensuredFor;

        /// <summary>
        /// Lists 18 columns, and Commit must supply its values in exactly this order. ChangeID and
        /// ChangeTime come from the table's identity and default, and Reason stays NULL.
        /// </summary>
        private const string InsertHead =
            "INSERT INTO [dbo].[TblChangeBook] ([UserID], [UserName], [Computer], [Kind], [DocGroup], [DocKind], [TableName], [RecordID], [Replaced], [DocNumber], [DocDate], [PartyID], [PartyName], [Amount], [AmountAfter], [Summary], [FormTitle], [BatchID]) VALUES ";

        /// <summary>
        /// The first OUTER APPLY finds the replacement of a replaced edit: the lowest-ID row in the
        /// same group with a higher ID, the same document number and the same kind. Automatic
        /// account documents are skipped, and serial documents give no amount. That row's ID
        /// becomes NewID, and its amount is used when AmountAfter is NULL. The second OUTER APPLY
        /// finds the first later restore of a deleted record with the same table name and ID. The
        /// text ends with a space so that Read can append its WHERE clause directly.
        /// </summary>
        private const string SelectSql =
            "SELECT TOP (@max) c.[ChangeID], c.[ChangeTime], c.[UserID], c.[UserName], c.[Computer]," +
            " c.[Kind], c.[DocGroup], c.[DocKind], c.[TableName], c.[RecordID], c.[Replaced]," +
            " c.[DocNumber], c.[DocDate], c.[PartyName], c.[Amount]," +
            " COALESCE(c.[AmountAfter], nv.[NewAmount])," +
            " c.[Summary], c.[Reason], c.[FormTitle], c.[BatchID], nv.[NewID], rs.[ChangeTime], rs.[UserName]" +
            " FROM [dbo].[TblChangeBook] c" +
            " OUTER APPLY (SELECT TOP 1 x.[NewID], x.[NewAmount] FROM (" +
            " SELECT i.[InvoiceID] AS [NewID], CAST(i.[TotalAmount] AS DECIMAL(19,2)) AS [NewAmount] FROM [dbo].[TblInvoice] i " +
            " WHERE c.[Replaced] = 1 AND c.[DocGroup] = 1 AND i.[InvoiceID] > c.[RecordID] AND i.[DocumentNumber] = c.[DocNumber] AND i.[InvoiceType] = c.[DocKind]" +
            " UNION ALL" +
            " SELECT a.[AccountID], (SELECT CAST(SUM(d.[Debit]) AS DECIMAL(19,2)) FROM [dbo].[TblAccountDetails] d WHERE d.[AccountID] = a.[AccountID]) FROM [dbo].[TblAccount] a " +
            " WHERE c.[Replaced] = 1 AND c.[DocGroup] = 2 AND a.[AccountID] > c.[RecordID] AND a.[DocumentNumber] = c.[DocNumber] AND a.[AccountType] = c.[DocKind] AND a.[Automatic] = 0" +
            " UNION ALL" +
            " SELECT s.[SerialMainID], NULL FROM [dbo].[TblSerialMain] s " +
            " WHERE c.[Replaced] = 1 AND c.[DocGroup] = 3 AND s.[SerialMainID] > c.[RecordID] AND s.[DocumentNumber] = c.[DocNumber] AND s.[OperationTypeID] = c.[DocKind]" +
            ") x ORDER BY x.[NewID]) nv" +
            " OUTER APPLY (SELECT TOP 1 r.[ChangeTime], r.[UserName] FROM [dbo].[TblChangeBook] r" +
            " WHERE c.[Kind] = N'" + KindDelete + "' AND r.[Kind] = N'" + KindRestore + "' AND r.[TableName] = c.[TableName] AND r.[RecordID] = c.[RecordID] AND r.[ChangeID] > c.[ChangeID]" +
            " ORDER BY r.[ChangeID]) rs ";

        /// <summary>
        /// برچسب فارسی نوع سند — برای نمایش، فرم جزئیات و گزارش.
        /// </summary>
        public static string DocTitle(byte group, int? kind)
        {
            // A null kind becomes 0, which falls through to each group's default label.
            int k = kind.GetValueOrDefault();
            switch (group)
            {
                case GroupInvoice:
                    // Invoice labels come from the print code. When that call returns only its
                    // generic label, the type number is appended so that unlabelled types can
                    // still be told apart.
                    string title = clsInvoicePrint.InvoiceTypeTitle((byte)k);
                    // نوع‌هایی که برچسب ندارند با عددشان نشان داده می‌شوند.
                    return title == "فاکتور"
                        ? "فاکتور (نوع " + k.ToString(CultureInfo.InvariantCulture) + ")"
                        : title;
                case GroupAccount:
                    switch (k)
                    {
                        case AccDaryaft: return "سند دریافت";
                        case AccPardakht: return "سند پرداخت";
                        case 12: return "سند حسابداری";
                        case 13: return "هزینه کالا";
                        case 14: return "گذاشتن چک به حساب";
                        case 15: return "برگشت چک";
                        case 16: return "وصول چک";
                        case AccCheckLast: return "پاس شدن چک";
                        default: return "سند حسابداری (نوع " + k.ToString(CultureInfo.InvariantCulture) + ")";
                    }
                case GroupSerial:
                    switch (k)
                    {
                        case 1: return "سند ورود سریال";
                        case 2: return "سند خروج سریال";
                        case 3: return "ورود انبارگردانی سریال";
                        case 4: return "ورود انتقال از انبار";
                        case 5: return "خروج انتقال به انبار";
                        case 6: return "خروج انبارگردانی سریال";
                        case 7: return "انبارگردانی سریال";
                        case 8: return "مغایرت‌گیری سریال";
                        case 9: return "ابطال سریال";
                        default: return "سند سریال";
                    }
                case GroupCheck:
                    return "چک";
                default:
                    return "سند";
            }
        }

        /// <summary>
        /// Maps a table name to a DocGroup and ignores any schema prefix and case, so
        /// "dbo.TblInvoice" and "tblinvoice" both give 1. Null gives "", and any other table gives
        /// 0, which callers treat as not tracked.
        /// </summary>
        private static byte GroupOf(string tableName)
        {
            string name = (tableName ?? "").Split('.').Last();
            if (name.Equals("TblInvoice", StringComparison.OrdinalIgnoreCase)) return GroupInvoice;
            if (name.Equals("TblAccount", StringComparison.OrdinalIgnoreCase)) return GroupAccount;
            if (name.Equals("TblSerialMain", StringComparison.OrdinalIgnoreCase)) return GroupSerial;
            return 0;
        }

        /// <summary>
        /// The values captured by Inspect and held on Pending.Book until Commit writes them. Amount
        /// is set only for invoices, because account totals are summed from their rows at insert
        /// time. AmountAfter is set only for an in-place invoice edit that changed TotalAmount.
        /// </summary>
        internal sealed class Candidate
        {
            public string Kind;
            public bool Replaced;
            public byte Group;
            public int DocKind;
            public long RecordID;
            public long DocNumber;
            public DateTime DocDate;
            public long PartyID;
            public string PartyName;
            public decimal? Amount;
            public decimal? AmountAfter;
            public string Summary;
        }


        /// <summary>
        /// Uses double-checked locking: the unlocked test skips the lock in the common case, and
        /// the test inside the lock stops two threads that both passed it from creating the table
        /// twice.
        /// </summary>
        internal static void EnsureTable()
        {
            if (ensuredFor == clsPublic.strConnectionString) return;
            lock (ensureLock)
            {
                if (ensuredFor == clsPublic.strConnectionString) return;
                // Suppressing the ambient transaction keeps the existence check, the DDL and the
                // backfill out of any transaction the caller has open, so a later rollback there
                // cannot undo the table.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
                {
                    con.Open();

                    bool created = false;
                    int existing;
                    using (SqlCommand check = new SqlCommand(
                        "SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblChangeBook]', N'U') IS NULL THEN 0 ELSE 1 END", con))
                        existing = (int)check.ExecuteScalar();

                    // If the CREATE fails, for example because another process created the table
                    // in the meantime, the existence check runs again. The exception is rethrown
                    // only when the table is still missing.
                    if (existing == 0)
                    {
                        try
                        {
                            using (SqlCommand cmd = new SqlCommand(
                                "CREATE TABLE [dbo].[TblChangeBook] (" +
                                " [ChangeID]      BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblChangeBook] PRIMARY KEY," +
                                " [ChangeTime]    DATETIME NOT NULL CONSTRAINT [DF_TblChangeBook_ChangeTime] DEFAULT (GETDATE())," +
                                " [UserID]        SMALLINT NOT NULL," +
                                " [UserName]      NVARCHAR(100) NULL," +
                                " [Computer]      NVARCHAR(100) NULL," +
                                " [Kind]          NVARCHAR(30)  NOT NULL," +
                                " [DocGroup]      TINYINT NOT NULL," +
                                " [DocKind]       INT NULL," +
                                " [TableName]     NVARCHAR(100) NULL," +
                                " [RecordID]      BIGINT NOT NULL," +
                                " [Replaced]      BIT NOT NULL CONSTRAINT [DF_TblChangeBook_Replaced] DEFAULT (0)," +
                                " [DocNumber]     BIGINT NULL," +
                                " [DocDate]       DATETIME NULL," +
                                " [PartyID]       BIGINT NULL," +
                                " [PartyName]     NVARCHAR(200) NULL," +
                                " [Amount]        DECIMAL(19,2) NULL," +
                                " [AmountAfter]   DECIMAL(19,2) NULL," +
                                " [Summary]       NVARCHAR(MAX) NULL," +
                                " [Reason]        NVARCHAR(400) NULL," +
                                " [FormTitle]     NVARCHAR(200) NULL," +
                                " [BatchID]       NVARCHAR(100) NULL);" +
                                "CREATE INDEX [IX_TblChangeBook_Time]   ON [dbo].[TblChangeBook] ([ChangeTime]);" +
                                "CREATE INDEX [IX_TblChangeBook_Record] ON [dbo].[TblChangeBook] ([TableName], [RecordID]);", con))
                                cmd.ExecuteNonQuery();
                            created = true;
                        }
                        catch (SqlException)
                        {
                            // خطا فقط وقتی بالا می‌رود که جدول واقعاً ساخته نشده باشد.
                            using (SqlCommand check2 = new SqlCommand(
                                "SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblChangeBook]', N'U') IS NULL THEN 0 ELSE 1 END", con))
                                if ((int)check2.ExecuteScalar() == 0) throw;
                        }
                        // The backfill runs only when this call created the table, so old audit
                        // history is copied at most once.
                        if (created) Backfill(con);
                    }
                }

                ensuredFor = clsPublic.strConnectionString;
            }
        }

        // ثبت‌های پیش از نصبِ دفتر اصلاحات، از سابقه تغییرات به آن منتقل
        // می‌شود؛ فقط یک‌بار (هنگام ساخته شدن جدول) و خطا آسیبی نمی‌زند.
        private static void Backfill(SqlConnection con)
        {
            // A shared WHERE tail that each script adapts with Replace to add its own table-name
            // test. It takes every delete and restore, plus only those edits whose Details text
            // starts with the replaced-version phrase.
            const string select =
                " WHERE (a.[Action] IN (N'" + KindDelete + "', N'" + KindRestore +
                "') OR (a.[Action] = N'" + KindEdit + "' AND a.[Details] LIKE N'با نسخه اصلاح‌شده جایگزین شد%'))" +
                " ORDER BY a.[LogID]";
            // The two scripts copy invoice and account history. A RecordKey must be all digits and
            // 1 to 18 characters long, otherwise the CASE yields NULL and the join drops that
            // audit row. Account rows join only documents with Automatic = 0, and their amount is
            // the sum of Debit.
            string[] scripts =
            {
                "IF OBJECT_ID(N'[dbo].[TblAuditLog]', N'U') IS NOT NULL " +
                "INSERT INTO [dbo].[TblChangeBook] ([ChangeTime], [UserID], [UserName], [Computer], [Kind], [DocGroup], [DocKind], [TableName], [RecordID], [Replaced], [DocNumber], [DocDate], [PartyID], [PartyName], [Amount], [FormTitle], [BatchID]) " +
                "SELECT a.[LogTime], a.[UserID], a.[UserName], a.[Computer], a.[Action], 1, i.[InvoiceType], a.[TableName], i.[InvoiceID], " +
                "CASE WHEN a.[Action] = N'" + KindEdit + "' THEN 1 ELSE 0 END, i.[DocumentNumber], i.[InvoiceDate], i.[CustomerID], " +
                "COALESCE(NULLIF(LTRIM(RTRIM(i.[CustomerName])), N''), cu.[CustomerName]), i.[TotalAmount], a.[FormTitle], a.[BatchID] " +
                "FROM [dbo].[TblAuditLog] a JOIN [dbo].[TblInvoice] i ON i.[InvoiceID] = " +
                "CASE WHEN a.[RecordKey] NOT LIKE N'%[^0-9]%' AND LEN(a.[RecordKey]) BETWEEN 1 AND 18 THEN CAST(a.[RecordKey] AS BIGINT) END " +
                "LEFT JOIN [dbo].[TblCustomer] cu ON cu.[CustomerID] = i.[CustomerID]" +
                select.Replace(" WHERE (", " WHERE a.[TableName] IN (N'dbo.TblInvoice', N'TblInvoice') AND ("),
                "IF OBJECT_ID(N'[dbo].[TblAuditLog]', N'U') IS NOT NULL " +
                "INSERT INTO [dbo].[TblChangeBook] ([ChangeTime], [UserID], [UserName], [Computer], [Kind], [DocGroup], [DocKind], [TableName], [RecordID], [Replaced], [DocNumber], [DocDate], [PartyID], [PartyName], [Amount], [FormTitle], [BatchID]) " +
                "SELECT a.[LogTime], a.[UserID], a.[UserName], a.[Computer], a.[Action], 2, t.[AccountType], a.[TableName], t.[AccountID], " +
                "CASE WHEN a.[Action] = N'" + KindEdit + "' THEN 1 ELSE 0 END, t.[DocumentNumber], t.[AccountDate], t.[CustomerID], cu.[CustomerName], " +
                "(SELECT SUM(d.[Debit]) FROM [dbo].[TblAccountDetails] d WHERE d.[AccountID] = t.[AccountID]), a.[FormTitle], a.[BatchID] " +
                "FROM [dbo].[TblAuditLog] a JOIN [dbo].[TblAccount] t ON t.[AccountID] = " +
                "CASE WHEN a.[RecordKey] NOT LIKE N'%[^0-9]%' AND LEN(a.[RecordKey]) BETWEEN 1 AND 18 THEN CAST(a.[RecordKey] AS BIGINT) END AND t.[Automatic] = 0 " +
                "LEFT JOIN [dbo].[TblCustomer] cu ON cu.[CustomerID] = t.[CustomerID]" +
                select.Replace(" WHERE (", " WHERE a.[TableName] IN (N'dbo.TblAccount', N'TblAccount') AND ("),
            };
            // Each script has its own try block, so a failed invoice copy still lets the account
            // copy run. Errors are only logged, and table creation is not undone.
            foreach (string sql in scripts)
            {
                try
                {
                    using (SqlCommand cmd = new SqlCommand(sql, con))
                    {
                        // The timeout is raised to 300 seconds because these statements copy the
                        // whole audit log in one command.
                        cmd.CommandTimeout = 300;
                        cmd.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "انتقال سابقه به دفتر اصلاحات");
                }
            }
        }

        /// <summary>
        /// Builds a Candidate for one pending audit entry and stores it on p.Book, or leaves Book
        /// unset when nothing is worth recording. It reads GetModifiedMembers, so it must run while
        /// the DataContext still tracks the change. Any exception is logged and swallowed.
        /// </summary>
        internal static void Inspect(DataContext db, clsAuditLog.Pending p)
        {
            try
            {
                byte group = GroupOf(p.Meta.Table.TableName);
                // Tables outside the three groups, and automatic account documents, are never
                // booked.
                if (group == 0) return;
                TblAccount account = p.Entity as TblAccount;
                if (account != null && account.Automatic == 1) return;   // سند خودکار

                Dictionary<string, ModifiedMemberInfo> mods =
                    new Dictionary<string, ModifiedMemberInfo>(StringComparer.OrdinalIgnoreCase);
                // Original values are collected only for edits and restores. For deletes the
                // current entity values are already the values before the change.
                if (p.Action == KindEdit || p.Action == KindRestore || p.RestoreKind == (byte)1)
                    foreach (ModifiedMemberInfo m in db.GetTable(p.Entity.GetType()).GetModifiedMembers(p.Entity))
                        mods[m.Member.Name] = m;

                Candidate c = new Candidate { Group = group };
                if (p.Action == KindDelete) c.Kind = KindDelete;
                else if (p.Action == KindRestore) c.Kind = KindRestore;
                else if (p.Action == KindEdit)
                {
                    c.Kind = KindEdit;
                    ModifiedMemberInfo rc;
                    // An edit counts as a replacement when its Recycle member was changed to 2. A
                    // replacement gets no summary here, because Read and Describe find the new row
                    // later through the SELECT.
                    c.Replaced = mods.TryGetValue("Recycle", out rc)
                                 && Convert.ToInt32(rc.CurrentValue, CultureInfo.InvariantCulture) == 2;
                    if (!c.Replaced)
                    {
                        c.Summary = InPlaceSummary(db, mods);
                        // An in-place edit that touched no labelled member, or whose labelled
                        // values format the same before and after, leaves no entry.
                        if (c.Summary.Length == 0) return;
                    }
                }
                else return;

                // Returns the original value of a changed member and otherwise the current one, so
                // the book records the document as it was before the edit. For example, if
                // DocumentNumber went from 10 to 12, the candidate keeps 10.
                Func<string, object, object> before = delegate(string name, object current)
                {
                    ModifiedMemberInfo m;
                    return mods.TryGetValue(name, out m) ? m.OriginalValue : current;
                };

                TblInvoice inv = p.Entity as TblInvoice;
                TblAccount acc = p.Entity as TblAccount;
                TblSerialMain sm = p.Entity as TblSerialMain;
                if (inv != null)
                {
                    c.RecordID = inv.InvoiceID;
                    // Converting with Convert.To* accepts whichever numeric type the member holds.
                    c.DocKind = Convert.ToInt32(before("InvoiceType", inv.InvoiceType), CultureInfo.InvariantCulture);
                    c.DocNumber = Convert.ToInt64(before("DocumentNumber", inv.DocumentNumber), CultureInfo.InvariantCulture);
                    // A direct cast is used here, so the date member must hold a non-null
                    // DateTime.
                    c.DocDate = (DateTime)before("InvoiceDate", inv.InvoiceDate);
                    c.PartyID = Convert.ToInt64(before("CustomerID", inv.CustomerID), CultureInfo.InvariantCulture);
                    c.PartyName = (Convert.ToString(before("CustomerName", inv.CustomerName), CultureInfo.InvariantCulture) ?? "").Trim();
                    c.Amount = Convert.ToDecimal(before("TotalAmount", inv.TotalAmount), CultureInfo.InvariantCulture);
                    // جمع فعلی برای اصلاح با ویرایش مستقیم محاسبه می‌شود؛ در
                    // اصلاح با جایگزینی، ردیف تازه هنوز ساخته نشده.
                    if (c.Kind == KindEdit && !c.Replaced && mods.ContainsKey("TotalAmount"))
                        c.AmountAfter = inv.TotalAmount;
                }
                else if (acc != null)
                {
                    c.RecordID = acc.AccountID;
                    c.DocKind = Convert.ToInt32(before("AccountType", acc.AccountType), CultureInfo.InvariantCulture);
                    c.DocNumber = Convert.ToInt64(before("DocumentNumber", acc.DocumentNumber), CultureInfo.InvariantCulture);
                    c.DocDate = (DateTime)before("AccountDate", acc.AccountDate);
                    c.PartyID = Convert.ToInt64(before("CustomerID", acc.CustomerID), CultureInfo.InvariantCulture);
                    // مبلغ سند در ردیف‌هاست و در Commit محاسبه می‌شود.
                }
                else if (sm != null)
                {
                    c.RecordID = sm.SerialMainID;
                    c.DocKind = Convert.ToInt32(before("OperationTypeID", sm.OperationTypeID), CultureInfo.InvariantCulture);
                    c.DocNumber = Convert.ToInt64(before("DocumentNumber", sm.DocumentNumber), CultureInfo.InvariantCulture);
                    c.DocDate = (DateTime)before("OperationDate", sm.OperationDate);
                    c.PartyID = Convert.ToInt64(before("CustomerID", sm.CustomerID), CultureInfo.InvariantCulture);
                    c.PartyName = (Convert.ToString(before("CustomerName", sm.CustomerName), CultureInfo.InvariantCulture) ?? "").Trim();
                }
                else return;

                if (c.Kind == KindDelete)
                {
                    // A delete carries p.Details as its summary unless RestoreKind is 1. Describe
                    // shows that text instead of reading the tables.
                    if (p.RestoreKind != 1) c.Summary = p.Details;
                }

                p.Book = c;
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "برداشتن تغییر برای دفتر اصلاحات");
            }
        }

        /// <summary>
        /// Builds one "label: before ← after" line per labelled changed member, separated by "\n",
        /// with a placeholder for an empty side. Customer IDs are shown as names, and members whose
        /// formatted values match are skipped.
        /// </summary>
        private static string InPlaceSummary(DataContext db, Dictionary<string, ModifiedMemberInfo> mods)
        {
            StringBuilder sb = new StringBuilder();
            foreach (ModifiedMemberInfo m in mods.Values)
            {
                string label;
                // Only members listed in the labels dictionary can appear, so a change to an
                // unlisted member never produces a summary line.
                if (!labels.TryGetValue(m.Member.Name, out label)) continue;
                string before;
                string after;
                if (m.Member.Name == "CustomerID")
                {
                    before = PartyName(db, m.OriginalValue);
                    after = PartyName(db, m.CurrentValue);
                }
                else
                {
                    before = clsAuditLog.Format(m.OriginalValue);
                    after = clsAuditLog.Format(m.CurrentValue);
                }
                if (before == after) continue;
                if (sb.Length > 0) sb.Append("\n");
                sb.Append(label + ": " + (before.Length == 0 ? "(خالی)" : before) + " ← " + (after.Length == 0 ? "(خالی)" : after));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns "" for a null, zero or negative ID. When no non-blank name is found, it returns
        /// the ID as text, for example "57".
        /// </summary>
        private static string PartyName(DataContext db, object id)
        {
            long key = id == null ? 0 : Convert.ToInt64(id, CultureInfo.InvariantCulture);
            if (key <= 0) return "";
            var names = db.ExecuteQuery<string>(
                "SELECT TOP 1 [CustomerName] FROM [dbo].[TblCustomer] WHERE [CustomerID] = {0}", key);
            string name = System.Linq.Enumerable.FirstOrDefault(names);
            return string.IsNullOrWhiteSpace(name) ? key.ToString(CultureInfo.InvariantCulture) : name.Trim();
        }

        /// <summary>
        /// Writes every candidate that Inspect left on a Pending entry. All inserts share one try
        /// block, so the first failure stops the remaining entries and is only logged.
        /// </summary>
        internal static void Commit(DataContext db, System.Collections.Generic.List<clsAuditLog.Pending> pending)
        {
            List<clsAuditLog.Pending> books = pending.Where(p => p.Book != null).ToList();
            if (books.Count == 0) return;
            try
            {
                EnsureTable();
                foreach (clsAuditLog.Pending p in books)
                {
                    Candidate c = p.Book;
                    List<object> args = new List<object>();
                    // Turns each value into a positional placeholder for ExecuteCommand, or into
                    // the literal NULL without using a slot. For example, arg(null) gives "NULL",
                    // then arg(5) gives "{0}" and the next arg gives "{1}". The placeholders in
                    // the SQL text must keep the order in which they were handed out.
                    Func<object, string> arg = delegate(object v)
                    {
                        if (v == null) return "NULL";
                        args.Add(v);
                        return "{" + (args.Count - 1).ToString(CultureInfo.InvariantCulture) + "}";
                    };
                    // A stored name is preferred. When it is empty, the COALESCE falls back to the
                    // customer's current name in TblCustomer, looked up by PartyID.
                    string fallback = string.IsNullOrEmpty(c.PartyName) ? null : Cut(c.PartyName, 200);
                    string partyName = c.PartyID > 0
                        ? "COALESCE(" + arg(fallback) +
                          ", (SELECT TOP 1 [CustomerName] FROM [dbo].[TblCustomer] WHERE [CustomerID] = " + arg(c.PartyID) + "))"
                        : arg(fallback);
                    // An account document's amount is summed from its TblAccountDetails Debit
                    // values by the database at insert time. Other groups use the captured Amount.
                    string docAmount = c.Group == GroupAccount
                        ? "(SELECT SUM([Debit]) FROM [dbo].[TblAccountDetails] WHERE [AccountID] = " + arg(c.RecordID) + ")"
                        : arg(c.Amount);
                    // The 18 values below follow the column order of InsertHead. partyName and
                    // docAmount were built above, so their placeholders already have lower indexes
                    // than the others.
                    string sql =
                        InsertHead + "(" +
                        string.Join(", ", new string[]
                        {
                            arg(clsPublic.shortUserID), arg(Cut(clsAuditLog.CurrentUserNameForLog, 100)),
                            arg(Cut(Environment.MachineName, 100)), arg(c.Kind), arg(c.Group), arg(c.DocKind),
                            arg(p.Meta.Table.TableName), arg(c.RecordID), arg(c.Replaced),
                            arg(c.DocNumber), arg(c.DocDate), arg(c.PartyID > 0 ? c.PartyID : (object)null),
                            partyName, docAmount, arg(c.AmountAfter),
                            arg(string.IsNullOrEmpty(c.Summary) ? null : c.Summary),
                            arg(Cut(clsAuditLog.CurrentFormTitle, 200)), arg(p.Batch)
                        }) + ")";
                    db.ExecuteCommand(sql, args.ToArray());
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ثبت در دفتر اصلاحات");
            }
        }

        /// <summary>
        /// Shortens text to exactly max characters, with an ellipsis as the last one. For example,
        /// Cut("abcdef", 4) gives "abc…". Null stays null.
        /// </summary>
        private static string Cut(string s, int max)
        {
            if (s == null) return null;
            return s.Length > max ? s.Substring(0, max - 1) + "…" : s;
        }

        /// <summary>
        /// Records a restore inside the caller's connection and transaction, so the entry is kept
        /// or rolled back together with the restore. Unknown tables and keys that are not numbers
        /// are ignored, and errors are logged rather than thrown.
        /// </summary>
        internal static void RecordRestore(SqlConnection con, SqlTransaction tx, AuditLogRow item, string batch)
        {
            byte group = GroupOf(item.TableName);
            long id;
            if (group == 0 || !long.TryParse(item.RecordKey, NumberStyles.Integer, CultureInfo.InvariantCulture, out id)) return;
            try
            {
                // EnsureTable uses its own connection outside the caller's transaction, so the
                // table can exist before this insert joins that transaction.
                EnsureTable();
                InsertRestore(con, tx, item, group, id, batch);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ثبت بازیابی در دفتر اصلاحات");
            }
        }

        /// <summary>
        /// Uses INSERT ... SELECT from the restored row itself, so nothing is written if the row is
        /// missing, or if it is an automatic account document. head fills the ten columns from
        /// DocGroup to Amount in the INSERT's order. The default branch covers the serial group,
        /// which has no amount.
        /// </summary>
        private static void InsertRestore(
            SqlConnection con, SqlTransaction tx, AuditLogRow item, byte group, long id, string batch)
        {
            string head, mid;
            switch (group)
            {
                case GroupInvoice:
                    head = "1, i.[InvoiceType], @t, i.[InvoiceID], 0, i.[DocumentNumber], i.[InvoiceDate], i.[CustomerID], COALESCE(NULLIF(LTRIM(RTRIM(i.[CustomerName])), N''), cu.[CustomerName]), i.[TotalAmount]";
                    mid = "FROM [dbo].[TblInvoice] i LEFT JOIN [dbo].[TblCustomer] cu ON cu.[CustomerID] = i.[CustomerID] WHERE i.[InvoiceID] = @id";
                    break;
                case GroupAccount:
                    head = "2, a.[AccountType], @t, a.[AccountID], 0, a.[DocumentNumber], a.[AccountDate], a.[CustomerID], cu.[CustomerName], (SELECT SUM(d.[Debit]) FROM [dbo].[TblAccountDetails] d WHERE d.[AccountID] = a.[AccountID])";
                    mid = "FROM [dbo].[TblAccount] a LEFT JOIN [dbo].[TblCustomer] cu ON cu.[CustomerID] = a.[CustomerID] WHERE a.[AccountID] = @id AND a.[Automatic] = 0";
                    break;
                default:
                    head = "3, s.[OperationTypeID], @t, s.[SerialMainID], 0, s.[DocumentNumber], s.[OperationDate], s.[CustomerID], COALESCE(NULLIF(LTRIM(RTRIM(s.[CustomerName])), N''), cu.[CustomerName]), NULL";
                    mid = "FROM [dbo].[TblSerialMain] s LEFT JOIN [dbo].[TblCustomer] cu ON cu.[CustomerID] = s.[CustomerID] WHERE s.[SerialMainID] = @id";
                    break;
            }

            string sql =
                "INSERT INTO [dbo].[TblChangeBook] ([UserID], [UserName], [Computer], [Kind], [DocGroup], [DocKind], [TableName], [RecordID], [Replaced], [DocNumber], [DocDate], [PartyID], [PartyName], [Amount], [Summary], [FormTitle], [BatchID]) " +
                "SELECT @u, @un, @c, @k, " + head + ", @sum, @form, @b " + mid;
            using (SqlCommand cmd = new SqlCommand(sql, con, tx))
            {
                cmd.Parameters.AddWithValue("@u", clsPublic.shortUserID);
                cmd.Parameters.AddWithValue("@un", (object)clsAuditLog.CurrentUserNameForLog ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@c", Environment.MachineName);
                cmd.Parameters.AddWithValue("@k", KindRestore);
                cmd.Parameters.AddWithValue("@t", item.TableName);
                cmd.Parameters.AddWithValue("@id", id);
                // The summary names who deleted the record and when, using the audit row's time as
                // a Persian date plus hours and minutes.
                cmd.Parameters.AddWithValue("@sum", "حذف‌شده توسط " + item.UserName + " در " + clsPublic.ConvertEnglishDateToPersianDate(item.LogTime) + " " + item.LogTime.ToString("HH:mm", CultureInfo.InvariantCulture) + " بازیابی شد");
                cmd.Parameters.AddWithValue("@form", (object)Cut(clsAuditLog.CurrentFormTitle, 200) ?? DBNull.Value);
                cmd.Parameters.AddWithValue("@b", (object)batch ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes one check-edit entry. The party name is found through the chain check, account
        /// row, account and customer. NULLIF turns the empty strings passed for a missing user
        /// name, summary, reason or form title into NULL. date.Date drops the time, and the amount
        /// is cast to decimal for the DECIMAL(19,2) column. Errors are logged only.
        /// </summary>
        internal static void RecordCheckEdit(DataContext db, long checkId, long number, DateTime date, long amount, string summary, string reason)
        {
            try
            {
                EnsureTable();
                db.ExecuteCommand(
                    "INSERT INTO [dbo].[TblChangeBook] ([UserID], [UserName], [Computer], [Kind], [DocGroup], [TableName], [RecordID], [DocNumber], [DocDate], [PartyName], [Amount], [Summary], [Reason], [FormTitle]) VALUES ({0}, NULLIF({1}, N''), {2}, {3}, {4}, N'dbo.TblCheck', {5}, {6}, {7}, (SELECT TOP 1 cu.[CustomerName] FROM [dbo].[TblCheck] c JOIN [dbo].[TblAccountDetails] d ON d.[AccountDetailsID] = c.[AccountDetailsID]  JOIN [dbo].[TblAccount] a ON a.[AccountID] = d.[AccountID] JOIN [dbo].[TblCustomer] cu ON cu.[CustomerID] = a.[CustomerID] WHERE c.[CheckID] = {5}), {8}, {9}, NULLIF({10}, N''), NULLIF({11}, N''))",
                    clsPublic.shortUserID, clsAuditLog.CurrentUserNameForLog ?? "", Environment.MachineName,
                    KindCheckEdit, GroupCheck, checkId, number, date.Date, (decimal)amount, summary ?? "", reason ?? "", Cut(clsAuditLog.CurrentFormTitle, 200) ?? "");
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ثبت اصلاح چک در دفتر اصلاحات");
            }
        }

        /// <summary>
        /// فیلتر نمایش دفتر اصلاحات.
        /// </summary>
        public sealed class Filter
        {
            /// <summary>
            /// From and To are whole days. Read widens To by one day and uses it as an exclusive
            /// bound, so From equal to To covers that single day.
            /// </summary>
            public DateTime From;
            public DateTime To;
            /// <summary>
            /// A value of 0 or less means all users.
            /// </summary>
            public short UserID;
            public string Kind;           // "" = همه
            public DocFilter Docs;
            public bool OnlyRestorable;   // فقط حذف‌هایی که بازیابی نشده
            public string Text;
            public int MaxRows = 5000;    // حفاظ برای بازه‌های خیلی بزرگ
        }

        /// <summary>
        /// These values are mapped to DocGroup and DocKind conditions in Read. Accounting means
        /// group 2 without kinds 8, 9 and 14 to 17, and Checks means group 4 plus group 2 kinds 14
        /// to 17.
        /// </summary>
        public enum DocFilter
        {
            All = 0,
            Invoices = 1,
            PayReceipt = 2,     // دریافت و پرداخت
            Accounting = 3,     // حسابداری به‌جز دریافت، پرداخت و عملیات چک
            Checks = 4,         // چک و عملیات چک
            Serial = 5,
        }

        public static readonly string[] Kinds = { KindEdit, KindDelete, KindRestore, KindCheckEdit };

        /// <summary>
        /// Listed in the same order as the DocFilter values, so entry n is the title for value n.
        /// </summary>
        public static readonly string[] DocFilterTitles =
            { "همه اسناد", "فاکتورها", "دریافت و پرداخت", "اسناد حسابداری", "چک‌ها و عملیات چک", "اسناد سریال" };

        /// <summary>
        /// Maps entity member names to display labels for InPlaceSummary. Several date and type
        /// members share one label, and only members listed here are reported.
        /// </summary>
        private static readonly Dictionary<string, string> labels =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "DocumentNumber", "شماره سند" },
                { "InvoiceDate", "تاریخ" }, { "AccountDate", "تاریخ" }, { "OperationDate", "تاریخ" },
                { "CustomerID", "طرف حساب" }, { "CustomerName", "نام طرف حساب" },
                { "InvoiceType", "نوع فاکتور" }, { "AccountType", "نوع سند" }, { "OperationTypeID", "نوع سند" },
                { "TotalAmount", "مبلغ کل" }, { "DiscountAmount", "تخفیف" }, { "DiscountPercent", "درصد تخفیف" },
                { "Transfer", "هزینه حمل" }, { "PrePay", "پیش‌پرداخت" }, { "Description", "شرح" },
                { "BillNumber", "شماره فیش / قبض" }, { "StoreID", "دفتر فروش" },
                { "DeliveryDate", "تاریخ تحویل" },
            };

        /// <summary>
        /// Declared after the fields above it, but it is only read inside EnsureTable at run time,
        /// so it is already initialized when used.
        /// </summary>
        private static readonly object ensureLock = new object();

        /// <summary>
        /// Runs the shared SELECT with conditions added one by one, newest entries first, and
        /// returns at most MaxRows rows. Values supplied by the user go through parameters, and
        /// only constants are concatenated into the text.
        /// </summary>
        public static List<ChangeBookRow> Read(Filter filter)
        {
            EnsureTable();
            List<ChangeBookRow> rows = new List<ChangeBookRow>();
            StringBuilder sql = new StringBuilder(
                SelectSql + "WHERE c.[ChangeTime] >= @from AND c.[ChangeTime] < @to");

            // Reading outside any ambient transaction keeps this query from taking part in it.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = con;
                cmd.Parameters.Add("@max", SqlDbType.Int).Value = filter.MaxRows;
                cmd.Parameters.Add("@from", SqlDbType.DateTime).Value = filter.From.Date;
                cmd.Parameters.Add("@to", SqlDbType.DateTime).Value = filter.To.Date.AddDays(1);
                if (filter.UserID > 0)
                {
                    sql.Append(" AND c.[UserID] = @user");
                    cmd.Parameters.Add("@user", SqlDbType.SmallInt).Value = filter.UserID;
                }
                if (!string.IsNullOrEmpty(filter.Kind))
                {
                    sql.Append(" AND c.[Kind] = @kind");
                    cmd.Parameters.Add("@kind", SqlDbType.NVarChar, 30).Value = filter.Kind;
                }
                // This keeps deletes for which the rs OUTER APPLY found no later restore.
                if (filter.OnlyRestorable) sql.Append(" AND c.[Kind] = N'" + KindDelete + "' AND rs.[ChangeTime] IS NULL");
                switch (filter.Docs)
                {
                    case DocFilter.Invoices:
                        sql.Append(" AND c.[DocGroup] = 1");
                        break;
                    case DocFilter.PayReceipt:
                        sql.Append(" AND c.[DocGroup] = 2 AND c.[DocKind] IN (" + AccDaryaft + ", " + AccPardakht + ")");
                        break;
                    case DocFilter.Accounting:
                        sql.Append(" AND c.[DocGroup] = 2 AND c.[DocKind] NOT IN (" + AccDaryaft + ", " + AccPardakht +
                                   ") AND c.[DocKind] NOT BETWEEN " + AccCheckFirst + " AND " + AccCheckLast);
                        break;
                    case DocFilter.Checks:
                        sql.Append(" AND (c.[DocGroup] = 4 OR (c.[DocGroup] = 2 AND c.[DocKind] BETWEEN " + AccCheckFirst + " AND " + AccCheckLast + "))");
                        break;
                    case DocFilter.Serial:
                        sql.Append(" AND c.[DocGroup] = 3");
                        break;
                    // DocFilter.All هیچ شرطی لازم ندارد.
                }
                if (!string.IsNullOrWhiteSpace(filter.Text))
                {
                    // Matches free text against five text columns. If the text is a whole number
                    // after digit normalization, it also matches DocNumber or RecordID exactly.
                    string t = filter.Text.Trim();
                    sql.Append(" AND (c.[PartyName] LIKE @text OR c.[Summary] LIKE @text OR c.[Reason] LIKE @text OR c.[FormTitle] LIKE @text OR c.[UserName] LIKE @text");
                    long number;
                    if (long.TryParse(clsProductCustomization.NormalizeDigits(t), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    {
                        // شماره سند یا شناسه ردیف سند
                        sql.Append(" OR c.[DocNumber] = @number OR c.[RecordID] = @number");
                        cmd.Parameters.Add("@number", SqlDbType.BigInt).Value = number;
                    }
                    sql.Append(")");
                    // Wildcards are escaped so they match literally, with "[" replaced first so
                    // that the brackets added for "%" and "_" are not escaped again. For example,
                    // "50%" becomes "%50[%]%".
                    cmd.Parameters.Add("@text", SqlDbType.NVarChar, 210).Value = "%" + t.Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%";
                }
                sql.Append(" ORDER BY c.[ChangeID] DESC");

                cmd.CommandText = sql.ToString();
                con.Open();
                // The reader indexes follow the column order of SelectSql. Column 15 is the
                // COALESCE of AmountAfter with the replacement's amount, and columns 20 to 22 come
                // from the two OUTER APPLY blocks.
                using (SqlDataReader rd = cmd.ExecuteReader())
                    while (rd.Read())
                        rows.Add(new ChangeBookRow
                        {
                            ChangeID = rd.GetInt64(0),
                            ChangeTime = rd.GetDateTime(1),
                            UserID = rd.GetInt16(2),
                            UserName = rd.IsDBNull(3) ? "" : rd.GetString(3),
                            Computer = rd.IsDBNull(4) ? "" : rd.GetString(4),
                            Kind = rd.GetString(5),
                            DocGroup = rd.GetByte(6),
                            DocKind = rd.IsDBNull(7) ? (int?)null : rd.GetInt32(7),
                            TableName = rd.IsDBNull(8) ? "" : rd.GetString(8),
                            RecordID = rd.GetInt64(9),
                            Replaced = rd.GetBoolean(10),
                            DocNumber = rd.IsDBNull(11) ? (long?)null : rd.GetInt64(11),
                            DocDate = rd.IsDBNull(12) ? (DateTime?)null : rd.GetDateTime(12),
                            PartyName = rd.IsDBNull(13) ? "" : rd.GetString(13).Trim(),
                            Amount = rd.IsDBNull(14) ? (decimal?)null : rd.GetDecimal(14),
                            AmountAfter = rd.IsDBNull(15) ? (decimal?)null : rd.GetDecimal(15),
                            Summary = rd.IsDBNull(16) ? "" : rd.GetString(16),
                            Reason = rd.IsDBNull(17) ? "" : rd.GetString(17),
                            FormTitle = rd.IsDBNull(18) ? "" : rd.GetString(18),
                            BatchID = rd.IsDBNull(19) ? "" : rd.GetString(19),
                            NewID = rd.IsDBNull(20) ? (long?)null : rd.GetInt64(20),
                            RestoredTime = rd.IsDBNull(21) ? (DateTime?)null : rd.GetDateTime(21),
                            RestoredBy = rd.IsDBNull(22) ? "" : rd.GetString(22),
                        });
            }
            return rows;
        }

        public static AuditLogRow FindDeleteLog(ChangeBookRow row)
        {
            // Finds the audit delete entry for a book row by batch, table name and record ID, with
            // the ID formatted as invariant text.
            return clsAuditLog.FindDelete(row.BatchID, row.TableName, row.RecordID.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Builds detail text for one book row. A check edit shows its summary and reason. An
        /// in-place edit shows only its summary. A restore shows its summary and then the current
        /// content. A replaced edit compares the old row with its replacement. A delete with a
        /// stored summary shows that summary, and any other delete shows the row's content. On
        /// error the message is logged and appended, so some text is always returned.
        /// </summary>
        public static string Describe(ChangeBookRow r)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                if (r.Kind == KindCheckEdit)
                {
                    // Separators of the form "  |  " inside a check-edit summary are turned into
                    // line breaks.
                    sb.AppendLine("تغییرات: " + r.Summary.Replace("  |  ", "\n"));
                    if (r.Reason.Length > 0) sb.AppendLine("علت اصلاح: " + r.Reason);
                    return sb.ToString();
                }
                if (r.Kind == KindRestore || (r.Kind == KindEdit && !r.Replaced))
                {
                    sb.AppendLine(r.Summary);
                    if (r.Kind == KindEdit) return sb.ToString();
                }

                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
                {
                    con.Open();
                    if (r.Kind == KindEdit && r.Replaced)
                    {
                        // With no NewID the replacement was not found, so only the old version's
                        // content is shown.
                        if (r.NewID == null)
                        {
                            sb.AppendLine("نسخه اصلاح‌شده (با همان شماره) پیدا نشد؛ شاید بعدا حذف شده است. محتوای نسخه قبلی:");
                            sb.AppendLine();
                            AppendContent(con, r.DocGroup, r.RecordID, sb);
                        }
                        else Compare(con, r.DocGroup, r.RecordID, r.NewID.Value, sb);
                    }
                    else
                    {
                        if (r.Kind == KindDelete && r.Summary.Length > 0)
                        {
                            sb.AppendLine("سند از دیتابیس حذف شد؛ مشخصات بایگانی‌شده:");
                            sb.AppendLine(r.Summary);
                            return sb.ToString();
                        }
                        sb.AppendLine(r.Kind == KindDelete ? "محتوای سند حذف‌شده:" : "محتوای سند:");
                        AppendContent(con, r.DocGroup, r.RecordID, sb);
                    }
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "جزئیات دفتر اصلاحات");
                sb.AppendLine("جزئیات خوانده نشد: " + ex.Message);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Appends the header fields, then the rows, then the checks, each block only if it is not
        /// empty. Checks are read only for account documents.
        /// </summary>
        private static void AppendContent(SqlConnection con, byte group, long id, StringBuilder sb)
        {
            foreach (KeyValuePair<string, string> h in Header(con, group, id))
                sb.AppendLine(h.Key + ": " + h.Value);
            List<Line> lines = Lines(con, group, id);
            if (lines.Count > 0)
            {
                sb.AppendLine();
                sb.AppendLine("ردیف‌ها:");
                foreach (Line l in lines) sb.AppendLine("• " + LineText(group, l));
            }
            List<Line> checks = group == GroupAccount ? Checks(con, id) : new List<Line>();
            if (checks.Count > 0)
            {
                sb.AppendLine();
                sb.AppendLine("چک‌ها:");
                foreach (Line l in checks) sb.AppendLine("• " + CheckText(l));
            }
        }

        /// <summary>
        /// Pairs header fields by label. A field missing on the new side counts as changed to
        /// empty, and a field only on the new side is listed as added. Rows and, for account
        /// documents, checks are then compared by CompareLines.
        /// </summary>
        private static void Compare(SqlConnection con, byte group, long oldId, long newId, StringBuilder sb)
        {
            List<KeyValuePair<string, string>> before = Header(con, group, oldId);
            List<KeyValuePair<string, string>> after = Header(con, group, newId);
            int count = 0;
            sb.AppendLine("تغییرات سربرگ:");
            foreach (KeyValuePair<string, string> b in before)
            {
                string value = after.Where(x => x.Key == b.Key).Select(x => x.Value).FirstOrDefault() ?? "";
                if (value == b.Value) continue;
                count++;
                sb.AppendLine("• " + b.Key + ": " + (b.Value.Length == 0 ? "(خالی)" : b.Value) + " ← " + (value.Length == 0 ? "(خالی)" : value));
            }
            foreach (KeyValuePair<string, string> added in after.Where(x => before.All(b => b.Key != x.Key)))
            {
                count++;
                sb.AppendLine("• " + added.Key + ": (خالی) ← " + added.Value);
            }
            if (count == 0) sb.AppendLine("• بدون تغییر");

            sb.AppendLine();
            sb.AppendLine("تغییرات ردیف‌ها:");
            // The delegate ignores the group that CompareLines passes for checks, because
            // CheckText needs only the line.
            int changes = CompareLines(group, Lines(con, group, oldId), Lines(con, group, newId), sb, delegate(byte g, Line l) { return LineText(g, l); });
            if (group == GroupAccount)
                changes += CompareLines(group, Checks(con, oldId), Checks(con, newId), sb,
                    delegate(byte g, Line l) { return CheckText(l); }, "چک");
            if (changes == 0) sb.AppendLine("• بدون تغییر");
        }

        /// <summary>
        /// ردیف‌های دو نسخه با کلید نام ردیف مقایسه می‌شوند؛ ردیف‌های همنام
        /// پیش از مقایسه روی هم جمع می‌شوند.
        /// </summary>
        private static int CompareLines(byte group, List<Line> oldLines, List<Line> newLines, StringBuilder sb, Func<byte, Line, string> text, string prefix = null)
        {
            // fold merges lines that share a name by adding A and C, keeping the last B and the
            // first Extra. For example, two rows of one product with quantities 2 and 3 become one
            // row with quantity 5, so splitting or reordering rows is not reported as a change.
            Func<List<Line>, Dictionary<string, Line>> fold = delegate(List<Line> list)
            {
                Dictionary<string, Line> map = new Dictionary<string, Line>();
                foreach (Line l in list)
                {
                    Line sum;
                    if (!map.TryGetValue(l.Name, out sum)) map[l.Name] = sum = new Line { Name = l.Name, Extra = l.Extra };
                    sum.A += l.A; sum.B = l.B; sum.C += l.C;
                }
                return map;
            };
            Dictionary<string, Line> before = fold(oldLines);
            Dictionary<string, Line> after = fold(newLines);

            string tag = prefix == null ? "" : prefix + " ";
            int count = 0;
            foreach (Line oldLine in before.Values)
            {
                Line newLine;
                // A name found only on the old side is reported as removed, and one found only on
                // the new side as added. In both cases the full line text is shown.
                if (!after.TryGetValue(oldLine.Name, out newLine)) { sb.AppendLine("• " + tag + "حذف شد: " + text(group, oldLine)); count++; continue; }
                string change = LineChange(group, prefix != null, oldLine, newLine);
                if (change.Length > 0) { sb.AppendLine("• " + tag + "تغییر: " + oldLine.Name + " — " + change); count++; }
            }
            foreach (Line added in after.Values.Where(x => !before.ContainsKey(x.Name)))
            { sb.AppendLine("• " + tag + "اضافه شد: " + text(group, added)); count++; }
            return count;
        }

        /// <summary>
        /// Compares only the fields that carry meaning for the source: amount and Extra for checks,
        /// quantity, unit price and total for invoices, and debit and credit for account rows.
        /// </summary>
        private static string LineChange(byte group, bool check, Line b, Line a)
        {
            List<string> parts = new List<string>();
            Action<string, decimal, decimal> add = delegate(string label, decimal x, decimal y)
            {
                if (x != y) parts.Add(label + " " + Money(x) + " ← " + Money(y));
            };
            if (check)
            {
                add("مبلغ", b.A, a.A);
                if (b.Extra != a.Extra) parts.Add(b.Extra + " ← " + a.Extra);
            }
            else if (group == GroupInvoice)
            {
                add("تعداد", b.A, a.A); add("فی", b.B, a.B); add("مبلغ", b.C, a.C);
            }
            else
            {
                add("بدهکار", b.A, a.A); add("بستانکار", b.C, a.C);
            }
            return string.Join("، ", parts);
        }

        /// <summary>
        /// Account rows print only the debit or credit that is not zero. Other groups print
        /// quantity only when it is not zero.
        /// </summary>
        private static string LineText(byte group, Line l)
        {
            if (group == GroupInvoice) return l.Name + " — تعداد " + Money(l.A) + " × فی " + Money(l.B) + " = " + Money(l.C);
            if (group == GroupAccount) return l.Name + (l.A != 0 ? " — بدهکار " + Money(l.A) : "") + (l.C != 0 ? " — بستانکار " + Money(l.C) : "");
            return l.Name + (l.A != 0 ? " — تعداد " + Money(l.A) : "");
        }

        private static string CheckText(Line l)
        {
            return "شماره " + l.Name + " — مبلغ " + Money(l.A) + (string.IsNullOrEmpty(l.Extra) ? "" : " — " + l.Extra);
        }

        internal static string Money(decimal value)
        {
            // All amounts in the detail text use one shared number format.
            return clsNumberDisplay.Format(value);
        }

        /// <summary>
        /// Reads one document's header as label and value pairs in column order. An empty list
        /// means the row does not exist. Empty and "0" values are skipped, except TotalAmount, so a
        /// field cleared to zero drops out and shows up in Compare as changed to empty.
        /// </summary>
        private static List<KeyValuePair<string, string>> Header(SqlConnection con, byte group, long id)
        {
            string sql;
            if (group == GroupInvoice)
                sql = "SELECT i.[DocumentNumber], i.[InvoiceDate], COALESCE(NULLIF(LTRIM(RTRIM(i.[CustomerName])), N''), cu.[CustomerName]) AS [Party], i.[TotalAmount], i.[DiscountAmount], i.[Transfer], i.[PrePay], i.[Description]" +
                      " FROM [dbo].[TblInvoice] i LEFT JOIN [dbo].[TblCustomer] cu ON cu.[CustomerID] = i.[CustomerID] WHERE i.[InvoiceID] = @id";
            else if (group == GroupAccount)
                sql = "SELECT a.[DocumentNumber], a.[AccountDate], cu.[CustomerName] AS [Party], (SELECT SUM(d.[Debit]) FROM [dbo].[TblAccountDetails] d WHERE d.[AccountID] = a.[AccountID]) AS [TotalAmount], a.[BillNumber], a.[Description]" +
                      " FROM [dbo].[TblAccount] a LEFT JOIN [dbo].[TblCustomer] cu ON cu.[CustomerID] = a.[CustomerID] WHERE a.[AccountID] = @id";
            else
                sql = "SELECT s.[DocumentNumber], s.[OperationDate], COALESCE(NULLIF(LTRIM(RTRIM(s.[CustomerName])), N''), cu.[CustomerName]) AS [Party], s.[Description]" +
                      " FROM [dbo].[TblSerialMain] s LEFT JOIN [dbo].[TblCustomer] cu ON cu.[CustomerID] = s.[CustomerID] WHERE s.[SerialMainID] = @id";

            // This local dictionary hides the class-level labels. Every column alias in the three
            // queries above must be a key here, or the lookup below throws.
            Dictionary<string, string> labels = new Dictionary<string, string>
                { { "DocumentNumber", "شماره سند" }, { "InvoiceDate", "تاریخ" }, { "AccountDate", "تاریخ" }, { "OperationDate", "تاریخ" },
                  { "Party", "طرف حساب" }, { "TotalAmount", "مبلغ" }, { "DiscountAmount", "تخفیف" }, { "Transfer", "هزینه حمل" },
                  { "PrePay", "پیش‌پرداخت" }, { "BillNumber", "شماره فیش / قبض" }, { "Description", "شرح" } };

            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                cmd.Parameters.AddWithValue("@id", id);
                using (SqlDataReader rd = cmd.ExecuteReader())
                {
                    if (!rd.Read()) return result;
                    for (int i = 0; i < rd.FieldCount; i++)
                    {
                        object v = rd.IsDBNull(i) ? null : rd.GetValue(i);
                        // Decimals use Money. Other values, dates included, go through
                        // clsAuditLog.Format.
                        string s = v is decimal ? Money((decimal)v) : clsAuditLog.Format(v);
                        if ((s.Length == 0 || s == "0") && rd.GetName(i) != "TotalAmount") continue;
                        result.Add(new KeyValuePair<string, string>(labels[rd.GetName(i)], s));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The meaning of A, B and C depends on the source. Invoice rows use them for quantity,
        /// unit price and total. Account rows hold debit in A and credit in C with B zero. Checks
        /// use only A for the amount. Extra holds the row description or the due date and bank text
        /// of a check.
        /// </summary>
        private sealed class Line
        {
            public string Name;
            public decimal A, B, C;
            public string Extra;
        }

        /// <summary>
        /// Rows keep their stored order, and a missing product or customer name falls back to a
        /// fixed word plus the ID. Serial documents have no rows here and give an empty list.
        /// </summary>
        private static List<Line> Lines(SqlConnection con, byte group, long id)
        {
            string sql;
            if (group == GroupInvoice)
                sql = "SELECT COALESCE(p.[ProductName], N'کالای ' + CAST(d.[ProductID] AS NVARCHAR(20))), d.[Quantity], d.[UnitPrice], d.[TotalAmount], d.[RowDescription]" +
                      " FROM [dbo].[TblInvoiceDetails] d LEFT JOIN [dbo].[TblProduct] p ON p.[ProductID] = d.[ProductID] WHERE d.[InvoiceID] = @id ORDER BY d.[InvoiceDetailsID]";
            else if (group == GroupAccount)
                sql = "SELECT COALESCE(cu.[CustomerName], N'حساب ' + CAST(d.[CustomerID] AS NVARCHAR(20))), d.[Debit], 0, d.[Creditor], d.[RowDescription]" +
                      " FROM [dbo].[TblAccountDetails] d LEFT JOIN [dbo].[TblCustomer] cu ON cu.[CustomerID] = d.[CustomerID] WHERE d.[AccountID] = @id ORDER BY d.[RowIndex], d.[AccountDetailsID]";
            else
                return new List<Line>();

            List<Line> result = new List<Line>();
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                cmd.Parameters.AddWithValue("@id", id);
                using (SqlDataReader rd = cmd.ExecuteReader())
                    while (rd.Read())
                        result.Add(new Line
                        {
                            Name = rd.IsDBNull(0) ? "" : rd.GetString(0).Trim(),
                            A = rd.IsDBNull(1) ? 0 : Convert.ToDecimal(rd.GetValue(1), CultureInfo.InvariantCulture),
                            B = rd.IsDBNull(2) ? 0 : Convert.ToDecimal(rd.GetValue(2), CultureInfo.InvariantCulture),
                            C = rd.IsDBNull(3) ? 0 : Convert.ToDecimal(rd.GetValue(3), CultureInfo.InvariantCulture),
                            Extra = rd.IsDBNull(4) ? "" : rd.GetString(4).Trim(),
                        });
            }
            return result;
        }

        /// <summary>
        /// Lists the checks on any row of the account document, in CheckID order. Name is the check
        /// number, and Extra combines the formatted due date with the bank name when one is
        /// present.
        /// </summary>
        private static List<Line> Checks(SqlConnection con, long accountId)
        {
            List<Line> result = new List<Line>();
            using (SqlCommand cmd = new SqlCommand(
                "SELECT c.[CheckNumber], c.[Amount], c.[CheckDate], b.[BankName] FROM [dbo].[TblCheck] c JOIN [dbo].[TblAccountDetails] d ON d.[AccountDetailsID] = c.[AccountDetailsID] LEFT JOIN [dbo].[TblBank] b ON b.[BankId] = c.[BankId] WHERE d.[AccountID] = @id ORDER BY c.[CheckID]", con))
            {
                cmd.Parameters.AddWithValue("@id", accountId);
                using (SqlDataReader rd = cmd.ExecuteReader())
                    while (rd.Read())
                        result.Add(new Line
                        {
                            Name = rd.IsDBNull(0) ? "" : Convert.ToString(rd.GetValue(0), CultureInfo.InvariantCulture),
                            A = rd.IsDBNull(1) ? 0 : Convert.ToDecimal(rd.GetValue(1), CultureInfo.InvariantCulture),
                            Extra = "سررسید " + (rd.IsDBNull(2) ? "" : clsAuditLog.Format(rd.GetDateTime(2)))
                                  + (rd.IsDBNull(3) ? "" : " — " + rd.GetString(3).Trim()),
                        });
            }
            return result;
        }
    }
}
