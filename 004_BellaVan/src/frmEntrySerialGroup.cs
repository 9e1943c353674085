/*
 * Modal dialog that lists rejected serials in a grid whose columns bind RowIndex, ProductSerial
 * and WrongSerialDescription; the exit button returns Cancel and Escape closes the form.
 */
using ObvaVo.Windows.Forms;
using System;
using System.Windows.Forms;

using Telerik.WinControls.UI;

namespace BellaVan
{
    public partial class frmEntrySerialGroup : frmJaltelin
    {
        frmSerial parent;

        public frmEntrySerialGroup()
        {
            InitializeComponent();
            // The cast gives null when Owner is null, and throws InvalidCastException if Owner is
            // a form of another type.
            parent = (frmSerial)Owner;
        }
        private void txtSerial_TextChanged(object sender, EventArgs e)
        {
        }


        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void frmEntrySerialGroup_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }

        private void btnRepair_Click(object sender, EventArgs e)
        {
            
        }
    }
}
