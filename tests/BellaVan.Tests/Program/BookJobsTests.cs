/*
 * Drives the program's forms and stored procedures against an opened book. It covers saving a cash
 * box, saving a product with opening stock, listing users and provinces, the product ledger,
 * deleting people and salary method names. Each form is shown and given one Application.DoEvents,
 * then its private fields and methods are reached by name through reflection, so renaming one of
 * them breaks these tests. Reads after a change go through Core.Db.ResetShared.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using BellaVan.Classes;
    using BellaVan.Tests.Engine;
    using Xunit;

    /// <summary>Jobs over what a new book holds: cash boxes, users, sales offices, the product ledger, deleting people, salary methods.</summary>
    public class BookJobsTests
    {
        /// <summary>
        /// Binding flags that reach both instance and static members, public or not.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Reads a form's field by name and casts it. A wrong name gives a null FieldInfo and
        /// throws.
        /// </summary>
        private static T Field<T>(object form, string name) => (T)form.GetType().GetField(name, Any).GetValue(form);

        /// <summary>
        /// Invokes a parameterless method by name, with target null for a static method.
        /// </summary>
        private static object Call(Type type, object target, string method) => type.GetMethod(method, Any).Invoke(target, null);

        [Fact]
        public void CashBoxIsSavedAndF6ListsIt()
        {
            EngineBook.Open(fresh: true);
            using (var form = new frmCash())
            {
                form.Show();
                Application.DoEvents();
                Field<TextBox>(form, "txtName").Text = "صندوق آزمون";
                // SaveItem returns whether the save succeeded.
                Assert.True((bool)Call(typeof(frmCash), form, "SaveItem"));
            }
            // BalanceText is static on clsCashBalanceShortcut, and the new box's name must appear
            // in the text it builds.
            Assert.Contains("صندوق آزمون", (string)Call(typeof(clsCashBalanceShortcut), null, "BalanceText"));
        }

        [Fact]
        public void ProductIsSavedWithItsOpeningStock()
        {
            EngineBook.Open(fresh: true);
            using (var form = new frmProduct())
            using (var closer = new Timer { Interval = 300 })
            {
                // A message box the save shows (its failure report) is closed, so the test goes on to fail.
                closer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.Close());
                closer.Start();
                form.Show();
                Application.DoEvents();
                Field<TextBox>(form, "txtProductName").Text = "کالای اول دوره";
                // Sets the opening-stock row for repository 1 to 10 units at 1000 each.
                var row = Field<List<OpeningStockRow>>(form, "_openingRows").Single(r => r.RepositoryID == 1);
                row.Quantity = 10;
                row.UnitPrice = 1000;
                Field<ComboBox>(form, "cmbMojodieAvaleDore").SelectedIndex = 1;
                // Calls the save button's click handler directly, with a null sender.
                form.GetType().GetMethod("btnSaveJaltelin_Click", Any).Invoke(form, new object[] { null, EventArgs.Empty });
            }
            // The quantity is read back from invoice details, so the opening stock must have been
            // stored as invoice lines totalling 10 units.
            Assert.Equal(10m, Core.Db.ResetShared().TblInvoiceDetails.Where(d => d.TblProduct.ProductName == "کالای اول دوره").Sum(d => d.Quantity));
        }

        [Fact]
        public void UsersListHoldsTheBooksAdmin()
        {
            EngineBook.Open();
            using (var form = new frmUsers())
            {
                form.Show();
                Application.DoEvents();
                // Each grid row carries its TblUser in Tag, and the admin has UserID 1.
                Assert.Contains(Field<DataGridView>(form, "grid").Rows.Cast<DataGridViewRow>(), r => ((TblUser)r.Tag).UserID == 1);
            }
        }

        [Fact]
        public void SalesOfficeFormListsTheProvinces()
        {
            EngineBook.Open();
            using (var form = new frmStore())
            {
                form.Show();
                Application.DoEvents();
                var provinces = Field<ComboBox>(form, "cmbOstanName");
                // A new book lists 31 provinces in this combo.
                Assert.Equal(31, provinces.Items.Count);
                Assert.Equal("تهران", provinces.Text); // the new book's office is in city 1
            }
        }

        [Fact]
        public void ProductLedgerStartsWithTheOpeningRow()
        {
            EngineBook.Open(fresh: true);
            var product = EngineBook.Product("کالای کاردکس", 7001, 0, 0);
            var db = Core.Db.ResetShared();
            decimal[] moves = { 10, 3, 2 };
            for (int i = 0; i < moves.Length; i++)
            {
                // Three invoices a day apart: the first has InvoiceType 1 and 10 units, and the
                // next two have InvoiceType 2 with 3 and 2 units.
                var invoice = new TblInvoice
                {
                    CustomerID = 89, CustomerName = "", InvoiceDate = new DateTime(2026, 5, 1 + i), Recycle = 1, UserID = 1, DocumentNumber = 700 + i,
                    InvoiceType = (byte)(i == 0 ? 1 : 2), TotalAmount = 0, NationalCod = "0", StoreID = 1, Description = "", Address = "", Mob = "", Tel = ""
                };
                // The invoice is submitted on its own first, so InvoiceID is assigned before the
                // detail row refers to it.
                db.TblInvoices.InsertOnSubmit(invoice);
                db.SubmitChanges();
                db.TblInvoiceDetails.InsertOnSubmit(new TblInvoiceDetail
                {
                    InvoiceID = invoice.InvoiceID, ProductID = product.ProductID, Quantity = moves[i], Quantity2 = 0, Quantity3 = 0, UnitPrice = 100000,
                    TotalAmount = moves[i] * 100000, TotalAmountTaxDiscount = moves[i] * 100000, RepositoryID = 1, SalesManID = 0, RowDescription = ""
                });
                db.SubmitChanges();
            }

            // ReportLists.ShowProductKardex fills the row with InvoiceID 0 with the balance before the range and builds each later balance on it.
            var rows = db.sp_Report_Product(product.ProductID, new DateTime(2026, 4, 1), new DateTime(2026, 6, 1)).ToList();
            // The range starts before the first invoice, so row 0 is the opening row and the three
            // moves follow in date order.
            Assert.Equal(0, rows[0].InvoiceID);
            Assert.Equal(moves, rows.Skip(1).Select(r => r.Quantity1));
        }

        [Fact]
        public void DeletingPeopleTakesTheirOpeningBalances()
        {
            EngineBook.Open(fresh: true);
            var db = Core.Db.ResetShared();
            var person = new TblCustomer
            {
                CustomerName = "شخص آزمون", CustomerCod = 101, IdentityID = 1, Active = true, RelationID = 1, LevelID = 1, TurnID = 1, StoreID = 1
            };
            db.TblCustomers.InsertOnSubmit(person);
            db.SubmitChanges();
            // The person's opening balance as frmCustomer's SaveAccount writes it: a pair against account 89.
            EngineBook.Voucher(new DateTime(2026, 4, 1), person.CustomerID, 89, 500000);

            // EnsureDeleteProcedure is called first so the procedure exists when
            // sp_DeleteTableData is called.
            Call(typeof(frmSettings), null, "EnsureDeleteProcedure");
            // Only the last flag is true, and ToList forces the call to run.
            db.sp_DeleteTableData(1, false, false, false, false, false, false, false, true).ToList();

            db = Core.Db.ResetShared();
            // The person and the voucher lines on their id must be gone, while account 89, the
            // other side of the voucher, stays.
            Assert.False(db.TblCustomers.Any(c => c.CustomerID == person.CustomerID));
            Assert.False(db.TblAccountDetails.Any(d => d.DebitID == person.CustomerID));
            Assert.True(db.TblCustomers.Any(c => c.CustomerID == 89));
        }

        [Fact]
        public void SalaryMethodsOfANewBookAreTheOnesPayrollPays()
        {
            EngineBook.Open();
            // Maps each salary method id to its stored name.
            var names = Core.Db.ResetShared().TblMethodOfSalaries.ToDictionary(m => m.MethodOfSalaryID, m => m.MethodOfSalaryName);
            // Every PayMethod member must have a row under its number whose name matches
            // PayrollCalc.MethodName. A member with no row makes the lookup throw.
            foreach (PayMethod method in Enum.GetValues(typeof(PayMethod)))
                Assert.Equal(PayrollCalc.MethodName(method), names[(int)method]);
        }
    }
}
