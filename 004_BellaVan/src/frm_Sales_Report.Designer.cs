namespace BellaVan
{
    partial class frm_Sales_Report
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
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn1 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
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
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn13 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn1 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn2 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn3 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn14 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn15 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn16 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frm_Sales_Report));
            this.grdSalesReport = new Telerik.WinControls.UI.RadGridView();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSendSerialToFactory = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnCustomerPrint = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnFactorsPrint = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnPrint = new ObvaVo.Windows.Forms.Button(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.lblTotalCount = new ObvaVo.Windows.Forms.Label();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.lblTotalPrice = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.chkFilterCells = new ObvaVo.Windows.Forms.ChekBox();
            this.lblDateTo = new ObvaVo.Windows.Forms.Label();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.lblDateFrom = new ObvaVo.Windows.Forms.Label();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grdSalesReport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSalesReport.MasterTemplate)).BeginInit();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdSalesReport
            // 
            this.grdSalesReport.AutoGenerateHierarchy = true;
            this.grdSalesReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdSalesReport.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.grdSalesReport.Location = new System.Drawing.Point(0, 61);
            this.grdSalesReport.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.grdSalesReport.MasterTemplate.AllowAddNewRow = false;
            this.grdSalesReport.MasterTemplate.AllowCellContextMenu = false;
            this.grdSalesReport.MasterTemplate.AllowDeleteRow = false;
            this.grdSalesReport.MasterTemplate.AllowEditRow = false;
            this.grdSalesReport.MasterTemplate.AutoExpandGroups = true;
            gridViewTextBoxColumn1.FieldName = "ProductID";
            gridViewTextBoxColumn1.HeaderText = "ProductID";
            gridViewTextBoxColumn1.IsVisible = false;
            gridViewTextBoxColumn1.Name = "clmProductID";
            gridViewTextBoxColumn1.VisibleInColumnChooser = false;
            gridViewDateTimeColumn1.FieldName = "operationdate";
            gridViewDateTimeColumn1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn1.FormatString = "{0:d}";
            gridViewDateTimeColumn1.HeaderText = "تاریخ";
            gridViewDateTimeColumn1.Name = "clmDate";
            gridViewDateTimeColumn1.Width = 95;
            gridViewDateTimeColumn1.WrapText = true;
            gridViewTextBoxColumn2.FieldName = "FactorType";
            gridViewTextBoxColumn2.HeaderText = "نوع فاکتور";
            gridViewTextBoxColumn2.Name = "clmFactorType";
            gridViewTextBoxColumn2.Width = 100;
            gridViewTextBoxColumn3.FieldName = "DocumentNumber";
            gridViewTextBoxColumn3.HeaderText = "شماره فاکتور";
            gridViewTextBoxColumn3.Name = "clmDocumentNumber";
            gridViewTextBoxColumn3.Width = 91;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewTextBoxColumn4.FieldName = "OperationSystemDateTime";
            gridViewTextBoxColumn4.FormatString = "{0:HH:mm}";
            gridViewTextBoxColumn4.HeaderText = "ساعت";
            gridViewTextBoxColumn4.IsVisible = false;
            gridViewTextBoxColumn4.Name = "clmTime";
            gridViewTextBoxColumn4.Width = 48;
            gridViewTextBoxColumn5.FieldName = "RepositoryCod";
            gridViewTextBoxColumn5.HeaderText = "ک.ا";
            gridViewTextBoxColumn5.Name = "clmRepositoryCod";
            gridViewTextBoxColumn5.Width = 36;
            gridViewTextBoxColumn6.FieldName = "ProductModel";
            gridViewTextBoxColumn6.HeaderText = "مدل دستگاه";
            gridViewTextBoxColumn6.IsVisible = false;
            gridViewTextBoxColumn6.Name = "clmProductModel";
            gridViewTextBoxColumn6.Width = 82;
            gridViewTextBoxColumn6.WrapText = true;
            gridViewTextBoxColumn7.FieldName = "ProductName";
            gridViewTextBoxColumn7.HeaderText = "نام کالا";
            gridViewTextBoxColumn7.Name = "clmProductName";
            gridViewTextBoxColumn7.Width = 181;
            gridViewTextBoxColumn7.WrapText = true;
            gridViewTextBoxColumn8.FieldName = "SerialNumber";
            gridViewTextBoxColumn8.HeaderText = "سریال";
            gridViewTextBoxColumn8.IsVisible = false;
            gridViewTextBoxColumn8.Name = "clmSerialNumber";
            gridViewTextBoxColumn8.Width = 200;
            gridViewTextBoxColumn8.WrapText = true;
            gridViewTextBoxColumn9.FieldName = "Serial";
            gridViewTextBoxColumn9.HeaderText = "سریال دستگاه";
            gridViewTextBoxColumn9.IsVisible = false;
            gridViewTextBoxColumn9.Name = "clmSerial";
            gridViewTextBoxColumn9.Width = 200;
            gridViewTextBoxColumn10.FieldName = "CustomerName";
            gridViewTextBoxColumn10.HeaderText = "نام شخص";
            gridViewTextBoxColumn10.Name = "clmCustomerName";
            gridViewTextBoxColumn10.Width = 181;
            gridViewTextBoxColumn10.WrapText = true;
            gridViewTextBoxColumn11.FieldName = "RepositoryID";
            gridViewTextBoxColumn11.HeaderText = "RepositoryID";
            gridViewTextBoxColumn11.IsVisible = false;
            gridViewTextBoxColumn11.Name = "clmRepositpryID";
            gridViewTextBoxColumn12.FieldName = "RepositoryName";
            gridViewTextBoxColumn12.HeaderText = "نام انبار";
            gridViewTextBoxColumn12.IsVisible = false;
            gridViewTextBoxColumn12.Name = "clmRepositoryName";
            gridViewTextBoxColumn12.Width = 153;
            gridViewTextBoxColumn12.WrapText = true;
            gridViewTextBoxColumn13.FieldName = "Description";
            gridViewTextBoxColumn13.HeaderText = "توضیحات ";
            gridViewTextBoxColumn13.Name = "clmDescription";
            gridViewTextBoxColumn13.Width = 155;
            gridViewDecimalColumn1.DataEditFormatString = "{0:#,###0.####}";
            gridViewDecimalColumn1.FieldName = "Quantity";
            gridViewDecimalColumn1.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn1.HeaderText = "تعداد";
            gridViewDecimalColumn1.Name = "clmProductCount";
            gridViewDecimalColumn1.Width = 72;
            gridViewDecimalColumn2.DataEditFormatString = "{0:#,###0.##}";
            gridViewDecimalColumn2.DecimalPlaces = 0;
            gridViewDecimalColumn2.FieldName = "UnitPrice";
            gridViewDecimalColumn2.FormatString = "{0:#,###0.##}";
            gridViewDecimalColumn2.HeaderText = "مبلغ فی";
            gridViewDecimalColumn2.Name = "clmUnitPrice";
            gridViewDecimalColumn2.Width = 109;
            gridViewDecimalColumn3.DataEditFormatString = "{0:#,###0.####}";
            gridViewDecimalColumn3.DecimalPlaces = 0;
            gridViewDecimalColumn3.FieldName = "TotalAmount";
            gridViewDecimalColumn3.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn3.HeaderText = "مبلغ کل";
            gridViewDecimalColumn3.Name = "clmTotalAmount";
            gridViewDecimalColumn3.Width = 137;
            gridViewTextBoxColumn14.FieldName = "SalesManName";
            gridViewTextBoxColumn14.HeaderText = "کارشناس فروش";
            gridViewTextBoxColumn14.Name = "clmSalesManName";
            gridViewTextBoxColumn14.Width = 120;
            gridViewTextBoxColumn15.FieldName = "SalesManID";
            gridViewTextBoxColumn15.HeaderText = "SalesManID";
            gridViewTextBoxColumn15.IsVisible = false;
            gridViewTextBoxColumn15.Name = "clmSalesManID";
            gridViewTextBoxColumn16.FieldName = "InvoiceID";
            gridViewTextBoxColumn16.HeaderText = "clmInvoiceID";
            gridViewTextBoxColumn16.IsVisible = false;
            gridViewTextBoxColumn16.Name = "clmInvoiceID";
            gridViewTextBoxColumn16.VisibleInColumnChooser = false;
            gridViewTextBoxColumn16.Width = 47;
            this.grdSalesReport.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewDateTimeColumn1,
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
            gridViewTextBoxColumn12,
            gridViewTextBoxColumn13,
            gridViewDecimalColumn1,
            gridViewDecimalColumn2,
            gridViewDecimalColumn3,
            gridViewTextBoxColumn14,
            gridViewTextBoxColumn15,
            gridViewTextBoxColumn16});
            this.grdSalesReport.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdSalesReport.Name = "grdSalesReport";
            this.grdSalesReport.Size = new System.Drawing.Size(1150, 502);
            this.grdSalesReport.TabIndex = 12;
            this.grdSalesReport.Text = "radGridView1";
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 446F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 420F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 193F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 91F));
            this.tblLayoutJaltelin.Controls.Add(this.btnExitJaltelin, 3, 0);
            this.tblLayoutJaltelin.Controls.Add(this.btnSendSerialToFactory, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.panel1, 0, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 563);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(1150, 49);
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
            this.btnExitJaltelin.Location = new System.Drawing.Point(16, 4);
            this.btnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(72, 41);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // btnSendSerialToFactory
            // 
            this.btnSendSerialToFactory.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSendSerialToFactory.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSendSerialToFactory.CausesValidation = false;
            this.btnSendSerialToFactory.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSendSerialToFactory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSendSerialToFactory.FlatAppearance.BorderSize = 0;
            this.btnSendSerialToFactory.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSendSerialToFactory.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSendSerialToFactory.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSendSerialToFactory.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSendSerialToFactory.Image = global::BellaVan.Properties.Resources.document_exchange2;
            this.btnSendSerialToFactory.Image_On_Focuse = null;
            this.btnSendSerialToFactory.Image_On_Lost_Focuse = null;
            this.btnSendSerialToFactory.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSendSerialToFactory.Location = new System.Drawing.Point(94, 4);
            this.btnSendSerialToFactory.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSendSerialToFactory.Name = "btnSendSerialToFactory";
            this.btnSendSerialToFactory.Size = new System.Drawing.Size(187, 41);
            this.btnSendSerialToFactory.TabIndex = 3;
            this.btnSendSerialToFactory.Text = "ارسال سریال به شرکت";
            this.btnSendSerialToFactory.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSendSerialToFactory.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSendSerialToFactory.UseVisualStyleBackColor = true;
            this.btnSendSerialToFactory.Visible = false;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnCustomerPrint);
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnFactorsPrint);
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnPrint);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(287, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(414, 41);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnCustomerPrint
            // 
            this.btnCustomerPrint.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCustomerPrint.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCustomerPrint.CausesValidation = false;
            this.btnCustomerPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCustomerPrint.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCustomerPrint.FlatAppearance.BorderSize = 0;
            this.btnCustomerPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCustomerPrint.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnCustomerPrint.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCustomerPrint.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCustomerPrint.Image = global::BellaVan.Properties.Resources.printer2;
            this.btnCustomerPrint.Image_On_Focuse = null;
            this.btnCustomerPrint.Image_On_Lost_Focuse = null;
            this.btnCustomerPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCustomerPrint.Location = new System.Drawing.Point(0, 0);
            this.btnCustomerPrint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCustomerPrint.Name = "btnCustomerPrint";
            this.btnCustomerPrint.Size = new System.Drawing.Size(155, 41);
            this.btnCustomerPrint.TabIndex = 5;
            this.btnCustomerPrint.Text = "مشخصات مشتری";
            this.btnCustomerPrint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCustomerPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCustomerPrint.UseVisualStyleBackColor = true;
            this.btnCustomerPrint.Click += new System.EventHandler(this.btnCustomerPrint_Click);
            // 
            // btnFactorsPrint
            // 
            this.btnFactorsPrint.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnFactorsPrint.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnFactorsPrint.CausesValidation = false;
            this.btnFactorsPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnFactorsPrint.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnFactorsPrint.FlatAppearance.BorderSize = 0;
            this.btnFactorsPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFactorsPrint.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnFactorsPrint.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnFactorsPrint.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnFactorsPrint.Image = global::BellaVan.Properties.Resources.printer2;
            this.btnFactorsPrint.Image_On_Focuse = null;
            this.btnFactorsPrint.Image_On_Lost_Focuse = null;
            this.btnFactorsPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFactorsPrint.Location = new System.Drawing.Point(155, 0);
            this.btnFactorsPrint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnFactorsPrint.Name = "btnFactorsPrint";
            this.btnFactorsPrint.Size = new System.Drawing.Size(143, 41);
            this.btnFactorsPrint.TabIndex = 4;
            this.btnFactorsPrint.Text = "چاپ کل فاکتورها";
            this.btnFactorsPrint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFactorsPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnFactorsPrint.UseVisualStyleBackColor = true;
            this.btnFactorsPrint.Click += new System.EventHandler(this.btnFactorsPrint_Click);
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
            this.btnPrint.Image = global::BellaVan.Properties.Resources.printer2;
            this.btnPrint.Image_On_Focuse = null;
            this.btnPrint.Image_On_Lost_Focuse = null;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.Location = new System.Drawing.Point(298, 0);
            this.btnPrint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(116, 41);
            this.btnPrint.TabIndex = 0;
            this.btnPrint.Text = "چاپ گزارش";
            this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPrint.UseCompatibleTextRendering = true;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.lblTotalCount);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.lblTotalPrice);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(707, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(440, 43);
            this.panel1.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.label1.Location = new System.Drawing.Point(360, 0);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(77, 43);
            this.label1.TabIndex = 4;
            this.label1.Text = "تعداد کل :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalCount
            // 
            this.lblTotalCount.BackColor = System.Drawing.Color.Transparent;
            this.lblTotalCount.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblTotalCount.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lblTotalCount.Location = new System.Drawing.Point(267, 0);
            this.lblTotalCount.Name = "lblTotalCount";
            this.lblTotalCount.Opacity = 0;
            this.lblTotalCount.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTotalCount.Size = new System.Drawing.Size(93, 43);
            this.lblTotalCount.TabIndex = 3;
            this.lblTotalCount.Text = "0";
            this.lblTotalCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Dock = System.Windows.Forms.DockStyle.Left;
            this.label2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.label2.Location = new System.Drawing.Point(158, 0);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(109, 43);
            this.label2.TabIndex = 2;
            this.label2.Text = "جمع مبلغ کل :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalPrice
            // 
            this.lblTotalPrice.BackColor = System.Drawing.Color.Transparent;
            this.lblTotalPrice.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblTotalPrice.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lblTotalPrice.Location = new System.Drawing.Point(0, 0);
            this.lblTotalPrice.Name = "lblTotalPrice";
            this.lblTotalPrice.Opacity = 0;
            this.lblTotalPrice.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTotalPrice.Size = new System.Drawing.Size(158, 43);
            this.lblTotalPrice.TabIndex = 1;
            this.lblTotalPrice.Text = "0";
            this.lblTotalPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(255, 224, 192);
            this.panelHeaderFooterBody1.Controls.Add(this.chkFilterCells);
            this.panelHeaderFooterBody1.Controls.Add(this.lblDateTo);
            this.panelHeaderFooterBody1.Controls.Add(this.label4);
            this.panelHeaderFooterBody1.Controls.Add(this.lblDateFrom);
            this.panelHeaderFooterBody1.Controls.Add(this.label3);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(255, 224, 192);
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(1150, 61);
            this.panelHeaderFooterBody1.TabIndex = 8;
            this.panelHeaderFooterBody1.UserControlType = default(ObvaVo.Windows.Enumaration.UserControlType);
            // 
            // chkFilterCells
            // 
            this.chkFilterCells.AutoSize = true;
            this.chkFilterCells.Location = new System.Drawing.Point(168, 33);
            this.chkFilterCells.Name = "chkFilterCells";
            this.chkFilterCells.Size = new System.Drawing.Size(273, 20);
            this.chkFilterCells.TabIndex = 1;
            this.chkFilterCells.Text = "امکان جستجو در ستون ها وجود داشته باشد";
            this.chkFilterCells.UseVisualStyleBackColor = true;
            this.chkFilterCells.CheckedChanged += new System.EventHandler(this.chkFilterCells_CheckedChanged);
            // 
            // lblDateTo
            // 
            this.lblDateTo.BackColor = System.Drawing.Color.Transparent;
            this.lblDateTo.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblDateTo.Location = new System.Drawing.Point(11, 30);
            this.lblDateTo.Name = "lblDateTo";
            this.lblDateTo.Opacity = 0;
            this.lblDateTo.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblDateTo.Size = new System.Drawing.Size(100, 20);
            this.lblDateTo.TabIndex = 6;
            this.lblDateTo.Text = "---";
            this.lblDateTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label4.Location = new System.Drawing.Point(113, 30);
            this.label4.Name = "label4";
            this.label4.Opacity = 0;
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(100, 20);
            this.label4.TabIndex = 7;
            this.label4.Text = "تا تاریخ :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblDateFrom
            // 
            this.lblDateFrom.BackColor = System.Drawing.Color.Transparent;
            this.lblDateFrom.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblDateFrom.Location = new System.Drawing.Point(11, 3);
            this.lblDateFrom.Name = "lblDateFrom";
            this.lblDateFrom.Opacity = 0;
            this.lblDateFrom.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblDateFrom.Size = new System.Drawing.Size(100, 20);
            this.lblDateFrom.TabIndex = 4;
            this.lblDateFrom.Text = "---";
            this.lblDateFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label3.Location = new System.Drawing.Point(113, 3);
            this.label3.Name = "label3";
            this.label3.Opacity = 0;
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(100, 20);
            this.label3.TabIndex = 5;
            this.label3.Text = "از تاریخ :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(1150, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "گزارش فروش";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frm_Sales_Report
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1150, 612);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.grdSalesReport);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Report;
            this.Name = "frm_Sales_Report";
            this.Text = "گزارش فروش";
            ((System.ComponentModel.ISupportInitialize)(this.grdSalesReport.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSalesReport)).EndInit();
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody1.PerformLayout();
            this.ResumeLayout(false);

        }

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.ChekBox chkFilterCells;
        public ObvaVo.Windows.Forms.Label lblTitr;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnPrint;
        public ObvaVo.Windows.Forms.Button btnSendSerialToFactory;
        public Telerik.WinControls.UI.RadGridView grdSalesReport;
        private System.Windows.Forms.Panel panel1;
        public ObvaVo.Windows.Forms.Label lblTotalPrice;
        public ObvaVo.Windows.Forms.Label lblDateTo;
        private ObvaVo.Windows.Forms.Label label4;
        public ObvaVo.Windows.Forms.Label lblDateFrom;
        private ObvaVo.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.Label label1;
        public ObvaVo.Windows.Forms.Label lblTotalCount;
        private ObvaVo.Windows.Forms.Label label2;
        public ObvaVo.Windows.Forms.Button btnFactorsPrint;
        public ObvaVo.Windows.Forms.Button btnCustomerPrint;
    }
}
