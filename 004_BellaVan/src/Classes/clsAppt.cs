/*
 * Keeps appointment booking for salesmen and visitors in SQL Server. It creates its tables on
 * demand, stores each provider's weekly shifts and off periods, and turns them into per-day slots.
 * It books, moves and cancels appointments, runs a waiting list, and produces searches, history
 * and statistics. BuildSlots is the one place where a slot's state is decided; Slots, NextFree,
 * Book, DayCounts, FreeCounts and Stats all feed it offs, holidays and bookings. Search is the
 * shared read path for bookings. Book is the only insert path, and Move and ReplaceWith reuse it.
 * Cancel and Move end with OnFreed, which can call ReplaceWith in turn. Status changes after
 * booking are conditional UPDATEs, so a row changed by someone else in the meantime is reported
 * instead of overwritten.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Transactions;

namespace BellaVan.Classes
{
    /// <summary>
    /// پایگاه داده‌ی نوبت‌دهی فروشندگان/ویزیتورها
    /// ------------------------------------------------------------
    /// جدول‌ها
    ///   TblApptProvider    ←  ارائه‌دهندگان (فروشنده/ویزیتور + حداکثر روزهای پیش‌نوبت + حداقل فاصله تا نوبت)
    ///   TblApptShift       ←  برنامه‌ی هفتگی هر یک (بازه‌های دلخواه + تعداد نوبت هر بازه)
    ///   TblApptOff         ←  تعطیلی‌ها (همه یا یک ارائه‌دهنده، تمام روز یا یک بازه)
    ///   TblApptBooking     ←  نوبت‌ها
    ///   TblApptWait        ←  لیست انتظار
    ///   TblApptEvent       ←  صف پیام‌ها
    ///   TblApptLog         ←  سابقه‌ی هر تغییر روی یک نوبت
    ///   TblApptRun         ←  اجرای روزانه برای هر نوع
    ///
    /// وضعیت‌های نوبت:
    ///   1 = رزرو          3 = انجام شد     5 = لغوِ ارائه‌دهنده   7 = جابه‌جا شد
    ///   2 = حاضر          4 = لغوِ شخص     6 = نیامد
    ///
    ///   وضعیت‌های 1، 2، 3 و 6 جای بازه را پر می‌کنند.
    /// </summary>
    internal static class clsAppt
    {
        /// <summary>
        /// Table names used by callers; the schema commands and queries below spell the same names
        /// literally, so a rename has to change both.
        /// </summary>
        public const string ProviderTable = "dbo.TblApptProvider";
        public const string ShiftTable = "dbo.TblApptShift";
        public const string OffTable = "dbo.TblApptOff";
        public const string BookingTable = "dbo.TblApptBooking";
        public const string WaitTable = "dbo.TblApptWait";
        public const string LogTable = "dbo.TblApptLog";
        public const string EventTable = "dbo.TblApptEvent";
        public const string RunTable = "dbo.TblApptRun";

        /// <summary>وضعیت‌هایی که جای بازه را پر می‌کنند</summary>
        public const string OccupyingSql = "(1,2,3,6)";

        /// <summary>
        /// Lock object for schema creation, paired with ensuredFor, which holds the connection
        /// string the tables were last ensured for.
        /// </summary>
        static readonly object ensureLock = new object();
        static string ensuredFor;

        /// <summary>
        ///   جدول‌های نوبت‌دهی را روی «پایگاه داده‌ی جاری» می‌سازد، اگر نباشند.
        ///   هر بار پایگاه داده‌ی فعّال عوض شود دوباره اجرا می‌شود.
        /// </summary>
        public static void EnsureSchema()
        {
            // A null connection string becomes "", and ensuredFor starts as null, so the very
            // first call always runs the schema commands.
            var key = clsPublic.strConnectionString ?? "";
            // Fast check without the lock. Once the current connection string has been handled,
            // later calls return immediately.
            if (ensuredFor == key) return;
            lock (ensureLock)
            {
                // Checked again inside the lock because another thread may have finished the same
                // work while this one waited.
                if (ensuredFor == key) return;
                // بیرون از تراکنشِ جاری و روی اتصال جدا اجرا می‌شود.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (var con = ApptDb.OpenRaw())
                    foreach (var sql in SchemaCommands)
                        ApptDb.Exec(con, null, sql);
                // Set only after every command has run. If one throws, the key stays unchanged and
                // the next call tries the whole list again; each command guards itself with an
                // existence check, so repeating it is harmless.
                ensuredFor = key;
            }
        }

        /// <summary>
        /// Order matters: TblApptBooking is created before the ClientKey column is added and
        /// indexed. UX_TblApptBooking_Slot is a filtered unique index that allows at most one
        /// booking in statuses 1,2,3,6 per provider, date and start minute; Book relies on it for
        /// its duplicate-key errors. TblApptRun's primary key (RunDate, Kind) allows one row per
        /// day per kind.
        /// </summary>
        static readonly string[] SchemaCommands = new string[]
        {
            "IF OBJECT_ID(N'dbo.TblApptProvider', N'U') IS NULL BEGIN " +
            "CREATE TABLE dbo.TblApptProvider (ProviderID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblApptProvider PRIMARY KEY, " +
            "SalesManID int NOT NULL, Active bit NOT NULL CONSTRAINT DF_TblApptProvider_Active DEFAULT (1), " +
            "AdvanceDays int NOT NULL CONSTRAINT DF_TblApptProvider_Advance DEFAULT (60), " +
            "MinNoticeMin int NOT NULL CONSTRAINT DF_TblApptProvider_Notice DEFAULT (0), " +
            "Title nvarchar(100) NOT NULL CONSTRAINT DF_TblApptProvider_Title DEFAULT (N''), " +
            "Notes nvarchar(400) NOT NULL CONSTRAINT DF_TblApptProvider_Notes DEFAULT (N''), " +
            "ProductID bigint NOT NULL CONSTRAINT DF_TblApptProvider_Product DEFAULT (0), " +
            "CreatedAt datetime NOT NULL CONSTRAINT DF_TblApptProvider_CreatedAt DEFAULT (GETDATE())); " +
            "CREATE UNIQUE INDEX UX_TblApptProvider_SalesMan ON dbo.TblApptProvider (SalesManID); END",

            "IF OBJECT_ID(N'dbo.TblApptShift', N'U') IS NULL BEGIN " +
            "CREATE TABLE dbo.TblApptShift (ShiftID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblApptShift PRIMARY KEY, " +
            "ProviderID int NOT NULL, WeekDay tinyint NOT NULL, StartMin smallint NOT NULL, EndMin smallint NOT NULL, " +
            "Capacity smallint NOT NULL, Title nvarchar(50) NOT NULL CONSTRAINT DF_TblApptShift_Title DEFAULT (N'')); " +
            "CREATE INDEX IX_TblApptShift_Provider ON dbo.TblApptShift (ProviderID, WeekDay); END",

            "IF OBJECT_ID(N'dbo.TblApptOff', N'U') IS NULL BEGIN " +
            "CREATE TABLE dbo.TblApptOff (OffID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblApptOff PRIMARY KEY, " +
            "ProviderID int NOT NULL, FromDate date NOT NULL, ToDate date NOT NULL, " +
            "StartMin smallint NULL, EndMin smallint NULL, Reason nvarchar(200) NOT NULL CONSTRAINT DF_TblApptOff_Reason DEFAULT (N'')); " +
            "CREATE INDEX IX_TblApptOff_Date ON dbo.TblApptOff (FromDate, ToDate); END",

            "IF OBJECT_ID(N'dbo.TblApptBooking', N'U') IS NULL BEGIN " +
            "CREATE TABLE dbo.TblApptBooking (BookingID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblApptBooking PRIMARY KEY, " +
            "BookingNumber bigint NOT NULL, ProviderID int NOT NULL, ShiftID int NOT NULL, " +
            "BookDate date NOT NULL, StartMin smallint NOT NULL, EndMin smallint NOT NULL, " +
            "CustomerID bigint NOT NULL CONSTRAINT DF_TblApptBooking_Customer DEFAULT (0), " +
            "PersonName nvarchar(150) NOT NULL CONSTRAINT DF_TblApptBooking_Person DEFAULT (N''), " +
            "Phone varchar(30) NOT NULL CONSTRAINT DF_TblApptBooking_Phone DEFAULT (''), " +
            "Service nvarchar(200) NOT NULL CONSTRAINT DF_TblApptBooking_Service DEFAULT (N''), " +
            "ProductID bigint NOT NULL CONSTRAINT DF_TblApptBooking_Product DEFAULT (0), " +
            "Status tinyint NOT NULL, Notes nvarchar(500) NOT NULL CONSTRAINT DF_TblApptBooking_Notes DEFAULT (N''), " +
            "InvoiceID bigint NOT NULL CONSTRAINT DF_TblApptBooking_Invoice DEFAULT (0), " +
            "PrevBookingID bigint NOT NULL CONSTRAINT DF_TblApptBooking_Prev DEFAULT (0), " +
            "Source tinyint NOT NULL CONSTRAINT DF_TblApptBooking_Source DEFAULT (0), " +
            "CancelReason nvarchar(300) NOT NULL CONSTRAINT DF_TblApptBooking_Reason DEFAULT (N''), " +
            "CancelledAt datetime NULL, " +
            "RemindMask tinyint NOT NULL CONSTRAINT DF_TblApptBooking_Remind DEFAULT (0), " +
            "UserID smallint NOT NULL CONSTRAINT DF_TblApptBooking_User DEFAULT (0), " +
            "CreatedAt datetime NOT NULL CONSTRAINT DF_TblApptBooking_CreatedAt DEFAULT (GETDATE()), " +
            "UpdatedAt datetime NOT NULL CONSTRAINT DF_TblApptBooking_UpdatedAt DEFAULT (GETDATE())); " +
            "CREATE UNIQUE INDEX UX_TblApptBooking_Number ON dbo.TblApptBooking (BookingNumber); " +
            "CREATE UNIQUE INDEX UX_TblApptBooking_Slot ON dbo.TblApptBooking (ProviderID, BookDate, StartMin) WHERE Status IN (1,2,3,6); " +
            "CREATE INDEX IX_TblApptBooking_Date ON dbo.TblApptBooking (BookDate, ProviderID, StartMin); " +
            "CREATE INDEX IX_TblApptBooking_Customer ON dbo.TblApptBooking (CustomerID); " +
            "CREATE INDEX IX_TblApptBooking_Invoice ON dbo.TblApptBooking (InvoiceID); END",

            "IF COL_LENGTH(N'dbo.TblApptBooking', N'ClientKey') IS NULL " +
            "ALTER TABLE dbo.TblApptBooking ADD ClientKey varchar(40) NOT NULL CONSTRAINT DF_TblApptBooking_ClientKey DEFAULT ('')",

            "IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_TblApptBooking_ClientKey' AND object_id = OBJECT_ID(N'dbo.TblApptBooking')) " +
            "CREATE INDEX IX_TblApptBooking_ClientKey ON dbo.TblApptBooking (ClientKey)",

            "IF OBJECT_ID(N'dbo.TblApptWait', N'U') IS NULL BEGIN " +
            "CREATE TABLE dbo.TblApptWait (WaitID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblApptWait PRIMARY KEY, " +
            "ProviderID int NOT NULL, WantDate date NULL, " +
            "CustomerID bigint NOT NULL CONSTRAINT DF_TblApptWait_Customer DEFAULT (0), " +
            "PersonName nvarchar(150) NOT NULL CONSTRAINT DF_TblApptWait_Person DEFAULT (N''), " +
            "Phone varchar(30) NOT NULL CONSTRAINT DF_TblApptWait_Phone DEFAULT (''), " +
            "Note nvarchar(300) NOT NULL CONSTRAINT DF_TblApptWait_Note DEFAULT (N''), " +
            "State tinyint NOT NULL CONSTRAINT DF_TblApptWait_State DEFAULT (1), " +
            "BookingID bigint NOT NULL CONSTRAINT DF_TblApptWait_Booking DEFAULT (0), " +
            "UserID smallint NOT NULL CONSTRAINT DF_TblApptWait_User DEFAULT (0), " +
            "CreatedAt datetime NOT NULL CONSTRAINT DF_TblApptWait_CreatedAt DEFAULT (GETDATE())); " +
            "CREATE INDEX IX_TblApptWait_Provider ON dbo.TblApptWait (ProviderID, State, WantDate); END",

            "IF OBJECT_ID(N'dbo.TblApptLog', N'U') IS NULL BEGIN " +
            "CREATE TABLE dbo.TblApptLog (LogID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblApptLog PRIMARY KEY, " +
            "BookingID bigint NOT NULL, Action tinyint NOT NULL, Detail nvarchar(500) NOT NULL CONSTRAINT DF_TblApptLog_Detail DEFAULT (N''), " +
            "UserID smallint NOT NULL CONSTRAINT DF_TblApptLog_User DEFAULT (0), At datetime NOT NULL CONSTRAINT DF_TblApptLog_At DEFAULT (GETDATE())); " +
            "CREATE INDEX IX_TblApptLog_Booking ON dbo.TblApptLog (BookingID); END",

            "IF OBJECT_ID(N'dbo.TblApptEvent', N'U') IS NULL BEGIN " +
            "CREATE TABLE dbo.TblApptEvent (EventID bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblApptEvent PRIMARY KEY, " +
            "BookingID bigint NOT NULL CONSTRAINT DF_TblApptEvent_Booking DEFAULT (0), " +
            "WaitID bigint NOT NULL CONSTRAINT DF_TblApptEvent_Wait DEFAULT (0), " +
            "CustomerID bigint NOT NULL CONSTRAINT DF_TblApptEvent_Customer DEFAULT (0), " +
            "Kind tinyint NOT NULL, Channel tinyint NOT NULL, " +
            "Phone varchar(20) NOT NULL CONSTRAINT DF_TblApptEvent_Phone DEFAULT (''), " +
            "Body nvarchar(max) NULL, State tinyint NOT NULL, Error nvarchar(400) NULL, " +
            "RefID bigint NOT NULL CONSTRAINT DF_TblApptEvent_Ref DEFAULT (0), " +
            "UserID smallint NOT NULL CONSTRAINT DF_TblApptEvent_User DEFAULT (0), " +
            "CreatedAt datetime NOT NULL CONSTRAINT DF_TblApptEvent_CreatedAt DEFAULT (GETDATE())); " +
            "CREATE INDEX IX_TblApptEvent_Booking ON dbo.TblApptEvent (BookingID, Kind); " +
            "CREATE INDEX IX_TblApptEvent_Date ON dbo.TblApptEvent (CreatedAt); END",

            "IF OBJECT_ID(N'dbo.TblApptRun', N'U') IS NULL " +
            "CREATE TABLE dbo.TblApptRun (RunDate date NOT NULL, Kind tinyint NOT NULL, Machine nvarchar(100) NULL, " +
            "RunAt datetime NOT NULL CONSTRAINT DF_TblApptRun_RunAt DEFAULT (GETDATE()), " +
            "CONSTRAINT PK_TblApptRun PRIMARY KEY (RunDate, Kind))",
        };

        // ================= مویِنان و برنامه‌ی هفتگی =================

        public static List<ApptProvider> LoadProviders(bool activeOnly)
        {
            // With activeOnly the WHERE fragment keeps only Active = 1; otherwise the fragment is
            // empty and every provider loads.
            using (var con = ApptDb.Open())
                return LoadProviders(con, activeOnly ? "WHERE p.Active = 1 " : "");
        }

        /// <summary>
        /// Returns null when no provider has this id, because FirstOrDefault gets an empty list.
        /// </summary>
        public static ApptProvider LoadProvider(int providerId)
        {
            using (var con = ApptDb.Open())
                return LoadProviders(con, "WHERE p.ProviderID = @p0 ", providerId).FirstOrDefault();
        }

        /// <summary>
        /// The LEFT JOIN keeps providers whose salesman row is missing; they get an empty Name and
        /// Mobile. Any WHERE fragment appended to this text must end with a space, because ORDER BY
        /// is concatenated straight after it.
        /// </summary>
        const string ProviderSql =
            "SELECT p.ProviderID, p.SalesManID, ISNULL(s.SalesManName, N'') AS Name, ISNULL(s.SalesManMob, N'') AS Mobile, " +
            "p.Active, p.AdvanceDays, p.MinNoticeMin, p.Title, p.Notes, p.ProductID " +
            "FROM dbo.TblApptProvider p LEFT JOIN dbo.TblSalesMan s ON s.SalesManID = p.SalesManID ";

        static List<ApptProvider> LoadProviders(SqlConnection con, string where, params object[] args)
        {
            var list = ApptDb.Query<ApptProvider>(con, null, ProviderSql + where + "ORDER BY s.SalesManName", args);
            // An empty provider list returns early, which also avoids building an empty "IN ()"
            // list.
            if (list.Count == 0) return list;
            // The ids are integers formatted with the invariant culture, so the IN list is plain
            // digits and commas. For example, providers 3 and 7 give "IN (3,7)".
            var shifts = ApptDb.Query<ApptShift>(con, null,
                "SELECT ShiftID, ProviderID, WeekDay, StartMin, EndMin, Capacity, Title FROM dbo.TblApptShift WHERE ProviderID IN (" +
                string.Join(",", list.Select(p => p.ProviderID.ToString(CultureInfo.InvariantCulture))) + ") ORDER BY WeekDay, StartMin");
            // Every provider gets its own list, already ordered by WeekDay and StartMin from the
            // query. A provider with no shifts gets an empty list, not null.
            foreach (var p in list) p.Shifts = shifts.Where(s => s.ProviderID == p.ProviderID).ToList();
            return list;
        }

        /// <summary>
        /// Generic two-column row. It also reads ProviderID and SCOPE_IDENTITY results through the
        /// alias ID.
        /// </summary>
        sealed class SalesRow { public int ID { get; set; } public string Name { get; set; } }

        /// <summary>فروشنده‌های فعالی که هنوز ارائه‌دهنده نشده‌اند</summary>
        public static List<KeyValuePair<int, string>> FreeSalesmen()
        {
            // Active salesmen that no provider row points to yet, ordered by name; a null name
            // becomes "".
            return ApptDb.Query<SalesRow>(
                    "SELECT s.SalesManID AS ID, s.SalesManName AS Name FROM dbo.TblSalesMan s " +
                    "WHERE s.IsActive = 1 AND NOT EXISTS (SELECT 1 FROM dbo.TblApptProvider p WHERE p.SalesManID = s.SalesManID) " +
                    "ORDER BY s.SalesManName")
                .Select(r => new KeyValuePair<int, string>(r.ID, r.Name ?? "")).ToList();
        }

        /// <summary>ارائه‌دهنده‌ی یک فروشنده/ویزیتور (null اگر ارائه‌دهنده نشده باشد)</summary>
        public static ApptProvider ProviderOfSalesman(int salesManId)
        {
            // The unique index on SalesManID allows at most one match, so FirstOrDefault gives
            // that provider or null.
            using (var con = ApptDb.Open())
                return LoadProviders(con, "WHERE p.SalesManID = @p0 ", salesManId).FirstOrDefault();
        }

        /// <summary>ذخیره‌ی ارائه‌دهنده و کلِ برنامه‌ی هفتگی او؛ متن خطا، یا null اگر موفق</summary>
        public static string SaveProvider(ApptProvider p)
        {
            // All validation runs before any database work, and the first problem found is
            // returned as the message.
            if (p.SalesManID <= 0) return "فروشنده/ویزیتور انتخاب نشده است.";
            foreach (var s in p.Shifts)
            {
                if (s.Capacity <= 0) return "تعداد نوبت هر بازه باید بیشتر از صفر باشد.";
                if (s.EndMin <= s.StartMin) return "ساعت پایان هر بازه باید بعد از ساعت شروع باشد.";
                // Each slot needs at least one minute. For example, 09:00–09:30 is 540–570, which
                // is 30 minutes: capacity 30 passes, capacity 31 is rejected.
                if (s.EndMin - s.StartMin < s.Capacity)
                    return "تعداد نوبت از دقیقه‌های بازه بیشتر است (" + ApptTime.Text(s.StartMin) + " تا " + ApptTime.Text(s.EndMin) + ").";
            }
            // d runs 0..6 in DayOfWeek numbering, Sunday first. Within a day, shifts are sorted by
            // start and each is compared with the previous one's end. Touching ranges are allowed:
            // 540–600 then 600–660 passes, because 600 < 600 is false.
            for (int d = 0; d < 7; d++)
            {
                var day = p.Shifts.Where(s => s.WeekDay == d).OrderBy(s => s.StartMin).ToList();
                for (int i = 1; i < day.Count; i++)
                    if (day[i].StartMin < day[i - 1].EndMin)
                        return "بازه‌های " + ApptTime.DayName((DayOfWeek)d) + " روی هم افتاده‌اند.";
            }

            // Suppress detaches this work from any ambient TransactionScope, so the local
            // SqlTransaction alone decides commit or rollback.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var con = ApptDb.Open())
            using (var tran = con.BeginTransaction())
            {
                try
                {
                    // ProviderID 0 marks a new provider; any other value updates that row in
                    // place.
                    if (p.ProviderID == 0)
                    {
                        // Duplicate check inside the transaction, before the insert. The unique
                        // index on SalesManID would also reject a second row.
                        if (ApptDb.Query<SalesRow>(con, tran, "SELECT ProviderID AS ID FROM dbo.TblApptProvider WHERE SalesManID = @p0",
                                p.SalesManID).Count > 0)
                        { tran.Rollback(); return "این فروشنده/ویزیتور قبلاً ارائه‌دهنده شده است."; }
                        // The INSERT and SCOPE_IDENTITY run in one batch. The new id is read back
                        // through SalesRow.ID and written into p, so the shift inserts below use
                        // it.
                        p.ProviderID = ApptDb.Query<SalesRow>(con, tran,
                            "INSERT INTO dbo.TblApptProvider (SalesManID, Active, AdvanceDays, MinNoticeMin, Title, Notes, ProductID) " +
                            "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6); SELECT CAST(SCOPE_IDENTITY() AS int) AS ID",
                            p.SalesManID, p.Active, p.AdvanceDays, p.MinNoticeMin, p.Title ?? "", p.Notes ?? "", p.ProductID)[0].ID;
                    }
                    else
                    {
                        // SalesManID is not in the SET list, so an existing provider stays tied to
                        // the same salesman.
                        ApptDb.Exec(con, tran,
                            "UPDATE dbo.TblApptProvider SET Active = @p1, AdvanceDays = @p2, MinNoticeMin = @p3, Title = @p4, Notes = @p5, ProductID = @p6 WHERE ProviderID = @p0",
                            p.ProviderID, p.Active, p.AdvanceDays, p.MinNoticeMin, p.Title ?? "", p.Notes ?? "", p.ProductID);
                    }
                    // The weekly plan is replaced as a whole: all shifts are deleted, then the
                    // list is re-inserted. Each save therefore gives the shifts new ShiftID
                    // identity values.
                    ApptDb.Exec(con, tran, "DELETE FROM dbo.TblApptShift WHERE ProviderID = @p0", p.ProviderID);
                    foreach (var s in p.Shifts)
                        ApptDb.Exec(con, tran,
                            "INSERT INTO dbo.TblApptShift (ProviderID, WeekDay, StartMin, EndMin, Capacity, Title) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                            p.ProviderID, s.WeekDay, s.StartMin, s.EndMin, s.Capacity, s.Title ?? "");
                    // Commits only after the provider row and every shift row are written; an
                    // exception before this point reaches the catch.
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    // Rollback is wrapped because the transaction may already be unusable. The
                    // error is logged and returned as text, not thrown.
                    try { tran.Rollback(); } catch (Exception) { }
                    clsErrorLog.Write(ex, "ذخیره ارائه‌دهنده نوبت");
                    return "ذخیره نشد: " + ex.Message;
                }
            }
            // null is the success value that callers test for.
            return null;
        }

        /// <summary>اگر نوبت یا لیست انتظار داشته باشد حذف نمی‌شود (غیرفعال می‌شود)</summary>
        public static bool DeleteProvider(int providerId)
        {
            // Counts bookings in any status plus waiting-list rows in any state, so even history
            // blocks a hard delete.
            long used = ApptDb.ScalarLong("SELECT COUNT(*) FROM dbo.TblApptBooking WHERE ProviderID = @p0", providerId)
                      + ApptDb.ScalarLong("SELECT COUNT(*) FROM dbo.TblApptWait WHERE ProviderID = @p0", providerId);
            if (used > 0)
            {
                // A provider with history is only deactivated, and false tells the caller it was
                // not removed.
                ApptDb.Exec("UPDATE dbo.TblApptProvider SET Active = 0 WHERE ProviderID = @p0", providerId);
                return false;
            }
            // One batch, with @p0 reused, removes the shifts, this provider's own offs and the
            // provider row. Offs with ProviderID 0 are untouched.
            ApptDb.Exec("DELETE FROM dbo.TblApptShift WHERE ProviderID = @p0; DELETE FROM dbo.TblApptOff WHERE ProviderID = @p0; " +
                        "DELETE FROM dbo.TblApptProvider WHERE ProviderID = @p0", providerId);
            return true;
        }

        // ================= تعطیلی‌ها =================

        /// <summary>تعطیلی‌هایی که با بازه‌ی داده‌شده می‌خورند</summary>
        public static List<ApptOff> LoadOffs(DateTime from, DateTime to)
        {
            // Returns offs overlapping [from, to], dates inclusive: ToDate >= from and FromDate <=
            // to. For example, an off from day 10 to 12 is returned for a query from day 12 to 15.
            // Dates are cast to datetime for mapping.
            return ApptDb.Query<ApptOff>(
                "SELECT OffID, ProviderID, CAST(FromDate AS datetime) AS FromDate, CAST(ToDate AS datetime) AS ToDate, " +
                "StartMin, EndMin, Reason FROM dbo.TblApptOff " +
                "WHERE ToDate >= @p0 AND FromDate <= @p1 ORDER BY FromDate", from.Date, to.Date);
        }

        /// <summary>
        /// Every off that ends today or later, whatever its start.
        /// </summary>
        public static List<ApptOff> LoadAllOffs(DateTime fromToday)
        {
            return ApptDb.Query<ApptOff>(
                "SELECT OffID, ProviderID, CAST(FromDate AS datetime) AS FromDate, CAST(ToDate AS datetime) AS ToDate, " +
                "StartMin, EndMin, Reason FROM dbo.TblApptOff WHERE ToDate >= @p0 ORDER BY FromDate", fromToday.Date);
        }

        /// <summary>
        /// OffID 0 inserts a new row; any other id updates that row. Dates are cut to the day, and
        /// StartMin and EndMin go through as given; both columns allow NULL.
        /// </summary>
        public static void SaveOff(ApptOff off)
        {
            if (off.OffID == 0)
                ApptDb.Exec("INSERT INTO dbo.TblApptOff (ProviderID, FromDate, ToDate, StartMin, EndMin, Reason) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                    off.ProviderID, off.FromDate.Date, off.ToDate.Date, off.StartMin, off.EndMin, off.Reason ?? "");
            else
                ApptDb.Exec("UPDATE dbo.TblApptOff SET ProviderID = @p1, FromDate = @p2, ToDate = @p3, StartMin = @p4, EndMin = @p5, Reason = @p6 WHERE OffID = @p0",
                    off.OffID, off.ProviderID, off.FromDate.Date, off.ToDate.Date, off.StartMin, off.EndMin, off.Reason ?? "");
        }

        /// <summary>
        /// Deletes only the off row. Bookings it affected are not touched.
        /// </summary>
        public static void DeleteOff(int offId)
        {
            ApptDb.Exec("DELETE FROM dbo.TblApptOff WHERE OffID = @p0", offId);
        }

        /// <summary>قرارهای رزرو و حاضری که با این تعطیلی می‌خورند</summary>
        public static List<ApptBooking> AffectedBy(ApptOff off)
        {
            // Only statuses Booked and Arrived count. When off.ProviderID is 0, Search skips the
            // provider filter, so bookings of every provider are returned, matching how BuildSlots
            // applies such offs.
            var b = Search(off.FromDate, off.ToDate, off.ProviderID, new byte[] { ApptStatusInfo.Booked, ApptStatusInfo.Arrived }, null, 0, 0);
            // A partial-day off keeps bookings whose minutes overlap it. Example: off 600–720
            // keeps a booking at 690–720 and drops one at 720–750.
            if (!off.WholeDay)
                b = b.Where(x => x.StartMin < off.EndMin.Value && x.EndMin > off.StartMin.Value).ToList();
            return b;
        }

        /// <summary>عنوان تعطیلیِ رسمی روز، اگر باشد (همان تقویم ایران)</summary>
        public static string HolidayTitle(DateTime date, ApptSettings s)
        {
            // With SkipHolidays off, holidays never close slots, because BuildSlots gets null.
            if (!s.SkipHolidays) return null;
            // Any failure in the calendar lookup is treated as no holiday, so slot building never
            // fails because of it.
            try
            {
                var h = IranCalendarEvents.On(date).FirstOrDefault(x => x.Holiday);
                return h == null ? null : h.Title;
            }
            catch (Exception) { return null; }
        }

        // ================= بازه‌های همان روز =================

        /// <summary>
        ///   بازه‌های روزِ داده‌شده با حالت هر بازه؛
        ///   قرارِ جابه‌جاشده و لغوشده جای بازه را نمی‌گیرد.
        /// </summary>
        public static List<ApptSlot> BuildSlots(ApptProvider p, DateTime date, List<ApptOff> offs,
                                                List<ApptBooking> dayBookings, string holiday, DateTime now)
        {
            // Pure computation with no database access. For the date's weekday, each shift with
            // positive capacity yields Capacity slots from SlotStart and SlotEnd, in shift start
            // order. Priority is: booking (Taken), then off, then holiday, then beyond AdvanceDays
            // (TooFar), then before now plus MinNoticeMin (Past); anything else stays Free.
            var slots = new List<ApptSlot>();
            // The date is cut to midnight so weekday matching, AddMinutes(slot.StartMin) and the
            // AdvanceDays comparison all start from the day's start.
            date = date.Date;
            foreach (var shift in p.Shifts.Where(s => s.WeekDay == (int)date.DayOfWeek && s.Capacity > 0).OrderBy(s => s.StartMin))
            {
                for (int i = 0; i < shift.Capacity; i++)
                {
                    var slot = new ApptSlot
                    {
                        ProviderID = p.ProviderID, Date = date, ShiftID = shift.ShiftID, Index = i,
                        StartMin = shift.SlotStart(i), EndMin = shift.SlotEnd(i), State = ApptSlotState.Free
                    };
                    // A booking is matched by minute overlap with the slot, not by ShiftID, so it
                    // is found even after shifts were re-saved. Callers must pass only bookings
                    // for this date.
                    var booking = dayBookings == null ? null : dayBookings.FirstOrDefault(b => b.Occupies && b.ProviderID == p.ProviderID
                                                                                               && b.StartMin < slot.EndMin && b.EndMin > slot.StartMin);
                    // An off with ProviderID 0 applies to every provider. A whole-day off covers
                    // every slot of its dates; otherwise the minutes must overlap.
                    var off = offs == null ? null : offs.FirstOrDefault(o => (o.ProviderID == 0 || o.ProviderID == p.ProviderID) && o.Covers(date)
                                                                             && (o.WholeDay || (o.StartMin.Value < slot.EndMin && o.EndMin.Value > slot.StartMin)));

                    // A booked slot stays Taken even inside an off or holiday, so existing
                    // bookings remain visible there.
                    if (booking != null) { slot.State = ApptSlotState.Taken; slot.Booking = booking; }
                    else if (off != null) { slot.State = ApptSlotState.Off; slot.Note = string.IsNullOrWhiteSpace(off.Reason) ? "تعطیل" : off.Reason; }
                    else if (holiday != null) { slot.State = ApptSlotState.Off; slot.Note = holiday; }
                    else
                    {
                        // AdvanceDays 0 means no limit. With AdvanceDays 60, day 60 after today is
                        // still open and day 61 is TooFar. Past compares the slot start with now
                        // plus MinNoticeMin: at 10:00 with 30 minutes' notice, a 10:20 slot is
                        // Past and 10:30 is not. Passing DateTime.MinValue as now makes no slot
                        // Past.
                        if (p.AdvanceDays > 0 && date > now.Date.AddDays(p.AdvanceDays))
                        {
                            slot.State = ApptSlotState.TooFar;
                            slot.Note = "بیش از " + p.AdvanceDays.ToString() + " روز آینده";
                        }
                        else if (date.AddMinutes(slot.StartMin) < now.AddMinutes(p.MinNoticeMin))
                            slot.State = ApptSlotState.Past;
                    }
                    // Slots are added in every state; callers filter by state.
                    slots.Add(slot);
                }
            }
            return slots;
        }

        /// <summary>بازه‌های یک نفر در یک روز، با نگاه به همه‌ی قرارهای آن روز</summary>
        public static List<ApptSlot> Slots(ApptProvider p, DateTime date)
        {
            // Loads one day's offs and its bookings in statuses 1,2,3,6, the same set BuildSlots
            // treats as taking a slot.
            var s = ApptSettings.Current;
            var offs = LoadOffs(date, date);
            var bookings = Search(date, date, p.ProviderID, new byte[] { 1, 2, 3, 6 }, null, 0, 0);
            return BuildSlots(p, date, offs, bookings, HolidayTitle(date, s), DateTime.Now);
        }

        /// <summary>
        ///   نزدیک‌ترین <paramref name="count"/> بازه‌ی قابل رزرو از <paramref name="fromDate"/> به بعد
        ///   (حداکثر تا <paramref name="maxDays"/> روز)
        /// </summary>
        public static List<ApptSlot> NextFree(ApptProvider p, DateTime fromDate, int count, int maxDays)
        {
            // Returns up to count bookable slots in date and time order. A count of zero or less
            // gives an empty list, because the loop condition fails at once.
            var res = new List<ApptSlot>();
            var s = ApptSettings.Current;
            var start = fromDate.Date;
            // maxDays is at least 1, and end is inclusive, so the scan covers maxDays + 1 days.
            // For example, maxDays 0 or 1 both check today and tomorrow.
            var end = start.AddDays(Math.Max(1, maxDays));
            // Offs and bookings are read once for the whole range; each day then filters its
            // bookings in memory.
            var offs = LoadOffs(start, end);
            var bookings = Search(start, end, p.ProviderID, new byte[] { 1, 2, 3, 6 }, null, 0, 0);
            var now = DateTime.Now;
            for (var d = start; d <= end && res.Count < count; d = d.AddDays(1))
            {
                // Days with no shift capacity are skipped without building slots.
                if (p.TotalCapacity(d.DayOfWeek) == 0) continue;
                var dayB = bookings.Where(b => b.BookDate.Date == d).ToList();
                foreach (var slot in BuildSlots(p, d, offs, dayB, HolidayTitle(d, s), now))
                {
                    // Bookable is decided by ApptSlot; this loop stops as soon as count slots have
                    // been collected.
                    if (slot.Bookable) res.Add(slot);
                    if (res.Count >= count) break;
                }
            }
            return res;
        }

        // ================= ثبت و لغو و جابه‌جایی =================

        const string BookSql =
            "SET XACT_ABORT ON; BEGIN TRAN; " +
            "IF EXISTS (SELECT 1 FROM dbo.TblApptBooking WITH (UPDLOCK, HOLDLOCK) WHERE ProviderID = @p0 AND BookDate = @p1 AND Status IN (1,2,3,6) " +
            "AND BookingID <> @p6 AND StartMin < @p3 AND EndMin > @p2) " +
            "BEGIN ROLLBACK; SELECT CAST(-1 AS bigint) AS BookingID, CAST(0 AS bigint) AS BookingNumber; RETURN; END " +
            "IF (SELECT COUNT(*) FROM dbo.TblApptBooking WITH (UPDLOCK, HOLDLOCK) WHERE ProviderID = @p0 AND BookDate = @p1 AND ShiftID = @p4 " +
            "AND Status IN (1,2,3,6) AND BookingID <> @p6) >= @p5 " +
            "BEGIN ROLLBACK; SELECT CAST(-2 AS bigint) AS BookingID, CAST(0 AS bigint) AS BookingNumber; RETURN; END " +
            "DECLARE @n bigint = (SELECT ISNULL(MAX(BookingNumber), 0) + 1 FROM dbo.TblApptBooking WITH (UPDLOCK, HOLDLOCK)); " +
            "INSERT INTO dbo.TblApptBooking (BookingNumber, ProviderID, ShiftID, BookDate, StartMin, EndMin, CustomerID, PersonName, Phone, Service, " +
            "ProductID, Status, Notes, PrevBookingID, Source, UserID, ClientKey) " +
            "VALUES (@n, @p0, @p4, @p1, @p2, @p3, @p7, @p8, @p9, @p10, @p11, 1, @p12, @p13, @p14, @p15, @p16); " +
            "DECLARE @id bigint = SCOPE_IDENTITY(); COMMIT; SELECT @id AS BookingID, @n AS BookingNumber;";

        /// <summary>
        /// Checks provider, licence, person and slot in C#, then books through BookSql in one
        /// batch. BookSql returns -1 when an occupying booking overlaps the minutes, -2 when the
        /// shift already holds Capacity occupying bookings, and otherwise the new BookingID and
        /// BookingNumber. Expected problems come back as a failed ApptResult, not an exception.
        /// </summary>
        public static ApptResult Book(ApptRequest req)
        {
            var res = new ApptResult();
            try
            {
                var prov = LoadProvider(req.ProviderID);
                if (prov == null) return Fail(res, "ارائه‌دهنده پیدا نشد.");
                if (!prov.Active) return Fail(res, "این " + ApptText.Provider + " غیرفعال است.");
                // The trial block applies only to new bookings. Moves, which carry PrevBookingID,
                // skip it.
                if (req.PrevBookingID <= 0)
                {
                    var trialBlock = clsModuleLicense.TrialBlock(LicenseModule.Appointment);
                    if (trialBlock != null) return Fail(res, trialBlock);
                }

                string person = (req.PersonName ?? "").Trim();
                string phone = (req.Phone ?? "").Trim();
                // Name and phone typed into the request win. Customer data fills only the blank
                // ones, and an unknown CustomerID fails.
                if (req.CustomerID > 0)
                {
                    var cust = ApptDb.Query<CustRow>(
                        "SELECT CustomerName AS Name, ISNULL(CustomerMob, N'') AS Mob FROM dbo.TblCustomer WHERE CustomerID = @p0", req.CustomerID).FirstOrDefault();
                    if (cust == null) return Fail(res, "شخص پیدا نشد.");
                    if (person.Length == 0) person = (cust.Name ?? "").Trim();
                    if (phone.Length == 0) phone = (cust.Mob ?? "").Trim();
                }
                if (person.Length == 0) return Fail(res, "نام " + ApptText.Client + " را وارد کنید.");

                var s = ApptSettings.Current;
                var date = req.Date.Date;
                // Slots are built with an empty booking list, so here only schedule, offs,
                // holiday, AdvanceDays and notice decide. Occupancy is checked later in SQL under
                // locks.
                var slots = BuildSlots(prov, date, LoadOffs(date, date), new List<ApptBooking>(), HolidayTitle(date, s), DateTime.Now);
                // The request must hit a slot start exactly. A minute inside a slot, or outside
                // the schedule, fails with the day-name message.
                var slot = slots.FirstOrDefault(x => x.StartMin == req.StartMin);
                if (slot == null)
                    return Fail(res, "ساعت " + ApptTime.Text(req.StartMin) + " در برنامه‌ی " + prov.Name + " در " +
                                     ApptTime.DayName(date.DayOfWeek) + " نیست.");
                if (slot.State == ApptSlotState.Off)
                    return Fail(res, prov.Name + " در این روز یا ساعت " + (string.IsNullOrEmpty(slot.Note) ? "تعطیل" : "(" + slot.Note + ")") + " است.");
                if (slot.State == ApptSlotState.TooFar)
                    return Fail(res, "برای " + prov.Name + " فقط تا " + clsDigits.Convert(prov.AdvanceDays.ToString(CultureInfo.InvariantCulture)) +
                                     " روز آینده " + ApptText.Booking + " داده می‌شود.");
                // A past slot is accepted only when both the request and the settings allow it.
                if (slot.State == ApptSlotState.Past && (!req.AllowPast || !s.AllowPast))
                    return Fail(res, "این ساعت گذشته است.");

                // ظرفیت و همپوشانی دوباره زیر UPDLOCK/HOLDLOCK بررسی می‌شود، مقابل ثبت همزمان
                var shift = prov.Shifts.First(x => x.ShiftID == slot.ShiftID);
                // In BookSql, XACT_ABORT rolls the batch back on any error, and UPDLOCK/HOLDLOCK
                // keep the checked ranges locked until COMMIT. BookingID <> @p6 (IgnoreBookingID)
                // leaves the booking being moved out of both checks. The next BookingNumber is MAX
                // + 1, read under the same lock.
                NewIds ids;
                // Suppress keeps the batch's own BEGIN TRAN/COMMIT independent of any ambient
                // TransactionScope.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (var con = ApptDb.Open())
                    ids = ApptDb.Query<NewIds>(con, null, BookSql,
                        req.ProviderID, date, slot.StartMin, slot.EndMin, shift.ShiftID, shift.Capacity, req.IgnoreBookingID,
                        req.CustomerID, person, phone, req.Service ?? "", req.ProductID > 0 ? req.ProductID : prov.ProductID,
                        req.Notes ?? "", req.PrevBookingID, req.Source, req.UserID, req.ClientKey ?? "").FirstOrDefault();
                if (ids == null) return Fail(res, "ثبت نشد.");
                // -1 means an overlapping occupying booking already exists for this provider and
                // date.
                if (ids.BookingID == -1) return Fail(res, "این ساعت همین حالا برای شخص دیگری ثبت شد؛ ساعت دیگری انتخاب کنید.");
                // -2 means the shift's count of occupying bookings has reached its Capacity.
                if (ids.BookingID == -2) return Fail(res, "تعداد " + ApptText.Bookings + " این بازه تکمیل است.");

                // The row is reloaded through Search so the result carries the joined provider,
                // customer and invoice fields.
                res.Booking = GetBooking(ids.BookingID);
                res.Ok = true;
                // For a replacement, the log text quotes the previous booking's number, which
                // needs one more lookup.
                Log(ids.BookingID, ApptAction.Created, req.PrevBookingID > 0 ? "جایگزین نوبت قبلی (شماره " + BookingNumberOf(req.PrevBookingID) + ")" : "ثبت " + ApptText.Booking, req.UserID);
                // Silent skips the booking message; Move and ReplaceWith set it and send their
                // own. A failed message is logged and does not undo the booking.
                if (!req.Silent)
                    try { clsApptNotify.OnBooked(res.Booking); }
                    catch (Exception ex) { clsErrorLog.Write(ex, "پیام ثبت نوبت"); }
            }
            catch (SqlException ex)
            {
                // 2601 and 2627 are SQL Server duplicate-key errors, raised here when a concurrent
                // insert hit a unique index first. They get the same text as the -1 result.
                if (ex.Number == 2601 || ex.Number == 2627)   // یونیک پایگاه داده: یک نفر سریع‌تر بوده
                    Fail(res, "این ساعت همین حالا برای شخص دیگری ثبت شد؛ ساعت دیگری انتخاب کنید.");
                else { clsErrorLog.Write(ex, "ثبت نوبت"); Fail(res, "ثبت نشد: " + ex.Message); }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ثبت نوبت"); Fail(res, "ثبت نشد: " + ex.Message); }
            return res;
        }

        /// <summary>
        /// Marks r as failed with the message and returns the same object, so callers can write
        /// return Fail(...).
        /// </summary>
        static ApptResult Fail(ApptResult r, string message) { r.Ok = false; r.Error = message; return r; }

        /// <summary>شماره‌ی بعدیِ پیوسته‌ی نوبت</summary>
        public static long NextNumber()
        {
            // Only a preview read without locks; Book picks the real number itself under UPDLOCK.
            return ApptDb.ScalarLong("SELECT ISNULL(MAX(BookingNumber), 0) + 1 FROM dbo.TblApptBooking");
        }

        /// <summary>
        /// Row shape of BookSql's final SELECT.
        /// </summary>
        sealed class NewIds { public long BookingID { get; set; } public long BookingNumber { get; set; } }

        /// <summary>
        /// Used only for log text; an unknown id is left to ScalarLong.
        /// </summary>
        static long BookingNumberOf(long bookingId)
        {
            return ApptDb.ScalarLong("SELECT BookingNumber FROM dbo.TblApptBooking WHERE BookingID = @p0", bookingId);
        }

        /// <summary>یک نوبت با شناسه‌اش، در هر وضعیتی</summary>
        public static ApptBooking GetBooking(long bookingId)
        {
            // A positive bookingId makes Search ignore the date range, so a booking of any date
            // and any status is found.
            return Search(DateTime.Today, DateTime.Today, 0, null, null, 0, 0, bookingId).FirstOrDefault();
        }

        public static ApptBooking GetByNumber(long number)
        {
            // A range from 1990 to 2200 covers every stored date; BookingNumber is unique, so at
            // most one row matches.
            return Search(new DateTime(1990, 1, 1), new DateTime(2200, 1, 1), 0, null, null, 0, number).FirstOrDefault();
        }

        /// <summary>
        ///   جابه‌جایی: نوبت تازه ثبت می‌شود و نوبت قبلی به حالت «جابه‌جا شد» می‌رود.
        /// </summary>
        public static ApptResult Move(long bookingId, int newProviderId, DateTime newDate, int newStartMin,
                                      bool byProvider, string reason, short userId, bool allowPast, string clientKey = null)
        {
            // Books the new time first and retires the old booking afterwards. The slot is never
            // left without a booking, and the old slot does not block the new one.
            var res = new ApptResult();
            var old = GetBooking(bookingId);
            if (old == null) return Fail(res, "" + ApptText.Booking + " پیدا نشد.");
            if (!old.IsOpen) return Fail(res, "فقط " + ApptText.Booking + " رزرو یا حاضر قابل جابه‌جایی است.");
            // Choosing the same provider, day and start minute is rejected before anything is
            // written.
            if (old.ProviderID == newProviderId && old.BookDate.Date == newDate.Date && old.StartMin == newStartMin)
                return Fail(res, "همان زمان فعلی انتخاب شده است.");

            // IgnoreBookingID lets the old booking's own slot and shift count be ignored. For
            // example, moving from 10:00 to 10:15 in the same full shift still succeeds. Source 4
            // marks a move, and Silent leaves the message to OnMoved below.
            var r = Book(new ApptRequest
            {
                ProviderID = newProviderId, Date = newDate, StartMin = newStartMin,
                CustomerID = old.CustomerID, PersonName = old.PersonName, Phone = old.Phone,
                Service = old.Service, Notes = old.Notes, ProductID = old.ProductID,
                Source = 4, PrevBookingID = old.BookingID,
                IgnoreBookingID = old.BookingID, AllowPast = allowPast, UserID = userId, Silent = true, ClientKey = clientKey
            });
            // If the new booking fails, its ApptResult is returned and the old booking is
            // untouched.
            if (!r.Ok) return r;

            reason = (reason ?? "").Trim();
            // شرطِ «هنوز فعال است» را از خود UPDATE بگیر تا بین دیدنِ صفحه و الان تکلیف مشخص باشد.
            if (ApptDb.Exec("UPDATE dbo.TblApptBooking SET Status = 7, CancelReason = @p1, CancelledAt = GETDATE(), UpdatedAt = GETDATE() " +
                            "WHERE BookingID = @p0 AND Status IN (1, 2)", bookingId, reason) != 1)
            {
                // نوبت قبلی دیگر فعال نیست؛ نوبت تازه را با «جابه‌جایی انجام نشد» لغو کن.
                ApptDb.Exec("UPDATE dbo.TblApptBooking SET Status = 4, CancelReason = N'جابه‌جایی انجام نشد', CancelledAt = GETDATE(), UpdatedAt = GETDATE() " +
                            "WHERE BookingID = @p0", r.Booking.BookingID);
                return Fail(res, "وضعیت " + ApptText.Booking + " همین حالا عوض شد؛ جابه‌جایی انجام نشد.");
            }
            // Two log entries link the bookings both ways: the old one records where it went, the
            // new one where it came from.
            Log(bookingId, ApptAction.Moved, "به " + Describe(r.Booking) + (byProvider ? " (توسط " + ApptText.Provider + ")" : " (درخواست " + ApptText.Client + ")") +
                                             (reason.Length > 0 ? " - " + reason : ""), userId);
            Log(r.Booking.BookingID, ApptAction.Created, "جابه‌جا شده از " + Describe(old), userId);

            res.Ok = true; res.Booking = r.Booking;
            // Message and waiting-list errors are only logged; by this point the move has been
            // committed and stays.
            try { clsApptNotify.OnMoved(old, r.Booking, byProvider, reason); }
            catch (Exception ex) { clsErrorLog.Write(ex, "پیام جابه‌جایی نوبت"); }
            // OnFreed receives the old booking, so its time is what gets offered to the waiting
            // list.
            try { OnFreed(old, userId, res); }
            catch (Exception ex) { clsErrorLog.Write(ex, "جایگزینی بعد از جابه‌جایی"); }
            return res;
        }

        /// <summary>
        /// Sets status 5 when the provider cancels and 4 when the client does, then notifies and
        /// offers the freed time.
        /// </summary>
        public static ApptResult Cancel(long bookingId, bool byProvider, string reason, short userId)
        {
            var res = new ApptResult();
            var b = GetBooking(bookingId);
            if (b == null) return Fail(res, "" + ApptText.Booking + " پیدا نشد.");
            if (!b.IsOpen) return Fail(res, "این " + ApptText.Booking + " قابل لغو نیست (" + ApptStatusInfo.Name(b.Status) + ").");

            reason = (reason ?? "").Trim();
            // مثل جابه‌جایی: فقط اگر هنوز فعال است
            if (ApptDb.Exec("UPDATE dbo.TblApptBooking SET Status = @p1, CancelReason = @p2, CancelledAt = GETDATE(), UpdatedAt = GETDATE() " +
                            "WHERE BookingID = @p0 AND Status IN (1, 2)",
                            bookingId, byProvider ? ApptStatusInfo.CancelledByProvider : ApptStatusInfo.CancelledByClient, reason) != 1)
                return Fail(res, "وضعیت " + ApptText.Booking + " همین حالا عوض شد.");
            Log(bookingId, ApptAction.Cancelled, (byProvider ? "لغو توسط " + ApptText.Provider : "لغو توسط " + ApptText.Client) +
                                                 (reason.Length > 0 ? " - " + reason : ""), userId);

            // Reloaded so the returned booking shows the new status and CancelReason.
            res.Ok = true; res.Booking = GetBooking(bookingId);
            try { clsApptNotify.OnCancelled(res.Booking, byProvider, reason); }
            catch (Exception ex) { clsErrorLog.Write(ex, "پیام لغو نوبت"); }
            try { OnFreed(b, userId, res); }
            catch (Exception ex) { clsErrorLog.Write(ex, "جایگزینی بعد از لغو"); }
            return res;
        }

        /// <summary>ثبت دستی وضعیت (حاضر/انجام شد/نیامد و برگشت به رزرو)</summary>
        public static string SetStatus(long bookingId, ApptStatus status, short userId)
        {
            // Only statuses 1, 2, 3 and 6 can be set here; cancel and move go through Cancel and
            // Move, which also notify and free the slot.
            if (status != ApptStatus.Booked && status != ApptStatus.Arrived && status != ApptStatus.Done && status != ApptStatus.NoShow)
                return "این وضعیت از اینجا قابل ثبت نیست.";
            // Only rows already in 1, 2, 3 or 6 change, so a cancelled or moved booking cannot be
            // revived this way. The returned null means success.
            if (ApptDb.Exec("UPDATE dbo.TblApptBooking SET Status = @p1, UpdatedAt = GETDATE() WHERE BookingID = @p0 AND Status IN (1, 2, 3, 6)",
                    bookingId, (byte)status) != 1)
                return "وضعیت این " + ApptText.Booking + " قابل تغییر نیست.";
            Log(bookingId, ApptAction.Status, ApptStatusInfo.Name((byte)status), userId);
            return null;
        }

        /// <summary>
        /// No status check: any booking's service, notes and phone can be edited, and nulls are
        /// stored as "".
        /// </summary>
        public static void UpdateDetails(long bookingId, string service, string notes, string phone, short userId)
        {
            ApptDb.Exec("UPDATE dbo.TblApptBooking SET Service = @p1, Notes = @p2, Phone = @p3, UpdatedAt = GETDATE() WHERE BookingID = @p0",
                bookingId, service ?? "", notes ?? "", phone ?? "");
            Log(bookingId, ApptAction.Edited, "ویرایش مشخصات", userId);
        }

        /// <summary>اتصال به فاکتور (و همان‌جا «انجام شد»)</summary>
        public static void LinkInvoice(long bookingId, long invoiceId, short userId)
        {
            // Linking an invoice turns Booked or Arrived into Done (3); other statuses keep their
            // value and only receive the InvoiceID.
            ApptDb.Exec("UPDATE dbo.TblApptBooking SET InvoiceID = @p1, Status = CASE WHEN Status IN (1, 2) THEN 3 ELSE Status END, UpdatedAt = GETDATE() WHERE BookingID = @p0",
                bookingId, invoiceId);
            Log(bookingId, ApptAction.Invoiced, "صدور فاکتور", userId);
        }

        /// <summary>شناسه‌ی فاکتور نو را به‌جای فاکتور پیشین در همه‌ی نوبت‌ها می‌نشاند</summary>
        public static void RelinkInvoice(long oldInvoiceId, long newInvoiceId)
        {
            // Ids of zero or less do nothing, so the invoice link is never set from or to 0.
            if (oldInvoiceId > 0 && newInvoiceId > 0)
                ApptDb.Exec("UPDATE dbo.TblApptBooking SET InvoiceID = @p1 WHERE InvoiceID = @p0", oldInvoiceId, newInvoiceId);
        }

        /// <summary>قرارهای یک نفر که هنوز فاکتورشان مشخص نشده</summary>
        public static List<ApptBooking> OpenForCustomer(long customerId, int providerId, DateTime from, DateTime to)
        {
            // Statuses 1, 2 and 3 in the range, kept only while InvoiceID is 0; that filter runs
            // in memory after Search.
            return Search(from, to, providerId, new byte[] { 1, 2, 3 }, null, customerId, 0).Where(b => b.InvoiceID == 0).ToList();
        }

        public static string Describe(ApptBooking b)
        {
            // Builds a readable "date, weekday, time, provider" text used in log entries.
            return clsInstallment.Date(b.BookDate) + " " + ApptTime.DayName(b.BookDate.DayOfWeek) + " ساعت " + ApptTime.Text(b.StartMin) + " نزد " + b.ProviderName;
        }

        // ================= لیست انتظار =================

        /// <param name="wantDate">روزِ دلخواه؛ خالی یعنی «هر روز»</param>
        public static string AddWait(int providerId, DateTime? wantDate, long customerId, string name, string phone, string note, short userId)
        {
            // Returns an error text or null. A customer's stored name and mobile fill only blank
            // inputs.
            name = (name ?? "").Trim();
            if (customerId > 0 && name.Length == 0)
            {
                var c = ApptDb.Query<CustRow>("SELECT CustomerName AS Name, ISNULL(CustomerMob, N'') AS Mob FROM dbo.TblCustomer WHERE CustomerID = @p0", customerId).FirstOrDefault();
                if (c != null) { name = (c.Name ?? "").Trim(); if (string.IsNullOrWhiteSpace(phone)) phone = c.Mob; }
            }
            if (name.Length == 0) return "نام " + ApptText.Client + " را وارد کنید.";
            // همان شخص برای همان ارائه‌دهنده و روز فقط یک بار در لیست انتظار می‌آید.
            if (ApptDb.ScalarLong("SELECT COUNT(*) FROM dbo.TblApptWait WHERE State = 1 AND ProviderID = @p0 AND CustomerID = @p1 AND @p1 > 0 AND ISNULL(WantDate, '19000101') = ISNULL(@p2, '19000101')",
                   providerId, customerId, wantDate.HasValue ? (object)wantDate.Value.Date : null) > 0)
                return "این شخص قبلاً برای همین " + ApptText.Provider + " و روز در لیست انتظار است.";
            // Reached only when the duplicate query found no active (State 1) entry. @p1 > 0 means
            // rows with CustomerID 0 are never treated as duplicates, and ISNULL with one fixed
            // date makes two "any day" requests compare equal. New rows take State 1 from the
            // column default.
            ApptDb.Exec("INSERT INTO dbo.TblApptWait (ProviderID, WantDate, CustomerID, PersonName, Phone, Note, UserID) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                providerId, wantDate.HasValue ? (object)wantDate.Value.Date : null, customerId, name, (phone ?? "").Trim(), note ?? "", userId);
            return null;
        }

        public static List<ApptWait> LoadWaits(int providerId = 0, byte? state = null)
        {
            string where = "WHERE 1 = 1 " + (providerId > 0 ? "AND w.ProviderID = @p0 " : "") + (state.HasValue ? "AND w.State = @p1 " : "");
            return ApptDb.Query<ApptWait>(WaitSql + where + "ORDER BY w.CreatedAt",
                providerId, state.HasValue ? (object)state.Value : null);
        }

        /// <summary>
        /// Left joins keep waiting rows whose provider, salesman or customer row is missing, with
        /// empty names. The text ends in a space for the WHERE that follows.
        /// </summary>
        const string WaitSql =
            "SELECT w.WaitID, w.ProviderID, CAST(w.WantDate AS datetime) AS WantDate, w.CustomerID, w.PersonName, w.Phone, w.Note, " +
            "w.State, w.BookingID, w.UserID, w.CreatedAt, ISNULL(s.SalesManName, N'') AS ProviderName, " +
            "ISNULL(c.CustomerName, N'') AS CustomerName, ISNULL(c.CustomerMob, N'') AS CustomerMob " +
            "FROM dbo.TblApptWait w LEFT JOIN dbo.TblApptProvider p ON p.ProviderID = w.ProviderID " +
            "LEFT JOIN dbo.TblSalesMan s ON s.SalesManID = p.SalesManID " +
            "LEFT JOIN dbo.TblCustomer c ON c.CustomerID = w.CustomerID AND w.CustomerID > 0 ";

        /// <summary>
        /// Sets State 3 only on active entries; a wait already turned into a booking stays at 2.
        /// </summary>
        public static void RemoveWait(long waitId)
        {
            ApptDb.Exec("UPDATE dbo.TblApptWait SET State = 3 WHERE WaitID = @p0 AND State = 1", waitId);
        }

        /// <summary>منتظرانِ این ارائه‌دهنده برای این روز یا هر روز؛ اول منتظرانِ همین روز</summary>
        public static List<ApptWait> WaitersFor(int providerId, DateTime date)
        {
            // Active waiters for the provider on this date or on any date. Those asking for this
            // exact date come first, then the any-day ones, each group oldest first.
            return ApptDb.Query<ApptWait>(WaitSql +
                "WHERE w.State = 1 AND w.ProviderID = @p0 AND (w.WantDate IS NULL OR w.WantDate = @p1) " +
                "ORDER BY CASE WHEN w.WantDate IS NULL THEN 1 ELSE 0 END, w.CreatedAt",
                providerId, date.Date);
        }

        /// <summary>
        /// Books through Book with Source 3 and Silent set. The wait row becomes State 2 and gets
        /// the BookingID only after the booking succeeded, then OnReplaced sends the message.
        /// </summary>
        public static ApptResult ReplaceWith(ApptWait wait, int providerId, DateTime date, int startMin, short userId, bool allowPast)
        {
            var r = Book(new ApptRequest
            {
                ProviderID = providerId, Date = date, StartMin = startMin, CustomerID = wait.CustomerID,
                PersonName = wait.PersonName, Phone = wait.Phone, Notes = wait.Note ?? "",
                Source = 3, UserID = userId, AllowPast = allowPast, Silent = true
            });
            if (!r.Ok) return r;
            ApptDb.Exec("UPDATE dbo.TblApptWait SET State = 2, BookingID = @p1 WHERE WaitID = @p0", wait.WaitID, r.Booking.BookingID);
            Log(r.Booking.BookingID, ApptAction.Replaced, "از لیست انتظار", userId);
            try { clsApptNotify.OnReplaced(r.Booking); }
            catch (Exception ex) { clsErrorLog.Write(ex, "پیام جایگزینی نوبت"); }
            return r;
        }

        /// <summary>
        ///   بعد از جابه‌جایی یا لغو: بازه‌ی آزادشده به لیست انتظار می‌رسد
        ///   (در حالت جایگزینی خودکار مستقیم جایگزین می‌شود؛ وگرنه به حداکثر پنج نفر خبر داده می‌شود)
        /// </summary>
        public static void OnFreed(ApptBooking freed, short userId, ApptResult result)
        {
            // Nothing happens once the freed time is no longer in the future, or when nobody is
            // waiting; the count of waiters is added to the result notes first.
            var s = ApptSettings.Current;
            if (freed.End <= DateTime.Now) return;
            var waits = WaitersFor(freed.ProviderID, freed.BookDate);
            if (waits.Count == 0) return;
            result.Notes.Add(clsDigits.Convert(waits.Count.ToString(CultureInfo.InvariantCulture)) + " نفر در لیست انتظار این " + ApptText.Provider + " هستند.");

            // Tries waiters in WaitersFor order and stops at the first successful booking.
            // allowPast is false, and a waiter whose booking fails is skipped.
            if (s.AutoReplace)
            {
                foreach (var w in waits)
                {
                    var r = ReplaceWith(w, freed.ProviderID, freed.BookDate, freed.StartMin, userId, false);
                    if (r.Ok) { result.Notes.Add("«" + w.Display + "» از لیست انتظار جایگزین شد."); break; }
                }
            }
            else if (s.OfferWaiting)
            {
                // Without auto replace, only the first five waiters are offered the time;
                // OnOffer's true results are counted for the note.
                int sent = 0;
                foreach (var w in waits.Take(5))
                    if (clsApptNotify.OnOffer(w, freed)) sent++;
                if (sent > 0) result.Notes.Add("خبر خالی‌شدن برای " + clsDigits.Convert(sent.ToString(CultureInfo.InvariantCulture)) + " نفر از لیست انتظار فرستاده شد.");
            }
        }

        // ================= جست‌وجو، سابقه، آمار =================

        const string BookingSelect =
            "SELECT b.BookingID, b.BookingNumber, b.ProviderID, b.ShiftID, CAST(b.BookDate AS datetime) AS BookDate, b.StartMin, b.EndMin, " +
            "b.CustomerID, b.PersonName, b.Phone, b.Service, b.ProductID, b.Status, b.Notes, b.InvoiceID, b.PrevBookingID, b.Source, " +
            "b.CancelReason, b.CancelledAt, b.RemindMask, b.UserID, b.CreatedAt, b.UpdatedAt, " +
            "ISNULL(s.SalesManName, N'') AS ProviderName, ISNULL(s.SalesManMob, N'') AS ProviderMobile, " +
            "ISNULL(c.CustomerName, N'') AS CustomerName, ISNULL(c.CustomerMob, N'') AS CustomerMob, ISNULL(i.DocumentNumber, 0) AS InvoiceNumber " +
            "FROM dbo.TblApptBooking b LEFT JOIN dbo.TblApptProvider p ON p.ProviderID = b.ProviderID " +
            "LEFT JOIN dbo.TblSalesMan s ON s.SalesManID = p.SalesManID " +
            "LEFT JOIN dbo.TblCustomer c ON c.CustomerID = b.CustomerID AND b.CustomerID > 0 " +
            "LEFT JOIN dbo.TblInvoice i ON i.InvoiceID = b.InvoiceID AND b.InvoiceID > 0 ";

        /// <summary>
        ///   جست‌وجوی قرارها
        /// </summary>
        /// <param name="from">از تاریخ</param>
        /// <param name="to">تا تاریخ</param>
        /// <param name="providerId">ارائه‌دهنده؛ صفر یعنی همه</param>
        /// <param name="statuses">فهرست وضعیت‌ها؛ خالی یعنی همه</param>
        /// <param name="text">متن جست‌وجو (نام/موبایل/خدمت/یادداشت/شماره)</param>
        /// <param name="customerId">شخص؛ صفر یعنی همه</param>
        /// <param name="number">شماره‌ی قرار؛ صفر یعنی همه</param>
        /// <param name="bookingId">فقط همین قرار</param>
        public static List<ApptBooking> Search(DateTime from, DateTime to, int providerId,
                                               IEnumerable<byte> statuses, string text, long customerId, long number, long bookingId = 0)
        {
            // add stores a value and returns its positional name: the first value becomes @p0, the
            // second @p1, and so on, matching the order of args.
            var where = new StringBuilder("WHERE 1 = 1 ");
            var args = new List<object>();
            Func<object, string> add = v => { args.Add(v); return "@p" + (args.Count - 1).ToString(CultureInfo.InvariantCulture); };
            // A bookingId replaces the date range entirely; provider, status, customer and number
            // filters still apply.
            if (bookingId > 0)
                where.Append("AND b.BookingID = " + add(bookingId) + " ");
            else
            {
                // تاریخ‌ها در کرانِ datetime پایگاه داده نگه داشته می‌شوند.
                var fromSql = from < new DateTime(1753, 1, 1) ? new DateTime(1753, 1, 1) : from.Date;
                // Dates are clamped to the SQL datetime range: DateTime.MinValue becomes
                // 1753-01-01 and anything past 9999-01-01 becomes that day.
                var toSql = to > new DateTime(9999, 1, 1) ? new DateTime(9999, 1, 1) : to.Date;
                where.Append("AND b.BookDate >= " + add(fromSql) + " AND b.BookDate <= " + add(toSql) + " ");
            }
            if (providerId > 0) where.Append("AND b.ProviderID = " + add(providerId) + " ");
            if (statuses != null)
            {
                var st = statuses.ToList();
                // Status bytes are inlined as integers; a null or empty list leaves status
                // unfiltered.
                if (st.Count > 0) where.Append("AND b.Status IN (" + string.Join(",", st.Select(x => ((int)x).ToString(CultureInfo.InvariantCulture))) + ") ");
            }
            if (customerId > 0) where.Append("AND b.CustomerID = " + add(customerId) + " ");
            // Provider, customer and number filters apply only when positive, so 0 means all.
            if (number > 0) where.Append("AND b.BookingNumber = " + add(number) + " ");

            // Ordered by date, start minute and id, so equal times keep insertion order.
            var rows = ApptDb.Query<ApptBooking>(BookingSelect + where + "ORDER BY b.BookDate, b.StartMin, b.BookingID", args.ToArray());
            // Text search runs in memory after the SQL query, over one string joined from person,
            // customer, phones, service, notes, number and provider name; rows are kept when
            // clsSearchWords.MatchesAll accepts the split words.
            if (!string.IsNullOrWhiteSpace(text))
            {
                var words = clsSearchWords.Split(text);
                rows = rows.Where(b => clsSearchWords.MatchesAll(b.PersonName + " " + b.CustomerName + " " + b.Phone + " " +
                                                                 b.CustomerMob + " " + b.Service + " " + b.Notes + " " + b.BookingNumber + " " + b.ProviderName, words)).ToList();
            }
            return rows;
        }

        /// <summary>
        /// Returns entries in LogID order, which is insertion order, with an empty UserName when
        /// the user row is missing.
        /// </summary>
        public static List<ApptLogRow> LogOf(long bookingId)
        {
            return ApptDb.Query<ApptLogRow>(
                "SELECT l.LogID, l.BookingID, l.Action, l.Detail, l.UserID, l.At, ISNULL(u.UserName, N'') AS UserName " +
                "FROM dbo.TblApptLog l LEFT JOIN dbo.TblUser u ON u.UserID = l.UserID WHERE l.BookingID = @p0 ORDER BY l.LogID", bookingId);
        }

        /// <summary>همه‌ی قرارهای یک شخص، گذشته و آینده</summary>
        public static List<ApptBooking> HistoryOf(long customerId)
        {
            // Uses the same wide date range as GetByNumber, so every booking of the customer is
            // returned.
            return Search(new DateTime(1990, 1, 1), new DateTime(2200, 1, 1), 0, null, null, customerId, 0);
        }

        /// <summary>شمارش روزبه‌روز برای تقویم (ظرفیت/رزروشده/لغوشده)</summary>
        public static List<ApptDayCount> DayCounts(DateTime from, DateTime to, int providerId)
        {
            // Capacity per day counts non-Off slots of the active providers (all, or only
            // providerId). Booked counts occupying bookings, and Cancelled counts statuses 4 and
            // 5.
            var s = ApptSettings.Current;
            var providers = LoadProviders(true).Where(p => providerId == 0 || p.ProviderID == providerId).ToList();
            var offs = LoadOffs(from, to);
            var bookings = Search(from, to, providerId, null, null, 0, 0);
            var res = new List<ApptDayCount>();
            for (var d = from.Date; d <= to.Date; d = d.AddDays(1))
            {
                var holiday = HolidayTitle(d, s);
                int cap = 0;
                foreach (var p in providers)
                {
                    var dayB = bookings.Where(b => b.BookDate.Date == d && b.ProviderID == p.ProviderID).ToList();
                    // DateTime.MinValue as now means no slot is Past. TooFar slots are not Off, so
                    // they are still counted in capacity.
                    cap += BuildSlots(p, d, offs, dayB, holiday, DateTime.MinValue).Count(x => x.State != ApptSlotState.Off);
                }
                // Day bookings here are not filtered by provider, but Search already limited them
                // to providerId when it was positive.
                var forDay = bookings.Where(b => b.BookDate.Date == d).ToList();
                res.Add(new ApptDayCount
                {
                    Date = d, Capacity = cap,
                    Booked = forDay.Count(b => b.Occupies),
                    Cancelled = forDay.Count(b => b.Status == ApptStatusInfo.CancelledByClient || b.Status == ApptStatusInfo.CancelledByProvider)
                });
            }
            return res;
        }
        /// <summary>جمع روزبه‌روزِ نوبت‌های فعال، جاگیر و لغوشده، در یک پرس‌وجو.</summary>
        public sealed class DayTotal { public DateTime Date { get; set; } public int Open { get; set; } public int Booked { get; set; } public int Cancelled { get; set; } }

        /// <summary>
        /// One grouped query; days without any booking produce no row. [Open] counts statuses 1 and
        /// 2, Booked the occupying set, and Cancelled statuses 4 and 5.
        /// </summary>
        public static List<DayTotal> DayTotals(DateTime from, DateTime to)
        {
            return ApptDb.Query<DayTotal>(
                "SELECT CAST(BookDate AS datetime) AS Date, " +
                "SUM(CASE WHEN Status IN (1, 2) THEN 1 ELSE 0 END) AS [Open], " +
                "SUM(CASE WHEN Status IN " + OccupyingSql + " THEN 1 ELSE 0 END) AS Booked, " +
                "SUM(CASE WHEN Status IN (4, 5) THEN 1 ELSE 0 END) AS Cancelled " +
                "FROM dbo.TblApptBooking WHERE BookDate >= @p0 AND BookDate <= @p1 GROUP BY BookDate", from.Date, to.Date);
        }

        /// <summary>ظرفیت کل، پرشده و خالی هر روز برای همه‌ی ارائه‌دهندگان داده‌شده با هم؛ <see cref="DayFree.Closed"/> وقتی عملاً تعطیل است.</summary>
        public sealed class DayFree { public DateTime Date; public int Total; public int Taken; public int Free; public bool Closed; }

        /// <summary>
        /// Covers from to from + days − 1, so days 7 gives seven rows. With one provider Search is
        /// narrowed to it; otherwise all providers' bookings load and are split per provider in the
        /// loop.
        /// </summary>
        public static List<DayFree> FreeCounts(List<ApptProvider> providers, DateTime from, int days)
        {
            var s = ApptSettings.Current;
            var to = from.Date.AddDays(days - 1);
            var offs = LoadOffs(from, to);
            var bookings = Search(from, to, providers.Count == 1 ? providers[0].ProviderID : 0, new byte[] { 1, 2, 3, 6 }, null, 0, 0);
            var now = DateTime.Now;
            var res = new List<DayFree>();
            for (int i = 0; i < days; i++)
            {
                var d = from.Date.AddDays(i);
                var holiday = HolidayTitle(d, s);
                var row = new DayFree { Date = d };
                int closed = 0;
                foreach (var p in providers)
                    foreach (var slot in BuildSlots(p, d, offs, bookings.Where(b => b.BookDate.Date == d && b.ProviderID == p.ProviderID).ToList(), holiday, now))
                    {
                        // Total counts every slot, including Past and TooFar, which fall into none
                        // of Taken, Free or closed, so Total can exceed their sum.
                        row.Total++;
                        if (slot.State == ApptSlotState.Taken) row.Taken++;
                        else if (slot.State == ApptSlotState.Free) row.Free++;
                        else if (slot.State == ApptSlotState.Off) closed++;
                    }
                // روزی که همه‌ی بازه‌هایش تعطیل است، بسته به‌حساب می‌آید تا با «هیچ جای خالی نمانده» اشتباه نشود.
                row.Closed = row.Total > 0 && closed == row.Total;
                // Closed is true only when the day has slots and every one is Off; a day with no
                // shifts has Total 0 and is not Closed.
                res.Add(row);
            }
            return res;
        }

        /// <summary>
        /// Includes inactive providers for their booking counts, but capacity is summed only for
        /// active ones. A provider appears only when it has bookings in the range or some capacity.
        /// </summary>
        public static List<ApptProviderStat> Stats(DateTime from, DateTime to)
        {
            var providers = LoadProviders(false);
            var offs = LoadOffs(from, to);
            var bookings = Search(from, to, 0, null, null, 0, 0);
            var s = ApptSettings.Current;
            var res = new List<ApptProviderStat>();
            foreach (var p in providers)
            {
                var stat = new ApptProviderStat { ProviderID = p.ProviderID, Name = p.Name };
                var b = bookings.Where(x => x.ProviderID == p.ProviderID).ToList();
                if (p.Active)
                    for (var d = from.Date; d <= to.Date; d = d.AddDays(1))
                        stat.Capacity += BuildSlots(p, d, offs, b.Where(x => x.BookDate.Date == d).ToList(), HolidayTitle(d, s), DateTime.MinValue).Count(x => x.State != ApptSlotState.Off);
                stat.Booked = b.Count(x => x.Status == ApptStatusInfo.Booked);
                stat.Arrived = b.Count(x => x.Status == ApptStatusInfo.Arrived);
                stat.Done = b.Count(x => x.Status == ApptStatusInfo.Done);
                stat.CancelledByClient = b.Count(x => x.Status == ApptStatusInfo.CancelledByClient);
                stat.CancelledByProvider = b.Count(x => x.Status == ApptStatusInfo.CancelledByProvider);
                stat.NoShow = b.Count(x => x.Status == ApptStatusInfo.NoShow);
                stat.Moved = b.Count(x => x.Status == ApptStatusInfo.Moved);
                if (b.Count > 0 || stat.Capacity > 0) res.Add(stat);
            }
            return res;
        }

        // ================= سابقه =================

        public static void Log(long bookingId, ApptAction action, string detail, short userId)
        {
            // Detail is cut to 480 characters, inside the nvarchar(500) column. Any failure is
            // logged and swallowed, so a logging error never fails the booking operation that
            // called it.
            try
            {
                if (detail != null && detail.Length > 480) detail = detail.Substring(0, 480);
                ApptDb.Exec("INSERT INTO dbo.TblApptLog (BookingID, Action, Detail, UserID) VALUES (@p0, @p1, @p2, @p3)",
                    bookingId, (byte)action, detail ?? "", userId);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "سابقه نوبت"); }
        }

        /// <summary>
        /// Row shape for the customer name and mobile lookups in Book and AddWait.
        /// </summary>
        sealed class CustRow { public string Name { get; set; } public string Mob { get; set; } }
    }
}
