/*
 * Stores and reads the letter-writing data: titles with their numbering, paper layouts, letter and
 * mission templates, issued letters with their group members, and reusable text snippets. All of
 * it lives in tables that Ensure creates or extends on first use for each connection string. Every
 * read goes through Read, which calls Ensure and then runs raw SQL through Db.Read. Every write
 * runs inside Db.Save on a fresh context through Exec or Query, and both first pass their
 * arguments through Prepare. Deletes are soft (Recycle = 1), most writes are audited only after
 * Db.Save reports success, and resolved papers are cached per connection until any paper is saved
 * or deleted.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Transactions;
using BellaVan.Core;

namespace BellaVan.Letters
{
    /// <summary>
    /// لایه داده نامه‌نگاری و اداری. جدول‌ها با همان DataContext و بیرون از مدل dbml ساخته می‌شوند.
    /// متغیرهای عبارت با {0} و {1} می‌آیند و همه پارامتری‌اند.
    /// </summary>
    public static class LetterDb
    {
        /// <summary>
        /// Lock for the double-checked test in Ensure. ensuredFor holds the connection string for
        /// which the scripts last completed, so switching to another database makes Ensure run them
        /// again.
        /// </summary>
        static readonly object ensureLock = new object();
        static string ensuredFor;

        /// <summary>
        /// A RecipientName that starts with this text, trailing space included and compared
        /// ordinally, marks a group letter whose people are stored in TblLetterMember. MembersOf
        /// relies on it to choose which letters to load members for.
        /// </summary>
        public const string GroupPrefix = "گروه ";

        #region ساخت جدول‌ها
        /// <summary>
        /// Ensure runs these in array order. Each script first checks OBJECT_ID or COL_LENGTH, so
        /// it does nothing when already applied, and the column-adding script for TblLetterPaper
        /// must come after the script that creates that table. Index statements sit inside
        /// BEGIN...END with their CREATE TABLE so they run only for a new table. Ensure's error
        /// handling reads the first [dbo].[Name] in a script, so a script should name its own table
        /// first.
        /// </summary>
        static readonly string[] Scripts =
        {
            // ---- سرفصل نامه
            "IF OBJECT_ID(N'[dbo].[TblLetterTitle]', N'U') IS NULL\n" +
            "CREATE TABLE [dbo].[TblLetterTitle](\n" +
            "    [TitleID] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblLetterTitle] PRIMARY KEY,\n" +
            "    [Name] nvarchar(150) NOT NULL,\n" +
            "    [Prefix] nvarchar(30) NOT NULL CONSTRAINT [DF_TblLetterTitle_Prefix] DEFAULT (N''),\n" +
            "    [Description] nvarchar(500) NOT NULL CONSTRAINT [DF_TblLetterTitle_Description] DEFAULT (N''),\n" +
            "    [StartNumber] bigint NOT NULL CONSTRAINT [DF_TblLetterTitle_StartNumber] DEFAULT (1),\n" +
            "    [Recycle] bit NOT NULL CONSTRAINT [DF_TblLetterTitle_Recycle] DEFAULT (0),\n" +
            "    [CreatedAt] datetime NOT NULL CONSTRAINT [DF_TblLetterTitle_CreatedAt] DEFAULT (GETDATE()))",

            // ---- قالب کاغذ تحریر
            "IF OBJECT_ID(N'[dbo].[TblLetterPaper]', N'U') IS NULL\n" +
            "CREATE TABLE [dbo].[TblLetterPaper](\n" +
            "    [PaperID] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblLetterPaper] PRIMARY KEY,\n" +
            "    [Name] nvarchar(150) NOT NULL,\n" +
            "    [PaperKind] tinyint NOT NULL,\n" +
            "    [WidthMm] decimal(7,2) NOT NULL,\n" +
            "    [HeightMm] decimal(7,2) NOT NULL,\n" +
            "    [Landscape] bit NOT NULL,\n" +
            "    [MarginTop] decimal(7,2) NOT NULL,\n" +
            "    [MarginRight] decimal(7,2) NOT NULL,\n" +
            "    [MarginBottom] decimal(7,2) NOT NULL,\n" +
            "    [MarginLeft] decimal(7,2) NOT NULL,\n" +
            "    [Background] varbinary(max) NULL,\n" +
            "    [PrintBackground] bit NOT NULL,\n" +
            "    [ShowHeaderLabels] bit NOT NULL,\n" +
            "    [NumberX] decimal(7,2) NOT NULL,\n" +
            "    [NumberY] decimal(7,2) NOT NULL,\n" +
            "    [DateX] decimal(7,2) NOT NULL,\n" +
            "    [DateY] decimal(7,2) NOT NULL,\n" +
            "    [AttachX] decimal(7,2) NOT NULL,\n" +
            "    [AttachY] decimal(7,2) NOT NULL,\n" +
            "    [HeaderFont] nvarchar(80) NOT NULL,\n" +
            "    [HeaderFontSize] decimal(5,2) NOT NULL,\n" +
            "    [IsDefault] bit NOT NULL CONSTRAINT [DF_TblLetterPaper_IsDefault] DEFAULT (0),\n" +
            "    [Recycle] bit NOT NULL CONSTRAINT [DF_TblLetterPaper_Recycle] DEFAULT (0),\n" +
            "    [CreatedAt] datetime NOT NULL CONSTRAINT [DF_TblLetterPaper_CreatedAt] DEFAULT (GETDATE()),\n" +
            "    [ModifiedAt] datetime NOT NULL CONSTRAINT [DF_TblLetterPaper_ModifiedAt] DEFAULT (GETDATE()))",

            "IF COL_LENGTH(N'[dbo].[TblLetterPaper]', N'HeaderRtf') IS NULL ALTER TABLE [dbo].[TblLetterPaper] ADD [HeaderRtf] nvarchar(max) NOT NULL CONSTRAINT [DF_TblLetterPaper_HeaderRtf] DEFAULT (N'');\n" +
            "IF COL_LENGTH(N'[dbo].[TblLetterPaper]', N'FooterRtf') IS NULL ALTER TABLE [dbo].[TblLetterPaper] ADD [FooterRtf] nvarchar(max) NOT NULL CONSTRAINT [DF_TblLetterPaper_FooterRtf] DEFAULT (N'');\n" +
            "IF COL_LENGTH(N'[dbo].[TblLetterPaper]', N'HeaderTop') IS NULL ALTER TABLE [dbo].[TblLetterPaper] ADD [HeaderTop] decimal(7,2) NOT NULL CONSTRAINT [DF_TblLetterPaper_HeaderTop] DEFAULT (10);\n" +
            "IF COL_LENGTH(N'[dbo].[TblLetterPaper]', N'FooterBottom') IS NULL ALTER TABLE [dbo].[TblLetterPaper] ADD [FooterBottom] decimal(7,2) NOT NULL CONSTRAINT [DF_TblLetterPaper_FooterBottom] DEFAULT (10);\n" +
            "IF COL_LENGTH(N'[dbo].[TblLetterPaper]', N'HeaderFirstPage') IS NULL ALTER TABLE [dbo].[TblLetterPaper] ADD [HeaderFirstPage] bit NOT NULL CONSTRAINT [DF_TblLetterPaper_HeaderFirstPage] DEFAULT (1);\n" +
            "IF COL_LENGTH(N'[dbo].[TblLetterPaper]', N'WatermarkText') IS NULL ALTER TABLE [dbo].[TblLetterPaper] ADD [WatermarkText] nvarchar(200) NOT NULL CONSTRAINT [DF_TblLetterPaper_WatermarkText] DEFAULT (N'');\n" +
            "IF COL_LENGTH(N'[dbo].[TblLetterPaper]', N'WatermarkFont') IS NULL ALTER TABLE [dbo].[TblLetterPaper] ADD [WatermarkFont] nvarchar(80) NOT NULL CONSTRAINT [DF_TblLetterPaper_WatermarkFont] DEFAULT (N'Tahoma');\n" +
            "IF COL_LENGTH(N'[dbo].[TblLetterPaper]', N'WatermarkSize') IS NULL ALTER TABLE [dbo].[TblLetterPaper] ADD [WatermarkSize] decimal(6,1) NOT NULL CONSTRAINT [DF_TblLetterPaper_WatermarkSize] DEFAULT (80);\n" +
            "IF COL_LENGTH(N'[dbo].[TblLetterPaper]', N'WatermarkAngle') IS NULL ALTER TABLE [dbo].[TblLetterPaper] ADD [WatermarkAngle] decimal(6,1) NOT NULL CONSTRAINT [DF_TblLetterPaper_WatermarkAngle] DEFAULT (45);\n" +
            "IF COL_LENGTH(N'[dbo].[TblLetterPaper]', N'WatermarkColor') IS NULL ALTER TABLE [dbo].[TblLetterPaper] ADD [WatermarkColor] int NOT NULL CONSTRAINT [DF_TblLetterPaper_WatermarkColor] DEFAULT (1350598784);\n" +
            "IF COL_LENGTH(N'[dbo].[TblLetterPaper]', N'WatermarkBold') IS NULL ALTER TABLE [dbo].[TblLetterPaper] ADD [WatermarkBold] bit NOT NULL CONSTRAINT [DF_TblLetterPaper_WatermarkBold] DEFAULT (1)",

            // ---- قالب نامه و حکم
            "IF OBJECT_ID(N'[dbo].[TblLetterTemplate]', N'U') IS NULL\n" +
            "CREATE TABLE [dbo].[TblLetterTemplate](\n" +
            "    [TemplateID] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblLetterTemplate] PRIMARY KEY,\n" +
            "    [TitleID] int NOT NULL,\n" +
            "    [Kind] tinyint NOT NULL,\n" +
            "    [Name] nvarchar(200) NOT NULL,\n" +
            "    [PaperID] int NOT NULL,\n" +
            "    [Subject] nvarchar(500) NOT NULL,\n" +
            "    [Body] nvarchar(max) NOT NULL,\n" +
            "    [Attachment] nvarchar(200) NOT NULL CONSTRAINT [DF_TblLetterTemplate_Attachment] DEFAULT (N''),\n" +
            "    [Fields] nvarchar(max) NOT NULL CONSTRAINT [DF_TblLetterTemplate_Fields] DEFAULT (N''),\n" +
            "    [Mode] tinyint NOT NULL CONSTRAINT [DF_TblLetterTemplate_Mode] DEFAULT (1),\n" +
            "    [Layout] nvarchar(max) NOT NULL CONSTRAINT [DF_TblLetterTemplate_Layout] DEFAULT (N''),\n" +
            "    [Active] bit NOT NULL CONSTRAINT [DF_TblLetterTemplate_Active] DEFAULT (1),\n" +
            "    [Recycle] bit NOT NULL CONSTRAINT [DF_TblLetterTemplate_Recycle] DEFAULT (0),\n" +
            "    [CreatedBy] smallint NOT NULL CONSTRAINT [DF_TblLetterTemplate_CreatedBy] DEFAULT (0),\n" +
            "    [CreatedAt] datetime NOT NULL CONSTRAINT [DF_TblLetterTemplate_CreatedAt] DEFAULT (GETDATE()),\n" +
            "    [ModifiedAt] datetime NOT NULL CONSTRAINT [DF_TblLetterTemplate_ModifiedAt] DEFAULT (GETDATE()))",

            // ---- انبار نامه و حکم
            "IF OBJECT_ID(N'[dbo].[TblLetter]', N'U') IS NULL\n" +
            "BEGIN\n" +
            "CREATE TABLE [dbo].[TblLetter](\n" +
            "    [LetterID] bigint IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblLetter] PRIMARY KEY,\n" +
            "    [Number] bigint NOT NULL,\n" +
            "    [NumberText] nvarchar(60) NOT NULL,\n" +
            "    [LetterDate] date NOT NULL,\n" +
            "    [Kind] tinyint NOT NULL,\n" +
            "    [TitleID] int NOT NULL,\n" +
            "    [TemplateID] int NOT NULL,\n" +
            "    [PaperID] int NOT NULL,\n" +
            "    [BatchID] uniqueidentifier NOT NULL,\n" +
            "    [CustomerID] bigint NOT NULL CONSTRAINT [DF_TblLetter_CustomerID] DEFAULT (0),\n" +
            "    [RecipientName] nvarchar(200) NOT NULL,\n" +
            "    [NationalCode] nvarchar(20) NOT NULL CONSTRAINT [DF_TblLetter_NationalCode] DEFAULT (N''),\n" +
            "    [PersonalCode] nvarchar(30) NOT NULL CONSTRAINT [DF_TblLetter_PersonalCode] DEFAULT (N''),\n" +
            "    [Mobile] nvarchar(30) NOT NULL CONSTRAINT [DF_TblLetter_Mobile] DEFAULT (N''),\n" +
            "    [Subject] nvarchar(500) NOT NULL,\n" +
            "    [Attachment] nvarchar(200) NOT NULL CONSTRAINT [DF_TblLetter_Attachment] DEFAULT (N''),\n" +
            "    [Body] nvarchar(max) NOT NULL,\n" +
            "    [FieldValues] nvarchar(max) NOT NULL CONSTRAINT [DF_TblLetter_FieldValues] DEFAULT (N''),\n" +
            "    [Origin] nvarchar(200) NOT NULL CONSTRAINT [DF_TblLetter_Origin] DEFAULT (N''),\n" +
            "    [Destination] nvarchar(200) NOT NULL CONSTRAINT [DF_TblLetter_Destination] DEFAULT (N''),\n" +
            "    [MissionFrom] date NULL,\n" +
            "    [MissionTo] date NULL,\n" +
            "    [MissionDays] int NOT NULL CONSTRAINT [DF_TblLetter_MissionDays] DEFAULT (0),\n" +
            "    [Vehicle] nvarchar(100) NOT NULL CONSTRAINT [DF_TblLetter_Vehicle] DEFAULT (N''),\n" +
            "    [Purpose] nvarchar(500) NOT NULL CONSTRAINT [DF_TblLetter_Purpose] DEFAULT (N''),\n" +
            "    [Status] tinyint NOT NULL CONSTRAINT [DF_TblLetter_Status] DEFAULT (1),\n" +
            "    [CancelReason] nvarchar(300) NOT NULL CONSTRAINT [DF_TblLetter_CancelReason] DEFAULT (N''),\n" +
            "    [PrintCount] int NOT NULL CONSTRAINT [DF_TblLetter_PrintCount] DEFAULT (0),\n" +
            "    [LastPrintAt] datetime NULL,\n" +
            "    [Description] nvarchar(1000) NOT NULL CONSTRAINT [DF_TblLetter_Description] DEFAULT (N''),\n" +
            "    [UserID] smallint NOT NULL,\n" +
            "    [CreatedAt] datetime NOT NULL CONSTRAINT [DF_TblLetter_CreatedAt] DEFAULT (GETDATE()),\n" +
            "    [ModifiedBy] smallint NOT NULL CONSTRAINT [DF_TblLetter_ModifiedBy] DEFAULT (0),\n" +
            "    [ModifiedAt] datetime NOT NULL CONSTRAINT [DF_TblLetter_ModifiedAt] DEFAULT (GETDATE()),\n" +
            "    [CountOfChange] int NOT NULL CONSTRAINT [DF_TblLetter_CountOfChange] DEFAULT (0),\n" +
            "    [Recycle] bit NOT NULL CONSTRAINT [DF_TblLetter_Recycle] DEFAULT (0));\n" +
            "CREATE INDEX [IX_TblLetter_Date] ON [dbo].[TblLetter] ([Recycle], [LetterDate]);\n" +
            "CREATE INDEX [IX_TblLetter_Number] ON [dbo].[TblLetter] ([TitleID], [Number]);\n" +
            "CREATE INDEX [IX_TblLetter_Customer] ON [dbo].[TblLetter] ([CustomerID]);\n" +
            "CREATE INDEX [IX_TblLetter_NationalCode] ON [dbo].[TblLetter] ([NationalCode]);\n" +
            "CREATE INDEX [IX_TblLetter_Batch] ON [dbo].[TblLetter] ([BatchID]);\n" +
            "END",

            // ---- اعضای نامه گروهی
            "IF OBJECT_ID(N'[dbo].[TblLetterMember]', N'U') IS NULL\n" +
            "BEGIN\n" +
            "CREATE TABLE [dbo].[TblLetterMember](\n" +
            "    [LetterID] bigint NOT NULL,\n" +
            "    [RowNo] int NOT NULL,\n" +
            "    [CustomerID] bigint NOT NULL,\n" +
            "    [Name] nvarchar(200) NOT NULL,\n" +
            "    [NationalCode] nvarchar(20) NOT NULL,\n" +
            "    [PersonalCode] nvarchar(30) NOT NULL,\n" +
            "    [FieldValues] nvarchar(max) NOT NULL,\n" +
            "    CONSTRAINT [PK_TblLetterMember] PRIMARY KEY ([LetterID], [RowNo]));\n" +
            "CREATE INDEX [IX_TblLetterMember_Customer] ON [dbo].[TblLetterMember] ([CustomerID]);\n" +
            "CREATE INDEX [IX_TblLetterMember_NationalCode] ON [dbo].[TblLetterMember] ([NationalCode]);\n" +
            "END",

            // ---- متن آماده
            "IF OBJECT_ID(N'[dbo].[TblLetterSnippet]', N'U') IS NULL\n" +
            "CREATE TABLE [dbo].[TblLetterSnippet](\n" +
            "    [SnippetID] int IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblLetterSnippet] PRIMARY KEY,\n" +
            "    [Name] nvarchar(150) NOT NULL,\n" +
            "    [Body] nvarchar(max) NOT NULL,\n" +
            "    [Recycle] bit NOT NULL CONSTRAINT [DF_TblLetterSnippet_Recycle] DEFAULT (0),\n" +
            "    [CreatedAt] datetime NOT NULL CONSTRAINT [DF_TblLetterSnippet_CreatedAt] DEFAULT (GETDATE()))"
        };
        #endregion

        #region اجرا و دسترسی به داده
        /// <summary>
        /// Matches a positional placeholder such as {3} and captures its number; Prepare uses it to
        /// rewrite the placeholders of a command.
        /// </summary>
        static readonly Regex Placeholder = new Regex(@"\{(\d+)\}");

        /// <summary>
        /// پارامترهای null به NULL در SQL تبدیل می\u200Cشوند و شماره بقیه پارامترها از نو چیده می\u200Cشود.
        /// </summary>
        static void Prepare(ref string sql, ref object[] args)
        {
            // When no argument is null, sql and args are left untouched.
            if (args == null || !args.Any(a => a == null)) return;
            var values = args;
            var shrunk = new List<object>();
            // map takes an old argument position to its new position among the non-null arguments
            // kept in shrunk.
            var map = new Dictionary<int, int>();
            for (int i = 0; i < values.Length; i++)
                if (values[i] != null) { map[i] = shrunk.Count; shrunk.Add(values[i]); }
            // A placeholder whose argument was kept gets its new number, and one whose argument
            // was null becomes the literal NULL. Example: "VALUES ({0}, {1}, {2})" with args (5,
            // null, 'x') becomes "VALUES ({0}, NULL, {1})" with args (5, 'x'). A placeholder
            // numbered past the end of args also becomes NULL.
            sql = Placeholder.Replace(sql,
                m => map.TryGetValue(int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), out int p)
                    ? "{" + p.ToString(CultureInfo.InvariantCulture) + "}" : "NULL");
            args = shrunk.ToArray();
        }

        /// <summary>
        /// Runs a non-query command after Prepare, reports the write through
        /// DbTransactionScope.NoteWrite for this context, and returns the affected row count.
        /// </summary>
        static int Exec(BellaVanRepositorydbmlDataContext db, string sql, params object[] args)
        {
            Prepare(ref sql, ref args);
            int result = db.ExecuteCommand(sql, args);
            DbTransactionScope.NoteWrite(db);
            return result;
        }

        /// <summary>
        /// Runs a query after Prepare and materializes every row with ToList, so the list outlives
        /// the context that produced it. Inserts that end with SELECT SCOPE_IDENTITY() also come
        /// through here to read back the new key.
        /// </summary>
        static List<T> Query<T>(BellaVanRepositorydbmlDataContext db, string sql, params object[] args)
        {
            Prepare(ref sql, ref args);
            return db.ExecuteQuery<T>(sql, args).ToList();
        }

        /// <summary>
        /// ساخت جدول‌های نامه‌نگاری یکبار به ازای هر بانک. خطای اسکریپتی که جدولش ساخته شده است نادیده گرفته می‌شود.
        /// </summary>
        public static void Ensure()
        {
            // Fast path taken without the lock once this database has been prepared.
            if (ensuredFor == clsPublic.strConnectionString) return;
            lock (ensureLock)
            {
                // Checked again under the lock so that two threads arriving together run the
                // scripts only once.
                if (ensuredFor == clsPublic.strConnectionString) return;
                // Suppress runs the DDL outside any ambient transaction the caller holds, so table
                // creation is neither enlisted in it nor rolled back with it.
                using (var scope = new TransactionScope(TransactionScopeOption.Suppress))
                {
                    using (var db = Db.NewContext())
                        foreach (string script in Scripts)
                        {
                            // Each script runs on its own. A SqlException is tolerated only if the
                            // table the script names exists afterwards.
                            try { db.ExecuteCommand(script); }
                            catch (SqlException)
                            {
                                // Takes the first table name in the script. For the column-adding
                                // script this is TblLetterPaper itself.
                                string table = Regex.Match(script, @"\[dbo\]\.\[(\w+)\]").Groups[1].Value;
                                // If the table still does not exist, the original exception is
                                // rethrown and ensuredFor stays unchanged, so the next call runs
                                // every script again.
                                if (db.ExecuteQuery<int>("SELECT CASE WHEN OBJECT_ID(N'[dbo].[" + table + "]', N'U') IS NULL THEN 0 ELSE 1 END").First() == 0)
                                    throw;
                            }
                        }
                }
                // Recorded only after every script has either run or been tolerated.
                ensuredFor = clsPublic.strConnectionString;
            }
        }

        /// <summary>
        /// Entry point for every read here: it creates the tables if needed, then hands a fresh
        /// context from Db.Read to Query.
        /// </summary>
        static List<T> Read<T>(string sql, params object[] args)
        {
            Ensure();
            return Db.Read(db => Query<T>(db, sql, args));
        }

        /// <summary>
        /// Trims and clips text to a column's length, turning null into an empty string. Example:
        /// Cut("  abcdef ", 4) gives "abcd". Every nvarchar value this class writes passes through
        /// it with the size declared in Scripts, except the nvarchar(max) values.
        /// </summary>
        public static string Cut(string text, int max)
        {
            text = (text ?? "").Trim();
            return text.Length > max ? text.Substring(0, max) : text;
        }
        #endregion

        #region سرفصل نامه
        /// <summary>
        /// Row shape for the Titles query; Letters is the count of non-recycled letters under the
        /// title.
        /// </summary>
        public class TitleRow { public int TitleID { get; set; } public string Name { get; set; } public string Prefix { get; set; } public string Description { get; set; } public long StartNumber { get; set; } public int Letters { get; set; } }

        /// <summary>
        /// Lists the non-recycled titles by name. StartNumber is raised to at least 1, so a stored
        /// 0 or negative value still numbers from 1.
        /// </summary>
        public static List<LetterTitle> Titles()
        {
            return Read<TitleRow>(
                "SELECT t.TitleID, t.Name, t.Prefix, t.Description, t.StartNumber, " +
                "(SELECT COUNT(*) FROM dbo.TblLetter l WHERE l.TitleID = t.TitleID AND l.Recycle = 0) AS Letters " +
                "FROM dbo.TblLetterTitle t WHERE t.Recycle = 0 ORDER BY t.Name")
                .Select(r => new LetterTitle { Id = r.TitleID, Name = (r.Name ?? "").Trim(), Prefix = r.Prefix ?? "", Description = r.Description ?? "", StartNumber = Math.Max(1, r.StartNumber), Letters = r.Letters })
                .ToList();
        }

        /// <summary>
        /// Joins the prefix and the invariant-culture number with no separator: prefix "A-" and 41
        /// give "A-41". A null prefix concatenates as empty and leaves just the digits.
        /// </summary>
        public static string NumberText(string prefix, long number)
        {
            return prefix + number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>شماره بعدی دنباله آن سرفصل</summary>
        public static long PeekNumber(LetterTitle title)
        {
            // Without a title the first number, 1, is returned.
            if (title == null) return 1;
            // The next number is one past the highest Number ever stored under the title, counting
            // recycled and cancelled letters, but never below StartNumber. Example: highest 41 and
            // StartNumber 100 give 100; highest 150 gives 151. Nothing is locked here, so Issue
            // computes the real numbers again under lock.
            return Math.Max(Read<long>("SELECT ISNULL(MAX(Number), 0) FROM dbo.TblLetter WHERE TitleID = {0}", title.Id).First() + 1, Math.Max(1, title.StartNumber));
        }

        public static int SaveTitle(LetterTitle t)
        {
            Ensure();
            int id = t.Id;
            // An Id of zero or less means a new row. id is captured by the Db.Save lambda so the
            // insert can hand back its SCOPE_IDENTITY value.
            bool isNew = id <= 0;
            bool ok = Db.Save(() =>
            {
                using (var db = Db.NewContext())
                    if (isNew) id = Query<int>(db, "INSERT INTO dbo.TblLetterTitle (Name, Prefix, Description, StartNumber) VALUES ({0}, {1}, {2}, {3}); SELECT CAST(SCOPE_IDENTITY() AS int)", Cut(t.Name, 150), Cut(t.Prefix, 30), Cut(t.Description, 500), Math.Max(1, t.StartNumber)).First();
                    else Exec(db, "UPDATE dbo.TblLetterTitle SET Name = {0}, Prefix = {1}, Description = {2}, StartNumber = {3} WHERE TitleID = {4}", Cut(t.Name, 150), Cut(t.Prefix, 30), Cut(t.Description, 500), Math.Max(1, t.StartNumber), id);
            });
            // Db.Save reports failure by returning false. The caller then gets 0, and t.Id keeps
            // its old value.
            if (!ok) return 0;
            t.Id = id;
            // Audited only after a successful save, as an insert or an edit according to isNew.
            clsAuditLog.Write(isNew ? "ثبت" : "اصلاح", "سرفصل نامه", id.ToString(CultureInfo.InvariantCulture),
                "سرفصل «" + t.Name + "»" + (t.Prefix.Length > 0 ? "، پیشوند شماره " + t.Prefix : ""));
            return id;
        }

        /// <summary>سرفصلی که نامه دارد یا قالب به آن وصل است حذف نمی\u200Cشود و پیام می\u200Cدهد</summary>
        public static string DeleteTitle(LetterTitle t)
        {
            Ensure();
            // Both counts skip recycled rows, so a title whose templates and letters were all
            // soft-deleted can itself be deleted.
            int templates = Read<int>("SELECT COUNT(*) FROM dbo.TblLetterTemplate WHERE TitleID = {0} AND Recycle = 0", t.Id).First();
            int letters = Read<int>("SELECT COUNT(*) FROM dbo.TblLetter WHERE TitleID = {0} AND Recycle = 0", t.Id).First();
            // A non-null return is the message explaining the refusal; null means the title was
            // deleted.
            if (templates > 0 || letters > 0)
                return clsDigits.Convert(string.Format("سرفصل «{0}» {1} قالب و {2} نامه دارد و حذف نمی\u200Cشود.", t.Name, templates, letters));
            // Soft delete: the row stays with Recycle = 1, and AuditRestorable records how to undo
            // it.
            if (!Db.Save(() => { using (var db = Db.NewContext()) Exec(db, "UPDATE dbo.TblLetterTitle SET Recycle = 1 WHERE TitleID = {0}", t.Id); }))
                return "حذف نشد.";
            AuditRestorable("حذف", "dbo.TblLetterTitle", "سرفصل نامه", t.Id, "سرفصل «" + t.Name + "»");
            return null;
        }
        #endregion

        #region قالب کاغذ تحریر
        /// <summary>
        /// Row shape for the paper queries. Background is null when the query skipped the image,
        /// and Templates counts the non-recycled templates using the paper.
        /// </summary>
        public class PaperRow { public int PaperID { get; set; } public string Name { get; set; } public byte PaperKind { get; set; } public decimal WidthMm { get; set; } public decimal HeightMm { get; set; } public bool Landscape { get; set; } public decimal MarginTop { get; set; } public decimal MarginRight { get; set; } public decimal MarginBottom { get; set; } public decimal MarginLeft { get; set; } public byte[] Background { get; set; } public bool PrintBackground { get; set; } public bool ShowHeaderLabels { get; set; } public decimal NumberX { get; set; } public decimal NumberY { get; set; } public decimal DateX { get; set; } public decimal DateY { get; set; } public decimal AttachX { get; set; } public decimal AttachY { get; set; } public string HeaderFont { get; set; } public decimal HeaderFontSize { get; set; } public string HeaderRtf { get; set; } public string FooterRtf { get; set; } public decimal HeaderTop { get; set; } public decimal FooterBottom { get; set; } public bool HeaderFirstPage { get; set; } public string WatermarkText { get; set; } public string WatermarkFont { get; set; } public decimal WatermarkSize { get; set; } public decimal WatermarkAngle { get; set; } public int WatermarkColor { get; set; } public bool WatermarkBold { get; set; } public bool IsDefault { get; set; } public int Templates { get; set; } }

        /// <summary>
        /// Maps a row to LetterPaper and fills fallbacks for blank or non-positive values: Tahoma
        /// for both fonts, 10 for the header font size and 80 for the watermark size. Margins,
        /// positions and the other numbers pass through unchanged.
        /// </summary>
        static LetterPaper ToPaper(PaperRow r)
        {
            return new LetterPaper
            {
                Id = r.PaperID, Name = (r.Name ?? "").Trim(), PaperKind = r.PaperKind, WidthMm = r.WidthMm, HeightMm = r.HeightMm,
                Landscape = r.Landscape, MarginTop = r.MarginTop, MarginRight = r.MarginRight, MarginBottom = r.MarginBottom, MarginLeft = r.MarginLeft,
                Background = r.Background, PrintBackground = r.PrintBackground, ShowHeaderLabels = r.ShowHeaderLabels,
                NumberX = r.NumberX, NumberY = r.NumberY, DateX = r.DateX, DateY = r.DateY, AttachX = r.AttachX, AttachY = r.AttachY,
                HeaderFont = string.IsNullOrWhiteSpace(r.HeaderFont) ? "Tahoma" : r.HeaderFont, HeaderFontSize = r.HeaderFontSize <= 0 ? 10 : r.HeaderFontSize, IsDefault = r.IsDefault, Templates = r.Templates,
                HeaderRtf = r.HeaderRtf ?? "", FooterRtf = r.FooterRtf ?? "", HeaderTop = r.HeaderTop, FooterBottom = r.FooterBottom, HeaderFirstPage = r.HeaderFirstPage,
                WatermarkText = r.WatermarkText ?? "", WatermarkFont = string.IsNullOrWhiteSpace(r.WatermarkFont) ? "Tahoma" : r.WatermarkFont, WatermarkSize = r.WatermarkSize <= 0 ? 80 : r.WatermarkSize, WatermarkAngle = r.WatermarkAngle, WatermarkColor = r.WatermarkColor, WatermarkBold = r.WatermarkBold
            };
        }

        /// <summary>
        /// String.Format fills {0} with the Background expression before the SQL runs. Any SQL
        /// argument placeholders therefore go in the WHERE clause appended after this list.
        /// </summary>
        const string PaperColumns =
            "p.PaperID, p.Name, p.PaperKind, p.WidthMm, p.HeightMm, p.Landscape, p.MarginTop, p.MarginRight, p.MarginBottom, p.MarginLeft, {0} AS Background, " +
            "p.PrintBackground, p.ShowHeaderLabels, p.NumberX, p.NumberY, p.DateX, p.DateY, p.AttachX, p.AttachY, p.HeaderFont, p.HeaderFontSize, p.IsDefault, p.HeaderRtf, p.FooterRtf, p.HeaderTop, p.FooterBottom, p.HeaderFirstPage, p.WatermarkText, p.WatermarkFont, p.WatermarkSize, p.WatermarkAngle, p.WatermarkColor, p.WatermarkBold, " +
            "(SELECT COUNT(*) FROM dbo.TblLetterTemplate t WHERE t.PaperID = p.PaperID AND t.Recycle = 0) AS Templates";

        public static List<LetterPaper> Papers(bool withImages)
        {
            // Without images the column is replaced by a typed NULL, so listing papers does not
            // transfer the image bytes.
            string background = withImages ? "p.Background" : "CAST(NULL AS varbinary(max))";
            // The default paper comes first, then the rest by name.
            return Read<PaperRow>("SELECT " + string.Format(PaperColumns, background) + " FROM dbo.TblLetterPaper p WHERE p.Recycle = 0 ORDER BY p.IsDefault DESC, p.Name")
                .Select(ToPaper).ToList();
        }

        /// <summary>
        /// Resolved papers are keyed by the id that was asked for, so an unknown id stays mapped to
        /// whatever fallback was found. The dictionary is the lock object for every access, and
        /// paperCacheFor holds the connection string its entries belong to.
        /// </summary>
        static readonly Dictionary<int, LetterPaper> paperCache = new Dictionary<int, LetterPaper>();
        static string paperCacheFor;

        /// <summary>
        /// کاغذ با PaperID؛ اگر پیدا نشود کاغذ پیش\u200Cفرض و اگر آن هم نباشد کاغذ ساده. نتیجه به ازای هر بانک نگه\u200Cداشته می\u200Cشود.
        /// </summary>
        public static LetterPaper Paper(int id)
        {
            lock (paperCache)
            {
                // A different connection string empties the cache before any lookup.
                if (paperCacheFor != clsPublic.strConnectionString) { paperCache.Clear(); paperCacheFor = clsPublic.strConnectionString; }
                // Cached instances are returned as they are, so every caller asking for the same
                // id receives the same LetterPaper object.
                if (paperCache.TryGetValue(id, out LetterPaper paper)) return paper;
                // Selects both the requested non-recycled paper and the default paper, and the
                // ORDER BY puts the requested one first. TOP 1 therefore falls back to the default
                // only when the id is missing or recycled. This query reads the full image.
                PaperRow r = Read<PaperRow>("SELECT TOP 1 " + string.Format(PaperColumns, "p.Background") + " FROM dbo.TblLetterPaper p WHERE (p.PaperID = {0} AND p.Recycle = 0) OR p.IsDefault = 1 ORDER BY CASE WHEN p.PaperID = {0} THEN 0 ELSE 1 END", id).FirstOrDefault();
                // With neither row, LetterPaper.Plain() is used, and that result is cached as
                // well.
                paper = r == null ? LetterPaper.Plain() : ToPaper(r);
                paperCache[id] = paper;
                return paper;
            }
        }

        /// <summary>
        /// Drops every cached paper. Saves and deletes call it so the next Paper call rereads the
        /// table.
        /// </summary>
        static void ForgetPapers() { lock (paperCache) paperCache.Clear(); }

        public static int SavePaper(LetterPaper p)
        {
            Ensure();
            int id = p.Id;
            bool isNew = id <= 0;
            bool ok = Db.Save(() =>
            {
                using (var db = Db.NewContext())
                {
                    // Only one default is kept: the flag is cleared on every other paper in the
                    // same Db.Save, before the insert or update sets it here.
                    if (p.IsDefault) Exec(db, "UPDATE dbo.TblLetterPaper SET IsDefault = 0 WHERE IsDefault = 1");
                    // Positions 0 to 30 must line up with the placeholders in both the INSERT and
                    // the UPDATE below; the UPDATE adds the paper id as position 31.
                    var args = new object[] { Cut(p.Name, 150), p.PaperKind, p.WidthMm, p.HeightMm, p.Landscape, p.MarginTop, p.MarginRight, p.MarginBottom, p.MarginLeft,
                        p.PrintBackground, p.ShowHeaderLabels, p.NumberX, p.NumberY, p.DateX, p.DateY, p.AttachX, p.AttachY, Cut(p.HeaderFont, 80), p.HeaderFontSize, p.IsDefault,
                        p.HeaderRtf ?? "", p.FooterRtf ?? "", p.HeaderTop, p.FooterBottom, p.HeaderFirstPage,
                        Cut(p.WatermarkText ?? "", 200), Cut(p.WatermarkFont ?? "Tahoma", 80), p.WatermarkSize, p.WatermarkAngle, p.WatermarkColor, p.WatermarkBold };
                    if (isNew)
                        id = Query<int>(db,
                            "INSERT INTO dbo.TblLetterPaper (Name, PaperKind, WidthMm, HeightMm, Landscape, MarginTop, MarginRight, MarginBottom, MarginLeft, PrintBackground, ShowHeaderLabels, NumberX, NumberY, DateX, DateY, AttachX, AttachY, HeaderFont, HeaderFontSize, IsDefault, HeaderRtf, FooterRtf, HeaderTop, FooterBottom, HeaderFirstPage, WatermarkText, WatermarkFont, WatermarkSize, WatermarkAngle, WatermarkColor, WatermarkBold) VALUES " +
                            "({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16}, {17}, {18}, {19}, {20}, {21}, {22}, {23}, {24}, {25}, {26}, {27}, {28}, {29}, {30}); SELECT CAST(SCOPE_IDENTITY() AS int)",
                            args).First();
                    else
                    {
                        Exec(db, "UPDATE dbo.TblLetterPaper SET Name = {0}, PaperKind = {1}, WidthMm = {2}, HeightMm = {3}, Landscape = {4}, MarginTop = {5}, MarginRight = {6}, MarginBottom = {7}, MarginLeft = {8}, PrintBackground = {9}, ShowHeaderLabels = {10}, NumberX = {11}, NumberY = {12}, DateX = {13}, DateY = {14}, AttachX = {15}, AttachY = {16}, HeaderFont = {17}, HeaderFontSize = {18}, IsDefault = {19}, HeaderRtf = {20}, FooterRtf = {21}, HeaderTop = {22}, FooterBottom = {23}, HeaderFirstPage = {24}, WatermarkText = {25}, WatermarkFont = {26}, WatermarkSize = {27}, WatermarkAngle = {28}, WatermarkColor = {29}, WatermarkBold = {30}, ModifiedAt = GETDATE() WHERE PaperID = {31}",
                            args.Concat(new object[] { id }).ToArray());
                    }
                    // The image is written by a separate update once the row exists, so new and
                    // existing papers share one path. A null or empty image clears the column to
                    // NULL.
                    if (p.Background != null && p.Background.Length > 0)
                        Exec(db, "UPDATE dbo.TblLetterPaper SET Background = {0} WHERE PaperID = {1}", p.Background, id);
                    else
                        Exec(db, "UPDATE dbo.TblLetterPaper SET Background = NULL WHERE PaperID = {0}", id);
                }
            });
            // Runs before ok is checked, so the cache is emptied even when the save failed.
            ForgetPapers();
            if (!ok) return 0;
            p.Id = id;
            clsAuditLog.Write(isNew ? "ثبت" : "اصلاح", "قالب کاغذ نامه", id.ToString(CultureInfo.InvariantCulture),
                clsDigits.Convert(string.Format("«{0}»، {1}×{2} میلی\u200Cمتر{3}", p.Name, p.PageWidth, p.PageHeight, p.Background != null ? "، با تصویر سربرگ" : "")));
            return id;
        }

        public static string DeletePaper(LetterPaper p)
        {
            Ensure();
            // Only non-recycled templates count as uses; letters already issued on this paper do
            // not block the delete.
            int usedBy = Read<int>("SELECT COUNT(*) FROM dbo.TblLetterTemplate WHERE PaperID = {0} AND Recycle = 0", p.Id).First();
            if (usedBy > 0)
                return clsDigits.Convert(string.Format("قالب کاغذ «{0}» در {1} قالب نامه به کار رفته است؛ اول قالب کاغذ آن‌ها را عوض کنید.", p.Name, usedBy));
            // IsDefault is cleared along with the soft delete, so Paper can no longer pick this
            // row as its fallback.
            bool ok = Db.Save(() => { using (var db = Db.NewContext()) Exec(db, "UPDATE dbo.TblLetterPaper SET Recycle = 1, IsDefault = 0 WHERE PaperID = {0}", p.Id); });
            ForgetPapers();
            if (!ok)
                return "حذف نشد.";
            AuditRestorable("حذف", "dbo.TblLetterPaper", "قالب کاغذ نامه", p.Id, "قالب کاغذ «" + p.Name + "»");
            return null;
        }
        #endregion

        #region قالب نامه و حکم ماموریت
        /// <summary>
        /// Row shape for the template queries. Kind and Mode are stored as tinyint codes, and
        /// Layout is the text LetterTemplate parses.
        /// </summary>
        public class TemplateRow
        {
            public int TemplateID { get; set; } public int TitleID { get; set; } public byte Kind { get; set; } public string Name { get; set; }
            public int PaperID { get; set; } public string Subject { get; set; } public string Body { get; set; }
            public string Attachment { get; set; } public string Fields { get; set; } public bool Active { get; set; } public DateTime ModifiedAt { get; set; }
            public int Letters { get; set; }
            public byte Mode { get; set; } public string Layout { get; set; }
        }

        static LetterTemplate ToTemplate(TemplateRow r)
        {
            // ParseLayout, ParseGap and ParseAuto each read the same Layout text, for Items and
            // List, ListGap and PaperText. Mode 2 maps to Form and any other code to Text; Kind 2
            // maps to Mission and any other code to Letter.
            LetterTemplate.ParseLayout(r.Layout, out var items, out var list);
            return new LetterTemplate
            {
                Mode = r.Mode == 2 ? TemplateMode.Form : TemplateMode.Text, Items = items, List = list, ListGap = LetterTemplate.ParseGap(r.Layout), PaperText = LetterTemplate.ParseAuto(r.Layout),
                Id = r.TemplateID, TitleId = r.TitleID, Kind = r.Kind == 2 ? LetterKind.Mission : LetterKind.Letter,
                Name = (r.Name ?? "").Trim(), PaperId = r.PaperID, Subject = r.Subject ?? "", Body = r.Body ?? "", Attachment = r.Attachment ?? "",
                Fields = LetterTemplate.ParseFields(r.Fields), Active = r.Active, ModifiedAt = r.ModifiedAt, Letters = r.Letters
            };
        }

        /// <summary>
        /// Lists every non-recycled template, active or not, ordered by Kind then name, each with
        /// its count of non-recycled letters.
        /// </summary>
        public static List<LetterTemplate> Templates()
        {
            return Read<TemplateRow>(
                "SELECT t.TemplateID, t.TitleID, t.Kind, t.Name, t.PaperID, t.Subject, t.Body, t.Attachment, t.Fields, t.Active, t.ModifiedAt, t.Mode, t.Layout, " +
                "(SELECT COUNT(*) FROM dbo.TblLetter l WHERE l.TemplateID = t.TemplateID AND l.Recycle = 0) AS Letters " +
                "FROM dbo.TblLetterTemplate t WHERE t.Recycle = 0 ORDER BY t.Kind, t.Name")
                .Select(ToTemplate).ToList();
        }

        /// <summary>
        /// Reads one template by id with no Recycle filter, so a soft-deleted template is still
        /// found. Letters is always 0 here, and an unknown id returns null.
        /// </summary>
        public static LetterTemplate Template(int id)
        {
            return Read<TemplateRow>(
                "SELECT t.TemplateID, t.TitleID, t.Kind, t.Name, t.PaperID, t.Subject, t.Body, t.Attachment, t.Fields, t.Active, t.ModifiedAt, t.Mode, t.Layout, 0 AS Letters " +
                "FROM dbo.TblLetterTemplate t WHERE t.TemplateID = {0}", id).Select(ToTemplate).FirstOrDefault();
        }

        public static int SaveTemplate(LetterTemplate t)
        {
            Ensure();
            int id = t.Id;
            bool isNew = id <= 0;
            bool ok = Db.Save(() =>
            {
                // CreatedBy is written only on insert; an update leaves it alone and refreshes
                // ModifiedAt instead. Fields and Layout are stored as the strings FieldsXml and
                // LayoutXml return.
                using (var db = Db.NewContext())
                    if (isNew) id = Query<int>(db, "INSERT INTO dbo.TblLetterTemplate (TitleID, Kind, Name, PaperID, Subject, Body, Attachment, Fields, Active, CreatedBy, Mode, Layout) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}); SELECT CAST(SCOPE_IDENTITY() AS int)",
                        t.TitleId, (byte)t.Kind, Cut(t.Name, 200), t.PaperId, Cut(t.Subject, 500), t.Body ?? "", Cut(t.Attachment, 200), t.FieldsXml(), t.Active, clsPublic.shortUserID, (byte)t.Mode, t.LayoutXml()).First();
                    else Exec(db, "UPDATE dbo.TblLetterTemplate SET TitleID = {0}, Kind = {1}, Name = {2}, PaperID = {3}, Subject = {4}, Body = {5}, Attachment = {6}, Fields = {7}, Active = {8}, Mode = {9}, Layout = {10}, ModifiedAt = GETDATE() WHERE TemplateID = {11}",
                        t.TitleId, (byte)t.Kind, Cut(t.Name, 200), t.PaperId, Cut(t.Subject, 500), t.Body ?? "", Cut(t.Attachment, 200), t.FieldsXml(), t.Active, (byte)t.Mode, t.LayoutXml(), id);
            });
            if (!ok) return 0;
            t.Id = id;
            clsAuditLog.Write(isNew ? "ثبت" : "اصلاح", "قالب نامه", id.ToString(CultureInfo.InvariantCulture),
                (t.Kind == LetterKind.Mission ? "حکم ماموریت" : "نامه") + " «" + t.Name + "»" + (t.Fields.Count > 0 ? clsDigits.Convert("، " + t.Fields.Count.ToString() + " فیلد دلخواه") : ""));
            return id;
        }

        /// <summary>
        /// حذف نرم قالب. نامه\u200Cهای صادر شده با این قالب می\u200Cمانند.
        /// </summary>
        public static bool DeleteTemplate(LetterTemplate t)
        {
            Ensure();
            // Soft delete. Issued letters keep their TemplateID, and the letter queries still show
            // the template's name because their join does not filter on Recycle.
            bool ok = Db.Save(() => { using (var db = Db.NewContext()) Exec(db, "UPDATE dbo.TblLetterTemplate SET Recycle = 1, ModifiedAt = GETDATE() WHERE TemplateID = {0}", t.Id); });
            if (ok) AuditRestorable("حذف", "dbo.TblLetterTemplate", "قالب نامه", t.Id, "قالب «" + t.Name + "» (نامه‌های صادرشده با آن می‌مانند)");
            return ok;
        }
        #endregion

        #region اشخاصی که نامه برایشان می‌نویسند
        /// <summary>
        /// One candidate recipient: a customer row plus the fields of its newest employee record,
        /// if any. CustomValues stays null until AddCustomValues finds a value for that customer.
        /// </summary>
        public class PersonRow
        {
            public long CustomerID { get; set; } public long CustomerCod { get; set; } public string CustomerName { get; set; }
            public string CustomerNationalCod { get; set; } public string CustomerMob { get; set; } public string CustomerTel { get; set; }
            public string CustomerAddress { get; set; } public string CustomerPostalCod { get; set; } public string IDNumber { get; set; }
            public DateTime? BirthDay { get; set; } public string CustomerEmail { get; set; } public bool Active { get; set; }
            public int IsEmployee { get; set; } public string PeronalCode { get; set; } public long? InsuranceCode { get; set; }
            public DateTime? DateStart { get; set; }
            public string TypeOfWork { get; set; }
            public Dictionary<int, string> CustomValues { get; set; }
        }

        public class CustomValueRow { public long CustomerID { get; set; } public int FieldID { get; set; } public string FieldValue { get; set; } }

        /// <summary>
        /// Customer type code passed as {0} into PersonSql, where it filters both the person and
        /// the child check.
        /// </summary>
        static byte PersonType => 1;

        /// <summary>
        /// Picks non-recycled customers of the given type with CustomerCod above 100 that have no
        /// non-recycled child of the same type. OUTER APPLY takes the employee row with the highest
        /// EmployeeID: IsEmployee is 1 when any such row exists, and the employee columns are null
        /// otherwise. The text ends inside a WHERE clause so callers can append AND conditions and
        /// an ORDER BY.
        /// </summary>
        const string PersonSql =
            "SELECT c.CustomerID, c.CustomerCod, c.CustomerName, c.CustomerNationalCod, c.CustomerMob, c.CustomerTel, " +
            "c.CustomerAddress, c.CustomerPostalCod, c.IDNumber, c.BirthDay, c.CustomerEmail, c.Active, " +
            "CASE WHEN e.EmployeeID IS NULL THEN 0 ELSE 1 END AS IsEmployee, e.PeronalCode, e.InsuranceCode, e.DateStart, w.TypeOfWorkName AS TypeOfWork " +
            "FROM dbo.TblCustomer c " +
            "OUTER APPLY (SELECT TOP 1 x.EmployeeID, x.PeronalCode, x.InsuranceCode, x.DateStart, x.TypeOfWorkID FROM dbo.TblEmploee x WHERE x.CustomerID = c.CustomerID ORDER BY x.EmployeeID DESC) e " +
            "LEFT JOIN dbo.TblEmploeeTypeOfWork w ON w.TypeOfWorkID = e.TypeOfWorkID " +
            "WHERE c.Recycle = 0 AND c.CustomerTypeCode = {0} AND c.CustomerCod > 100 " +
            "AND NOT EXISTS (SELECT 1 FROM dbo.TblCustomer ch WHERE ch.CustomerParentID = c.CustomerID AND ch.Recycle = 0 AND ch.CustomerTypeCode = {0})";

        /// <summary>
        /// All persons ordered by name, with every stored custom value attached.
        /// </summary>
        public static List<PersonRow> Persons()
        {
            var all = Read<PersonRow>(PersonSql + " ORDER BY c.CustomerName", PersonType);
            AddCustomValues(all, false);
            return all;
        }

        public static List<PersonRow> PersonsByIds(IEnumerable<long> ids)
        {
            // An empty id set returns at once without touching the database.
            List<long> distinct = ids.Distinct().ToList();
            if (distinct.Count == 0) return new List<PersonRow>();
            var all = new List<PersonRow>();
            // Ids are inlined 500 at a time to keep each IN list bounded. No ORDER BY is added, so
            // rows come back in no particular order.
            for (int start = 0; start < distinct.Count; start += 500)
                all.AddRange(Read<PersonRow>(
                    PersonSql + " AND c.CustomerID IN (" + IdList(distinct.Skip(start).Take(500)) + ")", PersonType));
            AddCustomValues(all, true);
            return all;
        }

        static void AddCustomValues(List<PersonRow> rows, bool onlyThese)
        {
            // Nothing is loaded when there are no rows or no person custom fields are defined.
            if (rows.Count == 0 || LetterFields.PersonCustomFields().Count == 0) return;
            // Any failure is logged and swallowed, so the persons are still returned, possibly
            // without some custom values.
            try
            {
                // Keyed by CustomerID; if a customer appears in several rows, only the first
                // receives values.
                var byId = rows.GroupBy(r => r.CustomerID).ToDictionary(g => g.Key, g => g.First());
                var values = new List<CustomValueRow>();
                // With onlyThese, values are read only for these customers, 500 at a time.
                // Otherwise the whole value table is read and filtered in memory.
                if (onlyThese)
                {
                    for (int start = 0; start < byId.Count; start += 500)
                        values.AddRange(Read<CustomValueRow>("SELECT CustomerID, FieldID, FieldValue FROM dbo.TblCustomerCustomValue WHERE CustomerID IN (" + IdList(byId.Keys.Skip(start).Take(500)) + ")"));
                }
                else values = Read<CustomValueRow>("SELECT CustomerID, FieldID, FieldValue FROM dbo.TblCustomerCustomValue");
                // Values for customers not in rows are ignored. A later value for the same FieldID
                // overwrites an earlier one, and a null value is stored as an empty string.
                foreach (var v in values)
                    if (byId.TryGetValue(v.CustomerID, out var row))
                    {
                        if (row.CustomValues == null) row.CustomValues = new Dictionary<int, string>();
                        row.CustomValues[v.FieldID] = v.FieldValue ?? "";
                    }
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "مقدار فیلدهای سفارشی اشخاص برای نامه"); }
        }

        /// <summary>شماره ملی را فقط با ارقام انگلیسی برای مقایسه با کد ملی نرمال می‌کند (کاربر ممکن است تایپ فارسی داشته باشد).</summary>
        public static string NormalizeCode(string code)
        {
            // Keeps only digits. ASCII digits are copied; Extended Arabic-Indic and Arabic-Indic
            // digits are mapped to ASCII by their offset from their own zero; every other
            // character is dropped. Example: "۰۱2-3" gives "0123", and null gives an empty string.
            var sb = new System.Text.StringBuilder();
            foreach (char c in code ?? "")
            {
                if (c >= '0' && c <= '9') sb.Append(c);
                else if (c >= '۰' && c <= '۹') sb.Append((char)('0' + (c - '۰')));
                else if (c >= '٠' && c <= '٩') sb.Append((char)('0' + (c - '٠')));
            }
            return sb.ToString();
        }

        /// <summary>ده رقم بودن کافی نیست؛ رقم کنترل هم باید درست باشد.</summary>
        public static bool IsValidNationalCode(string code)
        {
            string s = NormalizeCode(code);
            // Rejects anything that is not exactly ten digits after normalizing, and any code made
            // of one repeated digit such as 1111111111.
            if (s.Length != 10 || s.Distinct().Count() == 1) return false;
            int sum = 0;
            // Weights the first nine digits from 10 down to 2.
            for (int i = 0; i < 9; i++) sum += (s[i] - '0') * (10 - i);
            int remainder = sum % 11, control = s[9] - '0';
            // A remainder below 2 must equal the last digit; otherwise the last digit must be 11
            // minus the remainder. Example: 0012345679 gives 0*10+0*9+1*8+2*7+3*6+4*5+5*4+6*3+7*2
            // = 112, and 112 % 11 = 2, so the check digit must be 9 and the code is valid.
            return remainder < 2 ? control == remainder : control == 11 - remainder;
        }
        #endregion

        #region انبار نامه و حکم ماموریت
        /// <summary>
        /// Row shape for the letter queries, including TitleName and TemplateName from the joins in
        /// LetterColumns.
        /// </summary>
        public class LetterRow
        {
            public long LetterID { get; set; } public long Number { get; set; } public string NumberText { get; set; }
            public DateTime LetterDate { get; set; } public byte Kind { get; set; }
            public int TitleID { get; set; } public int TemplateID { get; set; } public int PaperID { get; set; } public Guid BatchID { get; set; }
            public long CustomerID { get; set; } public string RecipientName { get; set; } public string NationalCode { get; set; } public string PersonalCode { get; set; } public string Mobile { get; set; }
            public string Subject { get; set; } public string Attachment { get; set; } public string Body { get; set; } public string FieldValues { get; set; }
            public string Origin { get; set; } public string Destination { get; set; } public DateTime? MissionFrom { get; set; } public DateTime? MissionTo { get; set; } public string Vehicle { get; set; } public string Purpose { get; set; }
            public byte Status { get; set; } public string CancelReason { get; set; } public int PrintCount { get; set; } public DateTime? LastPrintAt { get; set; }
            public string Description { get; set; } public short UserID { get; set; } public DateTime CreatedAt { get; set; } public int CountOfChange { get; set; }
            public string TitleName { get; set; } public string TemplateName { get; set; }
        }

        /// <summary>
        /// One person of a group letter, keyed by LetterID and RowNo like the TblLetterMember
        /// primary key.
        /// </summary>
        public class MemberRow
        {
            public long LetterID { get; set; } public int RowNo { get; set; } public long CustomerID { get; set; } public string Name { get; set; }
            public string NationalCode { get; set; } public string PersonalCode { get; set; } public string FieldValues { get; set; }
        }

        /// <summary>
        /// Select list plus FROM and joins. {0} and {1} take the Body and FieldValues expressions
        /// so list queries can substitute N'', and the trailing space lets callers append WHERE
        /// directly. Both joins are LEFT JOINs without a Recycle filter: a missing title or
        /// template yields an empty name, and a soft-deleted one still shows its name.
        /// </summary>
        const string LetterColumns =
            "l.LetterID, l.Number, l.NumberText, l.LetterDate, l.Kind, l.TitleID, l.TemplateID, l.PaperID, l.BatchID, l.CustomerID, l.RecipientName, l.NationalCode, l.PersonalCode, l.Mobile, " +
            "l.Subject, l.Attachment, {0} AS Body, {1} AS FieldValues, l.Origin, l.Destination, l.MissionFrom, l.MissionTo, l.Vehicle, l.Purpose, l.Status, l.CancelReason, l.PrintCount, l.LastPrintAt, " +
            "l.Description, l.UserID, l.CreatedAt, l.CountOfChange, ISNULL(t.Name, N'') AS TitleName, ISNULL(m.Name, N'') AS TemplateName " +
            "FROM dbo.TblLetter l LEFT JOIN dbo.TblLetterTitle t ON t.TitleID = l.TitleID LEFT JOIN dbo.TblLetterTemplate m ON m.TemplateID = l.TemplateID ";

        /// <summary>
        /// Kind 2 becomes Mission and Status 2 becomes Cancelled; every other code becomes Letter
        /// or Issued. The mission columns are gathered into MissionInfo; MissionDays is not among
        /// the columns read.
        /// </summary>
        static Letter ToLetter(LetterRow r)
        {
            return new Letter
            {
                Id = r.LetterID, Number = r.Number, NumberText = r.NumberText ?? "", Date = r.LetterDate,
                Kind = r.Kind == 2 ? LetterKind.Mission : LetterKind.Letter,
                TitleId = r.TitleID, TemplateId = r.TemplateID, PaperId = r.PaperID, Batch = r.BatchID,
                CustomerId = r.CustomerID, RecipientName = r.RecipientName ?? "", NationalCode = r.NationalCode ?? "", PersonalCode = r.PersonalCode ?? "", Mobile = r.Mobile ?? "",
                Subject = r.Subject ?? "", Attachment = r.Attachment ?? "", Body = r.Body ?? "", Values = Letter.ParseValues(r.FieldValues),
                Mission = new MissionInfo { Origin = r.Origin ?? "", Destination = r.Destination ?? "", From = r.MissionFrom, To = r.MissionTo, Vehicle = r.Vehicle ?? "", Purpose = r.Purpose ?? "" },
                Status = r.Status == 2 ? LetterStatus.Cancelled : LetterStatus.Issued,
                CancelReason = r.CancelReason ?? "", PrintCount = r.PrintCount, LastPrintAt = r.LastPrintAt,
                Description = r.Description ?? "", UserId = r.UserID, CreatedAt = r.CreatedAt, CountOfChange = r.CountOfChange,
                TitleName = r.TitleName ?? "", TemplateName = r.TemplateName ?? ""
            };
        }

        /// <summary>
        /// فهرست نامه‌ها بدون متن نامه.
        /// </summary>
        public static List<Letter> Letters(DateTime? from, DateTime? to)
        {
            // Body is replaced by N'' to keep the list light; LettersWithBody fetches the text for
            // printing.
            string sql = "SELECT " + string.Format(LetterColumns, "N''", "l.FieldValues") + "WHERE l.Recycle = 0";
            var args = new List<object>();
            // Placeholder numbers follow args.Count, so with only a to date the condition becomes
            // LetterDate <= {0}. Both bounds are cut to their date part and are inclusive.
            if (from.HasValue) { sql += " AND l.LetterDate >= {" + args.Count + "}"; args.Add(from.Value.Date); }
            if (to.HasValue) { sql += " AND l.LetterDate <= {" + args.Count + "}"; args.Add(to.Value.Date); }
            // Newest date first; letters on the same date are ordered newest id first.
            sql += " ORDER BY l.LetterDate DESC, l.LetterID DESC";
            var list = Read<LetterRow>(sql, args.ToArray()).Select(ToLetter).ToList();
            // User names are looked up one letter at a time through clsAccess.UserName; a UserId
            // of 0 or less gets an empty name.
            foreach (var l in list) l.UserName = l.UserId > 0 ? clsAccess.UserName(l.UserId) : "";
            return list;
        }

        /// <summary>
        /// نامه‌ها با متن و اعضای گروه برای چاپ، به همان ترتیب شناسه‌های داده شده.
        /// </summary>
        public static List<Letter> LettersWithBody(IEnumerable<long> ids)
        {
            // Duplicates are dropped, but first-seen order is kept for the final sort.
            List<long> distinct = ids.Distinct().ToList();
            var result = new List<Letter>();
            // Batches of 300 ids. There is no Recycle or Status filter, so soft-deleted and
            // cancelled letters are returned when asked for.
            for (int start = 0; start < distinct.Count; start += 300)
                result.AddRange(Read<LetterRow>(
                    "SELECT " + string.Format(LetterColumns, "l.Body", "l.FieldValues") + "WHERE l.LetterID IN (" + IdList(distinct.Skip(start).Take(300)) + ")")
                    .Select(ToLetter));
            // Members are loaded with their field values for all returned letters in one pass.
            // Letters without member rows keep whatever Members they were created with.
            Dictionary<long, List<LetterMember>> members = Members(result.Select(l => l.Id));
            foreach (Letter l in result)
                if (members.TryGetValue(l.Id, out List<LetterMember> rows))
                    l.Members = rows;
            // Reorders the result to the caller's id order; an id with no row is simply absent.
            Dictionary<long, int> order = new Dictionary<long, int>();
            for (int i = 0; i < distinct.Count; i++) order[distinct[i]] = i;
            return result.OrderBy(l => order[l.Id]).ToList();
        }

        /// <summary>فقط اعضای نامه‌هایی که گروهی‌اند، بدون مقدار فیلدها</summary>
        public static Dictionary<long, List<LetterMember>> MembersOf(List<Letter> letters)
        {
            // Only letters whose RecipientName starts with GroupPrefix are queried, and their
            // members come back without field values.
            return Members(letters.Where(l => l.RecipientName.StartsWith(GroupPrefix, StringComparison.Ordinal)).Select(l => l.Id), false);
        }

        /// <summary>
        /// اعضای گروه. بدون withValues ستون FieldValues خوانده نمی\u200Cشود.
        /// </summary>
        public static Dictionary<long, List<LetterMember>> Members(IEnumerable<long> letterIds, bool withValues = true)
        {
            // Ids are deduplicated and queried 500 at a time. An empty set runs no query and
            // returns an empty dictionary.
            List<long> ids = letterIds.Distinct().ToList();
            var result = new Dictionary<long, List<LetterMember>>();
            for (int start = 0; start < ids.Count; start += 500)
            {
                const string cols = "LetterID, RowNo, CustomerID, Name, NationalCode, PersonalCode, ";
                // Without withValues the column is replaced by N'', so the stored value text is
                // not transferred. Ordering by LetterID then RowNo builds each list in row order.
                foreach (var r in Read<MemberRow>("SELECT " + cols + (withValues ? "FieldValues" : "N'' AS FieldValues") + " FROM dbo.TblLetterMember WHERE LetterID IN (" + IdList(ids.Skip(start).Take(500)) + ") ORDER BY LetterID, RowNo"))
                {
                    // A letter with no member rows gets no entry in the dictionary.
                    if (!result.TryGetValue(r.LetterID, out var rows)) result[r.LetterID] = rows = new List<LetterMember>();
                    rows.Add(new LetterMember { Row = r.RowNo, CustomerId = r.CustomerID, Name = r.Name ?? "", NationalCode = r.NationalCode ?? "", PersonalCode = r.PersonalCode ?? "", Values = Letter.ParseValues(r.FieldValues) });
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the inline IN list from long values formatted with the invariant culture, so it
        /// holds only digits, minus signs and commas. An empty sequence yields an empty string;
        /// every call in this class passes at least one id.
        /// </summary>
        static string IdList(IEnumerable<long> ids)
        {
            return string.Join(",", ids.Select(i => i.ToString(CultureInfo.InvariantCulture)));
        }
        #endregion

        #region متن\u200Cهای آماده نامه
        public class SnippetRow { public int SnippetID { get; set; } public string Name { get; set; } public string Body { get; set; } }

        /// <summary>
        /// Non-recycled snippets ordered by name, with null names and bodies turned into empty
        /// strings.
        /// </summary>
        public static List<LetterSnippet> Snippets()
        {
            return Read<SnippetRow>("SELECT SnippetID, Name, Body FROM dbo.TblLetterSnippet WHERE Recycle = 0 ORDER BY Name")
                .Select(r => new LetterSnippet { Id = r.SnippetID, Name = (r.Name ?? "").Trim(), Body = r.Body ?? "" }).ToList();
        }

        public static int SaveSnippet(LetterSnippet snippet)
        {
            Ensure();
            int id = snippet.Id;
            bool ok = Db.Save(() =>
            {
                // An id of zero or less inserts and reads back the new key; otherwise the row is
                // updated. No audit entry is written for snippet saves.
                using (var db = Db.NewContext())
                    if (id <= 0) id = Query<int>(db, "INSERT INTO dbo.TblLetterSnippet (Name, Body) VALUES ({0}, {1}); SELECT CAST(SCOPE_IDENTITY() AS int)", Cut(snippet.Name, 150), snippet.Body ?? "").First();
                    else Exec(db, "UPDATE dbo.TblLetterSnippet SET Name = {0}, Body = {1} WHERE SnippetID = {2}", Cut(snippet.Name, 150), snippet.Body ?? "", id);
            });
            if (!ok) return 0;
            snippet.Id = id;
            return id;
        }

        public static bool DeleteSnippet(LetterSnippet snippet)
        {
            Ensure();
            // Soft delete, audited as restorable like titles, papers and templates.
            bool ok = Db.Save(() => { using (var db = Db.NewContext()) Exec(db, "UPDATE dbo.TblLetterSnippet SET Recycle = 1 WHERE SnippetID = {0}", snippet.Id); });
            if (ok) AuditRestorable("حذف", "dbo.TblLetterSnippet", "متن آماده نامه", snippet.Id, "متن آماده «" + snippet.Name + "»");
            return ok;
        }
        #endregion

        #region عملیات نامه
        /// <summary>
        /// شماره‌ها در همان تراکنش ثبت و زیر قفل جدول گرفته می\u200Cشوند؛ اگر ثبت نشود شناسه و شماره قبلی نامه‌ها برگردانده می\u200Cشود.
        /// </summary>
        public static bool Issue(LetterTitle title, List<Letter> letters)
        {
            // An empty list issues nothing and reports false.
            if (letters.Count == 0) return false;
            Ensure();
            // One BatchID is shared by every letter of this call, so letters issued together can
            // be found together through IX_TblLetter_Batch.
            Guid batch = Guid.NewGuid();
            // Snapshot of each letter's Id and Number before the attempt, keyed by the Letter
            // instance. ToDictionary throws on a duplicate key, so the same instance must not
            // appear twice in the list.
            var numbers = letters.ToDictionary(l => l, l => new KeyValuePair<long, long>(l.Id, l.Number));
            bool ok = Db.Save(() =>
            {
                using (var db = Db.NewContext())
                {
                    // UPDLOCK with HOLDLOCK keeps this title's rows locked until the Db.Save
                    // transaction ends, so a concurrent Issue on the same title waits here instead
                    // of reading the same maximum. The first number is one past the highest
                    // stored, or StartNumber if that is larger. Example: highest 41 and three
                    // letters give 42, 43 and 44.
                    long next = Math.Max(Query<long>(db, "SELECT ISNULL(MAX(Number), 0) FROM dbo.TblLetter WITH (UPDLOCK, HOLDLOCK) WHERE TitleID = {0}", title.Id).First() + 1, Math.Max(1, title.StartNumber));
                    foreach (var l in letters)
                    {
                        // Numbers are consecutive in list order.
                        l.Number = next++;
                        l.NumberText = NumberText(title.Prefix, l.Number);
                        l.Batch = batch; l.TitleId = title.Id; l.UserId = clsPublic.shortUserID;
                        // The number is written into the letter's values, body and subject before
                        // the insert, so the stored text already carries the final number.
                        l.Values["شماره نامه"] = clsDigits.Convert(l.NumberText);
                        l.Body = LetterFields.ReplaceNumber(l.Body, l.NumberText);
                        l.Subject = l.Subject.Replace(LetterFields.Token("شماره نامه"), clsDigits.Convert(l.NumberText));
                        // Null mission dates are passed as null and become NULL through Prepare.
                        // Status is stored as 1, the code ToLetter reads as Issued, and the new
                        // identity replaces l.Id.
                        l.Id = Query<long>(db, "INSERT INTO dbo.TblLetter (Number, NumberText, LetterDate, Kind, TitleID, TemplateID, PaperID, BatchID, CustomerID, RecipientName, NationalCode, PersonalCode, Mobile, Subject, Attachment, Body, FieldValues, Origin, Destination, MissionFrom, MissionTo, MissionDays, Vehicle, Purpose, Status, Description, UserID) VALUES " +
                            "({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}, {13}, {14}, {15}, {16}, {17}, {18}, {19}, {20}, {21}, {22}, {23}, {24}, {25}, {26}); " +
                            "SELECT CAST(SCOPE_IDENTITY() AS bigint)",
                            l.Number, Cut(l.NumberText, 60), l.Date.Date, (byte)l.Kind, l.TitleId, l.TemplateId, l.PaperId, l.Batch,
                            l.CustomerId, Cut(l.RecipientName, 200), Cut(l.NationalCode, 20), Cut(l.PersonalCode, 30), Cut(l.Mobile, 30),
                            Cut(l.Subject, 500), Cut(l.Attachment, 200), l.Body ?? "", l.ValuesXml(),
                            Cut(l.Mission.Origin, 200), Cut(l.Mission.Destination, 200), l.Mission.From.HasValue ? (object)l.Mission.From.Value.Date : null,
                            l.Mission.To.HasValue ? (object)l.Mission.To.Value.Date : null, l.Mission.Days, Cut(l.Mission.Vehicle, 100), Cut(l.Mission.Purpose, 500),
                            (byte)1, Cut(l.Description, 1000), l.UserId).First();
                        // Group members are inserted under the new LetterID, with their own row
                        // numbers, in the same transaction as their letter.
                        foreach (var m in l.Members)
                            Exec(db, "INSERT INTO dbo.TblLetterMember (LetterID, RowNo, CustomerID, Name, NationalCode, PersonalCode, FieldValues) VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6})",
                                l.Id, m.Row, m.CustomerId, Cut(m.Name, 200), Cut(m.NationalCode, 20), Cut(m.PersonalCode, 30), Letter.ValuesXml(m.Values));
                    }
                }
            });
            if (!ok)
            {
                // Each letter gets back the Id and Number it had before the attempt.
                foreach (var s in numbers) { s.Key.Id = s.Value.Key; s.Key.Number = s.Value.Value; }
                return false;
            }
            // The audit summary uses the first letter's kind and subject and the first-to-last
            // number range. Recipient names come from members where a letter has any, otherwise
            // from RecipientName, clipped to 800 characters.
            Letter first = letters.First(), last = letters.Last();
            StringBuilder details = new StringBuilder();
            details.Append(first.Kind == LetterKind.Mission ? "صدور حکم ماموریت" : "صدور نامه").Append(" «").Append(first.Subject).Append("»، سرفصل ").Append(title.Name);
            details.Append("، شماره ").Append(first.NumberText);
            if (letters.Count > 1) details.Append(" تا ").Append(last.NumberText).Append(" (").Append(letters.Count).Append(" نامه)");
            details.Append(Environment.NewLine).Append("گیرنده‌ها: ").Append(Cut(string.Join("، ", letters.SelectMany(l => l.Members.Count > 0 ? l.Members.Select(m => m.Name) : new[] { l.RecipientName })), 800));
            // For missions, the destination and day count come from the first letter only.
            if (first.Kind == LetterKind.Mission) details.Append(Environment.NewLine).Append("مقصد ").Append(first.Mission.Destination).Append("، ").Append(first.Mission.Days).Append(" روز");
            clsAuditLog.Write("ثبت", first.Kind == LetterKind.Mission ? "حکم ماموریت" : "نامه", first.NumberText, clsDigits.Convert(details.ToString()));
            return true;
        }

        public static void MarkPrinted(IEnumerable<long> ids)
        {
            // Ids of zero or less are dropped and each id counts once, so an id repeated in one
            // call increments PrintCount once.
            List<long> list = ids.Where(i => i > 0).Distinct().ToList();
            if (list.Count == 0) return;
            // Any exception, including one from Ensure, is logged and not rethrown, and Db.Save's
            // result is ignored, so the caller never sees a failure here.
            try
            {
                Ensure();
                Db.Save(() =>
                {
                    // All batches of 500 ids run inside one Db.Save.
                    using (var db = Db.NewContext())
                        for (int start = 0; start < list.Count; start += 500)
                            Exec(db, "UPDATE dbo.TblLetter SET PrintCount = PrintCount + 1, LastPrintAt = GETDATE() WHERE LetterID IN (" + IdList(list.Skip(start).Take(500)) + ")");
                });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ثبت چاپ نامه"); }
        }

        public static bool UpdateLetter(Letter l)
        {
            Ensure();
            bool ok = Db.Save(() =>
            {
                // Only subject, attachment, body, description and date change; number, recipient,
                // values and mission fields stay as issued. CountOfChange rises by one in the row,
                // and after success on the object too.
                using (var db = Db.NewContext())
                    Exec(db, "UPDATE dbo.TblLetter SET Subject = {0}, Attachment = {1}, Body = {2}, Description = {3}, LetterDate = {4}, ModifiedBy = {5}, ModifiedAt = GETDATE(), CountOfChange = CountOfChange + 1 WHERE LetterID = {6}",
                        Cut(l.Subject, 500), Cut(l.Attachment, 200), l.Body ?? "", Cut(l.Description, 1000), l.Date.Date, clsPublic.shortUserID, l.Id);
            });
            if (ok)
            {
                l.CountOfChange++;
                clsAuditLog.Write("اصلاح", l.Kind == LetterKind.Mission ? "حکم ماموریت" : "نامه", l.NumberText,
                    clsDigits.Convert("اصلاح نامه شماره " + l.NumberText + " «" + l.Subject + "» برای " + l.RecipientName));
            }
            return ok;
        }

        public static bool UpdateValues(List<Letter> letters, string details)
        {
            // An empty list counts as success here, while Issue, SetCancelled and Delete report
            // false for it.
            if (letters.Count == 0) return true;
            Ensure();
            bool ok = Db.Save(() =>
            {
                // Each letter's values are rewritten by their own UPDATE, all inside one Db.Save.
                using (var db = Db.NewContext())
                    foreach (Letter l in letters)
                        Exec(db, "UPDATE dbo.TblLetter SET FieldValues = {0}, ModifiedBy = {1}, ModifiedAt = GETDATE(), CountOfChange = CountOfChange + 1 WHERE LetterID = {2}",
                            l.ValuesXml(), clsPublic.shortUserID, l.Id);
            });
            if (!ok) return false;
            foreach (Letter l in letters) l.CountOfChange++;
            // The audit entry uses the first letter's kind and number, with the caller's details
            // clipped to 1500 characters.
            clsAuditLog.Write("اصلاح", letters[0].Kind == LetterKind.Mission ? "حکم ماموریت" : "نامه", letters[0].NumberText, clsDigits.Convert(Cut(details, 1500)));
            return true;
        }

        public static bool SetCancelled(List<Letter> letters, bool cancel, string reason)
        {
            if (letters.Count == 0) return false;
            Ensure();
            bool ok = Db.Save(() =>
            {
                // One UPDATE covers all ids. Cancelling stores status 2 and the reason clipped to
                // 300 characters; restoring stores status 1 and clears the reason. CountOfChange
                // is not touched.
                using (var db = Db.NewContext())
                    Exec(db, "UPDATE dbo.TblLetter SET Status = {0}, CancelReason = {1}, ModifiedBy = {2}, ModifiedAt = GETDATE() WHERE LetterID IN (" + IdList(letters.Select(l => l.Id)) + ")",
                        cancel ? (byte)2 : (byte)1, cancel ? Cut(reason, 300) : "", clsPublic.shortUserID);
            });
            if (!ok) return false;
            foreach (Letter l in letters)
            {
                l.Status = cancel ? LetterStatus.Cancelled : LetterStatus.Issued;
                // The object keeps the full reason, while the row holds it clipped to 300
                // characters.
                l.CancelReason = cancel ? reason ?? "" : "";
            }
            clsAuditLog.Write("اصلاح", "نامه", letters[0].NumberText,
                clsDigits.Convert((cancel ? "ابطال" : "برگرداندن از ابطال") + " " + letters.Count.ToString() + " نامه: " +
                    Cut(string.Join("، ", letters.Select(l => l.NumberText + " " + l.RecipientName)), 900) +
                    (cancel && !string.IsNullOrWhiteSpace(reason) ? Environment.NewLine + "دلیل: " + reason : "")));
            return true;
        }

        public static bool Delete(List<Letter> letters)
        {
            if (letters.Count == 0) return false;
            Ensure();
            bool ok = Db.Save(() =>
            {
                // Soft delete of every given letter in one statement, recording who made the
                // change.
                using (var db = Db.NewContext())
                    Exec(db, "UPDATE dbo.TblLetter SET Recycle = 1, ModifiedBy = {0}, ModifiedAt = GETDATE() WHERE LetterID IN (" + IdList(letters.Select(l => l.Id)) + ")",
                        clsPublic.shortUserID);
            });
            if (!ok) return false;
            // One audit batch for the whole call, with one entry per letter; each entry is
            // restored by setting Recycle back to 0.
            string batch = clsAuditLog.NewBatch();
            foreach (Letter l in letters)
            {
                clsAuditLog.WriteEntry(new clsAuditLog.Entry
                {
                    Action = "حذف",
                    TableName = "dbo.TblLetter",
                    TableTitle = l.Kind == LetterKind.Mission ? "حکم ماموریت" : "نامه",
                    RecordKey = l.Id.ToString(CultureInfo.InvariantCulture),
                    Details = clsDigits.Convert("شماره " + l.NumberText + "، تاریخ " + clsDateInput.ToText(l.Date) + "، " + l.RecipientName + "، «" + l.Subject + "»"),
                    Batch = batch,
                    RestoreKind = (byte)1,
                    RestoreMember = "Recycle",
                    RestoreValue = "0"
                });
            }
            return true;
        }

        /// <summary>
        /// Writes a single-entry audit batch for a soft delete. It records Recycle and "0" as the
        /// member and value that restore the row, with RestoreKind 1 as in Delete.
        /// </summary>
        static void AuditRestorable(string action, string table, string tableTitle, long id, string details)
        {
            clsAuditLog.WriteEntry(new clsAuditLog.Entry
            {
                Action = action, TableName = table, TableTitle = tableTitle, RecordKey = id.ToString(CultureInfo.InvariantCulture),
                Details = details, Batch = clsAuditLog.NewBatch(), RestoreKind = (byte)1, RestoreMember = "Recycle", RestoreValue = "0"
            });
        }

        /// <summary>اگر هیچ قالبی نباشد سرفصل‌ها، کاغذ و دو قالب نمونه ساخته می‌شوند.</summary>
        public static void SeedIfEmpty()
        {
            Ensure();
            // The count includes recycled templates, so seeding runs only when the table has never
            // held a template.
            if (Read<int>("SELECT COUNT(*) FROM dbo.TblLetterTemplate").First() > 0) return;
            // Any exception is logged and swallowed. A failed title or first-paper save returns
            // early and leaves whatever was already created.
            try
            {
                List<LetterTitle> titles = Titles();
                // Reuses an existing title with an empty prefix, or one with the mission prefix,
                // before creating new ones.
                LetterTitle office = titles.FirstOrDefault(t => t.Prefix.Length == 0) ?? new LetterTitle { Name = "اداری", Prefix = "" };
                LetterTitle mission = titles.FirstOrDefault(t => t.Prefix == "م/") ?? new LetterTitle { Name = "احکام ماموریت", Prefix = "م/" };
                // SaveTitle sets Id on success, which the templates below need as TitleId.
                if (office.Id <= 0 && SaveTitle(office) == 0) return;
                if (mission.Id <= 0 && SaveTitle(mission) == 0) return;
                List<LetterPaper> papers = Papers(false);
                // Uses the default paper, else any paper. Only when no paper exists are two papers
                // created, and the templates use the first, default one.
                LetterPaper paper = papers.FirstOrDefault(p => p.IsDefault) ?? papers.FirstOrDefault();
                if (paper == null)
                {
                    // The A4 paper keeps LetterPaper's own initial values for its sizes and
                    // positions.
                    paper = new LetterPaper { Name = "A4 سربرگ شرکت", IsDefault = true };
                    if (SavePaper(paper) == 0) return;
                    // The templates use only the first paper, so this second save's result is not
                    // needed further on.
                    SavePaper(new LetterPaper
                    {
                        Name = "A5 سربرگ کوچک", PaperKind = 2, WidthMm = 148, HeightMm = 210,
                        MarginTop = 38, MarginRight = 14, MarginBottom = 18, MarginLeft = 14,
                        NumberX = 50, NumberY = 12, DateX = 50, DateY = 18, AttachX = 50, AttachY = 24, HeaderFontSize = 9
                    });
                }
                // Letter template on the office title whose two custom fields are shared by all
                // recipients, as PerRecipient is false.
                SaveTemplate(new LetterTemplate
                {
                    TitleId = office.Id, Kind = LetterKind.Letter, Name = "نامه اداری به شخص", PaperId = paper.Id, Subject = "{موضوع}", Attachment = "ندارد",
                    Body = LetterFields.SampleLetterRtf(),
                    Fields = new List<LetterCustomField>
                    {
                        new LetterCustomField { Name = "موضوع", Default = "", PerRecipient = false },
                        new LetterCustomField { Name = "متن اصلی", PerRecipient = false }
                    }
                });
                // Mission template on the mission title, created without a Fields list.
                SaveTemplate(new LetterTemplate
                {
                    TitleId = mission.Id, Kind = LetterKind.Mission, Name = "حکم ماموریت کارمند", PaperId = paper.Id, Subject = "حکم ماموریت {نام}", Attachment = "ندارد",
                    Body = LetterFields.SampleMissionRtf()
                });
            }
            catch (Exception ex) { clsErrorLog.Write(ex, "ساخت نمونه\u200Cهای نامه\u200Cنگاری"); }
        }
        #endregion
    }
}
