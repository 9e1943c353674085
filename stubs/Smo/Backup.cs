// Replacement for SQL Server Management Objects (SMO): a backup, sent as BACKUP DATABASE over the server's connection.
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Text;
using Microsoft.SqlServer.Management.Common;

namespace Microsoft.SqlServer.Management.Smo
{
    public enum BackupActionType
    {
        Database
    }

    public enum BackupTruncateLogType
    {
        TruncateOnly
    }

    public enum DeviceType
    {
        File
    }

    public class BackupDeviceItem
    {
        public BackupDeviceItem(string name, DeviceType deviceType)
        {
            Name = name;
            DeviceType = deviceType;
        }

        public string Name { get; private set; }

        public DeviceType DeviceType { get; private set; }
    }

    public delegate void PercentCompleteEventHandler(object sender, PercentCompleteEventArgs e);

    public class PercentCompleteEventArgs : EventArgs
    {
        public PercentCompleteEventArgs(int percent, string message)
        {
            Percent = percent;
            Message = message;
        }

        public int Percent { get; private set; }

        public string Message { get; private set; }
    }

    /// <summary>
    /// SqlBackup never reads Action, LogTruncation or a device's DeviceType, so every call sends
    /// BACKUP DATABASE with each device written as DISK, full or, with Incremental, differential;
    /// SMO also offers log and file backups, log truncation choices, and tape, logical or URL
    /// devices.
    /// </summary>
    public class Backup
    {
        // Server message numbers: "N percent processed" and "BACKUP DATABASE successfully processed".
        private const int PercentMessage = 3211;
        private const int DoneMessage = 3014;

        private SqlCommand running;

        public Backup()
        {
            Devices = new List<BackupDeviceItem>();
        }

        public BackupActionType Action { get; set; }
        public string Database { get; set; }
        public string BackupSetName { get; set; }
        public string BackupSetDescription { get; set; }
        public string MediaDescription { get; set; }
        public List<BackupDeviceItem> Devices { get; private set; }
        /// <summary>True makes a differential backup.</summary>
        public bool Incremental { get; set; }
        public int PercentCompleteNotification { get; set; }
        /// <summary>Applies to log backups only; a database backup leaves the log as it is.</summary>
        public BackupTruncateLogType LogTruncation { get; set; }

        public event ServerMessageEventHandler Complete;
        public event PercentCompleteEventHandler PercentComplete;

        /// <summary>Runs the backup on the server and returns when the server has finished it.</summary>
        public void SqlBackup(Server srv)
        {
            if (srv == null)
                throw new ArgumentNullException("srv");
            if (string.IsNullOrEmpty(Database))
                throw new InvalidOperationException("Database is not set.");
            if (Devices.Count == 0)
                throw new InvalidOperationException("No backup device is set.");

            SqlConnection connection = srv.ConnectionContext.Open();
            var sql = new StringBuilder("BACKUP DATABASE @database TO ");
            using (var command = new SqlCommand { Connection = connection, CommandTimeout = 0 })
            {
                command.Parameters.AddWithValue("@database", Database);
                for (int i = 0; i < Devices.Count; i++)
                {
                    sql.Append(i == 0 ? "" : ", ").Append("DISK = @disk").Append(i);
                    command.Parameters.AddWithValue("@disk" + i, Devices[i].Name);
                }
                var options = new List<string>();
                AddOption(command, options, "NAME", "@name", BackupSetName);
                AddOption(command, options, "DESCRIPTION", "@description", BackupSetDescription);
                AddOption(command, options, "MEDIADESCRIPTION", "@media", MediaDescription);
                if (Incremental)
                    options.Add("DIFFERENTIAL");
                if (PercentCompleteNotification > 0)
                    options.Add("STATS = " + PercentCompleteNotification.ToString(CultureInfo.InvariantCulture));
                if (options.Count > 0)
                    sql.Append(" WITH ").Append(string.Join(", ", options));
                command.CommandText = sql.ToString();

                SqlError done = null;
                SqlInfoMessageEventHandler onMessage = delegate(object sender, SqlInfoMessageEventArgs e)
                {
                    foreach (SqlError error in e.Errors)
                    {
                        if (error.Number == PercentMessage)
                            OnPercent(error.Message);
                        else if (error.Number == DoneMessage)
                            done = error;
                    }
                };
                connection.InfoMessage += onMessage;
                running = command;
                try
                {
                    // A failing statement lets its SqlException out unchanged, where SMO throws a
                    // FailedOperationException that holds the server's error.
                    command.ExecuteNonQuery();
                }
                finally
                {
                    running = null;
                    connection.InfoMessage -= onMessage;
                }
                Complete?.Invoke(this, new ServerMessageEventArgs(done));
            }
        }

        /// <summary>Cancels a backup that is running; does nothing otherwise.</summary>
        public void Abort()
        {
            SqlCommand command = running;
            if (command != null)
                command.Cancel();
        }

        private static void AddOption(SqlCommand command, List<string> options, string option, string parameter, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            options.Add(option + " = " + parameter);
            command.Parameters.AddWithValue(parameter, value);
        }

        private void OnPercent(string message)
        {
            // The message starts with the percentage, as in "10 percent processed."
            int end = 0;
            while (end < message.Length && char.IsDigit(message[end]))
                end++;
            int percent;
            if (end > 0 && int.TryParse(message.Substring(0, end), NumberStyles.None, CultureInfo.InvariantCulture, out percent))
                PercentComplete?.Invoke(this, new PercentCompleteEventArgs(percent, message));
        }
    }
}
