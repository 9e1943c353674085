/*
 * Drives the receipt, payment, cheque, Sayad, employee, attendance, party search and journal forms
 * against a freshly created book, then reads back the rows each form wrote. Every test starts with
 * NewBookWithPerson, which connects the shared data context to a new database, inserts a party and
 * a till account with its cash row, and stores the till's id in a static field that later
 * assertions read. Forms are filled through their grids or through private fields reached by
 * reflection, and their save handlers are invoked directly. Timers running on the UI thread close
 * or answer program dialogs that would otherwise block the test. Results are checked through a
 * fresh shared context or through the CustomerTotalAmount stored procedure.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using BellaVan.Classes;
    using System.Windows.Forms;
    using Norrora.Forms;
    using Xunit;

    /// <summary>Receipts (frmPayReceipt), cheques, Sayad registration and employees in a new book with a person and a till.</summary>
    public class PayReceiptTests
    {
        /// <summary>
        /// Id of the till account made by the latest NewBookWithPerson call; each call overwrites
        /// it, so it holds only the current test's till.
        /// </summary>
        private static long till;

        private static TblCustomer NewBookWithPerson(string prefix)
        {
            // An 8-hex-digit slice of a new Guid keeps each book's database name distinct across
            // tests and across runs.
            string database = NewBookTests.CreateBook(prefix + Guid.NewGuid().ToString("N").Substring(0, 8));
            Core.Db.Connect(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x"));
            // These are process-wide statics, so every test sets them again after connecting and
            // does not rely on values left by an earlier test.
            clsPublic.StoreId = 1;
            clsPublic.shortUserID = 1;
            clsOption.ShowSuccedMessageAfterSaveOdeEdit = false;
            // ResetShared after Connect gives a context bound to the new database; inserts made on
            // an older context would go to the previous book.
            var db = Core.Db.ResetShared();
            // Customer code 101 is the code PartySearchReturnsTheRowLeftAfterTyping types into the
            // search box.
            var person = new TblCustomer
            {
                CustomerName = "علی رضایی", CustomerCod = 101, AccMainCod = 1, Active = true, Recycle = false,
                CustomerTypeCode = 1, AccID = 0, IdentityID = 7, StoreID = 1, LevelID = 1, TurnID = 1
            };
            // The till is a second customer row with type code 8; the TblCash row below points at
            // it.
            var tillAccount = new TblCustomer
            {
                CustomerName = "صندوق اصلی", CustomerCod = 1, AccMainCod = 1, Active = true, Recycle = false,
                CustomerTypeCode = 8, AccID = 0, IdentityID = 7, StoreID = 1, LevelID = 1, TurnID = 1
            };
            db.TblCustomers.InsertOnSubmit(person);
            db.TblCustomers.InsertOnSubmit(tillAccount);
            // Submitting here gives tillAccount its generated CustomerID, which the cash row needs
            // before it can be inserted.
            db.SubmitChanges();
            db.TblCashes.InsertOnSubmit(new TblCash { CashName = "صندوق اصلی", CustomerID = tillAccount.CustomerID, UserID = 1, Recycle = 1, CashCod = 1, IsActive = true });
            db.SubmitChanges();
            // Kept so CashReceiptCreditsThePerson can find the detail row that debits the till.
            till = tillAccount.CustomerID;
            return person;
        }

        /// <summary>
        /// Shows the form before it sets the party and adds one grid row with id 0 and the given
        /// amount, so callers only press save. Kind defaults to a receipt, and passing Pardakht
        /// gives a payment. The caller owns the returned form and disposes it.
        /// </summary>
        private static frmPayReceipt Receipt(TblCustomer person, decimal amount, EnumarationAccount.AccountNoeSanad kind = EnumarationAccount.AccountNoeSanad.Daryaft)
        {
            var form = new frmPayReceipt(kind);
            form.Show();
            form.TblCustomerInstance = person;
            var row = form.grdCost.Rows.AddNew();
            row.Cells["clmPayReceiptID"].Value = 0L;
            row.Cells["clmAmount"].Value = amount;
            return form;
        }

        /// <summary>Closes the program's dialogs that come up meanwhile, so a refused save fails the test instead of waiting.</summary>
        private static Timer Closing(Func<Form, bool> which)
        {
            // The timer fires on the UI thread, so it only ticks while something pumps messages,
            // such as a modal dialog opened by the code under test. Its checks therefore run
            // during that dialog.
            var timer = new Timer { Interval = 200 };
            // ToList copies the matching forms before any are closed, because closing a form
            // changes Application.OpenForms while it is being enumerated.
            timer.Tick += (s, e) => { foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && which(f)).ToList()) f.Close(); };
            timer.Start();
            // The caller must dispose the returned timer, or it keeps closing forms in later
            // tests.
            return timer;
        }

        private static decimal Balance(long customerId)
        {
            // Opens its own connection from the program's connection string, so the balance comes
            // from committed data and not from any context cache.
            using (var cn = new SqlConnection(clsPublic.strConnectionString))
            using (var cmd = new SqlCommand("EXEC dbo.CustomerTotalAmount @CustomerID", cn))
            {
                cmd.Parameters.AddWithValue("@CustomerID", customerId);
                cn.Open();
                using (var r = cmd.ExecuteReader())
                {
                    // The procedure must return a row; if it returns none, the test fails here and
                    // does not read past the end.
                    Assert.True(r.Read());
                    return Convert.ToDecimal(r["CustomerTotalAmount"]);
                }
            }
        }

        /// <summary>
        /// A 1,500,000 receipt must credit the party and debit the till by the same amount in one
        /// document.
        /// </summary>
        [Fact]
        public void CashReceiptCreditsThePerson()
        {
            TblCustomer person = NewBookWithPerson("Receipt");
            using (frmPayReceipt form = Receipt(person, 1500000))
            {
                form.btnSaveJaltelin.PerformClick();
                // A new book has no earlier documents, so the first save gets number 1.
                Assert.Equal("1", form.txtDocumentNumber.Text);
            }

            // A fresh context reads the saved rows from the database instead of entities cached by
            // the form's context.
            var db = Core.Db.ResetShared();
            TblAccount account = db.TblAccounts.Single(a => a.CustomerID == person.CustomerID);
            Assert.Equal((byte)EnumarationAccount.AccountNoeSanad.Daryaft, account.AccountType);
            var rows = db.TblAccountDetails.Where(d => d.AccountID == account.AccountID).ToList();
            // Exactly two detail rows: the party's credit line and the till's debit line.
            Assert.Equal(2, rows.Count);
            Assert.Equal(1500000m, rows.Single(d => d.CreditorID == person.CustomerID && d.Creditor > 0).Creditor);
            Assert.Equal(1500000m, rows.Single(d => d.DebitID == till && d.Debit > 0).Debit);
            // A credit lowers the balance the procedure reports, so 1,500,000 received shows as
            // -1,500,000.
            Assert.Equal(-1500000m, Balance(person.CustomerID));
        }

        /// <summary>
        /// After a 100,000 receipt and a 30,000 payment, the till report must list both and end on
        /// a running total of 100,000 - 30,000 = 70,000.
        /// </summary>
        [Fact]
        public void CashReportShowsTheTillsReceiptAndPayment()
        {
            TblCustomer person = NewBookWithPerson("CashRep");
            using (frmPayReceipt receipt = Receipt(person, 100000)) receipt.btnSaveJaltelin.PerformClick();
            using (frmPayReceipt payment = Receipt(person, 30000, EnumarationAccount.AccountNoeSanad.Pardakht)) payment.btnSaveJaltelin.PerformClick();
            // The date and customer selection dialog is closed as soon as it shows, so the click
            // handler returns and the report form opens.
            var timer = Closing(f => f is Definition.frmReportSelectDateAndCustomer);
            using (var panel = new Frm_Panel.frm_Panel_Account_Report())
            {
                // The button handler is private, so it is invoked by reflection with the panel as
                // sender.
                typeof(Frm_Panel.frm_Panel_Account_Report).GetMethod("btnCashReport_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, new object[] { panel, EventArgs.Empty });
                // Disposed once the handler returns so the timer cannot close forms in later
                // tests.
                timer.Dispose();
                using (var report = Application.OpenForms.OfType<Forms_Report.frmPayReciptReport>().Single())
                {
                    // The report grid is bound to a List<AccountingPrint>, and each row carries
                    // the operation, party, amounts and running total.
                    var rows = (List<AccountingPrint>)report.grdReport.DataSource;
                    // From the till's side, the receipt is the row with a 100,000 debit and the
                    // payment is the row with a 30,000 credit.
                    Assert.Equal("دریافت وجه ", rows.Single(r => r.Debit == 100000m).Operation);
                    Assert.Equal(person.CustomerName, rows.Single(r => r.Creditor == 30000m).CustomerName);
                    Assert.Equal(70000m, rows.Last().TotalAmount);
                }
            }
        }

        /// <summary>
        /// The cheque entry form, shown with the receipt as owner, must pass the cheques it saves
        /// into the receipt's ListeAsnad.
        /// </summary>
        [Fact]
        public void ChequeFormHandsItsChequesToTheReceipt()
        {
            TblCustomer person = NewBookWithPerson("ChequeForm");
            using (frmPayReceipt form = Receipt(person, 0))
            using (var cheques = new frmCheck(EnumarationAccount.NoeChek.Daryaft) { Tag = EnumarationAccount.Document_Type.Save_Mode.ToString(), AsnadeTaeedShode = new List<clsChekProperty>() })
            {
                // Showing with the receipt as owner is what lets frmCheck find the form to hand
                // its list to.
                cheques.Show(form);
                var row = cheques.grdListeCheck.Rows[0];
                row.Cells["clmShomareCheck"].Value = 123456;
                row.Cells["clmTarikheSarResid"].Value = "1405/10/15";
                row.Cells["clmMablagh"].Value = 2000000;
                // The cheque form's private save handler is invoked directly; after it runs, the
                // receipt holds exactly one cheque with the typed amount.
                typeof(frmCheck).GetMethod("btnSaveJaltelin_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(cheques, new object[] { cheques, EventArgs.Empty });
                Assert.Equal(2000000, form.ListeAsnad.Single().Mablagh);
            }
        }

        [Fact]
        public void StandAloneSayadRegistrationIsSaved()
        {
            NewBookWithPerson("Sayad");
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // UsePersianDates changes culture for the whole process, so both the thread culture
            // and the default culture are saved here and restored in the finally.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var defaultCulture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
            global::BellaVan.Program.UsePersianDates(); // the start's dates, which the form's default register date is written in
            // The finally below runs before the form and this timer are disposed, so the cultures
            // are restored while both still exist.
            using (Closing(f => f.GetType().Namespace == "PersianMessageBox"))
            using (var form = new frmSayadCheck())
            try
            {
                // As the cheque menu opens it: no document, the register date left at its default, no bank or due date.
                form.Show();
                ((TextBox)typeof(frmSayadCheck).GetField("txtSayad", flags).GetValue(form)).Text = "1234567890123456";
                ((TextBox)typeof(frmSayadCheck).GetField("txtNumber", flags).GetValue(form)).Text = "555001";
                // The holder grid is private; a new row is added and filled with a national code
                // and a name.
                var holders = (DataGridView)typeof(frmSayadCheck).GetField("grdHolders", flags).GetValue(form);
                var row = holders.Rows[holders.Rows.Add()];
                row.Cells["clmCode"].Value = "1234567891";
                row.Cells["clmName"].Value = "علی رضایی";
                // Save is private and takes no arguments; any message box it raises is closed by
                // the timer instead of blocking the test.
                typeof(frmSayadCheck).GetMethod("Save", flags).Invoke(form, null);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = defaultCulture;
            }
            // The registration is found by its 16-digit Sayad id; Single requires exactly one
            // registration with exactly one holder.
            var saved = clsSayad.LoadRegistrations(clsSayad.FindBySayadId("1234567890123456").SayadCheckID).Single();
            Assert.Equal("علی رضایی", saved.Holders.Single().Name);
        }

        /// <summary>
        /// Saving an employee who is also a driver and has personnel code 1001, then saving a
        /// second unmarked person, must leave exactly one employee row and one service row.
        /// </summary>
        [Fact]
        public void EmployeeWithPersonnelCodeIsSavedOnce()
        {
            NewBookWithPerson("Employee");
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            using (Closing(f => f.GetType().Namespace == "PersianMessageBox"))
            using (var form = new frmCustomer())
            {
                // The form must be shown before its private controls are filled, because the save
                // handler reads their state.
                form.Show();
                ((Control)typeof(frmCustomer).GetField("txtCustomerName", flags).GetValue(form)).Text = "رضا کریمی";
                ((CheckBox)typeof(frmCustomer).GetField("chkIsEmploee", flags).GetValue(form)).Checked = true;
                ((CheckBox)typeof(frmCustomer).GetField("chkIsDriver", flags).GetValue(form)).Checked = true;
                ((Control)typeof(frmCustomer).GetField("txtPeronalCode", flags).GetValue(form)).Text = "1001";
                // The first save carries both check boxes and the personnel code.
                typeof(frmCustomer).GetMethod("btnSaveJaltelin_Click", flags).Invoke(form, new object[] { form, EventArgs.Empty });
                // The next person entered after the save is no employee or driver unless marked so.
                ((Control)typeof(frmCustomer).GetField("txtCustomerName", flags).GetValue(form)).Text = "سارا احمدی";
                // The second save changes only the name; Single on TblEmploees below fails if this
                // save added another employee.
                typeof(frmCustomer).GetMethod("btnSaveJaltelin_Click", flags).Invoke(form, new object[] { form, EventArgs.Empty });
            }
            // DateEnd stays null for an employee who is still working.
            var employee = Core.Db.ResetShared().TblEmploees.Single();
            Assert.Equal("1001", employee.PeronalCode);
            Assert.Null(employee.DateEnd);
            Assert.Equal(1, Core.Db.ResetShared().TblServices.Count());
        }

        /// <summary>
        /// An attendance file line carries a personnel code, a timestamp and a flag; importing it
        /// must attach the day's first and last times to the employee with that code.
        /// </summary>
        [Fact]
        public void DeviceFileAttendanceReachesTheEmployeeOfItsCode()
        {
            TblCustomer person = NewBookWithPerson("Attend");
            var db = Core.Db.ResetShared();
            // The employee row links personnel code 1001 to the party, which is how imported lines
            // find their person.
            db.TblEmploees.InsertOnSubmit(new TblEmploee { CustomerID = person.CustomerID, PeronalCode = "1001", MethodOfSalaryID = 2, MaxHoursOfDelay = 1, TypeOfWorkID = 1, IsActive = true });
            db.SubmitChanges();
            string file = System.IO.Path.GetTempFileName();
            // Two tab-separated lines for code 1001, at 08:02:11 and 16:31:40; the leading spaces
            // on the code are part of the input.
            System.IO.File.WriteAllText(file, "  1001\t2024-03-06 08:02:11\t1\n  1001\t2024-03-06 16:31:40\t1\n");
            var yes = new Timer { Interval = 200 };
            // Unlike Closing, this timer presses the first button of each program message box, so
            // any question the import asks gets that answer.
            yes.Tick += (s, e) => { foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Namespace == "PersianMessageBox").ToList()) f.Controls.OfType<Button>().First().PerformClick(); };
            using (yes)
            using (var form = new frmAttendance())
            {
                yes.Start();
                form.Show();
                // ImportFile is looked up with an explicit single-string parameter list, which
                // picks the overload that takes a path.
                typeof(frmAttendance).GetMethod("ImportFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new[] { typeof(string) }, null).Invoke(form, new object[] { file });
            }
            var day = clsPayroll.LoadAttendance(new DateTime(2024, 3, 6), new DateTime(2024, 3, 6), person.CustomerID)[person.CustomerID].Single();
            // Times are minutes after midnight with seconds dropped: 08:02 gives 8 × 60 + 2 = 482
            // and 16:31 gives 991.
            Assert.Equal(8 * 60 + 2, day.In);
            Assert.Equal(16 * 60 + 31, day.Out);
        }

        [Fact]
        public void PartySearchReturnsTheRowLeftAfterTyping()
        {
            TblCustomer person = NewBookWithPerson("Search");
            using (var search = new frmSearchCustomer(true))
            {
                // The receipt's party search (F3): the first row of the full list is current until the code is typed.
                search.Show();
                // One pump lets the form load its full list before the search text changes.
                Application.DoEvents();
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                ((System.Windows.Forms.TextBox)typeof(frmSearchCustomer).GetField("txtSearch", flags).GetValue(search)).Text = "101";
                // Several pumps let the filter run on the typed code before the save handler takes
                // the current row.
                for (int i = 0; i < 5; i++) Application.DoEvents();
                typeof(frmSearchCustomer).GetMethod("btnSaveJaltelin_Click", flags).Invoke(search, new object[] { search, EventArgs.Empty });
                // The row left current after typing 101 must be the party inserted by
                // NewBookWithPerson.
                Assert.Equal(person.CustomerID, search.TblCustomerInstance.CustomerID);
            }
        }

        [Fact]
        public void AccountingDocumentFromTheMenuIsSavedAsNew()
        {
            TblCustomer person = NewBookWithPerson("Journal");
            using (var form = new frmAccounting())
            {
                // As the main menu opens it: the designer's tag "save_mode" names the new-document mode.
                form.Show();
                var grid = (Telerik.WinControls.UI.RadGridView)typeof(frmAccounting).GetField("grdAccount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
                // The first row debits the main till account by its fixed main code, and the
                // second row credits the party by the same 700,000, so the document balances.
                grid.Rows[0].Cells["clmCustomerOrProductID"].Value = (long)EnumarationAccount.Main_cod.Sandogh;
                grid.Rows[0].Cells["clmDebit"].Value = 700000m;
                // AddNew appends the second line; the first row exists as soon as the form is
                // shown.
                var second = grid.Rows.AddNew();
                second.Cells["clmCustomerOrProductID"].Value = person.CustomerID;
                second.Cells["clmCreditor"].Value = 700000m;
                typeof(frmAccounting).GetMethod("btnSave_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
            }

            var db = Core.Db.ResetShared();
            TblAccount account = db.TblAccounts.Single();
            // A new book's first journal document gets number 1, and Single requires that the save
            // made only one document.
            Assert.Equal(1, account.DocumentNumber);
            Assert.Equal(700000m, db.TblAccountDetails.Where(d => d.AccountID == account.AccountID).Sum(d => d.Debit));
            // The party was credited, so its balance is -700,000; negating it compares it with the
            // positive amount.
            Assert.Equal(700000m, Balance(person.CustomerID) * -1);
        }

        [Fact]
        public void ReceivedChequeIsRecordedWithItsStatus()
        {
            TblCustomer person = NewBookWithPerson("Cheque");
            using (frmPayReceipt form = Receipt(person, 2000000))
            {
                // The row's Tag and a ready ListeAsnad stand in for what frmCheck would hand over,
                // so the save records the cheque without opening that form.
                form.grdCost.Rows[0].Tag = "cheque";
                form.ListeAsnad = new List<clsChekProperty>
                {
                    new clsChekProperty { Mablagh = 2000000, shomareCheck = 123456, dat_tasvee = "1405/10/15", jare_chk = "777" }
                };
                form.btnSaveJaltelin.PerformClick();
            }

            var db = Core.Db.ResetShared();
            TblCheck check = db.TblChecks.Single();
            Assert.Equal(123456, check.CheckNumber);
            Assert.Equal(2000000, check.Amount);
            Assert.Equal("777", check.Jari);
            // The cheque is tied through its detail row and account to the party, not to the till.
            Assert.Equal(person.CustomerID, check.TblAccountDetail.TblAccount.CustomerID);
            // A received cheque gets exactly one status row, carrying the received-from-customer
            // status.
            Assert.Equal((byte)EnumarationAccount.Check_Refrence.Daryafte_Check_Az_Moshtari, db.TblCheckStatus.Single(s => s.CheckID == check.CheckID).CheckStatus);
        }
    }
}
