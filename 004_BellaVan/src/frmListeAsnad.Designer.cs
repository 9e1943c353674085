namespace BellaVan
{
    partial class frmListeAsnad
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
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn1 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewMaskBoxColumn gridViewMaskBoxColumn1 = new Telerik.WinControls.UI.GridViewMaskBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewMaskBoxColumn gridViewMaskBoxColumn2 = new Telerik.WinControls.UI.GridViewMaskBoxColumn();
            Telerik.WinControls.UI.GridViewComboBoxColumn gridViewComboBoxColumn1 = new Telerik.WinControls.UI.GridViewComboBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn1 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewMaskBoxColumn gridViewMaskBoxColumn3 = new Telerik.WinControls.UI.GridViewMaskBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn5 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn6 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewCheckBoxColumn gridViewCheckBoxColumn1 = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
            this.grdListeCheck = new Telerik.WinControls.UI.RadGridView();
            this.chkFilter = new System.Windows.Forms.CheckBox();
            this.pnlFooterJaltelin = new System.Windows.Forms.Panel();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label4 = new System.Windows.Forms.Label();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblRaseAsnad = new ObvaVo.Windows.Forms.Label();
            this.label6 = new ObvaVo.Windows.Forms.Label();
            this.label5 = new ObvaVo.Windows.Forms.Label();
            this.lblJameKoleAsnad = new ObvaVo.Windows.Forms.Label();
            this.lblJameAsnadeTarikhAyande = new ObvaVo.Windows.Forms.Label();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.lblJameAsnadeTarikhGozashte = new ObvaVo.Windows.Forms.Label();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.pnlTitleJaltelin = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label7 = new System.Windows.Forms.Label();
            this.filterTextBox = new ObvaVo.Windows.Forms.TextBox();
            this.cmbNahveMOhasebeRas = new ObvaVo.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkTaghireSizeSoton = new System.Windows.Forms.CheckBox();
            this.lblTitrJaltelin = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grdListeCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdListeCheck.MasterTemplate)).BeginInit();
            this.grdListeCheck.SuspendLayout();
            this.pnlFooterJaltelin.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlTitleJaltelin.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdListeCheck
            // 
            this.grdListeCheck.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditProgrammatically;
            this.grdListeCheck.Controls.Add(this.chkFilter);
            this.grdListeCheck.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdListeCheck.EnableCustomFiltering = true;
            this.grdListeCheck.EnableFastScrolling = true;
            this.grdListeCheck.EnterKeyMode = Telerik.WinControls.UI.RadGridViewEnterKeyMode.EnterMovesToNextRow;
            this.grdListeCheck.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grdListeCheck.Location = new System.Drawing.Point(0, 91);
            this.grdListeCheck.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // grdListeCheck.MasterTemplate
            // 
            this.grdListeCheck.MasterTemplate.AllowAddNewRow = false;
            this.grdListeCheck.MasterTemplate.AllowCellContextMenu = false;
            this.grdListeCheck.MasterTemplate.AllowDeleteRow = false;
            this.grdListeCheck.MasterTemplate.AllowEditRow = false;
            this.grdListeCheck.MasterTemplate.AllowRowReorder = true;
            this.grdListeCheck.MasterTemplate.AutoGenerateColumns = false;
            gridViewTextBoxColumn1.AllowResize = false;
            gridViewTextBoxColumn1.HeaderText = "ردیف";
            gridViewTextBoxColumn1.Name = "clmRadif";
            gridViewTextBoxColumn1.WrapText = true;
            gridViewDateTimeColumn1.DataEditFormatString = "{0:d}";
            gridViewDateTimeColumn1.FieldName = "AccountDate";
            gridViewDateTimeColumn1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn1.FormatString = "{0:d}";
            gridViewDateTimeColumn1.HeaderText = "تاریخ دریافت";
            gridViewDateTimeColumn1.Name = "clmTarikheDaryaft";
            gridViewDateTimeColumn1.Width = 87;
            gridViewDateTimeColumn1.WrapText = true;
            gridViewMaskBoxColumn1.FieldName = "CheckNumber";
            gridViewMaskBoxColumn1.HeaderText = "شماره چک";
            gridViewMaskBoxColumn1.Name = "clmShomareCheck";
            gridViewMaskBoxColumn1.Width = 100;
            gridViewMaskBoxColumn1.WrapText = true;
            gridViewTextBoxColumn2.FieldName = "CustomerName";
            gridViewTextBoxColumn2.HeaderText = "نام واگذار کننده";
            gridViewTextBoxColumn2.Name = "clmCustomerName";
            gridViewTextBoxColumn2.Width = 138;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "Jari";
            gridViewTextBoxColumn3.HeaderText = "جاری";
            gridViewTextBoxColumn3.Name = "clmJarieCheck";
            gridViewTextBoxColumn3.Width = 127;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewMaskBoxColumn2.DataEditFormatString = "{0:d}";
            gridViewMaskBoxColumn2.FieldName = "CheckDate";
            gridViewMaskBoxColumn2.FormatString = "{0:d}";
            gridViewMaskBoxColumn2.HeaderText = "تاریخ سررسید";
            gridViewMaskBoxColumn2.Mask = "13##/00/00";
            gridViewMaskBoxColumn2.MaskType = Telerik.WinControls.UI.MaskType.Standard;
            gridViewMaskBoxColumn2.Name = "clmTarikheSarResid";
            gridViewMaskBoxColumn2.Width = 88;
            gridViewMaskBoxColumn2.WrapText = true;
            gridViewComboBoxColumn1.FieldName = "BankId";
            gridViewComboBoxColumn1.HeaderText = "نام بانک";
            gridViewComboBoxColumn1.Name = "clmNameBank";
            gridViewComboBoxColumn1.Width = 126;
            gridViewComboBoxColumn1.WrapText = true;
            gridViewTextBoxColumn4.FieldName = "BranchName";
            gridViewTextBoxColumn4.HeaderText = "کد،نام شعبه";
            gridViewTextBoxColumn4.Name = "CodeShobe";
            gridViewTextBoxColumn4.Width = 113;
            gridViewTextBoxColumn4.WrapText = true;
            gridViewDecimalColumn1.FormatString = "{0:N0}";
            gridViewDecimalColumn1.HeaderText = "مبلغ قدیم";
            gridViewDecimalColumn1.IsVisible = false;
            gridViewDecimalColumn1.Name = "clmMablagh1";
            gridViewDecimalColumn1.ThousandsSeparator = true;
            gridViewDecimalColumn1.Width = 120;
            gridViewDecimalColumn1.WrapText = true;
            gridViewMaskBoxColumn3.DataEditFormatString = "{0:#,###0.####}";
            gridViewMaskBoxColumn3.FieldName = "Amount";
            gridViewMaskBoxColumn3.FormatString = "{0:#,###0.####}";
            gridViewMaskBoxColumn3.HeaderText = "مبلغ";
            gridViewMaskBoxColumn3.Mask = "N0";
            gridViewMaskBoxColumn3.Name = "clmMablagh";
            gridViewMaskBoxColumn3.Width = 110;
            gridViewMaskBoxColumn3.WrapText = true;
            gridViewTextBoxColumn5.FieldName = "TedadRozeCheck";
            gridViewTextBoxColumn5.HeaderText = "تعداد روز";
            gridViewTextBoxColumn5.Name = "clmTedadRozeCheck";
            gridViewTextBoxColumn5.TextAlignment = System.Drawing.ContentAlignment.BottomCenter;
            gridViewTextBoxColumn5.Width = 42;
            gridViewTextBoxColumn5.WrapText = true;
            gridViewTextBoxColumn6.FieldName = "CheckID";
            gridViewTextBoxColumn6.HeaderText = "CheckID";
            gridViewTextBoxColumn6.IsVisible = false;
            gridViewTextBoxColumn6.Name = "clmCheckID";
            gridViewTextBoxColumn6.VisibleInColumnChooser = false;
            gridViewTextBoxColumn6.Width = 48;
            gridViewTextBoxColumn6.WrapText = true;
            gridViewCheckBoxColumn1.HeaderText = "انتخاب";
            gridViewCheckBoxColumn1.Name = "clmSelect";
            gridViewCheckBoxColumn1.Width = 37;
            gridViewCheckBoxColumn1.WrapText = true;
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewTextBoxColumn1);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewDateTimeColumn1);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewMaskBoxColumn1);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewTextBoxColumn2);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewTextBoxColumn3);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewMaskBoxColumn2);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewComboBoxColumn1);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewTextBoxColumn4);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewDecimalColumn1);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewMaskBoxColumn3);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewTextBoxColumn5);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewTextBoxColumn6);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewCheckBoxColumn1);
            this.grdListeCheck.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdListeCheck.MasterTemplate.EnableCustomFiltering = true;
            this.grdListeCheck.MasterTemplate.ShowHeaderCellButtons = true;
            this.grdListeCheck.Name = "grdListeCheck";
            this.grdListeCheck.ShowHeaderCellButtons = true;
            this.grdListeCheck.Size = new System.Drawing.Size(1028, 380);
            this.grdListeCheck.StandardTab = true;
            this.grdListeCheck.TabIndex = 0;
            this.grdListeCheck.Text = "radGridView1";
            this.grdListeCheck.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdListeCheck_CellDoubleClick);
            this.grdListeCheck.CellValueChanged += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdListeCheck_CellValueChanged);
            this.grdListeCheck.CustomFiltering += new Telerik.WinControls.UI.GridViewCustomFilteringEventHandler(this.grdListeCheck_CustomFiltering);
            this.grdListeCheck.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.grdListeCheck_KeyPress);
            // 
            // chkFilter
            // 
            this.chkFilter.AutoSize = true;
            this.chkFilter.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chkFilter.Location = new System.Drawing.Point(503, 65);
            this.chkFilter.Name = "chkFilter";
            this.chkFilter.Size = new System.Drawing.Size(140, 22);
            this.chkFilter.TabIndex = 1;
            this.chkFilter.Text = "فیلتر ستون دلخواه";
            this.chkFilter.UseVisualStyleBackColor = true;
            this.chkFilter.Visible = false;
            this.chkFilter.CheckedChanged += new System.EventHandler(this.chkFilter_CheckedChanged);
            // 
            // pnlFooterJaltelin
            // 
            this.pnlFooterJaltelin.Controls.Add(this.tblLayoutJaltelin);
            this.pnlFooterJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooterJaltelin.Location = new System.Drawing.Point(0, 471);
            this.pnlFooterJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlFooterJaltelin.Name = "pnlFooterJaltelin";
            this.pnlFooterJaltelin.Size = new System.Drawing.Size(1028, 111);
            this.pnlFooterJaltelin.TabIndex = 10;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.InsetDouble;
            this.tblLayoutJaltelin.ColumnCount = 1;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblLayoutJaltelin.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.tblLayoutJaltelin.Controls.Add(this.panel1, 0, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 2;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 51F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(1028, 111);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 98.81423F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 132F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 139F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 1.185771F));
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnCancelJaltelin, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnSaveJaltelin, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(6, 61);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1016, 43);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label4.Location = new System.Drawing.Point(286, 3);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(725, 36);
            this.label4.TabIndex = 3;
            this.label4.Text = "جهت انتخاب و یا عدم انتخاب چک بر روی ردیف مورد نظر قرار گرفته و کلید SPACE را بفشارید و یا بر روی آن دوبار کلیک چپ موس را بزنید";
            // 
            // btnCancelJaltelin
            // 
            this.btnCancelJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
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
            this.btnCancelJaltelin.Location = new System.Drawing.Point(12, 4);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(133, 35);
            this.btnCancelJaltelin.TabIndex = 1;
            this.btnCancelJaltelin.Text = "منصرف (ESC)";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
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
            this.btnSaveJaltelin.Location = new System.Drawing.Point(151, 4);
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(126, 35);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "تایید (F2)";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblRaseAsnad);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.lblJameKoleAsnad);
            this.panel1.Controls.Add(this.lblJameAsnadeTarikhAyande);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.lblJameAsnadeTarikhGozashte);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(6, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1016, 45);
            this.panel1.TabIndex = 0;
            // 
            // lblRaseAsnad
            // 
            this.lblRaseAsnad.BackColor = System.Drawing.Color.Transparent;
            this.lblRaseAsnad.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRaseAsnad.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblRaseAsnad.Location = new System.Drawing.Point(288, 0);
            this.lblRaseAsnad.Name = "lblRaseAsnad";
            this.lblRaseAsnad.Opacity = ((byte)(0));
            this.lblRaseAsnad.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblRaseAsnad.Size = new System.Drawing.Size(52, 45);
            this.lblRaseAsnad.TabIndex = 13;
            this.lblRaseAsnad.Text = "0";
            this.lblRaseAsnad.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label6
            // 
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Dock = System.Windows.Forms.DockStyle.Right;
            this.label6.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label6.Location = new System.Drawing.Point(340, 0);
            this.label6.Name = "label6";
            this.label6.Opacity = ((byte)(0));
            this.label6.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label6.Size = new System.Drawing.Size(96, 45);
            this.label6.TabIndex = 12;
            this.label6.Text = "راس اسناد :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Dock = System.Windows.Forms.DockStyle.Left;
            this.label5.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label5.Location = new System.Drawing.Point(213, 0);
            this.label5.Name = "label5";
            this.label5.Opacity = ((byte)(0));
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label5.Size = new System.Drawing.Size(75, 45);
            this.label5.TabIndex = 11;
            this.label5.Text = "مبلغ کل :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblJameKoleAsnad
            // 
            this.lblJameKoleAsnad.BackColor = System.Drawing.Color.Transparent;
            this.lblJameKoleAsnad.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblJameKoleAsnad.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblJameKoleAsnad.Location = new System.Drawing.Point(0, 0);
            this.lblJameKoleAsnad.Name = "lblJameKoleAsnad";
            this.lblJameKoleAsnad.Opacity = ((byte)(0));
            this.lblJameKoleAsnad.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblJameKoleAsnad.Size = new System.Drawing.Size(213, 45);
            this.lblJameKoleAsnad.TabIndex = 10;
            this.lblJameKoleAsnad.Text = "0";
            this.lblJameKoleAsnad.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblJameAsnadeTarikhAyande
            // 
            this.lblJameAsnadeTarikhAyande.BackColor = System.Drawing.Color.Transparent;
            this.lblJameAsnadeTarikhAyande.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblJameAsnadeTarikhAyande.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblJameAsnadeTarikhAyande.Location = new System.Drawing.Point(436, 0);
            this.lblJameAsnadeTarikhAyande.Name = "lblJameAsnadeTarikhAyande";
            this.lblJameAsnadeTarikhAyande.Opacity = ((byte)(0));
            this.lblJameAsnadeTarikhAyande.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblJameAsnadeTarikhAyande.Size = new System.Drawing.Size(148, 45);
            this.lblJameAsnadeTarikhAyande.TabIndex = 8;
            this.lblJameAsnadeTarikhAyande.Text = "0";
            this.lblJameAsnadeTarikhAyande.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Dock = System.Windows.Forms.DockStyle.Right;
            this.label3.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label3.Location = new System.Drawing.Point(584, 0);
            this.label3.Name = "label3";
            this.label3.Opacity = ((byte)(0));
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(142, 45);
            this.label3.TabIndex = 7;
            this.label3.Text = "اسناد تاریخ آینده :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblJameAsnadeTarikhGozashte
            // 
            this.lblJameAsnadeTarikhGozashte.BackColor = System.Drawing.Color.Transparent;
            this.lblJameAsnadeTarikhGozashte.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblJameAsnadeTarikhGozashte.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblJameAsnadeTarikhGozashte.Location = new System.Drawing.Point(726, 0);
            this.lblJameAsnadeTarikhGozashte.Name = "lblJameAsnadeTarikhGozashte";
            this.lblJameAsnadeTarikhGozashte.Opacity = ((byte)(0));
            this.lblJameAsnadeTarikhGozashte.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblJameAsnadeTarikhGozashte.Size = new System.Drawing.Size(148, 45);
            this.lblJameAsnadeTarikhGozashte.TabIndex = 6;
            this.lblJameAsnadeTarikhGozashte.Text = "0";
            this.lblJameAsnadeTarikhGozashte.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Dock = System.Windows.Forms.DockStyle.Right;
            this.label2.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.Location = new System.Drawing.Point(874, 0);
            this.label2.Name = "label2";
            this.label2.Opacity = ((byte)(0));
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(142, 45);
            this.label2.TabIndex = 5;
            this.label2.Text = "اسناد تاریخ گذشته :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlTitleJaltelin
            // 
            this.pnlTitleJaltelin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(252)))), ((int)(((byte)(249)))));
            this.pnlTitleJaltelin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTitleJaltelin.Controls.Add(this.panel2);
            this.pnlTitleJaltelin.Controls.Add(this.lblTitrJaltelin);
            this.pnlTitleJaltelin.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitleJaltelin.Location = new System.Drawing.Point(0, 0);
            this.pnlTitleJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlTitleJaltelin.Name = "pnlTitleJaltelin";
            this.pnlTitleJaltelin.Size = new System.Drawing.Size(1028, 91);
            this.pnlTitleJaltelin.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.filterTextBox);
            this.panel2.Controls.Add(this.cmbNahveMOhasebeRas);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.chkTaghireSizeSoton);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(3, 48);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1023, 41);
            this.panel2.TabIndex = 0;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label7.Location = new System.Drawing.Point(247, 13);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(66, 18);
            this.label7.TabIndex = 5;
            this.label7.Text = "جستجو :";
            // 
            // filterTextBox
            // 
            this.filterTextBox.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.filterTextBox.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.filterTextBox.DisableCopyAndPaste = false;
            this.filterTextBox.DisablePasteString = false;
            this.filterTextBox.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Normal;
            this.filterTextBox.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Normal;
            this.filterTextBox.Is_Require = false;
            this.filterTextBox.Location = new System.Drawing.Point(8, 8);
            this.filterTextBox.Name = "filterTextBox";
            this.filterTextBox.NullableText = "";
            this.filterTextBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.filterTextBox.Size = new System.Drawing.Size(236, 27);
            this.filterTextBox.TabIndex = 4;
            this.filterTextBox.TextChanged += new System.EventHandler(this.filterTextBox_TextChanged);
            // 
            // cmbNahveMOhasebeRas
            // 
            this.cmbNahveMOhasebeRas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNahveMOhasebeRas.FormattingEnabled = true;
            this.cmbNahveMOhasebeRas.Items.AddRange(new object[] {
            "بر اساس اسناد تیک خورده",
            "بر اساس  کلیه اسناد "});
            this.cmbNahveMOhasebeRas.Location = new System.Drawing.Point(320, 8);
            this.cmbNahveMOhasebeRas.Name = "cmbNahveMOhasebeRas";
            this.cmbNahveMOhasebeRas.Size = new System.Drawing.Size(262, 28);
            this.cmbNahveMOhasebeRas.TabIndex = 3;
            this.cmbNahveMOhasebeRas.SelectedIndexChanged += new System.EventHandler(this.cmbNahveMOhasebeRas_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.Location = new System.Drawing.Point(588, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(158, 18);
            this.label1.TabIndex = 2;
            this.label1.Text = "نمایش راس و مبلغ چک:";
            // 
            // chkTaghireSizeSoton
            // 
            this.chkTaghireSizeSoton.AutoSize = true;
            this.chkTaghireSizeSoton.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.chkTaghireSizeSoton.Location = new System.Drawing.Point(751, 11);
            this.chkTaghireSizeSoton.Name = "chkTaghireSizeSoton";
            this.chkTaghireSizeSoton.Size = new System.Drawing.Size(264, 22);
            this.chkTaghireSizeSoton.TabIndex = 0;
            this.chkTaghireSizeSoton.Text = "تغییر سایز ستون ها به صورت اتوماتیک";
            this.chkTaghireSizeSoton.UseVisualStyleBackColor = true;
            this.chkTaghireSizeSoton.CheckedChanged += new System.EventHandler(this.chkTaghireSizeSoton_CheckedChanged);
            // 
            // lblTitrJaltelin
            // 
            this.lblTitrJaltelin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(240)))), ((int)(((byte)(252)))));
            this.lblTitrJaltelin.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitrJaltelin.Font = new System.Drawing.Font("2  Homa", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitrJaltelin.Location = new System.Drawing.Point(0, 0);
            this.lblTitrJaltelin.Name = "lblTitrJaltelin";
            this.lblTitrJaltelin.Opacity = ((byte)(0));
            this.lblTitrJaltelin.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitrJaltelin.Size = new System.Drawing.Size(1026, 48);
            this.lblTitrJaltelin.TabIndex = 0;
            this.lblTitrJaltelin.Text = "لیست اسناد ریافتی";
            this.lblTitrJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmListeAsnad
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1028, 582);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.grdListeCheck);
            this.Controls.Add(this.pnlFooterJaltelin);
            this.Controls.Add(this.pnlTitleJaltelin);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Other;
            this.Name = "frmListeAsnad";
            this.Text = "اسناد دریافتی";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmListeAsnad_FormClosing);
            this.Load += new System.EventHandler(this.frmListeAsnad_Load);
            this.Shown += new System.EventHandler(this.frmListeAsnad_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmListeAsnad_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grdListeCheck.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdListeCheck)).EndInit();
            this.grdListeCheck.ResumeLayout(false);
            this.grdListeCheck.PerformLayout();
            this.pnlFooterJaltelin.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.pnlTitleJaltelin.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.Panel pnlTitleJaltelin;
        public ObvaVo.Windows.Forms.Label lblTitrJaltelin;
        public System.Windows.Forms.Panel pnlFooterJaltelin;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel panel1;
        private ObvaVo.Windows.Forms.Label label5;
        private ObvaVo.Windows.Forms.Label lblJameKoleAsnad;
        private ObvaVo.Windows.Forms.Label lblJameAsnadeTarikhAyande;
        private ObvaVo.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.Label lblJameAsnadeTarikhGozashte;
        private ObvaVo.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.CheckBox chkTaghireSizeSoton;
        public Telerik.WinControls.UI.RadGridView grdListeCheck;
        private System.Windows.Forms.CheckBox chkFilter;
        private ObvaVo.Windows.Forms.ComboBox cmbNahveMOhasebeRas;
        private System.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.Label lblRaseAsnad;
        private ObvaVo.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.TextBox filterTextBox;
    }
}
