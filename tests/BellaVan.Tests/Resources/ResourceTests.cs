using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace BellaVan.Tests.Resources
{
    /// <summary>
    /// The resources that BellaVan.exe embeds, read the way the program reads them:
    /// through Properties.Resources and through each form's ComponentResourceManager.
    /// </summary>
    public class ResourceTests
    {
        [Fact]
        public void EveryImageOfPropertiesResourcesLoads()
        {
            // The class is internal, so its properties are reached by reflection.
            Type resources = typeof(BellaVan.frmLogin).Assembly.GetType("BellaVan.Properties.Resources", true);
            PropertyInfo[] images = resources.GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
                .Where(p => p.PropertyType == typeof(Bitmap)).ToArray();

            Assert.NotEmpty(images);
            foreach (PropertyInfo image in images)
                Assert.True(image.GetValue(null) != null, image.Name);
        }

        [Fact]
        public void PrintLayoutsLieBesideTheProgram()
        {
            // The stock report refuses to print without its layout; the yearly tax sheet and the invoice layouts load theirs.
            string folder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(BellaVan.frmLogin).Assembly.Location), "Reports");
            foreach (string name in new[] { "rpt_ProductTotalAmount_1", "rpt_ProductTotalAmount_2", "Tax4", "InvoiceReport" })
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(folder, name + ".mrt")), name);
        }

        [Fact]
        public void FormsReadTheirOwnResources()
        {
            var login = new ComponentResourceManager(typeof(BellaVan.frmLogin));
            Assert.IsType<Icon>(login.GetObject("$this.Icon"));

            var settings = new ComponentResourceManager(typeof(BellaVan.frmSettings));
            var list = new ImageList();
            list.ImageStream = (ImageListStreamer)settings.GetObject("imageList1.ImageStream");
            Assert.NotEmpty(list.Images.Cast<Image>());
            // the help text names the placeholders that the SMS senders replace
            Assert.Contains("*نام مشتری*", settings.GetString("label39.Text"));
        }
    }
}
