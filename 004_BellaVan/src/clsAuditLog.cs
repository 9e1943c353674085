/*
 * Records activity in the TblAuditLog table and reads it back for display and restore. Capture
 * takes a LINQ to SQL DataContext's change set before SubmitChanges and turns each insert, update
 * and delete into a Pending item, archiving deleted rows as XML. Commit, called after a successful
 * submit with the same context, stores those archives through clsRecycleBin, hands the items to
 * clsChangeBook, then bulk-inserts the log rows. Write and WriteEntry log single events on their
 * own connection, outside any ambient transaction. EnsureTable creates or migrates the table once
 * per connection string before any read or write. Shared state is the ensured connection string, a
 * cached user name, a per-thread AsUser override and CurrentFormTitle. Write failures are sent to
 * clsErrorLog instead of being thrown, while the read methods let exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Transactions;

namespace BellaVan
{
    /// <summary>
    /// لاگ فعالیت کاربران: هر گاه در دیتابیس ردیفی اضافه، اصلاح یا حذف می‌شود،
    /// نام کاربر، دستگاه، نوع عملیات، جدول و وضعیت قبل و بعد آن ردیف در جدول TblAuditLog ثبت می‌شود.
    /// ثبت هر دسته از رویدادها از تنظیمات لاگ تبعیت می‌کند.
    /// </summary>
    internal static class clsAuditLog
    {
        #region نام عملیات

        /// <summary>
        /// These texts are stored as-is in the Action column and matched by plain equality. The SQL
        /// in FindDelete, ReadRestorable, Read and SelectColumns repeats the delete and restore
        /// texts as literals, so changing a value here means changing those queries too.
        /// </summary>
        public const string ActionInsert = "ثبت";
        public const string ActionUpdate = "اصلاح";
        public const string ActionDelete = "حذف";
        public const string ActionLogin = "ورود به برنامه";
        public const string ActionLogout = "خروج از برنامه";
        public const string ActionDenied = "دسترسی رد شد";
        public const string ActionSecurity = "تغییر دسترسی";
        public const string ActionOpen = "باز کردن فرم";
        public const string ActionRestore = "بازیابی";
        public const string ActionWarning = "هشدار";
        public const string ActionLogSetting = "تنظیم لاگ";

        /// <summary>حداکثر طول مقدار در فیلدهای جزئیات (مقادیر طولانی بریده می‌شوند تا جدول حجیم نشود).</summary>
        private const int MaxValueLength = 300;

        /// <summary>حداکثر طول کل جزئیات یک ردیف.</summary>
        private const int MaxDetailsLength = 8000;

        #endregion

        /// <summary>رشته اتصالی که جدول لاگ برای آن بررسی شده است.</summary>
        private static string ensuredFor;

        /// <summary>
        /// Guards the double-checked test on ensuredFor in EnsureTable, so only one thread runs the
        /// DDL at a time.
        /// </summary>
        private static readonly object ensureLock = new object();

        #region ایجاد جدول و ستون‌های جدید

        /// <summary>
        /// در دیتابیس‌های قدیمی، جدول لاگ و ستون‌های جدید آن را (در صورت نبود) می‌سازد.
        /// این کار بیرون از تراکنش جاری و برای هر رشته اتصال یک‌بار انجام می‌شود.
        /// </summary>
        internal static void EnsureTable()
        {
            // Fast path without the lock. Because the test compares with the current connection
            // string, switching to another database runs all the checks again for that database.
            if (ensuredFor == clsPublic.strConnectionString) return;
            lock (ensureLock)
            {
                // Checked again inside the lock, so that two threads which both passed the first
                // test do not both run the DDL.
                if (ensuredFor == clsPublic.strConnectionString) return;

                // جدول‌های قدیمی فاقد این ستون‌ها و شاخص‌ها هستند.
                string[] migrations = new[]
                {
                    "IF COL_LENGTH(N'dbo.TblAuditLog', N'BatchID') IS NULL " +
                    "ALTER TABLE [dbo].[TblAuditLog] " +
                    "ADD [BatchID] NVARCHAR(100) NULL, [RelatedLogID] BIGINT NULL, [RestoreKind] TINYINT NULL, " +
                    "[RestoreMember] NVARCHAR(100) NULL, [RestoreValue] NVARCHAR(50) NULL, " +
                    "[ArchiveID] BIGINT NULL",
                    "IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_TblAuditLog_Batch' " +
                    "AND object_id = OBJECT_ID(N'[dbo].[TblAuditLog]')) " +
                    "CREATE INDEX [IX_TblAuditLog_Batch] ON [dbo].[TblAuditLog] ([BatchID])",
                    "IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_TblAuditLog_Related' " +
                    "AND object_id = OBJECT_ID(N'[dbo].[TblAuditLog]')) " +
                    "CREATE INDEX [IX_TblAuditLog_Related] ON [dbo].[TblAuditLog] ([RelatedLogID])"
                };

                // Suppressing the ambient transaction lets the DDL commit on its own, so it is not
                // rolled back together with the caller's work.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
                {
                    con.Open();
                    // اگر جدول همزمان در جای دیگری ساخته شده باشد، خطای ایجاد نادیده گرفته می‌شود.
                    try
                    {
                        // Creates the table and its LogTime index only when the table is absent.
                        // LogTime defaults to GETDATE(), which is why no insert in this class
                        // supplies it.
                        using (var cmd = new SqlCommand(
                            "IF OBJECT_ID(N'[dbo].[TblAuditLog]', N'U') IS NULL BEGIN " +
                            "CREATE TABLE [dbo].[TblAuditLog] ( " +
                            "[LogID] BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblAuditLog] PRIMARY KEY, " +
                            "[LogTime] DATETIME NOT NULL CONSTRAINT [DF_TblAuditLog_LogTime] DEFAULT (GETDATE()), " +
                            "[UserID] SMALLINT NOT NULL, [UserName] NVARCHAR(100) NULL, [Computer] NVARCHAR(100) NULL, " +
                            "[Action] NVARCHAR(50) NOT NULL, [TableName] NVARCHAR(100) NULL, [TableTitle] NVARCHAR(100) NULL, " +
                            "[RecordKey] NVARCHAR(100) NULL, [FormTitle] NVARCHAR(200) NULL, [Details] NVARCHAR(MAX) NULL);" +
                            "CREATE INDEX [IX_TblAuditLog_LogTime] ON [dbo].[TblAuditLog] ([LogTime]);END", con))
                            cmd.ExecuteNonQuery();
                    }
                    catch (SqlException)
                    {
                        // After a failed create, the exception is swallowed only if the table now
                        // exists. If it still does not exist, the original error is rethrown.
                        using (var check = new SqlCommand(
                            "SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblAuditLog]', N'U') IS NULL THEN 0 ELSE 1 END", con))
                            if ((int)check.ExecuteScalar() == 0) throw;
                    }

                    // Each migration and each clsRecycleBin command is guarded by its own IF test,
                    // so running them again on an already migrated database changes nothing.
                    foreach (string sql in migrations.Concat(clsRecycleBin.EnsureCommands)) ExecuteIdempotent(con, sql);
                }

                // Set only after every step succeeded. If any step throws, the field stays
                // unchanged and the next call tries everything again.
                ensuredFor = clsPublic.strConnectionString;
            }
        }

        /// <summary>
        /// اجرای یک دستور DDL تکرارپذیر؛ در صورت خطا یک بار دیگر اجرا می‌شود.
        /// </summary>
        private static void ExecuteIdempotent(SqlConnection con, string sql)
        {
            // Exactly two tries: a SqlException on attempt 1 is swallowed and the loop repeats,
            // and one on attempt 2 is rethrown.
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    using (var cmd = new SqlCommand(sql, con)) cmd.ExecuteNonQuery();
                    return;
                }
                catch (SqlException)
                {
                    if (attempt >= 2) throw;
                }
            }
        }

        #endregion

        #region ثبت تغییر

        /// <summary>
        /// جدول‌های کاربران و تنظیمات که ثبت و اصلاح آن‌ها در دسته‌های قابل غیرفعال‌کردن قرار نمی‌گیرد.
        /// </summary>
        private static bool IsSensitiveTable(string tableName)
        {
            // Drops any schema prefix, so "dbo.TblUser" becomes "TblUser". A null name becomes "",
            // which never counts as sensitive.
            string t = (tableName ?? "").Split('.').Last();
            return t.Equals("TblUser", StringComparison.OrdinalIgnoreCase)
                || t.Equals("TblOption", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>دسته لاگ هر عملیات/جدول برای تنظیمات لاگ.</summary>
        internal static LogCategory CategoryOf(string action, string tableName)
        {
            // Maps each action to the setting that controls it. None means the event is not
            // governed by settings and is always written. Deletes, restores, warnings and access
            // events also fall through to None.
            if (action == ActionLogin || action == ActionLogout) return LogCategory.Login;
            if (action == ActionOpen) return LogCategory.OpenForm;
            // Example: an insert into "dbo.TblOption" returns None and is always logged, while an
            // insert into "TblInvoice" returns Insert and depends on the settings.
            if (action == ActionInsert || action == ActionUpdate)
                return IsSensitiveTable(tableName) ? LogCategory.None : (action == ActionInsert ? LogCategory.Insert : LogCategory.Update);
            // Matches actions that start with the first fragment, except those that also contain
            // the second fragment.
            if (action != null && action.StartsWith("ارسال", StringComparison.Ordinal)
                && action.IndexOf("مودیان", StringComparison.Ordinal) < 0) return LogCategory.Send;
            return LogCategory.None;
        }

        /// <summary>آیا این رویداد طبق تنظیمات لاگ ثبت می‌شود.</summary>
        private static bool ShouldWrite(string action, string tableName)
        {
            LogCategory cat = CategoryOf(action, tableName);
            // Events in category None are always written; any other category is written only when
            // clsLogSettings enables it.
            return cat == LogCategory.None || clsLogSettings.Enabled(cat);
        }

        /// <summary>ثبت یک رویداد در لاگ (خطای نوشتن روی لاگ هرگز عملیات اصلی را مختل نمی‌کند).</summary>
        public static void Write(string action, string tableTitle, string recordKey, string details)
        {
            // With no connection string (nothing configured yet), the call silently does nothing.
            if (string.IsNullOrEmpty(clsPublic.strConnectionString)) return;
            // A null table name is passed, so inserts and updates logged this way never get the
            // sensitive-table exemption and always follow the Insert and Update settings.
            if (!ShouldWrite(action, null)) return;
            try
            {
                // EnsureTable runs inside the try, so a failure to create the table is logged to
                // clsErrorLog instead of reaching the caller.
                EnsureTable();
                // The row commits independently of any caller transaction, so the entry survives
                // even if the caller's work is rolled back.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
                {
                    con.Open();
                    WriteRaw(con, null, new Entry { Action = action, TableTitle = tableTitle, RecordKey = recordKey, Details = details });
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ثبت لاگ سیستم"); }
        }

        /// <summary>
        /// ثبت یک رویداد با همه ستون‌ها — برای ورود/خروج، دسترسی و بازیابی. خطای نوشتن روی لاگ
        /// هرگز عملیات اصلی را مختل نمی‌کند.
        /// </summary>
        public static void WriteEntry(Entry entry)
        {
            if (string.IsNullOrEmpty(clsPublic.strConnectionString)) return;
            // Unlike Write, the entry's TableName is passed, so inserts and updates to TblUser or
            // TblOption are always written.
            if (!ShouldWrite(entry.Action, entry.TableName)) return;
            try
            {
                EnsureTable();
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
                {
                    con.Open();
                    WriteRaw(con, null, entry);
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ثبت لاگ سیستم"); }
        }

        /// <summary>
        /// ثبت هشدار نمایش داده‌شده به کاربر و جواب او در لاگ سیستم.
        /// برای مدیر (UserID=0) ثبت نمی‌شود.
        /// </summary>
        public static void WriteWarning(string caption, string text, string answer)
        {
            // User ID 0 (the manager) and any negative ID produce no warning entry.
            if (clsPublic.shortUserID <= 0) return;
            // A blank caption becomes a null TableTitle. The Details text joins the trimmed
            // message and the user's answer on separate lines.
            Write(ActionWarning,
                  string.IsNullOrWhiteSpace(caption) ? null : caption.Trim(),
                  null,
                  (text ?? "").Trim() + "\nجواب کاربر: " + answer);
        }

        /// <summary>نوشتن روی یک اتصال/تراکنش مشخص</summary>
        internal static void WriteRaw(SqlConnection con, SqlTransaction tx, Entry e)
        {
            // tx must be the transaction that is open on con, or null when none is open. The
            // @p0…@p14 parameters follow the order produced by Values.
            using (SqlCommand cmd = new SqlCommand(InsertSql, con, tx))
            {
                object[] v = Values(e);
                // Null values are sent as DBNull, because a parameter whose value is null would be
                // treated as not supplied.
                for (int i = 0; i < v.Length; i++) cmd.Parameters.AddWithValue("@p" + i, v[i] ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>شماره گروه نوشته‌ها: ذخیره‌سازی داخل یک تراکنش با شماره آن، وگرنه کلید تصادفی.</summary>
        internal static string NewBatch()
        {
            // Inside an ambient transaction, every entry written in that transaction gets the same
            // batch ID, built from machine, user and the transaction's local ID and cut to 100
            // characters. Outside a transaction, each call returns a new 32-character GUID.
            Transaction tx = Transaction.Current;
            return tx != null
                ? Cut(Environment.MachineName + "|" + LogUserId + "|" + tx.TransactionInformation.LocalIdentifier, 100)
                : Guid.NewGuid().ToString("N");
        }

        /// <summary>ترتیب مقادیر ستون‌های INSERT — مشترک در WriteRaw و Commit</summary>
        private static object[] Values(Entry e) => new object[]
        {
            LogUserId, Cut(LogUserName, 100), Cut(LogComputer, 100),
            Cut(e.Action, 50), Cut(e.TableName, 100), Cut(e.TableTitle, 100), Cut(e.RecordKey, 100),
            Cut(CurrentFormTitle, 200), Cut(e.Details, MaxDetailsLength),
            Cut(e.Batch, 100), e.RelatedLogID, e.RestoreKind, Cut(e.RestoreMember, 100), Cut(e.RestoreValue, 50), e.ArchiveID
        };

        /// <summary>
        /// نام کاربر فعلی برنامه.
        /// </summary>
        internal static string CurrentUserNameForLog => CurrentUserName();

        /// <summary>
        /// A positive AsUser override on this thread wins over the logged-in user.
        /// </summary>
        private static short LogUserId => asUserId > 0 ? asUserId : clsPublic.shortUserID;
        /// <summary>
        /// The override's name is looked up through clsAccess on every call; only the logged-in
        /// user's name is cached.
        /// </summary>
        private static string LogUserName => asUserId > 0 ? clsAccess.UserName(asUserId) : CurrentUserName();
        /// <summary>
        /// With no override, the entry records the local machine name.
        /// </summary>
        private static string LogComputer => asComputer ?? Environment.MachineName;

        // کاربر و دستگاه جایگزین برای لاگ‌های این رشته (AsUser).
        [ThreadStatic] private static short asUserId;
        /// <summary>
        /// Thread-static fields, so every thread has its own override. Threads that never call
        /// AsUser see 0 and null and log as the logged-in user.
        /// </summary>
        [ThreadStatic] private static string asComputer;

        /// <summary>
        /// Cache for CurrentUserName, keyed by user ID and shared across all threads. The starting
        /// value -1 forces a lookup on the first call.
        /// </summary>
        private static short userNameFor = -1;
        private static string userName = "";

        /// <summary>
        /// نام کاربر و دستگاهی که لاگ‌های این رشته به نام آن‌ها نوشته می‌شود.
        /// برگرداندهٔ آن را Dispose کنید تا نام کاربر/دستگاه قبلی دوباره به کار بیفتد.
        /// </summary>
        public static IDisposable AsUser(short userId, string computer)
        {
            // The previous values are saved, so nested AsUser scopes unwind correctly. Dispose
            // must run on the same thread, because the fields are thread-static.
            AsUserScope scope = new AsUserScope { PreviousUser = asUserId, PreviousComputer = asComputer };
            asUserId = userId;
            // A blank computer name is stored as null, which makes LogComputer fall back to the
            // machine name.
            asComputer = string.IsNullOrWhiteSpace(computer) ? null : computer.Trim();
            return scope;
        }

        /// <summary>بازگرداندن نام کاربر/دستگاه قبلی</summary>
        private sealed class AsUserScope : IDisposable
        {
            public short PreviousUser;
            public string PreviousComputer;
            /// <summary>
            /// Restores what AsUser replaced. Nested scopes must be disposed in reverse order, or
            /// an outer value is overwritten by an inner one.
            /// </summary>
            public void Dispose() { asUserId = PreviousUser; asComputer = PreviousComputer; }
        }

        private static string CurrentUserName()
        {
            short id = clsPublic.shortUserID;
            // The name is reloaded only when the logged-in ID changes. IDs of 0 or below map to an
            // empty name without a lookup.
            if (id != userNameFor)
            {
                userName = id > 0 ? clsAccess.UserName(id) : "";
                userNameFor = id;
            }
            return userName;
        }

        /// <summary>
        /// Shared by InsertSql and InsertHead; the column order must match the value order in
        /// Values exactly (15 columns).
        /// </summary>
        private const string Columns = "[UserID], [UserName], [Computer], [Action], [TableName], [TableTitle], " +
                                       "[RecordKey], [FormTitle], [Details], [BatchID], [RelatedLogID], " +
                                       "[RestoreKind], [RestoreMember], [RestoreValue], [ArchiveID]";

        /// <summary>
        /// Single-row insert used by WriteRaw; Commit uses InsertHead to build multi-row inserts
        /// instead.
        /// </summary>
        private const string InsertSql =
            "INSERT INTO [dbo].[TblAuditLog] (" + Columns + ") VALUES " +
            "(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14)";

        /// <summary>
        /// Commit appends one "(…)" group per row after this head.
        /// </summary>
        private const string InsertHead = "INSERT INTO [dbo].[TblAuditLog] (" + Columns + ") VALUES ";

        /// <summary>در هر دستور این تعداد ردیف لاگ با هم درج می‌شوند (۱۵ × ۱۰۰ = ۱۵۰۰ پارامتر، زیر سقف SQL Server)</summary>
        private const int RowsPerCommand = 100;

        #endregion

        #region خواندن لاگ

        /// <summary>وضعیت ستون Recycle: ۰ موجود، ۲ اصلاح شده، ۳ حذف شده.</summary>
        private static int RecycleState(object value)
        {
            // Normalizes the Recycle column to 0, 2 or 3. Null, DBNull and false give 0; true
            // gives 3. Numbers other than 2 and 3, such as 1, give 0, and values that cannot be
            // converted also give 0. Example: the string "2" converts to 2 and stays 2.
            if (value == null || value is DBNull) return 0;
            if (value is bool) return (bool)value ? 3 : 0;
            try
            {
                int n = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                return n == 3 ? 3 : n == 2 ? 2 : 0; // 3=حذف شده، 2=اصلاح شده/جایگزین‌شده
            }
            catch (Exception) { return 0; }
        }

        /// <summary>
        /// Display text for the three states produced by RecycleState.
        /// </summary>
        private static string RecycleText(int state) =>
            state == 3 ? "حذف شده"
            : state == 2 ? "اصلاح شده (با نسخه جدید جایگزین شد)"
            : "موجود";

        /// <summary>یک ردیف از کوئری لاگ</summary>
        private static AuditLogRow ReadRow(SqlDataReader rd)
        {
            // The ordinals follow SelectColumns: 0–16 come from the log row itself, and 17–18 are
            // the time and user of its latest restore. Nullable text columns become "", except
            // RestoreValue, which stays null.
            return new AuditLogRow
            {
                LogID = rd.GetInt64(0),
                LogTime = rd.GetDateTime(1),
                UserID = rd.GetInt16(2),
                UserName = rd.IsDBNull(3) ? "" : rd.GetString(3),
                Computer = rd.IsDBNull(4) ? "" : rd.GetString(4),
                Action = rd.GetString(5),
                TableName = rd.IsDBNull(6) ? "" : rd.GetString(6),
                TableTitle = rd.IsDBNull(7) ? "" : rd.GetString(7),
                RecordKey = rd.IsDBNull(8) ? "" : rd.GetString(8),
                FormTitle = rd.IsDBNull(9) ? "" : rd.GetString(9),
                Details = rd.IsDBNull(10) ? "" : rd.GetString(10),
                BatchID = rd.IsDBNull(11) ? "" : rd.GetString(11),
                RelatedLogID = rd.IsDBNull(12) ? (long?)null : rd.GetInt64(12),
                RestoreKind = rd.IsDBNull(13) ? (byte?)null : rd.GetByte(13),
                RestoreMember = rd.IsDBNull(14) ? "" : rd.GetString(14),
                RestoreValue = rd.IsDBNull(15) ? null : rd.GetString(15),
                ArchiveID = rd.IsDBNull(16) ? (long?)null : rd.GetInt64(16),
                RestoredTime = rd.IsDBNull(17) ? (DateTime?)null : rd.GetDateTime(17),
                RestoredBy = rd.IsDBNull(18) ? "" : rd.GetString(18)
            };
        }

        /// <summary>
        /// آخرین رویداد حذف ثبت‌شده برای یک ردیف؛ اگر شماره دسته داده شود فقط در همان دسته جستجو می‌شود.
        /// </summary>
        public static AuditLogRow FindDelete(string batch, string tableName, string recordKey)
        {
            // The table is created first, so a query against a fresh database finds nothing
            // instead of failing.
            EnsureTable();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = con;
                // TOP 1 with ORDER BY LogID DESC picks the most recent matching delete. The batch
                // condition is added only when a batch ID is given.
                cmd.CommandText = SelectColumns.Replace("{TOP}", "TOP 1") +
                    "WHERE a.[TableName] = @t AND a.[RecordKey] = @k AND a.[Action] = N'حذف'" +
                    (string.IsNullOrEmpty(batch) ? "" : " AND a.[BatchID] = @b") + " ORDER BY a.[LogID] DESC";
                cmd.Parameters.Add("@t", SqlDbType.NVarChar, 100).Value = tableName ?? "";
                cmd.Parameters.Add("@k", SqlDbType.NVarChar, 100).Value = recordKey ?? "";
                if (!string.IsNullOrEmpty(batch))
                    cmd.Parameters.Add("@b", SqlDbType.NVarChar, 100).Value = batch;
                con.Open();
                // Returns null when no delete has been logged for this table and key.
                using (SqlDataReader rd = cmd.ExecuteReader()) return rd.Read() ? ReadRow(rd) : null;
            }
        }

        /// <summary>
        /// حذف‌های قابل بازیابی و هنوز بازگردانده‌نشده همین رویداد یا رویدادهای هم‌دسته آن.
        /// </summary>
        public static List<AuditLogRow> ReadRestorable(AuditLogRow entry)
        {
            EnsureTable();
            List<AuditLogRow> list = new List<AuditLogRow>();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = con;
                // Without a batch ID, only the given row is checked; otherwise all rows of its
                // batch are checked as well.
                string where = string.IsNullOrEmpty(entry.BatchID)
                    ? "a.[LogID] = @id" : "(a.[LogID] = @id OR a.[BatchID] = @batch)";
                cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = entry.LogID;
                if (!string.IsNullOrEmpty(entry.BatchID))
                    cmd.Parameters.Add("@batch", SqlDbType.NVarChar, 100).Value = entry.BatchID;
                // Keeps only deletes that carry restore information and that no restore entry
                // references yet (rs.LogTime is null). Ascending LogID returns them in the order
                // they were written.
                cmd.CommandText = SelectColumns.Replace("{TOP}", "") +
                    "WHERE " + where + " AND a.[RestoreKind] IS NOT NULL AND a.[Action] = N'حذف' AND rs.[LogTime] IS NULL ORDER BY a.[LogID]";
                con.Open();
                using (SqlDataReader rd = cmd.ExecuteReader()) while (rd.Read()) list.Add(ReadRow(rd));
            }
            return list;
        }

        /// <summary>ستون‌های هر ردیف + دو ستون آخر = زمان و کاربر آخرین بازیابی مربوط به همین حذف (اگر قبلاً بازگردانده شده)</summary>
        private const string SelectColumns =
            "SELECT {TOP} a.[LogID], a.[LogTime], a.[UserID], a.[UserName], a.[Computer], a.[Action], " +
            "a.[TableName], a.[TableTitle], a.[RecordKey], a.[FormTitle], a.[Details], a.[BatchID], a.[RelatedLogID], a.[RestoreKind], a.[RestoreMember], a.[RestoreValue], a.[ArchiveID], rs.[LogTime], rs.[UserName] " +
            "FROM [dbo].[TblAuditLog] a OUTER APPLY (SELECT TOP 1 r.[LogTime], r.[UserName] FROM [dbo].[TblAuditLog] r " +
            "WHERE r.[RelatedLogID] = a.[LogID] AND r.[Action] = N'بازیابی' ORDER BY r.[LogID] DESC) rs ";

        /// <summary>خواندن لاگ مطابق فیلتر، جدیدترین اول</summary>
        public static List<AuditLogRow> Read(Filter filter)
        {
            EnsureTable();
            List<AuditLogRow> list = new List<AuditLogRow>();

            // The row limit is a parameter, so MaxRows never becomes part of the SQL text.
            StringBuilder sql = new StringBuilder(SelectColumns.Replace("{TOP}", "TOP (@max)") +
                "WHERE a.[LogTime] >= @from AND a.[LogTime] < @to");

            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = con;
                cmd.Parameters.Add("@max", SqlDbType.Int).Value = filter.MaxRows;
                // Only the dates are used. From's date is inclusive and the day after To is
                // exclusive, so From = To = one day covers that whole day from 00:00 up to 00:00
                // the next day.
                cmd.Parameters.Add("@from", SqlDbType.DateTime).Value = filter.From.Date;
                cmd.Parameters.Add("@to", SqlDbType.DateTime).Value = filter.To.Date.AddDays(1);

                // A UserID of 0 or below applies no user filter.
                if (filter.UserID > 0)
                {
                    sql.Append(" AND a.[UserID] = @user");
                    cmd.Parameters.Add("@user", SqlDbType.SmallInt).Value = filter.UserID;
                }
                if (!string.IsNullOrEmpty(filter.Action))
                {
                    sql.Append(" AND a.[Action] = @action");
                    cmd.Parameters.Add("@action", SqlDbType.NVarChar, 50).Value = filter.Action;
                }
                // Same condition as ReadRestorable: deletes with restore information that have not
                // been restored yet.
                if (filter.OnlyRestorable)
                    sql.Append(" AND a.[RestoreKind] IS NOT NULL AND a.[Action] = N'حذف' AND rs.[LogTime] IS NULL");
                if (!string.IsNullOrWhiteSpace(filter.Text))
                {
                    sql.Append(" AND (a.[TableTitle] LIKE @text OR a.[TableName] LIKE @text OR a.[RecordKey] LIKE @text " +
                               "OR a.[FormTitle] LIKE @text OR a.[Details] LIKE @text OR a.[UserName] LIKE @text OR a.[Computer] LIKE @text)");
                    // LIKE wildcards are escaped so the user's text matches literally. "[" must be
                    // escaped first; otherwise the brackets added for "%" and "_" would be escaped
                    // a second time. Example: "5%_a" becomes "%5[%][_]a%".
                    cmd.Parameters.Add("@text", SqlDbType.NVarChar, 210).Value =
                        "%" + filter.Text.Trim().Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%";
                }

                // Newest first, and TOP (@max) keeps the newest MaxRows rows in the range.
                sql.Append(" ORDER BY a.[LogID] DESC");
                cmd.CommandText = sql.ToString();

                con.Open();
                using (SqlDataReader rd = cmd.ExecuteReader())
                    while (rd.Read()) list.Add(ReadRow(rd));
            }
            return list;
        }

        /// <summary>عملیات‌های موجود در لاگ (برای فیلتر)</summary>
        public static readonly string[] Actions = new[]
        {
            ActionInsert, ActionUpdate, ActionDelete, ActionRestore, ActionOpen, ActionLogin, ActionLogout,
            ActionDenied, ActionSecurity, ActionWarning, ActionLogSetting
        };

        /// <summary>عنوان فرمی که در این لحظه باز است و در لاگ ثبت می‌شود</summary>
        public static volatile string CurrentFormTitle = "";

        /// <summary>فیلتر خواندن لاگ</summary>
        public sealed class Filter
        {
            /// <summary>
            /// Only the date parts are used by Read.
            /// </summary>
            public DateTime From, To;
            /// <summary>0 یعنی همه کاربران</summary>
            public short UserID;
            /// <summary>خالی یعنی همه</summary>
            public string Action;
            /// <summary>جستجوی سراسری در نام جدول، کلید و جزئیات</summary>
            public string Text;
            /// <summary>
            /// By default, at most 5000 rows are returned.
            /// </summary>
            public int MaxRows = 5000;
            /// <summary>فقط حذف‌های هنوز بازگردانده‌نشده که قابل بازیابی هستند.</summary>
            public bool OnlyRestorable;
        }

        #endregion

        #region نگاشت نام جدول‌ها

        /// <summary>عنوان فارسی جدول‌ها براساس نام نوع LINQ؛ جدول ناشناخته همان نام جدول می‌ماند.</summary>
        private static readonly Dictionary<string, string> tableTitles = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {"TblInvoice","فاکتور"},{"TblInvoiceDetail","ردیف فاکتور"},
            {"TblAccount","سند حسابداری (ردیف)"},{"TblMainDocument","سند"},{"TblAccountDetail","جزئیات سند"},
            {"TblCustomer","اشخاص و حساب‌ها"},
            {"TblProduct","کالا"},{"TblProductGroup","گروه کالا"},
            {"TblCheck","چک"},{"TblCheckStatus","وضعیت چک"},{"TblBank","بانک"},{"TblCash","صندوق"},
            {"TblUser","کاربر"},{"TblOption","تنظیمات"},
            {"TblRepository","انبار"},{"TblSerial","سریال"},{"TblSerialMain","سند سریال"},
            {"TblStore","دفتر فروش"},{"TblSalesMan","کارشناس فروش"},{"TblInstaller","نصاب"},{"TblFactory","شرکت"},
            {"TblUnit","واحد کالا"},{"TblDraftCost","سند دریافت و پرداخت"},{"TblNote","یادداشت"},{"TblArchive","مدارک"}
        };

        /// <summary>عنوان فارسی جدول یا همان نام جدول</summary>
        public static string TableTitle(string typeName) => KnownTableTitle(typeName) ?? typeName;

        /// <summary>عنوان فارسی جدول شناخته‌شده، وگرنه null.</summary>
        internal static string KnownTableTitle(string typeName)
            => typeName != null && tableTitles.TryGetValue(typeName, out string title) ? title : null;

        #endregion

        #region ساخت سطر لاگ از تغییرات LINQ to SQL

        /// <summary>یک ردیف لاگ برای نوشتن</summary>
        public sealed class Entry
        {
            /// <summary>
            /// When Write or WriteEntry is used, current user, computer and form title are added by
            /// Values rather than taken from this object.
            /// </summary>
            public string Action, TableName, TableTitle, RecordKey, Details;
            public string Batch, RestoreMember, RestoreValue;
            public long? RelatedLogID, ArchiveID;
            public byte? RestoreKind;
        }

        /// <summary>تغییری که قبل از SubmitChanges برداشته شده است</summary>
        public sealed class Pending
        {
            /// <summary>
            /// Entity and Meta are both read again in Commit, for the key, the table name and the
            /// insert snapshot.
            /// </summary>
            public object Entity;
            public MetaType Meta;
            public string Action, Details, Batch;
            public byte? RestoreKind;
            public string RestoreMember, RestoreValue;
            /// <summary>
            /// Set only for deletes whose row could be read before deletion; Commit stores it
            /// through clsRecycleBin.
            /// </summary>
            public string ArchiveXml;
            internal clsChangeBook.Candidate Book;
        }

        /// <summary>
        /// تغییرات DataContext را قبل از SubmitChanges برمی‌دارد؛ ردیف‌های حذف‌شده پیش از حذف
        /// برای بازیابی بایگانی می‌شوند.
        /// </summary>
        public static List<Pending> Capture(DataContext db)
        {
            List<Pending> pending = new List<Pending>();
            // With no user ID and no open form title, nothing is captured, so Commit also archives
            // and logs nothing.
            if (LogUserId <= 0 && string.IsNullOrEmpty(CurrentFormTitle)) return pending;
            try
            {
                // A single batch ID covers every change in this SubmitChanges, so ReadRestorable
                // can offer the whole group together.
                string batch = NewBatch();
                // The change set must be read before SubmitChanges, because the submit clears it.
                ChangeSet changes = db.GetChangeSet();
                // No details are built for inserts at this point. Commit snapshots them after the
                // submit, so values the submit writes back to the entity are included.
                foreach (object entity in changes.Inserts)
                    pending.Add(new Pending { Entity = entity, Meta = db.Mapping.GetMetaType(entity.GetType()),
                                              Action = ActionInsert, Batch = batch });

                foreach (object entity in changes.Updates)
                {
                    MetaType meta = db.Mapping.GetMetaType(entity.GetType());
                    Pending p = new Pending { Entity = entity, Meta = meta, Action = ActionUpdate, Batch = batch };
                    // UpdateDetails may switch p.Action to delete or restore when the Recycle
                    // column changes.
                    p.Details = UpdateDetails(db, meta, entity, p);
                    // An update whose formatted values are all unchanged yields empty details, and
                    // it is neither inspected nor logged.
                    if (p.Details.Length > 0) { clsChangeBook.Inspect(db, p); pending.Add(p); } // اصلاح بدون تغییر واقعی ثبت نمی‌شود
                }

                foreach (object entity in changes.Deletes)
                {
                    MetaType meta = db.Mapping.GetMetaType(entity.GetType());
                    // The snapshot is taken now, while the entity still holds the values of the
                    // row being deleted.
                    Pending p = new Pending { Entity = entity, Meta = meta, Action = ActionDelete,
                                              Details = Snapshot(meta, entity), Batch = batch };
                    try
                    {
                        p.ArchiveXml = clsRecycleBin.ReadRowXml(db, meta, entity);
                        // RestoreKind 2 marks a delete that has an archived XML copy. If reading
                        // the row fails, the delete is still logged, only without restore
                        // information.
                        if (p.ArchiveXml != null) p.RestoreKind = 2;
                    }
                    catch (Exception ex) { clsErrorLog.Write(ex, "بایگانی ردیف قبل از حذف"); }
                    clsChangeBook.Inspect(db, p);
                    pending.Add(p);
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "برداشتن تغییرات برای لاگ سیستم"); }
            return pending;
        }

        /// <summary>
        /// بعد از SubmitChanges موفق، بایگانی و لاگ تغییرات را با همان DataContext می‌نویسد.
        /// خطای نوشتن لاگ عملیات اصلی را مختل نمی‌کند.
        /// </summary>
        public static void Commit(DataContext db, List<Pending> pending)
        {
            // A null or empty list, such as one returned by Capture with no user and no form, does
            // nothing.
            if (pending == null || pending.Count == 0) return;
            try
            {
                EnsureTable();
                // Archive IDs are keyed by the Pending instance so that each log row can reference
                // its own archive.
                Dictionary<Pending, long> archives = new Dictionary<Pending, long>();
                // seq counts archived rows only, numbering them 0, 1, 2… within the batch.
                int seq = 0;
                // Archives are stored before the log-settings filter, so deleted rows can be
                // restored even when their log entry is not written.
                foreach (Pending p in pending)
                    if (p.ArchiveXml != null)
                        archives[p] = clsRecycleBin.Store(db, p.Batch, seq++, p.Meta.Table.TableName,
                                                          KeyOf(p.Meta, p.Entity), p.ArchiveXml);
                clsChangeBook.Commit(db, pending);
                // The physical table name is passed here, so changes to TblUser and TblOption are
                // always logged.
                List<Pending> toLog = pending.Where(p => ShouldWrite(p.Action, p.Meta.Table.TableName)).ToList();
                // Example: 250 rows are written in three commands of 100, 100 and 50 rows. With 15
                // values per row, a command has at most 1500 placeholders.
                for (int offset = 0; offset < toLog.Count; offset += RowsPerCommand)
                {
                    StringBuilder sql = new StringBuilder(InsertHead);
                    List<object> values = new List<object>();
                    for (int i = offset; i < toLog.Count && i < offset + RowsPerCommand; i++)
                    {
                        Pending p = toLog[i];
                        // Inserts are snapshotted now, after the submit, while updates and deletes
                        // reuse the details built in Capture.
                        string details = p.Action == ActionInsert ? Snapshot(p.Meta, p.Entity) : p.Details;
                        Entry display = new Entry { Action = p.Action, TableName = p.Meta.Table.TableName,
                            TableTitle = TableTitle(p.Meta.Type.Name),
                            RecordKey = KeyOf(p.Meta, p.Entity), Details = details, Batch = p.Batch,
                            RestoreKind = p.RestoreKind, RestoreMember = p.RestoreMember,
                            RestoreValue = p.RestoreValue,
                            ArchiveID = archives.TryGetValue(p, out long archive) ? archive : (long?)null };
                        // Values adds the user, computer and form title as they are at commit
                        // time, not at capture time.
                        object[] v = Values(display);
                        if (i > offset) sql.Append(", ");
                        sql.Append("(");
                        for (int c = 0; c < v.Length; c++)
                        {
                            if (c > 0) sql.Append(", ");
                            // Null values are written as the literal NULL and take no placeholder,
                            // so the {n} numbers count only non-null values across every row of
                            // the command. Example: the first row's UserID becomes {0}.
                            if (v[c] == null) sql.Append("NULL");
                            else { sql.Append("{").Append(values.Count).Append("}"); values.Add(v[c]); }
                        }
                        sql.Append(")");
                    }
                    // Runs through the same DataContext that submitted the changes. If a later
                    // command fails, the chunks already executed stay written and the error goes
                    // to clsErrorLog.
                    db.ExecuteCommand(sql.ToString(), values.ToArray());
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ثبت لاگ سیستم"); }
        }

        /// <summary>
        /// شرح ستون‌های تغییرکرده؛ تغییر ستون Recycle عملیات را به حذف یا بازیابی تبدیل می‌کند.
        /// </summary>
        private static string UpdateDetails(DataContext db, MetaType meta, object entity, Pending pending)
        {
            StringBuilder sb = new StringBuilder();
            ModifiedMemberInfo? recycle = null;
            // GetModifiedMembers supplies each changed member with its original and current value
            // as tracked by the context.
            foreach (ModifiedMemberInfo m in db.GetTable(entity.GetType()).GetModifiedMembers(entity))
            {
                string name = m.Member.Name;
                // For password-like columns, only the fact that they changed is written, never
                // their values.
                if (IsSecret(name)) { Append(sb, name + ": (تغییر کرد)"); continue; }
                if (name == "Recycle")
                {
                    int before = RecycleState(m.OriginalValue), after = RecycleState(m.CurrentValue);
                    // A Recycle change is recorded only when the normalized state differs. For
                    // example, 1 → 0 maps to 0 → 0 and is ignored.
                    if (before != after)
                    {
                        recycle = m;
                        Append(sb, "وضعیت: " + RecycleText(before) + " ← " + RecycleText(after));
                    }
                    continue;
                }
                string a = Format(m.OriginalValue), b = Format(m.CurrentValue);
                // Values are compared as formatted text, so 3.001m → 3.00m (both "3") is not
                // listed as a change.
                if (a == b) continue;
                Append(sb, name + ": " + (a.Length == 0 ? "(خالی)" : a) + " ← " + (b.Length == 0 ? "(خالی)" : b));
            }
            if (recycle.HasValue)
            {
                int newState = RecycleState(recycle.Value.CurrentValue);
                string text;
                // State 3 turns the update into a soft delete with RestoreKind 1: restoring it
                // means writing RestoreValue back into the Recycle member.
                if (newState == 3)
                {
                    pending.Action = ActionDelete;
                    pending.RestoreKind = 1;
                    pending.RestoreMember = "Recycle";
                    // The original value is stored as invariant text, for example "False" or "0",
                    // and Values later cuts it to 50 characters.
                    pending.RestoreValue = Convert.ToString(recycle.Value.OriginalValue, CultureInfo.InvariantCulture);
                    text = "حذف شد (رکورد در دیتابیس نگه داشته شده و قابل بازیابی است)";
                }
                else if (newState == 2) text = "با نسخه اصلاح‌شده جایگزین شد (نسخه قبلی برای سابقه نگه داشته شده است)";
                else { pending.Action = ActionRestore; text = "به وضعیت موجود برگشت"; }
                // The result is the status line, then the changed columns, then a full snapshot of
                // the record.
                return text + "\n" + sb + "\n\n— مشخصات رکورد —\n" + Snapshot(meta, entity);
            }
            return sb.ToString();
        }

        /// <summary>متن نمایشی مقدار یک ستون برای لاگ.</summary>
        internal static string Format(object value)
        {
            // Null and DBNull become "", which callers treat as empty: Snapshot skips them and
            // UpdateDetails shows its empty marker.
            if (value == null || value is DBNull) return "";
            if (value is byte[] || value is Binary) return "[داده دودویی]";
            if (value is DateTime)
            {
                DateTime dt = (DateTime)value;
                try
                {
                    // Midnight values show only the date; other values add HH:mm. If the date
                    // conversion throws, an invariant yyyy/MM/dd HH:mm text is used instead.
                    string date = clsPublic.ConvertEnglishDateToPersianDate(dt);
                    return dt.TimeOfDay == TimeSpan.Zero ? date : date + " " + dt.ToString("HH:mm", CultureInfo.InvariantCulture);
                }
                catch (Exception) { return dt.ToString("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture); }
            }
            // At most two decimals, with trailing zeros dropped: 3.00m gives "3" and 12.5m gives
            // "12.5".
            if (value is decimal) return ((decimal)value).ToString("0.##", CultureInfo.InvariantCulture);
            if (value is double) return ((double)value).ToString("0.##", CultureInfo.InvariantCulture);
            if (value is bool) return (bool)value ? "بله" : "خیر";
            // Any other type uses its invariant text, trimmed and cut to 300 characters.
            return Cut(Convert.ToString(value, CultureInfo.InvariantCulture).Trim(), MaxValueLength);
        }

        /// <summary>ستون‌های رمز که مقدارشان در لاگ نوشته نمی‌شود.</summary>
        private static bool IsSecret(string member)
        {
            // Matches "Password" anywhere in the name or "Pass" at the start, ignoring case. So
            // "UserPassword", "PassCode" and also "Passport" are all hidden.
            return member.IndexOf("Password", StringComparison.OrdinalIgnoreCase) >= 0
                || member.IndexOf("Pass", StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>همه ستون‌های داده (غیر از رابطه/ارتباط) رکورد به‌صورت متن</summary>
        private static string Snapshot(MetaType meta, object entity)
        {
            StringBuilder sb = new StringBuilder();
            foreach (MetaDataMember m in meta.PersistentDataMembers)
            {
                // Association members are skipped, so related entities are not loaded or printed.
                if (m.IsAssociation) continue;
                object val;
                // Members whose getter throws are left out of the snapshot instead of failing it.
                try { val = m.MemberAccessor.GetBoxedValue(entity); }
                catch (Exception) { continue; }
                string s = IsSecret(m.Name) ? "***" : Format(val);
                if (s.Length == 0) continue;
                Append(sb, m.Name + ": " + s);
                // The length is checked after appending, so the text can run past 8000 characters;
                // Values then cuts it to 8000.
                if (sb.Length > MaxDetailsLength) break;
            }
            return sb.ToString();
        }

        /// <summary>مقدار کلید اصلی رکورد (یا چند ستون کلید) به‌صورت متن</summary>
        private static string KeyOf(MetaType meta, object entity)
        {
            // Composite keys are joined with ", ", giving for example "12, 3". Key members that
            // cannot be read are left out.
            List<string> keys = new List<string>();
            foreach (MetaDataMember m in meta.IdentityMembers)
            {
                try { keys.Add(Format(m.MemberAccessor.GetBoxedValue(entity))); }
                catch (Exception) { }
            }
            return string.Join(", ", keys);
        }

        private static void Append(StringBuilder sb, string line)
        {
            // Lines are separated by "\n", with no leading separator before the first line.
            if (sb.Length > 0) sb.Append("\n");
            sb.Append(line);
        }

        /// <summary>بریدن متن طولانی تا جدول و گرید حجیم نشوند</summary>
        private static string Cut(string s, int max)
        {
            if (s == null) return null;
            // The result is never longer than max: max-1 characters plus "…". Example: with max
            // 50, a 60-character text becomes 49 characters and "…".
            return s.Length <= max ? s : s.Substring(0, max - 1) + "…";
        }

        #endregion
    }
}
