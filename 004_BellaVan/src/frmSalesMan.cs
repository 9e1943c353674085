/*
 * Maintains sales-expert records through one form: a searchable, filterable list on the left and a
 * two-card entry panel on the right. The constructor first builds the designer controls, then
 * BuildModernLayout moves them into a new header, footer, list and card layout. On load and after
 * every successful save or delete, the cancel handler reloads all rows into allSalesMen, reapplies
 * the list filter and puts the form into new-record mode. Double-clicking a row (or answering yes
 * to the duplicate-code prompt) loads that row into TblSalesManBeforeEdit and sets Tag to "edit".
 * Save and delete read that field, and the Tag string decides whether save inserts or updates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
using BellaVan.Core;

namespace BellaVan
{
    // مدیریت کارشناسان فروش - بازطراحی هماهنگ با پنل تنظیمات
    public class frmSalesMan : frmJaltelin
    {
        /// <summary>
        /// The record currently open for editing, or null in new-record mode. It is set by the row
        /// double-click or by the duplicate-code prompt and cleared by the cancel handler. Save and
        /// delete replace it with Db.Refetch before using it.
        /// </summary>
        private TblSalesMan TblSalesManBeforeEdit;
        private int lngSalesManID = 0;
        /// <summary>
        /// Set by SalesManPropertyShow when a record is shown, and cleared by the cancel handler.
        /// </summary>
        private bool bolEditSalesMan = false;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// InitializeComponent must run first, because BuildModernLayout reparents and restyles the
        /// controls it creates. Any field it had not yet assigned would still be null there.
        /// </summary>
        public frmSalesMan()
        {
            InitializeComponent();
            UseActionBox = true;
            ModernFields=false;
            BuildModernLayout();
        }

        /// <summary>
        /// Runs from the save button and from F2 (with null event args, which it never reads). It
        /// checks the code and the name, then hands the write to Db.Save as a callback. If Db.Save
        /// returns false, the record is re-read and the form stays as it is. Otherwise the cancel
        /// handler resets the form and reloads the list.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // --- اعتبارسنجی ---
            if (string.IsNullOrEmpty(txtSalesManCod.Text) || txtSalesManCod.Text == "0")
            {
                // Reached when the code is empty or "0". The designer gives the code box "0" as
                // both its starting text and its NullableText, so an untouched box counts as
                // missing.
                AppMessageBox.Show("وارد کردن کد کارشناس فروش الزامیست.",
                                "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (string.IsNullOrEmpty(txtSalesManName.Text))
            {
                AppMessageBox.Show("وارد کردن نام کارشناس فروش الزامیست.",
                                "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Everything inside this lambda runs only through Db.Save. Its boolean result decides
            // between staying on the form and resetting it.
            if (!Db.Save(() =>
            {
                // The loaded record is refetched first, so the edit branch below writes onto the
                // instance Db.Refetch returns, not the one read when the row was opened.
                TblSalesManBeforeEdit = Db.Refetch(TblSalesManBeforeEdit);
                // The new values are gathered into a detached object in both modes. int.Parse
                // throws unless the code box holds a plain integer. An empty national code is
                // stored as 0, which SalesManPropertyShow shows back as an empty box. Status index
                // 0 (the first combo item) means active. Incomplete dates become null through
                // ReadDate.
                var obj = new TblSalesMan
                {
                    SalesManCod = int.Parse(txtSalesManCod.Text),
                    SalesManName = txtSalesManName.Text,
                    SalesManMob = txtMob.Text,
                    SalesManDescription = txtDescription.Text,
                    SalesManTel = txtTel.Text,
                    SalesManAddress = txtAddress.Text,
                    IsActive = cmbsex.SelectedIndex == 0,
                    NationalCod = long.Parse(string.IsNullOrEmpty(txtNationalCod.Text) ? "0" : txtNationalCod.Text),
                    DateOfEnd = ReadDate(mskEndDate),
                    DateOfStart = ReadDate(mskStartDate),
                    password = txtPass.Text
                };

                // Tag acts as the mode flag. The cancel handler sets it to "save", and the
                // double-click and duplicate-code paths set it to "edit".
                if (Tag.ToString() == "save") // حالت ذخیره
                {
                    // In new mode the object is inserted and submitted directly on the shared data
                    // context.
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans.InsertOnSubmit(obj);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
                else
                {
                    // If the refetch yields null in edit mode, nothing is written, but the
                    // callback still ends normally.
                    if (TblSalesManBeforeEdit != null)
                    {
                        // Each editable field is copied across by hand. SalesManID is not touched,
                        // so the row keeps its identity. A new column must be added both to the
                        // initializer above and to this list.
                        TblSalesManBeforeEdit.SalesManName = obj.SalesManName;
                        TblSalesManBeforeEdit.SalesManCod = obj.SalesManCod;
                        TblSalesManBeforeEdit.SalesManDescription = obj.SalesManDescription;
                        TblSalesManBeforeEdit.SalesManAddress = obj.SalesManAddress;
                        TblSalesManBeforeEdit.DateOfStart = obj.DateOfStart;
                        TblSalesManBeforeEdit.DateOfEnd = obj.DateOfEnd;
                        TblSalesManBeforeEdit.IsActive = obj.IsActive;
                        TblSalesManBeforeEdit.SalesManMob = obj.SalesManMob;
                        TblSalesManBeforeEdit.NationalCod = obj.NationalCod;
                        TblSalesManBeforeEdit.SalesManTel = obj.SalesManTel;
                        TblSalesManBeforeEdit.password = obj.password;
                        // The update is handed to clsSalesMan.UpdateSalesMan, whereas the insert
                        // branch submits on the shared data context itself.
                        var objComCenter = new clsSalesMan();
                        objComCenter.UpdateSalesMan(TblSalesManBeforeEdit);
                    }
                }
            }))
            { TblSalesManBeforeEdit = Db.Refetch(TblSalesManBeforeEdit); return; }
            // After a successful save, the form is cleared, the list is reloaded and a fresh code
            // is proposed.
            btnCancelJaltelin_Click(sender, null);
        }

        /// <summary>
        /// Also called by the Enter-key handler with null args. The row is taken from CurrentRow,
        /// never from e, so null args are fine.
        /// </summary>
        private void radGridView1_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            var row = radGridView1.CurrentRow;
            // Nothing happens with no current row, no ID cell or an empty ID value.
            if (row == null || row.Cells.Count == 0 || row.Cells["clmSalesManid"] == null || row.Cells["clmSalesManid"].Value == null)
            {
                return;
            }
            // The ID is read from the hidden column bound to SalesManID in the list projection.
            var lngID = Int64.Parse(row.Cells["clmSalesManid"].Value.ToString());
            // The row is read again from the data context rather than from allSalesMen. If the row
            // no longer exists, the form keeps its current mode.
            TblSalesManBeforeEdit = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans
                .Where(fid => fid.SalesManID == lngID).FirstOrDefault();
            if (TblSalesManBeforeEdit == null)
                return;
            // Tag is set before the fields are filled, so a later save takes the update branch.
            Tag = "edit";
            SalesManPropertyShow();
        }
        /// <summary>
        /// Resets to new-record mode. This runs on load, after each successful save or delete, and
        /// from the cancel button. That button has CausesValidation off, so leaving a duplicate
        /// code this way skips the code check.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            TblSalesManBeforeEdit = null;
            lngSalesManID = 0;
            bolEditSalesMan = false;
            SetHeaderEditMode(false, null);
            // The whole table is loaded into memory sorted by name. Searching and filtering
            // afterwards work on this list only.
            allSalesMen = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans
                .OrderBy(od => od.SalesManName).ToList();
            // The search text and status filter are not cleared, so the reloaded list still
            // honours them.
            ApplyListFilter();
            cmbsex.SelectedIndex = 0;
            txtPass.Text=txtDescription.Text =txtTel.Text=txtMob.Text =txtSalesManName.Text  =
            txtNationalCod.Text = txtAddress.Text = "";
            clsDateInput.SetDate(mskStartDate, clsDateInput.Today);
            mskEndDate.Text = "";
            Tag = "save";
            btnDeleteJaltelin.Enabled = false;
            // The proposed code comes from clsSalesMan.MaxSalesManCod. Focusing the box afterwards
            // lets the user accept or overwrite it.
            txtSalesManCod.Text = clsSalesMan.MaxSalesManCod().ToString();
            txtSalesManCod.Focus();
        }

        /// <summary>
        /// An in-memory snapshot that only the cancel handler refreshes. The grid shows it through
        /// ApplyListFilter.
        /// </summary>
        private List<TblSalesMan> allSalesMen = new List<TblSalesMan>();

        // فیلتر فهرست (نام / کد / شماره همراه + وضعیت) + شمارنده
        private void ApplyListFilter()
        {
            // A null search box counts as empty, and surrounding spaces are trimmed before
            // matching.
            string key = (txtSearch.Text ?? "").Trim();
            // Filter index 0 keeps every row. Index 1 keeps a row when IsActive equals true, and
            // index 2 keeps it when IsActive equals false. For example, with mode 2, (2 == 1) is
            // false, so only inactive rows pass.
            int mode = cmbFilter.SelectedIndex;
            // A row passes the text test when the name contains the key (ignoring case), the
            // mobile contains it, or the code equals it exactly. A key of "12" matches code 12 but
            // not 120, and any mobile containing "12". The projection's StatusText feeds the
            // status column that StyleGrid adds.
            var list = allSalesMen
                .Where(s => mode == 0 || (mode == 1) == s.IsActive)
                .Where(s => key.Length == 0
                         || (s.SalesManName ?? "").IndexOf(key, StringComparison.CurrentCultureIgnoreCase) >= 0
                         || (s.SalesManMob ?? "").Contains(key)
                         || s.SalesManCod.ToString() == key)
                .Select(s => new
                {
                    s.SalesManID,
                    s.SalesManCod,
                    s.SalesManName,
                    s.SalesManMob,
                    StatusText = s.IsActive ? "فعال" : "غیرفعال"
                })
                .ToList();
            // The grid columns bind by FieldName to the anonymous properties, so renaming one
            // breaks its column.
            radGridView1.DataSource = list;
            // With 40 rows loaded, showing all 40 gives "40 نفر", and showing 7 of them gives "7
            // از 40".
            lblCount.Text = list.Count == allSalesMen.Count
                ? list.Count + " نفر" : list.Count + " از " + allSalesMen.Count;
        }

        // تاریخ: فقط در صورت تکمیل بودن به مقدار خوانده می‌شود (در غیر این صورت تهی می‌ماند)
        private static DateTime? ReadDate(ObvaVo.Windows.Forms.MaskedTextBox box)
        {
            // Fewer than eight digits in the mask means the date is incomplete, so it is returned
            // as null. An empty box has zero digits and also gives null.
            if (box.Text.Count(char.IsDigit) < 8)
                return null;
            // English_Date is read only after clsDateInput.SyncHrr has been called on the box.
            clsDateInput.SyncHrr(box);
            return box.English_Date;
        }

        // باز کردن ردیف فهرست با Enter
        private void radGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Enter opens the current row just as a double-click would.
            if (e.KeyCode == Keys.Return)
                radGridView1_CellDoubleClick(sender, null);
        }

        // کلید F2: ذخیره
        private void frmSalesMan_KeyDown(object sender, KeyEventArgs e)
        {
            // Saves through the same path as the button, including its checks.
            if (e.KeyCode == Keys.F2) { btnSaveJaltelin_Click(sender, null); }
        }

        // حذف با تأیید و پاک‌سازی فرم
        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            // Without a loaded record there is nothing to delete. The delete button is also
            // disabled in that state.
            if (TblSalesManBeforeEdit == null)
                return;

            // The row with SalesManID 1 is refused before any prompt. The message states that
            // invoices without a sales expert use it.
            if (TblSalesManBeforeEdit.SalesManID == 1)
            {
                AppMessageBox.Show("از این نام جهت فاکتورهای بدون کارشناس فروش استفاده میشود و قابل حذف نمیباشد."
                    , "حذف کد رزرو شده", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The default button is the second one (No), so pressing Enter declines the delete.
            if (AppMessageBox.Show("آیا  " + txtSalesManName.Text + " از سیستم حذف شود؟ ",
            "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
            == DialogResult.No)
                return;
            // As with saving, the record is refetched inside the Db.Save callback and then deleted
            // and submitted on the shared data context.
            if (!Db.Save(() =>
            {
                TblSalesManBeforeEdit = Db.Refetch(TblSalesManBeforeEdit);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSalesMans
                .DeleteOnSubmit(TblSalesManBeforeEdit);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }))
            { TblSalesManBeforeEdit = Db.Refetch(TblSalesManBeforeEdit); return; }
            // After a successful delete, the form and list reset to new-record mode.
            btnCancelJaltelin_Click(sender, null);
        }

        /// <summary>
        /// OnLoad applies the card layout before base.OnLoad raises this event, so the first reset
        /// runs on the finished layout.
        /// </summary>
        private void frmSalesMan_Load(object sender, EventArgs e)
        {
            btnCancelJaltelin_Click(sender, null);
        }

        /// <summary>
        /// Checks, when the code box is validated, whether the typed code already belongs to
        /// another record.
        /// </summary>
        private void txtSalesManCod_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The check is skipped while the form's active control is still the code box itself.
            if (ActiveControl.Equals(sender))
                return;
            if (string.IsNullOrEmpty(txtSalesManCod.Text))
                return;

            var objClsSalesMan = new clsSalesMan();
            // long.Parse expects digits only. The lookup goes through
            // clsSalesMan.SalesManProperty.
            var itemSalesMan = objClsSalesMan.SalesManProperty(long.Parse(txtSalesManCod.Text));
            // No record has this code, so it is free to use.
            if (itemSalesMan == null)
                return;

            // A conflict is raised only when the owner differs from the open record. Re-entering
            // the open record's own code passes silently.
            if (TblSalesManBeforeEdit == null || TblSalesManBeforeEdit.SalesManID != itemSalesMan.SalesManID)
            {
                if (AppMessageBox.Show("کد " + txtSalesManCod.Text + " قبلا به نام " +
                itemSalesMan.SalesManName + " تعریف شده است آیا آن را اصلاح میکنید؟",
                "کد تکراری", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                == DialogResult.Yes)
                {
                    // Answering yes switches the form to editing the existing owner of that code.
                    TblSalesManBeforeEdit = itemSalesMan;
                    SalesManPropertyShow();
                    txtSalesManCod.Focus();
                    Tag = "edit";
                }
                else
                {
                    // Answering no cancels validation, so focus stays in the code box until the
                    // code changes or the cancel button is used.
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Fills the form from TblSalesManBeforeEdit, which every caller sets to a non-null record
        /// first. It also enables delete and switches the header to edit mode.
        /// </summary>
        private void SalesManPropertyShow()
        {
            btnDeleteJaltelin.Enabled = true;
            bolEditSalesMan = true;
            txtSalesManCod.Text = TblSalesManBeforeEdit.SalesManCod.ToString();
            txtSalesManName.Text = TblSalesManBeforeEdit.SalesManName;
            ShowDate(mskStartDate, TblSalesManBeforeEdit.DateOfStart);
            ShowDate(mskEndDate, TblSalesManBeforeEdit.DateOfEnd);
            // This mirrors save, where index 0 is stored as IsActive = true.
            cmbsex.SelectedIndex = TblSalesManBeforeEdit.IsActive ? 0 : 1;
            txtDescription.Text = TblSalesManBeforeEdit.SalesManDescription;
            txtTel.Text = TblSalesManBeforeEdit.SalesManTel;
            txtMob.Text = TblSalesManBeforeEdit.SalesManMob;
            txtAddress.Text = TblSalesManBeforeEdit.SalesManAddress;
            // The code is kept as a number; its ten digits come back with their leading zeros.
            txtNationalCod.Text = TblSalesManBeforeEdit.NationalCod == 0 ? "" : TblSalesManBeforeEdit.NationalCod.ToString("0000000000");
            // The password shows masked, because BuildModernLayout turns on UseSystemPasswordChar
            // for this box.
            txtPass.Text = TblSalesManBeforeEdit.password;
            SetHeaderEditMode(true, TblSalesManBeforeEdit.SalesManName);
        }

        // نمایش تاریخ ذخیره‌شده، یا خالی در صورت نبودن تاریخ
        private static void ShowDate(ObvaVo.Windows.Forms.MaskedTextBox box, DateTime? date)
        {
            // A missing date leaves the box empty, and ReadDate turns an empty box back into null,
            // so null dates survive an edit unchanged.
            if (date.HasValue)
                clsDateInput.SetDate(box, date.Value);
            else
                box.Text = "";
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
           this.Close();
        }

        /// <summary>
        /// Unicode marshalling sends the string as UTF-16. Only the search box's cue-text handler
        /// calls this.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);
        /// <summary>
        /// Disposes the designer component container before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer
        /// <summary>
        /// Designer-built controls. BuildModernLayout later changes the parent, position, size,
        /// font and caption of most of them, so editing locations or label texts here has no
        /// visible effect for controls that Place positions.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.Data.SortDescriptor sortDescriptor1 = new Telerik.WinControls.Data.SortDescriptor();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSalesMan));
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.txtPass = new ObvaVo.Windows.Forms.TextBox();
            this.mskEndDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.mskStartDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.cmbsex = new ObvaVo.Windows.Forms.ComboBox();
            this.label9 = new ObvaVo.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtAddress = new ObvaVo.Windows.Forms.TextBox();
            this.txtDescription = new ObvaVo.Windows.Forms.TextBox();
            this.txtSalesManCod = new ObvaVo.Windows.Forms.TextBox();
            this.txtMob = new ObvaVo.Windows.Forms.TextBox();
            this.txtNationalCod = new ObvaVo.Windows.Forms.TextBox();
            this.txtTel = new ObvaVo.Windows.Forms.TextBox();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.txtSalesManName = new ObvaVo.Windows.Forms.TextBox();
            this.label6 = new ObvaVo.Windows.Forms.Label();
            this.label10 = new ObvaVo.Windows.Forms.Label();
            this.label7 = new ObvaVo.Windows.Forms.Label();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.label5 = new ObvaVo.Windows.Forms.Label();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.label8 = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.label11 = new ObvaVo.Windows.Forms.Label();
            this.tblLayoutJaltelin = new System.Windows.Forms.TableLayoutPanel();
            this.pnlbtnSaveJaltelin = new System.Windows.Forms.Panel();
            this.btnSaveJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnDeleteJaltelin = new System.Windows.Forms.Panel();
            this.btnDeleteJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnCancelJaltelin = new System.Windows.Forms.Panel();
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.pnlbtnExitJaltelin = new System.Windows.Forms.Panel();
            this.btnExitJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody3.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).BeginInit();
            this.tblLayoutJaltelin.SuspendLayout();
            this.pnlbtnSaveJaltelin.SuspendLayout();
            this.pnlbtnDeleteJaltelin.SuspendLayout();
            this.pnlbtnCancelJaltelin.SuspendLayout();
            this.pnlbtnExitJaltelin.SuspendLayout();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody3
            // 
            this.panelHeaderFooterBody3.BackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.BodyBackColor = System.Drawing.Color.Transparent;
            this.panelHeaderFooterBody3.Controls.Add(this.txtPass);
            this.panelHeaderFooterBody3.Controls.Add(this.mskEndDate);
            this.panelHeaderFooterBody3.Controls.Add(this.mskStartDate);
            this.panelHeaderFooterBody3.Controls.Add(this.cmbsex);
            this.panelHeaderFooterBody3.Controls.Add(this.label9);
            this.panelHeaderFooterBody3.Controls.Add(this.panel1);
            this.panelHeaderFooterBody3.Controls.Add(this.txtAddress);
            this.panelHeaderFooterBody3.Controls.Add(this.txtDescription);
            this.panelHeaderFooterBody3.Controls.Add(this.txtSalesManCod);
            this.panelHeaderFooterBody3.Controls.Add(this.txtMob);
            this.panelHeaderFooterBody3.Controls.Add(this.txtNationalCod);
            this.panelHeaderFooterBody3.Controls.Add(this.txtTel);
            this.panelHeaderFooterBody3.Controls.Add(this.label2);
            this.panelHeaderFooterBody3.Controls.Add(this.txtSalesManName);
            this.panelHeaderFooterBody3.Controls.Add(this.label6);
            this.panelHeaderFooterBody3.Controls.Add(this.label10);
            this.panelHeaderFooterBody3.Controls.Add(this.label7);
            this.panelHeaderFooterBody3.Controls.Add(this.label3);
            this.panelHeaderFooterBody3.Controls.Add(this.label5);
            this.panelHeaderFooterBody3.Controls.Add(this.label4);
            this.panelHeaderFooterBody3.Controls.Add(this.label8);
            this.panelHeaderFooterBody3.Controls.Add(this.label1);
            this.panelHeaderFooterBody3.Controls.Add(this.label11);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 49);
            this.panelHeaderFooterBody3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(882, 427);
            this.panelHeaderFooterBody3.TabIndex = 0;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header_Footer;
            // 
            // txtPass
            // 
            this.txtPass.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtPass.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtPass.DisableCopyAndPaste = false;
            this.txtPass.DisablePasteString = false;
            this.txtPass.ForeColor = System.Drawing.Color.Black;
            this.txtPass.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtPass.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.None;
            this.txtPass.Is_Require = false;
            this.txtPass.Location = new System.Drawing.Point(548, 96);
            this.txtPass.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtPass.Name = "txtPass";
            this.txtPass.NullableText = "";
            this.txtPass.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtPass.Size = new System.Drawing.Size(132, 27);
            this.txtPass.TabIndex = 3;
            // 
            // mskEndDate
            // 
            this.mskEndDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.English_Date = new System.DateTime(((long)(0)));
            this.mskEndDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.Location = new System.Drawing.Point(682, 222);
            this.mskEndDate.Masked = ObvaVo.Windows.Forms.Mask.date;
            this.mskEndDate.Name = "mskEndDate";
            this.mskEndDate.Persian_Date = null;
            this.mskEndDate.Size = new System.Drawing.Size(94, 27);
            this.mskEndDate.TabIndex = 7;
            // 
            // mskStartDate
            // 
            this.mskStartDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.English_Date = new System.DateTime(((long)(0)));
            this.mskStartDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.Location = new System.Drawing.Point(778, 222);
            this.mskStartDate.Masked = ObvaVo.Windows.Forms.Mask.date;
            this.mskStartDate.Name = "mskStartDate";
            this.mskStartDate.Persian_Date = null;
            this.mskStartDate.Size = new System.Drawing.Size(93, 27);
            this.mskStartDate.TabIndex = 6;
            // 
            // cmbsex
            // 
            this.cmbsex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbsex.FormattingEnabled = true;
            this.cmbsex.Items.AddRange(new object[] {
            "فعال",
            "غیر فعال"});
            this.cmbsex.Location = new System.Drawing.Point(549, 34);
            this.cmbsex.Name = "cmbsex";
            this.cmbsex.Size = new System.Drawing.Size(164, 28);
            this.cmbsex.TabIndex = 1;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.BackColor = System.Drawing.Color.Transparent;
            this.label9.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label9.ForeColor = System.Drawing.Color.Black;
            this.label9.Location = new System.Drawing.Point(623, 10);
            this.label9.Name = "label9";
            this.label9.Opacity = 0;
            this.label9.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label9.Size = new System.Drawing.Size(90, 19);
            this.label9.TabIndex = 11;
            this.label9.Text = "وضعیت عملکرد :";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label9.UseCompatibleTextRendering = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.radGridView1);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.ForeColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(542, 427);
            this.panel1.TabIndex = 9;
            // 
            // radGridView1
            // 
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.radGridView1.Location = new System.Drawing.Point(0, 35);
            this.radGridView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowDeleteRow = false;
            this.radGridView1.MasterTemplate.AllowDragToGroup = false;
            this.radGridView1.MasterTemplate.AllowEditRow = false;
            this.radGridView1.MasterTemplate.AutoGenerateColumns = false;
            this.radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "SalesManCod";
            gridViewTextBoxColumn1.HeaderText = "کد کارشناس فروش";
            gridViewTextBoxColumn1.Name = "clmSalesManCod";
            gridViewTextBoxColumn1.Width = 116;
            gridViewTextBoxColumn2.FieldName = "SalesManName";
            gridViewTextBoxColumn2.HeaderText = "نام کارشناس فروش";
            gridViewTextBoxColumn2.Name = "clmSalesManName";
            gridViewTextBoxColumn2.Width = 272;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "SalesManID";
            gridViewTextBoxColumn3.HeaderText = "SalesManID";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmSalesManID";
            gridViewTextBoxColumn3.VisibleInColumnChooser = false;
            gridViewTextBoxColumn4.FieldName = "SalesManMob";
            gridViewTextBoxColumn4.HeaderText = "شماره همراه";
            gridViewTextBoxColumn4.Name = "clmMob";
            gridViewTextBoxColumn4.Width = 136;
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn1);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn2);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn3);
            this.radGridView1.MasterTemplate.Columns.Add(gridViewTextBoxColumn4);
            this.radGridView1.MasterTemplate.EnableGrouping = false;
            sortDescriptor1.PropertyName = "clmFactoryName";
            this.radGridView1.MasterTemplate.SortDescriptors.AddRange(new Telerik.WinControls.Data.SortDescriptor[] {
            sortDescriptor1});
            this.radGridView1.Name = "radGridView1";
            this.radGridView1.Size = new System.Drawing.Size(542, 392);
            this.radGridView1.TabIndex = 0;
            this.radGridView1.Text = "radGridView1";
            this.radGridView1.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.radGridView1_CellDoubleClick);
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(542, 35);
            this.panel2.TabIndex = 1;
            // 
            // txtAddress
            // 
            this.txtAddress.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtAddress.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtAddress.DisableCopyAndPaste = false;
            this.txtAddress.DisablePasteString = false;
            this.txtAddress.ForeColor = System.Drawing.Color.Black;
            this.txtAddress.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtAddress.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.None;
            this.txtAddress.Is_Require = false;
            this.txtAddress.Location = new System.Drawing.Point(549, 301);
            this.txtAddress.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtAddress.Multiline = true;
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.NullableText = "";
            this.txtAddress.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtAddress.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtAddress.Size = new System.Drawing.Size(322, 41);
            this.txtAddress.TabIndex = 9;
            // 
            // txtDescription
            // 
            this.txtDescription.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtDescription.DisableCopyAndPaste = false;
            this.txtDescription.DisablePasteString = false;
            this.txtDescription.ForeColor = System.Drawing.Color.Black;
            this.txtDescription.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtDescription.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.None;
            this.txtDescription.Is_Require = false;
            this.txtDescription.Location = new System.Drawing.Point(549, 374);
            this.txtDescription.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.NullableText = "";
            this.txtDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDescription.Size = new System.Drawing.Size(322, 49);
            this.txtDescription.TabIndex = 10;
            // 
            // txtSalesManCod
            // 
            this.txtSalesManCod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtSalesManCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtSalesManCod.DisableCopyAndPaste = false;
            this.txtSalesManCod.DisablePasteString = true;
            this.txtSalesManCod.ForeColor = System.Drawing.Color.Black;
            this.txtSalesManCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtSalesManCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Int;
            this.txtSalesManCod.Is_Require = false;
            this.txtSalesManCod.Location = new System.Drawing.Point(719, 35);
            this.txtSalesManCod.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtSalesManCod.Name = "txtSalesManCod";
            this.txtSalesManCod.NullableText = "0";
            this.txtSalesManCod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtSalesManCod.Size = new System.Drawing.Size(151, 27);
            this.txtSalesManCod.TabIndex = 0;
            this.txtSalesManCod.Text = "0";
            this.txtSalesManCod.Validating += new System.ComponentModel.CancelEventHandler(this.txtSalesManCod_Validating);
            // 
            // txtMob
            // 
            this.txtMob.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtMob.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtMob.DisableCopyAndPaste = false;
            this.txtMob.DisablePasteString = false;
            this.txtMob.ForeColor = System.Drawing.Color.Black;
            this.txtMob.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtMob.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.None;
            this.txtMob.Is_Require = false;
            this.txtMob.Location = new System.Drawing.Point(682, 159);
            this.txtMob.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtMob.Name = "txtMob";
            this.txtMob.NullableText = "";
            this.txtMob.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtMob.Size = new System.Drawing.Size(188, 27);
            this.txtMob.TabIndex = 4;
            // 
            // txtNationalCod
            // 
            this.txtNationalCod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtNationalCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtNationalCod.DisableCopyAndPaste = false;
            this.txtNationalCod.DisablePasteString = false;
            this.txtNationalCod.ForeColor = System.Drawing.Color.Black;
            this.txtNationalCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtNationalCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.None;
            this.txtNationalCod.Is_Require = false;
            this.txtNationalCod.Location = new System.Drawing.Point(549, 222);
            this.txtNationalCod.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtNationalCod.Name = "txtNationalCod";
            this.txtNationalCod.NullableText = "";
            this.txtNationalCod.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtNationalCod.Size = new System.Drawing.Size(132, 27);
            this.txtNationalCod.TabIndex = 8;
            // 
            // txtTel
            // 
            this.txtTel.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtTel.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTel.DisableCopyAndPaste = false;
            this.txtTel.DisablePasteString = false;
            this.txtTel.ForeColor = System.Drawing.Color.Black;
            this.txtTel.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtTel.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.None;
            this.txtTel.Is_Require = false;
            this.txtTel.Location = new System.Drawing.Point(549, 159);
            this.txtTel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtTel.Name = "txtTel";
            this.txtTel.NullableText = "";
            this.txtTel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtTel.Size = new System.Drawing.Size(132, 27);
            this.txtTel.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(758, 10);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(113, 19);
            this.label2.TabIndex = 5;
            this.label2.Text = "کد کارشناس فروش :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.UseCompatibleTextRendering = true;
            // 
            // txtSalesManName
            // 
            this.txtSalesManName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtSalesManName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtSalesManName.DisableCopyAndPaste = false;
            this.txtSalesManName.DisablePasteString = false;
            this.txtSalesManName.ForeColor = System.Drawing.Color.Black;
            this.txtSalesManName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtSalesManName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.None;
            this.txtSalesManName.Is_Require = false;
            this.txtSalesManName.Location = new System.Drawing.Point(682, 96);
            this.txtSalesManName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtSalesManName.Name = "txtSalesManName";
            this.txtSalesManName.NullableText = "";
            this.txtSalesManName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtSalesManName.Size = new System.Drawing.Size(189, 27);
            this.txtSalesManName.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(779, 131);
            this.label6.Name = "label6";
            this.label6.Opacity = 0;
            this.label6.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label6.Size = new System.Drawing.Size(80, 19);
            this.label6.TabIndex = 5;
            this.label6.Text = "شماره همراه :";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label6.UseCompatibleTextRendering = true;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label10.ForeColor = System.Drawing.Color.Black;
            this.label10.Location = new System.Drawing.Point(623, 197);
            this.label10.Name = "label10";
            this.label10.Opacity = 0;
            this.label10.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label10.Size = new System.Drawing.Size(52, 19);
            this.label10.TabIndex = 1;
            this.label10.Text = "کد ملی :";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label10.UseCompatibleTextRendering = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label7.ForeColor = System.Drawing.Color.Black;
            this.label7.Location = new System.Drawing.Point(711, 197);
            this.label7.Name = "label7";
            this.label7.Opacity = 0;
            this.label7.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label7.Size = new System.Drawing.Size(63, 19);
            this.label7.TabIndex = 1;
            this.label7.Text = "تاریخ پایان :";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label7.UseCompatibleTextRendering = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(801, 197);
            this.label3.Name = "label3";
            this.label3.Opacity = 0;
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(70, 19);
            this.label3.TabIndex = 1;
            this.label3.Text = "تاریخ شروع :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.UseCompatibleTextRendering = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label5.ForeColor = System.Drawing.Color.Black;
            this.label5.Location = new System.Drawing.Point(824, 273);
            this.label5.Name = "label5";
            this.label5.Opacity = 0;
            this.label5.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label5.Size = new System.Drawing.Size(41, 19);
            this.label5.TabIndex = 1;
            this.label5.Text = "آدرس :";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label5.UseCompatibleTextRendering = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label4.ForeColor = System.Drawing.Color.Black;
            this.label4.Location = new System.Drawing.Point(639, 131);
            this.label4.Name = "label4";
            this.label4.Opacity = 0;
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(36, 19);
            this.label4.TabIndex = 3;
            this.label4.Text = "تلفن :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label4.UseCompatibleTextRendering = true;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label8.ForeColor = System.Drawing.Color.Black;
            this.label8.Location = new System.Drawing.Point(806, 346);
            this.label8.Name = "label8";
            this.label8.Opacity = 0;
            this.label8.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label8.Size = new System.Drawing.Size(57, 19);
            this.label8.TabIndex = 1;
            this.label8.Text = "توضیحات :";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label8.UseCompatibleTextRendering = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(755, 69);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(114, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "نام کارشناس فروش :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.UseCompatibleTextRendering = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.BackColor = System.Drawing.Color.Transparent;
            this.label11.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label11.ForeColor = System.Drawing.Color.Black;
            this.label11.Location = new System.Drawing.Point(539, 69);
            this.label11.Name = "label11";
            this.label11.Opacity = 0;
            this.label11.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label11.Size = new System.Drawing.Size(142, 19);
            this.label11.TabIndex = 13;
            this.label11.Text = "رمز ورود به سامانه فروش :";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label11.UseCompatibleTextRendering = true;
            // 
            // tblLayoutJaltelin
            // 
            this.tblLayoutJaltelin.ColumnCount = 6;
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 171F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 114F));
            this.tblLayoutJaltelin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnSaveJaltelin, 1, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnDeleteJaltelin, 2, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnCancelJaltelin, 3, 0);
            this.tblLayoutJaltelin.Controls.Add(this.pnlbtnExitJaltelin, 4, 0);
            this.tblLayoutJaltelin.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblLayoutJaltelin.ForeColor = System.Drawing.Color.Black;
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 476);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(882, 47);
            this.tblLayoutJaltelin.TabIndex = 1;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(530, 4);
            this.pnlbtnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnSaveJaltelin.Name = "pnlbtnSaveJaltelin";
            this.pnlbtnSaveJaltelin.Size = new System.Drawing.Size(165, 39);
            this.pnlbtnSaveJaltelin.TabIndex = 0;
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
            this.btnSaveJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnSaveJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveJaltelin.Name = "btnSaveJaltelin";
            this.btnSaveJaltelin.Size = new System.Drawing.Size(165, 39);
            this.btnSaveJaltelin.TabIndex = 0;
            this.btnSaveJaltelin.Text = "ذخیره  (F2)\r\n";
            this.btnSaveJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveJaltelin.UseCompatibleTextRendering = true;
            this.btnSaveJaltelin.UseVisualStyleBackColor = true;
            this.btnSaveJaltelin.Click += new System.EventHandler(this.btnSaveJaltelin_Click);
            // 
            // pnlbtnDeleteJaltelin
            // 
            this.pnlbtnDeleteJaltelin.Controls.Add(this.btnDeleteJaltelin);
            this.pnlbtnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(416, 4);
            this.pnlbtnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnDeleteJaltelin.Name = "pnlbtnDeleteJaltelin";
            this.pnlbtnDeleteJaltelin.Size = new System.Drawing.Size(108, 39);
            this.pnlbtnDeleteJaltelin.TabIndex = 0;
            // 
            // btnDeleteJaltelin
            // 
            this.btnDeleteJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDeleteJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDeleteJaltelin.Enabled = false;
            this.btnDeleteJaltelin.FlatAppearance.BorderSize = 0;
            this.btnDeleteJaltelin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDeleteJaltelin.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnDeleteJaltelin.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDeleteJaltelin.Image = global::BellaVan.Properties.Resources.delete2;
            this.btnDeleteJaltelin.Image_On_Focuse = null;
            this.btnDeleteJaltelin.Image_On_Lost_Focuse = null;
            this.btnDeleteJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDeleteJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnDeleteJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDeleteJaltelin.Name = "btnDeleteJaltelin";
            this.btnDeleteJaltelin.Size = new System.Drawing.Size(108, 39);
            this.btnDeleteJaltelin.TabIndex = 0;
            this.btnDeleteJaltelin.Text = "حذف";
            this.btnDeleteJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDeleteJaltelin.UseCompatibleTextRendering = true;
            this.btnDeleteJaltelin.UseVisualStyleBackColor = true;
            this.btnDeleteJaltelin.Click += new System.EventHandler(this.btnDeleteJaltelin_Click);
            // 
            // pnlbtnCancelJaltelin
            // 
            this.pnlbtnCancelJaltelin.Controls.Add(this.btnCancelJaltelin);
            this.pnlbtnCancelJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(302, 4);
            this.pnlbtnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnCancelJaltelin.Name = "pnlbtnCancelJaltelin";
            this.pnlbtnCancelJaltelin.Size = new System.Drawing.Size(108, 39);
            this.pnlbtnCancelJaltelin.TabIndex = 0;
            // 
            // btnCancelJaltelin
            // 
            this.btnCancelJaltelin.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnCancelJaltelin.CausesValidation = false;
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
            this.btnCancelJaltelin.Location = new System.Drawing.Point(0, 0);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(108, 39);
            this.btnCancelJaltelin.TabIndex = 0;
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
            // 
            // pnlbtnExitJaltelin
            // 
            this.pnlbtnExitJaltelin.Controls.Add(this.btnExitJaltelin);
            this.pnlbtnExitJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(188, 4);
            this.pnlbtnExitJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pnlbtnExitJaltelin.Name = "pnlbtnExitJaltelin";
            this.pnlbtnExitJaltelin.Size = new System.Drawing.Size(108, 39);
            this.pnlbtnExitJaltelin.TabIndex = 0;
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
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(882, 49);
            this.panelHeaderFooterBody1.TabIndex = 3;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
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
            this.lblTitr.Size = new System.Drawing.Size(882, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "مدیریت کارشناس فروش ";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmSalesMan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(882, 523);
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmSalesMan";
            this.Text = "کارشناس فروش";
            this.Load += new System.EventHandler(this.frmSalesMan_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSalesMan_KeyDown);
            this.panelHeaderFooterBody3.ResumeLayout(false);
            this.panelHeaderFooterBody3.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radGridView1)).EndInit();
            this.tblLayoutJaltelin.ResumeLayout(false);
            this.pnlbtnSaveJaltelin.ResumeLayout(false);
            this.pnlbtnDeleteJaltelin.ResumeLayout(false);
            this.pnlbtnCancelJaltelin.ResumeLayout(false);
            this.pnlbtnExitJaltelin.ResumeLayout(false);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        public TableLayoutPanel tblLayoutJaltelin;
        private Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnDeleteJaltelin;
        private Panel pnlbtnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private ObvaVo.Windows.Forms.MaskedTextBox mskEndDate;
        private ObvaVo.Windows.Forms.MaskedTextBox mskStartDate;
        private ObvaVo.Windows.Forms.ComboBox cmbsex;
        private ObvaVo.Windows.Forms.Label label9;
        private Panel panel1;
        private Telerik.WinControls.UI.RadGridView radGridView1;
        private Panel panel2;
        private ObvaVo.Windows.Forms.TextBox txtAddress;
        private ObvaVo.Windows.Forms.TextBox txtDescription;
        private ObvaVo.Windows.Forms.TextBox txtSalesManCod;
        private ObvaVo.Windows.Forms.TextBox txtMob;
        private ObvaVo.Windows.Forms.TextBox txtNationalCod;
        private ObvaVo.Windows.Forms.TextBox txtTel;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.TextBox txtSalesManName;
        private ObvaVo.Windows.Forms.Label label6;
        private ObvaVo.Windows.Forms.Label label10;
        private ObvaVo.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.Label label5;
        private ObvaVo.Windows.Forms.Label label4;
        private ObvaVo.Windows.Forms.Label label8;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.TextBox txtPass;
        private ObvaVo.Windows.Forms.Label label11;
        #endregion

        #region Modern layout
        // ارتفاع نوار ابزار و فیلدهای آن و عرض کارت‌ها
        private const int ToolbarHeight = 52, ToolbarFieldHeight = 36, CardWidth = 440;
        // رنگ‌های تأکید، حالت اصلاح، عنوان، برچسب و ردیف‌های غیرفعال
        private static readonly Color AccentColor = Color.FromArgb(37, 99, 235), EditColor = Color.FromArgb(220, 38, 38),
            TitleColor = Color.FromArgb(17, 24, 39), CaptionColor = Color.FromArgb(75, 85, 99),
            MutedColor = Color.FromArgb(100, 116, 139), HairlineColor = Color.FromArgb(226, 232, 240),
            InactiveColor = Color.FromArgb(148, 163, 184);

        /// <summary>
        /// These are created in BuildModernLayout and are null until it runs. LayoutToolbar checks
        /// txtSearch for null for that reason.
        /// </summary>
        private Panel pnlEdit, pnlList, pnlToolbar, pnlHeaderAccent;
        private TextBox txtSearch;
        private ComboBox cmbFilter;
        private Label lblHeaderIcon, lblSubTitle, lblCount;
        private SettingsCard cardMain, cardMore;

        // سازماندهی صفحه: پنل ورود (با اسکرول در صورت کمبود جا) و فهرست جستجوپذیر
        private void BuildModernLayout()
        {
            // This is paired with ResumeLayout(true) at the end, so the many reparenting steps are
            // laid out once.
            SuspendLayout();
            BackColor = FormStyler.PageBack;
            Font = new Font("Tahoma", 9.75f);
            // The designer's fixed border and disabled maximize box are replaced here with a
            // resizable window.
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = true;
            CloseFormWithEsc = true;
            // اندازه پیش‌فرض، محدود به ناحیه کاری صفحه و با حداقل اندازه
            ClientSize = new Size(1080, 740);
            MinimumSize = new Size(900, 520);
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            Size = new Size(Math.Min(Width, wa.Width), Math.Min(Height, wa.Height));

            // سرصفحه: نوار مسطح با نوار رنگی در سمت راست
            Panel header = new Panel { Dock = DockStyle.Top, Height = 68, BackColor = Color.White },
                  hairline = new Panel { Dock = DockStyle.Bottom, Height = 1, BackColor = HairlineColor };
            // SetHeaderEditMode recolours this strip between the accent colour and the edit
            // colour.
            pnlHeaderAccent = new Panel { Dock = DockStyle.Right, Width = 4, BackColor = AccentColor };
            // Its image is drawn and replaced by SetHeaderEditMode.
            lblHeaderIcon = new Label { Dock = DockStyle.Right, Width = 60,
                TextAlign = ContentAlignment.MiddleCenter, ImageAlign = ContentAlignment.MiddleCenter };
            Panel texts = new Panel { Dock = DockStyle.Fill, Padding = new Padding(16, 9, 0, 0) };
            lblSubTitle = new Label
            {
                Dock = DockStyle.Top, Height = 20, Font = new Font("Tahoma", 8.25f), ForeColor = MutedColor,
                RightToLeft = RightToLeft.Yes, TextAlign = ContentAlignment.MiddleLeft,
                Text = "برای اصلاح، روی ردیف دوبار کلیک کنید   •   F2 ذخیره   •   Esc عملیات و خروج"
            };
            // عنوان فرم به سرصفحه منتقل می‌شود
            lblTitr.Parent = texts;
            lblTitr.Dock = DockStyle.Top;
            lblTitr.Height = 30;
            lblTitr.Font = new Font("Tahoma", 12.75f, FontStyle.Bold);
            lblTitr.ForeColor = TitleColor;
            lblTitr.BackColor = Color.Transparent;
            lblTitr.TextAlign = ContentAlignment.MiddleLeft;
            lblTitr.Padding = Padding.Empty;
            // Both labels dock to the top, so their order inside texts decides which one sits
            // above the other.
            texts.Controls.Add(lblSubTitle);
            texts.Controls.Add(lblTitr);
            header.Controls.Add(texts);
            header.Controls.Add(lblHeaderIcon);
            header.Controls.Add(pnlHeaderAccent);
            header.Controls.Add(hairline);

            // نوار فرمان: هر دکمه رنگ و نماد خودش را دارد
            Panel footer = new Panel { Dock = DockStyle.Bottom, Height = 64, BackColor = Color.White },
                  footerHairline = new Panel { Dock = DockStyle.Top, Height = 1, BackColor = HairlineColor };
            // The designer's button table is moved into the new footer. Reparenting takes it out
            // of the form's own controls.
            tblLayoutJaltelin.Parent = footer;
            tblLayoutJaltelin.Dock = DockStyle.Fill;
            // Columns 1 to 4 hold the four buttons. Columns 0 and 5 are 50% each, so the 532 fixed
            // pixels (160 + 3 × 124) sit centred in the footer.
            tblLayoutJaltelin.ColumnStyles[1].Width = 160;
            tblLayoutJaltelin.ColumnStyles[2].Width = 124;
            tblLayoutJaltelin.ColumnStyles[3].Width = 124;
            tblLayoutJaltelin.ColumnStyles[4].Width = 124;
            foreach (Panel p in new[] { pnlbtnSaveJaltelin, pnlbtnDeleteJaltelin, pnlbtnCancelJaltelin, pnlbtnExitJaltelin })
                p.Margin = new Padding(5, 11, 5, 11);
            footer.Controls.Add(footerHairline);
            // Each button gets two colours and an icon glyph through ButtonStyler.
            ButtonStyler.Style(btnSaveJaltelin, AccentColor, Color.FromArgb(29, 78, 216), "\uE74E");
            ButtonStyler.Style(btnDeleteJaltelin, EditColor, Color.FromArgb(185, 28, 28), "\uE74D");
            ButtonStyler.Style(btnCancelJaltelin, Color.FromArgb(100, 116, 139), Color.FromArgb(71, 85, 105), "\uE72C");
            ButtonStyler.Style(btnExitJaltelin, Color.FromArgb(51, 65, 85), Color.FromArgb(30, 41, 59), "\uE711");
            foreach (var b in new[] { btnSaveJaltelin, btnDeleteJaltelin, btnCancelJaltelin, btnExitJaltelin })
            {
                // The focus-dependent images are cleared so the styled look stays the same on
                // focus changes.
                b.Image_On_Focuse = b.Image_On_Lost_Focuse = null;
                b.Font = new Font("Tahoma", 9.75f, FontStyle.Bold);
            }
            btnCancelJaltelin.Text = "انصراف";

            // پنل ورود در سمت راست با دو کارت مشخصات
            pnlEdit = new Panel { Dock = DockStyle.Right, Width = 462, BackColor = Color.Transparent };
            cardMain = new SettingsCard { Title = "مشخصات کارشناس", Location = new Point(10,0), Size = new Size(CardWidth, 200), Font = new Font("Tahoma", 9.75f) };
            cardMore = new SettingsCard { Title = "ورود به سامانه فروش و سوابق همکاری", Location = new Point(10,10), Size = new Size(CardWidth, 200), Font = new Font("Tahoma", 9.75f) };
            pnlEdit.Controls.Add(cardMain);
            pnlEdit.Controls.Add(cardMore);
            // The x values lay fields out across a 440-wide card. Row 0 splits into 16–214 and
            // 226–424. Row 2 has three fields of 128 at x 16, 156 and 296, ending at 424 with
            // 12-pixel gaps.
            Place(cardMain, label2, "کد کارشناس فروش :", txtSalesManCod, 226, 198);
            Place(cardMain, label9, "وضعیت همکاری :", cmbsex, 16, 198);
            Place(cardMain, label1, "نام و نام خانوادگی :", txtSalesManName, 16, 408, 1);
            Place(cardMain, label6, "شماره همراه :", txtMob, 296, 128, 2);
            Place(cardMain, label4, "تلفن :", txtTel, 156, 128, 2);
            Place(cardMain, label10, "کد ملی :", txtNationalCod, 16, 128, 2);
            Place(cardMore, label11, "رمز ورود به سامانه فروش :", txtPass, 246, 178);
            Place(cardMore, label3, "تاریخ شروع :", mskStartDate, 131, 105);
            Place(cardMore, label7, "تاریخ پایان :", mskEndDate, 16, 105);
            Place(cardMore, label5, "آدرس :", txtAddress, 16, 408, 1);
            Place(cardMore, label8, "توضیحات :", txtDescription, 16, 408, 2);
            // These heights are set after Place, which sets every field to 27 pixels high. Moving
            // them earlier would lose the 54-pixel heights.
            txtAddress.Height = txtDescription.Height = 54;
            txtAddress.Multiline = txtDescription.Multiline = true;
            txtPass.UseSystemPasswordChar = true;
            cmbsex.DropDownStyle = ComboBoxStyle.DropDownList;

            // ترتیب پیمایش با کلید Tab: کارت اصلی، سپس دوم، هر کدام از بالا به پایین
            int order = 0;
            // Tab indexes restart at 0 inside each card, because each card is its own container.
            // The cards themselves are ordered 0 and 1.
            foreach (Control c in new Control[] { txtSalesManCod, cmbsex, txtSalesManName, txtMob, txtTel, txtNationalCod })
                c.TabIndex = order++;
            order = 0;
            foreach (Control c in new Control[] { txtPass, mskStartDate, mskEndDate, txtAddress, txtDescription })
                c.TabIndex = order++;
            cardMain.TabIndex = 0;
            cardMore.TabIndex = 1;

            // تاریخ‌های همکاری: تاریخ پایان اختیاری است
            clsDateInput.Mark(mskStartDate, DateRole.Operation);
            clsDateInput.MarkOptional(mskEndDate, DateRole.Operation);

            // پنل فهرست: جستجو در نام/کد/شماره همراه + فیلتر وضعیت، شمارنده و جدول
            pnlList = new Panel { Dock = DockStyle.Fill, Padding = new Padding(0, 0, 10, 0), BackColor = Color.Transparent };
            pnlToolbar = new Panel { Dock = DockStyle.Top, Height = ToolbarHeight, BackColor = Color.Transparent };
            txtSearch = new TextBox { Font = new Font("Tahoma", 9.75f), ForeColor = TitleColor, RightToLeft = RightToLeft.Yes, TabIndex = 0 };
            cmbFilter = new ComboBox { Font = new Font("Tahoma", 9.75f), DropDownStyle = ComboBoxStyle.DropDownList, RightToLeft = RightToLeft.Yes, TabIndex = 1 };
            cmbFilter.Items.AddRange(new object[] { "همه", "فقط فعال‌ها", "فقط غیرفعال‌ها" });
            // The index is set before SelectedIndexChanged is wired, so no filter runs before the
            // list has been loaded.
            cmbFilter.SelectedIndex = 0;
            // From left to right the toolbar holds the count (0–110), the filter (118–248) and the
            // search box (from 256), with 8-pixel gaps.
            lblCount = new Label { Bounds = new Rectangle(0, 8, 110, ToolbarFieldHeight),
                ForeColor = MutedColor, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Tahoma", 9f) };
            pnlToolbar.Controls.Add(lblCount);
            pnlToolbar.Controls.Add(cmbFilter);
            pnlToolbar.Controls.Add(txtSearch);
            FieldStyler.DecorateFramed(txtSearch, new Rectangle(256, 8, 300, ToolbarFieldHeight), ToolbarFieldHeight);
            FieldStyler.DecorateFramed(cmbFilter, new Rectangle(118, 8, 130, ToolbarFieldHeight), ToolbarFieldHeight);
            // Keeps the search box stretched to the toolbar's width whenever the list panel is
            // resized.
            pnlToolbar.Resize += (_, __) => LayoutToolbar();

            // متن راهنمای کادر جستجو (EM_SETCUEBANNER) و بازفیلتر با هر تغییر
            txtSearch.HandleCreated += (_, __) => { try { SendMessage(txtSearch.Handle, 0x1501, (IntPtr)1, "جستجو در نام، کد یا شماره همراه..."); } catch (TypeLoadException) { } }; // no user32 under Mono: no cue text
            // Each keystroke refilters the in-memory list without a database query.
            txtSearch.TextChanged += (_, __) => ApplyListFilter();
            cmbFilter.SelectedIndexChanged += (_, __) => ApplyListFilter();

            Panel gridHost = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Padding = new Padding(1) };
            // The 1-pixel padding leaves room for this border. Width - 1 and Height - 1 keep the
            // rectangle inside the panel.
            gridHost.Paint += (s, pe) =>
            {
                using (Pen border = new Pen(Color.FromArgb(221, 225, 230)))
                    pe.Graphics.DrawRectangle(border, 0, 0, gridHost.Width - 1, gridHost.Height - 1);
            };
            // The designer grid is moved into the bordered host so its existing columns and
            // double-click handler are kept.
            radGridView1.Parent = gridHost;
            radGridView1.Dock = DockStyle.Fill;
            StyleGrid();
            pnlList.Controls.Add(gridHost);
            pnlList.Controls.Add(pnlToolbar);
            pnlList.TabIndex = 1;
            pnlEdit.TabIndex = 0;

            // میزبان پنل ورود و پنل فهرست
            Panel hostRight = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12, 12, 2, 12) };
            // pnlList is added before pnlEdit, so the right-docked entry panel takes its width
            // first and the list fills the rest.
            hostRight.Controls.Add(pnlList);
            hostRight.Controls.Add(pnlEdit);

            // Every control the code still uses has been reparented by this point. Clearing
            // removes only the leftover designer containers, so this line must stay after all the
            // reparenting above.
            Controls.Clear();
            Controls.Add(hostRight);
            Controls.Add(footer);
            Controls.Add(header);
            // This needs pnlHeaderAccent, lblHeaderIcon and lblTitr, all created or moved above.
            SetHeaderEditMode(false, null);
            ResumeLayout(true);
            // This runs after ResumeLayout so pnlToolbar has its real width. Below 300 pixels,
            // LayoutToolbar does nothing.
            LayoutToolbar();
        }

        // قرار دادن برچسب و فیلد در ستون و ردیف مشخص کارت
         private static void Place(SettingsCard card, Label caption, string text, Control field, int x, int width, int row = 0)
        {
            // Row 0 starts at 46 and each row adds 70. For example, row 2 places its caption at
            // 186 and its field at 208.
            int top = 46 + row * 70;
            caption.Parent = card;
            caption.AutoSize = false;
            caption.Dock = DockStyle.None;
            caption.Text = text;
            caption.Font = new Font("Tahoma", 9f);
            caption.ForeColor = CaptionColor;
            caption.BackColor = Color.Transparent;
            caption.RightToLeft = RightToLeft.Yes;
            caption.TextAlign = ContentAlignment.MiddleLeft;
            // The caption is 20 high. The field starts 22 below the caption's top and is 27 high,
            // so row 0's field spans 68 to 95.
            caption.SetBounds(x, top, width, 20);
            field.Parent = card;
            field.Dock = DockStyle.None;
            field.Font = new Font("Tahoma", 9.75f);
            field.ForeColor = TitleColor;
            // Place sets each field's bounds, so positions from the designer are replaced.
            field.SetBounds(x, top + 22, width, 27);
        }

        // بازچینش نوار جستجو و قاب فیلتر هنگام تغییر عرض پنل فهرست
        private void LayoutToolbar()
        {
            // With a 600-pixel toolbar, the search box spans from x 256 with a width of 344. The
            // filter keeps its fixed frame.
            if (txtSearch == null || pnlToolbar.Width < 300) return;
            FieldStyler.SetFrame(cmbFilter, new Rectangle(118, 8, 130, ToolbarFieldHeight));
            FieldStyler.SetFrame(txtSearch, new Rectangle(256, 8, pnlToolbar.Width - 256, ToolbarFieldHeight));
        }

        // جدول: فقط‌خواندنی، بدون پنل گروه‌بندی و سرستون ردیف، با ستون «وضعیت»
        private void StyleGrid()
        {
            radGridView1.ShowGroupPanel = false;
            radGridView1.AllowAddNewRow = false;
            radGridView1.AllowDeleteRow = false;
            radGridView1.AllowEditRow = false;
            radGridView1.MasterTemplate.ShowRowHeaderColumn = false;
            radGridView1.MasterTemplate.EnableFiltering = false;
            radGridView1.MasterTemplate.AllowColumnReorder = false;
            radGridView1.MasterTemplate.AllowColumnChooser = false;
            radGridView1.MasterTemplate.EnableAlternatingRowColor = true;
            // The designer's editing flags are set again here together with ReadOnly, so the list
            // can only be viewed and opened.
            radGridView1.ReadOnly = true;
            radGridView1.RightToLeft = RightToLeft.Yes;
            radGridView1.TableElement.RowHeight = 34;
            radGridView1.TableElement.TableHeaderHeight = 38;
            radGridView1.Font = new Font("Tahoma", 9.75f);
            radGridView1.MasterTemplate.Columns["clmSalesManCod"].HeaderText = "کد";
            radGridView1.MasterTemplate.Columns["clmSalesManCod"].Width = 70;
            radGridView1.MasterTemplate.Columns["clmSalesManCod"].MinWidth = 60;
            radGridView1.MasterTemplate.Columns["clmSalesManName"].HeaderText = "نام کارشناس فروش";
            radGridView1.MasterTemplate.Columns["clmMob"].HeaderText = "شماره همراه";
            // This column binds to the StatusText property of the projection built in
            // ApplyListFilter. Being added last, it appears after the designer columns.
            Telerik.WinControls.UI.GridViewTextBoxColumn status = new Telerik.WinControls.UI.GridViewTextBoxColumn("clmStatus", "StatusText");
            status.HeaderText = "وضعیت";
            status.Width = 90;
            status.MinWidth = 70;
            radGridView1.MasterTemplate.Columns.Add(status);

            // ردیف‌های غیرفعال با رنگ کم‌رنگ نمایش داده می‌شوند
            radGridView1.CellFormatting += (s, e) =>
            {
                // The cell is greyed when the row's status text equals the same inactive literal
                // ApplyListFilter writes. Any change to that text must be made in both places.
                Telerik.WinControls.UI.GridViewDataRowInfo row = e.Row as Telerik.WinControls.UI.GridViewDataRowInfo;
                if (row != null && row.Cells["clmStatus"] != null && "غیرفعال".Equals(row.Cells["clmStatus"].Value as string))
                    e.CellElement.ForeColor = InactiveColor;
                else
                    e.CellElement.ResetValue(Telerik.WinControls.VisualElement.ForeColorProperty,
                        Telerik.WinControls.ValueResetFlags.Local);
            };
        }

        /// <summary>
        /// Switches the header's title, colours, icon and save-button caption between new-record
        /// mode and edit mode. In edit mode, the given name is shown in the title.
        /// </summary>
        private void SetHeaderEditMode(bool edit, string name)
        {
            lblTitr.Text = edit ? "اصلاح مشخصات : " + name : "مدیریت کارشناس فروش";
            lblTitr.ForeColor = edit ? EditColor : TitleColor;
            pnlHeaderAccent.BackColor = edit ? EditColor : AccentColor;
            // آیکون تازه ساخته و تصویر قبلی آزاد می‌شود
            Image previous = lblHeaderIcon.Image;
            lblHeaderIcon.Image = ButtonStyler.RenderIcon(edit ? "\uE70F" : "\uE77B", edit ? EditColor : AccentColor, 28);
            if (previous != null) previous.Dispose();
            btnSaveJaltelin.Text = edit ? "ذخیره اصلاحات (F2)" : "ذخیره  (F2)";
        }

        // چینش کارت‌ها و اسکرول پنل ورود پس از بارگذاری؛ در طراح اجرا نمی‌شود
        protected override void OnLoad(EventArgs e)
        {
            // This is skipped in the designer. It must run before base.OnLoad, because that raises
            // Load, which triggers the first data reset.
            if (!DesignMode)
            {
                CardLayout.Apply(pnlEdit);
                PageScroller.Attach(pnlEdit);
            }
            base.OnLoad(e);
        }
        #endregion
    }
}
