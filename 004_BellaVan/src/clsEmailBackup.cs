/*
 * Makes a SQL Server backup of the current database on the server machine, zips it, splits the zip
 * into parts sized by the account's provider, and mails each part with a subject tag and a
 * metadata header. It can later find those mails over IMAP, regroup them by set id, download the
 * parts, check the hash and rebuild a .bak file. Schedule settings and last-run state are stored
 * as text through clsMyEmail under "Backup."-prefixed keys, with times kept as UTC ticks. A
 * WinForms timer checks the schedule each minute and starts the backup on a background task behind
 * a named mutex, while SendOnExit runs it under a progress dialog. An interlocked static flag
 * stops BackupAndSend from running twice at once in one process.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// پشتیبان خودکار به ایمیل.
    ///
    /// همان پشتیبانِ معمول فایل .bak با BACKUP DATABASE روی کامپیوتر سرور
    /// (نه کپی فایل، بنابراین از گیرِ فایل باز و نیاز به دسترسی شبکه امن است)،
    /// فشرده می‌شود، به بخش‌های کوچک تقسیم می‌شود و برای هر بخش یک نامه با
    /// همان حسابِ تنظیمات ایمیل فرستاده می‌شود. بازیابی همان گفتگوی بازیابی
    /// پشتیبان است با منبعِ «از ایمیل».
    ///
    /// نامه‌ها با موضوعِ مشخص و X-هدرِ ثابت شناخته می‌شوند؛ همه لاتین است.
    /// </summary>
    internal static class clsEmailBackup
    {
        /// <summary>برچسبِ موضوع همهٔ نامه‌های پشتیبان (IMAP SUBJECT روی آن می‌خورد).</summary>
        public const string SubjectTag = "[iHesab-Backup]";

        /// <summary>
        /// Custom header that carries the set id, part numbers, size, hash, creation time and
        /// machine. List fetches it and AddEntries parses it back with ParseMeta, so its name and
        /// key=value layout must match on both sides.
        /// </summary>
        private const string HeaderName = "X-IHesab-Backup";
        /// <summary>
        /// Every stored key here is this prefix plus a name, e.g. "Backup.LastUtc". Changing it
        /// would leave existing schedules and status behind under the old keys.
        /// </summary>
        private const string Prefix = "Backup.";

        /// <summary>جلوگیری از اجرای همزمان دو پشتیبان در یک نرم‌افزار.</summary>
        private static int running;

        #region برنامه‌ریز

        /// <summary>بازخوانی تنظیمات از clsMyEmail.Settings</summary>
        public static EmailBackupSchedule LoadSchedule()
        {
            // Builds the schedule from stored text. When a key is missing the defaults are:
            // disabled, all seven days on, one time at 20:00, catch-up on, and on-exit off.
            EmailBackupSchedule s = new EmailBackupSchedule();
            s.Enabled = clsMyEmail.Text(Prefix + "Enabled", "0") == "1";
            string days = clsMyEmail.Text(Prefix + "Days", "1111111");
            // The days string holds one character per weekday, and only '1' turns a day on. A
            // shorter string sets only its own positions: "1010" touches the first four days and
            // leaves the rest as EmailBackupSchedule created them.
            for (int i = 0; i < 7 && i < days.Length; i++)
            {
                s.Days[i] = days[i] == '1';
            }
            // If ParseTimes returns null, an empty list is used, so a bad stored value gives no
            // times instead of an exception.
            s.Times = EmailBackupSchedule.ParseTimes(clsMyEmail.Text(Prefix + "Times", "20:00")) ?? new List<int>();
            s.CatchUp = clsMyEmail.Text(Prefix + "CatchUp", "1") == "1";
            // SendOnExit treats 0 as off and 2 as once per local day. Any other nonzero value
            // sends on every exit.
            s.OnExit = clsMyEmail.Number(Prefix + "OnExit", 0);
            return s;
        }

        /// <summary>فقط کاربر اصلی (امنیت ← کاربران). روشن شدن، زمان‌های پیش از
        /// این لحظه را رها می‌کند.</summary>
        public static void SaveSchedule(EmailBackupSchedule s)
        {
            // The permission check runs before any key is written, so a refused save changes
            // nothing.
            if (!clsAccess.IsMain)
            {
                throw new AccessDeniedException("پشتیبان خودکار به ایمیل را فقط کاربر اصلی می‌تواند تنظیم کند.");
            }
            // The old enabled flag is read before it is overwritten, so the off-to-on change can
            // be detected below.
            bool wasOn = clsMyEmail.Text(Prefix + "Enabled", "0") == "1";
            clsMyEmail.Set(Prefix + "Enabled", s.Enabled ? "1" : "0");
            clsMyEmail.Set(Prefix + "Days", new string(s.Days.Select(d => d ? '1' : '0').ToArray()));
            // Times are minutes since midnight, written as HH:mm and joined by spaces. For example
            // 1230 becomes "20:30" (1230/60 = 20, 1230%60 = 30).
            clsMyEmail.Set(Prefix + "Times", string.Join(" ", s.Times.Select(t => (t / 60).ToString("00") + ":" + (t % 60).ToString("00"))));
            clsMyEmail.Set(Prefix + "CatchUp", s.CatchUp ? "1" : "0");
            clsMyEmail.Set(Prefix + "OnExit", s.OnExit.ToString());

            // Turning the schedule on stamps SinceUtc with the current time. CheckSchedule then
            // ignores slots before this moment instead of catching up on a slot that passed before
            // the schedule existed.
            if (s.Enabled && !wasOn)
            {
                SetTime("SinceUtc", DateTime.UtcNow);
            }
        }
        #endregion

        #region وضعیت پایانی ارسال (بین نرم‌افزارها و نسخه‌ها)

        /// <summary>
        /// Returns null when the value is missing, unparsable, zero or negative, so "never
        /// happened" needs no separate flag.
        /// </summary>
        private static DateTime? GetTime(string name)
        {
            long v;
            if (!long.TryParse(clsMyEmail.Text(Prefix + name, ""), out v) || v <= 0)
            {
                return null;
            }
            return new DateTime(v, DateTimeKind.Utc);
        }

        /// <summary>
        /// Stores the raw tick count, which GetTime reads back as a UTC DateTime. Callers must pass
        /// UTC values.
        /// </summary>
        private static void SetTime(string name, DateTime utc)
        {
            clsMyEmail.Set(Prefix + name, utc.Ticks.ToString());
        }

        /// <summary>آخرین پشتیبان موفق ایمیلی.</summary>
        public static DateTime? LastSuccessUtc
        {
            get { return GetTime("LastUtc"); }
        }

        /// <summary>متن وضعیت آخر تلاش (برای نمایش در گفتگوی تنظیمات).</summary>
        public static string LastStatus
        {
            get { return clsMyEmail.Text(Prefix + "LastStatus", ""); }
        }

        /// <summary>
        /// LastTryUtc is stamped on every attempt but LastUtc only on success, and CheckSchedule
        /// relies on the difference. Failures while saving are swallowed so that writing the status
        /// cannot replace the exception the caller rethrows.
        /// </summary>
        private static void RecordResult(bool ok, string status)
        {
            try
            {
                SetTime("LastTryUtc", DateTime.UtcNow);
                if (ok)
                {
                    SetTime("LastUtc", DateTime.UtcNow);
                }
                clsMyEmail.Set(Prefix + "LastStatus", status);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region فایل‌های موقت در محل پشتیبان ویندوز

        /// <summary>ارقام فارسی/عربی را لاتین می‌کند تا شمارهٔ بخش در موضوع
        /// همیشه با الگوی لاتین خوانده شود.</summary>
        public static string LatinDigits(string s)
        {
            // Shifts Extended Arabic-Indic (U+06F0–U+06F9) and Arabic-Indic (U+0660–U+0669) digits
            // to ASCII by offset, e.g. '۳' - '۰' = 3 gives '3'. Every other character is copied as
            // is. A null argument throws at s.Length.
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c >= '۰' && c <= '۹')
                {
                    sb.Append((char)('0' + (c - '۰')));
                }
                else if (c >= '٠' && c <= '٩')
                {
                    sb.Append((char)('0' + (c - '٠')));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>تاریخ و زمان شمسی، برای موضوع و متن نامه.</summary>
        public static string ShamsiText(DateTime local)
        {
            // Formats the Persian calendar year, month and day plus the hour and minute of the
            // given local time, with two spaces between date and time. The result is passed
            // through clsDigits.Convert for display.
            PersianCalendar pc = new PersianCalendar();
            return clsDigits.Convert(string.Format("{0:0000}/{1:00}/{2:00}  {3:00}:{4:00}", pc.GetYear(local), pc.GetMonth(local), pc.GetDayOfMonth(local), local.Hour, local.Minute));
        }

        /// <summary>همان تاریخ شمسی با خطِ تیره، برای گنجاندن در موضوع نامه.</summary>
        private static string ShamsiLatin(DateTime local)
        {
            // Same fields with dashes and without clsDigits.Convert, so the mail subject keeps
            // ASCII digits.
            PersianCalendar pc = new PersianCalendar();
            return string.Format("{0:0000}-{1:00}-{2:00} {3:00}:{4:00}", pc.GetYear(local), pc.GetMonth(local), pc.GetDayOfMonth(local), local.Hour, local.Minute);
        }

        /// <summary>
        /// Picks the unit by the 1 GiB and 1 MiB thresholds and shows one optional decimal, with
        /// '.' replaced by '/'. For example 1572864 bytes gives 1.5 and then "1/5" megabytes. Below
        /// 1 MiB it shows whole kilobytes with a minimum of 1, so 300 bytes shows as 1.
        /// </summary>
        public static string SizeText(long bytes)
        {
            if (bytes >= 1073741824)
            {
                return clsDigits.Convert((bytes / 1024.0 / 1024.0 / 1024.0).ToString("0.#").Replace('.', '/')) + " گیگابایت";
            }
            if (bytes >= 1048576)
            {
                return clsDigits.Convert((bytes / 1024.0 / 1024.0).ToString("0.#").Replace('.', '/')) + " مگابایت";
            }
            return clsDigits.Convert(Math.Max(1, bytes / 1024).ToString()) + " کیلوبایت";
        }

        /// <summary>
        /// پوشهٔ موقت در محل ProgramData با دسترسی خواندن/نوشتن برای همهٔ حساب‌ها.
        /// </summary>
        public static string StageDirectory()
        {
            // The staging folder sits under the machine-wide application data folder and is
            // created if missing.
            string root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IHesab\\BackupStage");
            Directory.CreateDirectory(root);
            try
            {
                System.Security.AccessControl.DirectorySecurity ds = Directory.GetAccessControl(root);
                // Adds an Allow Modify rule for the World SID, inherited by subfolders and files.
                // Any failure to read or set the ACL is ignored and the folder is still returned.
                ds.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null), System.Security.AccessControl.FileSystemRights.Modify, System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit, System.Security.AccessControl.PropagationFlags.None, System.Security.AccessControl.AccessControlType.Allow));
                Directory.SetAccessControl(root, ds);
            }
            catch (Exception)
            {
            }
            return root;
        }

        /// <summary>
        /// Accepts null or missing paths and swallows delete errors, so cleanup in finally blocks
        /// never throws over the real result.
        /// </summary>
        private static void TryDelete(string path)
        {
            try
            {
                if (path != null && File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception)
            {
            }
        }

        private static string Sha256Of(string path)
        {
            using (System.Security.Cryptography.SHA256 sha = System.Security.Cryptography.SHA256.Create())
            using (FileStream fs = File.OpenRead(path))
            {
                // Produces lowercase hex without dashes. Download compares it case-insensitively
                // with the value carried in the mail header.
                return BitConverter.ToString(sha.ComputeHash(fs)).Replace("-", "").ToLowerInvariant();
            }
        }
        #endregion

        #region ارسال

        /// <summary>از برنامهٔ نصب‌شده روی همان کامپیوتر سرور فرستاده می‌شود.</summary>
        public static bool CanBackupHere
        {
            get
            {
                try
                {
                    // True only when the connection is not flagged as coming from the network and
                    // the current server is local. Any exception while reading these settings
                    // gives false.
                    return !clsPublic.bolConnectionFromNet && clsNetworkDb.IsCurrentServerLocal;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// تهیه پشتیبان و فرستادن آن به ایمیل. با progress بخش جاری و درصد
        /// فشرده‌سازی/ارسال گزارش می‌شود. خطا Exception دارد.
        /// </summary>
        public static void BackupAndSend(MyEmailSettings account, Action<string, int> progress, CancellationToken token)
        {
            // Exchange sets the flag and returns its previous value in one atomic step. When a
            // call is already running this throws before the try block, so the finally below never
            // clears a flag owned by the other call.
            if (Interlocked.Exchange(ref running, 1) == 1)
            {
                throw new InvalidOperationException("ارسال پشتیبان به ایمیل همین الان در حال انجام است.");
            }
            string dbName = clsPublic.CurrentDBName;
            // The local timestamp goes into the staging file names and the backup set name. The
            // invariant culture keeps its digits ASCII.
            string stamp = DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
            string bakPath = null, zipPath = null;
            List<string> partPaths = new List<string>();
            try
            {
                // These checks sit inside the try, so a refusal is still recorded by RecordResult
                // and the running flag is released.
                if (!account.IsConfigured)
                {
                    throw new InvalidOperationException("حساب ایمیل در تنظیمات (بخش ایمیل) کامل ثبت نشده است.");
                }
                if (!CanBackupHere)
                {
                    throw new InvalidOperationException("پشتیبان فقط روی کامپیوتری گرفته می‌شود که SQL Server روی آن نصب است (کامپیوتر سرور).");
                }
                string dir = StageDirectory();
                bakPath = Path.Combine(dir, dbName + "_" + stamp + ".bak");
                zipPath = Path.Combine(dir, dbName + "_" + stamp + ".zip");

                // ۱) بک‌آپ SQL
                progress("تهیه پشتیبان از اطلاعات...", -1);
                // BACKUP DATABASE is executed by the SQL Server service, which opens the given
                // path itself. That is why the path must be in a local folder the service can
                // write to, and why CanBackupHere requires a local server.
                using (SqlConnection conn = new SqlConnection(clsPublic.strConnectionString))
                using (SqlCommand cmd = new SqlCommand("BACKUP DATABASE @db TO DISK = @file WITH COPY_ONLY, INIT, FORMAT, NAME = @name", conn))
                {
                    // A timeout of 0 means no limit, since large databases can take a long time.
                    cmd.CommandTimeout = 0;
                    cmd.Parameters.AddWithValue("@db", dbName);
                    cmd.Parameters.AddWithValue("@file", bakPath);
                    cmd.Parameters.AddWithValue("@name", "iHesab email backup " + stamp);
                    conn.Open();
                    // While the command runs, cancelling the token calls SqlCommand.Cancel. Errors
                    // from Cancel are ignored, and the registration is removed once the command
                    // returns.
                    using (token.Register(delegate { try { cmd.Cancel(); } catch (Exception) { } }))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                // After a cancel the command may return normally, so this turns the request into
                // an OperationCanceledException before zipping starts.
                token.ThrowIfCancellationRequested();

                // ۲) فشرده‌سازی: بک‌آپ معمولاً بسیار کوچک‌تر می‌شود.
                progress("فشرده‌سازی پشتیبان...", -1);
                // Writes one zip entry named after the .bak file, copying in 1 MB blocks and
                // reporting percent done. total is at least 1 so an empty file cannot divide by
                // zero; 250 MB read of 1000 MB reports 25.
                using (FileStream zipFs = new FileStream(zipPath, FileMode.Create))
                using (ZipArchive zip = new ZipArchive(zipFs, ZipArchiveMode.Create))
                {
                    ZipArchiveEntry ze = zip.CreateEntry(Path.GetFileName(bakPath), System.IO.Compression.CompressionLevel.Optimal);
                    using (Stream dst = ze.Open())
                    using (FileStream src = File.OpenRead(bakPath))
                    {
                        byte[] buf = new byte[1024 * 1024];
                        long done = 0, total = Math.Max(1, src.Length);
                        int n;
                        while ((n = src.Read(buf, 0, buf.Length)) > 0)
                        {
                            token.ThrowIfCancellationRequested();
                            dst.Write(buf, 0, n);
                            done += n;
                            progress("فشرده‌سازی پشتیبان...", (int)(done * 100 / total));
                        }
                    }
                }
                // The .bak file is deleted as soon as it is zipped to free disk space. The finally
                // block tries again if this attempt fails.
                TryDelete(bakPath);

                long zipSize = new FileInfo(zipPath).Length;
                // The hash covers the whole zip before splitting and travels in every part's
                // header. Download checks it against the rejoined file.
                string sha = Sha256Of(zipPath);
                long partSize = account.Provider.PartMegabytes * 1024L * 1024L;
                // Uses ceiling division with a minimum of one part. For example a 60 MB zip with
                // 25 MB parts gives (60+25-1)/25 = 3 parts.
                int partCount = (int)Math.Max(1, (zipSize + partSize - 1) / partSize);

                // ۳) تقسیم به بخش‌های کوچک
                if (partCount == 1)
                {
                    // A single part mails the zip itself, without a numbered suffix.
                    partPaths.Add(zipPath);
                }
                else
                {
                    using (FileStream src = File.OpenRead(zipPath))
                    {
                        byte[] buf = new byte[1024 * 1024];
                        for (int part = 1; part <= partCount; part++)
                        {
                            // Part files are the zip path plus ".001", ".002" and so on. Download
                            // concatenates the parts in part-number order.
                            string path = zipPath + "." + part.ToString("000");
                            partPaths.Add(path);
                            using (FileStream dst = new FileStream(path, FileMode.Create))
                            {
                                // Each part takes up to partSize bytes and the last takes the
                                // remainder. A 60 MB zip with 25 MB parts splits as 25, 25 and 10.
                                long want = Math.Min(partSize, zipSize - src.Position);
                                while (want > 0)
                                {
                                    // A zero-length read ends the copy, so a file shorter than
                                    // expected cannot loop forever.
                                    int n = src.Read(buf, 0, (int)Math.Min(buf.Length, want));
                                    if (n <= 0)
                                    {
                                        break;
                                    }
                                    dst.Write(buf, 0, n);
                                    want -= n;
                                }
                            }
                        }
                    }
                }

                // ۴) فرستادن نامه‌ها
                string setId = Guid.NewGuid().ToString("N").Substring(0, 12);
                // All parts share the 12-hex-digit set id from the line above and this single
                // timestamp, which is how AddEntries groups them back into one backup.
                DateTime nowUtc = DateTime.UtcNow;
                // The machine name is reduced to ASCII letters, digits, underscore and hyphen.
                // This keeps the header ASCII and stops a ';' or '=' from breaking the key=value
                // parsing.
                string machine = System.Text.RegularExpressions.Regex.Replace(Environment.MachineName ?? "", @"[^A-Za-z0-9_\-]", "");
                // The subject carries the local Persian-calendar date in ASCII digits.
                string shamsiTag = ShamsiLatin(nowUtc.ToLocalTime());
                string storeName = "";
                try
                {
                    // The store name is optional; if reading it fails it stays empty and the store
                    // line is left out of the body.
                    storeName = (clsOption.StoreName ?? "").Trim();
                }
                catch (Exception)
                {
                }
                for (int part = 1; part <= partCount; part++)
                {
                    token.ThrowIfCancellationRequested();
                    // The " (2/3)" style tag is added only when there is more than one part.
                    string partTag = partCount == 1 ? "" : string.Format(" ({0}/{1})", part, partCount);
                    // Reports progress at the start of each part, e.g. part 2 of 4 shows 25.
                    progress(partCount == 1 ? "ارسال پشتیبان به ایمیل..." : clsDigits.Convert(string.Format("ارسال بخش {0} از {1} به ایمیل...", part, partCount)), (part - 1) * 100 / partCount);

                    // The subject reads as tag, database, date, optional part tag and "#" plus the
                    // set id. Listing works from the header, not from parsing this subject.
                    string subject = string.Format("{0} {1} {2}{3} #{4}", SubjectTag, dbName, shamsiTag, partTag, setId);
                    // The header fields are: format v=1, set id, database, part number, part
                    // count, zip size, sha256, UTC creation time as yyyyMMddHHmmss, and machine.
                    // ParseMeta and AddEntries read these keys back.
                    Dictionary<string, string> headers = new Dictionary<string, string>
                    {
                        { HeaderName, string.Format("v=1; set={0}; db={1}; part={2}; parts={3}; size={4}; sha256={5}; created={6}; machine={7}", setId, dbName, part, partCount, zipSize, sha, nowUtc.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture), machine) }
                    };
                    // The HTML body is for the reader only, with the store and database names
                    // HTML-encoded. Restoring uses only the header and the attachment.
                    string html = "<b>پشتیبان اطلاعات نرم‌افزار آی حساب</b><br>"
                        + (storeName.Length > 0 ? "فروشگاه: " + System.Net.WebUtility.HtmlEncode(storeName) + "<br>" : "")
                        + "دفتر: " + System.Net.WebUtility.HtmlEncode(dbName) + "<br>"
                        + "زمان: " + ShamsiText(nowUtc.ToLocalTime()) + "<br>"
                        + "حجم: " + SizeText(zipSize) + (partCount > 1 ? clsDigits.Convert(string.Format(" در {0} نامه؛ این نامه بخش {1} است.", partCount, part)) : "") + "<br><br>"
                        + "برای بازیابی: امکانات ← بازیابی پشتیبان ← «از ایمیل». این نامه را حذف نکنید" + (partCount > 1 ? " (همه بخش‌ها برای بازیابی لازم است)." : ".");
                    string partPath = partPaths[part - 1];

                    // Sends one mail per part to the account's own address, with that part
                    // attached under its file name plus the metadata header. The token is passed
                    // so a cancel can interrupt sending.
                    clsMyEmail.Send(account, new string[] { account.Address.Trim() }, subject, html, new clsMyEmail.MailFile[] { new clsMyEmail.MailFile { Path = partPath, Name = Path.GetFileName(partPath) } }, headers, token);
                }

                // Reached only after every part is sent. Recording success sets LastUtc, which
                // CheckSchedule and SendOnExit compare against.
                progress("پشتیبان به ایمیل فرستاده شد.", 100);
                RecordResult(true, "موفق: " + ShamsiText(DateTime.Now) + "  (" + SizeText(zipSize) + ")");
            }
            catch (OperationCanceledException)
            {
                // A cancel is recorded with its time and then rethrown to the caller.
                RecordResult(false, "لغو شد: " + ShamsiText(DateTime.Now));
                throw;
            }
            catch (Exception ex)
            {
                // Only the first line of the described error is stored, so LastStatus stays a
                // single line.
                RecordResult(false, "خطا (" + ShamsiText(DateTime.Now) + "): " + clsMyEmail.Describe(ex).Split('\n')[0]);
                throw;
            }
            finally
            {
                // Removes every staging file whatever the outcome, and clears the running flag
                // last.
                TryDelete(bakPath);
                TryDelete(zipPath);
                foreach (string p in partPaths)
                {
                    TryDelete(p);
                }
                Interlocked.Exchange(ref running, 0);
            }
        }
        #endregion

        #region صندوق ایمیل

        /// <summary>
        /// Requires an IMAP host in the settings, then connects and logs in. If either step fails
        /// the client is disposed before rethrowing; on success the caller owns and disposes it.
        /// </summary>
        private static ImapClient OpenMailbox(MyEmailSettings account, CancellationToken token)
        {
            if (!account.CanRead)
            {
                throw new InvalidOperationException("آدرس سرور خواندن ایمیل (IMAP) در تنظیمات ایمیل ثبت نشده است.");
            }
            ImapClient imap = new ImapClient();
            try
            {
                imap.Connect(account.ImapHost.Trim(), account.ImapPort, token);
                imap.Login(account.Address.Trim(), account.Password);
                return imap;
            }
            catch (Exception)
            {
                imap.Dispose();
                throw;
            }
        }

        /// <summary>آزمایش اتصال و ورود به صندوق ایمیل.</summary>
        public static void TestMailbox(MyEmailSettings account, CancellationToken token)
        {
            // Only connects, logs in and opens INBOX read-only, so nothing in the mailbox changes.
            using (ImapClient imap = OpenMailbox(account, token))
            {
                // EXAMINE: فقط‌خواندنی است و هیچ رسید خوانده‌شدن نمی‌فرستد.
                imap.Examine("INBOX");
                imap.Logout();
            }
        }

        /// <summary>نام پوشهٔ «همه نامه‌ها» را می‌شناسد (ویژگی \\All در
        /// LIST) تا اگر کاربر آرشیو/فرستاده‌ها را تمیز کرده، بازیابی هم پیدا کند.
        /// در نبودش صندوق ورودی و پوشه‌های ارسال‌شده و هرزنامه پرس‌وجو می‌شوند.</summary>
        private static List<string> SearchFolders(ImapClient imap)
        {
            // If LIST fails, the list stays empty and only INBOX is searched.
            List<ImapClient.Mailbox> mailboxes;
            try
            {
                mailboxes = imap.ListMailboxes();
            }
            catch (Exception)
            {
                mailboxes = new List<ImapClient.Mailbox>();
            }
            // Matches the \All attribute case-insensitively. When it exists only that folder is
            // searched, because it already contains the other folders' messages.
            ImapClient.Mailbox all = mailboxes.FirstOrDefault(b => b.Flags.IndexOf("\\All", StringComparison.OrdinalIgnoreCase) >= 0);
            if (all != null)
            {
                return new List<string> { all.Name };
            }
            // Without \All, the search covers INBOX plus every folder flagged \Sent or \Junk.
            List<string> folders = new List<string> { "INBOX" };
            foreach (ImapClient.Mailbox m in mailboxes)
            {
                if (m.Flags.IndexOf("\\Sent", StringComparison.OrdinalIgnoreCase) >= 0 || m.Flags.IndexOf("\\Junk", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    folders.Add(m.Name);
                }
            }
            return folders;
        }

        /// <summary>فهرست نسخه‌ها (مجموعه‌های بخش‌ها)، جدیدترین اول.</summary>
        public static List<EmailBackupEntry> List(MyEmailSettings account, Action<string> status, CancellationToken token)
        {
            // Sets are keyed by set id across all folders, so parts found in different folders
            // merge into one entry.
            Dictionary<string, EmailBackupEntry> sets = new Dictionary<string, EmailBackupEntry>();
            using (ImapClient imap = OpenMailbox(account, token))
            {
                foreach (string folder in SearchFolders(imap))
                {
                    token.ThrowIfCancellationRequested();
                    status("جستجو در صندوق ایمیل...");
                    try
                    {
                        // A folder that cannot be opened is skipped instead of ending the whole
                        // listing.
                        imap.Examine(folder);
                    }
                    catch (ImapException)
                    {
                        continue;
                    }
                    // The search text omits the brackets. Matches without a valid metadata header
                    // are dropped later in AddEntries.
                    List<long> uids = imap.UidSearchSubject("iHesab-Backup");
                    if (uids.Count == 0)
                    {
                        continue;
                    }
                    // Fetches only the subject, date and metadata header, not the attachments.
                    AddEntries(sets, folder, imap.FetchHeaders(uids, new[] { "SUBJECT", "DATE", HeaderName }));
                }
                imap.Logout();
            }
            // Newest first. Sets whose creation time could not be parsed hold DateTime.MinValue
            // and sort last.
            return sets.Values.OrderByDescending(e => e.CreatedUtc).ToList();
        }

        /// <summary>نامه‌های یافته‌شده را بر اساس شناسهٔ دسته و شمارهٔ بخش
        /// گروه‌بندی می‌کند.</summary>
        internal static void AddEntries(Dictionary<string, EmailBackupEntry> sets, string folder, Dictionary<long, string> found)
        {
            // Each message is parsed for its headers, decoded subject and metadata. Messages
            // lacking a set id or numeric part and parts values are ignored.
            foreach (KeyValuePair<long, string> pair in found)
            {
                Dictionary<string, string> hdr = MimeReader.Headers(pair.Value);
                string info;
                hdr.TryGetValue(HeaderName, out info);
                string subject;
                hdr.TryGetValue("Subject", out subject);
                subject = MimeReader.DecodeWords(subject);
                Dictionary<string, string> meta = ParseMeta(info);
                string set;
                int part, parts;
                if (meta.TryGetValue("set", out set) && int.TryParse(Get(meta, "part"), out part) && int.TryParse(Get(meta, "parts"), out parts))
                {
                    EmailBackupEntry entry;
                    // The first message seen for a set creates the entry from its own metadata;
                    // later messages of that set only add their part reference.
                    if (!sets.TryGetValue(set, out entry))
                    {
                        entry = new EmailBackupEntry { SetId = set, DatabaseName = Get(meta, "db"), PartCount = parts, Sha256 = Get(meta, "sha256"), Machine = Get(meta, "machine"), Subject = subject };
                        long zs;
                        // If the size is missing or unparsable, ZipSize stays 0.
                        long.TryParse(Get(meta, "size"), out zs);
                        entry.ZipSize = zs;
                        DateTime created;
                        // The creation time is parsed in the exact format written by
                        // BackupAndSend, as UTC, falling back to DateTime.MinValue.
                        entry.CreatedUtc = DateTime.TryParseExact(Get(meta, "created"), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out created) ? DateTime.SpecifyKind(created, DateTimeKind.Utc) : DateTime.MinValue;
                        sets[set] = entry;
                    }
                    // The first location found for a part number wins. A copy of the same part in
                    // a later-searched folder is ignored.
                    if (!entry.Parts.ContainsKey(part))
                    {
                        entry.Parts[part] = new KeyValuePair<string, long>(folder, pair.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a non-empty name with no invalid file-name characters, no "..", and no directory
        /// part. Download uses it to make sure the set id taken from a mail cannot form a path
        /// outside the staging folder.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name.IndexOf("..", StringComparison.Ordinal) < 0
                && Path.GetFileName(name) == name;
        }

        /// <summary>
        /// A missing key yields an empty string, so the int and long parses in AddEntries simply
        /// fail.
        /// </summary>
        private static string Get(Dictionary<string, string> meta, string key)
        {
            string v;
            return meta.TryGetValue(key, out v) ? v : "";
        }

        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        /// <summary>X-هدر: v=1; set=…; db=…; part=2; parts=2 … (همهٔ مقدارها لاتین/عددی).</summary>
        private static Dictionary<string, string> ParseMeta(string info)
        {
            // Splits on ';' and then at the first '=', trimming both sides, with case-insensitive
            // keys. Segments without '=' or starting with it are skipped, and a repeated key keeps
            // its last value. For example "part=2; parts=3" gives part→"2" and parts→"3"; null
            // input gives an empty map.
            Dictionary<string, string> m = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string seg in (info ?? "").Split(';'))
            {
                int i = seg.IndexOf('=');
                if (i > 0)
                {
                    m[seg.Substring(0, i).Trim()] = seg.Substring(i + 1).Trim();
                }
            }
            return m;
        }

        /// <summary>دریافت و بازسازی کامل نسخه. فایل .bak موقت روی دیسک می‌نشیند
        /// (برای بازیابی ضروری است).</summary>
        public static string Download(MyEmailSettings account, EmailBackupEntry entry, Action<string, int> progress, CancellationToken token)
        {
            // Complete comes from EmailBackupEntry. The loop below indexes Parts from 1 to
            // PartCount and needs every one of them present.
            if (!entry.Complete)
            {
                throw new InvalidOperationException("همه بخش‌های این پشتیبان در صندوق ایمیل نیست (شاید بعضی نامه‌ها حذف شده‌اند).");
            }
            // The set id comes from the mail header, so it is checked as part of a file name
            // before it is used in any path.
            if (!IsPlainFileName("email_" + entry.SetId + ".zip"))
            {
                throw new InvalidOperationException("شناسهٔ این پشتیبان در نامه معتبر نیست.");
            }
            string dir = StageDirectory();
            // فایل‌های بازماندهٔ نشست ناموفق قبلی
            foreach (string stale in Directory.GetFiles(dir, "email_*.*"))
            {
                // Leftover files whose last write is more than 12 hours old are removed. Newer
                // ones are kept, since another download may still be using them.
                if (File.GetLastWriteTimeUtc(stale) < DateTime.UtcNow.AddHours(-12))
                {
                    TryDelete(stale);
                }
            }
            // bakPath stays null until extraction starts, so the catch block deletes a .bak only
            // after one has been begun.
            string zipPath = Path.Combine(dir, "email_" + entry.SetId + ".zip"), bakPath = null;
            try
            {
                using (ImapClient imap = OpenMailbox(account, token))
                using (FileStream zipFs = new FileStream(zipPath, FileMode.Create))
                {
                    // Tracks the open folder so EXAMINE is sent only when the next part lives in a
                    // different folder.
                    string currentFolder = null;
                    for (int i = 1; i <= entry.PartCount; i++)
                    {
                        KeyValuePair<string, long> href = entry.Parts[i];
                        if (currentFolder != href.Key)
                        {
                            imap.Examine(href.Key);
                            currentFolder = href.Key;
                        }
                        // A per-iteration copy of i is taken for the progress delegate below.
                        int part = i;
                        string step = entry.PartCount == 1 ? "دریافت پشتیبان از ایمیل..." : clsDigits.Convert(string.Format("دریافت بخش {0} از {1}...", i, entry.PartCount));
                        progress(step, (i - 1) * 100 / entry.PartCount);
                        // Maps bytes received within the current part onto overall progress. For
                        // example halfway through part 2 of 4 gives (1 + 0.5) * 100 / 4 = 37.
                        imap.LiteralProgress = delegate(long done, long total) { progress(step, (int)(((part - 1) + (double)done / total) * 100 / entry.PartCount)); };
                        // Takes the message's first attachment and appends it to the zip, so the
                        // parts must arrive in order.
                        byte[] attachment = MimeReader.FirstAttachment(imap.FetchMessage(href.Value));
                        if (attachment == null)
                        {
                            throw new InvalidOperationException("فایل پیوست در نامه پشتیبان پیدا نشد.");
                        }
                        zipFs.Write(attachment, 0, attachment.Length);
                    }
                    imap.Logout();
                }

                progress("بررسی درستی فایل...", -1);
                // The hash is checked only when the header carried one. A mismatch throws, and the
                // finally block removes the bad zip.
                if (!string.IsNullOrEmpty(entry.Sha256) && !string.Equals(Sha256Of(zipPath), entry.Sha256, StringComparison.OrdinalIgnoreCase))
                {
                    throw new InvalidOperationException("فایل دریافت‌شده با فایل فرستاده‌شده یکی نیست (خراب شده است). دوباره تلاش کنید.");
                }

                progress("باز کردن فایل پشتیبان...", -1);
                using (ZipArchive zip = ZipFile.OpenRead(zipPath))
                {
                    // Prefers an entry ending in .bak and otherwise takes the first entry. An
                    // archive with no entries throws.
                    ZipArchiveEntry bak = zip.Entries.FirstOrDefault(e => e.Name.EndsWith(".bak", StringComparison.OrdinalIgnoreCase)) ?? zip.Entries.FirstOrDefault();
                    if (bak == null)
                    {
                        throw new InvalidOperationException("فایل پشتیبان داخل نامه خالی است.");
                    }
                    bakPath = Path.Combine(dir, "email_" + entry.SetId + ".bak");
                    // Any existing file at this path is deleted first, because ExtractToFile
                    // without the overwrite flag throws if the target exists.
                    TryDelete(bakPath);
                    bak.ExtractToFile(bakPath);
                }
                // The caller receives the .bak path and owns the file; the zip is deleted in the
                // finally block either way.
                return bakPath;
            }
            catch (Exception)
            {
                // On any failure the partial .bak, if one was started, is deleted before
                // rethrowing.
                TryDelete(bakPath);
                throw;
            }
            finally
            {
                TryDelete(zipPath);
            }
        }
        #endregion

        #region برنامه‌ریز در نشست عادی

        /// <summary>
        /// Stays null until InstallScheduler runs. A WinForms timer raises Tick on the UI thread,
        /// so CheckSchedule itself must stay quick.
        /// </summary>
        private static System.Windows.Forms.Timer timer;
        /// <summary>
        /// Records when the scheduler was installed. CheckSchedule waits two minutes after this
        /// before acting.
        /// </summary>
        private static DateTime startedUtc;

        /// <summary>هر دقیقه زمان‌بندی پشتیبان ایمیل را بررسی می‌کند.</summary>
        public static void InstallScheduler()
        {
            // A second call does nothing, so only one timer ever exists.
            if (timer != null)
            {
                return;
            }
            startedUtc = DateTime.UtcNow;
            // 60000 ms is one minute.
            timer = new System.Windows.Forms.Timer { Interval = 60000 };
            timer.Tick += delegate { CheckSchedule(); };
            timer.Start();
        }

        /// <summary>
        /// Passes through a chain of gates and returns silently at the first one that fails. Only
        /// when all pass does it start the backup off the UI thread.
        /// </summary>
        private static void CheckSchedule()
        {
            try
            {
                // Skips while a backup is running, during the first two minutes after install, or
                // when this machine is not the server.
                if (running == 1 || DateTime.UtcNow - startedUtc < TimeSpan.FromMinutes(2) || !CanBackupHere)
                {
                    return;
                }
                EmailBackupSchedule schedule = LoadSchedule();
                if (!schedule.Enabled)
                {
                    return;
                }
                DateTime now = DateTime.Now;
                // Works on the schedule's slot for the current local time; a null slot ends the
                // check.
                DateTime? slot = schedule.LastSlot(now);
                if (slot == null)
                {
                    return;
                }
                DateTime slotUtc = slot.Value.ToUniversalTime();
                DateTime? since = GetTime("SinceUtc");
                // Slots from before the schedule was switched on are ignored.
                if (since != null && slotUtc < since.Value)
                {
                    return;
                }
                DateTime? lastUtc = GetTime("LastUtc");
                // Stops if a successful backup already happened at or after this slot.
                if (lastUtc != null && lastUtc.Value >= slotUtc)
                {
                    return;
                }
                // Without catch-up, a slot is served only within 15 minutes of its time. A 20:00
                // slot checked at 20:20 is skipped.
                if (!schedule.CatchUp && now - slot.Value > TimeSpan.FromMinutes(15))
                {
                    return;
                }
                DateTime? lastTry = GetTime("LastTryUtc");
                // After a failed try for this slot, waits 30 minutes before retrying. A failure at
                // 20:05 allows the next attempt at the first tick from 20:35.
                if (lastTry != null && lastTry.Value >= slotUtc && DateTime.UtcNow - lastTry.Value < TimeSpan.FromMinutes(30))
                {
                    return;
                }
                MyEmailSettings account = clsMyEmail.Load();
                if (!account.IsConfigured)
                {
                    return;
                }
                // LongRunning gives the backup its own thread, so the UI thread is not blocked.
                System.Threading.Tasks.Task.Factory.StartNew(delegate
                {
                    // A machine-wide mutex in the Global namespace, named from the database name
                    // stripped to ASCII letters, digits and underscore, stops several running
                    // copies from backing up the same database at once.
                    using (System.Threading.Mutex mutex = new System.Threading.Mutex(false, "Global\\IHesabEmailBackup_" + System.Text.RegularExpressions.Regex.Replace(clsPublic.CurrentDBName ?? "", @"[^A-Za-z0-9_]", "")))
                    {
                        bool got = false;
                        try
                        {
                            try
                            {
                                // A zero timeout means it never waits; if another process holds
                                // the mutex, this run simply returns.
                                got = mutex.WaitOne(0);
                            }
                            catch (AbandonedMutexException)
                            {
                                // An abandoned mutex is owned by this thread after the exception,
                                // so it counts as acquired.
                                got = true;
                            }
                            if (!got)
                            {
                                return;
                            }
                            // ممکن است نرم‌افزار دیگری همین نوبت را زودتر فرستاده باشد.
                            clsOption.Reload();
                            DateTime? again = GetTime("LastUtc");
                            if (again != null && again.Value >= slotUtc)
                            {
                                return;
                            }
                            // Runs with a no-op progress callback and no cancellation. Any failure
                            // is written to the error log below.
                            BackupAndSend(account, delegate { }, CancellationToken.None);
                        }
                        catch (Exception ex)
                        {
                            clsErrorLog.Write(ex, "پشتیبان خودکار به ایمیل");
                        }
                        finally
                        {
                            if (got)
                            {
                                // The mutex is released only when this thread acquired it, since
                                // releasing an unowned mutex throws.
                                mutex.ReleaseMutex();
                            }
                        }
                    }
                }, System.Threading.Tasks.TaskCreationOptions.LongRunning);
            }
            catch (Exception ex)
            {
                // Errors are logged and the timer keeps ticking, so the next minute checks again.
                clsErrorLog.Write(ex, "بررسی زمان پشتیبان ایمیل");
            }
        }

        /// <summary>ارسال پشتیبان هنگام خروج از برنامه، بنا بر تنظیم
        /// (هر بار یا روزی یک بار).</summary>
        public static void SendOnExit(IWin32Window owner)
        {
            // Returns quietly when this machine is not the server or a backup is already running.
            try
            {
                if (!CanBackupHere || running == 1)
                {
                    return;
                }
                EmailBackupSchedule schedule = LoadSchedule();
                if (schedule.OnExit == 0)
                {
                    return;
                }
                if (schedule.OnExit == 2)
                {
                    // حجم ایمیل محدود است؛ فقط روزی یک بار در خروج.
                    DateTime? lastUtc = GetTime("LastUtc");
                    // With setting 2, it skips sending if the last success falls on today's local
                    // calendar day.
                    if (lastUtc != null && lastUtc.Value.ToLocalTime().Date == DateTime.Today)
                    {
                        return;
                    }
                }
                MyEmailSettings account = clsMyEmail.Load();
                if (!account.IsConfigured)
                {
                    return;
                }
                // Runs BackupAndSend inside frmEmailProgress.Run, which supplies the progress
                // callback and the token and returns error text.
                string error = frmEmailProgress.Run(owner, "ارسال پشتیبان به ایمیل", delegate(Action<string, int> progress, CancellationToken token) { BackupAndSend(account, progress, token); });
                // The warning box appears only for a non-null error other than this one marker
                // value.
                if (error != null && error != "\u0001canceled")
                {
                    AppMessageBox.Show(owner, "پشتیبان به ایمیل فرستاده نشد:\n\n" + error, "پشتیبان ایمیل", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                // Errors here are logged only, so exiting the application continues.
                clsErrorLog.Write(ex, "پشتیبان ایمیل هنگام خروج");
            }
        }
        #endregion
    }

    /// <summary>اطلاعاتِ یک فایل پشتیبان گرفته‌شده با BACKUP DATABASE (از سرآیند
    /// آن).</summary>
    internal sealed class SqlBackupInfo
    {
        /// <summary>
        /// A plain data holder with no behavior of its own.
        /// </summary>
        public string DatabaseName, ServerName;
        public DateTime Finished;
        public long SizeBytes;
        public int VersionMajor;
        /// <summary>
        /// Files starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public List<KeyValuePair<string, char>> Files = new List<KeyValuePair<string, char>>();
    }
}
