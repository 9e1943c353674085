/*
 * Guards an accounting database by keeping a list of allowed lock serials in a table and sealing
 * that list with a value computed from the database's family_guid and a canonical form of the
 * list. The seal is stored both in a seal table and in a database extended property. ReadState
 * rates a book as Unprotected, Tampered, Foreign or Ok by comparing both stored seals with a
 * freshly computed one, and Inspect turns any exception into an Error state. Every write goes
 * through Apply, which installs tables and guard triggers, presents a write token in CONTEXT_INFO,
 * takes an exclusive app lock, lets a callback build the new list, then rewrites list, seal and
 * property in one transaction. Startup and database switches loop through Resolve until the book
 * is acceptable, and a UI timer re-checks every two to five minutes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Transactions;
using System.Windows.Forms;

namespace BellaVan.Classes
{
    /// <summary>
    /// محافظت دفتر حسابداری با سریال قفل.
    /// فهرست سریال‌های مجاز هر دفتر در دیتابیس نگه داشته می‌شود و با مهری وابسته به هویت
    /// دیتابیس (family_guid) و همان فهرست، هم در جدول مهر و هم در ویژگی توسعه‌یافتهٔ دیتابیس
    /// بررسی می‌شود.
    /// </summary>
    internal static class clsBookGuard
    {
        internal static bool ForceEnabled;
        /// <summary>
        /// Returns true unconditionally, so every check of Enabled below lets the guard run.
        /// </summary>
        public static bool Enabled { get { return true; } }

        #region === کد درخواست برای مشتری ===

        /// <summary>کد درخواستی که مشتری برای گرفتن کد تأیید به شرکت می‌دهد.</summary>
        public static string RequestNumber(BookGuardState state)
        {
            // The request is built from the database identity and this machine's serial, the same
            // two values AuthorizeWithCode passes to clsBookAuth.Verify, so a code issued for it
            // fits only this book on this lock.
            return clsLicenseKey.FormatBookRequest(clsLicenseKey.BookRequestDigits(state.FamilyId, CurrentSerial));
        }
        #endregion

        /// <summary>
        /// One row with four columns read by ordinal in ReadState: the family_guid as text (or
        /// NULL), 1/0 for whether the seal table exists, 1/0 for whether the serial table exists,
        /// and the seal extended property text or NULL.
        /// </summary>
        private const string IdentitySql = @"
SELECT (SELECT CONVERT(nvarchar(40), family_guid) FROM sys.database_recovery_status WHERE database_id = DB_ID()),
       CASE WHEN OBJECT_ID(N'dbo.TblBookSeal') IS NULL THEN 0 ELSE 1 END,
       CASE WHEN OBJECT_ID(N'dbo.TblBookSerial') IS NULL THEN 0 ELSE 1 END,
       (SELECT TOP 1 CONVERT(nvarchar(200), value) FROM sys.extended_properties WHERE class = 0 AND name = N'IHesab.BookSeal')";

        /// <summary>
        /// Adopt refuses to run when this normalizes to an empty string.
        /// </summary>
        public static string CurrentSerial { get { return clsLicenseKey.NormalizeSerial(clsPrinterProperty.PrinterIndexMain); } }

        /// <summary>
        /// Kind recorded for serials this machine adds through Mine.
        /// </summary>
        public static BookSerialKind CurrentKind { get { return clsSoftLock.Active ? BookSerialKind.Software : BookSerialKind.Hardware; } }


        static SqlConnection Open(string connectionString)
        {
            // With pooling off, each call gets its own physical connection, so session settings
            // such as the CONTEXT_INFO set in Apply live and die with this connection.
            SqlConnectionStringBuilder b = new SqlConnectionStringBuilder(connectionString) { Pooling = false };
            // Raises a short timeout to 15 seconds and keeps a longer one, e.g. 5 becomes 15 while
            // 30 stays 30.
            b.ConnectTimeout = Math.Max(b.ConnectTimeout, 15);
            SqlConnection c = new SqlConnection(b.ConnectionString); c.Open(); return c;
        }

        public static string ConnectionStringFor(string database)
        {
            // Keeps the server and credentials of the current connection and swaps only the
            // database name.
            SqlConnectionStringBuilder b = new SqlConnectionStringBuilder(clsPublic.strConnectionString); b.InitialCatalog = database; return b.ConnectionString;
        }


        /// <summary>
        /// Each entry becomes "kind:normalized serial", sorted ordinally and joined with newlines,
        /// so row order and formatting removed by NormalizeSerial do not change the seal; rows read
        /// as B then A give the same text as A then B.
        /// </summary>
        public static string Canonical(IEnumerable<BookSerial> list)
        {
            return string.Join("\n", list.Select(s => ((byte)s.Kind).ToString(CultureInfo.InvariantCulture) + ":" + clsLicenseKey.NormalizeSerial(s.Serial))
                                         .OrderBy(x => x, StringComparer.Ordinal));
        }

        /// <summary>
        /// Apply calls this inside its locked transaction so the list it rewrites is the one just
        /// checked; Inspect passes a null transaction.
        /// </summary>
        static BookGuardState ReadState(SqlConnection cn, SqlTransaction tx)
        {
            BookGuardState s = new BookGuardState();
            bool sealExists, tableExists; string seal, recorded;
            using (SqlCommand c = new SqlCommand(IdentitySql, cn, tx))
            using (SqlDataReader r = c.ExecuteReader())
            {
                // The identity query has no FROM clause, so it always yields exactly one row.
                r.Read();
                s.FamilyId = r.IsDBNull(0) ? "" : r.GetString(0);
                sealExists = r.GetInt32(1) == 1; tableExists = r.GetInt32(2) == 1;
                recorded = r.IsDBNull(3) ? null : r.GetString(3);
            }
            // The seal and serial tables are queried only when they exist, so a fresh database
            // yields a null seal and an empty list without errors.
            seal = null;
            if (sealExists)
                using (SqlCommand c = new SqlCommand("SELECT TOP 1 Seal FROM dbo.TblBookSeal WHERE Id = 1", cn, tx))
                { var v = c.ExecuteScalar(); seal = (v == null || v is DBNull) ? null : Convert.ToString(v); }
            if (tableExists)
                using (SqlCommand c = new SqlCommand("SELECT Id, Kind, Serial, Note, AddedAt, AddedBy FROM dbo.TblBookSerial ORDER BY Id", cn, tx))
                using (SqlDataReader r = c.ExecuteReader())
                    while (r.Read())
                        s.Serials.Add(new BookSerial
                        {
                            Id = r.GetInt32(0), Kind = (BookSerialKind)r.GetByte(1),
                            Serial = r.GetString(2), Note = r.GetString(3), AddedAt = r.GetDateTime(4), AddedBy = r.GetString(5)
                        });

            // Any one of the three traces counts as evidence that protection was set up, so
            // deleting part of it reads as Tampered rather than Unprotected.
            s.Witness = seal != null || s.Serials.Count > 0 || recorded != null;
            if (!s.Witness) { s.Status = BookGuardStatus.Unprotected; return s; }
            // Recomputed from the list just read; both the table seal and the extended property
            // must equal it.
            string expected = clsLicenseKey.BookSeal(s.FamilyId, Canonical(s.Serials));
            // A partial set, such as a seal row with an emptied serial table, means the protection
            // was cut down.
            if (seal == null || s.Serials.Count == 0 || recorded == null)
                { s.Status = BookGuardStatus.Tampered; s.Message = "فهرست سریال‌های مجاز این دفتر ناقص یا پاک شده است."; }
            else if (!string.Equals(seal, expected, StringComparison.Ordinal) || !string.Equals(recorded, expected, StringComparison.Ordinal))
                { s.Status = BookGuardStatus.Tampered; s.Message = "فهرست سریال‌های مجاز این دفتر با مهرش نمی‌خواند (در دیتابیس دست‌کاری شده یا از دفتر دیگری کپی شده است)."; }
            else
                s.Status = s.Contains(CurrentSerial) ? BookGuardStatus.Ok : BookGuardStatus.Foreign;
            return s;
        }

        public static BookGuardState Inspect(string connectionString)
        {
            try
            {
                // Suppressing any ambient transaction keeps this read from enlisting in a caller's
                // TransactionScope.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (SqlConnection cn = Open(connectionString))
                    return ReadState(cn, null);
            }
            catch (Exception ex)
            { return new BookGuardState { Status = BookGuardStatus.Error, Message = ex.Message }; }
        }
        /// <summary>
        /// Checks the database the application is currently connected to.
        /// </summary>
        public static BookGuardState InspectCurrent() { return Inspect(clsPublic.strConnectionString); }

        #region === اعمال = مهر واحد در کل جدول ===

        static string TokenHex()
        {
            // Renders the token bytes as a 0x hex literal so it can be embedded in the trigger
            // text.
            return "0x" + string.Concat(clsLicenseKey.BookWriteToken().Select(b => b.ToString("X2")));
        }

        static string SchemaSql()
        {
            string token = TokenHex();
            // The trigger compares the first 16 bytes of the session's CONTEXT_INFO with the
            // token; a NULL context becomes 0x00 and fails, so any insert, update or delete from a
            // session that has not set the token is rolled back with an error.
            string triggerBody = @"
AFTER INSERT, UPDATE, DELETE AS
BEGIN
    SET NOCOUNT ON;
    IF ISNULL(SUBSTRING(CONTEXT_INFO(), 1, 16), 0x00) <> " + token + @"
    BEGIN
        ROLLBACK TRANSACTION;
        RAISERROR(N'This table is protected by IHesab: the list of serials allowed to open this book can only be changed from inside the application.', 16, 1);
    END
END";
            // CREATE TRIGGER must start its own batch, hence EXEC with quotes doubled; the trigger
            // is created only if missing, and ENABLE TRIGGER ALL turns a disabled guard back on at
            // every write.
            Func<string, string, string> define = (name, table) =>
                "IF NOT EXISTS (SELECT 1 FROM sys.triggers WHERE name = N'" + name + "' AND parent_id = OBJECT_ID(N'dbo." + table + "'))\n" +
                "    EXEC(N'CREATE TRIGGER dbo." + name + " ON dbo." + table + " WITH ENCRYPTION " + triggerBody.Replace("'", "''") + "');\n" +
                "ALTER TABLE dbo." + table + " ENABLE TRIGGER ALL;\n";
            // Creates each table only if it is missing, so this script can run before every Apply.
            return @"
IF OBJECT_ID(N'dbo.TblBookSerial') IS NULL
    CREATE TABLE dbo.TblBookSerial (Id int IDENTITY(1,1) NOT NULL PRIMARY KEY, Kind tinyint NOT NULL, Serial nvarchar(40) NOT NULL,
        Note nvarchar(120) NOT NULL DEFAULT N'', AddedAt datetime NOT NULL DEFAULT GETDATE(), AddedBy nvarchar(80) NOT NULL DEFAULT N'');
IF OBJECT_ID(N'dbo.TblBookSeal') IS NULL
    CREATE TABLE dbo.TblBookSeal (Id int NOT NULL PRIMARY KEY, Seal nvarchar(64) NOT NULL, Stamp datetime NOT NULL DEFAULT GETDATE());
" + define("trgBookSerialGuard", "TblBookSerial") + define("trgBookSealGuard", "TblBookSeal");
        }

        /// <summary>
        /// Parameters are attached in the order given; the 60 second timeout applies to each
        /// statement.
        /// </summary>
        static void Exec(SqlConnection cn, SqlTransaction tx, string sql, params SqlParameter[] parameters)
        {
            using (SqlCommand c = new SqlCommand(sql, cn, tx))
            {
                c.CommandTimeout = 60;
                foreach (SqlParameter p in parameters) c.Parameters.Add(p);
                c.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// Takes the current state, asks mutate for the complete new list and replaces everything;
        /// mutate signals refusal by throwing, which rolls back with nothing written.
        /// </summary>
        static void Apply(string connectionString, Func<BookGuardState, List<BookSerial>> mutate)
        {
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection cn = Open(connectionString))
            {
                // Schema and triggers are set up outside the transaction, before the token is
                // presented.
                Exec(cn, null, SchemaSql());
                // Set on the connection rather than in the transaction, so every statement of this
                // session passes the triggers' token check.
                Exec(cn, null, "SET CONTEXT_INFO @t",
                    new SqlParameter("@t", SqlDbType.VarBinary, 128) { Value = clsLicenseKey.BookWriteToken() });
                using (SqlTransaction tx = cn.BeginTransaction())
                {
                    try
                    {
                        // Exclusive app lock owned by the transaction with a 20 second wait; a
                        // negative return means it was not granted, and commit or rollback
                        // releases it, serialising writers on different machines.
                        using (SqlCommand c = new SqlCommand(
                            "DECLARE @r int; EXEC @r = sp_getapplock @Resource = N'IHesab.BookGuard', @LockMode = N'Exclusive', @LockOwner = N'Transaction', @LockTimeout = 20000; SELECT @r;", cn, tx))
                            if (Convert.ToInt32(c.ExecuteScalar()) < 0)
                                throw new BookGuardException("دفتر الان توسط کامپیوتر دیگری در حال تغییر است؛ چند ثانیه بعد دوباره امتحان کنید.");
                        // Read under the lock, so mutate decides on the latest list.
                        BookGuardState state = ReadState(cn, tx);
                        List<BookSerial> result = mutate(state);
                        // An empty list would make ReadState report Tampered, so it is refused.
                        if (result == null || result.Count == 0) throw new BookGuardException("فهرست سریال‌های مجاز نباید خالی شود.");
                        // Same Canonical and BookSeal as ReadState, so after commit ReadState's
                        // expected value matches both stored seals.
                        string seal = clsLicenseKey.BookSeal(state.FamilyId, Canonical(result));
                        // The list is replaced wholesale; identity Ids are regenerated, so an Id
                        // seen in an earlier read may no longer exist afterwards.
                        Exec(cn, tx, "DELETE FROM dbo.TblBookSerial");
                        foreach (BookSerial s in result)
                            Exec(cn, tx,
                                "INSERT INTO dbo.TblBookSerial (Kind, Serial, Note, AddedAt, AddedBy) VALUES (@k, @s, @n, @a, @b)",
                                new SqlParameter("@k", SqlDbType.TinyInt) { Value = (byte)s.Kind },
                                new SqlParameter("@s", SqlDbType.NVarChar, 40) { Value = clsLicenseKey.NormalizeSerial(s.Serial) },
                                new SqlParameter("@n", SqlDbType.NVarChar, 120) { Value = Cut(s.Note, 120) },
                                new SqlParameter("@a", SqlDbType.DateTime) { Value = s.AddedAt == DateTime.MinValue ? DateTime.Now : s.AddedAt },
                                new SqlParameter("@b", SqlDbType.NVarChar, 80) { Value = Cut(s.AddedBy, 80) });
                        // Row Id 1 is the one ReadState reads.
                        Exec(cn, tx, "DELETE FROM dbo.TblBookSeal; INSERT INTO dbo.TblBookSeal (Id, Seal) VALUES (1, @seal);",
                            new SqlParameter("@seal", SqlDbType.NVarChar, 64) { Value = seal });
                        // Adds the property on the first write and updates it afterwards.
                        Exec(cn, tx, @"IF EXISTS (SELECT 1 FROM sys.extended_properties WHERE class = 0 AND name = N'IHesab.BookSeal')
                                           EXEC sp_updateextendedproperty @name = N'IHesab.BookSeal', @value = @seal
                                       ELSE
                                           EXEC sp_addextendedproperty @name = N'IHesab.BookSeal', @value = @seal;",
                            new SqlParameter("@seal", SqlDbType.NVarChar, 64) { Value = seal });
                        tx.Commit();
                    }
                    catch { try { tx.Rollback(); } catch { } throw; }
                }
                // Clears the token from the session; a failure here is ignored because the
                // connection is closed right after.
                try { Exec(cn, null, "SET CONTEXT_INFO 0x"); } catch { }
            }
        }

        /// <summary>
        /// Null becomes empty, text is trimmed and cut to the column width, e.g. 130 characters
        /// become 120.
        /// </summary>
        static string Cut(string text, int max) { text = (text ?? "").Trim(); return text.Length <= max ? text : text.Substring(0, max); }

        static BookSerial Mine(string note)
        {
            // Entry for this machine's serial, stamped with the current user and machine through
            // Who.
            return new BookSerial { Kind = CurrentKind, Serial = CurrentSerial, Note = note, AddedAt = DateTime.Now, AddedBy = Who() };
        }

        static string Who() { return Environment.UserName + "@" + Environment.MachineName; }

        #endregion

        #region === API مدیر ===

        /// <summary>
        /// اولین اجرا: فقط وقتی چیزی می‌نویسد که دفتر هیچ نشانی از محافظت نداشته باشد؛
        /// در غیر این صورت false برمی‌گرداند و چیزی نمی‌نویسد.
        /// </summary>
        public static bool Adopt(string connectionString)
        {
            // Thrown before any connection is made, so nothing is written.
            if (CurrentSerial.Length == 0) throw new BookGuardException("سریال قفل این سیستم معلوم نیست.");
            try
            {
                Apply(connectionString, state =>
                {
                    // Another machine may have protected the book between the caller's Inspect and
                    // this lock; throwing aborts the transaction and the catch below turns it into
                    // false.
                    if (state.Witness) throw new Changed();
                    return new List<BookSerial> { Mine("ثبت خودکار در اولین اجرا") };
                });
                return true;
            }
            catch (Changed) { return false; }
        }

        private sealed class Changed : Exception { }


        static void RequireMain()
        {
            // Only the main user may edit the list.
            if (!clsAccess.IsMainUser(clsPublic.shortUserID))
                throw new BookGuardException("فقط مدیر سیستم (کاربر اصلی) می‌تواند سریال‌های مجاز دفتر را تغییر دهد.");
        }

        /// <summary>
        /// Returns null on success, otherwise a message for the user; unexpected errors are also
        /// logged.
        /// </summary>
        public static string AddSerial(BookSerialKind kind, string serial, string note)
        {
            try
            {
                RequireMain();
                string s = clsLicenseKey.NormalizeSerial(serial);
                // Validated after normalization, so the rule applies to the stored form.
                if (!ValidSerial(s)) throw new BookGuardException("سریال معتبر نیست؛ فقط حرف انگلیسی و رقم، بین ۳ تا ۳۲ نویسه.");
                Apply(clsPublic.strConnectionString, state =>
                {
                    // Checked under the lock: only a machine whose own serial is allowed, in an Ok
                    // book, may add.
                    RequireHealthy(state);
                    if (state.Contains(s)) throw new BookGuardException("این سریال قبلاً در فهرست هست.");
                    // A copy of the existing list plus the new entry; Apply rewrites all of it.
                    return new List<BookSerial>(state.Serials) { new BookSerial { Kind = kind, Serial = s, Note = note, AddedAt = DateTime.Now, AddedBy = Who() } };
                });
                return null;
            }
            catch (BookGuardException ex) { return ex.Message; }
            catch (Exception ex) { clsErrorLog.Write(ex, "افزودن سریال مجاز دفتر"); return "ثبت سریال انجام نشد: " + ex.Message; }
        }

        public static string RemoveSerial(int id)
        {
            try
            {
                RequireMain();
                Apply(clsPublic.strConnectionString, state =>
                {
                    RequireHealthy(state);
                    // Id is looked up in the state read under the lock, since a concurrent write
                    // renumbers rows.
                    BookSerial target = state.Serials.FirstOrDefault(x => x.Id == id);
                    if (target == null) throw new BookGuardException("این ردیف دیگر در فهرست نیست.");
                    // Keeps the editing machine's own serial, so a removal here never locks it out
                    // or empties the list.
                    if (string.Equals(clsLicenseKey.NormalizeSerial(target.Serial), CurrentSerial, StringComparison.Ordinal))
                        throw new BookGuardException("سریالی را که الان با آن کار می‌کنید نمی‌توانید حذف کنید.");
                    return state.Serials.Where(x => x.Id != id).ToList();
                });
                return null;
            }
            catch (BookGuardException ex) { return ex.Message; }
            catch (Exception ex) { clsErrorLog.Write(ex, "حذف سریال مجاز دفتر"); return "حذف انجام نشد: " + ex.Message; }
        }

        static void RequireHealthy(BookGuardState state)
        {
            // Tampered carries its own explanation; anything else other than Ok, including Foreign
            // and Error, gets the generic message.
            if (state.Status == BookGuardStatus.Tampered) throw new BookGuardException(state.Message);
            if (state.Status != BookGuardStatus.Ok) throw new BookGuardException("سریال این سیستم در فهرست مجاز این دفتر نیست.");
        }

        static bool ValidSerial(string s)
        {
            // Accepts 3 to 32 characters of digits and uppercase A–Z only; "AB" is too short and
            // any lowercase letter left by NormalizeSerial fails.
            if (s.Length < 3 || s.Length > 32) return false;
            return s.All(c => (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z'));
        }
        #endregion
        #region === تأیید با کد شرکت ===

        public static string AuthorizeWithCode(string connectionString, string code)
        {
            // Minutes left are rounded up with a floor of one, e.g. 90 seconds left shows 2.
            if (DateTime.Now < blockedUntil)
                return "تلاش‌های ناموفق زیاد بود؛ " + Math.Max(1, (int)Math.Ceiling((blockedUntil - DateTime.Now).TotalMinutes)) + " دقیقهٔ دیگر دوباره امتحان کنید.";
            try
            {
                BookGuardState state = Inspect(connectionString);
                if (state.Status == BookGuardStatus.Error)
                    return "دفتر خوانده نشد: " + state.Message;
                // Nothing to authorize: the book already accepts this serial or carries no
                // protection.
                if (state.Status == BookGuardStatus.Ok || state.Status == BookGuardStatus.Unprotected)
                    return null;
                if (!clsBookAuth.Verify(state.FamilyId, CurrentSerial, code))
                {
                    // Each wrong code costs 800 ms; the fifth in a row resets the count and blocks
                    // attempts for five minutes.
                    System.Threading.Thread.Sleep(800);
                    if (++failures >= 5)
                    { failures = 0; blockedUntil = DateTime.Now.AddMinutes(5); }
                    return "کد تأیید درست نیست؛ این کد باید برای همین دفتر و همین سریال ساخته شده باشد.";
                }
                failures = 0;
                // Apply re-reads the book: a tampered list is replaced by this machine alone, a
                // list already holding the serial is rewritten and resealed as is, otherwise this
                // serial is appended.
                Apply(connectionString, current =>
                {
                    if (current.Status == BookGuardStatus.Tampered)
                        return new List<BookSerial> { Mine("تأیید با کد شرکت (فهرست پیشین خراب بود)") };
                    if (current.Contains(CurrentSerial))
                        return current.Serials;
                    return new List<BookSerial>(current.Serials) { Mine("تأیید با کد شرکت") };
                });
                return null;
            }
            catch (BookGuardException ex) { return ex.Message; }
            catch (Exception ex) { clsErrorLog.Write(ex, "تأیید دفتر با کد"); return "ثبت انجام نشد: " + ex.Message; }
        }
        #endregion

        #region === اعمال در زمان اجرا ===

        /// <summary>
        /// Startup check on the current book, allowed to adopt an unprotected one; the periodic
        /// watch starts only once the book is accepted.
        /// </summary>
        public static bool Enforce(IWin32Window owner)
        {
            if (!Enabled) return true;
            bool ok = Resolve(owner, clsPublic.strConnectionString, adopt: true);
            if (ok) StartWatch();
            return ok;
        }

        public static bool EnsureAuthorized(IWin32Window owner, string database)
        {
            // Check for opening another database, without adopting it and with a cancel button
            // instead of exit.
            return Enabled ? Resolve(owner, ConnectionStringFor(database), adopt: false, cancelText: "انصراف") : true;
        }

        static bool Resolve(IWin32Window owner, string cs, bool adopt, string cancelText = "خروج از برنامه")
        {
            // Each round inspects afresh; after 100 rounds without a decision access is refused.
            for (int guard = 0; guard < 100; guard++)
            {
                BookGuardState state = Inspect(cs);
                switch (state.Status)
                {
                    case BookGuardStatus.Ok:
                        // Records that the book in use was protected, so WatchTick treats a later
                        // Unprotected result as a wipe.
                        protectedAtStart |= adopt; return true;
                    case BookGuardStatus.Unprotected:
                        if (!adopt) return true;
                        // Adopt errors are logged and the book is allowed; if Adopt returned
                        // false, the next round sees the other machine's protection.
                        try { Adopt(cs); protectedAtStart = true; } catch (Exception ex) { clsErrorLog.Write(ex, "محافظت دفتر با سریال"); return true; }
                        break;
                    default:
                        // Foreign, Tampered and Error all open the dialog; OK or Retry loops to
                        // re-inspect, any other result refuses.
                        using (clsBookGuardDialog dlg = new clsBookGuardDialog(state, cs, cancelText))
                        {
                            DialogResult r = owner == null ? dlg.ShowDialog() : dlg.ShowDialog(owner);
                            if (r == DialogResult.Retry || r == DialogResult.OK) break;
                            return false;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// Non-UI form of the check that throws instead of showing a dialog.
        /// </summary>
        public static void RequireAuthorized()
        {
            if (!Enabled) return;
            string cs = clsPublic.strConnectionString;
            BookGuardState s = Inspect(cs);
            if (s.Status == BookGuardStatus.Unprotected)
            {
                try { Adopt(cs); } catch (Exception ex) { clsErrorLog.Write(ex, "محافظت دفتر با سریال"); }
                // Re-inspected because Adopt may have failed or lost the race; a book still
                // unprotected is allowed.
                s = Inspect(cs);
                if (s.Status == BookGuardStatus.Unprotected) return;
            }
            if (s.Status != BookGuardStatus.Ok)
                throw new InvalidOperationException("این دفتر برای سریال این سیستم مجاز نیست. " + s.Message);
        }

        #endregion

        #region === بررسی دوره‌ای ===

        /// <summary>
        /// failures and blockedUntil throttle AuthorizeWithCode; protectedAtStart and blocking
        /// belong to the periodic check.
        /// </summary>
        static int failures;
        static bool protectedAtStart;
        static Timer watchTimer;
        static bool blocking;
        static DateTime blockedUntil = DateTime.MinValue;
        static readonly Random random = new Random();
        /// <summary>
        /// Repeated calls do nothing once the timer exists; this is the Windows Forms Timer, so
        /// Tick runs on the UI thread.
        /// </summary>
        public static void StartWatch()
        {
            if (watchTimer != null || !Enabled) return;
            watchTimer = new Timer();
            watchTimer.Tick += (a, b) => WatchTick();
            ScheduleWatch();
        }

        static void ScheduleWatch()
        {
            // Between 120 and 300 seconds inclusive, converted to milliseconds.
            watchTimer.Interval = random.Next(2 * 60, 5 * 60 + 1) * 1000; // هر ۲ تا ۵ دقیقه
            watchTimer.Start();
        }

        static void WatchTick()
        {
            // Stopped during the check so a dialog that stays open does not queue further ticks;
            // the finally below restarts it.
            watchTimer.Stop();
            try
            {
                if (blocking) return;
                BookGuardState state = InspectCurrent();
                // Acts only on Foreign, Tampered, or Unprotected after the book was protected at
                // start; Ok and Error are ignored.
                if (state.Status != BookGuardStatus.Foreign && state.Status != BookGuardStatus.Tampered &&
                    !(state.Status == BookGuardStatus.Unprotected && protectedAtStart))
                    return;
                // A wiped book is shown to the user as Tampered.
                if (state.Status == BookGuardStatus.Unprotected)
                    state = new BookGuardState { Status = BookGuardStatus.Tampered, FamilyId = state.FamilyId, Message = "فهرست سریال‌های مجاز این دفتر حین کار پاک شده است." };
                blocking = true;
                try
                {
                    using (clsBookGuardDialog dlg = new clsBookGuardDialog(state, clsPublic.strConnectionString, "خروج از برنامه"))
                    {
                        Form active = Form.ActiveForm;
                        // Any result other than OK ends the process.
                        if ((active != null && active.Visible ? dlg.ShowDialog(active) : dlg.ShowDialog()) != DialogResult.OK)
                            Environment.Exit(0);
                    }
                }
                finally { blocking = false; }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "بررسی دوره‌ای سریال‌های مجاز دفتر"); }
            finally { ScheduleWatch(); }
        }
        #endregion

        #region === محدودیت تلاش ===

        /// <summary>
        /// Clears the failure count and any active block.
        /// </summary>
        internal static void ResetThrottle() { failures = 0; blockedUntil = DateTime.MinValue; }

        #endregion
    }
}
