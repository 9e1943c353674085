namespace BellaVan
{
    partial class frmAnbarGardani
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
            Telerik.WinControls.UI.GridViewCheckBoxColumn gridViewCheckBoxColumn1 = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
            Telerik.WinControls.UI.GridViewCheckBoxColumn gridViewCheckBoxColumn2 = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
            Telerik.WinControls.Data.SortDescriptor sortDescriptor1 = new Telerik.WinControls.Data.SortDescriptor();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAnbarGardani));
            this.grdSerialList = new Telerik.WinControls.UI.RadGridView();
            this.cmbTypeOfProductName = new ObvaVo.Windows.Forms.ComboBox();
            this.label5 = new ObvaVo.Windows.Forms.Label();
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
            this.groupBox1 = new ObvaVo.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkHameNaMojod = new ObvaVo.Windows.Forms.ChekBox();
            this.txtDescription = new ObvaVo.Windows.Forms.TextBox();
            this.chkHameMojod = new ObvaVo.Windows.Forms.ChekBox();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.btnDeleteSerial = new System.Windows.Forms.Button();
            this.maskedTextBox1 = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.btnEditSerial = new System.Windows.Forms.Button();
            this.btnAddSerial = new System.Windows.Forms.Button();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblSubTitle = new ObvaVo.Windows.Forms.Label();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList.MasterTemplate)).BeginInit();
            this.grdSerialList.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdSerialList
            // 
            this.grdSerialList.Controls.Add(this.cmbTypeOfProductName);
            this.grdSerialList.Controls.Add(this.label5);
            this.grdSerialList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdSerialList.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grdSerialList.Location = new System.Drawing.Point(0, 169);
            this.grdSerialList.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.grdSerialList.MasterTemplate.AllowAddNewRow = false;
            this.grdSerialList.MasterTemplate.AllowDeleteRow = false;
            this.grdSerialList.MasterTemplate.AllowEditRow = false;
            this.grdSerialList.MasterTemplate.AutoGenerateColumns = false;
            this.grdSerialList.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "ProductSerial";
            gridViewTextBoxColumn1.HeaderText = "کد فنی کالا";
            gridViewTextBoxColumn1.Name = "clmProductSerial";
            gridViewTextBoxColumn1.Width = 135;
            gridViewTextBoxColumn1.WrapText = true;
            gridViewTextBoxColumn2.FieldName = "ProductName";
            gridViewTextBoxColumn2.HeaderText = "نام کالا";
            gridViewTextBoxColumn2.Name = "clmProductName";
            gridViewTextBoxColumn2.Width = 246;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "ProductID";
            gridViewTextBoxColumn3.HeaderText = "ProductID";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmProductid";
            gridViewTextBoxColumn3.VisibleInColumnChooser = false;
            gridViewTextBoxColumn4.FieldName = "SerialNumber";
            gridViewTextBoxColumn4.HeaderText = "سریال";
            gridViewTextBoxColumn4.Multiline = true;
            gridViewTextBoxColumn4.Name = "clmSerial";
            gridViewTextBoxColumn4.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            gridViewTextBoxColumn4.Width = 246;
            gridViewTextBoxColumn4.WrapText = true;
            gridViewTextBoxColumn5.FieldName = "RepositoryID";
            gridViewTextBoxColumn5.HeaderText = "RepositoryID";
            gridViewTextBoxColumn5.IsVisible = false;
            gridViewTextBoxColumn5.Name = "clmRepositoryID";
            gridViewTextBoxColumn5.VisibleInColumnChooser = false;
            gridViewTextBoxColumn5.Width = 54;
            gridViewCheckBoxColumn1.FieldName = "clmSerialExit";
            gridViewCheckBoxColumn1.HeaderText = "موجود";
            gridViewCheckBoxColumn1.Name = "clmSerialExit";
            gridViewCheckBoxColumn1.Width = 71;
            gridViewCheckBoxColumn2.FieldName = "clmSerialNotExit";
            gridViewCheckBoxColumn2.HeaderText = "نا موجود";
            gridViewCheckBoxColumn2.Name = "clmSerialNotExit";
            gridViewCheckBoxColumn2.Width = 71;
            this.grdSerialList.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewTextBoxColumn4,
            gridViewTextBoxColumn5,
            gridViewCheckBoxColumn1,
            gridViewCheckBoxColumn2});
            this.grdSerialList.MasterTemplate.EnableAlternatingRowColor = true;
            sortDescriptor1.PropertyName = "clmFactoryName";
            this.grdSerialList.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
            sortDescriptor1});
            this.grdSerialList.Name = "grdSerialList";
            this.grdSerialList.Size = new System.Drawing.Size(785, 365);
            this.grdSerialList.TabIndex = 1;
            this.grdSerialList.Text = "radGridView1";
            this.grdSerialList.CellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.grdSerialList_ViewCellFormatting);
            this.grdSerialList.ViewCellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.grdSerialList_ViewCellFormatting);
            this.grdSerialList.DefaultValuesNeeded += new Telerik.WinControls.UI.GridViewRowEventHandler(this.grdSerialList_DefaultValuesNeeded);
            this.grdSerialList.CellClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdSerialList_CellClick);
            this.grdSerialList.DataBindingComplete += new Telerik.WinControls.UI.GridViewBindingCompleteEventHandler(this.grdSerialList_DataBindingComplete);
            this.grdSerialList.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.grdSerialList_PreviewKeyDown);
            // 
            // cmbTypeOfProductName
            // 
            this.cmbTypeOfProductName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTypeOfProductName.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.cmbTypeOfProductName.FormattingEnabled = true;
            this.cmbTypeOfProductName.Items.AddRange(new object[] {
            "تایپ سریال ",
            "انتخاب سریال از دستگاه بارکد خوان",
            "انتخاب سریال از فایل ذخیره شده"});
            this.cmbTypeOfProductName.Location = new System.Drawing.Point(12, 99);
            this.cmbTypeOfProductName.Name = "cmbTypeOfProductName";
            this.cmbTypeOfProductName.Size = new System.Drawing.Size(289, 26);
            this.cmbTypeOfProductName.TabIndex = 16;
            this.cmbTypeOfProductName.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label5.Location = new System.Drawing.Point(207, 77);
            this.label5.Name = "label5";
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label5.Size = new System.Drawing.Size(97, 16);
            this.label5.TabIndex = 15;
            this.label5.Text = "نوع انتخاب کالا :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label5.Visible = false;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.FooterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 534);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(785, 46);
            this.panelHeaderFooterBody2.TabIndex = 16;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 6;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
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
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(785, 46);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(481, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 38);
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
            this.btnSaveJaltelin.Size = new System.Drawing.Size(165, 38);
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
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(367, 4);
            this.pnlbtnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(108, 38);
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
            this.btnDeleteJaltelin.Size = new System.Drawing.Size(108, 38);
            this.btnDeleteJaltelin.TabIndex = 0;
            this.btnDeleteJaltelin.Text = "حذف";
            this.btnDeleteJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteJaltelin.UseCompatibleTextRendering = true;
            this.btnDeleteJaltelin.UseVisualStyleBackColor = true;
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnCancelJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(253, 4);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(108, 38);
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
            this.btnCancelJaltelin.Size = new System.Drawing.Size(108, 38);
            this.btnCancelJaltelin.TabIndex = 0;
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(139, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(108, 38);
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 38);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 69);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(785, 100);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkHameNaMojod);
            this.panel1.Controls.Add(this.txtDescription);
            this.panel1.Controls.Add(this.chkHameMojod);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnDeleteSerial);
            this.panel1.Controls.Add(this.maskedTextBox1);
            this.panel1.Controls.Add(this.btnEditSerial);
            this.panel1.Controls.Add(this.btnAddSerial);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(9, 23);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(773, 74);
            this.panel1.TabIndex = 1;
            // 
            // chkHameNaMojod
            // 
            this.chkHameNaMojod.AutoSize = true;
            this.chkHameNaMojod.Location = new System.Drawing.Point(3, 42);
            this.chkHameNaMojod.Name = "chkHameNaMojod";
            this.chkHameNaMojod.Size = new System.Drawing.Size(94, 24);
            this.chkHameNaMojod.TabIndex = 4;
            this.chkHameNaMojod.Text = "همه نا موجود";
            this.chkHameNaMojod.UseVisualStyleBackColor = true;
            this.chkHameNaMojod.CheckedChanged += new System.EventHandler(this.chkHameNaMojod_CheckedChanged);
            // 
            // txtDescription
            // 
            this.txtDescription.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtDescription.DisableCopyAndPaste = false;
            this.txtDescription.DisablePasteString = false;
            this.txtDescription.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtDescription.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtDescription.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtDescription.Is_Require = false;
            this.txtDescription.Location = new System.Drawing.Point(325, 38);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.NullableText = "";
            this.txtDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDescription.Size = new System.Drawing.Size(323, 26);
            this.txtDescription.TabIndex = 1;
            // 
            // chkHameMojod
            // 
            this.chkHameMojod.AutoSize = true;
            this.chkHameMojod.Location = new System.Drawing.Point(103, 40);
            this.chkHameMojod.Name = "chkHameMojod";
            this.chkHameMojod.Size = new System.Drawing.Size(82, 24);
            this.chkHameMojod.TabIndex = 3;
            this.chkHameMojod.Text = "همه موجود";
            this.chkHameMojod.UseVisualStyleBackColor = true;
            this.chkHameMojod.CheckedChanged += new System.EventHandler(this.chkHameMojod_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.Location = new System.Drawing.Point(723, 16);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(43, 16);
            this.label2.TabIndex = 10;
            this.label2.Text = "تاریخ :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.Location = new System.Drawing.Point(585, 16);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(66, 16);
            this.label1.TabIndex = 10;
            this.label1.Text = "توضیحات :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnDeleteSerial
            // 
            this.btnDeleteSerial.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnDeleteSerial.Enabled = false;
            this.btnDeleteSerial.FlatAppearance.BorderSize = 0;
            this.btnDeleteSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteSerial.Image = global::BellaVan.Properties.Resources.delete2;
            this.btnDeleteSerial.Location = new System.Drawing.Point(8, 6);
            this.btnDeleteSerial.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDeleteSerial.Name = "btnDeleteSerial";
            this.btnDeleteSerial.Size = new System.Drawing.Size(29, 29);
            this.btnDeleteSerial.TabIndex = 14;
            this.btnDeleteSerial.UseVisualStyleBackColor = true;
            this.btnDeleteSerial.Visible = false;
            // 
            // maskedTextBox1
            // 
            this.maskedTextBox1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.maskedTextBox1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.maskedTextBox1.English_Date = new System.DateTime(((long)(0)));
            this.maskedTextBox1.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.maskedTextBox1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.maskedTextBox1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.maskedTextBox1.Location = new System.Drawing.Point(654, 38);
            this.maskedTextBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.maskedTextBox1.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.maskedTextBox1.Name = "maskedTextBox1";
            this.maskedTextBox1.Persian_Date = null;
            this.maskedTextBox1.Size = new System.Drawing.Size(114, 26);
            this.maskedTextBox1.TabIndex = 0;
            this.maskedTextBox1.Text = "13";
            this.maskedTextBox1.YearForMask = 0;
            // 
            // btnEditSerial
            // 
            this.btnEditSerial.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnEditSerial.Enabled = false;
            this.btnEditSerial.FlatAppearance.BorderSize = 0;
            this.btnEditSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEditSerial.Image = global::BellaVan.Properties.Resources.edit;
            this.btnEditSerial.Location = new System.Drawing.Point(52, 6);
            this.btnEditSerial.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnEditSerial.Name = "btnEditSerial";
            this.btnEditSerial.Size = new System.Drawing.Size(29, 29);
            this.btnEditSerial.TabIndex = 13;
            this.btnEditSerial.UseVisualStyleBackColor = true;
            this.btnEditSerial.Visible = false;
            // 
            // btnAddSerial
            // 
            this.btnAddSerial.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.btnAddSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAddSerial.FlatAppearance.BorderSize = 0;
            this.btnAddSerial.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddSerial.Image = global::BellaVan.Properties.Resources.add21;
            this.btnAddSerial.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAddSerial.Location = new System.Drawing.Point(198, 36);
            this.btnAddSerial.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnAddSerial.Name = "btnAddSerial";
            this.btnAddSerial.Size = new System.Drawing.Size(121, 29);
            this.btnAddSerial.TabIndex = 2;
            this.btnAddSerial.Text = "افزودن سریال";
            this.btnAddSerial.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAddSerial.UseVisualStyleBackColor = true;
            this.btnAddSerial.Click += new System.EventHandler(this.btnAddSerial_Click);
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.lblSubTitle);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(785, 69);
            this.panelHeaderFooterBody1.TabIndex = 14;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblSubTitle.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblSubTitle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSubTitle.ForeColor = System.Drawing.Color.Navy;
            this.lblSubTitle.Location = new System.Drawing.Point(0, 35);
            this.lblSubTitle.Name = "lblSubTitle";
            this.lblSubTitle.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblSubTitle.Size = new System.Drawing.Size(785, 34);
            this.lblSubTitle.TabIndex = 1;
            this.lblSubTitle.Text = "تاریخ انبار گردانی و در صورت تمایل توضیحات مربوط به آنرا وارد کرده و جهت ثبت سریال برروی علامت + کلیک کنید";
            this.lblSubTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(785, 35);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "انبار گردانی";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmAnbarGardani
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(785, 580);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.grdSerialList);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Name = "frmAnbarGardani";
            this.Text = "انبارگردانی";
            this.Load += new System.EventHandler(this.frmAnbarGardani_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmAnbarGardani_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList)).EndInit();
            this.grdSerialList.ResumeLayout(false);
            this.grdSerialList.PerformLayout();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        public ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.GroupBox groupBox1;
        private ObvaVo.Windows.Forms.MaskedTextBox maskedTextBox1;
        private ObvaVo.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnDeleteSerial;
        private System.Windows.Forms.Button btnEditSerial;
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
        public Telerik.WinControls.UI.RadGridView grdSerialList;
        public ObvaVo.Windows.Forms.Label lblSubTitle;
        private ObvaVo.Windows.Forms.TextBox txtDescription;
        private ObvaVo.Windows.Forms.Label label1;
        public System.Windows.Forms.Button btnAddSerial;
        private System.Windows.Forms.Panel panel1;
        public ObvaVo.Windows.Forms.ComboBox cmbTypeOfProductName;
        private ObvaVo.Windows.Forms.Label label5;
        public ObvaVo.Windows.Forms.ChekBox chkHameNaMojod;
        public ObvaVo.Windows.Forms.ChekBox chkHameMojod;
    }
}
