/*
 * Sends installment reminders and receipts. A background timer claims each day with a database row
 * so only one process does the daily run. That run loads all plans, uses the stored send log to
 * decide which unpaid installments need a before, due-day or overdue message, and queues each
 * message to Bale, Telegram, WhatsApp or SMS. Every attempt, including failures and missing
 * channels, is written to TblInstallmentNotify. That table is read back both to prevent repeat
 * sends and to build the history list with live channel states.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BellaVan.Core;

namespace BellaVan.Classes
{
    /// <summary>
    /// One row of the History query; ExecuteQuery maps columns to these properties by name, so each
    /// property must match a column alias in that SQL.
    /// </summary>
    public sealed class InstallmentNotifyRow
    {
        public long   NotifyID { get; set; }
        public long   InstallmentID { get; set; }
        public long   PlanID { get; set; }
        public long   CustomerID { get; set; }
        public string CustomerName { get; set; }
        public byte   Kind { get; set; }
        public byte   Channel { get; set; }
        public string Phone { get; set; }
        public string Body { get; set; }
        public byte   State { get; set; }
        public string Error { get; set; }
        public DateTime CreatedAt { get; set; }
        public int    RowNo { get; set; }
        public long   PlanNumber { get; set; }
    }

    internal static class clsInstallmentNotify
    {
        /// <summary>
        /// Codes stored in the State column. Sent counts only 1 and 2 as already done, and History
        /// converts outbox states into these same codes.
        /// </summary>
        public const byte StateQueued = 1, StateSent = 2, StateFailed = 3, StateNoChannel = 4;

        /// <summary>
        /// Unknown codes give an empty string, and so do the other two name helpers below.
        /// </summary>
        public static string KindName(byte kind)
        {
            switch ((InstallmentNotifyKind)kind)
            {
                case InstallmentNotifyKind.Before: return "یادآوری قبل از سررسید";
                case InstallmentNotifyKind.DueDay: return "روز سررسید";
                case InstallmentNotifyKind.Overdue: return "قسط معوق";
                case InstallmentNotifyKind.Manual: return "ارسال دستی";
                case InstallmentNotifyKind.Receipt: return "رسید دریافت";
                case InstallmentNotifyKind.Plan: return "خلاصه پرونده";
                default: return "";
            }
        }

        public static string ChannelName(byte channel)
        {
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

        public static string StateName(byte state)
        {
            switch (state)
            {
                case StateQueued:    return "در صف ارسال";
                case StateSent:      return "ارسال شد";
                case StateFailed:    return "ارسال نشد";
                case StateNoChannel: return "کانال در دسترس نبود";
                default:             return "";
            }
        }

        /// <summary>
        /// Holding the timer in a static field keeps it alive and makes a second Start call return
        /// early. The first tick comes after 2 minutes, then every 10 minutes.
        /// </summary>
        static Timer timer;

        /// <summary>یک زمانسنج ۱۰ دقیقه‌ای تا ساعت تنظیم شده، یک بار در روز کار می‌کند.</summary>
        public static void Start()
        {
            if (timer != null) return;
            timer = new Timer(_ => Tick(), null, TimeSpan.FromMinutes(2), TimeSpan.FromMinutes(10));
        }

        /// <summary>
        /// 0 means idle and 1 means a tick is in progress; it is changed only through Interlocked.
        /// </summary>
        static int running;

        static void Tick()
        {
            // If the previous tick is still working, for example a long daily run, this tick
            // leaves at once.
            if (Interlocked.CompareExchange(ref running, 1, 0) != 0) return;
            try
            {
                if (string.IsNullOrEmpty(clsPublic.strConnectionString)) return;
                var s = clsInstallment.LoadSettings();
                // With SendHour 9, a tick at 8:50 returns and the 9:00 tick goes on; a disabled
                // setting stops everything before the day is claimed.
                if (!s.NotifyEnabled || DateTime.Now.Hour < s.SendHour) return;
                var today = DateTime.Today;
                // Claiming comes after the hour check, so the day is used up only by a tick that
                // is actually going to send. Every later tick that day gets false here.
                if (!ClaimDay(today)) return;
                RunDaily(s, today);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "یادآوری خودکار اقساط");
            }
            finally
            {
                // The flag is cleared in finally, so an exception cannot leave later ticks blocked
                // forever.
                Interlocked.Exchange(ref running, 0);
            }
        }

        /// <summary>ثبت قفل روز در بانک اطلاعاتی؛ فقط پروسه اول آن روز را برنده می‌کند</summary>
        static bool ClaimDay(DateTime today)
        {
            // The insert happens only if no row exists for the date, and UPDLOCK/HOLDLOCK make
            // concurrent claims for the same date wait for each other. ExecuteCommand returns 1
            // for the single winner and 0 for everyone else.
            clsInstallment.EnsureSchema();
            return Db.Read(db => db.ExecuteCommand(
                "INSERT INTO dbo.TblInstallmentNotifyRun (RunDate, Machine) "
                + "SELECT {0}, {1} WHERE NOT EXISTS (SELECT 1 FROM dbo.TblInstallmentNotifyRun WITH (UPDLOCK, HOLDLOCK) WHERE RunDate = {0})",
                today.Date, Environment.MachineName)) == 1;
        }

        /// <summary>اقساطی که برای ارسال خودکار امروز مناسبند</summary>
        public static List<Due> DueToday(InstallmentSettings s, DateTime today, List<InstallmentPlanInfo> plans)
        {
            var due = new List<Due>();
            // Send history for every unpaid installment of notify-enabled plans is fetched in one
            // go, so the loop below needs no further queries.
            var sent = Sent(plans.Where(p => p.Notify).SelectMany(p => p.Rows).Where(r => !r.IsPaid).Select(r => r.InstallmentID).ToList());

            foreach (var plan in plans.Where(p => p.Notify && !p.Settled))
            {
                foreach (var row in plan.Rows.Where(r => !r.IsPaid))
                {
                    List<SentRow> done;
                    if (!sent.TryGetValue(row.InstallmentID, out done)) done = new List<SentRow>();
                    // Days until the due date: positive before it, 0 on it, negative after it. For
                    // example, due on the 5th and today the 2nd gives 3.
                    var late = (int)(row.DueDate.Date - today.Date).TotalDays;

                    // یادآوری قبل از سررسید
                    if (late > 0 && s.DaysBefore > 0 && late <= s.DaysBefore
                        && !done.Any(h => h.Kind == (byte)InstallmentNotifyKind.Before))
                    {
                        due.Add(new Due { Row = row, Kind = InstallmentNotifyKind.Before });
                        continue;
                    }
                    // روز سررسید
                    if (late == 0 && s.OnDueDay
                        && !done.Any(h => h.Kind == (byte)InstallmentNotifyKind.DueDay))
                    {
                        due.Add(new Due { Row = row, Kind = InstallmentNotifyKind.DueDay });
                        continue;
                    }
                    // قسط معوق
                    if (late < 0 && s.NotifyOverdue && s.OverdueMax > 0)
                    {
                        var od = done.Where(h => h.Kind == (byte)InstallmentNotifyKind.Overdue).ToList();
                        var last = od.Count == 0 ? (DateTime?)null : od.Max(h => h.SentDate);
                        if (od.Select(h => h.SentDate).Distinct().Count() < s.OverdueMax
                            && (last == null || (today.Date - last.Value.Date).TotalDays >= s.OverdueEvery))
                            due.Add(new Due { Row = row, Kind = InstallmentNotifyKind.Overdue });
                    }
                }
            }
            return due;
        }

        /// <summary>تاریخ‌های ارسال هر قسط</summary>
        static Dictionary<long, List<SentRow>> Sent(List<long> ids)
        {
            // An empty list returns an empty map without querying.
            var res = new Dictionary<long, List<SentRow>>();
            if (ids.Count == 0) return res;
            for (int i = 0; i < ids.Count; i += 1000)
            {
                // IDs are sent in chunks of 1000 as an inline list of invariant-formatted numbers;
                // 2500 IDs give three queries of 1000, 1000 and 500.
                var list = string.Join(",", ids.Skip(i).Take(1000).Select(x => x.ToString(CultureInfo.InvariantCulture)));
                // Only queued and sent entries (states 1 and 2) count, so failed or no-channel
                // attempts are offered again on the next run. SentDate is cast so it maps to
                // DateTime.
                foreach (var r in Db.Read(db => db.ExecuteQuery<SentRow>(
                    "SELECT InstallmentID, Kind, CAST(SentDate AS datetime) AS SentDate FROM dbo.TblInstallmentNotify WHERE State IN (1, 2) AND InstallmentID IN (" + list + ")").ToList()))
                {
                    List<SentRow> l;
                    if (!res.TryGetValue(r.InstallmentID, out l)) res[r.InstallmentID] = l = new List<SentRow>();
                    l.Add(r);
                }
            }
            return res;
        }

        /// <summary>ارسال یادآوری‌های امروز، برای همه پرونده‌های روشن</summary>
        public static int RunDaily(InstallmentSettings s, DateTime today)
        {
            // Handoff is disabled here, so the automatic run never opens a messenger window.
            var plans = clsInstallment.LoadAll();
            int count = 0;
            foreach (var d in DueToday(s, today, plans))
            {
                // The count is of installments with at least one queued channel, not of messages.
                if (Send(s, d.Row.Plan, d.Row, d.Kind, null, today, false).Queued > 0) count++;
            }
            return count;
        }

        /// <summary>
        /// Manual and any unlisted kind fall back to the before-due text.
        /// </summary>
        public static string Template(InstallmentSettings s, InstallmentNotifyKind kind)
        {
            switch (kind)
            {
                case InstallmentNotifyKind.Before: return s.TextBefore;
                case InstallmentNotifyKind.DueDay: return s.TextDue;
                case InstallmentNotifyKind.Overdue: return s.TextOverdue;
                case InstallmentNotifyKind.Receipt: return s.TextReceipt;
                case InstallmentNotifyKind.Plan: return s.TextPlan;
                default: return s.TextBefore;
            }
        }

        /// <summary>
        /// Here the row's own DaysLate decides: above 0 means overdue, 0 means due day, and
        /// anything else means before.
        /// </summary>
        public static InstallmentNotifyKind KindFor(InstallmentInfo row, DateTime today)
        {
            var late = row.DaysLate(today);
            return late > 0 ? InstallmentNotifyKind.Overdue : late == 0 ? InstallmentNotifyKind.DueDay : InstallmentNotifyKind.Before;
        }

        /// <summary>
        /// Builds the placeholder values for the templates, starting from the messenger's common
        /// values and adding or overwriting plan and installment keys.
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> Values(InstallmentPlanInfo plan,
            InstallmentInfo row, DateTime today, decimal received)
        {
            var v = clsMessenger.CommonValues();
            var unit = clsInstallment.UnitName;
            // A failed name lookup is ignored, and the name stored on the plan is used instead.
            var customer = ""; try { customer = clsMessengerDocuments.CustomerName(plan.CustomerID); } catch (Exception) { }
            v["نام"] = string.IsNullOrWhiteSpace(customer) ? (plan.CustomerName ?? "").Trim() : customer;
            v["فاکتور"] = clsDigits.Convert(plan.InvoiceNumber.ToString(CultureInfo.InvariantCulture));
            v["تعداد_اقساط"] = clsDigits.Convert(plan.InstallmentCount.ToString(CultureInfo.InvariantCulture));
            v["مانده_کل"] = clsInstallment.Money(plan.Remaining);
            v["جمع_اقساط"] = clsInstallment.Money(plan.TotalAmount);
            v["سررسید_اول"] = clsInstallment.Date(plan.FirstDue);
            // The quoted installment amount is the most frequent amount among the rows, with the
            // earliest group winning a tie. Amounts 1000, 1000, 1000, 1200 give 1000; a plan with
            // no rows gives 0.
            var first = plan.Rows.GroupBy(r => r.Amount).OrderByDescending(g => g.Count()).Select(g => g.First()).FirstOrDefault();
            v["مبلغ_قسط"] = clsInstallment.Money(first == null ? 0 : first.Amount);
            v["تاریخ"] = clsInstallment.Date(today);
            v["مبلغ_دریافتی"] = clsInstallment.Money(received);
            var n = plan.NextOpen;
            // The leading newline is part of the value, so when no open installment remains the
            // whole line simply vanishes from the text.
            v["قسط_بعدی"] = n == null ? "" : "\nقسط بعدی: " + clsInstallment.Money(n.Remaining) + " " + unit + " در " + clsInstallment.Date(n.DueDate);
            if (row != null)
            {
                v["شماره_قسط"] = clsDigits.Convert(row.RowNo.ToString(CultureInfo.InvariantCulture));
                // An installment with nothing left to pay shows its full amount instead of 0.
                v["مبلغ"] = clsInstallment.Money(row.Remaining > 0 ? row.Remaining : row.Amount);
                v["سررسید"] = clsInstallment.Date(row.DueDate);
                v["روز"] = clsInstallment.WeekDay(row.DueDate);
                // Days before the due date are clamped to 0 rather than shown as negative.
                v["روز_تاخیر"] = clsDigits.Convert(Math.Max(0, row.DaysLate(today)).ToString(CultureInfo.InvariantCulture));
                var fine = row.PenaltyOn(today);
                v["جریمه"] = fine > 0 ? "\nجریمه تأخیر تا امروز: " + clsInstallment.Money(fine) + " " + unit : "";
            }
            else
            {
                // Plan-level messages such as receipts have no row, so the row keys are set to
                // empty strings and still exist for expansion.
                foreach (var k in new[] { "شماره_قسط", "مبلغ", "سررسید", "روز", "روز_تاخیر", "جریمه" })
                    v[k] = "";
            }
            return v;
        }

        public static string Text(InstallmentSettings s, InstallmentNotifyKind kind, InstallmentPlanInfo plan,
            InstallmentInfo row, DateTime today, decimal received)
        {
            return clsMessenger.Expand(Template(s, kind), Values(plan, row, today, received));
        }

        public sealed class Due
        {
            public InstallmentInfo Row;
            public InstallmentNotifyKind Kind;
        }

        public sealed class SentRow
        {
            public long InstallmentID { get; set; }
            public byte Kind { get; set; }
            public DateTime SentDate { get; set; }
        }

        /// <summary>
        /// Queued counts channels that accepted the message, Problem holds the text shown to the
        /// user when nothing went out or when a handoff returns something, and Channels lists the
        /// display names used.
        /// </summary>
        public sealed class Result
        {
            public int Queued;
            public string Problem;
            public List<string> Channels = new List<string>();
        }

        public static Result Send(InstallmentSettings s, InstallmentPlanInfo plan, InstallmentInfo row,
            InstallmentNotifyKind kind, string text, DateTime today, bool allowHandoff, decimal received = 0)
        {
            var res = new Result();
            // An empty text means the message is built from the template for the kind.
            if (string.IsNullOrEmpty(text)) text = Text(s, kind, plan, row, today, received);

            var mob = (plan.CustomerMob ?? "").Trim();
            string intl = null;
            // The first part of the mobile field that converts to a 12-character international
            // number starting with 989 is used, and mob is narrowed to that part. If none matches,
            // intl stays null and mob keeps the whole field for the SMS check.
            foreach (var part in mob.Split(new[] { ',', '،', ';', '-', '/', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var hit = clsMessenger.InternationalPhone(part);
                if (hit == null || !hit.StartsWith("989") || hit.Length != 12) continue;
                intl = hit;
                mob = part;
                break;
            }

            MessengerSettings m = null;
            // A settings failure is logged and only disables the messenger channels; SMS can still
            // be used.
            try { m = clsMessenger.Load(); }
            catch (Exception ex) { clsErrorLog.Write(ex, "تنظیمات پیام‌رسان برای اقساط"); }

            var chans = new List<InstallmentChannel>();
            // Bale and Telegram need a configured bot and a known chat for this number; WhatsApp
            // needs a template. The order of adding (Bale, Telegram, WhatsApp, SMS) is the
            // priority used below.
            if (m != null && intl != null)
            {
                if (s.NotifyBale && m.HasBot(MessengerChannel.Bale)
                    && clsMessengerOutbox.ChatId(MessengerChannel.Bale, intl) != null) chans.Add(InstallmentChannel.Bale);
                if (s.NotifyTelegram && m.HasBot(MessengerChannel.Telegram)
                    && clsMessengerOutbox.ChatId(MessengerChannel.Telegram, intl) != null) chans.Add(InstallmentChannel.Telegram);
                if (s.NotifyWhatsApp && m.WhatsAppTemplate != null) chans.Add(InstallmentChannel.WhatsApp);
            }
            TblSmsSetting sms = null;
            if (s.NotifySms)
            {
                // An unreadable SMS setting leaves sms null, which simply drops SMS.
                try { sms = Db.Read(db => db.TblSmsSettings.FirstOrDefault()); }
                catch (Exception) { }
                if (sms != null && clsSms.MissingSettings(sms) == null && clsSms.NormalizeMobile(mob).Length > 0)
                    chans.Add(InstallmentChannel.Sms);
            }
            // Unless every channel is wanted, only the highest-priority one is kept. For example,
            // Telegram plus SMS becomes Telegram only.
            if (!s.NotifyAllChannels && chans.Count > 1) chans = chans.Take(1).ToList();

            // Plan-level messages are logged with installment ID 0.
            var installmentId = row == null ? 0 : row.InstallmentID;
            foreach (var ch in chans)
            {
                try
                {
                    long refId;
                    // refId is the SMS detail ID or the first outbox ID. It is stored as RefID,
                    // where History uses it to look up the live delivery state.
                    if (ch == InstallmentChannel.Sms)
                        refId = QueueSms(plan, mob, text);
                    else
                    {
                        var ids = clsMessengerOutbox.Enqueue(new clsMessengerOutbox.Job
                        {
                            Channel = (MessengerChannel)ch, Phone = intl,
                            Text = text, Title = KindName((byte)kind) + " - فاکتور " + plan.InvoiceNumber,
                            CustomerId = plan.CustomerID
                        });
                        refId = ids.Count > 0 ? ids[0] : 0;
                    }
                    Log(plan, installmentId, kind, ch, ch == InstallmentChannel.Sms ? clsSms.NormalizeMobile(mob) : intl,
                        text, StateQueued, null, refId, today);
                    res.Queued++;
                    res.Channels.Add(ChannelName((byte)ch));
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "ارسال پیام اقساط " + ChannelName((byte)ch));
                    Log(plan, installmentId, kind, ch, intl ?? mob, text, StateFailed, ex.Message, 0, today);
                }
            }
            if (res.Queued == 0)
            {
                // واتس‌اپ به‌تنهایی به پاسخ‌گو نیاز ندارد و می‌توان پیام را دستی در واتس‌اپ باز کرد
                if (allowHandoff && intl != null)
                {
                    try
                    {
                        // The handoff is logged as sent under the Handoff channel, and the early
                        // return skips the no-channel entry.
                        res.Problem = clsMessengerDocuments.Handoff(MessengerChannel.WhatsApp, intl, text, new List<MessengerFile>());
                        Log(plan, installmentId, kind, InstallmentChannel.Handoff, intl, text, StateSent, null, 0, today);
                        res.Channels.Add("واتس‌اپ (دستی)");
                        return res;
                    }
                    catch (Exception ex) { clsErrorLog.Write(ex, "باز کردن واتس‌اپ برای پیام اقساط"); }
                }
                // The message says the number is missing only when neither the international nor
                // the SMS form of the mobile exists.
                res.Problem = intl == null && clsSms.NormalizeMobile(mob).Length == 0
                    ? "شماره موبایل شخص ثبت نشده است."
                    : "هیچ کانال ارسالی در دسترس نیست (پیامک تنظیم نشده یا مشتری ربات بله/تلگرام را شروع نکرده و سامانه واتس‌اپ انتخاب نشده است).";
                Log(plan, installmentId, kind, InstallmentChannel.Sms, intl ?? mob, text, StateNoChannel, res.Problem, 0, today);
            }
            return res;
        }

        /// <summary>پس از هر پرداخت، در صورت روشن بودن تنظیم، یک پیام رسید می‌رود</summary>
        public static void AfterReceipt(long planId, decimal received)
        {
            // Runs on the thread pool so the payment flow is not held up; every error inside is
            // logged and swallowed.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    var s = clsInstallment.LoadSettings();
                    if (!s.NotifyEnabled || !s.ReceiptThanks) return;
                    var plan = clsInstallment.LoadPlan(planId);
                    if (plan == null || !plan.Notify) return;
                    Send(s, plan, null, InstallmentNotifyKind.Receipt, null, DateTime.Today, false, received);
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "رسید دریافت قسط در پیام‌رسان");
                }
            });
        }

        /// <summary>
        /// The suppressed scope makes these inserts commit on their own, outside any ambient
        /// transaction the caller may hold. The first SubmitChanges produces the MessageID that the
        /// detail row needs, and the outbox is notified only after the context is closed.
        /// </summary>
        static long QueueSms(InstallmentPlanInfo plan, string mobile, string text)
        {
            long id;
            using (var tr = new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                using (var db = Db.NewContext())
                {
                    var msg = new TblMessageManagment
                    {
                        MessageDateTime = DateTime.Now, MessageType = 9, MessageSendFromDateTime = DateTime.Now,
                        MessageSendToDateTime = DateTime.Now.AddDays(2), SendTypeID = 12,
                        UserID = clsPublic.shortUserID, Recycle = 1, RefrenceID = 2, DocumentID = plan.InvoiceID,
                        Description = "اقساط فاکتور " + plan.InvoiceNumber
                    };
                    db.TblMessageManagments.InsertOnSubmit(msg);
                    db.SubmitChanges();
                    var d = new TblMessageDetail { Message = text, MessageID = msg.MessageID, Number = clsSms.NormalizeMobile(mobile) };
                    db.TblMessageDetails.InsertOnSubmit(d);
                    db.SubmitChanges();
                    id = d.MessageDetailsID;
                }
            }
            clsSmsOutbox.Enqueue(id, false);
            return id;
        }

        static void Log(InstallmentPlanInfo plan, long installmentId, InstallmentNotifyKind kind, InstallmentChannel channel,
            string phone, string text, byte state, string error, long refId, DateTime today)
        {
            try
            {
                // Error is cut to 400 characters and phone to 20; a 25-character phone keeps its
                // first 20. An empty error becomes NULL through NULLIF, which lets History fall
                // back to the outbox error.
                var err = (error ?? "").Length <= 400 ? error ?? "" : error.Substring(0, 400);
                var tel = (phone ?? "").Length <= 20 ? phone ?? "" : phone.Substring(0, 20);
                // SentDate is stored as today's date only, which is what Sent and the overdue
                // spacing compare. Logging failures are swallowed so they never stop a send.
                Db.Read(db => db.ExecuteCommand(
                    "INSERT INTO dbo.TblInstallmentNotify (InstallmentID, PlanID, CustomerID, Kind, Channel, Phone, Body, State, Error, RefID, SentDate, UserID) "
                    + "VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, NULLIF({8}, N''), {9}, {10}, {11})",
                    installmentId, plan.PlanID, plan.CustomerID, (byte)kind, (byte)channel, tel,
                    text ?? "", state, err, refId, today.Date, clsPublic.shortUserID));
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ثبت سابقه پیام اقساط"); }
        }

        /// <summary>سابقهٔ پیام‌های اقساط، با وضعیت به روز کانال‌ها</summary>
        public static List<InstallmentNotifyRow> History(DateTime from, DateTime to)
        {
            // The outbox schemas are set up best-effort because the query reads their tables.
            clsInstallment.EnsureSchema();
            try
            {
                clsMessengerOutbox.EnsureSchema();
                clsSmsOutbox.EnsureSchema();
            }
            catch (Exception) { }
            // Rows still queued (state 1) take their state from the outbox: channel code 0 from
            // TblMessageDetails and 1–3 from TblMessengerOutbox. There, 2 maps to sent, 3 or 4 to
            // failed and anything else or a missing row to queued. Both bounds are whole dates and
            // BETWEEN is inclusive, so to = today includes today's entries.
            return Db.Read(db => db.ExecuteQuery<InstallmentNotifyRow>(
                "SELECT n.NotifyID, n.InstallmentID, n.PlanID, n.CustomerID, ISNULL(c.CustomerName, N'') AS CustomerName, n.Kind, n.Channel, "
                + "n.Phone, n.Body, CAST(CASE WHEN n.State = 1 AND n.Channel = 0 THEN ISNULL((SELECT CASE d.SendState WHEN 2 THEN 2 WHEN 3 THEN 3 WHEN 4 THEN 3 ELSE 1 END FROM dbo.TblMessageDetails d WHERE d.MessageDetailsID = n.RefID), 1) "
                + "WHEN n.State = 1 AND n.Channel IN (1, 2, 3) THEN ISNULL((SELECT CASE o.State WHEN 2 THEN 2 WHEN 3 THEN 3 WHEN 4 THEN 3 ELSE 1 END FROM dbo.TblMessengerOutbox o WHERE o.OutboxID = n.RefID), 1) ELSE n.State END AS tinyint) AS State, "
                + "ISNULL(n.Error, CASE WHEN n.Channel = 0 THEN (SELECT d.SendError FROM dbo.TblMessageDetails d WHERE d.MessageDetailsID = n.RefID) "
                + "WHEN n.Channel IN (1, 2, 3) THEN (SELECT o.SendError FROM dbo.TblMessengerOutbox o WHERE o.OutboxID = n.RefID) END) AS Error, n.CreatedAt, "
                + "ISNULL(i.RowNo, 0) AS RowNo, ISNULL(p.PlanNumber, 0) AS PlanNumber "
                + "FROM dbo.TblInstallmentNotify n LEFT JOIN dbo.TblCustomer c ON c.CustomerID = n.CustomerID "
                + "LEFT JOIN dbo.TblInstallment i ON i.InstallmentID = n.InstallmentID "
                + "LEFT JOIN dbo.TblInstallmentPlan p ON p.PlanID = n.PlanID "
                + "WHERE n.SentDate BETWEEN {0} AND {1} ORDER BY n.NotifyID DESC",
                from.Date, to.Date).ToList());
        }
    }
}
