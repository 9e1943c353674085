namespace BellaVan
{
    partial class frmFilterSerialReport
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFilterSerialReport));
            this.grpDate = new ObvaVo.Windows.Forms.GroupBox();
            this.pnlToDate = new System.Windows.Forms.Panel();
            this.mskTodate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.lblTodate = new ObvaVo.Windows.Forms.Label();
            this.pnlFromDate = new System.Windows.Forms.Panel();
            this.mskFromDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.chkTaTarikheSabteSerial = new ObvaVo.Windows.Forms.ChekBox();
            this.grpNoeAnbargardani = new ObvaVo.Windows.Forms.GroupBox();
            this.optVaredKardaneSerialeMojodBeSorateDasti = new ObvaVo.Windows.Forms.RadioButton();
            this.optEntekhabBarAsaseSerialeMojod = new ObvaVo.Windows.Forms.RadioButton();
            this.ucProductGroupSelect1 = new BellaVan.ucProductGroupSelect();
            this.ucRepositorySelect1 = new BellaVan.ucRepositorySelect();
            this.ucProductSelect1 = new BellaVan.ucProductSelect();
            this.ucCustomerSelect1 = new BellaVan.ucCustomerSelect();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnOk = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblSubTitle = new ObvaVo.Windows.Forms.Label();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.groupBox1 = new ObvaVo.Windows.Forms.GroupBox();
            this.lblCmbFactory = new ObvaVo.Windows.Forms.Label();
            this.cmbFactory = new ObvaVo.Windows.Forms.ComboBox();
            this.grpDate.SuspendLayout();
            this.pnlToDate.SuspendLayout();
            this.pnlFromDate.SuspendLayout();
            this.grpNoeAnbargardani.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpDate
            // 
            this.grpDate.Controls.Add(this.pnlToDate);
            this.grpDate.Controls.Add(this.pnlFromDate);
            this.grpDate.Controls.Add(this.chkTaTarikheSabteSerial);
            this.grpDate.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.grpDate.Location = new System.Drawing.Point(5, 460);
            this.grpDate.Name = "grpDate";
            this.grpDate.Size = new System.Drawing.Size(561, 93);
            this.grpDate.TabIndex = 5;
            this.grpDate.TabStop = false;
            this.grpDate.Text = "تاریخ عملیات";
            // 
            // pnlToDate
            // 
            this.pnlToDate.Controls.Add(this.mskTodate);
            this.pnlToDate.Controls.Add(this.lblTodate);
            this.pnlToDate.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlToDate.Location = new System.Drawing.Point(11, 22);
            this.pnlToDate.Name = "pnlToDate";
            this.pnlToDate.Size = new System.Drawing.Size(200, 68);
            this.pnlToDate.TabIndex = 2;
            // 
            // mskTodate
            // 
            this.mskTodate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.English_Date = new System.DateTime(0L);
            this.mskTodate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.mskTodate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskTodate.Location = new System.Drawing.Point(70, 24);
            this.mskTodate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskTodate.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.mskTodate.Name = "mskTodate";
            this.mskTodate.Persian_Date = null;
            this.mskTodate.Size = new System.Drawing.Size(127, 23);
            this.mskTodate.TabIndex = 1;
            this.mskTodate.Text = "13";
            this.mskTodate.YearForMask = 0;
            // 
            // lblTodate
            // 
            this.lblTodate.BackColor = System.Drawing.Color.Transparent;
            this.lblTodate.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTodate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.lblTodate.Location = new System.Drawing.Point(0, 0);
            this.lblTodate.Name = "lblTodate";
            this.lblTodate.Opacity = 0;
            this.lblTodate.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTodate.Size = new System.Drawing.Size(200, 16);
            this.lblTodate.TabIndex = 0;
            this.lblTodate.Text = "تا تاریخ :";
            this.lblTodate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlFromDate
            // 
            this.pnlFromDate.Controls.Add(this.mskFromDate);
            this.pnlFromDate.Controls.Add(this.label1);
            this.pnlFromDate.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlFromDate.Location = new System.Drawing.Point(211, 22);
            this.pnlFromDate.Name = "pnlFromDate";
            this.pnlFromDate.Size = new System.Drawing.Size(178, 68);
            this.pnlFromDate.TabIndex = 1;
            // 
            // mskFromDate
            // 
            this.mskFromDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.English_Date = new System.DateTime(0L);
            this.mskFromDate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.mskFromDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskFromDate.Location = new System.Drawing.Point(40, 24);
            this.mskFromDate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskFromDate.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.mskFromDate.Name = "mskFromDate";
            this.mskFromDate.Persian_Date = null;
            this.mskFromDate.Size = new System.Drawing.Size(132, 23);
            this.mskFromDate.TabIndex = 0;
            this.mskFromDate.Text = "13";
            this.mskFromDate.YearForMask = 0;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(178, 16);
            this.label1.TabIndex = 17;
            this.label1.Text = "از تاریخ  :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkTaTarikheSabteSerial
            // 
            this.chkTaTarikheSabteSerial.AutoSize = true;
            this.chkTaTarikheSabteSerial.Dock = System.Windows.Forms.DockStyle.Right;
            this.chkTaTarikheSabteSerial.Location = new System.Drawing.Point(389, 22);
            this.chkTaTarikheSabteSerial.Name = "chkTaTarikheSabteSerial";
            this.chkTaTarikheSabteSerial.Size = new System.Drawing.Size(169, 68);
            this.chkTaTarikheSabteSerial.TabIndex = 0;
            this.chkTaTarikheSabteSerial.Text = "بدون توجه به تاریخ ثبت";
            this.chkTaTarikheSabteSerial.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkTaTarikheSabteSerial.UseVisualStyleBackColor = true;
            this.chkTaTarikheSabteSerial.CheckedChanged += new System.EventHandler(this.chkTaTarikheSabteSerial_CheckedChanged);
            // 
            // grpNoeAnbargardani
            // 
            this.grpNoeAnbargardani.Controls.Add(this.optVaredKardaneSerialeMojodBeSorateDasti);
            this.grpNoeAnbargardani.Controls.Add(this.optEntekhabBarAsaseSerialeMojod);
            this.grpNoeAnbargardani.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.grpNoeAnbargardani.Location = new System.Drawing.Point(5, 556);
            this.grpNoeAnbargardani.Name = "grpNoeAnbargardani";
            this.grpNoeAnbargardani.Size = new System.Drawing.Size(564, 65);
            this.grpNoeAnbargardani.TabIndex = 6;
            this.grpNoeAnbargardani.TabStop = false;
            this.grpNoeAnbargardani.Text = "نحوه انبارگردانی";
            this.grpNoeAnbargardani.Visible = false;
            this.grpNoeAnbargardani.Enter += new System.EventHandler(this.grpNoeAnbargardani_Enter);
            // 
            // optVaredKardaneSerialeMojodBeSorateDasti
            // 
            this.optVaredKardaneSerialeMojodBeSorateDasti.AutoSize = true;
            this.optVaredKardaneSerialeMojodBeSorateDasti.Checked = true;
            this.optVaredKardaneSerialeMojodBeSorateDasti.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.optVaredKardaneSerialeMojodBeSorateDasti.Location = new System.Drawing.Point(300, 26);
            this.optVaredKardaneSerialeMojodBeSorateDasti.Name = "optVaredKardaneSerialeMojodBeSorateDasti";
            this.optVaredKardaneSerialeMojodBeSorateDasti.Size = new System.Drawing.Size(258, 22);
            this.optVaredKardaneSerialeMojodBeSorateDasti.TabIndex = 0;
            this.optVaredKardaneSerialeMojodBeSorateDasti.TabStop = true;
            this.optVaredKardaneSerialeMojodBeSorateDasti.Text = "انتخاب سریال به صورت دستی یا فایل";
            this.optVaredKardaneSerialeMojodBeSorateDasti.UseVisualStyleBackColor = true;
            // 
            // optEntekhabBarAsaseSerialeMojod
            // 
            this.optEntekhabBarAsaseSerialeMojod.AutoSize = true;
            this.optEntekhabBarAsaseSerialeMojod.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.optEntekhabBarAsaseSerialeMojod.Location = new System.Drawing.Point(7, 26);
            this.optEntekhabBarAsaseSerialeMojod.Name = "optEntekhabBarAsaseSerialeMojod";
            this.optEntekhabBarAsaseSerialeMojod.Size = new System.Drawing.Size(290, 22);
            this.optEntekhabBarAsaseSerialeMojod.TabIndex = 1;
            this.optEntekhabBarAsaseSerialeMojod.Text = "انتخاب سریال بر اساس سریال های موجود";
            this.optEntekhabBarAsaseSerialeMojod.UseVisualStyleBackColor = true;
            // 
            // ucProductGroupSelect1
            // 
            this.ucProductGroupSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucProductGroupSelect1.CausesValidation = false;
            this.ucProductGroupSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.ucProductGroupSelect1.Location = new System.Drawing.Point(26, 243);
            this.ucProductGroupSelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucProductGroupSelect1.Name = "ucProductGroupSelect1";
            this.ucProductGroupSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucProductGroupSelect1.Size = new System.Drawing.Size(531, 66);
            this.ucProductGroupSelect1.TabIndex = 2;
            // 
            // ucRepositorySelect1
            // 
            this.ucRepositorySelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucRepositorySelect1.CausesValidation = false;
            this.ucRepositorySelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.ucRepositorySelect1.Location = new System.Drawing.Point(23, 389);
            this.ucRepositorySelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucRepositorySelect1.Name = "ucRepositorySelect1";
            this.ucRepositorySelect1.ProductID = 0L;
            this.ucRepositorySelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucRepositorySelect1.Size = new System.Drawing.Size(531, 53);
            this.ucRepositorySelect1.TabIndex = 4;
            // 
            // ucProductSelect1
            // 
            this.ucProductSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucProductSelect1.CausesValidation = false;
            this.ucProductSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.ucProductSelect1.Location = new System.Drawing.Point(26, 316);
            this.ucProductSelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucProductSelect1.Name = "ucProductSelect1";
            this.ucProductSelect1.ProductCountInSerial = new decimal(new int[] { 0, 0, 0, 0 });
            this.ucProductSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucProductSelect1.Size = new System.Drawing.Size(531, 66);
            this.ucProductSelect1.TabIndex = 3;
            // 
            // ucCustomerSelect1
            // 
            this.ucCustomerSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucCustomerSelect1.CausesValidation = false;
            this.ucCustomerSelect1.CustomerCodeHeader = "کد شخص  :";
            this.ucCustomerSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.ucCustomerSelect1.Location = new System.Drawing.Point(26, 172);
            this.ucCustomerSelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucCustomerSelect1.Name = "ucCustomerSelect1";
            this.ucCustomerSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucCustomerSelect1.Size = new System.Drawing.Size(531, 66);
            this.ucCustomerSelect1.TabIndex = 1;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 2, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 628);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(569, 55);
            this.tblLayoutJaltelin.TabIndex = 7;
            this.tblLayoutJaltelin.Paint += new System.Windows.Forms.PaintEventHandler(this.tblLayoutJaltelin_Paint);
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnOk);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(259, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 47);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnOk.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnOk.Image = global::BellaVan.Properties.Resources.checks;
            this.btnOk.Image_On_Focuse = null;
            this.btnOk.Image_On_Lost_Focuse = null;
            this.btnOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOk.Location = new System.Drawing.Point(0, 0);
            this.btnOk.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(165, 47);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "تایید (F2)\r\n";
            this.btnOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOk.UseCompatibleTextRendering = true;
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(145, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(108, 47);
            this.pnlbtnExitJaltelin.TabIndex = 0;
            // 
            // btnExitJaltelin
            // 
            this.btnExitJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.CausesValidation = false;
            this.btnExitJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnExitJaltelin.FlatAppearance.BorderSize = 0;
            this.btnExitJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExitJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnExitJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnExitJaltelin.Image")));
            this.btnExitJaltelin.Image_On_Focuse = null;
            this.btnExitJaltelin.Image_On_Lost_Focuse = null;
            this.btnExitJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 47);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(255, 224, 192);
            this.panelHeaderFooterBody1.Controls.Add(this.lblSubTitle);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(255, 224, 192);
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(569, 96);
            this.panelHeaderFooterBody1.TabIndex = 6;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Default;
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblSubTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lblSubTitle.ForeColor = System.Drawing.Color.Navy;
            this.lblSubTitle.Location = new System.Drawing.Point(3, 49);
            this.lblSubTitle.Name = "lblSubTitle";
            this.lblSubTitle.Opacity = 0;
            this.lblSubTitle.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblSubTitle.Size = new System.Drawing.Size(533, 46);
            this.lblSubTitle.TabIndex = 1;
            this.lblSubTitle.Text = "جهت فیلتر سریال ها می توانید هر یک از آیتم های زیر را انتخاب کنید در غیر اینصورت فقط بر روی گزینه تایید کلیک کنید\r\n";
            this.lblSubTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(569, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "لیست سریال های موجود";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblCmbFactory);
            this.groupBox1.Controls.Add(this.cmbFactory);
            this.groupBox1.Location = new System.Drawing.Point(5, 98);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(561, 358);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // lblCmbFactory
            // 
            this.lblCmbFactory.BackColor = System.Drawing.Color.Transparent;
            this.lblCmbFactory.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblCmbFactory.Location = new System.Drawing.Point(454, 12);
            this.lblCmbFactory.Name = "lblCmbFactory";
            this.lblCmbFactory.Opacity = 0;
            this.lblCmbFactory.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblCmbFactory.Size = new System.Drawing.Size(98, 24);
            this.lblCmbFactory.TabIndex = 12;
            this.lblCmbFactory.Text = "محصولات شرکت :";
            this.lblCmbFactory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbFactory
            // 
            this.cmbFactory.FormattingEnabled = true;
            this.cmbFactory.Location = new System.Drawing.Point(21, 40);
            this.cmbFactory.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.cmbFactory.Name = "cmbFactory";
            this.cmbFactory.Size = new System.Drawing.Size(528, 28);
            this.cmbFactory.TabIndex = 0;
            // 
            // frmFilterSerialReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(569, 683);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.grpDate);
            this.Controls.Add(this.grpNoeAnbargardani);
            this.Controls.Add(this.ucProductGroupSelect1);
            this.Controls.Add(this.ucRepositorySelect1);
            this.Controls.Add(this.ucProductSelect1);
            this.Controls.Add(this.ucCustomerSelect1);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Controls.Add(this.groupBox1);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Dialog;
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.Name = "frmFilterSerialReport";
            this.Text = "";
            this.Load += new System.EventHandler(this.frmSerialReport_Load);
            this.Shown += new System.EventHandler(this.frmFilterSerialReport_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmFilterSerialReport_KeyDown);
            this.grpDate.ResumeLayout(false);
            this.grpDate.PerformLayout();
            this.pnlToDate.ResumeLayout(false);
            this.pnlToDate.PerformLayout();
            this.pnlFromDate.ResumeLayout(false);
            this.pnlFromDate.PerformLayout();
            this.grpNoeAnbargardani.ResumeLayout(false);
            this.grpNoeAnbargardani.PerformLayout();
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private ucRepositorySelect ucRepositorySelect1;
        private ucProductSelect ucProductSelect1;
        private ucCustomerSelect ucCustomerSelect1;
        public ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.Label lblCmbFactory;
        private ObvaVo.Windows.Forms.ComboBox cmbFactory;
        private ObvaVo.Windows.Forms.GroupBox groupBox1;
        private ObvaVo.Windows.Forms.RadioButton optVaredKardaneSerialeMojodBeSorateDasti;
        private ObvaVo.Windows.Forms.RadioButton optEntekhabBarAsaseSerialeMojod;
        public ObvaVo.Windows.Forms.Label lblSubTitle;
        public ObvaVo.Windows.Forms.GroupBox grpNoeAnbargardani;
        private ObvaVo.Windows.Forms.ChekBox chkTaTarikheSabteSerial;
        public System.Windows.Forms.Panel pnlToDate;
        private ObvaVo.Windows.Forms.MaskedTextBox mskTodate;
        public System.Windows.Forms.Panel pnlFromDate;
        private ObvaVo.Windows.Forms.MaskedTextBox mskFromDate;
        private ObvaVo.Windows.Forms.Label label1;
        public ObvaVo.Windows.Forms.GroupBox grpDate;
        public ObvaVo.Windows.Forms.Label lblTodate;
        internal ucProductGroupSelect ucProductGroupSelect1;
    }
}
