/*
 * Turns an image message that reaches a messenger bot, in a private chat or an allowed group, into
 * an IncomingSlip and hands it to clsBankSlipInbox.Receive, then answers the sender. TryHandle is
 * the entry point: it filters the message, picks the image through ImageFileId, downloads the
 * bytes, and builds the answer with ReplyText and Summary before Reply sends it. BotName keeps a
 * per-channel cache of the bot's username in botNames, which is shared across calls and threads.
 * TryHandle returns true whenever it took the message, even when a group is refused or the
 * download fails.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.BankSlip
{
    /// <summary>
    /// فرستادنِ عکسِ فیش به خودِ ربات — در گفتگوی خصوصی و در گروهی که فیش‌خوانی روش است.
    /// </summary>
    static class clsBankSlipChannels
    {
        static readonly ConcurrentDictionary<string, DateTime> noticed = new ConcurrentDictionary<string, DateTime>();
        /// <summary>
        /// Bot usernames keyed by the channel cast to a byte; only non-empty names are stored, so a
        /// failed lookup is tried again on the next call.
        /// </summary>
        static readonly ConcurrentDictionary<byte, string> botNames = new ConcurrentDictionary<byte, string>();

        /// <summary>آیا این پیام یک تصویر یا سندِ تصریری دارد.</summary>
        public static bool HasImage(JObject message)
        {
            return message != null && ImageFileId(message) != null;
        }

        /// <summary>شناسهٔ بزرگ‌ترینِ عکسِ پیام، یا سندِ تصریری.</summary>
        static string ImageFileId(JObject message)
        {
            // عکسِ فشرده به چند اندازه می‌آید؛ بزرگ‌ترین برای خواندنِ عدد بهتر است
            var photos = message["photo"] as JArray;
            if (photos != null && photos.Count > 0)
            {
                // Ranks sizes by file_size, then by width times height, then 0; for example, two
                // entries without file_size at 90x90 and 320x320 score 8100 and 102400, so the
                // larger one wins.
                var best = System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(photos,
                    p => p.Value<long?>("file_size") ?? (p.Value<long?>("width") ?? 0) * (p.Value<long?>("height") ?? 0)));
                string id = best.Value<string>("file_id");
                // An empty id on the best photo falls through to the document check instead of
                // being returned.
                if (!string.IsNullOrEmpty(id)) return id;
            }
            // سند: فقط وقتی تصریر است (گاهی فیش را فایل می‌فرستند)
            var doc = message["document"] as JObject;
            if (doc != null)
            {
                string mime = doc.Value<string>("mime_type") ?? "";
                string name = doc.Value<string>("file_name") ?? "";
                // A document counts when its MIME type starts with image/ in any letter case, or
                // when clsOcr.IsImage accepts its file name; any other document gives null.
                if (mime.StartsWith("image/", StringComparison.OrdinalIgnoreCase) || clsOcr.IsImage(name))
                {
                    return doc.Value<string>("file_id");
                }
            }
            return null;
        }

        /// <summary>پیام را برداشت، در صورت وروی فیش.</summary>
        public static bool TryHandle(MessengerSettings s, MessengerChannel channel, JObject message)
        {
            // Returns false, leaving the message to other handlers, when slips are off or the
            // message is missing; the next checks do the same for bot senders, for chat types
            // other than private, group or supergroup, and for messages with no image.
            if (s == null || !s.SlipEnabled || message == null) return false;

            JObject chat = message["chat"] as JObject;
            JObject from = message["from"] as JObject;
            if (chat == null || from == null || from.Value<bool?>("is_bot") == true) return false;

            string type = chat.Value<string>("type");
            bool group = type == "group" || type == "supergroup";
            if (!group && type != "private") return false;

            string fileId = ImageFileId(message);
            if (fileId == null) return false;

            long chatId = chat.Value<long>("id");
            long senderId = from.Value<long>("id");
            long mid = message.Value<long?>("message_id") ?? 0;
            string title = (chat.Value<string>("title") ?? "").Trim();
            // A group that GroupAllowed rejects still returns true, so the image is consumed with
            // no slip and no reply.
            if (group && !clsBankSlipInbox.GroupAllowed((byte)channel, chatId, title))
            {
                return true;
            }

            // MessageKey joins the chat id and message id, so chat 42 and message 7 give 42:7; a
            // missing message_id becomes 0.
            IncomingSlip slip = new IncomingSlip
            {
                Channel = (byte)channel,
                MessageKey = chatId + ":" + mid,
                ChatId = chatId,
                ChatTitle = title,
                IsGroup = group,
                SenderId = senderId,
                SenderPhone = clsMessengerOutbox.PhoneOfChat(channel, senderId),
                SenderName = (from.Value<string>("first_name") + " " + from.Value<string>("last_name")).Trim()
                    + (string.IsNullOrEmpty(from.Value<string>("username")) ? "" : " @" + from.Value<string>("username")),
                Caption = (message.Value<string>("caption") ?? "").Trim()
            };
            long date = message.Value<long?>("date") ?? 0;
            // date is in Unix seconds, so 86400 becomes 1970-01-02 00:00 UTC before conversion to
            // local time; a missing or zero date leaves When unset.
            if (date > 0) slip.When = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(date).ToLocalTime();

            // A failed download is logged and the sender is asked to send again; the message still
            // counts as handled.
            try { slip.Image = clsMessengerBot.DownloadFile(s, channel, fileId); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "دریافت تصویر فیش از " + clsMessenger.Title(channel));
                Reply(s, channel, chatId, mid, group, "تصویر دریافت نشد؛ دوباره بفرستید.");
                return true;
            }

            SlipReceipt rec = clsBankSlipInbox.Receive(slip, s);

            string text = ReplyText(rec, group, channel);
            // تلگرام نمی‌گذارد در گفتگوی گروهی شماره بگیرند؛ در خصوصی اگر فرستنده ناشناخته است، دکمه می‌زنیم
            bool askPhone = !group && rec.Item != null && string.IsNullOrEmpty(slip.SenderPhone)
                && rec.Outcome == SlipOutcome.Stored;
            // A reply goes out only when ReplyText produced text and SlipReply is on.
            if (text != null && s.SlipReply) Reply(s, channel, chatId, mid, group, text, askPhone);
            return true;
        }

        static string BotName(MessengerSettings s, MessengerChannel channel)
        {
            string cached;
            // A cached name wins; otherwise clsMessengerOutbox.BotUserName is tried, then the
            // username in the GetMe result, and any exception becomes null.
            if (botNames.TryGetValue((byte)channel, out cached)) return cached;
            try { cached = clsMessengerOutbox.BotUserName(channel); } catch (Exception) { cached = null; }
            if (string.IsNullOrEmpty(cached))
            {
                try
                {
                    ApiResult me = clsMessengerBot.GetMe(s, channel);
                    JObject r = me.Ok ? me.Values["result"] as JObject : null;
                    cached = r == null ? null : r.Value<string>("username");
                }
                catch (Exception) { cached = null; }
            }
            // The name is stored without a leading @, because ReplyText adds its own.
            if (!string.IsNullOrEmpty(cached)) botNames[(byte)channel] = cached.TrimStart('@');
            return cached;
        }

        static void Reply(MessengerSettings s, MessengerChannel channel, long chatId, long messageId, bool group,
            string text, bool askPhone = false)
        {
            try
            {
                // Text passes through clsDigits.Convert first; the original message id is passed
                // only for groups and 0 otherwise, and a send failure is logged rather than
                // thrown.
                clsMessengerBot.SendText(s, channel, chatId, clsDigits.Convert(text), askPhone ? clsMessengerOutbox.ContactKeyboard() : null,
                    group ? messageId : 0);
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "جواب به فرستنده‌ی فیش"); }
        }

        static string Summary(ReceiptOcr.ReceiptResult r)
        {
            var bits = new System.Collections.Generic.List<string>();
            if (r != null)
            {
                // Amounts get invariant thousands separators, so 1500000 becomes 1,500,000;
                // tracking is preferred over reference, and a null result gives an empty string.
                if (r.AmountRial.HasValue) bits.Add("مبلغ " + r.AmountRial.Value.ToString("#,0", CultureInfo.InvariantCulture) + " ریال");
                if (r.Get("date").Length > 0) bits.Add("تاریخ " + r.Get("date"));
                string tag = r.Get("tracking").Length > 0 ? r.Get("tracking") : r.Get("reference");
                if (tag.Length > 0) bits.Add("کد پیگیری " + tag);
            }
            return string.Join("  •  ", bits);
        }

        static string ReplyText(SlipReceipt rec, bool group, MessengerChannel channel)
        {
            switch (rec.Outcome)
            {
                case SlipOutcome.Stored:
                    string sum = Summary(rec.Result);
                    string text = "✅ فیش دریافت شد."
                        + (sum.Length > 0 ? "\n" + sum : "\nمبلغ را حسابدار بررسی می‌کند.")
                        + "\nپس از بررسی حسابدار در حساب شما ثبت می‌شود.";
                    // A stored slip with no PersonId means the sender was not matched: groups are
                    // told to open the bot by name, and private chats to press the contact button
                    // that TryHandle attaches.
                    if (rec.Item != null && !rec.Item.PersonId.HasValue)
                    {
                        string b = BotName(null, channel);
                        // تلگرام شماره‌ی فرستنده‌ی گروه را نمی‌بیند، و چت خصوصی را هم باید خودش آغاز کند
                        text += group
                            ? "\nفرستنده شناخته نشد؛ ربات" + (string.IsNullOrEmpty(b) ? "" : " @" + b) + " را باز کنید و شماره‌ی موبایلتان را بفرستید."
                            : "\nبرای شناسایی شما، دکمه‌ی «ارسال شماره موبایل» پایین صفحه را بزنید.";
                    }
                    return text;
                case SlipOutcome.Duplicate:
                    // Cites the first document of the duplicate match with its number and its date
                    // through clsBankSlip.Jalali; with none, the sentence just ends.
                    var prev = rec.Dup != null && rec.Dup.Docs.Count > 0 ? rec.Dup.Docs[0] : null;
                    return "این فیش قبلاً ثبت شده است"
                        + (prev == null ? "." : " (سند شماره " + prev.DocumentNumber + " — " + clsBankSlip.Jalali(prev.AccountDate) + ").");
                case SlipOutcome.Repeat: return "این فیش قبلاً رسیده و در دست بررسی است.";
                // در چت گروهی هر عکسِ شلوغِ گروه را فیش به حساب می‌آوریم، پاسخِ منفی به همه زیاد است
                case SlipOutcome.NotSlip: return group ? null : "این تصویر شبیه فیش بانکی نیست یا خوانا نیست؛ اگر فیش است، واضح‌تر و کامل بفرستید.";
                case SlipOutcome.Error: return group ? null : "خواندن فیش انجام نشد؛ کمی بعد دوباره بفرستید.";
                default: return null;
            }
        }
    }
}
