using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using BellaVan.Classes;
using BellaVan.Classes.Ai;
using BellaVan.Classes.UsbGuard;

namespace BellaVan
{
    /// <summary>
    /// شروع برنامه: سوییچ‌های پردازش پس‌زمینه، نصب قلاب‌های سراسری، پیدا کردن سرور SQL،
    /// انتخاب دفتر مالی و سپس پنجرهٔ اصلی.
    /// </summary>
    public static class Program
    {
        /// <summary>نوع نسخهٔ نرم‌افزار (Enumaration.ProgramType / typeVersion): HKCU\Software\NorroraSetting\ProgramType, 0 (the ordinary edition) when unset.</summary>
        public static int int_Program_Type;

        /// <summary>صفحهٔ انتظار و نخی که آن را اجرا می‌کند (clsPublic.DisplaySplashScreen_Start).</summary>
        public static frmReportSplash frs;
        public static Thread TmainSplash;

        /// <summary>مسیر تنظیمات ارتباط با سرور در Registry (همان frmServerSetting).</summary>
        private const string DataBaseRegistryPath = @"Software\NorroraSetting\DataBase";

        /// <summary>حلقهٔ پیام صفحهٔ انتظار روی نخ خودش.</summary>
        public static void ThreadProc()
        {
            Application.Run(frs);
        }

        [STAThread]
        public static int Main(string[] args)
        {
            clsErrorLog.Install();
            // The agent reads its own arguments (--book, --parent, the config key) without the switch.
            if (HasSwitch(args, clsAiAgent.Switch))
                return clsAiAgent.Run(args.Where(a => !string.Equals(a, clsAiAgent.Switch, StringComparison.OrdinalIgnoreCase)).ToArray());
            if (HasSwitch(args, clsUsbGuard.Switch)) return clsUsbGuard.Run();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            UsePersianDates();

            // Fonts and the input and report hooks are in place before the first form is made.
            clsFontLoader.Load();
            InstallKeyExceptionGuard();
            clsPersianInput.Install();
            clsReportDecimalSeparator.Install();
            InstallShortcutKeys();
            InstallFormSweeps();
            clsUsbGuard.EnsureDefault();

            ReadServerSettings();
            using (RegistryKey settings = Registry.CurrentUser.CreateSubKey(@"Software\NorroraSetting"))
                int.TryParse(Convert.ToString(settings.GetValue("ProgramType", 0)), out int_Program_Type);
            if (!SelectBook()) return 0;

            clsErrorLog.StartHangWatchdog();
            // A stored software-lock activation is validated before anything reads the lock's state.
            clsSoftLock.Load();
            // A hardware lock that is plugged in at start is watched: pulling it blocks the screen
            // until it is back.
            if (!clsSoftLock.Active && HardwareLockPresent()) clsLockWatch.Start(HardwareLockPresent);
            Application.Run(new frmMain2());
            return 0;
        }

        /// <summary>
        /// Dates show and parse in the Persian calendar as yyyy/MM/dd, as the date inputs and the forms' ToShortDateString and
        /// DateTime.Parse round trips expect. Mono's cultures offer no Persian calendar, so it is set on the date format itself.
        /// </summary>
        internal static void UsePersianDates()
        {
            var culture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.CurrentCulture.Clone();
            var calendar = typeof(System.Globalization.DateTimeFormatInfo).GetField("calendar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (calendar == null) return;
            calendar.SetValue(culture.DateTimeFormat, new System.Globalization.PersianCalendar());
            culture.DateTimeFormat.ShortDatePattern = "yyyy/MM/dd";
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
        }

        private static bool HardwareLockPresent()
        {
            try { return clsTinyLock.IsOurLock(clsTinyLock.Create()); }
            catch (Exception) { return false; }
        }

        private static bool HasSwitch(string[] args, string name)
        {
            return args.Any(a => string.Equals(a, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Windows gives a key handler's unhandled exception (ProcessCmdKey, ProcessDialogKey, a message filter) to
        /// Application.ThreadException and the form's loop goes on. Mono runs the filters and a key's pre-processing outside
        /// its window procedure's catch, so the exception left the loop: out of a modal form it left that form's context
        /// behind, and the form's disposal ended the program. The first filter runs both inside a catch; the loop only
        /// dispatches. Before the other filters are added; an open menu keeps Mono's own key handling.
        /// </summary>
        private static void InstallKeyExceptionGuard()
        {
            if (Type.GetType("Mono.Runtime") != null) Application.AddMessageFilter(new KeyExceptionGuard());
        }

        private sealed class KeyExceptionGuard : IMessageFilter
        {
            private static readonly System.Reflection.PropertyInfo menuCapture = typeof(Application).GetProperty("KeyboardCapture", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            private bool nested;

            public bool PreFilterMessage(ref Message m)
            {
                // The nested FilterMessage below calls this first filter first.
                if (nested) { nested = false; return false; }
                if (m.Msg < 0x100 || m.Msg > 0x109 || menuCapture?.GetValue(null) != null) return false;
                Control target = Control.FromHandle(m.HWnd);
                try
                {
                    nested = true;
                    if (Application.FilterMessage(ref m)) return true;
                    if (target != null && target.PreProcessControlMessage(ref m) == PreProcessControlState.MessageProcessed) return true;
                }
                catch (Exception ex) { Application.OnThreadException(ex); return true; }
                m.Msg = 0;   // the later filters and the loop's pre-processing pass over it
                return false;
            }
        }

        /// <summary>کلیدهای میانبر سراسری فهرست clsShortcutKeys.</summary>
        private static void InstallShortcutKeys()
        {
            clsCashBalanceShortcut.Install();   // F6
            clsSendToEmail.Install();           // Ctrl+Shift+E
            clsAiShortcut.Install();            // Ctrl+Shift+A
            clsButtonCustom.Install();          // Ctrl+Shift+B
            clsControlLock.Install();           // Ctrl+Shift+L
            clsTabNavigation.Install();         // Alt + ← / →
            clsNumericKeyShortcut.Install();    // ممیز اعشار
            clsShortcutRemap.Install();         // کلیدهای تغییرداده‌شدهٔ فرم‌ها
        }

        /// <summary>
        /// بررسی‌های زمان بیکاری که بی‌دست‌زدن به فرم‌ها به هر فرم باز وصل می‌شوند.
        /// </summary>
        private static void InstallFormSweeps()
        {
            clsAccess.Install();
            clsDigits.Install();
            clsNumberDisplay.Install();
            clsPasswordReveal.Install();
            clsFormScroll.Install();
            clsGridLayout.Install();
            clsGridMarks.Install();
            BellaVan.CustomForms.CustomFormHost.Install();
        }

        /// <summary>سرور و حساب ورود SQL از تنظیمات ارتباط (frmServerSetting) یا clsNetworkDb.ResolveServerName.</summary>
        private static void ReadServerSettings()
        {
            using (RegistryKey settings = Registry.CurrentUser.CreateSubKey(DataBaseRegistryPath))
            {
                clsPublic.ServerName = clsNetworkDb.ResolveServerName(settings);
                object userId = settings.GetValue("ServerUserID", null);
                if (userId == null)
                {
                    // Never saved from the server settings: SQL login sa with the default password.
                    clsPublic.DBUserName = "sa";
                    clsPublic.DBPassword = frmServerSetting.DecryptPassword(clsNetworkDb.DefaultEncryptedPassword);
                }
                else
                {
                    // An empty user id means Windows authentication.
                    clsPublic.DBUserName = Convert.ToString(userId);
                    clsPublic.DBPassword = frmServerSetting.DecryptPassword(Convert.ToString(settings.GetValue("ServerUserPassword", "")));
                }
            }
            clsPublic.bolConnectionFromNet = !clsNetworkDb.IsLocalServer(clsPublic.ServerName);
        }

        /// <summary>
        /// فهرست دفترهای سرور را در clsPublic.ListeDatabase می‌گذارد و دفتر کار را در clsPublic.CurrentDBName.
        /// بدون دفتر، ساخت دفتر اول؛ با یک دفتر همان؛ با بیش از یک دفتر فهرست برای انتخاب باز می‌شود.
        /// </summary>
        private static bool SelectBook()
        {
            while (true)
            {
                try
                {
                    clsPublic.ListeDatabase = clsFinancialBook.ListBooks(clsFinancialBook.ServerConnectionString());
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "فهرست دفترهای مالی");
                    AppMessageBox.Show("ارتباط با سرور «" + clsPublic.ServerName + "» برقرار نشد.\n\n" + ex.Message,
                        "ارتباط با سرور", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    frmServerSetting.ShowAndRestart(null);
                    return false;
                }

                if (clsPublic.ListeDatabase.Count == 0)
                {
                    using (frmFinancialBook firstBook = new frmFinancialBook(true))
                    {
                        if (firstBook.ShowDialog() != DialogResult.OK) return false;
                    }
                    continue;
                }
                if (clsPublic.ListeDatabase.Count == 1)
                {
                    clsPublic.CurrentDBName = clsPublic.ListeDatabase[0].DataBaseName;
                    return true;
                }
                using (frmAccList picker = new frmAccList())
                {
                    return picker.ShowDialog() == DialogResult.OK;
                }
            }
        }
    }
}
