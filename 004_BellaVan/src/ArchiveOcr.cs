/*
 * Polls enabled watch folders on a Windows Forms timer, reads the text of each settled image on a
 * background task, and then, on the synchronization context captured when the scan began, matches
 * the numbers in that text against an index of people and saves one document per single match.
 * Control runs Start → ScanNow → Task.Run (clsOcr.Read) → ContinueWith → Register → Match/Lookup →
 * ArchiveBatch.Save → MoveTo. The busy flag keeps scans from overlapping. The log is shared
 * between the worker task and its readers, so it is only touched under logGate. Changed fires on
 * every log entry and at the start and end of each batch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BellaVan
{
    // پوشه‌های نظارتِ مدارک را می‌پاید و هر تصویر تازه را می‌خواند؛ اگر شماره‌ی ملی/اقتصادی/همراه/پرسنلیِ
    // یک شخص در آن باشد، مدرک به نام فایل و تاریخ امروز برای او ثبت می‌شود.

    internal static class ArchiveOcr
    {
        // ترتیب، اولویت فیلدها هم در ایندکس و هم در تطبیق است.
        public static readonly string[] MatchKeys = new string[] { "national", "economic", "mobile", "personnel" };

        // همه‌ی شماره‌های ۷ تا ۱۴ رقمیِ متن، بی‌تکرار و به ترتیب پیدا شدن: هم کل یک ردیفِ ارقام (با فاصله،
        // خط تیره یا نیم‌فاصله‌ی میانشان) و هم هر گروه جدای آن.
        static readonly Regex Run = new Regex("\\d(?:[ \\-\u200C]?\\d)*", RegexOptions.Compiled);
        /// <summary>
        /// Group picks out each unbroken digit group. Run allows one space, hyphen or U+200C
        /// between digits. For example, "0912 345 6789" yields the joined run "09123456789" (11
        /// digits, kept), while its groups "0912", "345" and "6789" are all shorter than 7 and are
        /// dropped.
        /// </summary>
        static readonly Regex Group = new Regex(@"\d+", RegexOptions.Compiled);
        public static List<string> Numbers(string text)
        {
            // Null text is treated as empty before it is folded.
            var folded = clsSearchWords.Fold(text ?? "");
            var set = new HashSet<string>();
            var ordered = new List<string>();
            Action<string> take = s =>
            {
                // set.Add fails for a repeat, so each number is kept once, at the place where it
                // first appeared.
                if (s.Length >= 7 && s.Length <= 14 && set.Add(s)) ordered.Add(s);
            };
            foreach (Match m in Run.Matches(folded))
            {
                // The joined run is taken before its groups, so a whole number always comes ahead
                // of its own parts in the result.
                take(Regex.Replace(m.Value, @"\D", ""));
                foreach (Match g in Group.Matches(m.Value)) take(g.Value);
            }
            return ordered;
        }

        // کد ملی ایرانی ۱۰ رقمی با رقم کنترلی می‌خورد و همه‌ی رقم‌ها یکی نیست.
        public static bool ValidNationalCode(string digits)
        {
            if (digits == null || digits.Length != 10 || !digits.All(c => c >= '0' && c <= '9')) return false;
            if (digits.Distinct().Count() == 1) return false;
            var sum = 0;
            // The first nine digits are weighted 10 down to 2. For "123456789…" the sum is
            // 10+18+24+28+30+30+28+24+18 = 210.
            for (var i = 0; i < 9; i++) sum += (digits[i] - '0') * (10 - i);
            var r = sum % 11;
            var check = digits[9] - '0';
            // Continuing the example: 210 % 11 = 1, which is below 2, so the check digit must be 1
            // and "1234567891" is valid. For r ≥ 2 the check digit must be 11 − r.
            return r < 2 ? check == r : check == 11 - r;
        }

        // ایندکس افراد بر پایه‌ی فیلدهای تطبیق، به ترتیب MatchKeys.
        public static ArchiveBatch.Index BuildIndex()
        {
            // Fields whose key is not in MatchKeys are dropped. A key with no matching field is
            // simply absent from the index.
            var fields = ArchiveBatch.Fields().Where(f => MatchKeys.Contains(f.Key)).ToList();
            // Sorting by each key's position in MatchKeys gives the index the same priority order
            // used in Match.
            fields.Sort((a, b) => Array.IndexOf(MatchKeys, a.Key).CompareTo(Array.IndexOf(MatchKeys, b.Key)));
            return ArchiveBatch.BuildIndex(fields);
        }

        // افرادی که شماره در فیلد داده‌شده به آن‌ها می‌خورد و کاربر به حسابشان دسترسی دارد.
        static List<ArchiveBatch.Person> Lookup(ArchiveBatch.Index index, string field, string number)
        {
            var key = ArchiveBatch.Key(number);
            // A number that ArchiveBatch.Key turns into null can never match.
            if (key == null) return null;
            foreach (var pair in index.Fields)
            {
                List<ArchiveBatch.Person> list;
                // Only the first entry whose field key and number both match is used, even if
                // several index entries carry the same key.
                if (pair.Key.Key == field && pair.Value.TryGetValue(key, out list))
                {
                    list = list.Where(p => clsAccess.CanUseAccount(p.Id)).ToList();
                    // Lookup returns null for both "no entry" and "no accessible person", so
                    // callers only test for null.
                    return list.Count == 0 ? null : list;
                }
            }
            return null;
        }

        // شماره‌های تصویر به ترتیب اولویت فیلدها جستجو می‌شوند؛ فقط وقتی همه به یک شخص برسند نتیجه قطعی است.
        public static Outcome Match(ArchiveBatch.Index index, string text)
        {
            var r = new Outcome();
            var nums = Numbers(text);
            // Keyed by person id, the first reason recorded wins. Because the outer loop follows
            // MatchKeys, a person's stored field is the highest-priority field that matched.
            var found = new Dictionary<long, ArchiveBatch.Person>();
            var how = new Dictionary<long, string[]>();
            Action<List<ArchiveBatch.Person>, string, string, bool> note = (list, field, number, repaired) =>
            {
                foreach (var p in list)
                    if (!found.ContainsKey(p.Id))
                    {
                        found[p.Id] = p;
                        how[p.Id] = new[] { field, number, repaired ? "1" : "" };
                    }
            };
            // Every number is tried against every field. The same number can therefore reach
            // different people through different fields, which makes the result ambiguous.
            foreach (var key in MatchKeys)
                foreach (var n in nums)
                {
                    var list = Lookup(index, key, n);
                    if (list != null) note(list, key, n, false);
                }

            // فقط وقتی تطبیق مستقیم نیست: در هر شماره‌ی ده‌رقمیِ نامعتبر، یک رقم را در هر جایگاه عوض می‌کنیم و
            // کدهای ملیِ معتبرِ حاصل را جستجو می‌کنیم؛ اگر بیش از یک شخص پیدا شود نتیجه مبهم می‌ماند.
            if (found.Count == 0)
                foreach (var n in nums.Where(x => x.Length == 10 && !ValidNationalCode(x)))
                {
                    // ids is reset for each read number, so one person is noted at most once per
                    // misread number, even if several corrected variants lead to them.
                    var ids = new HashSet<long>();
                    // Up to 90 single-digit variants are tried. For example, "1234567892" fails
                    // the check; changing its last digit to 1 gives the valid "1234567891", which
                    // is then looked up. Other valid variants are looked up as well.
                    for (var i = 0; i < 10; i++)
                        for (var c = '0'; c <= '9'; c++)
                        {
                            if (c == n[i]) continue;
                            var alt = n.ToCharArray(); alt[i] = c;
                            var an = new string(alt);
                            if (!ValidNationalCode(an)) continue;
                            var list = Lookup(index, "national", an);
                            if (list == null) continue;
                            // The number as read (n), not the corrected variant, is recorded, with
                            // the repaired flag set.
                            note(list.Where(p => ids.Add(p.Id)).ToList(), "national", n, true);
                        }
                }

            // Others holds every matched person, whatever the count.
            r.Others = found.Values.ToList();
            if (found.Count == 1)
            {
                r.Person = r.Others[0];
                var how1 = how[r.Person.Id];
                r.Field = FieldCaption(how1[0]);
                r.Number = how1[1];
                r.Repaired = how1[2] == "1";
            }
            else if (found.Count > 1)
            {
                // At most four names are listed; an ellipsis marks any more.
                r.Message = "شماره‌های تصویر به چند شخص می‌خورد: " +
                    string.Join("، ", r.Others.Take(4).Select(p => p.Display(false))) + (found.Count > 4 ? " ..." : "");
            }
            else r.Message = nums.Count == 0 ? "شماره‌ای در تصویر خوانده نشد" : "شماره‌های تصویر به هیچ شخصی نمی‌خورد";
            return r;
        }

        public static string FieldCaption(string key)
        {
            switch (key)
            {
                case "national": return "کد ملی / شناسه ملی";
                case "economic": return "کد اقتصادی";
                case "mobile": return "شماره همراه";
                case "personnel": return "کد پرسنلی";
                // An unknown key is returned unchanged as its own caption.
                default: return key;
            }
        }

        public static event Action Changed;
        /// <summary>
        /// A copy is returned so callers can iterate it while the worker task keeps adding entries.
        /// </summary>
        public static List<LogItem> Log() { lock (logGate) { return log.ToList(); } }
        static readonly List<LogItem> log = new List<LogItem>(); static readonly object logGate = new object();
        public static bool Busy { get { return busy; } }
        internal sealed class LogItem { public DateTime Time; public string File, Status, Detail; }
        internal sealed class Outcome
        {
            public ArchiveBatch.Person Person;
            public string Field = "", Number = "", Message = "";
            public bool Repaired;
            public List<ArchiveBatch.Person> Others = new List<ArchiveBatch.Person>();
        }

        // تازه‌ترین رخداد اول؛ فقط ۳۰۰ رخدادِ آخر نگه داشته می‌شود.
        static void Add(string file, string status, string detail)
        {
            lock (logGate)
            {
                log.Insert(0, new LogItem { Time = DateTime.Now, File = file, Status = status, Detail = detail });
                if (log.Count > 300) log.RemoveRange(300, log.Count - 300);
            }
            // Raise runs outside the lock. When Add is called from the worker task, handlers of
            // Changed run on that worker thread.
            Raise();
        }

        // تصویرِ ثبت‌شده به DoneFolder (زیرپوشه‌ی ماهانه) و تصویرِ بی‌شخص، تکراری یا ناموفق به ReviewFolder می‌رود.
        public const string DoneFolder = "پردازش‌شده";
        /// <summary>
        /// Both names are subfolders of the watch folder. Since scanning is top-directory only,
        /// moved files are never picked up again.
        /// </summary>
        public const string ReviewFolder = "نیاز به بررسی";

        /// <summary>
        /// A Windows Forms timer, so Tick and the ScanNow it calls run on the UI thread.
        /// </summary>
        static Timer timer;
        static volatile bool busy;

        // متنی که دست‌کم یک شماره‌ی ده‌رقمی یا بلندتر دارد برای تطبیق کافی است.
        public static bool HasCandidate(string text)
        {
            // Passed to clsOcr.Read as the predicate for judging text; numbers of 10 to 14 digits
            // qualify.
            return Numbers(text).Any(n => n.Length >= 10);
        }

        public static void Start()
        {
            // Calling Start again is a no-op. Scans then run every 15 seconds.
            if (timer != null) return;
            timer = new Timer { Interval = 15000 };
            timer.Tick += delegate { ScanNow(); };
            timer.Start();
        }

        public static void ScanNow()
        {
            if (busy) return;
            var watches = clsOcrSettings.Watches().Where(w => w.Enabled && w.TitleId != 0 && Directory.Exists(w.Folder)).ToList();
            // Nothing is scanned while clsOcr reports a reason it is not ready.
            if (watches.Count == 0 || clsOcr.NotReadyReason() != null) return;
            var files = new List<KeyValuePair<clsOcrSettings.Watch, string>>();
            foreach (var w in watches)
                try
                {
                    // A failure enumerating one folder is logged, and the remaining folders are
                    // still scanned.
                    foreach (var p in Directory.EnumerateFiles(w.Folder, "*", SearchOption.TopDirectoryOnly).Where(clsOcr.IsImage))
                        if (Settled(p)) files.Add(new KeyValuePair<clsOcrSettings.Watch, string>(w, p));
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "خواندن پوشه نظارت مدارک"); }
            if (files.Count == 0) return;

            // busy is set on the calling thread before the task starts, so a tick during the batch
            // returns at once.
            busy = true;
            // At most 25 files are handled per batch. The rest stay in place for a later tick.
            var bounded = files.Take(25).ToList();
            Raise();
            System.Threading.Tasks.Task.Run(() =>
            {
                var read = new List<KeyValuePair<KeyValuePair<clsOcrSettings.Watch, string>, string>>();
                foreach (var item in bounded)
                {
                    string text = null;
                    // If reading fails, text stays null and the item is still passed on, so
                    // Register sends it to review.
                    try { text = clsOcr.Read(item.Value, HasCandidate); }
                    catch (Exception ex)
                    {
                        clsErrorLog.Write(ex, "خواندن متن تصویر مدرک");
                        Add(Path.GetFileName(item.Value), "خطا", ex.Message);
                    }
                    read.Add(new KeyValuePair<KeyValuePair<clsOcrSettings.Watch, string>, string>(item, text));
                }
                return read;
            }).ContinueWith(task =>
            {
                // If the task faulted, no file is registered. finally still clears busy, so the
                // next tick can run.
                try { if (task.Exception == null) Register(task.Result); }
                catch (Exception ex) { clsErrorLog.Write(ex, "ثبت خودکار مدارک تصویری"); }
                finally
                {
                    busy = false;
                    Raise();
                }
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Copying the delegate to a local first avoids a race with a handler unsubscribing between
        /// the null test and the call.
        /// </summary>
        static void Raise() { var changed = Changed; if (changed != null) changed(); }

        static bool Settled(string path)
        {
            try
            {
                // A file written within the last 4 seconds is skipped until a later tick.
                if (DateTime.Now - File.GetLastWriteTime(path) < TimeSpan.FromSeconds(4)) return false; // هنوز کپی می‌شود
                // Opening with FileShare.None fails while another process holds the file. Any
                // exception means "not settled yet", and the file is retried later.
                using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None)) return true;
            }
            catch (Exception) { return false; }
        }

        static void Register(List<KeyValuePair<KeyValuePair<clsOcrSettings.Watch, string>, string>> read)
        {
            // The index is built once per batch, not once per file.
            var index = BuildIndex();
            // Existing documents are loaded lazily, once per title per batch. New registrations
            // are added to them (see the step after saving), so a second image of the same person
            // in one batch is caught as a duplicate.
            var created = new Dictionary<long, Dictionary<long, List<ArchiveBatch.Existing>>>(); // مدارک موجودِ هر نوع به تفکیک شخص، همراه ثبت‌های همین دسته
            foreach (var item in read)
            {
                var watch = item.Key.Key; var path = item.Key.Value;
                var fileName = Path.GetFileName(path);
                // No log entry is added here, because the read failure was already logged when
                // reading; no .txt file is written either.
                if (item.Value == null) { MoveTo(watch, path, ReviewFolder, null); continue; }
                var result = Match(index, item.Value);
                if (result.Person == null) { MoveTo(watch, path, ReviewFolder, item.Value); Add(fileName, ReviewFolder, result.Message); continue; }
                Dictionary<long, List<ArchiveBatch.Existing>> byType;
                if (!created.TryGetValue(watch.TitleId, out byType)) created[watch.TitleId] = byType = ArchiveBatch.ExistingByPerson(watch.TitleId);
                List<ArchiveBatch.Existing> have;
                if (byType.TryGetValue(result.Person.Id, out have) && have.Count > 0)
                {
                    // تصویر تکراری از پوشه‌ی نظارت بیرون می‌رود تا دوباره خوانده نشود.
                    MoveTo(watch, path, ReviewFolder, item.Value);
                    Add(fileName, ReviewFolder, result.Person.Display(false) + " این نوع مدرک را از قبل دارد (مدرک " + clsDigits.Convert(have[0].Number.ToString()) + ")");
                    continue;
                }
                var doc = new ArchiveBatch.NewDocument { Person = result.Person, Name = Path.GetFileNameWithoutExtension(path), Description = "ثبت خودکار با خواندن تصویر؛ " + result.Field + " " + result.Number + (result.Repaired ? " (رقم اشتباه خوانده‌شده اصلاح شد)" : "") };
                doc.Paths.Add(path);
                var problems = new List<string>();
                int affected;
                // Success needs both a true result and exactly one affected row. Otherwise the
                // problems reported by Save, or a generic message, are logged.
                if (ArchiveBatch.Save(new[] { doc }, watch.TitleId, DateTime.Today, null, problems, out affected) && affected == 1)
                {
                    // بایگانی داخل پوشه‌ی نظارت، اما کشوی جدا و دائمی؛ زیرکشوی ماهانه برای پیدا کردن بعدی آسان است.
                    MoveTo(watch, path, DoneFolder + Path.DirectorySeparatorChar + DateTime.Now.ToString("yyyy-MM", CultureInfo.InvariantCulture), null);
                    List<ArchiveBatch.Existing> added;
                    if (!byType.TryGetValue(result.Person.Id, out added)) byType[result.Person.Id] = added = new List<ArchiveBatch.Existing>();
                    added.Add(new ArchiveBatch.Existing { Name = doc.Name });
                    Add(fileName, "ثبت شد", result.Person.Display(false) + " ـ " + result.Field + (result.Repaired ? " (اصلاح‌شده)" : ""));
                }
                else { MoveTo(watch, path, ReviewFolder, item.Value); Add(fileName, ReviewFolder, problems.Count > 0 ? string.Join("، ", problems) : "ثبت در پایگاه داده انجام نشد"); }
            }
        }

        static void MoveTo(clsOcrSettings.Watch watch, string path, string sub, string ocrText)
        {
            try
            {
                var folder = Path.Combine(watch.Folder, sub);
                Directory.CreateDirectory(folder);
                var dest = Path.Combine(folder, Path.GetFileName(path));
                // Name clashes get a counter, for example "scan.jpg" becomes "scan (2).jpg", then
                // "scan (3).jpg".
                for (var i = 2; File.Exists(dest); i++) dest = Path.Combine(folder, Path.GetFileNameWithoutExtension(path) + " (" + i + ")" + Path.GetExtension(path));
                File.Move(path, dest);
                // The read text is saved beside the moved image with ".txt" appended, for example
                // "scan.jpg.txt".
                if (ocrText != null) File.WriteAllText(dest + ".txt", ocrText, Encoding.UTF8);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "جابه‌جایی تصویر مدرک پردازش‌شده"); }
        }
    }
}
