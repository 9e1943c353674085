/*
 * Shows a searchable product list in a grid and returns the chosen product to the caller in
 * TblProductInstance with DialogResult OK. Each constructor builds ProductSearchRow objects, and
 * BindTable turns them into a DataTable with one column per search field plus hidden text copies
 * of the numeric fields; typing in txtSearch filters the shown columns. An options bar, absent in
 * service programs, can show cost and stock columns. These values are computed in the background,
 * cached in prices and stocks, and copied into the table by FillValues. A side panel shows
 * per-warehouse stock for the current row, loaded after a short timer delay. Initialization order
 * matters: InitializeComponent, then InitOptions (which calls EnsureSearchUi), then BindRows;
 * background loading waits until the Load event, when the form has a handle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;
using BellaVan.Classes;

namespace BellaVan
{
    /// <summary>
    /// جستجوی کالا — نمایش مرتب و پرسرعت، گزینه\u200cهای قیمت و جزئیات انبار، فیلدهای سفارشی.
    /// </summary>
    public class frmSearchProduct : frmJaltelin
    {
        /// <summary>
        /// Set only by the private child constructor, to the product whose children this instance
        /// lists.
        /// </summary>
        private TblProduct _parentProduct; // سرگروه (در حالت زیرمجموعه)
        /// <summary>
        /// True only after the list constructor. The first change to txtSearch clears it and
        /// reloads every product, so searching is not limited to the list the caller supplied.
        /// </summary>
        bool bolSendProductFromOtherPaernt;

        #region داده و فیلد
        /// <summary>
        /// Result of the dialog. btnSaveJaltelin_Click fills it from the data context, or from a
        /// nested child dialog. Cancel leaves it null.
        /// </summary>
        public TblProduct TblProductInstance;
        /// <summary>
        /// When true, confirming a product that has children opens a nested dialog for those
        /// children instead of returning the product at once.
        /// </summary>
        public bool OpenSubLists = true;
        /// <summary>
        /// Lists every TblProduct with Recycle equal to 1 and a positive ProductID. ProjectRows
        /// turns the query into rows, reading only the columns the search needs.
        /// </summary>
        private void ProductList()
        {
            BindRows(ProjectRows(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                .Where(product => product.Recycle == 1 && product.ProductID > 0)));
            // This also runs on the first keystroke after the list constructor, so the list
            // constructor's question title is replaced by the general search title.
            lblTitr.Text = "جستجوی کالا";
        }
        /// <summary>
        /// Builds a nested instance that lists the children of parent. btnSaveJaltelin_Click uses
        /// it to step one level down the product hierarchy.
        /// </summary>
        private frmSearchProduct(TblProduct parent, frmSearchProduct parentForm)
        {
            InitializeComponent();
            _parentProduct = parent;
            if (parentForm != null)
            {
                // The parent form's cached dictionaries are shared before BindRows runs.
                // BindTable's FillValues then fills the child rows at once, and LoadValues sees
                // non-null caches and does not compute them again.
                prices = parentForm.prices;
                stocks = parentForm.stocks;
            }
            InitOptions();
            BindRows(ProjectRows(ChildProducts(parent.ProductID)));
            lblTitr.Text = "زیرمجموعه «" + parent.ProductName + "»";
        }

        /// <summary>
        /// Returns an unexecuted query. The child constructor lists its results and
        /// btnSaveJaltelin_Click only calls Any on it. The parent itself is excluded, so a product
        /// whose ParentID equals its own id never counts as its own child and cannot reopen itself
        /// in a nested dialog.
        /// </summary>
        private static IQueryable<TblProduct> ChildProducts(long lngParentID)
        {
            return clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                .Where(product => product.Recycle == 1 && product.ProductID > 0 &&
                                  product.ParentID == lngParentID && product.ProductID != lngParentID);
        }

        /// <summary>
        /// Filters the caller's list in memory with the same Recycle and ProductID rule as
        /// ProductList, using ToRow in place of the database projection. The flag set afterwards
        /// makes the first keystroke switch to the full product list.
        /// </summary>
        public frmSearchProduct(List<TblProduct> TblProductList)
        {
            InitializeComponent();
            InitOptions();
            BindRows(TblProductList.Where(product => product.Recycle == 1 && product.ProductID > 0)
                .Select(ToRow).ToList());
            bolSendProductFromOtherPaernt = true;
            lblTitr.Text = "کدام یک از کالاهای ذیل مورد نظر شما است.";
        }

        #endregion

        #region eventهای فرم

        /// <summary>
        /// Program types 3 and 4 (see IsServiceProgram) swap the product word for the service word
        /// in the title, the window text and the hint label.
        /// </summary>
        private void frmSearchProduct_Load(object sender, EventArgs e)
        {
            if (Program.int_Program_Type == 3 || Program.int_Program_Type == 4)
            {
                lblTitr.Text = lblTitr.Text.Replace("کالا", "خدمت");
                this.Text = lblTitr.Text.Replace("کالا", "خدمت");
                label2.Text = label2.Text.Replace("کالا", "خدمت");
            }
            // This is the first point where the handle exists, so LoadValues can start the
            // background calculation of the options that were restored from saved settings.
            LoadValues();
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // The full list is rebound only once; ApplySearch below then filters the new table
            // with the current text.
            if (bolSendProductFromOtherPaernt)
            {
                bolSendProductFromOtherPaernt = false;
                ProductList();
            }

            ApplySearch();
        }

        /// <summary>
        /// Reads the hidden product id of the current grid row and loads that TblProduct again from
        /// the data context. With no current row or a null id it acts like the exit button. If
        /// OpenSubLists is set and the product has children, a nested instance lists them. The
        /// nested instance's own save handler repeats the same check, so each dialog descends one
        /// level. Example: confirming A, which has children B and C, opens a child dialog;
        /// confirming B there, which has no children, sets B as the result of both dialogs and
        /// closes both.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            if (radGridView1.CurrentRow != null && radGridView1.CurrentRow.Cells["clmProductID"].Value != null)
            {
                // FirstOrDefault gives null when no product has that id. The child check below is
                // then skipped, and the else branch closes with OK and a null result.
                TblProductInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                    .Where(pid => pid.ProductID == Convert.ToInt64(radGridView1.CurrentRow.Cells["clmProductID"].Value.ToString()))
                    .FirstOrDefault();
            }
            else
            {
                // Closes the dialog with Cancel and a null result.
                btnExitJaltelin_Click(sender, null);
                return;
            }

            if (OpenSubLists && TblProductInstance != null && ChildProducts(TblProductInstance.ProductID).Any())
            {
                // زیرمجموعه\u200cای وجود دارد؛ همان فرم برای سطح بعدی نمایش داده می\u200cشود
                // و انتخاب آن برمی\u200cگردد.
                TblProduct parent = TblProductInstance;
                // Cleared first, so if the child dialog is cancelled this dialog stays open
                // without holding the parent as its result.
                TblProductInstance = null;
                // Passing this shares the cost and stock caches with the child. The using block
                // disposes the child once ShowDialog returns.
                using (frmSearchProduct dlg = new frmSearchProduct(parent, this))
                {
                    dlg.CascadeOver(this);
                    if (dlg.ShowDialog(this) == DialogResult.OK && dlg.TblProductInstance != null)
                    {
                        TblProductInstance = dlg.TblProductInstance;
                        // Setting OK here closes this dialog as well. A choice made several levels
                        // down therefore propagates up through every open dialog.
                        DialogResult = DialogResult.OK;
                    }
                }
            }
            else
            {
                // No children, or nested lists are off: the product chosen here is returned as is.
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Also reached from the save handler when no usable row is selected.
        /// </summary>
        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            TblProductInstance = null;
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// A double-click confirms the clicked row in the same way as the save button.
        /// </summary>
        private void radGridView1_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            btnSaveJaltelin_Click(sender, null);
        }

        /// <summary>
        /// F2 and Enter confirm the current row. F2 is also shown on the save button's caption.
        /// </summary>
        private void radGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Return)
                btnSaveJaltelin_Click(sender, null);
        }

        #endregion

        #region ui

        /// <summary>
        /// Holds the designer components created with this container; Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;
        private System.Windows.Forms.Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private Telerik.WinControls.UI.RadGridView radGridView1;
        private ObvaVo.Windows.Forms.TextBox txtSearch;
        private ObvaVo.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        public ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.Label label2;

        /// <summary>
        /// The default entry point lists all products. InitOptions must run before ProductList so
        /// the field columns and option checkboxes exist before the table is built.
        /// </summary>
        public frmSearchProduct()
        {
            InitializeComponent();
            InitOptions();
            ProductList();
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSearchProduct));
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.Data.SortDescriptor sortDescriptor1 = new Telerik.WinControls.Data.SortDescriptor();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.pnlbtnDeleteJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.txtSearch = new ObvaVo.Windows.Forms.TextBox();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).BeginInit();
            this.panel1.SuspendLayout();
            this.panelHeaderFooterBody3.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(BaseClientWidth, 48);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "جستجو در کالا";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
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
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 64);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new System.EventHandler(this.btnExitJaltelin_Click);
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(190, 3);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(108, 64);
            this.pnlbtnCancelJaltelin.TabIndex = 0;
            // 
            // pnlbtnDeleteJaltelin
            // 
            this.pnlbtnDeleteJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(304, 3);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(152, 64);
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
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(152, 64);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "تایید  (F2)\r\n";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 4;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 158F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnDeleteJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 2, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(BaseClientWidth, 70);
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // txtSearch
            // 
            this.txtSearch.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtSearch.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtSearch.DisableCopyAndPaste = false;
            this.txtSearch.DisablePasteString = false;
            this.txtSearch.ForeColor = System.Drawing.Color.Black;
            this.txtSearch.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.None;
            this.txtSearch.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.None;
            this.txtSearch.Is_Require = false;
            this.txtSearch.Location = new System.Drawing.Point(3, 42);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.NullableText = "";
            this.txtSearch.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtSearch.Size = new System.Drawing.Size(634, 27);
            this.txtSearch.TabIndex = 1;
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(518, 15);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(102, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "متن مورد جستجو :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.UseCompatibleTextRendering = true;
            // 
            // radGridView1
            // 
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.radGridView1.Location = new System.Drawing.Point(0, 0);
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowDeleteRow = false;
            this.radGridView1.MasterTemplate.AllowDragToGroup = false;
            this.radGridView1.MasterTemplate.AllowEditRow = false;
            this.radGridView1.MasterTemplate.AutoGenerateColumns = false;
            this.radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "ProductSerial";
            gridViewTextBoxColumn1.HeaderText = "کد فنی";
            gridViewTextBoxColumn1.Name = "clmProductSerial";
            gridViewTextBoxColumn1.Width = 151;
            gridViewTextBoxColumn2.FieldName = "ProductName";
            gridViewTextBoxColumn2.HeaderText = "نام کالا";
            gridViewTextBoxColumn2.Name = "clmProductGropuName";
            gridViewTextBoxColumn2.Width = 316;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "ProductID";
            gridViewTextBoxColumn3.HeaderText = "ProductID";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmProductid";
            gridViewTextBoxColumn3.VisibleInColumnChooser = false;
            gridViewTextBoxColumn4.FieldName = "FactoryName";
            gridViewTextBoxColumn4.HeaderText = "نام شرکت";
            gridViewTextBoxColumn4.Name = "clmFactoryName";
            gridViewTextBoxColumn4.SortOrder = Telerik.WinControls.UI.RadSortOrder.Ascending;
            gridViewTextBoxColumn4.Width = 160;
            this.radGridView1.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewTextBoxColumn4});
            this.radGridView1.MasterTemplate.EnableGrouping = false;
            sortDescriptor1.PropertyName = "clmFactoryName";
            this.radGridView1.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
            sortDescriptor1});
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.Size = new System.Drawing.Size(BaseClientWidth, 483);
            this.radGridView1.TabIndex = 0;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.radGridView1_CellDoubleClick);
            this.radGridView1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.radGridView1_PreviewKeyDown);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radGridView1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(0, 89);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(BaseClientWidth, 483);
            this.panel1.TabIndex = 9;
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.BackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.BodyBackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.Controls.Add(this.panel1);
            this.panelHeaderFooterBody3.Controls.Add(this.txtSearch);
            this.panelHeaderFooterBody3.Controls.Add(this.label2);
            this.panelHeaderFooterBody3.Controls.Add(this.label1);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 48);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(BaseClientWidth, 572);
            this.panelHeaderFooterBody3.TabIndex = 3;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(3, 15);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(359, 19);
            this.label2.TabIndex = 0;
            this.label2.Text = "متن مورد جستجو می تواند شامل نام کالا ، کدفنی و نام شرکت باشد";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.UseCompatibleTextRendering = true;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.FooterBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(248)))), ((int)(((byte)(224)))));
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 620);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(BaseClientWidth, 70);
            this.panelHeaderFooterBody2.TabIndex = 5;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer;
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(BaseClientWidth, 48);
            this.panelHeaderFooterBody1.TabIndex = 4;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // frmSearchProduct
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(BaseClientWidth, 690);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.FormType = ObvaVo.Windows.Enumaration.FormType.Modal;
            this.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSearchProduct";
            this.Text = "جستجوی کالا";
            this.Load += new System.EventHandler(this.frmSearchProduct_Load);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panelHeaderFooterBody3.PerformLayout();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion
        #region گزینه\u200cها و پنل جزئیات

        /// <summary>ارتفاع نوار گزینه\u200cها (یک ردیف).</summary>
        private const int OptionsHeight = 34;
        /// <summary>پهنای فرم بدون ستون اضافی.</summary>
        private const int BaseClientWidth = 645;
        /// <summary>پهنای هر ستون قیمت/موجودی که نمایش داده می\u200cشود.</summary>
        private const int PriceColumnWidth = 105;
        /// <summary>پهنای پنل جزئیات موجودی انبارها.</summary>
        private const int RepositoryPanelWidth = 250;

        /// <summary>
        /// False in service programs. ApplyOptions then returns at once, and UpdateFormWidth counts
        /// no value columns and no repository panel.
        /// </summary>
        private bool bolOptionsEnabled;
        /// <summary>
        /// True while a background cost or stock load runs. LoadValues checks it so only one load
        /// is in flight.
        /// </summary>
        private bool bolOptionsLoading;
        /// <summary>
        /// pnlOptions, lblOptionsStatus, pnlRepository, grdRepository and tmrRepository are created
        /// only when options are enabled, and stay null in service programs.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel pnlOptions;
        private System.Windows.Forms.Label lblOptionsStatus;
        private System.Windows.Forms.Panel pnlRepository;
        private System.Windows.Forms.Label lblRepositoryProduct;
        private System.Windows.Forms.Label lblRepositoryTotal;
        private RadGridView grdRepository;
        private Timer tmrRepository;
        /// <summary>
        /// Costs keyed by ProductID. Null until the first load that needs a price option; after
        /// that it is kept for the life of the form, and for child dialogs that share it.
        /// </summary>
        private Dictionary<long, Classes.ProductCost> prices;
        /// <summary>
        /// Total stock keyed by ProductID. Null until the Stock option first needs it.
        /// </summary>
        private Dictionary<long, decimal> stocks;
        /// <summary>
        /// One checkbox per option actually added. The four price options are missing when
        /// clsAccess.CanSeeCost is false, and IsOn then reports them as off.
        /// </summary>
        private readonly Dictionary<SearchProductColumn, System.Windows.Forms.CheckBox> optionChecks =
            new Dictionary<SearchProductColumn, System.Windows.Forms.CheckBox>();

        /// <summary>
        /// The four cost options. LoadValues uses them to decide whether prices must be computed,
        /// and ApplyOptions uses them to keep saved choices that have no checkbox.
        /// </summary>
        private static readonly SearchProductColumn[] PriceOptions =
        {
            SearchProductColumn.WeightedAverage, SearchProductColumn.LastPurchase,
            SearchProductColumn.Fifo, SearchProductColumn.Lifo
        };
        /// <summary>
        /// Names of the computed decimal columns in the DataTable. They must match the FieldName
        /// values given in AddValueColumn and the keys written by FillValues.
        /// </summary>
        private static readonly string[] ValueColumns =
        {
            "WeightedAverage", "LastPurchase", "Fifo", "Lifo", "Stock"
        };
        /// <summary>
        /// Created on first use by the toolTip property.
        /// </summary>
        private System.Windows.Forms.ToolTip _toolTip;

        /// <summary>
        /// Key passed to clsGridColumns.Attach for this grid.
        /// </summary>
        private const string GridKey = "ProductSearch";
        /// <summary>
        /// Width of each added field column, and the amount the form grows for each such column
        /// shown beyond BaseFieldColumnCount.
        /// </summary>
        private const int ExtraColumnWidth = 120;
        /// <summary>
        /// Shown field columns up to this count fit the base width; each one beyond it widens the
        /// form by ExtraColumnWidth.
        /// </summary>
        private const int BaseFieldColumnCount = 3;
        /// <summary>
        /// Markers in ProductSearchField.Needs. LoadLookups fetches stuff ids or parent names only
        /// when a field with the matching marker is shown.
        /// </summary>
        private const string NeedStuffId = "stuffId";
        private const string NeedParent = "parent";
        /// <summary>
        /// EnsureSearchUi runs its body once, even though both InitOptions and BindRows call it.
        /// </summary>
        private bool bolSearchUiReady;
        private List<ProductSearchField> searchFields;
        private System.Windows.Forms.Button btnFields;
        /// <summary>
        /// The DataTable currently bound to radGridView1. BindTable replaces it on each rebuild.
        /// </summary>
        private DataTable table;
        /// <summary>
        /// Source rows of the current list. BindRows replaces it, and FillValues writes computed
        /// values into it.
        /// </summary>
        private List<ProductSearchRow> rows = new List<ProductSearchRow>();
        /// <summary>
        /// Per-product warehouse detail. Entries are added the first time a product is shown in the
        /// panel and reused on later visits to the same product.
        /// </summary>
        private readonly Dictionary<long, List<ProductRepositoryStockRow>> repositoryStocks =
            new Dictionary<long, List<ProductRepositoryStockRow>>();
        /// <summary>
        /// Maps each ProductID to its DataRow so FillValues can write computed values. If ids
        /// repeat, the row added last is kept.
        /// </summary>
        private Dictionary<long, DataRow> tableRows = new Dictionary<long, DataRow>();
        /// <summary>
        /// Maps each ProductID to its source row for CurrentProductRow. If ids repeat, the first
        /// row is kept.
        /// </summary>
        private Dictionary<long, ProductSearchRow> rowById = new Dictionary<long, ProductSearchRow>();

        /// <summary>
        /// Program types 3 and 4 hide the serial and factory columns, rename the name column, and
        /// skip the options bar entirely.
        /// </summary>
        private static bool IsServiceProgram
        {
            get
            {
                return Program.int_Program_Type == 3 || Program.int_Program_Type == 4;
            }
        }

        /// <summary>
        /// EnsureSearchUi always runs first, so the field columns exist even in service programs,
        /// which return right after it. Otherwise it adds five hidden value columns and makes the
        /// form taller by OptionsHeight, moving the search controls down to leave room for the bar.
        /// It then builds the checkboxes from the saved flags, builds the repository panel, hooks
        /// the grid events and calls ApplyOptions without saving. That call only restores
        /// visibility; the load itself waits for a handle.
        /// </summary>
        private void InitOptions()
        {
            EnsureSearchUi();
            if (IsServiceProgram)
            {
                // در برنامه خدماتی گزینه\u200cهای قیمت و موجودی نمایش داده نمی\u200cشوند.
                return;
            }
            bolOptionsEnabled = true;

            AddValueColumn("clmWeightedAverage", "WeightedAverage", "میانگین موزون",
                "میانگین موزون موجودی فعلی؛ با هر بار صفر شدن موجودی از نو حساب می\u200cشود. موجودی صفر یا منفی: آخرین میانگین موزون");
            AddValueColumn("clmLastPurchase", "LastPurchase", "آخرین خرید",
                "فی خالص (بعد از تخفیف ردیف) آخرین فاکتور خرید");
            AddValueColumn("clmFifo", "Fifo", "خرید FIFO",
                "فی قدیمی\u200cترین خریدی که هنوز موجودی دارد (فروش بعدی با این فی حساب می\u200cشود)");
            AddValueColumn("clmLifo", "Lifo", "خرید LIFO",
                "فی جدیدترین خریدی که هنوز موجودی دارد");
            AddValueColumn("clmStock", "Stock", "موجودی",
                "موجودی کل در همه انبارها");

            // ارتفاع نوار گزینه\u200cها به فرم اضافه و بقیه عناصر پایین برده می\u200cشوند.
            ClientSize = new System.Drawing.Size(ClientSize.Width, ClientSize.Height + OptionsHeight);
            label1.Top += OptionsHeight;
            label2.Top += OptionsHeight;
            txtSearch.Top += OptionsHeight;
            // Top and Right anchoring keeps the caption on the right edge when UpdateFormWidth
            // widens the form; the text box stretches with it.
            label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            txtSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;

            pnlOptions = new System.Windows.Forms.FlowLayoutPanel();
            pnlOptions.Dock = System.Windows.Forms.DockStyle.Top;
            pnlOptions.Height = OptionsHeight;
            pnlOptions.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            pnlOptions.FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight;
            pnlOptions.WrapContents = false;
            pnlOptions.BackColor = System.Drawing.Color.Transparent;
            pnlOptions.Padding = new System.Windows.Forms.Padding(4, 7, 4, 0);

            var lblCaption = new System.Windows.Forms.Label();
            lblCaption.AutoSize = true;
            lblCaption.Text = "نمایش:";
            lblCaption.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            lblCaption.Margin = new System.Windows.Forms.Padding(6, 3, 2, 0);
            pnlOptions.Controls.Add(lblCaption);

            // Checkbox states come from these saved flags, and ApplyOptions(true) writes them back
            // whenever a checkbox changes.
            SearchProductColumn saved = clsOption.SearchProductColumns;
            // Without cost rights no price checkbox exists, so IsOn is false for them and
            // LoadValues never computes prices.
            if (clsAccess.CanSeeCost)
            {
                AddOption(SearchProductColumn.WeightedAverage, "میانگین موزون", saved);
                AddOption(SearchProductColumn.LastPurchase, "آخرین خرید", saved);
                AddOption(SearchProductColumn.Fifo, "FIFO", saved);
                AddOption(SearchProductColumn.Lifo, "LIFO", saved);
            }
            AddOption(SearchProductColumn.Stock, "موجودی کل", saved);
            AddOption(SearchProductColumn.StockDetail, "جزئیات انبار", saved);

            lblOptionsStatus = new System.Windows.Forms.Label();
            lblOptionsStatus.AutoSize = true;
            lblOptionsStatus.ForeColor = System.Drawing.Color.DimGray;
            lblOptionsStatus.Margin = new System.Windows.Forms.Padding(10, 3, 0, 0);
            pnlOptions.Controls.Add(lblOptionsStatus);

            // Docked at the top of the body panel, in the space freed by moving the labels and
            // text box down by OptionsHeight.
            panelHeaderFooterBody3.Controls.Add(pnlOptions);

            BuildRepositoryPanel();

            radGridView1.CurrentRowChanged += radGridView1_CurrentRowChanged;
            radGridView1.ToolTipTextNeeded += radGridView1_ToolTipTextNeeded;
            // The timer is created only in this branch, so it is disposed only here.
            this.FormClosed += (s, e) => { tmrRepository.Dispose(); };
            // false restores the saved layout without writing it back to clsOption.
            ApplyOptions(false);
        }

        /// <summary>
        /// Adds a hidden, read-only decimal column. Its Tag carries the header tooltip that
        /// radGridView1_ToolTipTextNeeded shows. The format groups thousands and keeps at most two
        /// decimals: 1234.5 shows as 1,234.5 and 1234 as 1,234.
        /// </summary>
        private void AddValueColumn(string name, string field, string header, string tooltip)
        {
            var column = new Telerik.WinControls.UI.GridViewDecimalColumn();
            column.Name = name;
            column.FieldName = field;
            column.HeaderText = header;
            column.FormatString = "{0:#,0.##}";
            column.Width = PriceColumnWidth;
            column.IsVisible = false;
            column.ReadOnly = true;
            column.HeaderTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            column.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            column.Tag = tooltip;
            radGridView1.Columns.Add(column);
        }

        /// <summary>
        /// A box starts checked only when every bit of option is set in saved. Example: saved =
        /// Stock | Fifo ticks the Fifo and Stock boxes and leaves the others clear. Any change
        /// calls ApplyOptions(true), so the choice is saved immediately.
        /// </summary>
        private void AddOption(SearchProductColumn option, string text, SearchProductColumn saved)
        {
            var check = new System.Windows.Forms.CheckBox();
            check.AutoSize = true;
            check.Text = text;
            check.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            check.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
            check.Checked = (saved & option) == option;
            check.CheckedChanged += (s, e) => ApplyOptions(true);
            check.TabStop = false;
            optionChecks[option] = check;
            pnlOptions.Controls.Add(check);
        }

        /// <summary>
        /// An option with no checkbox, such as a price option without cost rights, or any option in
        /// service programs, counts as off.
        /// </summary>
        private bool IsOn(SearchProductColumn option)
        {
            System.Windows.Forms.CheckBox check;
            return optionChecks.TryGetValue(option, out check) && check.Checked;
        }

        /// <summary>
        /// WinForms docks the control added last first. Adding the Fill grid first and the caption
        /// last therefore puts the caption at the top, the product name under it, the total at the
        /// bottom, and the grid in the space left. For the same reason the panel, added to panel1
        /// after radGridView1, takes its left strip before the main grid fills the rest.
        /// </summary>
        private void BuildRepositoryPanel()
        {
            pnlRepository = new System.Windows.Forms.Panel();
            pnlRepository.Dock = System.Windows.Forms.DockStyle.Left;
            pnlRepository.Width = RepositoryPanelWidth;
            pnlRepository.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            pnlRepository.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            pnlRepository.Visible = false;

            grdRepository = new RadGridView();
            grdRepository.Dock = System.Windows.Forms.DockStyle.Fill;
            grdRepository.Font = new System.Drawing.Font("Tahoma", 9F);
            grdRepository.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            grdRepository.ReadOnly = true;
            grdRepository.ShowGroupPanel = false;
            grdRepository.EnableGrouping = false;
            grdRepository.AllowAddNewRow = false;
            grdRepository.AllowDeleteRow = false;
            grdRepository.ShowRowHeaderColumn = false;
            grdRepository.TabStop = false;
            grdRepository.MasterTemplate.AutoGenerateColumns = false;
            grdRepository.MasterTemplate.AutoSizeColumnsMode =
                Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            var colName = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            colName.Name = "clmRepositoryName";
            colName.FieldName = "RepositoryName";
            colName.HeaderText = "انبار";
            colName.Width = 140;
            var colCount = new Telerik.WinControls.UI.GridViewDecimalColumn();
            colCount.Name = "clmRepositoryCount";
            colCount.FieldName = "Count";
            colCount.HeaderText = "موجودی";
            colCount.FormatString = "{0:#,0.##}";
            colCount.Width = 80;
            colCount.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            grdRepository.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] { colName, colCount });

            var lblCaption = new System.Windows.Forms.Label();
            lblCaption.Dock = System.Windows.Forms.DockStyle.Top;
            lblCaption.Height = 26;
            lblCaption.Text = "موجودی انبارها";
            lblCaption.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            lblRepositoryProduct = new System.Windows.Forms.Label();
            lblRepositoryProduct.Dock = System.Windows.Forms.DockStyle.Top;
            lblRepositoryProduct.Height = 22;
            lblRepositoryProduct.ForeColor = System.Drawing.Color.DimGray;
            lblRepositoryProduct.AutoEllipsis = true;
            lblRepositoryProduct.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            lblRepositoryTotal = new System.Windows.Forms.Label();
            lblRepositoryTotal.Dock = System.Windows.Forms.DockStyle.Bottom;
            lblRepositoryTotal.Height = 28;
            lblRepositoryTotal.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold);
            lblRepositoryTotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            pnlRepository.Controls.Add(grdRepository);
            pnlRepository.Controls.Add(lblRepositoryTotal);
            pnlRepository.Controls.Add(lblRepositoryProduct);
            pnlRepository.Controls.Add(lblCaption);
            panel1.Controls.Add(pnlRepository);

            // 200 ms delay timer: CurrentRowChanged restarts it, so warehouse stock is queried
            // only after the selection stops moving.
            tmrRepository = new System.Windows.Forms.Timer();
            tmrRepository.Interval = 200;
            tmrRepository.Tick += tmrRepository_Tick;
        }

        /// <summary>ستون\u200cها و پنل را با گزینه\u200cهای انتخاب شده هماهنگ می\u200cکند و در صورت نیاز ذخیره می\u200cکند.</summary>
        private void ApplyOptions(bool bolSave)
        {
            if (!bolOptionsEnabled) return;
            radGridView1.Columns["clmWeightedAverage"].IsVisible = IsOn(SearchProductColumn.WeightedAverage);
            radGridView1.Columns["clmLastPurchase"].IsVisible = IsOn(SearchProductColumn.LastPurchase);
            radGridView1.Columns["clmFifo"].IsVisible = IsOn(SearchProductColumn.Fifo);
            radGridView1.Columns["clmLifo"].IsVisible = IsOn(SearchProductColumn.Lifo);
            radGridView1.Columns["clmStock"].IsVisible = IsOn(SearchProductColumn.Stock);
            pnlRepository.Visible = IsOn(SearchProductColumn.StockDetail);
            UpdateFormWidth();
            if (bolSave)
            {
                var value = SearchProductColumn.None;
                foreach (var entry in optionChecks)
                {
                    if (entry.Value.Checked) value |= entry.Key;
                }
                // گزینه\u200cهای قیمتی که نمایش داده نشده\u200cاند همان حالت ذخیره\u200cشده را نگه می\u200cدارند.
                foreach (SearchProductColumn option in PriceOptions)
                {
                    // Keeps saved price choices that have no checkbox. Example: a user without
                    // cost rights changes Stock, and a saved Fifo bit is copied from clsOption
                    // rather than cleared.
                    if (!optionChecks.ContainsKey(option)) value |= clsOption.SearchProductColumns & option;
                }
                try
                {
                    // A failure to store the setting is ignored; the on-screen change still
                    // applies.
                    clsOption.SearchProductColumns = value;
                }
                catch (Exception)
                {
                }
            }
            LoadValues();
            if (pnlRepository.Visible) ShowRepositoryStock();
        }

        /// <summary>
        /// Replaces the source rows and rebuilds the whole table, which also reapplies the search
        /// text.
        /// </summary>
        private void BindRows(List<ProductSearchRow> list)
        {
            rows = list;
            EnsureSearchUi();
            BindTable();
        }

        /// <summary>
        /// مقادیر محاسبه\u200cشده را به ردیف\u200cها و جدول منتقل می\u200cکند.
        /// ردیف\u200cهای بدون مقدار/موجودی همان null می\u200cمانند تا سلول خالی بماند.
        /// </summary>
        private void FillValues()
        {
            foreach (var r in rows)
            {
                Classes.ProductCost cost;
                if (prices != null && prices.TryGetValue(r.ProductID, out cost))
                {
                    r.WeightedAverage = cost.WeightedAverage > 0 ? cost.WeightedAverage : (decimal?)null;
                    r.LastPurchase = cost.LastPurchase;
                    r.Fifo = cost.Fifo;
                    r.Lifo = cost.Lifo;
                }
                if (stocks != null)
                {
                    decimal quantity;
                    r.Stock = stocks.TryGetValue(r.ProductID, out quantity) ? quantity : (decimal?)0;
                }
                DataRow row;
                if (tableRows.TryGetValue(r.ProductID, out row))
                {
                    row["WeightedAverage"] = r.WeightedAverage.HasValue ? (object)r.WeightedAverage.Value : DBNull.Value;
                    row["LastPurchase"] = r.LastPurchase.HasValue ? (object)r.LastPurchase.Value : DBNull.Value;
                    row["Fifo"] = r.Fifo.HasValue ? (object)r.Fifo.Value : DBNull.Value;
                    row["Lifo"] = r.Lifo.HasValue ? (object)r.Lifo.Value : DBNull.Value;
                    row["Stock"] = r.Stock.HasValue ? (object)r.Stock.Value : DBNull.Value;
                }
            }
        }

        /// <summary>
        /// مقادیر ستون\u200cهای انتخاب شده را در پس\u200cزمینه محاسبه می\u200cکند
        /// (محاسبه قیمت و موجودی زمان\u200cبر است).
        /// </summary>
        private void LoadValues()
        {
            // Only one background load runs at a time. A call made while loading returns at once.
            // The completion handler calls LoadValues again so that options ticked during the load
            // are still fetched.
            // The result comes back through BeginInvoke, so nothing loads before the form has its
            // handle; the Load handler starts the first load.
            if (bolOptionsLoading || !IsHandleCreated) return;
            // Data is requested only when no cache exists yet and a ticked option needs it.
            // Example: with Stock ticked and stocks null, bolNeedStock is true; after the load,
            // stocks is set and later calls return at the next check.
            bool bolNeedPrices = prices == null && PriceOptions.Any(IsOn);
            bool bolNeedStock = stocks == null && IsOn(SearchProductColumn.Stock);
            if (!bolNeedPrices && !bolNeedStock) return;

            bolOptionsLoading = true;
            lblOptionsStatus.Text = "در حال محاسبه…";
            // The calculation runs on the thread pool. Parts that are not needed stay null in the
            // tuple, so the handler below leaves the existing caches untouched.
            Task.Run(() =>
            {
                Dictionary<long, Classes.ProductCost> calculatedPrices = null;
                if (bolNeedPrices) calculatedPrices = Classes.clsInventoryCost.AllProducts();
                Dictionary<long, decimal> calculatedStocks = null;
                if (bolNeedStock)
                    calculatedStocks = Core.Db.Read(db => LoadStocks(db));
                return Tuple.Create(calculatedPrices, calculatedStocks);
            }).ContinueWith(t =>
            {
                // RunOnForm moves the result to the UI thread and drops it if the form has been
                // closed.
                RunOnForm(() =>
                {
                    bolOptionsLoading = false;
                    // On failure the caches stay null, so the next option change tries the
                    // calculation again. The status label's tooltip carries the error message.
                    if (t.IsFaulted)
                    {
                        lblOptionsStatus.Text = "خطا در محاسبه";
                        toolTip.SetToolTip(lblOptionsStatus, t.Exception.GetBaseException().Message);
                        return;
                    }
                    lblOptionsStatus.Text = "";
                    if (t.Result.Item1 != null) prices = t.Result.Item1;
                    if (t.Result.Item2 != null) stocks = t.Result.Item2;
                    FillValues();
                    radGridView1.MasterTemplate.Refresh();
                    LoadValues();
                });
            });
        }

        /// <summary>
        /// Created lazily and disposed when the form closes. It is shared by the status label and
        /// the search hint.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip
        {
            get
            {
                if (_toolTip == null)
                {
                    _toolTip = new System.Windows.Forms.ToolTip();
                    this.FormClosed += (s, e) => { _toolTip.Dispose(); };
                }
                return _toolTip;
            }
        }

        /// <summary>
        /// Rows with a null or non-positive product id are dropped; the remaining rows are summed
        /// per product, with a null count taken as zero. Example: rows of 3, null and 2 for product
        /// 7 give 5.
        /// </summary>
        private static Dictionary<long, decimal> LoadStocks(BellaVanRepositorydbmlDataContext db)
        {
            return db.sp_TotalProduct(0, 0, false).ToList()
                .Where(r => r.ProductId != null && r.ProductId.Value > 0)
                .GroupBy(r => r.ProductId.Value)
                .ToDictionary(g => g.Key, g => g.Sum(r => r.ProductTotalCount ?? decimal.Zero));
        }

        /// <summary>
        /// Keeps rows for this product that have a repository name and a non-zero count, sums them
        /// per repository, and sorts the totals from largest to smallest. The zero test applies to
        /// each row before grouping, so rows of 5 and -5 for one repository both pass and appear as
        /// a total of 0.
        /// </summary>
        private static List<ProductRepositoryStockRow> LoadRepositoryStock(
            BellaVanRepositorydbmlDataContext db, long lngProductID)
        {
            return db.sp_TotalProduct(lngProductID, 0, true).ToList()
                .Where(r => r.ProductId == lngProductID && r.RepositoryName != null &&
                            (r.ProductTotalCount ?? decimal.Zero) != decimal.Zero)
                .GroupBy(r => r.RepositoryName)
                .Select(g => new ProductRepositoryStockRow
                {
                    RepositoryName = g.Key,
                    Count = g.Sum(r => r.ProductTotalCount ?? decimal.Zero)
                })
                .OrderByDescending(r => r.Count)
                .ToList();
        }

        /// <summary>
        /// Only header cells whose column Tag is a string get a tooltip; AddValueColumn is the only
        /// code here that sets one.
        /// </summary>
        private void radGridView1_ToolTipTextNeeded(object sender, Telerik.WinControls.ToolTipTextNeededEventArgs e)
        {
            var cell = sender as GridHeaderCellElement;
            if (cell != null && cell.ColumnInfo != null && cell.ColumnInfo.Tag is string)
                e.ToolTipText = (string)cell.ColumnInfo.Tag;
        }

        /// <summary>کار را روی رشته فرم اجرا می\u200cکند؛ اگر فرم بسته شده باشد اجرا نمی\u200cشود.</summary>
        private void RunOnForm(System.Windows.Forms.MethodInvoker action)
        {
            try
            {
                if (!this.IsDisposed && this.IsHandleCreated) this.BeginInvoke(action);
            }
            catch (InvalidOperationException)
            {
                // فرم در همین لحظه بسته شده است.
            }
        }

        /// <summary>
        /// Each row change restarts the 200 ms timer, so moving quickly through rows with the arrow
        /// keys sends one query, after the last move.
        /// </summary>
        private void radGridView1_CurrentRowChanged(object sender, CurrentRowChangedEventArgs e)
        {
            if (!pnlRepository.Visible) return;
            tmrRepository.Stop();
            tmrRepository.Start();
        }

        /// <summary>
        /// Stopping the timer makes each restart produce exactly one refresh.
        /// </summary>
        private void tmrRepository_Tick(object sender, EventArgs e)
        {
            tmrRepository.Stop();
            ShowRepositoryStock();
        }

        /// <summary>
        /// Goes from the grid's current row to its DataRowView and its ProductID, then to the
        /// source row. Returns null when there is no current row, the row is not bound to a
        /// DataRowView, or the id is missing from rowById.
        /// </summary>
        private ProductSearchRow CurrentProductRow
        {
            get
            {
                var row = radGridView1.CurrentRow;
                var rowView = row == null ? null : row.DataBoundItem as DataRowView;
                ProductSearchRow productRow;
                if (rowView == null || !(rowView["ProductID"] is long) ||
                    !rowById.TryGetValue((long)rowView["ProductID"], out productRow)) return null;
                return productRow;
            }
        }

        /// <summary>
        /// A cached list is shown at once. Otherwise the labels show a loading state and the query
        /// runs in the background. The result is cached even if the user has moved on, but it is
        /// bound only if the same product is still current, so the panel never shows another
        /// product's stock. A failed query caches nothing, so returning to that product tries
        /// again.
        /// </summary>
        private void ShowRepositoryStock()
        {
            var row = CurrentProductRow;
            if (row == null)
            {
                lblRepositoryProduct.Text = "";
                lblRepositoryTotal.Text = "";
                grdRepository.DataSource = null;
                return;
            }
            lblRepositoryProduct.Text = row.ProductName;
            List<ProductRepositoryStockRow> cached;
            if (repositoryStocks.TryGetValue(row.ProductID, out cached))
            {
                BindRepositoryStock(cached);
                return;
            }
            long lngProductID = row.ProductID;
            lblRepositoryTotal.Text = "در حال محاسبه…";
            grdRepository.DataSource = null;
            Task.Run(() => Core.Db.Read(db => LoadRepositoryStock(db, lngProductID)))
                .ContinueWith(t => RunOnForm(() =>
                {
                    if (t.IsFaulted)
                    {
                        lblRepositoryTotal.Text = "خطا در محاسبه";
                        return;
                    }
                    repositoryStocks[lngProductID] = t.Result;
                    var current = CurrentProductRow;
                    if (current != null && current.ProductID == lngProductID) BindRepositoryStock(t.Result);
                }));
        }

        /// <summary>
        /// An empty list shows the no-stock message. Otherwise the counts are summed and formatted
        /// before clsDigits.Convert: counts of 3 and 2.5 give 5.5.
        /// </summary>
        private void BindRepositoryStock(List<ProductRepositoryStockRow> list)
        {
            grdRepository.DataSource = list;
            lblRepositoryTotal.Text = list.Count == 0
                ? "در هیچ انباری موجودی ندارد"
                : clsDigits.Convert("جمع کل: " + list.Sum(r => r.Count).ToString("#,0.##"));
        }

        #endregion

        /// <summary>
        /// The in-memory twin of ProjectRows, used by the list constructor. Both must copy the same
        /// members, or rows reached by one entry point will lack fields the other fills.
        /// </summary>
        internal static ProductSearchRow ToRow(TblProduct p)
        {
            return new ProductSearchRow
            {
                ProductID = p.ProductID,
                ProductCod = p.ProductCod,
                ProductName = p.ProductName,
                ProductSerial = p.ProductSerial,
                FactoryID = p.FactoryID,
                ParentID = p.ParentID,
                ProductBarcod = p.ProductBarcod,
                ProductTypeID = p.ProductTypeID,
                UnitID1 = p.UnitID1,
                UnitID2 = p.UnitID2,
                UnitID3 = p.UnitID3,
                Unit2Count = p.Unit2Count,
                Unit3Count = p.Unit3Count,
                SingleUnitPrice = p.SingleUnitPrice,
                CooperationUnitPrice = p.CooperationUnitPrice,
                MajorUnitPrice = p.MajorUnitPrice,
                AgencyUnitPrice = p.AgencyUnitPrice,
                PointOfOrder = p.PointOfOrder,
                ProductDiscountAmount = p.ProductDiscountAmount,
                ProductDiscountAmountPercent = p.ProductDiscountAmountPercent,
                UnitPriceSalesAmount = p.UnitPriceSalesAmount,
                UnitPriceSalesPercent = p.UnitPriceSalesPercent,
                ProductFactoryType = p.ProductFactoryType,
                BarcodModel = p.BarcodModel,
                SerialCharacterCount = p.SerialCharacterCount,
                SerialIsRequire = p.SerialIsRequire,
                ShowInList = p.showInList,
                Description = p.Description
            };
        }

        /// <summary>
        /// فقط ستون\u200cهای لازم جستجو از پایگاه داده خوانده می\u200cشوند.
        /// </summary>
        private static List<ProductSearchRow> ProjectRows(IQueryable<TblProduct> query)
        {
            return query.Select(p => new ProductSearchRow
            {
                ProductID = p.ProductID,
                ProductCod = p.ProductCod,
                ProductName = p.ProductName,
                ProductSerial = p.ProductSerial,
                FactoryID = p.FactoryID,
                ParentID = p.ParentID,
                ProductBarcod = p.ProductBarcod,
                ProductTypeID = p.ProductTypeID,
                UnitID1 = p.UnitID1,
                UnitID2 = p.UnitID2,
                UnitID3 = p.UnitID3,
                Unit2Count = p.Unit2Count,
                Unit3Count = p.Unit3Count,
                SingleUnitPrice = p.SingleUnitPrice,
                CooperationUnitPrice = p.CooperationUnitPrice,
                MajorUnitPrice = p.MajorUnitPrice,
                AgencyUnitPrice = p.AgencyUnitPrice,
                PointOfOrder = p.PointOfOrder,
                ProductDiscountAmount = p.ProductDiscountAmount,
                ProductDiscountAmountPercent = p.ProductDiscountAmountPercent,
                UnitPriceSalesAmount = p.UnitPriceSalesAmount,
                UnitPriceSalesPercent = p.UnitPriceSalesPercent,
                ProductFactoryType = p.ProductFactoryType,
                BarcodModel = p.BarcodModel,
                SerialCharacterCount = p.SerialCharacterCount,
                SerialIsRequire = p.SerialIsRequire,
                ShowInList = p.showInList,
                Description = p.Description
            }).ToList();
        }

        #region فیلدهای جستجو و ستون‌های گویای DataTable

        /// <summary>
        /// Builds a text field whose getter may use lookups to turn ids into names.
        /// </summary>
        private static ProductSearchField TextField(string caption, string columnName, string fieldName,
            Func<ProductSearchRow, ProductSearchLookups, object> get)
        {
            return new ProductSearchField
            {
                Caption = caption,
                ColumnName = columnName,
                FieldName = fieldName,
                Get = get
            };
        }

        /// <summary>
        /// Wraps a decimal? getter that ignores lookups. BindTable casts the boxed result back to
        /// decimal? for number fields.
        /// </summary>
        private static ProductSearchField NumberField(string caption, string columnName, string fieldName,
            Func<ProductSearchRow, decimal?> get)
        {
            return new ProductSearchField
            {
                Caption = caption,
                ColumnName = columnName,
                FieldName = fieldName,
                IsNumber = true,
                Get = (r, l) => get(r)
            };
        }

        /// <summary>
        /// Both null and false give the "no" text.
        /// </summary>
        private static string YesNo(bool? value)
        {
            return value == true ? "بله" : "خیر";
        }

        /// <summary>
        /// Defines every searchable field in order; BindTable creates its table columns in that
        /// order. The code field is stored as long and formatted without decimals. The unit-3 count
        /// is shown per second unit when Unit2Count is positive: Unit2Count 12 and Unit3Count 144
        /// give 12; with Unit2Count 0, Unit3Count is shown as is. Parent names stay blank for a
        /// ParentID of zero or less, or equal to the product's own id.
        /// </summary>
        private static List<ProductSearchField> BuildFields()
        {
            var fields = new List<ProductSearchField>
            {
                TextField("کد فنی", "clmProductSerial", "ProductSerial", (r, l) => r.ProductSerial),
                TextField("نام کالا", "clmProductGropuName", "ProductName", (r, l) => r.ProductName),
                TextField("نام شرکت / برند", "clmFactoryName", "FactoryName",
                    (r, l) => ProductSearchLookups.Name(l.Factories, r.FactoryID)),
                new ProductSearchField
                {
                    Caption = "کد کالا",
                    ColumnName = "clmProductCod",
                    FieldName = "ProductCod",
                    IsNumber = true,
                    IsCode = true,
                    NumberFormat = "{0:0}",
                    Get = (r, l) => (decimal)r.ProductCod
                },
                TextField("شناسه یکتای کالا", "clmStuffId", "StuffId",
                    (r, l) => ProductSearchLookups.Name(l.StuffIds, r.ProductID)),
                TextField("بارکد کالا", "clmBarcode", "ProductBarcod", (r, l) => r.ProductBarcod),
                TextField("نوع کالا", "clmProductType", "ProductTypeName",
                    (r, l) => ProductSearchLookups.Name(l.Types, r.ProductTypeID)),
                TextField("سرگروه", "clmParent", "ParentName",
                    (r, l) => r.ParentID > 0 && r.ParentID != r.ProductID
                        ? ProductSearchLookups.Name(l.ProductNames, r.ParentID)
                        : ""),
                TextField("واحد کالا", "clmUnit1", "Unit1Name",
                    (r, l) => ProductSearchLookups.Name(l.Units, r.UnitID1 ?? 0)),
                TextField("واحد دوم", "clmUnit2", "Unit2Name",
                    (r, l) => ProductSearchLookups.Name(l.Units, r.UnitID2 ?? 0)),
                NumberField("تعداد واحد دوم در واحد کالا", "clmUnitCount2", "Unit2Count",
                    r => r.UnitID2 > 0 && r.Unit2Count > 0 ? r.Unit2Count : (decimal?)null),
                TextField("واحد سوم", "clmUnit3", "Unit3Name",
                    (r, l) => ProductSearchLookups.Name(l.Units, r.UnitID3 ?? 0)),
                NumberField("تعداد واحد سوم در واحد دوم", "clmUnitCount3", "Unit3Count",
                    r => r.UnitID3 > 0 && r.Unit3Count > 0
                        ? (r.Unit2Count > 0 ? r.Unit3Count / r.Unit2Count : r.Unit3Count)
                        : (decimal?)null),
                NumberField("فی فروش", "clmSinglePrice", "SingleUnitPrice", r => r.SingleUnitPrice),
                NumberField("فی فروش همکاری", "clmCooperationPrice", "CooperationUnitPrice",
                    r => r.CooperationUnitPrice),
                NumberField("فی فروش عمده", "clmMajorPrice", "MajorUnitPrice", r => r.MajorUnitPrice),
                NumberField("فی فروش نمایندگی", "clmAgencyPrice", "AgencyUnitPrice", r => r.AgencyUnitPrice),
                NumberField("مبلغ تخفیف در فروش", "clmDiscountAmount", "ProductDiscountAmount",
                    r => r.ProductDiscountAmount),
                NumberField("درصد تخفیف در فروش", "clmDiscountPercent", "ProductDiscountAmountPercent",
                    r => r.ProductDiscountAmountPercent),
                NumberField("مبلغ افزایش قیمت فروش", "clmSalesIncreaseAmount", "UnitPriceSalesAmount",
                    r => r.UnitPriceSalesAmount),
                NumberField("درصد افزایش قیمت فروش", "clmSalesIncreasePercent", "UnitPriceSalesPercent",
                    r => r.UnitPriceSalesPercent),
                NumberField("نقطه سفارش", "clmPointOfOrder", "PointOfOrder", r => r.PointOfOrder),
                TextField("وضعیت", "clmFactoryType", "FactoryTypeName",
                    (r, l) => r.ProductFactoryType == 1 ? "مصرفی" : r.ProductFactoryType == 0 ? "شرکتی" : ""),
                TextField("شروع بارکد", "clmBarcodModel", "BarcodModel", (r, l) => r.BarcodModel),
                NumberField("طول بارکد", "clmSerialCount", "SerialCharacterCount",
                    r => r.SerialCharacterCount),
                TextField("ثبت سریال اجباری", "clmSerialRequired", "SerialRequiredText",
                    (r, l) => YesNo(r.SerialIsRequire)),
                TextField("نمایش در لیست آنلاین", "clmShowOnline", "ShowOnlineText",
                    (r, l) => YesNo(r.ShowInList)),
                TextField("توضیحات", "clmDescription", "Description", (r, l) => r.Description)
            };
            // First throws if either column name is changed in the list above, so these names must
            // stay in step with it.
            fields.First(f => f.ColumnName == "clmStuffId").Needs = NeedStuffId;
            fields.First(f => f.ColumnName == "clmParent").Needs = NeedParent;
            // فیلدهای سفارشی فعال کالا
            try
            {
                // Each active custom field gets a column named from its FieldID, used as both
                // column and field name. The caption falls back to a generic label with that id
                // when it is blank.
                foreach (var cf in clsProductCustomization.ActiveFields())
                {
                    string column = "cf_" + cf.FieldID.ToString();
                    fields.Add(new ProductSearchField
                    {
                        Caption = string.IsNullOrWhiteSpace(cf.Caption) ? ("فیلد " + cf.FieldID.ToString()) : cf.Caption,
                        ColumnName = column,
                        FieldName = column,
                        Custom = cf
                    });
                }
            }
            catch (Exception ex)
            {
                // خطا ثبت می\u200cشود و فیلدهای استاندارد باقی می\u200cمانند.
                clsErrorLog.Write(ex, "فیلدهای سفارشی کالا در جستجوی کالا");
            }
            return fields;
        }

        /// <summary>
        /// Runs once. Fields that already have a designer column (serial, name, factory) keep it;
        /// every other field gets a hidden, read-only column. Each number field also gets a hidden
        /// text column, kept out of the column chooser, which holds the number as text so typed
        /// search words can match it. It then hooks the column-chooser button and the layout events
        /// that keep the hint label on the caption's row.
        /// </summary>
        private void EnsureSearchUi()
        {
            if (bolSearchUiReady) return;
            bolSearchUiReady = true;
            searchFields = BuildFields();
            radGridView1.Columns["clmFactoryName"].HeaderText = "نام شرکت / برند";
            if (IsServiceProgram)
            {
                radGridView1.Columns["clmProductSerial"].IsVisible = radGridView1.Columns["clmFactoryName"].IsVisible = false;
                radGridView1.Columns["clmProductGropuName"].HeaderText = "نام خدمت";
            }

            // Looking a column up by name returns null when no column has that name, which is what
            // decides whether a field needs a new column.
            foreach (var field in searchFields.Where(f => radGridView1.Columns[f.ColumnName] == null))
            {
                Telerik.WinControls.UI.GridViewDataColumn column;
                if (field.IsNumber)
                {
                    var number = new Telerik.WinControls.UI.GridViewDecimalColumn();
                    number.FormatString = field.NumberFormat;
                    // Code fields are typed long so they show and sort as whole numbers; other
                    // numbers are decimal.
                    number.DataType = field.IsCode ? typeof(long) : typeof(decimal);
                    number.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    column = number;
                }
                else
                {
                    column = new Telerik.WinControls.UI.GridViewTextBoxColumn { WrapText = true };
                }
                column.Name = field.ColumnName;
                column.FieldName = field.FieldName;
                column.HeaderText = field.Caption;
                column.HeaderTextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                column.Width = ExtraColumnWidth;
                column.ReadOnly = true;
                column.IsVisible = false;
                radGridView1.Columns.Add(column);
            }

            // برای هر فیلد عددی یک ستون رشته\u200cای پنهان برای جستجو ساخته می\u200cشود.
            foreach (var field in searchFields.Where(x => x.IsNumber))
            {
                var search = new Telerik.WinControls.UI.GridViewTextBoxColumn();
                search.Name = field.SearchColumnName;
                search.FieldName = field.SearchFieldName;
                search.HeaderText = field.Caption;
                search.IsVisible = false;
                search.VisibleInColumnChooser = false;
                radGridView1.Columns.Add(search);
            }

            // Custom fields are left out of this list of column names.
            clsGridColumns.Attach(radGridView1, GridKey, searchFields.Where(f => !f.IsCustom).Select(f => f.ColumnName).ToArray());
            btnFields = clsCustomizeButton.AddToHeader(panelHeaderFooterBody1, "ستون\u200cها", "\uE8A9", 112,
                "نمایش یا مخفی کردن و ترتیب ستون\u200cهای لیست (همه فیلدهای معرفی کالا و فیلدهای سفارشی)؛ متن جستجو در همه ستون\u200cهای نمایان گشته می\u200cشود",
                ChooseFields);
            // برچسب «جستجو در» تک\u200cخطی می\u200cشود.
            label2.AutoSize = false;
            label2.AutoEllipsis = true;
            txtSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            label1.SizeChanged += (s, e) => PlaceSearchHint();
            label1.LocationChanged += (s, e) => PlaceSearchHint();
            label2.SizeChanged += (s, e) => PlaceSearchHint();
            label2.LocationChanged += (s, e) => PlaceSearchHint();
            txtSearch.SizeChanged += (s, e) => PlaceSearchHint();
            radGridView1.MasterTemplate.ShowFilteringRow = false;
            UpdateSearchHint();
        }

        /// <summary>
        /// A field counts as shown only when its grid column exists and is visible.
        /// </summary>
        private bool IsShown(ProductSearchField f)
        {
            var c = radGridView1.Columns[f.ColumnName];
            return c != null && c.IsVisible;
        }

        /// <summary>
        /// Example: five shown fields give 5 - 3 = 2 extra columns, which adds 240 px to the form
        /// width.
        /// </summary>
        private int ExtraFieldColumns
        {
            get
            {
                return searchFields == null ? 0 : Math.Max(0, searchFields.Count(IsShown) - BaseFieldColumnCount);
            }
        }

        /// <summary>
        /// Builds a new DataTable: ProductID first, then one column per field (numbers get a typed
        /// column plus a text search column), then the five value columns. Lookups are fetched only
        /// for shown fields, so a hidden parent, stuff-id or custom column is left blank;
        /// ChooseFields rebuilds the table after a column change for this reason. BeginLoadData and
        /// EndLoadData bracket the bulk insert. Finally the maps are replaced, cached values are
        /// filled in, the table is bound and the search is reapplied.
        /// </summary>
        private void BindTable()
        {
            ProductSearchLookups lookups = LoadLookups();
            var t = new DataTable();
            t.Columns.Add("ProductID", typeof(long));
            foreach (var f in searchFields)
            {
                if (f.IsNumber) { t.Columns.Add(f.FieldName, f.IsCode ? typeof(long) : typeof(decimal)); t.Columns.Add(f.SearchFieldName, typeof(string)); }
                else t.Columns.Add(f.FieldName, typeof(string));
            }
            foreach (string c in ValueColumns) t.Columns.Add(c, typeof(decimal));
            var map = new Dictionary<long, DataRow>();
            t.BeginLoadData();
            foreach (var r in rows)
            {
                var dr = t.NewRow();
                dr["ProductID"] = r.ProductID;
                Dictionary<int, string> customValues = null;
                // Custom values are looked up per product, then per FieldID. A missing product or
                // field gives an empty string.
                if (lookups.CustomValues != null) lookups.CustomValues.TryGetValue(r.ProductID, out customValues);
                foreach (var f in searchFields)
                {
                    if (f.IsCustom)
                    {
                        string raw;
                        dr[f.FieldName] = customValues != null && customValues.TryGetValue(f.Custom.FieldID, out raw)
                            ? clsProductCustomization.Display(f.Custom, raw) : "";
                    }
                    else if (f.IsNumber)
                    {
                        decimal? n = (decimal?)f.Get(r, lookups);
                        if (n.HasValue)
                        {
                            dr[f.FieldName] = f.IsCode ? (object)(long)n.Value : n.Value;
                            // Search text uses the invariant culture with at most two decimals and
                            // no grouping: 1234.5 becomes "1234.5", and a code of 42 becomes "42".
                            // A null number leaves the typed cell as DBNull and the search text
                            // empty.
                            dr[f.SearchFieldName] = f.IsCode ? ((long)n.Value).ToString() : n.Value.ToString("0.##", CultureInfo.InvariantCulture);
                        }
                        else dr[f.SearchFieldName] = "";
                    }
                    else dr[f.FieldName] = Convert.ToString(f.Get(r, lookups)) ?? "";
                }
                t.Rows.Add(dr);
                map[r.ProductID] = dr;
            }
            t.EndLoadData();
            table = t;
            tableRows = map;
            // The source rows are kept in the same order as the table, so CurrentProductRow can go
            // from a grid row back to its ProductSearchRow.
            rowById = rows.GroupBy(r => r.ProductID).ToDictionary(g => g.Key, g => g.First());
            FillValues();
            radGridView1.DataSource = table;
            ApplySearch();
        }

        /// <summary>
        /// Factory, unit and type names are always loaded. If one of these reads fails, the error
        /// is logged and the names read before it remain. Parent names, stuff ids and custom values
        /// are loaded only when a field needing them is shown. The stuff-id call has no try block
        /// of its own, so an exception from it reaches BindTable's caller.
        /// </summary>
        private ProductSearchLookups LoadLookups()
        {
            var lookups = new ProductSearchLookups();
            try
            {
                var db = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                foreach (var factory in db.TblFactories.Select(x => new { x.FactoryID, x.FactoryName }))
                    lookups.Factories[factory.FactoryID] = factory.FactoryName ?? "";
                foreach (var unit in db.TblUnits.Select(x => new { x.UnitID, x.UnitName }))
                    lookups.Units[unit.UnitID] = unit.UnitName ?? "";
                foreach (var type in db.TblProductTypes.Select(x => new { x.ProductTypeID, x.ProductTypeName }))
                    lookups.Types[type.ProductTypeID] = type.ProductTypeName ?? "";
            }
            catch (Exception ex)
            {
                // خطا ثبت می\u200cشود و نام\u200cها خالی می\u200cمانند.
                clsErrorLog.Write(ex, "نام شرکت/واحد/نوع در جستجوی کالا");
            }
            if (searchFields.Any(f => f.Needs == NeedParent && IsShown(f)))
            {
                try
                {
                    // Grouping keeps the first name when a ProductID appears more than once.
                    lookups.ProductNames = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                        .Select(x => new { x.ProductID, x.ProductName })
                        .ToList()
                        .GroupBy(x => x.ProductID)
                        .ToDictionary(g => g.Key, g => g.First().ProductName ?? "");
                }
                catch (Exception ex)
                {
                    // خطا ثبت می\u200cشود و نام سرگروه\u200cها خالی می\u200cماند.
                    clsErrorLog.Write(ex, "نام سرگروه در جستجوی کالا");
                }
            }
            if (searchFields.Any(f => f.Needs == NeedStuffId && IsShown(f)))
                lookups.StuffIds = clsProductStuffId.All();
            if (searchFields.Any(f => f.IsCustom && IsShown(f)))
            {
                try { lookups.CustomValues = clsProductCustomization.AllValues(); }
                catch (Exception ex)
                {
                    // خطا ثبت می\u200cشود و فیلدهای سفارشی خالی می\u200cمانند.
                    clsErrorLog.Write(ex, "مقدار فیلدهای سفارشی کالا در جستجوی کالا");
                }
            }
            return lookups;
        }

        /// <summary>
        /// Does nothing until EnsureSearchUi has run, because searchFields is null before that.
        /// Each shown field contributes its search column; if none are shown, the product-name
        /// column is used. The filtering row is hidden again after every Apply call.
        /// </summary>
        private void ApplySearch()
        {
            if (!bolSearchUiReady) return;
            var columns = searchFields.Where(IsShown).Select(f => f.SearchColumnName).ToList();
            if (columns.Count == 0) columns.Add("clmProductGropuName");
            clsSearchWords.Apply(radGridView1, txtSearch.Text, columns.ToArray());
            radGridView1.MasterTemplate.ShowFilteringRow = false;
        }

        /// <summary>برچسب «جستجو در» را در همان سطر برچسب «متن مورد جستجو» و کنار آن می\u200cنشاند.</summary>
        private bool bolPlacingHint;

        /// <summary>
        /// Places label2 on label1's row, from txtSearch's left edge to 10 px short of label1's
        /// rendered text, with a width of at least 60. Example: txtSearch.Left 3, label1.Right 620
        /// and a text width of 100 give right = 510 and a width of 507.
        /// </summary>
        private void PlaceSearchHint()
        {
            if (bolPlacingHint || label1.Parent == null || label2.Parent != label1.Parent) return;
            bolPlacingHint = true;
            try
            {
                int textWidth = System.Windows.Forms.TextRenderer.MeasureText(label1.Text, label1.Font).Width;
                int left = txtSearch.Left;
                int right = label1.Right - textWidth - 10;
                label2.SetBounds(left, label1.Top, Math.Max(60, right - left), label1.Height);
            }
            finally
            {
                bolPlacingHint = false;
            }
        }

        /// <summary>
        /// Lists the captions of the shown fields. The tooltip repeats the full text because label2
        /// is cut short with an ellipsis.
        /// </summary>
        private void UpdateSearchHint()
        {
            var visible = searchFields.Where(IsShown).ToList();
            label2.Text = visible.Count == 0 ? "جستجو در: نام کالا" : "جستجو در: " + string.Join("، ", visible.Select(f => f.Caption));
            toolTip.SetToolTip(label2, label2.Text);
        }

        /// <summary>
        /// Cancelling the column dialog changes nothing. Otherwise the hint and the width follow
        /// the new columns, and the table is rebuilt so newly shown columns get their lookups.
        /// </summary>
        private void ChooseFields()
        {
            if (!clsGridColumns.ShowDialog(this, radGridView1)) return;
            UpdateSearchHint();
            UpdateFormWidth();
            BindTable();
            txtSearch.Focus();
        }

        /// <summary>
        /// فرم را به اندازه ستون\u200cهای نمایش داده شده عریض می\u200cسازد تا پهنای برابر همه ستون\u200cها
        /// حفظ شود (همان نمای اولیه). پهنا به کل نمایشگر محدود است.
        /// </summary>
        private void UpdateFormWidth()
        {
            int oldWidth = ClientSize.Width;
            int visiblePrices = bolOptionsEnabled
                ? optionChecks.Count(o => o.Key != SearchProductColumn.StockDetail && o.Value.Checked)
                : 0;
            bool repositoryVisible = bolOptionsEnabled && pnlRepository != null && pnlRepository.Visible;
            int newWidth = BaseClientWidth + ExtraFieldColumns * ExtraColumnWidth
                + visiblePrices * PriceColumnWidth
                + (repositoryVisible ? RepositoryPanelWidth : 0);
            newWidth = Math.Min(newWidth, System.Windows.Forms.Screen.FromControl(this).WorkingArea.Width - 40);
            if (newWidth == oldWidth) return;
            ClientSize = new System.Drawing.Size(newWidth, ClientSize.Height);
            if (this.Visible)
            {
                var workingArea = System.Windows.Forms.Screen.FromControl(this).WorkingArea;
                this.Left = Math.Max(workingArea.Left,
                    Math.Min(workingArea.Right - this.Width, this.Left - (newWidth - oldWidth) / 2));
            }
        }

        #endregion
    }
}
