/*
 * Windows form for managing product groups, stored as TblProducts rows with FactoryID 0 and
 * ParentID 0. The grid lists the groups, and double-click or Enter loads one row into edit mode.
 * Save either inserts a new row or updates the loaded one, and Delete removes it unless other rows
 * name it as their parent. The form's state is the TblProductBeforeEdit field plus Tag ("save" or
 * "edit"). The Cancel handler resets both and reloads the grid, and it runs on load and after
 * every successful save or delete. Typing in either textbox filters the grid.
 */
using ObvaVo.Windows.Forms;
using System;
using System.Linq;
using System.Windows.Forms;

namespace BellaVan
{
    public class frmProductGroup : frmJaltelin
    {
        /// <summary>
        /// Row currently loaded for editing, or null in new mode. The duplicate-name check excludes
        /// its ProductID, and the edit path writes back into this entity.
        /// </summary>
        private TblProduct TblProductBeforeEdit;

        private System.ComponentModel.IContainer components = null;

        private PanelHeaderFooterBody panelHeaderFooterBody1;

        private ObvaVo.Windows.Forms.Label lblTitr;

        private PanelHeaderFooterBody panelHeaderFooterBody2;

        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;

        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;

        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;

        private System.Windows.Forms.Panel pnlbtnDeleteJaltelin;

        public ObvaVo.Windows.Forms.Button btnDeleteJaltelin;

        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;

        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;

        private System.Windows.Forms.Panel pnlbtnExitJaltelin;

        public ObvaVo.Windows.Forms.Button btnExitJaltelin;

        private PanelHeaderFooterBody panelHeaderFooterBody3;

        private System.Windows.Forms.Panel panel1;

        private Telerik.WinControls.UI.RadGridView radGridView1;

        private ObvaVo.Windows.Forms.TextBox txtProductGroupSerial;

        private ObvaVo.Windows.Forms.Label label2;

        private ObvaVo.Windows.Forms.TextBox txtProductGroupName;

        private ObvaVo.Windows.Forms.Label label1;

        private ImagePickerBox image_UserControl1;

        public frmProductGroup()
        {
            this.InitializeComponent();
            this.UseActionBox = true;
        }

        /// <summary>
        /// Puts the form into new mode: clears the loaded row, image and inputs, disables Delete,
        /// restores the title and reloads the grid.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            this.TblProductBeforeEdit = null;
            this.image_UserControl1.ImagePath = null;
            this.image_UserControl1.MainImage = null;
            this.btnDeleteJaltelin.Enabled = false;
            this.lblTitr.Text = "مدیریت گروه کالا";
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            // Only top-level groups are listed (FactoryID 0, ParentID 0) and only rows with
            // ProductID above zero, sorted by name.
            this.radGridView1.DataSource = (from od in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                            where od.FactoryID == 0 && od.ParentID == 0L && od.ProductID > 0L
                                            orderby od.ProductName
                                            select od).ToList();
            // The name box is cleared first, then the serial box. Each assignment raises
            // TextChanged, and once both are empty the grid filter is switched off.
            this.txtProductGroupSerial.Text = (this.txtProductGroupName.Text = "");
            // "save" makes the next Save insert a new row instead of updating.
            this.Tag = "save";
            this.txtProductGroupSerial.Focus();
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // Exact name match across every TblProducts row, not only groups, skipping the row
            // being edited. In new mode the excluded id is 0. Example: editing ProductID 7 named
            // "Tools" and keeping the name matches only row 7, which is excluded, so the save
            // proceeds.
            if ((from pn in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                 where pn.ProductName == this.txtProductGroupName.Text && pn.ProductID != ((this.TblProductBeforeEdit != null) ? this.TblProductBeforeEdit.ProductID : 0L)
                 select pn).FirstOrDefault<TblProduct>() != null)
            {
                // A duplicate stops here: nothing is written and the form stays as it is.
                AppMessageBox.Show("این نام قبلا تعریف شده و امکان تعریف مجدد آن وجود نداد.", "نام تکراری", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if (Core.Db.Save(delegate
            {
                // The loaded entity is passed through Core.Db.Refetch before any write.
                this.TblProductBeforeEdit = Core.Db.Refetch<TblProduct>(this.TblProductBeforeEdit);
                // Built in both modes. Insert uses it whole, while edit copies only its name,
                // serial, FactoryID and ParentID. Image1 is a relative path built from the file
                // name and Image2 keeps the full local path. A null ImagePath makes GetFileName
                // return null, leaving Image1 as just the folder prefix.
                TblProduct tblProduct = new TblProduct
                {
                    Image1 = "~/Images/productImage/" + System.IO.Path.GetFileName(this.image_UserControl1.ImagePath),
                    Image2 = this.image_UserControl1.ImagePath,
                    FactoryID = 0,
                    ParentID = 0L,
                    ProductName = this.txtProductGroupName.Text,
                    ProductSerial = this.txtProductGroupSerial.Text,
                    showInList = true,
                    GroupID = clsPublic.MaxProductGroupID(),
                    Recycle = 1,
                    IsGroup = true,
                    ProductTypeID = 1
                };
                // Tag decides between inserting and updating.
                if (this.Tag.ToString() == "save")
                {
                    // When the table holds no rows at all, a hidden placeholder row (showInList
                    // false, GroupID 0) is queued ahead of the new group. It takes the first
                    // product type and unit, so TblProductTypes and TblUnits need at least one row
                    // each.
                    if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Count<TblProduct>() == 0)
                    {
                        TblProduct table = new TblProduct
                        {
                            ProductRefrenceID = 0L,
                            FactoryID = 0,
                            ParentID = 0L,
                            ProductName = "سریال فاقد مدل و نام کالا",
                            ProductSerial = "سریال فاقد مدل و نام کالا",
                            showInList = false,
                            GroupID = 0,
                            Recycle = 1,
                            IsGroup = true,
                            ProductTypeID = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProductTypes.FirstOrDefault<TblProductType>().ProductTypeID,
                            UnitID1 = new int?(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUnits.FirstOrDefault<TblUnit>().UnitID),
                            UnitID2 = new int?(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUnits.FirstOrDefault<TblUnit>().UnitID),
                            UnitID3 = new int?(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUnits.FirstOrDefault<TblUnit>().UnitID),
                            UnitPriceSalesAmount = 0m,
                            UnitPriceSalesPercent = 0m,
                            SerialIsRequire = false
                        };
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.InsertOnSubmit(table);
                    }
                    // Both queued inserts, if present, go to the database in the single submit
                    // that follows.
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.InsertOnSubmit(tblProduct);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
                else if (this.TblProductBeforeEdit != null)
                {
                    // Edit mode changes the tracked entity in place. ProductTypeID, GroupID and
                    // the other fields set on insert are left untouched.
                    this.TblProductBeforeEdit.Image2 = this.image_UserControl1.ImagePath;
                    this.TblProductBeforeEdit.Image1 = "~/Images/productImage/" + System.IO.Path.GetFileName(this.image_UserControl1.ImagePath);
                    this.TblProductBeforeEdit.ProductName = tblProduct.ProductName;
                    this.TblProductBeforeEdit.ProductSerial = tblProduct.ProductSerial;
                    this.TblProductBeforeEdit.FactoryID = tblProduct.FactoryID;
                    this.TblProductBeforeEdit.ParentID = tblProduct.ParentID;
                    this.TblProductBeforeEdit.IsGroup = true;
                }
                // Persists the in-place edits made in edit mode.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }))
            {
                // A true result from Core.Db.Save resets the form through the Cancel handler,
                // which reloads the grid.
                this.btnCancelJaltelin_Click(sender, null);
                return;
            }
            else
            {
                // On a false result the entity is run through Refetch again, and the mode and
                // inputs are kept so the user can retry.
                this.TblProductBeforeEdit = Core.Db.Refetch<TblProduct>(this.TblProductBeforeEdit);
            }
        }

        /// <summary>
        /// Loads the selected grid row into edit mode. Also called from PreviewKeyDown with a null
        /// e, which this handler never reads.
        /// </summary>
        private void radGridView1_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            // Without rows there is no CurrentRow to read the id from.
            if (this.radGridView1.Rows.Count<Telerik.WinControls.UI.GridViewRowInfo>() == 0)
            {
                return;
            }
            // The row is re-queried by the hidden clmProductid column value instead of taking the
            // grid's bound object.
            this.TblProductBeforeEdit = (from fid in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                         where fid.ProductID == long.Parse(this.radGridView1.CurrentRow.Cells["clmProductid"].Value.ToString())
                                         select fid).FirstOrDefault<TblProduct>();
            this.txtProductGroupName.Text = this.TblProductBeforeEdit.ProductName;
            this.txtProductGroupSerial.Text = this.TblProductBeforeEdit.ProductSerial;
            // ImagePath receives the relative Image1, while the preview picture is loaded from the
            // full Image2 path.
            this.image_UserControl1.ImagePath = this.TblProductBeforeEdit.Image1;
            // Three cases: no Image2 clears the preview, an existing file is loaded, and a missing
            // file shows the Delete_Photo resource.
            if (this.TblProductBeforeEdit.Image2 != null)
            {
                if (System.IO.File.Exists(this.TblProductBeforeEdit.Image2))
                {
                    this.image_UserControl1.MainImage = System.Drawing.Image.FromFile(this.TblProductBeforeEdit.Image2);
                }
                else
                {
                    this.image_UserControl1.MainImage = Properties.Resources.Delete_Photo;
                }
            }
            else
            {
                this.image_UserControl1.MainImage = null;
            }
            // Switches Save to the update path and enables Delete, which is only possible once a
            // row is loaded.
            this.Tag = "edit";
            this.btnDeleteJaltelin.Enabled = true;
            this.lblTitr.Text = "اصلاح مشخصات " + this.TblProductBeforeEdit.ProductName;
            this.lblTitr.ForeColor = System.Drawing.Color.Red;
        }

        private void frmProductGroup_Load(object sender, EventArgs e)
        {
            this.StartPosition = FormStartPosition.CenterScreen;
            // Fills the grid and enters new mode through the same reset used after saving.
            this.btnCancelJaltelin_Click(sender, null);
        }

        private void radGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.radGridView1_CellDoubleClick(sender, null);
            }
        }

        /// <summary>
        /// Shared TextChanged handler for both textboxes. Filters are rebuilt from scratch each
        /// time and combined with OR. Example: name "ab" and serial "12" show rows whose name
        /// contains "ab" plus rows whose serial contains "12".
        /// </summary>
        private void txtProductGroupName_TextChanged(object sender, EventArgs e)
        {
            this.radGridView1.FilterDescriptors.Clear();
            if (string.IsNullOrEmpty(this.txtProductGroupName.Text) && string.IsNullOrEmpty(this.txtProductGroupSerial.Text))
            {
                this.radGridView1.EnableFiltering = false;
                return;
            }
            this.radGridView1.FilterDescriptors.LogicalOperator = Telerik.WinControls.Data.FilterLogicalOperator.Or;
            if (!string.IsNullOrEmpty(this.txtProductGroupName.Text))
            {
                this.radGridView1.FilterDescriptors.Add("clmProductGropuName", Telerik.WinControls.Data.FilterOperator.Contains, this.txtProductGroupName.Text);
            }
            if (!string.IsNullOrEmpty(this.txtProductGroupSerial.Text))
            {
                this.radGridView1.FilterDescriptors.Add("clmProductGropuSerial", Telerik.WinControls.Data.FilterOperator.Contains, this.txtProductGroupSerial.Text);
            }
            this.radGridView1.EnableFiltering = true;
        }

        private void frmProductGroup_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 acts as Save only while the Save button is enabled.
            if (e.KeyCode == Keys.F2 && this.btnSaveJaltelin.Enabled)
            {
                this.btnSaveJaltelin_Click(sender, null);
            }
        }

        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            // Deletion is refused when any TblProducts row has this group's ProductID as its
            // ParentID.
            if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(ppid => ppid.ParentID == this.TblProductBeforeEdit.ProductID).Count<TblProduct>() > 0)
            {
                AppMessageBox.Show("زیر مجموعه این گروه کالایی ، کالا تعریف شده و امکان حذف آن وجود ندارد", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // Button2 makes No the default answer.
            if (AppMessageBox.Show("آیا گروه " + this.txtProductGroupName.Text + " از سیستم حذف شود؟ ", "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                return;
            }
            // Same Save/Refetch pattern as saving: reset on success, re-read the entity on
            // failure.
            if (Core.Db.Save(delegate
            {
                this.TblProductBeforeEdit = Core.Db.Refetch<TblProduct>(this.TblProductBeforeEdit);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.DeleteOnSubmit(this.TblProductBeforeEdit);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }))
            {
                this.btnCancelJaltelin_Click(sender, null);
                return;
            }
            this.TblProductBeforeEdit = Core.Db.Refetch<TblProduct>(this.TblProductBeforeEdit);
        }

        /// <summary>
        /// Rejects a serial of exactly "---" by cancelling validation and returning focus to the
        /// box. Cancel and Exit have CausesValidation false, so they still work while the serial is
        /// rejected.
        /// </summary>
        private void txtProductGroupSerial_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Nothing is checked while the serial box itself is the active control.
            if (base.ActiveControl.Equals(sender))
            {
                return;
            }
            if (!string.IsNullOrEmpty(this.txtProductGroupSerial.Text) && this.txtProductGroupSerial.Text == "---")
            {
                AppMessageBox.Show("کد فنی وارد شده مورد قبول نیست.", "اشکال در کد فنی", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.Cancel = true;
                this.txtProductGroupSerial.Focus();
            }
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns the header, footer and body panels and
            // the buttons created with it.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a title header, a body holding the image picker, both textboxes and a
        /// bottom-docked grid, and a footer. In the footer, a six-column table centres the four
        /// buttons between two 50% spacer columns. The grid has name and serial columns plus the
        /// hidden clmProductid column that the double-click handler reads. It also wires every
        /// event handler above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmProductGroup));
            this.panelHeaderFooterBody3 = new PanelHeaderFooterBody(this.components);
            this.image_UserControl1 = new BellaVan.ImagePickerBox();
            this.txtProductGroupSerial = new ObvaVo.Windows.Forms.TextBox();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.txtProductGroupName = new ObvaVo.Windows.Forms.TextBox();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody2 = new PanelHeaderFooterBody(this.components);
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnDeleteJaltelin = new System.Windows.Forms.Panel();
            this.btnDeleteJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1 = new PanelHeaderFooterBody(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody3.SuspendLayout();
            this.panel1.SuspendLayout();
            this.radGridView1.BeginInit();
            this.radGridView1.MasterTemplate.BeginInit();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            base.SuspendLayout();
            this.panelHeaderFooterBody3.BackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.BodyBackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.Controls.Add(this.image_UserControl1);
            this.panelHeaderFooterBody3.Controls.Add(this.txtProductGroupSerial);
            this.panelHeaderFooterBody3.Controls.Add(this.label2);
            this.panelHeaderFooterBody3.Controls.Add(this.panel1);
            this.panelHeaderFooterBody3.Controls.Add(this.txtProductGroupName);
            this.panelHeaderFooterBody3.Controls.Add(this.label1);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 49);
            this.panelHeaderFooterBody3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(530, 462);
            this.panelHeaderFooterBody3.TabIndex = 0;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Body;
            this.image_UserControl1.Image_Caption_BackColor = System.Drawing.Color.PaleVioletRed;
            this.image_UserControl1.Location = new System.Drawing.Point(3, 7);
            this.image_UserControl1.Name = "image_UserControl1";
            this.image_UserControl1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.image_UserControl1.Size = new System.Drawing.Size(162, 171);
            this.image_UserControl1.TabIndex = 10;
            this.image_UserControl1.TabStop = false;
            this.txtProductGroupSerial.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtProductGroupSerial.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtProductGroupSerial.DisableCopyAndPaste = false;
            this.txtProductGroupSerial.DisablePasteString = false;
            this.txtProductGroupSerial.ForeColor = System.Drawing.Color.Black;
            this.txtProductGroupSerial.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtProductGroupSerial.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.AllChar;
            this.txtProductGroupSerial.Is_Require = false;
            this.txtProductGroupSerial.Location = new System.Drawing.Point(354, 55);
            this.txtProductGroupSerial.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtProductGroupSerial.Name = "txtProductGroupSerial";
            this.txtProductGroupSerial.NullableText = "";
            this.txtProductGroupSerial.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtProductGroupSerial.Size = new System.Drawing.Size(169, 27);
            this.txtProductGroupSerial.TabIndex = 0;
            this.txtProductGroupSerial.TextChanged += new EventHandler(this.txtProductGroupName_TextChanged);
            this.txtProductGroupSerial.Validating += new System.ComponentModel.CancelEventHandler(this.txtProductGroupSerial_Validating);
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9f);
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(446, 28);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(77, 19);
            this.label2.TabIndex = 0;
            this.label2.Text = "کد فنی گروه :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.UseCompatibleTextRendering = true;
            this.panel1.Controls.Add(this.radGridView1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(0, 185);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(530, 277);
            this.panel1.TabIndex = 9;
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 9.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.radGridView1.Location = new System.Drawing.Point(0, 0);
            this.radGridView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowDeleteRow = false;
            this.radGridView1.MasterTemplate.AllowDragToGroup = false;
            this.radGridView1.MasterTemplate.AllowEditRow = false;
            this.radGridView1.MasterTemplate.AutoGenerateColumns = false;
            this.radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            gridViewTextBoxColumn.FieldName = "ProductName";
            gridViewTextBoxColumn.HeaderText = "نام گروه کالا";
            gridViewTextBoxColumn.Name = "clmProductGropuName";
            gridViewTextBoxColumn.Width = 318;
            gridViewTextBoxColumn.WrapText = true;
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            gridViewTextBoxColumn2.FieldName = "ProductSerial";
            gridViewTextBoxColumn2.HeaderText = "کد فنی گروه";
            gridViewTextBoxColumn2.Name = "clmProductGropuSerial";
            gridViewTextBoxColumn2.Width = 193;
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            gridViewTextBoxColumn3.FieldName = "ProductID";
            gridViewTextBoxColumn3.HeaderText = "ProductGroupID";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmProductid";
            gridViewTextBoxColumn3.VisibleInColumnChooser = false;
            this.radGridView1.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[]
            {
                gridViewTextBoxColumn,
                gridViewTextBoxColumn2,
                gridViewTextBoxColumn3
            });
            this.radGridView1.MasterTemplate.EnableGrouping = false;
            this.radGridView1.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[]
            {
                new Telerik.WinControls.Data.SortDescriptor { PropertyName = "clmFactoryName" }
            });
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.Size = new System.Drawing.Size(530, 277);
            this.radGridView1.TabIndex = 0;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.radGridView1_CellDoubleClick);
            this.radGridView1.PreviewKeyDown += new PreviewKeyDownEventHandler(this.radGridView1_PreviewKeyDown);
            this.txtProductGroupName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtProductGroupName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtProductGroupName.DisableCopyAndPaste = false;
            this.txtProductGroupName.DisablePasteString = false;
            this.txtProductGroupName.ForeColor = System.Drawing.Color.Black;
            this.txtProductGroupName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtProductGroupName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.AllChar;
            this.txtProductGroupName.Is_Require = false;
            this.txtProductGroupName.Location = new System.Drawing.Point(181, 122);
            this.txtProductGroupName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtProductGroupName.Name = "txtProductGroupName";
            this.txtProductGroupName.NullableText = "";
            this.txtProductGroupName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtProductGroupName.Size = new System.Drawing.Size(342, 27);
            this.txtProductGroupName.TabIndex = 1;
            this.txtProductGroupName.TextChanged += new EventHandler(this.txtProductGroupName_TextChanged);
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9f);
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(449, 95);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(74, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "نام گروه کالا :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.UseCompatibleTextRendering = true;
            this.panelHeaderFooterBody2.BackColor = System.Drawing.Color.FromArgb(254, 248, 224);
            this.panelHeaderFooterBody2.Controls.Add(this.tblLayoutJaltelin);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.FooterBackColor = System.Drawing.Color.FromArgb(254, 248, 224);
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 511);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(530, 70);
            this.panelHeaderFooterBody2.TabIndex = 2;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer;
            this.tblLayoutJaltelin.ColumnCount = 6;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171f));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114f));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114f));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114f));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50f));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnDeleteJaltelin, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 3, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 4, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 0);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(530, 70);
            this.tblLayoutJaltelin.TabIndex = 0;
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(354, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 62);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSaveJaltelin.FlatAppearance.BorderSize = 0;
            this.btnSaveJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveJaltelin.Font = new System.Drawing.Font("Tahoma", 10f);
            this.btnSaveJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveJaltelin.Image = Properties.Resources.checks;
            this.btnSaveJaltelin.Image_On_Focuse = null;
            this.btnSaveJaltelin.Image_On_Lost_Focuse = null;
            this.btnSaveJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(165, 62);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "ذخیره  (F2)\r\n";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new EventHandler(this.btnSaveJaltelin_Click);
            this.pnlbtnDeleteJaltelin.Controls.Add(this.btnDeleteJaltelin);
            this.pnlbtnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(240, 4);
            this.pnlbtnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(108, 62);
            this.pnlbtnDeleteJaltelin.TabIndex = 0;
            this.btnDeleteJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDeleteJaltelin.Enabled = false;
            this.btnDeleteJaltelin.FlatAppearance.BorderSize = 0;
            this.btnDeleteJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteJaltelin.Font = new System.Drawing.Font("Tahoma", 10f);
            this.btnDeleteJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Image = Properties.Resources.delete2;
            this.btnDeleteJaltelin.Image_On_Focuse = null;
            this.btnDeleteJaltelin.Image_On_Lost_Focuse = null;
            this.btnDeleteJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDeleteJaltelin.Name = "btnDeleteJaltelin";
            this.btnDeleteJaltelin.Size = new System.Drawing.Size(108, 62);
            this.btnDeleteJaltelin.TabIndex = 0;
            this.btnDeleteJaltelin.Text = "حذف";
            this.btnDeleteJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteJaltelin.UseCompatibleTextRendering = true;
            this.btnDeleteJaltelin.UseVisualStyleBackColor = true;
            this.btnDeleteJaltelin.Click += new EventHandler(this.btnDeleteJaltelin_Click);
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnCancelJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(126, 4);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(108, 62);
            this.pnlbtnCancelJaltelin.TabIndex = 0;
            this.btnCancelJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.CausesValidation = false;
            this.btnCancelJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnCancelJaltelin.FlatAppearance.BorderSize = 0;
            this.btnCancelJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancelJaltelin.Font = new System.Drawing.Font("Tahoma", 10f);
            this.btnCancelJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Image = Properties.Resources.redo1;
            this.btnCancelJaltelin.Image_On_Focuse = null;
            this.btnCancelJaltelin.Image_On_Lost_Focuse = null;
            this.btnCancelJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(108, 62);
            this.btnCancelJaltelin.TabIndex = 0;
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Click += new EventHandler(this.btnCancelJaltelin_Click);
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(12, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(108, 62);
            this.pnlbtnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.CausesValidation = false;
            this.btnExitJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnExitJaltelin.FlatAppearance.BorderSize = 0;
            this.btnExitJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExitJaltelin.Font = new System.Drawing.Font("Tahoma", 10f);
            this.btnExitJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExitJaltelin.Image = (System.Drawing.Image)resources.GetObject("btnExitJaltelin.Image");
            this.btnExitJaltelin.Image_On_Focuse = null;
            this.btnExitJaltelin.Image_On_Lost_Focuse = null;
            this.btnExitJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.Size = new System.Drawing.Size(108, 62);
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Click += new EventHandler(this.btnExitJaltelin_Click);
            this.panelHeaderFooterBody1.BackColor = System.Drawing.Color.FromArgb(255, 224, 192);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(255, 224, 192);
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(530, 49);
            this.panelHeaderFooterBody1.TabIndex = 1;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTitr.Font = new System.Drawing.Font("Tahoma", 18f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 178);
            this.lblTitr.ForeColor = System.Drawing.Color.Black;
            this.lblTitr.Location = new System.Drawing.Point(0, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(530, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "مدیریت گروه کالا";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 20f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(530, 581);
            base.CloseFormWithEsc = true;
            base.Controls.Add(this.panelHeaderFooterBody3);
            base.Controls.Add(this.panelHeaderFooterBody2);
            base.Controls.Add(this.panelHeaderFooterBody1);
            base.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            base.MaximizeBox = false;
            base.Name = "frmProductGroup";
            this.Text = "مدیریت گروه کالا";
            base.Load += new EventHandler(this.frmProductGroup_Load);
            base.KeyDown += new KeyEventHandler(this.frmProductGroup_KeyDown);
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panelHeaderFooterBody3.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.radGridView1.MasterTemplate.EndInit();
            this.radGridView1.EndInit();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
