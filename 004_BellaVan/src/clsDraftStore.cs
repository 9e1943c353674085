using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace BellaVan
{
    /// <summary>
    /// File-based storage for open-but-unsaved invoices.
    ///
    /// Every open tab of an invoice page keeps its current content ("draft") in its
    /// own file. The working copy on disk is always the tab content itself, so after
    /// a crash, freeze or blue-screen every unsaved tab can be put back exactly as it
    /// was, including edits that were not saved yet.
    ///
    /// Design notes:
    /// * write-to-temp + flush + atomic replace, never a truncate-then-write;
    /// * saving happens on a worker thread, so a caller never waits for the disk;
    /// * all I/O is serialized behind one lock, a save and a delete can never
    ///   interleave and resurrect a deleted draft;
    /// * each running copy of the program owns a lock file of its own, that is how
    ///   a second copy tells a live draft from an orphan and never cleans or lists
    ///   one of the first copy's own drafts;
    /// * a checksum rejects anything a crash or a full disk left half written.
    /// </summary>
    internal static class clsDraftStore
    {
        /// <summary>
        /// File layout is this header, the 64 uppercase hex digits of the body's SHA-256, a CRLF,
        /// then the XML body; TryRead rejects anything else.
        /// </summary>
        private const string Header = "IHDRAFT1 ";
        public const string Extension = ".draft";
        private const string SavingExtension = ".saving";

        /// <summary>
        /// Lock order is always ioLock first, then queueLock; WriteAsync takes queueLock alone.
        /// Keeping that order in every method prevents a deadlock between callers and the worker.
        /// </summary>
        static readonly object ioLock = new object();
        static readonly object queueLock = new object();
        static readonly Dictionary<string, byte[]> queue = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Read and written only under queueLock, so at most one worker is queued at a time.
        /// </summary>
        static bool workerRunning;

        static string session;
        static FileStream sessionLock;

        /// <summary>
        /// This program instance. Every draft file is written with it and an
        /// orphan is recovered only when its session no longer owns one of the
        /// lock files, so drafts of another open copy are never touched.
        /// </summary>
        public static string Session
        {
            get          { EnsureSession(); return session; }
        }

        /// <summary>Base directory of all drafts.</summary>
        public static string Root
        {
            get
            {
                string b = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(b))
                    b = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                return Path.Combine(Path.Combine(b, "IHesab"), "Drafts");
            }
        }

        static string SessionsDir { get { return Path.Combine(Root, "sessions"); } }

        /// <summary>Directory of the drafts of one SQL server + database + user.</summary>
        public static string ScopeDir(string server, string database, int userId)
        {
            string key = (server ?? "").Trim().ToLowerInvariant() + "|" + (database ?? "").Trim().ToLowerInvariant()
                         + "|" + userId.ToString(CultureInfo.InvariantCulture);
            string hash;
            using (SHA1 sha = SHA1.Create())
                hash = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(key))).Replace("-", "").Substring(0, 10).ToLowerInvariant();
            StringBuilder safe = new StringBuilder();
            string db = database ?? "db";
            for (int i = 0; i < db.Length; i++)
                safe.Append(char.IsLetterOrDigit(db[i]) || db[i] == '_' || db[i] == '-' ? db[i] : '_');
            // The readable part is cut at 40 characters; the hash keeps databases with the same
            // prefix apart. Example: "My Db!" becomes "My_Db_". A null database shows as "db" here
            // but hashes as "".
            string d = safe.Length > 40 ? safe.ToString(0, 40) : safe.ToString();
            return Path.Combine(Root, d + "-u" + userId.ToString(CultureInfo.InvariantCulture) + "-" + hash);
        }

        /// <summary>Every form gets its own draft file, page names repeat between tabs.</summary>
        public static string NewId() { return Guid.NewGuid().ToString("N"); }

        public static string PathOf(string dir, string id) { return Path.Combine(dir, id + Extension); }

        /// <summary>
        /// Create this instance's own lock file on first use. It carries a fresh id,
        /// so a stale file from an earlier run can never be matched by accident.
        /// </summary>
        static void EnsureSession()
        {
            if (session != null) return;
            lock (ioLock)
            {
                if (session != null) return;
                string id = NewId();
                try
                {
                    Directory.CreateDirectory(SessionsDir);
                    // FileShare.None makes the open handle the liveness signal. With DeleteOnClose
                    // the OS removes the file when the handle closes, including on a killed
                    // process. A power loss or blue screen leaves it behind for CleanSessions.
                    sessionLock = new FileStream(Path.Combine(SessionsDir, id + ".lock"), FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, 64, FileOptions.DeleteOnClose);
                    byte[] b = Encoding.UTF8.GetBytes(Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture)
                                                      + " " + Environment.MachineName
                                                      + " " + DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
                    sessionLock.Write(b, 0, b.Length);
                    // IsAlive checks only that the file exists and is held open. The text written
                    // here is for people inspecting the directory.
                    sessionLock.Flush(true);
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "DraftStore.Session"); }
                session = id;
            }
        }

        /// <summary>
        /// Remove lock files of instances that already exited (crash, kill, blue screen)
        /// so a long running server does not accumulate one file per start for months.
        /// </summary>
        public static void CleanSessions()
        {
            try
            {
                if (!Directory.Exists(SessionsDir)) return;
                foreach (string f in Directory.GetFiles(SessionsDir, "*.lock"))
                {
                    string id = Path.GetFileNameWithoutExtension(f);
                    // IsAlive deletes any lock file that no process holds open.
                    if (id != session) IsAlive(id); // tries to delete a stale one
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "DraftStore.CleanSessions"); }
        }

        /// <summary>
        /// A session is alive while its lock file exists and cannot be deleted.
        /// The owner opens it with <see cref="FileOptions.DeleteOnClose"/>, so the
        /// file disappears together with its last handle. An exclusive probe
        /// open tells the two cases apart: it fails while somebody still has the file.
        /// </summary>
        public static bool IsAlive(string sessionId)
        {
            if (string.IsNullOrEmpty(sessionId)) return false;
            if (sessionId == Session) return true;
            string f = Path.Combine(SessionsDir, sessionId + ".lock");
            if (!File.Exists(f)) return false;
            try
            {
                // The open fails with a sharing violation (IOException) while the owner still
                // holds the file.
                using (FileStream s = new FileStream(f, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
                // the owner has already let go, remove the leftover marker
                try { File.Delete(f); } catch { }
                return false;
            }
            catch (FileNotFoundException) { return false; }
            catch (DirectoryNotFoundException) { return false; }
            catch (IOException) { return true; }           // still locked by an open handle
            catch (UnauthorizedAccessException) { return true; }
        }

        static byte[] Encode(DraftData d)
        {
            string body = d.ToXml();
            return Encoding.UTF8.GetBytes(Header + Hash(body) + "\r\n" + body);
        }

        static string Hash(string text)
        {
            using (SHA256 sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "");
        }

        /// <summary>
        /// Queue a snapshot for the background writer. A newer snapshot of the same
        /// file replaces the unsent one, a wave of typing writes one file instead of
        /// every character, the caller never waits for the disk.
        /// </summary>
        public static void WriteAsync(DraftData d)
        {
            byte[] data = Encode(d);
            lock (queueLock)
            {
                // Paths compare case-insensitively, matching Windows, so two spellings of one file
                // share a queue slot.
                queue[d.Path] = data;                 // a new snapshot replaces the unsent one
                // A worker clears this flag under the same lock when it finds the queue empty. A
                // snapshot added after that point starts a new worker and is never stranded.
                if (workerRunning) return;
                workerRunning = true;
            }
            ThreadPool.QueueUserWorkItem(Worker);
        }

        /// <summary>Write and wait.</summary>
        public static void WriteNow(DraftData d)
        {
            byte[] data = Encode(d);
            lock (ioLock)
            {
                // The queued entry is dropped inside ioLock, so the worker cannot write the older
                // snapshot over this one afterwards.
                lock (queueLock) queue.Remove(d.Path);   // the caller's snapshot is newer than any queued one
                WriteFile(d.Path, data);
            }
        }

        static void Worker(object _)
        {
            while (true)
            {
                // ioLock is held from dequeue to finished write. A Delete therefore runs either
                // before the snapshot is taken or after it is on disk, never in between.
                lock (ioLock)
                {
                    string path; byte[] data;
                    lock (queueLock)
                    {
                        if (queue.Count == 0) { workerRunning = false; break; }
                        KeyValuePair<string, byte[]> first = queue.First();
                        path = first.Key; data = first.Value;
                        queue.Remove(path);
                    }
                    WriteFile(path, data);
                }
            }
        }

        /// <summary>
        /// Durable write: temp file → flush to disk → atomic replace. A crash at any
        /// moment leaves either the old draft or the complete new one, never a torn file.
        /// </summary>
        static void WriteFile(string path, byte[] data)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // The temp file sits beside the target on the same volume, so Move and Replace are
                // renames. FileMode.Create truncates a temp file left by an earlier crash.
                string tmp = path + ".tmp";
                using (FileStream s = new FileStream(tmp, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough))
                {
                    s.Write(data, 0, data.Length);
                    s.Flush(true);
                }
                // File.Replace needs an existing destination, so the first write is a plain move.
                if (!File.Exists(path)) { File.Move(tmp, path); return; }
                // The previous content becomes .bak, which Read falls back to.
                try { File.Replace(tmp, path, path + ".bak", true); }
                catch (IOException)
                {
                    // cross volume or locked destination, make sure the danger window
                    // is just two file operations, never "not existing at all"
                    File.Copy(path, path + ".bak", true);
                    File.Copy(tmp, path, true);
                    File.Delete(tmp);
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "DraftStore.Write"); }
        }

        /// <summary>
        /// Delete removes the file BEFORE releasing the I/O lock, so a snapshot that
        /// was being written at that moment can not come back after the caller decided
        /// to delete it.
        /// </summary>
        public static void Delete(string path)
        {
            if (string.IsNullOrEmpty(path)) return;
            lock (ioLock)
            {
                lock (queueLock) queue.Remove(path);
                // The sidecar files go too; a surviving .bak would let Read bring the draft back.
                string[] files = new string[] { path, path + ".bak", path + ".tmp",
                                                SavingPath(path) };
                foreach (string f in files)
                {
                    try { if (File.Exists(f)) File.Delete(f); }
                    catch (Exception ex) { clsErrorLog.Write(ex, "DraftStore.Delete"); }
                }
            }
        }

        /// <summary>
        /// Requires a path ending in Extension, otherwise Substring throws. Example: "a1.draft"
        /// becomes "a1.saving".
        /// </summary>
        static string SavingPath(string path) { return path.Substring(0, path.Length - Extension.Length) + SavingExtension; }

        /// <summary>
        /// Marks a draft whose invoice is being saved right now. Only recovery reads
        /// the marker: a crash during the write means the outcome is unknown. It is
        /// on disk before the save starts and gone after the save returns normally,
        /// write-through, so no crash can land between the two and lose it.
        /// </summary>
        public static void MarkSaving(string path, bool saving)
        {
            if (string.IsNullOrEmpty(path)) return;
            string marker = SavingPath(path);
            lock (ioLock)
            {
                try
                {
                    if (saving)
                    {
                        // Only the marker's existence is read back; the tick value is
                        // informational.
                        byte[] b = Encoding.ASCII.GetBytes(DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture));
                        using (FileStream s = new FileStream(marker, FileMode.Create, FileAccess.Write, FileShare.None, 64, FileOptions.WriteThrough))
                        {
                            s.Write(b, 0, b.Length);
                            s.Flush(true);
                        }
                    }
                    else if (File.Exists(marker))
                        File.Delete(marker);
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "DraftStore.MarkSaving"); }
            }
        }

        /// <summary>Read a draft back. The .bak copy is used only when the main file is damaged.</summary>
        public static DraftData Read(string path)
        {
            DraftData d = TryRead(path) ?? TryRead(path + ".bak");
            if (d != null)
            {
                // Path is set to the main file even when the content came from .bak, so later
                // writes and deletes target the main file.
                d.Path = path;
                d.Saving = File.Exists(SavingPath(path));
            }
            return d;
        }

        static DraftData TryRead(string path)
        {
            try
            {
                if (!File.Exists(path)) return null;
                string text = Encoding.UTF8.GetString(File.ReadAllBytes(path));
                if (!text.StartsWith(Header, StringComparison.Ordinal)) return null;
                int nl = text.IndexOf("\r\n", StringComparison.Ordinal);
                if (nl < 0) return null;
                string hash = text.Substring(Header.Length, nl - Header.Length);
                string body = text.Substring(nl + 2);
                // Case-insensitive because Hash emits uppercase hex. The body may itself contain
                // CRLF; the hash never does.
                if (!string.Equals(hash, Hash(body), StringComparison.OrdinalIgnoreCase)) return null;
                return DraftData.FromXml(body);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "DraftStore.Read " + path); return null; }
        }

        /// <summary>
        /// Every draft of this scope whose writer instance no longer owns its lock.
        /// These belong to an earlier run that ended without cleaning up. Drafts older
        /// than the given age are deleted. Damaged files are renamed so one bad draft
        /// can never block the check again.
        /// </summary>
        public static List<DraftData> Orphans(string dir, TimeSpan maxAge)
        {
            List<DraftData> list = new List<DraftData>();
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) return list;
            // Each session's lock file is probed once per scan. A null session maps to "" and
            // counts as not alive.
            Dictionary<string, bool> alive = new Dictionary<string, bool>();
            string[] files;
            try { files = Directory.GetFiles(dir, "*" + Extension); }
            catch (Exception ex) { clsErrorLog.Write(ex, "DraftStore.Orphans"); return list; }
            foreach (string f in files)
            {
                DraftData d = Read(f);
                // Null means both the main file and its .bak failed to read.
                if (d == null)
                {
                    lock (ioLock)
                    {
                        // The ".bad" suffix no longer matches "*.draft", so the file is skipped
                        // from now on. The ticks keep repeated renames from colliding.
                        try { File.Move(f, f + "." + DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture) + ".bad"); } catch { }
                    }
                    continue;
                }
                bool a;
                if (!alive.TryGetValue(d.Session ?? "", out a)) { a = IsAlive(d.Session); alive[d.Session ?? ""] = a; }
                if (a) continue;                       // another running instance still owns it
                // Delete also removes the .bak, .tmp and .saving files of an expired draft.
                if (DateTime.UtcNow - d.UpdatedUtc > maxAge) { Delete(f); continue; }
                list.Add(d);
            }
            // Oldest first.
            return list.OrderBy(x => x.UpdatedUtc).ToList();
        }
    }
}
