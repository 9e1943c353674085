namespace BellaVan
{
    partial class frmTransferData
    {
        
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

      
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTransferData));
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.progressReciveInstallerNameFromserver = new Telerik.WinControls.UI.RadProgressBar();
            this.progressReciveRepositoryNameFromserver = new Telerik.WinControls.UI.RadProgressBar();
            this.progressReciveUserNameFromserver = new Telerik.WinControls.UI.RadProgressBar();
            this.progressReciveStoreNameFromserver = new Telerik.WinControls.UI.RadProgressBar();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.progressReciveFactoryNameFromserver = new Telerik.WinControls.UI.RadProgressBar();
            this.progressReciveInstallerFromserver = new Telerik.WinControls.UI.RadProgressBar();
            this.progressReciveSalesManFromserver = new Telerik.WinControls.UI.RadProgressBar();
            this.progressReciveCustomerFromserver = new Telerik.WinControls.UI.RadProgressBar();
            this.progressReciveProductFromserver = new Telerik.WinControls.UI.RadProgressBar();
            this.progressSendAccountToserver = new Telerik.WinControls.UI.RadProgressBar();
            this.progressSendEditFactorToserver = new Telerik.WinControls.UI.RadProgressBar();
            this.progressSendFactorToserver = new Telerik.WinControls.UI.RadProgressBar();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.bakSendDataToServer = new System.ComponentModel.BackgroundWorker();
            this.button1 = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody2.SuspendLayout();
            this.panelHeaderFooterBody3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveInstallerNameFromserver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveRepositoryNameFromserver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveUserNameFromserver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveStoreNameFromserver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveFactoryNameFromserver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveInstallerFromserver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveSalesManFromserver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveCustomerFromserver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveProductFromserver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressSendAccountToserver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressSendEditFactorToserver)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressSendFactorToserver)).BeginInit();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.Controls.Add(this.button1);
            this.panelHeaderFooterBody2.Controls.Add(this.btnCancelJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 422);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(689, 46);
            this.panelHeaderFooterBody2.TabIndex = 4;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer_Body;
            // 
            // btnCancelJaltelin
            // 
            this.btnCancelJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.CausesValidation = false;
            this.btnCancelJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnCancelJaltelin.FlatAppearance.BorderSize = 0;
            this.btnCancelJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnCancelJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnCancelJaltelin.Image")));
            this.btnCancelJaltelin.Image_On_Focuse = null;
            this.btnCancelJaltelin.Image_On_Lost_Focuse = null;
            this.btnCancelJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(133, 46);
            this.btnCancelJaltelin.TabIndex = 1;
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.Controls.Add(this.progressReciveInstallerNameFromserver);
            this.panelHeaderFooterBody3.Controls.Add(this.progressReciveRepositoryNameFromserver);
            this.panelHeaderFooterBody3.Controls.Add(this.progressReciveUserNameFromserver);
            this.panelHeaderFooterBody3.Controls.Add(this.progressReciveStoreNameFromserver);
            this.panelHeaderFooterBody3.Controls.Add(this.textBox1);
            this.panelHeaderFooterBody3.Controls.Add(this.progressReciveFactoryNameFromserver);
            this.panelHeaderFooterBody3.Controls.Add(this.progressReciveInstallerFromserver);
            this.panelHeaderFooterBody3.Controls.Add(this.progressReciveSalesManFromserver);
            this.panelHeaderFooterBody3.Controls.Add(this.progressReciveCustomerFromserver);
            this.panelHeaderFooterBody3.Controls.Add(this.progressReciveProductFromserver);
            this.panelHeaderFooterBody3.Controls.Add(this.progressSendAccountToserver);
            this.panelHeaderFooterBody3.Controls.Add(this.progressSendEditFactorToserver);
            this.panelHeaderFooterBody3.Controls.Add(this.progressSendFactorToserver);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 54);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(689, 414);
            this.panelHeaderFooterBody3.TabIndex = 5;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // progressReciveInstallerNameFromserver
            // 
            this.progressReciveInstallerNameFromserver.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressReciveInstallerNameFromserver.Location = new System.Drawing.Point(12, 329);
            this.progressReciveInstallerNameFromserver.Name = "progressReciveInstallerNameFromserver";
            this.progressReciveInstallerNameFromserver.Size = new System.Drawing.Size(348, 34);
            this.progressReciveInstallerNameFromserver.TabIndex = 91;
            this.progressReciveInstallerNameFromserver.Text = "دریافت لیست کاربران از سرور";
            // 
            // progressReciveRepositoryNameFromserver
            // 
            this.progressReciveRepositoryNameFromserver.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressReciveRepositoryNameFromserver.Location = new System.Drawing.Point(366, 329);
            this.progressReciveRepositoryNameFromserver.Name = "progressReciveRepositoryNameFromserver";
            this.progressReciveRepositoryNameFromserver.Size = new System.Drawing.Size(320, 34);
            this.progressReciveRepositoryNameFromserver.TabIndex = 90;
            this.progressReciveRepositoryNameFromserver.Text = "دریافت لیست انبار ها از سرور";
            // 
            // progressReciveUserNameFromserver
            // 
            this.progressReciveUserNameFromserver.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressReciveUserNameFromserver.Location = new System.Drawing.Point(12, 290);
            this.progressReciveUserNameFromserver.Name = "progressReciveUserNameFromserver";
            this.progressReciveUserNameFromserver.Size = new System.Drawing.Size(348, 34);
            this.progressReciveUserNameFromserver.TabIndex = 89;
            this.progressReciveUserNameFromserver.Text = "دریافت لیست کاربران از سرور";
            // 
            // progressReciveStoreNameFromserver
            // 
            this.progressReciveStoreNameFromserver.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressReciveStoreNameFromserver.Location = new System.Drawing.Point(366, 290);
            this.progressReciveStoreNameFromserver.Name = "progressReciveStoreNameFromserver";
            this.progressReciveStoreNameFromserver.Size = new System.Drawing.Size(320, 34);
            this.progressReciveStoreNameFromserver.TabIndex = 88;
            this.progressReciveStoreNameFromserver.Text = "دریافت لیست فروشگاه ها از سرور";
            // 
            // textBox1
            // 
            this.textBox1.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.textBox1.Location = new System.Drawing.Point(11, 11);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(349, 237);
            this.textBox1.TabIndex = 87;
            this.textBox1.Text = "Log ....\r\n";
            // 
            // progressReciveFactoryNameFromserver
            // 
            this.progressReciveFactoryNameFromserver.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressReciveFactoryNameFromserver.Location = new System.Drawing.Point(12, 251);
            this.progressReciveFactoryNameFromserver.Name = "progressReciveFactoryNameFromserver";
            this.progressReciveFactoryNameFromserver.Size = new System.Drawing.Size(348, 34);
            this.progressReciveFactoryNameFromserver.TabIndex = 86;
            this.progressReciveFactoryNameFromserver.Text = "دریافت لیست شرکت ها از سرور";
            // 
            // progressReciveInstallerFromserver
            // 
            this.progressReciveInstallerFromserver.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressReciveInstallerFromserver.Location = new System.Drawing.Point(366, 251);
            this.progressReciveInstallerFromserver.Name = "progressReciveInstallerFromserver";
            this.progressReciveInstallerFromserver.Size = new System.Drawing.Size(320, 34);
            this.progressReciveInstallerFromserver.TabIndex = 85;
            this.progressReciveInstallerFromserver.Text = "دریافت لیست نصاب ها از سرور";
            // 
            // progressReciveSalesManFromserver
            // 
            this.progressReciveSalesManFromserver.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressReciveSalesManFromserver.Location = new System.Drawing.Point(366, 212);
            this.progressReciveSalesManFromserver.Name = "progressReciveSalesManFromserver";
            this.progressReciveSalesManFromserver.Size = new System.Drawing.Size(320, 34);
            this.progressReciveSalesManFromserver.TabIndex = 84;
            this.progressReciveSalesManFromserver.Text = "دریافت لیست فروشندگان از سرور";
            // 
            // progressReciveCustomerFromserver
            // 
            this.progressReciveCustomerFromserver.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressReciveCustomerFromserver.Location = new System.Drawing.Point(366, 173);
            this.progressReciveCustomerFromserver.Name = "progressReciveCustomerFromserver";
            this.progressReciveCustomerFromserver.Size = new System.Drawing.Size(320, 34);
            this.progressReciveCustomerFromserver.TabIndex = 83;
            this.progressReciveCustomerFromserver.Text = "دریافت حساب ها و اشخاص جدید از سرور";
            // 
            // progressReciveProductFromserver
            // 
            this.progressReciveProductFromserver.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressReciveProductFromserver.Location = new System.Drawing.Point(366, 134);
            this.progressReciveProductFromserver.Name = "progressReciveProductFromserver";
            this.progressReciveProductFromserver.Size = new System.Drawing.Size(320, 34);
            this.progressReciveProductFromserver.TabIndex = 82;
            this.progressReciveProductFromserver.Text = "دریافت کالاهای جدید از سرور";
            // 
            // progressSendAccountToserver
            // 
            this.progressSendAccountToserver.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressSendAccountToserver.Location = new System.Drawing.Point(366, 86);
            this.progressSendAccountToserver.Name = "progressSendAccountToserver";
            this.progressSendAccountToserver.Size = new System.Drawing.Size(320, 34);
            this.progressSendAccountToserver.TabIndex = 81;
            this.progressSendAccountToserver.Text = "انتقال اطلاعات مالی به سرور";
            // 
            // progressSendEditFactorToserver
            // 
            this.progressSendEditFactorToserver.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressSendEditFactorToserver.Location = new System.Drawing.Point(366, 46);
            this.progressSendEditFactorToserver.Name = "progressSendEditFactorToserver";
            this.progressSendEditFactorToserver.Size = new System.Drawing.Size(320, 34);
            this.progressSendEditFactorToserver.TabIndex = 79;
            this.progressSendEditFactorToserver.Text = "انتقال فاکتورهای اصلاح شده به سرور";
            // 
            // progressSendFactorToserver
            // 
            this.progressSendFactorToserver.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressSendFactorToserver.Location = new System.Drawing.Point(366, 6);
            this.progressSendFactorToserver.Name = "progressSendFactorToserver";
            this.progressSendFactorToserver.Size = new System.Drawing.Size(320, 34);
            this.progressSendFactorToserver.TabIndex = 73;
            this.progressSendFactorToserver.Text = "انتقال اطلاعات فاکتور به سرور";
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(689, 54);
            this.panelHeaderFooterBody1.TabIndex = 3;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.Font = new System.Drawing.Font("2  Titr", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(689, 54);
            this.lblTitr.TabIndex = 1;
            this.lblTitr.Text = "همگام سازی اطلاعات";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // bakSendDataToServer
            // 
            this.bakSendDataToServer.WorkerReportsProgress = true;
            this.bakSendDataToServer.WorkerSupportsCancellation = true;
            this.bakSendDataToServer.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bakSendDataToServer_DoWork);
            this.bakSendDataToServer.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bakSendDataToServer_RunWorkerCompleted);
            // 
            // button1
            // 
            this.button1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.CausesValidation = false;
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.Dock = System.Windows.Forms.DockStyle.Left;
            this.button1.Enabled = false;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Image = global::BellaVan.Properties.Resources.document_exchange1;
            this.button1.Image_On_Focuse = null;
            this.button1.Image_On_Lost_Focuse = null;
            this.button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.Location = new System.Drawing.Point(133, 0);
            this.button1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(237, 46);
            this.button1.TabIndex = 2;
            this.button1.Text = "هم اکنون همگام سازی کن";
            this.button1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // frmTransferData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(689, 468);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Name = "frmTransferData";
            this.Text = "همگام سازی اطلاعات";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmTransferData_FormClosing);
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panelHeaderFooterBody3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveInstallerNameFromserver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveRepositoryNameFromserver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveUserNameFromserver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveStoreNameFromserver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveFactoryNameFromserver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveInstallerFromserver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveSalesManFromserver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveCustomerFromserver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressReciveProductFromserver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressSendAccountToserver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressSendEditFactorToserver)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressSendFactorToserver)).EndInit();
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        public Telerik.WinControls.UI.RadProgressBar progressSendFactorToserver;
        public Telerik.WinControls.UI.RadProgressBar progressSendAccountToserver;
        public Telerik.WinControls.UI.RadProgressBar progressSendEditFactorToserver;
        public Telerik.WinControls.UI.RadProgressBar progressReciveInstallerFromserver;
        public Telerik.WinControls.UI.RadProgressBar progressReciveSalesManFromserver;
        public Telerik.WinControls.UI.RadProgressBar progressReciveCustomerFromserver;
        public Telerik.WinControls.UI.RadProgressBar progressReciveProductFromserver;
        internal System.ComponentModel.BackgroundWorker bakSendDataToServer;
        public Telerik.WinControls.UI.RadProgressBar progressReciveFactoryNameFromserver;
        private System.Windows.Forms.TextBox textBox1;
        public Telerik.WinControls.UI.RadProgressBar progressReciveStoreNameFromserver;
        public Telerik.WinControls.UI.RadProgressBar progressReciveUserNameFromserver;
        public Telerik.WinControls.UI.RadProgressBar progressReciveRepositoryNameFromserver;
        public Telerik.WinControls.UI.RadProgressBar progressReciveInstallerNameFromserver;
        public ObvaVo.Windows.Forms.Button button1;
    }
}
