/*
 * Form derived from frmJaltelin; its constructor calls InitializeComponent, which builds the
 * header and two buttons and attaches the load and button2 click handlers.
 */
using System;








using System.Windows.Forms;
namespace BellaVan

{
    public partial class frmCompairExistSerialWithNationalCod : BellaVan.frmJaltelin

    {
        public frmCompairExistSerialWithNationalCod()

        {

            InitializeComponent();

        }
        private void frmCompairExistSerialWithNationalCod_Load(object sender, EventArgs e)
        {

        }
        private void button2_Click(object sender, EventArgs e)
        {
        }
    }
}
