namespace BellaVan
{
    partial class frmEntryAndExitSerial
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn5 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn6 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn7 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn8 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.Data.SortDescriptor sortDescriptor1 = new Telerik.WinControls.Data.SortDescriptor();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEntryAndExitSerial));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnDeleteSerial = new System.Windows.Forms.Button();
            this.btnAddSerial = new System.Windows.Forms.Button();
            this.btnEditSerial = new System.Windows.Forms.Button();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.cmbTypeOfProductName = new ObvaVo.Windows.Forms.ComboBox();
            this.label5 = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbFactorType = new ObvaVo.Windows.Forms.ComboBox();
            this.txtFactorNumber = new ObvaVo.Windows.Forms.TextBox();
            this.label10 = new ObvaVo.Windows.Forms.Label();
            this.label9 = new ObvaVo.Windows.Forms.Label();
            this.grpDescription = new ObvaVo.Windows.Forms.GroupBox();
            this.txtDescription = new ObvaVo.Windows.Forms.TextBox();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.txtQuantity = new ObvaVo.Windows.Forms.TextBox();
            this.grpCustomer = new ObvaVo.Windows.Forms.GroupBox();
            this.txtCustomerMob = new ObvaVo.Windows.Forms.TextBox();
            this.txtCustomerName = new ObvaVo.Windows.Forms.TextBox();
            this.label6 = new ObvaVo.Windows.Forms.Label();
            this.label7 = new ObvaVo.Windows.Forms.Label();
            this.ucCustomerSelect1 = new ucCustomerSelect();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.ucProductSelect1 = new ucProductSelect();
            this.maskedTextBox1 = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.ucRepositorySelect1 = new ucRepositorySelect();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnDeleteJaltelin = new System.Windows.Forms.Panel();
            this.btnDeleteJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.btnCustomer = new System.Windows.Forms.Button();
            this.txtLastDocumentNumber = new ObvaVo.Windows.Forms.TextBox();
            this.label8 = new ObvaVo.Windows.Forms.Label();
            this.txtDocumentNumber = new ObvaVo.Windows.Forms.TextBox();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).BeginInit();
            this.radGridView1.SuspendLayout();
            this.panelHeaderFooterBody3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.grpDescription.SuspendLayout();
            this.grpCustomer.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnDeleteSerial
            // 
            this.btnDeleteSerial.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnDeleteSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleteSerial.Enabled = false;
            this.btnDeleteSerial.FlatAppearance.BorderSize = 0;
            this.btnDeleteSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteSerial.Image = global::BellaVan.Properties.Resources.delete2;
            this.btnDeleteSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteSerial.Location = new System.Drawing.Point(10, 155);
            this.btnDeleteSerial.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDeleteSerial.Name = "btnDeleteSerial";
            this.btnDeleteSerial.Size = new System.Drawing.Size(214, 33);
            this.btnDeleteSerial.TabIndex = 9;
            this.btnDeleteSerial.Text = "حذف سریال انتخاب شده";
            this.btnDeleteSerial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteSerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.btnDeleteSerial, "حذف سریال انتخاب شده");
            this.btnDeleteSerial.UseVisualStyleBackColor = true;
            this.btnDeleteSerial.Click += new System.EventHandler(this.btnDeleteSerial_Click);
            // 
            // btnAddSerial
            // 
            this.btnAddSerial.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnAddSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddSerial.FlatAppearance.BorderSize = 0;
            this.btnAddSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddSerial.Image = global::BellaVan.Properties.Resources.add21;
            this.btnAddSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAddSerial.Location = new System.Drawing.Point(10, 73);
            this.btnAddSerial.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnAddSerial.Name = "btnAddSerial";
            this.btnAddSerial.Size = new System.Drawing.Size(214, 33);
            this.btnAddSerial.TabIndex = 7;
            this.btnAddSerial.Text = "افزودن سریال";
            this.btnAddSerial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAddSerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.btnAddSerial, "انتخاب سریال");
            this.btnAddSerial.UseVisualStyleBackColor = true;
            this.btnAddSerial.Click += new System.EventHandler(this.btnAddSerial_Click);
            // 
            // btnEditSerial
            // 
            this.btnEditSerial.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnEditSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnEditSerial.Enabled = false;
            this.btnEditSerial.FlatAppearance.BorderSize = 0;
            this.btnEditSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEditSerial.Image = global::BellaVan.Properties.Resources.edit;
            this.btnEditSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEditSerial.Location = new System.Drawing.Point(10, 114);
            this.btnEditSerial.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnEditSerial.Name = "btnEditSerial";
            this.btnEditSerial.Size = new System.Drawing.Size(214, 33);
            this.btnEditSerial.TabIndex = 8;
            this.btnEditSerial.Text = "ویرایش سریال انتخاب شده";
            this.btnEditSerial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEditSerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.toolTip1.SetToolTip(this.btnEditSerial, "ویرایش سریال های انتخاب شده");
            this.btnEditSerial.UseVisualStyleBackColor = true;
            this.btnEditSerial.Click += new System.EventHandler(this.btnEditSerial_Click);
            // 
            // radGridView1
            // 
            this.radGridView1.AllowShowFocusCues = true;
            this.radGridView1.AutoSizeRows = true;
            this.radGridView1.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditProgrammatically;
            this.radGridView1.Controls.Add(this.cmbTypeOfProductName);
            this.radGridView1.Controls.Add(this.label5);
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.EnableFastScrolling = true;
            this.radGridView1.EnableKineticScrolling = true;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.radGridView1.Location = new System.Drawing.Point(0, 250);
            this.radGridView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowEditRow = false;
            this.radGridView1.MasterTemplate.AutoGenerateColumns = false;
            this.radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "ProductModel";
            gridViewTextBoxColumn1.HeaderText = "کد فنی کالا";
            gridViewTextBoxColumn1.Name = "clmProductSerial";
            gridViewTextBoxColumn1.Width = 112;
            gridViewTextBoxColumn1.WrapText = true;
            gridViewTextBoxColumn2.FieldName = "ProductName";
            gridViewTextBoxColumn2.HeaderText = "نام کالا";
            gridViewTextBoxColumn2.Name = "clmProductName";
            gridViewTextBoxColumn2.Width = 256;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "RepositoryName";
            gridViewTextBoxColumn3.HeaderText = "نام انبار";
            gridViewTextBoxColumn3.Name = "clmRepositoryName";
            gridViewTextBoxColumn3.Width = 169;
            gridViewTextBoxColumn4.HeaderText = "تعداد کالا";
            gridViewTextBoxColumn4.IsVisible = false;
            gridViewTextBoxColumn4.Name = "clmQuantity";
            gridViewTextBoxColumn4.Width = 87;
            gridViewTextBoxColumn5.FieldName = "ProductID";
            gridViewTextBoxColumn5.HeaderText = "ProductID";
            gridViewTextBoxColumn5.IsVisible = false;
            gridViewTextBoxColumn5.Name = "clmProductid";
            gridViewTextBoxColumn6.FieldName = "ProductSerial";
            gridViewTextBoxColumn6.HeaderText = "سریال";
            gridViewTextBoxColumn6.Multiline = true;
            gridViewTextBoxColumn6.Name = "clmSerial";
            gridViewTextBoxColumn6.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            gridViewTextBoxColumn6.Width = 333;
            gridViewTextBoxColumn6.WrapText = true;
            gridViewTextBoxColumn7.HeaderText = "تعداد سریال";
            gridViewTextBoxColumn7.IsVisible = false;
            gridViewTextBoxColumn7.Name = "clmSerialCount";
            gridViewTextBoxColumn7.Width = 65;
            gridViewTextBoxColumn7.WrapText = true;
            gridViewTextBoxColumn8.FieldName = "RepositoryID";
            gridViewTextBoxColumn8.HeaderText = "RepositoryID";
            gridViewTextBoxColumn8.IsVisible = false;
            gridViewTextBoxColumn8.Name = "clmRepositoryID";
            gridViewTextBoxColumn8.Width = 52;
            this.radGridView1.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewTextBoxColumn4,
            gridViewTextBoxColumn5,
            gridViewTextBoxColumn6,
            gridViewTextBoxColumn7,
            gridViewTextBoxColumn8});
            this.radGridView1.MasterTemplate.EnableAlternatingRowColor = true;
            sortDescriptor1.PropertyName = "clmFactoryName";
            this.radGridView1.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
            sortDescriptor1});
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.Size = new System.Drawing.Size(887, 286);
            this.radGridView1.TabIndex = 1;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.UserDeletingRow += new Telerik.WinControls.UI.GridViewRowCancelEventHandler(this.radGridView1_UserDeletingRow);
            this.radGridView1.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.radGridView1_CellDoubleClick);
            // 
            // cmbTypeOfProductName
            // 
            this.cmbTypeOfProductName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTypeOfProductName.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.cmbTypeOfProductName.FormattingEnabled = true;
            this.cmbTypeOfProductName.Items.AddRange(new object[] {
            "تایپ سریال ",
            "انتخاب سریال از دستگاه بارکد خوان",
            "انتخاب سریال از فایل ذخیره شده"});
            this.cmbTypeOfProductName.Location = new System.Drawing.Point(44, 141);
            this.cmbTypeOfProductName.Name = "cmbTypeOfProductName";
            this.cmbTypeOfProductName.Size = new System.Drawing.Size(433, 24);
            this.cmbTypeOfProductName.TabIndex = 2;
            this.cmbTypeOfProductName.Visible = false;
            this.cmbTypeOfProductName.SelectedIndexChanged += new System.EventHandler(this.cmbTypeOfProductName_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label5.Location = new System.Drawing.Point(360, 119);
            this.label5.Name = "label5";
            this.label5.Opacity = 0;
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label5.Size = new System.Drawing.Size(113, 16);
            this.label5.TabIndex = 6;
            this.label5.Text = "نوع انتخاب سریال :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label5.Visible = false;
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.BackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.BodyBackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.Controls.Add(this.panel1);
            this.panelHeaderFooterBody3.Controls.Add(this.label2);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 49);
            this.panelHeaderFooterBody3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(887, 201);
            this.panelHeaderFooterBody3.TabIndex = 0;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmbFactorType);
            this.panel1.Controls.Add(this.txtFactorNumber);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.grpDescription);
            this.panel1.Controls.Add(this.btnDeleteSerial);
            this.panel1.Controls.Add(this.txtQuantity);
            this.panel1.Controls.Add(this.grpCustomer);
            this.panel1.Controls.Add(this.btnAddSerial);
            this.panel1.Controls.Add(this.btnEditSerial);
            this.panel1.Controls.Add(this.ucCustomerSelect1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.ucProductSelect1);
            this.panel1.Controls.Add(this.maskedTextBox1);
            this.panel1.Controls.Add(this.ucRepositorySelect1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(2, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(885, 201);
            this.panel1.TabIndex = 10;
            // 
            // cmbFactorType
            // 
            this.cmbFactorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFactorType.Enabled = false;
            this.cmbFactorType.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.cmbFactorType.FormattingEnabled = true;
            this.cmbFactorType.Location = new System.Drawing.Point(726, 38);
            this.cmbFactorType.Name = "cmbFactorType";
            this.cmbFactorType.Size = new System.Drawing.Size(147, 24);
            this.cmbFactorType.TabIndex = 12;
            this.cmbFactorType.SelectedIndexChanged += new System.EventHandler(this.cmbFactorType_SelectedIndexChanged);
            // 
            // txtFactorNumber
            // 
            this.txtFactorNumber.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFactorNumber.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFactorNumber.DisableCopyAndPaste = false;
            this.txtFactorNumber.DisablePasteString = true;
            this.txtFactorNumber.Enabled = false;
            this.txtFactorNumber.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtFactorNumber.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtFactorNumber.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
            this.txtFactorNumber.Is_Require = false;
            this.txtFactorNumber.Location = new System.Drawing.Point(629, 38);
            this.txtFactorNumber.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtFactorNumber.Name = "txtFactorNumber";
            this.txtFactorNumber.NullableText = "0";
            this.txtFactorNumber.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtFactorNumber.Size = new System.Drawing.Size(91, 23);
            this.txtFactorNumber.TabIndex = 10;
            this.txtFactorNumber.Text = "0";
            this.txtFactorNumber.Validating += new System.ComponentModel.CancelEventHandler(this.txtFactorNumber_Validating);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label10.Location = new System.Drawing.Point(802, 15);
            this.label10.Name = "label10";
            this.label10.Opacity = 0;
            this.label10.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label10.Size = new System.Drawing.Size(70, 16);
            this.label10.TabIndex = 11;
            this.label10.Text = "نوع فاکتور :";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label9.Location = new System.Drawing.Point(636, 15);
            this.label9.Name = "label9";
            this.label9.Opacity = 0;
            this.label9.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label9.Size = new System.Drawing.Size(84, 16);
            this.label9.TabIndex = 11;
            this.label9.Text = "شماره فاکتور:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // grpDescription
            // 
            this.grpDescription.Controls.Add(this.txtDescription);
            this.grpDescription.Controls.Add(this.label3);
            this.grpDescription.Location = new System.Drawing.Point(230, 127);
            this.grpDescription.Name = "grpDescription";
            this.grpDescription.Size = new System.Drawing.Size(315, 67);
            this.grpDescription.TabIndex = 6;
            this.grpDescription.TabStop = false;
            // 
            // txtDescription
            // 
            this.txtDescription.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtDescription.DisableCopyAndPaste = false;
            this.txtDescription.DisablePasteString = true;
            this.txtDescription.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.txtDescription.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtDescription.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtDescription.Is_Require = false;
            this.txtDescription.Location = new System.Drawing.Point(3, 37);
            this.txtDescription.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.NullableText = "";
            this.txtDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDescription.Size = new System.Drawing.Size(309, 27);
            this.txtDescription.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label3.Location = new System.Drawing.Point(244, 17);
            this.label3.Name = "label3";
            this.label3.Opacity = 0;
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(66, 16);
            this.label3.TabIndex = 6;
            this.label3.Text = "توضیحات :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtQuantity
            // 
            this.txtQuantity.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtQuantity.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtQuantity.DisableCopyAndPaste = false;
            this.txtQuantity.DisablePasteString = true;
            this.txtQuantity.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtQuantity.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtQuantity.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
            this.txtQuantity.Is_Require = false;
            this.txtQuantity.Location = new System.Drawing.Point(21, 13);
            this.txtQuantity.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtQuantity.Name = "txtQuantity";
            this.txtQuantity.NullableText = "50000";
            this.txtQuantity.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtQuantity.Size = new System.Drawing.Size(86, 23);
            this.txtQuantity.TabIndex = 5;
            this.txtQuantity.Text = "50000";
            this.txtQuantity.Visible = false;
            // 
            // grpCustomer
            // 
            this.grpCustomer.Controls.Add(this.txtCustomerMob);
            this.grpCustomer.Controls.Add(this.txtCustomerName);
            this.grpCustomer.Controls.Add(this.label6);
            this.grpCustomer.Controls.Add(this.label7);
            this.grpCustomer.Location = new System.Drawing.Point(548, 127);
            this.grpCustomer.Name = "grpCustomer";
            this.grpCustomer.Size = new System.Drawing.Size(330, 67);
            this.grpCustomer.TabIndex = 5;
            this.grpCustomer.TabStop = false;
            this.grpCustomer.Visible = false;
            // 
            // txtCustomerMob
            // 
            this.txtCustomerMob.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtCustomerMob.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtCustomerMob.DisableCopyAndPaste = false;
            this.txtCustomerMob.DisablePasteString = true;
            this.txtCustomerMob.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtCustomerMob.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtCustomerMob.Is_Require = false;
            this.txtCustomerMob.Location = new System.Drawing.Point(4, 37);
            this.txtCustomerMob.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtCustomerMob.Name = "txtCustomerMob";
            this.txtCustomerMob.NullableText = "";
            this.txtCustomerMob.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtCustomerMob.Size = new System.Drawing.Size(131, 27);
            this.txtCustomerMob.TabIndex = 1;
            // 
            // txtCustomerName
            // 
            this.txtCustomerName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtCustomerName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtCustomerName.DisableCopyAndPaste = false;
            this.txtCustomerName.DisablePasteString = true;
            this.txtCustomerName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtCustomerName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtCustomerName.Is_Require = false;
            this.txtCustomerName.Location = new System.Drawing.Point(141, 37);
            this.txtCustomerName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtCustomerName.Name = "txtCustomerName";
            this.txtCustomerName.NullableText = "";
            this.txtCustomerName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtCustomerName.Size = new System.Drawing.Size(183, 27);
            this.txtCustomerName.TabIndex = 0;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label6.Location = new System.Drawing.Point(245, 15);
            this.label6.Name = "label6";
            this.label6.Opacity = 0;
            this.label6.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label6.Size = new System.Drawing.Size(79, 16);
            this.label6.TabIndex = 6;
            this.label6.Text = "نام مشتری :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label7.Location = new System.Drawing.Point(50, 17);
            this.label7.Name = "label7";
            this.label7.Opacity = 0;
            this.label7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label7.Size = new System.Drawing.Size(88, 16);
            this.label7.TabIndex = 6;
            this.label7.Text = "شماره همراه :";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ucCustomerSelect1
            // 
            this.ucCustomerSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucCustomerSelect1.CausesValidation = false;
            this.ucCustomerSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucCustomerSelect1.Location = new System.Drawing.Point(225, 13);
            this.ucCustomerSelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucCustomerSelect1.Name = "ucCustomerSelect1";
            this.ucCustomerSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucCustomerSelect1.Size = new System.Drawing.Size(398, 52);
            this.ucCustomerSelect1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.Location = new System.Drawing.Point(163, 15);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(43, 16);
            this.label1.TabIndex = 6;
            this.label1.Text = "تاریخ :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ucProductSelect1
            // 
            this.ucProductSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucProductSelect1.CausesValidation = false;
            this.ucProductSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucProductSelect1.Location = new System.Drawing.Point(497, 73);
            this.ucProductSelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucProductSelect1.Name = "ucProductSelect1";
            this.ucProductSelect1.ProductCountInSerial = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.ucProductSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucProductSelect1.Size = new System.Drawing.Size(381, 52);
            this.ucProductSelect1.TabIndex = 3;
            // 
            // maskedTextBox1
            // 
            this.maskedTextBox1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.maskedTextBox1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.maskedTextBox1.English_Date = new System.DateTime(((long)(0)));
            this.maskedTextBox1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.maskedTextBox1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.maskedTextBox1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.maskedTextBox1.Location = new System.Drawing.Point(120, 38);
            this.maskedTextBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.maskedTextBox1.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.maskedTextBox1.Name = "maskedTextBox1";
            this.maskedTextBox1.Persian_Date = null;
            this.maskedTextBox1.Size = new System.Drawing.Size(83, 23);
            this.maskedTextBox1.TabIndex = 1;
            this.maskedTextBox1.Text = "13";
            this.maskedTextBox1.YearForMask = 0;
            // 
            // ucRepositorySelect1
            // 
            this.ucRepositorySelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucRepositorySelect1.CausesValidation = false;
            this.ucRepositorySelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucRepositorySelect1.Location = new System.Drawing.Point(223, 73);
            this.ucRepositorySelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucRepositorySelect1.Name = "ucRepositorySelect1";
            this.ucRepositorySelect1.ProductID = ((long)(0));
            this.ucRepositorySelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucRepositorySelect1.Size = new System.Drawing.Size(275, 52);
            this.ucRepositorySelect1.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.Location = new System.Drawing.Point(322, 11);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(43, 16);
            this.label2.TabIndex = 6;
            this.label2.Text = "تعداد :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label2.Visible = false;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.FooterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 536);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(887, 48);
            this.panelHeaderFooterBody2.TabIndex = 6;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 6;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 155F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 119F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 118F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnDeleteJaltelin, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 3, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 4, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(887, 48);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(557, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 40);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnSaveJaltelin
            // 
            this.btnSaveJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSaveJaltelin.FlatAppearance.BorderSize = 0;
            this.btnSaveJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Image = global::BellaVan.Properties.Resources.checks;
            this.btnSaveJaltelin.Image_On_Focuse = null;
            this.btnSaveJaltelin.Image_On_Lost_Focuse = null;
            this.btnSaveJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(165, 40);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "ذخیره  (F2)\r\n";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // pnlbtnDeleteJaltelin
            // 
            this.pnlbtnDeleteJaltelin.Controls.Add(this.btnDeleteJaltelin);
            this.pnlbtnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(402, 4);
            this.pnlbtnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(149, 40);
            this.pnlbtnDeleteJaltelin.TabIndex = 0;
            // 
            // btnDeleteJaltelin
            // 
            this.btnDeleteJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDeleteJaltelin.Enabled = false;
            this.btnDeleteJaltelin.FlatAppearance.BorderSize = 0;
            this.btnDeleteJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnDeleteJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Image = global::BellaVan.Properties.Resources.delete2;
            this.btnDeleteJaltelin.Image_On_Focuse = null;
            this.btnDeleteJaltelin.Image_On_Lost_Focuse = null;
            this.btnDeleteJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDeleteJaltelin.Name = "btnDeleteJaltelin";
            this.btnDeleteJaltelin.Size = new System.Drawing.Size(149, 40);
            this.btnDeleteJaltelin.TabIndex = 0;
            this.btnDeleteJaltelin.Text = "حذف کل سند";
            this.btnDeleteJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteJaltelin.UseCompatibleTextRendering = true;
            this.btnDeleteJaltelin.UseVisualStyleBackColor = true;
            this.btnDeleteJaltelin.Click += new System.EventHandler(this.btnDeleteJaltelin_Click);
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnCancelJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(283, 4);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(113, 40);
            this.pnlbtnCancelJaltelin.TabIndex = 0;
            // 
            // btnCancelJaltelin
            // 
            this.btnCancelJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.CausesValidation = false;
            this.btnCancelJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancelJaltelin.FlatAppearance.BorderSize = 0;
            this.btnCancelJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnCancelJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Image = global::BellaVan.Properties.Resources.redo1;
            this.btnCancelJaltelin.Image_On_Focuse = null;
            this.btnCancelJaltelin.Image_On_Lost_Focuse = null;
            this.btnCancelJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(113, 40);
            this.btnCancelJaltelin.TabIndex = 0;
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(165, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(112, 40);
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(112, 40);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.btnCustomer);
            this.panelHeaderFooterBody1.Controls.Add(this.txtLastDocumentNumber);
            this.panelHeaderFooterBody1.Controls.Add(this.label8);
            this.panelHeaderFooterBody1.Controls.Add(this.txtDocumentNumber);
            this.panelHeaderFooterBody1.Controls.Add(this.label4);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(887, 49);
            this.panelHeaderFooterBody1.TabIndex = 5;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // btnCustomer
            // 
            this.btnCustomer.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCustomer.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCustomer.FlatAppearance.BorderSize = 0;
            this.btnCustomer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCustomer.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnCustomer.Image = global::BellaVan.Properties.Resources.businessman2;
            this.btnCustomer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCustomer.Location = new System.Drawing.Point(312, 0);
            this.btnCustomer.Name = "btnCustomer";
            this.btnCustomer.Size = new System.Drawing.Size(205, 49);
            this.btnCustomer.TabIndex = 32;
            this.btnCustomer.Text = "مدیریت حساب ها واشخاص";
            this.btnCustomer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCustomer.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCustomer.UseVisualStyleBackColor = true;
            this.btnCustomer.Click += new System.EventHandler(this.btnCustomer_Click);
            // 
            // txtLastDocumentNumber
            // 
            this.txtLastDocumentNumber.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtLastDocumentNumber.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtLastDocumentNumber.DisableCopyAndPaste = false;
            this.txtLastDocumentNumber.DisablePasteString = true;
            this.txtLastDocumentNumber.Enabled = false;
            this.txtLastDocumentNumber.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtLastDocumentNumber.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtLastDocumentNumber.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
            this.txtLastDocumentNumber.Is_Require = false;
            this.txtLastDocumentNumber.Location = new System.Drawing.Point(116, 24);
            this.txtLastDocumentNumber.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtLastDocumentNumber.Name = "txtLastDocumentNumber";
            this.txtLastDocumentNumber.NullableText = "0";
            this.txtLastDocumentNumber.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtLastDocumentNumber.Size = new System.Drawing.Size(126, 23);
            this.txtLastDocumentNumber.TabIndex = 1;
            this.txtLastDocumentNumber.Text = "0";
            this.txtLastDocumentNumber.Validating += new System.ComponentModel.CancelEventHandler(this.txtDocumentNumber_Validating);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label8.Location = new System.Drawing.Point(116, 4);
            this.label8.Name = "label8";
            this.label8.Opacity = 0;
            this.label8.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label8.Size = new System.Drawing.Size(129, 16);
            this.label8.TabIndex = 6;
            this.label8.Text = "آخرین برگه ثبت شده :";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtDocumentNumber
            // 
            this.txtDocumentNumber.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtDocumentNumber.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtDocumentNumber.DisableCopyAndPaste = false;
            this.txtDocumentNumber.DisablePasteString = true;
            this.txtDocumentNumber.Enabled = false;
            this.txtDocumentNumber.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtDocumentNumber.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtDocumentNumber.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
            this.txtDocumentNumber.Is_Require = false;
            this.txtDocumentNumber.Location = new System.Drawing.Point(3, 24);
            this.txtDocumentNumber.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtDocumentNumber.Name = "txtDocumentNumber";
            this.txtDocumentNumber.NullableText = "0";
            this.txtDocumentNumber.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDocumentNumber.Size = new System.Drawing.Size(87, 23);
            this.txtDocumentNumber.TabIndex = 1;
            this.txtDocumentNumber.Text = "0";
            this.txtDocumentNumber.Validating += new System.ComponentModel.CancelEventHandler(this.txtDocumentNumber_Validating);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label4.Location = new System.Drawing.Point(13, 4);
            this.label4.Name = "label4";
            this.label4.Opacity = 0;
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(79, 16);
            this.label4.TabIndex = 6;
            this.label4.Text = "شماره برگه :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(517, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(370, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "ورود سریال";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmEntryAndExitSerial
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(887, 584);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.radGridView1);
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.Name = "frmEntryAndExitSerial";
            this.Tag = "save";
            this.Text = "ورود سریال";
            this.Load += new System.EventHandler(this.frmEntryAndExitSerial_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmEntryAndExitSerial_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.radGridView1.ResumeLayout(false);
            this.radGridView1.PerformLayout();
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panelHeaderFooterBody3.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.grpDescription.ResumeLayout(false);
            this.grpDescription.PerformLayout();
            this.grpCustomer.ResumeLayout(false);
            this.grpCustomer.PerformLayout();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnDeleteJaltelin;
        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private Telerik.WinControls.UI.RadGridView radGridView1;
        private System.Windows.Forms.Button btnAddSerial;
        private ucCustomerSelect ucCustomerSelect1;
        private System.Windows.Forms.Button btnDeleteSerial;
        private System.Windows.Forms.Button btnEditSerial;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.TextBox txtQuantity;
        private ucProductSelect ucProductSelect1;
        private ObvaVo.Windows.Forms.MaskedTextBox maskedTextBox1;
        private ucRepositorySelect ucRepositorySelect1;
        private ObvaVo.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.TextBox txtDescription;
        private ObvaVo.Windows.Forms.Label label4;
        private ObvaVo.Windows.Forms.TextBox txtDocumentNumber;
        private ObvaVo.Windows.Forms.ComboBox cmbTypeOfProductName;
        private ObvaVo.Windows.Forms.Label label5;
        private ObvaVo.Windows.Forms.GroupBox grpDescription;
        private ObvaVo.Windows.Forms.GroupBox grpCustomer;
        private ObvaVo.Windows.Forms.TextBox txtCustomerMob;
        private ObvaVo.Windows.Forms.TextBox txtCustomerName;
        private ObvaVo.Windows.Forms.Label label6;
        private ObvaVo.Windows.Forms.Label label7;
        private System.Windows.Forms.ToolTip toolTip1;
        private ObvaVo.Windows.Forms.TextBox txtLastDocumentNumber;
        private ObvaVo.Windows.Forms.Label label8;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCustomer;
        private ObvaVo.Windows.Forms.TextBox txtFactorNumber;
        private ObvaVo.Windows.Forms.Label label9;
        private ObvaVo.Windows.Forms.ComboBox cmbFactorType;
        private ObvaVo.Windows.Forms.Label label10;
    }
}
