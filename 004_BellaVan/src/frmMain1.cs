/*
 * Handles the main menu's clicks, and most buttons create a new non-modal instance of another form
 * on every click, so several copies can be open at once. The report buttons all reuse
 * frmFilterSerialReport. Each one chooses the report kind by storing an enum member's name in Tag
 * and setting the public title label before Show. Ownership varies: some forms are shown with this
 * as owner, one is added through AddOwnedForm, and the rest are unowned. The document-management
 * button pops up contextMenuStrip1, and its items open the archive forms.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using BellaVan.Properties;

namespace BellaVan
{
    public partial class frmMain1 : frmJaltelin
    {
        private const long AFTER_CONNECTED_DO_NOTHING = 0L;

        private const long AFTER_CONNECTED_SEND_FAX = 1L;

        private const long AFTER_CONNECTED_RECEIVE_FAX = 2L;

        private string vFaxEditorLocation;

        private int vLogLineNumber = 1;

        /// <summary>
        /// Only builds the designer controls and wires their handlers. Nothing else runs until
        /// Load.
        /// </summary>
        public frmMain1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The same entry/exit form serves both directions, and the constructor argument picks exit
        /// mode.
        /// </summary>
        private void btnExitSerial_Click(object sender, EventArgs e)
        {
            frmEntryAndExitSerial frmEntryAndExitSerial = new frmEntryAndExitSerial(clsPublic.Serial_Type.Khoroj);
            frmEntryAndExitSerial.Show();
        }

        private void btnEntrySerial_Click(object sender, EventArgs e)
        {
            frmEntryAndExitSerial frmEntryAndExitSerial = new frmEntryAndExitSerial(clsPublic.Serial_Type.Vorod);
            frmEntryAndExitSerial.Show();
        }

        /// <summary>
        /// Tag receives the enum member's name as a string, here "SerialHayeMojod", so the report
        /// form must compare text rather than an enum value. The title is set before Show so the
        /// first paint shows it.
        /// </summary>
        private void btnReportExistSerial_Click(object sender, EventArgs e)
        {
            frmFilterSerialReport frmFilterSerialReport = new frmFilterSerialReport
            {
                Tag = clsPublic.NoeGozareshe_Serial.SerialHayeMojod.ToString()
            };
            frmFilterSerialReport.lblTitr.Text = "لیست سریال های موجود";
            frmFilterSerialReport.Show(this);
        }

        /// <summary>
        /// Show(this) makes the main form the owner, so the product window stays above it and is
        /// closed with it.
        /// </summary>
        private void btnProduct_Click(object sender, EventArgs e)
        {
            frmProduct frmProduct = new frmProduct();
            frmProduct.Show(this);
            frmProduct.Owner = this;
        }

        /// <summary>
        /// Unowned and centred on the screen, so it stays open independently of the main menu's
        /// z-order.
        /// </summary>
        private void btnCustomer_Click(object sender, EventArgs e)
        {
            new frmCustomer
            {
                StartPosition = FormStartPosition.CenterScreen
            }.Show();
        }

        private void btnRepository_Click(object sender, EventArgs e)
        {
            new frmRepository
            {
                StartPosition = FormStartPosition.CenterScreen
            }.Show();
        }

        private void btnProductGroup_Click(object sender, EventArgs e)
        {
            frmProductGroup frmProductGroup = new frmProductGroup();
            frmProductGroup.Show(this);
        }

        private void btnFactory_Click(object sender, EventArgs e)
        {
            // Calling AddOwnedForm before Show gives the same ownership as Show(this) does.
            frmFactories frmFactories = new frmFactories();
            AddOwnedForm(frmFactories);
            frmFactories.Show();
        }

        /// <summary>
        /// Ends the application's message loop, which closes every open form, owned or not.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void btnTools_Click(object sender, EventArgs e)
        {
            frmSettings frmSettings = new frmSettings();
            frmSettings.Show();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            new frmWebBrowser(7)
            {
                TopLevel = true
            }.Show();
        }

        public bool flag { get; set; }

        /// <summary>
        /// Same pattern as the other report buttons, with only the Tag value and title differing.
        /// </summary>
        private void btnReportentryAndExitSerial_Click(object sender, EventArgs e)
        {
            frmFilterSerialReport frmFilterSerialReport = new frmFilterSerialReport
            {
                Tag = clsPublic.NoeGozareshe_Serial.VorodOKhorojeSerial_Serial_2_Radif.ToString()
            };
            frmFilterSerialReport.lblTitr.Text = "لیست ورود و خروج سریال";
            frmFilterSerialReport.Show(this);
        }

        private void btnReportEntrySerial_Click(object sender, EventArgs e)
        {
            frmFilterSerialReport frmFilterSerialReport = new frmFilterSerialReport
            {
                Tag = clsPublic.NoeGozareshe_Serial.VorodeSerial.ToString()
            };
            frmFilterSerialReport.lblTitr.Text = "لیست ورود سریال";
            frmFilterSerialReport.Show(this);
        }

        private void btnReportExitSerial_Click(object sender, EventArgs e)
        {
            frmFilterSerialReport frmFilterSerialReport = new frmFilterSerialReport
            {
                Tag = clsPublic.NoeGozareshe_Serial.KhorojeSerial.ToString()
            };
            frmFilterSerialReport.lblTitr.Text = "لیست خروج سریال";
            frmFilterSerialReport.Show(this);
        }

        private void btnSendMessageToFactory_Click(object sender, EventArgs e)
        {
            frmSendMessageToFactory frmSendMessageToFactory = new frmSendMessageToFactory();
            frmSendMessageToFactory.Show();
        }

        private void fSendFax()
        {
        }

        private void fLogAdd(string Prefix, string LogMessage)
        {
        }

        private void button_Win81_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows a fixed message box and opens no form.
        /// </summary>
        private void btnContactUs_Click(object sender, EventArgs e)
        {
            AppMessageBox.Show("شماره پشتیبانی 09120000000");
        }

        private void btnConnectFromInternet_Click(object sender, EventArgs e)
        {
            Process.Start("http://serial-support.example");
        }

        /// <summary>
        /// Only shows a notice and opens no form.
        /// </summary>
        private void btnLearning_Click(object sender, EventArgs e)
        {
            AppMessageBox.Show("بزودی در این قسمت فیلم های آموزشی قرار داده میشود.");
        }

        /// <summary>
        /// Owned by the main form, like the report windows.
        /// </summary>
        private void btnFindSerial_Click(object sender, EventArgs e)
        {
            frmSearchSerial frmSearchSerial = new frmSearchSerial();
            frmSearchSerial.Show(this);
        }

        /// <summary>
        /// Reuses the report filter form but also reconfigures its public controls before Show: it
        /// sets a subtitle, reveals grpNoeAnbargardani and hides pnlFromDate. These changes must
        /// happen before Show, or the form would first appear in its default layout.
        /// </summary>
        private void btnAnbargardani_Click(object sender, EventArgs e)
        {
            frmFilterSerialReport frmFilterSerialReport = new frmFilterSerialReport
            {
                Tag = clsPublic.NoeGozareshe_Serial.Anbargardani.ToString()
            };
            frmFilterSerialReport.lblTitr.Text = "انبارگردانی سریال";
            frmFilterSerialReport.lblSubTitle.Text = "جهت انبارگردانی بخشی خاص می توانید هر یک از آیتم های زیر را انتخاب کنید سپس نوع انبارگردانی را انتخاب نمایید و بر روی گزینه تایید کلیک کنید";
            frmFilterSerialReport.grpNoeAnbargardani.Visible = true;
            frmFilterSerialReport.pnlFromDate.Visible = false;
            frmFilterSerialReport.Show(this);
        }

        private void mnuDocumentTitle_Click(object sender, EventArgs e)
        {
            frmArchive frmArchive = new frmArchive();
            frmArchive.Show();
        }

        /// <summary>
        /// The point adds the panel's and the button's Left and Top offsets, which are relative to
        /// their parents. With the designer sizes, x = 701 + 198 + 147 − 30 = 1016 and y = 314 +
        /// 108 + 74 + 156 / 2 = 574. Right-to-left is set again on every click before the menu is
        /// shown.
        /// </summary>
        private void btnBayganieMadarek_Click(object sender, EventArgs e)
        {
            ObvaVo.Button_Win8 button_Win = (ObvaVo.Button_Win8)sender;
            contextMenuStrip1.RightToLeft = RightToLeft.Yes;
            Point screenPos = new Point(pnlEmkanat.Left + btnBayganieMadarek.Left + btnBayganieMadarek.Width - 30, pnlEmkanat.Top + btnBayganieMadarek.Top + btnBayganieMadarek.Height + contextMenuStrip1.Height / 2);
            contextMenuStrip1.Show(screenPos);
        }

        /// <summary>
        /// Opens the document details form with no Tag, unlike the edit item, which passes "edit".
        /// The form therefore tells its mode apart by Tag.
        /// </summary>
        private void mnuAddDocument_Click(object sender, EventArgs e)
        {
            frmArchiveDetails frmArchiveDetails = new frmArchiveDetails();
            frmArchiveDetails.Show();
        }

        private void frmMain1_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The "edit" string in Tag is the only thing that separates this from the add-document
        /// item.
        /// </summary>
        private void mnuEditdocument_Click(object sender, EventArgs e)
        {
            new frmArchiveDetails
            {
                Tag = "edit"
            }.Show();
        }

        private void mnuDocumentList_Click(object sender, EventArgs e)
        {
            frmArchiveList frmArchiveList = new frmArchiveList();
            frmArchiveList.Show();
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
        }
    }
}
