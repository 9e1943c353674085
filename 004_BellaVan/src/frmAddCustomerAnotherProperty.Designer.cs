namespace BellaVan
{
    partial class frmAddCustomerAnotherProperty
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAddCustomerAnotherProperty));
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.btnCustomer = new System.Windows.Forms.Button();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.txtAddress = new ObvaVo.Windows.Forms.TextBox();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.txtCustomerCodes = new ObvaVo.Windows.Forms.TextBox();
            this.label14 = new ObvaVo.Windows.Forms.Label();
            this.txtPostalCod = new ObvaVo.Windows.Forms.TextBox();
            this.lblCustomerName = new ObvaVo.Windows.Forms.Label();
            this.txtName = new ObvaVo.Windows.Forms.TextBox();
            this.label6 = new ObvaVo.Windows.Forms.Label();
            this.txtTel = new ObvaVo.Windows.Forms.TextBox();
            this.txtNationalCod = new ObvaVo.Windows.Forms.TextBox();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.label17 = new ObvaVo.Windows.Forms.Label();
            this.label8 = new ObvaVo.Windows.Forms.Label();
            this.txtMob = new ObvaVo.Windows.Forms.TextBox();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.panelHeaderFooterBody3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.btnCustomer);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(439, 69);
            this.panelHeaderFooterBody1.TabIndex = 1;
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
            this.btnCustomer.Location = new System.Drawing.Point(-66, 0);
            this.btnCustomer.Margin = new System.Windows.Forms.Padding(4);
            this.btnCustomer.Name = "btnCustomer";
            this.btnCustomer.Size = new System.Drawing.Size(282, 69);
            this.btnCustomer.TabIndex = 30;
            this.btnCustomer.TabStop = false;
            this.btnCustomer.Text = "مدیریت حساب ها واشخاص";
            this.btnCustomer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCustomer.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCustomer.UseVisualStyleBackColor = true;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblTitr.Font = new System.Drawing.Font("2  Titr", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(216, 0);
            this.lblTitr.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(223, 69);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "مشخصات مشتری";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 357);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(439, 40);
            this.panelHeaderFooterBody2.TabIndex = 2;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 2, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(439, 40);
            this.tblLayoutJaltelin.TabIndex = 1;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(194, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 32);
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
            this.btnSaveJaltelin.Size = new System.Drawing.Size(165, 32);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "تایید  (F2)\r\n";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(80, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(108, 32);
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 32);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.Controls.Add(this.txtAddress);
            this.panelHeaderFooterBody3.Controls.Add(this.label3);
            this.panelHeaderFooterBody3.Controls.Add(this.txtCustomerCodes);
            this.panelHeaderFooterBody3.Controls.Add(this.label14);
            this.panelHeaderFooterBody3.Controls.Add(this.txtPostalCod);
            this.panelHeaderFooterBody3.Controls.Add(this.lblCustomerName);
            this.panelHeaderFooterBody3.Controls.Add(this.txtName);
            this.panelHeaderFooterBody3.Controls.Add(this.label6);
            this.panelHeaderFooterBody3.Controls.Add(this.txtTel);
            this.panelHeaderFooterBody3.Controls.Add(this.txtNationalCod);
            this.panelHeaderFooterBody3.Controls.Add(this.label2);
            this.panelHeaderFooterBody3.Controls.Add(this.label17);
            this.panelHeaderFooterBody3.Controls.Add(this.label8);
            this.panelHeaderFooterBody3.Controls.Add(this.txtMob);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 69);
            this.panelHeaderFooterBody3.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(439, 288);
            this.panelHeaderFooterBody3.TabIndex = 3;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // txtAddress
            // 
            this.txtAddress.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtAddress.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtAddress.DisableCopyAndPaste = false;
            this.txtAddress.DisablePasteString = false;
            this.txtAddress.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtAddress.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtAddress.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtAddress.Is_Require = false;
            this.txtAddress.Location = new System.Drawing.Point(7, 209);
            this.txtAddress.MaxLength = 500;
            this.txtAddress.Multiline = true;
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.NullableText = "";
            this.txtAddress.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtAddress.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtAddress.Size = new System.Drawing.Size(420, 59);
            this.txtAddress.TabIndex = 23;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label3.Location = new System.Drawing.Point(382, 184);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(47, 16);
            this.label3.TabIndex = 24;
            this.label3.Text = "آدرس :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtCustomerCodes
            // 
            this.txtCustomerCodes.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtCustomerCodes.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtCustomerCodes.DisableCopyAndPaste = false;
            this.txtCustomerCodes.DisablePasteString = true;
            this.txtCustomerCodes.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtCustomerCodes.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtCustomerCodes.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.PositivNegativeNumber;
            this.txtCustomerCodes.Is_Require = false;
            this.txtCustomerCodes.Location = new System.Drawing.Point(16, 153);
            this.txtCustomerCodes.Name = "txtCustomerCodes";
            this.txtCustomerCodes.NullableText = "0";
            this.txtCustomerCodes.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtCustomerCodes.Size = new System.Drawing.Size(104, 23);
            this.txtCustomerCodes.TabIndex = 4;
            this.txtCustomerCodes.Text = "0";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label14.Location = new System.Drawing.Point(45, 132);
            this.label14.Name = "label14";
            this.label14.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label14.Size = new System.Drawing.Size(78, 16);
            this.label14.TabIndex = 22;
            this.label14.Text = "کد اقتصادی :";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtPostalCod
            // 
            this.txtPostalCod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtPostalCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtPostalCod.DisableCopyAndPaste = false;
            this.txtPostalCod.DisablePasteString = true;
            this.txtPostalCod.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtPostalCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtPostalCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.PositivNegativeNumber;
            this.txtPostalCod.Is_Require = false;
            this.txtPostalCod.Location = new System.Drawing.Point(127, 153);
            this.txtPostalCod.Name = "txtPostalCod";
            this.txtPostalCod.NullableText = "0";
            this.txtPostalCod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtPostalCod.Size = new System.Drawing.Size(114, 23);
            this.txtPostalCod.TabIndex = 3;
            this.txtPostalCod.Text = "0";
            // 
            // lblCustomerName
            // 
            this.lblCustomerName.AutoSize = true;
            this.lblCustomerName.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblCustomerName.Location = new System.Drawing.Point(319, 74);
            this.lblCustomerName.Name = "lblCustomerName";
            this.lblCustomerName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblCustomerName.Size = new System.Drawing.Size(108, 16);
            this.lblCustomerName.TabIndex = 15;
            this.lblCustomerName.Text = "نام نام خانوادگی :";
            this.lblCustomerName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtName
            // 
            this.txtName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtName.DisableCopyAndPaste = false;
            this.txtName.DisablePasteString = false;
            this.txtName.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtName.Is_Require = false;
            this.txtName.Location = new System.Drawing.Point(176, 98);
            this.txtName.Name = "txtName";
            this.txtName.NullableText = "";
            this.txtName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtName.Size = new System.Drawing.Size(251, 23);
            this.txtName.TabIndex = 14;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label6.Location = new System.Drawing.Point(174, 132);
            this.label6.Name = "label6";
            this.label6.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label6.Size = new System.Drawing.Size(70, 16);
            this.label6.TabIndex = 19;
            this.label6.Text = "کد پستی :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtTel
            // 
            this.txtTel.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtTel.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTel.DisableCopyAndPaste = false;
            this.txtTel.DisablePasteString = false;
            this.txtTel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtTel.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtTel.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtTel.Is_Require = false;
            this.txtTel.Location = new System.Drawing.Point(247, 153);
            this.txtTel.Name = "txtTel";
            this.txtTel.NullableText = "";
            this.txtTel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtTel.Size = new System.Drawing.Size(180, 23);
            this.txtTel.TabIndex = 0;
            // 
            // txtNationalCod
            // 
            this.txtNationalCod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtNationalCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtNationalCod.DisableCopyAndPaste = false;
            this.txtNationalCod.DisablePasteString = true;
            this.txtNationalCod.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtNationalCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtNationalCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.PositivNegativeNumber;
            this.txtNationalCod.Is_Require = false;
            this.txtNationalCod.Location = new System.Drawing.Point(268, 40);
            this.txtNationalCod.Name = "txtNationalCod";
            this.txtNationalCod.NullableText = "0";
            this.txtNationalCod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtNationalCod.Size = new System.Drawing.Size(159, 23);
            this.txtNationalCod.TabIndex = 2;
            this.txtNationalCod.Text = "0";
            this.txtNationalCod.Validating += new System.ComponentModel.CancelEventHandler(this.txtNationalCod_Validating);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.Location = new System.Drawing.Point(382, 132);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(43, 16);
            this.label2.TabIndex = 15;
            this.label2.Text = "تلفن :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label17.Location = new System.Drawing.Point(127, 77);
            this.label17.Name = "label17";
            this.label17.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label17.Size = new System.Drawing.Size(48, 16);
            this.label17.TabIndex = 15;
            this.label17.Text = "همراه :";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label8.Location = new System.Drawing.Point(371, 19);
            this.label8.Name = "label8";
            this.label8.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label8.Size = new System.Drawing.Size(59, 16);
            this.label8.TabIndex = 20;
            this.label8.Text = "کد ملی :";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtMob
            // 
            this.txtMob.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtMob.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtMob.DisableCopyAndPaste = false;
            this.txtMob.DisablePasteString = false;
            this.txtMob.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtMob.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtMob.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtMob.Is_Require = false;
            this.txtMob.Location = new System.Drawing.Point(16, 98);
            this.txtMob.Name = "txtMob";
            this.txtMob.NullableText = "";
            this.txtMob.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtMob.Size = new System.Drawing.Size(154, 23);
            this.txtMob.TabIndex = 1;
            // 
            // frmAddCustomerAnotherProperty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 28F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(439, 397);
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Font = new System.Drawing.Font("2  Nazanin", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.Margin = new System.Windows.Forms.Padding(6, 7, 6, 7);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddCustomerAnotherProperty";
            this.Text = "مشخصات مشتری";
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panelHeaderFooterBody3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private System.Windows.Forms.Button btnCustomer;
        public ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private ObvaVo.Windows.Forms.Label lblCustomerName;
        private ObvaVo.Windows.Forms.Label label14;
        private ObvaVo.Windows.Forms.Label label17;
        private ObvaVo.Windows.Forms.Label label6;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label8;
        private ObvaVo.Windows.Forms.Label label3;
        public ObvaVo.Windows.Forms.TextBox txtAddress;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        public ObvaVo.Windows.Forms.TextBox txtName;
        public ObvaVo.Windows.Forms.TextBox txtCustomerCodes;
        public ObvaVo.Windows.Forms.TextBox txtPostalCod;
        public ObvaVo.Windows.Forms.TextBox txtTel;
        public ObvaVo.Windows.Forms.TextBox txtNationalCod;
        public ObvaVo.Windows.Forms.TextBox txtMob;
    }
}
