namespace BellaVan
{
    partial class frmLogin
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.ToolTip toolTip1;
        private BellaVan.LoginBrandPanel pnlBrand;
        private ModernButton btnSetting;
        internal System.Windows.Forms.Label lblNT;
        private System.Windows.Forms.Label lblProgramName;
        private System.Windows.Forms.Label lblTagline;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripProgressBar progressBar;
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.PictureBox picLogo;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblSubtitle;
        private System.Windows.Forms.Label label6;
        private LoginField fldStore;
        private ObvaVo.Windows.Forms.ComboBox cmbStore;
        private System.Windows.Forms.Label label1;
        private LoginField fldUserName;
        private ObvaVo.Windows.Forms.ComboBox cmbUserName;
        private System.Windows.Forms.Label label2;
        private LoginField fldPass;
        private System.Windows.Forms.TextBox txtPass;
        private System.Windows.Forms.Panel pnlOptions;
        private ToggleSwitch chkProductUpdate;
        private ToggleSwitch chkOnlySerial;
        private System.Windows.Forms.Panel pnlButtons;
        private ModernButton btnLogin;
        private ModernButton btnForgetPassword;
        private ModernButton btnExit;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLogin));
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlBrand = new BellaVan.LoginBrandPanel();
            this.btnSetting = new BellaVan.ModernButton();
            this.lblNT = new System.Windows.Forms.Label();
            this.lblProgramName = new System.Windows.Forms.Label();
            this.lblTagline = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.picLogo = new System.Windows.Forms.PictureBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblSubtitle = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.fldStore = new BellaVan.LoginField();
            this.cmbStore = new ObvaVo.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.fldUserName = new BellaVan.LoginField();
            this.cmbUserName = new ObvaVo.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.fldPass = new BellaVan.LoginField();
            this.txtPass = new System.Windows.Forms.TextBox();
            this.pnlOptions = new System.Windows.Forms.Panel();
            this.chkProductUpdate = new BellaVan.ToggleSwitch();
            this.chkOnlySerial = new BellaVan.ToggleSwitch();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnLogin = new BellaVan.ModernButton();
            this.btnForgetPassword = new BellaVan.ModernButton();
            this.btnExit = new BellaVan.ModernButton();
            this.pnlBrand.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.pnlRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).BeginInit();
            this.fldStore.SuspendLayout();
            this.fldUserName.SuspendLayout();
            this.fldPass.SuspendLayout();
            this.pnlOptions.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            // 
            // pnlBrand
            // 
            this.pnlBrand.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(64)))), ((int)(((byte)(175)))));
            this.pnlBrand.Controls.Add(this.btnSetting);
            this.pnlBrand.Controls.Add(this.lblNT);
            this.pnlBrand.Controls.Add(this.lblProgramName);
            this.pnlBrand.Controls.Add(this.lblTagline);
            this.pnlBrand.Controls.Add(this.statusStrip1);
            this.pnlBrand.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlBrand.Location = new System.Drawing.Point(0, 0);
            this.pnlBrand.Name = "pnlBrand";
            this.pnlBrand.Size = new System.Drawing.Size(330, 550);
            this.pnlBrand.TabIndex = 20;
            this.pnlBrand.TabStop = false;
            // 
            // btnSetting
            // 
            this.btnSetting.ButtonStyle = BellaVan.ModernButtonStyle.Ghost;
            this.btnSetting.CornerRadius = 20;
            this.btnSetting.Font = new System.Drawing.Font("Segoe UI Symbol", 19F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSetting.ForeColor = System.Drawing.Color.White;
            this.btnSetting.Location = new System.Drawing.Point(16, 16);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btnSetting.Size = new System.Drawing.Size(40, 40);
            this.btnSetting.TabIndex = 9;
            this.btnSetting.TabStop = false;
            this.btnSetting.Text = "⚙";
            this.toolTip1.SetToolTip(this.btnSetting, "تنظیمات سرور");
            this.btnSetting.UseVisualStyleBackColor = false;
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // lblNT
            // 
            this.lblNT.AutoSize = true;
            this.lblNT.BackColor = System.Drawing.Color.Transparent;
            this.lblNT.Enabled = false;
            this.lblNT.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblNT.ForeColor = System.Drawing.Color.Gold;
            this.lblNT.Location = new System.Drawing.Point(286, 28);
            this.lblNT.Name = "lblNT";
            this.lblNT.Size = new System.Drawing.Size(28, 17);
            this.lblNT.TabIndex = 18;
            this.lblNT.Text = "NT";
            // 
            // lblProgramName
            // 
            this.lblProgramName.BackColor = System.Drawing.Color.Transparent;
            this.lblProgramName.Font = new System.Drawing.Font("Tahoma", 17F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblProgramName.ForeColor = System.Drawing.Color.White;
            this.lblProgramName.Location = new System.Drawing.Point(0, 194);
            this.lblProgramName.Name = "lblProgramName";
            this.lblProgramName.Size = new System.Drawing.Size(330, 30);
            this.lblProgramName.TabIndex = 3;
            this.lblProgramName.Text = "نرم افزار آی حساب";
            this.lblProgramName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblProgramName.Click += new System.EventHandler(this.label3_Click);
            // 
            // lblTagline
            // 
            this.lblTagline.BackColor = System.Drawing.Color.Transparent;
            this.lblTagline.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTagline.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(254)))));
            this.lblTagline.Location = new System.Drawing.Point(20, 228);
            this.lblTagline.Name = "lblTagline";
            this.lblTagline.Size = new System.Drawing.Size(290, 22);
            this.lblTagline.TabIndex = 21;
            this.lblTagline.Text = "مدیریت هوشمند و یکپارچه کسب\u200Cوکار";
            this.lblTagline.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // statusStrip1
            // 
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(37)))), ((int)(((byte)(110)))));
            this.statusStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.progressBar});
            this.statusStrip1.Location = new System.Drawing.Point(0, 516);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(330, 34);
            this.statusStrip1.SizingGrip = false;
            this.statusStrip1.TabIndex = 12;
            this.statusStrip1.Text = "statusStrip1";
            this.statusStrip1.Visible = false;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.ForeColor = System.Drawing.Color.White;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(79, 29);
            this.toolStripStatusLabel1.Text = "بروز رسانی کالا";
            // 
            // progressBar
            // 
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(180, 28);
            // 
            // pnlRight
            // 
            this.pnlRight.BackColor = System.Drawing.Color.White;
            this.pnlRight.Controls.Add(this.picLogo);
            this.pnlRight.Controls.Add(this.lblTitle);
            this.pnlRight.Controls.Add(this.lblSubtitle);
            this.pnlRight.Controls.Add(this.label6);
            this.pnlRight.Controls.Add(this.fldStore);
            this.pnlRight.Controls.Add(this.label1);
            this.pnlRight.Controls.Add(this.fldUserName);
            this.pnlRight.Controls.Add(this.label2);
            this.pnlRight.Controls.Add(this.fldPass);
            this.pnlRight.Controls.Add(this.pnlOptions);
            this.pnlRight.Controls.Add(this.pnlButtons);
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRight.Location = new System.Drawing.Point(330, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(470, 550);
            this.pnlRight.TabIndex = 0;
            // 
            // picLogo
            // 
            this.picLogo.BackColor = System.Drawing.Color.White;
            this.picLogo.Image = global::BellaVan.Properties.Resources.IHesabLogo;
            this.picLogo.Location = new System.Drawing.Point(85, 24);
            this.picLogo.Name = "picLogo";
            this.picLogo.Size = new System.Drawing.Size(300, 68);
            this.picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picLogo.TabIndex = 30;
            this.picLogo.TabStop = false;
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.lblTitle.Location = new System.Drawing.Point(45, 100);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(380, 30);
            this.lblTitle.TabIndex = 31;
            this.lblTitle.Text = "ورود به حساب کاربری";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblSubtitle
            // 
            this.lblSubtitle.Font = new System.Drawing.Font("Tahoma", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblSubtitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(114)))), ((int)(((byte)(128)))));
            this.lblSubtitle.Location = new System.Drawing.Point(45, 130);
            this.lblSubtitle.Name = "lblSubtitle";
            this.lblSubtitle.Size = new System.Drawing.Size(380, 24);
            this.lblSubtitle.TabIndex = 32;
            this.lblSubtitle.Text = "برای ادامه، اطلاعات ورود خود را وارد کنید";
            this.lblSubtitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(65)))), ((int)(((byte)(81)))));
            this.label6.Location = new System.Drawing.Point(45, 166);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(380, 20);
            this.label6.TabIndex = 11;
            this.label6.Text = "دفتر فروش :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fldStore
            // 
            this.fldStore.Controls.Add(this.cmbStore);
            this.fldStore.Icon = BellaVan.LoginFieldIcon.Store;
            this.fldStore.Location = new System.Drawing.Point(45, 188);
            this.fldStore.Name = "fldStore";
            this.fldStore.Size = new System.Drawing.Size(380, 42);
            this.fldStore.TabIndex = 0;
            // 
            // cmbStore
            // 
            this.cmbStore.BackColor = System.Drawing.Color.White;
            this.cmbStore.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStore.Enabled = false;
            this.cmbStore.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.cmbStore.FormattingEnabled = true;
            this.cmbStore.Location = new System.Drawing.Point(14, 8);
            this.cmbStore.Name = "cmbStore";
            this.cmbStore.Size = new System.Drawing.Size(320, 26);
            this.cmbStore.TabIndex = 0;
            this.cmbStore.Leave += new System.EventHandler(this.cmbUserName_Leave);
            this.cmbStore.Validating += new System.ComponentModel.CancelEventHandler(this.cmbStore_Validating);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(65)))), ((int)(((byte)(81)))));
            this.label1.Location = new System.Drawing.Point(45, 236);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(380, 20);
            this.label1.TabIndex = 11;
            this.label1.Text = "نام کاربر :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fldUserName
            // 
            this.fldUserName.Controls.Add(this.cmbUserName);
            this.fldUserName.Icon = BellaVan.LoginFieldIcon.User;
            this.fldUserName.Location = new System.Drawing.Point(45, 258);
            this.fldUserName.Name = "fldUserName";
            this.fldUserName.Size = new System.Drawing.Size(380, 42);
            this.fldUserName.TabIndex = 1;
            // 
            // cmbUserName
            // 
            this.cmbUserName.BackColor = System.Drawing.Color.White;
            this.cmbUserName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUserName.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.cmbUserName.FormattingEnabled = true;
            this.cmbUserName.Location = new System.Drawing.Point(14, 8);
            this.cmbUserName.Name = "cmbUserName";
            this.cmbUserName.Size = new System.Drawing.Size(320, 26);
            this.cmbUserName.TabIndex = 1;
            this.cmbUserName.Leave += new System.EventHandler(this.cmbUserName_Leave);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(65)))), ((int)(((byte)(81)))));
            this.label2.Location = new System.Drawing.Point(45, 306);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(380, 20);
            this.label2.TabIndex = 10;
            this.label2.Text = "رمز عبور :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fldPass
            // 
            this.fldPass.Controls.Add(this.txtPass);
            this.fldPass.Icon = BellaVan.LoginFieldIcon.Lock;
            this.fldPass.Location = new System.Drawing.Point(45, 328);
            this.fldPass.Name = "fldPass";
            this.fldPass.Size = new System.Drawing.Size(380, 42);
            this.fldPass.TabIndex = 2;
            // 
            // txtPass
            // 
            this.txtPass.BackColor = System.Drawing.Color.White;
            this.txtPass.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtPass.Location = new System.Drawing.Point(14, 10);
            this.txtPass.Name = "txtPass";
            this.txtPass.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtPass.Size = new System.Drawing.Size(320, 22);
            this.txtPass.TabIndex = 2;
            this.txtPass.UseSystemPasswordChar = true;
            this.txtPass.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPass_KeyPress);
            // 
            // pnlOptions
            // 
            this.pnlOptions.Controls.Add(this.chkProductUpdate);
            this.pnlOptions.Controls.Add(this.chkOnlySerial);
            this.pnlOptions.Location = new System.Drawing.Point(45, 382);
            this.pnlOptions.Name = "pnlOptions";
            this.pnlOptions.Size = new System.Drawing.Size(380, 60);
            this.pnlOptions.TabIndex = 3;
            // 
            // chkProductUpdate
            // 
            this.chkProductUpdate.AutoSize = false;
            this.chkProductUpdate.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chkProductUpdate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(65)))), ((int)(((byte)(81)))));
            this.chkProductUpdate.Location = new System.Drawing.Point(0, 0);
            this.chkProductUpdate.Name = "chkProductUpdate";
            this.chkProductUpdate.Size = new System.Drawing.Size(380, 28);
            this.chkProductUpdate.TabIndex = 3;
            this.chkProductUpdate.Text = "کالاهای جدید را به لیست من اضافه کن";
            this.chkProductUpdate.UseVisualStyleBackColor = true;
            this.chkProductUpdate.CheckedChanged += new System.EventHandler(this.chkProductUpdate_CheckedChanged);
            // 
            // chkOnlySerial
            // 
            this.chkOnlySerial.AutoSize = false;
            this.chkOnlySerial.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chkOnlySerial.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(65)))), ((int)(((byte)(81)))));
            this.chkOnlySerial.Location = new System.Drawing.Point(0, 32);
            this.chkOnlySerial.Name = "chkOnlySerial";
            this.chkOnlySerial.Size = new System.Drawing.Size(380, 28);
            this.chkOnlySerial.TabIndex = 4;
            this.chkOnlySerial.Text = "فقط سیستم ثبت سریال";
            this.chkOnlySerial.UseVisualStyleBackColor = true;
            this.chkOnlySerial.CheckedChanged += new System.EventHandler(this.chekBox1_CheckedChanged);
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnLogin);
            this.pnlButtons.Controls.Add(this.btnForgetPassword);
            this.pnlButtons.Controls.Add(this.btnExit);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(0, 450);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(470, 100);
            this.pnlButtons.TabIndex = 4;
            // 
            // btnLogin
            // 
            this.btnLogin.ButtonStyle = BellaVan.ModernButtonStyle.Primary;
            this.btnLogin.CornerRadius = 12;
            this.btnLogin.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnLogin.Location = new System.Drawing.Point(45, 0);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(380, 46);
            this.btnLogin.TabIndex = 5;
            this.btnLogin.Text = "ورود به برنامه";
            this.btnLogin.UseVisualStyleBackColor = false;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // btnForgetPassword
            // 
            this.btnForgetPassword.ButtonStyle = BellaVan.ModernButtonStyle.Link;
            this.btnForgetPassword.Visible = false;
            this.btnForgetPassword.Font = new System.Drawing.Font("Tahoma", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnForgetPassword.Location = new System.Drawing.Point(175, 56);
            this.btnForgetPassword.Name = "btnForgetPassword";
            this.btnForgetPassword.Size = new System.Drawing.Size(250, 34);
            this.btnForgetPassword.TabIndex = 6;
            this.btnForgetPassword.Text = "بازگشت به انتخاب سال مالی";
            this.btnForgetPassword.UseVisualStyleBackColor = false;
            this.btnForgetPassword.Click += new System.EventHandler(this.btnForgetPassword_Click);
            // 
            // btnExit
            // 
            this.btnExit.ButtonStyle = BellaVan.ModernButtonStyle.Secondary;
            this.btnExit.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnExit.Location = new System.Drawing.Point(45, 56);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(120, 34);
            this.btnExit.TabIndex = 7;
            this.btnExit.Text = "خروج";
            this.btnExit.UseVisualStyleBackColor = false;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click_1);
            // 
            // frmLogin
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(800, 550);
            this.Controls.Add(this.pnlRight);
            this.Controls.Add(this.pnlBrand);
            this.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
            this.MaximizeBox = false;
            this.Name = "frmLogin";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Tag = "vorod";
            this.Text = "ورود به نرم افزار آی حساب";
            this.Load += new System.EventHandler(this.frmLogin_Load);
            this.Shown += new System.EventHandler(this.frmLogin_Shown);
            this.pnlBrand.ResumeLayout(false);
            this.pnlBrand.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.pnlRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picLogo)).EndInit();
            this.fldStore.ResumeLayout(false);
            this.fldUserName.ResumeLayout(false);
            this.fldPass.ResumeLayout(false);
            this.pnlOptions.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
