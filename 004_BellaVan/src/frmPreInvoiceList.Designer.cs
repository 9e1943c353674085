namespace BellaVan
{
    partial class frmPreInvoiceList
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
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn2 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPreInvoiceList));
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.grdPreInvoiceList = new Telerik.WinControls.UI.RadGridView();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnDeleteJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.cmbSaleMan = new ObvaVo.Windows.Forms.ComboBox();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grdPreInvoiceList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPreInvoiceList.MasterTemplate)).BeginInit();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // grdPreInvoiceList
            // 
            this.grdPreInvoiceList.AutoSizeRows = true;
            this.grdPreInvoiceList.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditProgrammatically;
            this.grdPreInvoiceList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdPreInvoiceList.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grdPreInvoiceList.Location = new System.Drawing.Point(0, 96);
            // 
            // 
            // 
            this.grdPreInvoiceList.MasterTemplate.AllowAddNewRow = false;
            this.grdPreInvoiceList.MasterTemplate.AllowDeleteRow = false;
            this.grdPreInvoiceList.MasterTemplate.AllowEditRow = false;
            this.grdPreInvoiceList.MasterTemplate.AutoGenerateColumns = false;
            this.grdPreInvoiceList.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "CustomerName";
            gridViewTextBoxColumn1.HeaderText = "نام شخص";
            gridViewTextBoxColumn1.Name = "clmCustomerName";
            gridViewTextBoxColumn1.Width = 204;
            gridViewTextBoxColumn1.WrapText = true;
            gridViewTextBoxColumn2.FieldName = "Mob";
            gridViewTextBoxColumn2.HeaderText = "موبایل";
            gridViewTextBoxColumn2.Name = "clmMob";
            gridViewTextBoxColumn2.Width = 162;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "InvoiceID";
            gridViewTextBoxColumn3.HeaderText = "InvoiceID";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmInvoiceID";
            gridViewTextBoxColumn3.Width = 110;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewDateTimeColumn1.FieldName = "InvoiceDate";
            gridViewDateTimeColumn1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn1.FormatString = "{0:d}";
            gridViewDateTimeColumn1.HeaderText = "تاریخ سفارش";
            gridViewDateTimeColumn1.Name = "clmInvoiceDate";
            gridViewDateTimeColumn1.Width = 104;
            gridViewDateTimeColumn1.WrapText = true;
            gridViewDateTimeColumn2.EditorType = Telerik.WinControls.UI.GridViewDateTimeEditorType.TimePicker;
            gridViewDateTimeColumn2.FieldName = "InvoiceSystemDateTime";
            gridViewDateTimeColumn2.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn2.FormatString = "{0:HH:mm}";
            gridViewDateTimeColumn2.HeaderText = "ساعت";
            gridViewDateTimeColumn2.Name = "clmTime";
            gridViewDateTimeColumn2.Width = 69;
            gridViewDateTimeColumn2.WrapText = true;
            gridViewTextBoxColumn4.HeaderText = "وضعیت پیش فاکتور";
            gridViewTextBoxColumn4.Name = "column1";
            gridViewTextBoxColumn4.Width = 121;
            gridViewTextBoxColumn4.WrapText = true;
            this.grdPreInvoiceList.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewDateTimeColumn1,
            gridViewDateTimeColumn2,
            gridViewTextBoxColumn4});
            this.grdPreInvoiceList.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdPreInvoiceList.Name = "grdPreInvoiceList";
            this.grdPreInvoiceList.Size = new System.Drawing.Size(676, 422);
            this.grdPreInvoiceList.TabIndex = 15;
            this.grdPreInvoiceList.Text = "radGridView1";
            this.grdPreInvoiceList.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdPreInvoiceList_CellDoubleClick);
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 139F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnDeleteJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 2, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 518);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(676, 54);
            this.tblLayoutJaltelin.TabIndex = 14;
            // 
            // pnlbtnDeleteJaltelin
            // 
            this.pnlbtnDeleteJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(322, 3);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(133, 48);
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
            this.btnSaveJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveJaltelin.Image")));
            this.btnSaveJaltelin.Image_On_Focuse = null;
            this.btnSaveJaltelin.Image_On_Lost_Focuse = null;
            this.btnSaveJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(133, 48);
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
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(222, 3);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(94, 48);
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
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(94, 48);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(220)))), ((int)(((byte)(198)))));
            this.panelHeaderFooterBody2.BodyBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(220)))), ((int)(((byte)(198)))));
            this.panelHeaderFooterBody2.Controls.Add(this.label1);
            this.panelHeaderFooterBody2.Controls.Add(this.cmbSaleMan);
            this.panelHeaderFooterBody2.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(676, 96);
            this.panelHeaderFooterBody2.TabIndex = 13;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label1.Location = new System.Drawing.Point(574, 48);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(90, 14);
            this.label1.TabIndex = 3;
            this.label1.Text = "کارشناس فروش";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.Visible = false;
            // 
            // cmbSaleMan
            // 
            this.cmbSaleMan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbSaleMan.FormattingEnabled = true;
            this.cmbSaleMan.Location = new System.Drawing.Point(427, 65);
            this.cmbSaleMan.Name = "cmbSaleMan";
            this.cmbSaleMan.Size = new System.Drawing.Size(237, 28);
            this.cmbSaleMan.TabIndex = 2;
            this.cmbSaleMan.Visible = false;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(676, 39);
            this.lblTitr.TabIndex = 1;
            this.lblTitr.Text = "لیست پیش فاکتور";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmPreInvoiceList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(676, 572);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.grdPreInvoiceList);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Dialog;
            this.Name = "frmPreInvoiceList";
            this.Text = "لیست پیش فاکتور";
            this.Load += new System.EventHandler(this.frmPreInvoiceList_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdPreInvoiceList.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPreInvoiceList)).EndInit();
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.panelHeaderFooterBody2.PerformLayout();
            this.ResumeLayout(false);

        }

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        public ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.ComboBox cmbSaleMan;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        public Telerik.WinControls.UI.RadGridView grdPreInvoiceList;
        private System.Windows.Forms.Timer timer1;
    }
}
