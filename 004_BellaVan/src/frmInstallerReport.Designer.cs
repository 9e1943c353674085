namespace BellaVan
{
    partial class frmInstallerReport
    {
        private System.ComponentModel.IContainer components;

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
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn5 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn6 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn1 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn2 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn7 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.Data.SortDescriptor sortDescriptor1 = new Telerik.WinControls.Data.SortDescriptor();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInstallerReport));
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.label28 = new ObvaVo.Windows.Forms.Label();
            this.cmbFactorStatus = new ObvaVo.Windows.Forms.ComboBox();
            this.btnShowReport = new ObvaVo.Windows.Forms.Button(this.components);
            this.label5 = new System.Windows.Forms.Label();
            this.ucCustomerSelect1 = new ucCustomerSelect();
            this.cmbCustomer = new ObvaVo.Windows.Forms.ComboBox();
            this.cmbInstaller = new ObvaVo.Windows.Forms.ComboBox();
            this.cmbOperationType = new ObvaVo.Windows.Forms.ComboBox();
            this.mskStartDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.mskEndDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.btnExit = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnPrint = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.chkFilterCells = new ObvaVo.Windows.Forms.ChekBox();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).BeginInit();
            this.panelHeaderFooterBody3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // radGridView1
            // 
            this.radGridView1.AutoSizeRows = true;
            this.radGridView1.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditProgrammatically;
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.radGridView1.Location = new System.Drawing.Point(0, 115);
            this.radGridView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowDeleteRow = false;
            this.radGridView1.MasterTemplate.AllowDragToGroup = false;
            this.radGridView1.MasterTemplate.AllowEditRow = false;
            this.radGridView1.MasterTemplate.AutoGenerateColumns = false;
            gridViewTextBoxColumn1.FieldName = "DocumentNumber";
            gridViewTextBoxColumn1.HeaderText = "شماره فاکتور";
            gridViewTextBoxColumn1.Name = "clmDocumentNumber";
            gridViewTextBoxColumn1.Width = 62;
            gridViewTextBoxColumn1.WrapText = true;
            gridViewTextBoxColumn2.FieldName = "InstallerCod";
            gridViewTextBoxColumn2.HeaderText = "کد کارشناس فروش";
            gridViewTextBoxColumn2.Name = "clmInstallerCod";
            gridViewTextBoxColumn2.Width = 71;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "InstallerName";
            gridViewTextBoxColumn3.HeaderText = "نام نصاب";
            gridViewTextBoxColumn3.Name = "clmInstallerName";
            gridViewTextBoxColumn3.Width = 176;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewTextBoxColumn4.FieldName = "InstallerID";
            gridViewTextBoxColumn4.HeaderText = "InstallerID";
            gridViewTextBoxColumn4.IsVisible = false;
            gridViewTextBoxColumn4.Name = "clmInstallerID";
            gridViewTextBoxColumn4.VisibleInColumnChooser = false;
            gridViewTextBoxColumn4.WrapText = true;
            gridViewTextBoxColumn5.FieldName = "Mob";
            gridViewTextBoxColumn5.HeaderText = "شماره همراه";
            gridViewTextBoxColumn5.Name = "clmMob";
            gridViewTextBoxColumn5.Width = 99;
            gridViewTextBoxColumn5.WrapText = true;
            gridViewTextBoxColumn6.FieldName = "CustomerName";
            gridViewTextBoxColumn6.HeaderText = "نام مشتری";
            gridViewTextBoxColumn6.Name = "clmCustomerName";
            gridViewTextBoxColumn6.Width = 164;
            gridViewTextBoxColumn6.WrapText = true;
            gridViewDateTimeColumn1.CustomFormat = "{0:d}";
            gridViewDateTimeColumn1.FieldName = "InvoiceDate";
            gridViewDateTimeColumn1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn1.FormatString = "{0:d}";
            gridViewDateTimeColumn1.HeaderText = "تاریخ فاکتور";
            gridViewDateTimeColumn1.Name = "clmInvoiceDate";
            gridViewDateTimeColumn1.Width = 98;
            gridViewDateTimeColumn1.WrapText = true;
            gridViewDateTimeColumn2.CustomFormat = "{0:d}";
            gridViewDateTimeColumn2.FieldName = "DeliveryDate";
            gridViewDateTimeColumn2.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn2.FormatString = "{0:d}";
            gridViewDateTimeColumn2.HeaderText = "تاریخ تحویل";
            gridViewDateTimeColumn2.Name = "clmDeliveryDate";
            gridViewDateTimeColumn2.Width = 115;
            gridViewDateTimeColumn2.WrapText = true;
            gridViewTextBoxColumn7.FieldName = "IsDelivery";
            gridViewTextBoxColumn7.HeaderText = "تحویل";
            gridViewTextBoxColumn7.Name = "clmIsDelivery";
            gridViewTextBoxColumn7.Width = 120;
            gridViewTextBoxColumn7.WrapText = true;
            this.radGridView1.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewTextBoxColumn4,
            gridViewTextBoxColumn5,
            gridViewTextBoxColumn6,
            gridViewDateTimeColumn1,
            gridViewDateTimeColumn2,
            gridViewTextBoxColumn7});
            this.radGridView1.MasterTemplate.EnableAlternatingRowColor = true;
            this.radGridView1.MasterTemplate.EnableGrouping = false;
            sortDescriptor1.PropertyName = "clmFactoryName";
            this.radGridView1.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
            sortDescriptor1});
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.Size = new System.Drawing.Size(920, 432);
            this.radGridView1.TabIndex = 1;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.CellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.radGridView1_CellFormatting);
            this.radGridView1.Click += new System.EventHandler(this.radGridView1_Click);
            this.radGridView1.DoubleClick += new System.EventHandler(this.radGridView1_DoubleClick);
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(252)))), ((int)(((byte)(241)))));
            this.panelHeaderFooterBody3.Controls.Add(this.panel1);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(252)))), ((int)(((byte)(241)))));
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 41);
            this.panelHeaderFooterBody3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(920, 74);
            this.panelHeaderFooterBody3.TabIndex = 0;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Default;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label28);
            this.panel1.Controls.Add(this.cmbFactorStatus);
            this.panel1.Controls.Add(this.btnShowReport);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.ucCustomerSelect1);
            this.panel1.Controls.Add(this.cmbCustomer);
            this.panel1.Controls.Add(this.cmbInstaller);
            this.panel1.Controls.Add(this.cmbOperationType);
            this.panel1.Controls.Add(this.mskStartDate);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.mskEndDate);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(920, 74);
            this.panel1.TabIndex = 0;
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.BackColor = System.Drawing.Color.Transparent;
            this.label28.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label28.Location = new System.Drawing.Point(574, 17);
            this.label28.Name = "label28";
            this.label28.Opacity = 0;
            this.label28.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label28.Size = new System.Drawing.Size(90, 16);
            this.label28.TabIndex = 21;
            this.label28.Text = "وضعیت فاکتور :";
            this.label28.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbFactorStatus
            // 
            this.cmbFactorStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFactorStatus.FormattingEnabled = true;
            this.cmbFactorStatus.Items.AddRange(new object[] {
            "کلیه فاکتورها",
            "بلا تکلیف",
            "تایید شده"});
            this.cmbFactorStatus.Location = new System.Drawing.Point(561, 39);
            this.cmbFactorStatus.Name = "cmbFactorStatus";
            this.cmbFactorStatus.Size = new System.Drawing.Size(100, 24);
            this.cmbFactorStatus.TabIndex = 20;
            // 
            // btnShowReport
            // 
            this.btnShowReport.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnShowReport.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnShowReport.BackColor = System.Drawing.Color.Orange;
            this.btnShowReport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnShowReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShowReport.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnShowReport.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnShowReport.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnShowReport.ForeColor = System.Drawing.Color.Black;
            this.btnShowReport.Image_On_Focuse = null;
            this.btnShowReport.Image_On_Lost_Focuse = null;
            this.btnShowReport.Location = new System.Drawing.Point(7, 6);
            this.btnShowReport.Name = "btnShowReport";
            this.btnShowReport.Size = new System.Drawing.Size(102, 30);
            this.btnShowReport.TabIndex = 6;
            this.btnShowReport.Text = "نمایش گزارش";
            this.btnShowReport.UseVisualStyleBackColor = false;
            this.btnShowReport.Click += new System.EventHandler(this.btnShowReport_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(319, 17);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(67, 16);
            this.label5.TabIndex = 9;
            this.label5.Text = "نسبت به :";
            // 
            // ucCustomerSelect1
            // 
            this.ucCustomerSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucCustomerSelect1.CausesValidation = false;
            this.ucCustomerSelect1.CustomerCodeHeader = "کد شخص  :";
            this.ucCustomerSelect1.Enabled = false;
            this.ucCustomerSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucCustomerSelect1.Location = new System.Drawing.Point(7, 16);
            this.ucCustomerSelect1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ucCustomerSelect1.Name = "ucCustomerSelect1";
            this.ucCustomerSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucCustomerSelect1.Size = new System.Drawing.Size(270, 53);
            this.ucCustomerSelect1.TabIndex = 5;
            // 
            // cmbCustomer
            // 
            this.cmbCustomer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCustomer.ForeColor = System.Drawing.Color.Black;
            this.cmbCustomer.FormattingEnabled = true;
            this.cmbCustomer.Items.AddRange(new object[] {
            "کلیه اشخاص",
            "یک شخص خاص"});
            this.cmbCustomer.Location = new System.Drawing.Point(280, 39);
            this.cmbCustomer.Name = "cmbCustomer";
            this.cmbCustomer.Size = new System.Drawing.Size(103, 24);
            this.cmbCustomer.TabIndex = 4;
            this.cmbCustomer.SelectedIndexChanged += new System.EventHandler(this.cmbCustomer_SelectedIndexChanged);
            // 
            // cmbInstaller
            // 
            this.cmbInstaller.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbInstaller.ForeColor = System.Drawing.Color.Black;
            this.cmbInstaller.FormattingEnabled = true;
            this.cmbInstaller.Location = new System.Drawing.Point(794, 39);
            this.cmbInstaller.Name = "cmbInstaller";
            this.cmbInstaller.Size = new System.Drawing.Size(119, 24);
            this.cmbInstaller.TabIndex = 0;
            // 
            // cmbOperationType
            // 
            this.cmbOperationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbOperationType.ForeColor = System.Drawing.Color.Black;
            this.cmbOperationType.FormattingEnabled = true;
            this.cmbOperationType.Items.AddRange(new object[] {
            "کلیه عملکردها",
            "عدم نیاز به نصب",
            "فقط نصب شده ها",
            "فقط نصب نشده ها"});
            this.cmbOperationType.Location = new System.Drawing.Point(665, 39);
            this.cmbOperationType.Name = "cmbOperationType";
            this.cmbOperationType.Size = new System.Drawing.Size(127, 24);
            this.cmbOperationType.TabIndex = 1;
            // 
            // mskStartDate
            // 
            this.mskStartDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.English_Date = new System.DateTime(((long)(0)));
            this.mskStartDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.ForeColor = System.Drawing.Color.Black;
            this.mskStartDate.Location = new System.Drawing.Point(476, 39);
            this.mskStartDate.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.mskStartDate.NamayesheTarikheRoz = true;
            this.mskStartDate.Name = "mskStartDate";
            this.mskStartDate.Persian_Date = null;
            this.mskStartDate.Size = new System.Drawing.Size(82, 23);
            this.mskStartDate.TabIndex = 2;
            this.mskStartDate.Text = "1394/11/10";
            this.mskStartDate.YearForMask = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(418, 17);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 16);
            this.label3.TabIndex = 4;
            this.label3.Text = "تا تاریخ :";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(712, 17);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(78, 16);
            this.label4.TabIndex = 7;
            this.label4.Text = "نوع عملکرد :";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(506, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 16);
            this.label2.TabIndex = 2;
            this.label2.Text = "از تاریخ :";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(833, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "گزارش نصب :";
            // 
            // mskEndDate
            // 
            this.mskEndDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.English_Date = new System.DateTime(((long)(0)));
            this.mskEndDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.ForeColor = System.Drawing.Color.Black;
            this.mskEndDate.Location = new System.Drawing.Point(388, 39);
            this.mskEndDate.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.mskEndDate.NamayesheTarikheRoz = true;
            this.mskEndDate.Name = "mskEndDate";
            this.mskEndDate.Persian_Date = null;
            this.mskEndDate.Size = new System.Drawing.Size(82, 23);
            this.mskEndDate.TabIndex = 3;
            this.mskEndDate.Text = "1394/11/10";
            this.mskEndDate.YearForMask = 0;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 547);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(920, 49);
            this.panelHeaderFooterBody2.TabIndex = 5;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Default;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblLayoutJaltelin.Controls.Add(this.btnExit, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.btnPrint, 1, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 2);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(920, 47);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // btnExit
            // 
            this.btnExit.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExit.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExit.CausesValidation = false;
            this.btnExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExit.FlatAppearance.BorderSize = 0;
            this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExit.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnExit.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExit.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExit.Image = ((System.Drawing.Image)(resources.GetObject("btnExit.Image")));
            this.btnExit.Image_On_Focuse = null;
            this.btnExit.Image_On_Lost_Focuse = null;
            this.btnExit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExit.Location = new System.Drawing.Point(349, 4);
            this.btnExit.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(108, 39);
            this.btnExit.TabIndex = 0;
            this.btnExit.Text = "خروج";
            this.btnExit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnPrint
            // 
            this.btnPrint.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPrint.FlatAppearance.BorderSize = 0;
            this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrint.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnPrint.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
            this.btnPrint.Image_On_Focuse = null;
            this.btnPrint.Image_On_Lost_Focuse = null;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.Location = new System.Drawing.Point(463, 4);
            this.btnPrint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(108, 39);
            this.btnPrint.TabIndex = 0;
            this.btnPrint.Text = "چاپ";
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPrint.UseCompatibleTextRendering = true;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.chkFilterCells);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(920, 41);
            this.panelHeaderFooterBody1.TabIndex = 4;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Default;
            // 
            // chkFilterCells
            // 
            this.chkFilterCells.AutoSize = true;
            this.chkFilterCells.Location = new System.Drawing.Point(3, 13);
            this.chkFilterCells.Name = "chkFilterCells";
            this.chkFilterCells.Size = new System.Drawing.Size(273, 20);
            this.chkFilterCells.TabIndex = 2;
            this.chkFilterCells.Text = "امکان جستجو در ستون ها وجود داشته باشد";
            this.chkFilterCells.UseVisualStyleBackColor = true;
            this.chkFilterCells.Visible = false;
            this.chkFilterCells.CheckedChanged += new System.EventHandler(this.chkFilterCells_CheckedChanged);
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(920, 41);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "گزارش نصاب ها";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmInstallerReport
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(920, 596);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.radGridView1);
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Report;
            this.Name = "frmInstallerReport";
            this.Text = "گزارش نصاب ها";
            this.Load += new System.EventHandler(this.frmInstallerReport_Load);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody1.PerformLayout();
            this.ResumeLayout(false);

        }

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private ObvaVo.Windows.Forms.ComboBox cmbInstaller;
        private System.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.Button btnShowReport;
        private ObvaVo.Windows.Forms.MaskedTextBox mskEndDate;
        private System.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.MaskedTextBox mskStartDate;
        private System.Windows.Forms.Label label2;
        private Telerik.WinControls.UI.RadGridView radGridView1;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        public ObvaVo.Windows.Forms.Button btnExit;
        public ObvaVo.Windows.Forms.Button btnPrint;
        private ObvaVo.Windows.Forms.ComboBox cmbOperationType;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label5;
        private ucCustomerSelect ucCustomerSelect1;
        private ObvaVo.Windows.Forms.ComboBox cmbCustomer;
        private ObvaVo.Windows.Forms.ChekBox chkFilterCells;
        private ObvaVo.Windows.Forms.Label label28;
        private ObvaVo.Windows.Forms.ComboBox cmbFactorStatus;
    }
}
