/*
 * Telerik grid whose child template columns are built by InitializeComponent.
 */
using System.Windows.Forms;

namespace ObvaVo.Windows
{
    public partial class UserControl1 : Telerik.WinControls.UI.RadGridView
    {
        public UserControl1()
        {
            InitializeComponent();
        }
    }
}
