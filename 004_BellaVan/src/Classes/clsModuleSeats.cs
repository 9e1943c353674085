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
    /// How many people hold a module at the same time.
    ///
    /// <para>Presence lives in <c>TblLicenseModuleSession</c> (one row per app session
    /// and module, refreshed every minute by a timer). A row older than 180 s is
    /// considered gone; that cleanup runs inside the reservation, under an application
    /// lock, so the cleanup and the count stand together. Seats held in the company's
    /// other books are counted as well.</para>
    /// </summary>
    internal static class clsModuleSeats
    {
        /// <summary>
        /// A session that stops beating is reclaimable once its last beat is more than 180 s old,
        /// roughly three missed 60 s beats.
        /// </summary>
        private const int BeatSeconds = 60;
        internal const int StaleSeconds = 180;

        /// <summary>
        /// This runs before every reservation and does nothing once the table exists. The primary
        /// key allows one row per session and module.
        /// </summary>
        private const string CreateTableSql = @"
IF OBJECT_ID(N'dbo.TblLicenseModuleSession', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.TblLicenseModuleSession
    (
        SessionId nvarchar(64) NOT NULL,
        Module tinyint NOT NULL,
        Serial nvarchar(50) NOT NULL,
        MachineName nvarchar(100) NOT NULL,
        UserName nvarchar(100) NOT NULL,
        StartedAt datetime NOT NULL CONSTRAINT DF_TblLicenseModuleSession_StartedAt DEFAULT (GETDATE()),
        LastBeat datetime NOT NULL CONSTRAINT DF_TblLicenseModuleSession_LastBeat DEFAULT (GETDATE()),
        CONSTRAINT PK_TblLicenseModuleSession PRIMARY KEY (SessionId, Module)
    );
END";

        // -------------------------------------------------------------
        // Client side: one reservation per login, one heartbeat thread
        // -------------------------------------------------------------

        private static readonly string sessionId = Guid.NewGuid().ToString("N");
        private static string connectionString;
        private static string serial;
        /// <summary>
        /// held and denied are changed by the timer thread and read by the UI, so every access
        /// takes the lock.
        /// </summary>
        private static readonly HashSet<LicenseModule> held = new HashSet<LicenseModule>();
        private static readonly List<string> denied = new List<string>();
        private static System.Threading.Timer timer;
        private static string userName = "";
        private static bool loggedIn;

        /// <summary>Messages for the modules whose cap is already full — the login
        /// reports them and leaves those modules off rather than failing the whole
        /// login.</summary>
        public static string DeniedMessage
        {
            // Messages are separated by a blank line. The result is null when nothing was denied.
            get { lock (denied) return denied.Count == 0 ? null : string.Join("\n\n", denied); }
        }

        /// <summary>Whether this session currently holds a seat for the module.</summary>
        public static bool Holds(LicenseModule module)
        {
            // Before any login attempt nothing has been reserved, so nothing is denied.
            if (!clsModuleLicense.Enforced || !loggedIn) return true;
            lock (held) return held.Contains(module);
        }

        /// <summary>Reserves a seat for each licensed module the user has rights to.</summary>
        public static void OnLogin(string user, Func<LicenseModule, bool> wantsModule)
        {
            if (!clsModuleLicense.Enforced) return;

            // Seat rows are keyed by the main serial. Apply stores the trimmed serial in
            // PrinterIndexMain after a successful activation.
            serial = clsModuleLicense.SerialProvider != null
                ? clsModuleLicense.SerialProvider() : clsPrinterProperty.PrinterIndexMain;
            userName = user ?? "";
            connectionString = clsNetworkDb.BuildConnectionString(
                clsPublic.ServerName, clsPublic.CurrentDBName,
                clsPublic.DBUserName, clsPublic.DBPassword, false);

            // A repeat login starts from nothing: earlier denials and held seats are dropped
            // before reserving again.
            lock (denied) denied.Clear();
            lock (held) held.Clear();

            foreach (LicenseModule module in Enum.GetValues(typeof(LicenseModule)))
            {
                // Users returns 0 unless the line is Valid, so expired or invalid modules are
                // skipped like unlicensed ones.
                int cap = clsModuleLicense.Users(module);
                if (cap <= 0) continue;            // not licensed: trial applies, not a counter
                if (!wantsModule(module)) continue; // no right to use it: no seat wasted

                string message;
                // A seat held on a sibling book of the same company is counted too.
                if (TryReserve(connectionString, serial, module, cap, sessionId, userName,
                    clsPublic.ListeDatabase.Select(b => b.DataBaseName)
                        .Where(n => !string.Equals(n, clsPublic.CurrentDBName, StringComparison.OrdinalIgnoreCase)),
                    out message))
                {
                    lock (held) held.Add(module);
                }
                else
                {
                    lock (denied) denied.Add(message);
                }
            }

            // This is set only after the loop, so until then Holds answers true for every module.
            loggedIn = true;
            lock (held)
            {
                // The timer and exit hooks are set up only when at least one seat is held. The
                // first tick comes after 60 s, then every 60 s.
                if (held.Count > 0 && timer == null)
                {
                    timer = new System.Threading.Timer(Beat, null, BeatSeconds * 1000, BeatSeconds * 1000);
                    // Both hooks may fire. The second call finds held empty and skips the delete.
                    Application.ApplicationExit += delegate { Release(); };
                    AppDomain.CurrentDomain.ProcessExit += delegate { Release(); };
                }
            }
        }

        /// <summary>Gives the seats back on a clean exit. A crash leaves the rows behind
        /// and the stale window frees them.</summary>
        public static void Release()
        {
            LicenseModule[] modules;
            lock (held)
            {
                // held is emptied under the lock before any database work, so a beat that starts
                // afterwards has nothing to refresh.
                modules = held.ToArray();
                held.Clear();
            }
            if (timer != null) timer.Dispose();
            timer = null;

            if (modules.Length == 0) return;
            // One delete by session removes this process's rows for every module.
            ReleaseRows(connectionString, sessionId);
        }

        internal static void ReleaseRows(string connection, string session)
        {
            try
            {
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (SqlConnection cnn = new SqlConnection(connection))
                using (SqlCommand command = new SqlCommand(
                    "DELETE FROM dbo.TblLicenseModuleSession WHERE SessionId = @sid", cnn))
                {
                    // The short timeout keeps exit from hanging. A failed delete is left to the
                    // stale window.
                    command.CommandTimeout = 5;
                    command.Parameters.AddWithValue("@sid", session);
                    cnn.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch { }
        }

        private static void Beat(object state)
        {
            LicenseModule[] modules;
            // The loop works on a snapshot so the database calls run without holding the lock.
            lock (held) modules = held.ToArray();

            foreach (LicenseModule module in modules)
            {
                try
                {
                    using (new TransactionScope(TransactionScopeOption.Suppress))
                    {
                        int updated;
                        using (SqlConnection cnn = new SqlConnection(connectionString))
                        using (SqlCommand command = new SqlCommand(
                            "UPDATE dbo.TblLicenseModuleSession SET LastBeat = GETDATE() WHERE SessionId = @sid AND Module = @m", cnn))
                        {
                            command.CommandTimeout = 10;
                            command.Parameters.AddWithValue("@sid", sessionId);
                            command.Parameters.AddWithValue("@m", (byte)module);
                            cnn.Open();
                            updated = command.ExecuteNonQuery();
                        }
                        // The seat row went missing while the session still holds the
                        // module: take a new seat, and if there is none left, say so
                        // like at login.
                        if (updated == 0)
                        {
                            string message;
                            // A line that is no longer Valid gives a limit of 0, and held >= 0
                            // always refuses, so a lapsed license loses its seat here. A refusal
                            // drops the module from held, so Holds turns false mid-session and the
                            // message joins DeniedMessage.
                            if (!TryReserve(connectionString, serial, module,
                                    clsModuleLicense.Users(module), sessionId, userName, null, out message))
                            {
                                lock (held) held.Remove(module);
                                lock (denied) denied.Add(message);
                            }
                        }
                    }
                }
                catch { }
            }
        }

        // -------------------------------------------------------------
        // The reservation
        // -------------------------------------------------------------

        /// <summary>Reserves a seat. Holding the same module already counts as holding:
        /// the row is refreshed, not added.</summary>
        internal static bool TryReserve(string connection, string serialNumber,
            LicenseModule module, int limit, string session, string user,
            IEnumerable<string> otherBooks, out string message)
        {
            // On the catch path the result is true and message stays null.
            message = null;
            try
            {
                // Suppress keeps table creation and the reservation out of any caller's
                // transaction. The reservation uses its own SqlTransaction.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                {
                    // The table is created on its own connection before the reservation
                    // transaction opens.
                    using (SqlConnection cnn = new SqlConnection(connection))
                    using (SqlCommand create = new SqlCommand(CreateTableSql, cnn))
                    {
                        cnn.Open();
                        create.ExecuteNonQuery();
                    }
                    return Reserve(connection, serialNumber, module, limit, session, user, otherBooks, out message);
                }
            }
            catch
            {
                // A licensing helper must never block signing in: on a transport
                // problem, let the user in and let the next interval try again.
                return true;
            }
        }

        private static bool Reserve(string connection, string serialNumber,
            LicenseModule module, int limit, string session, string user,
            IEnumerable<string> otherBooks, out string message)
        {
            message = null;
            using (SqlConnection cnn = new SqlConnection(connection))
            {
                cnn.Open();
                using (SqlTransaction transaction = cnn.BeginTransaction())
                {
                    // One reservation at a time: read-then-write is check-then-act, so
                    // two machines could both see 0 of 1 and both pass otherwise.
                    using (SqlCommand lockCommand = new SqlCommand(
                        "DECLARE @r int; EXEC @r = sp_getapplock @Resource = N'IHesabLicenseModuleSeat', @LockMode = N'Exclusive', @LockOwner = N'Transaction', @LockTimeout = 10000; SELECT @r;",
                        cnn, transaction))
                    {
                        // sp_getapplock returns 0 or 1 when granted, and a negative code on
                        // timeout, cancel or deadlock; it waits up to 10 s. The transaction owns
                        // the lock, so commit or rollback releases it. App locks belong to the
                        // current database, so this serializes reservations within this book only.
                        int result = Convert.ToInt32(lockCommand.ExecuteScalar());
                        if (result < 0) throw new TimeoutException("قفل ظرفیت ماژول آزاد نشد.");
                    }

                    // Inside the lock, so the recycling and the count stand together:
                    // a crashed or killed session frees its seat here.
                    using (SqlCommand cleanup = new SqlCommand(
                        "DELETE FROM dbo.TblLicenseModuleSession WHERE DATEDIFF(SECOND, LastBeat, GETDATE()) > @stale",
                        cnn, transaction))
                    {
                        // GETDATE() on both sides means server time, and client clocks play no
                        // part. The delete covers every serial and module, not only the one being
                        // reserved.
                        cleanup.Parameters.AddWithValue("@stale", StaleSeconds);
                        cleanup.ExecuteNonQuery();
                    }

                    // Own rows are excluded by SessionId, so refreshing a seat this session
                    // already holds does not count against it.
                    int held = 0;
                    List<string> who = new List<string>();
                    using (SqlCommand count = new SqlCommand(
                        "SELECT UserName, MachineName FROM dbo.TblLicenseModuleSession WHERE Serial = @serial AND Module = @m AND SessionId <> @sid",
                        cnn, transaction))
                    {
                        count.Parameters.AddWithValue("@serial", serialNumber);
                        count.Parameters.AddWithValue("@m", (byte)module);
                        count.Parameters.AddWithValue("@sid", session);
                        using (SqlDataReader reader = count.ExecuteReader())
                            while (reader.Read())
                            {
                                held++;
                                who.Add(reader.GetString(0) + " (" + reader.GetString(1) + ")");
                            }
                    }

                    // Seats held in the company's other books count too.
                    held += CountInOtherBooks(connection, serialNumber, module, otherBooks);

                    // Cap full: refuse, roll back, and say who holds the seats.
                    if (held >= limit)
                    {
                        // This runs when held >= limit. Example: with a limit of 2, one other live
                        // row gives 1 < 2 and the seat is taken; two others give 2 >= 2 and it is
                        // refused.
                        transaction.Rollback();
                        StringBuilder text = new StringBuilder();
                        text.Append("ظرفیت کاربران هم‌زمان ماژول «").Append(clsModuleLicense.Title(module))
                            .Append("» پر است (").Append(limit).Append(" کاربر)، پس این ماژول برای شما فعال نشد.");
                        if (who.Count > 0)
                            text.Append("\n\nکاربران در حال استفاده: ").Append(string.Join("، ", who));
                        text.Append("\n\nیکی از آن‌ها باید از برنامه خارج شود، یا برای افزایش تعداد کاربر این ماژول با پشتیبانی تماس بگیرید.");
                        message = text.ToString();
                        return false;
                    }

                    // UPDATE restamps LastBeat and rewrites serial, machine and user, while
                    // StartedAt keeps its first value. INSERT relies on the column defaults for
                    // both timestamps.
                    string seat =
                        "IF EXISTS (SELECT 1 FROM dbo.TblLicenseModuleSession WHERE SessionId = @sid AND Module = @m) " +
                        "UPDATE dbo.TblLicenseModuleSession SET Serial = @serial, MachineName = @machine, UserName = @user, LastBeat = GETDATE() WHERE SessionId = @sid AND Module = @m " +
                        "ELSE INSERT dbo.TblLicenseModuleSession (SessionId, Module, Serial, MachineName, UserName) VALUES (@sid, @m, @serial, @machine, @user)";
                    using (SqlCommand upsert = new SqlCommand(seat, cnn, transaction))
                    {
                        upsert.Parameters.AddWithValue("@sid", session);
                        upsert.Parameters.AddWithValue("@m", (byte)module);
                        upsert.Parameters.AddWithValue("@serial", serialNumber);
                        upsert.Parameters.AddWithValue("@machine", Environment.MachineName);
                        upsert.Parameters.AddWithValue("@user", user ?? "");
                        upsert.ExecuteNonQuery();
                    }

                    // Commit also releases the app lock.
                    transaction.Commit();
                    return true;
                }
            }
        }

        /// <summary>Live seats held in the other books of the company. A book without the
        /// session table counts as zero; the reads use NOLOCK.</summary>
        private static int CountInOtherBooks(string connection, string serialNumber,
            LicenseModule module, IEnumerable<string> otherBooks)
        {
            int held = 0;
            // Beat passes null, which adds nothing.
            if (otherBooks == null) return 0;
            // One try covers the whole loop, so the first failing book ends it and the seats
            // counted so far are returned.
            try
            {
                foreach (string book in otherBooks)
                {
                    // Brackets escape the name. Quotes are doubled again for the N'' literal
                    // passed to OBJECT_ID.
                    string prefix = "[" + book.Replace("]", "]]") + "]";
                    string sql = "IF OBJECT_ID(N'" + prefix.Replace("'", "''") + ".dbo.TblLicenseModuleSession', N'U') IS NULL SELECT 0 ELSE SELECT COUNT(*) FROM "
                        + prefix + ".dbo.TblLicenseModuleSession WITH (NOLOCK) WHERE Serial = @serial AND Module = @m AND DATEDIFF(SECOND, LastBeat, GETDATE()) <= @stale";
                    // The stale filter sits in the query because the cleanup only touches this
                    // book's table. These reads use fresh connections, outside the reservation
                    // transaction and its lock.
                    using (SqlConnection cnn = new SqlConnection(connection))
                    using (SqlCommand command = new SqlCommand(sql, cnn))
                    {
                        command.CommandTimeout = 10;
                        command.Parameters.AddWithValue("@serial", serialNumber);
                        command.Parameters.AddWithValue("@m", (byte)module);
                        command.Parameters.AddWithValue("@stale", StaleSeconds);
                        cnn.Open();
                        held += Convert.ToInt32(command.ExecuteScalar());
                    }
                }
            }
            catch { }
            return held;
        }
    }
}
