/*
 * Shows a customer's details in public text boxes; when shown with ShowDialog, the two footer
 * buttons close it with OK or Cancel so the caller can read the fields.
 */
using System;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using BellaVan;
using Telerik.WinControls.UI.Localization;

namespace BellaVan
{
    /// <summary>
    /// فرم جدید و کاربر پستند برای اضافه کردن شخص جدید
    /// </summary>
    public partial class frmAddCustomerAnotherProperty : frmJaltelin
    {   
        #region CTOR

        public frmAddCustomerAnotherProperty()
        {
            InitializeComponent();
        }
    
        #endregion    
    
        #region Events

        /// <summary>
        /// Only an OK result means the caller should read the text boxes.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }
        
        /// <summary>
        /// The exit button has CausesValidation off, so clicking it does not first raise the
        /// national code box's Validating event.
        /// </summary>
        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void txtNationalCod_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
                   
        #endregion
    }
}
