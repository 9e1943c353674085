/*
 * Checks what the print code hands the report for a saved sales invoice. The test creates and
 * connects to a new book, then inserts a customer and two products, the invoice, and the invoice's
 * two rows. Each insert is a separate submit so that every step has the generated IDs the next one
 * needs. It then renders the invoice and reads back, by name, the detail list and the invoice
 * object given to the report, plus its PrePay variable.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xunit;

    /// <summary>The print of a saved sales invoice: what the program's print code hands the report.</summary>
    public class InvoicePrintTests
    {
        [Fact]
        public void PrintOfASavedSalesInvoiceHoldsItsRowsAndTotals()
        {
            string database = NewBookTests.CreateBook("Print" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Core.Db.Connect(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x"));
            clsPublic.StoreId = 1;
            clsPublic.shortUserID = 1;
            var db = Core.Db.ResetShared();
            var customer = new TblCustomer
            {
                CustomerName = "رضا احمدی", CustomerCod = 5001, IdentityID = 7, Active = true, RelationID = 1,
                LevelID = 1, TurnID = 1, StoreID = 1
            };
            var pen = NewProduct(3001, "خودکار آبی");
            var book = NewProduct(3002, "دفتر ۱۰۰ برگ");
            db.TblCustomers.InsertOnSubmit(customer);
            db.TblProducts.InsertOnSubmit(pen);
            db.TblProducts.InsertOnSubmit(book);
            db.SubmitChanges();

            var invoice = new TblInvoice
            {
                CustomerID = customer.CustomerID, CustomerName = "", InvoiceDate = new DateTime(2026, 5, 1), Decisive = true,
                Recycle = 1, UserID = 1, DocumentNumber = 1, InvoiceType = 2, TotalAmount = 270000, PrePay = 20000,
                NationalCod = "0", StoreID = 1, Description = "", Address = "", Mob = "", Tel = ""
            };
            db.TblInvoices.InsertOnSubmit(invoice);
            // The invoice is submitted on its own first, so its InvoiceID is set before the rows
            // that reference it are built.
            db.SubmitChanges();
            // Row totals: 10 × 15000 = 150000 and 3 × 40000 = 120000, which add up to the
            // invoice's 270000.
            db.TblInvoiceDetails.InsertOnSubmit(NewRow(invoice.InvoiceID, pen.ProductID, 10, 15000));
            db.TblInvoiceDetails.InsertOnSubmit(NewRow(invoice.InvoiceID, book.ProductID, 3, 40000));
            db.SubmitChanges();

            var report = clsInvoicePrint.RenderInvoice(invoice.InvoiceID, "1");

            var rows = (List<InvoiceFactorDetailsForPrint>)report.BusinessObjectsStore
                .Single(d => d.Name == "InvoiceFactorDetailsForPrint").Value;
            // The names are ordered by length, so the check does not depend on the order of the
            // report's rows; the pen's name is the shorter one.
            Assert.Equal(new[] { "خودکار آبی", "دفتر ۱۰۰ برگ" }, rows.Select(r => r.ProductName).OrderBy(n => n.Length));
            Assert.Equal(150000d, rows.Single(r => r.ProductName == "خودکار آبی").TotalAmount);
            Assert.Equal(270000d, rows.Sum(r => r.TotalAmountAfterTaxAndDiscount));
            Assert.All(rows, r => Assert.Equal("رضا احمدی", r.CustomerName));
            var printed = (TblInvoice)report.BusinessObjectsStore.Single(d => d.Name == "TblInvoice").Value;
            Assert.Equal(270000m, printed.TotalAmount);
            // The prepayment reaches the report as a text variable, so it is compared as the
            // string "20000".
            Assert.Equal("20000", report.Dictionary.Variables["PrePay"].Value);
        }

        /// <summary>
        /// Builds a product with the given code and name; every other field gets a fixed value that
        /// lets the insert succeed.
        /// </summary>
        private static TblProduct NewProduct(long code, string name)
        {
            return new TblProduct
            {
                ProductName = name, ProductSerial = "", ProductCod = code, ParentID = 0, Recycle = 1, showInList = true,
                ProductTypeID = 1, UnitID1 = 1, UnitID2 = 1, UnitID3 = 1, Unit1Count = 1, Image1 = "", BarcodModel = ""
            };
        }

        /// <summary>
        /// Quantity3 repeats the quantity, and both totals are quantity × unit price, so the rows
        /// carry no tax or discount and the after-tax sum equals the plain total.
        /// </summary>
        private static TblInvoiceDetail NewRow(long invoiceId, long productId, decimal quantity, decimal unitPrice)
        {
            return new TblInvoiceDetail
            {
                InvoiceID = invoiceId, ProductID = productId, Quantity = quantity, Quantity2 = 0, Quantity3 = quantity,
                UnitPrice = unitPrice, TotalAmount = quantity * unitPrice, TotalAmountTaxDiscount = quantity * unitPrice,
                RepositoryID = 1, SalesManID = 0, FactoryID = 0, RowDescription = "", DateOfTsv = new DateTime(2026, 5, 1)
            };
        }
    }
}
