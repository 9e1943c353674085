/*
 * Records payment tracking codes against account documents in TblPayTracking and finds earlier
 * documents that reuse a code with the same amount. Save, Load and FindPrevious call EnsureSchema
 * before touching the table; it creates the table, its indexes and a seeded receipt type once per
 * connection string. Save inserts one row per document line. FindPrevious joins those rows back to
 * accounts, detail lines and customers, and DuplicateMessage turns its results into prompt text.
 * Load and CodesByDetail read codes back per document and per detail line, and return empty
 * results on any error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BellaVan.Classes
{
    /// <summary>Warns when a tracking code already used with the same amount.</summary>
    public static class clsPayTracking
    {
        public const string DepositTypeName = "واریز به حساب دیگران";
        public const int MaxCodeLength = 50;
        public const string SchemaSql = @"
IF OBJECT_ID(N'dbo.TblPayTracking', N'U') IS NULL
BEGIN
    CREATE TABLE dbo.TblPayTracking (
        PayTrackingID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblPayTracking PRIMARY KEY,
        AccountID BIGINT NOT NULL,
        AccountDetailsID BIGINT NULL,
        RowIndex INT NOT NULL,
        TrackingCode NVARCHAR(50) NOT NULL,
        Amount DECIMAL(18, 4) NOT NULL,
        UserID INT NULL,
        CreatedAt DATETIME NOT NULL CONSTRAINT DF_TblPayTracking_CreatedAt DEFAULT (GETDATE()));
    CREATE INDEX IX_TblPayTracking_Code ON dbo.TblPayTracking (TrackingCode);
    CREATE INDEX IX_TblPayTracking_AccountID ON dbo.TblPayTracking (AccountID);
END;
IF NOT EXISTS (SELECT 1 FROM dbo.TblPayReceiptType WHERE PayReceiptValue = 9)
    INSERT INTO dbo.TblPayReceiptType (PayReceiptName, RefrenceID, PayReceiptValue) VALUES (N'واریز به حساب دیگران', 0, 9);";
        /// <summary>
        /// Connection strings whose schema script has already run in this process; a null
        /// connection string is tracked as the empty string.
        /// </summary>
        private static readonly HashSet<string> ensured = new HashSet<string>();
        private static readonly object ensureLock = new object();
        public static void EnsureSchema()
        {
            string key = clsPublic.strConnectionString ?? "";
            // The key is added only after the script succeeds, so a failed run is retried on the
            // next call. The lock stops two threads from running it together.
            lock (ensureLock) { if (ensured.Contains(key)) return; Core.Db.Read(db => db.ExecuteCommand(SchemaSql)); ensured.Add(key); }
        }
        /// <summary>
        /// Same as EnsureSchema, but any exception is discarded and the key stays unrecorded.
        /// </summary>
        public static void TryEnsureSchema() { try { EnsureSchema(); } catch (Exception) { } }

        /// <summary>
        /// Truncates to MaxCodeLength to fit the NVARCHAR(50) column; for example, a 60-character
        /// result keeps its first 50 characters. Save and FindPrevious both normalize, so stored
        /// and searched codes compare alike.
        /// </summary>
        public static string Normalize(string code)
        {
            string c = clsSayad.Digits(code).Trim();
            return c.Length <= MaxCodeLength ? c : c.Substring(0, MaxCodeLength);
        }

        /// <summary>Same code, same amount, not deleted.</summary>
        public static List<Previous> FindPrevious(string code, decimal amount, long excludeAccountId)
        {
            string c = Normalize(code);
            // A blank code matches nothing and skips the database entirely.
            if (c.Length == 0) return new List<Previous>();
            EnsureSchema();
            // Passed as a byte parameter for the Recycle comparison, so only accounts whose
            // Recycle equals 1 are returned.
            byte exist = 1;
            // excludeAccountId drops the document being saved. OUTER APPLY picks at most one
            // detail line with the same account and row index. TargetName is the debit customer's
            // name when the account's customer is the creditor, and otherwise the creditor's.
            // Results come ordered by date, then document number.
            return Core.Db.Read(db => db.ExecuteQuery<Previous>(
                @"SELECT ta.AccountID, ta.CustomerID, ta.DocumentNumber, ta.AccountType, ta.AccountDate,
       COALESCE(c.CustomerName, N'') AS CustomerName,
       COALESCE(CASE WHEN ta.CustomerID = d.CreditorID THEN dc.CustomerName ELSE cc.CustomerName END, N'') AS TargetName,
       COALESCE(d.PayReceiptID, 0) AS PayReceiptID, t.Amount, t.TrackingCode
FROM dbo.TblPayTracking t
JOIN dbo.TblAccount ta ON ta.AccountID = t.AccountID
LEFT JOIN dbo.TblCustomer c ON c.CustomerID = ta.CustomerID
OUTER APPLY (SELECT TOP 1 x.PayReceiptID, x.CreditorID, x.DebitID FROM dbo.TblAccountDetails x WHERE x.AccountID = t.AccountID AND x.RowIndex = t.RowIndex) d
LEFT JOIN dbo.TblCustomer dc ON dc.CustomerID = d.DebitID
LEFT JOIN dbo.TblCustomer cc ON cc.CustomerID = d.CreditorID
WHERE t.TrackingCode = {0} AND t.Amount = {1} AND ta.Recycle = {2} AND ta.AccountID <> {3}
ORDER BY ta.AccountDate, ta.DocumentNumber", c, amount, exist, excludeAccountId).ToList());
        }

        /// <summary>
        /// Returns one document's stored row indexes and codes in insertion order, or an empty list
        /// if the schema step or the query fails.
        /// </summary>
        public static List<RowCode> Load(long accountId)
        {
            try
            {
                EnsureSchema();
                return Core.Db.Read(db => db.ExecuteQuery<RowCode>(
                    "SELECT RowIndex, TrackingCode FROM dbo.TblPayTracking WHERE AccountID = {0} ORDER BY PayTrackingID", accountId).ToList());
            }
            catch (Exception) { return new List<RowCode>(); }
        }

        public static void Save(long accountId, long accountDetailsId, int rowIndex, string code, decimal amount)
        {
            string c = Normalize(code);
            // Empty codes are not stored.
            if (c.Length == 0) return;
            EnsureSchema();
            // Writes through clsPublic's shared data context rather than Core.Db, and records the
            // current user ID cast to int.
            clsPublic.BellaVanRepositorydbmlDataContextInstance.ExecuteCommand(
                "INSERT INTO dbo.TblPayTracking (AccountID, AccountDetailsID, RowIndex, TrackingCode, Amount, UserID) VALUES ({0}, {1}, {2}, {3}, {4}, {5})",
                accountId, accountDetailsId, rowIndex, c, amount, (int)clsPublic.shortUserID);
        }

        /// <summary>
        /// Filled by column name from FindPrevious's aliases. COALESCE there keeps the names
        /// non-null and sets PayReceiptID to zero when no detail line matched.
        /// </summary>
        public class Previous
        {
            public long AccountID { get; set; }
            public long CustomerID { get; set; }
            public long DocumentNumber { get; set; }
            public byte AccountType { get; set; }
            public DateTime AccountDate { get; set; }
            public string CustomerName { get; set; }
            public string TargetName { get; set; }
            public int PayReceiptID { get; set; }
            public decimal Amount { get; set; }
            public string TrackingCode { get; set; }
        }
        public class RowCode { public int RowIndex { get; set; } public string TrackingCode { get; set; } }
        public class DetailCode { public long AccountDetailsID { get; set; } public string TrackingCode { get; set; } }

        /// <summary>Tracking code per account details ID, for line reports.</summary>
        public static Dictionary<long, string> CodesByDetail(IEnumerable<long> accountIds)
        {
            var result = new Dictionary<long, string>();
            // Zero IDs and duplicates are dropped before querying.
            var ids = accountIds.Where(i => i != 0).Distinct().ToList();
            if (ids.Count == 0) return result;
            try
            {
                Core.Db.Read(db =>
                {
                    // Only checks that the table exists, without creating it; if it is missing,
                    // the result stays empty.
                    int exists = db.ExecuteQuery<int>(
                        "SELECT CASE WHEN OBJECT_ID(N'dbo.TblPayTracking', N'U') IS NULL THEN 0 ELSE 1 END").FirstOrDefault();
                    if (exists == 0) return 0;
                    // IDs go into the IN list in chunks of 500, so 1,200 IDs give queries of 500,
                    // 500 and 200. Invariant culture keeps the numbers as plain digits in the SQL.
                    for (int start = 0; start < ids.Count; start += 500)
                    {
                        string part = string.Join(",", ids.Skip(start).Take(500).Select(x => x.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray());
                        var rows = db.ExecuteQuery<DetailCode>(
                            "SELECT d.AccountDetailsID, t.TrackingCode FROM dbo.TblPayTracking t JOIN dbo.TblAccountDetails d ON d.AccountID = t.AccountID AND d.RowIndex = t.RowIndex WHERE t.AccountID IN (" + part + ")");
                        // When several rows map to one detail ID, the last row read wins.
                        foreach (DetailCode r in rows) result[r.AccountDetailsID] = r.TrackingCode;
                    }
                    return 0;
                });
            }
            catch (Exception) { }
            return result;
        }

        /// <summary>
        /// Each key heads a list with one bullet per earlier document: the customer, plus the
        /// target name when PayReceiptID is 9; the amount in N0 format with
        /// clsPublic.farsi_Languege_Culture; the date; and the document number, labelled by whether
        /// AccountType is 9. Empty input yields only the opening line and the closing question.
        /// </summary>
        public static string DuplicateMessage(IEnumerable<KeyValuePair<string, List<Previous>>> duplicates)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("این عملیات ممکن است تکراری باشد.");
            foreach (KeyValuePair<string, List<Previous>> kv in duplicates)
            {
                sb.AppendLine();
                sb.AppendLine(kv.Key + " قبلاً ثبت شده است برای:");
                foreach (Previous p in kv.Value)
                {
                    string who = p.CustomerName.Trim();
                    if (p.PayReceiptID == 9 && p.TargetName.Trim().Length > 0) who = who + " (به حساب " + p.TargetName.Trim() + ")";
                    sb.AppendLine("• " + who + "  -  مبلغ " + p.Amount.ToString("N0", clsPublic.farsi_Languege_Culture)
                        + "  -  تاریخ " + p.AccountDate.ToShortDateString() + "  -  سند " + (p.AccountType == 9 ? "پرداخت " : "دریافت ") + p.DocumentNumber);
                }
            }
            sb.AppendLine();
            sb.Append("آیا سند ذخیره شود؟");
            return clsDigits.Convert(sb.ToString());
        }
    }
}
