namespace BellaVan
{
    partial class frmBox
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
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn1 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn2 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBox));
            this.grdBox = new Telerik.WinControls.UI.RadGridView();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnDelete = new ObvaVo.Windows.Forms.Button(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.grpBoxProperty = new ObvaVo.Windows.Forms.GroupBox();
            this.ucBoxCod1 = new BellaVan.ucBoxCod();
            this.txtNationalCount = new ObvaVo.Windows.Forms.TextBox();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.grpDeliveryTo = new ObvaVo.Windows.Forms.GroupBox();
            this.cmbStore = new ObvaVo.Windows.Forms.ComboBox();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grdBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdBox.MasterTemplate)).BeginInit();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.panel1.SuspendLayout();
            this.grpBoxProperty.SuspendLayout();
            this.grpDeliveryTo.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdBox
            // 
            this.grdBox.AutoSizeRows = true;
            this.grdBox.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditProgrammatically;
            this.grdBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdBox.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grdBox.Location = new System.Drawing.Point(0, 167);
            this.grdBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            // 
            // 
            // 
            this.grdBox.MasterTemplate.AllowAddNewRow = false;
            this.grdBox.MasterTemplate.AllowDeleteRow = false;
            this.grdBox.MasterTemplate.AllowDragToGroup = false;
            this.grdBox.MasterTemplate.AllowEditRow = false;
            this.grdBox.MasterTemplate.AutoGenerateColumns = false;
            this.grdBox.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "BoxID";
            gridViewTextBoxColumn1.HeaderText = "BoxID";
            gridViewTextBoxColumn1.IsVisible = false;
            gridViewTextBoxColumn1.Name = "clmBoxID";
            gridViewTextBoxColumn1.Width = 52;
            gridViewTextBoxColumn2.FieldName = "Storename";
            gridViewTextBoxColumn2.HeaderText = "تحویل به دفتر";
            gridViewTextBoxColumn2.Name = "clmStoreName";
            gridViewTextBoxColumn2.Width = 149;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "BoxCod";
            gridViewTextBoxColumn3.HeaderText = "کد بسته";
            gridViewTextBoxColumn3.Name = "clmBoxCod";
            gridViewTextBoxColumn3.Width = 250;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewTextBoxColumn4.FieldName = "Count";
            gridViewTextBoxColumn4.HeaderText = "تعداد";
            gridViewTextBoxColumn4.Name = "clmCount";
            gridViewTextBoxColumn4.Width = 51;
            gridViewTextBoxColumn4.WrapText = true;
            gridViewDateTimeColumn1.FieldName = "DateOfCreate";
            gridViewDateTimeColumn1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn1.FormatString = "{0:d}";
            gridViewDateTimeColumn1.HeaderText = "تاریخ ایجاد";
            gridViewDateTimeColumn1.Name = "clmCreateDate";
            gridViewDateTimeColumn1.Width = 110;
            gridViewDateTimeColumn1.WrapText = true;
            gridViewDateTimeColumn2.FieldName = "DateOfDelivery";
            gridViewDateTimeColumn2.FormatString = "{0:d}";
            gridViewDateTimeColumn2.HeaderText = "تاریخ تحویل";
            gridViewDateTimeColumn2.Name = "clmDeliveryDate";
            gridViewDateTimeColumn2.Width = 111;
            gridViewDateTimeColumn2.WrapText = true;
            this.grdBox.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewTextBoxColumn4,
            gridViewDateTimeColumn1,
            gridViewDateTimeColumn2});
            this.grdBox.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdBox.Name = "grdBox";
            this.grdBox.ShowGroupPanel = false;
            this.grdBox.Size = new System.Drawing.Size(687, 357);
            this.grdBox.TabIndex = 0;
            this.grdBox.Text = "radGridView1";
            this.grdBox.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdBox_CellDoubleClick);
            this.grdBox.Click += new System.EventHandler(this.grdBox_Click);
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.FooterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 524);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(687, 49);
            this.panelHeaderFooterBody2.TabIndex = 17;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 6;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 121F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 107F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.Controls.Add(this.btnCancelJaltelin, 3, 0);
            this.tblLayoutJaltelin.Controls.Add(this.btnExitJaltelin, 4, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.btnDelete, 2, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(687, 49);
            this.tblLayoutJaltelin.TabIndex = 0;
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
            this.btnCancelJaltelin.Location = new System.Drawing.Point(204, 4);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(101, 41);
            this.btnCancelJaltelin.TabIndex = 1;
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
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
            this.btnExitJaltelin.Location = new System.Drawing.Point(90, 4);
            this.btnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 41);
            this.btnExitJaltelin.TabIndex = 2;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(432, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 41);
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
            this.btnSaveJaltelin.Size = new System.Drawing.Size(165, 41);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "ذخیره  (F2)\r\n";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDelete.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDelete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDelete.Enabled = false;
            this.btnDelete.FlatAppearance.BorderSize = 0;
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDelete.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnDelete.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDelete.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDelete.Image = global::BellaVan.Properties.Resources.delete2;
            this.btnDelete.Image_On_Focuse = null;
            this.btnDelete.Image_On_Lost_Focuse = null;
            this.btnDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDelete.Location = new System.Drawing.Point(311, 4);
            this.btnDelete.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(115, 41);
            this.btnDelete.TabIndex = 0;
            this.btnDelete.Text = "حذف دسته";
            this.btnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDelete.UseCompatibleTextRendering = true;
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.grpBoxProperty);
            this.panel1.Controls.Add(this.grpDeliveryTo);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 49);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(687, 118);
            this.panel1.TabIndex = 15;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // grpBoxProperty
            // 
            this.grpBoxProperty.Controls.Add(this.ucBoxCod1);
            this.grpBoxProperty.Controls.Add(this.txtNationalCount);
            this.grpBoxProperty.Controls.Add(this.label2);
            this.grpBoxProperty.Controls.Add(this.label1);
            this.grpBoxProperty.Location = new System.Drawing.Point(285, 7);
            this.grpBoxProperty.Name = "grpBoxProperty";
            this.grpBoxProperty.Size = new System.Drawing.Size(402, 101);
            this.grpBoxProperty.TabIndex = 0;
            this.grpBoxProperty.TabStop = false;
            this.grpBoxProperty.Text = "مشخصات بسته :";
            this.grpBoxProperty.Enter += new System.EventHandler(this.grpBoxProperty_Enter);
            // 
            // ucBoxCod1
            // 
            this.ucBoxCod1.BackColor = System.Drawing.Color.White;
            this.ucBoxCod1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ucBoxCod1.eID_Prop = "eID--CP-";
            this.ucBoxCod1.Location = new System.Drawing.Point(7, 54);
            this.ucBoxCod1.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.ucBoxCod1.Name = "ucBoxCod1";
            this.ucBoxCod1.Size = new System.Drawing.Size(329, 35);
            this.ucBoxCod1.TabIndex = 0;
            this.ucBoxCod1.Load += new System.EventHandler(this.ucBoxCod1_Load);
            this.ucBoxCod1.Validating += new System.ComponentModel.CancelEventHandler(this.ucBoxCod1_Validating);
            // 
            // txtNationalCount
            // 
            this.txtNationalCount.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtNationalCount.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtNationalCount.DisableCopyAndPaste = false;
            this.txtNationalCount.DisablePasteString = true;
            this.txtNationalCount.Font = new System.Drawing.Font("Segoe UI", 15.75F);
            this.txtNationalCount.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtNationalCount.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
            this.txtNationalCount.Is_Require = false;
            this.txtNationalCount.Location = new System.Drawing.Point(339, 54);
            this.txtNationalCount.MaxLength = 3;
            this.txtNationalCount.Name = "txtNationalCount";
            this.txtNationalCount.NullableText = "0";
            this.txtNationalCount.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtNationalCount.Size = new System.Drawing.Size(48, 35);
            this.txtNationalCount.TabIndex = 1;
            this.txtNationalCount.Text = "0";
            this.txtNationalCount.TextChanged += new System.EventHandler(this.txtNationalCount_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.Location = new System.Drawing.Point(347, 30);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(43, 16);
            this.label2.TabIndex = 17;
            this.label2.Text = "تعداد :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label2.Click += new System.EventHandler(this.label2_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.Location = new System.Drawing.Point(268, 32);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(65, 16);
            this.label1.TabIndex = 16;
            this.label1.Text = "کد دسته :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // grpDeliveryTo
            // 
            this.grpDeliveryTo.Controls.Add(this.cmbStore);
            this.grpDeliveryTo.Location = new System.Drawing.Point(0, 7);
            this.grpDeliveryTo.Name = "grpDeliveryTo";
            this.grpDeliveryTo.Size = new System.Drawing.Size(281, 101);
            this.grpDeliveryTo.TabIndex = 1;
            this.grpDeliveryTo.TabStop = false;
            this.grpDeliveryTo.Text = "تحویل به دفتر :";
            // 
            // cmbStore
            // 
            this.cmbStore.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStore.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.cmbStore.FormattingEnabled = true;
            this.cmbStore.Location = new System.Drawing.Point(8, 54);
            this.cmbStore.Name = "cmbStore";
            this.cmbStore.Size = new System.Drawing.Size(267, 38);
            this.cmbStore.TabIndex = 0;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.label4);
            this.panelHeaderFooterBody1.Controls.Add(this.label3);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(687, 49);
            this.panelHeaderFooterBody1.TabIndex = 9;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label4.ForeColor = System.Drawing.Color.Maroon;
            this.label4.Location = new System.Drawing.Point(3, 9);
            this.label4.Name = "label4";
            this.label4.Opacity = 0;
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(258, 14);
            this.label4.TabIndex = 2;
            this.label4.Text = "جهت اصلاح بر روی ردیف مورد نظر دوبار کلیک کنید.";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label3.ForeColor = System.Drawing.Color.Maroon;
            this.label3.Location = new System.Drawing.Point(1, 32);
            this.label3.Name = "label3";
            this.label3.Opacity = 0;
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(546, 14);
            this.label3.TabIndex = 1;
            this.label3.Text = "در هنگام خروج ، با یکبار کلیک بر روی دسته مورد نظر موجود در لیست زیر  دیگر نیازی به تایپ کد دسته نیست";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this.lblTitr.Size = new System.Drawing.Size(687, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "مدیریت دسته";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            this.lblTitr.Click += new System.EventHandler(this.lblTitr_Click);
            // 
            // frmBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(687, 573);
            this.Controls.Add(this.grdBox);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Name = "frmBox";
            this.Text = "مدیریت دسته";
            this.Load += new System.EventHandler(this.frmBox_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmBox_KeyPress);
            ((System.ComponentModel.ISupportInitialize)(this.grdBox.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdBox)).EndInit();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.grpBoxProperty.ResumeLayout(false);
            this.grpBoxProperty.PerformLayout();
            this.grpDeliveryTo.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody1.PerformLayout();
            this.ResumeLayout(false);

        }

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.GroupBox grpBoxProperty;
        private ObvaVo.Windows.Forms.TextBox txtNationalCount;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.GroupBox grpDeliveryTo;
        private ObvaVo.Windows.Forms.ComboBox cmbStore;
        internal ObvaVo.Windows.Forms.Label lblTitr;
        private System.Windows.Forms.Panel panel1;
        public Telerik.WinControls.UI.RadGridView grdBox;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnDelete;
        private ObvaVo.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.Label label4;
        private ucBoxCod ucBoxCod1;
    }
}
