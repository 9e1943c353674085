/*
 * Writes log events as text to a log file shared by all instances and replaced each hour. The
 * first constructor starts a background thread that wakes every 10 seconds, opens a new file
 * whenever the hour has changed, and flushes the current one. SetCounter also forces a new file
 * every 110000 writes and flushes every 100. Files go under BaseAddress\newlog in a folder named
 * by the Persian and Gregorian dates. The static writer, hour marker and counter are shared
 * through the _sync lock, and failures while logging go to the Windows Application event log
 * instead of the caller.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using FarsiLibrary.Utils;

namespace Telbebex.Logger
{
    public class SimpleLogListener2 : LogListener, Configurable
    {

        /// <summary>
        /// Set only by the background thread. Nothing in this class clears it, so the loop keeps
        /// running while the process lives.
        /// </summary>
        private static bool timerRunning = false;
        private static Object _sync = new Object();
        /// <summary>
        /// One writer shared by every instance. Rotation and setPrintStream replace it, and close
        /// sets it to null.
        /// </summary>
        private static StreamWriter streamWriter = null;
        /// <summary>
        /// Hour of the currently open file. The value -1 means no file yet and makes
        /// CreateLogHandler open one.
        /// </summary>
        private static int _oldHour = -1;

        /// <summary>
        /// Produces the year, a hyphen, then a two-digit month and two-digit day with no separator
        /// between them. The time part uses dots rather than colons, which Windows file names do
        /// not allow.
        /// </summary>
        public static string GetPersianDate(DateTime date, bool hastime)
        {
            if (!hastime)
                return persianC.GetYear(date) + "-" + persianC.GetMonth(date).ToString("00") + persianC.GetDayOfMonth(date).ToString("00");
            else
                return persianC.GetYear(date) + "-" + persianC.GetMonth(date).ToString("00") + persianC.GetDayOfMonth(date).ToString("00") + " " + date.ToString("HH.mm.ss");
        }

        public static string GetDate(DateTime date, bool hastime)
        {
            if (!hastime)
                return date.ToString("yyyy-MM-dd");
            else
                return date.ToString("yyyy-MM-dd HH.mm.ss");
        }

        /// <summary>
        /// Folder and file names pair the Persian date with the Gregorian one around " # ". The
        /// file name adds the time, so files opened in different seconds of one day get distinct
        /// names.
        /// </summary>
        public static string GetDirectoryName(DateTime date)
        {
            return GetPersianDate(date, false) + " # " + GetDate(date, false);
        }
        public static string GeFileName(DateTime date)
        {
            return GetPersianDate(date, false) + " # " + GetDate(date, true);
        }

        /// <summary>
        /// Rotates only when the hour differs from _oldHour; the hour is read before the lock is
        /// taken. The passed writer is flushed and closed before the new one replaces the shared
        /// field, and File.CreateText overwrites an existing file of the same name.
        /// </summary>
        private static void CreateLogHandler(StreamWriter _streamWriter)
        {
            DateTime date = DateTime.Now;
            String path = null;
            // When the hour is changed

            if (date.Hour != _oldHour)
            {
                lock (_sync)
                {
                    path = Path.Combine(Constants.BaseAddress, "newlog", GetDirectoryName(date));
                    if (!System.IO.Directory.Exists(path))
                        System.IO.Directory.CreateDirectory(path);

                    if (_streamWriter != null)
                    {
                        _streamWriter.Flush();
                        _streamWriter.Close();
                    }
                    streamWriter = File.CreateText(Path.Combine(path, GeFileName(date)));
                    // AutoFlush sends each write to the file immediately.
                    streamWriter.AutoFlush = true;
                    _oldHour = date.Hour;
                }
            }
        }
        public string Folder = "";

        private StringBuilder stringLogger = new StringBuilder();
        private static PersianCalendar persianC = new PersianCalendar();
        private static bool isConsol = false;
        private static String CurrentDate { get { return PersianDateConverter.ToPersianDate(DateTime.Now).ToString("yyyyMMdd").Replace("/", "-"); } }
        private static long counter = 0;

        /// <summary>
        /// Flushes the shared writer. The null test is repeated inside the lock because close may
        /// clear the field in between.
        /// </summary>
        private void cleanJob()
        {
            try
            {
                if (streamWriter != null)
                {
                    lock (_sync)
                    {
                        if (streamWriter != null)
                        {
                            streamWriter.Flush();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogEventWindows("cleanJob throw an exception:{0}", EventLogEntryType.Error, new object[] { ex });
            }
        }
        private int RefreshLogMethodSchedule = 3600;

        public SimpleLogListener2(int i)
            : this()
        {
        }

        /// <summary>
        /// When logging is disabled no thread starts, so the writer stays null and every log call
        /// writes nothing.
        /// </summary>
        public SimpleLogListener2()
        {
            lock (_sync)
            {
                if (Constants.logPermission == 0)
                    return;

                // This constructor still holds _sync, so the new thread cannot take the lock in
                // ScheduleSetLoggerMethod until the constructor exits, and Join(50) only delays.
                // Another constructor may start a second thread meanwhile, but that thread returns
                // at its re-check of timerRunning, so only one loop runs.
                if (!timerRunning)
                {
                    Thread newThread = new Thread(ScheduleSetLoggerMethod);
                    newThread.Priority = ThreadPriority.Normal;
                    newThread.IsBackground = true;
                    newThread.Start();
                    newThread.Join(50);
                }
            }
        }

        public SimpleLogListener2(StreamWriter p)
            : this()
        {
        }

        /// <summary>
        /// The Synchronized attribute locks only this instance, while _sync guards the static
        /// writer across all instances.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void setPrintStream(StreamWriter p1)
        {
            lock (_sync)
            {
                streamWriter = p1;
            }
        }

        /// <summary>
        /// After close, the writer is null and events are skipped until the background thread opens
        /// a new file at the next change of hour.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void close()
        {
            lock (_sync)
            {
                if (streamWriter != null)
                {
                    streamWriter.Flush();
                    streamWriter.Close();
                    streamWriter = null;
                }
            }
        }

        /// <summary>
        /// Returns ev unchanged so Logger passes it on to the next listener. A failure is printed
        /// to the console, rethrown, caught below and recorded in the event log.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public LogEvent log(LogEvent ev)
        {
            try
            {
                if (Constants.logPermission == 0)
                    return ev;

                lock (_sync)
                {
                    try
                    {
                        if (streamWriter != null)
                        {
                            ev.dump(streamWriter, "");
                            SetCounter();
                        }

                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                LogEventWindows("{0}", EventLogEntryType.Error, new object[] { ex });
            }
            return ev;
        }

        /// <summary>
        /// The counter wraps at Int32.MaxValue, and zero is skipped. Every 110000th call resets
        /// _oldHour to force a new file at once, and every 100th call flushes. At 220000 both
        /// happen, rotation first, so the flush reaches the new file.
        /// </summary>
        private void SetCounter()
        {
            lock (_sync)
            {
                counter++;
                counter %= Int32.MaxValue;
                if (counter > 0)
                {
                    if (counter % 110000 == 0)
                    {
                        _oldHour = -1;
                        CreateLogHandler(streamWriter);
                    }
                    if (counter % 100 == 0)
                    {
                        streamWriter.Flush();
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the background thread. After claiming timerRunning under the lock, it checks for
        /// a new hour, sleeps 10 seconds and flushes, repeating indefinitely.
        /// </summary>
        private static void ScheduleSetLoggerMethod()
        {
            if (timerRunning)
                return;

            lock (_sync)
            {
                if (timerRunning)
                    return;
                timerRunning = true;
            }

            while (timerRunning)
            {
                CreateLogHandler(streamWriter);
                Thread.Sleep(10000);
                lock (_sync)
                {
                    if (streamWriter != null)
                        streamWriter.Flush();
                }
            }
        }

        public void log(string temp, string TermId)
        {
            try
            {
                if (Constants.logPermission == 0)
                    return;

                lock (_sync)
                {
                    try
                    {
                        if (streamWriter != null)
                        {
                            // Wraps the text in a termid element whose type attribute joins Folder
                            // and TermId with @. Neither value is escaped.
                            streamWriter.Write("\r\n<termid type='" + Folder + "@" + TermId + "' value='" + TermId + "'>\r\n");
                            streamWriter.Write(temp);
                            streamWriter.Write("\r\n</termid>\r\n");
                        }
                        // The counter advances even when no writer is open.
                        SetCounter();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                LogEventWindows("log listener log with termId throw an exception:{0}", EventLogEntryType.Error, new object[] { ex });
            }
        }

        /// <summary>
        /// Uses the same termid wrapper around the event's dump. SetCounter runs before writing and
        /// outside this method's lock; it takes _sync itself.
        /// </summary>
        public LogEvent log(LogEvent ev, string TermId)
        {

            try
            {
                if (Constants.logPermission == 0)
                    return ev;

                try
                {
                    SetCounter();
                    lock (_sync)
                    {
                        try
                        {
                            if (streamWriter != null)
                            {
                                streamWriter.Write("\r\n<termid type='" + Folder + "@" + TermId + "' value='" + TermId + "'>\r\n");
                                ev.dump(streamWriter, "");
                                streamWriter.Write("\r\n</termid>\r\n");
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                            throw;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogEventWindows("log listener log with termId throw an exception:{0}", EventLogEntryType.Error, new object[] { ex });
                }
            }
            catch (Exception ex)
            {
                LogEventWindows("log listener log with termId throw an exception:{0}", EventLogEntryType.Error, new object[] { ex });
            }
            return ev;
        }

        /// <summary>
        /// Folder is used only in the termid type attribute.
        /// </summary>
        public void setConfiguration(Configuration cfg)
        {
            Folder = cfg.getProperty("Folder");
        }

        /// <summary>
        /// Writes to the Application event log under a fixed source name, with event id 101 and
        /// category 1. Message is a format string filled from args.
        /// </summary>
        private void LogEventWindows(string Message, EventLogEntryType eventLogEntryType, params object[] args)
        {
            using (System.Diagnostics.EventLog log = new System.Diagnostics.EventLog("Application"))
            {
                log.Source = "TelbebexPCTOPOS";
                log.WriteEntry(String.Format(Message, args), eventLogEntryType, 101, (Int16)1);
            }
        }
    }
}
