/*
 * Drives serial entry, stock-taking with typed serials and repository transfers on new books made
 * by BookWithProduct, whose product model "AB" begins every serial used here. CloseMessages runs a
 * polling timer that closes, or answers yes to, message boxes and records the program's own box
 * texts, so an empty list means no program message came up. Private handlers are invoked by
 * reflection with the Private flags and a null sender.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;

    /// <summary>Serial entry (frmSerial as the entry form opens it) and stock-taking by typed serials, over a new book.</summary>
    public class SerialTests
    {
        /// <summary>
        /// Flags for the private fields and handlers of the forms under test.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void EntryFindsEachSerialsProductByItsModel()
        {
            long product = BookWithProduct("Serial", "گوشی", "AB");
            var shown = new System.Collections.Generic.List<string>();
            using (CloseMessages(shown))
            using (var form = new frmSerial(clsPublic.Serial_Type.Vorod) { lngProductID = -1 })
            {
                form.Show();
                foreach (string serial in new[] { "AB1001", "AB1002" })
                    Add(form, serial);
                // An empty list shows that no serial was rejected with a message.
                Assert.Empty(shown);
                // Both serials begin with the model, so each resolves to the one product.
                Assert.Equal(new[] { product, product }, form.dataTable.Rows.Cast<DataRow>().Select(r => (long)r["ProductID"]));
                form.Close();
            }
        }

        [Fact]
        public void StocktakingSavesTheTypedSerials()
        {
            long product = BookWithProduct("Count", "گوشی", "AB");
            var shown = new System.Collections.Generic.List<string>();
            using (CloseMessages(shown))
            using (var form = new frmAnbarGardani(clsPublic.Noe_AnbarGardani.EnteghalBeSorateDasti, 0, 0, 0, 0, 0) { Tag = "save" })
            {
                form.Show();
                // btnAddSerial opens frmSerial modally, so the typing has to happen from this
                // timer while PerformClick waits.
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<frmSerial>().FirstOrDefault(f => f.Visible);
                    if (dialog == null) return;
                    // Stopping first keeps the timer from adding the serial again on a later tick.
                    timer.Stop();
                    Add(dialog, "AB1007");
                    // Setting DialogResult closes the modal dialog and lets PerformClick return.
                    dialog.DialogResult = DialogResult.OK;
                };
                timer.Start();
                form.btnAddSerial.PerformClick();
                timer.Dispose();
                // The private save handler runs with a null sender and stores the serial the
                // dialog collected.
                typeof(frmAnbarGardani).GetMethod("btnSaveJaltelin_Click", Private).Invoke(form, new object[] { null, EventArgs.Empty });
            }
            Assert.Empty(shown);
            var saved = Core.Db.ResetShared().TblSerialDetails.Single(d => d.SerialNumber == "AB1007");
            Assert.Equal(product, saved.ProductID);
            // The saved serial belongs to the product and sits under a main row of operation type
            // 3.
            Assert.Equal(3, saved.TblSerialMain.OperationTypeID);
        }

        [Fact]
        public void TransferViewTellsOfAMissingNumberAndCloses()
        {
            BookWithProduct("Move", "گوشی", "AB");
            var shown = new System.Collections.Generic.List<string>();
            using (CloseMessages(shown))
            using (var view = new frm_Transfer_Serial_Or_Product_InRepository { Tag = ObvaVo.Windows.Enumaration.Document_Type.View_Document.ToString() })
            {
                view.Show();
                // A new book has no transfer documents, so opening number 7 must report that the
                // document was not found.
                view.OpenDocument(7);
                Assert.Contains("سند وارد شده پیدا نشد.", shown);
                view.Close();
                // Close on a form shown without an owner disposes it, so IsDisposed confirms the
                // view really closed.
                Assert.True(view.IsDisposed);
            }
        }

        [Fact]
        public void TransferOfAProductIsSavedAndOpensByItsNumber()
        {
            long product = BookWithProduct("Move", "گوشی", "AB");
            var db = Core.Db.ResetShared();
            // A second repository with code 2 gives the transfer a destination different from
            // repository 1.
            db.TblRepositories.InsertOnSubmit(new TblRepository { RepositoryCod = 2, RepositoryName = "انبار دوم" });
            db.SubmitChanges();
            var shown = new System.Collections.Generic.List<string>();
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var defaultCulture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
            // The form writes its date box in the process culture that UsePersianDates sets, so
            // the previous cultures are restored in the finally.
            global::BellaVan.Program.UsePersianDates(); // the start's dates, in which the form writes the date box
            // With yes set, confirmation questions are answered yes instead of being dismissed.
            using (CloseMessages(shown, yes: true))
            try
            {
                using (var form = new frm_Transfer_Serial_Or_Product_InRepository { Tag = ObvaVo.Windows.Enumaration.Document_Type.New_Document.ToString() })
                {
                    form.Show();
                    // Set writes the selector controls' public instance fields so the form reads a
                    // product and two repositories as if they had been picked.
                    Set(form, "ucProductSelect1", "TblProductInstance", db.TblProducts.Single(p => p.ProductID == product));
                    Set(form, "ucRepositoryFrom", "TblRepositoryInstance", db.TblRepositories.Single(r => r.RepositoryID == 1));
                    Set(form, "ucRepositoryTo", "TblRepositoryInstance", db.TblRepositories.Single(r => r.RepositoryCod == 2));
                    ((TextBox)typeof(frm_Transfer_Serial_Or_Product_InRepository).GetField("txtQuantity", Private).GetValue(form)).Text = "1";
                    // Adding the row and then saving must run in this order, since the save works
                    // from the rows already added.
                    foreach (string step in new[] { "btnAddSerial_Click", "btnSaveJaltelin_Click" })
                        typeof(frm_Transfer_Serial_Or_Product_InRepository).GetMethod(step, Private).Invoke(form, new object[] { null, EventArgs.Empty });
                }
                // No message mentioning the date may appear, which would mean the date box was not
                // accepted.
                Assert.DoesNotContain(shown, m => m.Contains("تاریخ"));
                using (var view = new frm_Transfer_Serial_Or_Product_InRepository { Tag = ObvaVo.Windows.Enumaration.Document_Type.View_Document.ToString() })
                {
                    view.Show();
                    // The first transfer in the book gets number 1, and the view must show its
                    // single row.
                    view.OpenDocument(1);
                    Assert.Single(((Telerik.WinControls.UI.RadGridView)typeof(frm_Transfer_Serial_Or_Product_InRepository).GetField("radGridView1", Private).GetValue(view)).Rows);
                    // Exactly one serial main row of operation type 5 must belong to the customer
                    // with code 100.
                    Assert.Equal(1, Core.Db.ResetShared().TblSerialMains.Count(m => m.OperationTypeID == 5 && m.TblCustomer.CustomerCod == 100));
                    view.Close();
                    Assert.True(view.IsDisposed);
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = defaultCulture;
            }
            // Checked over the whole run, including the view of the saved transfer.
            Assert.DoesNotContain(shown, m => m.Contains("پیدا نشد"));
        }

        private static void Set(Form form, string control, string field, object value)
        {
            // Reads the form's private control field and then sets a public field on that control;
            // GetField without flags finds only public fields.
            object c = form.GetType().GetField(control, Private).GetValue(form);
            c.GetType().GetField(field).SetValue(c, value);
        }

        /// <summary>A new book with one product whose serials start with its model; the book has no company serial patterns.</summary>
        internal static long BookWithProduct(string prefix, string name, string model)
        {
            // NewConnectedBook creates and connects the book, so Core.Db.Shared below is already
            // bound to it.
            OtherDocsTests.NewConnectedBook(prefix);
            var db = Core.Db.Shared;
            var product = new TblProduct
            {
                ProductName = name, ProductSerial = "", ProductCod = 2003, ParentID = 0, Recycle = 1, showInList = true,
                ProductTypeID = 1, UnitID1 = 1, UnitID2 = 1, UnitID3 = 1, Unit1Count = 1, Image1 = "", BarcodModel = model
            };
            db.TblProducts.InsertOnSubmit(product);
            db.SubmitChanges();
            // The id is read after SubmitChanges, which fills in the generated key.
            return product.ProductID;
        }

        /// <summary>Closes every message box the program shows (a rejected serial, a failed save) and keeps its text.</summary>
        private static Timer CloseMessages(System.Collections.Generic.List<string> shown, bool yes = false)
        {
            // Every 300 ms it matches any visible form whose type name contains "MessageBox",
            // which covers the platform's boxes as well as the program's.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().FullName.Contains("MessageBox")).ToList())
                {
                    // Mono's own box is the date input asking about this culture's date when the form closes.
                    if (box.GetType().Namespace == "PersianMessageBox")
                        shown.Add(string.Join(" ", box.Controls.OfType<Label>().Select(l => l.Text)));
                    // The affirmative button is found by its label; boxes without it are closed
                    // even when yes is set.
                    var button = box.Controls.OfType<Button>().FirstOrDefault(b => b.Text == "بله");
                    // The caller must dispose the returned timer, or it keeps acting on later
                    // tests' boxes.
                    if (yes && button != null) button.PerformClick(); else box.Close();
                }
            };
            timer.Start();
            return timer;
        }

        private static void Add(frmSerial form, string serial)
        {
            form.txtSerial.Text = serial;
            // Types one serial and runs the private add handler, which is how the form takes one
            // serial at a time.
            typeof(frmSerial).GetMethod("btnAddSerial_Click", Private).Invoke(form, new object[] { null, EventArgs.Empty });
        }
    }
}
