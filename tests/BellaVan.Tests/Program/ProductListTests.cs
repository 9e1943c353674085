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
                Application.DoEvents();
                var grid = (RadGridView)typeof(frmSearchProduct).GetField("radGridView1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.Contains(grid.Rows, r => r.Cells.Any(c => Convert.ToString(c.Value) == "دفتر ۸۰ برگ"));
                form.Close();
            }
        }
    }
}
