/*
 * Shows the invoice print layouts stored in TblInvoiceForPrints in a modal dialog and returns the
 * user's choice through DialogResult. Loading reads the records in RowIndex order, passes their
 * FileNameIndex values to clsInvoiceLayout.EnsureDesignFiles and binds the list to the grid.
 * Double-click, F2 or Return on the grid sets OK. Callers can read the chosen row and its edited
 * print count from the public grid. The header buttons open the layout editor to add or edit a
 * layout, or open the Reports folder.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using Telerik.WinControls.UI;
using System.Collections.Generic;

namespace BellaVan.Definition
{
    public class frmPrintInvoiceList : frmJaltelin
    {
        private System.ComponentModel.IContainer components;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        public Telerik.WinControls.UI.RadGridView grdPreInvoiceList;
        private System.Windows.Forms.Button btnNewPrintLayout;
        private System.Windows.Forms.Button btnEditPrintLayou;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Button btnOpenFolder;
        private ObvaVo.Windows.Forms.Label label2;

        /// <summary>
        /// فرم مدیریت لیست فاکتور های چاپ در انواع حالات مختلف
        /// </summary>
        public frmPrintInvoiceList()
        {
            InitializeComponent();
        }

        private void frmPrintInvoiceList_Load(object sender, EventArgs e)
        {
            // The grid gets focus after binding so that Return and F2 act on it straight away.
            ListOfInvoiceLayout();
            ActiveControl = this.grdPreInvoiceList;
        }

        /// <summary>
        /// گرفتن لیست طرح های پیش فاکتور
        /// </summary>
        private void ListOfInvoiceLayout()
        {
            // ToList takes a snapshot, so the grid shows these records as they were at load time
            // until this method runs again.
            var list = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceForPrints.OrderBy(od => od.RowIndex).ToList();
            clsInvoiceLayout.EnsureDesignFiles(list.Select(l => (int)l.FileNameIndex));
            this.grdPreInvoiceList.DataSource = list;
        }
        /// <summary>
        /// This uses the same gate as F2: it returns OK only while the print button is enabled.
        /// </summary>
        private void grdPreInvoiceList_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            if (this.btnSaveJaltelin.Enabled)
            {
                btnSaveJaltelin_Click(sender, null);
            }
        }

        private void grdPreInvoiceList_CellClick(object sender, GridViewCellEventArgs e)
        {
            // Edit is enabled only when the click lands on a row whose index is zero or more.
            if (e.Row != null && e.Row.Index >= 0)
            {
                this.btnEditPrintLayou.Enabled = true;
            }
            else
            {
                this.btnEditPrintLayou.Enabled = false;
            }

            // These names must match the designer names exactly, including case. Both columns are
            // hidden.
            if (e.Column.Name == "clmChangeDown")
            {
                // With 3 rows, moving down from index 2 is skipped because 2 > 2 is false. Moving
                // up is likewise skipped at index 0.
                if ((this.grdPreInvoiceList.Rows.Count - 1) > this.grdPreInvoiceList.CurrentRow.Index)
                {
                    this.grdPreInvoiceList.Rows.Move(this.grdPreInvoiceList.CurrentRow.Index, this.grdPreInvoiceList.CurrentRow.Index + 1);
                }
            }
            if (e.Column.Name == "clmchangeUp")
            {
                if (this.grdPreInvoiceList.CurrentRow.Index > 0)
                {
                    this.grdPreInvoiceList.Rows.Move(this.grdPreInvoiceList.CurrentRow.Index, this.grdPreInvoiceList.CurrentRow.Index - 1);
                }
            }
        }

        private void btnNewPrintLayout_Click(object sender, EventArgs e)
        {
            var newform = new frmPrintInvoiceLayout();
            newform.ShowDialog(this);
        }

        private void btnEditPrintLayou_Click(object sender, EventArgs e)
        {
            // The hidden PrintID cell is unboxed as Int16, so any other boxed type throws.
            // FirstOrDefault passes null when no record matches.
            using (frmPrintInvoiceLayout newform = new frmPrintInvoiceLayout(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceForPrints.Where(pid => pid.PrintID == (int)((Int16)this.grdPreInvoiceList.CurrentRow.Cells["clmPrintID"].Value)).FirstOrDefault()))
            {
                newform.ShowDialog(this);
            }
            // Reloading after the editor closes makes the grid show any changes.
            this.ListOfInvoiceLayout();
        }

        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            // Cancel reports DialogResult.Cancel, which the callers take as "print nothing".
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it.
            this.DialogResult = DialogResult.OK;
        }

        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            // The shell opens the Reports folder under the application's startup path.
            System.Diagnostics.Process.Start(Application.StartupPath + "\\\\Reports");
        }

        private void frmPrintInvoiceList_KeyDown(object sender, KeyEventArgs e)
        {
            //کلید اینتر کار نکند
            if (this.btnSaveJaltelin.Enabled && e.KeyCode == Keys.F2)
            {
                btnSaveJaltelin_Click(sender, null);
            }
        }

        private void grdPreInvoiceList_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Return confirms without checking whether the print button is enabled.
            if (e.KeyCode == Keys.Return)
            {
                btnSaveJaltelin_Click(sender, null);
            }
        }

        private void grdPreInvoiceList_CellBeginEdit(object sender, GridViewCellCancelEventArgs e)
        {
            // Only the print count can be edited. That column has no FieldName, so its value stays
            // in the grid. The designer limits it to 0–10.
            if (e.Column.Name != "clmPrintCount")
                e.Cancel = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Columns are declared by hand because AutoGenerateColumns is off. Typing a key starts
        /// editing a cell.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewImageColumn gridViewImageColumn1 = new Telerik.WinControls.UI.GridViewImageColumn();
            Telerik.WinControls.UI.GridViewImageColumn gridViewImageColumn2 = new Telerik.WinControls.UI.GridViewImageColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn1 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            this.grdPreInvoiceList = new Telerik.WinControls.UI.RadGridView();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.btnOpenFolder = new System.Windows.Forms.Button();
            this.btnEditPrintLayou = new System.Windows.Forms.Button();
            this.btnNewPrintLayout = new System.Windows.Forms.Button();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.grdPreInvoiceList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPreInvoiceList.MasterTemplate)).BeginInit();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdPreInvoiceList
            // 
            this.grdPreInvoiceList.AutoSizeRows = true;
            this.grdPreInvoiceList.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditOnKeystroke;
            this.grdPreInvoiceList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdPreInvoiceList.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grdPreInvoiceList.Location = new System.Drawing.Point(0, 85);
            this.grdPreInvoiceList.MasterTemplate.AllowAddNewRow = false;
            this.grdPreInvoiceList.MasterTemplate.AllowDeleteRow = false;
            this.grdPreInvoiceList.MasterTemplate.AutoGenerateColumns = false;
            this.grdPreInvoiceList.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            this.grdPreInvoiceList.MasterTemplate.ChildViewTabsPosition = Telerik.WinControls.UI.TabPositions.Bottom;
            gridViewTextBoxColumn1.FieldName = "RowIndex";
            gridViewTextBoxColumn1.HeaderText = "شماره ردیف";
            gridViewTextBoxColumn1.Name = "clmRowIndex";
            gridViewTextBoxColumn1.Width = 67;
            gridViewTextBoxColumn1.WrapText = true;
            gridViewTextBoxColumn2.FieldName = "PrintLable";
            gridViewTextBoxColumn2.HeaderText = "نام طرح";
            gridViewTextBoxColumn2.Name = "clmPrintLable";
            gridViewTextBoxColumn2.Width = 459;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "FileNameIndex";
            gridViewTextBoxColumn3.HeaderText = "شماره فایل";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmFile_Index";
            gridViewTextBoxColumn3.Width = 58;
            gridViewTextBoxColumn3.WrapText = true;
            gridViewTextBoxColumn4.FieldName = "PrintID";
            gridViewTextBoxColumn4.HeaderText = "PrintID";
            gridViewTextBoxColumn4.IsVisible = false;
            gridViewTextBoxColumn4.Name = "clmPrintID";
            gridViewTextBoxColumn4.Width = 110;
            gridViewTextBoxColumn4.WrapText = true;
            gridViewImageColumn1.HeaderText = "حرکت به بالا";
            gridViewImageColumn1.ImageLayout = System.Windows.Forms.ImageLayout.Center;
            gridViewImageColumn1.IsVisible = false;
            gridViewImageColumn1.Name = "clmchangeUp";
            gridViewImageColumn1.Width = 67;
            gridViewImageColumn1.WrapText = true;
            gridViewImageColumn2.HeaderText = "حرکت به پایین";
            gridViewImageColumn2.ImageLayout = System.Windows.Forms.ImageLayout.Center;
            gridViewImageColumn2.IsVisible = false;
            gridViewImageColumn2.Name = "clmChangeDown";
            gridViewImageColumn2.Width = 78;
            gridViewImageColumn2.WrapText = true;
            gridViewDecimalColumn1.HeaderText = "تعداد چاپ";
            gridViewDecimalColumn1.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            gridViewDecimalColumn1.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            gridViewDecimalColumn1.Name = "clmPrintCount";
            gridViewDecimalColumn1.Width = 51;
            gridViewDecimalColumn1.WrapText = true;
            this.grdPreInvoiceList.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewTextBoxColumn4,
            gridViewImageColumn1,
            gridViewImageColumn2,
            gridViewDecimalColumn1});
            this.grdPreInvoiceList.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdPreInvoiceList.Name = "grdPreInvoiceList";
            this.grdPreInvoiceList.ShowGroupPanel = false;
            this.grdPreInvoiceList.Size = new System.Drawing.Size(595, 381);
            this.grdPreInvoiceList.TabIndex = 0;
            this.grdPreInvoiceList.Text = "radGridView1";
            this.grdPreInvoiceList.CellBeginEdit += new Telerik.WinControls.UI.GridViewCellCancelEventHandler(this.grdPreInvoiceList_CellBeginEdit);
            this.grdPreInvoiceList.CellClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdPreInvoiceList_CellClick);
            this.grdPreInvoiceList.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdPreInvoiceList_CellDoubleClick);
            this.grdPreInvoiceList.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.grdPreInvoiceList_PreviewKeyDown);
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label2.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(0, 466);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(595, 46);
            this.label2.TabIndex = 6;
            this.label2.Text = "جهت چاپ میتوان بر روی ردیف مورد نظر دوبار کلیک ماوس را زد و یا ردیف مورد نظر را انتخاب کنید و کلید F2 را بزنید.";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.Controls.Add(this.btnOpenFolder);
            this.panelHeaderFooterBody1.Controls.Add(this.btnEditPrintLayou);
            this.panelHeaderFooterBody1.Controls.Add(this.btnNewPrintLayout);
            this.panelHeaderFooterBody1.Controls.Add(this.label1);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(595, 85);
            this.panelHeaderFooterBody1.TabIndex = 3;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // btnOpenFolder
            // 
            this.btnOpenFolder.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOpenFolder.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnOpenFolder.FlatAppearance.BorderSize = 0;
            this.btnOpenFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOpenFolder.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.btnOpenFolder.Image = global::BellaVan.Properties.Resources.folder_up;
            this.btnOpenFolder.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnOpenFolder.Location = new System.Drawing.Point(12, 43);
            this.btnOpenFolder.Name = "btnOpenFolder";
            this.btnOpenFolder.Size = new System.Drawing.Size(168, 42);
            this.btnOpenFolder.TabIndex = 63;
            this.btnOpenFolder.Text = "باز کردن مسیر چاپ";
            this.btnOpenFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOpenFolder.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnOpenFolder.UseVisualStyleBackColor = true;
            this.btnOpenFolder.Click += new System.EventHandler(this.btnOpenFolder_Click);
            // 
            // btnEditPrintLayou
            // 
            this.btnEditPrintLayou.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnEditPrintLayou.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnEditPrintLayou.Enabled = false;
            this.btnEditPrintLayou.FlatAppearance.BorderSize = 0;
            this.btnEditPrintLayou.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnEditPrintLayou.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.btnEditPrintLayou.Image = global::BellaVan.Properties.Resources.document_edit;
            this.btnEditPrintLayou.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnEditPrintLayou.Location = new System.Drawing.Point(180, 43);
            this.btnEditPrintLayou.Name = "btnEditPrintLayou";
            this.btnEditPrintLayou.Size = new System.Drawing.Size(240, 42);
            this.btnEditPrintLayou.TabIndex = 62;
            this.btnEditPrintLayou.Text = "اصلاح مشخصات طرح انتخاب شده";
            this.btnEditPrintLayou.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnEditPrintLayou.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnEditPrintLayou.UseVisualStyleBackColor = true;
            this.btnEditPrintLayou.Click += new System.EventHandler(this.btnEditPrintLayou_Click);
            // 
            // btnNewPrintLayout
            // 
            this.btnNewPrintLayout.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNewPrintLayout.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNewPrintLayout.FlatAppearance.BorderSize = 0;
            this.btnNewPrintLayout.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNewPrintLayout.Font = new System.Drawing.Font("Tahoma", 9.75F);
            this.btnNewPrintLayout.Image = global::BellaVan.Properties.Resources.document_add;
            this.btnNewPrintLayout.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnNewPrintLayout.Location = new System.Drawing.Point(420, 43);
            this.btnNewPrintLayout.Name = "btnNewPrintLayout";
            this.btnNewPrintLayout.Size = new System.Drawing.Size(175, 42);
            this.btnNewPrintLayout.TabIndex = 61;
            this.btnNewPrintLayout.Text = "ایجاد طرح جدید فاکتور";
            this.btnNewPrintLayout.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnNewPrintLayout.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnNewPrintLayout.UseVisualStyleBackColor = true;
            this.btnNewPrintLayout.Click += new System.EventHandler(this.btnNewPrintLayout_Click);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("2  Titr", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(595, 43);
            this.label1.TabIndex = 0;
            this.label1.Text = "طرح مورد نظر را جهت چاپ فاکتور انتخاب نمایید.";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.UseCompatibleTextRendering = true;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.Controls.Add(this.tableLayoutPanel1);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 512);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(595, 56);
            this.panelHeaderFooterBody2.TabIndex = 5;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 134F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 133F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.btnCancelJaltelin, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnSaveJaltelin, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(595, 56);
            this.tableLayoutPanel1.TabIndex = 0;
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
            this.btnCancelJaltelin.Location = new System.Drawing.Point(167, 4);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(127, 48);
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
            this.btnSaveJaltelin.Location = new System.Drawing.Point(300, 4);
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(128, 48);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "چاپ (F2)";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // frmPrintInvoiceList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(595, 568);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.grdPreInvoiceList);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Dialog;
            this.Name = "frmPrintInvoiceList";
            this.Text = "طرح مورد نظر را جهت چاپ انتخاب کنید.";
            this.Load += new System.EventHandler(this.frmPrintInvoiceList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmPrintInvoiceList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.grdPreInvoiceList.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPreInvoiceList)).EndInit();
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
