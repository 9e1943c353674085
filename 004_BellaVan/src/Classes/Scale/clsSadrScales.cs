/*
 * Reads sales receipts, returns, items and scale devices from the scale software's own SQL Server
 * database, and writes item names and prices back to it. Every database call goes through Use,
 * which opens one connection per call outside any ambient transaction. ShapeOf probes which
 * optional tables and columns exist and caches the answer per connection string, so later queries
 * pick column lists that fit the installed schema. Sales and Returns first collect ids to read
 * from a retry list, an overlap window behind the cursor's last seen id and a batch of newer ids,
 * then load full documents with their lines. Detect and FindDatabases search the local machine and
 * then the network for servers holding the sales tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace BellaVan.Classes.Scale
{
   /// <summary>
   /// خواندن نرم\u200Cافزار Sadr Scales از SQL Server خودش.
   ///
   /// جدول‌های به کار رفته: SADR_Total (هدر فاکتور)، SADR_Detail (ردیف کالا)، SADR_Item (کالاها)،
   /// SADR_ItemClass (گروه کالا)، SADR_Scale (ترازوها) و در نسخه‌های تازه SADR_Returns (مرجوعی).
   ///
   /// فروش: ردیف‌های SADR_Total به ترتیب TotalID خوانده می‌شوند. مرجوعی فقط در نسخه\u200Cهایی که
   /// جدول SADR_Returns با ستون ReturnBatchID دارند خوانده می‌شود؛ هر گروه برگشتی یک فاکتور جداست
   /// و TotalID اصلی‌اش را هم دارد. نسخه‌های قدیمی‌تر فقط فروش می‌فرستند.
   /// </summary>
   internal sealed class clsSadrScales : IScaleSource
   {
      /// <summary>
      /// Which optional schema features the connected database has, filled once by ShapeOf; every
      /// flag stays false when the probe returns no row.
      /// </summary>
      sealed class Shape
      {
         /// <summary>
         /// Each flag is true only when every column or table checked for it exists, so queries can
         /// use a real column or substitute a typed constant.
         /// </summary>
         public bool Payment, Received, Returns, ReturnBatch, Seller, DetailNames;
      }

      /// <summary>پنجره همپوشانی هنگام بازخوانی شناسه‌های پیش از آخرین شناسه دیده‌شده.</summary>
      internal const int Window = 400;

      /// <summary>
      /// Builds the connection string from the link, trimming server and database and treating null
      /// as empty. The same string is the cache key for shapes, so any change in server, database,
      /// auth mode, user or password gives a separate cache entry.
      /// </summary>
      internal static string ConnectionString(
         ScaleLink link,
         int timeoutSeconds = 15)
      {
         // Pooling stays on because every operation opens and closes its own connection through
         // Use.
         SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder
         {
            DataSource = (link.Server ?? "").Trim(),
            InitialCatalog = (link.Database ?? "").Trim(),
            IntegratedSecurity = link.WindowsAuth,
            ConnectTimeout = timeoutSeconds, //حتی در اسکن شبکه هم صبر بی‌پایان ممنوع است
            ApplicationName = "NorveRex Scale Link",
            Pooling = true
         };
         // SQL login credentials are set only when Windows authentication is off; with integrated
         // security the user and password fields are left unset.
         if (!link.WindowsAuth)
         {
            csb.UserID = link.User ?? "";
            csb.Password = link.Password ?? "";
         }
         return csb.ConnectionString;
      }

      /// <summary>
      /// Runs work on a freshly opened connection and returns its result. The connection is
      /// disposed when work returns, so any reader or result must be fully consumed inside work.
      /// Exceptions from Open or work propagate to the caller.
      /// </summary>
      static T Use<T>(ScaleLink link, Func<SqlConnection, T> work, int timeoutSeconds = 15)
      {
         //TransactionScope برنامه روی این اتصال تراکنش توزیعی می\u200Cسازد و MSDTC
         //در ماشین‌های بدون آن خطای «مدیر هماهنگ\u200Cکننده توزیعی» می\u200Cدهد؛ برای
         //بانک ترازو هیچ تراکنشی لازم نیست.
         using (new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Suppress))
         using (SqlConnection c = new SqlConnection(ConnectionString(link, timeoutSeconds)))
         {
            c.Open();
            return work(c);
         }
      }

      /// <summary>ستون‌هایی که در نسخه بانک وجود دارند، به ازای هر رشته اتصال.</summary>
      static readonly Dictionary<string, Shape> shapes = new Dictionary<string, Shape>();

      /// <summary>
      /// The cache lookup and the cache write each take the lock, but the probe query runs outside
      /// it. Two threads may therefore probe the same database at once; both write the same flags,
      /// and the later write wins.
      /// </summary>
      static Shape ShapeOf(ScaleLink link, SqlConnection c)
      {
         // The key is built with the default timeout, so the cached shape is shared however long
         // the caller's own connection timeout is.
         string key = ConnectionString(link);
         lock (shapes)
            if (shapes.TryGetValue(key, out Shape cached))
               return cached;
         Shape s = new Shape();
         // COL_LENGTH and OBJECT_ID return NULL for missing objects instead of failing, so one
         // query works on every schema version. The column order here must match the GetInt32
         // indexes read below.
         const string sql = @"SELECT
    CASE WHEN COL_LENGTH('dbo.SADR_Total', 'PaymentMethod') IS NOT NULL
          AND COL_LENGTH('dbo.SADR_Total', 'CardPaymentAmount') IS NOT NULL THEN 1 ELSE 0 END,
    CASE WHEN COL_LENGTH('dbo.SADR_Total', 'ReceivedAt') IS NOT NULL THEN 1 ELSE 0 END,
    CASE WHEN OBJECT_ID('dbo.SADR_Returns') IS NOT NULL THEN 1 ELSE 0 END,
    CASE WHEN COL_LENGTH('dbo.SADR_Returns', 'ReturnBatchID') IS NOT NULL THEN 1 ELSE 0 END,
    CASE WHEN COL_LENGTH('dbo.SADR_Total', 'SellerName') IS NOT NULL THEN 1 ELSE 0 END,
    CASE WHEN COL_LENGTH('dbo.SADR_Detail', 'ItemName') IS NOT NULL
          AND COL_LENGTH('dbo.SADR_Detail', 'ItemCode') IS NOT NULL
          AND COL_LENGTH('dbo.SADR_Detail', 'Barcode') IS NOT NULL THEN 1 ELSE 0 END";
         using (SqlCommand cmd = new SqlCommand(sql, c))
         using (SqlDataReader r = cmd.ExecuteReader())
            if (r.Read())
            {
               s.Payment = r.GetInt32(0) == 1;
               s.Received = r.GetInt32(1) == 1;
               s.Returns = r.GetInt32(2) == 1;
               s.ReturnBatch = r.GetInt32(3) == 1;
               s.Seller = r.GetInt32(4) == 1;
               s.DetailNames = r.GetInt32(5) == 1;
            }
         // A shape is cached even when the probe returned no row, so later calls reuse the
         // all-false flags until ForgetShape clears them.
         lock (shapes) shapes[key] = s;
         return s;
      }

      /// <summary>ساختار به خاطر سپرده این اتصال را از یاد می‌برد.</summary>
      internal static void ForgetShape(ScaleLink link)
      {
         // The next ShapeOf for this link will query the database again.
         lock (shapes) shapes.Remove(ConnectionString(link));
      }

      /// <summary>تست اتصال: ساختار نرم‌افزار (جدول‌های موجود در بانک)، فهرست ترازوها و تعداد فاکتورها.</summary>
      public ScaleProbe Test(ScaleLink link)
      {
         // Ok stays false and Version stays unset on every early return and on every caught
         // exception, so callers can rely on Ok alone.
         ScaleProbe probe = new ScaleProbe();
         // Empty or whitespace-only server or database names are rejected before any connection
         // attempt.
         if ((link.Server ?? "").Trim().Length == 0
            || (link.Database ?? "").Trim().Length == 0)
         {
            probe.Message = "نشانی سرور و نام بانک اطلاعاتی نرم‌افزار ترازو را وارد کنید.";
            return probe;
         }
         try
         {
            // Clearing the cache first makes the flags below reflect the database as it is now,
            // not an earlier probe.
            ForgetShape(link); //تست همیشه ساختار امروز بانک را می‌خواند
            return Use(link, c =>
            {
               // All three core tables must exist; otherwise the connection works but the database
               // is reported as the wrong one and no devices are listed.
               const string shapeSql = "SELECT CASE WHEN OBJECT_ID('dbo.SADR_Total') IS NOT NULL AND OBJECT_ID('dbo.SADR_Detail') IS NOT NULL AND OBJECT_ID('dbo.SADR_Scale') IS NOT NULL THEN 1 ELSE 0 END";
               using (SqlCommand cmd = new SqlCommand(shapeSql, c))
                  if (Convert.ToInt32(cmd.ExecuteScalar()) != 1)
                  {
                     probe.Message = "به سرور وصل شد ولی جدول‌های فروش Sadr Scales (SADR_Total، SADR_Detail، SADR_Scale) در این بانک نیست؛ نام بانک را درست انتخاب کنید.";
                     return probe;
                  }

               // Runs only after the core tables are confirmed, and stores fresh flags that later
               // Sales and Returns calls reuse.
               Shape shape = ShapeOf(link, c);
               // ISNULL supplies defaults so GetString never meets NULL; a NULL Used value counts
               // as active.
               const string scaleSql = "SELECT ScaleID, ISNULL(Category, N''), ISNULL(DeviceName, N''), ISNULL(ScaleIP, ''), ISNULL(Status, ''), ISNULL(Used, 1) FROM dbo.SADR_Scale ORDER BY ScaleID";
               using (SqlCommand cmd = new SqlCommand(scaleSql, c))
               using (SqlDataReader r = cmd.ExecuteReader())
                  while (r.Read())
                     probe.Devices.Add(new ScaleDevice
                     {
                        Id = r.GetInt32(0),
                        Model = r.GetString(1),
                        Name = r.GetString(2),
                        Ip = r.GetString(3),
                        Status = r.GetString(4),
                        Active = Convert.ToInt32(r.GetValue(5)) != 0
                     });

               //تعداد فاکتورهای ثبت شده در نرم‌افزار ترازو
               int receipts = 0;
               // COUNT_BIG returns bigint, and the value is clamped to int.MaxValue so
               // Convert.ToInt32 cannot overflow on a very large table.
               const string countSql = "SELECT COUNT_BIG(*) FROM dbo.SADR_Total";
               using (SqlCommand cmd = new SqlCommand(countSql, c))
                  receipts = Convert.ToInt32(Math.Min(int.MaxValue, Convert.ToInt64(cmd.ExecuteScalar())));

               // The label depends only on the flags: all of payment, returns and batch columns
               // gives one label, the returns table alone gives a second, and anything else gives
               // the third.
               probe.Version = shape.Payment && shape.Returns && shape.ReturnBatch ? "5.9" : shape.Returns ? "5.x" : "قدیمی (بدون مرجوعی)";
               probe.Ok = true;
               // Extra sentences are appended when the returns table or the payment columns are
               // missing.
               probe.Message = $"✓ اتصال برقرار است: {probe.Devices.Count.ToString()} ترازو و {receipts.ToString("#,0")} فاکتور در نرم‌افزار ترازو."
                  + (shape.Returns ? "" : " این نسخه جدول مرجوعی ندارد؛ فقط فروش دریافت می‌شود.")
                  + (shape.Payment ? "" : " روش پرداخت در این نسخه ثبت نمی‌شود؛ «طبق ترازو» = نقد.");
               return probe;
            });
         }
         catch (SqlException ex) { probe.Message = SqlProblem(ex); return probe; }
         catch (Exception ex) { probe.Message = "اتصال برقرار نشد: " + ex.Message; return probe; }
      }

      /// <summary>پایگاه‌های داده روی سرور که جدول‌های فروش Sadr Scales دارند.</summary>
      public static List<string> FindDatabases(ScaleLink link, out string problem, int timeoutSeconds = 15)
      {
         // Failures never throw from here; the caller gets whatever was collected and a message in
         // problem.
         problem = null;
         List<string> found = new List<string>();
         try
         {
            // The caller's link is cloned so pointing it at master does not change the caller's
            // database name.
            ScaleLink probe = link.Clone();
            //master همیشه روی هر نمونه SQL Server وجود دارد
            probe.Database = "master";
            Use(probe, c =>
            {
               //نام‌های پایگاه کاربر (غیرداخلی) که SADR_Total دارند
               string sql = @"SELECT name FROM sys.databases
WHERE database_id > 4 AND state = 0
  AND HAS_DBACCESS(name) = 1
  AND OBJECT_ID(QUOTENAME(name) + N'.dbo.SADR_Total') IS NOT NULL
ORDER BY name";
               // The query filters out system databases by id, keeps only online ones the login
               // can open, and keeps only databases that hold the header table. It returns the
               // names sorted.
               using (SqlCommand cmd = new SqlCommand(sql, c))
               using (SqlDataReader r = cmd.ExecuteReader())
                  while (r.Read())
                     found.Add(r.GetString(0));
               // The return value is only there to satisfy Use's generic signature.
               return 0;
            }, timeoutSeconds);
            // A successful connection that finds nothing still sets problem, so callers can tell
            // an empty result from success.
            if (found.Count == 0)
               problem = "به سرور وصل شد ولی بانکی با جدول‌های Sadr Scales (یا با دسترسی این حساب) پیدا نشد.";
         }
         catch (SqlException ex) { problem = SqlProblem(ex); }
         catch (Exception ex) { problem = "اتصال برقرار نشد: " + ex.Message; }
         return found;
      }

      /// <summary>
      /// Lists local instance addresses from the registry, checking the 64-bit and 32-bit views
      /// because an instance may be registered in either. For example, values MSSQLSERVER and
      /// SQLEXPRESS give "." and ".\SQLEXPRESS", and neither fallback is added again.
      /// </summary>
      static List<string> LocalServers()
      {
         // The case-insensitive set merges instances found in both registry views.
         HashSet<string> instances = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
         foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            try
            {
               using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
               using (RegistryKey key = hive.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL"))
               {
                  // A view without the instances key is skipped; a view that throws is ignored by
                  // the catch below.
                  if (key == null) continue;
                  foreach (string name in key.GetValueNames())
                     instances.Add(name); //MSSQLSERVER یا نام نمونه مثل SQLEXPRESS
               }
            }
            catch (Exception)
            {
               //این نمای رجیستری خوانده نشد
            }

         // Registry entries come first; the two common addresses are appended only when missing,
         // so the list is never empty.
         List<string> servers = new List<string>();
         foreach (string instance in instances)
            //نمونه پیش‌فرض با «.» وصل می‌شود، نمونه‌های دیگر با «.\نام نمونه»
            servers.Add(string.Equals(instance, "MSSQLSERVER", StringComparison.OrdinalIgnoreCase)
               ? "." : @".\" + instance);
         //نام‌های پرکاربرد در پایان، اگر در رجیستری نبودند
         foreach (string fallback in new[] { ".", @".\SQLEXPRESS" })
            if (!servers.Contains(fallback, StringComparer.OrdinalIgnoreCase))
               servers.Add(fallback);
         return servers;
      }

      /// <summary>
      /// Searches the local machine first and the network only when that finds nothing. Results
      /// contain no duplicate server and database pair and are sorted by server, then database.
      /// </summary>
      public List<ScaleLink> Detect(Action<string> progress)
      {
         // found is filled from several threads in parallel, so every access in check is done
         // under its lock.
         List<ScaleLink> found = new List<ScaleLink>();
         // Keyed by server plus auth mode, so the SQL-login attempt for a server is still tried
         // after the Windows-auth attempt, but a server seen locally is not probed again in the
         // network round.
         HashSet<string> tried = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

         //سرورهای هر دور هم‌زمان (حداکثر ۸ تا) بررسی می‌شوند تا سرور خاموشی که
         //جواب نمی‌دهد فقط سقف ConnectTimeout را بگیرد نه کل روند را
         Action<IEnumerable<ScaleLink>, string> check = (attempts, message) =>
         {
            // tried.Add returns false for keys already tried, so each round keeps only new
            // attempts, and an empty round sends no progress message.
            List<ScaleLink> round = attempts.Where(a => tried.Add(a.Server + "|" + a.WindowsAuth)).ToList();
            if (round.Count == 0) return;
            if (progress != null) progress(message);
            // FindDatabases catches its own errors, so one unreachable server only leaves that
            // attempt with no databases and does not stop the loop.
            Parallel.ForEach(round, new ParallelOptions { MaxDegreeOfParallelism = 8 }, a =>
            {
               string problem;
               //مهلت کوتاه اتصال برای جستجو
               foreach (string db in FindDatabases(a, out problem, timeoutSeconds: 4))
               {
                  // Each database found becomes its own link that keeps the attempt's auth
                  // settings.
                  ScaleLink c = a.Clone();
                  c.Database = db;
                  lock (found)
                     if (!found.Any(f => string.Equals(f.Server, c.Server, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(f.Database, db, StringComparison.OrdinalIgnoreCase)))
                        found.Add(c);
               }
            });
         };

         // Every address except the application's own configured SQL login is tried with Windows
         // authentication.
         System.Func<string, ScaleLink> windows = s => new ScaleLink { Server = s, WindowsAuth = true };

         List<ScaleLink> now = new List<ScaleLink>();
         // The application's own database server is tried first with Windows auth and, when a user
         // name is set, with the application's SQL login.
         string hereServer = (clsPublic.ServerName ?? "").Trim();
         //همین دستگاه هم می‌تواند همان نمونه SQL Server باشد که ترازو و نقطهٔ فروش با هم استفاده می‌کنند
         if (hereServer.Length > 0)
         {
            now.Add(windows(hereServer));
            if (!string.IsNullOrEmpty(clsPublic.DBUserName))
               now.Add(new ScaleLink { Server = hereServer, WindowsAuth = false,
                  User = clsPublic.DBUserName, Password = clsPublic.DBPassword ?? "" });
         }
         //روی کامپیوتر ترازو SQL Server معمولاً همان دم دست است
         now.AddRange(LocalServers().Select(windows));
         // check blocks until every parallel attempt in the round has finished, so found is
         // complete before it is counted.
         check(now, "در حال جستجوی نرم‌افزار ترازو روی این کامپیوتر...");

         //اگر روی این کامپیوتر پیدا نشد، سرورهای SQL شبکه را می‌گردیم
         if (found.Count == 0)
            try
            {
               if (progress != null) progress("روی این کامپیوتر پیدا نشد؛ در حال جستجو در شبکه (چند ثانیه)...");
               List<ScaleLink> browsed = new List<ScaleLink>();
               // Browsing the network can throw or return nothing; any exception just ends the
               // search with what was found locally.
               DataTable tbl = SqlDataSourceEnumerator.Instance.GetDataSources();
               foreach (DataRow row in tbl.Rows)
               {
                  string name = Convert.ToString(row["ServerName"]);
                  string instance = Convert.ToString(row["InstanceName"]);
                  // Rows without a server name are skipped; a named instance becomes
                  // server\instance.
                  if (name.Length > 0) browsed.Add(windows(instance.Length > 0 ? name + @"\" + instance : name));
               }
               check(browsed, "در حال بررسی سرورهای SQL شبکه...");
            }
            catch (Exception) { /* جستجوی شبکه ممکن نشد */ }

         // Sorting uses the same case-insensitive comparer as the duplicate check.
         return found
            .OrderBy(f => f.Server, StringComparer.OrdinalIgnoreCase)
            .ThenBy(f => f.Database, StringComparer.OrdinalIgnoreCase)
            .ToList();
      }

      /// <summary>
      /// Known error numbers map to fixed guidance messages, and any other number falls back to the
      /// server's own error text.
      /// </summary>
      internal static string SqlProblem(SqlException error)
      {
         switch (error.Number)
         {
         case -1: case 2: case 53:
            return "سرور ترازو پیدا نشد؛ نشانی سرور (مثل 192.168.1.20\\SQLEXPRESS)، روشن بودن کامپیوتر ترازو و فایروال را بررسی کنید.";
         case 18456:
            return "نام کاربری یا رمز SQL درست نیست (یا ورود SQL روی سرور ترازو خاموش است).";
         case 4060:
            return "بانک اطلاعاتی با این نام روی سرور نیست یا این حساب به آن دسترسی ندارد.";
         case 229:
            return "حساب اتصال اجازه‌ی خواندن (SELECT) جدول‌های ترازو را ندارد.";
         default:
            return "خطای SQL Server ترازو: " + error.Message;
         }
      }

      /// <summary>شناسه پایدار بانک: از service_broker_guid آن ساخته می‌شود و اگر در دسترس نبود
      /// از ترکیب نشانی سرور و نام بانک.</summary>
      public string SourceId(ScaleLink link)
      {
         // Only SqlException is caught here, so other failures propagate to the caller.
         string brokerGuid = null;
         try
         {
            // The GUID is read for the database the link connects to, so the id stays the same
            // when the server is reached by a different address.
            brokerGuid = Use(link, c =>
            {
               using (SqlCommand cmd = new SqlCommand("SELECT CONVERT(varchar(36), service_broker_guid) FROM sys.databases WHERE database_id = DB_ID()", c))
               {
                  object v = cmd.ExecuteScalar();
                  return v == null || v == DBNull.Value ? null : (string)v;
               }
            });
         }
         catch (SqlException) { /* از نشانی و نام بانک استفاده می‌شود */ }
         // Without a usable GUID the identity is the trimmed, lower-cased server and database
         // joined by a bar, so case and spacing differences give the same id.
         string identity = string.IsNullOrEmpty(brokerGuid) || brokerGuid == Guid.Empty.ToString()
            ? (link.Server ?? "").Trim().ToLowerInvariant() + "|" + (link.Database ?? "").Trim().ToLowerInvariant()
            : brokerGuid;
         // SHA-1 yields 20 bytes, which is 40 hex digits once the dashes are removed; the first 12
         // are kept, lower-cased and prefixed, giving a 17-character id.
         using (SHA1 sha = SHA1.Create())
            return "sadr-" + BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(identity))).Replace("-", "").Substring(0, 12).ToLowerInvariant();
      }

      /// <summary>بند فیلتر ترازو بر اساس ترازوهای انتخاب شده در پیوند؛ شناسه‌ها به صورت پارامتر
      /// به دستور اضافه می‌شوند.</summary>
      static string ScaleClause(ScaleLink link, SqlCommand cmd, string column)
      {
         // An empty filter adds no condition, so every scale is read.
         HashSet<int> filter = link.ScaleFilter();
         if (filter.Count == 0) return "";
         List<string> holders = new List<string>();
         int n = 0;
         foreach (int id in filter)
         {
            // Names run @sc0, @sc1 and so on. The prefix differs from those used by Ids and the
            // fixed parameter names, so the clause can share a command with them.
            string name = "@sc" + (n++);
            cmd.Parameters.Add(name, SqlDbType.Int).Value = id;
            holders.Add(name);
         }
         // The clause begins with AND, so it must follow an existing WHERE condition.
         return " AND " + column + " IN (" + string.Join(",", holders) + ")";
      }

      /// <summary>
      /// Adds one parameter per id and returns the comma-joined names for an IN list. With Int type
      /// each long is cast to int, so callers must pass ids that fit in int.
      /// </summary>
      static string Ids(SqlCommand cmd, IEnumerable<long> ids, SqlDbType type, string prefix)
      {
         List<string> names = new List<string>();
         int n = 0;
         foreach (long id in ids)
         {
            string name = "@" + prefix + (n++);
            cmd.Parameters.Add(name, type).Value = type == SqlDbType.Int ? (object)(int)id : id;
            names.Add(name);
         }
         return string.Join(",", names);
      }

      // ---------------- فروش ----------------
      public List<ScaleDoc> Sales(ScaleLink link, string source, ScaleCursor cursor, int take)
      {
         // The window query and the forward query both fill one sorted set, so duplicates merge
         // and the lowest ids come first.
         return Use(link, c =>
         {
            Shape s = ShapeOf(link, c);
            // When the received-time column exists, a receipt qualifies by its UTC arrival time,
            // or by its sale time when arrival is NULL; otherwise only the sale time is compared.
            string range = s.Received
               ? "(t.ReceivedAt >= @startUtc OR (t.ReceivedAt IS NULL AND t.SaleDateTime >= @start))"
               : "t.SaleDateTime >= @start";
            //شناسه‌هایی که دفعه قبل باید دوباره خوانده شوند
            SortedSet<long> candidates = new SortedSet<long>();
            // Retry entries that do not parse as numbers are ignored.
            foreach (string r in cursor.Retry)
               if (long.TryParse(r, out long rk)) candidates.Add(rk);

            //تغییرهای تاریخ‌دار پنجره‌ای به عقب از دیده‌شده‌های قبلی
            if (cursor.LastSeen > 0)
            {
               using (SqlCommand cmd = new SqlCommand())
               {
                  cmd.Connection = c;
                  cmd.CommandText = "SELECT t.TotalID FROM dbo.SADR_Total AS t "
                     + "WHERE t.TotalID > @from AND t.TotalID <= @to AND " + range + ScaleClause(link, cmd, "t.ScaleID");
                  // Example: LastSeen 1000 with Window 400 checks ids 601 to 1000, so receipts
                  // committed late below the cursor are still caught. Math.Max keeps the lower
                  // bound at zero for small cursors.
                  cmd.Parameters.Add("@from", SqlDbType.Int).Value = (int)Math.Max(0, cursor.LastSeen - Window);
                  // The cursor is a long but the column is int, so both bounds are clamped before
                  // the cast.
                  cmd.Parameters.Add("@to", SqlDbType.Int).Value = (int)Math.Min(int.MaxValue, cursor.LastSeen);
                  // Must run after the CommandText is set, and adds both start parameters because
                  // range may refer to either one.
                  AddStart(cmd, link);
                  using (SqlDataReader r = cmd.ExecuteReader())
                     while (r.Read())
                     {
                        long k = r.GetInt32(0);
                        // Ids already in Seen are skipped, so only receipts missed earlier are
                        // read again.
                        if (!cursor.Seen.Contains(k)) candidates.Add(k); //فقط آن‌هایی که قبلاً دیده نشده‌اند
                     }
               }
            }

            using (SqlCommand cmd = new SqlCommand())
            {
               cmd.Connection = c;
               // TOP (@take) limits only the new ids above the cursor; retries and window ids come
               // on top of that limit.
               cmd.CommandText = "SELECT TOP (@take) t.TotalID FROM dbo.SADR_Total AS t "
                  + "WHERE t.TotalID > @after AND " + range + ScaleClause(link, cmd, "t.ScaleID") + " ORDER BY t.TotalID";
               cmd.Parameters.Add("@take", SqlDbType.Int).Value = take;
               cmd.Parameters.Add("@after", SqlDbType.Int).Value = (int)Math.Min(int.MaxValue, cursor.LastSeen);
               AddStart(cmd, link);
               using (SqlDataReader r = cmd.ExecuteReader())
                  while (r.Read())
                     candidates.Add(r.GetInt32(0));
            }

            //سقف: take به‌اضافهٔ تعداد تلاش‌های دوباره
            List<long> ordered = candidates.Take(take + cursor.Retry.Count).ToList();
            // An empty id list returns early, because an IN list with no values is invalid SQL.
            if (ordered.Count == 0) return new List<ScaleDoc>();
            return LoadSales(c, s, source, ordered);
         });
      }

      /// <summary>
      /// Adds the start date twice, as given for sale times and converted to UTC for received
      /// times, matching the two comparisons in the range clauses.
      /// </summary>
      static void AddStart(SqlCommand cmd, ScaleLink link)
      {
         cmd.Parameters.Add("@start", SqlDbType.DateTime).Value = link.StartFrom;
         cmd.Parameters.Add("@startUtc", SqlDbType.DateTime2).Value = link.StartFrom.ToUniversalTime();
      }

      /// <summary>
      /// Returns three string columns either way, so reader indexes stay the same whether or not
      /// the detail table has name columns.
      /// </summary>
      static string DetailNames(Shape s)
      {
         return s.DetailNames
            ? "CAST(ISNULL(d.ItemCode, N'') AS nvarchar(50)), CAST(ISNULL(d.Barcode, N'') AS nvarchar(100)), CAST(ISNULL(d.ItemName, N'') AS nvarchar(200))"
            : "CAST(N'' AS nvarchar(50)), CAST(N'' AS nvarchar(100)), CAST(N'' AS nvarchar(200))";
      }

      /// <summary>
      /// Loads headers first, then lines only for the headers found, and returns documents ordered
      /// by TotalID.
      /// </summary>
      static List<ScaleDoc> LoadSales(SqlConnection c, Shape s, string source, List<long> ids)
      {
         Dictionary<long, ScaleDoc> byId = new Dictionary<long, ScaleDoc>();
         using (SqlCommand cmd = new SqlCommand())
         {
            cmd.Connection = c;
            // Missing optional columns are replaced by typed constants, so indexes 4, 6, 7 and 8
            // mean the same thing in every schema version.
            cmd.CommandText = "SELECT t.TotalID, t.ScaleID, t.ReceiptNo, t.SaleDateTime, "
               + (s.Received ? "t.ReceivedAt" : "CAST(NULL AS datetime2)") + ", ISNULL(t.PriceWTax, 0), "
               + (s.Payment ? "t.PaymentMethod, t.CardPaymentAmount" : "CAST(0 AS tinyint), CAST(NULL AS decimal(18,4))") + ", "
               + (s.Seller ? "ISNULL(t.SellerName, N'')" : "N''")
               + " FROM dbo.SADR_Total AS t WHERE t.TotalID IN (" + Ids(cmd, ids, SqlDbType.Int, "t") + ")";
            using (SqlDataReader r = cmd.ExecuteReader())
               while (r.Read())
               {
                  // Ids in the list that no longer exist give no row and so produce no document.
                  long totalId = r.GetInt32(0);
                  DateTime? when = r.IsDBNull(3) ? (DateTime?)null : r.GetDateTime(3);
                  // The received time is stored as UTC and converted to local time to match the
                  // local sale time.
                  DateTime? arrived = r.IsDBNull(4) ? (DateTime?)null
                     : DateTime.SpecifyKind(r.GetDateTime(4), DateTimeKind.Utc).ToLocalTime();
                  // The date comes from the sale time, then the arrival time, then the current
                  // time. Without payment columns the method is 0 and the card amount is null.
                  byId[totalId] = new ScaleDoc
                  {
                     Kind = 'S', Source = source, SourceId = totalId.ToString(), Sequence = totalId,
                     ScaleId = r.GetInt32(1), ReceiptNo = r.GetInt32(2), Date = when ?? arrived ?? DateTime.Now,
                     Final = Convert.ToDecimal(r.GetValue(5)), PaymentMethod = Convert.ToByte(r.GetValue(6)),
                     CardAmount = r.IsDBNull(7) ? new decimal?() : r.GetDecimal(7),
                     Seller = r.GetString(8)
                  };
               }
         }
         // When no header was found the detail query is skipped, since its IN list would be empty.
         if (byId.Count == 0) return new List<ScaleDoc>();

         using (SqlCommand cmd = new SqlCommand())
         {
            cmd.Connection = c;
            // Ordering by TotalID and then DetailID keeps each document's lines in the order they
            // were entered.
            cmd.CommandText = "SELECT d.TotalID, d.PluNo, " + DetailNames(s) + ", d.Weight, d.QTY, "
               + "ISNULL(d.Uprice, 0), ISNULL(d.TTLPriceDiscAmt, 0), ISNULL(d.TaxRtNo, 0) "
               + "FROM dbo.SADR_Detail AS d WHERE d.TotalID IN (" + Ids(cmd, byId.Keys, SqlDbType.Int, "d") + ") "
               + "ORDER BY d.TotalID, d.DetailID";
            using (SqlDataReader r = cmd.ExecuteReader())
               while (r.Read())
               {
                  // Guards against a detail row whose header is not in the dictionary.
                  if (!byId.TryGetValue(r.GetInt32(0), out ScaleDoc doc)) continue;
                  double weight = r.IsDBNull(5) ? 0 : r.GetDouble(5);
                  double qty = r.IsDBNull(6) ? 0 : r.GetDouble(6);
                  // A weighted line takes its quantity from the weight and ignores QTY. Example:
                  // weight 1.23456 gives 1.235, while weight 0 with QTY 2 gives a count line of 2.
                  bool weighted = weight > 0; //وزنی آن که وزن دارد
                  doc.Lines.Add(new ScaleLine
                  {
                     Plu = r.GetInt32(1),
                     ItemCode = r.GetString(2).Trim(), Barcode = r.GetString(3).Trim(), Name = r.GetString(4).Trim(),
                     Weighted = weighted,
                     Quantity = Math.Round((decimal)(weighted ? weight : qty), 3),
                     UnitPrice = (decimal)r.GetInt32(7),
                     Discount = (decimal)r.GetInt32(8),
                     Tax = (decimal)r.GetInt32(9)
                  });
               }
         }

         // Documents are returned by ascending TotalID, whatever order the header query returned
         // them in.
         return byId.Values.OrderBy(d => d.Sequence).ToList();
      }

      // ---------------- مرجوعی ----------------
      public List<ScaleDoc> Returns(ScaleLink link, string source, ScaleCursor cursor, int take)
      {
         // Each return document is one batch GUID, and the cursor's numbers are ReturnID values,
         // not TotalIDs.
         return Use(link, c =>
         {
            Shape s = ShapeOf(link, c);
            // Without both the returns table and its batch column nothing is read, so older
            // schemas return an empty list instead of failing.
            if (!s.Returns || !s.ReturnBatch) return new List<ScaleDoc>();
            //گروه‌هایی که دفعه قبل باید دوباره خوانده شوند
            HashSet<Guid> guids = new HashSet<Guid>();
            // Retry entries are GUID strings; anything that does not parse is ignored.
            foreach (string r in cursor.Retry)
               if (Guid.TryParse(r, out Guid g)) guids.Add(g);
            if (cursor.LastSeen > 0)
            {
               //گروه‌های برگشتی پنجره پیش از آخرین دیده‌شده که هنوز دیده نشده‌اند
               using (SqlCommand cmd = new SqlCommand())
               {
                  cmd.Connection = c;
                  // A batch is picked from the window only when its highest ReturnID is at or
                  // below the cursor. Example: LastSeen 1000 looks at batches whose highest id
                  // lies between 601 and 1000, skipping those whose highest id is already in Seen.
                  cmd.CommandText = "SELECT r.ReturnBatchID, MAX(r.ReturnID) FROM dbo.SADR_Returns AS r "
                     + "WHERE r.ReturnID > @from AND r.ReceivedAt >= @startUtc"
                     + ScaleClause(link, cmd, "r.DeviceNo")
                     + " GROUP BY r.ReturnBatchID HAVING MAX(r.ReturnID) <= @to";
                  // The BigInt parameters take the cursor value directly, with no clamping to int.
                  cmd.Parameters.Add("@from", SqlDbType.BigInt).Value = Math.Max(0, cursor.LastSeen - Window);
                  cmd.Parameters.Add("@to", SqlDbType.BigInt).Value = cursor.LastSeen;
                  AddStart(cmd, link);
                  using (SqlDataReader r = cmd.ExecuteReader())
                     while (r.Read())
                        if (!cursor.Seen.Contains(r.GetInt64(1))) guids.Add(r.GetGuid(0));
               }
            }
            using (SqlCommand cmd = new SqlCommand())
            {
               cmd.Connection = c;
               // Batches are ordered by their earliest row above the cursor, and TOP limits the
               // number of batches, not rows.
               cmd.CommandText = "SELECT TOP (@take) r.ReturnBatchID FROM dbo.SADR_Returns AS r "
                  + "WHERE r.ReturnID > @after AND r.ReceivedAt >= @startUtc"
                  + ScaleClause(link, cmd, "r.DeviceNo")
                  + " GROUP BY r.ReturnBatchID ORDER BY MIN(r.ReturnID)";
               cmd.Parameters.Add("@take", SqlDbType.Int).Value = take;
               cmd.Parameters.Add("@after", SqlDbType.BigInt).Value = cursor.LastSeen;
               AddStart(cmd, link);
               using (SqlDataReader r = cmd.ExecuteReader())
                  while (r.Read())
                     guids.Add(r.GetGuid(0));
            }
            // An empty set returns early, so LoadReturns never builds an empty IN list.
            if (guids.Count == 0) return new List<ScaleDoc>();
            return LoadReturns(c, s, source, guids.ToList());
         });
      }

      /// <summary>
      /// Groups return rows by batch into one document each, with one line per returned detail row.
      /// </summary>
      static List<ScaleDoc> LoadReturns(SqlConnection c, Shape s, string source, List<Guid> batches)
      {
         Dictionary<Guid, ScaleDoc> byBatch = new Dictionary<Guid, ScaleDoc>();
         using (SqlCommand cmd = new SqlCommand())
         {
            cmd.Connection = c;
            List<string> names = new List<string>();
            for (int i = 0; i < batches.Count; i++)
            {
               // One parameter per batch: @b0, @b1 and so on.
               cmd.Parameters.Add("@b" + i, SqlDbType.UniqueIdentifier).Value = batches[i];
               names.Add("@b" + i);
            }
            //ردیف‌ها به ترتیب ReturnID خوانده می‌شوند
            cmd.CommandText = @"SELECT r.ReturnBatchID, r.ReturnID, r.TotalID, r.DeviceNo, r.DateTime, r.ReceivedAt, r.GrossTotal,
    r.DiscAmt, r.InvoiceDiscountAmount, r.AmtOfVTax, r.PriceWTax,
    d.PluNo, " + DetailNames(s) + @", d.Weight, d.QTY, ISNULL(d.Uprice, 0), t.ReceiptNo, " + (s.Payment ? "t.PaymentMethod" : "CAST(0 AS tinyint)") + @"
FROM dbo.SADR_Returns AS r
JOIN dbo.SADR_Detail AS d ON d.DetailID = r.DetailID
LEFT JOIN dbo.SADR_Total AS t ON t.TotalID = r.TotalID
WHERE r.ReturnBatchID IN (" + string.Join(",", names) + ") ORDER BY r.ReturnID";
            using (SqlDataReader r = cmd.ExecuteReader())
               while (r.Read())
               {
                  Guid batch = r.GetGuid(0);
                  long localId = r.GetInt64(1);
                  // Header fields come from the batch's first row by ReturnID; later rows only add
                  // lines and totals.
                  if (!byBatch.TryGetValue(batch, out ScaleDoc doc))
                  {
                     DateTime? when = r.IsDBNull(4) ? (DateTime?)null : r.GetDateTime(4);
                     // ReceivedAt is read without a NULL check, so every return row needs it; the
                     // WHERE clauses of Returns already require it to be at or after the start.
                     DateTime arrived = DateTime.SpecifyKind(r.GetDateTime(5), DateTimeKind.Utc).ToLocalTime();
                     byBatch[batch] = doc = new ScaleDoc
                     {
                        Kind = 'R', Source = source, SourceId = batch.ToString("D"), ScaleId = r.GetInt32(3),
                        Date = when ?? arrived, OriginalTotalId = r.GetInt32(2),
                        OriginalReceiptNo = r.IsDBNull(18) ? 0 : r.GetInt32(18),
                        PaymentMethod = r.IsDBNull(19) ? (byte)0 : Convert.ToByte(r.GetValue(19))
                     };
                     // A return reuses the original receipt's number, since it has no number of
                     // its own here.
                     doc.ReceiptNo = doc.OriginalReceiptNo;
                  }
                  // The document's sequence becomes the batch's highest ReturnID, the value the
                  // window query compares against Seen.
                  doc.Sequence = Math.Max(doc.Sequence, localId);
                  // The document total is the sum of PriceWTax over the batch's rows. Example:
                  // rows of 1200 and 800 give 2000.
                  doc.Final += r.GetDecimal(10);
                  double weight = r.IsDBNull(15) ? 0 : r.GetDouble(15);
                  double qty = r.IsDBNull(16) ? 0 : r.GetDouble(16);
                  bool weighted = weight > 0;
                  doc.Lines.Add(new ScaleLine
                  {
                     Plu = r.GetInt32(11),
                     ItemCode = r.GetString(12).Trim(), Barcode = r.GetString(13).Trim(), Name = r.GetString(14).Trim(),
                     Weighted = weighted, Quantity = Math.Round((decimal)(weighted ? weight : qty), 3),
                     UnitPrice = (decimal)r.GetInt32(17),
                     Gross = r.GetDecimal(6), Discount = r.GetDecimal(7), Tax = r.GetDecimal(9)
                  });
               }
         }
         // Ordering by highest ReturnID makes the last document carry the largest id of the batch
         // set.
         return byBatch.Values.OrderBy(d => d.Sequence).ToList();
      }

      // ---------------- کالا ----------------
      public List<ScaleItem> Items(ScaleLink link)
      {
         // Lists live items, skipping deleted ones and those with a PLU of zero or below, ordered
         // by PLU.
         return Use(link, c =>
         {
            List<ScaleItem> items = new List<ScaleItem>();
            // A NULL unit becomes 2 and so counts as not weighted; only unit 3 sets Weighted.
            const string sql = @"SELECT i.PluNo, ISNULL(i.PluName, N''), ISNULL(i.PluUnit, 2), ISNULL(i.UnitPrice, 0),
       ISNULL(i.ItemCode, ''), ISNULL(i.IndexBarcode, ''), ISNULL(ic.ItemClassName, N'')
FROM dbo.SADR_Item i LEFT JOIN dbo.SADR_ItemClass ic ON ic.ItemClassCode = i.ItemClassCode
WHERE ISNULL(i.DeleteFlag, 0) = 0 AND i.PluNo > 0 ORDER BY i.PluNo";
            using (SqlCommand cmd = new SqlCommand(sql, c))
            using (SqlDataReader r = cmd.ExecuteReader())
               while (r.Read())
                  items.Add(new ScaleItem
                  {
                     Plu = r.GetInt32(0), Name = r.GetString(1).Trim(), Weighted = r.GetInt32(2) == 3,
                     Price = r.GetInt32(3), ItemCode = r.GetString(4).Trim(), Barcode = r.GetString(5).Trim(),
                     Group = r.GetString(6).Trim()
                  });
            return items;
         });
      }

      /// <summary>ارسال نام و قیمت کالاها به نرم‌افزار ترازو.</summary>
      /// <remarks>فقط کالاهای موجود در ترازو که نام یا قیمتشان عوض شده نوشته می‌شوند؛
      /// خروجی تعداد ردیف‌های به‌روز شده است.</remarks>
      public int PushPrices(ScaleLink link, Dictionary<int, Tuple<string, decimal>> products)
      {
         // With nothing to send, no connection is opened.
         if (products.Count == 0) return 0;
         return Use(link, c =>
         {
            // Current names and prices are read once, so unchanged items are skipped without an
            // UPDATE each.
            Dictionary<int, Tuple<string, int>> current = new Dictionary<int, Tuple<string, int>>();
            using (SqlCommand cmd = new SqlCommand("SELECT PluNo, ISNULL(PluName, N''), ISNULL(UnitPrice, 0) FROM dbo.SADR_Item WHERE ISNULL(DeleteFlag, 0) = 0", c))
            using (SqlDataReader r = cmd.ExecuteReader())
               while (r.Read()) current[r.GetInt32(0)] = Tuple.Create(r.GetString(1), r.GetInt32(2));

            int touched = 0;
            foreach (KeyValuePair<int, Tuple<string, decimal>> p in products)
            {
               // Only PLUs that already exist and are not deleted are updated; this method never
               // inserts items.
               if (!current.TryGetValue(p.Key, out Tuple<string, int> have)) continue;
               // The trimmed name passes through clsScaleStore.Cut with the same length of 100
               // that the @name parameter declares.
               string name = clsScaleStore.Cut((p.Value.Item1 ?? "").Trim(), 100);
               // link.ToScale converts the price, which is then rounded half away from zero.
               // Example: 12.5 becomes 13 and 12.4 becomes 12.
               decimal toScale = Math.Round(link.ToScale(p.Value.Item2), 0, MidpointRounding.AwayFromZero);
               // Zero or negative prices, prices beyond int range and empty names are skipped, so
               // the int cast below cannot overflow.
               if (toScale <= 0 || toScale > int.MaxValue || name.Length == 0) continue;
               // Compares against the values read at the start; this comparison is ordinal and
               // case-sensitive.
               if (have.Item1 == name && have.Item2 == (int)toScale) continue; //همان است
               // The UPDATE repeats the change check, so a row already changed to these values
               // since the read affects zero rows.
               using (SqlCommand cmd = new SqlCommand(
                  "UPDATE dbo.SADR_Item SET PluName = @name, UnitPrice = @price WHERE PluNo = @plu"
                  + " AND (ISNULL(PluName, N'') <> @name OR ISNULL(UnitPrice, 0) <> @price)", c))
               {
                  cmd.Parameters.Add("@name", SqlDbType.NVarChar, 100).Value = name;
                  cmd.Parameters.Add("@price", SqlDbType.Int).Value = (int)toScale;
                  cmd.Parameters.Add("@plu", SqlDbType.Int).Value = p.Key;
                  // ExecuteNonQuery returns the rows affected, which is 0 or 1 per PLU, so the
                  // total counts items actually changed.
                  touched += cmd.ExecuteNonQuery();
               }
            }
            return touched;
         });
      }
   }
}
