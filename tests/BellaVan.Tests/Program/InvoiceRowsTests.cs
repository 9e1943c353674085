namespace BellaVan.Tests.Program
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using ObvaVo.Windows;
    using Telerik.WinControls.UI;
    using Xunit;

    /// <summary>The sales invoice's rows grid on the grid replacement: a row entered and edited the way the form takes keys, then saved.</summary>
    public class InvoiceRowsTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        [Fact]
        public void SalesInvoiceTakesARowAndAQuantityEditAndSavesThem()
        {
            string database = BookWithPenAndCustomer();

            var asked = new List<string>();
            var form = new frmInvoice(Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Saled_Goods) { Tag = Enumaration.Document_Type.New_Doc.ToString() };
            OnShownForm(form, asked, () =>
            {
                var grid = Get<RadGridView>(form, "grdFactor");
                var customers = Get<ucCustomerSelect>(form, "ucCustomerSelect1");
                customers.TblCustomerInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Single(c => c.CustomerCod == 1201);

                // The entry row: the product code typed into the model cell, Enter resolves it and moves to the quantity.
                GridViewRowInfo entry = grid.Rows.Last();
                Type(form, grid, entry, "clmProductModel", "3001");
                Assert.Equal("خودکار آبی", entry.Cells["clmProductName"].Value);
                Assert.Equal("clmQuantity", grid.CurrentColumn.Name);

                // Quantity 2 and Enter commits the row and opens a new entry row; the new book shows no price, so the price cell is next.
                Type(form, grid, grid.CurrentRow, "clmQuantity", "2");
                GridViewRowInfo row = grid.Rows.First();
                Assert.Equal(2, grid.Rows.Count);
                Assert.Same(row, grid.CurrentRow);
                Assert.Equal("clmUnitPrice", grid.CurrentColumn.Name);
                Type(form, grid, row, "clmUnitPrice", "5000");
                Assert.Equal(10000m, Convert.ToDecimal(row.Cells["clmTotalAmount"].Value));

                // An edit of the committed row's quantity: the row total and the invoice total follow.
                Type(form, grid, row, "clmQuantity", "3");
                Assert.Equal(15000m, Convert.ToDecimal(row.Cells["clmTotalAmount"].Value));
                Assert.Equal(15000m, decimal.Parse(Get<TextBox>(form, "txtTotalAmount").Text.Replace(",", "").Replace("،", "")));

                Save(form);
                // The window the main window opened as a new document offers the next number for the next invoice.
                Assert.Equal("2", Get<TextBox>(form, "txtDocumentNumber").Text);
            });

            using (var read = new BellaVanRepositorydbmlDataContext(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x")))
            {
                TblInvoice invoice = read.TblInvoices.SingleOrDefault();
                Assert.True(invoice != null, "no invoice saved; asked: " + string.Join(" | ", asked));
                Assert.Equal(15000m, invoice.TotalAmount);
                Assert.Equal("مشتری آزمون", invoice.CustomerName);
                var detail = read.TblInvoiceDetails.Single(d => d.InvoiceID == invoice.InvoiceID);
                Assert.Equal(3m, detail.Quantity);
                Assert.Equal(5000m, detail.UnitPrice);
            }
        }

        [Fact]
        public void ConsignmentSaleIsClosedOutByAFinalInvoice()
        {
            string database = BookWithPenAndCustomer();
            var asked = new List<string>();
            SaveSale(Enumaration.Invoice_And_PayReceipt_Type.SellAmani, "4", asked);
            long source = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Single().InvoiceID;

            // The consignment balance's «فاکتور قطعی»: the form carries the outstanding rows over and saves as a new invoice.
            frmInvoice final = frmInvoice.ForConsignment(source, false);
            OnShownForm(final, asked, () =>
            {
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while (Get<RadGridView>(final, "grdFactor").Rows.Count < 2 && clock.Elapsed < TimeSpan.FromSeconds(20)) Application.DoEvents();
                Assert.NotEqual("", Get<TextBox>(final, "txtDocumentNumber").Text);
                Save(final);
            });
            using (var read = new BellaVanRepositorydbmlDataContext(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x")))
            {
                TblInvoice invoice = read.TblInvoices.SingleOrDefault(i => i.ChangeFromInvoiceID == source);
                Assert.True(invoice != null, "no final invoice saved; asked: " + string.Join(" | ", asked));
                Assert.Equal(20000m, invoice.TotalAmount);
            }
        }

        [Fact]
        public void MainMenusEditLoadsTheInvoiceWhoseNumberIsTyped()
        {
            BookWithPenAndCustomer();
            var asked = new List<string>();
            SaveSale(Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Saled_Goods, "2", asked);
            // The main window's «اصلاح فاکتور فروش»: the number box takes focus from the grid's editor, the number is typed, then focus leaves the box.
            var edit = new frmInvoice(Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Saled_Goods) { Tag = Enumaration.Document_Type.Edit_Doc.ToString() };
            OnShownForm(edit, asked, () =>
            {
                Get<RadGridView>(edit, "grdFactor").EndEdit();
                var number = Get<TextBox>(edit, "txtDocumentNumber");
                number.Text = "1";
                typeof(Control).GetMethod("OnValidating", Any).Invoke(number, new object[] { new System.ComponentModel.CancelEventArgs() });
                var grid = Get<RadGridView>(edit, "grdFactor");
                Assert.Contains(grid.Rows, r => "خودکار آبی".Equals(r.Cells["clmProductName"].Value));
                // The loaded row's price edited: the row total follows.
                Type(edit, grid, grid.Rows.First(), "clmUnitPrice", "4000");
                Assert.Equal(8000m, Convert.ToDecimal(grid.Rows.First().Cells["clmTotalAmount"].Value));
            });
        }

        [Fact]
        public void PdfImportKeepsTheInvoicesParty()
        {
            BookWithPenAndCustomer();
            var form = new frmInvoice(Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Saled_Goods) { Tag = Enumaration.Document_Type.New_Doc.ToString() };
            OnShownForm(form, new List<string>(), () =>
            {
                var customers = Get<ucCustomerSelect>(form, "ucCustomerSelect1");
                TblCustomer party = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Single(c => c.CustomerCod == 1201);
                customers.TblCustomerInstance = party;
                // What the PDF import hands the invoice when the invoice has its party already: CustomerID 0 and the rows.
                var draft = new AiInvoiceDraft { CustomerID = 0 };
                draft.Rows.Add(new AiInvoiceDraft.Row { ProductID = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Single(p => p.ProductCod == 3001).ProductID, Quantity = 2, UnitPrice = 5000 });
                form.GetType().GetField("aiDraft", Any).SetValue(form, draft);
                form.GetType().GetMethod("FillFromAi", Any).Invoke(form, null);
                Assert.Same(party, customers.TblCustomerInstance);
                Assert.Contains(Get<RadGridView>(form, "grdFactor").Rows, r => "خودکار آبی".Equals(r.Cells["clmProductName"].Value));
            });
        }

        /// <summary>Shows the form with the program's Persian dates and runs the steps; the program's questions are answered
        /// from the message loop that is running, modal ones included.</summary>
        private static void OnShownForm(frmInvoice form, List<string> asked, Action steps)
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var defaultCulture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
            global::BellaVan.Program.UsePersianDates();
            bool done = false;
            var answer = new System.Threading.Thread(() =>
            {
                while (!done) { System.Threading.Thread.Sleep(150); try { form.BeginInvoke(new Action(() => AnswerDialogs(asked))); } catch (InvalidOperationException) { } }
            }) { IsBackground = true };
            try
            {
                form.Show();
                answer.Start();
                Application.DoEvents();
                steps();
            }
            finally
            {
                done = true;
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = defaultCulture;
                form.Dispose();
            }
        }

        /// <summary>A new invoice of the type for customer 1201: pen 3001, the quantity at 5000, saved.</summary>
        private static void SaveSale(Enumaration.Invoice_And_PayReceipt_Type type, string quantity, List<string> asked)
        {
            var sale = new frmInvoice(type) { Tag = Enumaration.Document_Type.New_Doc.ToString() };
            OnShownForm(sale, asked, () =>
            {
                var grid = Get<RadGridView>(sale, "grdFactor");
                Get<ucCustomerSelect>(sale, "ucCustomerSelect1").TblCustomerInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Single(c => c.CustomerCod == 1201);
                Type(sale, grid, grid.Rows.Last(), "clmProductModel", "3001");
                Type(sale, grid, grid.CurrentRow, "clmQuantity", quantity);
                Type(sale, grid, grid.Rows.First(), "clmUnitPrice", "5000");
                Save(sale);
            });
        }

        private static void Save(frmInvoice form)
        {
            form.GetType().GetMethod("btnSaveJaltelin_Click", Any).Invoke(form, new object[] { Get<Control>(form, "btnSaveJaltelin"), EventArgs.Empty });
        }

        /// <summary>A new book on the SQL stand-in with product 3001 and customer 1201, connected as the program connects.</summary>
        internal static string BookWithPenAndCustomer()
        {
            string database = NewBookTests.CreateBook("Inv" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Core.Db.Connect(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x"));
            clsPublic.StoreId = 1;
            clsPublic.shortUserID = 1;
            var db = Core.Db.ResetShared();
            db.TblProducts.InsertOnSubmit(new TblProduct
            {
                ProductName = "خودکار آبی", ProductSerial = "", ProductCod = 3001, ParentID = 0,
                Recycle = 1, showInList = true, ProductTypeID = 1, UnitID1 = 1, UnitID2 = 1, UnitID3 = 1,
                Unit1Count = 1, Image1 = "", BarcodModel = "", SingleUnitPrice = 5000
            });
            db.TblCustomers.InsertOnSubmit(new TblCustomer
            {
                CustomerName = "مشتری آزمون", CustomerCod = 1201, IdentityID = 7, Active = true, Recycle = true,
                CustomerParentID = 109, AccParentID = 12, TypeOfBalance = 1, RelationID = 1, Nature = 1, LevelID = 1, TurnID = 1, StoreID = 1
            });
            db.SubmitChanges();
            return database;
        }

        /// <summary>Moves to the cell, opens its editor, types the text and presses Enter, as the form's key handling does.</summary>
        private static void Type(frmInvoice form, RadGridView grid, GridViewRowInfo row, string column, string text)
        {
            grid.CurrentRow = row;
            grid.CurrentColumn = grid.Columns[column];
            grid.BeginEdit();
            grid.ActiveEditor.Value = text;
            form.GetType().GetMethod("HandleGridKey", Any).Invoke(form, new object[] { Keys.Return, false, false });
            Application.DoEvents();
        }

        private static T Get<T>(object form, string field) where T : class
        {
            return (T)form.GetType().GetField(field, Any).GetValue(form);
        }

        /// <summary>Answers the program's questions the way a user goes on: Yes where asked, else the default button.</summary>
        private static void AnswerDialogs(List<string> asked)
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                asked.Add(box.Text + ": " + string.Join(" ", Descendants(box).OfType<Label>().Select(l => l.Text)));
                Button yes = Descendants(box).OfType<Button>().FirstOrDefault(b => b.Text == "بله");
                Form target = box;
                box.BeginInvoke(new Action(() =>
                {
                    if (yes != null) yes.PerformClick();
                    else if (target.AcceptButton != null) target.AcceptButton.PerformClick();
                    else target.Close();
                }));
            }
        }

        private static IEnumerable<Control> Descendants(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in Descendants(c)) yield return d;
            }
        }
    }
}
