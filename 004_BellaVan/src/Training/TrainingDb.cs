/*
 * Data layer for the training module, built on raw SQL through the LINQ to SQL data context.
 * Ensure runs guarded schema scripts once per connection string, and Read, Exec and Query run
 * commands after Prepare rewrites null arguments into literal NULL. InsertMany batches multi-row
 * inserts under the parameter limit. Courses, Course and CoursesWithDetails read course heads with
 * subquery counters and fill child lists in chunks of 300 ids through LoadDetails. Save rewrites a
 * course and all of its child rows inside one Db.Save call. Delete only sets Recycle and records
 * an audit entry that can restore it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BellaVan.Core;
using BellaVan.Letters;

namespace BellaVan.Training
{
    /// <summary>وضعیت دوره و دانشجو در آموزش.</summary>
    public static partial class TrainingDb
    {
        /// <summary>
        /// Connection string for which every script has run. Ensure compares against it so that the
        /// scripts run once per database per process.
        /// </summary>
        static string ensuredFor;
        static readonly object ensureLock = new object();

        /// <summary>
        /// Each script is guarded by an existence check (OBJECT_ID, COL_LENGTH or sys.columns), so
        /// running it again changes nothing. Scripts run in array order, so a table is created
        /// before any later ALTER adds columns to it. A new schema change belongs at the end, with
        /// its own guard.
        /// </summary>
        static readonly string[] Scripts =
        {
            @"IF OBJECT_ID(N'[dbo].[TblTrainingCourse]', N'U') IS NULL
BEGIN
CREATE TABLE [dbo].[TblTrainingCourse](
    [CourseID] bigint IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblTrainingCourse] PRIMARY KEY,
    [Number] bigint NOT NULL,
    [Title] nvarchar(200) NOT NULL,
    [Category] nvarchar(100) NOT NULL CONSTRAINT [DF_TblTrainingCourse_Category] DEFAULT (N''),
    [TeacherID] bigint NOT NULL CONSTRAINT [DF_TblTrainingCourse_TeacherID] DEFAULT (0),
    [TeacherName] nvarchar(200) NOT NULL CONSTRAINT [DF_TblTrainingCourse_TeacherName] DEFAULT (N''),
    [Location] nvarchar(200) NOT NULL CONSTRAINT [DF_TblTrainingCourse_Location] DEFAULT (N''),
    [StartDate] date NOT NULL,
    [EndDate] date NULL,
    [Hours] decimal(9,2) NOT NULL CONSTRAINT [DF_TblTrainingCourse_Hours] DEFAULT (0),
    [Capacity] int NOT NULL CONSTRAINT [DF_TblTrainingCourse_Capacity] DEFAULT (0),
    [PassScore] decimal(9,2) NULL,
    [Status] tinyint NOT NULL CONSTRAINT [DF_TblTrainingCourse_Status] DEFAULT (1),
    [Description] nvarchar(1000) NOT NULL CONSTRAINT [DF_TblTrainingCourse_Description] DEFAULT (N''),
    [UserID] smallint NOT NULL,
    [CreatedAt] datetime NOT NULL CONSTRAINT [DF_TblTrainingCourse_CreatedAt] DEFAULT (GETDATE()),
    [ModifiedBy] smallint NOT NULL CONSTRAINT [DF_TblTrainingCourse_ModifiedBy] DEFAULT (0),
    [ModifiedAt] datetime NOT NULL CONSTRAINT [DF_TblTrainingCourse_ModifiedAt] DEFAULT (GETDATE()),
    [CountOfChange] int NOT NULL CONSTRAINT [DF_TblTrainingCourse_CountOfChange] DEFAULT (0),
    [Recycle] bit NOT NULL CONSTRAINT [DF_TblTrainingCourse_Recycle] DEFAULT (0));
CREATE INDEX [IX_TblTrainingCourse_Date] ON [dbo].[TblTrainingCourse] ([Recycle], [StartDate]);
CREATE INDEX [IX_TblTrainingCourse_Number] ON [dbo].[TblTrainingCourse] ([Number]);
CREATE INDEX [IX_TblTrainingCourse_Teacher] ON [dbo].[TblTrainingCourse] ([TeacherID]);
END",
            @"IF OBJECT_ID(N'[dbo].[TblTrainingSession]', N'U') IS NULL
BEGIN
CREATE TABLE [dbo].[TblTrainingSession](
    [SessionKey] uniqueidentifier NOT NULL CONSTRAINT [PK_TblTrainingSession] PRIMARY KEY,
    [CourseID] bigint NOT NULL,
    [RowNo] int NOT NULL,
    [SessionDate] date NOT NULL,
    [FromTime] nvarchar(5) NOT NULL CONSTRAINT [DF_TblTrainingSession_FromTime] DEFAULT (N''),
    [ToTime] nvarchar(5) NOT NULL CONSTRAINT [DF_TblTrainingSession_ToTime] DEFAULT (N''),
    [Hours] decimal(7,2) NOT NULL CONSTRAINT [DF_TblTrainingSession_Hours] DEFAULT (0),
    [Topic] nvarchar(300) NOT NULL CONSTRAINT [DF_TblTrainingSession_Topic] DEFAULT (N''),
    [Description] nvarchar(500) NOT NULL CONSTRAINT [DF_TblTrainingSession_Description] DEFAULT (N''));
CREATE INDEX [IX_TblTrainingSession_Course] ON [dbo].[TblTrainingSession] ([CourseID], [RowNo]);
END",
            @"IF OBJECT_ID(N'[dbo].[TblTrainingMember]', N'U') IS NULL
BEGIN
CREATE TABLE [dbo].[TblTrainingMember](
    [MemberKey] uniqueidentifier NOT NULL CONSTRAINT [PK_TblTrainingMember] PRIMARY KEY,
    [CourseID] bigint NOT NULL,
    [RowNo] int NOT NULL,
    [CustomerID] bigint NOT NULL CONSTRAINT [DF_TblTrainingMember_CustomerID] DEFAULT (0),
    [Name] nvarchar(200) NOT NULL,
    [NationalCode] nvarchar(20) NOT NULL CONSTRAINT [DF_TblTrainingMember_NationalCode] DEFAULT (N''),
    [Status] tinyint NOT NULL CONSTRAINT [DF_TblTrainingMember_Status] DEFAULT (1),
    [Score] decimal(9,2) NULL,
    [CertificateNo] nvarchar(50) NOT NULL CONSTRAINT [DF_TblTrainingMember_CertificateNo] DEFAULT (N''),
    [CertificateDate] date NULL,
    [Description] nvarchar(500) NOT NULL CONSTRAINT [DF_TblTrainingMember_Description] DEFAULT (N''));
CREATE INDEX [IX_TblTrainingMember_Course] ON [dbo].[TblTrainingMember] ([CourseID], [RowNo]);
CREATE INDEX [IX_TblTrainingMember_Customer] ON [dbo].[TblTrainingMember] ([CustomerID]);
CREATE INDEX [IX_TblTrainingMember_NationalCode] ON [dbo].[TblTrainingMember] ([NationalCode]);
END",
            @"IF OBJECT_ID(N'[dbo].[TblTrainingAttendance]', N'U') IS NULL
BEGIN
CREATE TABLE [dbo].[TblTrainingAttendance](
    [SessionKey] uniqueidentifier NOT NULL,
    [MemberKey] uniqueidentifier NOT NULL,
    [CourseID] bigint NOT NULL,
    [State] tinyint NOT NULL,
    CONSTRAINT [PK_TblTrainingAttendance] PRIMARY KEY ([SessionKey], [MemberKey]));
CREATE INDEX [IX_TblTrainingAttendance_Course] ON [dbo].[TblTrainingAttendance] ([CourseID]);
END",
            @"IF OBJECT_ID(N'[dbo].[TblTrainingStage]', N'U') IS NULL
BEGIN
CREATE TABLE [dbo].[TblTrainingStage](
    [StageKey] uniqueidentifier NOT NULL CONSTRAINT [PK_TblTrainingStage] PRIMARY KEY,
    [CourseID] bigint NOT NULL,
    [RowNo] int NOT NULL,
    [Title] nvarchar(200) NOT NULL,
    [PlannedDate] date NULL,
    [DoneDate] date NULL,
    [Done] bit NOT NULL CONSTRAINT [DF_TblTrainingStage_Done] DEFAULT (0),
    [Description] nvarchar(500) NOT NULL CONSTRAINT [DF_TblTrainingStage_Description] DEFAULT (N''));
CREATE INDEX [IX_TblTrainingStage_Course] ON [dbo].[TblTrainingStage] ([CourseID], [RowNo]);
END",
            @"IF OBJECT_ID(N'[dbo].[TblTrainingLayout]', N'U') IS NULL
CREATE TABLE [dbo].[TblTrainingLayout](
    [LayoutKey] nvarchar(60) NOT NULL CONSTRAINT [PK_TblTrainingLayout] PRIMARY KEY,
    [Layout] nvarchar(max) NOT NULL,
    [ModifiedBy] smallint NOT NULL CONSTRAINT [DF_TblTrainingLayout_ModifiedBy] DEFAULT (0),
    [ModifiedAt] datetime NOT NULL CONSTRAINT [DF_TblTrainingLayout_ModifiedAt] DEFAULT (GETDATE()))",
            @"IF OBJECT_ID(N'[dbo].[TblTrainingTeacher]', N'U') IS NULL
BEGIN
CREATE TABLE [dbo].[TblTrainingTeacher](
    [CourseID] bigint NOT NULL,
    [RowNo] int NOT NULL,
    [TeacherID] bigint NOT NULL,
    [Name] nvarchar(200) NOT NULL CONSTRAINT [DF_TblTrainingTeacher_Name] DEFAULT (N''),
    CONSTRAINT [PK_TblTrainingTeacher] PRIMARY KEY ([CourseID], [RowNo]));
CREATE INDEX [IX_TblTrainingTeacher_Teacher] ON [dbo].[TblTrainingTeacher] ([TeacherID]);
END",
            @"IF COL_LENGTH(N'[dbo].[TblTrainingCourse]', N'ShowAllTeachers') IS NULL
ALTER TABLE [dbo].[TblTrainingCourse] ADD [ShowAllTeachers] bit NOT NULL CONSTRAINT [DF_TblTrainingCourse_ShowAllTeachers] DEFAULT (1)",
            @"IF EXISTS (SELECT 1 FROM sys.columns WHERE object_id = OBJECT_ID(N'[dbo].[TblTrainingCourse]') AND name = N'TeacherName' AND max_length < 1000)
ALTER TABLE [dbo].[TblTrainingCourse] ALTER COLUMN [TeacherName] nvarchar(500) NOT NULL",
            @"IF EXISTS (SELECT 1 FROM sys.columns WHERE object_id = OBJECT_ID(N'[dbo].[TblTrainingCourse]') AND name = N'Location' AND max_length < 2000)
ALTER TABLE [dbo].[TblTrainingCourse] ALTER COLUMN [Location] nvarchar(1000) NOT NULL",
            @"IF OBJECT_ID(N'[dbo].[TblTrainingCourseField]', N'U') IS NULL
CREATE TABLE [dbo].[TblTrainingCourseField](
    [FieldID] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblTrainingCourseField] PRIMARY KEY,
    [Caption] nvarchar(100) NOT NULL,
    [FieldType] tinyint NOT NULL CONSTRAINT [DF_TblTrainingCourseField_FieldType] DEFAULT (0),
    [ListItems] nvarchar(1000) NOT NULL CONSTRAINT [DF_TblTrainingCourseField_ListItems] DEFAULT (N''),
    [Required] bit NOT NULL CONSTRAINT [DF_TblTrainingCourseField_Required] DEFAULT (0),
    [IsActive] bit NOT NULL CONSTRAINT [DF_TblTrainingCourseField_IsActive] DEFAULT (1),
    [DefaultValue] nvarchar(200) NOT NULL CONSTRAINT [DF_TblTrainingCourseField_DefaultValue] DEFAULT (N''),
    [SortOrder] int NOT NULL CONSTRAINT [DF_TblTrainingCourseField_SortOrder] DEFAULT (0))",
            @"IF OBJECT_ID(N'[dbo].[TblTrainingCourseValue]', N'U') IS NULL
BEGIN
CREATE TABLE [dbo].[TblTrainingCourseValue](
    [CourseID] bigint NOT NULL,
    [FieldID] int NOT NULL,
    [FieldValue] nvarchar(1000) NOT NULL CONSTRAINT [DF_TblTrainingCourseValue_FieldValue] DEFAULT (N''),
    CONSTRAINT [PK_TblTrainingCourseValue] PRIMARY KEY ([CourseID], [FieldID]));
CREATE INDEX [IX_TblTrainingCourseValue_Field] ON [dbo].[TblTrainingCourseValue] ([FieldID]);
END",
            @"IF COL_LENGTH(N'[dbo].[TblTrainingStage]', N'StartTime') IS NULL
ALTER TABLE [dbo].[TblTrainingStage] ADD [StartTime] nvarchar(5) NOT NULL CONSTRAINT [DF_TblTrainingStage_StartTime] DEFAULT (N'')",
            @"IF COL_LENGTH(N'[dbo].[TblTrainingStage]', N'EndDate') IS NULL
ALTER TABLE [dbo].[TblTrainingStage] ADD [EndDate] date NULL",
            @"IF COL_LENGTH(N'[dbo].[TblTrainingStage]', N'EndTime') IS NULL
ALTER TABLE [dbo].[TblTrainingStage] ADD [EndTime] nvarchar(5) NOT NULL CONSTRAINT [DF_TblTrainingStage_EndTime] DEFAULT (N'')",
            @"IF COL_LENGTH(N'[dbo].[TblTrainingStage]', N'DaysManual') IS NULL
ALTER TABLE [dbo].[TblTrainingStage] ADD [DaysManual] int NULL",
            @"IF COL_LENGTH(N'[dbo].[TblTrainingStage]', N'HoursManual') IS NULL
ALTER TABLE [dbo].[TblTrainingStage] ADD [HoursManual] decimal(9,2) NULL",
            @"IF COL_LENGTH(N'[dbo].[TblTrainingCourse]', N'ExecutorRank') IS NULL
ALTER TABLE [dbo].[TblTrainingCourse] ADD [ExecutorRank] nvarchar(500) NOT NULL CONSTRAINT [DF_TblTrainingCourse_ExecutorRank] DEFAULT (N'')",
            @"IF COL_LENGTH(N'[dbo].[TblTrainingCourse]', N'ApproverRank') IS NULL
ALTER TABLE [dbo].[TblTrainingCourse] ADD [ApproverRank] nvarchar(500) NOT NULL CONSTRAINT [DF_TblTrainingCourse_ApproverRank] DEFAULT (N'')",
            @"IF COL_LENGTH(N'[dbo].[TblTrainingStage]', N'TeacherID') IS NULL
ALTER TABLE [dbo].[TblTrainingStage] ADD [TeacherID] bigint NOT NULL CONSTRAINT [DF_TblTrainingStage_TeacherID] DEFAULT (0)",
            @"IF COL_LENGTH(N'[dbo].[TblTrainingStage]', N'TeacherName') IS NULL
ALTER TABLE [dbo].[TblTrainingStage] ADD [TeacherName] nvarchar(200) NOT NULL CONSTRAINT [DF_TblTrainingStage_TeacherName] DEFAULT (N'')",
            @"IF COL_LENGTH(N'[dbo].[TblTrainingStage]', N'Location') IS NULL
ALTER TABLE [dbo].[TblTrainingStage] ADD [Location] nvarchar(200) NOT NULL CONSTRAINT [DF_TblTrainingStage_Location] DEFAULT (N'')",
            @"IF COL_LENGTH(N'[dbo].[TblTrainingMember]', N'Quality') IS NULL
ALTER TABLE [dbo].[TblTrainingMember] ADD [Quality] nvarchar(30) NOT NULL CONSTRAINT [DF_TblTrainingMember_Quality] DEFAULT (N'')"
        };

        /// <summary>جدول\u200Cهای آموزش را می\u200Cسازد؛ در کاتالوگ موجود، فقط هر چیزِ جا افتاده.</summary>
        public static void Ensure()
        {
            // Fast check without the lock. The check after taking the lock makes sure only one
            // thread runs the scripts.
            if (ensuredFor == clsPublic.strConnectionString) return;
            lock (ensureLock)
            {
                if (ensuredFor == clsPublic.strConnectionString) return;
                // Suppress runs the DDL outside any ambient transaction, so a caller's open
                // transaction does not take in the schema changes.
                using (new System.Transactions.TransactionScope(System.Transactions.TransactionScopeOption.Suppress))
                using (var db = Db.NewContext())
                {
                    foreach (var sql in Scripts)
                    {
                        // On a SqlException, the first [dbo].[Name] in the script is taken as the
                        // table name and checked for existence. The error is ignored if that table
                        // exists and rethrown if it does not. For column scripts, this is the
                        // table being altered.
                        try { db.ExecuteCommand(sql); }
                        catch (System.Data.SqlClient.SqlException)
                        {
                            string name = Regex.Match(sql, @"\[dbo\]\.\[(\w+)\]").Groups[1].Value;
                            var exists = db.ExecuteQuery<int>(
                                "SELECT CASE WHEN OBJECT_ID(N'[dbo].[" + name + "]', N'U') IS NULL THEN 0 ELSE 1 END").First();
                            if (exists == 0) throw;
                        }
                    }
                }
                // Set only after every script succeeded. A rethrown error leaves it unset, so the
                // next call tries again.
                ensuredFor = clsPublic.strConnectionString;
            }
        }

        #region اجرای دستور

        static readonly Regex Placeholder = new Regex(@"\{(\d+)\}");

        /// <summary>
        /// Replaces each placeholder whose argument is null with the literal NULL and renumbers the
        /// rest. For example, "{0}, {1}, {2}" with ("a", null, 5) becomes "{0}, NULL, {1}" with
        /// ("a", 5).
        /// </summary>
        static void Prepare(ref string sql, ref object[] args)
        {
            // Without any null argument, the SQL and the arguments are left unchanged.
            if (args == null || !args.Any(a => a == null)) return;
            var src = args;
            var kept = new List<object>();
            var map = new Dictionary<int, int>();
            for (int i = 0; i < src.Length; i++)
                if (src[i] != null) { map[i] = kept.Count; kept.Add(src[i]); }
            // A placeholder index that is not in the map, meaning its argument was null, becomes
            // NULL.
            sql = Placeholder.Replace(sql, m =>
            {
                int old = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
                return map.ContainsKey(old) ? "{" + map[old].ToString(CultureInfo.InvariantCulture) + "}" : "NULL";
            });
            args = kept.ToArray();
        }

        /// <summary>اجرای دستور با پذیرفتن پارامترِ تهی.</summary>
        static int Exec(BellaVanRepositorydbmlDataContext db, string sql, params object[] args)
        {
            Prepare(ref sql, ref args);
            int n = db.ExecuteCommand(sql, args);
            // Reports the write on this context to DbTransactionScope after the command has run.
            DbTransactionScope.NoteWrite(db);
            return n;
        }

        static List<T> Query<T>(BellaVanRepositorydbmlDataContext db, string sql, params object[] args)
        {
            Prepare(ref sql, ref args);
            return db.ExecuteQuery<T>(sql, args).ToList();
        }

        /// <summary>
        /// Every read first calls Ensure, so the tables exist before the query runs.
        /// </summary>
        static List<T> Read<T>(string sql, params object[] args)
        {
            Ensure();
            return Db.Read(db => Query<T>(db, sql, args));
        }

        /// <summary>درج دسته\u200Cای؛ زیرِ سقف ۲۱۰۰ پارامتر.</summary>
        static void InsertMany(BellaVanRepositorydbmlDataContext db, string table, string columns, IList<object[]> rows)
        {
            // An empty row list issues no statement. All rows are expected to have the width of
            // the first row.
            if (rows.Count == 0) return;
            int width = rows[0].Length;
            // Rows per statement are 2000 divided by the row width, with a minimum of 1. For
            // example, 16-column stage rows give 125 rows and 2000 parameters per INSERT, while
            // 4-column teacher rows give 500 rows.
            int chunk = Math.Max(1, 2000 / width);
            for (int done = 0; done < rows.Count; done += chunk)
            {
                var sql = new StringBuilder("INSERT INTO dbo." + table + " (" + columns + ") VALUES ");
                var args = new List<object>();
                foreach (var row in rows.Skip(done).Take(chunk))
                {
                    // Placeholders are numbered on from args.Count, so they run on without gaps
                    // across every row of one statement, and a comma separates each tuple after
                    // the first.
                    if (args.Count > 0) sql.Append(", ");
                    sql.Append('(');
                    for (int i = 0; i < row.Length; i++)
                    {
                        if (i > 0) sql.Append(", ");
                        sql.Append('{').Append(args.Count.ToString(CultureInfo.InvariantCulture)).Append('}');
                        args.Add(row[i]);
                    }
                    sql.Append(')');
                }
                // Exec passes the batch through Prepare, so null cells are written as literal
                // NULL.
                Exec(db, sql.ToString(), args.ToArray());
            }
        }

        #endregion

        #region رکوردها

        /// <summary>
        /// Target of the CourseColumns select. The last six properties come from the counter
        /// subqueries, not from table columns.
        /// </summary>
        public class CourseRow
        {
            public long CourseID { get; set; }
            public long Number { get; set; }
            public string Title { get; set; }
            public string Category { get; set; }
            public long TeacherID { get; set; }
            public string TeacherName { get; set; }
            public bool ShowAllTeachers { get; set; }
            public string ExecutorRank { get; set; }
            public string ApproverRank { get; set; }
            public string Location { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime? EndDate { get; set; }
            public decimal Hours { get; set; }
            public int Capacity { get; set; }
            public decimal? PassScore { get; set; }
            public byte Status { get; set; }
            public string Description { get; set; }
            public short UserID { get; set; }
            public DateTime CreatedAt { get; set; }
            public int CountOfChange { get; set; }
            public int MemberCount { get; set; }
            public int SessionCount { get; set; }
            public decimal SessionHours { get; set; }
            public int StageCount { get; set; }
            public int StagesDone { get; set; }
            public int PassedCount { get; set; }
        }

        /// <summary>جلسه در واکشیِ یک\u200Cجا.</summary>
        public class SessionRow
        {
            public Guid SessionKey { get; set; }
            public long CourseID { get; set; }
            public int RowNo { get; set; }
            public DateTime SessionDate { get; set; }
            public string FromTime { get; set; }
            public string ToTime { get; set; }
            public decimal Hours { get; set; }
            public string Topic { get; set; }
            public string Description { get; set; }
        }

        public class MemberRow
        {
            public Guid MemberKey { get; set; }
            public long CourseID { get; set; }
            public int RowNo { get; set; }
            public long CustomerID { get; set; }
            public string Name { get; set; }
            public string NationalCode { get; set; }
            public byte Status { get; set; }
            public decimal? Score { get; set; }
            public string Quality { get; set; }
            public string CertificateNo { get; set; }
            public DateTime? CertificateDate { get; set; }
            public string Description { get; set; }
        }

        public class TeacherRow
        {
            public long CourseID { get; set; }
            public int RowNo { get; set; }
            public long TeacherID { get; set; }
            public string Name { get; set; }
        }

        public class StageRow
        {
            public Guid StageKey { get; set; }
            public long CourseID { get; set; }
            public int RowNo { get; set; }
            public string Title { get; set; }
            public DateTime? PlannedDate { get; set; }
            public DateTime? DoneDate { get; set; }
            public string StartTime { get; set; }
            public DateTime? EndDate { get; set; }
            public string EndTime { get; set; }
            public int? DaysManual { get; set; }
            public decimal? HoursManual { get; set; }
            public long TeacherID { get; set; }
            public string TeacherName { get; set; }
            public string Location { get; set; }
            public bool Done { get; set; }
            public string Description { get; set; }
        }

        public class AttendanceRow
        {
            public Guid SessionKey { get; set; }
            public Guid MemberKey { get; set; }
            public long CourseID { get; set; }
            public byte State { get; set; }
        }

        public class CustomValueRow
        {
            public long CustomerID { get; set; }
            public int FieldID { get; set; }
            public string FieldValue { get; set; }
        }

        public class LayoutRow
        {
            public string LayoutKey { get; set; }
            public string Layout { get; set; }
        }

        #endregion

        #region فهرست

        /// <summary>
        /// Ends with "FROM ... c " and a trailing space, so callers append their WHERE clause
        /// directly. PassedCount counts members whose Status is 3. SessionHours becomes 0 through
        /// ISNULL when a course has no sessions.
        /// </summary>
        const string CourseColumns =
            "c.CourseID, c.Number, c.Title, c.Category, c.TeacherID, c.TeacherName, c.ShowAllTeachers, c.ExecutorRank, c.ApproverRank, c.Location, c.StartDate, c.EndDate, c.Hours, " +
            "c.Capacity, c.PassScore, c.Status, c.Description, c.UserID, c.CreatedAt, c.CountOfChange, " +
            "(SELECT COUNT(*) FROM dbo.TblTrainingMember m WHERE m.CourseID = c.CourseID) AS MemberCount, " +
            "(SELECT COUNT(*) FROM dbo.TblTrainingMember m WHERE m.CourseID = c.CourseID AND m.Status = 3) AS PassedCount, " +
            "(SELECT COUNT(*) FROM dbo.TblTrainingSession s WHERE s.CourseID = c.CourseID) AS SessionCount, " +
            "ISNULL((SELECT SUM(s.Hours) FROM dbo.TblTrainingSession s WHERE s.CourseID = c.CourseID), 0) AS SessionHours, " +
            "(SELECT COUNT(*) FROM dbo.TblTrainingStage g WHERE g.CourseID = c.CourseID) AS StageCount, " +
            "(SELECT COUNT(*) FROM dbo.TblTrainingStage g WHERE g.CourseID = c.CourseID AND g.Done = 1) AS StagesDone " +
            "FROM dbo.TblTrainingCourse c ";

        /// <summary>فهرستِ دوره\u200Cهای فعال با شمارنده‌ها؛ بدون جزئیات.</summary>
        public static List<TrainingCourse> Courses(DateTime? from, DateTime? to)
        {
            // Returns non-recycled courses whose span overlaps the range, newest first, without
            // child details. A course counts as ending on its StartDate when EndDate is null. A
            // missing bound becomes NULL through Prepare, so "NULL IS NULL" is true and that bound
            // is off. For example, with from 1 March, a course from 20 Feb to 5 Mar is kept
            // because 5 Mar ≥ 1 Mar.
            return Read<CourseRow>(
                "SELECT " + CourseColumns +
                @"WHERE c.Recycle = 0
                    AND ({0} IS NULL OR ISNULL(c.EndDate, c.StartDate) >= {0})
                    AND ({1} IS NULL OR c.StartDate <= {1})
                  ORDER BY c.StartDate DESC, c.Number DESC",
                DateOrNull(from), DateOrNull(to)).Select(ToCourse).ToList();
        }

        public static TrainingCourse Course(long id)
        {
            // Looks up by id without a Recycle filter. It returns null when no row matches, and
            // otherwise loads the course's details.
            var c = Read<CourseRow>("SELECT " + CourseColumns + "WHERE c.CourseID = {0}", id).Select(ToCourse).FirstOrDefault();
            if (c == null) return null;
            LoadDetails(new Dictionary<long, TrainingCourse> { { c.Id, c } });
            return c;
        }

        /// <summary>جزئیاتِ فهرست؛ در تکه‌های ۳۰۰تایی با شناسه‌های عددی بدون پارامتر.</summary>
        public static List<TrainingCourse> CoursesWithDetails(IEnumerable<TrainingCourse> courses)
        {
            // Fills the given course objects in place and returns them as a list. A repeated Id
            // inside one chunk makes ToDictionary throw.
            var all = courses.ToList();
            const int chunk = 300;
            for (int done = 0; done < all.Count; done += chunk)
                LoadDetails(all.Skip(done).Take(chunk).ToDictionary(c => c.Id));
            return all;
        }

        /// <summary>
        /// Runs one query per child table, all sharing the same inline id list. Every query after
        /// the custom values is ordered by CourseID and RowNo, so each list follows RowNo.
        /// </summary>
        static void LoadDetails(Dictionary<long, TrainingCourse> courses)
        {
            if (courses.Count == 0) return;
            string ids = IdList(courses.Keys);
            // Clearing first means loading details twice does not duplicate the entries.
            foreach (var c in courses.Values) { c.Sessions.Clear(); c.Members.Clear(); c.Stages.Clear(); c.Teachers.Clear(); c.Custom.Clear(); }
            LoadCourseCustom(courses, ids);

            // Each returned CourseID is in the IN list, so the dictionary indexer finds the
            // course.
            foreach (var r in Read<TeacherRow>(
                "SELECT CourseID, RowNo, TeacherID, Name FROM dbo.TblTrainingTeacher WHERE CourseID IN (" + ids + ") ORDER BY CourseID, RowNo"))
                courses[r.CourseID].Teachers.Add(new TrainingTeacher { Id = r.TeacherID, Name = (r.Name ?? "").Trim() });

            foreach (var r in Read<SessionRow>(
                "SELECT SessionKey, CourseID, RowNo, SessionDate, FromTime, ToTime, Hours, Topic, Description FROM dbo.TblTrainingSession WHERE CourseID IN (" + ids + ") ORDER BY CourseID, RowNo"))
                courses[r.CourseID].Sessions.Add(new TrainingSession
                {
                    Key = r.SessionKey, Row = r.RowNo, Date = r.SessionDate, From = r.FromTime ?? "", To = r.ToTime ?? "",
                    Hours = r.Hours, Topic = r.Topic ?? "", Description = r.Description ?? ""
                });

            // Maps member keys to member objects across the whole chunk, so attendance rows can be
            // attached to their member.
            var byKey = new Dictionary<Guid, TrainingMember>();
            foreach (var r in Read<MemberRow>(
                "SELECT MemberKey, CourseID, RowNo, CustomerID, Name, NationalCode, Status, Score, Quality, CertificateNo, CertificateDate, Description FROM dbo.TblTrainingMember WHERE CourseID IN (" + ids + ") ORDER BY CourseID, RowNo"))
            {
                var m = new TrainingMember
                {
                    Key = r.MemberKey, Row = r.RowNo, CustomerId = r.CustomerID, Name = r.Name ?? "", NationalCode = r.NationalCode ?? "",
                    Status = Enum.IsDefined(typeof(MemberStatus), r.Status) ? (MemberStatus)r.Status : MemberStatus.Registered,
                    Score = r.Score, Quality = (r.Quality ?? "").Trim(),
                    CertificateNo = r.CertificateNo ?? "", CertificateDate = r.CertificateDate, Description = r.Description ?? ""
                };
                byKey[m.Key] = m;
                courses[r.CourseID].Members.Add(m);
            }
            // Attendance is skipped when its member was not loaded or its state is not defined in
            // Presence.
            foreach (var r in Read<AttendanceRow>(
                "SELECT SessionKey, MemberKey, CourseID, State FROM dbo.TblTrainingAttendance WHERE CourseID IN (" + ids + ")"))
            {
                TrainingMember m;
                if (byKey.TryGetValue(r.MemberKey, out m) && Enum.IsDefined(typeof(Presence), r.State))
                    m.Attendance[r.SessionKey] = (Presence)r.State;
            }
            foreach (var r in Read<StageRow>(
                "SELECT StageKey, CourseID, RowNo, Title, PlannedDate, DoneDate, StartTime, EndDate, EndTime, DaysManual, HoursManual, TeacherID, TeacherName, Location, Done, Description FROM dbo.TblTrainingStage WHERE CourseID IN (" + ids + ") ORDER BY CourseID, RowNo"))
                courses[r.CourseID].Stages.Add(new TrainingStage
                {
                    Key = r.StageKey, Row = r.RowNo, Title = r.Title ?? "", Planned = r.PlannedDate, DoneDate = r.DoneDate,
                    StartTime = r.StartTime ?? "", EndDate = r.EndDate, EndTime = r.EndTime ?? "",
                    DaysManual = r.DaysManual, HoursManual = r.HoursManual,
                    TeacherId = r.TeacherID, TeacherName = (r.TeacherName ?? "").Trim(), Location = (r.Location ?? "").Trim(),
                    Done = r.Done, Description = r.Description ?? ""
                });
            // A course with no rows in TblTrainingTeacher but a non-zero TeacherId gets one
            // teacher built from its head columns.
            foreach (var c in courses.Values)
                if (c.Teachers.Count == 0 && c.TeacherId != 0)
                    c.Teachers.Add(new TrainingTeacher { Id = c.TeacherId, Name = c.TeacherName });

            // Looks up people for all members and teachers of the chunk in a single Persons call.
            // Zero ids are dropped inside Persons.
            var persons = Persons(courses.Values.SelectMany(
                c => c.Members.Select(m => m.CustomerId).Concat(c.Teachers.Select(t => t.Id))));
            foreach (var c in courses.Values)
            {
                TrainingPerson p;
                foreach (var t in c.Teachers) t.Person = persons.TryGetValue(t.Id, out p) ? p : null;
                // Teacher is the first teacher's person, or null when the course has no teachers
                // or that person was not found.
                c.Teacher = c.Teachers.Count > 0 ? c.Teachers[0].Person : null;
                foreach (var m in c.Members)
                    m.Person = m.CustomerId != 0 && persons.TryGetValue(m.CustomerId, out p) ? p : null;
            }
        }

        /// <summary>شماره‌ای که دوره بعدی می\u200Cگیرد، بدون ثبت.</summary>
        public static long PeekNumber()
        {
            // Maximum plus one over all rows, recycled ones included, and nothing is reserved.
            // Save computes the number again under lock, so the saved number can differ if another
            // course is saved first.
            return Read<long>("SELECT ISNULL(MAX(Number), 0) + 1 FROM dbo.TblTrainingCourse").First();
        }

        public static List<string> Categories()
        {
            // Distinct non-empty categories of non-recycled courses, sorted by SQL.
            return Read<string>("SELECT DISTINCT Category FROM dbo.TblTrainingCourse WHERE Recycle = 0 AND Category <> N'' ORDER BY Category");
        }

        /// <summary>فهرست پیشنهادی مرتبه‌علمی؛ هر مقدار ثبت‌شده در دوره‌ها هم به آن راه می‌یابد.</summary>
        public static List<string> Ranks()
        {
            // UNION ALL keeps repeated values. Each value is split with LocationPicker.Split, and
            // duplicates are removed afterwards with the current culture's comparer.
            var done = Read<string>(@"SELECT ExecutorRank FROM dbo.TblTrainingCourse WHERE Recycle = 0 AND ExecutorRank <> N''
                 UNION ALL SELECT ApproverRank FROM dbo.TblTrainingCourse WHERE Recycle = 0 AND ApproverRank <> N''");
            return done.SelectMany(LocationPicker.Split).Distinct(StringComparer.CurrentCulture)
                .OrderBy(x => x, StringComparer.CurrentCulture).ToList();
        }

        public static List<string> Locations()
        {
            // Each stored location may hold several entries, which LocationPicker.Split separates
            // before the distinct, culture-sorted list is built.
            var stored = Read<string>(@"SELECT DISTINCT Location FROM dbo.TblTrainingCourse WHERE Recycle = 0 AND Location <> N''");
            return stored.SelectMany(LocationPicker.Split).Distinct(StringComparer.CurrentCulture)
                .OrderBy(l => l, StringComparer.CurrentCulture).ToList();
        }

        #endregion

        #region ثبت

        /// <summary>ثبت واقعی؛ دوره با همهٔ جلسه\u200Cها و شرکت\u200Cکننده‌ها در یک تراکنش. شماره را با UPDLOCK می\u200Cگیرد.</summary>
        public static bool Save(TrainingCourse c)
        {
            Ensure();
            bool isNew = c.Id <= 0;
            long id = c.Id, number = c.Number;
            // Rows are renumbered 1..n in list order before writing, so RowNo always matches the
            // current list position.
            for (int i = 0; i < c.Sessions.Count; i++) c.Sessions[i].Row = i + 1;
            for (int i = 0; i < c.Members.Count; i++) c.Members[i].Row = i + 1;
            for (int i = 0; i < c.Stages.Count; i++) c.Stages[i].Row = i + 1;
            // Runs before the head array is built, because the head reads TeacherId and
            // TeacherName.
            c.ApplyTeachers();
            bool ok = Db.Save(() =>
            {
                using (var db = Db.NewContext())
                {
                    // Holds the 15 values shared by insert and update at positions {0} to {14}. An
                    // insert appends the number and the user as {15} and {16}, and an update
                    // appends ModifiedBy and the id. Null nullable values are written as NULL
                    // through Prepare.
                    var head = new object[]
                    {
                        Cut(c.Title, 200), Cut(c.Category, 100), c.TeacherId, Cut(c.TeacherName, 500), Cut(c.Location, 1000),
                        c.Start.Date, c.End.HasValue ? c.End.Value.Date : (object)null, c.Hours, c.Capacity,
                        c.PassScore.HasValue ? c.PassScore.Value : (object)null, (byte)c.Status, Cut(c.Description, 1000),
                        c.ShowAllTeachers, Cut(c.ExecutorRank ?? "", 500), Cut(c.ApproverRank ?? "", 500)
                    };
                    if (isNew)
                    {
                        // UPDLOCK and HOLDLOCK keep the lock on the read until the enclosing
                        // transaction ends. This stops a second save from reading the same maximum
                        // before this insert lands.
                        number = Query<long>(db, "SELECT ISNULL(MAX(Number), 0) + 1 FROM dbo.TblTrainingCourse WITH (UPDLOCK, HOLDLOCK)").First();
                        id = Query<long>(db,
                            @"INSERT INTO dbo.TblTrainingCourse (Title, Category, TeacherID, TeacherName, Location, StartDate, EndDate, Hours,
                                    Capacity, PassScore, Status, Description, ShowAllTeachers, ExecutorRank, ApproverRank, Number, UserID)
                              VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16});
                              SELECT CAST(SCOPE_IDENTITY() AS bigint)",
                            head.Concat(new object[] { number, clsPublic.shortUserID }).ToArray()).First();
                    }
                    else
                    {
                        Exec(db, "UPDATE dbo.TblTrainingCourse SET Title = {0}, Category = {1}, TeacherID = {2}, TeacherName = {3}, Location = {4}, StartDate = {5}, EndDate = {6}, Hours = {7}, Capacity = {8}, PassScore = {9}, Status = {10}, Description = {11}, ShowAllTeachers = {12}, ExecutorRank = {13}, ApproverRank = {14}, ModifiedBy = {15}, ModifiedAt = GETDATE(), CountOfChange = CountOfChange + 1 WHERE CourseID = {16}",
                            head.Concat(new object[] { clsPublic.shortUserID, id }).ToArray());
                        // An existing course has all of its child rows deleted and then rewritten
                        // from memory, so the tables end up matching the in-memory lists exactly.
                        foreach (var table in new[] { "TblTrainingAttendance", "TblTrainingSession", "TblTrainingMember", "TblTrainingStage", "TblTrainingTeacher", "TblTrainingCourseValue" })
                            Exec(db, "DELETE FROM dbo." + table + " WHERE CourseID = {0}", id);
                    }
                    SaveCourseCustom(db, id, c);
                    InsertMany(db, "TblTrainingTeacher", "CourseID, RowNo, TeacherID, Name",
                        c.Teachers.Select((t, i) => new object[] { id, i + 1, t.Id, Cut(t.Name, 200) }).ToList());
                    InsertMany(db, "TblTrainingSession", "SessionKey, CourseID, RowNo, SessionDate, FromTime, ToTime, Hours, Topic, Description",
                        c.Sessions.Select(s => new object[] { s.Key, id, s.Row, s.Date.Date, Cut(s.From, 5), Cut(s.To, 5), s.Hours, Cut(s.Topic, 300), Cut(s.Description, 500) }).ToList());
                    InsertMany(db, "TblTrainingMember", "MemberKey, CourseID, RowNo, CustomerID, Name, NationalCode, Status, Score, Quality, CertificateNo, CertificateDate, Description",
                        c.Members.Select(m => new object[]
                        {
                            m.Key, id, m.Row, m.CustomerId, Cut(m.Name, 200),
                            Cut(LetterDb.NormalizeCode(m.NationalCode).Length > 0 ? LetterDb.NormalizeCode(m.NationalCode) : m.NationalCode, 20),
                            (byte)m.Status, m.Score.HasValue ? m.Score.Value : (object)null, Cut(m.Quality ?? "", 30), Cut(m.CertificateNo, 50),
                            m.CertificateDate.HasValue ? m.CertificateDate.Value.Date : (object)null, Cut(m.Description, 500)
                        }).ToList());
                    // Writes only attendance that is not None and whose session is still in the
                    // course. Marks for removed sessions are dropped.
                    var sessionKeys = new HashSet<Guid>(c.Sessions.Select(s => s.Key));
                    InsertMany(db, "TblTrainingAttendance", "SessionKey, MemberKey, CourseID, State",
                        c.Members.SelectMany(m => m.Attendance
                            .Where(a => a.Value != Presence.None && sessionKeys.Contains(a.Key))
                            .Select(a => new object[] { a.Key, m.Key, id, (byte)a.Value })).ToList());
                    InsertMany(db, "TblTrainingStage", "StageKey, CourseID, RowNo, Title, PlannedDate, DoneDate, StartTime, EndDate, EndTime, DaysManual, HoursManual, TeacherID, TeacherName, Location, Done, Description",
                        c.Stages.Select(g => new object[] { g.Key, id, g.Row, Cut(g.Title, 200), g.Planned.HasValue ? g.Planned.Value.Date : (object)null,
                            g.DoneDate.HasValue ? g.DoneDate.Value.Date : (object)null, Cut(g.StartTime ?? "", 5),
                            g.EndDate.HasValue ? g.EndDate.Value.Date : (object)null, Cut(g.EndTime ?? "", 5),
                            g.DaysManual.HasValue ? g.DaysManual.Value : (object)null, g.HoursManual.HasValue ? g.HoursManual.Value : (object)null,
                            g.TeacherId, Cut(g.TeacherName ?? "", 200), Cut(g.Location ?? "", 200), g.Done, Cut(g.Description, 500) }).ToList());
                }
            });
            // On failure, c.Id, c.Number, UserId and CountOfChange are left unchanged.
            if (!ok) return false;
            // Copies the committed id and number back. The CountOfChange increment mirrors the SQL
            // "CountOfChange + 1".
            c.Id = id; c.Number = number;
            if (isNew) c.UserId = clsPublic.shortUserID; else c.CountOfChange++;
            // Builds the audit text from title, teacher, dates and counts. clsDigits.Convert is
            // applied before writing.
            var log = new StringBuilder();
            log.Append("دوره «").Append(c.Title).Append("»");
            if (c.TeacherName.Length > 0) log.Append("، استاد ").Append(c.TeacherName);
            log.Append("، از ").Append(clsDateInput.ToText(c.Start));
            if (c.End.HasValue) log.Append(" تا ").Append(clsDateInput.ToText(c.End.Value));
            log.Append("، ").Append(c.Members.Count).Append(" شرکت\u200Cکننده، ").Append(c.Sessions.Count).Append(" جلسه");
            if (c.Stages.Count > 0) log.Append("، مراحل ").Append(c.Progress);
            clsAuditLog.Write(isNew ? "ثبت" : "اصلاح", "دوره آموزشی", c.Number.ToString(CultureInfo.InvariantCulture),
                clsDigits.Convert(log.ToString()));
            return true;
        }

        /// <summary>حذف به\u200Cجای نابود کردن؛ از سطل بازیابی می\u200Cشود (Recycle = 1).</summary>
        public static bool Delete(TrainingCourse c)
        {
            Ensure();
            // Only sets Recycle = 1 and the modification stamp. Child rows stay in place.
            bool ok = Db.Save(() =>
            {
                using (var db = Db.NewContext())
                    Exec(db, @"UPDATE dbo.TblTrainingCourse SET Recycle = 1, ModifiedBy = {0}, ModifiedAt = GETDATE() WHERE CourseID = {1}",
                        clsPublic.shortUserID, c.Id);
            });
            if (!ok) return false;
            // RestoreMember and RestoreValue record that setting Recycle back to 0 undoes this
            // delete.
            clsAuditLog.WriteEntry(new clsAuditLog.Entry
            {
                Action = "حذف", TableName = "dbo.TblTrainingCourse", TableTitle = "دوره آموزشی",
                RecordKey = c.Id.ToString(CultureInfo.InvariantCulture),
                Details = clsDigits.Convert("دوره شماره " + c.Number + " «" + c.Title + "»" + (c.MemberCount > 0 ? "، " + c.MemberCount + " شرکت\u200Cکننده" : "")),
                Batch = clsAuditLog.NewBatch(), RestoreKind = (byte)1,
                RestoreMember = "Recycle", RestoreValue = "0"
            });
            return true;
        }

        #endregion

        #region شخص

        /// <summary>پرونده‌های شخص بر پایهٔ شناسه.</summary>
        public static Dictionary<long, TrainingPerson> Persons(IEnumerable<long> ids)
        {
            // Zero and repeated ids are dropped, and an empty list returns an empty map without
            // calling LetterDb. Ids that LetterDb does not return are simply absent from the map.
            var list = ids.Where(i => i != 0).Distinct().ToList();
            var map = new Dictionary<long, TrainingPerson>();
            if (list.Count == 0) return map;
            foreach (var p in LetterDb.PersonsByIds(list))
                map[p.CustomerID] = new TrainingPerson { Row = p };
            FillCustom(map);
            return map;
        }

        /// <summary>همهٔ اشخاصِ گزینش\u200Cپذیر برای فهرستِ شرکت\u200Cکننده.</summary>
        public static List<TrainingPerson> AllPersons()
        {
            // Keyed by CustomerID. A repeated CustomerID makes ToDictionary throw.
            var map = LetterDb.Persons().ToDictionary(r => r.CustomerID, r => new TrainingPerson { Row = r });
            FillCustom(map);
            return map.Values.ToList();
        }

        public static TrainingPerson Wrap(LetterDb.PersonRow row)
        {
            // A null row gives null. Otherwise the person is wrapped and its custom values are
            // filled.
            if (row == null) return null;
            var map = new Dictionary<long, TrainingPerson> { { row.CustomerID, new TrainingPerson { Row = row } } };
            FillCustom(map);
            return map[row.CustomerID];
        }

        /// <summary>فیلدهای سفارشی اشخاص؛ جدول آنها وقتی دیده می\u200Cشود که فیلد سفارشی فعال باشد.</summary>
        static void FillCustom(Dictionary<long, TrainingPerson> map)
        {
            // Returns without querying when the map is empty or no customer custom fields are
            // defined.
            if (map.Count == 0 || TrainingKit.CustomFields().Count == 0) return;
            try
            {
                var ids = map.Keys.ToList();
                // برای بیش از هزار شخص، همهٔ مقدارها بی‌فهرستِ درون‌دستوری خوانده می‌شوند.
                string where = ids.Count > 1000 ? "" : " WHERE CustomerID IN (" + IdList(ids) + ")";
                var rows = Db.Read(db => db.ExecuteQuery<CustomValueRow>(
                    "SELECT CustomerID, FieldID, FieldValue FROM dbo.TblCustomerCustomValue" + where).ToList());
                foreach (var r in rows)
                {
                    TrainingPerson t;
                    // Values for customers outside the map are skipped, which matters when every
                    // row was read.
                    if (map.TryGetValue(r.CustomerID, out t)) t.Custom[r.FieldID] = r.FieldValue ?? "";
                }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "فیلدهای سفارشی اشخاص در آموزش"); }
        }

        #endregion

        #region چیدمان ستون‌ها

        public static string Layout(string key)
        {
            // Returns null when no layout is stored under the key.
            var row = Read<LayoutRow>("SELECT LayoutKey, Layout FROM dbo.TblTrainingLayout WHERE LayoutKey = {0}", key).FirstOrDefault();
            return row == null ? null : row.Layout;
        }

        public static HashSet<string> LayoutKeys()
        {
            return new HashSet<string>(Read<string>("SELECT LayoutKey FROM dbo.TblTrainingLayout"));
        }

        public static bool SaveLayout(string key, string layout)
        {
            Ensure();
            return Db.Save(() =>
            {
                using (var db = Db.NewContext())
                {
                    // A null layout removes the stored row for the key.
                    if (layout == null) { Exec(db, "DELETE FROM dbo.TblTrainingLayout WHERE LayoutKey = {0}", key); return; }
                    // Updates first, and inserts only when no row was updated, so each key keeps a
                    // single row.
                    Exec(db, @"UPDATE dbo.TblTrainingLayout SET Layout = {1}, ModifiedBy = {2}, ModifiedAt = GETDATE() WHERE LayoutKey = {0};
                               IF @@ROWCOUNT = 0 INSERT INTO dbo.TblTrainingLayout (LayoutKey, Layout, ModifiedBy) VALUES ({0}, {1}, {2})",
                        key, layout, clsPublic.shortUserID);
                }
            });
        }

        #endregion

        /// <summary>
        /// Joins the ids with invariant culture, so the list uses ASCII digits. An empty input
        /// gives an empty string, which is why callers return early on empty collections.
        /// </summary>
        static string IdList(IEnumerable<long> ids)
        {
            return string.Join(",", ids.Select(i => i.ToString(CultureInfo.InvariantCulture)));
        }

        static object DateOrNull(DateTime? d)
        {
            // Drops the time part so comparisons against date columns use whole days.
            return d.HasValue ? (object)d.Value.Date : null;
        }

        public static string Cut(string text, int max)
        {
            return LetterDb.Cut(text, max);
        }

        /// <summary>
        /// Trims the text columns except Location and maps a status byte not defined in
        /// CourseStatus to Planned. Child lists are not touched here.
        /// </summary>
        static TrainingCourse ToCourse(CourseRow r)
        {
            return new TrainingCourse
            {
                Id = r.CourseID, Number = r.Number, Title = (r.Title ?? "").Trim(), Category = (r.Category ?? "").Trim(),
                TeacherId = r.TeacherID, TeacherName = (r.TeacherName ?? "").Trim(), ShowAllTeachers = r.ShowAllTeachers,
                ExecutorRank = (r.ExecutorRank ?? "").Trim(), ApproverRank = (r.ApproverRank ?? "").Trim(),
                Location = r.Location ?? "", Start = r.StartDate, End = r.EndDate,
                Hours = r.Hours, Capacity = r.Capacity, PassScore = r.PassScore,
                Status = Enum.IsDefined(typeof(CourseStatus), r.Status) ? (CourseStatus)r.Status : CourseStatus.Planned,
                Description = r.Description ?? "", UserId = r.UserID, CreatedAt = r.CreatedAt, CountOfChange = r.CountOfChange,
                MemberCount = r.MemberCount, PassedCount = r.PassedCount, SessionCount = r.SessionCount, SessionHours = r.SessionHours,
                StageCount = r.StageCount, StagesDone = r.StagesDone
            };
        }
    }
}
