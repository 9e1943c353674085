// Stand-in for SQL Server: BACKUP DATABASE / RESTORE. A backup file is a copy of the database's
// SQLite file (VACUUM INTO) with a __standin_backup table holding its header.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed partial class Session
    {
        /// <summary>Value of the expression after "KEY =" (DISK = ..., NAME = ...), or null.</summary>
        string OptionValue(List<Token> t, string key)
        {
            for (int i = 0; i + 2 < t.Count; i++)
                if (t[i].Is(key) && t[i + 1].IsOp("="))
                    return Convert.ToString(Eval(new List<Token> { t[i + 2] }), CultureInfo.InvariantCulture);
            return null;
        }

        /// <summary>The server stood in for is a Windows one: a backslash in a disk path separates folders.</summary>
        static string DiskPath(string file) => file == null ? null : file.Replace('\\', Path.DirectorySeparatorChar);

        string DatabaseArg(List<Token> t, int i) =>
            t[i].Kind == Tk.Var ? Convert.ToString(Eval(new List<Token> { t[i] }), CultureInfo.InvariantCulture) : t[i].Name;

        void Backup(SqlStmt s)
        {
            var t = s.Toks;
            if (!W(t, 1, "DATABASE")) throw CannotTranslate(s);
            string db = DatabaseArg(t, 2), device = OptionValue(t, "DISK"), file = DiskPath(device), name = OptionValue(t, "NAME");
            string started = DateTime.Now.ToString(Values.DateFormat, CultureInfo.InvariantCulture);
            string source = server.FileOf(db);
            if (source == null) throw new SqlError(911, "Database '" + db + "' does not exist. Make sure that the name is entered correctly.");
            if (file == null) throw CannotTranslate(s);
            try
            {
                // An existing file is deleted and replaced here, so a file holds one backup; SQL
                // Server by default (NOINIT) appends a new backup set to the media and keeps the
                // old ones.
                if (File.Exists(file)) File.Delete(file);
                using (var c = Server.Open(source))
                using (var cmd = c.CreateCommand())
                {
                    cmd.CommandText = "VACUUM INTO @f";
                    cmd.Parameters.AddWithValue("@f", file);
                    cmd.ExecuteNonQuery();
                }
                using (var b = new SqliteConnection("Data Source=" + file + ";Pooling=False"))
                {
                    b.Open();
                    Server.AddCollation(b);
                    using var cmd = b.CreateCommand();
                    cmd.CommandText = "CREATE TABLE __standin_backup(BackupName NVARCHAR(128), DatabaseName NVARCHAR(128), ServerName NVARCHAR(128), BackupStartDate DATETIME, BackupFinishDate DATETIME, BackupSize BIGINT, PhysicalName NVARCHAR(260));"
                        + "INSERT INTO __standin_backup VALUES(@n, @d, @s, @t, @t, @z, @p)";
                    cmd.Parameters.AddWithValue("@n", (object)name ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@d", server.CanonicalName(db));
                    cmd.Parameters.AddWithValue("@s", Environment.MachineName);
                    cmd.Parameters.AddWithValue("@t", DateTime.Now.ToString(Values.DateFormat, CultureInfo.InvariantCulture));
                    cmd.Parameters.AddWithValue("@z", new FileInfo(file).Length);
                    cmd.Parameters.AddWithValue("@p", source);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is SqliteException)
            {
                throw new SqlError(3201, "Cannot open backup device '" + file + "'. Operating system error: " + e.Message);
            }
            server.RecordBackup(db, name, device, started, new FileInfo(file).Length, t.Any(x => x.Is("COPY_ONLY")));
            w.Info("100 percent processed.");
            // SQL Server's message also gives the elapsed time and rate; here the page count is
            // the file size divided by 8192, so a 1,048,576-byte file reports 128 pages.
            w.Info("BACKUP DATABASE successfully processed " + (new FileInfo(file).Length / 8192) + " pages.");
            StmtDone(0, 0, false);
        }

        /// <summary>The header row kept in a backup file; error 3241 when the file is not a backup.</summary>
        Dictionary<string, object> BackupHeader(string file)
        {
            try
            {
                if (!File.Exists(file)) throw new IOException("The system cannot find the file specified.");
                using var b = new SqliteConnection("Data Source=" + file + ";Mode=ReadOnly;Pooling=False");
                b.Open();
                Server.AddCollation(b);
                using var cmd = b.CreateCommand();
                cmd.CommandText = "SELECT * FROM __standin_backup";
                using var r = cmd.ExecuteReader();
                if (!r.Read()) throw new IOException("no backup set");
                var d = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < r.FieldCount; i++) d[r.GetName(i)] = r.IsDBNull(i) ? null : r.GetValue(i);
                return d;
            }
            catch (Exception e) when (e is IOException || e is SqliteException)
            {
                throw new SqlError(3241, "The media family on device '" + file + "' is incorrectly formed. SQL Server cannot process this media family.");
            }
        }

        void SendRows(IList<(string name, string type)> cols, IEnumerable<object[]> rows)
        {
            var r = new Result { HasColumns = true };
            foreach (var (n, ty) in cols) r.Columns.Add(new Column { Name = n, Type = SqlType.Parse(ty).ForResult(false) });
            foreach (var row in rows) r.Rows.Add(row.Select((v, i) => v == null ? null : Values.FromSqlite(Values.ToSqlite(v), SqlType.Parse(cols[i].type))).ToArray());
            Send(r, 0xC1);
        }

        void Restore(SqlStmt s)
        {
            var t = s.Toks;
            string file = DiskPath(OptionValue(t, "DISK"));
            if (file == null) throw CannotTranslate(s);
            var h = BackupHeader(file);
            if (W(t, 1, "HEADERONLY"))
            {
                // SQL Server returns many more columns; here there are eleven, with BackupType and
                // Position always 1 and the version numbers fixed.
                SendRows(new[] { ("BackupName", "nvarchar(128)"), ("BackupType", "smallint"), ("DatabaseName", "nvarchar(128)"), ("ServerName", "nvarchar(128)"),
                        ("BackupStartDate", "datetime"), ("BackupFinishDate", "datetime"), ("BackupSize", "decimal(20,0)"), ("Position", "smallint"),
                        ("SoftwareVersionMajor", "int"), ("SoftwareVersionMinor", "int"), ("SoftwareVersionBuild", "int") },
                    new[] { new object[] { h["BackupName"], 1, h["DatabaseName"], h["ServerName"], h["BackupStartDate"], h["BackupFinishDate"], h["BackupSize"], 1, 10, 50, 1600 } });
                return;
            }
            if (W(t, 1, "FILELISTONLY"))
            {
                // Only one data-file row is returned here; SQL Server also lists the log file
                // (Type L).
                SendRows(new[] { ("LogicalName", "nvarchar(128)"), ("PhysicalName", "nvarchar(260)"), ("Type", "char(1)"), ("FileGroupName", "nvarchar(128)"),
                        ("Size", "decimal(20,0)"), ("FileId", "bigint") },
                    new[] { new object[] { h["DatabaseName"], h["PhysicalName"], "D", "PRIMARY", h["BackupSize"], 1 } });
                return;
            }
            if (W(t, 1, "VERIFYONLY"))
            {
                using (var b = new SqliteConnection("Data Source=" + file + ";Mode=ReadOnly;Pooling=False"))
                {
                    b.Open();
                    Server.AddCollation(b);
                    using var cmd = b.CreateCommand();
                    cmd.CommandText = "PRAGMA integrity_check";
                    if (!"ok".Equals(cmd.ExecuteScalar() as string)) throw new SqlError(3013, "VERIFY DATABASE is terminating abnormally.");
                }
                w.Info("The backup set on file 1 is valid.");
                StmtDone(0, 0, false);
                return;
            }
            if (!W(t, 1, "DATABASE")) throw CannotTranslate(s);
            string db = DatabaseArg(t, 2);
            lock (server.Lock)
            {
                Detach(db);
                if (string.Equals(Database, db, StringComparison.OrdinalIgnoreCase) || server.InUse(db, this))
                    throw new SqlError(3101, "Exclusive access could not be obtained because the database is in use.");
                if (server.FileOf(db) == null) server.CreateDatabase(db);
                else if (!t.Any(x => x.Is("REPLACE")) && !string.Equals(Convert.ToString(h["DatabaseName"]), db, StringComparison.OrdinalIgnoreCase))
                    throw new SqlError(3154, "The backup set holds a backup of a database other than the existing '" + db + "' database.");
                // Only DISK, REPLACE and the database name are read, so options such as WITH MOVE,
                // FILE and NORECOVERY are ignored and the copy lands at the database's own path,
                // where SQL Server honours them.
                string target = server.FileOf(db);
                foreach (var f in new[] { target + "-wal", target + "-shm" }) if (File.Exists(f)) File.Delete(f);
                File.Copy(file, target, true);
                using var c = Server.Open(target);
                Server.Exec(c, "DROP TABLE IF EXISTS __standin_backup");
            }
            w.Info("100 percent processed.");
            w.Info("RESTORE DATABASE successfully processed.");
            StmtDone(0, 0, false);
        }
    }
}
