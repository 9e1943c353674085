/*
 * Builds serial documents of the type given to the constructor (entry or exit, by the Vorod and
 * Khoroj names), and loads, edits and deletes them. New serials come through a reused frmSerial
 * dialog: AddSerialToList passes it the chosen product, repository and count, shows it, and copies
 * the rows it returns into radGridView1, asking before it repeats a serial already in the grid.
 * Typing a document number in edit mode (any Tag other than "save") loads that document into
 * tbsmBeforeEdit and the grid, and sets _Serial_Type to match it. Saving inserts a new
 * TblSerialMain, marks the old one with Recycle 2 when editing, and bulk-copies every grid row
 * into TblSerialDetails. An invoice number can also fill the grid from that invoice's detail lines
 * and their stored serials.
 */
using static ObvaVo.Windows.Enumaration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BellaVan.Core;

namespace BellaVan
{
    public partial class frmEntryAndExitSerial : frmJaltelin
    {
        /// <summary>
        /// Set by the constructor and passed to frmSerial, MaxDocumentNumber and the saved
        /// OperationTypeID and SerialType bytes; txtDocumentNumber_Validating overwrites it to
        /// match a loaded document's OperationTypeID (1, 2, 3 or 6).
        /// </summary>
        private clsPublic.Serial_Type _Serial_Type;
        /// <summary>
        /// One dialog instance reused across add and edit calls; it is recreated whenever it is
        /// disposed, and AddSerialToList clears its table and grid at the end so the next call
        /// starts empty.
        /// </summary>
        private frmSerial frmSerialInstance;
        /// <summary>
        /// Index of the grid row last double-clicked, written by radGridView1_CellDoubleClick and
        /// read by btnEditSerial_Click.
        /// </summary>
        private int intSelecetRowForEditOrDelete;
        /// <summary>
        /// Document found by txtDocumentNumber_Validating, null until a lookup succeeds; saving in
        /// edit mode reuses its DocumentNumber, and both save and delete set its Recycle to 2.
        /// </summary>
        private TblSerialMain tbsmBeforeEdit;
        /// <summary>
        /// Chosen from the selected cmbFactorType text in txtFactorNumber_Validating and used there
        /// only to filter TblInvoices by InvoiceType.
        /// </summary>
        private Invoice_And_PayReceipt_Type _InvoiceType;

        /// <summary>
        /// The dialog is built here rather than on Load, so it is created with the same serial type
        /// as the form.
        /// </summary>
        public frmEntryAndExitSerial(clsPublic.Serial_Type Serial_Type)
        {
            InitializeComponent();

            _Serial_Type = Serial_Type;
            frmSerialInstance = new frmSerial(_Serial_Type);
        }

        #region ShortCut-Method

        /// <summary>
        /// Sets up the form for the serial type, lays out the description box, and chooses between
        /// a new document (Tag "save") and edit mode, where the number box is opened for input.
        /// </summary>
        private void frmEntryAndExitSerial_Load(object sender, EventArgs e)
        {
            // Widens the technical code column by 10 pixels, e.g. from its designer width of 112
            // to 122.
            radGridView1.Columns["clmProductSerial"]
                .Width = radGridView1.Columns["clmProductSerial"].Width + 10;
            // Setting index 0 raises cmbTypeOfProductName_SelectedIndexChanged, which enables
            // txtQuantity and ucProductSelect1 and unbinds the grid; the branches below run after
            // it and so decide the final Enabled state of ucProductSelect1.
            cmbTypeOfProductName.SelectedIndex = 0;

            if (_Serial_Type == clsPublic.Serial_Type.Vorod)
            {
                // Item 0 is the no-invoice choice, which cmbFactorType_SelectedIndexChanged uses
                // to disable txtFactorNumber; the other texts must match the case labels in
                // txtFactorNumber_Validating exactly.
                cmbFactorType.Items.AddRange(new[]
                        { "بدون فاکتور", "فاکتور خرید" , "فاکتور برگشت از فروش", "خرید امانی"});
                Text = "ورود سریال";
                lblTitr.Text = "ورود سریال";
                grpCustomer.Visible = false;
                // For entry, product selection can be switched on or off through the
                // EnabledProductNameInEntry option.
                ucProductSelect1.Enabled = Convert.ToBoolean(clsOption.OptionValueReturn("EnabledProductNameInEntry", clsOption.Option_Type.Bool));
            }
            else if (_Serial_Type == clsPublic.Serial_Type.Khoroj)
            {
                // Same layout as the entry list: index 0 is no invoice, and the remaining texts
                // are matched by the switch in txtFactorNumber_Validating.
                cmbFactorType.Items.AddRange(new[]
                        { "بدون فاکتور", "فاکتور فروش",  "فاکتور برگشت از خرید", "فروش امانی" });
                Text = "خروج سریال";
                lblTitr.Text = "خروج سریال";
                // The customer name and mobile group is shown for exit only when the option asks
                // for it.
                grpCustomer.Visible = clsOption.ShoCustomerNameAndTelInExitSerial;
                ucProductSelect1.Enabled = false;
                // Quantity is locked at "0"; AddSerialToList reads "0" as no limit and asks the
                // dialog for 50000 serials.
                txtQuantity.Enabled = false;
                txtQuantity.Text = "0";
            }
            else
            {
                // Any other serial type gets no factor-type items and keeps the designer's title
                // text.
                grpCustomer.Visible = false;
            }

            #region MyRegion

            // The description box starts right after btnAddSerial (10 + 214 = 224); it is fixed at
            // 495 when the customer group shows, otherwise it takes that group's width too, e.g.
            // 315 + 330 + 15 = 660.
            if (grpCustomer.Visible)
            {
                grpDescription.Width = 495;
                grpDescription.Left = btnAddSerial.Left + btnAddSerial.Width;
            }
            else
            {
                grpDescription.Left = btnAddSerial.Left + btnAddSerial.Width;
                grpDescription.Width = grpDescription.Width + grpCustomer.Width + 15;
            } 

            #endregion

            radGridView1.AutoSizeRows = true;

            // The line breaks make the first column header taller; AutoSizeRows is set again just
            // before.
            radGridView1.Columns[0].HeaderText = "\nکد فنی\n\n";

            // Shows the number before the next free one, e.g. 57 when MaxDocumentNumber returns
            // 58.
            txtLastDocumentNumber.Text =
                    (clsPublic.MaxDocumentNumber(_Serial_Type) - 1).ToString();

            // The designer sets Tag to "save"; callers that change it open the form in edit mode,
            // where leaving txtDocumentNumber runs txtDocumentNumber_Validating to load a
            // document.
            if (Tag.ToString().ToLower() == "save")
            {
                txtDocumentNumber.Text =
                    clsPublic.MaxDocumentNumber(_Serial_Type).ToString();
                maskedTextBox1.English_Date = DateTime.Now;
                maskedTextBox1.Text = DateTime.Now.ToShortDateString();
            }
            else
            {
                txtDocumentNumber.Enabled = true;
                txtDocumentNumber.Focus();
                ActiveControl = txtDocumentNumber;
                txtDocumentNumber.SelectAll();
            }

            // The repository selector is locked only when it is filled automatically and the
            // option forbids changing the name.
            if (clsOption.SelectRepositoryNameAutomatic && !clsOption.RepositoryNameEnabled)
            {
                ucRepositorySelect1.Enabled = false;
            }
            else
            {
                ucRepositorySelect1.Enabled = true;
            }

            // Writes the configured repository code and calls the selector's Leave handler
            // directly, so it resolves the code as if the user had typed it and left the box.
            if (clsOption.SelectRepositoryNameAutomatic)
            {
                ucRepositorySelect1.txtRepositoryCod.Text =
                    clsOption.SelectRepositoryNameAutomaticNumber.ToString();
                ucRepositorySelect1.txtRepositorySerial_Leave(sender, null);
            }
        }

        /// <summary>
        /// Opens the serial dialog in Add mode, then moves focus to the description box.
        /// </summary>
        private void btnAddSerial_Click(object sender, EventArgs e)
        {
            AddSerialToList(clsPublic.Operation_Type.Add);
            txtDescription.Focus();
        }

        /// <summary>
        /// Configures frmSerialInstance (product, repository, count, file mode), shows it modally,
        /// and on OK turns its dataTable rows into grid rows. In Edit mode it also overwrites the
        /// current row's product text. Every path that reaches the end clears the product inputs
        /// and the dialog's data.
        /// </summary>
        private void AddSerialToList(clsPublic.Operation_Type Operation_Type)
        {
            // The flag is only ever set to true here, when a product with a nonzero ID is
            // selected.
            if (ucProductSelect1.TblProductInstance != null && ucProductSelect1.TblProductInstance.ProductID != 0)
            {
                frmSerialInstance.bolInsertSerialFromFrmEntryAndExitSerial = true;
            }

            if (Operation_Type == clsPublic.Operation_Type.Add)
            {
                // Indexes 0 and 1 (typed or scanned serials) take the count from txtQuantity;
                // index 2 reads serials from a file.
                if (cmbTypeOfProductName.SelectedIndex <= 1)
                {
                    frmSerialInstance.bolSelectSerialFromFile = false;

                    // Empty or "0" means no limit and gives 50000; "12" gives 12.
                    if (string.IsNullOrEmpty(txtQuantity.Text) || txtQuantity.Text == "0")
                        frmSerialInstance.SerialCount = 50000;
                    else
                        frmSerialInstance.SerialCount = int.Parse(txtQuantity.Text);
                }
                else
                {
                    frmSerialInstance.bolSelectSerialFromFile = true;
                    frmSerialInstance.SerialCount = 50000;
                }
            }
            else
            {
                // In Edit mode the count comes from the hidden clmQuantity cell of the current
                // row, which only the invoice lookup fills; a null cell gives 0.
                frmSerialInstance.SerialCount =
                radGridView1.CurrentRow.Cells["clmQuantity"].Value == null
                    ? 0
                    : int.Parse(radGridView1.CurrentRow.Cells["clmQuantity"].Value.ToString());
            }

            // Counts the items handled by the non-rapid loop below; Edit mode writes it into
            // clmSerialCount.
            int i = 0;

            // -1 tells the dialog that no product is selected.
            if (ucProductSelect1.TblProductInstance != null)
                frmSerialInstance.lngProductID = ucProductSelect1.TblProductInstance.ProductID;
            else
                frmSerialInstance.lngProductID = -1;

            // 0 is passed when no repository is selected.
            if (ucRepositorySelect1.TblRepositoryInstance != null)
                frmSerialInstance.lngRepositoryIDForSerial = ucRepositorySelect1.TblRepositoryInstance.RepositoryID;
            else
                frmSerialInstance.lngRepositoryIDForSerial = 0;


            // In file mode the dialog's file-read handler runs before the dialog is shown.
            if (cmbTypeOfProductName.SelectedIndex > 1)
            {
                frmSerialInstance.btnReadSerialFromFile_Click(null, null);
            }

            // A disposed dialog cannot be shown again, so a fresh one is built.
            if (frmSerialInstance.IsDisposed)
                frmSerialInstance = new frmSerial(_Serial_Type);

            if (frmSerialInstance.ShowDialog(this) == DialogResult.OK)
            {
                // An OK with no rows in the dialog adds nothing and returns here.
                if (frmSerialInstance.radGridView1.Rows.Count() == 0)
                    return;

                // Only typed or scanned serials (index below 2) are copied from the dialog's
                // dataTable.
                if (cmbTypeOfProductName.SelectedIndex < 2)
                {

                    // Inner joins drop dialog rows whose ProductID or RepositoryId has no matching
                    // product or repository, and serials containing "(" or ")" are skipped. The
                    // query is deferred and runs each time it is enumerated.
                    var Query = from p in frmSerialInstance.dataTable.AsEnumerable()
                                join tp in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts
                                            on p.Field<long>("ProductID") equals tp.ProductID

                                join rp in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories
                                            on p.Field<int>("RepositoryId") equals rp.RepositoryID

                                where p.Field<string>("ProductSerial").Contains("(") == false
                                    && p.Field<string>("ProductSerial").Contains(")") == false
                                select new
                                {
                                    // Read as int? so an empty repository cell becomes null, and
                                    // the loop below then falls back to the first repository.
                                    RepositoryID = p.Field<int?>("RepositoryID"),
                                    ProductSerial = p.Field<string>("ProductSerial"),
                                    ProductID = p.Field<long>("ProductID"),
                                    ProductName = tp.ProductName,
                                    ProductModel = tp.ProductSerial,
                                    RepositoryName = rp.RepositoryName
                                };
                    

                    // tekrari counts grid rows that already hold the current serial; RowIndex
                    // lists them 1-based, e.g. matches at rows 0 and 3 give "1 ، 4".
                    int tekrari = 0;
                    string RowIndex=null;
                    // Products and repositories are loaded into memory once, for the lookups
                    // inside the loop.
                    var lstProudcts = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.ToList();
                    var lstRepository = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.ToList();
                    // Normal mode adds serials one at a time with a duplicate check; rapid mode
                    // binds the grid to the whole query result at once, with no check.
                    if (clsOption.RapidSerialEntry == false)
                    {
                        // Distinct compares all six anonymous-type properties by value, so
                        // identical serial, product and repository rows collapse into one.
                        foreach (var item in Query.Distinct().ToList())
                        {
                            i++;
                            if (item.ProductID != 0)
                            {
                                try
                                {
                                    // Scans every grid row; rows with no technical code value are
                                    // ignored.
                                    for (int susb = 0; susb < radGridView1.Rows.Count; susb++)
                                    {
                                        if (radGridView1.Rows[susb].Cells["clmProductSerial"].Value != null)
                                        {
                                            if (radGridView1.Rows[susb].Cells["clmSerial"].Value != null)
                                            {
                                                if (radGridView1.Rows[susb].Cells["clmSerial"].Value.ToString() == item.ProductSerial)
                                                {
                                                    tekrari++;


                                                    if (RowIndex == null)
                                                        RowIndex = (susb + 1).ToString();
                                                    else
                                                        RowIndex = RowIndex + " ، " + (susb + 1).ToString();
                                                }
                                            }
                                        }
                                    }

                                    // Yes adds the serial again, No skips just this serial, and
                                    // Cancel returns at once, keeping the rows already added in
                                    // this call; the counters are reset in every branch so the
                                    // next serial starts from zero.
                                    if (tekrari > 0)
                                    {
                                        DialogResult intEN =
                                            AppMessageBox.Show(
                                                string.Format(
                                                    " سریال {0} قبلا در ردیف (های) {1} وارد شده است. آیا میخواهید مجددا آنرا ثبت نمایید؟",
                                                    item.ProductSerial, RowIndex), "سریال تکراری",
                                                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                                        if (intEN == DialogResult.No)
                                        {
                                            tekrari = 0;
                                            RowIndex = null;
                                            continue;
                                        }
                                        if (intEN == DialogResult.Cancel)
                                        {
                                            RowIndex = null;
                                            tekrari = 0;
                                            return;
                                        }
                                        tekrari = 0;
                                        RowIndex = null;
                                    }
                                }
                                catch (Exception m)
                                {
                                    // Any error during the scan is shown and ends the method
                                    // before this serial is added.
                                    AppMessageBox.Show(m.Message);
                                    return;

                                }
                                // The new row is filled from the joined product and repository
                                // data.
                                var radRowAdding = radGridView1.Rows.AddNew();

                                radRowAdding.Cells["clmProductName"].Value = item.ProductName;
                                radRowAdding.Cells["clmProductid"].Value = item.ProductID;
                                radRowAdding.Cells["clmProductSerial"].Value = item.ProductModel;
                                radRowAdding.Cells["clmSerial"].Value = item.ProductSerial;
                                // A null RepositoryID falls back to the first repository in the
                                // list, for both the ID and the name.
                                radRowAdding.Cells["clmRepositoryID"].Value = item.RepositoryID != null ? item.RepositoryID
                                    : lstRepository.FirstOrDefault().RepositoryID;
                                radRowAdding.Cells["clmRepositoryName"].Value = (item.RepositoryID != null ?
                                    lstRepository.Where(quz => quz.RepositoryID == item.RepositoryID).FirstOrDefault().RepositoryName
                                    : lstRepository.FirstOrDefault().RepositoryName);
                            }
                            else if (item.ProductID == 0 && ucProductSelect1.TblProductInstance != null
                                && ucProductSelect1.TblProductInstance.ProductID > 0)
                            {
                                // A serial with ProductID 0 takes the product selected in
                                // ucProductSelect1, read from the preloaded list.
                                radGridView1.Rows.AddNew();

                                //خواندن نام کالا
                                var ProductName =
                                    lstProudcts
                                    .Where(pid => pid.ProductID == ucProductSelect1.TblProductInstance.ProductID).FirstOrDefault();
                                // The row just added is the last one, at index Count - 1.
                                radGridView1.Rows[radGridView1.Rows.Count() - 1].Cells["clmProductName"].Value =
                                    ProductName.ProductName;
                                radGridView1.Rows[radGridView1.Rows.Count() - 1].Cells["clmProductid"].Value =
                                   ProductName.ProductID;
                                radGridView1.Rows[radGridView1.Rows.Count() - 1].Cells["clmProductSerial"].Value =
                                    ProductName.ProductSerial;
                                radGridView1.Rows[radGridView1.Rows.Count() - 1].Cells["clmSerial"].Value =
                                        item.ProductSerial.ToString();
                                radGridView1.Rows[radGridView1.Rows.Count() - 1].Cells["clmRepositoryID"].Value = item.RepositoryID;
                                radGridView1.Rows[radGridView1.Rows.Count() - 1].Cells["clmRepositoryName"].Value = lstRepository.Where(repID => repID.RepositoryID == item.RepositoryID).FirstOrDefault().RepositoryName;
                            }
                        }
                    }

                    else
                    {
                        // Binding replaces whatever rows the grid held with the query result.
                        radGridView1.DataSource = Query.Distinct().ToList();
                    }

                }
            }
            else
            {
                // Cancel in the dialog returns without clearing the product inputs or the dialog's
                // data.
                return;
            }

            // In Edit mode, when the grid is empty or its last row has a product ID, the current
            // row takes its code and name from the product selector and the count i, and the
            // selector's product is replaced with a blank TblProduct.
            if (radGridView1.Rows.Count() == 0 ||
                 radGridView1.Rows[radGridView1.Rows.Count() - 1].Cells["clmProductID"].Value != null)
            {
                if (Operation_Type == clsPublic.Operation_Type.Edit)
                {
                    radGridView1.CurrentRow.Cells["clmProductSerial"].Value =
                        ucProductSelect1.txtProductSerial.Text;
                    radGridView1.CurrentRow.Cells["clmProductName"].Value = ucProductSelect1.txtProductName.Text;
                    radGridView1.CurrentRow.Cells["clmSerialCount"].Value = i;

                    ucProductSelect1.TblProductInstance = new TblProduct();
                }
            }

            // The chained assignment clears the product code and name boxes together.
            ucProductSelect1.txtProductSerial.Text = ucProductSelect1.txtProductName.Text = "";
            ucProductSelect1.Focus();
            txtQuantity.Text = "";

            // Clears the dialog's tables and unbinds its grid so the next call starts empty;
            // DataSource is nulled both before and after Rows.Clear.
            frmSerialInstance.dataTable.Clear();
            frmSerialInstance.dataWrongSerial.Clear();
            frmSerialInstance.radGridView1.DataSource = null;
            frmSerialInstance.radGridView1.Rows.Clear();
            frmSerialInstance.radGridView1.DataSource = null;
        }

        /// <summary>
        /// A data row (RowIndex above -1) enables edit and delete and disables add until one of
        /// them runs; a header click restores the add-only state.
        /// </summary>
        private void radGridView1_CellDoubleClick(object sender, Telerik.WinControls.UI.GridViewCellEventArgs e)
        {
            if (e.RowIndex > -1)
            {
                btnDeleteSerial.Enabled = btnEditSerial.Enabled = true;
                btnAddSerial.Enabled = false;
                intSelecetRowForEditOrDelete = e.Row.Index;
            }
            else
            {
                btnDeleteSerial.Enabled = btnEditSerial.Enabled = false;
                btnAddSerial.Enabled = true;
            }
        }

        /// <summary>
        /// Rebuilds the selected row's serials as a RowIndex/ProductSerial table, binds it to the
        /// dialog's grid, and reopens the dialog in Edit mode.
        /// </summary>
        private void btnEditSerial_Click(object sender, EventArgs e)
        {
            if (frmSerialInstance.IsDisposed)
                frmSerialInstance = new frmSerial(_Serial_Type);

            frmSerialInstance.radGridView1.DataSource = null;

            if (intSelecetRowForEditOrDelete > 0)
            {
                if(radGridView1.CurrentRow == null)
                {
                    return;
                }
                // The cell holds serials joined by ';' as the invoice lookup writes them; "A1;B2;"
                // splits into "A1", "B2" and "", and the loop up to Count - 2 drops the empty last
                // piece, giving rows 1 and 2.
                var ArryListStrSerial =
                    radGridView1.Rows[intSelecetRowForEditOrDelete].Cells["clmSerial"].Value.ToString().Trim().Split(new char[] { ';' })
                    .ToList();
                DataTable dt = new DataTable();
                DataColumn dc = new DataColumn("RowIndex", typeof(int));
                DataColumn dc1 = new DataColumn("ProductSerial", typeof(string));
                dt.Columns.Add(dc);
                dt.Columns.Add(dc1);

                dt.BeginLoadData();
                var RowIndex = 1;
                for (int i = 0; i <= ArryListStrSerial.Count() - 2; i++)
                {
                    DataRow R1 = dt.NewRow();
                    R1["RowIndex"] = RowIndex;
                    R1["ProductSerial"] = ArryListStrSerial[i].TrimStart(' ');
                    dt.Rows.Add(R1);

                    RowIndex++;
                }                

                // Bound before AddSerialToList shows the dialog; the Edit path there does not
                // rebind it.
                frmSerialInstance.radGridView1.DataSource = dt;
            }

            AddSerialToList(clsPublic.Operation_Type.Edit);

            // The buttons go back to the add-only state whatever the dialog returned.
            btnEditSerial.Enabled = btnDeleteSerial.Enabled = false;
            btnAddSerial.Enabled = true;
        }

        /// <summary>
        /// Checks the date, customer and row count, then inside the lambda given to Db.Save writes
        /// the main record and all grid rows as details. Afterwards it reports a changed document
        /// number or rejected serials and closes the form.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // A full date text is 10 characters; anything shorter is refused.
            if (maskedTextBox1.Text.Length < 10)
            {
                AppMessageBox.Show(
                    string.Format("تاریخ {0} را کامل وارد نمایید.", lblTitr.Text),
                    "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (ucCustomerSelect1.TblCustomerInstance == null)
            {
                AppMessageBox.Show("انتخاب نام شخص الزامیست.", "اخطار...", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                ucCustomerSelect1.Focus();
                return;
            }

            if (radGridView1.Rows.Count() == 0)
            {
                AppMessageBox.Show("جهت ذخیره نمودن اطلاعات وارد کردن حداقل یک سریال الزامیست.", "اخطار...",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Gathers entry serials that are skipped because they already exist, reported after
            // the save.
            StringBuilder strBSerialeTekrari = new StringBuilder();

            long lngDocumentNumber = 0;

            // When Db.Save returns false, tbsmBeforeEdit is refetched and the form stays open with
            // its rows.
            if (!Db.Save(() =>
            {
                tbsmBeforeEdit = Db.Refetch(tbsmBeforeEdit);
                #region serial_main
                // A new document takes its number at save time, so it can differ from the one
                // shown on load; an edit keeps the old number, sets the old record's Recycle to 2
                // and submits before the replacement is inserted with Recycle 1.
                if (Tag.ToString().ToLower() == "save")
                    lngDocumentNumber =
                        clsPublic.MaxDocumentNumber(_Serial_Type);
                else
                {
                    lngDocumentNumber = tbsmBeforeEdit.DocumentNumber;
                    tbsmBeforeEdit.Recycle = 2;
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }

                // The new main record; its SerialMainID is read after SubmitChanges to link each
                // detail row.
                TblSerialMain tbsmInsert = new TblSerialMain
                {
                    StoreID = clsPublic.StoreId,
                    UserID = clsPublic.shortUserID,
                    Description = txtDescription.Text,
                    OperationDate = maskedTextBox1.English_Date,
                    OperationSystemDateTime = DateTime.Now,
                    OperationTypeID = (byte)_Serial_Type,
                    CustomerID = ucCustomerSelect1.TblCustomerInstance.CustomerID,
                    DocumentNumber = lngDocumentNumber,
                    CustomerMob = txtCustomerMob.Text,
                    CustomerName = txtCustomerName.Text,
                    Recycle = 1
                };
                #endregion

                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.InsertOnSubmit(tbsmInsert);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                // Called with zeros and a null; its list is searched by SerialNumber to reject
                // entry serials already in it.
                var lstExistSerial = clsPublic.BellaVanRepositorydbmlDataContextInstance
                    .sp_ExistSerialList(0, 0, 0, 0, 0, null).ToList();


                #region DataTable

                // SqlBulkCopy without column mappings matches columns by position, so this column
                // order must follow TblSerialDetails.
                DataTable dt = new DataTable("SerialList");

                #region Colomn

                DataColumn SerialDetailsID = new DataColumn();
                SerialDetailsID.DataType = System.Type.GetType("System.Int64");
                SerialDetailsID.ColumnName = "SerialDetailsID";
                SerialDetailsID.AutoIncrement = true;

                dt.Columns.Add(SerialDetailsID);

                DataColumn ProductID = new DataColumn("ProductID");
                ProductID.DataType = System.Type.GetType("System.Int64");
                ProductID.AllowDBNull = false;

                dt.Columns.Add(ProductID);

                DataColumn SerialMainID = new DataColumn("SerialMainID");
                SerialMainID.DataType = System.Type.GetType("System.Int64");
                SerialMainID.AllowDBNull = false;

                dt.Columns.Add(SerialMainID);

                DataColumn SerialNumber = new DataColumn("SerialNumber");
                SerialNumber.DataType = System.Type.GetType("System.String");
                SerialNumber.AllowDBNull = false;

                dt.Columns.Add(SerialNumber);

                DataColumn RepositoryID = new DataColumn("RepositoryID");
                RepositoryID.DataType = System.Type.GetType("System.Int32");
                RepositoryID.AllowDBNull = false;

                dt.Columns.Add(RepositoryID);

                DataColumn InvoiceDetailsID = new DataColumn("InvoiceDetailsID");
                InvoiceDetailsID.DataType = System.Type.GetType("System.Int64");
                // Rows never set InvoiceDetailsID, so each is written as 0.
                InvoiceDetailsID.DefaultValue = 0;

                dt.Columns.Add(InvoiceDetailsID);

                DataColumn SerialType = new DataColumn("SerialType");
                SerialType.DataType = System.Type.GetType("System.Byte");

                dt.Columns.Add(SerialType);

                DataColumn UserID = new DataColumn("UserID");
                UserID.DataType = System.Type.GetType("System.Int16");

                dt.Columns.Add(UserID);

                DataColumn BoxID = new DataColumn("BoxID");
                BoxID.DataType = System.Type.GetType("System.Int64");

                dt.Columns.Add(BoxID);

                DataColumn RowIndex = new DataColumn("RowIndex");
                RowIndex.DataType = System.Type.GetType("System.Int32");
                RepositoryID.AllowDBNull = true;

                dt.Columns.Add(RowIndex);

                #endregion
                // count follows grid position and still grows for skipped serials, so if row 2 is
                // skipped the saved rows get RowIndex 1 and 3.
                int count = 0;
                foreach (var item in radGridView1.Rows)
                {
                    count++;
                    string strSerial = item.Cells["clmSerial"].Value.ToString().Trim().TrimStart()
                                          .TrimEnd();

                    // Only entry documents reject serials found in the list; the trimmed serial is
                    // compared and added to the report as "A1,".
                    if (lstExistSerial.Count() > 0 &&
                        _Serial_Type == clsPublic.Serial_Type.Vorod &&
                        lstExistSerial.Where(se => se.SerialNumber == strSerial).ToList().Count() > 0)
                    {
                        strBSerialeTekrari.Append(strSerial + ",");
                        continue;
                    }

                    DataRow dr = dt.NewRow();

                    dr["ProductID"] = long.Parse(item.Cells["clmProductID"].Value.ToString());
                    dr["SerialMainID"] = tbsmInsert.SerialMainID;
                    dr["SerialNumber"] = item.Cells["clmSerial"].Value.ToString().Trim().TrimStart()
                                          .TrimEnd();
                    dr["RepositoryID"] = int.Parse(item.Cells["clmRepositoryID"].Value.ToString());
                    dr["BoxID"] = 0;
                    dr["RowIndex"] = count;
                    dr["SerialType"] = (byte)_Serial_Type;
                    dr["UserID"] = clsPublic.shortUserID;

                    dt.Rows.Add(dr);
                }
                // Uses the scope's current connection when there is one; otherwise SqlBulkCopy
                // opens its own from the connection string.
                var conn = DbTransactionScope.CurrentConnection;
                using (SqlBulkCopy bulkCopy = conn != null
                    ? new SqlBulkCopy(conn)
                    : new SqlBulkCopy(clsPublic.strConnectionString))
                {
                    bulkCopy.DestinationTableName = "TblSerialDetails";
                    bulkCopy.WriteToServer(dt);
                }

                #endregion
            }))
            {
                tbsmBeforeEdit = Db.Refetch(tbsmBeforeEdit);
                return;
            }

            // Tells the user when the saved number differs from the one shown, e.g. another
            // document took the number first.
            if (lngDocumentNumber.ToString() != txtDocumentNumber.Text)
            {
                AppMessageBox.Show(
                    string.Format("سند با شماره {0} ذخیره شد", lngDocumentNumber.ToString()), "تغییر شماره سند",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            Db.ResetShared();
            // The document is already saved without these serials; the message only lists them.
            if (strBSerialeTekrari.Length > 0)
            {
                AppMessageBox.Show(
                    string.Format("سریال (های) {0} در سیستم موجود است و امکان ثبت مجدد آن وجود ندارد.",
                             strBSerialeTekrari.ToString())
                    , "سریال تکراری",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            Close();
        }

        /// <summary>
        /// Asks with the 1-based row number and product name, deletes the current row on Yes, and
        /// returns the buttons to the add-only state.
        /// </summary>
        private void btnDeleteSerial_Click(object sender, EventArgs e)
        {
            if (radGridView1.CurrentRow != null && radGridView1.Rows.Count() > 0)
            {
                if (AppMessageBox.Show(
                        string.Format("آیا ردیف {0} {1} را حذف میکنید؟", radGridView1.CurrentRow.Index + 1,
                                      radGridView1.Rows[radGridView1.CurrentRow.Index].Cells["clmProductName"].Value),
                                      "حذف سریال", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                {
                    return;
                }
                radGridView1.CurrentRow.Delete();

                btnAddSerial.Enabled = true;
                btnDeleteSerial.Enabled = btnEditSerial.Enabled = false;

            }
            return;
        }

        /// <summary>
        /// Returns the form to a blank new document: it fetches the next number, clears the text
        /// and the selections, deletes rows from last to first so the indexes stay valid, and
        /// unbinds any rapid-mode list.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            txtDocumentNumber.Text = clsPublic.MaxDocumentNumber(_Serial_Type).ToString();
            txtDescription.Text = txtQuantity.Text = null;
            ucCustomerSelect1.TblCustomerInstance = null;
            ucProductSelect1.TblProductInstance = null;
            ucRepositorySelect1.TblRepositoryInstance = null;

            btnAddSerial.Enabled = true;
            btnDeleteSerial.Enabled = btnEditSerial.Enabled = false;
            for (int i = radGridView1.Rows.Count() - 1; i > -1; i--)
            {
                radGridView1.Rows[i].Delete();
            }
            radGridView1.DataSource = null;
            ucCustomerSelect1.Focus();
        }

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// File mode (index 2) disables quantity and product entry because serials come from the
        /// file; every change unbinds the grid.
        /// </summary>
        private void cmbTypeOfProductName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbTypeOfProductName.SelectedIndex < 2)
            {
                txtQuantity.Enabled = ucProductSelect1.Enabled = true;
            }
            else
            {
                txtQuantity.Enabled = ucProductSelect1.Enabled = false;
            }
            radGridView1.DataSource = null;
        }

        /// <summary>
        /// F2 saves only while the save button is enabled.
        /// </summary>
        private void frmEntryAndExitSerial_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2 && btnSaveJaltelin.Enabled)
                btnSaveJaltelin_Click(sender, null);
        }

        private void txtDocumentNumber_Validating(object sender, CancelEventArgs e)
        {
            // This handler also serves txtLastDocumentNumber.Validating and always reads
            // txtDocumentNumber. It does nothing while focus stays on the sender, nor for a disabled
            // box, which only Mono validates (when the form closes).
            if (ActiveControl.Equals(sender) || !((Control)sender).Enabled)
            {
                return;
            }

            // Runs before the grid is emptied and the document is looked up.
            Db.ResetShared();

            // Deletes rows from last to first so the remaining indexes stay valid; the grid stays
            // empty if the number is blank or "0".
            for (int i = radGridView1.Rows.Count() - 1; i > -1; i--)
            {
                radGridView1.Rows[i].Delete();
            }
            #region MyRegion

            if (string.IsNullOrEmpty(txtDocumentNumber.Text) || txtDocumentNumber.Text == "0")
                return;

            // Entry types match OperationTypeID 1 or 3 and exit types 2 or 6, and only records
            // with Recycle 1; long.Parse throws on text that is not a number. For other serial
            // types no query runs and tbsmBeforeEdit keeps its previous value.
            if (_Serial_Type == clsPublic.Serial_Type.Vorod ||
                _Serial_Type == clsPublic.Serial_Type.VorodeAnbargardani)
            {
                Text = "اصلاح ورود سریال";
                lblTitr.Text = "اصلاح ورود سریال";
                grpCustomer.Visible = false;
                tbsmBeforeEdit =
                    (from dc in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains
                     where dc.Recycle == 1 && dc.DocumentNumber == long.Parse(txtDocumentNumber.Text) && (dc.OperationTypeID == 1 || dc.OperationTypeID == 3)
                     select dc).FirstOrDefault();
            }
            else if (_Serial_Type == clsPublic.Serial_Type.Khoroj || _Serial_Type == clsPublic.Serial_Type.KhorojeAnbarGardani)
            {
                Text = "اصلاح خروج سریال";
                lblTitr.Text = "اصلاح خروج سریال";
                tbsmBeforeEdit =
                    (from dc in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains
                     where dc.Recycle == 1 && dc.DocumentNumber == long.Parse(txtDocumentNumber.Text) 
                        && (dc.OperationTypeID == 2 || dc.OperationTypeID == 6)
                     select dc).FirstOrDefault();
            }

            // Not found: the message shows and focus goes back to the number box.
            if (tbsmBeforeEdit == null)
            {
                AppMessageBox.Show("سند وارد شده پیدا نشد.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtDocumentNumber.Focus();
                return;
            }
            // Deleting the whole document is possible only once one has been loaded.
            pnlbtnDeleteJaltelin.Enabled = btnDeleteJaltelin.Enabled = true;
            ucCustomerSelect1.Get_CustomerProperty(tbsmBeforeEdit.CustomerID);
            // _Serial_Type is set from the stored OperationTypeID, so saving writes the same type
            // back.
            if (tbsmBeforeEdit.OperationTypeID == 1)
            {
                _Serial_Type = clsPublic.Serial_Type.Vorod;
                Text = "اصلاح ورود سریال";
                lblTitr.Text = "اصلاح ورود سریال";
                grpCustomer.Visible = false;
            }
            else if (tbsmBeforeEdit.OperationTypeID == 2)
            {
                Text = "اصلاح خروج سریال";
                lblTitr.Text = "اصلاح خروج سریال";
                _Serial_Type = clsPublic.Serial_Type.Khoroj;
            }
            else if (tbsmBeforeEdit.OperationTypeID == 3)
            {
                Text = "اصلاح ورود سریال (انبارگردانی)";
                lblTitr.Text = "اصلاح ورود سریال (انبارگردانی)";
                grpCustomer.Visible = false;
                _Serial_Type = clsPublic.Serial_Type.VorodeAnbargardani;
            }
            else if (tbsmBeforeEdit.OperationTypeID == 6)
            {
                Text = "اصلاح خروج سریال (انبارگردانی)";
                lblTitr.Text = "اصلاح خروج سریال (انبارگردانی)";
                _Serial_Type = clsPublic.Serial_Type.KhorojeAnbarGardani;
            }
            txtCustomerMob.Text = tbsmBeforeEdit.CustomerMob;
            txtCustomerName.Text = tbsmBeforeEdit.CustomerName;
            txtDescription.Text = tbsmBeforeEdit.Description.ToString();
            txtDescription.Text = tbsmBeforeEdit.Description.ToString();
            maskedTextBox1.English_Date = tbsmBeforeEdit.OperationDate;
            maskedTextBox1.Text = tbsmBeforeEdit.OperationDate.ToShortDateString();
            // Each stored detail becomes a grid row; the repository name is fetched with one query
            // per row.
            foreach (var item in tbsmBeforeEdit.TblSerialDetails.ToList())
            {
                radGridView1.Rows.AddNew();
                radGridView1.Rows[radGridView1.Rows.Count() - 1].Cells["clmProductSerial"].Value = item.TblProduct.ProductSerial;
                radGridView1.Rows[radGridView1.Rows.Count() - 1].Cells["clmProductName"].Value = item.TblProduct.ProductName;
                radGridView1.Rows[radGridView1.Rows.Count() - 1].Cells["clmProductid"].Value = item.ProductID;
                radGridView1.Rows[radGridView1.Rows.Count() - 1].Cells["clmSerial"].Value = item.SerialNumber;
                radGridView1.Rows[radGridView1.Rows.Count() - 1].Cells["clmRepositoryID"].Value = item.RepositoryID;
                radGridView1.Rows[radGridView1.Rows.Count() - 1].Cells["clmRepositoryName"].Value =
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Where(repid => repid.RepositoryID == item.RepositoryID).FirstOrDefault().RepositoryName;
            }
            // Makes the first row current and selected; any error shows a generic message.
            try
            {
                if (radGridView1.Rows != null && radGridView1.Rows.Count() > 0)
                {
                    radGridView1.CurrentRow = radGridView1.Rows[0];
                    radGridView1.Rows[0].IsSelected = true;
                }
            }
            catch (Exception)
            {
                AppMessageBox.Show("خطا در نرم افزار\n", "خطا");
            }


            ucCustomerSelect1.Focus();
            #endregion
        }

        /// <summary>
        /// Asks before the user deletes a row, with No as the default button; No cancels the
        /// deletion.
        /// </summary>
        private void radGridView1_UserDeletingRow(object sender, Telerik.WinControls.UI.GridViewRowCancelEventArgs e)
        {
            if (AppMessageBox.Show("آیا سریال " + radGridView1.Rows[radGridView1.CurrentRow.Index].Cells["clmSerial"].Value.ToString() + " حذف شود؟ ", "اخطار...", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
                == DialogResult.No)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// After a confirmation that defaults to No, sets the loaded document's Recycle to 2 inside
        /// Db.Save, then clears the form through the cancel handler. If Db.Save returns false, the
        /// document is refetched and the form is left as it was.
        /// </summary>
        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            #region MyRegion

            if (AppMessageBox.Show("آیا رسید " + lblTitr.Text + " شماره " + txtDocumentNumber.Text + " از سیستم حذف شود؟ "
                    , "اخطار...", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)
                    == DialogResult.No)
                return;

            if (!Db.Save(() =>
            {
                tbsmBeforeEdit = Db.Refetch(tbsmBeforeEdit);

                tbsmBeforeEdit.Recycle = 2;
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            }))
            {
                tbsmBeforeEdit = Db.Refetch(tbsmBeforeEdit);
                return;
            }
            btnCancelJaltelin_Click(sender, null);

            #endregion
        }

        /// <summary>
        /// Opens the customer form modally, centred on the screen; the extra braces only form a
        /// block.
        /// </summary>
        private void btnCustomer_Click(object sender, EventArgs e)
        {
            #region MyRegion

            var frmcustomer = new frmCustomer()
            {
                StartPosition = FormStartPosition.CenterScreen
            };
            {
                frmcustomer.ShowDialog(this);
            }

            #endregion
        }

        private void txtFactorNumber_Validating(object sender, CancelEventArgs e)
        {
            // Mono validates every control when the form closes, the disabled box ("no invoice", no
            // type chosen) too, which Windows never does.
            if (string.IsNullOrEmpty(txtFactorNumber.Text) || !txtFactorNumber.Enabled)
                return;
            // Each case label is one of the texts added to cmbFactorType on Load, so renaming an
            // item there needs the same change here.
            switch (cmbFactorType.SelectedItem.ToString())
            {
                case "فاکتور فروش":
                    _InvoiceType = Invoice_And_PayReceipt_Type.فاکتور_فروش;
                    break;
                case "فاکتور برگشت از خرید":
                    _InvoiceType = Invoice_And_PayReceipt_Type.فاکتور_برگشت_از_خرید;
                    break;
                case "فروش امانی":
                    _InvoiceType = Invoice_And_PayReceipt_Type.فروش_امانی;
                    break;

                case "فاکتور خرید":
                    _InvoiceType = Invoice_And_PayReceipt_Type.فاکتور_فروش;
                    break;
                case "فاکتور برگشت از فروش":
                    _InvoiceType = Invoice_And_PayReceipt_Type.فاکتور_برگشت_از_خرید;
                    break;
                case "خرید امانی":
                    _InvoiceType = Invoice_And_PayReceipt_Type.فروش_امانی;
                    break;
            }
            // Takes the newest matching invoice (highest InvoiceID) with Recycle 1 and this number
            // and type.
            var tiFactor =
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(
                        invoiceN =>invoiceN.Recycle==1 && invoiceN.DocumentNumber == long.Parse(txtFactorNumber.Text)
                        && invoiceN.InvoiceType == (byte)_InvoiceType)
                        .OrderByDescending(od => od.InvoiceID).FirstOrDefault();

            if (tiFactor != null)
            {
                // Each invoice line is appended after any rows already in the grid.
                foreach (var item in tiFactor.TblInvoiceDetails)
                {
                    radGridView1.Rows.AddNew();

                    radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmProductSerial"].Value = item.TblProduct.ProductSerial;
                    radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmProductName"].Value = item.TblProduct.ProductName;
                    radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmRepositoryName"].Value = item.TblRepository.RepositoryName;
                    radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmProductid"].Value = item.TblProduct.ProductID;
                    radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmRepositoryID"].Value = item.TblRepository.RepositoryID;
                    // Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
                    radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmQuantity"].Value = (int)Math.Round(item.Quantity);

                    foreach (var invoiceDetailsId in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.Where(invoiceDetailsId =>
                                                invoiceDetailsId.InvoiceDetailsID == item.InvoiceDetailsID))
                    {
                        // Appending to a null Value concatenates as an empty string, building
                        // "A1;B2;", the ';' format that btnEditSerial_Click splits.
                        radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmSerial"].Value +=
                            invoiceDetailsId.SerialNumber + ";";
                    }

                }
            }
            else
            {
                // An unknown number leaves the grid unchanged.
                AppMessageBox.Show("فاکتور پیدا نشد.", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
        }

        /// <summary>
        /// Index 0 (no invoice) resets the number to "0" and locks it; any other type unlocks it.
        /// </summary>
        private void cmbFactorType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbFactorType.SelectedIndex == 0)
            {
                txtFactorNumber.Text = "0";
                txtFactorNumber.Enabled = false;
            }
            else
            {
                txtFactorNumber.Enabled = true;
            }

        }

        #endregion
    }
}
