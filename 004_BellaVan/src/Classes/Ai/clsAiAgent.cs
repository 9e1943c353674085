/*
 * Runs a per-user background agent whose settings live under one registry key in the current
 * user's hive. Apply copies the current session's connection and the wanted services into that
 * key, adds or removes the autostart entry, and launches the agent. Run parses the command line,
 * takes a named per-user lock, and hands off either to the service or to RunBook for a single
 * book. RunBook connects by filling clsPublic statics, starts the background senders and hosts,
 * and then pumps a message loop. A five-second timer in that loop rereads the registry and exits
 * when the agent is disabled or the parent process is gone.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Win32;

namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// The AI background service process. /ai-agent starts the service;
    /// /ai-agent --book runs one financial book as its child.
    /// </summary>
    internal static class clsAiAgent
    {
        /// <summary>
        /// The command-line flag that starts the service; it is also written into the autostart
        /// entry and passed to Process.Start.
        /// </summary>
        public const string Switch = "/ai-agent";
        /// <summary>
        /// Run reads the next argument as this flag's value; if the flag is the last argument, Run
        /// ignores it.
        /// </summary>
        public const string BookSwitch = "--book";
        public const string ParentSwitch = "--parent";

        /// <summary>
        /// Registry key under the current user that holds the agent settings.
        /// </summary>
        public const string DefaultConfig = @"Software\NorroraSetting\AiAgent";

        /// <summary>
        /// Per-user autostart key; one value under it holds the quoted executable path and the
        /// switch.
        /// </summary>
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string RunName = "NorveRexAiAgent";

        private static string MutexName(string config)
        {
            // Backslashes are replaced because the name may hold only the one after "Local"; the
            // default key gives "Local\NorveRexAiAgent_Software_NorroraSetting_AiAgent".
            return @"Local\NorveRexAiAgent_" + config.Replace('\\', '_');
        }

        public static bool Enabled
        {
            // Reads the registry on every access, so a change made elsewhere shows up on the next
            // read.
            get { var c = ReadConfig(DefaultConfig); return c != null && c.Enabled; }
        }

        /// <summary>
        /// Reads the agent configuration. Null when the agent has
        /// never been configured or the registry cannot be read.
        /// </summary>
        internal static AgentConfig ReadConfig(string config)
        {
            try
            {
                // OpenSubKey opens the key read-only; a missing key gives null, which callers take
                // as "not configured".
                using (var k = Registry.CurrentUser.OpenSubKey(config))
                {
                    if (k == null) return null;
                    var cfg = new AgentConfig {
                        Server = Convert.ToString(k.GetValue("Server", "")),
                        User = Convert.ToString(k.GetValue("User", "")),
                        Enabled = Convert.ToString(k.GetValue("Enabled", "0")) == "1"
                    };
                    var bot = k.GetValue("WantBot");
                    // If WantBot is missing, the bot counts as wanted exactly when Enabled is "1".
                    // Apply uses the same fallback.
                    cfg.WantBot = bot == null ? cfg.Enabled : Convert.ToString(bot) == "1";
                    cfg.WantMobile = Convert.ToString(k.GetValue("WantMobile", "0")) == "1";
                    var pw = Convert.ToString(k.GetValue("Password", ""));
                    // An empty password stays empty and is not passed to ReturnPrinterName;
                    // trailing NUL characters are trimmed from the result.
                    cfg.Password = pw.Length == 0 ? "" : clsPrinter.ReturnPrinterName(pw).TrimEnd(new char[] { '\0' });
                    int st;
                    // Any Store value that is not a positive integer becomes 1, so "0" or "abc"
                    // gives 1 and "3" gives 3.
                    cfg.Store = int.TryParse(Convert.ToString(k.GetValue("Store", "1")), out st) && st > 0 ? st : 1;
                    return cfg;
                }
            }
            catch (Exception) { return null; }
        }

        public static void Configure(bool enabled)
        {
            // Passes null for mobile, so Apply keeps the stored mobile choice and does not mark it
            // as decided.
            Apply(enabled, null);
        }

        /// <summary>
        /// True when bot is designated to start in background services.
        /// </summary>
        public static bool BotWanted
        {
            get { var c = ReadConfig(DefaultConfig); return c != null && c.WantBot; }
        }

        /// <summary>
        /// True when mobile desk is designated to start in background services.
        /// </summary>
        public static bool MobileWanted
        {
            get { var c = ReadConfig(DefaultConfig); return c != null && c.WantMobile; }
        }

        public static void ConfigureMobile(bool enabled)
        {
            Apply(null, enabled);
        }

        /// <summary>
        /// Turns on the bot and the mobile desk when they are in use and nobody
        /// has decided about them yet.
        /// </summary>
        public static void EnsureMobileDefault()
        {
            try
            {
                // Mobile is turned on automatically only when nobody has decided yet and at least
                // one mobile device exists. Exceptions are logged, not thrown.
                var autoMobile = !MobileDecided && BellaVan.Classes.Mobile.clsMobileDevices.All().Count > 0;
                var autoBot = !BotDecided && clsAiBot.Enabled;
                // The service that is not auto-enabled gets null, so it is left as stored and
                // stays undecided. For example, autoBot true and autoMobile false gives
                // Apply(true, null), which writes only BotDecided.
                if (autoMobile || autoBot) Apply(autoBot ? true : (bool?)null, autoMobile ? true : (bool?)null);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "روشن کردن پیش\u200Cفرض سرویس پس\u200Cزمینه"); }
        }

        private static bool Marked(string name)
        {
            // Only the value's presence counts, so a stored "0" also counts as marked.
            try { using (var k = Registry.CurrentUser.OpenSubKey(DefaultConfig)) return k != null && k.GetValue(name) != null; }
            catch (Exception) { return false; }
        }

        /// <summary>True once a person has decided bot on or off at least once.</summary>
        public static bool BotDecided
        {
            // Also true while the bot is currently wanted, even if no marker was ever written.
            get { return Marked("BotDecided") || BotWanted; }
        }

        /// <summary>True once a person has decided mobile serving on or off at least once.</summary>
        public static bool MobileDecided
        {
            get { return Marked("MobileDecided") || MobileWanted; }
        }

        /// <summary>
        /// Saves the connection and the wanted services, marks what was decided,
        /// and registers or removes the autostart entry.
        /// </summary>
        private static void Apply(bool? bot, bool? mobile)
        {
            // True when either service is wanted; it sets Enabled, the autostart entry and whether
            // to start the agent.
            bool any;
            using (var k = Registry.CurrentUser.CreateSubKey(DefaultConfig))
            {
                bool b = bot ?? (Convert.ToString(k.GetValue("WantBot", Convert.ToString(k.GetValue("Enabled", "0")))) == "1");
                bool m = mobile ?? (Convert.ToString(k.GetValue("WantMobile", "0")) == "1");
                any = b || m;
                // Every call overwrites the connection with whatever the calling session is logged
                // into, so the agent follows that session's server, book and user.
                k.SetValue("Server", clsPublic.ServerName ?? "");
                k.SetValue("Database", clsPublic.CurrentDBName ?? "");
                k.SetValue("User", clsPublic.DBUserName ?? "");
                k.SetValue("Password", string.IsNullOrEmpty(clsPublic.DBPassword) ? "" : clsPrinter.SavePrinterName(clsPublic.DBPassword));
                k.SetValue("Store", clsPublic.StoreId.ToString());
                k.SetValue("WantBot", b ? "1" : "0");
                k.SetValue("WantMobile", m ? "1" : "0");
                k.SetValue("Enabled", any ? "1" : "0");
                // Only services passed explicitly are marked as decided.
                if (bot != null) k.SetValue("BotDecided", "1");
                if (mobile != null) k.SetValue("MobileDecided", "1");
            }

            using (var k = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                // The path is quoted so paths with spaces work. With false, DeleteValue does not
                // throw when the value is absent.
                if (any) k.SetValue(RunName, "\"" + System.Windows.Forms.Application.ExecutablePath + "\" " + Switch);
                else k.DeleteValue(RunName, false);
            }
            // Turning the agent off starts nothing. A running book process sees Enabled "0" on its
            // next timer tick and exits.
            if (any) Start();
        }

        public static bool Start()
        {
            // Returns false when the agent is disabled, already running, or fails to start; only a
            // successful launch returns true.
            if (!Enabled || Running(DefaultConfig)) return false;
            try
            {
                Process.Start(System.Windows.Forms.Application.ExecutablePath, Switch);
                return true;
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "اجرای سرویس ربات"); return false; }
        }

        public static bool Running(string config)
        {
            // A running copy is known only by its lock being taken.
            return clsUserLock.Taken(MutexName(config));
        }

        public static int Run(string[] args)
        {
            string config = null, book = null;
            int parent = 0;
            // For example, {"--book","X","--parent","42"} leaves config null, book "X" and parent
            // 42. If the parent value does not parse, parent is 0.
            for (int i = 0; i < args.Length; i++)
            {
                if (string.Equals(args[i], BookSwitch, StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
                    book = args[++i];
                else if (string.Equals(args[i], ParentSwitch, StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
                    int.TryParse(args[++i], out parent);
                else if (config == null && !args[i].StartsWith("--", StringComparison.Ordinal))
                    config = args[i];
            }
            // A blank or missing config name falls back to the default key.
            config = string.IsNullOrWhiteSpace(config) ? DefaultConfig : config.Trim();

            // Each book gets its own lock, separate from the service's. A second copy of either
            // exits with 0 without doing anything.
            using (var once = clsUserLock.Take(MutexName(book == null ? config : config + "_" + book)))
            {
                // A null lock means another process already holds this name.
                if (once == null) return 0;
                return book == null ? clsAiBotService.Run(config) : RunBook(config, book, parent);
            }
        }

        private static int RunBook(string config, string database, int parent)
        {
            var c = ReadConfig(config);
            // Exit codes: 2 when unconfigured or disabled, 1 when connecting fails, 0 after a
            // normal shutdown.
            if (c == null || !c.Enabled) return 2;
            try { Connect(c.Server, database, c.User, c.Password, c.Store); }
            catch (Exception ex) { clsErrorLog.Write(ex, "اتصال پردازشگر ربات به دفتر " + database); return 1; }
            clsAiBot.CallbackTag = clsAiBotService.Tag(database) + "|";

            // Installed before the services start, so any that capture
            // SynchronizationContext.Current get the one tied to this thread's message loop.
            System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
            clsMessengerOutbox.Start();
            clsAiReminder.Start();
            clsSmsOutbox.Start();
            clsInstallmentNotify.Start();
            clsApptNotify.Start();
            clsEmailBackup.InstallScheduler();
            // The Background flags are set before their Start calls.
            BellaVan.Classes.Mobile.clsMobileHost.Background = true;
            BellaVan.Classes.OpenApi.clsOpenApi.Background = true;
            BellaVan.Classes.OpenApi.clsOpenApi.Start();
            // Tracks whether the mobile host is running; the timer and the final cleanup both use
            // it.
            bool hosting = false;
            if (c.WantMobile) { BellaVan.Classes.Mobile.clsMobileHost.Start(); hosting = true; }

            using (var tick = new System.Windows.Forms.Timer())
            {
                tick.Interval = 5000;
                tick.Tick += (s, e) =>
                {
                    // Keeps the shared clock current, since the message loop can run for a long
                    // time.
                    clsPublic.CurrentDateTime = DateTime.Now;
                    var current = ReadConfig(config);
                    // ExitThread ends Application.Run below. A deleted or unreadable key gives
                    // null and also stops the loop.
                    if (current == null || !current.Enabled || !Alive(parent)) { System.Windows.Forms.Application.ExitThread(); return; }
                    // Mobile hosting follows WantMobile while running, with no restart needed.
                    if (current.WantMobile && !hosting) { BellaVan.Classes.Mobile.clsMobileHost.Start(); hosting = true; }
                    else if (!current.WantMobile && hosting) { BellaVan.Classes.Mobile.clsMobileHost.Stop(); hosting = false; }
                };
                tick.Start();
                System.Windows.Forms.Application.Run();
            }
            // Runs only after the message loop has ended.
            if (hosting) BellaVan.Classes.Mobile.clsMobileHost.Stop();
            BellaVan.Classes.OpenApi.clsOpenApi.Stop();
            return 0;
        }

        private static bool Alive(int processId)
        {
            // Zero or a negative id means no parent to watch, so the process keeps running.
            if (processId <= 0) return true;
            try
            {
                // GetProcessById throws when no such process exists; that is caught and treated as
                // not alive.
                using (var process = Process.GetProcessById(processId)) return !process.HasExited;
            }
            catch (Exception) { return false; }
        }

        private static void Connect(string server, string database, string user, string password, int store)
        {
            // Thrown here and caught by RunBook, which logs it and returns 1.
            if (server.Length == 0 || database.Length == 0) throw new InvalidOperationException("سرور یا دفتر مالی پردازشگر ربات معلوم نیست.");
            clsPublic.ServerName = server;
            clsPublic.CurrentDBName = database;
            clsPublic.DBUserName = user;
            clsPublic.DBPassword = password;
            clsPublic.CurrentDateTime = DateTime.Now;
            var cs = clsNetworkDb.BuildConnectionString(server, database, user, password, false);
            // The database connection must come first, then infrastructure setup, then the book
            // authorization check; a failure in the check propagates to RunBook.
            BellaVan.Core.Db.Connect(cs);
            clsNetworkDb.EnsureInfrastructure(cs);
            clsBookGuard.RequireAuthorized();
            // A failed server-time sync is ignored and does not stop the connection.
            try { clsNetworkDb.SyncServerTime(cs); } catch (Exception) { }
            clsPublic.StoreId = store;
            // If the stored store id has no row, the first store is used.
            clsPublic.TblStoreInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.FirstOrDefault(s => s.StoreID == store)
                ?? clsPublic.BellaVanRepositorydbmlDataContextInstance.TblStores.First();
            // The user id comes from the store's main user, and access rights are then reloaded
            // for it.
            clsPublic.shortUserID = clsAccess.MainUserID(store);
            clsAccess.Reload();
        }

        /// <summary>
        /// Defaults match the fallbacks in ReadConfig, so a field that is never set gives empty
        /// strings and store 1.
        /// </summary>
        internal sealed class AgentConfig
        {
            public bool Enabled;
            public bool WantBot, WantMobile;
            public string Server = "", User = "", Password = "";
            public int Store = 1;
        }
    }
}
