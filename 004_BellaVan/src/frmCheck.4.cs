/*
 * Event handlers for a cheque grid (grdListeCheck) on frmCheck. When a due-date cell is validated,
 * the row is measured against TarikheShoroeRaseChek through clsCheckInstance.Rase_Check_Date. The
 * result and its day count go back into the row, and RefreshTotals then reads that day count to
 * split the amount totals. When rows change, every row with a usable date is passed as a list to
 * the list overload of Rase_Check_Date, and the combined result fills lblRaseCheckDate.
 * lblListeAsnad_Click loads cheques from the data context that are not already in the grid, shows
 * them in frmListeAsnad and copies the selected ones into the grid's trailing row. It then appends
 * a new empty row each time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.Themes;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using BellaVan;
using BellaVan.Classes;
using ObvaVo.Windows;

namespace BellaVan
{
    public partial class frmCheck : frmJaltelin
    {
        private void grdListeCheck_RowsChanging(object sender, Telerik.WinControls.UI.GridViewCollectionChangingEventArgs e)
        {
           

        }
        private void grdListeCheck_CellValidated(object sender, Telerik.WinControls.UI.CellValidatedEventArgs e)
        {
            // The handler exits only when e.Row is null; everything after it reads
            // grdListeCheck.CurrentRow instead.
            if (e.Row == null)
                return;
            // The due date is used only if its text is exactly ten characters long and contains no
            // "_". Otherwise the row's clmRaseChek and clmTedadRozeCheck cells keep their old
            // values.
            if (grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value != null && grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value.ToString().Length == 10 && !grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value.ToString().Contains("_"))
            {
                // Arabic and Latin comma separators are stripped before parsing, so "1,250,000"
                // becomes 1250000. A null amount counts as 0.
                TblCheck checkItem = new TblCheck()
                {
                    Amount = grdListeCheck.CurrentRow.Cells["clmMablagh"].Value == null ? 0 : Int64.Parse(grdListeCheck.CurrentRow.Cells["clmMablagh"].Value.ToString().Replace("،", "").Replace(",", "")),
                    CheckDate = DateTime.Parse(grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value.ToString())
                };
                // This is the single-cheque overload. Its date goes into clmRaseChek, and its day
                // distance from TarikheShoroeRaseChek goes into clmTedadRozeCheck, which
                // RefreshTotals later compares against the string "0".
                DateTime raseCheck = clsCheckInstance.Rase_Check_Date(TarikheShoroeRaseChek, checkItem);
                grdListeCheck.CurrentRow.Cells["clmRaseChek"].Value = raseCheck.ToShortDateString();
                // TotalDays is written as text without rounding, so any time-of-day difference in
                // TarikheShoroeRaseChek leaves a fractional value here.
                grdListeCheck.CurrentRow.Cells["clmTedadRozeCheck"].Value = (raseCheck - TarikheShoroeRaseChek).TotalDays.ToString();
                DateTime tarikhSarResid = DateTime.Parse(grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value.ToString());
                // The "dddd" format gives the weekday name in the current culture. Only Friday is
                // painted red.
                lblRozeHafte.Text = tarikhSarResid.ToString("dddd");
                if (tarikhSarResid.DayOfWeek == DayOfWeek.Friday)
                    lblRozeHafte.ForeColor = Color.Red;
                else
                    lblRozeHafte.ForeColor = Color.Black;
            }
            // Any exception thrown while totalling is ignored here, so cell validation always
            // finishes.
            try
            {
                RefreshTotals();
            }
            catch
            {
            }
        }

        private void grdListeCheck_RowsChanged(object sender, Telerik.WinControls.UI.GridViewCollectionChangedEventArgs e)
        {
            // With no rows, lblRaseCheckDate keeps whatever text it had.
            if (grdListeCheck.Rows.Count() == 0)
                return;

            // Only rows that pass the same ten-character, no-"_" date test used in CellValidated
            // are included.
            List<TblCheck> currentCheckList = new List<TblCheck>();
            foreach (GridViewRowInfo grdRow in grdListeCheck.Rows)
            {
                if (grdRow.Cells["clmTarikheSarResid"].Value != null && grdRow.Cells["clmTarikheSarResid"].Value.ToString().Length == 10 && !grdRow.Cells["clmTarikheSarResid"].Value.ToString().Contains("_"))
                {
                    currentCheckList.Add(new TblCheck()
                    {
                        Amount = grdRow.Cells["clmMablagh"].Value == null ? 0 : Int64.Parse(grdRow.Cells["clmMablagh"].Value.ToString().Replace("،", "").Replace(",", "")),
                        CheckDate = DateTime.Parse(grdRow.Cells["clmTarikheSarResid"].Value.ToString())
                    });
                }
            }
            // The list overload returns a nullable date. When it returns null, the label shows the
            // fixed text "نقدی" and no day count.
            DateTime? raseChek = clsCheckInstance.Rase_Check_Date(TarikheShoroeRaseChek, currentCheckList);
            if (raseChek == null)
                lblRaseCheckDate.Text = "نقدی";
            else
                lblRaseCheckDate.Text = raseChek.Value.ToShortDateString();
            // The day count is measured from TarikheShoroeRaseChek cut to midnight through a
            // ToShortDateString round trip. The cast to long truncates it, and it is then written
            // out in Persian words.
            if (raseChek != null)
              lblRaseCheckDate.Text += " " + Persian_Number_To_String.GET_Number_To_PersianString(((long)(raseChek.Value - DateTime.Parse(TarikheShoroeRaseChek.ToShortDateString())).TotalDays).ToString()) + "روز ";
        }

        private void grdListeCheck_CurrentRowChanged(object sender, Telerik.WinControls.UI.CurrentRowChangedEventArgs e)
        {
            // No totals are recomputed when the grid gets its first current row.
            if (e.OldRow == null)
                return;
            RefreshTotals();
         }

        /// <summary>
        /// Totals are built in three groups: rows whose clmTedadRozeCheck text is not "0", rows
        /// where it is "0", and both together. Rows with a null amount or null day count are left
        /// out of every group. For example, rows of 100 with "12" and 50 with "0" give 100 with one
        /// item, 50 with one item, and 150 with two items.
        /// </summary>
        private void RefreshTotals()
        {
            //محاسبه کردن مقادیر جمع ستون ها
            decimal dcmJameAsnadTarikheAyande = (from sm in grdListeCheck.Rows where sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null && sm.Cells["clmTedadRozeCheck"].Value.ToString() != "0" select long.Parse(sm.Cells["clmMablagh"].Value.ToString())).Sum();
            int jameCheckTarikheAyand = (from sm in grdListeCheck.Rows where sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null && sm.Cells["clmTedadRozeCheck"].Value.ToString() != "0" select long.Parse(sm.Cells["clmMablagh"].Value.ToString())).Count();
            // The sum is formatted "#,0" in the Farsi culture. The count in Persian words and
            // "فقره" are appended only when the count is above zero.
            lblJameAsnadeTarikhAyande.Text = dcmJameAsnadTarikheAyande.ToString("#,0", clsPublic.farsi_Languege_Culture) + (jameCheckTarikheAyand > 0 ? "   " + Classes.Persian_Number_To_String.GET_Number_To_PersianString(jameCheckTarikheAyand.ToString()) + "فقره" : "");
            //محاسبه کردن مقادیر جمع ستون ها
            decimal dcmJameAsnadTarikheGozashte = (from sm in grdListeCheck.Rows where sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null && sm.Cells["clmTedadRozeCheck"].Value.ToString() == "0" select long.Parse(sm.Cells["clmMablagh"].Value.ToString())).Sum();
            int jameCheckTarikhGozashte = (from sm in grdListeCheck.Rows where sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null && sm.Cells["clmTedadRozeCheck"].Value.ToString() == "0" select long.Parse(sm.Cells["clmMablagh"].Value.ToString())).Count();
            lblJameAsnadeTarikhGozashte.Text = dcmJameAsnadTarikheGozashte.ToString("#,0", clsPublic.farsi_Languege_Culture) + (jameCheckTarikhGozashte > 0 ? "   " + Classes.Persian_Number_To_String.GET_Number_To_PersianString(jameCheckTarikhGozashte.ToString()) + "فقره" : "");
            //محاسبه کردن مقادیر جمع ستون ها
            int jameCheckTarikh = (from sm in grdListeCheck.Rows where sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null select long.Parse(sm.Cells["clmMablagh"].Value.ToString())).Count();
            decimal dcmJameKoleAsnad = (from sm in grdListeCheck.Rows where sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null select long.Parse(sm.Cells["clmMablagh"].Value.ToString())).Sum();
            lblJameKoleAsnad.Text = dcmJameKoleAsnad.ToString("#,0", clsPublic.farsi_Languege_Culture) + (jameCheckTarikh > 0 ? "   " + Classes.Persian_Number_To_String.GET_Number_To_PersianString(jameCheckTarikh.ToString()) + "فقره" : "");
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        private void grdListeCheck_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Any key press hides the cheque error label.
            if (lblCheckErrorShow.Visible)
                lblCheckErrorShow.Visible = false;

            // Page Up opens the cheque list, but only for the two NoeChek values checked here.
            if (e.KeyCode == Keys.Prior)
            {
                if (_noeChek == EnumarationAccount.NoeChek.PardakhtAsnadeMoshtari || _noeChek == EnumarationAccount.NoeChek.GozashtaneChekBeHesab)
                    lblListeAsnad_Click(sender, null);
            }
        }

        private void frmCheck_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Only Add_New mode (the receipt's Save_Mode, read by value) asks before closing. Yes
                // saves, No disposes the form without moving any selected cheque, and Cancel keeps it open.
                Enumaration.Document_Type mode;
                // If Tag does not parse, no prompt is shown and Escape falls through to the F2
                // test below, which does nothing.
                if (Enum.TryParse(Convert.ToString(this.Tag), true, out mode) && mode == Enumaration.Document_Type.Add_New)
                {
                    DialogResult dr = AppMessageBox.Show("آیا اطلاعات وارد شده مورد تایید است.\nدر صورت انتخاب گزینه خیر هیچ کدام از اسنادی که انتخاب کرده اید منتقل نمیشود.", "خروج", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                    if (dr == DialogResult.Yes)
                    {
                        btnSaveJaltelin_Click(sender, null);
                    }
                    else if (dr == DialogResult.No)
                    {
                        this.Dispose();
                    }
                    return;
                }
            }
            // F2 saves in every mode, including when the Escape prompt was skipped.
            if (e.KeyCode == Keys.F2)
            {
                btnSaveJaltelin_Click(sender, null);
            }
        }
        private void grdListeCheck_KeyPress(object sender, KeyPressEventArgs e)
        {
            
        }
        private void grdListeCheck_KeyDown(object sender, KeyEventArgs e)
        {
        }
        private void lblListeAsnad_Click(object sender, EventArgs e)
        {
            frmListeAsnad clsListeAsnad = new frmListeAsnad(TarikheShoroeRaseChek);
            clsListeAsnad.lblTitrJaltelin.Text = "لیست اسناد دریافتنی موجود";
            
            // These are the IDs of cheques already in the grid, ignoring null and "0". The query
            // below uses them to exclude those cheques from the list it offers.
            List<double> CheckInList = new List<double>();

            foreach (var item in grdListeCheck.Rows.Where(cl => cl.Cells["clmCheckID"].Value != null && cl.Cells["clmCheckID"].Value.ToString() != "0").ToList())
            {
                CheckInList.Add(double.Parse(item.Cells["clmCheckID"].Value.ToString()));
            }
            // Only cheques whose account has Recycle equal to 1 and whose status is 1, 5, 15 or 6
            // are offered. TedadRozeCheck is their day distance from TarikheShoroeRaseChek at
            // midnight.
            var attChecksReceive = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblChecks.Where(r1 => r1.TblAccountDetail.TblAccount.Recycle == 1 && (r1.TblCheckStatus.CheckStatus == 1 || r1.TblCheckStatus.CheckStatus == 5 || r1.TblCheckStatus.CheckStatus == 15 || r1.TblCheckStatus.CheckStatus == 6) && !CheckInList.Contains(r1.CheckID)).Select(r1 => new 
            {
                r1.Jari,
                r1.AccountDetailsID,
                r1.Amount,
                r1.BankId,
                r1.BranchCode,
                r1.BranchName,
                r1.CheckDate,
                r1.CheckID,
                r1.CheckNumber,
                r1.CheckType,
                r1.Description,
                CustomerID = r1.TblAccountDetail.TblAccount.CustomerID,
                CustomerName = r1.TblAccountDetail.TblAccount.TblCustomer.CustomerName,
                DocumentNumber = r1.TblAccountDetail.TblAccount.DocumentNumber,
                AccountDate = r1.TblAccountDetail.TblAccount.AccountDate,
                TedadRozeCheck = (r1.CheckDate - DateTime.Parse(this.TarikheShoroeRaseChek.ToShortDateString())).TotalDays
            }).ToList();
            clsListeAsnad.grdListeCheck.DataSource = attChecksReceive;
            if (clsListeAsnad.ShowDialog(this) == DialogResult.OK)
            {
                // The read-only check runs only after the user confirms the dialog. In that case
                // nothing is copied, and FillSayadIds and the focus reset below are also skipped.
                if (this.Tag != null)
                {
                    if (this.Tag.ToString() == (ObvaVo.Windows.Enumaration.Document_Type.ReadOnly).ToString())
                    {
                        AppMessageBox.Show("در هنگام مشاهده سند امکان اضافه کردن چک جدید به لیست وجود ندارد.", "شما در وضعیت مشاهده سند هستید.", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
                // Only dialog rows whose clmSelect value converts to true are copied.
                foreach (GridViewRowInfo item in clsListeAsnad.grdListeCheck.Rows.Where(clm => Convert.ToBoolean(clm.Cells["clmSelect"].Value)))
                {
                    bolFirstValidate = true;
                    // A selected cheque is skipped if its ID text already appears in the grid, so
                    // repeated selections are never added twice.
                    if (grdListeCheck.Rows.Where(cl => cl.Cells["clmCheckID"].Value != null && cl.Cells["clmCheckID"].Value.ToString() == item.Cells["clmCheckID"].Value.ToString()).Count() == 0)
                    {
                        // Values are written into the grid's last row, the empty trailing row.
                        // AddNew then creates a fresh empty row for the next cheque.
                        grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["clmshomareCheck"].Value = item.Cells["clmshomareCheck"].Value;
                        grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["clmCheckID"].Value = item.Cells["clmCheckID"].Value;
                        grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["clmJarieCheck"].Value = item.Cells["clmJarieCheck"].Value;
                        grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["clmMablagh"].Value = item.Cells["clmMablagh"].Value;
                        grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["BankId"].Value = item.Cells["BankId"].Value;
                        // The due date is rewritten in the current culture's short date format.
                        grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["clmTarikheSarResid"].Value = DateTime.Parse(item.Cells["clmTarikheSarResid"].Value.ToString()).ToShortDateString();
                        grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["CodeShobe"].Value = item.Cells["CodeShobe"].Value;
                        grdListeCheck.Rows.AddNew();
                    }
                }
            }
            // When the dialog is cancelled, FillSayadIds and the focus reset still run.
            FillSayadIds();
            // Focus moves to the last (empty) row at the clmRadif column, with only that row
            // selected.
            grdListeCheck.CurrentRow = grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1];
            grdListeCheck.CurrentColumn = grdListeCheck.Columns["clmRadif"];
            grdListeCheck.ClearSelection();
            grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].IsSelected = true;
            grdListeCheck.CurrentRow.Cells["clmRadif"].IsSelected = true;
            bolFirstValidate = true;
        }
        private void grdListeCheck_UserDeletedRow(object sender, GridViewRowEventArgs e)
        {
            // At least one row is kept, because lblListeAsnad_Click writes copied cheques into the
            // last existing row.
            if (grdListeCheck.Rows.Count() == 0)
                grdListeCheck.Rows.AddNew();
        }
    }
}
