/*
 * Creates, lists, looks up, revokes and stamps API keys kept in dbo.TblOpenApiKey. Every database
 * call goes through Run, which chooses the connection string and creates the table the first time
 * a connection string is used in this process. Run also keeps the work out of any surrounding
 * transaction. Create generates a random prefix and secret, stores the prefix with a SHA-256 hash
 * of the secret and returns the full token. Find later splits a presented token, loads the row by
 * prefix and compares the hashes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Transactions;

namespace BellaVan.Classes.OpenApi
{
    // کلید API هر شرکت، در همان پایگاه داده خود شرکت ذخیره میشود.
    // فایل جانبی نداریم و پشتیبان/بازگردانی خود شرکت هم کلیدها را در بر میگیرند.
    // toke خام فقط یک بار در لحظهی ساخت به دست میآید و ذخیره نمیشود؛ پایگاه داده فقط چکیده دارد.
    internal sealed class OpenApiKey
    {
        public int Id;
        public string Name;
        public string Prefix;
        public bool Write;
        public string[] Types = new string[0];
        public DateTime CreatedAt;
        public DateTime? LastUsedAt;
        public DateTime? RevokedAt;
        public bool Revoked { get { return this.RevokedAt.HasValue; } }
        public bool Sees(string type)
        {
            // An empty Types list means the key sees every type. Otherwise the match ignores case,
            // so "Invoice" matches "invoice".
            return this.Types.Length == 0 || this.Types.Contains(type, StringComparer.OrdinalIgnoreCase);
        }
    }

    internal static class clsOpenApiKeys
    {
        public const string Prefix = "ihk_";
        /// <summary>
        /// Holds 24 letters without l and o plus 8 digits without 0 and 1, 32 characters in all. So
        /// b &amp; 31 picks one uniformly, and each character carries 5 random bits.
        /// </summary>
        const string Alphabet = "abcdefghijkmnpqrstuvwxyz23456789";

        // جایگزین رشتهی اتصال؛ اگر تنظیم نشده باشد clsPublic.strConnectionString به کار میرود.
        internal static Func<string> ConnectionOverride;

        /// <summary>
        /// The UNIQUE constraint on Prefix means a prefix identifies at most one row, which Find
        /// relies on when it reads a single row.
        /// </summary>
        const string SchemaSql = "\nIF OBJECT_ID(N'dbo.TblOpenApiKey') IS NULL\n    CREATE TABLE dbo.TblOpenApiKey (KeyID int IDENTITY(1,1) NOT NULL PRIMARY KEY, Name nvarchar(80) NOT NULL, Prefix varchar(10) NOT NULL,\n        SecretHash char(64) NOT NULL, CanWrite bit NOT NULL DEFAULT 0, Types nvarchar(400) NOT NULL DEFAULT '', CreatedAt datetime NOT NULL DEFAULT GETDATE(),\n        CreatedBy smallint NOT NULL DEFAULT 0, LastUsedAt datetime NULL, RevokedAt datetime NULL, CONSTRAINT UX_TblOpenApiKey_Prefix UNIQUE (Prefix));";
        const string Select = "SELECT KeyID, Name, Prefix, CanWrite, Types, CreatedAt, LastUsedAt, RevokedAt FROM dbo.TblOpenApiKey";
        /// <summary>
        /// Tracks connection strings whose schema script has already run in this process. A string
        /// is added only after the script succeeds, so a failure is retried on the next call.
        /// </summary>
        static readonly HashSet<string> ensured = new HashSet<string>();

        static void Run(Action<SqlConnection> work)
        {
            string cs = ConnectionOverride != null ? ConnectionOverride() : clsPublic.strConnectionString;
            // Suppress keeps these commands out of any ambient transaction. A key change then
            // commits on its own even if a caller's transaction rolls back.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection con = new SqlConnection(cs))
            {
                con.Open();
                // The schema check runs under the lock, so concurrent first calls wait while only
                // one of them executes the script.
                lock (ensured)
                {
                    if (!ensured.Contains(cs))
                    {
                        using (SqlCommand cmd = new SqlCommand(SchemaSql, con))
                            cmd.ExecuteNonQuery();
                        ensured.Add(cs);
                    }
                }
                work(con);
            }
        }

        /// <summary>
        /// Column ordinals follow the SELECT lists in List and Find. Types is split on commas,
        /// trimmed and stripped of empty entries, so "a, b,," becomes ["a","b"].
        /// </summary>
        static OpenApiKey Map(SqlDataReader r)
        {
            OpenApiKey k = new OpenApiKey();
            k.Id = r.GetInt32(0);
            k.Name = r.GetString(1);
            k.Prefix = r.GetString(2);
            k.Write = r.GetBoolean(3);
            k.Types = r.GetString(4).Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()).ToArray();
            k.CreatedAt = r.GetDateTime(5);
            k.LastUsedAt = r.IsDBNull(6) ? null : (DateTime?)r.GetDateTime(6);
            k.RevokedAt = r.IsDBNull(7) ? null : (DateTime?)r.GetDateTime(7);
            return k;
        }

        public static List<OpenApiKey> List()
        {
            List<OpenApiKey> all = new List<OpenApiKey>();
            Run(c =>
            {
                // Returns the newest keys first, since KeyID is an identity column.
                using (SqlCommand cmd = new SqlCommand("SELECT KeyID, Name, Prefix, CanWrite, Types, CreatedAt, LastUsedAt, RevokedAt FROM dbo.TblOpenApiKey ORDER BY KeyID DESC", c))
                using (SqlDataReader r = cmd.ExecuteReader())
                {
                    while (r.Read())
                        all.Add(Map(r));
                }
            });
            return all;
        }

        public static int ActiveCount()
        {
            // Loads every key and counts those with no RevokedAt.
            return List().Count(k => !k.Revoked);
        }

        static string Token(int length)
        {
            byte[] bytes = new byte[length];
            using (System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            StringBuilder sb = new StringBuilder(length);
            foreach (byte b in bytes)
                sb.Append(Alphabet[b & 31]);
            return sb.ToString();
        }

        static string Hash(string secret)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(secret));
                // BitConverter gives upper-case hex pairs separated by dashes. Removing the dashes
                // leaves 64 characters, which fits the char(64) SecretHash column.
                return BitConverter.ToString(bytes).Replace("-", "");
            }
        }

        // خروجی: toke خام. فقط همین یک بار دیده میشود.
        public static string Create(string name, bool write, string[] types, int maxActive, short byUser)
        {
            name = (name ?? "").Trim();
            if (name.Length == 0)
                throw new InvalidOperationException("نام سیستمی که وصل می\u200Cشود را بنویسید.");
            // The name is truncated to the 80 characters the Name column holds.
            if (name.Length > 80)
                name = name.Substring(0, 80);
            // A maxActive of zero or less means no cap.
            if (maxActive > 0 && ActiveCount() >= maxActive)
                throw new InvalidOperationException("اشتراک API شما برای " + maxActive + " سیستم است؛ کلیدهای بی\u200Cاستفاده را باطل کنید یا سقف را با شرکت افزایش دهید.");
            // Ten characters give 50 random bits and forty give 200. If a prefix ever repeats, the
            // UNIQUE constraint makes the insert throw.
            string prefix = Token(10);
            string secret = Token(40);
            Run(c =>
            {
                using (SqlCommand cmd = new SqlCommand("INSERT dbo.TblOpenApiKey (Name, Prefix, SecretHash, CanWrite, Types, CreatedBy) VALUES (@n, @p, @h, @w, @t, @u)", c))
                {
                    cmd.Parameters.Add("@n", SqlDbType.NVarChar, 80).Value = name;
                    cmd.Parameters.Add("@p", SqlDbType.VarChar, 10).Value = prefix;
                    cmd.Parameters.Add("@h", SqlDbType.Char, 64).Value = Hash(secret);
                    cmd.Parameters.Add("@w", SqlDbType.Bit).Value = write;
                    cmd.Parameters.Add("@t", SqlDbType.NVarChar, 400).Value = string.Join(",", types ?? new string[0]);
                    cmd.Parameters.Add("@u", SqlDbType.SmallInt).Value = byUser;
                    cmd.ExecuteNonQuery();
                }
            });
            // The token is ihk_, prefix, underscore, secret: 4 + 10 + 1 + 40 = 55 characters, the
            // length Find checks for.
            return Prefix + prefix + "_" + secret;
        }

        public static bool Revoke(int id)
        {
            int changed = 0;
            Run(c =>
            {
                // Only a key not yet revoked is changed, so the result is false both for an
                // unknown id and for an id already revoked.
                using (SqlCommand cmd = new SqlCommand("UPDATE dbo.TblOpenApiKey SET RevokedAt = GETDATE() WHERE KeyID = @i AND RevokedAt IS NULL", c))
                {
                    cmd.Parameters.Add("@i", SqlDbType.Int).Value = id;
                    changed = cmd.ExecuteNonQuery();
                }
            });
            return changed > 0;
        }

        public static OpenApiKey Find(string token)
        {
            token = (token ?? "").Trim();
            if (!token.StartsWith(Prefix, StringComparison.Ordinal) || token.Length != Prefix.Length + 10 + 1 + 40)
                return null;
            // The alphabet has no underscore, so a well-formed token splits into exactly two
            // parts.
            string[] parts = token.Substring(Prefix.Length).Split('_');
            if (parts.Length != 2 || parts[0].Length != 10 || parts[1].Length != 40)
                return null;
            OpenApiKey found = null;
            string hash = null;
            Run(c =>
            {
                using (SqlCommand cmd = new SqlCommand("SELECT KeyID, Name, Prefix, CanWrite, Types, CreatedAt, LastUsedAt, RevokedAt, SecretHash FROM dbo.TblOpenApiKey WHERE Prefix = @p", c))
                {
                    cmd.Parameters.Add("@p", SqlDbType.VarChar, 10).Value = parts[0];
                    using (SqlDataReader r = cmd.ExecuteReader())
                    {
                        if (r.Read())
                        {
                            found = Map(r);
                            hash = r.GetString(8);
                        }
                    }
                }
            });
            // مقایسهی زمانثابت؛ اگر کلیدی پیدا نشود با چکیدهی ساختگی مقایسه میشود.
            byte[] given = Encoding.ASCII.GetBytes(Hash(parts[1]));
            byte[] stored = Encoding.ASCII.GetBytes(hash ?? new string('0', 64));
            int difference = given.Length ^ stored.Length;
            for (int i = 0; i < Math.Min(given.Length, stored.Length); i++)
                difference |= given[i] ^ stored[i];
            // A revoked key is still returned when the secret matches; testing Revoked is left to
            // the caller.
            return found != null && difference == 0 ? found : null;
        }

        // هر توکن حداکثر دقیقهای یک بار زمان فعالیتش را مینویسد نه به ازای هر درخواست.
        static readonly Dictionary<int, DateTime> touched = new Dictionary<int, DateTime>();
        public static void Touch(int id)
        {
            lock (touched)
            {
                DateTime lastSeen;
                if (touched.TryGetValue(id, out lastSeen) && (DateTime.UtcNow - lastSeen).TotalSeconds < 60)
                    return;
                // The time is stored before the database write, so a failed write is not retried
                // for that key until a minute has passed. Write failures are swallowed.
                touched[id] = DateTime.UtcNow;
            }
            try
            {
                Run(c =>
                {
                    using (SqlCommand cmd = new SqlCommand("UPDATE dbo.TblOpenApiKey SET LastUsedAt = GETDATE() WHERE KeyID = @i", c))
                    {
                        cmd.Parameters.Add("@i", SqlDbType.Int).Value = id;
                        cmd.ExecuteNonQuery();
                    }
                });
            }
            catch (Exception)
            {
            }
        }
    }
}
