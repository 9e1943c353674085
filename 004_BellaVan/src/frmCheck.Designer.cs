namespace BellaVan
{
    partial class frmCheck
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn8 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewMaskBoxColumn gridViewMaskBoxColumn8 = new Telerik.WinControls.UI.GridViewMaskBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn9 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewMaskBoxColumn gridViewMaskBoxColumn9 = new Telerik.WinControls.UI.GridViewMaskBoxColumn();
            Telerik.WinControls.UI.GridViewComboBoxColumn gridViewComboBoxColumn1 = new Telerik.WinControls.UI.GridViewComboBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn10 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn3 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewMaskBoxColumn gridViewMaskBoxColumn11 = new Telerik.WinControls.UI.GridViewMaskBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn11 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn12 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn13 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.grdListeCheck = new Telerik.WinControls.UI.RadGridView();
            this.pnlTitleJaltelin = new System.Windows.Forms.Panel();
            this.txtDocumentNumber = new ObvaVo.Windows.Forms.TextBox();
            this.lblDocumentNumber = new ObvaVo.Windows.Forms.Label();
            this.pnlSelectBank = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnChangeBankName = new ObvaVo.Windows.Forms.Button(this.components);
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.txtBankName = new ObvaVo.Windows.Forms.TextBox();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.mskTarikheVagozari = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.label7 = new ObvaVo.Windows.Forms.Label();
            this.pnlCheckProperty = new System.Windows.Forms.ToolStrip();
            this.lblTitrJaltelin = new ObvaVo.Windows.Forms.Label();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.lblRaseCheckDate = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.lblRozeHafte = new System.Windows.Forms.ToolStripLabel();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel4 = new System.Windows.Forms.ToolStripLabel();
            this.lblChecheBargashtieJari = new System.Windows.Forms.ToolStripLabel();
            this.lblCheckErrorShow = new System.Windows.Forms.ToolStripLabel();
            this.pnlFooterJaltelin = new System.Windows.Forms.Panel();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblListeAsnad = new ObvaVo.Windows.Forms.Label();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.button1 = new ObvaVo.Windows.Forms.Button(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.label5 = new ObvaVo.Windows.Forms.Label();
            this.lblJameKoleAsnad = new ObvaVo.Windows.Forms.Label();
            this.lblJameAsnadeTarikhAyande = new ObvaVo.Windows.Forms.Label();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.lblJameAsnadeTarikhGozashte = new ObvaVo.Windows.Forms.Label();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grdListeCheck)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdListeCheck.MasterTemplate)).BeginInit();
            this.pnlTitleJaltelin.SuspendLayout();
            this.pnlSelectBank.SuspendLayout();
            this.panel4.SuspendLayout();
            this.pnlFooterJaltelin.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Font = new System.Drawing.Font("2  Homa", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.toolStripLabel2.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(71, 37);
            this.toolStripLabel2.Text = "روز چک :";
            // 
            // grdListeCheck
            // 
            this.grdListeCheck.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditOnKeystrokeOrF2;
            this.grdListeCheck.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdListeCheck.EnterKeyMode = Telerik.WinControls.UI.RadGridViewEnterKeyMode.EnterMovesToNextCell;
            this.grdListeCheck.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grdListeCheck.Location = new System.Drawing.Point(0, 131);
            this.grdListeCheck.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.grdListeCheck.MasterTemplate.AllowAddNewRow = false;
            this.grdListeCheck.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn8.AllowResize = false;
            gridViewTextBoxColumn8.HeaderText = "ردیف";
            gridViewTextBoxColumn8.Name = "clmRadif";
            gridViewMaskBoxColumn8.HeaderText = "شماره چک";
            gridViewMaskBoxColumn8.Name = "clmShomareCheck";
            gridViewMaskBoxColumn8.Width = 111;
            gridViewTextBoxColumn9.HeaderText = "جاری";
            gridViewTextBoxColumn9.Name = "clmJarieCheck";
            gridViewTextBoxColumn9.Width = 139;
            gridViewMaskBoxColumn9.DataEditFormatString = "{0:d}";
            gridViewMaskBoxColumn9.FormatString = "{0:d}";
            gridViewMaskBoxColumn9.HeaderText = "تاریخ سررسید";
            gridViewMaskBoxColumn9.Mask = "13##/00/00";
            gridViewMaskBoxColumn9.MaskType = Telerik.WinControls.UI.MaskType.Standard;
            gridViewMaskBoxColumn9.Name = "clmTarikheSarResid";
            gridViewMaskBoxColumn9.Width = 104;
            gridViewComboBoxColumn1.HeaderText = "نام بانک";
            gridViewComboBoxColumn1.Name = "clmNameBank";
            gridViewComboBoxColumn1.Width = 138;
            gridViewTextBoxColumn10.HeaderText = "کد،نام شعبه";
            gridViewTextBoxColumn10.Name = "CodeShobe";
            gridViewTextBoxColumn10.Width = 117;
            gridViewDecimalColumn3.FormatString = "{0:N0}";
            gridViewDecimalColumn3.HeaderText = "مبلغ قدیم";
            gridViewDecimalColumn3.IsVisible = false;
            gridViewDecimalColumn3.Name = "clmMablagh1";
            gridViewDecimalColumn3.ThousandsSeparator = true;
            gridViewDecimalColumn3.Width = 120;
            gridViewMaskBoxColumn11.DataEditFormatString = "{0:#,###0.####}";
            gridViewMaskBoxColumn11.FormatString = "{0:#,###0.####}";
            gridViewMaskBoxColumn11.HeaderText = "مبلغ";
            gridViewMaskBoxColumn11.Mask = "N0";
            gridViewMaskBoxColumn11.Name = "clmMablagh";
            gridViewMaskBoxColumn11.Width = 152;
            gridViewTextBoxColumn11.HeaderText = "تعداد روز";
            gridViewTextBoxColumn11.HeaderTextAlignment = System.Drawing.ContentAlignment.BottomCenter;
            gridViewTextBoxColumn11.Name = "clmTedadRozeCheck";
            gridViewTextBoxColumn11.ReadOnly = true;
            gridViewTextBoxColumn11.Width = 52;
            gridViewTextBoxColumn11.WrapText = true;
            gridViewTextBoxColumn12.HeaderText = "راس چک";
            gridViewTextBoxColumn12.IsVisible = false;
            gridViewTextBoxColumn12.Name = "clmRaseChek";
            gridViewTextBoxColumn12.VisibleInColumnChooser = false;
            gridViewTextBoxColumn12.Width = 97;
            gridViewTextBoxColumn13.HeaderText = "CheckID";
            gridViewTextBoxColumn13.IsVisible = false;
            gridViewTextBoxColumn13.Name = "clmCheckID";
            gridViewTextBoxColumn13.VisibleInColumnChooser = false;
            gridViewTextBoxColumn13.Width = 48;
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewTextBoxColumn8);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewMaskBoxColumn8);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewTextBoxColumn9);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewMaskBoxColumn9);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewComboBoxColumn1);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewTextBoxColumn10);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewDecimalColumn3);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewMaskBoxColumn11);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewTextBoxColumn11);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewTextBoxColumn12);
            this.grdListeCheck.MasterTemplate.Columns.Add(gridViewTextBoxColumn13);
            this.grdListeCheck.MasterTemplate.EnableGrouping = false;
            this.grdListeCheck.MasterTemplate.EnableSorting = false;
            this.grdListeCheck.MasterTemplate.SelectionMode = Telerik.WinControls.UI.GridViewSelectionMode.FullRowSelect;
            this.grdListeCheck.MasterTemplate.ShowFilteringRow = false;
            this.grdListeCheck.MasterTemplate.ShowHeaderCellButtons = true;
            this.grdListeCheck.Name = "grdListeCheck";
            this.grdListeCheck.NewRowEnterKeyMode = Telerik.WinControls.UI.RadGridViewNewRowEnterKeyMode.EnterMovesToNextCell;
            this.grdListeCheck.ShowGroupPanel = false;
            this.grdListeCheck.ShowHeaderCellButtons = true;
            this.grdListeCheck.Size = new System.Drawing.Size(876, 329);
            this.grdListeCheck.StandardTab = true;
            this.grdListeCheck.TabIndex = 1;
            this.grdListeCheck.Text = "radGridView1";
            this.grdListeCheck.CreateRow += new Telerik.WinControls.UI.GridViewCreateRowEventHandler(this.grdListeCheck_CreateRow);
            this.grdListeCheck.CellBeginEdit += new Telerik.WinControls.UI.GridViewCellCancelEventHandler(this.grdListeCheck_CellBeginEdit);
            this.grdListeCheck.CellEndEdit += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdListeCheck_CellEndEdit);
            this.grdListeCheck.CellValidating += new Telerik.WinControls.UI.CellValidatingEventHandler(this.grdListeCheck_CellValidating);
            this.grdListeCheck.CellValidated += new Telerik.WinControls.UI.CellValidatedEventHandler(this.grdListeCheck_CellValidated);
            this.grdListeCheck.CurrentCellChanged += new Telerik.WinControls.UI.CurrentCellChangedEventHandler(this.grdListeCheck_CurrentCellChanged);
            this.grdListeCheck.CurrentRowChanged += new Telerik.WinControls.UI.CurrentRowChangedEventHandler(this.grdListeCheck_CurrentRowChanged);
            this.grdListeCheck.CurrentRowChanging += new Telerik.WinControls.UI.CurrentRowChangingEventHandler(this.grdListeCheck_CurrentRowChanging);
            this.grdListeCheck.UserDeletingRow += new Telerik.WinControls.UI.GridViewRowCancelEventHandler(this.grdListeCheck_UserDeletingRow);
            this.grdListeCheck.UserDeletedRow += new Telerik.WinControls.UI.GridViewRowEventHandler(this.grdListeCheck_UserDeletedRow);
            this.grdListeCheck.RowsChanged += new Telerik.WinControls.UI.GridViewCollectionChangedEventHandler(this.grdListeCheck_RowsChanged);
            this.grdListeCheck.RowsChanging += new Telerik.WinControls.UI.GridViewCollectionChangingEventHandler(this.grdListeCheck_RowsChanging);
            this.grdListeCheck.DefaultValuesNeeded += new Telerik.WinControls.UI.GridViewRowEventHandler(this.grdListeCheck_DefaultValuesNeeded);
            this.grdListeCheck.CellClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdListeCheck_CellClick);
            this.grdListeCheck.KeyDown += new System.Windows.Forms.KeyEventHandler(this.grdListeCheck_KeyDown);
            this.grdListeCheck.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.grdListeCheck_KeyPress);
            this.grdListeCheck.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.grdListeCheck_PreviewKeyDown);
            // 
            // pnlTitleJaltelin
            // 
            this.pnlTitleJaltelin.BackColor = System.Drawing.SystemColors.Control;
            this.pnlTitleJaltelin.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlTitleJaltelin.Controls.Add(this.txtDocumentNumber);
            this.pnlTitleJaltelin.Controls.Add(this.lblDocumentNumber);
            this.pnlTitleJaltelin.Controls.Add(this.pnlSelectBank);
            this.pnlTitleJaltelin.Controls.Add(this.pnlCheckProperty);
            this.pnlTitleJaltelin.Controls.Add(this.lblTitrJaltelin);
            this.pnlTitleJaltelin.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTitleJaltelin.Location = new System.Drawing.Point(0, 0);
            this.pnlTitleJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlTitleJaltelin.Name = "pnlTitleJaltelin";
            this.pnlTitleJaltelin.Size = new System.Drawing.Size(876, 131);
            this.pnlTitleJaltelin.TabIndex = 8;
            // 
            // txtDocumentNumber
            // 
            this.txtDocumentNumber.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtDocumentNumber.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtDocumentNumber.DisableCopyAndPaste = false;
            this.txtDocumentNumber.DisablePasteString = false;
            this.txtDocumentNumber.Enabled = false;
            this.txtDocumentNumber.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.EN;
            this.txtDocumentNumber.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtDocumentNumber.Is_Require = false;
            this.txtDocumentNumber.Location = new System.Drawing.Point(5, 11);
            this.txtDocumentNumber.Name = "txtDocumentNumber";
            this.txtDocumentNumber.NullableText = "";
            this.txtDocumentNumber.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDocumentNumber.Size = new System.Drawing.Size(104, 27);
            this.txtDocumentNumber.TabIndex = 2;
            // 
            // lblDocumentNumber
            // 
            this.lblDocumentNumber.AutoSize = true;
            this.lblDocumentNumber.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(240)))), ((int)(((byte)(252)))));
            this.lblDocumentNumber.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDocumentNumber.Location = new System.Drawing.Point(115, 17);
            this.lblDocumentNumber.Name = "lblDocumentNumber";
            this.lblDocumentNumber.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblDocumentNumber.Size = new System.Drawing.Size(82, 16);
            this.lblDocumentNumber.TabIndex = 1;
            this.lblDocumentNumber.Text = "شماره سند :";
            this.lblDocumentNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlSelectBank
            // 
            this.pnlSelectBank.Controls.Add(this.panel4);
            this.pnlSelectBank.Controls.Add(this.label1);
            this.pnlSelectBank.Controls.Add(this.mskTarikheVagozari);
            this.pnlSelectBank.Controls.Add(this.label7);
            this.pnlSelectBank.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSelectBank.Location = new System.Drawing.Point(0, 48);
            this.pnlSelectBank.Name = "pnlSelectBank";
            this.pnlSelectBank.Size = new System.Drawing.Size(874, 39);
            this.pnlSelectBank.TabIndex = 1;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnChangeBankName);
            this.panel4.Controls.Add(this.label4);
            this.panel4.Controls.Add(this.txtBankName);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel4.Location = new System.Drawing.Point(384, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(490, 39);
            this.panel4.TabIndex = 0;
            // 
            // btnChangeBankName
            // 
            this.btnChangeBankName.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnChangeBankName.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnChangeBankName.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnChangeBankName.FlatAppearance.BorderSize = 0;
            this.btnChangeBankName.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnChangeBankName.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnChangeBankName.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnChangeBankName.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnChangeBankName.Image_On_Focuse = null;
            this.btnChangeBankName.Image_On_Lost_Focuse = null;
            this.btnChangeBankName.Location = new System.Drawing.Point(8, 6);
            this.btnChangeBankName.Name = "btnChangeBankName";
            this.btnChangeBankName.Size = new System.Drawing.Size(107, 29);
            this.btnChangeBankName.TabIndex = 1;
            this.btnChangeBankName.TabStop = false;
            this.btnChangeBankName.Text = "تغییر نام بانک";
            this.btnChangeBankName.UseVisualStyleBackColor = true;
            this.btnChangeBankName.Click += new System.EventHandler(this.btnChangeBankName_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(419, 13);
            this.label4.Name = "label4";
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(62, 16);
            this.label4.TabIndex = 5;
            this.label4.Text = "نام بانک :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtBankName
            // 
            this.txtBankName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtBankName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtBankName.DisableCopyAndPaste = false;
            this.txtBankName.DisablePasteString = false;
            this.txtBankName.Enabled = false;
            this.txtBankName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.EN;
            this.txtBankName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtBankName.Is_Require = false;
            this.txtBankName.Location = new System.Drawing.Point(121, 6);
            this.txtBankName.Name = "txtBankName";
            this.txtBankName.NullableText = "";
            this.txtBankName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtBankName.Size = new System.Drawing.Size(292, 27);
            this.txtBankName.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label1.Location = new System.Drawing.Point(727, 15);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(124, 14);
            this.label1.TabIndex = 0;
            this.label1.Text = "نام بانک جستجو (F3) :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mskTarikheVagozari
            // 
            this.mskTarikheVagozari.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskTarikheVagozari.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskTarikheVagozari.English_Date = new System.DateTime(((long)(0)));
            this.mskTarikheVagozari.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskTarikheVagozari.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskTarikheVagozari.Location = new System.Drawing.Point(5, 7);
            this.mskTarikheVagozari.Masked = ObvaVo.Windows.Forms.Mask.ShamsiWithOutDayName;
            this.mskTarikheVagozari.Name = "mskTarikheVagozari";
            this.mskTarikheVagozari.Persian_Date = null;
            this.mskTarikheVagozari.Size = new System.Drawing.Size(104, 27);
            this.mskTarikheVagozari.TabIndex = 0;
            this.mskTarikheVagozari.Text = "13";
            this.mskTarikheVagozari.YearForMask = 0;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(115, 13);
            this.label7.Name = "label7";
            this.label7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label7.Size = new System.Drawing.Size(87, 16);
            this.label7.TabIndex = 2;
            this.label7.Text = "تاریخ واگذاری :";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlCheckProperty
            // 
            this.pnlCheckProperty.AutoSize = false;
            this.pnlCheckProperty.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(252)))), ((int)(((byte)(249)))));
            this.pnlCheckProperty.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlCheckProperty.Font = new System.Drawing.Font("2  Homa", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.pnlCheckProperty.Location = new System.Drawing.Point(0, 89);
            this.pnlCheckProperty.Name = "pnlCheckProperty";
            this.pnlCheckProperty.Size = new System.Drawing.Size(874, 40);
            this.pnlCheckProperty.TabIndex = 4;
            this.pnlCheckProperty.Text = "toolStrip1";
            // 
            // lblTitrJaltelin
            // 
            this.lblTitrJaltelin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(240)))), ((int)(((byte)(252)))));
            this.lblTitrJaltelin.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitrJaltelin.Font = new System.Drawing.Font("2  Homa", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitrJaltelin.Location = new System.Drawing.Point(0, 0);
            this.lblTitrJaltelin.Name = "lblTitrJaltelin";
            this.lblTitrJaltelin.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitrJaltelin.Size = new System.Drawing.Size(874, 48);
            this.lblTitrJaltelin.TabIndex = 0;
            this.lblTitrJaltelin.Text = "اسناد دریافتی";
            this.lblTitrJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Font = new System.Drawing.Font("2  Homa", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.toolStripLabel1.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(92, 37);
            this.toolStripLabel1.Text = "راس اسناد :";
            // 
            // lblRaseCheckDate
            // 
            this.lblRaseCheckDate.Font = new System.Drawing.Font("2  Homa", 14.25F);
            this.lblRaseCheckDate.Name = "lblRaseCheckDate";
            this.lblRaseCheckDate.Size = new System.Drawing.Size(96, 37);
            this.lblRaseCheckDate.Text = "---------";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 40);
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Font = new System.Drawing.Font("2  Homa", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.toolStripLabel3.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(79, 37);
            this.toolStripLabel3.Text = "روز هفته :";
            // 
            // lblRozeHafte
            // 
            this.lblRozeHafte.Font = new System.Drawing.Font("2  Homa", 14.25F);
            this.lblRozeHafte.Name = "lblRozeHafte";
            this.lblRozeHafte.Size = new System.Drawing.Size(96, 37);
            this.lblRozeHafte.Text = "---------";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 40);
            // 
            // toolStripLabel4
            // 
            this.toolStripLabel4.Font = new System.Drawing.Font("2  Homa", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.toolStripLabel4.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripLabel4.Name = "toolStripLabel4";
            this.toolStripLabel4.Size = new System.Drawing.Size(138, 37);
            this.toolStripLabel4.Text = "این جاری برگشتی :";
            this.toolStripLabel4.Visible = false;
            // 
            // lblChecheBargashtieJari
            // 
            this.lblChecheBargashtieJari.Font = new System.Drawing.Font("2  Homa", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblChecheBargashtieJari.ForeColor = System.Drawing.Color.DarkGreen;
            this.lblChecheBargashtieJari.Name = "lblChecheBargashtieJari";
            this.lblChecheBargashtieJari.Size = new System.Drawing.Size(45, 37);
            this.lblChecheBargashtieJari.Text = "ندارد";
            this.lblChecheBargashtieJari.Visible = false;
            // 
            // lblCheckErrorShow
            // 
            this.lblCheckErrorShow.ForeColor = System.Drawing.Color.Red;
            this.lblCheckErrorShow.Name = "lblCheckErrorShow";
            this.lblCheckErrorShow.Size = new System.Drawing.Size(175, 37);
            this.lblCheckErrorShow.Text = "شماره چک وارد شده پیدا نشد";
            this.lblCheckErrorShow.Visible = false;
            // 
            // pnlFooterJaltelin
            // 
            this.pnlFooterJaltelin.Controls.Add(this.tblLayoutJaltelin);
            this.pnlFooterJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooterJaltelin.Location = new System.Drawing.Point(0, 460);
            this.pnlFooterJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlFooterJaltelin.Name = "pnlFooterJaltelin";
            this.pnlFooterJaltelin.Size = new System.Drawing.Size(876, 98);
            this.pnlFooterJaltelin.TabIndex = 7;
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
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(876, 98);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 146F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 141F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.btnSaveJaltelin, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnCancelJaltelin, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.button1, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(6, 48);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(864, 43);
            this.tableLayoutPanel1.TabIndex = 1;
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
            this.btnSaveJaltelin.Location = new System.Drawing.Point(486, 4);
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(140, 35);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "تایید (F2)";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblListeAsnad);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(632, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(229, 37);
            this.panel2.TabIndex = 1;
            // 
            // lblListeAsnad
            // 
            this.lblListeAsnad.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblListeAsnad.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblListeAsnad.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblListeAsnad.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lblListeAsnad.Location = new System.Drawing.Point(63, 0);
            this.lblListeAsnad.Name = "lblListeAsnad";
            this.lblListeAsnad.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblListeAsnad.Size = new System.Drawing.Size(166, 37);
            this.lblListeAsnad.TabIndex = 8;
            this.lblListeAsnad.Text = "لیست اسناد PageUP";
            this.lblListeAsnad.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblListeAsnad.Visible = false;
            this.lblListeAsnad.Click += new System.EventHandler(this.lblListeAsnad_Click);
            // 
            // btnCancelJaltelin
            // 
            this.btnCancelJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancelJaltelin.FlatAppearance.BorderSize = 0;
            this.btnCancelJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnCancelJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Image = global::BellaVan.Properties.Resources.redo1;
            this.btnCancelJaltelin.Image_On_Focuse = null;
            this.btnCancelJaltelin.Image_On_Lost_Focuse = null;
            this.btnCancelJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.Location = new System.Drawing.Point(250, 4);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(123, 35);
            this.btnCancelJaltelin.TabIndex = 0;
            this.btnCancelJaltelin.Text = "منصرف (ESC)";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
            // 
            // button1
            // 
            this.button1.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Font = new System.Drawing.Font("Tahoma", 10F);
            this.button1.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.button1.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.button1.Image = global::BellaVan.Properties.Resources.delete2;
            this.button1.Image_On_Focuse = null;
            this.button1.Image_On_Lost_Focuse = null;
            this.button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.Location = new System.Drawing.Point(379, 4);
            this.button1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(101, 35);
            this.button1.TabIndex = 0;
            this.button1.Text = "حذف سند";
            this.button1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Visible = false;
            this.button1.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.lblJameKoleAsnad);
            this.panel1.Controls.Add(this.lblJameAsnadeTarikhAyande);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.lblJameAsnadeTarikhGozashte);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(6, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(864, 32);
            this.panel1.TabIndex = 7;
            // 
            // label5
            // 
            this.label5.Dock = System.Windows.Forms.DockStyle.Left;
            this.label5.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label5.Location = new System.Drawing.Point(213, 0);
            this.label5.Name = "label5";
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label5.Size = new System.Drawing.Size(75, 32);
            this.label5.TabIndex = 11;
            this.label5.Text = "مبلغ کل :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblJameKoleAsnad
            // 
            this.lblJameKoleAsnad.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblJameKoleAsnad.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblJameKoleAsnad.Location = new System.Drawing.Point(0, 0);
            this.lblJameKoleAsnad.Name = "lblJameKoleAsnad";
            this.lblJameKoleAsnad.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblJameKoleAsnad.Size = new System.Drawing.Size(213, 32);
            this.lblJameKoleAsnad.TabIndex = 10;
            this.lblJameKoleAsnad.Text = "0";
            this.lblJameKoleAsnad.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblJameAsnadeTarikhAyande
            // 
            this.lblJameAsnadeTarikhAyande.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblJameAsnadeTarikhAyande.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblJameAsnadeTarikhAyande.Location = new System.Drawing.Point(284, 0);
            this.lblJameAsnadeTarikhAyande.Name = "lblJameAsnadeTarikhAyande";
            this.lblJameAsnadeTarikhAyande.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblJameAsnadeTarikhAyande.Size = new System.Drawing.Size(148, 32);
            this.lblJameAsnadeTarikhAyande.TabIndex = 8;
            this.lblJameAsnadeTarikhAyande.Text = "0";
            this.lblJameAsnadeTarikhAyande.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.Dock = System.Windows.Forms.DockStyle.Right;
            this.label3.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label3.Location = new System.Drawing.Point(432, 0);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(142, 32);
            this.label3.TabIndex = 7;
            this.label3.Text = "اسناد تاریخ آینده :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblJameAsnadeTarikhGozashte
            // 
            this.lblJameAsnadeTarikhGozashte.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblJameAsnadeTarikhGozashte.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblJameAsnadeTarikhGozashte.Location = new System.Drawing.Point(574, 0);
            this.lblJameAsnadeTarikhGozashte.Name = "lblJameAsnadeTarikhGozashte";
            this.lblJameAsnadeTarikhGozashte.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblJameAsnadeTarikhGozashte.Size = new System.Drawing.Size(148, 32);
            this.lblJameAsnadeTarikhGozashte.TabIndex = 6;
            this.lblJameAsnadeTarikhGozashte.Text = "0";
            this.lblJameAsnadeTarikhGozashte.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Right;
            this.label2.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.Location = new System.Drawing.Point(722, 0);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(142, 32);
            this.label2.TabIndex = 5;
            this.label2.Text = "اسناد تاریخ گذشته :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmCheck
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(876, 558);
            this.Controls.Add(this.grdListeCheck);
            this.Controls.Add(this.pnlTitleJaltelin);
            this.Controls.Add(this.pnlFooterJaltelin);
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.Name = "frmCheck";
            this.Text = "اسناد دریافتی";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmCheck_FormClosing);
            this.Load += new System.EventHandler(this.frmCheck_Load);
            this.Shown += new System.EventHandler(this.frmCheck_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmCheck_KeyDown);
            this.Resize += new System.EventHandler(this.frmCheck_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.grdListeCheck.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdListeCheck)).EndInit();
            this.pnlTitleJaltelin.ResumeLayout(false);
            this.pnlTitleJaltelin.PerformLayout();
            this.pnlSelectBank.ResumeLayout(false);
            this.pnlSelectBank.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.pnlFooterJaltelin.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
