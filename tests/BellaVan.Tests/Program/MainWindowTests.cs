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
        public void DailyNoteIsSavedAndReadBackInPersian()
        {
            NewBook("Note");
            OnMainWindow(main =>
            {
                var note = (RichTextBox)typeof(frmMain2).GetField("richNote", Private).GetValue(main);
                note.Text = "یادداشت امروز: تماس با مشتری";
                typeof(frmMain2).GetMethod("btnSaveNote_Click", Private).Invoke(main, new object[] { null, EventArgs.Empty });
                note.Text = "";
                typeof(frmMain2).GetMethod("btnCancelNote_Click", Private).Invoke(main, new object[] { null, EventArgs.Empty });
                Assert.Equal("یادداشت امروز: تماس با مشتری", note.Text);
                Assert.Equal(note.Text, Core.Db.ResetShared().TblNotes.Single().NoteText);
                System.IO.File.Delete(System.IO.Path.Combine(Application.StartupPath, "Note_1.nt"));
            });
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
