/*
 * Runs a Windows Forms screen for keeping installer records, with a searchable list on one side,
 * two edit cards on the other and a footer of save, delete, cancel and exit buttons. The
 * constructor builds the designer controls and then moves them into a new layout. The Load event
 * runs the cancel handler, which reloads all installers and per-installer invoice counts and puts
 * the form into new-entry mode. A grid double-click, or confirming a duplicate code, loads a
 * record into TblInstallerBeforeEdit and sets the form's Tag to "edit". Save and delete read the
 * Tag and that held record, and on success call the cancel handler again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Telerik.WinControls.Data;
using Telerik.WinControls.UI;
using BellaVan;
using BellaVan.Core;

namespace BellaVan
{
    public class frmInstaller : frmJaltelin
    {
        /// <summary>
        /// Shared colours: TitleColor for the title and field text, CaptionColor for card captions,
        /// MutedColor for the subtitle and count, HairlineColor for separator lines, and
        /// InactiveColor for grid rows whose status is inactive.
        /// </summary>
        private static readonly Color TitleColor = DefinitionFormKit.TitleColor;
        private static readonly Color CaptionColor = Color.FromArgb(75, 85, 99);
        private static readonly Color MutedColor = Color.FromArgb(100, 116, 139);
        private static readonly Color HairlineColor = Color.FromArgb(226, 232, 240);
        private static readonly Color InactiveColor = Color.FromArgb(148, 163, 184);

        /// <summary>
        /// Every installer, ordered by name, as loaded by btnCancelJaltelin_Click. ApplyListFilter
        /// filters this list in memory, so searching never queries the database.
        /// </summary>
        private List<TblInstaller> allInstallers = new List<TblInstaller>();
        /// <summary>
        /// Maps InstallerID to the number of invoices that reference it. An installer with no
        /// invoices has no key. The grid's invoice column and the delete guard both read it.
        /// </summary>
        private Dictionary<int, int> invoiceCounts = new Dictionary<int, int>();
        /// <summary>
        /// The record being edited, or null in new-entry mode. A grid double-click or a confirmed
        /// duplicate code sets it, and the cancel handler clears it.
        /// </summary>
        private TblInstaller TblInstallerBeforeEdit;

        /// <summary>
        /// Used only to give the search box its placeholder text.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        /// <summary>
        /// Height of the list toolbar panel. ToolbarFieldHeight is the height of the search box,
        /// filter combo and count label inside it.
        /// </summary>
        const int ToolbarHeight = 52;
        const int ToolbarFieldHeight = 36;
        /// <summary>
        /// Width of both settings cards.
        /// </summary>
        const int CardWidth = 440;

        /// <summary>
        /// These controls are created in BuildModernLayout, not by the designer.
        /// </summary>
        Panel pnlEdit, pnlList, pnlToolbar, pnlHeaderAccent;
        SettingsCard cardMain, cardMore;
        Label lblHeaderIcon, lblSubTitle, lblCount;
        TextBox txtSearch;
        ComboBox cmbFilter;

		public frmInstaller()
		{
			// Must run first, because BuildModernLayout moves the controls that this call creates.
			InitializeComponent();
            UseActionBox = true;
            ModernFields = false;
            BuildModernLayout();
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // The code is required and may not be "0". The name is required. Every other field may
            // be blank.
            if (String.IsNullOrEmpty(txtInstallerCod.Text) || txtInstallerCod.Text == "0")
            {
                AppMessageBox.Show("وارد کردن کد نصاب الزامیست.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (String.IsNullOrEmpty(txtInstallerName.Text))
            {
                AppMessageBox.Show("وارد کردن نام نصاب الزامیست.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Db.Save runs the lambda. When it returns false, the held record is refetched and the
            // form keeps the user's input. Otherwise the form is reset.
            if (!Db.Save(() =>
            {
                // The held record is refetched before any values are copied onto it.
                TblInstallerBeforeEdit = Db.Refetch(TblInstallerBeforeEdit);
                // The new entity is built from the fields. The status combo's index 0 means
                // active. A blank national code is stored as 0. A date with fewer than 8 digits is
                // stored as null (see ReadDate).
                var tblInstaller = new TblInstaller()
                {
                    InstallerCod = int.Parse(txtInstallerCod.Text),
                    InstallerName = txtInstallerName.Text,
                    Mob = txtMob.Text,
                    Description = txtDescription.Text,
                    Tel = txtTel.Text,
                    Address = txtAddress.Text,
                    IsActive = cmbsex.SelectedIndex == 0,
                    NationalCod = long.Parse(String.IsNullOrEmpty(txtNationalCod.Text) ? "0" : txtNationalCod.Text),
                    InstallerEndDate = ReadDate(mskEndDate),
                    InstallerStartDate = ReadDate(mskStartDate),
                    StoreID = clsPublic.StoreId
                };

                // "save" inserts a new row. Otherwise each field is copied onto the tracked
                // record, which is then passed to clsInstaller.UpdateInstaller.
                if (this.Tag.ToString() == "save")
                {
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers.InsertOnSubmit(tblInstaller);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
                else if (TblInstallerBeforeEdit != null)
                {
                    TblInstallerBeforeEdit.InstallerName = tblInstaller.InstallerName;
                    TblInstallerBeforeEdit.InstallerCod = tblInstaller.InstallerCod;
                    TblInstallerBeforeEdit.Description = tblInstaller.Description;
                    TblInstallerBeforeEdit.Address = tblInstaller.Address;
                    TblInstallerBeforeEdit.InstallerEndDate = tblInstaller.InstallerEndDate;
                    TblInstallerBeforeEdit.InstallerStartDate = tblInstaller.InstallerStartDate;
                    TblInstallerBeforeEdit.IsActive = tblInstaller.IsActive;
                    TblInstallerBeforeEdit.Mob = tblInstaller.Mob;
                    TblInstallerBeforeEdit.NationalCod = tblInstaller.NationalCod;
                    TblInstallerBeforeEdit.Tel = tblInstaller.Tel;
                    TblInstallerBeforeEdit.StoreID = tblInstaller.StoreID;
                    clsInstaller UpdateInstaller = new clsInstaller();
                    UpdateInstaller.UpdateInstaller(TblInstallerBeforeEdit);
                }
            }))
            {
                // The held record is reloaded so it matches what is stored, and the form stays in
                // its current mode.
                TblInstallerBeforeEdit = Db.Refetch(TblInstallerBeforeEdit);
                return;
            }

            // On success the cancel handler reloads the list and counts and returns the form to
            // new-entry mode.
            btnCancelJaltelin_Click(sender, null);
        }

        /// <summary>
        /// Opens the double-clicked row for editing, using the hidden clmInstallerID column that is
        /// bound to the InstallerID of the filtered rows.
        /// </summary>
        private void radGridView1_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            GridViewRowInfo currentRow = radGridView1.CurrentRow;

            // Skips header or empty rows and any row without an ID value.
            if (currentRow == null || currentRow.Cells.Count == 0 || currentRow.Cells["clmInstallerID"] == null || currentRow.Cells["clmInstallerID"].Value == null)
            {
                return;
            }

            int intID = int.Parse(currentRow.Cells["clmInstallerID"].Value.ToString());

            // The record is read again from the data context by ID, so a row deleted since the
            // list was loaded returns null and nothing happens.
            TblInstallerBeforeEdit = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers.Where(fid => fid.InstallerID == intID).FirstOrDefault();

            if (TblInstallerBeforeEdit == null)
            {
                return;
            }

            // Tag is set before the fields are filled. Save reads this value to choose update over
            // insert.
            this.Tag = "edit";
            InstallerPropertyShow();
        }

		/// <summary>
		/// Resets the form to new-entry mode. Load, a successful save and a successful delete also
		/// call it, so it is the single place where the list and counts are reloaded.
		/// </summary>
		private void btnCancelJaltelin_Click(object sender, EventArgs e)
		{
            TblInstallerBeforeEdit = null;
            SetHeaderEditMode(false, null);

            allInstallers = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers.OrderBy(od => od.InstallerName).ToList();
            // Invoices with no installer are skipped, and the rest are counted per installer. For
            // example, three invoices for installer 5 and one for installer 7 give {5:3, 7:1}.
            this.invoiceCounts = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(i => i.InstallerID != null)
                .GroupBy(i => i.InstallerID.Value).Select(g => new { Key = g.Key, Count = g.Count() })
                .ToDictionary(g => g.Key, g => g.Count);
            // Must come after both reloads, because the filter reads allInstallers and
            // invoiceCounts.
            ApplyListFilter();

            cmbsex.SelectedIndex = 0;
            txtDescription.Text = txtTel.Text = txtMob.Text = txtInstallerName.Text = txtNationalCod.Text = txtAddress.Text = "";
            // The start date defaults to today and the end date to blank.
            clsDateInput.SetDate(mskStartDate, clsDateInput.Today);
            mskEndDate.Text = "";
            this.Tag = "save";
            btnDeleteJaltelin.Enabled = false;
            // The code field is prefilled with whatever clsInstaller.MaxInstallerCod returns.
            txtInstallerCod.Text = clsInstaller.MaxInstallerCod().ToString();
            txtInstallerCod.Focus();
		}

        /// <summary>
        /// Rebuilds the grid's data source from allInstallers, using the search text and the status
        /// filter.
        /// </summary>
        private void ApplyListFilter()
        {
            string key = (txtSearch.Text ?? "").Trim();
            // The name is matched against the raw text, ignoring case in the current culture. The
            // mobile and the code are matched against the text with Persian and Arabic digits
            // turned into ASCII.
            string digitsKey = LatinDigits(key);
            int mode = cmbFilter.SelectedIndex;

            var filtered = allInstallers.Where(s =>
                    (mode == 0 || mode == 1 == s.IsActive) &&
                    (key.Length == 0
                        || (s.InstallerName ?? "").IndexOf(key, StringComparison.CurrentCultureIgnoreCase) >= 0
                        || (s.Mob ?? "").Contains(digitsKey)
                        || s.InstallerCod.ToString() == digitsKey))
                .Select(s => new
                    {
                        s.InstallerID,
                        s.InstallerCod,
                        s.InstallerName,
                        InstallerMob = s.Mob,
                        InvoiceCountText = invoiceCounts.ContainsKey(s.InstallerID) ? invoiceCounts[s.InstallerID].ToString("#,0") : "-",
                        StatusText = s.IsActive ? "فعال" : "غیرفعال"
                    }).ToList();

            radGridView1.DataSource = filtered;
            // When every installer is shown the label reads "N نفر". Otherwise it reads shown and
            // total, for example "3 از 20".
            lblCount.Text = filtered.Count == allInstallers.Count
                            ? filtered.Count + " نفر"
                            : filtered.Count + " از " + allInstallers.Count;
        }

        /// <summary>
        /// Maps the Extended Arabic-Indic digits U+06F0–U+06F9 and the Arabic-Indic digits
        /// U+0660–U+0669 to ASCII '0'–'9' and copies all other characters. For example, "۰۹۱۲ab"
        /// becomes "0912ab".
        /// </summary>
        private static string LatinDigits(string text)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c >= '۰' && c <= '۹') sb.Append((char)('0' + (c - '۰')));
                else if (c >= '٠' && c <= '٩') sb.Append((char)('0' + (c - '٠')));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        private static DateTime? ReadDate(ObvaVo.Windows.Forms.MaskedTextBox box)
        {
            // A blank or partly typed date has fewer than 8 digits and yields null, so a
            // half-entered end date is saved as no date.
            if (box.Text.Count(char.IsDigit) < 8) return null;
            // Called before English_Date is read.
            clsDateInput.SyncHrr(box);
            return box.English_Date;
        }

        private void frmInstaller_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 runs the same path as the save button.
            if (e.KeyCode == Keys.F2)
                btnSaveJaltelin_Click(sender, null);
        }

        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            if (TblInstallerBeforeEdit == null)
            {
                return;
            }

            // The row with ID 1 is refused by ID, whatever its code or name.
            if (TblInstallerBeforeEdit.InstallerID == 1)
            {
                AppMessageBox.Show("از این نام بابت فاکتورهای بدون نصاب استفاده میشود و قابل حذف نمیباشد.",
                                   "حذف کد رزرو شده", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            int usedInInvoices;
            // The count comes from the snapshot taken in btnCancelJaltelin_Click, not from a
            // fresh query. An installer with no entry there, or a count of 0, may be deleted.
            if (invoiceCounts.TryGetValue(TblInstallerBeforeEdit.InstallerID, out usedInInvoices) && usedInInvoices > 0)
            {
                AppMessageBox.Show(string.Format("نصاب {0} در {1} فاکتور ثبت شده است و امکان حذف آن وجود ندارد.\nبه جای حذف، وضعیت همکاری آن را «غیرفعال» کنید.",
                                                 txtInstallerName.Text.Trim(), usedInInvoices.ToString("#,0")),
                                   "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The confirmation defaults to No.
            if (AppMessageBox.Show("آیا  " + txtInstallerName.Text + " از سیستم حذف شود؟ ", "", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk,
                                   MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.No)
            {
                return;
            }

            // The record is refetched before it is deleted. A failure refetches it again and keeps
            // the form in edit mode.
            if (!Db.Save(() =>
            {
                TblInstallerBeforeEdit = Db.Refetch(TblInstallerBeforeEdit);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInstallers.DeleteOnSubmit(TblInstallerBeforeEdit);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }))
            {
                TblInstallerBeforeEdit = Db.Refetch(TblInstallerBeforeEdit);
                return;
            }

            btnCancelJaltelin_Click(sender, null);
        }

		/// <summary>
		/// When the user leaves the code field, checks whether the code already belongs to another
		/// installer. The cancel and exit buttons have CausesValidation off, so leaving through
		/// them skips this check.
		/// </summary>
		private void txtInstallerCod_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Skips the check while the form's active control is still this textbox.
			if (this.ActiveControl.Equals(sender))
			{
				return;
			}

            if (String.IsNullOrEmpty(txtInstallerCod.Text))
            {
                return;
            }


            // Looks up an existing installer by the typed code. When none is found, the code is
            // free and focus moves on.
            var InstallerBeforeEdit = new clsInstaller().InstallerProperty(long.Parse(txtInstallerCod.Text));

            if (InstallerBeforeEdit == null)
            {
                return;
            }

            // Asks only when the code belongs to a record other than the one being edited, so
            // re-saving the same record does not prompt.
            if (TblInstallerBeforeEdit == null || TblInstallerBeforeEdit.InstallerID != InstallerBeforeEdit.InstallerID)
            {
                if (AppMessageBox.Show(string.Format("کد {0} قبلا به نام {1} تعریف شده است آیا آن را اصلاح میکنید؟", txtInstallerCod.Text, InstallerBeforeEdit.InstallerName), "کد تکراری",
                MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                {
                    // The held record must be set before InstallerPropertyShow, which reads it to
                    // fill the fields.
                    TblInstallerBeforeEdit = InstallerBeforeEdit;
                    InstallerPropertyShow();
                    txtInstallerCod.Focus();
                    this.Tag = "edit";
                    return;
                }
                else
                {
                    // Refusing cancels validation, so focus stays in the code field until the code
                    // is changed.
                    e.Cancel = true;
                }
            }
		}

		/// <summary>
		/// Copies TblInstallerBeforeEdit into the fields. The caller must have set it to a non-null
		/// record.
		/// </summary>
		private void InstallerPropertyShow()
		{
            btnDeleteJaltelin.Enabled = true;
            
            txtInstallerCod.Text = TblInstallerBeforeEdit.InstallerCod.ToString();
            txtInstallerName.Text = TblInstallerBeforeEdit.InstallerName;
            ShowDate(mskStartDate, TblInstallerBeforeEdit.InstallerStartDate);
            ShowDate(mskEndDate, TblInstallerBeforeEdit.InstallerEndDate);
            // The reverse of the save mapping: active is index 0, inactive is index 1.
            cmbsex.SelectedIndex = TblInstallerBeforeEdit.IsActive ? 0 : 1;
            txtDescription.Text = TblInstallerBeforeEdit.Description;
            txtTel.Text = TblInstallerBeforeEdit.Tel;
            txtMob.Text = TblInstallerBeforeEdit.Mob;
            txtAddress.Text = TblInstallerBeforeEdit.Address;
            // A stored 0 is shown blank, matching save, which stores a blank as 0.
            txtNationalCod.Text = TblInstallerBeforeEdit.NationalCod == 0 ? "" : TblInstallerBeforeEdit.NationalCod.ToString();
            SetHeaderEditMode(true, TblInstallerBeforeEdit.InstallerName);
        }

		/// <summary>
		/// Shows a date, or clears the box when the value is null or its year is 1900 or earlier.
		/// For example, new DateTime(0), in year 1, shows as blank.
		/// </summary>
		static void ShowDate(ObvaVo.Windows.Forms.MaskedTextBox box, DateTime? date)
		{
			if (date != null && date.Value.Year > 1900)
			{
				clsDateInput.SetDate(box, date.Value);
			}
			else
			{
				box.Text = "";
			}
		}

		private void btnExitJaltelin_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		private void frmInstaller_Load(object sender, EventArgs e)
		{
			// The first data load goes through the reset path.
			btnCancelJaltelin_Click(sender, null);
		}
        #region Code Inisialize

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
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.Data.SortDescriptor sortDescriptor1 = new Telerik.WinControls.Data.SortDescriptor();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInstaller));
            this.panelHeaderFooterBody3 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.mskEndDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.mskStartDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.cmbsex = new ObvaVo.Windows.Forms.ComboBox();
            this.label9 = new ObvaVo.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.radGridView1 = new Telerik.WinControls.UI.RadGridView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtAddress = new ObvaVo.Windows.Forms.TextBox();
            this.txtDescription = new ObvaVo.Windows.Forms.TextBox();
            this.txtInstallerCod = new ObvaVo.Windows.Forms.TextBox();
            this.txtMob = new ObvaVo.Windows.Forms.TextBox();
            this.txtNationalCod = new ObvaVo.Windows.Forms.TextBox();
            this.txtTel = new ObvaVo.Windows.Forms.TextBox();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.txtInstallerName = new ObvaVo.Windows.Forms.TextBox();
            this.label6 = new ObvaVo.Windows.Forms.Label();
            this.label10 = new ObvaVo.Windows.Forms.Label();
            this.label7 = new ObvaVo.Windows.Forms.Label();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.label5 = new ObvaVo.Windows.Forms.Label();
            this.label4 = new ObvaVo.Windows.Forms.Label();
            this.label8 = new ObvaVo.Windows.Forms.Label();
            this.label1 = new ObvaVo.Windows.Forms.Label();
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
            this.panelHeaderFooterBody3.Controls.Add(this.mskEndDate);
            this.panelHeaderFooterBody3.Controls.Add(this.mskStartDate);
            this.panelHeaderFooterBody3.Controls.Add(this.cmbsex);
            this.panelHeaderFooterBody3.Controls.Add(this.label9);
            this.panelHeaderFooterBody3.Controls.Add(this.panel1);
            this.panelHeaderFooterBody3.Controls.Add(this.txtAddress);
            this.panelHeaderFooterBody3.Controls.Add(this.txtDescription);
            this.panelHeaderFooterBody3.Controls.Add(this.txtInstallerCod);
            this.panelHeaderFooterBody3.Controls.Add(this.txtMob);
            this.panelHeaderFooterBody3.Controls.Add(this.txtNationalCod);
            this.panelHeaderFooterBody3.Controls.Add(this.txtTel);
            this.panelHeaderFooterBody3.Controls.Add(this.label2);
            this.panelHeaderFooterBody3.Controls.Add(this.txtInstallerName);
            this.panelHeaderFooterBody3.Controls.Add(this.label6);
            this.panelHeaderFooterBody3.Controls.Add(this.label10);
            this.panelHeaderFooterBody3.Controls.Add(this.label7);
            this.panelHeaderFooterBody3.Controls.Add(this.label3);
            this.panelHeaderFooterBody3.Controls.Add(this.label5);
            this.panelHeaderFooterBody3.Controls.Add(this.label4);
            this.panelHeaderFooterBody3.Controls.Add(this.label8);
            this.panelHeaderFooterBody3.Controls.Add(this.label1);
            this.panelHeaderFooterBody3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelHeaderFooterBody3.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody3.Location = new System.Drawing.Point(0, 49);
            this.panelHeaderFooterBody3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody3.Name = "panelHeaderFooterBody3";
            this.panelHeaderFooterBody3.Size = new System.Drawing.Size(881, 425);
            this.panelHeaderFooterBody3.TabIndex = 0;
            this.panelHeaderFooterBody3.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.FormSter;
            // 
            // mskEndDate
            // 
            this.mskEndDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.English_Date = new System.DateTime(((long)(0)));
            this.mskEndDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskEndDate.Location = new System.Drawing.Point(682, 222);
            this.mskEndDate.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.mskEndDate.Name = "mskEndDate";
            this.mskEndDate.Persian_Date = null;
            this.mskEndDate.Size = new System.Drawing.Size(94, 27);
            this.mskEndDate.TabIndex = 6;
            // 
            // mskStartDate
            // 
            this.mskStartDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.English_Date = new System.DateTime(((long)(0)));
            this.mskStartDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskStartDate.Location = new System.Drawing.Point(778, 222);
            this.mskStartDate.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.mskStartDate.Name = "mskStartDate";
            this.mskStartDate.Persian_Date = null;
            this.mskStartDate.Size = new System.Drawing.Size(93, 27);
            this.mskStartDate.TabIndex = 5;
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
            this.panel1.Size = new System.Drawing.Size(542, 425);
            this.panel1.TabIndex = 9;
            // 
            // radGridView1
            // 
            this.radGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radGridView1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.radGridView1.Location = new System.Drawing.Point(0, 35);
            this.radGridView1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // radGridView1
            // 
            this.radGridView1.MasterTemplate.AllowAddNewRow = false;
            this.radGridView1.MasterTemplate.AllowDeleteRow = false;
            this.radGridView1.MasterTemplate.AllowDragToGroup = false;
            this.radGridView1.MasterTemplate.AllowEditRow = false;
            this.radGridView1.MasterTemplate.AutoGenerateColumns = false;
            this.radGridView1.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.FieldName = "InstallerCod";
            gridViewTextBoxColumn1.HeaderText = "کد نصاب";
            gridViewTextBoxColumn1.Name = "clmInstallerCod";
            gridViewTextBoxColumn1.Width = 116;
            gridViewTextBoxColumn2.FieldName = "InstallerName";
            gridViewTextBoxColumn2.HeaderText = "نام نصاب";
            gridViewTextBoxColumn2.Name = "clmInstallerName";
            gridViewTextBoxColumn2.Width = 272;
            gridViewTextBoxColumn2.WrapText = true;
            gridViewTextBoxColumn3.FieldName = "InstallerID";
            gridViewTextBoxColumn3.HeaderText = "InstallerID";
            gridViewTextBoxColumn3.IsVisible = false;
            gridViewTextBoxColumn3.Name = "clmInstallerID";
            gridViewTextBoxColumn3.VisibleInColumnChooser = false;
            gridViewTextBoxColumn4.FieldName = "InstallerMob";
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
            this.radGridView1.Size = new System.Drawing.Size(542, 390);
            this.radGridView1.TabIndex = 1;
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
            this.txtAddress.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtAddress.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtAddress.Is_Require = false;
            this.txtAddress.Location = new System.Drawing.Point(549, 301);
            this.txtAddress.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtAddress.Multiline = true;
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.NullableText = "";
            this.txtAddress.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtAddress.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtAddress.Size = new System.Drawing.Size(322, 41);
            this.txtAddress.TabIndex = 8;
            // 
            // txtDescription
            // 
            this.txtDescription.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtDescription.DisableCopyAndPaste = false;
            this.txtDescription.DisablePasteString = false;
            this.txtDescription.ForeColor = System.Drawing.Color.Black;
            this.txtDescription.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtDescription.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtDescription.Is_Require = false;
            this.txtDescription.Location = new System.Drawing.Point(549, 374);
            this.txtDescription.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.NullableText = "";
            this.txtDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDescription.Size = new System.Drawing.Size(322, 49);
            this.txtDescription.TabIndex = 9;
            // 
            // txtInstallerCod
            // 
            this.txtInstallerCod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtInstallerCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtInstallerCod.DisableCopyAndPaste = false;
            this.txtInstallerCod.DisablePasteString = false;
            this.txtInstallerCod.ForeColor = System.Drawing.Color.Black;
            this.txtInstallerCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtInstallerCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtInstallerCod.Is_Require = false;
            this.txtInstallerCod.Location = new System.Drawing.Point(719, 35);
            this.txtInstallerCod.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtInstallerCod.Name = "txtInstallerCod";
            this.txtInstallerCod.NullableText = "";
            this.txtInstallerCod.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtInstallerCod.Size = new System.Drawing.Size(151, 27);
            this.txtInstallerCod.TabIndex = 0;
            this.txtInstallerCod.Validating += new System.ComponentModel.CancelEventHandler(this.txtInstallerCod_Validating);
            // 
            // txtMob
            // 
            this.txtMob.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtMob.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtMob.DisableCopyAndPaste = false;
            this.txtMob.DisablePasteString = false;
            this.txtMob.ForeColor = System.Drawing.Color.Black;
            this.txtMob.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtMob.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtMob.Is_Require = false;
            this.txtMob.Location = new System.Drawing.Point(682, 159);
            this.txtMob.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtMob.Name = "txtMob";
            this.txtMob.NullableText = "";
            this.txtMob.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtMob.Size = new System.Drawing.Size(188, 27);
            this.txtMob.TabIndex = 3;
            // 
            // txtNationalCod
            // 
            this.txtNationalCod.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtNationalCod.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtNationalCod.DisableCopyAndPaste = false;
            this.txtNationalCod.DisablePasteString = false;
            this.txtNationalCod.ForeColor = System.Drawing.Color.Black;
            this.txtNationalCod.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtNationalCod.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtNationalCod.Is_Require = false;
            this.txtNationalCod.Location = new System.Drawing.Point(549, 222);
            this.txtNationalCod.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtNationalCod.Name = "txtNationalCod";
            this.txtNationalCod.NullableText = "";
            this.txtNationalCod.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtNationalCod.Size = new System.Drawing.Size(132, 27);
            this.txtNationalCod.TabIndex = 7;
            // 
            // txtTel
            // 
            this.txtTel.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtTel.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtTel.DisableCopyAndPaste = false;
            this.txtTel.DisablePasteString = false;
            this.txtTel.ForeColor = System.Drawing.Color.Black;
            this.txtTel.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.English;
            this.txtTel.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtTel.Is_Require = false;
            this.txtTel.Location = new System.Drawing.Point(549, 159);
            this.txtTel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtTel.Name = "txtTel";
            this.txtTel.NullableText = "";
            this.txtTel.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtTel.Size = new System.Drawing.Size(132, 27);
            this.txtTel.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(810, 10);
            this.label2.Name = "label2";
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(56, 19);
            this.label2.TabIndex = 5;
            this.label2.Text = "کد نصاب :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.UseCompatibleTextRendering = true;
            // 
            // txtInstallerName
            // 
            this.txtInstallerName.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtInstallerName.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtInstallerName.DisableCopyAndPaste = false;
            this.txtInstallerName.DisablePasteString = false;
            this.txtInstallerName.ForeColor = System.Drawing.Color.Black;
            this.txtInstallerName.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Persian;
            this.txtInstallerName.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.All;
            this.txtInstallerName.Is_Require = false;
            this.txtInstallerName.Location = new System.Drawing.Point(549, 96);
            this.txtInstallerName.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtInstallerName.Name = "txtInstallerName";
            this.txtInstallerName.NullableText = "";
            this.txtInstallerName.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtInstallerName.Size = new System.Drawing.Size(322, 27);
            this.txtInstallerName.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Tahoma", 9F);
            this.label6.ForeColor = System.Drawing.Color.Black;
            this.label6.Location = new System.Drawing.Point(779, 131);
            this.label6.Name = "label6";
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
            this.label4.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label4.Size = new System.Drawing.Size(37, 19);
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
            this.label1.Location = new System.Drawing.Point(807, 69);
            this.label1.Name = "label1";
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(58, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "نام نصاب :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.UseCompatibleTextRendering = true;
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
            this.tblLayoutJaltelin.Location = new System.Drawing.Point(0, 474);
            this.tblLayoutJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tblLayoutJaltelin.Name = "tblLayoutJaltelin";
            this.tblLayoutJaltelin.RowCount = 1;
            this.tblLayoutJaltelin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblLayoutJaltelin.Size = new System.Drawing.Size(881, 47);
            this.tblLayoutJaltelin.TabIndex = 1;
            // 
            // pnlbtnSaveJaltelin
            // 
            this.pnlbtnSaveJaltelin.Controls.Add(this.btnSaveJaltelin);
            this.pnlbtnSaveJaltelin.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlbtnSaveJaltelin.Location = new System.Drawing.Point(529, 4);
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
            this.pnlbtnDeleteJaltelin.Location = new System.Drawing.Point(415, 4);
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
            this.pnlbtnCancelJaltelin.Location = new System.Drawing.Point(301, 4);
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
            this.pnlbtnExitJaltelin.Location = new System.Drawing.Point(187, 4);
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
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(881, 49);
            this.panelHeaderFooterBody1.TabIndex = 2;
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
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(881, 49);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = "مدیریت نصاب ";
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTitr.UseCompatibleTextRendering = true;
            // 
            // frmInstaller
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(881, 521);
            this.Controls.Add(this.panelHeaderFooterBody3);
            this.Controls.Add(this.tblLayoutJaltelin);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Name = "frmInstaller";
            this.Text = "مدیریت نصاب ";
            this.Load += new System.EventHandler(this.frmInstaller_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmInstaller_KeyDown);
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

        #endregion

        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        private System.Windows.Forms.Panel pnlbtnSaveJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel pnlbtnDeleteJaltelin;
        public ObvaVo.Windows.Forms.Button btnDeleteJaltelin;
        private System.Windows.Forms.Panel pnlbtnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        private System.Windows.Forms.Panel pnlbtnExitJaltelin;
        public ObvaVo.Windows.Forms.Button btnExitJaltelin;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private ObvaVo.Windows.Forms.TextBox txtAddress;
        private ObvaVo.Windows.Forms.TextBox txtDescription;
        private ObvaVo.Windows.Forms.TextBox txtInstallerCod;
        private ObvaVo.Windows.Forms.TextBox txtMob;
        private ObvaVo.Windows.Forms.TextBox txtTel;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.TextBox txtInstallerName;
        private ObvaVo.Windows.Forms.Label label6;
        private ObvaVo.Windows.Forms.Label label5;
        private ObvaVo.Windows.Forms.Label label4;
        private ObvaVo.Windows.Forms.Label label8;
        private ObvaVo.Windows.Forms.Label label1;
        /// <summary>
        /// The status combo: index 0 is active and index 1 is inactive. Save and
        /// InstallerPropertyShow both rely on this order.
        /// </summary>
        private ObvaVo.Windows.Forms.ComboBox cmbsex;
        private ObvaVo.Windows.Forms.Label label9;
        private ObvaVo.Windows.Forms.MaskedTextBox mskEndDate;
        private ObvaVo.Windows.Forms.MaskedTextBox mskStartDate;
        private ObvaVo.Windows.Forms.TextBox txtNationalCod;
        private ObvaVo.Windows.Forms.Label label10;
        private ObvaVo.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.Label label3;
        /// <summary>
        /// Has the hidden clmInstallerID column that the double-click handler reads.
        /// </summary>
        private Telerik.WinControls.UI.RadGridView radGridView1;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        private ObvaVo.Windows.Forms.Label lblTitr;
        #endregion

        /// <summary>
        /// Builds a new header, footer, edit area and list area, moves the designer's controls into
        /// them, and then replaces the form's controls.
        /// </summary>
        private void BuildModernLayout()
        {
            this.SuspendLayout();
            this.BackColor = FormStyler.PageBack;
            this.Font = new Font("Tahoma", 9.75F);
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = true;
            CloseFormWithEsc = true;
            ClientSize = new Size(1080, 700);
            MinimumSize = new Size(900, 520);
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;
            // Keeps the window inside the primary screen's working area. For example, on a working
            // area 1024 wide, a wider window is cut to 1024.
            Size = new Size(Math.Min(this.Width, wa.Width), Math.Min(this.Height, wa.Height));
            Text = "مدیریت نصاب";

            // WinForms docks the last-added child first, so the hairline sits at the bottom edge,
            // then the accent strip at the far right, then the icon, and the title area fills the
            // rest.
            Panel top = new Panel { Dock = DockStyle.Top, Height = 68, BackColor = Color.White };
            Panel cap = new Panel { Dock = DockStyle.Bottom, Height = 1, BackColor = HairlineColor };
            
            pnlHeaderAccent = new Panel { Dock = DockStyle.Right, Width = 4, BackColor = DefinitionFormKit.Accent };
            lblHeaderIcon = new Label { Dock = DockStyle.Right, Width = 60,
                                      TextAlign = ContentAlignment.MiddleCenter, ImageAlign = ContentAlignment.MiddleCenter };
            Panel titleFill = new Panel { Dock = DockStyle.Fill, Padding = new Padding(16, 9, 0, 0) };
            lblSubTitle = new Label { 
                Dock = DockStyle.Top, 
                Height = 20, 
                Font = new Font("Tahoma", 8.25F),
                ForeColor = MutedColor, 
                RightToLeft = RightToLeft.Yes, 
                TextAlign = ContentAlignment.MiddleLeft, 
                Text = "نصاب\u200Cهایی که در فاکتور انتخاب می\u200Cشوند   •   برای اصلاح، روی ردیف دوبار کلیک کنید   •   F2 ذخیره   •   Esc عملیات و خروج" };
            // The designer title label moves into the new header. Because it is added after the
            // subtitle, it docks above it.
            lblTitr.Parent = titleFill;
            lblTitr.Dock = DockStyle.Top;
            lblTitr.Height = 30;

            lblTitr.Font = new Font("Tahoma", 12.75F, FontStyle.Bold);
            lblTitr.ForeColor = TitleColor;
            lblTitr.BackColor = Color.Transparent;
            lblTitr.TextAlign = ContentAlignment.MiddleLeft;
            lblTitr.Padding = Padding.Empty;

            titleFill.Controls.Add(lblSubTitle);
            titleFill.Controls.Add(lblTitr);
            top.Controls.Add(titleFill);
            top.Controls.Add(lblHeaderIcon);
            top.Controls.Add(pnlHeaderAccent);
            top.Controls.Add(cap);

            Panel bottomBar = new Panel { Dock = DockStyle.Bottom, Height = 64, BackColor = Color.White };
            Panel footerLine = new Panel { Dock = DockStyle.Top, Height = 1, BackColor = HairlineColor };
            
            tblLayoutJaltelin.Parent = bottomBar;
            tblLayoutJaltelin.Dock = DockStyle.Fill;
            // Columns 1 to 4 hold the four buttons. Columns 0 and 5 are 50% spacers that keep the
            // buttons centred.
            tblLayoutJaltelin.ColumnStyles[1].Width = 160;
            tblLayoutJaltelin.ColumnStyles[2].Width = 124;
            tblLayoutJaltelin.ColumnStyles[3].Width = 124;
            tblLayoutJaltelin.ColumnStyles[4].Width = 124;

            Panel[] cells = new Panel[] { pnlbtnSaveJaltelin, pnlbtnDeleteJaltelin, pnlbtnCancelJaltelin, pnlbtnExitJaltelin };
            for (int i = 0; i < cells.Length; i++) cells[i].Margin = new Padding(5, 11, 5, 11);
            // Added after the button table, so it docks first as a hairline along the top of the
            // footer.
            bottomBar.Controls.Add(footerLine);

            DefinitionFormKit.StyleFooter(btnSaveJaltelin, btnDeleteJaltelin, btnCancelJaltelin, btnExitJaltelin);
            ObvaVo.Windows.Forms.Button[] barButtons = new ObvaVo.Windows.Forms.Button[] { btnSaveJaltelin, btnDeleteJaltelin, btnCancelJaltelin, btnExitJaltelin };
            for (int i = 0; i < barButtons.Length; i++)
                barButtons[i].Font = new Font("Tahoma", 9.75F, FontStyle.Bold);
            btnCancelJaltelin.Text = "انصراف";

            pnlEdit = new Panel { Dock = DockStyle.Right, Width = 462, BackColor = Color.Transparent };
            
            cardMain = new SettingsCard { Title = "مشخصات نصاب", Location = new Point(10, 0), Size = new Size(CardWidth, 200), Font = new Font("Tahoma", 9.75F) };
            cardMore = new SettingsCard { Title = "سوابق همکاری و نشانی", Location = new Point(10, 10), Size = new Size(CardWidth, 200), Font = new Font("Tahoma", 9.75F) };
            pnlEdit.Controls.Add(cardMain);
            pnlEdit.Controls.Add(cardMore);

            // Each row is 70 pixels tall, as computed in Place. Row 0 puts captions at y 46 and
            // fields at y 68, and row 2 puts captions at y 186 and fields at y 208.
            Place(cardMain, label2, "کد نصاب :", txtInstallerCod, 226, 198, 0);
            Place(cardMain, label9, "وضعیت همکاری :", cmbsex, 16, 198, 0);
            Place(cardMain, label1, "نام و نام خانوادگی :", txtInstallerName, 16, 408, 1);
            Place(cardMain, label6, "شماره همراه :", txtMob, 296, 128, 2);
            Place(cardMain, label4, "تلفن :", txtTel, 156, 128, 2);
            Place(cardMain, label10, "کد ملی :", txtNationalCod, 16, 128, 2);

            Place(cardMore, label3, "تاریخ شروع همکاری :", mskStartDate, 226, 198, 0);
            Place(cardMore, label7, "تاریخ پایان همکاری :", mskEndDate, 16, 198, 0);
            Place(cardMore, label5, "آدرس :", txtAddress, 16, 408, 1);
            Place(cardMore, label8, "توضیحات :", txtDescription, 16, 408, 2);
            txtAddress.Height = txtDescription.Height = 54;

            txtAddress.Multiline = txtDescription.Multiline = true;
            cmbsex.DropDownStyle = ComboBoxStyle.DropDownList;
            // Only the display text of item 1 changes. The index mapping stays the same.
            cmbsex.Items[1] = "غیرفعال";
            // Tab indexes apply within each container, so each card's order starts again at 0.
            int tab = 0;
            Control[] order1 = new Control[] { txtInstallerCod, cmbsex, txtInstallerName, txtMob, txtTel, txtNationalCod };
            for (int i = 0; i < order1.Length; i++) order1[i].TabIndex = tab++;
            tab = 0;
            Control[] order2 = new Control[] { mskStartDate, mskEndDate, txtAddress, txtDescription };
            for (int i = 0; i < order2.Length; i++) order2[i].TabIndex = tab++;
            cardMain.TabIndex = 0;
            cardMore.TabIndex = 1;

            clsDateInput.Mark(mskStartDate, DateRole.Operation);
            clsDateInput.MarkOptional(mskEndDate, DateRole.Operation);

            pnlList = new Panel { Dock = DockStyle.Fill, Padding = new Padding(0, 0, 10, 0), BackColor = Color.Transparent };

            pnlToolbar = new Panel { Dock = DockStyle.Top, Height = ToolbarHeight, BackColor = Color.Transparent };
            txtSearch = new TextBox { Font = new Font("Tahoma", 9.75F), ForeColor = TitleColor,
                                      RightToLeft = RightToLeft.Yes, TabIndex = 0 };
            cmbFilter = new ComboBox { Font = new Font("Tahoma", 9.75F), DropDownStyle = ComboBoxStyle.DropDownList,
                                       RightToLeft = RightToLeft.Yes, TabIndex = 1 };
            cmbFilter.Items.AddRange(new object[] { "همه", "فقط فعال\u200Cها", "فقط غیرفعال\u200Cها" });
            // Set before the change handlers are attached at the lines below, so this does not run
            // the filter before any data is loaded.
            cmbFilter.SelectedIndex = 0;
            // From left to right the toolbar holds the count at x 0–110, the filter at 118–248 and
            // the search box from 256 to the right edge.
            lblCount = new Label { Bounds = new Rectangle(0, 8, 110, ToolbarFieldHeight), ForeColor = MutedColor,
                                   TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Tahoma", 9F) };
            pnlToolbar.Controls.Add(lblCount);
            pnlToolbar.Controls.Add(cmbFilter);
            pnlToolbar.Controls.Add(txtSearch);

            FieldStyler.DecorateFramed(txtSearch, new Rectangle(256, 8, 300, ToolbarFieldHeight), ToolbarFieldHeight);
            FieldStyler.DecorateFramed(cmbFilter, new Rectangle(118, 8, 130, ToolbarFieldHeight), ToolbarFieldHeight);
            pnlToolbar.Resize += delegate { LayoutToolbar(); };
            txtSearch.HandleCreated += delegate {
                // Sent from HandleCreated because the message needs the native handle, so a
                // recreated handle also gets the text again.
                try { SendMessage(txtSearch.Handle, 0x1501, new IntPtr(1), "جستجو در نام، کد یا شماره همراه..."); } catch (TypeLoadException) { } // no user32 under Mono: no cue text
            };
            // Filters on every keystroke and filter change. This is cheap because it works on the
            // in-memory list.
            txtSearch.TextChanged += delegate { ApplyListFilter(); };
            cmbFilter.SelectedIndexChanged += delegate { ApplyListFilter(); };

            Panel gridHost = new Panel { Dock = DockStyle.Fill, BackColor = Color.White, Padding = new Padding(1) };
            // The host's 1-pixel padding leaves room around the grid for this border.
            gridHost.Paint += delegate(object s, PaintEventArgs pe) {
                using (Pen p = new Pen(Color.FromArgb(221, 225, 230)))
                    pe.Graphics.DrawRectangle(p, 0, 0, gridHost.Width - 1, gridHost.Height - 1);
            };
            
            radGridView1.Parent = gridHost;
            radGridView1.Dock = DockStyle.Fill;
            StyleGrid();
            pnlList.Controls.Add(gridHost);
            pnlList.Controls.Add(pnlToolbar);
            
            pnlList.TabIndex = 1;
            pnlEdit.TabIndex = 0;

            // pnlEdit is added last, so it docks to the right first and the list fills the
            // remaining space.
            Panel editRow = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12, 12, 2, 12) };
            editRow.Controls.Add(pnlList);
            editRow.Controls.Add(pnlEdit);
            
            // Removes the designer panels from the form. Controls that were reparented above are
            // no longer in them and stay.
            this.Controls.Clear();
            this.Controls.Add(editRow);
            this.Controls.Add(bottomBar);
            this.Controls.Add(top);
            SetHeaderEditMode(false, null);
            this.ResumeLayout(true);
            // Runs after ResumeLayout so the toolbar has its real width.
            LayoutToolbar();
        }

        /// <summary>
        /// Sets a caption 20 pixels high at y = 46 + row × 70, and the field 27 pixels high 22
        /// pixels below it, both at the same x and width.
        /// </summary>
        private static void Place(SettingsCard card, Label caption, string text, Control field, int x, int width, int row)
        {
            int y = 46 + row * 70;
            caption.Parent = card;
            caption.AutoSize = false;
            caption.Dock = DockStyle.None;
            caption.Text = text;
            caption.Font = new Font("Tahoma", 9F);
            caption.ForeColor = CaptionColor;
            caption.BackColor = Color.Transparent;
            caption.RightToLeft = RightToLeft.Yes;
            caption.TextAlign = ContentAlignment.MiddleLeft;
            caption.SetBounds(x, y, width, 20);

            field.Parent = card;
            field.Dock = DockStyle.None;
            field.Font = new Font("Tahoma", 9.75F);
            field.ForeColor = TitleColor;
            field.SetBounds(x, y + 22, width, 27);
        }

        /// <summary>
        /// Stretches the search box to the toolbar's right edge. For example, a 700-wide toolbar
        /// gives a search box 444 wide. Skips when the toolbar is under 300 wide or the search box
        /// does not exist yet.
        /// </summary>
        private void LayoutToolbar()
        {
            if (txtSearch == null || pnlToolbar.Width < 300) return;
            FieldStyler.SetFrame(cmbFilter, new Rectangle(118, 8, 130, ToolbarFieldHeight));
            FieldStyler.SetFrame(txtSearch, new Rectangle(256, 8, pnlToolbar.Width - 256, ToolbarFieldHeight));
        }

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
            // Clears the designer's sort so the grid keeps the list's order, which is sorted by
            // name.
            radGridView1.MasterTemplate.SortDescriptors.Clear();
            radGridView1.ReadOnly = true;
            radGridView1.RightToLeft = RightToLeft.Yes;
            radGridView1.TableElement.RowHeight = 34;
            radGridView1.TableElement.TableHeaderHeight = 38;
            radGridView1.Font = new Font("Tahoma", 9.75F);
            radGridView1.MasterTemplate.Columns["clmInstallerCod"].HeaderText = "کد";
            radGridView1.MasterTemplate.Columns["clmInstallerCod"].Width = 70;
            radGridView1.MasterTemplate.Columns["clmInstallerCod"].MinWidth = 60;
            radGridView1.MasterTemplate.Columns["clmInstallerName"].HeaderText = "نام نصاب";
            radGridView1.MasterTemplate.Columns["clmMob"].HeaderText = "شماره همراه";

            // Bound to the InvoiceCountText and StatusText properties that ApplyListFilter
            // projects.
            GridViewTextBoxColumn invoicesColumn = new GridViewTextBoxColumn("clmInvoiceCount");
            invoicesColumn.FieldName = "InvoiceCountText";
            invoicesColumn.HeaderText = "فاکتورها";
            invoicesColumn.Width = 80;
            invoicesColumn.MinWidth = 70;
            invoicesColumn.TextAlignment = ContentAlignment.MiddleCenter;
            radGridView1.MasterTemplate.Columns.Add(invoicesColumn);
            GridViewTextBoxColumn statusColumn = new GridViewTextBoxColumn("clmStatus");
            statusColumn.FieldName = "StatusText";
            statusColumn.HeaderText = "وضعیت";
            statusColumn.Width = 90;
            statusColumn.MinWidth = 70;
            radGridView1.MasterTemplate.Columns.Add(statusColumn);
            // Greys every cell of an inactive row. Other cells get their local fore colour reset,
            // because the grid reuses cell elements while scrolling and would otherwise carry the
            // grey onto active rows.
            radGridView1.CellFormatting += delegate(object s, CellFormattingEventArgs e) {
                GridViewDataRowInfo row = e.Row as GridViewDataRowInfo;
                if (row != null && row.Cells["clmStatus"] != null
                    && "غیرفعال".Equals(row.Cells["clmStatus"].Value as string))
                    e.CellElement.ForeColor = InactiveColor;
                else
                    e.CellElement.ResetValue(Telerik.WinControls.VisualElement.ForeColorProperty,
                                             Telerik.WinControls.ValueResetFlags.Local);
            };
        }

        /// <summary>
        /// Switches the header title and the save button text between new-entry mode and editing
        /// the named installer.
        /// </summary>
        private void SetHeaderEditMode(bool edit, string name)
        {
            DefinitionFormKit.SetHeader(lblHeaderIcon, pnlHeaderAccent, lblTitr,
                edit ? "اصلاح مشخصات : " + name : "مدیریت نصاب", "\uE90F", edit);
            btnSaveJaltelin.Text = edit ? "ذخیره اصلاحات (F2)" : "ذخیره  (F2)";
        }

        protected override void OnLoad(EventArgs e)
        {
            // Skipped in the designer. It runs before base.OnLoad, which raises Load, so the edit
            // panel is laid out before frmInstaller_Load fills the data.
            if (!this.DesignMode)
            {
                CardLayout.Apply(pnlEdit);
                PageScroller.Attach(pnlEdit);
            }
            base.OnLoad(e);
        }
    }
}
