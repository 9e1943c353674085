/*
 * Checks the product search form's grid against products written into a new book, including a
 * stock column that fills after the form shows. Also checks that the opening-stock editor accepts
 * a price typed with a thousands separator and stores the parsed value on the row. Grids are
 * private, so they are reached by reflection, and messages are pumped on the test thread so that
 * loading can finish.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Telerik.WinControls.UI;
    using Xunit;

    /// <summary>The product list (frmSearchProduct) on the grid replacement, over rows of a new book.</summary>
    public class ProductListTests
    {
        [Fact]
        public void ListShowsTheBooksProducts()
        {
            // A random 8-hex-digit suffix gives each run its own database.
            string database = NewBookTests.CreateBook("List" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Core.Db.Connect(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x"));
            clsPublic.StoreId = 1;
            clsPublic.shortUserID = 1;
            var db = Core.Db.ResetShared();
            db.TblProducts.InsertOnSubmit(new TblProduct
            {
                ProductName = "دفتر ۸۰ برگ", ProductSerial = "", ProductCod = 2001, ParentID = 0,
                Recycle = 1, showInList = true, ProductTypeID = 1, UnitID1 = 1, UnitID2 = 1, UnitID3 = 1,
                Unit1Count = 1, Image1 = "", BarcodModel = "", SingleUnitPrice = 40000
            });
            db.SubmitChanges();

            using (var form = new frmSearchProduct())
            {
                form.Show();
                // One pump lets the form bind its rows before the grid is searched.
                Application.DoEvents();
                var grid = (RadGridView)typeof(frmSearchProduct).GetField("radGridView1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // Matching any cell by text keeps the check independent of which column holds the
                // name.
                Assert.Contains(grid.Rows, r => r.Cells.Any(c => Convert.ToString(c.Value) == "دفتر ۸۰ برگ"));
                form.Close();
            }
        }

        [Fact]
        public void StockColumnCountsOpeningStock()
        {
            // Reuses SerialTests' helper for a new book with one product.
            long product = SerialTests.BookWithProduct("Stock", "خودکار", "");
            var db = Core.Db.ResetShared();
            // opening stock: a purchase invoice of account 89
            var invoice = new TblInvoice { StoreID = 1, CustomerID = 89, DocumentNumber = 1, InvoiceDate = DateTime.Now, InvoiceSystemDateTime = DateTime.Now, InvoiceType = 1, Recycle = 1, UserID = 1, Description = "موجودی اول دوره", TotalAmount = 120000 };
            db.TblInvoices.InsertOnSubmit(invoice);
            db.SubmitChanges();
            db.TblInvoiceDetails.InsertOnSubmit(new TblInvoiceDetail { InvoiceID = invoice.InvoiceID, ProductID = product, Quantity = 10, RepositoryID = 1, SalesManID = 0, UnitPrice = 12000, TotalAmount = 120000, TotalAmountTaxDiscount = 120000 });
            db.SubmitChanges();

            using (var form = new frmSearchProduct())
            {
                form.Show();
                var grid = (RadGridView)typeof(frmSearchProduct).GetField("radGridView1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                var clock = System.Diagnostics.Stopwatch.StartNew();
                // The stock column is read again on each call because the grid can fill or rebuild
                // its rows while the loop pumps messages.
                Func<object> stock = () => grid.Rows.First(r => r.Cells.Any(c => Convert.ToString(c.Value) == "خودکار")).Cells["clmStock"].Value;
                // Null or DBNull means the stock has not been filled yet; the loop pumps messages
                // for up to 20 seconds before the assertion reads whatever is there.
                while ((stock() == null || stock() is DBNull) && clock.Elapsed < TimeSpan.FromSeconds(20))
                    Application.DoEvents();
                Assert.Equal(10m, Convert.ToDecimal(stock()));
                form.Close();
            }
        }

        [Fact]
        public void OpeningStockPriceWithThousandsSeparatorLeavesTheEditor()
        {
            string database = NewBookTests.CreateBook("Open" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Core.Db.Connect(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x"));
            Core.Db.ResetShared();
            // The form is built from one row of 10 units in the first repository; the row object
            // is kept in the grid row's Tag.
            using (var form = new frmOpeningStock("خودکار", new[] { new OpeningStockRow { RepositoryID = 1, RepositoryName = "انبار مرکزی", Quantity = 10 } }))
            {
                form.Show();
                var grid = (DataGridView)typeof(frmOpeningStock).GetField("grid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // Making the price cell current and starting an edit puts an editing control in
                // place to type into.
                grid.CurrentCell = grid.Rows[0].Cells["price"];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "12,000";
                // EndEdit returns false when the cell rejects its value, so true means the
                // separator was accepted.
                Assert.True(grid.EndEdit());
                // "12,000" must reach the row as 12000.
                Assert.Equal(12000m, ((OpeningStockRow)grid.Rows[0].Tag).UnitPrice);
                form.Close();
            }
        }
    }
}
