/*
 * On load, asks the web service for the factories of the configured server and adds one checkbox
 * per factory; confirm returns OK and exit returns Cancel.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmFactoryDataTransferFromNet : frmJaltelin
    {
        public frmFactoryDataTransferFromNet()
        {
            InitializeComponent();
        }
        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // On a form shown with ShowDialog, setting DialogResult closes it and hands OK back to
            // the caller.
            this.DialogResult = DialogResult.OK;
        }

        private void frmFactoryDataTransferFromNet_Load(object sender, EventArgs e)
        {
            BellaVanRepositorydbmlDataContext context = new BellaVanRepositorydbmlDataContext(clsPublic.strConnectionString);

            NorroraServerSide.ws_tpir webservice = new NorroraServerSide.ws_tpir();
            // The FlowLayoutPanel places the boxes in the order the service returns them.
            foreach (var item in webservice.Get_Factory_Property(clsPublic.Get_ServerName()).ToList())
            {
                ObvaVo.Windows.Forms.ChekBox checkbox = new ObvaVo.Windows.Forms.ChekBox();
                checkbox.Text = item.FactoryName;
                // The ID is kept as a string, so reading a ticked box back needs parsing.
                checkbox.Tag = item.FactoryID.ToString();
                pnlFactory.Controls.Add(checkbox);

            }
        }

        private void flowLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
