namespace BellaVan.Tests.Program
{
    using System;
    using System.Diagnostics;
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
                Assert.Equal(database, new System.Data.SqlClient.SqlConnectionStringBuilder(clsPublic.strConnectionString).InitialCatalog);
                Assert.Contains("دفتر آزمون", ((Control)typeof(frmMain2).GetField("lblDbName", Private).GetValue(main)).Text);
            });
        }

        [Fact]
        public void FormTabsAreTheLoggedInUsers()
        {
            string database = NewBook("Tabs");
            Core.Db.Connect(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x"));
            clsPublic.shortUserID = 1;
            Assert.True(clsMainTabs.Save(new[] { "profit2" }));
            clsPublic.shortUserID = 0; // no one has logged in when the window is made

            OnMainWindow(main =>
            {
                var tabs = (TabControl)typeof(frmMain2).GetField("tabTools", Private).GetValue(main);
                Assert.Contains(tabs.TabPages.Cast<TabPage>(), p => (p.Tag as MainTabItem)?.Key == "profit2");
            });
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
                    sell.ContextMenuStrip.Items["mnuEditInvoiceSales"].PerformClick();
                    frmInvoice invoice = Application.OpenForms.OfType<frmInvoice>().Single();
                    try { Assert.Equal("اصلاح فـاکـتـور فــروش", invoice.lblTitr.Text); }
                    finally { invoice.Dispose(); }
                });
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = defaultCulture;
            }
        }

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
            var main = new frmMain2();
            try
            {
                main.Show();
                var clock = Stopwatch.StartNew();
                while (main.Opacity < 1 && clock.Elapsed < TimeSpan.FromSeconds(60))
                    Application.DoEvents();
                Assert.Equal(1, main.Opacity);
                check(main);
            }
            finally
            {
                timer.Dispose();
                // The window's own timers outlive it (not all are in its container): stop them before it goes.
                foreach (var field in typeof(frmMain2).GetFields(Private).Where(f => f.FieldType == typeof(Timer)))
                    ((Timer)field.GetValue(main))?.Stop();
                main.Dispose();
            }
        }
    }
}
