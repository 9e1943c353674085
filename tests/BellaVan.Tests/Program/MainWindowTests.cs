/*
 * Drives the main window of a freshly created book through its real login. NewBook creates the
 * database and makes it the current one. OnMainWindow shows the window while a timer fills in the
 * modal login, pumps messages until the window's opacity reaches 1, runs the check, then stops the
 * window's timers and disposes it. Most tests reach private controls, fields and handlers through
 * reflection. Some tests set static state in clsPublic, clsOption or Program before the window is
 * made.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;

    /// <summary>The main window of a new book, reached through its own login (frmLogin shown from its Load).</summary>
    public class MainWindowTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void MainWindowOpensAfterLogin()
        {
            string database = NewBook("Main");
            OnMainWindow(main =>
            {
                Assert.True(main.Visible);
                // The connection string the login leaves in clsPublic must name the new book as
                // its database.
                Assert.Equal(database, new System.Data.SqlClient.SqlConnectionStringBuilder(clsPublic.strConnectionString).InitialCatalog);
                Assert.Contains("دفتر آزمون", ((Control)typeof(frmMain2).GetField("lblDbName", Private).GetValue(main)).Text);
            });
        }

        [Fact]
        public void FormTabsAndSideButtonsAreTheLoggedInUsers()
        {
            string database = NewBook("Tabs");
            // The tab and the side button are saved for user 1 over a direct connection. The user
            // is then cleared, so the window only shows them if it loads them after its own login.
            Core.Db.Connect(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x"));
            clsPublic.shortUserID = 1;
            Assert.True(clsMainTabs.Save(new[] { "profit2" }));
            Assert.True(clsSideMenu.Save(new[] { "about" }));
            clsPublic.shortUserID = 0; // no one has logged in when the window is made

            OnMainWindow(main =>
            {
                var tabs = (TabControl)typeof(frmMain2).GetField("tabTools", Private).GetValue(main);
                Assert.Contains(tabs.TabPages.Cast<TabPage>(), p => (p.Tag as MainTabItem)?.Key == "profit2");
                // the desk's strip reaches every tab, the added one too, though they don't fit in one row
                var strip = (NavStrip)typeof(frmMain2).GetField("navStrip", Private).GetValue(main);
                strip.Refresh();
                strip.Refresh();
                // The strip's layout is read from its private _items list. Every tab page,
                // including the added one, must have an entry whose rectangle lies wholly inside
                // the strip's client area.
                var items = (List<KeyValuePair<TabPage, Rectangle>>)typeof(NavStrip).GetField("_items", Private).GetValue(strip);
                Assert.All(tabs.TabPages.Cast<TabPage>(), p => Assert.Contains(items, i => i.Key == p && strip.ClientRectangle.Contains(i.Value)));
                Assert.NotEmpty(main.Controls.Find("btnSide_about", true));
            });
        }

        [Fact]
        public void CalendarClockStopsWithTheWindow()
        {
            NewBook("Clock");
            Timer clock = null;
            // The clock is captured inside the check and read after OnMainWindow has disposed the
            // window. OnMainWindow skips calClock when it stops timers, so only the window's own
            // disposal can have stopped it.
            OnMainWindow(main => clock = (Timer)typeof(frmMain2).GetField("calClock", Private).GetValue(main));
            Assert.False(clock.Enabled); // a window disposed by a cancelled login left it ticking on its gone tabs
        }

        [Fact]
        public void SerialLabelOpensAboutAndLicence()
        {
            NewBook("About");
            OnMainWindow(main =>
            {
                bool shown = false;
                // Polls every 100 ms for a visible about form, closes it and records that it
                // appeared; the assert relies on this happening before Click returns.
                var closer = new Timer { Interval = 100 };
                closer.Tick += (s, e) =>
                {
                    var about = Application.OpenForms.OfType<frmAboutLicense>().FirstOrDefault(f => f.Visible);
                    if (about != null) { shown = true; about.Close(); }
                };
                closer.Start();
                Click(main, "lblSerial");
                closer.Dispose();
                Assert.True(shown);
            });
        }

        [Fact]
        public void SupportAddressOpensTheSupportChat()
        {
            NewBook("Chat");
            OnMainWindow(main =>
            {
                // Clicking label13 must expand the split container's second panel and leave the
                // chat-check worker running.
                Click(main, "label13");
                var split = (SplitContainer)typeof(frmMain2).GetField("splitContainer1", Private).GetValue(main);
                Assert.False(split.Panel2Collapsed);
                Assert.True(((System.ComponentModel.BackgroundWorker)typeof(frmMain2).GetField("backChekChat", Private).GetValue(main)).IsBusy);
            });
        }

        [Fact]
        public void PishkhanEditionShowsItsPanelAndTitle()
        {
            NewBook("Pish");
            // The program type is a static on Program, so it is set before the window is made and
            // reset to 0 in finally, so later tests see the default edition.
            BellaVan.Program.int_Program_Type = (int)ProgramType.Program_Type.Pishkhan; // as the ProgramType setting gives it at start
            try
            {
                OnMainWindow(main =>
                {
                    Assert.True(((Control)typeof(frmMain2).GetField("pnlPishKhan", Private).GetValue(main)).Visible);
                    Assert.Contains("پیشخوان", ((Control)typeof(frmMain2).GetField("lblTitr", Private).GetValue(main)).Text);
                });
            }
            finally { BellaVan.Program.int_Program_Type = 0; }
        }

        /// <summary>
        /// Calls the protected OnClick of the named designer field, which raises that control's
        /// Click handlers.
        /// </summary>
        private static void Click(frmMain2 main, string control)
        {
            var c = (Control)typeof(frmMain2).GetField(control, Private).GetValue(main);
            typeof(Control).GetMethod("OnClick", Private).Invoke(c, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void ExitQuestionTakesEnterAsCancel()
        {
            string database = NewBook("Exit");
            Core.Db.Connect(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x"));
            int choice = -1;
            var timer = new Timer { Interval = 200 };
            // Enter presses the focused button of the question.
            timer.Tick += (s, e) => { foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Text == "خروج از نرم افزار").ToList()) ((Button)f.ActiveControl).PerformClick(); };
            // The timer finds the exit question by its title and presses whichever button has
            // focus, as Enter would. A result of 0 shows that the focused button is the one that
            // answers 0.
            timer.Start();
            using (var main = new frmMain2())
            {
                choice = (int)typeof(frmMain2).GetMethod("AskExitChoice", Private).Invoke(main, null);
                timer.Dispose();
                // This window is never shown, so its timers are stopped by hand before the using
                // block disposes it.
                foreach (var field in typeof(frmMain2).GetFields(Private).Where(f => f.FieldType == typeof(Timer)))
                    ((Timer)field.GetValue(main))?.Stop();
            }
            Assert.Equal(0, choice);
        }

        [Fact]
        public void SerialButtonShowsWhenTheBookHasSerialManagement()
        {
            string database = NewBook("Serial");
            Core.Db.Connect(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x"));
            // The option is static; it is set after connecting to the new book, before the window
            // reads it while loading.
            clsOption.ShowSerialManagement = true;
            clsPublic.shortUserID = 0;

            OnMainWindow(main => Assert.True(((Control)typeof(frmMain2).GetField("btnSerialManegment", Private).GetValue(main)).Visible));
        }

        [Fact]
        public void SalesButtonsMenuOpensAnInvoiceToEdit()
        {
            NewBook("Menu");
            // The invoice's date boxes are read through the start's Persian dates when the form closes.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            var defaultCulture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
            global::BellaVan.Program.UsePersianDates();
            try
            {
                OnMainWindow(main =>
                {
                    var sell = (Control)typeof(frmMain2).GetField("btnSaveSell", Private).GetValue(main);
                    // Exactly one invoice form must be open after the menu item's click, and it is
                    // disposed even if the title check fails.
                    sell.ContextMenuStrip.Items["mnuEditInvoiceSales"].PerformClick();
                    frmInvoice invoice = Application.OpenForms.OfType<frmInvoice>().Single();
                    try { Assert.Equal("اصلاح فـاکـتـور فــروش", invoice.lblTitr.Text); }
                    finally { invoice.Dispose(); }
                });
            }
            finally
            {
                // UsePersianDates changes both the thread culture and the default culture, so both
                // were saved before it and are restored here.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = defaultCulture;
            }
        }

        [Fact]
        public void DailyNoteIsSavedAndReadBackInPersian()
        {
            NewBook("Note");
            OnMainWindow(main =>
            {
                var note = (RichTextBox)typeof(frmMain2).GetField("richNote", Private).GetValue(main);
                note.Text = "یادداشت امروز: تماس با مشتری";
                // After the save, the box is cleared, and cancel must reload the saved text. That
                // text must also be the only row in TblNotes.
                typeof(frmMain2).GetMethod("btnSaveNote_Click", Private).Invoke(main, new object[] { null, EventArgs.Empty });
                note.Text = "";
                typeof(frmMain2).GetMethod("btnCancelNote_Click", Private).Invoke(main, new object[] { null, EventArgs.Empty });
                Assert.Equal("یادداشت امروز: تماس با مشتری", note.Text);
                Assert.Equal(note.Text, Core.Db.ResetShared().TblNotes.Single().NoteText);
                // Note_1.nt in the startup folder is deleted so it does not carry into later
                // tests.
                System.IO.File.Delete(System.IO.Path.Combine(Application.StartupPath, "Note_1.nt"));
            });
        }

        [Fact]
        public void KeyHandlerErrorInAModalFormGetsTheErrorDialogAndTheFormGoesOn()
        {
            // The start's first message filter; Enter on the form reaches its accept button through Mono's key pre-processing.
            var guard = (IMessageFilter)Activator.CreateInstance(typeof(BellaVan.Program).GetNestedType("KeyExceptionGuard", BindingFlags.NonPublic));
            Exception seen = null;
            System.Threading.ThreadExceptionEventHandler shown = (s, e) => seen = e.Exception;
            // With the guard installed as a message filter and ThreadException watched, an
            // exception thrown by the accept button's Click is expected to reach the handler
            // without ending the modal loop.
            Application.AddMessageFilter(guard);
            Application.ThreadException += shown;
            try
            {
                using (var form = new Form())
                using (var timer = new Timer { Interval = 200 })
                {
                    form.AcceptButton = new Button { Parent = form };
                    ((Button)form.AcceptButton).Click += (s, e) => { throw new FormatException(); };
                    // XplatUI and Msg are internal types of the Windows Forms assembly, found by
                    // name. Their PostMessage is used to post a key-down (0x100) for Enter to the
                    // form's handle.
                    Type xplat = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI"), kind = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
                    timer.Tick += (s, e) =>
                    {
                        // Each tick posts Enter again until the handler has seen the exception,
                        // then sets DialogResult to OK, which closes the dialog. An OK result from
                        // ShowDialog shows the form kept running after the error.
                        if (seen != null) form.DialogResult = DialogResult.OK;
                        else xplat.GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null, new[] { typeof(IntPtr), kind, typeof(IntPtr), typeof(IntPtr) }, null)
                            .Invoke(null, new object[] { form.Handle, Enum.ToObject(kind, 0x100), (IntPtr)Keys.Enter, IntPtr.Zero });
                    };
                    timer.Start();
                    Assert.Equal(DialogResult.OK, form.ShowDialog());
                }
                Assert.IsType<FormatException>(seen);
            }
            finally
            {
                Application.ThreadException -= shown;
                Application.RemoveMessageFilter(guard);
            }
        }

        /// <summary>
        /// The database name is the prefix plus eight hex characters of a new GUID, so every test
        /// gets its own book. The book list in clsPublic is then reloaded from the server.
        /// </summary>
        private static string NewBook(string prefix)
        {
            string database = NewBookTests.CreateBook(prefix + Guid.NewGuid().ToString("N").Substring(0, 8));
            clsPublic.CurrentDBName = database;
            clsPublic.ListeDatabase = clsFinancialBook.ListBooks(clsFinancialBook.ServerConnectionString());
            return database;
        }

        /// <summary>Shows the main window; a timer types the admin's password into its modal login and logs in.</summary>
        private static void OnMainWindow(Action<frmMain2> check)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var login = Application.OpenForms.OfType<frmLogin>().FirstOrDefault(f => f.Visible);
                if (login == null) return;
                timer.Stop();
                var password = (TextBox)typeof(frmLogin).GetField("txtPass", Private).GetValue(login);
                password.Focus(); // leaving the user list picks the user, as a click into the password box does
                password.Text = "1234";
                ((Button)typeof(frmLogin).GetField("btnLogin", Private).GetValue(login)).PerformClick();
            };
            timer.Start();
            // frmMain2 shows its login from its own Load, so the timer has to be running before
            // Show.
            var main = new frmMain2();
            try
            {
                main.Show();
                var clock = Stopwatch.StartNew();
                // The loop pumps messages so the login timer can run, and waits up to 60 seconds
                // for the opacity to reach 1; the assert then requires it before the check runs.
                while (main.Opacity < 1 && clock.Elapsed < TimeSpan.FromSeconds(60))
                    Application.DoEvents();
                Assert.Equal(1, main.Opacity);
                check(main);
            }
            finally
            {
                timer.Dispose();
                // The window's own timers outlive it (not all are in its container): stop them before it goes.
                foreach (var field in typeof(frmMain2).GetFields(Private).Where(f => f.FieldType == typeof(Timer) && f.Name != "calClock"))
                    ((Timer)field.GetValue(main))?.Stop();
                // calClock was left out of the stops above, so CalendarClockStopsWithTheWindow
                // sees only what disposing the window does to it.
                main.Dispose();
            }
        }
    }
}
