namespace BellaVan
{
    partial class frmMoghayerateSerial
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
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn1 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn5 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn6 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn7 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn8 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn9 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn10 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn11 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn12 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewCheckBoxColumn gridViewCheckBoxColumn1 = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
            Telerik.WinControls.UI.GridViewCheckBoxColumn gridViewCheckBoxColumn2 = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn13 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn14 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn15 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn16 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn17 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn18 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn19 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn1 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn2 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn3 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn4 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMoghayerateSerial));
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuSerialExist = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuNewTotalExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAny = new System.Windows.Forms.ToolStripMenuItem();
            this.grdMoghayeratDetails = new Telerik.WinControls.UI.RadGridView();
            this.grdSerialList = new Telerik.WinControls.UI.RadGridView();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnPrint = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveSerialToFile = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.cmbMoghayeratType = new ObvaVo.Windows.Forms.ComboBox();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdMoghayeratDetails)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdMoghayeratDetails.MasterTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList.MasterTemplate)).BeginInit();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSerialExist,
            this.mnuNewTotalExit,
            this.mnuAny});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(287, 70);
            // 
            // mnuSerialExist
            // 
            this.mnuSerialExist.Name = "mnuSerialExist";
            this.mnuSerialExist.Size = new System.Drawing.Size(286, 22);
            this.mnuSerialExist.Text = "سریال هایی که در لیست آمار موجود قرار دارند";
            // 
            // mnuNewTotalExit
            // 
            this.mnuNewTotalExit.Name = "mnuNewTotalExit";
            this.mnuNewTotalExit.Size = new System.Drawing.Size(286, 22);
            this.mnuNewTotalExit.Text = "سریال هایی که در لیست آمار جدید قرار دارند";
            // 
            // mnuAny
            // 
            this.mnuAny.Name = "mnuAny";
            this.mnuAny.Size = new System.Drawing.Size(286, 22);
            this.mnuAny.Text = "کلیه سریال ها";
            // 
            // grdMoghayeratDetails
            // 
            this.grdMoghayeratDetails.AutoGenerateHierarchy = true;
            this.grdMoghayeratDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdMoghayeratDetails.EnableCustomFiltering = true;
            this.grdMoghayeratDetails.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grdMoghayeratDetails.Location = new System.Drawing.Point(0, 306);
            this.grdMoghayeratDetails.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.grdMoghayeratDetails.MasterTemplate.AllowAddNewRow = false;
            this.grdMoghayeratDetails.MasterTemplate.AllowCellContextMenu = false;
            this.grdMoghayeratDetails.MasterTemplate.AllowDeleteRow = false;
            this.grdMoghayeratDetails.MasterTemplate.AllowEditRow = false;
            this.grdMoghayeratDetails.MasterTemplate.AutoExpandGroups = true;
            gridViewTextBoxColumn1.FieldName = "ProductID";
            gridViewTextBoxColumn1.HeaderText = "ProductID";
            gridViewTextBoxColumn1.IsVisible = false;
            gridViewTextBoxColumn1.Name = "clmProductID";
            gridViewTextBoxColumn2.FieldName = "FactoryName";
            gridViewTextBoxColumn2.HeaderText = "نام شرکت";
            gridViewTextBoxColumn2.Name = "clmFactoryName";
            gridViewTextBoxColumn2.Width = 130;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "DocumentNumber";
            gridViewTextBoxColumn3.HeaderText = "شماره ثبت";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmDocumentNumber";
            gridViewTextBoxColumn3.Width = 70;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewDateTimeColumn1.FieldName = "operationdate";
            gridViewDateTimeColumn1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn1.FormatString = "{0:d}";
            gridViewDateTimeColumn1.HeaderText = "تاریخ ورود";
            gridViewDateTimeColumn1.IsVisible = false;
            gridViewDateTimeColumn1.Name = "clmDate";
            gridViewDateTimeColumn1.Width = 90;
            gridViewDateTimeColumn1.WrapText = true;
            gridViewTextBoxColumn4.FieldName = "OperationSystemDateTime";
            gridViewTextBoxColumn4.FormatString = "{0:HH:mm}";
            gridViewTextBoxColumn4.HeaderText = "ساعت";
            gridViewTextBoxColumn4.IsVisible = false;
            gridViewTextBoxColumn4.Name = "clmTime";
            gridViewTextBoxColumn4.Width = 60;
            gridViewTextBoxColumn5.FieldName = "ProductSerial";
            gridViewTextBoxColumn5.HeaderText = "مدل دستگاه";
            gridViewTextBoxColumn5.IsVisible = false;
            gridViewTextBoxColumn5.Name = "clmProductModel";
            gridViewTextBoxColumn5.Width = 100;
            gridViewTextBoxColumn5.WrapText = true;
            gridViewTextBoxColumn6.FieldName = "ProductName";
            gridViewTextBoxColumn6.HeaderText = "نام کالا";
            gridViewTextBoxColumn6.Name = "clmProductName";
            gridViewTextBoxColumn6.Width = 180;
            gridViewTextBoxColumn6.WrapText = true;
            gridViewTextBoxColumn7.FieldName = "SerialNumber";
            gridViewTextBoxColumn7.HeaderText = "سریال";
            gridViewTextBoxColumn7.Name = "clmSerialNumber";
            gridViewTextBoxColumn7.Width = 160;
            gridViewTextBoxColumn7.WrapText = true;
            gridViewTextBoxColumn8.FieldName = "ProductGroupName";
            gridViewTextBoxColumn8.HeaderText = "گروه کالا";
            gridViewTextBoxColumn8.IsVisible = false;
            gridViewTextBoxColumn8.Name = "clmProductGroupName";
            gridViewTextBoxColumn8.Width = 101;
            gridViewTextBoxColumn8.WrapText = true;
            gridViewTextBoxColumn9.FieldName = "FactoryID";
            gridViewTextBoxColumn9.HeaderText = "FactoryID";
            gridViewTextBoxColumn9.IsVisible = false;
            gridViewTextBoxColumn9.Name = "clmFactoryID";
            gridViewTextBoxColumn10.FieldName = "RepositoryID";
            gridViewTextBoxColumn10.HeaderText = "RepositoryID";
            gridViewTextBoxColumn10.IsVisible = false;
            gridViewTextBoxColumn10.Name = "clmRepositpryID";
            gridViewTextBoxColumn11.FieldName = "RepositoryName";
            gridViewTextBoxColumn11.HeaderText = "نام انبار";
            gridViewTextBoxColumn11.Name = "clmRepositoryName";
            gridViewTextBoxColumn11.Width = 100;
            gridViewTextBoxColumn11.WrapText = true;
            gridViewTextBoxColumn12.FieldName = "ParentID";
            gridViewTextBoxColumn12.HeaderText = "ParentID";
            gridViewTextBoxColumn12.IsVisible = false;
            gridViewTextBoxColumn12.Name = "clmParentID";
            gridViewCheckBoxColumn1.FieldName = "ExistInCurrentTotal";
            gridViewCheckBoxColumn1.HeaderText = "موجود در انبار";
            gridViewCheckBoxColumn1.Name = "clmExitInRepository";
            gridViewCheckBoxColumn1.Width = 100;
            gridViewCheckBoxColumn2.FieldName = "ExistInNewTotal";
            gridViewCheckBoxColumn2.HeaderText = "موجود در کنترل انبار";
            gridViewCheckBoxColumn2.Name = "clmExitInNewTotal";
            gridViewCheckBoxColumn2.Width = 120;
            this.grdMoghayeratDetails.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewDateTimeColumn1,
            gridViewTextBoxColumn4,
            gridViewTextBoxColumn5,
            gridViewTextBoxColumn6,
            gridViewTextBoxColumn7,
            gridViewTextBoxColumn8,
            gridViewTextBoxColumn9,
            gridViewTextBoxColumn10,
            gridViewTextBoxColumn11,
            gridViewTextBoxColumn12,
            gridViewCheckBoxColumn1,
            gridViewCheckBoxColumn2});
            this.grdMoghayeratDetails.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdMoghayeratDetails.MasterTemplate.EnableCustomFiltering = true;
            this.grdMoghayeratDetails.MasterTemplate.VerticalScrollState = Telerik.WinControls.UI.ScrollState.AlwaysShow;
            this.grdMoghayeratDetails.Name = "grdMoghayeratDetails";
            this.grdMoghayeratDetails.Size = new System.Drawing.Size(905, 259);
            this.grdMoghayeratDetails.TabIndex = 13;
            this.grdMoghayeratDetails.Text = "radGridView1";
            this.grdMoghayeratDetails.CellClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdMoghayeratDetails_CellClick);
            // 
            // grdSerialList
            // 
            this.grdSerialList.AutoGenerateHierarchy = true;
            this.grdSerialList.Dock = System.Windows.Forms.DockStyle.Top;
            this.grdSerialList.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grdSerialList.Location = new System.Drawing.Point(0, 51);
            this.grdSerialList.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.grdSerialList.MasterTemplate.AllowAddNewRow = false;
            this.grdSerialList.MasterTemplate.AllowCellContextMenu = false;
            this.grdSerialList.MasterTemplate.AllowDeleteRow = false;
            this.grdSerialList.MasterTemplate.AllowEditRow = false;
            this.grdSerialList.MasterTemplate.AutoExpandGroups = true;
            gridViewTextBoxColumn13.FieldName = "ProductID";
            gridViewTextBoxColumn13.HeaderText = "ProductID";
            gridViewTextBoxColumn13.IsVisible = false;
            gridViewTextBoxColumn13.Name = "clmProductID";
            gridViewTextBoxColumn13.VisibleInColumnChooser = false;
            gridViewTextBoxColumn14.FieldName = "ProductSerial";
            gridViewTextBoxColumn14.HeaderText = "مدل دستگاه";
            gridViewTextBoxColumn14.Name = "clmProductModel";
            gridViewTextBoxColumn14.Width = 150;
            gridViewTextBoxColumn14.WrapText = true;
            gridViewTextBoxColumn15.FieldName = "ProductName";
            gridViewTextBoxColumn15.HeaderText = "نام کالا";
            gridViewTextBoxColumn15.IsVisible = false;
            gridViewTextBoxColumn15.Name = "clmProductName";
            gridViewTextBoxColumn15.Width = 180;
            gridViewTextBoxColumn15.WrapText = true;
            gridViewTextBoxColumn16.FieldName = "ProductGroupName";
            gridViewTextBoxColumn16.HeaderText = "گروه کالا";
            gridViewTextBoxColumn16.IsVisible = false;
            gridViewTextBoxColumn16.Name = "clmProductGroupName";
            gridViewTextBoxColumn16.Width = 101;
            gridViewTextBoxColumn16.WrapText = true;
            gridViewTextBoxColumn17.FieldName = "FactoryID";
            gridViewTextBoxColumn17.HeaderText = "FactoryID";
            gridViewTextBoxColumn17.IsVisible = false;
            gridViewTextBoxColumn17.Name = "clmFactoryID";
            gridViewTextBoxColumn18.FieldName = "FactoryName";
            gridViewTextBoxColumn18.HeaderText = "نام شرکت";
            gridViewTextBoxColumn18.Name = "clmFactoryName";
            gridViewTextBoxColumn18.Width = 130;
            gridViewTextBoxColumn18.WrapText = true;
            gridViewTextBoxColumn19.FieldName = "ParentID";
            gridViewTextBoxColumn19.HeaderText = "ParentID";
            gridViewTextBoxColumn19.IsVisible = false;
            gridViewTextBoxColumn19.Name = "clmParentID";
            gridViewDecimalColumn1.FieldName = "RepositoryTotalCount";
            gridViewDecimalColumn1.HeaderText = "تعداد موجودی انبار";
            gridViewDecimalColumn1.Name = "clmRepositoryTotalCount";
            gridViewDecimalColumn1.Width = 110;
            gridViewDecimalColumn1.WrapText = true;
            gridViewDecimalColumn2.FieldName = "NewTotalCount";
            gridViewDecimalColumn2.HeaderText = "شمارش جدید";
            gridViewDecimalColumn2.Name = "clmMoghsyeratTotalCount";
            gridViewDecimalColumn2.Width = 100;
            gridViewDecimalColumn2.WrapText = true;
            gridViewDecimalColumn3.FieldName = "SameSerialCount";
            gridViewDecimalColumn3.HeaderText = "تعداد سریال مشابه";
            gridViewDecimalColumn3.Name = "clmSameSerialCount";
            gridViewDecimalColumn3.Width = 110;
            gridViewDecimalColumn3.WrapText = true;
            gridViewDecimalColumn4.FieldName = "DiferentSerialCount";
            gridViewDecimalColumn4.HeaderText = "تعداد سریال غیر مشابه";
            gridViewDecimalColumn4.Name = "clmNoSameSerialCount";
            gridViewDecimalColumn4.Width = 130;
            gridViewDecimalColumn4.WrapText = true;
            this.grdSerialList.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn13,
            gridViewTextBoxColumn14,
            gridViewTextBoxColumn15,
            gridViewTextBoxColumn16,
            gridViewTextBoxColumn17,
            gridViewTextBoxColumn18,
            gridViewTextBoxColumn19,
            gridViewDecimalColumn1,
            gridViewDecimalColumn2,
            gridViewDecimalColumn3,
            gridViewDecimalColumn4});
            this.grdSerialList.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdSerialList.Name = "grdSerialList";
            this.grdSerialList.Size = new System.Drawing.Size(905, 255);
            this.grdSerialList.TabIndex = 12;
            this.grdSerialList.Text = "radGridView1";
            this.grdSerialList.CurrentRowChanged += new Telerik.WinControls.UI.CurrentRowChangedEventHandler(this.grdSerialList_CurrentRowChanged);
            this.grdSerialList.CurrentRowChanging += new Telerik.WinControls.UI.CurrentRowChangingEventHandler(this.grdSerialList_CurrentRowChanging);
            this.grdSerialList.CellClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdSerialList_CellClick);
            this.grdSerialList.Click += new System.EventHandler(this.grdSerialList_Click);
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 6;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 132F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 147F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.Controls.Add(this.btnExitJaltelin, 4, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.btnSaveSerialToFile, 2, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 565);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(905, 70);
            this.tblLayoutJaltelin.TabIndex = 9;
            // 
            // btnExitJaltelin
            // 
            this.btnExitJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.CausesValidation = false;
            this.btnExitJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExitJaltelin.FlatAppearance.BorderSize = 0;
            this.btnExitJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExitJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnExitJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnExitJaltelin.Image")));
            this.btnExitJaltelin.Image_On_Focuse = null;
            this.btnExitJaltelin.Image_On_Lost_Focuse = null;
            this.btnExitJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.Location = new System.Drawing.Point(272, 4);
            this.btnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(84, 62);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnPrint);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(564, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(126, 62);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnPrint
            // 
            this.btnPrint.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPrint.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnPrint.FlatAppearance.BorderSize = 0;
            this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrint.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnPrint.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
            this.btnPrint.Image_On_Focuse = null;
            this.btnPrint.Image_On_Lost_Focuse = null;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.Location = new System.Drawing.Point(-1, 0);
            this.btnPrint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(127, 62);
            this.btnPrint.TabIndex = 0;
            this.btnPrint.Text = "چاپ";
            this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPrint.UseCompatibleTextRendering = true;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnSaveSerialToFile
            // 
            this.btnSaveSerialToFile.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSerialToFile.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSerialToFile.CausesValidation = false;
            this.btnSaveSerialToFile.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveSerialToFile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSaveSerialToFile.FlatAppearance.BorderSize = 0;
            this.btnSaveSerialToFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveSerialToFile.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveSerialToFile.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSerialToFile.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveSerialToFile.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveSerialToFile.Image")));
            this.btnSaveSerialToFile.Image_On_Focuse = null;
            this.btnSaveSerialToFile.Image_On_Lost_Focuse = null;
            this.btnSaveSerialToFile.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveSerialToFile.Location = new System.Drawing.Point(362, 4);
            this.btnSaveSerialToFile.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveSerialToFile.Name = "btnSaveSerialToFile";
            this.btnSaveSerialToFile.Size = new System.Drawing.Size(196, 62);
            this.btnSaveSerialToFile.TabIndex = 1;
            this.btnSaveSerialToFile.Text = "انتقال سریال به فایل";
            this.btnSaveSerialToFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveSerialToFile.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveSerialToFile.UseVisualStyleBackColor = true;
            this.btnSaveSerialToFile.Click += new System.EventHandler(this.btnSaveSerialToFile_Click);
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.checkBox4);
            this.panelHeaderFooterBody1.Controls.Add(this.cmbMoghayeratType);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(905, 51);
            this.panelHeaderFooterBody1.TabIndex = 8;
            this.panelHeaderFooterBody1.UserControlType = default(ObvaVo.Windows.Enumaration.UserControlType);
            // 
            // checkBox4
            // 
            this.checkBox4.AutoSize = true;
            this.checkBox4.Location = new System.Drawing.Point(3, 12);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new System.Drawing.Size(206, 24);
            this.checkBox4.TabIndex = 4;
            this.checkBox4.Text = "محدود سازی گزارش کالا فعال باشد";
            this.checkBox4.UseVisualStyleBackColor = true;
            this.checkBox4.Visible = false;
            // 
            // cmbMoghayeratType
            // 
            this.cmbMoghayeratType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMoghayeratType.FormattingEnabled = true;
            this.cmbMoghayeratType.Items.AddRange(new object[] {
            "نحوه نمایش گزارش را انتخاب نمایید.",
            "نمایش کلیه سریال ها بدون توجه به کالا",
            "نمایش  مغایرت بدون توجه به کالا ، سریال هایی که فقط در  شمارش جدید وجود دارد",
            "نمایش  مغایرت بدون توجه به کالا ، سریال هایی که فقط در موجودی فعلی وجود دارد",
            "نمایش سریال ها بر اساس کالای انتخاب شده و سریال هایی که در موجودی فعلی و آمار جدید وجود دارد",
            "نمایش سریال ها بر اساس کالای انتخاب شده و سریال هایی که فقط در موجودی فعلی وجود دارد",
            "نمایش سریال ها بر اساس کالای انتخاب شده و سریال هایی که فقط در شمارش جدید وجود دارد"});
            this.cmbMoghayeratType.Location = new System.Drawing.Point(215, 12);
            this.cmbMoghayeratType.Name = "cmbMoghayeratType";
            this.cmbMoghayeratType.Size = new System.Drawing.Size(578, 28);
            this.cmbMoghayeratType.TabIndex = 1;
            this.cmbMoghayeratType.SelectedIndexChanged += new System.EventHandler(this.cmbMoghayeratType_SelectedIndexChanged);
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(905, 52);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "مغایرت گیری";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmMoghayerateSerial
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(905, 635);
            this.Controls.Add(this.grdMoghayeratDetails);
            this.Controls.Add(this.grdSerialList);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Name = "frmMoghayerateSerial";
            this.Text = "مغایرت گیری";
            this.Load += new System.EventHandler(this.frmMoghayerateSerial_Load);
            this.Shown += new System.EventHandler(this.frmMoghayerateSerial_Shown);
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdMoghayeratDetails.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdMoghayeratDetails)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSerialList)).EndInit();
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody1.PerformLayout();
            this.ResumeLayout(false);

        }

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        public ObvaVo.Windows.Forms.Label lblTitr;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnPrint;
        public ObvaVo.Windows.Forms.Button btnSaveSerialToFile;
        public Telerik.WinControls.UI.RadGridView grdSerialList;
        public Telerik.WinControls.UI.RadGridView grdMoghayeratDetails;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuSerialExist;
        private System.Windows.Forms.ToolStripMenuItem mnuNewTotalExit;
        private System.Windows.Forms.ToolStripMenuItem mnuAny;
        private ObvaVo.Windows.Forms.ComboBox cmbMoghayeratType;
        private System.Windows.Forms.CheckBox checkBox4;
    }
}
