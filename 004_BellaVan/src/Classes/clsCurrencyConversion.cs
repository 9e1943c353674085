/*
 * Converts stored money amounts between rial and toman for a date range: invoices, accounting
 * documents, checks and Sayad checks, and optionally product prices, customer credit limits and
 * the currency-unit setting. All of the work runs on SQL Server as batches assembled from the
 * constant strings below. Preview runs the collection SQL plus the summary select and changes
 * nothing. Run wraps the same collection in a locked transaction, adds the expanded updates, and
 * appends a log insert and COMMIT. EnsureSchema creates the log table that Run's tail writes to
 * and PreviousConversions reads, and Backup supplies the file path Run records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Windows.Forms;

namespace BellaVan.Classes
{
    // تبدیل مبالغ سند\u200Cهای یک بازه تاریخی بین «ریال» و «تومان».
    //
    // جمع آوری، به روزرسانی مبالغ و ثبت در لاگ در یک دستور و یک تراکنش روی سرور انجام می شود.
    // جدول ها تا پایان تراکنش قفل انحصاری دارند، پس ثبت همزمان کاربر دیگر یا قبل از تبدیل تمام می شود یا بعد از آن.
    //   * ریال به تومان: مبالغ بر ۱۰ تقسیم می شوند. مبالغ انتقالی، پیش پرداخت، چک ها و سقف اعتبار اشخاص گرد می شوند.
    //   * تومان به ریال: همه مبالغ در ۱۰ ضرب می شوند.
    public static class clsCurrencyConversion
    {
        // جدول ثبت اجراهای تبدیل؛ برای نمایش تبدیل های قبلی همان بازه.
        public const string LogTable = "dbo.TblCurrencyConversionLog";

        // برای اینکه فقط یک تبدیل در هر لحظه اجرا شود حتی اگر دو نفر همزمان از دو کامپیوتر دکمه را بزنند.
        private const string AppLockName = "NorroraCurrencyConversion";
        /// <summary>
        /// Substituted into SET LOCK_TIMEOUT, so each table-lock wait in the conversion batch gives
        /// up after 20 seconds with error 1222. The app lock itself is requested with a zero
        /// timeout and fails at once.
        /// </summary>
        private const int LockTimeoutMs = 20000;

        // Direction: 1 = ریال به تومان ، 2 = تومان به ریال
        private const string SchemaSql =
@"
IF OBJECT_ID(N'dbo.TblCurrencyConversionLog', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.TblCurrencyConversionLog (
        ConversionID INT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblCurrencyConversionLog PRIMARY KEY,
        FromDate DATE NOT NULL,
        ToDate DATE NOT NULL,
        Direction TINYINT NOT NULL,
        ConvertedAt DATETIME NOT NULL CONSTRAINT DF_TblCurrencyConversionLog_ConvertedAt DEFAULT (GETDATE()),
        UserID INT NULL,
        UserName NVARCHAR(100) NULL,
        MachineName NVARCHAR(128) NULL,
        BackupFile NVARCHAR(500) NULL,
        Details NVARCHAR(1000) NULL);
END;";

        // نتیجه اول: داشتن مجوز VIEW SERVER STATE (بدون آن فهرست اتصال ها کامل نیست).
        // نتیجه دوم: کامپیوترها و برنامه های دیگری که به همین بانک وصل اند.
        private const string OtherConnectionsSql =
@"
SELECT CAST(ISNULL(HAS_PERMS_BY_NAME(NULL, NULL, N'VIEW SERVER STATE'), 0) AS int);
SELECT DISTINCT RTRIM(p.hostname), RTRIM(p.program_name)
FROM master.sys.sysprocesses p
JOIN sys.dm_exec_sessions s ON s.session_id = p.spid
WHERE p.dbid = DB_ID() AND s.is_user_process = 1 AND p.spid <> @@SPID
  AND NOT (RTRIM(p.hostname) = @Host AND RTRIM(p.hostprocess) = @Pid);";

        // پوشه پشتیبان پیش فرض خود سرور؛ اگر پیدا نشد، پوشه فایل داده بانک.
        private const string ServerBackupDirSql =
@"
DECLARE @dir nvarchar(4000);
BEGIN TRY
    SET @dir = CAST(SERVERPROPERTY('InstanceDefaultBackupPath') AS nvarchar(4000));
END TRY
BEGIN CATCH
END CATCH
IF @dir IS NULL OR @dir = N''
BEGIN
    BEGIN TRY
        EXEC master.dbo.xp_instance_regread N'HKEY_LOCAL_MACHINE', N'Software\Microsoft\MSSQLServer\MSSQLServer', N'BackupDirectory', @dir OUTPUT;
    END TRY
    BEGIN CATCH
    END CATCH
END
IF @dir IS NULL OR @dir = N''
    SELECT TOP 1 @dir = LEFT(physical_name, LEN(physical_name) - CHARINDEX(N'\', REVERSE(physical_name))) FROM sys.database_files WHERE type = 0;
SELECT @dir;";

        // فاکتورها و اسناد بازه (همراه اسناد هم سند اصلی خارج از بازه)، چک ها و چک های صیادی آنها
        // و شمارش مبالغی که در تبدیل به تومان گرد می شوند.
        private const string CollectSql =
@"
CREATE TABLE #Md (MainDocumentID bigint NOT NULL PRIMARY KEY);
INSERT INTO #Md (MainDocumentID)
SELECT MainDocumentID FROM dbo.TblInvoice WHERE InvoiceDate >= @From AND InvoiceDate < @ToNext AND MainDocumentID > 0
UNION
SELECT MainDocumentID FROM dbo.TblAccount WHERE AccountDate >= @From AND AccountDate < @ToNext AND MainDocumentID > 0;

CREATE TABLE #Inv (InvoiceID bigint NOT NULL PRIMARY KEY, InRange bit NOT NULL);
INSERT INTO #Inv (InvoiceID, InRange)
SELECT i.InvoiceID, CASE WHEN i.InvoiceDate >= @From AND i.InvoiceDate < @ToNext THEN 1 ELSE 0 END
FROM dbo.TblInvoice i
WHERE (i.InvoiceDate >= @From AND i.InvoiceDate < @ToNext) OR i.MainDocumentID IN (SELECT MainDocumentID FROM #Md);

CREATE TABLE #Acc (AccountID bigint NOT NULL PRIMARY KEY, InRange bit NOT NULL);
INSERT INTO #Acc (AccountID, InRange)
SELECT a.AccountID, CASE WHEN a.AccountDate >= @From AND a.AccountDate < @ToNext THEN 1 ELSE 0 END
FROM dbo.TblAccount a
WHERE (a.AccountDate >= @From AND a.AccountDate < @ToNext) OR a.MainDocumentID IN (SELECT MainDocumentID FROM #Md);

CREATE TABLE #Chk (CheckID bigint NOT NULL PRIMARY KEY);
INSERT INTO #Chk (CheckID)
SELECT DISTINCT c.CheckID
FROM dbo.TblCheck c
JOIN dbo.TblAccountDetails d ON d.AccountDetailsID = c.AccountDetailsID
JOIN #Acc a ON a.AccountID = d.AccountID;

-- چک صیادی: آن\u200Cهایی که به چک\u200Cهای همین اسناد وصل\u200Cاند؛ چک صیادی بدون چک برنامه، با تاریخ ثبتش
CREATE TABLE #Say (SayadCheckID bigint NOT NULL PRIMARY KEY);
IF OBJECT_ID(N'dbo.TblSayadCheck', N'U') IS NOT NULL
    EXEC sp_executesql N'INSERT INTO #Say (SayadCheckID)
        SELECT SayadCheckID FROM dbo.TblSayadCheck
        WHERE CheckID IN (SELECT CheckID FROM #Chk) OR (CheckID IS NULL AND CreatedAt >= @From AND CreatedAt < @ToNext);',
        N'@From date, @ToNext date', @From = @From, @ToNext = @ToNext;

DECLARE @Rounded int = 0, @Fractional int = 0, @Products int = 0, @Customers int = 0, @SayadRounded int = 0;
IF @Direction = 1
BEGIN
    SELECT @Rounded = @Rounded
        + (SELECT COUNT(*) FROM dbo.TblInvoice i JOIN #Inv x ON x.InvoiceID = i.InvoiceID WHERE i.Transfer % 10 <> 0)
        + (SELECT COUNT(*) FROM dbo.TblInvoice i JOIN #Inv x ON x.InvoiceID = i.InvoiceID WHERE i.PrePay % 10 <> 0)
        + (SELECT COUNT(*) FROM dbo.TblCheck c JOIN #Chk x ON x.CheckID = c.CheckID WHERE c.Amount % 10 <> 0);
    IF OBJECT_ID(N'dbo.TblSayadCheck', N'U') IS NOT NULL
        EXEC sp_executesql N'SELECT @n = COUNT(*) FROM dbo.TblSayadCheck s JOIN #Say x ON x.SayadCheckID = s.SayadCheckID WHERE s.Amount % 10 <> 0;',
            N'@n int OUTPUT', @n = @SayadRounded OUTPUT;
    SET @Rounded = @Rounded + @SayadRounded;
    IF @Customers_ = 1
        SELECT @Rounded = @Rounded + COUNT(*) FROM dbo.TblCustomer WHERE CreditWithCheck % 10 <> 0 OR CreditWithoutCheck % 10 <> 0;

    SELECT @Fractional =
          (SELECT COUNT(*) FROM dbo.TblInvoiceDetails d JOIN #Inv x ON x.InvoiceID = d.InvoiceID WHERE d.UnitPrice % 10 <> 0 OR d.TotalAmount % 10 <> 0)
        + (SELECT COUNT(*) FROM dbo.TblAccountDetails d JOIN #Acc x ON x.AccountID = d.AccountID WHERE d.Debit % 10 <> 0 OR d.Creditor % 10 <> 0);
END

IF @Products_ = 1
    SELECT @Products = COUNT(*) FROM dbo.TblProduct;
IF @Customers_ = 1
    SELECT @Customers = COUNT(*) FROM dbo.TblCustomer WHERE ISNULL(CreditWithCheck, 0) <> 0 OR ISNULL(CreditWithoutCheck, 0) <> 0;
";

        /// <summary>
        /// Twelve columns, in the exact order ReadSummary reads them. It uses the temp tables and
        /// variables declared by CollectSql, so it only works when appended after that SQL in the
        /// same batch.
        /// </summary>
        private const string SummarySelectSql =
@"
SELECT
    (SELECT COUNT(*) FROM #Inv),
    (SELECT COUNT(*) FROM #Inv WHERE InRange = 0),
    (SELECT COUNT(*) FROM dbo.TblInvoiceDetails d JOIN #Inv x ON x.InvoiceID = d.InvoiceID),
    (SELECT COUNT(*) FROM #Acc),
    (SELECT COUNT(*) FROM #Acc WHERE InRange = 0),
    (SELECT COUNT(*) FROM dbo.TblAccountDetails d JOIN #Acc x ON x.AccountID = d.AccountID),
    (SELECT COUNT(*) FROM #Chk),
    (SELECT COUNT(*) FROM #Say),
    @Products, @Customers, @Rounded, @Fractional;
";

        // {M:expr} در تبدیل به تومان بر ۱۰ تقسیم می شود، {B:expr} بر ۱۰ تقسیم و گرد می شود.
        // در تبدیل به ریال هر دو در ۱۰ ضرب می شوند.
        private const string UpdateSql =
@"
UPDATE i SET
    TotalAmount = {M:i.TotalAmount}, DiscountAmount = {M:i.DiscountAmount},
    Transfer = {B:i.Transfer}, PrePay = {B:i.PrePay}
FROM dbo.TblInvoice i JOIN #Inv x ON x.InvoiceID = i.InvoiceID;

UPDATE d SET
    UnitPrice = {M:d.UnitPrice}, TotalAmount = {M:d.TotalAmount}, DiscountAmount = {M:d.DiscountAmount},
    TotalAmountTaxDiscount = {M:d.TotalAmountTaxDiscount}, TaxCityAmount = {M:d.TaxCityAmount}, TaxAmount = {M:d.TaxAmount}
FROM dbo.TblInvoiceDetails d JOIN #Inv x ON x.InvoiceID = d.InvoiceID;

UPDATE d SET Debit = {M:d.Debit}, Creditor = {M:d.Creditor}
FROM dbo.TblAccountDetails d JOIN #Acc x ON x.AccountID = d.AccountID;

UPDATE c SET Amount = {B:c.Amount}
FROM dbo.TblCheck c JOIN #Chk x ON x.CheckID = c.CheckID;

IF OBJECT_ID(N'dbo.TblSayadCheck', N'U') IS NOT NULL
    EXEC sp_executesql N'UPDATE s SET Amount = {B:s.Amount} FROM dbo.TblSayadCheck s JOIN #Say x ON x.SayadCheckID = s.SayadCheckID;';

IF @Products_ = 1
    UPDATE dbo.TblProduct SET
        UnitPrice = {M:UnitPrice}, UnitPriceSalesAmount = {M:UnitPriceSalesAmount}, SingleUnitPrice = {M:SingleUnitPrice},
        CooperationUnitPrice = {M:CooperationUnitPrice}, MajorUnitPrice = {M:MajorUnitPrice}, AgencyUnitPrice = {M:AgencyUnitPrice},
        ProductDiscountAmount = {M:ProductDiscountAmount};

IF @Customers_ = 1
    UPDATE dbo.TblCustomer SET CreditWithCheck = {B:CreditWithCheck}, CreditWithoutCheck = {B:CreditWithoutCheck}
    WHERE ISNULL(CreditWithCheck, 0) <> 0 OR ISNULL(CreditWithoutCheck, 0) <> 0;

IF @ChangeUnit = 1
    UPDATE dbo.TblOption SET OptionValueText = @UnitText WHERE OptionName = N'UnitPrice';
";

        /// <summary>
        /// XACT_ABORT makes any runtime error roll back the whole transaction. The app lock is
        /// owned by the transaction, so COMMIT or rollback releases it. A negative sp_getapplock
        /// result raises the text 'BUSY', which DescribeSqlError matches by message. The TOP 0
        /// selects return no rows but still take and hold the table locks.
        /// </summary>
        private const string ConvertHeadSql =
@"
SET XACT_ABORT ON;
SET LOCK_TIMEOUT {LockTimeout};
BEGIN TRAN;

-- فقط یک تبدیل در هر لحظه (اگر دو نفر همزمان دکمه را بزنند)
DECLARE @lock int;
EXEC @lock = sp_getapplock @Resource = N'{AppLock}', @LockMode = 'Exclusive', @LockOwner = 'Transaction', @LockTimeout = 0;
IF @lock < 0
BEGIN
    ROLLBACK;
    RAISERROR(N'BUSY', 16, 1);
    RETURN;
END

-- قفل انحصاری جدول\u200Cها تا پایان تراکنش: ثبتی که کاربر دیگری همزمان انجام دهد یا قبل از تبدیل تمام می\u200Cشود یا بعد از آن،
-- هیچ سندی نیمه تبدیل نمی\u200Cماند
SELECT TOP 0 1 FROM dbo.TblInvoice WITH (TABLOCKX, HOLDLOCK);
SELECT TOP 0 1 FROM dbo.TblInvoiceDetails WITH (TABLOCKX, HOLDLOCK);
SELECT TOP 0 1 FROM dbo.TblAccount WITH (TABLOCKX, HOLDLOCK);
SELECT TOP 0 1 FROM dbo.TblAccountDetails WITH (TABLOCKX, HOLDLOCK);
SELECT TOP 0 1 FROM dbo.TblCheck WITH (TABLOCKX, HOLDLOCK);
IF OBJECT_ID(N'dbo.TblSayadCheck', N'U') IS NOT NULL
    EXEC sp_executesql N'SELECT TOP 0 1 FROM dbo.TblSayadCheck WITH (TABLOCKX, HOLDLOCK);';
IF @Products_ = 1
    SELECT TOP 0 1 FROM dbo.TblProduct WITH (TABLOCKX, HOLDLOCK);
IF @Customers_ = 1
    SELECT TOP 0 1 FROM dbo.TblCustomer WITH (TABLOCKX, HOLDLOCK);
";

        private const string ConvertTailSql =
@"
INSERT INTO dbo.TblCurrencyConversionLog (FromDate, ToDate, Direction, ConvertedAt, UserID, UserName, MachineName, BackupFile, Details)
VALUES (@From, @To, @Direction, GETDATE(), @UserID, @UserName, @Machine, @BackupFile, @Details);

COMMIT;
";

        /// <summary>
        /// Inputs shared by Preview and Run. From and To are both inclusive days, and Direction
        /// selects the update formulas and whether rounding counts are computed at all.
        /// </summary>
        public class Options
        {
            public DateTime From;
            public DateTime To;
            public Direction Direction;
            public bool Products;          // اختیاری: قیمت کالاها
            public bool CustomerCredits;   // اختیاری: سقف اعتبار اشخاص
            public bool ChangeUnitSetting; // اختیاری: واحد پول تنظیمات
        }

        /// <summary>
        /// Counts produced by the summary select. The LinkedOutsideRange counts are documents dated
        /// outside the range that were pulled in because they share a MainDocumentID with a
        /// document inside it. RoundedValues and FractionalValues stay 0 for toman to rial, because
        /// CollectSql counts them only when Direction is 1.
        /// </summary>
        public class Summary
        {
            public int Invoices;
            public int InvoicesLinkedOutsideRange;
            public int InvoiceRows;
            public int Accounts;
            public int AccountsLinkedOutsideRange;
            public int AccountRows;
            public int Checks;
            public int SayadChecks;
            public int Products;
            public int Customers;
            public int RoundedValues;
            public int FractionalValues;
            /// <summary>
            /// Detail rows and rounding counts are left out of the sum because they can only exist
            /// when invoices, accounts or checks do. With every header count at 0, this is true and
            /// there is nothing to convert.
            /// </summary>
            public bool IsEmpty => Invoices + Accounts + Checks + SayadChecks + Products + Customers == 0;
        }

        /// <summary>
        /// One row of the log table. Direction keeps the raw stored byte, whose values 1 and 2
        /// match the Direction enum.
        /// </summary>
        public class PreviousConversion
        {
            public DateTime FromDate { get; set; }
            public DateTime ToDate { get; set; }
            public byte Direction { get; set; }
            public DateTime ConvertedAt { get; set; }
            public string UserName { get; set; }
            public string MachineName { get; set; }
        }

        /// <summary>
        /// With target true this returns the unit being converted to, and with false the unit
        /// converted from. For example, RialToToman gives (true == true), so toman for the target
        /// and rial for the source. TomanToRial with target true gives (false == true), so rial.
        /// </summary>
        public static string UnitName(Direction direction, bool target)
        {
            return (direction == Direction.RialToToman) == target ? "تومان" : "ریال";
        }

        // ساخت جدول لاگ تبدیل، اگر هنوز در بانک نباشد.
        public static void EnsureSchema()
        {
            // The OBJECT_ID guard in SchemaSql makes repeated calls harmless; the 30 is the
            // command timeout in seconds.
            Execute(SchemaSql, null, 30);
        }

        /// <summary>
        /// Returns logged conversions whose date range overlaps from..to at all, oldest first. For
        /// a query from day 10 to day 20, a logged range of 15..25 matches because 15 &lt;= 20 and
        /// 25 &gt;= 10, while 21..30 does not.
        /// </summary>
        public static List<PreviousConversion> PreviousConversions(DateTime from, DateTime to)
        {
            var list = new List<PreviousConversion>();
            using (new TransactionScope(TransactionScopeOption.Suppress))
            {
                using (var connection = new SqlConnection(clsPublic.strConnectionString))
                using (var command = new SqlCommand(
                    @"SELECT FromDate, ToDate, Direction, ConvertedAt, UserName, MachineName
                        FROM dbo.TblCurrencyConversionLog
                        WHERE FromDate <= @To AND ToDate >= @From ORDER BY ConvertedAt", connection))
                {
                    command.Parameters.Add("@From", SqlDbType.Date).Value = from.Date;
                    command.Parameters.Add("@To", SqlDbType.Date).Value = to.Date;
                    connection.Open();
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A null user name or machine name becomes an empty string, so callers
                            // never receive null in these properties.
                            list.Add(new PreviousConversion
                            {
                                FromDate = reader.GetDateTime(0),
                                ToDate = reader.GetDateTime(1),
                                Direction = reader.GetByte(2),
                                ConvertedAt = reader.GetDateTime(3),
                                UserName = reader.IsDBNull(4) ? "" : reader.GetString(4),
                                MachineName = reader.IsDBNull(5) ? "" : reader.GetString(5)
                            });
                        }
                    }
                }
            }
            return list;
        }

        // فهرست کامپیوترهای دیگری که به همین بانک وصل اند؛ canCheck نشان می دهد که فهرست قابل اتکاست یا نه.
        public static List<string> OtherConnections(out bool canCheck)
        {
            var list = new List<string>();
            // Stays false unless the permission query returns 1, so an empty list together with
            // false does not prove that no one else is connected.
            canCheck = false;
            using (new TransactionScope(TransactionScopeOption.Suppress))
            {
                using (var connection = new SqlConnection(clsPublic.strConnectionString))
                using (var command = new SqlCommand(OtherConnectionsSql, connection))
                {
                    // Together with @Pid, this excludes every session opened by this same process,
                    // such as other pooled connections. Another copy of the program on this
                    // computer is still listed, because its process id differs.
                    command.Parameters.Add("@Host", SqlDbType.NVarChar, 128).Value = Environment.MachineName;
                    connection.Open();
                    // This process's sessions carry the id its SQL client sent at login: the process id
                    // on Windows, a number of its own under Mono's client. It is read from this
                    // session's row; an int id has at most 10 digits (2147483647), so it fits NVarChar(10).
                    using (var own = new SqlCommand("SELECT RTRIM(hostprocess) FROM master.sys.sysprocesses WHERE spid = @@SPID", connection))
                        command.Parameters.Add("@Pid", SqlDbType.NVarChar, 10).Value = Convert.ToString(own.ExecuteScalar());
                    using (var reader = command.ExecuteReader())
                    {
                        // First result set: the permission flag. NextResult then moves to the list
                        // of connections.
                        if (reader.Read()) canCheck = reader.GetInt32(0) == 1;
                        reader.NextResult();
                        while (reader.Read())
                        {
                            string host = reader.IsDBNull(0) ? "" : reader.GetString(0);
                            string program = reader.IsDBNull(1) ? "" : reader.GetString(1);
                            // A blank host gets the 'unknown' label. When a program name is
                            // present the entry reads as host, two spaces, then the program name
                            // in parentheses.
                            if (host.Length == 0) host = "(نامشخص)";
                            list.Add(program.Length == 0 ? host : host + "  (" + program + ")");
                        }
                    }
                }
            }
            // Distinct collapses entries that only became equal after labelling; for example, a
            // null host and an empty host both end up as the 'unknown' label.
            return list.Distinct().ToList();
        }

        // نسخه پشتیبان پیش از تبدیل: روی سرور محلی در پوشه برنامه، و گرنه در پوشه پشتیبان خود سرور.
        public static bool Backup(out string location, out string error)
        {
            // On failure, location stays null and error carries the message. Exceptions are never
            // thrown to the caller.
            location = null;
            error = null;
            string baseName = SafeFileName(clsPublic.CurrentDBName) + "_BeforeCurrencyConvert";
            try
            {
                // For a local server, clsSqlManagment writes the backup into LocalFolder.
                // Otherwise the server backs itself up into a folder on its own machine.
                if (clsNetworkDb.IsCurrentServerLocal)
                {
                    string folder = LocalFolder;
                    Directory.CreateDirectory(folder);
                    // Files written from one minute before the call onward qualify in the search
                    // below, so the check does not depend on exact timestamps.
                    DateTime started = DateTime.Now.AddMinutes(-1);
                    if (!new clsSqlManagment().BackupDb(clsPublic.CurrentDBName, folder, baseName))
                    {
                        error = "تهیه نسخه پشتیبان انجام نشد.";
                        return false;
                    }
                    // BackupDb only reports success, so the file is found afterwards: the newest
                    // non-empty .asr file whose name starts with baseName and that was written
                    // since started.
                    var file = new DirectoryInfo(folder).GetFiles(baseName + "*.asr")
                        .Where(f => f.LastWriteTime >= started && f.Length > 0)
                        .OrderByDescending(f => f.LastWriteTime).FirstOrDefault();
                    if (file == null) { error = "فایل نسخه پشتیبان پیدا نشد."; return false; }
                    location = file.FullName;
                    return true;
                }
                location = BackupOnServer(baseName);
                return true;
            }
            catch (Exception exc)
            {
                // Describe chains inner exception messages, so errors from BackupDb or
                // BackupOnServer keep their underlying cause.
                error = Describe(exc);
                return false;
            }
        }

        /// <summary>
        /// Under the application's startup folder. Directory.CreateDirectory in Backup creates it
        /// when missing.
        /// </summary>
        public static string LocalFolder => Path.Combine(Application.StartupPath, "DbBack", "CurrencyConvert");

        /// <summary>
        /// The directory and file path come from, and are used by, the server, so the returned
        /// location is a path on the server machine. It throws when no folder is found or when msdb
        /// shows no record of the backup; Backup turns that into its error text.
        /// </summary>
        private static string BackupOnServer(string baseName)
        {
            using (new TransactionScope(TransactionScopeOption.Suppress))
            {
                using (var connection = new SqlConnection(clsPublic.strConnectionString))
                {
                    connection.Open();
                    string dir;
                    using (var command = new SqlCommand(ServerBackupDirSql, connection))
                        dir = Convert.ToString(command.ExecuteScalar()) ?? "";
                    if (dir.Trim().Length == 0) throw new Exception("پوشه پشتیبان روی سرور پیدا نشد.");
                    // Trailing backslashes are trimmed so exactly one separator precedes the name.
                    // The yyyyMMddHHmmss suffix gives each run its own file.
                    string file = dir.TrimEnd('\\') + "\\" + baseName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".asr";
                    DateTime before;
                    // Server clock time is used, so the msdb comparison uses the same clock as
                    // backup_finish_date.
                    using (var command = new SqlCommand("SELECT GETDATE()", connection)) before = (DateTime)command.ExecuteScalar();
                    // COPY_ONLY leaves the server's regular backup sequence unaffected. INIT
                    // overwrites any backup sets already in the file. CommandTimeout 0 means no
                    // client timeout.
                    using (var command = new SqlCommand("BACKUP DATABASE @Db TO DISK = @File WITH COPY_ONLY, INIT, NAME = @Name", connection))
                    {
                        command.CommandTimeout = 0;
                        command.Parameters.Add("@Db", SqlDbType.NVarChar, 128).Value = clsPublic.CurrentDBName;
                        command.Parameters.Add("@File", SqlDbType.NVarChar, 4000).Value = file;
                        command.Parameters.Add("@Name", SqlDbType.NVarChar, 128).Value = "Before currency conversion";
                        command.ExecuteNonQuery();
                    }
                    // بررسی ثبت این پشتیبان در msdb
                    int count = -1;
                    try
                    {
                        using (var command = new SqlCommand(
                            @"SELECT COUNT(*) FROM msdb.dbo.backupset b JOIN msdb.dbo.backupmediafamily m ON m.media_set_id = b.media_set_id
                              WHERE m.physical_device_name = @File AND b.database_name = @Db AND b.backup_finish_date >= DATEADD(MINUTE, -1, @Started)", connection))
                        {
                            command.Parameters.Add("@Db", SqlDbType.NVarChar, 128).Value = clsPublic.CurrentDBName;
                            command.Parameters.Add("@File", SqlDbType.NVarChar, 4000).Value = file;
                            command.Parameters.Add("@Started", SqlDbType.DateTime).Value = before;
                            count = Convert.ToInt32(command.ExecuteScalar());
                        }
                    }
                    catch (Exception)
                    {
                        // اگر msdb خواندنی نباشد، بررسی انجام نمی شود
                    }
                    if (count == 0) throw new Exception("نسخه پشتیبان روی سرور ثبت نشد.");
                    return file;
                }
            }
        }

        /// <summary>
        /// Each character invalid in a file name becomes an underscore, and a null name becomes
        /// "Db". For example, "a:b" becomes "a_b" on Windows.
        /// </summary>
        private static string SafeFileName(string name)
        {
            var chars = new StringBuilder();
            var invalid = Path.GetInvalidFileNameChars();
            foreach (char c in name ?? "Db") chars.Append(invalid.Contains(c) ? '_' : c);
            return chars.ToString();
        }

        // پیش نمایش تبدیل، بدون تغییر در داده ها.
        public static Summary Preview(Options options)
        {
            // The suppressed scope keeps the command out of any ambient transaction. Nothing here
            // updates data; the temp tables disappear with the connection.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            {
                using (var connection = new SqlConnection(clsPublic.strConnectionString))
                using (var command = new SqlCommand(CollectSql + SummarySelectSql, connection))
                {
                    // 300 seconds, because the collection scans whole tables for the date range
                    // and for linked main documents.
                    command.CommandTimeout = 300;
                    AddParameters(command, options);
                    connection.Open();
                    using (var reader = command.ExecuteReader())
                    {
                        return ReadSummary(reader);
                    }
                }
            }
        }

        public static Summary Run(Options options, string backupFile, string userName)
        {
            // Only UpdateSql holds {M:} and {B:} tokens. ExpandUpdate treats every brace as a
            // token, so it is applied to that part alone. The order is lock and table locks,
            // collection, updates, summary, then log and COMMIT.
            string sql = ConvertHeadSql
                .Replace("{LockTimeout}", LockTimeoutMs.ToString())
                .Replace("{AppLock}", AppLockName)
                + CollectSql
                + ExpandUpdate(UpdateSql, options.Direction)
                + SummarySelectSql
                + ConvertTailSql;

            try
            {
                using (new TransactionScope(TransactionScopeOption.Suppress))
                {
                    using (var connection = new SqlConnection(clsPublic.strConnectionString))
                    using (var command = new SqlCommand(sql, connection))
                    {
                        // 900 seconds for the whole batch, including waiting on table locks and
                        // updating every collected row.
                        command.CommandTimeout = 900;
                        AddParameters(command, options);
                        // Needed only by the log insert in ConvertTailSql. AddParameters supplies
                        // the exclusive day after To for the range filters.
                        command.Parameters.Add("@To", SqlDbType.Date).Value = options.To.Date;
                        // The target unit name, written to the UnitPrice option only when
                        // ChangeUnitSetting is set.
                        command.Parameters.Add("@UnitText", SqlDbType.NVarChar, 50).Value = UnitName(options.Direction, true);
                        command.Parameters.Add("@ChangeUnit", SqlDbType.Bit).Value = options.ChangeUnitSetting;
                        command.Parameters.Add("@UserID", SqlDbType.Int).Value = (int)clsPublic.shortUserID;
                        command.Parameters.Add("@UserName", SqlDbType.NVarChar, 100).Value = (object)userName ?? DBNull.Value;
                        command.Parameters.Add("@Machine", SqlDbType.NVarChar, 128).Value = Environment.MachineName;
                        command.Parameters.Add("@BackupFile", SqlDbType.NVarChar, 500).Value = (object)backupFile ?? DBNull.Value;
                        command.Parameters.Add("@Details", SqlDbType.NVarChar, 1000).Value = DescribeOptions(options);
                        connection.Open();
                        using (var reader = command.ExecuteReader())
                        {
                            // The rounding counts were taken in CollectSql before the updates ran,
                            // so RoundedValues tells how many amounts lost their last digit to
                            // rounding.
                            var summary = ReadSummary(reader);
                            // خواندن بقیه نتیجه ها تا ثبت لاگ و COMMIT اجرا شود و خطای احتمالی برسد
                            while (reader.NextResult()) { }
                            return summary;
                        }
                    }
                }
            }
            catch (SqlException exc)
            {
                // Only SqlException is translated. The original is kept as the inner exception,
                // and all other exceptions propagate unchanged.
                throw new Exception(DescribeSqlError(exc), exc);
            }
        }

        private static void AddParameters(SqlCommand command, Options options)
        {
            command.Parameters.Add("@From", SqlDbType.Date).Value = options.From.Date;
            command.Parameters.Add("@ToNext", SqlDbType.Date).Value = options.To.Date.AddDays(1);
            command.Parameters.Add("@Direction", SqlDbType.TinyInt).Value = (byte)options.Direction;
            command.Parameters.Add("@Products_", SqlDbType.Bit).Value = options.Products;
            command.Parameters.Add("@Customers_", SqlDbType.Bit).Value = options.CustomerCredits;
        }

        /// <summary>
        /// Skips result sets until one has exactly twelve columns and a row. In Run, the TOP 0 lock
        /// selects produce one-column, empty results that are passed over this way. It throws if
        /// none is found.
        /// </summary>
        private static Summary ReadSummary(SqlDataReader reader)
        {
            do
            {
                if (reader.FieldCount == 12 && reader.Read())
                {
                    return new Summary
                    {
                        Invoices = reader.GetInt32(0), InvoicesLinkedOutsideRange = reader.GetInt32(1), InvoiceRows = reader.GetInt32(2),
                        Accounts = reader.GetInt32(3), AccountsLinkedOutsideRange = reader.GetInt32(4), AccountRows = reader.GetInt32(5),
                        Checks = reader.GetInt32(6), SayadChecks = reader.GetInt32(7), Products = reader.GetInt32(8), Customers = reader.GetInt32(9),
                        RoundedValues = reader.GetInt32(10), FractionalValues = reader.GetInt32(11)
                    };
                }
            } while (reader.NextResult());
            throw new Exception("خلاصه تبدیل از سرور دریافت نشد.");
        }

        /// <summary>
        /// Each token's first letter picks the kind, and the text after the letter and colon is the
        /// column expression. For rial to toman, {M:x} becomes "x / 10" and {B:x} becomes a rounded
        /// division; for example, 12345 / 10.0 = 1234.5, which ROUND gives as 1235. For toman to
        /// rial, both kinds become "x * 10".
        /// </summary>
        private static string ExpandUpdate(string sql, Direction direction)
        {
            var result = new StringBuilder();
            int position = 0;
            while (position < sql.Length)
            {
                int start = sql.IndexOf('{', position);
                if (start < 0) { result.Append(sql, position, sql.Length - position); break; }
                int end = sql.IndexOf('}', start);
                result.Append(sql, position, start - position);
                string token = sql.Substring(start + 1, end - start - 1);
                string expression = token.Substring(2);
                bool moneyText = token[0] == 'M';
                if (direction == Direction.RialToToman)
                    result.Append(moneyText ? expression + " / 10" : "CAST(ROUND(" + expression + " / 10.0, 0) AS bigint)");
                else
                    result.Append(expression + " * 10");
                position = end + 1;
            }
            return result.ToString();
        }

        /// <summary>
        /// Produces the Details text for the log. For example, rial to toman with only Products set
        /// gives the direction, the fixed documents part and the product-prices part, joined by " ،
        /// ".
        /// </summary>
        private static string DescribeOptions(Options options)
        {
            var parts = new List<string>
            {
                UnitName(options.Direction, false) + " به " + UnitName(options.Direction, true),
                "فاکتورها، اسناد و چک\u200Cها"
            };
            if (options.Products) parts.Add("قیمت کالاها");
            if (options.CustomerCredits) parts.Add("سقف اعتبار اشخاص");
            if (options.ChangeUnitSetting) parts.Add("تغییر واحد پول تنظیمات");
            return string.Join(" ، ", parts);
        }

        /// <summary>
        /// 1222 is SQL Server's lock-request timeout, raised once the LOCK_TIMEOUT set in the batch
        /// head expires. BUSY is the text from the RAISERROR after a failed app lock. Any other
        /// error falls back to clsNetworkDb's description, or, when that is null, the exception
        /// chain.
        /// </summary>
        private static string DescribeSqlError(SqlException exc)
        {
            foreach (SqlError error in exc.Errors)
            {
                if (error.Message == "BUSY")
                    return "تبدیل مبالغ همین الان از کامپیوتر دیگری در حال انجام است. بعد از پایان آن دوباره امتحان کنید.";
                if (error.Number == 1222)
                    return "کاربر دیگری در شبکه در حال ثبت یا ویرایش اطلاعات است و جدول\u200Cها آزاد نشد.\n" +
                           "همه کاربران از برنامه خارج شوند و دوباره امتحان کنید.\n\nهیچ مبلغی تبدیل نشد.";
            }
            return (clsNetworkDb.DescribeNetworkError(exc) ?? Describe(exc)) + "\n\nهیچ مبلغی تبدیل نشد (همه تغییرات برگشت داده شد).";
        }

        /// <summary>
        /// Runs a batch that returns nothing, on its own connection outside any ambient
        /// transaction. The parameters callback may be null.
        /// </summary>
        private static void Execute(string sql, Action<SqlCommand> parameters, int timeout)
        {
            using (new TransactionScope(TransactionScopeOption.Suppress))
            {
                using (var connection = new SqlConnection(clsPublic.strConnectionString))
                using (var command = new SqlCommand(sql, connection))
                {
                    command.CommandTimeout = timeout;
                    parameters?.Invoke(command);
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Builds "outer -&gt; inner -&gt; innermost" from the message of each exception in the
        /// chain.
        /// </summary>
        private static string Describe(Exception exc)
        {
            var builder = new StringBuilder(exc.Message);
            for (Exception inner = exc.InnerException; inner != null; inner = inner.InnerException)
                builder.Append(" -> ").Append(inner.Message);
            return builder.ToString();
        }

        public enum Direction : byte
        {
            RialToToman = 1,
            TomanToRial = 2
        }
    }
}
