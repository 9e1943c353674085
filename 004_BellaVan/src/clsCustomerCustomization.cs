/*
 * Keeps customer custom fields in SQL Server, reusing the product field, tab and layout classes:
 * field definitions, tabs, one value per customer and field, and a form layout for each program
 * profile. Every public method opens its own connection through Open. Open creates any missing
 * tables once per connection string before the query runs. AllFields also fills an in-memory field
 * cache, and ActiveFields reads from it. Each change to field definitions clears that cache and
 * regenerates the report-builder view, which turns the values into one column per active field.
 * Deleting a tab moves its fields back to the main page, and deleting a field removes its values
 * and layout row in the same transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace BellaVan
{
    /// <summary>
    /// فیلدهای سفارشی اشخاص، تب‌ها، مقدارها و چیدمان فرم.
    /// </summary>
    public static class clsCustomerCustomization
    {
        /// <summary>
        /// This is the view that RebuildView drops and recreates, one row per non-recycled
        /// customer.
        /// </summary>
        public const string ViewName = "vwCustomerCustomFields";

        private static readonly object ensureLock = new object();
        /// <summary>
        /// ensuredFor remembers the connection string whose tables were last checked. Switching
        /// databases makes EnsureTables run again.
        /// </summary>
        private static string ensuredFor;
        /// <summary>
        /// cachedFields is filled by AllFields. cachedFieldsFor records which connection string it
        /// came from, so ActiveFields never serves fields from another database.
        /// </summary>
        private static List<ProductCustomField> cachedFields;
        private static string cachedFieldsFor;

        /// <summary>
        /// Returns an open connection that the caller must dispose. EnsureTables runs on every call
        /// but returns at once after the first success for the current connection string.
        /// </summary>
        private static SqlConnection Open()
        {
            SqlConnection con = new SqlConnection(clsPublic.strConnectionString);
            con.Open();
            EnsureTables(con);
            return con;
        }

        private static void EnsureTables(SqlConnection con)
        {
            // The lock keeps two first callers from running the DDL at the same time. Each
            // statement is guarded by OBJECT_ID, so running it again creates nothing new.
            lock (ensureLock)
            {
                if (ensuredFor == clsPublic.strConnectionString) return;

                string[] ddl = new[]
                {
                    "IF OBJECT_ID(N'[dbo].[TblCustomerCustomTab]', N'U') IS NULL CREATE TABLE [dbo].[TblCustomerCustomTab] ( [TabID] INT IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblCustomerCustomTab] PRIMARY KEY, [Caption] NVARCHAR(100) NOT NULL, [SortOrder] INT NOT NULL CONSTRAINT [DF_TblCustomerCustomTab_SortOrder] DEFAULT (0))",
                    "IF OBJECT_ID(N'[dbo].[TblCustomerCustomField]', N'U') IS NULL CREATE TABLE [dbo].[TblCustomerCustomField] ( [FieldID] INT IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblCustomerCustomField] PRIMARY KEY, [Caption] NVARCHAR(100) NOT NULL, [FieldType] TINYINT NOT NULL CONSTRAINT [DF_TblCustomerCustomField_FieldType] DEFAULT (0), [ListItems] NVARCHAR(MAX) NULL, [TabKey] NVARCHAR(100) NULL, [Required] BIT NOT NULL CONSTRAINT [DF_TblCustomerCustomField_Required] DEFAULT (0), [IsActive] BIT NOT NULL CONSTRAINT [DF_TblCustomerCustomField_IsActive] DEFAULT (1), [DefaultValue] NVARCHAR(2000) NULL, [SortOrder] INT NOT NULL CONSTRAINT [DF_TblCustomerCustomField_SortOrder] DEFAULT (0))",
                    "IF OBJECT_ID(N'[dbo].[TblCustomerCustomValue]', N'U') IS NULL CREATE TABLE [dbo].[TblCustomerCustomValue] ( [CustomerID] BIGINT NOT NULL, [FieldID] INT NOT NULL, [FieldValue] NVARCHAR(2000) NULL, CONSTRAINT [PK_TblCustomerCustomValue] PRIMARY KEY ([CustomerID], [FieldID]))",
                    "IF OBJECT_ID(N'[dbo].[TblCustomerFormLayout]', N'U') IS NULL CREATE TABLE [dbo].[TblCustomerFormLayout] ( [Profile] NVARCHAR(20) NOT NULL, [ItemKey] NVARCHAR(100) NOT NULL, [ContainerName] NVARCHAR(100) NULL, [Bounds] NVARCHAR(1000) NULL, [Hidden] BIT NOT NULL CONSTRAINT [DF_TblCustomerFormLayout_Hidden] DEFAULT (0), [Disabled] BIT NOT NULL CONSTRAINT [DF_TblCustomerFormLayout_Disabled] DEFAULT (0), CONSTRAINT [PK_TblCustomerFormLayout] PRIMARY KEY ([Profile], [ItemKey]))"
                };
                try
                {
                    foreach (var sql in ddl)
                    {
                        using (SqlCommand cmd = new SqlCommand(sql, con))
                            cmd.ExecuteNonQuery();
                    }
                }
                catch (SqlException)
                {
                    // کاربر با دسترسی DDL قطع باشد ولی جدول‌ها ساخته‌شده باشند.
                    using (SqlCommand cmd = new SqlCommand("SELECT CASE WHEN OBJECT_ID(N'[dbo].[TblCustomerFormLayout]', N'U') IS NULL THEN 0 ELSE 1 END", con))
                    {
                        // Only the last table in the list is checked after a failed DDL run. If it
                        // exists, the failure is swallowed and the schema counts as ready. If it
                        // is missing, the original SqlException is rethrown.
                        if (Convert.ToInt32(cmd.ExecuteScalar()) == 0) throw;
                    }
                }
                // This is reached only after success or a tolerated failure. After a rethrow, the
                // next Open tries the DDL again.
                ensuredFor = clsPublic.strConnectionString;
            }
        }

        private static SqlParameter P(string name, SqlDbType type, object value, int size = 0)
        {
            // A size of 0 leaves the parameter unsized. A size of -1, as used for @list, maps to
            // NVARCHAR(MAX). A null value is sent as DBNull.
            SqlParameter p = size > 0 ? new SqlParameter(name, type, size) : new SqlParameter(name, type);
            p.Value = value ?? (object)DBNull.Value;
            return p;
        }

        private static string Str(SqlDataReader rd, int i)
        {
            // SQL NULL reads back as an empty string, so callers never see null text from these
            // columns.
            return rd.IsDBNull(i) ? "" : rd.GetString(i);
        }

        //---------------------------------------------------------------
        // تعریف فیلدها
        //---------------------------------------------------------------

        const string FieldCols = "[FieldID], [Caption], [FieldType], [ListItems], [TabKey], [Required], [IsActive], "
            + "[DefaultValue], [SortOrder]";

        static ProductCustomField ReadField(SqlDataReader rd)
        {
            // The ordinals must follow the column order of FieldCols. FieldType is a TINYINT, so
            // it is read as a byte. Invoice and print properties are not stored in this table, so
            // they keep the ProductCustomField constructor defaults.
            return new ProductCustomField
            {
                FieldID = rd.GetInt32(0),
                Caption = Str(rd, 1),
                FieldType = (ProductFieldType)rd.GetByte(2),
                ListItems = Str(rd, 3),
                TabKey = Str(rd, 4),
                Required = rd.GetBoolean(5),
                IsActive = rd.GetBoolean(6),
                DefaultValue = Str(rd, 7),
                SortOrder = rd.GetInt32(8),
            };
        }

        /// <summary>
        /// Rows come back sorted by SortOrder, with FieldID breaking ties. As a side effect, this
        /// call replaces the cache.
        /// </summary>
        public static List<ProductCustomField> AllFields()
        {
            var list = new List<ProductCustomField>();
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand("SELECT " + FieldCols + " FROM [dbo].[TblCustomerCustomField] ORDER BY [SortOrder], [FieldID]", con))
            using (SqlDataReader rd = cmd.ExecuteReader())
            {
                while (rd.Read()) list.Add(ReadField(rd));
            }
            cachedFields = list;
            cachedFieldsFor = clsPublic.strConnectionString;
            return list;
        }

        public static List<ProductCustomField> ActiveFields()
        {
            // The cache is used only if it was loaded for the current connection string. Otherwise
            // the list is reloaded from the database. The returned list is new, but the field
            // objects in it are the cached ones.
            return (cachedFields != null && cachedFieldsFor == clsPublic.strConnectionString ? cachedFields : AllFields())
                .Where(f => f.IsActive).ToList();
        }

        public static void InvalidateCache() { cachedFields = null; }

        /// <summary>
        /// This SET clause uses the same parameter names that AddFieldParameters adds, so the two
        /// must change together.
        /// </summary>
        const string FieldUpsert = "[Caption] = @caption, [FieldType] = @type, [ListItems] = @list, [TabKey] = @tab, [Required] = @req, [IsActive] = @active, [DefaultValue] = @default, [SortOrder] = @sort";

        public static void SaveField(ProductCustomField field)
        {
            // The caption is trimmed and cut to 100 characters to fit NVARCHAR(100). The passed
            // object is changed in place.
            field.Caption = (field.Caption ?? "").Trim();
            if (field.Caption.Length > 100) field.Caption = field.Caption.Substring(0, 100);

            using (SqlConnection con = Open())
            {
                // A FieldID of 0 marks a new field to insert. Any other value updates the row with
                // that id.
                if (field.FieldID == 0)
                {
                    if (field.SortOrder == 0)
                    {
                        // A new field with no SortOrder goes last. With existing orders 1, 2 and 5
                        // it gets 6, and in an empty table it gets 1.
                        using (SqlCommand m = new SqlCommand("SELECT ISNULL(MAX([SortOrder]), 0) + 1 FROM [dbo].[TblCustomerCustomField]", con))
                            field.SortOrder = Convert.ToInt32(m.ExecuteScalar());
                    }
                    using (SqlCommand cmd = new SqlCommand("INSERT INTO [dbo].[TblCustomerCustomField] ([Caption], [FieldType], [ListItems], [TabKey], [Required], [IsActive], [DefaultValue], [SortOrder]) VALUES (@caption, @type, @list, @tab, @req, @active, @default, @sort); SELECT CAST(SCOPE_IDENTITY() AS INT)", con))
                    {
                        AddFieldParameters(cmd, field);
                        // SCOPE_IDENTITY returns the id created by this INSERT, and it is written
                        // back to the caller's object.
                        field.FieldID = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }
                else
                {
                    using (SqlCommand cmd = new SqlCommand("UPDATE [dbo].[TblCustomerCustomField] SET " + FieldUpsert + " WHERE [FieldID] = @id", con))
                    {
                        AddFieldParameters(cmd, field);
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = field.FieldID;
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            // The cache is cleared before the view is rebuilt, so RebuildView reads fresh
            // definitions. A failed rebuild is logged, and the saved field remains.
            InvalidateCache();
            RebuildViewSafe();
        }

        static void AddFieldParameters(SqlCommand cmd, ProductCustomField field)
        {
            cmd.Parameters.Add(P("@caption", SqlDbType.NVarChar, field.Caption, 100));
            cmd.Parameters.Add(P("@type", SqlDbType.TinyInt, (byte)field.FieldType));
            // Null text is stored as an empty string, not NULL. Size -1 leaves the list text
            // unbounded.
            cmd.Parameters.Add(P("@list", SqlDbType.NVarChar, field.ListItems ?? "", -1));
            cmd.Parameters.Add(P("@tab", SqlDbType.NVarChar, field.TabKey ?? "", 100));
            cmd.Parameters.Add(P("@req", SqlDbType.Bit, field.Required));
            cmd.Parameters.Add(P("@active", SqlDbType.Bit, field.IsActive));
            cmd.Parameters.Add(P("@default", SqlDbType.NVarChar, field.DefaultValue ?? "", 2000));
            cmd.Parameters.Add(P("@sort", SqlDbType.Int, field.SortOrder));
        }

        public static void DeleteField(int fieldId)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                // All three deletes share one transaction, so values, the layout entry and the
                // definition go together or not at all. The layout key is built the same way as
                // ItemKey, for example "cf:7".
                string[] sqls = new[]
                {
                    "DELETE FROM [dbo].[TblCustomerCustomValue] WHERE [FieldID] = @id",
                    "DELETE FROM [dbo].[TblCustomerFormLayout] WHERE [ItemKey] = N'cf:' + CAST(@id AS NVARCHAR(20))",
                    "DELETE FROM [dbo].[TblCustomerCustomField] WHERE [FieldID] = @id"
                };
                foreach (var sql in sqls)
                {
                    using (SqlCommand cmd = new SqlCommand(sql, con, tx))
                    {
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = fieldId;
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
            InvalidateCache();
            RebuildViewSafe();
        }

        /// <summary>تعداد سطرهای دارای مقدار یک فیلد، برای هشدار پیش از حذفِ آن.</summary>
        public static int ValueCount(int fieldId)
        {
            // Rows whose value is NULL or empty are not counted. The result is the number of
            // customers holding a real value for this field.
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM [dbo].[TblCustomerCustomValue] WHERE [FieldID] = @id AND ISNULL([FieldValue], N'') <> N''", con))
            {
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = fieldId;
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        public static void SaveFieldOrder(IList<int> fieldIds)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                // The list position becomes the SortOrder, starting at 1. For example, [9, 4]
                // gives field 9 order 1 and field 4 order 2. Ids not in the list keep their old
                // order, and the whole list commits as one transaction.
                for (int i = 0; i < fieldIds.Count; i++)
                {
                    using (SqlCommand cmd = new SqlCommand("UPDATE [dbo].[TblCustomerCustomField] SET [SortOrder] = @sort WHERE [FieldID] = @id", con, tx))
                    {
                        cmd.Parameters.Add("@sort", SqlDbType.Int).Value = i + 1;
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = fieldIds[i];
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
            InvalidateCache();
            RebuildViewSafe();
        }

        //---------------------------------------------------------------
        // تب‌ها
        //---------------------------------------------------------------

        public static List<ProductCustomTab> Tabs()
        {
            var list = new List<ProductCustomTab>();
            // Tabs are sorted by SortOrder, with TabID breaking ties.
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand("SELECT [TabID], [Caption], [SortOrder] FROM [dbo].[TblCustomerCustomTab] ORDER BY [SortOrder], [TabID]", con))
            using (SqlDataReader rd = cmd.ExecuteReader())
            {
                while (rd.Read())
                    list.Add(new ProductCustomTab { TabID = rd.GetInt32(0), Caption = Str(rd, 1), SortOrder = rd.GetInt32(2) });
            }
            return list;
        }

        public static void SaveTab(ProductCustomTab tab)
        {
            tab.Caption = (tab.Caption ?? "").Trim();
            if (tab.Caption.Length > 100) tab.Caption = tab.Caption.Substring(0, 100);

            using (SqlConnection con = Open())
            {
                // A new tab gets MAX(SortOrder) + 1 inside the INSERT itself. An update writes the
                // caller's SortOrder as given.
                if (tab.TabID == 0)
                {
                    using (SqlCommand cmd = new SqlCommand("INSERT INTO [dbo].[TblCustomerCustomTab] ([Caption], [SortOrder]) VALUES (@caption, (SELECT ISNULL(MAX([SortOrder]), 0) + 1 FROM [dbo].[TblCustomerCustomTab])); SELECT CAST(SCOPE_IDENTITY() AS INT)", con))
                    {
                        cmd.Parameters.Add(P("@caption", SqlDbType.NVarChar, tab.Caption, 100));
                        tab.TabID = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }
                else
                {
                    using (SqlCommand cmd = new SqlCommand("UPDATE [dbo].[TblCustomerCustomTab] SET [Caption] = @caption, [SortOrder] = @sort WHERE [TabID] = @id", con))
                    {
                        cmd.Parameters.Add(P("@caption", SqlDbType.NVarChar, tab.Caption, 100));
                        cmd.Parameters.Add(P("@sort", SqlDbType.Int, tab.SortOrder));
                        cmd.Parameters.Add(P("@id", SqlDbType.Int, tab.TabID));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        public static void DeleteTab(int tabId)
        {
            // The page key is "custTab_" plus the id, so tab 12 gives "custTab_12". This must
            // match the TabKey stored on fields and the ContainerName stored in layouts.
            string tabKey = "custTab_" + tabId;
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                // فیلدهایی که به این تب وصل بودند به تب اصلی برمی‌گردند.
                string[] sqls = new[]
                {
                    "UPDATE [dbo].[TblCustomerCustomField] SET [TabKey] = N'radPageViewPage1' WHERE [TabKey] = @page",
                    "UPDATE [dbo].[TblCustomerFormLayout] SET [ContainerName] = NULL, [Bounds] = NULL WHERE [ContainerName] = @page",
                    "DELETE FROM [dbo].[TblCustomerCustomTab] WHERE [TabID] = @id"
                };
                // Both parameters are added to every statement, and each statement uses the one it
                // needs. Layout items in the removed page lose their container and bounds in the
                // same transaction that deletes the tab.
                foreach (var sql in sqls)
                {
                    using (SqlCommand cmd = new SqlCommand(sql, con, tx))
                    {
                        cmd.Parameters.Add(P("@page", SqlDbType.NVarChar, tabKey, 100));
                        cmd.Parameters.Add(P("@id", SqlDbType.Int, tabId));
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
            InvalidateCache();
        }

        public static void SaveTabOrder(IList<int> tabIds)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                // This uses the same numbering as SaveFieldOrder: position i becomes order i + 1.
                // Tabs not in the list keep their order.
                for (int i = 0; i < tabIds.Count; i++)
                {
                    using (SqlCommand cmd = new SqlCommand("UPDATE [dbo].[TblCustomerCustomTab] SET [SortOrder] = @sort WHERE [TabID] = @id", con, tx))
                    {
                        cmd.Parameters.Add("@sort", SqlDbType.Int).Value = i + 1;
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = tabIds[i];
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
        }

        //---------------------------------------------------------------
        // چیدمان فرم (جداگانه برای هر نوع برنامه)
        //---------------------------------------------------------------

        /// <summary>
        /// هر نوع برنامه چیدمان مستقل خودش را دارد.
        /// </summary>
        public static string Profile
        {
            // The profile is "t" followed by the program type, so type 2 gives "t2". It must fit
            // the NVARCHAR(20) Profile column.
            get { return "t" + Program.int_Program_Type; }
        }

        public static Dictionary<string, ProductLayoutItem> Layout(string profile)
        {
            // The map is keyed by ItemKey. NULL container or bounds come back as empty strings,
            // which SaveLayout turns back into NULL.
            var map = new Dictionary<string, ProductLayoutItem>();
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand("SELECT [ItemKey], [ContainerName], [Bounds], [Hidden], [Disabled] FROM [dbo].[TblCustomerFormLayout] WHERE [Profile] = @profile", con))
            {
                cmd.Parameters.Add(P("@profile", SqlDbType.NVarChar, profile, 20));
                using (SqlDataReader rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        var item = new ProductLayoutItem
                        {
                            ItemKey = Str(rd, 0),
                            ContainerName = Str(rd, 1),
                            Bounds = Str(rd, 2),
                            Hidden = rd.GetBoolean(3),
                            Disabled = rd.GetBoolean(4)
                        };
                        map[item.ItemKey] = item;
                    }
                }
            }
            return map;
        }

        public static void SaveLayout(string profile, IEnumerable<ProductLayoutItem> items)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                // The whole profile is replaced: its rows are deleted, then the given items are
                // inserted, all in one transaction. A duplicate ItemKey breaks the primary key and
                // throws before Commit, so the old layout stays.
                using (SqlCommand del = new SqlCommand("DELETE FROM [dbo].[TblCustomerFormLayout] WHERE [Profile] = @profile", con, tx))
                {
                    del.Parameters.Add(P("@profile", SqlDbType.NVarChar, profile, 20));
                    del.ExecuteNonQuery();
                }
                foreach (var item in items)
                {
                    using (SqlCommand cmd = new SqlCommand("INSERT INTO [dbo].[TblCustomerFormLayout] ([Profile], [ItemKey], [ContainerName], [Bounds], [Hidden], [Disabled]) VALUES (@profile, @key, @container, @bounds, @hidden, @disabled)", con, tx))
                    {
                        cmd.Parameters.Add(P("@profile", SqlDbType.NVarChar, profile, 20));
                        cmd.Parameters.Add(P("@key", SqlDbType.NVarChar, item.ItemKey, 100));
                        cmd.Parameters.Add(P("@container", SqlDbType.NVarChar, string.IsNullOrEmpty(item.ContainerName) ? null : item.ContainerName, 100));
                        cmd.Parameters.Add(P("@bounds", SqlDbType.NVarChar, string.IsNullOrEmpty(item.Bounds) ? null : item.Bounds, 1000));
                        cmd.Parameters.Add(P("@hidden", SqlDbType.Bit, item.Hidden));
                        cmd.Parameters.Add(P("@disabled", SqlDbType.Bit, item.Disabled));
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
        }

        public static void ResetLayout(string profile)
        {
            // This clears every layout row for the profile, leaving that profile with no saved
            // layout.
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand("DELETE FROM [dbo].[TblCustomerFormLayout] WHERE [Profile] = @profile", con))
            {
                cmd.Parameters.Add(P("@profile", SqlDbType.NVarChar, profile, 20));
                cmd.ExecuteNonQuery();
            }
        }

        //---------------------------------------------------------------
        // مقدارها
        //---------------------------------------------------------------

        public static Dictionary<int, string> Values(long customerId)
        {
            // Returns a map from FieldID to value. A customer with no stored values gets an empty
            // map, not null.
            var map = new Dictionary<int, string>();
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand("SELECT [FieldID], [FieldValue] FROM [dbo].[TblCustomerCustomValue] WHERE [CustomerID] = @id", con))
            {
                cmd.Parameters.Add("@id", SqlDbType.BigInt).Value = customerId;
                using (SqlDataReader rd = cmd.ExecuteReader())
                {
                    while (rd.Read()) map[rd.GetInt32(0)] = Str(rd, 1);
                }
            }
            return map;
        }

        /// <summary>همه مقدارها یکجا، گروه‌بندی‌شده بر اساس شخص.</summary>
        public static Dictionary<long, Dictionary<int, string>> AllValues()
        {
            var all = new Dictionary<long, Dictionary<int, string>>();
            using (SqlConnection con = Open())
            using (SqlCommand cmd = new SqlCommand("SELECT [CustomerID], [FieldID], [FieldValue] FROM [dbo].[TblCustomerCustomValue]", con))
            using (SqlDataReader rd = cmd.ExecuteReader())
            {
                while (rd.Read())
                {
                    long cid = rd.GetInt64(0);
                    Dictionary<int, string> map;
                    // The inner map for a customer is created on its first row. Customers with no
                    // value rows do not appear at all.
                    if (!all.TryGetValue(cid, out map)) all[cid] = map = new Dictionary<int, string>();
                    map[rd.GetInt32(1)] = Str(rd, 2);
                }
            }
            return all;
        }

        public static void SaveValues(long customerId, IDictionary<int, string> values)
        {
            using (SqlConnection con = Open())
            using (SqlTransaction tx = con.BeginTransaction())
            {
                foreach (var pair in values)
                {
                    // Each value is trimmed and cut to 2000 characters to fit the column. Fields
                    // missing from the dictionary are left unchanged.
                    string value = (pair.Value ?? "").Trim();
                    if (value.Length > 2000) value = value.Substring(0, 2000);

                    // An empty value deletes the row instead of storing an empty string. Otherwise
                    // the UPDATE runs, and @@ROWCOUNT = 0 triggers the INSERT for a new
                    // field-customer pair.
                    string sql = value.Length == 0
                        ? "DELETE FROM [dbo].[TblCustomerCustomValue] WHERE [CustomerID] = @cid AND [FieldID] = @fid"
                        : "UPDATE [dbo].[TblCustomerCustomValue] SET [FieldValue] = @value WHERE [CustomerID] = @cid AND [FieldID] = @fid; IF @@ROWCOUNT = 0 INSERT INTO [dbo].[TblCustomerCustomValue] ([CustomerID], [FieldID], [FieldValue]) VALUES (@cid, @fid, @value)";
                    using (SqlCommand cmd = new SqlCommand(sql, con, tx))
                    {
                        cmd.Parameters.Add("@cid", SqlDbType.BigInt).Value = customerId;
                        cmd.Parameters.Add("@fid", SqlDbType.Int).Value = pair.Key;
                        cmd.Parameters.Add(P("@value", SqlDbType.NVarChar, value, 2000));
                        cmd.ExecuteNonQuery();
                    }
                }
                tx.Commit();
            }
        }

        //---------------------------------------------------------------
        // نمای گزارش‌ساز
        //---------------------------------------------------------------

        public static void RebuildView()
        {
            // This reads through AllFields, so it also refreshes the cache. Inactive fields get no
            // column.
            var fields = AllFields().Where(f => f.IsActive).ToList();

            StringBuilder sb = new StringBuilder();
            sb.Append("CREATE VIEW [dbo].[" + ViewName + "] AS SELECT c.[CustomerID], c.[CustomerCod], c.[CustomerName]");

            // Column names are compared without case and start with the three base columns.
            // Removing "]" keeps a caption from closing the bracketed alias. A blank caption
            // becomes "Field" plus the id. A repeat gets a number, so two "Phone" fields become
            // "Phone" and "Phone 2", and a caption "customername" becomes "customername 2".
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "CustomerID", "CustomerCod", "CustomerName" };
            foreach (var field in fields)
            {
                string alias = (field.Caption ?? "").Replace("]", "").Trim();
                if (alias.Length == 0) alias = "Field" + field.FieldID;
                string final = alias;
                int n = 2;
                while (used.Contains(final)) { final = alias + " " + n; n++; }
                used.Add(final);
                // The primary key allows at most one value per customer and field, so MAX returns
                // that value, or NULL when there is none.
                sb.Append(", MAX(CASE WHEN v.[FieldID] = " + field.FieldID + " THEN v.[FieldValue] END) AS [" + final + "]");
            }
            // The LEFT JOIN keeps customers with no custom values, whose field columns are all
            // NULL.
            sb.Append(" FROM [dbo].[TblCustomer] c LEFT JOIN [dbo].[TblCustomerCustomValue] v ON v.[CustomerID] = c.[CustomerID]");
            sb.Append(" WHERE c.[Recycle] = 0");
            sb.Append(" GROUP BY c.[CustomerID], c.[CustomerCod], c.[CustomerName]");

            using (SqlConnection con = Open())
            {
                // CREATE VIEW has to be the only statement in its batch. So the conditional drop
                // runs first as a separate command.
                using (SqlCommand drop = new SqlCommand("IF OBJECT_ID(N'[dbo].[" + ViewName + "]', N'V') IS NOT NULL DROP VIEW [dbo].[" + ViewName + "]", con))
                    drop.ExecuteNonQuery();
                using (SqlCommand cmd = new SqlCommand(sb.ToString(), con))
                    cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Every exception type is caught here, not only SqlException. This includes a failed
        /// connection inside RebuildView.
        /// </summary>
        private static void RebuildViewSafe()
        {
            // ایرادهای مربوط به خودِ فیلدها (نام تکراری، کاراکتر نامعتبر...) نباید فرم ذخیره را خراب کنند؛
            // خودِ فیلدها همچنان ذخیره می‌شوند و نمای گزارش‌ساز بعداً بازسازی می‌شود.
            try { RebuildView(); }
            catch (Exception ex) { clsErrorLog.Write(ex, "ساخت نمای فیلدهای سفارشی اشخاص"); }
        }
    }
}
