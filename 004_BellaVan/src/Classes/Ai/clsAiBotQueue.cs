/*
 * Runs one background thread per process that claims messenger updates from the shared inbox table
 * and answers them, so any machine on the same database can serve the bots. On each pass where a
 * Bale or Telegram bot is configured, it publishes this worker's running count, capacity and
 * local-model reachability to the worker table. Then, if below capacity, it claims at most one
 * eligible row in a single SQL batch and handles it on a thread-pool task. The running counter
 * caps claims and is reported in every heartbeat.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// صفِ پیام‌های تلگرام/بله روی پایگاه مشترک تا هر کامپیوترِ آزادی بتواند پاسخ دهد.
    /// </summary>
    static class clsAiBotQueue
    {
        // پیام تازه چند ثانیه برای کامپیوترِ کم‌بارتر می‌ماند؛ پس از آن هر کامپیوتری برش می‌دارد.
        const int PreferSeconds = 3;
        /// <summary>
        /// A peer counts in the preference check only if it beat within AliveSeconds. Claims held
        /// by a worker silent for StaleSeconds are released. A worker whose local model is
        /// unreachable only takes rows at least OrphanSeconds old.
        /// </summary>
        const int AliveSeconds = 10;
        const int StaleSeconds = 60;
        const int OrphanSeconds = 20;

        /// <summary>
        /// The machine name cut to 80 characters plus the process id, so each process has its own
        /// worker row and the key fits the 100-character column.
        /// </summary>
        static readonly string Me = Cut(Environment.MachineName, 80) + ":" + Process.GetCurrentProcess().Id;
        static readonly object startLock = new object();
        static int running;
        static Thread loop;

        public static int Running { get { return running; } }

        /// <summary>فقط یک نخ صف در هر پردازش.</summary>
        public static void Start()
        {
            // A second call does nothing; the background thread does not keep the process alive
            // and runs until the process ends.
            lock (startLock)
            {
                if (loop != null) return;
                loop = new Thread(Loop) { IsBackground = true, Name = "AiBotQueue" };
                loop.Start();
            }
        }

        static void Loop()
        {
            MessengerSettings ms = null;
            AiSettings ai = null;
            DateTime loaded = DateTime.MinValue;
            while (true)
            {
                // A pass normally waits 1 second, 150 ms right after a successful claim so a
                // backlog drains quickly, and 5 seconds after an error.
                int wait = 1000;
                try
                {
                    string cs = clsPublic.strConnectionString;
                    if (!string.IsNullOrEmpty(cs))
                    {
                        // تنظیمات هر ۳۰ ثانیه دوباره خوانده می‌شود تا تغییرش دیده شود
                        if (ms == null || (DateTime.UtcNow - loaded).TotalSeconds > 30)
                        {
                            ms = clsMessenger.Load();
                            ai = clsAiAssistant.Load();
                            loaded = DateTime.UtcNow;
                        }
                        // With neither bot configured, this worker neither beats nor claims, so
                        // its worker row goes stale and peers stop counting it.
                        if (ms.HasBot(MessengerChannel.Bale) || ms.HasBot(MessengerChannel.Telegram))
                        {
                            int capacity = Capacity(ai);
                            bool able = CanServe(ai);
                            Beat(cs, capacity, able);
                            // تا سقف خالیِ هر کامپیوتر یک پیام بر می‌دارد — دفعه با صبر نمی‌آید
                            if (running < capacity && Take(cs, able, ms)) wait = 150;
                        }
                    }
                }
                catch (Exception ex)
                {
                    clsErrorLog.Write(ex, "صف ربات");
                    wait = 5000;
                }
                Thread.Sleep(wait);
            }
        }

        /// <summary>مدل آفلاین یا محلی یکی‌یکی پاسخ می‌دهد؛ بقیه تا سه پیام هم‌زمان.</summary>
        static int Capacity(AiSettings ai)
        {
            Uri url;
            bool local = ai != null && Uri.TryCreate((ai.BaseUrl ?? "").Trim(), UriKind.Absolute, out url) &&
                (url.IsLoopback || url.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase));
            // The Offline provider or a loopback or localhost BaseUrl gives capacity 1; any other
            // settings, including null, give 3.
            return ai != null && (ai.Provider == AiProvider.Offline || local) ? 1 : 3;
        }

        /// <summary>
        /// آیا مدل محلی در دسترس است؛ نتیجه تا ۳۰ ثانیه نگه داشته می‌شود.
        /// </summary>
        static bool CanServe(AiSettings ai)
        {
            // Only a ready local endpoint is probed. Null or not-ready settings, and remote or
            // unparsable URLs, count as able.
            if (ai == null || !ai.IsReady) return true;
            Uri url;
            if (!Uri.TryCreate((ai.BaseUrl ?? "").Trim(), UriKind.Absolute, out url) ||
                (!url.IsLoopback && !url.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase)))
                return true; // مقصد ریموت اینجا سنجیده نمی‌شود
            // The probe result is cached for 30 seconds per BaseUrl, and a TCP connect that does
            // not finish within 700 ms counts as unreachable.
            if (probedUrl == ai.BaseUrl && (DateTime.UtcNow - probedAt).TotalSeconds < 30) return probedOk;
            bool ok;
            try
            {
                using (var tcp = new TcpClient())
                    ok = tcp.ConnectAsync(url.Host, url.Port).Wait(700) && tcp.Connected;
            }
            catch (Exception) { ok = false; }
            probedUrl = ai.BaseUrl; probedOk = ok; probedAt = DateTime.UtcNow;
            return ok;
        }

        static DateTime probedAt = DateTime.MinValue;
        static string probedUrl;
        static bool probedOk;

        static void Beat(string cs, int capacity, bool able)
        {
            clsAiBotActivity.EnsureSchema(cs);
            // Upserts this worker's row with the current running count. On passes whose server
            // time falls in second 0 of a minute, it also deletes worker rows silent for over an
            // hour.
            clsAiBotActivity.Execute(cs,
                "IF EXISTS (SELECT 1 FROM dbo.TblAiBotWorker WHERE Worker = @w) " +
                "UPDATE dbo.TblAiBotWorker SET Running = @r, Capacity = @c, CanServe = @a, BeatTime = GETDATE() WHERE Worker = @w " +
                "ELSE INSERT INTO dbo.TblAiBotWorker (Worker, Machine, Running, Capacity, CanServe, BeatTime) VALUES (@w, @m, @r, @c, @a, GETDATE()); " +
                // نخی که می‌مرد ردیفش هم نباید بماند
                "IF DATEPART(second, GETDATE()) = 0 DELETE FROM dbo.TblAiBotWorker WHERE BeatTime < DATEADD(hour, -1, GETDATE())",
                p =>
                {
                    p.Add("@w", System.Data.SqlDbType.NVarChar, 100).Value = Me;
                    p.Add("@m", System.Data.SqlDbType.NVarChar, 100).Value = Cut(Environment.MachineName, 100);
                    p.Add("@r", System.Data.SqlDbType.Int).Value = running;
                    p.Add("@c", System.Data.SqlDbType.Int).Value = capacity;
                    p.Add("@a", System.Data.SqlDbType.Bit).Value = able;
                });
        }

        /// <summary>برداشتن یک پیام از صف و پاسخ دادنش در پس‌زمینه.</summary>
        static bool Take(string cs, bool able, MessengerSettings ms)
        {
            var rows = new System.Collections.Generic.List<Tuple<long, byte, string, int>>();
            // One batch first releases claims held by workers with no beat in StaleSeconds. It
            // then reads this worker's Running and LastTake and claims at most one row, with
            // UPDLOCK and READPAST letting concurrent workers skip each other's locked rows. A row
            // qualifies when it is unclaimed, at least @minAge seconds old, and the lowest id for
            // its chat key, so a chat's next message waits until the earlier row is deleted. While
            // younger than PreferSeconds, it is left to any live, able peer under capacity that is
            // less busy, or equally busy with an older LastTake.
            clsAiBotActivity.Query(cs,
                "UPDATE dbo.TblAiBotInbox SET ClaimedBy = NULL, ClaimTime = NULL WHERE ClaimedBy IS NOT NULL AND " +
                "NOT EXISTS (SELECT 1 FROM dbo.TblAiBotWorker w WHERE w.Worker = dbo.TblAiBotInbox.ClaimedBy AND w.BeatTime > DATEADD(second, -@stale, GETDATE())); " +
                "DECLARE @r INT, @last DATETIME; SELECT @r = Running, @last = LastTake FROM dbo.TblAiBotWorker WHERE Worker = @w; " +
                "DECLARE @t TABLE (InboxID BIGINT, Channel TINYINT, Payload NVARCHAR(MAX), Age INT); " +
                "WITH next AS (SELECT TOP (1) i.InboxID, i.Channel, i.Payload, i.CreateTime, i.ClaimedBy, i.ClaimTime FROM dbo.TblAiBotInbox i WITH (UPDLOCK, READPAST, ROWLOCK) " +
                "WHERE i.ClaimedBy IS NULL AND i.CreateTime <= DATEADD(second, -@minAge, GETDATE()) AND NOT EXISTS (SELECT 1 FROM dbo.TblAiBotInbox o WHERE o.ChatKey = i.ChatKey AND o.InboxID < i.InboxID) AND " +
                "(i.CreateTime < DATEADD(second, -@prefer, GETDATE()) OR NOT EXISTS (SELECT 1 FROM dbo.TblAiBotWorker w WHERE w.Worker <> @w AND w.CanServe = 1 AND w.BeatTime > DATEADD(second, -@alive, GETDATE()) AND w.Running < w.Capacity AND " +
                "(w.Running < ISNULL(@r, 0) OR (w.Running = ISNULL(@r, 0) AND ISNULL(w.LastTake, '20000101') < ISNULL(@last, '20000101'))))) ORDER BY i.InboxID) " +
                "UPDATE next SET ClaimedBy = @w, ClaimTime = GETDATE() OUTPUT inserted.InboxID, inserted.Channel, inserted.Payload, DATEDIFF(minute, inserted.CreateTime, GETDATE()) INTO @t; " +
                "IF @@ROWCOUNT > 0 UPDATE dbo.TblAiBotWorker SET LastTake = GETDATE(), Running = Running + 1 WHERE Worker = @w; SELECT InboxID, Channel, Payload, Age FROM @t",
                p =>
                {
                    p.Add("@w", System.Data.SqlDbType.NVarChar, 100).Value = Me;
                    p.Add("@stale", System.Data.SqlDbType.Int).Value = StaleSeconds;
                    p.Add("@alive", System.Data.SqlDbType.Int).Value = AliveSeconds;
                    p.Add("@prefer", System.Data.SqlDbType.Int).Value = PreferSeconds;
                    // For example, with this worker at Running 1 and a live peer at 0 with spare
                    // capacity, a 2-second-old row is left to the peer, while after 3 seconds any
                    // worker may claim it.
                    p.Add("@minAge", System.Data.SqlDbType.Int).Value = able ? 0 : OrphanSeconds;
                },
                r => rows.Add(Tuple.Create(r.GetInt64(0), r.GetByte(1), r.GetString(2), r.GetInt32(3))));
            if (rows.Count == 0) return false;
            var row = rows[0];
            // Raised before the task starts, matching the Running + 1 the batch wrote, so the next
            // pass already counts this slot.
            Interlocked.Increment(ref running);
            // Age comes from DATEDIFF in minutes, which counts minute boundaries crossed, so a row
            // just over 14 minutes old can read as 15 and be deleted unanswered.
            Task.Run(() =>
            {
                try
                {
                    // پیام کهنه (۱۵ دقیقه یا بیشتر) دیگر پاسخ داده نمی‌شود
                    if (row.Item4 < 15)
                    {
                        var update = JObject.Parse(row.Item3);
                        // Inline is reset in finally so an exception from the handler cannot leave
                        // it set.
                        clsAiBot.Inline = true;
                        try { clsMessengerOutbox.HandleIncoming(ms, (MessengerChannel)row.Item2, update); }
                        finally { clsAiBot.Inline = false; }
                    }
                }
                catch (Exception ex) { clsErrorLog.Write(ex, "صف ربات: پیام " + row.Item1); }
                finally
                {
                    // The row is deleted whether handling succeeded, failed or was skipped, so
                    // this worker attempts each claimed message once. The table's Running column
                    // catches up only at the next Beat.
                    try { clsAiBotActivity.Execute(cs, "DELETE FROM dbo.TblAiBotInbox WHERE InboxID = @id", p => p.Add("@id", System.Data.SqlDbType.BigInt).Value = row.Item1); }
                    catch (Exception ex) { clsErrorLog.Write(ex, "صف ربات: پاک کردن پیام " + row.Item1); }
                    Interlocked.Decrement(ref running);
                }
            });
            return true;
        }

        public static string ChatKey(MessengerChannel channel, JObject update)
        {
            var id = update == null ? null :
                update.SelectToken("message.chat.id") ?? update.SelectToken("callback_query.message.chat.id");
            // Joins the channel number and chat id; for example, channel value 2 with chat id 42
            // gives "2:42". Updates with neither chat id path share "channel:0", so they are
            // handled one at a time.
            return ((byte)channel) + ":" + (id == null ? "0" : id.ToString());
        }

        static string Cut(string text, int max)
        {
            text = (text ?? "").Trim();
            return text.Length > max ? text.Substring(0, max) : text;
        }
    }
}
