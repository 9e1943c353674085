/*
 * Creates financial books through clsFinancialBook on the SQL Server named by BELLAVAN_SQL_SERVER,
 * or on a fixed local address and port when that is unset. It checks that a new book is listed,
 * can be used through both the LINQ to SQL context and the code-first EF context, and cannot be
 * created twice. CreateBook first writes the server and login into clsPublic's static fields; the
 * server connection string is built from those fields, and OtherDocsTests relies on CreateBook for
 * its own setup.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.Data.SqlClient;
    using System.Linq;
    using BellaVan.Classes;
    using Xunit;

    /// <summary>
    /// A new financial book on the SQL Server stand-in that tests/run.sh starts (BELLAVAN_SQL_SERVER),
    /// made and used through the program's own classes.
    /// </summary>
    public class NewBookTests
    {
        /// <summary>
        /// Falls back to a fixed local address and port when the variable is unset.
        /// </summary>
        private static string Server => Environment.GetEnvironmentVariable("BELLAVAN_SQL_SERVER") ?? "127.0.0.1,14330";

        /// <summary>
        /// Returns the database name that callers use to build their connection strings. The book's
        /// name, store, fiscal year and admin login are the same on every call.
        /// </summary>
        internal static string CreateBook(string latinName)
        {
            // These assignments run before ServerConnectionString is evaluated in the Create call,
            // so it sees this server and login.
            clsPublic.ServerName = Server;
            clsPublic.DBUserName = "sa";
            clsPublic.DBPassword = "x";
            return clsFinancialBook.Create(clsFinancialBook.ServerConnectionString(), new clsFinancialBook.NewBookInfo
            {
                BookName = "دفتر آزمون",
                DatabaseName = latinName,
                StoreName = "فروشگاه مرکزی",
                FiscalYearName = "1405",
                StartDate = new DateTime(2026, 3, 21),
                EndDate = new DateTime(2027, 3, 20),
                AdminUserName = "مدیر",
                AdminPassword = "1234"
            }, null);
        }

        [Fact]
        public void NewBookIsListedWithItsAdminAndTakesProducts()
        {
            // A random 8-character hex suffix keeps the database name unique across runs.
            string database = CreateBook("Test" + Guid.NewGuid().ToString("N").Substring(0, 8));

            // Single requires that exactly one listed book has this database name.
            var book = clsFinancialBook.ListBooks(clsFinancialBook.ServerConnectionString()).Single(b => b.DataBaseName == database);
            Assert.Equal("دفتر آزمون", book.AccName);
            Assert.Equal("1405", book.FiscalYearName);

            string cs = clsNetworkDb.BuildConnectionString(Server, database, "sa", "x");
            using (var db = new BellaVanRepositorydbmlDataContext(cs))
            {
                // What the login reads back: user 1 and the stored password in its encoded form.
                TblUser admin = db.TblUsers.Single(u => u.UserID == 1);
                // The stored password, passed through clsPrinter.ReturnPrinterName, must give
                // exactly this string.
                Assert.Equal("1@asnRepمدیر@asnRep1234@asnRep", clsPrinter.ReturnPrinterName(admin.Password));

                var product = new TblProduct
                {
                    ProductName = "کالای آزمون", ProductSerial = "", ProductCod = 1001, ParentID = 0,
                    Recycle = 1, showInList = true, ProductTypeID = 1, UnitID1 = 1, UnitID2 = 1, UnitID3 = 1,
                    Unit1Count = 1, Image1 = "", BarcodModel = "", SingleUnitPrice = 250000
                };
                db.TblProducts.InsertOnSubmit(product);
                db.SubmitChanges();
                // SubmitChanges fills in the identity, so a positive ProductID shows the insert
                // reached the database.
                Assert.True(product.ProductID > 0);

                // The price is changed and submitted again, so the EF read below checks an update
                // and not only an insert.
                product.SingleUnitPrice = 300000;
                db.SubmitChanges();
            }

            // Reads through a separate EF context, so the value comes from the database and not
            // from the LINQ to SQL cache.
            using (var ef = new CodeFirst.NorroraDbContext(cs))
            {
                var read = ef.TblProducts.Single(p => p.ProductName == "کالای آزمون");
                Assert.Equal(300000m, read.SingleUnitPrice);
            }

            using (var db = new BellaVanRepositorydbmlDataContext(cs))
            {
                // Deletes the product by its code and confirms that it is gone.
                db.TblProducts.DeleteOnSubmit(db.TblProducts.Single(p => p.ProductCod == 1001));
                db.SubmitChanges();
                Assert.False(db.TblProducts.Any(p => p.ProductCod == 1001));
            }
        }

        [Fact]
        public void SecondBookUnderTheSameNameIsRefused()
        {
            string name = "Twice" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The first creation must succeed. The second, with the same database name, must throw
            // InvalidOperationException.
            CreateBook(name);
            Assert.Throws<InvalidOperationException>(() => CreateBook(name));
        }
    }
}
