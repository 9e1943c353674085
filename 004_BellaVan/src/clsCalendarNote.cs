/*
 * Stores per-user calendar notes and timed reminders in one SQL Server table, which is created or
 * widened on first use for each connection string. Every public method opens its own connection
 * through Open, which runs EnsureTable under a lock before returning the connection. Ordinary
 * notes are listed, added, edited, marked done and deleted only for the current user in
 * clsPublic.shortUserID, while reminder rows take an explicit user and move through the
 * RemindState column. A delivering caller lists rows with DueReminders, must win ClaimReminder for
 * a row before delivering it, and then records the outcome with FinishReminder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace BellaVan
{
    /// <summary>
    /// One row as mapped by Read; Read does not set IsAppt, so it stays false unless a caller sets
    /// it.
    /// </summary>
    public class CalendarNote
    {
        public int NoteID { get; set; }
        public DateTime NoteDate { get; set; }
        public string Text { get; set; }
        public bool IsDone { get; set; }
        // یادآوری زمان‌دار اختیاری. وقتی در پایگاه خالی است، یادداشت عادی است.
        public DateTime? RemindAt { get; set; }

        public bool IsAppt { get; set; }

        /// <summary>
        /// A timed note shows its reminder time as 24-hour HH:mm, formatted with the invariant
        /// culture and passed through clsDigits.Convert, followed by two spaces and the text; for
        /// example, a reminder at 14:05 shows the clock sign, the converted "14:05" and then the
        /// text. A note without RemindAt shows only its text.
        /// </summary>
        public string Display => RemindAt == null ? Text : "⏰ " +
            clsDigits.Convert(RemindAt.Value.ToString("HH:mm",
                System.Globalization.CultureInfo.InvariantCulture)) + "  " + Text;
    }

    /// <summary>
    /// A pending reminder as returned by DueReminders; Via, Channel and Chat hold 0 where the
    /// database columns are null.
    /// </summary>
    public class DueReminder
    {
        public int NoteID { get; set; }
        public short UserID { get; set; }
        public string Text { get; set; }
        public DateTime RemindAt { get; set; }
        public byte Via { get; set; }
        public byte Channel { get; set; }
        public long Chat { get; set; }
    }

    internal static class clsCalendarNote
    {
        /// <summary>
        /// Matches the NVARCHAR(1000) NoteText column, and Clean truncates to it so inserts and
        /// updates fit.
        /// </summary>
        public const int MaxTextLength = 1000;
        /// <summary>
        /// Values of the RemindState column, which ordinary notes leave null. The SQL in SetDone,
        /// DueReminders, ClaimReminder and FinishReminder uses the literals 1, 2 and 5, and the
        /// literal 4 for RemindViaPhone, rather than these constants, so changing a value here also
        /// requires changing that SQL.
        /// </summary>
        public const byte RemindPending = 1;
        public const byte RemindSent = 2;
        public const byte RemindFailed = 3;
        public const byte RemindCancelled = 5;

        // Telephone contact: the call or a sent message is enough; nothing to claim or deliver.
        public const byte RemindViaPhone = 4;

        /// <summary>
        /// The caller owns and must dispose the returned open connection; the table exists by the
        /// time it is returned.
        /// </summary>
        internal static SqlConnection Open()
        {
            SqlConnection con = new SqlConnection(clsPublic.strConnectionString);
            con.Open();
            EnsureTable(con);
            return con;
        }

        /// <summary>
        /// The lock keeps concurrent openers from running the DDL at the same time.
        /// </summary>
        private static readonly object ensureLock = new object();
        /// <summary>
        /// Remembers the connection string whose schema was last checked; if
        /// clsPublic.strConnectionString changes, the next Open checks again.
        /// </summary>
        private static string ensuredFor;

        /// <summary>
        /// Creates the table and its user/date index if absent, then adds each reminder column that
        /// COL_LENGTH reports missing, then adds the state/time index. On a SqlException it
        /// rethrows only if the table itself is missing. Otherwise the string is still marked as
        /// checked, so a column that could not be added is not retried until the connection string
        /// changes.
        /// </summary>
        private static void EnsureTable(SqlConnection con)
        {
            lock (ensureLock)
            {
                // Skips all DDL once this connection string has been handled.
                if (ensuredFor == clsPublic.strConnectionString) return;
                // Older installations can update separate database and application builds.
                // If the table already exists, it is usable even while the newest
                // reminder columns could not be added on this exact connection.
                string[] columns =
                {
                    "RemindAt DATETIME NULL",
                    "RemindState TINYINT NULL",
                    "RemindVia TINYINT NULL",
                    "RemindChannel TINYINT NULL",
                    "RemindChat BIGINT NULL",
                    // زمان آخرین برداشت وظیفه؛ یادآوری‌های همزمان را تنها یک بار پردازش می‌کند.
                    "RemindTryAt DATETIME NULL",
                    // شمارنده تلاش‌های پردازش
                    "RemindTries SMALLINT NULL",
                    "RemindSentAt DATETIME NULL",
                    "RemindError NVARCHAR(300) NULL"
                };
                // A connection whose login lacks the permission to create database objects
                // still works when the table already exists.
                try
                {
                    using (SqlCommand c = new SqlCommand(
                        "IF OBJECT_ID(N'[dbo].[TblCalendarNote]', N'U') IS NULL " +
                        "CREATE TABLE [dbo].[TblCalendarNote] ( " +
                        "[NoteID] INT IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblCalendarNote] PRIMARY KEY, " +
                        "[UserID] SMALLINT NOT NULL, " +
                        "[NoteDate] DATE NOT NULL, " +
                        "[NoteText] NVARCHAR(1000) NOT NULL, " +
                        "[IsDone] BIT NOT NULL CONSTRAINT [DF_TblCalendarNote_IsDone] DEFAULT (0), " +
                        "[CreatedAt] DATETIME NOT NULL CONSTRAINT [DF_TblCalendarNote_CreatedAt] DEFAULT (GETDATE()))",
                        con))
                    {
                        c.ExecuteNonQuery();
                    }
                    using (SqlCommand c = new SqlCommand(
                        "IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name = N'IX_TblCalendarNote_User_Date' AND object_id = OBJECT_ID(N'[dbo].[TblCalendarNote]')) " +
                        "CREATE INDEX [IX_TblCalendarNote_User_Date] ON [dbo].[TblCalendarNote] ([UserID], [NoteDate])",
                        con))
                    {
                        c.ExecuteNonQuery();
                    }
                    foreach (string column in columns)
                    {
                        // The column name is the text before the first space; for example,
                        // "RemindTries SMALLINT NULL" gives "RemindTries". The COL_LENGTH test on
                        // that name keeps repeated runs from adding a column twice.
                        string name = column.Substring(0, column.IndexOf(' '));
                        using (SqlCommand c = new SqlCommand(
                            "IF COL_LENGTH(N'dbo.TblCalendarNote', N'" + name + "') IS NULL " +
                            "ALTER TABLE [dbo].[TblCalendarNote] ADD " + column, con))
                        {
                            c.ExecuteNonQuery();
                        }
                    }
                    // Runs after the loop because it indexes RemindState and RemindAt, which the
                    // loop may have just added; DueReminders filters on these two columns.
                    using (SqlCommand c = new SqlCommand(
                        "IF NOT EXISTS (SELECT * FROM sys.indexes WHERE name = N'IX_TblCalendarNote_Remind' AND object_id = OBJECT_ID(N'[dbo].[TblCalendarNote]')) " +
                        "CREATE INDEX [IX_TblCalendarNote_Remind] ON [dbo].[TblCalendarNote] ([RemindState], [RemindAt])",
                        con))
                    {
                        c.ExecuteNonQuery();
                    }
                }
                catch (SqlException)
                {
                    using (SqlCommand exists = new SqlCommand(
                        "SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblCalendarNote]', N'U') IS NULL THEN 0 ELSE 1 END", con))
                    {
                        // The bare throw rethrows the original SqlException when the table does
                        // not exist.
                        if ((int)exists.ExecuteScalar() == 0) throw;
                    }
                }
                // Reached both on success and on a tolerated failure.
                ensuredFor = clsPublic.strConnectionString;
            }
        }

        /// <summary>
        /// Maps columns by position as NoteID, NoteDate, NoteText, IsDone, RemindAt, so every
        /// SELECT passed here must list them in that order; a null RemindAt becomes a null
        /// property.
        /// </summary>
        private static List<CalendarNote> Read(SqlCommand cmd)
        {
            List<CalendarNote> list = new List<CalendarNote>();
            using (SqlDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    list.Add(new CalendarNote
                    {
                        NoteID = r.GetInt32(0),
                        NoteDate = r.GetDateTime(1),
                        Text = r.GetString(2),
                        IsDone = r.GetBoolean(3),
                        RemindAt = r.IsDBNull(4) ? (DateTime?)null : r.GetDateTime(4)
                    });
                }
            }
            return list;
        }

        // Notes of this user between two dates, inclusive.
        public static List<CalendarNote> Between(DateTime from, DateTime to)
        {
            // Both bounds are cut to dates and BETWEEN includes both ends; if from is after to, no
            // rows match. SQL Server sorts nulls first in ascending order, so within a day the
            // untimed notes come before the timed ones.
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(
                "SELECT [NoteID], [NoteDate], [NoteText], [IsDone], [RemindAt] " +
                "FROM [dbo].[TblCalendarNote] " +
                "WHERE [UserID] = @user AND [NoteDate] BETWEEN @from AND @to " +
                "ORDER BY [NoteDate], [RemindAt], [NoteID]", con))
            {
                cmd.Parameters.Add("@user", SqlDbType.SmallInt).Value = clsPublic.shortUserID;
                cmd.Parameters.Add("@from", SqlDbType.Date).Value = from.Date;
                cmd.Parameters.Add("@to", SqlDbType.Date).Value = to.Date;
                return Read(cmd);
            }
        }

        // یادداشت‌های انجام‌نشده این کاربر تا چند روز آینده (شامل یادداشت‌های گذشته).
        public static List<CalendarNote> Reminders(int days)
        {
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(
                "SELECT [NoteID], [NoteDate], [NoteText], [IsDone], [RemindAt] " +
                "FROM [dbo].[TblCalendarNote] " +
                "WHERE [UserID] = @user AND [IsDone] = 0 AND [NoteDate] <= @to " +
                "ORDER BY [NoteDate], [RemindAt], [NoteID]", con))
            {
                cmd.Parameters.Add("@user", SqlDbType.SmallInt).Value = clsPublic.shortUserID;
                // A negative days value is raised to 0, so the range always reaches at least
                // today. There is no lower bound, so overdue undone notes are included; for
                // example, days = 3 on a Monday returns every undone note up to Thursday.
                cmd.Parameters.Add("@to", SqlDbType.Date).Value = DateTime.Today.AddDays(Math.Max(0, days));
                return Read(cmd);
            }
        }

        public static void Add(DateTime date, string text)
        {
            text = Clean(text);
            // Blank input is silently ignored. A new row gets IsDone 0 and CreatedAt from the
            // column defaults, and no reminder fields.
            if (text.Length == 0) return;
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(
                "INSERT INTO [dbo].[TblCalendarNote] ([UserID], [NoteDate], [NoteText]) " +
                "VALUES (@user, @date, @text)", con))
            {
                cmd.Parameters.Add("@user", SqlDbType.SmallInt).Value = clsPublic.shortUserID;
                cmd.Parameters.Add("@date", SqlDbType.Date).Value = date.Date;
                cmd.Parameters.Add("@text", SqlDbType.NVarChar, MaxTextLength).Value = text;
                cmd.ExecuteNonQuery();
            }
        }

        public static void UpdateText(int noteId, string text)
        {
            text = Clean(text);
            // Empty text after cleaning leaves the note unchanged; the @user condition leaves
            // notes of other users untouched.
            if (text.Length == 0) return;
            Execute("UPDATE [dbo].[TblCalendarNote] SET [NoteText] = @text " +
                "WHERE [NoteID] = @id AND [UserID] = @user",
                noteId, new SqlParameter("@text", SqlDbType.NVarChar, MaxTextLength) { Value = text });
        }

        public static void SetDone(int noteId, bool done)
        {
            // Marking a note done turns a pending reminder (1) into cancelled (5), so DueReminders
            // no longer returns it. Marking it undone does not restore the pending state, and sent
            // or failed states are kept.
            Execute("UPDATE [dbo].[TblCalendarNote] SET [IsDone] = @done, " +
                "[RemindState] = CASE WHEN [RemindState] = 1 AND @done = 1 THEN 5 ELSE [RemindState] END " +
                "WHERE [NoteID] = @id AND [UserID] = @user",
                noteId, new SqlParameter("@done", SqlDbType.Bit) { Value = done });
        }

        public static void Delete(int noteId)
        {
            // Archive and delete run in one transaction. If either throws, the transaction is
            // disposed without Commit and rolls back, so the row is not removed without its
            // archived copy. ArchiveForDelete gets its own parameter objects because a
            // SqlParameter can belong to only one command.
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                clsRecycleBin.ArchiveForDelete(con, tx, "dbo.TblCalendarNote", "یادداشت تقویم",
                    "[NoteID] = @id AND [UserID] = @user",
                    new[] {
                        new SqlParameter("@id", SqlDbType.Int) { Value = noteId },
                        new SqlParameter("@user", SqlDbType.SmallInt) { Value = clsPublic.shortUserID }
                    }, true);
                using (SqlCommand cmd = new SqlCommand(
                    "DELETE FROM [dbo].[TblCalendarNote] " +
                    "WHERE [NoteID] = @id AND [UserID] = @user", con, tx))
                {
                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = noteId;
                    cmd.Parameters.Add("@user", SqlDbType.SmallInt).Value = clsPublic.shortUserID;
                    cmd.ExecuteNonQuery();
                }
                tx.Commit();
            }
        }

        // یادآوری زمان‌دار، به شکل یک ردیف مستقل تقویم در وضعیت در انتظار ثبت می‌شود.
        public static int AddReminder(short userId, DateTime at, string text, byte via, byte channel, long chat)
        {
            // Unlike Add, empty text throws an InvalidOperationException here, and the owner comes
            // from userId rather than from the current user.
            text = Clean(text);
            if (text.Length == 0) throw new InvalidOperationException("متن یادآوری خالی است.");
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(
                "INSERT INTO [dbo].[TblCalendarNote] ([UserID], [NoteDate], [NoteText], [RemindAt], [RemindState], [RemindVia], [RemindChannel], [RemindChat]) " +
                "VALUES (@user, @date, @text, @at, 1, @via, @channel, @chat); SELECT CAST(SCOPE_IDENTITY() AS INT)", con))
            {
                cmd.Parameters.Add("@user", SqlDbType.SmallInt).Value = userId;
                // NoteDate is the reminder's day, so the reminder also appears in Between and
                // Reminders for that day.
                cmd.Parameters.Add("@date", SqlDbType.Date).Value = at.Date;
                cmd.Parameters.Add("@text", SqlDbType.NVarChar, MaxTextLength).Value = text;
                // Seconds and fractions are dropped; for example, 09:30:47.250 is stored as
                // 09:30:00, which matches the HH:mm shown by Display.
                cmd.Parameters.Add("@at", SqlDbType.DateTime).Value = new DateTime(at.Year, at.Month, at.Day, at.Hour, at.Minute, 0);
                cmd.Parameters.Add("@via", SqlDbType.TinyInt).Value = via;
                cmd.Parameters.Add("@channel", SqlDbType.TinyInt).Value = channel;
                cmd.Parameters.Add("@chat", SqlDbType.BigInt).Value = chat;
                // SCOPE_IDENTITY returns the NoteID inserted by this batch, and the cast to INT
                // lets the result unbox to int.
                return ((int)cmd.ExecuteScalar());
            }
        }

        // یادآوری‌های سررسیده: وضعیت در انتظار و زمان فرا رسیده.
        public static List<DueReminder> DueReminders()
        {
            // Returns at most 20 rows, oldest first: pending reminders whose time has passed by
            // the database clock, excluding telephone reminders and rows claimed in the last 60
            // seconds. Listing a row does not claim it.
            List<DueReminder> list = new List<DueReminder>();
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(
                // Telephone reminders are never delivered by a worker.
                "SELECT TOP 20 [NoteID], [UserID], [NoteText], [RemindAt], ISNULL([RemindVia], 0), ISNULL([RemindChannel], 0), ISNULL([RemindChat], 0) " +
                "FROM [dbo].[TblCalendarNote] " +
                "WHERE [RemindState] = 1 AND ISNULL([RemindVia], 0) <> 4 AND [RemindAt] <= GETDATE() " +
                "AND ([RemindTryAt] IS NULL OR [RemindTryAt] < DATEADD(second, -60, GETDATE())) ORDER BY [RemindAt]", con))
            using (SqlDataReader r = cmd.ExecuteReader())
            {
                while (r.Read())
                {
                    list.Add(new DueReminder
                    {
                        NoteID = r.GetInt32(0),
                        UserID = r.GetInt16(1),
                        Text = r.GetString(2),
                        RemindAt = r.GetDateTime(3),
                        Via = r.GetByte(4),
                        Channel = r.GetByte(5),
                        Chat = r.GetInt64(6)
                    });
                }
            }
            return list;
        }

        // برداشت وظیفه اتمیک: UPDATE همراه با تعداد ردیف تنها برای یک پردازشگر موفق می‌شود.
        public static bool ClaimReminder(int noteId)
        {
            // Repeats the pending-state and 60-second tests inside a single UPDATE, so when two
            // workers race for the same row only one still matches and gets one affected row. A
            // claim that is not finished within 60 seconds becomes claimable again, and
            // RemindTries counts every claim.
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(
                "UPDATE [dbo].[TblCalendarNote] SET [RemindTryAt] = GETDATE(), [RemindTries] = ISNULL([RemindTries], 0) + 1 " +
                "WHERE [NoteID] = @id AND [RemindState] = 1 AND ([RemindTryAt] IS NULL OR [RemindTryAt] < DATEADD(second, -60, GETDATE()))", con))
            {
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = noteId;
                return cmd.ExecuteNonQuery() == 1; // only one worker may own the row
            }
        }

        // State: RemindSent or RemindFailed.
        public static void FinishReminder(int noteId, byte state, string error)
        {
            // RemindSentAt is stamped only when state is 2, and a failed state keeps any earlier
            // sent time. The error is cut to 300 characters to fit its column, and a null error is
            // stored as a database null.
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(
                "UPDATE [dbo].[TblCalendarNote] SET [RemindState] = @state, [RemindError] = @error, " +
                "[RemindSentAt] = CASE WHEN @state = 2 THEN GETDATE() ELSE [RemindSentAt] END " +
                "WHERE [NoteID] = @id", con))
            {
                cmd.Parameters.Add("@state", SqlDbType.TinyInt).Value = state;
                string e = error != null && error.Length > 300 ? error.Substring(0, 300) : error;
                cmd.Parameters.Add("@error", SqlDbType.NVarChar, 300).Value = (object)e ?? System.DBNull.Value;
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = noteId;
                cmd.ExecuteNonQuery();
            }
        }

        private static void Execute(string sql, int noteId, params SqlParameter[] extra)
        {
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = noteId;
                cmd.Parameters.Add("@user", SqlDbType.SmallInt).Value = clsPublic.shortUserID;
                cmd.Parameters.AddRange(extra);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Null becomes empty, surrounding whitespace is trimmed, and anything past 1000 characters
        /// is dropped; for example, 1,200 characters keep the first 1,000.
        /// </summary>
        private static string Clean(string text)
        {
            text = (text ?? "").Trim();
            return text.Length > MaxTextLength ? text.Substring(0, MaxTextLength) : text;
        }
    }
}
