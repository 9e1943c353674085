/*
 * Lets the user pick a factory, type a subject and message text, tick email and/or SMS, and save
 * the request as one main record plus one detail record. On load the combo box is filled with the
 * factories sorted by name, behind a placeholder row whose ID is -1. The OK button or F2 rejects
 * that placeholder, runs both inserts inside Db.Save, and closes the form only when Db.Save
 * returns true.
 */
using System;
using System.Linq;
using BellaVan.Core;
using BellaVan.Properties;

namespace BellaVan
{
    public partial class frmSendMessageToFactory : frmJaltelin
    {
        public frmSendMessageToFactory()
        {
            InitializeComponent();
        }

        private void frmSendMessageToFactory_Load(object sender, EventArgs e)
        {
            var lst = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblFactories.OrderBy(od => od.FactoryName).ToList();
            // The placeholder goes in at index 0, so a fresh form starts on it; btnOk_Click looks
            // for its -1 ID.
            lst.Insert(0, new TblFactory { FactoryName = "نام شرکت را انتخاب نمایید", FactoryID = -1 });
            cmbFactory.DataSource = lst;
            cmbFactory.DisplayMember = "FactoryName";
            cmbFactory.ValueMember = "FactoryID";
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The bound value is compared as text, so only the placeholder row matches "-1".
            if (cmbFactory.SelectedValue.ToString() == "-1")
            {
                AppMessageBox.Show("نام شرکت مورد نظر را جهت ارسال پیغام انتخاب نمایید.", "نام شرکت انتخاب نشده است", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                cmbFactory.Focus();
                return;
            }

            if (Db.Save(() =>
            {
                var sendmessage = new TblSendInformationMain
                {
                    FactoryID = int.Parse(cmbFactory.SelectedValue.ToString()),
                    SendInformationDate = DateTime.Now,
                    UserDescription = txtDescription.Text,
                    MessageHeader = txtMasseageHeader.Text,
                    SendInformationByEmail = Convert.ToByte(chkEmail.Checked),
                    SendInformationBySms = Convert.ToByte(chkSms.Checked),
                    SendInformationByTel = 0,
                    SendInformationByWebSite = 0
                };
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSendInformationMains.InsertOnSubmit(sendmessage);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

               
                // This is read after the first SubmitChanges, so the detail row takes the ID the
                // main row holds once it has been saved.
                var ThisSendInformationID = sendmessage.SendInformationID;
                var _SendInformationDetail = new TblSendInformationDetail
                {
                    ProductID = 1,
                    SendInformationID = ThisSendInformationID ,
                    SerialNumber = ""
                };
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSendInformationDetails.InsertOnSubmit(_SendInformationDetail);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

            }))
            {

                // Closing reuses the exit handler and runs only when Db.Save returns true.
                btnExitJaltelin_Click(sender, null);
            }
        }
        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void frmSendMessageToFactory_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // F2 acts as the send button, but only while btnOk is enabled.
            if (e.KeyCode == System.Windows.Forms.Keys.F2)
                if (btnOk.Enabled)
                    btnOk_Click(sender, null);
        }
    }
}
