/*
 * Runs as a tray-resident background service that finds the financial-book databases on the
 * configured server, polls their messenger bots for updates, routes each update to the right
 * book's queue and keeps one worker process per active or phone-paired book. Three timers drive
 * it. Discovery runs every minute, rebuilding the bot groups and starting a polling thread per
 * group. A five-second beat takes or keeps a server application lock, so only the lock holder
 * polls. A UI-thread timer ends the service when its configuration is disabled. Polling threads
 * claim each update id in a shared book before routing, and routing picks a book per chat from the
 * linked phone number, a saved registry choice or a button prompt.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BellaVan.Classes.BankSlip;
using BellaVan.Classes.Mobile;

namespace BellaVan.Classes.Ai
{
    // سرویس پس‌زمینه ربات: دفترهای فعال را می‌یابد، پیام‌های بله و تلگرام را می‌خواند،
    // هر پیام را به دفتر درست می‌سپارد و برای هر دفتر پردازشگر جدا اجرا می‌کند.
    // فقط یک کامپیوتر (رهبر) پیام‌ها را می‌خواند.
    internal static class clsAiBotService
    {
        #region حافظه سرویس
        /// <summary>
        /// Guards both groups and mobileBooks; Discover swaps in new lists under it, so readers
        /// copy what they need while holding it and use the copy outside.
        /// </summary>
        private static readonly object stateLock = new object();                       // همگام‌سازی groups و mobileBooks
        /// <summary>
        /// Replaced as a whole by each discovery; an existing Group object is carried over when its
        /// key survives, so its polling thread keeps running on the same instance.
        /// </summary>
        private static Dictionary<string, Group> groups = new Dictionary<string, Group>();   // کلید = کانال + توکن + نشانی API
        private static List<Book> mobileBooks = new List<Book>();                            // دفترهای دارای گوشی

        // پردازشگر هر دفتر فعال ربات یا گوشی — در فرایند جدا.
        private static readonly Dictionary<string, Process> workers =
            new Dictionary<string, Process>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Used by SyncWorkers to hold off restarting a book's worker within 30 seconds of the last
        /// start, measured in UTC.
        /// </summary>
        private static readonly Dictionary<string, DateTime> workerStarted =
            new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);   // زمان آخرین راه‌اندازی پردازشگر هر دفتر

        /// <summary>
        /// Connection strings that received a heartbeat on the previous beat; any that drop out of
        /// the next beat get a Stopped call.
        /// </summary>
        private static readonly HashSet<string> beating =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase);                 // دفترهایی که ضربانشان ثبت شده است
        /// <summary>
        /// Keyed by ChatKey; each queue holds at most ten updates and is emptied into the chosen
        /// book by ChooseBook.
        /// </summary>
        private static readonly Dictionary<string, List<JObject>> pending =
            new Dictionary<string, List<JObject>>();                               // پیام‌های منتظر انتخاب دفتر
        /// <summary>
        /// Keyed by ChatKey; AskBook uses it to send the book prompt to a chat at most once every
        /// 60 seconds unless forced.
        /// </summary>
        private static readonly Dictionary<string, DateTime> asked =
            new Dictionary<string, DateTime>();                                    // آخرین پرسش انتخاب دفتر در هر چت
        /// <summary>
        /// Keyed by ChatKey; a cached phone, or a cached null when no link was found, counts as
        /// fresh for five minutes in PhoneOfChat.
        /// </summary>
        private static readonly Dictionary<string, Tuple<string, DateTime>> phones =
            new Dictionary<string, Tuple<string, DateTime>>();                     // شماره هر چت با زمان خواندن

        /// <summary>
        /// Callback data for a book button is this prefix followed by the book's five-character
        /// Tag, which Route recognises and strips before calling ChooseBook.
        /// </summary>
        private const string BookData = "ihbk:";   // داده دکمه انتخاب دفتر

        // فاصله‌های پیمایش
        private const int PollGapMs = 1500;       // پس از پاسخ بدون پیام
        /// <summary>
        /// Also used as the longest wait, in milliseconds, for a running timer callback to finish
        /// at shutdown.
        /// </summary>
        private const int FailGapMs = 10000;      // پس از خطا
        #endregion

        #region اجرای سرویس
        /// <summary>
        /// Registry path under the current user; it is also the parent of the Offsets and Chats
        /// subkeys and is passed on to each worker process.
        /// </summary>
        private static string config;             // کلید پیکربندی عامل
        /// <summary>
        /// Loaded once in Run; the watch timer later copies only WantBot and WantMobile into it
        /// from a fresh read.
        /// </summary>
        private static clsAiAgent.AgentConfig settings;
        /// <summary>
        /// Passed with every heartbeat as the service start time.
        /// </summary>
        private static DateTime started;
        /// <summary>
        /// Set once the message loop ends; Discover, Beat and each Poll loop check it and return or
        /// stop.
        /// </summary>
        private static volatile bool closing;
        private static NotifyIcon tray;
        /// <summary>
        /// Captured in Run so timer threads can post tray updates to the UI thread that owns the
        /// NotifyIcon.
        /// </summary>
        private static SynchronizationContext ui;

        /// <summary>
        /// Name of the server application lock that decides which computer polls the bots.
        /// </summary>
        private const string LockName = "IHesab.AiBotService";
        /// <summary>
        /// A dedicated, non-pooled connection whose server session owns the application lock;
        /// disposing it frees the lock.
        /// </summary>
        private static SqlConnection leaderLock;   // نگه‌داشتن قفل رهبری تا پایان این نشست
        /// <summary>
        /// Written by Beat from HoldLock's result and read by the poll threads and the tray code on
        /// other threads, hence volatile.
        /// </summary>
        private static volatile bool leading;      // آیا این کامپیوتر رهبر است؟

        // جلوگیری از اجرای هم‌زمان چند کشف.
        private static int discovering;
        #endregion

        #region ورود

        /// <summary>زمانی که برنامه با دستور «/ai-service» اجرا می‌شود.</summary>
        public static int Run(string configKey)
        {
            // Stored first because ServerCs, the watch timer and worker start-up all read config
            // and settings.
            config = configKey;
            // Return codes: 2 when the configuration is missing or disabled, 1 when the server
            // cannot be reached, and 0 after a normal exit from the message loop.
            settings = clsAiAgent.ReadConfig(config);
            if (settings == null || !settings.Enabled)
                return 2;

            started = DateTime.Now;
            try
            {
                // A test connection to the server's master database; any failure is logged and the
                // service exits with code 1 before any timer or tray icon is created.
                using (var cn = new SqlConnection(ServerCs()))
                    cn.Open();
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "اتصال سرویس ربات به سرور");
                return 1;
            }

            // Installs a Windows Forms context on this thread so ui can marshal tray updates from
            // timer threads back to it.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            ui = SynchronizationContext.Current;

            using (tray = new NotifyIcon())
            using (var menu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes })
            {
                // The menu is rebuilt each time it opens, so it always shows the current
                // leadership state and active books.
                menu.Opening += delegate { FillMenu(menu); };
                tray.ContextMenuStrip = menu;
                tray.Text = "سرویس ربات آی حساب";
                // Falls back to the standard application icon when the executable's icon cannot be
                // extracted.
                try { tray.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); }
                catch (Exception) { tray.Icon = SystemIcons.Application; }
                tray.Visible = true;

                // کشف دفترها هر دقیقه؛ ضربان و رهبری هر پنج ثانیه.
                var discover = new System.Threading.Timer(delegate { Discover(); }, null, 0, 60000);
                // The first discovery runs immediately; the beat starts three seconds later so
                // that groups usually exist before the first leadership check.
                var beat = new System.Threading.Timer(delegate { Beat(); }, null, 3000, 5000);
                using (var watch = new System.Windows.Forms.Timer { Interval = 5000 })
                {
                    // Runs on the UI thread every five seconds, re-reading the configuration; a
                    // missing or disabled configuration ends the message loop and so the service.
                    watch.Tick += delegate
                    {
                        clsAiAgent.AgentConfig c = clsAiAgent.ReadConfig(config);
                        if (c == null || !c.Enabled)
                        {
                            Application.ExitThread();
                            return;
                        }
                        // Only these two switches are refreshed live; server and credential
                        // changes in the new configuration are not copied here.
                        settings.WantBot = c.WantBot;
                        settings.WantMobile = c.WantMobile;
                    };
                    watch.Start();
                    // Blocks until Application.ExitThread is called from the watch timer or the
                    // tray menu.
                    Application.Run();
                }
                // Set before the timers are disposed, so a callback that starts now returns at
                // once.
                closing = true;
                foreach (var t in new[] { discover, beat })
                using (var done = new ManualResetEvent(false))
                    if (t.Dispose(done)) done.WaitOne(FailGapMs);   // منتظر پایان callback جاری
                Shutdown();
                tray.Visible = false;
            }
            return 0;
        }
        #endregion

        #region رهبری

        /// <summary>قفل برنامه «IHesab.AiBotService» در سرور — دقیقاً یک کامپیوتر رهبر است.
        /// نشست مالک تا پایان برنامه می‌ماند؛ با بسته شدن اتصال، قفل برای کامپیوتر دیگر آزاد می‌شود.</summary>
        private static readonly object leaderGate = new object();

        /// <summary>
        /// Returns true while this process holds the exclusive session-owned application lock on
        /// the server, and false otherwise; it never waits for the lock.
        /// </summary>
        private static bool HoldLock()
        {
            lock (leaderGate)
            {
                try
                {
                    // An open connection alone is not enough; APPLOCK_MODE confirms that this
                    // session still owns the lock in Exclusive mode.
                    if (leaderLock != null && leaderLock.State == ConnectionState.Open)
                    {
                        // اگر هنوز مالک قفل هستیم، همان را نگه می‌داریم.
                        using (var check = new SqlCommand("SELECT APPLOCK_MODE('public', @r, 'Session')", leaderLock))
                        {
                            check.Parameters.Add("@r", SqlDbType.NVarChar, 255).Value = LockName;
                            if (Convert.ToString(check.ExecuteScalar()) == "Exclusive")
                                return true;
                        }
                    }

                    // Any stale connection is dropped before a new attempt, so at most one lock
                    // connection is ever held.
                    ReleaseLock();
                    // Pooling is turned off so that disposing the connection really ends the
                    // server session that owns the lock, instead of returning it to a pool.
                    var cs = new SqlConnectionStringBuilder(ServerCs()) { Pooling = false }.ConnectionString;
                    var cn = new SqlConnection(cs);
                    cn.Open();
                    // With LockTimeout 0 the lock is requested without waiting; sp_getapplock
                    // returns zero or a positive value when the lock is granted and a negative
                    // value when it is not.
                    using (var get = new SqlCommand("DECLARE @x INT; EXEC @x = sp_getapplock @Resource = @r, "
                        + "@LockMode = 'Exclusive', @LockOwner = 'Session', @LockTimeout = 0; SELECT @x", cn))
                    {
                        get.Parameters.Add("@r", SqlDbType.NVarChar, 255).Value = LockName;
                        if (Convert.ToInt32(get.ExecuteScalar()) >= 0)
                        {
                            // The connection is kept open for as long as this computer stays
                            // leader; closing it frees the lock for another computer.
                            leaderLock = cn;
                            return true;
                        }
                    }
                    // Not granted: the new connection is closed so that no idle session is left on
                    // the server.
                    cn.Dispose();
                    return false;
                }
                catch (Exception)
                {
                    // Any database error counts as lost leadership; the connection is dropped and
                    // the next beat tries again.
                    ReleaseLock();
                    return false;
                }
            }
        }

        /// <summary>
        /// Reentrant with HoldLock, because both take leaderGate and a Monitor lock can be taken
        /// again by the same thread.
        /// </summary>
        private static void ReleaseLock()
        {
            lock (leaderGate)
            {
                try { leaderLock?.Dispose(); }   // پایان اتصال = رها شدن قفل
                catch (Exception) { }
                leaderLock = null;
            }
        }
        #endregion

        #region منوی سینی

        /// <summary>
        /// Reads the shared groups under stateLock and lists each active book once per database
        /// name.
        /// </summary>
        private static void FillMenu(ContextMenuStrip menu)
        {
            menu.Items.Clear();
            // A follower computer explains that another computer reads the bot and that this one
            // only helps answer.
            if (!leading)
            {
                menu.Items.Add(new ToolStripMenuItem("ربات را سرویس کامپیوتر دیگری می‌خواند؛ این کامپیوتر در جواب دادن کمک می‌کند") { Enabled = false });
                menu.Items.Add(new ToolStripSeparator());
            }
            List<Book> list;
            lock (stateLock)
                list = groups.Values.SelectMany(g => g.Active).GroupBy(b => b.Database).Select(g => g.First()).ToList();
            menu.Items.Add(new ToolStripMenuItem(list.Count == 0 ? "هیچ دفتر مالی ربات فعال ندارد" : "دفترهای فعال ربات:") { Enabled = false });
            foreach (Book b in list)
                menu.Items.Add(new ToolStripMenuItem("  📒 " + b.Title) { Enabled = false });
            menu.Items.Add(new ToolStripSeparator());
            // Ending the message loop here runs the same shutdown path as disabling the
            // configuration.
            menu.Items.Add("بستن سرویس ربات (تا اجرای بعدی ویندوز)", null,
                delegate { Application.ExitThread(); });
        }
        #endregion

        #region اتصال و تگ

        /// <summary>
        /// Connects to master with the configured credentials; it is used for the leadership lock,
        /// the database list and the connection test.
        /// </summary>
        private static string ServerCs()
        {
            return clsNetworkDb.BuildConnectionString(settings.Server, "master", settings.User, settings.Password, false);
        }

        /// <summary>کد کوتاه پایدار از نام دفتر — داده دکمه انتخاب دفتر.</summary>
        public static string Tag(string database)
        {
            // هش FNV-1a روی نام کوچک‌شده، به مبنای ۳۶.
            unchecked
            {
                // FNV-1a offset basis; each character is XORed in and multiplied by the FNV prime,
                // with overflow wrapping because of the unchecked block.
                uint h = 2166136261;
                // A null name hashes as empty, and lowercasing makes names that differ only in
                // case give the same tag.
                string name = (database ?? "").ToLowerInvariant();
                for (int i = 0; i < name.Length; i++) h = (h ^ name[i]) * 16777619u;
                var sb = new StringBuilder();
                // Emits five base-36 digits, lowest first, so the tag encodes only h modulo 36 to
                // the fifth power; for example h = 37 gives "11000".
                for (int i = 0; i < 5; i++) { sb.Append("0123456789abcdefghijklmnopqrstuvwxyz"[(int)(h % 36)]); h /= 36; }
                // Always five characters, so button data stays short and the same on every
                // computer for the same database name.
                return sb.ToString();
            }
        }

        /// <summary>هش کوتاه متن — به جای خود توکن در کلیدها به کار می‌رود.</summary>
        private static string Hash(string text)
        {
            // Ten characters: the tag of the text followed by the tag of the reversed text, so two
            // hashes must match at once; used in registry value names and chat keys instead of the
            // raw token.
            return Tag(text) + Tag(new string((text ?? "").Reverse().ToArray()));
        }
        #endregion

        #region کشف

        /// <summary>هر دقیقه: شناسایی دفترهای ربات و گوشی و به‌روز کردن پیمایشگرها.</summary>
        private static void Discover()
        {
            // Skips work once shutdown has begun.
            if (closing) return;
            // Lets only one discovery run at a time; a timer tick that arrives while one is
            // running returns without waiting.
            if (Interlocked.CompareExchange(ref discovering, 1, 0) != 0) return;
            try
            {
                // The database reads happen before any lock is taken, so pollers keep routing
                // while discovery runs.
                List<Book> books = LoadBooks();
                // A book with a paired phone gets a worker even when its bot is not active; see
                // WorkerBooks.
                lock (stateLock) mobileBooks = books.Where(b => b.Mobile).ToList();

                var discovered = new Dictionary<string, Group>();
                foreach (Book b in books)
                    foreach (MessengerChannel ch in new[] { MessengerChannel.Bale, MessengerChannel.Telegram })
                    {
                        if (!b.Messenger.HasBot(ch)) continue;
                        string api = ch == MessengerChannel.Telegram ? b.Messenger.TelegramApiUrl : b.Messenger.BaleApiUrl;
                        // Books sharing the same channel, token and normalised API address form
                        // one group and are polled once; trailing slashes, spaces and case are
                        // ignored in the address.
                        string key = (byte)ch + "|" + b.Messenger.Token(ch) + "|"
                            + (api ?? "").Trim().TrimEnd('/').ToLowerInvariant();
                        Group g;
                        if (!discovered.TryGetValue(key, out g))
                            discovered[key] = g = new Group { Key = key, Channel = ch, Settings = b.Messenger, TokenHash = Hash(b.Messenger.Token(ch)) };
                        // All holds every book that uses this bot, active or not; offsets, links
                        // and update claims are shared across all of them.
                        g.All.Add(b);
                        if (b.Active) g.Active.Add(b);
                    }
                // پدی که هیچ دفتر فعالی ندارد، پیمایش نمی‌شود.
                foreach (string key in discovered.Where(p => p.Value.Active.Count == 0).Select(p => p.Key).ToList())
                    discovered.Remove(key);
                // Active is ordered newest database first, so active[0] is the most recently
                // created book and its messenger settings drive the group's API calls.
                foreach (Group g in discovered.Values)
                {
                    g.Active = g.Active.OrderByDescending(b => b.Created).ToList();
                    g.Settings = g.Active[0].Messenger;
                }

                lock (stateLock)
                {
                    // پد موجود با همان پیمایشگر ادامه می‌دهد و دوباره راه‌اندازی نمی‌شود.
                    foreach (Group old in groups.Values)
                    {
                        Group current;
                        // A surviving group keeps its old object and poller; only its book lists
                        // and settings are replaced, so the running Poll loop sees them without
                        // restarting.
                        if (discovered.TryGetValue(old.Key, out current))
                        {
                            current.Poller = old.Poller;
                            old.Active = current.Active;
                            old.All = current.All;
                            old.Settings = current.Settings;
                            discovered[old.Key] = old;
                        }
                        else old.Stop = true;          // پد حذف‌شده: پیمایشگرش پایان می‌یابد
                    }
                    // The old dictionary is dropped; groups that no longer appear were flagged
                    // with Stop above and their threads leave the loop on their next check.
                    groups = discovered;
                    foreach (Group g in groups.Values.Where(x => x.Poller == null))
                    {
                        Group captured = g;
                        // Only new groups get a thread; the lambda captures its own Group so each
                        // thread polls the right one.
                        g.Poller = new Thread(() => Poll(captured)) { IsBackground = true, Name = "AiBotPoll " + g.Channel };
                        g.Poller.Start();
                    }
                }

                // Runs after the swap so workers match the new active and mobile sets; the tray
                // text is then refreshed with the same counts.
                SyncWorkers();
                UpdateTray();
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "سرویس ربات: خواندن دفترهای مالی"); }
            finally { Interlocked.Exchange(ref discovering, 0); }
        }

        /// <summary>
        /// Builds one Book per financial database the server lists; the creation date comes from
        /// sys.databases and falls back to MinValue when the name is missing there.
        /// </summary>
        private static List<Book> LoadBooks()
        {
            string cs = ServerCs();
            var created = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
            clsAiBotActivity.Query(cs, "SELECT name, create_date FROM sys.databases", p => { }, r => created[r.GetString(0)] = r.GetDateTime(1));
            var books = new List<Book>();
            HashSet<string> mobileKeys = MobileBookKeys();
            foreach (clsDataBasePropperty item in clsFinancialBook.ListBooks(cs))
            {
                var b = new Book
                {
                    Database = item.DataBaseName,
                    Title = (item.AccName ?? "").Trim() + ((item.FiscalYearName ?? "").Trim().Length > 0 ? " - سال مالی " + item.FiscalYearName.Trim() : ""),
                    Cs = clsNetworkDb.BuildConnectionString(settings.Server, item.DataBaseName, settings.User, settings.Password, false),
                    Tag = Tag(item.DataBaseName)
                };
                // The creation date decides ordering inside a group, and so which book is the
                // default and whose settings are used.
                DateTime c; b.Created = created.TryGetValue(item.DataBaseName, out c) ? c : DateTime.MinValue;
                try
                {
                    // A book whose messenger or assistant settings cannot be loaded is left out
                    // altogether, so it joins no group and gets no worker.
                    b.Messenger = clsMessenger.Load(b.Cs);
                    b.Ai = clsAiAssistant.Load(b.Cs);
                }
                catch (Exception)
                {
                    continue;
                }
                // Active needs the bot switch on, bot reports enabled, a ready assistant, at least
                // one bot user and a configured bot on either channel.
                b.Active = settings.WantBot && b.Ai.BotReports && b.Ai.IsReady && b.Ai.BotUsers.Count > 0
                    && (b.Messenger.HasBot(MessengerChannel.Bale) || b.Messenger.HasBot(MessengerChannel.Telegram));
                // Matched by lowercase server/database key, the same form that paired devices
                // store.
                b.Mobile = mobileKeys.Contains(BookKey(b.Cs));
                if (b.Active)
                {
                    // Warm-up runs only for active books, and voice warm-up only when voice
                    // replies are enabled.
                    clsAiAssistant.Warm(b.Ai, true);
                    if (b.Ai.BotVoice) clsAiVoice.Warm(b.Ai, true, true);
                }
                books.Add(b);
            }
            return books;
        }

        private static List<Book> ActiveBooks()
        {
            // A book can sit in two groups, for example one per channel, so duplicates are removed
            // by database name ignoring case.
            lock (stateLock) return groups.Values.SelectMany(g => g.Active).GroupBy(b => b.Database, StringComparer.OrdinalIgnoreCase).Select(g => g.First()).ToList();
        }

        /// <summary>
        /// Active bot books plus, when mobile service is wanted, paired-phone books not already in
        /// the list; this is the set that should each have one worker process.
        /// </summary>
        private static List<Book> WorkerBooks()
        {
            List<Book> books = ActiveBooks();
            lock (stateLock)
                foreach (Book m in mobileBooks)
                    if (settings.WantMobile && !books.Any(b => string.Equals(b.Database, m.Database, StringComparison.OrdinalIgnoreCase))) books.Add(m);
            return books;
        }
        #endregion

        #region پردازشگرها

        // کلید دفتر: سرور/پایگاه داده با حروف کوچک.
        private static string BookKey(string cs)
        {
            // For example Data Source=SRV and Initial Catalog=Acc1 give "srv/acc1"; a string that
            // cannot be parsed gives an empty key, which matches no device.
            try { var b = new SqlConnectionStringBuilder(cs); return (b.DataSource + "/" + b.InitialCatalog).ToLowerInvariant(); }
            catch (Exception) { return ""; }
        }

        /// <summary>
        /// Returns an empty set when mobile service is off or the device list cannot be read, so no
        /// book is marked Mobile.
        /// </summary>
        private static HashSet<string> MobileBookKeys()
        {
            var keys = new HashSet<string>();
            if (!settings.WantMobile) return keys;
            try { foreach (MobileDevice d in clsMobileDevices.All()) if (!string.IsNullOrEmpty(d.Book)) keys.Add(d.Book); }
            catch (Exception ex) { clsErrorLog.Write(ex, "سرویس ربات: خواندن گوشی‌های جفت‌شده"); }
            return keys;
        }

        private static void UpdateTray()
        {
            // Counted and read on the calling timer thread; only the text change itself is posted
            // to the UI thread.
            int books = WorkerBooks().Count;
            bool lead = leading;
            // Nothing to update before Run has set up the tray, or after startup failed.
            if (ui == null || tray == null) return;
            ui.Post(delegate
            {
                try
                {
                    // Followers show a help-with-answers text with the worker count; the leader
                    // shows either no active book or the number of books.
                    tray.Text = !lead ? "سرویس ربات آی حساب: کمک به جواب‌ها (" + books + " دفتر)"
                        : books == 0 ? "سرویس ربات آی حساب: دفتر فعالی نیست" : "سرویس ربات آی حساب: " + books + " دفتر مالی";
                }
                catch (Exception) { }
            }, null);
        }

        /// <summary>یک پردازشگر برای هر دفتر فعال — دفتر جدید خودکار اجرا می‌شود، دفتر غیرفعال متوقف می‌شود و پردازشگر بسته‌شده دوباره اجرا می‌شود.</summary>
        private static void SyncWorkers()
        {
            // Built before taking the workers lock, since WorkerBooks takes stateLock and the two
            // locks are never held together here.
            List<Book> active = WorkerBooks();
            lock (workers)
            {
                // پردازشگر دفترهایی که دیگر فعال نیستند پایان می‌یابد.
                foreach (string db in workers.Keys.ToList())
                    if (!active.Any(b => string.Equals(b.Database, db, StringComparison.OrdinalIgnoreCase)))
                    { Kill(workers[db]); workers.Remove(db); }

                // برای دفترهای فعال بدون پردازشگر در حال اجرا، پردازشگر اجرا می‌شود.
                foreach (Book b in active)
                {
                    Process p; DateTime begun;
                    // A live worker is left alone; a missing or exited one is replaced, which is
                    // how a crashed worker comes back on the next beat.
                    if (workers.TryGetValue(b.Database, out p) && !HasExited(p)) continue;
                    if (workerStarted.TryGetValue(b.Database, out begun)
                        && (DateTime.UtcNow - begun).TotalSeconds < 30) continue;   // تا ۳۰ ثانیه پس از اجرای قبلی دوباره اجرا نمی‌شود
                    // Recorded before the start attempt, so a failing start is also retried no
                    // sooner than 30 seconds later.
                    workerStarted[b.Database] = DateTime.UtcNow;
                    try
                    {
                        // The worker is this same executable, given the config key, the database
                        // name and this process id, and starts in the application folder without
                        // the shell.
                        workers[b.Database] = Process.Start(new ProcessStartInfo(Application.ExecutablePath,
                            "/ai-agent \"" + config + "\" --book \"" + b.Database + "\" --parent " + Process.GetCurrentProcess().Id)
                        { UseShellExecute = false, WorkingDirectory = Application.StartupPath });
                    }
                    catch (Exception ex) { clsErrorLog.Write(ex, "سرویس ربات: اجرای پردازشگر دفتر " + b.Database); }
                }
            }
        }

        private static bool HasExited(Process p)
        {
            // A null process or one whose state cannot be read counts as exited, so SyncWorkers
            // starts a new worker for it.
            try { return p == null || p.HasExited; } catch (Exception) { return true; }
        }

        private static void Kill(Process p)
        {
            // Kill errors are ignored, for example when the process ended between the check and
            // the call.
            try { if (!HasExited(p)) p.Kill(); }
            catch (Exception) { }
        }

        /// <summary>پایان سرویس: پیمایشگرها و پردازشگرها متوقف می‌شوند و قفل رهبری رها می‌شود.</summary>
        private static void Shutdown()
        {
            // Each poll thread sees Stop within about 100 ms, but Shutdown does not wait for them
            // to finish.
            lock (stateLock) foreach (Group g in groups.Values) g.Stop = true;
            lock (workers)
            {
                foreach (Process p in workers.Values) Kill(p);
                workers.Clear();
            }
            // Each book that still had a heartbeat is told the service stopped; failures are
            // ignored because the process is exiting.
            foreach (string cs in beating.ToList()) { try { clsAiBotActivity.Stopped(cs); } catch (Exception) { } }
            leading = false;
            // Disposing the lock connection lets another computer become leader on its next beat.
            ReleaseLock();
        }
        #endregion

        /// <summary>هر پنج ثانیه: گرفتن یا نگه‌داشتن قفل رهبری، ثبت ضربان در دفترها و هم‌زمان کردن پردازشگرها.</summary>
        private static void Beat()
        {
            // Timer callbacks that fire after shutdown begins do nothing.
            if (closing) return;

            bool was = leading;
            // Called every five seconds; a computer that loses the lock stops polling and one that
            // gains it starts within the poll loops' one-second idle check.
            leading = HoldLock();
            if (leading != was) UpdateTray();

            List<Book> working, activeAll;
            lock (stateLock)
            {
                // Only the leader sends heartbeats, and it covers every book in every group,
                // including inactive ones, each once per connection string.
                working = leading ? groups.Values.SelectMany(g => g.All).GroupBy(b => b.Cs).Select(g => g.First()).ToList() : new List<Book>();
                activeAll = groups.Values.SelectMany(g => g.Active).ToList();
            }
            // The same list of distinct active book titles, joined with a Persian comma, goes into
            // every heartbeat.
            string active = string.Join("، ", activeAll.Select(b => b.Title).Distinct());
            var now = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Book b in working)
                try
                {
                    // The book's own Active flag is sent, so inactive books in a bot group are
                    // reported as not answering.
                    clsAiBotActivity.Beat(b.Cs, b.Active, started, active);
                    now.Add(b.Cs);
                }
                catch (Exception) { }   // بار بعد دوباره امتحان می‌شود
            // Books that had a heartbeat last time but not now, for example after leadership moved
            // away, are marked stopped.
            foreach (string cs in beating.Where(x => !now.Contains(x)).ToList())
                try { clsAiBotActivity.Stopped(cs); } catch (Exception) { }
            beating.Clear(); beating.UnionWith(now);
            // Runs on every beat whether or not this computer leads, so followers also keep their
            // own worker processes running.
            SyncWorkers();
        }

        #region پیمایش پیام‌ها
        /// <summary>getUpdates برای هر پد — فقط وقتی این کامپیوتر رهبر است.</summary>
        private static void Poll(Group g)
        {
            // The position to read from next; it stays zero until StartOffset fills it in after
            // leadership is gained.
            long offset = 0;
            bool resolved = false;
            while (!g.Stop && !closing)
            {
                int gap = PollGapMs;
                // While following, the thread idles about one second in 100 ms slices and forgets
                // its position, so becoming leader later reloads the offset another computer may
                // have advanced.
                if (!leading) { resolved = false; for (int i = 0; i < 10 && !g.Stop && !closing; i++) Thread.Sleep(100); continue; }
                // The stored offset is read once per leadership period and then kept in memory
                // between requests.
                if (!resolved) { offset = StartOffset(g); resolved = true; }
                try
                {
                    ApiResult r = clsMessengerBot.GetUpdates(g.Settings, g.Channel, offset);
                    var list = r.Ok ? r.Values["result"] as JArray : null;
                    // An API error waits ten seconds; an empty result keeps the 1.5-second gap.
                    if (!r.Ok) gap = FailGapMs;
                    else if (list != null && list.Count > 0)
                    {
                        // next moves past the highest update id seen; for example offset 100 with
                        // ids 100, 101 and 105 gives 106, so those three are not returned again.
                        long next = offset;
                        // The claim book and bot key are fixed for the whole batch; when no claim
                        // book is available, updates are routed without a claim.
                        string claim = ClaimBook(g), secret = clsMessengerOutbox.BotKey(g.Settings.Token(g.Channel));
                        foreach (JToken u in list)
                        {
                            // An update without an id counts as zero, which still moves next to at
                            // least one.
                            long view = u.Value<long?>("update_id") ?? 0L;
                            next = Math.Max(next, view + 1);
                            try
                            {
                                // ClaimUpdate keyed on channel, bot key and update id lets only
                                // the first claimer route the update, so a batch read twice, for
                                // example around a leadership change, is not handled twice.
                                if (claim == null || clsMessengerOutbox.ClaimUpdate(claim, g.Channel, secret, view))
                                    Route(g, u as JObject);
                            }
                            catch (Exception ex) { clsErrorLog.Write(ex, "سرویس ربات: پیام " + clsMessenger.Title(g.Channel)); }
                        }
                        // The offset advances even when single updates failed; their errors are
                        // only logged, so a bad update is not fetched again and again.
                        offset = next;
                        // After a non-empty batch the next request goes out in 200 ms to drain any
                        // backlog quickly.
                        SaveOffset(g, offset);
                        gap = 200;
                    }
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "سرویس ربات: خواندن " + clsMessenger.Title(g.Channel)); gap = FailGapMs; }
                // Sleeping in 100 ms steps lets Stop or shutdown end the thread without waiting
                // out a full gap.
                for (int i = 0; i < gap && !g.Stop && !closing; i += 100) Thread.Sleep(100);
            }
        }

        /// <summary>دفتری که ادعای انحصاری هر پیام در آن ثبت می‌شود — نخستین دفتر پد به ترتیب نام.</summary>
        private static string ClaimBook(Group g)
        {
            // The lowest database name, ignoring case, makes every computer choose the same claim
            // book for a group; All is copied first because Discover may replace it.
            Book b = g.All.ToList().OrderBy(x => x.Database, StringComparer.OrdinalIgnoreCase).FirstOrDefault();
            if (b == null) return null;
            // The schema is ensured before use; if that fails, null turns claiming off for this
            // batch instead of blocking routing.
            try { clsMessengerOutbox.EnsureSchemaFor(b.Cs); return b.Cs; }
            catch (Exception) { return null; }
        }

        /// <summary>نقطه شروع پیمایش پد — بیشینه مقدار رجیستری و جدول همه دفترهای پد.</summary>
        private static long StartOffset(Group g)
        {
            // The registry value and each book's stored offset are merged by taking the largest,
            // so no store's recorded progress is lost; errors leave zero or the values read so
            // far.
            long offset = 0;
            try
            {
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(config + "\\Offsets"))
                    if (k != null) long.TryParse(Convert.ToString(k.GetValue(((byte)g.Channel) + ":" + g.TokenHash, "0")), out offset);
            }
            catch (Exception) { }

            // Books whose table does not exist yet add nothing, because the query is guarded by
            // OBJECT_ID.
            foreach (Book b in g.All.ToList())
                try
                {
                    clsAiBotActivity.Query(b.Cs,
                        "IF OBJECT_ID(N'dbo.TblMessengerBot', N'U') IS NOT NULL SELECT UpdateOffset FROM dbo.TblMessengerBot WHERE Channel = @c",
                        p => p.Add("@c", SqlDbType.TinyInt).Value = (byte)g.Channel,
                        r => offset = Math.Max(offset, r.GetInt64(0)));
                }
                catch (Exception) { }
            // Zero when nothing is stored, which asks the API for all pending updates.
            return offset;
        }

        /// <summary>نقطه پیمایش پد در رجیستری و در جدول هر دفتر ذخیره می‌شود.</summary>
        private static void SaveOffset(Group g, long offset)
        {
            try
            {
                // The registry value name joins the channel byte and the token hash, matching what
                // StartOffset reads.
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(config + "\\Offsets"))
                    k.SetValue(((byte)g.Channel) + ":" + g.TokenHash, offset.ToString(CultureInfo.InvariantCulture));
            }
            catch (Exception) { }

            // Every book in the group, active or not, keeps the same offset, so any of them can
            // later restore it.
            foreach (Book b in g.All.ToList())
                try
                {
                    clsMessengerOutbox.EnsureSchemaFor(b.Cs);
                    // Inserts the row on first use; otherwise it only raises the stored value, so
                    // a smaller offset never moves a book backwards.
                    clsAiBotActivity.Execute(b.Cs,
                        "IF NOT EXISTS (SELECT 1 FROM dbo.TblMessengerBot WHERE Channel = @c) "
                        + "INSERT INTO dbo.TblMessengerBot (Channel, UpdateOffset) VALUES (@c, @o) "
                        + "ELSE UPDATE dbo.TblMessengerBot SET UpdateOffset = @o WHERE Channel = @c AND UpdateOffset < @o",
                        p =>
                        {
                            p.Add("@c", SqlDbType.TinyInt).Value = (byte)g.Channel;
                            p.Add("@o", SqlDbType.BigInt).Value = offset;
                        });
                }
                catch (Exception) { }
        }

        private static string ChatKey(Group g, long chatId)
        {
            // Format "channel byte:token hash:chat id", for example chat 12345 ends in ":12345";
            // it is the key for pending, asked, phones and the registry Chats values.
            return (byte)g.Channel + ":" + g.TokenHash + ":" + chatId.ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region انتخاب دفتر
        /// <summary>
        /// Decides which active book receives an update; callbacks, group images, shared contacts,
        /// book commands and ordinary private messages each follow their own path.
        /// </summary>
        private static void Route(Group g, JObject update)
        {
            if (update == null) return;
            List<Book> active;
            // A snapshot of the group's active books, newest first, so active[0] is the default
            // book.
            lock (stateLock) active = g.Active.ToList();
            if (active.Count == 0) return;

            // Button presses carry a callback_query whose message.chat gives the chat id; one
            // without a chat is dropped.
            JObject cb = update["callback_query"] as JObject;
            if (cb != null)   // فشردن دکمه
            {
                JObject chat = cb.SelectToken("message.chat") as JObject;
                if (chat == null) return;
                long id = chat.Value<long>("id");
                string data = cb.Value<string>("data") ?? "";
                // Book-choice buttons are handled here and never queued to a book.
                if (data.StartsWith(BookData, StringComparison.Ordinal)) ChooseBook(g, active, id, cb, data.Substring(BookData.Length));
                else
                {
                    Book b = null;
                    // Other button data that begins with a tag before a bar goes to that book;
                    // otherwise the chat's usual book is used without holding the update, and
                    // active[0] is the last resort.
                    int bar = data.IndexOf('|');
                    if (bar > 0) b = active.FirstOrDefault(x => x.Tag == data.Substring(0, bar));
                    Forward(g, b ?? BookFor(g, active, id, null) ?? active[0], update, id);
                }
                return;
            }

            JObject m = update["message"] as JObject, chat2 = m == null ? null : m["chat"] as JObject;
            if (chat2 == null) return;
            // Only group and supergroup image messages are forwarded, using the sender's id rather
            // than the group's id to pick and link the book; other chat types are dropped.
            if (chat2.Value<string>("type") != "private")   // گروه — فقط پیام تصویری، به نام فرستنده
            {
                string type = chat2.Value<string>("type");
                long? from = (long?)m.SelectToken("from.id");
                if (type == "group" || type == "supergroup")
                {
                    if (from.HasValue && clsBankSlipChannels.HasImage(m))
                    {
                        Book b = BookFor(g, active, from.Value, null) ?? active[0];
                        Forward(g, b, update, from.Value);
                    }
                }
                return;
            }
            // In a private chat the chat id also identifies the user.
            long cid = chat2.Value<long>("id");
            string text = (m.Value<string>("text") ?? "").Trim();

            // ارسال مخاطب — فقط شماره خود فرستنده پیوند می‌شود
            JObject contact = m["contact"] as JObject;
            // A shared contact is linked only when its user_id equals the sender's id, so users
            // can link their own number but not someone else's.
            if (contact != null)
            {
                string phone = clsMessenger.InternationalPhone(contact.Value<string>("phone_number"));
                long? user = contact.Value<long?>("user_id");
                if (phone != null && user == (long?)m.SelectToken("from.id"))
                {
                    string name = (contact.Value<string>("first_name") + " " + contact.Value<string>("last_name")).Trim();
                    // The link is written to every book in the group, active or not, and the phone
                    // cache is updated at once so routing does not wait five minutes.
                    foreach (Book b in g.All.ToList()) SaveLink(b, g.Channel, phone, cid, name);   // پیوند در همه دفترهای پد
                    lock (phones) phones[ChatKey(g, cid)] = Tuple.Create(phone, DateTime.UtcNow);
                }
                // The contact message goes to a book that allows the shared phone, preferring the
                // saved choice; without such a book it goes to the saved or default active book.
                List<Book> byPhone = phone == null ? new List<Book>() : active.Where(b => b.Allows(phone)).ToList();
                Forward(g, byPhone.Count > 0 ? (Selected(g, cid, byPhone) ?? byPhone[0]) : (Selected(g, cid, active) ?? active[0]), update, cid);
                // When the phone is allowed in more than one book and none is chosen yet, the
                // prompt is sent, at most once a minute.
                if (byPhone.Count > 1 && Selected(g, cid, byPhone) == null) AskBook(g, cid, byPhone, false);
                return;
            }

            // فرمان انتخاب دفتر — برای ربات چنددفتری
            if (active.Count > 1 && (text == "/book" || text == "/daftar" || text.Replace("\u200c", " ") == "تغییر دفتر" || text.Replace("\u200c", " ") == "انتخاب دفتر"))
            {
                // The book command prompts, forced past the one-minute limit, only when the user's
                // phone is allowed in two or more books; otherwise the text falls through and is
                // forwarded like any message.
                string phone = PhoneOfChat(g, cid);
                List<Book> mine = active.Where(b => b.Allows(phone)).ToList();
                if (mine.Count > 1) { AskBook(g, cid, mine, true); return; }
            }

            // A null result means the update was held while the user chooses a book, so nothing is
            // forwarded now.
            Book book = BookFor(g, active, cid, update);
            if (book != null) Forward(g, book, update, cid);
        }

        /// <summary>دفتر مقصد یک چت. اگر چند دفتر مجاز باشد و هنوز انتخاب نشده، پیام نگه داشته و پرسش انتخاب دفتر فرستاده می‌شود.</summary>
        private static Book BookFor(Group g, List<Book> active, long chatId, JObject pendingUpdate)
        {
            // With one active book there is no choice to make.
            if (active.Count == 1) return active[0];

            string phone = PhoneOfChat(g, chatId);
            List<Book> mine = active.Where(b => b.Allows(phone)).ToList();
            // A chat with no linked phone or no matching bot user uses the saved choice among all
            // active books, else the newest book.
            if (mine.Count == 0) return Selected(g, chatId, active) ?? active[0];
            if (mine.Count == 1) return mine[0];

            Book chosen = Selected(g, chatId, mine);
            // With no update to hold, as for callbacks and group images, the first allowed book is
            // used instead of prompting.
            if (chosen != null || pendingUpdate == null) return chosen ?? mine[0];

            // تا ده پیام در انتظار انتخاب دفتر نگه داشته می‌شود.
            string key = ChatKey(g, chatId);
            lock (pending)
            {
                List<JObject> queue;
                if (!pending.TryGetValue(key, out queue)) pending[key] = queue = new List<JObject>();
                // Only the first ten updates are kept; later ones are dropped until a book is
                // chosen.
                if (queue.Count < 10) queue.Add(pendingUpdate);
            }
            // Asked without force, so repeated messages within a minute do not repeat the prompt.
            AskBook(g, chatId, mine, false);
            return null;
        }

        /// <summary>پرسش انتخاب دفتر با دکمه‌ها — بدون force حداکثر یک بار در دقیقه.</summary>
        private static void AskBook(Group g, long chatId, List<Book> books, bool force)
        {
            // The time is stored before the prompt is sent, so a failed send still counts toward
            // the one-minute limit.
            string key = ChatKey(g, chatId);
            lock (asked)
            {
                DateTime when;
                if (!force && asked.TryGetValue(key, out when) && (DateTime.UtcNow - when).TotalSeconds < 60) return;
                asked[key] = DateTime.UtcNow;
            }
            // The currently saved book, if it is among the buttons, is marked with a check mark.
            Book current = Selected(g, chatId, books);
            // One button per row; each button's callback data is the BookData prefix plus the
            // book's tag, and its text goes through clsDigits.Convert.
            string keyboard = JsonConvert.SerializeObject(new
            {
                inline_keyboard = books.Select(b => new object[] { new
                {
                    text = clsDigits.Convert((b == current ? "✅ " : "📒 ") + b.Title),
                    callback_data = BookData + b.Tag
                } }).ToArray()
            });
            // The prompt is sent with the group's messenger settings, those of its newest active
            // book.
            clsMessengerBot.SendText(g.Settings, g.Channel, chatId,
                "این ربات به چند دفتر مالی وصل است. با کدام دفتر کار می‌کنید؟\n(بعداً هم با /book عوض می‌شود)", keyboard);
        }

        /// <summary>
        /// Handles a book button: checks the tag against the active books and the chat's phone,
        /// saves the choice, confirms it and releases held updates.
        /// </summary>
        private static void ChooseBook(Group g, List<Book> active, long chatId, JObject callback, string tag)
        {
            string callbackId = callback.Value<string>("id") ?? "";
            // Zero when the callback has no message id, in which case the prompt message is not
            // edited.
            long messageId = callback.SelectToken("message.message_id")?.Value<long>() ?? 0;

            Book book = active.FirstOrDefault(b => b.Tag == tag);
            string phone = PhoneOfChat(g, chatId);
            // A tag that no longer matches an active book, or a phone not allowed in that book,
            // gets a short callback answer and nothing is saved.
            if (book == null || !book.Allows(phone))
            {
                clsMessengerBot.AnswerCallback(g.Settings, g.Channel, callbackId,
                    book == null ? "این دفتر دیگر فعال نیست." : "شماره شما در این دفتر مجاز نیست.");
                return;
            }
            try
            {
                // The choice is stored as the database name under ChatKey, so it survives restarts
                // and is read back by Selected.
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(config + "\\Chats"))
                    k.SetValue(ChatKey(g, chatId), book.Database);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "سرویس ربات: ذخیره دفتر انتخابی"); }

            // Answering the callback ends the button's loading state for the user; the prompt is
            // then edited with an empty keyboard so it cannot be pressed again.
            clsMessengerBot.AnswerCallback(g.Settings, g.Channel, callbackId, clsDigits.Convert(book.Title));
            if (messageId > 0)
                clsMessengerBot.EditText(g.Settings, g.Channel, chatId, messageId,
                    clsDigits.Convert("📒 دفتر «" + book.Title + "» انتخاب شد ✅\nبرای عوض کردن دفتر: /book"), "{\"inline_keyboard\":[]}");

            // پیام‌های نگه‌داشته‌شده به دفتر انتخابی فرستاده می‌شوند.
            List<JObject> queued = null;
            // The queue is taken out under the lock and forwarded after it is released, so pending
            // stays locked only briefly.
            lock (pending)
            {
                string key = ChatKey(g, chatId);
                if (pending.TryGetValue(key, out queued)) pending.Remove(key);
            }
            if (queued != null)
                foreach (JObject u in queued) Forward(g, book, u, chatId);
        }

        /// <summary>
        /// Returns the saved book only if it is in the given list; a saved book that is no longer
        /// active or allowed is ignored, giving null.
        /// </summary>
        private static Book Selected(Group g, long chatId, List<Book> among)
        {
            try
            {
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(config + "\\Chats"))
                {
                    string db = k == null ? null : Convert.ToString(k.GetValue(ChatKey(g, chatId), ""));
                    return string.IsNullOrEmpty(db) ? null : among.FirstOrDefault(b => string.Equals(b.Database, db, StringComparison.OrdinalIgnoreCase));
                }
            }
            catch (Exception) { return null; }
        }
        #endregion

        #region پیوند شماره و چت
        /// <summary>
        /// The chat's linked phone, from the five-minute cache or else from the first group book
        /// whose link table has a row for this channel and chat.
        /// </summary>
        private static string PhoneOfChat(Group g, long chatId)
        {
            string key = ChatKey(g, chatId);
            lock (phones)
            {
                Tuple<string, DateTime> hit;
                if (phones.TryGetValue(key, out hit) && (DateTime.UtcNow - hit.Item2).TotalMinutes < 5)
                    return hit.Item1;
            }
            string phone = null;
            // Books are searched in turn and the search stops at the first phone found; missing
            // tables and query errors are skipped.
            foreach (Book b in g.All.ToList())
            {
                try
                {
                    clsAiBotActivity.Query(b.Cs,
                        "IF OBJECT_ID(N'dbo.TblMessengerLink', N'U') IS NOT NULL SELECT TOP 1 Phone FROM dbo.TblMessengerLink WHERE Channel = @c AND ChatID = @chat",
                        p => { p.Add("@c", SqlDbType.TinyInt).Value = (byte)g.Channel; p.Add("@chat", SqlDbType.BigInt).Value = chatId; },
                        r => { phone = r.GetString(0); });
                }
                catch (Exception) { }
                if (phone != null) break;
            }
            // A null result is cached as well, so a chat with no link is not looked up again for
            // five minutes unless it shares a contact.
            lock (phones) phones[key] = Tuple.Create(phone, DateTime.UtcNow);
            return phone;
        }

        /// <summary>پیوندهای ثبت‌شده در این اجرا: دفتر + کانال + چت.</summary>
        private static readonly HashSet<string> linked =
            new HashSet<string>();

        /// <summary>
        /// Replaces any link for the same phone or the same chat on this channel, so each phone and
        /// each chat has at most one link per book.
        /// </summary>
        private static void SaveLink(Book b, MessengerChannel channel, string phone, long chatId, string name)
        {
            try
            {
                clsMessengerOutbox.EnsureSchemaFor(b.Cs);
                // پیوند قبلی همین شماره یا همین چت جایگزین می‌شود.
                clsAiBotActivity.Execute(b.Cs,
                    "DELETE FROM dbo.TblMessengerLink WHERE Channel = @c AND (Phone = @p OR ChatID = @chat); "
                    + "INSERT INTO dbo.TblMessengerLink (Channel, Phone, ChatID, DisplayName) VALUES (@c, @p, @chat, @n)",
                    p =>
                    {
                        p.Add("@c", SqlDbType.TinyInt).Value = (byte)channel;
                        // The phone goes in as VarChar(20); the display name is cut to 150
                        // characters to fit its parameter.
                        p.Add("@p", SqlDbType.VarChar, 20).Value = phone;
                        p.Add("@chat", SqlDbType.BigInt).Value = chatId;
                        p.Add("@n", SqlDbType.NVarChar, 150).Value = (name ?? "").Length <= 150 ? (name ?? "") : name.Substring(0, 150);
                    });
                // Marks the book, channel and chat as linked for this run so Forward does not
                // check the table again.
                lock (linked) linked.Add(b.Database + ":" + (byte)channel + ":" + chatId);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "سرویس ربات: ثبت شماره در دفتر " + b.Database); }
        }

        /// <summary>سپردن پیام به صف دفتر؛ اگر شماره چت در این دفتر هنوز پیوند نشده، پیوند ثبت می‌شود.</summary>
        private static void Forward(Group g, Book book, JObject update, long chatId)
        {
            // Same key format as the linked set: database, channel byte and chat id.
            string at = book.Database + ":" + (byte)g.Channel + ":" + chatId;
            bool seen; lock (linked) seen = linked.Contains(at);
            // Only ordinary messages are checked; callbacks are skipped, and contact messages are
            // skipped because the contact path has already saved the link in every book.
            if (!seen && update["message"] is JObject && update["message"]["contact"] == null)
            {
                string phone = PhoneOfChat(g, chatId);
                if (phone != null)
                {
                    bool has = false;
                    try
                    {
                        // A matching row only marks the chat as linked; without one the known
                        // phone is linked in this book with an empty display name.
                        clsAiBotActivity.Query(book.Cs,
                            "IF OBJECT_ID(N'dbo.TblMessengerLink', N'U') IS NOT NULL SELECT 1 FROM dbo.TblMessengerLink WHERE Channel = @c AND ChatID = @chat AND Phone = @p",
                            p => { p.Add("@c", SqlDbType.TinyInt).Value = (byte)g.Channel; p.Add("@chat", SqlDbType.BigInt).Value = chatId; p.Add("@p", SqlDbType.VarChar, 20).Value = phone; },
                            r => { has = true; });
                    }
                    catch (Exception) { }
                    if (has) lock (linked) linked.Add(at);
                    else SaveLink(book, g.Channel, phone, chatId, "");
                }
            }
            // The update is queued to the book whether or not the link step succeeded.
            clsAiBotActivity.Enqueue(book.Cs, g.Channel, update);
        }
        #endregion

        #region مدل حافظه
        /// <summary>
        /// One financial database as seen by the service; instances are built by LoadBooks and
        /// shared by the groups of each channel they use.
        /// </summary>
        private sealed class Book
        {
            /// <summary>
            /// Also the key for workers, for saved chat choices and for de-duplicating books across
            /// groups.
            /// </summary>
            public string Database;          // نام پایگاه داده — شناسه و کلید نگاشت چت
            public string Title;
            /// <summary>
            /// Connection string for this database on the configured server; Beat de-duplicates
            /// heartbeats by it.
            /// </summary>
            public string Cs;
            /// <summary>
            /// Five-character value from Tag(Database), used in button data and in tag-prefixed
            /// callback data.
            /// </summary>
            public string Tag;               // کُد پایدار — داده دکمه انتخاب دفتر
            /// <summary>
            /// Database creation date from sys.databases, or MinValue when it could not be found;
            /// newer books sort first.
            /// </summary>
            public DateTime Created;
            /// <summary>
            /// Messenger settings of this book; the newest active book's settings are the ones a
            /// group uses.
            /// </summary>
            public MessengerSettings Messenger;
            public AiSettings Ai;
            /// <summary>
            /// True when this book should answer bot messages; see the rule in LoadBooks.
            /// </summary>
            public bool Active;
            public bool Mobile;              // گوشی جفت‌شده با این دفتر
            /// <summary>آیا این شماره کاربر مجاز ربات در این دفتر است؟</summary>
            public bool Allows(string phone) { return phone != null && Ai.BotUsers.Any(u => u.Phone == phone && u.UserID > 0); }
        }

        /// <summary>یک ربات (کانال + توکن) و دفترهای وصل به آن.</summary>
        private sealed class Group
        {
            /// <summary>
            /// Key is "channel byte|token|API address"; TokenHash is Hash of the token and stands
            /// in for it in registry names and chat keys.
            /// </summary>
            public string Key, TokenHash;
            public MessengerChannel Channel;
            /// <summary>
            /// Taken from the newest active book on each discovery and used for every API call of
            /// the group.
            /// </summary>
            public MessengerSettings Settings;
            /// <summary>
            /// Started once per group; Discover carries it over to the next dictionary while the
            /// key survives.
            /// </summary>
            public Thread Poller;
            /// <summary>
            /// Set by Discover when the group disappears and by Shutdown; the poll thread checks it
            /// between sleeps.
            /// </summary>
            public volatile bool Stop;
            /// <summary>
            /// Reassigned by Discover under stateLock; readers copy the lists before iterating
            /// them.
            /// </summary>
            public List<Book> Active = new List<Book>(), All = new List<Book>();
        }
        #endregion
    }
}
