/*
 * Constructor only builds the designer layout: title header, grid and footer buttons.
 */
using Telerik.WinControls.Data;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmTaraznameGozareshi : BellaVan.frmJaltelin
    {
        public frmTaraznameGozareshi()
        { 
            InitializeComponent();
        }
    }
}
