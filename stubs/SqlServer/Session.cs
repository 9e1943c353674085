// Stand-in for SQL Server: one login's session. Runs batches and RPC calls statement by
// statement on the SQLite file of the current database and writes the results as TDS tokens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Runs each T-SQL statement by having Translator rewrite it for SQLite on the session's own
    /// connection to the current database's file, then types the rows and writes them as TDS
    /// tokens; control flow, variables, TRY/CATCH and error mapping are handled here. The catalog
    /// views are temp views over SQLite's schema and the __standin tables, so object ids are SQLite
    /// row ids plus fixed offsets per object kind rather than SQL Server's ids, and every object
    /// sits in schema dbo.
    /// </summary>
    sealed class Var { public SqlType Type; public object Value; }

    sealed class Scope
    {
        public readonly Dictionary<string, Var> Vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, string> TableVars = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Proc;
    }

    sealed class ReturnSignal : Exception { public int? Status; }
    sealed class LoopSignal : Exception { public bool Break; }

    sealed partial class Session : IDisposable
    {
        readonly Server server;
        readonly string user;
        readonly int spid;
        public string Database;
        SqliteConnection conn;
        TokenWriter w;
        Scope scope = new Scope();
        int procDepth;
        int tranCount;
        long? lastIdentity;
        long rowCount;
        bool noCount;
        SqlError lastError;
        readonly Dictionary<string, Dictionary<string, SqlType>> columnCache = new Dictionary<string, Dictionary<string, SqlType>>(StringComparer.OrdinalIgnoreCase);
        long schemaVersion;
        Dictionary<string, SqlType> currentColumns;

        public Session(Server server, string user)
        {
            this.server = server;
            this.user = user;
            spid = server.Register(this);
        }

        public void Log(string s) { if (server.LogEnabled) Console.WriteLine("[" + spid + "] " + s); }

        public void Dispose()
        {
            server.ReleaseAppLocks(this, true);
            server.Unregister(this);
            conn?.Dispose();
            conn = null;
        }

        /// <summary>Switches to a database; the error text, or null.</summary>
        public string Use(string db)
        {
            string file = server.FileOf(db);
            if (file == null) return "Database '" + db + "' does not exist. Make sure that the name is entered correctly.";
            if (server.UserAccess(db) == "SINGLE_USER" && server.InUse(db, this))
                return "Database '" + db + "' is already open and can only have one user at a time.";
            // Changing database here rolls back any open transaction, because the old connection
            // is closed, while SQL Server's USE leaves the transaction open.
            if (tranCount > 0) { try { Server.Exec(conn, "ROLLBACK"); } catch { } tranCount = 0; }
            conn?.Dispose();
            attached.Clear();
            catalogs.Clear();
            Database = server.CanonicalName(db);
            conn = Server.Open(file);
            busyMs = 15000;
            EnsureMeta(conn);
            columnCache.Clear();
            Functions.Register(this, conn);
            if (!Database.Equals("master", StringComparison.OrdinalIgnoreCase))
            {
                using var cmd = conn.CreateCommand();
                cmd.CommandText = "ATTACH DATABASE @f AS mcat";
                cmd.Parameters.AddWithValue("@f", server.MasterPath);
                cmd.ExecuteNonQuery();
                Server.Exec(conn, "CREATE TEMP VIEW sys_databases AS SELECT * FROM mcat.sys_databases; CREATE TEMP VIEW sysdatabases AS SELECT * FROM mcat.sysdatabases;"
                    + "CREATE TEMP VIEW sys_database_recovery_status AS SELECT * FROM mcat.sys_database_recovery_status; CREATE TEMP VIEW sys_master_files AS SELECT * FROM mcat.sys_master_files;");
            }
            Server.Exec(conn, SysViews + "CREATE TEMP VIEW sys_database_files AS SELECT file_id, type, type_desc, name, physical_name, state, size FROM sys_master_files WHERE database_id = __db_id(NULL);");
            return null;
        }

        public static void EnsureMeta(SqliteConnection c) => Server.Exec(c, @"
CREATE TABLE IF NOT EXISTS __standin_columns(tbl TEXT COLLATE NOCASE, ord INT, col TEXT COLLATE NOCASE, type TEXT, nullable INT, is_identity INT, def TEXT,
  default_name TEXT, default_def TEXT, PRIMARY KEY(tbl, col));
CREATE TABLE IF NOT EXISTS __standin_constraints(tbl TEXT COLLATE NOCASE, name TEXT COLLATE NOCASE, kind TEXT, def TEXT, ref_tbl TEXT);
CREATE TABLE IF NOT EXISTS __standin_procs(name TEXT COLLATE NOCASE PRIMARY KEY, source TEXT, create_date TEXT);
CREATE TABLE IF NOT EXISTS __standin_triggers(name TEXT COLLATE NOCASE PRIMARY KEY, tbl TEXT COLLATE NOCASE, source TEXT, sql TEXT);
CREATE TABLE IF NOT EXISTS __standin_extprops(class TINYINT, major_id INT, minor_id INT, name NVARCHAR(128) COLLATE NOCASE, value SQL_VARIANT, PRIMARY KEY(class, major_id, minor_id, name));");

        /// <summary>
        /// A table with an identity column is shown with a clustered primary key named PK_ plus the
        /// table name on that column, whether or not one was declared; SQL Server creates no key
        /// for an identity column on its own. Every other SQLite index is reported as NONCLUSTERED.
        /// </summary>
        const string SysViews = @"
CREATE TEMP VIEW sys_objects AS
  SELECT m.rowid AS object_id, m.name AS name, 1 AS schema_id, 0 AS parent_object_id, CASE m.type WHEN 'table' THEN 'U' ELSE 'V' END AS type,
    CASE m.type WHEN 'table' THEN 'USER_TABLE' ELSE 'VIEW' END AS type_desc, 0 AS is_ms_shipped
  FROM main.sqlite_master m WHERE m.type IN ('table','view') AND m.name NOT LIKE 'sqlite%' AND m.name NOT LIKE '\_\_standin%' ESCAPE '\'
  UNION ALL SELECT 1000000 + p.rowid, p.name, 1, 0, 'P', 'SQL_STORED_PROCEDURE', 0 FROM main.__standin_procs p
  UNION ALL SELECT 2000000 + c.rowid, c.name, 1, (SELECT m.rowid FROM main.sqlite_master m WHERE m.name = c.tbl AND m.type = 'table'), c.kind,
    CASE c.kind WHEN 'F' THEN 'FOREIGN_KEY_CONSTRAINT' WHEN 'D' THEN 'DEFAULT_CONSTRAINT' WHEN 'PK' THEN 'PRIMARY_KEY_CONSTRAINT' ELSE 'UNIQUE_CONSTRAINT' END, 0
  FROM main.__standin_constraints c
  UNION ALL SELECT 3000000 + g.rowid, g.name, 1, (SELECT m.rowid FROM main.sqlite_master m WHERE m.name = g.tbl AND m.type = 'table'), 'TR', 'SQL_TRIGGER', 0
  FROM main.__standin_triggers g;
CREATE TEMP VIEW sys_triggers AS SELECT o.name AS name, o.object_id AS object_id, o.parent_object_id AS parent_id, 1 AS parent_class, 0 AS is_disabled,
  0 AS is_instead_of_trigger, 'TR' AS type FROM sys_objects o WHERE o.type = 'TR';
CREATE TEMP VIEW sys_tables AS SELECT * FROM sys_objects WHERE type = 'U';
CREATE TEMP VIEW sys_views AS SELECT * FROM sys_objects WHERE type = 'V';
CREATE TEMP VIEW sys_procedures AS SELECT * FROM sys_objects WHERE type = 'P';
CREATE TEMP VIEW sys_foreign_keys AS SELECT o.*, (SELECT m.rowid FROM main.sqlite_master m WHERE m.name = c.ref_tbl AND m.type = 'table') AS referenced_object_id
  FROM sys_objects o JOIN main.__standin_constraints c ON o.object_id = 2000000 + c.rowid WHERE o.type = 'F';
CREATE TEMP VIEW sys_default_constraints AS SELECT o.*, c.default_def AS definition, c.ord AS parent_column_id
  FROM sys_objects o JOIN main.__standin_columns c ON o.name = c.default_name WHERE o.type = 'D';
CREATE TEMP VIEW sys_extended_properties AS SELECT class, major_id, minor_id, name, value FROM main.__standin_extprops;
CREATE TEMP VIEW sys_schemas AS SELECT 1 AS schema_id, 'dbo' AS name;
CREATE TEMP VIEW sys_columns AS
  SELECT o.object_id AS object_id, c.col AS name, c.ord AS column_id, __type_id(c.type) AS system_type_id, __type_id(c.type) AS user_type_id,
    __max_length(c.type) AS max_length, __precision(c.type) AS precision, __scale(c.type) AS scale, c.nullable AS is_nullable,
    c.is_identity AS is_identity, 0 AS is_computed, 0 AS is_rowguidcol
  FROM main.__standin_columns c JOIN sys_objects o ON o.name = c.tbl AND o.type = 'U';
CREATE TEMP VIEW sys_indexes AS
  SELECT o.object_id AS object_id, m.name AS name, m.rowid AS index_id, 2 AS type, 'NONCLUSTERED' AS type_desc,
    CASE WHEN m.sql LIKE 'CREATE UNIQUE%' THEN 1 ELSE 0 END AS is_unique, 0 AS is_primary_key, 0 AS is_unique_constraint, 0 AS is_disabled, NULL AS filter_definition
  FROM main.sqlite_master m JOIN sys_objects o ON o.name = m.tbl_name AND o.type = 'U' WHERE m.type = 'index' AND m.sql IS NOT NULL
  UNION ALL SELECT o.parent_object_id, o.name, o.object_id, CASE o.type WHEN 'PK' THEN 1 ELSE 2 END, CASE o.type WHEN 'PK' THEN 'CLUSTERED' ELSE 'NONCLUSTERED' END,
    1, CASE o.type WHEN 'PK' THEN 1 ELSE 0 END, CASE o.type WHEN 'UQ' THEN 1 ELSE 0 END, 0, NULL
  FROM sys_objects o WHERE o.type IN ('PK','UQ')
  UNION ALL SELECT o.object_id, 'PK_' || o.name, 1, 1, 'CLUSTERED', 1, 1, 0, 0, NULL
  FROM sys_objects o JOIN main.__standin_columns c ON c.tbl = o.name AND c.is_identity = 1 WHERE o.type = 'U';
CREATE TEMP VIEW sys_index_columns AS
  SELECT i.object_id AS object_id, i.index_id AS index_id, c.ord AS column_id, ii.seqno + 1 AS key_ordinal, 0 AS is_included_column, 0 AS is_descending_key
  FROM sys_indexes i JOIN main.sqlite_master m ON m.type = 'index' AND m.name = i.name JOIN pragma_index_info(m.name) ii
  JOIN main.__standin_columns c ON c.tbl = m.tbl_name AND c.col = ii.name
  UNION ALL SELECT o.object_id, 1, c.ord, 1, 0, 0 FROM sys_objects o JOIN main.__standin_columns c ON c.tbl = o.name AND c.is_identity = 1 WHERE o.type = 'U';
CREATE TEMP VIEW sys_key_constraints AS SELECT * FROM sys_objects WHERE type IN ('PK','UQ');
CREATE TEMP VIEW sys_check_constraints AS SELECT * FROM sys_objects WHERE type = 'C';
CREATE TEMP VIEW sys_types AS SELECT __type_name(column1) AS name, __type_id(column1) AS system_type_id, __type_id(column1) AS user_type_id, 4 AS schema_id,
  __max_length(column1) AS max_length, __precision(column1) AS precision, __scale(column1) AS scale, 1 AS is_nullable, 0 AS is_user_defined, 0 AS is_table_type
  FROM (VALUES ('bigint'), ('int'), ('smallint'), ('tinyint'), ('bit'), ('decimal(38,38)'), ('money'), ('float'), ('real'), ('datetime'), ('date'), ('time'), ('datetimeoffset'),
    ('char(8000)'), ('varchar(8000)'), ('text'), ('nchar(4000)'), ('nvarchar(4000)'), ('ntext'), ('binary(8000)'), ('varbinary(8000)'), ('image'), ('uniqueidentifier'), ('xml'), ('sql_variant'));
CREATE TEMP VIEW sys_partitions AS SELECT o.object_id AS partition_id, o.object_id AS object_id, 1 AS partition_number, __table_rows('main.', o.name) AS rows,
  CASE WHEN EXISTS (SELECT 1 FROM main.__standin_columns c WHERE c.tbl = o.name AND c.is_identity = 1) THEN 1 ELSE 0 END AS index_id FROM sys_objects o WHERE o.type = 'U';
CREATE TEMP VIEW sys_allocation_units AS SELECT x.*, x.total_pages AS used_pages, x.total_pages AS data_pages FROM (SELECT o.object_id AS allocation_unit_id, 1 AS type,
  'IN_ROW_DATA' AS type_desc, o.object_id AS container_id, 1 AS data_space_id, __table_pages('main.', o.name) AS total_pages FROM sys_objects o WHERE o.type = 'U') x;
CREATE TEMP VIEW sys_identity_columns AS SELECT c.* FROM sys_columns c WHERE c.is_identity = 1;
CREATE TEMP VIEW sys_sql_modules AS SELECT o.object_id AS object_id, COALESCE((SELECT p.source FROM main.__standin_procs p WHERE 1000000 + p.rowid = o.object_id),
  (SELECT m.sql FROM main.sqlite_master m WHERE m.type = 'view' AND m.rowid = o.object_id)) AS definition FROM sys_objects o WHERE o.type IN ('P','V');
CREATE TEMP VIEW INFORMATION_SCHEMA_TABLES AS SELECT __db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME,
  CASE type WHEN 'U' THEN 'BASE TABLE' ELSE 'VIEW' END AS TABLE_TYPE FROM sys_objects WHERE type IN ('U','V');
CREATE TEMP VIEW INFORMATION_SCHEMA_COLUMNS AS SELECT __db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, c.tbl AS TABLE_NAME, c.col AS COLUMN_NAME,
  c.ord AS ORDINAL_POSITION, c.default_def AS COLUMN_DEFAULT, CASE c.nullable WHEN 1 THEN 'YES' ELSE 'NO' END AS IS_NULLABLE, __type_name(c.type) AS DATA_TYPE,
  __char_length(c.type) AS CHARACTER_MAXIMUM_LENGTH, __precision(c.type) AS NUMERIC_PRECISION, __scale(c.type) AS NUMERIC_SCALE
  FROM main.__standin_columns c;
CREATE TEMP VIEW INFORMATION_SCHEMA_ROUTINES AS SELECT __db_name() AS ROUTINE_CATALOG, 'dbo' AS ROUTINE_SCHEMA, name AS ROUTINE_NAME,
  'PROCEDURE' AS ROUTINE_TYPE FROM main.__standin_procs;";

        public string HostName = "", AppName = "";
        public int ClientPid;
        public int Spid => spid;
        public byte[] ContextInfo;
        readonly List<string> attached = new List<string>(); // least recently used first

        /// <summary>True while a request of this session runs; false while it waits for its client.</summary>
        public volatile bool Running;
        int busyMs = 15000;

        /// <summary>
        /// SQL Server locks rows, SQLite the whole file: a client that keeps a write transaction open on one
        /// connection while it writes other rows on a second one (the program's number reservation) would wait
        /// the full timeout. When the holder is an idle session of the same client, the wait ends after a second.
        /// </summary>
        public void BeginRequest()
        {
            Running = true;
            bool sameClientHolds = server.Sessions().Any(x => x != this && !x.Running && x.TranCount > 0 && x.ClientPid == ClientPid && x.HostName == HostName);
            // SQL Server's default lock timeout is -1, so it waits as long as it takes; here a
            // blocked statement gives up after 15 seconds, or after 1 second when the same
            // client's idle session holds a transaction, and MapError turns SQLite's busy error
            // into error 1222.
            int ms = sameClientHolds ? 1000 : 15000;
            if (ms == busyMs || conn == null) return;
            Server.Exec(conn, "PRAGMA busy_timeout=" + ms);
            busyMs = ms;
        }

        public bool IsCurrentDatabase(string db) => string.Equals(db, Database, StringComparison.OrdinalIgnoreCase);

        int AttachedAt(string db) => attached.FindIndex(x => x.Equals(db, StringComparison.OrdinalIgnoreCase));

        public bool HasAttached(string db) => AttachedAt(db) >= 0;

        public void Detach(string db)
        {
            if (AttachedAt(db) is int at && at < 0) return;
            attached.RemoveAt(at);
            Server.Exec(conn, "DETACH DATABASE \"" + db.Replace("\"", "\"\"") + "\"");
        }

        /// <summary>Attaches another database's file under its name, for three-part names.</summary>
        public string Attach(string db)
        {
            if (AttachedAt(db) is int at && at >= 0) { db = attached[at]; attached.RemoveAt(at); attached.Add(db); return db; }
            string file = server.FileOf(db);
            if (file == null) throw new SqlError(911, "Database '" + db + "' does not exist. Make sure that the name is entered correctly.");
            if (db.Equals("master", StringComparison.OrdinalIgnoreCase)) return "mcat";
            // SQLite attaches at most ten files (mcat among them): a long-lived session that has read
            // many books lets the one used longest ago go first, outside a transaction.
            if (attached.Count >= 8 && tranCount == 0) Detach(attached[0]);
            using var cmd = conn.CreateCommand();
            cmd.CommandText = "ATTACH DATABASE @f AS " + "\"" + db.Replace("\"", "\"\"") + "\"";
            cmd.Parameters.AddWithValue("@f", file);
            cmd.ExecuteNonQuery();
            attached.Add(db);
            return db;
        }

        readonly HashSet<string> catalogs = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>A catalog view of another database (db.sys.columns): the session's own views, made over that database's attached file.</summary>
        public string CatalogView(string db, string view)
        {
            string schema = Attach(db);
            if (catalogs.Add(schema))
                Server.Exec(conn, System.Text.RegularExpressions.Regex.Replace(SysViews.Replace("main.", Q(schema) + ".").Replace("__db_name()", Lit(db))
                    .Replace("pragma_index_info(m.name)", "pragma_index_info(m.name, " + Lit(schema) + ")"), @"\b(sys_|INFORMATION_SCHEMA_)\w+", m => "\"" + schema + "." + m.Value + "\""));
            return schema + "." + view;
        }

        /// <summary>The schema whose catalog views this session made for another database, or null.</summary>
        public string CatalogOf(string db) => db != null && HasAttached(db) && catalogs.Contains(db) ? db : null;
        public Action Kill;

        /// <summary>sys.sysprocesses and sys.dm_exec_sessions as temp tables of the server's current sessions.</summary>
        void RefreshSessionTables()
        {
            Server.Exec(conn, @"CREATE TEMP TABLE IF NOT EXISTS sys_sysprocesses(spid SMALLINT, dbid SMALLINT, loginame NCHAR(128), hostname NCHAR(128), program_name NCHAR(128), hostprocess NCHAR(10), status NCHAR(30));
                CREATE TEMP TABLE IF NOT EXISTS sys_dm_exec_sessions(session_id SMALLINT, database_id SMALLINT, is_user_process BIT, login_name NVARCHAR(128), host_name NVARCHAR(128), program_name NVARCHAR(128), status NVARCHAR(30));
                CREATE TEMP VIEW IF NOT EXISTS sysprocesses AS SELECT * FROM sys_sysprocesses;
                DELETE FROM sys_sysprocesses; DELETE FROM sys_dm_exec_sessions;");
            foreach (var x in server.Sessions())
            {
                // Every session is listed as runnable and running whatever it is doing, where SQL
                // Server shows an idle session as sleeping.
                var id = Convert.ToInt64(RunScalar("SELECT database_id FROM sys_databases WHERE name = @n", ("@n", x.Database ?? "master")) ?? 1L);
                Run("INSERT INTO sys_sysprocesses VALUES(@s, @d, @l, @h, @p, @pid, 'runnable')", ("@s", x.Spid), ("@d", id), ("@l", x.User), ("@h", x.HostName), ("@p", x.AppName), ("@pid", x.ClientPid.ToString()));
                Run("INSERT INTO sys_dm_exec_sessions VALUES(@s, @d, 1, @l, @h, @p, 'running')", ("@s", x.Spid), ("@d", id), ("@l", x.User), ("@h", x.HostName), ("@p", x.AppName));
            }
        }

        /// <summary>sys.parameters as a temp table of the kept procedures' parameters, read from their headers.</summary>
        void RefreshParameters()
        {
            Server.Exec(conn, @"CREATE TEMP TABLE IF NOT EXISTS sys_parameters(object_id INT, name NVARCHAR(128), parameter_id INT, system_type_id TINYINT, user_type_id INT,
                max_length SMALLINT, precision TINYINT, scale TINYINT, is_output BIT, has_default_value BIT); DELETE FROM sys_parameters;");
            var procs = new List<(long id, string name, string source)>();
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT 1000000 + rowid, name, source FROM main.__standin_procs";
                using var r = cmd.ExecuteReader();
                while (r.Read()) procs.Add((r.GetInt64(0), r.GetString(1), r.GetString(2)));
            }
            foreach (var p in procs)
            {
                var sc = new Scope();
                var info = new List<(string name, List<Token> def, bool output)>();
                try { ProcHeader(p.name, p.source, sc, info); } catch (SqlError) { continue; }
                for (int i = 0; i < info.Count; i++)
                    Run("INSERT INTO sys_parameters VALUES(@o, @n, @i, __type_id(@t), __type_id(@t), __max_length(@t), __precision(@t), __scale(@t), @out, @def)", ("@o", p.id), ("@n", info[i].name),
                        ("@i", i + 1), ("@t", sc.Vars[info[i].name].Type.ToString()), ("@out", info[i].output ? 1 : 0), ("@def", info[i].def != null ? 1 : 0));
            }
        }

        // ---------------------------------------------------------------- entry points

        /// <summary>The reset a pooled connection asks for: variables, options, transaction and database.</summary>
        public void Reset(string loginDb, bool endTran, TokenWriter writer)
        {
            if (endTran && tranCount > 0) { try { Server.Exec(conn, "ROLLBACK"); } catch (SqliteException) { } tranCount = 0; }
            scope = new Scope();
            noCount = false;
            fmtOnly = false;
            lastIdentity = null;
            // the pooled connection's next user sees none of the last one's #temp tables
            var temps = new List<string>();
            using (var cmd = conn.CreateCommand())
            {
                cmd.CommandText = "SELECT name FROM temp.sqlite_master WHERE type = 'table' AND substr(name, 1, 1) = '#'";
                using var r = cmd.ExecuteReader();
                while (r.Read()) temps.Add(r.GetString(0));
            }
            foreach (var name in temps) Server.Exec(conn, "DROP TABLE temp." + Q(name));
            if (temps.Count > 0) Invalidate();
            if (!string.Equals(Database, loginDb, StringComparison.OrdinalIgnoreCase) && server.FileOf(loginDb) != null)
            {
                string old = Database;
                Use(loginDb);
                writer.EnvChange(1, Database, old);
            }
        }

        public void RunBatch(string sql, TokenWriter writer)
        {
            w = writer;
            scope = new Scope();
            procDepth = 0;
            Log("batch: " + sql);
            try
            {
                var stmts = Parser.Parse(sql);
                ExecList(stmts);
            }
            catch (SqlError e) { SendError(e); }
            catch (SqliteException e) { SendError(MapError(e, sql)); }
            catch (Exception e) when (!(e is ReturnSignal || e is LoopSignal)) { SendError(new SqlError(50000, "SQL Server stand-in failed: " + e.Message)); }
            catch (ReturnSignal) { }
            catch (LoopSignal) { }
            DropTableVars(scope);
            w.Done(0, 0, 0, false);
        }

        public void RunRpc(string name, List<RpcParam> ps, TokenWriter writer, bool last)
        {
            w = writer;
            procDepth = 0;
            int more = last ? 0 : 1;
            Log("rpc " + name + " " + string.Join(", ", ps.Select(p => p.Name + "=" + p.Value)));
            try
            {
                string bare = BareName(name);
                if (bare.Equals("sp_reset_connection", StringComparison.OrdinalIgnoreCase))
                {
                    // This path only rolls back an open transaction; unlike SQL Server's
                    // sp_reset_connection and unlike Reset, it keeps the session's #temp tables,
                    // NOCOUNT and other SET state.
                    if (tranCount > 0) { Server.Exec(conn, "ROLLBACK"); tranCount = 0; }
                    w.Done(more, 0, 0, false, 0xFE);
                    return;
                }
                if (bare.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
                {
                    if (ps.Count == 0 || !(ps[0].Value is string stmt)) throw new SqlError(214, "Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'.");
                    var sc = new Scope { Proc = "sp_executesql" };
                    if (ps.Count > 1 && ps[1].Value is string defs) DeclareParams(sc, Lexer.Lex(defs));
                    for (int i = 2; i < ps.Count; i++)
                    {
                        var p = ps[i];
                        if (!sc.Vars.TryGetValue(p.Name, out var v)) sc.Vars[p.Name] = v = new Var { Type = p.Type };
                        v.Value = Coerce(p.Value, v.Type);
                    }
                    var saved = scope;
                    scope = sc;
                    procDepth = 1;
                    try
                    {
                        try { ExecList(Parser.Parse(stmt)); }
                        catch (ReturnSignal) { }
                    }
                    finally { DropTableVars(sc); scope = saved; procDepth = 0; }
                    int ord = 0;
                    foreach (var p in ps)
                    {
                        if (p.Output && sc.Vars.TryGetValue(p.Name, out var v))
                            w.ReturnValue(ord, p.Name, (v.Type ?? p.Type).ForResult(false), v.Value);
                        ord++;
                    }
                    w.ReturnStatus(0);
                    w.Done(more, 0, 0, false, 0xFE);
                    return;
                }
                var args = ps.Select(p => new ProcArg { Name = string.IsNullOrEmpty(p.Name) ? null : p.Name, Value = p.Value, Type = p.Type, Output = p.Output }).ToList();
                int status = CallProc(bare, args);
                w.ReturnStatus(status);
                for (int i = 0; i < args.Count; i++)
                    if (args[i].Output) w.ReturnValue(i, ps[i].Name, (args[i].OutType ?? args[i].Type).ForResult(false), args[i].OutValue);
                w.Done(more, 0, 0, false, 0xFE);
            }
            catch (SqlError e)
            {
                SendError(e, final: false);
                w.Done(2 | more, 0, 0, false, 0xFE);
            }
            catch (ReturnSignal) { w.Done(more, 0, 0, false, 0xFE); }
            catch (Exception e)
            {
                var err = e is SqliteException se ? MapError(se, name) : new SqlError(50000, "SQL Server stand-in failed: " + e.Message);
                SendError(err, final: false);
                w.Done(2 | more, 0, 0, false, 0xFE);
            }
        }

        void SendError(SqlError e, bool final = true)
        {
            Log("error " + e.Number + ": " + e.Message);
            w.Error(e.Number, e.Class, e.Message, scope?.Proc);
            if (final) w.Done(2 | 1, 0, 0, false, procDepth > 0 ? (byte)0xFF : (byte)0xFD);
        }

        void StmtDone(int curCmd, long count, bool hasCount)
        {
            w.Done(1, curCmd, count, hasCount && !noCount, procDepth > 0 ? (byte)0xFF : (byte)0xFD);
        }

        // ---------------------------------------------------------------- control flow

        void ExecList(List<Stmt> list)
        {
            foreach (var st in list) Exec(st);
        }

        void Exec(Stmt st)
        {
            switch (st)
            {
                case BlockStmt b: ExecList(b.Body); break;
                case IfStmt i:
                    if (Truth(i.Cond)) Exec(i.Then);
                    else if (i.Else != null) Exec(i.Else);
                    break;
                case WhileStmt wh:
                    // The loop is stopped with error 50000 after about a million passes, a limit
                    // SQL Server does not have.
                    for (int guard = 0; Truth(wh.Cond); guard++)
                    {
                        if (guard > 1000000) throw new SqlError(50000, "WHILE loop runs away.");
                        try { Exec(wh.Body); }
                        catch (LoopSignal ls) { if (ls.Break) break; }
                    }
                    break;
                case TryStmt t:
                    tryDepth++;
                    try { Exec(t.Try); }
                    catch (SqlError e)
                    {
                        tryDepth--;
                        lastError = e;
                        Exec(t.Catch);
                        break;
                    }
                    tryDepth--;
                    break;
                case SqlStmt s:
                    try
                    {
                        try { Simple(s); errorNumber = 0; }
                        catch (SqliteException e) when (e.SqliteExtendedErrorCode == 517 && RestartUnwrittenTran())
                        {
                            try { Simple(s); errorNumber = 0; } catch (SqliteException e2) { throw MapError(e2, s.Source); }
                        }
                        catch (SqliteException e) { throw MapError(e, s.Source); }
                        catch (InvalidCastException e) { throw new SqlError(245, e.Message); }
                        catch (FormatException e) { throw new SqlError(245, "Conversion failed: " + e.Message); }
                        catch (OverflowException e) { throw new SqlError(8115, "Arithmetic overflow error: " + e.Message); }
                        catch (Exception e) when (!(e is SqlError || e is ReturnSignal || e is LoopSignal))
                        { throw new SqlError(50000, "SQL Server stand-in failed on " + Short(s.Source) + ": " + e.Message); }
                    }
                    catch (SqlError e) when (!e.BatchAbort && tryDepth == 0)
                    {
                        lastError = e;
                        errorNumber = e.Number;
                        SendError(e);
                    }
                    break;
            }
        }

        int tryDepth;
        int errorNumber;
        public int TranCount => tranCount;

        bool Truth(List<Token> cond)
        {
            var toks = new List<Token> { Token.W("SELECT"), Token.W("CASE"), Token.W("WHEN") };
            toks.AddRange(cond);
            toks.AddRange(Lexer.Lex("THEN 1 ELSE 0 END"));
            try
            {
                var r = Query(toks);
                return r.Rows.Count > 0 && Convert.ToInt64(r.Rows[0][0]) == 1;
            }
            catch (SqliteException e) { throw MapError(e, Lexer.Render(cond)); }
        }

        // ---------------------------------------------------------------- errors

        SqlError MapError(SqliteException e, string source)
        {
            if (e.SqliteExtendedErrorCode == 1811) // RAISE(ABORT, ...) of a trigger kept from CREATE TRIGGER
            {
                int q1 = e.Message.IndexOf('\''), q2 = e.Message.LastIndexOf('\'');
                return new SqlError(50000, q2 > q1 ? e.Message.Substring(q1 + 1, q2 - q1 - 1) : e.Message, 16, false);
            }
            string m = e.Message;
            string msg = m.Contains("': ") ? m.Substring(m.IndexOf("': ", StringComparison.Ordinal) + 3) : m;
            string after(string p) => msg.Substring(msg.IndexOf(p, StringComparison.Ordinal) + p.Length).Trim().TrimEnd('.', '\'');
            if (msg.Contains("no such table:")) return new SqlError(208, "Invalid object name '" + Unview(after("no such table:")) + "'.");
            if (msg.Contains("no such column:")) return new SqlError(207, "Invalid column name '" + after("no such column:") + "'.");
            if (msg.Contains("no such function:")) return new SqlError(195, "'" + after("no such function:") + "' is not a recognized built-in function name.");
            if (msg.Contains("UNIQUE constraint failed:") || e.SqliteExtendedErrorCode == 1555 || e.SqliteExtendedErrorCode == 2067)
            {
                string cols = msg.Contains("failed:") ? after("failed:") : "";
                string tbl = cols.Contains('.') ? cols.Substring(0, cols.IndexOf('.')) : cols;
                // SQL Server's message 2627 names the violated constraint; this one names the
                // failing columns as SQLite reports them instead.
                return new SqlError(2627, "Violation of PRIMARY KEY or UNIQUE KEY constraint on " + cols + ". Cannot insert duplicate key in object 'dbo." + tbl + "'. The statement has been terminated.", 14, false);
            }
            if (msg.Contains("NOT NULL constraint failed:"))
            {
                string col = after("failed:");
                string tbl = col.Contains('.') ? col.Substring(0, col.IndexOf('.')) : "";
                if (col.Contains('.')) col = col.Substring(col.IndexOf('.') + 1);
                return new SqlError(515, "Cannot insert the value NULL into column '" + col + "', table '" + Database + ".dbo." + tbl + "'; column does not allow nulls. The statement has been terminated.", 16, false);
            }
            // The 547 message leaves out the constraint, table and column that SQL Server names.
            if (msg.Contains("FOREIGN KEY constraint failed"))
                return new SqlError(547, "The statement conflicted with a FOREIGN KEY or REFERENCE constraint in database \"" + Database + "\". The statement has been terminated.", 16, false);
            if (msg.Contains("CHECK constraint failed"))
                return new SqlError(547, "The statement conflicted with the CHECK constraint " + after("failed:") + ". The statement has been terminated.", 16, false);
            if (msg.Contains("already exists"))
                return new SqlError(2714, "There is already an object named " + msg.Substring(msg.IndexOf(' ') + 1).Replace(" already exists", "") + " in the database.");
            if (msg.Contains("syntax error") || msg.Contains("incomplete input"))
                return new SqlError(102, "Incorrect syntax (SQL Server stand-in could not translate the statement: " + Short(source) + "): " + msg);
            if (e.SqliteErrorCode == 5 || e.SqliteErrorCode == 6)
                return new SqlError(1222, "Lock request time out period exceeded.");
            return new SqlError(50000, "SQL Server stand-in could not run the statement " + Short(source) + ": " + msg);
        }

        static string Unview(string n)
        {
            n = n.Trim('"');
            if (n.Contains(".sys_")) n = n.Replace(".sys_", ".sys.");
            if (n.StartsWith("sys_")) return "sys." + n.Substring(4);
            if (n.StartsWith("INFORMATION_SCHEMA_")) return "INFORMATION_SCHEMA." + n.Substring(19);
            if (n.StartsWith("main.")) n = n.Substring(5);
            return n;
        }

        static string Short(string s) { s = s.Replace("\r", " ").Replace("\n", " "); return s.Length > 300 ? s.Substring(0, 300) + "..." : s; }

        static SqlError CannotTranslate(SqlStmt s) =>
            new SqlError(50000, "SQL Server stand-in cannot translate this statement: " + Short(s.Source));

        // ---------------------------------------------------------------- variables

        public SqlType VarType(string name) => scope.Vars.TryGetValue(name, out var v) ? v.Type : null;

        /// <summary>The temp table behind a table variable of the current scope, or null.</summary>
        public string TableVar(string name) => scope.TableVars.TryGetValue(name, out var n) ? n : null;

        int tableVarCount;

        /// <summary>DECLARE @t TABLE (...): a temp table that lives as long as the batch or procedure.</summary>
        void DeclareTable(List<Token> t)
        {
            string name = t[1].Text;
            string temp = "__tv" + (++tableVarCount) + "_" + name.TrimStart('@');
            var create = new List<Token> { Token.W("CREATE"), Token.W("TABLE"), new Token { Kind = Tk.Word, Text = "#" + temp, Space = true } };
            create.AddRange(t.GetRange(3, t.Count - 3));
            CreateTable(create, 2);
            scope.TableVars[name] = "#" + temp;
        }

        void DropTableVars(Scope sc)
        {
            foreach (var n in sc.TableVars.Values)
                try { Server.Exec(conn, "DROP TABLE IF EXISTS temp.\"" + n + "\""); } catch (SqliteException) { }
            if (sc.TableVars.Count > 0) Invalidate();
            sc.TableVars.Clear();
        }

        public SqlType ColumnType(string column) =>
            currentColumns != null && currentColumns.TryGetValue(column, out var t) ? t : null;

        static string BareName(string n)
        {
            var toks = Lexer.Lex(n);
            var last = toks.LastOrDefault(x => x.IsName);
            return last == null ? n : last.Name;
        }

        /// <summary>Declares "@a int, @b nvarchar(10) = N'x' OUTPUT" style lists (parameters or DECLARE).</summary>
        void DeclareParams(Scope sc, List<Token> t, List<(string name, List<Token> def, bool output)> info = null)
        {
            foreach (var part in SplitTop(t, 0, t.Count))
            {
                if (part.Count == 0) continue;
                int i = 0;
                if (part[i].Kind != Tk.Var) throw new SqlError(102, "Incorrect syntax near '" + part[i] + "'.");
                string name = part[i++].Text;
                if (i < part.Count && part[i].Is("AS")) i++;
                int ts = i;
                while (i < part.Count && !part[i].IsOp("=") && !part[i].Is("OUTPUT") && !part[i].Is("OUT") && !part[i].Is("READONLY") && !part[i].Is("VARYING")) i++;
                var typeToks = part.GetRange(ts, i - ts);
                if (typeToks.Count > 0 && typeToks[0].Is("TABLE"))
                    throw new SqlError(50000, "SQL Server stand-in cannot translate table variable " + name + ".");
                var type = Translator.ParseType(typeToks);
                List<Token> def = null;
                bool output = false;
                while (i < part.Count)
                {
                    if (part[i].IsOp("="))
                    {
                        int e = i + 1;
                        while (e < part.Count && !part[e].Is("OUTPUT") && !part[e].Is("OUT") && !part[e].Is("READONLY")) e++;
                        def = part.GetRange(i + 1, e - i - 1);
                        i = e;
                        continue;
                    }
                    if (part[i].Is("OUTPUT") || part[i].Is("OUT")) output = true;
                    i++;
                }
                var v = new Var { Type = type };
                sc.Vars[name] = v;
                if (def != null && info == null) v.Value = Coerce(Eval(def), type);
                info?.Add((name, def, output));
            }
        }

        static List<List<Token>> SplitTop(List<Token> t, int from, int to)
        {
            var parts = new List<List<Token>> { new List<Token>() };
            int d = 0;
            for (int i = from; i < to; i++)
            {
                if (t[i].Kind == Tk.LParen) d++;
                if (t[i].Kind == Tk.RParen) d--;
                if (d == 0 && t[i].Kind == Tk.Comma) { parts.Add(new List<Token>()); continue; }
                parts[parts.Count - 1].Add(t[i]);
            }
            return parts;
        }

        /// <summary>Value of an expression, evaluated by SQLite.</summary>
        object Eval(List<Token> expr)
        {
            var toks = new List<Token> { Token.W("SELECT") };
            toks.AddRange(expr);
            var r = Query(toks);
            return r.Rows.Count > 0 ? r.Rows[0][0] : null;
        }

        static object Coerce(object v, SqlType t)
        {
            if (v == null || v is DBNull || t == null) return v is DBNull ? null : v;
            try { return Values.FromSqlite(Values.ToSqlite(v), t); }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            { throw new SqlError(245, "Conversion failed when converting the value '" + v + "' to data type " + t + "."); }
        }

        object SpecialVar(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "@__rowcount": return rowCount;
                case "@__trancount": return (long)tranCount;
                case "@__error": return (long)errorNumber;
                case "@__spid": return (long)spid;
                case "@__version": return "Microsoft SQL Server 2008 R2 (SQL Server stand-in on SQLite) 10.50.1600.1";
                case "@__servername": return "STANDIN";
                case "@__servicename": return "MSSQLSERVER";
                case "@__language": return "us_english";
                case "@__datefirst": return 7L;
                case "@__max_precision": return 38L;
                case "@__fetch_status": return FetchStatus;
                case "@__options": return 0L;
                case "@__nestlevel": return (long)procDepth;
            }
            throw new SqlError(137, "Must declare the scalar variable \"" + name.Replace("@__", "@@") + "\".");
        }

        // ---------------------------------------------------------------- running SQL on SQLite

        sealed class Result
        {
            public List<Column> Columns = new List<Column>();
            public List<object[]> Rows = new List<object[]>();
            public long Changes;
            public bool HasColumns;
        }

        /// <summary>Translates and runs one statement; converts the rows to T-SQL typed values.</summary>
        Result Query(List<Token> tsql)
        {
            var tr = new Translator(this);
            // another session's CREATE or ALTER makes this session's column types stale
            using (var version = conn.CreateCommand())
            {
                version.CommandText = "PRAGMA schema_version";
                if (version.ExecuteScalar() is long sv && sv != schemaVersion) { Invalidate(); schemaVersion = sv; }
            }
            currentColumns = ColumnsOf(tsql);
            var hints = Hints(tsql);
            var noName = unnamed;
            var toks = tr.Pass(tsql);
            string sql = Lexer.Render(toks);
            if (sql.Contains("\"sys_sysprocesses\"") || sql.Contains("\"sys_dm_exec_sessions\"") || sql.Contains("sysprocesses")) RefreshSessionTables();
            if (sql.Contains("\"sys_parameters\"")) RefreshParameters();
            using var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            foreach (var name in toks.Where(t => t.Kind == Tk.Var).Select(t => t.Text).Distinct(StringComparer.OrdinalIgnoreCase))
            {
                object val;
                if (scope.Vars.TryGetValue(name, out var v)) val = v.Value;
                else val = SpecialVar(name);
                cmd.Parameters.AddWithValue(name, Values.ToSqlite(val));
            }
            Log("  sqlite: " + sql);
            var res = new Result();
            using (var rd = cmd.ExecuteReader())
            {
                if (rd.FieldCount > 0)
                {
                    res.HasColumns = true;
                    var raw = new List<object[]>();
                    while (rd.Read())
                    {
                        var row = new object[rd.FieldCount];
                        rd.GetValues(row);
                        raw.Add(row);
                    }
                    var schema = rd.GetSchemaTable();
                    for (int i = 0; i < rd.FieldCount; i++)
                    {
                        string bt = schema.Rows[i]["BaseTableName"] as string, bc = schema.Rows[i]["BaseColumnName"] as string;
                        SqlType type = null;
                        bool identity = false;
                        if (!string.IsNullOrEmpty(bt) && !string.IsNullOrEmpty(bc))
                        {
                            var cols = TableColumns(bt);
                            if (cols != null && cols.TryGetValue(bc, out var ct)) { type = ct; identity = IdentityColumn(bt) == bc; }
                            else if (bt == "__standin_databases" || bt.StartsWith("__standin_msdb_") || bt.StartsWith("sys_"))
                                type = SqlType.Parse(schema.Rows[i]["DataTypeName"] as string);
                        }
                        if (type == null && hints != null && i < hints.Count) type = hints[i];
                        string name = rd.GetName(i);
                        if (type == null && sql.Contains("\"sys_") && CatalogTypes.TryGetValue(name, out var catalogType)) type = SqlType.Parse(catalogType);
                        if (type == null && name.StartsWith("is_") && sql.Contains("\"sys_"))
                        { int col = i; if (raw.All(r => r[col] is DBNull || r[col] is long l && (l == 0 || l == 1))) type = SqlType.Parse("bit"); }
                        // When no table column, hint or catalog name gives the type, it is
                        // inferred from the returned values, so the same query can report
                        // different column types for different data; SQL Server derives a result
                        // column's type from the expression alone.
                        if (type == null) { int col = i; type = Values.Infer(raw.Select(r => r[col])); }
                        if (noName != null && i < noName.Count && noName[i] && noName.Count == rd.FieldCount) name = "";
                        res.Columns.Add(new Column { Name = name, Type = type, Identity = identity });
                    }
                    foreach (var r in raw)
                    {
                        for (int i = 0; i < r.Length; i++) r[i] = Values.FromSqlite(r[i], res.Columns[i].Type);
                        res.Rows.Add(r);
                    }
                    for (int i = 0; i < res.Columns.Count; i++)
                    {
                        int col = i;
                        bool longValues = res.Rows.Any(r => (r[col] is string str && str.Length > 4000) || (r[col] is byte[] b && b.Length > 8000));
                        res.Columns[i].Type = res.Columns[i].Type.ForResult(longValues);
                    }
                }
                while (rd.NextResult()) { }
                res.Changes = rd.RecordsAffected;
            }
            return res;
        }

        /// <summary>T-SQL types of the catalog views' numeric columns that a reader takes by type.</summary>
        static readonly Dictionary<string, string> CatalogTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        { ["precision"] = "tinyint", ["scale"] = "tinyint", ["max_length"] = "smallint", ["system_type_id"] = "tinyint" };

        void Send(Result r, int curCmd)
        {
            if (r.HasColumns)
            {
                w.ColMetadata(r.Columns);
                foreach (var row in r.Rows) w.Row(r.Columns, row);
                rowCount = r.Rows.Count;
                StmtDone(0xC1, r.Rows.Count, true);
            }
            else
            {
                rowCount = Math.Max(0, r.Changes);
                StmtDone(curCmd, rowCount, true);
            }
        }
    }
}
