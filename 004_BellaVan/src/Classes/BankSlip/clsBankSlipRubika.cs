/*
 * Pulls new updates from the Rubika bot API, turns photo messages into bank-slip submissions and
 * answers the senders. Poll reads the saved getUpdates offset, fetches up to 50 updates, hands
 * each to Handle and then stores next_offset_id so the next poll resumes from there. Handle greets
 * on bot start, stores a phone number shared through the keypad button, prompts unidentified
 * private senders at most hourly, and for images downloads the file, passes it to
 * clsBankSlipInbox.Receive and replies from the outcome. Chat info and prompt times are cached in
 * process memory, while the offset and linked phones live in the database.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Transactions;

namespace BellaVan.Classes.BankSlip
{
    internal static class clsBankSlipRubika
    {
        /// <summary>نشانی پایه‌ی API ربات روبیکا</summary>
        internal static string ApiBase = "https://botapi.rubika.ir/v3/";
        /// <summary>
        /// Channel number sent with every slip from this class and used in the group permission
        /// check.
        /// </summary>
        private static readonly byte ChannelId = 4;

        /// <summary>در نخستین کشیدن، پیام‌های قدیمی‌تر از ده دقیقه پیش از اجرا کنار گذاشته می‌شوند</summary>
        private static readonly DateTime started = DateTime.Now.AddMinutes(-10);
        /// <summary>
        /// Key is the Rubika chat id and the value is (is group, title), filled by ChatInfo.
        /// Entries are only ever added, so each chat is looked up at most once per process.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Tuple<bool, string>> chats =
            new ConcurrentDictionary<string, Tuple<bool, string>>();
        /// <summary>آخرین درخواست شماره در هر گپ/کاربر (در حافظه): برای جلوگیری از تکرار پیام</summary>
        private static readonly ConcurrentDictionary<string, DateTime> asked =
            new ConcurrentDictionary<string, DateTime>();

        /// <summary>
        /// All three must hold: settings present, slip intake switched on, and a non-blank bot
        /// token.
        /// </summary>
        public static bool Available(MessengerSettings s)
        {
            return s != null && s.SlipEnabled && !string.IsNullOrWhiteSpace(s.RubikaToken);
        }

        /// <summary>
        /// فراخوانی API روبیکا. پاسخ‌های غیرِ 200 هم به‌جای استثنای شبکه خوانده می‌شوند
        /// و اگر وضعیتشان OK نباشد، با متنی که روبیکا داده استثنا می‌شوند.
        /// </summary>
        private static JObject Call(MessengerSettings s, string method, JObject body)
        {
            // The trimmed token sits in the URL path before the method name, so every call is a
            // POST to base + token + "/" + method.
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(ApiBase + s.RubikaToken.Trim() + "/" + method);
            req.Method = "POST";
            req.ContentType = "application/json";
            req.UserAgent = "iHesab";
            // 40 seconds covers both waiting for the response and each read or write on the
            // stream.
            req.Timeout = req.ReadWriteTimeout = 40000;
            // A null body is sent as an empty JSON object "{}".
            byte[] data = Encoding.UTF8.GetBytes((body ?? new JObject()).ToString(Newtonsoft.Json.Formatting.None));
            req.ContentLength = data.Length;
            using (Stream rs = req.GetRequestStream()) { rs.Write(data, 0, data.Length); }

            string json;
            try
            {
                // A non-success HTTP status makes GetResponse throw WebException, which the catch
                // below handles.
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                    json = sr.ReadToEnd();
            }
            catch (WebException e)
            {
                // With no HTTP response (timeout, name lookup, connection failure) there is
                // nothing to read, so the original exception is rethrown.
                HttpWebResponse hr = e.Response as HttpWebResponse;
                if (hr == null) throw;
                // The error body is read like a normal one, so Rubika's own status and dev_message
                // reach the caller instead of a bare HTTP error.
                using (HttpWebResponse hh = hr)
                using (StreamReader sr = new StreamReader(hh.GetResponseStream(), Encoding.UTF8))
                    json = sr.ReadToEnd();
            }

            // A body that is not a JSON object makes Parse throw, and that exception goes to the
            // caller.
            JObject res = JObject.Parse(json);
            string st = res.Value<string>("status");
            // The comparison ignores case, and a response with no status field at all counts as
            // success.
            if (st != null && !st.Equals("OK", StringComparison.OrdinalIgnoreCase))
            {
                string dev = res.Value<string>("dev_message");
                throw new InvalidOperationException("روبیکا: " + st + (dev != null ? " — " + dev : ""));
            }
            // Callers read fields from inside the "data" envelope; when it is missing or not an
            // object, the whole response is returned instead.
            return res["data"] as JObject ?? res;
        }

        /// <summary>
        /// جواب به فرستنده؛ خطای ارسال فقط ثبت می‌شود و کار را متوقف نمی‌کند.
        /// </summary>
        private static void Send(MessengerSettings s, string chatId, string text, string replyTo, bool askPhone)
        {
            try
            {
                JObject body = new JObject
                {
                    { "chat_id", chatId },
                    { "text", clsDigits.Convert(text) }
                };
                // Handle passes a message id only for group chats, so private replies are never
                // threaded.
                if (!string.IsNullOrEmpty(replyTo)) body["reply_to_message_id"] = replyTo;
                // The single AskMyPhoneNumber button makes the user's reply arrive as a
                // contact_message, which Handle saves through SaveUser.
                if (askPhone)
                {
                    // دکمه‌ی فرستادن شماره‌ی موبایل برای کاربر
                    body["chat_keypad_type"] = "New";
                    body["chat_keypad"] = new JObject
                    {
                        { "rows", new JArray(new JObject { { "buttons", new JArray(new JObject
                        {
                            { "id", "phone" }, { "type", "AskMyPhoneNumber" }, { "button_text", "📱 ارسال شماره موبایل" }
                        }) } }) },
                        { "resize_keyboard", true }, { "one_time_keyboard", true }
                    };
                }
                // The response is ignored; any failure is only logged below, so a lost reply never
                // stops slip handling.
                Call(s, "sendMessage", body);
            }
            catch (Exception e) { clsErrorLog.Write(e, "جواب به فرستنده‌ی روبیکا"); }
        }

        /// <summary>گروه بودن گپ و عنوان آن (در حافظه نگه داشته می‌شود)</summary>
        private static Tuple<bool, string> ChatInfo(MessengerSettings s, string chatId)
        {
            Tuple<bool, string> info;
            // A cached entry returns at once, with no API call.
            if (chats.TryGetValue(chatId, out info)) return info;
            try
            {
                JObject res = Call(s, "getChat", new JObject { { "chat_id", chatId } });
                // The chat object may be nested under "chat" or be the data object itself.
                JObject ch = res["chat"] as JObject ?? res;
                string type = ch.Value<string>("chat_type") ?? "";
                // Both Group and Channel count as group; any other type, including a missing one,
                // counts as a private chat.
                bool group = type.Equals("Group", StringComparison.OrdinalIgnoreCase)
                          || type.Equals("Channel", StringComparison.OrdinalIgnoreCase);
                info = Tuple.Create(group, (ch.Value<string>("title") ?? "").Trim());
            }
            catch (Exception) { info = Tuple.Create(chatId.StartsWith("g", StringComparison.OrdinalIgnoreCase), ""); } // در شک، به‌ظن گروه
            // Fallback results are cached too, so after a failed getChat the guess from the id
            // prefix "g" stays in force for that chat until restart.
            chats[chatId] = info;
            return info;
        }

        /// <summary>
        /// Row name in TblOption that holds the last getUpdates offset.
        /// </summary>
        private const string OffsetOption = "Messenger.RubikaOffset";

        /// <summary>آخرین آفست ذخیره‌شده‌ی getUpdates</summary>
        private static string SavedOffset()
        {
            string v = null;
            Run(delegate(SqlConnection c)
            {
                using (SqlCommand cmd = new SqlCommand("SELECT OptionValueText FROM dbo.TblOption WHERE OptionName = @n", c))
                {
                    cmd.Parameters.Add("@n", SqlDbType.NVarChar, 100).Value = OffsetOption;
                    object o = cmd.ExecuteScalar();
                    v = (o == null || o is DBNull) ? null : Convert.ToString(o);
                }
            });
            // A missing row, a NULL value or a blank string all give null, which Poll treats as
            // the first run.
            return string.IsNullOrWhiteSpace(v) ? null : v.Trim();
        }
        private static void SaveOffset(string offset)
        {
            Run(delegate(SqlConnection c)
            {
                // Update-then-insert upsert keeps one row for this option name.
                using (SqlCommand cmd = new SqlCommand("UPDATE dbo.TblOption SET OptionValueText = @v WHERE OptionName = @n; IF @@ROWCOUNT = 0 INSERT INTO dbo.TblOption (OptionName, OptionValueText) VALUES (@n, @v)", c))
                {
                    cmd.Parameters.Add("@n", SqlDbType.NVarChar, 100).Value = OffsetOption;
                    // Size -1 maps the parameter to nvarchar(max).
                    cmd.Parameters.Add("@v", SqlDbType.NVarChar, -1).Value = offset;
                    cmd.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// Every database access in this class goes through here: a new connection outside any
        /// ambient transaction, so writes commit on their own whatever the caller's transaction
        /// does.
        /// </summary>
        private static void Run(Action<SqlConnection> work)
        {
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection c = new SqlConnection(clsPublic.strConnectionString))
            {
                c.Open();
                // کاربرانی که شماره‌شان را با دکمه فرستاده‌اند (جدول ساده؛ فقط برای درگاهی که شماره نمی‌دهد)
                using (SqlCommand tb = new SqlCommand("IF OBJECT_ID(N'dbo.TblBankSlipRubikaUser', N'U') IS NULL CREATE TABLE dbo.TblBankSlipRubikaUser (UserID NVARCHAR(80) NOT NULL CONSTRAINT PK_TblBankSlipRubikaUser PRIMARY KEY, Phone VARCHAR(20) NULL, DisplayName NVARCHAR(150) NULL, LinkTime DATETIME NOT NULL CONSTRAINT DF_TblBankSlipRubikaUser_Time DEFAULT GETDATE())", c))
                    tb.ExecuteNonQuery();
                // The user table is created if it is absent before each piece of work, so the
                // queries here never hit a missing table.
                work(c);
            }
        }

        /// <summary>شماره ذخیره‌شده کاربر از روبیکا</summary>
        public static string PhoneOfUser(string userId)
        {
            string phone = null;
            Run(delegate(SqlConnection c)
            {
                using (SqlCommand cmd = new SqlCommand("SELECT Phone FROM dbo.TblBankSlipRubikaUser WHERE UserID = @u", c))
                {
                    cmd.Parameters.Add("@u", SqlDbType.NVarChar, 80).Value = userId;
                    object v = cmd.ExecuteScalar();
                    phone = (v == null || v is DBNull) ? null : Convert.ToString(v);
                }
            });
            // Null when the user never shared a number or the stored phone is NULL.
            return phone;
        }
        private static void SaveUser(string userId, string phone, string name)
        {
            Run(delegate(SqlConnection c)
            {
                // LinkTime is refreshed on update; on insert the column default fills it.
                using (SqlCommand cmd = new SqlCommand("UPDATE dbo.TblBankSlipRubikaUser SET Phone = @p, DisplayName = @n, LinkTime = GETDATE() WHERE UserID = @u; IF @@ROWCOUNT = 0 INSERT INTO dbo.TblBankSlipRubikaUser (UserID, Phone, DisplayName) VALUES (@u, @p, @n)", c))
                {
                    cmd.Parameters.Add("@u", SqlDbType.NVarChar, 80).Value = userId;
                    cmd.Parameters.Add("@p", SqlDbType.VarChar, 20).Value = phone;
                    // A null name becomes "", and longer names are cut to the 150-character column
                    // size.
                    cmd.Parameters.Add("@n", SqlDbType.NVarChar, 150).Value = (name ?? "").Length <= 150 ? (name ?? "") : name.Substring(0, 150);
                    cmd.ExecuteNonQuery();
                }
            });
        }

        /// <summary>
        /// کشیدن پیام‌های تازه با getUpdates از آخرین آفست ذخیره‌شده.
        /// </summary>
        public static int Poll(MessengerSettings s)
        {
            // A null offset marks the first run; Handle then drops messages older than the started
            // cutoff.
            string last = SavedOffset();
            JObject body = new JObject { { "limit", "50" } };
            // Without a saved offset, offset_id is left out of the request body.
            if (last != null) body["offset_id"] = last;
            JObject data = Call(s, "getUpdates", body);
            // A response with no updates array is treated as an empty batch.
            JArray updates = data["updates"] as JArray ?? new JArray();
            int done = 0;
            // Elements that are not JSON objects are skipped by OfType.
            foreach (JObject u in updates.OfType<JObject>())
            {
                try
                {
                    // An update that throws is logged and skipped; the rest of the batch still
                    // runs.
                    done += Handle(s, u, last == null);
                }
                catch (Exception e) { clsErrorLog.Write(e, "روبیکا: پیام"); }
            }
            // The offset moves to next_offset_id even if some updates failed. If getUpdates itself
            // throws, the exception leaves Poll and the offset is not changed.
            string next = data.Value<string>("next_offset_id");
            // Writing is skipped when the offset is empty or unchanged.
            if (!string.IsNullOrEmpty(next) && next != last) SaveOffset(next);
            return done;
        }

        /// <summary>
        /// پردازش تکی:
        /// • شروع ربات: خوش‌آمد و درخواست شماره
        /// • شماره‌ی فرستاده‌شده با دکمه: ذخیره
        /// • عکس فیش: دریافت، ثبت در صندوق فیش‌ها و جواب
        /// </summary>
        internal static int Handle(MessengerSettings s, JObject update, bool firstRun)
        {
            // Returns 1 only for an image that became a stored or duplicate slip, and 0 in every
            // other case.
            string type = update.Value<string>("type") ?? "";
            string chatId = update.Value<string>("chat_id") ?? "";
            if (chatId.Length == 0) return 0;

            // Bot start gets the welcome text with the phone keypad, not threaded to any message.
            if (type == "StartedBot")
            {
                Send(s, chatId, "سلام! 👋\n"
                    + "عکس فیش بانکی را همین‌جا بفرستید تا به حسابدار برسد. "
                    + "برای شناسایی شما، دکمه‌ی «ارسال شماره موبایل» را بزنید.", null, true);
                return 0;
            }

            JObject m = update["new_message"] as JObject;
            // Only NewMessage updates that carry a new_message object go on; messages from bots
            // are dropped next.
            if (type != "NewMessage" || m == null) return 0;
            if ((m.Value<string>("sender_type")) == "Bot") return 0;

            string senderId = m.Value<string>("sender_id") ?? "";
            string messageId = m.Value<string>("message_id") ?? "";
            // Values at or below 100000000 count as missing; e.g. a time of 86400 falls back to
            // DateTime.Now, while larger values are read as Unix seconds in UTC and converted to
            // local time.
            long time = m.Value<long?>("time") ?? 0;
            // زمان یونیکس (ثانیه) → زمان محلی؛ در نبودِ آن، اکنون
            DateTime when = time > 100000000 ? new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(time).ToLocalTime()
                : DateTime.Now;
            // The age filter applies only on the first run, when there is no offset yet.
            if (firstRun && when < started) return 0;

            // شماره تماس فرستنده
            JObject contact = m["contact_message"] as JObject;
            // A contact message always ends handling here, whether or not a number could be
            // normalized.
            if (contact != null)
            {
                string number = clsMessenger.InternationalPhone(contact.Value<string>("phone_number"));
                if (number != null && senderId.Length > 0)
                {
                    // With both name parts null, the joined value is " ", which Trim turns into
                    // "".
                    SaveUser(senderId, number, (contact.Value<string>("first_name") + " " + contact.Value<string>("last_name")).Trim());
                    Send(s, chatId, "شماره‌ی " + clsMessenger.DisplayPhone(number) + " ثبت شد ✅\nحالا عکس فیش را بفرستید.", null, false);
                }
                return 0;
            }

            JObject file = m["file"] as JObject;
            string fileId = file == null ? null : file.Value<string>("file_id");
            string fileName = file == null ? "" : (file.Value<string>("file_name") ?? "");
            // A file with no name is assumed to be an image; otherwise clsOcr.IsImage decides from
            // the name.
            bool image = fileName.Length == 0 || clsOcr.IsImage(fileName);

            // فقط در گپ شخصی و بی‌شماره: اگر عکس نبود، هر ساعت حداکثر یک بار راهنمایی می‌کنیم
            string askKey = chatId + "|" + senderId;
            // Text or non-image files never become slips. The only possible response is the phone
            // prompt, sent in private chats whose sender has no linked phone.
            if (string.IsNullOrEmpty(fileId) || !image)
            {
                if (!ChatInfo(s, chatId).Item1 && string.IsNullOrEmpty(PhoneOfUser(senderId)))
                {
                    DateTime last;
                    // The key is chat|sender: a prompt 30 minutes ago stays silent, one 61 minutes
                    // ago is repeated. The map lives only in memory, so a restart resets it.
                    if (!asked.TryGetValue(askKey, out last) || (DateTime.Now - last).TotalMinutes > 60)
                    {
                        asked[askKey] = DateTime.Now;
                        Send(s, chatId, "برای شناسایی شما، دکمه‌ی «ارسال شماره موبایل» را بزنید؛ بعد عکس فیش را بفرستید.", null, true);
                    }
                }
                return 0;
            }

            Tuple<bool, string> info = ChatInfo(s, chatId);
            // شناسه‌ی عددی پایدارِ گپ
            long chatNum = StableId(chatId);
            // Group chats must be allowed by the inbox; private chats skip this check.
            if (info.Item1 && !clsBankSlipInbox.GroupAllowed(ChannelId, chatNum, info.Item2))
                return 0;

            byte[] img;
            try
            {
                // getFile returns a download_url, and the image is then fetched with 60-second
                // timeouts and held entirely in memory.
                JObject df = Call(s, "getFile", new JObject { { "file_id", fileId } });
                string url = df.Value<string>("download_url");
                if (string.IsNullOrEmpty(url)) throw new InvalidOperationException("آدرس دانلود فایل از روبیکا نیامد.");
                HttpWebRequest gw = (HttpWebRequest)WebRequest.Create(url);
                gw.UserAgent = "iHesab"; gw.ReadWriteTimeout = gw.Timeout = 60000;
                using (HttpWebResponse resp = (HttpWebResponse)gw.GetResponse())
                using (Stream st = resp.GetResponseStream())
                using (MemoryStream ms = new MemoryStream()) { st.CopyTo(ms); img = ms.ToArray(); }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "دریافت تصویر فیش از روبیکا");
                // The sender is asked to resend; in groups the reply is threaded to the failed
                // message.
                Send(s, chatId, "تصویر دریافت نشد؛ دوباره بفرستید.", info.Item1 ? messageId : null, false);
                return 0;
            }

            // Null when the sender never linked a number; the slip then goes in without a phone.
            string phone = PhoneOfUser(senderId);
            // The message key joins chat and message ids. Without a phone the name uses the last
            // four characters of the sender id, or the whole id when it is shorter, e.g. "abc".
            SlipReceipt res = clsBankSlipInbox.Receive(new IncomingSlip
            {
                Channel = ChannelId,
                MessageKey = chatId + ":" + messageId,
                ChatId = chatNum,
                ChatTitle = info.Item2, IsGroup = info.Item1,
                SenderId = StableId(senderId),
                SenderPhone = phone,
                SenderName = phone == null ? ("کاربر روبیکا " + senderId.Substring(Math.Max(0, senderId.Length - 4))) : "",
                Caption = (m.Value<string>("text") ?? "").Trim(),
                Image = img, When = when
            }, s);
            // Runs only when an item was created and a phone was found in the link table, marking
            // that phone on the stored item.
            if (res.Item != null && phone != null) clsBankSlipInbox.MarkUnverifiedPhone(res.Item.Id);

            string reply = ReplyText(res, info.Item1);
            // The phone button is added only to a private chat whose sender has no phone, and only
            // for a newly stored slip.
            bool askPhone = !info.Item1 && phone == null && res.Outcome == SlipOutcome.Stored;
            // A null reply (silence) or SlipReply switched off means nothing is sent.
            if (reply != null && s.SlipReply)
            {
                // در گروه به خودِ پیام جواب می‌دهیم
                Send(s, chatId, reply, info.Item1 ? messageId : null, askPhone);
            }
            return (res.Outcome == SlipOutcome.Stored || res.Outcome == SlipOutcome.Duplicate) ? 1 : 0;
        }

        /// <summary>
        /// شناسه‌ی عددی پایدار و نامنفی از شناسه‌ی متنی روبیکا.
        /// </summary>
        internal static long StableId(string id)
        {
            // SHA1 of "rubika:" + id, first eight bytes read as Int64, with the sign bit cleared
            // by & long.MaxValue, so the result is never negative and depends only on the id text.
            using (SHA1 sha = SHA1.Create())
                return BitConverter.ToInt64(sha.ComputeHash(Encoding.UTF8.GetBytes("rubika:" + id)), 0) & long.MaxValue;
        }

        /// <summary>
        /// Joins whichever of amount, date and tracking code were read. It returns "" when the
        /// result is null or none were found, and ReplyText then uses its fallback line.
        /// </summary>
        private static string Summary(BellaVan.ReceiptOcr.ReceiptResult r)
        {
            List<string> p = new List<string>();
            if (r != null)
            {
                // Amount gets thousands separators, e.g. 1500000 becomes "1,500,000".
                if (r.AmountRial.HasValue) p.Add("مبلغ " + r.AmountRial.Value.ToString("#,0", CultureInfo.InvariantCulture) + " ریال");
                if (r.Get("date").Length > 0) p.Add("تاریخ " + r.Get("date"));
                // The tracking code is used when present; otherwise the reference number stands
                // in.
                string tr = r.Get("tracking").Length > 0 ? r.Get("tracking") : r.Get("reference");
                if (tr.Length > 0) p.Add("کد پیگیری " + tr);
            }
            return string.Join("  •  ", p);
        }

        /// <summary>متن جواب به فرستنده (<c>null</c> یعنی سکوت — در گروه پرسروصدا نمی‌کنیم)</summary>
        private static string ReplyText(SlipReceipt rec, bool group)
        {
            switch (rec.Outcome)
            {
                case SlipOutcome.Stored:
                    string sum = Summary(rec.Result);
                    string t = "✅ فیش دریافت شد." + (sum.Length > 0 ? "\n" + sum : "\nمبلغ را حسابدار بررسی می‌کند.")
                        + "\nپس از بررسی حسابدار در حساب شما ثبت می‌شود.";
                    // A stored slip not matched to a person asks for the phone: in groups by
                    // telling the user to open the bot, in private chats by pointing to the
                    // button.
                    if (rec.Item != null && !rec.Item.PersonId.HasValue)
                        t += group ? "\nفرستنده شناخته نشد؛ ربات را باز کنید و شماره‌ی موبایلتان را بفرستید."
                                   : "\nبرای شناسایی شما، دکمه‌ی «ارسال شماره موبایل» را بزنید.";
                    return t;
                case SlipOutcome.Duplicate:
                    // The first earlier document, if any, supplies the number and Jalali date
                    // named in the reply.
                    clsPayTracking.Previous d = rec.Dup != null && rec.Dup.Docs.Count > 0 ? rec.Dup.Docs[0] : null;
                    return "این فیش قبلاً ثبت شده است" + (d != null ? " (سند شماره " + d.DocumentNumber + " — " + clsBankSlip.Jalali(d.AccountDate) + ")." : ".");
                case SlipOutcome.Repeat:
                    return "این فیش قبلاً رسیده و در دست بررسی است.";
                case SlipOutcome.NotSlip:
                    // Unreadable images and reading errors get an answer only in private chats; in
                    // groups they return null.
                    return group ? null : "این تصویر شبیه فیش بانکی نیست یا خوانا نیست؛ اگر فیش است، واضح‌تر و کامل بفرستید.";
                case SlipOutcome.Error:
                    return group ? null : "خواندن فیش انجام نشد؛ کمی بعد دوباره بفرستید.";
                default:
                    return null;
            }
        }

        /// <summary>تست اتصال: getMe و آخرین آفست ذخیره‌شده</summary>
        public static string Diagnose(MessengerSettings s)
        {
            // A blank token returns at once, with no network call.
            if (string.IsNullOrWhiteSpace(s.RubikaToken)) return "توکن ربات روبیکا وارد نشده است.";
            try
            {
                // A null body is sent as "{}", as in Call.
                JObject me = Call(s, "getMe", null);
                string json = me.ToString(Newtonsoft.Json.Formatting.None);
                // The getMe JSON is cut to 500 characters plus an ellipsis so the message stays
                // short.
                string tail = json.Length > 500 ? json.Substring(0, 500) + "…" : json;
                // SavedOffset can also throw on a database error; the catch below turns that into
                // the returned error text.
                return "getMe ← " + tail + "\nتوکن درست است. عکسی به ربات بفرستید؛ تا ۱ دقیقه در «فیش‌های دریافتی» می‌آید.\n"
                    + "نشانه‌ی دریافت: " + (SavedOffset() ?? "هنوز نیست");
            }
            catch (Exception ex) { return "خطا: " + ex.Message; }
        }
    }
}
