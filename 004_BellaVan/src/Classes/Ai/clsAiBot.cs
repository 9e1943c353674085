/*
 * Runs a chat assistant over messenger channels for users whose phone is listed in the bot
 * settings. TryHandle routes each message to help text, a history reset, the PDF invoice import in
 * ProcessPdf, or the text and voice pipeline in Process, which turns the request into reports,
 * reminders and draft documents. Each draft goes out as a card whose inline buttons carry data
 * such as "ok:42" or "pr:42:1:7"; HandleCallback and Callback use that data to pick a party or
 * product, define new entries, post or delete the draft. Heavy work runs on the thread pool unless
 * Inline is set, and Gate gives each chat one lock so its jobs run one at a time. Settings and the
 * name matcher are cached in static fields behind locks, conversation history is kept in a SQL
 * table, and posting is marshalled to the UI context registered through Attach.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Telerik.WinControls.UI;
using BellaVan.Classes.PdfInvoice;

namespace BellaVan.Classes.Ai
{
    // دستیار گزارش و سند در پیام رسان‌ها: هر پیام صوتی یا متنی در پیوی ربات را می‌شنود، سند
    // آماده می‌کند و جواب را هم با صدا می‌فرستد.
    internal static class clsAiBot
    {
        /// <summary>
        /// SaveHistory keeps at most this many turns. A user message and its reply are two turns,
        /// so 12 keeps the last six exchanges.
        /// </summary>
        private const int HistoryTurns = 12;

        /// <summary>
        /// LoadHistory ignores a stored history whose UpdateTime is older than this. A chat idle
        /// for more than 15 minutes therefore starts fresh, although its row stays in the table.
        /// </summary>
        private static readonly TimeSpan HistoryLifetime = TimeSpan.FromMinutes(15);
        /// <summary>
        /// The cached settings, the connection string they came from (settingsFor) and their load
        /// time (settingsAt) form one cache entry, read and written only under settingsLock.
        /// </summary>
        private static AiSettings settings;
        /// <summary>
        /// The connection string the cached settings were loaded for. When the program switches
        /// database, the next read of Settings sees the difference and reloads.
        /// </summary>
        private static string settingsFor;
        /// <summary>
        /// The UI context given to Attach. While it is null, OnUi runs work directly on the calling
        /// thread.
        /// </summary>
        private static SynchronizationContext ui;

        /// <summary>
        /// Per-thread switch: when it is true on the calling thread, Work runs the job
        /// synchronously before returning. Because the field is ThreadStatic, setting it affects
        /// only calls made from that same thread.
        /// </summary>
        [ThreadStatic]
        public static bool Inline;

        /// <summary>
        /// Sent when a message has neither text nor voice. Greeting builds the same body behind a
        /// personal salutation.
        /// </summary>
        private const string Help =
            "با پیام صوتی یا متن گزارش بخواهید یا سند بدهید؛ مثلاً:\n" +
            "• گزارش کار امروز\n" +
            "• مانده حساب رحیمی\n" +
            "• موجودی صندوق و بانک\n" +
            "• برای رحیمی دو تا کولر ۲۰۵۰ فاکتور کن، نقد تسویه کن\n" +
            "• از صادقی پنج میلیون کارت گرفتم\n" +
            "• دو ساعت دیگه بهم یادآوری کن چک رحیمی رو پیگیری کنم\n" +
            "• فردا ساعت هشت صبح با پیامک یادم بنداز جلسه دارم\n" +
            "• فایل PDF فاکتور خرید را بفرستید (زیرنویس «فروش» = فاکتور فروش) تا ردیف\u200Cها، تاریخ و تخفیف\u200Cها سند موقت شوند\n\n" +
            "هر سند اول «موقت» است و با دکمه «تایید و ثبت» زیر همان پیام ثبت می\u200Cشود. می\u200Cتوانید ادامه بدهید («دیروز چطور؟»). گفتگوی تازه: «/new»";

        /// <summary>
        /// A null context is ignored, so an earlier registration stays in effect.
        /// </summary>
        public static void Attach(SynchronizationContext context)
        {
            if (context != null) ui = context;
        }

        /// <summary>کاری را در رشتهٔ رابط کاربری اجرا می‌کند و نتیجه را برمی‌گرداند. بدون اتصال
        /// همان‌جا اجرا می‌شود.</summary>
        internal static T OnUi<T>(Func<T> work)
        {
            // Running directly when the caller is already on the UI context avoids calling Send
            // from the UI thread to itself.
            if (ui == null || SynchronizationContext.Current == ui) return work();
            // Send waits until the delegate has finished, so the result and any exception are
            // captured in these locals and read once it returns.
            T result = default(T);
            Exception failure = null;
            ui.Send(delegate
            {
                try
                {
                    result = work();
                }
                catch (Exception exception)
                {
                    failure = exception;
                }
            }, null);
            // An exception thrown on the UI thread is rethrown on the caller's thread with the
            // same message; the original is kept as InnerException.
            if (failure != null) throw new InvalidOperationException(failure.Message, failure);
            return result;
        }

        /// <summary>
        /// The UTC time of the last load attempt. Settings compares it against a 30-second window.
        /// </summary>
        private static DateTime settingsAt = DateTime.MinValue;
        private static readonly object settingsLock = new object();

        /// <summary>
        /// Every public entry point reads configuration through this property, so one cache serves
        /// message handling, callbacks and Approver.
        /// </summary>
        private static AiSettings Settings
        {
            get
            {
                // تنظیم‌ها تا ۳۰ ثانیه کش می‌شوند.
                lock (settingsLock)
                {
                    // A reload happens when nothing is cached, the database changed, or the cache
                    // is older than 30 seconds. Example: settings loaded at 10:00:00 UTC and read
                    // again at 10:00:31 are reloaded.
                    if (settings == null || settingsFor != clsPublic.strConnectionString || DateTime.UtcNow - settingsAt > TimeSpan.FromSeconds(30))
                    {
                        try
                        {
                            settings = clsAiAssistant.Load();
                        }
                        catch (Exception)
                        {
                            // A failed load keeps the last settings, or defaults when there are
                            // none. The timestamp below is still updated, so a failing load is
                            // retried at most once every 30 seconds.
                            settings = settings ?? new AiSettings();
                        }
                        settingsAt = DateTime.UtcNow;
                        settingsFor = clsPublic.strConnectionString;
                        // Voice warm-up runs only on a reload, and only when reports, voice,
                        // readiness and at least one bot user are all in place.
                        if (settings.BotReports && settings.BotVoice && settings.IsReady && settings.BotUsers.Count > 0) clsAiVoice.Warm(settings, true, true);
                    }
                    return settings;
                }
            }
        }

        /// <summary>
        /// Callers use this to move a job off the messenger's receiving thread. The job must catch
        /// its own exceptions, because the task started here is never observed.
        /// </summary>
        private static void Work(Action work)
        {
            if (Inline)
            {
                work();
                return;
            }
            // Fire and forget: the caller returns at once, and the jobs of one chat are ordered
            // only by the Gate lock each job takes.
            Task.Run(work);
        }

        /// <summary>
        /// Clearing the cached object is enough to force a reload, because Settings reloads
        /// whenever settings is null, whatever the timestamp says.
        /// </summary>
        public static void Reload()
        {
            lock (settingsLock) settings = null;
        }

        /// <summary>
        /// True only when bot reports are on, the settings report ready, and at least one bot user
        /// is configured.
        /// </summary>
        public static bool Enabled
        {
            get { var a = Settings; return a.BotReports && a.IsReady && a.BotUsers.Count > 0; }
        }

        private static AiBotUser UserOf(string phone)
        {
            // The phone must match exactly and the user must have a positive UserID. If two
            // entries share a phone, the first in settings order wins.
            return phone == null ? null : Settings.BotUsers.FirstOrDefault(u => u.Phone == phone && u.UserID > 0);
        }

        public static string Greeting(string phone)
        {
            // Returns null when the bot is off or the phone is unknown, so the caller can tell it
            // has nothing to send.
            var user = Enabled ? UserOf(phone) : null;
            if (user == null) return null;
            return "سلام" + " " + clsAccess.UserName(user.UserID) + "! " + "\uD83D\uDC4B\n" +
                "با پیام صوتی یا متن گزارش بخواهید یا سند بدهید؛ مثلاً:\n" +
                "• گزارش کار امروز\n" +
                "• مانده حساب رحیمی\n" +
                "• موجودی صندوق و بانک\n" +
                "• برای رحیمی دو تا کولر ۲۰۵۰ فاکتور کن، نقد تسویه کن\n" +
                "• از صادقی پنج میلیون کارت گرفتم\n" +
                "• دو ساعت دیگه بهم یادآوری کن چک رحیمی رو پیگیری کنم\n" +
                "• فردا ساعت هشت صبح با پیامک یادم بنداز جلسه دارم\n" +
                "• فایل PDF فاکتور خرید را بفرستید (زیرنویس «فروش» = فاکتور فروش) تا ردیف\u200Cها، تاریخ و تخفیف\u200Cها سند موقت شوند\n\n" +
                "هر سند اول «موقت» است و با دکمه «تایید و ثبت» زیر همان پیام ثبت می\u200Cشود. می\u200Cتوانید ادامه بدهید («دیروز چطور؟»). گفتگوی تازه: «/new»";
        }

        /// <summary>پیام را می‌گیرد و تا پایان جواب را می‌فرستد؛ false یعنی این ربات به پیام کاری ندارد.</summary>
        public static bool TryHandle(MessengerSettings ms, MessengerChannel channel, JObject message, long chatId)
        {
            // Returning false lets the caller hand the message to other handlers; shared contacts
            // are always left to them.
            if (!Enabled || message["contact"] != null) return false;
            // The chat is mapped to a phone; an unknown chat yields a null phone, UserOf returns
            // null, and the message is declined below.
            var phone = clsMessengerOutbox.PhoneOfChat(channel, chatId);
            var user = UserOf(phone);
            if (user == null) return false;
            // The caption is used when there is no text, as on documents and voice notes. The
            // result is never null: empty when both are missing, and trimmed.
            var text = ((message.Value<string>("text") ?? message.Value<string>("caption")) ?? "").Trim();
            // A voice note or an audio file is handled the same way; only its file_id is used.
            var voice = (message["voice"] ?? message["audio"]) as JObject;
            var fileId = voice == null ? null : voice.Value<string>("file_id");
            if (text == "/start" || text == "/help")
            {
                // The greeting is sent with a markup that removes any custom reply keyboard the
                // chat may still show.
                clsMessengerBot.SendText(ms, channel, chatId, clsDigits.Convert(Greeting(phone)), "{\"remove_keyboard\":true}");
                return true;
            }
            if (text == "/new" || text == "گفتگوی جدید")
            {
                // An empty list overwrites the stored history rather than deleting the row, which
                // also renews its UpdateTime.
                SaveHistory(channel, chatId, new List<AiTurn>());
                clsMessengerBot.SendText(ms, channel, chatId, "گفتگوی تازه شروع شد. گزارش یا سند را بگویید.");
                return true;
            }
            var docObj = message["document"] as JObject;
            if (docObj != null)
            {
                var docName = docObj.Value<string>("file_name") ?? "";
                var docMime = docObj.Value<string>("mime_type") ?? "";
                var docId = docObj.Value<string>("file_id");
                // A document counts as a PDF if its name ends in .pdf or its MIME type contains
                // "pdf". Other documents fall through, and their caption is handled like ordinary
                // text.
                if (!string.IsNullOrEmpty(docId)
                    && (docName.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) || docMime.IndexOf("pdf", StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    // زیرنویس کوتاه («فروش») جهت فاکتور را مشخص می‌کند؛ بقیه خرید تلقی می‌شود.
                    Work(() =>
                    {
                        // The trace is opened before the chat lock is taken, so Begin is not
                        // delayed by an earlier job in the same chat.
                        var trace = clsAiBotActivity.Begin(channel, chatId, user.UserID, 1, "📄 فاکتور PDF " + docName);
                        lock (Gate(channel, chatId)) ProcessPdf(ms, channel, chatId, user, docId, docName, text, trace);
                    });
                    return true;
                }
            }
            // Reached with no caption on a non-PDF document, or with stickers and similar
            // messages; the help text is returned.
            if (text.Length == 0 && string.IsNullOrEmpty(fileId))
            {
                clsMessengerBot.SendText(ms, channel, chatId, clsDigits.Convert(Help));
                return true;
            }
            Work(delegate
            {
                // The trace is labelled with the typed text, or with a fixed voice label when a
                // voice file is present.
                var trace = clsAiBotActivity.Begin(channel, chatId, user.UserID, string.IsNullOrEmpty(fileId) ? (byte)1 : (byte)2, string.IsNullOrEmpty(fileId) ? text : "🎤 پیام صوتی");
                lock (Gate(channel, chatId)) Process(ms, channel, chatId, user, text, fileId, trace);
            });
            return true;
        }


        /// <summary>
        /// One lock object per channel and chat. Entries are never removed, so the map grows with
        /// the number of distinct chats seen since start.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> chatLocks = new ConcurrentDictionary<string, object>();

        /// <summary>یک گفت‌وگو همیشه به ترتیب پردازش می‌شود؛ پیام بعدی صبر می‌کند.</summary>
        private static object Gate(MessengerChannel channel, long chatId)
        {
            // Example key: channel byte 1 and chat 12345 give "1:12345". Including the channel
            // keeps equal chat ids on different channels apart.
            var key = ((byte)channel).ToString() + ":" + chatId;
            // Under a race the factory may run twice, but GetOrAdd returns the single stored
            // object to every caller, so both threads lock on the same instance.
            return chatLocks.GetOrAdd(key, delegate { return new object(); });
        }

        /// <summary>
        /// Until this local time, HearDirect skips the model's own audio hearing. The field is
        /// static, so one failure pauses direct hearing for every chat.
        /// </summary>
        private static DateTime directRetryAt = DateTime.MinValue;

        /// <summary>
        /// Returns the interpreted command when the model heard the audio itself. Null sends the
        /// caller to the transcription path instead.
        /// </summary>
        private static AiCommand HearDirect(AiSettings ai, string text, byte[] audio, string hint, List<AiTurn> history)
        {
            // مدل خودش پیام صوتی را می‌شنود؛ اگر نشد، تا نیم ساعت دوباره امتحان نمی‌شود.
            if (ai.AudioMode != 0 || DateTime.Now < directRetryAt) return null;
            try
            {
                // The raw audio bytes go to Interpret with the "ogg" format, together with the
                // matcher's name hint and the chat history.
                var commands = clsAiAssistant.Interpret(ai, text, audio, hint, history, "ogg");
                // The result is accepted only if something was heard and it differs from the typed
                // text. Example: caption "x" with heard "x" counts as nothing heard.
                if (commands.Heard.Trim().Length > 0 && commands.Heard.Trim() != (text ?? "").Trim()) return commands;
            }
            catch (Exception error)
            {
                clsErrorLog.Write(error, "ربات: شنیدن مستقیم پیام صوتی با مدل");
            }
            // An empty result and a thrown error both end here and pause direct hearing for 30
            // minutes.
            directRetryAt = DateTime.Now.AddMinutes(30);
            return null;
        }

        /// <summary>فاکتور PDF را می‌خواند و همان مسیر سند موقت ربات را طی می‌کند.</summary>
        private static void ProcessPdf(MessengerSettings ms, MessengerChannel channel, long chatId, AiBotUser user, string fileId, string fileName, string caption, AiBotTrace trace)
        {
            // A unique temp file name, so PDFs processed at the same time in different chats do
            // not collide.
            var path = Path.Combine(Path.GetTempPath(), "ihesab_pdf_" + Guid.NewGuid().ToString("N") + ".pdf");
            try
            {
                // A failure to send the progress notice is ignored so that it cannot stop the
                // import.
                try { clsMessengerBot.SendText(ms, channel, chatId, "⏳ در حال خواندن فاکتور PDF..."); }
                catch (Exception) { }
                trace.Next(4);
                var file = clsMessengerBot.DownloadFile(ms, channel, fileId);
                if (file == null || file.Length == 0)
                {
                    clsMessengerBot.SendText(ms, channel, chatId, "فایل دریافت نشد؛ دوباره بفرستید.");
                    trace.Fail("فایل دریافت نشد");
                    return;
                }
                // The download is written to disk because the reader takes a file path.
                File.WriteAllBytes(path, file);
                // A missing caption gives an empty string, which means purchase; only a caption
                // that contains the sale word switches to a sale invoice.
                var purchase = !(caption ?? "").Contains("فروش");
                var result = clsPdfInvoiceImport.Read(path, purchase, Matcher(), 0L);
                // Errors reported by the reader go to the user with their digits converted, and
                // the trace is marked failed.
                if (result.Problem != null)
                {
                    clsMessengerBot.SendText(ms, channel, chatId, clsDigits.Convert(result.Problem));
                    trace.Fail(result.Problem);
                    return;
                }
                // A readable PDF with no rows gets the reader's summary, so the user can see what
                // was found.
                if (result.Data.Rows.Count == 0)
                {
                    clsMessengerBot.SendText(ms, channel, chatId, clsDigits.Convert("ردیفی در این PDF پیدا نشد." + "\n" + clsPdfInvoiceImport.Summary(result)));
                    trace.Fail("ردیفی پیدا نشد");
                    return;
                }
                // واحد مالی فاکتور را تشخیص نمی‌دهیم و مبلغ‌ها بی‌تبدیل ثبت می‌شوند.
                var multiplier = decimal.One;
                // The multiplier is one, so amounts go into the draft exactly as read from the
                // PDF.
                var draft = clsPdfInvoiceImport.ToDraft(result, purchase, fileName, multiplier);
                clsMessengerBot.SendText(ms, channel, chatId, clsDigits.Convert("📄 " + (purchase ? "فاکتور خرید" : "فاکتور فروش") + " از «" + fileName + "»" + "\n" + clsPdfInvoiceImport.Summary(result) + "\n" + "(اگر مبلغ\u200Cها ریال است و برنامه تومان، سند را «باز کردن در فرم» ببینید یا در برنامه ورود از PDF را بزنید.)"));
                // SendCard decides whether the card goes to this chat or to a user who may post
                // it.
                SendCard(ms, channel, chatId, user, draft);
                trace.Done("سند موقت از PDF: " + clsAiDrafts.Title(draft));
            }
            catch (Exception error)
            {
                trace.Fail(error.Message);
                clsErrorLog.Write(error, "ربات: خواندن فاکتور PDF");
                try { clsMessengerBot.SendText(ms, channel, chatId, clsDigits.Convert("انجام نشد: " + error.Message)); } catch (Exception) { }
            }
            finally
            {
                // The finally block runs on every path, including the early returns, so the temp
                // file is always removed; delete errors are ignored.
                try { File.Delete(path); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Runs under the chat's Gate lock. It turns one text or voice message into replies,
        /// reminders and draft cards, and saves one user turn and one assistant turn to the
        /// history.
        /// </summary>
        private static void Process(MessengerSettings ms, MessengerChannel channel, long chatId, AiBotUser user, string text, string fileId, AiBotTrace trace)
        {
            try
            {
                var ai = Settings;
                try { clsMessengerBot.SendText(ms, channel, chatId, "⏳ در حال پردازش اطلاعات..."); }
                catch (Exception) { }
                // Sends a typing indicator while the model and the database calls run.
                clsMessengerBot.SendChatAction(ms, channel, chatId, "typing");
                var matcher = Matcher();
                var said = text;
                // The history is read before interpretation so follow-ups like "what about
                // yesterday?" have context. It is extended and saved at the end of this method.
                var history = LoadHistory(channel, chatId);
                AiCommand commands = null;
                if (!string.IsNullOrEmpty(fileId))
                {
                    trace.Next(2);
                    var audio = clsMessengerBot.DownloadFile(ms, channel, fileId);
                    // اول مدل خودش پیام صوتی را می‌شنود؛ اگر نشد، متن تبدیل‌شده از صدا تصحیح می‌شود.
                    commands = HearDirect(ai, text, audio, matcher.Hint, history);
                    // Example: an empty caption with heard "report today" gives "report today".
                    // When direct hearing fails, the audio is transcribed with the matcher's name
                    // hint, corrected by FixHeard, and appended to the caption.
                    said = commands != null ? (text + " " + commands.Heard).Trim() :
                        (text + " " + clsAiAssistant.FixHeard(clsAiAssistant.Transcribe(ai, audio, matcher.Hint, "voice.ogg", "audio/ogg"))).Trim();
                    // An empty result means neither the caption nor the audio yielded any text, so
                    // the user is asked to repeat.
                    if (said.Length == 0)
                    {
                        clsMessengerBot.SendText(ms, channel, chatId, "صدا فهمیده نشد؛ دوباره و واضح\u200Cتر بگویید یا بنویسید.");
                        trace.Fail("صدا فهمیده نشد");
                        return;
                    }
                }
                // For voice, the heard text is attached to this step, so the activity log shows
                // what was understood.
                trace.Next(3, string.IsNullOrEmpty(fileId) ? null : "🎤 " + said);
                // If an unfinished draft in this chat is waiting for an answer, the message is
                // taken as that answer and no new interpretation runs.
                if (Answer(ms, channel, chatId, user, said, matcher))
                {
                    trace.Done("جواب سؤال سند موقت");
                    return;
                }
                // A command already produced by HearDirect is reused. Otherwise the text alone is
                // interpreted, with no audio and an empty hint.
                if (commands == null) commands = clsAiAssistant.Interpret(ai, said, null, "", history, "wav");
                // The loops below filter this expanded list of commands, so one message can yield
                // reports, reminders and drafts together.
                var all = clsAiAssistant.All(commands);
                var access = clsAccess.For(user.UserID);
                trace.Next(4);
                var shown = new List<string>();
                var spoken = new List<string>();
                AiCommand first = null;
                foreach (var query in all.Where(x => x.IsReport))
                {
                    // Each report respects the user's access rights, uses today's date, and keeps
                    // the full sentence for context.
                    var report = clsAiReport.Answer(query.Query, access, matcher, DateTime.Today, said);
                    shown.Add(report.Text);
                    spoken.Add(report.Speech);
                    // The first report command is kept to describe the assistant turn in the
                    // history.
                    if (first == null) first = query;
                }
                // خواست یادآوری
                AiCommand firstReminder = null;
                var anyReminderProblem = false;
                foreach (var query in all.Where(x => x.IsReminder))
                {
                    // The reminder is tied to this user, channel and chat and is timed from the
                    // current local time.
                    var reminder = clsAiReminder.Create(query, said, ai, user.UserID, (byte)channel, chatId, DateTime.Now);
                    shown.Add(clsDigits.Convert(reminder.Text));
                    spoken.Add(reminder.Speech);
                    // Any reminder that failed marks the history turn as still asking the user
                    // something.
                    anyReminderProblem |= !reminder.Ok;
                    if (firstReminder == null) firstReminder = query;
                }
                var drafts = clsAiDrafts.Build(all, matcher, said, ai);
                // تعریف‌هایی که پرسشی نمی‌خواهند خودکار انجام و اعلام می‌شوند
                foreach (var line in clsAiDefine.RunAuto(drafts, matcher, access))
                {
                    // Definitions that RunAuto completed are reported with a check mark; a spoken
                    // form of each line goes to the voice reply.
                    shown.Add("✓ " + clsDigits.Convert(line));
                    spoken.Add(clsAiDefine.Speakable(line));
                }
                // Nothing was produced, so the reply is the model's follow-up question if it gave
                // one, otherwise a fixed example hint.
                if (drafts.Count == 0 && first == null && shown.Count == 0)
                {
                    var reply = commands.Question.Length > 0 ? commands.Question : "متوجه نشدم. مثلاً بگویید «گزارش کار امروز» یا «برای رحیمی دو تا کولر ۲۰۵۰ فاکتور کن».";
                    // For an "unknown" action, the pending-draft answer path is tried once more
                    // before falling back to the reply.
                    if (commands.Action == "unknown" && Answer(ms, channel, chatId, user, said, matcher))
                    {
                        trace.Done("جواب سؤال سند موقت");
                        return;
                    }
                    shown.Add(clsDigits.Convert(reply));
                    spoken.Add(reply);
                }
                // Both turns are added before the reply is sent, so a message arriving later in
                // the same chat sees this exchange.
                history.Add(new AiTurn { Role = "user", Content = said });
                // The assistant turn summarizes the first report, else the first reminder, else
                // the whole command. Its text is the shown lines plus one "title: summary" per
                // draft, and Asking is set when any draft is not ready or any reminder failed.
                history.Add(new AiTurn
                {
                    Role = "assistant",
                    Content = clsAiReport.HistoryTurn(first ?? firstReminder ?? commands, new AiReportAnswer
                    {
                        Text = string.Join("\n", shown.Concat(drafts.Select(d => clsAiDrafts.Title(d) + ": " + clsAiDrafts.Summary(d)))),
                        Asking = drafts.Any(d => !d.Ready) | anyReminderProblem
                    })
                });
                // SaveHistory trims the list to the last HistoryTurns entries before storing it.
                SaveHistory(channel, chatId, history);
                // For voice input, the transcription is echoed above the answer so the user can
                // check what was heard.
                var shownText = (string.IsNullOrEmpty(fileId) ? "" : "\uD83C\uDFA4 «" + clsDigits.Convert(said) + "»\n\n") + string.Join("\n\n", shown);
                var speech = new List<string>(spoken);
                if (drafts.Count > 0)
                {
                    // With drafts, the spoken reply starts with a count sentence; for three drafts
                    // it begins with "3". If nothing else was shown, the text becomes just the
                    // count line.
                    speech.Insert(0, drafts.Count == 1 ? "یک سند موقت آماده شد؛ برای ثبت، تایید کنید." : drafts.Count + " سند موقت آماده شد؛ برای ثبت، تایید کنید.");
                    if (shown.Count == 0) shownText = (string.IsNullOrEmpty(fileId) ? "" : "\uD83C\uDFA4 «" + clsDigits.Convert(said) + "»\n\n") + clsDigits.Convert(drafts.Count + " سند موقت آماده شد (تا تایید نکنید در حساب\u200Cها اثری ندارد):");
                }
                trace.Next(5);
                // The text and voice reply goes first and the draft cards follow, one message per
                // draft.
                Reply(ms, channel, chatId, ai, shownText, clsAiVoice.Join(speech));
                foreach (var draft in drafts) SendCard(ms, channel, chatId, user, draft);
                trace.Done(string.Join(" | ", shown.Concat(drafts.Select(d => "سند موقت: " + clsAiDrafts.Title(d)))));
            }
            catch (Exception error)
            {
                // Any failure is traced and logged, and the user gets the error message; an error
                // while sending that notice is ignored.
                trace.Fail(error.Message);
                clsErrorLog.Write(error, "دستیار ربات " + clsMessenger.Title(channel));
                try { clsMessengerBot.SendText(ms, channel, chatId, clsDigits.Convert("انجام نشد: " + error.Message)); }
                catch (Exception) { }
            }
        }

        private static void Reply(MessengerSettings ms, MessengerChannel channel, long chatId, AiSettings ai, string shown, string speech)
        {
            // A blank text reply sends no message at all.
            if (shown.Trim().Length > 0) clsMessengerBot.SendText(ms, channel, chatId, shown);
            // Voice is produced only when bot voice is on, speech is available, and there is
            // something to say.
            if (ai.BotVoice && ai.CanSpeak && !string.IsNullOrWhiteSpace(speech))
            {
                var speechText = speech;
                // صدا جداگانه ساخته و فرستاده می‌شود تا جواب متنی منتظر نماند.
                ThreadPool.QueueUserWorkItem(delegate (object _)
                {
                    try
                    {
                        clsMessengerBot.SendChatAction(ms, channel, chatId, "record_voice");
                        var voice = clsAiVoice.ForMessenger(ai, speechText);
                        // A null voice means no audio could be built, and nothing more is sent.
                        if (voice == null) return;
                        var result = clsMessengerBot.SendVoice(ms, channel, chatId, voice, null);
                        // A failed send is logged only; the user has already received the text.
                        if (!result.Ok) clsErrorLog.Write(new InvalidOperationException(result.Message), "پیام صوتی دستیار ربات");
                    }
                    catch (Exception error)
                    {
                        clsErrorLog.Write(error, "تبدیل جواب دستیار ربات به صدا");
                    }
                });
            }
        }

        // جواب پرسش سند موقتِ ناتمام همین گفت‌وگو
        private static bool Answer(MessengerSettings ms, MessengerChannel channel, long chatId, AiBotUser user, string said, clsAiMatch m)
        {
            // Only drafts bound to this channel and chat that are not yet ready can take an
            // answer.
            var pending = clsAiDrafts.Pending().Where(d => d.BotChannel == (byte)channel && d.BotChat == chatId && !d.Ready).ToList();
            if (pending.Count == 0) return false;
            string question;
            // ApplyAnswer chooses which pending draft the text answers and may return a question
            // for the next step. Null means the text is not an answer, and Process carries on
            // normally.
            var draft = clsAiDrafts.ApplyAnswer(pending, said, m, clsAccess.For(user.UserID), out question);
            if (draft == null) return false;
            // The draft is stored before its existing card is edited in place.
            clsAiDrafts.Save(draft, 0);
            RefreshCard(ms, draft);
            var problems = draft.Problems();
            // The reply is the question from ApplyAnswer, or an "«answer» selected" note, followed
            // by the first remaining problem or a prompt to confirm with the card's button.
            clsMessengerBot.SendText(ms, channel, chatId, clsDigits.Convert((question ?? "«" + said + "» انتخاب شد.") + " " + (problems.Count > 0 ? "هنوز: " + problems[0] : "سند آماده تایید است (دکمه زیر کارت).")));
            return true;
        }

        private static void SendCard(MessengerSettings ms, MessengerChannel channel, long chatId, AiBotUser requester, AiDraft draft)
        {
            // The posting permission needed depends on the draft's action.
            var feature = clsAiPosting.Feature(draft.Action);
            // کسی که صدا را گفته لزوماً ثبت‌کنندهٔ سند نیست؛ اگر دسترسی ثبت ندارد، کارت برای کاربری که دارد فرستاده می‌شود
            var chatId2 = chatId;
            var channel2 = channel;
            // A requester without that permission cannot post the draft, so the card is routed to
            // an approver.
            if (!clsAccess.For(requester.UserID).Can(feature))
            {
                var approver = Approver(feature, requester);
                if (approver == null)
                {
                    // Without an approver, the draft is saved without a bot chat or message and
                    // the card is sent as plain text with no buttons, so it can only be handled in
                    // the program.
                    clsAiDrafts.Save(draft, requester.UserID);
                    clsMessengerBot.SendText(ms, channel, chatId, clsDigits.Convert(Card(draft) + "\n\n" + "\uD83D\uDD12" + " " + "شما دسترسی ثبت «" + clsAiAssistant.ActionTitle(draft.Action) + "» ندارید و کاربر دیگری از ربات هم این دسترسی را ندارد؛ سند در فهرست «در انتظار تایید» برنامه ماند."));
                    return;
                }
                channel2 = approver.Item1;
                chatId2 = approver.Item2;
                clsMessengerBot.SendText(ms, channel, chatId, clsDigits.Convert("\uD83D\uDCE8" + " " + "«" + clsAiDrafts.Title(draft) + "» برای تایید به کاربری که دسترسی دارد فرستاده شد."));
            }
            // The card's channel and chat are recorded on the draft before sending, so later
            // button presses and refreshes target the approver's chat.
            draft.BotChannel = (byte)channel2;
            draft.BotChat = chatId2;
            clsAiDrafts.Save(draft, requester.UserID);
            var result = clsMessengerBot.SendText(ms, channel2, chatId2, clsDigits.Convert(Card(draft)), Keyboard(draft, false));
            // The message id of the sent card. The draft is saved again only when it is nonzero,
            // because RefreshCard does nothing while BotMessage is 0.
            draft.BotMessage = clsMessengerBot.MessageId(result);
            if (draft.BotMessage != 0) clsAiDrafts.Save(draft, 0);
        }

        /// <summary>کاربر دیگری از ربات که دسترسی ثبت این سند را دارد و گفت‌وگویش در بله یا تلگرام
        /// شناخته است.</summary>
        private static Tuple<MessengerChannel, long> Approver(string feature, AiBotUser requester)
        {
            // Bot users are scanned in settings order, skipping the requester's phone and entries
            // without a UserID. The first user with the permission and a known chat wins; their
            // channels are checked in the order listed below.
            foreach (var user in Settings.BotUsers.Where(x => x.UserID > 0 && x.Phone != requester.Phone))
            {
                if (!clsAccess.For(user.UserID).Can(feature)) continue;
                foreach (var channel in new[] { MessengerChannel.Bale, MessengerChannel.Telegram })
                {
                    var id = clsMessengerOutbox.ChatId(channel, user.Phone);
                    if (id != null) return Tuple.Create(channel, id.Value);
                }
            }
            return null;
        }

        private static string Money(decimal d)
        {
            // Invariant culture with thousands separators and up to two decimals. Example:
            // 1234567.5 gives "1,234,567.5" and 2000 gives "2,000".
            return d.ToString("#,0.##", CultureInfo.InvariantCulture);
        }

        public static string Card(AiDraft d)
        {
            // Builds the card text shared by SendCard and RefreshCard; the first line carries the
            // draft's title.
            var lines = new List<string> { (d.IsInvoice ? "🧾 " : "💵 ") + clsAiDrafts.Title(d) };
            if (d.IsInvoice)
            {
                // A row shows its product name when matched, otherwise the spoken words in quotes.
                // The price part appears only for a positive unit price, e.g. "× 2 ... 1,500 =
                // 3,000".
                foreach (var row in d.Rows) lines.Add("• " + (row.ProductId > 0 ? row.ProductName : "«" + row.Spoken + "»") + " × " + row.Quantity.ToString("0.##", CultureInfo.InvariantCulture) + (row.UnitPrice > decimal.Zero ? " فی " + Money(row.UnitPrice) + " = " + Money(row.Total) + (row.DefaultPrice ? " (فی پیش\u200Cفرض)" : "") : ""));
                // A second pass lists discounts, tax and descriptions only for rows that have any
                // of them.
                foreach (var rowx in d.Rows.Where(x => x.DiscountPercent > decimal.Zero || x.DiscountAmount > decimal.Zero || x.TaxPercent > decimal.Zero || x.RowDescription.Length > 0))
                    lines.Add("   " + (rowx.ProductId > 0 ? rowx.ProductName : "«" + rowx.Spoken + "»") + ": " + clsAiDrafts.RowExtras(rowx));
                if (d.InvoiceDiscount > decimal.Zero) lines.Add("تخفیف" + (d.DiscountPercent > decimal.Zero ? " " + d.DiscountPercent.ToString("0.##", CultureInfo.InvariantCulture) + "٪" : "") + ": " + Money(d.InvoiceDiscount));
                if (d.Transfer > decimal.Zero) lines.Add("هزینه حمل: " + Money(d.Transfer));
                lines.Add("جمع: " + Money(d.Goods));
                // Purchase invoices and sale returns pay money out; every other invoice receives
                // it, which sets the label on the cash and card lines.
                var receipt = d.Action == "purchase_invoice" || d.Action == "sale_return" ? "پرداخت" : "دریافت";
                if (d.PaidCash > decimal.Zero) lines.Add(receipt + " نقد" + (d.Settle == "cash" ? " (تسویه)" : "") + ": " + Money(d.PaidCash));
                if (d.PaidCard > decimal.Zero) lines.Add(receipt + " کارت" + (d.Settle == "card" ? " (تسویه)" : "") + ": " + Money(d.PaidCard));
            }
            else
            {
                // Non-invoice drafts list cash, card, each bank deposit and each check amount.
                if (d.Cash > decimal.Zero) lines.Add("نقد: " + Money(d.Cash));
                if (d.Card > decimal.Zero) lines.Add("کارت: " + Money(d.Card));
                foreach (var line in d.Deposits()) lines.Add("واریز به بانک" + (line.BankName.Length > 0 ? " " + line.BankName : "") + ": " + Money(line.Amount));
                foreach (var check in d.Checks)
                    lines.Add("چک: " + Money(check.Amount));
            }
            // The date is shown only when it is not today, and never on definition drafts.
            if (d.Date.Date != DateTime.Today && !d.IsDefine) lines.Add("تاریخ: " + clsDateInput.ToText(d.Date));
            if (d.Description.Length > 0) lines.Add("شرح: " + d.Description);
            var problems = d.Problems();
            // The last line is either the pending note or every problem, each on its own line
            // marked with a question icon.
            lines.Add(problems.Count == 0 ? "⏳ سند موقت؛ تا تایید نکنید در حساب\u200Cها اثری ندارد." : "❓ " + string.Join("\n❓ ", problems));
            return string.Join("\n", lines);
        }

        /// <summary>
        /// Builds the inline keyboard JSON. With warn set, it has only a force-post button and a
        /// cancel button.
        /// </summary>
        private static string Keyboard(AiDraft d, bool warn)
        {
            var rows = new List<object[]>();
            if (warn)
            {
                rows.Add(new object[] { Button("⚠\uFE0F ثبت با وجود هشدار", "force:" + d.Id), Button("انصراف", "keep:" + d.Id) });
                return JsonConvert.SerializeObject(new { inline_keyboard = rows });
            }
            AiDraftRow definingRow;
            AiDefinition active;
            // Current reports whether a definition is in progress, which row it is for (null means
            // the party), and the active definition.
            var defining = clsAiDefine.Current(d, out definingRow, out active);
            // "p" stands for the party, otherwise the row index; the second row gives "1", and a
            // yes press becomes "df:42:1:y".
            var rowKey = definingRow == null ? "p" : d.Rows.IndexOf(definingRow).ToString(CultureInfo.InvariantCulture);
            if (defining && active != null)
            {
                var key = "df:" + d.Id + ":" + rowKey + ":";
                // Stage 1 asks whether to define the entry and stage 5 asks whether to create the
                // wanted group; the other stages offer group choices.
                if (active.Stage == 1)
                {
                    rows.Add(new object[] { Button("✅ بله، تعریف کن", key + "y"), Button("✖ نه", key + "n") });
                }
                else if (active.Stage == 5)
                {
                    rows.Add(new object[] { Button("✅ بله، «" + active.WantedGroup + "" + "» را بساز", key + "ng"), Button("✖ نه", key + "n") });
                }
                // Product definitions past stage 1 can also make the product a main group,
                // answered with "m".
                if (active.Stage != 1 && active.IsProduct) rows.Add(new object[] { Button("\uD83D\uDCC1" + " " + "خودش سرگروه (کد اصلی)", key + "m") });
                if (active.Stage != 1)
                {
                    // At most six groups are offered, each sending "g" and the group id as a fifth
                    // part.
                    foreach (var g in active.Groups.Take(6))
                        rows.Add(new object[] { Button("\uD83D\uDCC2" + " " + "زیرمجموعه " + g.Title, key + "g:" + g.Id) });
                }
            }
            else
            {
                // With no party chosen, up to six party choices are shown. Otherwise the first row
                // without a product offers up to six product choices as "pr:draft:row:choice".
                if (d.PartyId <= 0)
                {
                    foreach (var choice in d.PartyChoices.Take(6))
                        rows.Add(new object[] { Button("👤 " + choice.Title, "pp:" + d.Id + ":" + choice.Id) });
                }
                else
                {
                    var row = d.Rows.FindIndex(r => r.ProductId <= 0);
                    if (row >= 0)
                        foreach (var choice in d.Rows[row].Choices.Take(6))
                            rows.Add(new object[] { Button("📦 " + choice.Title + (choice.Detail.Length > 0 ? " — " + choice.Detail : ""), "pr:" + d.Id + ":" + row + ":" + choice.Id) });
                }
                // A definition can be needed while none is active yet; this button starts a new
                // one.
                if (defining) rows.Add(new object[] { Button("➕ هیچ\u200Cکدام؛ تعریف تازه", "df:" + d.Id + ":" + rowKey + ":new") });
            }
            // Confirm appears only when the draft is Ready; delete is always offered.
            if (d.Ready) rows.Add(new object[] { Button("✅ تایید و ثبت", "ok:" + d.Id), Button("🗑 حذف", "del:" + d.Id) });
            else rows.Add(new object[] { Button("🗑 حذف", "del:" + d.Id) });
            return JsonConvert.SerializeObject(new { inline_keyboard = rows });
        }

        /// <summary>
        /// Prefix added to all callback data. HandleCallback drops everything up to the first '|',
        /// so a tag ending in '|' is removed on the way back.
        /// </summary>
        public static string CallbackTag = "";

        private static object Button(string text, string data)
        {
            return new
            {
                text = clsDigits.Convert(text.Length > 60 ? text.Substring(0, 60) : text),
                callback_data = CallbackTag + data
            };
        }

        private static void RefreshCard(MessengerSettings ms, AiDraft d, string note = null, bool closed = false, bool warn = false)
        {
            // Cards that were never sent, or whose message id is unknown, cannot be edited, so
            // nothing happens.
            if (d.BotChat == 0 || d.BotMessage == 0) return;
            var text = clsDigits.Convert(Card(d) + (string.IsNullOrEmpty(note) ? "" : "\n\n" + note));
            // A closed card gets an empty keyboard, which removes every button.
            clsMessengerBot.EditText(ms, (MessengerChannel)d.BotChannel, d.BotChat, d.BotMessage, text, closed ? "{\"inline_keyboard\":[]}" : Keyboard(d, warn));
        }

        /// <summary>سند موقت در برنامه تعیین تکلیف شد: کارت ربات با این متن به‌روز و دکمه‌هایش بسته
        /// می‌شود.</summary>
        public static void Posted(AiDraft d, string text)
        {
            // Runs on the thread pool with freshly loaded messenger settings, so the program does
            // not wait on the messenger; errors are only logged.
            Task.Run(() =>
            {
                try { RefreshCard(clsMessenger.Load(), d, text, true); }
                catch (Exception error) { clsErrorLog.Write(error, "خبر ثبت سند موقت به ربات"); }
            });
        }

        public static void HandleCallback(MessengerSettings ms, MessengerChannel channel, JObject callback)
        {
            var id = (callback.Value<string>("id") ?? "");
            var data = (callback.Value<string>("data") ?? "");
            // Drops the CallbackTag prefix up to the first '|'.
            var prefix = data.IndexOf('|');
            if (prefix >= 0) data = data.Substring(prefix + 1);
            var message = callback["message"] as JObject;
            var chat = message == null ? null : message["chat"] as JObject;
            // A callback without a message and chat is ignored and gets no answer.
            if (chat == null) return;
            var chatId = chat.Value<long>("id");
            var messageId = message.Value<long?>("message_id") ?? 0L;
            // Permission comes from the phone bound to the chat where the button was pressed, not
            // from the original requester.
            var user = Enabled ? UserOf(clsMessengerOutbox.PhoneOfChat(channel, chatId)) : null;
            if (user == null)
            {
                clsMessengerBot.AnswerCallback(ms, channel, id, "اجازه این کار را ندارید.");
                return;
            }
            Work(delegate
            {
                // The pressed button's label is looked up inside the job, so the caller returns at
                // once.
                var title = ButtonTitle(callback, data);
                var trace = clsAiBotActivity.Begin(channel, chatId, user.UserID, 3, "🔘 " + title);
                // The same lock as message handling, so button presses and messages in one chat
                // never overlap.
                lock (Gate(channel, chatId))
                {
                    try
                    {
                        trace.Next(4);
                        Callback(ms, channel, chatId, messageId, id, data, user);
                        trace.Next(5);
                        trace.Done(title);
                    }
                    catch (Exception error)
                    {
                        trace.Fail(error.Message);
                        clsErrorLog.Write(error, "دکمه ربات دستیار");
                        clsMessengerBot.AnswerCallback(ms, channel, id, "انجام نشد: " + error.Message);
                    }
                }
            });
        }

        private static string ButtonTitle(JObject callback, string data)
        {
            try
            {
                // The raw data, still carrying its prefix, is compared with each button's
                // callback_data in the message's keyboard to find the pressed label.
                var raw = (callback.Value<string>("data") ?? "");
                var message = callback["message"] as JObject;
                if (message != null)
                    foreach (var row in (message.SelectToken("reply_markup.inline_keyboard")) as JArray ?? new JArray())
                        foreach (var button in (row is JArray ? (JArray)row : new JArray()))
                            if ((string)button["callback_data"] == raw) return (string)button["text"] ?? data;
            }
            catch (Exception) { }
            // Fallback labels by verb when the keyboard lookup fails or finds no match.
            switch (data.Split(':')[0])
            {
                case "ok": return "تایید و ثبت";
                case "force": return "ثبت با وجود هشدار";
                case "del": return "حذف";
                default: return "دکمه";
            }
        }

        private static void Callback(MessengerSettings ms, MessengerChannel channel, long chatId, long messageId, string callbackId, string data, AiBotUser user)
        {
            // Example: "pr:42:1:7" splits into verb "pr", draft 42, row 1 and choice 7.
            var parts = data.Split(':');
            long id;
            // Malformed data is acknowledged with no text and nothing changes.
            if (parts.Length < 2 || !long.TryParse(parts[1], out id)) { clsMessengerBot.AnswerCallback(ms, channel, callbackId); return; }
            var d = clsAiDrafts.Load(id);
            // When the draft is gone, the card is replaced with a notice and its buttons are
            // removed.
            if (d == null) { clsMessengerBot.AnswerCallback(ms, channel, callbackId, "این سند قبلاً ثبت یا حذف شده است."); clsMessengerBot.EditText(ms, channel, chatId, messageId, "این سند قبلاً ثبت یا حذف شده است.", "{\"inline_keyboard\":[]}"); return; }
            // The draft is rebound to the chat and message where the button was pressed, so the
            // refreshes below edit this card.
            d.BotChannel = (byte)channel;
            d.BotChat = chatId;
            d.BotMessage = messageId;
            switch (parts[0])
            {
                case "ok":
                case "force":
                    string failure = null;
                    bool needsForce = false;
                    // ثبت سند در رشتهٔ رابط کاربری انجام می‌شود.
                    var title = OnUi(() => clsAiPosting.PostFromBot(d, user.UserID, parts[0] == "force", out failure, out needsForce));
                    if (title != null)
                    {
                        clsMessengerBot.AnswerCallback(ms, channel, callbackId, "ثبت شد");
                        RefreshCard(ms, d, clsDigits.Convert("✅ ثبت شد: " + title + " (" + clsAccess.UserName(user.UserID) + ")"), true);
                    }
                    else if (needsForce)
                    {
                        clsMessengerBot.AnswerCallback(ms, channel, callbackId, "هشدار؛ دوباره تایید کنید");
                        RefreshCard(ms, d, failure, warn: true);
                    }
                    else
                    {
                        // The callback answer is cut to 150 characters plus an ellipsis, while the
                        // card shows the full failure text.
                        clsMessengerBot.AnswerCallback(ms, channel, callbackId, failure.Length > 150 ? failure.Substring(0, 150) + "…" : failure);
                        RefreshCard(ms, d, "⛔ " + failure);
                    }
                    break;
                case "keep":
                    // Cancel just redraws the card with the normal keyboard and the original text.
                    clsMessengerBot.AnswerCallback(ms, channel, callbackId);
                    RefreshCard(ms, d);
                    break;
                case "del":
                    // Delete is allowed for users with the posting permission or the draft's own
                    // creator.
                    if (!clsAccess.For(user.UserID).Can(clsAiPosting.Feature(d.Action)) && d.UserID != user.UserID)
                    {
                        clsMessengerBot.AnswerCallback(ms, channel, callbackId, "فقط ثبت\u200Cکننده یا کاربر دارای دسترسی می\u200Cتواند حذف کند.");
                        break;
                    }
                    clsAiDrafts.Close(d.Id, 3, "حذف از ربات", 1, user.UserID);
                    clsMessengerBot.AnswerCallback(ms, channel, callbackId, "حذف شد");
                    RefreshCard(ms, d, "🗑 " + "حذف شد.", true);
                    break;
                case "pp":
                {
                    // The choice is looked up among the draft's own party choices, so an id that
                    // was never offered is ignored; prices are refilled for the new party.
                    var choice = parts.Length > 2 && long.TryParse(parts[2], out var c) ? d.PartyChoices.FirstOrDefault(x => x.Id == c) : null;
                    if (choice != null) { clsAiDrafts.SetParty(d, choice.Id, choice.Title); clsAiDrafts.FillPrices(d); clsAiDrafts.Save(d, 0); }
                    clsMessengerBot.AnswerCallback(ms, channel, callbackId, choice != null ? choice.Title : null);
                    RefreshCard(ms, d);
                    break;
                }
                case "pr":
                {
                    int row;
                    // The row index is range-checked before its choices are read; an unknown row
                    // or choice leaves the draft unchanged.
                    var choice = parts.Length > 3 && int.TryParse(parts[2], out row) && row >= 0 && row < d.Rows.Count && long.TryParse(parts[3], out var c2) ? d.Rows[row].Choices.FirstOrDefault(x => x.Id == c2) : null;
                    if (choice != null) { clsAiDrafts.SetProduct(d.Rows[int.Parse(parts[2])], choice.Id, choice.Title); clsAiDrafts.FillPrices(d); clsAiDrafts.Save(d, 0); }
                    clsMessengerBot.AnswerCallback(ms, channel, callbackId, choice != null ? choice.Title : null);
                    RefreshCard(ms, d);
                    break;
                }
                case "df":
                {
                    // Layout "df:draft:row:answer[:id]"; for example "df:42:p:g:15" answers "g"
                    // with selection 15 for the party definition.
                    var row = parts.Length > 2 ? parts[2] : "";
                    var answer = parts.Length > 3 ? parts[3] : "";
                    var sel = 0L;
                    if (parts.Length > 4) long.TryParse(parts[4], out sel);
                    var m = Matcher();
                    AiDraftRow draftRow = null;
                    AiDefinition active;
                    // "new" starts a definition from the draft's heard text and is then handled as
                    // a "y" answer.
                    if (answer == "new") { active = clsAiDefine.Start(d, m, d.Heard, out draftRow); answer = "y"; }
                    else if (row == "p") active = d.PartyDefine;
                    else
                    {
                        var rowIndex = int.TryParse(row, out var rowValue) && rowValue >= 0 && rowValue < d.Rows.Count ? d.Rows[rowValue] : null;
                        draftRow = rowIndex;
                        active = rowIndex == null ? null : rowIndex.Define;
                    }
                    // Stale presses (no definition, an inactive one, or "y" past stage 1) only
                    // redraw the card.
                    if (active == null || !active.Active || (answer == "y" && active.Stage != 1)) { clsMessengerBot.AnswerCallback(ms, channel, callbackId); RefreshCard(ms, d); break; }
                    var note = clsAiDefine.Do(d, active, draftRow, answer, sel, m, clsAccess.For(user.UserID));
                    // The value returned by FinishDefine decides below whether the card is closed.
                    var ready = clsAiDrafts.FinishDefine(d, note);
                    clsAiDrafts.Save(d, 0);
                    // The callback answer is cut to 190 characters.
                    clsMessengerBot.AnswerCallback(ms, channel, callbackId, note == null ? null : clsDigits.Convert(note.Length > 190 ? note.Substring(0, 190) : note));
                    RefreshCard(ms, d, string.IsNullOrEmpty(note) ? null : clsDigits.Convert("ℹ\uFE0F " + note), ready);
                    break;
                }
                default:
                    clsMessengerBot.AnswerCallback(ms, channel, callbackId);
                    break;
            }
        }

        private static DateTime matchAt = DateTime.MinValue;
        private static readonly object matchLock = new object();
        private static clsAiMatch match;

        private static clsAiMatch Matcher()
        {
            lock (matchLock)
            {
                // The matcher is reloaded at most every 10 minutes; callers share one instance in
                // between.
                if (match == null || DateTime.UtcNow - matchAt > TimeSpan.FromMinutes(10))
                {
                    match = clsAiMatch.Load();
                    matchAt = DateTime.UtcNow;
                }
                return match;
            }
        }

        /// <summary>
        /// Connection strings whose table has already been checked, so the check runs once per
        /// database per process.
        /// </summary>
        private static readonly HashSet<string> ensured = new HashSet<string>();

        private static void EnsureSchema(SqlConnection connection)
        {
            var key = clsPublic.strConnectionString ?? "";
            // The lock is held during the SQL call, so two first calls for the same database do
            // not both run it.
            lock (ensured)
            {
                if (ensured.Contains(key)) return;
                // One history row per channel and chat, enforced by the primary key that
                // SaveHistory's update-or-insert relies on.
                using (var command = new SqlCommand("IF OBJECT_ID(N'dbo.TblAiChat', N'U') IS NULL CREATE TABLE dbo.TblAiChat (Channel TINYINT NOT NULL, ChatID BIGINT NOT NULL, History NVARCHAR(MAX) NULL, UpdateTime DATETIME NOT NULL, CONSTRAINT PK_TblAiChat PRIMARY KEY (Channel, ChatID))", connection)) command.ExecuteNonQuery();
                ensured.Add(key);
            }
        }

        private static List<AiTurn> LoadHistory(MessengerChannel channel, long chatId)
        {
            string json = null;
            Run(connection =>
            {
                using (var command = new SqlCommand("SELECT History FROM dbo.TblAiChat WHERE Channel = @c AND ChatID = @chat AND UpdateTime > @since", connection))
                {
                    command.Parameters.Add("@c", SqlDbType.TinyInt).Value = (byte)channel;
                    command.Parameters.Add("@chat", SqlDbType.BigInt).Value = chatId;
                    // Rows whose UpdateTime is older than HistoryLifetime are not returned, so
                    // stale chats read as empty.
                    command.Parameters.Add("@since", SqlDbType.DateTime).Value = DateTime.Now - HistoryLifetime;
                    json = command.ExecuteScalar() as string;
                }
            });
            try
            {
                // A missing, empty, null or unreadable history gives an empty list, so the
                // conversation restarts instead of failing.
                return string.IsNullOrEmpty(json) ? new List<AiTurn>() : JsonConvert.DeserializeObject<List<AiTurn>>(json) ?? new List<AiTurn>();
            }
            catch (Exception)
            {
                return new List<AiTurn>();
            }
        }

        private static void SaveHistory(MessengerChannel channel, long chatId, List<AiTurn> history)
        {
            // Keeps the last HistoryTurns entries; with 14 turns the first two are skipped, with 5
            // none are.
            var json = JsonConvert.SerializeObject(history.Skip(Math.Max(0, history.Count - HistoryTurns)).ToList());
            Run(connection =>
            {
                // Updates the row, and inserts it if the update matched none; both set UpdateTime
                // to the server's current time.
                using (var command = new SqlCommand("UPDATE dbo.TblAiChat SET History = @h, UpdateTime = GETDATE() WHERE Channel = @c AND ChatID = @chat; IF @@ROWCOUNT = 0 INSERT INTO dbo.TblAiChat (Channel, ChatID, History, UpdateTime) VALUES (@c, @chat, @h, GETDATE())", connection))
                {
                    command.Parameters.Add("@c", SqlDbType.TinyInt).Value = (byte)channel;
                    command.Parameters.Add("@chat", SqlDbType.BigInt).Value = chatId;
                    command.Parameters.Add("@h", SqlDbType.NVarChar, -1).Value = json;
                    command.ExecuteNonQuery();
                }
            });
        }

        private static void Run(Action<SqlConnection> work)
        {
            // The ambient transaction is suppressed so these reads and writes never join a
            // caller's transaction. Each call opens its own connection and ensures the table
            // exists before running work.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var connection = new SqlConnection(clsPublic.strConnectionString))
            {
                connection.Open();
                EnsureSchema(connection);
                work(connection);
            }
        }
    }
}
