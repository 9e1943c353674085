namespace BellaVan;

/// <summary>
/// What the system log records for each user. New installs keep it short: only sign-in and
/// sign-out are recorded unless a user's setting asks for more.
/// </summary>
internal static class clsLogSettings
{
      /// <summary>Sign-in and sign-out – one row each time someone starts working.</summary>
      public const LogCategory DefaultCategories = LogCategory.Login;

      /// <summary>
      /// Every category that has a switch in Titles.
      /// </summary>
      public const LogCategory AllOptional =
            LogCategory.Login | LogCategory.OpenForm | LogCategory.Insert | LogCategory.Update | LogCategory.Send;

      private static string ensuredFor;
      private static readonly object ensureLock = new object();

      private static void EnsureTable(System.Data.SqlClient.SqlConnection con)
      {
            // The table check runs once per connection string. Switching databases repeats it, and
            // the lock keeps two threads from issuing the CREATE at once.
            if (ensuredFor == clsPublic.strConnectionString) return;
            lock (ensureLock)
            {
                  if (ensuredFor == clsPublic.strConnectionString) return;
                  try
                  {
                        using (var c = new System.Data.SqlClient.SqlCommand(
                              "IF OBJECT_ID(N'[dbo].[TblLogSetting]', N'U') IS NULL " +
                              "CREATE TABLE [dbo].[TblLogSetting] ( " +
                              "[UserID] SMALLINT NOT NULL CONSTRAINT [PK_TblLogSetting] PRIMARY KEY, " +
                              "[Categories] INT NOT NULL, " +
                              "[ModifiedBy] NVARCHAR(100) NULL, " +
                              "[ModifiedAt] DATETIME NOT NULL CONSTRAINT [DF_TblLogSetting_ModifiedAt] DEFAULT (GETDATE()))", con))
                              c.ExecuteNonQuery();
                  }
                  catch (System.Data.SqlClient.SqlException)
                  {
                        // Read-only grant: fine as long as somebody created the table first.
                        using (var c = new System.Data.SqlClient.SqlCommand(
                              "SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblLogSetting]', N'U') IS NULL THEN 0 ELSE 1 END", con))
                              if ((int)c.ExecuteScalar() == 0) throw;
                  }
                  // Set only after success. A rethrow from the catch leaves it unset, so the next
                  // call tries again.
                  ensuredFor = clsPublic.strConnectionString;
            }
      }

      /// <summary>True when the signed-in user's setting asks for this kind of action.</summary>
      public static bool Enabled(LogCategory category)
      {
            short userId = clsPublic.shortUserID;
            // A user id of zero or less means nobody is signed in, and None asks for nothing, so
            // neither touches the database.
            if (userId <= 0 || category == LogCategory.None) return false;   // nobody signed in yet – nothing is recorded
            // Any overlapping bit counts. Insert | Update is true when only Update is on.
            return (For(userId) & category) != 0;
      }

      /// <summary>What one user is set to; anybody without a saved choice gets the default.</summary>
      public static LogCategory For(short userId)
      {
            var all = Load(false);
            return all != null && all.TryGetValue(userId, out var v) ? v : DefaultCategories;
      }

      // ---------------------------------------------------------------------
      // Loading. Read once per couple of minutes: it is called from the log
      // path itself, so it must not turn into an extra query per form.
      // ---------------------------------------------------------------------

      private static readonly object cacheLock = new object();
      /// <summary>
      /// A change saved on another machine shows up here within this long.
      /// </summary>
      private static readonly System.TimeSpan CacheLife = System.TimeSpan.FromMinutes(2);
      private static System.Collections.Generic.Dictionary<short, LogCategory> cache;
      private static string cacheFor;
      private static System.DateTime cacheTime;

      public static System.Collections.Generic.Dictionary<short, LogCategory> Load(bool fresh)
      {
            // Only the cache check is locked. Two callers that miss together both query, and
            // whichever stores last wins.
            lock (cacheLock)
                  if (!fresh && cache != null && cacheFor == clsPublic.strConnectionString
                        && System.DateTime.UtcNow - cacheTime < CacheLife)
                        return cache;

            var result = new System.Collections.Generic.Dictionary<short, LogCategory>();
            // Nothing is cached here, so once a connection string is set the next call reads the
            // table.
            if (string.IsNullOrEmpty(clsPublic.strConnectionString)) return result;
            try
            {
                  // Runs outside any ambient transaction the caller holds, so a log-path read
                  // neither joins nor is rolled back with the caller's work.
                  using (new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Suppress))
                  using (var con = new System.Data.SqlClient.SqlConnection(clsPublic.strConnectionString))
                  {
                        con.Open();
                        EnsureTable(con);
                        using (var cmd = new System.Data.SqlClient.SqlCommand(
                              "SELECT [UserID], [Categories] FROM [dbo].[TblLogSetting]", con))
                        using (var dr = cmd.ExecuteReader())
                              while (dr.Read()) result[dr.GetInt16(0)] = (LogCategory)dr.GetInt32(1);
                  }
            }
            catch (System.Exception ex)
            {
                  clsErrorLog.Write(ex, "خواندن تنظیمات لاگ سیستم");
                  // On a failed read, the last good cache for the same database is kept. Without
                  // one, the empty result below is cached, and everybody gets the default for up
                  // to two minutes.
                  lock (cacheLock) if (cache != null && cacheFor == clsPublic.strConnectionString) return cache;
            }

            lock (cacheLock) { cache = result; cacheFor = clsPublic.strConnectionString; cacheTime = System.DateTime.UtcNow; }
            return result;
      }

      // ---------------------------------------------------------------------
      // Editing. Every change is logged (which also makes the setting
      // self-documenting).
      // ---------------------------------------------------------------------

      public static bool CanEdit => clsAccess.IsUnrestricted || clsAccess.CanManageUsers;

      public static void Save(System.Collections.Generic.IDictionary<short, LogCategory> changes,
            System.Func<short, string> userName)
      {
            if (changes == null || changes.Count == 0) return;
            // A forced read so the comparison below uses what is stored now, not a copy up to two
            // minutes old.
            var before = Load(true);       // what it was, before we touch it

            // The save commits on its own, even when called inside a wider transaction.
            using (new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            using (var con = new System.Data.SqlClient.SqlConnection(clsPublic.strConnectionString))
            {
                  con.Open();
                  EnsureTable(con);
                  using (var tx = con.BeginTransaction())
                  {
                        // One update-or-insert per user, all in one transaction. Either every
                        // change is stored or none is.
                        foreach (var kv in changes)
                        using (var cmd = new System.Data.SqlClient.SqlCommand(
                              "UPDATE [dbo].[TblLogSetting] SET [Categories] = @c, [ModifiedBy] = @by, [ModifiedAt] = GETDATE() WHERE [UserID] = @u; " +
                              "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[TblLogSetting] ([UserID], [Categories], [ModifiedBy]) VALUES (@u, @c, @by)", con, tx))
                        {
                              cmd.Parameters.AddWithValue("@u", kv.Key);
                              cmd.Parameters.AddWithValue("@c", (int)kv.Value);
                              // With no current name, ModifiedBy is stored as NULL.
                              cmd.Parameters.AddWithValue("@by", (object)clsAuditLog.CurrentUserNameForLog ?? System.DBNull.Value);
                              cmd.ExecuteNonQuery();
                        }
                        tx.Commit();
                  }
            }

            // Re-read now, or Enabled would go on using the old cache for up to two minutes.
            Load(true);   // so this session sees it right away

            foreach (var kv in changes)
            {
                  // A user with no saved row counts as having the default, so saving the default
                  // for that user logs nothing.
                  if (!before.TryGetValue(kv.Key, out var was)) was = DefaultCategories;
                  // Unchanged values are written but not logged.
                  if (was == kv.Value) continue;
                  clsAuditLog.Write("تنظیم لاگ", "تنظیم لاگ سیستم", kv.Key.ToString(),
                        "کاربر: " + userName(kv.Key) + "\nقبلی: " + Describe(was) + "\nجدید: " + Describe(kv.Value));
            }
      }

      /// <summary>The value in words, for the change log and for anyone comparing notes.</summary>
      public static string Describe(LogCategory value)
      {
            var parts = new System.Collections.Generic.List<string>();
            foreach (var kv in Titles)
                  if ((value & kv.Key) != 0) parts.Add(kv.Value);
            // With no optional bit set, the fixed label for the always-logged activities is
            // returned instead of an empty string.
            return parts.Count != 0 ? string.Join("، ", parts) : "فقط کارهای خطرساز و هشدارها";
      }

      /// <summary>The optional categories, with their labels, in the order the form lists them.</summary>
      public static readonly System.Collections.Generic.KeyValuePair<LogCategory, string>[] Titles =
      {
            new System.Collections.Generic.KeyValuePair<LogCategory, string>(LogCategory.Login,    "ورود و خروج"),
            new System.Collections.Generic.KeyValuePair<LogCategory, string>(LogCategory.OpenForm, "باز کردن فرم\u200Cها"),
            new System.Collections.Generic.KeyValuePair<LogCategory, string>(LogCategory.Insert,   "ثبت رکورد تازه"),
            new System.Collections.Generic.KeyValuePair<LogCategory, string>(LogCategory.Update,   "اصلاح تعاریف و رکوردها"),
            new System.Collections.Generic.KeyValuePair<LogCategory, string>(LogCategory.Send,     "ارسال پیامک، ایمیل و پیام\u200Cرسان"),
      };

      /// <summary>Always logged – shown as text, not as switches, so nobody thinks they can turn them off.</summary>
      public static readonly string[] AlwaysLogged =
      {
            "حذف هر رکورد (قابل بازیابی) و بازیابی آن",
            "دسترسی رد شده و تلاش برای ورود کاربر غیرفعال",
            "تغییر نقش\u200Cها، دسترسی\u200Cها، کاربران و تنظیمات برنامه",
            "هشدارهایی که کاربر به آن جواب داد (مثلا «با این حال ذخیره شود؟»)",
            "ارسال به سامانه مودیان و تغییر تنظیمات آن",
            "تغییر همین تنظیمات لاگ",
      };
}

public sealed class RestoreResult
{
      public bool Ok;
      public int Count;
      public string Message;
}
