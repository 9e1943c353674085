/*
 * Backs up a SQL Server database through SMO, starts the SQL Browser service on a list of
 * machines, and prints the SQL Server instances this machine can see. BackupDb first asks the
 * server to write the backup straight to the requested folder. If that throws,
 * BackupThroughStaging writes the backup into a locked-down local folder and copies it over. A
 * failure there is rethrown carrying both attempts' messages, and BackupDb logs it, shows it and
 * returns false. ConfigureBackup sets the options both attempts share, and Describe flattens
 * exception chains for the messages.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.SqlServer.Management.Smo;
using System.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using System.IO;
using System.Data.Sql;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Windows.Forms;
using System.Linq;
using System.ServiceProcess;
using System.Threading;

namespace BellaVan
{
    internal class clsSqlManagment
    {
        #region Backup
        /// <summary>
        /// پشتیبان گیری
        /// </summary>
        public bool BackupDb(string DatabaseName, string BackUpPath, string BackupFileName)
        {
            // The Server wraps a connection built from clsPublic.strConnectionString, so the
            // backup runs on whichever server that string names.
            Microsoft.SqlServer.Management.Smo.Backup dbBackup = new Microsoft.SqlServer.Management.Smo.Backup();
            SqlConnection connection = new SqlConnection(clsPublic.strConnectionString);
            Server dbServer = new Server(new ServerConnection(connection));
            try
            {
                dbBackup.Action = BackupActionType.Database;
                dbBackup.Database = DatabaseName;
                dbBackup.BackupSetName = string.Format("{0} backup set.", DatabaseName + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
                dbBackup.BackupSetDescription = string.Format("Database: {0}. Date: {1}.", DatabaseName, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
                dbBackup.MediaDescription = "Disk";
                // The target path is folder\name_yyyyMMddHHmm.asr. For example, folder D:\Bk and
                // name Shop give D:\Bk\Shop_ followed by twelve timestamp digits and .asr.
                string file = BackUpPath + @"\" + BackupFileName + "_" + System.DateTime.Now.ToString("yyyyMMddHHmm") + ".asr";
                if (!Directory.Exists(BackUpPath))
                    Directory.CreateDirectory(BackUpPath);
                ConfigureBackup(dbBackup, file);
                try
                {
                    dbBackup.SqlBackup(dbServer);
                }
                catch (Exception directError)
                {
                    // Some SQL Server installs cannot write directly into a network share because
                    // the service account cannot authenticate there. Back up to a local staging
                    // folder first, then copy the file - the copy goes through the local machine's
                    // own account, not the SQL Server service account.
                    try { dbBackup.Abort(); } catch {}
                    // The direct error is passed along so that a second failure can report both
                    // attempts. If this call succeeds, control continues to the success log as
                    // though the direct backup had worked.
                    BackupThroughStaging(dbServer, DatabaseName, file, directError);
                }
                // gozareshgiri ghadimi
                using (System.IO.StreamWriter writematter = new System.IO.StreamWriter(Application.StartupPath + @"\Data.tt", true))
                {
                    // The success line records the requested folder and base name, not the
                    // timestamped file name. The user name comes from TblUsers by
                    // clsPublic.shortUserID, and ?. leaves it empty when no row matches.
                    writematter.WriteLine(string.Format("تهیه کپی پشتیبان اتوماتیک : نام فایل پشتیبان {0} نام دیتابیس  {1} تاریخ :{2} نام کاربر :{3} ", BackUpPath + @"\" + BackupFileName, DatabaseName, System.DateTime.Now.ToString(), (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers.Where(uid => uid.UserID == clsPublic.shortUserID).FirstOrDefault())?.UserName));
                }
                return true;
            }
            catch (Exception ex)
            {
                // Reached for a failure in either attempt or in the success logging. The error
                // line is written only for a positive shortUserID, but the message box is shown
                // and false is returned in every case.
                dbBackup.Abort();
                using (System.IO.StreamWriter writematter = new System.IO.StreamWriter(Application.StartupPath + @"\Data.tt", true))
                {
                    if (clsPublic.shortUserID > 0)
                    {
                        writematter.WriteLine(string.Format("خطا در تهیه کپی پشتیبان اتوماتیک : نام فایل پشتیبان {0} نام دیتابیس  {1} تاریخ :{2} نام کاربر : {3} خطا : {4} ", BackUpPath + @"\" + BackupFileName, DatabaseName, System.DateTime.Now.ToString(), (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers.Where(uid => uid.UserID == clsPublic.shortUserID).FirstOrDefault()).UserName, ex.Message));
                    }
                }
                // Describe includes the inner exception messages, which after a staging failure
                // carry both attempts.
                AppMessageBox.Show("تهیه کپی با مشکل مواجه شد.\n\n" + string.Format("Exception occured.\nMessage: {0}", Describe(ex)), "خطا در کپی پشتیبان اتوماتیک", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                // Closes the connection the SMO Server was built on, on success and failure alike.
                connection.Close();
            }
        }

        private void ConfigureBackup(Backup dbBackup, string file)
        {
            // Clearing the devices first makes the given file the only device, so the backup goes
            // to exactly that one file.
            dbBackup.Devices.Clear();
            dbBackup.Devices.Add(new BackupDeviceItem(file, DeviceType.File));
            dbBackup.Incremental = false;
            dbBackup.Complete += new ServerMessageEventHandler(dbBackup_Complete);
            dbBackup.PercentCompleteNotification = 10;
            dbBackup.PercentComplete += new PercentCompleteEventHandler(PercentComplete);
            dbBackup.LogTruncation = BackupTruncateLogType.TruncateOnly;
        }

        /// <summary>
        /// Backs up to a local staging folder and then copies the result to the requested
        /// destination. Used as a fallback when the SQL Server service account cannot
        /// write to a network path directly.
        /// </summary>
        private void BackupThroughStaging(Server sqlServer, string databaseName, string finalFile, Exception directError)
        {
            string stagingDir = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "NorveRex\\BackupStage");
            // The staged copy keeps the final file's name, so the timestamped name survives the
            // copy.
            string stagingFile = System.IO.Path.Combine(stagingDir, System.IO.Path.GetFileName(finalFile));

            try
            {
                Directory.CreateDirectory(stagingDir);
                // The SQL Server service account must be able to create and delete files in
                // this folder. The folder holds full database backups, so access is limited to
                // the system, administrators, the current user and the SQL Server service account.
                var dirSecurity = Directory.GetAccessControl(stagingDir);
                // Passing true, false turns off inheritance from the parent folder and drops the
                // inherited rules instead of copying them, so only the rules added below apply.
                // Explicit rules for Everyone are then purged.
                dirSecurity.SetAccessRuleProtection(true, false);
                dirSecurity.PurgeAccessRules(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null));
                AllowAccess(dirSecurity, new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.LocalSystemSid, null), System.Security.AccessControl.FileSystemRights.FullControl);
                AllowAccess(dirSecurity, new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinAdministratorsSid, null), System.Security.AccessControl.FileSystemRights.FullControl);
                AllowAccess(dirSecurity, System.Security.Principal.WindowsIdentity.GetCurrent().User, System.Security.AccessControl.FileSystemRights.FullControl);
                // SMO reports the account SQL Server runs under. When it is empty, no rule is
                // added for it. A name that cannot be translated to a SID throws, and the catch
                // below wraps that exception.
                string serviceAccount = sqlServer.ServiceAccount;
                if (!string.IsNullOrEmpty(serviceAccount))
                {
                    AllowAccess(dirSecurity,
                        new System.Security.Principal.NTAccount(serviceAccount).Translate(typeof(System.Security.Principal.SecurityIdentifier)),
                        System.Security.AccessControl.FileSystemRights.Modify);
                }
                // The new rules take effect only once they are written back to the folder, which
                // happens before the server is asked to write into it.
                Directory.SetAccessControl(stagingDir, dirSecurity);

                // A fresh Backup object is built with the same settings as the direct attempt,
                // rather than reusing the aborted one.
                Microsoft.SqlServer.Management.Smo.Backup dbBackup = new Microsoft.SqlServer.Management.Smo.Backup();
                dbBackup.Action = BackupActionType.Database;
                dbBackup.Database = databaseName;
                dbBackup.BackupSetName = string.Format("{0} backup set.", databaseName + DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
                dbBackup.BackupSetDescription = string.Format("Database: {0}. Date: {1}.", databaseName, DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
                dbBackup.MediaDescription = "Disk";
                ConfigureBackup(dbBackup, stagingFile);
                dbBackup.SqlBackup(sqlServer);

                // Overwrites any existing file at the destination. This copy runs under the
                // current process's identity.
                File.Copy(stagingFile, finalFile, true);
            }
            catch (Exception ex)
            {
                // The rethrown message joins this failure's chain with the direct attempt's chain
                // in parentheses, for BackupDb's catch to show.
                throw new Exception(string.Format("{0}\n(تلاش اول: {1})", Describe(ex), Describe(directError)));
            }
            finally
            {
                try
                {
                    // The staged backup is removed whether or not the copy succeeded. Errors while
                    // deleting are swallowed so they cannot replace the real outcome.
                    if (File.Exists(stagingFile))
                        File.Delete(stagingFile);
                }
                catch { }
            }
        }

        private static void AllowAccess(System.Security.AccessControl.DirectorySecurity dirSecurity,
            System.Security.Principal.IdentityReference identity,
            System.Security.AccessControl.FileSystemRights rights)
        {
            // ContainerInherit plus ObjectInherit, with no propagation limits, applies the grant
            // to the folder, its subfolders and its files.
            dirSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(
                identity,
                rights,
                System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit,
                System.Security.AccessControl.PropagationFlags.None,
                System.Security.AccessControl.AccessControlType.Allow));
        }

        private static string Describe(Exception exc)
        {
            // Joins the message chain from outer to inner with " -> ". For example, an outer
            // "Backup failed" wrapping "Access is denied" gives "Backup failed -> Access is
            // denied".
            System.Text.StringBuilder message = new System.Text.StringBuilder(exc.Message);

            for (Exception cur = exc.InnerException; cur != null; cur = cur.InnerException)
            {
                message.Append(" -> ").Append(cur.Message);
            }

            return message.ToString();
        }

        private void PercentComplete(object sender, PercentCompleteEventArgs e)
        {
        }

        private void dbBackup_Complete(object sender, ServerMessageEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// نمایش لیست نام سیستم هایی که سرویس بانک اطلاعاتی بر روی آنها فعال می باشد
        /// </summary>
        /// <param name="activeMachines">لیست نام سیستم هایی که سرویس بانک اطلاعاتی بر روی آنها فعال می باشد</param>
        public void StartSqlBrowserService(System.Collections.Generic.List<string> activeMachines)
        {
            // One ServiceController is reused, with MachineName switched for each entry in the
            // list. An empty list does nothing.
            ServiceController service = new ServiceController();
            service.ServiceName = "SQLBrowser";
            foreach (String currentServer in activeMachines)
            {
                   // Any exception for one machine is printed, and the loop moves on to the next
                   // machine.
                   try
                   {
                       service.MachineName = currentServer;
                       // Status is read once and compared by its enum name. Only Paused,
                       // PausePending, Stopped and StopPending lead to a Continue or Start call;
                       // the other states only print.
                       switch (service.Status.ToString())
                       {
                           case "ContinuePending":
                               {
                                   Console.WriteLine("Service is attempting to continue.");
                                   break;
                               }
                           case "Paused":
                               {
                                   Console.WriteLine("Service is paused.");
                                   Console.WriteLine("Attempting to continue the service.");
                                   service.Continue();
                                   break;
                               }
                           case "PausePending":
                               {
                                   Console.WriteLine("Service is pausing.");
                                   // Waits five seconds for the pending transition, then tries
                                   // Start. If Start fails, the error is printed instead of ending
                                   // the loop.
                                   Thread.Sleep(5000);
                                   try { Console.WriteLine("Attempting to continue the service."); service.Start(); }
                                   catch (Exception ex) { Console.WriteLine(ex.Message); }
                                   break;
                               }
                           case "Running":
                               {
                                   Console.WriteLine("Service is already running.");
                                   break;
                               }
                           case "StartPending":
                               {
                                   Console.WriteLine("Service is starting.");
                                   break;
                               }
                           case "Stopped":
                               {
                                   Console.WriteLine("Service is stopped.");
                                   Console.WriteLine("Attempting to start service.");
                                   service.Start();
                                   break;
                               }
                           case "StopPending":
                               {
                                   Console.WriteLine("Service is stopping.");
                                   Thread.Sleep(5000);
                                   try { Console.WriteLine("Attempting to restart service."); service.Start(); }
                                   catch (Exception ex) { Console.WriteLine(ex.Message); }
                                   break;
                               }
                       }
                   }
                   catch (Exception ex) { Console.WriteLine(ex.Message); }
               }
           }

        /// <summary>
        /// Lists the SQL Server instances that SqlDataSourceEnumerator finds on the local network
        /// and prints each one.
        /// </summary>
        public static void SqlTestInfo()
        {
            //-------------------- Local ----------------
            DisplayData(SqlDataSourceEnumerator.Instance.GetDataSources());
        }
        private static void DisplayData(DataTable table)
        {
            // Prints each row as one "column = value" line per column, followed by a blank line
            // between rows. An empty table prints nothing.
            foreach (DataRow row in table.Rows)
            {
                foreach (DataColumn col in table.Columns)
                {
                    Console.WriteLine("{0} = {1}", col.ColumnName, row[col]);
                }
                Console.WriteLine();
            }
        }
    }
}
