/*
 * Keeps the send state of every outgoing SMS in TblMessageDetails and drives manual and automatic
 * sends through one queue. Enqueue and ResendNow mark a row queued and may send it at once. A
 * one-minute timer calls Tick, which expires queued rows past their send-until time and then sends
 * up to 20 due rows in ID order. Every send goes through TrySend, which first claims the row with
 * a conditional UPDATE on LastTryTime so only one caller proceeds. TrySend then calls clsSms.Send
 * and records the outcome with Save. The needed columns and index are added lazily, once per
 * connection string, before the queue is touched.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Transactions;
using BellaVan.Core;

namespace BellaVan.Classes
{
    // صف ارسال پیامک: دستی و خودکار یک صف واحد دارند.
    // وضعیت هر پیام در جدول محلی: 1 در صف، 2 ارسال‌شده، 3 رد شده، 4 نامشخص (ممکن است ارسال شده باشد).

    public static class clsSmsOutbox
    {
        public const byte StateQueued = 1;
        public const byte StateSent = 2;
        public const byte StateRejected = 3;
        public const byte StateUnknown = 4;

        /// <summary>
        /// Each command checks before altering, so running them on an already migrated database
        /// changes nothing.
        /// </summary>
        private static readonly string[] SchemaCommands = new[]
        {
            "IF COL_LENGTH(N'dbo.TblMessageDetails', N'SendState') IS NULL ALTER TABLE dbo.TblMessageDetails ADD SendState TINYINT NULL",
            "IF COL_LENGTH(N'dbo.TblMessageDetails', N'SendError') IS NULL ALTER TABLE dbo.TblMessageDetails ADD SendError NVARCHAR(400) NULL",
            "IF COL_LENGTH(N'dbo.TblMessageDetails', N'LastTryTime') IS NULL ALTER TABLE dbo.TblMessageDetails ADD LastTryTime DATETIME NULL",
            "IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_TblMessageDetails_SendState' AND object_id = OBJECT_ID(N'dbo.TblMessageDetails')) CREATE INDEX IX_TblMessageDetails_SendState ON dbo.TblMessageDetails (SendState)"
        };

        /// <summary>
        /// Connection strings already migrated in this process; read and written only under
        /// ensureLock.
        /// </summary>
        private static readonly HashSet<string> ensured = new HashSet<string>();
        private static readonly object ensureLock = new object();
        private static Timer timer;
        /// <summary>
        /// 0 when idle, 1 while a Tick runs; it is switched with Interlocked so ticks never
        /// overlap.
        /// </summary>
        private static int running;

        // ستون‌های لازم روی هر پایگاه‌داده، بار اول دسترسی به آن ساخته می‌شوند. اجرای مکرر خطا نمی‌دهد.
        public static void EnsureSchema()
        {
            string cs = clsPublic.strConnectionString ?? "";
            lock (ensureLock)
            {
                if (ensured.Contains(cs)) return;
                foreach (var q in SchemaCommands)
                {
                    var command = q;
                    Db.Read(db => db.ExecuteCommand(command));
                }
                // Added only after all commands succeed, so a failed migration is attempted again
                // on the next call.
                ensured.Add(cs);
            }
        }

        // پیام را در صف می‌گذارد و در صورت خواسته همان لحظه ارسال می‌کند.
        public static ApiResult Enqueue(long messageDetailsId, bool tryNow)
        {
            EnsureSchema();
            // Clearing LastTryTime lets TrySend's claim succeed at once, whatever gap is passed.
            Execute("UPDATE dbo.TblMessageDetails SET SendState=@q, SendError=NULL, LastTryTime=NULL WHERE MessageDetailsID=@id",
                    p => { p.Add("@q", System.Data.SqlDbType.TinyInt).Value = StateQueued; p.Add("@id", System.Data.SqlDbType.BigInt).Value = messageDetailsId; });
            // Null means nothing was sent now, either because sending was not requested or because
            // the claim failed.
            if (!tryNow) return null;
            return TrySend(messageDetailsId, 60);
        }

        // بازتلاش دستی: پیام در هر وضعیتی (ردشده، مطمئن‌نشده، مهلت‌گذشته) دوباره وارد صف می‌شود و همان لحظه می‌رود.
        public static ApiResult ResendNow(long messageDetailsId)
        {
            EnsureSchema();
            // Unlike Enqueue, this keeps LastTryTime, so the claim below needs the last try to be
            // more than 10 seconds old.
            Execute("UPDATE dbo.TblMessageDetails SET SendState=@q WHERE MessageDetailsID=@id",
                    p => { p.Add("@q", System.Data.SqlDbType.TinyInt).Value = StateQueued; p.Add("@id", System.Data.SqlDbType.BigInt).Value = messageDetailsId; });
            ApiResult a = TrySend(messageDetailsId, 10);
            // A null from TrySend means no row was claimed, for example a try less than 10 seconds
            // ago. It is reported as Unknown.
            if (a == null)
            {
                a = new ApiResult();
                a.Failure = ApiFailure.Unknown;
                a.Message = "این پیام همین الان در حال ارسال است.";
            }
            return a;
        }

        private static ApiResult TrySend(long id, int gapSeconds)
        {
            // The UPDATE is atomic: it touches the row only if the row is queued and was never
            // tried or was last tried more than gap seconds ago. An affected count of 1 means this
            // caller owns the attempt. For example, with a gap of 60 and a last try 30 seconds
            // ago, 0 rows change and null is returned.
            int claimed = Execute(
                "UPDATE dbo.TblMessageDetails SET LastTryTime = GETDATE() WHERE MessageDetailsID=@id AND SendState=@q AND (LastTryTime IS NULL OR LastTryTime < DATEADD(second,-@gap,GETDATE()))",
                p => { p.Add("@id", System.Data.SqlDbType.BigInt).Value = id; p.Add("@q", System.Data.SqlDbType.TinyInt).Value = StateQueued; p.Add("@gap", System.Data.SqlDbType.Int).Value = gapSeconds; });
            if (claimed != 1) return null;

            string mobile = null, body = null;
            int tries = 0;
            // CountOfSent becomes tries and goes into the reference. Save does not increment it
            // for Offline results, so an attempt that never reached the server reuses its
            // reference.
            Query("SELECT Number, Message, CountOfSent FROM dbo.TblMessageDetails WHERE MessageDetailsID=@id",
                  p => p.Add("@id", System.Data.SqlDbType.BigInt).Value = id,
                  r => { mobile = r.IsDBNull(0) ? "" : r.GetString(0); body = r.IsDBNull(1) ? "" : r.GetString(1); tries = r.IsDBNull(2) ? 0 : Convert.ToInt32(r.GetValue(2)); });

            TblSmsSetting setting = Db.Read(db => db.TblSmsSettings.FirstOrDefault());
            ApiResult result = clsSms.Send(setting, mobile, body, ReferenceOf(id, tries));
            Save(id, result);
            return result;
        }

        // شناسهٔ ارسال برای سرور: نام پایگاه‌داده، شمارهٔ پیام و شمارهٔ تلاش.
        private static string ReferenceOf(long id, int tries)
        {
            string database = "";
            // An invalid connection string leaves the database name empty. A database named "Acc",
            // id 15 and tries 2 give "Acc:15:2"; with no name the result is ":15:2".
            try { database = new SqlConnectionStringBuilder(clsPublic.strConnectionString).InitialCatalog; } catch (Exception) { }
            return database + ":" + id + ":" + tries;
        }

        //------------------------------------------------------------------------------------
        private static void Save(long id, ApiResult result)
        {
            // Ok becomes Sent. Offline stays Queued for the timer to retry. Unknown stays Unknown,
            // and any other failure becomes Rejected.
            byte state = result.Ok ? StateSent : result.Failure == ApiFailure.Offline ? StateQueued : result.Failure == ApiFailure.Unknown ? StateUnknown : StateRejected;
            string reference = result.Ok ? (result.Value("messageId") ?? "") : null;
            string error = result.Ok ? null : result.Message;
            // Cut to 400 characters to fit the NVARCHAR(400) column.
            if (error != null && error.Length > 400) error = error.Substring(0, 400);
            Execute(
                "UPDATE dbo.TblMessageDetails SET SendState=@s, SendError=@e"
                + (result.Ok ? ", BeSent=1, MessageRefrenceID=@r, DeliveryDateTime=GETDATE()" : "")
                + (result.Failure != ApiFailure.Offline ? ", CountOfSent = CASE WHEN CountOfSent < 255 THEN CountOfSent + 1 ELSE CountOfSent END" : "")
                + " WHERE MessageDetailsID=@id",
                p =>
                {
                    p.Add("@s", System.Data.SqlDbType.TinyInt).Value = state;
                    p.Add("@e", System.Data.SqlDbType.NVarChar, 400).Value = (object)error ?? DBNull.Value;
                    p.Add("@r", System.Data.SqlDbType.NVarChar, 100).Value = (object)Truncate(reference, 100) ?? DBNull.Value;
                    p.Add("@id", System.Data.SqlDbType.BigInt).Value = id;
                });
        }

        private static string Truncate(string s, int max)
        {
            return s == null || s.Length <= max ? s : s.Substring(0, max);
        }

        //------------------------------------------------------------------------------------
        // زمان‌سنج صف: 20 ثانیه پس از شروع و سپس هر دقیقه یک بار.
        public static void Start()
        {
            // Later calls do nothing once the timer exists.
            if (timer != null) return;
            timer = new Timer(_ => Tick(), null, TimeSpan.FromSeconds(20), TimeSpan.FromMinutes(1));
        }

        private static void Tick()
        {
            // If the previous tick is still running, this tick is skipped instead of waiting.
            if (Interlocked.CompareExchange(ref running, 1, 0) != 0) return;
            try
            {
                // Before a connection string is set, the tick does nothing.
                if (string.IsNullOrEmpty(clsPublic.strConnectionString)) return; // هنوز به پایگاه‌داده وصل نشده‌ایم
                EnsureSchema();
                ProcessQueue();
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "clsSmsOutbox.Tick"); }
            finally { Interlocked.Exchange(ref running, 0); }
        }

        private static void ProcessQueue()
        {
            // Only rows whose management record has Recycle equal to 1 are picked.
            byte exist = 1;

            // پیام‌های در صف که مهلت ارسالشان گذشته است رد می‌شوند.
            Execute(
                "UPDATE d SET d.SendState=@rej, d.SendError=N'مهلت ارسال تمام شد؛ اینترنت یا سامانه پیامک در این مدت در دسترس نبود.' "
                + "FROM dbo.TblMessageDetails d JOIN dbo.TblMessageManagment m ON m.MessageID=d.MessageID "
                + "WHERE d.SendState=@q AND m.MessageSendToDateTime IS NOT NULL AND m.MessageSendToDateTime<GETDATE()",
                p => { p.Add("@rej", System.Data.SqlDbType.TinyInt).Value = StateRejected; p.Add("@q", System.Data.SqlDbType.TinyInt).Value = StateQueued; });

            // پیام‌های در صف: حذف‌نشده، زمان شروع ارسال رسیده و یک دقیقه از تلاش قبلی گذشته باشد
            var due = new List<long>();
            // At most 20 rows per tick, oldest ID first; the rest wait for later ticks. Each row
            // must also be one minute past its last try.
            Query("SELECT TOP 20 d.MessageDetailsID FROM dbo.TblMessageDetails d JOIN dbo.TblMessageManagment m ON m.MessageID=d.MessageID "
                + "WHERE d.SendState=@q AND m.Recycle=@exist AND (m.MessageSendFromDateTime IS NULL OR m.MessageSendFromDateTime<=GETDATE()) "
                + "AND (d.LastTryTime IS NULL OR d.LastTryTime < DATEADD(second,-60,GETDATE())) ORDER BY d.MessageDetailsID",
                  p => { p.Add("@q", System.Data.SqlDbType.TinyInt).Value = StateQueued; p.Add("@exist", System.Data.SqlDbType.TinyInt).Value = exist; },
                  r => due.Add(r.GetInt64(0)));

            if (due.Count == 0) return;
            // The network check comes after expiry and selection, so deadlines are still enforced
            // while offline.
            if (!NetworkInterface.GetIsNetworkAvailable()) return; // بدون شبکه تلاشی انجام نمی‌شود

            foreach (long pid in due)
            {
                ApiResult r = TrySend(pid, 60);
                // The loop stops at the first Offline result; that row and the rest stay queued. A
                // null from a lost claim just moves on to the next row.
                if (r != null && r.Failure == ApiFailure.Offline) return; // اینترنت قطع شد. بقیه نوبت بعد
            }
        }

        //------------------------------------------------------------------------------------
        private static int Execute(string sql, Action<SqlParameterCollection> parameters)
        {
            // Suppressing any ambient transaction makes each queue update commit on its own,
            // independent of a caller's TransactionScope.
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                // Parameters are filled in before the connection opens, and each call uses its own
                // connection.
                parameters(cmd.Parameters);
                con.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        private static void Query(string sql, Action<SqlParameterCollection> parameters, Action<SqlDataReader> row)
        {
            using (new TransactionScope(TransactionScopeOption.Suppress))
            using (SqlConnection con = new SqlConnection(clsPublic.strConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                parameters(cmd.Parameters);
                con.Open();
                using (SqlDataReader r = cmd.ExecuteReader())
                    while (r.Read()) row(r);
            }
        }
    }
}
