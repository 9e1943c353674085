/*
 * Maintains warehouse records: a grid on the left lists every record, and a card on the right
 * edits one record. The form's Tag holds the mode. "save" inserts a new row, and "edit" updates
 * the record held in TblRepositoryBeforeEdit, which is loaded by a grid double-click or by
 * accepting a duplicate code during validation. Save and delete run inside Db.Save against the
 * shared data context in clsPublic. On success both call the cancel handler, which reloads the
 * grid sorted by name, clears the fields, returns to insert mode and proposes the next code.
 * Typing a name filters the grid, and the count label compares the rows shown with the rows
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Core;

namespace BellaVan
{
    /// <summary>
    /// UseActionBox, ModernFields and CloseFormWithEsc, set below, come from the frmJaltelin base.
    /// </summary>
    public class frmRepository : frmJaltelin
    {
        /// <summary>
        /// Holds the record being edited, or null in insert mode; save and delete re-fetch it
        /// through Db.Refetch before touching it.
        /// </summary>
        TblRepository TblRepositoryBeforeEdit;
        /// <summary>
        /// Set to the edited record's ID on double-click and reset to 0 by the cancel handler.
        /// </summary>
        int lngRepositoryID;

        private System.ComponentModel.IContainer components;
        private Panel pnlBody;
        private SettingsCard cardEntry;
        private ObvaVo.Windows.Forms.Label lblCode;
        private ObvaVo.Windows.Forms.TextBox txtRepositoryCod;
        private ObvaVo.Windows.Forms.Label lblName;
        private ObvaVo.Windows.Forms.TextBox txtRepositoryName;
        private ObvaVo.Windows.Forms.Label lblMob;
        private ObvaVo.Windows.Forms.TextBox txtMob;
        private ObvaVo.Windows.Forms.Label lblTel;
        private ObvaVo.Windows.Forms.TextBox txtTel;
        private ObvaVo.Windows.Forms.Label lblAddress;
        private ObvaVo.Windows.Forms.TextBox txtAddress;
        private ObvaVo.Windows.Forms.TextBox txtDescription;
        private SettingsCard cardList;
        private System.Windows.Forms.Label lblRepositoryCount;
        private Telerik.WinControls.UI.RadGridView radGridView1;
        private Panel pnlFooter;
        public TableLayoutPanel tblLayoutJaltelin;
        private Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnDeleteJaltelin;
        private Panel pnlbtnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private Panel pnlFooterLine;
        private Panel pnlHeader;
        private Panel pnlHeaderText;
        private System.Windows.Forms.Label lblSubTitle;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private System.Windows.Forms.Label lblHeaderIcon;
        private Panel pnlHeaderAccent;
        private Panel pnlHeaderLine;

        /// <summary>
        /// repositoryName is read only when edit is true, so callers in insert mode pass null.
        /// </summary>
        private void SetHeaderEditMode(bool edit, string repositoryName)
        {
            DefinitionFormKit.SetHeader(lblHeaderIcon, pnlHeaderAccent, lblTitr,
                edit ? "اصلاح مشخصات : " + repositoryName : "مدیریت انبار", "\uE7B8", edit);
            btnSaveJaltelin.Text = edit ? "ذخیره اصلاحات (F2)" : "ذخیره  (F2)";
        }
        /// <summary>
        /// Number of rows loaded by the last reload; filtering does not change it, so UpdateCount
        /// can compare it with the visible rows.
        /// </summary>
        private int repositoryTotal;
        /// <summary>
        /// ChildRows counts only rows left after filtering. With a total of 12 and a filter leaving
        /// 3, the label reads "3 از 12 انبار"; with no filter it reads "12 انبار".
        /// </summary>
        private void UpdateCount(int total)
        {
            int shown = radGridView1.ChildRows.Count;
            lblRepositoryCount.Text = shown == total ? total + " انبار" : shown + " از " + total + " انبار";
        }

        public frmRepository()
        {
            InitializeComponent();
            UseActionBox = true;
            ModernFields = false;
            DefinitionFormKit.StyleFooter(btnSaveJaltelin, btnDeleteJaltelin, btnCancelJaltelin, btnExitJaltelin);
            CheckFormKit.StyleRadGrid(radGridView1);
        }

        /// <summary>
        /// Decoration is skipped in the designer. The four single-line fields get a fixed 36-pixel
        /// frame, while the multiline address keeps its own bounds. base.OnLoad runs last, so
        /// styling and the header are in place before the Load handler fills the form.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (!DesignMode)
            {
                foreach (Control c in new Control[] { txtRepositoryCod, txtRepositoryName, txtMob, txtTel })
                    FieldStyler.DecorateFramed(c, new Rectangle(c.Left, c.Top, c.Width, 36), 36);
                FieldStyler.DecorateFramed(txtAddress, txtAddress.Bounds, txtAddress.Height);
                SetHeaderEditMode(false, null);
            }
            base.OnLoad(e);
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // "0" is the field's NullableText, so a cleared code field shows 0 and is treated as
            // missing.
            if (string.IsNullOrEmpty(txtRepositoryCod.Text) || txtRepositoryCod.Text == "0")
            {
                AppMessageBox.Show("وارد کردن کد انبار الزامیست.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                return;
            }

            if (string.IsNullOrEmpty(txtRepositoryName.Text))
            {
                AppMessageBox.Show("وارد کردن نام انبار الزامیست.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                return;
            }
            // When Db.Save reports failure, the held record is re-fetched so it matches the
            // database again. The form then stays open with the user's input intact.
            if (!Db.Save(() =>
            {
                TblRepositoryBeforeEdit = Db.Refetch(TblRepositoryBeforeEdit);
                TblRepository itm = new TblRepository()
                {
                    RepositoryCod = int.Parse(txtRepositoryCod.Text),
                    RepositoryName = txtRepositoryName.Text,
                    RepositoryMob = txtMob.Text,
                    RepositoryDescription = txtDescription.Text,
                    RepositoryTel = txtTel.Text,
                    RepositoryAddress = txtAddress.Text
                };

                // The Tag chooses between two paths. Insert queues the new entity. Update copies
                // the fields onto the tracked entity so SubmitChanges writes an update; if no
                // record is held, nothing is changed.
                if (this.Tag.ToString() == "save")
                    clsPublic.BellaVanRepositorydbmlDataContextInstance
                        .TblRepositories.InsertOnSubmit(itm);
                else
                {
                    if (TblRepositoryBeforeEdit != null)
                    {
                        TblRepositoryBeforeEdit.RepositoryName = itm.RepositoryName;
                        TblRepositoryBeforeEdit.RepositoryCod = itm.RepositoryCod;
                        TblRepositoryBeforeEdit.RepositoryDescription = itm.RepositoryDescription;
                        TblRepositoryBeforeEdit.RepositoryTel = itm.RepositoryTel;
                        TblRepositoryBeforeEdit.RepositoryMob = itm.RepositoryMob;
                        TblRepositoryBeforeEdit.RepositoryAddress = itm.RepositoryAddress;
                    }
                }

                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }))
            {
                TblRepositoryBeforeEdit = Db.Refetch(TblRepositoryBeforeEdit);
                return;
            }

            // On success the cancel handler resets the form and reloads the grid, so the inserted
            // or changed row appears.
            btnCancelJaltelin_Click(sender, null);
        }

        private void radGridView1_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            // e is null when the Enter key triggers this handler, so only a real click on a
            // header-type row (index below 0) is ignored.
            if (e != null && e.RowIndex < 0) return;
            if (radGridView1.Rows != null && radGridView1.CurrentRow != null)
                if (radGridView1.CurrentRow.Cells["clmRepositoryName"].Value != null)
                {
                    btnDeleteJaltelin.Enabled = true;
                    // The record is looked up by the hidden ID column in the shared data context,
                    // so later edits act on an entity that context tracks.
                    TblRepositoryBeforeEdit = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault(fid => fid.RepositoryID == long.Parse(radGridView1.CurrentRow.Cells["clmRepositoryid"].Value.ToString()));
                    txtDescription.Text = TblRepositoryBeforeEdit.RepositoryDescription;
                    txtAddress.Text = TblRepositoryBeforeEdit.RepositoryAddress;
                    txtRepositoryCod.Text = TblRepositoryBeforeEdit.RepositoryCod.ToString();
                    txtRepositoryName.Text = TblRepositoryBeforeEdit.RepositoryName;
                    txtTel.Text = TblRepositoryBeforeEdit.RepositoryTel;
                    txtMob.Text = TblRepositoryBeforeEdit.RepositoryMob;
                    this.Tag = "edit";
                    lngRepositoryID = TblRepositoryBeforeEdit.RepositoryID;
                    SetHeaderEditMode(true, TblRepositoryBeforeEdit.RepositoryName);
                    // Selecting the whole name lets typing replace it; any change to the name also
                    // re-filters the grid.
                    txtRepositoryName.Focus();
                    txtRepositoryName.SelectAll();
                }
        }

        /// <summary>
        /// Resets the form to insert mode. It also runs on Load, after a successful save, and after
        /// a successful delete.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            TblRepositoryBeforeEdit = null;
            SetHeaderEditMode(false, null);
            lngRepositoryID = 0;
            List<TblRepository> itms = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories
                .OrderBy(od => od.RepositoryName).ToList();
            // This is set before the fields are cleared. Clearing the name raises TextChanged,
            // which calls UpdateCount with this total.
            repositoryTotal = itms.Count;
            radGridView1.DataSource = itms;
            txtDescription.Text = txtAddress.Text = txtRepositoryName.Text = txtMob.Text = txtTel.Text = "";
            UpdateCount(repositoryTotal);
            this.Tag = "save";
            btnDeleteJaltelin.Enabled = false;
            // The code field is not cleared with the others; it receives the proposed next code
            // instead.
            txtRepositoryCod.Text = clsRepository.MaxRepositoryCod().ToString();
            TblRepositoryBeforeEdit = null;
        }

        /// <summary>
        /// Enter in the grid acts like a double-click on the current row.
        /// </summary>
        private void radGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                radGridView1_CellDoubleClick(sender, null);
        }

        /// <summary>
        /// The filter is rebuilt from scratch on every change. An empty name turns filtering off so
        /// all rows show; otherwise one Contains filter on the name column is applied.
        /// </summary>
        private void txtRepositoryName_TextChanged(object sender, EventArgs e)
        {
            radGridView1.FilterDescriptors.Clear();
            if (string.IsNullOrEmpty(txtRepositoryName.Text))
                radGridView1.EnableFiltering = false;
            else
            {
                radGridView1.FilterDescriptors.LogicalOperator = Telerik.WinControls.Data.FilterLogicalOperator.Or;
                if (!string.IsNullOrEmpty(txtRepositoryName.Text))
                    radGridView1.FilterDescriptors.Add("clmRepositoryName", Telerik.WinControls.Data.FilterOperator.Contains, txtRepositoryName.Text);
                radGridView1.EnableFiltering = true;
            }
            UpdateCount(repositoryTotal);
        }

        private void frmRepository_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 saves only while the save button is enabled.
            if (e.KeyCode == Keys.F2 && btnSaveJaltelin.Enabled)
                btnSaveJaltelin_Click(sender, null);
        }

        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            // Button2 makes "No" the default, so pressing Enter does not delete.
            if (AppMessageBox.Show("آیا  " + txtRepositoryName.Text + " از سیستم حذف شود؟ ", "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No) return;
            if (!Db.Save(() =>
            {
                TblRepositoryBeforeEdit = Db.Refetch(TblRepositoryBeforeEdit);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.DeleteOnSubmit(TblRepositoryBeforeEdit);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }))
            {
                TblRepositoryBeforeEdit = Db.Refetch(TblRepositoryBeforeEdit);
                return;
            }
            btnCancelJaltelin_Click(sender, null);
        }

        private void frmRepository_Load(object sender, EventArgs e)
        {
            btnCancelJaltelin_Click(sender, null);
        }

        /// <summary>
        /// Runs when focus leaves the code field. Non-numeric text and unused codes pass silently.
        /// A code owned by a different record asks whether to edit that record. "Yes" loads it and
        /// switches to edit mode. "No" sets e.Cancel, which keeps focus in the field. Cancel and
        /// Exit have CausesValidation off, so they stay usable while the field holds a duplicate.
        /// </summary>
        private void txtRepositoryCod_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // If the code field is still the active control, focus has not actually left it, so no
            // check is made.
            if (ActiveControl.Equals(sender))
                return;

            if (!long.TryParse(txtRepositoryCod.Text, out long code))
                return;

            clsRepository objRepository = new clsRepository();
            TblRepository objTblRepository = objRepository.CustomerProperty(code);

            if (objTblRepository == null)
                return;

            if (TblRepositoryBeforeEdit == null || TblRepositoryBeforeEdit.RepositoryID != objTblRepository.RepositoryID)
            {
                if (AppMessageBox.Show(string.Format("کد {0} قبلا به نام {1} تعریف شده است آیا آن را اصلاح میکنید؟", txtRepositoryCod.Text, objTblRepository.RepositoryName), "کد تکراری", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    TblRepositoryBeforeEdit = objTblRepository;
                    RepositoryPropertyShow();
                    txtRepositoryCod.Focus();
                    this.Tag = "edit";
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Requires TblRepositoryBeforeEdit to be non-null. It fills every field from that record
        /// and shows the edit-mode header.
        /// </summary>
        private void RepositoryPropertyShow()
        {
            btnDeleteJaltelin.Enabled = true;
            bolEditCustomer = true;
            txtRepositoryCod.Text = TblRepositoryBeforeEdit.RepositoryCod.ToString();
            txtRepositoryName.Text = TblRepositoryBeforeEdit.RepositoryName;
            txtDescription.Text = TblRepositoryBeforeEdit.RepositoryDescription;
            txtTel.Text = TblRepositoryBeforeEdit.RepositoryTel;
            txtMob.Text = TblRepositoryBeforeEdit.RepositoryMob;
            txtAddress.Text = TblRepositoryBeforeEdit.RepositoryAddress;
            SetHeaderEditMode(true, TblRepositoryBeforeEdit.RepositoryName);
        }
        /// <summary>
        /// Set to true only by RepositoryPropertyShow, which runs when a duplicate code is accepted
        /// for editing.
        /// </summary>
        public bool bolEditCustomer { get; set; }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            // components holds the four footer buttons, which were constructed with it.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout of the form. AutoGenerateColumns is off, so the grid shows only the four declared
        /// columns; the hidden RepositoryID column feeds the double-click lookup. txtDescription is
        /// invisible and sits over the address box, yet its text is still saved. The delete button
        /// starts disabled, and Tag starts as "save".
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewTextBoxColumn clmRepositoryCod = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn clmRepositoryID = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn clmRepositoryName = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn clmRepositoryTel = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            this.pnlBody = new Panel();
            this.cardEntry = new SettingsCard();
            this.lblCode = new ObvaVo.Windows.Forms.Label();
            this.txtRepositoryCod = new ObvaVo.Windows.Forms.TextBox();
            this.lblName = new ObvaVo.Windows.Forms.Label();
            this.txtRepositoryName = new ObvaVo.Windows.Forms.TextBox();
            this.lblMob = new ObvaVo.Windows.Forms.Label();
            this.txtMob = new ObvaVo.Windows.Forms.TextBox();
            this.lblTel = new ObvaVo.Windows.Forms.Label();
            this.txtTel = new ObvaVo.Windows.Forms.TextBox();
            this.lblAddress = new ObvaVo.Windows.Forms.Label();
            this.txtAddress = new ObvaVo.Windows.Forms.TextBox();
            this.txtDescription = new ObvaVo.Windows.Forms.TextBox();
            this.cardList = new SettingsCard();
            this.lblRepositoryCount = new System.Windows.Forms.Label();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.pnlFooter = new Panel();
            this.tblLayoutJaltelin = new TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnDeleteJaltelin = new Panel();
            this.btnDeleteJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new Panel();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlFooterLine = new Panel();
            this.pnlHeader = new Panel();
            this.pnlHeaderText = new Panel();
            this.lblSubTitle = new System.Windows.Forms.Label();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.lblHeaderIcon = new System.Windows.Forms.Label();
            this.pnlHeaderAccent = new Panel();
            this.pnlHeaderLine = new Panel();
            this.pnlBody.SuspendLayout();
            this.cardEntry.SuspendLayout();
            this.cardList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.radGridView1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.radGridView1.MasterTemplate).BeginInit();
            this.pnlFooter.SuspendLayout();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.pnlHeaderText.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.cardList);
            this.pnlBody.Controls.Add(this.cardEntry);
            this.pnlBody.Dock = DockStyle.Fill;
            this.pnlBody.Location = new Point(0, 68);
            this.pnlBody.Size = new Size(900, 380);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.TabIndex = 0;
            // 
            // cardEntry
            // 
            this.cardEntry.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.cardEntry.Controls.Add(this.lblCode);
            this.cardEntry.Controls.Add(this.txtRepositoryCod);
            this.cardEntry.Controls.Add(this.lblName);
            this.cardEntry.Controls.Add(this.txtRepositoryName);
            this.cardEntry.Controls.Add(this.lblMob);
            this.cardEntry.Controls.Add(this.txtMob);
            this.cardEntry.Controls.Add(this.lblTel);
            this.cardEntry.Controls.Add(this.txtTel);
            this.cardEntry.Controls.Add(this.lblAddress);
            this.cardEntry.Controls.Add(this.txtAddress);
            this.cardEntry.Controls.Add(this.txtDescription);
            this.cardEntry.BackColor = Color.White;
            this.cardEntry.Font = new Font("Tahoma", 9.75F);
            this.cardEntry.Location = new Point(484, 16);
            this.cardEntry.Title = "مشخصات انبار";
            this.cardEntry.Size = new Size(400, 348);
            this.cardEntry.Name = "cardEntry";
            this.cardEntry.TabIndex = 0;
            // 
            // lblCode
            // 
            this.lblCode.BackColor = Color.Transparent;
            this.lblCode.Font = new Font("Tahoma", 9F);
            this.lblCode.ForeColor = Color.FromArgb(75, 85, 99);
            this.lblCode.Location = new Point(264, 46);
            this.lblCode.RightToLeft = RightToLeft.Yes;
            this.lblCode.Size = new Size(120, 20);
            this.lblCode.Text = "کد انبار :";
            this.lblCode.TextAlign = ContentAlignment.MiddleLeft;
            this.lblCode.Name = "lblCode";
            this.lblCode.TabIndex = 0;
            // 
            // txtRepositoryCod
            // 
            this.txtRepositoryCod.Back_Color_On_Focuse = Color.White;
            this.txtRepositoryCod.Back_Color_On_Lost_Focuse = Color.White;
            this.txtRepositoryCod.BorderStyle = BorderStyle.FixedSingle;
            this.txtRepositoryCod.DisableCopyAndPaste = false;
            this.txtRepositoryCod.DisablePasteString = true;
            this.txtRepositoryCod.Font = new Font("Tahoma", 9.75F);
            this.txtRepositoryCod.ForeColor = Color.FromArgb(17, 24, 39);
            this.txtRepositoryCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtRepositoryCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
            this.txtRepositoryCod.Is_Require = false;
            this.txtRepositoryCod.Location = new Point(264, 70);
            this.txtRepositoryCod.NullableText = "0";
            this.txtRepositoryCod.RightToLeft = RightToLeft.Yes;
            this.txtRepositoryCod.Size = new Size(120, 23);
            this.txtRepositoryCod.Text = "0";
            this.txtRepositoryCod.Name = "txtRepositoryCod";
            this.txtRepositoryCod.TabIndex = 0;
            this.txtRepositoryCod.Validating += new System.ComponentModel.CancelEventHandler(this.txtRepositoryCod_Validating);
            // 
            // lblName
            // 
            this.lblName.BackColor = Color.Transparent;
            this.lblName.Font = new Font("Tahoma", 9F);
            this.lblName.ForeColor = Color.FromArgb(75, 85, 99);
            this.lblName.Location = new Point(16, 46);
            this.lblName.RightToLeft = RightToLeft.Yes;
            this.lblName.Size = new Size(236, 20);
            this.lblName.Text = "نام انبار :";
            this.lblName.TextAlign = ContentAlignment.MiddleLeft;
            this.lblName.Name = "lblName";
            this.lblName.TabIndex = 1;
            // 
            // txtRepositoryName
            // 
            this.txtRepositoryName.Back_Color_On_Focuse = Color.White;
            this.txtRepositoryName.Back_Color_On_Lost_Focuse = Color.White;
            this.txtRepositoryName.BorderStyle = BorderStyle.FixedSingle;
            this.txtRepositoryName.DisableCopyAndPaste = false;
            this.txtRepositoryName.DisablePasteString = false;
            this.txtRepositoryName.Font = new Font("Tahoma", 9.75F);
            this.txtRepositoryName.ForeColor = Color.FromArgb(17, 24, 39);
            this.txtRepositoryName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtRepositoryName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtRepositoryName.Is_Require = false;
            this.txtRepositoryName.Location = new Point(16, 70);
            this.txtRepositoryName.MaxLength = 150;
            this.txtRepositoryName.NullableText = "";
            this.txtRepositoryName.RightToLeft = RightToLeft.Yes;
            this.txtRepositoryName.Size = new Size(236, 23);
            this.txtRepositoryName.Name = "txtRepositoryName";
            this.txtRepositoryName.TabIndex = 1;
            this.txtRepositoryName.TextChanged += new EventHandler(this.txtRepositoryName_TextChanged);
            // 
            // lblMob
            // 
            this.lblMob.BackColor = Color.Transparent;
            this.lblMob.Font = new Font("Tahoma", 9F);
            this.lblMob.ForeColor = Color.FromArgb(75, 85, 99);
            this.lblMob.Location = new Point(212, 118);
            this.lblMob.RightToLeft = RightToLeft.Yes;
            this.lblMob.Size = new Size(172, 20);
            this.lblMob.Text = "شماره همراه :";
            this.lblMob.TextAlign = ContentAlignment.MiddleLeft;
            this.lblMob.Name = "lblMob";
            this.lblMob.TabIndex = 2;
            // 
            // txtMob
            // 
            this.txtMob.Back_Color_On_Focuse = Color.White;
            this.txtMob.Back_Color_On_Lost_Focuse = Color.White;
            this.txtMob.BorderStyle = BorderStyle.FixedSingle;
            this.txtMob.DisableCopyAndPaste = false;
            this.txtMob.DisablePasteString = false;
            this.txtMob.Font = new Font("Tahoma", 9.75F);
            this.txtMob.ForeColor = Color.FromArgb(17, 24, 39);
            this.txtMob.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtMob.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtMob.Is_Require = false;
            this.txtMob.Location = new Point(212, 142);
            this.txtMob.MaxLength = 50;
            this.txtMob.NullableText = "";
            this.txtMob.RightToLeft = RightToLeft.Yes;
            this.txtMob.Size = new Size(172, 23);
            this.txtMob.Name = "txtMob";
            this.txtMob.TabIndex = 2;
            // 
            // lblTel
            // 
            this.lblTel.BackColor = Color.Transparent;
            this.lblTel.Font = new Font("Tahoma", 9F);
            this.lblTel.ForeColor = Color.FromArgb(75, 85, 99);
            this.lblTel.Location = new Point(16, 118);
            this.lblTel.RightToLeft = RightToLeft.Yes;
            this.lblTel.Size = new Size(184, 20);
            this.lblTel.Text = "تلفن :";
            this.lblTel.TextAlign = ContentAlignment.MiddleLeft;
            this.lblTel.Name = "lblTel";
            this.lblTel.TabIndex = 3;
            // 
            // txtTel
            // 
            this.txtTel.Back_Color_On_Focuse = Color.White;
            this.txtTel.Back_Color_On_Lost_Focuse = Color.White;
            this.txtTel.BorderStyle = BorderStyle.FixedSingle;
            this.txtTel.DisableCopyAndPaste = false;
            this.txtTel.DisablePasteString = false;
            this.txtTel.Font = new Font("Tahoma", 9.75F);
            this.txtTel.ForeColor = Color.FromArgb(17, 24, 39);
            this.txtTel.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtTel.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtTel.Is_Require = false;
            this.txtTel.Location = new Point(16, 142);
            this.txtTel.MaxLength = 150;
            this.txtTel.NullableText = "";
            this.txtTel.RightToLeft = RightToLeft.No;
            this.txtTel.Size = new Size(184, 23);
            this.txtTel.Name = "txtTel";
            this.txtTel.TabIndex = 3;
            // 
            // lblAddress
            // 
            this.lblAddress.BackColor = Color.Transparent;
            this.lblAddress.Font = new Font("Tahoma", 9F);
            this.lblAddress.ForeColor = Color.FromArgb(75, 85, 99);
            this.lblAddress.Location = new Point(184, 190);
            this.lblAddress.RightToLeft = RightToLeft.Yes;
            this.lblAddress.Size = new Size(200, 20);
            this.lblAddress.Text = "آدرس :";
            this.lblAddress.TextAlign = ContentAlignment.MiddleLeft;
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.TabIndex = 4;
            // 
            // txtAddress
            // 
            this.txtAddress.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtAddress.Back_Color_On_Focuse = Color.White;
            this.txtAddress.Back_Color_On_Lost_Focuse = Color.White;
            this.txtAddress.BorderStyle = BorderStyle.FixedSingle;
            this.txtAddress.DisableCopyAndPaste = false;
            this.txtAddress.DisablePasteString = false;
            this.txtAddress.Font = new Font("Tahoma", 9.75F);
            this.txtAddress.ForeColor = Color.FromArgb(17, 24, 39);
            this.txtAddress.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtAddress.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtAddress.Is_Require = false;
            this.txtAddress.Location = new Point(16, 214);
            this.txtAddress.Multiline = true;
            this.txtAddress.NullableText = "";
            this.txtAddress.RightToLeft = RightToLeft.Yes;
            this.txtAddress.Size = new Size(368, 120);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.TabIndex = 4;
            // 
            // txtDescription
            // 
            this.txtDescription.Back_Color_On_Focuse = Color.White;
            this.txtDescription.Back_Color_On_Lost_Focuse = Color.White;
            this.txtDescription.DisableCopyAndPaste = false;
            this.txtDescription.DisablePasteString = false;
            this.txtDescription.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtDescription.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtDescription.Is_Require = false;
            this.txtDescription.Location = new Point(16, 214);
            this.txtDescription.Multiline = true;
            this.txtDescription.NullableText = "";
            this.txtDescription.RightToLeft = RightToLeft.Yes;
            this.txtDescription.Size = new Size(368, 64);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.TabIndex = 5;
            this.txtDescription.TabStop = false;
            this.txtDescription.Visible = false;
            // 
            // cardList
            // 
            this.cardList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.cardList.Controls.Add(this.lblRepositoryCount);
            this.cardList.Controls.Add(this.radGridView1);
            this.cardList.BackColor = Color.White;
            this.cardList.Font = new Font("Tahoma", 9.75F);
            this.cardList.Location = new Point(16, 16);
            this.cardList.Title = "انبارهای تعریف\u200Cشده";
            this.cardList.Size = new Size(456, 348);
            this.cardList.Name = "cardList";
            this.cardList.TabIndex = 1;
            // 
            // lblRepositoryCount
            // 
            this.lblRepositoryCount.BackColor = Color.Transparent;
            this.lblRepositoryCount.Font = new Font("Tahoma", 8.25F);
            this.lblRepositoryCount.ForeColor = Color.FromArgb(100, 116, 139);
            this.lblRepositoryCount.Location = new Point(16, 8);
            this.lblRepositoryCount.RightToLeft = RightToLeft.Yes;
            this.lblRepositoryCount.Size = new Size(150, 24);
            this.lblRepositoryCount.Text = "";
            this.lblRepositoryCount.TextAlign = ContentAlignment.MiddleRight;
            this.lblRepositoryCount.Name = "lblRepositoryCount";
            this.lblRepositoryCount.TabIndex = 1;
            // 
            // radGridView1
            // 
            this.radGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.radGridView1.Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(178)));
            this.radGridView1.Location = new Point(12, 44);
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowDeleteRow = false;
            this.radGridView1.MasterTemplate.AllowDragToGroup = false;
            this.radGridView1.MasterTemplate.AllowEditRow = false;
            this.radGridView1.MasterTemplate.AutoGenerateColumns = false;
            this.radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            clmRepositoryCod.FieldName = "RepositoryCod";
            clmRepositoryCod.HeaderText = "کد انبار";
            clmRepositoryCod.Name = "clmRepositoryCod";
            clmRepositoryCod.Width = 90;
            clmRepositoryID.FieldName = "RepositoryID";
            clmRepositoryID.HeaderText = "RepositoryID";
            clmRepositoryID.IsVisible = false;
            clmRepositoryID.Name = "clmRepositoryID";
            clmRepositoryID.Width = 45;
            clmRepositoryName.FieldName = "RepositoryName";
            clmRepositoryName.HeaderText = "نام انبار";
            clmRepositoryName.Name = "clmRepositoryName";
            clmRepositoryName.Width = 200;
            clmRepositoryName.WrapText = true;
            clmRepositoryTel.FieldName = "RepositoryTel";
            clmRepositoryTel.HeaderText = "شماره تماس";
            clmRepositoryTel.Name = "clmRepositoryTel";
            clmRepositoryTel.Width = 130;
            this.radGridView1.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            clmRepositoryCod,
            clmRepositoryID,
            clmRepositoryName,
            clmRepositoryTel});
            this.radGridView1.MasterTemplate.EnableGrouping = false;
            this.radGridView1.MasterTemplate.ShowFilteringRow = false;
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.ShowGroupPanel = false;
            this.radGridView1.Size = new Size(432, 292);
            this.radGridView1.TabIndex = 0;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.ThemeName = "ControlDefault";
            this.radGridView1.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.radGridView1_CellDoubleClick);
            this.radGridView1.PreviewKeyDown += new PreviewKeyDownEventHandler(this.radGridView1_PreviewKeyDown);
            // 
            // pnlFooter
            // 
            this.pnlFooter.Controls.Add(this.tblLayoutJaltelin);
            this.pnlFooter.Controls.Add(this.pnlFooterLine);
            this.pnlFooter.BackColor = Color.White;
            this.pnlFooter.Dock = DockStyle.Bottom;
            this.pnlFooter.Location = new Point(0, 448);
            this.pnlFooter.Size = new Size(900, 64);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.TabIndex = 1;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnDeleteJaltelin, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 3, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 4, 0);
            this.tblLayoutJaltelin.ColumnCount = 6;
            this.tblLayoutJaltelin.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 124F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 124F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 124F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tblLayoutJaltelin.Dock = DockStyle.Fill;
            this.tblLayoutJaltelin.Location = new Point(0, 1);
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new Size(900, 63);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.TabIndex = 0;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new Point(0, 11);
            this.pnlbtnSaveJaltelin.Margin = new Padding(5, 11, 5, 11);
            this.pnlbtnSaveJaltelin.Size = new Size(114, 41);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.TabIndex = 0;
            // 
            // btnSaveJaltelin
            // 
            this.btnSaveJaltelin.Back_Color_On_Focuse = Color.Empty;
            this.btnSaveJaltelin.Back_Color_On_Lost_Focuse = Color.Empty;
            this.btnSaveJaltelin.Cursor = Cursors.Hand;
            this.btnSaveJaltelin.Dock = DockStyle.Fill;
            this.btnSaveJaltelin.FlatAppearance.BorderSize = 0;
            this.btnSaveJaltelin.FlatStyle = FlatStyle.Flat;
            this.btnSaveJaltelin.Font = new Font("Tahoma", 9.75F, FontStyle.Bold);
            this.btnSaveJaltelin.Fore_Color_On_Focuse = Color.Empty;
            this.btnSaveJaltelin.Fore_Color_On_Lost_Focuse = Color.Empty;
            this.btnSaveJaltelin.Image_On_Focuse = null;
            this.btnSaveJaltelin.Image_On_Lost_Focuse = null;
            this.btnSaveJaltelin.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnSaveJaltelin.Location = new Point(0, 0);
            this.btnSaveJaltelin.Size = new Size(114, 41);
            this.btnSaveJaltelin.Text = "ذخیره  (F2)";
            this.btnSaveJaltelin.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Click += new EventHandler(this.btnSaveJaltelin_Click);
            // 
            // pnlbtnDeleteJaltelin
            // 
            this.pnlbtnDeleteJaltelin.Controls.Add(this.btnDeleteJaltelin);
            this.pnlbtnDeleteJaltelin.Dock = DockStyle.Fill;
            this.pnlbtnDeleteJaltelin.Location = new Point(0, 11);
            this.pnlbtnDeleteJaltelin.Margin = new Padding(5, 11, 5, 11);
            this.pnlbtnDeleteJaltelin.Size = new Size(114, 41);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.TabIndex = 1;
            // 
            // btnDeleteJaltelin
            // 
            this.btnDeleteJaltelin.Back_Color_On_Focuse = Color.Empty;
            this.btnDeleteJaltelin.Back_Color_On_Lost_Focuse = Color.Empty;
            this.btnDeleteJaltelin.Cursor = Cursors.Hand;
            this.btnDeleteJaltelin.Dock = DockStyle.Fill;
            this.btnDeleteJaltelin.Enabled = false;
            this.btnDeleteJaltelin.FlatAppearance.BorderSize = 0;
            this.btnDeleteJaltelin.FlatStyle = FlatStyle.Flat;
            this.btnDeleteJaltelin.Font = new Font("Tahoma", 9.75F, FontStyle.Bold);
            this.btnDeleteJaltelin.Fore_Color_On_Focuse = Color.Empty;
            this.btnDeleteJaltelin.Fore_Color_On_Lost_Focuse = Color.Empty;
            this.btnDeleteJaltelin.Image_On_Focuse = null;
            this.btnDeleteJaltelin.Image_On_Lost_Focuse = null;
            this.btnDeleteJaltelin.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnDeleteJaltelin.Location = new Point(0, 0);
            this.btnDeleteJaltelin.Size = new Size(114, 41);
            this.btnDeleteJaltelin.Text = "حذف";
            this.btnDeleteJaltelin.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnDeleteJaltelin.UseVisualStyleBackColor = true;
            this.btnDeleteJaltelin.Name = "btnDeleteJaltelin";
            this.btnDeleteJaltelin.TabIndex = 0;
            this.btnDeleteJaltelin.Click += new EventHandler(this.btnDeleteJaltelin_Click);
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnCancelJaltelin);
            this.pnlbtnCancelJaltelin.Dock = DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new Point(0, 11);
            this.pnlbtnCancelJaltelin.Margin = new Padding(5, 11, 5, 11);
            this.pnlbtnCancelJaltelin.Size = new Size(114, 41);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.TabIndex = 2;
            // 
            // btnCancelJaltelin
            // 
            this.btnCancelJaltelin.Back_Color_On_Focuse = Color.Empty;
            this.btnCancelJaltelin.Back_Color_On_Lost_Focuse = Color.Empty;
            this.btnCancelJaltelin.CausesValidation = false;
            this.btnCancelJaltelin.Cursor = Cursors.Hand;
            this.btnCancelJaltelin.Dock = DockStyle.Fill;
            this.btnCancelJaltelin.FlatAppearance.BorderSize = 0;
            this.btnCancelJaltelin.FlatStyle = FlatStyle.Flat;
            this.btnCancelJaltelin.Font = new Font("Tahoma", 9.75F, FontStyle.Bold);
            this.btnCancelJaltelin.Fore_Color_On_Focuse = Color.Empty;
            this.btnCancelJaltelin.Fore_Color_On_Lost_Focuse = Color.Empty;
            this.btnCancelJaltelin.Image_On_Focuse = null;
            this.btnCancelJaltelin.Image_On_Lost_Focuse = null;
            this.btnCancelJaltelin.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.Location = new Point(0, 0);
            this.btnCancelJaltelin.Size = new Size(114, 41);
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.TabIndex = 0;
            this.btnCancelJaltelin.Click += new EventHandler(this.btnCancelJaltelin_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new Point(0, 11);
            this.pnlbtnExitJaltelin.Margin = new Padding(5, 11, 5, 11);
            this.pnlbtnExitJaltelin.Size = new Size(114, 41);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.TabIndex = 3;
            // 
            // btnExitJaltelin
            // 
            this.btnExitJaltelin.Back_Color_On_Focuse = Color.Empty;
            this.btnExitJaltelin.Back_Color_On_Lost_Focuse = Color.Empty;
            this.btnExitJaltelin.CausesValidation = false;
            this.btnExitJaltelin.Cursor = Cursors.Hand;
            this.btnExitJaltelin.Dock = DockStyle.Fill;
            this.btnExitJaltelin.FlatAppearance.BorderSize = 0;
            this.btnExitJaltelin.FlatStyle = FlatStyle.Flat;
            this.btnExitJaltelin.Font = new Font("Tahoma", 9.75F, FontStyle.Bold);
            this.btnExitJaltelin.Fore_Color_On_Focuse = Color.Empty;
            this.btnExitJaltelin.Fore_Color_On_Lost_Focuse = Color.Empty;
            this.btnExitJaltelin.Image_On_Focuse = null;
            this.btnExitJaltelin.Image_On_Lost_Focuse = null;
            this.btnExitJaltelin.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnExitJaltelin.Location = new Point(0, 0);
            this.btnExitJaltelin.Size = new Size(114, 41);
            this.btnExitJaltelin.Text = "خروج";
            this.btnExitJaltelin.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btnExitJaltelin.UseVisualStyleBackColor = true;
            this.btnExitJaltelin.Name = "btnExitJaltelin";
            this.btnExitJaltelin.TabIndex = 0;
            this.btnExitJaltelin.Click += new EventHandler(this.btnExitJaltelin_Click);
            // 
            // pnlFooterLine
            // 
            this.pnlFooterLine.BackColor = Color.FromArgb(226, 232, 240);
            this.pnlFooterLine.Dock = DockStyle.Top;
            this.pnlFooterLine.Location = new Point(0, 0);
            this.pnlFooterLine.Size = new Size(900, 1);
            this.pnlFooterLine.Name = "pnlFooterLine";
            this.pnlFooterLine.TabIndex = 1;
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.pnlHeaderText);
            this.pnlHeader.Controls.Add(this.lblHeaderIcon);
            this.pnlHeader.Controls.Add(this.pnlHeaderAccent);
            this.pnlHeader.Controls.Add(this.pnlHeaderLine);
            this.pnlHeader.BackColor = Color.White;
            this.pnlHeader.Dock = DockStyle.Top;
            this.pnlHeader.Location = new Point(0, 0);
            this.pnlHeader.Size = new Size(900, 68);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.TabIndex = 2;
            // 
            // pnlHeaderText
            // 
            this.pnlHeaderText.Controls.Add(this.lblSubTitle);
            this.pnlHeaderText.Controls.Add(this.lblTitr);
            this.pnlHeaderText.Dock = DockStyle.Fill;
            this.pnlHeaderText.Location = new Point(0, 0);
            this.pnlHeaderText.Padding = new Padding(16, 9, 0, 0);
            this.pnlHeaderText.Size = new Size(836, 67);
            this.pnlHeaderText.Name = "pnlHeaderText";
            this.pnlHeaderText.TabIndex = 0;
            // 
            // lblSubTitle
            // 
            this.lblSubTitle.Dock = DockStyle.Top;
            this.lblSubTitle.Font = new Font("Tahoma", 8.25F);
            this.lblSubTitle.ForeColor = Color.FromArgb(100, 116, 139);
            this.lblSubTitle.Location = new Point(16, 39);
            this.lblSubTitle.RightToLeft = RightToLeft.Yes;
            this.lblSubTitle.Size = new Size(820, 20);
            this.lblSubTitle.Text = "کد و نام انبار را وارد کنید   •   برای اصلاح روی انبار دوبار کلیک کنید   •   F2 ذخیره   •   Esc عملیات و خروج";
            this.lblSubTitle.TextAlign = ContentAlignment.MiddleLeft;
            this.lblSubTitle.Name = "lblSubTitle";
            this.lblSubTitle.TabIndex = 1;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = Color.Transparent;
            this.lblTitr.Dock = DockStyle.Top;
            this.lblTitr.Font = new Font("Tahoma", 12.75F, FontStyle.Bold);
            this.lblTitr.ForeColor = Color.FromArgb(17, 24, 39);
            this.lblTitr.Location = new Point(16, 9);
            this.lblTitr.RightToLeft = RightToLeft.Yes;
            this.lblTitr.Size = new Size(820, 30);
            this.lblTitr.Text = "مدیریت انبار";
            this.lblTitr.TextAlign = ContentAlignment.MiddleLeft;
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.TabIndex = 0;
            // 
            // lblHeaderIcon
            // 
            this.lblHeaderIcon.Dock = DockStyle.Right;
            this.lblHeaderIcon.Font = new Font("Segoe MDL2 Assets", 20F);
            this.lblHeaderIcon.ForeColor = Color.FromArgb(37, 99, 235);
            this.lblHeaderIcon.Location = new Point(836, 0);
            this.lblHeaderIcon.Size = new Size(60, 67);
            this.lblHeaderIcon.Text = "";
            this.lblHeaderIcon.TextAlign = ContentAlignment.MiddleCenter;
            this.lblHeaderIcon.Name = "lblHeaderIcon";
            this.lblHeaderIcon.TabIndex = 1;
            // 
            // pnlHeaderAccent
            // 
            this.pnlHeaderAccent.BackColor = Color.FromArgb(37, 99, 235);
            this.pnlHeaderAccent.Dock = DockStyle.Right;
            this.pnlHeaderAccent.Location = new Point(896, 0);
            this.pnlHeaderAccent.Size = new Size(4, 67);
            this.pnlHeaderAccent.Name = "pnlHeaderAccent";
            this.pnlHeaderAccent.TabIndex = 2;
            // 
            // pnlHeaderLine
            // 
            this.pnlHeaderLine.BackColor = Color.FromArgb(226, 232, 240);
            this.pnlHeaderLine.Dock = DockStyle.Bottom;
            this.pnlHeaderLine.Location = new Point(0, 67);
            this.pnlHeaderLine.Size = new Size(900, 1);
            this.pnlHeaderLine.Name = "pnlHeaderLine";
            this.pnlHeaderLine.TabIndex = 3;
            // 
            // frmRepository
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.FromArgb(241, 245, 249);
            this.ClientSize = new Size(900, 512);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.pnlFooter);
            this.Controls.Add(this.pnlHeader);
            this.Font = new Font("Tahoma", 9.75F);
            this.Margin = new Padding(5, 6, 5, 6);
            this.MaximizeBox = false;
            this.MinimumSize = new Size(780, 480);
            this.Name = "frmRepository";
            this.Tag = "save";
            this.Text = "مدیریت انبارها ";
            this.Load += new EventHandler(this.frmRepository_Load);
            this.KeyDown += new KeyEventHandler(this.frmRepository_KeyDown);
            this.pnlBody.ResumeLayout(false);
            this.cardEntry.ResumeLayout(false);
            this.cardEntry.PerformLayout();
            this.cardList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.radGridView1.MasterTemplate).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.radGridView1).EndInit();
            this.pnlFooter.ResumeLayout(false);
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeaderText.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
