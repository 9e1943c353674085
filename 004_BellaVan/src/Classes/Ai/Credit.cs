/*
 * Talks to a credit server for the AI assistant. Account fetches balance, usage and the prices of
 * sellable models. Authorize obtains a per-call ticket with a temporary key, endpoint and token
 * cap, and Report or Cancel settle that ticket afterwards. Every request goes through Send, which
 * turns HTTP failures into AiCreditException or InvalidOperationException. The latest AiCreditInfo
 * is cached under one lock and republished through Changed whenever a reply carries new balance
 * figures. Settlement reports are queued, mirrored to a local file and sent by Flush in the
 * background, with a 30-second timer for retries, while helpers estimate prompt size and audio
 * length before a call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace BellaVan.Classes.Ai
{
    // ---------------------------------------------------------------
    // اعتبار، مدل‌های قابل فروش و دفتر عملیات AI
    // ---------------------------------------------------------------

    internal sealed class AiTicket
    {
        /// <summary>
        /// Built by Authorize from the server reply. Code keeps the activation code that was used,
        /// so Report and Cancel queue their settlement under the same code.
        /// </summary>
        public string Id = "";
        public string Code = "";
        public string BaseUrl = "";
        public string Key = "";
        public int MaxTokens;
        /// <summary>
        /// Reserved, Balance and Available are copied from the authorize reply; Balance and
        /// Available also refresh the cached account snapshot through Adjust.
        /// </summary>
        public long Reserved;
        public long Balance;
        public long Available;
    }

    /// <summary>قیمت واقعی هر مدلِ قابل تنظیم. Task: chat/transcribe/speech.</summary>
    internal sealed class AiCreditPrice
    {
        public string Model = "";
        public string Task = "";
        /// <summary>
        /// Defaults to 0 when the reply omits a price; Task holds one of the strings produced by
        /// TaskName.
        /// </summary>
        public double Input;
        public double Output;
        public string Unit = "";
    }

    /// <summary>
    /// Account snapshot built by Account and later replaced by patched clones from Adjust; amounts
    /// are whole numbers that Rial formats.
    /// </summary>
    internal sealed class AiCreditInfo
    {
        public long Account;
        public string Customer = "";
        public long Balance;
        public long Held;
        public long Available;
        public bool Blocked;
        public long LowBalance;
        public string RechargeUrl = "";
        public string BaseUrl = "";
        public long AverageChatCost;
        public long EstimatedRequests;
        public long UsedToday;
        public long UsedMonth;
        public int RequestsMonth;
        public string LastChargeAt = "";
        public long LastChargeAmount;
        public List<AiCreditPrice> Models = new List<AiCreditPrice>();
        /// <summary>
        /// Low when what remains is at most the larger of the server threshold and one average
        /// chat: LowBalance 5000, AverageChatCost 800 and Available 5000 give true.
        /// </summary>
        public bool IsLow { get { return Available <= Math.Max(LowBalance, AverageChatCost); } }
        /// <summary>
        /// Shallow copy: the Models list stays shared with the original, and Adjust only changes
        /// scalar fields on the copy.
        /// </summary>
        public AiCreditInfo Clone() { return (AiCreditInfo)MemberwiseClone(); }
        /// <summary>
        /// Filters Models by task string, so AiTask.Speech matches entries whose Task is "speech";
        /// the order follows the server's list.
        /// </summary>
        public List<string> ModelsFor(AiTask task)
        {
            string t = clsAiCredit.TaskName(task);
            return Models.Where(m => m.Task == t).Select(m => m.Model).ToList();
        }
    }

    /// <summary>
    /// Thrown by Send for 401, 402, 403 and 429 replies, and directly for a blank activation code.
    /// Code and RechargeUrl are never null.
    /// </summary>
    internal sealed class AiCreditException : InvalidOperationException
    {
        public readonly string Code;
        public readonly string RechargeUrl;
        public bool Insufficient { get { return Code == "insufficient_balance"; } }
        public AiCreditException(string message, string code, string rechargeUrl)
            : base(message) { Code = code ?? ""; RechargeUrl = rechargeUrl ?? ""; }
    }

    /// <summary>
    /// The shared state (last, pending, sending, retry) is read and written under sync, while
    /// network calls run outside the lock.
    /// </summary>
    internal static class clsAiCredit
    {
        static readonly object sync = new object();
        /// <summary>
        /// One queued settlement. At is the UTC creation time and Tries counts transport or server
        /// failures; Flush uses both to decide when to give up.
        /// </summary>
        sealed class PendingReport
        {
            public string Code = "", Ticket = "";
            public int PromptTokens, CachedTokens, CompletionTokens, Characters;
            public double Seconds;
            public bool Failed;
            public DateTime At;
            public int Tries;
        }

        /// <summary>اعتبار حساب تغییر می‌کند (موجودی، کارکرد، قیمت‌ها).</summary>
        public static event Action<AiCreditInfo> Changed;

        /// <summary>
        /// Applied to both the response timeout and the read/write timeout of each request.
        /// </summary>
        const int TimeoutMs = 15000;
        static string serverOverride;

        /// <summary>آدرس سرور اعتبار؛ به‌طور پیش‌فرض همان سرور قفل نرم‌افزار است.</summary>
        public static string ServerRoot
        {
            // serverOverride wins over clsSoftLock.ServerUrl. If both are null the result is
            // empty, which makes Send refuse. A trailing slash is removed so ClientUrl gets a
            // single separator.
            get { return ((serverOverride ?? clsSoftLock.ServerUrl) ?? "").Trim().TrimEnd('/'); }
        }
        public static string ClientUrl { get { return ServerRoot + "/api/ai/client"; } }

        static AiCreditInfo last;
        static List<PendingReport> pending;
        static bool sending;
        static Timer retry;

        public static AiCreditInfo Last
        {
            get { lock (sync) { return last; } }
        }

        /// <summary>
        /// Any task other than Transcribe or Speech maps to "chat"; the same strings are sent in
        /// requests and matched against price entries.
        /// </summary>
        public static string TaskName(AiTask task)
        {
            switch (task)
            {
                case AiTask.Transcribe: return "transcribe";
                case AiTask.Speech: return "speech";
                default: return "chat";
            }
        }
        public static string Rial(long amount)
        {
            // Groups digits with invariant commas, so 1234567 becomes 1,234,567, before
            // clsDigits.Convert and the unit suffix are applied.
            return clsDigits.Convert(amount.ToString("#,0", CultureInfo.InvariantCulture)) + " ریال";
        }
        /// <summary>
        /// A blocked account gets only the blocked text. Otherwise the line shows the available
        /// amount plus one of three notes: remaining requests when the estimate is positive, an
        /// exhausted note when Available is 0 or less, or a recharge hint when something is left
        /// but less than one average chat (Available 500, AverageChatCost 800).
        /// </summary>
        public static string Brief(AiCreditInfo info)
        {
            if (info == null) return "";
            if (info.Blocked) return "دستیار این مشترک مسدود است";
            string t = "اعتبار: " + Rial(info.Available);
            if (info.EstimatedRequests > 0) t += " — حدود " + clsDigits.Convert(info.EstimatedRequests.ToString("#,0", CultureInfo.InvariantCulture)) + " دستور دیگر";
            else if (info.Available <= 0) t += " — تمام شده";
            else if (info.AverageChatCost > 0) t += " — کمتر از یک دستور؛ شارژ کنید";
            return t;
        }
        public static string PersianDate(string utc)
        {
            DateTime v;
            // Accepts only this exact pattern, read as UTC; any other text yields an empty string.
            // A match is shown as the local day in the Persian calendar, as year/month/day.
            if (!DateTime.TryParseExact(utc ?? "", "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out v)) return "";
            DateTime local = v.ToLocalTime();
            PersianCalendar calendar = new PersianCalendar();
            return clsDigits.Convert(string.Format(CultureInfo.InvariantCulture, "{0:0000}/{1:00}/{2:00}",
                calendar.GetYear(local), calendar.GetMonth(local), calendar.GetDayOfMonth(local)));
        }

        public static void OpenRecharge(string url = null)
        {
            // An explicit url wins; otherwise the cached RechargeUrl is used, then a built-in
            // default.
            string target = (url ?? "").Trim();
            if (target.Length == 0)
            {
                AiCreditInfo info = Last;
                target = info != null && info.RechargeUrl.Length > 0 ? info.RechargeUrl : "https://credit-portal.example";
            }
            Uri uri;
            // Only absolute http or https targets are opened, so other schemes or relative text do
            // nothing; a failure to launch is ignored.
            if (!Uri.TryCreate(target, UriKind.Absolute, out uri)
                || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)) return;
            try { System.Diagnostics.Process.Start(target); } catch (Exception) { }
        }

        // ---------------------------------------------------------------- call
        public static AiCreditInfo Account(string code)
        {
            // A blank or null code fails before any network call, with code invalid_code.
            if ((code ?? "").Trim().Length == 0)
                throw new AiCreditException("کد فعال\u200Cسازی دستیار هوشمند وارد نشده است.", "invalid_code", "");
            JObject r = Send("GET", "account", code, null);
            // Missing or null fields become 0, false or empty through Long and the ?? defaults.
            AiCreditInfo info = new AiCreditInfo
            {
                Account = Long(r["account"]), Customer = (string)r["customer"] ?? "", Balance = Long(r["balance"]),
                Held = Long(r["held"]), Available = Long(r["available"]), Blocked = (bool?)r["blocked"] ?? false,
                LowBalance = Long(r["lowBalance"]), RechargeUrl = (string)r["rechargeUrl"] ?? "",
                BaseUrl = (string)r["baseUrl"] ?? "", AverageChatCost = Long(r["averageChatCost"]),
                EstimatedRequests = Long(r["estimatedRequests"]), UsedToday = Long(r["usedToday"]),
                UsedMonth = Long(r["usedMonth"]), RequestsMonth = (int)Long(r["requestsMonth"]),
                LastChargeAt = (string)r["lastChargeAt"] ?? "", LastChargeAmount = Long(r["lastChargeAmount"])
            };
            // Models stays empty when the reply has no models array.
            JArray models = r["models"] as JArray;
            if (models != null) foreach (JToken m in models) info.Models.Add(new AiCreditPrice
            {
                Model = (string)m["model"] ?? "", Task = (string)m["task"] ?? "", Unit = (string)m["unit"] ?? "",
                Input = (double?)m["input"] ?? 0, Output = (double?)m["output"] ?? 0
            });
            // Publishing before Flush gives Adjust a cached snapshot to patch, since Adjust does
            // nothing while none exists.
            Publish(info);
            Flush();
            return info;
        }

        /// <summary>تیکت درخواست. سرور کلید موقت و آدرس و سقف پاسخ را می‌سپارد.</summary>
        public static AiTicket Authorize(AiSettings s, AiTask task, string model,
            int promptChars, double audioSeconds, int characters)
        {
            // The ApiKey setting holds the activation code that is sent as the bearer token.
            string code = (s.ApiKey ?? "").Trim();
            if (code.Length == 0)
                throw new AiCreditException("کد فعال\u200Cسازی دستیار هوشمند وارد نشده است: «تنظیمات ← دستیار هوشمند».", "invalid_code", "");

            Flush(); // گزارش‌های معوق جلوتر از درخواست جدید، تا موجودی نمایش‌داده‌شده روشن باشد
            // Negative sizes are clamped to 0, audio seconds are rounded to two decimals, and the
            // machine name goes with each request.
            JObject request = new JObject
            {
                ["task"] = TaskName(task),
                ["model"] = (model ?? "").Trim(),
                ["promptChars"] = Math.Max(0, promptChars),
                ["audioSeconds"] = Math.Round(Math.Max(0, audioSeconds), 2),
                ["characters"] = Math.Max(0, characters),
                ["machine"] = Environment.MachineName
            };
            JObject r = Send("POST", "authorize", code, request);
            AiTicket t = new AiTicket
            {
                Id = (string)r["ticket"] ?? "", Code = code, BaseUrl = ((string)r["baseUrl"] ?? "").Trim(),
                Key = ((string)r["key"] ?? "").Trim(), MaxTokens = (int)Long(r["maxTokens"]),
                Reserved = Long(r["reserved"]), Balance = Long(r["balance"]), Available = Long(r["available"])
            };
            // A reply without a ticket id or base URL cannot be used for the call, so it is
            // rejected.
            if (t.Id.Length == 0 || t.BaseUrl.Length == 0)
                throw new InvalidOperationException("پاسخ سرور اعتبار آی حساب قابل خواندن نبود.");
            // Refreshes the cached snapshot with the figures after authorization; this is a no-op
            // if Account has not run yet.
            Adjust(t.Balance, t.Available);
            return t;
        }

        /// <summary>گزارش مصرف واقعی همان تماس. در پس‌زمینه صف می‌شود.</summary>
        public static void Report(AiTicket t, int promptTokens, int cachedTokens, int completionTokens, double seconds, int characters)
        {
            if (t == null) return;
            // Seconds is floored at 0 and rounded to two decimals; token counts and characters are
            // stored as given.
            Enqueue(new PendingReport
            {
                Code = t.Code, Ticket = t.Id, PromptTokens = promptTokens, CachedTokens = cachedTokens,
                CompletionTokens = completionTokens, Seconds = Math.Round(Math.Max(0, seconds), 2),
                Characters = characters, At = DateTime.UtcNow
            });
        }
        public static void Report(AiTicket t, AiUsage u, double seconds = 0, int characters = 0)
        {
            if (t == null) return;
            // A null usage reports zero tokens.
            Report(t, u == null ? 0 : u.PromptTokens, u == null ? 0 : u.CachedTokens,
                u == null ? 0 : u.CompletionTokens, seconds, characters);
        }

        public static void Cancel(AiTicket t)
        {
            if (t == null) return;
            // Marks the ticket as failed with zero usage and queues it like any other report.
            Enqueue(new PendingReport { Code = t.Code, Ticket = t.Id, Failed = true, At = DateTime.UtcNow });
        }

        /// <summary>ساخت کد فرعی و اختصاصی این رایانه.</summary>
        public static string IssueDevice(string mainCode, string deviceId, string name)
        {
            // Returns the issued code trimmed, or empty when the reply has none.
            JObject r = Send("POST", "devices", mainCode,
                new JObject { { "deviceId", deviceId }, { "name", name ?? "" } });
            return ((string)r["code"] ?? "").Trim();
        }
        public static void RevokeDevice(string mainCode, string childCode)
        {
            // The reply body is discarded; failures surface as exceptions from Send.
            Send("POST", "devices/revoke", mainCode, new JObject { { "code", childCode } });
        }

        static JObject Send(string method, string path, string code, JObject body)
        {
            string root = ServerRoot;
            if (root.Length == 0) throw new InvalidOperationException("آدرس سرور آی حساب تنظیم نشده است.");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ClientUrl + "/" + path);
            request.Method = method;
            request.Accept = "application/json";
            request.UserAgent = "IHesab";
            request.Timeout = request.ReadWriteTimeout = TimeoutMs;
            // The code must not be null, since it is trimmed here.
            request.Headers["Authorization"] = "Bearer " + code.Trim();
            clsAiVoice.Tune(request);
            clsAiVoice.Used(root);
            try
            {
                // Calls without a body (GET) never open a request stream.
                if (body != null)
                {
                    byte[] data = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
                    request.ContentType = "application/json; charset=utf-8";
                    request.ContentLength = data.Length;
                    using (Stream stream = request.GetRequestStream()) stream.Write(data, 0, data.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) return JObject.Parse(Read(response));
            }
            catch (WebException ex)
            {
                // No response means a transport failure: a timeout and other failures get
                // different messages, both as InvalidOperationException.
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response == null)
                    throw new InvalidOperationException(ex.Status == WebExceptionStatus.Timeout
                        ? "سرور اعتبار آی حساب در زمان مقرر پاسخ نداد. اینترنت را بررسی کنید."
                        : "ارتباط با سرور اعتبار آی حساب برقرار نشد: " + ex.Message);
                int status = (int)response.StatusCode;
                // The error body is read and the response disposed. A body that is not JSON leaves
                // reply null, so the status-based messages apply.
                string raw; using (response) raw = Read(response);
                JObject reply = null;
                try { reply = JObject.Parse(raw); } catch (Exception) { }
                string message = reply != null ? (string)reply["message"] ?? "" : "";
                string sub = reply != null ? (string)reply["code"] ?? "" : "";
                // A 402 whose available value parses as an integer (1500 works, a fractional value
                // does not) updates the cached snapshot before throwing, keeping Balance as it
                // was.
                if (status == 402 && reply != null)
                {
                    if (long.TryParse((string)reply["available"] ?? "", NumberStyles.Integer, CultureInfo.InvariantCulture, out long available))
                        Adjust(null, available);
                }
                // Text from the server wins; otherwise 401, 402 and 404 get fixed texts and any
                // other status includes its number.
                if (message.Length == 0)
                    message = status == 401 ? "کد فعال\u200Cسازی دستیار هوشمند معتبر نیست."
                        : status == 402 ? "اعتبار دستیار هوشمند کافی نیست؛ از credit-portal.example شارژ کنید."
                        : status == 404 ? "سرور آی حساب سرویس اعتبار دستیار را ندارد (نسخه سرور قدیمی است)."
                        : "سرور اعتبار آی حساب خطا داد (" + status + ").";
                message = clsDigits.Convert(message);
                // These statuses carry the server's code and recharge URL in an AiCreditException;
                // every other status, 404 and 5xx included, becomes a plain
                // InvalidOperationException.
                if (status == 401 || status == 402 || status == 403 || status == 429)
                    throw new AiCreditException(message, sub, reply != null ? (string)reply["rechargeUrl"] ?? "" : "");
                throw new InvalidOperationException(message);
            }
            catch (JsonException)
            {
                // A success body that does not parse as a JSON object is reported as unreadable.
                throw new InvalidOperationException("پاسخ سرور اعتبار آی حساب قابل خواندن نبود.");
            }
        }

        static string Read(HttpWebResponse response)
        {
            using (Stream stream = response.GetResponseStream())
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8)) return reader.ReadToEnd();
        }
        static long Long(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null) return 0;
            // Numeric tokens are rounded to the nearest whole value, so 12.6 becomes 13; null,
            // missing or non-numeric tokens give 0.
            try { return (long)Math.Round((double)t); }
            catch (Exception) { return 0; }
        }

        static void Publish(AiCreditInfo info)
        {
            // The new snapshot is stored under the lock, and Changed is invoked outside it.
            // Exceptions from handlers are swallowed, so publishing never fails the caller.
            lock (sync) last = info;
            Action<AiCreditInfo> changed = Changed;
            if (changed != null) try { changed(info); } catch (Exception) { }
        }
        /// <summary>
        /// Patches a clone rather than the shared snapshot. Available is floored at 0, Held becomes
        /// Balance minus Available (never below 0), and EstimatedRequests is recomputed. For
        /// example, Balance 10000, available 7000 and AverageChatCost 1500 give Held 3000 and 4
        /// requests.
        /// </summary>
        static void Adjust(long? balance, long available)
        {
            AiCreditInfo info;
            lock (sync)
            {
                if (last == null) return;
                info = last.Clone();
            }
            // A null balance, as passed for a 402 reply, keeps the cached Balance.
            if (balance != null) info.Balance = balance.Value;
            info.Available = Math.Max(0, available);
            info.Held = Math.Max(0, info.Balance - info.Available);
            info.EstimatedRequests = info.AverageChatCost > 0 ? info.Available / info.AverageChatCost : 0;
            Publish(info);
        }

        // ---------------------------------------------------- pending reports

        static string PendingFile
        {
            get
            {
                // Per-user file under local application data; it is deleted whenever the queue
                // empties.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "IHesab", "AiCredit", "pending.dat");
            }
        }

        static void Enqueue(PendingReport report)
        {
            // The report reaches disk before any send, so a failed or interrupted send leaves it
            // for a later Flush; the send itself runs on a pool thread.
            lock (sync)
            {
                LoadPending();
                pending.Add(report);
                SavePending();
            }
            ThreadPool.QueueUserWorkItem(_ => Flush());
        }

        /// <summary>
        /// Runs one pass over a snapshot of the queue. The sending flag blocks overlapping passes,
        /// so a call made during a pass returns at once and its items wait for the next pass or the
        /// timer.
        /// </summary>
        public static void Flush()
        {
            List<PendingReport> items;
            lock (sync)
            {
                LoadPending();
                if (sending || pending.Count == 0) return;
                sending = true;
                items = pending.ToList();
            }
            bool retryLater = false;
            try
            {
                foreach (PendingReport item in items)
                {
                    bool done;
                    try
                    {
                        JObject r = Send("POST", "report", item.Code, new JObject
                        {
                            ["ticket"] = item.Ticket, ["promptTokens"] = item.PromptTokens,
                            ["cachedTokens"] = item.CachedTokens, ["completionTokens"] = item.CompletionTokens,
                            ["seconds"] = item.Seconds, ["characters"] = item.Characters, ["failed"] = item.Failed
                        });
                        Adjust(Long(r["balance"]), Long(r["available"]));
                        done = true;
                    }
                    catch (AiCreditException ex)
                    {
                        // A rate code keeps the report for a later pass; any other credit error,
                        // such as an invalid code or insufficient balance, drops it.
                        done = ex.Code != "rate"; // محدودیت نرخ: بعداً
                        if (!done) retryLater = true;
                    }
                    catch (InvalidOperationException ex)
                    {
                        // Other failures count a try. The report is dropped when the message
                        // mentions a ticket, after 50 tries, or once it is more than 24 hours old;
                        // otherwise it is kept.
                        item.Tries++;
                        done = ex.Message.Contains("تیکت") || item.Tries >= 50 || DateTime.UtcNow - item.At > TimeSpan.FromHours(24);
                        if (!done) retryLater = true;
                    }
                    // Finished or abandoned items are removed one at a time and the file rewritten
                    // each time, so an interrupted pass only resends what is left.
                    if (done)
                        lock (sync) { pending.Remove(item); SavePending(); }
                }
            }
            finally { lock (sync) sending = false; }

            // Any kept item starts a single repeating 30-second timer that calls Flush. A pass
            // with nothing to retry disposes the timer once the queue is empty.
            if (retryLater)
            {
                lock (sync)
                {
                    if (retry == null) retry = new Timer(_ => Flush(), null, 30000, 30000);
                }
            }
            else lock (sync)
                {
                    if (retry != null && pending.Count == 0) { retry.Dispose(); retry = null; }
                }
        }

        static void LoadPending()
        {
            // Reads the disk only the first time; after that the in-memory list is the source and
            // the file just mirrors it. Any read or parse error starts from an empty queue.
            if (pending != null) return;
            pending = new List<PendingReport>();
            try
            {
                if (!File.Exists(PendingFile)) return;
                List<PendingReport> items = JsonConvert.DeserializeObject<List<PendingReport>>(
                    File.ReadAllText(PendingFile, Encoding.UTF8));
                if (items == null) return;
                foreach (PendingReport p in items)
                {
                    // Codes are passed back through clsPrinter.ReturnPrinterName, the counterpart
                    // of SavePrinterName used on save. An entry that fails there is skipped, and
                    // entries with an empty code or older than 24 hours are dropped.
                    try { p.Code = clsPrinter.ReturnPrinterName(p.Code).TrimEnd('\0'); }
                    catch (Exception) { continue; }
                    if (p.Code.Length > 0 && DateTime.UtcNow - p.At < TimeSpan.FromHours(24)) pending.Add(p);
                }
            }
            catch (Exception) { }
        }
        static void SavePending()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(PendingFile));
                // An empty queue removes the file instead of writing an empty list.
                if (pending.Count == 0) { if (File.Exists(PendingFile)) File.Delete(PendingFile); return; }
                // کد در دیسک رمز می‌شود
                List<PendingReport> safe = pending.Select(p => new PendingReport
                {
                    Code = clsPrinter.SavePrinterName(p.Code), Ticket = p.Ticket, PromptTokens = p.PromptTokens,
                    CachedTokens = p.CachedTokens, CompletionTokens = p.CompletionTokens, Characters = p.Characters,
                    Seconds = p.Seconds, Failed = p.Failed, At = p.At, Tries = p.Tries
                }).ToList();
                // Write failures are swallowed; the queue then lives only in memory until a later
                // save succeeds.
                File.WriteAllText(PendingFile, JsonConvert.SerializeObject(safe), Encoding.UTF8);
            }
            catch (Exception) { }
        }

        // -------------------------------------------------- measuring a call

        /// <summary>تخمین تعداد نویسه و مدت صوت ورودی برای سقف پیش از اجرا.</summary>
        public static int PromptChars(JArray messages, out double audioSeconds)
        {
            audioSeconds = 0;
            long chars = 0;
            // Plain string content is counted directly, and for part arrays the text of each part;
            // audio parts add an estimated duration instead of characters.
            foreach (JToken message in messages ?? new JArray())
            {
                JToken content = message["content"];
                if (content == null) continue;
                if (content.Type == JTokenType.String) { chars += ((string)content ?? "").Length; continue; }
                foreach (JToken part in (content as JArray) ?? new JArray())
                {
                    if (part["text"] != null) chars += ((string)part["text"] ?? "").Length;
                    JToken audio = part["input_audio"];
                    if (audio != null)
                    {
                        string data = (string)audio["data"] ?? "", format = (string)audio["format"] ?? "";
                        byte[] head = null;
                        // Only the first 64 base64 characters (48 bytes) are decoded for the
                        // header check. The full size is estimated as length*3/4, so 4000 base64
                        // characters count as 3000 bytes. A bad prefix leaves head null and the
                        // format-based rates apply.
                        try { head = Convert.FromBase64String(data.Substring(0, Math.Min(data.Length, 64))); }
                        catch (Exception) { }
                        audioSeconds += AudioSeconds(head, data.Length * 3L / 4, format);
                    }
                }
            }
            // The running total is a long, capped at int.MaxValue on return.
            return (int)Math.Min(int.MaxValue, chars);
        }

        public static double AudioSeconds(byte[] audio, string mimeOrFormat)
        {
            // With the whole file in memory, the array is both the header and the total length;
            // null gives 0 seconds.
            return AudioSeconds(audio, audio == null ? 0 : audio.Length, mimeOrFormat);
        }
        /// <summary>مدت صوت از روی سرایند — داده کامل در حافظه بارگذاری نمی‌شود.</summary>
        public static double AudioSeconds(byte[] head, long totalBytes, string mimeOrFormat)
        {
            // Non-positive sizes give 0. The checks run in order: Ogg, then the byte rate in a WAV
            // header, then a fixed bytes-per-second rate chosen by format.
            if (totalBytes <= 0) return 0;
            double ogg = OggSeconds(head);
            if (ogg > 0 && head.Length == totalBytes) return ogg; // فایل واقعا تمام شده خوانده شده
            // For a RIFF/WAVE header, the byte rate at offset 28 divides the bytes after the
            // 44-byte header, so 320044 bytes at 32000 bytes per second give 10 seconds.
            if (head != null && head.Length >= 44 && head[0] == 'R' && head[1] == 'I' && head[2] == 'F' && head[3] == 'F'
                && head[8] == 'W' && head[9] == 'A')
            {
                // نرخ بایت در سرایند
                int rate = BitConverter.ToInt32(head, 28);
                if (rate > 0) return Math.Max(0, totalBytes - 44) / (double)rate;
            }
            string f = (mimeOrFormat ?? "").ToLowerInvariant();
            // The fallback rates are 32000 bytes per second for WAV, 4000 for MP3/MPEG and 1500
            // for anything else, so 320000 WAV bytes estimate 10 seconds.
            if (f.Contains("wav")) return totalBytes / (16000d * 2);   // 16k تک‌کاناله ۱۶بیت
            if (f.Contains("mp3") || f.Contains("mpeg")) return totalBytes / 4000d;
            return totalBytes / 1500d;
        }

        /// <summary>
        /// زمان گفتار از فرمت Ogg Opus.
        /// آخرین صفحه و granule-position از انتهای فایل خوانده می‌شود.
        /// </summary>
        public static double OggSeconds(byte[] data)
        {
            // Returns 0 unless there are at least 64 bytes and an Ogg capture pattern at the
            // start.
            if (data == null || data.Length < 64 || data[0] != 'O' || data[1] != 'g' || data[2] != 'g' || data[3] != 'S') return 0;
            // Pre-skip سرایندِ OpusHead
            int pre = 0;
            // Searches the first 512 bytes for the OpusHead marker and reads the 16-bit pre-skip
            // at offset 10 from it.
            for (int q = 0; q + 12 <= Math.Min(data.Length, 512); q++)
                if (data[q] == 'O' && data[q + 1] == 'p' && data[q + 2] == 'u' && data[q + 3] == 's'
                    && data[q + 4] == 'H' && data[q + 5] == 'e') { pre = BitConverter.ToUInt16(data, q + 10); break; }
            // Scans backwards for the last page header and reads the granule position at offset 6:
            // granule 480312 with pre-skip 312 gives 10 seconds. A granule not above the pre-skip
            // yields 0.
            for (int i = data.Length - 27; i >= 0; i--)
            {
                if (data[i] == 'O' && data[i + 1] == 'g' && data[i + 2] == 'g' && data[i + 3] == 'S')
                {
                    long granule = BitConverter.ToInt64(data, i + 6);
                    if (granule <= pre) return 0;
                    return (granule - pre) / 48000.0; // Opus همیشه 48kHz
                }
            }
            return 0;
        }
    }
}
