/*
 * Asks for a confirmation code and reports success to the caller through DialogResult once the
 * typed text matches.
 */
using System;
using System.Windows.Forms;

namespace BellaVan
{
    public partial class frmSystemPassSecurity : BellaVan.frmJaltelin
    {
        public frmSystemPassSecurity()
        {
            InitializeComponent();
        }

        private void frmSystemPassSecurity_Load(object sender, EventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Exact, case-sensitive comparison; a wrong code leaves the dialog open with no
            // message.
            if (txtPass.Text == "<OPERATION_CONFIRMATION_CODE>")
            {
                DialogResult = DialogResult.OK;
            }
        }


    }
}
