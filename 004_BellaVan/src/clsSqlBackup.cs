/*
 * Backs up and restores SQL Server databases with the server's own BACKUP and RESTORE statements.
 * Every connection is built from clsFinancialBook.ServerConnectionString with pooling turned off.
 * When IsLocal is true, a backup is first written into the staging directory given by
 * clsEmailBackup.StageDirectory and then copied to the chosen path, and StageForRead copies a file
 * into that directory before it is restored. Progress reaches callers as (message, percent) pairs,
 * where -1 marks a step with no percentage. ReadInfo returns a backup's header and file list, and
 * Restore uses that list through MoveTargets to place each logical file.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace BellaVan
{
    internal static class clsSqlBackup
    {
        public const string Extension = ".asr";

        /// <summary>
        /// Matches the first run of digits in a server message.
        /// </summary>
        private static readonly Regex Percent = new Regex("\\d+");

        public static bool IsLocal { get { return clsEmailBackup.CanBackupHere; } }

        private static string MasterConnectionString()
        {
            // With pooling off, disposing a connection ends its server session, so none of these
            // connections stays attached to a database that is being restored.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(clsFinancialBook.ServerConnectionString())
            {
                Pooling = false
            };
            return builder.ConnectionString;
        }

        private static string Quote(string name)
        {
            // Wraps an identifier in brackets and doubles any ], so a]b becomes [a]b]].
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Runs one statement with no timeout, turns the server's info messages into percentages
        /// when percent is given, and lets the token cancel the running command.
        /// </summary>
        private static void Execute(string sql, Action<SqlCommand> parameters, Action<int> percent, CancellationToken token)
        {
            using (SqlConnection conn = new SqlConnection(MasterConnectionString()))
            {
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    cmd.CommandTimeout = 0; //بدون سقف زمانی
                    if (parameters != null) parameters(cmd);
                    if (percent != null)
                    {
                        conn.InfoMessage += delegate(object s, SqlInfoMessageEventArgs e)
                        {
                            foreach (SqlError err in e.Errors)
                            {
                                Match m = Percent.Match(err.Message);
                                // Only messages numbered 3211 that contain a number count as
                                // progress, and the value is capped at 100.
                                if (err.Number == 3211 && m.Success)
                                    percent(Math.Min(100, int.Parse(m.Value, CultureInfo.InvariantCulture)));
                            }
                        };
                    }
                    conn.Open();
                    // The registration is disposed once the statement returns, so a later cancel
                    // no longer touches this command.
                    using (CancellationTokenRegistration reg = token.Register(delegate
                    {
                        try { cmd.Cancel(); } catch { } //پشتیبان/بازیابی طولانی به محض فعال شدن Cancel قطع می\u200Cشود
                    }))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            // A cancel that did not make ExecuteNonQuery throw is still raised here as
            // OperationCanceledException.
            token.ThrowIfCancellationRequested();
        }

        private static object Scalar(string sql, string database)
        {
            using (SqlConnection conn = new SqlConnection(MasterConnectionString()))
            {
                using (SqlCommand cmd = new SqlCommand(sql, conn))
                {
                    if (database != null) cmd.Parameters.AddWithValue("@db", database);
                    conn.Open();
                    object value = cmd.ExecuteScalar();
                    // DBNull is turned into null, so callers only need to test for null.
                    return value == DBNull.Value ? null : value;
                }
            }
        }

        //آخرین پشتیبان ثبت شده در msdb برای همین بانک
        public static DateTime? LastBackup(string database, out string path)
        {
            path = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(MasterConnectionString()))
                {
                    // Takes the newest full backup ('D') that msdb records under this database
                    // name, together with its device path; any error gives null.
                    string sql = "SELECT TOP 1 b.backup_finish_date, m.physical_device_name "
                        + "FROM msdb.dbo.backupset b "
                        + "JOIN msdb.dbo.backupmediafamily m ON m.media_set_id = b.media_set_id "
                        + "WHERE b.database_name = @db AND b.type = 'D' "
                        + "ORDER BY b.backup_finish_date DESC";
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.AddWithValue("@db", database);
                        conn.Open();
                        using (SqlDataReader r = cmd.ExecuteReader())
                        {
                            // If there is no row or the finish date is null, the method returns
                            // null and path stays null.
                            if (!r.Read() || r.IsDBNull(0)) return null;
                            path = r.IsDBNull(1) ? null : r.GetString(1);
                            return r.GetDateTime(0);
                        }
                    }
                }
            }
            catch
            {
                return null; //هشدار این بخش مهم نیست و کار اصلی را متوقف نمی\u200Cکند
            }
        }

        public static string ServerBackupDirectory()
        {
            try
            {
                object v = Scalar("SELECT CAST(SERVERPROPERTY('InstanceDefaultBackupPath') AS nvarchar(400))", null);
                // The trailing backslash is removed, and an empty string means the folder is
                // unknown.
                return v == null ? "" : v.ToString().TrimEnd('\\');
            }
            catch
            {
                return "";
            }
        }

        private static int ServerVersionMajor()
        {
            object v = Scalar("SELECT CAST(SERVERPROPERTY('ProductVersion') AS nvarchar(40))", null);
            int major;
            // Keeps the part before the first dot, so "15.0.2000.5" gives 15; 0 means unknown and
            // turns off the version check in Restore.
            if (v == null || !int.TryParse(v.ToString().Split('.')[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out major)) return 0;
            return major;
        }

        public static string StageForRead(string path, out bool staged, Action<string, int> progress, CancellationToken token)
        {
            // staged tells the caller whether a copy was made in the staging directory; when
            // IsLocal is false, the path is returned unchanged.
            staged = false;
            if (!IsLocal) return path;
            string stage = clsEmailBackup.StageDirectory();
            // A file that already sits in the staging directory is used where it is.
            if (string.Equals(Path.GetDirectoryName(Path.GetFullPath(path)).TrimEnd('\\'), stage.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
                return path;
            CleanStage(stage);
            // Twelve hex digits of a new GUID make the name unique, for example
            // restore_3f2a9c0d1b4e.bak.
            string staged1 = Path.Combine(stage, "restore_" + Guid.NewGuid().ToString("N").Substring(0, 12) + ".bak");
            progress("آماده\u200Cسازی فایل پشتیبان...", 0);
            CopyFile(path, staged1, delegate(int p) { progress("آماده\u200Cسازی فایل پشتیبان...", p); }, token);
            staged = true;
            return staged1;
        }

        //RESTORE HEADERONLY
        public static SqlBackupInfo ReadInfo(string sqlPath)
        {
            // Reads the backup header and then the file list over one connection, and throws when
            // the file holds no backup set.
            SqlBackupInfo info = new SqlBackupInfo();
            using (SqlConnection conn = new SqlConnection(MasterConnectionString()))
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand("RESTORE HEADERONLY FROM DISK = @file", conn))
                {
                    cmd.CommandTimeout = 0;
                    cmd.Parameters.AddWithValue("@file", sqlPath);
                    using (SqlDataReader r = cmd.ExecuteReader())
                    {
                        // Only the first header row is used.
                        if (!r.Read()) throw new InvalidOperationException("فایل انتخاب\u200Cشده پشتیبان SQL Server نیست.");
                        info.DatabaseName = Convert.ToString(r["DatabaseName"]);
                        info.ServerName = Convert.ToString(r["ServerName"]);
                        if (r["BackupFinishDate"] != DBNull.Value) info.Finished = Convert.ToDateTime(r["BackupFinishDate"]);
                        if (r["BackupSize"] != DBNull.Value) info.SizeBytes = Convert.ToInt64(r["BackupSize"]);
                        if (r["SoftwareVersionMajor"] != DBNull.Value) info.VersionMajor = Convert.ToInt32(r["SoftwareVersionMajor"]);
                    }
                }
                using (SqlCommand cmd = new SqlCommand("RESTORE FILELISTONLY FROM DISK = @file", conn))
                {
                    cmd.CommandTimeout = 0;
                    cmd.Parameters.AddWithValue("@file", sqlPath);
                    using (SqlDataReader r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            string type = Convert.ToString(r["Type"]);
                            // Each logical file is stored with the first letter of its Type, such
                            // as D for data or L for log; an empty type counts as data.
                            info.Files.Add(new System.Collections.Generic.KeyValuePair<string, char>(
                                Convert.ToString(r["LogicalName"]), type.Length > 0 ? type[0] : 'D'));
                        }
                    }
                }
            }
            return info;
        }

        public static void Backup(string database, string target, bool verify, Action<string, int> progress, CancellationToken token)
        {
            string sqlTarget = target;
            string stagedBackup = null;
            if (IsLocal)
            {
                string stage = clsEmailBackup.StageDirectory();
                CleanStage(stage);
                // sqlTarget is where the server writes. stagedBackup is set only when staging, and
                // the finally block deletes it.
                sqlTarget = stagedBackup = Path.Combine(stage, "backup_" + Guid.NewGuid().ToString("N").Substring(0, 12) + ".bak");
            }
            try
            {
                progress("تهیه پشتیبان از اطلاعات...", 0);
                // COPY_ONLY leaves the regular backup chain untouched. INIT and FORMAT overwrite
                // an existing file, CHECKSUM lets VERIFYONLY check the pages, and STATS = 5
                // reports progress in 5 percent steps.
                Execute("BACKUP DATABASE @db TO DISK = @file WITH COPY_ONLY, INIT, FORMAT, CHECKSUM, STATS = 5, NAME = @name",
                    delegate(SqlCommand cmd)
                    {
                        cmd.Parameters.AddWithValue("@db", database);
                        cmd.Parameters.AddWithValue("@file", sqlTarget);
                        cmd.Parameters.AddWithValue("@name", database + " " +
                            DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
                    },
                    delegate(int p) { progress("تهیه پشتیبان از اطلاعات...", verify ? p * 80 / 100 : p * 90 / 100); }, token);
                if (verify)
                {
                    progress("بررسی سلامت فایل پشتیبان...", -1);
                    Execute("RESTORE VERIFYONLY FROM DISK = @file WITH CHECKSUM",
                        delegate(SqlCommand cmd) { cmd.Parameters.AddWithValue("@file", sqlTarget); }, null, token);
                }
                if (stagedBackup != null)
                {
                    string dir = Path.GetDirectoryName(target);
                    if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                    progress("کپی فایل در مسیر انتخابی...", 90);
                    // The copy maps onto 90-100 with integer division, so 55% copied shows as 95.
                    CopyFile(stagedBackup, target, delegate(int p) { progress("کپی فایل در مسیر انتخابی...", 90 + (p / 10)); }, token);
                }
                progress("پشتیبان آماده است.", 100);
            }
            finally { TryDelete(stagedBackup); }
        }

        public static void Restore(string database, string sqlPath, SqlBackupInfo info, string safetyBackup, Action<string, int> progress, CancellationToken token)
        {
            // Restore steps are: reject a backup from a newer major version, optionally back up
            // the existing database to safetyBackup, switch it to single-user, restore with
            // REPLACE and MOVE, and always try to switch back to multi-user.
            int serverMajor = ServerVersionMajor();
            // The check runs only when both versions are known; a backup from major 16 is refused
            // on a server that reports 15.
            if (info.VersionMajor > 0 && serverMajor > 0 && info.VersionMajor > serverMajor)
                throw new InvalidOperationException("این پشتیبان با نسخه جدیدتر SQL Server (نسخه " + info.VersionMajor
                    + ") گرفته شده و روی این سرور (نسخه " + serverMajor + ") بازیابی نمی\u200Cشود. SQL Server این کامپیوتر را به\u200Cروز کنید.");

            bool exists = clsFinancialBook.DatabaseExists(clsFinancialBook.ServerConnectionString(), database);

            // The pre-restore backup runs only when the database exists and a path is given, and
            // it fills 0-30% of the progress.
            if (exists && !string.IsNullOrEmpty(safetyBackup))
            {
                Execute("BACKUP DATABASE @db TO DISK = @file WITH COPY_ONLY, INIT, FORMAT, STATS = 10, NAME = @name",
                    delegate(SqlCommand cmd)
                    {
                        cmd.Parameters.AddWithValue("@db", database);
                        cmd.Parameters.AddWithValue("@file", safetyBackup);
                        cmd.Parameters.AddWithValue("@name", database + " safety before restore");
                    },
                    delegate(int p) { progress("پشتیبان ایمنی از اطلاعات فعلی...", p * 30 / 100); }, token);
            }
            token.ThrowIfCancellationRequested();

            // File targets are read while the database is still in normal use, before users are
            // disconnected.
            List<KeyValuePair<string, string>> moves = MoveTargets(database, info, exists);
            progress("قطع اتصال\u200Cهای دفتر...", -1);
            // Drops this process's pooled connections so they do not hold sessions on the
            // database.
            SqlConnection.ClearAllPools();
            string quoted = Quote(database);
            try
            {
                if (exists)
                    Execute("ALTER DATABASE " + quoted + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE", null, null, CancellationToken.None);

                // The restore fills start..100, so with a pre-restore backup, a server report of
                // 50% shows as 30 + 50*70/100 = 65.
                int start = string.IsNullOrEmpty(safetyBackup) ? 0 : 30;
                string sql = "RESTORE DATABASE @db FROM DISK = @file WITH REPLACE, RECOVERY, STATS = 5";
                // Adds one MOVE clause per logical file, numbered to match the parameter pairs
                // @l0/@p0, @l1/@p1 and so on.
                for (int i = 0; i < moves.Count; i++) sql += string.Format(", MOVE @l{0} TO @p{0}", i);
                Execute(sql,
                    delegate(SqlCommand cmd)
                    {
                        cmd.Parameters.AddWithValue("@db", database);
                        cmd.Parameters.AddWithValue("@file", sqlPath);
                        for (int i = 0; i < moves.Count; i++)
                        {
                            cmd.Parameters.AddWithValue("@l" + i, moves[i].Key);
                            cmd.Parameters.AddWithValue("@p" + i, moves[i].Value);
                        }
                    },
                    delegate(int p) { progress("بازیابی اطلاعات...", start + p * (100 - start) / 100); }, CancellationToken.None);
            }
            finally
            {
                try
                {
                    // ALTER DATABASE cannot take the name as a parameter, so the bracketed name
                    // goes into dynamic SQL with quotes doubled. DB_ID skips this step when no
                    // database exists after a failed restore.
                    Execute("IF DB_ID(@db) IS NOT NULL EXEC(N'ALTER DATABASE " + quoted.Replace("'", "''") + " SET MULTI_USER')",
                        delegate(SqlCommand cmd) { cmd.Parameters.AddWithValue("@db", database); }, null, CancellationToken.None);
                }
                catch { }
            }
            progress("بازیابی انجام شد.", 100);
        }

        private static List<KeyValuePair<string, string>> MoveTargets(string database, SqlBackupInfo info, bool exists)
        {
            // Existing files are reused in file_id order, data and log counted separately. Extra
            // files go to the database's current folders, else the server defaults, else the
            // folder of master's data file. For a new database Shop with one file of each kind,
            // this gives Shop.mdf and Shop_log.ldf, and a second data file becomes Shop_1.ndf.
            List<string> dataNow = new List<string>();
            List<string> logNow = new List<string>();
            string defData = null, defLog = null;
            using (SqlConnection conn = new SqlConnection(MasterConnectionString()))
            {
                conn.Open();
                if (exists)
                {
                    using (SqlCommand cmd = new SqlCommand("SELECT type, physical_name FROM sys.master_files WHERE database_id = DB_ID(@db) ORDER BY file_id", conn))
                    {
                        cmd.Parameters.AddWithValue("@db", database);
                        using (SqlDataReader r = cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                // Type 1 in sys.master_files is a log file; every other type
                                // counts as data.
                                bool isLog = Convert.ToInt32(r[0]) == 1;
                                (isLog ? logNow : dataNow).Add(r.GetString(1));
                            }
                        }
                    }
                }
                using (SqlCommand cmd = new SqlCommand("SELECT CAST(SERVERPROPERTY('InstanceDefaultDataPath') AS nvarchar(400)), CAST(SERVERPROPERTY('InstanceDefaultLogPath') AS nvarchar(400)), (SELECT TOP 1 physical_name FROM sys.master_files WHERE database_id = DB_ID('master') AND type = 0)", conn))
                {
                    using (SqlDataReader r = cmd.ExecuteReader())
                    {
                        if (r.Read())
                        {
                            string masterDir = r.IsDBNull(2) ? null : Path.GetDirectoryName(r.GetString(2));
                            defData = r.IsDBNull(0) ? masterDir : r.GetString(0);
                            // A missing default log path falls back to the data path.
                            defLog = r.IsDBNull(1) ? defData : r.GetString(1);
                        }
                    }
                }
            }
            // The existing database's own folders take precedence over the server defaults.
            if (dataNow.Count > 0) defData = Path.GetDirectoryName(dataNow[0]);
            if (logNow.Count > 0) defLog = Path.GetDirectoryName(logNow[0]);

            List<KeyValuePair<string, string>> moves = new List<KeyValuePair<string, string>>();
            int d = 0, l = 0;
            foreach (KeyValuePair<string, char> file in info.Files)
            {
                string target;
                if (file.Value == 'L')
                {
                    target = l < logNow.Count ? logNow[l] : Path.Combine(defLog ?? "", database + (l == 0 ? "_log.ldf" : "_log" + l + ".ldf"));
                    l++;
                }
                else
                {
                    target = d < dataNow.Count ? dataNow[d] : Path.Combine(defData ?? "", database + (d == 0 ? ".mdf" : "_" + d + ".ndf"));
                    d++;
                }
                moves.Add(new KeyValuePair<string, string>(file.Key, target));
            }
            return moves;
        }

        public static string SafetyBackupPath(string database)
        {
            // The name ends with the local time in yyyyMMdd_HHmmss form.
            string name = "before_restore_" + database + "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + ".bak";
            string dir;
            if (IsLocal)
            {
                dir = Path.Combine(clsEmailBackup.StageDirectory(), "Safety");
                Directory.CreateDirectory(dir);
                // Keeps the four newest .bak files by write time and deletes the rest, before the
                // new file is written.
                foreach (FileInfo old in new DirectoryInfo(dir).GetFiles("*.bak").OrderByDescending(delegate(FileInfo f) { return f.LastWriteTimeUtc; }).Skip(4))
                    TryDelete(old.FullName);
            }
            else
            {
                dir = ServerBackupDirectory();
                // Null tells the caller that no folder is known for a pre-restore backup.
                if (dir.Length == 0) return null;
            }
            return Path.Combine(dir, name);
        }

        private static void CopyFile(string source, string target, Action<int> percent, CancellationToken token)
        {
            // Writes to target + ".part" and replaces target only once the copy is complete; the
            // .part file is removed in every outcome, so a failed or cancelled copy leaves target
            // unchanged.
            string part = target + ".part";
            try
            {
                using (FileStream input = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read, 1048576))
                using (FileStream output = new FileStream(part, FileMode.Create, FileAccess.Write, FileShare.None, 1048576))
                {
                    byte[] buffer = new byte[1048576];
                    // The minimum of 1 avoids division by zero; for an empty source the loop never
                    // runs and no percent is reported.
                    long length = Math.Max(1L, input.Length);
                    long done = 0;
                    int read, last = -1;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // Cancellation is checked after each 1 MB block is read.
                        token.ThrowIfCancellationRequested();
                        output.Write(buffer, 0, read);
                        done += read;
                        int p = (int)(done * 100 / length);
                        // Reports only when the whole-number percent changes.
                        if (p != last) percent(last = p);
                    }
                }
                // File.Move fails if the target already exists, so the target is deleted first.
                if (File.Exists(target)) File.Delete(target);
                File.Move(part, target);
            }
            finally { TryDelete(part); }
        }

        private static void CleanStage(string stage)
        {
            try
            {
                foreach (string pattern in new[] { "backup_*.bak", "restore_*.bak" })
                    foreach (string file in Directory.GetFiles(stage, pattern))
                        if (File.GetLastWriteTimeUtc(file) < DateTime.UtcNow.AddHours(-12)) TryDelete(file);
            }
            catch { }
        }

        public static void TryDelete(string path)
        {
            // Null, empty or missing paths are skipped, and delete errors are ignored.
            try { if (!string.IsNullOrEmpty(path) && File.Exists(path)) File.Delete(path); } catch { }
        }
    }
}
