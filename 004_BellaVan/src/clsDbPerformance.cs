using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;

namespace BellaVan
{
    /// <summary>
    /// ایندکس‌های لازم برای گزارش‌های سنگین + افزودن پارامتر شخص به رویهٔ CustomerTotalAmount.
    /// idempotent است: اگر ایندکس/پارامتر وجود داشته باشد کاری نمی‌کند.
    /// </summary>
    public static class clsDbPerformance
    {
        /// <summary>
        /// One index to create: the table, the generated name, the key columns in order, and the
        /// included columns. Includes is an empty array when none are given, never null.
        /// </summary>
        private sealed class IndexSpec
        {
            public string Table;
            public string Name;
            public string[] Keys;
            public string[] Includes;
        }

        /// <summary>
        /// An entry is created only if no index with the same name exists on that table and all of
        /// its key columns exist. Missing include columns are dropped rather than skipping the
        /// entry. Two entries on one table must start with different key columns, because the name
        /// is built from the first one only.
        /// </summary>
        private static readonly IndexSpec[] Indexes = new[]
        {
            Ix("TblInvoiceDetails", "InvoiceID", "ProductID, Quantity, TotalAmount, DiscountAmount, TotalAmountTaxDiscount"),
            Ix("TblInvoiceDetails", "ProductID, InvoiceID", "RepositoryID, Quantity, Quantity2, Quantity3, TotalAmount, DiscountAmount, TotalAmountTaxDiscount"),
            Ix("TblInvoice", "CustomerID, InvoiceType, Recycle", "InvoiceDate, DiscountAmount, Transfer"),
            Ix("TblInvoice", "InvoiceDate", "InvoiceType, Recycle, CustomerID"),
            Ix("TblInvoice", "MainDocumentID"),
            Ix("TblInvoice", "ChangeFromInvoiceID"),
            Ix("TblAccount", "DraftID", "Automatic, Recycle"),
            Ix("TblAccount", "MainDocumentID"),
            Ix("TblAccount", "AccountDate", "Recycle, CustomerID, Automatic, DraftID, AccountType"),
            Ix("TblAccount", "CustomerID", "Recycle"),
            Ix("TblAccountDetails", "AccountID"),
            Ix("TblAccountDetails", "DebitID, Debit", "AccountID"),
            Ix("TblAccountDetails", "CreditorID, Creditor", "AccountID"),
            Ix("TblCheck", "AccountDetailsID"),
            Ix("TblCheck", "ParentID"),
            Ix("TblCheck", "CheckDate"),
            Ix("TblCheck", "CheckNumber"),
            Ix("TblSerialDetails", "SerialMainID", "ProductID, SerialNumber, RepositoryID"),
            Ix("TblSerialDetails", "SerialNumber", "ProductID, SerialMainID, RepositoryID"),
            Ix("TblSerialDetails", "ProductID"),
            Ix("TblSerialMain", "InvoiceID"),
            Ix("TblSerialMain", "CustomerID"),
            Ix("TblCustomer", "CustomerParentID"),
            Ix("TblCustomer", "AccParentID"),
            Ix("TblCustomer", "CustomerCod"),
            Ix("TblProduct", "ParentID"),
            Ix("TblProduct", "ProductCod"),
            Ix("TblProduct", "ProductBarcod"),
            Ix("TblSalesManShare", "ProductID"),
            Ix("TblProductPropertyDetails", "ProductID"),
            Ix("TblAutoGenerateSerialMain", "InvoiceID"),
            Ix("TblAutoGenerateSerialDetails", "AutoGenerateSerialMainID"),
            Ix("TblArchiveMain", "ArchiveTitleID"),
            Ix("TblArchiveDetails", "ArchiveMainID"),
            Ix("TblMessageDetails", "MessageID"),
            Ix("TblSendInformationDetails", "SendInformationID"),
            Ix("TblLocationDetails", "CustomerID"),
            Ix("TblMoreSerial", "ProductID"),
            Ix("TblInvoiceDetailsCostSource", "SourceInvoiceDetailsID"),
        };

        /// <summary>
        /// Example: Ix("TblInvoice", "CustomerID, InvoiceType, Recycle", "InvoiceDate") gives the
        /// name IX_TblInvoice_CustomerID, three keys and one include. Spaces around the commas are
        /// trimmed.
        /// </summary>
        private static IndexSpec Ix(string table, string keys, string includes = null)
        {
            string[] columns = keys.Split(',').Select(c => c.Trim()).ToArray();
            return new IndexSpec
            {
                Table = table,
                Name = "IX_" + table + "_" + columns[0],
                Keys = columns,
                Includes = string.IsNullOrEmpty(includes) ? new string[0] : includes.Split(',').Select(c => c.Trim()).ToArray()
            };
        }

        public static void Ensure(string connectionString)
        {
            // اگر هر فراخوان داخل TransactionScope بود، آن تراکنش هرگز تأیید نمی‌شد—در SQL Server
            // ایندکس داخل تراکنش باز ساخته می‌شود و تا پایان تراکنش قفل می‌ماند. این بهینه‌سازی
            // پیشنهادی است؛ پس صراحتاً از تراکنش جدا می‌شویم و خطایش اپ را متوقف نمی‌کند.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            {
                try
                {
                    // Indexes and the procedure patch use separate connections and separate try
                    // blocks, so a failure in one never stops the other from running.
                    using (SqlConnection connection = new SqlConnection(connectionString))
                    {
                        connection.Open();
                        EnsureIndexes(connection);
                    }
                }
                catch
                {
                    // دسترسی/ساخت ایندکس روی سرور ممکن است نباشد—گزارش‌ها بدون آن هم کار می‌کنند.
                }
                try
                {
                    using (SqlConnection connection = new SqlConnection(connectionString))
                    using (SqlCommand command = new SqlCommand(PatchCustomerTotalAmountSql, connection))
                    {
                        connection.Open();
                        // The batch does nothing when the procedure is missing or already has
                        // @CustomerID, so running it on every start is harmless. The text is
                        // rewritten only when the name comes before the filter and the filter
                        // comes before the ordering, each of those two appearing once.
                        command.ExecuteNonQuery();
                    }
                }
                catch
                {
                    // پچ اختیاری است—در صورت شکست ادامه می‌دهیم.
                }
            }
        }

        /// <summary>
        /// پچ از منبعی که همان لحظه روی سرور هست محاسبه می‌شود: شرکت‌ها نسخهٔ ویرایش‌شده دارند و
        /// حمل همان نسخهٔ اول فقط منبع را به عقب بر می‌گرداند و نسخهٔ بهینه را از بین می‌برد.
        /// فقط وقتی پچ می‌شود که الگوی شناخته‌شده (نام + یک بار شرط اشخاص فعال + ترتیب نهایی) ثابت باشد.
        /// </summary>
        private const string PatchCustomerTotalAmountSql = @"
IF OBJECT_ID(N'dbo.CustomerTotalAmount', N'P') IS NOT NULL
    AND NOT EXISTS (SELECT 1 FROM sys.parameters WHERE object_id = OBJECT_ID(N'dbo.CustomerTotalAmount') AND name = N'@CustomerID')
BEGIN
    DECLARE @def NVARCHAR(MAX) = OBJECT_DEFINITION(OBJECT_ID(N'dbo.CustomerTotalAmount'));
    DECLARE @filter NVARCHAR(100) = N'where tc.active=1 and tc.Recycle=0';
    DECLARE @tail NVARCHAR(100) = N'order by CustomerTotalAmount Desc,customername asc';
    DECLARE @procName NVARCHAR(100) = N'[CustomerTotalAmount]';
    DECLARE @at INT = CHARINDEX(@filter, @def);
    DECLARE @tailAt INT = CHARINDEX(@tail, @def);
    DECLARE @nameAt INT = CHARINDEX(@procName, @def);
    -- فقط وقتی متن همان شکل شناخته‌شده را دارد: نام رویه، یک بار شرط اشخاص فعال، یک بار ترتیب آخر
    IF @nameAt > 0 AND @at > @nameAt AND @tailAt > @at
        AND CHARINDEX(@filter, @def, @at + 1) = 0 AND CHARINDEX(@tail, @def, @tailAt + 1) = 0
    BEGIN
        -- از آخر به اول تا جای بخش‌های قبلی عوض نشود
        SET @def = STUFF(@def, @tailAt + LEN(@tail), 0, N' OPTION (RECOMPILE)');
        SET @def = STUFF(@def, @at, LEN(@filter), @filter + N' AND (@CustomerID IS NULL OR tc.CustomerID = @CustomerID)');
        SET @def = STUFF(@def, @nameAt + LEN(@procName), 0, N' @CustomerID BIGINT = NULL');
        SET @def = STUFF(@def, CHARINDEX(N'CREATE', @def), 6, N'ALTER');
        EXEC (@def);
    END
END";

        /// <summary>
        /// ساخت ایندکس نباید پشت قفل‌های کاربران همان لحظه معطل بماند: حداکثر پنج ثانیه برای قفل
        /// صبر می‌شود — ایندکس فقط برای سرعت گزارش است و در اجرای بعدی دوباره سعی می‌شود.
        /// </summary>
        private const int LockTimeoutMilliseconds = 5000;

        private static void EnsureIndexes(SqlConnection connection)
        {
            // Table names are collected once, so one round trip returns every column and every
            // named index of the listed tables. Heaps have no index name and are excluded by the
            // IS NOT NULL.
            string tableList = string.Join(",", Indexes.Select(ix => "N'" + ix.Table + "'").Distinct());
            HashSet<string> columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            HashSet<string> indexes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (SqlCommand command = new SqlCommand(
                "SELECT t.name + N'.' + c.name FROM sys.columns c JOIN sys.tables t ON t.object_id = c.object_id WHERE t.name IN (" + tableList + ");"
                + "SELECT t.name + N'.' + i.name FROM sys.indexes i JOIN sys.tables t ON t.object_id = i.object_id WHERE t.name IN (" + tableList + ") AND i.name IS NOT NULL;",
                connection))
            using (SqlDataReader reader = command.ExecuteReader())
            {
                while (reader.Read()) columns.Add(reader.GetString(0));
                // Moves to the second SELECT of the batch. The first result set holds
                // "table.column" and the second "table.index"; both sets compare
                // case-insensitively.
                reader.NextResult();
                while (reader.Read()) indexes.Add(reader.GetString(0));
            }

            foreach (IndexSpec ix in Indexes)
            {
                // Existence is checked by name only. An index with the same columns under another
                // name is not detected.
                if (indexes.Contains(ix.Table + "." + ix.Name)) continue;
                // If any key column is absent from this database's schema, the whole entry is
                // skipped, since CREATE INDEX would fail on it.
                if (ix.Keys.Any(k => !columns.Contains(ix.Table + "." + k))) continue;

                string[] includes = ix.Includes.Where(c => columns.Contains(ix.Table + "." + c)).ToArray();
                // SET LOCK_TIMEOUT stays in effect for the rest of the session, so it also applies
                // to every later CREATE on this connection.
                string sql = "SET LOCK_TIMEOUT " + LockTimeoutMilliseconds + "; CREATE NONCLUSTERED INDEX [" + ix.Name + "] ON [dbo].["
                    + ix.Table + "] (" + string.Join(", ", ix.Keys.Select(k => "[" + k + "]")) + ")"
                    + (includes.Length > 0 ? " INCLUDE (" + string.Join(", ", includes.Select(c => "[" + c + "]")) + ")" : "");
                try
                {
                    using (SqlCommand createCommand = new SqlCommand(sql, connection))
                    {
                        // Up to 300 seconds for the build on large tables. The lock wait itself is
                        // bounded separately by LOCK_TIMEOUT.
                        createCommand.CommandTimeout = 300;
                        createCommand.ExecuteNonQuery();
                    }
                }
                catch (SqlException)
                {
                    // مهلت گرفتن قفل سر راه کاربرهای همان لحظه پر شده—دوره‌ای بعد دوباره سعی می‌شود.
                }
            }
        }
    }
}
