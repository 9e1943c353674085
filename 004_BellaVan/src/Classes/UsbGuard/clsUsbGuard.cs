/*
 * Scans USB and removable drives for files that look like drive-borne malware, moves matches into
 * a quarantine folder, unhides items that were hidden, optionally runs the Windows Defender
 * command-line scanner, and records every scan. Settings are flags under a current-user registry
 * key, and Configure and EnsureDefault keep a Run entry that launches this executable with Switch.
 * Run is the background side: it holds a per-user lock and shows a tray icon. A polling thread
 * queues new or changed drives, and an STA thread scans them through ScanDrive and reports through
 * toasts posted to the UI thread. ScanRoot walks each drive twice, first shallow and then deep,
 * using Walk, and Apply quarantines and reveals after each pass; Defender runs only when Unchanged
 * finds no recent clean deep scan. Results go to a JSON-lines log, and quarantined files go to a
 * tab-separated index, both guarded by fileGate.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace BellaVan.Classes.UsbGuard
{
    /// <summary>محافظ فلش USB — معماری سبک: خود برنامه با یک سوییچ در پس‌زمینه اجرا می‌شود</summary>
    static class clsUsbGuard
    {
        /// <summary>
        /// Command-line argument that Start passes, and that RegisterRun writes into the Run value,
        /// to launch this executable as the background guard.
        /// </summary>
        public const string Switch = "/usb-guard";
        /// <summary>
        /// Current-user key that Value reads and SetValue writes; Flag and SetFlag only ever store
        /// "1" or "0" here.
        /// </summary>
        const string Key = @"Software\NorroraSetting\UsbGuard";
        const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        const string RunName = "NorveRexUsbGuard";
        /// <summary>
        /// Per-user lock held for the whole of Run; Start consults it through Running so it does
        /// not launch a second guard while one holds it.
        /// </summary>
        const string MutexName = @"Local\NorveRexUsbGuard";
        const string PolicyKey = @"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer";
        /// <summary>
        /// Bit that ApplyAutorunPolicy ORs into NoDriveTypeAutoRun; when it is already set, the
        /// value is left untouched and nothing is remembered.
        /// </summary>
        const int RemovableBit = 4;
        /// <summary>
        /// Invariant-culture time format shared by the old history file and the quarantine index,
        /// so rows written here parse back with TryParseExact.
        /// </summary>
        const string Stamp = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Cap on entries counted in one Walk pass; reaching it stops the walk and later marks the
        /// result Partial.
        /// </summary>
        const int MaxEntries = 500000;
        /// <summary>
        /// Limits how many .lnk files one scan opens through COM, and is also the line-count
        /// threshold that triggers TrimLog.
        /// </summary>
        const int MaxLinks = 3000;
        /// <summary>
        /// Deepest folder level the full pass visits; the drive root is depth 0.
        /// </summary>
        const int MaxDepth = 24;

        #region تنظیمات

        /// <summary>
        /// Returns null when the key is missing or reading fails; a missing value under an existing
        /// key comes back as an empty string, and Flag treats both the same.
        /// </summary>
        static string Value(string name)
        {
            try { using (RegistryKey k = Registry.CurrentUser.OpenSubKey(Key)) return k == null ? null : Convert.ToString(k.GetValue(name)); }
            catch (Exception) { return null; }
        }
        /// <summary>
        /// Only "1" reads as true and any other stored text reads as false; only a missing or empty
        /// value falls back, so every setting is on until it is written.
        /// </summary>
        static bool Flag(string name, bool fallback) { string v = Value(name); return string.IsNullOrEmpty(v) ? fallback : v == "1"; }
        static void SetValue(string name, string value)
        {
            // CreateSubKey opens or creates the key, so the first save also creates it; a failure
            // is logged and the setting keeps its old value.
            try { using (RegistryKey k = Registry.CurrentUser.CreateSubKey(Key)) k.SetValue(name, value); }
            catch (Exception ex) { clsErrorLog.Write(ex, "ذخیره‌ی تنظیم محافظ فلش"); }
        }
        static void SetFlag(string name, bool value) { SetValue(name, value ? "1" : "0"); }

        /// <summary>پیش‌فرض: روشن (محافظت نباید به یک کلیک کاربر بستگی داشته باشد)</summary>
        public static bool Enabled { get { return Flag("Enabled", true); } }
        public static bool AutoClean { get { return Flag("AutoClean", true); } set { SetFlag("AutoClean", value); } }
        public static bool RevealAlways { get { return Flag("RevealAlways", true); } set { SetFlag("RevealAlways", value); } }
        public static bool UseDefender { get { return Flag("Defender", true); } set { SetFlag("Defender", value); } }
        public static bool NotifyClean { get { return Flag("NotifyClean", true); } set { SetFlag("NotifyClean", value); } }

        /// <summary>
        /// The setter re-applies the Explorer policy immediately, so the registry follows the
        /// setting without waiting for the guard to restart.
        /// </summary>
        public static bool BlockAutorun
        {
            get { return Flag("BlockAutorun", true); }
            set { SetFlag("BlockAutorun", value); ApplyAutorunPolicy(); }
        }
        /// <summary>خاموش کردن اجرای خودکار فلش در شل ویندوز (فقط کاربر فعلی)؛
        /// ارزش قبلی ذخیره می‌شود تا با خاموش کردن محافظ برگردد</summary>
        public static void ApplyAutorunPolicy()
        {
            // All errors are swallowed: a policy key that cannot be opened leaves autorun as it
            // was and never stops the caller.
            try
            {
                // Blocking requires both the guard and this option to be on; turning either off
                // takes the restore branch.
                bool on = Enabled && BlockAutorun;
                string saved = Value("AutorunBefore");
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(PolicyKey))
                {
                    object cur = k.GetValue("NoDriveTypeAutoRun");
                    if (on)
                    {
                        // A missing value counts as 145 for the bit test. For example, a current
                        // value of 1 lacks bit 4, so "1" is remembered and 5 is written.
                        int now = cur == null ? 145 : Convert.ToInt32(cur);
                        if ((now & RemovableBit) != 0) return; // از پیش از سوی سیاست ویندوز خاموش است
                        // The previous value is remembered only once, so a later call cannot
                        // overwrite it with a value this code produced itself; "none" records that
                        // the value did not exist.
                        if (string.IsNullOrEmpty(saved)) SetValue("AutorunBefore", cur == null ? "none" : now.ToString());
                        k.SetValue("NoDriveTypeAutoRun", now | RemovableBit, RegistryValueKind.DWord);
                    }
                    else if (!string.IsNullOrEmpty(saved))
                    {
                        // فقط آنچه خودمان عوض کرده‌ایم برگردانده می‌شود
                        if (saved == "none") k.DeleteValue("NoDriveTypeAutoRun", false);
                        else { int before; if (int.TryParse(saved, out before)) k.SetValue("NoDriveTypeAutoRun", before, RegistryValueKind.DWord); }
                        // Clearing the memo stops a second disable from restoring again and lets
                        // the next enable record afresh.
                        SetValue("AutorunBefore", "");
                    }
                }
            }
            catch (Exception) { }
        }

        public static bool Running()
        {
            // The lock is taken only while a guard process is inside Run.
            return clsUserLock.Taken(MutexName);
        }

        /// <summary>روشن/خاموش کردن؛ جای دایمی نگه‌دار (Run) هم همین‌جا مدیریت می‌شود</summary>
        public static void Configure(bool on)
        {
            // The flag is written first because ApplyAutorunPolicy and Start both read Enabled; in
            // the other order they would act on the old state.
            SetFlag("Enabled", on);
            // Registers or removes the logon Run entry, so that entry matches the new state.
            RegisterRun(on);
            ApplyAutorunPolicy();
            // Only switching on launches a guard. Switching off depends on the running guard's
            // four-second timer in Run seeing Enabled false and leaving its loop.
            if (on) Start();
        }
        static void RegisterRun(bool on)
        {
            try
            {
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(RunKey))
                {
                    // The stored command is the quoted executable path followed by Switch, so a
                    // path containing spaces still starts correctly.
                    if (on) k.SetValue(RunName, "\"" + Application.ExecutablePath + "\" " + Switch);
                    else k.DeleteValue(RunName, false);
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ثبت اجرای خودکار محافظ فلش"); }
        }

        /// <summary>هر بار باز شدن برنامه: پیش‌فرض محافظت همیشه روشن و نگه‌دار ظاهر باشد</summary>
        public static void EnsureDefault()
        {
            try
            {
                // A user who turned the guard off is left alone; otherwise the Run entry is
                // rewritten on every start, which also updates it if the executable moved.
                if (!Enabled) return;
                RegisterRun(true);
                Start();
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "روشن کردن پیش‌فرض محافظ فلش"); }
        }

        /// <summary>اجرای نگه‌دار در پس‌زمینه — برگشت true یعنی همین حالا اجرا شد</summary>
        public static bool Start()
        {
            // Returns false without launching when disabled or when the lock is already taken.
            // True means only that the process started, not that it reached Run.
            if (!Enabled || Running()) return false;
            try { System.Diagnostics.Process.Start(Application.ExecutablePath, Switch); return true; }
            catch (Exception ex) { clsErrorLog.Write(ex, "اجرای محافظ فلش"); return false; }
        }
        #endregion

        #region مسیرها و گزارش نگه‌دار

        public static string BaseDir
        {
            get
            {
                // Folder under the local application data folder. CreateDirectory does nothing
                // when the folder exists, so every caller gets an existing path.
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"NorveRex\UsbGuard");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// Also created on demand; each quarantined file is stored here as its id followed by
        /// ".quar".
        /// </summary>
        static string QuarantineDir { get { string d = Path.Combine(BaseDir, "Quarantine"); Directory.CreateDirectory(d); return d; } }

        /// <summary>یک بررسی در هر خط (JSON) — درست می‌خواند و همانجا به‌روز می‌شود</summary>
        public static string LogFile { get { return Path.Combine(BaseDir, "scan-log.jsonl"); } }
        /// <summary>
        /// Tab-separated history from before the JSON log; MigrateOldHistory converts it and then
        /// deletes it.
        /// </summary>
        static string OldHistoryFile { get { return Path.Combine(BaseDir, "history.tsv"); } }
        /// <summary>
        /// One tab-separated row per stored file: id, original path, reason, drive, time and a
        /// trailing "1". The file is kept oldest first.
        /// </summary>
        static string IndexFile { get { return Path.Combine(BaseDir, "quarantine.tsv"); } }

        /// <summary>
        /// Tabs and line breaks become spaces, so a path or reason cannot split a row or shift its
        /// columns in the index.
        /// </summary>
        static string Clean(string text) { return (text ?? "").Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' '); }

        /// <summary>ویندوز گاهی همان لحظه فایل را قفل می‌کند؛ چند تلاش کوتاه کافی است</summary>
        static void AppendLine(string file, string line)
        {
            // Tries up to six times: after each IOException it waits 120 ms, and the sixth failure
            // is rethrown, about 600 ms after the first try.
            for (int attempt = 0; ; attempt++)
            {
                // fileGate serialises threads of this process; the retries cover sharing conflicts
                // from outside it.
                try { lock (fileGate) File.AppendAllText(file, line + Environment.NewLine, Encoding.UTF8); return; }
                catch (IOException) { if (attempt >= 5) throw; Thread.Sleep(120); }
            }
        }

        static void WriteLog(UsbScanResult r)
        {
            // Formatting.None keeps each result on a single line, which Log and ReplaceLog depend
            // on when they treat one line as one scan.
            try { AppendLine(LogFile, JsonConvert.SerializeObject(r, Formatting.None)); }
            catch (Exception ex) { clsErrorLog.Write(ex, "ثبت لاگ محافظ فلش"); }
        }
        /// <summary>بررسی همان فلش که نتیجه‌ی سریع را منتشر کرده به‌روز می‌شود تا لاگ یک‌بار بیشتر نداشته باشد</summary>
        static void ReplaceLog(UsbScanResult r)
        {
            try
            {
                // Finds the entry by the compact JSON text of its Id property. This only works
                // because WriteLog serialises without indentation, so the key and value appear
                // exactly in this form.
                string id = "\"Id\":\"" + r.Id + "\"";
                lock (fileGate)
                {
                    string[] all = File.Exists(LogFile) ? File.ReadAllLines(LogFile, Encoding.UTF8) : new string[0];
                    // Searches from the newest line backwards, replaces only the first match, and
                    // rewrites the whole file inside the same lock.
                    for (int i = all.Length - 1; i >= 0; i--)
                        if (all[i].IndexOf(id, StringComparison.Ordinal) >= 0) { all[i] = JsonConvert.SerializeObject(r, Formatting.None); File.WriteAllLines(LogFile, all, Encoding.UTF8); return; }
                }
                // When no line matches, for example because the provisional line was never
                // written, the result is appended so the scan still gets one entry.
                WriteLog(r);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "به‌روز کردن لاگ محافظ فلش"); }
        }
        public static List<UsbScanResult> Log(int max)
        {
            List<UsbScanResult> result = new List<UsbScanResult>();
            try
            {
                // Runs first so old history appears in the first read; once migration has
                // succeeded the old file is gone and this is just an existence check.
                MigrateOldHistory();
                string[] lines;
                // Only the file read is done under the lock; parsing uses the copied lines
                // afterwards.
                lock (fileGate) { if (!File.Exists(LogFile)) return result; lines = File.ReadAllLines(LogFile, Encoding.UTF8); }
                // Reads from the end so the newest entries come first. Blank or unparseable lines
                // are skipped without counting toward max. For example, Log(60) on a 100-line file
                // returns at most 60 entries taken from the last lines.
                for (int i = lines.Length - 1; i >= 0 && result.Count < max; i--)
                {
                    if (lines[i].Trim().Length == 0) continue;
                    try { UsbScanResult r = JsonConvert.DeserializeObject<UsbScanResult>(lines[i]); if (r != null) result.Add(r); }
                    catch (Exception) { }
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "خواندن لاگ محافظ فلش"); }
            return result;
        }
        /// <summary>فایل قدیمی TSV (یک خطی، بدون مدت و سریال) به JSON تبدیل می‌شود و فایل حذف می‌شود</summary>
        static void MigrateOldHistory()
        {
            try
            {
                if (!File.Exists(OldHistoryFile)) return;
                foreach (string line in File.ReadAllLines(OldHistoryFile, Encoding.UTF8))
                {
                    // Old rows hold time, drive text, status and detail. For example, "E: Data"
                    // gives Drive "E:" and Label "Data", with the label taken from the fourth
                    // character on.
                    string[] f = line.Split('\t');
                    DateTime t;
                    // Rows with fewer than four columns, or a time not in Stamp format, are
                    // dropped silently.
                    if (f.Length < 4 || !DateTime.TryParseExact(f[0], Stamp, CultureInfo.InvariantCulture, DateTimeStyles.None, out t)) continue;
                    UsbScanResult r = new UsbScanResult { Time = t, Drive = f[1].Length >= 2 ? f[1].Substring(0, 2) : f[1], Label = f[1].Length > 3 ? f[1].Substring(3) : "", DefenderState = f[3] };
                    // The detail column always goes to DefenderState; it is also added as a threat
                    // for "found" or kept as Error for "error".
                    if (f[2] == "found") r.DefenderThreats.Add(f[3]);
                    else if (f[2] == "error") r.Error = f[3];
                    // Migrated rows are appended after the existing JSON lines, so Log orders them
                    // by position in the file rather than by Time.
                    WriteLog(r);
                }
                // The old file is deleted only after every row has been appended; if anything
                // throws before that, the file stays in place.
                File.Delete(OldHistoryFile);
            }
            catch (Exception) { }
        }
        /// <summary>هر بار برنامه باز شود تا دو هزار بررسی آخر نگه داشته می‌شود</summary>
        static void TrimLog()
        {
            try
            {
                lock (fileGate)
                {
                    if (!File.Exists(LogFile)) return;
                    string[] lines = File.ReadAllLines(LogFile, Encoding.UTF8);
                    // Trims only when the file has more than MaxLinks lines, and then keeps the
                    // newest 2000. For example, 3500 lines become the last 2000, while 2500 lines
                    // are left as they are.
                    if (lines.Length > MaxLinks) File.WriteAllLines(LogFile, lines.Skip(lines.Length - 2000).ToArray(), Encoding.UTF8);
                }
            }
            catch (Exception) { }
        }
        public static List<UsbQuarantineRow> Quarantined()
        {
            List<UsbQuarantineRow> result = new List<UsbQuarantineRow>();
            try
            {
                lock (fileGate)
                {
                    if (!File.Exists(IndexFile)) return result;
                    foreach (string line in File.ReadAllLines(IndexFile, Encoding.UTF8))
                    {
                        string[] f = line.Split('\t');
                        DateTime t;
                        // A row needs at least six columns and a Stamp-formatted time in the fifth
                        // column; malformed rows are skipped.
                        if (f.Length < 6 || !DateTime.TryParseExact(f[4], Stamp, CultureInfo.InvariantCulture, DateTimeStyles.None, out t)) continue;
                        string stored = Path.Combine(QuarantineDir, f[0] + ".quar");
                        // Rows whose stored file no longer exists are left out, so callers only
                        // see entries they can restore or delete.
                        if (File.Exists(stored)) result.Add(new UsbQuarantineRow { Id = f[0], Stored = stored, Original = f[1], Reason = f[2], Drive = f[3], Time = t });
                    }
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "خواندن فهرست قرنطینه‌ی فلش"); }
            // The index is stored oldest first, so reversing gives newest first; WriteIndex
            // reverses again to keep the file order.
            result.Reverse();
            return result;
        }
        static void WriteIndex(IEnumerable<UsbQuarantineRow> rows)
        {
            // Rewrites the whole index from the given rows. Callers pass what Quarantined
            // returned, so malformed rows and rows with missing stored files disappear in the same
            // step.
            lock (fileGate)
                File.WriteAllLines(IndexFile, rows.Reverse().Select(r => string.Join("\t", new string[] { r.Id, Clean(r.Original), Clean(r.Reason), Clean(r.Drive), r.Time.ToString(Stamp, CultureInfo.InvariantCulture), "1" })).ToArray(), Encoding.UTF8);
        }
        /// <summary>جابه‌جایی به پوشه‌ی قرنطینه با نام یکتا؛ چیزی حذف نمی‌شود</summary>
        static string Quarantine(string path, string reason, string drive)
        {
            // A random id keeps the stored name unique even when two findings share a file name.
            string id = Guid.NewGuid().ToString("N");
            string stored = Path.Combine(QuarantineDir, id + ".quar");
            // Attributes are reset before the move, so a hidden, system or read-only file is
            // stored as an ordinary file, and it comes back that way on restore.
            File.SetAttributes(path, FileAttributes.Normal);
            // If the move throws, no index row is written and the exception reaches Apply, which
            // records it on the finding.
            File.Move(path, stored);
            // The index row is appended only after a successful move, so each row written here
            // points at a stored file.
            AppendLine(IndexFile, string.Join("\t", new string[] { id, Clean(path), Clean(reason), Clean(drive), DateTime.Now.ToString(Stamp, CultureInfo.InvariantCulture), "1" }));
            return id;
        }
        /// <summary>برگشت متن خطا؛ خالی یعنی انجام شد</summary>
        public static string RestoreQuarantined(string id)
        {
            try
            {
                // Goes through Quarantined, so an id whose stored file has vanished is reported as
                // no longer in quarantine.
                List<UsbQuarantineRow> rows = Quarantined();
                UsbQuarantineRow row = rows.FirstOrDefault(r => r.Id == id);
                if (row == null) return "این مورد دیگر در قرنطینه نیست.";
                string folder = Path.GetDirectoryName(row.Original);
                // The original folder must exist; for an unplugged drive, that means plugging it
                // back in under the same letter.
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return "مسیر اصلی (" + row.Original + ") در دسترس نیست؛ فلش را وصل کنید.";
                // An existing file is never overwritten; the caller gets a message instead.
                if (File.Exists(row.Original)) return "در مسیر اصلی فایلی با همین نام هست.";
                File.Move(row.Stored, row.Original);
                // The row is removed only after the move back succeeded. An empty string signals
                // success, and any other text is the message to show.
                WriteIndex(rows.Where(r => r.Id != id));
                return "";
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "بازگردانی از قرنطینه‌ی فلش"); return ex.Message; }
        }
        public static string DeleteQuarantined(string id)
        {
            try
            {
                List<UsbQuarantineRow> rows = Quarantined();
                UsbQuarantineRow row = rows.FirstOrDefault(r => r.Id == id);
                // An unknown id is not an error: nothing is deleted, but the index is still
                // rewritten.
                if (row != null && File.Exists(row.Stored)) File.Delete(row.Stored);
                WriteIndex(rows.Where(r => r.Id != id));
                return "";
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "حذف از قرنطینه‌ی فلش"); return ex.Message; }
        }
        #endregion

        #region فلش‌ها

        /// <summary>
        /// Device details for one drive letter, cached by Device. Usb is true only when WMI reports
        /// a USB interface for the disk behind the letter; the strings stay empty when lookups
        /// fail.
        /// </summary>
        sealed class DeviceInfo
        {
            public bool Usb;
            public string Model = "";
            public string DeviceSerial = "";
            public string VolumeSerial = "";
        }
        /// <summary>
        /// State shared by one scan across Walk and Apply. Found and HiddenCandidates are emptied
        /// by each Apply, while FoundPaths and RootHiddenDirs last for the whole scan.
        /// </summary>
        sealed class ScanState
        {
            public UsbScanResult Result;
            /// <summary>
            /// One deadline covers both walk passes; it is set by the caller.
            /// </summary>
            public DateTime Deadline;
            /// <summary>
            /// Counts .lnk files opened through COM; compared against MaxLinks.
            /// </summary>
            public int Links;
            /// <summary>
            /// Deepest level Walk may enter: ScanRoot sets 1 for the quick pass and MaxDepth for
            /// the full pass.
            /// </summary>
            public int Limit;
            public List<UsbFinding> Found = new List<UsbFinding>();
            /// <summary>
            /// Paths already reported, so the second pass neither reports nor quarantines the same
            /// file again.
            /// </summary>
            public HashSet<string> FoundPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public List<string> HiddenCandidates = new List<string>();
            /// <summary>
            /// Hidden folders directly under the root, gathered before walking, so a root
            /// executable can be matched against a folder Walk has not reached yet.
            /// </summary>
            public HashSet<string> RootHiddenDirs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Process-local lock around every read and rewrite of the scan log and the quarantine
        /// index.
        /// </summary>
        static readonly object fileGate = new object();
        /// <summary>
        /// Maps a drive letter to its device details; Drives removes letters that have gone, so a
        /// different stick under the same letter is looked up again.
        /// </summary>
        static readonly Dictionary<string, DeviceInfo> devices = new Dictionary<string, DeviceInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>پارتیشن به دستگاه، و دستگاه به شماره‌ی سخت‌افزاری و مدل — هر طرف یک پرس‌وجوی WMI</summary>
        static DeviceInfo Device(string letter)
        {
            DeviceInfo info;
            // A cached entry returns without touching WMI. The lock is released during the
            // queries, so two threads can look up the same letter and the later one's result is
            // stored.
            lock (devices) { if (devices.TryGetValue(letter, out info)) return info; }
            info = new DeviceInfo();
            try
            {
                // The letter has no trailing backslash, for example "E:", which is the DeviceID
                // form that Win32_LogicalDisk uses.
                using (ManagementObjectSearcher s = new ManagementObjectSearcher("SELECT VolumeSerialNumber FROM Win32_LogicalDisk WHERE DeviceID='" + letter + "'"))
                    foreach (ManagementObject p in s.Get()) info.VolumeSerial = Convert.ToString(p["VolumeSerialNumber"]) ?? "";
                // Follows logical disk to partition to physical disk through two association
                // queries; if several disks turn up, the last one seen fills the fields.
                using (ManagementObjectSearcher s = new ManagementObjectSearcher("ASSOCIATORS OF {Win32_LogicalDisk.DeviceID='" + letter + "'} WHERE AssocClass = Win32_LogicalDiskToPartition"))
                    foreach (ManagementObject part in s.Get())
                        using (ManagementObjectSearcher d = new ManagementObjectSearcher("ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + Convert.ToString(part["DeviceID"]) + "'} WHERE AssocClass = Win32_DiskDriveToDiskPartition"))
                            foreach (ManagementObject disk in d.Get())
                            {
                                info.Usb = string.Equals(Convert.ToString(disk["InterfaceType"]), "USB", StringComparison.OrdinalIgnoreCase);
                                info.Model = (Convert.ToString(disk["Model"]) ?? "").Replace(" USB Device", "").Trim();
                                info.DeviceSerial = (Convert.ToString(disk["SerialNumber"]) ?? "").Trim();
                            }
            }
            catch (Exception) { }
            // Defaults left by a failed lookup are cached like a real answer until the letter
            // disappears.
            lock (devices) devices[letter] = info;
            return info;
        }

        public static List<UsbDriveRow> Drives()
        {
            List<UsbDriveRow> result = new List<UsbDriveRow>();
            // The Windows drive itself is never listed.
            // Mono on Linux has no Windows folder and returns an empty path, which GetPathRoot refuses.
            string windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            // Empty when no Windows folder is found; then no drive is excluded as the system
            // drive.
            string systemDrive = windows.Length > 0 ? Path.GetPathRoot(windows) ?? "" : "";
            HashSet<string> present = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DriveInfo d in DriveInfo.GetDrives())
            {
                try
                {
                    string letter = d.Name.TrimEnd('\\');
                    // Only removable and fixed drives are considered, so network, optical and RAM
                    // drives are ignored.
                    if (d.DriveType != DriveType.Removable && d.DriveType != DriveType.Fixed) continue;
                    if (string.Equals(d.Name, systemDrive, StringComparison.OrdinalIgnoreCase) || !d.IsReady) continue;
                    // Recorded before the USB test, so internal fixed disks keep their cache entry
                    // and are not queried again on every poll.
                    present.Add(letter);
                    bool removable = d.DriveType == DriveType.Removable;
                    DeviceInfo info = Device(letter);
                    // A fixed drive is listed only when WMI places it on USB; this keeps external
                    // USB disks and drops internal ones.
                    if (!removable && !info.Usb) continue;
                    result.Add(new UsbDriveRow { Letter = letter, Label = d.VolumeLabel, Format = d.DriveFormat, Size = d.TotalSize, Free = d.TotalFreeSpace, Removable = removable, VolumeSerial = info.VolumeSerial, Model = info.Model, DeviceSerial = info.DeviceSerial });
                }
                catch (Exception) { }
            }
            // Drops cached details for letters that were not ready or present in this listing.
            lock (devices) foreach (string k in devices.Keys.Where(k => !present.Contains(k)).ToList()) devices.Remove(k);
            return result;
        }

        /// <summary>نام سخت‌افزاری فلش برای نمایش و هشدار — خود نام کاربر (label) تعیین هویت نیست و فقط همین‌جا نمایش داده می‌شود</summary>
        public static string DeviceName(string model, string label, string letter)
        {
            // The model wins over the user's volume label, and the label is used only when there
            // is no model; neither argument may be null.
            string products = model.Length > 0 ? model : label.Length > 0 ? label : "";
            // Wraps the name in left-to-right embedding and pop-directional marks so Latin text
            // and the letter keep their order inside Persian text. For example, model "ABC" on
            // "E:" gives "ABC (E:)" between the marks.
            return products.Length > 0 ? "\u202A" + products + " (" + letter + ")\u202C" : "فلش " + letter;
        }
        public static string SizeText(long bytes)
        {
            // Uses binary units: 1,610,612,736 bytes shows as 1.5 GB. Below 1 GB it falls back to
            // whole megabytes, so 524,288,000 bytes shows as 500 MB.
            double gb = bytes / (1024.0 * 1024 * 1024);
            return gb >= 1 ? gb.ToString("0.#", CultureInfo.InvariantCulture) + " گیگابایت" : (bytes / (1024.0 * 1024)).ToString("0", CultureInfo.InvariantCulture) + " مگابایت";
        }
        /// <summary>
        /// Size is appended only when it is known, that is, greater than zero.
        /// </summary>
        public static string DriveTitle(UsbScanResult r) { return DeviceName(r.Model, r.Label, r.Drive) + (r.Size > 0 ? " — " + SizeText(r.Size) : ""); }
        #endregion

        #region بررسی

        /// <param name="quick">بعد از پایان بررسی فایل‌ها و پیش از اسکن عمیق آنتی‌ویروس صدا زده می‌شود؛ کاربر پاسخ نسبتاً سریع‌تری می‌گیرد</param>
        public static UsbScanResult ScanDrive(string letter, bool clean, string trigger, Action<UsbScanResult> quick)
        {
            // "E:" and "E:\" both become "E:\".
            string root = letter.TrimEnd('\\') + @"\";
            // Named mutex per drive letter, local to the session, so two scans of the same drive
            // cannot run at once even from separate processes of this program.
            using (Mutex one = new Mutex(false, "Local\\NorveRexUsbScan_" + char.ToUpperInvariant(letter[0])))
            {
                bool mine;
                // WaitOne(0) does not block. An abandoned mutex means an earlier holder ended
                // without releasing it; the wait still grants ownership.
                try { mine = one.WaitOne(0); }
                catch (AbandonedMutexException) { mine = true; }
                // A drive already being scanned returns at once with an error result that is not
                // logged.
                if (!mine) return new UsbScanResult { Drive = letter.TrimEnd('\\'), Trigger = trigger, Error = "بررسی این درایو همین حالا در حال انجام است." };
                try
                {
                    bool logged = false;
                    // The callback receives the same object ScanRoot later returns. It logs a
                    // provisional line whose DefenderState says the deep scan did not finish, so
                    // that text remains if the process ends during Defender. It then clears the
                    // state before passing the result on.
                    UsbScanResult result = ScanRoot(root, clean, UseDefender, q => { q.Trigger = trigger; q.DefenderState = "اسکن عمیق آنتی‌ویروس ویندوز تمام نشد (فلش جدا شد یا محافظ بسته شد)"; WriteLog(q); q.DefenderState = ""; logged = true; if (quick != null) quick(q); });
                    result.Trigger = trigger;
                    // When a provisional line exists, it is replaced by Id rather than a second
                    // line being added, so each scan ends up with one log entry.
                    if (logged) ReplaceLog(result); else WriteLog(result);
                    return result;
                }
                finally { one.ReleaseMutex(); }
            }
        }
        static void FillSpecs(UsbScanResult r, string root)
        {
            try
            {
                // DriveInfo accepts the root path and reports the volume that holds it.
                DriveInfo info = new DriveInfo(root);
                r.Label = info.VolumeLabel; r.Format = info.DriveFormat; r.Size = info.TotalSize; r.Free = info.TotalFreeSpace;
                // Device details are fetched only for a bare drive root such as "E:\"; a deeper
                // folder passed to ScanRoot leaves them empty.
                if (root.Length <= 3)
                {
                    DeviceInfo d = Device(r.Drive);
                    r.VolumeSerial = d.VolumeSerial; r.Model = d.Model; r.DeviceSerial = d.DeviceSerial;
                }
            }
            catch (Exception) { }
        }

        internal static UsbScanResult ScanRoot(string root, bool clean, bool defender, Action<UsbScanResult> quick)
        {
            // Drive is the first two characters of the root, for example "E:" for "E:\".
            UsbScanResult r = new UsbScanResult { Drive = root.Substring(0, Math.Min(2, root.Length)), Time = DateTime.Now };
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                FillSpecs(r, root);
                DirectoryInfo top = new DirectoryInfo(root);
                // The twenty-minute deadline covers both passes together.
                ScanState s = new ScanState { Result = r, Deadline = DateTime.Now.AddMinutes(20) };
                // Collected before walking. An unreadable root leaves the set empty, which only
                // turns off the same-name check.
                try { foreach (DirectoryInfo d in top.GetDirectories()) if ((d.Attributes & FileAttributes.Hidden) != 0) s.RootHiddenDirs.Add(d.Name); }
                catch (Exception) { }
                // The first pass sees only the root and its direct subfolders, so typical
                // infections are quarantined and revealed before the long full pass.
                s.Limit = 1;
                Walk(top, 0, false, s);
                Apply(s, r, clean);
                // The entry count restarts so the cap applies to the full pass alone; files
                // reported in the first pass are skipped there through FoundPaths.
                r.Entries = 0; s.Limit = MaxDepth;
                Walk(top, 0, false, s);
                Apply(s, r, clean);
                // Partial when the entry cap was reached or the shared deadline passed.
                r.Partial = r.Entries >= MaxEntries || DateTime.Now > s.Deadline;
                r.DurationSeconds = (int)watch.Elapsed.TotalSeconds;
                if (defender)
                {
                    // Defender is skipped only when Unchanged matches a recent clean deep scan of
                    // the same volume.
                    if (Unchanged(r, root)) r.DefenderState = "اسکن عمیق لازم نبود (محتوای فلش از بررسی قبلی عوض نشده)";
                    else
                    {
                        // The quick result is published just before the long Defender scan;
                        // exceptions from the callback are ignored so they cannot abort the scan.
                        if (quick != null) { try { quick(r); } catch (Exception) { } }
                        // The start time lets DefenderDetections ignore detections from before
                        // this scan.
                        RunDefender(root, r, DateTime.Now);
                    }
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "بررسی فلش " + root); r.Error = ex.Message; }
            // Free space is read after cleaning, even when the scan failed; Unchanged compares
            // against this value in later scans.
            try { r.FreeAfter = new DriveInfo(root).TotalFreeSpace; } catch (Exception) { }
            // Measured again so the duration includes the Defender run.
            r.DurationSeconds = (int)watch.Elapsed.TotalSeconds;
            return r;
        }

        static void Apply(ScanState s, UsbScanResult r, bool clean)
        {
            // Every finding is copied to the result. Quarantine happens only when the caller asked
            // to clean and AutoClean is on; a failed move leaves the file in place and stores the
            // error text.
            foreach (UsbFinding f in s.Found)
            {
                r.Findings.Add(f);
                if (clean && AutoClean) { try { f.QuarantineId = Quarantine(f.Path, f.Reason, r.Drive); } catch (Exception ex) { f.Error = ex.Message; } }
            }
            s.Found.Clear();
            if (clean)
            {
                r.Cleaned = true;
                // Reveals when RevealAlways is on or when any finding exists so far, including
                // from the first pass; the count accumulates across both passes.
                if (RevealAlways || r.Findings.Count > 0) r.HiddenRestored += Reveal(s.HiddenCandidates, r.Findings);
            }
            // Cleared even when not cleaning, so the second pass starts with no candidates.
            s.HiddenCandidates.Clear();
        }
        /// <summary>همان شماره‌ی حجم، همان اندازه و همان فضای خالی در یک بررسی سالم کمتر از یک روز پیش یعنی محتوا عوض نشده</summary>
        static bool Unchanged(UsbScanResult r, string root)
        {
            try
            {
                // An unknown volume serial or any finding in this scan forces a deep scan.
                if (r.VolumeSerial.Length == 0 || r.Findings.Count > 0) return false;
                long free = new DriveInfo(root).TotalFreeSpace;
                // Takes the newest of the last 60 log entries for this volume whose Defender scan
                // finished.
                UsbScanResult clean = Log(60).FirstOrDefault(x => x.VolumeSerial == r.VolumeSerial && x.DefenderDone);
                // Example: a clean deep scan three hours ago recorded the same size and 2,000,000
                // bytes free after cleaning. If free space still reads 2,000,000, Defender is
                // skipped; writing even one file changes free space and forces the deep scan.
                return clean != null && clean.Size == r.Size && clean.FreeAfter == free && clean.Time > DateTime.Now.AddHours(-24);
            }
            catch (Exception) { return false; }
        }

        static void Walk(DirectoryInfo dir, int depth, bool suspectZone, ScanState s)
        {
            // Does not descend past Limit, and stops everywhere once the entry cap or the deadline
            // is reached.
            if (depth > s.Limit || s.Result.Entries >= MaxEntries || DateTime.Now > s.Deadline) return;
            FileSystemInfo[] items;
            // Folders that cannot be listed are skipped silently.
            try { items = dir.GetFileSystemInfos(); } catch (Exception) { return; }
            bool root = depth == 0;
            List<DirectoryInfo> dirs = new List<DirectoryInfo>();
            foreach (FileSystemInfo item in items)
            {
                // Every item counts toward the entry cap, including items skipped below.
                s.Result.Entries++;
                FileAttributes a;
                try { a = item.Attributes; } catch (Exception) { continue; }
                if ((a & FileAttributes.ReparsePoint) != 0) continue;        // ارتباط نمادین چیزی را پنهان نمی‌کند و ممکن است به بیرون برود یا حلقه باشد
                bool hidden = (a & FileAttributes.Hidden) != 0;
                bool system = (a & FileAttributes.System) != 0;
                string name = item.Name;
                // Known system names and names starting with a dot never become hidden candidates,
                // so Reveal leaves them as they are.
                bool ordinary = OsNames.Contains(name) || name.StartsWith(".", StringComparison.Ordinal);
                if ((a & FileAttributes.Directory) != 0)
                {
                    // At the root, folders in SkipDirs are neither walked nor revealed.
                    if (root && SkipDirs.Contains(name)) continue;
                    // Only hidden items at the root, or hidden-and-system items deeper down, are
                    // queued for revealing.
                    if (!ordinary && hidden && (root || system)) s.HiddenCandidates.Add(item.FullName);
                    // Subfolders are walked only after every file at this level has been checked.
                    dirs.Add((DirectoryInfo)item);
                    continue;
                }
                if (!ordinary && hidden && (root || system)) s.HiddenCandidates.Add(item.FullName);
                // Skips files already reported by the first pass.
                if (s.FoundPaths.Contains(item.FullName)) continue;
                string ext = Path.GetExtension(name);
                string reason = null;
                // Checks run in this order and the first match sets the reason; a right-to-left
                // override character in the name takes precedence over every other check.
                if (name.IndexOf('\u202E') >= 0) reason = "نام فایل با نویسه‌ی وارونه‌کننده‌ی جهت (RLO) برای پنهان کردن پسوند واقعی";
                else if (DoubleExtension.IsMatch(name)) reason = "پسوند دوبل: فایل اجرایی که خودش را سند یا عکس نشان می‌دهد";
                else if (suspectZone && (RunExt.Contains(ext) || RiskyExt.Contains(ext) || string.Equals(ext, ".lnk", StringComparison.OrdinalIgnoreCase) || string.Equals(ext, ".dll", StringComparison.OrdinalIgnoreCase))) reason = "فایل اجرایی داخل پوشه‌ی جعلی سطل بازیافت (RECYCLER)";
                else if (root && string.Equals(name, "autorun.inf", StringComparison.OrdinalIgnoreCase))
                {
                    // autorun.inf is considered only at the root, and is reported only when
                    // AutorunRuns says it launches something.
                    if (AutorunRuns(item.FullName)) reason = "autorun.inf که با وصل شدن فلش یک برنامه را اجرا می‌کند";
                }
                else if (depth <= 1 && (RiskyExt.Contains(ext) || string.Equals(ext, ".vbs", StringComparison.OrdinalIgnoreCase))) reason = "اسکریپت یا فایل اجرایی مشکوک (" + ext + ") " + (root ? "در ریشه‌ی فلش" : "در پوشه‌ی «" + dir.Name + "»");
                else if (root && RunExt.Contains(ext))
                {
                    // For example, a visible "Photos.exe" at the root next to a hidden "Photos"
                    // folder is reported, while one with no such folder is left alone.
                    string stem = Path.GetFileNameWithoutExtension(name);
                    if (hidden || system) reason = "فایل اجرایی یا اسکریپت مخفی در ریشه‌ی فلش";
                    // فایل اجرایی که هم‌نام یک پوشه‌ی مخفی‌شده است؛ ویروس‌های فلش این‌طوری خود را جای پوشه می‌گذارند
                    else if (s.RootHiddenDirs.Contains(stem)) reason = "فایل اجرایی هم‌نام یک پوشه‌ی مخفی‌شده (جایگزین پوشه‌ی اصلی)";
                }
                else if (string.Equals(ext, ".lnk", StringComparison.OrdinalIgnoreCase) && s.Links < MaxLinks)
                {
                    // Counted before opening, so at most MaxLinks shortcuts per scan go through
                    // COM; later .lnk files are not examined.
                    s.Links++;
                    reason = LinkReason(item.FullName);
                }
                // The path is remembered so the second pass does not report it again.
                if (reason != null) { s.FoundPaths.Add(item.FullName); s.Found.Add(new UsbFinding { Path = item.FullName, Reason = reason }); }
            }
            foreach (DirectoryInfo d in dirs)
            {
                // The suspect zone starts only at root folders named RECYCLER or RECYCLED and is
                // inherited by everything beneath them.
                bool zone = root && (string.Equals(d.Name, "RECYCLER", StringComparison.OrdinalIgnoreCase) || string.Equals(d.Name, "RECYCLED", StringComparison.OrdinalIgnoreCase));
                Walk(d, depth + 1, suspectZone || zone, s);
            }
        }

        static bool AutorunRuns(string path)
        {
            try
            {
                FileInfo fi = new FileInfo(path);
                // Files over 64 KB are reported without being read, and a read failure also counts
                // as launching something.
                if (fi.Length > 64 * 1024) return true;   // غیرعادی بزرگ است
                // For example, a line "open=run.exe" or "shell\open\command=x.exe" matches, while
                // "label=Data" or "icon=a.ico" does not.
                return AutorunActive.IsMatch(File.ReadAllText(path, Encoding.Default));
            }
            catch (Exception) { return true; }
        }
        /// <summary>میان‌برهای جعلی که با کلیک یک فرمان یا اسکریپت را اجرا می‌کنند</summary>
        static string LinkReason(string path)
        {
            object shell = null, shortcut = null;
            try
            {
                // Late-bound WScript.Shell through its ProgID; if the ProgID is missing, the
                // shortcut is not reported.
                Type type = Type.GetTypeFromProgID("WScript.Shell");
                if (type == null) return null;
                shell = Activator.CreateInstance(type);
                shortcut = type.InvokeMember("CreateShortcut", System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[] { path });
                // The shortcut's target and arguments are read by reflection on the COM object.
                Type sc = shortcut.GetType();
                string target = Convert.ToString(sc.InvokeMember("TargetPath", System.Reflection.BindingFlags.GetProperty, null, shortcut, null));
                string args = Convert.ToString(sc.InvokeMember("Arguments", System.Reflection.BindingFlags.GetProperty, null, shortcut, null));
                string exe = string.IsNullOrEmpty(target) ? "" : Path.GetFileName(target);
                // Only the target's file name is compared, so cmd.exe in any folder matches.
                // Arguments longer than 60 characters are cut with an ellipsis; for example,
                // cmd.exe with "/c start x.exe" yields a reason ending "(cmd.exe /c start x.exe)".
                if (Interpreters.Contains(exe)) return "میان‌بر جعلی که با کلیک یک فرمان یا اسکریپت را اجرا می‌کند (" + exe + (args.Length > 0 ? " " + (args.Length > 60 ? args.Substring(0, 60) + "…" : args) : "") + ")";
            }
            catch (Exception) { }
            finally
            {
                // Both COM objects are released on every path, the shortcut first.
                try { if (shortcut != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(shortcut); if (shell != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(shell); }
                catch (Exception) { }
            }
            // Null means not suspicious, and that includes any failure to read the shortcut.
            return null;
        }

        static int Reveal(List<string> candidates, List<UsbFinding> findings)
        {
            int fixedCount = 0;
            // Paths moved to quarantine are skipped, since nothing is left at those locations.
            HashSet<string> protect = new HashSet<string>(findings.Where(f => f.QuarantineId.Length > 0).Select(f => f.Path), StringComparer.OrdinalIgnoreCase);
            // Each path is handled once, compared case-insensitively.
            foreach (string path in candidates.Distinct(StringComparer.OrdinalIgnoreCase))
            {
                if (protect.Contains(path)) continue;
                try
                {
                    FileAttributes before = File.GetAttributes(path);
                    // Clears only hidden and system. For example, Hidden|System|Directory becomes
                    // Directory, while Hidden|System alone leaves nothing, so Normal is written
                    // instead.
                    FileAttributes after = before & ~(FileAttributes.Hidden | FileAttributes.System);
                    // Items that are already visible are not counted.
                    if (after == before) continue;
                    File.SetAttributes(path, after == 0 ? FileAttributes.Normal : after);
                    fixedCount++;
                }
                catch (Exception) { }
            }
            return fixedCount;
        }

        /// <summary>فقط نمایان کردن پوشه‌ها و فایل‌های مخفی‌شده، بدون قرنطینه</summary>
        public static int RevealHidden(string letter)
        {
            string root = letter.TrimEnd('\\') + @"\";
            UsbScanResult r = new UsbScanResult { Drive = letter.TrimEnd('\\'), Time = DateTime.Now, Trigger = "reveal" };
            FillSpecs(r, root);
            // A single full-depth walk with a ten-minute deadline; its findings are ignored and
            // nothing is quarantined.
            ScanState s = new ScanState { Result = r, Deadline = DateTime.Now.AddMinutes(10), Limit = MaxDepth };
            Walk(new DirectoryInfo(root), 0, false, s);
            // An empty findings list means no candidate is protected.
            r.HiddenRestored = Reveal(s.HiddenCandidates, new List<UsbFinding>());
            r.Cleaned = true;
            // Logged with trigger "reveal", which Report describes as reveal only.
            WriteLog(r);
            return r.HiddenRestored;
        }

        #endregion

        #region آنتی‌ویروس ویندوز

        static string DefenderExe()
        {
            try
            {
                // Looks under ProgramData first, using C:\ProgramData when the variable is
                // missing.
                string platform = Path.Combine(Environment.GetEnvironmentVariable("ProgramData") ?? @"C:\ProgramData", @"Microsoft\Windows Defender\Platform");
                if (Directory.Exists(platform))
                {
                    // Takes the subfolder whose name sorts last as text and that contains
                    // MpCmdRun.exe.
                    string best = Directory.GetDirectories(platform).OrderByDescending(d => d, StringComparer.OrdinalIgnoreCase).Select(d => Path.Combine(d, "MpCmdRun.exe")).FirstOrDefault(File.Exists);
                    if (best != null) return best;
                }
                // ProgramW6432 points to the 64-bit Program Files even from a 32-bit process; it
                // is used whenever set.
                string program = Path.Combine(Environment.GetEnvironmentVariable("ProgramW6432") ?? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Windows Defender\MpCmdRun.exe");
                // Null means no Defender command-line tool was found.
                return File.Exists(program) ? program : null;
            }
            catch (Exception) { return null; }
        }

        static void RunDefender(string root, UsbScanResult r, DateTime started)
        {
            string exe = DefenderExe();
            if (exe == null) { r.DefenderState = "آنتی‌ویروس ویندوز روی این کامپیوتر پیدا نشد (اگر آنتی‌ویروس دیگری نصب است، آن خودش فلش را می‌بیند)"; return; }
            try
            {
                // The root is normalised to end with a single backslash, for example "E:\".
                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(exe, "-Scan -ScanType 3 -File " + root.TrimEnd('\\') + @"\");
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                info.RedirectStandardOutput = true;
                info.RedirectStandardError = true;
                using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(info))
                {
                    // Output and error are redirected and drained asynchronously by empty
                    // handlers, so a full pipe buffer cannot stall the child while this thread
                    // waits.
                    p.OutputDataReceived += (o, e) => { };
                    p.ErrorDataReceived += (o, e) => { };
                    p.BeginOutputReadLine();
                    p.BeginErrorReadLine();
                    // Waits at most 30 minutes; on timeout the process is killed and the result is
                    // marked Partial.
                    if (!p.WaitForExit(30 * 60 * 1000))
                    {
                        try { p.Kill(); } catch (Exception) { }
                        r.Partial = true;
                        r.DefenderState = "اسکن عمیق آنتی‌ویروس ویندوز بیش از ۳۰ دقیقه طول کشید و متوقف شد";
                    }
                    else if (p.ExitCode == 0) { r.DefenderDone = true; r.DefenderState = "اسکن عمیق آنتی‌ویروس ویندوز انجام شد"; }
                    else r.DefenderState = "اسکن عمیق آنتی‌ویروس ویندوز کامل نشد (کد " + p.ExitCode + ")";
                }
                // Detections are read even after a timeout or a non-zero exit. Null means they
                // could not be read; an empty list means none were found.
                List<string> hits = DefenderDetections(root, started);
                if (hits != null)
                {
                    r.DefenderThreats.AddRange(hits);
                    // Any detection on this drive counts as a finished deep scan, even when the
                    // exit code was not zero.
                    if (hits.Count > 0 && !r.DefenderDone) { r.DefenderDone = true; r.DefenderState = "اسکن عمیق آنتی‌ویروس ویندوز انجام شد"; }
                }
                else if (r.DefenderDone) r.DefenderState += " (فهرست تهدیدها خوانده نشد)";
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "اسکن آنتی‌ویروس ویندوز روی فلش"); r.DefenderState = "اسکن عمیق آنتی‌ویروس ویندوز اجرا نشد"; }
        }
        /// <summary>تهدیدهایی که آنتی‌ویروس ویندوز همین حالا گزارش کرده و در مسیر فلش هستند</summary>
        static List<string> DefenderDetections(string root, DateTime started)
        {
            try
            {
                List<string> found = new List<string>();
                // Drive prefix such as "E:", searched for inside each detection's resource
                // strings.
                string prefix = root.Substring(0, 2);
                // Connects to the local Defender WMI namespace; where that namespace is absent the
                // connection throws and the method returns null.
                ManagementScope scope = new ManagementScope(@"\\.\root\Microsoft\Windows\Defender");
                scope.Connect();
                using (ManagementObjectSearcher s = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT ThreatID, InitialDetectionTime, Resources FROM MSFT_MpThreatDetection")))
                    foreach (ManagementObject d in s.Get())
                    {
                        DateTime when = ManagementDateTimeConverter.ToDateTime(Convert.ToString(d["InitialDetectionTime"]));
                        string[] res = d["Resources"] as string[];
                        // Skips detections without resources and those older than five seconds
                        // before the scan started.
                        if (res == null || when < started.AddSeconds(-5)) continue;
                        if (!res.Any(x => x != null && x.IndexOf(prefix, StringComparison.OrdinalIgnoreCase) >= 0)) continue;
                        string threat = Convert.ToString(d["ThreatID"]);
                        string name = threat;
                        try
                        {
                            // On failure, or when no row comes back, the displayed name stays the
                            // ThreatID.
                            using (ManagementObjectSearcher t = new ManagementObjectSearcher(scope, new ObjectQuery("SELECT ThreatName FROM MSFT_MpThreat WHERE ThreatID = " + threat)))
                                foreach (ManagementObject o in t.Get()) name = Convert.ToString(o["ThreatName"]);
                        }
                        catch (Exception) { }
                        string where = res.FirstOrDefault(x => x != null && x.IndexOf(prefix, StringComparison.OrdinalIgnoreCase) >= 0) ?? "";
                        // The text after the first underscore of the matching resource is appended
                        // as the location.
                        int colon = where.IndexOf("_", StringComparison.Ordinal);
                        found.Add(name + (colon >= 0 ? " — " + where.Substring(colon + 1) : ""));
                    }
                return found;
            }
            catch (Exception) { return null; }
        }
        #endregion

        #region متن

        public static string Fa(long n) { return ToPersianDigits(n.ToString(CultureInfo.InvariantCulture)); }
        public static string ToPersianDigits(string text)
        {
            StringBuilder sb = new StringBuilder(text.Length);
            // Only ASCII 0 to 9 are mapped, to U+06F0 through U+06F9, so Fa(42) gives "۴۲"; every
            // other character passes through unchanged.
            foreach (char c in text) sb.Append(c >= '0' && c <= '9' ? (char)(0x06F0 + (c - '0')) : c);
            return sb.ToString();
        }
        /// <summary>یک خط برای نوتیفیکیشن و تیتر فرم فلش</summary>
        public static string Summary(UsbScanResult r, bool full)
        {
            // An error replaces the whole summary.
            if (r.Error.Length > 0) return r.Error;
            List<string> parts = new List<string>();
            if (r.Findings.Count > 0)
            {
                int q = r.Quarantined;
                // For example, 3 findings with 2 quarantined mention both counts. When cleaning
                // ran but nothing was quarantined, a "not quarantined" note is added instead.
                parts.Add(Fa(r.Findings.Count) + " مورد مشکوک پیدا شد" + (q > 0 ? " و " + Fa(q) + " مورد به قرنطینه رفت" : r.Cleaned ? " (قرنطینه نشد)" : ""));
            }
            if (r.DefenderThreats.Count > 0) parts.Add(Fa(r.DefenderThreats.Count) + " تهدید را آنتی‌ویروس ویندوز گرفت");
            if (r.HiddenRestored > 0) parts.Add(Fa(r.HiddenRestored) + " پوشه یا فایل مخفی‌شده نمایان شد");
            // The "no problem" text appears only when nothing was found; it is marked incomplete
            // when the scan was Partial.
            if (parts.Count == 0) parts.Add("مشکلی پیدا نشد" + (r.Partial ? " (بررسی ناقص ماند)" : ""));
            // Defender's state is added in full mode, or in short mode when the deep scan did not
            // finish.
            if (r.DefenderState.Length > 0 && (full || !r.DefenderDone)) parts.Add(r.DefenderState);
            return string.Join("؛ ", parts);
        }

        public static string Report(UsbScanResult r)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("زمان بررسی: " + r.Time.ToString("yyyy/MM/dd HH:mm:ss") + (r.DurationSeconds > 0 ? "   (مدت: " + r.DurationSeconds + " ثانیه)" : ""));
            // Any trigger other than "manual" or "reveal", such as "auto", is shown as automatic
            // on plug-in.
            sb.AppendLine("نوع بررسی: " + (r.Trigger == "manual" ? "دستی از فرم محافظ فلش" : r.Trigger == "reveal" ? "فقط نمایان کردن مخفی‌ها" : "خودکار با وصل شدن فلش"));
            sb.AppendLine("درایو: " + r.Drive + (r.Label.Length > 0 ? "   نام: " + r.Label : ""));
            if (r.Model.Length > 0) sb.AppendLine("مدل دستگاه: " + r.Model);
            if (r.DeviceSerial.Length > 0) sb.AppendLine("سریال دستگاه: " + r.DeviceSerial);
            if (r.VolumeSerial.Length > 0) sb.AppendLine("سریال پارتیشن: " + r.VolumeSerial);
            if (r.Size > 0) sb.AppendLine("حجم: " + SizeText(r.Size) + "   خالی: " + SizeText(r.Free) + "   فایل‌سیستم: " + r.Format);
            sb.AppendLine("تعداد فایل و پوشه‌ی بررسی‌شده: " + r.Entries);
            sb.AppendLine("نتیجه: " + Summary(r, true));
            if (r.Findings.Count > 0)
            {
                sb.AppendLine(); sb.AppendLine("موارد پیدا شده (" + r.Findings.Count + "):");
                foreach (UsbFinding f in r.Findings) sb.AppendLine("  • " + f.Path + Environment.NewLine + "     " + f.Reason + (f.QuarantineId.Length > 0 ? " ← به قرنطینه رفت" : f.Error.Length > 0 ? " ← قرنطینه نشد: " + f.Error : " ← دست نخورد"));
            }
            if (r.DefenderThreats.Count > 0)
            {
                sb.AppendLine(); sb.AppendLine("تهدیدهای آنتی‌ویروس ویندوز (" + r.DefenderThreats.Count + "):");
                foreach (string t in r.DefenderThreats) sb.AppendLine("  • " + t);
            }
            // Digits are converted everywhere except on lines that carry paths or identifiers.
            return ToPersianDigitsOutsidePaths(sb.ToString());
        }
        static string ToPersianDigitsOutsidePaths(string text)
        {
            // Finding and threat bullets, serial lines, the model line and the drive line keep
            // ASCII digits; the indented reason lines under each finding are converted.
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            for (int i = 0; i < lines.Length; i++)
                if (!lines[i].StartsWith("  •", StringComparison.Ordinal) && !lines[i].StartsWith("سریال", StringComparison.Ordinal) && !lines[i].StartsWith("مدل", StringComparison.Ordinal) && !lines[i].StartsWith("درایو", StringComparison.Ordinal)) lines[i] = ToPersianDigits(lines[i]);
            return string.Join(Environment.NewLine, lines);
        }
        #endregion

        #region نگه‌دار

        /// <summary>
        /// Null until Run installs the WinForms context, so OnUi does nothing before then.
        /// </summary>
        static SynchronizationContext ui;
        /// <summary>
        /// Tray icon created in Run; Notify and Quiet check it for null.
        /// </summary>
        static NotifyIcon tray;
        /// <summary>فرم نتایج که هم‌زمان باز است — پس از هر بررسی تازه می‌شود</summary>
        static frmUsbGuard window;
        /// <summary>
        /// Set once the message loop ends; volatile so the poll and scan threads see it and leave
        /// their loops.
        /// </summary>
        static volatile bool closing;

        static void OnUi(Action action)
        {
            if (ui == null) return;
            // Post queues the action on the UI thread without waiting; exceptions are logged there
            // instead of being lost.
            ui.Post(_ => { try { action(); } catch (Exception ex) { clsErrorLog.Write(ex, "رابط محافظ فلش"); } }, null);
        }
        /// <summary>آیکون سینی عوض می‌شود و پیام نشان داده می‌شود؛ با بستن پیام آیکون به حالت عادی برمی‌گردد</summary>
        static void Notify(GuardState state, string title, string text, int seconds)
        {
            // The icon shows the state while the toast is up. Closing the toast resets it to
            // Normal, and clicking the toast opens the results window.
            OnUi(delegate
            {
                if (tray != null) tray.Icon = UsbGuardIcon.Get(state, 32);
                UsbGuardToast.Display(state, title, text, seconds, OpenWindow, () => { if (tray != null) tray.Icon = UsbGuardIcon.Get(GuardState.Normal, 32); });
            });
        }
        /// <summary>
        /// Sets the icon and dismisses any toast without showing a new one.
        /// </summary>
        static void Quiet(GuardState state)
        {
            OnUi(delegate { if (tray != null) tray.Icon = UsbGuardIcon.Get(state, 32); UsbGuardToast.Dismiss(); });
        }
        /// <summary>اگر فرم باز است جلو آورده می‌شود، وگرنه ساخته و نمایش داده می‌شود</summary>
        static void OpenWindow()
        {
            try
            {
                // An open window that has not been disposed is reused and restored from minimised.
                if (window != null && !window.IsDisposed) { if (window.WindowState == FormWindowState.Minimized) window.WindowState = FormWindowState.Normal; window.Activate(); return; }
                window = new frmUsbGuard(true) { StartPosition = FormStartPosition.CenterScreen, ShowInTaskbar = true };
                // Clearing the field on close lets the next call build a fresh window.
                window.FormClosed += (s, e) => { window = null; };
                window.Show();
                window.Activate();
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "باز کردن فرم محافظ فلش"); }
        }

        /// <summary>اجرای نگه‌دار در پس‌زمینه با آیکون سینی · کدهای برگشت: 0 تکراری یا پایان · 2 خاموش شده</summary>
        public static int Run()
        {
            using (IDisposable once = clsUserLock.Take(MutexName))
            {
                // Another guard already holds the lock. This one keeps it until the using block
                // ends.
                if (once == null) return 0;
                // Started while disabled: returns 2 straight away, and the lock is released as the
                // using block ends.
                if (!Enabled) return 2;
                // Housekeeping on every guard start: the log is trimmed and the Explorer policy is
                // re-applied to match the settings.
                TrimLog();
                ApplyAutorunPolicy();
                // Installs a WinForms context on this thread, so OnUi calls from the worker
                // threads run on the loop started below.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                ui = SynchronizationContext.Current;
                using (tray = new NotifyIcon())
                using (ContextMenuStrip menu = new ContextMenuStrip { RightToLeft = RightToLeft.Yes })
                {
                    menu.Items.Add("باز کردن محافظ فلش (لاگ بررسی‌ها و قرنطینه)").Click += (s, e) => OpenWindow();
                    // Clearing seen makes PollLoop treat every connected drive as new on its next
                    // pass, within about a second.
                    menu.Items.Add("اسکن دوباره‌ی فلش‌های وصل‌شده").Click += (s, e) => { lock (seen) seen.Clear(); };
                    menu.Items.Add(new ToolStripSeparator());
                    // Turns the guard off, which clears the flag, removes the Run entry and
                    // restores the policy, then ends the message loop.
                    menu.Items.Add("خاموش کردن محافظ فلش").Click += (s, e) => { Configure(false); Application.ExitThread(); };
                    tray.ContextMenuStrip = menu;
                    tray.Text = "محافظ فلش آی حساب";
                    tray.Icon = UsbGuardIcon.Get(GuardState.Normal, 32);
                    tray.DoubleClick += (s, e) => OpenWindow();
                    tray.Visible = true;
                    // The poll thread finds drives and the scan thread works through the queue;
                    // both are background threads, so neither keeps the process alive.
                    Thread poll = new Thread(PollLoop) { IsBackground = true, Name = "UsbGuardPoll" };
                    Thread scan = new Thread(ScanLoop) { IsBackground = true, Name = "UsbGuardScan" };
                    // STA apartment for the thread that creates the shell COM object in
                    // LinkReason.
                    scan.SetApartmentState(ApartmentState.STA);
                    poll.Start();
                    scan.Start();
                    // Every four seconds the timer rereads the registry flag and ends the loop
                    // once the guard has been switched off, from this or any other process.
                    using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 4000 })
                    { t.Tick += (s, e) => { if (!Enabled) Application.ExitThread(); }; t.Start(); Application.Run(); }
                    // Once the loop returns, closing stops both worker loops and the icon is
                    // hidden before it is disposed.
                    closing = true;
                    tray.Visible = false;
                }
            }
            return 0;
        }

        /// <summary>
        /// Drive letters waiting to be scanned; PollLoop fills the queue and ScanLoop drains it,
        /// both under its lock.
        /// </summary>
        static readonly Queue<string> pending = new Queue<string>();
        /// <summary>
        /// Last signature seen for each present drive letter; letters that disappear are dropped,
        /// so re-plugging a drive scans it again.
        /// </summary>
        static readonly Dictionary<string, string> seen = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static void PollLoop()
        {
            while (!closing)
            {
                try
                {
                    List<UsbDriveRow> now = Drives();
                    lock (seen)
                    {
                        // Forgets letters missing from this listing.
                        foreach (string gone in seen.Keys.Where(k => !now.Any(d => d.Letter.Equals(k, StringComparison.OrdinalIgnoreCase))).ToList()) seen.Remove(gone);
                        foreach (UsbDriveRow d in now)
                        {
                            // The signature is serial, label, size and format. Relabelling or
                            // reformatting changes it and queues a rescan; free space is not part
                            // of it, so copying files onto a plugged drive does not.
                            string sig = d.VolumeSerial + "|" + d.Label + "|" + d.Size + "|" + d.Format;
                            string old;
                            if (seen.TryGetValue(d.Letter, out old) && old == sig) continue;
                            seen[d.Letter] = sig;
                            // A letter that is already waiting is not queued twice.
                            lock (pending) { if (!pending.Contains(d.Letter)) pending.Enqueue(d.Letter); }
                        }
                    }
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "فهرست درایوهای محافظ فلش"); }
                // Polls once a second.
                Thread.Sleep(1000);
            }
        }
        static void ScanLoop()
        {
            while (!closing)
            {
                string letter = null;
                lock (pending) { if (pending.Count > 0) letter = pending.Dequeue(); }
                // Waits 400 ms when the queue is empty.
                if (letter == null) { Thread.Sleep(400); continue; }
                try
                {
                    // Re-lists drives, so a drive removed while queued is skipped.
                    UsbDriveRow d = Drives().FirstOrDefault(x => x.Letter.Equals(letter, StringComparison.OrdinalIgnoreCase));
                    if (d == null) continue;
                    string name = DeviceName(d.Model, d.Label, letter);
                    Notify(GuardState.Scanning, "در حال اسکن: " + name, "تا پایان بررسی، فایل‌ها و میان‌برهای فلش را باز نکنید.", 0);
                    // Scans with cleaning on and trigger "auto"; the delegate shows interim
                    // results while Defender is still running.
                    UsbScanResult r = ScanDrive(letter, true, "auto", delegate (UsbScanResult quick)
                    {
                        Notify(quick.Infected ? GuardState.Alert : GuardState.Normal, quick.Infected ? "آلوده بود: " + name : "بررسی سریع انجام شد: " + name, Summary(quick, false) + Environment.NewLine + "اسکن عمیق آنتی‌ویروس ادامه دارد…", 0);
                    });
                    // Priority is error, then infected, then hidden items restored, then clean
                    // (only when NotifyClean is on); otherwise only the icon is reset. More
                    // important messages stay on screen longer.
                    if (r.Error.Length > 0) Notify(GuardState.Normal, "بررسی انجام نشد: " + name, r.Error, 12);
                    else if (r.Infected) Notify(GuardState.Alert, "آلوده بود: " + name, Summary(r, false) + Environment.NewLine + "برای دیدن جزئیات کلیک کنید.", 45);
                    else if (r.HiddenRestored > 0) Notify(GuardState.Normal, "بررسی شد: " + name, Summary(r, false), 20);
                    else if (NotifyClean) Notify(GuardState.Normal, "سالم است: " + name, Summary(r, false), 8);
                    else Quiet(GuardState.Normal);
                    // Refreshes an open results window after every scan.
                    OnUi(delegate { if (window != null && !window.IsDisposed) window.RefreshFromGuard(); });
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "بررسی فلش " + letter); Quiet(GuardState.Normal); }
            }
        }
        #endregion

        // نام‌هایی که خود ویندوز یا سیستم‌ها روی فلش‌های معمول می‌گذارند
        static readonly HashSet<string> OsNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "System Volume Information", "$RECYCLE.BIN", "RECYCLER", "RECYCLED", "desktop.ini", "Thumbs.db", "autorun.inf", ".Trashes", ".Spotlight-V100", ".fseventsd", ".DS_Store", "FOUND.000" };
        /// <summary>
        /// Root folders that Walk neither enters nor reveals.
        /// </summary>
        static readonly HashSet<string> SkipDirs = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "System Volume Information", "$RECYCLE.BIN" };
        /// <summary>
        /// Executable extensions, reported inside a suspect recycle-bin folder, or at the root when
        /// hidden, system, or named like a hidden root folder.
        /// </summary>
        static readonly HashSet<string> RunExt = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".exe", ".vbs", ".js", ".bat", ".cmd", ".com" };
        /// <summary>
        /// Extensions reported at depth 0 or 1 anywhere on the drive, and at any depth inside a
        /// suspect folder.
        /// </summary>
        static readonly HashSet<string> RiskyExt = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { ".scr", ".pif", ".vbe", ".hta", ".wsf", ".jse", ".cpl" };
        /// <summary>برنامه‌هایی که میان‌بر فلش نباید اجرا کند</summary>
        static readonly HashSet<string> Interpreters = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "cmd.exe", "wscript.exe", "cscript.exe", "powershell.exe", "pwsh.exe", "mshta.exe", "rundll32.exe", "regsvr32.exe", "forfiles.exe", "conhost.exe" };
        /// <summary>سند یا عکس که پسوند اجرایی پشت آن پنهان شده (ایمنی.pdf.exe)</summary>
        static readonly Regex DoubleExtension = new Regex(@"\.(doc|docx|xls|xlsx|ppt|pptx|pdf|jpg|jpeg|png|gif|bmp|txt|rtf|mp3|mp4|avi|zip|rar|7z|html?)\s*\.(exe|scr|com|bat|cmd|vbs|vbe|js|jse|pif|hta|lnk)$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        /// <summary>سطری در autorun.inf که برنامه‌ای را اجرا می‌کند</summary>
        static readonly Regex AutorunActive = new Regex(@"^\s*(open|shellexecute|shell\\[^=\r\n]*|action)\s*=", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);
    }
}
