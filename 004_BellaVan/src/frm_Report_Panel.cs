/*
 * Serves as a launcher panel for serial-number reports. Each report handler creates a new
 * frmFilterSerialReport, stores the requested report kind in its Tag as the name of a
 * clsPublic.NoeGozareshe_Serial member, sets its title label and shows it modeless with this panel
 * as owner. The entry-and-exit button opens a context menu instead, and its two items open the
 * same filter form with different Tags.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Drawing;
using ObvaVo.Windows.Forms;




namespace BellaVan
{
    public partial class frm_Report_Panel : frmJaltelin
    {
        public frm_Report_Panel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A new search form is created on every click, so several can be open at once; its Tag is
        /// the fixed string "listeserial".
        /// </summary>
        private void btnFindSerial_Click(object sender, EventArgs e)
        {
            frmSearchSerial frm = new frmSearchSerial ();
            frm.Tag="listeserial";
            frm.Show(this);
        }

        private void btnReportExistSerial_Click(object sender, EventArgs e)
        {
           
            // Only this report hides the from-date panel and relabels the to-date caption, so the
            // user gives just an end date.
            frmFilterSerialReport FrmTootal = new frmFilterSerialReport();
            FrmTootal.Tag = clsPublic.NoeGozareshe_Serial.SerialHayeMojod.ToString();
            FrmTootal.lblTitr.Text = "لیست سریال های موجود";
            FrmTootal.pnlFromDate.Visible = false;
            FrmTootal.lblTodate.Text = "لیست سریال ها تا تاریخ :";
            FrmTootal.Show(this);
        }

        private void btnReportExitSerial_Click(object sender, EventArgs e)
        {
            // The date controls are left as the filter form creates them.
            frmFilterSerialReport FrmTootal = new frmFilterSerialReport();
            FrmTootal.Tag = clsPublic.NoeGozareshe_Serial.KhorojeSerial.ToString();
             FrmTootal.lblTitr.Text = "لیست سریال های خارج شده";
           
            FrmTootal.Show(this);
        }

        private void btnReportEntrySerial_Click(object sender, EventArgs e)
        {
            frmFilterSerialReport FrmTootal = new frmFilterSerialReport();
            FrmTootal.Tag = clsPublic.NoeGozareshe_Serial.VorodeSerial.ToString();
            FrmTootal.lblTitr.Text = "لیست ورود سریال";
            FrmTootal.Show(this);
        }

        private void btnInstallerReport_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens no report itself; the chosen menu item decides the row layout.
        /// </summary>
        private void btnReportentryAndExitSerial_Click(object sender, EventArgs e)
        {
          
            mnuListeSerial.RightToLeft = RightToLeft.Yes;
            // With the designer layout (384,230) and width 162, the point is (546,280), given in
            // the button's coordinates, and the menu drops to the left from there.
            mnuListeSerial.Show(btnReportentryAndExitSerial , new Point(btnReportentryAndExitSerial.Location.X + btnReportentryAndExitSerial.Width, btnReportentryAndExitSerial.Location.Y + 50), ToolStripDropDownDirection.Left);
        }

        private void mnuEntryAndExitSerialInOneRow_Click(object sender, EventArgs e)
        {
            frmFilterSerialReport FrmTootal = new frmFilterSerialReport();
            FrmTootal.Tag = clsPublic.NoeGozareshe_Serial.VorodOKhorojeSerial_Serial_1_Radif.ToString();
            FrmTootal.lblTitr.Text = "لیست ورود و خروج سریال";
            FrmTootal.Show(this);
        }

        /// <summary>
        /// Differs from the one-row handler only in the Tag value.
        /// </summary>
        private void mnuEntryAndExitSerialInDiferentRow_Click(object sender, EventArgs e)
        {
            frmFilterSerialReport FrmTootal = new frmFilterSerialReport();
            FrmTootal.Tag = clsPublic.NoeGozareshe_Serial.VorodOKhorojeSerial_Serial_2_Radif.ToString();
            FrmTootal.lblTitr.Text = "لیست ورود و خروج سریال";
            FrmTootal.Show(this);
        }


        private void btnSalesManReport_Click(object sender, EventArgs e)
        {

        }


        private void btn_Kholase_Vaziate_DarAmadVaHazine_Click(object sender, EventArgs e)
        {

        }

        private void btnProductTotal_Click(object sender, EventArgs e)
        {

        }
       

        
    }
}
