/*
 * Takes bank-slip images that arrive from messengers or from the JSON API and stores them in a SQL
 * Server inbox table after reading them with clsBankSlip. Receive is the central path: it checks
 * for repeats, reads the slip from the image, identifies the sender or payer, looks for an
 * existing matching document, shrinks the image and inserts the row. Every database call goes
 * through Run, which creates the inbox and group tables once per connection string. A 60-second
 * phone index and learned identity keys drive sender matching. The remaining methods list, update
 * and describe inbox rows and the per-group allow list for the UI and API.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using BellaVan.ReceiptOcr;

namespace BellaVan.Classes.BankSlip
{
    /// <summary>صندوق فیش‌های رسیده از پیام‌رسان و API — مسیر دوم بعد از فیشخوان</summary>
    internal static class clsBankSlipInbox
    {
        /// <summary>
        /// Channel code for slips whose API request names no known messenger. ChannelTitle checks
        /// it before the MessengerChannel enum lookup, so it gets the "API" title even though the
        /// enum may not define 9.
        /// </summary>
        public const byte ChannelApi = 9;

        /// <summary>اجرای کار روی یک کانکشن تازه بیرون از تراکنش جاری؛ جدول‌های صندوق برای هر رشته‌ی اتصال یک بار ساخته می‌شوند.</summary>
        static void Run(Action<SqlConnection> work)
        {
            // Suppress keeps inbox reads and writes out of any ambient transaction the caller has
            // open, so they commit or fail on their own.
            using (var txn = new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                using (var c = new SqlConnection(clsPublic.strConnectionString))
                {
                    c.Open();
                    // The lock serialises the first schema run for each connection string, so
                    // SchemaSql runs once per string in each process; a null connection string is
                    // tracked under "".
                    lock (ensured)
                    {
                        if (!ensured.Contains(clsPublic.strConnectionString ?? ""))
                        {
                            // If the schema script throws, the key is not recorded, and the next
                            // Run tries the script again.
                            using (var k = new SqlCommand(SchemaSql, c)) { k.ExecuteNonQuery(); }
                            ensured.Add(clsPublic.strConnectionString ?? "");
                        }
                    }
                    // The connection is disposed as soon as work returns, so readers and commands
                    // must be finished inside the lambda.
                    work(c);
                }
            }
        }
        /// <summary>
        /// Connection strings whose schema script has already succeeded in this process; read and
        /// written only under its own lock.
        /// </summary>
        static readonly HashSet<string> ensured = new HashSet<string>();
        /// <summary>
        /// The time, connection string and list for the phone index cache. They are only read or
        /// changed while phoneLock is held.
        /// </summary>
        static DateTime phoneCacheTime = DateTime.MinValue;
        static string phoneCacheKey = "";
        static readonly object phoneLock = new object();

        /// <summary>استاندارد تنها ۱۰ رقم آخر (شماره واقعی) برای مطابقت ایمن با شماره\u200cهای خوانده\u200cشده از تصویر</summary>
        public static string Last10(string phone)
        {
            string p = clsMessenger.InternationalPhone(phone);
            return p != null && p.Length >= 10 ? p.Substring(p.Length - 10) : null;
        }

        /// <summary>نمایه‌ی موبایل و تلفن مشتری‌ها با کش ۶۰ ثانیه برای هر رشته‌ی اتصال</summary>
        sealed class PhoneRow { public long Id; public string Name = ""; public HashSet<string> Phones = new HashSet<string>(); }
        static List<PhoneRow> phoneCache;
        /// <summary>
        /// Returns the shared cached list when it belongs to the current connection string and is
        /// under 60 seconds old. Otherwise the whole index is rebuilt while the lock is held, and
        /// concurrent callers wait for the rebuild. Callers only filter the list and must not
        /// change it.
        /// </summary>
        static List<PhoneRow> PhoneIndex()
        {
            lock (phoneLock)
            {
                if (phoneCache != null && phoneCacheKey == clsPublic.strConnectionString
                    && (DateTime.Now - phoneCacheTime).TotalSeconds < 60) return phoneCache;
                var byId = new Dictionary<long, PhoneRow>();
                // Splits one stored field on any of the listed separators and drops pieces that
                // Last10 rejects. A row is created only when a usable number turns up, so
                // customers without a valid number never enter the index. The name from the first
                // usable number is the one kept.
                Action<long, string, string> add = (id, name, numbers) =>
                {
                    foreach (var num in (numbers ?? "").Split(new[] { ',', ';', '/', '،', '\n', '\r', '|' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string d = Last10(num);
                        if (d == null) continue;
                        PhoneRow row;
                        if (!byId.TryGetValue(id, out row)) byId[id] = row = new PhoneRow { Id = id, Name = name };
                        row.Phones.Add(d);
                    }
                };
                Run(c =>
                {
                    // Takes only customers that are not recycled, have type code 1, are active (a
                    // NULL Active counts as active) and have a mobile or telephone value.
                    using (var cmd = new SqlCommand("SELECT CustomerID, ISNULL(CustomerName, N''), ISNULL(CustomerMob, N''), ISNULL(CustomerTel, N'') "
                        + "FROM dbo.TblCustomer WHERE Recycle = 0 AND CustomerTypeCode = 1 AND ISNULL(Active, 1) = 1 "
                        + "AND (ISNULL(CustomerMob, N'') <> N'' OR ISNULL(CustomerTel, N'') <> N'')", c))
                    using (var r = cmd.ExecuteReader())
                        while (r.Read())
                        {
                            // Mobile and telephone go through add separately with the same id, so
                            // both feed one PhoneRow.
                            add(r.GetInt64(0), r.GetString(1).Trim(), r.GetString(2));
                            add(r.GetInt64(0), r.GetString(1).Trim(), r.GetString(3));
                        }
                    // The OBJECT_ID guard means no rows come back when TblMessengerCustomer does
                    // not exist. Phones linked there are merged into the same PhoneRow by
                    // CustomerID, and this query checks only Recycle, not type or Active.
                    using (var cmd = new SqlCommand("IF OBJECT_ID(N'dbo.TblMessengerCustomer', N'U') IS NOT NULL "
                        + "SELECT m.CustomerID, ISNULL(c.CustomerName, N''), ISNULL(m.Phone, N'') "
                        + "FROM dbo.TblMessengerCustomer m JOIN dbo.TblCustomer c ON c.CustomerID = m.CustomerID "
                        + "WHERE c.Recycle = 0 AND ISNULL(m.Phone, N'') <> N''", c))
                    using (var r = cmd.ExecuteReader())
                        while (r.Read()) add(r.GetInt64(0), r.GetString(1).Trim(), r.GetString(2));
                });
                phoneCache = byId.Values.ToList();
                phoneCacheTime = DateTime.Now;
                phoneCacheKey = clsPublic.strConnectionString;
                return phoneCache;
            }
        }

        /// <summary>کلیدهای هویت فرستنده برای حفظ در «به یاد بسپار»</summary>
        public static List<string> SenderKeys(IncomingSlip s)
        {
            // The phone key comes before the sender key. Receive stores the first key as
            // SenderKey, and ResolveSender tries the keys in this order. For example, a phone plus
            // SenderId 42 on channel 2 gives ["phone:<10 digits>", "sender:2:42"]. SenderId 0 or
            // less adds no sender key.
            var keys = new List<string>();
            string phone = Last10(s.SenderPhone);
            if (phone != null) keys.Add("phone:" + phone);
            if (s.SenderId > 0) keys.Add("sender:" + s.Channel + ":" + s.SenderId);
            return keys;
        }

        /// <summary>تشخیص فرستنده: اول از کلیدهای به یاد سپرده، بعد از شماره‌ی موبایل در پرونده‌ی مشتری‌ها</summary>
        public static SenderMatch ResolveSender(IncomingSlip s)
        {
            var m = new SenderMatch();
            var keys = SenderKeys(s);
            // Learned keys are loaded as kind 3, the same kind LearnSender and ForgetSender use. A
            // hit counts only when PersonName returns a non-empty name; otherwise the loop goes on
            // to the next key and then to the phone index.
            var known = clsBankSlip.LoadKeys(3, keys);
            foreach (string k in keys)
            {
                KeyHit hit;
                if (!known.TryGetValue(k, out hit)) continue;
                string name = clsBankSlip.PersonName(hit.Target);
                if (name.Length > 0) { m.PersonId = hit.Target; m.Name = name; m.Source = "learned"; return m; }
            }
            string phone = Last10(s.SenderPhone);
            if (phone != null)
            {
                // Falls back to the customer phone index. One matching customer gives a match with
                // source "mobile". Several give no person, and their distinct names go into
                // Ambiguous, which Receive puts into the note. No match returns the empty
                // SenderMatch.
                var found = PhoneIndex().Where(r => r.Phones.Contains(phone)).ToList();
                if (found.Count == 1) { m.PersonId = found[0].Id; m.Name = found[0].Name; m.Source = "mobile"; }
                else if (found.Count > 1) m.Ambiguous.AddRange(found.Select(r => r.Name).Distinct());
            }
            return m;
        }

        /// <summary>ذخیره یک روش فرستنده‌یابی برای دفعه‌های بعد (مثل «به یاد بسپار» در فیشخوان)</summary>
        public static void LearnSender(IEnumerable<string> keys, long personId)
        {
            // Saves the keys as kind 3, so ResolveSender finds them first next time.
            clsBankSlip.LearnKeys(3, keys, personId);
        }

        public static void ForgetSender(IEnumerable<string> keys)
        {
            // Removes kind-3 keys, usually the list from SenderKeysOf.
            clsBankSlip.ForgetKeys(3, keys);
        }

        /// <summary>
        /// Returns 40 lowercase hex characters, which fits the CHAR(40) ImageHash column. ApiSubmit
        /// also uses it as the MessageKey when the request gives no message id.
        /// </summary>
        static string Sha1(byte[] data)
        {
            using (var sha = SHA1.Create())
                return string.Concat(sha.ComputeHash(data).Select(b => b.ToString("x2")));
        }

        /// <summary>فیش‌های مستقیم از روبیکا/بله/تلگرام چند مگابایت\u200cاند — برای نگهداری در صندوق به ابعاد قابل خواندن کاهش می‌یابند</summary>
        static byte[] Shrink(byte[] bytes)
        {
            try
            {
                using (var ms = new MemoryStream(bytes))
                using (var img = Image.FromStream(ms))
                {
                    // Caps the longer side at 1800 px and never enlarges. For example, 3600×2400
                    // gives scale 0.5 and an 1800×1200 result, while 1200×800 keeps scale 1.
                    double scale = Math.Min(1.0, 1800.0 / Math.Max(img.Width, img.Height));
                    // The original bytes are kept only when no downscale is needed, the data is at
                    // most 900 KB, and it is already JPEG. A small PNG, for example, is still
                    // re-encoded to JPEG at its own size.
                    if (scale >= 1.0 && bytes.Length <= 900 * 1024 && img.RawFormat.Equals(ImageFormat.Jpeg)) return bytes;
                    int w = Math.Max(1, (int)Math.Round(img.Width * scale));
                    int h = Math.Max(1, (int)Math.Round(img.Height * scale));
                    using (var resized = new Bitmap(w, h))
                    {
                        using (var g = Graphics.FromImage(resized))
                        {
                            // The white fill means transparent areas come out white, since JPEG
                            // has no alpha channel.
                            g.Clear(Color.White);
                            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            g.DrawImage(img, 0, 0, w, h);
                        }
                        var jpeg = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                        using (var ep = new EncoderParameters(1))
                        using (var ms2 = new MemoryStream())
                        {
                            // Re-encodes as JPEG at quality 85.
                            ep.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 85L);
                            resized.Save(ms2, jpeg, ep);
                            return ms2.ToArray();
                        }
                    }
                }
            }
            catch (Exception) { return bytes; }
        }

        /// <summary>مبلغ ریالی فیش به واحد پولی برنامه (تومان یا ریال)</summary>
        public static decimal AppAmount(decimal rial)
        {
            // Slips carry rials. When the app works in toman, the amount is divided by 10 and
            // rounded with decimal Math.Round's default to-even midpoint rule. For example,
            // 1,234,565 rial becomes 123,456.5 and then 123,456 toman.
            return clsBankSlip.AppInToman ? Math.Round(rial / 10m, 0) : rial;
        }

        /// <summary>
        /// The column order is fixed at indices 0–15 for Read, and ISNULL lets Read call GetString
        /// without null checks. The trailing space lets callers append WHERE or ORDER BY directly.
        /// </summary>
        const string SelectItem = "SELECT i.InboxID, i.Channel, ISNULL(i.ChatTitle, N''), i.IsGroup, ISNULL(i.SenderPhone, ''), ISNULL(i.SenderName, N''), "
            + "i.PersonID, ISNULL(c.CustomerName, N''), ISNULL(i.PersonSource, ''), i.ReceivedTime, i.Status, ISNULL(i.Amount, 0), ISNULL(i.SlipDate, N''), "
            + "ISNULL(i.Tracking, N''), ISNULL(i.Note, N''), ISNULL(i.Caption, N'') FROM dbo.TblBankSlipInbox i "
            + "LEFT JOIN dbo.TblCustomer c ON c.CustomerID = i.PersonID ";

        public static string ChannelTitle(byte channel)
        {
            if (channel == ChannelApi) return "API";
            // A byte that is neither ChannelApi nor a MessengerChannel value is shown as "—".
            return Enum.IsDefined(typeof(MessengerChannel), channel) ? clsMessenger.Title((MessengerChannel)channel) : "—";
        }

        /// <summary>
        /// یک فیش را می‌خواند و با تطبیق فرستنده و واریزکننده در صندوق می‌گذارد.
        /// تکرار = پیامی که از همان پیام‌رسان قبلا ثبت شده یا همان تصویر از همان فرستنده در سه روز اخیر.
        /// </summary>
        public static SlipReceipt Receive(IncomingSlip s, MessengerSettings settings)
        {
            var r = new SlipReceipt();
            // Null settings count as enabled, so only an explicit SlipEnabled = false stops
            // intake.
            if (settings != null && !settings.SlipEnabled) { r.Outcome = SlipOutcome.Disabled; return r; }
            string file = null;
            try
            {
                // Images under 2000 bytes are turned away as NotSlip before any hashing or
                // reading.
                if (s.Image == null || s.Image.Length < 2000) { r.Outcome = SlipOutcome.NotSlip; return r; }
                string hash = Sha1(s.Image);
                var senderKeys = SenderKeys(s);
                // With no phone and no sender id, the sender is identified only by channel and
                // chat, so the 3-day image check then works per chat.
                string senderKey = senderKeys.Count > 0 ? senderKeys[0] : "none:" + s.Channel + ":" + s.ChatId;
                long existing = 0;
                Run(c =>
                {
                    // A repeat is either the same channel and MessageKey (the pair the unique
                    // index enforces) or the same image hash from the same sender key within the
                    // last 3 days by server time.
                    using (var cmd = new SqlCommand("SELECT TOP 1 InboxID FROM dbo.TblBankSlipInbox WHERE (Channel = @c AND MessageKey = @k) "
                        + "OR (ImageHash = @h AND SenderKey = @s AND ReceivedTime > DATEADD(day, -3, GETDATE()))", c))
                    {
                        cmd.Parameters.Add("@c", SqlDbType.TinyInt).Value = s.Channel;
                        // The same Cut lengths are used here and at insert time, so a long key
                        // compares equal to the value that was stored.
                        cmd.Parameters.Add("@k", SqlDbType.NVarChar, 120).Value = Cut(s.MessageKey, 120);
                        cmd.Parameters.Add("@h", SqlDbType.Char, 40).Value = hash;
                        cmd.Parameters.Add("@s", SqlDbType.NVarChar, 80).Value = Cut(senderKey, 80);
                        var v = cmd.ExecuteScalar();
                        existing = v == null ? 0 : Convert.ToInt64(v);
                    }
                });
                // A repeat returns the stored item without reading the slip again or inserting
                // anything.
                if (existing > 0) { r.Outcome = SlipOutcome.Repeat; r.Item = Get(existing); return r; }

                // clsBankSlip.Read takes a file path, so the bytes go to a uniquely named temp
                // file, which the finally block deletes.
                file = Path.Combine(Path.GetTempPath(), "ihesab_slipin_" + Guid.NewGuid().ToString("N") + ".img");
                File.WriteAllBytes(file, s.Image);
                var result = clsBankSlip.Read(file);
                r.Result = result;
                // A non-receipt still returns the read result in r.Result, but nothing is stored.
                if (!result.IsReceipt) { r.Outcome = SlipOutcome.NotSlip; return r; }

                r.Sender = ResolveSender(s);
                // A sender match always takes priority, recorded as "sender-learned" or
                // "sender-mobile". The payer found in the slip is consulted only when the sender
                // is unknown.
                long? personId = r.Sender.PersonId > 0 ? r.Sender.PersonId : (long?)null;
                string personSource = personId.HasValue ? ("sender-" + r.Sender.Source) : null;
                if (!personId.HasValue)
                {
                    var byPayer = clsBankSlip.MatchPerson(result, true);
                    // Payer matches that rest only on the name are dropped, so those slips stay
                    // without a person rather than getting a name-based guess.
                    if (byPayer != null && byPayer.Source != "name") { personId = byPayer.Id; personSource = "payer-" + byPayer.Source; }
                }

                decimal rial = result.AmountRial ?? 0m;
                var lookupDate = clsBankSlip.SlipDate(result.Get("date"));
                // Looks for existing documents by tracking and reference code, the amount in app
                // units, the person (0 when unknown) and the parsed slip date.
                r.Dup = clsBankSlip.FindDuplicate(new[] { result.Get("tracking"), result.Get("reference") },
                    AppAmount(rial), true, personId ?? 0, lookupDate);

                // An exact duplicate is stored with status 3, which ItemJson reports as
                // "duplicate" and which keeps it out of the open list (Status = 0). Anything else
                // starts as open.
                byte status = r.Dup.Exact ? (byte)3 : (byte)0;
                // The note shows the first duplicate document when one exists; otherwise it shows
                // up to four ambiguous sender names. A missing amount is then appended after " —
                // ".
                string note = r.Dup.Docs.Count > 0 ? ((r.Dup.Exact ? "تکراری: " : "احتمال تکراری: ") + clsBankSlip.DescribeDoc(r.Dup.Docs[0]))
                    : (r.Sender.Ambiguous.Count > 0 ? "شماره\u200cی فرستنده در پرونده\u200cی چند نفر است: " + string.Join("، ", r.Sender.Ambiguous.Take(4)) : "");
                if (result.AmountRial == null) note = (note.Length > 0 ? note + " — " : "") + "مبلغ خوانده نشد";

                // Shrinking happens after the hash, so repeat detection always compares the
                // original bytes, not the re-encoded ones.
                byte[] stored = Shrink(s.Image);
                long id = 0;
                try
                {
                    Run(c =>
                    {
                        using (var cmd = new SqlCommand("INSERT INTO dbo.TblBankSlipInbox (Channel, MessageKey, ChatID, ChatTitle, IsGroup, SenderKey, SenderPhone, "
                            + "SenderName, PersonID, PersonSource, ReceivedTime, Status, Amount, SlipDate, Tracking, Confidence, Note, Caption, ImageHash, Image, Json) "
                            + "VALUES (@c, @k, @chat, @title, @g, @sk, @sp, @sn, @p, @ps, @t, @st, @a, @d, @tr, @cf, @note, @cap, @h, @img, @json); SELECT SCOPE_IDENTITY()", c))
                        {
                            cmd.Parameters.Add("@c", SqlDbType.TinyInt).Value = s.Channel;
                            cmd.Parameters.Add("@k", SqlDbType.NVarChar, 120).Value = Cut(s.MessageKey, 120);
                            cmd.Parameters.Add("@chat", SqlDbType.BigInt).Value = s.ChatId;
                            cmd.Parameters.Add("@title", SqlDbType.NVarChar, 200).Value = Db(Cut(s.ChatTitle, 200));
                            cmd.Parameters.Add("@g", SqlDbType.Bit).Value = s.IsGroup;
                            cmd.Parameters.Add("@sk", SqlDbType.NVarChar, 80).Value = Cut(senderKey, 80);
                            cmd.Parameters.Add("@sp", SqlDbType.VarChar, 20).Value = Db(s.SenderPhone);
                            cmd.Parameters.Add("@sn", SqlDbType.NVarChar, 200).Value = Db(Cut(s.SenderName, 200));
                            cmd.Parameters.Add("@p", SqlDbType.BigInt).Value = personId.HasValue ? (object)personId.Value : DBNull.Value;
                            cmd.Parameters.Add("@ps", SqlDbType.VarChar, 20).Value = Db(personSource);
                            // A When before 1900, including default(DateTime), is replaced by the
                            // current time; SQL DATETIME cannot hold values earlier than 1753.
                            cmd.Parameters.Add("@t", SqlDbType.DateTime).Value = s.When < new DateTime(1900, 1, 1) ? DateTime.Now : s.When;
                            cmd.Parameters.Add("@st", SqlDbType.TinyInt).Value = status;
                            cmd.Parameters.Add("@a", SqlDbType.Decimal).Value = result.AmountRial.HasValue ? (object)rial : DBNull.Value;
                            cmd.Parameters.Add("@d", SqlDbType.NVarChar, 10).Value = Db(result.Get("date"));
                            // The tracking code is preferred; the reference code is stored only
                            // when tracking is empty.
                            cmd.Parameters.Add("@tr", SqlDbType.NVarChar, 40).Value = Db(Cut(result.Get("tracking").Length > 0 ? result.Get("tracking") : result.Get("reference"), 40));
                            cmd.Parameters.Add("@cf", SqlDbType.Float).Value = result.Confidence;
                            cmd.Parameters.Add("@note", SqlDbType.NVarChar, 400).Value = Db(Cut(note, 400));
                            cmd.Parameters.Add("@cap", SqlDbType.NVarChar, 400).Value = Db(Cut(s.Caption, 400));
                            cmd.Parameters.Add("@h", SqlDbType.Char, 40).Value = hash;
                            cmd.Parameters.Add("@img", SqlDbType.VarBinary, -1).Value = stored;
                            cmd.Parameters.Add("@json", SqlDbType.NVarChar, -1).Value = result.ToJson().ToString(Newtonsoft.Json.Formatting.None);
                            // SCOPE_IDENTITY comes back as a numeric value, so it is converted to
                            // the BIGINT id.
                            id = Convert.ToInt64(cmd.ExecuteScalar());
                        }
                    });
                }
                catch (SqlException x) when (x.Number == 2627 || x.Number == 2601)
                {
                    // همان پیام هم‌زمان دو بار رسید
                    r.Outcome = SlipOutcome.Repeat; return r;
                }

                // The group counter is bumped only after a successful insert. CountGroup updates
                // an existing TblBankSlipSource row and ignores its own errors.
                if (s.IsGroup) CountGroup(s.Channel, s.ChatId);

                r.Item = Get(id);
                // Exact duplicates are stored but reported as Duplicate, not Received.
                r.Outcome = r.Dup.Exact ? SlipOutcome.Duplicate : SlipOutcome.Received;
                return r;
            }
            catch (Exception ex)
            {
                // Any other failure, in reading, in SQL or elsewhere, is logged and returned as
                // Error with its message; ApiSubmit turns that into an exception.
                clsErrorLog.Write(ex, "دریافت فیش از " + ChannelTitle(s.Channel));
                r.Outcome = SlipOutcome.Error; r.Message = ex.Message;
                return r;
            }
            finally { try { if (file != null) File.Delete(file); } catch (Exception) { } }
        }

        /// <summary>
        /// Null becomes "", and longer strings are truncated to max characters to fit the column
        /// widths.
        /// </summary>
        static string Cut(string s, int max)
        {
            s = s ?? "";
            return s.Length <= max ? s : s.Substring(0, max);
        }

        /// <summary>
        /// Empty and null strings are written as NULL. SelectItem's ISNULL turns them back into ""
        /// when read.
        /// </summary>
        static object Db(string s) { return string.IsNullOrEmpty(s) ? (object)DBNull.Value : s; }

        /// <summary>
        /// Reads a row shaped by SelectItem. PersonName is "" when the LEFT JOIN finds no customer,
        /// and Amount is 0 when no amount was read.
        /// </summary>
        static SlipItem Read(SqlDataReader r)
        {
            var it = new SlipItem
            {
                Id = r.GetInt64(0), Channel = r.GetByte(1), ChatTitle = r.GetString(2), IsGroup = r.GetBoolean(3),
                SenderPhone = r.GetString(4), SenderName = r.GetString(5),
            };
            it.PersonId = r.IsDBNull(6) ? (long?)null : r.GetInt64(6);
            it.PersonName = r.GetString(7);
            it.PersonSource = r.GetString(8);
            it.Received = r.GetDateTime(9);
            it.Status = r.GetByte(10);
            it.Amount = r.GetDecimal(11);
            it.SlipDate = r.GetString(12);
            it.Tracking = r.GetString(13);
            it.Note = r.GetString(14);
            it.Caption = r.GetString(15);
            return it;
        }

        /// <summary>
        /// Returns null when no row has that id.
        /// </summary>
        public static SlipItem Get(long id)
        {
            SlipItem item = null;
            Run(c =>
            {
                using (var cmd = new SqlCommand(SelectItem + "WHERE i.InboxID = @id", c))
                {
                    cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = id;
                    using (var r = cmd.ExecuteReader()) { if (r.Read()) item = Read(r); }
                }
            });
            return item;
        }

        public static List<SlipItem> List(bool includeClosed, int limit)
        {
            var items = new List<SlipItem>();
            Run(c =>
            {
                // Without includeClosed, only status-0 rows are listed. Rows come newest id first,
                // and a limit below 1 becomes 1.
                using (var cmd = new SqlCommand(SelectItem + (includeClosed ? "" : "WHERE i.Status = 0 ") + "ORDER BY i.InboxID DESC OFFSET 0 ROWS FETCH NEXT @n ROWS ONLY", c))
                {
                    cmd.Parameters.Add("@n", SqlDbType.Int).Value = Math.Max(1, limit);
                    using (var r = cmd.ExecuteReader()) while (r.Read()) items.Add(Read(r));
                }
            });
            // Fills DocNumber and AccountId for items whose tracking code and amount match a
            // recorded payment.
            MarkRegistered(items);
            return items;
        }

        /// <summary>«ثبت‌شده» یعنی سندی با همان کد پیگیری و همان مبلغ وجود دارد — فیش بدون کد پیگیری علامت نمی\u200cخورد</summary>
        static void MarkRegistered(List<SlipItem> items)
        {
            // Only items with at least 4 tracking characters and a positive amount take part.
            // Codes that drop below 4 characters after Normalize are skipped, and duplicates are
            // removed before the query.
            var codes = items.Where(i => i.Tracking.Length >= 4 && i.Amount > 0m)
                .Select(i => clsPayTracking.Normalize(i.Tracking)).Where(c => c.Length >= 4).Distinct().ToList();
            if (codes.Count == 0) return;
            try
            {
                // Makes sure the payment-tracking schema exists before it is queried; any failure
                // falls into the catch below.
                clsPayTracking.TryEnsureSchema();
                const byte exist = 1;
                var rows = new List<Tuple<string, decimal, long, long>>();
                Run(c =>
                {
                    using (var cmd = new SqlCommand())
                    {
                        cmd.Connection = c;
                        var keys = new List<string>();
                        // One parameter per distinct code builds the IN list, so the parameter
                        // count grows with the number of codes, which is bounded by the List
                        // limit.
                        for (int i = 0; i < codes.Count; i++) { keys.Add("@k" + i); cmd.Parameters.Add("@k" + i, SqlDbType.NVarChar, 60).Value = codes[i]; }
                        cmd.Parameters.Add("@e", SqlDbType.TinyInt).Value = exist;
                        // Joins each tracking row to its account, keeping only accounts whose
                        // Recycle equals the exist constant.
                        cmd.CommandText = "SELECT t.TrackingCode, t.Amount, ta.DocumentNumber, ta.AccountID "
                            + "FROM dbo.TblPayTracking t JOIN dbo.TblAccount ta ON ta.AccountID = t.AccountID "
                            + "WHERE ta.Recycle = @e AND t.TrackingCode IN (" + string.Join(",", keys) + ")";
                        using (var r = cmd.ExecuteReader())
                            while (r.Read()) rows.Add(Tuple.Create(r.GetString(0), r.GetDecimal(1), Convert.ToInt64(r.GetValue(2)), r.GetInt64(3)));
                    }
                });
                foreach (var item in items)
                {
                    string code = clsPayTracking.Normalize(item.Tracking);
                    // Inbox amounts are in rials while tracking amounts are in app units, so each
                    // item is converted before comparing. For example, with toman enabled, a
                    // 500,000-rial slip matches a tracking row of 50,000. The first matching row
                    // wins.
                    decimal app = AppAmount(item.Amount);
                    var hit = rows.FirstOrDefault(x => x.Item1 == code && x.Item2 == app);
                    if (hit != null) { item.DocNumber = hit.Item3; item.AccountId = hit.Item4; }
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "وضعیت ثبت فیش‌های دریافتی"); }
        }

        public static int PendingCount()
        {
            // Counts open items among the newest 200 that have no matching document, so the result
            // never exceeds 200. Any failure reports 0.
            try { return List(false, 200).Count(i => i.DocNumber == 0); } catch (Exception) { return 0; }
        }

        /// <summary>
        /// Returns the stored, possibly shrunk, image, or null when the id is missing.
        /// </summary>
        public static byte[] ImageOf(long id)
        {
            byte[] bytes = null;
            Run(c =>
            {
                using (var cmd = new SqlCommand("SELECT Image FROM dbo.TblBankSlipInbox WHERE InboxID = @id", c))
                {
                    cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = id;
                    bytes = cmd.ExecuteScalar() as byte[];
                }
            });
            return bytes;
        }

        /// <summary>کلیدهای هویتی که باید با «فراموش کن» برای همین فرستنده حذف شوند</summary>
        public static List<string> SenderKeysOf(long id)
        {
            var keys = new List<string>();
            Run(c =>
            {
                using (var cmd = new SqlCommand("SELECT Channel, SenderKey, ISNULL(SenderPhone, '') FROM dbo.TblBankSlipInbox WHERE InboxID = @id", c))
                {
                    cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = id;
                    using (var r = cmd.ExecuteReader())
                        if (r.Read())
                        {
                            string phone = Last10(r.GetString(2));
                            if (phone != null) keys.Add("phone:" + phone);
                            string senderKey = r.GetString(1);
                            if (senderKey.StartsWith("sender:", StringComparison.Ordinal)) keys.Add(senderKey);
                        }
                }
            });
            return keys;
        }

        /// <summary>
        /// Records the current user and server time along with the new status. Values 0–3 are the
        /// ones ItemJson names.
        /// </summary>
        public static void SetStatus(long id, byte status)
        {
            Run(c =>
            {
                using (var cmd = new SqlCommand("UPDATE dbo.TblBankSlipInbox SET Status = @s, HandledBy = @u, HandledTime = GETDATE() WHERE InboxID = @id", c))
                {
                    cmd.Parameters.Add("@s", SqlDbType.TinyInt).Value = status;
                    cmd.Parameters.Add("@u", SqlDbType.Int).Value = (int)clsPublic.shortUserID;
                    cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = id;
                    cmd.ExecuteNonQuery();
                }
            });
        }

        /// <summary>یادداشت می‌گذارد که شماره را خود فرستنده اعلام کرده تا حسابدار کورکورانه به آن اتکا نکند</summary>
        public static void MarkUnverifiedPhone(long id)
        {
            // Appends a fixed warning after " — " to any existing note and truncates to 400
            // characters to fit the column. Each call appends the warning again.
            Run(c =>
            {
                using (var cmd = new SqlCommand("UPDATE dbo.TblBankSlipInbox SET Note = LEFT(CASE WHEN ISNULL(Note, N'') = N'' THEN N'' ELSE Note + N' — ' END "
                    + "+ N'شماره را خود فرستنده اعلام کرده (روبیکا تایید نمی\u200cکند)', 400) WHERE InboxID = @id", c))
                {
                    cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = id;
                    cmd.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// Sets the person and the source code that PersonSourceTitle turns into a label.
        /// </summary>
        public static void SetPerson(long id, long personId, string source)
        {
            Run(c =>
            {
                using (var cmd = new SqlCommand("UPDATE dbo.TblBankSlipInbox SET PersonID = @p, PersonSource = @s WHERE InboxID = @id", c))
                {
                    cmd.Parameters.Add("@p", SqlDbType.BigInt).Value = personId;
                    cmd.Parameters.Add("@s", SqlDbType.VarChar, 20).Value = source;
                    cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = id;
                    cmd.ExecuteNonQuery();
                }
            });
        }

        public static string PersonSourceTitle(string source)
        {
            // Unknown or null sources, including any other "payer-…" source Receive may store,
            // give "".
            switch (source ?? "")
            {
                case "sender-learned": return "فرستنده (به یاد مانده)";
                case "sender-mobile": return "موبایل فرستنده";
                case "payer-learned": return "واریزکننده (به یاد مانده)";
                case "payer-number": return "شماره\u200cی واریزکننده";
                case "manual": return "انتخاب حسابدار";
                default: return "";
            }
        }

        // ===== فهرست گروه‌ها: هر گروه تازه ثبت می‌شود و به‌طور پیش‌فرض مجاز است =====

        /// <summary>گروه‌های جدید به‌طور پیش‌فرض مجازند — کاربر فقط گروه‌های مزاحم را غیرفعال می‌کند.</summary>
        public static bool GroupAllowed(byte channel, long chatId, string title)
        {
            // Unless the database confirms otherwise, a group counts as allowed, including when
            // the call fails; the error is logged and true is returned.
            bool allowed = true;
            try
            {
                Run(c =>
                {
                    // Updates the title and last-seen time, or inserts the group as allowed with
                    // count 0 when no row changed, then reads Allowed back in the same batch.
                    using (var cmd = new SqlCommand("UPDATE dbo.TblBankSlipSource SET Title = @t, LastSeen = GETDATE() WHERE Channel = @c AND ChatID = @id; "
                        + "IF @@ROWCOUNT = 0 INSERT INTO dbo.TblBankSlipSource (Channel, ChatID, Title, Allowed, LastSeen, SlipCount) VALUES (@c, @id, @t, 1, GETDATE(), 0); "
                        + "SELECT Allowed FROM dbo.TblBankSlipSource WHERE Channel = @c AND ChatID = @id", c))
                    {
                        cmd.Parameters.Add("@c", SqlDbType.TinyInt).Value = channel;
                        cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = chatId;
                        cmd.Parameters.Add("@t", SqlDbType.NVarChar, 200).Value = Db(Cut(title, 200));
                        allowed = Convert.ToBoolean(cmd.ExecuteScalar());
                    }
                });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ثبت گروه فیش"); }
            return allowed;
        }

        /// <summary>
        /// Increments the slip count only when the group row already exists; errors are ignored.
        /// </summary>
        static void CountGroup(byte channel, long chatId)
        {
            try
            {
                Run(c =>
                {
                    using (var cmd = new SqlCommand("UPDATE dbo.TblBankSlipSource SET SlipCount = SlipCount + 1 WHERE Channel = @c AND ChatID = @id", c))
                    {
                        cmd.Parameters.Add("@c", SqlDbType.TinyInt).Value = channel;
                        cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = chatId;
                        cmd.ExecuteNonQuery();
                    }
                });
            }
            catch (Exception) { }
        }

        /// <summary>
        /// One row of TblBankSlipSource, as shown in the group list.
        /// </summary>
        internal sealed class GroupInfo
        {
            public byte Channel; public long ChatId; public string Title = ""; public bool Allowed;
            public DateTime LastSeen; public int SlipCount;
        }

        /// <summary>
        /// Returns every group, most recently seen first.
        /// </summary>
        public static List<GroupInfo> Groups()
        {
            var list = new List<GroupInfo>();
            Run(c =>
            {
                using (var cmd = new SqlCommand("SELECT Channel, ChatID, ISNULL(Title, N''), Allowed, LastSeen, SlipCount FROM dbo.TblBankSlipSource ORDER BY LastSeen DESC", c))
                using (var r = cmd.ExecuteReader())
                    while (r.Read())
                        list.Add(new GroupInfo { Channel = r.GetByte(0), ChatId = r.GetInt64(1), Title = r.GetString(2), Allowed = r.GetBoolean(3), LastSeen = r.GetDateTime(4), SlipCount = r.GetInt32(5) });
            });
            return list;
        }

        /// <summary>
        /// Lets the user turn a group off or back on; GroupAllowed keeps that setting and only
        /// updates the title and last-seen time.
        /// </summary>
        public static void SetGroupAllowed(byte channel, long chatId, bool allowed)
        {
            Run(c =>
            {
                using (var cmd = new SqlCommand("UPDATE dbo.TblBankSlipSource SET Allowed = @a WHERE Channel = @c AND ChatID = @id", c))
                {
                    cmd.Parameters.Add("@a", SqlDbType.Bit).Value = allowed;
                    cmd.Parameters.Add("@c", SqlDbType.TinyInt).Value = channel;
                    cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = chatId;
                    cmd.ExecuteNonQuery();
                }
            });
        }

        // ===== API: پذیرش فیش از سامانه‌های خارجی =====

        const string SchemaSql = @"
IF OBJECT_ID(N'dbo.TblBankSlipInbox', N'U') IS NULL
CREATE TABLE dbo.TblBankSlipInbox (
    InboxID       BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblBankSlipInbox PRIMARY KEY,
    Channel       TINYINT NOT NULL,
    MessageKey    NVARCHAR(120) NOT NULL,
    ChatID        BIGINT NOT NULL CONSTRAINT DF_TblBankSlipInbox_Chat DEFAULT 0,
    ChatTitle     NVARCHAR(200) NULL,
    IsGroup       BIT NOT NULL CONSTRAINT DF_TblBankSlipInbox_Group DEFAULT 0,
    SenderKey     NVARCHAR(80) NOT NULL,
    SenderPhone   VARCHAR(20) NULL,
    SenderName    NVARCHAR(200) NULL,
    PersonID      BIGINT NULL,
    PersonSource  VARCHAR(20) NULL,
    ReceivedTime  DATETIME NOT NULL CONSTRAINT DF_TblBankSlipInbox_Time DEFAULT GETDATE(),
    Status        TINYINT NOT NULL CONSTRAINT DF_TblBankSlipInbox_Status DEFAULT 0,
    Amount        DECIMAL(19,0) NULL,
    SlipDate      NVARCHAR(10) NULL,
    Tracking      NVARCHAR(40) NULL,
    Confidence    FLOAT NULL,
    Note          NVARCHAR(400) NULL,
    Caption       NVARCHAR(400) NULL,
    ImageHash     CHAR(40) NOT NULL,
    Image         VARBINARY(MAX) NOT NULL,
    Json          NVARCHAR(MAX) NULL,
    HandledBy     INT NULL,
    HandledTime   DATETIME NULL);
IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'UX_TblBankSlipInbox_Msg') CREATE UNIQUE INDEX UX_TblBankSlipInbox_Msg ON dbo.TblBankSlipInbox (Channel, MessageKey);
IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_TblBankSlipInbox_Status') CREATE INDEX IX_TblBankSlipInbox_Status ON dbo.TblBankSlipInbox (Status, InboxID);
IF OBJECT_ID(N'dbo.TblBankSlipSource', N'U') IS NULL
CREATE TABLE dbo.TblBankSlipSource (
    Channel   TINYINT NOT NULL,
    ChatID    BIGINT NOT NULL,
    Title     NVARCHAR(200) NULL,
    Allowed   BIT NOT NULL CONSTRAINT DF_TblBankSlipSource_Allowed DEFAULT 1,
    LastSeen  DATETIME NOT NULL CONSTRAINT DF_TblBankSlipSource_Seen DEFAULT GETDATE(),
    SlipCount INT NOT NULL CONSTRAINT DF_TblBankSlipSource_Count DEFAULT 0,
    CONSTRAINT PK_TblBankSlipSource PRIMARY KEY (Channel, ChatID))";

        /// <summary>
        /// Throws UnauthorizedAccessException when the mobile-command user check reports a problem
        /// or the user lacks the "doc.receipt.new" permission.
        /// </summary>
        static void CheckApiAccess(short userId)
        {
            string denied = Mobile.clsMobileCommands.UserProblem(userId);
            if (denied != null) throw new UnauthorizedAccessException(denied);
            if (!clsAccess.For(userId).Can("doc.receipt.new")) throw new UnauthorizedAccessException("اجازه‌ی ثبت دریافت را ندارید.");
        }

        /// <summary>
        /// A DocNumber above 0 reports "registered" whatever the status. Otherwise 0 is "new", 1
        /// "ignored", 2 "done", and any other value "duplicate". amountRial stays in rials, and
        /// receivedAt uses an invariant ISO-style format with no time zone.
        /// </summary>
        static JObject ItemJson(SlipItem i)
        {
            return new JObject
            {
                { "id", i.Id }, { "channel", i.ChannelTitle }, { "group", i.IsGroup ? i.ChatTitle : "" },
                { "senderName", i.SenderName }, { "senderPhone", i.SenderPhone },
                { "personId", i.PersonId.HasValue ? (JToken)i.PersonId.Value : JValue.CreateNull() }, { "personName", i.PersonName }, { "personSource", i.PersonSource },
                { "receivedAt", i.Received.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) },
                { "status", i.DocNumber > 0 ? "registered" : (i.Status == 0 ? "new" : (i.Status == 2 ? "done" : (i.Status == 1 ? "ignored" : "duplicate"))) },
                { "amountRial", i.Amount }, { "date", i.SlipDate }, { "tracking", i.Tracking }, { "note", i.Note },
                { "documentNumber", i.DocNumber > 0 ? (JToken)i.DocNumber : JValue.CreateNull() },
            };
        }

        /// <summary>ثبت فیش از سامانه‌های دیگر؛ تصویر به base64 می‌آید و همان مسیر صندوق را طی می‌کند.</summary>
        public static JObject ApiSubmit(JObject data, short userId)
        {
            // Access and readiness are checked before the payload is parsed; a readiness problem
            // is raised as ArgumentException.
            CheckApiAccess(userId);
            string reason = clsBankSlip.NotReadyReason();
            if (reason != null) throw new ArgumentException(reason);

            // A null body gives a null image and the error on the next line, so later reads of
            // data always have an object.
            string b64 = (string)(data == null ? null : data["image"]);
            if (string.IsNullOrWhiteSpace(b64)) throw new ArgumentException("تصویر فیش (image به base64) را بفرستید.");
            int comma = b64.IndexOf(',');
            // Strips a data-URL prefix. For example, "data:image/jpeg;base64,AAAA" becomes "AAAA".
            // Other strings are decoded as they are.
            if (b64.StartsWith("data:", StringComparison.OrdinalIgnoreCase) && comma > 0) b64 = b64.Substring(comma + 1);
            byte[] bytes;
            try { bytes = Convert.FromBase64String(b64.Trim()); }
            catch (FormatException) { throw new ArgumentException("image باید base64 باشد."); }
            // The 8 MB limit applies to the decoded bytes, not to the base64 text.
            if (bytes.Length > 8 * 1024 * 1024) throw new ArgumentException("تصویر بزرگ‌تر از ۸ مگابایت است.");

            string channel = ((string)data["channel"] ?? "").Trim().ToLowerInvariant();
            // Only "whatsapp", "bale" and "telegram" (case-insensitive) map to messenger channels;
            // anything else, including a missing value, uses ChannelApi.
            byte ch = channel == "whatsapp" ? (byte)MessengerChannel.WhatsApp
                : (channel == "bale" ? (byte)MessengerChannel.Bale : (channel == "telegram" ? (byte)MessengerChannel.Telegram : ChannelApi));

            string senderPhone = clsMessenger.InternationalPhone((string)data["senderPhone"]);
            string messageId = ((string)data["messageId"] ?? "").Trim();
            var msg = new IncomingSlip
            {
                Channel = ch,
                MessageKey = messageId.Length > 0 ? "api:" + messageId : "api:" + Sha1(bytes),
                ChatTitle = ((string)data["chatTitle"] ?? "").Trim(),
                IsGroup = data["group"] != null && data["group"].Type == JTokenType.Boolean && (bool)data["group"],
                SenderPhone = senderPhone,
                SenderName = ((string)data["senderName"] ?? "").Trim(),
                Caption = ((string)data["caption"] ?? "").Trim(),
                Image = bytes,
            };
            // The messenger settings are loaded, so turning slips off for messengers also makes
            // API submissions return Disabled.
            SlipReceipt r = Receive(msg, clsMessenger.Load());

            var result = new JObject { { "outcome", r.Outcome.ToString().ToLowerInvariant() } };
            // Only Error becomes an exception; NotSlip, Disabled, Repeat and Duplicate are
            // returned as normal outcomes.
            if (r.Outcome == SlipOutcome.Error) throw new ArgumentException(r.Message);
            if (r.Item != null) result["item"] = ItemJson(r.Item);
            if (r.Result != null) result["slip"] = r.Result.ToJson();
            result["senderMatch"] = new JObject { { "personId", r.Sender.PersonId > 0 ? (JToken)r.Sender.PersonId : JValue.CreateNull() }, { "personName", r.Sender.Name }, { "source", r.Sender.Source }, { "ambiguous", new JArray(r.Sender.Ambiguous) } };
            return result;
        }

        /// <summary>فهرست صندوق برای سامانه‌های دیگر (all برای همه‌ی فیش‌ها، limit حداکثر ۵۰۰)</summary>
        public static JObject ApiInbox(JObject data, short userId)
        {
            CheckApiAccess(userId);
            // all counts only as a JSON boolean true. limit is clamped to 1–500 and defaults to
            // 100 when absent.
            bool includeClosed = data != null && data["all"] != null && data["all"].Type == JTokenType.Boolean && (bool)data["all"];
            int limit = data != null && data["limit"] != null ? Math.Max(1, Math.Min(500, (int)data["limit"])) : 100;
            return new JObject { { "items", new JArray(List(includeClosed, limit).Select(ItemJson)) } };
        }
    }
}
