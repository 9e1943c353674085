/*
 * Edits, saves and prints one receipt or payment document: a counterparty, a date, a description
 * and a grid of typed amounts. BuildControls creates the fields, the grid and the button bar.
 * NewDocument, AttachToInvoice, OpenDocument or the slip entry points fill them in, and
 * EnterCheques keeps one tagged grid row equal to the cheque list's total. Save writes the header,
 * mirrored detail records and cheque records inside one Db.Save call, then sets
 * tblAccountForViewOrEdit, which later saves, PrintLoaded and the Sayad properties read. Editing
 * keeps the old document number and marks the previous header.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BellaVan;
using BellaVan.Classes;
using BellaVan.Classes.BankSlip;
using BellaVan.Forms;
using Telerik.WinControls.UI;
using static ObvaVo.Windows.Enumaration;

namespace Norrora.Forms
{
    /// <summary>
    /// سند دریافت و پرداخت: طرف حساب، تاریخ، شرح و ردیف‌های نوع دریافت/پرداخت با مبلغ. چک‌ها در
    /// frmCheck وارد و به ListeAsnad* سپرده می‌شوند و جمعشان یک ردیف «چک» می‌شود. ذخیره یک سرفصل
    /// TblAccount (نوع ۸ دریافت، ۹ پرداخت) و یک ردیف TblAccountDetail برای هر ردیف جدول می‌نویسد.
    /// </summary>
    public class frmPayReceipt : BellaVan.Definition.frmJaltelinHeaderFooter
    {
        /// <summary>
        /// Only Pardakht means payment. Every other value is handled as a receipt in the titles,
        /// the debit/credit sides and the choice of cheque list.
        /// </summary>
        private EnumarationAccount.AccountNoeSanad noeSanad;
        private readonly clsAccount clsAccountInstance = new clsAccount();
        /// <summary>
        /// Null while a new document is being typed. OpenDocument or a successful Save sets it, and
        /// after that Save replaces this header instead of numbering a new one.
        /// </summary>
        private TblAccount tblAccountForViewOrEdit;
        /// <summary>
        /// Set only by OpenFromSlipFile. It supplies the bank for card rows and the tracking code
        /// stored after saving.
        /// </summary>
        private BankSlipDraft slipDraft;

        public ObvaVo.Windows.Forms.TextBox txtDocumentNumber, txtCustomerCode, txtCustomerName, txtDescription;
        public ObvaVo.Windows.Forms.MaskedTextBox mskDocumentDate;
        public RadGridView grdCost;
        public ObvaVo.Windows.Forms.Button btnSaveJaltelin, btnPrint, btnCheck, btnCustomer;
        private Label lblSum;

        public TblCustomer TblCustomerInstance;
        public long lngDraftID;
        /// <summary>
        /// Save_Mode by default. ApplyViewOnly switches it to View_Mode, in which Save writes
        /// nothing.
        /// </summary>
        public EnumarationAccount.Document_Type DraftCostType = EnumarationAccount.Document_Type.Save_Mode;
        /// <summary>
        /// Receipt documents read and write ListeAsnad; payment documents use ListeAsnadeKhodeman.
        /// This holds in both EnterCheques and Save.
        /// </summary>
        public List<clsChekProperty> ListeAsnad, ListeAsnadeKhodeman, ListeAsnadeMoshtari;

        /// <summary>سند پس از ذخیره؛ برای فاکتور و اقساط که منتظر دریافت‌اند.</summary>
        public bool SavedForInvoice { get; private set; }
        public string SavedForInvoiceText { get; private set; }
        /// <summary>
        /// Set to the new header's AccountID only after a successful Save.
        /// </summary>
        public long SavedAccountId { get; private set; }
        private string invoiceCaption;

        public frmPayReceipt(EnumarationAccount.AccountNoeSanad noeSanad)
        {
            this.noeSanad = noeSanad;
            Name = "frmPayReceipt";
            Size = new Size(820, 560);
            StartPosition = FormStartPosition.CenterScreen;
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
            KeyPreview = true;
            // DocumentKindName reads noeSanad, so the field must be assigned before the title is
            // built here and before BuildControls names the type column.
            lblTitrJaltelin.Text = "ثبت سند " + DocumentKindName;
            BuildControls();
            KeyDown += Form_KeyDown;
            // NewDocument runs at Load and returns early if a document was already opened, so
            // defaults never overwrite loaded data.
            Load += (s, e) => NewDocument();
        }

        /// <summary>«دریافت» یا «پرداخت».</summary>
        public string DocumentKindName
        {
            get { return noeSanad == EnumarationAccount.AccountNoeSanad.Pardakht ? "پرداخت" : "دریافت"; }
        }

        /// <summary>
        /// True only when a document is loaded or saved and the form is no longer in Save_Mode.
        /// </summary>
        public bool SayadEditMode { get { return tblAccountForViewOrEdit != null && DraftCostType != EnumarationAccount.Document_Type.Save_Mode; } }
        public long SayadDocumentNumber { get { return tblAccountForViewOrEdit != null ? tblAccountForViewOrEdit.DocumentNumber : 0; } }
        public TblCustomer SayadCustomer { get { return TblCustomerInstance; } }
        /// <summary>
        /// DateTime.MinValue means no date was entered, so the property returns null.
        /// </summary>
        public DateTime? SayadDocumentDate { get { return mskDocumentDate.English_Date == DateTime.MinValue ? (DateTime?)null : mskDocumentDate.English_Date; } }

        private void BuildControls()
        {
            var body = new TableLayoutPanel { Dock = DockStyle.Top, Height = 110, ColumnCount = 4, RowCount = 3, Padding = new Padding(8) };
            // Columns alternate between 15 % for labels and 35 % for fields.
            for (int i = 0; i < 4; i++) body.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, i % 2 == 0 ? 15 : 35));
            // The number box is disabled. A number arrives only through OpenDocument, which calls
            // the Validating handler directly.
            txtDocumentNumber = new ObvaVo.Windows.Forms.TextBox { Dock = DockStyle.Fill, Enabled = false, Text = "0" };
            txtDocumentNumber.Validating += txtDocumentNumber_Validating;
            mskDocumentDate = new ObvaVo.Windows.Forms.MaskedTextBox { Dock = DockStyle.Fill };
            txtCustomerCode = new ObvaVo.Windows.Forms.TextBox { Dock = DockStyle.Fill };
            txtCustomerCode.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F3) { e.SuppressKeyPress = true; FindCustomer(); } };
            txtCustomerName = new ObvaVo.Windows.Forms.TextBox { Dock = DockStyle.Fill, ReadOnly = true, TabStop = false };
            txtDescription = new ObvaVo.Windows.Forms.TextBox { Dock = DockStyle.Fill, MaxLength = 500 };
            body.Controls.Add(new Label { Text = "شماره سند", Dock = DockStyle.Fill }, 0, 0);
            body.Controls.Add(txtDocumentNumber, 1, 0);
            body.Controls.Add(new Label { Text = "تاریخ", Dock = DockStyle.Fill }, 2, 0);
            body.Controls.Add(mskDocumentDate, 3, 0);
            body.Controls.Add(new Label { Text = "کد طرف حساب", Dock = DockStyle.Fill }, 0, 1);
            body.Controls.Add(txtCustomerCode, 1, 1);
            body.Controls.Add(new Label { Text = "نام طرف حساب", Dock = DockStyle.Fill }, 2, 1);
            body.Controls.Add(txtCustomerName, 3, 1);
            body.Controls.Add(new Label { Text = "شرح", Dock = DockStyle.Fill }, 0, 2);
            body.Controls.Add(txtDescription, 1, 2);
            body.SetColumnSpan(txtDescription, 3);

            grdCost = new RadGridView { Dock = DockStyle.Fill, AllowAddNewRow = true, AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill };
            grdCost.Columns.Add(new GridViewComboBoxColumn("clmPayReceiptID", "clmPayReceiptID")
            {
                HeaderText = "نوع " + DocumentKindName,
                DataSource = SafeTypes(),
                ValueMember = "PayReceiptID",
                DisplayMember = "PayReceiptName"
            });
            // Amounts show with no decimals and thousand separators. RowAmount strips the
            // separators again before summing.
            grdCost.Columns.Add(new GridViewDecimalColumn("clmAmount", "clmAmount") { HeaderText = "مبلغ", DecimalPlaces = 0, FormatString = "{0:#,0}" });
            grdCost.Columns.Add(new GridViewTextBoxColumn("clmRowDescription", "clmRowDescription") { HeaderText = "شرح ردیف" });
            // These handlers cover only user edits and deletions. Code that changes rows calls
            // UpdateSum itself.
            grdCost.CellEndEdit += (s, e) => UpdateSum();
            grdCost.UserDeletedRow += (s, e) => UpdateSum();

            var bar = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(6, 6, 6, 0) };
            btnSaveJaltelin = new ObvaVo.Windows.Forms.Button { Text = "ذخیره (F2)", Width = 110, Height = 32 };
            btnSaveJaltelin.Click += (s, e) => Save(false);
            btnPrint = new ObvaVo.Windows.Forms.Button { Text = "ذخیره و چاپ (F4)", Width = 130, Height = 32 };
            btnPrint.Click += (s, e) => PrintLoaded();
            btnCheck = new ObvaVo.Windows.Forms.Button { Text = "چک‌ها", Width = 90, Height = 32 };
            btnCheck.Click += (s, e) => EnterCheques();
            btnCustomer = new ObvaVo.Windows.Forms.Button { Text = "جستجوی طرف حساب (F3)", Width = 170, Height = 32 };
            btnCustomer.Click += (s, e) => FindCustomer();
            lblSum = new Label { AutoSize = true, Padding = new Padding(12, 8, 0, 0), Font = new Font(Font, FontStyle.Bold) };
            bar.Controls.AddRange(new Control[] { btnSaveJaltelin, btnPrint, btnCheck, btnCustomer, lblSum });
            panel2.Controls.Add(bar);

            // BringToFront moves the grid to the front of the z-order. WinForms docks that control
            // last, so the Fill grid takes the space left below the top-docked body.
            Controls.Add(grdCost);
            Controls.Add(body);
            grdCost.BringToFront();
        }

        /// <summary>نوع سند را پس از ساخت عوض می‌کند (عنوان و انواع ردیف همراهش).</summary>
        protected void SetKind(EnumarationAccount.AccountNoeSanad kind)
        {
            noeSanad = kind;
            lblTitrJaltelin.Text = "ثبت سند " + DocumentKindName;
            var column = (GridViewComboBoxColumn)grdCost.Columns["clmPayReceiptID"];
            column.HeaderText = "نوع " + DocumentKindName;
            // Rebinding the type list lets a changed kind show that kind's own types.
            column.DataSource = SafeTypes();
            UpdateSum();
        }

        /// <summary>نقد و کارت (PayReceiptID صفر و یک، چنان‌که پرداخت‌های فاکتور و گزارش‌ها می‌خوانند)، سپس انواع این سند.</summary>
        private List<TblPayReceiptType> SafeTypes()
        {
            // Cash and card always come first, so types[0] in AttachToInvoice is cash.
            var kinds = new List<TblPayReceiptType>
            {
                new TblPayReceiptType { PayReceiptID = (int)EnumarationAccount.PayReciptType.Naghd, PayReceiptName = "نقد" },
                new TblPayReceiptType { PayReceiptID = (int)EnumarationAccount.PayReciptType.Bank, PayReceiptName = "کارت / واریز" }
            };
            // Only IDs above the card type are taken from the database list, so the two built-in
            // entries are not duplicated. If the read fails, it is logged and the two built-in
            // kinds remain.
            try { kinds.AddRange(clsAccount.PayReciptList(noeSanad).Where(t => t.PayReceiptID > (int)EnumarationAccount.PayReciptType.Bank)); }
            catch (Exception ex) { clsErrorLog.Write(ex, "انواع دریافت و پرداخت"); }
            return kinds;
        }

        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 is blocked once ApplyViewOnly hides the save button. F3 always calls
            // FindCustomer, which itself returns when the code box is disabled.
            if (e.KeyCode == Keys.F2 && btnSaveJaltelin.Visible) { e.Handled = true; Save(false); }
            else if (e.KeyCode == Keys.F4 && btnPrint.Visible) { e.Handled = true; PrintLoaded(); }
            else if (e.KeyCode == Keys.F3) { e.Handled = true; FindCustomer(); }
        }

        private void NewDocument()
        {
            // A document already loaded keeps its own date and rows.
            if (tblAccountForViewOrEdit != null) return;
            // A default date is filled in only when none has been entered.
            if (mskDocumentDate.English_Date == DateTime.MinValue)
            {
                mskDocumentDate.English_Date = clsPublic.DefaultInputDate;
                mskDocumentDate.Text = clsPublic.ConvertEnglishDateToPersianDate(clsPublic.DefaultInputDate);
            }
            UpdateSum();
        }

        private decimal RowAmount(GridViewRowInfo row)
        {
            object v = row.Cells["clmAmount"].Value;
            decimal d;
            // Both comma forms are removed before parsing, so "1,250,000" becomes 1250000. A null
            // or unparsable cell counts as 0, and Save skips such rows.
            return v != null && decimal.TryParse(v.ToString().Replace(",", "").Replace("،", ""), out d) ? d : 0m;
        }

        private decimal Total
        {
            get { return grdCost.Rows.Sum(r => RowAmount(r)); }
        }

        private void UpdateSum()
        {
            lblSum.Text = "جمع " + DocumentKindName + ": " + Total.ToString("#,0", clsPublic.farsi_Languege_Culture);
        }

        private void FindCustomer()
        {
            // ApplyViewOnly disables the code box, which also disables this search.
            if (!txtCustomerCode.Enabled) return;
            using (frmSearchCustomer search = new frmSearchCustomer(true))
            {
                // Cancelling, or closing without a selection, keeps the current counterparty.
                if (search.ShowDialog(this) != DialogResult.OK || search.TblCustomerInstance == null) return;
                SetCustomer(search.TblCustomerInstance);
            }
        }

        private void SetCustomer(TblCustomer customer)
        {
            TblCustomerInstance = customer;
            txtCustomerCode.Text = customer == null ? "" : customer.CustomerCod.ToString();
            txtCustomerName.Text = customer == null ? "" : customer.CustomerName;
        }

        /// <summary>چک‌های دریافتی یا پرداختی را در frmCheck وارد می‌کند و جمعشان را ردیف چک می‌کند.</summary>
        private void EnterCheques()
        {
            // Payment documents enter our own cheques; everything else enters received cheques.
            var kind = noeSanad == EnumarationAccount.AccountNoeSanad.Pardakht
                ? EnumarationAccount.NoeChek.PardakhtAsnadeKhodeman : EnumarationAccount.NoeChek.Daryaft;
            using (frmCheck f = new frmCheck(kind) { Tag = EnumarationAccount.Document_Type.Save_Mode.ToString() })
            {
                // A null list hands frmCheck a fresh empty list.
                f.AsnadeTaeedShode = (kind == EnumarationAccount.NoeChek.Daryaft ? ListeAsnad : ListeAsnadeKhodeman) ?? new List<clsChekProperty>();
                f.ShowDialog(this);
            }
            // The field is read again after the dialog closes, and that list drives the total.
            var list = kind == EnumarationAccount.NoeChek.Daryaft ? ListeAsnad : ListeAsnadeKhodeman;
            decimal sum = list == null ? 0 : (decimal)list.Sum(c => c.Mablagh);
            // The cheque row is found by its Tag, not its type cell, so repeated calls update one
            // row. For example, cheques of 2,000,000, 3,000,000 and 500,000 put 5,500,000 in it
            // with a count of 3.
            GridViewRowInfo chequeRow = grdCost.Rows.FirstOrDefault(r => Convert.ToString(r.Tag) == "cheque");
            if (sum > 0)
            {
                if (chequeRow == null)
                {
                    chequeRow = grdCost.Rows.AddNew();
                    chequeRow.Tag = "cheque";
                }
                chequeRow.Cells["clmAmount"].Value = sum;
                chequeRow.Cells["clmRowDescription"].Value = "چک (" + list.Count + " برگ)";
            }
            else if (chequeRow != null) grdCost.Rows.Remove(chequeRow);
            UpdateSum();
        }

        /// <summary>سند را برای فاکتوری که منتظر دریافت است آماده می‌کند.</summary>
        public void AttachToInvoice(TblCustomer customer, string title, decimal amount, string caption = null)
        {
            SetCustomer(customer);
            invoiceCaption = caption;
            if (!string.IsNullOrEmpty(title)) txtDescription.Text = title;
            if (amount > 0)
            {
                // The invoice amount becomes one row of the first safe type, which is cash, with
                // the caption as its row description.
                GridViewRowInfo row = grdCost.Rows.AddNew();
                row.Cells["clmAmount"].Value = amount;
                row.Cells["clmRowDescription"].Value = caption;
                var types = SafeTypes();
                if (types.Count > 0) row.Cells["clmPayReceiptID"].Value = types[0].PayReceiptID;
            }
            UpdateSum();
        }

        private bool Save(bool forPrint)
        {
            // View mode writes nothing. It returns true only when a document is loaded, which lets
            // PrintLoaded still print it.
            if (DraftCostType == EnumarationAccount.Document_Type.View_Mode) return tblAccountForViewOrEdit != null;
            // EndEdit commits a cell that is still being edited, so its value is counted.
            grdCost.EndEdit();
            if (TblCustomerInstance == null)
            {
                AppMessageBox.Show("طرف حساب را انتخاب کنید.", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // Rows whose amount is zero, blank or unparsable are dropped. Negative amounts are
            // kept.
            var rows = grdCost.Rows.Where(r => RowAmount(r) != 0).ToList();
            if (rows.Count == 0)
            {
                AppMessageBox.Show("مبلغی برای ذخیره وارد نشده است.", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            // The current header is kept so that a failed save can restore it through Refetch.
            var before = tblAccountForViewOrEdit;
            bool receipt = noeSanad != EnumarationAccount.AccountNoeSanad.Pardakht;
            TblAccount header = null;
            bool ok = BellaVan.Core.Db.Save(() =>
            {
                var dc = clsPublic.BellaVanRepositorydbmlDataContextInstance;
                long number;
                // A new document takes its number from MaxDocumentNumber. An edit reuses the old
                // number, sets the old header's Recycle to 2 and submits that before inserting the
                // replacement with Recycle 1.
                if (before == null) number = clsAccountInstance.MaxDocumentNumber();
                else
                {
                    number = before.DocumentNumber;
                    dc.TblAccounts.First(a => a.AccountID == before.AccountID).Recycle = 2;
                    dc.SubmitChanges();
                }
                header = new TblAccount
                {
                    StoreID = clsPublic.StoreId,
                    AccountDate = mskDocumentDate.English_Date == DateTime.MinValue ? clsPublic.DefaultInputDate : mskDocumentDate.English_Date,
                    AccountDateTimeRegister = DateTime.Now,
                    AccountType = (byte)noeSanad,
                    DocumentNumber = number,
                    MainDocumentID = clsMainDocument.NewDocumentID(receipt ? Invoice_And_PayReceipt_Type.Daryaft : Invoice_And_PayReceipt_Type.Pardakht, TblCustomerInstance.CustomerID),
                    Recycle = 1,
                    UserID = clsPublic.shortUserID,
                    CustomerID = TblCustomerInstance.CustomerID,
                    DraftID = lngDraftID > 0 ? (long?)lngDraftID : null,
                    Description = txtDescription.Text
                };
                dc.TblAccounts.InsertOnSubmit(header);
                // This is submitted before the details are built so that header.AccountID is
                // filled in.
                dc.SubmitChanges();
                int index = 0;
                TblAccountDetail chequeDetail = null;
                // The other side of each row: the cheque account for cheques, the slip's bank (else the
                // first card reader) for card rows, else the first till, which the cash reports read.
                long till = dc.TblCashes.Where(c => c.Recycle == 1 && c.CustomerID > 0).OrderBy(c => c.CashID).Select(c => c.CustomerID).FirstOrDefault();
                // The slip's bank is used if there is one; otherwise the first card reader's
                // BankId. The bank's CustomerID becomes the card rows' other side, and it stays 0
                // when no bank row matches.
                int cardBank = slipDraft != null ? slipDraft.BankId : clsInvoicePayment.CardReaders().Select(c => c.BankId).FirstOrDefault();
                long bank = dc.TblBanks.Where(b => b.BankId == cardBank).Select(b => b.CustomerID).FirstOrDefault();
                foreach (GridViewRowInfo r in rows)
                {
                    decimal amount = RowAmount(r);
                    bool chequeRow = Convert.ToString(r.Tag) == "cheque";
                    // An empty type cell reads as 0. If it is neither a cheque row nor a card row,
                    // it is posted against the till.
                    int kind = r.Cells["clmPayReceiptID"].Value == null ? 0 : Convert.ToInt32(r.Cells["clmPayReceiptID"].Value);
                    bool cardRow = !chequeRow && kind == (int)EnumarationAccount.PayReciptType.Bank;
                    // Throwing inside the delegate stops the save. When Db.Save reports failure,
                    // Save restores the previous header and returns false.
                    if (cardRow && bank == 0)
                        throw new InvalidOperationException("برای دریافت یا پرداخت کارت، کارتخوانی (بانک خودمان) تعریف نشده است. ابتدا در تعریف بانک، حساب کارتخوان را تعریف کنید.");
                    if (!chequeRow && !cardRow && till == 0)
                        throw new InvalidOperationException("صندوق تعریف نشده است؛ ابتدا صندوق را تعریف کنید.");
                    // For a receipt, the customer is credited and the other account debited; a
                    // payment reverses this. A 1,000,000 cash receipt gives Creditor 1,000,000,
                    // CreditorID the customer and DebitID the till.
                    long other = chequeRow ? (long)(receipt ? EnumarationAccount.Main_cod.AsnadeDaryafti : EnumarationAccount.Main_cod.Pardakhte_ChekeKhodeman)
                        : cardRow ? bank : till;
                    var detail = new TblAccountDetail
                    {
                        AccountID = header.AccountID,
                        CustomerID = TblCustomerInstance.CustomerID,
                        Creditor = receipt ? amount : 0,
                        Debit = receipt ? 0 : amount,
                        CreditorID = receipt ? TblCustomerInstance.CustomerID : other,
                        DebitID = receipt ? other : TblCustomerInstance.CustomerID,
                        PayReceiptID = chequeRow ? (int)(receipt ? EnumarationAccount.PayReciptType.AsnadeDaryaftiAzMoshtari : EnumarationAccount.PayReciptType.AsnadeKhodeman) : kind,
                        RowDescription = Convert.ToString(r.Cells["clmRowDescription"].Value) ?? "",
                        BankId = cardRow ? cardBank : 0,
                        RowIndex = ++index
                    };
                    dc.TblAccountDetails.InsertOnSubmit(detail);
                    // The counter record swaps the amounts but keeps the same IDs, so each grid
                    // row yields two records: one with the amount as credit and one as debit.
                    // OpenDocument and PrintLoaded filter by side to show each row once.
                    var counter = new TblAccountDetail
                    {
                        AccountID = detail.AccountID, CustomerID = detail.CustomerID, Creditor = detail.Debit, Debit = detail.Creditor,
                        CreditorID = detail.CreditorID, DebitID = detail.DebitID, PayReceiptID = detail.PayReceiptID,
                        RowDescription = detail.RowDescription, BankId = detail.BankId, RowIndex = detail.RowIndex
                    };
                    dc.TblAccountDetails.InsertOnSubmit(counter);
                    // The cheques are attached to the counter record of the cheque row.
                    if (chequeRow) chequeDetail = counter;
                }
                dc.SubmitChanges();
                // The cheques entered in frmCheck hang on the cheque row, each with its status row.
                var cheques = (receipt ? ListeAsnad : ListeAsnadeKhodeman) ?? new List<clsChekProperty>();
                if (chequeDetail != null)
                    foreach (clsChekProperty c in cheques.Where(c => c.Mablagh != 0))
                    {
                        TblCheck check = BellaVan.Classes.Ai.clsAiPosting.InsertCheck(dc, chequeDetail, new BellaVan.Classes.Ai.AiCheck
                        { Amount = (decimal)c.Mablagh, Number = ((long)c.shomareCheck).ToString(), DueDate = c.dat_tasvee ?? "", BankId = c.BankId }, !receipt, header.AccountDate, "سند " + DocumentKindName);
                        check.Jari = string.IsNullOrEmpty(c.jare_chk) ? check.Jari : c.jare_chk;
                        check.BranchName = string.IsNullOrEmpty(c.shob_chk) ? check.BranchName : c.shob_chk;
                    }
                dc.SubmitChanges();
                // The slip's tracking code is stored with the new AccountID and the grid total.
                if (slipDraft != null && !string.IsNullOrEmpty(slipDraft.Tracking))
                    clsPayTracking.Save(header.AccountID, 0, 1, slipDraft.Tracking, Total);
            });
            if (!ok)
            {
                // On failure, the form goes back to the header it had before: null for a new
                // document, otherwise the refetched old one.
                tblAccountForViewOrEdit = BellaVan.Core.Db.Refetch(before);
                return false;
            }
            // Later saves from this form edit this header instead of creating another numbered
            // document.
            tblAccountForViewOrEdit = header;
            txtDocumentNumber.Text = header.DocumentNumber.ToString();
            SavedAccountId = header.AccountID;
            SavedForInvoice = true;
            SavedForInvoiceText = "سند " + DocumentKindName + " شماره " + header.DocumentNumber + (string.IsNullOrEmpty(invoiceCaption) ? "" : " — " + invoiceCaption);
            clsDraftRecovery.Saved(this);
            if (!forPrint)
            {
                if (clsOption.ShowSuccedMessageAfterSaveOdeEdit == true)
                    AppMessageBox.Show(".اطلاعات با موفقیت ذخیره شد", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The form closes only when it was opened for a draft or when the close-after-save
                // option is on.
                if (lngDraftID > 0 || clsOption.ClosFormAfterSaveData == true) Close();
            }
            return true;
        }

        /// <summary>سند بارشده را (پس از ذخیره در حالت ثبت/اصلاح) چاپ می‌کند.</summary>
        public void PrintLoaded()
        {
            // Printing always saves first. In view mode that save only confirms that a document is
            // loaded.
            if (!Save(true) || tblAccountForViewOrEdit == null) return;
            var report = new Stimulsoft.Report.StiReport();
            var lines = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails
                .Where(d => d.AccountID == tblAccountForViewOrEdit.AccountID).ToList()
                .Where(d => (tblAccountForViewOrEdit.AccountType == (byte)EnumarationAccount.AccountNoeSanad.Pardakht ? d.Debit : d.Creditor) != 0)
                .Select(d => new PayReceiptPropertyForFrint
                {
                    PayReceiptTypeName = SafeTypes().Where(t => t.PayReceiptID == d.PayReceiptID).Select(t => t.PayReceiptName).FirstOrDefault() ?? "",
                    Price = (long)(d.Creditor + d.Debit),
                    Description = d.RowDescription
                }).ToList();
            report.RegBusinessObject("PayReceipt", "PayReceipt", lines);
            string file = Path.Combine(Application.StartupPath, "Reports", "rpt_PayReceipt.mrt");
            // If the layout file is missing, the report is still shown, with no layout loaded.
            if (File.Exists(file)) report.Load(file);
            report.Dictionary.Variables.Add(new Stimulsoft.Report.Dictionary.StiVariable("PayReceiptProperty", "DocumentNumber", typeof(string), tblAccountForViewOrEdit.DocumentNumber.ToString(), false));
            report.Dictionary.Variables.Add(new Stimulsoft.Report.Dictionary.StiVariable("PayReceiptProperty", "CustomerName", typeof(string), txtCustomerName.Text, false));
            report.Dictionary.Variables.Add(new Stimulsoft.Report.Dictionary.StiVariable("PayReceiptProperty", "DocumentDate", typeof(string), mskDocumentDate.Text, false));
            report.Show(true);
        }

        /// <summary>سند شمارهٔ داده‌شده را بار می‌کند.</summary>
        public void OpenDocument(long lngDocumentNumber)
        {
            txtDocumentNumber.Text = lngDocumentNumber.ToString();
            txtDocumentNumber_Validating(null, null);
        }

        public void txtDocumentNumber_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            long number;
            // Text that is not numeric, or a number of zero or below, is ignored without a
            // message.
            if (!long.TryParse(txtDocumentNumber.Text, out number) || number <= 0) return;
            BellaVan.Core.Db.ResetShared();
            TblAccount account = clsAccountInstance.ReturnTblAccountWithDocumentNumber(number);
            if (account == null)
            {
                AppMessageBox.Show("سند وارد شده پیدا نشد.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // e is null when OpenDocument calls this, so there is nothing to cancel.
                if (e != null) e.Cancel = true;
                return;
            }
            tblAccountForViewOrEdit = account;
            SetCustomer(clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.FirstOrDefault(c => c.CustomerID == account.CustomerID));
            txtDescription.Text = account.Description;
            mskDocumentDate.English_Date = account.AccountDate;
            mskDocumentDate.Text = clsPublic.ConvertEnglishDateToPersianDate(account.AccountDate);
            // Carrying DraftID over means a later save keeps the link to the same draft.
            lngDraftID = account.DraftID ?? 0;
            grdCost.Rows.Clear();
            // This applies the same side filter as printing, so each saved row appears once, in
            // its original RowIndex order.
            foreach (TblAccountDetail d in clsAccountInstance.ReturnTblAccountDetails(account.AccountID).Where(x => (account.AccountType == (byte)EnumarationAccount.AccountNoeSanad.Pardakht ? x.Debit : x.Creditor) != 0).OrderBy(x => x.RowIndex))
            {
                GridViewRowInfo row = grdCost.Rows.AddNew();
                // The stored type ID is widened to long before it is put into the combo cell.
                row.Cells["clmPayReceiptID"].Value = (long)d.PayReceiptID;
                row.Cells["clmAmount"].Value = d.Creditor + d.Debit;
                row.Cells["clmRowDescription"].Value = d.RowDescription;
            }
            UpdateSum();
        }

        /// <summary>سند را فقط‌خواندنی می‌کند.</summary>
        public void ApplyViewOnly()
        {
            // Save returns early from now on. The print button stays available, relabelled as
            // print only.
            DraftCostType = EnumarationAccount.Document_Type.View_Mode;
            grdCost.ReadOnly = true;
            grdCost.AllowAddNewRow = false;
            txtCustomerCode.Enabled = txtDescription.Enabled = mskDocumentDate.Enabled = false;
            btnSaveJaltelin.Visible = btnCheck.Visible = btnCustomer.Visible = false;
            btnPrint.Text = "چاپ (F4)";
        }

        /// <summary>تصویر فیش بانکی را می‌خواند و سند دریافت را با مبلغ، تاریخ، بانک و کد پیگیری پر می‌کند.</summary>
        public static void OpenReceiptFromSlip(IWin32Window owner)
        {
            // A non-null reason means slip reading cannot be used now. It is shown and no form
            // opens.
            string reason = clsBankSlip.NotReadyReason();
            if (reason != null)
            {
                AppMessageBox.Show(reason, "خواندن فیش بانکی", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            using (OpenFileDialog dlg = new OpenFileDialog { Filter = "تصویر فیش|*.jpg;*.jpeg;*.png;*.bmp;*.pdf" })
            {
                if (dlg.ShowDialog(owner) != DialogResult.OK) return;
                OpenFromSlipFile(owner, dlg.FileName);
            }
        }

        /// <summary>فیش رسیده در صندوق پیام‌رسان را به سند دریافت تبدیل می‌کند.</summary>
        internal static void OpenReceiptForInbox(IWin32Window owner, SlipItem item)
        {
            byte[] image = clsBankSlipInbox.ImageOf(item.Id);
            if (image == null || image.Length == 0)
            {
                AppMessageBox.Show("تصویر این فیش پیدا نشد.", "فیش بانکی", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The image is written to a temporary file named after the item's Id, because the
            // import form takes a file path. A later call for the same item writes over it.
            string path = Path.Combine(Path.GetTempPath(), "slip-" + item.Id + ".jpg");
            File.WriteAllBytes(path, image);
            // A null PersonId is passed as 0.
            OpenFromSlipFile(owner, path, item.PersonId ?? 0, item.PersonName);
        }

        private static void OpenFromSlipFile(IWin32Window owner, string path, long personId = 0, string personName = "")
        {
            BankSlipDraft draft;
            using (frmBankSlipImport import = new frmBankSlipImport(path, true, personId, personName, new List<string>()))
            {
                // Cancelling, or finishing without a result, opens no document.
                if (import.ShowDialog(owner) != DialogResult.OK || import.Result == null) return;
                draft = import.Result;
            }
            // The document is always a receipt. It is shown modeless and closed by the user.
            var form = new frmPayReceipt(EnumarationAccount.AccountNoeSanad.Daryaft) { Tag = EnumarationAccount.Document_Type.Save_Mode };
            form.slipDraft = draft;
            // If the draft's customer is not found, the counterparty stays empty, and Save asks
            // for one.
            var customer = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.FirstOrDefault(c => c.CustomerID == draft.CustomerId);
            if (customer != null) form.SetCustomer(customer);
            if (draft.Date.HasValue)
            {
                form.mskDocumentDate.English_Date = draft.Date.Value;
                form.mskDocumentDate.Text = clsPublic.ConvertEnglishDateToPersianDate(draft.Date.Value);
            }
            GridViewRowInfo row = form.grdCost.Rows.AddNew();
            row.Cells["clmAmount"].Value = draft.Amount;
            row.Cells["clmRowDescription"].Value = draft.RowDescription;
            // The slip becomes a single card row, so Save posts it against the slip's bank.
            row.Cells["clmPayReceiptID"].Value = (long)EnumarationAccount.PayReciptType.Bank;
            form.UpdateSum();
            form.Show();
        }
    }
}
