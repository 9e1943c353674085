/*
 * Reads bank-slip images from a WhatsApp provider's HTTP API by polling and feeds them into
 * clsBankSlipInbox.Receive, the same path the bot channels use. Url builds each request from the
 * template base URL and the instance and secret fields, Download fetches it, and AsArray and Str
 * cope with the varying shapes of the provider's JSON. ParseMessage turns one message into an
 * IncomingSlip without its image and stores the media URL in MediaUrls under the slip's
 * MessageKey. Poll then takes that URL back out, skips keys already in the inbox table, downloads
 * the image, hands the slip over and replies privately. Diagnose runs the same requests on a
 * smaller scale and returns a readable report.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Transactions;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.BankSlip
{
    /// <summary>
    /// فیش از واتس‌اپ؛ گفت‌وگوهای خصوصی و گروهی از ارائه‌دهنده خوانده می‌شوند و به همان صندوق فیش می‌رسند.
    /// </summary>
    static class clsBankSlipWhatsApp
    {
        /// <summary>
        /// Poll ignores messages timed earlier than ten minutes before this class was first
        /// initialized.
        /// </summary>
        static readonly DateTime started = DateTime.Now.AddMinutes(-10);
        /// <summary>
        /// Media URL per MessageKey, written by ParseMessage and removed by Poll, so ParseMessage
        /// must run before Poll can find a URL.
        /// </summary>
        static readonly ConcurrentDictionary<string, string> MediaUrls = new ConcurrentDictionary<string, string>();

        /// <summary>آیا الگو و شناسه‌های این ارائه‌دهنده کامل است.</summary>
        public static bool Available(MessengerSettings s)
        {
            ApiTemplate t = s == null ? null : s.WhatsAppTemplate;
            // Needs slips and the WhatsApp option switched on, a template with a base URL, and
            // non-blank instance and secret fields.
            return s != null && s.SlipEnabled && s.SlipWhatsApp && t != null && !string.IsNullOrEmpty(t.BaseUrl)
                && Field(s, "instance").Length > 0 && Field(s, "secret").Length > 0;
        }

        static string Field(MessengerSettings s, string name)
        {
            string val;
            // A missing dictionary, key or null value all read as an empty string; values are
            // trimmed.
            return s.WhatsAppFields != null && s.WhatsAppFields.TryGetValue(name, out val) ? (val ?? "").Trim() : "";
        }

        static string Url(MessengerSettings s, string path, string query)
        {
            ApiTemplate t = s.WhatsAppTemplate;
            // With base B/, instance abc, path /chats and no query, this yields B/abc/chats?token=
            // followed by the escaped secret; a query is appended after &.
            return t.BaseUrl.TrimEnd('/') + "/" + Field(s, "instance") + path
                + "?token=" + Uri.EscapeDataString(Field(s, "secret"))
                + (string.IsNullOrEmpty(query) ? "" : "&" + query);
        }

        /// <summary>دریافت بایت‌های یک نشانی با مهلت معین.</summary>
        static byte[] Download(string url, int seconds)
        {
            HttpWebRequest r = (HttpWebRequest)WebRequest.Create(url);
            r.UserAgent = "iHesab";
            // One limit, in milliseconds, covers both the response wait and the stream reads; the
            // whole body is buffered in memory.
            r.Timeout = r.ReadWriteTimeout = seconds * 1000;
            using (HttpWebResponse http = (HttpWebResponse)r.GetResponse())
            using (System.IO.Stream stream = http.GetResponseStream())
            using (System.IO.MemoryStream bin = new System.IO.MemoryStream())
            {
                stream.CopyTo(bin);
                return bin.ToArray();
            }
        }

        static JToken GetJson(string url)
        {
            // The body is decoded as UTF-8 under a 40-second limit; invalid JSON throws from
            // JToken.Parse.
            return JToken.Parse(System.Text.Encoding.UTF8.GetString(Download(url, 40)));
        }

        /// <summary>فهرست را از شکل‌های گوناگون ارائه‌دهنده درمی‌آورد.</summary>
        public static JArray AsArray(JToken token)
        {
            // Search order is the token itself, then the first property holding an array, then a
            // depth-first search of nested objects for the first non-empty array. For example,
            // {"data":{"items":[...]}} yields items, and anything else gives an empty array, never
            // null.
            if (token is JArray) return (JArray)token;
            JObject o = token as JObject;
            if (o == null) return new JArray();
            foreach (var p in o.Properties())
            {
                if (p.Value is JArray) return (JArray)p.Value;
            }
            foreach (var p in o.Properties())
            {
                JObject inner = p.Value as JObject;
                if (inner != null)
                {
                    JArray a = AsArray(inner);
                    if (a.Count > 0) return a;
                }
            }
            return new JArray();
        }

        static string Str(JObject o, params string[] names)
        {
            foreach (string n in names)
            {
                JToken v;
                // Names are tried in order, case-insensitively, and only scalar, non-blank values
                // count; an object-valued id is skipped, not searched inside.
                if (o.TryGetValue(n, StringComparison.OrdinalIgnoreCase, out v) && v != null && v.Type != JTokenType.Null && v.Type != JTokenType.Object && v.Type != JTokenType.Array)
                {
                    // Invariant conversion makes a JSON boolean read as True, which callers
                    // compare case-insensitively.
                    string s = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);
                    if (!string.IsNullOrWhiteSpace(s)) return s.Trim();
                }
            }
            return "";
        }

        /// <summary>شماره‌ی ایران از «989000000000@c.us».</summary>
        public static string PhoneOfJid(string jid)
        {
            int at = (jid ?? "").IndexOf('@');
            string number = at < 0 ? jid ?? "" : jid.Substring(0, at);
            number = new string(number.Where(char.IsDigit).ToArray());
            return clsMessenger.InternationalPhone(number.Length >= 10 ? "+" + number : null);
        }

        /// <summary>یک پیام از شکل‌های گوناگون ارائه‌دهنده به فیش تبدیل می‌شود؛ عکس هم با MediaUrl.</summary>
        public static IncomingSlip ParseMessage(JObject m, string chatId, string chatTitle)
        {
            if (m == null) return null;
            // Messages sent by this account are ignored.
            if (Str(m, "fromMe").Equals("true", StringComparison.OrdinalIgnoreCase)) return null;

            string type = Str(m, "type").ToLowerInvariant();
            // گاهی عکس را به‌عنوان سند، گاهی همراه متن می‌فرستند
            string media = Str(m, "media", "mediaUrl", "url");
            string body = Str(m, "body");
            // The image address comes from media, mediaUrl or url when it starts with http,
            // otherwise from body if that does.
            string url = media.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? media
                : (body.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? body : "");
            // Type image is enough on its own; document or sticker also need a URL whose path
            // clsOcr.IsImage accepts, and a message without a URL is dropped either way.
            bool image = type == "image" || (type == "document" || type == "sticker") && url.Length > 0 && clsOcr.IsImage(new Uri(url).AbsolutePath);
            if (!image || url.Length == 0) return null;

            string chatJid = Str(m, "chatId", "chat_id");
            // The chat id falls back to the one passed in, then to from; an id ending in @g.us
            // marks a group, where the sender is read from author or participant instead of from.
            if (chatJid.Length == 0) chatJid = chatId ?? Str(m, "from");
            bool group = chatJid.EndsWith("@g.us", StringComparison.OrdinalIgnoreCase);
            string senderJid = group ? Str(m, "author", "participant") : Str(m, "from", "author");
            if (senderJid.Length == 0) senderJid = Str(m, "from");

            string id = Str(m, "id", "_serialized", "msgId");
            // Without a message id no MessageKey can be formed, so the message is dropped.
            if (id.Length == 0) return null;

            long stamp;
            long.TryParse(Str(m, "time", "timestamp", "t"), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out stamp);

            IncomingSlip slip = new IncomingSlip
            {
                Channel = (byte)MessengerChannel.WhatsApp,
                MessageKey = chatJid + ":" + id,
                ChatTitle = chatTitle ?? "",
                IsGroup = group,
                SenderPhone = PhoneOfJid(senderJid),
                SenderName = Str(m, "pushname", "notifyName", "senderName"),
                Caption = Str(m, "caption")
            };
            // Only stamps above 100000000 are taken as Unix seconds and converted to local time;
            // other values leave When unset.
            if (stamp > 100000000) slip.When = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(stamp).ToLocalTime();
            slip.Caption = slip.Caption.Length > 0 ? slip.Caption : "";

            // The image bytes and numeric chat id stay empty here; the URL reaches Poll through
            // MediaUrls instead.
            slip.Image = null;
            slip.ChatId = 0;
            MediaUrls[slip.MessageKey] = url;
            return slip;
        }

        /// <summary>
        /// پیام‌های تازه را برمی‌دارد: خصوصی و گروهی هر دو، چون فرستنده در هر دو شماره دارد.
        /// </summary>
        public static int Poll(MessengerSettings s)
        {
            int seen = 0;
            // Each pass reads at most 40 chats and 20 messages per chat; a failure while listing
            // chats escapes to the caller, while a WebException for one chat only skips that chat.
            foreach (JObject chat in AsArray(GetJson(Url(s, "/chats", null))).OfType<JObject>().Take(40))
            {
                string chatId = Str(chat, "id", "chatId", "_serialized");
                if (chatId.IndexOf('@') < 0) continue;
                string title = Str(chat, "name", "subject", "pushname");

                JArray messages;
                try { messages = AsArray(GetJson(Url(s, "/chats/messages", "chatId=" + Uri.EscapeDataString(chatId) + "&limit=20"))); }
                catch (WebException) { continue; }

                foreach (JObject m in messages.OfType<JObject>())
                {
                    IncomingSlip slip = ParseMessage(m, chatId, title);
                    // Old or unparsed messages stop here; TryRemove both takes the URL and keeps
                    // the same key from being handled twice in one pass, and the inbox lookup
                    // skips keys stored in earlier passes.
                    if (slip == null || slip.When < started) continue;
                    string url;
                    if (!MediaUrls.TryRemove(slip.MessageKey, out url)) continue;
                    if (clsBankSlipInboxKnown(slip)) continue;

                    // A failed download is logged and the message skipped; since Receive was not
                    // called, a later pass can pick it up again.
                    try { slip.Image = Download(url, 60); }
                    catch (Exception ex) { clsErrorLog.Write(ex, "دانلود تصویر فیش واتس‌اپ"); continue; }

                    SlipReceipt rec = clsBankSlipInbox.Receive(slip, s);
                    // Only stored and duplicate outcomes count toward the returned total and get a
                    // reply.
                    if (rec.Outcome == SlipOutcome.Stored || rec.Outcome == SlipOutcome.Duplicate)
                    {
                        seen++;
                        ReplyPrivate(s, slip, rec);
                    }
                }
            }
            return seen;
        }

        /// <summary>آیا این پیام پیش از این به فیش‌خوان رفته. بیرون از تراکنش جاری بررسی می‌شود.</summary>
        static bool clsBankSlipInboxKnown(IncomingSlip slip)
        {
            try
            {
                // Suppress runs the lookup outside any ambient transaction, on its own connection.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (System.Data.SqlClient.SqlConnection cn = new System.Data.SqlClient.SqlConnection(clsPublic.strConnectionString))
                {
                    cn.Open();
                    using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(
                        "IF OBJECT_ID(N'dbo.TblBankSlipInbox', N'U') IS NOT NULL SELECT 1 FROM dbo.TblBankSlipInbox WHERE Channel = 1 AND MessageKey = @k", cn))
                    {
                        // The key is cut to the 120-character parameter size; any error reads as
                        // not known, so the slip goes on to Receive.
                        cmd.Parameters.Add("@k", System.Data.SqlDbType.NVarChar, 120).Value = slip.MessageKey.Length > 120 ? slip.MessageKey.Substring(0, 120) : slip.MessageKey;
                        return cmd.ExecuteScalar() != null;
                    }
                }
            }
            catch (Exception) { return false; }
        }

        static void ReplyPrivate(MessengerSettings s, IncomingSlip slip, SlipReceipt rec)
        {
            // No reply goes to groups or unknown phones, when replies are off, or when the
            // template lacks a sendText action.
            if (!s.SlipReply || slip.IsGroup || string.IsNullOrEmpty(slip.SenderPhone) || s.WhatsAppTemplate == null || !s.WhatsAppTemplate.Actions.ContainsKey("sendText")) return;
            try
            {
                string text = rec.Outcome == SlipOutcome.Duplicate
                    ? "این فیش قبلاً ثبت شده است."
                    : "✅ فیش دریافت شد." + (rec.Result != null && rec.Result.AmountRial.HasValue
                        ? "\nمبلغ " + rec.Result.AmountRial.Value.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture) + " ریال" : "")
                        + "\nپس از بررسی حسابدار در حساب شما ثبت می‌شود.";
                // The arguments are a copy of the provider fields with phone and the
                // digit-converted text added, and they are passed to the template's sendText
                // action.
                Dictionary<string, string> args = new Dictionary<string, string>(s.WhatsAppFields);
                args.Add("phone", slip.SenderPhone);
                args.Add("text", clsDigits.Convert(text));
                clsApiConnector.Execute(s.WhatsAppTemplate, "sendText", args);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "جواب فیش واتس‌اپ"); }
        }

        /// <summary>گزارش برای راه‌اندازی.</summary>
        public static string Diagnose(MessengerSettings s)
        {
            // Reports missing configuration before any request is made.
            if (s.WhatsAppTemplate == null || Field(s, "instance").Length == 0 || Field(s, "secret").Length == 0)
            {
                return "سامانه‌ی واتس‌اپ در تنظیمات پیام‌رسان‌ها کامل نیست (الگو، شناسه‌ی نمونه و توکن).";
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            try
            {
                JToken chatsToken = GetJson(Url(s, "/chats", null));
                string raw = chatsToken.ToString(Newtonsoft.Json.Formatting.None);
                // Raw responses are cut to 600 characters for chats and 900 for messages, with an
                // ellipsis.
                sb.AppendLine("GET /chats → " + (raw.Length > 600 ? raw.Substring(0, 600) + "…" : raw));
                JArray chats = AsArray(chatsToken);
                sb.AppendLine("گفتگو: " + chats.Count);
                // Picks the first chat whose id has an @ after at least one character.
                JObject chat = chats.OfType<JObject>().FirstOrDefault(c =>
                {
                    string t = Str(c, "id", "chatId", "_serialized");
                    return t.IndexOf('@') > 0;
                });
                if (chat == null) { sb.AppendLine("گفتگویی با شناسه‌ی «…@c.us» یا «…@g.us» پیدا نشد؛ نام فیلد شناسه را برای توسعه‌دهنده بفرستید."); return sb.ToString(); }
                string chatId = Str(chat, "id", "chatId", "_serialized");
                JToken messagesToken = GetJson(Url(s, "/chats/messages", "chatId=" + Uri.EscapeDataString(chatId) + "&limit=5"));
                string rawM = messagesToken.ToString(Newtonsoft.Json.Formatting.None);
                sb.AppendLine("GET /chats/messages (" + chatId + ") → " + (rawM.Length > 900 ? rawM.Substring(0, 900) + "…" : rawM));
                int images = 0;
                foreach (JObject m in AsArray(messagesToken).OfType<JObject>())
                {
                    // Counts the messages ParseMessage accepts; each accepted one also leaves its
                    // URL in MediaUrls.
                    if (ParseMessage(m, chatId, Str(chat, "name")) != null) images++;
                }
                sb.AppendLine("تصویر قابل خواندن در ۵ پیام آخر: " + images);
            }
            catch (Exception ex)
            {
                // Any failure ends the report with its message instead of throwing.
                sb.AppendLine("خطا: " + ex.Message);
            }
            return sb.ToString();
        }
    }
}
