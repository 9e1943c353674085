/*
 * Keeps a database-backed outbox of customer messages for WhatsApp, Telegram and Bale, and ties
 * customer phone numbers to bot chats. A caller builds a Job, and Enqueue turns it into one
 * TblMessengerOutbox row per text or file. SendNow delivers those rows at once; otherwise the
 * 30-second Tick picks queued rows. Each row is claimed by stamping LastTryTime, delivered through
 * the WhatsApp template or the bot API, and its resulting state is saved. Tick and a 3-second
 * FastTick both call PollBot, which reads bot updates from a stored offset, claims each update id
 * in TblMessengerUpdate so one machine handles it, and records phones sent as contacts. All SQL
 * runs through Execute and Query on a fresh connection outside any ambient transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Transactions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BellaVan.Classes.Ai;
using BellaVan.Classes.BankSlip;

namespace BellaVan.Classes
{
    /// <summary>
    /// All state is static and process-wide: the two timers, their re-entry flags, the cached
    /// settings and the set of connection strings whose schema has been created.
    /// </summary>
    internal static class clsMessengerOutbox
    {
        /// <summary>
        /// Values stored in TblMessengerOutbox.State. TrySend and ProcessQueue only pick up
        /// StateQueued rows. Save sends Offline failures back to StateQueued so the timer retries
        /// them.
        /// </summary>
        public const byte StateQueued = 1;
        public const byte StateSent = 2;
        /// <summary>امتناع قطعی پیام‌رسان — تکرار نمی‌شود.</summary>
        public const byte StateRejected = 3;
        /// <summary>پاسخ نامشخص (تایم‌اوت و ...) — برای جلوگیری از ارسال دوباره، خودکار تکرار نمی‌شود.</summary>
        public const byte StateUnknown = 4;

        // فاصله ارسال\u200Cهای تکراری یک مسیر 30 ثانیه است تا فشار به کنترل سرعت سرور
        // پیام\u200Cرسان نرسد.
        private const int RetryGapSeconds = 30;

        /// <summary>
        /// Pasted as literal text into the IN list of AutoForInvoice's query. Only invoices whose
        /// InvoiceType appears here are sent automatically, so it must stay a comma-separated list
        /// of integers.
        /// </summary>
        private const string AutoInvoiceTypes = "2, 11";

        /// <summary>
        /// Created once by Start. It first fires Tick after 25 seconds and then every 30 seconds.
        /// </summary>
        private static Timer timer;
        /// <summary>
        /// Created once by Start. It fires FastTick every 3 seconds after a 20-second delay, so bot
        /// replies arrive far faster than the outbox loop runs.
        /// </summary>
        private static Timer fastTimer;
        private static int running; // جلوگیری از اجرای همزمان زمان\u200Cسنج (UI یا خدمت پس‌زمینه)
        /// <summary>
        /// Same 0/1 guard as running, but for FastTick, so the two loops never block each other.
        /// </summary>
        private static int fastRunning;
        /// <summary>
        /// Settings cached for FastTick and reloaded once they are older than 30 seconds
        /// (fastSettingsAt is in UTC), so the 3-second loop does not hit the database for settings
        /// on every run.
        /// </summary>
        private static MessengerSettings fastSettings;
        private static DateTime fastSettingsAt = DateTime.MinValue;

        /// <summary>
        /// Runs every SchemaCommands statement against the current connection string once per
        /// process. A null string is recorded as "". The lock keeps two threads from running the
        /// DDL together. If a statement throws, the string is not added to ensured, so the next
        /// call tries again. Each statement checks for the object first, so a run against an
        /// existing database only adds what is missing.
        /// </summary>
        public static void EnsureSchema()
        {
            string cs = clsPublic.strConnectionString ?? "";
            lock (ensureLock)
            {
                if (ensured.Contains(cs)) return;
                foreach (string sql in SchemaCommands)
                    Execute(sql, p => { });
                ensured.Add(cs);
            }
        }

        /// <summary>در رایانه دوم و سوم، پیش از نقش‌پذیری ربات هم صندوق و جدول\u200Cها باید آماده باشند.</summary>
        public static void EnsureSchemaFor(string cs)
        {
            // Uses the same ensured set and lock as EnsureSchema, so a string prepared by either
            // method is skipped by both. The statements run through clsAiBotActivity.Execute
            // against the given string instead of clsPublic.strConnectionString.
            lock (ensureLock)
            {
                if (ensured.Contains(cs ?? "")) return;
                foreach (string sql in SchemaCommands)
                    clsAiBotActivity.Execute(cs, sql, p => { });
                ensured.Add(cs ?? "");
            }
        }

        #region پیوند شماره با ربات

        /// <summary>
        /// Returns the chat bound to a phone on a channel, or null if that phone never sent its
        /// contact. The key (Channel, Phone) allows at most one row. The phone must match exactly,
        /// so callers must pass it in the form HandleUpdate stored, the output of
        /// clsMessenger.InternationalPhone. Deliver treats null as a final rejection.
        /// </summary>
        public static long? ChatId(MessengerChannel channel, string phone)
        {
            EnsureSchema();
            long? result = null;
            Query("SELECT ChatID FROM dbo.TblMessengerLink WHERE Channel = @c AND Phone = @p",
                  p =>
                  {
                      p.Add("@c", SqlDbType.TinyInt).Value = (byte)channel;
                      p.Add("@p", SqlDbType.VarChar, 20).Value = phone ?? "";
                  },
                  r => { result = r.GetInt64(0); });
            return result;
        }

        /// <summary>
        /// Reverse lookup. ChatID is not part of the key, hence TOP 1, although HandleUpdate
        /// deletes older rows for the same chat before inserting a new one.
        /// </summary>
        public static string PhoneOfChat(MessengerChannel channel, long chatId)
        {
            EnsureSchema();
            string result = null;
            Query("SELECT TOP 1 Phone FROM dbo.TblMessengerLink WHERE Channel = @c AND ChatID = @chat",
                  p =>
                  {
                      p.Add("@c", SqlDbType.TinyInt).Value = (byte)channel;
                      p.Add("@chat", SqlDbType.BigInt).Value = chatId;
                  },
                  r => { result = r.GetString(0); });
            return result;
        }

        /// <summary>
        /// Number of phones linked on this channel. It is zero when the table is empty.
        /// </summary>
        public static int LinkCount(MessengerChannel channel)
        {
            EnsureSchema();
            int n = 0;
            Query("SELECT COUNT(*) FROM dbo.TblMessengerLink WHERE Channel = @c",
                  p => p.Add("@c", SqlDbType.TinyInt).Value = (byte)channel,
                  r => { n = r.GetInt32(0); });
            return n;
        }

        /// <summary>نام کاربری حساب/کانال فرستنده — از robot/getMe یک‌بار ذخیره می‌شود.</summary>
        public static string BotUserName(MessengerChannel channel)
        {
            // Returns null both when the channel has no row and when the row exists but its
            // BotUserName is NULL. PollBot can create such a row holding only Channel.
            EnsureSchema();
            string name = null;
            Query("SELECT BotUserName FROM dbo.TblMessengerBot WHERE Channel = @c",
                  p => p.Add("@c", SqlDbType.TinyInt).Value = (byte)channel,
                  r => { name = r.IsDBNull(0) ? null : r.GetString(0); });
            return name;
        }

        public static void SaveBotUserName(MessengerChannel channel, string userName)
        {
            EnsureSchema();
            // Upsert on the one-row-per-channel table. A null userName is stored as NULL, which
            // BotUserName then reports as unknown.
            Execute("IF EXISTS (SELECT 1 FROM dbo.TblMessengerBot WHERE Channel = @c) " +
                    "UPDATE dbo.TblMessengerBot SET BotUserName = @n WHERE Channel = @c " +
                    "ELSE INSERT INTO dbo.TblMessengerBot (Channel, BotUserName) VALUES (@c, @n)",
                    p => { p.Add("@c", SqlDbType.TinyInt).Value = (byte)channel; p.Add("@n", SqlDbType.NVarChar, 100).Value = (object)userName ?? DBNull.Value; });
        }
        #endregion
        #region پرسش و خواندن به‌هنگام ربات

        /// <summary>
        /// Returns the raw getUpdates result, or null if the channel has no bot, the shared service
        /// is handling polling, or another poll ran within gapSeconds. Updates with a contact are
        /// linked here; the rest go to clsAiBotActivity's queue. The return value is only the fetch
        /// result, not the outcome of handling each update.
        /// </summary>
        public static ApiResult PollBot(MessengerSettings s, MessengerChannel channel, int gapSeconds)
        {
            if (!s.HasBot(channel)) return null;
            if (clsAiBotActivity.ServiceAlive()) return null; // سرویس سراسری شبکه نوبه‌ای این پیام‌رسان را می‌خواند
            EnsureSchema();
            long offset = 0;
            // This batch acts as a lease across machines. It creates the channel row if needed,
            // then stamps PollTime only if the last poll is older than gapSeconds. For example,
            // with gap 2 and a PollTime 1 second ago the UPDATE matches nothing, so fewer than one
            // row is affected and this caller returns without polling.
            if (Execute("IF NOT EXISTS (SELECT 1 FROM dbo.TblMessengerBot WHERE Channel = @c) " +
                        "INSERT INTO dbo.TblMessengerBot (Channel) VALUES (@c); " +
                        "UPDATE dbo.TblMessengerBot SET PollTime = GETDATE() WHERE Channel = @c " +
                        "AND (PollTime IS NULL OR PollTime < DATEADD(second, -@gap, GETDATE()))",
                        p => { p.Add("@c", SqlDbType.TinyInt).Value = (byte)channel; p.Add("@gap", SqlDbType.Int).Value = gapSeconds; }) < 1)
                return null;
            // The offset is read only after the lease is won, so it reflects what the previous
            // poller committed.
            Query("SELECT UpdateOffset FROM dbo.TblMessengerBot WHERE Channel = @c",
                  p => p.Add("@c", SqlDbType.TinyInt).Value = (byte)channel,
                  r => { offset = r.GetInt64(0); });

            var result = clsMessengerBot.GetUpdates(s, channel, offset);
            var updates = result.Ok ? result.Values["result"] as JArray : null;
            // A failed result comes back here too, so the caller sees the error while the stored
            // offset stays unchanged.
            if (updates == null || updates.Count == 0) return result; // خالی / خطا — دفعه بعد ادامه می\u200Cدهیم
            string botKey = BotKey(s.Token(channel));
            foreach (JToken raw in updates)
            {
                // An update without update_id becomes 0, which ClaimUpdate always treats as
                // claimed.
                long id = raw.Value<long?>("update_id") ?? 0;
                // The offset moves to id + 1 before the update is handled, so an update whose
                // handler fails is not fetched again. The UpdateOffset < @o condition means a
                // slower poller can never move the offset backwards.
                Execute("UPDATE dbo.TblMessengerBot SET UpdateOffset = @o WHERE Channel = @c AND UpdateOffset < @o",
                        p => { p.Add("@c", SqlDbType.TinyInt).Value = (byte)channel; p.Add("@o", SqlDbType.BigInt).Value = id + 1; });
                // False means another machine or an earlier poll already recorded this update id,
                // so it is skipped.
                if (!ClaimUpdate(clsPublic.strConnectionString, channel, botKey, id)) continue;
                if (raw.SelectToken("message.contact") != null)
                    HandleIncoming(s, channel, raw as JObject); // شماره همچنان جداگانه با getUpdates دریافت می‌شود.
                else
                    clsAiBotActivity.Enqueue(clsPublic.strConnectionString, channel, raw as JObject);
            }
            return result;
        }

        /// <summary>کلید خصوصی هر ربات: ابتدای توکن به همراه کاراکترهای پایان؛ بدون ذخیره کل توکن در صف.</summary>
        public static string BotKey(string token)
        {
            // Builds the claim key from Tag of the token and Tag of the reversed token. Two bots
            // on the same channel therefore claim updates separately, while the token itself never
            // reaches TblMessengerUpdate. A null token is treated as "".
            string value = token ?? "";
            return clsAiBotService.Tag(value) + clsAiBotService.Tag(new string(value.Reverse().ToArray()));
        }

        public static bool ClaimUpdate(string cs, MessengerChannel channel, string bot, long updateId)
        {
            // Ids of zero or below are not recorded and always count as claimed, so such updates
            // may be handled by every poller.
            if (updateId <= 0) return true;
            try
            {
                // Each update is claimed by inserting it under the key (Channel, Bot, UpdateID).
                // Whenever the update id is a multiple of 100, claims older than seven days are
                // also purged. For example, update 4200 purges old rows and update 4201 does not.
                clsAiBotActivity.Execute(cs,
                    "INSERT INTO dbo.TblMessengerUpdate (Channel, Bot, UpdateID, Machine) VALUES (@c, @b, @u, @m); " +
                    "IF @u % 100 = 0 DELETE FROM dbo.TblMessengerUpdate WHERE ClaimTime < DATEADD(day, -7, GETDATE())",
                    p =>
                    {
                        p.Add("@c", SqlDbType.TinyInt).Value = (byte)channel;
                        p.Add("@b", SqlDbType.VarChar, 20).Value = bot ?? "";
                        p.Add("@u", SqlDbType.BigInt).Value = updateId;
                        p.Add("@m", SqlDbType.NVarChar, 100).Value = Truncate(Environment.MachineName, 100);
                    });
                return true;
            }
            catch (SqlException ex) when (ex.Number == 2627 || ex.Number == 2601)
            { return false; } // entry مشترک این رایانه‌ها
        }

        /// <summary>
        /// Sends callback_query updates to clsAiBot.HandleCallback and everything else to
        /// HandleUpdate. Exceptions are logged here and not rethrown, so the caller's loop
        /// continues with the next update.
        /// </summary>
        public static void HandleIncoming(MessengerSettings s, MessengerChannel channel, JObject update)
        {
            if (update == null) return;
            try
            {
                var callback = update["callback_query"] as JObject;
                if (callback != null) clsAiBot.HandleCallback(s, channel, callback);
                else HandleUpdate(s, channel, update["message"] as JObject);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "پیام ربات " + clsMessenger.Title(channel)); }
        }

        /// <summary>
        /// Checks run in a fixed order, and the first one that handles the message stops the rest:
        /// bank slips, then non-private chats are dropped, then clsAiBot, then contact
        /// registration, and finally the prompt to share a phone.
        /// </summary>
        private static void HandleUpdate(MessengerSettings s, MessengerChannel channel, JObject message)
        {
            if (message == null) return;
            // Runs before the private-chat check, so bank slip handling also sees messages from
            // groups.
            if (clsBankSlipChannels.TryHandle(s, channel, message)) return;
            var chat = message["chat"] as JObject;
            var from = message["from"] as JObject;
            if (chat == null || from == null || chat.Value<string>("type") != "private") return;
            long chatId = chat.Value<long>("id");
            long fromId = from.Value<long>("id");
            string store = "";
            // If the store name cannot be read it stays "", and the texts below then leave out the
            // quoted name.
            try { store = (clsOption.StoreName ?? "").Trim(); } catch (Exception) { }

            if (clsAiBot.TryHandle(s, channel, message, chatId)) return;

            var contact = message["contact"] as JObject;
            if (contact != null)
            {
                // InternationalPhone returns null for numbers it cannot normalise; that case is
                // rejected on the next line together with mismatched contacts.
                string phone = clsMessenger.InternationalPhone(contact.Value<string>("phone_number"));
                // The shared contact must belong to the sender (user_id equals from.id). Otherwise
                // one user could link someone else's number and receive their invoices.
                if (contact.Value<long?>("user_id") != fromId || phone == null)
                {
                    clsMessengerBot.SendText(s, channel, chatId,
                        "فقط شماره موبایل خودتان را با دکمه «ارسال شماره موبایل» بفرستید.",
                        ContactKeyboard(), 0);
                    return;
                }
                // Null name parts concatenate as empty strings, so a missing last name leaves only
                // the trimmed first name.
                string name = (contact.Value<string>("first_name") + " " + contact.Value<string>("last_name")).Trim();
                // هر شماره فقط به یک گفت و گو وصل می\u200Cشود؛ گفت و گوی قبلی همین مشتری هم با این شماره تازه می\u200Cشود.
                Execute("DELETE FROM dbo.TblMessengerLink WHERE Channel = @c AND (Phone = @p OR ChatID = @chat); " +
                        "INSERT INTO dbo.TblMessengerLink (Channel, Phone, ChatID, DisplayName) VALUES (@c, @p, @chat, @n)",
                        p =>
                        {
                            p.Add("@c", SqlDbType.TinyInt).Value = (byte)channel;
                            p.Add("@p", SqlDbType.VarChar, 20).Value = phone;
                            p.Add("@chat", SqlDbType.BigInt).Value = chatId;
                            // Cut to the 150-character DisplayName column.
                            p.Add("@n", SqlDbType.NVarChar, 150).Value = name.Length > 150 ? name.Substring(0, 150) : name;
                        });
                // A non-null greeting from clsAiBot replaces the default line about invoices being
                // sent here.
                string greeting = clsAiBot.Greeting(phone);
                // remove_keyboard hides the contact-request button once the number is stored.
                clsMessengerBot.SendText(s, channel, chatId,
                    "شماره " + clsMessenger.DisplayPhone(phone) + " ثبت شد ✅\n" +
                    (greeting ?? ("از این پس فاکتورها و صورتحساب\u200Cهای" +
                     (store.Length > 0 ? " «" + store + "»" : "") + " همین\u200Cجا برایتان فرستاده می\u200Cشود.")),
                    "{\"remove_keyboard\":true}", 0);
                return;
            }
            clsMessengerBot.SendText(s, channel, chatId,
                "سلام! 👋\nبرای دریافت فاکتورها و صورتحساب\u200Cهای" +
                (store.Length > 0 ? " «" + store + "»" : "") + "، دکمه «ارسال شماره موبایل» پایین صفحه را بزنید.",
                ContactKeyboard(), 0);
        }

        /// <summary>
        /// Builds a reply keyboard with a single button that asks the client to share the user's
        /// own contact. one_time_keyboard hides it after it is pressed. The prompt and the
        /// rejection message both use it.
        /// </summary>
        internal static string ContactKeyboard()
        { return JsonConvert.SerializeObject(new { keyboard = new[] { new object[] { new { text = "📱 ارسال شماره موبایل", request_contact = true } } }, resize_keyboard = true, one_time_keyboard = true }); }
        #endregion
        #region صف پیام‌هایمشتری

        /// <summary>
        /// A customer's auto-send settings. Its field initialisers are the defaults GetCustomerAuto
        /// returns when the customer has no row: disabled, WhatsApp, sales invoices.
        /// </summary>
        internal sealed class CustomerAuto
        {
            public long CustomerId;
            public bool Enabled;
            public MessengerChannel Channel = MessengerChannel.WhatsApp;
            public string Phone;
            public MessengerAutoDocs Documents = MessengerAutoDocs.SaleInvoice;
        }

        /// <summary>
        /// Returns the defaults if the customer has no row. A channel byte that is not a defined
        /// MessengerChannel keeps the WhatsApp default, while Documents is cast to
        /// MessengerAutoDocs without a check.
        /// </summary>
        public static CustomerAuto GetCustomerAuto(long customerId)
        {
            EnsureSchema();
            var auto = new CustomerAuto { CustomerId = customerId };
            Query("SELECT AutoSend, Channel, Phone, Documents FROM dbo.TblMessengerCustomer WHERE CustomerID = @id",
                  p => p.Add("@id", SqlDbType.BigInt).Value = customerId,
                  r =>
                  {
                      auto.Enabled = r.GetBoolean(0);
                      if (Enum.IsDefined(typeof(MessengerChannel), r.GetByte(1))) auto.Channel = (MessengerChannel)r.GetByte(1);
                      auto.Phone = r.IsDBNull(2) ? null : r.GetString(2);
                      auto.Documents = (MessengerAutoDocs)r.GetInt32(3);
                  });
            return auto;
        }

        /// <summary>
        /// Updates an existing row in every case. A new row is inserted only when auto-send is on
        /// or a phone is given, so saving untouched defaults creates nothing. An empty phone is
        /// stored as NULL.
        /// </summary>
        public static void SaveCustomerAuto(CustomerAuto auto)
        {
            EnsureSchema();
            Execute("IF EXISTS (SELECT 1 FROM dbo.TblMessengerCustomer WHERE CustomerID = @id) " +
                    "UPDATE dbo.TblMessengerCustomer SET AutoSend = @a, Channel = @c, Phone = @p, Documents = @d WHERE CustomerID = @id " +
                    "ELSE IF @a = 1 OR @p IS NOT NULL INSERT INTO dbo.TblMessengerCustomer (CustomerID, AutoSend, Channel, Phone, Documents) VALUES (@id, @a, @c, @p, @d)",
                    p =>
                    {
                        p.Add("@id", SqlDbType.BigInt).Value = auto.CustomerId;
                        p.Add("@a", SqlDbType.Bit).Value = auto.Enabled;
                        p.Add("@c", SqlDbType.TinyInt).Value = (byte)auto.Channel;
                        p.Add("@p", SqlDbType.VarChar, 20).Value = string.IsNullOrEmpty(auto.Phone) ? (object)DBNull.Value : auto.Phone;
                        p.Add("@d", SqlDbType.Int).Value = (int)auto.Documents;
                    });
        }

        /// <summary>شماره و روش ارسال خودکار مشتری این سند — فاکتور/صورتحساب پس از ذخیره و پرینت.</summary>
        public static CustomerAuto AutoForInvoice(long invoiceId)
        {
            // Returns null unless the invoice's customer has AutoSend on, has the SaleInvoice bit
            // set in the Documents mask, and the invoice type is one of AutoInvoiceTypes. An
            // unknown channel byte falls back to WhatsApp.
            EnsureSchema();
            CustomerAuto result = null;
            Query("SELECT m.CustomerID, m.Channel, m.Phone FROM dbo.TblInvoice i " +
                  "JOIN dbo.TblMessengerCustomer m ON m.CustomerID = i.CustomerID " +
                  "WHERE i.InvoiceID = @id AND m.AutoSend = 1 AND (m.Documents & @doc) <> 0 " +
                  "AND i.InvoiceType IN (" + AutoInvoiceTypes + ")",
                  p =>
                  {
                      p.Add("@id", SqlDbType.BigInt).Value = invoiceId;
                      p.Add("@doc", SqlDbType.Int).Value = (int)MessengerAutoDocs.SaleInvoice;
                  },
                  r => result = new CustomerAuto { CustomerId = r.GetInt64(0), Enabled = true,
                      Channel = Enum.IsDefined(typeof(MessengerChannel), r.GetByte(1)) ? (MessengerChannel)r.GetByte(1) : MessengerChannel.WhatsApp,
                      Phone = r.IsDBNull(2) ? null : r.GetString(2) });
            return result;
        }

        /// <summary>شماره و روش ارسال خودکار مشتری یک حساب — سند رسید/پرداخت نقدی روی حساب فاکتوری پس از ذخیره.</summary>
        public static CustomerAuto AutoForAccount(long accountId)
        {
            // A receipt account needs the Receipt bit and a payment account needs the Payment bit;
            // any other account type yields null. Invoice and account documents share one
            // Documents bit mask per customer.
            EnsureSchema();
            CustomerAuto result = null;
            Query("SELECT m.CustomerID, m.Channel, m.Phone FROM dbo.TblAccount a " +
                  "JOIN dbo.TblMessengerCustomer m ON m.CustomerID = a.CustomerID " +
                  "WHERE a.AccountID = @id AND m.AutoSend = 1 " +
                  "AND ((a.AccountType = @rt AND (m.Documents & @r) <> 0) OR (a.AccountType = @pt AND (m.Documents & @pay) <> 0))",
                  p =>
                  {
                      p.Add("@id", SqlDbType.BigInt).Value = accountId;
                      p.Add("@rt", SqlDbType.TinyInt).Value = (byte)EnumarationAccount.AccountNoeSanad.Daryaft;
                      p.Add("@pt", SqlDbType.TinyInt).Value = (byte)EnumarationAccount.AccountNoeSanad.Pardakht;
                      p.Add("@r", SqlDbType.Int).Value = (int)MessengerAutoDocs.Receipt;
                      p.Add("@pay", SqlDbType.Int).Value = (int)MessengerAutoDocs.Payment;
                  },
                  r => result = new CustomerAuto { CustomerId = r.GetInt64(0), Enabled = true,
                      Channel = Enum.IsDefined(typeof(MessengerChannel), r.GetByte(1)) ? (MessengerChannel)r.GetByte(1) : MessengerChannel.WhatsApp,
                      Phone = r.IsDBNull(2) ? null : r.GetString(2) });
            return result;
        }

        /// <summary>
        /// One logical message. Enqueue turns it into outbox rows. Files starts as an empty list so
        /// Enqueue can read Count without a null check.
        /// </summary>
        internal sealed class Job
        {
            public MessengerChannel Channel;
            public string Phone;
            public string Text;
            public string Title;
            public long CustomerId;
            public List<MessengerFile> Files = new List<MessengerFile>();
        }
        #endregion
        /// <summary>صف: هر مرحله نوبت اجرایی هر پیام‌رسان را چک می‌کند و با فاصله تنظیم‌شده
        /// یکی‌یکی می‌فرستد؛ پیام «خودکار» مشتری هم همین‌جا اضافه می‌شود.</summary>

        public static List<long> Enqueue(Job job)
        {
            // Returns the new OutboxIDs in send order. SendNow relies on that order to stop at the
            // first failure. Empty text with no files yields an empty list.
            EnsureSchema();
            var ids = new List<long>();
            string text = (job.Text ?? "").Trim();
            // پیام‌های بلندتر از سقف عکس همچنان متن کامل را با دکمه باز می‌گردانند و عکس را جداگانه می‌فرستند.
            bool separateText = text.Length > 0 && (job.Files.Count == 0 || text.Length > 1000);
            if (separateText) ids.Add(Insert(job, text, null));
            for (int i = 0; i < job.Files.Count; i++)
                ids.Add(Insert(job, i == 0 && !separateText ? text : null, job.Files[i]));
            return ids;
        }

        /// <summary>
        /// Inserts one row in the Queued state and reads the new identity back through OUTPUT
        /// INSERTED.OutboxID, so Query's row callback delivers the id. An empty caption is stored
        /// as NULL.
        /// </summary>
        private static long Insert(Job job, string caption, MessengerFile file)
        {
            long id = 0;
            Query("INSERT INTO dbo.TblMessengerOutbox (Channel, Phone, Caption, FileName, FileData, IsImage, Title, CustomerID, UserID, State) " +
                  "OUTPUT INSERTED.OutboxID VALUES (@c, @p, @cap, @fn, @fd, @img, @t, @cust, @u, @q)",
                  p =>
                  {
                      p.Add("@c", SqlDbType.TinyInt).Value = (byte)job.Channel;
                      p.Add("@p", SqlDbType.VarChar, 20).Value = job.Phone;
                      p.Add("@cap", SqlDbType.NVarChar, -1).Value = string.IsNullOrEmpty(caption) ? (object)DBNull.Value : caption;
                      p.Add("@fn", SqlDbType.NVarChar, 200).Value = file == null ? (object)DBNull.Value : Truncate(file.Name, 200);
                      p.Add("@fd", SqlDbType.VarBinary, -1).Value = file == null ? (object)DBNull.Value : file.Content;
                      p.Add("@img", SqlDbType.Bit).Value = file != null && file.IsImage;
                      // Truncate returns null for a null title, which the ?? turns into DBNull.
                      p.Add("@t", SqlDbType.NVarChar, 300).Value = Truncate(job.Title, 300) ?? (object)DBNull.Value;
                      p.Add("@cust", SqlDbType.BigInt).Value = job.CustomerId;
                      p.Add("@u", SqlDbType.SmallInt).Value = clsPublic.shortUserID;
                      p.Add("@q", SqlDbType.TinyInt).Value = StateQueued;
                  },
                  r => id = r.GetInt64(0));
            return id;
        }

        /// <summary>یک دسته پیام را فوری می‌فرستد؛ اگر بخشی شکست بخورد پیام\u200Cهای بعدهمان دسته پشت
        /// آن نمی‌مانند و نتیجه همان خطا برگردانده می‌شود.</summary>
        public static ApiResult SendNow(IList<long> ids, MessengerSettings s)
        {
            // Sends the rows in order and stops at the first result that is not Ok. An empty list
            // returns null. If another sender holds a row's claim, TrySend's null becomes an
            // Unknown failure, so the batch also stops there.
            ApiResult result = null;
            foreach (long id in ids)
            {
                ApiResult attempt = TrySend(id, s, 0) ?? new ApiResult { Failure = ApiFailure.Unknown, Message = "این پیام همین الان از کامپیوتر دیگری در حال ارسال است." };
                result = attempt;
                if (!result.Ok)
                {
                    // The rows after the failing one. For ids 10, 11, 12 with a failure at 11,
                    // this gives 12.
                    var rest = ids.SkipWhile(i => i != id).Skip(1).ToList();
                    // Only rows still Queued change, so a row the timer has already sent keeps its
                    // state. The stored file is dropped because a rejected row is never retried.
                    if (rest.Count > 0 && result.Failure != ApiFailure.Offline) // اینترنت قطع = بقیه را در صف عمومی می\u200Cگذاریم تا برسند
                        Execute("UPDATE dbo.TblMessengerOutbox SET State = @r, FileData = NULL, SendError = N'بخش قبلی همین پیام ارسال نشد.' " +
                                "WHERE OutboxID IN (" + string.Join(",", rest) + ") AND State = @q",
                                p => { p.Add("@r", SqlDbType.TinyInt).Value = StateRejected; p.Add("@q", SqlDbType.TinyInt).Value = StateQueued; });
                    return result;
                }
            }
            return result;
        }

        /// <summary>یک پیام را فوری می‌فرستد — null یعنی جای دیگر (تنظیم شبکه‌ای دیگر یا همین برنامه، زمان‌سنج اجرای گروهی) همین الان دارد می‌فرستد و این پیام را لازم ندارد. gapSeconds=0 یعنی فوری؛ زمان‌سنج هم همین متد را با فاصله استفاده می\u200Cکند تا همه یک‌راه و به یک شکل بفرستند.</summary>
        private static ApiResult TrySend(long id, MessengerSettings s, int gapSeconds)
        {
            // Claims the row by stamping LastTryTime. This succeeds only if the row is still
            // Queued and its last try is older than gapSeconds; with gap 0, any earlier try
            // qualifies. If no row is changed, another sender owns the row right now and null is
            // returned without sending.
            if (Execute("UPDATE dbo.TblMessengerOutbox SET LastTryTime = GETDATE() WHERE OutboxID = @id AND State = @q " +
                        "AND (LastTryTime IS NULL OR LastTryTime < DATEADD(second, -@gap, GETDATE()))",
                        p => { p.Add("@id", SqlDbType.BigInt).Value = id; p.Add("@q", SqlDbType.TinyInt).Value = StateQueued; p.Add("@gap", SqlDbType.Int).Value = gapSeconds; }) != 1)
                return null;
            MessengerChannel channel = MessengerChannel.WhatsApp; string phone = null; string caption = null; MessengerFile file = null;
            // If FileData is present the row carries a file. A missing FileName becomes "file".
            Query("SELECT Channel, Phone, Caption, FileName, FileData, IsImage FROM dbo.TblMessengerOutbox WHERE OutboxID = @id",
                  p => p.Add("@id", SqlDbType.BigInt).Value = id,
                  r => { channel = (MessengerChannel)r.GetByte(0); phone = r.GetString(1); caption = r.IsDBNull(2) ? null : r.GetString(2);
                         if (!r.IsDBNull(4)) file = new MessengerFile { Name = r.IsDBNull(3) ? "file" : r.GetString(3), Content = (byte[])r[4], IsImage = r.GetBoolean(5) }; });
            ApiResult result;
            // A thrown exception becomes an Unknown failure. Save stores that as StateUnknown,
            // which the timer does not retry, so a message that may already have gone out is not
            // sent twice.
            try { result = Deliver(s, channel, phone, caption, file); }
            catch (Exception ex) { result = new ApiResult { Failure = ApiFailure.Unknown, Message = ex.Message }; }
            Save(id, result);
            return result;
        }

        /// <summary>
        /// WhatsApp goes through the configured HTTP template. Telegram and Bale need a linked
        /// chat, and a missing link is a Rejected failure, so the row is not retried until the
        /// customer registers and a new message is queued.
        /// </summary>
        private static ApiResult Deliver(MessengerSettings s, MessengerChannel channel, string phone, string caption, MessengerFile file)
        {
            if (channel == MessengerChannel.WhatsApp) return DeliverWhatsApp(s, phone, caption, file);
            long? chat = ChatId(channel, phone);
            if (chat == null)
                return new ApiResult { Failure = ApiFailure.Rejected, Message = "شماره " + clsMessenger.DisplayPhone(phone) + " هنوز به ربات " + clsMessenger.Title(channel) + " وصل نشده است؛ مشتری باید ربات را باز کند و شماره\u200Cاش را بفرستد." };
            return file != null
                ? clsMessengerBot.SendFile(s, channel, chat.Value, file, caption)
                : clsMessengerBot.SendText(s, channel, chat.Value, caption, null, 0);
        }

        /// <summary>
        /// Works on a copy of WhatsAppFields, so the per-message keys set below never leak into the
        /// shared settings. Without a template the row is rejected.
        /// </summary>
        private static ApiResult DeliverWhatsApp(MessengerSettings s, string phone, string caption, MessengerFile file)
        {
            ApiTemplate tpl = s.WhatsAppTemplate;
            if (tpl == null) return new ApiResult { Failure = ApiFailure.Rejected, Message = "سامانه ارسال واتس\u200Cاپ در تنظیمات انتخاب نشده است." };
            var vars = new Dictionary<string,string>(s.WhatsAppFields ?? new Dictionary<string,string>());
            vars["phone"] = phone;
            // A 12-character phone starting with 98 becomes 0 plus its last ten digits. Any other
            // form is passed unchanged.
            vars["mobile"] = phone.StartsWith("98") && phone.Length == 12 ? "0" + phone.Substring(2) : phone;
            vars["text"] = caption ?? "";
            vars["caption"] = caption ?? "";
            if (file == null) return clsApiConnector.Execute(tpl, "sendText", vars);
            vars["fileName"] = file.Name;
            vars["mime"] = file.Mime;
            vars["fileBase64"] = Convert.ToBase64String(file.Content);
            // The same content is exposed both as raw base64 and as a data URI, so a template can
            // use whichever form its endpoint expects.
            vars["fileDataUri"] = "data:" + file.Mime + ";base64," + vars["fileBase64"];
            // sendImage is used only if the template defines it; otherwise images go out through
            // sendDocument like any other file.
            string actionName = file.IsImage && tpl.Actions != null && tpl.Actions.ContainsKey("sendImage") ? "sendImage" : "sendDocument";
            return clsApiConnector.Execute(tpl, actionName, vars);
        }

        /// <summary>
        /// Maps the result to a state: Ok becomes Sent, Offline stays Queued, Unknown becomes
        /// Unknown, and every other failure becomes Rejected. Offline failures do not increment
        /// Tries, so waiting for the network is not counted as an attempt. A successful send clears
        /// FileData.
        /// </summary>
        private static void Save(long id, ApiResult result)
        {
            byte state = result.Ok ? StateSent : result.Failure == ApiFailure.Offline ? StateQueued : result.Failure == ApiFailure.Unknown ? StateUnknown : StateRejected;
            Execute("UPDATE dbo.TblMessengerOutbox SET State = @s, SendError = @e"
                    + (result.Ok ? ", SentDateTime = GETDATE(), FileData = NULL" : "")
                    + (result.Failure != ApiFailure.Offline ? ", Tries = Tries + 1" : "")
                    + " WHERE OutboxID = @id",
                    p =>
                    {
                        p.Add("@s", SqlDbType.TinyInt).Value = state;
                        p.Add("@e", SqlDbType.NVarChar, 400).Value = result.Ok ? (object)DBNull.Value : Truncate(result.Message ?? "", 400);
                        p.Add("@id", SqlDbType.BigInt).Value = id;
                    });
        }

        /// <summary>
        /// Null passes through unchanged; longer strings are cut to max characters.
        /// </summary>
        private static string Truncate(string s, int max)
        { return s == null || s.Length <= max ? s : s.Substring(0, max); }
        #region زمان‌سنج ارسال خودکار

        /// <summary>
        /// The timers are created only on the first call. clsAiBot.Attach, which receives the
        /// caller's SynchronizationContext, and clsAiBotQueue.Start still run on every call.
        /// </summary>
        public static void Start()
        {
            Ai.clsAiBot.Attach(SynchronizationContext.Current);
            Ai.clsAiBotQueue.Start();
            if (timer == null)
                timer = new Timer(_ => Tick(), null, TimeSpan.FromSeconds(25), TimeSpan.FromSeconds(30));
            if (fastTimer == null)
                fastTimer = new Timer(_ => FastTick(), null, TimeSpan.FromSeconds(20), TimeSpan.FromSeconds(3));
        }

        /// <summary>
        /// If the previous run is still working, this tick is skipped rather than queued. It only
        /// polls bots, and only while clsAiBot is enabled; the 2-second gap lets it take the poll
        /// lease almost every time.
        /// </summary>
        private static void FastTick()
        {
            if (Interlocked.CompareExchange(ref fastRunning, 1, 0) != 0) return;
            try
            {
                if (string.IsNullOrEmpty(clsPublic.strConnectionString) || !Ai.clsAiBot.Enabled) return;
                if (fastSettings == null || DateTime.UtcNow - fastSettingsAt > TimeSpan.FromSeconds(30))
                {
                    fastSettings = clsMessenger.Load();
                    fastSettingsAt = DateTime.UtcNow;
                }
                if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()) return;
                foreach (MessengerChannel botChannel in new[] { MessengerChannel.Bale, MessengerChannel.Telegram })
                    try { PollBot(fastSettings, botChannel, 2); }
                    catch (Exception ex) { clsErrorLog.Write(ex, "clsMessengerOutbox.FastTick " + botChannel); }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "clsMessengerOutbox.FastTick"); }
            finally { Interlocked.Exchange(ref fastRunning, 0); }
        }

        /// <summary>
        /// Returns early if no bot or WhatsApp template is configured or the network is down.
        /// Otherwise it polls both bots with a 25-second gap, which FastTick's more frequent polls
        /// usually pre-empt, and then works the outbox. A failing bot is logged and does not stop
        /// the queue.
        /// </summary>
        private static void Tick()
        {
            if (Interlocked.CompareExchange(ref running, 1, 0) != 0) return;
            try
            {
                if (string.IsNullOrEmpty(clsPublic.strConnectionString)) return;
                MessengerSettings s = clsMessenger.Load();
                if (!s.HasBot(MessengerChannel.Telegram) && !s.HasBot(MessengerChannel.Bale) && s.WhatsAppTemplate == null) return;
                EnsureSchema();
                if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()) return;
                foreach (MessengerChannel botChannel in new[] { MessengerChannel.Bale, MessengerChannel.Telegram })
                    try { PollBot(s, botChannel, 25); }
                    catch (Exception ex) { clsErrorLog.Write(ex, "clsMessengerOutbox.PollBot " + botChannel); }
                ProcessQueue(s);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "clsMessengerOutbox.Tick"); }
            finally { Interlocked.Exchange(ref running, 0); }
        }

        /// <summary>
        /// First gives up on queued rows more than three days old, then tries up to 20 due rows,
        /// oldest id first.
        /// </summary>
        private static void ProcessQueue(MessengerSettings s)
        {
            Execute("UPDATE dbo.TblMessengerOutbox SET State = @r, FileData = NULL, SendError = N'مهلت ارسال (سه روز) تمام شد؛ اینترنت یا سرور پیام\u200Cرسان در این مدت در دسترس نبود.' " +
                    "WHERE State = @q AND CreateDateTime < DATEADD(day, -3, GETDATE())",
                    p => { p.Add("@r", SqlDbType.TinyInt).Value = StateRejected; p.Add("@q", SqlDbType.TinyInt).Value = StateQueued; });
            var due = new List<long>();
            // Only rows whose last try is at least RetryGapSeconds old are selected; TrySend
            // checks the same rule again when it claims each row.
            Query("SELECT TOP 20 OutboxID FROM dbo.TblMessengerOutbox WHERE State = @q " +
                  "AND (LastTryTime IS NULL OR LastTryTime < DATEADD(second, -@gap, GETDATE())) ORDER BY OutboxID",
                  p => { p.Add("@q", SqlDbType.TinyInt).Value = StateQueued; p.Add("@gap", SqlDbType.Int).Value = RetryGapSeconds; },
                  r => due.Add(r.GetInt64(0)));
            // Once a channel reports Offline, its remaining rows are skipped for this tick while
            // other channels are still tried.
            var offline = new HashSet<MessengerChannel>();
            foreach (long id in due)
            {
                MessengerChannel channel = MessengerChannel.WhatsApp;
                Query("SELECT Channel FROM dbo.TblMessengerOutbox WHERE OutboxID = @id",
                      p => p.Add("@id", SqlDbType.BigInt).Value = id,
                      r => channel = (MessengerChannel)r.GetByte(0));
                if (offline.Contains(channel)) continue;
                // A null result means SendNow or another machine took the row between the SELECT
                // and the claim, so it is simply passed over.
                ApiResult result = TrySend(id, s, RetryGapSeconds);
                if (result != null && result.Failure == ApiFailure.Offline) offline.Add(channel); // اینترنت این پیام‌رسان قطع شد — نوبت بعدی همان پیام
            }
        }
        #endregion

        #region پایگاه‌داده
    /// <summary>
    /// Run in this order by EnsureSchema. The Documents column is added only after
    /// TblMessengerCustomer exists, and every statement first checks whether its object already
    /// exists, so repeating the list changes nothing.
    /// </summary>
    private static readonly string[] SchemaCommands = new[] {
            "IF OBJECT_ID(N'dbo.TblMessengerLink', N'U') IS NULL CREATE TABLE dbo.TblMessengerLink (Channel TINYINT NOT NULL, Phone VARCHAR(20) NOT NULL, ChatID BIGINT NOT NULL, DisplayName NVARCHAR(150) NULL, LinkDateTime DATETIME NOT NULL CONSTRAINT DF_TblMessengerLink_LinkDateTime DEFAULT GETDATE(), CONSTRAINT PK_TblMessengerLink PRIMARY KEY (Channel, Phone))",
            "IF OBJECT_ID(N'dbo.TblMessengerBot', N'U') IS NULL CREATE TABLE dbo.TblMessengerBot (Channel TINYINT NOT NULL CONSTRAINT PK_TblMessengerBot PRIMARY KEY, UpdateOffset BIGINT NOT NULL CONSTRAINT DF_TblMessengerBot_UpdateOffset DEFAULT 0, BotUserName NVARCHAR(100) NULL, PollTime DATETIME NULL)",
            "IF OBJECT_ID(N'dbo.TblMessengerOutbox', N'U') IS NULL CREATE TABLE dbo.TblMessengerOutbox (OutboxID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblMessengerOutbox PRIMARY KEY, Channel TINYINT NOT NULL, Phone VARCHAR(20) NOT NULL, Caption NVARCHAR(MAX) NULL, FileName NVARCHAR(200) NULL, FileData VARBINARY(MAX) NULL, IsImage BIT NOT NULL CONSTRAINT DF_TblMessengerOutbox_IsImage DEFAULT 0, Title NVARCHAR(300) NULL, CustomerID BIGINT NULL, UserID SMALLINT NULL, State TINYINT NOT NULL, SendError NVARCHAR(400) NULL, Tries INT NOT NULL CONSTRAINT DF_TblMessengerOutbox_Tries DEFAULT 0, CreateDateTime DATETIME NOT NULL CONSTRAINT DF_TblMessengerOutbox_CreateDateTime DEFAULT GETDATE(), LastTryTime DATETIME NULL, SentDateTime DATETIME NULL)",
            "IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_TblMessengerOutbox_State' AND object_id = OBJECT_ID(N'dbo.TblMessengerOutbox')) CREATE INDEX IX_TblMessengerOutbox_State ON dbo.TblMessengerOutbox (State)",
            "IF OBJECT_ID(N'dbo.TblMessengerCustomer', N'U') IS NULL CREATE TABLE dbo.TblMessengerCustomer (CustomerID BIGINT NOT NULL CONSTRAINT PK_TblMessengerCustomer PRIMARY KEY, AutoSend BIT NOT NULL CONSTRAINT DF_TblMessengerCustomer_AutoSend DEFAULT 0, Channel TINYINT NOT NULL CONSTRAINT DF_TblMessengerCustomer_Channel DEFAULT 1, Phone VARCHAR(20) NULL)",
            "IF COL_LENGTH(N'dbo.TblMessengerCustomer', N'Documents') IS NULL ALTER TABLE dbo.TblMessengerCustomer ADD Documents INT NOT NULL CONSTRAINT DF_TblMessengerCustomer_Documents DEFAULT 1",
            "IF OBJECT_ID(N'dbo.TblMessengerUpdate', N'U') IS NULL CREATE TABLE dbo.TblMessengerUpdate (Channel TINYINT NOT NULL, Bot VARCHAR(20) NOT NULL, UpdateID BIGINT NOT NULL, Machine NVARCHAR(100) NULL, ClaimTime DATETIME NOT NULL CONSTRAINT DF_TblMessengerUpdate_ClaimTime DEFAULT GETDATE(), CONSTRAINT PK_TblMessengerUpdate PRIMARY KEY (Channel, Bot, UpdateID))" };

        /// <summary>
        /// Connection strings whose schema has been created in this process. It is read and written
        /// only under ensureLock.
        /// </summary>
        private static readonly HashSet<string> ensured = new HashSet<string>();
        private static readonly object ensureLock = new object();

    #endregion
    #region SQL helpers
        /// <summary>
        /// The Suppress scope keeps this write out of any ambient System.Transactions transaction,
        /// so it commits even if the caller's transaction rolls back. It returns the affected-row
        /// count that PollBot and TrySend use as their claim result.
        /// </summary>
        private static int Execute(string sql, Action<SqlParameterCollection> parameters)
        {
            // Keep storage writes outside a larger user transaction.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            {
                using (SqlConnection connection = new SqlConnection(clsPublic.strConnectionString))
                using (SqlCommand cmd = new SqlCommand(sql, connection))
                {
                    cmd.CommandTimeout = 120;
                    parameters(cmd.Parameters);
                    connection.Open();
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Calls row once per returned row. Callers that expect a single row keep the last value
        /// they see, and leave their default when no row comes back.
        /// </summary>
        private static void Query(string sql, Action<SqlParameterCollection> parameters, Action<SqlDataReader> row)
        {
            // Keep storage reads outside a larger user transaction.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            {
                using (SqlConnection connection = new SqlConnection(clsPublic.strConnectionString))
                using (SqlCommand cmd = new SqlCommand(sql, connection))
                {
                    cmd.CommandTimeout = 120;
                    parameters(cmd.Parameters);
                    connection.Open();
                    using (SqlDataReader reader = cmd.ExecuteReader())
                        while (reader.Read()) row(reader);
                }
            }
        }
        #endregion

    }
}
