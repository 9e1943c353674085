using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading;
using System.Transactions;
using System.Windows.Forms;

namespace BellaVan.Classes
{
    /// <summary>
    /// Concurrent-user seats for one license serial.
    ///
    /// The license key carries the allowed user count; this class enforces it.
    /// Sessions live in the books themselves (TblLicenseSession, created on
    /// first boot): a row exists while the app runs, heartbeats every 60 s,
    /// and a boot acquires one under an application lock. Live sessions with
    /// the same serial in the other books on the server count too.
    /// </summary>
    internal static class clsLicenseSeats
    {
        private const int    BeatSeconds  = 60;
        private const int    StaleSeconds = 180; // 3 missed beats = a dead process
        /// <summary>
        /// New per process, so two copies on one machine take two seats.
        /// </summary>
        private static readonly string sessionId = Guid.NewGuid().ToString("N");
        private static string connectionString;
        private static string serial;
        private static string userName = "";
        private static System.Threading.Timer timer;
        private static bool held;

        /// <summary>
        /// Idempotent, so it can run on every boot. GETDATE is server time for StartedAt, LastBeat
        /// and every DATEDIFF check, so client clocks never affect staleness.
        /// </summary>
        private const string CreateTableSql =
"\nIF OBJECT_ID(N'dbo.TblLicenseSession', N'U') IS NULL\n" +
"BEGIN\n" +
"    CREATE TABLE dbo.TblLicenseSession\n" +
"    (\n" +
"        SessionId nvarchar(64) NOT NULL CONSTRAINT PK_TblLicenseSession PRIMARY KEY,\n" +
"        Serial nvarchar(50) NOT NULL,\n" +
"        MachineName nvarchar(100) NOT NULL,\n" +
"        UserName nvarchar(100) NOT NULL,\n" +
"        StartedAt datetime NOT NULL CONSTRAINT DF_TblLicenseSession_StartedAt DEFAULT (GETDATE()),\n" +
"        LastBeat datetime NOT NULL CONSTRAINT DF_TblLicenseSession_LastBeat DEFAULT (GETDATE())\n" +
"    );\n" +
"END";

        /// <summary>Boot-time gate. False = blocked; message already in Farsi.
        /// Unmeasurable seats (DB down, SQL errors) fail open.</summary>
        public static bool TryAcquire(string user, out string message)
        {
            message = null;
            // With no active license, or a user count of zero or less, no limit is enforced.
            if (!clsSoftLock.Active || clsSoftLock.Users <= 0) return true;

            serial = clsPrinterProperty.PrinterIndexMain;
            userName = user ?? "";
            // Ambient pooled connection can sit on a transaction a procedure
            // left open; build this one fresh for genuine autocommit.
            connectionString = clsNetworkDb.BuildConnectionString(
                clsPublic.ServerName, clsPublic.CurrentDBName,
                clsPublic.DBUserName, clsPublic.DBPassword, /*pooled*/ false);

            try
            {
                // Suppress keeps these commands out of any ambient transaction, so the session row
                // commits on its own.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                {
                    Execute(CreateTableSql);
                    if (!Reserve(out message)) return false;
                }
            }
            catch
            {
                // Any failure, including the applock timeout thrown by Reserve, lets the boot
                // through.
                return true; // can't measure, don't punish
            }

            held = true;
            // The timer and exit handlers are set up once per process, so a repeated acquire does
            // not stack handlers.
            if (timer == null)
            {
                // The first beat fires one period after the boot, then every 60 s.
                timer = new System.Threading.Timer(Beat, null, BeatSeconds * 1000, BeatSeconds * 1000);
                Application.ApplicationExit += (a, b) => Release();
                AppDomain.CurrentDomain.ProcessExit += (a, b) => Release();
            }
            return true;
        }

        /// <summary>Frees the seat on clean exit. The stale sweep covers kills,
        /// so a failure here is harmless.</summary>
        public static void Release()
        {
            if (!held) return;
            // Cleared first, so a beat that races with exit stops at its held check.
            held = false;
            try
            {
                if (timer != null) timer.Dispose();
                timer = null;
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (var conn = new SqlConnection(connectionString))
                using (var cmd = new SqlCommand("DELETE FROM dbo.TblLicenseSession WHERE SessionId = @sid", conn))
                {
                    // A short timeout keeps a dead server from stalling shutdown. A row left
                    // behind ages out after StaleSeconds.
                    cmd.CommandTimeout = 5;
                    cmd.Parameters.AddWithValue("@sid", sessionId);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Exceptions are swallowed here because an unhandled one in
        /// a timer callback ends the process.
        /// </summary>
        private static void Beat(object state)
        {
            if (!held) return;
            try
            {
                using (new TransactionScope(TransactionScopeOption.Suppress))
                {
                    int rows;
                    using (var conn = new SqlConnection(connectionString))
                    using (var cmd = new SqlCommand("UPDATE dbo.TblLicenseSession SET LastBeat = GETDATE() WHERE SessionId = @sid", conn))
                    {
                        cmd.CommandTimeout = 10;
                        cmd.Parameters.AddWithValue("@sid", sessionId);
                        conn.Open();
                        rows = cmd.ExecuteNonQuery();
                    }
                    // Our row was swept: re-reserve, give the seat up if full.
                    if (rows == 0)
                    {
                        // Zero rows means the stale sweep removed our row, for example after beats
                        // stopped for more than StaleSeconds. Re-reserving reuses the same
                        // SessionId.
                        string msg;
                        if (!Reserve(out msg))
                        {
                            held = false;
                            var lost = SeatLost;
                            // Raised on the timer thread, so a handler that touches forms must
                            // marshal to the UI thread.
                            if (lost != null) lost(msg);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>Raised when our reservation was swept and the re-reservation
        /// failed; the argument is the Farsi message.</summary>
        public static event Action<string> SeatLost;

        /// <summary>Sweeps stale rows and reserves our own, under an
        /// application lock. Sessions with the same serial in the other books
        /// count too.</summary>
        private static bool Reserve(out string message)
        {
            message = null;
            int seats = clsSoftLock.Users;

            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (var tran = conn.BeginTransaction())
                {
                    using (var lockCmd = new SqlCommand(
                        "DECLARE @r int; EXEC @r = sp_getapplock @Resource = N'IHesabLicenseSeat', @LockMode = N'Exclusive', @LockOwner = N'Transaction', @LockTimeout = 10000; SELECT @r;", conn, tran))
                    {
                        // sp_getapplock returns 0 or 1 when granted and a negative value on
                        // timeout or error. The lock is owned by the transaction, so commit or
                        // rollback releases it.
                        if (Convert.ToInt32(lockCmd.ExecuteScalar()) < 0) throw new TimeoutException("قفل ظرفیت کاربر آزاد نشد.");
                    }

                    // The sweep is not filtered by serial, so stale rows of every serial in this
                    // book are removed.
                    using (var sweep = new SqlCommand(
                        "DELETE FROM dbo.TblLicenseSession WHERE DATEDIFF(SECOND, LastBeat, GETDATE()) > @stale", conn, tran))
                    {
                        sweep.Parameters.AddWithValue("@stale", StaleSeconds);
                        sweep.ExecuteNonQuery();
                    }

                    int busy = 0;
                    var names = new List<string>();
                    // Our own SessionId is excluded, so a re-reserve never counts itself.
                    using (var count = new SqlCommand(
                        "SELECT UserName, MachineName FROM dbo.TblLicenseSession WHERE Serial = @serial AND SessionId <> @sid", conn, tran))
                    {
                        count.Parameters.AddWithValue("@serial", serial);
                        count.Parameters.AddWithValue("@sid", sessionId);
                        using (var rd = count.ExecuteReader())
                        while (rd.Read()) { busy++; names.Add(rd.GetString(0) + " (" + rd.GetString(1) + ")"); }
                    }
                    // Other books are read on separate connections, outside this transaction and
                    // its lock.
                    busy += CountInOtherBooks();

                    // Example: seats 3 with two other live sessions gives busy 2, so the boot is
                    // allowed; with three it is refused.
                    if (busy >= seats)
                    {
                        // Rollback also undoes the sweep above and releases the applock.
                        tran.Rollback();
                        var sb = new StringBuilder();
                        sb.Append("ظرفیت کاربران هم\u200Cزمان این سریال پر است (").Append(seats).Append(" کاربر).");
                        if (names.Count > 0) sb.Append("\n\nکاربران واردشده: ").Append(string.Join("، ", names));
                        sb.Append("\n\nیکی از آن\u200Cها باید خارج شود، یا برای افزایش تعداد کاربر با پشتیبانی تماس بگیرید.");
                        message = sb.ToString();
                        return false;
                    }

                    // The UPDATE branch covers a re-reserve whose row is still present. The INSERT
                    // leaves StartedAt and LastBeat to their column defaults.
                    using (var upsert = new SqlCommand(
                        "\nIF EXISTS (SELECT 1 FROM dbo.TblLicenseSession WHERE SessionId = @sid)\n" +
                        "    UPDATE dbo.TblLicenseSession SET Serial = @serial, MachineName = @machine, UserName = @user, LastBeat = GETDATE() WHERE SessionId = @sid\n" +
                        "ELSE\n" +
                        "    INSERT dbo.TblLicenseSession (SessionId, Serial, MachineName, UserName) VALUES (@sid, @serial, @machine, @user)", conn, tran))
                    {
                        upsert.Parameters.AddWithValue("@sid", sessionId);
                        upsert.Parameters.AddWithValue("@serial", serial);
                        upsert.Parameters.AddWithValue("@machine", Environment.MachineName);
                        upsert.Parameters.AddWithValue("@user", userName);
                        upsert.ExecuteNonQuery();
                    }
                    tran.Commit();
                    return true;
                }
            }
        }

        /// <summary>Live sessions with our serial in the other books on the
        /// server. NOLOCK keeps the count from waiting on held locks; a dirty
        /// count is tolerated. Errors stop the count and keep what was found.</summary>
        private static int CountInOtherBooks()
        {
            int n = 0;
            try
            {
                var others = clsPublic.ListeDatabase.Select(b => b.DataBaseName)
                    .Where(name => !string.Equals(name, clsPublic.CurrentDBName, StringComparison.OrdinalIgnoreCase));
                foreach (var db in others)
                {
                    // Brackets are escaped by doubling "]" and the OBJECT_ID literal doubles
                    // single quotes, so any book name stays a single identifier.
                    string t = "[" + db.Replace("]", "]]") + "]";
                    // Uses the same stale window as the sweep: a row is counted here exactly when
                    // the sweep would keep it (<= here, > there).
                    string sql =
                        "IF OBJECT_ID(N'" + t.Replace("'", "''") + ".dbo.TblLicenseSession', N'U') IS NULL " +
                        "SELECT 0 ELSE " +
                        "SELECT COUNT(*) FROM " + t + ".dbo.TblLicenseSession WITH (NOLOCK) " +
                        "WHERE Serial = @serial AND DATEDIFF(SECOND, LastBeat, GETDATE()) <= @stale";
                    using (var conn = new SqlConnection(connectionString))
                    using (var cmd = new SqlCommand(sql, conn))
                    {
                        cmd.CommandTimeout = 10;
                        cmd.Parameters.AddWithValue("@serial", serial);
                        cmd.Parameters.AddWithValue("@stale", StaleSeconds);
                        conn.Open();
                        n += Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }
            }
            catch { }
            return n;
        }

        private static void Execute(string sql)
        {
            using (var conn = new SqlConnection(connectionString))
            using (var cmd = new SqlCommand(sql, conn))
            {
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }
}
