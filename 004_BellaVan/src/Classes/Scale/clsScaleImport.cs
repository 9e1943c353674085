/*
 * Reads sale and return documents from configured scale software on a background thread and posts
 * them as sales invoices in the app; it can also create missing products first and push names and
 * prices back to the scale. Start captures the UI synchronization context and starts Loop, which
 * calls Cycle every 30 seconds or sooner when RunNow or Stop signals wake. Cycle takes a
 * network-wide lock from clsScaleStore, loads one shared ProductMap and calls RunLink for each
 * enabled link. RunLink sends each document through Process, which runs BuildDraft and
 * clsAiPosting.PostMobile on the UI thread through OnUi and records the document as done or
 * pending. Status, LastCycle, Running and the Changed event report progress to the UI and to Api,
 * which serves the mobile app.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Transactions;
using Newtonsoft.Json.Linq;
using BellaVan.Classes.Ai;
using BellaVan.Core;

namespace BellaVan.Classes.Scale
{
    /// <summary>
    /// فاکتورهای فروش و مرجوعی نرم‌افزارهای ترازوی فروشگاهی را می‌خواند و در برنامه ثبت می‌کند.
    /// </summary>
    internal static class clsScaleImport
    {
        /// <summary>
        /// Longest wait between cycles; RunNow and Stop end it early by signalling wake.
        /// </summary>
        static readonly TimeSpan Interval = TimeSpan.FromSeconds(30);
        /// <summary>در هر دور حداکثر همین تعداد سند خوانده می‌شود</summary>
        const int SalesPerCycle = 150;
        /// <summary>
        /// Passed as the last argument of clsScaleStore.Cursor for both the sales cursor and the
        /// returns cursor in RunLink.
        /// </summary>
        const int RetryPerCycle = 40;
        /// <summary>حداکثر کالای تازه‌ای که در هر دور ساخته می‌شود</summary>
        const int ItemsPerCycle = 300;
        /// <summary>گروهی که کالاهای ترازو بدون گروه در برنامه در آن دسته‌بندی می‌شوند</summary>
        const string ScaleGroupName = "کالاهای ترازو";
        /// <summary>
        /// Serializes Start and Stop so that two callers cannot each create a loop thread.
        /// </summary>
        static readonly object startLock = new object();
        /// <summary>
        /// Auto-reset, so one Set releases one wait; several RunNow calls made before the loop
        /// waits again lead to a single early cycle.
        /// </summary>
        static readonly AutoResetEvent wake = new AutoResetEvent(false);
        /// <summary>
        /// UTC time of the last price push per link Id. A missing entry counts as due, so the first
        /// eligible cycle after the process starts always pushes.
        /// </summary>
        static readonly Dictionary<int, DateTime> lastPush = new Dictionary<int, DateTime>();
        /// <summary>
        /// Caches the source id per brand and connection string, so IScaleSource.SourceId is asked
        /// once per distinct connection for the life of the process.
        /// </summary>
        static readonly Dictionary<string, string> sources = new Dictionary<string, string>();
        /// <summary>
        /// Context captured by Start and used by OnUi; it is null when Start runs on a thread
        /// without a context, and work then runs on the loop thread.
        /// </summary>
        static SynchronizationContext ui;
        static Thread loop;
        /// <summary>
        /// Checked by Loop before each cycle and by Cycle between links; set by Stop.
        /// </summary>
        static volatile bool stopped;
        /// <summary>
        /// One-shot request from RunNow(true); Cycle reads and clears it, so only the next cycle
        /// forces a price push.
        /// </summary>
        static volatile bool pushNow;

        /// <summary>
        /// Readable summary of the last cycle or the last error; written by the loop thread and
        /// read by the UI and Api.
        /// </summary>
        public static volatile string Status = "";
        public static DateTime? LastCycle;
        /// <summary>
        /// True only while Cycle holds the store lock and processes links.
        /// </summary>
        public static volatile bool Running;
        /// <summary>
        /// Raised on the loop thread, not the UI thread; handlers must marshal UI updates
        /// themselves, and any exception they throw is swallowed by Raise.
        /// </summary>
        public static event Action Changed;

        /// <summary>
        /// Does nothing if a loop thread already exists, so the captured context is not replaced.
        /// Calling it from the UI thread gives OnUi a context to send posting work to.
        /// </summary>
        public static void Start()
        {
            lock (startLock)
            {
                if (loop != null) return;
                ui = SynchronizationContext.Current;
                stopped = false;
                loop = new Thread(Loop) { IsBackground = true, Name = "ScaleImport", Priority = ThreadPriority.BelowNormal };
                loop.Start();
            }
        }

        /// <summary>
        /// Sets stopped and wakes the loop so it leaves after its current cycle or wait; clearing
        /// loop lets a later Start create a new thread.
        /// </summary>
        public static void Stop()
        {
            lock (startLock) { stopped = true; loop = null; wake.Set(); }
        }

        /// <summary>
        /// Marks a forced price push if asked, starts the loop if none exists, and wakes it so a
        /// cycle runs without waiting out Interval; on a freshly started loop this also cuts the
        /// initial 8 second delay short.
        /// </summary>
        public static void RunNow(bool pushPrices = false)
        {
            if (pushPrices) pushNow = true;
            if (loop == null) Start();
            wake.Set();
        }

        /// <summary>
        /// Waits up to 8 seconds before the first cycle, then repeats Cycle until stopped, each
        /// wait ending after Interval or on wake.
        /// </summary>
        static void Loop()
        {
            wake.WaitOne(TimeSpan.FromSeconds(8));
            while (!stopped)
            {
                // A failing cycle becomes Status text plus an error log entry instead of ending
                // the thread, so the next interval tries again.
                try { Cycle(); }
                catch (Exception ex) { Status = "خطا: " + ex.Message; clsErrorLog.Write(ex, "سرویس ترازو"); }
                // Raised after every cycle, whether it succeeded or failed, so listeners pick up
                // the new Status.
                Raise();
                wake.WaitOne(Interval);
            }
        }

        /// <summary>
        /// Copies the delegate before the null check so that an unsubscribe between the check and
        /// the call cannot cause a null call.
        /// </summary>
        static void Raise()
        {
            var a = Changed;
            if (a == null) return;
            try { a.Invoke(); } catch (Exception) { }
        }

        /// <summary>ثبت فاکتور همان پنجره مانند ثبت دستی کار می‌کند؛ کار ترازو نیز باید همان را اجرا کند</summary>
        static T OnUi<T>(Func<T> work)
        {
            var context = ui;
            // Runs the work inline when no context was captured or the caller is already on that
            // context.
            if (context == null || SynchronizationContext.Current == context) return work();
            var result = default(T);
            Exception failure = null;
            // Send blocks the loop thread until the UI thread has run the work; the exception is
            // caught there and rethrown here on the calling thread, wrapped with the original as
            // inner exception.
            context.Send(delegate { try { result = work(); } catch (Exception ex) { failure = ex; } }, null);
            if (failure != null) throw new InvalidOperationException(failure.Message, failure);
            return result;
        }

        // ---------- دستگاه برای برنامه موبایل ----------

        static internal JObject Api(Guid id, string kind, JObject data, short userId)
        {
            // The reply always echoes the request id; any user other than the main user gets state
            // "rejected" and no status.
            var response = new JObject { { "id", id.ToString() } };
            if (!clsAccess.IsMainUser(userId))
            {
                response["state"] = "rejected";
                response["message"] = "وضعیت و دریافت ترازو فقط برای کاربر اصلی است.";
                return response;
            }
            // Only kind "scale.sync" starts a run, and pushPrices counts only when it is a JSON
            // boolean true, so the string "true" does not force a push; any other kind just
            // returns status.
            if (kind == "scale.sync") RunNow(data != null && data["pushPrices"] != null && data["pushPrices"].Type == JTokenType.Boolean && (bool)data["pushPrices"]);
            // Counts maps a link id to a pair reported as today (Item1) and pending (Item2); a
            // link missing from the map reports 0 for both.
            var counts = clsScaleStore.Counts();
            var links = new JArray();
            foreach (var l in clsScaleStore.Links())
            {
                Tuple<int, int> c;
                counts.TryGetValue(l.Id, out c);
                links.Add(new JObject
                {
                    { "id", l.Id }, { "title", l.Title }, { "brand", l.Brand }, { "enabled", l.Enabled },
                    { "lastRunAt", l.LastRunAt.HasValue ? l.LastRunAt.Value.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) : null },
                    { "lastOk", l.LastOk }, { "lastMessage", l.LastMessage }, { "today", c == null ? 0 : c.Item1 }, { "pending", c == null ? 0 : c.Item2 }
                });
            }
            var pending = new JArray();
            // Lists up to 50 entries from Recent(50, true); Kind 'R' is reported as "return" and
            // any other kind as "sale".
            foreach (var p in clsScaleStore.Recent(50, true))
                pending.Add(new JObject
                {
                    { "linkId", p.LinkId }, { "kind", p.Kind == 'R' ? "return" : "sale" }, { "scale", p.ScaleNo },
                    { "receipt", p.ReceiptNo }, { "amount", p.Amount }, { "tries", p.Tries }, { "message", p.Message }
                });
            response["state"] = "done";
            // "started" only means a sync was requested, because RunNow merely wakes the loop and
            // does not wait for a cycle.
            response["result"] = new JObject
            {
                { "running", Running }, { "started", kind == "scale.sync" }, { "status", Status ?? "" },
                { "lastCycle", LastCycle.HasValue ? LastCycle.Value.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) : null },
                { "links", links }, { "pending", pending }
            };
            return response;
        }

        // ---------- یک نوبت خواندن و ثبت ----------

        internal static void Cycle()
        {
            // Without a connection string the cycle does nothing and leaves Status unchanged.
            if (string.IsNullOrEmpty(clsScaleStore.ConnectionString)) return;
            var links = clsScaleStore.Links().Where(l => l.Enabled).ToList();
            if (links.Count == 0) { Status = "اتصال ترازوی فعالی تعریف نشده است."; return; }
            // چند دستگاه به یک شبکه و یک پایگاه کار می‌کنند؛ هرجا در همین لحظه فاکتور می‌گیرد دور بعد دست می‌زند.
            using (var cycleLock = clsScaleStore.TryLock())
            {
                // TryLock gives null while another computer holds the lock; this cycle gives up
                // and the next interval tries again.
                if (cycleLock == null)
                {
                    Status = "کامپیوتر دیگری در شبکه همین حالا فاکتورهای ترازو را دریافت می‌کند.";
                    return;
                }
                // Running is set and announced before any link work so listeners can show the busy
                // state at once.
                Running = true;
                Raise();
                try
                {
                    // Read and clear the flag once so that every link in this cycle sees the same
                    // push decision.
                    var push = pushNow;
                    pushNow = false;
                    var parts = new List<string>();
                    // Loaded lazily on the first usable link and shared by all links; if every
                    // link's brand is unknown or not ready, no products are loaded.
                    ProductMap products = null;
                    foreach (var link in links)
                    {
                        if (stopped) break;
                        var brand = ScaleBrands.Find(link.Brand);
                        if (brand == null || !brand.Ready) continue;
                        if (products == null) products = ProductMap.Load();
                        // Each link gets a new source from brand.Create and contributes one status
                        // fragment.
                        parts.Add(RunLink(link, brand.Create(), products, push));
                    }
                    LastCycle = DateTime.Now;
                    // Empty fragments are dropped; two links give "«A»: …  |  «B»: …", and if no
                    // link ran Status becomes empty.
                    Status = string.Join("  |  ", parts.Where(p => !string.IsNullOrEmpty(p)));
                }
                finally { Running = false; }
            }
        }

        /// <summary>
        /// The key joins the brand with the connection string built by
        /// clsSadrScales.ConnectionString(link, 15); SourceId is called outside the lock, and the
        /// result is stored afterwards.
        /// </summary>
        static string Source(ScaleLink link, IScaleSource source)
        {
            var key = link.Brand + "|" + clsSadrScales.ConnectionString(link, 15);
            lock (sources) { string v; if (sources.TryGetValue(key, out v)) return v; }
            var id = source.SourceId(link);
            lock (sources) sources[key] = id;
            return id;
        }

        /// <summary>کالاهای ترازو را که در برنامه نیستند می‌سازد.</summary>
        static string ImportItems(ScaleLink link, IScaleSource source, ProductMap products)
        {
            var items = source.Items(link);
            var fresh = new List<ScaleItem>();
            int left = 0;
            foreach (var item in items)
            {
                // Items the map already knows under this link's match rule are skipped.
                if (products.Known(link, item)) continue;
                // Decides which items can be created. ProductMatch 1 needs a barcode, 2 needs a
                // positive numeric item code not already used as any product code, and any other
                // value always creates (the PLU becomes the serial). An item code of "0" under
                // rule 2 is counted in left.
                if (link.ProductMatch == 1 ? item.Barcode.Length > 0 : link.ProductMatch == 2 ? long.TryParse(clsSms.Latin(item.ItemCode), out long knownCode) && knownCode > 0 && !products.AllCodes.Contains(knownCode) : true)
                { fresh.Add(item); if (fresh.Count >= ItemsPerCycle) break; }
                else left++;
            }
            // Explains the items that were skipped for lacking a usable key, using wording that
            // depends on the match rule.
            var noKey = left > 0 ? left + " کالای ترازو ساخته نشد (" + (link.ProductMatch == 1 ? "بارکد ندارد" : "کد کالای عددی تازه ندارد") + ")" : null;
            if (fresh.Count == 0) return noKey;

            int created = 0;
            string failure = null;
            bool waiting = false;
            // Creation runs on the UI thread like a manual import. If the app has unsaved changes,
            // nothing is created and the caller reports that items are waiting for a later cycle.
            OnUi(delegate
            {
                if (Db.HasPendingChanges()) { waiting = true; return 0; }
                try { created = CreateProducts(link, fresh, products); }
                catch (Exception ex) { failure = ex.Message; clsErrorLog.Write(ex, "ساخت کالای ترازو «" + link.Title + "»"); }
                return 0;
            });
            if (waiting) return fresh.Count + " کالای تازه‌ی ترازو منتظر است (کاربری در برنامه مشغول ثبت است)";
            if (failure != null) return "ساخت کالای تازه‌ی ترازو ناموفق بود: " + failure;
            // Reached when the import returned null or saved no row; details are left to the error
            // log.
            if (created == 0) return "کالای تازه‌ی ترازو ساخته نشد (جزئیات در لاگ برنامه)";
            clsAuditLog.Write("ثبت", "ترازو", link.Id.ToString(System.Globalization.CultureInfo.InvariantCulture),
                created + " کالای تازه از نرم‌افزار ترازو «" + link.Title + "» در برنامه ساخته شد.");
            return created + " کالای تازه از ترازو ساخته شد" + (noKey != null ? "؛ " + noKey : "");
        }

        /// <summary>نامی که این پایگاه برای واحد دارد؛ ترازوها با نام‌های گوناگون (kg و ...) گزارش می‌کنند.</summary>
        static readonly string[] WeightUnitNames = { "کیلوگرم", "کیلو", "کگ", "kg", "kilogram" };
        static readonly string[] PieceUnitNames = { "عدد", "تعداد", "دانه" };
        /// <summary>
        /// Tries the aliases in order and returns the first existing unit whose normalized name
        /// matches one of them; otherwise it returns the fallback text, even if no unit has that
        /// name.
        /// </summary>
        static string UnitName(List<string> existing, string[] aliases, string fallback)
        {
            foreach (var alias in aliases)
            {
                var found = existing.FirstOrDefault(u => clsExcelImport.Norm(u) == clsExcelImport.Norm(alias));
                if (found != null) return found;
            }
            return fallback;
        }

        /// <summary>
        /// Builds one import row per new item and passes them to clsExcelImport.Run with missing
        /// groups and lookups created, then reloads the map; returns how many rows received a saved
        /// id.
        /// </summary>
        static int CreateProducts(ScaleLink link, List<ScaleItem> fresh, ProductMap products)
        {
            Ai.clsAiDefine.HealIdentity("TblProduct");
            var units = Db.Read(db => db.TblUnits.OrderBy(u => u.UnitID).ToList());
            // At least one unit is required; the lowest UnitID becomes the import default.
            if (units.Count == 0) throw new InvalidOperationException("واحد کالا تعریف نشده است؛ ابتدا یک واحد (مثلا عدد) تعریف کنید.");
            var unitNames = units.Select(u => u.UnitName ?? "").ToList();
            // The default repository is the lowest RepositoryID, or 1 when the table is empty.
            var options = new ImportOptions
            {
                Target = ImportTarget.Product,
                ParentId = 0,
                CreateMissingGroups = true,
                CreateMissingLookups = true,
                ProductTypeId = 1,
                UnitId = units[0].UnitID,
                RepositoryId = Db.Read(db => db.TblRepositories.OrderBy(r => r.RepositoryID).Select(r => (int?)r.RepositoryID).FirstOrDefault()) ?? 1
            };
            // Seeded with the existing barcodes, so a barcode already in the app or used earlier
            // in this batch is not set again; that product is created without a barcode.
            var barcodes = new HashSet<string>(products.ByBarcode.Keys, StringComparer.OrdinalIgnoreCase);
            var weightUnit = UnitName(unitNames, WeightUnitNames, "کیلوگرم");
            var pieceUnit = UnitName(unitNames, PieceUnitNames, "عدد");
            var rows = new List<ImportRow>();
            foreach (var item in fresh)
            {
                // Items without a group go into ScaleGroupName.
                var row = new ImportRow { State = ImportRowState.New, GroupName = item.Group.Length > 0 ? item.Group : ScaleGroupName, GroupId = 0 };
                // Names are cut to 150 characters, and a nameless item gets a name built from its
                // PLU.
                row.Values["name"] = clsScaleStore.Cut(item.Name.Length > 0 ? item.Name : "کالای ترازو " + item.Plu, 150);
                // The PLU is stored as the serial, which Load reads back through TechKey, so rule
                // 0 finds the product in later cycles.
                row.Values["serial"] = item.Plu.ToString(System.Globalization.CultureInfo.InvariantCulture);
                row.Values["unit1"] = item.Weighted ? weightUnit : pieceUnit;
                var price = link.ToApp(item.Price);
                // Without decimals the price is rounded half away from zero, e.g. 12345.5 becomes
                // 12346; a price of zero or less leaves "single" unset.
                if (!clsOption.UseDecimals) price = Math.Round(price, 0, MidpointRounding.AwayFromZero);
                if (price > 0) row.Values["single"] = price.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (item.Barcode.Length > 0 && barcodes.Add(item.Barcode)) row.Values["barcode"] = item.Barcode;
                // Under rule 2 the scale item code becomes the product code, the same key Find
                // uses under rule 2.
                if (link.ProductMatch == 2 && long.TryParse(clsSms.Latin(item.ItemCode), out long code) && code > 0) row.Code = code;
                rows.Add(row);
            }
            // A null result from Run counts as a failed import and is reported as zero created.
            if (clsExcelImport.Run(options, new List<ImportField>(), rows, null) == null) return 0;
            // Copies the new dictionaries into the same shared instance, so later links and
            // Process in this cycle see the new products.
            products.CopyFrom(ProductMap.Load());
            return rows.Count(r => r.SavedId > 0);
        }

        /// <summary>
        /// Handles one link: optional product creation, sales, then returns if enabled, an optional
        /// price push, and a stored status. Any exception ends only this link with an error
        /// message, and the cycle goes on to the next link.
        /// </summary>
        static string RunLink(ScaleLink link, IScaleSource source, ProductMap products, bool push)
        {
            int saved = 0, pending = 0;
            try
            {
                var sourceId = Source(link, source);
                bool busy = false;
                var fresh = link.ImportProducts ? ImportItems(link, source, products) : null;
                // Each source and kind ('S' or 'R') has its own cursor; at most SalesPerCycle
                // documents are read through it per cycle.
                var cursor = clsScaleStore.Cursor(sourceId, 'S', 400, RetryPerCycle);
                foreach (var doc in source.Sales(link, sourceId, cursor, SalesPerCycle))
                {
                    var r = Process(link, doc, products);
                    // "busy" means the UI has unsaved changes, so sales stop and returns are
                    // skipped until the next cycle; "skip" counts as neither saved nor pending.
                    if (r == "busy") { busy = true; break; }
                    if (r == "done") saved++; else if (r == "pending") pending++;
                }
                if (!busy && link.ImportReturns)
                {
                    var returnCursor = clsScaleStore.Cursor(sourceId, 'R', 400, RetryPerCycle);
                    foreach (var doc in source.Returns(link, sourceId, returnCursor, SalesPerCycle))
                    {
                        var r = Process(link, doc, products);
                        if (r == "busy") { busy = true; break; }
                        if (r == "done") saved++; else if (r == "pending") pending++;
                    }
                }
                // Prices are pushed only under match rule 0, where the serial holds the PLU, and
                // only when forced, when this link was never pushed, or when the last push is
                // older than PushEvery.
                if (link.PushPrices && link.ProductMatch == 0 && (push || !lastPush.TryGetValue(link.Id, out var last) || DateTime.UtcNow - last > PushEvery))
                {
                    var prices = new Dictionary<int, Tuple<string, decimal>>();
                    // Only serials that parse as plain positive integers (NumberStyles.None
                    // rejects signs and spaces) and belong to exactly one product with a positive
                    // price are sent.
                    foreach (var group in products.ByTech)
                    {
                        int plu;
                        // کد فنی باید برابر PLU ترازو باشد (همان قرارداد خواندن)؛ بهای چند کالای هم‌کد هرگز فرستاده نمی‌شود
                        if (int.TryParse(group.Key, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out plu)
                            && plu > 0 && group.Value.Count == 1 && group.Value[0].SinglePrice > 0)
                            prices[plu] = Tuple.Create(group.Value[0].Name, group.Value[0].SinglePrice);
                    }
                    var changed = source.PushPrices(link, prices);
                    // The time is stored even when nothing changed, so the next timed push waits a
                    // full PushEvery.
                    lastPush[link.Id] = DateTime.UtcNow;
                    if (changed > 0)
                        clsAuditLog.Write("اصلاح", "ترازو", link.Id.ToString(System.Globalization.CultureInfo.InvariantCulture),
                            "نام / قیمت " + changed + " کالا به نرم‌افزار ترازو «" + link.Title + "» فرستاده شد.");
                }
                // With 3 saved, 1 pending, not busy and no product message, the text is "3 سند ثبت
                // شد، 1 سند معطل".
                var result = (saved > 0 ? saved + " سند ثبت شد" : "سند تازه‌ای نبود") + (pending > 0 ? "، " + pending + " سند معطل" : "") + (busy ? "؛ کاربری در برنامه مشغول ثبت است، دور بعد ادامه می‌یابد" : "") + (string.IsNullOrEmpty(fresh) ? "" : "؛ " + fresh);
                // The link is marked OK only when no document in this run stayed pending.
                clsScaleStore.SetStatus(link.Id, pending == 0, result);
                return "«" + link.Title + "»: " + result;
            }
            catch (Exception ex)
            {
                string msg;
                // خطای پایگاه ترازو را درست نشان بده (نام پایگاه اشتباه، ورود ویندوز و ...)
                var sql = ex as System.Data.SqlClient.SqlException;
                // SQL errors are turned into readable text by SqlProblem and are not written to
                // the error log; other errors are logged.
                if (sql != null) msg = clsSadrScales.SqlProblem(sql);
                else { msg = ex.Message; clsErrorLog.Write(ex, "دریافت فاکتور ترازو «" + link.Title + "»"); }
                // Writing the status is guarded so that a second failure does not hide the
                // original message.
                try { clsScaleStore.SetStatus(link.Id, false, msg); } catch (Exception) { }
                return "«" + link.Title + "»: " + msg;
            }
        }

        /// <summary>
        /// Returns "skip", "pending", "done" or "busy"; RunLink counts and stops on these exact
        /// strings.
        /// </summary>
        static string Process(ScaleLink link, ScaleDoc doc, ProductMap products)
        {
            // Documents already recorded as done are skipped, so reading the same range again does
            // not post twice.
            if (clsScaleStore.IsDone(doc.Key)) return "skip";
            var total = link.ToApp(doc.Final);
            // A document with no lines is parked as pending with a retry note instead of being
            // posted with an empty body.
            if (doc.Lines.Count == 0)
            {
                // گاهی ترازو سند را با جمع صحیح می‌نویسد و اقلام بعد از سند ثبت می‌شوند
                clsScaleStore.MarkPending(link.Id, doc, total, "اقلام این فاکتور هنوز در نرم‌افزار ترازو ثبت نشده؛ دوباره خوانده می‌شود.", 2);
                return "pending";
            }
            string problem = null, state = null, message = null, number = null;
            // Draft building and posting run on the UI thread through OnUi, because posting goes
            // through the same path as the invoice window.
            OnUi(delegate
            {
                var draft = BuildDraft(link, doc, products, out problem);
                if (draft == null) return 0;
                // The link's configured user posts, or the store's main user when none is set.
                var userId = link.UserId > 0 ? link.UserId : clsAccess.MainUserID(clsPublic.StoreId);
                // The callback passed to PostMobile calls MarkDoneInTransaction with the new
                // entity ids; this is how a posted document becomes done.
                number = clsAiPosting.PostMobile(draft, userId, true,
                    delegate(string type, long entityId, long created, string text) { clsScaleStore.MarkDoneInTransaction(link.Id, doc, draft.Goods, entityId, created, text); },
                    out state, out message, 0, null, null);
                return 0;
            });
            // A problem found by BuildDraft, such as unknown products or no party, parks the
            // document as pending with that text.
            if (problem != null)
            {
                clsScaleStore.MarkPending(link.Id, doc, total, problem, 2);
                return "pending";
            }
            // A returned number means the invoice was posted; it is also written to the audit log
            // under the document key.
            if (number != null) { clsAuditLog.Write("ثبت", "ترازو", doc.Key, number + " — از ترازو «" + link.Title + "»"); return "done"; }
            if (state == "busy") return "busy";
            // After a failed post the done flag is checked again, and a document recorded as done
            // is skipped rather than parked.
            if (clsScaleStore.IsDone(doc.Key)) return "skip";
            clsScaleStore.MarkPending(link.Id, doc, total, "ثبت نشد: " + (message ?? "علت نامشخص"), 2);
            return "pending";
        }

        /// <summary>
        /// Turns a scale document into a sale or sale-return draft; returns null with a problem
        /// text when the party, a product or a card reader is missing.
        /// </summary>
        internal static AiDraft BuildDraft(ScaleLink link, ScaleDoc doc, ProductMap products, out string problem)
        {
            problem = null;
            bool returned = doc.Kind == 'R';
            var draft = new AiDraft { Action = returned ? "sale_return" : "sale_invoice", Heard = "ترازو «" + link.Title + "»" };
            // طرف حساب: آنچه کاربر در تنظیمات همین ترازو انتخاب کرده، و در نبودش مشتری فروش سریع برنامه
            var party = link.CustomerId > 0 ? link.CustomerId : clsOption.RapidSaleCustomerID;
            if (party <= 0)
            {
                problem = "طرف حساب فاکتورهای ترازو انتخاب نشده است (در تنظیمات ترازو یا «مشتری فروش سریع» تنظیمات).";
                return null;
            }
            var customer = Db.Read(db => db.TblCustomers.FirstOrDefault(c => c.CustomerID == party));
            // A customer with Recycle set counts as deleted and cannot be used as the party.
            if (customer == null || customer.Recycle)
            {
                problem = "طرف حساب فاکتورهای ترازو پیدا نشد یا حذف شده است؛ در تنظیمات ترازو شخص دیگری انتخاب کنید.";
                return null;
            }
            draft.PartyId = party;
            draft.PartyName = (customer.CustomerName ?? "").Trim();
            // Only the date part of the document time is kept.
            draft.Date = doc.Date.Date;

            var unknown = new List<string>();
            foreach (var line in doc.Lines)
            {
                string why;
                // Every line is checked before giving up, so the problem text lists all unknown
                // products at once.
                var info = products.Find(link, line, out why);
                var label = (line.Name.Length > 0 ? "«" + line.Name + "» " : "") + "PLU " + line.Plu;
                if (info == null) { unknown.Add(label + ": " + why); continue; }
                // A zero or negative weight or count is rejected even when the product is found.
                if (line.Quantity <= 0) { unknown.Add(label + ": وزن / تعداد صفر است"); continue; }
                var row = new AiDraftRow
                {
                    ProductId = info.Id, ProductName = info.Name, ProductType = info.Type,
                    Quantity = line.Quantity, UnitPrice = link.ToApp(line.UnitPrice), PriceKind = "unit", RepositoryId = link.RepositoryId
                };
                row.SaidPrice = row.UnitPrice;
                // The discount is the explicit discount plus the gap between the row total and the
                // scale's gross. E.g. total 200, gross 180 and discount 5 give 25, clamped to
                // 0..total and rounded to 2 places.
                var disc = link.ToApp(line.Discount) + (line.Gross > 0 ? row.Total - link.ToApp(line.Gross) : 0m);
                row.DiscountAmount = Math.Round(Math.Min(Math.Max(0, disc), row.Total), 2);
                var rowNet = row.Total - row.DiscountAmount;
                var lineTax = link.ToApp(line.Tax);
                if (lineTax > 0 && rowNet > 0)
                {
                    // Tax 9 on a net of 100 gives 9%; if that is within 0.1 of Tax + TaxCity, the
                    // two configured rates are used, otherwise a single rounded percent.
                    var percent = lineTax * 100 / rowNet;
                    var standard = clsOption.Tax + clsOption.TaxCity;
                    if (standard > 0 && Math.Abs(percent - standard) < 0.1m) { row.TaxPercent = clsOption.Tax; row.TaxCityPercent = clsOption.TaxCity; }
                    else row.TaxPercent = Math.Round(percent, 2);
                }
                var weight = line.Weighted ? "وزن " + line.Quantity.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture) + " کیلوگرم" : "";
                // The scale's name is kept only when it differs from the product name, together
                // with the weight for weighed lines, cut to 250 characters.
                row.RowDescription = clsScaleStore.Cut((line.Name.Length > 0 && line.Name != info.Name ? line.Name + " " : "") + weight, 250).Trim();
                draft.Rows.Add(row);
            }
            if (unknown.Count > 0)
            {
                // Distinct drops repeated lines, e.g. the same PLU sold twice.
                problem = "کالای ترازو در برنامه پیدا نشد:\n• " + string.Join("\n• ", unknown.Distinct().ToArray()) +
                          "\nکد (یا بارکد) کالا را در تعریف کالا درست کنید؛ این فاکتور خودکار دوباره امتحان می‌شود.";
                return null;
            }

            // مبلغ نهایی: همان مبلغ «قابل پرداخت» ترازو همیشه بنیاد می‌ماند و
            // ردیف‌ها را با تخفیف سراسری و گرد کردن، به همین مبلغ می‌رسانیم
            var final = link.ToApp(doc.Final);
            var check = "";
            // With a final amount of zero, the rows stand as they are. A negative diff becomes an
            // invoice discount; a positive diff is rounded up into Transfer, and the fraction
            // becomes a discount. E.g. diff 0.40 gives Transfer 1 and discount 0.60.
            if (final > 0)
            {
                var diff = Math.Round(final - draft.RowsNet, 2);
                if (diff < 0) draft.DiscountAmountInput = -diff;
                else if (diff > 0) { draft.Transfer = Math.Ceiling(diff); draft.DiscountAmountInput = draft.Transfer - diff; }
                // Notes the gap in the description when it exceeds the larger of 1% of the final
                // amount and ToApp(1000).
                if (Math.Abs(diff) > Math.Max(final / 100, link.ToApp(1000m))) check = " (اختلاف جمع ردیف‌ها با مبلغ نهایی ترازو " + diff.ToString("#,0.##", System.Globalization.CultureInfo.InvariantCulture) + ")";
            }

            // روش پرداخت: نقدی یا کارتی
            switch (link.Settle)
            {
                // Settle 1 always records cash; a value other than 0 or 1 leaves draft.Settle at
                // its default.
                case 1: draft.Settle = "cash"; break;
                case 0:
                    // Under Settle 0, PaymentMethod 2 means the scale recorded a card payment.
                    if (doc.PaymentMethod == 2)
                    {
                        if (clsInvoicePayment.CardReaders().Count == 0)
                        {
                            problem = "این فاکتور با کارت پرداخت شده ولی کارتخوانی (بانک خودمان) تعریف نشده است؛ در تعریف بانک، حساب کارتخوان را تعریف کنید.";
                            return null;
                        }
                        // مبلغ کارت همان سهم کارت ترازو است و در نبودنش کل فاکتور با کارت
                        var cardPart = doc.CardAmount.HasValue && !returned ? link.ToApp(doc.CardAmount.Value) : draft.Goods;
                        // Returns always use the full goods amount. A card share of zero or less,
                        // or at least the goods amount, makes the whole invoice card; otherwise
                        // goods 1000 with card 600 gives Card 600 and the rest cash.
                        if (cardPart >= draft.Goods || cardPart <= 0) draft.Settle = "card";
                        else { draft.Card = cardPart; draft.Settle = "cash"; }
                    }
                    else draft.Settle = "cash";
                    break;
            }

            // Returns name the original scale receipt when it is known; sales name the receipt and
            // seller. The scale-gap note is added to both.
            var scaleName = "ترازو " + doc.ScaleId + (link.Title.Length > 0 ? " («" + link.Title + "»)" : "");
            draft.Description = clsScaleStore.Cut(returned
                ? "مرجوعی " + scaleName + (doc.OriginalReceiptNo > 0 ? " — فاکتور ترازو " + doc.OriginalReceiptNo : "") + check
                : "فروش " + scaleName + " — فاکتور " + doc.ReceiptNo + (doc.Seller.Length > 0 ? " — " + doc.Seller : "") + check, 250);
            return draft;
        }

        /// <summary>
        /// Minimum time between timed price pushes per link.
        /// </summary>
        static readonly TimeSpan PushEvery = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Lookup of non-group products (Recycle other than 3) by product code, serial key and
        /// barcode. Each key holds a list so that duplicate keys can be detected and refused.
        /// </summary>
        internal sealed class ProductMap
        {
            /// <summary>
            /// Takes over the other map's collections by reference, so holders of this instance see
            /// the reloaded products.
            /// </summary>
            public void CopyFrom(ProductMap other) { ByCode = other.ByCode; ByTech = other.ByTech; ByBarcode = other.ByBarcode; AllCodes = other.AllCodes; }

            /// <summary>
            /// Uses the same keys as Find but does not check for duplicates, so an item that
            /// matches several products counts as known and is not created.
            /// </summary>
            public bool Known(ScaleLink link, ScaleItem item)
            {
                switch (link.ProductMatch)
                {
                    case 1: return item.Barcode.Length > 0 && ByBarcode.ContainsKey(item.Barcode);
                    case 2: return long.TryParse(clsSms.Latin(item.ItemCode), out long code) && code > 0 && ByCode.ContainsKey(code);
                    default: return ByTech.ContainsKey(TechKey(item.Plu.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                }
            }
            public sealed class Item { public long Id, Code; public string Name = "", Barcode = "", Tech = ""; public byte Type; public decimal SinglePrice; }
            public Dictionary<long, List<Item>> ByCode = new Dictionary<long, List<Item>>();
            /// <summary>
            /// Serial keys and barcodes are compared case-insensitively.
            /// </summary>
            public Dictionary<string, List<Item>> ByTech = new Dictionary<string, List<Item>>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, List<Item>> ByBarcode = new Dictionary<string, List<Item>>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Filled from a query without the IsGroup filter, so group codes also count as taken
            /// when rule 2 checks for new codes.
            /// </summary>
            public HashSet<long> AllCodes = new HashSet<long>();

            /// <summary>
            /// Runs two queries on one connection supplied by clsScaleStore.Run: all used codes,
            /// then the product rows that are indexed.
            /// </summary>
            internal static ProductMap Load()
            {
                var map = new ProductMap();
                clsScaleStore.Run(delegate (System.Data.SqlClient.SqlConnection c)
                {
                    using (var m = new System.Data.SqlClient.SqlCommand("SELECT ProductCod FROM dbo.TblProduct WHERE Recycle <> 3", c))
                    using (var r = m.ExecuteReader()) while (r.Read()) map.AllCodes.Add(r.GetInt64(0));
                    const string sql = "SELECT ProductID, ISNULL(ProductName, N''), ProductTypeID, ProductCod, ISNULL(ProductBarcod, ''), SingleUnitPrice, ISNULL(ProductSerial, '') FROM dbo.TblProduct WHERE IsGroup = 0 AND Recycle <> 3";
                    using (var cmd = new System.Data.SqlClient.SqlCommand(sql, c))
                    using (var r = cmd.ExecuteReader())
                        while (r.Read())
                        {
                            var i = new Item { Id = r.GetInt64(0), Name = r.GetString(1).Trim(), Type = r.GetByte(2), Code = r.GetInt64(3), Barcode = r.GetString(4).Trim(), SinglePrice = r.GetDecimal(5), Tech = TechKey(r.GetString(6)) };
                            Add(map.ByCode, i.Code, i);
                            if (i.Tech.Length > 0) Add(map.ByTech, i.Tech, i);
                            if (i.Barcode.Length > 0) Add(map.ByBarcode, i.Barcode, i);
                        }
                });
                return map;
            }
            /// <summary>
            /// Converts digits to Latin and trims, then writes numbers in canonical form, so "007"
            /// and "7" both become "7"; non-numeric text is kept trimmed.
            /// </summary>
            public static string TechKey(string value)
            {
                var s = clsSms.Latin(value ?? "").Trim();
                long n;
                return long.TryParse(s, out n) ? n.ToString(System.Globalization.CultureInfo.InvariantCulture) : s;
            }
            static void Add<TKey>(Dictionary<TKey, List<Item>> d, TKey key, Item i)
            {
                List<Item> list;
                if (!d.TryGetValue(key, out list)) d[key] = list = new List<Item>();
                list.Add(i);
            }

            /// <summary>
            /// Looks up the product for a line under the link's match rule; returns null with a
            /// reason when the key is missing, not found or shared.
            /// </summary>
            public Item Find(ScaleLink link, ScaleLine line, out string why)
            {
                why = null;
                List<Item> found = null;
                switch (link.ProductMatch)
                {
                    case 1:
                        if (line.Barcode.Length == 0) { why = "بارکد ندارد"; return null; }
                        ByBarcode.TryGetValue(line.Barcode, out found);
                        if (found == null) why = "کالایی با بارکد " + line.Barcode + " نیست";
                        break;
                    case 2:
                        long id;
                        if (!long.TryParse(clsSms.Latin(line.ItemCode), out id) || id <= 0) { why = "کد کالای ترازو عددی نیست («" + line.ItemCode + "»)"; return null; }
                        ByCode.TryGetValue(id, out found);
                        if (found == null) why = "کالایی با کد " + id + " نیست";
                        break;
                    default:
                        ByTech.TryGetValue(TechKey(line.Plu.ToString(System.Globalization.CultureInfo.InvariantCulture)), out found);
                        if (found == null) why = "کالایی با کد فنی " + line.Plu + " (برابر PLU ترازو) نیست";
                        break;
                }
                if (found == null) return null;
                // A key shared by more than one product is refused rather than guessed.
                if (found.Count > 1) { why = found.Count + " کالا با همین کد / بارکد تعریف شده است"; return null; }
                return found[0];
            }
        }
    }
}
