/*
 * Stores and reads a per-party mapping from normalized invoice line text to a product ID in the
 * SQL Server table dbo.TblPdfAlias, creating that table and its index the first time a connection
 * string is used. KeyOf builds the key used both when storing and when looking up. Learn upserts
 * one row per key and party, counting repeated confirmations in Hits. Load reads every row and
 * splits the best product per key into the given party's own memory and the best choice among
 * other parties. Both methods catch database errors and log them, so callers get an empty memory
 * or a dropped lesson rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;

namespace BellaVan.Classes.PdfInvoice
{
    /// <summary>
    /// یادگیری نام کالا در هر فاکتور PDF، بر اساس طرف حساب. نام روی فاکتورهای متفاوت ممکن است یکی باشد،
    /// ولی کالا طرف مقابل دارد؛ پس کلید اصلی همیشه ترکیب نام + طرف حساب است.
    /// </summary>
    internal static class clsPdfAlias
    {
        /// <summary>
        /// Connection strings for which the create-if-missing script has already succeeded in this
        /// process; it is only read or changed under the lock in Run.
        /// </summary>
        static readonly HashSet<string> ensured = new HashSet<string>();

        /// <summary>
        /// Converts digits to Latin, applies clsPdfText.Key and lower-cases invariantly; null
        /// becomes an empty key. Learn and every lookup in clsPdfInvoiceMatch key through this
        /// method, so changing it leaves already stored keys unreachable.
        /// </summary>
        public static string KeyOf(string text)
        {
            return clsPdfText.Key(clsPdfText.LatinDigits(text ?? "")).ToLowerInvariant();
        }

        static void Run(Action<SqlConnection> work)
        {
            // Suppress keeps this connection out of any ambient transaction, so the alias read or
            // write and the table creation commit on their own and are not rolled back with the
            // caller's work.
            using (TransactionScope scope = new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection cn = new SqlConnection(clsPublic.strConnectionString))
            {
                cn.Open();
                // The table and index are ensured before work runs, so the first query never meets
                // a missing table. The string is added only after ExecuteNonQuery returns, so a
                // failed create is retried on the next call.
                lock (ensured)
                    if (!ensured.Contains(clsPublic.strConnectionString ?? ""))
                    using (SqlCommand create = new SqlCommand(
                        "IF OBJECT_ID(N'dbo.TblPdfAlias', N'U') IS NULL CREATE TABLE dbo.TblPdfAlias (" +
                        "AliasID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblPdfAlias PRIMARY KEY, PartyID BIGINT NOT NULL, " +
                        "TextKey NVARCHAR(300) NOT NULL, SampleText NVARCHAR(300) NULL, ProductID BIGINT NOT NULL, Hits INT NOT NULL, LastUsed DATETIME NOT NULL); " +
                        "IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_TblPdfAlias_Key') " +
                        "CREATE INDEX IX_TblPdfAlias_Key ON dbo.TblPdfAlias (TextKey, PartyID)", cn)) { create.ExecuteNonQuery(); ensured.Add(clsPublic.strConnectionString ?? ""); }
                // The connection is disposed as soon as work returns, so the delegate must not
                // keep it.
                work(cn);
            }
        }

        /// <summary>
        /// ترجیحاً حافظه همان طرف حساب. اگر همان برچسب قبلاً برای طرف دیگر یاد گرفته شده باشد،
        /// جدا خوانده می‌شود تا پیشنهاد مستقیم تولید نکند و کاربر انتخاب تأییدی ببیند.
        /// </summary>
        public static Memory Load(long partyId)
        {
            // Keyed by TextKey, with one entry per party row that learned this key.
            Dictionary<string, List<Entry>> all = new Dictionary<string, List<Entry>>();
            try
            {
                Run(delegate(SqlConnection cn)
                {
                    using (SqlCommand cmd = new SqlCommand("SELECT TextKey, PartyID, ProductID, Hits FROM dbo.TblPdfAlias", cn))
                    using (SqlDataReader rd = cmd.ExecuteReader())
                        while (rd.Read())
                        {
                            string key = rd.GetString(0);
                            List<Entry> list;
                            if (!all.TryGetValue(key, out list)) all[key] = list = new List<Entry>();
                            list.Add(new Entry { Party = rd.GetInt64(1), Product = rd.GetInt64(2), Hits = rd.GetInt32(3) });
                        }
                });
            }
            catch (Exception ex)
            {
                // After a failure the memory holds whatever was read so far, possibly nothing, and
                // matching falls back to codes and names.
                clsErrorLog.Write(ex, "خواندن حافظه‌ی یادگیری ورود فاکتور از PDF");
            }
            Memory best = new Memory();
            foreach (KeyValuePair<string, List<Entry>> pair in all)
            {
                // The highest-Hits entry for this party goes into Own. When hits are tied, the row
                // read first wins because OrderByDescending is stable. A partyId of 0 or less
                // leaves Own empty.
                Entry own = partyId > 0 ? pair.Value.Where(e => e.Party == partyId).OrderByDescending(e => e.Hits).FirstOrDefault() : null;
                if (own != null) best.Own[pair.Key] = own.Product;
                // Others takes the best entry of every other party, or of all parties when there
                // is no party. Example: key k has party 5 mapped to product 10 with 3 hits and
                // party 7 mapped to product 11 with 8 hits. Load(5) gives Own[k]=10 and
                // Others[k]=11, while Load(0) gives only Others[k]=11.
                Entry other = pair.Value.Where(e => e.Party != partyId || partyId <= 0).OrderByDescending(e => e.Hits).FirstOrDefault();
                if (other != null) best.Others[pair.Key] = other.Product;
            }
            return best;
        }

        public static void Learn(long partyId, string text, long productId)
        {
            string key = KeyOf(text);
            // Keys shorter than 2 characters and non-positive product IDs are ignored. partyId is
            // not checked, so 0 is stored as a party of its own.
            if (key.Length < 2 || productId <= 0) return;
            try
            {
                Run(delegate(SqlConnection cn)
                {
                    // The row is updated first and inserted only if no row matched. Hits grows
                    // only when the same product is confirmed again. Switching to another product
                    // resets Hits to 1, so a single correction replaces an old mapping for this
                    // party.
                    using (SqlCommand cmd = new SqlCommand(
                        "UPDATE dbo.TblPdfAlias SET ProductID = @p, Hits = CASE WHEN ProductID = @p THEN Hits + 1 ELSE 1 END, LastUsed = GETDATE(), SampleText = @s WHERE TextKey = @k AND PartyID = @party; IF @@ROWCOUNT = 0 INSERT INTO dbo.TblPdfAlias (PartyID, TextKey, SampleText, ProductID, Hits, LastUsed) VALUES (@party, @k, @s, @p, 1, GETDATE())", cn))
                    {
                        cmd.Parameters.Add("@party", System.Data.SqlDbType.BigInt).Value = partyId;
                        // Both the key and the sample are cut to 300 characters to fit the
                        // NVARCHAR(300) columns.
                        cmd.Parameters.Add("@k", System.Data.SqlDbType.NVarChar, 300).Value = key.Length > 300 ? key.Substring(0, 300) : key;
                        string sample = (text ?? "").Trim();
                        cmd.Parameters.Add("@s", System.Data.SqlDbType.NVarChar, 300).Value = sample.Length > 300 ? sample.Substring(0, 300) : sample;
                        cmd.Parameters.Add("@p", System.Data.SqlDbType.BigInt).Value = productId;
                        cmd.ExecuteNonQuery();
                    }
                });
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "ذخیره‌ی یادگیری ورود فاکتور از PDF");
            }
        }

        sealed class Entry { public long Party; public long Product; public int Hits; }
        /// <summary>
        /// Own and Others both map a key to a product ID, and one key can appear in both.
        /// </summary>
        public sealed class Memory
        {
            public Dictionary<string, long> Own = new Dictionary<string, long>();
            public Dictionary<string, long> Others = new Dictionary<string, long>();
        }
    }
}
