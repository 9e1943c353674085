/*
 * Stores the form designer's data in SQL Server: it creates six tables on demand, caches the
 * parsed form definitions, and reads and writes filled records with their field values, grid
 * cells, attachments and posting links. Ensure runs the guarded creation scripts once per
 * connection string, and many entry points call it before touching the tables. All SQL goes
 * through Exec or Query, which first pass through Prepare so that null arguments become literal
 * NULLs. Forms() keeps definitions cached against a cheap stamp, and every write that changes a
 * form or record calls Invalidate, which drops the cache and raises FormsChanged. SaveRecord runs
 * WriteRecord and CustomFormPosting.Apply in one Db.Save unit and puts the in-memory record back
 * as it was when that unit fails.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Transactions;
using System.Windows.Forms;

namespace BellaVan.CustomForms
{
    /// <summary>
    /// Storage helpers of the form designer.
    ///
    /// The tables are created by <see cref="Ensure"/> the first time any of the form
    /// screens needs them.
    /// </summary>
    public static class CustomFormDb
    {
        /// <summary>Largest attachment which may be stored, in bytes.</summary>
        public const int MaxFileBytes = 15 * 1024 * 1024;

        /// <summary>
        /// Column list shared by the three record queries that map into RecordRow (LoadRecord,
        /// FindLinked, Records). ExecuteQuery matches columns to properties by name, so the order
        /// here is free. Recycle and ModifiedBy are not read.
        /// </summary>
        const string RecordColumns = "RecordID, FormID, RecordNumber, RecordDate, TargetKey, LinkRecordID, LinkTitle, UserID, CreatedAt, ModifiedAt";

        /// <summary>
        /// Guards the slow path of Ensure so that only one thread at a time runs the creation
        /// scripts.
        /// </summary>
        static readonly object ensureLock = new object();
        /// <summary>
        /// Connection string for which every script last finished without an unhandled error. It
        /// starts null, so the first call always runs the scripts, and switching to another
        /// database makes them run again.
        /// </summary>
        static string ensuredFor;

        /// <summary>
        /// Each script checks OBJECT_ID first, so running it against an existing table does
        /// nothing. Scripts that also create indexes wrap table and indexes in BEGIN…END, so the
        /// indexes are made only together with a new table. No script refers to another table, so
        /// their order does not matter. The catch in Ensure takes the first [dbo].[name] in a
        /// script as its table, which is the name in the OBJECT_ID check.
        /// </summary>
        static readonly string[] Scripts = new string[]
        {
            "IF OBJECT_ID(N'[dbo].[TblCustomForm]', N'U') IS NULL\r\n" +
            "CREATE TABLE [dbo].[TblCustomForm](\r\n" +
            "    [FormID] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblCustomForm] PRIMARY KEY,\r\n" +
            "    [Title] nvarchar(200) NOT NULL,\r\n" +
            "    [Definition] nvarchar(max) NOT NULL,\r\n" +
            "    [Active] bit NOT NULL CONSTRAINT [DF_TblCustomForm_Active] DEFAULT (1),\r\n" +
            "    [Deleted] bit NOT NULL CONSTRAINT [DF_TblCustomForm_Deleted] DEFAULT (0),\r\n" +
            "    [SortOrder] int NOT NULL CONSTRAINT [DF_TblCustomForm_SortOrder] DEFAULT (0),\r\n" +
            "    [CreatedBy] smallint NOT NULL CONSTRAINT [DF_TblCustomForm_CreatedBy] DEFAULT (0),\r\n" +
            "    [CreatedAt] datetime NOT NULL CONSTRAINT [DF_TblCustomForm_CreatedAt] DEFAULT (GETDATE()),\r\n" +
            "    [ModifiedAt] datetime NOT NULL CONSTRAINT [DF_TblCustomForm_ModifiedAt] DEFAULT (GETDATE()))",

            "IF OBJECT_ID(N'[dbo].[TblCustomFormRecord]', N'U') IS NULL\r\n" +
            "BEGIN\r\n" +
            "CREATE TABLE [dbo].[TblCustomFormRecord](\r\n" +
            "    [RecordID] bigint IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblCustomFormRecord] PRIMARY KEY,\r\n" +
            "    [FormID] int NOT NULL,\r\n" +
            "    [RecordNumber] bigint NOT NULL,\r\n" +
            "    [RecordDate] nvarchar(10) NOT NULL,\r\n" +
            "    [TargetKey] nvarchar(50) NOT NULL CONSTRAINT [DF_TblCustomFormRecord_TargetKey] DEFAULT (N''),\r\n" +
            "    [LinkRecordID] bigint NOT NULL CONSTRAINT [DF_TblCustomFormRecord_LinkRecordID] DEFAULT (0),\r\n" +
            "    [LinkTitle] nvarchar(300) NOT NULL CONSTRAINT [DF_TblCustomFormRecord_LinkTitle] DEFAULT (N''),\r\n" +
            "    [Recycle] bit NOT NULL CONSTRAINT [DF_TblCustomFormRecord_Recycle] DEFAULT (0),\r\n" +
            "    [UserID] smallint NOT NULL,\r\n" +
            "    [CreatedAt] datetime NOT NULL CONSTRAINT [DF_TblCustomFormRecord_CreatedAt] DEFAULT (GETDATE()),\r\n" +
            "    [ModifiedBy] smallint NOT NULL CONSTRAINT [DF_TblCustomFormRecord_ModifiedBy] DEFAULT (0),\r\n" +
            "    [ModifiedAt] datetime NOT NULL CONSTRAINT [DF_TblCustomFormRecord_ModifiedAt] DEFAULT (GETDATE()));\r\n" +
            "CREATE INDEX [IX_TblCustomFormRecord_Form] ON [dbo].[TblCustomFormRecord] ([FormID], [Recycle], [RecordNumber]);\r\n" +
            "CREATE INDEX [IX_TblCustomFormRecord_Link] ON [dbo].[TblCustomFormRecord] ([TargetKey], [LinkRecordID]);\r\n" +
            "END",

            "IF OBJECT_ID(N'[dbo].[TblCustomFormValue]', N'U') IS NULL\r\n" +
            "CREATE TABLE [dbo].[TblCustomFormValue](\r\n" +
            "    [RecordID] bigint NOT NULL,\r\n" +
            "    [FieldKey] nvarchar(50) NOT NULL,\r\n" +
            "    [TextValue] nvarchar(max) NULL,\r\n" +
            "    [NumberValue] decimal(28, 6) NULL,\r\n" +
            "    CONSTRAINT [PK_TblCustomFormValue] PRIMARY KEY ([RecordID], [FieldKey]))",

            "IF OBJECT_ID(N'[dbo].[TblCustomFormFile]', N'U') IS NULL\r\n" +
            "BEGIN\r\n" +
            "CREATE TABLE [dbo].[TblCustomFormFile](\r\n" +
            "    [FileID] bigint IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblCustomFormFile] PRIMARY KEY,\r\n" +
            "    [RecordID] bigint NOT NULL,\r\n" +
            "    [FieldKey] nvarchar(50) NOT NULL,\r\n" +
            "    [FileName] nvarchar(260) NOT NULL,\r\n" +
            "    [FileSize] bigint NOT NULL,\r\n" +
            "    [Data] varbinary(max) NOT NULL,\r\n" +
            "    [CreatedAt] datetime NOT NULL CONSTRAINT [DF_TblCustomFormFile_CreatedAt] DEFAULT (GETDATE()));\r\n" +
            "CREATE INDEX [IX_TblCustomFormFile_Record] ON [dbo].[TblCustomFormFile] ([RecordID]);\r\n" +
            "END",

            "IF OBJECT_ID(N'[dbo].[TblCustomFormGridValue]', N'U') IS NULL\r\n" +
            "CREATE TABLE [dbo].[TblCustomFormGridValue](\r\n" +
            "    [RecordID] bigint NOT NULL,\r\n" +
            "    [FieldKey] nvarchar(50) NOT NULL,\r\n" +
            "    [RowNo] int NOT NULL,\r\n" +
            "    [ColumnKey] nvarchar(50) NOT NULL,\r\n" +
            "    [TextValue] nvarchar(max) NULL,\r\n" +
            "    [NumberValue] decimal(28, 6) NULL,\r\n" +
            "    CONSTRAINT [PK_TblCustomFormGridValue] PRIMARY KEY ([RecordID], [FieldKey], [RowNo], [ColumnKey]))",

            "IF OBJECT_ID(N'[dbo].[TblCustomFormPost]', N'U') IS NULL\r\n" +
            "BEGIN\r\n" +
            "CREATE TABLE [dbo].[TblCustomFormPost](\r\n" +
            "    [RecordID] bigint NOT NULL,\r\n" +
            "    [Kind] tinyint NOT NULL,\r\n" +
            "    [EntityID] bigint NOT NULL,\r\n" +
            "    [DocNumber] bigint NOT NULL CONSTRAINT [DF_TblCustomFormPost_DocNumber] DEFAULT (0),\r\n" +
            "    CONSTRAINT [PK_TblCustomFormPost] PRIMARY KEY ([RecordID], [Kind]));\r\n" +
            "CREATE INDEX [IX_TblCustomFormPost_Entity] ON [dbo].[TblCustomFormPost] ([Kind], [EntityID]);\r\n" +
            "END"
        };

        // ------------------------------------------------------------------
        // SQL helpers.
        //
        // Every query spells out its column list (never SELECT *), so no query
        // depends on the database column order.
        // ------------------------------------------------------------------
        public static void Ensure()
        {
            // Fast path without the lock: once the current connection string has been handled,
            // every later call returns here.
            if (ensuredFor == clsPublic.strConnectionString)
                return;
            // Only one thread runs the scripts. A second caller waits here, then leaves at the
            // re-check below once the first has finished.
            lock (ensureLock)
            {
                // Re-checked inside the lock, because another thread may have completed the
                // scripts while this one was waiting.
                if (ensuredFor == clsPublic.strConnectionString)
                    return;
                // Suppress runs the DDL outside any ambient transaction of the caller. A rollback
                // of the caller's work therefore cannot undo the tables, and a failed script
                // cannot doom the caller's transaction.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (BellaVanRepositorydbmlDataContext db = BellaVan.Core.Db.NewContext())
                {
                    foreach (string s in Scripts)
                    {
                        try
                        {
                            // Each script runs on its own, so a failure is judged per table. The
                            // next script is still tried after a failure that turns out to be
                            // harmless.
                            db.ExecuteCommand(s);
                        }
                        catch (System.Data.SqlClient.SqlException)
                        {
                            // Another connection may create the same table at the same
                            // moment. Anything else (missing permission) stays an error.
                            string table = Regex.Match(s, @"\[dbo\]\.\[(\w+)\]").Groups[1].Value;
                            // The error is judged only by the table's existence afterwards. If
                            // another connection created it in between, the exception is
                            // swallowed; if the table is still missing, the original error is
                            // rethrown.
                            int exists = db.ExecuteQuery<int>(
                                "SELECT CASE WHEN OBJECT_ID(N'[dbo].[" + table + "]', N'U') IS NULL THEN 0 ELSE 1 END"
                            ).First();
                            // A bare throw keeps the SqlException and its stack. ensuredFor is
                            // then left unchanged, so the next call tries every script again.
                            if (exists == 0)
                                throw;
                        }
                    }
                }
                // Recorded only after the whole loop has succeeded, and still under the lock, so
                // no caller skips Ensure while tables are half made.
                ensuredFor = clsPublic.strConnectionString;
            }
        }

        // The statement is built in C# with {0} placeholders. A null argument is
        // written into the statement as NULL, and the remaining arguments are
        // renumbered so that each {n} still points at its own value.
        static readonly Regex Placeholder = new Regex(@"\{(\d+)\}");

        /// <summary>
        /// Rewrites sql and args only when some argument is null. For example, "VALUES ({0}, {1},
        /// {2})" with args ["a", null, 5] gives map {0→0, 2→1}, bound ["a", 5] and "VALUES ({0},
        /// NULL, {1})". A placeholder that appears twice, such as {6} in WriteRecord's insert, maps
        /// both times to the same renumbered index.
        /// </summary>
        static void Prepare(ref string sql, ref object[] args)
        {
            // With no nulls, or with args itself null, the statement and arguments pass through
            // untouched.
            if (args == null || !args.Any(a => a == null))
                return;
            object[] values = args;
            var bound = new List<object>();
            var map = new Dictionary<int, int>();
            for (int k = 0; k < values.Length; k++)
            {
                // A null gets no slot in bound. Its placeholder has no entry in map and is
                // replaced by the NULL literal below.
                if (values[k] == null) continue; // written as NULL below
                // map records where each original index lands in the shortened array: its position
                // among the non-null values.
                map[k] = bound.Count;
                bound.Add(values[k]);
            }
            // Every {digits} in the statement is replaced. Indexes present in map get their new
            // number, and all others become NULL.
            sql = Placeholder.Replace(sql, m =>
            {
                // Parsed with the invariant culture so the digits read the same under any regional
                // setting of the user.
                int index = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
                return map.ContainsKey(index) ? "{" + map[index].ToString(CultureInfo.InvariantCulture) + "}" : "NULL";
            });
            // The caller receives only the non-null values, in their original order, which matches
            // the renumbered placeholders.
            args = bound.ToArray();
        }

        /// <summary>
        /// Returns ExecuteCommand's count of affected rows. MoveLinks reports this count to its
        /// caller.
        /// </summary>
        internal static int Exec(BellaVanRepositorydbmlDataContext db, string sql, params object[] args)
        {
            Prepare(ref sql, ref args);
            return db.ExecuteCommand(sql, args);
        }

        /// <summary>
        /// ToList runs the query at once, so the rows are read before the caller disposes the
        /// DataContext.
        /// </summary>
        internal static List<T> Query<T>(BellaVanRepositorydbmlDataContext db, string sql, params object[] args)
        {
            Prepare(ref sql, ref args);
            return db.ExecuteQuery<T>(sql, args).ToList();
        }

        /// <summary>
        /// Builds a literal list for IN (…) clauses from longs formatted with the invariant
        /// culture, so the text holds only digits, minus signs and commas. An empty input gives "",
        /// so callers guard against it: WriteRecord checks Count, and the batch loops in FillValues
        /// and FillPosts do not run for an empty list.
        /// </summary>
        static string IdList(IEnumerable<long> ids)
        {
            return string.Join(",", ids.Select(i => i.ToString(CultureInfo.InvariantCulture)));
        }

        // ------------------------------------------------------------------
        // Cached form definitions.
        //
        // A definition is stored as XML in TblCustomForm. Forms() caches the
        // parsed definitions for the current database. A change made by another
        // run of the designer is caught by a cheap stamp (the number of undeleted
        // forms and the newest ModifiedAt), checked at most once every few seconds.
        // ------------------------------------------------------------------
        static readonly object cacheLock = new object();
        /// <summary>
        /// Parsed definitions of undeleted forms, in SortOrder then FormID order. Null means that
        /// the next Forms() call reads them again. Forms() hands out this same instance.
        /// </summary>
        static List<CustomFormDef> cache;
        /// <summary>
        /// Connection string the cached list was read from. The cache is used only while it still
        /// equals clsPublic.strConnectionString.
        /// </summary>
        static string cacheFor;
        /// <summary>
        /// UTC time of the last stamp check. Within 15 seconds of it, Forms() returns the cache
        /// without asking the server.
        /// </summary>
        static DateTime cacheChecked;
        /// <summary>
        /// Stamp read in the same context as the cached list. A later stamp that differs in count
        /// or newest ModifiedAt forces a reload.
        /// </summary>
        static StampRow cacheStamp;

        // Raised on the thread which ran Invalidate, after the cache is cleared, so
        // the views which expose a design may rebuild as soon as that design changes.
        public static event EventHandler FormsChanged;

        /// <summary>
        /// Nulling the cache is enough: cacheFor and the stamp stay, and the next Forms() call
        /// rebuilds everything. The event is raised after the lock is released.
        /// </summary>
        public static void Invalidate()
        {
            lock (cacheLock)
            {
                cache = null;
            }
            // Copied to a local so the null check and the call see the same delegate, even if a
            // view unsubscribes in between.
            EventHandler handler = FormsChanged;
            if (handler != null)
            {
                try { handler(null, EventArgs.Empty); }
                catch (Exception) { } // a view which cannot rebuild stays as it was
            }
        }

        /// <summary>
        /// With no connection string, a fresh empty list is returned and nothing is cached or
        /// checked.
        /// </summary>
        public static List<CustomFormDef> Forms()
        {
            if (string.IsNullOrEmpty(clsPublic.strConnectionString))
                return new List<CustomFormDef>();
            lock (cacheLock)
            {
                // A cache read from another database is never returned; that case falls through to
                // a full reload.
                if (cache != null && cacheFor == clsPublic.strConnectionString)
                {
                    // A burst of asks trusts the copy it has just been handed.
                    if ((DateTime.UtcNow - cacheChecked).TotalSeconds < 15)
                        return cache;
                    // ReadStamp opens its own read-only context. On a connection error it returns
                    // the cached stamp, so the comparison below keeps the cache.
                    StampRow now = ReadStamp();
                    // The check time is updated even when the stamp differs, because a full reload
                    // follows at once and sets it again.
                    cacheChecked = DateTime.UtcNow;
                    // Both parts are compared. Saving a design bumps ModifiedAt, MoveForm does as
                    // well, and deleting a form changes the count of undeleted rows.
                    if (now.Forms == cacheStamp.Forms && now.LastChange == cacheStamp.LastChange)
                        return cache;
                }
                // Tables may not exist yet on a fresh database, and the SELECT below would fail
                // without them.
                Ensure();
                var result = new List<CustomFormDef>();
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (BellaVanRepositorydbmlDataContext db = BellaVan.Core.Db.NewReadOnlyContext())
                {
                    // The stamp is read before the definitions. A change that lands between the
                    // two reads leaves an older stamp than the data, so the next check reloads
                    // instead of missing the change.
                    StampRow stamp = Stamp(db);
                    // Records counts only rows not in the recycle bin. Forms marked Deleted are
                    // left out, so Form(id) returns null for them.
                    foreach (FormRow r in Query<FormRow>(db,
                        "SELECT f.FormID, f.Definition, f.Active, f.ModifiedAt, " +
                        "(SELECT COUNT(*) FROM dbo.TblCustomFormRecord r WHERE r.FormID = f.FormID AND r.Recycle = 0) AS Records " +
                        "FROM dbo.TblCustomForm f WHERE f.Deleted = 0 ORDER BY f.SortOrder, f.FormID"))
                    {
                        // A definition that cannot be parsed is logged and left out of the list,
                        // and the other forms still load.
                        try
                        {
                            CustomFormDef def = CustomFormDef.FromXml(r.Definition);
                            def.Id = r.FormID;
                            def.Active = r.Active;
                            def.ModifiedAt = r.ModifiedAt;
                            def.RecordCount = r.Records;
                            result.Add(def);
                        }
                        catch (Exception ex)
                        {
                            clsErrorLog.Write(ex, "خواندن تعریف فرم سفارشی " + r.FormID);
                        }
                    }
                    // These fields are set only after every row has been handled. If the query
                    // throws, the previous cache state remains.
                    cache = result;
                    cacheFor = clsPublic.strConnectionString;
                    cacheChecked = DateTime.UtcNow;
                    cacheStamp = stamp;
                }
                // The shared cached list is returned. Callers that reorder it, as MoveForm does,
                // work on a copy.
                return cache;
            }
        }

        /// <summary>
        /// Called only from Forms() while it holds cacheLock and a cache exists, so cacheStamp is
        /// already set.
        /// </summary>
        static StampRow ReadStamp()
        {
            try
            {
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (BellaVanRepositorydbmlDataContext db = BellaVan.Core.Db.NewReadOnlyContext())
                    return Stamp(db);
            }
            catch (Exception)
            {
                // The cached definitions stay (they were read from a server which was
                // reachable a moment ago); a connection error on a later request
                // decides what the user sees.
                return cacheStamp ?? new StampRow();
            }
        }

        /// <summary>
        /// MAX over no rows is NULL, hence the nullable LastChange. Two databases with no forms
        /// compare equal as (0, null).
        /// </summary>
        static StampRow Stamp(BellaVanRepositorydbmlDataContext db)
        {
            return Query<StampRow>(db,
                "SELECT COUNT(*) AS Forms, MAX(ModifiedAt) AS LastChange " +
                "FROM dbo.TblCustomForm WHERE Deleted = 0").FirstOrDefault() ?? new StampRow();
        }

        // ------------------------------------------------------------------
        // Relations with the built-in screens
        // ------------------------------------------------------------------
        public static List<KeyValuePair<CustomFormDef, CustomFormLink>> LinksFor(string target)
        {
            // Only active forms take part. A form with two links to the same target yields two
            // pairs, one per link.
            var result = new List<KeyValuePair<CustomFormDef, CustomFormLink>>();
            foreach (CustomFormDef def in Forms())
            {
                // Inactive forms stay in the cache, because the designer still lists them, but
                // they offer no links to the screens.
                if (!def.Active)
                    continue;
                // Target is compared with string ==, which is an exact ordinal match.
                foreach (CustomFormLink link in def.Links)
                    if (link.Target == target)
                        result.Add(new KeyValuePair<CustomFormDef, CustomFormLink>(def, link));
            }
            return result;
        }

        /// <summary>
        /// Searches the cached list, so a deleted form, or one whose XML failed to parse, gives
        /// null.
        /// </summary>
        public static CustomFormDef Form(int id)
        {
            return Forms().FirstOrDefault(f => f.Id == id);
        }

        // ------------------------------------------------------------------
        // Designer definitions
        // ------------------------------------------------------------------
        public class FormRow
        {
            /// <summary>
            /// Filled by name from Forms()'s query. Records is the alias of the counting subquery.
            /// </summary>
            public int FormID { get; set; }
            public string Definition { get; set; }
            public bool Active { get; set; }
            public DateTime ModifiedAt { get; set; }
            public int Records { get; set; }
        }

        public class StampRow
        {
            /// <summary>
            /// Matches the aliases Forms and LastChange of Stamp's query.
            /// </summary>
            public int Forms { get; set; }
            public DateTime? LastChange { get; set; }
        }

        /// <summary>
        /// Returns the form id, or 0 when Db.Save fails. In that case def.Id is left as it was,
        /// because id is copied back only after success.
        /// </summary>
        public static int SaveForm(CustomFormDef def)
        {
            Ensure();
            string xml = def.ToXml();
            int id = def.Id;
            // isNew is fixed before the save, so the audit label still says 'new' after id has
            // been filled in.
            bool isNew = id <= 0;
            if (!BellaVan.Core.Db.Save(() =>
            {
                using (BellaVanRepositorydbmlDataContext db = BellaVan.Core.Db.NewContext())
                {
                    if (id <= 0)
                    {
                        // Appends the new form at the end: 1 for the first form, otherwise one
                        // past the largest SortOrder. It is read inside the same save unit as the
                        // insert.
                        int sort = Query<int>(db, "SELECT ISNULL(MAX(SortOrder), 0) + 1 FROM dbo.TblCustomForm").First();
                        // The insert and SCOPE_IDENTITY run in one batch on one connection. The
                        // cast to int matches Query<int>.
                        id = Query<int>(db,
                            "INSERT INTO dbo.TblCustomForm (Title, Definition, Active, SortOrder, CreatedBy) " +
                            "VALUES ({0}, {1}, {2}, {3}, {4}); SELECT CAST(SCOPE_IDENTITY() AS int)",
                            def.Title, xml, def.Active, sort, clsPublic.shortUserID).First();
                    }
                    else
                    {
                        // Title, definition and Active are replaced; SortOrder and CreatedBy keep
                        // their stored values. ModifiedAt moves, which changes the stamp that
                        // other running copies compare.
                        Exec(db,
                            "UPDATE dbo.TblCustomForm SET Title = {0}, Definition = {1}, Active = {2}, " +
                            "ModifiedAt = GETDATE() WHERE FormID = {3}",
                            def.Title, xml, def.Active, id);
                    }
                }
            }))
                return 0;
            def.Id = id;
            // Written only after a successful save, with the id as record key and the field and
            // link counts in the details.
            clsAuditLog.Write(isNew ? "ثبت" : "اصلاح", "فرم‌ساز", id.ToString(CultureInfo.InvariantCulture),
                             "طراحی فرم «" + def.Title + "»: " + def.Fields.Count + " فیلد، " + def.Links.Count + " اتصال");
            // Other screens rebuild through FormsChanged, and the next Forms() call reads the new
            // design.
            Invalidate();
            return id;
        }

        /// <summary>
        /// A form with stored records is only marked Deleted and inactive. A form without records
        /// is archived and removed.
        /// </summary>
        public static void DeleteForm(CustomFormDef def)
        {
            Ensure();
            bool archived = false;
            BellaVan.Core.Db.Save(() =>
            {
                using (BellaVanRepositorydbmlDataContext db = BellaVan.Core.Db.NewContext())
                {
                    // The count has no Recycle filter, so records sitting in the recycle bin still
                    // keep the form from being removed for good.
                    int records = Query<int>(db, "SELECT COUNT(*) FROM dbo.TblCustomFormRecord WHERE FormID = {0}", def.Id).First();
                    if (records == 0)
                    {
                        // A form nobody filled is removed for good; its stored design
                        // is archived first, next to the delete itself.
                        archived = clsRecycleBin.ArchiveForDelete(db, "dbo.TblCustomForm",
                            "فرم‌ساز", "[FormID] = {0}", def.Id) > 0;
                        // Runs after ArchiveForDelete in the same unit, so the archive and the
                        // delete commit or roll back together.
                        Exec(db, "DELETE FROM dbo.TblCustomForm WHERE FormID = {0}", def.Id);
                    }
                    else
                        Exec(db, "UPDATE dbo.TblCustomForm SET Deleted = 1, Active = 0, ModifiedAt = GETDATE() WHERE FormID = {0}", def.Id);
                }
            });
            // The plain audit line is written only when ArchiveForDelete reported no archived
            // rows. That includes every soft delete.
            if (!archived)
                clsAuditLog.Write("حذف", "فرم‌ساز", def.Id.ToString(CultureInfo.InvariantCulture),
                                 "حذف فرم «" + def.Title + "»");
            Invalidate();
        }

        /// <summary>
        /// direction is an offset in the displayed order: -1 moves the form up, +1 moves it down.
        /// For [A, B, C], moving B by -1 swaps it with A into [B, A, C]. Every form's SortOrder is
        /// then rewritten as 1, 2, 3.
        /// </summary>
        public static void MoveForm(CustomFormDef def, int direction)
        {
            // ToList copies the cached list, so the swap below cannot reorder the list that
            // Forms() hands to other callers.
            List<CustomFormDef> list = Forms().ToList();
            int i = list.FindIndex(f => f.Id == def.Id);
            int j = i + direction;
            // A form missing from the cache, or a move past either end, changes nothing and
            // triggers no Invalidate.
            if (i < 0 || j < 0 || j >= list.Count)
                return;
            CustomFormDef swap = list[j];
            list[j] = list[i];
            list[i] = swap;
            // Rewriting every row closes any gaps that deletes left in SortOrder, and bumping
            // ModifiedAt updates the stamp for other running copies.
            BellaVan.Core.Db.Save(() =>
            {
                using (BellaVanRepositorydbmlDataContext db = BellaVan.Core.Db.NewContext())
                    for (int n = 0; n < list.Count; n++)
                        Exec(db, "UPDATE dbo.TblCustomForm SET SortOrder = {0}, ModifiedAt = GETDATE() WHERE FormID = {1}",
                            n + 1, list[n].Id);
            });
            Invalidate();
        }

        // ------------------------------------------------------------------
        // Records
        // ------------------------------------------------------------------
        /// <summary>Next record number; meant to be called with a TransactionScope open.</summary>
        public static long NextNumber(BellaVanRepositorydbmlDataContext db, CustomFormDef def)
        {
            // UPDLOCK and HOLDLOCK keep the form's number range locked until the enclosing
            // transaction ends. A concurrent save waits and then sees this record's committed
            // number. Recycled records count toward MAX, so their numbers are not handed out
            // again.
            long max = Query<long>(db, "SELECT ISNULL(MAX(RecordNumber), 0) FROM dbo.TblCustomFormRecord WITH (UPDLOCK, HOLDLOCK) WHERE FormID = {0}", def.Id).First();
            // The start value is a floor. With NumberStart 1000 and no records the result is 1000;
            // with max 1200 it is 1201. A NumberStart of 0 or below acts as 1.
            return Math.Max(max + 1, Math.Max(1, def.NumberStart));
        }

        /// <summary>Number which would be assigned next, without reserving it.</summary>
        public static long PeekNumber(CustomFormDef def)
        {
            // The same calculation as NextNumber without locks, so the number shown may be taken
            // by another save before this one commits. WriteRecord reserves the real one.
            Ensure();
            return BellaVan.Core.Db.Read(db =>
            {
                long max = Query<long>(db, "SELECT ISNULL(MAX(RecordNumber), 0) FROM dbo.TblCustomFormRecord WHERE FormID = {0}", def.Id).First();
                return Math.Max(max + 1, Math.Max(1, def.NumberStart));
            });
        }

        /// <summary>
        /// A MinValue of 1 or more is the first number, truncated by the cast: 2.7 gives 2.
        /// Otherwise the numbering starts at 1.
        /// </summary>
        static long DocNumberStart(CustomField field)
        {
            decimal? minimum = field.MinValue;
            return minimum.HasValue && minimum.Value >= 1 ? (long)minimum.Value : 1;
        }

        // The number lives inside the record's own value row: the scan is scoped
        // to the form and the field key, and a re-save may be excluded as 'its own'
        // value.
        const string MaxDocNumberSql =
            "SELECT ISNULL(MAX(v.NumberValue), 0) FROM dbo.TblCustomFormValue v{0} " +
            "JOIN dbo.TblCustomFormRecord r ON r.RecordID = v.RecordID " +
            "WHERE r.FormID = {{0}} AND v.FieldKey = {{1}} AND r.RecordID <> {{2}}";

        /// <summary>Next number of a manually numbered field; a TransactionScope is open.</summary>
        public static long NextDocNumber(BellaVanRepositorydbmlDataContext db, CustomFormDef def,
            CustomField field, long exceptRecordId)
        {
            // string.Format puts the table hint right after the alias v, and turns the doubled
            // {{0}}..{{2}} into the {0}..{2} placeholders that Query binds. exceptRecordId leaves
            // out the record's own stored value on a re-save.
            decimal max = Query<decimal>(db, string.Format(MaxDocNumberSql, " WITH (UPDLOCK, HOLDLOCK)"),
                def.Id, field.Key, exceptRecordId).First();
            // The cast truncates the decimal maximum. With max 57 the result is 58; with a field
            // MinValue of 100 and max 57 it is 100.
            return Math.Max((long)max + 1, DocNumberStart(field));
        }

        /// <summary>Number which would be assigned next, without reserving it.</summary>
        public static long PeekDocNumber(CustomFormDef def, CustomField field)
        {
            // A form that has never been saved has no records, so the start value alone is the
            // answer and the database is not touched.
            if (def.Id <= 0)
                return DocNumberStart(field);
            Ensure();
            return BellaVan.Core.Db.Read(db =>
            {
                // An empty hint means no locking. 0L excludes no record, since identity ids start
                // at 1.
                decimal max = Query<decimal>(db, string.Format(MaxDocNumberSql, ""), def.Id, field.Key, 0L).First();
                return Math.Max((long)max + 1, DocNumberStart(field));
            });
        }

        /// <summary>
        /// Sources in order: the form's date field, then rec.Date, then today. A null from
        /// NormalizeDate falls through to the next source. The result is stored as text, and
        /// Records compares it as text against dates normalised the same way.
        /// </summary>
        static string RecordDate(CustomFormDef def, CustomRecord rec)
        {
            CustomField dateField = def.DateField;
            string d = dateField != null ? CustomValue.NormalizeDate(rec.Value(dateField.Key).Text) : null;
            if (d == null)
                d = CustomValue.NormalizeDate(rec.Date) ?? clsDateInput.ToText(clsDateInput.Today);
            return d;
        }

        // Already inside the caller's TransactionScope and DataContext.
        public static void WriteRecord(BellaVanRepositorydbmlDataContext db, CustomFormDef def, CustomRecord rec)
        {
            // Order matters: the record number is reserved first, under NextNumber's lock; the
            // numbers and date derived from it follow; then the header row, the values, the grid
            // cells and the files.
            Ensure();
            // Ids start at 1, so zero or below marks a record that has not been inserted yet.
            bool isNew = rec.Id <= 0;
            // An existing record keeps its number. Only a new record takes one, and only inside
            // the caller's transaction.
            if (isNew)
                rec.Number = NextNumber(db, def);
            // Derived from the record number: no entry needed, and unique by construction.
            foreach (CustomField f in def.Fields.Where(x => x.Type == FieldType.AutoNumber))
                if (isNew || rec.Value(f.Key).IsEmpty)
                    rec.Values[f.Key] = new CustomValue(rec.Number.ToString(CultureInfo.InvariantCulture), rec.Number);
            // Manually written numbers are assigned here, after the transaction
            // reserved RecordNumber: two drafts saved at the same moment see each
            // other's committed document number, as for the automatic kind.
            foreach (CustomField f in def.Fields.Where(x => x.Type == FieldType.DocNumber))
                if (rec.Value(f.Key).IsEmpty || (isNew && rec.AutoKeys.Contains(f.Key)))
                {
                    // For an existing record its own id is excluded. Its old value rows are still
                    // present at this point, since they are deleted further down, and without the
                    // exclusion the record would count against itself.
                    long n = NextDocNumber(db, def, f, rec.Id);
                    rec.Values[f.Key] = new CustomValue(n.ToString(CultureInfo.InvariantCulture), n);
                }
            // Cleared so that a later re-save of the same record does not renumber the fields that
            // were just assigned.
            rec.AutoKeys.Clear();
            rec.Date = RecordDate(def, rec);
            if (isNew)
            {
                rec.UserId = clsPublic.shortUserID;
                // {6} appears twice, filling both UserID and ModifiedBy. A null Target is stored
                // as "", and LinkTitle is cut to fit nvarchar(300).
                rec.Id = Query<long>(db,
                    "INSERT INTO dbo.TblCustomFormRecord (FormID, RecordNumber, RecordDate, TargetKey, LinkRecordID, LinkTitle, UserID, ModifiedBy) " +
                    "VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {6}); SELECT CAST(SCOPE_IDENTITY() AS bigint)",
                    def.Id, rec.Number, rec.Date, rec.Target ?? "", rec.LinkId, Cut(rec.LinkTitle, 300), clsPublic.shortUserID).First();
            }
            else
            {
                // Recycle is set back to 0, so saving a record from the recycle bin brings it back
                // into the lists.
                Exec(db,
                    "UPDATE dbo.TblCustomFormRecord SET RecordDate = {0}, TargetKey = {1}, LinkRecordID = {2}, LinkTitle = {3}, " +
                    "Recycle = 0, ModifiedBy = {4}, ModifiedAt = GETDATE() WHERE RecordID = {5}",
                    rec.Date, rec.Target ?? "", rec.LinkId, Cut(rec.LinkTitle, 300), clsPublic.shortUserID, rec.Id);
                // Values and grid cells are rewritten in full. A field cleared on the form
                // therefore leaves no row behind.
                Exec(db, "DELETE FROM dbo.TblCustomFormValue WHERE RecordID = {0}", rec.Id);
                Exec(db, "DELETE FROM dbo.TblCustomFormGridValue WHERE RecordID = {0}", rec.Id);
            }
            // A field missing from Values, or holding null, gets no row and reads back as empty.
            foreach (CustomField f in def.ValueFields)
            {
                CustomValue v;
                if (!rec.Values.TryGetValue(f.Key, out v) || v == null)
                    continue;
                // Blank grid rows are dropped before writing. The field's value is rebuilt from
                // the remaining rows and stored back into rec, so memory matches what was written
                // and renumbered.
                if (f.IsGrid)
                {
                    List<Dictionary<string, CustomValue>> rows =
                        (v.Rows ?? new List<Dictionary<string, CustomValue>>()).Where(r => !CustomFormEval.IsBlankRow(f, r)).ToList();
                    v = CustomValue.FromRows(rows);
                    rec.Values[f.Key] = v;
                    WriteGrid(db, rec.Id, f, rows);
                }
                // Grid fields also get a plain value row, built by FromRows from the kept rows,
                // unless it is empty.
                if (v.IsEmpty)
                    continue;
                // A null Number reaches Prepare, which writes it as a NULL literal.
                Exec(db, "INSERT INTO dbo.TblCustomFormValue (RecordID, FieldKey, TextValue, NumberValue) VALUES ({0}, {1}, {2}, {3})",
                    rec.Id, f.Key, v.Text ?? "", v.Number);
            }
            // Deletion is limited to this RecordID, so a FileID belonging to another record is
            // left alone. The Count check keeps IdList from producing an empty IN ().
            if (rec.DeletedFiles.Count > 0)
                Exec(db, "DELETE FROM dbo.TblCustomFormFile WHERE RecordID = {0} AND FileID IN (" + IdList(rec.DeletedFiles) + ")", rec.Id);
            // Each new file is inserted on its own, and its FileID is written back into the
            // CustomFile.
            foreach (CustomFile file in rec.NewFiles)
                file.Id = Query<long>(db,
                    "INSERT INTO dbo.TblCustomFormFile (RecordID, FieldKey, FileName, FileSize, Data) " +
                    "VALUES ({0}, {1}, {2}, {3}, {4}); SELECT CAST(SCOPE_IDENTITY() AS bigint)",
                    rec.Id, file.FieldKey, Cut(file.FileName, 260), file.Size, file.Data).First();
            // The pending lists are cleared only after every statement above has run.
            rec.NewFiles.Clear();
            rec.DeletedFiles.Clear();
            BellaVan.Core.DbTransactionScope.NoteWrite(db);
        }

        static void WriteGrid(BellaVanRepositorydbmlDataContext db, long recordId, CustomField field, List<Dictionary<string, CustomValue>> rows)
        {
            // Only non-empty cells are written. RowNo is the row's position plus 1, so rows come
            // out numbered 1, 2, 3… with no gaps.
            var cells = new List<object[]>();
            for (int r = 0; r < rows.Count; r++)
                foreach (CustomColumn c in field.Columns)
                {
                    CustomValue v;
                    if (rows[r].TryGetValue(c.Key, out v) && v != null && !v.IsEmpty)
                        cells.Add(new object[] { r + 1, c.Key, v.Text ?? "", v.Number });
                }
            // A limited number of rows per statement keeps the parameter count under SQL Server's limit.
            const int perStatement = 300;
            // Each statement has 2 shared arguments plus 4 per cell: 300 cells give 1,202, under
            // SQL Server's limit of 2,100. For 750 cells three statements are sent with 300, 300
            // and 150 cells; with no cells none is sent.
            for (int i = 0; i < cells.Count; i += perStatement)
            {
                var sb = new StringBuilder("INSERT INTO dbo.TblCustomFormGridValue (RecordID, FieldKey, RowNo, ColumnKey, TextValue, NumberValue) VALUES ");
                var args = new List<object> { recordId, field.Key };
                bool first = true;
                foreach (object[] cell in cells.Skip(i).Take(perStatement))
                {
                    int p = args.Count;
                    // {0} and {1} repeat in every tuple for the record id and field key. p is the
                    // next free index: the first cell uses {2}..{5}, the second {6}..{9}.
                    sb.Append(first ? "" : ", ").Append("({0}, {1}, {" + p + "}, {" + (p + 1) + "}, {" + (p + 2) + "}, {" + (p + 3) + "})");
                    args.AddRange(cell);
                    first = false;
                }
                Exec(db, sb.ToString(), args.ToArray());
            }
        }

        // ------------------------------------------------------------------
        // Posting to the reports and their auxiliary tables
        // ------------------------------------------------------------------
        public static bool SaveRecord(CustomFormDef def, CustomRecord rec)
        {
            // Same as the full overload with no owner window; the field name returned on a
            // validation failure is discarded.
            string focus;
            return SaveRecord(null, def, rec, out focus);
        }

        /// <summary>
        /// Validates then posts in the calling thread. On a validation failure
        /// 'focusKey' names the field which has to be corrected, so the screen
        /// can move the cursor onto it instead of leaving it in the first line.
        /// </summary>
        public static bool SaveRecord(IWin32Window owner, CustomFormDef def, CustomRecord rec, out string focusKey)
        {
            CustomFormPosting.Plan plan;
            // Validation and planning happen before any database work. On failure nothing is
            // written, and focusKey names the field to correct.
            if (!CustomFormPosting.Prepare(owner, def, rec, out plan, out focusKey))
                return false;
            bool isNew = rec.Id <= 0;
            // Rolled back in full if ANY of the steps fails; the RecordNumber
            // reservation inside the same scope is rolled back with it.
            CustomRecord work = rec;
            // Snapshots of everything WriteRecord changes in place. Values is copied into a new
            // dictionary because entries are replaced, and AutoKeys because it is cleared. Posts
            // is kept by reference.
            long idBefore = rec.Id, numberBefore = rec.Number;
            var valuesBefore = new Dictionary<string, CustomValue>(rec.Values);
            var autoBefore = new HashSet<string>(rec.AutoKeys);
            List<CustomPost> postsBefore = rec.Posts;
            if (!BellaVan.Core.Db.Save(() =>
            {
                using (BellaVanRepositorydbmlDataContext db = BellaVan.Core.Db.NewContext())
                {
                    // WriteRecord and Apply share one context and one Db.Save unit, so the posting
                    // sees the record id and numbers assigned just before.
                    WriteRecord(db, def, work);
                    CustomFormPosting.Apply(db, def, work, plan);
                }
            }))
            {
                // The scope was rolled back: the in-memory record must not keep
                // ids which no longer exist in the database.
                rec.Id = idBefore;
                rec.Number = numberBefore;
                rec.Values = valuesBefore;
                rec.AutoKeys = autoBefore;
                rec.Posts = postsBefore;
                return false;
            }
            // Audited only after the unit succeeded. isNew was taken before WriteRecord filled in
            // the id.
            Audit(isNew ? "ثبت" : "اصلاح", def, rec);
            // The stamp covers only TblCustomForm, so record changes need this call for the cached
            // RecordCount to be read again.
            Invalidate();
            return true;
        }

        public static List<CustomPost> Posts(long recordId)
        {
            // An unsaved record has no posts, so an empty list is returned without opening a
            // connection.
            if (recordId <= 0)
                return new List<CustomPost>();
            Ensure();
            return BellaVan.Core.Db.Read(db => Posts(db, recordId));
        }

        public static List<CustomPost> Posts(BellaVanRepositorydbmlDataContext db, long recordId)
        {
            if (recordId <= 0)
                return new List<CustomPost>();
            // Ordered by Kind, the second part of the table's primary key, so the list order is
            // stable.
            return Query<PostRow>(db, "SELECT RecordID, Kind, EntityID, DocNumber FROM dbo.TblCustomFormPost WHERE RecordID = {0} ORDER BY Kind", recordId)
                .Select(p => new CustomPost { Kind = p.Kind, EntityId = p.EntityID, Number = p.DocNumber }).ToList();
        }

        public class PostRow
        {
            public long RecordID { get; set; }
            /// <summary>
            /// byte matches the tinyint Kind column.
            /// </summary>
            public byte Kind { get; set; }
            public long EntityID { get; set; }
            public long DocNumber { get; set; }
        }

        // Callers are already inside a transaction.
        public static void WritePosts(BellaVanRepositorydbmlDataContext db, long recordId, IEnumerable<CustomPost> posts)
        {
            // Replaces the record's whole posting list. The key (RecordID, Kind) allows one post
            // per kind, so two posts of the same Kind in posts make the second insert fail.
            Exec(db, "DELETE FROM dbo.TblCustomFormPost WHERE RecordID = {0}", recordId);
            foreach (CustomPost post in posts)
                Exec(db, "INSERT INTO dbo.TblCustomFormPost (RecordID, Kind, EntityID, DocNumber) VALUES ({0}, {1}, {2}, {3})",
                    recordId, post.Kind, post.EntityId, post.Number);
            BellaVan.Core.DbTransactionScope.NoteWrite(db);
        }

        /// <summary>
        /// Result of FindOwner. Number holds the number the form shows, not necessarily
        /// RecordNumber.
        /// </summary>
        public sealed class Owner
        {
            public long RecordId;
            public int FormId;
            public long Number;
        }

        public class OwnerRow
        {
            public long RecordID { get; set; }
            public int FormID { get; set; }
            public long RecordNumber { get; set; }
        }

        /// <summary>Form record which posted to the given stock entity, if any.</summary>
        public static Owner FindOwner(byte kind, long entityId)
        {
            // Among several non-recycled records that posted to the same entity, the newest by
            // RecordID wins.
            Ensure();
            OwnerRow row = BellaVan.Core.Db.Read(db => Query<OwnerRow>(db,
                "SELECT TOP 1 r.RecordID, r.FormID, r.RecordNumber FROM dbo.TblCustomFormPost p " +
                "JOIN dbo.TblCustomFormRecord r ON r.RecordID = p.RecordID " +
                "WHERE p.Kind = {0} AND p.EntityID = {1} AND r.Recycle = 0 ORDER BY r.RecordID DESC", kind, entityId).FirstOrDefault());
            if (row == null)
                return null;
            // Number starts as RecordNumber. When the form and the record both load, NumberText
            // replaces it, so a document-number field takes priority.
            CustomFormDef def = Form(row.FormID);
            long number = row.RecordNumber;
            if (def != null)
            {
                CustomRecord rec = LoadRecord(row.RecordID);
                if (rec != null)
                    long.TryParse(NumberText(def, rec), NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
            }
            return new Owner { RecordId = row.RecordID, FormId = row.FormID, Number = number };
        }

        public class ValueRow
        {
            public long RecordID { get; set; }
            public string FieldKey { get; set; }
            public string TextValue { get; set; }
            public decimal? NumberValue { get; set; }
        }

        /// <summary>Most recent value of a field, for the "repeat last transaction" action.</summary>
        public static CustomValue LastValue(CustomFormDef def, CustomField field)
        {
            // An unsaved form has no records, hence null without a query.
            if (def.Id <= 0)
                return null;
            Ensure();
            // The join skips records with no row for this field, so the value comes from the
            // newest record that stored one. The order is CreatedAt, then RecordID. Null when
            // there is none.
            return BellaVan.Core.Db.Read(db => Query<ValueRow>(db,
                "SELECT TOP 1 v.RecordID, v.FieldKey, v.TextValue, v.NumberValue " +
                "FROM dbo.TblCustomFormValue v JOIN dbo.TblCustomFormRecord r ON r.RecordID = v.RecordID " +
                "WHERE r.FormID = {0} AND r.Recycle = 0 AND v.FieldKey = {1} ORDER BY r.CreatedAt DESC, r.RecordID DESC",
                def.Id, field.Key).Select(v => new CustomValue(v.TextValue, v.NumberValue)).FirstOrDefault());
        }

        public static string NumberText(CustomFormDef def, CustomRecord rec)
        {
            // Only the first DocNumber field in the form's field order is used. Its number is
            // rounded, so 1502 gives "1502". Without one, or when it holds no number, RecordNumber
            // such as 37 gives "37".
            CustomField first = def.Fields.FirstOrDefault(f => f.Type == FieldType.DocNumber);
            if (first != null)
            {
                CustomValue v = rec.Value(first.Key);
                if (v.Number != null)
                    return Math.Round(v.Number.Value).ToString(CultureInfo.InvariantCulture);
            }
            return rec.Number.ToString(CultureInfo.InvariantCulture);
        }

        public static void Audit(string action, CustomFormDef def, CustomRecord rec)
        {
            Audit(action, def, rec, false);
        }

        // Only a document which is moved to the recycle bin (the structured
        // Recycle flag) is restorable: any other change stays a plain trail entry.
        static void Audit(string action, CustomFormDef def, CustomRecord rec, bool restorable)
        {
            // Details: number, date, optional link, then up to the first 12 value fields that are
            // not empty, each cut to 120 characters with line breaks replaced.
            var sb = new StringBuilder();
            sb.Append("شماره ").Append(NumberText(def, rec)).Append("، تاریخ ").Append(rec.Date);
            if (!string.IsNullOrEmpty(rec.LinkTitle))
                sb.Append("، مرتبط با ").Append(rec.LinkTitle);
            foreach (CustomField f in def.ValueFields.Take(12))
            {
                CustomValue v = rec.Value(f.Key);
                if (!v.IsEmpty)
                    sb.Append(Environment.NewLine).Append(f.Label).Append(": ").Append(Cut(v.Text.Replace('\n', '،'), 120));
            }
            // A plain entry uses the record number as its key. A restorable one below uses the
            // record id instead.
            if (!restorable)
            {
                clsAuditLog.Write(action, "فرم سفارشی: " + def.Title, rec.Number.ToString(CultureInfo.InvariantCulture), sb.ToString());
                return;
            }
            // The restore fields name the Recycle column and the value 0: restoring undoes exactly
            // the flag that DeleteRecord sets to 1.
            clsAuditLog.WriteEntry(new clsAuditLog.Entry
            {
                Action = action,
                TableName = "dbo.TblCustomFormRecord",
                TableTitle = "فرم سفارشی: " + def.Title,
                RecordKey = rec.Id.ToString(CultureInfo.InvariantCulture),
                Details = sb.ToString(),
                Batch = clsAuditLog.NewBatch(),
                RestoreKind = 1,
                RestoreMember = "Recycle",
                RestoreValue = "0"
            });
        }

        public static bool DeleteRecord(CustomFormDef def, CustomRecord rec)
        {
            Ensure();
            // Posts are read before anything changes. A post of Kind 1 ties the record to an
            // invoice, whose delete right is demanded.
            List<CustomPost> posts = Posts(rec.Id);
            CustomPost invoice = posts.FirstOrDefault(p => p.Kind == 1);
            if (invoice != null)
            {
                // The right follows the invoice type: 1 gives inv.buy, 3 inv.returnbuy, 4
                // inv.returnsale, and any other value, including 0 for an invoice not found, gives
                // inv.sale.
                byte type = BellaVan.Core.Db.Read(x => x.TblInvoices.Where(i => i.InvoiceID == invoice.EntityId).Select(i => i.InvoiceType).FirstOrDefault());
                string right = type == 4 ? "inv.returnsale"
                              : (type == 1 ? "inv.buy"
                              : (type == 3 ? "inv.returnbuy" : "inv.sale"));
                // A refused right returns false before any write is made.
                if (!clsAccess.Demand(right + ".delete", null))
                    return false;
            }
            bool ok = BellaVan.Core.Db.Save(() =>
            {
                using (BellaVanRepositorydbmlDataContext db = BellaVan.Core.Db.NewContext())
                {
                    // Moved to the structured recycle bin, with the audit entry
                    // which makes 'restore' possible; values, posts and
                    // attachments stay in place, so a restore brings the
                    // document back whole.
                    Exec(db, "UPDATE dbo.TblCustomFormRecord SET Recycle = 1, ModifiedBy = {0}, ModifiedAt = GETDATE() WHERE RecordID = {1}",
                        clsPublic.shortUserID, rec.Id);
                    // Posting removal runs in the same unit as the Recycle flag, so both commit or
                    // both roll back.
                    CustomFormPosting.Remove(db, def, rec);
                }
            });
            if (!ok)
                return false;
            // Restorable entry, keyed by the record id that the restore will set back.
            Audit("حذف", def, rec, true);
            // The cached RecordCount drops by one on the next Forms() call.
            Invalidate();
            return true;
        }

        /// <summary>Hook for the screens: moves the form record bound to an entity when its number changes.</summary>
        public static int MoveLinks(BellaVanRepositorydbmlDataContext db, string target, long oldId, long newId, string newTitle)
        {
            // Invalid or equal ids return 0 without any query.
            if (oldId <= 0 || newId <= 0 || oldId == newId)
                return 0;
            Ensure();
            // Runs in the caller's context and transaction. {1} is used twice: an empty or null
            // newTitle keeps each row's existing LinkTitle.
            int moved = Exec(db,
                "UPDATE dbo.TblCustomFormRecord SET LinkRecordID = {0}, LinkTitle = CASE WHEN {1} = N'' THEN LinkTitle ELSE {1} END " +
                "WHERE TargetKey = {2} AND LinkRecordID = {3}", newId, Cut(newTitle ?? "", 300), target, oldId);
            // Returns the number of records moved; 0 when no record pointed at oldId.
            if (moved > 0)
                BellaVan.Core.DbTransactionScope.NoteWrite(db);
            return moved;
        }

        public class RecordRow
        {
            public long RecordID { get; set; }
            public int FormID { get; set; }
            public long RecordNumber { get; set; }
            public string RecordDate { get; set; }
            public string TargetKey { get; set; }
            public long LinkRecordID { get; set; }
            public string LinkTitle { get; set; }
            /// <summary>
            /// short matches the smallint UserID column.
            /// </summary>
            public short UserID { get; set; }
            public DateTime CreatedAt { get; set; }
            public DateTime ModifiedAt { get; set; }
        }

        static CustomRecord ToRecord(RecordRow r)
        {
            // Null strings from the row become "", so callers can use Date, Target and LinkTitle
            // without null checks.
            return new CustomRecord
            {
                Id = r.RecordID,
                FormId = r.FormID,
                Number = r.RecordNumber,
                Date = r.RecordDate ?? "",
                Target = r.TargetKey ?? "",
                LinkId = r.LinkRecordID,
                LinkTitle = r.LinkTitle ?? "",
                UserId = r.UserID,
                CreatedAt = r.CreatedAt,
                ModifiedAt = r.ModifiedAt
            };
        }

        // AutoNumber is derived from the record number: a record without a stored
        // value still shows it.
        static List<CustomRecord> FillAutoNumbers(List<CustomRecord> records)
        {
            // Definitions are looked up once per form. Records of a form missing from the cache,
            // because it is deleted or failed to parse, keep their stored values only.
            foreach (var group in records.GroupBy(r => r.FormId))
            {
                CustomFormDef def = Form(group.Key);
                if (def == null)
                    continue;
                var autos = def.Fields.Where(f => f.Type == FieldType.AutoNumber).ToList();
                foreach (CustomRecord rec in group)
                    foreach (CustomField f in autos)
                        if (rec.Value(f.Key).IsEmpty)
                            rec.Values[f.Key] = new CustomValue(rec.Number.ToString(CultureInfo.InvariantCulture), rec.Number);
            }
            return records;
        }

        /// <summary>
        /// Fills names and values into records that already carry their header fields. Ids must be
        /// distinct, because ToDictionary throws on a duplicate.
        /// </summary>
        static void FillValues(BellaVanRepositorydbmlDataContext db, List<CustomRecord> records)
        {
            // The user who saved each record, by name (the records list's «کاربر» column).
            var users = db.TblUsers.ToDictionary(u => u.UserID, u => (u.UserName ?? "").Trim());
            foreach (CustomRecord r in records)
                if (users.ContainsKey(r.UserId)) r.UserName = users[r.UserId];
            var byId = records.ToDictionary(r => r.Id);
            var ids = byId.Keys.ToList();
            // Ids go in batches of 1,000 per IN list, so each statement's text stays bounded
            // however many records are loaded.
            for (int i = 0; i < ids.Count; i += 1000)
            {
                string inList = IdList(ids.Skip(i).Take(1000));
                foreach (ValueRow v in Query<ValueRow>(db, "SELECT RecordID, FieldKey, TextValue, NumberValue FROM dbo.TblCustomFormValue WHERE RecordID IN (" + inList + ")"))
                    byId[v.RecordID].Values[v.FieldKey] = new CustomValue(v.TextValue, v.NumberValue);
                // Cells are grouped per record and field, then per RowNo in ascending order into
                // one dictionary per row. Cells (row 1, qty), (row 1, price), (row 2, qty) give
                // two rows. Gaps in RowNo close up.
                foreach (var byRow in Query<GridRow>(db, "SELECT RecordID, FieldKey, RowNo, ColumnKey, TextValue, NumberValue FROM dbo.TblCustomFormGridValue WHERE RecordID IN (" + inList + ") ORDER BY RecordID, FieldKey, RowNo")
                         .GroupBy(g => g.RecordID.ToString(CultureInfo.InvariantCulture) + "|" + g.FieldKey))
                {
                    GridRow first = byRow.First();
                    List<Dictionary<string, CustomValue>> rows = byRow.GroupBy(g => g.RowNo).OrderBy(g => g.Key)
                        .Select(r => r.ToDictionary(c => c.ColumnKey, c => new CustomValue(c.TextValue, c.NumberValue))).ToList();
                    // Replaces the plain value row that WriteRecord also stores for grid fields,
                    // so plain values must be loaded first and grids second.
                    byId[first.RecordID].Values[first.FieldKey] = CustomValue.FromRows(rows);
                }
            }
        }

        public class GridRow
        {
            public long RecordID { get; set; }
            public string FieldKey { get; set; }
            public int RowNo { get; set; }
            public string ColumnKey { get; set; }
            public string TextValue { get; set; }
            public decimal? NumberValue { get; set; }
        }

        /// <summary>The posting record of each loaded record, read in one batch.</summary>
        static void FillPosts(BellaVanRepositorydbmlDataContext db, List<CustomRecord> records)
        {
            // Appends to each record's existing Posts list in batches of 1,000 ids, ordered by
            // Kind within each batch.
            var byId = records.ToDictionary(r => r.Id);
            var ids = byId.Keys.ToList();
            for (int i = 0; i < ids.Count; i += 1000)
                foreach (PostRow p in Query<PostRow>(db, "SELECT RecordID, Kind, EntityID, DocNumber FROM dbo.TblCustomFormPost WHERE RecordID IN (" + IdList(ids.Skip(i).Take(1000)) + ") ORDER BY Kind"))
                    byId[p.RecordID].Posts.Add(new CustomPost { Kind = p.Kind, EntityId = p.EntityID, Number = p.DocNumber });
        }

        public static CustomRecord LoadRecord(long recordId)
        {
            // A recycled or missing record gives null.
            Ensure();
            CustomRecord rec = BellaVan.Core.Db.Read(db =>
            {
                RecordRow r = Query<RecordRow>(db,
                    "SELECT " + RecordColumns + " " +
                    "FROM dbo.TblCustomFormRecord WHERE RecordID = {0} AND Recycle = 0", recordId).FirstOrDefault();
                if (r == null)
                    return null;
                var list = new List<CustomRecord> { ToRecord(r) };
                FillValues(db, list);
                // Posts are read with a single-record query. Records loads posts in batches
                // instead.
                list[0].Posts = Posts(db, recordId);
                return list[0];
            });
            // Runs after Read has returned, because FillAutoNumbers calls Form, which may open its
            // own connection through Forms().
            if (rec != null)
                FillAutoNumbers(new List<CustomRecord> { rec });
            return rec;
        }

        /// <summary>Edit screens use this to reload an existing record bound to an entity.</summary>
        public static CustomRecord FindLinked(int formId, string target, long linkId)
        {
            // An entity id of zero or below cannot be linked, so null is returned without a query.
            if (linkId <= 0)
                return null;
            Ensure();
            CustomRecord rec = BellaVan.Core.Db.Read(db =>
            {
                // The newest matching record wins. Posts are not filled here, unlike in
                // LoadRecord.
                RecordRow r = Query<RecordRow>(db,
                    "SELECT TOP 1 " + RecordColumns + " " +
                    "FROM dbo.TblCustomFormRecord WHERE FormID = {0} AND TargetKey = {1} AND LinkRecordID = {2} AND Recycle = 0 ORDER BY RecordID DESC",
                    formId, target, linkId).FirstOrDefault();
                if (r == null)
                    return null;
                var list = new List<CustomRecord> { ToRecord(r) };
                FillValues(db, list);
                return list[0];
            });
            if (rec != null)
                FillAutoNumbers(new List<CustomRecord> { rec });
            return rec;
        }

        /// <summary>
        /// Dates are normalised first. A null result drops that bound, so an empty or unreadable
        /// date means no limit on that side.
        /// </summary>
        public static List<CustomRecord> Records(int formId, string fromDate, string toDate, string target)
        {
            Ensure();
            string from = CustomValue.NormalizeDate(fromDate);
            string to = CustomValue.NormalizeDate(toDate);
            return FillAutoNumbers(BellaVan.Core.Db.Read(db =>
            {
                // Each filter takes its placeholder number from args.Count at append time. With a
                // from date and a target this gives "FormID = {0} AND Recycle = 0 AND RecordDate
                // >= {1} AND TargetKey = {2}".
                var sql = new StringBuilder("FormID = {0} AND Recycle = 0");
                var args = new List<object> { formId };
                if (from != null) { sql.Append(" AND RecordDate >= {" + args.Count + "}"); args.Add(from); }
                if (to != null) { sql.Append(" AND RecordDate <= {" + args.Count + "}"); args.Add(to); }
                // A null or empty target means no filter, while "-" selects the records that have
                // no target (stored as "").
                if (!string.IsNullOrEmpty(target))
                {
                    sql.Append(" AND TargetKey = {" + args.Count + "}");
                    args.Add(target == "-" ? "" : target);
                }
                // Dates are nvarchar, so both the range filter and the ORDER BY compare them as
                // text.
                List<CustomRecord> list = Query<RecordRow>(db,
                      "SELECT " + RecordColumns + " " +
                      "FROM dbo.TblCustomFormRecord WHERE " + sql + " ORDER BY RecordDate, RecordNumber", args.ToArray())
                    .Select(ToRecord).ToList();
                FillValues(db, list);
                FillPosts(db, list);
                return list;
            }));
        }

        public static bool IsDuplicate(CustomFormDef def, CustomField field, CustomValue value, long exceptRecordId)
        {
            // Empty values are never duplicates, so empty fields may repeat freely.
            if (value == null || value.IsEmpty)
                return false;
            Ensure();
            // Only TextValue is compared. The record itself and recycled records are left out.
            return BellaVan.Core.Db.Read(db =>
                Query<int>(db,
                    "SELECT COUNT(*) FROM dbo.TblCustomFormValue v JOIN dbo.TblCustomFormRecord r ON r.RecordID = v.RecordID " +
                    "WHERE r.FormID = {0} AND r.Recycle = 0 AND r.RecordID <> {1} AND v.FieldKey = {2} AND v.TextValue = {3}",
                    def.Id, exceptRecordId, field.Key, value.Text ?? "").First() > 0);
        }

        // ---------------------------------------------------------- attachments

        public class FileRow
        {
            public long FileID { get; set; }
            public long RecordID { get; set; }
            public string FieldKey { get; set; }
            public string FileName { get; set; }
            public long FileSize { get; set; }
        }

        /// <summary>
        /// Metadata only: the Data column is not read here, so listing files does not load their
        /// contents. FileID order is insertion order.
        /// </summary>
        public static List<CustomFile> Files(long recordId)
        {
            if (recordId <= 0)
                return new List<CustomFile>();
            Ensure();
            return BellaVan.Core.Db.Read(db => Query<FileRow>(db,
                    "SELECT FileID, RecordID, FieldKey, FileName, FileSize FROM dbo.TblCustomFormFile WHERE RecordID = {0} ORDER BY FileID",
                    recordId).Select(f => new CustomFile { Id = f.FileID, FieldKey = f.FieldKey, FileName = f.FileName, Size = f.FileSize }).ToList());
        }

        public class DataRow
        {
            public byte[] Data { get; set; }
        }

        public static byte[] FileData(long fileId)
        {
            Ensure();
            // The contents are read by id alone; null when no such file exists.
            return BellaVan.Core.Db.Read(db => Query<DataRow>(db, "SELECT Data FROM dbo.TblCustomFormFile WHERE FileID = {0}", fileId)
                .Select(d => d.Data).FirstOrDefault());
        }

        /// <summary>
        /// A null becomes "". The cut counts UTF-16 code units, like the nvarchar lengths:
        /// Cut("abcdef", 4) gives "abcd".
        /// </summary>
        public static string Cut(string text, int max)
        {
            text = text ?? "";
            return text.Length > max ? text.Substring(0, max) : text;
        }
    }
}
