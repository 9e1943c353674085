/*
 * Keeps reminders taken from assistant commands in dbo.TblAiReminder, creating the table once per
 * connection string, and sends them from a one-minute timer. Create resolves text, due time and
 * channel and inserts a Pending row. Tick claims all due Pending rows by setting them to Sending
 * in one UPDATE with OUTPUT, hands each to Deliver, and then marks it Sent or Failed with the
 * reason. Run opens a fresh connection for every step, so the claim and each result are separate
 * statements.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using BellaVan.Core;

namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// Reminders the assistant was asked for («فردا ساعت ۹ یادم بنداز …»): kept in
    /// TblAiReminder and, when due, sent to the user through the bot chat they came from or by
    /// SMS, as the reminder or the assistant's settings say (ReminderVia: 0 bot, else SMS;
    /// 1 bot only; 2 SMS only; 3 both).
    /// </summary>
    internal static class clsAiReminder
    {
        /// <summary>
        /// State values: Pending until Tick claims a row, Sending while it is delivered, then Sent
        /// or Failed; Tick only ever claims Pending rows.
        /// </summary>
        private const byte Pending = 0, Sent = 1, Failed = 2, Sending = 3;
        private const int TickMs = 60000;
        private static readonly PersianCalendar Pc = new PersianCalendar();
        private static readonly object ensureLock = new object();
        /// <summary>
        /// Connection string for which the table was last ensured; a different book causes one more
        /// check.
        /// </summary>
        private static string ensuredFor;
        private static Timer timer;
        /// <summary>
        /// 1 while a Tick is running, so an overlapping tick returns at once.
        /// </summary>
        private static int running;

        private static void Ensure(SqlConnection cn)
        {
            lock (ensureLock)
            {
                // Skipped only when this same connection string was ensured last; the CREATE runs
                // only when the table does not yet exist.
                if (ensuredFor == cn.ConnectionString) return;
                using (var cmd = new SqlCommand(
                    "IF OBJECT_ID(N'dbo.TblAiReminder', N'U') IS NULL CREATE TABLE dbo.TblAiReminder (" +
                    "ReminderID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblAiReminder PRIMARY KEY, UserID SMALLINT NOT NULL, " +
                    "Channel TINYINT NOT NULL, ChatID BIGINT NOT NULL, Body NVARCHAR(1000) NOT NULL, DueAt DATETIME NOT NULL, " +
                    "Via TINYINT NOT NULL, State TINYINT NOT NULL, Error NVARCHAR(400) NULL, " +
                    "CreatedAt DATETIME NOT NULL CONSTRAINT DF_TblAiReminder_CreatedAt DEFAULT GETDATE(), SentAt DATETIME NULL)", cn))
                    cmd.ExecuteNonQuery();
                ensuredFor = cn.ConnectionString;
            }
        }

        private static void Run(string connection, Action<SqlConnection> work)
        {
            // Suppress keeps reminder reads and writes outside any ambient transaction of the
            // caller.
            using (new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            using (var cn = new SqlConnection(connection))
            {
                cn.Open();
                Ensure(cn);
                work(cn);
            }
        }

        // ------------------------------------------------------------------ create

        /// <summary>Stores the reminder of a command; the answer says when it will come, or why not.</summary>
        public static AiReminderResult Create(AiCommand command, string said, AiSettings ai, short userId, byte channel, long chatId, DateTime now)
        {
            var r = new AiReminderResult();
            string text = (command.Remind.Text ?? "").Trim();
            // Without reminder text from the model, the whole sentence said is used instead.
            if (text.Length == 0) text = (said ?? "").Trim();
            DateTime? due = When(command.Remind.When, now);
            if (text.Length == 0) { r.Text = r.Speech = "متن یادآوری گفته نشد."; return r; }
            if (!due.HasValue) { r.Text = r.Speech = "زمان یادآوری را متوجه نشدم؛ مثلاً بگویید «فردا ساعت ۹»."; return r; }
            // A time equal to now counts as already past.
            if (due.Value <= now) { r.Text = r.Speech = "زمان یادآوری گذشته است."; return r; }
            byte via = ViaOf(command.Remind.Via, ai.ReminderVia, chatId);
            Run(ai.UsageConnection, cn =>
            {
                using (var cmd = new SqlCommand("INSERT INTO dbo.TblAiReminder (UserID, Channel, ChatID, Body, DueAt, Via, State) VALUES (@u, @c, @chat, @b, @d, @v, @s)", cn))
                {
                    cmd.Parameters.AddWithValue("@u", userId);
                    cmd.Parameters.AddWithValue("@c", channel);
                    cmd.Parameters.AddWithValue("@chat", chatId);
                    // Body is cut to 1000 characters to fit the NVARCHAR(1000) column.
                    cmd.Parameters.AddWithValue("@b", text.Length > 1000 ? text.Substring(0, 1000) : text);
                    cmd.Parameters.AddWithValue("@d", due.Value);
                    cmd.Parameters.AddWithValue("@v", via);
                    cmd.Parameters.AddWithValue("@s", Pending);
                    cmd.ExecuteNonQuery();
                }
            });
            // The confirmation shows the Persian date and the 24-hour time of the stored due
            // moment.
            string at = clsPublic.ConvertEnglishDateToPersianDate(due.Value) + " ساعت " + due.Value.ToString("HH:mm", CultureInfo.InvariantCulture);
            r.Ok = true;
            r.Text = "یادآوری ثبت شد برای " + at + ": " + text;
            r.Speech = "یادآوری برای " + at + " ثبت شد.";
            return r;
        }

        /// <summary>0 bot then SMS, 1 bot only, 2 SMS only, 3 both; a reminder from the app (no chat) goes by SMS.</summary>
        private static byte ViaOf(string said, int setting, long chatId)
        {
            string v = (said ?? "").Trim().ToLowerInvariant();
            // A word in the command wins over the setting: "sms" or text containing the Persian
            // word for SMS gives 2, "bot" or the Persian word for bot gives 1, "both" gives 3;
            // otherwise the setting clamped to 0–3. The SMS check runs first.
            byte via = v == "sms" || v.Contains("پیامک") ? (byte)2 : v == "bot" || v.Contains("ربات") ? (byte)1 : v == "both" ? (byte)3 : (byte)Math.Max(0, Math.Min(3, setting));
            // Without a chat (chatId 0) every value other than 2 becomes 2; a reminder from the
            // app with setting 3 becomes SMS only.
            return chatId == 0 && via != 2 ? (byte)2 : via;
        }

        /// <summary>
        /// The time of a reminder: an ISO date and time, a Persian date (1403/05/12 09:30), or
        /// only a time (today, or tomorrow when it has passed).
        /// </summary>
        public static DateTime? When(string text, DateTime now)
        {
            // The text passes through PayrollCalc.Latin before any matching; empty text gives
            // null.
            string t = PayrollCalc.Latin(text ?? "").Trim();
            if (t.Length == 0) return null;
            DateTime iso;
            // ISO forms are tried first and years up to 1900 are rejected. A bare date means
            // 09:00: "2024-05-01" gives 09:00 that day, while "2024-05-01 00:00" stays at midnight
            // because it is longer than 10 characters.
            if (DateTime.TryParseExact(t, new[] { "yyyy-MM-ddTHH:mm", "yyyy-MM-dd HH:mm", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" },
                CultureInfo.InvariantCulture, DateTimeStyles.None, out iso) && iso.Year > 1900)
                return iso.TimeOfDay == TimeSpan.Zero && t.Length <= 10 ? iso.AddHours(9) : iso;
            // Persian dates as yyyy/m/d with an optional H:mm; without a time 09:00 is used. An
            // impossible date such as month 13 makes PersianCalendar throw, which gives null.
            var m = Regex.Match(t, @"^(\d{4})/(\d{1,2})/(\d{1,2})(?:\s+(\d{1,2}):(\d{2}))?$");
            if (m.Success)
            {
                try
                {
                    var date = Pc.ToDateTime(int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value), 0, 0, 0, 0);
                    return m.Groups[4].Success ? date.AddHours(int.Parse(m.Groups[4].Value)).AddMinutes(int.Parse(m.Groups[5].Value)) : date.AddHours(9);
                }
                catch (ArgumentOutOfRangeException) { return null; }
            }
            // A bare time is taken as minutes past midnight; at 10:00 "09:30" gives tomorrow 09:30
            // and "11:00" today 11:00, and a time equal to now also moves to tomorrow.
            int? minutes = PayrollCalc.ParseTime(t);
            if (minutes.HasValue)
            {
                DateTime at = now.Date.AddMinutes(minutes.Value);
                return at <= now ? at.AddDays(1) : at;
            }
            return null;
        }

        // ------------------------------------------------------------------ send

        /// <summary>Checks every minute for due reminders of this book and sends them.</summary>
        public static void Start()
        {
            // Only the first call creates the timer; the first tick comes after five seconds and
            // then every minute.
            if (timer != null) return;
            timer = new Timer(_ => Tick(), null, 5000, TickMs);
        }

        private sealed class Due
        {
            public long Id; public short UserId; public byte Channel; public long ChatId; public string Body; public byte Via;
        }

        private static void Tick()
        {
            // Exchange sets the flag and returns its old value; an old value of 1 means a tick is
            // still running, so this one does nothing.
            if (Interlocked.Exchange(ref running, 1) == 1) return;
            try
            {
                // With no connection string, no book is open and nothing is checked.
                if (string.IsNullOrEmpty(clsPublic.strConnectionString)) return;
                var due = new List<Due>();
                // Rows are claimed in one statement, so two machines never send the same reminder.
                Run(clsPublic.strConnectionString, cn =>
                {
                    // Due time is judged by GETDATE() on the database server, while Create
                    // compared against the now it was given.
                    using (var cmd = new SqlCommand("UPDATE dbo.TblAiReminder SET State = @sending OUTPUT inserted.ReminderID, inserted.UserID, inserted.Channel, inserted.ChatID, inserted.Body, inserted.Via " +
                        "WHERE State = @pending AND DueAt <= GETDATE()", cn))
                    {
                        cmd.Parameters.AddWithValue("@sending", Sending);
                        cmd.Parameters.AddWithValue("@pending", Pending);
                        using (var r = cmd.ExecuteReader())
                            while (r.Read())
                                due.Add(new Due { Id = r.GetInt64(0), UserId = r.GetInt16(1), Channel = r.GetByte(2), ChatId = r.GetInt64(3), Body = r.GetString(4), Via = r.GetByte(5) });
                    }
                });
                if (due.Count == 0) return;
                // Settings are loaded only when something is due, once per tick for all claimed
                // reminders.
                AiSettings ai = clsAiAssistant.Load();
                MessengerSettings ms = clsMessenger.Load();
                foreach (var d in due)
                {
                    string error = Deliver(d, ai, ms);
                    // Each result is written on its own connection; SentAt is set for failures
                    // too.
                    Run(clsPublic.strConnectionString, cn =>
                    {
                        using (var cmd = new SqlCommand("UPDATE dbo.TblAiReminder SET State = @s, Error = @e, SentAt = GETDATE() WHERE ReminderID = @id", cn))
                        {
                            cmd.Parameters.AddWithValue("@s", error == null ? Sent : Failed);
                            cmd.Parameters.AddWithValue("@e", (object)error ?? DBNull.Value);
                            cmd.Parameters.AddWithValue("@id", d.Id);
                            cmd.ExecuteNonQuery();
                        }
                    });
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "یادآوری دستیار"); }
            finally { Interlocked.Exchange(ref running, 0); }
        }

        /// <summary>Null when delivered by at least one way; else the reason.</summary>
        private static string Deliver(Due d, AiSettings ai, MessengerSettings ms)
        {
            string text = "⏰ یادآوری: " + d.Body;
            bool bot = false, sms = false;
            string problem = null;
            // The bot is tried when Via is not 2 and a chat exists; only the bot text goes through
            // clsDigits.Convert, the SMS gets the text unchanged.
            if (d.Via != 2 && d.ChatId != 0)
            {
                var r = clsMessengerBot.SendText(ms, (MessengerChannel)d.Channel, d.ChatId, clsDigits.Convert(text));
                bot = r.Ok;
                if (!r.Ok) problem = r.Message;
            }
            // SMS is used for Via 2 and 3 always and for Via 0 only when the bot did not succeed;
            // Via 1 never uses SMS.
            if (d.Via == 2 || d.Via == 3 || (d.Via == 0 && !bot))
            {
                // The phone comes from the bot user with this user ID; a missing user or phone
                // gives an empty string. SMS settings are the first row of TblSmsSettings, read
                // per reminder.
                string phone = ai.BotUsers.Where(u => u.UserID == d.UserId).Select(u => u.Phone).FirstOrDefault() ?? "";
                TblSmsSetting setting = Db.Read(db => db.TblSmsSettings.FirstOrDefault());
                if (phone.Length == 0) problem = "شماره موبایل کاربر ثبت نشده است.";
                else if (setting == null || clsSms.MissingSettings(setting) != null) problem = "تنظیمات پیامک کامل نیست.";
                else
                {
                    var r = clsSms.Send(setting, phone, text);
                    sms = r.Ok;
                    if (!r.Ok) problem = r.Message;
                }
            }
            // Success on either way gives null even if the other failed; otherwise the last
            // recorded problem, or a generic reason when nothing was tried, as for Via 1 with no
            // chat.
            return bot || sms ? null : problem ?? "راهی برای فرستادن نبود.";
        }
    }
}
