using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;

namespace BellaVan
{
    /// <summary>
    /// The website of a company (TblFactory.FactoryWebSiteAddress) in a browser window, where the
    /// serial list just sent is handed in. button1_Click_1 goes to the site; the company's site
    /// user name is shown beside the address so it can be typed there.
    /// </summary>
    public class frmWebBrowser : Form
    {
        private readonly int factoryID;
        private readonly WebView2 web = new WebView2 { Dock = DockStyle.Fill };
        private readonly Label lblAddress = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleRight, AutoEllipsis = true };
        private readonly Button button1 = new Button { Dock = DockStyle.Left, Width = 110, Text = "رفتن به سایت" };

        public frmWebBrowser(int factoryID)
        {
            this.factoryID = factoryID;
            Text = "مرورگر";
            Name = "frmWebBrowser";
            RightToLeft = RightToLeft.Yes;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(1000, 700);
            Font = CheckFormKit.Regular(9f);

            var bar = new Panel { Dock = DockStyle.Top, Height = 36, Padding = new Padding(6) };
            bar.Controls.Add(lblAddress);
            bar.Controls.Add(button1);
            button1.Click += button1_Click_1;
            Controls.Add(web);
            Controls.Add(bar);

            TblFactory factory = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.FirstOrDefault(f => f.FactoryID == factoryID);
            if (factory != null)
            {
                Text = "مرورگر - " + factory.FactoryName;
                lblAddress.Text = (factory.FactoryWebSiteAddress ?? "")
                    + (string.IsNullOrEmpty(factory.FactoryWebSiteUserName) ? "" : "   (نام کاربری: " + factory.FactoryWebSiteUserName + ")");
            }
        }

        /// <summary>Goes to the company's website; says so when the company has no address.</summary>
        public async void button1_Click_1(object sender, EventArgs e)
        {
            TblFactory factory = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.FirstOrDefault(f => f.FactoryID == factoryID);
            string address = factory == null ? "" : (factory.FactoryWebSiteAddress ?? "").Trim();
            if (address.Length == 0)
            {
                AppMessageBox.Show("آدرس سایت این شرکت ثبت نشده است.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!address.Contains("://")) address = "http://" + address;
            await web.EnsureCoreWebView2Async();
            web.CoreWebView2.Navigate(address);
        }
    }
}
