/*
 * A cash-entry user control. The user picks a cash box from a combo bound to TblCashes rows with
 * CashID above zero, sorted by name, and types an amount and a description. When only one such row
 * exists, the picker panel is disabled and its height removed from the control. F3 opens a search
 * dialog whose chosen record sets the selection.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using System.Data.Linq.SqlClient;

namespace BellaVan
{
    public partial class ucCashAmount : UserControl
    {
        public ucCashAmount()
        {
            InitializeComponent();
            cmbCashName.DisplayMember = "CashName";
            cmbCashName.ValueMember = "CashID";

            // Uses the same CashID > 0 filter as the data source, so the single-cash case matches
            // what the combo would list.
            if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCashes.Where(ch => ch.CashID > 0).Count() == 1)
            {
                this.pnlCashName.Enabled = false;
                this.Height -= pnlCashName.Height;
            }

            cmbCashName.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCashes.Where(c => c.CashID > 0).OrderBy(c => c.CashName).ToList();
            cmbCashName.SelectedValue = 1;
            
        }
        /// <summary>
        /// A single dialog is created per control and reused on each F3 press.
        /// </summary>
        public frmSearchCash frmSearchCashInstance = new frmSearchCash();
        private void ucCashAmount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
                if (frmSearchCashInstance.ShowDialog(this) == DialogResult.OK && frmSearchCashInstance.TblCashInstance != null)
                    cmbCashName.SelectedValue = frmSearchCashInstance.TblCashInstance.CashID;
        }

        private void ucCashAmount_SizeChanged(object sender, EventArgs e)
        {
            this.txtCashDescription.Left = 5;
            // With label2 at Left 148, the width is 143, so the box spans x 5 to 148.
            this.txtCashDescription.Width = this.label2.Left - 5;

            this.cmbCashName.Left = 5;
            this.cmbCashName.Width = this.label3.Left - 5;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void txtCashAmount_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Applies the same layout as SizeChanged.
        /// </summary>
        private void ucCashAmount_Load(object sender, EventArgs e)
        {
            this.txtCashDescription.Left = 5;
            this.txtCashDescription.Width = this.label2.Left - 5;

            this.cmbCashName.Left = 5;
            this.cmbCashName.Width = this.label3.Left - 5;
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }
    }
}
