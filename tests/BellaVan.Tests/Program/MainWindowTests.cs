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
        [Fact]
        public void MainWindowOpensAfterLogin()
        {
            string database = NewBookTests.CreateBook("Main" + Guid.NewGuid().ToString("N").Substring(0, 8));
            clsPublic.CurrentDBName = database;
            clsPublic.ListeDatabase = clsFinancialBook.ListBooks(clsFinancialBook.ServerConnectionString());
            const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

            // The login is modal inside the window's Load: a timer types the admin's password and logs in.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var login = Application.OpenForms.OfType<frmLogin>().FirstOrDefault(f => f.Visible);
                if (login == null) return;
                timer.Stop();
                ((TextBox)typeof(frmLogin).GetField("txtPass", Private).GetValue(login)).Text = "1234";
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

                Assert.True(main.Visible);
                Assert.Equal(1, main.Opacity);
                Assert.Equal(database, new System.Data.SqlClient.SqlConnectionStringBuilder(clsPublic.strConnectionString).InitialCatalog);
                Assert.Contains("دفتر آزمون", ((Control)typeof(frmMain2).GetField("lblDbName", Private).GetValue(main)).Text);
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
