/*
 * Keeps the scale-link settings and the per-document import log in two SQL Server tables, and
 * creates those tables the first time any connection string is used. Most methods go through Run,
 * which opens a separate connection outside any ambient transaction. MarkDoneInTransaction is the
 * exception: it writes through the shared data context so that it can join that context's work.
 * Each import row is keyed by the document's Source:Kind:SourceId key and holds one of three
 * states: done, pending or skipped. Cursor, IsDone and MarkPending read and update these rows, and
 * TryLock hands out a server-side exclusive lock on the import.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BellaVan.Classes.Scale;

namespace BellaVan.Classes
{
    // جدول تنظیمات اتصال ترازوها و سوابق دریافت
    internal static class clsScaleStore
    {
        /// <summary>
        /// When set, this delegate's result replaces clsPublic.strConnectionString. It is called
        /// again on every read of ConnectionString, so each Run may see a different value.
        /// </summary>
        internal static Func<string> ConnectionOverride;
        internal static string ConnectionString
        {
            get { return ConnectionOverride != null ? ConnectionOverride() : clsPublic.strConnectionString; }
        }

        /// <summary>
        /// Every step is guarded by an existence check, so the batch can run again on a database
        /// that already has the tables. It adds the ImportProducts column to a TblScaleLink table
        /// that lacks it. The UNIQUE constraint on SourceKey allows only one import row per scale
        /// document. The Walk index serves the Source/Kind/SourceNum queries in Cursor.
        /// </summary>
        const string SchemaSql = @"
IF OBJECT_ID(N'dbo.TblScaleLink') IS NULL
    CREATE TABLE dbo.TblScaleLink (LinkID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Title nvarchar(80) NOT NULL, Brand varchar(20) NOT NULL,
        ServerName nvarchar(200) NOT NULL DEFAULT '', DbName nvarchar(128) NOT NULL DEFAULT '', WinAuth bit NOT NULL DEFAULT 1, DbUser nvarchar(128) NOT NULL DEFAULT '',
        DbPassword nvarchar(600) NOT NULL DEFAULT '', Enabled bit NOT NULL DEFAULT 1, ScaleIds nvarchar(200) NOT NULL DEFAULT '', CustomerID bigint NOT NULL DEFAULT 0,
        RepositoryID int NOT NULL DEFAULT 0, ProductMatch tinyint NOT NULL DEFAULT 0, PriceFactor int NOT NULL DEFAULT 1, Settle tinyint NOT NULL DEFAULT 0,
        ImportReturns bit NOT NULL DEFAULT 1, PushPrices bit NOT NULL DEFAULT 0, ImportProducts bit NOT NULL DEFAULT 0, StartFrom datetime NOT NULL, UserID smallint NOT NULL DEFAULT 0,
        LastRunAt datetime NULL, LastOk bit NOT NULL DEFAULT 1, LastMessage nvarchar(1000) NOT NULL DEFAULT '', CreatedAt datetime NOT NULL DEFAULT GETDATE());
IF COL_LENGTH(N'dbo.TblScaleLink', N'ImportProducts') IS NULL
    ALTER TABLE dbo.TblScaleLink ADD ImportProducts bit NOT NULL CONSTRAINT DF_TblScaleLink_ImportProducts DEFAULT 0;
IF OBJECT_ID(N'dbo.TblScaleImport') IS NULL
BEGIN
    CREATE TABLE dbo.TblScaleImport (ImportID bigint IDENTITY(1,1) NOT NULL PRIMARY KEY, LinkID int NOT NULL, SourceKey varchar(100) NOT NULL,
        Kind char(1) NOT NULL, Source varchar(40) NOT NULL, SourceNum bigint NOT NULL, ScaleNo int NOT NULL DEFAULT 0, ReceiptNo bigint NOT NULL DEFAULT 0,
        SaleDate datetime NULL, Amount decimal(18,2) NOT NULL DEFAULT 0, State tinyint NOT NULL, InvoiceID bigint NULL, DocNumber bigint NULL,
        Message nvarchar(1000) NOT NULL DEFAULT '', Tries int NOT NULL DEFAULT 0, CreatedAt datetime NOT NULL DEFAULT GETDATE(), UpdatedAt datetime NOT NULL DEFAULT GETDATE(),
        CONSTRAINT UX_TblScaleImport_Key UNIQUE (SourceKey));
    CREATE INDEX IX_TblScaleImport_Walk ON dbo.TblScaleImport (Source, Kind, SourceNum);
    CREATE INDEX IX_TblScaleImport_State ON dbo.TblScaleImport (State, LinkID);
END";
        /// <summary>
        /// Holds the connection strings whose schema batch has already run in this process. Access
        /// to it is guarded by locking the set itself.
        /// </summary>
        static readonly System.Collections.Generic.HashSet<string> ensured = new System.Collections.Generic.HashSet<string>();

        // اجرای کار روی اتصال جداگانه بیرون از تراکنش جاری؛ جدول‌ها در اولین بار ساخته می‌شوند
        internal static void Run(Action<SqlConnection> work)
        {
            var cs = ConnectionString;
            // Suppressing the ambient transaction keeps this connection out of any enclosing
            // TransactionScope. Status and pending rows written here therefore remain even if the
            // caller's transaction rolls back.
            using (new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                using (var cn = new SqlConnection(cs))
                {
                    cn.Open();
                    // The lock covers both the check and the schema batch, so two threads with the
                    // same connection string cannot run the batch at once. A string is added only
                    // after ExecuteNonQuery succeeds, so a failed batch is tried again on the next
                    // call.
                    lock (ensured)
                    {
                        if (!ensured.Contains(cs))
                        {
                            using (var c = new SqlCommand(SchemaSql, cn)) { c.ExecuteNonQuery(); }
                            ensured.Add(cs);
                        }
                    }
                    // The work runs on the open connection, still inside the suppressed scope. The
                    // connection is disposed when the work returns or throws.
                    work(cn);
                }
            }
        }

        /// <summary>
        /// MapLink reads columns by ordinal, so this list and the indexes in MapLink must stay in
        /// the same order. ImportProducts is last, at index 22.
        /// </summary>
        const string LinkColumns = "LinkID, Title, Brand, ServerName, DbName, WinAuth, DbUser, DbPassword, Enabled, ScaleIds, CustomerID, RepositoryID, ProductMatch, PriceFactor, Settle, ImportReturns, PushPrices, StartFrom, UserID, LastRunAt, LastOk, LastMessage, ImportProducts";
        static ScaleLink MapLink(SqlDataReader r)
        {
            // The stored password is turned back through Decrypt. Any value that fails to decode
            // becomes an empty string rather than an error.
            return new ScaleLink
            {
                Id = r.GetInt32(0), Title = r.GetString(1), Brand = r.GetString(2), Server = r.GetString(3), Database = r.GetString(4),
                WindowsAuth = r.GetBoolean(5), User = r.GetString(6), Password = Decrypt(r.GetString(7)), Enabled = r.GetBoolean(8),
                ScaleIds = r.GetString(9), CustomerId = r.GetInt64(10), RepositoryId = r.GetInt32(11), ProductMatch = r.GetByte(12),
                PriceFactor = r.GetInt32(13), Settle = r.GetByte(14), ImportReturns = r.GetBoolean(15), PushPrices = r.GetBoolean(16),
                StartFrom = r.GetDateTime(17), UserId = r.GetInt16(18),
                LastRunAt = r.IsDBNull(19) ? (DateTime?)null : r.GetDateTime(19), LastOk = r.GetBoolean(20), LastMessage = r.GetString(21),
                ImportProducts = r.GetBoolean(22)
            };
        }

        // فهرست همه درگاه‌ها
        public static List<ScaleLink> Links()
        {
            var list = new List<ScaleLink>();
            Run(delegate (SqlConnection c)
            {
                using (var cmd = new SqlCommand("SELECT " + LinkColumns + " FROM dbo.TblScaleLink ORDER BY LinkID", c))
                using (var r = cmd.ExecuteReader()) { while (r.Read()) list.Add(MapLink(r)); }
            });
            return list;
        }

        // یک درگاه از روی LinkID
        public static ScaleLink Link(int id)
        {
            // Loads every link and filters in memory. Returns null when no link has this id.
            return Links().FirstOrDefault(l => l.Id == id);
        }

        // درج یا ویرایش درگاه
        public static int Save(ScaleLink l)
        {
            int id = l.Id;
            Run(delegate (SqlConnection c)
            {
                // An Id above zero means UPDATE, and the batch returns that same id. Otherwise the
                // batch INSERTs and returns SCOPE_IDENTITY cast to int. Both statements share one
                // parameter set, and the INSERT simply ignores @id.
                using (var cmd = new SqlCommand(l.Id > 0 ? @"UPDATE dbo.TblScaleLink SET Title=@title, Brand=@brand, ServerName=@server, DbName=@db, WinAuth=@win, DbUser=@user, DbPassword=@pass, Enabled=@enabled,
                        ScaleIds=@scales, CustomerID=@customer, RepositoryID=@repo, ProductMatch=@match, PriceFactor=@factor, Settle=@settle, ImportReturns=@returns,
                        PushPrices=@push, ImportProducts=@items, StartFrom=@start, UserID=@userId WHERE LinkID=@id; SELECT @id;"
                        : @"INSERT dbo.TblScaleLink (Title, Brand, ServerName, DbName, WinAuth, DbUser, DbPassword, Enabled, ScaleIds, CustomerID, RepositoryID, ProductMatch,
                        PriceFactor, Settle, ImportReturns, PushPrices, ImportProducts, StartFrom, UserID) VALUES (@title, @brand, @server, @db, @win, @user, @pass, @enabled, @scales, @customer,
                        @repo, @match, @factor, @settle, @returns, @push, @items, @start, @userId); SELECT CAST(SCOPE_IDENTITY() AS int);", c))
                {
                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = l.Id;
                    // Text values are cut to their column widths with Cut, so values that are too
                    // long get truncated instead of making SQL Server reject the command.
                    cmd.Parameters.Add("@title", SqlDbType.NVarChar, 80).Value = Cut(l.Title, 80);
                    cmd.Parameters.Add("@brand", SqlDbType.VarChar, 20).Value = Cut(l.Brand, 20);
                    cmd.Parameters.Add("@server", SqlDbType.NVarChar, 200).Value = Cut(l.Server, 200);
                    cmd.Parameters.Add("@db", SqlDbType.NVarChar, 128).Value = Cut(l.Database, 128);
                    cmd.Parameters.Add("@win", SqlDbType.Bit).Value = l.WindowsAuth;
                    cmd.Parameters.Add("@user", SqlDbType.NVarChar, 128).Value = Cut(l.User, 128);
                    // A non-empty password is passed through clsPrinter.SavePrinterName before
                    // storage. An empty one is stored as an empty string.
                    cmd.Parameters.Add("@pass", SqlDbType.NVarChar, 600).Value = Encrypt(l.Password);
                    cmd.Parameters.Add("@enabled", SqlDbType.Bit).Value = l.Enabled;
                    cmd.Parameters.Add("@scales", SqlDbType.NVarChar, 200).Value = Cut(l.ScaleIds, 200);
                    cmd.Parameters.Add("@customer", SqlDbType.BigInt).Value = l.CustomerId;
                    cmd.Parameters.Add("@repo", SqlDbType.Int).Value = l.RepositoryId;
                    cmd.Parameters.Add("@match", SqlDbType.TinyInt).Value = l.ProductMatch;
                    cmd.Parameters.Add("@factor", SqlDbType.Int).Value = l.PriceFactor;
                    cmd.Parameters.Add("@settle", SqlDbType.TinyInt).Value = l.Settle;
                    cmd.Parameters.Add("@returns", SqlDbType.Bit).Value = l.ImportReturns;
                    cmd.Parameters.Add("@push", SqlDbType.Bit).Value = l.PushPrices;
                    cmd.Parameters.Add("@items", SqlDbType.Bit).Value = l.ImportProducts;
                    cmd.Parameters.Add("@start", SqlDbType.DateTime).Value = l.StartFrom;
                    cmd.Parameters.Add("@userId", SqlDbType.SmallInt).Value = l.UserId;
                    id = Convert.ToInt32(cmd.ExecuteScalar());
                }
            });
            // The new or existing id is written back to the passed object, so a caller that saves
            // it again issues an UPDATE instead of a second INSERT.
            l.Id = id;
            return id;
        }

        // حذف درگاه و سوابق دریافت نشده آن
        public static void Delete(int id)
        {
            Run(delegate (SqlConnection c)
            {
                // Import rows in the done state are kept for the deleted link. Only pending and
                // skipped rows are removed.
                using (var cmd = new SqlCommand("DELETE dbo.TblScaleLink WHERE LinkID = @id; DELETE dbo.TblScaleImport WHERE LinkID = @id AND State <> " + ScaleImportRow.StateDone + ";", c))
                {
                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = id; cmd.ExecuteNonQuery();
                }
            });
        }

        // ثبت نتیجه آخرین اجرای درگاه
        public static void SetStatus(int linkId, bool ok, string message)
        {
            Run(delegate (SqlConnection c)
            {
                // GETDATE stamps LastRunAt with the server's clock, not the client's.
                using (var cmd = new SqlCommand("UPDATE dbo.TblScaleLink SET LastRunAt = GETDATE(), LastOk = @ok, LastMessage = @m WHERE LinkID = @id", c))
                {
                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = linkId;
                    cmd.Parameters.Add("@ok", SqlDbType.Bit).Value = ok;
                    cmd.Parameters.Add("@m", SqlDbType.NVarChar, 1000).Value = Cut(message, 1000);
                    cmd.ExecuteNonQuery();
                }
            });
        }

        // وضعیت پیمایش شماره‌های اسناد ترازو
        public static ScaleCursor Cursor(string source, char kind, int window, int retryTake)
        {
            var cur = new ScaleCursor();
            Run(delegate (SqlConnection c)
            {
                // LastSeen is the highest SourceNum recorded for this source and kind, in any
                // state. It is 0 when no rows exist yet.
                using (var cmd = new SqlCommand("SELECT ISNULL(MAX(SourceNum), 0) FROM dbo.TblScaleImport WHERE Source = @s AND Kind = @k", c))
                {
                    cmd.Parameters.Add("@s", SqlDbType.VarChar, 40).Value = source;
                    cmd.Parameters.Add("@k", SqlDbType.Char, 1).Value = kind.ToString();
                    cur.LastSeen = Convert.ToInt64(cmd.ExecuteScalar());
                }
                using (var cmd = new SqlCommand("SELECT SourceNum FROM dbo.TblScaleImport WHERE Source = @s AND Kind = @k AND SourceNum > @from", c))
                {
                    cmd.Parameters.Add("@s", SqlDbType.VarChar, 40).Value = source;
                    cmd.Parameters.Add("@k", SqlDbType.Char, 1).Value = kind.ToString();
                    // Only numbers above LastSeen - window are loaded into Seen. For example, with
                    // LastSeen 500 and window 100, numbers 401 to 500 are loaded. A window larger
                    // than LastSeen simply loads everything.
                    cmd.Parameters.Add("@from", SqlDbType.BigInt).Value = cur.LastSeen - window;
                    using (var r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                            cur.Seen.Add(r.GetInt64(0));
                    }
                }
                // At most retryTake pending rows are taken, oldest UpdatedAt first. MarkPending
                // refreshes UpdatedAt on each failed try, so a document that just failed moves to
                // the back of the queue.
                using (var cmd = new SqlCommand("SELECT TOP (@take) SourceKey FROM dbo.TblScaleImport WHERE Source = @s AND Kind = @k AND State = " + ScaleImportRow.StatePending + " ORDER BY UpdatedAt", c))
                {
                    cmd.Parameters.Add("@take", SqlDbType.Int).Value = retryTake;
                    cmd.Parameters.Add("@s", SqlDbType.VarChar, 40).Value = source;
                    cmd.Parameters.Add("@k", SqlDbType.Char, 1).Value = kind.ToString();
                    using (var r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            var key = r.GetString(0);
                            // Keeps only the text after the last colon of the Source:Kind:SourceId
                            // key. For example, "sadr:S:123" yields "123". A key with no colon is
                            // kept whole, because LastIndexOf returns -1.
                            cur.Retry.Add(key.Substring(key.LastIndexOf(':') + 1));
                        }
                    }
                }
            });
            return cur;
        }

        // آیا سند قبلاً دریافت یا کنار گذاشته شده است
        public static bool IsDone(string key)
        {
            bool done = false;
            Run(delegate (SqlConnection c)
            {
                // Both done and skipped rows count as finished. A pending row or no row at all
                // returns false, so the document is still eligible for import.
                using (var cmd = new SqlCommand("SELECT COUNT(*) FROM dbo.TblScaleImport WHERE SourceKey = @k AND State <> " + ScaleImportRow.StatePending, c))
                {
                    cmd.Parameters.Add("@k", SqlDbType.VarChar, 100).Value = key;
                    done = Convert.ToInt32(cmd.ExecuteScalar()) > 0;
                }
            });
            return done;
        }

        // ثبت سندی که دریافت نشد
        public static void MarkPending(int linkId, ScaleDoc d, decimal amount, string message, byte state = ScaleImportRow.StatePending)
        {
            Run(delegate (SqlConnection c)
            {
                // The UPDATE touches only a row that is still pending, so done and skipped rows
                // are never overwritten. An INSERT happens only when no row with this key exists
                // at all. Tries starts at 1 and grows by one on each further call.
                using (var cmd = new SqlCommand(@"
UPDATE dbo.TblScaleImport SET State = @state, Message = @m, Tries = Tries + 1, UpdatedAt = GETDATE(), LinkID = @link WHERE SourceKey = @key AND State = " + ScaleImportRow.StatePending + @";
IF @@ROWCOUNT = 0 AND NOT EXISTS (SELECT 1 FROM dbo.TblScaleImport WHERE SourceKey = @key)
    INSERT dbo.TblScaleImport (LinkID, SourceKey, Kind, Source, SourceNum, ScaleNo, ReceiptNo, SaleDate, Amount, State, Message, Tries)
    VALUES (@link, @key, @kind, @source, @num, @scale, @receipt, @date, @amount, @state, @m, 1);", c))
                {
                    Fill(cmd, linkId, d, amount);
                    // Passing StateSkipped instead of the default records the document as set
                    // aside in the same way, either turning a pending row into skipped or
                    // inserting it as skipped.
                    cmd.Parameters.Add("@state", SqlDbType.TinyInt).Value = state;
                    cmd.Parameters.Add("@m", SqlDbType.NVarChar, 1000).Value = Cut(message, 1000);
                    cmd.ExecuteNonQuery();
                }
            });
        }

        static void Fill(SqlCommand cmd, int linkId, ScaleDoc d, decimal amount)
        {
            cmd.Parameters.Add("@link", SqlDbType.Int).Value = linkId;
            cmd.Parameters.Add("@key", SqlDbType.VarChar, 100).Value = d.Key;
            cmd.Parameters.Add("@kind", SqlDbType.Char, 1).Value = d.Kind.ToString();
            cmd.Parameters.Add("@source", SqlDbType.VarChar, 40).Value = d.Source;
            cmd.Parameters.Add("@num", SqlDbType.BigInt).Value = d.Sequence;
            cmd.Parameters.Add("@scale", SqlDbType.Int).Value = d.ScaleId;
            cmd.Parameters.Add("@receipt", SqlDbType.BigInt).Value = d.ReceiptNo;
            // A date with a year before 1900 is stored as NULL, and this includes an unset
            // DateTime.MinValue. A value before SQL datetime's 1753 minimum would otherwise be
            // rejected.
            cmd.Parameters.Add("@date", SqlDbType.DateTime).Value = d.Date.Year < 1900 ? (object)DBNull.Value : d.Date;
            // Rounded to two places to match the decimal(18,2) Amount column.
            cmd.Parameters.Add("@amount", SqlDbType.Decimal).Value = Math.Round(amount, 2);
        }

        // در تراکنش جاری با بانک اصلاح می‌شود
        public static void MarkDoneInTransaction(int linkId, ScaleDoc d, decimal amount, long invoiceId, long number, string text)
        {
            // Uses the shared data context instead of Run, so this write takes part in whatever
            // transaction that context is using. The {n} placeholders are sent to the server as
            // command parameters.
            var dt = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // Turns any existing row that is not yet done into done and fills in the invoice id,
            // document number, message and amount. If it changed a row, no insert is needed.
            if (dt.ExecuteCommand("UPDATE dbo.TblScaleImport SET State = {1}, InvoiceID = {2}, DocNumber = {3}, Message = {4}, Amount = {5}, LinkID = {6}, UpdatedAt = GETDATE() WHERE SourceKey = {0} AND State <> {1}",
                    d.Key, ScaleImportRow.StateDone, invoiceId, number, Cut(text, 1000), Math.Round(amount, 2), linkId) > 0)
            {
                return;
            }
            // When the update touched no row, a new row is inserted directly in the done state
            // with Tries set to 1. A pre-1900 date is passed as null here, which is stored as
            // NULL.
            dt.ExecuteCommand("INSERT dbo.TblScaleImport (LinkID, SourceKey, Kind, Source, SourceNum, ScaleNo, ReceiptNo, SaleDate, Amount, State, InvoiceID, DocNumber, Message, Tries) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, 1)",
                linkId, d.Key, d.Kind.ToString(), d.Source, d.Sequence, d.ScaleId, d.ReceiptNo, d.Date.Year < 1900 ? (object)null : d.Date, Math.Round(amount, 2), ScaleImportRow.StateDone, invoiceId, number, Cut(text, 1000));
        }

        // آخرین سوابق دریافت؛ سوابق در انتظار اول می‌آیند
        public static List<ScaleImportRow> Recent(int take, bool pendingOnly = false)
        {
            var list = new List<ScaleImportRow>();
            Run(delegate (SqlConnection c)
            {
                // Pending rows sort ahead of all others, and within each group the newest
                // UpdatedAt comes first. With pendingOnly set, only pending rows are returned.
                using (var cmd = new SqlCommand(@"SELECT TOP (@take) ImportID, LinkID, SourceKey, Kind, ScaleNo, ReceiptNo, SaleDate, Amount, State, InvoiceID, DocNumber, Message, Tries, UpdatedAt FROM dbo.TblScaleImport "
                    + (pendingOnly ? "WHERE State = " + ScaleImportRow.StatePending + " " : "") + "ORDER BY CASE WHEN State = " + ScaleImportRow.StatePending + " THEN 0 ELSE 1 END, UpdatedAt DESC", c))
                {
                    cmd.Parameters.Add("@take", SqlDbType.Int).Value = take;
                    using (var r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            list.Add(new ScaleImportRow
                            {
                                Id = r.GetInt64(0), LinkId = r.GetInt32(1), Key = r.GetString(2), Kind = r.GetString(3)[0],
                                ScaleNo = r.GetInt32(4), ReceiptNo = r.GetInt64(5),
                                SaleDate = r.IsDBNull(6) ? (DateTime?)null : r.GetDateTime(6), Amount = r.GetDecimal(7),
                                State = r.GetByte(8), InvoiceId = r.IsDBNull(9) ? (long?)null : r.GetInt64(9),
                                DocNumber = r.IsDBNull(10) ? (long?)null : r.GetInt64(10), Message = r.GetString(11),
                                Tries = r.GetInt32(12), UpdatedAt = r.GetDateTime(13)
                            });
                        }
                    }
                }
            });
            return list;
        }

        // تعداد دریافت‌های امروز و اسناد در انتظار هر درگاه
        public static Dictionary<int, Tuple<int, int>> Counts()
        {
            var map = new Dictionary<int, Tuple<int, int>>();
            Run(delegate (SqlConnection c)
            {
                // Per link, Item1 counts rows that became done since midnight by the server clock,
                // and Item2 counts rows still pending. A link with no import rows has no entry in
                // the map.
                using (var cmd = new SqlCommand("SELECT LinkID, SUM(CASE WHEN State = " + ScaleImportRow.StateDone + " AND UpdatedAt >= CAST(GETDATE() AS date) THEN 1 ELSE 0 END), SUM(CASE WHEN State = " + ScaleImportRow.StatePending + " THEN 1 ELSE 0 END) FROM dbo.TblScaleImport GROUP BY LinkID", c))
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                        map[r.GetInt32(0)] = Tuple.Create(r.GetInt32(1), r.GetInt32(2));
                }
            });
            return map;
        }

        // کنار گذاشتن سند در انتظار به دست کاربر
        public static void Skip(long importId)
        {
            Run(delegate (SqlConnection c)
            {
                // Only a pending row changes. The existing message is kept after the user-skip
                // prefix, so the earlier failure reason stays visible.
                using (var cmd = new SqlCommand("UPDATE dbo.TblScaleImport SET State = " + ScaleImportRow.StateSkipped + ", Message = N'کنار گذاشته شد (کاربر): ' + Message, UpdatedAt = GETDATE() WHERE ImportID = @id AND State = " + ScaleImportRow.StatePending, c))
                {
                    cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = importId; cmd.ExecuteNonQuery();
                }
            });
        }

        // قفل انحصاری دریافت؛ اگر قفل در دست دیگری باشد null برمی‌گردد
        public static IDisposable TryLock()
        {
            SqlConnection cn = null;
            try
            {
                // The connection is opened under a suppressed scope so it does not enlist in an
                // ambient transaction. The scope ends before the lock request runs.
                using (new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Suppress))
                {
                    cn = new SqlConnection(ConnectionString);
                    cn.Open();
                }
                // A session-owned applock with a timeout of 0 is granted at once or refused at
                // once, without waiting. It stays held for as long as this connection's session
                // lives.
                using (var cmd = new SqlCommand("DECLARE @r int; EXEC @r = sp_getapplock @Resource = 'IHesab.ScaleImport', @LockMode = 'Exclusive', @LockOwner = 'Session', @LockTimeout = 0; SELECT @r;", cn))
                {
                    // A return of zero or more means the lock was granted. The open connection is
                    // returned as the handle, and disposing it ends the session and with it the
                    // lock.
                    if (Convert.ToInt32(cmd.ExecuteScalar()) >= 0)
                        return cn;
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "قفل دریافت فاکتور ترازو"); }
            // Reached when the lock was refused or an error was logged. The connection is closed
            // so no session lingers, and null tells the caller that another session holds the
            // lock.
            if (cn != null)
                cn.Dispose();
            return null;
        }

        /// <summary>
        /// Null becomes an empty string, and longer text is truncated to max characters.
        /// </summary>
        internal static string Cut(string s, int max)
        {
            s = s ?? "";
            return s.Length <= max ? s : s.Substring(0, max);
        }
        static string Encrypt(string value)
        {
            value = value ?? "";
            return value.Length == 0 ? "" : clsPrinter.SavePrinterName(value);
        }
        static string Decrypt(string value)
        {
            if (string.IsNullOrEmpty(value))
                return "";
            // A value that clsPrinter.ReturnPrinterName cannot handle yields an empty string.
            // Trailing NUL characters are trimmed from any successful result.
            try { return clsPrinter.ReturnPrinterName(value).TrimEnd('\0'); } catch (Exception) { return ""; }
        }
    }
}
