using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace BellaVan
{
    // خطاهای مدیریت‌نشده، شروع و خروج برنامه و هنگ‌شدن رابط کاربری را
    // در یک فایل روزانه می‌نویسد.
    public static class clsErrorLog
    {
        private static readonly object sync = new object();
        private static string folder;
        private static bool installed;
        private static Thread uiThread;
        /// <summary>
        /// Tick count of the last UI beat. It is volatile because the UI thread writes it and the
        /// watchdog thread reads it.
        /// </summary>
        private static volatile int lastBeat;

        #region مسیر

        // اول در ProgramData، بعد کنار برنامه و در آخر در پوشه‌ی موقت
        public static string LogFolder
        {
            get
            {
                if (folder == null)
                {
                    folder = ResolveFolder();
                }
                return folder;
            }
        }

        public static string TodayFile
        {
            // Evaluated on every write, so entries after midnight go to the next day's file.
            get { return Path.Combine(LogFolder, "Error_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log"); }
        }

        #endregion

        #region ثبت

        public static void Install()
        {
            if (installed) return;
            // Set before registering, so a second call, even after a failure part way, never adds
            // duplicate handlers.
            installed = true;
            try
            {
                AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                {
                    // ExceptionObject may not be an Exception. The cast then gives null, and a
                    // WARN line without details is written.
                    Write(e.ExceptionObject as Exception, "UnhandledException (بسته شدن برنامه: " + e.IsTerminating + ")");
                };
                // Windows offers its continue-or-quit dialog for a window event's unhandled exception;
                // Mono without a desktop session calls Application.Exit instead, which asked the main
                // window's exit question by itself.
                System.Windows.Forms.Application.ThreadException += (s, e) =>
                {
                    Write(e.Exception, "ThreadException");
                    using (var dialog = new System.Windows.Forms.ThreadExceptionDialog(e.Exception))
                        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Abort) System.Windows.Forms.Application.Exit();
                };
                System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (s, e) =>
                {
                    Write(e.Exception, "UnobservedTaskException");
                };
                AppDomain.CurrentDomain.ProcessExit += (a, b) =>
                {
                    Write("خروج از برنامه (ProcessExit)", true);
                };
                // Cleanup runs before the start entry, so the file about to be written is never a
                // candidate.
                CleanOld();
                Write("شروع برنامه", true);
            }
            catch { }
        }

        // وقتی رابط کاربری ۱۰ ثانیه پاسخ‌گو نباشد، stack نخ UI و مشخصات پردازش
        // نوشته می‌شود. یک تایمر فرم‌ها روی نخ UI نقش heartbeat را دارد.
        public static void StartHangWatchdog()
        {
            // Must be called on the UI thread: that thread is the one sampled, and the Forms timer
            // ticks only while its message loop runs.
            if (uiThread != null) return;
            try
            {
                uiThread = Thread.CurrentThread;
                lastBeat = Environment.TickCount;
                System.Windows.Forms.Timer beat = new System.Windows.Forms.Timer();
                // Beats every 0.5 s, against a 10 s threshold checked once per second.
                beat.Interval = 500;
                beat.Tick += (a, b) => { lastBeat = Environment.TickCount; };
                beat.Start();
                // A background thread, so the watchdog never keeps the process alive.
                new Thread(WatchHang) { IsBackground = true, Name = "HangWatchdog" }.Start();
            }
            catch { }
        }

        private static void WatchHang()
        {
            int reported = 0;
            while (true)
            {
                Thread.Sleep(1000);
                try
                {
                    // The int subtraction stays correct across TickCount wrap-around.
                    int silent = Environment.TickCount - lastBeat;
                    if (silent < 10000)
                    {
                        reported = 0;
                        continue;
                    }
                    // Within one freeze, reports repeat only after each further 60 s of silence,
                    // e.g. at 10 s, 70 s and 130 s. Any beat resets this.
                    if (reported != 0 && silent - reported < 60000)
                    {
                        continue;
                    }
                    reported = silent;
                    StringBuilder s = new StringBuilder();
                    s.AppendLine("[HANG] رابط کاربری " + (silent / 1000) + " ثانیه است پاسخ نمی‌دهد؛ نمونه‌های stack نخ UI:");
                    // Three samples 300 ms apart show whether the thread is stuck at one place.
                    for (int i = 1; i <= 3; i++)
                    {
                        s.AppendLine("--- نمونه " + i);
                        s.AppendLine(SampleUiStack());
                        Thread.Sleep(300);
                    }
                    try
                    {
                        Process p = Process.GetCurrentProcess();
                        // Dividing by 1048576 bytes gives whole megabytes.
                        s.AppendLine("Memory: " + (p.WorkingSet64 / 1048576) + " MB | CPU: " + p.TotalProcessorTime.TotalSeconds.ToString("0.0", CultureInfo.InvariantCulture) + " s | Threads: " + p.Threads.Count);
                    }
                    catch { }
                    Append(s.ToString());
                }
                catch { }
            }
        }

        // نخ UI برای گرفتن stack موقتاً متوقف و بعد دوباره ادامه داده می‌شود
        private static string SampleUiStack()
        {
            StackTrace t = null;
            try
            {
                // Another thread's stack is read only while it is suspended. Resume sits in
                // finally so the UI thread is not left suspended if the capture throws.
                uiThread.Suspend();
                try
                {
                    t = new StackTrace(uiThread, true);
                }
                finally
                {
                    uiThread.Resume();
                }
            }
            catch
            {
                return "(stack گرفته نشد)";
            }
            return t.ToString().TrimEnd();
        }

        public static void Write(Exception ex, string where)
        {
            if (ex == null)
            {
                Write(where + " : (بدون جزئیات خطا)", false);
                return;
            }

            StringBuilder text = new StringBuilder();
            text.AppendLine("[ERROR] " + where);
            text.AppendLine(ex.ToString());
            text.AppendLine("Form: " + ActiveFormName());
            Append(text.ToString());
        }

        public static void Write(string message, bool isInfo)
        {
            Append((isInfo ? "[INFO] " : "[WARN] ") + message + Environment.NewLine);
        }

        // فرم جاری کاربر؛ برای اینکه در فایل مشخص شود خطا روی کدام صفحه افتاده
        private static string ActiveFormName()
        {
            try
            {
                Form f = Form.ActiveForm;
                return f == null ? "-" : f.GetType().FullName + " (" + f.Text + ")";
            }
            catch { return "-"; }
        }

        // بی‌صدا و قفل‌دار: هرگز نباید باعث crash بیشتر شود و ممکن است از چند نخ صدا زده شود
        private static void Append(string body)
        {
            try
            {
                // Callers include the UI thread, the watchdog thread and runtime exception events
                // that can fire on other threads.
                lock (sync)
                {
                    StringBuilder line = new StringBuilder();
                    line.AppendLine("==== " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " | PID " + Process.GetCurrentProcess().Id + " | Thread " + Thread.CurrentThread.ManagedThreadId + " ====");
                    line.Append(body);
                    // Makes sure the blank separator line always follows each entry.
                    if (!body.EndsWith(Environment.NewLine))
                    {
                        line.AppendLine();
                    }
                    // خلاصه‌ی محیط فقط در همان خطّ «شروع» (هر بار برنامه تازه اجرا شده) چون هر رخداد خطا
                    // کلِ نسخه/سیستم‌عامل را تکرار نمی‌کند و فضای فایل را تمام نمی‌کند.
                    if (body.StartsWith("[INFO] شروع"))
                    {
                        line.Append(EnvironmentInfo());
                    }
                    line.AppendLine();
                    // The UTF-8 preamble is written only when the file is new. Appending to an
                    // existing file adds none.
                    File.AppendAllText(TodayFile, line.ToString(), new UTF8Encoding(true));
                }
            }
            catch
            {
            }
        }

        // مشخصاتی که بدون آن تشخیص خطا در رایانه‌های مختلف ممکن نیست
        private static string EnvironmentInfo()
        {
            StringBuilder i = new StringBuilder();
            try
            {
                i.AppendLine("Version: " + Assembly.GetExecutingAssembly().GetName().Version);
                i.AppendLine("OS: " + Environment.OSVersion + (Environment.Is64BitOperatingSystem ? " x64" : " x86") + " | .NET: " + Environment.Version);
                i.AppendLine("Machine: " + Environment.MachineName + " | User: " + Environment.UserName);
                i.AppendLine("Exe: " + Application.ExecutablePath);
            }
            catch { }
            return i.ToString();
        }

        #endregion

        #region مسیر و تمیزکاری

        private static string ResolveFolder()
        {
            string[] candidates = new string[]
            {
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IHesab\\Logs"),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs"),
                Path.Combine(Path.GetTempPath(), "IHesabLogs")
            };
            foreach (string candidate in candidates)
            {
                try
                {
                    Directory.CreateDirectory(candidate);
                    // آیا واقعاً قابل نوشتن است (کنار برنامه در Program Files معمولاً نیست)
                    string testFile = Path.Combine(candidate, ".probe");
                    // Creating the folder can succeed where writing into it does not, so a probe
                    // file is written and then removed.
                    File.WriteAllText(testFile, "1");
                    File.Delete(testFile);
                    return candidate;
                }
                catch
                {
                }
            }
            // If all three candidates fail, the temp folder itself is used.
            return Path.GetTempPath();
        }

        // فایل‌های قدیمی‌تر از ۶۰ روز حذف می‌شوند تا پوشه بی‌اندازه بزرگ نشود
        private static void CleanOld()
        {
            try
            {
                foreach (string file in Directory.GetFiles(LogFolder, "Error_*.log"))
                {
                    // Age is judged by the file's last write time, not by the date in its name.
                    if (File.GetLastWriteTime(file) < DateTime.Now.AddDays(-60))
                    {
                        File.Delete(file);
                    }
                }
            }
            catch { }
        }

        // پوشه‌ی گزارش‌ها را در Explorer باز می‌کند
        public static void OpenFolder()
        {
            try
            {
                // Quoted so a path with spaces opens as one folder.
                Process.Start("explorer.exe", "\"" + LogFolder + "\"");
            }
            catch { }
        }

        #endregion
    }
}
