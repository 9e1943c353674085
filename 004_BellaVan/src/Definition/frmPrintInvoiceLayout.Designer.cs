namespace BellaVan.Definition
{
    partial class frmPrintInvoiceLayout
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            Telerik.WinControls.UI.GridViewImageColumn gridViewImageColumn1 = new Telerik.WinControls.UI.GridViewImageColumn();
            Telerik.WinControls.UI.GridViewImageColumn gridViewImageColumn2 = new Telerik.WinControls.UI.GridViewImageColumn();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPrintInvoiceLayout));
            this.grdPreInvoiceList = new Telerik.WinControls.UI.RadGridView();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.btnDeleteJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panel6 = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.panelHeaderFooterBody4 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.txtRowIndex = new ObvaVo.Windows.Forms.TextBox();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.txtFileNameIndex = new ObvaVo.Windows.Forms.TextBox();
            this.label6 = new ObvaVo.Windows.Forms.Label();
            this.txtPrintLabel = new ObvaVo.Windows.Forms.TextBox();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grdPreInvoiceList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPreInvoiceList.MasterTemplate)).BeginInit();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panelHeaderFooterBody3.SuspendLayout();
            this.panelHeaderFooterBody4.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdPreInvoiceList
            // 
            this.grdPreInvoiceList.AutoSizeRows = true;
            this.grdPreInvoiceList.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditProgrammatically;
            this.grdPreInvoiceList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdPreInvoiceList.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grdPreInvoiceList.Location = new System.Drawing.Point(0, 65);
            this.grdPreInvoiceList.MasterTemplate.AllowAddNewRow = false;
            this.grdPreInvoiceList.MasterTemplate.AllowDeleteRow = false;
            this.grdPreInvoiceList.MasterTemplate.AllowEditRow = false;
            this.grdPreInvoiceList.MasterTemplate.AutoGenerateColumns = false;
            this.grdPreInvoiceList.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.HeaderText = "شماره ردیف";
            gridViewTextBoxColumn1.Name = "clmRowIndex";
            gridViewTextBoxColumn1.Width = 61;
            gridViewTextBoxColumn1.WrapText = true;
            gridViewTextBoxColumn2.FieldName = "PrintLable";
            gridViewTextBoxColumn2.HeaderText = "نام طرح";
            gridViewTextBoxColumn2.Name = "clmPrintLable";
            gridViewTextBoxColumn2.Width = 418;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "File_Index";
            gridViewTextBoxColumn3.HeaderText = "شماره طرح";
            gridViewTextBoxColumn3.Name = "clmFile_Index";
            gridViewTextBoxColumn3.Width = 53;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewTextBoxColumn4.FieldName = "PrintID";
            gridViewTextBoxColumn4.HeaderText = "PrintID";
            gridViewTextBoxColumn4.IsVisible = false;
            gridViewTextBoxColumn4.Name = "clmPrintID";
            gridViewTextBoxColumn4.Width = 94;
            gridViewTextBoxColumn4.WrapText = true;
            gridViewImageColumn1.HeaderText = "حرکت به بالا";
            gridViewImageColumn1.ImageLayout = System.Windows.Forms.ImageLayout.Center;
            gridViewImageColumn1.Name = "clmchangeUp";
            gridViewImageColumn1.Width = 55;
            gridViewImageColumn1.WrapText = true;
            gridViewImageColumn2.HeaderText = "حرکت به پایین";
            gridViewImageColumn2.ImageLayout = System.Windows.Forms.ImageLayout.Center;
            gridViewImageColumn2.Name = "clmChangeDown";
            gridViewImageColumn2.Width = 63;
            gridViewImageColumn2.WrapText = true;
            this.grdPreInvoiceList.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewTextBoxColumn4,
            gridViewImageColumn1,
            gridViewImageColumn2});
            this.grdPreInvoiceList.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdPreInvoiceList.Name = "grdPreInvoiceList";
            this.grdPreInvoiceList.Size = new System.Drawing.Size(666, 356);
            this.grdPreInvoiceList.TabIndex = 19;
            this.grdPreInvoiceList.Text = "radGridView1";
            this.grdPreInvoiceList.CellClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdPreInvoiceList_CellClick);
            this.grdPreInvoiceList.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdPreInvoiceList_CellDoubleClick);
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.Controls.Add(this.label1);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(666, 43);
            this.panelHeaderFooterBody1.TabIndex = 17;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("2  Titr", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(666, 38);
            this.label1.TabIndex = 0;
            this.label1.Text = "مدیریت طرح های چاپ فاکتور";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.UseCompatibleTextRendering = true;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 464);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(666, 56);
            this.panelHeaderFooterBody2.TabIndex = 18;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 6;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 180F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 89F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 3, 0);
            this.tblLayoutJaltelin.Controls.Add(this.panel6, 4, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 5);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(666, 51);
            this.tblLayoutJaltelin.TabIndex = 5;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(455, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(116, 43);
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
            this.btnSaveJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveJaltelin.Image")));
            this.btnSaveJaltelin.Image_On_Focuse = null;
            this.btnSaveJaltelin.Image_On_Lost_Focuse = null;
            this.btnSaveJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(116, 43);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "ذخیره  (F2)\r\n";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnDeleteJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(275, 4);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(174, 43);
            this.pnlbtnCancelJaltelin.TabIndex = 0;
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
            this.btnDeleteJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteJaltelin.Image")));
            this.btnDeleteJaltelin.Image_On_Focuse = null;
            this.btnDeleteJaltelin.Image_On_Lost_Focuse = null;
            this.btnDeleteJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDeleteJaltelin.Name = "btnDeleteJaltelin";
            this.btnDeleteJaltelin.Size = new System.Drawing.Size(174, 43);
            this.btnDeleteJaltelin.TabIndex = 0;
            this.btnDeleteJaltelin.Text = "حذف طرح چاپ فاکتور";
            this.btnDeleteJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteJaltelin.UseCompatibleTextRendering = true;
            this.btnDeleteJaltelin.UseVisualStyleBackColor = true;
            this.btnDeleteJaltelin.Click += new System.EventHandler(this.btnDeleteJaltelin_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnCancelJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(186, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(83, 43);
            this.pnlbtnExitJaltelin.TabIndex = 0;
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
            this.btnCancelJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnCancelJaltelin.Image")));
            this.btnCancelJaltelin.Image_On_Focuse = null;
            this.btnCancelJaltelin.Image_On_Lost_Focuse = null;
            this.btnCancelJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(83, 43);
            this.btnCancelJaltelin.TabIndex = 0;
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.btnExitJaltelin);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel6.Location = new System.Drawing.Point(96, 4);
            this.panel6.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(84, 43);
            this.panel6.TabIndex = 5;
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(84, 43);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.Controls.Add(this.grdPreInvoiceList);
            this.panelHeaderFooterBody3.Controls.Add(this.panelHeaderFooterBody4);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 43);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(666, 421);
            this.panelHeaderFooterBody3.TabIndex = 20;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // panelHeaderFooterBody4
            // 
            this.panelHeaderFooterBody4.Controls.Add(this.txtRowIndex);
            this.panelHeaderFooterBody4.Controls.Add(this.label3);
            this.panelHeaderFooterBody4.Controls.Add(this.txtFileNameIndex);
            this.panelHeaderFooterBody4.Controls.Add(this.label6);
            this.panelHeaderFooterBody4.Controls.Add(this.txtPrintLabel);
            this.panelHeaderFooterBody4.Controls.Add(this.label2);
            this.panelHeaderFooterBody4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody4.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody4.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody4.Name = "panelHeaderFooterBody4";
            this.panelHeaderFooterBody4.Size = new System.Drawing.Size(666, 65);
            this.panelHeaderFooterBody4.TabIndex = 21;
            this.panelHeaderFooterBody4.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // txtRowIndex
            // 
            this.txtRowIndex.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtRowIndex.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtRowIndex.DisableCopyAndPaste = false;
            this.txtRowIndex.DisablePasteString = true;
            this.txtRowIndex.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtRowIndex.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.None;
            this.txtRowIndex.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
            this.txtRowIndex.Is_Require = false;
            this.txtRowIndex.Location = new System.Drawing.Point(12, 36);
            this.txtRowIndex.Name = "txtRowIndex";
            this.txtRowIndex.NullableText = "0";
            this.txtRowIndex.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtRowIndex.Size = new System.Drawing.Size(146, 23);
            this.txtRowIndex.TabIndex = 24;
            this.txtRowIndex.Text = "0";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label3.Location = new System.Drawing.Point(12, 11);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(149, 18);
            this.label3.TabIndex = 25;
            this.label3.Text = "شماره ردیف در لیست:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtFileNameIndex
            // 
            this.txtFileNameIndex.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFileNameIndex.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFileNameIndex.DisableCopyAndPaste = false;
            this.txtFileNameIndex.DisablePasteString = true;
            this.txtFileNameIndex.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtFileNameIndex.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.None;
            this.txtFileNameIndex.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
            this.txtFileNameIndex.Is_Require = false;
            this.txtFileNameIndex.Location = new System.Drawing.Point(164, 36);
            this.txtFileNameIndex.Name = "txtFileNameIndex";
            this.txtFileNameIndex.NullableText = "0";
            this.txtFileNameIndex.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtFileNameIndex.Size = new System.Drawing.Size(85, 23);
            this.txtFileNameIndex.TabIndex = 22;
            this.txtFileNameIndex.Text = "0";
            this.txtFileNameIndex.Validating += new System.ComponentModel.CancelEventHandler(this.txtFileNameIndex_Validating);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label6.Location = new System.Drawing.Point(164, 11);
            this.label6.Name = "label6";
            this.label6.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label6.Size = new System.Drawing.Size(88, 18);
            this.label6.TabIndex = 23;
            this.label6.Text = "شماره طرح :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPrintLabel
            // 
            this.txtPrintLabel.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtPrintLabel.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtPrintLabel.DisableCopyAndPaste = false;
            this.txtPrintLabel.DisablePasteString = false;
            this.txtPrintLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtPrintLabel.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.None;
            this.txtPrintLabel.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtPrintLabel.Is_Require = false;
            this.txtPrintLabel.Location = new System.Drawing.Point(255, 36);
            this.txtPrintLabel.Name = "txtPrintLabel";
            this.txtPrintLabel.NullableText = "";
            this.txtPrintLabel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtPrintLabel.Size = new System.Drawing.Size(399, 23);
            this.txtPrintLabel.TabIndex = 20;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.Location = new System.Drawing.Point(474, 11);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(183, 18);
            this.label2.TabIndex = 21;
            this.label2.Text = "توضیحات جهت انتخاب طرح :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmPrintInvoiceLayout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(666, 520);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Dialog;
            this.Name = "frmPrintInvoiceLayout";
            this.Text = "مدیریت طرح های چاپ فاکتور";
            this.Load += new System.EventHandler(this.frmPrintInvoiceLayout_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmPrintInvoiceLayout_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grdPreInvoiceList.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPreInvoiceList)).EndInit();
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panelHeaderFooterBody4.ResumeLayout(false);
            this.panelHeaderFooterBody4.PerformLayout();
            this.ResumeLayout(false);
        }

        public Telerik.WinControls.UI.RadGridView grdPreInvoiceList;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody4;
        private ObvaVo.Windows.Forms.TextBox txtRowIndex;
        private ObvaVo.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.TextBox txtFileNameIndex;
        private ObvaVo.Windows.Forms.Label label6;
        private ObvaVo.Windows.Forms.TextBox txtPrintLabel;
        private ObvaVo.Windows.Forms.Label label2;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnDeleteJaltelin;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private System.Windows.Forms.Panel panel6;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
    }
}
