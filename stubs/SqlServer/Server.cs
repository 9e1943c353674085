// Stand-in for SQL Server: the server's databases. master.sqlite holds the catalog
// (__standin_databases, shown as sys.databases); each database is one SQLite file beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Holds the server-wide state that all sessions share: the database catalog in master.sqlite,
    /// one SQLite file per database, the list of live sessions and the application locks, with Lock
    /// guarding the in-memory parts. Unlike SQL Server, the catalog lists only master and user
    /// databases, with no tempdb, model or msdb rows. msdb's backup history lives in tables of
    /// master.sqlite.
    /// </summary>
    sealed class Server
    {
        public readonly string DataDir;
        public readonly bool LogEnabled;
        public readonly object Lock = new object();
        readonly List<Session> sessions = new List<Session>();
        int nextSpid = 51;

        public Server(string dataDir, bool log)
        {
            DataDir = dataDir;
            LogEnabled = log;
            Directory.CreateDirectory(dataDir);
            using var c = Open(MasterPath);
            // The sys.databases view gives every database the same fixed state, compatibility
            // level, collation and SIMPLE recovery model, where SQL Server reports each database's
            // own settings.
            Exec(c, @"CREATE TABLE IF NOT EXISTS __standin_databases(name NVARCHAR(128) COLLATE NOCASE PRIMARY KEY, database_id INT, create_date DATETIME,
                service_broker_guid UNIQUEIDENTIFIER, is_read_committed_snapshot_on BIT, is_auto_close_on BIT, user_access_desc NVARCHAR(60), file_name NVARCHAR(260),
                family_guid UNIQUEIDENTIFIER);
              INSERT OR IGNORE INTO __standin_databases VALUES('master', 1, " + Translator.Now(false) + @", " + NewGuidSql + @", 0, 0, 'MULTI_USER', 'master.sqlite', " + NewGuidSql + @");
              CREATE TABLE IF NOT EXISTS __standin_msdb_backupset(backup_set_id INTEGER PRIMARY KEY AUTOINCREMENT, media_set_id INT, name NVARCHAR(128), database_name NVARCHAR(128),
                server_name NVARCHAR(128), backup_start_date DATETIME, backup_finish_date DATETIME, type CHAR(1), backup_size DECIMAL(20,0), is_copy_only BIT);
              CREATE TABLE IF NOT EXISTS __standin_msdb_backupmediafamily(media_set_id INT, family_sequence_number TINYINT, physical_device_name NVARCHAR(260));
              DROP VIEW IF EXISTS sys_databases; DROP VIEW IF EXISTS sysdatabases; DROP VIEW IF EXISTS sys_database_recovery_status; DROP VIEW IF EXISTS sys_master_files;
              CREATE VIEW sys_databases AS SELECT name, database_id, create_date, service_broker_guid, is_read_committed_snapshot_on, is_auto_close_on,
                user_access_desc, 0 AS state, 'ONLINE' AS state_desc, 100 AS compatibility_level, 'SQL_Latin1_General_CP1_CI_AS' AS collation_name,
                'SIMPLE' AS recovery_model_desc, 0 AS is_read_only FROM __standin_databases;
              CREATE VIEW sysdatabases AS SELECT name, database_id AS dbid, create_date AS crdate, __data_file(file_name) AS filename FROM __standin_databases;
              CREATE VIEW sys_database_recovery_status AS SELECT database_id, family_guid FROM __standin_databases;
              CREATE VIEW sys_master_files AS SELECT database_id, 1 AS file_id, 0 AS type, 'ROWS' AS type_desc, name, __data_file(file_name) AS physical_name, 0 AS state,
                __file_pages(file_name) AS size FROM __standin_databases;");
        }

        public string MasterPath => Path.Combine(DataDir, "master.sqlite");

        const string NewGuidSql = "upper(substr(hex(randomblob(16)), 1, 8) || '-' || substr(hex(randomblob(16)), 1, 4) || '-' || substr(hex(randomblob(16)), 1, 4) || '-' || substr(hex(randomblob(16)), 1, 4) || '-' || substr(hex(randomblob(16)), 1, 12))";

        public IEnumerable<Session> Sessions() { lock (Lock) return sessions.ToList(); }

        public static SqliteConnection Open(string path)
        {
            // SQLite's busy_timeout does the waiting for locks; Microsoft.Data.Sqlite's own retry of a busy statement (which
            // also retries a stale snapshot's write, where waiting never helps) stops after a second.
            var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false, DefaultTimeout = 1 }.ToString());
            c.Open();
            AddCollation(c);
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            c.CreateFunction("__file_pages", (string f) => f == null ? 0L : new FileInfo(Path.Combine(dir, f)) is var fi && fi.Exists ? fi.Length / 8192 : 0L);
            c.CreateFunction("__data_file", (string f) => f == null ? null : Path.Combine(dir, f));
            Exec(c, "PRAGMA busy_timeout=15000; PRAGMA journal_mode=WAL; PRAGMA foreign_keys=ON;");
            return c;
        }

        public static void AddCollation(SqliteConnection c) => c.CreateCollation("TSQL", Compare);

        static readonly System.Globalization.CompareInfo Persian = new System.Globalization.CultureInfo("fa-IR").CompareInfo;

        /// <summary>Text columns compare as a case-insensitive, Persian-ordered collation that ignores trailing spaces.</summary>
        static int Compare(string a, string b) =>
            Persian.Compare(a.TrimEnd(' '), b.TrimEnd(' '), System.Globalization.CompareOptions.IgnoreCase | System.Globalization.CompareOptions.IgnoreKanaType | System.Globalization.CompareOptions.IgnoreWidth);

        public static void Exec(SqliteConnection c, string sql)
        {
            using var cmd = c.CreateCommand();
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }

        // application locks (sp_getapplock): resource -> owning session and whether the transaction owns it
        readonly Dictionary<string, (Session owner, bool tran, string mode)> appLocks = new Dictionary<string, (Session, bool, string)>(StringComparer.OrdinalIgnoreCase);

        /// <summary>0 granted, 1 granted after waiting, -1 timed out.</summary>
        public int GetAppLock(Session s, string resource, string mode, bool tran, int timeoutMs)
        {
            var start = DateTime.UtcNow;
            bool waited = false;
            while (true)
            {
                lock (Lock)
                {
                    // The mode is stored but never compared, so a lock held by another session
                    // blocks any request, even where SQL Server would grant two Shared requests
                    // together. A repeat request by the owner replaces its entry, so a single
                    // release frees the lock, whereas SQL Server counts each request and needs as
                    // many releases.
                    if (!appLocks.TryGetValue(resource, out var held) || held.owner == s)
                    {
                        appLocks[resource] = (s, tran, mode);
                        return waited ? 1 : 0;
                    }
                }
                if (timeoutMs >= 0 && (DateTime.UtcNow - start).TotalMilliseconds >= timeoutMs) return -1;
                waited = true;
                System.Threading.Thread.Sleep(20);
            }
        }

        public bool ReleaseAppLock(Session s, string resource)
        {
            lock (Lock)
            {
                if (!appLocks.TryGetValue(resource, out var held) || held.owner != s) return false;
                appLocks.Remove(resource);
                return true;
            }
        }

        public string AppLockMode(Session s, string resource)
        {
            lock (Lock) return appLocks.TryGetValue(resource, out var held) && held.owner == s ? held.mode : "NoLock";
        }

        /// <summary>Drops the locks a session's transaction (or, with all, the session) holds.</summary>
        public void ReleaseAppLocks(Session s, bool all)
        {
            lock (Lock)
                foreach (var k in appLocks.Where(x => x.Value.owner == s && (all || x.Value.tran)).Select(x => x.Key).ToList())
                    appLocks.Remove(k);
        }

        /// <summary>ALTER DATABASE ... WITH ROLLBACK IMMEDIATE: ends the other sessions using the database.</summary>
        public void KillSessions(string db, Session except)
        {
            List<Session> victims;
            lock (Lock) victims = sessions.Where(x => x != except && (string.Equals(x.Database, db, StringComparison.OrdinalIgnoreCase) || x.HasAttached(db))).ToList();
            foreach (var v in victims) { if (LogEnabled) Console.WriteLine("kill session " + v.Spid + " (" + db + ")"); v.Kill?.Invoke(); }
            for (int i = 0; i < 100 && InUse(db, except); i++) System.Threading.Thread.Sleep(20);
        }

        public string UserAccess(string db)
        {
            using var c = Open(MasterPath);
            using var cmd = c.CreateCommand();
            cmd.CommandText = "SELECT user_access_desc FROM __standin_databases WHERE name = @n";
            cmd.Parameters.AddWithValue("@n", db);
            return cmd.ExecuteScalar() as string;
        }

        public int Register(Session s) { lock (Lock) { sessions.Add(s); return nextSpid++; } }
        public void Unregister(Session s) { lock (Lock) sessions.Remove(s); }
        public bool InUse(string db, Session except) { lock (Lock) return sessions.Any(x => x != except && (string.Equals(x.Database, db, StringComparison.OrdinalIgnoreCase) || x.HasAttached(db))); }

        /// <summary>File of a database, or null when the catalog does not list it.</summary>
        public string FileOf(string db)
        {
            using var c = Open(MasterPath);
            using var cmd = c.CreateCommand();
            cmd.CommandText = "SELECT name, file_name FROM __standin_databases WHERE name = @n";
            cmd.Parameters.AddWithValue("@n", db);
            using var r = cmd.ExecuteReader();
            return r.Read() ? Path.Combine(DataDir, r.GetString(1)) : null;
        }

        public string CanonicalName(string db)
        {
            using var c = Open(MasterPath);
            using var cmd = c.CreateCommand();
            cmd.CommandText = "SELECT name FROM __standin_databases WHERE name = @n";
            cmd.Parameters.AddWithValue("@n", db);
            return cmd.ExecuteScalar() as string ?? db;
        }

        public void CreateDatabase(string name)
        {
            lock (Lock)
            {
                if (FileOf(name) != null) throw new SqlError(1801, "Database '" + name + "' already exists. Choose a different database name.");
                if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Length == 0 || name.Length > 128)
                    throw new SqlError(102, "Incorrect syntax near '" + name + "'.");
                string file = name.ToLowerInvariant() + ".sqlite";
                for (int i = 2; File.Exists(Path.Combine(DataDir, file)); i++) file = name.ToLowerInvariant() + "_" + i + ".sqlite";
                using (var db = Open(Path.Combine(DataDir, file))) Session.EnsureMeta(db);
                using var c = Open(MasterPath);
                using var cmd = c.CreateCommand();
                cmd.CommandText = "INSERT INTO __standin_databases VALUES(@n, (SELECT MAX(MAX(database_id) + 1, 5) FROM __standin_databases), "
                    + Translator.Now(false) + ", " + NewGuidSql + ", 0, 0, 'MULTI_USER', @f, " + NewGuidSql + ")";
                cmd.Parameters.AddWithValue("@n", name);
                cmd.Parameters.AddWithValue("@f", file);
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>CREATE DATABASE ... FOR ATTACH: a database file (of this stand-in) put back into the catalog under a name.</summary>
        public void AttachDatabase(string name, string file)
        {
            lock (Lock)
            {
                if (FileOf(name) != null) throw new SqlError(1801, "Database '" + name + "' already exists. Choose a different database name.");
                if (!File.Exists(file)) throw new SqlError(5120, "Unable to open the physical file \"" + file + "\". Operating system error 2: \"2(The system cannot find the file specified.)\".");
                try { using var db = Open(file); Exec(db, "SELECT 1 FROM __standin_columns LIMIT 1"); }
                catch (SqliteException) { throw new SqlError(5172, "The header for file '" + file + "' is not a valid database file header."); }
                using var c = Open(MasterPath);
                using var cmd = c.CreateCommand();
                cmd.CommandText = "INSERT INTO __standin_databases VALUES(@n, (SELECT MAX(MAX(database_id) + 1, 5) FROM __standin_databases), "
                    + Translator.Now(false) + ", " + NewGuidSql + ", 0, 0, 'MULTI_USER', @f, " + NewGuidSql + ")";
                cmd.Parameters.AddWithValue("@n", name);
                cmd.Parameters.AddWithValue("@f", Path.GetFullPath(file));
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>DROP DATABASE, or sp_detach_db (detach: the files stay).</summary>
        public void DropDatabase(string name, Session by, bool detach = false)
        {
            lock (Lock)
            {
                string file = FileOf(name);
                if (file == null) throw new SqlError(3701, "Cannot drop the database '" + name + "', because it does not exist or you do not have permission.");
                if (name.Equals("master", StringComparison.OrdinalIgnoreCase)) throw new SqlError(3708, "Cannot drop the database 'master' because it is a system database.");
                by?.Detach(name);
                if (InUse(name, by) || string.Equals(by?.Database, name, StringComparison.OrdinalIgnoreCase))
                    throw detach ? new SqlError(3703, "Cannot detach the database '" + name + "' because it is currently in use.") : new SqlError(3702, "Cannot drop database \"" + name + "\" because it is currently in use.");
                using (var c = Open(MasterPath))
                using (var cmd = c.CreateCommand())
                {
                    cmd.CommandText = "DELETE FROM __standin_databases WHERE name = @n";
                    cmd.Parameters.AddWithValue("@n", name);
                    cmd.ExecuteNonQuery();
                }
                if (detach) { using var c = Open(file); Exec(c, "PRAGMA wal_checkpoint(TRUNCATE)"); return; }
                foreach (var f in new[] { file, file + "-wal", file + "-shm" }) if (File.Exists(f)) File.Delete(f);
            }
        }

        /// <summary>msdb's backup history (backupset, backupmediafamily): a full backup of db written to device.</summary>
        public void RecordBackup(string db, string name, string device, string started, long size, bool copyOnly)
        {
            using var c = Open(MasterPath);
            using var cmd = c.CreateCommand();
            cmd.CommandText = "INSERT INTO __standin_msdb_backupset(media_set_id, name, database_name, server_name, backup_start_date, backup_finish_date, type, backup_size, is_copy_only) "
                + "VALUES((SELECT IFNULL(MAX(media_set_id), 0) + 1 FROM __standin_msdb_backupset), @n, @d, @s, @t, " + Translator.Now(false) + ", 'D', @z, @c);"
                + "INSERT INTO __standin_msdb_backupmediafamily VALUES((SELECT MAX(media_set_id) FROM __standin_msdb_backupset), 1, @f)";
            foreach (var (k, v) in new (string, object)[] { ("@n", name), ("@d", CanonicalName(db)), ("@s", Environment.MachineName), ("@t", started), ("@z", size), ("@c", copyOnly ? 1 : 0), ("@f", device) })
                cmd.Parameters.AddWithValue(k, v ?? DBNull.Value);
            cmd.ExecuteNonQuery();
        }

        public void SetOption(string db, string column, object value)
        {
            using var c = Open(MasterPath);
            using var cmd = c.CreateCommand();
            cmd.CommandText = "UPDATE __standin_databases SET " + column + " = @v WHERE name = @n";
            cmd.Parameters.AddWithValue("@v", value);
            cmd.Parameters.AddWithValue("@n", db);
            if (cmd.ExecuteNonQuery() == 0) throw new SqlError(5011, "User does not have permission to alter database '" + db + "', the database does not exist, or the database is not in a state that allows access checks.");
        }
    }
}
