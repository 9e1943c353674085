/*
 * Builds a sales-person report screen with a title bar, a filter strip, a read-only grid, and a
 * bottom bar holding print and exit buttons. The filter strip has a sales-person combo,
 * Persian-masked start and end date boxes, an operation-type combo and a show-report button. The
 * constructor calls InitializeComponent once to create and lay out every control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using ObvaVo.Windows.Forms;

namespace BellaVan
{
    /// <summary>
    /// گزارش فروشنده ها
    /// </summary>
    [MarkableReport]
    public class frmSalesManReport : frmJaltelin
    {
        public frmSalesManReport()
        {
            InitializeComponent();
        }
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Disposes the components container, which the buttons and header panels were constructed
        /// with, before the base form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer

        /// <summary>
        /// AutoGenerateColumns is false, so grid rows show only properties whose names match each
        /// column's FieldName.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            var gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            var gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            var gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            var gridViewTextBoxColumn5 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            var gridViewTextBoxColumn6 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            var gridViewDateTimeColumn1 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            var gridViewDateTimeColumn2 = new Telerik.WinControls.UI.GridViewDateTimeColumn();
            var gridViewCheckBoxColumn1 = new Telerik.WinControls.UI.GridViewCheckBoxColumn();
            var sortDescriptor1 = new Telerik.WinControls.Data.SortDescriptor();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSalesManReport));
            radGridView1 = new Telerik.WinControls.UI.RadGridView();
            tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            btnExit = new ObvaVo.Windows.Forms.Button(components);
            btnPrint = new ObvaVo.Windows.Forms.Button(components);
            panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(components);
            panel1 = new System.Windows.Forms.Panel();
            cmbInstaller = new ObvaVo.Windows.Forms.ComboBox();
            cmbOperationType = new ObvaVo.Windows.Forms.ComboBox();
            mskStartDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            btnShowReport = new ObvaVo.Windows.Forms.Button(components);
            label3 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            mskEndDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(components);
            lblTitr = new ObvaVo.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(radGridView1.MasterTemplate)).BeginInit();
            tblLayoutJaltelin.SuspendLayout();
            panelHeaderFooterBody3.SuspendLayout();
            panel1.SuspendLayout();
            panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // radGridView1
            // 
            radGridView1.AutoSizeRows = true;
            radGridView1.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditOnEnter;
            radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            radGridView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            radGridView1.Location = new System.Drawing.Point(0, 102);
            radGridView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            radGridView1.MasterTemplate.AllowAddNewRow = false;
            radGridView1.MasterTemplate.AllowDeleteRow = false;
            radGridView1.MasterTemplate.AllowDragToGroup = false;
            radGridView1.MasterTemplate.AllowEditRow = false;
            radGridView1.MasterTemplate.AutoGenerateColumns = false;
            radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "DocumentNumber";
            gridViewTextBoxColumn1.HeaderText = "شماره فاکتور";
            gridViewTextBoxColumn1.Name = "clmDocumentNumber";
            gridViewTextBoxColumn1.Width = 59;
            gridViewTextBoxColumn2.FieldName = "InstallerCod";
            gridViewTextBoxColumn2.HeaderText = "کد کارشناس فروش";
            gridViewTextBoxColumn2.Name = "clmInstallerCod";
            gridViewTextBoxColumn2.Width = 67;
            gridViewTextBoxColumn3.FieldName = "InstallerName";
            gridViewTextBoxColumn3.HeaderText = "نام فروشنده";
            gridViewTextBoxColumn3.Name = "clmInstallerName";
            gridViewTextBoxColumn3.Width = 167;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewTextBoxColumn4.FieldName = "InstallerID";
            gridViewTextBoxColumn4.HeaderText = "InstallerID";
            gridViewTextBoxColumn4.IsVisible = false;
            gridViewTextBoxColumn4.Name = "clmInstallerID";
            gridViewTextBoxColumn4.VisibleInColumnChooser = false;
            gridViewTextBoxColumn5.FieldName = "Mob";
            gridViewTextBoxColumn5.HeaderText = "شماره همراه";
            gridViewTextBoxColumn5.Name = "clmMob";
            gridViewTextBoxColumn5.Width = 94;
            gridViewTextBoxColumn5.WrapText = true;
            gridViewTextBoxColumn6.FieldName = "CustomerName";
            gridViewTextBoxColumn6.HeaderText = "نام مشتری";
            gridViewTextBoxColumn6.Name = "clmCustomerName";
            gridViewTextBoxColumn6.Width = 156;
            gridViewTextBoxColumn6.WrapText = true;
            gridViewDateTimeColumn1.CustomFormat = "{0:d}";
            gridViewDateTimeColumn1.FieldName = "InvoiceDate";
            gridViewDateTimeColumn1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn1.FormatString = "{0:d}";
            gridViewDateTimeColumn1.HeaderText = "تاریخ فاکتور";
            gridViewDateTimeColumn1.Name = "clmInvoiceDate";
            gridViewDateTimeColumn1.Width = 93;
            gridViewDateTimeColumn2.CustomFormat = "{0:d}";
            gridViewDateTimeColumn2.FieldName = "DeliveryDate";
            gridViewDateTimeColumn2.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            gridViewDateTimeColumn2.FormatString = "{0:d}";
            gridViewDateTimeColumn2.HeaderText = "تاریخ تحویل";
            gridViewDateTimeColumn2.Name = "clmDeliveryDate";
            gridViewDateTimeColumn2.Width = 109;
            gridViewCheckBoxColumn1.FieldName = "IsDelivery";
            gridViewCheckBoxColumn1.HeaderText = "تحویل";
            gridViewCheckBoxColumn1.Name = "clmIsDelivery";
            gridViewCheckBoxColumn1.Width = 116;
            radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn1);
            radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn2);
            radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn3);
            radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn4);
            radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn5);
            radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn6);
            radGridView1.MasterTemplate.Columns.Add(gridViewDateTimeColumn1);
            radGridView1.MasterTemplate.Columns.Add(gridViewDateTimeColumn2);
            radGridView1.MasterTemplate.Columns.Add(gridViewCheckBoxColumn1);
            radGridView1.MasterTemplate.EnableGrouping = false;
            sortDescriptor1.PropertyName = "clmFactoryName";
            this.radGridView1.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
            sortDescriptor1});
            radGridView1.Name = "radGridView1";
            radGridView1.Size = new System.Drawing.Size(874, 470);
            radGridView1.TabIndex = 9;
            radGridView1.Text = "radGridView1";
            // 
            // tblLayoutJaltelin
            // 
            tblLayoutJaltelin.ColumnCount = 4;
            tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tblLayoutJaltelin.Controls.Add(btnExit, 2, 0);
            tblLayoutJaltelin.Controls.Add(btnPrint, 1, 0);
            tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            tblLayoutJaltelin.Location = new System.Drawing.Point(0, 572);
            tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            tblLayoutJaltelin.RowCount = 1;
            tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tblLayoutJaltelin.Size = new System.Drawing.Size(874, 47);
            tblLayoutJaltelin.TabIndex = 8;
            // 
            // btnExit
            // 
            btnExit.Back_Color_On_Focuse = Color.Empty;
            btnExit.Back_Color_On_Lost_Focuse = Color.Empty;
            btnExit.CausesValidation = false;
            btnExit.Cursor = System.Windows.Forms.Cursors.Hand;
            btnExit.FlatAppearance.BorderSize = 0;
            btnExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnExit.Font = new System.Drawing.Font("Tahoma", 10F);
            btnExit.Fore_Color_On_Focuse = Color.Empty;
            btnExit.Fore_Color_On_Lost_Focuse = Color.Empty;
            btnExit.Image = ((System.Drawing.Image)(resources.GetObject("btnExit.Image")));
            btnExit.Image_On_Focuse = null;
            btnExit.Image_On_Lost_Focuse = null;
            btnExit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnExit.Location = new System.Drawing.Point(326, 4);
            btnExit.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            btnExit.Name = "btnExit";
            btnExit.Size = new System.Drawing.Size(108, 39);
            btnExit.TabIndex = 0;
            btnExit.Text = "خروج";
            btnExit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnExit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            btnExit.UseVisualStyleBackColor = true;
            // 
            // btnPrint
            // 
            btnPrint.Back_Color_On_Focuse = Color.Empty;
            btnPrint.Back_Color_On_Lost_Focuse = Color.Empty;
            btnPrint.Cursor = System.Windows.Forms.Cursors.Hand;
            btnPrint.FlatAppearance.BorderSize = 0;
            btnPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnPrint.Font = new System.Drawing.Font("Tahoma", 10F);
            btnPrint.Fore_Color_On_Focuse = Color.Empty;
            btnPrint.Fore_Color_On_Lost_Focuse = Color.Empty;
            btnPrint.Image = ((System.Drawing.Image)(resources.GetObject("btnPrint.Image")));
            btnPrint.Image_On_Focuse = null;
            btnPrint.Image_On_Lost_Focuse = null;
            btnPrint.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnPrint.Location = new System.Drawing.Point(440, 4);
            btnPrint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new System.Drawing.Size(108, 39);
            btnPrint.TabIndex = 0;
            btnPrint.Text = "چاپ";
            btnPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            btnPrint.UseCompatibleTextRendering = true;
            btnPrint.UseVisualStyleBackColor = true;
            // 
            // panelHeaderFooterBody3
            // 
            panelHeaderFooterBody3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(252)))), ((int)(((byte)(241)))));
            panelHeaderFooterBody3.Controls.Add(panel1);
            panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Top;
            panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            panelHeaderFooterBody3.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(252)))), ((int)(((byte)(241)))));
            panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 39);
            panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            panelHeaderFooterBody3.Size = new System.Drawing.Size(874, 63);
            panelHeaderFooterBody3.TabIndex = 7;
            panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Normal;
            // 
            // panel1
            // 
            panel1.Controls.Add(cmbInstaller);
            panel1.Controls.Add(cmbOperationType);
            panel1.Controls.Add(mskStartDate);
            panel1.Controls.Add(btnShowReport);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(mskEndDate);
            panel1.Dock = System.Windows.Forms.DockStyle.Right;
            panel1.Location = new System.Drawing.Point(121, 0);
            panel1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(753, 63);
            panel1.TabIndex = 9;
            // 
            // cmbInstaller
            // 
            cmbInstaller.ForeColor = System.Drawing.Color.Black;
            cmbInstaller.FormattingEnabled = true;
            cmbInstaller.Location = new System.Drawing.Point(570, 28);
            cmbInstaller.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            cmbInstaller.Name = "cmbInstaller";
            cmbInstaller.Size = new System.Drawing.Size(174, 24);
            cmbInstaller.TabIndex = 1;
            // 
            // cmbOperationType
            // 
            cmbOperationType.ForeColor = System.Drawing.Color.Black;
            cmbOperationType.FormattingEnabled = true;
            cmbOperationType.Items.AddRange(new object[] { "نصب شده و نصب نشده", "فقط نصب شده ها", "فقط نصب نشده ها" });
            cmbOperationType.Location = new System.Drawing.Point(224, 27);
            cmbOperationType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            cmbOperationType.Name = "cmbOperationType";
            cmbOperationType.Size = new System.Drawing.Size(155, 24);
            cmbOperationType.TabIndex = 8;
            // 
            // mskStartDate
            // 
            mskStartDate.Back_Color_On_Focuse = Color.Empty;
            mskStartDate.Back_Color_On_Lost_Focuse = Color.Empty;
            mskStartDate.English_Date = new System.DateTime(((long)(0)));
            mskStartDate.Fore_Color_On_Focuse = Color.Empty;
            mskStartDate.Fore_Color_On_Lost_Focuse = Color.Empty;
            mskStartDate.ForeColor = System.Drawing.Color.Black;
            mskStartDate.Location = new System.Drawing.Point(477, 28);
            mskStartDate.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            mskStartDate.Masked = ObvaVo.Windows.Forms.Mask.Persian;
            mskStartDate.Name = "mskStartDate";
            mskStartDate.Persian_Date = null;
            mskStartDate.Size = new System.Drawing.Size(88, 23);
            mskStartDate.TabIndex = 3;
            mskStartDate.Text = "13";
            mskStartDate.YearForMask = 0;
            // 
            // btnShowReport
            // 
            btnShowReport.Back_Color_On_Focuse = Color.Empty;
            btnShowReport.Back_Color_On_Lost_Focuse = Color.Empty;
            btnShowReport.Cursor = System.Windows.Forms.Cursors.Hand;
            btnShowReport.FlatAppearance.BorderSize = 0;
            btnShowReport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnShowReport.Font = new System.Drawing.Font("Tahoma", 10F);
            btnShowReport.Fore_Color_On_Focuse = Color.Empty;
            btnShowReport.Fore_Color_On_Lost_Focuse = Color.Empty;
            btnShowReport.ForeColor = System.Drawing.Color.Black;
            btnShowReport.Image_On_Focuse = null;
            btnShowReport.Image_On_Lost_Focuse = null;
            btnShowReport.Location = new System.Drawing.Point(120, 22);
            btnShowReport.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            btnShowReport.Name = "btnShowReport";
            btnShowReport.Size = new System.Drawing.Size(99, 30);
            btnShowReport.TabIndex = 6;
            btnShowReport.Text = "نمایش گزارش";
            btnShowReport.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.ForeColor = System.Drawing.Color.Black;
            label3.Location = new System.Drawing.Point(416, 7);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(55, 16);
            label3.TabIndex = 4;
            label3.Text = "تا تاریخ :";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.ForeColor = System.Drawing.Color.Black;
            label4.Location = new System.Drawing.Point(300, 6);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(78, 16);
            label4.TabIndex = 7;
            label4.Text = "نوع عملکرد :";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.ForeColor = System.Drawing.Color.Black;
            label2.Location = new System.Drawing.Point(509, 7);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(55, 16);
            label2.TabIndex = 2;
            label2.Text = "از تاریخ :";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.ForeColor = System.Drawing.Color.Black;
            label1.Location = new System.Drawing.Point(664, 7);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(82, 16);
            label1.TabIndex = 0;
            label1.Text = "گزارش نصب :";
            // 
            // mskEndDate
            // 
            mskEndDate.Back_Color_On_Focuse = Color.Empty;
            mskEndDate.Back_Color_On_Lost_Focuse = Color.Empty;
            mskEndDate.English_Date = new System.DateTime(((long)(0)));
            mskEndDate.Fore_Color_On_Focuse = Color.Empty;
            mskEndDate.Fore_Color_On_Lost_Focuse = Color.Empty;
            mskEndDate.ForeColor = System.Drawing.Color.Black;
            mskEndDate.Location = new System.Drawing.Point(384, 28);
            mskEndDate.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            mskEndDate.Masked = ObvaVo.Windows.Forms.Mask.Persian;
            mskEndDate.Name = "mskEndDate";
            mskEndDate.Persian_Date = null;
            mskEndDate.Size = new System.Drawing.Size(88, 23);
            mskEndDate.TabIndex = 5;
            mskEndDate.Text = "13";
            mskEndDate.YearForMask = 0;
            // 
            // panelHeaderFooterBody1
            // 
            panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            panelHeaderFooterBody1.Controls.Add(lblTitr);
            panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            panelHeaderFooterBody1.Size = new System.Drawing.Size(874, 39);
            panelHeaderFooterBody1.TabIndex = 5;
            panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Normal;
            // 
            // lblTitr
            // 
            lblTitr.BackColor = System.Drawing.Color.Transparent;
            lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            lblTitr.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            lblTitr.ForeColor = System.Drawing.Color.Black;
            lblTitr.Location = new System.Drawing.Point(0, 0);
            lblTitr.Name = "lblTitr";
            lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            lblTitr.Size = new System.Drawing.Size(874, 39);
            lblTitr.TabIndex = 0;
            lblTitr.Text = "گزارش فروشنده ها";
            lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmSalesManReport
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(874, 619);
            this.CloseFormWithEsc = true;
            this.Controls.Add(radGridView1);
            this.Controls.Add(tblLayoutJaltelin);
            this.Controls.Add(panelHeaderFooterBody3);
            this.Controls.Add(panelHeaderFooterBody1);
            this.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Report;
            this.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.Name = "frmSalesManReport";
            this.Text = "گزارش فروشنده ها";
            ((System.ComponentModel.ISupportInitialize)(radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(radGridView1)).EndInit();
            tblLayoutJaltelin.ResumeLayout(false);
            panelHeaderFooterBody3.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private PanelHeaderFooterBody panelHeaderFooterBody3;
        private System.Windows.Forms.Panel panel1;
        private ObvaVo.Windows.Forms.ComboBox cmbInstaller;
        private ObvaVo.Windows.Forms.ComboBox cmbOperationType;
        private ObvaVo.Windows.Forms.MaskedTextBox mskStartDate;
        private ObvaVo.Windows.Forms.Button btnShowReport;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.MaskedTextBox mskEndDate;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        public ObvaVo.Windows.Forms.Button btnExit;
        public ObvaVo.Windows.Forms.Button btnPrint;
        private RadGridView radGridView1;
    }
}
