/*
 * Integration tests that each create and connect a new book through
 * OtherDocsTests.NewConnectedBook and then drive one program class against it: change book, bot
 * queue, training courses, mobile sync, the procedure patch, recycle-bin restore, log settings,
 * backups, currency conversion and year end. Rows a scenario needs are written with plain SQL
 * through Run. Several classes are called without the connection string, so they depend on the
 * connection NewConnectedBook leaves current. Internal types and private methods are reached by
 * reflection.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.Data.SqlClient;
    using System.Linq;
    using Xunit;

    /// <summary>Jobs whose statements the SQL Server stand-in once refused, run through the program's own classes.</summary>
    public class StatementJobsTests
    {
        private static string NewConnectedBook(string prefix) => OtherDocsTests.NewConnectedBook(prefix);

        /// <summary>
        /// Each call opens and disposes its own SqlConnection, so the statement runs apart from any
        /// data context the program holds and commits on its own.
        /// </summary>
        private static void Run(string cs, string sql)
        {
            using (var con = new SqlConnection(cs))
            using (var cmd = new SqlCommand(sql, con)) { con.Open(); cmd.ExecuteNonQuery(); }
        }

        [Fact]
        public void ChangeBookFindsTheDocumentThatReplacedAnEditedOne()
        {
            string cs = NewConnectedBook("Change");
            // The table is ensured before the raw inserts below, which would fail on a book that
            // lacks it.
            clsChangeBook.EnsureTable();
            // An account row with document number 7 is the replacing document that the change
            // entry below should resolve to.
            Run(cs, "INSERT INTO TblAccount (AccountDate, MainDocumentID, DocumentNumber, Recycle, UserID, AccountDateTimeRegister, CustomerID, AccountType, BillNumber, Automatic, StoreID, ClientAccountID, ServerAccountID) " +
                    "VALUES (GETDATE(), 0, 7, 0, 1, GETDATE(), 1, 1, 0, 0, 1, 0, 0)");
            // The entry has Replaced = 1, RecordID 0 and DocNumber 7, so Read can find the new
            // document only through its number. A non-null NewID shows that match.
            Run(cs, "INSERT INTO TblChangeBook (UserID, Kind, DocGroup, DocKind, RecordID, Replaced, DocNumber) VALUES (1, N'edit', 2, 1, 0, 1, 7)");

            var row = clsChangeBook.Read(new clsChangeBook.Filter { From = DateTime.Today, To = DateTime.Today }).Single();
            Assert.Equal(7, row.DocNumber);
            Assert.NotNull(row.NewID);
        }

        [Fact]
        public void BotWorkerClaimsTheOldestMessageOfItsQueue()
        {
            string cs = NewConnectedBook("BotQueue");
            Classes.Ai.clsAiBotActivity.EnsureSchema(cs);
            Classes.Ai.clsAiBotActivity.Enqueue(cs, Classes.MessengerChannel.Telegram, Newtonsoft.Json.Linq.JObject.Parse("{\"message\":{\"chat\":{\"id\":5},\"text\":\"salam\"}}"));

            // clsAiBotQueue is not public, so it is loaded by its full name from the program
            // assembly and its static non-public methods are invoked by reflection.
            var queue = typeof(Classes.Ai.clsAiBotActivity).Assembly.GetType("BellaVan.Classes.Ai.clsAiBotQueue");
            var take = queue.GetMethod("Take", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            queue.GetMethod("Beat", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { cs, 2, true });
            // One message was queued, so the first Take claims it and returns true. The second
            // returns false, which shows a claimed message is not handed out again.
            Assert.True((bool)take.Invoke(null, new object[] { cs, true, null }));
            Assert.False((bool)take.Invoke(null, new object[] { cs, true, null }));
        }
    
        [Fact]
        public void TrainingListShowsACourseAndTheNextNumber()
        {
            string cs = NewConnectedBook("Training");
            // a pooled connection that looked for the course table before training made it
            using (var early = new SqlConnection(cs))
            {
                early.Open();
                // The query fails because the table does not exist yet. Ensure then runs while
                // this connection, which has already seen the table missing, is still open.
                Assert.Throws<SqlException>(() => new SqlCommand("SELECT COUNT(*) FROM dbo.TblTrainingCourse", early).ExecuteScalar());
                Training.TrainingDb.Ensure();
            }
            // Before any course is saved the next number is 1. After one save it must be 2.
            Assert.Equal(1, Training.TrainingDb.PeekNumber());
            Assert.True(Training.TrainingDb.Save(new Training.TrainingCourse { Title = "Excel" }));

            var course = Training.TrainingDb.Courses(null, null).Single();
            // SessionHours was never set on the saved course and must read back as zero.
            Assert.Equal(0m, course.SessionHours);
            Assert.Equal(2, Training.TrainingDb.PeekNumber());
        }
    
        [Fact]
        public void MobileSyncLogsAPersonEditedAfterItIsTurnedOn()
        {
            string cs = NewConnectedBook("Mobile");
            // The version is captured only after enabling, so Since reports just the changes made
            // after that point.
            Classes.Mobile.clsMobileStore.EnsureReady();
            Classes.Mobile.clsMobileStore.Enable();
            Assert.True(Classes.Mobile.clsMobileStore.IsEnabled());
            long before = Classes.Mobile.clsMobileStore.CurrentVersion();

            // The update targets the highest CustomerID, so it touches exactly one row, which the
            // new book must already contain.
            Run(cs, "UPDATE TblCustomer SET CustomerName = N'x' WHERE CustomerID = (SELECT MAX(CustomerID) FROM TblCustomer)");
            // Single fails if the first 10 changes after the captured version hold no Customer
            // entry, or more than one. Op U marks the update.
            var change = Classes.Mobile.clsMobileStore.Since(before, 10).Single(c => c.Type == "Customer");
            Assert.Equal("U", change.Op);
        }

        [Fact]
        public void StartPatchGivesAnOldBooksPeopleTotalsTheirPersonFilter()
        {
            string cs = NewConnectedBook("Patch");
            // The procedure is rewritten without parameters, as an old book would have it, so
            // Ensure has to put @CustomerID back.
            Run(cs, "ALTER PROCEDURE [dbo].[CustomerTotalAmount] AS SELECT tc.CustomerID, tc.CustomerName, 0 AS CustomerTotalAmount FROM TblCustomer tc where tc.active=1 and tc.Recycle=0 order by CustomerTotalAmount Desc,customername asc");
            clsDbPerformance.Ensure(cs);
            using (var con = new SqlConnection(cs))
            {
                con.Open();
                // sys.parameters has one row per parameter of an object, so a count of 1 means the
                // procedure takes @CustomerID again.
                Assert.Equal(1, new SqlCommand("SELECT COUNT(*) FROM sys.parameters WHERE object_id = OBJECT_ID(N'dbo.CustomerTotalAmount') AND name = N'@CustomerID'", con).ExecuteScalar());
            }
        }

        [Fact]
        public void DeletedProductIsRestoredFromTheAuditLog()
        {
            NewConnectedBook("Restore");
            var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
            // Recycle starts at 1, the value the final assertion expects after the restore.
            var product = new TblProduct { ProductName = "کالای حذفی", ProductSerial = "", ProductCod = 1001, Recycle = 1, showInList = true, ProductTypeID = 1, UnitID1 = 1, UnitID2 = 1, UnitID3 = 1, Unit1Count = 1, Image1 = "", BarcodModel = "" };
            db.TblProducts.InsertOnSubmit(product);
            db.SubmitChanges();
            // Setting Recycle to 3 inside Core.Db.Save is the change that FindDelete then looks up
            // in the audit log as a delete.
            Assert.True(Core.Db.Save(delegate { product.Recycle = 3; db.SubmitChanges(); }));

            // The row is identified by table name and by its id as text, and the log entry that is
            // found goes straight to Restore.
            var result = clsRecycleBin.Restore(clsAuditLog.FindDelete(null, "dbo.TblProduct", product.ProductID.ToString()));
            Assert.True(result.Ok, result.Message);
            Assert.Equal(1, Core.Db.Refetch(product).Recycle);
        }

        [Fact]
        public void LogSettingsShowTheSizeOfTheLog()
        {
            NewConnectedBook("LogSize");
            // The audit table is created first, so the form has a log whose size it can report.
            clsAuditLog.EnsureTable();
            using (var form = new frmLogSettings())
            {
                form.Show();
                System.Windows.Forms.Application.DoEvents();
                var size = (System.Windows.Forms.Label)typeof(frmLogSettings).GetField("lblSize", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                Assert.Contains("ردیف", size.Text);
            }
        }

        [Fact]
        public void BackupFormFindsTheBooksLastBackup()
        {
            // InitialCatalog of the returned connection string is the new book's database name.
            string database = new SqlConnectionStringBuilder(NewConnectedBook("LastBackup")).InitialCatalog;
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bellavan-last-" + Guid.NewGuid().ToString("N"));
            // BackupDb gets the database, a fresh empty folder and the database name again, so the
            // folder should end up with exactly one file.
            Assert.True(new clsSqlManagment().BackupDb(database, folder, database));

            Assert.Equal(DateTime.Today, clsSqlBackup.LastBackup(database, out string path)?.Date);
            // Backslashes in the reported path are turned into forward slashes before it is
            // compared with the single file in the folder.
            Assert.Equal(System.IO.Directory.GetFiles(folder).Single(), path.Replace('\\', '/'));
            System.IO.Directory.Delete(folder, true);
        }

        [Fact]
        public void CurrencyConversionBacksTheBookUpOnTheServer()
        {
            // CurrentDBName is set first because BackupOnServer receives only a label and has no
            // other way to learn which book to back up.
            clsPublic.CurrentDBName = new SqlConnectionStringBuilder(NewConnectedBook("Convert")).InitialCatalog;
            var onServer = typeof(Classes.clsCurrencyConversion).GetMethod("BackupOnServer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            string file = (string)onServer.Invoke(null, new object[] { "before" });
            // The returned path is passed as the assertion message, so a failure shows where the
            // file was expected.
            Assert.True(System.IO.File.Exists(file.Replace('\\', '/')), file);
        }

        [Fact]
        public void YearEndCopiesTheProductsIntoTheNextBook()
        {
            string cs = NewConnectedBook("YearEnd");
            using (var db = new BellaVanRepositorydbmlDataContext(cs))
            {
                db.TblProducts.InsertOnSubmit(new TblProduct { ProductName = "کالای سال قبل", ProductSerial = "", ProductCod = 1001, Recycle = 1, showInList = true, ProductTypeID = 1, UnitID1 = 1, UnitID2 = 1, UnitID3 = 1, Unit1Count = 1, Image1 = "", BarcodModel = "" });
                db.SubmitChanges();
            }
            // The next book gets its own random database name, so the product row can only be
            // found there if year end copied it.
            var next = Classes.clsYearEnd.CreateNextBook(new clsFinancialBook.NewBookInfo { FiscalYearName = "1406", BookName = "دفتر بعد", DatabaseName = "Next" + Guid.NewGuid().ToString("N").Substring(0, 8),
                StoreName = "فروشگاه", StartDate = new DateTime(2027, 3, 21), EndDate = new DateTime(2028, 3, 19), AdminUserName = "مدیر", AdminPassword = "1" }, new DateTime(2027, 3, 20), false, null);

            // The next book is opened by its own name on the same server, and Single also fails if
            // the product was copied twice.
            using (var db = new BellaVanRepositorydbmlDataContext(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, next.DatabaseName, "sa", "x")))
                Assert.Equal(1001, db.TblProducts.Single(p => p.ProductName == "کالای سال قبل").ProductCod);
        }
    }
}
