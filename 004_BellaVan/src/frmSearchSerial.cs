/*
 * Lets the user look up a serial number, or a batch code when the title names a batch, and opens
 * frmSerialList with the matching report. Unless Program.int_Program_Type is 3 or 4, loading fills
 * radGridView1 with the existing-serial list, and each edit of txtSerial refilters it through
 * clsSearchWords.Apply. Enter in the text box, Enter or a double-click in the grid, and the
 * confirm button all end in btnSaveJaltelin_Click. That handler picks its query from the form's
 * Tag, read with ToString, and from words in lblTitr. In program types 3 and 4 the grid is hidden
 * and never filled, so the form acts as a plain input box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace BellaVan
{
    public partial class frmSearchSerial : frmJaltelin
    {
        public frmSearchSerial()
        {
            InitializeComponent();
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // The loop exists only so the catch can rerun the whole body when the user answers
            // Yes. Every other path ends in break, so a normal run makes exactly one pass.
            do
            {
                try
                {
                    // Outside batch mode, the highlighted grid row overrides the typed text, but
                    // only when the grid shows more than two visual rows and the row has a serial
                    // value.
                    if (!lblTitr.Text.Contains("دسته"))
                        if (radGridView1.CurrentView.VisualRows.Count() > 2)
                            if (radGridView1.CurrentRow != null)
                                if (radGridView1.CurrentRow.Cells["clmserialnumber"].Value != null)
                                {
                                    txtSerial.Text = radGridView1.CurrentRow.Cells["clmserialnumber"].Value
                                        .ToString();
                                }


                    var form = new frmSerialList();

                    var result = new List<sp_ImportAndExportSerialReportResult>();
                    var results = new List<sp_BoxTotalResult>();
                    // Batch-detail mode joins the existing-serial list with every box and
                    // serial-detail row in memory. It keeps rows whose box code contains the typed
                    // text, whose box and serial main both have Recycle equal to 1, and whose
                    // store matches. When StoreId is 1, any store with a positive id passes; for
                    // StoreId 3 only rows with StoreID 3 pass.
                    if (Tag.ToString() == "BoxDetailsExitSerial")
                    {
                        var existList = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ExistSerialList(0, 0, 0, 0, 0, null).ToList().ToList();
                        var tb = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBoxes.ToList();
                        var tb2 = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblSerialDetails.ToList();
                        var result11 = from sp_Exist in existList
                                       join tbBox in tb on sp_Exist.BoxCod equals tbBox.BoxCod
                                       join tbSerialDetails in tb2 on tbBox.BoxID equals tbSerialDetails.BoxID
                                       where
                                                sp_Exist.BoxCod.Contains(txtSerial.Text)
                                           && (clsPublic.StoreId == 1 ? sp_Exist.StoreID > 0 : sp_Exist.StoreID == clsPublic.StoreId)
                                           && tbBox.Recycle == 1 && tbSerialDetails.TblSerialMain.Recycle == 1
                                       select new
                                       {
                                           shomareDaftar = sp_Exist.StoreID,
                                           serialMaroof = tbSerialDetails.SerialNumber,
                                           cloumnMaroof = tbSerialDetails.TblProduct.ProductName,
                                           tarikh = tbSerialDetails.TblSerialMain.OperationDate,
                                           mahalMasraf = tbSerialDetails.TblSerialMain.CustomerName,
                                           cod = sp_Exist.BoxCod,
                                           mahalEzam = sp_Exist.StoreName,
                                           TarikhSofaresh = tbSerialDetails.TblSerialMain.OperationSystemDateTime,
                                           Count = tbBox.Count,
                                           ExitCount = 0
                                       };

                        // Distinct compares the anonymous rows by the values of all their
                        // properties, so detail rows repeated by the joins collapse into one.
                        var result1 = result11.Distinct().ToList();
                        form.Tag = clsPublic.NoeGozareshe_Serial.SerialHayeMojod.ToString().ToLower();
                        form.lblTitr.Text = "جزییات مانده شناسه های یک دسته";
                        form.grdSerialList.Columns["clmDocumentNumber"].IsVisible = form.grdSerialList.Columns["clmRowNumber"].IsVisible = form.grdSerialList.Columns["clmDescription"].IsVisible = false;
                        form.grdSerialList.Columns["clmBoxCount"].IsVisible = form.grdSerialList.Columns["clmExitBoxount"].IsVisible = true;
                        if (result1 == null) { AppMessageBox.Show("مشخصاتی برای دسته وارد شده پیدا نشد.", "جستجوی دسته", MessageBoxButtons.OK, MessageBoxIcon.Information); txtSerial.Focus(); break; }
                        form.grdSerialList.DataSource = result1;
                        // The search form hides itself and becomes the owner of the report form.
                        // This branch leaves through break before DialogResult is set further
                        // down.
                        Hide();
                        form.grdReportSerial_1_Row.Visible = false;
                        form.grdSerialList.Visible = true;
                        form.grdSerialList.Dock = DockStyle.Fill;
                        form.btnPrint.Visible = form.btnPrintTotalProduct.Visible = form.btnSaveSerialToFile.Visible = form.btnSendSerialToFactory.Visible = false;
                        form.Show(this);
                        break;
                    }

                    if (Tag.ToString().ToLower() == "listeserial")
                    {
                        if (string.IsNullOrEmpty(txtSerial.Text))
                        {
                            AppMessageBox.Show("شماره سریال کالا وارد نشده است.", "جستجوی سریال", MessageBoxButtons.OK, MessageBoxIcon.Information);

                            break;
                        }
                        // Percent signs and apostrophes are removed and written back into the box,
                        // so the title, the length check and the query all see the same cleaned
                        // text.
                        txtSerial.Text = txtSerial.Text.Replace("%", "").Replace("'", "");
                        form.lblTitr.Text = "وضعیت سریال " + txtSerial.Text;
                        // Batch mode is chosen by the keyword "دسته" in this form's own title. In
                        // batch mode only sp_BoxTotal is queried, and `result` stays an empty
                        // list.
                        if (lblTitr.Text.Contains("دسته"))
                        {
                            // Batch codes are matched by substring, and fewer than five characters
                            // is refused; "AB12" shows the message and returns focus to the text
                            // box.
                            if (txtSerial.Text.Length < 5)
                            {
                                AppMessageBox.Show("حداقل حروف جهت جستجوی دسته 5 حرف میباشد.", "جستجوی دسته", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                txtSerial.Focus();
                                break;
                            }
                            // Each box row is copied with Total recomputed as Count minus
                            // ExitCount; a box with Count 50 and ExitCount 12 shows Total 38.
                            results = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_BoxTotal(0, null, null, null, null).ToList().Where(wh => wh.BoxCod.Contains(txtSerial.Text)).Select(tbx => new sp_BoxTotalResult()
                            {
                                Count = tbx.Count,
                                BoxID = tbx.BoxID,
                                BoxCod = tbx.BoxCod,
                                Total = tbx.Count - tbx.ExitCount,
                                DateOfCreate = tbx.DateOfCreate,
                                DateOfDelivery = tbx.DateOfDelivery,
                                EntryCount = tbx.EntryCount,
                                ExitCount = tbx.ExitCount,
                                StoreID = tbx.StoreID,
                                StoreName = tbx.StoreName
                            }).ToList().ToList();
                            form.Tag = clsPublic.NoeGozareshe_Serial.SerialHayeMojod.ToString().ToLower();
                            form.lblTitr.Text = "وضعیت دسته";
                            form.grdSerialList.Columns["clmDocumentNumber"].IsVisible = form.grdSerialList.Columns["clmRowNumber"].IsVisible = form.grdSerialList.Columns["clmSerialNumber"].IsVisible = form.grdSerialList.Columns["clmDescription"].IsVisible = false;

                            if (results == null || results.Count() == 0)
                            {
                                AppMessageBox.Show("مشخصاتی برای دسته وارد شده پیدا نشد.", "جستجوی دسته", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                txtSerial.Focus();
                                break;
                            }
                        }
                        else
                            result = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ImportAndExportSerialReport(0, 0, 0, 0, 0, txtSerial.Text, null, null).ToList().Select(row => row).ToList();
                        // The serial-not-found message appears only when both lists are empty. In
                        // batch mode an empty `results` has already left the loop, so in practice
                        // this check applies to the serial query.
                        if ((results == null || results.Count() == 0))
                            if ((result == null || result.Count() == 0))
                            {
                                AppMessageBox.Show("مشخصاتی برای سریال وارد شده پیدا نشد..", "جستجوی سریال", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                txtSerial.Focus();
                                break;
                            }
                        // The report title doubles as the mode flag. The batch branch overwrote
                        // "وضعیت سریال …" with "وضعیت دسته", so that text decides which list is
                        // bound.
                        if (!form.lblTitr.Text.Contains("وضعیت دسته"))
                            form.grdSerialList.DataSource = result;
                        else
                            form.grdSerialList.DataSource = results;
                        Hide();
                        form.grdReportSerial_1_Row.Visible = false;
                        form.grdSerialList.Visible = true;
                        form.grdSerialList.Dock = DockStyle.Fill;
                        form.btnPrint.Visible = form.btnPrintTotalProduct.Visible = form.btnSaveSerialToFile.Visible = form.btnSendSerialToFactory.Visible = false;
                        // Load sets the title "جستجو  کد ملی" in program types 3 and 4 when no
                        // batch word is present. This branch therefore applies to those types in
                        // serial mode.
                        if (lblTitr.Text.Contains("ملی"))
                        {
                            form.lblHelp.Visible = true;
                            form.btnAmar2.Text = "چاپ آدرس دفتر پیشخوان";
                        }

                        form.Show(this);
                    }

                    // This is reached after the list-serial branch, or directly when Tag matches
                    // neither known value, in which case nothing is opened.
                    DialogResult = DialogResult.OK;
                    break;
                }
                catch (Exception ex)
                {
                    // Answering Yes reruns the loop from the top with the current text; any other
                    // answer ends it.
                    if (AppMessageBox.Show(this, "اشکالی در گزارش رخ داده است.آیا مجددا تلاش میکنید؟\n" + ex.Message, "اخطار...",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                        continue;
                    break;
                }
            } while (true);
        }

        private void frmSearchSerial_Load(object sender, EventArgs e)
        {
            // Focusing the box here and also assigning ActiveControl makes txtSerial the control
            // that has focus once the form appears.
            txtSerial.Focus();
            ActiveControl = txtSerial;

            // This applies the grid filter once with the initial text; in program types 3 and 4
            // the call returns at once.
            txtSerial_TextChanged(sender, null);

            // Types 3 and 4 relabel and resize the columns and double the search panel's height
            // (52 becomes 104). They then hide the grid and shrink the form to 270 pixels high.
            // They return before any data is loaded, so the grid stays empty.
            if (Program.int_Program_Type == 3 || Program.int_Program_Type == 4)
            {
                radGridView1.Columns["clmSerialNumber"].HeaderText = "شناسه";
                radGridView1.Columns["clmproductname"].HeaderText = "نوع خدمت";
                radGridView1.Columns["clmBoxName"].IsVisible = radGridView1.Columns["clmRowNumber"].IsVisible = true;
                radGridView1.Columns["clmRepositoryName"].IsVisible = false;
                radGridView1.Columns["clmproductname"].Width = 190;
                radGridView1.Columns["clmBoxName"].Width = 250;
                radGridView1.Columns["clmRowNumber"].Width = 80;
                panelHeaderFooterBody2.Height = panelHeaderFooterBody2.Height + panelHeaderFooterBody2.Height;

                if (!lblTitr.Text.Contains("دسته")) lblTitr.Text = "جستجو  کد ملی";
                txtSerial.Font = new Font("Tahoma", 20);
                radGridView1.Visible = false;
                this.Height = 270;
                // This centres the form in the primary screen's working area; a 1366-pixel-wide
                // area and a 629-pixel form give x = 368.
                this.Location = new Point((Screen.PrimaryScreen.WorkingArea.Width - Width) / 2, (Screen.PrimaryScreen.WorkingArea.Height - Height) / 2);

                return;
            }
            // Both the serial and the typed text pass through clsSearchWords.Fold before the
            // substring test. Only the seven fields the designer columns bind to are projected.
            var result = clsPublic.BellaVanRepositorydbmlDataContextInstance.sp_ExistSerialList(0, 0, 0, 0, 0, null).ToList().Where(row =>
                   (clsSearchWords.Fold(row.SerialNumber).Contains(clsSearchWords.Fold(txtSerial.Text)))).Select(row =>
                       new
                       {
                           row.ProductID,
                           row.SerialNumber,
                           row.ProductName,
                           row.RepositoryName,
                           row.BoxCod,
                           row.RowIndex,
                           row.StoreName
                       }
                    ).ToList();

            radGridView1.DataSource = result;
        }

        #region Event

        private void btnExitJaltelin_Click(object sender, EventArgs e)
        {
            Close();
        }


        private void radGridView1_TextChanged(object sender, EventArgs e)
        {

        }

        private void txtSerial_TextChanged(object sender, EventArgs e)
        {
            // In types 3 and 4 the grid is hidden and unloaded, so filtering is skipped.
            if (Program.int_Program_Type == 3 || Program.int_Program_Type == 4)
                return;
            #region code 22/10/2015 
            //multi column filter
            // clmserialnumber - clmproductname - clmRepositoryName
            clsSearchWords.Apply(radGridView1, txtSerial.Text
                , "clmSerialNumber", "clmProductName", "clmRepositoryName");
            #endregion

            // After filtering, the columns are refitted and the last column in the collection is
            // best-fitted to its content.
            radGridView1.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            radGridView1.Columns[radGridView1.Columns.Count - 1].BestFit();
            radGridView1.EnableFiltering = true;
        }

        private void radGridView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Enter in the grid acts like a double-click; the double-click handler never reads its
            // event args, so passing null is fine.
            if (e.KeyCode == Keys.Return)
                radGridView1_CellDoubleClick(sender, null);
        }


        private void radGridView1_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            // With a current row holding a serial, the value is copied into txtSerial and confirm
            // runs as if the button had been pressed.
            if (radGridView1.CurrentRow == null) return;
            if (radGridView1.CurrentRow.Cells["clmserialnumber"].Value != null)
            {
                txtSerial.Text = radGridView1.CurrentRow.Cells["clmserialnumber"].Value.ToString();
                btnSaveJaltelin_Click(sender, null);
            }
        }

        private void frmSearchSerial_Shown(object sender, EventArgs e)
        {
            radGridView1.CurrentView.VisualRows.Count();
        }

        private void lblTitr_Click(object sender, EventArgs e)
        {
            // Shows the grid's current visual-row count, the same figure the confirm handler
            // compares with 2.
            AppMessageBox.Show(radGridView1.CurrentView.VisualRows.Count() + "");
        }

        private void lblSearch_Click(object sender, EventArgs e)
        {
            #region code 22/10/2015 
            // Runs the same filter and refit as txtSerial_TextChanged, but without the
            // program-type check, so it also runs in types 3 and 4.
            clsSearchWords.Apply(radGridView1, txtSerial.Text
                 , "clmSerialNumber", "clmProductName", "clmRepositoryName");


            //multi column filter
            // clmserialnumber - clmproductname - clmRepositoryName

            radGridView1.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            radGridView1.Columns[radGridView1.Columns.Count - 1].BestFit();
            radGridView1.EnableFiltering = true;
            #endregion

        }
        private void txtSerial_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is the Enter key, which triggers the same confirm path as the button.
            if (e.KeyChar == (char)13)
                btnSaveJaltelin_Click(sender, null);
        }
        #endregion
    }
}
