/*
 * Decides which forms, buttons, menu items and accounts the logged-in user may use, and keeps
 * these grants per user and per role in two SQL tables that it creates on first use. Admin screens
 * call the role and user methods, which replace rule rows and then clear the cached profile.
 * Runtime checks go through a per-user profile cached for two minutes and a catalog of keys, which
 * is built once from a fixed tree, form and control maps, and reflection over the assembly's
 * forms. Install hooks Application.Idle so each newly opened form is checked once, closed if
 * denied, and has its grids wired to hide cost columns. CheckChangeSet refuses pending LINQ to SQL
 * inserts and updates that touch an account the user may not use. A user's own key entry wins over
 * the role's entry, and a key found in neither is denied once the user is restricted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Transactions;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;
using UI = Telerik.WinControls.UI;

namespace BellaVan
{
    /// <summary>
    /// دسترسی کاربران به فرم‌ها، دکمه‌ها و حساب‌ها.
    ///
    /// کاربر اصلی همیشه دسترسی کامل دارد. برای بقیه فقط مواردی باز است که روی آن‌ها تیک خورده
    /// (از دسترسی خود کاربر یا از نقش او).
    ///
    /// اگر کاربری هیچ دسترسی ندارد (تیکی ندارد و نقشی هم ندارد) همه چیز مثل گذشته باز است.
    /// </summary>
    internal static class clsAccess
    {
        // ------------------------------------------------------------ schema

        private const byte OwnerUser = 1;
        /// <summary>
        /// OwnerType 2 marks role rows (OwnerID is the RoleID) and 1 marks user rows (OwnerID is
        /// the user id). DeleteRole's SQL uses these two numbers as literals, so the constants and
        /// that SQL have to agree.
        /// </summary>
        private const byte OwnerRole = 2;

        /// <summary>کاربری که دسترسی‌اش ذخیره شده اینجا علامت می‌خورد و محدود می‌شود.</summary>
        private const string KeyConfigured = "@configured";
        /// <summary>
        /// These '@' keys share the rule table with ordinary grants, but ReadRules turns them into
        /// AccessRules flags instead of Keys entries. WriteRules adds them only for user owners, so
        /// role rows never carry them.
        /// </summary>
        private const string KeyManager = "@manager";
        private const string KeyDisabled = "@disabled";
        private const string KeyNoMobile = "@nomobile";
        private const string KeyRolePrefix = "@role:";
        /// <summary>
        /// Holds AccessRules.AccountsAllowOnly: true makes the account list a whitelist and false a
        /// blacklist, as UseAccount applies them. It is saved only when the user has at least one
        /// account row.
        /// </summary>
        private const string KeyAccountsAllowOnly = "@accounts.allowonly";
        /// <summary>
        /// Each listed account is one row made of this prefix and the customer id, for example
        /// "acc:1234". ReadRules parses the number back and does not look at the Allowed bit of
        /// these rows.
        /// </summary>
        private const string KeyAccountPrefix = "acc:";

        /// <summary>
        /// Connection string for which the tables were last checked. EnsureTables returns at once
        /// while it still matches, so the existence check runs once per connection string rather
        /// than on every Open.
        /// </summary>
        private static string ensuredFor;

        /// <summary>
        /// Serialises EnsureTables, so two threads cannot both see a fresh database and both seed
        /// the default roles.
        /// </summary>
        private static readonly object ensureLock = new object();

        /// <summary>
        /// Cached profile of the current user, guarded by profileLock. Current replaces it when the
        /// user, the connection or its age no longer fits, and Reload sets it to null.
        /// </summary>
        private static Profile profile;
        /// <summary>
        /// How long Current trusts a cached profile before it reads the rules again. Grants changed
        /// elsewhere therefore reach a running session within about two minutes.
        /// </summary>
        private static readonly TimeSpan ProfileLifetime = TimeSpan.FromMinutes(2);
        private static readonly object profileLock = new object();

        /// <summary>
        /// Snapshot of one user's effective rights. LoadProfile builds it, and Allowed and
        /// UseAccount read it.
        /// </summary>
        private sealed class Profile
        {
            /// <summary>
            /// Connection and user this snapshot belongs to. Current rebuilds the profile when
            /// either one differs from clsPublic.
            /// </summary>
            public string Connection;
            public short UserID;
            /// <summary>
            /// UTC load time. DateTime.MinValue marks the placeholder built before login, which
            /// Current does not keep even inside a transaction.
            /// </summary>
            public DateTime LoadedAt;
            public bool IsMain;
            /// <summary>
            /// True when every key and account check passes: for the main user, before login, or
            /// for a user with neither saved rules nor a role.
            /// </summary>
            public bool Unrestricted;
            /// <summary>
            /// The user's own rules and, when RoleID is set, the role's rules. Allowed consults the
            /// user's entries first.
            /// </summary>
            public AccessRules User;
            public AccessRules Role;
            /// <summary>
            /// Category of each known account id. It is loaded only when the user has an account
            /// list.
            /// </summary>
            public Dictionary<long, AccessAccountCategory> Categories;
            /// <summary>
            /// Categories that hold at least one entry of Accounts. Under a whitelist, accounts of
            /// any other category stay usable.
            /// </summary>
            public HashSet<AccessAccountCategory> RestrictedCategories;
            /// <summary>
            /// The user's listed accounts together with all their sub-accounts, as produced by
            /// Expand.
            /// </summary>
            public HashSet<long> Accounts;
        }

        // ------------------------------------------------------------ catalog colors

        private static readonly Color CBlue = Color.FromArgb(37, 99, 235);
        private static readonly Color CGreen = Color.FromArgb(22, 163, 74);
        private static readonly Color COrange = Color.FromArgb(234, 88, 12);
        private static readonly Color CRed = Color.FromArgb(220, 38, 38);
        private static readonly Color CTeal = Color.FromArgb(13, 148, 136);
        private static readonly Color CViolet = Color.FromArgb(124, 58, 237);
        private static readonly Color CAmber = Color.FromArgb(217, 119, 6);
        private static readonly Color CSky = Color.FromArgb(2, 132, 199);
        private static readonly Color CSlate = Color.FromArgb(71, 85, 105);

        private const int GCart = 0xE7BF;
        private const int GBag = 0xE719;
        private const int GUndo = 0xE7A7;
        private const int GDown = 0xE896;
        private const int GUp = 0xE898;
        private const int GDocument = 0xE8A5;
        private const int GBank = 0xE825;
        private const int GCheck = 0xE73E;
        private const int GPeople = 0xE716;
        private const int GContact = 0xE77B;
        private const int GTag = 0xE8EC;
        private const int GLibrary = 0xE8F1;
        private const int GReport = 0xE9F9;
        private const int GSetting = 0xE713;
        private const int GSave = 0xE74E;
        private const int GHistory = 0xE81C;
        private const int GEdit = 0xE70F;
        private const int GDelete = 0xE74D;
        private const int GView = 0xE7B3;
        private const int GAdd = 0xE710;
        private const int GList = 0xE8FD;
        private const int GStack = 0xE8B9;
        private const int GSwap = 0xE8AB;
        private const int GLock = 0xE72E;
        private const int GCalendar = 0xE787;
        private const int GKeyboard = 0xE765;
        private const int GArchive = 0xE7B8;
        private const int GPrint = 0xE749;
        private const int GMoney = 0xE8C7;
        private const int GHome = 0xE80F;
        private const int GProduct = 0xE7B8;
        private const int GChart = 0xE9D2;
        private const int GCoding = 0xE8EF;
        private const int GGift = 0xEC24;
        private const int GChat = 0xE8BD;
        private const int GBarcode = 0xE8EC;

        /// <summary>
        /// Catalog tree of access nodes. It stays null until EnsureCatalog has built it, and a
        /// non-null value means that nodesByKey, formFeatures and controlKeys are already filled.
        /// </summary>
        private static List<AccessNode> tree;
        /// <summary>
        /// Every keyed node of the tree by key, compared case-insensitively. TitleOf, AllKeys and
        /// the delete-key lookup in ApplyControls use it.
        /// </summary>
        private static Dictionary<string, AccessNode> nodesByKey;
        private static readonly object catalogLock = new object();

        /// <summary>مشاهده قیمت خرید، بهای تمام شده و سود.</summary>
        public const string ViewCost = "view.cost";

        /// <summary>مشاهده مانده و موجودی بانک‌ها و صندوق‌ها.</summary>
        public const string ViewBankBalance = "view.bankbalance";

        /// <summary>
        /// Maps a form class name to the key that must be allowed to open it. RegisterForms and
        /// AddDiscoveredForms fill it.
        /// </summary>
        private static readonly Dictionary<string, string> formFeatures = new Dictionary<string, string>(StringComparer.Ordinal);
        /// <summary>
        /// Maps "FormName.ControlName" to the key that unlocks that control. A key may contain
        /// "{mode}", which is replaced by the form's mode when the check runs.
        /// </summary>
        private static readonly Dictionary<string, string> controlKeys = new Dictionary<string, string>(StringComparer.Ordinal);
        /// <summary>
        /// Forms that need ViewCost in addition to their own key; CheckFormOnLoad tests both.
        /// </summary>
        private static readonly HashSet<string> costOnlyForms = new HashSet<string>(StringComparer.Ordinal);

        /// <summary>
        /// دسترسی‌های ویژه که به فرم یا دکمه خاصی بسته نیستند.
        /// </summary>
        public static readonly AccessNode[] Restrictions = new[]
        {
            new AccessNode
            {
                // These keys are not part of the tree, so AllKeys, TitleOf and the default roles
                // add them separately. They are checked through CanSeeCost and CanSeeBankBalance;
                // ViewCost is also checked through costOnlyForms and through two menu items bound
                // in RegisterControls.
                Key = ViewCost,
                Title = "مشاهده قیمت خرید، بهای تمام شده و سود کالا",
                Glyph = GMoney,
                Color = Color.FromArgb(217, 119, 6),
                Hint = "خاموش: ستون\u200cهای میانگین موزون، آخرین خرید، FIFO، LIFO، ارزش موجودی به قیمت خرید و سود " +
                       "در همه لیست\u200cها و جستجوها خالی می\u200cشود و گزارش\u200cهای سود و زیان و بهای تمام شده باز نمی\u200cشوند"
            },
            new AccessNode
            {
                Key = ViewBankBalance,
                Title = "مشاهده موجودی و مانده بانک\u200cها و صندوق\u200cها",
                Glyph = GBank,
                Color = Color.FromArgb(2, 132, 199),
                Hint = "خاموش: گردش بانک و صندوق دیده می\u200cشود ولی مانده و موجودی (در گزارش بانک، بانک و صندوق، " +
                       "خلاصه وضعیت، عملیات بانکی و کلید F6) نمایش داده نمی\u200cشود"
            }
        };

        // ------------------------------------------------------------ schema / records

        private static SqlConnection Open()
        {
            // Every connection handed out here has passed EnsureTables, so callers can assume both
            // tables exist.
            SqlConnection con = new SqlConnection(clsPublic.strConnectionString);
            con.Open();
            EnsureTables(con);
            return con;
        }

        /// <summary>
        /// جدول‌های دسترسی را در صورت نبود می‌سازد. نقش‌های پیش‌فرض فقط وقتی ساخته می‌شوند که جدول
        /// همین الان ساخته شده باشد (نصب تازه).
        /// </summary>
        private static void EnsureTables(SqlConnection con)
        {
            lock (ensureLock)
            {
                // Once the tables have been checked for this connection string, later calls skip
                // every query.
                if (ensuredFor == clsPublic.strConnectionString) return;

                // fresh is decided before the CREATE runs. It is true only when the role table
                // does not exist yet, and it alone decides whether default roles are seeded.
                bool fresh;
                using (SqlCommand check = new SqlCommand(
                    "SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblAccessRole]', N'U') IS NULL THEN 1 ELSE 0 END", con))
                    fresh = (int)check.ExecuteScalar() == 1;

                // Both CREATE statements are guarded by OBJECT_ID, so running this batch against a
                // database that already has the tables changes nothing.
                try
                {
                    using (SqlCommand cmd = new SqlCommand(
                        "IF OBJECT_ID(N'[dbo].[TblAccessRole]', N'U') IS NULL " +
                        "CREATE TABLE [dbo].[TblAccessRole] ( " +
                        "[RoleID] INT IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblAccessRole] PRIMARY KEY, " +
                        "[RoleName] NVARCHAR(100) NOT NULL" +
                        ");" +
                        "IF OBJECT_ID(N'[dbo].[TblAccessRule]', N'U') IS NULL " +
                        "CREATE TABLE [dbo].[TblAccessRule] ( " +
                        "[OwnerType] TINYINT NOT NULL, " +
                        "[OwnerID] INT NOT NULL, " +
                        "[AccessKey] NVARCHAR(100) NOT NULL, " +
                        "[Allowed] BIT NOT NULL, " +
                        "CONSTRAINT [PK_TblAccessRule] PRIMARY KEY ([OwnerType], [OwnerID], [AccessKey])" +
                        ");", con))
                        cmd.ExecuteNonQuery();
                }
                catch (SqlException)
                {
                    // ممکن است اتصال دیگری هم‌زمان جدول را ساخته باشد؛ فقط اگر جدول هنوز نباشد خطا به بالا برمی‌گردد.
                    using (SqlCommand exists = new SqlCommand(
                        "SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblAccessRule]', N'U') IS NULL THEN 0 ELSE 1 END", con))
                        if ((int)exists.ExecuteScalar() == 0)
                            throw;

                    // Here the CREATE failed but the rule table exists, meaning the tables were
                    // created elsewhere in the meantime, so this call does not seed default roles.
                    fresh = false;
                }

                // The connection string is recorded before seeding, so a seeding failure, which is
                // only logged, does not make the next Open try again.
                ensuredFor = clsPublic.strConnectionString;
                if (fresh)
                {
                    // Seeding errors are logged and swallowed; the tables stay usable, possibly
                    // without any roles.
                    try { SeedDefaultRoles(con); }
                    catch (Exception ex) { clsErrorLog.Write(ex, "ساخت نقش\u200cهای پیش فرض دسترسی"); }
                }
            }
        }

        /// <summary>
        /// نقش‌های پیش فرض یکبار در زمان ساخت اولیه جدول ساخته می‌شوند. بعدها مدیر می‌تواند تغییرشان دهد یا پاک کند.
        /// </summary>
        private static void SeedDefaultRoles(SqlConnection con)
        {
            // Each default role gets a role row and then one rule row for every catalog key: true
            // for keys in its list and false for all others. Every role therefore starts with an
            // explicit entry for each key.
            foreach (KeyValuePair<string, string[]> role in DefaultRoles())
            {
                int id;
                // SCOPE_IDENTITY in the same batch returns the RoleID that this insert has just
                // generated.
                using (SqlCommand insert = new SqlCommand("INSERT INTO [dbo].[TblAccessRole] ([RoleName]) VALUES (@n); SELECT CAST(SCOPE_IDENTITY() AS INT)", con))
                {
                    insert.Parameters.Add("@n", SqlDbType.NVarChar, 100).Value = role.Key;
                    id = (int)insert.ExecuteScalar();
                }

                AccessRules r = new AccessRules();
                // AllKeys builds the catalog first if needed, which includes the reflection scan
                // for forms.
                foreach (string key in AllKeys())
                    r.Keys[key] = role.Value.Contains(key);

                // Passing null runs the delete and the inserts on this connection without a
                // SqlTransaction.
                WriteRules(con, null, OwnerRole, id, r);
            }
        }

        /// <summary>
        /// Runs work on a new connection from Open, disposes the connection afterwards and returns
        /// work's result. With the scope suppressed, a caller's ambient TransactionScope does not
        /// enlist this connection, so rolling back the caller's work does not undo access changes.
        /// </summary>
        private static T Run<T>(Func<SqlConnection, T> work)
        {
            // خواندن و نوشتن دسترسی بیرون از تراکنش جاری انجام می‌شود.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection con = Open())
                return work(con);
        }

        // ------------------------------------------------------------ admin operations

        public static List<AccessRole> Roles()
        {
            // Returns every role sorted by name, read on its own connection.
            return Run(con =>
            {
                List<AccessRole> result = new List<AccessRole>();
                // No paging or filtering: every role row is read.
                using (SqlCommand cmd = new SqlCommand("SELECT [RoleID], [RoleName] FROM [dbo].[TblAccessRole] ORDER BY [RoleName]", con))
                using (SqlDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                        result.Add(new AccessRole { RoleID = r.GetInt32(0), Name = r.GetString(1) });
                return result;
            });
        }

        public static List<AccessUser> Users()
        {
            // Reads the current store's users and marks two kinds as main: the store's first user
            // and user 1. Main users come first, then the others by trimmed name.
            int store = clsPublic.StoreId;
            short main = MainUserID(store);
            // Only id and name are projected in SQL. The IsMain flag and the final ordering are
            // computed in memory after ToList.
            return Db.Read(db => db.TblUsers.Where(u => u.StoreID == store).OrderBy(u => u.UserID)
                .Select(u => new { u.UserID, u.UserName }).ToList())
                .Select(u => new AccessUser
                {
                    UserID = u.UserID,
                    Name = (u.UserName ?? "").Trim(),
                    IsMain = u.UserID == main || u.UserID == 1
                }).ToList().OrderBy(u => u.IsMain ? 0 : 1).ThenBy(u => u.Name).ToList();
        }

        /// <summary>
        /// کاربر اصلی هر فروشگاه اولین کاربر آن است.
        /// </summary>
        public static short MainUserID(int storeId)
        {
            // The store's main user is the one with the lowest UserID. A store without users gives
            // 0, because FirstOrDefault on short returns the default.
            return Db.Read(db => db.TblUsers.Where(u => u.StoreID == storeId).OrderBy(u => u.UserID).Select(u => u.UserID).FirstOrDefault());
        }

        public static bool IsMainUser(short userId)
        {
            // User 1 counts as main whatever its store.
            if (userId == 1) return true;

            // The user's own store is looked up first, and an unknown user falls back to the
            // current store. The user is main only if its id equals that store's lowest UserID.
            int store = Db.Read(db => db.TblUsers.Where(u => u.UserID == userId).Select(u => (int?)u.StoreID).FirstOrDefault())
                .GetValueOrDefault(clsPublic.StoreId);
            return userId == MainUserID(store);
        }

        public static string UserName(short userId)
        {
            try
            {
                // A missing user or a null name gives an empty string. A database error gives the
                // id as text instead of throwing.
                return (Db.Read(db => db.TblUsers.Where(u => u.UserID == userId).Select(u => u.UserName).FirstOrDefault()) ?? "").Trim();
            }
            catch (Exception) { return userId.ToString(); }
        }

        /// <summary>
        /// Inserts the role with its trimmed name, writes an audit entry and returns the new
        /// RoleID. No rule rows are written, so the new role grants nothing until SaveRole is
        /// called.
        /// </summary>
        public static int AddRole(string name)
        {
            int id = Run(con =>
            {
                using (SqlCommand cmd = new SqlCommand(
                    "INSERT INTO [dbo].[TblAccessRole] ([RoleName]) VALUES (@n); SELECT CAST(SCOPE_IDENTITY() AS INT)", con))
                {
                    cmd.Parameters.Add("@n", SqlDbType.NVarChar, 100).Value = name.Trim();
                    return (int)cmd.ExecuteScalar();
                }
            });
            clsAuditLog.Write("تغییر دسترسی", "نقش دسترسی", id.ToString(), "نقش تازه: " + name.Trim());
            return id;
        }

        public static void RenameRole(int roleId, string name)
        {
            // Only the name changes; rules are untouched, so the cached profile is not cleared.
            Run(con =>
            {
                using (SqlCommand cmd = new SqlCommand("UPDATE [dbo].[TblAccessRole] SET [RoleName] = @n WHERE [RoleID] = @id", con))
                {
                    cmd.Parameters.Add("@n", SqlDbType.NVarChar, 100).Value = name.Trim();
                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = roleId;
                    return cmd.ExecuteNonQuery();
                }
            });
            clsAuditLog.Write("تغییر دسترسی", "نقش دسترسی", roleId.ToString(), "تغییر نام نقش به: " + name.Trim());
        }

        public static void DeleteRole(int roleId, string name)
        {
            Run(con =>
            {
                using (SqlTransaction tx = con.BeginTransaction())
                {
                    // The OwnerType literals 2 and 1 in this SQL correspond to OwnerRole and
                    // OwnerUser.
                    using (SqlCommand cmd = new SqlCommand(
                        "DELETE FROM [dbo].[TblAccessRule] WHERE [OwnerType] = 2 AND [OwnerID] = @id;" +
                        "DELETE FROM [dbo].[TblAccessRule] WHERE [OwnerType] = 1 AND [AccessKey] = @key;" +
                        "DELETE FROM [dbo].[TblAccessRole] WHERE [RoleID] = @id;", con, tx))
                    {
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = roleId;
                        cmd.Parameters.Add("@key", SqlDbType.NVarChar, 100).Value = KeyRolePrefix + roleId.ToString();
                        cmd.ExecuteNonQuery();
                    }
                    tx.Commit();
                }
                // Run needs a return value; this 0 is ignored.
                return 0;
            });
            clsAuditLog.Write("تغییر دسترسی", "نقش دسترسی", roleId.ToString(), "حذف نقش: " + name);
            Reload();
        }

        public static List<short> UsersOfRole(int roleId)
        {
            return Run(con =>
            {
                List<short> result = new List<short>();
                using (SqlCommand cmd = new SqlCommand(
                    "SELECT [OwnerID] FROM [dbo].[TblAccessRule] " +
                    "WHERE [OwnerType] = 1 AND [AccessKey] = @key AND [Allowed] = 1", con))
                {
                    cmd.Parameters.Add("@key", SqlDbType.NVarChar, 100).Value = KeyRolePrefix + roleId.ToString();
                    using (SqlDataReader r = cmd.ExecuteReader())
                        while (r.Read()) result.Add((short)r.GetInt32(0));
                }
                return result;
            });
        }

        /// <summary>
        /// Opens its own connection. A role without rows gives an empty AccessRules, so every key
        /// is denied for it.
        /// </summary>
        public static AccessRules LoadRole(int roleId)
        {
            return Run(con => ReadRules(con, OwnerRole, roleId));
        }

        /// <summary>
        /// Opens its own connection. A user without rows gives an empty AccessRules whose
        /// Configured is false.
        /// </summary>
        public static AccessRules LoadUser(short userId)
        {
            return Run(con => ReadRules(con, OwnerUser, userId));
        }

        /// <summary>
        /// Replaces all of the role's rows with the given rules, audits the caller's summary, and
        /// clears the cached profile so the next check reads the new grants.
        /// </summary>
        public static void SaveRole(int roleId, AccessRules rules, string summary)
        {
            Run(con =>
            {
                WriteRules(con, OwnerRole, roleId, rules);
                return 0;
            });
            clsAuditLog.Write("تغییر دسترسی", "نقش دسترسی", roleId.ToString(), summary);
            Reload();
        }

        public static void SaveUser(short userId, AccessRules rules, string summary)
        {
            // The main user cannot be restricted, so saving rules for them throws before anything
            // is written.
            if (IsMainUser(userId))
                throw new AccessDeniedException("کاربر اصلی همیشه دسترسی کامل دارد و قابل محدود کردن نیست.");

            // Configured is forced on, so from now on LoadProfile treats this user as restricted
            // even with no role and no ticks. An empty selection therefore blocks every key.
            rules.Configured = true;
            Run(con =>
            {
                WriteRules(con, OwnerUser, userId, rules);
                return 0;
            });
            clsAuditLog.Write("تغییر دسترسی", "دسترسی کاربر", userId.ToString(), summary);
            Reload();
        }

        private static AccessRules ReadRules(SqlConnection con, byte ownerType, int ownerId)
        {
            AccessRules r = new AccessRules();
            using (SqlCommand cmd = new SqlCommand(
                "SELECT [AccessKey], [Allowed] FROM [dbo].[TblAccessRule] WHERE [OwnerType] = @t AND [OwnerID] = @id", con))
            {
                cmd.Parameters.Add("@t", SqlDbType.TinyInt).Value = ownerType;
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = ownerId;
                using (SqlDataReader rd = cmd.ExecuteReader())
                    while (rd.Read())
                    {
                        string key = rd.GetString(0);
                        bool allowed = rd.GetBoolean(1);
                        if (key == KeyConfigured) r.Configured = allowed;
                        else if (key == KeyManager) r.IsManager = allowed;
                        else if (key == KeyDisabled) r.Disabled = allowed;
                        else if (key == KeyNoMobile) r.MobileBlocked = allowed;
                        else if (key == KeyAccountsAllowOnly) r.AccountsAllowOnly = allowed;
                        else
                        {
                            int roleId;
                            long acc;
                            // If the text after "@role:" or "acc:" is not a number, the row is not
                            // treated as a role or account and lands in Keys as an ordinary key.
                            if (key.StartsWith(KeyRolePrefix) && int.TryParse(key.Substring(KeyRolePrefix.Length), out roleId))
                            {
                                // A role row with Allowed = 0 is read but leaves RoleID at its
                                // default.
                                if (allowed) r.RoleID = roleId;
                            }
                            else if (key.StartsWith(KeyAccountPrefix) && long.TryParse(key.Substring(KeyAccountPrefix.Length), out acc))
                                r.Accounts.Add(acc);
                            else r.Keys[key] = allowed;
                        }
                    }
            }
            return r;
        }

        /// <summary>
        /// Wraps the write in its own SqlTransaction, so the delete and all inserts commit together
        /// or not at all.
        /// </summary>
        private static void WriteRules(SqlConnection con, byte ownerType, int ownerId, AccessRules rules)
        {
            using (SqlTransaction tx = con.BeginTransaction())
            {
                WriteRules(con, tx, ownerType, ownerId, rules);
                tx.Commit();
            }
        }

        /// <summary>
        /// Replace-all write: every row of this owner is deleted, then one row is inserted per Keys
        /// entry, plus the marker rows for users. A key removed from rules.Keys therefore
        /// disappears from the table.
        /// </summary>
        private static void WriteRules(SqlConnection con, SqlTransaction tx, byte ownerType, int ownerId, AccessRules rules)
        {
            using (SqlCommand del = new SqlCommand(
                "DELETE FROM [dbo].[TblAccessRule] WHERE [OwnerType] = @t AND [OwnerID] = @id", con, tx))
            {
                del.Parameters.Add("@t", SqlDbType.TinyInt).Value = ownerType;
                del.Parameters.Add("@id", SqlDbType.Int).Value = ownerId;
                del.ExecuteNonQuery();
            }

            List<KeyValuePair<string, bool>> rows = new List<KeyValuePair<string, bool>>(rules.Keys);
            if (ownerType == OwnerUser)
            {
                // Configured is always written for users, with its actual value. The other flags
                // are written only when true, so a missing row reads back as false.
                rows.Add(new KeyValuePair<string, bool>(KeyConfigured, rules.Configured));
                if (rules.IsManager) rows.Add(new KeyValuePair<string, bool>(KeyManager, true));
                if (rules.Disabled) rows.Add(new KeyValuePair<string, bool>(KeyDisabled, true));
                if (rules.MobileBlocked) rows.Add(new KeyValuePair<string, bool>(KeyNoMobile, true));
                // For example, RoleID 3 becomes the row "@role:3" = 1, while RoleID 0 writes no
                // role row and the user reads back with no role.
                if (rules.RoleID > 0) rows.Add(new KeyValuePair<string, bool>(KeyRolePrefix + rules.RoleID.ToString(), true));
                // Without accounts, the allow-only flag is not saved either, and ReadRules then
                // leaves AccountsAllowOnly at its default.
                if (rules.Accounts.Count > 0)
                {
                    rows.Add(new KeyValuePair<string, bool>(KeyAccountsAllowOnly, rules.AccountsAllowOnly));
                    foreach (long acc in rules.Accounts)
                        rows.Add(new KeyValuePair<string, bool>(KeyAccountPrefix + acc.ToString(), true));
                }
            }

            // One command is reused for all rows; only @k and @a change between executions.
            using (SqlCommand ins = new SqlCommand(
                "INSERT INTO [dbo].[TblAccessRule] ([OwnerType], [OwnerID], [AccessKey], [Allowed]) " +
                "VALUES (@t, @id, @k, @a)", con, tx))
            {
                ins.Parameters.Add("@t", SqlDbType.TinyInt).Value = ownerType;
                ins.Parameters.Add("@id", SqlDbType.Int).Value = ownerId;
                // Size 100 matches the width of the AccessKey column.
                SqlParameter pk = ins.Parameters.Add("@k", SqlDbType.NVarChar, 100);
                SqlParameter pa = ins.Parameters.Add("@a", SqlDbType.Bit);
                foreach (KeyValuePair<string, bool> row in rows)
                {
                    pk.Value = row.Key;
                    pa.Value = row.Value;
                    ins.ExecuteNonQuery();
                }
            }
        }

        // ------------------------------------------------------------ accounts a user may touch

        /// <summary>
        /// فهرست حساب‌ها برای صفحه دسترسی کاربر، مرتب بر حسب گروه و نام.
        /// </summary>
        public static List<AccessAccountItem> AccountList()
        {
            // Builds the account picker list. It takes every non-recycled customer with a code
            // above 100 or a positive AccID, tagged with its category, then adds banks and cashes
            // from the category map that this query missed, and sorts by category and name.
            Dictionary<long, AccessAccountCategory> cat = LoadCategories();

            var customers = Db.Read(db => db.TblCustomers
                .Where(c => c.Recycle == false && (c.CustomerCod > 100 || c.AccID > 0))
                .Select(c => new { c.CustomerID, c.CustomerName, c.CustomerCod, c.AccMainCod }).ToList());

            HashSet<long> seen = new HashSet<long>();
            List<AccessAccountItem> result = new List<AccessAccountItem>();
            foreach (var c in customers)
            {
                // Skips a CustomerID that has already been added.
                if (!seen.Add(c.CustomerID)) continue;

                AccessAccountCategory cc;
                // Accounts missing from the category map are shown under Other.
                if (!cat.TryGetValue(c.CustomerID, out cc)) cc = AccessAccountCategory.Other;
                // Code is the main code followed by the customer code as text, for example
                // AccMainCod 12 and CustomerCod 345 give "12345".
                result.Add(new AccessAccountItem
                {
                    CustomerID = c.CustomerID,
                    Name = (c.CustomerName ?? "").Trim(),
                    Code = c.AccMainCod.ToString() + c.CustomerCod.ToString(),
                    Category = cc
                });
            }

            // بانک‌ها و صندوق‌هایی که در فهرست بالا نیامده‌اند.
            List<long> other = cat.Where(c => (c.Value == AccessAccountCategory.Bank || c.Value == AccessAccountCategory.Cash) && !seen.Contains(c.Key)).Select(c => c.Key).ToList();
            // The missing ids go through Db.ByIds together with a query over an id subset. Their
            // category is read straight from the map, where it is known to be Bank or Cash.
            if (other.Count > 0)
                foreach (var item in Db.ByIds(other, ids => Db.Read(db => db.TblCustomers.Where(c => ids.Contains(c.CustomerID)).Select(c => new { c.CustomerID, c.CustomerName, c.CustomerCod, c.AccMainCod }).ToList())))
                    result.Add(new AccessAccountItem
                    {
                        CustomerID = item.CustomerID,
                        Name = (item.CustomerName ?? "").Trim(),
                        Code = item.AccMainCod.ToString() + item.CustomerCod.ToString(),
                        Category = cat[item.CustomerID]
                    });

            // Sorting by the enum's byte value puts categories in their numeric order, and names
            // are sorted within each category.
            return result.OrderBy(i => (byte)i.Category).ThenBy(i => i.Name).ToList();
        }

        /// <summary>
        /// Any category other than Person, Bank and Cash gets the title for other accounts.
        /// </summary>
        public static string CategoryTitle(AccessAccountCategory category)
        {
            switch (category)
            {
                case AccessAccountCategory.Person: return "اشخاص";
                case AccessAccountCategory.Bank: return "بانک";
                case AccessAccountCategory.Cash: return "صندوق";
                default: return "سایر حساب\u200cها";
            }
        }

        /// <summary>
        /// Builds an id-to-category map from three queries. Later assignments overwrite earlier
        /// ones, so an id that is both a person (type code 1) and a cash or bank account ends up as
        /// Cash or Bank, and Bank wins over Cash.
        /// </summary>
        private static Dictionary<long, AccessAccountCategory> LoadCategories()
        {
            Dictionary<long, AccessAccountCategory> map = new Dictionary<long, AccessAccountCategory>();

            Db.Read(db =>
            {
                // Only customers with CustomerTypeCode 1 count as persons, and only banks with
                // Type 0 and a positive CustomerID count as Bank below.
                foreach (long id in db.TblCustomers.Where(c => c.CustomerTypeCode == 1).Select(c => c.CustomerID)) map[id] = AccessAccountCategory.Person;
                foreach (long id in db.TblCashes.Where(c => c.CustomerID > 0).Select(c => c.CustomerID)) map[id] = AccessAccountCategory.Cash;
                foreach (long id in db.TblBanks.Where(b => b.Type == 0 && b.CustomerID > 0).Select(b => b.CustomerID)) map[id] = AccessAccountCategory.Bank;
                return 0;
            });

            return map;
        }

        /// <summary>
        /// زیرحساب‌های هر حساب؛ پدر از حساب پدر (AccParentID) یا از شخص پدر (CustomerParentID) پیدا می‌شود.
        /// </summary>
        private static Dictionary<long, List<long>> LoadChildren()
        {
            // Loads every customer, recycled ones included, to build the parent-to-children map
            // that Expand walks.
            var rows = Db.Read(db => db.TblCustomers.Select(c => new { c.CustomerID, c.AccID, c.AccParentID, c.CustomerParentID, c.Recycle }).ToList());

            Dictionary<long, long> custByAcc = new Dictionary<long, long>();
            // Each AccID is mapped to one customer: non-recycled rows sort first (false before
            // true), then the lowest CustomerID, and the first row wins. An account id shared by a
            // recycled and a live customer therefore resolves to the live one.
            foreach (var c in rows.OrderBy(r => r.Recycle).ThenBy(r => r.CustomerID))
                if (c.AccID > 0 && !custByAcc.ContainsKey(c.AccID)) custByAcc.Add(c.AccID, c.CustomerID);

            HashSet<long> custIds = new HashSet<long>(rows.Select(c => c.CustomerID));
            Dictionary<long, List<long>> children = new Dictionary<long, List<long>>();

            foreach (var c in rows)
            {
                long parent = 0;
                long by;
                // The parent comes from AccParentID through that map first. CustomerParentID is
                // used only when no parent was found that way and it names an existing customer.
                if (c.AccParentID.GetValueOrDefault() > 0 && custByAcc.TryGetValue(c.AccParentID.Value, out by)) parent = by;
                if (parent == 0 && c.CustomerParentID > 0 && custIds.Contains(c.CustomerParentID)) parent = c.CustomerParentID;
                // Rows without a parent are roots, and a row that would be its own parent is
                // skipped, so no node lists itself as a child.
                if (parent == c.CustomerID || parent == 0) continue;

                List<long> list;
                if (!children.TryGetValue(parent, out list)) children.Add(parent, list = new List<long>());
                list.Add(c.CustomerID);
            }

            return children;
        }

        /// <summary>هر حساب و همه فرزندانش.</summary>
        private static HashSet<long> Expand(IEnumerable<long> selected, Dictionary<long, List<long>> children)
        {
            // Depth-first walk from the selected ids. The closed set both collects the result and
            // stops revisits, so a cycle in parent links still ends. Example: selected {10} with
            // 10→[11,12] and 11→[13] gives {10,11,12,13}, including the selected id itself.
            HashSet<long> closed = new HashSet<long>();
            Stack<long> stack = new Stack<long>(selected);
            while (stack.Count > 0)
            {
                long id = stack.Pop();
                // Already visited, so its children were pushed earlier.
                if (!closed.Add(id)) continue;
                List<long> c;
                if (children.TryGetValue(id, out c)) foreach (long child in c) stack.Push(child);
            }
            return closed;
        }

        /// <summary>همه ریزحسابهای یک حساب پایه را پیدا می‌کند تا وقتی حساب پایه انتخاب شد همگی باز شوند.</summary>
        public static HashSet<long> WithDescendants(IEnumerable<long> selected)
        {
            // Reloads the whole customer table on every call.
            return Expand(selected, LoadChildren());
        }

        /// <summary>
        /// همان کار بالا، ولی ساختار زیرحساب‌ها را یکبار می‌خواند و بعد هر بار فقط از حافظه محاسبه می‌کند.
        /// </summary>
        public static Func<IEnumerable<long>, HashSet<long>> DescendantExpander()
        {
            // The returned function keeps using the snapshot taken now, so accounts or parents
            // added later are not seen until a new expander is made.
            Dictionary<long, List<long>> children = LoadChildren();
            return selected => Expand(selected, children);
        }

        // ------------------------------------------------------------ runtime

        public static void Reload()
        {
            // The next Current read loads a fresh profile. Profiles already returned by For and
            // the catalog are not affected.
            lock (profileLock) profile = null;
        }

        /// <summary>
        /// Returns the cached profile while it belongs to the logged-in user and connection and is
        /// younger than ProfileLifetime; otherwise it loads a new one. The load runs while
        /// profileLock is held, so concurrent checks wait for it instead of loading twice.
        /// </summary>
        private static Profile Current
        {
            get
            {
                short user = clsPublic.shortUserID;

                lock (profileLock)
                {
                    Profile p = profile;
                    if (p != null && p.UserID == user && p.Connection == clsPublic.strConnectionString)
                    {
                        if (DateTime.UtcNow - p.LoadedAt < ProfileLifetime) return p;

                        // داخل یک تراکنش دسترسی را دوباره نمی‌خوانیم.
                        if (Transaction.Current != null && p.LoadedAt != DateTime.MinValue)
                            return p;
                    }

                    // The old profile is passed along so that LoadProfile can fall back to it if
                    // reading fails.
                    p = LoadProfile(user, p);
                    profile = p;
                    return p;
                }
            }
        }

        /// <summary>
        /// Decides in order. With no login or no connection string, the user is unrestricted. The
        /// main user is unrestricted too. Otherwise the user's rules, and the role's rules if there
        /// is a role, are read, and the user stays unrestricted only with no saved rules and no
        /// role.
        /// </summary>
        private static Profile LoadProfile(short user, Profile previous)
        {
            Profile p = new Profile { Connection = clsPublic.strConnectionString, UserID = user, LoadedAt = DateTime.UtcNow };
            if (user <= 0 || string.IsNullOrEmpty(clsPublic.strConnectionString))
            {
                // هنوز کاربری وارد نشده؛ پس از ورود پروفایل دوباره ساخته می‌شود.
                p.Unrestricted = true;
                // MinValue makes this placeholder stale at once, so the first check after login
                // builds the real profile.
                p.LoadedAt = DateTime.MinValue;
                return p;
            }

            try
            {
                // Each of these reads opens its own connection, through Run or Db.Read.
                p.IsMain = IsMainUser(user);
                if (p.IsMain) { p.Unrestricted = true; return p; }

                p.User = LoadUser(user);
                if (p.User.RoleID > 0) p.Role = LoadRole(p.User.RoleID);

                // Example: a user never saved on the access screen and without a role gets
                // Unrestricted = true. After SaveUser sets Configured, the same user is restricted
                // even with no ticks.
                p.Unrestricted = !p.User.Configured && p.User.RoleID == 0;
                if (!p.Unrestricted)
                {
                    // Account data is loaded only when the user has an account list. The list is
                    // expanded with all sub-accounts, and the categories of those accounts are
                    // collected for the whitelist rule in UseAccount.
                    if (p.User.Accounts.Count > 0) { p.Categories = LoadCategories(); p.Accounts = Expand(p.User.Accounts, LoadChildren()); p.RestrictedCategories = new HashSet<AccessAccountCategory>(); foreach (long id in p.Accounts) p.RestrictedCategories.Add(CategoryOf(p, id)); }
                }
            }
            catch (Exception ex)
            {
                // اگر دسترسی همین کاربر قبلاً خوانده شده، همان را نگه می‌داریم؛ وگرنه کاربر محدود می‌شود.
                clsErrorLog.Write(ex, "خواندن دسترسی کاربر");
                // Reusing the previous profile also resets its LoadedAt, so the next reload
                // attempt waits another full lifetime.
                if (previous != null && previous.UserID == user) { previous.LoadedAt = DateTime.UtcNow; return previous; }
                // With no earlier profile to reuse, the user gets Configured rules with no keys
                // and no role, so Allowed denies every key. UseAccount still passes all accounts,
                // because the account list is empty.
                p.User = new AccessRules { Configured = true };
                p.Unrestricted = false;
            }

            return p;
        }

        /// <summary>
        /// Ids missing from the map, or a profile that has no category map, count as Other.
        /// </summary>
        private static AccessAccountCategory CategoryOf(Profile p, long id)
        {
            AccessAccountCategory c;
            if (p.Categories != null && p.Categories.TryGetValue(id, out c)) return c;
            return AccessAccountCategory.Other;
        }

        /// <summary>
        /// False before login, because the placeholder profile never sets IsMain.
        /// </summary>
        public static bool IsMain { get { return Current.IsMain; } }

        /// <summary>می‌تواند نقش‌ها و تیک‌ها را بردارد یا به کاربر امتیاز جدید بدهد.</summary>
        public static bool CanManageUsers
        {
            get
            {
                // Only the main user, or a user with the manager flag who is not disabled, can
                // manage users. Role rules play no part here.
                Profile p = Current;
                return p.IsMain || (p.User != null && p.User.IsManager && !p.User.Disabled);
            }
        }

        /// <summary>
        /// Also true before login, because the placeholder profile is unrestricted.
        /// </summary>
        public static bool IsUnrestricted { get { return Current.Unrestricted; } }

        /// <summary>
        /// The manager exception is tested before Allowed, so for those four tool keys it overrides
        /// even an explicit false in the user's or role's rules. Every other key goes straight to
        /// Allowed.
        /// </summary>
        public static bool Can(string key)
        {
            Profile p = Current;
            // مدیر کاربران همیشه به صفحه امکانات، تنظیمات، لاگ سیستم و دفتر اصلاحات دسترسی دارد.
            if (!p.Unrestricted && p.User != null && p.User.IsManager && !p.User.Disabled &&
                (key == "tools.panel.open" || key == "tools.settings.open" || key == "tools.auditlog.open" || key == "tools.changebook.open")) return true;
            return Allowed(p, key);
        }

        /// <summary>
        /// مانند Can، ولی بدون استثنای مدیر کاربران.
        /// </summary>
        public static bool HasGrant(string key)
        {
            return Allowed(Current, key);
        }

        /// <summary>
        /// Lookup order: an unrestricted profile or an empty key passes; then the user's own entry
        /// decides, true or false; then the role's entry; otherwise the key is denied. Example: the
        /// role grants "inv.sale.edit" but the user has it saved as false, so it is denied.
        /// </summary>
        private static bool Allowed(Profile p, string key)
        {
            if (p.Unrestricted || string.IsNullOrEmpty(key)) return true;

            bool allowed;
            if (p.User != null && p.User.Keys.TryGetValue(key, out allowed)) return allowed;
            if (p.Role != null && p.Role.Keys.TryGetValue(key, out allowed)) return allowed;
            return false;
        }

        public static bool CanSeeCost { get { return Can(ViewCost); } }

        public static bool CanSeeBankBalance { get { return Can(ViewBankBalance); } }

        /// <summary>
        /// آیا کاربر جاری به حساب‌های مشخصی محدود است؟
        /// </summary>
        public static bool HasAccountRestriction
        {
            get
            {
                // True only for a restricted user with at least one listed account. CheckChangeSet
                // returns at once otherwise.
                Profile p = Current;
                return !p.Unrestricted && p.User != null && p.User.Accounts.Count > 0;
            }
        }

        /// <summary>
        /// Checks against the current user's cached profile.
        /// </summary>
        public static bool CanUseAccount(long customerId)
        {
            return UseAccount(Current, customerId);
        }

        /// <summary>
        /// دسترسی یک کاربر را به‌صورت فقط خواندنی تحلیل می‌کند و مستقل از نشست فعلی می‌سازد.
        /// </summary>
        public static AccessCheck For(short userId)
        {
            // A user id of 0 or less, or a user who cannot log in, gets a check that denies every
            // key and every account.
            if (userId <= 0 || !CanLogin(userId))
                return new AccessCheck(key => false, id => false);

            // No previous profile is passed, so a read failure gives the deny-all-keys fallback.
            // The profile is not cached and leaves the current session's profile untouched.
            Profile p = LoadProfile(userId, null);
            return new AccessCheck(key => Allowed(p, key), id => UseAccount(p, id));
        }

        /// <summary>
        /// An account passes when the user is unrestricted, has no account list, or the id is 0 or
        /// less. A blacklist blocks exactly the listed accounts and their sub-accounts. A whitelist
        /// opens those, plus any account whose category has no listed account. Example: a whitelist
        /// holding only bank 500 lets bank 500 and its sub-accounts through, blocks other banks,
        /// and leaves persons and cashes open.
        /// </summary>
        private static bool UseAccount(Profile p, long customerId)
        {
            if (p.Unrestricted || p.User == null || p.User.Accounts.Count == 0 || customerId <= 0) return true;

            // If no expanded set is present, the raw list without sub-accounts is used.
            HashSet<long> scope = p.Accounts ?? p.User.Accounts;

            // فهرست سیاه: همین حساب‌ها و زیرحساب‌هایشان بسته‌اند.
            if (!p.User.AccountsAllowOnly) return !scope.Contains(customerId);

            if (scope.Contains(customerId)) return true;

            // فهرست سفید: حساب‌های گروه‌هایی که در فهرست نیامده‌اند باز می‌مانند.
            return !p.RestrictedCategories.Contains(CategoryOf(p, customerId));
        }

        /// <summary>
        /// Main users can always log in; others can unless their disabled flag is set. A read error
        /// is logged and login is allowed.
        /// </summary>
        public static bool CanLogin(short userId)
        {
            try { if (IsMainUser(userId)) return true; return !LoadUser(userId).Disabled; }
            catch (Exception ex) { clsErrorLog.Write(ex, "بررسی فعال بودن کاربر"); return true; }
        }

        /// <summary>اجازه اجرای نسخه موبایل یا ورود مستقیم به برنامه موبایل را دارد یا خیر</summary>
        public static bool CanUseMobile(short userId)
        {
            // Same pattern for the mobile flag: main users pass, others unless blocked, and an
            // error allows access after logging.
            try { if (IsMainUser(userId)) return true; return !LoadUser(userId).MobileBlocked; }
            catch (Exception ex) { clsErrorLog.Write(ex, "بررسی دسترسی اپ موبایل کاربر"); return true; }
        }

        // ------------------------------------------------------------ catalog and resolution

        public static List<AccessNode> Tree { get { EnsureCatalog(); return tree; } }

        /// <summary>
        /// Special restrictions are looked up first, and an unknown or null key is returned
        /// unchanged. Action nodes are prefixed with their parent's title, so "inv.sale.new" gives
        /// the sale group's title, an arrow, and then the new-entry title.
        /// </summary>
        public static string TitleOf(string key)
        {
            EnsureCatalog();
            foreach (AccessNode r in Restrictions) if (r.Key == key) return r.Title;
            AccessNode node;
            if (key == null || !nodesByKey.TryGetValue(key, out node)) return key;
            return node.Parent != null && IsActionTitle(node.Title) ? node.Parent.Title + " ← " + node.Title : node.Title;
        }

        /// <summary>
        /// These five titles are the ones Doc and Def give their child nodes. On their own they do
        /// not say which feature they belong to, which is why TitleOf adds the parent.
        /// </summary>
        private static bool IsActionTitle(string title)
        {
            return title == "ثبت جدید" || title == "اصلاح" || title == "مشاهده" || title == "حذف" || title == "ورود به فرم";
        }

        /// <summary>
        /// Yields the tree keys first, then the special restrictions. Discovered forms are part of
        /// the tree, so they are included too.
        /// </summary>
        public static IEnumerable<string> AllKeys()
        {
            EnsureCatalog();
            foreach (string key in nodesByKey.Keys) yield return key;
            foreach (AccessNode r in Restrictions) yield return r.Key;
        }

        /// <summary>
        /// Double-checked locking. The fast path reads tree without the lock, which is why tree is
        /// assigned last, after nodesByKey and the form and control maps are filled.
        /// </summary>
        private static void EnsureCatalog()
        {
            if (tree != null) return;
            lock (catalogLock)
            {
                if (tree != null) return;

                List<AccessNode> t = BuildTree();
                // The maps are filled before AddDiscoveredForms, because it skips every form
                // already present in formFeatures and then adds its own entries.
                RegisterForms();
                RegisterControls();
                AddDiscoveredForms(t);

                // Case-insensitive, unlike formFeatures and controlKeys. A later node with the
                // same key replaces an earlier one.
                Dictionary<string, AccessNode> byKey = new Dictionary<string, AccessNode>(StringComparer.OrdinalIgnoreCase);
                foreach (AccessNode n in t)
                {
                    if (n.Key != null) byKey[n.Key] = n;
                    foreach (AccessNode child in n.Descendants())
                        if (child.Key != null) byKey[child.Key] = child;
                }

                nodesByKey = byKey;
                tree = t;
            }
        }

        // ------------------------------------------------------------ tree

        private static AccessNode Group(string title, int glyph, Color color, string hint, params AccessNode[] children)
        {
            // A group node has no key, so it is not in nodesByKey and cannot be granted itself;
            // only its keyed children can.
            AccessNode n = new AccessNode { Title = title, Glyph = glyph, Color = color, Hint = hint };
            foreach (AccessNode c in children) n.Add(c);
            return n;
        }

        /// <summary>
        /// Document features get four keys; for example "inv.sale" yields inv.sale.new,
        /// inv.sale.edit, inv.sale.view and inv.sale.delete.
        /// </summary>
        private static AccessNode Doc(string feature, string title, int glyph, Color color)
        {
            return Group(title, glyph, color, null,
                new AccessNode { Key = feature + ".new", Title = "ثبت جدید", Glyph = GAdd, Color = CGreen },
                new AccessNode { Key = feature + ".edit", Title = "اصلاح", Glyph = GEdit, Color = COrange },
                new AccessNode { Key = feature + ".view", Title = "مشاهده", Glyph = GView, Color = CSky },
                new AccessNode { Key = feature + ".delete", Title = "حذف", Glyph = GDelete, Color = CRed });
        }

        /// <summary>
        /// Definition features get an "open" key, which covers adding, editing and viewing, and a
        /// "delete" key.
        /// </summary>
        private static AccessNode Def(string feature, string title, int glyph, Color color)
        {
            return Group(title, glyph, color, null,
                new AccessNode { Key = feature + ".open", Title = "ورود به فرم", Glyph = GView, Color = CSky, Hint = "ثبت، اصلاح و مشاهده" },
                new AccessNode { Key = feature + ".delete", Title = "حذف", Glyph = GDelete, Color = CRed });
        }

        /// <summary>
        /// A single node with key feature + ".open". Unlike Doc and Def, it carries the feature's
        /// title itself.
        /// </summary>
        private static AccessNode Open(string feature, string title, int glyph, Color color, string hint = null)
        {
            return new AccessNode { Key = feature + ".open", Title = title, Glyph = glyph, Color = color, Hint = hint };
        }

        /// <summary>
        /// The key strings written here must match those used in RegisterForms, RegisterControls,
        /// DefaultRoles and by callers of Can, because keys are plain strings with no compile-time
        /// link.
        /// </summary>
        private static List<AccessNode> BuildTree()
        {
            List<AccessNode> t = new List<AccessNode>();

            t.Add(Group("صفحه اصلی: ثبت اسناد", GHome, CBlue, "دکمه\u200Cهای پایین صفحه اصلی",
                Doc("inv.sale", "فروش (فاکتور فروش و فروش لمسی)", GCart, CGreen),
                Doc("inv.buy", "خرید (فاکتور خرید)", GBag, COrange),
                Doc("inv.returnsale", "برگشت از فروش", GUndo, CRed),
                Doc("inv.returnbuy", "برگشت از خرید", GUndo, CAmber),
                Doc("doc.receipt", "دریافت", GDown, CTeal),
                Doc("doc.pay", "پرداخت", GUp, CViolet),
                Def("doc.accounting", "سند حسابداری", GDocument, CBlue)));

            // This group mixes Doc, Open and hand-made nodes. Hand-made keys such as
            // inv.installment.receive have no ".open" suffix and are used as they stand in
            // RegisterForms and RegisterControls.
            t.Add(Group("دیگر ثبت\u200Cها", GStack, CViolet, null,
                Doc("inv.pre", "پیش فاکتور", GDocument, CBlue),
                Doc("inv.amani", "فروش و خرید امانی", GBag, CGreen),
                Open("inv.agency", "یک فروش - چند خرید در یک سند", GStack, CViolet),
                Group("فروش اقساطی", GCalendar, CViolet, "تبدیل فاکتور فروش به اقساط، دریافت قسط، گزارش\u200Cها و یادآوری",
                    Open("inv.installment", "ورود به مدیریت اقساط و گزارش\u200Cها", GView, CSky),
                    new AccessNode { Key = "inv.installment.new", Title = "تبدیل فاکتور به اقساط و تغییر سررسید", Glyph = GAdd, Color = CGreen },
                    new AccessNode { Key = "inv.installment.receive", Title = "ثبت دریافت قسط", Glyph = GDown, Color = CTeal },
                    new AccessNode { Key = "inv.installment.notify", Title = "ارسال یادآوری به مشتری", Glyph = GChat, Color = CBlue },
                    new AccessNode { Key = "inv.installment.delete", Title = "حذف پرونده اقساط", Glyph = GDelete, Color = CRed }),
                Group("حقوق و دستمزد", GMoney, CTeal, "سند حقوق ماهانه کارمندان، فیش حقوق، تردد و تنظیمات",
                    Open("payroll", "ورود به لیست حقوق، چاپ فیش و لیست حقوق", GView, CSky),
                    new AccessNode { Key = "payroll.save", Title = "ثبت و اصلاح سند حقوق", Glyph = GAdd, Color = CGreen },
                    new AccessNode { Key = "payroll.delete", Title = "حذف سند حقوق", Glyph = GDelete, Color = CRed },
                    new AccessNode { Key = "payroll.attendance", Title = "ثبت تردد کارمندان", Glyph = GCalendar, Color = CBlue },
                    new AccessNode { Key = "payroll.settings", Title = "تنظیمات حقوق و مشخصات حقوقی کارمندان", Glyph = GSetting, Color = CViolet }),
                Group("عملیات پایان دوره", GMoney, CViolet, "تسویه مالیات بر ارزش افزوده، دارایی\u200Cهای ثابت و استهلاک با سند حسابداری خودکار",
                    Open("periodend", "ورود به عملیات پایان دوره و فهرست دارایی\u200Cهای ثابت", GView, CSky),
                    new AccessNode { Key = "periodend.post", Title = "ثبت سند تسویه، استهلاک و فروش دارایی", Glyph = GAdd, Color = CGreen }),
                Group("نوبت\u200Cدهی و رزرو", GCalendar, CTeal, "برنامه\u200Cی روز، ثبت و لغو نوبت، جابه\u200Cجایی، لیست انتظار، فاکتور از روی نوبت و تنظیمات",
                    Open("appt", "ورود به مدیریت نوبت\u200Cدهی، فهرست\u200Cها و گزارش\u200Cها", GView, CSky),
                    new AccessNode { Key = "appt.new", Title = "ثبت نوبت و لیست انتظار", Glyph = GAdd, Color = CGreen },
                    new AccessNode { Key = "appt.move", Title = "جابه\u200Cجایی نوبت", Glyph = GCalendar, Color = CBlue },
                    new AccessNode { Key = "appt.cancel", Title = "لغو نوبت", Glyph = GDelete, Color = CRed },
                    new AccessNode { Key = "appt.invoice", Title = "صدور فاکتور از روی نوبت", Glyph = GDown, Color = CTeal },
                    new AccessNode { Key = "appt.settings", Title = "تنظیمات نوبت\u200Cدهی (ارائه\u200Cدهنده\u200Cها، برنامه، پیام\u200Cها)", Glyph = GSetting, Color = CViolet })));

            t.Add(Group("عملیات بانکی", GBank, CBlue, null,
                Open("bank.ops", "واریز، برداشت و انتقال وجه بین بانک\u200Cها", GSwap, CBlue),
                Open("check.bank", "وصول چک مشتری و پاس کردن چک خودمان", GCheck, CTeal)));

            t.Add(Group("امور چک", GCheck, CTeal, null,
                Open("check.ops", "گذاشتن چک به حساب و ثبت چک برگشتی", GBank, CBlue),
                Open("check.sayad", "چک صیادی (گیرندگان) و رهگیری چک", GPeople, CTeal),
                Open("check.print", "چاپ روی چک صیادی و تنظیمات آن", GPrint, CTeal),
                Open("check.edit", "اصلاح مشخصات چک", GEdit, CAmber)));

            t.Add(Group("تعاریف", GTag, CAmber, null,
                Group("اشخاص و کاربران", GPeople, CBlue, null,
                    Def("def.customer", "اشخاص", GContact, CBlue),
                    Def("def.salesman", "کارشناس فروش", GPeople, CSky),
                    Def("def.installer", "نصاب", GPeople, CTeal),
                    Def("def.users", "کاربر (نام کاربری و رمز)", GLock, CSlate)),
                Group("کالا و انبار", GProduct, COrange, null,
                    Def("def.product", "کالا", GTag, COrange),
                    Def("def.productgroup", "گروه کالایی", GLibrary, CAmber),
                    Def("def.unit", "واحد کالا", GBarcode, CSlate),
                    Def("def.repository", "انبار", GProduct, CGreen),
                    Def("def.store", "دفتر فروش", GHome, CSky),
                    Def("def.factory", "شرکت", GHome, CViolet)),
                Group("مالی و حسابداری", GMoney, CViolet, null,
                    Def("def.bank", "بانک", GBank, CBlue),
                    Def("def.cash", "صندوق", GMoney, CGreen),
                    Def("def.coding", "کدینگ حسابداری، ماهیت حساب و حساب\u200Cهای شناور", GCoding, CViolet),
                    Def("def.currency", "ارزها و نرخ تبدیل", GMoney, CAmber)),
                Open("def.import", "ورود اطلاعات اولیه از اکسل (اشخاص و کالا)", GDown, CGreen, "نیاز به دسترسی تعریف اشخاص یا کالا هم دارد")));

            t.Add(Group("گزارشات", GReport, CViolet, null,
                Open("rep.panel", "ورود به صفحه گزارشات", GReport, CViolet),
                Group("اشخاص و حساب\u200Cها", GPeople, CBlue, null,
                    Open("rep.customer", "کاردکس اشخاص و مانده حساب اشخاص", GContact, CBlue),
                    Open("rep.bank", "گزارش بانک و گزارش صندوق", GBank, CSky)),
                Group("خرید و فروش", GCart, CGreen, null,
                    Open("rep.sales", "گزارش خرید و فروش، گزارش فاکتور و دفتر نصب", GCart, CGreen),
                    Open("rep.preinvoice", "لیست پیش فاکتور", GList, CBlue)),
                Group("کالا و انبار", GProduct, COrange, null,
                    Open("rep.product", "کاردکس کالا و آمار کالا", GChart, COrange),
                    Open("rep.transfer", "جابه\u200Cجایی کالا در انبار", GSwap, CTeal),
                    Open("rep.custom", "گزارش\u200Cساز", GList, CSlate)),
                Group("حسابداری و مالی", GMoney, CViolet, null,
                    Open("rep.document", "مشاهده سند، دفتر روزنامه، دفاتر حسابداری و هزینه\u200Cها", GDocument, CViolet),
                    Open("rep.financial", "صورت\u200Cهای مالی، سود و زیان، تراز و خلاصه درآمد و هزینه", GChart, CRed),
                    Open("rep.tax", "مالیات و عوارض", GDocument, CAmber),
                    Open("rep.check", "گزارش اسناد و چک\u200Cها", GCheck, CTeal),
                    Open("rep.fund", "بانک و صندوق، خلاصه بانک، صندوق و اسناد", GBank, CBlue))));

            t.Add(Group("مدیریت سریال و انبار", GBarcode, CSky, null,
                Open("serial.panel", "مدیریت سریال (ورود، خروج، انبارگردانی، مغایرت و گزارش سریال)", GBarcode, CSky),
                Open("stock.transfer", "جابه\u200Cجایی سریال و کالا بین انبارها", GSwap, CTeal)));

            // The settings node has its own key and also keyed children. EnsureCatalog indexes
            // nested nodes through Descendants.
            AccessNode settings = Open("tools.settings", "تنظیمات نرم\u200Cافزار", GSetting, CSlate, "بخش امنیت فقط برای کاربر اصلی و مدیران کاربران است");
            settings.Add(Open("tools.deletedata", "پاک نمودن اطلاعات", GDelete, CRed));
            settings.Add(Open("tools.currency", "تبدیل ریال و تومان", GSwap, CAmber));
            settings.Add(Open("tools.financialbook", "دفتر مالی (ساخت دفتر جدید)", GLibrary, CViolet));

            t.Add(Group("امکانات", GSetting, CSlate, null,
                Open("tools.panel", "ورود به صفحه امکانات", GSetting, CSlate),
                settings,
                Open("tools.backup", "تهیه پشتیبان", GSave, CGreen),
                Open("tools.restore", "بازیابی پشتیبان", GHistory, CRed),
                Open("tools.email", "ارسال اطلاعات به ایمیل (Ctrl+Shift+E، گزارش\u200Cها و جدول\u200Cها)", GSave, CBlue, "گیرنده\u200Cها و حساب ایمیل را فقط کاربر اصلی در تنظیمات تعیین می\u200Cکند"),
                Open("tools.messenger", "ارسال فاکتور و صورتحساب در واتس\u200Cاپ، بله و تلگرام (F11)", GChat, CGreen, "ربات\u200Cها و روش ارسال را فقط کاربر اصلی در تنظیمات ← پیام\u200Cرسان\u200Cها تعیین می\u200Cکند"),
                Open("tools.archive", "مدیریت مدارک", GArchive, CAmber),
                Open("tools.usbguard", "محافظ فلش (بررسی ویروس، قرنطینه و نمایان کردن پوشه\u200Cهای مخفی\u200Cشده)", GSetting, CRed),
                Def("tools.letters", "نامه\u200Cنگاری و احکام ماموریت (صدور، دفتر نامه\u200Cها و گزارش)", GDocument, CSky),
                Open("tools.lettertemplates", "قالب نامه\u200Cها، قالب کاغذ و سربرگ، سرفصل\u200Cها", GDocument, CSky),
                Def("tools.training", "آموزش (دوره\u200Cها، شرکت\u200Cکنندگان، حضور و غیاب، مراحل و فهرست آموزش\u200Cها)", GDocument, CTeal),
                Open("tools.trainingprints", "طراحی چاپ\u200Cهای آموزش (برای همه کاربران)", GPrint, CTeal),
                Open("tools.label", "چاپ لیبل قیمت", GPrint, CSky),
                Open("tools.workdate", "تغییر تاریخ کاری", GCalendar, CBlue),
                Open("tools.shortcuts", "کلیدهای میانبر", GKeyboard, CSlate),
                Open("tools.changebook", "دفتر اصلاحات (اصلاح و حذف فاکتورها، دریافت و پرداخت، اسناد و چک\u200Cها)", GHistory, CRed, "کاربر اصلی و مدیران کاربران همیشه به آن دسترسی دارند"),
                Open("tools.auditlog", "لاگ سیستم (ورود، فرم\u200Cها، ثبت\u200Cها، حذف\u200Cها، هشدارها و بازیابی حذف\u200Cشده\u200Cها)", GHistory, CViolet, "کاربر اصلی و مدیران کاربران همیشه به آن دسترسی دارند"),
                Open("tools.buttoncustom", "شخصی\u200Cسازی دکمه\u200Cها (مخفی کردن و انتقال به صفحه اصلی؛ فقط روی مواردی که کاربر به آن\u200Cها دسترسی دارد)", GEdit, CAmber, "اگر بسته باشد کاربر نمی\u200Cتواند هیچ دکمه\u200Cای را مخفی یا منتقل کند؛ دکمه\u200Cهای بسته\u200Cشده توسط کاربر اصلی را هم هیچ کاربری نمی\u200Cتواند برگرداند"),
                Open("tools.wheel", "گردونه شانس (مدیریت و گزارش)", GGift, CViolet),
                Open("tools.crm", "ارتباط با مشتری (CRM)", GChat, CTeal),
                Open("tools.formbuilder", "فرم\u200Cساز (طراحی فرم\u200Cهای سفارشی و اتصال به فرم\u200Cهای برنامه)", GDocument, CViolet),
                Def("tools.customforms", "فرم\u200Cهای سفارشی (ثبت و مشاهده اطلاعات)", GList, CTeal)));

            return t;
        }

        // ------------------------------------------------------------ wiring

        private static void MapForms(string feature, params string[] formTypeNames)
        {
            // A later mapping for the same form name replaces an earlier one.
            foreach (string name in formTypeNames) formFeatures[name] = feature;
        }

        private static void BindControls(string key, params string[] controlPaths)
        {
            // A path bound twice keeps the last key it was bound to.
            foreach (string path in controlPaths) controlKeys[path] = key;
        }

        /// <summary>
        /// Forms listed here are checked by CheckFormOnLoad through ResolveForm. Several forms may
        /// share one key, and a form may map to a node key without ".open", such as
        /// "payroll.attendance".
        /// </summary>
        private static void RegisterForms()
        {
            // Both touch sale forms need the new-sale key, whichever button or menu opened them.
            MapForms("inv.sale.new", "frmTouchPos", "frmSalesTouchResturant");
            MapForms("doc.accounting.open", "frmAccounting");
            MapForms("inv.agency.open", "frmSalesAgency");
            // Installment overview and installment settings both open with the same key.
            MapForms("inv.installment.open", "frmInstallments", "frmInstallmentSettings");
            MapForms("inv.installment.new", "frmInstallmentPlan");
            MapForms("inv.installment.receive", "frmInstallmentReceive");
            MapForms("payroll.open", "frmPayroll");
            MapForms("payroll.attendance", "frmAttendance");
            MapForms("payroll.settings", "frmPayrollSettings", "frmPayrollEmployee");
            MapForms("periodend.open", "frmPeriodEnd");
            MapForms("appt.open", "frmAppointments", "frmApptDetails");
            MapForms("appt.new", "frmApptBooking");
            MapForms("appt.settings", "frmApptSettings");

            MapForms("bank.ops.open", "frmBankTransaction", "frmBankOperation");
            MapForms("check.ops.open", "frmSabteCheckeBargashti", "frmGozashtaneCheckBeHesab");
            MapForms("check.sayad.open", "frmSayadCheck", "frmCheckTracking");
            MapForms("check.print.open", "frmSayadPrint", "frmSayadPrintSettings");
            MapForms("check.edit.open", "frmCheckEdit");

            MapForms("def.customer.open", "frmCustomer", "frmCustomerCustomize");
            MapForms("def.salesman.open", "frmSalesMan");
            MapForms("def.installer.open", "frmInstaller");
            MapForms("def.users.open", "frmUsers");
            MapForms("def.product.open", "frmProduct", "frmProductCustomize");
            MapForms("def.productgroup.open", "frmProductGroup");
            MapForms("def.unit.open", "frmUnit");
            MapForms("def.repository.open", "frmRepository");
            MapForms("def.store.open", "frmStore");
            MapForms("def.factory.open", "frmFactories");
            MapForms("def.bank.open", "frmBank");
            MapForms("def.cash.open", "frmCash");
            // Four coding-related forms all require the single coding key.
            MapForms("def.coding.open", "frmAccountNames", "frmTafzilRelateToMoein", "frmIdentity", "frmLocation");
            MapForms("def.currency.open", "frmCurrency");
            MapForms("def.import.open", "frmExcelImport");

            MapForms("rep.panel.open", "frm_Panel_Account_Report");
            MapForms("rep.customer.open", "frmCustomerReport");
            MapForms("rep.bank.open", "frmBankReport");
            MapForms("rep.sales.open", "frm_Sales_Report", "frm_Filter_Sales_Report_Type", "frmSalesManReport", "frmInstallerReport");
            MapForms("rep.preinvoice.open", "frmPreInvoiceList");
            MapForms("rep.product.open", "frmTotalProduct", "frmTotalProductFilter", "frmPriceList");
            MapForms("rep.transfer.open", "frmTransferBetweenRepositoryFilter");
            MapForms("rep.custom.open", "frmCustomReport");
            MapForms("rep.document.open", "frmDafater", "frmAccountingBooks", "frmDailyBooks", "frmListeAsnad", "frmExpenseList");
            MapForms("rep.financial.open", "frmFinancialStatements", "frmCostOfGoodsReport", "frmInvoiceProfitLoss", "frmTaraznameGozareshi", "frm_Kholase_Vaziate_DarAmadVaHazine", "frmIncomeExpenseSummary", "frmStatsDashboard", "frmRecordControl");
            MapForms("rep.tax.open", "frmTax_Report", "frm_Filter_Tax", "frmTaxOffline");
            MapForms("rep.check.open", "frmCheckReportFilter");
            MapForms("rep.fund.open", "frmBankCashSummary", "frmFundStatus");

            MapForms("serial.panel.open", "frm_Serial_ManageMent_Panel", "frm_Serial_Report_Panel", "frmEntryAndExitSerial", "frmAnbarGardani", "frmSerialManagment", "frmMoghayerateSerial");
            MapForms("stock.transfer.open", "frm_Transfer_Serial_Or_Product_InRepository");

            MapForms("tools.panel.open", "frm_Tools_Panel");
            MapForms("tools.settings.open", "frmSettings");
            MapForms("tools.buttoncustom.open", "frmButtonManager");
            MapForms("tools.archive.open", "frmArchive", "frmArchiveList", "frmArchiveMain");
            MapForms("tools.usbguard.open", "frmUsbGuard");
            MapForms("tools.letters.open", "frmLetterIssue", "frmLetterList", "frmLetterPersons", "frmLetterCodeList", "frmLetterBodyEdit", "frmLetterPrintAsk", "frmLetterPersonList");
            MapForms("tools.lettertemplates.open", "frmLetterTemplates", "frmLetterPapers", "frmLetterTitles");
            MapForms("tools.training.open", "frmTrainingCourse", "frmTrainingList", "frmTrainingColumns", "frmTrainingSessionPlan", "frmTrainingMemberPick", "frmTrainingFields");
            MapForms("tools.trainingprints.open", "frmTrainingPrints", "frmTrainingPrintEdit", "frmTrainingMethod");
            MapForms("tools.label.open", "frmPrintLabel");
            MapForms("tools.workdate.open", "frmChangeWorkDate");
            MapForms("tools.shortcuts.open", "frmShortcutKeys");
            MapForms("tools.auditlog.open", "frmAuditLog", "frmLogSettings");
            MapForms("tools.changebook.open", "frmChangeBook");
            MapForms("tools.wheel.open", "frmWheelManage", "frmWheelReport", "frmWheel");
            MapForms("tools.crm.open", "frmCrmContact", "frmCrmNetworks", "frmCrmRange");
            MapForms("tools.formbuilder.open", "frmCustomForms", "frmCustomFormDesigner");
            MapForms("tools.customforms.open", "frmCustomFormRecords");

            // این فرم‌ها جدا از دسترسی گزارش، دسترسی «مشاهده قیمت خرید و سود» را هم می‌خواهند.
            costOnlyForms.Add("frmCostOfGoodsReport");
            costOnlyForms.Add("frmInvoiceProfitLoss");
        }

        /// <summary>
        /// ApplyControls disables every control of a form whose bound key is denied, and
        /// CanUseControl answers for a single control name. Controls that are not bound stay
        /// usable.
        /// </summary>
        private static void RegisterControls()
        {
            BindControls("inv.sale.new", "frmMain2.btnSaveSell", "frmMain2.mnuSaveInvoiceSales");
            BindControls("inv.buy.new", "frmMain2.btnSaveBuy", "frmMain2.mnuSaveInvoiceBuy");
            BindControls("inv.returnsale.new", "frmMain2.btnMenuReturnSell", "frmMain2.mnuSaveReturnInvoiceSales");
            BindControls("inv.returnbuy.new", "frmMain2.btnMenuReturnBuy", "frmMain2.mnuSaveReturnInvoiceBuy");
            BindControls("inv.pre.new", "frmMain2.mnuSavePreInvoice", "frmMain2.mnuPreInvoice");

            BindControls("inv.sale.edit", "frmMain2.mnuEditInvoiceSales", "frmMain2.btnEditSell");
            BindControls("inv.buy.edit", "frmMain2.mnuEditInvoiceBuy", "frmMain2.btnEditBuy");
            BindControls("inv.returnsale.edit", "frmMain2.mnuEditReturnInvoiceSales", "frmMain2.btnEditReturnSell");
            BindControls("inv.returnbuy.edit", "frmMain2.mnuEditReturnInvoiceBuy", "frmMain2.btnEditReturnBuy");
            BindControls("inv.pre.edit", "frmMain2.mnuEditPreInvoice", "frmMain2.btnEditPreInvoice");

            BindControls("inv.sale.view", "frmMain2.mnuViewInvoiceSales", "frmMain2.btnViewSell");
            BindControls("inv.buy.view", "frmMain2.mnuViewInvoiceBuy", "frmMain2.btnViewBuy");
            BindControls("inv.returnsale.view", "frmMain2.mnuViewReturnInvoiceSales", "frmMain2.btnReturnSell");
            BindControls("inv.returnbuy.view", "frmMain2.mnuViewReturnInvoiceBuy", "frmMain2.btnReturnBuy");
            BindControls("inv.pre.view", "frmMain2.mnuViewPreInvoice", "frmMain2.btnViewPreInvoice");

            BindControls("inv.amani.new", "frmMain2.mnuSalesAmani", "frmMain2.btnBuyeAmani");
            BindControls("inv.agency.open", "frmMain2.mnuOneSaleMultiBuye");
            // A binding may name a control on another form, here on the report panel, that shares
            // this key.
            BindControls("inv.installment.open", "frmMain2.mnuInstallments", "frmMain2.mnuInstallmentDue", "frm_Panel_Account_Report.btnInstallmentReport");
            BindControls("inv.installment.new", "frmMain2.mnuInstallmentNew");
            BindControls("payroll.open", "frmMain2.mnuPayroll");
            BindControls("payroll.attendance", "frmMain2.mnuAttendance");
            BindControls("payroll.settings", "frmMain2.mnuPayrollSettings");
            BindControls("periodend.open", "frmMain2.mnuPeriodEnd");
            BindControls("appt.open", "frmMain2.mnuAppt");
            BindControls("appt.new", "frmMain2.mnuApptNew");
            BindControls("appt.settings", "frmMain2.mnuApptSettings");
            BindControls("rep.preinvoice.open", "frmMain2.mnuPreInvoiceList", "frmMain2.btnListePishFactor");

            BindControls("doc.receipt.new", "frmMain2.btnSaveReceipt");
            BindControls("doc.pay.new", "frmMain2.btnSavePay");
            BindControls("doc.accounting.open", "frmMain2.btnMenuAccounting");
            // Paths are matched exactly with ordinal comparison, including control names in
            // Persian script.
            BindControls("bank.ops.open", "frmMain2.واریزوجهبهحسابToolStripMenuItem", "frmMain2.toolStripMenuItem2", "frmMain2.انتقالوجهبینبانکهاToolStripMenuItem");
            BindControls("check.bank.open", "frmMain2.mnuVosoleCheckeMoshtari", "frmMain2.mnuPasKardaneCheckeKhodeman");
            BindControls("check.ops.open", "frmMain2.mnuGozashtaneChekBeHesab", "frmMain2.mnuSabteChekeBargashti");
            BindControls("check.edit.open", "frmMain2.mnuEslaheMoshakhasateChek");
            BindControls("rep.check.open", "frmMain2.mnuGozaresheAsnad");

            BindControls("rep.panel.open", "frmMain2.btnReport");
            BindControls("tools.panel.open", "frmMain2.btnTools");
            // Two buttons on two different forms lead to the settings form and share its key.
            BindControls("tools.settings.open", "frmMain2.btnTools1", "frm_Tools_Panel.btnTools1");
            BindControls("tools.backup.open", "frmMain2.btnMenuBackUp", "frmMain2.btnBackUp", "frm_Tools_Panel.btnBackUp");
            BindControls("tools.restore.open", "frmMain2.btnRestoreBackUp", "frm_Tools_Panel.btnRestoreBackUp");
            BindControls("tools.archive.open", "frmMain2.btnBayganieMadarek", "frm_Tools_Panel.btnBayganieMadarek");
            BindControls("tools.usbguard.open", "frmMain2.mnuUsbGuard");
            BindControls("tools.letters.open", "frm_Tools_Panel.btnLetterIssue", "frm_Tools_Panel.btnMissionIssue", "frm_Tools_Panel.btnLetterBook");
            BindControls("tools.lettertemplates.open", "frm_Tools_Panel.btnLetterTemplates", "frm_Tools_Panel.btnLetterPapers", "frm_Tools_Panel.btnLetterTitles");
            BindControls("tools.training.open", "frm_Tools_Panel.btnTrainingCourse", "frm_Tools_Panel.btnTrainingList", "frm_Tools_Panel.btnTrainingAttendance", "frm_Tools_Panel.btnTrainingPeople");
            BindControls("tools.trainingprints.open", "frm_Tools_Panel.btnTrainingPrints", "frmTrainingCourse.btnPrintDesign", "frmTrainingList.btnPrintDesign");
            BindControls("serial.panel.open", "frmMain2.btnSerialManegment");
            BindControls("tools.workdate.open", "frm_Tools_Panel.btnChangeDate");
            BindControls("tools.shortcuts.open", "frm_Tools_Panel.btnShortcutKeys");
            BindControls("tools.auditlog.open", "frm_Tools_Panel.btnAuditLog");
            // This key is among the four that the manager exception in Can always grants.
            BindControls("tools.changebook.open", "frm_Panel_View_Or_Edit.btnChangeBook");
            BindControls("tools.label.open", "frm_Tools_Panel.lblPrintLabel");
            BindControls("tools.wheel.open", "frm_Tools_Panel.btnWheelManage", "frm_Tools_Panel.btnWheelReport");
            BindControls("tools.crm.open", "frm_Tools_Panel.btnCrmContact", "frm_Tools_Panel.btnCrmNetworks", "frm_Tools_Panel.btnCrmFollowUps");
            BindControls("tools.formbuilder.open", "frm_Tools_Panel.btnFormBuilder", "frm_Panel_Account_Report.btnFormBuilderReport");

            BindControls("def.customer.open", "frmMain2.btnCustomer", "frmMain2.btnMenuPeople", "frm_Difinition_Panel.btnCustomer");
            BindControls("def.salesman.open", "frmMain2.btnSalesMan", "frm_Difinition_Panel.btnSalesMan");
            BindControls("def.installer.open", "frmMain2.btnInstaller", "frm_Difinition_Panel.btnInstaller");
            BindControls("def.users.open", "frmMain2.btnUser", "frm_Difinition_Panel.btnUser");
            BindControls("def.product.open", "frmMain2.btnProduct", "frmMain2.btnMenuProducts", "frm_Difinition_Panel.btnProduct");
            BindControls("def.productgroup.open", "frmMain2.btnProductGroup", "frm_Difinition_Panel.btnProductGroup");
            BindControls("def.unit.open", "frm_Difinition_Panel.btnUnit");
            BindControls("def.repository.open", "frmMain2.btnRepository", "frm_Difinition_Panel.btnRepository");
            BindControls("def.store.open", "frm_Difinition_Panel.btnStore");
            BindControls("def.factory.open", "frmMain2.btnFactory", "frm_Difinition_Panel.btnFactory");
            BindControls("def.import.open", "frm_Difinition_Panel.btnExcelImport");
            BindControls("def.bank.open", "frmMain2.btnBankDefinition", "frm_Difinition_Panel.btnBankDefinition");
            BindControls("def.cash.open", "frm_Difinition_Panel.btnCash");
            BindControls("def.currency.open", "frm_Difinition_Panel.btnCurrency");
            BindControls("def.coding.open", "frm_Difinition_Panel.btnAcoountigCod", "frm_Difinition_Panel.btnIdentity", "frm_Difinition_Panel.btnLocation");

            BindControls("rep.customer.open", "frm_Panel_Account_Report.btnCustomerReport", "frm_Panel_Account_Report.btnCustomerTotal");
            BindControls("rep.bank.open", "frm_Panel_Account_Report.btnBankReport", "frm_Panel_Account_Report.btnCashReport");
            BindControls("rep.sales.open", "frm_Panel_Account_Report.btnSalesManReport", "frm_Panel_Account_Report.btnFactors", "frm_Panel_Account_Report.btnInstallerReport", "frmMain2.btnSalesManReport", "frmMain2.btnInstallerReport");
            BindControls("rep.preinvoice.open", "frm_Panel_Account_Report.btnListePishFactor");
            BindControls("rep.product.open", "frm_Panel_Account_Report.button1", "frm_Panel_Account_Report.btnProductTotal", "frm_Panel_Account_Report.btnPriceList");
            BindControls("rep.transfer.open", "frm_Panel_Account_Report.btnRepositoryTransferReport");
            BindControls("rep.custom.open", "frm_Panel_Account_Report.btnCustomReport");
            BindControls("rep.document.open", "frm_Panel_Account_Report.btn_view", "frm_Panel_Account_Report.btn_Dafater", "frm_Panel_Account_Report.btnCost", "frm_Panel_Account_Report.btnJournalBook");
            BindControls("rep.financial.open", "frm_Panel_Account_Report.btnSorateMali", "frm_Panel_Account_Report.btn_Kholase_Vaziate_DarAmadVaHazine", "frm_Panel_Account_Report.btnTwoColumnTrial", "frm_Panel_Account_Report.btnTwoColumnProfit");
            BindControls("rep.tax.open", "frm_Panel_Account_Report.btnTax");
            BindControls("rep.check.open", "frm_Panel_Account_Report.btnCheckReport");
            BindControls("rep.fund.open", "frm_Panel_Account_Report.btnBankCashReport", "frm_Panel_Account_Report.btnFundStatus");
            // Binding ViewCost locks these two report menu items for users who cannot see cost.
            BindControls(ViewCost, "frm_Panel_Account_Report.mnuSodVaZianKala", "frm_Panel_Account_Report.mnuSorateSodVaZian");

            BindControls("stock.transfer.open", "frm_Serial_ManageMent_Panel.btnTransferSerial", "frmMain2.btnTransferSerial", "frm_Panel_View_Or_Edit.btnViewTransfer");

            // "{mode}" is filled from the form's Tag. For example, frm_Panel_View_Or_Edit opened
            // with Tag "edit_mode" makes btnSaveSell require "inv.sale.edit", and a missing or
            // unrecognized Tag means "view".
            BindControls("inv.sale.{mode}", "frm_Panel_View_Or_Edit.btnSaveSell");
            BindControls("inv.buy.{mode}", "frm_Panel_View_Or_Edit.btnSaveBuy");
            BindControls("inv.returnsale.{mode}", "frm_Panel_View_Or_Edit.btnSaveReturnSell");
            BindControls("inv.returnbuy.{mode}", "frm_Panel_View_Or_Edit.btnSaveReturnBuy");
            BindControls("inv.pre.{mode}", "frm_Panel_View_Or_Edit.btnSavePreInvoice");
            BindControls("doc.receipt.{mode}", "frm_Panel_View_Or_Edit.btnReceipt");
            BindControls("doc.pay.{mode}", "frm_Panel_View_Or_Edit.btnPay");
            BindControls("bank.ops.open", "frm_Panel_View_Or_Edit.btnBank");
            BindControls("doc.accounting.open", "frm_Panel_View_Or_Edit.btnAccount");
        }

        /// <summary>
        /// فرم‌های کمکی که همیشه باز هستند و در درخت دسترسی نمی‌آیند.
        /// </summary>
        private static readonly HashSet<string> exemptForms = new HashSet<string>(StringComparer.Ordinal)
        {
            "frmLogin", "frmAccList", "frmWaiting", "frmReportSplash", "frmSystemPassSecurity", "frmServerSetting",
            "frmFinancialBook", "frmPayReceiptOld", "frmSetDeliverDateTime", "frmAddCustomerAnotherProperty",
            "frmArchiveDetails", "frmArchiveBatch", "frmArchiveWatch",
            "frmUnitPriceList", "frmCheck", "frmBox", "frmMafghodi", "frmPrintInvoiceLayout", "frmPrint_Factors_Filter",
            "frmDraftCost", "frmWhatsNew", "frmCalendarReminder", "frmLearningSlides",
            "frmNumPad", "frmCustomerPick", "frmTableSelect", "frmPayment", "frmBankCashPos", "frmPosSettings",
            "frmProductFieldEdit", "frmCustomFormEntry"
        };

        /// <summary>
        /// فرم‌هایی که کلید دسترسی‌شان از حالت و نوع سند خودشان به دست می‌آید.
        /// </summary>
        private static readonly string[] resolvedForms = { "frmInvoice", "frmPayReceipt", "frmCheckDeposit", "frmRestoreBackUp" };

        /// <summary>
        /// عنوان فارسی فرم بر حسب نام کلاس؛ برای فرم‌هایی که خودکار پیدا می‌شوند.
        /// </summary>
        private static readonly Dictionary<string, string> discoveredTitles = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            { "frmFaxLog", "گزارش فکس" },
            { "frmSmsList", "لیست پیامک\u200Cها" },
            { "frmOnlineChat", "گفتگوی آنلاین" },
            { "frmReportDesigner", "طراح گزارش" },
            { "frmTransferData", "انتقال اطلاعات" },
            { "frmWebBrowser", "مرورگر" },
            { "frmPrintInvoiceList", "چاپ فاکتورها" },
            { "frmPayReciptReport", "گزارش دریافت و پرداخت" },
            { "frmReportPayReceipt", "گزارش دریافت و پرداخت (گروهی)" },
            { "frmReportSelectDateAndCustomer", "گزارش بر اساس تاریخ و شخص" },
            { "frmSerialList", "لیست سریال\u200Cها" },
            { "frmFilterSerialReport", "فیلتر گزارش سریال" },
            { "frmDbFile", "فایل دیتابیس" },
            { "frmFingerPrint", "اثر انگشت" },
            { "frmEmployeeFingers", "اثر انگشت پرسنل" },
            { "frm_Content_Us", "تماس با ما" },
            { "frmSendSerial", "ارسال سریال" },
            { "frmSendMessageToFactory", "ارسال پیام به شرکت" },
            { "frmFactoryDataTransferFromNet", "دریافت اطلاعات شرکت از اینترنت" },
            { "frmConvertToFile", "تبدیل به فایل" },
            { "frmNationalFromFile", "شناسه ملی از فایل" },
            { "frmEntryNationalFromCenter", "ورود شناسه ملی از مرکز" },
            { "frmCompairExistSerialWithNationalCod", "مقایسه سریال با شناسه ملی" },
            { "frmPattern", "الگو" },
            { "frmSerial", "سریال" },
            { "frmEntrySerialGroup", "ورود گروهی سریال" },
            { "frm_PayReceipt_New", "دریافت و پرداخت (نسخه آزمایشی)" },
            { "frmInvoiceList", "لیست فاکتورها" },
            { "frmSalesReport", "گزارش فروش" }
        };

        /// <summary>
        /// فرم‌هایی که خودکار به درخت اضافه شده‌اند؛ اگر مودال باز شوند بررسی نمی‌شوند.
        /// </summary>
        private static readonly HashSet<string> discoveredForms = new HashSet<string>(StringComparer.Ordinal);

        /// <summary>آخرین ثبت باز شدن هر فرم؛ تا یک باز شدن چند ردیف در لاگ نسازد.</summary>
        private static readonly Dictionary<string, DateTime> lastOpenLog = new Dictionary<string, DateTime>();

        /// <summary>
        /// Marks controls and menu items that Lock has already hooked, so the re-disable handlers
        /// are added only once. The weak table lets the controls of closed forms be collected.
        /// </summary>
        private static readonly ConditionalWeakTable<object, object> locked = new ConditionalWeakTable<object, object>();
        /// <summary>
        /// Shared value for both weak tables; only the presence of a key matters.
        /// </summary>
        private static readonly object lockMarker = new object();

        /// <summary>
        /// Forms already checked by Application_Idle and controls already wired by AttachGrids.
        /// </summary>
        private static readonly ConditionalWeakTable<Control, object> attached = new ConditionalWeakTable<Control, object>();

        /// <summary>
        /// Used only when discovering forms: names matched here are never added to the catalog
        /// automatically. The "Panel" test matches anywhere in the name, so any such form is left
        /// out of discovery.
        /// </summary>
        private static bool IsExemptByName(string name)
        {
            return exemptForms.Contains(name) || Array.IndexOf(resolvedForms, name) >= 0 ||
                name.StartsWith("frmMain", StringComparison.Ordinal) || name.StartsWith("frmJaltelin", StringComparison.Ordinal) ||
                name.StartsWith("frmSearch", StringComparison.Ordinal) || name.StartsWith("frmSelect", StringComparison.Ordinal) ||
                name.StartsWith("frmValidate", StringComparison.Ordinal) || name.IndexOf("Panel", StringComparison.Ordinal) >= 0;
        }

        /// <summary>
        /// Fixed Persian titles come first. Otherwise the "frm" or "frm_" prefix is dropped,
        /// underscores become spaces, and a space goes before each capital that follows a lowercase
        /// letter or digit.
        /// </summary>
        private static string DiscoveredTitle(string name)
        {
            string t;
            if (discoveredTitles.TryGetValue(name, out t)) return t;

            string core = name.StartsWith("frm_", StringComparison.OrdinalIgnoreCase) ? name.Substring(4) :
                name.StartsWith("frm", StringComparison.OrdinalIgnoreCase) ? name.Substring(3) : name;
            core = core.Replace('_', ' ');
            // Example: "frmStockCountSheet" becomes "Stock Count Sheet", and "frm_Fax_Log" becomes
            // "Fax Log". If nothing is left, the class name is returned.
            core = Regex.Replace(core, "(?<=[a-z0-9])(?=[A-Z])", " ").Trim();
            return core.Length > 0 ? core : name;
        }

        /// <summary>
        /// همه فرم‌های برنامه که جای دیگری تعریف یا مستثنا نشده‌اند را در یک گروه به درخت دسترسی اضافه می‌کند
        /// تا هر فرم تازه خودکار در فهرست بیاید.
        /// </summary>
        private static void AddDiscoveredForms(List<AccessNode> t)
        {
            // Scans this assembly for form classes that no map or exemption covers.
            Type[] types;
            // If some types fail to load, the types that did load are still scanned.
            try { types = typeof(clsAccess).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(x => x != null).ToArray(); }

            List<string> candidates = new List<string>();
            foreach (Type type in types)
            {
                // Abstract, nested and generic classes are left out, as is anything that does not
                // derive from Form.
                if (!type.IsClass || type.IsAbstract || type.IsNested || type.IsGenericType || !type.IsSubclassOf(typeof(Form))) continue;

                string name = type.Name;
                if (!name.StartsWith("frm", StringComparison.OrdinalIgnoreCase)) continue;
                // The Contains check keeps two classes with the same name in different namespaces
                // from being added twice; they share one key.
                if (IsExemptByName(name) || formFeatures.ContainsKey(name) || candidates.Contains(name)) continue;
                candidates.Add(name);
            }
            if (candidates.Count == 0) return;

            AccessNode group = Group("فرم\u200cهای دیگر (خودکار)", GStack, CSlate,
                "هر فرم تازه\u200cای که به برنامه اضافه شود خودکار اینجا می\u200cآید و برای کاربر محدود تا اجازه ندهید بسته است");
            // Sorted by the displayed title using the current culture's comparison.
            foreach (string name in candidates.OrderBy(n => DiscoveredTitle(n), StringComparer.CurrentCulture))
            {
                // Example: class frmFaxLog gets key "form.frmFaxLog.open", and the node's hint
                // shows the class name.
                string key = "form." + name + ".open";
                group.Add(new AccessNode { Key = key, Title = DiscoveredTitle(name), Glyph = GView, Color = CSky, Hint = name });
                // Registering the key in formFeatures lets ResolveForm find it, and
                // discoveredForms lets ResolveForm pass modal openings.
                formFeatures[name] = key;
                discoveredForms.Add(name);
            }
            // The group is added only when at least one form was found.
            t.Add(group);
        }

        // ------------------------------------------------------------ defaults

        /// <summary>
        /// نقش‌های پیش‌فرض فروش، انبار و حسابداری.
        /// </summary>
        private static List<KeyValuePair<string, string[]>> DefaultRoles()
        {
            // Used only by SeedDefaultRoles on a fresh database.
            List<KeyValuePair<string, string[]>> result = new List<KeyValuePair<string, string[]>>();

            result.Add(new KeyValuePair<string, string[]>("فروش", new[]
            {
                "inv.sale.new", "inv.sale.view", "inv.returnsale.new", "inv.returnsale.view",
                "inv.pre.new", "inv.pre.edit", "inv.pre.view", "doc.receipt.new", "doc.receipt.view",
                "def.customer.open", "rep.panel.open", "rep.sales.open", "rep.preinvoice.open", "rep.customer.open",
                "tools.panel.open", "tools.label.open", "tools.crm.open", "tools.wheel.open"
            }));

            result.Add(new KeyValuePair<string, string[]>("انبار", new[]
            {
                "inv.buy.view", "inv.sale.view",
                "def.product.open", "def.productgroup.open", "def.unit.open", "def.repository.open",
                "rep.panel.open", "rep.product.open", "rep.transfer.open",
                "serial.panel.open", "stock.transfer.open",
                "tools.panel.open", "tools.label.open"
            }));

            // The third role gets every catalog key, both special restrictions and discovered
            // forms included, except five keys: data deletion, currency conversion, restore, and
            // the open and delete keys for user definitions.
            List<string> all = new List<string>();
            foreach (string key in AllKeys())
                if (key != "tools.deletedata.open" && key != "tools.currency.open" && key != "tools.restore.open" &&
                    key != "def.users.open" && key != "def.users.delete") all.Add(key);
            result.Add(new KeyValuePair<string, string[]>("حسابداری", all.ToArray()));

            return result;
        }

        // ------------------------------------------------------------ runtime

        public static string ResolveForm(Form form)
        {
            // Returns the key needed to keep the form open, or null when the form is not checked.
            // Four forms work out their key from their own state; all others come from
            // formFeatures.
            EnsureCatalog();

            string name = form.GetType().Name;

            if (name == "frmInvoice")
            {
                // An invoice type with no mapping leaves the form unchecked.
                string f = InvoiceFeature(form);
                // Example: _InvoiceType 4 with Tag "EDIT_MODE" gives "inv.returnsale.edit",
                // because ModeOf lowercases the tag. Without a recognized tag the mode is "new".
                return f == null ? null : f + "." + ModeOf(form.Tag, "new");
            }

            if (name == "frmPayReceipt")
            {
                // The document type is read from a private field by name. Its text selects receipt
                // or pay, and any other value leaves the form unchecked.
                object noe = FieldValue(form, "_noesanad");
                string feature = noe == null ? null :
                    noe.ToString() == "Daryaft" ? "doc.receipt" :
                    noe.ToString() == "Pardakht" ? "doc.pay" : null;
                if (feature == null) return null;

                string mode = ModeOf(form.Tag, null);
                // When the Tag holds no mode, the DraftCostType field is tried with the same mode
                // strings, and "new" is the last fallback.
                if (mode == null) mode = ModeOf(FieldValue(form, "DraftCostType"), "new");
                return feature + "." + mode;
            }

            if (name == "frmCheckDeposit")
            {
                object mode = FieldValue(form, "mode");
                string m = mode == null ? "" : mode.ToString();
                // Only the Collect and Pass modes need the check.bank key. Any other mode, a
                // missing field included, needs check.ops.
                return m == "Collect" || m == "Pass" ? "check.bank.open" : "check.ops.open";
            }

            if (name == "frmRestoreBackUp")
                return form.Tag != null && form.Tag.ToString() == "backup" ? "tools.backup.open" : "tools.restore.open";

            string key;
            if (!formFeatures.TryGetValue(name, out key)) return null;

            if (form.Modal && discoveredForms.Contains(name)) return null;

            return key;
        }

        /// <summary>
        /// Maps the numeric invoice type read from _InvoiceType. A missing field counts as 0 and
        /// gives "inv.sale"; any number not listed gives null.
        /// </summary>
        private static string InvoiceFeature(Form form)
        {
            object type = FieldValue(form, "_InvoiceType");
            switch (type == null ? 0 : Convert.ToInt32(type))
            {
                case 0: case 2: case 11: return "inv.sale";
                case 1: case 5: return "inv.buy";
                case 3: return "inv.returnbuy";
                case 4: return "inv.returnsale";
                case 6: return "inv.pre";
                case 7: case 10: case 17: case 18: return "inv.amani";
                default: return null;
            }
        }

        /// <summary>
        /// Accepts the mode strings in any letter case, so "View_Mode" gives "view". Anything else,
        /// null included, gives the fallback.
        /// </summary>
        private static string ModeOf(object tag, string fallback)
        {
            string m = tag == null ? "" : tag.ToString().ToLowerInvariant();
            if (m == "save_mode") return "new";
            if (m == "edit_mode") return "edit";
            if (m == "view_mode") return "view";
            return fallback;
        }

        /// <summary>
        /// مقدار یک فیلد (حتی خصوصی) از فرم یا کلاس‌های پایه آن تا پیش از Form.
        /// </summary>
        private static object FieldValue(object target, string field)
        {
            // Walks from the form's own type up to, but not including, Form. With DeclaredOnly at
            // each level, private fields declared on base classes are found, which a single
            // GetField on the derived type would miss. The result is null both when no field
            // exists and when its value is null.
            for (Type t = target.GetType(); t != null && t != typeof(Form); t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f == null) continue;
                return f.GetValue(target);
            }
            return null;
        }

        // ------------------------------------------------------------ form / control checks

        /// <summary>
        /// این فرم باید باز بماند یا خیر؛ اگر نه، همانجا پیام می‌دهد.
        /// اگر بررسی با خطا روبرو شود فرم باز می‌ماند.
        /// </summary>
        public static bool CheckFormOnLoad(Form form)
        {
            // The license check runs first and outside the try, so a license refusal is not turned
            // into an allowed form by the catch below.
            if (!clsLicenseModules.CheckForm(form)) return false;

            string key;
            try
            {
                key = ResolveForm(form);
                // Forms without a key are not access-checked.
                if (key == null) return true;

                // For a form the license marks as borrowed, the training grant is enough, or the
                // training-prints grant for the three letter-template forms. Without that grant,
                // the form's own key is checked next.
                if (clsLicenseModules.IsBorrowed(form))
                {
                    string name = form.GetType().Name;
                    if (Can(name == "frmLetterTemplates" || name == "frmLetterPapers" || name == "frmLetterTitles" ? "tools.trainingprints.open" : "tools.training.open")) return true;
                }

                // Cost-only forms need both their own key and ViewCost.
                if (Can(key) && (!costOnlyForms.Contains(form.GetType().Name) || CanSeeCost))
                {
                    string title = LogTitle(form, key);
                    // The title becomes the audit log's current form before the opening is logged.
                    clsAuditLog.CurrentFormTitle = title;
                    LogOpen(key, title);
                    return true;
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "بررسی دسترسی فرم " + form.GetType().Name); return true; }

            // If the form key itself was granted, only ViewCost can have failed, so the message
            // names the cost restriction; otherwise it names the form's key.
            string hidden = Can(key) ? TitleOf(ViewCost) : TitleOf(key);
            clsAuditLog.Write("دسترسی رد شد", null, null, "فرم: " + hidden + " (" + form.GetType().Name + ")");
            AppMessageBox.Show(clsDigits.Convert("شما اجازه دسترسی به «" + hidden + "» را ندارید.\n\nبرای گرفتن دسترسی با مدیر سیستم تماس بگیرید."), "عدم دسترسی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>عنوان فرم برای لاگ؛ برای فاکتور و دریافت/پرداخت بر حسب نوع سند و حالت ساخته می‌شود.</summary>
        internal static string LogTitle(Form form, string key)
        {
            // Invoices take their title from the invoice type: type 0 has a fixed sale title,
            // other types come from clsInvoicePrint. Receipt and pay documents are recognized by
            // key prefix, and every other form uses TitleOf. A mode suffix comes from the key's
            // last segment, so "doc.pay.edit" gives the pay-document title, an arrow and the edit
            // title.
            string invoice = null;

            if (form.GetType().Name == "frmInvoice")
            {
                object type = FieldValue(form, "_InvoiceType");
                byte t = type == null ? (byte)0 : Convert.ToByte(type);
                invoice = t == 0 ? "فاکتور فروش" : clsInvoicePrint.InvoiceTypeTitle(t);
            }
            else if (key.StartsWith("doc.receipt.", StringComparison.Ordinal)) invoice = "سند دریافت";
            else if (key.StartsWith("doc.pay.", StringComparison.Ordinal)) invoice = "سند پرداخت";

            if (invoice == null) return TitleOf(key);

            string m = key.EndsWith(".new", StringComparison.Ordinal) ? "ثبت جدید" : key.EndsWith(".edit", StringComparison.Ordinal) ? "اصلاح" : key.EndsWith(".view", StringComparison.Ordinal) ? "مشاهده" : null;
            return m == null ? invoice : invoice + " ← " + m;
        }

        private static void LogOpen(string key, string title)
        {
            // Nothing is logged before login.
            if (clsPublic.shortUserID <= 0) return;

            lock (lastOpenLog)
            {
                DateTime at;
                // Throttled per key, not per form instance: opening the same key twice within a
                // minute logs once, even from different forms that share the key.
                if (lastOpenLog.TryGetValue(key, out at) && DateTime.UtcNow - at < TimeSpan.FromMinutes(1)) return;
                lastOpenLog[key] = DateTime.UtcNow;
            }

            // The audit write runs after the lock is released.
            clsAuditLog.Write("باز کردن فرم", title, null, title);
        }

        /// <summary>
        /// آیا کاربر جاری می‌تواند از دکمه یا زبانه مشخص فرم استفاده کند؟
        /// </summary>
        public static bool CanUseControl(Form form, string controlName)
        {
            // Unrestricted users, unbound controls and any error all give true. Only a bound
            // control whose key is denied gives false, and "{mode}" falls back to view.
            try
            {
                if (IsUnrestricted) return true;
                EnsureCatalog();

                string key;
                if (!controlKeys.TryGetValue(form.GetType().Name + "." + controlName, out key)) return true;
                return Can(key.Replace("{mode}", ModeOf(form.Tag, "view")));
            }
            catch (Exception) { return true; }
        }

        /// <summary>
        /// Uses Can, so the manager exception applies. On denial it writes an audit entry and shows
        /// a warning owned by owner.
        /// </summary>
        public static bool Demand(string key, IWin32Window owner)
        {
            if (Can(key)) return true;
            clsAuditLog.Write("دسترسی رد شد", null, null, TitleOf(key));
            AppMessageBox.Show(owner, clsDigits.Convert("شما اجازه «" + TitleOf(key) + "» را ندارید.\n\nبرای گرفتن دسترسی با مدیر سیستم تماس بگیرید."), "عدم دسترسی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>
        /// همه دکمه‌های یک فرم و زیر دکمه‌های منو را که برای این کاربر باز نیستند قفل می‌کند.
        /// </summary>
        public static void ApplyControls(Form form)
        {
            // Only bindings whose path starts with this form's class name are considered. The
            // control tree is scanned lazily, only once a denied binding is found, and then
            // reused.
            try
            {
                if (IsUnrestricted) return;
                EnsureCatalog();

                string prefix = form.GetType().Name + ".";
                string mode = ModeOf(form.Tag, "view");

                Dictionary<string, Control> controls = null;
                foreach (KeyValuePair<string, string> pair in controlKeys)
                {
                    if (!pair.Key.StartsWith(prefix, StringComparison.Ordinal) || Can(pair.Value.Replace("{mode}", mode))) continue;

                    if (controls == null) controls = ControlsByName(form);

                    string name = pair.Key.Substring(prefix.Length);
                    Control c;
                    // A name found in the Controls tree is locked. Otherwise the name is tried as
                    // a form field holding a ToolStripItem, because menu items are not controls
                    // and cannot be reached through Controls.
                    if (controls.TryGetValue(name, out c)) { Lock(c); continue; }

                    ToolStripItem t = FieldValue(form, name) as ToolStripItem;
                    if (t != null) Lock(t);
                }

                // بدون دسترسی حذف، دکمه‌های حذف فرم هم قفل می‌شوند.
                string formKey = ResolveForm(form);
                if (formKey != null)
                {
                    // The delete key is the form key with its last segment replaced, so
                    // "def.product.open" becomes "def.product.delete". It applies only when that
                    // key exists in the catalog, so "rep.sales.open", which has no delete node,
                    // leaves delete buttons alone.
                    string deleteKey = formKey.Substring(0, formKey.LastIndexOf('.')) + ".delete";
                    if (nodesByKey.ContainsKey(deleteKey) && !Can(deleteKey))
                        foreach (Control c in ControlsByName(form).Values)
                            if (c.Name == "btnDeleteJaltelin" || c.Name == "btnDelete") Lock(c);
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "اعمال دسترسی روی دکمه\u200cهای " + form.GetType().Name); }
        }

        /// <summary>
        /// Depth-first over Controls. Unnamed controls are skipped, and the first control met with
        /// a given name wins over later duplicates.
        /// </summary>
        private static Dictionary<string, Control> ControlsByName(Control root)
        {
            Dictionary<string, Control> result = new Dictionary<string, Control>(StringComparer.Ordinal);
            Stack<Control> stack = new Stack<Control>();
            stack.Push(root);
            while (stack.Count > 0)
            {
                Control c = stack.Pop();
                if (!string.IsNullOrEmpty(c.Name) && !result.ContainsKey(c.Name)) result.Add(c.Name, c);
                foreach (Control child in c.Controls) stack.Push(child);
            }
            return result;
        }

        /// <summary>
        /// دکمه را غیرفعال می‌کند و اگر بعداً دوباره فعال شود، آن را دوباره غیرفعال می‌کند.
        /// دکمه‌های حذف پنهان هم می‌شوند.
        /// </summary>
        private static void Lock(Control c)
        {
            // Disabled on every call, but the handlers are attached only once.
            c.Enabled = false;

            object marker;
            if (locked.TryGetValue(c, out marker)) return;
            locked.Add(c, lockMarker);

            // If other code re-enables the control, this handler turns it off again, so the form's
            // own enabling logic cannot undo the lock.
            c.EnabledChanged += delegate
            {
                if (c.Enabled) c.Enabled = false;
            };

            // Delete buttons are also hidden and kept hidden the same way.
            if (c.Name == "btnDeleteJaltelin" || c.Name == "btnDelete")
            {
                c.Visible = false;
                c.VisibleChanged += delegate { if (c.Visible) c.Visible = false; };
            }
        }

        private static void Lock(ToolStripItem item)
        {
            item.Enabled = false;
            // Menu items also get a tooltip saying that there is no access.
            item.ToolTipText = "بدون دسترسی";

            object marker;
            if (locked.TryGetValue(item, out marker)) return;
            locked.Add(item, lockMarker);

            item.EnabledChanged += delegate
            {
                if (item.Enabled) item.Enabled = false;
            };
        }

        // ------------------------------------------------------------ sweep

        private static bool installed;

        /// <summary>
        /// هر فرم بازی را (از هر جا که باز شده باشد) در زمان بیکاری برنامه بررسی می‌کند.
        /// </summary>
        public static void Install()
        {
            // Idempotent: the handler is attached only once, however often Install is called.
            if (installed) return;
            installed = true;
            Application.Idle += Application_Idle;
        }

        /// <summary>
        /// Runs on each idle. It updates the audit log's current form title from the active form,
        /// then handles each open form once: it checks access, closes denied forms, and wires the
        /// grids of allowed ones.
        /// </summary>
        private static void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                Form active = Form.ActiveForm;
                if (active != null) clsAuditLog.CurrentFormTitle = FormTitle(active);

                // OpenForms is copied first, because closing or opening forms during the loop
                // would change the collection.
                List<Form> openNow = new List<Form>();
                foreach (Form f in Application.OpenForms) openNow.Add(f);
                foreach (Form f in openNow)
                {
                    object existing;
                    // Each form is handled once; the weak table forgets it after it is collected.
                    if (attached.TryGetValue(f, out existing)) continue;
                    attached.Add(f, lockMarker);

                    // frmJaltelin forms skip the access check here but still get their grids
                    // wired.
                    if (!(f is frmJaltelin) && !CheckFormOnLoad(f))
                    {
                        Form denied = f;
                        // Close is posted with BeginInvoke instead of being called inside the Idle
                        // handler, and errors while closing are ignored.
                        denied.BeginInvoke(new Action(delegate { try { denied.Close(); } catch (Exception) { } }));
                        continue;
                    }

                    AttachGrids(f);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// عنوان فرم برای لاگ: از کلید دسترسی، یا از برچسب عنوان، یا از متن فرم.
        /// </summary>
        private static string FormTitle(Form f)
        {
            // Prefers LogTitle of the form's access key. Otherwise it uses a title label, then the
            // form's Text, and finally the class name.
            string key = null;
            try { key = ResolveForm(f); } catch (Exception) { }
            if (key != null) return LogTitle(f, key);

            Control label = f.Controls.Find("lblTitr", true).FirstOrDefault() ?? f.Controls.Find("lblTitrJaltelin", true).FirstOrDefault();
            string t = label != null && label.Text.Trim().Length > 0 ? label.Text : f.Text;
            t = (t ?? "").Trim();
            return t.Length > 0 ? t : f.GetType().Name;
        }

        // ------------------------------------------------------------ پنهان کردن بهای تمام شده

        /// <summary>عبارت‌هایی که در عنوان ستون‌های قیمت خرید، بهای تمام شده یا سود می‌آیند.</summary>
        private static readonly string[] costWords = { "میانگین موزون", "آخرین خرید", "قیمت خرید", "فی خرید", "بهای تمام شده", "بهای تمام\u200Cشده", "قیمت تمام شده", "بهای کالا", "ارزش موجودی (خرید)", "به قیمت خرید", "FIFO", "LIFO", "فایفو", "سود" };

        /// <summary>
        /// Case-insensitive substring match against costWords, so for example a header "FIFO value"
        /// counts as a cost header.
        /// </summary>
        private static bool IsCostHeader(string header)
        {
            if (string.IsNullOrEmpty(header)) return false;
            foreach (string w in costWords)
                if (header.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0) return true;
            return false;
        }

        /// <summary>
        /// فقط ستون‌های فقط‌خواندنی با عنوان هزینه‌ای پنهان می‌شوند، نه ستون‌هایی که کاربر در آن‌ها مقدار وارد می‌کند.
        /// </summary>
        private static bool IsCostColumn(UI.GridViewColumn column)
        {
            // Only read-only columns, or columns whose template is read-only, count. Columns the
            // user types into stay visible and unmasked.
            if (column == null || !IsCostHeader(column.HeaderText)) return false;
            return column.ReadOnly || (column.OwnerTemplate != null && column.OwnerTemplate.ReadOnly);
        }

        private static bool IsCostColumn(DataGridViewColumn column)
        {
            // DataGridView counterpart: in a read-only grid, every column with a cost header
            // counts.
            if (column == null || !IsCostHeader(column.HeaderText)) return false;
            return column.ReadOnly || (column.DataGridView != null && column.DataGridView.ReadOnly);
        }
        /// <summary>
        /// Shown instead of the value in cost cells that remain visible.
        /// </summary>
        public const string HiddenText = "•••";

        /// <summary>
        /// Hides each visible read-only cost column for users without ViewCost, and swallows any
        /// error so that a grid problem does not stop the form.
        /// </summary>
        private static void HideCostColumns(UI.RadGridView grid)
        {
            try
            {
                // The permission is checked on each call, so a change of user takes effect the
                // next time the columns change.
                if (CanSeeCost) return;
                foreach (UI.GridViewColumn c in grid.Columns)
                    if (c.IsVisible && IsCostColumn(c)) c.IsVisible = false;
            }
            catch (Exception) { }
        }

        private static void HideCostColumns(DataGridView grid)
        {
            try
            {
                if (CanSeeCost) return;
                foreach (DataGridViewColumn c in grid.Columns)
                    if (c.Visible && IsCostColumn(c)) c.Visible = false;
            }
            catch (Exception) { }
        }

        /// <summary>مقدار ستون‌های هزینه‌ای که هنوز دیده می‌شوند با علامت جایگزین می‌شود.</summary>
        private static void Rad_CellFormatting(object sender, UI.CellFormattingEventArgs e)
        {
            try
            {
                // The header row is skipped, so the column title stays readable while the cells
                // are masked.
                if (e.CellElement == null || e.CellElement.RowInfo is UI.GridViewTableHeaderRowInfo || CanSeeCost) return;
                if (IsCostColumn(e.CellElement.ColumnInfo)) e.CellElement.Text = HiddenText;
            }
            catch (Exception) { }
        }

        private static void Dgv_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Negative indexes are header cells and are left alone.
                if (e.ColumnIndex < 0 || e.RowIndex < 0 || CanSeeCost) return;
                if (IsCostColumn(((DataGridView)sender).Columns[e.ColumnIndex]))
                {
                    // FormattingApplied tells the grid that the value needs no further formatting.
                    e.Value = HiddenText;
                    e.FormattingApplied = true;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Recursively hooks a control tree. Grids get formatting and column handlers, and every
        /// control gets a ControlAdded handler so controls added later are wired too. Non-form
        /// controls are recorded in attached so they are wired only once.
        /// </summary>
        private static void AttachGrids(Control c)
        {
            object marker;
            // Application_Idle records forms before it calls this, so forms are neither skipped
            // nor added again here.
            if (attached.TryGetValue(c, out marker) && !(c is Form)) return;
            if (!(c is Form)) attached.Add(c, lockMarker);

            UI.RadGridView rad = c as UI.RadGridView;
            if (rad != null)
            {
                rad.CellFormatting += Rad_CellFormatting;
                // Hiding is applied again after data binding and whenever the columns change,
                // because both can add cost columns.
                rad.DataBindingComplete += delegate { HideCostColumns(rad); };
                rad.Columns.CollectionChanged += delegate { HideCostColumns(rad); };
                HideCostColumns(rad);
            }

            DataGridView dgv = c as DataGridView;
            if (dgv != null)
            {
                dgv.CellFormatting += Dgv_CellFormatting;
                dgv.DataBindingComplete += delegate { HideCostColumns(dgv); };
                dgv.ColumnAdded += delegate { HideCostColumns(dgv); };
                HideCostColumns(dgv);
            }

            // The handler goes on every control, not only on grids, because a grid can be added
            // later inside any container.
            c.ControlAdded += delegate(object s, ControlEventArgs e) { AttachGrids(e.Control); };
            foreach (Control child in c.Controls) AttachGrids(child);
        }

        // ------------------------------------------------------------ محدودیت حساب هنگام ذخیره

        /// <summary>
        /// پیش از ذخیره، سندها، فاکتورها و ردیف‌های سند را بررسی می‌کند تا با حساب بسته‌شده ثبت نشوند.
        /// اسناد خودکار بررسی نمی‌شوند.
        /// </summary>
        public static void CheckChangeSet(DataContext db)
        {
            // Does nothing for users without an account list. Otherwise each pending insert and
            // update is checked with CanUseAccount; deletions are not checked.
            if (!HasAccountRestriction) return;

            BellaVanRepositorydbmlDataContext ctx = db as BellaVanRepositorydbmlDataContext;
            ChangeSet changes = db.GetChangeSet();
            // An entity of none of the three handled types keeps customer 0 and passes.
            foreach (object entity in changes.Inserts.Concat(changes.Updates))
            {
                long customer = 0;

                TblAccount account = entity as TblAccount;
                if (account != null)
                {
                    // Automatic documents are skipped entirely.
                    if (account.Automatic == 1) continue;
                    customer = account.CustomerID;
                }

                TblInvoice invoice = entity as TblInvoice;
                if (invoice != null) customer = invoice.CustomerID;

                TblAccountDetail detail = entity as TblAccountDetail;
                if (detail != null)
                {
                    // Detail rows of an automatic document are skipped as well.
                    if (IsAutomatic(ctx, detail)) continue;
                    // A detail row has two sides. If the debit account is blocked, it is the one
                    // reported; otherwise the creditor is checked. Example: debit 10 allowed and
                    // creditor 20 blocked makes customer 20, and the save is refused.
                    customer = !CanUseAccount(detail.DebitID) ? detail.DebitID : detail.CreditorID;
                }

                if (customer > 0 && !CanUseAccount(customer))
                {
                    string name = null;
                    // The name is looked up in the same context. If the lookup fails, or the
                    // context is of another type, the id is shown instead.
                    try { name = ctx != null ? ctx.TblCustomers.Where(c => c.CustomerID == customer).Select(c => c.CustomerName).FirstOrDefault() : null; }
                    catch (Exception) { }
                    name = name ?? customer.ToString();

                    clsAuditLog.Write("دسترسی رد شد", "حساب", customer.ToString(), "تلاش برای ثبت با حساب ممنوع: " + name.Trim());
                    // The audit entry is written before the exception, which carries the message
                    // shown to the user.
                    throw new AccessDeniedException(clsDigits.Convert("شما اجازه استفاده از حساب «" + name.Trim() + "» را ندارید. برای گرفتن دسترسی با مدیر سیستم تماس بگیرید."));
                }
            }
        }

        /// <summary>
        /// Uses the already-loaded parent document when there is one, otherwise queries it by
        /// AccountID. Any error counts as not automatic, so the row is checked.
        /// </summary>
        private static bool IsAutomatic(BellaVanRepositorydbmlDataContext ctx, TblAccountDetail detail)
        {
            try
            {
                TblAccount account = detail.TblAccount;
                if (account != null) return account.Automatic == 1;
                if (ctx != null && detail.AccountID > 0)
                    return ctx.TblAccounts.Where(a => a.AccountID == detail.AccountID).Select(a => a.Automatic).FirstOrDefault() == 1;
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Shows the warning without writing an audit entry, unlike Demand.
        /// </summary>
        public static bool DemandAccount(long customerId, string name, IWin32Window owner)
        {
            if (CanUseAccount(customerId)) return true;
            AppMessageBox.Show(owner, clsDigits.Convert("شما اجازه استفاده از حساب «" + (name ?? "").Trim() + "» را ندارید.\n\nبرای گرفتن دسترسی با مدیر سیستم تماس بگیرید."), "عدم دسترسی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
    }
}
