/*
 * Stores and serves user-defined product fields, their tabs, per-product values, product form
 * layouts and saved report definitions in SQL Server, and turns stored values into display and
 * print text. Every database call opens a fresh connection through Open, which first makes sure
 * the tables and added columns exist, once per connection string, so callers never need a setup
 * step. Field definitions are cached in static state keyed by connection string. Writes that
 * change fields clear that cache, rebuild a pivot view with one column per active field, and raise
 * a data-changed event. Values are kept as trimmed text of up to 2000 characters, with
 * multi-valued entries joined by line feeds. ToStored, Display and the digit and date normalizers
 * convert them between typed input and stored form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using BellaVan.Core;
using System.Text;
using System.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// Holds its state in static fields shared across calls: the connection string whose schema was
    /// checked, and the cached field list with the connection string it came from.
    /// </summary>
    public static class clsProductCustomization
    {
        /// <summary>
        /// Upper bound on a stored value's length, matching the NVARCHAR(2000) of FieldValue and
        /// DefaultValue; SaveValues cuts longer text to this size.
        /// </summary>
        public const int MaxValueLength = 2000;

        /// <summary>
        /// Name of the pivot view that RebuildView drops and recreates each time it runs.
        /// </summary>
        public const string ViewName = "vwProductCustomFields";

        /// <summary>
        /// Separator between the entries of a multi-valued field; SplitValues and JoinValues split
        /// and join on the same line feed.
        /// </summary>
        public const char ValueSeparator = '\n';

        /// <summary>
        /// Serializes the schema check so two threads opening their first connection do not run the
        /// DDL at the same time.
        /// </summary>
        private static readonly object ensureLock = new object();
        /// <summary>
        /// Connection string whose schema has already been checked; a different connection string
        /// makes EnsureTables run the statements again.
        /// </summary>
        private static string ensuredFor;

        /// <summary>
        /// Returns an opened connection that the caller owns and must dispose. Every database
        /// method here goes through it, so the schema exists before that method's own SQL runs.
        /// </summary>
        private static SqlConnection Open()
        {
            SqlConnection con = new SqlConnection(clsPublic.strConnectionString);
            con.Open();
            EnsureTables(con);
            return con;
        }

        /// <summary>
        /// Brings the schema up to date at most once per connection string. Each statement checks
        /// for its table, column or index first, so running the list again on an up-to-date
        /// database changes nothing.
        /// </summary>
        private static void EnsureTables(SqlConnection con)
        {
            lock (ensureLock)
            {
                // Skips the DDL when this connection string has already been checked; the
                // comparison sits inside the lock so the flag and the DDL stay consistent.
                if (ensuredFor == clsPublic.strConnectionString) return;

                // Order matters: TblProductCustomField must exist before the ALTER statements add
                // Sections, InvoiceEditable, InvoicePlace and InvoiceRepeat to it, and
                // TblProductCustomValue must exist before its index is created. On older databases
                // the ALTERs add the columns with their defaults, so existing fields get Sections
                // 15, InvoiceEditable 1 and 0 for the other two.
                string[] statements =
                {
                    @"IF OBJECT_ID(N'[dbo].[TblProductCustomTab]', N'U') IS NULL
                      CREATE TABLE [dbo].[TblProductCustomTab] (
                          [TabID] INT IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblProductCustomTab] PRIMARY KEY,
                          [Caption] NVARCHAR(100) NOT NULL,
                          [SortOrder] INT NOT NULL CONSTRAINT [DF_TblProductCustomTab_SortOrder] DEFAULT (0))",

                    @"IF OBJECT_ID(N'[dbo].[TblProductCustomField]', N'U') IS NULL
                      CREATE TABLE [dbo].[TblProductCustomField] (
                          [FieldID] INT IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblProductCustomField] PRIMARY KEY,
                          [Caption] NVARCHAR(100) NOT NULL,
                          [FieldType] TINYINT NOT NULL CONSTRAINT [DF_TblProductCustomField_FieldType] DEFAULT (0),
                          [ListItems] NVARCHAR(MAX) NULL,
                          [TabKey] NVARCHAR(100) NULL,
                          [Required] BIT NOT NULL CONSTRAINT [DF_TblProductCustomField_Required] DEFAULT (0),
                          [IsActive] BIT NOT NULL CONSTRAINT [DF_TblProductCustomField_IsActive] DEFAULT (1),
                          [ShowInInvoice] BIT NOT NULL CONSTRAINT [DF_TblProductCustomField_ShowInInvoice] DEFAULT (0),
                          [DefaultValue] NVARCHAR(2000) NULL,
                          [SortOrder] INT NOT NULL CONSTRAINT [DF_TblProductCustomField_SortOrder] DEFAULT (0),
                          [PrintSlot] INT NOT NULL CONSTRAINT [DF_TblProductCustomField_PrintSlot] DEFAULT (0))",

                    @"IF COL_LENGTH(N'dbo.TblProductCustomField', N'Sections') IS NULL
                      ALTER TABLE [dbo].[TblProductCustomField]
                         ADD [Sections] INT NOT NULL CONSTRAINT [DF_TblProductCustomField_Sections] DEFAULT (15)",

                    @"IF COL_LENGTH(N'dbo.TblProductCustomField', N'InvoiceEditable') IS NULL
                      ALTER TABLE [dbo].[TblProductCustomField]
                         ADD [InvoiceEditable] BIT NOT NULL
                         CONSTRAINT [DF_TblProductCustomField_InvoiceEditable] DEFAULT (1)",

                    @"IF COL_LENGTH(N'dbo.TblProductCustomField', N'InvoicePlace') IS NULL
                      ALTER TABLE [dbo].[TblProductCustomField]
                         ADD [InvoicePlace] TINYINT NOT NULL
                         CONSTRAINT [DF_TblProductCustomField_InvoicePlace] DEFAULT (0)",

                    @"IF COL_LENGTH(N'dbo.TblProductCustomField', N'InvoiceRepeat') IS NULL
                      ALTER TABLE [dbo].[TblProductCustomField]
                         ADD [InvoiceRepeat] TINYINT NOT NULL
                         CONSTRAINT [DF_TblProductCustomField_InvoiceRepeat] DEFAULT (0)",

                    @"IF OBJECT_ID(N'[dbo].[TblProductCustomValue]', N'U') IS NULL
                      CREATE TABLE [dbo].[TblProductCustomValue] (
                          [ProductID] BIGINT NOT NULL,
                          [FieldID] INT NOT NULL,
                          [FieldValue] NVARCHAR(2000) NULL,
                          CONSTRAINT [PK_TblProductCustomValue] PRIMARY KEY ([ProductID], [FieldID]))",

                    @"IF NOT EXISTS (SELECT * FROM sys.indexes
                                     WHERE name = N'IX_TblProductCustomValue_Field'
                                       AND object_id = OBJECT_ID(N'[dbo].[TblProductCustomValue]'))
                      CREATE INDEX [IX_TblProductCustomValue_Field]
                          ON [dbo].[TblProductCustomValue] ([FieldID]) INCLUDE ([FieldValue])",

                    @"IF OBJECT_ID(N'[dbo].[TblProductFormLayout]', N'U') IS NULL
                      CREATE TABLE [dbo].[TblProductFormLayout] (
                          [Profile] NVARCHAR(20) NOT NULL,
                          [ItemKey] NVARCHAR(100) NOT NULL,
                          [ContainerName] NVARCHAR(100) NULL,
                          [Bounds] NVARCHAR(1000) NULL,
                          [Hidden] BIT NOT NULL CONSTRAINT [DF_TblProductFormLayout_Hidden] DEFAULT (0),
                          [Disabled] BIT NOT NULL CONSTRAINT [DF_TblProductFormLayout_Disabled] DEFAULT (0),
                          CONSTRAINT [PK_TblProductFormLayout] PRIMARY KEY ([Profile], [ItemKey]))",

                    @"IF OBJECT_ID(N'[dbo].[TblCustomReport]', N'U') IS NULL
                      CREATE TABLE [dbo].[TblCustomReport] (
                          [ReportID] INT IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblCustomReport] PRIMARY KEY,
                          [ReportName] NVARCHAR(150) NOT NULL,
                          [Definition] NVARCHAR(MAX) NOT NULL,
                          [UpdatedAt] DATETIME NOT NULL CONSTRAINT [DF_TblCustomReport_UpdatedAt] DEFAULT (GETDATE()))",
                };

                try
                {
                    // Statements run in array order on the caller's connection with no
                    // transaction, so a failure leaves the statements before it applied.
                    foreach (string sql in statements)
                        using (SqlCommand cmd = new SqlCommand(sql, con))
                            cmd.ExecuteNonQuery();
                }
                catch (SqlException)
                {
                    // Without schema rights the tables may already exist; only rethrow if they don't.
                    string marker = "SELECT CASE WHEN OBJECT_ID(N'[dbo].[" + "TblCustomReport" + @"]', N'U') IS NULL OR COL_LENGTH(N'dbo.TblProductCustomField', N'InvoiceRepeat') IS NULL THEN 0 ELSE 1 END";
                    // Checks the last table and the last added column in the list. When both are
                    // present the failure is swallowed and the schema counts as ready. Otherwise
                    // the original SqlException is rethrown and ensuredFor stays unset, so the
                    // next Open tries again.
                    using (SqlCommand chk = new SqlCommand(marker, con))
                        if ((int)chk.ExecuteScalar() == 0)
                            throw;
                }
                // Recorded only after success or a passing check, so a thrown exception makes the
                // next call retry the whole list.
                ensuredFor = clsPublic.strConnectionString;
            }
        }

        /// <summary>
        /// Runs one statement on its own connection without a transaction; ResetLayout uses it for
        /// its single delete.
        /// </summary>
        private static void Execute(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(sql, con))
            {
                cmd.Parameters.AddRange(parameters);
                cmd.ExecuteNonQuery();
            }
        }

        private static SqlParameter P(string name, SqlDbType type, object value, int size = 0)
        {
            SqlParameter q = size > 0 ? new SqlParameter(name, type, size) : new SqlParameter(name, type);
            q.Value = value ?? (object)DBNull.Value;
            return q;
        }

        /// <summary>
        /// Reads a nullable string column and turns NULL into an empty string, so readers never see
        /// null captions or values.
        /// </summary>
        private static string Str(SqlDataReader rd, int i)
        {
            return rd.IsDBNull(i) ? "" : rd.GetString(i);
        }

        /// <summary>
        /// Last list read by AllFields and the connection string it came from. ActiveFields reuses
        /// the list only while the connection string matches and InvalidateCache has not cleared
        /// it.
        /// </summary>
        private static List<ProductCustomField> cachedFields;
        private static string cachedFieldsFor;

        /// <summary>
        /// Always reads from the database, ordered by SortOrder then FieldID, and replaces the
        /// cache with the fresh list, inactive fields included. The byte and int columns are cast
        /// straight to their enums, so a stored number outside the declared enum members still
        /// comes through as that number.
        /// </summary>
        public static List<ProductCustomField> AllFields()
        {
            List<ProductCustomField> list = new List<ProductCustomField>();
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(
                "SELECT [FieldID], [Caption], [FieldType], [ListItems], [TabKey], [Required], [IsActive], [ShowInInvoice], " +
                "[DefaultValue], [SortOrder], [PrintSlot], [Sections], [InvoiceEditable], [InvoicePlace], [InvoiceRepeat] " +
                "FROM [dbo].[TblProductCustomField] ORDER BY [SortOrder], [FieldID]", con))
            using (SqlDataReader rd = cmd.ExecuteReader())
                while (rd.Read())
                {
                    ProductCustomField f = new ProductCustomField();
                    f.FieldID = rd.GetInt32(0);
                    f.Caption = Str(rd, 1);
                    f.FieldType = (ProductFieldType)rd.GetByte(2);
                    f.ListItems = Str(rd, 3);
                    f.TabKey = Str(rd, 4);
                    f.Required = rd.GetBoolean(5);
                    f.IsActive = rd.GetBoolean(6);
                    f.ShowInInvoice = rd.GetBoolean(7);
                    f.DefaultValue = Str(rd, 8);
                    f.SortOrder = rd.GetInt32(9);
                    f.PrintSlot = rd.GetInt32(10);
                    f.Sections = (ProductFieldSections)rd.GetInt32(11);
                    f.InvoiceEditable = rd.GetBoolean(12);
                    f.InvoicePlace = (InvoiceFieldPlace)rd.GetByte(13);
                    f.InvoiceRepeat = (InvoiceFieldRepeat)rd.GetByte(14);
                    list.Add(f);
                }
            cachedFields = list;
            cachedFieldsFor = clsPublic.strConnectionString;
            return list;
        }

        /// <summary>
        /// Filters the cached list when it belongs to the current connection string; otherwise it
        /// loads through AllFields, which also refills the cache. Returns a new list each time, so
        /// callers can change the list without touching the cache, though the field objects
        /// themselves are shared.
        /// </summary>
        public static List<ProductCustomField> ActiveFields()
        {
            List<ProductCustomField> source = cachedFields != null && cachedFieldsFor == clsPublic.strConnectionString
                ? cachedFields : AllFields();
            return source.Where(f => f.IsActive).ToList();
        }

        /// <summary>
        /// Same result as ActiveFields, but any exception is logged and turned into an empty list,
        /// so a caller can carry on when the fields cannot be read.
        /// </summary>
        public static List<ProductCustomField> ActiveFieldsSafe()
        {
            try { return ActiveFields(); }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "فیلدهای سفارشی کالا");
                return new List<ProductCustomField>();
            }
        }

        /// <summary>
        /// Clears only the list; the next ActiveFields call sees null and reloads.
        /// </summary>
        public static void InvalidateCache()
        {
            cachedFields = null;
        }

        /// <summary>
        /// Tells listeners that custom field data changed; raised after field saves, field deletes
        /// and value saves.
        /// </summary>
        private static void Announce()
        {
            AppEvents.RaiseDataChanged(new[] { typeof(ProductCustomField) });
        }

        /// <summary>
        /// Inserts when FieldID is 0 and updates otherwise. After an insert it writes the new
        /// identity back to field.FieldID, so saving the same object again is an update. The
        /// caption is trimmed, cut to the 100-character column width and stored back on the object.
        /// </summary>
        public static void SaveField(ProductCustomField field)
        {
            field.Caption = (field.Caption ?? "").Trim();
            if (field.Caption.Length > 100) field.Caption = field.Caption.Substring(0, 100);
            using (SqlConnection con = Open())
            {
                if (field.FieldID == 0)
                {
                    // A new field with no print slot gets the lowest unused slot from 1 to 20. A
                    // new field with SortOrder 0 goes after the current maximum: with sort orders
                    // 1, 2 and 5, it gets 6.
                    if (field.PrintSlot == 0) field.PrintSlot = FreeSlot(con);
                    if (field.SortOrder == 0)
                        using (SqlCommand next = new SqlCommand(
                            "SELECT ISNULL(MAX([SortOrder]), 0) + 1 FROM [dbo].[TblProductCustomField]", con))
                            field.SortOrder = (int)next.ExecuteScalar();
                    using (SqlCommand ins = new SqlCommand(
                        "INSERT INTO [dbo].[TblProductCustomField] ([Caption], [FieldType], [ListItems], [TabKey], [Required], " +
                        "[IsActive], [ShowInInvoice], [DefaultValue], [SortOrder], [PrintSlot], [Sections], [InvoiceEditable], " +
                        "[InvoicePlace], [InvoiceRepeat]) VALUES (@caption, @type, @list, @tab, @req, @active, @invoice, @default, " +
                        "@sort, @slot, @sections, @editable, @place, @repeat); SELECT CAST(SCOPE_IDENTITY() AS INT)", con))
                    {
                        // INSERT and UPDATE use the same parameter names, so one helper fills them
                        // and the UPDATE only adds @id.
                        AddFieldParameters(ins, field);
                        field.FieldID = (int)ins.ExecuteScalar();
                    }
                }
                else
                {
                    using (SqlCommand upd = new SqlCommand(
                        "UPDATE [dbo].[TblProductCustomField] SET [Caption] = @caption, [FieldType] = @type, [ListItems] = @list, " +
                        "[TabKey] = @tab, [Required] = @req, [IsActive] = @active, [ShowInInvoice] = @invoice, " +
                        "[DefaultValue] = @default, [SortOrder] = @sort, [PrintSlot] = @slot, [Sections] = @sections, " +
                        "[InvoiceEditable] = @editable, [InvoicePlace] = @place, [InvoiceRepeat] = @repeat WHERE [FieldID] = @id", con))
                    {
                        AddFieldParameters(upd, field);
                        upd.Parameters.Add("@id", SqlDbType.Int).Value = field.FieldID;
                        upd.ExecuteNonQuery();
                    }
                }
            }
            // Once the row is written, this drops the cached list and recreates the pivot view so
            // its columns match the fields. A failed rebuild is logged, not thrown. Then listeners
            // are notified.
            InvalidateCache();
            RebuildViewSafe();
            Announce();
        }

        /// <summary>
        /// Null text values are sent as empty strings rather than NULL, and enums are sent as their
        /// underlying byte or int to match the TINYINT and INT columns.
        /// </summary>
        private static void AddFieldParameters(SqlCommand cmd, ProductCustomField field)
        {
            cmd.Parameters.Add(P("@caption", SqlDbType.NVarChar, field.Caption, 100));
            cmd.Parameters.Add(P("@type", SqlDbType.TinyInt, (byte)field.FieldType));
            cmd.Parameters.Add(P("@list", SqlDbType.NVarChar, field.ListItems ?? "", -1));
            cmd.Parameters.Add(P("@tab", SqlDbType.NVarChar, field.TabKey ?? "", 100));
            cmd.Parameters.Add(P("@req", SqlDbType.Bit, field.Required));
            cmd.Parameters.Add(P("@active", SqlDbType.Bit, field.IsActive));
            cmd.Parameters.Add(P("@invoice", SqlDbType.Bit, field.ShowInInvoice));
            cmd.Parameters.Add(P("@default", SqlDbType.NVarChar, field.DefaultValue ?? "", MaxValueLength));
            cmd.Parameters.Add(P("@sort", SqlDbType.Int, field.SortOrder));
            cmd.Parameters.Add(P("@slot", SqlDbType.Int, field.PrintSlot));
            cmd.Parameters.Add(P("@sections", SqlDbType.Int, (int)field.Sections));
            cmd.Parameters.Add(P("@editable", SqlDbType.Bit, field.InvoiceEditable));
            cmd.Parameters.Add(P("@place", SqlDbType.TinyInt, (byte)field.InvoicePlace));
            cmd.Parameters.Add(P("@repeat", SqlDbType.TinyInt, (byte)field.InvoiceRepeat));
        }

        /// <summary>
        /// Collects every PrintSlot in use and returns the first number from 1 to 20 not among
        /// them; with slots 1, 2 and 4 in use it returns 3. When all 20 are taken it returns 0, and
        /// the field is stored with no print slot.
        /// </summary>
        private static int FreeSlot(SqlConnection con)
        {
            HashSet<int> used = new HashSet<int>();
            using (SqlCommand cmd = new SqlCommand("SELECT [PrintSlot] FROM [dbo].[TblProductCustomField]", con))
            using (SqlDataReader rd = cmd.ExecuteReader())
                while (rd.Read()) used.Add(rd.GetInt32(0));
            for (int slot = 1; slot <= 20; slot++)
                if (!used.Contains(slot)) return slot;
            return 0;
        }

        /// <summary>
        /// Removes the field's values, its form layout entry and the field itself in one
        /// transaction, so either all three go or none do. The layout key is "cf:" followed by the
        /// ID, for example "cf:12" for field 12.
        /// </summary>
        public static void DeleteField(int fieldId)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                string[] statements =
                {
                    "DELETE FROM [dbo].[TblProductCustomValue] WHERE [FieldID] = @id",
                    "DELETE FROM [dbo].[TblProductFormLayout] WHERE [ItemKey] = N'cf:' + CAST(@id AS NVARCHAR(20))",
                    "DELETE FROM [dbo].[TblProductCustomField] WHERE [FieldID] = @id",
                };
                foreach (string sql in statements)
                    using (SqlCommand cmd = new SqlCommand(sql, con, tx))
                    {
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = fieldId;
                        cmd.ExecuteNonQuery();
                    }
                // If any statement throws, Commit is never reached and disposing the transaction
                // rolls back the earlier deletes.
                tx.Commit();
            }
            InvalidateCache();
            RebuildViewSafe();
            Announce();
        }

        /// <summary>
        /// Counts products holding a non-empty value for the field; rows with NULL or an empty
        /// string are not counted.
        /// </summary>
        public static int ValueCount(int fieldId)
        {
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(
                "SELECT COUNT(*) FROM [dbo].[TblProductCustomValue] WHERE [FieldID] = @id AND ISNULL([FieldValue], N'') <> N''", con))
            {
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = fieldId;
                return (int)cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Gives each listed field a SortOrder equal to its position plus one, so the list [7, 3,
        /// 9] sets field 7 to 1, field 3 to 2 and field 9 to 3. Fields not in the list keep their
        /// old SortOrder, and all updates commit together.
        /// </summary>
        public static void SaveFieldOrder(IList<int> fieldIds)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                for (int i = 0; i < fieldIds.Count; i++)
                    using (SqlCommand cmd = new SqlCommand(
                        "UPDATE [dbo].[TblProductCustomField] SET [SortOrder] = @sort WHERE [FieldID] = @id", con, tx))
                    {
                        cmd.Parameters.Add("@sort", SqlDbType.Int).Value = i + 1;
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = fieldIds[i];
                        cmd.ExecuteNonQuery();
                    }
                tx.Commit();
            }
            InvalidateCache();
            RebuildViewSafe();
        }

        /// <summary>
        /// Reads every tab ordered by SortOrder then TabID; unlike fields, tabs are not cached.
        /// </summary>
        public static List<ProductCustomTab> Tabs()
        {
            List<ProductCustomTab> list = new List<ProductCustomTab>();
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(
                "SELECT [TabID], [Caption], [SortOrder] FROM [dbo].[TblProductCustomTab] ORDER BY [SortOrder], [TabID]", con))
            using (SqlDataReader rd = cmd.ExecuteReader())
                while (rd.Read())
                {
                    ProductCustomTab tab = new ProductCustomTab();
                    tab.TabID = rd.GetInt32(0);
                    tab.Caption = Str(rd, 1);
                    tab.SortOrder = rd.GetInt32(2);
                    list.Add(tab);
                }
            return list;
        }

        /// <summary>
        /// Inserts when TabID is 0, placing the new tab after the current highest SortOrder within
        /// the same statement, and writes the new identity into tab.TabID. An update writes both
        /// the caption and the caller's SortOrder.
        /// </summary>
        public static void SaveTab(ProductCustomTab tab)
        {
            tab.Caption = (tab.Caption ?? "").Trim();
            if (tab.Caption.Length > 100) tab.Caption = tab.Caption.Substring(0, 100);
            using (SqlConnection con = Open())
            {
                if (tab.TabID == 0)
                {
                    using (SqlCommand ins = new SqlCommand(
                        "INSERT INTO [dbo].[TblProductCustomTab] ([Caption], [SortOrder]) VALUES (@caption, " +
                        "(SELECT ISNULL(MAX([SortOrder]), 0) + 1 FROM [dbo].[TblProductCustomTab])); " +
                        "SELECT CAST(SCOPE_IDENTITY() AS INT)", con))
                    {
                        ins.Parameters.Add(P("@caption", SqlDbType.NVarChar, tab.Caption, 100));
                        tab.TabID = (int)ins.ExecuteScalar();
                    }
                }
                else
                {
                    using (SqlCommand upd = new SqlCommand(
                        "UPDATE [dbo].[TblProductCustomTab] SET [Caption] = @caption, [SortOrder] = @sort WHERE [TabID] = @id", con))
                    {
                        upd.Parameters.Add(P("@caption", SqlDbType.NVarChar, tab.Caption, 100));
                        upd.Parameters.Add(P("@sort", SqlDbType.Int, tab.SortOrder));
                        upd.Parameters.Add(P("@id", SqlDbType.Int, tab.TabID));
                        upd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Tab pages are identified by "custTab_" plus the ID, for example "custTab_4". In one
        /// transaction, fields on the deleted tab move to the page named pagProductProperty and
        /// layout entries placed in it lose their container and bounds; the tab row is deleted
        /// last.
        /// </summary>
        public static void DeleteTab(int tabId)
        {
            string page = "custTab_" + tabId;
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                string[] statements =
                {
                    "UPDATE [dbo].[TblProductCustomField] SET [TabKey] = N'pagProductProperty' WHERE [TabKey] = @page",
                    "UPDATE [dbo].[TblProductFormLayout] SET [ContainerName] = NULL, [Bounds] = NULL WHERE [ContainerName] = @page",
                    "DELETE FROM [dbo].[TblProductCustomTab] WHERE [TabID] = @id",
                };
                foreach (string sql in statements)
                    using (SqlCommand cmd = new SqlCommand(sql, con, tx))
                    {
                        // Every statement receives both parameters; each statement uses only the
                        // one it names.
                        cmd.Parameters.Add(P("@page", SqlDbType.NVarChar, page, 100));
                        cmd.Parameters.Add(P("@id", SqlDbType.Int, tabId));
                        cmd.ExecuteNonQuery();
                    }
                tx.Commit();
            }
            // Field TabKey values changed, so the cached field list must be reloaded.
            InvalidateCache();
        }

        /// <summary>
        /// Uses the same numbering as SaveFieldOrder, position plus one, applied to tabs in one
        /// transaction.
        /// </summary>
        public static void SaveTabOrder(IList<int> tabIds)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                for (int i = 0; i < tabIds.Count; i++)
                    using (SqlCommand cmd = new SqlCommand(
                        "UPDATE [dbo].[TblProductCustomTab] SET [SortOrder] = @sort WHERE [TabID] = @id", con, tx))
                    {
                        cmd.Parameters.Add("@sort", SqlDbType.Int).Value = i + 1;
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = tabIds[i];
                        cmd.ExecuteNonQuery();
                    }
                tx.Commit();
            }
        }

        /// <summary>
        /// Layout profile for the current program: "service" when Program.int_Program_Type is 3 or
        /// 4, "product" for any other value. The two profiles' layouts are stored apart.
        /// </summary>
        public static string Profile
        {
            get { return (Program.int_Program_Type == 3 || Program.int_Program_Type == 4) ? "service" : "product"; }
        }

        /// <summary>
        /// Returns the saved layout items of one profile, keyed by ItemKey. The primary key on
        /// Profile and ItemKey keeps keys unique within a profile. NULL container or bounds come
        /// back as empty strings, and an unknown profile gives an empty map.
        /// </summary>
        public static Dictionary<string, ProductLayoutItem> Layout(string profile)
        {
            Dictionary<string, ProductLayoutItem> map = new Dictionary<string, ProductLayoutItem>();
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(
                "SELECT [ItemKey], [ContainerName], [Bounds], [Hidden], [Disabled] " +
                "FROM [dbo].[TblProductFormLayout] WHERE [Profile] = @profile", con))
            {
                cmd.Parameters.Add(P("@profile", SqlDbType.NVarChar, profile, 20));
                using (SqlDataReader rd = cmd.ExecuteReader())
                    while (rd.Read())
                    {
                        ProductLayoutItem it = new ProductLayoutItem();
                        it.ItemKey = Str(rd, 0);
                        it.ContainerName = Str(rd, 1);
                        it.Bounds = Str(rd, 2);
                        it.Hidden = rd.GetBoolean(3);
                        it.Disabled = rd.GetBoolean(4);
                        map[it.ItemKey] = it;
                    }
            }
            return map;
        }

        /// <summary>
        /// Replaces the whole layout of a profile in one transaction: it deletes the profile's
        /// rows, then inserts every item. Empty container or bounds are stored as NULL, the reverse
        /// of what Layout reads back. Two items with the same ItemKey break the primary key; the
        /// exception skips Commit, so the delete is rolled back with the rest.
        /// </summary>
        public static void SaveLayout(string profile, IEnumerable<ProductLayoutItem> items)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                using (SqlCommand del = new SqlCommand(
                    "DELETE FROM [dbo].[TblProductFormLayout] WHERE [Profile] = @profile", con, tx))
                {
                    del.Parameters.Add(P("@profile", SqlDbType.NVarChar, profile, 20));
                    del.ExecuteNonQuery();
                }
                foreach (ProductLayoutItem it in items)
                {
                    using (SqlCommand ins = new SqlCommand(
                        "INSERT INTO [dbo].[TblProductFormLayout] " +
                        "([Profile], [ItemKey], [ContainerName], [Bounds], [Hidden], [Disabled]) " +
                        "VALUES (@profile, @key, @container, @bounds, @hidden, @disabled)", con, tx))
                    {
                        ins.Parameters.Add(P("@profile", SqlDbType.NVarChar, profile, 20));
                        ins.Parameters.Add(P("@key", SqlDbType.NVarChar, it.ItemKey, 100));
                        ins.Parameters.Add(P("@container", SqlDbType.NVarChar, string.IsNullOrEmpty(it.ContainerName) ? null : it.ContainerName, 100));
                        ins.Parameters.Add(P("@bounds", SqlDbType.NVarChar, string.IsNullOrEmpty(it.Bounds) ? null : it.Bounds, 1000));
                        ins.Parameters.Add(P("@hidden", SqlDbType.Bit, it.Hidden));
                        ins.Parameters.Add(P("@disabled", SqlDbType.Bit, it.Disabled));
                        ins.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
        }

        /// <summary>
        /// Deletes every layout row of the profile, so a later Layout call returns an empty map.
        /// </summary>
        public static void ResetLayout(string profile)
        {
            Execute("DELETE FROM [dbo].[TblProductFormLayout] WHERE [Profile] = @profile",
                P("@profile", SqlDbType.NVarChar, profile, 20));
        }

        /// <summary>
        /// Single-product form of the batch lookup; a product with no stored values gets a new
        /// empty map instead of a missing key.
        /// </summary>
        public static Dictionary<int, string> Values(long productId)
        {
            Dictionary<long, Dictionary<int, string>> all = Values(new[] { productId });
            Dictionary<int, string> map;
            return all.TryGetValue(productId, out map) ? map : new Dictionary<int, string>();
        }

        /// <summary>
        /// Loads values for many products, keyed by product ID and then field ID. Duplicate IDs are
        /// removed, and an empty input returns without opening a connection. Products with no
        /// stored values are absent from the result.
        /// </summary>
        public static Dictionary<long, Dictionary<int, string>> Values(IEnumerable<long> productIds)
        {
            Dictionary<long, Dictionary<int, string>> result = new Dictionary<long, Dictionary<int, string>>();
            List<long> ids = productIds.Distinct().ToList();
            if (ids.Count == 0) return result;

            using (SqlConnection con = Open())
            {
                // IDs are sent in batches of 1000 per IN list, so 2500 IDs make three queries of
                // 1000, 1000 and 500. The list is built from long values formatted with the
                // invariant culture, so it holds only digits, minus signs and commas.
                for (int i = 0; i < ids.Count; i += 1000)
                {
                    List<long> part = ids.Skip(i).Take(1000).ToList();
                    string inList = string.Join(",", part.Select(id => id.ToString(CultureInfo.InvariantCulture)));
                    using (SqlCommand cmd = new SqlCommand(
                        "SELECT [ProductID], [FieldID], [FieldValue] FROM [dbo].[TblProductCustomValue] " +
                        "WHERE [ProductID] IN (" + inList + ")", con))
                    using (SqlDataReader rd = cmd.ExecuteReader())
                        while (rd.Read())
                        {
                            long pid = rd.GetInt64(0);
                            Dictionary<int, string> map;
                            if (!result.TryGetValue(pid, out map))
                                result[pid] = map = new Dictionary<int, string>();
                            // Maps field ID to stored text; NULL values become empty strings.
                            map[rd.GetInt32(1)] = Str(rd, 2);
                        }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the whole value table into the same product, field and text shape that Values
        /// returns.
        /// </summary>
        public static Dictionary<long, Dictionary<int, string>> AllValues()
        {
            Dictionary<long, Dictionary<int, string>> result = new Dictionary<long, Dictionary<int, string>>();
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(
                "SELECT [ProductID], [FieldID], [FieldValue] FROM [dbo].[TblProductCustomValue]", con))
            using (SqlDataReader rd = cmd.ExecuteReader())
                while (rd.Read())
                {
                    long pid = rd.GetInt64(0);
                    Dictionary<int, string> map;
                    if (!result.TryGetValue(pid, out map)) result[pid] = map = new Dictionary<int, string>();
                    map[rd.GetInt32(1)] = Str(rd, 2);
                }
            return result;
        }

        /// <summary>
        /// Writes the given field values for one product in a single transaction; fields missing
        /// from the dictionary are left as they are.
        /// </summary>
        public static void SaveValues(long productId, IDictionary<int, string> values)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                foreach (KeyValuePair<int, string> kv in values)
                {
                    // Values are trimmed and cut to MaxValueLength. An empty result deletes the
                    // row instead of storing an empty string, so clearing a value removes its row.
                    string text = (kv.Value ?? "").Trim();
                    if (text.Length > MaxValueLength) text = text.Substring(0, MaxValueLength);
                    // Non-empty text is saved by updating first and inserting only when no row
                    // matched, which handles both new and existing pairs in one round trip.
                    string sql = text.Length == 0
                        ? "DELETE FROM [dbo].[TblProductCustomValue] WHERE [ProductID] = @pid AND [FieldID] = @fid"
                        : "UPDATE [dbo].[TblProductCustomValue] SET [FieldValue] = @value " +
                          "WHERE [ProductID] = @pid AND [FieldID] = @fid; " +
                          "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[TblProductCustomValue] ([ProductID], [FieldID], [FieldValue]) " +
                          "VALUES (@pid, @fid, @value)";
                    using (SqlCommand cmd = new SqlCommand(sql, con, tx))
                    {
                        cmd.Parameters.Add("@pid", SqlDbType.BigInt).Value = productId;
                        cmd.Parameters.Add("@fid", SqlDbType.Int).Value = kv.Key;
                        cmd.Parameters.Add(P("@value", SqlDbType.NVarChar, text, MaxValueLength));
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
            Announce();
        }

        /// <summary>
        /// Turns one stored value into display text by field type. An empty value shows as empty,
        /// and YesNo shows the first literal for "1" and the second for anything else. Numbers are
        /// reformatted with the invariant culture: Amount 1250.5 shows as "1,250.5" and Number
        /// 3.14159 as "3.1416". Text that does not parse as a number is shown unchanged.
        /// </summary>
        public static string Display(ProductCustomField field, string stored)
        {
            if (string.IsNullOrEmpty(stored)) return "";
            switch (field.FieldType)
            {
                case ProductFieldType.YesNo:
                    return stored == "1" ? "بله" : "خیر";
                case ProductFieldType.Amount:
                    decimal amount;
                    return TryNumber(stored, out amount)
                        ? amount.ToString("#,0.##", CultureInfo.InvariantCulture) : stored;
                case ProductFieldType.Number:
                    decimal number;
                    return TryNumber(stored, out number)
                        ? number.ToString("0.####", CultureInfo.InvariantCulture) : stored;
                default:
                    return stored;
            }
        }

        /// <summary>
        /// Removes carriage returns, splits on line feeds and trims each entry. Inner empty entries
        /// are kept so positions stay stable: "a\n\nb" gives ["a", "", "b"].
        /// </summary>
        public static List<string> SplitValues(string stored)
        {
            if (string.IsNullOrEmpty(stored)) return new List<string>();
            return stored.Replace("\r", "").Split('\n').Select(v => v.Trim()).ToList();
        }

        /// <summary>
        /// Reverses SplitValues. Each entry loses its carriage returns, has line feeds replaced by
        /// spaces and is trimmed, so one entry can never become two. Trailing empty entries are
        /// dropped and inner ones kept, so ["a", "", "b", ""] becomes "a\n\nb".
        /// </summary>
        public static string JoinValues(IEnumerable<string> values)
        {
            List<string> parts = values.Select(v => (v ?? "").Replace("\r", "").Replace('\n'.ToString(), " ").Trim()).ToList();
            while (parts.Count > 0 && parts[parts.Count - 1].Length == 0) parts.RemoveAt(parts.Count - 1);
            return string.Join('\n'.ToString(), parts);
        }

        /// <summary>
        /// Counts non-empty entries: "a\n\nb" gives 2, and an empty string gives 0.
        /// </summary>
        public static int FilledCount(string stored)
        {
            return SplitValues(stored).Count(v => v.Length > 0);
        }

        /// <summary>
        /// Default value to store for a new entry: the trimmed DefaultValue. A Date field whose
        /// default is the non-Latin keyword, or "today" in any letter case, gets today's date as
        /// text from clsDateInput instead.
        /// </summary>
        public static string DefaultStored(ProductCustomField field)
        {
            string d = (field.DefaultValue ?? "").Trim();
            if (field.FieldType == ProductFieldType.Date && (d == "امروز" || d.ToLower() == "today"))
                return clsDateInput.ToText(clsDateInput.Today);
            return d;
        }

        /// <summary>
        /// A value without a line feed goes straight to Display. Multi-valued text shows its
        /// non-empty entries, each formatted by Display and joined by an Arabic comma and a space.
        /// </summary>
        public static string DisplayValues(ProductCustomField field, string stored)
        {
            if (string.IsNullOrEmpty(stored) || stored.IndexOf('\n') < 0)
                return Display(field, stored);
            return string.Join("، ", SplitValues(stored).Where(v => v.Length > 0)
                .Select(v => Display(field, v)));
        }

        /// <summary>
        /// Converts user input to its stored form. YesNo accepts either literal or "1" and "0" and
        /// stores "1" or "0"; other input becomes empty, which SaveValues turns into a deleted row.
        /// Numbers are stored as invariant decimal text, so "1,250.50" is stored as "1250.50".
        /// Dates are normalized to year/month/day, and input that does not parse as a number or
        /// date is stored as typed.
        /// </summary>
        public static string ToStored(ProductCustomField field, string text)
        {
            text = (text ?? "").Trim();
            if (text.Length == 0) return "";
            switch (field.FieldType)
            {
                case ProductFieldType.YesNo:
                    if (text == "بله" || text == "1") return "1";
                    if (text == "خیر" || text == "0") return "0";
                    return "";
                case ProductFieldType.Number:
                case ProductFieldType.Amount:
                    decimal value;
                    return TryNumber(text, out value)
                        ? value.ToString(CultureInfo.InvariantCulture) : text;
                case ProductFieldType.Date:
                    return NormalizeDate(text) ?? text;
                default:
                    return text;
            }
        }

        /// <summary>
        /// Normalizes digits first, then removes the ASCII comma, the Arabic comma and the Arabic
        /// thousands separator before parsing with the invariant culture, so "1,250" and "1٬250"
        /// both parse as 1250. NumberStyles.Number still allows a leading sign, a decimal point and
        /// surrounding spaces.
        /// </summary>
        public static bool TryNumber(string text, out decimal value)
        {
            text = NormalizeDigits(text ?? "").Replace(",", "").Replace("،", "").Replace("٬", "").Trim();
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Maps Extended Arabic-Indic digits (U+06F0 to U+06F9) and Arabic-Indic digits (U+0660 to
        /// U+0669) to ASCII 0 to 9 by their offset from the first digit of each range. The Arabic
        /// decimal separator U+066B becomes a period, and every other character is copied. Null
        /// gives an empty string.
        /// </summary>
        public static string NormalizeDigits(string text)
        {
            if (string.IsNullOrEmpty(text)) return text ?? "";
            var sb = new System.Text.StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c >= '\u06F0' && c <= '\u06F9') sb.Append((char)('0' + (c - '\u06F0')));
                else if (c >= '\u0660' && c <= '\u0669') sb.Append((char)('0' + (c - '\u0660')));
                else if (c == '\u066B') sb.Append('.');
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Accepts year, month and day separated by slashes, hyphens or periods after digit
        /// normalization. It returns null unless there are exactly three numeric parts; "3-7-5"
        /// becomes "1403/07/05".
        /// </summary>
        public static string NormalizeDate(string text)
        {
            text = NormalizeDigits(text ?? "").Trim().Replace("-", "/").Replace(".", "/");
            string[] parts = text.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            int y, m, d;
            if (parts.Length != 3 || !int.TryParse(parts[0], out y) || !int.TryParse(parts[1], out m) || !int.TryParse(parts[2], out d))
                return null;
            // Two-digit years are treated as offsets from 1400, so 3 becomes 1403.
            if (y < 100) y += 1400;
            // Years must lie from 1200 to 1600. Months 1 to 6 allow up to 31 days and months 7 to
            // 12 up to 30, so 1403/07/31 returns null.
            if (y < 1200 || y > 1600 || m < 1 || m > 12 || d < 1 || d > (m <= 6 ? 31 : 30)) return null;
            return y.ToString("0000") + "/" + m.ToString("00") + "/" + d.ToString("00");
        }

        /// <summary>
        /// Uses the shared data context from clsPublic.
        /// </summary>
        public static void FillPrintRows(List<InvoiceFactorDetailsForPrint> rows)
        {
            FillPrintRows(clsPublic.BellaVanRepositorydbmlDataContextInstance, rows);
        }

        /// <summary>
        /// Fills the custom-field print columns of the invoice rows in place. Fields, product
        /// values, line values and invoice values are each loaded once for all rows, and every row
        /// is then filled from those maps. Any exception is logged, and the rows keep whatever was
        /// set before it.
        /// </summary>
        public static void FillPrintRows(BellaVanRepositorydbmlDataContext db, List<InvoiceFactorDetailsForPrint> rows)
        {
            if (rows == null || rows.Count == 0) return;
            try
            {
                // Only active fields that pass ShowInPrint are printed; with none, the rows are
                // left untouched.
                List<ProductCustomField> fields = ActiveFields().Where(f => f.ShowInPrint).ToList();
                if (fields.Count == 0) return;

                Dictionary<long, Dictionary<int, string>> values =
                    Values(rows.Select(r => r.ProductID));
                var rowValues = clsInvoiceCustomValues.Load(db, rows.Select(r => r.InvoiceDetailsID));
                // Invoice-level values are loaded only when some printed field is invoice-level,
                // so the extra query is skipped otherwise.
                Dictionary<long, Dictionary<int, string>> invoiceValues = fields.Any(f => f.IsInvoiceLevelField)
                    ? clsInvoiceCustomValues.LoadInvoices(db, rows.Select(r => r.InvoiceID))
                    : new Dictionary<long, Dictionary<int, string>>();

                foreach (InvoiceFactorDetailsForPrint row in rows)
                {
                    Dictionary<int, string> map;
                    if (!values.TryGetValue(row.ProductID, out map)) map = new Dictionary<int, string>();
                    Dictionary<int, string> rowMap;
                    if (!rowValues.TryGetValue(row.InvoiceDetailsID, out rowMap)) rowMap = new Dictionary<int, string>();
                    Dictionary<int, string> invMap;
                    if (!invoiceValues.TryGetValue(row.InvoiceID, out invMap)) invMap = new Dictionary<int, string>();

                    var extraParts = new List<string>();
                    var headerParts = new List<string>();
                    var footerParts = new List<string>();
                    foreach (ProductCustomField f in fields)
                    {
                        string stored;
                        // Invoice-level fields take their value only from the invoice. Other
                        // fields use the value entered on the invoice line when ShowInInvoice is
                        // set and the line has one, and fall back to the product's own value
                        // otherwise. A field with neither is skipped.
                        if (f.IsInvoiceLevelField)
                        {
                            if (!invMap.TryGetValue(f.FieldID, out stored)) continue;
                        }
                        else if (!(f.ShowInInvoice && rowMap.TryGetValue(f.FieldID, out stored))
                            && !map.TryGetValue(f.FieldID, out stored)) continue;
                        if (string.IsNullOrEmpty(stored)) continue;
                        string display = DisplayValues(f, stored);
                        // A positive PrintSlot also copies the text into that numbered slot of the
                        // row, apart from the caption lists below.
                        if (f.PrintSlot > 0) row.SetProductField(f.PrintSlot, display);
                        // Invoice-level fields go to the header list when their place is Header
                        // and to the footer list otherwise. Row-level fields reach the extra list
                        // only when ShowInInvoice is set. Entries read "Caption: value", and each
                        // list is joined with " | ".
                        if (f.IsInvoiceLevelField)
                            (f.InvoicePlace == InvoiceFieldPlace.Header ? headerParts : footerParts)
                                .Add(f.Caption + ": " + display);
                        else if (f.ShowInInvoice)
                            extraParts.Add(f.Caption + ": " + display);
                    }
                    row.ProductExtraFields = string.Join(" | ", extraParts);
                    row.InvoiceHeaderFields = string.Join(" | ", headerParts);
                    row.InvoiceFooterFields = string.Join(" | ", footerParts);
                    // Puts header and footer text on separate lines and leaves out an empty side,
                    // so no blank line appears.
                    row.InvoiceCustomFields = string.Join("\n", new[] { row.InvoiceHeaderFields, row.InvoiceFooterFields }
                        .Where(s => s.Length > 0));
                }
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "فیلدهای سفارشی در چاپ فاکتور");
            }
        }

        /// <summary>
        /// Recreates the pivot view with one row per product whose Recycle is 1 and one text column
        /// per active field. Each field's value comes through MAX(CASE ...) over a LEFT JOIN, so
        /// products without values still appear, with NULLs. Calls AllFields, so the field cache is
        /// refreshed too.
        /// </summary>
        public static void RebuildView()
        {
            List<ProductCustomField> fields = AllFields().Where(f => f.IsActive).ToList();
            StringBuilder sql = new StringBuilder();
            sql.Append("CREATE VIEW [dbo].[" + ViewName + "] AS SELECT p.[ProductID], p.[ProductCod], p.[ProductName], p.[ProductSerial], p.[ProductBarcod], p.[ParentID]");
            HashSet<string> columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "ProductID", "ProductCod", "ProductName", "ProductSerial", "ProductBarcod", "ParentID" };
            foreach (ProductCustomField f in fields)
            {
                // Column names come from captions with "]" removed so the bracketed name cannot
                // end early. An empty caption becomes "Field" plus the ID, such as "Field12".
                string name = (f.Caption ?? "").Replace("]", "").Trim();
                if (name.Length == 0) name = "Field" + f.FieldID;
                string unique = name;
                // Names are made unique ignoring case, including against the six product columns.
                // Two fields captioned "Color" give "Color" and "Color 2", and a field captioned
                // "productname" gives "productname 2".
                for (int i = 2; columns.Contains(unique); i++) unique = name + " " + i;
                columns.Add(unique);
                // FieldID is an int, so the number joined into the CASE is digits only.
                sql.Append(", MAX(CASE WHEN v.[FieldID] = " + f.FieldID + " THEN v.[FieldValue] END) AS [" + unique + "]");
            }
            sql.Append(" FROM [dbo].[TblProduct] p LEFT JOIN [dbo].[TblProductCustomValue] v ON v.[ProductID] = p.[ProductID]");
            sql.Append(" WHERE p.[Recycle] = 1");
            sql.Append(" GROUP BY p.[ProductID], p.[ProductCod], p.[ProductName], p.[ProductSerial], p.[ProductBarcod], p.[ParentID]");

            using (SqlConnection con = Open())
            {
                // CREATE VIEW cannot replace an existing view, so the old one is dropped first.
                // The two statements run separately without a transaction, so a failing CREATE
                // leaves no view until the next rebuild.
                using (SqlCommand drop = new SqlCommand("IF OBJECT_ID(N'[dbo].[" + ViewName + "]', N'V') IS NOT NULL DROP VIEW [dbo].[" + ViewName + "]", con))
                    drop.ExecuteNonQuery();
                using (SqlCommand create = new SqlCommand(sql.ToString(), con))
                    create.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Wraps RebuildView for the save paths: a failed rebuild is logged and neither undoes nor
        /// fails the field change that triggered it.
        /// </summary>
        private static void RebuildViewSafe()
        {
            try { RebuildView(); }
            catch (Exception ex) { clsErrorLog.Write(ex, "ساخت نمای فیلدهای سفارشی کالا"); }
        }

        /// <summary>
        /// Lists report IDs and names ordered by name, without loading the definitions.
        /// </summary>
        public static List<KeyValuePair<int, string>> Reports()
        {
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand("SELECT [ReportID], [ReportName] FROM [dbo].[TblCustomReport] ORDER BY [ReportName]", con))
            using (SqlDataReader rd = cmd.ExecuteReader())
                while (rd.Read()) list.Add(new KeyValuePair<int, string>(rd.GetInt32(0), Str(rd, 1)));
            return list;
        }

        /// <summary>
        /// Returns the stored definition text, or an empty string when the ID does not exist.
        /// </summary>
        public static string ReportDefinition(int reportId)
        {
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand("SELECT [Definition] FROM [dbo].[TblCustomReport] WHERE [ReportID] = @id", con))
            {
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = reportId;
                object v = cmd.ExecuteScalar();
                return v == null || v == DBNull.Value ? "" : (string)v;
            }
        }

        /// <summary>
        /// Saves by name: it updates the definition and UpdatedAt of the row with that name,
        /// inserts a row when none matched, and returns the row's ID. The name is trimmed first, so
        /// it must not be null, and " Sales " overwrites "Sales".
        /// </summary>
        public static int SaveReport(string name, string definition)
        {
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand(
                "UPDATE [dbo].[TblCustomReport] SET [Definition] = @def, [UpdatedAt] = GETDATE() WHERE [ReportName] = @name; " +
                "IF @@ROWCOUNT = 0 INSERT INTO [dbo].[TblCustomReport] ([ReportName], [Definition]) VALUES (@name, @def); " +
                "SELECT [ReportID] FROM [dbo].[TblCustomReport] WHERE [ReportName] = @name", con))
            {
                cmd.Parameters.Add(P("@name", SqlDbType.NVarChar, name.Trim(), 150));
                cmd.Parameters.Add(P("@def", SqlDbType.NVarChar, definition, -1));
                return (int)cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Passes the report row to clsRecycleBin.ArchiveForDelete inside the same transaction
        /// before deleting it, so the archive and the delete commit together or not at all.
        /// </summary>
        public static void DeleteReport(int reportId)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                clsRecycleBin.ArchiveForDelete(con, tx, "dbo.TblCustomReport", "گزارش سفارشی",
                    "[ReportID] = @id", new[] { P("@id", SqlDbType.Int, reportId, 0) }, true);
                using (SqlCommand cmd = new SqlCommand("DELETE FROM [dbo].[TblCustomReport] WHERE [ReportID] = @id", con, tx))
                {
                    cmd.Parameters.Add(P("@id", SqlDbType.Int, reportId, 0));
                    cmd.ExecuteNonQuery();
                }
                tx.Commit();
            }
        }
    }
}
