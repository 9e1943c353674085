using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Xml;
using System.Xml.Linq;

namespace BellaVan
{
    /// <summary>
    /// صندوق بازگشت دائمیِ حذف — رکوردهای حذف‌شده فیزیکی دیگر از بین نمی‌روند.
    ///
    /// فکر: به جای DELETE یا بعد از آن، سطر کاملِ از بین‌رفته به‌صورت XML در جدول
    /// TblDeletedRecord نگهداری می‌شود. بازیابی همان سطر XML را برمی‌گرداند؛ کل دیتابیس
    /// به عقب برگردانده نمی‌شود و در نتیجه هیچ فاکتور یا سند کار نشده‌ای نیز حذف نمی‌گردد.
    ///
    /// حذف منطقی موجود در فرم‌ها با فلگ Recycle انجام می\u200cشود و ممیزی آن در TblAuditLog
    /// ثبت می\u200cگردد؛ بازیابی آن فقط فلگ را برمی\u200cگرداند.
    /// </summary>
    internal static class clsRecycleBin
    {
        /// <summary>TblAuditLog.RestoreKind — بیت «حذف منطقی با فلگ»</summary>
        public const byte KindFlag = 1;
        /// <summary>TblAuditLog.RestoreKind — «حذف فیزیکی با بایگانی در TblDeletedRecord»</summary>
        public const byte KindArchive = 2;

        private const string KeyColumnsSql =
            "SELECT c.name " +
            "FROM sys.indexes i " +
            "JOIN sys.index_columns ic ON ic.object_id = i.object_id AND ic.index_id = i.index_id " +
            "JOIN sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id " +
            "WHERE i.is_primary_key = 1 AND i.object_id = OBJECT_ID(@t) " +
            "ORDER BY ic.key_ordinal";

        /// <summary>دستورهای ساخت جدول TblDeletedRecord و ایندکس آن در صورت نبودن.</summary>
        internal static readonly string[] EnsureCommands = new string[]
        {
            "IF OBJECT_ID(N'[dbo].[TblDeletedRecord]', N'U') IS NULL CREATE TABLE [dbo].[TblDeletedRecord] ( " +
            "[ArchiveID] BIGINT IDENTITY(1,1) NOT NULL CONSTRAINT [PK_TblDeletedRecord] PRIMARY KEY, " +
            "[DeletedTime] DATETIME NOT NULL CONSTRAINT [DF_TblDeletedRecord_Time] DEFAULT (GETDATE()), " +
            "[BatchID] NVARCHAR(100) NULL, " +
            "[Seq] INT NOT NULL CONSTRAINT [DF_TblDeletedRecord_Seq] DEFAULT (0), " +
            "[UserID] SMALLINT NOT NULL, " +
            "[UserName] NVARCHAR(100) NULL, " +
            "[Computer] NVARCHAR(100) NULL, " +
            "[TableName] NVARCHAR(200) NOT NULL, " +
            "[RecordKey] NVARCHAR(100) NULL, " +
            "[RowXml] NVARCHAR(MAX) NOT NULL, " +
            "[RestoredTime] DATETIME NULL, " +
            "[RestoredByUserID] SMALLINT NULL, " +
            "[RestoredByName] NVARCHAR(100) NULL)",
            "IF NOT EXISTS (SELECT 1 FROM sys.indexes WHERE name = N'IX_TblDeletedRecord_Batch' " +
            "AND object_id = OBJECT_ID(N'[dbo].[TblDeletedRecord]')) " +
            "CREATE INDEX [IX_TblDeletedRecord_Batch] ON [dbo].[TblDeletedRecord] ([BatchID])"
        };

        #region سریال‌سازی

        /// <summary>نام یک‌جزئی یا دوجزئی جدول را به صورت امن کوئت می‌کند.</summary>
        internal static string Quote(string table)
        {
            // Each dot-separated part has any existing brackets trimmed and every inner ']'
            // doubled, then is wrapped again. For example, "dbo.TblInvoice" and
            // "[dbo].[TblInvoice]" both become "[dbo].[TblInvoice]", so callers may pass either
            // form.
            return string.Join(".", table.Split('.')
                .Select(p => "[" + p.Trim('[', ']').Replace("]", "]]") + "]"));
        }

        /// <summary>
        /// سطر جاری را در قالب XML برمی‌گرداند؛ مقدار NULL با صفت nil مشخص می‌شود.
        /// نام ستون‌ها با XmlConvert.EncodeName کدگذاری می‌شود.
        /// </summary>
        internal static string SerializeRow(IDataRecord r)
        {
            // The root element is "r" and each column becomes one child element.
            // XmlConvert.EncodeName turns characters that are illegal in XML names into escapes; a
            // column "Unit Price" becomes "Unit_x0020_Price". InsertRow, KeyFromXml and
            // ReadableFromXml use the same encoding to find columns, and decode it for display.
            var x = new XElement("r");
            for (int i = 0; i < r.FieldCount; i++)
            {
                var e = new XElement(XmlConvert.EncodeName(r.GetName(i)));
                // A NULL column is stored as an element with nil="1" and no text, which keeps it
                // distinct from an empty string. Readers check only whether the attribute is
                // present, not its value.
                if (r.IsDBNull(i))
                    e.SetAttributeValue("nil", "1");
                else
                    e.Value = Text(r.GetValue(i));
                x.Add(e);
            }
            // Formatting is disabled so that no indentation whitespace is added and element values
            // read back exactly as written.
            return x.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Produces culture-independent text that Typed can parse back with the invariant culture.
        /// DateTime keeps seven fractional digits so datetime2 values round-trip. Byte arrays
        /// become Base64, which Typed decodes for binary, image and varbinary columns. Bool becomes
        /// "1" or "0", which the bit case accepts. Double and float use the round-trip "R" format,
        /// so no digits are lost. Every other type, including decimal, goes through
        /// Convert.ToString with the invariant culture, so a value such as 1234.5 always uses '.'
        /// regardless of the user's regional settings.
        /// </summary>
        private static string Text(object v)
        {
            if (v is DateTime) return ((DateTime)v).ToString("yyyy-MM-ddTHH:mm:ss.fffffff", CultureInfo.InvariantCulture);
            if (v is DateTimeOffset) return ((DateTimeOffset)v).ToString("o", CultureInfo.InvariantCulture);
            if (v is TimeSpan) return ((TimeSpan)v).ToString("c", CultureInfo.InvariantCulture);
            if (v is byte[]) return Convert.ToBase64String((byte[])v);
            if (v is bool) return (bool)v ? "1" : "0";
            if (v is double) return ((double)v).ToString("R", CultureInfo.InvariantCulture);
            if (v is float) return ((float)v).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// سطر جاری یک موجودیت LINQ را پیش از حذف می‌خواند و به XML تبدیل می‌کند.
        /// در همان کانکشن و تراکنشی که حذف انجام می‌شود اجرا می‌گردد.
        /// </summary>
        internal static string ReadRowXml(DataContext db, MetaType meta, object entity)
        {
            // Identity members are the LINQ mapping's key members. If there are none, the row
            // cannot be pinpointed, so null is returned and nothing is read.
            var keys = meta.IdentityMembers.ToList();
            if (keys.Count == 0) return null;
            var c = db.Connection;
            // The connection is opened only if it was closed, and the finally block closes it only
            // in that case. A connection the caller already opened, along with its pending
            // transaction, is left as it was.
            bool open = c.State != ConnectionState.Open;
            if (open) c.Open();
            try
            {
                using (var cmd = c.CreateCommand())
                {
                    // SqlClient rejects a command on a connection with a pending local transaction
                    // unless the command carries that transaction. Assigning db.Transaction also
                    // lets the read see the uncommitted changes of the same unit of work.
                    cmd.Transaction = db.Transaction;
                    var where = new StringBuilder("SELECT * FROM " + Quote(meta.Table.TableName) + " WHERE ");
                    for (int i = 0; i < keys.Count; i++)
                    {
                        if (i > 0) where.Append(" AND ");
                        where.Append("[" + keys[i].MappedName + "] = @k" + i);
                        var p = cmd.CreateParameter();
                        p.ParameterName = "@k" + i;
                        p.Value = keys[i].MemberAccessor.GetBoxedValue(entity) ?? DBNull.Value;
                        cmd.Parameters.Add(p);
                    }
                    cmd.CommandText = where.ToString();
                    // Only the first row is serialized. When the full key is matched there is at
                    // most one row.
                    using (var reader = cmd.ExecuteReader())
                        return reader.Read() ? SerializeRow(reader) : null;
                }
            }
            finally
            {
                if (open) c.Close();
            }
        }

        #endregion

        #region نوشتن در صندوق

        /// <summary>
        /// سطر جاری DataContext را در TblDeletedRecord ثبت می‌کند و شماره بایگانی را برمی‌گرداند.
        /// در همان تراکنش جاری ذخیره می‌شود تا پاک‌کردن دائمی بدون بایگانی نماند.
        /// </summary>
        internal static long Store(DataContext db, string batch, int seq,
                                   string tableName, string recordKey, string xml)
        {
            // The values are positional arguments {0} to {7} for ExecuteQuery, which sends them as
            // SQL parameters. A null user name or record key is stored as an empty string, whereas
            // the SqlConnection overload of ArchiveForDelete stores NULL.
            var p = new object[] {
                batch, seq, (int)clsPublic.shortUserID,
                clsAuditLog.CurrentUserNameForLog ?? "",
                Environment.MachineName, tableName, recordKey ?? "", xml };
            // SCOPE_IDENTITY returns only the identity produced in this batch's scope, so
            // identities generated by triggers do not interfere. It is cast to DECIMAL(20,0), read
            // as decimal and converted to long, giving the new ArchiveID. The command runs through
            // the DataContext and so within whatever transaction it carries.
            return (long)db.ExecuteQuery<decimal>(
                "INSERT INTO [dbo].[TblDeletedRecord] ([BatchID], [Seq], [UserID], [UserName], " +
                "[Computer], [TableName], [RecordKey], [RowXml]) " +
                "VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}); " +
                "SELECT CAST(SCOPE_IDENTITY() AS DECIMAL(20,0))", p).First();
        }

        #endregion

        #region بایگانی پیش از حذف

        /// <summary>
        /// همه سطرهای جدول پیش از DELETE با شرط داده‌شده خوانده و در صندوق بایگانی می‌شوند؛
        /// سپس ممیزی هر سطر در همان اتصال و تراکنش نوشته می‌شود.
        /// </summary>
        public static int ArchiveForDelete(SqlConnection con, SqlTransaction tx,
            string table, string tableTitle, string where,
            IEnumerable<SqlParameter> parameters, bool writeLog = true)
        {
            // Called before anything is read, so the audit table that receives the per-row entries
            // below exists.
            clsAuditLog.EnsureTable(); // زمینه بازیابی در TblAuditLog
            // Every row archived by one call shares this batch ID, which lets them be found and
            // restored together. Seq then gives their order within the batch.
            string batch = clsAuditLog.NewBatch();
            // Each array holds the row XML at index 0 and, once the key columns are known, the key
            // text at index 1.
            var rows = new List<string[]>(); // XML و بعد کلید
            using (var cmd = new SqlCommand("SELECT * FROM " + Quote(table) +
                (string.IsNullOrEmpty(where) ? "" : " WHERE " + where), con, tx))
            {
                // Each parameter is copied into a new SqlParameter because a SqlParameter cannot
                // belong to two parameter collections at once. This leaves the caller free to
                // reuse the originals for its DELETE. Only the name, type, value and size are
                // copied.
                if (parameters != null)
                    foreach (var p in parameters)
                        cmd.Parameters.Add(new SqlParameter(p.ParameterName, p.SqlDbType)
                        {
                            Value = p.Value, Size = p.Size
                        });
                // All rows are read and the reader is closed before any insert runs. A connection
                // without multiple active result sets cannot execute another command while a
                // reader is open.
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                        rows.Add(new[] { SerializeRow(reader), null });
            }
            // When nothing matches, the method returns 0 without looking up keys or writing
            // archive or audit rows.
            if (rows.Count == 0) return 0;
            // The key columns are looked up once per call and reused for every row.
            string keyColumns = KeyColumns(con, tx, table);
            int seq = 0;
            foreach (var row in rows)
            {
                // For a composite key this produces text such as "7, 2". An empty key-column list
                // gives null, which is stored as DBNull.
                row[1] = KeyFromXml(row[0], keyColumns);
                long id;
                using (var ins = new SqlCommand(
                    "INSERT INTO [dbo].[TblDeletedRecord] ([BatchID], [Seq], [UserID], [UserName], " +
                    "[Computer], [TableName], [RecordKey], [RowXml]) " +
                    "VALUES (@b, @s, @u, @un, @c, @t, @k, @x); " +
                    "SELECT CAST(SCOPE_IDENTITY() AS BIGINT)", con, tx))
                {
                    ins.Parameters.AddWithValue("@b", batch);
                    // Post-increment numbers the rows 0, 1, 2 and so on within the batch.
                    ins.Parameters.AddWithValue("@s", seq++);
                    ins.Parameters.AddWithValue("@u", clsPublic.shortUserID);
                    // A null value added with AddWithValue would leave the parameter without a
                    // value and make the command fail, so null is sent as DBNull.
                    ins.Parameters.AddWithValue("@un", clsAuditLog.CurrentUserNameForLog ?? (object)DBNull.Value);
                    ins.Parameters.AddWithValue("@c", Environment.MachineName);
                    ins.Parameters.AddWithValue("@t", table);
                    ins.Parameters.AddWithValue("@k", row[1] ?? (object)DBNull.Value);
                    ins.Parameters.AddWithValue("@x", row[0]);
                    // ExecuteScalar returns the first column of the final SELECT, which is the new
                    // ArchiveID already cast to BIGINT, so unboxing to long matches.
                    id = (long)ins.ExecuteScalar();
                }
                // With writeLog false, the archive rows are still written but no audit entries are
                // created.
                if (writeLog)
                    clsAuditLog.WriteRaw(con, tx, new clsAuditLog.Entry
                    {
                        Action = "حذف",
                        TableName = table,
                        TableTitle = clsAuditLog.KnownTableTitle(
                            table.Split('.').Last()) ?? tableTitle,
                        RecordKey = row[1],
                        Details = ReadableFromXml(row[0]),
                        Batch = batch,
                        RestoreKind = KindArchive,
                        ArchiveID = id
                    });
            }
            return rows.Count;
        }

        /// <summary>
        /// همه سطرهای جدول پیش از DELETE با شرط داده‌شده خوانده و در صندوق بایگانی می‌شوند؛
        /// سپس ممیزی هر سطر در همان DataContext و تراکنش ثبت می‌گردد تا در صورت SubmitChanges
        /// با بقیه تغییرات با هم ذخیره شود.
        ///
        /// پارامترهای شرط به ترتیب {0}، {1} و ... نوشته می‌شوند.
        /// </summary>
        public static int ArchiveForDelete(DataContext db, string table, string tableTitle,
                                           string where, params object[] args)
        {
            clsAuditLog.EnsureTable(); // زمینه بازیابی در TblAuditLog
            // One batch is shared by every row of this call, as in the SqlConnection overload.
            string batch = clsAuditLog.NewBatch();
            var rows = new List<string>();
            var c = db.Connection;
            // The connection is opened only if it was closed and closed in finally only in that
            // case, so the caller's connection and its transaction stay usable.
            bool open = c.State != ConnectionState.Open;
            if (open) c.Open();
            try
            {
                using (var cmd = c.CreateCommand())
                {
                    // The command must carry the DataContext's transaction, so that it runs on the
                    // same transaction as the delete that follows.
                    cmd.Transaction = db.Transaction;
                    string sql = "SELECT * FROM " + Quote(table) +
                                 (string.IsNullOrEmpty(where) ? "" : " WHERE " + where);
                    // Each "{i}" placeholder in the SQL text is replaced with "@ai" and given a
                    // matching parameter. For example, "InvoiceID = {0} AND Recycle = {1}" with
                    // args (5, true) becomes "InvoiceID = @a0 AND Recycle = @a1". A null argument
                    // is sent as DBNull.
                    for (int i = 0; args != null && i < args.Length; i++)
                    {
                        sql = sql.Replace("{" + i + "}", "@a" + i);
                        var p = cmd.CreateParameter();
                        p.ParameterName = "@a" + i;
                        p.Value = args[i] ?? DBNull.Value;
                        cmd.Parameters.Add(p);
                    }
                    cmd.CommandText = sql;
                    // The reader is disposed before Store and ExecuteCommand run on the same
                    // connection.
                    using (var reader = cmd.ExecuteReader())
                        while (reader.Read()) rows.Add(SerializeRow(reader));
                }
                // Returning from inside the try still runs the finally block, so a connection
                // opened here is closed.
                if (rows.Count == 0) return 0;
                string keyColumns = KeyColumns(db, table);
                int seq = 0;
                foreach (var xml in rows)
                {
                    string key = KeyFromXml(xml, keyColumns);
                    // Store inserts through the same DataContext, and the returned ArchiveID links
                    // the audit row below to the archived XML.
                    long id = Store(db, batch, seq++, table, key, xml);
                    // The audit row is inserted directly with ExecuteCommand, so it shares the
                    // DataContext's connection and transaction. Positional parameters {0} to {11}
                    // carry the values, including the current form title and a readable summary of
                    // the row. Null strings are stored as empty text.
                    db.ExecuteCommand(
                        "INSERT INTO [dbo].[TblAuditLog] ([UserID], [UserName], [Computer], " +
                        "[Action], [TableName], [TableTitle], [RecordKey], [FormTitle], [Details], " +
                        "[BatchID], [RestoreKind], [ArchiveID]) " +
                        "VALUES ({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11})",
                        (int)clsPublic.shortUserID,
                        clsAuditLog.CurrentUserNameForLog ?? "",
                        Environment.MachineName,
                        "حذف", table, clsAuditLog.KnownTableTitle(table.Split('.').Last()) ?? tableTitle,
                        key ?? "",
                        clsAuditLog.CurrentFormTitle ?? "",
                        ReadableFromXml(xml),
                        batch, (int)KindArchive, id);
                }
                return rows.Count;
            }
            finally
            {
                if (open) c.Close();
            }
        }

        /// <summary>
        /// The key column names are joined with commas, for example "OrderID,LineNo". The result is
        /// an empty string when the table has no primary key or does not exist, and KeyFromXml
        /// treats that as "no key".
        /// </summary>
        private static string KeyColumns(SqlConnection con, SqlTransaction tx, string table)
        {
            var cols = new List<string>();
            using (var cmd = new SqlCommand(KeyColumnsSql, con, tx))
            {
                // The bracket-quoted name is passed to OBJECT_ID, so schema-qualified names and
                // names with special characters resolve in the same way.
                cmd.Parameters.AddWithValue("@t", Quote(table));
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read()) cols.Add(reader.GetString(0));
            }
            return string.Join(",", cols);
        }

        /// <summary>
        /// The same lookup as KeyColumnsSql, run through the DataContext with the quoted table name
        /// as positional parameter {0}.
        /// </summary>
        private static string KeyColumns(DataContext db, string table)
        {
            return string.Join(",", db.ExecuteQuery<string>(
                "SELECT c.name " +
                "FROM sys.indexes i " +
                "JOIN sys.index_columns ic ON ic.object_id = i.object_id AND ic.index_id = i.index_id " +
                "JOIN sys.columns c ON c.object_id = ic.object_id AND c.column_id = ic.column_id " +
                "WHERE i.is_primary_key = 1 AND i.object_id = OBJECT_ID({0}) " +
                "ORDER BY ic.key_ordinal", Quote(table)).ToArray());
        }

        /// <summary>
        /// Reads each key column's element from the row XML and joins the values with ", ". With
        /// keyColumns "OrderID,LineNo" and XML
        /// &lt;r&gt;&lt;OrderID&gt;7&lt;/OrderID&gt;&lt;LineNo&gt;2&lt;/LineNo&gt;&lt;/r&gt; the
        /// result is "7, 2". A key column missing from the XML is skipped, so the number of parts
        /// can be smaller than the number of columns; RestoreFlag checks that count.
        /// </summary>
        private static string KeyFromXml(string xml, string keyColumns)
        {
            if (string.IsNullOrEmpty(keyColumns)) return null;
            var x = XElement.Parse(xml);
            var parts = new List<string>();
            foreach (var col in keyColumns.Split(','))
            {
                var e = x.Element(XmlConvert.EncodeName(col));
                if (e != null) parts.Add(e.Value);
            }
            return string.Join(", ", parts.ToArray());
        }

        /// <summary>
        /// Builds one "Column: value" line per column, skipping NULL and empty values and decoding
        /// the XML-encoded names.
        /// </summary>
        internal static string ReadableFromXml(string xml)
        {
            var sb = new StringBuilder();
            try
            {
                foreach (var e in XElement.Parse(xml).Elements())
                {
                    if (e.Attribute("nil") != null || e.Value.Length == 0) continue;
                    // A value longer than 300 characters is cut to 299 characters plus an
                    // ellipsis, so each shown value is at most 300 characters.
                    string v = e.Value.Length > 300 ? e.Value.Substring(0, 299) + "…" : e.Value;
                    if (sb.Length > 0) sb.Append("\n");
                    sb.Append(XmlConvert.DecodeName(e.Name.LocalName)).Append(": ").Append(v);
                    // The check runs after a line is appended, so the text can end somewhat beyond
                    // 7,500 characters by at most one line.
                    if (sb.Length > 7500) break;
                }
            }
            catch (XmlException) { }
            // XML that fails to parse is caught above and gives an empty string, so an audit write
            // is not blocked by it.
            return sb.ToString();
        }

        #endregion

        #region بازیابی

        /// <summary>
        /// بازیابی به کاربر اصلی و کاربرانی که مدیریت کاربران تخصیص داده شده است محدود می‌شود.
        /// </summary>
        public static bool CanRestore
        {
            get
            {
                // Restore checks this first and refuses when neither access flag is set.
                return clsAccess.IsUnrestricted || clsAccess.CanManageUsers;
            }
        }

        /// <summary>
        /// Schema details of one column as read by Columns. Type holds the sys.types name that
        /// Typed switches on. IsIdentity makes InsertRow enable IDENTITY_INSERT. Skip marks
        /// computed and timestamp or rowversion columns, which SQL Server does not accept explicit
        /// values for.
        /// </summary>
        private sealed class ColumnInfo
        {
            public string Name;
            public string Type;
            public byte Precision;
            public byte Scale;
            public bool IsIdentity;
            public bool Skip;
        }

        /// <summary>
        /// Reads every column of the table in column_id order, with its type name, precision, scale
        /// and identity flag. Skip is computed in SQL as 1 or 0, so it can be read with GetInt32.
        /// </summary>
        private static List<ColumnInfo> Columns(SqlConnection con, SqlTransaction tx, string table)
        {
            var list = new List<ColumnInfo>();
            using (var cmd = new SqlCommand(
                "SELECT c.name, t.name, c.precision, c.scale, c.is_identity, " +
                "CASE WHEN c.is_computed = 1 OR t.name IN (N'timestamp', N'rowversion') THEN 1 ELSE 0 END " +
                "FROM sys.columns c JOIN sys.types t ON t.user_type_id = c.user_type_id " +
                "WHERE c.object_id = OBJECT_ID(@t) ORDER BY c.column_id", con, tx))
            {
                cmd.Parameters.AddWithValue("@t", Quote(table));
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read())
                        list.Add(new ColumnInfo
                        {
                            Name = reader.GetString(0),
                            Type = reader.GetString(1),
                            Precision = reader.GetByte(2),
                            Scale = reader.GetByte(3),
                            IsIdentity = reader.GetBoolean(4),
                            Skip = reader.GetInt32(5) == 1
                        });
            }
            // No columns means OBJECT_ID found no such table in the current database. The
            // exception propagates to Restore, which rolls back and reports the message.
            if (list.Count == 0)
                throw new InvalidOperationException(
                    "جدول «" + table + "» در این دفتر مالی وجود ندارد.");
            return list;
        }

        /// <summary>
        /// Converts invariant text from Text into a parameter typed from the column's SQL type
        /// name, compared case-insensitively. Null text becomes DBNull with no type set. Text that
        /// does not parse raises FormatException, which aborts the whole restore.
        /// </summary>
        private static SqlParameter Typed(string name, string text, ColumnInfo c)
        {
            var p = new SqlParameter { ParameterName = name };
            if (text == null) { p.Value = DBNull.Value; return p; }
            switch (c.Type.ToLowerInvariant())
            {
                case "bigint": p.SqlDbType = SqlDbType.BigInt; p.Value = long.Parse(text, CultureInfo.InvariantCulture); break;
                case "int": p.SqlDbType = SqlDbType.Int; p.Value = int.Parse(text, CultureInfo.InvariantCulture); break;
                case "smallint": p.SqlDbType = SqlDbType.SmallInt; p.Value = short.Parse(text, CultureInfo.InvariantCulture); break;
                case "tinyint": p.SqlDbType = SqlDbType.TinyInt; p.Value = byte.Parse(text, CultureInfo.InvariantCulture); break;
                case "bit": p.SqlDbType = SqlDbType.Bit;
                    // "1" or "true" in any case gives true; any other text, such as "0", gives
                    // false.
                    p.Value = text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase); break;
                case "decimal":
                // Decimal parameters carry the column's own precision and scale, so the value is
                // sent as the column defines it.
                case "numeric": p.SqlDbType = SqlDbType.Decimal; p.Precision = c.Precision; p.Scale = c.Scale;
                    p.Value = decimal.Parse(text, CultureInfo.InvariantCulture); break;
                case "money": p.SqlDbType = SqlDbType.Money; p.Value = decimal.Parse(text, CultureInfo.InvariantCulture); break;
                case "smallmoney": p.SqlDbType = SqlDbType.SmallMoney; p.Value = decimal.Parse(text, CultureInfo.InvariantCulture); break;
                case "float": p.SqlDbType = SqlDbType.Float; p.Value = double.Parse(text, CultureInfo.InvariantCulture); break;
                case "real": p.SqlDbType = SqlDbType.Real; p.Value = float.Parse(text, CultureInfo.InvariantCulture); break;
                case "datetime": p.SqlDbType = SqlDbType.DateTime; p.Value = DateTime.Parse(text, CultureInfo.InvariantCulture); break;
                case "smalldatetime": p.SqlDbType = SqlDbType.SmallDateTime; p.Value = DateTime.Parse(text, CultureInfo.InvariantCulture); break;
                case "date": p.SqlDbType = SqlDbType.Date; p.Value = DateTime.Parse(text, CultureInfo.InvariantCulture); break;
                case "datetime2": p.SqlDbType = SqlDbType.DateTime2; p.Value = DateTime.Parse(text, CultureInfo.InvariantCulture); break;
                case "datetimeoffset": p.SqlDbType = SqlDbType.DateTimeOffset; p.Value = DateTimeOffset.Parse(text, CultureInfo.InvariantCulture); break;
                case "time": p.SqlDbType = SqlDbType.Time; p.Value = TimeSpan.Parse(text, CultureInfo.InvariantCulture); break;
                case "uniqueidentifier": p.SqlDbType = SqlDbType.UniqueIdentifier; p.Value = Guid.Parse(text); break;
                case "binary": case "image": case "varbinary": p.SqlDbType = SqlDbType.VarBinary; p.Value = Convert.FromBase64String(text); break;
                // Types not listed, such as the char, varchar and nvarchar families, are sent as
                // plain strings and left for SQL Server to convert.
                default: p.Value = text; break;
            }
            return p;
        }

        /// <summary>
        /// برای فاکتورها و سندهای حذف منطقی، فاکتور یا سند مشابه موجود را پیدا می‌کند:
        /// فاکتور هم‌نوع با همان شماره، یا با همان شخص، همان تاریخ و همان مبلغ کل؛
        /// سند هم‌نوع با همان شماره.
        /// </summary>
        public static List<string> FindSimilar(AuditLogRow entry)
        {
            // Collects one description line per matching existing row for the entry's flag-deleted
            // invoices and accounting documents. Other tables and archive-kind rows add nothing.
            var result = new List<string>();
            foreach (var row in clsAuditLog.ReadRestorable(entry))
            {
                long id;
                // Only flag deletions whose record key is a single integer are checked. A
                // composite key text such as "7, 2" fails TryParse and is skipped.
                if (row.RestoreKind != KindFlag ||
                    !long.TryParse(row.RecordKey, NumberStyles.Integer,
                                   CultureInfo.InvariantCulture, out id)) continue;
                // The schema prefix is stripped so that "dbo.TblInvoice" and "TblInvoice" match
                // the same branch. A null table name becomes empty and falls through to continue.
                string table = (row.TableName ?? "").Split('.').Last(), sql;
                // An invoice row matches when it has the same InvoiceType and either the same
                // DocumentNumber, or the same CustomerID, InvoiceDate and TotalAmount as the
                // deleted one, excluding the deleted row itself. The fifth column labels which
                // rule matched, and the number rule takes precedence when both hold. Document rows
                // must match on Automatic, AccountType and DocumentNumber. Both queries also
                // require Recycle = 1.
                if (table.Equals("TblInvoice", StringComparison.OrdinalIgnoreCase))
                    sql = "SELECT i.DocumentNumber, i.InvoiceDate, i.TotalAmount, " +
                          "i.CustomerName, CASE WHEN i.DocumentNumber = d.DocumentNumber " +
                          "THEN N'شماره یکسان' ELSE N'شخص، تاریخ و مبلغ یکسان' END " +
                          "FROM [dbo].[TblInvoice] i JOIN [dbo].[TblInvoice] d ON d.InvoiceID = @id " +
                          "WHERE i.InvoiceID <> d.InvoiceID " +
                          "AND i.Recycle = 1 AND i.InvoiceType = d.InvoiceType " +
                          "AND (i.DocumentNumber = d.DocumentNumber " +
                          "OR (i.CustomerID = d.CustomerID AND i.InvoiceDate = d.InvoiceDate " +
                          "AND i.TotalAmount = d.TotalAmount))";
                else if (table.Equals("TblAccount", StringComparison.OrdinalIgnoreCase))
                    sql = "SELECT a.DocumentNumber, a.AccountDate, " +
                          "CAST(0 AS DECIMAL(18,0)), a.Description, N'شماره یکسان' " +
                          "FROM [dbo].[TblAccount] a JOIN [dbo].[TblAccount] d ON d.AccountID = @id " +
                          "WHERE a.AccountID <> d.AccountID AND a.Recycle = 1 " +
                          "AND a.Automatic = d.Automatic AND a.AccountType = d.AccountType " +
                          "AND a.DocumentNumber = d.DocumentNumber";
                else continue;

                // Suppressing the ambient transaction keeps this separate read connection from
                // enlisting in any TransactionScope the caller may have open.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (var c = new SqlConnection(clsPublic.strConnectionString))
                using (var cmd = new SqlCommand(sql, c))
                {
                    cmd.Parameters.AddWithValue("@id", id);
                    c.Open();
                    using (var reader = cmd.ExecuteReader())
                        while (reader.Read())
                        {
                            string item = row.TableTitle + " حذف\u200cشده شماره " + row.RecordKey +
                                " ← " + (table.Equals("TblInvoice", StringComparison.OrdinalIgnoreCase) ? "فاکتور" : "سند") +
                                " موجود با شماره " +
                                reader.GetInt64(0).ToString(CultureInfo.InvariantCulture) +
                                " در تاریخ " + clsPublic.ConvertEnglishDateToPersianDate(reader.GetDateTime(1));
                            // The document query always returns 0 in this column, so an amount is
                            // shown only for invoices, and only when their total is not zero.
                            if (reader.GetDecimal(2) != 0)
                                item += " و مبلغ " + reader.GetDecimal(2).ToString("#,0", CultureInfo.InvariantCulture);
                            if (!reader.IsDBNull(3) && reader.GetString(3).Length > 0)
                                item += " (" + reader.GetString(3).Trim() + ")";
                            result.Add(item + " — " + reader.GetString(4));
                        }
                }
            }
            return result;
        }

        /// <summary>
        /// رکوردهای یک ردیف ممیزی را باز می‌گرداند: حذف منطقی با برگرداندن فلگ و حذف فیزیکی
        /// با درج دوباره سطر بایگانی‌شده، همه در یک تراکنش.
        /// </summary>
        public static RestoreResult Restore(AuditLogRow entry)
        {
            var result = new RestoreResult();
            // The permission check comes before anything is read, and a refusal is returned as a
            // message rather than thrown.
            if (!CanRestore)
            {
                result.Message = "فقط کاربر اصلی یا مدیر کاربران می\u200cتواند رکورد حذف\u200cشده را بازیابی کند.";
                return result;
            }

            List<AuditLogRow> rows;
            // A read failure is logged and returned in the result, so no exception leaves Restore.
            try { rows = clsAuditLog.ReadRestorable(entry); }
            catch (Exception error)
            {
                clsErrorLog.Write(error, "خواندن رکوردهای قابل بازیابی");
                result.Message = "رکوردهای قابل بازیابی خوانده نشد: " + error.Message;
                return result;
            }
            if (rows.Count == 0)
            {
                result.Message = "این رکورد قبلا بازیابی شده یا قابل بازیابی نیست.";
                return result;
            }
            // A fresh batch groups all the restore audit entries written by this call.
            string batch = clsAuditLog.NewBatch();
            // Collects the changed table names case-insensitively for RefreshApplication.
            var tables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                // With the ambient transaction suppressed, the local SqlTransaction below is the
                // only one controlling these writes.
                using (new TransactionScope(TransactionScopeOption.Suppress))
                using (var con = new SqlConnection(clsPublic.strConnectionString))
                {
                    con.Open();
                    using (var tx = con.BeginTransaction())
                    {
                        try
                        {
                            // Flag rows are restored first, then archived rows in descending LogID
                            // order. Inserts that fail on a foreign key are retried in later
                            // passes by RestoreArchives.
                            var flags = rows.Where(i => i.RestoreKind == KindFlag).ToList();
                            var archives = rows.Where(i => i.RestoreKind == KindArchive)
                                               .OrderByDescending(i => i.LogID).ToList();
                            foreach (var f in flags)
                            {
                                RestoreFlag(con, tx, f);
                                tables.Add(f.TableName);
                            }
                            RestoreArchives(con, tx, archives, tables);
                            // For each row, one restore audit entry is written with RelatedLogID
                            // pointing back at the deletion entry, the change book is recorded,
                            // and any archive row is stamped with the restoring user and time, all
                            // inside the same transaction.
                            foreach (var r in rows)
                            {
                                clsAuditLog.WriteRaw(con, tx, new clsAuditLog.Entry
                                {
                                    Action = "بازیابی",
                                    TableName = r.TableName,
                                    TableTitle = r.TableTitle,
                                    RecordKey = r.RecordKey,
                                    Details = "بازیابی رکورد حذف\u200cشده\nحذف: " +
                                              r.UserName + " — " +
                                              clsPublic.ConvertEnglishDateToPersianDate(r.LogTime) + " " +
                                              r.LogTime.ToString("HH:mm:ss", CultureInfo.InvariantCulture) +
                                              (r.FormTitle.Length > 0 ? "\nفرم: " + r.FormTitle : ""),
                                    Batch = batch,
                                    RelatedLogID = r.LogID
                                });
                                clsChangeBook.RecordRestore(con, tx, r, batch);
                                if (r.ArchiveID.HasValue)
                                    using (var cmd = new SqlCommand(
                                        "UPDATE [dbo].[TblDeletedRecord] SET [RestoredTime] = GETDATE(), " +
                                        "[RestoredByUserID] = @u, [RestoredByName] = @n " +
                                        "WHERE [ArchiveID] = @id", con, tx))
                                    {
                                        cmd.Parameters.AddWithValue("@u", clsPublic.shortUserID);
                                        cmd.Parameters.AddWithValue("@n",
                                            clsAuditLog.CurrentUserNameForLog ?? (object)DBNull.Value);
                                        cmd.Parameters.AddWithValue("@id", r.ArchiveID.Value);
                                        cmd.ExecuteNonQuery();
                                    }
                            }
                            // The commit happens only after every step succeeds. Any exception
                            // rolls back everything, including the audit entries and the restored
                            // stamps.
                            tx.Commit();
                        }
                        catch
                        {
                            // Rollback can itself throw InvalidOperationException when the
                            // transaction is already completed. That is swallowed so that the
                            // original exception is rethrown.
                            try { tx.Rollback(); } catch (InvalidOperationException) { }
                            throw;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // The error is logged and the message states that nothing was saved, so
                // RefreshApplication is skipped.
                clsErrorLog.Write(error, "بازیابی رکورد حذف\u200cشده");
                result.Message = "بازیابی انجام نشد و هیچ تغییری ذخیره نشد:\n" + error.Message;
                return result;
            }
            // Runs only after a successful commit, with the tables touched by flag and archive
            // restores.
            RefreshApplication(tables);
            result.Ok = true;
            // The count is the number of audit rows restored, which may differ from the number of
            // database rows changed.
            result.Count = rows.Count;
            result.Message = rows.Count.ToString(CultureInfo.InvariantCulture) + " رکورد بازیابی شد.";
            return result;
        }

        /// <summary>
        /// بیت حذف منطقی را در مقدار پیش از حذف بازیابی می\u200cکند؛ مقدار بقیه عوض نمی\u200cشود.
        /// </summary>
        private static void RestoreFlag(SqlConnection con, SqlTransaction tx, AuditLogRow f)
        {
            // The key columns come from the table's current schema, and the stored key text is
            // split on ", " to undo KeyFromXml's join. For example, "7, 2" gives ["7", "2"] for
            // key columns OrderID and LineNo.
            string keyColumns = KeyColumns(con, tx, f.TableName);
            string[] keyColumnNames = keyColumns.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string[] keyValues = (f.RecordKey ?? "").Split(new[] { ", " }, StringSplitOptions.None);
            // Throws when the table has no primary key or when the number of values differs from
            // the number of key columns, because the WHERE clause could not then address one row.
            if (keyColumnNames.Length == 0 || keyColumnNames.Length != keyValues.Length)
                throw new InvalidOperationException(
                    "کلید رکورد «" + f.TableTitle + "» (" + f.RecordKey + ") مشخص نیست.");
            var columns = Columns(con, tx, f.TableName);
            // RestoreMember names the flag column, matched case-insensitively, and the actual
            // column name from the schema is used in the UPDATE.
            var target = columns.FirstOrDefault(c => c.Name.Equals(
                f.RestoreMember, StringComparison.OrdinalIgnoreCase));
            if (target == null)
                throw new InvalidOperationException(
                    "ستون " + f.RestoreMember + " در جدول " + f.TableName + " وجود ندارد.");
            string value = f.RestoreValue;
            // Stored "True" or "False" text for a bit column is normalized to "1" or "0" before
            // Typed parses it.
            if (target.Type.Equals("bit", StringComparison.OrdinalIgnoreCase) && value != null)
                value = value.Equals("true", StringComparison.OrdinalIgnoreCase) ? "1" :
                        value.Equals("false", StringComparison.OrdinalIgnoreCase) ? "0" : value;
            var sb = new StringBuilder("UPDATE " + Quote(f.TableName) + " SET [" +
                target.Name + "] = @v WHERE ");
            using (var cmd = new SqlCommand())
            {
                cmd.Connection = con; cmd.Transaction = tx;
                cmd.Parameters.Add(Typed("@v", value, target));
                for (int i = 0; i < keyColumnNames.Length; i++)
                {
                    // Each key value is typed from its own column's schema, so an int key "7" is
                    // sent as an int parameter.
                    var k = columns.First(c => c.Name.Equals(
                        keyColumnNames[i], StringComparison.OrdinalIgnoreCase));
                    if (i > 0) sb.Append(" AND ");
                    sb.Append("[" + k.Name + "] = @k" + i);
                    cmd.Parameters.Add(Typed("@k" + i, keyValues[i], k));
                }
                cmd.CommandText = sb.ToString();
                // Exactly one row must be updated. Zero affected rows means the record no longer
                // exists, and the resulting exception rolls back the whole restore.
                if (cmd.ExecuteNonQuery() != 1)
                    throw new InvalidOperationException(
                        "رکورد «" + f.TableTitle + "» شماره " + f.RecordKey +
                        " دیگر در دیتابیس نیست.");
            }
        }

        /// <summary>
        /// سطرهای بایگانی را دوباره درج می‌کند؛ سطری که به خاطر کلید خارجی درج نشود در دور بعد
        /// دوباره امتحان می‌شود تا ترتیب وابستگی رعایت شود.
        /// </summary>
        private static void RestoreArchives(SqlConnection con, SqlTransaction tx,
            List<AuditLogRow> archives, HashSet<string> tables)
        {
            // Loads every archived XML before inserting anything, so a missing archive aborts
            // before any insert. A null ArchiveID searches for 0, which IDENTITY(1,1) never
            // produces, so it also ends in the not-found exception.
            var pending = new List<KeyValuePair<AuditLogRow, string>>();
            foreach (var a in archives)
                using (var cmd = new SqlCommand(
                    "SELECT [RowXml] FROM [dbo].[TblDeletedRecord] WHERE [ArchiveID] = @id", con, tx))
                {
                    cmd.Parameters.AddWithValue("@id", a.ArchiveID ?? 0);
                    object value = cmd.ExecuteScalar();
                    if (value == null || value is DBNull)
                        throw new InvalidOperationException(
                            "بایگانی رکورد «" + a.TableTitle + "» (" + a.RecordKey + ") پیدا نشد.");
                    pending.Add(new KeyValuePair<AuditLogRow, string>(a, (string)value));
                }
            // Column metadata is cached per table so that repeated passes and rows of the same
            // table query the schema only once.
            var columnsByTable = new Dictionary<string, List<ColumnInfo>>(StringComparer.OrdinalIgnoreCase);
            // Each pass tries every pending row, and rows that fail on a constraint are kept for
            // the next pass. For example, with an invoice line and its invoice header pending, the
            // line fails in the first pass because its parent is missing while the header
            // succeeds, and the line succeeds in the second pass.
            while (pending.Count > 0)
            {
                var failed = new List<KeyValuePair<AuditLogRow, string>>();
                SqlException lastError = null;
                foreach (var item in pending)
                {
                    string table = item.Key.TableName;
                    List<ColumnInfo> cols;
                    if (!columnsByTable.TryGetValue(table, out cols))
                        columnsByTable[table] = cols = Columns(con, tx, table);
                    // A unique savepoint name lets a failed insert be undone alone while the
                    // transaction stays usable for the other rows. The name ("sp", a count, "_"
                    // and eight hex digits) stays within SQL Server's 32-character savepoint
                    // limit.
                    string save = "sp" + failed.Count + "_" +
                                  Guid.NewGuid().ToString("N").Substring(0, 8);
                    tx.Save(save);
                    try
                    {
                        InsertRow(con, tx, table, cols, item.Value);
                        tables.Add(table);
                    }
                    catch (SqlException error)
                    {
                        tx.Rollback(save);
                        // Error 547 is a constraint conflict, such as a missing foreign-key
                        // parent, so the row is retried later. Errors 2627 and 2601 are
                        // primary-key or unique-index duplicates, which a retry cannot fix.
                        if (error.Number == 547)
                        {
                            failed.Add(item);
                            lastError = error;
                        }
                        else if (error.Number == 2627 || error.Number == 2601)
                            throw new InvalidOperationException(
                                "رکورد «" + item.Key.TableTitle + "» شماره " + item.Key.RecordKey +
                                " را نمی\u200cشود بازیابی کرد چون رکورد دیگری با همین شماره یا کد ساخته شده است.");
                        else
                            throw;
                    }
                }
                // If no row succeeded in a pass, another pass would fail in the same way, so the
                // loop stops here. lastError is not null at this point because every failed row
                // set it.
                if (failed.Count == pending.Count)
                    throw new InvalidOperationException(
                        "بازیابی ممکن نیست چون رکوردی که این سند به آن وابسته است " +
                        "(مثلا شخص، کالا یا انبار) حذف شده است.\n" + lastError.Message);
                // Only the failed rows go into the next pass, so the list shrinks each time and
                // the loop ends.
                pending = failed;
            }
        }

        private static void InsertRow(SqlConnection con, SqlTransaction tx, string table,
                                      List<ColumnInfo> columns, string xml)
        {
            // The insert is built from the table's current columns. Skipped columns and columns
            // absent from the XML, such as ones added after archiving, are left to their defaults,
            // and XML elements with no current column are ignored.
            var x = XElement.Parse(xml);
            var names = new StringBuilder();
            var values = new StringBuilder();
            bool identity = false;
            using (var cmd = new SqlCommand())
            {
                cmd.Connection = con; cmd.Transaction = tx;
                int count = 0;
                foreach (var c in columns)
                {
                    if (c.Skip) continue;
                    var e = x.Element(XmlConvert.EncodeName(c.Name));
                    if (e == null) continue;
                    // If any identity column is included, IDENTITY_INSERT is switched on and off
                    // around the insert in the same batch, so the row returns with its original
                    // ID.
                    identity |= c.IsIdentity;
                    if (names.Length > 0) { names.Append(", "); values.Append(", "); }
                    names.Append("[" + c.Name + "]");
                    values.Append("@p" + count);
                    // A nil element passes null, which Typed turns into DBNull; otherwise the
                    // element text is parsed according to the column's type.
                    cmd.Parameters.Add(Typed("@p" + count, e.Attribute("nil") != null ? null : e.Value, c));
                    count++;
                }
                string sql = "INSERT INTO " + Quote(table) + " (" + names + ") VALUES (" + values + ")";
                cmd.CommandText = identity
                    ? "SET IDENTITY_INSERT " + Quote(table) + " ON; " + sql +
                      "; SET IDENTITY_INSERT " + Quote(table) + " OFF;"
                    : sql;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// پس از بازیابی، کانتکست‌های مشترک را از نو می‌سازد و برای نوع‌های جدول‌های تغییرکرده
        /// رویداد DataChanged را اعلام می‌کند.
        /// </summary>
        private static void RefreshApplication(HashSet<string> tableNames)
        {
            // Maps the changed table names, with or without a schema prefix, to LINQ row types
            // through a read-only context's mapping, resets the shared contexts and raises
            // DataChanged for those types. Failures are only logged, because the restore has
            // already been committed by this point.
            try
            {
                var types = new HashSet<Type>();
                using (var c = Core.Db.NewReadOnlyContext())
                    foreach (var t in c.Mapping.GetTables())
                        if (tableNames.Contains(t.TableName) ||
                            tableNames.Contains(t.TableName.Split('.').Last()))
                            types.Add(t.RowType.Type);
                BellaVan.Core.Db.ResetShared();
                BellaVan.Core.AppEvents.RaiseDataChanged(types);
            }
            catch (Exception error)
            {
                clsErrorLog.Write(error, "تازه\u200cسازی برنامه بعد از بازیابی");
            }
        }

        #endregion
    }
}
