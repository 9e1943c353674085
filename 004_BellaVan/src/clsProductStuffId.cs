/*
 * Stores and reads a 13-digit product identifier in the TblMoadianProduct table, keyed by
 * ProductID. Every database method goes through Run, which opens its own connection, creates the
 * table the first time each connection string is seen, and then runs the caller's query. Clean
 * only validates text and does not touch the database. Get, All, OtherProducts and Set log any
 * exception and return an empty result instead of throwing. Set shares each row with a UnitCode
 * column, so clearing an identifier removes the row only when UnitCode is also empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;

namespace BellaVan
{
    /// <summary>
    /// شناسه یکتای کالا (StuffID) — جدول TblMoadianProduct.
    /// </summary>
    internal static class clsProductStuffId
    {
        /// <summary>
        /// Opens a new connection for each call, runs the table-existence check at most once per
        /// connection string, then passes the open connection to work.
        /// </summary>
        private static void Run(System.Action<System.Data.SqlClient.SqlConnection> work)
        {
            // Suppressing the ambient transaction keeps the CREATE TABLE and the work out of any
            // TransactionScope the caller has open.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection conn = new SqlConnection(clsPublic.strConnectionString))
            {
                conn.Open();
                lock (ensured)
                {
                    if (!ensured.Contains(clsPublic.strConnectionString ?? ""))
                    {
                        using (SqlCommand cmd = new SqlCommand(
                            "IF OBJECT_ID(N'dbo.TblMoadianProduct', N'U') IS NULL CREATE TABLE dbo.TblMoadianProduct (ProductID BIGINT NOT NULL CONSTRAINT PK_TblMoadianProduct PRIMARY KEY, StuffID NVARCHAR(13) NOT NULL, UnitCode NVARCHAR(10) NOT NULL)", conn))
                        {
                            cmd.ExecuteNonQuery();
                        }
                        // The key is recorded only after CREATE succeeds, so a failed attempt is
                        // retried on the next call. A null connection string is stored as "".
                        ensured.Add(clsPublic.strConnectionString ?? "");
                    }
                }
                work(conn);
            }
        }

        /// <summary>
        /// نرمال‌سازی شناسه یکتای کالا (StuffID): حذف فاصله و تبدیل ارقام فارسی.
        /// اگر شناسه دقیقا ۱۳ رقم نباشد خطا برمی‌گردد.
        /// </summary>
        public static string Clean(string text, out string error)
        {
            error = null;
            // Trims the text, removes every space and converts the digits with LatinDigits. For
            // example, "1234 5678 90123" becomes "1234567890123", which is accepted.
            string s = BellaVan.Classes.PdfInvoice.clsPdfText.LatinDigits((text ?? "").Trim().Replace(" ", ""));
            // Blank input returns null with error left null, meaning no identifier. Invalid input
            // also returns null, but sets error.
            if (s.Length == 0)
                return null;
            if (s.Length != 13 || !s.All(char.IsDigit))
            {
                error = "شناسه یکتای کالا باید دقیقا ۱۳ رقم باشد (مثل ۲۷۱۰۰۰۰۰۰۰۰۰۱۱).";
                return null;
            }
            return s;
        }

        /// <summary>
        /// Returns "" when no row exists, when StuffID is NULL, or when the query fails and is
        /// logged.
        /// </summary>
        public static string Get(long productId)
        {
            string result = "";
            try
            {
                Run(conn =>
                {
                    using (SqlCommand cmd = new SqlCommand("SELECT StuffID FROM dbo.TblMoadianProduct WHERE ProductID = @p", conn))
                    {
                        cmd.Parameters.Add("@p", System.Data.SqlDbType.BigInt).Value = productId;
                        object v = cmd.ExecuteScalar();
                        result = (v == null || v == DBNull.Value) ? "" : Convert.ToString(v).Trim();
                    }
                });
            }
            catch (System.Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن شناسه یکتای کالا");
            }
            return result;
        }

        /// <summary>نگاشت همهٔ کالاهایی که شناسه یکتا دارند: ProductID ← شناسه.</summary>
        public static System.Collections.Generic.Dictionary<long, string> All()
        {
            // Rows with an empty StuffID are skipped. ProductID is the primary key, so each key is
            // assigned once.
            var map = new System.Collections.Generic.Dictionary<long, string>();
            try
            {
                Run(conn =>
                {
                    using (SqlCommand cmd = new SqlCommand("SELECT ProductID, StuffID FROM dbo.TblMoadianProduct WHERE StuffID <> N''", conn))
                    using (SqlDataReader r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                            map[r.GetInt64(0)] = (r.IsDBNull(1) ? "" : r.GetString(1)).Trim();
                    }
                });
            }
            catch (System.Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن شناسه یکتای کالاها");
            }
            return map;
        }

        /// <summary>
        /// نام کالاهای فعال دیگری که همین شناسه یکتا را دارند (حداکثر ۵ مورد).
        /// </summary>
        public static List<string> OtherProducts(string stuffId, long exceptProductId)
        {
            var names = new List<string>();
            // An empty identifier returns an empty list without opening a connection.
            if (string.IsNullOrEmpty(stuffId)) return names;
            try
            {
                Run(conn =>
                {
                    using (SqlCommand cmd = new SqlCommand(
                        "SELECT TOP 5 p.ProductName FROM dbo.TblMoadianProduct m"
                        + " JOIN dbo.TblProduct p ON p.ProductID = m.ProductID"
                        + " WHERE m.StuffID = @s AND m.ProductID <> @p AND p.Recycle = 1", conn))
                    {
                        cmd.Parameters.Add("@s", SqlDbType.NVarChar, 13).Value = stuffId;
                        cmd.Parameters.Add("@p", SqlDbType.BigInt).Value = exceptProductId;
                        using (SqlDataReader r = cmd.ExecuteReader())
                            while (r.Read()) names.Add((r.GetString(0) ?? "").Trim());
                    }
                });
            }
            catch (System.Exception ex)
            {
                clsErrorLog.Write(ex, "کالاهای هم‌شناسه");
            }
            return names;
        }

        public static void Set(long productId, string stuffId)
        {
            // Ids of zero or below are ignored without logging.
            if (productId <= 0) return;
            try
            {
                Run(conn =>
                {
                    // To clear, StuffID is blanked and the row is deleted only if UnitCode is also
                    // empty. To set, an UPDATE runs first, and when @@ROWCOUNT is 0 a new row is
                    // inserted with an empty UnitCode.
                    using (SqlCommand cmd = new SqlCommand(string.IsNullOrEmpty(stuffId)
                        ? "UPDATE dbo.TblMoadianProduct SET StuffID = N'' WHERE ProductID = @p; DELETE FROM dbo.TblMoadianProduct WHERE ProductID = @p AND StuffID = N'' AND UnitCode = N''"
                        : "UPDATE dbo.TblMoadianProduct SET StuffID = @s WHERE ProductID = @p; IF @@ROWCOUNT = 0 INSERT INTO dbo.TblMoadianProduct (ProductID, StuffID, UnitCode) VALUES (@p, @s, N'')", conn))
                    {
                        cmd.Parameters.Add("@p", System.Data.SqlDbType.BigInt).Value = productId;
                        // The clearing statement never references @s, but the parameter is still
                        // supplied.
                        cmd.Parameters.Add("@s", System.Data.SqlDbType.NVarChar, 13).Value = stuffId ?? "";
                        cmd.ExecuteNonQuery();
                    }
                });
            }
            catch (System.Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره‌ی شناسه یکتای کالا");
            }
        }

        /// <summary>
        /// Connection strings whose table has already been checked. It is shared by all threads and
        /// accessed only under the lock in Run.
        /// </summary>
        private static readonly HashSet<string> ensured = new HashSet<string>();
    }
}
