namespace BellaVan
{
    partial class frmFactories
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
            Telerik.WinControls.UI.GridViewImageColumn gridViewImageColumn1 = new Telerik.WinControls.UI.GridViewImageColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.Data.SortDescriptor sortDescriptor1 = new Telerik.WinControls.Data.SortDescriptor();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFactories));
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.chkHidenPass = new ObvaVo.Windows.Forms.ChekBox();
            this.cmbOurEmailAssress = new ObvaVo.Windows.Forms.ComboBox();
            this.label13 = new ObvaVo.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.image_UserControl1 = new ImagePickerBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtFactoryPassword = new ObvaVo.Windows.Forms.TextBox();
            this.txtDescription = new ObvaVo.Windows.Forms.TextBox();
            this.textBox3 = new ObvaVo.Windows.Forms.TextBox();
            this.textBox2 = new ObvaVo.Windows.Forms.TextBox();
            this.txtFactoryFax = new ObvaVo.Windows.Forms.TextBox();
            this.txtFactorySms = new ObvaVo.Windows.Forms.TextBox();
            this.txtStoryCode = new ObvaVo.Windows.Forms.TextBox();
            this.txtFactoryUserName = new ObvaVo.Windows.Forms.TextBox();
            this.textBox1 = new ObvaVo.Windows.Forms.TextBox();
            this.textBox4 = new ObvaVo.Windows.Forms.TextBox();
            this.txtFactoryEmail = new ObvaVo.Windows.Forms.TextBox();
            this.txtStoryName = new ObvaVo.Windows.Forms.TextBox();
            this.txtFactoryWebSite = new ObvaVo.Windows.Forms.TextBox();
            this.label15 = new ObvaVo.Windows.Forms.Label();
            this.txtFactoryName = new ObvaVo.Windows.Forms.TextBox();
            this.label7 = new ObvaVo.Windows.Forms.Label();
            this.label11 = new ObvaVo.Windows.Forms.Label();
            this.label9 = new ObvaVo.Windows.Forms.Label();
            this.label12 = new ObvaVo.Windows.Forms.Label();
            this.label6 = new ObvaVo.Windows.Forms.Label();
            this.label14 = new ObvaVo.Windows.Forms.Label();
            this.label5 = new ObvaVo.Windows.Forms.Label();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.label8 = new ObvaVo.Windows.Forms.Label();
            this.label10 = new ObvaVo.Windows.Forms.Label();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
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
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody3.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).BeginInit();
            this.radGridView1.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.BackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.BodyBackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.Controls.Add(this.chkHidenPass);
            this.panelHeaderFooterBody3.Controls.Add(this.cmbOurEmailAssress);
            this.panelHeaderFooterBody3.Controls.Add(this.label13);
            this.panelHeaderFooterBody3.Controls.Add(this.panel1);
            this.panelHeaderFooterBody3.Controls.Add(this.txtFactoryPassword);
            this.panelHeaderFooterBody3.Controls.Add(this.txtDescription);
            this.panelHeaderFooterBody3.Controls.Add(this.textBox3);
            this.panelHeaderFooterBody3.Controls.Add(this.textBox2);
            this.panelHeaderFooterBody3.Controls.Add(this.txtFactoryFax);
            this.panelHeaderFooterBody3.Controls.Add(this.txtFactorySms);
            this.panelHeaderFooterBody3.Controls.Add(this.txtStoryCode);
            this.panelHeaderFooterBody3.Controls.Add(this.txtFactoryUserName);
            this.panelHeaderFooterBody3.Controls.Add(this.textBox1);
            this.panelHeaderFooterBody3.Controls.Add(this.textBox4);
            this.panelHeaderFooterBody3.Controls.Add(this.txtFactoryEmail);
            this.panelHeaderFooterBody3.Controls.Add(this.txtStoryName);
            this.panelHeaderFooterBody3.Controls.Add(this.txtFactoryWebSite);
            this.panelHeaderFooterBody3.Controls.Add(this.label15);
            this.panelHeaderFooterBody3.Controls.Add(this.txtFactoryName);
            this.panelHeaderFooterBody3.Controls.Add(this.label7);
            this.panelHeaderFooterBody3.Controls.Add(this.label11);
            this.panelHeaderFooterBody3.Controls.Add(this.label9);
            this.panelHeaderFooterBody3.Controls.Add(this.label12);
            this.panelHeaderFooterBody3.Controls.Add(this.label6);
            this.panelHeaderFooterBody3.Controls.Add(this.label14);
            this.panelHeaderFooterBody3.Controls.Add(this.label5);
            this.panelHeaderFooterBody3.Controls.Add(this.label4);
            this.panelHeaderFooterBody3.Controls.Add(this.label8);
            this.panelHeaderFooterBody3.Controls.Add(this.label10);
            this.panelHeaderFooterBody3.Controls.Add(this.label3);
            this.panelHeaderFooterBody3.Controls.Add(this.label2);
            this.panelHeaderFooterBody3.Controls.Add(this.label1);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 49);
            this.panelHeaderFooterBody3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(756, 448);
            this.panelHeaderFooterBody3.TabIndex = 0;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // chkHidenPass
            // 
            this.chkHidenPass.AutoSize = true;
            this.chkHidenPass.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chkHidenPass.Location = new System.Drawing.Point(320, 232);
            this.chkHidenPass.Name = "chkHidenPass";
            this.chkHidenPass.Size = new System.Drawing.Size(85, 20);
            this.chkHidenPass.TabIndex = 15;
            this.chkHidenPass.TabStop = false;
            this.chkHidenPass.Text = "نمایش رمز";
            this.chkHidenPass.UseVisualStyleBackColor = true;
            this.chkHidenPass.CheckedChanged += new System.EventHandler(this.chkHidenPass_CheckedChanged);
            // 
            // cmbOurEmailAssress
            // 
            this.cmbOurEmailAssress.FormattingEnabled = true;
            this.cmbOurEmailAssress.Location = new System.Drawing.Point(324, 289);
            this.cmbOurEmailAssress.Name = "cmbOurEmailAssress";
            this.cmbOurEmailAssress.Size = new System.Drawing.Size(207, 28);
            this.cmbOurEmailAssress.TabIndex = 7;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label13.ForeColor = System.Drawing.Color.Black;
            this.label13.Location = new System.Drawing.Point(339, 265);
            this.label13.Name = "label13";
            this.label13.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label13.Size = new System.Drawing.Size(192, 19);
            this.label13.TabIndex = 10;
            this.label13.Text = "ایمیل ما جهت ارسال به این شرکت :";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label13.UseCompatibleTextRendering = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radGridView1);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(318, 448);
            this.panel1.TabIndex = 9;
            // 
            // radGridView1
            // 
            this.radGridView1.Controls.Add(this.image_UserControl1);
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.radGridView1.Location = new System.Drawing.Point(0, 40);
            this.radGridView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowDeleteRow = false;
            this.radGridView1.MasterTemplate.AllowDragToGroup = false;
            this.radGridView1.MasterTemplate.AllowEditRow = false;
            this.radGridView1.MasterTemplate.AutoGenerateColumns = false;
            this.radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "FactoryName";
            gridViewTextBoxColumn1.HeaderText = "نام شرکت";
            gridViewTextBoxColumn1.Name = "clmFactoryName";
            gridViewTextBoxColumn1.SortOrder = Telerik.WinControls.UI.RadSortOrder.Ascending;
            gridViewTextBoxColumn1.Width = 298;
            gridViewTextBoxColumn1.WrapText = true;
            gridViewImageColumn1.FieldName = "FactoryImage";
            gridViewImageColumn1.HeaderText = "لوگو";
            gridViewImageColumn1.ImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            gridViewImageColumn1.IsVisible = false;
            gridViewImageColumn1.Name = "clmFactoryImage";
            gridViewImageColumn1.VisibleInColumnChooser = false;
            gridViewImageColumn1.Width = 96;
            gridViewTextBoxColumn2.FieldName = "FactoryID";
            gridViewTextBoxColumn2.HeaderText = "FactoryID";
            gridViewTextBoxColumn2.IsVisible = false;
            gridViewTextBoxColumn2.Name = "clmFactoryID";
            gridViewTextBoxColumn2.VisibleInColumnChooser = false;
            this.radGridView1.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewImageColumn1,
            gridViewTextBoxColumn2});
            this.radGridView1.MasterTemplate.EnableGrouping = false;
            sortDescriptor1.PropertyName = "clmFactoryName";
            this.radGridView1.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
            sortDescriptor1});
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.Size = new System.Drawing.Size(318, 408);
            this.radGridView1.TabIndex = 0;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.CellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.radGridView1_CellFormatting);
            this.radGridView1.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.radGridView1_CellDoubleClick);
            this.radGridView1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.radGridView1_PreviewKeyDown);
            // 
            // image_UserControl1
            // 
            this.image_UserControl1.ForeColor = System.Drawing.Color.Black;
            this.image_UserControl1.Image_Caption = "لوگو";
            this.image_UserControl1.Image_Caption_BackColor = System.Drawing.Color.PaleVioletRed;
            this.image_UserControl1.Location = new System.Drawing.Point(40, 80);
            this.image_UserControl1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.image_UserControl1.Name = "image_UserControl1";
            this.image_UserControl1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.image_UserControl1.Size = new System.Drawing.Size(131, 131);
            this.image_UserControl1.TabIndex = 8;
            this.image_UserControl1.Visible = false;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(318, 40);
            this.panel2.TabIndex = 1;
            // 
            // txtFactoryPassword
            // 
            this.txtFactoryPassword.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFactoryPassword.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFactoryPassword.DisableCopyAndPaste = false;
            this.txtFactoryPassword.DisablePasteString = false;
            this.txtFactoryPassword.ForeColor = System.Drawing.Color.Black;
            this.txtFactoryPassword.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtFactoryPassword.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.txtFactoryPassword.Is_Require = false;
            this.txtFactoryPassword.Location = new System.Drawing.Point(411, 227);
            this.txtFactoryPassword.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtFactoryPassword.Name = "txtFactoryPassword";
            this.txtFactoryPassword.NullableText = "";
            this.txtFactoryPassword.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtFactoryPassword.Size = new System.Drawing.Size(149, 27);
            this.txtFactoryPassword.TabIndex = 5;
            this.txtFactoryPassword.UseSystemPasswordChar = true;
            // 
            // txtDescription
            // 
            this.txtDescription.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtDescription.DisableCopyAndPaste = false;
            this.txtDescription.DisablePasteString = false;
            this.txtDescription.ForeColor = System.Drawing.Color.Black;
            this.txtDescription.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtDescription.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.txtDescription.Is_Require = false;
            this.txtDescription.Location = new System.Drawing.Point(320, 414);
            this.txtDescription.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.NullableText = "";
            this.txtDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDescription.Size = new System.Drawing.Size(422, 27);
            this.txtDescription.TabIndex = 14;
            // 
            // textBox3
            // 
            this.textBox3.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.textBox3.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.textBox3.DisableCopyAndPaste = false;
            this.textBox3.DisablePasteString = false;
            this.textBox3.ForeColor = System.Drawing.Color.Black;
            this.textBox3.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.textBox3.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.textBox3.Is_Require = false;
            this.textBox3.Location = new System.Drawing.Point(320, 505);
            this.textBox3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox3.Name = "textBox3";
            this.textBox3.NullableText = "";
            this.textBox3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBox3.Size = new System.Drawing.Size(210, 27);
            this.textBox3.TabIndex = 13;
            this.textBox3.Visible = false;
            // 
            // textBox2
            // 
            this.textBox2.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.textBox2.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.textBox2.DisableCopyAndPaste = false;
            this.textBox2.DisablePasteString = false;
            this.textBox2.ForeColor = System.Drawing.Color.Black;
            this.textBox2.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.textBox2.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.textBox2.Is_Require = false;
            this.textBox2.Location = new System.Drawing.Point(538, 429);
            this.textBox2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox2.Name = "textBox2";
            this.textBox2.NullableText = "";
            this.textBox2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBox2.Size = new System.Drawing.Size(204, 27);
            this.textBox2.TabIndex = 10;
            this.textBox2.Visible = false;
            // 
            // txtFactoryFax
            // 
            this.txtFactoryFax.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFactoryFax.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFactoryFax.DisableCopyAndPaste = false;
            this.txtFactoryFax.DisablePasteString = false;
            this.txtFactoryFax.ForeColor = System.Drawing.Color.Black;
            this.txtFactoryFax.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtFactoryFax.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.txtFactoryFax.Is_Require = false;
            this.txtFactoryFax.Location = new System.Drawing.Point(320, 358);
            this.txtFactoryFax.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtFactoryFax.Name = "txtFactoryFax";
            this.txtFactoryFax.NullableText = "";
            this.txtFactoryFax.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtFactoryFax.Size = new System.Drawing.Size(210, 27);
            this.txtFactoryFax.TabIndex = 9;
            // 
            // txtFactorySms
            // 
            this.txtFactorySms.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFactorySms.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFactorySms.DisableCopyAndPaste = false;
            this.txtFactorySms.DisablePasteString = false;
            this.txtFactorySms.ForeColor = System.Drawing.Color.Black;
            this.txtFactorySms.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtFactorySms.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.txtFactorySms.Is_Require = false;
            this.txtFactorySms.Location = new System.Drawing.Point(538, 358);
            this.txtFactorySms.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtFactorySms.Name = "txtFactorySms";
            this.txtFactorySms.NullableText = "";
            this.txtFactorySms.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtFactorySms.Size = new System.Drawing.Size(204, 27);
            this.txtFactorySms.TabIndex = 8;
            // 
            // txtStoryCode
            // 
            this.txtStoryCode.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtStoryCode.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtStoryCode.DisableCopyAndPaste = false;
            this.txtStoryCode.DisablePasteString = false;
            this.txtStoryCode.ForeColor = System.Drawing.Color.Black;
            this.txtStoryCode.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtStoryCode.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.txtStoryCode.Is_Require = false;
            this.txtStoryCode.Location = new System.Drawing.Point(320, 99);
            this.txtStoryCode.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtStoryCode.Name = "txtStoryCode";
            this.txtStoryCode.NullableText = "";
            this.txtStoryCode.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtStoryCode.Size = new System.Drawing.Size(153, 27);
            this.txtStoryCode.TabIndex = 2;
            // 
            // txtFactoryUserName
            // 
            this.txtFactoryUserName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFactoryUserName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFactoryUserName.DisableCopyAndPaste = false;
            this.txtFactoryUserName.DisablePasteString = false;
            this.txtFactoryUserName.ForeColor = System.Drawing.Color.Black;
            this.txtFactoryUserName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtFactoryUserName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.txtFactoryUserName.Is_Require = false;
            this.txtFactoryUserName.Location = new System.Drawing.Point(562, 227);
            this.txtFactoryUserName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtFactoryUserName.Name = "txtFactoryUserName";
            this.txtFactoryUserName.NullableText = "";
            this.txtFactoryUserName.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtFactoryUserName.Size = new System.Drawing.Size(179, 27);
            this.txtFactoryUserName.TabIndex = 4;
            // 
            // textBox1
            // 
            this.textBox1.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.textBox1.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.textBox1.DisableCopyAndPaste = false;
            this.textBox1.DisablePasteString = false;
            this.textBox1.ForeColor = System.Drawing.Color.Black;
            this.textBox1.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.textBox1.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.textBox1.Is_Require = false;
            this.textBox1.Location = new System.Drawing.Point(320, 429);
            this.textBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox1.Name = "textBox1";
            this.textBox1.NullableText = "";
            this.textBox1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.textBox1.Size = new System.Drawing.Size(211, 27);
            this.textBox1.TabIndex = 11;
            this.textBox1.Visible = false;
            // 
            // textBox4
            // 
            this.textBox4.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.textBox4.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.textBox4.DisableCopyAndPaste = false;
            this.textBox4.DisablePasteString = false;
            this.textBox4.ForeColor = System.Drawing.Color.Black;
            this.textBox4.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.textBox4.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.textBox4.Is_Require = false;
            this.textBox4.Location = new System.Drawing.Point(536, 505);
            this.textBox4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox4.Name = "textBox4";
            this.textBox4.NullableText = "";
            this.textBox4.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.textBox4.Size = new System.Drawing.Size(206, 27);
            this.textBox4.TabIndex = 12;
            this.textBox4.Visible = false;
            // 
            // txtFactoryEmail
            // 
            this.txtFactoryEmail.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFactoryEmail.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFactoryEmail.DisableCopyAndPaste = false;
            this.txtFactoryEmail.DisablePasteString = false;
            this.txtFactoryEmail.ForeColor = System.Drawing.Color.Black;
            this.txtFactoryEmail.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtFactoryEmail.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.txtFactoryEmail.Is_Require = false;
            this.txtFactoryEmail.Location = new System.Drawing.Point(536, 289);
            this.txtFactoryEmail.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtFactoryEmail.Name = "txtFactoryEmail";
            this.txtFactoryEmail.NullableText = "";
            this.txtFactoryEmail.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtFactoryEmail.Size = new System.Drawing.Size(207, 27);
            this.txtFactoryEmail.TabIndex = 6;
            this.txtFactoryEmail.TextChanged += new System.EventHandler(this.txtFactoryEmail_TextChanged);
            // 
            // txtStoryName
            // 
            this.txtStoryName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtStoryName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtStoryName.DisableCopyAndPaste = false;
            this.txtStoryName.DisablePasteString = false;
            this.txtStoryName.ForeColor = System.Drawing.Color.Black;
            this.txtStoryName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtStoryName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.txtStoryName.Is_Require = false;
            this.txtStoryName.Location = new System.Drawing.Point(479, 99);
            this.txtStoryName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtStoryName.Name = "txtStoryName";
            this.txtStoryName.NullableText = "";
            this.txtStoryName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtStoryName.Size = new System.Drawing.Size(267, 27);
            this.txtStoryName.TabIndex = 1;
            // 
            // txtFactoryWebSite
            // 
            this.txtFactoryWebSite.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFactoryWebSite.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFactoryWebSite.DisableCopyAndPaste = false;
            this.txtFactoryWebSite.DisablePasteString = false;
            this.txtFactoryWebSite.ForeColor = System.Drawing.Color.Black;
            this.txtFactoryWebSite.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtFactoryWebSite.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.txtFactoryWebSite.Is_Require = false;
            this.txtFactoryWebSite.Location = new System.Drawing.Point(320, 168);
            this.txtFactoryWebSite.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtFactoryWebSite.Name = "txtFactoryWebSite";
            this.txtFactoryWebSite.NullableText = "";
            this.txtFactoryWebSite.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtFactoryWebSite.Size = new System.Drawing.Size(422, 27);
            this.txtFactoryWebSite.TabIndex = 3;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.BackColor = System.Drawing.Color.Transparent;
            this.label15.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label15.ForeColor = System.Drawing.Color.Black;
            this.label15.Location = new System.Drawing.Point(597, 76);
            this.label15.Name = "label15";
            this.label15.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label15.Size = new System.Drawing.Size(145, 19);
            this.label15.TabIndex = 6;
            this.label15.Text = "نام فروشگاه ما نزد شرکت :";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label15.UseCompatibleTextRendering = true;
            // 
            // txtFactoryName
            // 
            this.txtFactoryName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFactoryName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFactoryName.DisableCopyAndPaste = false;
            this.txtFactoryName.DisablePasteString = false;
            this.txtFactoryName.ForeColor = System.Drawing.Color.Black;
            this.txtFactoryName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtFactoryName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.txtFactoryName.Is_Require = false;
            this.txtFactoryName.Location = new System.Drawing.Point(320, 40);
            this.txtFactoryName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtFactoryName.Name = "txtFactoryName";
            this.txtFactoryName.NullableText = "";
            this.txtFactoryName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtFactoryName.Size = new System.Drawing.Size(422, 27);
            this.txtFactoryName.TabIndex = 0;
            this.txtFactoryName.TextChanged += new System.EventHandler(this.txtFactoryName_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Location = new System.Drawing.Point(679, 141);
            this.label7.Name = "label7";
            this.label7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label7.Size = new System.Drawing.Size(63, 19);
            this.label7.TabIndex = 6;
            this.label7.Text = "وب سایت :";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label7.UseCompatibleTextRendering = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Location = new System.Drawing.Point(558, 404);
            this.label11.Name = "label11";
            this.label11.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label11.Size = new System.Drawing.Size(184, 19);
            this.label11.TabIndex = 5;
            this.label11.Text = "شماره پیامک خدمات پس از فروش:";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label11.UseCompatibleTextRendering = true;
            this.label11.Visible = false;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Location = new System.Drawing.Point(366, 404);
            this.label9.Name = "label9";
            this.label9.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label9.Size = new System.Drawing.Size(144, 19);
            this.label9.TabIndex = 4;
            this.label9.Text = "تلفن خدمات پس از فروش :";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label9.UseCompatibleTextRendering = true;
            this.label9.Visible = false;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label12.ForeColor = System.Drawing.Color.Black;
            this.label12.Location = new System.Drawing.Point(562, 481);
            this.label12.Name = "label12";
            this.label12.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label12.Size = new System.Drawing.Size(180, 19);
            this.label12.TabIndex = 4;
            this.label12.Text = "آدرس ایمیل خدمات پس از فروش :";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label12.UseCompatibleTextRendering = true;
            this.label12.Visible = false;
            this.label12.Click += new System.EventHandler(this.label12_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(623, 334);
            this.label6.Name = "label6";
            this.label6.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label6.Size = new System.Drawing.Size(119, 19);
            this.label6.TabIndex = 5;
            this.label6.Text = "شماره پیامک شرکت :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label6.UseCompatibleTextRendering = true;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.BackColor = System.Drawing.Color.Transparent;
            this.label14.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label14.ForeColor = System.Drawing.Color.Black;
            this.label14.Location = new System.Drawing.Point(325, 76);
            this.label14.Name = "label14";
            this.label14.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label14.Size = new System.Drawing.Size(144, 19);
            this.label14.TabIndex = 3;
            this.label14.Text = "کد فروشگاه ما نزد شرکت :";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label14.UseCompatibleTextRendering = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(631, 265);
            this.label5.Name = "label5";
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label5.Size = new System.Drawing.Size(111, 19);
            this.label5.TabIndex = 4;
            this.label5.Text = "آدرس ایمیل شرکت :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label5.UseCompatibleTextRendering = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(623, 200);
            this.label4.Name = "label4";
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(118, 19);
            this.label4.TabIndex = 3;
            this.label4.Text = "نام کاربری وب سایت :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label4.UseCompatibleTextRendering = true;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Location = new System.Drawing.Point(685, 390);
            this.label8.Name = "label8";
            this.label8.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label8.Size = new System.Drawing.Size(57, 19);
            this.label8.TabIndex = 1;
            this.label8.Text = "توضیحات :";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label8.UseCompatibleTextRendering = true;
            this.label8.Click += new System.EventHandler(this.label8_Click);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Location = new System.Drawing.Point(323, 481);
            this.label10.Name = "label10";
            this.label10.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label10.Size = new System.Drawing.Size(181, 19);
            this.label10.TabIndex = 1;
            this.label10.Text = "شماره فکس خدمات پس از فروش:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label10.UseCompatibleTextRendering = true;
            this.label10.Visible = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(451, 200);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(108, 19);
            this.label3.TabIndex = 2;
            this.label3.Text = "رمز عبور وب سایت :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.UseCompatibleTextRendering = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(398, 334);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(116, 19);
            this.label2.TabIndex = 1;
            this.label2.Text = "شماره فکس شرکت :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.UseCompatibleTextRendering = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(676, 17);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(66, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "نام شرکت :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.UseCompatibleTextRendering = true;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.FooterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 497);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(756, 70);
            this.panelHeaderFooterBody2.TabIndex = 1;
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
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(756, 70);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(467, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 62);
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
            this.btnSaveJaltelin.Size = new System.Drawing.Size(165, 62);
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
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(353, 4);
            this.pnlbtnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(108, 62);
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
            this.btnDeleteJaltelin.Size = new System.Drawing.Size(108, 62);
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
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(239, 4);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(108, 62);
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
            this.btnCancelJaltelin.Size = new System.Drawing.Size(108, 62);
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
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(125, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(108, 62);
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 62);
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
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(756, 49);
            this.panelHeaderFooterBody1.TabIndex = 0;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            this.panelHeaderFooterBody1.Paint += new System.Windows.Forms.PaintEventHandler(this.panelHeaderFooterBody1_Paint);
            // 
            // lblTitr
            // 
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(756, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "مدیریت شرکت ";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmFactories
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(756, 567);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.MaximizeBox = false;
            this.Name = "frmFactories";
            this.Tag = "save";
            this.Text = "مدیریت شرکت";
            this.Load += new System.EventHandler(this.frmFactories_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmFactories_KeyDown);
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panelHeaderFooterBody3.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.radGridView1.ResumeLayout(false);
            this.radGridView1.PerformLayout();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private ObvaVo.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.Label label6;
        private ObvaVo.Windows.Forms.Label label5;
        private ObvaVo.Windows.Forms.Label label4;
        private ObvaVo.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.TextBox txtFactoryWebSite;
        private ObvaVo.Windows.Forms.TextBox txtFactoryName;
        private ObvaVo.Windows.Forms.TextBox txtFactoryPassword;
        private ObvaVo.Windows.Forms.TextBox txtFactoryFax;
        private ObvaVo.Windows.Forms.TextBox txtFactorySms;
        private ObvaVo.Windows.Forms.TextBox txtFactoryUserName;
        private ObvaVo.Windows.Forms.TextBox txtFactoryEmail;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnDeleteJaltelin;
        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private System.Windows.Forms.Panel panel1;
        private Telerik.WinControls.UI.RadGridView radGridView1;
        private System.Windows.Forms.Panel panel2;
        private ImagePickerBox image_UserControl1;
        private ObvaVo.Windows.Forms.TextBox txtDescription;
        private ObvaVo.Windows.Forms.Label label8;
        private ObvaVo.Windows.Forms.TextBox textBox3;
        private ObvaVo.Windows.Forms.TextBox textBox2;
        private ObvaVo.Windows.Forms.TextBox textBox1;
        private ObvaVo.Windows.Forms.TextBox textBox4;
        private ObvaVo.Windows.Forms.Label label11;
        private ObvaVo.Windows.Forms.Label label9;
        private ObvaVo.Windows.Forms.Label label12;
        private ObvaVo.Windows.Forms.Label label10;
        private ObvaVo.Windows.Forms.TextBox txtStoryCode;
        private ObvaVo.Windows.Forms.TextBox txtStoryName;
        private ObvaVo.Windows.Forms.Label label15;
        private ObvaVo.Windows.Forms.Label label14;
        private ObvaVo.Windows.Forms.ComboBox cmbOurEmailAssress;
        private ObvaVo.Windows.Forms.Label label13;
        private ObvaVo.Windows.Forms.ChekBox chkHidenPass;
    }
}
