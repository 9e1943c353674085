/*
 * Tests that open the settings and product forms against a freshly created book and check what
 * their controls show once loaded. Each test first calls UseNewBook, which creates a uniquely
 * named database, connects the shared database layer to it and sets the store and user ids, so
 * tests never share rows. The forms are shown and window messages are pumped before anything is
 * read. Their controls are private fields, so they are read by reflection.
 */
namespace BellaVan.Tests.Program
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Xunit;

    /// <summary>The settings and definition forms over a new book: its fiscal year, the print logo save, the product form's type.</summary>
    public class SettingsBookTests
    {
        private static void UseNewBook()
        {
            // The first eight hex digits of a new Guid make the database name unique per run, so
            // repeated or parallel runs never meet an existing book.
            string database = NewBookTests.CreateBook("Sett" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Core.Db.Connect(clsNetworkDb.BuildConnectionString(clsPublic.ServerName, database, "sa", "x"));
            clsPublic.StoreId = 1;
            clsPublic.shortUserID = 1;
            Core.Db.ResetShared();
        }

        [Fact]
        public void SettingsShowTheBooksFiscalYearAsPersianDates()
        {
            UseNewBook();
            using (var form = new frmSettings())
            {
                form.Show();
                // DoEvents drains the window messages pending after Show, so any work posted while
                // the form loaded has run before the controls are read.
                Application.DoEvents();
                // Looks up a private instance field by name and returns its Text. GetField returns
                // null for a misspelt name, which then fails with a NullReferenceException rather
                // than an assertion.
                Func<string, string> text = name => ((Control)typeof(frmSettings)
                    .GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text;
                // The book was made for 1405/01/01 to 1405/12/29 (2026-03-21 to 2027-03-20).
                Assert.Equal("1405/01/01", text("mskSaleMaliAz"));
                Assert.Equal("1405/12/29", text("mskSaleMaliTa"));
                form.Close();
            }
        }

        [Fact]
        public void SmsTabShowsTheStoredLine()
        {
            UseNewBook();
            using (var db = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString))
            {
                // First throws if the new book has no SMS settings row, so this test relies on
                // book creation adding one.
                var sms = db.TblSmsSettings.First();
                sms.SMSNumber = "30001234";
                sms.SmsUserName = "panel-user";
                db.SubmitChanges();
            }
            using (var form = new frmSettings())
            {
                form.Show();
                Application.DoEvents();
                Func<string, string> text = name => ((Control)typeof(frmSettings)
                    .GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text;
                Assert.Equal("30001234", text("txtsmsLineNumber")); // an empty tab was saved back over the stored line
                Assert.Equal("panel-user", text("txtSmsUserName"));
                form.Close();
            }
        }

        [Fact]
        public void PcPosProvidersAreListedByName()
        {
            UseNewBook();
            using (var form = new frmSettings())
            {
                form.Show();
                Application.DoEvents();
                var providers = (ComboBox)typeof(frmSettings).GetField("cmbPcPosProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // The text comes through GetItemText, so it follows the combo box's DisplayMember
                // and shows the provider's name rather than the bound item.
                Assert.Equal("سامان کیش", providers.GetItemText(providers.Items[1]));
                form.Close();
            }
        }

        [Fact]
        public void PrintLogoLayoutIsSavedInANewBook()
        {
            UseNewBook();
            // What the settings' save does for the print logo (frmSettings.SavePrintLogoSettings).
            clsPrintLogo.Save(new clsPrintLogo.Settings { HeightMm = 35, OnReceipt = true });
            // Both values are read back through Get after Save, checking the round trip rather
            // than the object that was passed in.
            Assert.Equal(35, clsPrintLogo.Get().HeightMm);
            Assert.True(clsPrintLogo.Get().OnReceipt);
        }

        [Fact]
        public void NewProductIsGoodsByDefault()
        {
            UseNewBook();
            using (var form = new frmProduct())
            {
                form.Show();
                Application.DoEvents();
                // Type 1 is the stocked product; type 2 (services) gets a special code and is left
                // out of the stock checks.
                var type = (ComboBox)typeof(frmProduct).GetField("cmbProductType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                // SelectedValue is converted to text so the check holds whatever type the bound
                // value has. A null value would become an empty string and fail.
                Assert.Equal("1", Convert.ToString(type.SelectedValue));
                form.Close();
            }
        }
    }
}
