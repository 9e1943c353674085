/*
 * Validates edits in the check list grid (grdListeCheck) and, for a check number, looks it up in
 * TblChecks through the shared data context. Document types passed in through Tag can skip all
 * checks. The bolFirstValidate field links successive calls: most rejections set it, and the next
 * validation pass is then cancelled once and the flag cleared. A due date cell must hold eight
 * digits that parse as a date. A check number is compared with the other rows and then handled
 * according to _noeChek: either it warns about checks already on record, or it finds one existing
 * check and copies its details into the row.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using BellaVan.Classes;

namespace BellaVan
{
    public partial class frmCheck : frmJaltelin
    {
      
        /// <summary>
        /// Setting e.Cancel to true keeps the cell in edit mode with the rejected value. Returning
        /// without setting it lets the edit through.
        /// </summary>
        private void grdListeCheck_CellValidating(object sender, Telerik.WinControls.UI.CellValidatingEventArgs e)
        {
            if (e.Column == null)
                return;

            // This runs on every validation, so clmMablagh always shows as decimal with thousands
            // separators and up to four decimals, for example 1234567.5 as 1,234,567.5.
            grdListeCheck.Columns["clmMablagh"].FormatString = "{0:#,###0.####;zero}";
            grdListeCheck.Columns["clmMablagh"].DataType = typeof(decimal);

            // For the ReciveCheck and DayfoteEgtebary document types, every value is accepted with
            // no date, duplicate or database checks.
            if (Tag != null)
            {
                if (Tag.ToString() == ObvaVo.Windows.Enumaration.Document_Type.ReciveCheck.ToString() ||
                    Tag.ToString() == ObvaVo.Windows.Enumaration.Document_Type.DayfoteEgtebary.ToString())
                {
                    e.Cancel = false;
                    return;
                }
            }

            // With no current row, the checks below have no row to read or write, so the value is
            // let through.
            if (grdListeCheck.CurrentRow == null)
                return;
            // After a rejection sets the flag, the next validation pass is cancelled without any
            // checks, and the flag is cleared so the pass after that is validated normally.
            if (bolFirstValidate)
            {
                e.Cancel = true;
                bolFirstValidate = false;
                return;
            }


            if (e.Column.Name == "clmTarikheSarResid")
            {
                if (e.Value == null)
                    return;

                try
                {
                    // Slashes are removed so that only the digits and any underscores left by the
                    // input mask remain.
                    string check = e.Value.ToString().Replace("/", "");

                    // Underscores are dropped only for this length test. For example, "1402/05/1_"
                    // becomes "1402051", which has seven characters and is rejected.
                    if (check.Replace("_", "").Length < 8)
                    {
                        AppMessageBox.Show("تاریخ را کامل وارد کنید.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        e.Cancel = true;
                        bolFirstValidate = true;
                        return;
                    }

                    // This rebuilds the first eight characters as yyyy/MM/dd, for example
                    // "14020512" as "1402/05/12". DateTime.Parse then throws if that is not a
                    // valid date in the current culture.
                    check = string.Format(check.Substring(0, 4) + "/" + check.Substring(4, 2) + "/" + check.Substring(6, 2));
                    DateTime.Parse(check);
                }
                catch (Exception ex)
                {
                    // An unparsable date is recognised by the English text of the exception
                    // message and gets a friendly message. Any other exception text is shown as it
                    // is.
                    if (ex.Message == "String was not recognized as a valid DateTime.")
                        AppMessageBox.Show("تاریخ وارد شده اشتباه است.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    else
                        AppMessageBox.Show(ex.Message);

                    e.Cancel = true;
                    bolFirstValidate = true;
                    return;
                }
            }

            // This branch depends on the grid's current column, not on e.Column. The later code
            // uses e.Column to decide where the number comes from.
            if (grdListeCheck.CurrentColumn.Name == "clmShomareCheck")
            {
                int countChek = 0;
                if (e.Value != null)
                    countChek = grdListeCheck.Rows.Where(clm => clm.Cells["clmshomareCheck"].Value == e.Value).Count();
                if (countChek > 0)
                {
                    // The default button is No. Answering Yes accepts the duplicate, moves focus
                    // to clmRadif and carries on to the database checks below.
                    if (AppMessageBox.Show("این شماره چک در لیست موجود است آیا این شماره مربوط به چک دیگری است.",
                             "اخطار...", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        e.Cancel = false;
                        grdListeCheck.CurrentColumn = grdListeCheck.Columns["clmRadif"];
                        grdListeCheck.ClearSelection();
                        grdListeCheck.CurrentRow.Cells["clmRadif"].IsSelected = true;
                        bolFirstValidate = false;

                    }
                    else
                    {
                        bolFirstValidate = true;
                        e.Cancel = true;
                        return;
                    }
                }
                // Empty values and values that parse to zero skip all lookups and are accepted.
                if (e.Value != null && e.Value.ToString() != "" && double.Parse(e.Value.ToString()) != 0)
                {
                    // A number larger than long.MaxValue could not be parsed on the next line. It
                    // is rejected and the cell is blanked.
                    if (decimal.Parse(e.Value.ToString()) > long.MaxValue && e.Column.Name == "clmShomareCheck")
                    {
                        bolFirstValidate = true;
                        AppMessageBox.Show("شماره چک وارد شده معتبر نمیباشد.", "شماره چک نامعتبر", MessageBoxButtons.OK,
                                           MessageBoxIcon.Asterisk);

                        e.Cancel = true;
                        e.Row.Cells["clmShomareCheck"].Value = "";
                        return;
                    }

                    // When the edited column is not clmShomareCheck, the number already stored in
                    // the row is used instead of the new value.
                    long lngShomareCheck = long.Parse((e.Column.Name == "clmShomareCheck" ? e.Value.ToString() : grdListeCheck.CurrentRow.Cells["clmshomareCheck"].Value.ToString()));
                    if (Tag != null)
                        if (Tag.ToString() == ObvaVo.Windows.Enumaration.Document_Type.EditIncomeCheck.ToString() && e.Row.Cells["clmCheckID"].Value != null)
                        {
                            // In EditIncomeCheck mode, the record being edited is loaded into
                            // TblCheckForEdit. Its own CheckID can then be told apart from true
                            // duplicates in the cases below. In other modes the field keeps
                            // whatever it held before.
                            TblCheckForEdit = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblChecks.Where(chid => chid.CheckID == long.Parse(e.Row.Cells["clmCheckID"].Value.ToString())).FirstOrDefault();
                        }
                    long lngCheckForEditId;
                    switch (_noeChek)
                    {
                        case EnumarationAccount.NoeChek.Daryaft:

                            // This finds top-level checks (ParentID 0) with the same number in
                            // accounts where Recycle is 1 and RefrenceID is 1, newest account date
                            // first.
                            var checklMoratabeType = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblChecks.Where(chk => chk.ParentID ==
                                0 && chk.CheckNumber == lngShomareCheck && chk.TblAccountDetail.TblAccount.Recycle == 1 && chk.RefrenceID == 1).OrderByDescending(od => od.TblAccountDetail.TblAccount.AccountDate).ToList();
                            if (checklMoratabeType != null && checklMoratabeType.Count() > 0)
                            {
                                // When the edited check is itself among the matches, the warning
                                // is skipped. The break leaves the switch and goes on to the range
                                // check at the end.
                                if (TblCheckForEdit != null)
                                    if (TblCheckForEdit.CheckID == (checklMoratabeType.Where(wr => wr.CheckID == (TblCheckForEdit == null ? 0 : TblCheckForEdit.CheckID)).FirstOrDefault() == null ? 0 :
                                        checklMoratabeType.Where(wr => wr.CheckID == (TblCheckForEdit == null ? 0 : TblCheckForEdit.CheckID)).FirstOrDefault().CheckID))
                                        break;
                                // The message lists each match by number, bank, amount, customer
                                // and account date, and then asks for confirmation.
                                string strMessageNormalStatus = "چک با مشخصات مشابه قبلا دریافت شده است. \n\n";
                                foreach (var item in checklMoratabeType)
                                {
                                    strMessageNormalStatus += string.Format("شماره {0} بانک {1} مبلغ {2} نام شخص {3} تاریخ دریافت {4} ", e.Value.ToString(),
                                       item.TblBank.BankName, item.Amount, item.TblAccountDetail.TblAccount.TblCustomer.CustomerName, item.TblAccountDetail.TblAccount.AccountDate.ToShortDateString());
                                    strMessageNormalStatus += "\n";
                                }
                                strMessageNormalStatus += "\nآیا این چک را دریافت میکنید.";
                                // No rejects the value and arms bolFirstValidate. Yes accepts it
                                // and returns at once, so the range check at the end is not
                                // reached.
                                if (AppMessageBox.Show(strMessageNormalStatus, "چک با مشخصات مشابه", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No)
                                {
                                    e.Cancel = true;
                                    bolFirstValidate = true;
                                    return;
                                }
                                e.Cancel = false;
                                bolFirstValidate = false;
                                return;
                            }
                            break;
                        case EnumarationAccount.NoeChek.PardakhtAsnadeMoshtari:
                        case EnumarationAccount.NoeChek.GozashtaneChekBeHesab:
                            // The query is deferred and only runs at ToList below. It starts from
                            // every check whose account has Recycle equal to 1.
                            var checklMoratabeStatus = from cl in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblChecks where cl.TblAccountDetail.TblAccount.Recycle == 1 select cl;
                            lngCheckForEditId = TblCheckForEdit == null ? 0 : TblCheckForEdit.CheckID;
                            // When a check is being edited, only that check's ID is matched.
                            // Otherwise the query matches Normal checks with this number whose
                            // status is one of the four listed.
                            if (lngCheckForEditId > 0)
                                checklMoratabeStatus = checklMoratabeStatus.Where(r1 => r1.CheckID == lngCheckForEditId);
                            else
                                checklMoratabeStatus = checklMoratabeStatus.Where(r1 => r1.CheckNumber == lngShomareCheck && r1.CheckType == (int)EnumarationAccount.VaziateCheck.Normal &&
                                                                                           (r1.TblCheckStatus.CheckStatus == (int)EnumarationAccount.VaziateCheck.Vosool ||
                                                                                             r1.TblCheckStatus.CheckStatus == (int)EnumarationAccount.VaziateCheck.BazgahtBeMoshtari ||
                                                                                             r1.TblCheckStatus.CheckStatus == (int)EnumarationAccount.VaziateCheck.Bargashti ||
                                                                                            r1.TblCheckStatus.CheckStatus == (int)EnumarationAccount.VaziateCheck.SandoghTasfie));

                            var queryCheck = from r1 in checklMoratabeStatus
                                             select new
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
                                                 r1.TblAccountDetail.TblAccount.CustomerID,
                                                 CustomerName = r1.TblAccountDetail.TblAccount.TblCustomer.CustomerName,
                                                 r1.TblAccountDetail.TblAccount.DocumentNumber,
                                                 r1.TblAccountDetail.TblAccount.AccountDate,
                                                 TedadRozeCheck = (r1.CheckDate - DateTime.Parse(TarikheShoroeRaseChek.ToShortDateString())).TotalDays
                                             };

                            var Result1 = queryCheck.ToList();

                            // When nothing matches, the label shows the missing number, the cell
                            // is reset to 0 and the edit is cancelled.
                            if (Result1 == null || Result1.Count() == 0)
                            {
                                bolFirstValidate = true;
                                lblCheckErrorShow.Text = string.Format("چک به شماره {0} موجود نیست.", e.Value);
                                lblCheckErrorShow.Visible = true;
                                e.Row.Cells["clmshomareCheck"].Value = 0;
                                grdListeCheck.CancelEdit();
                                grdListeCheck.CurrentRow.Cells["clmshomareCheck"].Value = 0;
                                e.Cancel = true;
                                return;
                            }
                            if (Result1.Count() == 1)
                            {
                                // If the found CheckID is already on more than one grid row, the
                                // first such row is reported by its 1-based number. For example,
                                // Index 2 is shown as row 3.
                                if (grdListeCheck.Rows.Where(cid => cid.Cells["clmCheckID"].Value != null && cid.Cells["clmCheckID"].Value.ToString() == Result1.FirstOrDefault().CheckID.ToString()).Count() > 1)
                                {
                                    foreach (var item in grdListeCheck.Rows)
                                    {
                                        if (item.Cells["clmCheckID"].Value != null)
                                        {
                                            if (item.Cells["clmCheckID"].Value.ToString() == Result1.FirstOrDefault().CheckID.ToString())
                                            {
                                                lblCheckErrorShow.Text = string.Format("چک {0} در ردیف {1} انتخاب شده است.", e.Value, (item.Index + 1).ToString());
                                                break;
                                            }
                                        }
                                    }
                                    bolFirstValidate = true;

                                    lblCheckErrorShow.Visible = true;
                                    e.Row.Cells["clmshomareCheck"].Value = 0;
                                    grdListeCheck.CancelEdit();
                                    e.Cancel = true;
                                    return;
                                }
                                // In every mode except EditOutgoingCheck, the single match's ID,
                                // Jari, amount, bank, due date and branch name are copied into the
                                // current row. BranchName goes into CodeShobe.
                                if (Tag.ToString() != ObvaVo.Windows.Enumaration.Document_Type.EditOutgoingCheck.ToString())
                                {
                                    grdListeCheck.CurrentRow.Cells["clmCheckID"].Value = Result1.FirstOrDefault().CheckID;
                                    grdListeCheck.CurrentRow.Cells["clmJarieCheck"].Value = Result1.FirstOrDefault().Jari;
                                    grdListeCheck.CurrentRow.Cells["clmMablagh"].Value = Result1.FirstOrDefault().Amount;
                                    grdListeCheck.CurrentRow.Cells["BankId"].Value = Result1.FirstOrDefault().BankId;
                                    grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value = Result1.FirstOrDefault().CheckDate.ToShortDateString();
                                    grdListeCheck.CurrentRow.Cells["CodeShobe"].Value = Result1.FirstOrDefault().BranchName;
                                }
                            }
                            else if (Result1.Count() > 1)
                            {
                                // When there are several matches, the user picks from them in
                                // frmListeAsnad, which receives the same TarikheShoroeRaseChek and
                                // the query results as its grid source.
                                var frmList = new frmListeAsnad(TarikheShoroeRaseChek);
                                ((Control)frmList.lblTitrJaltelin).Text = "چک با شماره تکراری - کدامیک از چک های ذیل چک مورد نظر شماست ؟";
                                frmList.grdListeCheck.DataSource = Result1;
                                if (frmList.ShowDialog(this) == DialogResult.OK)
                                {
                                    // Only rows ticked in clmSelect whose CheckID is not already
                                    // in the grid are copied. Each copy writes to the grid's last
                                    // row, so with several ticks that row ends up holding the last
                                    // one written.
                                    foreach (GridViewRowInfo item in frmList.grdListeCheck.Rows.Where(clm => Convert.ToBoolean(clm.Cells["clmSelect"].Value)))
                                    {
                                        if (grdListeCheck.Rows.Where(cl => cl.Cells["clmCheckID"].Value != null && cl.Cells["clmCheckID"].Value.ToString() == item.Cells["clmCheckID"].Value.ToString()).Count() == 0)
                                        {
                                            grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["clmshomareCheck"].Value = item.Cells["clmshomareCheck"].Value;
                                            grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["clmCheckID"].Value = item.Cells["clmCheckID"].Value;
                                            grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["clmJarieCheck"].Value = item.Cells["clmJarieCheck"].Value;
                                            grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["clmMablagh"].Value = item.Cells["clmMablagh"].Value;
                                            grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["BankId"].Value = item.Cells["BankId"].Value;
                                            grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["clmTarikheSarResid"].Value = DateTime.Parse(item.Cells["clmTarikheSarResid"].Value.ToString()).ToShortDateString();
                                            grdListeCheck.Rows[grdListeCheck.Rows.Count() - 1].Cells["CodeShobe"].Value = item.Cells["CodeShobe"].Value;
                                        }
                                    }
                                }
                                // Focus goes back to clmRadif whether or not the dialog was
                                // confirmed. The flag is armed so the next validation pass is
                                // cancelled once.
                                grdListeCheck.CurrentColumn = grdListeCheck.Columns["clmRadif"];
                                grdListeCheck.ClearSelection();
                                grdListeCheck.CurrentRow.Cells["clmRadif"].IsSelected = true;
                                bolFirstValidate = true;
                            }

                            // Every path of this case that gets here hides the error label and
                            // returns, so this case never reaches the range check at the end.
                            lblCheckErrorShow.Visible = false;
                            return;
                        case EnumarationAccount.NoeChek.PardakhtAsnadeKhodeman:
                            // This finds checks with the same number in accounts where Recycle is
                            // 1 and whose RefrenceID is HarjStatuse.
                            var checklMoratabe = (from chk in clsPublic.BellaVanRepositorydbmlDataContextInstance.TblChecks where chk.TblAccountDetail.TblAccount.Recycle == 1 && chk.CheckNumber == lngShomareCheck && chk.RefrenceID == (byte)EnumarationAccount.KindReferenceCheck.HarjStatuse select chk).ToList();
                            if (checklMoratabe != null && checklMoratabe.Count() > 0)
                            {
                                // As in the Daryaft case, the edited check itself does not trigger
                                // the warning.
                                if (TblCheckForEdit != null)
                                    if (TblCheckForEdit.CheckID == (checklMoratabe.Where(wr => wr.CheckID == (TblCheckForEdit == null ? 0 : TblCheckForEdit.CheckID)).FirstOrDefault() == null ? 0 :
                                        checklMoratabe.Where(wr => wr.CheckID == (TblCheckForEdit == null ? 0 : TblCheckForEdit.CheckID)).FirstOrDefault().CheckID))
                                        break;
                                string strMessageHarjStatus = "چک با مشخصات مشابه قبلا خرج شده است. \n\n";
                                foreach (var item in checklMoratabe)
                                {
                                    strMessageHarjStatus += string.Format("شماره {0} بانک {1} مبلغ {2} نام شخص {3} تاریخ پرداخت {4} ", e.Value.ToString(),
                                       item.TblBank.BankName, item.Amount, item.TblAccountDetail.TblAccount.TblCustomer.CustomerName, item.TblAccountDetail.TblAccount.AccountDate.ToShortDateString());
                                    strMessageHarjStatus += "\n";
                                }
                                strMessageHarjStatus += "\nآیا این چک را خرج میکنید.";
                                // No resets the cell to 0, cancels the edit and arms the flag. Yes
                                // falls through to the range check.
                                if (AppMessageBox.Show(strMessageHarjStatus, "چک با مشخصات مشابه", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No)
                                {
                                    bolFirstValidate = true;
                                    e.Row.Cells["clmshomareCheck"].Value = 0;
                                    grdListeCheck.CancelEdit();
                                    e.Cancel = true;
                                    return;
                                }
                            }
                            break;
                    }

                    // This is reached from the Daryaft and PardakhtAsnadeKhodeman cases when they
                    // break, and from any other _noeChek value. A number above uint.MaxValue
                    // (4,294,967,295), such as 5,000,000,000, shows a message and puts focus back
                    // on the number cell. This branch does not set e.Cancel.
                    if (grdListeCheck.CurrentRow.Cells["clmshomareCheck"].Value != null)
                        if (double.Parse(grdListeCheck.CurrentRow.Cells["clmshomareCheck"].Value.ToString()) > uint.MaxValue)
                        {
                            AppMessageBox.Show("شماره چک خارج از محدوده میباشد. شماره چک مورد قبول نیست.", "اخطار...",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                            grdListeCheck.CurrentColumn = grdListeCheck.Columns["clmshomareCheck"];
                            grdListeCheck.ClearSelection();
                            grdListeCheck.CurrentRow.Cells["clmshomareCheck"].IsSelected = true;
                            return;
                        }

                }

            }
        }

    }
}
