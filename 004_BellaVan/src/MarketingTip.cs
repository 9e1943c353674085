/*
 * Reads the active marketing tips from SQL Server, creating and seeding their table on first use.
 * Load opens one connection and hands it to EnsureTable before running its SELECT. EnsureTable
 * returns at once when the table already has rows; otherwise it runs the SQL script that
 * ReadScript takes from the assembly's embedded resources. MarketingTip is the row object that
 * Load fills, with Text taken from the TipText column.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace BellaVan
{
    public class MarketingTip
    {
        public int TipID { get; set; }

        public string Topic { get; set; }

        public string Text { get; set; }
    }

    internal static class clsMarketingTip
    {
        private const string ScriptResource = "BellaVan.CodeFirst.Migrations.Sql." +
            "202610120000000_AddMarketingTips.sql";

        public static List<MarketingTip> Load(string connectionString)
        {
            List<MarketingTip> tips = new List<MarketingTip>();
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                con.Open();
                // This must run before the SELECT below, on the same open connection, because that
                // query fails if the table does not exist yet.
                EnsureTable(con);
                const string sql =
                    "SELECT [TipID], [Topic], [TipText] FROM [dbo].[TblMarketingTip] " +
                    "WHERE [IsActive] = 1 ORDER BY [SortOrder], [TipID]";
                using (SqlCommand cmd = new SqlCommand(sql, con))
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    // Rows arrive ordered by SortOrder, with ties broken by TipID. A NULL Topic or
                    // TipText makes GetString throw.
                    while (reader.Read())
                    {
                        tips.Add(new MarketingTip
                        {
                            TipID = reader.GetInt32(0),
                            Topic = reader.GetString(1),
                            Text = reader.GetString(2)
                        });
                    }
                }
            }
            return tips;
        }

        /// <summary>
        /// Runs the embedded script that creates and seeds the table when it is missing
        /// or empty. The batches run inside a transaction that holds an exclusive applock.
        /// </summary>
        private static void EnsureTable(SqlConnection con)
        {
            using (SqlCommand probe = new SqlCommand(
                "SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblMarketingTip]', N'U') IS NOT NULL " +
                "THEN 1 ELSE 0 END", con))
            {
                // Both probes run outside any transaction. The script runs only when the table is
                // missing, or when it exists but has zero rows.
                if ((int)probe.ExecuteScalar() == 1)
                {
                    using (SqlCommand rows = new SqlCommand(
                        "SELECT COUNT(*) FROM [dbo].[TblMarketingTip]", con))
                    {
                        if ((int)rows.ExecuteScalar() > 0)
                            return;
                    }
                }
            }

            using (SqlTransaction tx = con.BeginTransaction())
            {
                // The transaction owns the lock, so the lock is released when the transaction
                // commits or rolls back. A second caller waits up to 30000 ms for it, so
                // concurrent first uses run the script one at a time.
                using (SqlCommand cmd = new SqlCommand(
                    "EXEC sp_getapplock @Resource = N'TblMarketingTipSeed', @LockMode = N'Exclusive', " +
                    "@LockOwner = N'Transaction', @LockTimeout = 30000", con, tx))
                    cmd.ExecuteNonQuery();

                // GO separates batches and is not T-SQL, so the script is split on lines that hold
                // only GO, in any case and with surrounding whitespace. For example, "CREATE TABLE
                // ...\nGO\nINSERT ..." yields two batches. Blank pieces, such as the one after a
                // trailing GO, are skipped below.
                foreach (string batch in Regex.Split(ReadScript(), @"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline))
                {
                    if (batch.Trim().Length == 0)
                        continue;
                    using (SqlCommand cmd = new SqlCommand(batch, con, tx))
                    {
                        cmd.CommandTimeout = 120;
                        cmd.ExecuteNonQuery();
                    }
                }
                // If any batch throws, Commit is never reached, and disposing the transaction
                // rolls back every batch already run.
                tx.Commit();
            }
        }

        private static string ReadScript()
        {
            using (Stream stream = typeof(clsMarketingTip).Assembly.GetManifestResourceStream(ScriptResource))
            {
                // GetManifestResourceStream returns null for an unknown name, so a missing
                // resource is reported explicitly here instead of failing later.
                if (stream == null)
                    throw new InvalidOperationException("Embedded resource not found: " + ScriptResource);
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                    return reader.ReadToEnd();
            }
        }
    }
}
