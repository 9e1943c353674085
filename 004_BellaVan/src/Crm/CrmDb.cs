/*
 * Reads and writes the CRM data kept beside the customer table: social networks, customers' social
 * accounts, a per-customer CRM profile and the log of contacts with follow-up dates. Every public
 * method opens its own connection through Open, which first runs EnsureTables. The CRM tables are
 * therefore created, or given the NoOffers column, before any query touches them. Multi-row writes
 * and deletes run in one transaction. Reads map rows into plain objects, using Str so that NULL
 * text becomes "". The helpers P, Str and Clip set the null and length rules that every query
 * shares.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ObvaVo;
using BellaVan;

namespace BellaVan.Crm
{
    /// <summary>
    /// All members are static and share only the ensure-once state, so callers need no instance and
    /// no set-up call before the first query.
    /// </summary>
    public static class CrmDb
    {
        /// <summary>
        /// Raw SQL spliced after WHERE in GetCustomerSummaries. It refers to the customer table
        /// through the alias c, so any query that uses it must give TblCustomer that alias.
        /// </summary>
        public const string PersonFilter = "c.[Recycle] = 0 AND c.[IdentityID] <> 7 " +
                                           "AND c.[CustomerTypeCode] = 1";
        /// <summary>
        /// Fixed list of contact type labels. TblCrmContact.ContactType is free nvarchar(50), and
        /// SaveContact clips it, so nothing in this class checks a saved value against this list.
        /// </summary>
        public static readonly string[] ContactTypes = new string[]
        {
            "تماس تلفنی", "ملاقات حضوری", "پیامک", "ایمیل", "شبکه اجتماعی", "بازدید از محل", "سایر"
        };
        /// <summary>
        /// Starting category labels. PreviousValues("Category") returns only the categories
        /// actually stored, so these labels are not added to that result.
        /// </summary>
        public static readonly string[] DefaultCategories = new string[]
        {
            "ویژه", "عادی", "بالقوه", "غیرفعال"
        };

        /// <summary>
        /// Connection string for which EnsureTables last finished. While it equals
        /// clsPublic.strConnectionString, later opens skip the DDL. A changed connection string
        /// makes the tables get ensured again for the new database.
        /// </summary>
        private static string ensuredFor;
        /// <summary>
        /// Serialises EnsureTables so that two threads opening their first connection do not run
        /// the DDL batches at the same time.
        /// </summary>
        private static readonly object ensureLock = new object();

        /// <summary>
        /// Returns an open connection that the caller owns and must dispose. Because EnsureTables
        /// runs here, no CRM query can reach a database that is missing the tables.
        /// </summary>
        private static SqlConnection Open()
        {
            var con = new SqlConnection(clsPublic.strConnectionString);
            con.Open();
            EnsureTables(con);
            return con;
        }

        /// <summary>
        /// CRM runs against stores whose schema predates it. A missing table is
        /// created on first use (IF NOT EXISTS, so running this against a database
        /// that already has the tables is a no-op).
        /// </summary>
        private static void EnsureTables(SqlConnection con)
        {
            lock (ensureLock)
            {
                // Fast exit after the first success for this connection string. Without it, all
                // five batches would run on every call.
                if (ensuredFor == clsPublic.strConnectionString)
                    return;

                // Creates the network table and seeds the initial networks with SortOrder 1 to 7
                // and their URL prefixes, used by BuildLink. The seed rows are inserted only in
                // the same batch that creates the table.
                const string sql = @"
IF OBJECT_ID(N'[dbo].[TblSocialNetwork]', N'U') IS NULL
BEGIN
    CREATE TABLE [dbo].[TblSocialNetwork](
        [NetworkID] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblSocialNetwork] PRIMARY KEY,
        [Title] nvarchar(100) NOT NULL,
        [UrlPrefix] nvarchar(200) NULL,
        [IsActive] bit NOT NULL CONSTRAINT [DF_TblSocialNetwork_IsActive] DEFAULT (1),
        [SortOrder] int NOT NULL CONSTRAINT [DF_TblSocialNetwork_SortOrder] DEFAULT (0));
    INSERT INTO [dbo].[TblSocialNetwork] ([Title], [UrlPrefix], [SortOrder]) VALUES
        (N'اینستاگرام', N'https://instagram.com/', 1),
        (N'تلگرام', N'https://t.me/', 2),
        (N'واتساپ', N'https://wa.me/', 3),
        (N'ایتا', N'https://eitaa.com/', 4),
        (N'روبیکا', NULL, 5),
        (N'لینکدین', N'https://linkedin.com/in/', 6),
        (N'وب‌سایت', NULL, 7);
END";
                // Customer-to-network accounts, indexed by CustomerID for GetSocial and
                // SaveSocial. No foreign keys are declared to the customer or network tables.
                const string sql2 = @"
IF OBJECT_ID(N'[dbo].[TblCustomerSocial]', N'U') IS NULL
BEGIN
    CREATE TABLE [dbo].[TblCustomerSocial](
        [ID] bigint IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblCustomerSocial] PRIMARY KEY,
        [CustomerID] bigint NOT NULL,
        [NetworkID] int NOT NULL,
        [Account] nvarchar(300) NOT NULL,
        [Note] nvarchar(300) NULL);
    CREATE INDEX [IX_TblCustomerSocial_CustomerID] ON [dbo].[TblCustomerSocial]([CustomerID]);
END";
                // One optional profile row per customer, keyed by CustomerID. The column sizes 50,
                // 100, 200 and 1000 match the Clip limits in SaveProfile.
                const string sql3 = @"
IF OBJECT_ID(N'[dbo].[TblCustomerCrm]', N'U') IS NULL
CREATE TABLE [dbo].[TblCustomerCrm](
    [CustomerID] bigint NOT NULL CONSTRAINT [PK_TblCustomerCrm] PRIMARY KEY,
    [Category] nvarchar(50) NULL,
    [Source] nvarchar(100) NULL,
    [PreferredContact] nvarchar(200) NULL,
    [Notes] nvarchar(1000) NULL)";
                // Contact log. NextDate is the follow-up date and IsDone closes it. The NextDate
                // index serves the open follow-up and due-count queries.
                const string sql4 = @"
IF OBJECT_ID(N'[dbo].[TblCrmContact]', N'U') IS NULL
BEGIN
    CREATE TABLE [dbo].[TblCrmContact](
        [ContactID] bigint IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblCrmContact] PRIMARY KEY,
        [CustomerID] bigint NOT NULL,
        [ContactDate] datetime NOT NULL,
        [ContactType] nvarchar(50) NULL,
        [Subject] nvarchar(200) NULL,
        [Result] nvarchar(1000) NULL,
        [NextDate] datetime NULL,
        [IsDone] bit NOT NULL CONSTRAINT [DF_TblCrmContact_IsDone] DEFAULT (0),
        [UserID] smallint NULL,
        [CreatedAt] datetime NOT NULL CONSTRAINT [DF_TblCrmContact_CreatedAt] DEFAULT (GETDATE()));
    CREATE INDEX [IX_TblCrmContact_CustomerID] ON [dbo].[TblCrmContact]([CustomerID]);
    CREATE INDEX [IX_TblCrmContact_NextDate] ON [dbo].[TblCrmContact]([NextDate]);
END";
                // Runs after sql3 because it alters the table that sql3 may have just created. It
                // adds NoOffers, defaulting to 0, only when the column is absent. sql3 does not
                // create this column, so this step is needed for fresh tables too.
                const string sql5 = @"
IF COL_LENGTH(N'[dbo].[TblCustomerCrm]', N'NoOffers') IS NULL
    ALTER TABLE [dbo].[TblCustomerCrm] ADD [NoOffers] bit NOT NULL CONSTRAINT [DF_TblCustomerCrm_NoOffers] DEFAULT (0)";

                try
                {
                    // Each statement runs as its own batch. A CREATE TABLE followed by CREATE
                    // INDEX must stay inside one IF block, and the blocks cannot be merged with
                    // the column check.
                    foreach (string statement in new[] { sql, sql2, sql3, sql4, sql5 })
                    {
                        using (var command = new SqlCommand(statement, con))
                            command.ExecuteNonQuery();
                    }
                }
                catch (SqlException)
                {
                    // Without CREATE rights the tables may still exist already;
                    // only fail when they are truly missing.
                    using (var command = new SqlCommand(
                        "SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblCrmContact]', N'U') IS NULL THEN 0 ELSE 1 END", con))
                    {
                        // TblCrmContact is the only table probed. If it exists, the error is
                        // swallowed and execution falls through, so the connection string is still
                        // marked as done.
                        if ((int)command.ExecuteScalar() == 0)
                            throw;
                    }
                }
                // Reached on success or on a swallowed error, so EnsureTables is not retried for
                // this connection string.
                ensuredFor = clsPublic.strConnectionString;
            }
        }

        #region Networks

        /// <summary>
        /// Lists networks ordered by SortOrder, with NetworkID breaking ties. With onlyActive
        /// false, inactive networks are included as well.
        /// </summary>
        public static List<SocialNetwork> GetNetworks(bool onlyActive)
        {
            var list = new List<SocialNetwork>();
            using (SqlConnection con = Open())
            using (var command = new SqlCommand(
                "SELECT [NetworkID], [Title], [UrlPrefix], [IsActive], [SortOrder] " +
                "FROM [dbo].[TblSocialNetwork] " + (onlyActive ? "WHERE [IsActive] = 1 " : "") +
                "ORDER BY [SortOrder], [NetworkID]", con))
            using (SqlDataReader rd = command.ExecuteReader())
            {
                while (rd.Read())
                    list.Add(new SocialNetwork
                    {
                        Id = rd.GetInt32(0), Title = Str(rd, 1), UrlPrefix = Str(rd, 2),
                        IsActive = rd.GetBoolean(3), SortOrder = rd.GetInt32(4)
                    });
            }
            return list;
        }

        /// <summary>Returns the error text, or null when saved.</summary>
        public static string SaveNetwork(SocialNetwork network)
        {
            // Clip trims, turns null into "", and cuts the text to the column size. The caller's
            // object is changed in place, so it sees the trimmed values afterwards. The later
            // Length checks rely on the value never being null.
            network.Title = Clip(network.Title, 100);
            network.UrlPrefix = Clip(network.UrlPrefix, 200);
            if (network.Title.Length == 0)
                return "عنوان شبکه اجتماعی را وارد کنید.";

            using (SqlConnection con = Open())
            {
                // Looks for a duplicate title among other rows. For a new network Id is 0, and
                // identity values start at 1, so every existing row is compared.
                using (var dup = new SqlCommand(
                    "SELECT COUNT(*) FROM [dbo].[TblSocialNetwork] WHERE [Title] = @t AND [NetworkID] <> @id", con))
                {
                    dup.Parameters.Add(P("@t", SqlDbType.NVarChar, network.Title, 100));
                    dup.Parameters.Add(P("@id", SqlDbType.Int, network.Id));
                    if ((int)dup.ExecuteScalar() > 0)
                        return "شبکه‌ای با این عنوان قبلاً تعریف شده است.";
                }
                // Id 0 means insert. Any other Id updates that row. An Id with no matching row
                // updates nothing and still returns null.
                if (network.Id == 0)
                {
                    // A new network goes to the end of the list. For example, a highest SortOrder
                    // of 7 gives 8, and an empty table gives ISNULL(NULL, 0) + 1 = 1.
                    using (var order = new SqlCommand(
                        "SELECT ISNULL(MAX([SortOrder]), 0) + 1 FROM [dbo].[TblSocialNetwork]", con))
                        network.SortOrder = (int)order.ExecuteScalar();

                    using (var add = new SqlCommand(
                        "INSERT INTO [dbo].[TblSocialNetwork] ([Title], [UrlPrefix], [IsActive], [SortOrder]) " +
                        "VALUES (@t, @u, @a, @s); SELECT CAST(SCOPE_IDENTITY() AS INT)", con))
                    {
                        add.Parameters.Add(P("@t", SqlDbType.NVarChar, network.Title, 100));
                        // An empty prefix is stored as NULL. BuildLink then returns "" for bare
                        // accounts on this network.
                        add.Parameters.Add(P("@u", SqlDbType.NVarChar,
                            network.UrlPrefix.Length > 0 ? network.UrlPrefix : null, 200));
                        add.Parameters.Add(P("@a", SqlDbType.Bit, network.IsActive));
                        add.Parameters.Add(P("@s", SqlDbType.Int, network.SortOrder));
                        // SCOPE_IDENTITY is read in the same batch, so the caller's object leaves
                        // with its new NetworkID.
                        network.Id = (int)add.ExecuteScalar();
                    }
                }
                else
                {
                    // SortOrder is left out of the update. Order changes only through
                    // SaveNetworkOrder.
                    using (var update = new SqlCommand(
                        "UPDATE [dbo].[TblSocialNetwork] SET [Title] = @t, [UrlPrefix] = @u, [IsActive] = @a " +
                        "WHERE [NetworkID] = @id", con))
                    {
                        update.Parameters.Add(P("@t", SqlDbType.NVarChar, network.Title, 100));
                        update.Parameters.Add(P("@u", SqlDbType.NVarChar,
                            network.UrlPrefix.Length > 0 ? network.UrlPrefix : null, 200));
                        update.Parameters.Add(P("@a", SqlDbType.Bit, network.IsActive));
                        update.Parameters.Add(P("@id", SqlDbType.Int, network.Id));
                        update.ExecuteNonQuery();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Counts customer accounts that reference the network. DeleteNetwork does not consult this
        /// count, and accounts of a deleted network fall out of the inner joins in GetSocial and
        /// GetSocialRows.
        /// </summary>
        public static int NetworkUsage(int networkId)
        {
            using (SqlConnection con = Open())
            using (var command = new SqlCommand(
                "SELECT COUNT(*) FROM [dbo].[TblCustomerSocial] WHERE [NetworkID] = @id", con))
            {
                command.Parameters.Add(P("@id", SqlDbType.Int, networkId));
                return (int)command.ExecuteScalar();
            }
        }

        /// <summary>
        /// The archive call and the delete share one transaction. If either throws, disposing the
        /// uncommitted transaction rolls both back.
        /// </summary>
        public static void DeleteNetwork(int networkId)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction transaction = con.BeginTransaction())
            {
                clsRecycleBin.ArchiveForDelete(con, transaction, "dbo.TblSocialNetwork",
                    "شبکه اجتماعی", "[NetworkID] = @id", new[] { P("@id", SqlDbType.Int, networkId) }, true);
                using (var command = new SqlCommand(
                    "DELETE FROM [dbo].[TblSocialNetwork] WHERE [NetworkID] = @id", con, transaction))
                {
                    // A fresh parameter is built rather than reusing the one handed to the archive
                    // call, since one SqlParameter instance can belong to only one command's
                    // collection.
                    command.Parameters.Add(P("@id", SqlDbType.Int, networkId));
                    command.ExecuteNonQuery();
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Assigns SortOrder from list position, starting at 1. For example, [5, 2] gives network 5
        /// order 1 and network 2 order 2. Networks not in the list keep their old values, and
        /// unknown ids match no row.
        /// </summary>
        public static void SaveNetworkOrder(IList<int> idsInOrder)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction transaction = con.BeginTransaction())
            {
                for (int i = 0; i < idsInOrder.Count; i++)
                {
                    using (var command = new SqlCommand(
                        "UPDATE [dbo].[TblSocialNetwork] SET [SortOrder] = @s WHERE [NetworkID] = @id", con, transaction))
                    {
                        command.Parameters.Add(P("@s", SqlDbType.Int, i + 1));
                        command.Parameters.Add(P("@id", SqlDbType.Int, idsInOrder[i]));
                        command.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
        }

        #endregion

        #region Customer social accounts

        /// <summary>
        /// A customer's accounts, joined to their network for the title and URL prefix. The order
        /// follows the network order, then insertion order.
        /// </summary>
        public static List<CustomerSocial> GetSocial(long customerId)
        {
            var list = new List<CustomerSocial>();
            using (SqlConnection con = Open())
            using (var command = new SqlCommand(
                "SELECT s.[ID], s.[CustomerID], s.[NetworkID], n.[Title], n.[UrlPrefix], s.[Account], s.[Note] " +
                "FROM [dbo].[TblCustomerSocial] s " +
                "INNER JOIN [dbo].[TblSocialNetwork] n ON n.[NetworkID] = s.[NetworkID] " +
                "WHERE s.[CustomerID] = @c ORDER BY n.[SortOrder], s.[ID]", con))
            {
                command.Parameters.Add(P("@c", SqlDbType.BigInt, customerId));
                using (SqlDataReader rd = command.ExecuteReader())
                {
                    while (rd.Read())
                        list.Add(new CustomerSocial
                        {
                            Id = rd.GetInt64(0), CustomerId = rd.GetInt64(1), NetworkId = rd.GetInt32(2),
                            NetworkTitle = Str(rd, 3), UrlPrefix = Str(rd, 4), Account = Str(rd, 5), Note = Str(rd, 6)
                        });
                }
            }
            return list;
        }

        /// <summary>
        /// Replaces the customer's whole account set: it deletes all existing rows, then inserts
        /// the given ones in one transaction. Passing an empty sequence clears every account.
        /// </summary>
        public static void SaveSocial(long customerId, IEnumerable<CustomerSocial> accounts)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction transaction = con.BeginTransaction())
            {
                using (var clear = new SqlCommand(
                    "DELETE FROM [dbo].[TblCustomerSocial] WHERE [CustomerID] = @c", con, transaction))
                {
                    clear.Parameters.Add(P("@c", SqlDbType.BigInt, customerId));
                    clear.ExecuteNonQuery();
                }
                foreach (CustomerSocial account in accounts)
                {
                    string id = Clip(account.Account, 300);
                    // Entries with a blank account or no network chosen are dropped silently
                    // rather than rejected.
                    if (id.Length == 0 || account.NetworkId <= 0)
                        continue;
                    using (var add = new SqlCommand(
                        "INSERT INTO [dbo].[TblCustomerSocial] ([CustomerID], [NetworkID], [Account], [Note]) " +
                        "VALUES (@c, @n, @a, @note)", con, transaction))
                    {
                        add.Parameters.Add(P("@c", SqlDbType.BigInt, customerId));
                        add.Parameters.Add(P("@n", SqlDbType.Int, account.NetworkId));
                        add.Parameters.Add(P("@a", SqlDbType.NVarChar, id, 300));
                        // A blank note is stored as NULL rather than "".
                        add.Parameters.Add(P("@note", SqlDbType.NVarChar,
                            Clip(account.Note, 300).Length > 0 ? Clip(account.Note, 300) : null, 300));
                        add.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Full URL stays untouched; a bare account is prefixed; WhatsApp numbers
        /// are normalised to international digits-only form.
        /// </summary>
        public static string BuildLink(string prefix, string account)
        {
            // Null is treated as empty. Empty gives "" and a full http or https URL is returned as
            // it is, even when no prefix is given.
            account = (account ?? "").Trim();
            if (account.Length == 0)
                return "";
            if (account.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || account.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return account;

            prefix = (prefix ?? "").Trim();
            // Without a prefix, a bare account cannot form a link, so "" is returned. The grid
            // then shows no link for it.
            if (prefix.Length == 0)
                return "";

            // Leading @ signs are stripped, so "@name" with a prefix becomes prefix + "name".
            account = account.TrimStart('@');
            if (prefix.IndexOf("wa.me", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // For a wa.me prefix, Persian or Arabic digits are first made ASCII, then
                // everything but digits is dropped. A leading 0 is replaced by 98. For example,
                // "@0123 45" becomes "012345" and then "9812345".
                string digits = new string(Digits(account).Where(char.IsDigit).ToArray());
                if (digits.StartsWith("0"))
                    digits = "98" + digits.Substring(1);
                account = digits;
            }
            return prefix + account;
        }

        /// <summary>
        /// Converts Extended Arabic-Indic digits (U+06F0 to U+06F9) and Arabic-Indic digits (U+0660
        /// to U+0669) to ASCII 0 to 9 by offset, for example U+06F5 to '5'. Every other character,
        /// and the length, is unchanged. Null gives "".
        /// </summary>
        public static string Digits(string text)
        {
            char[] result = (text ?? "").ToCharArray();
            for (int i = 0; i < result.Length; i++)
            {
                if (result[i] >= '\u06F0' && result[i] <= '\u06F9')
                    result[i] = (char)('0' + (result[i] - '\u06F0'));
                else if (result[i] >= '\u0660' && result[i] <= '\u0669')
                    result[i] = (char)('0' + (result[i] - '\u0660'));
            }
            return new string(result);
        }

        #endregion

        #region Customer profile

        /// <summary>
        /// Never returns null. A customer without a TblCustomerCrm row gets a profile whose text
        /// fields are all "".
        /// </summary>
        public static CrmProfile GetProfile(long customerId)
        {
            using (SqlConnection con = Open())
            using (var command = new SqlCommand(
                "SELECT [Category], [Source], [PreferredContact], [Notes] " +
                "FROM [dbo].[TblCustomerCrm] WHERE [CustomerID] = @c", con))
            {
                command.Parameters.Add(P("@c", SqlDbType.BigInt, customerId));
                using (SqlDataReader rd = command.ExecuteReader())
                {
                    if (rd.Read())
                        return new CrmProfile
                        {
                            CustomerId = customerId, Category = Str(rd, 0), Source = Str(rd, 1),
                            PreferredContact = Str(rd, 2), Notes = Str(rd, 3)
                        };
                }
            }
            return new CrmProfile { CustomerId = customerId, Category = "", Source = "", PreferredContact = "", Notes = "" };
        }

        public static void SaveProfile(CrmProfile profile)
        {
            using (SqlConnection con = Open())
            {
                // An empty profile removes the row instead of storing blanks. When a profile is
                // emptied, its NoOffers value goes with the deleted row.
                if (profile.IsEmpty)
                {
                    using (var clear = new SqlCommand(
                        "DELETE FROM [dbo].[TblCustomerCrm] WHERE [CustomerID] = @c", con))
                    {
                        clear.Parameters.Add(P("@c", SqlDbType.BigInt, profile.CustomerId));
                        clear.ExecuteNonQuery();
                    }
                    return;
                }
                // Update first, and insert only if no row was touched, all in one batch. This
                // gives one row per customer without a separate existence read.
                const string sql =
                    "UPDATE [dbo].[TblCustomerCrm] SET [Category] = @cat, [Source] = @src, " +
                    "[PreferredContact] = @pref, [Notes] = @notes WHERE [CustomerID] = @c; " +
                    "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[TblCustomerCrm] " +
                    "([CustomerID], [Category], [Source], [PreferredContact], [Notes]) " +
                    "VALUES (@c, @cat, @src, @pref, @notes)";
                using (var command = new SqlCommand(sql, con))
                {
                    command.Parameters.Add(P("@c", SqlDbType.BigInt, profile.CustomerId));
                    command.Parameters.Add(P("@cat", SqlDbType.NVarChar, Clip(profile.Category, 50), 50));
                    command.Parameters.Add(P("@src", SqlDbType.NVarChar, Clip(profile.Source, 100), 100));
                    command.Parameters.Add(P("@pref", SqlDbType.NVarChar, Clip(profile.PreferredContact, 200), 200));
                    command.Parameters.Add(P("@notes", SqlDbType.NVarChar, Clip(profile.Notes, 1000), 1000));
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>Distinct non-empty Category/Source values already in use - keeps categories reusable.</summary>
        public static List<string> PreviousValues(string column)
        {
            // The column name is concatenated into the SQL, because identifiers cannot be
            // parameters. Only these two names are accepted, and anything else throws.
            if (column != "Category" && column != "Source")
                throw new ArgumentException("column");

            var list = new List<string>();
            using (SqlConnection con = Open())
            using (var command = new SqlCommand(
                "SELECT DISTINCT [" + column + "] FROM [dbo].[TblCustomerCrm] " +
                "WHERE [" + column + "] IS NOT NULL AND LEN([" + column + "]) > 0 ORDER BY 1", con))
            using (SqlDataReader rd = command.ExecuteReader())
            {
                while (rd.Read())
                    list.Add(rd.GetString(0));
            }
            return list;
        }

        #endregion

        #region Interactions

        /// <summary>
        /// Column indexes here must follow the select list in ContactSelect. Missing customer or
        /// user text becomes "", and a NULL NextDate becomes null.
        /// </summary>
        private static List<CrmContact> ReadContacts(SqlCommand command)
        {
            var list = new List<CrmContact>();
            using (SqlDataReader rd = command.ExecuteReader())
            {
                while (rd.Read())
                    list.Add(new CrmContact
                    {
                        Id = rd.GetInt64(0), CustomerId = rd.GetInt64(1), CustomerName = Str(rd, 2),
                        Date = rd.GetDateTime(3), ContactType = Str(rd, 4), Subject = Str(rd, 5), Result = Str(rd, 6),
                        NextDate = rd.IsDBNull(7) ? (DateTime?)null : rd.GetDateTime(7),
                        IsDone = rd.GetBoolean(8), UserName = Str(rd, 9)
                    });
            }
            return list;
        }

        /// <summary>
        /// One customer's contacts, newest first, with ContactID ordering contacts of the same
        /// date. Contacts of recycled customers are excluded by ContactSelect's join.
        /// </summary>
        public static List<CrmContact> GetContacts(long customerId)
        {
            using (SqlConnection con = Open())
            using (var command = new SqlCommand(ContactSelect + "WHERE k.[CustomerID] = @c ORDER BY k.[ContactDate] DESC, k.[ContactID] DESC", con))
            {
                command.Parameters.Add(P("@c", SqlDbType.BigInt, customerId));
                return ReadContacts(command);
            }
        }

        /// <summary>
        /// Whole-day range with inclusive ends, where a null bound leaves that side open. With from
        /// = day D and to = day E, it matches dates from 00:00 on D up to, but not including, 00:00
        /// on the day after E.
        /// </summary>
        public static List<CrmContact> GetContacts(DateTime? from, DateTime? to)
        {
            using (SqlConnection con = Open())
            using (var command = new SqlCommand(ContactSelect +
                "WHERE (@f IS NULL OR k.[ContactDate] >= @f) AND (@t IS NULL OR k.[ContactDate] < DATEADD(day, 1, @t)) " +
                "ORDER BY k.[ContactDate] DESC, k.[ContactID] DESC", con))
            {
                command.Parameters.Add(P("@f", SqlDbType.DateTime, from.HasValue ? from.Value.Date : (object)null));
                command.Parameters.Add(P("@t", SqlDbType.DateTime, to.HasValue ? to.Value.Date : (object)null));
                return ReadContacts(command);
            }
        }

        /// <summary>
        /// Every follow-up not yet marked done, including overdue ones, with the earliest due date
        /// first.
        /// </summary>
        public static List<CrmContact> GetOpenFollowUps()
        {
            using (SqlConnection con = Open())
            using (var command = new SqlCommand(ContactSelect +
                "WHERE k.[NextDate] IS NOT NULL AND k.[IsDone] = 0 ORDER BY k.[NextDate], k.[ContactID]", con))
                return ReadContacts(command);
        }

        /// <summary>
        /// Id 0 inserts and stores the new identity back in contact.Id. Any other Id updates that
        /// row.
        /// </summary>
        public static void SaveContact(CrmContact contact)
        {
            using (SqlConnection con = Open())
            {
                if (contact.Id == 0)
                {
                    using (var insert = new SqlCommand(
                        "INSERT INTO [dbo].[TblCrmContact] ([CustomerID], [ContactDate], [ContactType], [Subject], " +
                        "[Result], [NextDate], [IsDone], [UserID]) VALUES (@c, @d, @type, @sub, @res, @next, @done, @u); " +
                        "SELECT CAST(SCOPE_IDENTITY() AS BIGINT)", con))
                    {
                        AddContactParameters(insert, contact);
                        // Only an insert records clsPublic.shortUserID. The update below sets
                        // neither UserID nor CustomerID, so the author and customer of an existing
                        // contact stay as first saved.
                        insert.Parameters.Add(P("@u", SqlDbType.SmallInt, clsPublic.shortUserID));
                        contact.Id = (long)insert.ExecuteScalar();
                    }
                    return;
                }
                using (var update = new SqlCommand(
                    "UPDATE [dbo].[TblCrmContact] SET [ContactDate] = @d, [ContactType] = @type, [Subject] = @sub, " +
                    "[Result] = @res, [NextDate] = @next, [IsDone] = @done WHERE [ContactID] = @id", con))
                {
                    AddContactParameters(update, contact);
                    update.Parameters.Add(P("@id", SqlDbType.BigInt, contact.Id));
                    update.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Shared by insert and update. Dates are cut to midnight with .Date, so any time of day is
        /// dropped. Text is trimmed and clipped to the column sizes.
        /// </summary>
        private static void AddContactParameters(SqlCommand cmd, CrmContact c)
        {
            cmd.Parameters.Add(P("@c", SqlDbType.BigInt, c.CustomerId));
            cmd.Parameters.Add(P("@d", SqlDbType.DateTime, c.Date.Date));
            cmd.Parameters.Add(P("@type", SqlDbType.NVarChar, Clip(c.ContactType, 50), 50));
            cmd.Parameters.Add(P("@sub", SqlDbType.NVarChar, Clip(c.Subject, 200), 200));
            cmd.Parameters.Add(P("@res", SqlDbType.NVarChar, Clip(c.Result, 1000), 1000));
            cmd.Parameters.Add(P("@next", SqlDbType.DateTime, c.NextDate.HasValue ? c.NextDate.Value.Date : (object)null));
            cmd.Parameters.Add(P("@done", SqlDbType.Bit, c.IsDone));
        }

        /// <summary>
        /// Closes or reopens a follow-up without touching the other fields. Closed rows drop out of
        /// GetOpenFollowUps and DueFollowUpCount.
        /// </summary>
        public static void SetDone(long contactId, bool done)
        {
            using (SqlConnection con = Open())
            using (var command = new SqlCommand(
                "UPDATE [dbo].[TblCrmContact] SET [IsDone] = @d WHERE [ContactID] = @id", con))
            {
                command.Parameters.Add(P("@d", SqlDbType.Bit, done));
                command.Parameters.Add(P("@id", SqlDbType.BigInt, contactId));
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Same archive-then-delete pattern in one transaction as DeleteNetwork.
        /// </summary>
        public static void DeleteContact(long contactId)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction transaction = con.BeginTransaction())
            {
                clsRecycleBin.ArchiveForDelete(con, transaction, "dbo.TblCrmContact",
                    "ارتباط با مشتری", "[ContactID] = @id", new[] { P("@id", SqlDbType.BigInt, contactId) }, true);
                using (var command = new SqlCommand(
                    "DELETE FROM [dbo].[TblCrmContact] WHERE [ContactID] = @id", con, transaction))
                {
                    command.Parameters.Add(P("@id", SqlDbType.BigInt, contactId));
                    command.ExecuteNonQuery();
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Sales offer contacts are recognised by this Subject prefix.
        /// </summary>
        public const string OfferSubject = "پیشنهاد فروش: ";

        /// <summary>
        /// One customer's offer-related facts, merged from the CRM profile table and the offer
        /// contacts by GetOfferFacts.
        /// </summary>
        public class OfferFacts
        {
            public long CustomerId { get; set; }
            public string PreferredContact { get; set; }
            public bool NoOffers { get; set; }
            public DateTime? LastOffer { get; set; }
        }

        /// <summary>
        /// With customerId null it covers all customers, otherwise only that one. The result holds
        /// each customer that has a profile row or at least one offer contact. A customer with
        /// neither is absent rather than returned with default values.
        /// </summary>
        public static List<OfferFacts> GetOfferFacts(long? customerId)
        {
            var map = new Dictionary<long, OfferFacts>();
            // Get-or-create by customer id, so the two queries below can fill the same object in
            // either order. A customer seen only in the contact query keeps PreferredContact ""
            // and NoOffers false.
            Func<long, OfferFacts> at = delegate(long id)
            {
                OfferFacts fact;
                if (!map.TryGetValue(id, out fact))
                    map[id] = fact = new OfferFacts { CustomerId = id, PreferredContact = "" };
                return fact;
            };

            // The same clause and @c parameter are appended to both queries. WHERE 1 = 1 lets the
            // clause begin with AND.
            string customerClause = customerId.HasValue ? " AND [CustomerID] = @c" : "";
            using (SqlConnection con = Open())
            {
                using (SqlCommand command = new SqlCommand(
                    "SELECT [CustomerID], [PreferredContact], [NoOffers] FROM [dbo].[TblCustomerCrm]" +
                    " WHERE 1 = 1" + customerClause, con))
                {
                    if (customerId.HasValue)
                        command.Parameters.Add(P("@c", SqlDbType.BigInt, customerId.Value));
                    using (SqlDataReader rd = command.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            var fact = at(rd.GetInt64(0));
                            fact.PreferredContact = Str(rd, 1);
                            // A NULL is read as false, as well as the column default of 0.
                            fact.NoOffers = !rd.IsDBNull(2) && rd.GetBoolean(2);
                        }
                    }
                }
                using (SqlCommand command = new SqlCommand(
                    "SELECT [CustomerID], MAX([ContactDate]) FROM [dbo].[TblCrmContact]" +
                    " WHERE [Subject] LIKE @s" + customerClause + " GROUP BY [CustomerID]", con))
                {
                    if (customerId.HasValue)
                        command.Parameters.Add(P("@c", SqlDbType.BigInt, customerId.Value));
                    // The prefix is trimmed before % is appended, so subjects that start with the
                    // prefix text match with or without its trailing space. LastOffer is the
                    // latest such ContactDate per customer.
                    command.Parameters.Add(P("@s", SqlDbType.NVarChar, OfferSubject.Trim() + "%", 200));
                    using (SqlDataReader rd = command.ExecuteReader())
                    {
                        while (rd.Read())
                            at(rd.GetInt64(0)).LastOffer = rd.GetDateTime(1);
                    }
                }
            }
            return map.Values.ToList();
        }

        /// <summary>
        /// Upsert of the flag alone. A newly inserted row leaves the other profile columns NULL,
        /// which GetProfile reads back as "".
        /// </summary>
        public static void SetNoOffers(long customerId, bool noOffers)
        {
            using (SqlConnection con = Open())
            using (var command = new SqlCommand(
                "IF EXISTS (SELECT 1 FROM [dbo].[TblCustomerCrm] WHERE [CustomerID] = @c)" +
                " UPDATE [dbo].[TblCustomerCrm] SET [NoOffers] = @n WHERE [CustomerID] = @c" +
                " ELSE INSERT INTO [dbo].[TblCustomerCrm] ([CustomerID], [NoOffers]) VALUES (@c, @n)", con))
            {
                command.Parameters.Add(P("@c", SqlDbType.BigInt, customerId));
                command.Parameters.Add(P("@n", SqlDbType.Bit, noOffers));
                command.ExecuteNonQuery();
            }
        }

        #endregion

        #region Lists

        /// <summary>Flattened people + their CRM profile + contact summary for the grid.</summary>
        public class CustomerSummary
        {
            public long CustomerId { get; set; }
            public long Code { get; set; }
            public string Name { get; set; }
            public string Mobile { get; set; }
            public string Tel { get; set; }
            public string Category { get; set; }
            public string Source { get; set; }
            public int ContactCount { get; set; }
            public DateTime? LastContact { get; set; }
            public DateTime? NextFollowUp { get; set; }
            public int SocialCount { get; set; }
            public DateTime? BirthDay { get; set; }
            public DateTime? MarriageDay { get; set; }
        }

        /// <summary>
        /// One row per customer passing PersonFilter, ordered by name. The LEFT JOIN keeps
        /// customers without a profile, and their Category and Source become "". The subqueries
        /// give 0 counts and null dates when a customer has no contacts or accounts.
        /// </summary>
        public static List<CustomerSummary> GetCustomerSummaries()
        {
            var list = new List<CustomerSummary>();
            using (SqlConnection con = Open())
            using (var command = new SqlCommand(
                "SELECT c.[CustomerID], c.[CustomerCod], c.[CustomerName], c.[CustomerMob], c.[CustomerTel], " +
                " p.[Category], p.[Source], " +
                " (SELECT COUNT(*) FROM [dbo].[TblCrmContact] k WHERE k.[CustomerID] = c.[CustomerID]), " +
                " (SELECT MAX(k.[ContactDate]) FROM [dbo].[TblCrmContact] k WHERE k.[CustomerID] = c.[CustomerID]), " +
                " (SELECT MIN(k.[NextDate]) FROM [dbo].[TblCrmContact] k WHERE k.[CustomerID] = c.[CustomerID] AND k.[NextDate] IS NOT NULL AND k.[IsDone] = 0), " +
                " (SELECT COUNT(*) FROM [dbo].[TblCustomerSocial] s WHERE s.[CustomerID] = c.[CustomerID]), " +
                " c.[BirthDay], c.[DateOfMarried] " +
                "FROM [dbo].[TblCustomer] c LEFT JOIN [dbo].[TblCustomerCrm] p ON p.[CustomerID] = c.[CustomerID] " +
                "WHERE " + PersonFilter + " ORDER BY c.[CustomerName]", con))
            using (SqlDataReader rd = command.ExecuteReader())
            {
                while (rd.Read())
                    list.Add(new CustomerSummary
                    {
                        CustomerId = rd.GetInt64(0), Code = rd.GetInt64(1), Name = Str(rd, 2),
                        Mobile = Str(rd, 3), Tel = Str(rd, 4), Category = Str(rd, 5), Source = Str(rd, 6),
                        ContactCount = rd.GetInt32(7),
                        LastContact = rd.IsDBNull(8) ? (DateTime?)null : rd.GetDateTime(8),
                        NextFollowUp = rd.IsDBNull(9) ? (DateTime?)null : rd.GetDateTime(9),
                        SocialCount = rd.GetInt32(10),
                        BirthDay = rd.IsDBNull(11) ? (DateTime?)null : rd.GetDateTime(11),
                        MarriageDay = rd.IsDBNull(12) ? (DateTime?)null : rd.GetDateTime(12)
                    });
            }
            return list;
        }

        public class SocialRow
        {
            public long CustomerId { get; set; }
            public long Code { get; set; }
            public string Name { get; set; }
            public string Mobile { get; set; }
            public string Network { get; set; }
            public int NetworkId { get; set; }
            /// <summary>Account is often left-to-right (Latin handles, phone numbers) and Telerik's grid would right-align it without this.</summary>
            public string Account { get; set; }
            /// <summary>
            /// Wraps Account in the Unicode left-to-right embedding and pop directional formatting
            /// marks. The value therefore carries two invisible characters, and Account rather than
            /// this property holds the stored text.
            /// </summary>
            public string AccountDisplay { get { return "\u202A" + Account + "\u202C"; } }
            public string Link { get; set; }
            public string Note { get; set; }
        }

        /// <summary>
        /// Every social account of a non-recycled customer, with its ready-made link. This list
        /// filters only on Recycle, not on the wider PersonFilter used by GetCustomerSummaries.
        /// </summary>
        public static List<SocialRow> GetSocialRows()
        {
            var list = new List<SocialRow>();
            using (SqlConnection con = Open())
            using (var command = new SqlCommand(
                "SELECT c.[CustomerID], c.[CustomerCod], c.[CustomerName], c.[CustomerMob], " +
                " n.[NetworkID], n.[Title], n.[UrlPrefix], s.[Account], s.[Note] " +
                "FROM [dbo].[TblCustomerSocial] s " +
                "INNER JOIN [dbo].[TblSocialNetwork] n ON n.[NetworkID] = s.[NetworkID] " +
                "INNER JOIN [dbo].[TblCustomer] c ON c.[CustomerID] = s.[CustomerID] " +
                "WHERE c.[Recycle] = 0 ORDER BY c.[CustomerName], n.[SortOrder], s.[ID]", con))
            using (SqlDataReader rd = command.ExecuteReader())
            {
                while (rd.Read())
                    list.Add(new SocialRow
                    {
                        CustomerId = rd.GetInt64(0), Code = rd.GetInt64(1), Name = Str(rd, 2), Mobile = Str(rd, 3),
                        NetworkId = rd.GetInt32(4), Network = Str(rd, 5), Account = Str(rd, 7),
                        Link = BuildLink(Str(rd, 6), Str(rd, 7)), Note = Str(rd, 8)
                    });
            }
            return list;
        }

        /// <summary>
        /// Counts open follow-ups due on or before the given day, overdue ones included. The time
        /// of today is ignored, since the cutoff is midnight of the next day.
        /// </summary>
        public static int DueFollowUpCount(DateTime today)
        {
            using (SqlConnection con = Open())
            using (var command = new SqlCommand(
                "SELECT COUNT(*) FROM [dbo].[TblCrmContact] k " +
                "INNER JOIN [dbo].[TblCustomer] c ON c.[CustomerID] = k.[CustomerID] AND c.[Recycle] = 0 " +
                "WHERE k.[NextDate] IS NOT NULL AND k.[IsDone] = 0 AND k.[NextDate] < DATEADD(day, 1, @t)", con))
            {
                command.Parameters.Add(P("@t", SqlDbType.DateTime, today.Date));
                return (int)command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Shared head of every contact query. Callers append their own WHERE and ORDER BY, which
        /// is why it ends with a space. The inner join hides contacts of recycled customers, and
        /// the left join keeps contacts with no matching user.
        /// </summary>
        private const string ContactSelect =
            "SELECT k.[ContactID], k.[CustomerID], c.[CustomerName], k.[ContactDate], k.[ContactType], " +
            " k.[Subject], k.[Result], k.[NextDate], k.[IsDone], u.[UserName] " +
            "FROM [dbo].[TblCrmContact] k " +
            "INNER JOIN [dbo].[TblCustomer] c ON c.[CustomerID] = k.[CustomerID] AND c.[Recycle] = 0 " +
            "LEFT JOIN [dbo].[TblUser] u ON u.[UserID] = k.[UserID] ";

        #endregion

        #region Helpers

        /// <summary>
        /// A size of 0 leaves the parameter unsized, which suits non-text types. A null value
        /// becomes DBNull.Value, so callers can pass null for SQL NULL.
        /// </summary>
        private static SqlParameter P(string name, SqlDbType type, object value, int size = 0)
        {
            var p = size > 0 ? new SqlParameter(name, type, size) : new SqlParameter(name, type);
            p.Value = value ?? DBNull.Value;
            return p;
        }

        /// <summary>
        /// A NULL column becomes "". Only text columns may be read this way, since GetString does
        /// not convert other types.
        /// </summary>
        private static string Str(SqlDataReader rd, int i)
        {
            return rd.IsDBNull(i) ? "" : rd.GetString(i);
        }

        /// <summary>
        /// Trims, then truncates to max characters. For example, "  abcd " with max 3 becomes
        /// "abc", and null becomes "".
        /// </summary>
        private static string Clip(string text, int max)
        {
            text = (text ?? "").Trim();
            return text.Length <= max ? text : text.Substring(0, max);
        }

        #endregion
    }
}
