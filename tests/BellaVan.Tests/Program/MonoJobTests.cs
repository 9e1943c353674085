/*
 * Drives the program's WinForms forms the way a user would, and checks what they show or save.
 * Private fields and handlers are reached through reflection with the shared Private flags. Most
 * tests start with NewBookWithPerson, which creates and connects a new database through
 * OtherDocsTests.NewConnectedBook and then inserts one active customer through the shared data
 * context. Dialogs that would block are answered by timers that poll Application.OpenForms while
 * the blocking call runs on the UI thread. Global state such as licence flags and thread cultures
 * is set and then restored in finally blocks, so later tests start from the same defaults.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using BellaVan.Classes;
    using Xunit;

    /// <summary>Jobs that took a Windows-only path under Mono, run through the program's own forms.</summary>
    public class MonoJobTests
    {
        /// <summary>
        /// Selects non-public instance members. Field and every GetField or GetMethod call on a
        /// form use these flags.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Reads a private field by name from the form's runtime type. A wrong name leaves GetField
        /// returning null, so the call fails with NullReferenceException; a wrong T fails the cast.
        /// </summary>
        private static T Field<T>(object form, string name) => (T)form.GetType().GetField(name, Private).GetValue(form);

        /// <summary>
        /// Returns the inserted entity, whose CustomerID callers read once SubmitChanges has stored
        /// the row.
        /// </summary>
        private static TblCustomer NewBookWithPerson(string prefix)
        {
            // Must run before Core.Db.Shared is read, because it connects Core.Db to the new
            // database and resets the shared context.
            OtherDocsTests.NewConnectedBook(prefix);
            var person = new TblCustomer
            {
                CustomerName = "علی رضایی", CustomerCod = 101, AccMainCod = 1, Active = true, Recycle = false,
                CustomerTypeCode = 1, AccID = 0, IdentityID = 7, StoreID = 1, LevelID = 1, TurnID = 1
            };
            // The shared context is used so the forms under test, which read through it, see the
            // new customer.
            var db = Core.Db.Shared;
            db.TblCustomers.InsertOnSubmit(person);
            db.SubmitChanges();
            return person;
        }

        [Fact]
        public void PersonChosenWithF3OpensForEditing()
        {
            TblCustomer person = NewBookWithPerson("Person");
            using (var form = new frmCustomer())
            {
                form.Show();
                // As F3 does after the search: the tag holds the mode's Edit_Document alias.
                form.GetType().GetField("frmSearchCustomerInstance", Private).SetValue(form, new frmSearchCustomer(false));
                form.Tag = ObvaVo.Windows.Enumaration.Document_Type.Edit_Document;
                Field<CheckBox>(form, "chkIsEmploee").Checked = Field<CheckBox>(form, "chkIsDriver").Checked = true; // a previous employee and driver's tabs
                // Loads the customer by ID into the form. The asserts that follow expect the name
                // to be filled and both role checkboxes to be cleared, even though they were
                // checked above.
                form.GetType().GetMethod("CustomerProperty", Private).Invoke(form, new object[] { person.CustomerID });
                Assert.Equal("علی رضایی", Field<Control>(form, "txtCustomerName").Text);
                Assert.False(Field<CheckBox>(form, "chkIsEmploee").Checked || Field<CheckBox>(form, "chkIsDriver").Checked);
                // The person made an employee by this edit is saved under them, once.
                Field<ComboBox>(form, "cmbAccType").SelectedValue = 1; // as the form saves a person; the test's has none
                Field<CheckBox>(form, "chkIsEmploee").Checked = true;
                Field<Control>(form, "txtPeronalCode").Text = "2002";
                // Calls the save handler directly, with the form as sender.
                form.GetType().GetMethod("btnSaveJaltelin_Click", Private).Invoke(form, new object[] { form, EventArgs.Empty });
                // ResetShared gives a fresh context, so the employee row is read from the
                // database. Single fails on zero rows and also on two, which enforces the "once".
                Assert.Equal(person.CustomerID, Core.Db.ResetShared().TblEmploees.Single().CustomerID);
            }
        }

        [Fact]
        public void DropDownListOpensItsSearchPopup()
        {
            // A bare form hosts a drop-down list, so only FieldStyler and SearchPopup act on it.
            using (var form = new Form())
            {
                var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                combo.Items.AddRange(new object[] { "دفتر روزنامه", "دفتر کل" });
                form.Controls.Add(combo);
                FieldStyler.Decorate(combo); // as the forms' fields are styled: a closed list gets the popup
                form.Show();
                SearchPopup.Open(combo);
                // The popup is reached through the private popup field of the object that Attach
                // returns for the combo.
                var popup = Field<ToolStripDropDown>(SearchPopup.Attach(combo), "popup");
                Assert.True(popup.Visible);
                popup.Close();
                // Mono's next key goes to the keyboard capture; the closed popup must not hold it.
                Assert.Null(typeof(Application).GetProperty("KeyboardCapture", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
            }
        }

        [Fact]
        public void InvoiceListFilterLeavesTheReportsPanelEnabled()
        {
            NewBookWithPerson("Filter");
            using (var panel = new Form())
            using (var filter = new Forms_Report.frmPrint_Factors_Filter())
            {
                panel.Show();
                // The OK click is queued with BeginInvoke once the dialog is shown, so it runs
                // inside ShowDialog's modal loop. Without it, ShowDialog would never return.
                filter.Shown += (s, e) => filter.BeginInvoke(new Action(() => filter.btnOk.PerformClick()));
                filter.ShowDialog(panel); // as the reports panel opens it
                // After the modal dialog ends, its owner must be enabled again.
                Assert.True(panel.Enabled);
                // OK must have opened exactly one sales report, owned by the panel. Single fails
                // on none or on two, and the using block disposes it.
                using (var report = Application.OpenForms.OfType<frm_Sales_Report>().Single())
                    Assert.Same(panel, report.Owner);
            }
        }

        [Fact]
        public void SecondUsbGuardOfTheUserExits()
        {
            // Two starts of the guard as the program makes them, for one user (a HOME of their own).
            string home = Path.Combine(Path.GetTempPath(), "guard-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(home);
            // Each start runs this program's assembly under mono with the guard switch. HOME
            // points both starts at the same temporary folder, so they count as the same user.
            Func<Process> start = () =>
            {
                var info = new ProcessStartInfo("mono", "\"" + typeof(clsPublic).Assembly.Location + "\" " + Classes.UsbGuard.clsUsbGuard.Switch) { UseShellExecute = false };
                info.EnvironmentVariables["HOME"] = home;
                return Process.Start(info);
            };
            using (Process first = start())
            {
                // Four seconds give the first start time to take hold before the second begins.
                Thread.Sleep(4000);
                using (Process second = start())
                {
                    // The second start gets up to 15 seconds to exit on its own.
                    bool ended = second.WaitForExit(15000);
                    // The first process's state is read before the kills below change it.
                    bool firstRuns = !first.HasExited;
                    // Both processes are killed before the asserts, so a failing assert leaves no
                    // process running.
                    if (!ended) second.Kill();
                    first.Kill();
                    Assert.True(firstRuns);
                    // The second start must have ended by itself within the wait, with exit code
                    // 0.
                    Assert.True(ended && second.ExitCode == 0);
                }
            }
        }

        [Fact]
        public void LabelFormShowsTheChosenProductsPrice()
        {
            using (var form = new frmPrintLabel())
            {
                form.Show();
                // Leaving the product box, as the user does to type the count, fills the grouped price.
                Field<ucProductSelect>(form, "ucProductSelect1").TblProductInstance = new TblProduct { ProductID = 1, SingleUnitPrice = 250000 };
                // Calls the Leave handler directly, as leaving the product box would.
                form.GetType().GetMethod("ucProductSelect1_Leave", Private).Invoke(form, new object[] { form, EventArgs.Empty });
                // The price is shown with group separators. Both the comma and the Arabic comma
                // are stripped before parsing, so "250,000" becomes 250000.
                Assert.Equal(250000m, decimal.Parse(Field<Control>(form, "txtUnitPrice").Text.Replace(",", "").Replace("،", "")));
            }
        }

        [Fact]
        public void TtmsExportWithoutTheAccessDriverSaysTheFileWasNotWritten()
        {
            TblCustomer person = NewBookWithPerson("Ttms");
            var db = Core.Db.Shared;
            // The invoice date lies inside the from/to range set on the form below, and its total
            // of 500000 is above the threshold of 1000 typed into the form.
            var invoice = new TblInvoice
            {
                CustomerID = person.CustomerID, CustomerName = "", InvoiceDate = new DateTime(2026, 10, 1), Decisive = true, Recycle = 1,
                UserID = 1, DocumentNumber = 1, InvoiceType = 2, TotalAmount = 500000, NationalCod = "0", StoreID = 1, Description = "", Address = ""
            };
            var product = new TblProduct { ProductName = "کالا", ProductSerial = "", ProductCod = 3001, Recycle = 1, ProductTypeID = 1, UnitID1 = 1, UnitID2 = 1, UnitID3 = 1, Unit1Count = 1, Image1 = "", BarcodModel = "" };
            db.TblInvoices.InsertOnSubmit(invoice);
            db.TblProducts.InsertOnSubmit(product);
            // This first submit gives the invoice and the product their IDs before the detail row
            // refers to them.
            db.SubmitChanges();
            // Quantity 2 at a unit price of 250000 gives the 500000 total, matching the invoice.
            db.TblInvoiceDetails.InsertOnSubmit(new TblInvoiceDetail
            {
                InvoiceID = invoice.InvoiceID, ProductID = product.ProductID, Quantity = 2, Quantity2 = 0, Quantity3 = 2, UnitPrice = 250000,
                TotalAmount = 500000, TotalAmountTaxDiscount = 500000, RepositoryID = 1, RowDescription = "", DateOfTsv = invoice.InvoiceDate
            });
            db.SubmitChanges();

            using (var form = new Definition.frmTaxOffline())
            {
                form.Show();
                // The season, a chosen TTMS file, the threshold and no tax or address filter.
                Field<ObvaVo.Windows.DateInput>(form, "fromDate").English_Date = new DateTime(2026, 9, 23);
                Field<ObvaVo.Windows.DateInput>(form, "toDate").English_Date = new DateTime(2026, 12, 21);
                // The output file name is set straight into the private field, where the program
                // would otherwise ask for it.
                form.GetType().GetField("strTTMSFileName", Private).SetValue(form, Path.Combine(Path.GetTempPath(), "ttms.mdb"));
                Field<Control>(form, "txtMablagheHadeNesab").Text = "1000";
                Field<CheckBox>(form, "chkOnlyWithTax").Checked = Field<CheckBox>(form, "chkOnlyWithAddress").Checked = false;
                string said = null;
                // Every 100 ms the timer looks for the program's message box, records the text of
                // its labels, and closes it, so the blocking transmit handler can return.
                var answer = new System.Windows.Forms.Timer { Interval = 100 };
                answer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is PersianMessageBox.Form2);
                    if (box == null) return;
                    said = string.Join(" ", box.Controls.OfType<Label>().Select(l => l.Text));
                    box.Close();
                };
                answer.Start();
                // Runs on the UI thread. The timer's ticks are handled while the message box's own
                // loop runs.
                form.GetType().GetMethod("btnTransmitData_Click", Private).Invoke(form, new object[] { form, EventArgs.Empty });
                answer.Stop();
                // said stays null if no box appeared, and then StartsWith fails.
                Assert.StartsWith("فایل TTMS نوشته نشد", said);
            }
        }

        [Fact]
        public void CurrencyConversionSeesNoOtherUserOfAOneUserBook()
        {
            NewBookWithPerson("Rial");
            // Opens a second connection from the same connection string, so it belongs to this
            // program. OtherConnections must not count it as another user.
            using (var open = new System.Data.SqlClient.SqlConnection(clsPublic.strConnectionString))
            {
                open.Open(); // another connection of this program, as its other windows keep
                bool canCheck;
                Assert.Empty(clsCurrencyConversion.OtherConnections(out canCheck));
            }
            // the conversion runs after its preview, on a pooled connection the preview's temp tables were made on
            var options = new clsCurrencyConversion.Options { From = DateTime.Today.AddMonths(-1), To = DateTime.Today, Direction = clsCurrencyConversion.Direction.RialToToman };
            // EnsureSchema comes first, then Preview, then Run with the same options. Run must
            // return a non-null result.
            clsCurrencyConversion.EnsureSchema();
            clsCurrencyConversion.Preview(options);
            Assert.NotNull(clsCurrencyConversion.Run(options, null, "admin"));
        }

        [Fact]
        public void SayadLeafPictureShowsTheSampleChequesTexts()
        {
            // The view is drawn with the default Sayad settings and the sample cheque data.
            using (var view = new SayadLeafView { Width = 400, Height = 220, Settings = clsSayadPrint.Default(), Data = clsSayadPrint.CheckData.Sample() })
            using (var picture = new System.Drawing.Bitmap(400, 220))
            {
                // Renders the control into a 400×220 bitmap, which is 88000 pixels to scan.
                view.DrawToBitmap(picture, new System.Drawing.Rectangle(0, 0, 400, 220));
                // Counts pixels with brightness below 0.3. More than 300 such pixels shows that
                // text was drawn and not just a blank background.
                int ink = 0;
                for (int x = 0; x < 400; x++)
                    for (int y = 0; y < 220; y++)
                        if (picture.GetPixel(x, y).GetBrightness() < 0.3f) ink++;
                Assert.True(ink > 300, ink + " dark pixels");
            }
        }

        [Fact]
        public void LetterPeoplePickerListsThePeople()
        {
            NewBookWithPerson("Picker");
            // The try begins behind the licence gate, as the driver's setstatic does, and closes it again.
            PropertyInfo active = typeof(clsSoftLock).GetProperty("Active"), features = typeof(clsSoftLock).GetProperty("Features");
            // Opens the licence gate through reflection on the static Active and Features
            // properties. The finally block puts both back to off, so other tests run without the
            // gate.
            active.SetValue(null, true);
            features.SetValue(null, LicenseFeatures.Letters);
            try
            {
                using (var picker = new frmLetterPersons(null))
                {
                    picker.Show();
                    var grid = Field<DataGridView>(picker, "grid");
                    // The grid must hold exactly one row, the customer inserted by
                    // NewBookWithPerson, with that name in its name column.
                    Assert.Equal("علی رضایی", grid.Rows.Cast<DataGridViewRow>().Single().Cells["clmName"].Value);
                }
            }
            finally
            {
                active.SetValue(null, false);
                features.SetValue(null, LicenseFeatures.None);
            }
        }

        [Fact]
        public void LetterFromTheSampleTemplateIsFilledAndPreviewed()
        {
            // Maps a field name to the value that Fill writes into the sample letter's RTF.
            var values = new System.Collections.Generic.Dictionary<string, string> { { "نام", "علی رضایی" } };
            var page = new Letters.LetterPage
            {
                Paper = Letters.LetterPaper.Plain(), Number = "1", Date = "1405/09/24",
                Rtf = Letters.LetterFields.Fill(Letters.LetterFields.SampleLetterRtf(), values)
            };
            // The filled RTF, reduced to plain text, must contain the filled-in value inside the
            // greeting.
            Assert.Contains("سرکار خانم علی رضایی", Letters.LetterFields.PlainText(page.Rtf));
            // Render returns a bitmap. The dark-pixel count below covers its whole width and
            // height.
            using (var preview = Letters.LetterPrint.Render(page, 600))
            {
                int ink = 0;
                for (int x = 0; x < preview.Width; x++)
                    for (int y = 0; y < preview.Height; y++)
                        if (preview.GetPixel(x, y).GetBrightness() < 0.3f) ink++;
                Assert.True(ink > 300, ink + " dark pixels");
            }
        }

        [Fact]
        public void EscActionsOfferTheHiddenBarsDelete()
        {
            NewBookWithPerson("Unit");
            using (var form = new Definition.frmUnit())
            {
                form.Show();
                // The bottom bar is hidden; Esc's box lists the buttons that are shown in it.
                form.btnDeleteJaltelin.Enabled = true; // as choosing a unit to edit does
                // The footer bar is hidden, so the button itself is not visible.
                Assert.False(form.btnDeleteJaltelin.Visible);
                // Shown must still report the button as shown, judged against the footer panel,
                // because it is enabled there.
                Assert.True(clsDocActions.Shown(form.btnDeleteJaltelin, Field<Control>(form, "pnlFooter")));
            }
        }

        /// <summary>A new sales invoice as the main window opens it, in the start's Persian dates, which its date boxes are written in.</summary>
        private static void WithSalesInvoice(Action<frmInvoice> job)
        {
            // Both cultures are captured before UsePersianDates runs, so the finally block can put
            // them back for the tests that follow.
            var culture = Thread.CurrentThread.CurrentCulture;
            var defaultCulture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
            global::BellaVan.Program.UsePersianDates();
            try
            {
                // Tag holds the New_Doc mode as a string, and the form is built for sold goods.
                using (var form = new frmInvoice(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Form_Of_Saled_Goods) { Tag = ObvaVo.Windows.Enumaration.Document_Type.New_Doc.ToString() })
                {
                    form.Show();
                    // Lets queued load and layout work run before the job inspects the form.
                    Application.DoEvents();
                    job(form);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = defaultCulture;
            }
        }

        [Fact]
        public void SalesInvoiceOffersItsMoreFields()
        {
            // A book must exist, because the invoice form reads its data on opening.
            NewBookWithPerson("More");
            // The salesman, delivery and status fields sit in a hidden classic panel until «بیشتر» shows them.
            WithSalesInvoice(form => Assert.True(Field<Control>(form, "btnMore").Visible));
        }

        [Fact]
        public void LetterTypedOnAnInvoiceListFieldReachesItsEditor()
        {
            NewBookWithPerson("Field");
            // Saves an active list field with two items that is shown on invoices. The invoice
            // grid then gains a column whose name starts with clmProductField_.
            clsProductCustomization.SaveField(new ProductCustomField { Caption = "سایز", FieldType = ProductFieldType.List, ListItems = "small\nlarge", IsActive = true, ShowInInvoice = true });
            WithSalesInvoice(form =>
            {
                var grid = Field<Telerik.WinControls.UI.RadGridView>(form, "grdFactor");
                // Makes the custom column current, and CancelEdit makes sure no editor is open
                // before the key arrives.
                grid.CurrentColumn = grid.Columns.Single(c => c.Name.StartsWith("clmProductField_"));
                grid.CancelEdit();
                // The key as the form's key handling gets it on the cell: the edit opens and the key goes on to it.
                var args = new object[] { Message.Create(Field<Control>(grid, "View").Handle, 0x100, (IntPtr)Keys.S, IntPtr.Zero), Keys.S };
                // TryTypeToEditCustom gets a message for the S key on the grid's view handle. It
                // returns true when it has taken the key.
                Assert.True((bool)form.GetType().GetMethod("TryTypeToEditCustom", Private).Invoke(form, args));
                // Lets the forwarded key reach the newly opened editor. Typing S must select
                // "small", the list item that starts with that letter.
                Application.DoEvents();
                Assert.Equal("small", Convert.ToString(grid.ActiveEditor.Value));
            });
        }

        [Fact]
        public void ProductPriceTabKeepsItsFieldsOnThePage()
        {
            NewBookWithPerson("Price");
            using (var form = new frmProduct())
            {
                form.Show();
                var page = Field<Telerik.WinControls.UI.RadPageViewPage>(form, "pagUnitPrice");
                Field<Telerik.WinControls.UI.RadPageView>(form, "radPageView1").SelectedPage = page;
                // Lets the page switch and its layout complete before the bounds are read.
                Application.DoEvents();
                var card = Field<Control>(form, "cardPrices");
                // The price card must stay on the page and end within the page's width. The
                // message reports its bounds and parent when it does not.
                Assert.True(card.Parent == page && card.Right <= page.Width, card.Bounds + " in " + card.Parent);
            }
        }

        [Fact]
        public void PersonFormCustomizationListsEveryTabsFields()
        {
            NewBookWithPerson("Layout");
            using (var form = new frmCustomer())
            {
                form.Show();
                // The customization dialog lists the items the code did not hide, on every tab.
                var listed = form.LayoutItems.Where(i => !i.CodeHidden).SelectMany(i => i.Members).ToList();
                // The personnel-code box sits on a tab that is not shown at first, yet it must
                // still be listed.
                Assert.Contains(listed, c => c.Name == "txtPeronalCode"); // on the employee tab
            }
        }
    }
}
