namespace BellaVan
{
    partial class frm_Report_Panel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.mnuListeSerial = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuEntryAndExitSerialInOneRow = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEntryAndExitSerialInDiferentRow = new System.Windows.Forms.ToolStripMenuItem();
            this.btnOtherReport = new System.Windows.Forms.Button();
            this.btnFindSerial = new System.Windows.Forms.Button();
            this.btnReportExitSerial = new System.Windows.Forms.Button();
            this.btnReportEntrySerial = new System.Windows.Forms.Button();
            this.btnReportentryAndExitSerial = new System.Windows.Forms.Button();
            this.btnReportExistSerial = new System.Windows.Forms.Button();
            this.mnuListeSerial.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Black;
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.Location = new System.Drawing.Point(0, 53);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(605, 2);
            this.label2.TabIndex = 52;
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
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(605, 53);
            this.label1.TabIndex = 51;
            this.label1.Text = "گــــــــزارشــــــات  سریال";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
            this.mnuEntryAndExitSerialInOneRow.Image = global::BellaVan.Properties.Resources.table_row_insert;
            this.mnuEntryAndExitSerialInOneRow.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuEntryAndExitSerialInOneRow.Name = "mnuEntryAndExitSerialInOneRow";
            this.mnuEntryAndExitSerialInOneRow.Size = new System.Drawing.Size(329, 38);
            this.mnuEntryAndExitSerialInOneRow.Text = "نمایش ورود و خروج هر سریال در یک ردیف";
            this.mnuEntryAndExitSerialInOneRow.Click += new System.EventHandler(this.mnuEntryAndExitSerialInOneRow_Click);
            // 
            // mnuEntryAndExitSerialInDiferentRow
            // 
            this.mnuEntryAndExitSerialInDiferentRow.Image = global::BellaVan.Properties.Resources.Table_excel_row_document_teach_spreadsheet_select_register_preview;
            this.mnuEntryAndExitSerialInDiferentRow.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuEntryAndExitSerialInDiferentRow.Name = "mnuEntryAndExitSerialInDiferentRow";
            this.mnuEntryAndExitSerialInDiferentRow.Size = new System.Drawing.Size(329, 38);
            this.mnuEntryAndExitSerialInDiferentRow.Text = " نمایش ورود و خروج هر سریال در ردیف های جداگانه";
            this.mnuEntryAndExitSerialInDiferentRow.Click += new System.EventHandler(this.mnuEntryAndExitSerialInDiferentRow_Click);
            // 
            // btnOtherReport
            // 
            this.btnOtherReport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOtherReport.FlatAppearance.BorderSize = 0;
            this.btnOtherReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOtherReport.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.btnOtherReport.Image = global::BellaVan.Properties.Resources.package_ok;
            this.btnOtherReport.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnOtherReport.Location = new System.Drawing.Point(42, 119);
            this.btnOtherReport.Name = "btnOtherReport";
            this.btnOtherReport.Size = new System.Drawing.Size(162, 71);
            this.btnOtherReport.TabIndex = 56;
            this.btnOtherReport.Text = "ارسال های انجام شده به شرکت";
            this.btnOtherReport.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnOtherReport.UseVisualStyleBackColor = true;
            // 
            // btnFindSerial
            // 
            this.btnFindSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnFindSerial.FlatAppearance.BorderSize = 0;
            this.btnFindSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFindSerial.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.btnFindSerial.Image = global::BellaVan.Properties.Resources.index_view;
            this.btnFindSerial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnFindSerial.Location = new System.Drawing.Point(381, 119);
            this.btnFindSerial.Name = "btnFindSerial";
            this.btnFindSerial.Size = new System.Drawing.Size(162, 71);
            this.btnFindSerial.TabIndex = 57;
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
            this.btnReportExitSerial.Image = global::BellaVan.Properties.Resources.index_up;
            this.btnReportExitSerial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnReportExitSerial.Location = new System.Drawing.Point(213, 230);
            this.btnReportExitSerial.Name = "btnReportExitSerial";
            this.btnReportExitSerial.Size = new System.Drawing.Size(162, 71);
            this.btnReportExitSerial.TabIndex = 58;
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
            this.btnReportEntrySerial.Image = global::BellaVan.Properties.Resources.index_down;
            this.btnReportEntrySerial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnReportEntrySerial.Location = new System.Drawing.Point(42, 230);
            this.btnReportEntrySerial.Name = "btnReportEntrySerial";
            this.btnReportEntrySerial.Size = new System.Drawing.Size(162, 66);
            this.btnReportEntrySerial.TabIndex = 53;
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
            this.btnReportentryAndExitSerial.Image = global::BellaVan.Properties.Resources.index_replace;
            this.btnReportentryAndExitSerial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnReportentryAndExitSerial.Location = new System.Drawing.Point(384, 230);
            this.btnReportentryAndExitSerial.Name = "btnReportentryAndExitSerial";
            this.btnReportentryAndExitSerial.Size = new System.Drawing.Size(162, 71);
            this.btnReportentryAndExitSerial.TabIndex = 54;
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
            this.btnReportExistSerial.Image = global::BellaVan.Properties.Resources.index_preferences;
            this.btnReportExistSerial.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnReportExistSerial.Location = new System.Drawing.Point(213, 119);
            this.btnReportExistSerial.Name = "btnReportExistSerial";
            this.btnReportExistSerial.Size = new System.Drawing.Size(162, 71);
            this.btnReportExistSerial.TabIndex = 55;
            this.btnReportExistSerial.Text = " لیست سریال های موجود";
            this.btnReportExistSerial.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnReportExistSerial.UseVisualStyleBackColor = true;
            this.btnReportExistSerial.Click += new System.EventHandler(this.btnReportExistSerial_Click);
            // 
            // frm_Report_Panel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(605, 379);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.btnOtherReport);
            this.Controls.Add(this.btnFindSerial);
            this.Controls.Add(this.btnReportExitSerial);
            this.Controls.Add(this.btnReportEntrySerial);
            this.Controls.Add(this.btnReportentryAndExitSerial);
            this.Controls.Add(this.btnReportExistSerial);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.FormType = ObvaVo.Windows.Enumaration.FormType.AdvanceForm;
            this.Margin = new System.Windows.Forms.Padding(5, 8, 5, 8);
            this.Name = "frm_Report_Panel";
            this.Text = "frm_Report_Panel";
            this.mnuListeSerial.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOtherReport;
        private System.Windows.Forms.Button btnFindSerial;
        private System.Windows.Forms.Button btnReportExitSerial;
        private System.Windows.Forms.Button btnReportEntrySerial;
        private System.Windows.Forms.Button btnReportentryAndExitSerial;
        private System.Windows.Forms.Button btnReportExistSerial;
        private System.Windows.Forms.ContextMenuStrip mnuListeSerial;
        private System.Windows.Forms.ToolStripMenuItem mnuEntryAndExitSerialInOneRow;
        private System.Windows.Forms.ToolStripMenuItem mnuEntryAndExitSerialInDiferentRow;
   
       
    }
}
