namespace BellaVan
{
    partial class frmSearchRepository
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;
        private System.Windows.Forms.Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel panel1;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        public ObvaVo.Windows.Forms.Label lblTitr;
        private System.Windows.Forms.Panel pnlProductProperty;
        private System.Windows.Forms.Panel panel3;
        private ObvaVo.Windows.Forms.Label lblGheimateAkharinKharid;
        private ObvaVo.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.Label lblGheimateKharidFifo;
        private ObvaVo.Windows.Forms.Label lblRotbeForosh;
        private ObvaVo.Windows.Forms.Label lblTarikheAkharinForosh;
        private ObvaVo.Windows.Forms.Label lblTarikheAkharinKharid;
        private ObvaVo.Windows.Forms.Label lblGheimateAkharinForosh;
        private System.Windows.Forms.Panel panel4;
        private ObvaVo.Windows.Forms.TextBox txtSearch;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label5;
        internal Telerik.WinControls.UI.RadGridView radGridView1;
        internal ObvaVo.Windows.Forms.TextBox txtRotbe;
        internal ObvaVo.Windows.Forms.TextBox txtLastSalesDate;
        internal ObvaVo.Windows.Forms.TextBox txtLastBuyDate;
        internal ObvaVo.Windows.Forms.TextBox txtLastSalesUnitPrice;
        internal ObvaVo.Windows.Forms.TextBox txtFifoBuyUnitPrice;
        internal ObvaVo.Windows.Forms.TextBox txtAvgBuyUnitPrice;
        internal ObvaVo.Windows.Forms.TextBox txtLastBuyUnitPrice;
        internal ObvaVo.Windows.Forms.TextBox txtTotalCount;
        private System.Windows.Forms.Panel pnlGheimate;
        private ObvaVo.Windows.Forms.Button btnShowProperty;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn1 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn2 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn3 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.Data.SortDescriptor sortDescriptor1 = new Telerik.WinControls.Data.SortDescriptor();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSearchRepository));
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.panel4 = new System.Windows.Forms.Panel();
            this.txtSearch = new ObvaVo.Windows.Forms.TextBox();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.pnlProductProperty = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.pnlGheimate = new System.Windows.Forms.Panel();
            this.txtTotalCount = new ObvaVo.Windows.Forms.TextBox();
            this.label5 = new ObvaVo.Windows.Forms.Label();
            this.lblGheimateKharidFifo = new ObvaVo.Windows.Forms.Label();
            this.label7 = new ObvaVo.Windows.Forms.Label();
            this.lblGheimateAkharinKharid = new ObvaVo.Windows.Forms.Label();
            this.txtLastBuyUnitPrice = new ObvaVo.Windows.Forms.TextBox();
            this.txtAvgBuyUnitPrice = new ObvaVo.Windows.Forms.TextBox();
            this.txtFifoBuyUnitPrice = new ObvaVo.Windows.Forms.TextBox();
            this.txtRotbe = new ObvaVo.Windows.Forms.TextBox();
            this.lblRotbeForosh = new ObvaVo.Windows.Forms.Label();
            this.txtLastSalesDate = new ObvaVo.Windows.Forms.TextBox();
            this.lblTarikheAkharinForosh = new ObvaVo.Windows.Forms.Label();
            this.txtLastBuyDate = new ObvaVo.Windows.Forms.TextBox();
            this.lblTarikheAkharinKharid = new ObvaVo.Windows.Forms.Label();
            this.txtLastSalesUnitPrice = new ObvaVo.Windows.Forms.TextBox();
            this.lblGheimateAkharinForosh = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnDeleteJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.btnShowProperty = new ObvaVo.Windows.Forms.Button(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.panelHeaderFooterBody3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).BeginInit();
            this.pnlProductProperty.SuspendLayout();
            this.panel3.SuspendLayout();
            this.pnlGheimate.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.BackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.BodyBackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.Controls.Add(this.panel4);
            this.panelHeaderFooterBody3.Controls.Add(this.panel1);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 49);
            this.panelHeaderFooterBody3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(674, 462);
            this.panelHeaderFooterBody3.TabIndex = 3;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Myform;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.txtSearch);
            this.panel4.Controls.Add(this.label1);
            this.panel4.Controls.Add(this.label2);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(674, 58);
            this.panel4.TabIndex = 0;
            // 
            // txtSearch
            // 
            this.txtSearch.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtSearch.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtSearch.DisableCopyAndPaste = false;
            this.txtSearch.DisablePasteString = false;
            this.txtSearch.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.txtSearch.ForeColor = System.Drawing.Color.Black;
            this.txtSearch.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtSearch.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.string_Size_Null_or_whitespace;
            this.txtSearch.Is_Require = false;
            this.txtSearch.Location = new System.Drawing.Point(0, 31);
            this.txtSearch.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.NullableText = "";
            this.txtSearch.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtSearch.Size = new System.Drawing.Size(674, 27);
            this.txtSearch.TabIndex = 0;
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(565, 6);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(102, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "متن مورد جستجو :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.UseCompatibleTextRendering = true;
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(148, 6);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(351, 19);
            this.label2.TabIndex = 0;
            this.label2.Text = "متن مورد جستجو می تواند شامل نام انبار و شماره تماس انبار باشد";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.UseCompatibleTextRendering = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radGridView1);
            this.panel1.Controls.Add(this.pnlProductProperty);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(0, 61);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(674, 401);
            this.panel1.TabIndex = 9;
            // 
            // radGridView1
            // 
            this.radGridView1.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditOnKeystrokeOrF2;
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.radGridView1.Location = new System.Drawing.Point(0, 0);
            this.radGridView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // radGridView1
            // 
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowDeleteRow = false;
            this.radGridView1.MasterTemplate.AllowDragToGroup = false;
            this.radGridView1.MasterTemplate.AutoGenerateColumns = false;
            this.radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "RepositoryCod";
            gridViewTextBoxColumn1.HeaderText = "کد انبار";
            gridViewTextBoxColumn1.Name = "clmRepositoryCod";
            gridViewTextBoxColumn2.FieldName = "RepositoryName";
            gridViewTextBoxColumn2.HeaderText = "نام انبار";
            gridViewTextBoxColumn2.Name = "clmRepositoryName";
            gridViewTextBoxColumn2.Width = 200;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "RepositoryID";
            gridViewTextBoxColumn3.HeaderText = "RepositoryID";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmRepositoryID";
            gridViewTextBoxColumn3.VisibleInColumnChooser = false;
            gridViewDecimalColumn1.DataEditFormatString = "{0:#,###0.####}";
            gridViewDecimalColumn1.FieldName = "ProductTotalCount";
            gridViewDecimalColumn1.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn1.HeaderText = "تعداد موجودی";
            gridViewDecimalColumn1.Name = "clmTotalCount";
            gridViewDecimalColumn1.Width = 95;
            gridViewDecimalColumn1.WrapText = true;
            gridViewDecimalColumn2.HeaderText = "تعداد موجودی واحد 2";
            gridViewDecimalColumn2.Name = "clmTotalCount2";
            gridViewDecimalColumn2.Width = 95;
            gridViewDecimalColumn2.WrapText = true;
            gridViewDecimalColumn3.HeaderText = "تعداد موجودی واحد 3";
            gridViewDecimalColumn3.Name = "clmTotalCount3";
            gridViewDecimalColumn3.Width = 95;
            gridViewDecimalColumn3.WrapText = true;
            gridViewTextBoxColumn4.FieldName = "RepositoryTel";
            gridViewTextBoxColumn4.HeaderText = "شماره تماس";
            gridViewTextBoxColumn4.Name = "clmRepositoryTel";
            gridViewTextBoxColumn4.Width = 124;
            this.radGridView1.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewDecimalColumn1,
            gridViewDecimalColumn2,
            gridViewDecimalColumn3,
            gridViewTextBoxColumn4});
            this.radGridView1.MasterTemplate.EnableAlternatingRowColor = true;
            this.radGridView1.MasterTemplate.EnableGrouping = false;
            sortDescriptor1.PropertyName = "clmFactoryName";
            this.radGridView1.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
            sortDescriptor1});
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.Size = new System.Drawing.Size(674, 288);
            this.radGridView1.TabIndex = 0;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.CellBeginEdit += new Telerik.WinControls.UI.GridViewCellCancelEventHandler(this.radGridView1_CellBeginEdit);
            this.radGridView1.CellEndEdit += new Telerik.WinControls.UI.GridViewCellEventHandler(this.radGridView1_CellEndEdit);
            this.radGridView1.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.radGridView1_CellDoubleClick);
            this.radGridView1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.radGridView1_PreviewKeyDown);
            // 
            // pnlProductProperty
            // 
            this.pnlProductProperty.Controls.Add(this.panel3);
            this.pnlProductProperty.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlProductProperty.Location = new System.Drawing.Point(0, 288);
            this.pnlProductProperty.Name = "pnlProductProperty";
            this.pnlProductProperty.Size = new System.Drawing.Size(674, 113);
            this.pnlProductProperty.TabIndex = 1;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add(this.pnlGheimate);
            this.panel3.Controls.Add(this.txtRotbe);
            this.panel3.Controls.Add(this.lblRotbeForosh);
            this.panel3.Controls.Add(this.txtLastSalesDate);
            this.panel3.Controls.Add(this.lblTarikheAkharinForosh);
            this.panel3.Controls.Add(this.txtLastBuyDate);
            this.panel3.Controls.Add(this.lblTarikheAkharinKharid);
            this.panel3.Controls.Add(this.txtLastSalesUnitPrice);
            this.panel3.Controls.Add(this.lblGheimateAkharinForosh);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(674, 113);
            this.panel3.TabIndex = 0;
            this.panel3.Paint += new System.Windows.Forms.PaintEventHandler(this.panel3_Paint);
            // 
            // pnlGheimate
            // 
            this.pnlGheimate.Controls.Add(this.txtTotalCount);
            this.pnlGheimate.Controls.Add(this.label5);
            this.pnlGheimate.Controls.Add(this.lblGheimateKharidFifo);
            this.pnlGheimate.Controls.Add(this.label7);
            this.pnlGheimate.Controls.Add(this.lblGheimateAkharinKharid);
            this.pnlGheimate.Controls.Add(this.txtLastBuyUnitPrice);
            this.pnlGheimate.Controls.Add(this.txtAvgBuyUnitPrice);
            this.pnlGheimate.Controls.Add(this.txtFifoBuyUnitPrice);
            this.pnlGheimate.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlGheimate.Location = new System.Drawing.Point(0, 0);
            this.pnlGheimate.Name = "pnlGheimate";
            this.pnlGheimate.Size = new System.Drawing.Size(674, 60);
            this.pnlGheimate.TabIndex = 1;
            // 
            // txtTotalCount
            // 
            this.txtTotalCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTotalCount.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtTotalCount.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTotalCount.DisableCopyAndPaste = false;
            this.txtTotalCount.DisablePasteString = false;
            this.txtTotalCount.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtTotalCount.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.string_Size_Null_or_whitespace;
            this.txtTotalCount.Is_Require = false;
            this.txtTotalCount.Location = new System.Drawing.Point(66, 25);
            this.txtTotalCount.Name = "txtTotalCount";
            this.txtTotalCount.NullableText = "0";
            this.txtTotalCount.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtTotalCount.Size = new System.Drawing.Size(130, 27);
            this.txtTotalCount.TabIndex = 3;
            this.txtTotalCount.TabStop = false;
            this.txtTotalCount.Text = "0";
            this.txtTotalCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label5.Location = new System.Drawing.Point(90, 5);
            this.label5.Name = "label5";
            this.label5.Opacity = 0;
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label5.Size = new System.Drawing.Size(100, 14);
            this.label5.TabIndex = 24;
            this.label5.Text = "جمع کل موجودی :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblGheimateKharidFifo
            // 
            this.lblGheimateKharidFifo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGheimateKharidFifo.AutoSize = true;
            this.lblGheimateKharidFifo.BackColor = System.Drawing.Color.Transparent;
            this.lblGheimateKharidFifo.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblGheimateKharidFifo.Location = new System.Drawing.Point(226, 5);
            this.lblGheimateKharidFifo.Name = "lblGheimateKharidFifo";
            this.lblGheimateKharidFifo.Opacity = 0;
            this.lblGheimateKharidFifo.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblGheimateKharidFifo.Size = new System.Drawing.Size(96, 14);
            this.lblGheimateKharidFifo.TabIndex = 14;
            this.lblGheimateKharidFifo.Text = "قیمت خرید فایفو :";
            this.lblGheimateKharidFifo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label7.Location = new System.Drawing.Point(526, 5);
            this.label7.Name = "label7";
            this.label7.Opacity = 0;
            this.label7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label7.Size = new System.Drawing.Size(69, 14);
            this.label7.TabIndex = 12;
            this.label7.Text = "قیمت خرید :";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblGheimateAkharinKharid
            // 
            this.lblGheimateAkharinKharid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGheimateAkharinKharid.AutoSize = true;
            this.lblGheimateAkharinKharid.BackColor = System.Drawing.Color.Transparent;
            this.lblGheimateAkharinKharid.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblGheimateAkharinKharid.Location = new System.Drawing.Point(348, 5);
            this.lblGheimateAkharinKharid.Name = "lblGheimateAkharinKharid";
            this.lblGheimateAkharinKharid.Opacity = 0;
            this.lblGheimateAkharinKharid.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblGheimateAkharinKharid.Size = new System.Drawing.Size(101, 14);
            this.lblGheimateAkharinKharid.TabIndex = 8;
            this.lblGheimateAkharinKharid.Text = "قیمت آخرین خرید :";
            this.lblGheimateAkharinKharid.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtLastBuyUnitPrice
            // 
            this.txtLastBuyUnitPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLastBuyUnitPrice.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtLastBuyUnitPrice.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtLastBuyUnitPrice.DisableCopyAndPaste = false;
            this.txtLastBuyUnitPrice.DisablePasteString = false;
            this.txtLastBuyUnitPrice.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtLastBuyUnitPrice.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Int_and_Decimal;
            this.txtLastBuyUnitPrice.Is_Require = false;
            this.txtLastBuyUnitPrice.Location = new System.Drawing.Point(327, 25);
            this.txtLastBuyUnitPrice.Name = "txtLastBuyUnitPrice";
            this.txtLastBuyUnitPrice.NullableText = "0";
            this.txtLastBuyUnitPrice.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtLastBuyUnitPrice.Size = new System.Drawing.Size(120, 27);
            this.txtLastBuyUnitPrice.TabIndex = 1;
            this.txtLastBuyUnitPrice.TabStop = false;
            this.txtLastBuyUnitPrice.Text = "0";
            this.txtLastBuyUnitPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtLastBuyUnitPrice.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.txtLastBuyUnitPrice.Validating += new System.ComponentModel.CancelEventHandler(this.txtLastBuyUnitPrice_Validating);
            // 
            // txtAvgBuyUnitPrice
            // 
            this.txtAvgBuyUnitPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAvgBuyUnitPrice.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtAvgBuyUnitPrice.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtAvgBuyUnitPrice.DisableCopyAndPaste = false;
            this.txtAvgBuyUnitPrice.DisablePasteString = false;
            this.txtAvgBuyUnitPrice.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtAvgBuyUnitPrice.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Int_and_Decimal;
            this.txtAvgBuyUnitPrice.Is_Require = false;
            this.txtAvgBuyUnitPrice.Location = new System.Drawing.Point(451, 25);
            this.txtAvgBuyUnitPrice.Name = "txtAvgBuyUnitPrice";
            this.txtAvgBuyUnitPrice.NullableText = "0";
            this.txtAvgBuyUnitPrice.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtAvgBuyUnitPrice.Size = new System.Drawing.Size(144, 27);
            this.txtAvgBuyUnitPrice.TabIndex = 0;
            this.txtAvgBuyUnitPrice.TabStop = false;
            this.txtAvgBuyUnitPrice.Text = "0";
            this.txtAvgBuyUnitPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtAvgBuyUnitPrice.Validating += new System.ComponentModel.CancelEventHandler(this.txtAvgBuyUnitPrice_Validating);
            // 
            // txtFifoBuyUnitPrice
            // 
            this.txtFifoBuyUnitPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFifoBuyUnitPrice.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtFifoBuyUnitPrice.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtFifoBuyUnitPrice.DisableCopyAndPaste = false;
            this.txtFifoBuyUnitPrice.DisablePasteString = false;
            this.txtFifoBuyUnitPrice.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtFifoBuyUnitPrice.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.string_Size_Null_or_whitespace;
            this.txtFifoBuyUnitPrice.Is_Require = false;
            this.txtFifoBuyUnitPrice.Location = new System.Drawing.Point(202, 25);
            this.txtFifoBuyUnitPrice.Name = "txtFifoBuyUnitPrice";
            this.txtFifoBuyUnitPrice.NullableText = "0";
            this.txtFifoBuyUnitPrice.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtFifoBuyUnitPrice.Size = new System.Drawing.Size(120, 27);
            this.txtFifoBuyUnitPrice.TabIndex = 2;
            this.txtFifoBuyUnitPrice.TabStop = false;
            this.txtFifoBuyUnitPrice.Text = "0";
            this.txtFifoBuyUnitPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtFifoBuyUnitPrice.TextChanged += new System.EventHandler(this.textBox3_TextChanged);
            // 
            // txtRotbe
            // 
            this.txtRotbe.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRotbe.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtRotbe.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtRotbe.DisableCopyAndPaste = false;
            this.txtRotbe.DisablePasteString = false;
            this.txtRotbe.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtRotbe.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.string_Size_Null_or_whitespace;
            this.txtRotbe.Is_Require = false;
            this.txtRotbe.Location = new System.Drawing.Point(280, 79);
            this.txtRotbe.Name = "txtRotbe";
            this.txtRotbe.NullableText = "";
            this.txtRotbe.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtRotbe.Size = new System.Drawing.Size(164, 27);
            this.txtRotbe.TabIndex = 6;
            this.txtRotbe.TabStop = false;
            // 
            // lblRotbeForosh
            // 
            this.lblRotbeForosh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblRotbeForosh.AutoSize = true;
            this.lblRotbeForosh.BackColor = System.Drawing.Color.Transparent;
            this.lblRotbeForosh.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblRotbeForosh.Location = new System.Drawing.Point(338, 59);
            this.lblRotbeForosh.Name = "lblRotbeForosh";
            this.lblRotbeForosh.Opacity = 0;
            this.lblRotbeForosh.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblRotbeForosh.Size = new System.Drawing.Size(107, 14);
            this.lblRotbeForosh.TabIndex = 22;
            this.lblRotbeForosh.Text = "رتبه فروش این کالا :";
            this.lblRotbeForosh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtLastSalesDate
            // 
            this.txtLastSalesDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLastSalesDate.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtLastSalesDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtLastSalesDate.DisableCopyAndPaste = false;
            this.txtLastSalesDate.DisablePasteString = false;
            this.txtLastSalesDate.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtLastSalesDate.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.string_Size_Null_or_whitespace;
            this.txtLastSalesDate.Is_Require = false;
            this.txtLastSalesDate.Location = new System.Drawing.Point(63, 79);
            this.txtLastSalesDate.Name = "txtLastSalesDate";
            this.txtLastSalesDate.NullableText = "";
            this.txtLastSalesDate.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtLastSalesDate.Size = new System.Drawing.Size(101, 27);
            this.txtLastSalesDate.TabIndex = 8;
            this.txtLastSalesDate.TabStop = false;
            // 
            // lblTarikheAkharinForosh
            // 
            this.lblTarikheAkharinForosh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTarikheAkharinForosh.AutoSize = true;
            this.lblTarikheAkharinForosh.BackColor = System.Drawing.Color.Transparent;
            this.lblTarikheAkharinForosh.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblTarikheAkharinForosh.Location = new System.Drawing.Point(64, 59);
            this.lblTarikheAkharinForosh.Name = "lblTarikheAkharinForosh";
            this.lblTarikheAkharinForosh.Opacity = 0;
            this.lblTarikheAkharinForosh.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTarikheAkharinForosh.Size = new System.Drawing.Size(103, 14);
            this.lblTarikheAkharinForosh.TabIndex = 20;
            this.lblTarikheAkharinForosh.Text = "تاریخ آخرین فروش :";
            this.lblTarikheAkharinForosh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtLastBuyDate
            // 
            this.txtLastBuyDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLastBuyDate.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtLastBuyDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtLastBuyDate.DisableCopyAndPaste = false;
            this.txtLastBuyDate.DisablePasteString = false;
            this.txtLastBuyDate.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtLastBuyDate.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.string_Size_Null_or_whitespace;
            this.txtLastBuyDate.Is_Require = false;
            this.txtLastBuyDate.Location = new System.Drawing.Point(167, 78);
            this.txtLastBuyDate.Name = "txtLastBuyDate";
            this.txtLastBuyDate.NullableText = "";
            this.txtLastBuyDate.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtLastBuyDate.Size = new System.Drawing.Size(101, 27);
            this.txtLastBuyDate.TabIndex = 7;
            this.txtLastBuyDate.TabStop = false;
            // 
            // lblTarikheAkharinKharid
            // 
            this.lblTarikheAkharinKharid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTarikheAkharinKharid.AutoSize = true;
            this.lblTarikheAkharinKharid.BackColor = System.Drawing.Color.Transparent;
            this.lblTarikheAkharinKharid.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblTarikheAkharinKharid.Location = new System.Drawing.Point(175, 60);
            this.lblTarikheAkharinKharid.Name = "lblTarikheAkharinKharid";
            this.lblTarikheAkharinKharid.Opacity = 0;
            this.lblTarikheAkharinKharid.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTarikheAkharinKharid.Size = new System.Drawing.Size(96, 14);
            this.lblTarikheAkharinKharid.TabIndex = 20;
            this.lblTarikheAkharinKharid.Text = "تاریخ آخرین خرید :";
            this.lblTarikheAkharinKharid.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtLastSalesUnitPrice
            // 
            this.txtLastSalesUnitPrice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLastSalesUnitPrice.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtLastSalesUnitPrice.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtLastSalesUnitPrice.DisableCopyAndPaste = false;
            this.txtLastSalesUnitPrice.DisablePasteString = false;
            this.txtLastSalesUnitPrice.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtLastSalesUnitPrice.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.string_Size_Null_or_whitespace;
            this.txtLastSalesUnitPrice.Is_Require = false;
            this.txtLastSalesUnitPrice.Location = new System.Drawing.Point(449, 79);
            this.txtLastSalesUnitPrice.Name = "txtLastSalesUnitPrice";
            this.txtLastSalesUnitPrice.NullableText = "0";
            this.txtLastSalesUnitPrice.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtLastSalesUnitPrice.Size = new System.Drawing.Size(143, 27);
            this.txtLastSalesUnitPrice.TabIndex = 4;
            this.txtLastSalesUnitPrice.TabStop = false;
            this.txtLastSalesUnitPrice.Text = "0";
            this.txtLastSalesUnitPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtLastSalesUnitPrice.TextChanged += new System.EventHandler(this.textBox4_TextChanged);
            // 
            // lblGheimateAkharinForosh
            // 
            this.lblGheimateAkharinForosh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGheimateAkharinForosh.AutoSize = true;
            this.lblGheimateAkharinForosh.BackColor = System.Drawing.Color.Transparent;
            this.lblGheimateAkharinForosh.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblGheimateAkharinForosh.Location = new System.Drawing.Point(480, 59);
            this.lblGheimateAkharinForosh.Name = "lblGheimateAkharinForosh";
            this.lblGheimateAkharinForosh.Opacity = 0;
            this.lblGheimateAkharinForosh.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblGheimateAkharinForosh.Size = new System.Drawing.Size(108, 14);
            this.lblGheimateAkharinForosh.TabIndex = 18;
            this.lblGheimateAkharinForosh.Text = "قیمت آخرین فروش :";
            this.lblGheimateAkharinForosh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.FooterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 511);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(674, 47);
            this.panelHeaderFooterBody2.TabIndex = 5;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 159F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnDeleteJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 2, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(674, 47);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // pnlbtnDeleteJaltelin
            // 
            this.pnlbtnDeleteJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(318, 4);
            this.pnlbtnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(153, 39);
            this.pnlbtnDeleteJaltelin.TabIndex = 0;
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
            this.btnSaveJaltelin.Image = global::BellaVan.Properties.Resources.check;
            this.btnSaveJaltelin.Image_On_Focuse = null;
            this.btnSaveJaltelin.Image_On_Lost_Focuse = null;
            this.btnSaveJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(153, 39);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "تایید  (F2)\r\n";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(204, 4);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(108, 39);
            this.pnlbtnCancelJaltelin.TabIndex = 0;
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 39);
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
            this.panelHeaderFooterBody1.Controls.Add(this.btnShowProperty);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(674, 49);
            this.panelHeaderFooterBody1.TabIndex = 4;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header1;
            // 
            // btnShowProperty
            // 
            this.btnShowProperty.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnShowProperty.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnShowProperty.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnShowProperty.FlatAppearance.BorderSize = 0;
            this.btnShowProperty.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShowProperty.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnShowProperty.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnShowProperty.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnShowProperty.Image = global::BellaVan.Properties.Resources.nav_up_blue;
            this.btnShowProperty.Image_On_Focuse = null;
            this.btnShowProperty.Image_On_Lost_Focuse = null;
            this.btnShowProperty.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnShowProperty.Location = new System.Drawing.Point(3, 3);
            this.btnShowProperty.Name = "btnShowProperty";
            this.btnShowProperty.Size = new System.Drawing.Size(117, 43);
            this.btnShowProperty.TabIndex = 1;
            this.btnShowProperty.Text = "وضعیت کالا";
            this.btnShowProperty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnShowProperty.UseVisualStyleBackColor = true;
            this.btnShowProperty.Click += new System.EventHandler(this.btnShowProperty_Click);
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
            this.lblTitr.Size = new System.Drawing.Size(674, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "جستجوی انبار";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmSearchRepository
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(674, 558);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Question;
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSearchRepository";
            this.Text = "جستجوی انبار";
            this.Load += new System.EventHandler(this.frmSearchRepository_Load);
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.pnlProductProperty.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.pnlGheimate.ResumeLayout(false);
            this.pnlGheimate.PerformLayout();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
