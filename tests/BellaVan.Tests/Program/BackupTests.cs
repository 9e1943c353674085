/*
 * Creates a book under a unique name, connects to it and backs it up into a new temporary folder.
 * It expects exactly one non-empty file named with the database name, an underscore and a stamp,
 * ending in .asr, and deletes the folder afterwards.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.IO;
    using Xunit;

    /// <summary>A book's backup through the program's SMO calls, answered by the SQL Server stand-in.</summary>
    public class BackupTests
    {
        [Fact]
        public void BackupWritesTheStampedFile()
        {
            string database = NewBookTests.CreateBook("Backup" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Core.Db.Connect(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x"));
            string folder = Path.Combine(Path.GetTempPath(), "bellavan-backup-" + Guid.NewGuid().ToString("N"));

            // BackupDb must return true before the folder is searched.
            Assert.True(new clsSqlManagment().BackupDb(database, folder, database));

            string[] files = Directory.GetFiles(folder, database + "_*.asr");
            Assert.Single(files);
            Assert.True(new FileInfo(files[0]).Length > 0);
            Directory.Delete(folder, true);
        }
    }
}
