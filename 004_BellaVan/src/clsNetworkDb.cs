/*
 * Builds SQL Server connection strings, works out which server to use and whether it runs on this
 * machine, and prepares the database at startup. EnsureInfrastructure creates the
 * number-reservation table, indexes and schema and procedure patches, and it sets the shared
 * numberReservationAvailable flag. Until that flag is true, ReserveNumber just returns its
 * candidate and the release methods do nothing. ReserveNumber runs a server-side script under an
 * application lock so concurrent sessions get different document numbers, and per-thread tracking
 * records numbers reserved during a save so ReleaseTracked can free them. SyncServerTime stores a
 * clock offset and option flag that ServerNow reads, and DescribeNetworkError maps exceptions to
 * user messages.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Data.Linq;
using System.Transactions;
using Microsoft.Win32;

namespace BellaVan
{
    /// <summary>
    /// ابزارهای اتصال شبکه‌ای به SQL Server: ساخت رشتهٔ اتصال، پیدا کردن سرور، آماده‌سازی بانک و رزرو شمارهٔ اسناد.
    /// </summary>
    public static class clsNetworkDb
    {
        /// <summary>نامی که در جلسه‌های SQL Server برای برنامه دیده می‌شود.</summary>
        public const string ApplicationName = "BellaVan";

        /// <summary>مهلت برقراری اتصال به سرور (ثانیه)</summary>
        public const int ConnectTimeoutSeconds = 15;

        /// <summary>مهلت انحصاری رزرو یک شماره برای کاربر در حال ثبت (دقیقه)</summary>
        public const int NumberReservationMinutes = 30;

        /// <summary>گذرواژهٔ رمزشدهٔ پیش‌فرض SQL</summary>
        public const string DefaultEncryptedPassword = "ENCRYPTED_PASSWORD_PLACEHOLDER";

        /// <summary>نام پیش‌فرض نمونهٔ SQL روی همین دستگاه</summary>
        public const string DefaultLocalServer = @".\hrr_asn";

        /// <summary>
        /// Creates the connection string for the other methods. An empty or null userName selects
        /// Windows integrated login; otherwise a SQL login is used, and a null password is sent as
        /// an empty one. Pooling, the retry settings, the application name and the workstation id
        /// are always set. MARS is set only when asked for.
        /// </summary>
        public static string BuildConnectionString(string server, string database,
            string userName, string password, bool multipleActiveResultSets = false)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            // A null server becomes an empty DataSource rather than throwing, and surrounding
            // spaces are removed, so " SRV01 " is stored as "SRV01".
            builder.DataSource = (server ?? string.Empty).Trim();
            // When no database is given, InitialCatalog stays unset, so the login's default
            // database applies.
            if (!string.IsNullOrEmpty(database)) builder.InitialCatalog = database;
            if (string.IsNullOrEmpty(userName))
            {
                builder.IntegratedSecurity = true;                 // ورود ویندوز
            }
            else
            {
                builder.UserID = userName;
                builder.Password = password ?? string.Empty;
            }
            // Each distinct connection string gets its own pool of up to 100 physical connections.
            builder.Pooling = true;
            builder.MaxPoolSize = 100;
            builder.ConnectTimeout = ConnectTimeoutSeconds;
            builder.ConnectRetryCount = 3;      // تلاش مجدد خودکار در نوسان لحظه‌ای شبکه
            // Seconds to wait between the three reconnection attempts.
            builder.ConnectRetryInterval = 5;
            builder.ApplicationName = ApplicationName;
            // The application name and machine name are what SQL Server shows as the program and
            // host of each session.
            builder.WorkstationID = Environment.MachineName;
            // When false, the builder's default is left untouched rather than being forced off.
            if (multipleActiveResultSets) builder.MultipleActiveResultSets = true;
            return builder.ConnectionString;
        }

        /// <summary>آیا ساعت ثبت رویدادها از سرور SQL خوانده شود (گزینهٔ DateTimeFromServer)</summary>
        private static bool useServerTime;

        /// <summary>جدول رزرو شماره روی سرور در دسترس است</summary>
        private static bool numberReservationAvailable;

        /// <summary>تشخیص اینکه سرور SQL روی همین دستگاه اجرا می‌شود یا در شبکه</summary>
        public static bool IsLocalServer(string dataSource)
        {
            // Reduces the data source to a bare host name, then compares it with local aliases,
            // then with DNS results. Example: "tcp:SRV01\HRR_ASN,1433" loses its prefix, is cut at
            // the first backslash and becomes "SRV01".
            string server = (dataSource ?? string.Empty).Trim();
            if (server.StartsWith("tcp:", StringComparison.OrdinalIgnoreCase) ||
                server.StartsWith("np:", StringComparison.OrdinalIgnoreCase) ||
                server.StartsWith("lpc:", StringComparison.OrdinalIgnoreCase))
            {
                // The prefix ends at the first colon, so everything after it is kept.
                server = server.Substring(server.IndexOf(':') + 1);
            }
            // Cuts at the first backslash or comma, which drops both the instance name and the
            // port.
            int instanceIndex = server.IndexOfAny(new[] { '\\', ',' });
            if (instanceIndex >= 0) server = server.Substring(0, instanceIndex);
            server = server.Trim();
            // An empty host counts as local, as do "." and the other aliases, so the default
            // ".\hrr_asn" reduces to "." and returns true here without any DNS lookup.
            if (server.Length == 0 || server == "." ||
                server.Equals("(local)", StringComparison.OrdinalIgnoreCase) ||
                server.Equals("localhost", StringComparison.OrdinalIgnoreCase) ||
                server == "127.0.0.1" || server == "::1" ||
                server.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            try
            {
                // Resolves the name and treats it as local if any of its addresses is loopback or
                // belongs to this machine's host name. A lookup failure, such as an unknown host
                // or no network, is swallowed and leads to false.
                System.Net.IPAddress[] addresses = System.Net.Dns.GetHostAddresses(server);
                System.Net.IPAddress[] localAddresses = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName());
                foreach (System.Net.IPAddress address in addresses)
                {
                    if (System.Net.IPAddress.IsLoopback(address) || localAddresses.Contains(address)) return true;
                }
            }
            catch { }
            return false;
        }

        public static bool IsCurrentServerLocal
        {
            // Evaluated on every read, so it can cost a DNS lookup each time.
            get { return IsLocalServer(clsPublic.ServerName); }
        }

        /// <summary>سرور SQL: ۱) تنظیم ذخیره‌شده در تنظیمات ارتباط ۲) فایل Server.ini در پوشهٔ داده برنامه (نصب شبکه‌ای)
        /// ۳) روی سرور: نمونهٔ MSSQL$HRR_ASN نصب‌شده روی همین دستگاه
        /// ۴) در ایستگاه: کشف سرور در شبکه با SQL Server Browser و ذخیره برای اتصال‌های بعد.</summary>
        public static string ResolveServerName(RegistryKey userSettings)
        {
            // Tries four sources in a fixed order and returns the first non-empty one.
            // userSettings is used without a null check. Only a name found through network
            // discovery is written back to the registry; values from the file or the local service
            // are not saved.
            string server = Convert.ToString(userSettings.GetValue("ServerName", ""));
            if (!string.IsNullOrEmpty(server)) return server;

            server = ReadServerConfig("Server");
            if (!string.IsNullOrEmpty(server)) return server;

            // When the named service exists, the fixed default instance name is returned, not the
            // service name.
            if (LocalServiceExists("MSSQL$HRR_ASN")) return DefaultLocalServer;

            server = DiscoverServer("HRR_ASN");
            if (!string.IsNullOrEmpty(server))
            {
                // A failure to save the discovered name is ignored, and the name is still returned
                // for this run.
                try { userSettings.SetValue("ServerName", server); } catch { }
                return server;
            }
            // Falls back to the local default even when nothing was found, so the result is never
            // null or empty.
            return DefaultLocalServer;
        }

        /// <summary>مقدار کلید Server در فایل Server.ini پوشهٔ داده برنامه</summary>
        public static string ReadServerConfig(string key)
        {
            // Minimal INI reader that returns the value of the first "key=value" line whose key
            // matches case-insensitively, skipping lines that start with ";" or "#". Section
            // headers have no "=" and are skipped, so they do not limit where a key is found.
            // Example: "Server = SRV01\HRR_ASN" returns "SRV01\HRR_ASN". A missing file or any
            // read error returns null.
            try
            {
                string file = clsSetup.ServerConfigFile;
                if (!File.Exists(file))
                    file = Path.Combine(clsSetup.LegacyConfigFolder, "Server.ini"); // سازگاری با نصب قدیمی
                if (!File.Exists(file)) return null;
                foreach (string rawLine in File.ReadAllLines(file))
                {
                    string line = rawLine.Trim();
                    if (line.StartsWith(";") || line.StartsWith("#")) continue;
                    int equal = line.IndexOf('=');
                    // Skips lines with no "=" and lines that start with "=", since neither has a
                    // key.
                    if (equal <= 0) continue;
                    // Only the first "=" splits the line, so the value may contain further "="
                    // characters.
                    if (line.Substring(0, equal).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                        return line.Substring(equal + 1).Trim();
                }
            }
            catch { }
            return null;
        }

        private static bool LocalServiceExists(string serviceName)
        {
            try
            {
                // Returns true if any installed service has this name, ignoring case. If the
                // service list cannot be read, it returns false.
                return System.ServiceProcess.ServiceController.GetServices()
                    .Any(s => s.ServiceName.Equals(serviceName, StringComparison.OrdinalIgnoreCase));
            }
            catch { return false; }
        }

        /// <summary>پیدا کردن سرور SQL در شبکه با SQL Server Browser</summary>
        public static string DiscoverServer(string instanceName)
        {
            // Any exception from the browser lookup becomes null, which makes ResolveServerName
            // fall back to the local default.
            try { return clsSqlBrowser.FindSingle(instanceName); }
            catch { return null; }
        }

        /// <summary>آزمایش سبک اتصال به سرور</summary>
        public static bool TestConnection(string server, string userName, string password, out string error)
        {
            error = null;
            try
            {
                // Connects to master so the test works whether or not the application database
                // exists yet.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(
                    BuildConnectionString(server, "master", userName, password));
                // Pooling is off so a fresh physical connection is opened and checked, and the
                // test connection is not left in a pool.
                builder.Pooling = false;
                using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
                {
                    connection.Open();
                    // Running a query proves the server answers commands, not only that the login
                    // succeeded.
                    using (SqlCommand command = new SqlCommand("SELECT 1", connection))
                    {
                        command.ExecuteScalar();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Any failure, including a malformed server name rejected while building, is
                // reported as its message and returns false.
                error = e.Message;
                return false;
            }
        }

        /// <summary>اختلاف ساعت سرور با این دستگاه</summary>
        private static TimeSpan serverTimeOffset = TimeSpan.Zero;

        /// <summary>
        /// خواندن ساعت سرور و گزینهٔ «دریافت تاریخ و زمان از سرور»
        /// </summary>
        public static void SyncServerTime(string connectionString)
        {
            try
            {
                // One round trip reads the server clock and the DateTimeFromServer option
                // together.
                using (SqlConnection connection = new SqlConnection(connectionString))
                using (SqlCommand command = new SqlCommand(
                    "SELECT GETDATE(), (SELECT TOP 1 OptionValueBoolean FROM dbo.TblOption WHERE OptionName = N'DateTimeFromServer')", connection))
                {
                    connection.Open();
                    DateTime before = DateTime.Now;                // جبران نیمی از زمان رفت‌وبرگشت
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            DateTime after = DateTime.Now;
                            // GETDATE is the server's local time, so a time-zone difference
                            // between machines becomes part of the offset.
                            DateTime serverNow = reader.GetDateTime(0);
                            // Uses the midpoint of the read as the client time. Example: before
                            // 10:00:00.000 and after 10:00:00.200 give 10:00:00.100; a server
                            // value of 10:00:05.100 gives an offset of +5 s.
                            DateTime approximateClientNow = before.AddTicks((after - before).Ticks / 2);
                            serverTimeOffset = serverNow - approximateClientNow;
                            // If no option row exists, the subquery yields NULL, which counts as
                            // false.
                            useServerTime = !reader.IsDBNull(1) && Convert.ToBoolean(reader.GetValue(1));
                        }
                    }
                }
            }
            catch
            {
                // Any failure, such as no connection or no TblOption table, falls back to the
                // local clock with a zero offset.
                serverTimeOffset = TimeSpan.Zero;
                useServerTime = false;
            }
        }

        /// <summary>
        /// Holds the last measured offset whether or not server time is in use.
        /// </summary>
        public static TimeSpan ServerTimeOffset
        {
            get { return serverTimeOffset; }
        }

        /// <summary>
        /// زمان ثبت رویدادها: در صورت فعال بودن گزینه، ساعت سرور SQL (همه ایستگاه‌ها ساعت یکسان می‌دهند)
        /// </summary>
        public static DateTime ServerNow
        {
            // The offset is measured only in SyncServerTime, so with +5 s this returns the local
            // time plus 5 s until the next sync.
            get { return useServerTime ? DateTime.Now + serverTimeOffset : DateTime.Now; }
        }

        /// <summary>
        /// Runs only when the table is missing. The primary key (SequenceKey, Number) lets each
        /// number be held by only one row per sequence, and ReservedAt defaults to server time,
        /// which the reservation script uses for expiry.
        /// </summary>
        private const string CreateInfrastructureSql = @"
IF OBJECT_ID(N'dbo.TblNumberReservation', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.TblNumberReservation
    (
        SequenceKey nvarchar(100) NOT NULL,
        Number bigint NOT NULL,
        OwnerSession nvarchar(128) NOT NULL,
        ReservedAt datetime NOT NULL CONSTRAINT DF_TblNumberReservation_ReservedAt DEFAULT (GETDATE()),
        CONSTRAINT PK_TblNumberReservation PRIMARY KEY CLUSTERED (SequenceKey, Number)
    );
END";

        /// <summary>
        /// Each index is created only when its table exists and no index with that name is present,
        /// so later runs skip those already made.
        /// </summary>
        private const string CreateIndexesSql = @"
IF OBJECT_ID(N'dbo.TblInvoice', N'U') IS NOT NULL AND NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_TblInvoice_Numbering' AND object_id = OBJECT_ID(N'dbo.TblInvoice'))
    CREATE NONCLUSTERED INDEX IX_TblInvoice_Numbering ON dbo.TblInvoice (InvoiceType, Recycle, DocumentNumber) INCLUDE (StoreID);
IF OBJECT_ID(N'dbo.TblSerialMain', N'U') IS NOT NULL AND NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_TblSerialMain_Numbering' AND object_id = OBJECT_ID(N'dbo.TblSerialMain'))
    CREATE NONCLUSTERED INDEX IX_TblSerialMain_Numbering ON dbo.TblSerialMain (OperationTypeID, Recycle, DocumentNumber);
IF OBJECT_ID(N'dbo.TblAccount', N'U') IS NOT NULL AND NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_TblAccount_DocumentNumber' AND object_id = OBJECT_ID(N'dbo.TblAccount'))
    CREATE NONCLUSTERED INDEX IX_TblAccount_DocumentNumber ON dbo.TblAccount (DocumentNumber);
IF OBJECT_ID(N'dbo.TblMainDocument', N'U') IS NOT NULL AND NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_TblMainDocument_DocumentSerialNumber' AND object_id = OBJECT_ID(N'dbo.TblMainDocument'))
    CREATE NONCLUSTERED INDEX IX_TblMainDocument_DocumentSerialNumber ON dbo.TblMainDocument (DocumentSerialNumber);";

        /// <summary>
        /// Edits the stored procedure by reading its text with OBJECT_DEFINITION, changing the
        /// string and running it again with the first "CREATE" replaced by "ALTER". Each of the
        /// three edits is guarded by a search, so once applied it is skipped. The search and
        /// replace texts must match the procedure text exactly, including spacing. The third edit
        /// inserts two WHEN branches right after the word CASE found after the first UNION ALL.
        /// </summary>
        private const string PatchCustomerKardexSql = @"
IF OBJECT_ID(N'dbo.sp_Report_Customer_Complete', N'P') IS NOT NULL
BEGIN
    DECLARE @def NVARCHAR(MAX) = OBJECT_DEFINITION(OBJECT_ID(N'dbo.sp_Report_Customer_Complete'));
    IF CHARINDEX(N'ta.Automatic = 1', @def) = 0
    BEGIN
        SET @def = REPLACE(@def, N'WHERE ta.recycle = 1  AND (', N'WHERE ta.recycle = 1  AND NOT (ta.Automatic = 1 AND EXISTS (SELECT 1 FROM dbo.TblInvoice ai WHERE ai.InvoiceID = ta.DraftID AND ai.CustomerID = @CustomerID)) AND (');
        SET @def = STUFF(@def, CHARINDEX(N'CREATE', @def), 6, N'ALTER');
        EXEC (@def);
    END

    -- سندهای حسابداری با ساعت ثبت می‌شوند ولی @Todate از نوع DATE است؛ BETWEEN سندهای خودِ روز «تا تاریخ» (مثلا مانده اول دوره‌ای که امروز ثبت شده) را کنار می‌گذاشت
    SET @def = OBJECT_DEFINITION(OBJECT_ID(N'dbo.sp_Report_Customer_Complete'));
    IF CHARINDEX(N'ta.AccountDate BETWEEN @FromDate AND @Todate', @def) > 0
    BEGIN
        SET @def = REPLACE(@def, N'ta.AccountDate BETWEEN @FromDate AND @Todate', N'ta.AccountDate >= @FromDate AND ta.AccountDate < DATEADD(DAY, 1, @Todate)');
        SET @def = STUFF(@def, CHARINDEX(N'CREATE', @def), 6, N'ALTER');
        EXEC (@def);
    END

    -- دریافت «واریز به حساب دیگران» (PayReceiptId = 9): کاردکس هر دو طرف فقط «واریز به حساب دیگران» می‌نوشت و نام طرف دیگر را نداشت.
    -- حالا پرداخت‌کننده «واریز به حساب الف» و شخصی که به حسابش واریز شده «واریز از طرف ب» می‌بیند.
    -- اولین CASE بعد از اولین UNION ALL همان ستون Operation ردیف‌های سند است
    SET @def = OBJECT_DEFINITION(OBJECT_ID(N'dbo.sp_Report_Customer_Complete'));
    DECLARE @case INT = CHARINDEX(N'CASE', @def, CHARINDEX(N'UNION ALL', @def));
    IF CHARINDEX(N'PayReceiptId = 9', @def) = 0 AND CHARINDEX(N'UNION ALL', @def) > 0 AND @case > 0 AND CHARINDEX(N'Operation', @def, @case) > @case
    BEGIN
        SET @def = STUFF(@def, @case + 4, 0, N'
    WHEN PayReceiptId = 9 AND tad.CreditorID = @CustomerID AND tad.Creditor > 0 THEN N''واریز به حساب '' + COALESCE(dbo.CustomerNameReturn(tad.DebitID), N'''')
    WHEN PayReceiptId = 9 AND tad.DebitID = @CustomerID AND tad.Debit > 0 THEN N''واریز از طرف '' + COALESCE(dbo.CustomerNameReturn(tad.CreditorID), N'''')');
        SET @def = STUFF(@def, CHARINDEX(N'CREATE', @def), 6, N'ALTER');
        EXEC (@def);
    END
END";

        /// <summary>
        /// Reattaches products with ParentID 0 and a code between 1000 and 9960000. The new parent
        /// is the Recycle = 1 product whose code is a strict string prefix of the child's code;
        /// among several, the highest code, which is also the longest prefix, wins. Example: for
        /// 1234567, the candidates 123 and 12345 give 12345. Products with no match are left
        /// unchanged, and DateOfUpdate is set through dynamic SQL only when that column exists.
        /// </summary>
        private const string RepairOrphanProductsSql = @"
IF OBJECT_ID(N'dbo.TblProduct') IS NULL OR COL_LENGTH(N'dbo.TblProduct', N'ParentID') IS NULL RETURN;
IF NOT EXISTS (SELECT 1 FROM dbo.TblProduct WHERE ParentID = 0 AND Recycle = 1 AND ProductCod > 1000 AND ProductCod < 9960000) RETURN;

SELECT p.ProductID,
       (SELECT TOP 1 q.ProductID FROM dbo.TblProduct q
         WHERE q.ProductID <> p.ProductID AND q.ProductID > 0 AND q.Recycle = 1 AND q.ProductCod > 100
           AND LEN(CAST(q.ProductCod AS varchar(20))) < LEN(CAST(p.ProductCod AS varchar(20)))
           AND CAST(p.ProductCod AS varchar(20)) LIKE CAST(q.ProductCod AS varchar(20)) + '%'
         ORDER BY q.ProductCod DESC) AS NewParent
INTO #orphan
FROM dbo.TblProduct p
WHERE p.ParentID = 0 AND p.ProductID > 0 AND p.Recycle = 1 AND p.ProductCod > 1000 AND p.ProductCod < 9960000;

DELETE FROM #orphan WHERE NewParent IS NULL;

IF EXISTS (SELECT 1 FROM #orphan)
BEGIN
    UPDATE p SET ParentID = o.NewParent FROM dbo.TblProduct p JOIN #orphan o ON o.ProductID = p.ProductID;
    IF COL_LENGTH(N'dbo.TblProduct', N'DateOfUpdate') IS NOT NULL
        EXEC (N'UPDATE p SET DateOfUpdate = GETDATE() FROM dbo.TblProduct p JOIN #orphan o ON o.ProductID = p.ProductID');
END
DROP TABLE #orphan;";

        /// <summary>
        /// Runs only while InstallerID is NOT NULL. The index and default constraint on the column
        /// are dropped first because SQL Server refuses ALTER COLUMN while they depend on it. The
        /// default's name is looked up since it may be system-generated, and the index is created
        /// again afterwards.
        /// </summary>
        private const string MakeInvoiceInstallerNullableSql = @"
IF EXISTS (SELECT 1 FROM sys.columns WHERE object_id = OBJECT_ID(N'dbo.TblInvoice') AND name = N'InstallerID' AND is_nullable = 0)
BEGIN
    IF EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_InstallerID' AND object_id = OBJECT_ID(N'dbo.TblInvoice'))
        DROP INDEX [IX_InstallerID] ON [dbo].[TblInvoice];
    DECLARE @df nvarchar(256);
    SELECT @df = d.name FROM sys.default_constraints d
        JOIN sys.columns c ON c.object_id = d.parent_object_id AND c.column_id = d.parent_column_id
        WHERE d.parent_object_id = OBJECT_ID(N'dbo.TblInvoice') AND c.name = N'InstallerID';
    IF @df IS NOT NULL EXEC(N'ALTER TABLE [dbo].[TblInvoice] DROP CONSTRAINT [' + @df + N']');
    ALTER TABLE [dbo].[TblInvoice] ALTER COLUMN [InstallerID] int NULL;
    CREATE INDEX [IX_InstallerID] ON [dbo].[TblInvoice] ([InstallerID]);
END";

        /// <summary>
        /// Same pattern for CustomerJoinParentID, which has no index to handle. After that, every
        /// run turns stored 0 values into NULL; that UPDATE is dynamic SQL so the batch compiles
        /// even when the column is absent.
        /// </summary>
        private const string MakeCustomerJoinParentNullableSql = @"
IF EXISTS (SELECT 1 FROM sys.columns WHERE object_id = OBJECT_ID(N'dbo.TblCustomer') AND name = N'CustomerJoinParentID' AND is_nullable = 0)
BEGIN
    DECLARE @df nvarchar(256);
    SELECT @df = d.name FROM sys.default_constraints d
        JOIN sys.columns c ON c.object_id = d.parent_object_id AND c.column_id = d.parent_column_id
        WHERE d.parent_object_id = OBJECT_ID(N'dbo.TblCustomer') AND c.name = N'CustomerJoinParentID';
    IF @df IS NOT NULL EXEC(N'ALTER TABLE [dbo].[TblCustomer] DROP CONSTRAINT [' + @df + N']');
    ALTER TABLE [dbo].[TblCustomer] ALTER COLUMN [CustomerJoinParentID] bigint NULL;
END
IF EXISTS (SELECT 1 FROM sys.columns WHERE object_id = OBJECT_ID(N'dbo.TblCustomer') AND name = N'CustomerJoinParentID')
    EXEC(N'UPDATE [dbo].[TblCustomer] SET [CustomerJoinParentID] = NULL WHERE [CustomerJoinParentID] = 0');";

        /// <summary>
        /// Returns a row only when the procedure exists and its text contains "AccDebitAmount". The
        /// replacement text does not contain it, so the rewrite happens at most once.
        /// </summary>
        private const string NeedsCustomerTotalAmountRewriteSql = @"
SELECT 1 WHERE OBJECT_ID(N'dbo.CustomerTotalAmount', N'P') IS NOT NULL
    AND OBJECT_DEFINITION(OBJECT_ID(N'dbo.CustomerTotalAmount')) LIKE N'%AccDebitAmount%'";

        private const string CreateCustomerTotalAmountSql = @"
CREATE PROCEDURE [dbo].[CustomerTotalAmount] @CustomerID BIGINT = NULL
AS
BEGIN
    SET NOCOUNT ON;

    SELECT tc.CustomerID, tc.CustomerName, tc.CustomerMob, tc.CustomerTel, tc.CustomerAddress, tc.CustomerCod,
        (COALESCE(d.Debit, 0) + COALESCE(inv.DebitAmount, 0) - COALESCE(inv.DebitDiscount, 0))
        - (COALESCE(d.Creditor, 0) + COALESCE(inv.CreditorAmount, 0) - COALESCE(inv.CreditorDiscount, 0)) AS CustomerTotalAmount,
        CASE
            WHEN (COALESCE(d.Debit, 0) + COALESCE(inv.DebitAmount, 0) - COALESCE(inv.DebitDiscount, 0))
                - (COALESCE(d.Creditor, 0) + COALESCE(inv.CreditorAmount, 0) - COALESCE(inv.CreditorDiscount, 0)) < 0 THEN N'بستانکار'
            WHEN (COALESCE(d.Debit, 0) + COALESCE(inv.DebitAmount, 0) - COALESCE(inv.DebitDiscount, 0))
                - (COALESCE(d.Creditor, 0) + COALESCE(inv.CreditorAmount, 0) - COALESCE(inv.CreditorDiscount, 0)) = 0 THEN N'تسویه'
            ELSE N'بدهکار'
        END AS AccountType,
        (SELECT MAX(ti.InvoiceDate) FROM dbo.TblInvoice ti WHERE ti.Recycle = 1 AND ti.CustomerID = tc.CustomerID) AS LastInvoiceDate,
        (SELECT MAX(ta.AccountDate) FROM dbo.TblAccount ta JOIN dbo.TblAccountDetails tad ON ta.AccountID = tad.AccountID
            WHERE ta.Recycle = 1 AND ((tad.DebitID = tc.CustomerID AND tad.Debit > 0) OR (tad.CreditorID = tc.CustomerID AND tad.Creditor > 0))) AS LastPayAndReceiptDate,
        tc.CustomerPostalCod, tc.AccID AS accid, tc.CustomerAccType, tc.CustomerTypeCode, tc.CustomerJoinParentID
    FROM dbo.TblCustomer tc
    OUTER APPLY (
        SELECT
            (SELECT COALESCE(SUM(tad.Debit), 0) FROM dbo.TblAccount ta JOIN dbo.TblAccountDetails tad ON ta.AccountID = tad.AccountID
                WHERE ta.Recycle = 1 AND tad.DebitID = tc.CustomerID AND tad.Debit > 0
                    AND NOT EXISTS (SELECT 1 FROM dbo.TblInvoice ai WHERE ta.Automatic = 1 AND ai.InvoiceID = ta.DraftID AND ai.CustomerID = tc.CustomerID)) AS Debit,
            (SELECT COALESCE(SUM(tad.Creditor), 0) FROM dbo.TblAccount ta JOIN dbo.TblAccountDetails tad ON ta.AccountID = tad.AccountID
                WHERE ta.Recycle = 1 AND tad.CreditorID = tc.CustomerID AND tad.Creditor > 0
                    AND NOT EXISTS (SELECT 1 FROM dbo.TblInvoice ai WHERE ta.Automatic = 1 AND ai.InvoiceID = ta.DraftID AND ai.CustomerID = tc.CustomerID)) AS Creditor
    ) d
    OUTER APPLY (
        SELECT
            (SELECT COALESCE(SUM(tid.TotalAmountTaxDiscount), 0) FROM dbo.TblInvoice ti JOIN dbo.TblInvoiceDetails tid ON ti.InvoiceID = tid.InvoiceID
                WHERE ti.Recycle = 1 AND ti.CustomerID = tc.CustomerID AND ti.InvoiceType IN (2, 3, 11)) AS DebitAmount,
            (SELECT COALESCE(SUM(ti.DiscountAmount), 0) - COALESCE(SUM(ti.[Transfer]), 0) FROM dbo.TblInvoice ti
                WHERE ti.Recycle = 1 AND ti.CustomerID = tc.CustomerID AND ti.InvoiceType IN (2, 3, 11)) AS DebitDiscount,
            (SELECT COALESCE(SUM(tid.TotalAmountTaxDiscount), 0) FROM dbo.TblInvoice ti JOIN dbo.TblInvoiceDetails tid ON ti.InvoiceID = tid.InvoiceID
                WHERE ti.Recycle = 1 AND ti.CustomerID = tc.CustomerID AND ti.InvoiceType IN (1, 4, 5)) AS CreditorAmount,
            (SELECT COALESCE(SUM(ti.DiscountAmount), 0) - COALESCE(SUM(ti.[Transfer]), 0) FROM dbo.TblInvoice ti
                WHERE ti.Recycle = 1 AND ti.CustomerID = tc.CustomerID AND ti.InvoiceType IN (1, 4, 5)) AS CreditorDiscount
    ) inv
    WHERE tc.Active = 1 AND tc.Recycle = 0 AND (@CustomerID IS NULL OR tc.CustomerID = @CustomerID)
    ORDER BY CustomerTotalAmount DESC, tc.CustomerName ASC
    OPTION (RECOMPILE)
END";

        private const string ReserveNumberSql = @"
SET XACT_ABORT ON;
-- پیش‌نمایش (باز کردن فرم): شماره‌ای رزرو نمی‌شود تا با بسته‌شدن فرم یا نشدن ثبت جای خالی نماند؛ فقط از شماره‌هایی که همین حالا
-- وسط ذخیره‌اند (رزرو ثبت) بالاتر می‌رود. چند کاربر همزمان همان شماره را می‌بینند و ثبت‌کننده اول آن را می‌گیرد.
IF @Hard = 0
BEGIN
    DECLARE @p bigint;
    SELECT @p = MAX(Number) + 1 FROM dbo.TblNumberReservation
    WHERE SequenceKey = @Key AND Number >= @Candidate AND ReservedAt >= DATEADD(MINUTE, -@Minutes, GETDATE());
    IF @p IS NULL OR @p < @Candidate SET @p = @Candidate;
    SELECT @p;
    RETURN;
END

BEGIN TRAN;
DECLARE @lock int;
EXEC @lock = sp_getapplock @Resource = @LockName, @LockMode = 'Exclusive', @LockOwner = 'Transaction', @LockTimeout = 10000;
IF @lock < 0
BEGIN
    ROLLBACK;
    SELECT CAST(NULL AS bigint);
    RETURN;
END

-- شماره‌هایی که ثبت شده‌اند (کمتر از شماره پیشنهادی بر اساس اسناد موجود) یا رزرو منقضی شده آزاد می‌شوند
DELETE FROM dbo.TblNumberReservation
WHERE SequenceKey = @Key AND (Number < @Candidate OR ReservedAt < DATEADD(MINUTE, -@Minutes, GETDATE()));

DECLARE @n bigint;
SELECT @n = MIN(Number) FROM dbo.TblNumberReservation WHERE SequenceKey = @Key AND OwnerSession = @Owner;

IF @n IS NULL
BEGIN
    SELECT @n = MAX(Number) + 1 FROM dbo.TblNumberReservation WHERE SequenceKey = @Key;
    IF @n IS NULL OR @n < @Candidate SET @n = @Candidate;
    INSERT INTO dbo.TblNumberReservation (SequenceKey, Number, OwnerSession, ReservedAt) VALUES (@Key, @n, @Owner, GETDATE());
END
ELSE
    UPDATE dbo.TblNumberReservation SET ReservedAt = GETDATE() WHERE SequenceKey = @Key AND Number = @n;

COMMIT;
SELECT @n;";

        /// <summary>
        /// عملیات نصب/راه‌اندازی: جدول رزرو شماره، ایندکس‌های سرعت و اصلاحات بانک.
        /// </summary>
        public static void EnsureInfrastructure(string connectionString)
        {
            // Suppress keeps these DDL and patch statements out of any ambient transaction the
            // caller holds. Each step uses its own connection and try block, so one failure does
            // not stop the later steps.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            {
                // Database options are set first; that step connects to master and clears this
                // process's connection pools.
                ConfigureDatabaseOptions(connectionString);
                // Cleared before the attempt so a failed create leaves reservations disabled, and
                // ReserveNumber then passes candidates through.
                numberReservationAvailable = false;
                try
                {
                    using (SqlConnection connection = new SqlConnection(connectionString))
                    using (SqlCommand command = new SqlCommand(CreateInfrastructureSql, connection))
                    {
                        connection.Open();
                        command.ExecuteNonQuery();
                        // Set only after the batch succeeds, which includes the case where the
                        // table already existed.
                        numberReservationAvailable = true;
                    }
                }
                catch
                {
                    numberReservationAvailable = false;
                }
                try
                {
                    using (SqlConnection connection = new SqlConnection(connectionString))
                    using (SqlCommand command = new SqlCommand(CreateIndexesSql, connection))
                    {
                        // Up to 300 s, since building an index on a large table can take longer
                        // than the default timeout.
                        command.CommandTimeout = 300;   // جداول بزرگ
                        connection.Open();
                        command.ExecuteNonQuery();
                    }
                }
                catch { }
                clsDbPerformance.Ensure(connectionString);
                try
                {
                    using (SqlConnection connection = new SqlConnection(connectionString))
                    using (SqlCommand command = new SqlCommand(PatchCustomerKardexSql, connection))
                    {
                        connection.Open();
                        command.ExecuteNonQuery();
                    }
                }
                catch { }
                try
                {
                    using (SqlConnection connection = new SqlConnection(connectionString))
                    using (SqlCommand command = new SqlCommand(RepairOrphanProductsSql, connection))
                    {
                        // The orphan repair gets 120 s for its scan and update.
                        command.CommandTimeout = 120;
                        connection.Open();
                        command.ExecuteNonQuery();
                    }
                }
                catch { }
                try
                {
                    using (SqlConnection connection = new SqlConnection(connectionString))
                    using (SqlCommand command = new SqlCommand(MakeInvoiceInstallerNullableSql, connection))
                    {
                        command.CommandTimeout = 300;       // تبدیل ستون به NULL در جداول بزرگ
                        connection.Open();
                        command.ExecuteNonQuery();
                    }
                }
                catch { }
                try
                {
                    // One connection serves the nullable change, the detection query and the
                    // procedure rewrite, one after another.
                    using (SqlConnection connection = new SqlConnection(connectionString))
                    {
                        connection.Open();
                        using (SqlCommand command = new SqlCommand(MakeCustomerJoinParentNullableSql, connection))
                        {
                            command.CommandTimeout = 300;
                            command.ExecuteNonQuery();
                        }
                        using (SqlCommand detect = new SqlCommand(NeedsCustomerTotalAmountRewriteSql, connection))
                        {
                            // ExecuteScalar returns null when the detection query yields no row,
                            // so the procedure is left as it is.
                            if (detect.ExecuteScalar() != null)
                            {
                                // The old procedure is dropped because the new text uses CREATE,
                                // which fails while a procedure of that name exists. The drop and
                                // the create are separate commands with no transaction around
                                // them.
                                using (SqlCommand drop = new SqlCommand("DROP PROCEDURE [dbo].[CustomerTotalAmount]", connection))
                                    drop.ExecuteNonQuery();
                                using (SqlCommand create = new SqlCommand(CreateCustomerTotalAmountSql, connection))
                                    create.ExecuteNonQuery();
                            }
                        }
                    }
                }
                catch { }
                clsInvoiceLayout.EnsureDefaultRows(connectionString);
            }
        }

        /// <summary>تنظیم گزینه‌های دیتابیس که بدون آن در عملکرد شبکه‌ای تداخل رخ می‌دهد</summary>
        private static void ConfigureDatabaseOptions(string connectionString)
        {
            try
            {
                // Works on the application database from master, since ALTER DATABASE on it needs
                // a connection that is not using it. Without a catalog, or when the catalog is
                // master, nothing is changed.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
                string catalog = builder.InitialCatalog;
                if (string.IsNullOrEmpty(catalog) || catalog.Equals("master", StringComparison.OrdinalIgnoreCase)) return; // بدون نام دیتابیس یا روی master تغییر نده
                builder.InitialCatalog = "master";
                builder.Pooling = false;
                // Clears this process's idle pooled connections, since READ_COMMITTED_SNAPSHOT
                // cannot be switched while other connections use the database.
                SqlConnection.ClearAllPools();
                // Brackets the name and doubles any "]" inside it, so "My]Db" becomes "[My]]Db]".
                string qualified = "[" + catalog.Replace("]", "]]") + "]";
                using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
                {
                    connection.Open();
                    // These defaults mean a database not found in sys.databases gets no ALTER at
                    // all.
                    bool rcsi = true, autoClose = false;
                    using (SqlCommand detect = new SqlCommand(
                        "SELECT is_read_committed_snapshot_on, is_auto_close_on FROM sys.databases WHERE name = @name", connection))
                    {
                        detect.Parameters.AddWithValue("@name", catalog);
                        using (SqlDataReader reader = detect.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                rcsi = reader.GetBoolean(0);
                                autoClose = reader.GetBoolean(1);
                            }
                        }
                    }
                    // WITH NO_WAIT makes the ALTER fail at once if it cannot proceed, rather than
                    // waiting for other users; TryExecute swallows that failure.
                    if (autoClose) TryExecute(connection, "ALTER DATABASE " + qualified + " SET AUTO_CLOSE OFF WITH NO_WAIT");
                    if (!rcsi) TryExecute(connection, "ALTER DATABASE " + qualified + " SET READ_COMMITTED_SNAPSHOT ON WITH NO_WAIT");
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs one statement with a 30 s timeout and ignores errors, so a failure of the first
        /// option still lets the second be tried.
        /// </summary>
        private static void TryExecute(SqlConnection connection, string sql)
        {
            try
            {
                using (SqlCommand command = new SqlCommand(sql, connection))
                {
                    command.CommandTimeout = 30;
                    command.ExecuteNonQuery();
                }
            }
            catch { }
        }

        /// <summary>رزرو یک شماره منحصر برای سند جدید تا کاربران همزمان یک شماره را نگیرند.</summary>
        public static long ReserveNumber(string sequenceKey, long candidate)
        {
            // Returns the candidate unchanged when reservations are disabled, the candidate is not
            // positive or there is no connection string. It also does so on any failure or a NULL
            // result. In every path the result is the candidate or a larger number.
            if (!numberReservationAvailable || candidate <= 0 || string.IsNullOrEmpty(clsPublic.strConnectionString))
                return candidate;
            try
            {
                // Suppress makes the reservation commit on its own, so a rollback of the caller's
                // save does not undo it, and the lock lasts only for this short batch.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (SqlConnection connection = new SqlConnection(clsPublic.strConnectionString))
                using (SqlCommand command = new SqlCommand(ReserveNumberSql, connection))
                {
                    command.Parameters.Add("@Key", System.Data.SqlDbType.NVarChar, 100).Value = sequenceKey;
                    // The lock name is the sequence key with a fixed prefix, so different
                    // sequences do not block each other.
                    command.Parameters.Add("@LockName", System.Data.SqlDbType.NVarChar, 255).Value = "NorroraNumber:" + sequenceKey;
                    command.Parameters.Add("@Candidate", System.Data.SqlDbType.BigInt).Value = candidate;
                    // SessionOwner combines the machine name, process id and the first 8 hex
                    // digits of a new GUID, so each process start has its own owner value.
                    command.Parameters.Add("@Owner", System.Data.SqlDbType.NVarChar, 128).Value = SessionOwner;
                    command.Parameters.Add("@Minutes", System.Data.SqlDbType.Int).Value = NumberReservationMinutes;
                    // Hard mode, which writes a reservation, is used while this thread is tracking
                    // or Core.DbTransactionScope.InTransaction is true. Otherwise only the preview
                    // number is returned.
                    bool hard = tracked != null || Core.DbTransactionScope.InTransaction;
                    command.Parameters.Add("@Hard", System.Data.SqlDbType.Bit).Value = hard;
                    connection.Open();
                    object result = command.ExecuteScalar();
                    if (result == null || result == DBNull.Value) return candidate;
                    long number = Convert.ToInt64(result);
                    // Only hard reservations made while tracking are recorded. One made through
                    // InTransaction alone stays on the server until ReleaseReservations runs, it
                    // expires, or a later candidate passes it.
                    if (hard && tracked != null) tracked.Add(new KeyValuePair<string, long>(sequenceKey, number));
                    return number;
                }
            }
            catch
            {
                return candidate;
            }
        }

        /// <summary>رزروهای ثبت جاری در همین رشته</summary>
        [ThreadStatic] private static List<KeyValuePair<string, long>> tracked;

        /// <summary>رزروهای همین ثبت را جمع می‌کند</summary>
        public static void StartTracking()
        {
            // Replaces any existing list for this thread, so entries that were never released are
            // dropped from it.
            tracked = new List<KeyValuePair<string, long>>();
        }

        public static void StopTracking()
        {
            // Discards the list without deleting anything on the server; those rows remain until
            // they expire, a later candidate passes them or ReleaseReservations runs.
            tracked = null;
        }

        public static List<KeyValuePair<string, long>> ReleaseTracked()
        {
            // The field is cleared first, so tracking ends even if the deletes fail. Each entry is
            // deleted by key, number and this session's owner, so another session's row is never
            // touched. It returns the taken list whether or not the deletes succeeded, or a new
            // empty list when there was nothing to do.
            List<KeyValuePair<string, long>> released = tracked;
            tracked = null;
            if (released == null || released.Count == 0 || !numberReservationAvailable ||
                string.IsNullOrEmpty(clsPublic.strConnectionString))
                return new List<KeyValuePair<string, long>>();
            try
            {
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (SqlConnection connection = new SqlConnection(clsPublic.strConnectionString))
                {
                    connection.Open();
                    foreach (KeyValuePair<string, long> item in released)
                    {
                        using (SqlCommand command = new SqlCommand(
                            "DELETE FROM dbo.TblNumberReservation WHERE SequenceKey = @Key AND Number = @Number AND OwnerSession = @Owner", connection))
                        {
                            // Each delete may take at most 5 s.
                            command.CommandTimeout = 5;
                            command.Parameters.Add("@Key", System.Data.SqlDbType.NVarChar, 100).Value = item.Key;
                            command.Parameters.Add("@Number", System.Data.SqlDbType.BigInt).Value = item.Value;
                            command.Parameters.Add("@Owner", System.Data.SqlDbType.NVarChar, 128).Value = SessionOwner;
                            command.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch { }
            return released;
        }

        /// <summary>رزروهای این نشست را در سرور آزاد می‌کند</summary>
        public static void ReleaseReservations()
        {
            // Deletes every reservation this session owns, across all sequence keys, with a 5 s
            // limit; errors are ignored.
            if (!numberReservationAvailable || string.IsNullOrEmpty(clsPublic.strConnectionString))
                return;
            try
            {
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (SqlConnection connection = new SqlConnection(clsPublic.strConnectionString))
                using (SqlCommand command = new SqlCommand(
                    "DELETE FROM dbo.TblNumberReservation WHERE OwnerSession = @Owner", connection))
                {
                    command.Parameters.Add("@Owner", System.Data.SqlDbType.NVarChar, 128).Value = SessionOwner;
                    command.CommandTimeout = 5;
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch { }
        }

        /// <summary>
        /// شناسهٔ این نشست برای رزروهای شماره‌سند.
        /// </summary>
        public static readonly string SessionOwner = string.Format("{0}:{1}:{2}",
            Environment.MachineName, Process.GetCurrentProcess().Id,
            Guid.NewGuid().ToString("N").Substring(0, 8));

        public static bool IsNetworkAvailable
        {
            get
            {
                // If the check itself throws, the network is reported as available.
                try { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable(); }
                catch { return true; }
            }
        }

        /// <summary>شناسایی پیام‌های قطع ارتباط شبکه و نمایش پیام کاربرپسند</summary>
        public static string DescribeNetworkError(Exception exception)
        {
            // Walks the exception and its inner chain and returns the first recognised message. A
            // clsConcurrencyException returns its own message. For a SqlException each error
            // number is checked, and -2 and 1205 get their own texts. A ChangeConflictException
            // gets the conflict text, and null means nothing was recognised.
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                if (current is clsConcurrencyException) return current.Message;
                SqlException sql = current as SqlException;
                if (sql != null)
                {
                    foreach (SqlError error in sql.Errors)
                    {
                        switch (error.Number)
                        {
                            case -2:
                                return "پاسخ سرور بیش از حد طول کشید (Timeout). ممکن است کاربر دیگری در حال ثبت اطلاعات حجیم باشد؛ چند لحظه بعد دوباره تلاش کنید.";
                            case 1205:
                                return "این عملیات همزمان با عملیات کاربر دیگری روی همین اطلاعات انجام شد و متوقف شد (Deadlock). لطفا دوباره ثبت کنید.";
                            // All these numbers give the same connection-failure text, with the
                            // server's own error message appended after a blank line.
                            case -1:
                            case 2:
                            case 53:
                            case 64:
                            case 233:
                            case 10053:
                            case 10054:
                            case 10060:
                            case 10061:
                            case 11001:
                                return "ارتباط با سرور بانک اطلاعاتی برقرار نیست. اتصال شبکه و روشن بودن سرور را بررسی کنید.\n\n" + error.Message;
                        }
                    }
                }
                // Checked at each level of the chain after the SQL check, so an outer
                // ChangeConflictException wins over a SqlException inside it.
                if (current is System.Data.Linq.ChangeConflictException)
                {
                    return "اطلاعاتی که در حال ذخیره آن بودید در همین فاصله توسط کاربر دیگری تغییر کرده یا حذف شده است.\n" +
                        "تغییر شما روی آن رکورد ذخیره نشد و آخرین اطلاعات از سرور خوانده شد. لطفا اطلاعات را دوباره بررسی و ثبت کنید.";
                }
            }
            return null;
        }
    }
}
