/*
 * Manages the list of invoice print layouts: on load it fills the grid from TblInvoiceForPrints
 * ordered by RowIndex and proposes the next free layout number. Clicking a row loads that record
 * into _TblInvoiceForPrintBeforeEdit and the text boxes, and the arrow cells move rows up or down.
 * Save inserts a new record when the edited record's PrintID is 0; otherwise it updates it and
 * writes the grid order back as RowIndex values. Save and delete run inside Db.Save and refetch
 * the edited record first, and Cancel rebinds the grid and clears the inputs.
 */
using System;
using System.Data.Linq;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using BellaVan.Core;

namespace BellaVan.Definition
{
    public partial class frmPrintInvoiceLayout : frmJaltelin
    {
        /// <summary>
        /// Record being edited, shared by the click, save and delete handlers; Save treats a
        /// PrintID of 0 as a new record to insert.
        /// </summary>
        public TblInvoiceForPrint _TblInvoiceForPrintBeforeEdit = new TblInvoiceForPrint();


        public frmPrintInvoiceLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prefills the inputs from an existing record and enables delete. The Load handler runs
        /// later and overwrites txtFileNameIndex with the next free number.
        /// </summary>
        public frmPrintInvoiceLayout(TblInvoiceForPrint TblInvoiceForPrintBeforeEdit)
        {
            InitializeComponent();
            _TblInvoiceForPrintBeforeEdit = TblInvoiceForPrintBeforeEdit;
            txtFileNameIndex.Text = _TblInvoiceForPrintBeforeEdit.FileNameIndex.ToString();
            txtPrintLabel.Text = _TblInvoiceForPrintBeforeEdit.PrintLable;
            txtRowIndex.Text = _TblInvoiceForPrintBeforeEdit.RowIndex.ToString();
            btnDeleteJaltelin.Enabled = true;
        }


        /// <summary>
        /// Returns the highest stored FileNameIndex plus one, so a maximum of 7 gives 8. A maximum
        /// of 0, or any exception from the query, gives 1.
        /// </summary>
        long MaxFileNameIndex()
        {
            long maxID = 0;
            try
            {
                maxID = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceForPrints.Max(mx => mx.FileNameIndex);
                if (maxID != 0)
                    maxID = maxID + 1;
                else
                    maxID = 1;
            }
            catch (Exception)
            {
                maxID = 1;
            }
            return maxID;
        }

        /// <summary>
        /// Refreshes the arrow images and row numbers and needs at least one row. The first row
        /// shows only a down arrow and the last only an up arrow; a single row ends with only the
        /// up arrow, because the last-row lines run second. Middle rows get both arrows and
        /// clmRowIndex = position + 1, so with 4 rows, rows 1 and 2 become 2 and 3. The first and
        /// last rows keep their loaded numbers.
        /// </summary>
        private void ImageShow()
        {
            grdPreInvoiceList.Rows[0].Cells["clmchangeUp"].Value = null;
            grdPreInvoiceList.Rows[0].Cells["clmChangeDown"].Value = BellaVan.Properties.Resources.arrow_down_blue;
            grdPreInvoiceList.Rows[grdPreInvoiceList.Rows.Count() - 1].Cells["clmChangeDown"].Value = null;
            grdPreInvoiceList.Rows[grdPreInvoiceList.Rows.Count() - 1].Cells["clmchangeUp"].Value = BellaVan.Properties.Resources.arrow_up_green;

            for (int i = 0; i < grdPreInvoiceList.Rows.Count() - 1; i++)
            {
                if (grdPreInvoiceList.Rows[i].Index > 0 &&
                    grdPreInvoiceList.Rows[i].Index < grdPreInvoiceList.Rows.Count() - 1)
                {
                    grdPreInvoiceList.Rows[i].Cells["clmchangeUp"].Value = BellaVan.Properties.Resources.arrow_up_green;
                    grdPreInvoiceList.Rows[i].Cells["clmChangeDown"].Value = BellaVan.Properties.Resources.arrow_down_blue;
                    grdPreInvoiceList.Rows[i].Cells["clmRowIndex"].Value = i + 1;
                }
            }
        }

        private void grdPreInvoiceList_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Arrows are refreshed after each added row, so the current last row is always marked
        /// correctly while the list grows.
        /// </summary>
        private void frmPrintInvoiceLayout_Load(object sender, EventArgs e)
        {
            txtFileNameIndex.Text = MaxFileNameIndex().ToString();

            foreach (var getData in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceForPrints.OrderBy(od => od.RowIndex))
            {
                grdPreInvoiceList.Rows.AddNew();
                grdPreInvoiceList.Rows[grdPreInvoiceList.Rows.Count() - 1].Cells["clmPrintID"].Value = getData.PrintID;
                grdPreInvoiceList.Rows[grdPreInvoiceList.Rows.Count() - 1].Cells["clmRowIndex"].Value = getData.RowIndex;
                grdPreInvoiceList.Rows[grdPreInvoiceList.Rows.Count() - 1].Cells["clmPrintLable"].Value = getData.PrintLable;
                grdPreInvoiceList.Rows[grdPreInvoiceList.Rows.Count() - 1].Cells["clmFile_Index"].Value = getData.FileNameIndex;
                ImageShow();
            }
        }


        /// <summary>
        /// Rejects an empty or "0" layout number. It also rejects numbers above 250, which keeps
        /// the later byte.Parse calls within byte range. Returning false from the Db.Save callback
        /// ends the save without submitting.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtFileNameIndex.Text) || txtFileNameIndex.Text == "0")
            {
                AppMessageBox.Show("شماره طرح فاکتور وارد نشده است.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (!string.IsNullOrEmpty(txtFileNameIndex.Text) && int.Parse(txtFileNameIndex.Text) > 250)
            {
                AppMessageBox.Show("حداکثر شماره طرح فاکتور 250 میباشد.", "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                txtFileNameIndex.Focus();
                return;
            }

            // Db.Save reports failure through its result, so the edited record is refetched only
            // on that path.
            if (!Db.Save(() =>
            {
                _TblInvoiceForPrintBeforeEdit = Db.Refetch(_TblInvoiceForPrintBeforeEdit);

               // Insert path: refuses a FileNameIndex already in the table, then queues the new
               // record and makes sure its design file exists.
               if (_TblInvoiceForPrintBeforeEdit.PrintID==0)
                {
                    if (clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceForPrints.Where(inx => inx.FileNameIndex == Convert.ToInt32(txtFileNameIndex.Text)).Count()>0)
                    {
                        AppMessageBox.Show("این شماره فایل قبلا وارد شده است یک شماره دیگر را انتخاب کنید.", "فایل تکراری", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                    grdPreInvoiceList.CurrentRow.Cells["clmRowIndex"].Value = txtFileNameIndex.Text;
                    grdPreInvoiceList.CurrentRow.Cells["clmPrintLable"].Value = txtPrintLabel.Text;
                    TblInvoiceForPrint getData = new TblInvoiceForPrint()
                    {
                        FileNameIndex = byte.Parse(txtFileNameIndex.Text),
                        PrintLable = txtPrintLabel.Text,
                        RowIndex = byte.Parse(txtRowIndex.Text),
                    };
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceForPrints.InsertOnSubmit(getData);

                    clsInvoiceLayout.EnsureDesignFile(txtFileNameIndex.Text);
                }
                else
                {
                    _TblInvoiceForPrintBeforeEdit.PrintLable = txtPrintLabel.Text;
                    _TblInvoiceForPrintBeforeEdit.RowIndex = byte.Parse(txtRowIndex.Text);
                    _TblInvoiceForPrintBeforeEdit.FileNameIndex = byte.Parse(txtFileNameIndex.Text);
                    for (byte i = 0; i < grdPreInvoiceList.Rows.Count() - 1; i++)
                    {
                        
                        var Getdata = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceForPrints.Where(vid =>
                                vid.PrintID ==
                                Convert.ToInt32(grdPreInvoiceList.Rows[i].Cells["clmPrintID"].Value.ToString()))
                            .FirstOrDefault();
                        Getdata.RowIndex = i;
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                    }
                }
                clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                return true;
            }))
            {
                _TblInvoiceForPrintBeforeEdit = Db.Refetch(_TblInvoiceForPrintBeforeEdit);
                return;
            }
        }
        private void txtFileNameIndex_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
        /// <summary>
        /// Returns the form to new-record mode: delete is disabled, the inputs are cleared, shared
        /// data is reset through Db.ResetShared, and the grid is rebound by RowIndex. Finally the
        /// next free layout number is filled in again.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            btnDeleteJaltelin.Enabled = false;

            txtFileNameIndex.Text = "";
            txtPrintLabel.Text = "";
            txtRowIndex.Text = "";
            Db.ResetShared();
            grdPreInvoiceList.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceForPrints.OrderBy(od => od.RowIndex).ToList();
            txtFileNameIndex.Text = MaxFileNameIndex().ToString();
        }

        /// <summary>
        /// Deletes only after a Yes answer, with No as the default button. The form is then reset
        /// through the cancel handler, even when the user answers No. Only a failed Db.Save returns
        /// before that reset.
        /// </summary>
        private void btnDeleteJaltelin_Click(object sender, EventArgs e)
        {
            if (_TblInvoiceForPrintBeforeEdit != null &&
                AppMessageBox.Show("آیا این طرح فاکتور را حذف میکنید؟", "حدف طرح فاکتور", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                if (!Db.Save(() =>
                {
                    // The record is refetched first so that DeleteOnSubmit gets the copy held by
                    // the shared data context.
                    _TblInvoiceForPrintBeforeEdit = Db.Refetch(_TblInvoiceForPrintBeforeEdit);

                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceForPrints.DeleteOnSubmit(_TblInvoiceForPrintBeforeEdit);
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();
                }))
                {
                    return;
                }
                AppMessageBox.Show("طرح فاکتور با موفقیت حذف شد.", "حذف طرح فاکتور", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            btnCancelJaltelin_Click(sender, null);
        }

        /// <summary>
        /// A row with a PrintID loads that record into the inputs and the edited-record field. A
        /// click on an arrow cell then moves the current row: down only if it is not last, up only
        /// if it is not first. The move changes only the grid; the new order reaches the database
        /// only through the update path of Save.
        /// </summary>
        private void grdPreInvoiceList_CellClick(object sender, GridViewCellEventArgs e)
        {
            if (grdPreInvoiceList.CurrentRow.Cells["clmPrintID"].Value != null)
            {
                var pId = Convert.ToInt32(grdPreInvoiceList.CurrentRow.Cells["clmPrintID"].Value.ToString());
                _TblInvoiceForPrintBeforeEdit = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblInvoiceForPrints
                    .Where(pid => pid.PrintID == pId).FirstOrDefault();

                txtFileNameIndex.Text = _TblInvoiceForPrintBeforeEdit.FileNameIndex.ToString();
                txtPrintLabel.Text = _TblInvoiceForPrintBeforeEdit.PrintLable;
                txtRowIndex.Text = _TblInvoiceForPrintBeforeEdit.RowIndex.ToString();
            }

            if (e.Column.Name == "clmChangeDown")
                if (grdPreInvoiceList.Rows.Count() - 1 > grdPreInvoiceList.CurrentRow.Index)
                {
                    grdPreInvoiceList.Rows.Move(grdPreInvoiceList.CurrentRow.Index, grdPreInvoiceList.CurrentRow.Index + 1);
                }

            if (e.Column.Name == "clmchangeUp")
                if (grdPreInvoiceList.CurrentRow.Index > 0)
                {
                    grdPreInvoiceList.Rows.Move(grdPreInvoiceList.CurrentRow.Index, grdPreInvoiceList.CurrentRow.Index - 1);
                }

            // ImageShow runs after every click so that arrows and numbers match the row positions
            // after a move.
            btnDeleteJaltelin.Enabled = true;
            ImageShow();
        }

        /// <summary>
        /// F2 works as a shortcut for Save, but only while the Save button is enabled; the handler
        /// is called with null event args.
        /// </summary>
        private void frmPrintInvoiceLayout_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2 && btnSaveJaltelin.Enabled)
            {
                btnSaveJaltelin_Click(sender, null);
            }
        }
    }
}
