using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Transactions;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// طرح\u200Cهای چاپ فاکتور ردیف\u200Cهای جدول TblInvoiceForPrint هستند و هر ردیف به یک فایل .mrt
    /// در پوشه Reports اشاره می\u200Cکند. این کلاس ردیف\u200Cهای پیش\u200Cفرض را ثبت و فایل\u200Cهای طرح را آماده می\u200Cکند.
    /// </summary>
    public static class clsInvoiceLayout
    {
        /// <summary>
        /// طرح\u200Cهای پیش\u200Cفرض چاپ فاکتور که یک بار در هر دفتر ثبت می\u200Cشوند.
        /// </summary>
        static readonly DefaultLayout[] DefaultLayouts = new DefaultLayout[]
        {
            new DefaultLayout(1, 1, "فاکتور رسمی به همراه ارزش افزوده 1"),
            new DefaultLayout(1, 11, "فاکتور فروش A4 - مدرن آبی"),
            new DefaultLayout(1, 12, "صورتحساب رسمی A4 - با ارزش افزوده"),
            new DefaultLayout(1, 13, "فاکتور فروش A4 - لوکس (مشکی و طلایی)"),
            new DefaultLayout(1, 14, "فاکتور فروش A5 - فشرده کلاسیک"),
            new DefaultLayout(1, 15, "فاکتور فروش A5 - مدرن سبز"),
            new DefaultLayout(1, 20, "پیش فاکتور سامسونگ (نسخه مشتری و حسابداری)")
        };

        /// <summary>
        /// نسخه فهرست پیش\u200Cفرض. در جدول TblOption نگهداری می\u200Cشود تا ردیف\u200Cهای پیش\u200Cفرض
        /// بیش از یک بار ثبت نشوند. برای ثبت طرح\u200Cهای تازه این عدد را بالا ببرید.
        /// </summary>
        const int DefaultLayoutsVersion = 1;
        /// <summary>
        /// Row key in TblOption. Under a new name the stored version reads as 0 and the insert runs
        /// again, but entries whose FileNameIndex already exists are still skipped.
        /// </summary>
        const string DefaultLayoutsOption = "InvoiceLayoutDefaultsVersion";

        public static void EnsureDefaultRows(string connectionString)
        {
            var valueRows = new System.Text.StringBuilder();
            // Ord is the array position, so new rows get RowIndex in array order. A quote in a
            // label is doubled so it stays inside the N'...' literal.
            for (int i = 0; i < DefaultLayouts.Length; i++)
            {
                if (i > 0) valueRows.Append(",\r\n        ");
                valueRows.AppendFormat("({0}, {1}, {2}, N'{3}')",
                    i, DefaultLayouts[i].Version, DefaultLayouts[i].FileIndex, DefaultLayouts[i].Label.Replace("'", "''"));
            }
            // The version is checked once to skip the work cheaply, then again after the
            // application lock, since another computer may have finished in between. The lock
            // belongs to the transaction and is released at COMMIT. New RowIndex values follow the
            // current maximum and stop at 250; ROW_NUMBER counts only rows passing the WHERE
            // filter. Example: with a maximum of 247, seven rows get 248, 249, then 250 five
            // times. The version row is written even when nothing was inserted.
            string sql = @"
IF OBJECT_ID(N'dbo.TblInvoiceForPrint', N'U') IS NOT NULL AND OBJECT_ID(N'dbo.TblOption', N'U') IS NOT NULL
   AND ISNULL((SELECT MAX(OptionValueNumber) FROM dbo.TblOption WHERE OptionName = @Option), 0) < @Version
BEGIN
    SET XACT_ABORT ON;
    BEGIN TRAN;
    -- دو کامپیوتر که همزمان وارد می\u200Cشوند ردیف تکراری نسازند
    EXEC sp_getapplock @Resource = N'NorveRex.InvoiceLayoutDefaults', @LockMode = 'Exclusive', @LockOwner = 'Transaction', @LockTimeout = 10000;

    DECLARE @done DECIMAL(18, 5) = ISNULL((SELECT MAX(OptionValueNumber) FROM dbo.TblOption WHERE OptionName = @Option), 0);
    IF @done < @Version
    BEGIN
        DECLARE @last INT = ISNULL((SELECT MAX(RowIndex) FROM dbo.TblInvoiceForPrint), 0);

        INSERT INTO dbo.TblInvoiceForPrint (PrintLable, FileNameIndex, RowIndex)
        SELECT d.Label, d.FileIndex, CASE WHEN @last + ROW_NUMBER() OVER (ORDER BY d.Ord) > 250 THEN 250 ELSE @last + ROW_NUMBER() OVER (ORDER BY d.Ord) END
        FROM (VALUES
        " + valueRows + @"
        ) AS d (Ord, Version, FileIndex, Label)
        WHERE d.Version > @done
          AND NOT EXISTS (SELECT 1 FROM dbo.TblInvoiceForPrint p WHERE p.FileNameIndex = d.FileIndex);

        IF EXISTS (SELECT 1 FROM dbo.TblOption WHERE OptionName = @Option)
            UPDATE dbo.TblOption SET OptionValueNumber = @Version WHERE OptionName = @Option;
        ELSE
            INSERT INTO dbo.TblOption (OptionParentID, OptionName, OptionValueNumber, OptionValueBoolean, OptionDescription)
            VALUES (0, @Option, @Version, 0, N'نسخه طرح\u200Cهای پیش\u200Cفرض چاپ فاکتور که در این دفتر ثبت شده\u200Cاند');
    END

    COMMIT;
END";
            // Suppress keeps this connection out of any ambient transaction, so the defaults
            // commit on their own. Any exception is logged and not rethrown.
            try
            {
                // بیرون از تراکنش جاری و روی اتصال جداگانه اجرا می\u200Cشود
                using (var scope = new TransactionScope(TransactionScopeOption.Suppress))
                using (var connection = new SqlConnection(connectionString))
                using (var command = new SqlCommand(sql, connection))
                {
                    command.Parameters.AddWithValue("@Option", DefaultLayoutsOption);
                    // Passed as an int and compared in SQL with the DECIMAL OptionValueNumber.
                    command.Parameters.AddWithValue("@Version", DefaultLayoutsVersion);
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ثبت طرح\u200Cهای پیش\u200Cفرض چاپ فاکتور");
            }
        }

        /// <summary>قالب پایه که همراه برنامه آمده و برای «طرح جدید» روی فرم به عنوان الگو به کار می\u200Cرود</summary>
        public static string TemplateFile
        {
            // Built from the program folder, not the working directory.
            get { return Path.Combine(Application.StartupPath, "Reports\\InvoiceReport.mrt"); }
        }

        /// <summary>مسیر فایل طرحِ مشخص (ستون FileNameIndex)</summary>
        public static string DesignFile(string fileIndex)
        {
            // fileIndex is used verbatim. Example: "7" gives Reports\InvoiceReport_7.mrt.
            return Path.Combine(Application.StartupPath, "Reports\\InvoiceReport_" + fileIndex + ".mrt");
        }

        /// <summary>
        /// اگر فایل طرح نبود، قالب پایه را به نام آن کپی می\u200Cکند تا طرح تازه ستون\u200Cبندی آمادهٔ
        /// ویرایش داشته باشد. مسیر فایل را برمی\u200Cگرداند.
        /// </summary>
        public static string EnsureDesignFile(string fileIndex)
        {
            string path = DesignFile(fileIndex);
            try
            {
                // An existing design file is never overwritten, and without the base template
                // nothing is copied. The path is returned either way, so the file may still be
                // absent.
                if (!File.Exists(path) && File.Exists(TemplateFile))
                    File.Copy(TemplateFile, path);
            }
            catch (Exception)
            {
                // کپی نشد؛ همان مسیر نبودِ فایل در رابط کاربری مدیریت می\u200Cشود
            }
            return path;
        }

        /// <summary>
        /// برای هر شماره طرح که فایل Reports\InvoiceReport_n.mrt آن نیست، فایل را از روی قالب پایه
        /// می\u200Cسازد و نام فایل\u200Cهایی را که از این راه ساخته شدند برمی\u200Cگرداند.
        /// </summary>
        public static List<string> EnsureDesignFiles(IEnumerable<int> fileIndexes)
        {
            var created = new List<string>();
            foreach (int index in fileIndexes)
            {
                string path = DesignFile(index.ToString());
                // Names are collected only for files that were absent before the copy and present
                // after it. Copies that fail are left out.
                if (File.Exists(path)) continue;
                EnsureDesignFile(index.ToString());
                if (File.Exists(path)) created.Add(Path.GetFileName(path));
            }
            return created;
        }

        private sealed class DefaultLayout
        {
            /// <summary>
            /// Entries whose Version is above the version recorded in TblOption are candidates for
            /// insertion.
            /// </summary>
            public int Version;
            public int FileIndex;
            public string Label;
            public DefaultLayout(int version, int fileIndex, string label)
            {
                Version = version;
                FileIndex = fileIndex;
                Label = label;
            }
        }

    }
}
