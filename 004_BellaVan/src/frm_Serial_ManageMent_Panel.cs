/*
 * Serves as a launcher panel for serial-number work, with one button or menu item per task and no
 * data handling of its own. Most handlers hide this panel, build a new form, preset its public
 * controls and its Tag, then show it. The Tag is set from an enum's ToString or a literal such as
 * "edit", so the opened form can tell which mode or report was asked for. The two transfer buttons
 * open context menus instead of forms. Menu items in those menus open forms or run a report
 * without hiding the panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static ObvaVo.Windows.Enumaration;
using ObvaVo.Windows.Forms;
using Telerik.WinControls.UI;
using BellaVan.Properties;
using Label = ObvaVo.Windows.Forms.Label;

namespace BellaVan
{
    /// <summary>
    /// Inherits its form type and Esc-to-close behaviour from frmJaltelin, which
    /// InitializeComponent configures through FormType and CloseFormWithEsc.
    /// </summary>
    public class frm_Serial_ManageMent_Panel : frmJaltelin
    {
        /// <summary>
        /// Owns the two ContextMenuStrip instances, which are constructed with this container so
        /// that Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnTransferSerial;
        private System.Windows.Forms.Button btnAnbarGardani;
        private System.Windows.Forms.Button btnEditEntrySerial;
        private System.Windows.Forms.Button btnSerialEntry;
        private System.Windows.Forms.Button btnEditExitSerial;
        private System.Windows.Forms.Button btnSerilaExit;
        private Label label1;
        private Label label2;
        private RadGroupBox radGroupBox1;
        private RadGroupBox radGroupBox2;
        private System.Windows.Forms.Button btnFindSerial;
        private System.Windows.Forms.Button btnReportExitSerial;
        private System.Windows.Forms.Button btnReportEntrySerial;
        private System.Windows.Forms.Button btnReportentryAndExitSerial;
        private System.Windows.Forms.Button btnReportExistSerial;
        private System.Windows.Forms.ContextMenuStrip mnuListeSerial;
        private System.Windows.Forms.ToolStripMenuItem mnuEntryAndExitSerialInOneRow;
        private System.Windows.Forms.ToolStripMenuItem mnuEntryAndExitSerialInDiferentRow;
        private System.Windows.Forms.ContextMenuStrip mnutransferSerial;
        private System.Windows.Forms.ToolStripMenuItem mnuSave;
        private System.Windows.Forms.ToolStripMenuItem mnuEdit;
        private System.Windows.Forms.Button btnMoghayeratGiri;
        private System.Windows.Forms.ToolStripMenuItem mnuView;
        private System.Windows.Forms.ToolStripSeparator mnusep;
        private System.Windows.Forms.ToolStripMenuItem mnuTransferReport;

        public frm_Serial_ManageMent_Panel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Entry and exit share one form, and the Serial_Type argument picks the direction. Show()
        /// is called with no owner, unlike the report forms.
        /// </summary>
        private void btnSerialEntry_Click(object sender, EventArgs e)
        {
          
            this.Hide();
            frmEntryAndExitSerial frm = new frmEntryAndExitSerial(clsPublic.Serial_Type.Vorod);
            frm.Show();
            
        }

        private void btnSerilaExit_Click(object sender, EventArgs e)
        {
          
            this.Hide();
            frmEntryAndExitSerial frm = new frmEntryAndExitSerial(clsPublic.Serial_Type.Khoroj);
            frm.Show();
          
        }

        /// <summary>
        /// Reuses the generic report filter form for stock counting. It shows the count-type group
        /// and hides the date group, so this mode needs no date range.
        /// </summary>
        private void btnAnbarGardani_Click(object sender, EventArgs e)
        {
            this.Hide();
            frmFilterSerialReport frm = new frmFilterSerialReport();
            frm.Tag = clsPublic.NoeGozareshe_Serial.Anbargardani.ToString();
            frm.lblTitr.Text = "انبارگردانی سریال";
            frm.lblSubTitle.Text =
                "جهت انبارگردانی بخشی خاص می توانید هر یک از آیتم های زیر را انتخاب کنید سپس نوع انبارگردانی را انتخاب نمایید و بر روی گزینه تایید کلیک کنید";
            frm.grpNoeAnbargardani.Visible = true;
            frm.grpDate.Visible = false;
            frm.Show(this);
          
        }

        /// <summary>
        /// Opens the same form as btnSerialEntry_Click. The only difference is that Tag is set to
        /// "edit" before Show, so that form can read it when it loads.
        /// </summary>
        private void btnEditEntrySerial_Click(object sender, EventArgs e)
        {
            
            this.Hide();
            frmEntryAndExitSerial frm = new frmEntryAndExitSerial(clsPublic.Serial_Type.Vorod);
            frm.Tag = "edit";
            frm.Show();
        }

        private void btnEditExitSerial_Click(object sender, EventArgs e)
        {
           
            this.Hide();
            frmEntryAndExitSerial frm = new frmEntryAndExitSerial(clsPublic.Serial_Type.Khoroj);
            frm.Tag = "edit";
            frm.Show();
        }

        /// <summary>
        /// Wired to btnTransferSerial. The offset (0, Height) anchors the menu at the button's
        /// bottom-left corner, and BelowRight drops it down from there.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            mnutransferSerial.Show(btnTransferSerial, new System.Drawing.Point(0, btnTransferSerial.Height), ToolStripDropDownDirection.BelowRight);
        }

        private void btnFindSerial_Click(object sender, EventArgs e)
        {
            
            this.Hide();
            frmSearchSerial frm = new frmSearchSerial();
            frm.Tag = "listeserial";
            frm.Show(this);
            
        }

        /// <summary>
        /// Hides the from-date panel and relabels the to-date label, so this report takes a single
        /// cut-off date rather than a range.
        /// </summary>
        private void btnReportExistSerial_Click(object sender, EventArgs e)
        {
           
            this.Hide();
            frmFilterSerialReport frm = new frmFilterSerialReport();
            frm.Tag = clsPublic.NoeGozareshe_Serial.SerialHayeMojod.ToString();
            frm.lblTitr.Text = "لیست سریال های موجود";
            frm.pnlFromDate.Visible = false;
            frm.lblTodate.Text = "لیست سریال ها تا تاریخ :";
            frm.Show(this);
          
        }

        /// <summary>
        /// Opens a two-item menu instead of a form, so the user can pick one-row or two-row layout
        /// before any form is created.
        /// </summary>
        private void btnReportentryAndExitSerial_Click(object sender, EventArgs e)
        {
           
            mnuListeSerial.Show(btnReportentryAndExitSerial, new System.Drawing.Point(0, btnReportentryAndExitSerial.Height), ToolStripDropDownDirection.BelowRight);
           
        }

        /// <summary>
        /// This handler and the next differ only in the enum value put in Tag (1_Radif versus
        /// 2_Radif); the title is identical.
        /// </summary>
        private void mnuEntryAndExitSerialInOneRow_Click(object sender, EventArgs e)
        {
            this.Hide();
            frmFilterSerialReport frm = new frmFilterSerialReport();
            frm.Tag = clsPublic.NoeGozareshe_Serial.VorodOKhorojeSerial_Serial_1_Radif.ToString();
            frm.lblTitr.Text = "لیست ورود و خروج سریال";
            frm.Show(this);
        }

        private void mnuEntryAndExitSerialInDiferentRow_Click(object sender, EventArgs e)
        {
            
            this.Hide();
            frmFilterSerialReport frm = new frmFilterSerialReport();
            frm.Tag = clsPublic.NoeGozareshe_Serial.VorodOKhorojeSerial_Serial_2_Radif.ToString();
            frm.lblTitr.Text = "لیست ورود و خروج سریال";
            frm.Show(this);
            
          
        }

        private void btnReportExitSerial_Click(object sender, EventArgs e)
        {
           this.Hide();
            frmFilterSerialReport frm = new frmFilterSerialReport();
            frm.Tag = clsPublic.NoeGozareshe_Serial.KhorojeSerial.ToString();
            frm.lblTitr.Text = "لیست سریال های خارج شده";
            frm.Show(this);
          
        }

        private void btnReportEntrySerial_Click(object sender, EventArgs e)
        {
           
            this.Hide();
            frmFilterSerialReport frm = new frmFilterSerialReport();
            frm.Tag = clsPublic.NoeGozareshe_Serial.VorodeSerial.ToString();
            frm.lblTitr.Text = "لیست ورود سریال";
            frm.Show(this);
            
        }

        /// <summary>
        /// Does not hide this panel, unlike the serial handlers, so the panel stays visible behind
        /// the transfer form.
        /// </summary>
        private void mnuSave_Click(object sender, EventArgs e)
        {
            frm_Transfer_Serial_Or_Product_InRepository frm = new frm_Transfer_Serial_Or_Product_InRepository();
            frm.Tag = Document_Type.NewDocument.ToString();
            frm.Show();
        }

        /// <summary>
        /// Enables and focuses txtDocumentNumber before Show, so an existing document can be looked
        /// up by number; Tag carries EditDocument.
        /// </summary>
        private void mnuViewAndedit_Click(object sender, EventArgs e)
        {
            frm_Transfer_Serial_Or_Product_InRepository frm = new frm_Transfer_Serial_Or_Product_InRepository();
            frm.Tag = Document_Type.EditDocument.ToString();
            frm.txtDocumentNumber.Enabled = true;
            frm.txtDocumentNumber.Focus();
            frm.Show();
        }

        /// <summary>
        /// Wired to btnMoghayeratGiri. Its setup is the same as the existing-serials report except
        /// for the enum value in Tag and the title.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
           
            this.Hide();
            frmFilterSerialReport frm = new frmFilterSerialReport();
            frm.Tag = clsPublic.NoeGozareshe_Serial.MoghayeratGiri.ToString();
            frm.lblTitr.Text = "مغایرت گیری - لیست سریال های موجود";
            frm.pnlFromDate.Visible = false;
            frm.lblTodate.Text = "لیست سریال ها تا تاریخ :";
            frm.Show(this);
          
        }

        /// <summary>
        /// Sets up the form the same way as mnuViewAndedit_Click but with Document_Type.View in
        /// Tag, which leaves the difference between viewing and editing to the opened form.
        /// </summary>
        private void mnuView_Click(object sender, EventArgs e)
        {
            frm_Transfer_Serial_Or_Product_InRepository frm = new frm_Transfer_Serial_Or_Product_InRepository();
            frm.Tag = Document_Type.View.ToString();
            frm.txtDocumentNumber.Enabled = true;
            frm.txtDocumentNumber.Focus();
            frm.Show();
        }

        private void mnutransferSerial_Click(object sender, EventArgs e)
        {
      
        }

        /// <summary>
        /// Runs the transfer report through a fresh clsRepository instance, opening no form from
        /// here and leaving the panel shown.
        /// </summary>
        private void mnuTransferReport_Click(object sender, EventArgs e)
        {
            Classes.clsRepository clsRepository = new Classes.clsRepository();
            clsRepository.Repository_Transfer_Report();
        }

        /// <summary>
        /// Disposes components only when called from Dispose(); finalizer calls skip it because
        /// managed objects may already be gone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each SuspendLayout/BeginInit is paired with a ResumeLayout/EndInit at the end, so layout
        /// runs once after all properties are set. Controls are added to the form in the reverse of
        /// their on-screen order: label1, added last, docks topmost. The Location values trace the
        /// stack: label1 0–53, label2 53–55, radGroupBox1 55–288 (233 high), radGroupBox2 288–518
        /// (230 high), which fits the 521 client height.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mnuListeSerial = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuEntryAndExitSerialInOneRow = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEntryAndExitSerialInDiferentRow = new System.Windows.Forms.ToolStripMenuItem();
            this.radGroupBox2 = new Telerik.WinControls.UI.RadGroupBox();
            this.btnMoghayeratGiri = new System.Windows.Forms.Button();
            this.btnFindSerial = new System.Windows.Forms.Button();
            this.btnReportExitSerial = new System.Windows.Forms.Button();
            this.btnReportEntrySerial = new System.Windows.Forms.Button();
            this.btnReportentryAndExitSerial = new System.Windows.Forms.Button();
            this.btnReportExistSerial = new System.Windows.Forms.Button();
            this.radGroupBox1 = new Telerik.WinControls.UI.RadGroupBox();
            this.btnAnbarGardani = new System.Windows.Forms.Button();
            this.btnSerilaExit = new System.Windows.Forms.Button();
            this.btnEditExitSerial = new System.Windows.Forms.Button();
            this.btnSerialEntry = new System.Windows.Forms.Button();
            this.btnTransferSerial = new System.Windows.Forms.Button();
            this.btnEditEntrySerial = new System.Windows.Forms.Button();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.mnutransferSerial = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuSave = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
            this.mnusep = new System.Windows.Forms.ToolStripSeparator();
            this.mnuTransferReport = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuListeSerial.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox2)).BeginInit();
            this.radGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox1)).BeginInit();
            this.radGroupBox1.SuspendLayout();
            this.mnutransferSerial.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuListeSerial
            // 
            this.mnuListeSerial.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEntryAndExitSerialInOneRow,
            this.mnuEntryAndExitSerialInDiferentRow});
            this.mnuListeSerial.Name = "mnuListeSerial";
            this.mnuListeSerial.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.mnuListeSerial.Size = new System.Drawing.Size(330, 80);
            // 
            // mnuEntryAndExitSerialInOneRow
            // 
            this.mnuEntryAndExitSerialInOneRow.Image = Resources.table_row_insert;
            this.mnuEntryAndExitSerialInOneRow.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuEntryAndExitSerialInOneRow.Name = "mnuEntryAndExitSerialInOneRow";
            this.mnuEntryAndExitSerialInOneRow.Size = new System.Drawing.Size(329, 38);
            this.mnuEntryAndExitSerialInOneRow.Text = "نمایش ورود و خروج هر سریال در یک ردیف";
            this.mnuEntryAndExitSerialInOneRow.Click += new System.EventHandler(this.mnuEntryAndExitSerialInOneRow_Click);
            // 
            // mnuEntryAndExitSerialInDiferentRow
            // 
            this.mnuEntryAndExitSerialInDiferentRow.Image = Resources.Table_excel_row_document_teach_spreadsheet_select_register_preview;
            this.mnuEntryAndExitSerialInDiferentRow.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuEntryAndExitSerialInDiferentRow.Name = "mnuEntryAndExitSerialInDiferentRow";
            this.mnuEntryAndExitSerialInDiferentRow.Size = new System.Drawing.Size(329, 38);
            this.mnuEntryAndExitSerialInDiferentRow.Text = " نمایش ورود و خروج هر سریال در ردیف های جداگانه";
            this.mnuEntryAndExitSerialInDiferentRow.Click += new System.EventHandler(this.mnuEntryAndExitSerialInDiferentRow_Click);
            // 
            // radGroupBox2
            // 
            this.radGroupBox2.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.radGroupBox2.BackColor = System.Drawing.Color.Ivory;
            this.radGroupBox2.Controls.Add(this.btnMoghayeratGiri);
            this.radGroupBox2.Controls.Add(this.btnFindSerial);
            this.radGroupBox2.Controls.Add(this.btnReportExitSerial);
            this.radGroupBox2.Controls.Add(this.btnReportEntrySerial);
            this.radGroupBox2.Controls.Add(this.btnReportentryAndExitSerial);
            this.radGroupBox2.Controls.Add(this.btnReportExistSerial);
            this.radGroupBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.radGroupBox2.Font = new System.Drawing.Font("2  Nazanin", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.radGroupBox2.GroupBoxStyle = Telerik.WinControls.UI.RadGroupBoxStyle.Office;
            this.radGroupBox2.HeaderText = "گزارش سریال";
            this.radGroupBox2.Location = new System.Drawing.Point(0, 288);
            this.radGroupBox2.Name = "radGroupBox2";
            this.radGroupBox2.Size = new System.Drawing.Size(571, 230);
            this.radGroupBox2.TabIndex = 52;
            this.radGroupBox2.Text = "گزارش سریال";
            // 
            // btnMoghayeratGiri
            // 
            this.btnMoghayeratGiri.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMoghayeratGiri.FlatAppearance.BorderSize = 0;
            this.btnMoghayeratGiri.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoghayeratGiri.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.btnMoghayeratGiri.Image = Resources.index_view;
            this.btnMoghayeratGiri.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnMoghayeratGiri.Location = new System.Drawing.Point(30, 46);
            this.btnMoghayeratGiri.Name = "btnMoghayeratGiri";
            this.btnMoghayeratGiri.Size = new System.Drawing.Size(162, 71);
            this.btnMoghayeratGiri.TabIndex = 65;
            this.btnMoghayeratGiri.Text = "مغایرت سریال";
            this.btnMoghayeratGiri.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnMoghayeratGiri.UseVisualStyleBackColor = true;
            this.btnMoghayeratGiri.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnFindSerial
            // 
            this.btnFindSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnFindSerial.FlatAppearance.BorderSize = 0;
            this.btnFindSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFindSerial.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.btnFindSerial.Image = Resources.index_view;
            this.btnFindSerial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnFindSerial.Location = new System.Drawing.Point(198, 46);
            this.btnFindSerial.Name = "btnFindSerial";
            this.btnFindSerial.Size = new System.Drawing.Size(162, 71);
            this.btnFindSerial.TabIndex = 63;
            this.btnFindSerial.Text = "جستجوی سریال";
            this.btnFindSerial.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnFindSerial.UseVisualStyleBackColor = true;
            this.btnFindSerial.Click += new System.EventHandler(this.btnFindSerial_Click);
            // 
            // btnReportExitSerial
            // 
            this.btnReportExitSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReportExitSerial.FlatAppearance.BorderSize = 0;
            this.btnReportExitSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReportExitSerial.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.btnReportExitSerial.Image = Resources.index_up;
            this.btnReportExitSerial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnReportExitSerial.Location = new System.Drawing.Point(198, 146);
            this.btnReportExitSerial.Name = "btnReportExitSerial";
            this.btnReportExitSerial.Size = new System.Drawing.Size(162, 71);
            this.btnReportExitSerial.TabIndex = 64;
            this.btnReportExitSerial.Text = "سریال های خارج شده";
            this.btnReportExitSerial.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnReportExitSerial.UseVisualStyleBackColor = true;
            this.btnReportExitSerial.Click += new System.EventHandler(this.btnReportExitSerial_Click);
            // 
            // btnReportEntrySerial
            // 
            this.btnReportEntrySerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReportEntrySerial.FlatAppearance.BorderSize = 0;
            this.btnReportEntrySerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReportEntrySerial.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.btnReportEntrySerial.Image = Resources.index_down;
            this.btnReportEntrySerial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnReportEntrySerial.Location = new System.Drawing.Point(27, 146);
            this.btnReportEntrySerial.Name = "btnReportEntrySerial";
            this.btnReportEntrySerial.Size = new System.Drawing.Size(162, 71);
            this.btnReportEntrySerial.TabIndex = 59;
            this.btnReportEntrySerial.Text = "سریال های وارد شده";
            this.btnReportEntrySerial.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnReportEntrySerial.UseVisualStyleBackColor = true;
            this.btnReportEntrySerial.Click += new System.EventHandler(this.btnReportEntrySerial_Click);
            // 
            // btnReportentryAndExitSerial
            // 
            this.btnReportentryAndExitSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReportentryAndExitSerial.FlatAppearance.BorderSize = 0;
            this.btnReportentryAndExitSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReportentryAndExitSerial.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.btnReportentryAndExitSerial.Image = Resources.index_replace;
            this.btnReportentryAndExitSerial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnReportentryAndExitSerial.Location = new System.Drawing.Point(369, 146);
            this.btnReportentryAndExitSerial.Name = "btnReportentryAndExitSerial";
            this.btnReportentryAndExitSerial.Size = new System.Drawing.Size(162, 71);
            this.btnReportentryAndExitSerial.TabIndex = 60;
            this.btnReportentryAndExitSerial.Text = "لیست ورود و خروج سریال";
            this.btnReportentryAndExitSerial.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnReportentryAndExitSerial.UseVisualStyleBackColor = true;
            this.btnReportentryAndExitSerial.Click += new System.EventHandler(this.btnReportentryAndExitSerial_Click);
            // 
            // btnReportExistSerial
            // 
            this.btnReportExistSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReportExistSerial.FlatAppearance.BorderSize = 0;
            this.btnReportExistSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReportExistSerial.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.btnReportExistSerial.Image = Resources.index_preferences;
            this.btnReportExistSerial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnReportExistSerial.Location = new System.Drawing.Point(369, 46);
            this.btnReportExistSerial.Name = "btnReportExistSerial";
            this.btnReportExistSerial.Size = new System.Drawing.Size(162, 71);
            this.btnReportExistSerial.TabIndex = 61;
            this.btnReportExistSerial.Text = " لیست سریال های موجود";
            this.btnReportExistSerial.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnReportExistSerial.UseVisualStyleBackColor = true;
            this.btnReportExistSerial.Click += new System.EventHandler(this.btnReportExistSerial_Click);
            // 
            // radGroupBox1
            // 
            this.radGroupBox1.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.radGroupBox1.BackColor = System.Drawing.Color.Azure;
            this.radGroupBox1.Controls.Add(this.btnAnbarGardani);
            this.radGroupBox1.Controls.Add(this.btnSerilaExit);
            this.radGroupBox1.Controls.Add(this.btnEditExitSerial);
            this.radGroupBox1.Controls.Add(this.btnSerialEntry);
            this.radGroupBox1.Controls.Add(this.btnTransferSerial);
            this.radGroupBox1.Controls.Add(this.btnEditEntrySerial);
            this.radGroupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.radGroupBox1.Font = new System.Drawing.Font("2  Nazanin", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.radGroupBox1.GroupBoxStyle = Telerik.WinControls.UI.RadGroupBoxStyle.Office;
            this.radGroupBox1.HeaderText = "ثبت و اصلاح سریال";
            this.radGroupBox1.Location = new System.Drawing.Point(0, 55);
            this.radGroupBox1.Name = "radGroupBox1";
            this.radGroupBox1.Size = new System.Drawing.Size(571, 233);
            this.radGroupBox1.TabIndex = 51;
            this.radGroupBox1.Text = "ثبت و اصلاح سریال";
            // 
            // btnAnbarGardani
            // 
            this.btnAnbarGardani.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAnbarGardani.FlatAppearance.BorderSize = 0;
            this.btnAnbarGardani.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAnbarGardani.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnAnbarGardani.Image = Resources.package_ok;
            this.btnAnbarGardani.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnAnbarGardani.Location = new System.Drawing.Point(27, 49);
            this.btnAnbarGardani.Name = "btnAnbarGardani";
            this.btnAnbarGardani.Size = new System.Drawing.Size(146, 66);
            this.btnAnbarGardani.TabIndex = 24;
            this.btnAnbarGardani.Text = "انبارگردانی";
            this.btnAnbarGardani.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnAnbarGardani.UseVisualStyleBackColor = true;
            this.btnAnbarGardani.Click += new System.EventHandler(this.btnAnbarGardani_Click);
            // 
            // btnSerilaExit
            // 
            this.btnSerilaExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSerilaExit.FlatAppearance.BorderSize = 0;
            this.btnSerilaExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSerilaExit.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnSerilaExit.Image = Resources.export2;
            this.btnSerilaExit.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnSerilaExit.Location = new System.Drawing.Point(210, 49);
            this.btnSerilaExit.Name = "btnSerilaExit";
            this.btnSerilaExit.Size = new System.Drawing.Size(146, 66);
            this.btnSerilaExit.TabIndex = 28;
            this.btnSerilaExit.Text = "خروج سریال";
            this.btnSerilaExit.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnSerilaExit.UseVisualStyleBackColor = true;
            this.btnSerilaExit.Click += new System.EventHandler(this.btnSerilaExit_Click);
            // 
            // btnEditExitSerial
            // 
            this.btnEditExitSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnEditExitSerial.FlatAppearance.BorderSize = 0;
            this.btnEditExitSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEditExitSerial.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnEditExitSerial.ForeColor = System.Drawing.Color.Crimson;
            this.btnEditExitSerial.Image = Resources.export2;
            this.btnEditExitSerial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnEditExitSerial.Location = new System.Drawing.Point(210, 143);
            this.btnEditExitSerial.Name = "btnEditExitSerial";
            this.btnEditExitSerial.Size = new System.Drawing.Size(146, 66);
            this.btnEditExitSerial.TabIndex = 27;
            this.btnEditExitSerial.Text = "اصلاح خروج سریال";
            this.btnEditExitSerial.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnEditExitSerial.UseVisualStyleBackColor = true;
            this.btnEditExitSerial.Click += new System.EventHandler(this.btnEditExitSerial_Click);
            // 
            // btnSerialEntry
            // 
            this.btnSerialEntry.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSerialEntry.FlatAppearance.BorderSize = 0;
            this.btnSerialEntry.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSerialEntry.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnSerialEntry.Image = Resources.import11;
            this.btnSerialEntry.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnSerialEntry.Location = new System.Drawing.Point(393, 49);
            this.btnSerialEntry.Name = "btnSerialEntry";
            this.btnSerialEntry.Size = new System.Drawing.Size(146, 66);
            this.btnSerialEntry.TabIndex = 26;
            this.btnSerialEntry.Text = "ورود سریال";
            this.btnSerialEntry.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnSerialEntry.UseVisualStyleBackColor = true;
            this.btnSerialEntry.Click += new System.EventHandler(this.btnSerialEntry_Click);
            // 
            // btnTransferSerial
            // 
            this.btnTransferSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnTransferSerial.FlatAppearance.BorderSize = 0;
            this.btnTransferSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTransferSerial.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnTransferSerial.Image = Resources.packageRefResh;
            this.btnTransferSerial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnTransferSerial.Location = new System.Drawing.Point(27, 143);
            this.btnTransferSerial.Name = "btnTransferSerial";
            this.btnTransferSerial.Size = new System.Drawing.Size(146, 66);
            this.btnTransferSerial.TabIndex = 23;
            this.btnTransferSerial.Text = "جابجایی سریال در انبار";
            this.btnTransferSerial.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnTransferSerial.UseVisualStyleBackColor = true;
            this.btnTransferSerial.Click += new System.EventHandler(this.button2_Click);
            // 
            // btnEditEntrySerial
            // 
            this.btnEditEntrySerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnEditEntrySerial.FlatAppearance.BorderSize = 0;
            this.btnEditEntrySerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEditEntrySerial.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnEditEntrySerial.ForeColor = System.Drawing.Color.Crimson;
            this.btnEditEntrySerial.Image = Resources.import11;
            this.btnEditEntrySerial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnEditEntrySerial.Location = new System.Drawing.Point(393, 143);
            this.btnEditEntrySerial.Name = "btnEditEntrySerial";
            this.btnEditEntrySerial.Size = new System.Drawing.Size(146, 66);
            this.btnEditEntrySerial.TabIndex = 25;
            this.btnEditEntrySerial.Text = "اصلاح ورود سریال";
            this.btnEditEntrySerial.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnEditEntrySerial.UseVisualStyleBackColor = true;
            this.btnEditEntrySerial.Click += new System.EventHandler(this.btnEditEntrySerial_Click);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Black;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.Location = new System.Drawing.Point(0, 53);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(571, 2);
            this.label2.TabIndex = 50;
            this.label2.Text = "label2";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(244)))), ((int)(((byte)(233)))));
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(571, 53);
            this.label1.TabIndex = 49;
            this.label1.Text = "مــــدیــــریــــت ســــریال";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // mnutransferSerial
            // 
            this.mnutransferSerial.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSave,
            this.mnuEdit,
            this.mnuView,
            this.mnusep,
            this.mnuTransferReport});
            this.mnutransferSerial.Name = "mnutransferSerial";
            this.mnutransferSerial.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.mnutransferSerial.Size = new System.Drawing.Size(218, 162);
            // 
            // mnuSave
            // 
            this.mnuSave.Image = Resources.document_add;
            this.mnuSave.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuSave.Name = "mnuSave";
            this.mnuSave.Size = new System.Drawing.Size(217, 38);
            this.mnuSave.Text = "ثبت";
            this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
            // 
            // mnuEdit
            // 
            this.mnuEdit.Image = Resources.document_edit;
            this.mnuEdit.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuEdit.Name = "mnuEdit";
            this.mnuEdit.Size = new System.Drawing.Size(217, 38);
            this.mnuEdit.Text = "مشاهده و اصلاح";
            this.mnuEdit.Click += new System.EventHandler(this.mnuViewAndedit_Click);
            // 
            // mnuView
            // 
            this.mnuView.Image = Resources.document_text1;
            this.mnuView.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuView.Name = "mnuView";
            this.mnuView.Size = new System.Drawing.Size(217, 38);
            this.mnuView.Text = "مشاهده";
            this.mnuView.Click += new System.EventHandler(this.mnuView_Click);
            // 
            // mnusep
            // 
            this.mnusep.Name = "mnusep";
            this.mnusep.Size = new System.Drawing.Size(214, 6);
            // 
            // mnuTransferReport
            // 
            this.mnuTransferReport.Image = Resources.Search;
            this.mnuTransferReport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuTransferReport.Name = "mnuTransferReport";
            this.mnuTransferReport.Size = new System.Drawing.Size(217, 38);
            this.mnuTransferReport.Text = "گزارش جا به جایی بین انبار";
            this.mnuTransferReport.Click += new System.EventHandler(this.mnuTransferReport_Click);
            // 
            // frm_Serial_ManageMent_Panel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(571, 521);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.radGroupBox2);
            this.Controls.Add(this.radGroupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Dialog;
            this.MaximizeBox = false;
            this.Name = "frm_Serial_ManageMent_Panel";
            this.Text = "مــــدیــــریــــت ســــریال";
            this.mnuListeSerial.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox2)).EndInit();
            this.radGroupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radGroupBox1)).EndInit();
            this.radGroupBox1.ResumeLayout(false);
            this.mnutransferSerial.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
