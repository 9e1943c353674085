namespace BellaVan
{
    partial class frm_Transfer_Serial_Or_Product_InRepository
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
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn9 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn10 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn11 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn12 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.Data.SortDescriptor sortDescriptor1 = new Telerik.WinControls.Data.SortDescriptor();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_Transfer_Serial_Or_Product_InRepository));
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.groupBox4 = new ObvaVo.Windows.Forms.GroupBox();
            this.optSerial = new ObvaVo.Windows.Forms.RadioButton();
            this.optProduct = new ObvaVo.Windows.Forms.RadioButton();
            this.grpSerialAndRepository = new ObvaVo.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlRow = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDeleteSerial = new System.Windows.Forms.Button();
            this.btnAddSerial = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new ObvaVo.Windows.Forms.GroupBox();
            this.ucRepositorySelect1 = new ucRepositorySelect();
            this.groupBox3 = new ObvaVo.Windows.Forms.GroupBox();
            this.cmbSerialOperationType = new ObvaVo.Windows.Forms.ComboBox();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.TxtRowDescription = new ObvaVo.Windows.Forms.TextBox();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.txtQuantity = new ObvaVo.Windows.Forms.TextBox();
            this.groupBox5 = new ObvaVo.Windows.Forms.GroupBox();
            this.ucRepositoryFrom = new ucRepositorySelect();
            this.groupBox6 = new ObvaVo.Windows.Forms.GroupBox();
            this.ucRepositoryTo = new ucRepositorySelect();
            this.ucProductSelect1 = new ucProductSelect();
            this.groupBox2 = new ObvaVo.Windows.Forms.GroupBox();
            this.maskedTextBox1 = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.grpDescription = new ObvaVo.Windows.Forms.GroupBox();
            this.txtDescription = new ObvaVo.Windows.Forms.TextBox();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveAndPrint = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnDeleteJaltelin = new System.Windows.Forms.Panel();
            this.btnDeleteJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.txtLastDocumentNumber = new ObvaVo.Windows.Forms.TextBox();
            this.label8 = new ObvaVo.Windows.Forms.Label();
            this.txtDocumentNumber = new ObvaVo.Windows.Forms.TextBox();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.grpSerialAndRepository.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlRow.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.grpDescription.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // radGridView1
            // 
            this.radGridView1.AllowShowFocusCues = true;
            this.radGridView1.AutoSizeRows = true;
            this.radGridView1.BeginEditMode = ((Telerik.WinControls.RadGridViewBeginEditMode)(4));
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.EnableFastScrolling = true;
            this.radGridView1.EnableKineticScrolling = true;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.radGridView1.Location = new System.Drawing.Point(0, 336);
            this.radGridView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowEditRow = false;
            this.radGridView1.MasterTemplate.AutoGenerateColumns = false;
            gridViewTextBoxColumn1.FieldName = "ProductModel";
            gridViewTextBoxColumn1.HeaderText = "کد فنی کالا";
            gridViewTextBoxColumn1.Name = "clmProductSerial";
            gridViewTextBoxColumn1.Width = 78;
            gridViewTextBoxColumn1.WrapText = true;
            gridViewTextBoxColumn2.FieldName = "ProductName";
            gridViewTextBoxColumn2.HeaderText = "نام کالا";
            gridViewTextBoxColumn2.Name = "clmProductName";
            gridViewTextBoxColumn2.Width = 178;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "RepositoryName";
            gridViewTextBoxColumn3.HeaderText = "از انبار";
            gridViewTextBoxColumn3.Name = "clmFromRepositoryName";
            gridViewTextBoxColumn3.Width = 120;
            gridViewTextBoxColumn4.HeaderText = "به انبار";
            gridViewTextBoxColumn4.Name = "clmToRepositoryName";
            gridViewTextBoxColumn4.Width = 120;
            gridViewTextBoxColumn5.HeaderText = "تعداد کالا";
            gridViewTextBoxColumn5.Name = "clmQuantity";
            gridViewTextBoxColumn5.Width = 87;
            gridViewTextBoxColumn6.FieldName = "ProductID";
            gridViewTextBoxColumn6.HeaderText = "ProductID";
            gridViewTextBoxColumn6.IsVisible = false;
            gridViewTextBoxColumn6.Name = "clmProductid";
            gridViewTextBoxColumn6.VisibleInColumnChooser = false;
            gridViewTextBoxColumn7.HeaderText = "تعداد سریال";
            gridViewTextBoxColumn7.Name = "clmSerialCount";
            gridViewTextBoxColumn7.Width = 65;
            gridViewTextBoxColumn7.WrapText = true;
            gridViewTextBoxColumn8.FieldName = "ProductSerial";
            gridViewTextBoxColumn8.HeaderText = "سریال";
            gridViewTextBoxColumn8.Multiline = true;
            gridViewTextBoxColumn8.Name = "clmSerial";
            gridViewTextBoxColumn8.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            gridViewTextBoxColumn8.Width = 152;
            gridViewTextBoxColumn8.WrapText = true;
            gridViewTextBoxColumn9.FieldName = "RepositoryID";
            gridViewTextBoxColumn9.HeaderText = "FromRepositoryID";
            gridViewTextBoxColumn9.IsVisible = false;
            gridViewTextBoxColumn9.Name = "clmFromRepositoryID";
            gridViewTextBoxColumn9.Width = 52;
            gridViewTextBoxColumn10.HeaderText = "ToRepositoryID";
            gridViewTextBoxColumn10.IsVisible = false;
            gridViewTextBoxColumn10.Name = "clmToRepositoryID";
            gridViewTextBoxColumn10.Width = 48;
            gridViewTextBoxColumn11.HeaderText = "clmFactoryID";
            gridViewTextBoxColumn11.IsVisible = false;
            gridViewTextBoxColumn11.Name = "clmFactoryID";
            gridViewTextBoxColumn11.Width = 46;
            gridViewTextBoxColumn12.HeaderText = "شرح ردیف";
            gridViewTextBoxColumn12.Name = "clmRowDescription";
            gridViewTextBoxColumn12.Width = 200;
            gridViewTextBoxColumn12.WrapText = true;
            this.radGridView1.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewTextBoxColumn4,
            gridViewTextBoxColumn5,
            gridViewTextBoxColumn6,
            gridViewTextBoxColumn7,
            gridViewTextBoxColumn8,
            gridViewTextBoxColumn9,
            gridViewTextBoxColumn10,
            gridViewTextBoxColumn11,
            gridViewTextBoxColumn12});
            this.radGridView1.MasterTemplate.EnableAlternatingRowColor = true;
            sortDescriptor1.PropertyName = "clmFactoryName";
            this.radGridView1.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
            sortDescriptor1});
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.Size = new System.Drawing.Size(709, 229);
            this.radGridView1.TabIndex = 1;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.UserDeletingRow += new Telerik.WinControls.UI.GridViewRowCancelEventHandler(this.radGridView1_UserDeletingRow);
            this.radGridView1.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.radGridView1_CellDoubleClick);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.optSerial);
            this.groupBox4.Controls.Add(this.optProduct);
            this.groupBox4.Location = new System.Drawing.Point(467, 9);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(225, 63);
            this.groupBox4.TabIndex = 6;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "روش انتقال";
            // 
            // optSerial
            // 
            this.optSerial.AutoSize = true;
            this.optSerial.Location = new System.Drawing.Point(9, 26);
            this.optSerial.Name = "optSerial";
            this.optSerial.Size = new System.Drawing.Size(107, 24);
            this.optSerial.TabIndex = 1;
            this.optSerial.Text = "بر اساس سریال";
            this.optSerial.UseVisualStyleBackColor = true;
            this.optSerial.CheckedChanged += new System.EventHandler(this.optSerial_CheckedChanged);
            // 
            // optProduct
            // 
            this.optProduct.AutoSize = true;
            this.optProduct.Checked = true;
            this.optProduct.Location = new System.Drawing.Point(122, 26);
            this.optProduct.Name = "optProduct";
            this.optProduct.Size = new System.Drawing.Size(93, 24);
            this.optProduct.TabIndex = 0;
            this.optProduct.TabStop = true;
            this.optProduct.Text = "بر اساس کالا";
            this.optProduct.UseVisualStyleBackColor = true;
            this.optProduct.CheckedChanged += new System.EventHandler(this.optProduct_CheckedChanged);
            // 
            // grpSerialAndRepository
            // 
            this.grpSerialAndRepository.Controls.Add(this.panel1);
            this.grpSerialAndRepository.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpSerialAndRepository.Location = new System.Drawing.Point(0, 49);
            this.grpSerialAndRepository.Name = "grpSerialAndRepository";
            this.grpSerialAndRepository.Size = new System.Drawing.Size(709, 287);
            this.grpSerialAndRepository.TabIndex = 0;
            this.grpSerialAndRepository.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pnlRow);
            this.panel1.Controls.Add(this.groupBox4);
            this.panel1.Controls.Add(this.splitContainer1);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.grpDescription);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(6, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(700, 261);
            this.panel1.TabIndex = 21;
            // 
            // pnlRow
            // 
            this.pnlRow.Controls.Add(this.btnCancel);
            this.pnlRow.Controls.Add(this.btnDeleteSerial);
            this.pnlRow.Controls.Add(this.btnAddSerial);
            this.pnlRow.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlRow.Location = new System.Drawing.Point(0, 225);
            this.pnlRow.Name = "pnlRow";
            this.pnlRow.Size = new System.Drawing.Size(700, 36);
            this.pnlRow.TabIndex = 3;
            this.pnlRow.Click += new System.EventHandler(this.panel2_Click);
            this.pnlRow.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint);
            // 
            // btnCancel
            // 
            this.btnCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Image = global::BellaVan.Properties.Resources.redo1;
            this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new System.Drawing.Point(222, 0);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(148, 36);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "منصرف";
            this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnDeleteSerial
            // 
            this.btnDeleteSerial.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnDeleteSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleteSerial.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnDeleteSerial.Enabled = false;
            this.btnDeleteSerial.FlatAppearance.BorderSize = 0;
            this.btnDeleteSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteSerial.Image = global::BellaVan.Properties.Resources.delete2;
            this.btnDeleteSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteSerial.Location = new System.Drawing.Point(370, 0);
            this.btnDeleteSerial.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDeleteSerial.Name = "btnDeleteSerial";
            this.btnDeleteSerial.Size = new System.Drawing.Size(182, 36);
            this.btnDeleteSerial.TabIndex = 1;
            this.btnDeleteSerial.Text = "حذف ردیف";
            this.btnDeleteSerial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteSerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteSerial.UseVisualStyleBackColor = true;
            this.btnDeleteSerial.Click += new System.EventHandler(this.btnDeleteSerial_Click);
            // 
            // btnAddSerial
            // 
            this.btnAddSerial.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnAddSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddSerial.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAddSerial.FlatAppearance.BorderSize = 0;
            this.btnAddSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddSerial.Image = global::BellaVan.Properties.Resources.add21;
            this.btnAddSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAddSerial.Location = new System.Drawing.Point(552, 0);
            this.btnAddSerial.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnAddSerial.Name = "btnAddSerial";
            this.btnAddSerial.Size = new System.Drawing.Size(148, 36);
            this.btnAddSerial.TabIndex = 0;
            this.btnAddSerial.Tag = "save";
            this.btnAddSerial.Text = "افزودن";
            this.btnAddSerial.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAddSerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAddSerial.UseVisualStyleBackColor = true;
            this.btnAddSerial.Click += new System.EventHandler(this.btnAddSerial_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Location = new System.Drawing.Point(3, 77);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            this.splitContainer1.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.splitContainer1.Panel1Collapsed = true;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox3);
            this.splitContainer1.Panel2.Controls.Add(this.label2);
            this.splitContainer1.Panel2.Controls.Add(this.TxtRowDescription);
            this.splitContainer1.Panel2.Controls.Add(this.label1);
            this.splitContainer1.Panel2.Controls.Add(this.txtQuantity);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox5);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox6);
            this.splitContainer1.Panel2.Controls.Add(this.ucProductSelect1);
            this.splitContainer1.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.splitContainer1.Size = new System.Drawing.Size(692, 150);
            this.splitContainer1.SplitterDistance = 49;
            this.splitContainer1.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ucRepositorySelect1);
            this.groupBox1.Location = new System.Drawing.Point(0, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(689, 88);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "انتقال سریال به انبار";
            // 
            // ucRepositorySelect1
            // 
            this.ucRepositorySelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucRepositorySelect1.CausesValidation = false;
            this.ucRepositorySelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucRepositorySelect1.Location = new System.Drawing.Point(6, 30);
            this.ucRepositorySelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucRepositorySelect1.Name = "ucRepositorySelect1";
            this.ucRepositorySelect1.ProductID = ((long)(0));
            this.ucRepositorySelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucRepositorySelect1.Size = new System.Drawing.Size(677, 52);
            this.ucRepositorySelect1.TabIndex = 0;
            this.ucRepositorySelect1.Leave += new System.EventHandler(this.ucRepositorySelect1_Leave);
            this.ucRepositorySelect1.Validating += new System.ComponentModel.CancelEventHandler(this.ucRepositorySelect1_Validating);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.cmbSerialOperationType);
            this.groupBox3.Location = new System.Drawing.Point(7, 63);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(100, 81);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "سریال";
            // 
            // cmbSerialOperationType
            // 
            this.cmbSerialOperationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSerialOperationType.Enabled = false;
            this.cmbSerialOperationType.FormattingEnabled = true;
            this.cmbSerialOperationType.Items.AddRange(new object[] {
            "ندارد",
            "دارد"});
            this.cmbSerialOperationType.Location = new System.Drawing.Point(3, 44);
            this.cmbSerialOperationType.Name = "cmbSerialOperationType";
            this.cmbSerialOperationType.Size = new System.Drawing.Size(94, 28);
            this.cmbSerialOperationType.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.Location = new System.Drawing.Point(136, 14);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(59, 14);
            this.label2.TabIndex = 6;
            this.label2.Text = "شرح ردیف";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // TxtRowDescription
            // 
            this.TxtRowDescription.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.TxtRowDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.TxtRowDescription.DisableCopyAndPaste = false;
            this.TxtRowDescription.DisablePasteString = true;
            this.TxtRowDescription.Input_Languge = ((ObvaVo.Windows.Enumaration.Input_Languege)(0));
            this.TxtRowDescription.Input_Text_Type = ((ObvaVo.Windows.Enumaration.Text_Input_Type)(0));
            this.TxtRowDescription.Is_Require = false;
            this.TxtRowDescription.Location = new System.Drawing.Point(7, 34);
            this.TxtRowDescription.Name = "TxtRowDescription";
            this.TxtRowDescription.NullableText = "";
            this.TxtRowDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.TxtRowDescription.Size = new System.Drawing.Size(185, 27);
            this.TxtRowDescription.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label1.Location = new System.Drawing.Point(240, 14);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(40, 14);
            this.label1.TabIndex = 4;
            this.label1.Text = "تعداد :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtQuantity
            // 
            this.txtQuantity.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtQuantity.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtQuantity.DisableCopyAndPaste = false;
            this.txtQuantity.DisablePasteString = false;
            this.txtQuantity.Input_Languge = ((ObvaVo.Windows.Enumaration.Input_Languege)(0));
            this.txtQuantity.Input_Text_Type = ((ObvaVo.Windows.Enumaration.Text_Input_Type)(1));
            this.txtQuantity.Is_Require = false;
            this.txtQuantity.Location = new System.Drawing.Point(198, 34);
            this.txtQuantity.Name = "txtQuantity";
            this.txtQuantity.NullableText = "";
            this.txtQuantity.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtQuantity.Size = new System.Drawing.Size(82, 27);
            this.txtQuantity.TabIndex = 1;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.ucRepositoryFrom);
            this.groupBox5.Location = new System.Drawing.Point(397, 63);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(288, 83);
            this.groupBox5.TabIndex = 3;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "از انبار";
            // 
            // ucRepositoryFrom
            // 
            this.ucRepositoryFrom.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucRepositoryFrom.CausesValidation = false;
            this.ucRepositoryFrom.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucRepositoryFrom.Location = new System.Drawing.Point(6, 21);
            this.ucRepositoryFrom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ucRepositoryFrom.Name = "ucRepositoryFrom";
            this.ucRepositoryFrom.ProductID = ((long)(0));
            this.ucRepositoryFrom.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucRepositoryFrom.Size = new System.Drawing.Size(279, 53);
            this.ucRepositoryFrom.TabIndex = 0;
            this.ucRepositoryFrom.Enter += new System.EventHandler(this.ucRepositoryFrom_Enter);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.ucRepositoryTo);
            this.groupBox6.Location = new System.Drawing.Point(107, 63);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(288, 83);
            this.groupBox6.TabIndex = 4;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "به انبار";
            // 
            // ucRepositoryTo
            // 
            this.ucRepositoryTo.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucRepositoryTo.CausesValidation = false;
            this.ucRepositoryTo.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucRepositoryTo.Location = new System.Drawing.Point(6, 21);
            this.ucRepositoryTo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ucRepositoryTo.Name = "ucRepositoryTo";
            this.ucRepositoryTo.ProductID = ((long)(0));
            this.ucRepositoryTo.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucRepositoryTo.Size = new System.Drawing.Size(279, 53);
            this.ucRepositoryTo.TabIndex = 0;
            this.ucRepositoryTo.Enter += new System.EventHandler(this.ucRepositoryTo_Enter);
            // 
            // ucProductSelect1
            // 
            this.ucProductSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucProductSelect1.CausesValidation = false;
            this.ucProductSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucProductSelect1.Location = new System.Drawing.Point(282, 10);
            this.ucProductSelect1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ucProductSelect1.Name = "ucProductSelect1";
            this.ucProductSelect1.ProductCountInSerial = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.ucProductSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucProductSelect1.Size = new System.Drawing.Size(407, 53);
            this.ucProductSelect1.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.maskedTextBox1);
            this.groupBox2.Location = new System.Drawing.Point(377, 9);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(88, 63);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "تاریخ :";
            // 
            // maskedTextBox1
            // 
            this.maskedTextBox1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.maskedTextBox1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.maskedTextBox1.English_Date = new System.DateTime(((long)(0)));
            this.maskedTextBox1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.maskedTextBox1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.maskedTextBox1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.maskedTextBox1.Location = new System.Drawing.Point(4, 31);
            this.maskedTextBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.maskedTextBox1.Masked = ((ObvaVo.Windows.Forms.Mask)(1));
            this.maskedTextBox1.Name = "maskedTextBox1";
            this.maskedTextBox1.Persian_Date = null;
            this.maskedTextBox1.Size = new System.Drawing.Size(78, 23);
            this.maskedTextBox1.TabIndex = 0;
            this.maskedTextBox1.Text = "13";
            this.maskedTextBox1.YearForMask = 0;
            // 
            // grpDescription
            // 
            this.grpDescription.Controls.Add(this.txtDescription);
            this.grpDescription.Location = new System.Drawing.Point(7, 9);
            this.grpDescription.Name = "grpDescription";
            this.grpDescription.Size = new System.Drawing.Size(368, 63);
            this.grpDescription.TabIndex = 1;
            this.grpDescription.TabStop = false;
            this.grpDescription.Text = "توضیحات :";
            // 
            // txtDescription
            // 
            this.txtDescription.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtDescription.DisableCopyAndPaste = false;
            this.txtDescription.DisablePasteString = true;
            this.txtDescription.Input_Languge = ((ObvaVo.Windows.Enumaration.Input_Languege)(0));
            this.txtDescription.Input_Text_Type = ((ObvaVo.Windows.Enumaration.Text_Input_Type)(0));
            this.txtDescription.Is_Require = false;
            this.txtDescription.Location = new System.Drawing.Point(3, 28);
            this.txtDescription.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.NullableText = "";
            this.txtDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDescription.Size = new System.Drawing.Size(361, 27);
            this.txtDescription.TabIndex = 0;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.FooterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 565);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(709, 40);
            this.panelHeaderFooterBody2.TabIndex = 7;
            this.panelHeaderFooterBody2.UserControlType = ((ObvaVo.Windows.Enumaration.UserControlType)(2));
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 6;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 322F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 79F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 95F));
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
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(709, 40);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveAndPrint);
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(288, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(316, 32);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnSaveAndPrint
            // 
            this.btnSaveAndPrint.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveAndPrint.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveAndPrint.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnSaveAndPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveAndPrint.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSaveAndPrint.FlatAppearance.BorderSize = 0;
            this.btnSaveAndPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveAndPrint.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveAndPrint.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveAndPrint.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveAndPrint.Image = global::BellaVan.Properties.Resources.checks;
            this.btnSaveAndPrint.Image_On_Focuse = null;
            this.btnSaveAndPrint.Image_On_Lost_Focuse = null;
            this.btnSaveAndPrint.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnSaveAndPrint.Location = new System.Drawing.Point(3, 0);
            this.btnSaveAndPrint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveAndPrint.Name = "btnSaveAndPrint";
            this.btnSaveAndPrint.Size = new System.Drawing.Size(197, 32);
            this.btnSaveAndPrint.TabIndex = 1;
            this.btnSaveAndPrint.Text = "ذخیره و چاپ فاکتور (F4)";
            this.btnSaveAndPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveAndPrint.UseCompatibleTextRendering = true;
            this.btnSaveAndPrint.UseVisualStyleBackColor = true;
            this.btnSaveAndPrint.Click += new System.EventHandler(this.btnSaveAndPrint_Click);
            // 
            // btnSaveJaltelin
            // 
            this.btnSaveJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSaveJaltelin.FlatAppearance.BorderSize = 0;
            this.btnSaveJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Image = global::BellaVan.Properties.Resources.checks;
            this.btnSaveJaltelin.Image_On_Focuse = null;
            this.btnSaveJaltelin.Image_On_Lost_Focuse = null;
            this.btnSaveJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.Location = new System.Drawing.Point(200, 0);
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(116, 32);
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
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(209, 4);
            this.pnlbtnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(73, 32);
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
            this.btnDeleteJaltelin.Size = new System.Drawing.Size(73, 32);
            this.btnDeleteJaltelin.TabIndex = 0;
            this.btnDeleteJaltelin.Text = "حذف";
            this.btnDeleteJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteJaltelin.UseCompatibleTextRendering = true;
            this.btnDeleteJaltelin.UseVisualStyleBackColor = true;
            this.btnDeleteJaltelin.Click += new System.EventHandler(this.btnDeleteJaltelin_Click);
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnCancelJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(201, 4);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(2, 32);
            this.pnlbtnCancelJaltelin.TabIndex = 0;
            this.pnlbtnCancelJaltelin.Visible = false;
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
            this.btnCancelJaltelin.Size = new System.Drawing.Size(2, 32);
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
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(106, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(89, 32);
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(89, 32);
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
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(709, 49);
            this.panelHeaderFooterBody1.TabIndex = 6;
            this.panelHeaderFooterBody1.UserControlType = ((ObvaVo.Windows.Enumaration.UserControlType)(0));
            // 
            // txtLastDocumentNumber
            // 
            this.txtLastDocumentNumber.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtLastDocumentNumber.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtLastDocumentNumber.DisableCopyAndPaste = false;
            this.txtLastDocumentNumber.DisablePasteString = true;
            this.txtLastDocumentNumber.Enabled = false;
            this.txtLastDocumentNumber.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtLastDocumentNumber.ForeColor = System.Drawing.Color.Black;
            this.txtLastDocumentNumber.Input_Languge = ((ObvaVo.Windows.Enumaration.Input_Languege)(0));
            this.txtLastDocumentNumber.Input_Text_Type = ((ObvaVo.Windows.Enumaration.Text_Input_Type)(2));
            this.txtLastDocumentNumber.Is_Require = false;
            this.txtLastDocumentNumber.Location = new System.Drawing.Point(116, 24);
            this.txtLastDocumentNumber.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtLastDocumentNumber.Name = "txtLastDocumentNumber";
            this.txtLastDocumentNumber.NullableText = "0";
            this.txtLastDocumentNumber.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtLastDocumentNumber.Size = new System.Drawing.Size(126, 23);
            this.txtLastDocumentNumber.TabIndex = 1;
            this.txtLastDocumentNumber.Text = "0";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label8.ForeColor = System.Drawing.Color.Black;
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
            this.txtDocumentNumber.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtDocumentNumber.ForeColor = System.Drawing.Color.Black;
            this.txtDocumentNumber.Input_Languge = ((ObvaVo.Windows.Enumaration.Input_Languege)(0));
            this.txtDocumentNumber.Input_Text_Type = ((ObvaVo.Windows.Enumaration.Text_Input_Type)(2));
            this.txtDocumentNumber.Is_Require = false;
            this.txtDocumentNumber.Location = new System.Drawing.Point(3, 24);
            this.txtDocumentNumber.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtDocumentNumber.Name = "txtDocumentNumber";
            this.txtDocumentNumber.NullableText = "0";
            this.txtDocumentNumber.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDocumentNumber.Size = new System.Drawing.Size(87, 23);
            this.txtDocumentNumber.TabIndex = 0;
            this.txtDocumentNumber.Text = "0";
            this.txtDocumentNumber.Validating += new System.ComponentModel.CancelEventHandler(this.txtDocumentNumber_Validating);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label4.ForeColor = System.Drawing.Color.Black;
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
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(709, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "انتقال سریال بین انبار";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frm_Transfer_Serial_Or_Product_InRepository
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(709, 605);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.radGridView1);
            this.Controls.Add(this.grpSerialAndRepository);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Name = "frm_Transfer_Serial_Or_Product_InRepository";
            this.Text = "انتقال سریال بین انبار";
            this.Load += new System.EventHandler(this.frm_Transfer_Serial_Or_Product_InRepository_Load);
            this.Shown += new System.EventHandler(this.frm_Transfer_Serial_Or_Product_InRepository_Shown);
            this.LocationChanged += new System.EventHandler(this.frm_Transfer_Serial_Or_Product_InRepository_LocationChanged);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.grpSerialAndRepository.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pnlRow.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.grpDescription.ResumeLayout(false);
            this.grpDescription.PerformLayout();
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
        private ObvaVo.Windows.Forms.TextBox txtLastDocumentNumber;
        private ObvaVo.Windows.Forms.Label label8;
        private ObvaVo.Windows.Forms.Label label4;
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
        private ObvaVo.Windows.Forms.GroupBox grpSerialAndRepository;
        private System.Windows.Forms.Panel panel1;
        private ObvaVo.Windows.Forms.GroupBox groupBox1;
        private ucRepositorySelect ucRepositorySelect1;
        private ObvaVo.Windows.Forms.GroupBox groupBox2;
        private ObvaVo.Windows.Forms.MaskedTextBox maskedTextBox1;
        private ObvaVo.Windows.Forms.GroupBox grpDescription;
        private ObvaVo.Windows.Forms.TextBox txtDescription;
        private Telerik.WinControls.UI.RadGridView radGridView1;
        private System.Windows.Forms.Button btnAddSerial;
        public ObvaVo.Windows.Forms.TextBox txtDocumentNumber;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private ObvaVo.Windows.Forms.GroupBox groupBox4;
        private ObvaVo.Windows.Forms.RadioButton optSerial;
        private ObvaVo.Windows.Forms.RadioButton optProduct;
        private ObvaVo.Windows.Forms.GroupBox groupBox6;
        private ucRepositorySelect ucRepositoryTo;
        private ObvaVo.Windows.Forms.GroupBox groupBox5;
        private ucRepositorySelect ucRepositoryFrom;
        private ucProductSelect ucProductSelect1;
        private System.Windows.Forms.Panel pnlRow;
        private System.Windows.Forms.Button btnDeleteSerial;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.TextBox txtQuantity;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.TextBox TxtRowDescription;
        private System.Windows.Forms.Button btnCancel;
        private ObvaVo.Windows.Forms.GroupBox groupBox3;
        private ObvaVo.Windows.Forms.ComboBox cmbSerialOperationType;
        public ObvaVo.Windows.Forms.Button btnSaveAndPrint;
        protected internal ObvaVo.Windows.Forms.Label lblTitr;
    }
}
