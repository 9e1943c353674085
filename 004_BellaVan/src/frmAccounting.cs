/*
 * Drives a journal-document entry form: a grid of rows, each naming a person by code and holding a
 * debit or creditor amount, with running totals beneath it. Tag selects the mode (new,
 * delete/edit, show). txtDocumentNumber_Validating loads a stored document into the grid, and
 * btnSave_Click writes the grid back as a new TblAccount header with one TblAccountDetail per
 * filled row. Cell edits resolve person codes, may suggest an amount from the person's balance
 * (the Auto balance region), and append a blank row once the last row holds an amount.
 * tblAccountForViewOrEdit and the shared customer-search dialog carry state between handlers, and
 * printing reads rows back from the database.
 */
namespace BellaVan
{
    using ObvaVo.Windows.Forms;
    using static ObvaVo.Windows.Enumaration;
    using System;
    using System.Collections.Generic;
    using System.Data.Linq.SqlClient;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Stimulsoft.Report;
    using BellaVan.Classes;
    using BellaVan.CustomForms;

    public class frmAccounting : frmJaltelin
    {
        private bool bolSaveDaem;
        /// <summary>
        /// Shared customer lookup. CellEndEdit shows it as a dialog and also overwrites its
        /// TblCustomerInstance with a direct code lookup, so it holds whatever person was last
        /// resolved. btnCustomer_Click replaces it with a new instance after the customer form
        /// closes.
        /// </summary>
        private frmSearchCustomer frmSearchCustomerInstance = new frmSearchCustomer(true);
        /// <summary>
        /// Supplies MaxDocumentNumber for new documents and ReturnTblAccountWithDocumentNumber for
        /// loading one by number.
        /// </summary>
        private Classes.clsAccount clsAccountInstance = new Classes.clsAccount();
        /// <summary>
        /// Header of the document on screen. txtDocumentNumber_Validating sets it, the save
        /// replaces it with the newly inserted header, and a failed save restores it through
        /// Refetch. It stays null for a document that was never loaded or saved.
        /// BlockGeneratedDocument, PersonBalance, delete and print all read it.
        /// </summary>
        private TblAccount tblAccountForViewOrEdit;
        /// <summary>
        /// Result of the last Core.Db.Save in btnSave_Click. btnSaveMovaghat_Click clears it before
        /// saving and prints only when it comes back true.
        /// </summary>
        private bool bolSuccedOperation;
        /// <summary>
        /// Set only by ApplyViewOnly. It makes ReadOnlyDocument true and turns on key blocking in
        /// ProcessCmdKey.
        /// </summary>
        private bool bolViewOnly;
        /// <summary>
        /// Initial text of both lblTitr and the form caption. BuildDocHeader treats a title still
        /// equal to this as a new entry.
        /// </summary>
        private const string DefaultTitle = "سند حسابداری";

        public frmAccounting()
        {
            InitializeComponent();
            // Must follow InitializeComponent because it subscribes to an event of grdAccount,
            // which InitializeComponent creates.
            AttachAutoBalance();
        }
        /// <summary>
        /// Vetoes edits to the name and row-number columns and keeps a row to one side: debit can't
        /// be edited while creditor holds a positive amount, and the reverse. Rows with an
        /// auto-filled suggestion (AutoColumn not null) skip that rule, so the user can type into
        /// the other side and AutoAmountEdited then drops the suggestion. Commas and Arabic commas
        /// are stripped before parsing.
        /// </summary>
        private void grdAccount_CellBeginEdit(object sender, Telerik.WinControls.UI.GridViewCellCancelEventArgs e)
        {
            if (e.Column.Name == "clmCustomerOrProductName" || e.Column.Name == "clmRowNumber")
            {
                e.Cancel = true;
            }

            //Confirm that 
            //if debit has value,not allowed to enter value to Creditor
            //if Creditor has value, not allowd to enter value to debit
            if (e.Column.Name == "clmDebit" && AutoColumn(e.Row) == null && e.Row.Cells["clmCreditor"].Value != null && decimal.Parse(e.Row.Cells["clmCreditor"].Value.ToString().Replace(",", "").Replace("،", "")) > 0)
            {
                e.Cancel = true;
            }
            if (e.Column.Name == "clmCreditor" && AutoColumn(e.Row) == null && e.Row.Cells["clmDebit"].Value != null && decimal.Parse(e.Row.Cells["clmDebit"].Value.ToString().Replace(",", "").Replace("،", "")) > 0)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs after each cell edit and does four jobs in order. First it resolves the account
        /// code: 0 opens the search dialog, any other number is looked up directly, and an emptied
        /// code on a non-last row offers to delete the row. Then it settles any auto-filled amount,
        /// appends a blank row when an amount was just entered, and refreshes the totals.
        /// </summary>
        private void grdAccount_CellEndEdit(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            // A code of 0 means "pick from the search dialog" rather than a typed code. A
            // cancelled dialog or CustomerID 0 leaves the row unchanged.
            if (e.Column.Name == "clmCustomerOrProductCod" && e.Value != null && e.Value.ToString() == "0")
            {
                if (frmSearchCustomerInstance.ShowDialog(this) == DialogResult.OK && frmSearchCustomerInstance.TblCustomerInstance.CustomerID != 0)
                {
                    e.Row.Cells["clmCustomerOrProductID"].Value = frmSearchCustomerInstance.TblCustomerInstance.CustomerID;
                    e.Row.Cells["clmCustomerOrProductName"].Value = frmSearchCustomerInstance.TblCustomerInstance.CustomerName;
                    // The shown code is AccMainCod's digits followed by CustomerCod's digits,
                    // parsed as one long; for example 12 and 345 become 12345.
                    // txtDocumentNumber_Validating builds the same value when it loads a row.
                    e.Row.Cells["clmCustomerOrProductCod"].Value = long.Parse(frmSearchCustomerInstance.TblCustomerInstance.AccMainCod.ToString() + frmSearchCustomerInstance.TblCustomerInstance.CustomerCod.ToString());
                    // Runs only after the ID cell is filled, because AutoFillBalance reads the
                    // person from clmCustomerOrProductID.
                    AutoFillBalance(e.Row);
                    // Moves the cursor on to the description column of the same row.
                    grdAccount.Columns["clmRowDescription"].IsCurrent = true;
                }
            }
            else if (e.Column.Name == "clmCustomerOrProductCod" && e.Value != null && e.Value.ToString() != "0")
            {
                Classes.clsCustomer clsCustomerInstance = new Classes.clsCustomer();
                // The direct lookup result is stored on the shared search dialog, replacing what
                // it held. Null or CustomerID 0 counts as not found.
                frmSearchCustomerInstance.TblCustomerInstance = clsCustomerInstance.CustomerPropertyWithCod(long.Parse(e.Value.ToString()));

                if (frmSearchCustomerInstance.TblCustomerInstance != null && frmSearchCustomerInstance.TblCustomerInstance.CustomerID != 0)
                {
                    e.Row.Cells["clmCustomerOrProductID"].Value = frmSearchCustomerInstance.TblCustomerInstance.CustomerID;
                    e.Row.Cells["clmCustomerOrProductName"].Value = frmSearchCustomerInstance.TblCustomerInstance.CustomerName;
                    e.Row.Cells["clmCustomerOrProductCod"].Value = long.Parse(frmSearchCustomerInstance.TblCustomerInstance.AccMainCod.ToString() + frmSearchCustomerInstance.TblCustomerInstance.CustomerCod.ToString());
                    AutoFillBalance(e.Row);
                    grdAccount.Columns["clmRowDescription"].IsCurrent = true;
                }
                else
                {
                    AppMessageBox.Show("کد وارد شده پیدا نشد.", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // For an unknown code the cell is cleared and reopened for editing. The early
                    // return skips AutoAmountEdited, the new-row step and CalculateSum.
                    e.Row.Cells["clmCustomerOrProductCod"].Value = null;
                    e.Row.Cells["clmCustomerOrProductCod"].BeginEdit();
                    return;
                }
            }
            else if (e.RowIndex < grdAccount.Rows.Count() - 1 && e.Column.Name == "clmCustomerOrProductCod")
            {
                if (e.Value == null || string.IsNullOrEmpty(e.Value.ToString()))
                {
                    if (AppMessageBox.Show("آیا این ردیف را حذف میکنید ؟", "حذف ردیف " + (e.Row.Index + 1).ToString(), MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        return;
                    e.Row.Delete();
                }
            }

            // Runs after the code handling so the row's person is already in place. It acts only
            // when the edited column is debit or creditor.
            AutoAmountEdited(e.Row, e.Column.Name);

            // A blank row is added when four things hold: the last row holds an amount, that row
            // or the edited row has a person, the edit was in an amount column, and the edited
            // row's amount is not "0". For example, typing 500 into the debit of the last filled
            // row adds a row and puts the cursor on column index 2, the account code.
            if (grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmDebit"].Value != null || grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmCreditor"].Value != null)
            {
                if (grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmCustomerOrProductID"].Value != null || e.Row.Cells["clmCustomerOrProductID"].Value != null)
                {
                    if (e.Column.Name == "clmDebit" || e.Column.Name == "clmCreditor")
                    {
                        if ((e.Row.Cells["clmDebit"].Value != null && e.Row.Cells["clmDebit"].Value.ToString() != "0") || (e.Row.Cells["clmCreditor"].Value != null && e.Row.Cells["clmCreditor"].Value.ToString() != "0"))
                        {
                            grdAccount.Rows.AddNew();
                            grdAccount.Columns[2].IsCurrent = true;
                            grdAccount.CurrentRow.Cells[2].IsSelected = true;
                        }
                    }
                }
            }
            CalculateSum();
        }

        /// <summary>
        /// Sums the debit and creditor columns over every grid row that has a value and writes both
        /// totals, plus their absolute difference, to the footer labels in the Farsi culture from
        /// clsPublic. The difference is green when debits are at least equal to credits and red
        /// otherwise; for example, debit 1,500 against credit 1,200 shows 300 in green. It only
        /// updates labels; btnSave_Click checks balance separately on decimals.
        /// </summary>
        private void CalculateSum()
        {
            double dblDebitSum = grdAccount.Rows.Where(sm => sm.Cells["clmDebit"].Value != null).Sum(sm => double.Parse(sm.Cells["clmDebit"].Value.ToString()));
            double dblCreditorSum = grdAccount.Rows.Where(sm => sm.Cells["clmCreditor"].Value != null).Sum(sm => double.Parse(sm.Cells["clmCreditor"].Value.ToString()));

            // The custom format groups thousands and keeps up to six decimals. Because it uses
            // only # placeholders, a total of zero prints as empty text.
            lblDebitSum.Text = dblDebitSum.ToString("#,#.######", clsPublic.farsi_Languege_Culture);
            lblCreditorSum.Text = dblCreditorSum.ToString("#,#.######", clsPublic.farsi_Languege_Culture);
            lblDiferenceSum.Text = Math.Abs(dblDebitSum - dblCreditorSum).ToString("#,#.######", clsPublic.farsi_Languege_Culture);
            lblDiferenceSum.ForeColor = dblDebitSum - dblCreditorSum >= 0 ? Color.Green : Color.Red;
        }

        /// <summary>
        /// Prepares the amount columns, adds the first entry row, defaults the date from
        /// clsPublic.DefaultInputDate, and in Save mode shows the next document number.
        /// </summary>
        private void frmAccounting_Load(object sender, EventArgs e)
        {
            //Adjust credit and debit sacle
            grdAccount.Columns["clmDebit"].FormatString = "{0:#,###0.####;zero}";
            // btnSave_Click and mnuSave_Click unbox these cells with a (decimal) cast, which works
            // only while the cells hold decimal values.
            grdAccount.Columns["clmDebit"].DataType = typeof(decimal);
            grdAccount.Columns["clmCreditor"].FormatString = "{0:#,###0.####;zero}";
            grdAccount.Columns["clmCreditor"].DataType = typeof(decimal);

            //If form was opened in edit mode ,we call permission form
            if (IsMode(ObvaVo.Windows.Enumaration.Document_Type.delete))
            {
                TblUser tblUserInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers.FirstOrDefault(uid => uid.UserID == clsPublic.shortUserID);
                frmValidatePassEditAndView FrmValidatePassEditAndViewInstance = new frmValidatePassEditAndView();
                FrmValidatePassEditAndViewInstance.lblTitr.Text = "لطفا رمز اصلاح را وارد نمایید.";
                FrmValidatePassEditAndViewInstance.StartPosition = FormStartPosition.CenterParent;
            }

            //Adding first row to grid for entering data
            grdAccount.Rows.AddNew();
            mskDocumentDate.Text = clsPublic.ConvertEnglishDateToPersianDate(clsPublic.DefaultInputDate);
            // The save reads English_Date, not the displayed Persian text, so both are set
            // together.
            mskDocumentDate.English_Date = clsPublic.DefaultInputDate;
            //Documen number adjust

            if (IsMode(ObvaVo.Windows.Enumaration.Document_Type.Save))
            {
                //If form was opened in add mode ,we need new number from AccountTable
                txtDocumentNumber.Text = clsAccountInstance.MaxDocumentNumber().ToString();
            }
            // txtDocumentNumber starts disabled in the designer, so this focus step runs only when
            // something has enabled it.
            if (txtDocumentNumber.Enabled)
            {
                ActiveControl = txtDocumentNumber;
                mskDocumentDate.Focus();
            }
        }

        /// <summary>
        /// Keeps a blank entry row at the bottom: if, after the user deletes a row, the last row
        /// still holds any amount, another row is appended.
        /// </summary>
        private void grdAccount_UserDeletedRow(object sender, Telerik.WinControls.UI.GridViewRowEventArgs e)
        {
            if (grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmCreditor"].Value != null || grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmDebit"].Value != null)
            {
                grdAccount.Rows.AddNew();
            }
        }

        /// <summary>Tag holds a mode's name; its aliases (save_mode, Save, show, View …) are one value of Document_Type.</summary>
        private bool IsMode(ObvaVo.Windows.Enumaration.Document_Type mode)
        {
            ObvaVo.Windows.Enumaration.Document_Type tag;
            // Parses Tag by enum member name, ignoring case. A Tag that names no member gives
            // false rather than throwing.
            return Enum.TryParse(Convert.ToString(Tag), true, out tag) && tag == mode;
        }

        /// <summary>
        /// Runs the guards, validates, writes the grid as a fresh document inside a single
        /// Core.Db.Save call, then closes or resets the form. The CustomForm and generated-document
        /// checks come before any validation. Then the first row must name a person, and the debit
        /// and creditor totals must be exactly equal as decimals. F2 calls this, and so does
        /// btnSaveMovaghat_Click, which reads bolSuccedOperation afterwards.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // A posted document may only be changed through CustomForm
            if (tblAccountForViewOrEdit != null && tblAccountForViewOrEdit.AccountID > 0
                && CustomFormPosting.BlockNativeChange(this, 2,
                    tblAccountForViewOrEdit.AccountID, "اصلاح"))
                return;

            if (BlockGeneratedDocument("اصلاح")) return;

            // Only row 0 is checked for a person. Later rows without one are skipped when the
            // details are written.
            if (grdAccount.Rows[0].Cells["clmCustomerOrProductID"].Value == null || grdAccount.Rows[0].Cells["clmCustomerOrProductID"].Value.ToString() == "0")
            {
                AppMessageBox.Show("اطلاعات جهت ذخیره کردن پیدا نشد.", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Compares exact decimal totals; for example, debit rows of 700 and 300 against one
            // credit row of 1,000 pass. Null cells are left out of both sums.
            if (grdAccount.Rows.Where(cl => cl.Cells["clmDebit"].Value != null).Sum(sm => (decimal)sm.Cells["clmDebit"].Value) !=
                grdAccount.Rows.Where(cl => cl.Cells["clmCreditor"].Value != null).Sum(sm => (decimal)sm.Cells["clmCreditor"].Value))
            {
                AppMessageBox.Show("جمع بدهکار و بستانکار برابر نمیباشد.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            /*When an existing document is saved, the old one is marked as replaced
             * and a fresh copy is posted under the same document number.
             */
            var docBefore = tblAccountForViewOrEdit;
            // docBefore keeps the header as it was on entry, because the lambda reassigns
            // tblAccountForViewOrEdit to the new header before any later step can fail.
            bolSuccedOperation = Core.Db.Save(() =>
            {
                long lngDocumentNumber = 0;
                if (IsMode(ObvaVo.Windows.Enumaration.Document_Type.Save))
                {
                    // For a new document the number is taken again at save time, not from
                    // txtDocumentNumber. An edited document keeps its existing number.
                    lngDocumentNumber = clsAccountInstance.MaxDocumentNumber();
                }
                else
                {
                    lngDocumentNumber = tblAccountForViewOrEdit.DocumentNumber;
                    // The old header is re-read by AccountID through the shared context so the
                    // Recycle change is tracked there. Its SubmitChanges runs before the new
                    // header is inserted.
                    TblAccount tblAccountInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts.FirstOrDefault(aid => aid.AccountID == tblAccountForViewOrEdit.AccountID);
                    tblAccountInstance.Recycle = 2;
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }
                //initializing main table of account
                TblAccount tblAccountMainInstance = new TblAccount()
                {
                    StoreID = clsPublic.StoreId,
                    AccountDate = mskDocumentDate.English_Date,
                    AccountDateTimeRegister = DateTime.Now,
                    AccountType = 12,
                    DocumentNumber = lngDocumentNumber,
                    MainDocumentID = clsMainDocument.NewDocumentID(Invoice_And_PayReceipt_Type.Account, 0),
                    Recycle = 1,
                    UserID = clsPublic.shortUserID,
                    CustomerID = 0,
                    Description = txtDescription.Text
                };

                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts.InsertOnSubmit(tblAccountMainInstance);
                tblAccountForViewOrEdit = tblAccountMainInstance;
                // The detail rows below use tblAccountMainInstance.AccountID, which is read after
                // this SubmitChanges. Pointing tblAccountForViewOrEdit at the new header lets
                // print and the failure path see it.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                //Setting rows to AccountDetail Table 
                foreach (Telerik.WinControls.UI.GridViewRowInfo gridRow in grdAccount.Rows)
                    if (gridRow.Cells["clmCustomerOrProductID"].Value != null)
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails.InsertOnSubmit(new TblAccountDetail
                        {
                            AccountID = tblAccountMainInstance.AccountID,
                            Creditor = gridRow.Cells["clmCreditor"].Value != null ? decimal.Parse(gridRow.Cells["clmCreditor"].Value.ToString().Replace(",", "").Replace("،", "")) : 0,
                            Debit = gridRow.Cells["clmDebit"].Value != null ? decimal.Parse(gridRow.Cells["clmDebit"].Value.ToString().Replace(",", "").Replace("،", "")) : 0,
                            DebitID = gridRow.Cells["clmDebit"].Value != null && gridRow.Cells["clmDebit"].Value.ToString() != "0" ? long.Parse(gridRow.Cells["clmCustomerOrProductID"].Value.ToString()) : 0,
                            CreditorID = gridRow.Cells["clmCreditor"].Value != null && gridRow.Cells["clmCreditor"].Value.ToString() != "0" ? long.Parse(gridRow.Cells["clmCustomerOrProductID"].Value.ToString()) : 0,
                            RowDescription = gridRow.Cells["clmRowDescription"].Value != null ? gridRow.Cells["clmRowDescription"].Value.ToString() : "",
                            PayReceiptID = gridRow.Cells["clmDebit"].Value != null ? 4 : 5
                        });

                // Each grid row that has a person becomes one detail. Whichever amount is present
                // puts the person into DebitID or CreditorID, and the other ID stays 0.
                // PayReceiptID is 4 when the debit cell is non-null and 5 otherwise. For example,
                // a row with person 57 and debit 800 gives Debit 800, DebitID 57, Creditor 0,
                // CreditorID 0 and PayReceiptID 4.
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            });

            if (!bolSuccedOperation)
            {
                // the save never committed - restore this form to what is still in the DB
                tblAccountForViewOrEdit = Core.Db.Refetch(docBefore);
                return;
            }

            // The success message appears only when clsOption turns it on.
            if (clsOption.ShowSuccedMessageAfterSaveOdeEdit == true)
                AppMessageBox.Show(".اطلاعات با موفقیت ذخیره شد", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
            if (sender == btnSave)
            {
                if (clsOption.ClosFormAfterSaveData == true)
                    base.Dispose();
                else
                    btnCancelJaltelin_Click(sender, null);
            }
            btnCancelJaltelin_Click(sender, null);
        }

        private void grdAccount_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Enter moves the cursor from the description column to debit, and from debit to creditor.
        /// Other columns are left alone.
        /// </summary>
        private void grdAccount_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return && grdAccount.CurrentColumn.Name == "clmRowDescription")
            {
                grdAccount.Columns["clmDebit"].IsCurrent = true;
            }
            else if (e.KeyCode == Keys.Return && grdAccount.CurrentColumn.Name == "clmDebit")
            {
                grdAccount.Columns["clmCreditor"].IsCurrent = true;
            }
        }

        /// <summary>
        /// Cancel closes the form. Save and delete end by calling it, and print does too unless the
        /// form was disposed.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// When bolSaveDaem is true this repeats btnSave_Click's decimal balance check; otherwise
        /// it does nothing. It writes nothing itself.
        /// </summary>
        private void mnuSave_Click(object sender, EventArgs e)
        {
            if (bolSaveDaem)
            {
                if (grdAccount.Rows.Where(cl => cl.Cells["clmDebit"].Value != null).Sum(sm => (decimal)sm.Cells["clmDebit"].Value) !=
                    grdAccount.Rows.Where(cl => cl.Cells["clmCreditor"].Value != null).Sum(sm => (decimal)sm.Cells["clmCreditor"].Value))
                {
                    AppMessageBox.Show("جمع بدهکار و بستانکار برابر نمیباشد.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
        }

        private void frmAccounting_ResizeEnd(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Stretches the description row to panel1's width on each resize.
        /// </summary>
        private void frmAccounting_Resize(object sender, EventArgs e)
        {
            panel3.Width = panel1.Width;
            txtDescription.Width = panel3.Width;
        }

        /// <summary>
        /// Opens a document from its document number
        /// </summary>
        /// <param name="lngDocumentNumber"></param>
        public void OpenDocument(long lngDocumentNumber)
        {
            // ActiveControl is set first because txtDocumentNumber_Validating calls
            // ActiveControl.Equals(sender) and so needs it non-null. With a null sender that check
            // is false and the load goes ahead. The null event args mean the not-found path has
            // nothing to cancel.
            ActiveControl = grdAccount;
            txtDocumentNumber.Text = lngDocumentNumber.ToString();
            txtDocumentNumber_Validating(null, null);
        }

        /// <summary>
        /// Runs save-and-print on the loaded document.
        /// </summary>
        public void PrintLoaded()
        {
            // Passes the form as sender, so a save triggered from here does not take
            // btnSave_Click's btnSave-only branch.
            btnSaveMovaghat_Click(this, null);
        }

        /// <summary>
        /// Outside show mode the document is saved first, and printing stops if that save fails.
        /// The report is built from the detail rows stored for tblAccountForViewOrEdit, so it
        /// prints what the database holds rather than the grid. After the report is shown, the form
        /// is disposed or reset according to clsOption.ClosFormAfterSaveData.
        /// </summary>
        private void btnSaveMovaghat_Click(object sender, EventArgs e)
        {
            if (!IsMode(Document_Type.show))
            {
                // Cleared first because btnSave_Click returns on its guards and validation
                // messages without setting it, and a true value from an earlier save would
                // otherwise let printing go ahead.
                bolSuccedOperation = false;
                btnSave_Click(sender, null);
                if (!bolSuccedOperation)
                    return;
            }
            //opening report we use current form for getting data...
            Stimulsoft.Report.StiReport Report = new Stimulsoft.Report.StiReport();

            // With no loaded or saved document there is nothing to print.
            if (tblAccountForViewOrEdit == null) return;

            //Sending acoount rows to report(converting to specific object)
            List<AccountingPrint> objlist = new List<AccountingPrint>();
            //Customer name
            List<TblCustomer> CustomerList = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.ToList();

            // Customers are read once and matched in memory for each detail. A detail with a
            // non-zero Creditor takes its code and name from CreditorID, otherwise from DebitID;
            // for example, Debit 800 with DebitID 57 prints customer 57's code and name.
            foreach (TblAccountDetail tblAccountDetailRow in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails.Where(aid => aid.AccountID == tblAccountForViewOrEdit.AccountID).ToList())
            {
                objlist.Add(new AccountingPrint
                {
                    Creditor = tblAccountDetailRow.Creditor,
                    Debit = tblAccountDetailRow.Debit,
                    RowDescription = tblAccountDetailRow.RowDescription,
                    CostomerCode = tblAccountDetailRow.Creditor != 0 ?
                    CustomerList.Where(cid => cid.CustomerID == tblAccountDetailRow.CreditorID).FirstOrDefault().CustomerCod : CustomerList.Where(cid => cid.CustomerID == tblAccountDetailRow.DebitID).FirstOrDefault().CustomerCod,
                    CustomerName = tblAccountDetailRow.Creditor != 0 ?
                    CustomerList.Where(cid => cid.CustomerID == tblAccountDetailRow.CreditorID).FirstOrDefault().CustomerName : CustomerList.Where(cid => cid.CustomerID == tblAccountDetailRow.DebitID).FirstOrDefault().CustomerName
                });
            }

            //Registering dataSource
            Report.RegBusinessObject("Accounting", "Accounting", objlist);


            //Loading report templera
            Report.ResetRenderedState();
            Report.Render(false);
            Report.Load(Application.StartupPath + @"\Reports\rpt_Accounting.mrt");

            //Getting user name
            TblUser tblUserInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblUsers.FirstOrDefault(uid => uid.UserID == tblAccountForViewOrEdit.UserID);
            //Getting variable
            Stimulsoft.Report.Dictionary.StiVariable sVariableFactorNumber = new Stimulsoft.Report.Dictionary.StiVariable("AccountingProperty", "DocumentNumber", typeof(string), tblAccountForViewOrEdit.DocumentNumber.ToString(), false);
            // Every report variable is a string: document number, AccountDate through
            // ToShortDateString, print time, the description text box rather than the stored
            // Description, and the name and number of the user who saved the document.
            Stimulsoft.Report.Dictionary.StiVariable sVariableDateOfInvice = new Stimulsoft.Report.Dictionary.StiVariable("AccountingProperty", "DateOfAccounting", typeof(string), tblAccountForViewOrEdit.AccountDate.ToShortDateString(), false);
            Stimulsoft.Report.Dictionary.StiVariable sVariableDateOfPrint = new Stimulsoft.Report.Dictionary.StiVariable("AccountingProperty", "DateOfPrint", typeof(string), DateTime.Now.ToString(), false);
            Stimulsoft.Report.Dictionary.StiVariable sVariableDocumentDescription = new Stimulsoft.Report.Dictionary.StiVariable("AccountingProperty", "DocumentDescription", typeof(string), txtDescription.Text, false);
            Stimulsoft.Report.Dictionary.StiVariable sVariableUserName = new Stimulsoft.Report.Dictionary.StiVariable("User", "UserName", typeof(string), tblUserInstance.UserName, false);
            Stimulsoft.Report.Dictionary.StiVariable sVariableUserCode = new Stimulsoft.Report.Dictionary.StiVariable("User", "UserCode", typeof(string), tblUserInstance.UserNumber.ToString(), false);

            Report.Dictionary.Variables.Add(sVariableFactorNumber);
            Report.Dictionary.Variables.Add(sVariableDateOfInvice);
            Report.Dictionary.Variables.Add(sVariableUserName);
            Report.Dictionary.Variables.Add(sVariableUserCode);
            Report.Dictionary.Variables.Add(sVariableDateOfPrint);
            Report.Dictionary.Variables.Add(sVariableDocumentDescription);

            //Sending report for view
            Report.Show(true);

            if (clsOption.ClosFormAfterSaveData == true)
                base.Dispose();
            else
            {
                //Get ready for next document
                btnCancelJaltelin_Click(sender, null);
            }
        }

    

        #region Life Cycle

        /// <summary>
        /// Loads the document whose number is in txtDocumentNumber. It clears the grid, resets
        /// shared state and reapplies the amount-column setup. Then it fetches the header, fills
        /// date and description, and adds one grid row per detail, numbered from 1. An empty or 0
        /// number stops after the clearing. A number with no document shows a message, cancels the
        /// event when args exist, and blanks the box. OpenDocument calls it directly with null
        /// arguments.
        /// </summary>
        public void txtDocumentNumber_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Returns when the sender is the active control. OpenDocument passes a null sender,
            // which never matches.
            if (this.ActiveControl.Equals(sender)) return;
            grdAccount.Rows.Clear();
            Core.Db.ResetShared();
            // Repeated from Load because the grid was just cleared, and the decimal casts in
            // btnSave_Click depend on this setup.
            grdAccount.Columns["clmDebit"].FormatString = "{0:#,###0.####;zero}";
            grdAccount.Columns["clmDebit"].DataType = typeof(decimal);
            grdAccount.Columns["clmCreditor"].FormatString = "{0:#,###0.####;zero}";
            grdAccount.Columns["clmCreditor"].DataType = typeof(decimal);

            //Number cant be empty
            if (string.IsNullOrEmpty(txtDocumentNumber.Text) || txtDocumentNumber.Text == "0") return;

            //Receiving tblAccount property with gien document number
            tblAccountForViewOrEdit = clsAccountInstance.ReturnTblAccountWithDocumentNumber(long.Parse(txtDocumentNumber.Text));

            //If function not found tblAccount with entered document number, we stop validate procedure
            if (tblAccountForViewOrEdit == null)
            {
                AppMessageBox.Show("سند وارد شده پیدا نشد.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                if (e != null)
                    e.Cancel = true;
                txtDocumentNumber.Text = "";
                return;
            }

            txtDescription.Text = tblAccountForViewOrEdit.Description;
            mskDocumentDate.Text = tblAccountForViewOrEdit.AccountDate.ToShortDateString();
            mskDocumentDate.English_Date = tblAccountForViewOrEdit.AccountDate;

            int I = 1;
            foreach (TblAccountDetail tblAccountDetailRow in tblAccountForViewOrEdit.TblAccountDetails)
            {
                grdAccount.Rows.AddNew();
                // A detail with a non-zero Creditor is shown through its creditor person
                // (TblCustomer, CreditorID); otherwise it is shown through the debit person
                // (TblCustomer1, DebitID). The code column joins AccMainCod and CustomerCod, as
                // CellEndEdit does.
                if (tblAccountDetailRow.Creditor != 0)
                {
                    grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmCustomerOrProductCod"].Value = long.Parse(tblAccountDetailRow.TblCustomer.AccMainCod.ToString() + tblAccountDetailRow.TblCustomer.CustomerCod.ToString());
                    grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmCustomerOrProductID"].Value = tblAccountDetailRow.CreditorID;
                    grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmCustomerOrProductName"].Value = tblAccountDetailRow.TblCustomer.CustomerName;
                }
                else
                {
                    grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmCustomerOrProductCod"].Value = long.Parse(tblAccountDetailRow.TblCustomer1.AccMainCod.ToString() + tblAccountDetailRow.TblCustomer1.CustomerCod.ToString());
                    grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmCustomerOrProductID"].Value = tblAccountDetailRow.DebitID;
                    grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmCustomerOrProductName"].Value = tblAccountDetailRow.TblCustomer1.CustomerName;
                }

                grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmRowDescription"].Value = tblAccountDetailRow.RowDescription;
                // Both amounts are copied, so the unused side holds 0 rather than null.
                // CellBeginEdit blocks only amounts above zero, so that 0 does not lock the other
                // side.
                grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmDebit"].Value = tblAccountDetailRow.Debit;
                grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmCreditor"].Value = tblAccountDetailRow.Creditor;
                grdAccount.Rows[grdAccount.Rows.Count() - 1].Cells["clmRowNumber"].Value = I;
                I++;
            }
            // Outside show mode a blank row is left at the bottom for more entries.
            if (!IsMode(Document_Type.show))
                grdAccount.Rows.AddNew();
            CalculateSum();
        }

        /// <summary>
        /// True when this document is generated/coupled by another part of the
        /// system (factor-case, receive-and-pay or cheque docs). Those must be
        /// changed through their own source so the rows are not silently adrift.
        /// </summary>
        private bool BlockGeneratedDocument(string strVerb)
        {
            // New or unloaded documents are never blocked.
            if (tblAccountForViewOrEdit == null || tblAccountForViewOrEdit.AccountID <= 0) return false;

            string strOwner = null;
            // Checks run in order and the first match wins: Automatic 1 with a positive DraftID,
            // then AccountType 8, 9 or 13, then any type other than 12. A type-12 document without
            // that draft link passes. For example, AccountType 9 with Automatic 1 but a null
            // DraftID gets the receive-and-pay message. strVerb is placed into the message text.
            if (tblAccountForViewOrEdit.Automatic == 1
                && tblAccountForViewOrEdit.DraftID != null && tblAccountForViewOrEdit.DraftID > 0)
                strOwner = "سند خودکار فاکتور شماره " + tblAccountForViewOrEdit.BillNumber.ToString() + " است؛ خود فاکتور را " + strVerb + " کنید تا سندش هم " + strVerb + " شود.";
            else if (tblAccountForViewOrEdit.AccountType == 8
                  || tblAccountForViewOrEdit.AccountType == 9
                  || tblAccountForViewOrEdit.AccountType == 13)
                strOwner = "سند دریافت / پرداخت است؛ آن را از فرم دریافت و پرداخت " + strVerb + " کنید.";
            else if (tblAccountForViewOrEdit.AccountType != 12)
                strOwner = "سند عملیات چک (واگذاری، وصول، پاس یا برگشت) است؛ آن را از عملیات همان چک " + strVerb + " کنید.";

            if (strOwner == null) return false;

            AppMessageBox.Show(
                "این سند در فرم سند حسابداری قابل " + strVerb + " نیست: " + strOwner,
                "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Returns true after telling the user, so callers can simply return.
            return true;
        }

        /// <summary>
        /// Allowed only in delete mode. It runs the same CustomForm and generated-document guards
        /// as save and asks for confirmation with No as the default. It then sets the header's
        /// Recycle to 3 inside Core.Db.Save instead of removing any rows, and closes the form only
        /// when that save succeeds.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (!IsMode(Document_Type.delete)) return;

            // A posted document may only be deleted through CustomForm
            if (tblAccountForViewOrEdit != null
                && CustomFormPosting.BlockNativeChange(this, 2,
                    tblAccountForViewOrEdit.AccountID, "حذف"))
                return;

            // generated / coupled docs must go through their own form - deleting here
            // would orphan the source (e.g. a factor left pointing at a dead account)
            if (BlockGeneratedDocument("حذف")) return;

            if (AppMessageBox.Show("آیا سند را حذف میکنید ؟", "اخطار حذف سند حسابداری", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
                return;

            if (!Core.Db.Save(() =>
            {
                // Re-read by AccountID through the shared context so the flag change is tracked
                // and submitted there.
                TblAccount tblAccountInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts.FirstOrDefault(acid => acid.AccountID == tblAccountForViewOrEdit.AccountID);
                tblAccountInstance.Recycle = 3;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }))
                return;

            btnCancelJaltelin_Click(sender, null);
        }

        #endregion

        /// <summary>
        /// Keeps the cursor off the row-number column by sending it to the account code cell. It
        /// then lets AutoAmountCellEntered open an auto-filled amount cell.
        /// </summary>
        private void grdAccount_CurrentCellChanged(object sender, Telerik.WinControls.UI.CurrentCellChangedEventArgs e)
        {
            if (e.CurrentCell != null)
            {
                if (e.CurrentCell.ColumnInfo.Name == "clmRowNumber" || e.NewCell.ColumnInfo.Name == "clmRowNumber")
                {
                    grdAccount.CurrentColumn = grdAccount.Columns["clmCustomerOrProductCod"];
                    grdAccount.Columns["clmCustomerOrProductCod"].IsCurrent = true;
                    grdAccount.CurrentRow.Cells["clmCustomerOrProductCod"].IsSelected = true;
                }
            }
            AutoAmountCellEntered(e.NewCell);
        }

        /// <summary>
        /// Renumbers every row from 1 to n on each current-row change, so the numbers catch up
        /// after rows are added or removed.
        /// </summary>
        private void grdAccount_CurrentRowChanged(object sender, Telerik.WinControls.UI.CurrentRowChangedEventArgs e)
        {
            for (int I = 0; I < grdAccount.Rows.Count(); I++)
            {
                grdAccount.Rows[I].Cells["clmRowNumber"].Value = I + 1;
            }
        }

        /// <summary>
        /// Entering the grid puts the cursor on the current row's account code cell.
        /// </summary>
        private void grdAccount_Enter(object sender, EventArgs e)
        {
            grdAccount.CurrentColumn = grdAccount.Columns["clmCustomerOrProductCod"];
            grdAccount.Columns["clmCustomerOrProductCod"].IsCurrent = true;
            grdAccount.CurrentRow.Cells["clmCustomerOrProductCod"].IsSelected = true;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void btnCustomer_Click(object sender, EventArgs e)
        {
            frmCustomer frmCustomerInstance = new frmCustomer();
            frmCustomerInstance.StartPosition = FormStartPosition.CenterScreen;
            frmCustomerInstance.ShowDialog(this);
            // A new search dialog instance replaces the old one once the customer form closes.
            frmSearchCustomerInstance = new frmSearchCustomer(true);
        }

        private void btnAccountingCod_Click(object sender, EventArgs e)
        {
            frmAccountNames FrmAccountNamesInstance = new frmAccountNames();
            FrmAccountNamesInstance.StartPosition = FormStartPosition.CenterScreen;
            FrmAccountNamesInstance.ShowDialog(this);
        }

        #region View mode / action-key standardization

        /// <summary>Parses a balance-column cell as an amount (0 when empty/invalid).</summary>
        private static decimal CellAmount(Telerik.WinControls.UI.GridViewRowInfo row, string column)
        {
            object v = row.Cells[column].Value;
            decimal result;
            // Strips commas and Arabic commas before parsing; for example, "1,250" gives 1250. A
            // null cell or text that still fails to parse gives 0.
            return (v != null && decimal.TryParse(v.ToString().Replace(",", "").Replace("،", ""), out result)) ? result : 0;
        }

        /// <summary>
        /// Puts the document in view-only mode: no editing, no save/delete
        /// (apart from the print button, which is the whole point of opening it).
        /// </summary>
        public void ApplyViewOnly()
        {
            // bolViewOnly feeds ReadOnlyDocument, which stops AutoFillBalance and
            // AutoAmountCellEntered, and it turns on key blocking in ProcessCmdKey.
            bolViewOnly = true;
            clsViewOnly.Lock(this, btnSaveMovaghat, btnExit);
            btnSaveMovaghat.Enabled = btnSaveMovaghat.Visible = true;
        }

        /// <summary>
        /// Space fills the selected balance cell with the amount that balances
        /// the document (total debits vs total credits).
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // In view-only mode clsViewOnly.BlockKey decides whether the key is swallowed. It is
            // passed F4, the print key handled in frmAccounting_KeyDown.
            if (bolViewOnly && clsViewOnly.BlockKey(keyData, Keys.F4)) return true;

            // Space on a balance cell opens its editor first, then fills it
            if (keyData == Keys.Space && !grdAccount.IsInEditMode && grdAccount.CurrentColumn != null && grdAccount.CurrentRow is Telerik.WinControls.UI.GridViewDataRowInfo)
            {
                if (grdAccount.CurrentColumn.Name == "clmDebit" || grdAccount.CurrentColumn.Name == "clmCreditor")
                {
                    if (!grdAccount.CurrentColumn.ReadOnly)
                        grdAccount.BeginEdit();
                }
            }
            if (keyData == Keys.Space && grdAccount.IsInEditMode && grdAccount.ActiveEditor != null
                && grdAccount.CurrentColumn != null && grdAccount.CurrentRow != null)
            {
                if (grdAccount.CurrentColumn.Name == "clmDebit" || grdAccount.CurrentColumn.Name == "clmCreditor")
                {
                    decimal others = 0;       // the other rows' debit total
                    decimal othersOpposite = 0; // the other rows' credit total
                    foreach (Telerik.WinControls.UI.GridViewRowInfo r in grdAccount.Rows)
                    {
                        // The current row is left out so its own amount does not count toward the
                        // figure it should balance.
                        if (r == grdAccount.CurrentRow) continue;
                        others += CellAmount(r, "clmDebit");
                        othersOpposite += CellAmount(r, "clmCreditor");
                    }
                    // filling clmDebit balances against the credit side and vice versa
                    decimal fill = grdAccount.CurrentColumn.Name == "clmDebit" ? othersOpposite - others : others - othersOpposite;
                    // Only a positive gap is filled. For example, with other rows holding debits
                    // of 1,000 and credits of 400, Space on a debit cell gives 400 − 1,000 = −600
                    // and fills nothing, while on a creditor cell it gives 600.
                    if (fill > 0)
                    {
                        // The editor value is set as a decimal first, and as text if that throws.
                        try { grdAccount.ActiveEditor.Value = fill; }
                        catch { grdAccount.ActiveEditor.Value = fill.ToString(); }
                    }
                    // Space is consumed on amount cells even when nothing was filled, so it never
                    // reaches the editor as a character.
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void frmAccounting_KeyDown(object sender, KeyEventArgs e)
        {
            // F2 saves, and F4 without Alt saves and prints; Alt+F4 is left to close the window.
            // The form-level sender keeps btnSave_Click out of its btnSave-only branch.
            if (e.KeyCode == Keys.F2) btnSave_Click(sender, null);
            if (e.KeyCode == Keys.F4 && !e.Alt) btnSaveMovaghat_Click(sender, null);
        }

        #endregion

        #region Header / visual conventions

        /// <summary>
        /// Builds the themed document header once the form has loaded; the
        /// legacy header panel is hidden behind it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad raises Load, so frmAccounting_Load has already filled the number and
            // date before the header takes those controls.
            base.OnLoad(e);
            if (this.DesignMode || this.IsDisposed || this.Disposing) return;
            // An exception while building is swallowed and loading continues.
            // panelHeaderFooterBody1 is hidden only if the build gets that far.
            try { BuildDocHeader(); }
            catch (Exception) { }
        }

        /// <summary>
        /// Creates a DocHeader and moves the number and date fields and two tool buttons into it.
        /// It attaches the action buttons, hides the designer header panel and sets the tab order.
        /// The control that had focus on entry gets it back at the end.
        /// </summary>
        private void BuildDocHeader()
        {
            Control focused = this.ActiveControl;

            // mode badge: taken from the title text, "new" while the title is the default one
            Func<string> mode = () =>
            {
                // The badge text is lblTitr's text with tatweel characters removed and line breaks
                // turned into spaces. Empty text or the default title gives the new-entry badge.
                string t = lblTitr.Text.Replace("ـ", "").Replace("\r", " ").Replace("\n", " ").Trim();
                if (t.Length == 0 || t == DefaultTitle) return "ثبت جدید";
                return t;
            };

            DocHeader header = new DocHeader(DefaultTitle, mode(), "\uE8A5", Color.FromArgb(37, 99, 235));
            // The TextChanged subscription keeps the subtitle in step with any later title change.
            lblTitr.TextChanged += (s, ev) => header.Subtitle = mode();
            header.AddDocField("شماره سند", txtDocumentNumber);
            header.AddDocField("تاریخ سند", mskDocumentDate);
            header.AddTool(btnAccountingCod, "\uE8EF");
            header.AddTool(btnCustomer, "\uE716");

            clsDocActions.Attach(this, panelHeaderFooterBody2, btnExit, btnSave, btnSaveMovaghat, btnDelete, btnCancelJaltelin).AddTo(header);

            grdAccount.TableElement.TableHeaderHeight = 38;

            // the legacy header is replaced by the themed one
            panelHeaderFooterBody1.Visible = false;

            Controls.Add(header);
            Controls.SetChildIndex(header, Controls.Count - 1);
            header.MakeFirstInTabOrder();

            // tab order after the header: grid, description, action bar
            grdAccount.TabIndex = 1;
            panel1.TabIndex = 2;
            panelHeaderFooterBody2.TabIndex = 3;

            // restore keyboard focus where it was before the header was built
            if (focused != null && focused.CanFocus) { ActiveControl = focused; focused.Focus(); }
        }

        #endregion



        #region Auto balance

        /// <summary>
        /// When a person is entered in a row, fills the debit or credit column
        /// with the person's current account balance - the saved balance plus
        /// this form's other rows - as a suggestion the user can then change.
        /// </summary>
        private sealed class AutoAmount
        {
            /// <summary>
            /// Name of the amount column holding an unconfirmed suggestion. An instance stays in
            /// the row's Tag until AutoAmountEdited confirms it or AutoFillBalance replaces it.
            /// </summary>
            public string Column;
        }

        /// <summary>
        /// Called once from the constructor. When an editor opens on a row's auto-filled column,
        /// its text is selected, so typing overwrites the suggestion.
        /// </summary>
        private void AttachAutoBalance()
        {
            grdAccount.CellEditorInitialized += (s, e) =>
            {
                // stepping on an auto cell opens the editor on its balance and
                // selects it, so typing replaces it (Excel-style)
                if (e.Row != null && e.Column != null && AutoColumn(e.Row) == e.Column.Name)
                    SelectEditorText();
            };
        }

        /// <summary>
        /// Returns the suggested column name from the row's Tag. It returns null for a null row or
        /// a Tag that is not an AutoAmount. CellBeginEdit, the editor hook, AutoFillBalance,
        /// AutoAmountEdited and AutoAmountCellEntered all rely on it.
        /// </summary>
        private static string AutoColumn(Telerik.WinControls.UI.GridViewRowInfo row)
        {
            AutoAmount a = row == null ? null : row.Tag as AutoAmount;
            return a == null ? null : a.Column;
        }

        /// <summary>
        /// True in view-only mode or when Tag names show. Suggestions are neither made nor opened
        /// then.
        /// </summary>
        private bool ReadOnlyDocument
        {
            get { return bolViewOnly || IsMode(Document_Type.show); }
        }

        /// <summary>
        /// Fills a balance column with the person's current balance - saved
        /// balance plus this form's other rows - as a suggestion the user can
        /// then change.
        /// </summary>
        private void AutoFillBalance(Telerik.WinControls.UI.GridViewRowInfo row)
        {
            if (row == null || ReadOnlyDocument) return;

            // previous suggestion: clear it and rebalance against the other rows
            string previous = AutoColumn(row);
            // A row that already holds a typed (non-suggested) amount is left alone. An earlier
            // suggestion is wiped so that a changed person gets a fresh one.
            if (previous == null && (CellAmount(row, "clmDebit") != 0 || CellAmount(row, "clmCreditor") != 0)) return;
            if (previous != null) { row.Cells[previous].Value = null; row.Tag = null; }

            long personId;
            object cellValue = row.Cells["clmCustomerOrProductID"].Value;
            // Without a valid positive person ID, only the totals are refreshed.
            if (cellValue == null || !long.TryParse(cellValue.ToString(), out personId) || personId <= 0) { CalculateSum(); return; }

            decimal? balance = PersonBalance(personId, row);
            if (balance.HasValue && balance.Value != decimal.Zero)
            {
                // Rounds to 2 decimals when clsNumberDisplay.UseDecimals is on, otherwise to whole
                // units, with halves rounded away from zero. For example, a balance of −1,234.5
                // with decimals off becomes 1,235 placed in debit.
                int decimals = clsNumberDisplay.UseDecimals ? 2 : 0;
                decimal amount = Math.Round(Math.Abs(balance.Value), decimals, MidpointRounding.AwayFromZero);
                // A balance smaller than the rounding step rounds to 0, and nothing is filled; for
                // example, 0.3 with decimals off.
                if (amount > 0)
                {
                    // balance above zero goes to the creditor column
                    string column = balance > 0 ? "clmCreditor" : "clmDebit";
                    row.Cells[column].Value = amount;
                    row.Tag = new AutoAmount { Column = column };
                }
            }
            CalculateSum();
        }

        /// <summary>
        /// The person's balance from the database (without this document's saved
        /// rows while it is being edited) plus the person's other rows in the grid;
        /// null when the balance cannot be read.
        /// </summary>
        private decimal? PersonBalance(long id, Telerik.WinControls.UI.GridViewRowInfo exceptRow)
        {
            decimal balance;
            try
            {
                // Reads the person's total through CustomerTotalAmountOf. A missing result or null
                // total returns null, and AutoFillBalance then suggests nothing.
                CustomerTotalAmountResult fn = Core.Db.Read(db => db.CustomerTotalAmountOf(id));
                if (fn == null || !fn.CustomerTotalAmount.HasValue) return null;
                balance = fn.CustomerTotalAmount.Value;

                // the edited document's saved rows are already in the total; take
                // them out so the grid rows are counted once
                if (tblAccountForViewOrEdit != null && tblAccountForViewOrEdit.AccountID > 0
                    && IsMode(Document_Type.delete))
                {
                    long accountId = tblAccountForViewOrEdit.AccountID;
                    byte exist = 1;
                    // The decimal? Sum is null over no rows, and ?? 0 turns that into 0.
                    balance -= Core.Db.Read(db =>
                        (db.TblAccountDetails.Where(d => d.AccountID == accountId && d.TblAccount.Recycle == exist && d.DebitID == id).Sum(d => (decimal?)d.Debit) ?? 0)
                        - (db.TblAccountDetails.Where(d => d.AccountID == accountId && d.TblAccount.Recycle == exist && d.CreditorID == id).Sum(d => (decimal?)d.Creditor) ?? 0));
                }
            }
            catch (Exception ex)
            {
                // Any read failure is logged and returns null, so no suggestion is made.
                clsErrorLog.Write(ex, "مانده شخص در سند حسابداری");
                return null;
            }

            // Grid rows for the same person, other than exceptRow, then add debit minus creditor.
            // For example, 4,200 plus a grid row debiting 800 gives 5,000, which AutoFillBalance
            // places in creditor because it is positive.
            foreach (Telerik.WinControls.UI.GridViewRowInfo gridRow in grdAccount.Rows)
            {
                if (gridRow == exceptRow) continue;
                object v = gridRow.Cells["clmCustomerOrProductID"].Value;
                long rowId;
                if (v != null && long.TryParse(v.ToString(), out rowId) && rowId == id)
                    balance += CellAmount(gridRow, "clmDebit") - CellAmount(gridRow, "clmCreditor");
            }
            return balance;
        }

        /// <summary>
        /// Called after a cell edit: editing a balance column confirms the
        /// suggestion; a real amount typed into the other column removes it.
        /// </summary>
        private void AutoAmountEdited(Telerik.WinControls.UI.GridViewRowInfo row, string column)
        {
            string auto = AutoColumn(row);
            // Rows without a suggestion, and edits outside the amount columns, change nothing.
            if (auto == null) return;
            if (column != "clmDebit" && column != "clmCreditor") return;

            // Editing the other column keeps the suggestion while that column is 0 or empty; a
            // positive amount there clears the suggested cell. Editing the suggested column
            // confirms it. For example, with 1,235 suggested in debit, typing 500 into creditor
            // empties debit and leaves only credit 500.
            if (column != auto)
            {
                if (CellAmount(row, column) <= 0) return;   // typing into the OTHER column: keep the suggestion
                row.Cells[auto].Value = null;
            }
            row.Tag = null;   // confirmed (left untouched, or replaced by a real amount)
        }

        /// <summary>
        /// Arrival on an auto-filled amount cell: Excel-style type-to-replace -
        /// open the editor on the suggestion with its digits selected, so typing
        /// replaces it and leaving without typing keeps it.
        /// </summary>
        private void AutoAmountCellEntered(Telerik.WinControls.UI.GridViewCellInfo cell)
        {
            if (cell == null || cell.ColumnInfo == null || ReadOnlyDocument) return;
            if (AutoColumn(cell.RowInfo) != cell.ColumnInfo.Name) return;

            // Deferred with BeginInvoke so it runs after the grid finishes its own cell change. By
            // then it makes sure the form is alive, no editor is open, and the cursor is still on
            // the same cell before opening an editor.
            BeginInvoke(new Action(() =>
            {
                if (IsDisposed || grdAccount.CurrentCell == null || grdAccount.IsInEditMode) return;
                if (grdAccount.CurrentRow != cell.RowInfo || grdAccount.CurrentColumn != cell.ColumnInfo) return;
                if (grdAccount.BeginEdit()) SelectEditorText();
            }));
        }

        /// <summary>
        /// Selects all text in the masked editor that the amount columns use. Any other editor type
        /// is ignored.
        /// </summary>
        private void SelectEditorText()
        {
            Telerik.WinControls.UI.RadMaskedEditBoxEditor editor = grdAccount.ActiveEditor as Telerik.WinControls.UI.RadMaskedEditBoxEditor;
            if (editor == null) return;
            editor.MaskTextBox.TextBoxItem.SelectAll();

            // re-select once the editor's activation has settled
            string text = editor.MaskTextBox.Text;
            BeginInvoke(new Action(() =>
            {
                // Skipped when the user has already typed, which changes the text, or when a
                // different editor is now active.
                if (!IsDisposed && grdAccount.ActiveEditor == editor && editor.MaskTextBox.Text == text)
                    editor.MaskTextBox.TextBoxItem.SelectAll();
            }));
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody1;
        public ObvaVo.Windows.Forms.Label lblTitr;
        private ObvaVo.Windows.Forms.PanelHeaderFooterBody panelHeaderFooterBody2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        public ObvaVo.Windows.Forms.Button btnCancelJaltelin;
        public ObvaVo.Windows.Forms.Button btnSave;
        /// <summary>
        /// Handlers address cells by column Name: clmRowNumber, clmCustomerOrProductCod,
        /// clmCustomerOrProductName, clmRowDescription, clmDebit, clmCreditor, and the hidden
        /// clmCustomerOrProductID that holds the person ID.
        /// </summary>
        private Telerik.WinControls.UI.RadGridView grdAccount;
        internal ObvaVo.Windows.Forms.TextBox txtDocumentNumber;
        private ObvaVo.Windows.Forms.Label label2;
        private ObvaVo.Windows.Forms.Label label1;
        public ObvaVo.Windows.Forms.Button btnSaveMovaghat;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel panel2;
        private ObvaVo.Windows.Forms.Label lblDiferenceSum;
        private ObvaVo.Windows.Forms.Label label10;
        private ObvaVo.Windows.Forms.Label lblCreditorSum;
        private ObvaVo.Windows.Forms.Label label12;
        private ObvaVo.Windows.Forms.Label lblDebitSum;
        private ObvaVo.Windows.Forms.Label label14;
        public ObvaVo.Windows.Forms.Button btnExit;
        public ObvaVo.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuSave;
        private System.Windows.Forms.ToolStripMenuItem mnuSavePrint;
        private System.Windows.Forms.Panel panel1;
        private ObvaVo.Windows.Forms.TextBox txtDescription;
        private ObvaVo.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem mnuConvertMovaghatToDaem;
        private System.Windows.Forms.ToolStripMenuItem mnuConvertMovaghatToDaemAndPrint;
        public ObvaVo.Windows.Forms.MaskedTextBox mskDocumentDate;
        private System.Windows.Forms.Button btnCustomer;
        private System.Windows.Forms.Button btnAccountingCod;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the header panel (number, date, tool buttons), the footer button table, the
        /// grid, the description row and the totals row. Settings the code depends on: Tag starts
        /// as save_mode, txtDocumentNumber starts disabled with text 0, btnDelete starts disabled,
        /// and AllowAddNewRow is off. clmDebit and clmCreditor are masked-edit columns; the
        /// similarly titled clmDebit1 and clmCreditor1 are hidden decimal columns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAccounting));
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn1 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn2 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn3 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn4 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn5 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn1 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn2 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn3 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewMaskBoxColumn gridViewMaskBoxColumn1 = new Telerik.WinControls.UI.GridViewMaskBoxColumn();
            Telerik.WinControls.UI.GridViewDecimalColumn gridViewDecimalColumn4 = new Telerik.WinControls.UI.GridViewDecimalColumn();
            Telerik.WinControls.UI.GridViewMaskBoxColumn gridViewMaskBoxColumn2 = new Telerik.WinControls.UI.GridViewMaskBoxColumn();
            Telerik.WinControls.UI.GridViewTextBoxColumn gridViewTextBoxColumn6 = new Telerik.WinControls.UI.GridViewTextBoxColumn();
            this.panelHeaderFooterBody1 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.btnAccountingCod = new System.Windows.Forms.Button();
            this.btnCustomer = new System.Windows.Forms.Button();
            this.label1 = new ObvaVo.Windows.Forms.Label();
            this.mskDocumentDate = new ObvaVo.Windows.Forms.MaskedTextBox();
            this.txtDocumentNumber = new ObvaVo.Windows.Forms.TextBox();
            this.label2 = new ObvaVo.Windows.Forms.Label();
            this.lblTitr = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody2 = new ObvaVo.Windows.Forms.PanelHeaderFooterBody(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnSaveMovaghat = new ObvaVo.Windows.Forms.Button(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuSave = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSavePrint = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuConvertMovaghatToDaem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuConvertMovaghatToDaemAndPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSave = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnExit = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnDelete = new ObvaVo.Windows.Forms.Button(this.components);
            this.btnCancelJaltelin = new ObvaVo.Windows.Forms.Button(this.components);
            this.grdAccount = new Telerik.WinControls.UI.RadGridView();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblDiferenceSum = new ObvaVo.Windows.Forms.Label();
            this.label10 = new ObvaVo.Windows.Forms.Label();
            this.lblCreditorSum = new ObvaVo.Windows.Forms.Label();
            this.label12 = new ObvaVo.Windows.Forms.Label();
            this.lblDebitSum = new ObvaVo.Windows.Forms.Label();
            this.label14 = new ObvaVo.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.txtDescription = new ObvaVo.Windows.Forms.TextBox();
            this.label3 = new ObvaVo.Windows.Forms.Label();
            this.panelHeaderFooterBody1.SuspendLayout();
            this.panelHeaderFooterBody2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdAccount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAccount.MasterTemplate)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeaderFooterBody1
            // 
            this.panelHeaderFooterBody1.Controls.Add(this.btnAccountingCod);
            this.panelHeaderFooterBody1.Controls.Add(this.btnCustomer);
            this.panelHeaderFooterBody1.Controls.Add(this.label1);
            this.panelHeaderFooterBody1.Controls.Add(this.mskDocumentDate);
            this.panelHeaderFooterBody1.Controls.Add(this.txtDocumentNumber);
            this.panelHeaderFooterBody1.Controls.Add(this.label2);
            this.panelHeaderFooterBody1.Controls.Add(this.lblTitr);
            this.panelHeaderFooterBody1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeaderFooterBody1.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody1.Location = new System.Drawing.Point(0, 0);
            this.panelHeaderFooterBody1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody1.Name = "panelHeaderFooterBody1";
            this.panelHeaderFooterBody1.Size = new System.Drawing.Size(906, 62);
            this.panelHeaderFooterBody1.TabIndex = 0;
            this.panelHeaderFooterBody1.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Header;
            // 
            // btnAccountingCod
            // 
            this.btnAccountingCod.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAccountingCod.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAccountingCod.FlatAppearance.BorderSize = 0;
            this.btnAccountingCod.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAccountingCod.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnAccountingCod.Image = global::BellaVan.Properties.Resources.businessman2;
            this.btnAccountingCod.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAccountingCod.Location = new System.Drawing.Point(242, 0);
            this.btnAccountingCod.Name = "btnAccountingCod";
            this.btnAccountingCod.Size = new System.Drawing.Size(126, 62);
            this.btnAccountingCod.TabIndex = 58;
            this.btnAccountingCod.TabStop = false;
            this.btnAccountingCod.Text = "کدینگ حسابداری";
            this.btnAccountingCod.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAccountingCod.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnAccountingCod.UseVisualStyleBackColor = true;
            this.btnAccountingCod.Click += new System.EventHandler(this.btnAccountingCod_Click);
            // 
            // btnCustomer
            // 
            this.btnCustomer.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCustomer.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCustomer.FlatAppearance.BorderSize = 0;
            this.btnCustomer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCustomer.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.btnCustomer.Image = global::BellaVan.Properties.Resources.businessman2;
            this.btnCustomer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCustomer.Location = new System.Drawing.Point(368, 0);
            this.btnCustomer.Name = "btnCustomer";
            this.btnCustomer.Size = new System.Drawing.Size(147, 62);
            this.btnCustomer.TabIndex = 57;
            this.btnCustomer.TabStop = false;
            this.btnCustomer.Text = "مدیریت حساب ها و اشخاص";
            this.btnCustomer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCustomer.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCustomer.UseVisualStyleBackColor = true;
            this.btnCustomer.Click += new System.EventHandler(this.btnCustomer_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label1.Location = new System.Drawing.Point(126, 35);
            this.label1.Name = "label1";
            this.label1.Opacity = 0;
            this.label1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label1.Size = new System.Drawing.Size(72, 16);
            this.label1.TabIndex = 55;
            this.label1.Text = "تاریخ سند :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mskDocumentDate
            // 
            this.mskDocumentDate.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskDocumentDate.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskDocumentDate.English_Date = new System.DateTime(0);
            this.mskDocumentDate.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.mskDocumentDate.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.mskDocumentDate.Location = new System.Drawing.Point(3, 31);
            this.mskDocumentDate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.mskDocumentDate.Masked = ObvaVo.Windows.Forms.Mask.Date;
            this.mskDocumentDate.Name = "mskDocumentDate";
            this.mskDocumentDate.Persian_Date = null;
            this.mskDocumentDate.Size = new System.Drawing.Size(117, 27);
            this.mskDocumentDate.TabIndex = 1;
            this.mskDocumentDate.Text = "13";
            this.mskDocumentDate.YearForMask = 0;
            // 
            // txtDocumentNumber
            // 
            this.txtDocumentNumber.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtDocumentNumber.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtDocumentNumber.DisableCopyAndPaste = true;
            this.txtDocumentNumber.DisablePasteString = false;
            this.txtDocumentNumber.Enabled = false;
            this.txtDocumentNumber.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.txtDocumentNumber.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtDocumentNumber.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Number;
            this.txtDocumentNumber.Is_Require = false;
            this.txtDocumentNumber.Location = new System.Drawing.Point(3, 4);
            this.txtDocumentNumber.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtDocumentNumber.Name = "txtDocumentNumber";
            this.txtDocumentNumber.NullableText = "0";
            this.txtDocumentNumber.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDocumentNumber.Size = new System.Drawing.Size(117, 23);
            this.txtDocumentNumber.TabIndex = 0;
            this.txtDocumentNumber.Text = "0";
            this.txtDocumentNumber.Validating += new System.ComponentModel.CancelEventHandler(this.txtDocumentNumber_Validating);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label2.Location = new System.Drawing.Point(126, 8);
            this.label2.Name = "label2";
            this.label2.Opacity = 0;
            this.label2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label2.Size = new System.Drawing.Size(82, 16);
            this.label2.TabIndex = 53;
            this.label2.Text = "شماره سند :";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTitr
            // 
            this.lblTitr.BackColor = System.Drawing.Color.Transparent;
            this.lblTitr.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblTitr.Font = new System.Drawing.Font("2  Titr", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblTitr.Location = new System.Drawing.Point(515, 0);
            this.lblTitr.Name = "lblTitr";
            this.lblTitr.Opacity = 0;
            this.lblTitr.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblTitr.Size = new System.Drawing.Size(391, 62);
            this.lblTitr.TabIndex = 0;
            this.lblTitr.Text = DefaultTitle;
            this.lblTitr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelHeaderFooterBody2
            // 
            this.panelHeaderFooterBody2.Controls.Add(this.tableLayoutPanel1);
            this.panelHeaderFooterBody2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHeaderFooterBody2.ForeColor = System.Drawing.Color.Black;
            this.panelHeaderFooterBody2.Location = new System.Drawing.Point(0, 540);
            this.panelHeaderFooterBody2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelHeaderFooterBody2.Name = "panelHeaderFooterBody2";
            this.panelHeaderFooterBody2.Size = new System.Drawing.Size(906, 55);
            this.panelHeaderFooterBody2.TabIndex = 2;
            this.panelHeaderFooterBody2.UserControlType = ObvaVo.Windows.Enumaration.UserControlType.Footer;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 137F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 137F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 137F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.btnSaveMovaghat, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnSave, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnExit, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnDelete, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.btnCancelJaltelin, 4, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(906, 55);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // btnSaveMovaghat
            // 
            this.btnSaveMovaghat.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveMovaghat.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveMovaghat.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnSaveMovaghat.ContextMenuStrip = this.contextMenuStrip1;
            this.btnSaveMovaghat.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveMovaghat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSaveMovaghat.FlatAppearance.BorderSize = 0;
            this.btnSaveMovaghat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveMovaghat.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSaveMovaghat.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSaveMovaghat.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSaveMovaghat.Image = global::BellaVan.Properties.Resources.checksPrint;
            this.btnSaveMovaghat.Image_On_Focuse = null;
            this.btnSaveMovaghat.Image_On_Lost_Focuse = null;
            this.btnSaveMovaghat.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnSaveMovaghat.Location = new System.Drawing.Point(515, 4);
            this.btnSaveMovaghat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSaveMovaghat.Name = "btnSaveMovaghat";
            this.btnSaveMovaghat.Size = new System.Drawing.Size(149, 47);
            this.btnSaveMovaghat.TabIndex = 4;
            this.btnSaveMovaghat.Text = "ذخیره و چاپ (F4)";
            this.btnSaveMovaghat.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSaveMovaghat.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSaveMovaghat.UseVisualStyleBackColor = true;
            this.btnSaveMovaghat.Click += new System.EventHandler(this.btnSaveMovaghat_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSave,
            this.mnuSavePrint,
            this.toolStripMenuItem1,
            this.mnuConvertMovaghatToDaem,
            this.mnuConvertMovaghatToDaemAndPrint});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(251, 130);
            // 
            // mnuSave
            // 
            this.mnuSave.Name = "mnuSave";
            this.mnuSave.Size = new System.Drawing.Size(250, 30);
            this.mnuSave.Text = "ذخیره";
            this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
            // 
            // mnuSavePrint
            // 
            this.mnuSavePrint.Name = "mnuSavePrint";
            this.mnuSavePrint.Size = new System.Drawing.Size(250, 30);
            this.mnuSavePrint.Text = "ذخیره و چاپ";
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(247, 6);
            // 
            // mnuConvertMovaghatToDaem
            // 
            this.mnuConvertMovaghatToDaem.Name = "mnuConvertMovaghatToDaem";
            this.mnuConvertMovaghatToDaem.Size = new System.Drawing.Size(250, 30);
            this.mnuConvertMovaghatToDaem.Text = "تبدیل به سند دائم";
            this.mnuConvertMovaghatToDaem.Visible = false;
            // 
            // mnuConvertMovaghatToDaemAndPrint
            // 
            this.mnuConvertMovaghatToDaemAndPrint.Name = "mnuConvertMovaghatToDaemAndPrint";
            this.mnuConvertMovaghatToDaemAndPrint.Size = new System.Drawing.Size(250, 30);
            this.mnuConvertMovaghatToDaemAndPrint.Text = "تبدیل به سند دائم و چاپ سند";
            this.mnuConvertMovaghatToDaemAndPrint.Visible = false;
            // 
            // btnSave
            // 
            this.btnSave.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSave.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSave.ContextMenuStrip = this.contextMenuStrip1;
            this.btnSave.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSave.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnSave.FlatAppearance.BorderSize = 0;
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnSave.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnSave.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnSave.Image = global::BellaVan.Properties.Resources.checks;
            this.btnSave.Image_On_Focuse = null;
            this.btnSave.Image_On_Lost_Focuse = null;
            this.btnSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSave.Location = new System.Drawing.Point(670, 4);
            this.btnSave.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(131, 47);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "ذخیره (F2)";
            this.btnSave.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnSave.UseCompatibleTextRendering = true;
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnExit
            // 
            this.btnExit.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExit.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnExit.FlatAppearance.BorderSize = 0;
            this.btnExit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExit.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnExit.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnExit.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnExit.Image = global::BellaVan.Properties.Resources.door32;
            this.btnExit.Image_On_Focuse = null;
            this.btnExit.Image_On_Lost_Focuse = null;
            this.btnExit.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExit.Location = new System.Drawing.Point(105, 4);
            this.btnExit.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(131, 47);
            this.btnExit.TabIndex = 6;
            this.btnExit.Text = "خروج";
            this.btnExit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExit.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Back_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDelete.Back_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDelete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnDelete.Enabled = false;
            this.btnDelete.FlatAppearance.BorderSize = 0;
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDelete.Font = new System.Drawing.Font("Tahoma", 10F);
            this.btnDelete.Fore_Color_On_Focuse = System.Drawing.Color.Empty;
            this.btnDelete.Fore_Color_On_Lost_Focuse = System.Drawing.Color.Empty;
            this.btnDelete.Image = global::BellaVan.Properties.Resources.delete2;
            this.btnDelete.Image_On_Focuse = null;
            this.btnDelete.Image_On_Lost_Focuse = null;
            this.btnDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDelete.Location = new System.Drawing.Point(379, 4);
            this.btnDelete.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(130, 47);
            this.btnDelete.TabIndex = 5;
            this.btnDelete.Text = "حذف سند";
            this.btnDelete.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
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
            this.btnCancelJaltelin.Image = ((System.Drawing.Image)(resources.GetObject("btnCancelJaltelin.Image")));
            this.btnCancelJaltelin.Image_On_Focuse = null;
            this.btnCancelJaltelin.Image_On_Lost_Focuse = null;
            this.btnCancelJaltelin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.Location = new System.Drawing.Point(242, 4);
            this.btnCancelJaltelin.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.btnCancelJaltelin.Name = "btnCancelJaltelin";
            this.btnCancelJaltelin.Size = new System.Drawing.Size(131, 47);
            this.btnCancelJaltelin.TabIndex = 1;
            this.btnCancelJaltelin.Text = "منصرف";
            this.btnCancelJaltelin.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancelJaltelin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnCancelJaltelin.UseVisualStyleBackColor = true;
            this.btnCancelJaltelin.Click += new System.EventHandler(this.btnCancelJaltelin_Click);
            // 
            // grdAccount
            // 
            this.grdAccount.AutoSizeRows = true;
            this.grdAccount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdAccount.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.grdAccount.Location = new System.Drawing.Point(0, 62);
            this.grdAccount.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            // 
            // 
            // 
            this.grdAccount.MasterTemplate.AllowAddNewRow = false;
            this.grdAccount.MasterTemplate.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            gridViewTextBoxColumn1.HeaderText = "ردیف";
            gridViewTextBoxColumn1.Name = "clmRowNumber";
            gridViewTextBoxColumn1.Width = 55;
            gridViewTextBoxColumn2.HeaderText = "طرف حساب";
            gridViewTextBoxColumn2.IsVisible = false;
            gridViewTextBoxColumn2.Name = "clmRowType";
            gridViewTextBoxColumn2.Width = 131;
            gridViewTextBoxColumn3.HeaderText = "کد حساب";
            gridViewTextBoxColumn3.Name = "clmCustomerOrProductCod";
            gridViewTextBoxColumn3.Width = 136;
            gridViewTextBoxColumn4.HeaderText = "نام حساب";
            gridViewTextBoxColumn4.Name = "clmCustomerOrProductName";
            gridViewTextBoxColumn4.Width = 214;
            gridViewTextBoxColumn4.WrapText = true;
            gridViewTextBoxColumn5.HeaderText = "توضیحات";
            gridViewTextBoxColumn5.Name = "clmRowDescription";
            gridViewTextBoxColumn5.Width = 222;
            gridViewTextBoxColumn5.WrapText = true;
            gridViewDecimalColumn1.HeaderText = "تعداد";
            gridViewDecimalColumn1.IsVisible = false;
            gridViewDecimalColumn1.Name = "clmCount";
            gridViewDecimalColumn1.Width = 71;
            gridViewDecimalColumn2.HeaderText = "مبلغ فی";
            gridViewDecimalColumn2.IsVisible = false;
            gridViewDecimalColumn2.Name = "clmUnitPrice";
            gridViewDecimalColumn2.Width = 91;
            gridViewDecimalColumn3.DataEditFormatString = "";
            gridViewDecimalColumn3.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn3.HeaderText = "بدهکار";
            gridViewDecimalColumn3.IsVisible = false;
            gridViewDecimalColumn3.Name = "clmDebit1";
            gridViewDecimalColumn3.ThousandsSeparator = true;
            gridViewDecimalColumn3.Width = 129;
            gridViewMaskBoxColumn1.DataEditFormatString = "{0:#,###0.####}";
            gridViewMaskBoxColumn1.FormatString = "{0:#,###0.####}";
            gridViewMaskBoxColumn1.HeaderText = "بدهکار";
            gridViewMaskBoxColumn1.Name = "clmDebit";
            gridViewMaskBoxColumn1.Width = 135;
            gridViewDecimalColumn4.DataEditFormatString = "";
            gridViewDecimalColumn4.FormatString = "{0:#,###0.####}";
            gridViewDecimalColumn4.HeaderText = "بستانکار";
            gridViewDecimalColumn4.IsVisible = false;
            gridViewDecimalColumn4.Name = "clmCreditor1";
            gridViewDecimalColumn4.ThousandsSeparator = true;
            gridViewDecimalColumn4.Width = 141;
            gridViewMaskBoxColumn2.DataEditFormatString = "{0:#,###0.####}";
            gridViewMaskBoxColumn2.FormatString = "{0:#,###0.####}";
            gridViewMaskBoxColumn2.HeaderText = "بستانکار";
            gridViewMaskBoxColumn2.Name = "clmCreditor";
            gridViewMaskBoxColumn2.Width = 141;
            gridViewTextBoxColumn6.HeaderText = "CustomerID";
            gridViewTextBoxColumn6.IsVisible = false;
            gridViewTextBoxColumn6.Name = "clmCustomerOrProductID";
            gridViewTextBoxColumn6.Width = 48;
            this.grdAccount.MasterTemplate.Columns.AddRange(new Telerik.WinControls.UI.GridViewDataColumn[] {
            gridViewTextBoxColumn1,
            gridViewTextBoxColumn2,
            gridViewTextBoxColumn3,
            gridViewTextBoxColumn4,
            gridViewTextBoxColumn5,
            gridViewDecimalColumn1,
            gridViewDecimalColumn2,
            gridViewDecimalColumn3,
            gridViewMaskBoxColumn1,
            gridViewDecimalColumn4,
            gridViewMaskBoxColumn2,
            gridViewTextBoxColumn6});
            this.grdAccount.MasterTemplate.EnableAlternatingRowColor = true;
            this.grdAccount.MasterTemplate.EnableGrouping = false;
            this.grdAccount.MasterTemplate.ShowGroupedColumns = true;
            this.grdAccount.Name = "grdAccount";
            this.grdAccount.Size = new System.Drawing.Size(906, 401);
            this.grdAccount.TabIndex = 1;
            this.grdAccount.Text = "radGridView1";
            this.grdAccount.CellBeginEdit += new Telerik.WinControls.UI.GridViewCellCancelEventHandler(this.grdAccount_CellBeginEdit);
            this.grdAccount.CellEndEdit += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grdAccount_CellEndEdit);
            this.grdAccount.CurrentCellChanged += new Telerik.WinControls.UI.CurrentCellChangedEventHandler(this.grdAccount_CurrentCellChanged);
            this.grdAccount.CurrentRowChanged += new Telerik.WinControls.UI.CurrentRowChangedEventHandler(this.grdAccount_CurrentRowChanged);
            this.grdAccount.UserDeletedRow += new Telerik.WinControls.UI.GridViewRowEventHandler(this.grdAccount_UserDeletedRow);
            this.grdAccount.Click += new System.EventHandler(this.grdAccount_Click);
            this.grdAccount.Enter += new System.EventHandler(this.grdAccount_Enter);
            this.grdAccount.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.grdAccount_PreviewKeyDown);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 813F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this.tableLayoutPanel2.Controls.Add(this.panel2, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel2.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 499);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(906, 41);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblDiferenceSum);
            this.panel2.Controls.Add(this.label10);
            this.panel2.Controls.Add(this.lblCreditorSum);
            this.panel2.Controls.Add(this.label12);
            this.panel2.Controls.Add(this.lblDebitSum);
            this.panel2.Controls.Add(this.label14);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(50, 4);
            this.panel2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(807, 33);
            this.panel2.TabIndex = 4;
            // 
            // lblDiferenceSum
            // 
            this.lblDiferenceSum.BackColor = System.Drawing.Color.Transparent;
            this.lblDiferenceSum.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblDiferenceSum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblDiferenceSum.Location = new System.Drawing.Point(3, 0);
            this.lblDiferenceSum.Name = "lblDiferenceSum";
            this.lblDiferenceSum.Opacity = 0;
            this.lblDiferenceSum.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblDiferenceSum.Size = new System.Drawing.Size(147, 33);
            this.lblDiferenceSum.TabIndex = 7;
            this.lblDiferenceSum.Text = "0";
            this.lblDiferenceSum.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label10
            // 
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Dock = System.Windows.Forms.DockStyle.Right;
            this.label10.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label10.Location = new System.Drawing.Point(150, 0);
            this.label10.Name = "label10";
            this.label10.Opacity = 0;
            this.label10.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label10.Size = new System.Drawing.Size(111, 33);
            this.label10.TabIndex = 6;
            this.label10.Text = "اختلاف حساب :";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCreditorSum
            // 
            this.lblCreditorSum.BackColor = System.Drawing.Color.Transparent;
            this.lblCreditorSum.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblCreditorSum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblCreditorSum.Location = new System.Drawing.Point(261, 0);
            this.lblCreditorSum.Name = "lblCreditorSum";
            this.lblCreditorSum.Opacity = 0;
            this.lblCreditorSum.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblCreditorSum.Size = new System.Drawing.Size(171, 33);
            this.lblCreditorSum.TabIndex = 5;
            this.lblCreditorSum.Text = "0";
            this.lblCreditorSum.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label12
            // 
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Dock = System.Windows.Forms.DockStyle.Right;
            this.label12.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label12.Location = new System.Drawing.Point(432, 0);
            this.label12.Name = "label12";
            this.label12.Opacity = 0;
            this.label12.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label12.Size = new System.Drawing.Size(107, 33);
            this.label12.TabIndex = 4;
            this.label12.Text = "جمع بستانکار :";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDebitSum
            // 
            this.lblDebitSum.BackColor = System.Drawing.Color.Transparent;
            this.lblDebitSum.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblDebitSum.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.lblDebitSum.Location = new System.Drawing.Point(539, 0);
            this.lblDebitSum.Name = "lblDebitSum";
            this.lblDebitSum.Opacity = 0;
            this.lblDebitSum.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.lblDebitSum.Size = new System.Drawing.Size(171, 33);
            this.lblDebitSum.TabIndex = 3;
            this.lblDebitSum.Text = "0";
            this.lblDebitSum.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label14
            // 
            this.label14.BackColor = System.Drawing.Color.Transparent;
            this.label14.Dock = System.Windows.Forms.DockStyle.Right;
            this.label14.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label14.Location = new System.Drawing.Point(710, 0);
            this.label14.Name = "label14";
            this.label14.Opacity = 0;
            this.label14.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label14.Size = new System.Drawing.Size(97, 33);
            this.label14.TabIndex = 2;
            this.label14.Text = "جمع بدهکار :";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 463);
            this.panel1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(906, 36);
            this.panel1.TabIndex = 4;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.txtDescription);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(-258, 0);
            this.panel3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1087, 36);
            this.panel3.TabIndex = 0;
            // 
            // txtDescription
            // 
            this.txtDescription.Back_Color_On_Focuse = System.Drawing.Color.Yellow;
            this.txtDescription.Back_Color_On_Lost_Focuse = System.Drawing.Color.White;
            this.txtDescription.DisableCopyAndPaste = false;
            this.txtDescription.DisablePasteString = false;
            this.txtDescription.Input_Languge = ObvaVo.Windows.Enumaration.Input_Languege.Farsi;
            this.txtDescription.Input_Text_Type = ObvaVo.Windows.Enumaration.Text_Input_Type.Text;
            this.txtDescription.Is_Require = false;
            this.txtDescription.Location = new System.Drawing.Point(160, 4);
            this.txtDescription.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.NullableText = "";
            this.txtDescription.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.txtDescription.Size = new System.Drawing.Size(921, 27);
            this.txtDescription.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Dock = System.Windows.Forms.DockStyle.Right;
            this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
            this.label3.Location = new System.Drawing.Point(829, 0);
            this.label3.Name = "label3";
            this.label3.Opacity = 0;
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(77, 36);
            this.label3.TabIndex = 3;
            this.label3.Text = "توضیحات :";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmAccounting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(906, 595);
            this.CloseFormWithEsc = true;
            this.Controls.Add(this.grdAccount);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.panelHeaderFooterBody2);
            this.Controls.Add(this.panelHeaderFooterBody1);
            this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
            this.Name = "frmAccounting";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "save_mode";
            this.Text = DefaultTitle;
            this.Load += new System.EventHandler(this.frmAccounting_Load);
            this.ResizeEnd += new System.EventHandler(this.frmAccounting_ResizeEnd);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmAccounting_KeyDown);
            this.Resize += new System.EventHandler(this.frmAccounting_Resize);
            this.panelHeaderFooterBody1.ResumeLayout(false);
            this.panelHeaderFooterBody1.PerformLayout();
            this.panelHeaderFooterBody2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdAccount.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdAccount)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
