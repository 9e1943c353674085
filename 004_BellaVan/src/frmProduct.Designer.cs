namespace BellaVan
{
    public partial class frmProduct : frmJaltelin
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmProduct));
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn5 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn1 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn2 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn3 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn4 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn10 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn11 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn12 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            this.office2013LightTheme1 = new Telerik.WinControls.Themes.Office2013LightTheme();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.pnlHeaderText = new System.Windows.Forms.Panel();
            this.lblSubTitle = new System.Windows.Forms.Label();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.lblHeaderIcon = new System.Windows.Forms.Label();
            this.pnlHeaderAccent = new System.Windows.Forms.Panel();
            this.pnlHeaderLine = new System.Windows.Forms.Panel();
            this.pnlFooter = new System.Windows.Forms.Panel();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnDeleteJaltelin = new System.Windows.Forms.Panel();
            this.btnDeleteJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlFooterLine = new System.Windows.Forms.Panel();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.radPageView1 = new Telerik.WinControls.UI.RadPageView();
            this.pagProductProperty = new Telerik.WinControls.UI.RadPageViewPage();
            this.cardBasic = new BellaVan.SettingsCard();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label16 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtProductCod = new ObvaVo.Windows.Controls.LoginField();
            this.txtProductCod = new ObvaVo.Windows.Forms.TextBox();
            this.label5 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtProductSerial = new ObvaVo.Windows.Controls.LoginField();
            this.txtProductSerial = new ObvaVo.Windows.Forms.TextBox();
            this.label23 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtBarcodProduct = new ObvaVo.Windows.Controls.LoginField();
            this.txtBarcodProduct = new ObvaVo.Windows.Forms.TextBox();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtProductName = new ObvaVo.Windows.Controls.LoginField();
            this.txtProductName = new ObvaVo.Windows.Forms.TextBox();
            this.lblFieForosh = new ObvaVo.Windows.Forms.Label();
            this.fld_txtSinglePrice = new ObvaVo.Windows.Controls.LoginField();
            this.txtSinglePrice = new ObvaVo.Windows.Forms.TextBox();
            this.lblSatatus = new ObvaVo.Windows.Forms.Label();
            this.fld_cmbProductFactoryType = new ObvaVo.Windows.Controls.LoginField();
            this.cmbProductFactoryType = new ObvaVo.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.fld_cmbProductType = new ObvaVo.Windows.Controls.LoginField();
            this.cmbProductType = new ObvaVo.Windows.Forms.ComboBox();
            this.label8 = new ObvaVo.Windows.Forms.Label();
            this.pnlSelectFactroyInProductDefine = new System.Windows.Forms.Panel();
            this.fld_cmbFactory = new ObvaVo.Windows.Controls.LoginField();
            this.cmbFactory = new ObvaVo.Windows.Forms.ComboBox();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.panel6 = new System.Windows.Forms.Panel();
            this.cardImage = new BellaVan.SettingsCard();
            this.image_UserControl1 = new BellaVan.ImagePickerBox();
            this.cardStock = new BellaVan.SettingsCard();
            this.label22 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtPointOfOrder = new ObvaVo.Windows.Controls.LoginField();
            this.txtPointOfOrder = new ObvaVo.Windows.Forms.TextBox();
            this.label25 = new ObvaVo.Windows.Forms.Label();
            this.fld_cmbMojodieAvaleDore = new ObvaVo.Windows.Controls.LoginField();
            this.cmbMojodieAvaleDore = new ObvaVo.Windows.Forms.ComboBox();
            this.label26 = new ObvaVo.Windows.Forms.Label();
            this.lblTotalMojodieAvaleDore = new ObvaVo.Windows.Forms.Label();
            this.cardUnits = new BellaVan.SettingsCard();
            this.panel8 = new System.Windows.Forms.Panel();
            this.pnlUnit3_Unit = new System.Windows.Forms.Panel();
            this.fld_cmbUnit3 = new ObvaVo.Windows.Controls.LoginField();
            this.cmbUnit3 = new ObvaVo.Windows.Forms.ComboBox();
            this.label15 = new ObvaVo.Windows.Forms.Label();
            this.pnlUnit2_Unit = new System.Windows.Forms.Panel();
            this.fld_cmbUnit2 = new ObvaVo.Windows.Controls.LoginField();
            this.cmbUnit2 = new ObvaVo.Windows.Forms.ComboBox();
            this.label24 = new ObvaVo.Windows.Forms.Label();
            this.panel13 = new System.Windows.Forms.Panel();
            this.fld_cmbUnit1 = new ObvaVo.Windows.Controls.LoginField();
            this.cmbUnit1 = new ObvaVo.Windows.Forms.ComboBox();
            this.label7 = new ObvaVo.Windows.Forms.Label();
            this.pnlUnit2 = new System.Windows.Forms.Panel();
            this.lblUnit2 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtUnitValue2 = new ObvaVo.Windows.Controls.LoginField();
            this.txtUnitValue2 = new ObvaVo.Windows.Forms.TextBox();
            this.pnlUnit3 = new System.Windows.Forms.Panel();
            this.label14 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtUnitValue3 = new ObvaVo.Windows.Controls.LoginField();
            this.txtUnitValue3 = new ObvaVo.Windows.Forms.TextBox();
            this.pagSerial = new Telerik.WinControls.UI.RadPageViewPage();
            this.groupBox2 = new BellaVan.SettingsCard();
            this.chkSabteSerialEjbari = new ObvaVo.Windows.Forms.ChekBox();
            this.chkShwoInOnlineList = new ObvaVo.Windows.Forms.ChekBox();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.fld_numSerialCaracterCount = new ObvaVo.Windows.Controls.LoginField();
            this.numSerialCaracterCount = new System.Windows.Forms.NumericUpDown();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtModelStart = new ObvaVo.Windows.Controls.LoginField();
            this.txtModelStart = new ObvaVo.Windows.Forms.TextBox();
            this.grpCustomerIdEntry = new BellaVan.SettingsCard();
            this.ucCustomerSelect1 = new ucCustomerSelect();
            this.grpCustomerIdExit = new BellaVan.SettingsCard();
            this.ucCustomerSelect2 = new ucCustomerSelect();
            this.groupBox4 = new BellaVan.SettingsCard();
            this.label6 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtMoreSerial = new ObvaVo.Windows.Controls.LoginField();
            this.txtMoreSerial = new ObvaVo.Windows.Forms.TextBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnCancelRow = new System.Windows.Forms.Button();
            this.btnDeleteRow = new System.Windows.Forms.Button();
            this.grdMoreSerial = new Telerik.WinControls.UI.RadGridView();
            this.pagUnitPrice = new Telerik.WinControls.UI.RadPageViewPage();
            this.cardPrices = new BellaVan.SettingsCard();
            this.label17 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtCooperationUnitPrice = new ObvaVo.Windows.Controls.LoginField();
            this.txtCooperationUnitPrice = new ObvaVo.Windows.Forms.TextBox();
            this.label19 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtMajorUnitPrice = new ObvaVo.Windows.Controls.LoginField();
            this.txtMajorUnitPrice = new ObvaVo.Windows.Forms.TextBox();
            this.label20 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtAgencyUnitPrice = new ObvaVo.Windows.Controls.LoginField();
            this.txtAgencyUnitPrice = new ObvaVo.Windows.Forms.TextBox();
            this.groupBox3 = new BellaVan.SettingsCard();
            this.label21 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtUnitPriceAddInSales = new ObvaVo.Windows.Controls.LoginField();
            this.txtUnitPriceAddInSales = new ObvaVo.Windows.Forms.TextBox();
            this.label9 = new ObvaVo.Windows.Forms.Label();
            this.fld_mnuPercent = new ObvaVo.Windows.Controls.LoginField();
            this.mnuPercent = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new BellaVan.SettingsCard();
            this.label27 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtProductDiscountAmount = new ObvaVo.Windows.Controls.LoginField();
            this.txtProductDiscountAmount = new ObvaVo.Windows.Forms.TextBox();
            this.label30 = new ObvaVo.Windows.Forms.Label();
            this.fld_txtProductDiscountAmountPercent = new ObvaVo.Windows.Controls.LoginField();
            this.txtProductDiscountAmountPercent = new System.Windows.Forms.NumericUpDown();
            this.pagVisitor = new Telerik.WinControls.UI.RadPageViewPage();
            this.grdSalesMan = new Telerik.WinControls.UI.RadGridView();
            this.lblVisitorHint = new System.Windows.Forms.Label();
            this.pnlHiddenHost = new System.Windows.Forms.Panel();
            this.cmbProductDocumentType = new ObvaVo.Windows.Forms.ComboBox();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.button1 = new System.Windows.Forms.Button();
            this.ucProductGroupSelect1 = new ucProductGroupSelect();
            this.panel3 = new System.Windows.Forms.Panel();
            this.cardPlacement = new BellaVan.SettingsCard();
            this.lblLastProduct = new ObvaVo.Windows.Forms.Label();
            this.optSubGroup = new System.Windows.Forms.RadioButton();
            this.optMainGroup = new System.Windows.Forms.RadioButton();
            this.lblPlacement = new System.Windows.Forms.Label();
            this.pnlHeader.SuspendLayout();
            this.pnlHeaderText.SuspendLayout();
            this.pnlFooter.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.pnlBody.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radPageView1)).BeginInit();
            this.radPageView1.SuspendLayout();
            this.pagProductProperty.SuspendLayout();
            this.cardBasic.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.pnlSelectFactroyInProductDefine.SuspendLayout();
            this.panel6.SuspendLayout();
            this.cardImage.SuspendLayout();
            this.cardStock.SuspendLayout();
            this.cardUnits.SuspendLayout();
            this.panel8.SuspendLayout();
            this.pnlUnit3_Unit.SuspendLayout();
            this.pnlUnit2_Unit.SuspendLayout();
            this.panel13.SuspendLayout();
            this.pnlUnit2.SuspendLayout();
            this.pnlUnit3.SuspendLayout();
            this.pagSerial.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSerialCaracterCount)).BeginInit();
            this.grpCustomerIdEntry.SuspendLayout();
            this.grpCustomerIdExit.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdMoreSerial)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdMoreSerial.MasterTemplate)).BeginInit();
            this.pagUnitPrice.SuspendLayout();
            this.cardPrices.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mnuPercent)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtProductDiscountAmountPercent)).BeginInit();
            this.pagVisitor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdSalesMan)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSalesMan.MasterTemplate)).BeginInit();
            this.pnlHiddenHost.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).BeginInit();
            this.panel3.SuspendLayout();
            this.cardPlacement.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackColor = System.Drawing.Color.White;
            this.pnlHeader.Controls.Add(this.pnlHeaderText);
            this.pnlHeader.Controls.Add(this.lblHeaderIcon);
            this.pnlHeader.Controls.Add(this.pnlHeaderAccent);
            this.pnlHeader.Controls.Add(this.pnlHeaderLine);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(820, 68);
            this.pnlHeader.TabIndex = 2;
            // 
            // pnlHeaderText
            // 
            this.pnlHeaderText.Controls.Add(this.lblSubTitle);
            this.pnlHeaderText.Controls.Add(this.lblTitr);
            this.pnlHeaderText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlHeaderText.Location = new System.Drawing.Point(0, 0);
            this.pnlHeaderText.Name = "pnlHeaderText";
            this.pnlHeaderText.Padding = new System.Windows.Forms.Padding(16, 9, 0, 0);
            this.pnlHeaderText.Size = new System.Drawing.Size(756, 67);
            this.pnlHeaderText.TabIndex = 0;
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSubTitle.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.lblSubTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(116)))), ((int)(((byte)(139)))));
            this.lblSubTitle.Location = new System.Drawing.Point(16, 39);
            this.lblSubTitle.Name = "lblSubTitle";
            this.lblSubTitle.Size = new System.Drawing.Size(740, 20);
            this.lblSubTitle.TabIndex = 1;
            this.lblSubTitle.Text = "کد، کد فنی یا نام را وارد کنید   •   F3 جستجو و اصلاح   •   F2 ذخیره   •   Esc عملی" +
    "ات و خروج";
            this.lblSubTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 12.75F, System.Drawing.FontStyle.Bold);
            this.lblTitr.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.lblTitr.Location = new System.Drawing.Point(16, 9);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(740, 30);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "مدیریت کالا - جستجو و اصلاح مشخصات F3";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            this.lblTitr.Click += new System.EventHandler(this.lblTitr_Click);
            // 
            // lblHeaderIcon
            // 
            this.lblHeaderIcon.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblHeaderIcon.Font = new System.Drawing.Font("Segoe MDL2 Assets", 20F);
            this.lblHeaderIcon.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(99)))), ((int)(((byte)(235)))));
            this.lblHeaderIcon.Location = new System.Drawing.Point(756, 0);
            this.lblHeaderIcon.Name = "lblHeaderIcon";
            this.lblHeaderIcon.Size = new System.Drawing.Size(60, 67);
            this.lblHeaderIcon.TabIndex = 1;
            this.lblHeaderIcon.Text = "\uE7B8";
            this.lblHeaderIcon.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlHeaderAccent
            // 
            this.pnlHeaderAccent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(37)))), ((int)(((byte)(99)))), ((int)(((byte)(235)))));
            this.pnlHeaderAccent.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlHeaderAccent.Location = new System.Drawing.Point(816, 0);
            this.pnlHeaderAccent.Name = "pnlHeaderAccent";
            this.pnlHeaderAccent.Size = new System.Drawing.Size(4, 67);
            this.pnlHeaderAccent.TabIndex = 2;
            // 
            // pnlHeaderLine
            // 
            this.pnlHeaderLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(232)))), ((int)(((byte)(240)))));
            this.pnlHeaderLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlHeaderLine.Location = new System.Drawing.Point(0, 67);
            this.pnlHeaderLine.Name = "pnlHeaderLine";
            this.pnlHeaderLine.Size = new System.Drawing.Size(820, 1);
            this.pnlHeaderLine.TabIndex = 3;
            // 
            // pnlFooter
            // 
            this.pnlFooter.BackColor = System.Drawing.Color.White;
            this.pnlFooter.Controls.Add(this.tblLayoutJaltelin);
            this.pnlFooter.Controls.Add(this.pnlFooterLine);
            this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooter.Location = new System.Drawing.Point(0, 696);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new System.Drawing.Size(820, 64);
            this.pnlFooter.TabIndex = 1;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 6;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 124F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 124F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 124F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnDeleteJaltelin, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 3, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 4, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 1);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(820, 63);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(498, 11);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(5, 11, 5, 11);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(150, 41);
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
            this.btnSaveJaltelin.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.btnSaveJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Image = global::BellaVan.Properties.Resources.checks;
            this.btnSaveJaltelin.Image_On_Focuse = null;
            this.btnSaveJaltelin.Image_On_Lost_Focuse = null;
            this.btnSaveJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(150, 41);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "ذخیره  (F2)";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // pnlbtnDeleteJaltelin
            // 
            this.pnlbtnDeleteJaltelin.Controls.Add(this.btnDeleteJaltelin);
            this.pnlbtnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(374, 11);
            this.pnlbtnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(5, 11, 5, 11);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(114, 41);
            this.pnlbtnDeleteJaltelin.TabIndex = 1;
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
            this.btnDeleteJaltelin.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.btnDeleteJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Image = global::BellaVan.Properties.Resources.delete2;
            this.btnDeleteJaltelin.Image_On_Focuse = null;
            this.btnDeleteJaltelin.Image_On_Lost_Focuse = null;
            this.btnDeleteJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnDeleteJaltelin.Name = "btnDeleteJaltelin";
            this.btnDeleteJaltelin.Size = new System.Drawing.Size(114, 41);
            this.btnDeleteJaltelin.TabIndex = 0;
            this.btnDeleteJaltelin.Text = "حذف";
            this.btnDeleteJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteJaltelin.UseVisualStyleBackColor = true;
            this.btnDeleteJaltelin.Click += new System.EventHandler(this.btnDeleteJaltelin_Click);
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnCancelJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(250, 11);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(5, 11, 5, 11);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(114, 41);
            this.pnlbtnCancelJaltelin.TabIndex = 2;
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
            this.btnCancelJaltelin.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.btnCancelJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Image = global::BellaVan.Properties.Resources.redo1;
            this.btnCancelJaltelin.Image_On_Focuse = null;
            this.btnCancelJaltelin.Image_On_Lost_Focuse = null;
            this.btnCancelJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(114, 41);
            this.btnCancelJaltelin.TabIndex = 0;
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(126, 11);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(5, 11, 5, 11);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(114, 41);
            this.pnlbtnExitJaltelin.TabIndex = 3;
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
            this.btnExitJaltelin.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.btnExitJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnExitJaltelin.Image")));
            this.btnExitJaltelin.Image_On_Focuse = null;
            this.btnExitJaltelin.Image_On_Lost_Focuse = null;
            this.btnExitJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(114, 41);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // pnlFooterLine
            // 
            this.pnlFooterLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(232)))), ((int)(((byte)(240)))));
            this.pnlFooterLine.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFooterLine.Location = new System.Drawing.Point(0, 0);
            this.pnlFooterLine.Name = "pnlFooterLine";
            this.pnlFooterLine.Size = new System.Drawing.Size(820, 1);
            this.pnlFooterLine.TabIndex = 1;
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.radPageView1);
            this.pnlBody.Controls.Add(this.pnlHiddenHost);
            this.pnlBody.Controls.Add(this.panel3);
            this.pnlBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBody.Location = new System.Drawing.Point(0, 68);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Padding = new System.Windows.Forms.Padding(8);
            this.pnlBody.Size = new System.Drawing.Size(820, 628);
            this.pnlBody.TabIndex = 0;
            // 
            // radPageView1
            // 
            this.radPageView1.Controls.Add(this.pagProductProperty);
            this.radPageView1.Controls.Add(this.pagSerial);
            this.radPageView1.Controls.Add(this.pagUnitPrice);
            this.radPageView1.Controls.Add(this.pagVisitor);
            this.radPageView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radPageView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.radPageView1.Location = new System.Drawing.Point(8, 78);
            this.radPageView1.Name = "radPageView1";
            this.radPageView1.SelectedPage = this.pagProductProperty;
            this.radPageView1.Size = new System.Drawing.Size(796, 538);
            this.radPageView1.TabIndex = 1;
            ((Telerik.WinControls.UI.RadPageViewStripElement)(this.radPageView1.GetChildAt(0))).StripButtons = ~Telerik.WinControls.UI.StripViewButtons.None;
            ((Telerik.WinControls.UI.RadPageViewStripElement)(this.radPageView1.GetChildAt(0))).ItemFitMode = Telerik.WinControls.UI.StripViewItemFitMode.None;
            this.radPageView1.Text = "مشخصات حساب";
            ((Telerik.WinControls.RadControl)(this.radPageView1)).ThemeName = "Office2013Light";
            // 
            // pagProductProperty
            // 
            this.pagProductProperty.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(250)))), ((int)(((byte)(252)))));
            this.pagProductProperty.Controls.Add(this.cardBasic);
            this.pagProductProperty.Controls.Add(this.panel6);
            this.pagProductProperty.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.pagProductProperty.ItemSize = new System.Drawing.SizeF(130F, 38F);
            this.pagProductProperty.Location = new System.Drawing.Point(6, 44);
            this.pagProductProperty.Name = "pagProductProperty";
            this.pagProductProperty.Size = new System.Drawing.Size(784, 488);
            this.pagProductProperty.TabStop = true;
            this.pagProductProperty.Text = "مشخصات کالا";
            // 
            // cardBasic
            // 
            this.cardBasic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cardBasic.BackColor = System.Drawing.Color.White;
            this.cardBasic.Controls.Add(this.panel2);
            this.cardBasic.Controls.Add(this.panel1);
            this.cardBasic.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.cardBasic.Location = new System.Drawing.Point(10, 10);
            this.cardBasic.Name = "cardBasic";
            this.cardBasic.Size = new System.Drawing.Size(764, 254);
            this.cardBasic.TabIndex = 0;
            this.cardBasic.Title = "اطلاعات اصلی";
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.label16);
            this.panel2.Controls.Add(this.fld_txtProductCod);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.fld_txtProductSerial);
            this.panel2.Controls.Add(this.label23);
            this.panel2.Controls.Add(this.fld_txtBarcodProduct);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.fld_txtProductName);
            this.panel2.Controls.Add(this.lblFieForosh);
            this.panel2.Controls.Add(this.fld_txtSinglePrice);
            this.panel2.Controls.Add(this.lblSatatus);
            this.panel2.Controls.Add(this.fld_cmbProductFactoryType);
            this.panel2.Location = new System.Drawing.Point(16, 112);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(732, 132);
            this.panel2.TabIndex = 1;
            this.panel2.TabStop = true;
            // 
            // label16
            // 
            this.label16.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label16.BackColor = System.Drawing.Color.Transparent;
            this.label16.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label16.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label16.Location = new System.Drawing.Point(572, 0);
            this.label16.Name = "label16";
            this.label16.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label16.Size = new System.Drawing.Size(160, 20);
            this.label16.TabIndex = 6;
            this.label16.Text = "کد کالا :";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtProductCod
            // 
            this.fld_txtProductCod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fld_txtProductCod.Controls.Add(this.txtProductCod);
            this.fld_txtProductCod.Location = new System.Drawing.Point(572, 22);
            this.fld_txtProductCod.Name = "fld_txtProductCod";
            this.fld_txtProductCod.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtProductCod.Size = new System.Drawing.Size(160, 42);
            this.fld_txtProductCod.TabIndex = 0;
            // 
            // txtProductCod
            // 
            this.txtProductCod.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtProductCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtProductCod.DisableCopyAndPaste = false;
            this.txtProductCod.DisablePasteString = true;
            this.txtProductCod.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.txtProductCod.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(78)))), ((int)(((byte)(216)))));
            this.txtProductCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtProductCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Int;
            this.txtProductCod.Is_Require = false;
            this.txtProductCod.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProductCod.Location = new System.Drawing.Point(8, 8);
            this.txtProductCod.Name = "txtProductCod";
            this.txtProductCod.NullableText = "0";
            this.txtProductCod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtProductCod.Size = new System.Drawing.Size(136, 22);
            this.txtProductCod.TabIndex = 0;
            this.txtProductCod.Text = "0";
            this.txtProductCod.Validating += new System.ComponentModel.CancelEventHandler(this.txtProductCod_Validating);
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label5.Location = new System.Drawing.Point(310, 0);
            this.label5.Name = "label5";
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label5.Size = new System.Drawing.Size(250, 20);
            this.label5.TabIndex = 7;
            this.label5.Text = "کد فنی کالا :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtProductSerial
            // 
            this.fld_txtProductSerial.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fld_txtProductSerial.Controls.Add(this.txtProductSerial);
            this.fld_txtProductSerial.Location = new System.Drawing.Point(310, 22);
            this.fld_txtProductSerial.Name = "fld_txtProductSerial";
            this.fld_txtProductSerial.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtProductSerial.Size = new System.Drawing.Size(250, 42);
            this.fld_txtProductSerial.TabIndex = 1;
            // 
            // txtProductSerial
            // 
            this.txtProductSerial.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtProductSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtProductSerial.DisableCopyAndPaste = false;
            this.txtProductSerial.DisablePasteString = false;
            this.txtProductSerial.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtProductSerial.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.txtProductSerial.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtProductSerial.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtProductSerial.Is_Require = false;
            this.txtProductSerial.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProductSerial.Location = new System.Drawing.Point(8, 8);
            this.txtProductSerial.Name = "txtProductSerial";
            this.txtProductSerial.NullableText = "";
            this.txtProductSerial.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtProductSerial.Size = new System.Drawing.Size(226, 22);
            this.txtProductSerial.TabIndex = 1;
            this.txtProductSerial.TextChanged += new System.EventHandler(this.txtProductSerial_TextChanged);
            this.txtProductSerial.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtProductSerial_KeyDown);
            this.txtProductSerial.Validating += new System.ComponentModel.CancelEventHandler(this.txtProductSerial_Validating);
            // 
            // label23
            // 
            this.label23.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label23.BackColor = System.Drawing.Color.Transparent;
            this.label23.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label23.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label23.Location = new System.Drawing.Point(0, 0);
            this.label23.Name = "label23";
            this.label23.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label23.Size = new System.Drawing.Size(298, 20);
            this.label23.TabIndex = 8;
            this.label23.Text = "بارکد کالا :";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtBarcodProduct
            // 
            this.fld_txtBarcodProduct.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fld_txtBarcodProduct.Controls.Add(this.txtBarcodProduct);
            this.fld_txtBarcodProduct.Location = new System.Drawing.Point(0, 22);
            this.fld_txtBarcodProduct.Name = "fld_txtBarcodProduct";
            this.fld_txtBarcodProduct.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtBarcodProduct.Size = new System.Drawing.Size(298, 42);
            this.fld_txtBarcodProduct.TabIndex = 2;
            // 
            // txtBarcodProduct
            // 
            this.txtBarcodProduct.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtBarcodProduct.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtBarcodProduct.DisableCopyAndPaste = false;
            this.txtBarcodProduct.DisablePasteString = false;
            this.txtBarcodProduct.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtBarcodProduct.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.txtBarcodProduct.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtBarcodProduct.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtBarcodProduct.Is_Require = false;
            this.txtBarcodProduct.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtBarcodProduct.Location = new System.Drawing.Point(8, 8);
            this.txtBarcodProduct.Name = "txtBarcodProduct";
            this.txtBarcodProduct.NullableText = "";
            this.txtBarcodProduct.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtBarcodProduct.Size = new System.Drawing.Size(274, 22);
            this.txtBarcodProduct.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label4.Location = new System.Drawing.Point(322, 68);
            this.label4.Name = "label4";
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(410, 20);
            this.label4.TabIndex = 9;
            this.label4.Text = "نام کالا (جستجو بدون توجه به گروه کالا F3) :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtProductName
            // 
            this.fld_txtProductName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fld_txtProductName.Controls.Add(this.txtProductName);
            this.fld_txtProductName.Location = new System.Drawing.Point(322, 90);
            this.fld_txtProductName.Name = "fld_txtProductName";
            this.fld_txtProductName.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtProductName.Size = new System.Drawing.Size(410, 42);
            this.fld_txtProductName.TabIndex = 3;
            // 
            // txtProductName
            // 
            this.txtProductName.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtProductName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtProductName.DisableCopyAndPaste = false;
            this.txtProductName.DisablePasteString = false;
            this.txtProductName.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtProductName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.txtProductName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtProductName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtProductName.Is_Require = false;
            this.txtProductName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProductName.Location = new System.Drawing.Point(8, 8);
            this.txtProductName.Name = "txtProductName";
            this.txtProductName.NullableText = "";
            this.txtProductName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtProductName.Size = new System.Drawing.Size(386, 22);
            this.txtProductName.TabIndex = 3;
            this.txtProductName.TextChanged += new System.EventHandler(this.txtProductSerial_TextChanged);
            this.txtProductName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtProductSerial_KeyDown);
            // 
            // lblFieForosh
            // 
            this.lblFieForosh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFieForosh.BackColor = System.Drawing.Color.Transparent;
            this.lblFieForosh.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblFieForosh.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.lblFieForosh.Location = new System.Drawing.Point(150, 68);
            this.lblFieForosh.Name = "lblFieForosh";
            this.lblFieForosh.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblFieForosh.Size = new System.Drawing.Size(160, 20);
            this.lblFieForosh.TabIndex = 10;
            this.lblFieForosh.Text = "فی فروش تکی :";
            this.lblFieForosh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtSinglePrice
            // 
            this.fld_txtSinglePrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fld_txtSinglePrice.Controls.Add(this.txtSinglePrice);
            this.fld_txtSinglePrice.Location = new System.Drawing.Point(150, 90);
            this.fld_txtSinglePrice.Name = "fld_txtSinglePrice";
            this.fld_txtSinglePrice.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtSinglePrice.Size = new System.Drawing.Size(160, 42);
            this.fld_txtSinglePrice.TabIndex = 4;
            // 
            // txtSinglePrice
            // 
            this.txtSinglePrice.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtSinglePrice.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtSinglePrice.DisableCopyAndPaste = false;
            this.txtSinglePrice.DisablePasteString = false;
            this.txtSinglePrice.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtSinglePrice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.txtSinglePrice.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtSinglePrice.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Money;
            this.txtSinglePrice.Is_Require = false;
            this.txtSinglePrice.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSinglePrice.Location = new System.Drawing.Point(8, 8);
            this.txtSinglePrice.Name = "txtSinglePrice";
            this.txtSinglePrice.NullableText = "";
            this.txtSinglePrice.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtSinglePrice.Size = new System.Drawing.Size(136, 22);
            this.txtSinglePrice.TabIndex = 4;
            // 
            // lblSatatus
            // 
            this.lblSatatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSatatus.BackColor = System.Drawing.Color.Transparent;
            this.lblSatatus.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblSatatus.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.lblSatatus.Location = new System.Drawing.Point(0, 68);
            this.lblSatatus.Name = "lblSatatus";
            this.lblSatatus.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblSatatus.Size = new System.Drawing.Size(138, 20);
            this.lblSatatus.TabIndex = 11;
            this.lblSatatus.Text = "وضعیت :";
            this.lblSatatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_cmbProductFactoryType
            // 
            this.fld_cmbProductFactoryType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fld_cmbProductFactoryType.Controls.Add(this.cmbProductFactoryType);
            this.fld_cmbProductFactoryType.Location = new System.Drawing.Point(0, 90);
            this.fld_cmbProductFactoryType.Name = "fld_cmbProductFactoryType";
            this.fld_cmbProductFactoryType.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_cmbProductFactoryType.Size = new System.Drawing.Size(138, 42);
            this.fld_cmbProductFactoryType.TabIndex = 5;
            // 
            // cmbProductFactoryType
            // 
            this.cmbProductFactoryType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProductFactoryType.Font = new System.Drawing.Font("Tahoma", 11F);
            this.cmbProductFactoryType.FormattingEnabled = true;
            this.cmbProductFactoryType.Items.AddRange(new object[] {
            "شرکتی",
            "مصرفی"});
            this.cmbProductFactoryType.BackColor = System.Drawing.Color.White;
            this.cmbProductFactoryType.Location = new System.Drawing.Point(8, 8);
            this.cmbProductFactoryType.Name = "cmbProductFactoryType";
            this.cmbProductFactoryType.Size = new System.Drawing.Size(114, 26);
            this.cmbProductFactoryType.TabIndex = 5;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.pnlSelectFactroyInProductDefine);
            this.panel1.Location = new System.Drawing.Point(16, 44);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(732, 64);
            this.panel1.TabIndex = 0;
            this.panel1.TabStop = true;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.fld_cmbProductType);
            this.panel4.Controls.Add(this.label8);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel4.Location = new System.Drawing.Point(222, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(250, 64);
            this.panel4.TabIndex = 1;
            // 
            // fld_cmbProductType
            // 
            this.fld_cmbProductType.Controls.Add(this.cmbProductType);
            this.fld_cmbProductType.Location = new System.Drawing.Point(8, 22);
            this.fld_cmbProductType.Name = "fld_cmbProductType";
            this.fld_cmbProductType.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_cmbProductType.Size = new System.Drawing.Size(238, 42);
            this.fld_cmbProductType.TabIndex = 1;
            // 
            // cmbProductType
            // 
            this.cmbProductType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProductType.Font = new System.Drawing.Font("Tahoma", 11F);
            this.cmbProductType.FormattingEnabled = true;
            this.cmbProductType.BackColor = System.Drawing.Color.White;
            this.cmbProductType.Location = new System.Drawing.Point(8, 8);
            this.cmbProductType.Name = "cmbProductType";
            this.cmbProductType.Size = new System.Drawing.Size(214, 26);
            this.cmbProductType.TabIndex = 1;
            // 
            // label8
            // 
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label8.Location = new System.Drawing.Point(8, 0);
            this.label8.Name = "label8";
            this.label8.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label8.Size = new System.Drawing.Size(238, 20);
            this.label8.TabIndex = 0;
            this.label8.Text = "نوع کالا :";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlSelectFactroyInProductDefine
            // 
            this.pnlSelectFactroyInProductDefine.Controls.Add(this.fld_cmbFactory);
            this.pnlSelectFactroyInProductDefine.Controls.Add(this.label3);
            this.pnlSelectFactroyInProductDefine.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlSelectFactroyInProductDefine.Location = new System.Drawing.Point(472, 0);
            this.pnlSelectFactroyInProductDefine.Name = "pnlSelectFactroyInProductDefine";
            this.pnlSelectFactroyInProductDefine.Size = new System.Drawing.Size(260, 64);
            this.pnlSelectFactroyInProductDefine.TabIndex = 0;
            // 
            // fld_cmbFactory
            // 
            this.fld_cmbFactory.Controls.Add(this.cmbFactory);
            this.fld_cmbFactory.Location = new System.Drawing.Point(8, 22);
            this.fld_cmbFactory.Name = "fld_cmbFactory";
            this.fld_cmbFactory.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_cmbFactory.Size = new System.Drawing.Size(248, 42);
            this.fld_cmbFactory.TabIndex = 0;
            // 
            // cmbFactory
            // 
            this.cmbFactory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFactory.Font = new System.Drawing.Font("Tahoma", 11F);
            this.cmbFactory.FormattingEnabled = true;
            this.cmbFactory.BackColor = System.Drawing.Color.White;
            this.cmbFactory.Location = new System.Drawing.Point(8, 8);
            this.cmbFactory.Name = "cmbFactory";
            this.cmbFactory.Size = new System.Drawing.Size(224, 26);
            this.cmbFactory.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label3.Location = new System.Drawing.Point(8, 0);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(248, 20);
            this.label3.TabIndex = 1;
            this.label3.Text = "نام شرکت :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel6
            // 
            this.panel6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel6.Controls.Add(this.cardUnits);
            this.panel6.Controls.Add(this.cardStock);
            this.panel6.Controls.Add(this.cardImage);
            this.panel6.Location = new System.Drawing.Point(10, 270);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(764, 208);
            this.panel6.TabIndex = 1;
            // 
            // cardImage
            // 
            this.cardImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cardImage.BackColor = System.Drawing.Color.White;
            this.cardImage.Controls.Add(this.image_UserControl1);
            this.cardImage.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.cardImage.Location = new System.Drawing.Point(0, 0);
            this.cardImage.Name = "cardImage";
            this.cardImage.Padding = new System.Windows.Forms.Padding(6);
            this.cardImage.Size = new System.Drawing.Size(180, 208);
            this.cardImage.TabIndex = 2;
            // 
            // image_UserControl1
            // 
            this.image_UserControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.image_UserControl1.Image_Caption = "تصویر کالا";
            this.image_UserControl1.Image_Caption_BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(234)))), ((int)(((byte)(254)))));
            this.image_UserControl1.Location = new System.Drawing.Point(6, 6);
            this.image_UserControl1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.image_UserControl1.Name = "image_UserControl1";
            this.image_UserControl1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.image_UserControl1.Size = new System.Drawing.Size(168, 174);
            this.image_UserControl1.TabIndex = 0;
            // 
            // cardStock
            // 
            this.cardStock.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cardStock.BackColor = System.Drawing.Color.White;
            this.cardStock.Controls.Add(this.label22);
            this.cardStock.Controls.Add(this.fld_txtPointOfOrder);
            this.cardStock.Controls.Add(this.label25);
            this.cardStock.Controls.Add(this.fld_cmbMojodieAvaleDore);
            this.cardStock.Controls.Add(this.label26);
            this.cardStock.Controls.Add(this.lblTotalMojodieAvaleDore);
            this.cardStock.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.cardStock.Location = new System.Drawing.Point(192, 0);
            this.cardStock.Name = "cardStock";
            this.cardStock.Size = new System.Drawing.Size(200, 208);
            this.cardStock.TabIndex = 1;
            this.cardStock.Title = "موجودی";
            // 
            // label22
            // 
            this.label22.BackColor = System.Drawing.Color.Transparent;
            this.label22.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label22.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label22.Location = new System.Drawing.Point(14, 44);
            this.label22.Name = "label22";
            this.label22.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label22.Size = new System.Drawing.Size(172, 20);
            this.label22.TabIndex = 2;
            this.label22.Text = "نقطه سفارش :";
            this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtPointOfOrder
            // 
            this.fld_txtPointOfOrder.Controls.Add(this.txtPointOfOrder);
            this.fld_txtPointOfOrder.Location = new System.Drawing.Point(14, 66);
            this.fld_txtPointOfOrder.Name = "fld_txtPointOfOrder";
            this.fld_txtPointOfOrder.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtPointOfOrder.Size = new System.Drawing.Size(172, 42);
            this.fld_txtPointOfOrder.TabIndex = 0;
            // 
            // txtPointOfOrder
            // 
            this.txtPointOfOrder.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtPointOfOrder.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtPointOfOrder.DisableCopyAndPaste = false;
            this.txtPointOfOrder.DisablePasteString = false;
            this.txtPointOfOrder.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtPointOfOrder.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.txtPointOfOrder.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtPointOfOrder.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Money;
            this.txtPointOfOrder.Is_Require = false;
            this.txtPointOfOrder.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPointOfOrder.Location = new System.Drawing.Point(8, 8);
            this.txtPointOfOrder.Name = "txtPointOfOrder";
            this.txtPointOfOrder.NullableText = "";
            this.txtPointOfOrder.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtPointOfOrder.Size = new System.Drawing.Size(148, 22);
            this.txtPointOfOrder.TabIndex = 0;
            // 
            // label25
            // 
            this.label25.BackColor = System.Drawing.Color.Transparent;
            this.label25.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label25.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label25.Location = new System.Drawing.Point(14, 112);
            this.label25.Name = "label25";
            this.label25.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label25.Size = new System.Drawing.Size(172, 20);
            this.label25.TabIndex = 3;
            this.label25.Text = "موجودی اول دوره :";
            this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_cmbMojodieAvaleDore
            // 
            this.fld_cmbMojodieAvaleDore.Controls.Add(this.cmbMojodieAvaleDore);
            this.fld_cmbMojodieAvaleDore.Location = new System.Drawing.Point(14, 134);
            this.fld_cmbMojodieAvaleDore.Name = "fld_cmbMojodieAvaleDore";
            this.fld_cmbMojodieAvaleDore.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_cmbMojodieAvaleDore.Size = new System.Drawing.Size(172, 42);
            this.fld_cmbMojodieAvaleDore.TabIndex = 1;
            // 
            // cmbMojodieAvaleDore
            // 
            this.cmbMojodieAvaleDore.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMojodieAvaleDore.Font = new System.Drawing.Font("Tahoma", 11F);
            this.cmbMojodieAvaleDore.FormattingEnabled = true;
            this.cmbMojodieAvaleDore.Items.AddRange(new object[] {
            "ندارد",
            "دارد"});
            this.cmbMojodieAvaleDore.BackColor = System.Drawing.Color.White;
            this.cmbMojodieAvaleDore.Location = new System.Drawing.Point(8, 8);
            this.cmbMojodieAvaleDore.Name = "cmbMojodieAvaleDore";
            this.cmbMojodieAvaleDore.Size = new System.Drawing.Size(148, 26);
            this.cmbMojodieAvaleDore.TabIndex = 1;
            this.cmbMojodieAvaleDore.Validating += new System.ComponentModel.CancelEventHandler(this.cmbMojodieAvaleDore_Validating);
            // 
            // label26
            // 
            this.label26.BackColor = System.Drawing.Color.Transparent;
            this.label26.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.label26.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(116)))), ((int)(((byte)(139)))));
            this.label26.Location = new System.Drawing.Point(72, 181);
            this.label26.Name = "label26";
            this.label26.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label26.Size = new System.Drawing.Size(114, 22);
            this.label26.TabIndex = 4;
            this.label26.Text = "جمع اول دوره :";
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalMojodieAvaleDore
            // 
            this.lblTotalMojodieAvaleDore.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(246)))), ((int)(((byte)(255)))));
            this.lblTotalMojodieAvaleDore.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblTotalMojodieAvaleDore.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(78)))), ((int)(((byte)(216)))));
            this.lblTotalMojodieAvaleDore.Location = new System.Drawing.Point(14, 180);
            this.lblTotalMojodieAvaleDore.Name = "lblTotalMojodieAvaleDore";
            this.lblTotalMojodieAvaleDore.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTotalMojodieAvaleDore.Size = new System.Drawing.Size(56, 24);
            this.lblTotalMojodieAvaleDore.TabIndex = 5;
            this.lblTotalMojodieAvaleDore.Text = "0";
            this.lblTotalMojodieAvaleDore.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cardUnits
            // 
            this.cardUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cardUnits.BackColor = System.Drawing.Color.White;
            this.cardUnits.Controls.Add(this.panel8);
            this.cardUnits.Controls.Add(this.pnlUnit2);
            this.cardUnits.Controls.Add(this.pnlUnit3);
            this.cardUnits.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.cardUnits.Location = new System.Drawing.Point(404, 0);
            this.cardUnits.Name = "cardUnits";
            this.cardUnits.Size = new System.Drawing.Size(360, 208);
            this.cardUnits.TabIndex = 0;
            this.cardUnits.Title = "واحدهای شمارش";
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.pnlUnit3_Unit);
            this.panel8.Controls.Add(this.pnlUnit2_Unit);
            this.panel8.Controls.Add(this.panel13);
            this.panel8.Location = new System.Drawing.Point(14, 44);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(332, 64);
            this.panel8.TabIndex = 0;
            // 
            // pnlUnit3_Unit
            // 
            this.pnlUnit3_Unit.Controls.Add(this.fld_cmbUnit3);
            this.pnlUnit3_Unit.Controls.Add(this.label15);
            this.pnlUnit3_Unit.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlUnit3_Unit.Location = new System.Drawing.Point(2, 0);
            this.pnlUnit3_Unit.Name = "pnlUnit3_Unit";
            this.pnlUnit3_Unit.Size = new System.Drawing.Size(110, 64);
            this.pnlUnit3_Unit.TabIndex = 2;
            // 
            // fld_cmbUnit3
            // 
            this.fld_cmbUnit3.Controls.Add(this.cmbUnit3);
            this.fld_cmbUnit3.Location = new System.Drawing.Point(0, 22);
            this.fld_cmbUnit3.Name = "fld_cmbUnit3";
            this.fld_cmbUnit3.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_cmbUnit3.Size = new System.Drawing.Size(104, 42);
            this.fld_cmbUnit3.TabIndex = 0;
            // 
            // cmbUnit3
            // 
            this.cmbUnit3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUnit3.Font = new System.Drawing.Font("Tahoma", 11F);
            this.cmbUnit3.FormattingEnabled = true;
            this.cmbUnit3.Items.AddRange(new object[] {
            "سرگروه",
            "زیر گروه"});
            this.cmbUnit3.BackColor = System.Drawing.Color.White;
            this.cmbUnit3.Location = new System.Drawing.Point(8, 8);
            this.cmbUnit3.Name = "cmbUnit3";
            this.cmbUnit3.Size = new System.Drawing.Size(80, 26);
            this.cmbUnit3.TabIndex = 0;
            // 
            // label15
            // 
            this.label15.BackColor = System.Drawing.Color.Transparent;
            this.label15.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label15.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label15.Location = new System.Drawing.Point(0, 0);
            this.label15.Name = "label15";
            this.label15.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label15.Size = new System.Drawing.Size(104, 20);
            this.label15.TabIndex = 1;
            this.label15.Text = "واحد شمارش 3 :";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlUnit2_Unit
            // 
            this.pnlUnit2_Unit.Controls.Add(this.fld_cmbUnit2);
            this.pnlUnit2_Unit.Controls.Add(this.label24);
            this.pnlUnit2_Unit.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlUnit2_Unit.Location = new System.Drawing.Point(112, 0);
            this.pnlUnit2_Unit.Name = "pnlUnit2_Unit";
            this.pnlUnit2_Unit.Size = new System.Drawing.Size(110, 64);
            this.pnlUnit2_Unit.TabIndex = 1;
            // 
            // fld_cmbUnit2
            // 
            this.fld_cmbUnit2.Controls.Add(this.cmbUnit2);
            this.fld_cmbUnit2.Location = new System.Drawing.Point(0, 22);
            this.fld_cmbUnit2.Name = "fld_cmbUnit2";
            this.fld_cmbUnit2.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_cmbUnit2.Size = new System.Drawing.Size(104, 42);
            this.fld_cmbUnit2.TabIndex = 0;
            // 
            // cmbUnit2
            // 
            this.cmbUnit2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUnit2.Font = new System.Drawing.Font("Tahoma", 11F);
            this.cmbUnit2.FormattingEnabled = true;
            this.cmbUnit2.Items.AddRange(new object[] {
            "سرگروه",
            "زیر گروه"});
            this.cmbUnit2.BackColor = System.Drawing.Color.White;
            this.cmbUnit2.Location = new System.Drawing.Point(8, 8);
            this.cmbUnit2.Name = "cmbUnit2";
            this.cmbUnit2.Size = new System.Drawing.Size(80, 26);
            this.cmbUnit2.TabIndex = 0;
            this.cmbUnit2.SelectedValueChanged += new System.EventHandler(this.cmbUnit2_SelectedValueChanged);
            // 
            // label24
            // 
            this.label24.BackColor = System.Drawing.Color.Transparent;
            this.label24.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label24.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label24.Location = new System.Drawing.Point(0, 0);
            this.label24.Name = "label24";
            this.label24.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label24.Size = new System.Drawing.Size(104, 20);
            this.label24.TabIndex = 1;
            this.label24.Text = "واحد شمارش 2 :";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel13
            // 
            this.panel13.Controls.Add(this.fld_cmbUnit1);
            this.panel13.Controls.Add(this.label7);
            this.panel13.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel13.Location = new System.Drawing.Point(222, 0);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(110, 64);
            this.panel13.TabIndex = 0;
            // 
            // fld_cmbUnit1
            // 
            this.fld_cmbUnit1.Controls.Add(this.cmbUnit1);
            this.fld_cmbUnit1.Location = new System.Drawing.Point(0, 22);
            this.fld_cmbUnit1.Name = "fld_cmbUnit1";
            this.fld_cmbUnit1.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_cmbUnit1.Size = new System.Drawing.Size(110, 42);
            this.fld_cmbUnit1.TabIndex = 0;
            // 
            // cmbUnit1
            // 
            this.cmbUnit1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUnit1.Font = new System.Drawing.Font("Tahoma", 11F);
            this.cmbUnit1.FormattingEnabled = true;
            this.cmbUnit1.Items.AddRange(new object[] {
            "شرکتی",
            "مصرفی"});
            this.cmbUnit1.BackColor = System.Drawing.Color.White;
            this.cmbUnit1.Location = new System.Drawing.Point(8, 8);
            this.cmbUnit1.Name = "cmbUnit1";
            this.cmbUnit1.Size = new System.Drawing.Size(86, 26);
            this.cmbUnit1.TabIndex = 0;
            this.cmbUnit1.SelectedIndexChanged += new System.EventHandler(this.cmbUnit1_SelectedValueChanged);
            // 
            // label7
            // 
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label7.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label7.Location = new System.Drawing.Point(0, 0);
            this.label7.Name = "label7";
            this.label7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label7.Size = new System.Drawing.Size(110, 20);
            this.label7.TabIndex = 1;
            this.label7.Text = "واحد شمارش :";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlUnit2
            // 
            this.pnlUnit2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(250)))), ((int)(((byte)(252)))));
            this.pnlUnit2.Controls.Add(this.lblUnit2);
            this.pnlUnit2.Controls.Add(this.fld_txtUnitValue2);
            this.pnlUnit2.Location = new System.Drawing.Point(14, 112);
            this.pnlUnit2.Name = "pnlUnit2";
            this.pnlUnit2.Size = new System.Drawing.Size(332, 42);
            this.pnlUnit2.TabIndex = 1;
            // 
            // lblUnit2
            // 
            this.lblUnit2.BackColor = System.Drawing.Color.Transparent;
            this.lblUnit2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblUnit2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.lblUnit2.Location = new System.Drawing.Point(112, 10);
            this.lblUnit2.Name = "lblUnit2";
            this.lblUnit2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblUnit2.Size = new System.Drawing.Size(212, 22);
            this.lblUnit2.TabIndex = 1;
            this.lblUnit2.Text = "ضریب واحد شمارش 2 :";
            this.lblUnit2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtUnitValue2
            // 
            this.fld_txtUnitValue2.Controls.Add(this.txtUnitValue2);
            this.fld_txtUnitValue2.Location = new System.Drawing.Point(8, 0);
            this.fld_txtUnitValue2.Name = "fld_txtUnitValue2";
            this.fld_txtUnitValue2.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtUnitValue2.Size = new System.Drawing.Size(96, 42);
            this.fld_txtUnitValue2.TabIndex = 0;
            // 
            // txtUnitValue2
            // 
            this.txtUnitValue2.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtUnitValue2.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtUnitValue2.DisableCopyAndPaste = false;
            this.txtUnitValue2.DisablePasteString = true;
            this.txtUnitValue2.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtUnitValue2.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtUnitValue2.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Int;
            this.txtUnitValue2.Is_Require = false;
            this.txtUnitValue2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtUnitValue2.Location = new System.Drawing.Point(8, 8);
            this.txtUnitValue2.Name = "txtUnitValue2";
            this.txtUnitValue2.NullableText = "0";
            this.txtUnitValue2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtUnitValue2.Size = new System.Drawing.Size(72, 22);
            this.txtUnitValue2.TabIndex = 0;
            this.txtUnitValue2.Text = "0";
            this.txtUnitValue2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtUnitValue2.WordWrap = false;
            // 
            // pnlUnit3
            // 
            this.pnlUnit3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(250)))), ((int)(((byte)(252)))));
            this.pnlUnit3.Controls.Add(this.label14);
            this.pnlUnit3.Controls.Add(this.fld_txtUnitValue3);
            this.pnlUnit3.Location = new System.Drawing.Point(14, 158);
            this.pnlUnit3.Name = "pnlUnit3";
            this.pnlUnit3.Size = new System.Drawing.Size(332, 42);
            this.pnlUnit3.TabIndex = 2;
            // 
            // label14
            // 
            this.label14.BackColor = System.Drawing.Color.Transparent;
            this.label14.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label14.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label14.Location = new System.Drawing.Point(112, 10);
            this.label14.Name = "label14";
            this.label14.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label14.Size = new System.Drawing.Size(212, 22);
            this.label14.TabIndex = 1;
            this.label14.Text = "ضریب واحد شمارش 3 :";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtUnitValue3
            // 
            this.fld_txtUnitValue3.Controls.Add(this.txtUnitValue3);
            this.fld_txtUnitValue3.Location = new System.Drawing.Point(8, 0);
            this.fld_txtUnitValue3.Name = "fld_txtUnitValue3";
            this.fld_txtUnitValue3.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtUnitValue3.Size = new System.Drawing.Size(96, 42);
            this.fld_txtUnitValue3.TabIndex = 0;
            // 
            // txtUnitValue3
            // 
            this.txtUnitValue3.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtUnitValue3.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtUnitValue3.DisableCopyAndPaste = false;
            this.txtUnitValue3.DisablePasteString = true;
            this.txtUnitValue3.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtUnitValue3.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtUnitValue3.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Int;
            this.txtUnitValue3.Is_Require = false;
            this.txtUnitValue3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtUnitValue3.Location = new System.Drawing.Point(8, 8);
            this.txtUnitValue3.Name = "txtUnitValue3";
            this.txtUnitValue3.NullableText = "0";
            this.txtUnitValue3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtUnitValue3.Size = new System.Drawing.Size(72, 22);
            this.txtUnitValue3.TabIndex = 0;
            this.txtUnitValue3.Text = "0";
            this.txtUnitValue3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtUnitValue3.WordWrap = false;
            // 
            // pagSerial
            // 
            this.pagSerial.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(250)))), ((int)(((byte)(252)))));
            this.pagSerial.Controls.Add(this.groupBox4);
            this.pagSerial.Controls.Add(this.grpCustomerIdExit);
            this.pagSerial.Controls.Add(this.grpCustomerIdEntry);
            this.pagSerial.Controls.Add(this.groupBox2);
            this.pagSerial.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.pagSerial.ItemSize = new System.Drawing.SizeF(130F, 38F);
            this.pagSerial.Location = new System.Drawing.Point(6, 44);
            this.pagSerial.Name = "pagSerial";
            this.pagSerial.Size = new System.Drawing.Size(784, 488);
            this.pagSerial.Text = "مشخصات سریال";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.BackColor = System.Drawing.Color.White;
            this.groupBox2.Controls.Add(this.chkSabteSerialEjbari);
            this.groupBox2.Controls.Add(this.chkShwoInOnlineList);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.fld_numSerialCaracterCount);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.fld_txtModelStart);
            this.groupBox2.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.groupBox2.Location = new System.Drawing.Point(394, 10);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(380, 184);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.Title = "مشخصات سریال";
            this.groupBox2.Enter += new System.EventHandler(this.groupBox2_Enter);
            // 
            // chkSabteSerialEjbari
            // 
            this.chkSabteSerialEjbari.Checked = true;
            this.chkSabteSerialEjbari.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSabteSerialEjbari.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkSabteSerialEjbari.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.chkSabteSerialEjbari.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.chkSabteSerialEjbari.Location = new System.Drawing.Point(16, 46);
            this.chkSabteSerialEjbari.Name = "chkSabteSerialEjbari";
            this.chkSabteSerialEjbari.Size = new System.Drawing.Size(348, 26);
            this.chkSabteSerialEjbari.TabIndex = 0;
            this.chkSabteSerialEjbari.Text = "ثبت سریال برای این کالا اجباری است";
            this.chkSabteSerialEjbari.UseVisualStyleBackColor = true;
            this.chkSabteSerialEjbari.CheckedChanged += new System.EventHandler(this.chkSabteSerialEjbari_CheckedChanged);
            // 
            // chkShwoInOnlineList
            // 
            this.chkShwoInOnlineList.Checked = true;
            this.chkShwoInOnlineList.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShwoInOnlineList.Cursor = System.Windows.Forms.Cursors.Hand;
            this.chkShwoInOnlineList.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.chkShwoInOnlineList.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.chkShwoInOnlineList.Location = new System.Drawing.Point(16, 74);
            this.chkShwoInOnlineList.Name = "chkShwoInOnlineList";
            this.chkShwoInOnlineList.Size = new System.Drawing.Size(348, 26);
            this.chkShwoInOnlineList.TabIndex = 1;
            this.chkShwoInOnlineList.Text = "نمایش در لیست فروش آنلاین";
            this.chkShwoInOnlineList.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label1.Location = new System.Drawing.Point(264, 106);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(100, 20);
            this.label1.TabIndex = 4;
            this.label1.Text = "طول بارکد :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_numSerialCaracterCount
            // 
            this.fld_numSerialCaracterCount.Controls.Add(this.numSerialCaracterCount);
            this.fld_numSerialCaracterCount.Location = new System.Drawing.Point(264, 128);
            this.fld_numSerialCaracterCount.Name = "fld_numSerialCaracterCount";
            this.fld_numSerialCaracterCount.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_numSerialCaracterCount.Size = new System.Drawing.Size(100, 42);
            this.fld_numSerialCaracterCount.TabIndex = 2;
            // 
            // numSerialCaracterCount
            // 
            this.numSerialCaracterCount.Font = new System.Drawing.Font("Tahoma", 11F);
            this.numSerialCaracterCount.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.numSerialCaracterCount.BackColor = System.Drawing.Color.White;
            this.numSerialCaracterCount.Location = new System.Drawing.Point(8, 8);
            this.numSerialCaracterCount.Name = "numSerialCaracterCount";
            this.numSerialCaracterCount.Size = new System.Drawing.Size(76, 22);
            this.numSerialCaracterCount.TabIndex = 2;
            this.numSerialCaracterCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label2.Location = new System.Drawing.Point(16, 106);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(236, 20);
            this.label2.TabIndex = 5;
            this.label2.Text = "شروع بارکد :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtModelStart
            // 
            this.fld_txtModelStart.Controls.Add(this.txtModelStart);
            this.fld_txtModelStart.Location = new System.Drawing.Point(16, 128);
            this.fld_txtModelStart.Name = "fld_txtModelStart";
            this.fld_txtModelStart.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtModelStart.Size = new System.Drawing.Size(236, 42);
            this.fld_txtModelStart.TabIndex = 3;
            // 
            // txtModelStart
            // 
            this.txtModelStart.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtModelStart.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtModelStart.DisableCopyAndPaste = false;
            this.txtModelStart.DisablePasteString = false;
            this.txtModelStart.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtModelStart.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtModelStart.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtModelStart.Is_Require = false;
            this.txtModelStart.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtModelStart.Location = new System.Drawing.Point(8, 8);
            this.txtModelStart.MaxLength = 10;
            this.txtModelStart.Name = "txtModelStart";
            this.txtModelStart.NullableText = "";
            this.txtModelStart.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtModelStart.Size = new System.Drawing.Size(212, 22);
            this.txtModelStart.TabIndex = 3;
            // 
            // grpCustomerIdEntry
            // 
            this.grpCustomerIdEntry.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grpCustomerIdEntry.BackColor = System.Drawing.Color.White;
            this.grpCustomerIdEntry.Controls.Add(this.ucCustomerSelect1);
            this.grpCustomerIdEntry.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.grpCustomerIdEntry.Location = new System.Drawing.Point(394, 206);
            this.grpCustomerIdEntry.Name = "grpCustomerIdEntry";
            this.grpCustomerIdEntry.Size = new System.Drawing.Size(380, 104);
            this.grpCustomerIdEntry.TabIndex = 1;
            this.grpCustomerIdEntry.Title = "حساب مرتبط با ورود این کالا";
            // 
            // ucCustomerSelect1
            // 
            this.ucCustomerSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucCustomerSelect1.CausesValidation = false;
            this.ucCustomerSelect1.CustomerCodeHeader = "کد شخص  :";
            this.ucCustomerSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucCustomerSelect1.Location = new System.Drawing.Point(6, 44);
            this.ucCustomerSelect1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ucCustomerSelect1.Name = "ucCustomerSelect1";
            this.ucCustomerSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucCustomerSelect1.Size = new System.Drawing.Size(367, 53);
            this.ucCustomerSelect1.TabIndex = 0;
            // 
            // grpCustomerIdExit
            // 
            this.grpCustomerIdExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grpCustomerIdExit.BackColor = System.Drawing.Color.White;
            this.grpCustomerIdExit.Controls.Add(this.ucCustomerSelect2);
            this.grpCustomerIdExit.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.grpCustomerIdExit.Location = new System.Drawing.Point(394, 322);
            this.grpCustomerIdExit.Name = "grpCustomerIdExit";
            this.grpCustomerIdExit.Size = new System.Drawing.Size(380, 104);
            this.grpCustomerIdExit.TabIndex = 2;
            this.grpCustomerIdExit.Title = "حساب مرتبط با خروج این کالا";
            this.grpCustomerIdExit.Visible = false;
            // 
            // ucCustomerSelect2
            // 
            this.ucCustomerSelect2.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucCustomerSelect2.CausesValidation = false;
            this.ucCustomerSelect2.CustomerCodeHeader = "کد شخص  :";
            this.ucCustomerSelect2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucCustomerSelect2.Location = new System.Drawing.Point(6, 44);
            this.ucCustomerSelect2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ucCustomerSelect2.Name = "ucCustomerSelect2";
            this.ucCustomerSelect2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucCustomerSelect2.Size = new System.Drawing.Size(367, 53);
            this.ucCustomerSelect2.TabIndex = 0;
            // 
            // groupBox4
            // 
            this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox4.BackColor = System.Drawing.Color.White;
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Controls.Add(this.fld_txtMoreSerial);
            this.groupBox4.Controls.Add(this.btnAdd);
            this.groupBox4.Controls.Add(this.btnCancelRow);
            this.groupBox4.Controls.Add(this.btnDeleteRow);
            this.groupBox4.Controls.Add(this.grdMoreSerial);
            this.groupBox4.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.groupBox4.Location = new System.Drawing.Point(10, 10);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(372, 428);
            this.groupBox4.TabIndex = 3;
            this.groupBox4.Title = "سریال مرتبط";
            this.groupBox4.Enter += new System.EventHandler(this.groupBox4_Enter);
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label6.Location = new System.Drawing.Point(132, 46);
            this.label6.Name = "label6";
            this.label6.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label6.Size = new System.Drawing.Size(224, 20);
            this.label6.TabIndex = 5;
            this.label6.Text = "شروع بارکد :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtMoreSerial
            // 
            this.fld_txtMoreSerial.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fld_txtMoreSerial.Controls.Add(this.txtMoreSerial);
            this.fld_txtMoreSerial.Location = new System.Drawing.Point(132, 68);
            this.fld_txtMoreSerial.Name = "fld_txtMoreSerial";
            this.fld_txtMoreSerial.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtMoreSerial.Size = new System.Drawing.Size(224, 42);
            this.fld_txtMoreSerial.TabIndex = 0;
            // 
            // txtMoreSerial
            // 
            this.txtMoreSerial.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtMoreSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtMoreSerial.DisableCopyAndPaste = false;
            this.txtMoreSerial.DisablePasteString = false;
            this.txtMoreSerial.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtMoreSerial.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtMoreSerial.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtMoreSerial.Is_Require = false;
            this.txtMoreSerial.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtMoreSerial.Location = new System.Drawing.Point(8, 8);
            this.txtMoreSerial.MaxLength = 10;
            this.txtMoreSerial.Name = "txtMoreSerial";
            this.txtMoreSerial.NullableText = "";
            this.txtMoreSerial.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtMoreSerial.Size = new System.Drawing.Size(200, 22);
            this.txtMoreSerial.TabIndex = 0;
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.BackColor = System.Drawing.Color.White;
            this.btnAdd.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAdd.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(213)))), ((int)(((byte)(225)))));
            this.btnAdd.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(246)))), ((int)(((byte)(255)))));
            this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
            this.btnAdd.Location = new System.Drawing.Point(92, 73);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(32, 31);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnCancelRow
            // 
            this.btnCancelRow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancelRow.BackColor = System.Drawing.Color.White;
            this.btnCancelRow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancelRow.Enabled = false;
            this.btnCancelRow.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(213)))), ((int)(((byte)(225)))));
            this.btnCancelRow.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(245)))), ((int)(((byte)(249)))));
            this.btnCancelRow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelRow.Image = global::BellaVan.Properties.Resources.redo1;
            this.btnCancelRow.Location = new System.Drawing.Point(54, 73);
            this.btnCancelRow.Name = "btnCancelRow";
            this.btnCancelRow.Size = new System.Drawing.Size(32, 31);
            this.btnCancelRow.TabIndex = 2;
            this.btnCancelRow.UseVisualStyleBackColor = false;
            // 
            // btnDeleteRow
            // 
            this.btnDeleteRow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeleteRow.BackColor = System.Drawing.Color.White;
            this.btnDeleteRow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleteRow.Enabled = false;
            this.btnDeleteRow.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(213)))), ((int)(((byte)(225)))));
            this.btnDeleteRow.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.btnDeleteRow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteRow.Image = global::BellaVan.Properties.Resources.delete2;
            this.btnDeleteRow.Location = new System.Drawing.Point(16, 73);
            this.btnDeleteRow.Name = "btnDeleteRow";
            this.btnDeleteRow.Size = new System.Drawing.Size(32, 31);
            this.btnDeleteRow.TabIndex = 3;
            this.btnDeleteRow.UseVisualStyleBackColor = false;
            // 
            // grdMoreSerial
            // 
            this.grdMoreSerial.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdMoreSerial.AutoSizeRows = true;
            this.grdMoreSerial.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditOnKeystrokeOrF2;
            this.grdMoreSerial.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.grdMoreSerial.Location = new System.Drawing.Point(16, 120);
            // 
            // 
            // 
            this.grdMoreSerial.MasterTemplate.AllowAddNewRow = false;
            this.grdMoreSerial.MasterTemplate.AllowDeleteRow = false;
            this.grdMoreSerial.MasterTemplate.AllowDragToGroup = false;
            this.grdMoreSerial.MasterTemplate.AutoGenerateColumns = false;
            this.grdMoreSerial.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "BarcodModel";
            gridViewTextBoxColumn1.HeaderText = "شروع بارکد";
            gridViewTextBoxColumn1.Name = "clmBarcodModel";
            gridViewTextBoxColumn1.Width = 253;
            gridViewTextBoxColumn1.WrapText = true;
            gridViewTextBoxColumn2.FieldName = "ID";
            gridViewTextBoxColumn2.HeaderText = "ID";
            gridViewTextBoxColumn2.IsVisible = false;
            gridViewTextBoxColumn2.Name = "ClmID";
            gridViewTextBoxColumn2.Width = 10;
            gridViewTextBoxColumn2.WrapText = true;
            this.grdMoreSerial.MasterTemplate.Columns.Add(gridViewTextBoxColumn1);
            this.grdMoreSerial.MasterTemplate.Columns.Add(gridViewTextBoxColumn2);
            this.grdMoreSerial.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdMoreSerial.Name = "grdMoreSerial";
            this.grdMoreSerial.ShowGroupPanel = false;
            this.grdMoreSerial.Size = new System.Drawing.Size(340, 292);
            this.grdMoreSerial.TabIndex = 4;
            this.grdMoreSerial.Text = "radGridView1";
            ((Telerik.WinControls.RadControl)(this.grdMoreSerial)).ThemeName = "Office2013Light";
            this.grdMoreSerial.Click += new System.EventHandler(this.radGridView2_Click);
            // 
            // pagUnitPrice
            // 
            this.pagUnitPrice.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(250)))), ((int)(((byte)(252)))));
            this.pagUnitPrice.Controls.Add(this.cardPrices);
            this.pagUnitPrice.Controls.Add(this.groupBox3);
            this.pagUnitPrice.Controls.Add(this.groupBox1);
            this.pagUnitPrice.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.pagUnitPrice.ItemSize = new System.Drawing.SizeF(130F, 38F);
            this.pagUnitPrice.Location = new System.Drawing.Point(6, 44);
            this.pagUnitPrice.Name = "pagUnitPrice";
            this.pagUnitPrice.Size = new System.Drawing.Size(784, 488);
            this.pagUnitPrice.Text = "مبلغ فروش";
            this.pagUnitPrice.Paint += new System.Windows.Forms.PaintEventHandler(this.pagUnitPrice_Paint);
            // 
            // cardPrices
            // 
            this.cardPrices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cardPrices.BackColor = System.Drawing.Color.White;
            this.cardPrices.Controls.Add(this.label17);
            this.cardPrices.Controls.Add(this.fld_txtCooperationUnitPrice);
            this.cardPrices.Controls.Add(this.label19);
            this.cardPrices.Controls.Add(this.fld_txtMajorUnitPrice);
            this.cardPrices.Controls.Add(this.label20);
            this.cardPrices.Controls.Add(this.fld_txtAgencyUnitPrice);
            this.cardPrices.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.cardPrices.Location = new System.Drawing.Point(10, 10);
            this.cardPrices.Name = "cardPrices";
            this.cardPrices.Size = new System.Drawing.Size(764, 122);
            this.cardPrices.TabIndex = 0;
            this.cardPrices.Title = "قیمت فروش";
            // 
            // label17
            // 
            this.label17.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label17.BackColor = System.Drawing.Color.Transparent;
            this.label17.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label17.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label17.Location = new System.Drawing.Point(512, 46);
            this.label17.Name = "label17";
            this.label17.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label17.Size = new System.Drawing.Size(236, 20);
            this.label17.TabIndex = 3;
            this.label17.Text = "فی فروش همکاری :";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtCooperationUnitPrice
            // 
            this.fld_txtCooperationUnitPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fld_txtCooperationUnitPrice.Controls.Add(this.txtCooperationUnitPrice);
            this.fld_txtCooperationUnitPrice.Location = new System.Drawing.Point(512, 68);
            this.fld_txtCooperationUnitPrice.Name = "fld_txtCooperationUnitPrice";
            this.fld_txtCooperationUnitPrice.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtCooperationUnitPrice.Size = new System.Drawing.Size(236, 42);
            this.fld_txtCooperationUnitPrice.TabIndex = 0;
            // 
            // txtCooperationUnitPrice
            // 
            this.txtCooperationUnitPrice.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtCooperationUnitPrice.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtCooperationUnitPrice.DisableCopyAndPaste = false;
            this.txtCooperationUnitPrice.DisablePasteString = false;
            this.txtCooperationUnitPrice.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtCooperationUnitPrice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.txtCooperationUnitPrice.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtCooperationUnitPrice.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Money;
            this.txtCooperationUnitPrice.Is_Require = false;
            this.txtCooperationUnitPrice.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtCooperationUnitPrice.Location = new System.Drawing.Point(8, 8);
            this.txtCooperationUnitPrice.Name = "txtCooperationUnitPrice";
            this.txtCooperationUnitPrice.NullableText = "";
            this.txtCooperationUnitPrice.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtCooperationUnitPrice.Size = new System.Drawing.Size(212, 22);
            this.txtCooperationUnitPrice.TabIndex = 0;
            // 
            // label19
            // 
            this.label19.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label19.BackColor = System.Drawing.Color.Transparent;
            this.label19.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label19.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label19.Location = new System.Drawing.Point(264, 46);
            this.label19.Name = "label19";
            this.label19.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label19.Size = new System.Drawing.Size(236, 20);
            this.label19.TabIndex = 4;
            this.label19.Text = "فی فروش عمده :";
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtMajorUnitPrice
            // 
            this.fld_txtMajorUnitPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fld_txtMajorUnitPrice.Controls.Add(this.txtMajorUnitPrice);
            this.fld_txtMajorUnitPrice.Location = new System.Drawing.Point(264, 68);
            this.fld_txtMajorUnitPrice.Name = "fld_txtMajorUnitPrice";
            this.fld_txtMajorUnitPrice.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtMajorUnitPrice.Size = new System.Drawing.Size(236, 42);
            this.fld_txtMajorUnitPrice.TabIndex = 1;
            // 
            // txtMajorUnitPrice
            // 
            this.txtMajorUnitPrice.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtMajorUnitPrice.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtMajorUnitPrice.DisableCopyAndPaste = false;
            this.txtMajorUnitPrice.DisablePasteString = false;
            this.txtMajorUnitPrice.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtMajorUnitPrice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.txtMajorUnitPrice.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtMajorUnitPrice.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Money;
            this.txtMajorUnitPrice.Is_Require = false;
            this.txtMajorUnitPrice.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtMajorUnitPrice.Location = new System.Drawing.Point(8, 8);
            this.txtMajorUnitPrice.Name = "txtMajorUnitPrice";
            this.txtMajorUnitPrice.NullableText = "";
            this.txtMajorUnitPrice.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtMajorUnitPrice.Size = new System.Drawing.Size(212, 22);
            this.txtMajorUnitPrice.TabIndex = 1;
            // 
            // label20
            // 
            this.label20.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label20.BackColor = System.Drawing.Color.Transparent;
            this.label20.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label20.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label20.Location = new System.Drawing.Point(16, 46);
            this.label20.Name = "label20";
            this.label20.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label20.Size = new System.Drawing.Size(236, 20);
            this.label20.TabIndex = 5;
            this.label20.Text = "فی فروش نمایندگی :";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtAgencyUnitPrice
            // 
            this.fld_txtAgencyUnitPrice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fld_txtAgencyUnitPrice.Controls.Add(this.txtAgencyUnitPrice);
            this.fld_txtAgencyUnitPrice.Location = new System.Drawing.Point(16, 68);
            this.fld_txtAgencyUnitPrice.Name = "fld_txtAgencyUnitPrice";
            this.fld_txtAgencyUnitPrice.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtAgencyUnitPrice.Size = new System.Drawing.Size(236, 42);
            this.fld_txtAgencyUnitPrice.TabIndex = 2;
            // 
            // txtAgencyUnitPrice
            // 
            this.txtAgencyUnitPrice.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtAgencyUnitPrice.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtAgencyUnitPrice.DisableCopyAndPaste = false;
            this.txtAgencyUnitPrice.DisablePasteString = false;
            this.txtAgencyUnitPrice.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtAgencyUnitPrice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.txtAgencyUnitPrice.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtAgencyUnitPrice.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Money;
            this.txtAgencyUnitPrice.Is_Require = false;
            this.txtAgencyUnitPrice.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtAgencyUnitPrice.Location = new System.Drawing.Point(8, 8);
            this.txtAgencyUnitPrice.Name = "txtAgencyUnitPrice";
            this.txtAgencyUnitPrice.NullableText = "";
            this.txtAgencyUnitPrice.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtAgencyUnitPrice.Size = new System.Drawing.Size(212, 22);
            this.txtAgencyUnitPrice.TabIndex = 2;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.BackColor = System.Drawing.Color.White;
            this.groupBox3.Controls.Add(this.label21);
            this.groupBox3.Controls.Add(this.fld_txtUnitPriceAddInSales);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Controls.Add(this.fld_mnuPercent);
            this.groupBox3.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.groupBox3.Location = new System.Drawing.Point(394, 142);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(380, 122);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.Title = "افزایش قیمت فروش نسبت به خرید";
            // 
            // label21
            // 
            this.label21.BackColor = System.Drawing.Color.Transparent;
            this.label21.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label21.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label21.Location = new System.Drawing.Point(128, 46);
            this.label21.Name = "label21";
            this.label21.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label21.Size = new System.Drawing.Size(236, 20);
            this.label21.TabIndex = 2;
            this.label21.Text = "مبلغ :";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtUnitPriceAddInSales
            // 
            this.fld_txtUnitPriceAddInSales.Controls.Add(this.txtUnitPriceAddInSales);
            this.fld_txtUnitPriceAddInSales.Location = new System.Drawing.Point(128, 68);
            this.fld_txtUnitPriceAddInSales.Name = "fld_txtUnitPriceAddInSales";
            this.fld_txtUnitPriceAddInSales.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtUnitPriceAddInSales.Size = new System.Drawing.Size(236, 42);
            this.fld_txtUnitPriceAddInSales.TabIndex = 0;
            // 
            // txtUnitPriceAddInSales
            // 
            this.txtUnitPriceAddInSales.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtUnitPriceAddInSales.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtUnitPriceAddInSales.DisableCopyAndPaste = false;
            this.txtUnitPriceAddInSales.DisablePasteString = false;
            this.txtUnitPriceAddInSales.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtUnitPriceAddInSales.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.txtUnitPriceAddInSales.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtUnitPriceAddInSales.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Money;
            this.txtUnitPriceAddInSales.Is_Require = false;
            this.txtUnitPriceAddInSales.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtUnitPriceAddInSales.Location = new System.Drawing.Point(8, 8);
            this.txtUnitPriceAddInSales.Name = "txtUnitPriceAddInSales";
            this.txtUnitPriceAddInSales.NullableText = "";
            this.txtUnitPriceAddInSales.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtUnitPriceAddInSales.Size = new System.Drawing.Size(212, 22);
            this.txtUnitPriceAddInSales.TabIndex = 0;
            // 
            // label9
            // 
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label9.Location = new System.Drawing.Point(16, 46);
            this.label9.Name = "label9";
            this.label9.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label9.Size = new System.Drawing.Size(100, 20);
            this.label9.TabIndex = 3;
            this.label9.Text = "درصد :";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_mnuPercent
            // 
            this.fld_mnuPercent.Controls.Add(this.mnuPercent);
            this.fld_mnuPercent.Location = new System.Drawing.Point(16, 68);
            this.fld_mnuPercent.Name = "fld_mnuPercent";
            this.fld_mnuPercent.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_mnuPercent.Size = new System.Drawing.Size(100, 42);
            this.fld_mnuPercent.TabIndex = 1;
            // 
            // mnuPercent
            // 
            this.mnuPercent.Font = new System.Drawing.Font("Tahoma", 11F);
            this.mnuPercent.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mnuPercent.BackColor = System.Drawing.Color.White;
            this.mnuPercent.Location = new System.Drawing.Point(8, 8);
            this.mnuPercent.Name = "mnuPercent";
            this.mnuPercent.Size = new System.Drawing.Size(76, 22);
            this.mnuPercent.TabIndex = 1;
            this.mnuPercent.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.BackColor = System.Drawing.Color.White;
            this.groupBox1.Controls.Add(this.label27);
            this.groupBox1.Controls.Add(this.fld_txtProductDiscountAmount);
            this.groupBox1.Controls.Add(this.label30);
            this.groupBox1.Controls.Add(this.fld_txtProductDiscountAmountPercent);
            this.groupBox1.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.groupBox1.Location = new System.Drawing.Point(10, 142);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(372, 122);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.Title = "تخفیف در هنگام فروش";
            // 
            // label27
            // 
            this.label27.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label27.BackColor = System.Drawing.Color.Transparent;
            this.label27.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label27.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label27.Location = new System.Drawing.Point(120, 46);
            this.label27.Name = "label27";
            this.label27.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label27.Size = new System.Drawing.Size(236, 20);
            this.label27.TabIndex = 2;
            this.label27.Text = "مبلغ تخفیف در فروش :";
            this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtProductDiscountAmount
            // 
            this.fld_txtProductDiscountAmount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fld_txtProductDiscountAmount.Controls.Add(this.txtProductDiscountAmount);
            this.fld_txtProductDiscountAmount.Location = new System.Drawing.Point(120, 68);
            this.fld_txtProductDiscountAmount.Name = "fld_txtProductDiscountAmount";
            this.fld_txtProductDiscountAmount.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtProductDiscountAmount.Size = new System.Drawing.Size(236, 42);
            this.fld_txtProductDiscountAmount.TabIndex = 0;
            // 
            // txtProductDiscountAmount
            // 
            this.txtProductDiscountAmount.Back_Color_On_Focuse = System.Drawing.Color.White;
            this.txtProductDiscountAmount.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtProductDiscountAmount.DisableCopyAndPaste = false;
            this.txtProductDiscountAmount.DisablePasteString = false;
            this.txtProductDiscountAmount.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtProductDiscountAmount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(24)))), ((int)(((byte)(39)))));
            this.txtProductDiscountAmount.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtProductDiscountAmount.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Money;
            this.txtProductDiscountAmount.Is_Require = false;
            this.txtProductDiscountAmount.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProductDiscountAmount.Location = new System.Drawing.Point(8, 8);
            this.txtProductDiscountAmount.Name = "txtProductDiscountAmount";
            this.txtProductDiscountAmount.NullableText = "";
            this.txtProductDiscountAmount.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtProductDiscountAmount.Size = new System.Drawing.Size(212, 22);
            this.txtProductDiscountAmount.TabIndex = 0;
            // 
            // label30
            // 
            this.label30.BackColor = System.Drawing.Color.Transparent;
            this.label30.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label30.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(85)))), ((int)(((byte)(99)))));
            this.label30.Location = new System.Drawing.Point(16, 46);
            this.label30.Name = "label30";
            this.label30.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label30.Size = new System.Drawing.Size(92, 20);
            this.label30.TabIndex = 3;
            this.label30.Text = "درصد :";
            this.label30.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fld_txtProductDiscountAmountPercent
            // 
            this.fld_txtProductDiscountAmountPercent.Controls.Add(this.txtProductDiscountAmountPercent);
            this.fld_txtProductDiscountAmountPercent.Location = new System.Drawing.Point(16, 68);
            this.fld_txtProductDiscountAmountPercent.Name = "fld_txtProductDiscountAmountPercent";
            this.fld_txtProductDiscountAmountPercent.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.fld_txtProductDiscountAmountPercent.Size = new System.Drawing.Size(92, 42);
            this.fld_txtProductDiscountAmountPercent.TabIndex = 1;
            // 
            // txtProductDiscountAmountPercent
            // 
            this.txtProductDiscountAmountPercent.Font = new System.Drawing.Font("Tahoma", 11F);
            this.txtProductDiscountAmountPercent.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtProductDiscountAmountPercent.BackColor = System.Drawing.Color.White;
            this.txtProductDiscountAmountPercent.Location = new System.Drawing.Point(8, 8);
            this.txtProductDiscountAmountPercent.Name = "txtProductDiscountAmountPercent";
            this.txtProductDiscountAmountPercent.Size = new System.Drawing.Size(68, 22);
            this.txtProductDiscountAmountPercent.TabIndex = 1;
            this.txtProductDiscountAmountPercent.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // pagVisitor
            // 
            this.pagVisitor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(250)))), ((int)(((byte)(252)))));
            this.pagVisitor.Controls.Add(this.grdSalesMan);
            this.pagVisitor.Controls.Add(this.lblVisitorHint);
            this.pagVisitor.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.pagVisitor.ItemSize = new System.Drawing.SizeF(130F, 38F);
            this.pagVisitor.Location = new System.Drawing.Point(6, 44);
            this.pagVisitor.Name = "pagVisitor";
            this.pagVisitor.Padding = new System.Windows.Forms.Padding(10);
            this.pagVisitor.Size = new System.Drawing.Size(784, 488);
            this.pagVisitor.Text = "سهم فروشندگان";
            // 
            // grdSalesMan
            // 
            this.grdSalesMan.AutoSizeRows = true;
            this.grdSalesMan.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditOnKeystrokeOrF2;
            this.grdSalesMan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdSalesMan.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.grdSalesMan.Location = new System.Drawing.Point(10, 44);
            // 
            // 
            // 
            this.grdSalesMan.MasterTemplate.AllowAddNewRow = false;
            this.grdSalesMan.MasterTemplate.AllowDeleteRow = false;
            this.grdSalesMan.MasterTemplate.AllowDragToGroup = false;
            this.grdSalesMan.MasterTemplate.AutoGenerateColumns = false;
            this.grdSalesMan.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn3.FieldName = "RowIndex";
            gridViewTextBoxColumn3.HeaderText = "شماره ردیف";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmRowIndex";
            gridViewTextBoxColumn3.Width = 47;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewTextBoxColumn4.FieldName = "SalesManName";
            gridViewTextBoxColumn4.HeaderText = "کارشناس فروش";
            gridViewTextBoxColumn4.Name = "clmSalesManName";
            gridViewTextBoxColumn4.Width = 219;
            gridViewTextBoxColumn4.WrapText = true;
            gridViewTextBoxColumn5.FieldName = "SalesManID";
            gridViewTextBoxColumn5.HeaderText = "SalesManID";
            gridViewTextBoxColumn5.IsVisible = false;
            gridViewTextBoxColumn5.Name = "clmSalesManID";
            gridViewTextBoxColumn5.Width = 10;
            gridViewTextBoxColumn5.WrapText = true;
            gridViewDecimalColumn1.DataEditFormatString = "{0:#,#.##}";
            gridViewDecimalColumn1.FormatString = "{0:#,#.##}";
            gridViewDecimalColumn1.HeaderText = "درصد از فروش";
            gridViewDecimalColumn1.Name = "clmPercentOfSales";
            gridViewDecimalColumn1.Width = 55;
            gridViewDecimalColumn1.WrapText = true;
            gridViewDecimalColumn2.DataEditFormatString = "{0:#,#.##}";
            gridViewDecimalColumn2.FormatString = "{0:#,#.##}";
            gridViewDecimalColumn2.HeaderText = "درصد از سود فروش";
            gridViewDecimalColumn2.Name = "clmPercentOfProfit";
            gridViewDecimalColumn2.ThousandsSeparator = true;
            gridViewDecimalColumn2.Width = 74;
            gridViewDecimalColumn2.WrapText = true;
            gridViewDecimalColumn3.DataEditFormatString = "{0:#,###0.####}";
            gridViewDecimalColumn3.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn3.HeaderText = "مبلغی";
            gridViewDecimalColumn3.Name = "clmSalesManShareToamAmount";
            gridViewDecimalColumn3.ThousandsSeparator = true;
            gridViewDecimalColumn3.Width = 113;
            gridViewDecimalColumn3.WrapText = true;
            gridViewDecimalColumn4.DataEditFormatString = "{0:#,#.##}";
            gridViewDecimalColumn4.FormatString = "{0:#,#.##}";
            gridViewDecimalColumn4.HeaderText = "درصد نمایندگی";
            gridViewDecimalColumn4.Name = "ProfitPercentOfRepresentation";
            gridViewDecimalColumn4.Width = 67;
            gridViewDecimalColumn4.WrapText = true;
            this.grdSalesMan.MasterTemplate.Columns.Add(gridViewTextBoxColumn3);
            this.grdSalesMan.MasterTemplate.Columns.Add(gridViewTextBoxColumn4);
            this.grdSalesMan.MasterTemplate.Columns.Add(gridViewTextBoxColumn5);
            this.grdSalesMan.MasterTemplate.Columns.Add(gridViewDecimalColumn1);
            this.grdSalesMan.MasterTemplate.Columns.Add(gridViewDecimalColumn2);
            this.grdSalesMan.MasterTemplate.Columns.Add(gridViewDecimalColumn3);
            this.grdSalesMan.MasterTemplate.Columns.Add(gridViewDecimalColumn4);
            this.grdSalesMan.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdSalesMan.Name = "grdSalesMan";
            this.grdSalesMan.ShowGroupPanel = false;
            this.grdSalesMan.Size = new System.Drawing.Size(764, 394);
            this.grdSalesMan.TabIndex = 0;
            this.grdSalesMan.Text = "radGridView1";
            ((Telerik.WinControls.RadControl)(this.grdSalesMan)).ThemeName = "Office2013Light";
            this.grdSalesMan.CellBeginEdit += new Telerik.WinControls.UI.GridViewCellCancelEventHandler(this.grdSalesMan_CellBeginEdit);
            // 
            // lblVisitorHint
            // 
            this.lblVisitorHint.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblVisitorHint.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblVisitorHint.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(116)))), ((int)(((byte)(139)))));
            this.lblVisitorHint.Location = new System.Drawing.Point(10, 10);
            this.lblVisitorHint.Name = "lblVisitorHint";
            this.lblVisitorHint.Size = new System.Drawing.Size(764, 34);
            this.lblVisitorHint.TabIndex = 1;
            this.lblVisitorHint.Text = "سهم هر کارشناس فروش را به صورت درصد از فروش، درصد از سود یا مبلغ ثابت وارد کنید." +
    "";
            this.lblVisitorHint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlHiddenHost
            // 
            this.pnlHiddenHost.Controls.Add(this.cmbProductDocumentType);
            this.pnlHiddenHost.Controls.Add(this.radGridView1);
            this.pnlHiddenHost.Controls.Add(this.button1);
            this.pnlHiddenHost.Controls.Add(this.ucProductGroupSelect1);
            this.pnlHiddenHost.Location = new System.Drawing.Point(8, 8);
            this.pnlHiddenHost.Name = "pnlHiddenHost";
            this.pnlHiddenHost.Size = new System.Drawing.Size(240, 80);
            this.pnlHiddenHost.TabIndex = 2;
            this.pnlHiddenHost.TabStop = false;
            this.pnlHiddenHost.Visible = false;
            // 
            // cmbProductDocumentType
            // 
            this.cmbProductDocumentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbProductDocumentType.FormattingEnabled = true;
            this.cmbProductDocumentType.Items.AddRange(new object[] {
            "تعریف کالای جدید",
            "اصلاح مشخصات کالا",
            "مشاهده مشخصات کالا"});
            this.cmbProductDocumentType.Location = new System.Drawing.Point(0, 0);
            this.cmbProductDocumentType.Name = "cmbProductDocumentType";
            this.cmbProductDocumentType.Size = new System.Drawing.Size(120, 28);
            this.cmbProductDocumentType.TabIndex = 0;
            this.cmbProductDocumentType.SelectedIndexChanged += new System.EventHandler(this.cmbProductDocumentType_SelectedIndexChanged);
            this.cmbProductDocumentType.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbProductDocumentType_KeyDown);
            this.cmbProductDocumentType.Validating += new System.ComponentModel.CancelEventHandler(this.cmbProductDocumentType_Validating);
            // 
            // radGridView1
            // 
            this.radGridView1.AutoSizeRows = true;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.radGridView1.Location = new System.Drawing.Point(0, 30);
            // 
            // 
            // 
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowDeleteRow = false;
            this.radGridView1.MasterTemplate.AllowDragToGroup = false;
            this.radGridView1.MasterTemplate.AllowEditRow = false;
            this.radGridView1.MasterTemplate.AutoGenerateColumns = false;
            this.radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn10.FieldName = "ProductName";
            gridViewTextBoxColumn10.HeaderText = "نام کالا";
            gridViewTextBoxColumn10.Name = "clmProductName";
            gridViewTextBoxColumn10.Width = 30;
            gridViewTextBoxColumn10.WrapText = true;
            gridViewTextBoxColumn11.FieldName = "ProductSerial";
            gridViewTextBoxColumn11.HeaderText = "کد فنی کالا";
            gridViewTextBoxColumn11.Name = "clmProductSerial";
            gridViewTextBoxColumn11.Width = 19;
            gridViewTextBoxColumn11.WrapText = true;
            gridViewTextBoxColumn12.FieldName = "ProductID";
            gridViewTextBoxColumn12.HeaderText = "ProductID";
            gridViewTextBoxColumn12.IsVisible = false;
            gridViewTextBoxColumn12.Name = "clmProductid";
            gridViewTextBoxColumn12.VisibleInColumnChooser = false;
            gridViewTextBoxColumn12.WrapText = true;
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn10);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn11);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn12);
            this.radGridView1.MasterTemplate.EnableGrouping = false;
            this.radGridView1.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
            new Telerik.WinControls.Data.SortDescriptor("clmFactoryName", System.ComponentModel.ListSortDirection.Ascending)});
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.Size = new System.Drawing.Size(120, 50);
            this.radGridView1.TabIndex = 1;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.radGridView1_CellDoubleClick);
            this.radGridView1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.radGridView1_PreviewKeyDown);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(124, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // ucProductGroupSelect1
            // 
            this.ucProductGroupSelect1.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.ucProductGroupSelect1.CausesValidation = false;
            this.ucProductGroupSelect1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.ucProductGroupSelect1.Location = new System.Drawing.Point(124, 26);
            this.ucProductGroupSelect1.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.ucProductGroupSelect1.Name = "ucProductGroupSelect1";
            this.ucProductGroupSelect1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.ucProductGroupSelect1.Size = new System.Drawing.Size(154, 66);
            this.ucProductGroupSelect1.TabIndex = 3;
            this.ucProductGroupSelect1.Visible = false;
            this.ucProductGroupSelect1.Leave += new System.EventHandler(this.ucProductGroupSelect1_Leave);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.cardPlacement);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(8, 8);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.panel3.Size = new System.Drawing.Size(796, 66);
            this.panel3.TabIndex = 0;
            // 
            // cardPlacement
            // 
            this.cardPlacement.BackColor = System.Drawing.Color.White;
            this.cardPlacement.Controls.Add(this.lblLastProduct);
            this.cardPlacement.Controls.Add(this.optSubGroup);
            this.cardPlacement.Controls.Add(this.optMainGroup);
            this.cardPlacement.Controls.Add(this.lblPlacement);
            this.cardPlacement.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cardPlacement.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.cardPlacement.Location = new System.Drawing.Point(0, 0);
            this.cardPlacement.Name = "cardPlacement";
            this.cardPlacement.Size = new System.Drawing.Size(796, 56);
            this.cardPlacement.TabIndex = 0;
            // 
            // lblLastProduct
            // 
            this.lblLastProduct.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblLastProduct.AutoEllipsis = true;
            this.lblLastProduct.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(250)))), ((int)(((byte)(252)))));
            this.lblLastProduct.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblLastProduct.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(85)))), ((int)(((byte)(105)))));
            this.lblLastProduct.Location = new System.Drawing.Point(8, 8);
            this.lblLastProduct.Name = "lblLastProduct";
            this.lblLastProduct.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.lblLastProduct.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblLastProduct.Size = new System.Drawing.Size(426, 32);
            this.lblLastProduct.TabIndex = 3;
            this.lblLastProduct.Text = "آخرین کالا تعریف شده در این گروه :";
            this.lblLastProduct.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // optSubGroup
            // 
            this.optSubGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.optSubGroup.Appearance = System.Windows.Forms.Appearance.Button;
            this.optSubGroup.BackColor = System.Drawing.Color.White;
            this.optSubGroup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.optSubGroup.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(213)))), ((int)(((byte)(225)))));
            this.optSubGroup.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(234)))), ((int)(((byte)(254)))));
            this.optSubGroup.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(245)))), ((int)(((byte)(249)))));
            this.optSubGroup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.optSubGroup.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.optSubGroup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(41)))), ((int)(((byte)(59)))));
            this.optSubGroup.Location = new System.Drawing.Point(452, 8);
            this.optSubGroup.Name = "optSubGroup";
            this.optSubGroup.Size = new System.Drawing.Size(116, 32);
            this.optSubGroup.TabIndex = 1;
            this.optSubGroup.TabStop = true;
            this.optSubGroup.Text = "گروه فرعی";
            this.optSubGroup.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.optSubGroup.UseVisualStyleBackColor = false;
            this.optSubGroup.CheckedChanged += new System.EventHandler(this.optSubGroup_CheckedChanged);
            this.optSubGroup.MouseDown += new System.Windows.Forms.MouseEventHandler(this.optSubGroup_MouseDown);
            this.optSubGroup.MouseClick += new System.Windows.Forms.MouseEventHandler(this.optSubGroup_MouseClick);
            this.optSubGroup.KeyDown += new System.Windows.Forms.KeyEventHandler(this.optSubGroup_KeyDown);
            this.optSubGroup.KeyUp += new System.Windows.Forms.KeyEventHandler(this.optSubGroup_KeyUp);
            // 
            // optMainGroup
            // 
            this.optMainGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.optMainGroup.Appearance = System.Windows.Forms.Appearance.Button;
            this.optMainGroup.BackColor = System.Drawing.Color.White;
            this.optMainGroup.Checked = true;
            this.optMainGroup.Cursor = System.Windows.Forms.Cursors.Hand;
            this.optMainGroup.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(213)))), ((int)(((byte)(225)))));
            this.optMainGroup.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(234)))), ((int)(((byte)(254)))));
            this.optMainGroup.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(245)))), ((int)(((byte)(249)))));
            this.optMainGroup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.optMainGroup.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.optMainGroup.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(41)))), ((int)(((byte)(59)))));
            this.optMainGroup.Location = new System.Drawing.Point(570, 8);
            this.optMainGroup.Name = "optMainGroup";
            this.optMainGroup.Size = new System.Drawing.Size(116, 32);
            this.optMainGroup.TabIndex = 0;
            this.optMainGroup.TabStop = true;
            this.optMainGroup.Text = "گروه اصلی";
            this.optMainGroup.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.optMainGroup.UseVisualStyleBackColor = false;
            this.optMainGroup.CheckedChanged += new System.EventHandler(this.optMainGroup_CheckedChanged);
            this.optMainGroup.KeyDown += new System.Windows.Forms.KeyEventHandler(this.optMainGroup_KeyDown);
            // 
            // lblPlacement
            // 
            this.lblPlacement.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPlacement.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblPlacement.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(41)))), ((int)(((byte)(55)))));
            this.lblPlacement.Location = new System.Drawing.Point(692, 8);
            this.lblPlacement.Name = "lblPlacement";
            this.lblPlacement.Size = new System.Drawing.Size(92, 32);
            this.lblPlacement.TabIndex = 2;
            this.lblPlacement.Text = "معرفی در :";
            this.lblPlacement.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmProduct
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(245)))), ((int)(((byte)(249)))));
            this.ClientSize = new System.Drawing.Size(820, 760);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.pnlFooter);
            this.Controls.Add(this.pnlHeader);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.MaximizeBox = true;
            this.MinimumSize = new System.Drawing.Size(560, 420);
            this.Name = "frmProduct";
            this.Tag = "save";
            this.Text = "مدیریت کالا";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmProduct_FormClosing);
            this.Load += new System.EventHandler(this.frmProduct_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmProduct_KeyDown);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeaderText.ResumeLayout(false);
            this.pnlFooter.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.pnlBody.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radPageView1)).EndInit();
            this.radPageView1.ResumeLayout(false);
            this.pagProductProperty.ResumeLayout(false);
            this.cardBasic.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.pnlSelectFactroyInProductDefine.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.cardImage.ResumeLayout(false);
            this.cardStock.ResumeLayout(false);
            this.cardStock.PerformLayout();
            this.cardUnits.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.pnlUnit3_Unit.ResumeLayout(false);
            this.pnlUnit2_Unit.ResumeLayout(false);
            this.panel13.ResumeLayout(false);
            this.pnlUnit2.ResumeLayout(false);
            this.pnlUnit2.PerformLayout();
            this.pnlUnit3.ResumeLayout(false);
            this.pnlUnit3.PerformLayout();
            this.pagSerial.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSerialCaracterCount)).EndInit();
            this.grpCustomerIdEntry.ResumeLayout(false);
            this.grpCustomerIdExit.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdMoreSerial.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdMoreSerial)).EndInit();
            this.pagUnitPrice.ResumeLayout(false);
            this.cardPrices.ResumeLayout(false);
            this.cardPrices.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mnuPercent)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtProductDiscountAmountPercent)).EndInit();
            this.pagVisitor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdSalesMan.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSalesMan)).EndInit();
            this.pnlHiddenHost.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.panel3.ResumeLayout(false);
            this.cardPlacement.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
