/*
 * Keeps the phones paired with this computer in a JSON file, by default under the user's
 * application data folder, with each phone's secret and assistant code encrypted by DPAPI for the
 * current Windows user. clsMobileDevices reloads the whole file, changes it and writes it back on
 * every call inside one lock, so there is no in-memory cache to keep in sync. clsMobileAiCodes
 * issues a separate assistant code per phone and stores a fingerprint of the main code beside it.
 * Codes of removed phones go to a second encrypted file that a background thread drains.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BellaVan.Classes.Ai;

namespace BellaVan.Classes.Mobile
{
    /// <summary>
    /// گوشی‌های جفت‌شده با همین رایانه. هر گوشی یک رمز نمایه دارد و
    /// فقط به کتاب حسابی وصل می‌شود که با آن جفت شده.
    /// </summary>
    internal static class clsMobileDevices
    {
        /// <summary>برای آزمون — مسیر فایل دیگر.</summary>
        internal static string FileOverride;

        /// <summary>مسیر فایل گوشی‌ها.</summary>
        internal static string DevicesFilePath { get { return FilePath; } }

        /// <summary>
        /// FileOverride wins when set; the revoke-queue file is placed beside whatever path this
        /// returns, so overriding it moves both files.
        /// </summary>
        static string FilePath
        {
            get
            {
                if (!string.IsNullOrEmpty(FileOverride)) return FileOverride;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                    "IHesab", "mobile-devices.json");
            }
        }

        /// <summary>شناسه کتاب جاری — سرور و نام بانک.</summary>
        public static string CurrentBook()
        {
            // Builds the book key as server and catalog, lower-cased, e.g. DataSource
            // ".\SQLEXPRESS" and catalog "Acc1" give ".\sqlexpress/acc1"; an unset or unparsable
            // connection string gives "".
            try
            {
                string conn = clsPublic.strConnectionString;
                if (string.IsNullOrEmpty(conn)) return "";

                SqlConnectionStringBuilder b = new SqlConnectionStringBuilder(conn);
                return (b.DataSource + "/" + b.InitialCatalog).ToLowerInvariant();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>نام کتاب جاری.</summary>
        public static string CurrentBookTitle()
        {
            // Unlike CurrentBook, this returns the catalog name with its original casing and
            // without the server part.
            try
            {
                return new SqlConnectionStringBuilder(clsPublic.strConnectionString).InitialCatalog;
            }
            catch (Exception) { return ""; }
        }

        public static List<MobileDevice> All()
        {
            // Each call returns a fresh list read from disk, so callers may change it without
            // affecting stored data.
            lock (gate) return Load();
        }

        /// <summary>گوشی‌هایی که به کتاب جاری وصل‌اند.</summary>
        public static List<MobileDevice> ForCurrentBook()
        {
            string book = CurrentBook();
            // With no current book nothing matches, so devices stored with an empty Book are never
            // returned here.
            if (book.Length == 0) return new List<MobileDevice>();

            lock (gate) return Load().Where(d => d.Book == book).ToList();
        }

        public static MobileDevice Add(string name, short userId, string book)
        {
            // The name is trimmed and cut to 40 characters; Load later drops any device whose
            // secret is shorter than 32 bytes.
            MobileDevice device = new MobileDevice
            {
                Id = Guid.NewGuid().ToString("N"),
                Name = Clean(name, 40),
                UserId = userId,
                Book = book,
                Secret = MobileRelayCrypto.NewSecret(),
                CreatedAt = DateTime.Now,
            };
            if (device.Name.Length == 0) device.Name = "گوشی";

            // Load, append and Save happen under gate so a concurrent change in this process is
            // not overwritten.
            lock (gate)
            {
                List<MobileDevice> list = Load();
                list.Add(device);
                Save(list);
            }
            return device;
        }

        // گوشی حذف شود ← کد اختصاصی او هم باطل. وگرنه تا ابد کار می‌کند.
        public static void Remove(string id)
        {
            string revokeCode = "";
            lock (gate)
            {
                List<MobileDevice> list = Load();
                MobileDevice d = list.FirstOrDefault(x => x.Id == id);
                if (d != null)
                {
                    revokeCode = d.AiCode;
                    list.Remove(d);
                    Save(list);
                }
            }
            // The revoke is queued after gate is released, so this class's lock and
            // clsMobileAiCodes' lock are never held together.
            if (revokeCode.Length > 0) clsMobileAiCodes.QueueRevoke(revokeCode);
        }

        /// <summary>کد اختصاصی دستیار این گوشی و هدری که با آن گرفته شده.</summary>
        public static void SetAiCode(string id, string code, string owner)
        {
            lock (gate)
            {
                List<MobileDevice> list = Load();
                MobileDevice d = list.FirstOrDefault(x => x.Id == id);
                if (d == null) return;
                // Null values are stored as ""; Save omits aiCode entirely when it is empty, so
                // clearing the code removes it from the file.
                d.AiCode = code ?? "";
                d.AiOwner = owner ?? "";
                Save(list);
            }
        }

        /// <summary>آخرین ورود کاربر روی این گوشی.</summary>
        public static void NoteLogin(string id, short userId, string userName)
        {
            lock (gate)
            {
                List<MobileDevice> list = Load();
                MobileDevice d = list.FirstOrDefault(x => x.Id == id);
                if (d == null) return;
                // Both the device-level last user and the per-user entry are updated; the entry is
                // created on first login of that user.
                d.LastUserId = userId;
                d.LastUserName = Clean(userName, 100);
                d.LastLogin = DateTime.Now;

                MobileDeviceUser u = UserEntry(d, userId);
                u.Name = d.LastUserName;
                u.LastLogin = u.LastActive = DateTime.Now;

                Save(list);
            }
        }

        /// <summary>
        /// Returns the existing entry for userId or appends a new one to the device; the caller
        /// must Save for it to persist.
        /// </summary>
        static MobileDeviceUser UserEntry(MobileDevice d, short userId)
        {
            MobileDeviceUser u = d.Users.FirstOrDefault(x => x.Id == userId);
            if (u == null) { u = new MobileDeviceUser { Id = userId }; d.Users.Add(u); }
            return u;
        }

        /// <summary>فعالیت کاربر روی این گوشی بعد از ورود.</summary>
        public static void NoteActivity(string id, short userId, bool voice)
        {
            // Ids of zero or below are ignored here; Load also drops such user entries.
            if (userId <= 0) return;
            lock (gate)
            {
                List<MobileDevice> list = Load();
                MobileDevice d = list.FirstOrDefault(x => x.Id == id);
                if (d == null) return;
                MobileDeviceUser u = UserEntry(d, userId);
                DateTime now = DateTime.Now;
                // فعّالیت عادی حداکثر هر ۳۰ ثانیه یک‌بار ثبت می‌شود.
                if (!voice && u.LastActive.HasValue && (now - u.LastActive.Value).TotalSeconds < 30) return;
                u.LastActive = now;
                if (voice) u.LastVoice = now;
                Save(list);
            }
        }

        /// <summary>
        /// Overload that pairs a device without a user, stored as user 0.
        /// </summary>
        public static MobileDevice Add(string name, string book) { return Add(name, 0, book); }

        public static void Seen(string id)
        {
            lock (gate)
            {
                List<MobileDevice> list = Load();
                MobileDevice d = list.FirstOrDefault(x => x.Id == id);
                if (d == null) return;

                // تایمر هر چند ثانیه می‌زند — هر بار نوشتن روی دیسک بیهوده است.
                if (d.LastSeen.HasValue && (DateTime.Now - d.LastSeen.Value).TotalSeconds < 30) return;

                d.LastSeen = DateTime.Now;
                Save(list);
            }
        }

        /// <summary>متنی که ویندوز به‌عنوان QR نشان می‌دهد و گوشی می‌خواند.</summary>
        public static string PairingText(MobileDevice device, string serverUrl, string bookTitle,
                                         string enrollToken = null)
        {
            // The title is cut to 24 characters and its pipes become spaces, because pipes
            // separate the fields below.
            string title = Clean(bookTitle, 24).Replace("|", " ");
            // Fields in order: fixed tag, base64url secret, server URL trimmed with trailing
            // slashes removed ("host/" becomes "host"), device id, title, and an optional sixth
            // enroll token.
            string text = "IH1|" + MobileRelayCrypto.ToBase64Url(device.Secret) + "|"
                          + (serverUrl ?? "").Trim().TrimEnd('/') + "|"
                          + device.Id + "|" + title;
            return string.IsNullOrEmpty(enrollToken) ? text : text + "|" + enrollToken;
        }

        static DateTime? ReadTime(string text)
        {
            // Empty or unparsable text gives null; RoundtripKind keeps the Kind written by the "o"
            // format in Save.
            if (string.IsNullOrEmpty(text)) return null;
            DateTime dt;
            return DateTime.TryParse(text, CultureInfo.InvariantCulture,
                                     DateTimeStyles.RoundtripKind, out dt) ? dt : (DateTime?)null;
        }

        /// <summary>
        /// Null becomes "", then trimmed and cut to max, e.g. a 50-character name with max 40 keeps
        /// its first 40 characters.
        /// </summary>
        static string Clean(string text, int max)
        {
            string t = (text ?? "").Trim();
            return t.Length <= max ? t : t.Substring(0, max);
        }

        /// <summary>
        /// Callers must hold gate; every public read and write goes through this full reload rather
        /// than a cached copy.
        /// </summary>
        static List<MobileDevice> Load()
        {
            List<MobileDevice> list = new List<MobileDevice>();
            try
            {
                // No file yet means no paired devices, not an error.
                if (!File.Exists(FilePath)) return list;

                JArray arr = JArray.Parse(File.ReadAllText(FilePath, System.Text.Encoding.UTF8));
                foreach (JObject o in arr.OfType<JObject>())
                {
                    // Each entry is parsed in its own try, so one corrupt or undecryptable entry
                    // is skipped silently while the rest load.
                    try
                    {
                        // Unprotect needs the same Windows user and Entropy used by Save;
                        // otherwise it throws and this device is dropped.
                        MobileDevice d = new MobileDevice
                        {
                            Id = (string)o["id"] ?? "",
                            Name = (string)o["name"] ?? "",
                            UserId = (short)(o["user"] == null ? 0 : (int)o["user"]),
                            Book = (string)o["book"] ?? "",
                            Secret = ProtectedData.Unprotect(Convert.FromBase64String((string)o["secret"] ?? ""), Entropy,
                                                             DataProtectionScope.CurrentUser),
                            CreatedAt = DateTime.Parse((string)o["created"] ?? DateTime.Now.ToString("o", CultureInfo.InvariantCulture),
                                                       CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                        };
                        string seen = (string)o["seen"];
                        if (!string.IsNullOrEmpty(seen))
                            d.LastSeen = DateTime.Parse(seen, CultureInfo.InvariantCulture,
                                                        DateTimeStyles.RoundtripKind);
                        d.LastUserId = (short)(o["lastUser"] == null ? 0 : (int)o["lastUser"]);
                        d.LastUserName = (string)o["lastUserName"] ?? "";

                        string lastLogin = (string)o["lastLogin"];
                        if (!string.IsNullOrEmpty(lastLogin))
                            d.LastLogin = DateTime.Parse(lastLogin, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);

                        JArray us = o["users"] as JArray;
                        if (us != null)
                            foreach (JObject u in us.OfType<JObject>())
                            {
                                MobileDeviceUser x = new MobileDeviceUser
                                {
                                    Id = (short)(u["id"] == null ? 0 : (int)u["id"]),
                                    Name = (string)u["name"] ?? "",
                                    LastLogin = ReadTime((string)u["login"]),
                                    LastActive = ReadTime((string)u["active"]),
                                    LastVoice = ReadTime((string)u["voice"]),
                                };
                                // User entries with id zero or below are discarded.
                                if (x.Id > 0) d.Users.Add(x);
                            }

                        string ai = (string)o["aiCode"];
                        if (!string.IsNullOrEmpty(ai))
                        {
                            // A code that fails to decrypt clears both AiCode and AiOwner, so
                            // Ensure later issues a new one instead of dropping the whole device.
                            try
                            {
                                d.AiCode = System.Text.Encoding.UTF8.GetString(
                                    ProtectedData.Unprotect(Convert.FromBase64String(ai), Entropy, DataProtectionScope.CurrentUser));
                                d.AiOwner = (string)o["aiOwner"] ?? "";
                            }
                            catch (Exception) { d.AiCode = ""; d.AiOwner = ""; }
                        }

                        // Devices without an id or with a secret under 32 bytes are left out.
                        if (d.Id.Length > 0 && d.Secret.Length >= 32) list.Add(d);
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "خواندن گوشی\u200Cهای جفت\u200Cشده"); }
            return list;
        }

        /// <summary>
        /// Callers must hold gate; optional fields are written only when set, matching the null
        /// checks in Load.
        /// </summary>
        static void Save(List<MobileDevice> list)
        {
            JArray arr = new JArray();
            foreach (MobileDevice d in list)
            {
                JObject o = new JObject
                {
                    { "id", d.Id },
                    { "name", d.Name },
                    { "user", (int)d.UserId },
                    { "book", d.Book },
                    { "secret", Convert.ToBase64String(ProtectedData.Protect(d.Secret, Entropy, DataProtectionScope.CurrentUser)) },
                    { "created", d.CreatedAt.ToString("o", CultureInfo.InvariantCulture) },
                };
                // All times use the round-trip "o" format so Load and ReadTime parse them back
                // with their Kind.
                if (d.LastSeen.HasValue) o["seen"] = d.LastSeen.Value.ToString("o", CultureInfo.InvariantCulture);
                if (d.LastUserId > 0) { o["lastUser"] = (int)d.LastUserId; o["lastUserName"] = d.LastUserName; }
                if (d.LastLogin.HasValue) o["lastLogin"] = d.LastLogin.Value.ToString("o", CultureInfo.InvariantCulture);

                if (d.Users.Count > 0)
                {
                    JArray us = new JArray();
                    foreach (MobileDeviceUser u in d.Users)
                    {
                        JObject uo = new JObject { { "id", (int)u.Id }, { "name", u.Name } };
                        if (u.LastLogin.HasValue) uo["login"] = u.LastLogin.Value.ToString("o", CultureInfo.InvariantCulture);
                        if (u.LastActive.HasValue) uo["active"] = u.LastActive.Value.ToString("o", CultureInfo.InvariantCulture);
                        if (u.LastVoice.HasValue) uo["voice"] = u.LastVoice.Value.ToString("o", CultureInfo.InvariantCulture);
                        us.Add(uo);
                    }
                    o["users"] = us;
                }

                if (!string.IsNullOrEmpty(d.AiCode))
                {
                    o["aiCode"] = Convert.ToBase64String(
                        ProtectedData.Protect(System.Text.Encoding.UTF8.GetBytes(d.AiCode), Entropy, DataProtectionScope.CurrentUser));
                    o["aiOwner"] = d.AiOwner;
                }
                arr.Add(o);
            }

            // The JSON goes to a .tmp file first, then the old file is deleted and the temporary
            // one is moved into its place.
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, arr.ToString(Formatting.Indented), System.Text.Encoding.UTF8);
            if (File.Exists(path)) File.Delete(path);
            File.Move(tmp, path);
        }

        // آنتروپی رمزگذاری فایل گوشی‌ها (محدوده‌ی کاربر جاری).
        static readonly byte[] Entropy = System.Text.Encoding.UTF8.GetBytes("ihesab/mobile/devices");

        /// <summary>
        /// Guards every load-change-save sequence in this class; the lock is per process only.
        /// </summary>
        static readonly object gate = new object();
    }

    /// <summary>
    /// کد اختصاصی هر گوشی در سرور دستیار — جدا از کد اصلی.
    ///
    /// کد اصلی دستیار فقط برای صدور و ابطال به سرور می‌رود و کنار کد گوشی
    /// فقط فینگرپرینت همان کد اصلی نگه داشته می‌شود.
    /// </summary>
    internal static class clsMobileAiCodes
    {
        /// <summary>
        /// Guards backoff, flushing and every read or write of the revoke-queue file.
        /// </summary>
        static readonly object gate = new object();
        /// <summary>
        /// True while a Flush is running, so FlushAsync starts at most one at a time; Flush clears
        /// it in finally.
        /// </summary>
        static bool flushing;

        /// <summary>هویت ثابت برای هر کد اصلی.</summary>
        internal static string Fingerprint(string mainCode)
        {
            // SHA-256 of the trimmed, upper-cased code, keeping the first 8 bytes as 16 upper-case
            // hex digits, so "abc " and "ABC" share one fingerprint.
            using (System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create())
                return BitConverter.ToString(
                    sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes((mainCode ?? "").Trim().ToUpperInvariant())), 0, 8)
                    .Replace("-", "");
        }

        /// <summary>جایگزین صدور و ابطال کد گوشی برای آزمون.</summary>
        internal static Func<string, string, string, string> IssueOverride;
        /// <summary>
        /// When set, Flush calls it instead of the credit service and runs even with no main code.
        /// </summary>
        internal static Action<string, string> RevokeOverride;

        /// <summary>آزمون‌ها رشته جدا نمی‌خواهند.</summary>
        internal static bool Synchronous;

        /// <summary>
        /// When set, MainCode returns its trimmed result instead of reading the assistant settings.
        /// </summary>
        internal static Func<string> MainCodeOverride;

        /// <summary>
        /// Returns the device's code, or null when the device is null, the main code is blank, a
        /// retry wait is active, or issuing fails.
        /// </summary>
        public static string Ensure(MobileDevice device, string mainCode)
        {
            mainCode = (mainCode ?? "").Trim();
            if (device == null || mainCode.Length == 0) return null;

            // کد همین هویت: همان را نگه می‌داریم.
            string owner = Fingerprint(mainCode);
            // A stored code is reused only if it was issued under the same main code; a different
            // fingerprint makes a new one be issued.
            if (device.AiCode.Length > 0 && device.AiOwner == owner) return device.AiCode;

            lock (gate)
            {
                DateTime retry;
                // backoff holds UTC times, so the comparison uses UtcNow.
                if (backoff.TryGetValue(device.Id, out retry) && DateTime.UtcNow < retry) return null;
            }

            try
            {
                string displayName = (device.Name ?? "").Trim();
                // The issue call runs outside gate, so a slow server does not block the queue or
                // other devices' backoff checks.
                string code = IssueOverride != null
                    ? IssueOverride(mainCode, device.Id, displayName)
                    : BellaVan.Classes.Ai.clsAiCredit.IssueDevice(mainCode, device.Id, displayName);

                if (string.IsNullOrWhiteSpace(code)) throw new InvalidOperationException("سرور کد گوشی نداد.");

                // The passed device object and the stored file are both updated, so the caller
                // sees the new code without reloading.
                device.AiCode = code.Trim();
                device.AiOwner = owner;
                clsMobileDevices.SetAiCode(device.Id, device.AiCode, owner);

                // A success clears any earlier retry wait for this device.
                lock (gate) backoff.Remove(device.Id);
                return device.AiCode;
            }
            catch (Exception)
            {
                // تا دو دقیقه دیگر تلاش نکن — هر زنگ ورود گوشی پشت هم می‌گرفت.
                lock (gate) backoff[device.Id] = DateTime.UtcNow.AddMinutes(2);
                return null;
            }
        }

        /// <summary>کد یک گوشی حذف شد: به صف ابطال می‌رود تا سرور فوراً جلوی همان را بگیرد.</summary>
        public static void QueueRevoke(string childCode)
        {
            // Blank codes are ignored; a code already queued is not added twice.
            childCode = (childCode ?? "").Trim();
            if (childCode.Length == 0) return;

            lock (gate)
            {
                List<string> pending = LoadPending();
                if (!pending.Contains(childCode)) pending.Add(childCode);
                SavePending(pending);
            }

            // Sending starts right away, but the code stays in the file until the server accepts
            // it, so it outlives a restart.
            FlushAsync();
        }

        /// <summary>ابطال\u200Cهای صف‌شده را در پس‌زمینه می‌فرستد.</summary>
        public static void FlushAsync()
        {
            lock (gate)
            {
                // An empty queue or a running flush returns without starting anything.
                if (flushing || LoadPending().Count == 0) return;
                flushing = true;
            }

            // With Synchronous set the flush runs on the caller's thread and has finished when
            // this returns.
            if (Synchronous) { Flush(); return; }

            new System.Threading.Thread(Flush) { IsBackground = true, Name = "mobile-ai-revoke" }.Start();
        }

        /// <summary>
        /// Read from disk on each access.
        /// </summary>
        public static int PendingCount { get { lock (gate) return LoadPending().Count; } }

        /// <summary>
        /// Works on a snapshot of the queue; each code is removed only after its revoke call
        /// returns.
        /// </summary>
        static void Flush()
        {
            try
            {
                string mainCode = MainCode();
                List<string> pending;
                lock (gate) pending = LoadPending();

                // بدون کد اصلی صف می‌ماند تا بعد — حذف الان کد را در سرور زنده نگه می‌داشت.
                if (pending.Count == 0 || (mainCode.Length == 0 && RevokeOverride == null)) return;

                // A credit error skips that code and leaves it queued; any other error stops the
                // loop, leaving this code and the rest for the next flush.
                foreach (string child in pending.ToList())
                {
                    try
                    {
                        if (RevokeOverride != null) RevokeOverride(mainCode, child);
                        else BellaVan.Classes.Ai.clsAiCredit.RevokeDevice(mainCode, child);
                    }
                    catch (BellaVan.Classes.Ai.AiCreditException) { continue; }
                    catch (Exception) { break; }

                    lock (gate)
                    {
                        // The file is reloaded before removing, so codes queued while this flush
                        // runs are kept.
                        List<string> now = LoadPending();
                        now.Remove(child);
                        SavePending(now);
                    }
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ابطال کد دستیار گوشی"); }
            finally { lock (gate) flushing = false; }
        }

        /// <summary>
        /// Falls back to "" when the assistant settings cannot be loaded, which makes Flush leave
        /// the queue for later.
        /// </summary>
        static string MainCode()
        {
            if (MainCodeOverride != null) return (MainCodeOverride() ?? "").Trim();
            try { return (clsAiAssistant.Load().ApiKey ?? "").Trim(); }
            catch (Exception) { return ""; }
        }

        #region صف ابطال

        static readonly byte[] Entropy = System.Text.Encoding.UTF8.GetBytes("ihesab/mobile/aicodes");

        /// <summary>
        /// Lives in the same folder as the devices file.
        /// </summary>
        static string PendingFile
        {
            get { return Path.Combine(Path.GetDirectoryName(clsMobileDevices.DevicesFilePath), "mobile-ai-revoke.json"); }
        }

        /// <summary>
        /// Each entry is decrypted on its own; an undecryptable entry is dropped, and an unreadable
        /// file gives an empty list.
        /// </summary>
        static List<string> LoadPending()
        {
            List<string> list = new List<string>();
            try
            {
                if (!File.Exists(PendingFile)) return list;
                foreach (JToken t in JArray.Parse(File.ReadAllText(PendingFile, System.Text.Encoding.UTF8)))
                    try
                    {
                        list.Add(System.Text.Encoding.UTF8.GetString(
                            ProtectedData.Unprotect(Convert.FromBase64String((string)t ?? ""), Entropy, DataProtectionScope.CurrentUser)));
                    }
                    catch (Exception) { /* کد از دست رفته اهمیت ندارد */ }
            }
            catch (Exception) { }
            return list;
        }

        static void SavePending(List<string> list)
        {
            try
            {
                string path = PendingFile;
                // An empty queue deletes the file instead of writing an empty array.
                if (list.Count == 0)
                {
                    if (File.Exists(path)) File.Delete(path);
                    return;
                }

                JArray arr = new JArray();
                foreach (string s in list)
                    arr.Add(Convert.ToBase64String(
                        ProtectedData.Protect(System.Text.Encoding.UTF8.GetBytes(s), Entropy, DataProtectionScope.CurrentUser)));

                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, arr.ToString(Formatting.None), System.Text.Encoding.UTF8);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ذخیره\u200Cی صف ابطال کد دستیار گوشی"); }
        }

        #endregion

        /// <summary>
        /// Device id to the UTC time before which Ensure will not try again; kept in memory only,
        /// so a restart clears it.
        /// </summary>
        static readonly Dictionary<string, DateTime> backoff = new Dictionary<string, DateTime>();
    }
}
