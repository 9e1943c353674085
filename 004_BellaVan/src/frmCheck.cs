/*
 * Adds two behaviours to the check grid grdListeCheck: a searchable popup for choosing the bank in
 * comboColumn, and Sayad ID handling with per-check holder lists. For the bank, entering edit on
 * the bank column is cancelled and replaced by a deferred SearchPopup.Pick call. The popup is fed
 * from a cached list built from the column's DataSource, and a printable key typed beforehand is
 * passed to it as the initial search text. For Sayad, InitSayad adds the columns and handlers, and
 * FillSayadIds loads stored IDs whenever the form becomes visible. OpenSayadHolders and
 * PrintRowCheck read the pending holder lists in sayadHolders, which are keyed by the Digits form
 * of the ID, and ValidateSayadRows checks uniqueness and prunes stale lists. The Sayad paths do
 * nothing until InitSayad sets sayadReady.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using BellaVan.Classes;

namespace BellaVan
{
    public partial class frmCheck : frmJaltelin
    {
        // انتخاب بانک با کادر جستجو
        private List<BankChoice> bankChoices;
        /// <summary>
        /// Set while an OpenBankPicker call is queued through BeginInvoke, so repeated
        /// CellBeginEdit events open only one popup.
        /// </summary>
        private bool bankPickerQueued;
        /// <summary>
        /// Printable character typed on the bank column outside edit mode; it becomes the popup's
        /// initial search text and is cleared when the current cell changes or a popup opens.
        /// </summary>
        private string bankPickerTyped;
        /// <summary>
        /// Hooks the grid events the bank picker relies on; KeyPress is attached through the
        /// WinForms Control view of the grid.
        /// </summary>
        private void InitBankPicker()
        {
            this.grdListeCheck.CellBeginEdit += this.BankPicker_CellBeginEdit;
            this.grdListeCheck.CurrentCellChanged += this.BankPicker_CurrentCellChanged;
            ((System.Windows.Forms.Control)this.grdListeCheck).KeyPress += this.BankPicker_KeyPress;
        }

        private void BankPicker_CellBeginEdit(object sender, Telerik.WinControls.UI.GridViewCellCancelEventArgs e)
        {
            // Only edits of the bank column are intercepted, and an edit that another handler
            // already cancelled is left alone.
            if (e.Cancel || e.Column != this.comboColumn) return;
            // The built-in combo editor is cancelled so that the search popup takes its place.
            e.Cancel = true;
            this.OpenBankPickerLater();
        }

        private void BankPicker_CurrentCellChanged(object sender, Telerik.WinControls.UI.CurrentCellChangedEventArgs e)
        {
            // Clearing here keeps a key pressed while on another cell from seeding a later popup.
            this.bankPickerTyped = null;
            // Auto-opening happens only when focus is inside the grid and the form has a window
            // handle, because BeginInvoke needs one.
            if ((e.NewCell == null) || !(e.NewCell.ColumnInfo == this.comboColumn)
                || !this.grdListeCheck.ContainsFocus || !this.IsHandleCreated) return;
            // Deferred so that the grid finishes changing the current cell before BeginEdit runs;
            // the state is checked again inside because it can change before the delegate runs.
            this.BeginInvoke(new System.Action(() =>
            {
                // A disposed form or one whose Tag is null does not start editing.
                if (this.IsDisposed || this.Tag == null) return;
                if (!(this.grdListeCheck.CurrentColumn == this.comboColumn)
                    || this.grdListeCheck.IsInEditMode) return;
                // BeginEdit raises CellBeginEdit, which cancels the edit and queues the popup.
                this.grdListeCheck.BeginEdit();
            }));
        }

        private void BankPicker_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Control and whitespace characters such as Tab or Space are ignored, so they never
            // become search text.
            if ((this.grdListeCheck.CurrentColumn == this.comboColumn)
                && !this.grdListeCheck.IsInEditMode && !char.IsControl(e.KeyChar)
                && !char.IsWhiteSpace(e.KeyChar))
                this.bankPickerTyped = e.KeyChar.ToString();
        }

        private void OpenBankPickerLater()
        {
            // Nothing is queued if a call is already pending, if SearchPopup reports that the grid
            // is already picking, or if there is no handle for BeginInvoke.
            if (this.bankPickerQueued || SearchPopup.IsPicking(this.grdListeCheck) || !this.IsHandleCreated) return;
            this.bankPickerQueued = true;
            this.BeginInvoke(new System.Action(() =>
            {
                // The flag is cleared before opening, so a later edit can queue again even when
                // OpenBankPicker returns early.
                this.bankPickerQueued = false;
                this.OpenBankPicker();
            }));
        }

        private void OpenBankPicker()
        {
            // The typed text is taken once and cleared, so it seeds only this popup.
            string theType = this.bankPickerTyped;
            this.bankPickerTyped = null;
            // The form or the current cell may have changed while the call was queued.
            if (this.IsDisposed || !this.Visible) return;
            if (!(this.grdListeCheck.CurrentColumn == this.comboColumn)) return;
            GridViewRowInfo row = this.grdListeCheck.CurrentRow;
            GridDataCellElement cellElement = this.grdListeCheck.CurrentCell;
            List<BankChoice> choices = this.BankChoices();
            if (row == null || cellElement == null || choices.Count == 0) return;
            // The cell value and each choice Id are compared as text; FindIndex gives -1 when
            // nothing matches, for example when the cell is empty.
            string current = Convert.ToString(row.Cells[this.comboColumn.Index].Value);
            int selected = choices.FindIndex(delegate (BankChoice b) { return Convert.ToString(b.Id) == current; });
            // The popup is anchored to the current cell's rectangle, converted to screen
            // coordinates.
            Rectangle anchor = this.grdListeCheck.RectangleToScreen(cellElement.ControlBoundingRectangle);
            // The row is captured in the callback, so the chosen bank goes to the row that was
            // current when the popup opened.
            SearchPopup.Pick(this.grdListeCheck, anchor, choices, selected,
                delegate (object o) { return ((BankChoice)o).Name; },
                "جستجوی نام بانک", theType, delegate (object o) { this.BankPicked(row, (BankChoice)o); });
        }

        private void BankPicked(GridViewRowInfo row, BankChoice bank)
        {
            // The cell stores the bank Id, the same value comboColumn uses as ValueMember.
            row.Cells[this.comboColumn.Index].Value = bank.Id;
            // Navigation happens only if that row is still current.
            if (!(this.grdListeCheck.CurrentRow == row)) return;
            this.grdListeCheck.GridNavigator.SelectNextColumn();
            // Editing starts in the next column unless the current column is still the bank
            // column, where BeginEdit would reopen the popup.
            if (!(this.grdListeCheck.CurrentColumn == this.comboColumn))
                this.grdListeCheck.BeginEdit();
        }

        private List<BankChoice> BankChoices()
        {
            // After the first call the list stays cached in bankChoices, so it reflects the
            // DataSource as it was at that time.
            if (this.bankChoices != null) return this.bankChoices;
            this.bankChoices = new List<BankChoice>();
            System.Collections.IEnumerable source = this.comboColumn.DataSource
                as System.Collections.IEnumerable;
            // A DataSource that is not enumerable gives an empty list, and OpenBankPicker then
            // opens nothing.
            if (source == null) return this.bankChoices;
            foreach (object item in source)
            {
                PropertyDescriptorCollection props = TypeDescriptor.GetProperties(item);
                // Id and name are looked up by ValueMember and DisplayMember with ignoreCase true;
                // items that lack either property are skipped.
                PropertyDescriptor pid = props.Find(this.comboColumn.ValueMember, true);
                PropertyDescriptor pname = props.Find(this.comboColumn.DisplayMember, true);
                if ((pid == null) || (pname == null)) continue;
                this.bankChoices.Add(new BankChoice { Id = pid.GetValue(item), Name = Convert.ToString(pname.GetValue(item)) });
            }
            return this.bankChoices;
        }

        // --- پشتیبانی از چک صیادی ---
        private bool IsSayadPayment
        {
            get
            {
                // True only for the two payment kinds; these get the holders column and the
                // Ctrl+Enter shortcut.
                return this._noeChek == BellaVan.Classes.EnumarationAccount.NoeChek.PardakhtAsnadeKhodeman
                    || this._noeChek == EnumarationAccount.NoeChek.PardakhtAsnadeMoshtari;
            }
        }
        public const string SayadColumn = "clmSayadId";
        public const string SayadHoldersColumn = "clmSayadHolders";
        /// <summary>
        /// Holder lists entered in this form and not yet saved, keyed by the Digits form of the
        /// Sayad ID; null from PendingSayadHolders means no entry.
        /// </summary>
        private readonly Dictionary<string, List<clsSayad.Holder>> sayadHolders =
            new Dictionary<string, List<clsSayad.Holder>>();
        /// <summary>
        /// Set at the end of InitSayad's column setup; until then FillSayadIds, ValidateSayadRows
        /// and both shortcuts do nothing, and it stays false for the GozashtaneChekBeHesab kind.
        /// </summary>
        private bool sayadReady;

        public List<clsChekProperty> AsnadeTaeedShode;
        public List<clsChekProperty> AsnadEdit = new List<clsChekProperty>();
        /// <summary>
        /// Bank combo column named BankId; its DataSource, ValueMember and DisplayMember feed
        /// BankChoices, and its cells hold the chosen bank Id.
        /// </summary>
        public GridViewComboBoxColumn comboColumn = new GridViewComboBoxColumn("BankId");
        private EnumarationAccount.NoeChek _noeChek;
        private bool bolLinkToAsan;
        private double dblTedadRozeRas;
        private bool bolExitFromOkorCancel;
        private bool bolExitCell;
        private clsAccount clsAccountInstance = new clsAccount();
        public int BankID;
        private bool bolCurrentCellChange;
        private bool bolFirstValidate;
        public long lngAccountDetailsForViewOrEdit;
        private TblCheck TblCheckForEdit;
        private clsCheck clsCheckInstance = new clsCheck();
        public DateTime TarikheShoroeRaseChek;
        private bool layoutBuilt;
        private System.ComponentModel.IContainer components;
        public ObvaVo.Windows.Forms.Label lblTitrJaltelin;
        public System.Windows.Forms.ToolStrip pnlCheckProperty;
        public System.Windows.Forms.Panel pnlTitleJaltelin;
        public System.Windows.Forms.TableLayoutPanel tblLayoutJaltelin;
        public System.Windows.Forms.Panel pnlFooterJaltelin;
        private ObvaVo.Windows.Forms.TextBox toolStripTextBox1;
        public RadGridView grdListeCheck;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripLabel lblRaseCheckDate;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripLabel lblRozeHafte;
        private System.Windows.Forms.ToolStripLabel toolStripLabel4;
        private System.Windows.Forms.ToolStripLabel lblChecheBargashtieJari;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin;
        private System.Windows.Forms.Panel panel1;
        private ObvaVo.Windows.Forms.Label label5;
        private ObvaVo.Windows.Forms.Label lblJameKoleAsnad;
        private ObvaVo.Windows.Forms.Label lblJameAsnadeTarikhAyande;
        private ObvaVo.Windows.Forms.Label label3;
        private ObvaVo.Windows.Forms.Label lblJameAsnadeTarikhGozashte;
        private ObvaVo.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripLabel lblCheckErrorShow;
        private System.Windows.Forms.Panel panel2;
        private ObvaVo.Windows.Forms.Label lblListeAsnad;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        private System.Windows.Forms.Panel pnlSelectBank;
        private System.Windows.Forms.Panel panel4;
        private ObvaVo.Windows.Forms.MaskedTextBox mskTarikheVagozari;
        private ObvaVo.Windows.Forms.Label label7;
        private ObvaVo.Windows.Forms.Label label1;
        private ObvaVo.Windows.Forms.Button btnChangeBankName;
        private ObvaVo.Windows.Forms.Label label4;
        public ObvaVo.Windows.Forms.TextBox txtBankName;
        private ObvaVo.Windows.Forms.TextBox txtDocumentNumber;
        private ObvaVo.Windows.Forms.Label lblDocumentNumber;
        public ObvaVo.Windows.Forms.Button button1;

        private void InitSayad()
        {
            // The GozashtaneChekBeHesab kind gets no Sayad column, so sayadReady stays false for
            // it.
            if (this._noeChek == BellaVan.Classes.EnumarationAccount.NoeChek.GozashtaneChekBeHesab)
                return;

            GridViewTextBoxColumn column = new GridViewTextBoxColumn(SayadColumn);
            column.HeaderText = "شناسه صیادی";
            // The cell accepts up to 24 characters; CellEndEdit then normalises them through
            // clsSayad.Digits.
            column.MaxLength = 24;
            column.Width = 150;
            column.TextAlignment = ContentAlignment.MiddleCenter;
            this.grdListeCheck.Columns.Add(column);
            // بعد از ستون شماره چک
            this.grdListeCheck.Columns.Move(column.Index, this.grdListeCheck.Columns["clmShomareCheck"].Index + 1);

            // The holders column is added only for payment kinds and is read-only because
            // ShowHoldersCell fills it with a summary.
            if (this.IsSayadPayment)
            {
                GridViewTextBoxColumn holdersColumn = new GridViewTextBoxColumn(SayadHoldersColumn);
                holdersColumn.HeaderText = "گیرندگان صیاد (Ctrl+Enter)";
                holdersColumn.ReadOnly = true;
                holdersColumn.Width = 170;
                this.grdListeCheck.Columns.Add(holdersColumn);
                this.grdListeCheck.Columns.Move(holdersColumn.Index, column.Index + 1);
            }

            this.grdListeCheck.CellEndEdit += delegate (object s, GridViewCellEventArgs e)
            {
                if (e.Column != null && e.Column.Name == SayadColumn && e.Row != null)
                {
                    // The normalised ID is written back only when it differs from the raw text,
                    // and the holder summary is then refreshed for the new ID.
                    string value = clsSayad.Digits(Convert.ToString(e.Row.Cells[SayadColumn].Value));
                    if (value != Convert.ToString(e.Row.Cells[SayadColumn].Value))
                        e.Row.Cells[SayadColumn].Value = value;
                    this.ShowHoldersCell(e.Row);
                }
            };

            // IDs are loaded each time the form becomes visible; only rows that still lack an ID
            // are filled.
            this.VisibleChanged += delegate (object s, EventArgs e)
            {
                if (this.Visible) this.FillSayadIds();
            };
            this.sayadReady = true;

            // چاپ روی چک، فقط در پرداخت اسناد خودمان
            if (this._noeChek == BellaVan.Classes.EnumarationAccount.NoeChek.PardakhtAsnadeKhodeman)
            {
                System.Windows.Forms.Label print = new System.Windows.Forms.Label();
                print.Name = "lblPrintSayadCheck";
                print.Text = "چاپ روی چک (Ctrl+P)";
                print.Dock = DockStyle.Fill;
                print.Cursor = Cursors.Hand;
                print.Font = new Font("Tahoma", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(178)));
                print.ForeColor = Color.FromArgb(13, 148, 136);
                print.RightToLeft = RightToLeft.Yes;
                print.TextAlign = ContentAlignment.MiddleCenter;
                // Clicking the label runs the same path as Ctrl+P.
                print.Click += delegate (object s, EventArgs e) { this.PrintRowCheck(); };
                this.panel2.Controls.Add(print);
            }
        }

        private void FillSayadIds()
        {
            if (!this.sayadReady) return;
            try
            {
                // Rows that have a positive clmCheckID and no ID digits are collected, so one
                // clsSayad.SayadIdsForChecks call serves all of them.
                List<GridViewRowInfo> bare = this.grdListeCheck.Rows
                    .Where(delegate (GridViewRowInfo r)
                    {
                        return ToLong(r.Cells["clmCheckID"].Value) > 0
                            && clsSayad.Digits(Convert.ToString(r.Cells[SayadColumn].Value)).Length == 0;
                    }).ToList();
                if (bare.Count > 0)
                {
                    Dictionary<long, string> ids = clsSayad.SayadIdsForChecks(
                        bare.Select(delegate (GridViewRowInfo r) { return ToLong(r.Cells["clmCheckID"].Value); }));
                    foreach (GridViewRowInfo r in bare)
                    {
                        string value;
                        // Checks missing from the returned dictionary keep their empty cell.
                        if (ids.TryGetValue(ToLong(r.Cells["clmCheckID"].Value), out value))
                            r.Cells[SayadColumn].Value = value;
                    }
                }
                // Summaries are refreshed for every row, including rows that already had an ID.
                foreach (GridViewRowInfo r in this.grdListeCheck.Rows)
                    this.ShowHoldersCell(r);
            }
            catch (Exception ex)
            {
                // A failure is logged and not rethrown, so the form still shows without the IDs.
                clsErrorLog.Write(ex, "خواندن شناسه صیادی چک\u200Cها");
            }
        }

        private void ShowHoldersCell(GridViewRowInfo r)
        {
            // Only payment kinds that have the holders column get a summary.
            if (!this.IsSayadPayment || r == null || !this.grdListeCheck.Columns.Contains(SayadHoldersColumn))
                return;
            string sayadId = Convert.ToString(r.Cells[SayadColumn].Value);
            List<clsSayad.Holder> holders = this.PendingSayadHolders(sayadId);
            // The summary is empty when there is no list, the name alone for one holder, and
            // otherwise the first name plus the count of others; for three holders that count is
            // 2.
            r.Cells[SayadHoldersColumn].Value = holders == null || holders.Count == 0
                ? ""
                : holders.Count == 1
                    ? holders[0].Name
                    : holders[0].Name + " و " + (holders.Count - 1) + " نفر دیگر";
        }

        // فهرستی که هنوز ذخیره‌نشده است
        public List<clsSayad.Holder> PendingSayadHolders(string sayadId)
        {
            List<clsSayad.Holder> holders;
            // The lookup uses the Digits form, so differently formatted text in a cell still finds
            // its entry.
            return this.sayadHolders.TryGetValue(clsSayad.Digits(sayadId), out holders) ? holders : null;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Ctrl+Enter opens the holder dialog on payment kinds, and Ctrl+P prints on
            // own-document payments; returning true keeps the key from reaching the grid.
            if (keyData == (Keys.Control | Keys.Enter) && this.sayadReady && this.IsSayadPayment)
            {
                this.OpenSayadHolders();
                return true;
            }
            if (keyData == (Keys.Control | Keys.P) && this.sayadReady
                && this._noeChek == BellaVan.Classes.EnumarationAccount.NoeChek.PardakhtAsnadeKhodeman)
            {
                this.PrintRowCheck();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void OpenSayadHolders()
        {
            // EndEdit commits any open cell first, so the values read below are current.
            this.grdListeCheck.EndEdit();
            GridViewRowInfo row = this.grdListeCheck.CurrentRow;
            // The grid's new-row placeholder is not a check and is skipped.
            if (row == null || row is GridViewNewRowInfo) return;
            long checkNumber = ToLong(row.Cells["clmShomareCheck"].Value);
            if (checkNumber <= 0)
            {
                AppMessageBox.Show("اول شماره چک را در همین ردیف وارد کنید.", "اخطار...",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Document context comes from the owning frmPayReceipt when there is one; without an
            // owner the dialog gets no date, document number, party or default holder.
            Norrora.Forms.frmPayReceipt owner = this.Owner as Norrora.Forms.frmPayReceipt;
            string sayadId = clsSayad.Digits(Convert.ToString(row.Cells[SayadColumn].Value));
            DateTime dueDate;
            bool hasDue = row.Cells["clmTarikheSarResid"].Value != null
                && DateTime.TryParse(row.Cells["clmTarikheSarResid"].Value.ToString(), out dueDate);
            long checkIdOfRow = ToLong(row.Cells["clmCheckID"].Value);

            // Own-document payments are Issued, with no RootCheckId; other payment kinds are
            // Received and Transferred.
            bool issued = this._noeChek == BellaVan.Classes.EnumarationAccount.NoeChek.PardakhtAsnadeKhodeman;
            List<clsSayad.Holder> holders = this.PendingSayadHolders(sayadId);
            try
            {
                // در ویرایش سند ذخیره‌شده، گیرندگان همان سند خوانده می‌شود
                if (holders == null && sayadId.Length == 16 && owner != null
                    && owner.SayadEditMode && owner.SayadDocumentNumber > 0)
                    holders = clsSayad.HoldersOfDocument(sayadId, owner.SayadDocumentNumber);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن گیرندگان صیادی سند");
            }
            if (holders == null && owner != null)
            {
                // The fallback holder is the document's customer, and it is used only if it has a
                // non-empty name.
                clsSayad.Holder def = clsSayad.FromCustomer(owner.SayadCustomer);
                if (def != null && def.Name.Length > 0)
                    holders = new List<clsSayad.Holder> { def };   // پیش\u200Cفرض = طرف حساب سند
            }

            frmSayadCheck.RowContext ctx = new frmSayadCheck.RowContext
            {
                SayadID = sayadId,
                CheckNumber = checkNumber,
                Amount = ToLong(row.Cells["clmMablagh"].Value),
                CheckDate = hasDue ? (DateTime?)DateTime.Parse(row.Cells["clmTarikheSarResid"].Value.ToString()) : (DateTime?)null,
                BankId = (int)ToLong(row.Cells["BankId"].Value),
                RootCheckId = (issued || checkIdOfRow <= 0) ? (long?)null : checkIdOfRow,
                Direction = issued ? clsSayad.Direction.Issued : clsSayad.Direction.Received,
                Kind = issued ? clsSayad.Kind.Issued : clsSayad.Kind.Transferred,
                RegisterDate = owner == null ? (DateTime?)null : owner.SayadDocumentDate,
                DocumentNumber = owner != null ? owner.SayadDocumentNumber : 0L,
                PartyName = owner != null && owner.SayadCustomer != null ? owner.SayadCustomer.CustomerName : null,
                Holders = holders == null
                    ? null
                    : holders.Select(delegate (clsSayad.Holder h) { return h.Copy(); }).ToList()
            };
            using (frmSayadCheck dlg = new frmSayadCheck(ctx))
            {
                // Cancelling the dialog leaves the cell and sayadHolders unchanged.
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                // When the dialog changes the ID, the list under the old ID is removed so that it
                // cannot match another row; the result is then stored under ResultSayadId.
                if (sayadId.Length > 0 && sayadId != dlg.ResultSayadId)
                    this.sayadHolders.Remove(sayadId);
                row.Cells[SayadColumn].Value = dlg.ResultSayadId;
                this.sayadHolders[dlg.ResultSayadId] = dlg.ResultHolders;
                this.ShowHoldersCell(row);
            }
        }

        // چاپ روی چک برای چکِ ردیف جاری
        private void PrintRowCheck()
        {
            this.grdListeCheck.EndEdit();
            GridViewRowInfo row = this.grdListeCheck.CurrentRow;
            // Printing needs a real row with a positive amount; otherwise a hint about Ctrl+P is
            // shown.
            if (row == null || row is GridViewNewRowInfo || ToLong(row.Cells["clmMablagh"].Value) <= 0)
            {
                AppMessageBox.Show("روی ردیف چکی که مبلغ آن وارد شده است بروید و دوباره Ctrl+P بزنید.",
                    "چاپ روی چک", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            Norrora.Forms.frmPayReceipt owner = this.Owner as Norrora.Forms.frmPayReceipt;
            string sayadId = clsSayad.Digits(Convert.ToString(row.Cells[SayadColumn].Value));
            clsSayadPrint.CheckData data = new clsSayadPrint.CheckData
            {
                Amount = ToLong(row.Cells["clmMablagh"].Value),
                Date = (row.Cells["clmTarikheSarResid"].Value != null
                    && DateTime.TryParse(row.Cells["clmTarikheSarResid"].Value.ToString(), out DateTime d)) ? (DateTime?)d : null,
                CheckNumber = ToLong(row.Cells["clmShomareCheck"].Value),
                SayadId = sayadId
            };
            List<clsSayad.Holder> holders = this.PendingSayadHolders(sayadId);
            try
            {
                // The same saved-document lookup as in OpenSayadHolders, with the same 16-digit
                // and edit-mode conditions.
                if (holders == null && sayadId.Length == 16 && owner != null
                    && owner.SayadEditMode && owner.SayadDocumentNumber > 0)
                    holders = clsSayad.HoldersOfDocument(sayadId, owner.SayadDocumentNumber);
            }
            catch (Exception ex)
            {
                clsErrorLog.Write(ex, "خواندن گیرندگان صیادی برای چاپ چک");
            }
            // Unlike OpenSayadHolders, an empty pending list also falls back to the customer here,
            // and the default holder is used even if its name is empty.
            if (holders == null || holders.Count == 0)
            {
                if (owner != null)
                {
                    clsSayad.Holder def = clsSayad.FromCustomer(owner.SayadCustomer);
                    if (def != null) holders = new List<clsSayad.Holder> { def };
                }
            }
            frmSayadPrint.ApplyHolders(data, holders);
            frmSayadPrint.Open(this, data);
        }

        // یگانگی شناسه صیادی میان ردیف‌ها و در برابر چک‌های ثبت‌شده
        private bool ValidateSayadRows()
        {
            // Without the Sayad column there is nothing to check, so saving may proceed.
            if (!this.sayadReady) return true;
            Dictionary<string, GridViewRowInfo> seen = new Dictionary<string, GridViewRowInfo>();
            foreach (GridViewRowInfo r in this.grdListeCheck.Rows)
            {
                string id = clsSayad.Digits(Convert.ToString(r.Cells[SayadColumn].Value));
                // Rows with no ID digits are skipped, so any number of rows may have no ID.
                if (id.Length == 0) continue;
                long checkNumber = ToLong(r.Cells["clmShomareCheck"].Value);
                // A null result means the format is accepted; the duplicate check runs only for
                // IDs that pass it.
                string error = clsSayad.ValidateSayadId(id);
                if (error == null && seen.ContainsKey(id))
                    error = "شناسه صیادی " + id + " برای دو چک وارد شده است.";
                if (error == null)
                {
                    try
                    {
                        // A stored check with the same ID counts as a conflict only when this
                        // row's check number is known and differs; a lookup failure is logged and
                        // the row passes.
                        clsSayad.SayadCheck saved = clsSayad.FindBySayadId(id);
                        if (saved != null && checkNumber > 0 && saved.CheckNumber != checkNumber)
                            error = "شناسه صیادی " + id + " قبلاً برای چک شماره "
                                  + saved.CheckNumber + " ثبت شده است.";
                    }
                    catch (Exception ex)
                    {
                        clsErrorLog.Write(ex, "بررسی شناسه صیادی");
                    }
                }
                if (error != null)
                {
                    // Validation stops at the first error, and the row and column are made current
                    // so that the user lands on the offending cell.
                    AppMessageBox.Show(error + "\nچک شماره " + checkNumber, "شناسه صیادی",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.grdListeCheck.CurrentRow = r;
                    this.grdListeCheck.CurrentColumn = this.grdListeCheck.Columns[SayadColumn];
                    return false;
                }
                // Recorded so that later rows can be tested for duplicates and so that pruning
                // knows which IDs are still in use.
                seen[id] = r;
            }
            // فهرستی که ردیفش پاک شده یا شناسه‌اش عوض شده
            foreach (string order in this.sayadHolders.Keys.Where(
                delegate (string k) { return !seen.ContainsKey(k); }).ToList())
                this.sayadHolders.Remove(order);
            return true;
        }

        private static long ToLong(object value)
        {
            if (value == null) return 0;
            // Output of clsSayad.Digits is filtered again with char.IsDigit, so separators are
            // dropped before parsing; no digits, or a value too large for long, gives 0.
            string digits = new string(clsSayad.Digits(value.ToString()).Where(char.IsDigit).ToArray());
            long number;
            return (digits.Length > 0 && long.TryParse(digits, out number)) ? number : 0;
        }
    }
}
