/*
 * Creates and lists the separate SQL Server databases that hold each financial book, and derives
 * their names and titles. Create is the entry point: it builds the database name with
 * MakeDatabaseName, creates the database through master, then runs the SCHEMA and DATA batches
 * from the embedded script, upgrades the database, writes the first store, admin user and options,
 * and runs the FOREIGNKEYS batches last. If any step after CREATE DATABASE fails, DropQuietly
 * removes the half-built database and the original exception is rethrown. ListBooks reads the book
 * title and fiscal year name back from each database's TblOption table.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// ساختن پایگاه داده مستقل برای هر دفتر مالی تازه از روی اسکریپت الگوی داخل برنامه.
    /// اگر در میانهٔ کار خطا رخ دهد بانک نیمه\u200cساخته پاک می\u200cشود.
    /// </summary>
    public static class clsFinancialBook
    {
        /// <summary>پیشوند نام بانک\u200cهای جدید.</summary>
        public const string DatabasePrefix = "IHesab";

        /// <summary>پیشوند بانک\u200cهای قدیمی (برای فهرست).</summary>
        public const string LegacyDatabasePrefix = "BellaVanRepository";

        /// <summary>نام گزینهٔ سال مالی در TblOption.</summary>
        public const string FiscalYearOptionName = "FiscalYearName";

        /// <summary>
        /// Manifest resource name of the embedded template script; ReadTemplate throws
        /// InvalidOperationException if the assembly has no resource under this name.
        /// </summary>
        private const string TemplateResource = "BellaVan.NewBook.NewBookTemplate.sql";

        /// <summary>اطلاعات ورود دفتر تازه (عنوان و بازهٔ سال مالی خورشیدی).</summary>
        public class NewBookInfo
        {
            /// <summary>نام سال مالی خورشیدی.</summary>
            public string FiscalYearName { get; set; }
            /// <summary>
            /// Written into the AccName option row; ListBooks later reads it back as the book
            /// title.
            /// </summary>
            public string BookName { get; set; }
            /// <summary>بخش نام لاتین؛ پیشوند IHesab_ خودکار اضافه می\u200cشود.</summary>
            public string DatabaseName { get; set; }
            /// <summary>
            /// Name of store 1, inserted into TblStore by WriteInitialData.
            /// </summary>
            public string StoreName { get; set; }
            /// <summary>
            /// Used as the store start date and as the AccBeaginDate option; when null, the store
            /// gets today's date and the option is set to an empty string.
            /// </summary>
            public DateTime? StartDate { get; set; }
            public DateTime? EndDate { get; set; }
            /// <summary>
            /// Admin user 1; both credentials are combined into one formatted string before being
            /// stored as the password.
            /// </summary>
            public string AdminUserName { get; set; }
            public string AdminPassword { get; set; }
        }

        /// <summary>نام کامل بانک از نام لاتین وارد شده.</summary>
        public static string MakeDatabaseName(string databaseName)
        {
            // The prefix is always present, so an empty or fully invalid name part gives just
            // "IHesab".
            var name = new StringBuilder(DatabasePrefix);
            // Example: "My Shop ۱۴۰۶" cleans to "My_Shop_1406", so the full name becomes
            // "IHesab_My_Shop_1406".
            var cleanName = CleanNamePart(databaseName);
            if (cleanName.Length > 0)
                name.Append('_').Append(cleanName);
            var result = name.ToString();
            // The result is capped at 100 characters, and any underscores left at the cut point
            // are trimmed so the name does not end in '_'.
            return result.Length <= 100 ? result : result.Substring(0, 100).TrimEnd('_');
        }

        /// <summary>
        /// Accepts only ASCII letters, ASCII digits and underscore; any other letter, such as a
        /// Persian letter, is rejected.
        /// </summary>
        public static bool IsDatabaseNameChar(char ch)
        {
            return (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9') || ch == '_';
        }

        /// <summary>
        /// Converts free text into a name part built only from characters IsDatabaseNameChar
        /// accepts; null or empty input returns "".
        /// </summary>
        public static string CleanNamePart(string part)
        {
            if (string.IsNullOrEmpty(part))
                return "";
            var result = new StringBuilder();
            var text = part.Trim();
            for (int i = 0; i < text.Length; i++)
            {
                var ch = text[i];
                // Extended Arabic-Indic (Persian) digits and Arabic-Indic digits are mapped to
                // ASCII digits by their offset from zero; for example '۳' becomes '3'.
                if (ch >= '۰' && ch <= '۹')
                    result.Append((char)('0' + (ch - '۰')));
                else if (ch >= '٠' && ch <= '٩')
                    result.Append((char)('0' + (ch - '٠')));
                else if (IsDatabaseNameChar(ch))
                    result.Append(ch);
                else
                    result.Append('_');
            }
            // Runs of replaced characters collapse to a single '_' and edge underscores are
            // trimmed; for example "--a--b--" becomes "__a__b__", then "_a_b_", then "a_b".
            return Regex.Replace(result.ToString(), "_+", "_").Trim('_');
        }

        /// <summary>فهرست همهٔ دفتر\u200cهای مالی (نسخه جدید و قدیمی) با عنوان و سال مالی استخراج\u200cشده از گزینه\u200cهای هر بانک.</summary>
        public static List<clsDataBasePropperty> ListBooks(string serverConnectionString)
        {
            var books = new List<clsDataBasePropperty>();
            // A single connection to the server is used first to list names and then to query each
            // book.
            using (var connection = new SqlConnection(serverConnectionString))
            {
                connection.Open();
                // Matches the new prefix only at the start of a name but the legacy prefix
                // anywhere in it; state = 0 keeps only online databases.
                using (var command = new SqlCommand(
                    "SELECT name FROM sys.databases " +
                    "WHERE (name LIKE @prefix + N'%' OR name LIKE N'%' + @legacy + N'%') AND state = 0 ORDER BY name",
                    connection))
                {
                    command.Parameters.AddWithValue("@prefix", DatabasePrefix);
                    command.Parameters.AddWithValue("@legacy", LegacyDatabasePrefix);
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            books.Add(new clsDataBasePropperty { DataBaseName = reader.GetString(0), AccName = "", FiscalYearName = "" });
                }
                // The name reader is already closed here, so each per-book query can open its own
                // reader on the same connection.
                foreach (var book in books)
                {
                    try
                    {
                        // The database name goes through QuoteName because identifiers cannot be
                        // passed as parameters.
                        using (var command = new SqlCommand(string.Format(
                            "SELECT OptionName, OptionValueText FROM {0}.dbo.TblOption WHERE OptionName IN (N'AccName', N'{1}')",
                            QuoteName(book.DataBaseName), FiscalYearOptionName), connection))
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var value = reader.IsDBNull(1) ? "" : reader.GetString(1).Trim();
                                // Any row that is not the fiscal-year option is the AccName row,
                                // because the query selects only those two names.
                                if (reader.GetString(0).Equals(FiscalYearOptionName, StringComparison.OrdinalIgnoreCase))
                                    book.FiscalYearName = value;
                                else
                                    book.AccName = value;
                            }
                        }
                    }
                    catch (SqlException) { /* بانک ناقص: عنوان از خود نام بانک گرفته می\u200cشود */ }
                    // Covers both a failed query and a database with no AccName value;
                    // FiscalYearName stays empty in those cases.
                    if (string.IsNullOrEmpty(book.AccName))
                        book.AccName = NameFromDatabase(book.DataBaseName);
                }
            }
            return books;
        }

        /// <summary>عنوان پیش\u200cفرض دفتر از نام بانک.</summary>
        public static string NameFromDatabase(string databaseName)
        {
            var name = databaseName ?? "";
            // The legacy prefix is removed wherever it occurs, matching the LIKE pattern in
            // ListBooks, while the new prefix is removed only from the start.
            var legacyIndex = name.IndexOf(LegacyDatabasePrefix, StringComparison.OrdinalIgnoreCase);
            if (legacyIndex >= 0)
                name = name.Remove(legacyIndex, LegacyDatabasePrefix.Length);
            else if (name.StartsWith(DatabasePrefix, StringComparison.OrdinalIgnoreCase))
                name = name.Substring(DatabasePrefix.Length);
            // Example: "IHesab_My_Shop" becomes "_My_Shop", then "My Shop"; a name that is only a
            // prefix falls back to the default Persian title.
            name = name.Replace('_', ' ').Trim();
            return name.Length > 0 ? name : "دفتر اصلی";
        }

        /// <summary>بخش نامی که کاربر هنگام ساخت وارد کرده (بدون پیشوند).</summary>
        public static string WithoutPrefix(string databaseName)
        {
            var name = databaseName ?? "";
            // The length check must be strictly greater, so a name equal to "IHesab_" alone is
            // returned unchanged rather than as an empty string.
            foreach (var prefix in new[] { DatabasePrefix + "_", LegacyDatabasePrefix + "_" })
                if (name.Length > prefix.Length && name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    return name.Substring(prefix.Length);
            return name;
        }

        /// <summary>رشتهٔ اتصال مدیریت به سرور (master) با حساب کنونی.</summary>
        public static string ServerConnectionString()
        {
            return clsNetworkDb.BuildConnectionString(clsPublic.ServerName, "master",
                clsPublic.DBUserName, clsPublic.DBPassword, false);
        }

        /// <summary>آیا بانک اطلاعاتی با این نام در سرور وجود دارد.</summary>
        public static bool DatabaseExists(string serverConnectionString, string databaseName)
        {
            // Matches the exact name, so callers should pass the full prefixed name, as Create
            // does.
            using (var connection = new SqlConnection(serverConnectionString))
            using (var command = new SqlCommand("SELECT COUNT(*) FROM sys.databases WHERE name = @name", connection))
            {
                command.Parameters.AddWithValue("@name", databaseName);
                connection.Open();
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// ساختن دفتر تازه شامل اسکیما و داده پایه. نام بانک ساخته\u200cشده را برمی\u200cگرداند؛
        /// اگر خطا رخ دهد بانک نیمه\u200cساخته را پاک می\u200cکند.
        /// </summary>
        public static string Create(string serverConnectionString, NewBookInfo info, Action<string> progress)
        {
            var databaseName = MakeDatabaseName(info.DatabaseName);
            // Checked before anything is created, so a name clash never reaches the cleanup path
            // and never drops an existing database.
            if (DatabaseExists(serverConnectionString, databaseName))
                throw new InvalidOperationException(
                    "بانک اطلاعاتی با این نام لاتین قبلاً ساخته شده است؛ نام لاتین دیگری انتخاب کنید (مثلاً MyShop1406):\n" + databaseName);

            // The template is read before CREATE DATABASE, so a missing resource or missing
            // section fails without leaving a new database behind.
            var template = ReadTemplate();
            // The master connection string keeps the caller's pooling setting; only the book
            // connection string turns pooling off.
            var builder = new SqlConnectionStringBuilder(serverConnectionString) { InitialCatalog = "master" };
            var masterConnectionString = builder.ConnectionString;
            builder.InitialCatalog = databaseName;
            builder.Pooling = false; // بانک تازه ممکن است بلافاصله پاک شود؛ اتصال کهنه نباید در Pool بماند
            var bookConnectionString = builder.ConnectionString;

            Report(progress, "ساخت بانک اطلاعاتی " + databaseName);
            // Sits outside the try block, so a failed CREATE DATABASE triggers no drop attempt.
            ExecuteBatches(masterConnectionString, new[] { "CREATE DATABASE " + QuoteName(databaseName) }, false);

            try
            {
                Report(progress, "ساخت جدول\u200cها و اطلاعات پایه");
                ExecuteBatches(bookConnectionString, template["SCHEMA"], false);
                ExecuteBatches(bookConnectionString, template["DATA"], false);
                Report(progress, "به\u200cروزرسانی ساختار و اطلاعات پیش\u200cفرض (ممکن است چند دقیقه طول بکشد)");
                // Runs after the template data and before WriteInitialData, so the initial inserts
                // and updates target the upgraded schema.
                CodeFirst.NorroraDbContext.UpgradeDatabase(bookConnectionString);
                Report(progress, "ثبت اطلاعات دفتر، فروشگاه و کاربر مدیر");
                WriteInitialData(bookConnectionString, info);
                clsInvoiceLayout.EnsureDefaultRows(bookConnectionString);
                Report(progress, "ثبت ارتباط بین جدول\u200cها");
                // Foreign keys are added after all data is written; with the flag set, a failing
                // constraint batch gets a single retry in ExecuteBatches.
                ExecuteBatches(bookConnectionString, template["FOREIGNKEYS"], true);
            }
            catch
            {
                // Drops the partly built database and then rethrows the original exception
                // unchanged.
                DropQuietly(masterConnectionString, databaseName);
                throw;
            }

            Report(progress, "دفتر مالی ساخته شد");
            return databaseName;
        }

        /// <summary>
        /// فروشگاه اصلی، کاربر مدیر و گزینه\u200cهای دفتر. ایمیل شمارهٔ ۱ خالی هم ثبت می\u200cشود
        /// چون ستون SendEmailFromEmailID تامین\u200cکننده\u200cها پیش\u200cفرض ۱ دارد.
        /// </summary>
        private static void WriteInitialData(string connectionString, NewBookInfo info)
        {
            // Runs as one batch on one command. Identity insert pins store 1, user 1 and email 1,
            // and the user row refers to store 1. The fiscal-year option is updated if its row
            // exists and inserted otherwise.
            const string sql = @"
SET IDENTITY_INSERT dbo.TblStore ON;
INSERT INTO dbo.TblStore (StoreID, StoreName, StoreCod, StoreStartDate, IsActive, FactorFrom, FactorTo, CityID)
VALUES (1, @storeName, 1, @startDate, 1, 1, 999999, 1);
SET IDENTITY_INSERT dbo.TblStore OFF;

SET IDENTITY_INSERT dbo.TblUser ON;
INSERT INTO dbo.TblUser (UserID, UserNumber, UserName, Password, AccessLevel, TitleColor, HeaderColor, FooterColor, BodyColor, Recycle, Active, StoreID)
VALUES (1, 1, @userName, @password, 1, @color, @color, @footerColor, N'White', 0, 1, 1);
SET IDENTITY_INSERT dbo.TblUser OFF;

-- ستون SendEmailFromEmailID تامین\u200cکننده\u200cها پیش\u200cفرض ۱ دارد؛ ایمیل ۱ خالی ثبت می\u200cشود تا تعریف تامین\u200cکننده خطا ندهد
SET IDENTITY_INSERT dbo.TblEmailSetting ON;
INSERT INTO dbo.TblEmailSetting (EmailID, EmailType, SmTP, EmailPortNumber, IsSsl, EmailUserName, EmailPassword, EmailDescription)
VALUES (1, 0, N'', 0, 0, N'', N'', N'ایمیل پیش\u200cفرض (تنظیم نشده)');
SET IDENTITY_INSERT dbo.TblEmailSetting OFF;

UPDATE dbo.TblOption SET OptionValueText = @bookName WHERE OptionName = N'AccName';
UPDATE dbo.TblOption SET OptionValueText = @beginDate WHERE OptionName = N'AccBeaginDate';
UPDATE dbo.TblOption SET OptionValueText = @endDate WHERE OptionName = N'AccEndDate';
IF EXISTS (SELECT 1 FROM dbo.TblOption WHERE OptionName = @yearOption)
    UPDATE dbo.TblOption SET OptionValueText = @yearName WHERE OptionName = @yearOption;
ELSE
    INSERT INTO dbo.TblOption (OptionParentID, OptionName, OptionValueNumber, OptionValueText, OptionValueBoolean, OptionDescription)
    VALUES (0, @yearOption, 0, @yearName, 0, N'نام سال مالی');";
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                // The user number, name and password are joined with a fixed separator, and the
                // string returned by clsPrinter.SavePrinterName is what gets stored as the
                // password.
                var password = clsPrinter.SavePrinterName(string.Format("{0}@asnRep{1}@asnRep{2}@asnRep",
                    1, info.AdminUserName, info.AdminPassword));
                command.Parameters.AddWithValue("@storeName", info.StoreName);
                command.Parameters.AddWithValue("@startDate", (info.StartDate.HasValue ? info.StartDate.Value.Date : DateTime.Now.Date));
                command.Parameters.AddWithValue("@userName", info.AdminUserName);
                command.Parameters.AddWithValue("@password", password);
                command.Parameters.AddWithValue("@color", "255؛ 254؛ 255");
                command.Parameters.AddWithValue("@footerColor", "255؛ 254؛ 205");
                command.Parameters.AddWithValue("@bookName", info.BookName);
                // Option dates are written as text with ToShortDateString, so their format follows
                // the current culture.
                command.Parameters.AddWithValue("@beginDate", info.StartDate.HasValue ? info.StartDate.Value.ToShortDateString() : "");
                command.Parameters.AddWithValue("@endDate", info.EndDate.HasValue ? info.EndDate.Value.ToShortDateString() : "");
                command.Parameters.AddWithValue("@yearOption", FiscalYearOptionName);
                command.Parameters.AddWithValue("@yearName", info.FiscalYearName);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>خواندن اسکریپت ساخته\u200cشده بخش به بخش از داخل اسمبلی.</summary>
        private static Dictionary<string, List<string>> ReadTemplate()
        {
            string script;
            using (var stream = typeof(clsFinancialBook).Assembly.GetManifestResourceStream(TemplateResource))
            {
                if (stream == null)
                    throw new InvalidOperationException("اسکریپت الگوی دفتر مالی در برنامه پیدا نشد: " + TemplateResource);
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                    script = reader.ReadToEnd();
            }
            var sections = new Dictionary<string, List<string>>();
            // Sections start at lines beginning with "-- #SECTION "; Skip(1) drops any text before
            // the first marker. The rest of each marker line is the section name, and a repeated
            // name overwrites the earlier section.
            foreach (var section in Regex.Split(script, @"^-- #SECTION ", RegexOptions.Multiline).Skip(1))
            {
                int lineEnd = section.IndexOf('\n');
                var name = section.Substring(0, lineEnd).Trim();
                // Each section body is split on lines that contain only GO, in any letter case,
                // and blank batches are dropped, because GO is a client-side separator that SQL
                // Server does not accept.
                sections[name] = Regex.Split(section.Substring(lineEnd + 1), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase)
                    .Where(batch => batch.Trim().Length > 0).ToList();
            }
            // All three section names Create uses must be present, or InvalidOperationException is
            // thrown before any database work starts.
            foreach (var required in new[] { "SCHEMA", "DATA", "FOREIGNKEYS" })
                if (!sections.ContainsKey(required))
                    throw new InvalidOperationException("بخش " + required + " در اسکریپت الگوی دفتر مالی نیست.");
            return sections;
        }

        /// <summary>
        /// Runs the batches in order on one open connection. Any SqlException ends the run unless
        /// foreignKeys is true, and even then each batch gets only a single retry whose own failure
        /// propagates.
        /// </summary>
        private static void ExecuteBatches(string connectionString, IEnumerable<string> batches, bool foreignKeys)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                foreach (var batch in batches)
                {
                    try
                    {
                        Execute(connection, batch);
                    }
                    catch (SqlException)
                    {
                        if (!foreignKeys)
                            throw;
                        // The retry adds the constraint WITH NOCHECK so existing rows are not
                        // validated, and it removes any ALTER TABLE ... CHECK CONSTRAINT lines
                        // from the batch.
                        var repaired = Regex.Replace(batch, @"\bWITH\s+CHECK\s+ADD\b", "WITH NOCHECK ADD", RegexOptions.IgnoreCase);
                        repaired = Regex.Replace(repaired, @"^ALTER TABLE .* CHECK CONSTRAINT .*$", "", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                        Execute(connection, repaired);
                    }
                }
            }
        }

        private static void Execute(SqlConnection connection, string sql)
        {
            using (var command = new SqlCommand(sql, connection))
            {
                // Allows each batch up to 600 seconds, because template and upgrade batches can
                // take minutes.
                command.CommandTimeout = 600;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>پاکسازی بدون گزارش خطا بعد از خطای اصلی ساخت.</summary>
        private static void DropQuietly(string masterConnectionString, string databaseName)
        {
            try
            {
                // Pooled connections held by this process are released first, so they cannot keep
                // the database in use.
                SqlConnection.ClearAllPools();
                var quoted = QuoteName(databaseName);
                // SINGLE_USER WITH ROLLBACK IMMEDIATE disconnects other sessions so DROP DATABASE
                // can proceed. The DB_ID check makes the statement do nothing if the database no
                // longer exists.
                ExecuteBatches(masterConnectionString, new[]
                {
                    "IF DB_ID(" + QuoteLiteral(databaseName) + ") IS NOT NULL BEGIN ALTER DATABASE " + quoted + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE; DROP DATABASE " + quoted + "; END"
                }, false);
            }
            catch { }
        }

        /// <summary>
        /// A null progress callback is allowed; messages are then simply not reported.
        /// </summary>
        private static void Report(Action<string> progress, string message)
        {
            if (progress != null)
                progress(message);
        }

        private static string QuoteName(string name)
        {
            // Wraps an identifier in brackets and doubles any ']' inside it; for example, a]b
            // becomes [a]]b].
            return "[" + name.Replace("]", "]]") + "]";
        }

        private static string QuoteLiteral(string value)
        {
            // Builds a Unicode string literal with single quotes doubled; for example, O'Hara
            // becomes N'O''Hara'.
            return "N'" + value.Replace("'", "''") + "'";
        }

        /// <summary>سال خورشیدی و بازهٔ سال مالی پیش\u200cفرض از تاریخ داده\u200cشده.</summary>
        public static void DefaultFiscalYear(DateTime date, out int persianYear,
            out DateTime start, out DateTime end)
        {
            // Takes the Persian year that contains the date and returns that year's first day and
            // last day at midnight.
            var calendar = new PersianCalendar();
            persianYear = calendar.GetYear(date);
            start = calendar.ToDateTime(persianYear, 1, 1, 0, 0, 0, 0);
            // GetDaysInMonth gives the length of the twelfth month, which is one day longer in a
            // leap year, so the end date is correct in both cases.
            end = calendar.ToDateTime(persianYear, 12, calendar.GetDaysInMonth(persianYear, 12), 0, 0, 0, 0);
        }
    }
}
