/*
 * Turns a typed or recorded request into a tree of AiCommand objects by sending one chat turn to
 * an OpenAI-style service, and also handles transcription, speech, group choice and connection
 * tests. Settings are read from dbo.TblOption by Load and passed into every request method. Each
 * request goes Open (credit ticket or direct URL and key), then Request (builds the POST), then
 * Send (writes the body, reads the bytes and turns HTTP errors into InvalidOperationException).
 * When a credit ticket was issued, success reports it to clsAiCredit and any exception cancels it
 * before rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// The assistant's conversation with its model (any OpenAI-compatible chat service, the
    /// credit service, or Ollama on this machine): what was said or recorded goes in with the
    /// names this book knows as a hint, and one command (with the ones said after it) comes back
    /// as JSON. Also its settings, transcription, speech and the connection tests.
    /// </summary>
    internal static class clsAiAssistant
    {
        /// <summary>
        /// Row name in dbo.TblOption under which Load reads and Save writes the whole settings
        /// JSON.
        /// </summary>
        private const string OptionName = "Ai.Settings";
        /// <summary>
        /// Two minutes, used for both the response timeout and the read/write timeout of every
        /// request built by Request.
        /// </summary>
        private const int TimeoutMs = 120000;

        // ------------------------------------------------------------------ settings

        public static AiSettings Load() { return Load(clsPublic.strConnectionString); }

        /// <summary>The settings stored in a book; keys are kept encoded in the row.</summary>
        public static AiSettings Load(string connectionString)
        {
            string json = null;
            // Suppressing any ambient transaction keeps this read on its own connection, outside a
            // caller's TransactionScope.
            using (new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            using (var cn = new SqlConnection(connectionString))
            using (var cmd = new SqlCommand("SELECT TOP 1 OptionValueText FROM dbo.TblOption WHERE OptionName = @n", cn))
            {
                cmd.Parameters.AddWithValue("@n", OptionName);
                cn.Open();
                // ExecuteScalar gives null when no row exists, and the as-cast gives null for a
                // non-string value; both leave the default settings.
                json = cmd.ExecuteScalar() as string;
            }
            var s = new AiSettings();
            if (!string.IsNullOrWhiteSpace(json))
            {
                JObject o = JObject.Parse(json);
                // PopulateObject copies every matching property, including the still-sealed ApiKey
                // and AzureKey, which the next two lines overwrite with their unsealed values.
                JsonConvert.PopulateObject(o.ToString(), s);
                s.ApiKey = Unseal((string)o["ApiKey"]);
                s.AzureKey = Unseal((string)o["AzureKey"]);
                // Profile keys are stored apart in a ProfileKeys object named by provider; a name
                // that is not an AiProvider, or a provider with no entry in s.Profiles, is
                // skipped.
                var keys = o["ProfileKeys"] as JObject;
                if (keys != null)
                    foreach (var p in keys.Properties())
                    {
                        AiProvider provider;
                        AiProfile profile;
                        if (Enum.TryParse(p.Name, out provider) && s.Profiles.TryGetValue(provider, out profile))
                            profile.Key = Unseal((string)p.Value);
                    }
            }
            // Set after population and removed again by Save, so it always names the book just
            // read rather than a stored value.
            s.ConnectionString = connectionString;
            return s;
        }

        /// <summary>
        /// Inverse of Load: the object is serialised, ConnectionString dropped, ApiKey, AzureKey
        /// and each profile key replaced by their sealed form, and the result stored compactly
        /// through clsOption.TextOptionSet.
        /// </summary>
        public static void Save(AiSettings s)
        {
            JObject o = JObject.FromObject(s);
            o.Remove("ConnectionString");
            o["ApiKey"] = Seal(s.ApiKey);
            o["AzureKey"] = Seal(s.AzureKey);
            var keys = new JObject();
            foreach (var pair in s.Profiles) keys[pair.Key.ToString()] = Seal(pair.Value.Key);
            o["ProfileKeys"] = keys;
            clsOption.TextOptionSet(OptionName, o.ToString(Formatting.None));
        }

        /// <summary>
        /// Null or empty values stay empty, so an unset key round-trips as an empty string.
        /// </summary>
        private static string Seal(string value) { return string.IsNullOrEmpty(value) ? "" : clsPrinter.SavePrinterName(value); }

        /// <summary>
        /// Any failure to unseal yields an empty key instead of an exception, so a damaged value
        /// loads as cleared; trailing NUL characters are trimmed from the result.
        /// </summary>
        private static string Unseal(string value)
        {
            if (string.IsNullOrEmpty(value)) return "";
            try { return clsPrinter.ReturnPrinterName(value).TrimEnd('\0'); }
            catch (Exception) { return ""; }
        }

        // ------------------------------------------------------------------ small helpers

        public static string ActionTitle(string action)
        {
            // Maps each action constant of AiCommand to a Persian title for messages; any other
            // value, including Unknown, gets the generic title.
            switch (action)
            {
                case AiCommand.SaleInvoice: return "فاکتور فروش";
                case AiCommand.PurchaseInvoice: return "فاکتور خرید";
                case AiCommand.SaleReturn: return "برگشت از فروش";
                case AiCommand.PurchaseReturn: return "برگشت از خرید";
                case AiCommand.PreInvoice: return "پیش‌فاکتور";
                case AiCommand.ConsignSale: return "فروش امانی";
                case AiCommand.ConsignBuy: return "خرید امانی";
                case AiCommand.ConsignReturnSale: return "برگشت فروش امانی";
                case AiCommand.ConsignReturnBuy: return "برگشت خرید امانی";
                case AiCommand.Receipt: return "دریافت وجه";
                case AiCommand.Payment: return "پرداخت وجه";
                case AiCommand.Report: return "گزارش";
                case AiCommand.DefinePerson: return "تعریف شخص";
                case AiCommand.DefineProduct: return "تعریف کالا";
                case AiCommand.Reminder: return "یادآوری";
                default: return "دستور";
            }
        }

        /// <summary>A number written with the Persian decimal sign.</summary>
        public static string DecimalText(string text) { return (text ?? "").Replace('.', '٫'); }

        /// <summary>What the transcription heard, with Arabic letters and digits made Persian-standard.</summary>
        public static string FixHeard(string text)
        {
            // Replaces Arabic yeh, kaf and alef maksura with the Persian letters and removes
            // right-to-left marks, so heard names compare with the book's text.
            return (text ?? "").Replace('ي', 'ی').Replace('ك', 'ک').Replace('ى', 'ی').Replace("\u200F", "").Trim();
        }

        /// <summary>The command and those said after it, in order.</summary>
        public static List<AiCommand> All(AiCommand command)
        {
            // Depth-first walk with an explicit stack; children are pushed in reverse so they pop
            // in listed order. For A with Next [B, C] and B with Next [D], the result is A, B, D,
            // C. Null entries are skipped and a null command gives an empty list.
            var list = new List<AiCommand>();
            var stack = new Stack<AiCommand>();
            if (command != null) stack.Push(command);
            while (stack.Count > 0)
            {
                var c = stack.Pop();
                list.Add(c);
                for (int i = c.Next.Count - 1; i >= 0; i--) if (c.Next[i] != null) stack.Push(c.Next[i]);
            }
            return list;
        }

        public static void Warm(AiSettings s, bool bot)
        {
            // The bot flag also picks the speaking setting handed on: BotVoice for the bot,
            // SpeakInApp for the app.
            clsAiVoice.Warm(s, bot, bot ? s.BotVoice : s.SpeakInApp);
        }

        // ------------------------------------------------------------------ the model

        private sealed class Endpoint
        {
            /// <summary>
            /// Where one request goes, plus the credit ticket when the credit service authorised
            /// it; Ticket is null for direct use.
            /// </summary>
            public string BaseUrl, Key, Model;
            public AiTicket Ticket;
        }

        /// <summary>
        /// With credit, clsAiCredit.Authorize is asked first with the size estimates (prompt
        /// characters, audio seconds, speech characters) and supplies URL and key; otherwise the
        /// caller's URL and s.Key are used. Each caller then reports or cancels a ticket it got.
        /// </summary>
        private static Endpoint Open(AiSettings s, AiTask task, string model, string baseUrl, int promptChars, double audioSeconds, int characters)
        {
            if (s.UsesCredit)
            {
                AiTicket t = clsAiCredit.Authorize(s, task, model, promptChars, audioSeconds, characters);
                return new Endpoint { BaseUrl = t.BaseUrl, Key = t.Key, Model = model, Ticket = t };
            }
            return new Endpoint { BaseUrl = baseUrl, Key = s.Key, Model = model };
        }

        private static HttpWebRequest Request(Endpoint e, string path, string contentType)
        {
            // Trailing slashes are trimmed so a base URL ending in '/' and a path starting with
            // '/' join without a double slash.
            var r = (HttpWebRequest)WebRequest.Create((e.BaseUrl ?? "").Trim().TrimEnd('/') + path);
            r.Method = "POST";
            r.ContentType = contentType;
            r.Timeout = r.ReadWriteTimeout = TimeoutMs;
            // No Authorization header is sent when the key is empty, so keyless local services can
            // be called.
            if (!string.IsNullOrEmpty(e.Key)) r.Headers["Authorization"] = "Bearer " + e.Key;
            clsAiVoice.Tune(r);
            clsAiVoice.Used(e.BaseUrl);
            return r;
        }

        private static byte[] Send(HttpWebRequest r, byte[] body)
        {
            // ContentLength has to be set before GetRequestStream; the whole body is written
            // before the response is read.
            r.ContentLength = body.Length;
            using (Stream s = r.GetRequestStream()) s.Write(body, 0, body.Length);
            try
            {
                using (var response = (HttpWebResponse)r.GetResponse())
                using (var ms = new MemoryStream()) { response.GetResponseStream().CopyTo(ms); return ms.ToArray(); }
            }
            catch (WebException we)
            {
                // No response object means the service was not reached at all (for example a
                // timeout or refused connection).
                var response = we.Response as HttpWebResponse;
                if (response == null) throw new InvalidOperationException("سرویس دستیار در دسترس نیست: " + we.Message);
                using (response)
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    string text = reader.ReadToEnd();
                    string message = text;
                    // OpenAI-style errors carry error.message; when the body is not JSON or lacks
                    // that field the raw text is used. The HTTP status code is always part of the
                    // message.
                    try { message = (string)JObject.Parse(text).SelectToken("error.message") ?? text; } catch (Exception) { }
                    throw new InvalidOperationException("سرویس دستیار پاسخ خطا داد (" + (int)response.StatusCode + "): " + message);
                }
            }
        }

        /// <summary>One chat turn; returns the reply text and fills usage.</summary>
        private static string Chat(AiSettings s, JArray messages, bool json, out AiUsage usage, double audioSeconds = 0)
        {
            // The prompt size passed to Open is the character length of the indented JSON of all
            // messages, an estimate for credit authorisation.
            string model = (s.Model ?? "").Trim();
            var e = Open(s, AiTask.Chat, model, s.BaseUrl, messages.ToString().Length, audioSeconds, 0);
            // Temperature 0 asks for the least varied reply; with json true, response_format
            // json_object asks the service for a JSON object only.
            var body = new JObject { { "model", model }, { "messages", messages }, { "temperature", 0 } };
            if (json) body["response_format"] = new JObject { { "type", "json_object" } };
            // The ticket's MaxTokens caps the reply only when it is positive.
            if (e.Ticket != null && e.Ticket.MaxTokens > 0) body["max_tokens"] = e.Ticket.MaxTokens;
            // keep_alive is sent only for the offline provider and only when set in the settings.
            if (s.Provider == AiProvider.Offline && !string.IsNullOrWhiteSpace(s.KeepAlive)) body["keep_alive"] = s.KeepAlive.Trim();
            usage = null;
            // The recorded duration covers the whole network round trip and parsing, in
            // milliseconds.
            DateTime started = DateTime.Now;
            try
            {
                byte[] answer = Send(Request(e, "/chat/completions", "application/json"), Encoding.UTF8.GetBytes(body.ToString(Formatting.None)));
                JObject o = JObject.Parse(Encoding.UTF8.GetString(answer));
                // Usage fields missing from the reply count as zero, so a service without usage
                // data still gets a usage row.
                usage = new AiUsage
                {
                    PromptTokens = (int?)o.SelectToken("usage.prompt_tokens") ?? 0,
                    CachedTokens = (int?)o.SelectToken("usage.prompt_tokens_details.cached_tokens") ?? 0,
                    CompletionTokens = (int?)o.SelectToken("usage.completion_tokens") ?? 0
                };
                clsAiUsage.Record(s.UsageConnection, AiTask.Chat, model, usage, (long)(DateTime.Now - started).TotalMilliseconds);
                if (e.Ticket != null) clsAiCredit.Report(e.Ticket, usage);
                // An empty string is returned when the reply has no first-choice content.
                return (string)o.SelectToken("choices[0].message.content") ?? "";
            }
            catch (Exception)
            {
                // Any failure after authorisation, including an unparsable reply, cancels the
                // ticket and then rethrows the original exception.
                if (e.Ticket != null) clsAiCredit.Cancel(e.Ticket);
                throw;
            }
        }

        /// <summary>
        /// What the user said (text, or a recording the model hears itself), understood as one
        /// command with the ones said after it in Next. Without audio support the recording is
        /// transcribed first.
        /// </summary>
        public static AiCommand Interpret(AiSettings s, string text, byte[] audio, string hint, List<AiTurn> history, string audioFormat)
        {
            // In Transcribe mode the recording becomes text first and is dropped, so the chat
            // carries text only; "ogg" is sent as audio/ogg and every other format as audio/wav.
            if (audio != null && audio.Length > 0 && s.AudioMode == AiAudioMode.Transcribe)
            {
                text = FixHeard(Transcribe(s, audio, hint, "voice." + audioFormat, audioFormat == "ogg" ? "audio/ogg" : "audio/wav"));
                audio = null;
            }
            // The system prompt comes first, then at most the last ten history turns; any role
            // other than "assistant" is sent as "user". With 14 turns, Skip(4) keeps turns 5 to
            // 14.
            var messages = new JArray { new JObject { { "role", "system" }, { "content", Prompt(hint) } } };
            foreach (var turn in (history ?? new List<AiTurn>()).Skip(Math.Max(0, (history ?? new List<AiTurn>()).Count - 10)))
                messages.Add(new JObject { { "role", turn.Role == "assistant" ? "assistant" : "user" }, { "content", turn.Content ?? "" } });
            // Direct mode sends the recording base64-encoded as an input_audio part next to a text
            // part; without typed text a fixed instruction asks the model to listen and return
            // JSON.
            if (audio != null && audio.Length > 0)
                messages.Add(new JObject
                {
                    { "role", "user" },
                    { "content", new JArray
                        {
                            new JObject { { "type", "input_audio" }, { "input_audio", new JObject { { "data", Convert.ToBase64String(audio) }, { "format", audioFormat } } } },
                            new JObject { { "type", "text" }, { "text", string.IsNullOrWhiteSpace(text) ? "دستور صوتی بالا را بشنو و JSON را برگردان." : text } }
                        } }
                });
            else
                messages.Add(new JObject { { "role", "user" }, { "content", text ?? "" } });

            AiUsage usage;
            // Audio seconds are estimated as bytes / 16000: a 160,000-byte recording counts as
            // 10.0 seconds. Text-only requests pass 0.
            string reply = Chat(s, messages, true, out usage, audio == null ? 0 : audio.Length / 16000.0);
            AiCommand command = Parse(reply);
            // When the model left heard empty, the typed or transcribed text is used, and either
            // way the result is passed through FixHeard.
            if (command.Heard.Length == 0) command.Heard = (text ?? "").Trim();
            command.Heard = FixHeard(command.Heard);
            command.Usage = usage;
            command.Raw = reply;
            return command;
        }

        private static AiCommand Parse(string reply)
        {
            // Only the span from the first '{' to the last '}' is parsed, so text or code fences
            // around the JSON are dropped; for 'Here: {"action":"report"} done' only the braces
            // part is kept.
            string json = (reply ?? "").Trim();
            int start = json.IndexOf('{'), end = json.LastIndexOf('}');
            if (start >= 0 && end > start) json = json.Substring(start, end - start + 1);
            try
            {
                // NullValueHandling.Ignore keeps property defaults where the model sent null;
                // every command in the tree is then normalised through All.
                var command = JsonConvert.DeserializeObject<AiCommand>(json, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                if (command != null)
                {
                    foreach (var c in All(command)) Normalize(c);
                    return command;
                }
            }
            catch (JsonException) { }
            // A reply that is not valid JSON, or deserialises to null, becomes the Question of an
            // otherwise empty command.
            return new AiCommand { Question = (reply ?? "").Trim() };
        }

        /// <summary>Missing parts the model left out become empty rather than null.</summary>
        private static void Normalize(AiCommand c)
        {
            // Action is trimmed and lowercased before comparison with the AiCommand constants; a
            // missing action becomes AiCommand.Unknown.
            c.Heard = c.Heard ?? ""; c.Action = string.IsNullOrEmpty(c.Action) ? AiCommand.Unknown : c.Action.Trim().ToLowerInvariant();
            c.Party = c.Party ?? ""; c.Mobile = c.Mobile ?? ""; c.Identity = c.Identity ?? ""; c.DateText = c.DateText ?? "";
            c.Group = c.Group ?? ""; c.BankName = c.BankName ?? ""; c.Check = c.Check ?? ""; c.Settle = c.Settle ?? "";
            c.Description = c.Description ?? ""; c.Question = c.Question ?? ""; c.Currency = c.Currency ?? "";
            // Collections and nested objects become empty instances, so callers can iterate Items,
            // Checks and Next and read Query or Remind without null checks.
            c.Fields = c.Fields ?? new Dictionary<string, string>(); c.Items = c.Items ?? new List<AiItem>();
            c.MoreBanks = c.MoreBanks ?? new List<AiDeposit>(); c.Checks = c.Checks ?? new List<AiCheck>();
            c.Next = c.Next ?? new List<AiCommand>(); c.Query = c.Query ?? new AiReportQuery(); c.Remind = c.Remind ?? new AiReminder();
        }

        private static string Prompt(string hint)
        {
            // Every public string constant of clsAiReport (deduplicated) and of AiCommand is read
            // by reflection and listed to the model as allowed report types and actions, so adding
            // a constant widens what the prompt offers.
            var reports = typeof(clsAiReport).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral && f.FieldType == typeof(string)).Select(f => (string)f.GetRawConstantValue()).Distinct();
            var actions = typeof(AiCommand).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.IsLiteral && f.FieldType == typeof(string)).Select(f => (string)f.GetRawConstantValue());
            var sb = new StringBuilder();
            sb.AppendLine("تو دستیار حسابداری یک فروشگاه هستی. دستور کاربر (فارسی، نوشته یا گفته) را به یک شیء JSON تبدیل کن و فقط JSON برگردان.");
            sb.AppendLine("کلیدها: heard (متن دقیق شنیده‌شده)، action یکی از: " + string.Join("، ", actions) + "،");
            sb.AppendLine("party (طرف حساب)، mobile، identity، fields (برای تعریف شخص: نام فیلد ← مقدار)، dateText، group،");
            sb.AppendLine("items: [{product, model, priceKind, description, quantity, price, discountPercent, discountAmount, taxPercent}]،");
            sb.AppendLine("openingDebit، openingCredit، discountPercent، discountAmount، transfer، asGroup، cash، card، bank، bankName، moreBanks: [{bankName, amount}]،");
            sb.AppendLine("checks: [{number, sayad, dueDate, bank, amount}]، check، settle، description، question (اگر چیزی کم است بپرس)، currency،");
            sb.AppendLine("query (برای گزارش): {type یکی از: " + string.Join("، ", reports) + "، period، from، to، party، product، rate، minText، maxText، limitText، days، open}،");
            sb.AppendLine("remind (برای یادآوری): {text، when به شکل yyyy-MM-dd HH:mm، via: bot یا sms یا خالی}،");
            sb.AppendLine("next: فهرست دستورهای بعدی با همین ساختار. مبلغ‌ها عدد بدون جداکننده. چیزی را که گفته نشده ننویس.");
            // Today's date is given in ISO and Persian form, so the model can turn relative dates
            // into concrete ones.
            sb.AppendLine("امروز: " + DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " (" + clsPublic.ConvertEnglishDateToPersianDate(DateTime.Today) + ").");
            // The hint of names from this book is appended only when not blank.
            if (!string.IsNullOrWhiteSpace(hint)) sb.AppendLine("نام‌هایی که در این دفتر هست: " + hint);
            return sb.ToString();
        }

        /// <summary>Speech to text by the transcription service (OpenAI-style /audio/transcriptions).</summary>
        public static string Transcribe(AiSettings s, byte[] audio, string hint, string fileName, string mime)
        {
            // Audio length goes to credit authorisation as bytes / 16000 seconds, the same
            // estimate Interpret uses.
            string model = (s.TranscribeModel ?? "").Trim();
            var e = Open(s, AiTask.Transcribe, model, s.TranscribeUrl, 0, audio.Length / 16000.0, 0);
            // The multipart body is built by hand in memory: model, language fa, JSON response
            // format, optional prompt, then the file part and the closing boundary. A fresh
            // GUID-based boundary is used per request.
            string boundary = "----nrx" + Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            Action<string> write = t => { byte[] b = Encoding.UTF8.GetBytes(t); body.Write(b, 0, b.Length); };
            Action<string, string> field = (name, value) =>
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"\r\n\r\n" + value + "\r\n");
            field("model", model);
            field("language", "fa");
            field("response_format", "json");
            // The name hint is cut to its first 800 characters before being sent as the
            // transcription prompt.
            if (!string.IsNullOrWhiteSpace(hint)) field("prompt", hint.Length > 800 ? hint.Substring(0, 800) : hint);
            write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + fileName + "\"\r\nContent-Type: " + mime + "\r\n\r\n");
            body.Write(audio, 0, audio.Length);
            write("\r\n--" + boundary + "--\r\n");
            try
            {
                byte[] answer = Send(Request(e, "/audio/transcriptions", "multipart/form-data; boundary=" + boundary), body.ToArray());
                // Credit is reported with audio seconds only and no token usage; unlike Chat,
                // nothing is written to clsAiUsage here.
                if (e.Ticket != null) clsAiCredit.Report(e.Ticket, null, audio.Length / 16000.0);
                string text = Encoding.UTF8.GetString(answer);
                // A JSON reply yields its text field (empty when absent); a body that is not JSON
                // is returned trimmed as it is.
                try { return (string)JObject.Parse(text)["text"] ?? ""; } catch (JsonException) { return text.Trim(); }
            }
            catch (Exception)
            {
                if (e.Ticket != null) clsAiCredit.Cancel(e.Ticket);
                throw;
            }
        }

        /// <summary>Text to speech: the chosen engine; the speech service is asked for the given format.</summary>
        public static byte[] Speak(AiSettings s, string text, string format)
        {
            // Engines other than Service are handled wholly by clsAiVoice, without credit or the
            // speech URL.
            if (s.VoiceEngine != AiVoiceEngine.Service) return clsAiVoice.Speak(s, text);
            string model = (s.SpeechModel ?? "").Trim();
            var e = Open(s, AiTask.Speech, model, s.SpeechUrl, 0, 0, (text ?? "").Length);
            // Format falls back to wav when null; the model and voice come trimmed from the
            // settings.
            var body = new JObject { { "model", model }, { "voice", (s.SpeechVoice ?? "").Trim() }, { "input", text ?? "" }, { "response_format", format ?? "wav" } };
            try
            {
                byte[] audio = Send(Request(e, "/audio/speech", "application/json"), Encoding.UTF8.GetBytes(body.ToString(Formatting.None)));
                // Speech credit is reported by the input's character count.
                if (e.Ticket != null) clsAiCredit.Report(e.Ticket, null, 0, (text ?? "").Length);
                return audio;
            }
            catch (Exception)
            {
                if (e.Ticket != null) clsAiCredit.Cancel(e.Ticket);
                throw;
            }
        }

        /// <summary>The group (of the offered list) a new product belongs to, chosen by the model; 0 when none fits.</summary>
        public static long ChooseGroup(AiSettings s, string heard, string productName, List<AiMatch> groups)
        {
            // With no groups offered the model is not called and 0 is returned.
            if (groups == null || groups.Count == 0) return 0;
            // Groups are listed one per line as "ID: Title" inside the system message, and the
            // model is asked to answer {"id": number}.
            var list = string.Join("\n", groups.Select(g => g.ID + ": " + g.Title));
            var messages = new JArray
            {
                new JObject { { "role", "system" }, { "content", "از میان گروه‌های کالا، گروهی را که کالای گفته‌شده به آن تعلق دارد انتخاب کن و فقط JSON به شکل {\"id\": عدد} برگردان؛ اگر هیچ‌کدام مناسب نیست id را صفر بگذار.\n" + list } },
                new JObject { { "role", "user" }, { "content", "کالا: " + (productName ?? "") + "\nگفته‌ی کاربر: " + (heard ?? "") } }
            };
            AiUsage usage;
            string reply = Chat(s, messages, true, out usage);
            // Parsing starts at the first '{'; a reply without one, invalid JSON or a missing id
            // all give 0.
            try { return (long?)JObject.Parse(reply.Substring(reply.IndexOf('{')))["id"] ?? 0; }
            catch (Exception) { return 0; }
        }

        // ------------------------------------------------------------------ tests

        /// <summary>One short chat turn; the model's reply, or the error.</summary>
        public static string Test(AiSettings s, out bool ok)
        {
            // Any exception, including service errors from Send, is returned as the message with
            // ok false; an empty reply also counts as failure.
            ok = false;
            try
            {
                AiUsage usage;
                var messages = new JArray { new JObject { { "role", "user" }, { "content", "فقط بنویس: آماده‌ام" } } };
                string reply = Chat(s, messages, false, out usage).Trim();
                ok = reply.Length > 0;
                return ok ? reply : "مدل پاسخی نداد.";
            }
            catch (Exception ex) { return ex.Message; }
        }

        /// <summary>The time of a command turned into JSON, measured on the second of two runs (the first loads the model).</summary>
        public static string SpeedTest(AiSettings s, out bool success, out string message)
        {
            success = false;
            message = "";
            try
            {
                var clock = new Stopwatch();
                AiCommand c = null;
                // The clock restarts on each of the two identical runs, so only the second run's
                // time is reported, leaving out the first load of the model.
                for (int run = 0; run < 2; run++)
                {
                    clock.Restart();
                    c = Interpret(s, "فاکتور فروش برای آقای رحیمی دو عدد کولر", null, "", null, "wav");
                    clock.Stop();
                }
                // Success needs the second command's action to be recognised; the time is returned
                // even when it was not. 2400 ms gives "2٫4" before the seconds word.
                success = c != null && c.Action != AiCommand.Unknown;
                message = success ? "مدل دستور را فهمید: " + ActionTitle(c.Action) : "مدل پاسخ داد ولی دستور را نفهمید.";
                return DecimalText((clock.ElapsedMilliseconds / 1000.0).ToString("0.0", CultureInfo.InvariantCulture)) + " ثانیه";
            }
            catch (Exception ex)
            {
                // On failure the message holds the error and the returned time is empty.
                message = ex.Message;
                return "";
            }
        }
    }
}
