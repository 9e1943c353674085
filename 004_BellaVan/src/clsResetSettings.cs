/*
 * Resets stored options to their defaults inside one SQL transaction. It reads an embedded SQL
 * script, pulls out its option inserts and replays them into a temporary #def table. It then
 * updates and deletes the real option rows against #def, skipping the kept names. Messenger and AI
 * tables are emptied and the SMS and email settings are reset. Only after commit does it reload
 * the cached options and return a summary with three counts. Execute and ReadDefaultData are the
 * helpers that Run uses.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace BellaVan
{
    /// <summary>
    /// بازگردانی تنظیمات به مقادیر پیش‌فرض: مقادیر از اسکریپت دادهٔ پیش‌فرضِ درون برنامه خوانده می‌شوند و
    /// گزینه‌ها با آن‌ها یکی می‌شوند. نام سیستم، تاریخ‌های دوره، نام سال مالی و گزینه‌های فروشگاه و آخرین ورود
    /// دست نمی‌خورند. جدول‌های ربات خالی و تنظیمات پیامک و ایمیل به حالت اولیه برمی‌گردند.
    /// </summary>
    internal static class clsResetSettings
    {
        /// <summary>
        /// This is the manifest resource name that ReadDefaultData opens. If no embedded resource
        /// has this name, Run throws before it opens a connection.
        /// </summary>
        private const string DefaultDataResource = "BellaVan.CodeFirst.Migrations.Sql.202610110000000_DefaultData.sql";

        /// <summary>جدول‌های اتصال ربات که پاک می‌شوند.</summary>
        private static readonly string[] BotTables = new string[] { "TblMessengerLink", "TblMessengerBot", "TblMessengerCustomer", "TblAiChat" };

        /// <summary>
        /// مقادیر پیش‌فرضی که در اسکریپت دادهٔ پیش‌فرض نیستند.
        /// </summary>
        private const string MigrationDefaults =
            "INSERT INTO #def (OptionID, OptionParentID, OptionName, OptionValueNumber, OptionValueBoolean) VALUES "
            + "(-1, 0, N'AskPaymentOnInvoiceSave', 0, 1), "
            + "(-2, 0, N'PrintHafezBeitOnInvoice', 0, 0)";

        /// <summary>
        /// شرط گزینه‌هایی که در بازگردانی دست نمی‌خورند.
        /// </summary>
        private const string KeptOptions =
            "o.OptionName NOT IN (N'AccName', N'AccBeaginDate', N'AccEndDate', N'FiscalYearName', N'InvoiceLayoutDefaultsVersion') "
            + "AND o.OptionName NOT LIKE N'Store%' AND o.OptionName NOT LIKE N'LastLogin[_]%'";

        /// <summary>
        /// همهٔ تغییرها در یک تراکنش انجام می‌شود و پس از ثبت، تنظیمات دوباره بارگذاری می‌شوند.
        /// </summary>
        public static string Run(string connectionString)
        {
            string defaultData = ReadDefaultData();
            List<string> statements = new List<string>();
            // The pattern captures only one-line statements of the form IF NOT EXISTS (SELECT 1
            // FROM [dbo].[TblOption] ...) INSERT INTO [dbo].[TblOption] .... Group 1 keeps the
            // INSERT without its trailing semicolon, and the table name is rewritten to #def so
            // the defaults land in the temp table instead of the real one.
            foreach (Match match in Regex.Matches(defaultData, @"^IF NOT EXISTS \(SELECT 1 FROM \[dbo\]\.\[TblOption\][^\r\n]*?\) (INSERT INTO \[dbo\]\.\[TblOption\][^\r\n]*?);?\r?$", RegexOptions.Multiline))
            {
                statements.Add(match.Groups[1].Value.Replace("[dbo].[TblOption]", "#def"));
            }
            // No matches means the script no longer has the expected shape. Throwing here stops
            // the reset before any table is touched.
            if (statements.Count == 0) throw new InvalidOperationException("مقادیر پیش‌فرض تنظیمات در برنامه پیدا نشد.");

            int restored, removed, bot;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlTransaction transaction = connection.BeginTransaction())
                {
                    try
                    {
                        // SELECT INTO with WHERE 1 = 0 gives #def the columns of TblOption and no
                        // rows. IDENTITY_INSERT is turned on because inserts such as
                        // MigrationDefaults give OptionID explicitly.
                        Execute(connection, transaction, "SELECT * INTO #def FROM dbo.TblOption WHERE 1 = 0; SET IDENTITY_INSERT #def ON");
                        // All captured inserts go as one batch joined by semicolons. #def stays
                        // visible to each command because they all share this connection.
                        Execute(connection, transaction, string.Join(";\n", statements));
                        // These rows are matched by OptionName below, so their IDs only need to be
                        // distinct inside #def.
                        Execute(connection, transaction, MigrationDefaults);
                        // Copies the four value columns for each matching name, leaving out the
                        // kept options. The affected row count becomes restored.
                        restored = Execute(connection, transaction,
                            "UPDATE o SET o.OptionValueNumber = d.OptionValueNumber, o.OptionValueBoolean = d.OptionValueBoolean, "
                            + "o.OptionValueText = d.OptionValueText, o.OptionValueDateTime = d.OptionValueDateTime "
                            + "FROM dbo.TblOption o JOIN #def d ON d.OptionName = o.OptionName WHERE " + KeptOptions);
                        // Deletes options whose names do not appear in #def, again sparing the
                        // kept ones. The row count becomes removed.
                        removed = Execute(connection, transaction,
                            "DELETE o FROM dbo.TblOption o WHERE o.OptionName NOT IN (SELECT OptionName FROM #def) AND " + KeptOptions);
                        bot = 0;
                        // ExecuteNonQuery can return -1 when the IF finds no table and no rows are
                        // touched. Math.Max keeps that from lowering the total: results 3, -1 and
                        // 2 add up to 5.
                        foreach (string table in BotTables) bot += Math.Max(0, Execute(connection, transaction,
                            "IF OBJECT_ID(N'dbo." + table + "', N'U') IS NOT NULL DELETE FROM dbo." + table));
                        Execute(connection, transaction, "UPDATE dbo.TblSmsSetting SET SmsCenterType = 0, SMSNumber = N'0', SmsUserName = N'', SmsPassword = N''");
                        // Keeps only the lowest EmailID and resets its fields. TblFactory is
                        // repointed to it before the other rows are deleted. Nothing happens when
                        // the table is empty.
                        Execute(connection, transaction, "DECLARE @id int = (SELECT MIN(EmailID) FROM dbo.TblEmailSetting); IF @id IS NOT NULL BEGIN UPDATE dbo.TblEmailSetting SET EmailType = 2, SmTP = N'smtp.mail.yahoo.com', EmailPortNumber = 587, IsSsl = 1, EmailUserName = N'-', EmailPassword = N'-', EmailDescription = N'' WHERE EmailID = @id; UPDATE dbo.TblFactory SET SendEmailFromEmailID = @id WHERE SendEmailFromEmailID <> @id; DELETE FROM dbo.TblEmailSetting WHERE EmailID <> @id; END");
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        // Rollback undoes every earlier step, including the bot-table deletes. The
                        // rethrow passes the original exception to the caller.
                        transaction.Rollback();
                        throw;
                    }
                }
            }
            // This runs only after a commit. On failure the exception leaves Run first, so the
            // cached options are not reloaded.
            clsOption.Reload();
            return "تنظیمات به حالت پیش‌فرض برگشت (" + restored + " گزینه بازگردانی، " + removed + " گزینه حذف، " + bot + " مورد اتصال ربات پاک).";
        }

        private static int Execute(SqlConnection connection, SqlTransaction transaction, string sql)
        {
            using (SqlCommand command = new SqlCommand(sql, connection, transaction))
            {
                // The limit is 120 seconds for each command, not for the whole reset.
                command.CommandTimeout = 120;
                return command.ExecuteNonQuery();
            }
        }

        private static string ReadDefaultData()
        {
            using (Stream stream = typeof(clsResetSettings).Assembly.GetManifestResourceStream(DefaultDataResource))
            {
                if (stream == null) throw new InvalidOperationException("Embedded resource not found: " + DefaultDataResource);
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8)) return reader.ReadToEnd();
            }
        }
    }
}
