namespace BellaVan.Forms_Report
{
    partial class frmPayReciptReport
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
            Telerik.WinControls.UI.GridViewDateTimeColumn gridViewDateTimeColumn1 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn1 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn2 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn3 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn5 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn6 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn7 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPayReciptReport));
            this.grdReport = new Telerik.WinControls.UI.RadGridView();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnPrint = new ObvaVo.Windows.Forms.Button(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblCreditorSum = new ObvaVo.Windows.Forms.Label();
            this.lbl = new ObvaVo.Windows.Forms.Label();
            this.lblDebitSum = new ObvaVo.Windows.Forms.Label();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.lblTotalPrice = new ObvaVo.Windows.Forms.Label();
            this.lblTotalCount = new ObvaVo.Windows.Forms.Label();
            this.lblTotalLabel = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblDateTo = new ObvaVo.Windows.Forms.Label();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.lblDateFrom = new ObvaVo.Windows.Forms.Label();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.chkFilterCells = new ObvaVo.Windows.Forms.ChekBox();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grdReport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdReport.MasterTemplate)).BeginInit();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdReport
            // 
            this.grdReport.AutoGenerateHierarchy = true;
            this.grdReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdReport.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grdReport.Location = new System.Drawing.Point(0, 55);
            this.grdReport.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            // 
            // 
            // 
            this.grdReport.MasterTemplate.AllowAddNewRow = false;
            this.grdReport.MasterTemplate.AllowCellContextMenu = false;
            this.grdReport.MasterTemplate.AllowDeleteRow = false;
            this.grdReport.MasterTemplate.AllowEditRow = false;
            this.grdReport.MasterTemplate.AutoExpandGroups = true;
            this.grdReport.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewDateTimeColumn1.FieldName = "operationdate";
            gridViewDateTimeColumn1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn1.FormatString = "{0:d}";
            gridViewDateTimeColumn1.HeaderText = "تاریخ";
            gridViewDateTimeColumn1.Name = "clmDate";
            gridViewDateTimeColumn1.Width = 96;
            gridViewDateTimeColumn1.WrapText = true;
            gridViewTextBoxColumn1.FieldName = "DocumentNumber";
            gridViewTextBoxColumn1.HeaderText = "شماره سند";
            gridViewTextBoxColumn1.Name = "clmDocumentNumber";
            gridViewTextBoxColumn1.Width = 90;
            gridViewTextBoxColumn1.WrapText = true;
            gridViewTextBoxColumn2.FieldName = "Operation";
            gridViewTextBoxColumn2.HeaderText = "عملکرد";
            gridViewTextBoxColumn2.Name = "clmOperation";
            gridViewTextBoxColumn2.Width = 110;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "CustomerName";
            gridViewTextBoxColumn3.HeaderText = "نام شخص";
            gridViewTextBoxColumn3.Name = "clmCustomerName";
            gridViewTextBoxColumn3.Width = 181;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewTextBoxColumn4.FieldName = "Description";
            gridViewTextBoxColumn4.HeaderText = "توضیحات ";
            gridViewTextBoxColumn4.Name = "clmDescription";
            gridViewTextBoxColumn4.Width = 181;
            gridViewTextBoxColumn4.WrapText = true;
            gridViewDecimalColumn1.DataEditFormatString = "{0:#,###0.##}";
            gridViewDecimalColumn1.DecimalPlaces = 0;
            gridViewDecimalColumn1.FieldName = "Debit";
            gridViewDecimalColumn1.FormatString = "{0:#,###0.##}";
            gridViewDecimalColumn1.HeaderText = "بدهکار";
            gridViewDecimalColumn1.Name = "clmDebit";
            gridViewDecimalColumn1.Width = 118;
            gridViewDecimalColumn1.WrapText = true;
            gridViewDecimalColumn2.DataEditFormatString = "{0:#,###0.####}";
            gridViewDecimalColumn2.DecimalPlaces = 0;
            gridViewDecimalColumn2.FieldName = "Creditor";
            gridViewDecimalColumn2.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn2.HeaderText = "بستانکار";
            gridViewDecimalColumn2.Name = "clmCreditor";
            gridViewDecimalColumn2.Width = 118;
            gridViewDecimalColumn2.WrapText = true;
            gridViewDecimalColumn3.DataEditFormatString = "{0:#,###0.####}";
            gridViewDecimalColumn3.FieldName = "TotalAmount";
            gridViewDecimalColumn3.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn3.HeaderText = "مانده";
            gridViewDecimalColumn3.Name = "clmTotalAmount";
            gridViewDecimalColumn3.Width = 121;
            gridViewDecimalColumn3.WrapText = true;
            gridViewTextBoxColumn5.FieldName = "OperationSystemDateTime";
            gridViewTextBoxColumn5.FormatString = "{0:HH:mm}";
            gridViewTextBoxColumn5.HeaderText = "ساعت ثبت";
            gridViewTextBoxColumn5.IsVisible = false;
            gridViewTextBoxColumn5.Name = "clmTime";
            gridViewTextBoxColumn5.Width = 48;
            gridViewTextBoxColumn5.WrapText = true;
            gridViewTextBoxColumn6.FieldName = "DebitID";
            gridViewTextBoxColumn6.HeaderText = "DebitID";
            gridViewTextBoxColumn6.IsVisible = false;
            gridViewTextBoxColumn6.Name = "clmDebitID";
            gridViewTextBoxColumn7.FieldName = "CreditorID";
            gridViewTextBoxColumn7.HeaderText = "CreditorID";
            gridViewTextBoxColumn7.IsVisible = false;
            gridViewTextBoxColumn7.Name = "clmCreditorID";
            gridViewTextBoxColumn7.Width = 57;
            this.grdReport.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewDateTimeColumn1,
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewTextBoxColumn4,
            gridViewDecimalColumn1,
            gridViewDecimalColumn2,
            gridViewDecimalColumn3,
            gridViewTextBoxColumn5,
            gridViewTextBoxColumn6,
            gridViewTextBoxColumn7});
            this.grdReport.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdReport.Name = "grdReport";
            this.grdReport.Size = new System.Drawing.Size(1028, 471);
            this.grdReport.TabIndex = 13;
            this.grdReport.Text = "radGridView1";
            this.grdReport.CellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(this.grdReport_CellFormatting);
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 3;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 125F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 104F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblLayoutJaltelin.Controls.Add(this.btnExitJaltelin, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.panel1, 0, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 526);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(1028, 75);
            this.tblLayoutJaltelin.TabIndex = 10;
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
            this.btnExitJaltelin.Location = new System.Drawing.Point(4, 6);
            this.btnExitJaltelin.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(96, 63);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnPrint);
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(108, 6);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(117, 63);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnPrint
            // 
            this.btnPrint.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPrint.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnPrint.FlatAppearance.BorderSize = 0;
            this.btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPrint.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnPrint.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnPrint.Image = global::BellaVan.Properties.Resources.printer2;
            this.btnPrint.Image_On_Focuse = null;
            this.btnPrint.Image_On_Lost_Focuse = null;
            this.btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.Location = new System.Drawing.Point(0, 0);
            this.btnPrint.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Size = new System.Drawing.Size(117, 63);
            this.btnPrint.TabIndex = 0;
            this.btnPrint.Text = "چاپ";
            this.btnPrint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnPrint.UseCompatibleTextRendering = true;
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblCreditorSum);
            this.panel1.Controls.Add(this.lbl);
            this.panel1.Controls.Add(this.lblDebitSum);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.lblTotalPrice);
            this.panel1.Controls.Add(this.lblTotalCount);
            this.panel1.Controls.Add(this.lblTotalLabel);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(233, 5);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(791, 65);
            this.panel1.TabIndex = 4;
            // 
            // lblCreditorSum
            // 
            this.lblCreditorSum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCreditorSum.Location = new System.Drawing.Point(252, 23);
            this.lblCreditorSum.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblCreditorSum.Name = "lblCreditorSum";
            this.lblCreditorSum.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblCreditorSum.Size = new System.Drawing.Size(118, 19);
            this.lblCreditorSum.TabIndex = 5;
            this.lblCreditorSum.Text = "0";
            this.lblCreditorSum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbl
            // 
            this.lbl.AutoSize = true;
            this.lbl.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl.Location = new System.Drawing.Point(384, 23);
            this.lbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbl.Name = "lbl";
            this.lbl.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lbl.Size = new System.Drawing.Size(111, 19);
            this.lbl.TabIndex = 4;
            this.lbl.Text = "جمع بستانکار :";
            this.lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDebitSum
            // 
            this.lblDebitSum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDebitSum.Location = new System.Drawing.Point(499, 23);
            this.lblDebitSum.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDebitSum.Name = "lblDebitSum";
            this.lblDebitSum.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblDebitSum.Size = new System.Drawing.Size(118, 19);
            this.lblDebitSum.TabIndex = 3;
            this.lblDebitSum.Text = "0";
            this.lblDebitSum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(623, 23);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(99, 19);
            this.label3.TabIndex = 2;
            this.label3.Text = "جمع بدهکار :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalPrice
            // 
            this.lblTotalPrice.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalPrice.Location = new System.Drawing.Point(4, 23);
            this.lblTotalPrice.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTotalPrice.Name = "lblTotalPrice";
            this.lblTotalPrice.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTotalPrice.Size = new System.Drawing.Size(127, 19);
            this.lblTotalPrice.TabIndex = 1;
            this.lblTotalPrice.Text = "0";
            this.lblTotalPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalCount
            // 
            this.lblTotalCount.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalCount.Location = new System.Drawing.Point(719, 15);
            this.lblTotalCount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTotalCount.Name = "lblTotalCount";
            this.lblTotalCount.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTotalCount.Size = new System.Drawing.Size(84, 34);
            this.lblTotalCount.TabIndex = 1;
            this.lblTotalCount.Text = "0";
            this.lblTotalCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalLabel
            // 
            this.lblTotalLabel.AutoSize = true;
            this.lblTotalLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTotalLabel.Location = new System.Drawing.Point(139, 23);
            this.lblTotalLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTotalLabel.Name = "lblTotalLabel";
            this.lblTotalLabel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTotalLabel.Size = new System.Drawing.Size(74, 19);
            this.lblTotalLabel.TabIndex = 0;
            this.lblTotalLabel.Text = "مبلغ کل :";
            this.lblTotalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(811, 23);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(77, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "تعداد کل :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.lblDateTo);
            this.panelHeaderFooterBody1.Controls.Add(this.label4);
            this.panelHeaderFooterBody1.Controls.Add(this.lblDateFrom);
            this.panelHeaderFooterBody1.Controls.Add(this.label2);
            this.panelHeaderFooterBody1.Controls.Add(this.chkFilterCells);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(1028, 55);
            this.panelHeaderFooterBody1.TabIndex = 9;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.DetailMaster;
            // 
            // lblDateTo
            // 
            this.lblDateTo.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblDateTo.Location = new System.Drawing.Point(17, 30);
            this.lblDateTo.Name = "lblDateTo";
            this.lblDateTo.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblDateTo.Size = new System.Drawing.Size(100, 20);
            this.lblDateTo.TabIndex = 3;
            this.lblDateTo.Text = "---";
            this.lblDateTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label4
            // 
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label4.Location = new System.Drawing.Point(119, 30);
            this.label4.Name = "label4";
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(100, 20);
            this.label4.TabIndex = 3;
            this.label4.Text = "تا تاریخ :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblDateFrom
            // 
            this.lblDateFrom.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lblDateFrom.Location = new System.Drawing.Point(17, 3);
            this.lblDateFrom.Name = "lblDateFrom";
            this.lblDateFrom.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblDateFrom.Size = new System.Drawing.Size(100, 20);
            this.lblDateFrom.TabIndex = 2;
            this.lblDateFrom.Text = "---";
            this.lblDateFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.Location = new System.Drawing.Point(119, 3);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(100, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "از تاریخ :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // chkFilterCells
            // 
            this.chkFilterCells.AutoSize = true;
            this.chkFilterCells.ForeColor = System.Drawing.Color.Black;
            this.chkFilterCells.Location = new System.Drawing.Point(428, 14);
            this.chkFilterCells.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkFilterCells.Name = "chkFilterCells";
            this.chkFilterCells.Size = new System.Drawing.Size(244, 24);
            this.chkFilterCells.TabIndex = 1;
            this.chkFilterCells.Text = "امکان جستجو در ستون ها وجود داشته باشد";
            this.chkFilterCells.UseVisualStyleBackColor = true;
            this.chkFilterCells.Visible = false;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(1028, 55);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "گزارش صندوق";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmPayReciptReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1028, 601);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.grdReport);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Alert;
            this.Margin = new System.Windows.Forms.Padding(5, 8, 5, 8);
            this.Name = "frmPayReciptReport";
            this.Text = "گزارش صندوص";
            ((System.ComponentModel.ISupportInitialize)(this.grdReport.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdReport)).EndInit();
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.ChekBox chkFilterCells;
        public ObvaVo.Windows.Forms.Label lblTitr;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Panel panel1;
        public ObvaVo.Windows.Forms.Label lblTotalPrice;
        public ObvaVo.Windows.Forms.Label lblTotalCount;
        private ObvaVo.Windows.Forms.Label lblTotalLabel;
        private ObvaVo.Windows.Forms.Label label1;
        public Telerik.WinControls.UI.RadGridView grdReport;
        public ObvaVo.Windows.Forms.Label lblCreditorSum;
        private ObvaVo.Windows.Forms.Label lbl;
        public ObvaVo.Windows.Forms.Label lblDebitSum;
        private ObvaVo.Windows.Forms.Label label3;
        public ObvaVo.Windows.Forms.Label lblDateTo;
        private ObvaVo.Windows.Forms.Label label4;
        public ObvaVo.Windows.Forms.Label lblDateFrom;
        private ObvaVo.Windows.Forms.Label label2;
    }
}
