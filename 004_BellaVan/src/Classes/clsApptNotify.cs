/*
 * Sends appointment messages to clients and providers, and records every attempt. Most event
 * handlers first check the current ApptSettings through Allowed. They then build text from a
 * template with Values and Text and pass it to Send, which picks the channels, queues the message
 * on each one and writes a TblApptEvent row for every outcome. History reads those rows back and
 * replaces a still-queued state with the state found in the SMS or messenger outbox tables. Start
 * creates one static timer whose Tick runs due reminders and a once-a-day provider agenda. The
 * RemindMask bits on bookings and the TblApptRun rows stop two concurrent runs from sending the
 * same message twice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Transactions;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// پیامک و پیام به مراجع (تأیید ثبت، یادآوری، لغو، جابه‌جایی، خبر خالی‌شدن نوبت) و
    /// برنامه روز ارائه‌دهنده — همان روش قسط: متن قالبین (همان {نام}ها + {نوبت} {ارائه_دهنده} {روز} {تاریخ} {ساعت} ...)،
    /// ارسال از طریق صف پیامک و پیام‌رسان‌های بله، تلگرام و واتس‌اپ (صف سراسری)، و خودکار:
    /// یادآوری و برنامهٔ روز با تایمر پس‌زمینه.
    /// ثبت هر ارسال در جدول رویدادها برای نمایش روی تقویم و گزارش.
    /// </summary>
    internal static class clsApptNotify
    {
        //مقدار State در TblApptEvent
        public const byte StateQueued = 1;
        public const byte StateSent = 2;
        /// <summary>
        /// Rows are written only as Queued, Sent, Failed or NoChannel; History later reports a
        /// queued row as sent or failed from the outbox state.
        /// </summary>
        public const byte StateFailed = 3;
        /// <summary>
        /// Written once per Send call when nothing could be queued and no handoff was opened.
        /// </summary>
        public const byte StateNoChannel = 4;

        //نام نمایشی نوع پیام
        public static string KindName(byte kind)
        {
            // An unknown kind byte falls to default and yields an empty string, so display code
            // never throws on an odd value.
            switch ((ApptNotifyKind)kind)
            {
                case ApptNotifyKind.Confirm: return "تأیید ثبت";
                case ApptNotifyKind.Reminder: return "یادآوری";
                case ApptNotifyKind.CancelByClient: return "لغو (درخواست مراجع)";
                case ApptNotifyKind.CancelByProvider: return "لغو (از طرف ارائه‌دهنده)";
                case ApptNotifyKind.Move: return "جابه‌جایی";
                case ApptNotifyKind.WaitOffer: return "خبر خالی‌شدن";
                case ApptNotifyKind.Replaced: return "جایگزینی از لیست انتظار";
                case ApptNotifyKind.ProviderNew: return "خبر به ارائه‌دهنده";
                case ApptNotifyKind.ProviderAgenda: return "برنامه‌ی روز ارائه‌دهنده";
                case ApptNotifyKind.Manual: return "ارسال دستی";
                case ApptNotifyKind.ProviderCancel: return "لغو (خبر به ارائه‌دهنده)";
                case ApptNotifyKind.ProviderMove: return "جابه‌جایی (خبر به ارائه‌دهنده)";
                default: return "";
            }
        }

        //نام نمایشی کانال
        public static string ChannelName(byte channel)
        {
            // Handoff is not a queue; it marks a row where a messenger was opened with the text
            // for the user to send by hand.
            switch ((InstallmentChannel)channel)
            {
                case InstallmentChannel.Sms: return "پیامک";
                case InstallmentChannel.WhatsApp: return "واتس‌اپ";
                case InstallmentChannel.Bale: return "بله";
                case InstallmentChannel.Telegram: return "تلگرام";
                case InstallmentChannel.Handoff: return "باز کردن پیام‌رسان";
                default: return "";
            }
        }

        //نام نمایشی وضعیت
        public static string StateName(byte state)
        {
            // Matches the raw byte constants above, so only states 1 to 4 get a name.
            switch (state)
            {
                case StateQueued: return "در صف ارسال";
                case StateSent: return "ارسال شد";
                case StateFailed: return "ارسال نشد";
                case StateNoChannel: return "کانال در دسترس نبود";
                default: return "";
            }
        }

        //کلیدهای جایگزینی: کلیدهای عمومی + نام + نوبت + ارائه‌دهنده + روز و تاریخ و ساعت + شماره + خدمت + علت
        //و نسخه قبلی جابه‌جایی: {قبلی_روز} {قبلی_تاریخ} {قبلی_ساعت}
        public static Dictionary<string, string> Values(ApptBooking b, ApptBooking previous, string reason)
        {
            // Starts from the common keys; any key set below replaces a common key of the same
            // name.
            Dictionary<string, string> values = clsMessenger.CommonValues();
            values["نام"] = b.Display;
            values["نوبت"] = ApptText.Booking;
            values["ارائه_دهنده"] = b.ProviderName ?? "";
            values["روز"] = ApptTime.DayName(b.BookDate.DayOfWeek);
            values["تاریخ"] = clsInstallment.Date(b.BookDate);
            values["ساعت"] = ApptTime.Text(b.StartMin);
            // The number is first turned into text with the invariant culture, so the machine's
            // culture never changes what reaches clsDigits.Convert.
            values["شماره"] = clsDigits.Convert(b.BookingNumber.ToString(CultureInfo.InvariantCulture));
            // Parentheses are added only when a service exists. For example " Haircut " becomes
            // "(Haircut)", while a blank service expands to nothing.
            values["خدمت"] = string.IsNullOrWhiteSpace(b.Service) ? "" : "(" + b.Service.Trim() + ")";
            // The value carries its own newline and label, so a template puts {علت} straight after
            // the text; an empty reason adds no line.
            values["علت"] = string.IsNullOrWhiteSpace(reason) ? "" : "\nعلت: " + reason.Trim();
            if (previous != null)
            {
                values["قبلی_روز"] = ApptTime.DayName(previous.BookDate.DayOfWeek);
                values["قبلی_تاریخ"] = clsInstallment.Date(previous.BookDate);
                values["قبلی_ساعت"] = ApptTime.Text(previous.StartMin);
            }
            else
            {
                // The previous-slot keys are always present, empty when there is no previous
                // booking, so every template sees the same key set.
                values["قبلی_روز"] = values["قبلی_تاریخ"] = values["قبلی_ساعت"] = "";
            }
            return values;
        }

        /// <summary>
        /// Shorthand for Values followed by clsMessenger.Expand, used by every template-based
        /// message in this class.
        /// </summary>
        public static string Text(string template, ApptBooking b, ApptBooking previous, string reason)
        {
            return clsMessenger.Expand(template, Values(b, previous, reason));
        }

        /// <summary>
        /// Reads ApptSettings.Current once and hands that same snapshot back through out. The
        /// global NotifyEnabled switch is checked before the rule, so handlers that test their own
        /// flags afterwards pass x =&gt; true.
        /// </summary>
        private static bool Allowed(Func<ApptSettings, bool> rule, out ApptSettings s)
        {
            s = ApptSettings.Current;
            return s.NotifyEnabled && rule(s);
        }

        //تأیید ثبت نوبت (و خبر به ارائه‌دهنده)
        public static void OnBooked(ApptBooking b)
        {
            ApptSettings s;
            // Only the master switch is checked here; the confirmation and the provider message
            // each test their own flag, so a provider can be told even when SendConfirm is off.
            if (!Allowed(x => true, out s)) return;
            if (s.SendConfirm)
            {
                Send(s, ApptNotifyKind.Confirm, Text(s.TextConfirm, b, null, null),
                    b.PhoneToUse, b.CustomerID, b.BookingID, 0);
            }
            // Provider messages pass customerId 0, so the event row is linked to the booking but
            // not to the client.
            if (s.NotifyProvider && !string.IsNullOrWhiteSpace(b.ProviderMobile))
            {
                Send(s, ApptNotifyKind.ProviderNew, Text(s.TextProvider, b, null, null),
                    b.ProviderMobile, 0, b.BookingID, 0);
            }
        }

        //لغو نوبت (byProvider با متن و خبر جداگانه)
        public static void OnCancelled(ApptBooking b, bool byProvider, string reason)
        {
            ApptSettings s;
            // SendCancel gates both the client message and the provider message below.
            if (!Allowed(x => x.SendCancel, out s)) return;
            Send(s, byProvider ? ApptNotifyKind.CancelByProvider : ApptNotifyKind.CancelByClient,
                Text(byProvider ? s.TextCancelProvider : s.TextCancelClient, b, null, reason),
                b.PhoneToUse, b.CustomerID, b.BookingID, 0);
            // The provider hears only about client cancellations, and this text is built inline
            // rather than from a template.
            if (!byProvider && s.NotifyProvider && !string.IsNullOrWhiteSpace(b.ProviderMobile))
            {
                Send(s, ApptNotifyKind.ProviderCancel,
                    ApptText.Booking + " لغو شد: " + b.Display + " - " + ApptTime.DayName(b.BookDate.DayOfWeek) + " " +
                    clsInstallment.Date(b.BookDate) + " ساعت " + ApptTime.Text(b.StartMin),
                    b.ProviderMobile, 0, b.BookingID, 0);
            }
        }

        //جابه‌جایی نوبت
        public static void OnMoved(ApptBooking old, ApptBooking now, bool byProvider, string reason)
        {
            ApptSettings s;
            if (!Allowed(x => x.SendMove, out s)) return;
            // The new booking fills the main keys and the old one fills the {قبلی_...} keys, so
            // the template can show both slots.
            Send(s, ApptNotifyKind.Move, Text(s.TextMove, now, old, reason), now.PhoneToUse, now.CustomerID, now.BookingID, 0);
            // Unlike cancellation, the provider is told about every move, whoever made it.
            if (s.NotifyProvider && !string.IsNullOrWhiteSpace(now.ProviderMobile))
            {
                Send(s, ApptNotifyKind.ProviderMove, ApptText.Booking + " جابه‌جا شد: " + now.Display +
                    " از " + clsInstallment.Date(old.BookDate) + " " + ApptTime.Text(old.StartMin) +
                    " به " + ApptTime.DayName(now.BookDate.DayOfWeek) + " " + clsInstallment.Date(now.BookDate) + " " + ApptTime.Text(now.StartMin),
                    now.ProviderMobile, 0, now.BookingID, 0);
            }
        }

        //ثبت شدن نوبت جایگزین از لیست انتظار
        public static void OnReplaced(ApptBooking b)
        {
            ApptSettings s;
            // Uses the same SendConfirm flag as a normal booking confirmation.
            if (!Allowed(x => x.SendConfirm, out s)) return;
            Send(s, ApptNotifyKind.Replaced, Text(s.TextReplaced, b, null, null),
                b.PhoneToUse, b.CustomerID, b.BookingID, 0);
            if (s.NotifyProvider && !string.IsNullOrWhiteSpace(b.ProviderMobile))
            {
                Send(s, ApptNotifyKind.ProviderNew, Text(s.TextProvider, b, null, null),
                    b.ProviderMobile, 0, b.BookingID, 0);
            }
        }

        //پیام پیشنهاد خالی شدن به نفر اول لیست انتظار
        public static bool OnOffer(ApptWait w, ApptBooking freed)
        {
            ApptSettings s;
            if (!Allowed(x => true, out s)) return false;
            // Builds a temporary booking from the waiting person's name and the freed slot, so the
            // usual template keys work. BookingID is 0, so the event row is linked only through
            // WaitID, and {شماره} expands from 0.
            ApptBooking stub = new ApptBooking
            {
                BookingID = 0,
                BookingNumber = 0,
                PersonName = w.Display,
                ProviderName = freed.ProviderName,
                BookDate = freed.BookDate,
                StartMin = freed.StartMin,
                EndMin = freed.EndMin
            };
            // Returns true only if at least one channel queued the message; no handoff can happen
            // here because allowHandoff keeps its default of false.
            return Send(s, ApptNotifyKind.WaitOffer, Text(s.TextOffer, stub, null, null), w.PhoneToUse, w.CustomerID, 0, w.WaitID).Queued > 0;
        }

        //ارسال دستی به مراجع (متن خالی = متن یادآوری)
        public static Result SendManual(ApptBooking b, string text, bool allowHandoff)
        {
            // Allowed is not called, so manual sends work even while NotifyEnabled is off.
            ApptSettings s = ApptSettings.Current;
            if (string.IsNullOrWhiteSpace(text)) text = Text(s.TextReminder, b, null, null);
            return Send(s, ApptNotifyKind.Manual, text, b.PhoneToUse, b.CustomerID, b.BookingID, 0, allowHandoff);
        }

        /// <summary>
        /// Queued counts channels that took the message, Problem holds the handoff result or the
        /// reason nothing was sent, and Channels lists display names for the UI.
        /// </summary>
        public sealed class Result
        {
            public int Queued;
            public string Problem;
            public List<string> Channels = new List<string>();
        }

        /// <summary>
        /// ارسال یک پیام به همه کانال‌های فعال و مجازِ تنظیم‌شده برای یک نفر (مراجع یا ارائه‌دهنده)؛
        /// کانال پیام‌رسان فقط وقتی که ربات بله یا تلگرام در دسترس است و مراجع در همان پیام‌رسان
        /// حساب پیوست‌شده دارد (همان روش قسط: بدون حساب، خودکار به پیامک می‌افتد).
        /// اگر هیچ‌کدام نشود و handoff روشن باشد، پیام‌رسان را با متن آماده باز می‌کند.
        /// </summary>
        public static Result Send(ApptSettings s, ApptNotifyKind kind, string text, string phone, long customerId, long bookingId, long waitId, bool allowHandoff = false)
        {
            var result = new Result();
            // The phone field may hold several numbers. It is split on comma, Persian comma,
            // semicolon, dash, slash and space, and the first part whose international form is 12
            // characters starting with 989 is chosen; mobile is then narrowed to that part.
            string mobile = (phone ?? "").Trim();
            string iran = null;
            foreach (string part in mobile.Split(new[] { ',', '،', ';', '-', '/', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string iran2 = clsMessenger.InternationalPhone(part);
                // If no part qualifies, iran stays null and mobile keeps the whole trimmed string,
                // which the SMS check below still tries to normalize.
                if (iran2 != null && iran2.StartsWith("989") && iran2.Length == 12) { iran = iran2; mobile = part; break; }
            }

            MessengerSettings ms = null;
            // A failure to load messenger settings is logged and treated as having no messenger
            // channels, so SMS can still be used.
            try { ms = clsMessenger.Load(); } catch (Exception ex) { clsErrorLog.Write(ex, "تنظیمات پیام‌رسان برای نوبت‌دهی"); }
            var channels = new List<InstallmentChannel>();
            // Messenger channels need a qualifying mobile. Bale and Telegram also need a
            // configured bot and a chat id already known for that number, while WhatsApp needs
            // only a template.
            if (ms != null && iran != null)
            {
                if (s.NotifyBale && ms.HasBot(MessengerChannel.Bale) && clsMessengerOutbox.ChatId(MessengerChannel.Bale, iran) != null) channels.Add(InstallmentChannel.Bale);
                if (s.NotifyTelegram && ms.HasBot(MessengerChannel.Telegram) && clsMessengerOutbox.ChatId(MessengerChannel.Telegram, iran) != null) channels.Add(InstallmentChannel.Telegram);
                if (s.NotifyWhatsApp && ms.WhatsAppTemplate != null) channels.Add(InstallmentChannel.WhatsApp);
            }
            if (s.NotifySms)
            {
                TblSmsSetting sms = null;
                // Any error reading SMS settings is swallowed and simply leaves SMS unavailable.
                try { sms = Db.Read<TblSmsSetting>(db => db.TblSmsSettings.FirstOrDefault()); } catch (Exception) { }
                // SMS needs complete settings (MissingSettings returns null) and a non-empty
                // normalized number.
                if (sms != null && clsSms.MissingSettings(sms) == null && clsSms.NormalizeMobile(mobile).Length > 0)
                    channels.Add(InstallmentChannel.Sms);
            }
            // The order of the adds is the priority order: Bale, Telegram, WhatsApp, then SMS.
            // Without NotifyAllChannels only the first is kept; for example, with Telegram and SMS
            // both available only Telegram is used.
            if (!s.NotifyAllChannels && channels.Count > 1) channels = channels.Take(1).ToList();

            foreach (InstallmentChannel ch in channels)
            {
                try
                {
                    long refId;
                    // For SMS the reference is the message-detail id; for messengers it is the
                    // first outbox id returned, or 0 if none came back. History joins on this id.
                    if (ch == InstallmentChannel.Sms) refId = QueueSms(mobile, text, bookingId);
                    else
                    {
                        var ids = clsMessengerOutbox.Enqueue(new clsMessengerOutbox.Job
                        {
                            Channel = (MessengerChannel)ch, Phone = iran, Text = text,
                            Title = ApptText.Booking + " - " + KindName((byte)kind), CustomerId = customerId
                        });
                        refId = ids.Count > 0 ? ids[0] : 0;
                    }
                    // SMS rows store the normalized number, while messenger rows store the
                    // international form.
                    Log(bookingId, waitId, customerId, kind, ch, ch == InstallmentChannel.Sms ? clsSms.NormalizeMobile(mobile) : iran, text, StateQueued, null, refId);
                    result.Queued++;
                    result.Channels.Add(ChannelName((byte)ch));
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "ارسال پیام نوبت " + ChannelName((byte)ch));
                    Log(bookingId, waitId, customerId, kind, ch, iran ?? mobile, text, StateFailed, ex.Message, 0);
                }
            }
            if (result.Queued == 0)
            {
                // Handoff needs a caller that asked for it and a qualifying mobile. It opens
                // WhatsApp with the text, keeps what Handoff returns in Problem, logs the row as
                // Sent because there is no queue to track, and returns at once.
                if (allowHandoff && iran != null)
                {
                    try
                    {
                        result.Problem = clsMessengerDocuments.Handoff(MessengerChannel.WhatsApp, iran, text, new List<MessengerFile>());
                        Log(bookingId, waitId, customerId, kind, InstallmentChannel.Handoff, iran, text, StateSent, null, 0);
                        result.Channels.Add("واتس‌اپ (دستی)");
                        return result;
                    }
                    catch (Exception ex) { clsErrorLog.Write(ex, "باز کردن واتس‌اپ برای پیام نوبت"); }
                }
                // "Number not registered" is chosen only when neither an international form nor a
                // normalized SMS number exists; otherwise the reason is that no channel was ready.
                result.Problem = iran == null && clsSms.NormalizeMobile(mobile).Length == 0
                    ? "شماره موبایل ثبت نشده است."
                    : "هیچ کانال ارسالی در دسترس نیست (پیامک تنظیم نشده یا ربات بله/تلگرام توسط مخاطب شروع نشده است).";
                // The no-channel row is stored under the SMS channel code with the best number
                // available.
                Log(bookingId, waitId, customerId, kind, InstallmentChannel.Sms, iran ?? mobile, text, StateNoChannel, result.Problem, 0);
            }
            return result;
        }

        //صف ارسال پیامک مخاطبان نوبت‌دهی (جدول‌های پیام، با نوع ارسال ۱۲) و درخواست فوری ارسال
        private static long QueueSms(string mobile, string text, long bookingId)
        {
            long detailId;
            // Suppresses any ambient transaction, so these message rows commit on their own
            // whatever the caller's transaction does.
            using (var scope = new TransactionScope(TransactionScopeOption.Suppress))
            using (var db = Db.NewContext())
            {
                var msg = new TblMessageManagment
                {
                    MessageDateTime = DateTime.Now, MessageType = 9,
                    MessageSendFromDateTime = DateTime.Now, MessageSendToDateTime = DateTime.Now.AddDays(2),
                    SendTypeID = 12, UserID = clsPublic.shortUserID, Recycle = 1,
                    RefrenceID = 2, DocumentID = 0, Description = ApptText.Booking + (bookingId > 0 ? " " + bookingId : "")
                };
                db.TblMessageManagments.InsertOnSubmit(msg);
                // The header is saved first so its generated MessageID can be stored on the detail
                // row.
                db.SubmitChanges();
                var det = new TblMessageDetail { Message = text, MessageID = msg.MessageID, Number = clsSms.NormalizeMobile(mobile) };
                db.TblMessageDetails.InsertOnSubmit(det);
                db.SubmitChanges();
                detailId = det.MessageDetailsID;
            }
            // The outbox is asked to send only after the rows are committed and the context is
            // disposed, so it looks up a detail id that already exists.
            clsSmsOutbox.Enqueue(detailId, false);
            return detailId;
        }

        //ثبت سابقه ارسال
        private static void Log(long bookingId, long waitId, long customerId, ApptNotifyKind kind, InstallmentChannel channel, string phone, string text, byte state, string error, long refId)
        {
            try
            {
                // Phone is cut to 20 characters and error to 400; an empty error becomes NULL
                // through NULLIF, which lets History fall back to the outbox's own error.
                ApptDb.Exec(
                    "INSERT INTO dbo.TblApptEvent (BookingID, WaitID, CustomerID, Kind, Channel, Phone, Body, State, Error, RefID, UserID) " +
                    "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, NULLIF(@p8, N''), @p9, @p10)",
                    bookingId, waitId, customerId, (byte)kind, (byte)channel, phone == null ? "" : phone.Substring(0, Math.Min(phone.Length, 20)), text ?? "", state, error == null ? "" : error.Substring(0, Math.Min(error.Length, 400)), refId, clsPublic.shortUserID);
            }
            catch (Exception ex)
            {
                // Logging errors are only written to the error log, so a failed history row never
                // undoes or stops a send.
                clsErrorLog.Write(ex, "ثبت سابقه پیام نوبت");
            }
        }

        //سابقه پیام‌های نوبت در بازه (برای تقویم روی رویداد نوبت و گزارش)
        public static List<ApptEventRow> History(DateTime from, DateTime to, long bookingId)
        {
            try
            {
                // Makes sure the outbox tables the query reads from exist; any failure is ignored
                // and the query still runs.
                clsMessengerOutbox.EnsureSchema();
                clsSmsOutbox.EnsureSchema();
            }
            catch (Exception) { }
            // Queued rows with channel code 0 take their state from the SMS detail, and codes 1 to
            // 3 from the messenger outbox. Outbox state 2 means sent, 3 or 4 mean failed, and
            // anything else or a missing row stays queued. The range runs from the start of from
            // to the start of the day after to, so the last day is included, and bookingId 0 means
            // all bookings.
            return ApptDb.Query<ApptEventRow>(
                "SELECT e.EventID, e.BookingID, e.WaitID, e.CustomerID, e.Kind, e.Channel, e.Phone, e.Body, " +
                //وضعیت و خطای واقعی ارسال از صف پیامک یا صف پیام‌رسان
                "CAST(CASE WHEN e.State = 1 AND e.Channel = 0 THEN ISNULL((SELECT CASE d.SendState WHEN 2 THEN 2 WHEN 3 THEN 3 WHEN 4 THEN 3 ELSE 1 END " +
                "FROM dbo.TblMessageDetails d WHERE d.MessageDetailsID = e.RefID), 1) " +
                "WHEN e.State = 1 AND e.Channel IN (1, 2, 3) THEN ISNULL((SELECT CASE o.State WHEN 2 THEN 2 WHEN 3 THEN 3 WHEN 4 THEN 3 ELSE 1 END " +
                "FROM dbo.TblMessengerOutbox o WHERE o.OutboxID = e.RefID), 1) " +
                "ELSE e.State END AS tinyint) AS State, " +
                "ISNULL(e.Error, CASE WHEN e.Channel = 0 THEN (SELECT d.SendError FROM dbo.TblMessageDetails d WHERE d.MessageDetailsID = e.RefID) " +
                "WHEN e.Channel IN (1, 2, 3) THEN (SELECT o.SendError FROM dbo.TblMessengerOutbox o WHERE o.OutboxID = e.RefID) END) AS Error, " +
                "e.CreatedAt, ISNULL(b.BookingNumber, 0) AS BookingNumber, " +
                "ISNULL(NULLIF(c.CustomerName, N''), ISNULL(NULLIF(b.PersonName, N''), ISNULL(w.PersonName, N''))) AS Display " +
                "FROM dbo.TblApptEvent e " +
                "LEFT JOIN dbo.TblApptBooking b ON b.BookingID = e.BookingID AND e.BookingID > 0 " +
                "LEFT JOIN dbo.TblApptWait w ON w.WaitID = e.WaitID AND e.WaitID > 0 " +
                "LEFT JOIN dbo.TblCustomer c ON c.CustomerID = e.CustomerID AND e.CustomerID > 0 " +
                "WHERE e.CreatedAt >= @p0 AND e.CreatedAt < @p1 AND (@p2 = 0 OR e.BookingID = @p2) " +
                "ORDER BY e.EventID DESC",
                from.Date, to.Date.AddDays(1), bookingId);
        }

        /// <summary>
        /// Created once by Start and never replaced.
        /// </summary>
        private static Timer timer;
        /// <summary>
        /// Set to 1 while a tick runs; read and written only with Interlocked.
        /// </summary>
        private static int running;

        /// <summary>
        /// شروع تایمر در پس‌زمینه: هر چند دقیقه یادآوری نوبت‌های نزدیک و از ساعت تنظیم‌شده
        /// برنامهٔ امروز به ارائه‌دهندگان (همان روش زمان‌بند قسط).
        /// </summary>
        public static void Start()
        {
            // A call after the first returns without creating a second timer.
            if (timer != null) return;
            // The first tick comes one minute after Start, then one every three minutes.
            timer = new Timer(_ => Tick(), null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(3));
        }

        private static void Tick()
        {
            // Timer callbacks can overlap on the thread pool, so a tick that finds another still
            // running just returns; the finally block resets the flag.
            if (Interlocked.CompareExchange(ref running, 1, 0) != 0) return;
            try
            {
                if (string.IsNullOrEmpty(clsPublic.strConnectionString) || !clsOption.ApptEnabled) return;
                // Settings are loaded fresh on each tick, whereas the event handlers use
                // ApptSettings.Current.
                ApptSettings s = ApptSettings.Load();
                if (!s.NotifyEnabled) return;
                if (s.SendReminder) RunReminders(s, DateTime.Now);
                //برنامهٔ روز ارائه‌دهنده از همین ساعت به بعد، یک بار در روز
                if (s.ProviderAgenda && DateTime.Now.Hour >= s.AgendaHour) RunAgenda(s, DateTime.Today);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "یادآوری خودکار نوبت‌ها");
            }
            finally
            {
                Interlocked.Exchange(ref running, 0);
            }
        }

        //آیا الان در بازهٔ سکوت هستیم (در آن بازه یادآوری ارسال نمی‌شود)
        public static bool InQuiet(ApptSettings s, DateTime now)
        {
            // Equal bounds turn the quiet period off. With bounds 22 and 7 the window wraps
            // midnight: hour 23 and hour 6 are quiet, hour 12 is not.
            if (s.QuietFrom == s.QuietTo) return false;
            int h = now.Hour;
            return s.QuietFrom < s.QuietTo ? h >= s.QuietFrom && h < s.QuietTo : h >= s.QuietFrom || h < s.QuietTo;
        }

        //نوبت‌هایی که الان وقت یادآوری‌شان است (RemindMask بیتی): هر نوبت با پیش‌یادآوری
        //بازهٔ جاری؛ اگر نوبت پس از زمان این یادآوری ثبت شده باشد فقط علامت می‌خورد و ارسال نمی‌شود.
        //آیتم: نوبت و شمارهٔ پیش‌یادآوری؛ اگر منفی باشد = فقط علامت و شماره = -مقدار-1
        public static List<KeyValuePair<ApptBooking, int>> DueReminders(ApptSettings s, DateTime now)
        {
            // Each list entry is a lead time in hours, and its index is the bit number in
            // RemindMask.
            var list = s.RemindList();
            var result = new List<KeyValuePair<ApptBooking, int>>();
            if (list.Count == 0) return result;
            // The search runs over whole days from today to the horizon day, so bookings already
            // past or still too far away are dropped below.
            DateTime horizon = now.AddHours(list.Max());
            foreach (ApptBooking b in clsAppt.Search(now.Date, horizon.Date, 0, new[] { (byte)ApptStatus.Reserved }, null, 0, 0, 0))
            {
                DateTime start = b.Start;
                if (start <= now) continue;
                double hours = (start - now).TotalHours;
                int idx = -1;
                // Scans from the last entry back and takes the first lead that covers the
                // remaining time. For a list [24, 2], 1.5 hours left gives index 1, 10 hours gives
                // index 0, and 30 hours gives no match.
                for (int i = list.Count - 1; i >= 0; i--) if (hours <= list[i]) { idx = i; break; }
                if (idx < 0) continue;
                int bit = 1 << idx;
                // A level already marked is skipped, so each level fires at most once per booking.
                if ((b.RemindMask & bit) != 0) continue;
                // -(idx + 1) keeps index 0 apart from its mark-only form: level 0 becomes -1 and
                // level 1 becomes -2.
                if (b.CreatedAt >= start.AddHours(-list[idx])) result.Add(new KeyValuePair<ApptBooking, int>(b, -(idx + 1)));
                else result.Add(new KeyValuePair<ApptBooking, int>(b, idx));
            }
            return result;
        }

        //ارسال یادآوری‌های نوبت‌های در پیش بر اساس زمان دلخواه (برای تست یا اجرای دستی)؛ تعداد ارسال واقعی برمی‌گردد
        public static int RunReminders(ApptSettings s, DateTime now)
        {
            if (InQuiet(s, now)) return 0;   //در بازهٔ سکوت ارسال نمی‌شود؛ اجرای بعدی بیرون از بازه همان یادآوری را می‌فرستد
            int sent = 0;
            foreach (KeyValuePair<ApptBooking, int> due in DueReminders(s, now))
            {
                ApptBooking b = due.Key;
                bool postpone = due.Value < 0;
                int level = postpone ? -due.Value - 1 : due.Value;
                // Marks this level and every lower index; level 1 gives 0b11 = 3, so level 0 is
                // never sent afterwards.
                int newMask = (1 << (level + 1)) - 1;   //این بار و همهٔ پیش‌یادآوری‌های قبلی ثبت می‌شوند
                //ثبت بیت پیش از ارسال در همان عملیات اتمیک؛ اگر همزمان ارسال شود بازنده ارسال نمی‌کند
                if (ApptDb.Exec("UPDATE dbo.TblApptBooking SET RemindMask = RemindMask | @p1 WHERE BookingID = @p0 AND Status = 1 AND (RemindMask & @p2) = 0",
                    b.BookingID, newMask, 1 << level) != 1) continue;
                // The update also requires Status = 1, so a booking whose status changed since the
                // search gets no row updated and no reminder.
                if (postpone) continue;   //نوبت پس از زمان این یادآوری ثبت شده؛ فقط علامت می‌خورد
                if (Send(s, ApptNotifyKind.Reminder, Text(s.TextReminder, b, null, null),
                         b.PhoneToUse, b.CustomerID, b.BookingID, 0).Queued > 0) sent++;
            }
            return sent;
        }

        //ارسال خودکار برنامهٔ روز ارائه‌دهندگان، یک بار در روز با ثبت در جدول اجراها
        public static int RunAgenda(ApptSettings s, DateTime today)
        {
            // The run row is inserted only if none exists for this date with Kind 1; UPDLOCK and
            // HOLDLOCK stop two machines from both inserting. The day is marked before any agenda
            // is sent.
            if (ApptDb.Exec("INSERT INTO dbo.TblApptRun (RunDate, Kind, Machine) " +
                    "SELECT @p0, 1, @p1 WHERE NOT EXISTS (SELECT 1 FROM dbo.TblApptRun WITH (UPDLOCK, HOLDLOCK) WHERE RunDate = @p0 AND Kind = 1)",
                    today, Environment.MachineName) != 1) return 0;   //این روز قبلاً ارسال شده
            return SendAgendas(s, today);
        }

        //برنامهٔ یک روز برای هر ارائه‌دهنده که موبایل دارد
        public static int SendAgendas(ApptSettings s, DateTime day)
        {
            int sent = 0;
            // The day's Reserved and Visited bookings are grouped by provider, and the mobile is
            // taken from the first booking in each group.
            foreach (var g in clsAppt.Search(day, day, 0, new[] { (byte)ApptStatus.Reserved, (byte)ApptStatus.Visited }, null, 0, 0, 0).GroupBy(b => b.ProviderID))
            {
                ApptBooking b0 = g.First();
                if (string.IsNullOrWhiteSpace(b0.ProviderMobile)) continue;
                var list = new StringBuilder();
                // At most 25 lines are listed in order of start time, while {تعداد} counts the
                // whole group; 30 bookings give 25 lines and a count of 30.
                foreach (ApptBooking b in g.OrderBy(x => x.StartMin).Take(25))
                {
                    list.AppendLine(ApptTime.Text(b.StartMin) + "  " + b.Display + (string.IsNullOrWhiteSpace(b.Service) ? "" : " (" + b.Service.Trim() + ")"));
                }
                Dictionary<string, string> values = clsMessenger.CommonValues();
                values["نوبت"] = ApptText.Booking;
                values["تاریخ"] = ApptTime.DayName(day.DayOfWeek) + " " + clsInstallment.Date(day);
                values["تعداد"] = clsDigits.Convert(g.Count().ToString(CultureInfo.InvariantCulture));
                values["فهرست"] = list.ToString().TrimEnd();
                // Agenda rows are logged with customer, booking and wait ids all 0.
                if (Send(s, ApptNotifyKind.ProviderAgenda, clsMessenger.Expand(s.TextAgenda, values),
                         b0.ProviderMobile, 0, 0, 0).Queued > 0) sent++;
            }
            return sent;
        }
    }
}
