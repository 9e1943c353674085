/*
 * Wraps the Telegram and Bale bot HTTP APIs. Each public sender builds a dictionary of form fields
 * and passes it to Call. Call picks the base URL (a custom one from settings or the built-in
 * default), appends the token and method name, attaches the user's proxy for Telegram only, and
 * posts either a URL-encoded form or a multipart body when a file is attached. The JSON reply
 * becomes an ApiResult: on success it is marked Ok and holds the "result" node, otherwise it gets
 * an Offline, Rejected or Unknown failure and a readable message from Describe. DownloadFile works
 * in two steps, first getFile for the path and then a plain download, and MessengerDocument
 * carries one outgoing document with its kind, recipient data and a render callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Stimulsoft.Report;

namespace BellaVan.Classes
{
    /// <summary>
    /// گفتگوی مستقیم با API ربات تلگرام و بله با HttpWebRequest.
    /// </summary>
    internal static class clsMessengerBot
    {
        /// <summary>
        /// Built-in base URLs end in "/bot" because the token and method name are appended directly
        /// to them. Only these two channels are keys, so a lookup with any other enum value throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<MessengerChannel, string> Servers = new Dictionary<MessengerChannel, string>
        {
            { MessengerChannel.Telegram, "https://api.telegram.org/bot" },
            { MessengerChannel.Bale, "https://tapi.bale.ai/bot" }
        };

        /// <summary>
        /// A static constructor runs once before the class is first used, so every request here is
        /// made after TLS 1.2 is OR-ed into the process-wide protocol set, and protocols already
        /// enabled stay enabled.
        /// </summary>
        static clsMessengerBot()
        {
            // TLS 1.2 را صریح باز می\u200Cکنیم که هم با .NET 4.6.2 و هم 4.8 و هم سرورهای قدیمی/جدید هماهنگ بماند.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        public static string ServerUrl(MessengerChannel channel)
        {
            // Throws KeyNotFoundException for a channel missing from Servers.
            return Servers[channel];
        }

        /// <summary>
        /// A custom URL from settings wins over the default and is normalised to end in "/bot". For
        /// example "host/api/ " trims to "host/api" and becomes "host/api/bot", while "host/bot/"
        /// trims to "host/bot" and is kept as is. An empty or null setting falls back to the
        /// built-in URL.
        /// </summary>
        private static string ServerUrl(MessengerSettings s, MessengerChannel channel)
        {
            // Any channel other than the two gives null, which becomes "" so that Trim cannot
            // fail.
            string custom = (channel == MessengerChannel.Telegram ? s.TelegramApiUrl
                : channel == MessengerChannel.Bale ? s.BaleApiUrl : null) ?? "";
            string url = custom.Trim().TrimEnd('/');
            if (url.Length == 0) return ServerUrl(channel);
            return url.EndsWith("/bot", StringComparison.OrdinalIgnoreCase) ? url : url + "/bot";
        }

        public static string ChatLink(MessengerChannel channel, string botUserName)
        {
            // An empty username returns "", and a leading "@" is stripped. Every channel other
            // than Telegram gets the Bale prefix.
            if (string.IsNullOrEmpty(botUserName)) return "";
            return (channel == MessengerChannel.Telegram ? "https://t.me/" : "https://ble.ir/")
                + botUserName.TrimStart('@');
        }

        public static ApiResult GetMe(MessengerSettings s, MessengerChannel channel)
        {
            // Sends getMe with no fields and a 30-second timeout, which checks the token without
            // changing anything.
            return Call(s, channel, "getMe", null, null, null, 30);
        }

        public static ApiResult GetUpdates(MessengerSettings s, MessengerChannel channel, long offset)
        {
            // timeout 0 makes the server answer at once instead of holding the connection. offset
            // decides which updates are still returned, and limit caps each batch at 50.
            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields["offset"] = offset.ToString();
            fields["timeout"] = "0";
            fields["limit"] = "50";
            // The list of wanted update types goes as a JSON array text inside an ordinary form
            // field, and only messages and button presses are asked for.
            fields["allowed_updates"] = "[\"message\",\"callback_query\"]";
            return Call(s, channel, "getUpdates", fields, null, null, 30);
        }

        public static ApiResult SendText(MessengerSettings s, MessengerChannel channel, long chatId,
            string text, string replyMarkup = null, long replyTo = 0)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields["chat_id"] = chatId.ToString();
            // Null text is sent as an empty string. replyMarkup must already be serialized JSON
            // because it is passed through unchanged.
            fields["text"] = text ?? "";

            if (!string.IsNullOrEmpty(replyMarkup)) fields["reply_markup"] = replyMarkup;
            // A replyTo of zero or less means the message is not a reply.
            if (replyTo > 0) fields["reply_to_message_id"] = replyTo.ToString();
            return Call(s, channel, "sendMessage", fields, null, null, 60);
        }

        public static ApiResult SendFile(MessengerSettings s, MessengerChannel channel, long chatId,
            MessengerFile file, string caption)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields["chat_id"] = chatId.ToString();
            if (!string.IsNullOrEmpty(caption))
                fields["caption"] = caption.Length > 1024 ? caption.Substring(0, 1024) : caption;

            // The timeout grows with file size: 30 seconds plus one per full 32 KiB, but never
            // below 60. A 3 MiB file gives 30 + 96 = 126 seconds, while a 500,000-byte file gives
            // 30 + 15 = 45 and so gets 60.
            int timeout = (int)Math.Max(60L, 30L + file.Content.Length / (32 * 1024));
            // Images go to sendPhoto under the field "photo" and everything else to sendDocument
            // under "document". Both are sent multipart because a file is present.
            return Call(s, channel, file.IsImage ? "sendPhoto" : "sendDocument", fields, file,
                file.IsImage ? "photo" : "document", timeout);
        }

        /// <summary>
        /// صدای OGG به صورت voice فرستاده می\u200Cشود و بقیهٔ قالب\u200Cها (WAV و MP3) به صورت audio.
        /// </summary>
        public static ApiResult SendVoice(MessengerSettings s, MessengerChannel channel, long chatId, byte[] audio, string caption)
        {
            // The format is told from the first four bytes: "OggS" means Ogg and "RIFF" means WAV,
            // and anything else is taken as MP3. Because the check is Length > 4, a four-byte
            // array also counts as MP3. Comparing a byte with a char works through numeric
            // promotion.
            bool isOgg = audio.Length > 4 && audio[0] == 'O' && audio[1] == 'g' && audio[2] == 'g' && audio[3] == 'S';
            bool isWav = audio.Length > 4 && audio[0] == 'R' && audio[1] == 'I' && audio[2] == 'F' && audio[3] == 'F';

            MessengerFile file = new MessengerFile
            {
                Name = isOgg ? "voice.ogg" : (isWav ? "voice.wav" : "voice.mp3"),
                Content = audio,
                ContentType = isOgg ? "audio/ogg" : (isWav ? "audio/wav" : "audio/mpeg")
            };

            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields["chat_id"] = chatId.ToString();
            if (!string.IsNullOrEmpty(caption))
                fields["caption"] = caption.Length > 1024 ? caption.Substring(0, 1024) : caption;

            // Uses the same size-based timeout formula as SendFile.
            int timeout = (int)Math.Max(60L, 30L + audio.Length / (32 * 1024));
            return Call(s, channel, isOgg ? "sendVoice" : "sendAudio", fields, file, isOgg ? "voice" : "audio", timeout);
        }

        public static long MessageId(ApiResult result)
        {
            // Yields 0 for a null or failed result, a non-object "result" or a missing message_id,
            // so 0 means no known message. A non-zero value can be passed to SendText as replyTo
            // or to EditText.
            JObject message = result != null && result.Ok ? result.Values["result"] as JObject : null;
            return message == null ? 0 : message.Value<long?>("message_id") ?? 0;
        }

        public static ApiResult EditText(MessengerSettings s, MessengerChannel channel, long chatId, long messageId,
            string text, string replyMarkup = null)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields["chat_id"] = chatId.ToString();
            fields["message_id"] = messageId.ToString();
            fields["text"] = text ?? "";

            if (!string.IsNullOrEmpty(replyMarkup)) fields["reply_markup"] = replyMarkup;
            // editMessageText needs both the chat id and the id of the message being replaced,
            // usually taken from MessageId of an earlier send.
            return Call(s, channel, "editMessageText", fields, null, null, 60);
        }

        /// <summary>
        /// پاسخ به فشردن دکمهٔ inline؛ متن اعلان حداکثر ۱۹۰ نویسه فرستاده می\u200Cشود.
        /// </summary>
        public static ApiResult AnswerCallback(MessengerSettings s, MessengerChannel channel, string callbackId, string text = null)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            // A null callback id is sent as an empty string. Without text the button press is only
            // acknowledged.
            fields["callback_query_id"] = callbackId ?? "";
            if (!string.IsNullOrEmpty(text)) fields["text"] = text.Length > 190 ? text.Substring(0, 190) : text;
            return Call(s, channel, "answerCallbackQuery", fields, null, null, 30);
        }

        public static ApiResult SendChatAction(MessengerSettings s, MessengerChannel channel, long chatId, string action)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields["chat_id"] = chatId.ToString();
            // The action name is passed through unchanged, with a short 20-second timeout.
            fields["action"] = action;

            return Call(s, channel, "sendChatAction", fields, null, null, 20);
        }

        /// <summary>
        /// مسیر فایل با getFile از سرور گرفته می\u200Cشود و خود فایل با درخواست جداگانه دانلود می\u200Cشود.
        /// </summary>
        public static byte[] DownloadFile(MessengerSettings s, MessengerChannel channel, string fileId)
        {
            ApiResult meta = Call(s, channel, "getFile", new Dictionary<string, string> { { "file_id", fileId } }, null, null, 30);
            // A failed getFile leaves info null, so the method throws with the server's message.
            // Unlike Call, this method reports failure by exception, and the download below can
            // also throw WebException.
            JObject info = meta.Ok ? meta.Values["result"] as JObject : null;
            string path = info == null ? null : info.Value<string>("file_path");
            if (string.IsNullOrEmpty(path))
                throw new InvalidOperationException("فایل از سرور " + clsMessenger.Title(channel) + " گرفته نشد"
                    + (string.IsNullOrEmpty(meta.Message) ? "." : ": " + meta.Message));

            string baseUrl = ServerUrl(s, channel); // https://tapi.bale.ai/bot  /  https://api.telegram.org/bot
            // The "bot" at the end of the base URL is swapped for "file/bot", followed by the
            // token and the path, so ".../bot" becomes ".../file/bot<token>/<path>". This relies
            // on ServerUrl always ending in "bot", which both of its branches ensure.
            Uri source = new Uri(baseUrl.Substring(0, baseUrl.Length - "bot".Length) + "file/bot" + s.Token(channel) + "/" + path);

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(source);
            request.UserAgent = "iHesab";
            request.Timeout = request.ReadWriteTimeout = 60000;

            // تنظیم پراکسی کاربر
            if (channel == MessengerChannel.Telegram)
            {
                IWebProxy pxy = Proxy(s.TelegramProxy);
                if (pxy != null) request.Proxy = pxy;
            }

            // The whole file is buffered in memory before it is returned.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (MemoryStream buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }

        /// <summary>
        /// فیلدهای ساده به صورت فرم و فایل به صورت multipart فرستاده می\u200Cشود.
        /// </summary>
        private static ApiResult Call(MessengerSettings s, MessengerChannel channel, string method,
            IDictionary<string, string> fields, MessengerFile file, string fileField, int timeoutSeconds)
        {
            string token = s.Token(channel);
            // A missing token is reported as Rejected before any network work is done.
            if (token.Length == 0)
                return new ApiResult { Failure = ApiFailure.Rejected,
                    Message = "توکن ربات " + clsMessenger.Title(channel) + " در تنظیمات ثبت نشده است." };

            // With no network interface up, the call returns Offline without trying to connect.
            if (!NetworkInterface.GetIsNetworkAvailable())
                return new ApiResult { Failure = ApiFailure.Offline, Message = "اتصال اینترنت برقرار نیست." };

            HttpWebRequest request;
            try
            {
                // The URL is base, token, "/" and method. A token that makes the URI invalid
                // throws from WebRequest.Create, which is reported as an invalid token.
                request = (HttpWebRequest)WebRequest.Create(ServerUrl(s, channel) + token + "/" + method);
            }
            catch (Exception)
            {
                return new ApiResult { Failure = ApiFailure.Rejected, Message = "توکن ربات " + clsMessenger.Title(channel) + " نامعتبر است." };
            }

            request.Method = "POST";
            request.UserAgent = "iHesab";
            // The same number of seconds bounds both the whole request and each read or write.
            request.Timeout = request.ReadWriteTimeout = timeoutSeconds * 1000;

            // تنظیم پراکسی
            if (channel == MessengerChannel.Telegram)
            {
                IWebProxy pxy = Proxy(s.TelegramProxy);
                if (pxy != null) request.Proxy = pxy;
            }

            // The body is built before the stream is opened because ContentLength must be set
            // first. MultipartBody sets its own ContentType with the boundary, so only the form
            // branch sets it here.
            byte[] body = file == null ? FormBody(fields) : MultipartBody(fields, fileField, file, request);
            if (file == null) request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";

            ApiResult result = new ApiResult();
            // delivered separates failures before the connection opened, when nothing reached the
            // server, from failures after the body may already have arrived.
            bool delivered = false;
            try
            {
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    delivered = true; // اینجا به بعد یعنی پیام رفته — حتی اگر جواب نرسد
                    stream.Write(body, 0, body.Length);
                }

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    Read(response, result);
            }
            catch (WebException exception)
            {
                // A WebException that carries a response is an HTTP error status, and its body is
                // still read so the JSON description can be used below.
                HttpWebResponse response = exception.Response as HttpWebResponse;
                if (response == null)
                {
                    // With no response at all, the result is Offline only when the request could
                    // not have been sent: either the stream never opened, or the status is one of
                    // NeverReached's. Otherwise it is Unknown, because the message may have
                    // arrived.
                    bool sent = delivered && !NeverReached(exception.Status);
                    result.Failure = sent ? ApiFailure.Unknown : ApiFailure.Offline;
                    result.Message = sent
                        ? "جواب سرور " + clsMessenger.Title(channel) + " نرسید (" + exception.Status + "). شاید پیام رسیده باشد."
                        : "اتصال به سرور " + clsMessenger.Title(channel) + " برقرار نشد (" + exception.Status + ")." + (channel == MessengerChannel.Telegram ? " تلگرام در ایران فیلتر است؛ پراکسی یا VPN لازم است." : "");
                    return result;
                }
                using (response) Read(response, result);
            }
            catch (Exception exception)
            {
                // Any other exception uses the same split on delivered, and the exception's own
                // message is shown.
                result.Failure = delivered ? ApiFailure.Unknown : ApiFailure.Offline;
                result.Message = exception.Message;
                return result;
            }

            JObject json = null;
            // An empty or non-JSON body leaves json null instead of throwing.
            try { json = JObject.Parse(result.Raw ?? ""); } catch (Exception) { }

            // Success depends only on the JSON "ok" flag, not on the HTTP status.
            if (json != null && json.Value<bool?>("ok") == true)
            {
                result.Ok = true;
                result.Values["result"] = json["result"];
                return result;
            }

            string description = json != null ? json.Value<string>("description") : null;

            // 429 rate limiting is grouped with Offline, 5xx or a non-JSON body gives Unknown, and
            // everything else gives Rejected. For example, a 403 with JSON is Rejected and a 502
            // HTML page is Unknown.
            result.Failure = result.HttpStatus == 429 ? ApiFailure.Offline
                : result.HttpStatus >= 500 || json == null ? ApiFailure.Unknown : ApiFailure.Rejected;
            result.Message = Describe(channel, result.HttpStatus, description);
            return result;
        }

        private static string Describe(MessengerChannel channel, int status, string description)
        {
            // The checks run in order: 401 or a token-like 404, then 403, 409 and 429, then "chat
            // not found" in the description. Last comes a generic message that adds the status
            // when it is above zero and the description when it is not empty.
            string server = clsMessenger.Title(channel);
            string says = description ?? "";

            if (status == 401 || (status == 404 && TokenNotFound(says)))
                return "توکن ربات " + server + " را سرور نپذیرفت؛ توکن را در تنظیمات بررسی کنید.";
            if (status == 403) return "مشتری ربات " + server + " را مسدود کرده یا گفتگو را حذف کرده است.";
            if (status == 409) return "برای ربات " + server + " وب\u200Cهوک (Webhook) تنظیم شده است؛ ربات باید بدون وب\u200Cهوک باشد.";
            if (status == 429) return "سرور " + server + " محدودیت تعداد ارسال گذاشت؛ کمی بعد دوباره فرستاده می\u200Cشود.";
            if (says.IndexOf("chat not found", StringComparison.OrdinalIgnoreCase) >= 0)
                return "گفتگوی این مشتری با ربات " + server + " پیدا نشد؛ مشتری باید ربات را دوباره شروع کند.";
            return "سرور " + server + " درخواست را نپذیرفت" + (status > 0 ? " (HTTP " + status + ")" : "")
                + (says.Length > 0 ? ": " + says : ".");
        }

        private static bool TokenNotFound(string description)
        {
            // A 404 counts as a token problem when its description is empty or contains "Not
            // Found"; other 404s fall through to the later checks.
            return description.Length == 0 || description.IndexOf("Not Found", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static bool NeverReached(WebExceptionStatus s)
        {
            // These statuses mean the connection was never set up through DNS, TCP or TLS, so no
            // request bytes can have reached the server.
            return s == WebExceptionStatus.NameResolutionFailure || s == WebExceptionStatus.ProxyNameResolutionFailure
                || s == WebExceptionStatus.ConnectFailure || s == WebExceptionStatus.SecureChannelFailure
                || s == WebExceptionStatus.TrustFailure;
        }

        /// <summary>
        /// پراکسی کاربر: تلگرام در ایران فیلتر است و از این مسیر عبور می\u200Cکند.
        /// </summary>
        internal static IWebProxy Proxy(string text)
        {
            text = (text ?? "").Trim();
            if (text.Length == 0) return null;
            if (text.IndexOf("://", StringComparison.Ordinal) < 0) text = "http://" + text;

            Uri value;
            return Uri.TryCreate(text, UriKind.Absolute, out value) ? new WebProxy(value) : null;
        }

        private static void Read(HttpWebResponse response, ApiResult result)
        {
            // Both success and error responses pass through here. The body is decoded as UTF-8
            // whatever charset the response declares.
            result.HttpStatus = (int)response.StatusCode;
            using (Stream stream = response.GetResponseStream())
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                result.Raw = reader.ReadToEnd();
        }

        /// <summary>
        /// Keys are escaped with Uri.EscapeDataString and values with clsApiConnector.EscapeLong.
        /// Null values become empty and null fields give an empty body.
        /// </summary>
        private static byte[] FormBody(IDictionary<string, string> fields)
        {
            StringBuilder body = new StringBuilder();
            if (fields != null)
                foreach (KeyValuePair<string, string> field in fields)
                {
                    if (body.Length > 0) body.Append('&');
                    body.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(clsApiConnector.EscapeLong(field.Value ?? ""));
                }
            return Encoding.UTF8.GetBytes(body.ToString());
        }

        private static byte[] MultipartBody(IDictionary<string, string> fields, string fileField, MessengerFile file,
            HttpWebRequest request)
        {
            // A fresh boundary is made for each request, using the GUID's 32 hex digits without
            // dashes.
            string boundary = "----iHesab" + Guid.NewGuid().ToString("N");
            request.ContentType = "multipart/form-data; boundary=" + boundary;

            using (MemoryStream ms = new MemoryStream())
            {
                Action<string> write = delegate (string text)
                {
                    byte[] raw = Encoding.UTF8.GetBytes(text);
                    ms.Write(raw, 0, raw.Length);
                };

                // Each field is written as its own part with its value as plain text.
                if (fields != null)
                    foreach (KeyValuePair<string, string> pair in fields)
                        write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + pair.Key + "\"\r\n\r\n"
                              + pair.Value + "\r\n");

                // Quotes are removed from the file name so the filename="..." header stays well
                // formed.
                write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField
                      + "\"; filename=\"" + file.Name.Replace("\"", "") + "\"\r\nContent-Type: " + file.Mime + "\r\n\r\n");
                ms.Write(file.Content, 0, file.Content.Length);
                // The closing boundary ends with "--", which marks the end of the multipart body.
                write("\r\n--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// سندی که برای مشتری از راه پیام\u200Cرسان فرستاده می\u200Cشود: فاکتور، صورت\u200Cحساب یا رسید.
    /// </summary>
    internal sealed class MessengerDocument
    {
        /// <summary>
        /// The three values that Kind is compared against in HasLayouts and TextTemplate.
        /// </summary>
        public const string KindInvoice = "invoice";
        public const string KindStatement = "statement";
        public const string KindReceipt = "receipt";

        public string Kind;                       // invoice | statement | receipt
        public string Title;
        public string FileName;
        public long CustomerId;
        public string CustomerName;
        public List<string> Phones = new List<string>();
        public Dictionary<string, string> Values = new Dictionary<string, string>();
        /// <summary>
        /// A callback supplied by whoever builds the document, which returns the files to send. Its
        /// arguments are not interpreted in this class.
        /// </summary>
        public Func<string, bool, List<MessengerFile>> Render;

        /// <summary>
        /// Only invoices have layouts.
        /// </summary>
        public bool HasLayouts { get { return Kind == KindInvoice; } }

        public string TextTemplate(MessengerSettings s)
        {
            // Any kind other than invoice or receipt, null included, falls back to StatementText.
            return Kind == KindInvoice ? s.InvoiceText : Kind == KindReceipt ? s.ReceiptText : s.StatementText;
        }
    }
}
