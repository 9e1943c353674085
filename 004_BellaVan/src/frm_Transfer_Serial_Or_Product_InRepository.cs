/*
 * Moves goods from one repository to another and records each transfer as a pair of invoices, one
 * for the exit and one for the entry, plus a pair of serial headers with their serial details.
 * Rows are collected in radGridView1 in one of two modes. In by-serial mode, each serial picked in
 * the shared frmSerial dialog becomes its own row, and every row gets one destination. In
 * by-product mode, a product, a quantity, a source, a destination and an optional serial list make
 * one row. Saving runs SaveInvoice before SaveSerial inside Core.Db.Save, because the serial
 * headers use the invoice ids that SaveInvoice stores in lngKhorojInvoiceID and lngVorodInvoiceID.
 * The form's Tag sets the mode: New numbers a fresh document and Print only renders. Otherwise
 * txtDocumentNumber_Validating loads a saved document into the grid and into tbsFromBeforeEdit and
 * tbsToBeforeEdit, and save and delete then mark those old records with Recycle 2 or 3.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Linq;
using static ObvaVo.Windows.Enumaration;
using Document_Type = ObvaVo.Windows.Enumaration.Document_Type;
using Telerik.WinControls.UI;
namespace BellaVan
{
    public partial class frm_Transfer_Serial_Or_Product_InRepository : frmJaltelin
    {
        #region "field"
        /// <summary>
        /// Passed to frmSerial when the shared serial dialog has to be rebuilt after disposal, and
        /// compared in SaveSerial's per-row check.
        /// </summary>
        private clsPublic.Serial_Type _Serial_Type;
        /// <summary>
        /// The serial picker shared by every by-serial Add click. Its data is cleared after each
        /// use so the next pick starts empty, and it is replaced if it has been disposed.
        /// </summary>
        frmSerial frmSerialInstance = new frmSerial(clsPublic.Serial_Type.KhorojeEnteghalBeAnbar);
        /// <summary>
        /// Built by radGridView1_CellDoubleClick and pre-filled with the double-clicked row's
        /// serials. btnAddSerial_Click reuses it instead of a fresh dialog while bolEditRow is
        /// true, so the user edits the existing serial list.
        /// </summary>
        private frmSerial frmSerialInEditOrViewMode;
        /// <summary>
        /// The grid row that Add overwrites or that Delete removes. -1 means no row is picked. A
        /// double-click sets it to the clicked row, Add with Tag "save" points it at the newly
        /// appended row, and btnCancel_Click puts it back to -1.
        /// </summary>
        private int intRowIndexForEdit = -1;
        /// <summary>
        /// Exit serial header (OperationTypeID 5) of the document loaded by
        /// txtDocumentNumber_Validating, or null when nothing is loaded or no header was found.
        /// Save and delete read its DocumentNumber, InvoiceID and SerialMainID to find the old
        /// records they mark.
        /// </summary>
        private TblSerialMain tbsFromBeforeEdit;
        /// <summary>
        /// Entry serial header (OperationTypeID 4) of the loaded document. Its InvoiceID leads to
        /// the old entry invoice, and its DocumentNumber is reused for the new entry header when
        /// editing.
        /// </summary>
        private TblSerialMain tbsToBeforeEdit;
        private List<TblProduct> tblProduct;
        /// <summary>
        /// Cleared at the start of every save click and set to true only after Core.Db.Save
        /// succeeds. btnSaveAndPrint_Click reads it right after calling the save handler to decide
        /// whether to print.
        /// </summary>
        private bool bolLastSaveSucceeded;
        /// <summary>
        /// Set to true by a data-row double-click. In by-product mode it makes Add reuse
        /// frmSerialInEditOrViewMode, which holds the row's current serials, rather than opening an
        /// empty dialog.
        /// </summary>
        public bool bolEditRow = false;
        #endregion

        /// <summary>
        /// Id of the exit invoice that SaveInvoice has just inserted. SaveSerial stamps it on the
        /// exit serial header, so SaveInvoice must run first in the same save.
        /// </summary>
        public long lngKhorojInvoiceID = 0;
        /// <summary>
        /// Id of the entry invoice that SaveInvoice has just inserted. SaveSerial stamps it on the
        /// entry serial header.
        /// </summary>
        public long lngVorodInvoiceID = 0;
        bool bolPrint = false;
        /// <summary>
        /// Rows handed to the transfer report. SaveInvoice appends one per grid row during a save,
        /// and the Print-mode branch of btnSaveAndPrint_Click appends them from the grid. A failed
        /// save trims off whatever the attempt added.
        /// </summary>
        List<InvoiceFactorDetailsForPrint> transferPrint = new List<InvoiceFactorDetailsForPrint>();

        #region "Constructor"
        public frm_Transfer_Serial_Or_Product_InRepository()
        {
            InitializeComponent();
        }
        #endregion
        /// <summary>
        /// Adds or updates grid rows. In by-serial mode it imports the serials picked in
        /// frmSerialInstance, one row each, all sent to the repository in ucRepositorySelect1. In
        /// by-product mode it validates the selectors and quantity, checks stock, optionally
        /// collects serials, and writes one row. When no early return is hit, btnCancel_Click then
        /// clears the entry fields.
        /// </summary>
        private void btnAddSerial_Click(object sender, EventArgs e)
        {
            if (optSerial.Checked)
            {
                frmSerialInstance.bolInsertSerialFromFrmEntryAndExitSerial = false;

                // A null repository or RepositoryID 0 both count as no destination. Focus moves to
                // the code box before the message so the user can type one straight away.
                if (ucRepositorySelect1.TblRepositoryInstance == null || ucRepositorySelect1.TblRepositoryInstance.RepositoryID == 0)
                {
                    ucRepositorySelect1.txtRepositoryCod.Focus();
                    AppMessageBox.Show("انتخاب انبار مقصد الزامیست.", "انبار مقصد انتخاب نشده است.", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }

                // Widens the shared dialog for a free pick: up to 50000 serials, with product and
                // repository ids of 0. The by-product path instead narrows the dialog to one
                // product, its source repository and the typed quantity.
                frmSerialInstance.bolSelectSerialFromFile = false;
                frmSerialInstance.SerialCount = 50000;
                frmSerialInstance.lngProductID = 0;
                frmSerialInstance.lngRepositoryIDForSerial = 0;
                // A disposed form cannot be shown again, so a fresh dialog of type _Serial_Type is
                // built in that case.
                if (frmSerialInstance.IsDisposed)
                {
                    frmSerialInstance = new frmSerial(_Serial_Type);
                }
                // Only an OK result imports serials. Any other result goes straight to clearing
                // the dialog's data below.
                if (frmSerialInstance.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    // With nothing picked, this returns without clearing the dialog's tables or
                    // the form's entry fields.
                    if (frmSerialInstance.radGridView1.Rows.Count() == 0)
                    {
                        return;
                    }

                    // Joins each picked serial to its product and keeps only products with Recycle
                    // 1 and serials that contain neither "(" nor ")". The outer sequence is an
                    // in-memory DataTable, so this is a LINQ to Objects join that reads
                    // TblProducts fully.
                    var dic = from ss in frmSerialInstance.dataTable.AsEnumerable()
                              join a in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts on ss.Field<long>("ProductID") equals a.ProductID
                              where a.Recycle == 1 && !ss.Field<string>("ProductSerial").Contains("(") && !ss.Field<string>("ProductSerial").Contains(")")
                              select new { p = ss, tp = a };
                            
                    // Distinct on an anonymous type compares all five properties by value. So a
                    // serial listed twice with the same product and repository becomes one row,
                    // while the same serial in two repositories stays as two rows. RepositoryID is
                    // read as int?, so a missing value becomes null here.
                    var distinctDic = dic.Select(a => new { RepositoryID = a.p.Field<int?>("RepositoryID"), ProductSerial = a.p.Field<string>("ProductSerial"), ProductID = a.p.Field<long>("ProductID"), ProductName = a.tp.ProductName, ProductModel = a.tp.ProductSerial }).Distinct().ToList();
                    // ccc counts grid rows that already hold the current serial. lngDublicatedRows
                    // lists their 1-based numbers for the prompt.
                    int ccc = 0;
                    string lngDublicatedRows = null;
                    foreach (var item in distinctDic)
                    {
                        try
                        {
                            // Picked rows with ProductID 0 are skipped by the else branch's
                            // continue.
                            if (item.ProductID != 0)
                            {
                                // Compares the serial text exactly against clmSerial on every grid
                                // row whose clmProductSerial cell is set.
                                for (int i = 0; i < radGridView1.Rows.Count; i++)
                                {

                                    if (radGridView1.Rows[i].Cells["clmProductSerial"].Value != null)
                                    {
                                        if (radGridView1.Rows[i].Cells["clmSerial"].Value != null && radGridView1.Rows[i].Cells["clmSerial"].Value.ToString() == item.ProductSerial)
                                        {
                                            ccc++;
                                            if (lngDublicatedRows == null)
                                            {
                                                // Row indexes are shown 1-based: matches at indexes
                                                // 1 and 4 produce "2 ، 5".
                                                lngDublicatedRows = (1 + i).ToString();
                                            }
                                            else
                                            {
                                                lngDublicatedRows += " ، " + (1 + i).ToString();
                                            }
                                        }
                                    }

                                }
                                if (ccc > 0)
                                {
                                    // Yes adds the serial again, No skips only this serial, and
                                    // Cancel abandons the rest of the import. Rows already added
                                    // stay in the grid, and the dialog-clearing step is skipped.
                                    DialogResult dlgResult = AppMessageBox.Show(string.Format(" سریال {0} قبلا در ردیف (های) {1} وارد شده است. آیا میخواهید مجددا آنرا ثبت نمایید؟", item.ProductSerial, lngDublicatedRows), "سریال تکراری", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                                    if (dlgResult == DialogResult.No)
                                    {
                                        lngDublicatedRows = null;
                                        ccc = 0;
                                        continue;
                                    }
                                    else if (dlgResult == DialogResult.Cancel)
                                    {
                                        lngDublicatedRows = null;
                                        ccc = 0;
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception while scanning shows its message and stops the import.
                            // The dialog is not cleared.
                            AppMessageBox.Show(ex.Message);
                            return;
                        }

                        // AddNew appends at the end, so Rows.Count - 1 addresses the new row for
                        // each cell write below.
                        radGridView1.Rows.AddNew();
                        radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmProductName"].Value = item.ProductName;
                        radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmProductid"].Value = item.ProductID;
                        radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmProductSerial"].Value = item.ProductModel;
                        radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmSerial"].Value = item.ProductSerial;
                        // A serial with no repository falls back to the first row of
                        // TblRepositories, for both the id and the name written next.
                        radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmFromRepositoryID"].Value = item.RepositoryID.HasValue ? item.RepositoryID : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault().RepositoryID;
                        radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmFromRepositoryName"].Value = item.RepositoryID.HasValue ? clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Where(repID => repID.RepositoryID == item.RepositoryID).FirstOrDefault().RepositoryName : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault().RepositoryName;
                        // The destination is the single repository chosen in ucRepositorySelect1,
                        // which was checked above. The first-repository fallback applies only if
                        // that selection became null.
                        radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmToRepositoryID"].Value = ucRepositorySelect1.TblRepositoryInstance != null ? ucRepositorySelect1.TblRepositoryInstance.RepositoryID : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault().RepositoryID;
                        radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmToRepositoryName"].Value = ucRepositorySelect1.TblRepositoryInstance != null ? ucRepositorySelect1.TblRepositoryInstance.RepositoryName : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.FirstOrDefault().RepositoryName;
                    }
                }

                // Empties the shared dialog's tables and grid so the next by-serial Add does not
                // offer this pick again.
                frmSerialInstance.dataTable.Clear();
                frmSerialInstance.dataWrongSerial.Clear();
                frmSerialInstance.radGridView1.DataSource = null;
                frmSerialInstance.radGridView1.Rows.Clear();
                frmSerialInstance.radGridView1.DataSource = null;
            }
            else
            {

                string msg = "";
                // By-product mode needs both repositories. The two selectors are then compared by
                // reference to reject an identical source and destination.
                if (ucRepositoryTo.TblRepositoryInstance == null || ucRepositoryFrom.TblRepositoryInstance == null)
                {
                    AppMessageBox.Show("انتخاب نام انبار مبداء و مقصد الزامیست.", "نام انبار...", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }
                if (ucRepositoryTo.TblRepositoryInstance==ucRepositoryFrom.TblRepositoryInstance)
                {
                    AppMessageBox.Show("انبار مبداء و مقصد نمیتواند یکی باشد.", "پیغام سیستم...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Only products with ProductTypeID 1 may be transferred.
                if (ucProductSelect1.TblProductInstance.ProductTypeID != 1)
                {
                    AppMessageBox.Show("این کالا مجاز به انتخاب نمیباشد.", "نام انبار...", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }
                // An empty box or a quantity that parses to zero is rejected before any stock
                // lookup.
                if (txtQuantity.Text == "" || decimal.Parse(txtQuantity.Text) == 0)
                {
                    AppMessageBox.Show("تعداد وارد نشده تعداد را وارد کنید.", "تعداد وارد نشده...", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    return;
                }
                // sp_TotalProduct returns the product's stock in the source repository. An empty
                // result leaves sumRemain null.
                var sumRemain = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_TotalProduct(ucProductSelect1.TblProductInstance.ProductID, ucRepositoryFrom.TblRepositoryInstance.RepositoryID, false).FirstOrDefault();

                // A null sumRemain counts as stock 0. The typed quantity has both "," and "،"
                // stripped before comparing. Example: stock 10 and "1,200" gives 1200 > 10, so the
                // else branch asks for confirmation. Stock 10 and "8" passes silently.
                if (
                     ((sumRemain == null ? 0 : sumRemain.ProductTotalCount).HasValue == true) &&

                    ((decimal.Parse(txtQuantity.Text.Replace(",", "").Replace("،", "")) <= (sumRemain == null ? 0 : sumRemain.ProductTotalCount).Value) && (ucProductSelect1.TblProductInstance.ProductTypeID == 1))
                    )
                {

                }
                else
                {

                    // A null ProductTotalCount means no stock record at all, so the no-stock
                    // question is asked instead of showing a figure.
                    if (!(sumRemain == null ? 0 : sumRemain.ProductTotalCount).HasValue)
                    {
                        msg = " از این کالا در انبار موجودی نداریم آیا آنرا از انبار خارج میکنید ؟ ";
                    }
                    else
                    {
                        // The "#,#.##" format renders zero as an empty string, so a zero stock is
                        // written out as "0" explicitly. Otherwise the count is grouped with the
                        // Farsi culture, for example 1234.5 as 1,234.5 with that culture's
                        // separators.
                        msg = string.Format(@" کل موجودی {0} در {1} {2} {3} است آیا بیش از موجودی کالا خارج میکنید ؟", ucProductSelect1.TblProductInstance.ProductName, ucRepositoryFrom.TblRepositoryInstance.RepositoryName, (sumRemain == null ? 0 : sumRemain.ProductTotalCount) == 0 ? "0" : (sumRemain == null ? 0 : sumRemain.ProductTotalCount).Value.ToString("#,#.##", clsPublic.farsi_Languege_Culture), ucProductSelect1.TblProductInstance.TblUnit.UnitName);
                    }
                    // Going over the stock is allowed only on Yes. Any other answer returns and
                    // selects the quantity box.
                    if (AppMessageBox.Show(msg, "خروج بیش از موجودی", MessageBoxButtons.YesNo, MessageBoxIcon.Information) != System.Windows.Forms.DialogResult.Yes)
                    {
                        txtQuantity.Select();
                        return;
                    }
                }

                // ProductSerailList becomes a comma-terminated list such as "A1,A2,", and
                // SerialCountFromFrmSerial counts its entries. If no serials are collected, they
                // stay null and 0, and the row's clmSerial cell ends up null.
                frmSerial frmSerialRow = null;
                string ProductSerailList = null;
                int SerialCountFromFrmSerial = 0;

                if (!bolEditRow)
                {
                    frmSerialRow = new frmSerial(clsPublic.Serial_Type.KhorojeEnteghalBeAnbar);
                    // Serials are collected only when the second of cmbSerialOperationType's two
                    // items is selected. btnCancel_Click and the load handler both reset it to the
                    // first item.
                    if (cmbSerialOperationType.SelectedIndex == 1)
                    {

                        foreach (GridViewRowInfo Row in frmSerialRow.radGridView1.Rows)
                        {
                            ProductSerailList += Row.Cells["clmProductSerial"].Value.ToString() + ",";
                        }

                        frmSerialRow.bolInsertSerialFromFrmEntryAndExitSerial = true;
                        frmSerialRow.lngProductID = (long)ucProductSelect1.TblProductInstance.ProductID;
                        frmSerialRow.lngRepositoryIDForSerial = (int)ucRepositoryFrom.TblRepositoryInstance.RepositoryID;
                        // The quantity is rounded to whole serials with Math.Round's default
                        // banker's rounding: "2.6" becomes 3 and "2.5" becomes 2.
                        frmSerialRow.SerialCount =(int)Math.Round(double.Parse(txtQuantity.Text), 0);
                        if ((DialogResult)frmSerialRow.ShowDialog() == DialogResult.OK)
                        {
                            // On OK the list is rebuilt from the dialog's rows alone, so the count
                            // always matches the serials joined into it.
                            ProductSerailList = "";
                            foreach (GridViewRowInfo Row in frmSerialRow.radGridView1.Rows)
                            {
                                SerialCountFromFrmSerial += 1;
                                ProductSerailList = ProductSerailList + Row.Cells["clmProductSerial"].Value.ToString() + ",";
                            }
                        }
                    }
                }
                else
                {
                    // While editing a row, the dialog built by the double-click already holds that
                    // row's serials, so the user adjusts them rather than starting over.
                    if (cmbSerialOperationType.SelectedIndex == 1)
                    {

                        foreach (GridViewRowInfo Row in frmSerialInEditOrViewMode.radGridView1.Rows)
                        {
                            ProductSerailList += Row.Cells["clmProductSerial"].Value.ToString() + ",";
                        }

                        frmSerialInEditOrViewMode.bolInsertSerialFromFrmEntryAndExitSerial = true;
                        frmSerialInEditOrViewMode.lngProductID = (long)ucProductSelect1.TblProductInstance.ProductID;
                        frmSerialInEditOrViewMode.lngRepositoryIDForSerial = (int)ucRepositoryFrom.TblRepositoryInstance.RepositoryID;
                        frmSerialInEditOrViewMode.SerialCount =(int)Math.Round(double.Parse(txtQuantity.Text), 0) ;
                        if ((DialogResult)frmSerialInEditOrViewMode.ShowDialog() == DialogResult.OK)
                        {
                            ProductSerailList = "";
                            foreach (GridViewRowInfo Row in frmSerialInEditOrViewMode.radGridView1.Rows)
                            {
                                SerialCountFromFrmSerial += 1;
                                ProductSerailList = ProductSerailList + Row.Cells["clmProductSerial"].Value.ToString() + ",";
                            }
                        }
                    }



                }
                // Tag "save" appends a row and points intRowIndexForEdit at it. Tag "edit", set by
                // the double-click, overwrites the row at intRowIndexForEdit in place.
                if (btnAddSerial.Tag.ToString() == "save")
                {
                    radGridView1.Rows.AddNew();
                    intRowIndexForEdit = radGridView1.Rows.Count() - 1;
                }
                radGridView1.Rows[intRowIndexForEdit].Cells["clmSerial"].Value = ProductSerailList;
                radGridView1.Rows[intRowIndexForEdit].Cells["clmSerialCount"].Value = SerialCountFromFrmSerial.ToString();
                radGridView1.Rows[intRowIndexForEdit].Cells["clmRowDescription"].Value = TxtRowDescription.Text;
                radGridView1.Rows[intRowIndexForEdit].Cells["clmProductName"].Value = ucProductSelect1.TblProductInstance.ProductName;
                radGridView1.Rows[intRowIndexForEdit].Cells["clmFactoryID"].Value = ucProductSelect1.TblProductInstance.FactoryID;
                radGridView1.Rows[intRowIndexForEdit].Cells["clmProductid"].Value = ucProductSelect1.TblProductInstance.ProductID;
                radGridView1.Rows[intRowIndexForEdit].Cells["clmProductSerial"].Value = ucProductSelect1.TblProductInstance.ProductSerial;
                // An empty quantity would be stored as 0, although the check above already rejects
                // empty text.
                radGridView1.Rows[intRowIndexForEdit].Cells["clmQuantity"].Value = double.Parse(string.IsNullOrEmpty(txtQuantity.Text) ? "0" : txtQuantity.Text);
                radGridView1.Rows[intRowIndexForEdit].Cells["clmFromRepositoryID"].Value = ucRepositoryFrom.TblRepositoryInstance.RepositoryID;
                radGridView1.Rows[intRowIndexForEdit].Cells["clmFromRepositoryName"].Value = ucRepositoryFrom.TblRepositoryInstance.RepositoryName;
                radGridView1.Rows[intRowIndexForEdit].Cells["clmToRepositoryID"].Value = ucRepositoryTo.TblRepositoryInstance.RepositoryID;
                radGridView1.Rows[intRowIndexForEdit].Cells["clmToRepositoryName"].Value = ucRepositoryTo.TblRepositoryInstance.RepositoryName;
            }
            // Runs for both modes whenever no early return was hit: it clears the selectors and
            // boxes and re-enables the save, delete and print buttons.
            btnCancel_Click(sender, null);
        }

        /// <summary>
        /// A double-click on a data row loads it into the editors and switches the Add button to
        /// edit mode. A negative RowIndex, such as a header click, returns the button to add mode.
        /// In both cases save, delete and print stay disabled until btnCancel_Click runs, so a
        /// half-edited row cannot be saved.
        /// </summary>
        private void radGridView1_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            if (e.RowIndex>-1)
            {
                intRowIndexForEdit = e.RowIndex;
                btnDeleteSerial.Enabled = true;
                btnAddSerial.Image = global::BellaVan.Properties.Resources.edit;
                btnAddSerial.Tag = "edit";
                btnAddSerial.Text = "ثبت ویرایش";
                bolEditRow = true;
                // The product is looked up again by the row's product id so the product selector
                // holds a live entity, not just the cell texts.
                ucProductSelect1.TblProductInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.Where(pid => pid.ProductID == long.Parse(radGridView1.Rows[e.RowIndex].Cells["clmProductID"].Value.ToString())).FirstOrDefault();
                ucProductSelect1.txtProductSerial.Text = ucProductSelect1.TblProductInstance.ProductSerial.ToString();
                ucProductSelect1.txtProductName.Text = ucProductSelect1.TblProductInstance.ProductName.ToString();
                // In by-serial mode only the destination selector is filled. In by-product mode
                // both source and destination are filled from the row's hidden id columns.
                if (optSerial.Checked == true)
                {
                    ucRepositorySelect1.TblRepositoryInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Where(repositoryID => repositoryID.RepositoryID == long.Parse(radGridView1.Rows[e.RowIndex].Cells["clmToRepositoryID"].Value.ToString())).FirstOrDefault();
                    ucRepositorySelect1.txtRepositoryCod.Text = ucRepositorySelect1.TblRepositoryInstance.RepositoryCod.ToString();
                    ucRepositorySelect1.txtRepositoryName.Text = ucRepositorySelect1.TblRepositoryInstance.RepositoryName;

                }
                else
                {
                    ucRepositoryFrom.TblRepositoryInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Where(repositoryID => repositoryID.RepositoryID == long.Parse(radGridView1.Rows[e.RowIndex].Cells["clmFromRepositoryID"].Value.ToString())).FirstOrDefault();
                    ucRepositoryFrom.txtRepositoryCod.Text = ucRepositoryFrom.TblRepositoryInstance.RepositoryCod.ToString();
                    ucRepositoryFrom.txtRepositoryName.Text = ucRepositoryFrom.TblRepositoryInstance.RepositoryName;
                    ucRepositoryTo.TblRepositoryInstance = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.Where(repositoryID => repositoryID.RepositoryID == long.Parse(radGridView1.Rows[e.RowIndex].Cells["clmToRepositoryID"].Value.ToString())).FirstOrDefault();
                    ucRepositoryTo.txtRepositoryCod.Text = ucRepositoryTo.TblRepositoryInstance.RepositoryCod.ToString();
                    ucRepositoryTo.txtRepositoryName.Text = ucRepositoryTo.TblRepositoryInstance.RepositoryName;

                }

                TxtRowDescription.Text = radGridView1.Rows[e.RowIndex].Cells["clmRowDescription"].Value != null ? radGridView1.Rows[e.RowIndex].Cells["clmRowDescription"].Value.ToString() : "";
                // A row without a quantity shows 1, the same default SaveInvoice uses for a null
                // quantity.
                txtQuantity.Text = radGridView1.Rows[e.RowIndex].Cells["clmQuantity"].Value == null ? "1" : radGridView1.Rows[e.RowIndex].Cells["clmQuantity"].Value.ToString();

                // Pre-fills a fresh dialog with the row's serials for the by-product edit path.
                // The stored list "A1,A2," splits into "A1", "A2" and a trailing empty piece,
                // which is skipped, so z ends at 2.
                frmSerialInEditOrViewMode = new frmSerial(clsPublic.Serial_Type.Khoroj);
                int z = 0;

                if (radGridView1.Rows[intRowIndexForEdit].Cells["clmSerial"].Value != null)
                {
                    foreach (string bb in (radGridView1.Rows[intRowIndexForEdit].Cells["clmSerial"].Value).ToString().Split(','))
                    {
                        if (!string.IsNullOrEmpty(bb))
                        {
                            frmSerialInEditOrViewMode.radGridView1.Rows.AddNew();

                            frmSerialInEditOrViewMode.radGridView1.Rows[z].Cells["clmProductSerial"].Value = bb.ToString();

                            z++;
                        }

                    }
                }

            }
            else
            {
                btnAddSerial.Tag = "save";
                btnAddSerial.Text = "افزودن";

                btnDeleteSerial.Enabled = false;
                btnAddSerial.Enabled = true;
                intRowIndexForEdit = -1;
            }
            btnDeleteJaltelin.Enabled = btnSaveJaltelin.Enabled = btnSaveAndPrint.Enabled = false;
        }

        private void radGridView1_UserDeletingRow(object sender, GridViewRowCancelEventArgs e)
        {
            // Grid deletion needs confirmation, with No as the default button. Only No cancels the
            // removal.
            if (AppMessageBox.Show("ردیف حذف شود ؟ ", "اخطار...", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) == DialogResult.No)
            {
                e.Cancel = true;
                return;
            }

        }

        /// <summary>
        /// Writes the grid as a new document, or replaces the loaded one when the Tag is not New.
        /// The Enabled check matters because btnSaveAndPrint_Click calls this handler directly, and
        /// the button is disabled while a row is being edited. All database work runs inside
        /// Core.Db.Save, and a false result undoes the print-list additions.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            bolLastSaveSucceeded = false;
            if (!btnSaveJaltelin.Enabled)
            {
                return;
            }

            //-----------اختصاصی---------------
            if (maskedTextBox1.Text.Length < 10)
            {
                // Reached when the date box holds fewer than 10 characters, which the form treats
                // as an incomplete date. The designer's initial text "13" is one such case.
                AppMessageBox.Show(string.Format("تاریخ {0} را کامل وارد نمایید.", lblTitr.Text), "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (radGridView1.Rows.Count() == 0)
            {
                AppMessageBox.Show("جهت ذخیره نمودن اطلاعات وارد کردن حداقل یک کالا الزامیست.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            var _tblProducts = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.ToList();

            //-----------اختصاصی---------------
            StringBuilder strBSerialeTekrari = new StringBuilder();
            // Set only by the by-serial branch. After a successful save it is compared with the
            // number box to tell the user the number the document actually received.
            long lngDocumentNumberKhoroj = 0;
            // Records how long transferPrint was before this attempt, so a failed save can remove
            // exactly the rows SaveInvoice appended.
            int intRowsCountOfWrongSerial = transferPrint.Count;

            if (!Core.Db.Save(() =>
            {
                // Both saved headers go through Core.Db.Refetch before they are read or changed,
                // and again after a failed save, so the edit branch always works on the versions
                // Core.Db provides.
                tbsFromBeforeEdit = Core.Db.Refetch(tbsFromBeforeEdit);
                tbsToBeforeEdit = Core.Db.Refetch(tbsToBeforeEdit);
                if (optSerial.Checked)
                {
                    // The form's Tag is compared case-insensitively with Document_Type names to
                    // tell a new document from an edit.
                    if (Tag.ToString().ToLower() == Document_Type.New.ToString().ToLower())
                    {
                        // For a new by-serial document, the number reported after saving is the
                        // next exit invoice number.
                        lngDocumentNumberKhoroj = (long)clsPublic.MaxDocumentNumberInvoice(Invoice_And_PayReceipt_Type.Invoice_Repository_Exit);
                        var lngDocumentNumberVorod = (long)clsPublic.MaxDocumentNumberInvoice(Invoice_And_PayReceipt_Type.Invoice_Repository_Enter);
                    }
                    else
                    {
                        // An edit does not update rows in place. The old exit header, its linked
                        // entry header and both old invoices are marked Recycle 2, and SaveInvoice
                        // and SaveSerial then write complete new records. The old exit header's
                        // DocumentNumber is kept for the message after saving.
                        lngDocumentNumberKhoroj = tbsFromBeforeEdit.DocumentNumber;
                        var lngDocumentNumberVorod = tbsFromBeforeEdit.DocumentNumber;
                        tbsFromBeforeEdit.Recycle = 2;

                        (from tid in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains
                         where tid.TransferFromSerialMainID == tbsFromBeforeEdit.SerialMainID
                         select tid).FirstOrDefault().Recycle = 2;
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                        TblInvoice tbInvoiceKhoroj = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(w => w.InvoiceID == tbsFromBeforeEdit.InvoiceID).FirstOrDefault();
                        TblInvoice tbInvoiceVorod = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(w => w.InvoiceID == tbsToBeforeEdit.InvoiceID).FirstOrDefault();
                        // Each old invoice is marked only if it was found, and a single
                        // SubmitChanges covers whichever of the two changed.
                        if (tbInvoiceKhoroj != null)
                        {
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(w => w.InvoiceID == tbsFromBeforeEdit.InvoiceID).FirstOrDefault().Recycle = 2;
                        }
                        if (tbInvoiceVorod != null)
                        {
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(w => w.InvoiceID == tbsToBeforeEdit.InvoiceID).FirstOrDefault().Recycle = 2;

                        }
                        if (tbInvoiceKhoroj != null || tbInvoiceVorod != null)
                        {
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                        }


                    }
                    SaveInvoice();
                    SaveSerial(strBSerialeTekrari);
                }
                else
                {
                    if (Tag.ToString().ToLower() == Document_Type.New.ToString().ToLower())
                    {
                    }
                    else
                    {
                        // In by-product mode the loaded headers may be missing. When they are, the
                        // old invoices are found instead by the typed document number, Recycle 1
                        // and the invoice type.
                        if (tbsFromBeforeEdit != null)
                        {
                            (from tid in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains
                             where tid.TransferFromSerialMainID == tbsFromBeforeEdit.SerialMainID
                             select tid).FirstOrDefault().Recycle = 2;
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                        }

                        if (tbsFromBeforeEdit != null)
                        {
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(sm => sm.InvoiceID == tbsFromBeforeEdit.InvoiceID).FirstOrDefault().Recycle = 2;
                        }
                        else
                        {
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(dc => dc.Recycle == 1 && dc.DocumentNumber == long.Parse(txtDocumentNumber.Text) && dc.InvoiceType == (int)Invoice_And_PayReceipt_Type.Invoice_Repository_Exit).FirstOrDefault().Recycle = 2;
                        }
                        if (tbsToBeforeEdit != null)
                        {
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(sm => sm.InvoiceID == tbsToBeforeEdit.InvoiceID).FirstOrDefault().Recycle = 2;
                        }
                        else
                        {
                            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(dc => dc.Recycle == 1 && dc.DocumentNumber == long.Parse(txtDocumentNumber.Text) && dc.InvoiceType == (int)Invoice_And_PayReceipt_Type.Invoice_Repository_Enter).FirstOrDefault().Recycle = 2;
                        }
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                    }
                    // Both modes finish in the same order: SaveInvoice first, so SaveSerial can
                    // read the new invoice ids.
                    SaveInvoice();
                    SaveSerial(strBSerialeTekrari);
                }
            }))
            {
                // Drops the print rows this failed attempt appended, keeping any that were there
                // before.
                if (transferPrint.Count > intRowsCountOfWrongSerial)
                {
                    transferPrint.RemoveRange(intRowsCountOfWrongSerial, transferPrint.Count - intRowsCountOfWrongSerial);
                }
                tbsFromBeforeEdit = Core.Db.Refetch(tbsFromBeforeEdit);
                tbsToBeforeEdit = Core.Db.Refetch(tbsToBeforeEdit);
                return;
            }
            bolLastSaveSucceeded = true;
            Core.Db.ResetShared();

            // The renumbering and duplicate-serial messages are shown only for by-serial saves.
            if (optSerial.Checked)
            {
                if (lngDocumentNumberKhoroj.ToString() != txtDocumentNumber.Text)
                {
                    AppMessageBox.Show(string.Format("سند با شماره {0} ذخیره شد", lngDocumentNumberKhoroj.ToString()), "تغییر شماره سند", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                if (strBSerialeTekrari.Length > 0)
                {
                    AppMessageBox.Show(string.Format(@"سریال (های) {0} در سیستم موجود است و امکان ثبت مجدد آن وجود ندارد.", strBSerialeTekrari.ToString()), "سریال تکراری", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

            }

            if (clsOption.ShowSuccedMessageAfterSaveOdeEdit)
            {
                AppMessageBox.Show(".اطلاعات با موفقیت ذخیره شد", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // Both branches end the form. One disposes it here; btnCancelJaltelin_Click closes
            // it.
            if (clsOption.ClosFormAfterSaveData)
            {
                this.Dispose();
            }
            else
            {
                btnCancelJaltelin_Click(sender, null);
            }
        }

        /// <summary>
        /// Inserts the exit header (OperationTypeID 5, exit invoice) and the entry header
        /// (OperationTypeID 4, entry invoice), then one exit detail and one entry detail for each
        /// grid row whose clmSerial is set. Both headers use the customer whose CustomerCod is 100.
        /// An edit reuses the loaded headers' document numbers, and a new document takes the next
        /// number for each serial type.
        /// </summary>
        private void SaveSerial(StringBuilder strBSerialeTekrari)
        {
            TblSerialDetail tbsDetail = new TblSerialDetail();
            TblSerialDetail tbsDetailVorod = new TblSerialDetail();
            TblSerialMain tbsMain;
            TblSerialMain tbsMainVorod;
            //اگر سند تازه ای است باید یک سند جدید و در غیر اینصورت باید سند را ویرایش نمود
            tbsMain = new TblSerialMain()
            {
                StoreID = clsPublic.StoreId,
                InvoiceID = lngKhorojInvoiceID,
                UserID = clsPublic.shortUserID,
                Description = txtDescription.Text,
                OperationDate = maskedTextBox1.English_Date,
                OperationSystemDateTime =
                DateTime.Now,
                OperationTypeID = 5,
                CustomerID = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(cid => cid.CustomerCod == 100).FirstOrDefault().CustomerID,
                DocumentNumber =
                Tag.ToString().ToLower() == Document_Type.Edit.ToString().ToLower()
                                                ? tbsFromBeforeEdit.DocumentNumber :
                                                clsPublic.MaxDocumentNumber(clsPublic.Serial_Type.KhorojeEnteghalBeAnbar),
                Recycle = 1,
                TransferFromSerialMainID = -1,
            };
            tbsMainVorod = new TblSerialMain
            {
                StoreID = clsPublic.StoreId,
                InvoiceID = lngVorodInvoiceID,
                UserID = clsPublic.shortUserID,
                Description = txtDescription.Text,
                OperationDate = maskedTextBox1.English_Date,
                OperationSystemDateTime =
                DateTime.Now,
                OperationTypeID = 4,
                CustomerID = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(cid => cid.CustomerCod == 100).FirstOrDefault().CustomerID,
                DocumentNumber =
                Tag.ToString().ToLower() == Document_Type.Edit.ToString().ToLower()
                                                ? tbsToBeforeEdit.DocumentNumber :
                                                clsPublic.MaxDocumentNumber(clsPublic.Serial_Type.VorodeEnteghalAzAnbar),
                Recycle = 1,
            };
            // The exit header is submitted on its own first so its generated SerialMainID exists.
            // The entry header stores that id in TransferFromSerialMainID, which
            // txtDocumentNumber_Validating and the delete handler follow to find it.
            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.InsertOnSubmit(tbsMain);
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            tbsMainVorod.TransferFromSerialMainID = tbsMain.SerialMainID;
            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.InsertOnSubmit(tbsMainVorod);
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            var _tblExistSerials = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ExistSerialList(0, 0, 0, 0, 0, null).ToList();

            foreach (GridViewRowInfo item in radGridView1.Rows)
            {
                string strSerial = "";

                if (_tblExistSerials.Count() > 0)
                {
                    if (_Serial_Type == clsPublic.Serial_Type.Vorod && _tblExistSerials.Where(se => se.SerialNumber == strSerial).Count() > 0)
                    {
                        strBSerialeTekrari.Append(strSerial + ",");
                        continue;
                    }
                }

                // The whole cell text, trimmed, becomes one SerialNumber. A by-serial row holds a
                // single serial. A by-product row holds its comma-joined list, which
                // txtDocumentNumber_Validating rebuilds by joining details with commas.
                if (item.Cells["clmSerial"].Value != null)
                {
                    // The exit detail takes the row's source repository and the entry detail the
                    // destination, both with the same product and serial text.
                    tbsDetail = new TblSerialDetail
                    {
                        ProductID = long.Parse(item.Cells["clmProductID"].Value.ToString()),
                        RepositoryID = int.Parse(item.Cells["clmFromRepositoryID"].Value.ToString()),
                        SerialMainID = tbsMain.SerialMainID,
                        SerialNumber = item.Cells["clmSerial"].Value.ToString().Trim().TrimStart().TrimEnd(),
                    };
                    tbsDetailVorod = new TblSerialDetail
                    {
                        ProductID = long.Parse(item.Cells["clmProductID"].Value.ToString()),
                        RepositoryID = int.Parse(item.Cells["clmToRepositoryID"].Value.ToString()),
                        SerialMainID = tbsMainVorod.SerialMainID,
                        SerialNumber = item.Cells["clmSerial"].Value.ToString().Trim().TrimStart().TrimEnd(),
                    };
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.InsertOnSubmit(tbsDetail);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.InsertOnSubmit(tbsDetailVorod);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();



                }

            }
        }

        /// <summary>
        /// Inserts the exit invoice and submits it to obtain its id. It then inserts the entry
        /// invoice with the same DocumentNumber and MergeFactorID pointing to the exit invoice.
        /// Finally it builds one exit detail and one entry detail per grid row, with all prices,
        /// taxes and discounts at zero, and appends a print row for each grid row. Every detail is
        /// written by the final SubmitChanges.
        /// </summary>
        private void SaveInvoice()
        {

            // One timestamp is shared so both invoices carry the same system time.
            DateTime dtSysDateForInvoice = DateTime.Now;
            // A new document takes the next exit invoice number. An edit reuses the loaded entry
            // header's number, or the typed number when there is no header.
            TblInvoice tbInvoiceKhoroj = new TblInvoice()
            {
                StoreID = clsPublic.StoreId,
                Description = txtDescription.Text,
                InvoiceSystemDateTime = dtSysDateForInvoice,
                InvoiceDate = maskedTextBox1.English_Date,
                DocumentNumber = Tag.ToString().ToLower() == Document_Type.New.ToString().ToLower()
                    ? clsPublic.MaxDocumentNumberInvoice(Invoice_And_PayReceipt_Type.Invoice_Repository_Exit)
                    : tbsToBeforeEdit != null ? tbsToBeforeEdit.DocumentNumber : long.Parse(txtDocumentNumber.Text),
                CustomerID = 2,
                Recycle = 1,
                UserID = clsPublic.shortUserID,
                MainDocumentID = clsMainDocument.NewDocumentID(Invoice_And_PayReceipt_Type.Invoice_Repository_Exit, 2),
                InstallerID = null,
                InvoiceType = (int)Invoice_And_PayReceipt_Type.Invoice_Repository_Exit
            };
            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.InsertOnSubmit(tbInvoiceKhoroj);
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            lngKhorojInvoiceID = tbInvoiceKhoroj.InvoiceID;


            TblInvoice tbInvoiceVorod = new TblInvoice()
            {
                StoreID = clsPublic.StoreId,
                Description = txtDescription.Text,
                InvoiceSystemDateTime = dtSysDateForInvoice,
                InvoiceDate = maskedTextBox1.English_Date,
                DocumentNumber = tbInvoiceKhoroj.DocumentNumber,
                CustomerID = 2,
                Recycle = 1,
                UserID = clsPublic.shortUserID,
                MainDocumentID = clsMainDocument.NewDocumentID(Invoice_And_PayReceipt_Type.Invoice_Repository_Enter, 2),
                MergeFactorID = lngKhorojInvoiceID,
                InstallerID = null,
                InvoiceType = (int)Invoice_And_PayReceipt_Type.Invoice_Repository_Enter
            };
            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.InsertOnSubmit(tbInvoiceVorod);
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
            lngVorodInvoiceID = tbInvoiceVorod.InvoiceID;




            List<TblInvoiceDetail> tbinvoicedetails = new List<TblInvoiceDetail>();
            List<TblInvoiceDetail> tbinvoicedetailsVorod = new List<TblInvoiceDetail>();
            // Products and repositories are read once into memory, so the per-row lookups below
            // run no queries.
            var TblProductsForFactoryID = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.ToList();
            var TblRepositoriesForRepositoryName = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.ToList();
            foreach (GridViewRowInfo item in radGridView1.Rows)
            {
                // Quantity defaults to 1 when the cell is empty. FactoryID comes from the hidden
                // cell, set by by-product Add, or else from the product list, which covers
                // by-serial rows where the cell is never set.
                tbinvoicedetails.Add(new TblInvoiceDetail()
                {
                    InvoiceID = lngKhorojInvoiceID,
                    ProductID = long.Parse(item.Cells["clmProductid"].Value.ToString()),

                    Quantity = decimal.Parse(item.Cells["clmQuantity"].Value != null ? item.Cells["clmQuantity"].Value.ToString() : "1"),
                    SalesManID = 1,
                    TaxAmount = 0,
                    TaxCityAmount = 0,
                    TaxCityPercent = 0,
                    DiscountAmount = 0,
                    DiscountPercent = 0,
                    FactoryID = int.Parse(item.Cells["clmFactoryID"].Value != null ? item.Cells["clmFactoryID"].Value.ToString() : TblProductsForFactoryID.Where(pid => pid.ProductID == long.Parse(item.Cells["clmProductid"].Value.ToString())).FirstOrDefault().FactoryID.ToString()),
                    RowDescription = item.Cells["clmRowDescription"].Value != null ? item.Cells["clmRowDescription"].Value.ToString() : "",
                    RepositoryID = int.Parse(item.Cells["clmFromRepositoryID"].Value.ToString()),

                    TotalAmount = 0,
                    TotalAmountTaxDiscount = 0,
                    UnitPrice = 0

                });

                tbinvoicedetailsVorod.Add(new TblInvoiceDetail()
                {
                    InvoiceID = lngVorodInvoiceID,
                    ProductID = long.Parse(item.Cells["clmProductid"].Value.ToString()),

                    Quantity = decimal.Parse(item.Cells["clmQuantity"].Value != null ? item.Cells["clmQuantity"].Value.ToString() : "1"),
                    SalesManID = 1,
                    TaxAmount = 0,
                    TaxCityAmount = 0,
                    TaxCityPercent = 0,
                    DiscountAmount = 0,
                    DiscountPercent = 0,
                    FactoryID = int.Parse(item.Cells["clmFactoryID"].Value != null ? item.Cells["clmFactoryID"].Value.ToString() : TblProductsForFactoryID.Where(pid => pid.ProductID == long.Parse(item.Cells["clmProductid"].Value.ToString())).FirstOrDefault().FactoryID.ToString()),
                    RowDescription = item.Cells["clmRowDescription"].Value != null ? item.Cells["clmRowDescription"].Value.ToString() : "",
                    RepositoryID = int.Parse(item.Cells["clmToRepositoryID"].Value.ToString()),

                    TotalAmount = 0,
                    TotalAmountTaxDiscount = 0,
                    UnitPrice = 0

                });

                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.InsertAllOnSubmit(tbinvoicedetails);
                clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceDetails.InsertAllOnSubmit(tbinvoicedetailsVorod);

                // The print row takes its number and date from the exit invoice. Its source and
                // destination names and codes come from the cached repository list by the row's
                // hidden ids.
                transferPrint.Add(new InvoiceFactorDetailsForPrint()
                {
                    Description = txtDescription.Text,
                    ProductID = long.Parse(item.Cells["clmProductID"].Value.ToString()),
                    ProductCod = TblProductsForFactoryID.Where(aa => aa.ProductID == long.Parse(item.Cells["clmProductID"].Value.ToString())).FirstOrDefault().ProductCod,
                    ProductName = item.Cells["clmProductName"].Value.ToString(),
                    ProductModel = item.Cells["clmProductSerial"].Value.ToString(),
                    DocumentNumber = tbInvoiceKhoroj.DocumentNumber,
                    OperationDate = tbInvoiceKhoroj.InvoiceDate,
                    RepositoryName = TblRepositoriesForRepositoryName.Where(tp => tp.RepositoryID == int.Parse(item.Cells["clmFromRepositoryID"].Value.ToString())).FirstOrDefault().RepositoryName,
                    To_Repository_Name = TblRepositoriesForRepositoryName.Where(tp => tp.RepositoryID == int.Parse((string)item.Cells["clmToRepositoryID"].Value.ToString())).FirstOrDefault().RepositoryName,
                    RepositoryCod = TblRepositoriesForRepositoryName.Where(tp => tp.RepositoryID == int.Parse(item.Cells["clmFromRepositoryID"].Value.ToString())).FirstOrDefault().RepositoryCod,
                    To_Repository_Cod = TblRepositoriesForRepositoryName.Where(tp => tp.RepositoryID == int.Parse((string)item.Cells["clmToRepositoryID"].Value.ToString())).FirstOrDefault().RepositoryCod,
                    Quantity = decimal.Parse(item.Cells["clmQuantity"].Value != null ? item.Cells["clmQuantity"].Value.ToString() : "1"),
                    RowDescription = item.Cells["clmRowDescription"].Value != null ? item.Cells["clmRowDescription"].Value.ToString() : "",
                    Seriales = item.Cells["clmSerial"].Value != null ? item.Cells["clmSerial"].Value.ToString() : "",


                });
            }
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
        }

        /// <summary>
        /// Selects the first serial option and shows the last saved exit number as the next number
        /// minus one: next 58 shows 57, and a next number of 0 or less shows "0". A New form locks
        /// the number box at the next number and fills the default date. Other modes focus the
        /// number box so the user can type one.
        /// </summary>
        private void frm_Transfer_Serial_Or_Product_InRepository_Load(object sender, EventArgs e)
        {

            cmbSerialOperationType.SelectedIndex = 0;
            long maximumdocumentnumber = (long)clsPublic.MaxDocumentNumberInvoice(Invoice_And_PayReceipt_Type.Invoice_Repository_Exit);
            txtLastDocumentNumber.Text = (maximumdocumentnumber > 0 ? (maximumdocumentnumber - 1).ToString() : "0");
            if (Tag.ToString().ToLower() == Document_Type.New.ToString().ToLower())
            {
                txtDocumentNumber.Enabled = false;
                txtDocumentNumber.Text = clsPublic.MaxDocumentNumberInvoice(Invoice_And_PayReceipt_Type.Invoice_Repository_Exit).ToString();
                maskedTextBox1.English_Date = clsPublic.DefaultInputDate;
                maskedTextBox1.Text = maskedTextBox1.English_Date.ToShortDateString();
            }
            else
            {
                this.ActiveControl = txtDocumentNumber;
                txtDocumentNumber.Focus();
            }

            // The designer sets optProduct.Checked before wiring its CheckedChanged handler, so
            // the by-product layout is applied here by hand.
            optProduct_CheckedChanged(sender, null);
            tblProduct = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.ToList();
        }
        /// <summary>
        /// Loads a document by number from outside the form. ActiveControl must be non-null because
        /// the validator calls Equals on it, and the null sender never equals it, so loading always
        /// proceeds.
        /// </summary>
        public void OpenDocument(long lngDocumentNumber)
        {
            this.ActiveControl = radGridView1;
            txtDocumentNumber.Text = lngDocumentNumber.ToString();
            txtDocumentNumber_Validating(null, null);

        }

        /// <summary>
        /// Rebuilds the grid from the active exit and entry invoices with the typed number and
        /// fills tbsFromBeforeEdit and tbsToBeforeEdit for a later save or delete. It does nothing
        /// while the number box itself is still the active control, or when the text is empty or
        /// "0".
        /// </summary>
        private void txtDocumentNumber_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.ActiveControl.Equals(sender))
            {
                return;
            }
            if (string.IsNullOrEmpty(txtDocumentNumber.Text) || txtDocumentNumber.Text == "0")
            {
                return;
            }

            //-----------اختصاصی---------------


            for (int i = radGridView1.Rows.Count() - 1; i > -1; i--)
            {
                // Rows are deleted from last to first so the remaining indexes stay valid during
                // the loop.
                radGridView1.Rows[i].Delete();
            }
            TblInvoice tbInvoiceKhoroj = null;
            TblInvoice tbInvoiceVorod = null;
            tbInvoiceKhoroj = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(dc => dc.Recycle == 1 && dc.DocumentNumber == long.Parse(txtDocumentNumber.Text) && dc.InvoiceType == (int)Invoice_And_PayReceipt_Type.Invoice_Repository_Exit).FirstOrDefault();
            tbInvoiceVorod = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(dc => dc.Recycle == 1 && dc.DocumentNumber == long.Parse(txtDocumentNumber.Text) && dc.InvoiceType == (int)Invoice_And_PayReceipt_Type.Invoice_Repository_Enter).FirstOrDefault();

            // The OperationTypeID values match what SaveSerial writes: 5 on the exit header and 4
            // on the entry header. A number with no invoices has no headers (the query would read
            // the missing invoice's id and throw before the not-found message below).
            tbsFromBeforeEdit = tbInvoiceKhoroj == null ? null : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.Where(dc => dc.Recycle == 1 && dc.InvoiceID == tbInvoiceKhoroj.InvoiceID && dc.OperationTypeID == 5).FirstOrDefault();
            tbsToBeforeEdit = tbInvoiceVorod == null ? null : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.Where(dc => dc.Recycle == 1 && dc.InvoiceID == tbInvoiceVorod.InvoiceID && dc.OperationTypeID == 4).FirstOrDefault();



            TblSerialMain tbsAfterTransmitBeforeEdit = null;
            if (tbsFromBeforeEdit != null)
            {
                // The entry header is found through its TransferFromSerialMainID link to the exit
                // header, the same link SaveSerial writes.
                tbsAfterTransmitBeforeEdit = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.Where(sm => sm.TransferFromSerialMainID == tbsFromBeforeEdit.SerialMainID).FirstOrDefault();
            }
            // The document counts as missing only when there is neither an exit header nor an
            // entry invoice.
            if (tbsFromBeforeEdit == null && tbInvoiceVorod == null)
            {
                AppMessageBox.Show("سند وارد شده پیدا نشد.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtDocumentNumber.Focus();
                return;
            }
            btnDeleteJaltelin.Enabled = true;
            // The date comes from the exit header when there is one, otherwise from the exit
            // invoice.
            maskedTextBox1.English_Date = tbsFromBeforeEdit != null ? tbsFromBeforeEdit.OperationDate : tbInvoiceKhoroj.InvoiceDate;
            maskedTextBox1.Text = tbsFromBeforeEdit != null ? tbsFromBeforeEdit.OperationDate.ToShortDateString() : tbInvoiceKhoroj.InvoiceDate.ToShortDateString();

            StringBuilder strBSerial = new StringBuilder();

            Int32 intSerialCount = 0;
            int tblInvoiceItem = 0;
            var tblRepos = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.ToList();
            // One grid row per exit invoice detail. The destination is read from the entry invoice
            // detail at the same position, which relies on SaveInvoice adding both lists in grid
            // order. With exit details [P1, P2] and entry details in repositories [R7, R9], the
            // second row gets R9.
            foreach (TblInvoiceDetail invdetail in tbInvoiceKhoroj.TblInvoiceDetails.ToList())
            {
                strBSerial.Clear();
                intSerialCount = 0;
                radGridView1.Rows.AddNew();

                if (tbsAfterTransmitBeforeEdit != null)
                {
                    // Collects the exit header's serial details for this row's product, joined as
                    // "A1,A2,", the same shape the by-product Add writes. The count goes to
                    // clmSerialCount.
                    foreach (TblSerialDetail tbsDetail in tbsFromBeforeEdit.TblSerialDetails.Where(pid => pid.ProductID == invdetail.ProductID && pid.SerialMainID == tbsAfterTransmitBeforeEdit.TransferFromSerialMainID).ToList())
                    {
                        strBSerial.Append(tbsDetail.SerialNumber + ",");
                        intSerialCount += 1;
                    }
                }
                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmSerialCount"].Value = intSerialCount;

                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmQuantity"].Value = invdetail.Quantity;
                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmProductSerial"].Value = invdetail.TblProduct.ProductSerial;
                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmProductName"].Value = invdetail.TblProduct.ProductName;
                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmProductid"].Value = invdetail.ProductID;
                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmSerial"].Value = strBSerial.ToString();
                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmToRepositoryID"].Value = tbInvoiceVorod.TblInvoiceDetails[tblInvoiceItem].RepositoryID;
                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmToRepositoryName"].Value = tblRepos.Where(repid => repid.RepositoryID == tbInvoiceVorod.TblInvoiceDetails[tblInvoiceItem].RepositoryID).FirstOrDefault().RepositoryName;
                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmFromRepositoryID"].Value = invdetail.RepositoryID;
                radGridView1.Rows[radGridView1.Rows.Count - 1].Cells["clmFromRepositoryName"].Value = tblRepos.Where(repid => repid.RepositoryID == invdetail.RepositoryID).FirstOrDefault().RepositoryName;



                tblInvoiceItem++;

            }
            if (tbsAfterTransmitBeforeEdit != null && tbsAfterTransmitBeforeEdit.TblSerialDetails.Any())
            {
                // The destination selector shows the repository of the entry header's first serial
                // detail (a product-only transfer's headers have none).
                ucRepositorySelect1.TblRepositoryInstance = tbsAfterTransmitBeforeEdit.TblSerialDetails.Where(sn => sn.TblSerialMain.OperationTypeID == (int)clsPublic.Serial_Type.VorodeEnteghalAzAnbar).ToList().FirstOrDefault().TblRepository;
                ucRepositorySelect1.txtRepositoryCod.Text = ucRepositorySelect1.TblRepositoryInstance.RepositoryCod.ToString();
                ucRepositorySelect1.txtRepositoryName.Text = ucRepositorySelect1.TblRepositoryInstance.RepositoryName;
                this.ActiveControl = ucRepositorySelect1;
                ucRepositorySelect1.Focus();
            }
        }

        /// <summary>
        /// After a confirmation that defaults to No, marks the loaded document's exit header, its
        /// linked entry header and both invoices with Recycle 3. Missing headers are handled by
        /// finding the invoices through the typed number and type. The closing step then follows
        /// the same options as a save.
        /// </summary>
        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {

            if (AppMessageBox.Show(@"آیا رسید " + lblTitr.Text + @" شماره " + txtDocumentNumber.Text + @" از سیستم حذف شود؟ ", "اخطار...", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
            {
                if (!Core.Db.Save(() =>
                {
                    tbsFromBeforeEdit = Core.Db.Refetch(tbsFromBeforeEdit);
                    tbsToBeforeEdit = Core.Db.Refetch(tbsToBeforeEdit);
                    TblInvoice tbInvoiceKhoroj = null;
                    TblInvoice tbInvoiceVorod = null;
                    if (tbsFromBeforeEdit != null)
                    {
                        tbsFromBeforeEdit.Recycle = 3;
                        // With an exit header loaded, both invoices are found through the two
                        // headers' InvoiceID values.
                        tbInvoiceKhoroj = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(w => w.InvoiceID == tbsFromBeforeEdit.InvoiceID).FirstOrDefault();
                        tbInvoiceVorod = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(w => w.InvoiceID == tbsToBeforeEdit.InvoiceID).FirstOrDefault();
                        if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.Where(tid => tid.TransferFromSerialMainID == tbsFromBeforeEdit.SerialMainID).FirstOrDefault() != null)
                        {
                            (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialMains.Where(tid => tid.TransferFromSerialMainID == tbsFromBeforeEdit.SerialMainID).FirstOrDefault()).Recycle = 3;
                        }
                    }
                    if (tbInvoiceKhoroj != null)
                    {
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(w => w.InvoiceID == tbsFromBeforeEdit.InvoiceID).FirstOrDefault().Recycle = 3;
                    }
                    else
                    {
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(dc => dc.Recycle == 1 && dc.DocumentNumber == long.Parse(txtDocumentNumber.Text) && dc.InvoiceType == (int)Invoice_And_PayReceipt_Type.Invoice_Repository_Exit).FirstOrDefault().Recycle = 3;
                    }
                    if (tbInvoiceVorod != null)
                    {
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(w => w.InvoiceID == tbsToBeforeEdit.InvoiceID).FirstOrDefault().Recycle = 3;
                    }
                    else
                    {
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoices.Where(dc => dc.Recycle == 1 && dc.DocumentNumber == long.Parse(txtDocumentNumber.Text) && dc.InvoiceType == (int)Invoice_And_PayReceipt_Type.Invoice_Repository_Enter).FirstOrDefault().Recycle = 3;
                    }




                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }))
                {
                    return;
                }

                if (clsOption.ShowSuccedMessageAfterSaveOdeEdit)
                {
                    AppMessageBox.Show(".اطلاعات با موفقیت حذف شد", "پیغام سیستم", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                if (clsOption.ClosFormAfterSaveData)
                {
                    this.Dispose();
                }
                else
                {
                    btnCancelJaltelin_Click(sender, null);
                }

            }
        }

        private void ucRepositorySelect1_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// Applies the chosen destination to every grid row, so changing the destination retargets
        /// all rows already in the grid. It does nothing while no repository is selected.
        /// </summary>
        private void ucRepositorySelect1_Leave(object sender, EventArgs e)
        {

            if (ucRepositorySelect1.TblRepositoryInstance == null)
            {
                return;
            }
            foreach (GridViewRowInfo Row in radGridView1.Rows)
            {
                Row.Cells["clmToRepositoryName"].Value = ucRepositorySelect1.TblRepositoryInstance.RepositoryName;
                Row.Cells["clmToRepositoryID"].Value = ucRepositorySelect1.TblRepositoryInstance.RepositoryID;

            }
        }

        /// <summary>
        /// Clears the print flag and closes the form. Both save and delete end here when the form
        /// is not disposed instead.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            bolPrint = false;
            this.Close();
        }

        /// <summary>
        /// Shows the destination-only panel and hides the product panel, shrinking the split
        /// container to 96 and the group box to 237.
        /// </summary>
        private void optSerial_CheckedChanged(object sender, EventArgs e)
        {
            splitContainer1.Height = 96;
            splitContainer1.Panel1Collapsed = false;
            splitContainer1.Panel2Collapsed = true;
            grpSerialAndRepository.Height = 237;

        }

        /// <summary>
        /// Restores the product panel and hides the destination-only panel, growing the split
        /// container to 146 and the group box to 285.
        /// </summary>
        private void optProduct_CheckedChanged(object sender, EventArgs e)
        {
            splitContainer1.Height = 146;
            grpSerialAndRepository.Height = 285;
            splitContainer1.Panel1Collapsed = true;
            splitContainer1.Panel2Collapsed = false;
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel2_Click(object sender, EventArgs e)
        {
            foreach (var a in splitContainer1.Panel2.Controls)
            {
                AppMessageBox.Show(a.ToString());
            }
        }

        /// <summary>
        /// Passes the chosen product's id to the source selector when it gains focus. Nothing
        /// changes if no product is chosen yet.
        /// </summary>
        private void ucRepositoryFrom_Enter(object sender, EventArgs e)
        {
            if (ucProductSelect1.TblProductInstance != null)
            {
                ucRepositoryFrom.ProductID = ucProductSelect1.TblProductInstance.ProductID;
            }
        }

        private void ucRepositoryTo_Enter(object sender, EventArgs e)
        {
            if (ucProductSelect1.TblProductInstance != null)
            {
                ucRepositoryFrom.ProductID = ucProductSelect1.TblProductInstance.ProductID;
            }
        }

        private void btnEditSerial_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Removes the row at intRowIndexForEdit. The button is enabled only after a data-row
        /// double-click, which sets that index, and btnCancel_Click disables it again.
        /// </summary>
        private void btnDeleteSerial_Click(object sender, EventArgs e)
        {
            radGridView1.Rows.Remove(radGridView1.Rows[intRowIndexForEdit]);
            btnCancel_Click(sender, null);
        }

        /// <summary>
        /// Clears the product and repository selectors and the entry boxes, and resets the serial
        /// option, the row index, and the Add button's text and image. It re-enables save, delete
        /// and print. Add, Delete Row and the double-click path reach it as well as the button.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            ucProductSelect1.txtProductName.Focus();
            ucRepositorySelect1.TblRepositoryInstance = ucRepositoryFrom.TblRepositoryInstance = ucRepositoryTo.TblRepositoryInstance = null;
            ucProductSelect1.TblProductInstance = null;
            ucRepositorySelect1.txtRepositoryCod.Text = ucRepositorySelect1.txtRepositoryName.Text = ucRepositoryFrom.txtRepositoryCod.Text = ucRepositoryTo.txtRepositoryName.Text = ucProductSelect1.txtProductName.Text = ucProductSelect1.txtProductSerial.Text = txtDescription.Text = txtQuantity.Text = TxtRowDescription.Text = string.Empty;

            btnAddSerial.Enabled = true;
            intRowIndexForEdit = -1;
            btnAddSerial.Text = "افزودن";
            btnAddSerial.Image = global::BellaVan.Properties.Resources.add2;
            btnDeleteSerial.Enabled = false;
            cmbSerialOperationType.SelectedIndex = 0;
            btnDeleteJaltelin.Enabled = btnSaveJaltelin.Enabled = btnSaveAndPrint.Enabled = true;

        }

        private void frm_Transfer_Serial_Or_Product_InRepository_LocationChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Prints the transfer report. In Print mode the rows come straight from the grid.
        /// Otherwise the document is saved first, and printing stops if that save failed, since a
        /// successful save has already filled transferPrint through SaveInvoice.
        /// </summary>
        private void btnSaveAndPrint_Click(object sender, EventArgs e)
        {
            if (!btnSaveAndPrint.Enabled)
            {
                return;
            }
            if (Tag.ToString().ToLower() == Document_Type.Print.ToString().ToLower())
            {
                var _tblProducts = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblProducts.ToList();
                var TblRepositoriesForRepositoryName = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblRepositories.ToList();
                foreach (GridViewRowInfo item in radGridView1.Rows)
                {
                    transferPrint.Add(new InvoiceFactorDetailsForPrint()
                    {
                        Description = txtDescription.Text,
                        ProductID = long.Parse(item.Cells["clmProductID"].Value.ToString()),
                        ProductCod = _tblProducts.Where(aa => aa.ProductID == long.Parse(item.Cells["clmProductID"].Value.ToString())).FirstOrDefault().ProductCod,
                        ProductName = item.Cells["clmProductName"].Value.ToString(),
                        ProductModel = item.Cells["clmProductSerial"].Value.ToString(),
                        DocumentNumber = long.Parse(txtDocumentNumber.Text),
                        OperationDate = maskedTextBox1.English_Date,
                        RepositoryName = TblRepositoriesForRepositoryName.Where(tp => tp.RepositoryID == int.Parse(item.Cells["clmFromRepositoryID"].Value.ToString())).FirstOrDefault().RepositoryName,
                        To_Repository_Name = TblRepositoriesForRepositoryName.Where(tp => tp.RepositoryID == int.Parse((string)item.Cells["clmToRepositoryID"].Value.ToString())).FirstOrDefault().RepositoryName,
                        RepositoryCod = TblRepositoriesForRepositoryName.Where(tp => tp.RepositoryID == int.Parse(item.Cells["clmFromRepositoryID"].Value.ToString())).FirstOrDefault().RepositoryCod,
                        To_Repository_Cod = TblRepositoriesForRepositoryName.Where(tp => tp.RepositoryID == int.Parse((string)item.Cells["clmToRepositoryID"].Value.ToString())).FirstOrDefault().RepositoryCod,
                        Quantity = decimal.Parse(item.Cells["clmQuantity"].Value != null ? item.Cells["clmQuantity"].Value.ToString() : "1"),
                        RowDescription = item.Cells["clmRowDescription"].Value != null ? item.Cells["clmRowDescription"].Value.ToString() : "",
                        Seriales = item.Cells["clmSerial"].Value != null ? item.Cells["clmSerial"].Value.ToString() : "",
                    });
                }

            }
            else
            {
                btnSaveJaltelin_Click(sender, null);
                if (!bolLastSaveSucceeded)
                {
                    return;
                }
            }
            var reportRegisterNewInvoiceFactor = new Stimulsoft.Report.StiReport();

            reportRegisterNewInvoiceFactor.ResetRenderedState();
            reportRegisterNewInvoiceFactor.Render(false);
            // The report template is read from the Reports folder next to the executable.
            reportRegisterNewInvoiceFactor.Load((Application.StartupPath) + (@"\Reports\rpt_Rep_Trans.mrt"));
            // transferPrint is registered as a business object under the name
            // TblInvoiceDetailsForPrint, used for both name and alias.
            reportRegisterNewInvoiceFactor.RegBusinessObject("TblInvoiceDetailsForPrint", "TblInvoiceDetailsForPrint", transferPrint.ToList());
            // Each header or footer field of the report gets a string variable in its category,
            // taken from the store settings in clsOption.
            Stimulsoft.Report.Dictionary.StiVariable varNationalCod = new Stimulsoft.Report.Dictionary.StiVariable("Header", "NationalCod", typeof(string), clsOption.StoreNationalCod, false);
            Stimulsoft.Report.Dictionary.StiVariable varFooter = new Stimulsoft.Report.Dictionary.StiVariable("Footer", "FactorFooter", typeof(string), clsOption.InvoiceFooterMessage, false);
            Stimulsoft.Report.Dictionary.StiVariable varStoreName = new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreName", typeof(string), clsOption.StoreName, false);
            Stimulsoft.Report.Dictionary.StiVariable varStoreTel = new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreTel", typeof(string), clsOption.StoreTel, false);

            Stimulsoft.Report.Dictionary.StiVariable varStoreFax = new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreFax", typeof(string), clsOption.StoreFax, false);
            Stimulsoft.Report.Dictionary.StiVariable varStoreAddress = new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreAddress", typeof(string), clsOption.StoreAddress, false);
            Stimulsoft.Report.Dictionary.StiVariable varPostalCod = new Stimulsoft.Report.Dictionary.StiVariable("Header", "PostalCod", typeof(string), clsOption.StorePostalCod, false);
            Stimulsoft.Report.Dictionary.StiVariable varStoreWebSite = new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreWebSite", typeof(string), clsOption.StoreWebsite, false);
            Stimulsoft.Report.Dictionary.StiVariable varStoreEmail = new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreEmail", typeof(string), clsOption.StoreEmail, false);
            Stimulsoft.Report.Dictionary.StiVariable varStoreCodes = new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreCodes", typeof(string), clsOption.StoreCodes, false);
            Stimulsoft.Report.Dictionary.StiVariable varStoreNameSubTitle = new Stimulsoft.Report.Dictionary.StiVariable("Header", "StoreNameSubTitle", typeof(string), clsOption.StoreNameSubTitle, false);
            Stimulsoft.Report.Dictionary.StiVariable varInvoiceFooterMessage = new Stimulsoft.Report.Dictionary.StiVariable("Header", "InvoiceFooterMessage", typeof(string), clsOption.InvoiceFooterMessage, false);

            reportRegisterNewInvoiceFactor.Dictionary.Variables.Add(varFooter);
            reportRegisterNewInvoiceFactor.Dictionary.Variables.Add(varNationalCod);
            reportRegisterNewInvoiceFactor.Dictionary.Variables.Add(varStoreNameSubTitle);
            reportRegisterNewInvoiceFactor.Dictionary.Variables.Add(varStoreCodes);
            reportRegisterNewInvoiceFactor.Dictionary.Variables.Add(varStoreFax);
            reportRegisterNewInvoiceFactor.Dictionary.Variables.Add(varStoreEmail);
            reportRegisterNewInvoiceFactor.Dictionary.Variables.Add(varPostalCod);
            reportRegisterNewInvoiceFactor.Dictionary.Variables.Add(varStoreWebSite);
            reportRegisterNewInvoiceFactor.Dictionary.Variables.Add(varStoreName);
            reportRegisterNewInvoiceFactor.Dictionary.Variables.Add(varStoreTel);
            reportRegisterNewInvoiceFactor.Dictionary.Variables.Add(varStoreAddress);
            reportRegisterNewInvoiceFactor.Dictionary.Variables.Add(varStoreTel);
            reportRegisterNewInvoiceFactor.Dictionary.Variables.Add(varInvoiceFooterMessage);
            reportRegisterNewInvoiceFactor.Show();
        }


        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// In Print mode the form becomes read-only: row entry is disabled, the cancel, delete,
        /// delete-row and save buttons are hidden, and the save-and-print button is relabelled and
        /// given a printer image.
        /// </summary>
        private void frm_Transfer_Serial_Or_Product_InRepository_Shown(object sender, EventArgs e)
        {
            if (Tag.ToString().ToLower() == Document_Type.Print.ToString().ToLower())
            {
                pnlRow.Enabled = btnCancel.Visible = pnlbtnDeleteJaltelin.Visible = btnDeleteSerial.Visible = btnSaveJaltelin.Visible = false;
                btnSaveAndPrint.Text = "چاپ";
                btnSaveAndPrint.Image = global::BellaVan.Properties.Resources.printer2;
            }
        }
    }
}
