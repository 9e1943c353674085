/*
 * Form whose constructor builds its report-type, date-range and repository controls through
 * InitializeComponent.
 */
using ObvaVo.Windows.Forms;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmTotalProductFilter : frmJaltelin
    {
        public frmTotalProductFilter()
        {
            InitializeComponent();
        }
    }
}
