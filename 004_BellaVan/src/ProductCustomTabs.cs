/*
 * Plain data holders: one describes a custom product tab and derives its page name from its ID,
 * the other stores a layout item's container, bounds string and hidden/disabled flags.
 */
using System.Data.SqlClient;
using System.Windows.Forms;

namespace BellaVan
{
    public class ProductCustomTab
    {
        public int TabID { get; set; }
        public string Caption { get; set; }
        public int SortOrder { get; set; }
        /// <summary>
        /// Computed on each read from TabID, so TabID 7 gives "custTab_7".
        /// </summary>
        public string PageName { get { return "custTab_" + TabID.ToString(); } }
    }

    public class ProductLayoutItem
    {
        public string ItemKey { get; set; }
        public string ContainerName { get; set; }
        public string Bounds { get; set; }
        public bool Hidden { get; set; }
        public bool Disabled { get; set; }
    }
}
