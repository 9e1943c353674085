/*
 * Saves one credit sale through PosService built from the program's settings, the way the touch
 * screen builds it. It then checks the payable total and that the book holds exactly one invoice,
 * the one on the receipt.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BellaVan.TouchPos;
    using Xunit;

    /// <summary>The touch sales screen's save, through its service as the screen builds it from the program's settings.</summary>
    public class TouchPosTests
    {
        [Fact]
        public void CreditSaleIsSavedOnceAndReported()
        {
            string database = InvoiceRowsTests.BookWithPenAndCustomer();
            var service = new PosService(PosSettings.FromApplication());
            // UpgradeDatabase runs before the catalog is loaded, so the book already has whatever
            // the service adds.
            service.UpgradeDatabase();
            List<PosCategory> categories;
            List<PosProduct> products;
            service.LoadCatalog(out categories, out products);
            // The customer is found by code 1201, which the prepared book contains. Received 0
            // leaves the whole amount on credit.
            var order = new PosOrder { CustomerId = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Single(c => c.CustomerCod == 1201).CustomerID, Takeaway = true, Received = 0m };
            order.Lines.Add(new CartLine { Product = products.Single(p => p.Name == "خودکار آبی"), Quantity = 2 });

            ReceiptData receipt = service.SaveOrder(order);

            // Two pens give 10000, so the prepared book prices each at 5000.
            Assert.Equal(10000m, receipt.Payable);
            using (var read = new BellaVanRepositorydbmlDataContext(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x")))
                Assert.Equal(receipt.InvoiceId, read.TblInvoices.Single().InvoiceID);
        }
    }
}
