/*
 * Validates the customer form, saves the customer record, then saves its custom values, CRM data
 * and documents, and ends by calling the cancel handler.
 */
using System;
using Telerik.WinControls.UI;
using BellaVan.Core;
namespace BellaVan
{
    public partial class frmCustomer : frmJaltelin
    {

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // A code of "0" is rejected the same way as an empty code.
            if (String.IsNullOrEmpty(txtCustomerCod.Text) || txtCustomerCod.Text == "0")
            {
                AppMessageBox.Show("وارد کردن کد شخص الزامیست.", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }

            if (String.IsNullOrEmpty(txtCustomerName.Text))
            {
                AppMessageBox.Show("وارد کردن نام شخص الزامیست.", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }

            // Each validator returns false to stop the save.
            if (!ValidateCustomFields()) return;
            if (!ValidateCrm()) return;

            // If this save fails, none of the related data below is written.
            if (!Db.Save(() => SaveCustomer()))
            {
                // بازگرداندن به حالت قبل
                TblCustomerBeforeEdit = Db.Refetch(TblCustomerBeforeEdit);
                return;
            }

            // These three run only after a successful save, all keyed by lngCustomerID.
            SaveCustomValues(lngCustomerID);
            SaveCrm(lngCustomerID);
            SavePersonDocs(lngCustomerID);

            btnCancelJaltelin_Click(sender, null);
        }
    }
}
