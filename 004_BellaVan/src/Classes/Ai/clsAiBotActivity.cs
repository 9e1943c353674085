/*
 * Keeps a shared SQL Server record of bot activity that every machine on the same database can
 * read. It creates its tables once per connection string, logs each request with its progress
 * through five numbered stages, reports whether a service process has beaten recently, and stores
 * raw messenger updates in an inbox table that clsAiBotQueue claims and deletes. AiBotTrace holds
 * one request's stage, state and timings and writes them back through Update as it moves. All
 * database access goes through Execute and Query, each on its own connection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Diagnostics;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;

namespace BellaVan.Classes.Ai
{
    /// <summary>
    /// پایگاه مشترک بین کارهای ربات — فهرست کار، سلامت سرویس و صف مشترک.
    /// </summary>
    static class clsAiBotActivity
    {
        /// <summary>مرحلهٔ طبق پروتکل: دریافت، شنیدن (در صورت تلفظ)، فهمیدن، اجرا، پاسخ.</summary>
        public const byte StageReceived = 1;
        public const byte StageListen = 2;
        public const byte StageUnderstand = 3;
        public const byte StageRun = 4;
        public const byte StageReply = 5;
        /// <summary>
        /// AiBotTrace sizes its timing arrays as StageCount + 1: slots 0 to 4 hold when stages 1 to
        /// 5 began, and the last slot holds the finish time.
        /// </summary>
        public const int StageCount = 5;

        public static readonly string[] StageTitles =
            { "دریافت", "شنیدن", "فهمیدن", "اجرا", "پاسخ" };

        /// <summary>وضعیت مرحله: در دست اجرا، تمام، شکست.</summary>
        public const byte StateRunning = 0;
        public const byte StateDone = 1;
        public const byte StateFailed = 2;

        // نوع پیام
        public const byte KindText = 1;
        public const byte KindVoice = 2;
        public const byte KindButton = 3;

        /// <summary>
        /// Service counts the service as alive only if its last beat, measured by the server clock,
        /// is at most this many seconds old.
        /// </summary>
        public const int AliveSeconds = 20;

        // ---------------------------------------------------------------- جدول‌ها

        static readonly string[] SchemaCommands = {
            "IF OBJECT_ID(N'dbo.TblAiBotRequest', N'U') IS NULL CREATE TABLE dbo.TblAiBotRequest (" +
                "RequestID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblAiBotRequest PRIMARY KEY," +
                " Channel TINYINT NOT NULL, ChatID BIGINT NOT NULL, UserID SMALLINT NULL, UserName NVARCHAR(100) NULL," +
                " Kind TINYINT NOT NULL, Said NVARCHAR(400) NULL," +
                " Stage TINYINT NOT NULL, State TINYINT NOT NULL," +
                " Answer NVARCHAR(400) NULL, Error NVARCHAR(400) NULL, Machine NVARCHAR(100) NULL," +
                " StartTime DATETIME NOT NULL CONSTRAINT DF_TblAiBotRequest_StartTime DEFAULT GETDATE()," +
                " StageTimes VARCHAR(100) NULL, EndTime DATETIME NULL)",
            "IF OBJECT_ID(N'dbo.TblAiBotService', N'U') IS NULL CREATE TABLE dbo.TblAiBotService (" +
                "ServiceID TINYINT NOT NULL CONSTRAINT PK_TblAiBotService PRIMARY KEY," +
                " Machine NVARCHAR(100) NULL, ProcessID INT NULL, StartTime DATETIME NULL," +
                " BeatTime DATETIME NULL, Served BIT NOT NULL CONSTRAINT DF_TblAiBotService_Served DEFAULT 0," +
                " Books NVARCHAR(1000) NULL)",
            // ردیف سرویس را سرویس خودش می‌سازد — مدیر پایگاه اسکریپت نمی‌زند
            "IF OBJECT_ID(N'dbo.TblAiBotInbox', N'U') IS NULL CREATE TABLE dbo.TblAiBotInbox (" +
                "InboxID BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT PK_TblAiBotInbox PRIMARY KEY," +
                " Channel TINYINT NOT NULL, Payload NVARCHAR(MAX) NOT NULL," +
                " CreateTime DATETIME NOT NULL CONSTRAINT DF_TblAiBotInbox_CreateTime DEFAULT GETDATE())",
            "IF COL_LENGTH(N'dbo.TblAiBotInbox', N'ChatKey') IS NULL ALTER TABLE dbo.TblAiBotInbox ADD " +
                "ChatKey VARCHAR(40) NULL, ClaimedBy NVARCHAR(100) NULL, ClaimTime DATETIME NULL",
            "IF OBJECT_ID(N'dbo.TblAiBotWorker', N'U') IS NULL CREATE TABLE dbo.TblAiBotWorker (" +
                "Worker NVARCHAR(100) NOT NULL CONSTRAINT PK_TblAiBotWorker PRIMARY KEY," +
                " Machine NVARCHAR(100) NULL, Running INT NOT NULL CONSTRAINT DF_TblAiBotWorker_Running DEFAULT 0," +
                " Capacity INT NOT NULL CONSTRAINT DF_TblAiBotWorker_Capacity DEFAULT 1," +
                " CanServe BIT NOT NULL CONSTRAINT DF_TblAiBotWorker_CanServe DEFAULT 1," +
                " BeatTime DATETIME NULL, LastTake DATETIME NULL)"
        };
        /// <summary>
        /// Connection strings whose schema commands have all succeeded in this process. Each
        /// command checks for its table or column first, so running it again elsewhere changes
        /// nothing. The guarded ALTER gives an inbox table created without ChatKey, ClaimedBy and
        /// ClaimTime those columns.
        /// </summary>
        static readonly HashSet<string> ensured = new HashSet<string>();
        static readonly object ensureLock = new object();

        static readonly object aliveLock = new object();
        static string aliveFor;
        static bool aliveValue;
        static DateTime aliveAt = DateTime.MinValue;

        public static void EnsureSchema(string cs)
        {
            cs = cs ?? "";
            // Holding the lock while the commands run makes concurrent first callers wait. The
            // string is recorded only after every command succeeds, so after a failure the next
            // call starts again from the first command.
            lock (ensureLock)
            {
                if (ensured.Contains(cs)) return;
                foreach (string sql in SchemaCommands)
                    Execute(cs, sql, p => { });
                ensured.Add(cs);
            }
        }

        // ---------------------------------------------------------------- فهرست کار

        /// <summary>ثبت یک درخواست تازه. ناکامی نباید کسی را از پاسخ دادن باز دارد.</summary>
        public static AiBotTrace Begin(MessengerChannel channel, long chatId, short userId,
            byte kind, string said)
        {
            // Created before the try so a caller always gets a trace. If anything below throws, Id
            // stays 0 and later Updates on it are skipped, so the reply still goes ahead.
            var trace = new AiBotTrace(clsPublic.strConnectionString);
            try
            {
                EnsureSchema(trace.Cs);
                // A userId of 0 or less is stored as NULL with an empty name.
                string name = userId > 0 ? clsAccess.UserName(userId) : "";
                // OUTPUT inserted.RequestID returns the new identity, which the row callback
                // copies into the trace. Every 50th id (50, 100, ...) then also deletes requests
                // started more than seven days ago.
                Query(trace.Cs,
                    "INSERT INTO dbo.TblAiBotRequest (Channel, ChatID, UserID, UserName, Kind, Said, Stage, State, Machine, StageTimes) " +
                    "OUTPUT inserted.RequestID VALUES (@c, @chat, @u, @n, @k, @s, @st, @state, @m, @t)",
                    p =>
                    {
                        p.Add("@c", SqlDbType.TinyInt).Value = (byte)channel;
                        p.Add("@chat", SqlDbType.BigInt).Value = chatId;
                        p.Add("@u", SqlDbType.SmallInt).Value = userId > 0 ? (object)userId : DBNull.Value;
                        p.Add("@n", SqlDbType.NVarChar, 100).Value = Cut(name, 100);
                        p.Add("@k", SqlDbType.TinyInt).Value = kind;
                        p.Add("@s", SqlDbType.NVarChar, 400).Value = Cut(said, 400);
                        p.Add("@st", SqlDbType.TinyInt).Value = StageReceived;
                        p.Add("@state", SqlDbType.TinyInt).Value = StateRunning;
                        p.Add("@m", SqlDbType.NVarChar, 100).Value = Cut(Environment.MachineName, 100);
                        // The initial StageTimes is "0,,,,," because only slot 0 is set at
                        // construction.
                        p.Add("@t", SqlDbType.VarChar, 100).Value = trace.Times();
                    },
                    r => trace.Id = r.GetInt64(0));
                // پاک‌سازی تنبل: خبری از پاکساز نیست و جدول نباید بی‌پایان بماند
                if (trace.Id % 50 == 0)
                    Execute(trace.Cs, "DELETE FROM dbo.TblAiBotRequest WHERE StartTime < DATEADD(day, -7, GETDATE())", p => { });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "clsAiBotActivity.Begin"); }
            return trace;
        }

        /// <summary>پیشرفت مرحله یا خاتمه. null بودن رشته یعنی «دست زده نشود».</summary>
        internal static void Update(AiBotTrace t, string said, string answer, string error)
        {
            if (t.Id <= 0) return;
            try
            {
                // Stage, State and StageTimes are always overwritten. For said, answer and error,
                // a null keeps the stored value through ISNULL, while an empty string overwrites
                // it. EndTime is cleared while State is 0 and set to server time otherwise.
                // Exceptions are logged, not thrown.
                Execute(t.Cs,
                    "UPDATE dbo.TblAiBotRequest SET Stage = @st, State = @state, StageTimes = @t, " +
                    "Said = ISNULL(@s, Said), Answer = ISNULL(@a, Answer), Error = ISNULL(@e, Error), " +
                    "EndTime = CASE WHEN @state = 0 THEN NULL ELSE GETDATE() END WHERE RequestID = @id",
                    p =>
                    {
                        p.Add("@id", SqlDbType.BigInt).Value = t.Id;
                        p.Add("@st", SqlDbType.TinyInt).Value = t.Stage;
                        p.Add("@state", SqlDbType.TinyInt).Value = t.State;
                        p.Add("@t", SqlDbType.VarChar, 100).Value = t.Times();
                        p.Add("@s", SqlDbType.NVarChar, 400).Value = said != null ? (object)Cut(said, 400) : DBNull.Value;
                        p.Add("@a", SqlDbType.NVarChar, 400).Value = answer != null ? (object)Cut(answer, 400) : DBNull.Value;
                        p.Add("@e", SqlDbType.NVarChar, 400).Value = error != null ? (object)Cut(error, 400) : DBNull.Value;
                    });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "clsAiBotActivity.Update"); }
        }

        /// <summary>از جدیدترین به قدیمی‌ترین.</summary>
        public static List<AiBotRequestRow> Recent(int count)
        {
            // TOP (@n) with ORDER BY RequestID DESC returns the newest rows first. Nullable text
            // is coalesced in SQL so GetString never meets NULL, and AgeSeconds uses the server
            // clock. Errors here reach the caller.
            string cs = clsPublic.strConnectionString;
            EnsureSchema(cs);
            var rows = new List<AiBotRequestRow>();
            Query(cs,
                "SELECT TOP (@n) RequestID, Channel, ChatID, ISNULL(UserName, N''), Kind, ISNULL(Said, N''), Stage, State, " +
                "ISNULL(Answer, N''), ISNULL(Error, N''), ISNULL(Machine, N''), StartTime, ISNULL(StageTimes, ''), EndTime, " +
                "DATEDIFF(second, StartTime, GETDATE()) FROM dbo.TblAiBotRequest ORDER BY RequestID DESC",
                p => { p.Add("@n", SqlDbType.Int).Value = count; },
                r => rows.Add(new AiBotRequestRow
                {
                    Id = r.GetInt64(0), Channel = (MessengerChannel)r.GetByte(1), ChatId = r.GetInt64(2),
                    UserName = r.GetString(3), Kind = r.GetByte(4), Said = r.GetString(5),
                    Stage = r.GetByte(6), State = r.GetByte(7), Answer = r.GetString(8),
                    Error = r.GetString(9), Machine = r.GetString(10), Start = r.GetDateTime(11),
                    Times = AiBotTrace.ParseTimes(r.GetString(12)),
                    End = r.IsDBNull(13) ? (DateTime?)null : r.GetDateTime(13),
                    AgeSeconds = r.GetInt32(14)
                }));
            return rows;
        }

        // ---------------------------------------------------------------- سلامت سرویس

        public static AiBotServiceState Service()
        {
            // Only row 1 with a non-null BeatTime is read. Because Stopped clears BeatTime, a
            // stopped service, like a missing row, leaves the defaults with Alive false.
            string cs = clsPublic.strConnectionString;
            EnsureSchema(cs);
            var state = new AiBotServiceState();
            Query(cs, "SELECT ISNULL(Machine, N''), ISNULL(ProcessID, 0), StartTime, Served, ISNULL(Books, N''), " +
                      "DATEDIFF(second, BeatTime, GETDATE()) FROM dbo.TblAiBotService WHERE ServiceID = 1 AND BeatTime IS NOT NULL",
                p => { },
                r =>
                {
                    state.Machine = r.GetString(0); state.ProcessId = r.GetInt32(1);
                    state.Started = r.IsDBNull(2) ? (DateTime?)null : r.GetDateTime(2);
                    state.Served = r.GetBoolean(3); state.Books = r.GetString(4);
                    // A beat 20 seconds old counts as alive; one 21 seconds old does not.
                    state.Alive = !r.IsDBNull(5) && r.GetInt32(5) <= AliveSeconds;
                });
            return state;
        }

        public static bool ServiceAlive()
        {
            // The result is reused for five seconds per connection string. The lock is not held
            // during the read, so callers arriving at expiry may each query, and the last one to
            // store wins. An exception counts as not alive and is cached the same way.
            string key = clsPublic.strConnectionString ?? "";
            lock (aliveLock)
            {
                if (aliveFor == key && (DateTime.UtcNow - aliveAt).TotalSeconds < 5) return aliveValue;
            }
            bool result;
            try { result = Service().Alive; }
            catch (Exception) { result = false; }
            lock (aliveLock)
            {
                aliveFor = key; aliveValue = result; aliveAt = DateTime.UtcNow;
            }
            return result;
        }

        // ---------------------------------------------------------------- وظیفهٔ مشترک

        /// <summary>
        /// ضربان سرویس که ویندوزهای بدون سرویس از آن می‌خوانند.
        /// </summary>
        public static void Beat(string cs, bool served, DateTime started, string books)
        {
            // Upserts the single ServiceID 1 row, so the machine and process that beat last own
            // it. BeatTime uses GETDATE to match the DATEDIFF in Service. Errors reach the caller.
            EnsureSchema(cs);
            Execute(cs, "IF EXISTS (SELECT 1 FROM dbo.TblAiBotService WHERE ServiceID = 1) " +
                        "UPDATE dbo.TblAiBotService SET Machine = @m, ProcessID = @p, StartTime = @s, BeatTime = GETDATE(), Served = @sv, Books = @b WHERE ServiceID = 1 " +
                        "ELSE INSERT INTO dbo.TblAiBotService (ServiceID, Machine, ProcessID, StartTime, BeatTime, Served, Books) VALUES (1, @m, @p, @s, GETDATE(), @sv, @b)",
                p =>
                {
                    p.Add("@m", SqlDbType.NVarChar, 100).Value = Cut(Environment.MachineName, 100);
                    p.Add("@p", SqlDbType.Int).Value = Process.GetCurrentProcess().Id;
                    p.Add("@s", SqlDbType.DateTime).Value = started;
                    p.Add("@sv", SqlDbType.Bit).Value = served;
                    p.Add("@b", SqlDbType.NVarChar, 1000).Value = Cut(books, 1000);
                });
        }

        /// <summary>خروج تمیز؛ وگرنه کامپیوتر تا وقفهٔ جدول زنده می‌نمود.</summary>
        public static void Stopped(string cs)
        {
            // Clears BeatTime only while row 1 still names this process on this machine, so
            // stopping cannot blank another service's heartbeat.
            Execute(cs, "UPDATE dbo.TblAiBotService SET BeatTime = NULL WHERE ServiceID = 1 AND ProcessID = @p AND Machine = @m",
                p =>
                {
                    p.Add("@p", SqlDbType.Int).Value = Process.GetCurrentProcess().Id;
                    p.Add("@m", SqlDbType.NVarChar, 100).Value = Cut(Environment.MachineName, 100);
                });
        }

        public static void Enqueue(string cs, MessengerChannel channel, Newtonsoft.Json.Linq.JObject update)
        {
            EnsureSchema(cs);
            // Payload is compact JSON, or empty for a null update. ChatKey lets clsAiBotQueue.Take
            // hand out only each chat's oldest row, which keeps one chat's messages in order.
            Execute(cs, "INSERT INTO dbo.TblAiBotInbox (Channel, Payload, ChatKey) VALUES (@c, @p, @k)",
                p =>
                {
                    p.Add("@c", SqlDbType.TinyInt).Value = (byte)channel;
                    p.Add("@p", SqlDbType.NVarChar, -1).Value = update == null ? "" : update.ToString(Newtonsoft.Json.Formatting.None);
                    p.Add("@k", SqlDbType.VarChar, 40).Value = clsAiBotQueue.ChatKey(channel, update);
                });
        }

        static string Cut(string text, int max)
        {
            // Null becomes empty and whitespace is trimmed before truncating; for example, a
            // 450-character answer keeps its first 400 characters.
            text = (text ?? "").Trim();
            return text.Length > max ? text.Substring(0, max) : text;
        }

        internal static int Execute(string cs, string sql, Action<SqlParameterCollection> fill)
        {
            // Suppress keeps these statements out of any ambient transaction, so rows written here
            // persist even if the caller's transaction rolls back. Returns the affected row count.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var c = new SqlConnection(cs))
            using (var cm = new SqlCommand(sql, c))
            {
                fill(cm.Parameters);
                c.Open();
                return cm.ExecuteNonQuery();
            }
        }

        internal static void Query(string cs, string sql, Action<SqlParameterCollection> fill,
            Action<SqlDataReader> row)
        {
            // Only the first result set is read, so a batch must return its rows from its first
            // row-producing statement, as Take does with its closing SELECT.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (var c = new SqlConnection(cs))
            using (var cm = new SqlCommand(sql, c))
            {
                fill(cm.Parameters);
                c.Open();
                using (var r = cm.ExecuteReader())
                    while (r.Read()) row(r);
            }
        }
    }

    /// <summary>
    /// پیگیری یک درخواست در فهرستِ ربات. مرحله‌ها فقط رو به جلو می‌روند.
    /// </summary>
    internal sealed class AiBotTrace
    {
        public readonly string Cs;
        public long Id;
        /// <summary>
        /// Starts at StateRunning (0). Once Done or Fail changes it, Next, Done and Fail return
        /// early.
        /// </summary>
        public byte State;
        public byte Stage = clsAiBotActivity.StageReceived;
        readonly Stopwatch watch = Stopwatch.StartNew();
        /// <summary>
        /// Each slot holds elapsed milliseconds; null means not reached and -1 marks a stage passed
        /// over.
        /// </summary>
        readonly long?[] times = new long?[clsAiBotActivity.StageCount + 1];

        public AiBotTrace(string cs)
        {
            Cs = cs;
            times[0] = 0; // شروع مرحلهٔ اول
        }

        /// <summary>تازه شدن مرحله و گزارش زندهٔ متن شنیده‌شده.</summary>
        public void Next(byte stage, string said = null)
        {
            // مرحلهٔ تکراری با متن تازه همان گزارش زنده است، نه نقل مکان
            if (State != clsAiBotActivity.StateRunning || (stage <= Stage && said == null)) return;
            // Calls after Done or Fail are ignored, as are backward or repeated stages without
            // text. A jump marks the untimed stages in between with -1: at Stage 2, Next(5) sets
            // slots 2 and 3 to -1 if empty, slot 4 to the elapsed time, and Stage to 5.
            for (int s = Stage; s < stage - 1; s++)
                if (times[s] == null) times[s] = -1; // پریدن به پایان = برای آن مرحله صفر
            if (stage > Stage)
            {
                times[stage - 1] = watch.ElapsedMilliseconds;
                Stage = stage;
            }
            clsAiBotActivity.Update(this, said, null, null);
        }

        public void Done(string answer)
        {
            if (State != clsAiBotActivity.StateRunning) return;
            // Untimed slots from the current stage to the last become -1. Done at Stage 3 fills
            // slots 3 and 4 if empty and puts the finish time in slot 5, while Stage stays 3.
            for (int s = Stage; s < clsAiBotActivity.StageCount; s++)
                if (times[s] == null) times[s] = -1;
            times[clsAiBotActivity.StageCount] = watch.ElapsedMilliseconds;
            State = clsAiBotActivity.StateDone;
            // A null answer becomes empty so that ISNULL in Update does not keep the old Answer.
            clsAiBotActivity.Update(this, null, answer ?? "", null);
        }

        public void Fail(string error)
        {
            if (State != clsAiBotActivity.StateRunning) return;
            // Unlike Done, unreached stages stay null, so the row shows where the request stopped.
            times[clsAiBotActivity.StageCount] = watch.ElapsedMilliseconds;
            State = clsAiBotActivity.StateFailed;
            // A null error becomes empty so the Error column is still written.
            clsAiBotActivity.Update(this, null, null, error ?? "");
        }

        public string Times()
        {
            // Always six comma-separated fields in invariant digits, empty for null. For example,
            // slot 0 at 0, slot 1 passed over and slot 2 at 850 ms give "0,-1,850,,,".
            return string.Join(",", times.Select(t => t == null ? "" : t.Value.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>خالی یعنی آن مرحله طی نشده؛ -1 یعنی طی‌شده به صفر ثانیه.</summary>
        public static long?[] ParseTimes(string text)
        {
            // Missing, surplus or unparsable fields leave nulls, so the result always has six
            // slots.
            var v = new long?[clsAiBotActivity.StageCount + 1];
            string[] part = (text ?? "").Split(',');
            for (int i = 0; i < v.Length && i < part.Length; i++)
            {
                long n;
                if (long.TryParse(part[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) v[i] = n;
            }
            return v;
        }
    }

    internal sealed class AiBotRequestRow
    {
        public long Id;
        public MessengerChannel Channel;
        public long ChatId;
        public string UserName = "";
        public byte Kind;
        public string Said = "";
        public byte Stage;
        public byte State;
        public string Answer = "";
        public string Error = "";
        public string Machine = "";
        public DateTime Start;
        public DateTime? End;
        public int AgeSeconds;
        public long?[] Times = new long?[6];
        /// <summary>
        /// A running row 180 seconds or more old is not reported as running, though its stored
        /// State is unchanged.
        /// </summary>
        public bool Running { get { return State == clsAiBotActivity.StateRunning && AgeSeconds < 180; } }
    }

    internal sealed class AiBotServiceState
    {
        public bool Alive;
        public string Machine = "";
        public int ProcessId;
        public DateTime? Started;
        public bool Served;
        public string Books = "";
    }
}
