/*
 * Manages the cheque grid on frmCheck. It posts cheques to a bank account as a two-line accounting
 * document, hands the edited cheque list back to the owning pay/receipt form, and steers cell
 * editing and focus in grdListeCheck. The form's Tag chooses save or edit behaviour, and _noeChek
 * chooses the active cheque operation; together they decide which cells can be edited and which
 * owner list receives the rows. The row-change and cell-change handlers share the
 * bolCurrentCellChange flag, so that focus returns to the check-number column after a row move.
 * Posting submits through the shared data context several times, in order, because later rows need
 * keys generated by earlier submits.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using BellaVan.Classes;
using BellaVan.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using EnumDocType = ObvaVo.Windows.Enumaration.Document_Type;
using Telerik.WinControls.Data;


namespace BellaVan
{
    public partial class frmCheck : frmJaltelin
    {
        public bool bolNextRow { get; set; }

        void GozashtaneCheckBeHesab()
        {


            TblAccount objTblAccount = new TblAccount();

            // Looks up customers 34 and 48 and reads their IDs back. If either row is missing,
            // FirstOrDefault returns null and reading .CustomerID throws NullReferenceException.
            long cidGrid = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(cid => cid.CustomerID == 34).FirstOrDefault().CustomerID;
            long cidBank = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCustomers.Where(cid => cid.CustomerID == 48).FirstOrDefault().CustomerID;
            // In save mode a new serial comes from MaxDocumentSerialNumber. Otherwise the serial
            // of the main document already tied to TblCheckForEdit is reused, so the edited
            // document keeps its number. This Tag comparison ignores case.
            long MainDocSeqNumber = (this.Tag.ToString().ToLower() == EnumDocType.Save_Mode.ToString().ToLower() ? clsMainDocument.MaxDocumentSerialNumber() : clsPublic.BellaVanRepositorydbmlDataContextInstance.TblMainDocuments.Where(wid =>
                  wid.MainDocumentID == TblCheckForEdit.TblAccountDetail.TblAccount.MainDocumentID).FirstOrDefault().DocumentSerialNumber);

            // txtBankName.Tag must hold the numeric bank ID, because it is parsed with long.Parse
            // here and with int.Parse below.
            var MainDocumentID = clsMainDocument.NewDocumentID(ObvaVo.Windows.Enumaration.Invoice_And_PayReceipt_Type.Asnad_Zimmat_Tahvildar_and_Hesab_Bank,
                 cidGrid, MainDocSeqNumber, long.Parse(txtBankName.Tag.ToString()));

            objTblAccount = new TblAccount
            {
                Recycle = 1,
                CustomerID = cidGrid,
                AccountDate = mskTarikheVagozari.English_Date,
                DocumentNumber = clsAccountInstance.MaxDocumentNumber(),
                DraftID = 0,
                UserID = clsPublic.shortUserID,
                MainDocumentID = MainDocumentID,
                AccountDateTimeRegister = DateTime.Now,
                AccountType = (int)ObvaVo.Windows.Enumaration.Account_Type.Asnad_Zemmat_Tahvildar
            };
            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccounts.InsertOnSubmit(objTblAccount);
            // Submitted before the detail lines are built, so objTblAccount.AccountID already
            // holds the database-generated key they reference.
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

            //مبلغ
            decimal TotalMablagh = 0;
            // Sums amounts only over rows that have both an amount and a non-empty day count. For
            // example, rows of 1000 and 2500 with day counts, plus a 700 row without one, give
            // 3500. Amounts are parsed as long, so text with a decimal part throws
            // FormatException.
            TotalMablagh = (decimal)grdListeCheck.Rows.Where(sm => sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null && sm.Cells["clmTedadRozeCheck"].Value.ToString().Length > 0)
                                                      .Sum(sm => long.Parse(sm.Cells["clmMablagh"].Value.ToString()));

            TblAccountDetail NewTblAccountDetail;
            // First line of a balanced pair: it credits the whole total and has RowIndex 1.
            NewTblAccountDetail = new TblAccountDetail
            {
                BankId = int.Parse(txtBankName.Tag.ToString()),
                AccountID = objTblAccount.AccountID,
                Creditor = TotalMablagh,
                Debit = 0,
                CreditorID = cidBank,
                DebitID = cidGrid,
                PayReceiptID = 12,//اسناد در جریان
                RowIndex = 1
            };
            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails.InsertOnSubmit(NewTblAccountDetail);
            // The matching debit line for the same total, with RowIndex 2. From here on
            // NewTblAccountDetail refers to this line, and the check records below link to it.
            NewTblAccountDetail = new TblAccountDetail
            {
                BankId = int.Parse(txtBankName.Tag.ToString()),
                AccountID = objTblAccount.AccountID,
                Creditor = 0,
                Debit = TotalMablagh,
                CreditorID = cidBank,
                DebitID = cidGrid,
                PayReceiptID = 12,//بان چک
                RowIndex = 2
            };

            clsPublic.BellaVanRepositorydbmlDataContextInstance.TblAccountDetails.InsertOnSubmit(NewTblAccountDetail);
            // This submit assigns AccountDetailsID to the debit line before the TblCheck rows copy
            // it.
            clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

            //شمارندهای گرید
            foreach (var item in grdListeCheck.Rows)
            {
                // A row becomes a check record only if it has a non-zero amount, a 10-character
                // due date and a source check ID. This test is not the same as the one used for
                // the total above.
                if (item.Cells["clmMablagh"].Value != null && long.Parse(item.Cells["clmMablagh"].Value.ToString()) != 0 && item.Cells["clmTarikheSarResid"].Value != null && item.Cells["clmTarikheSarResid"].Value.ToString().Length == 10 && item.Cells["clmcheckid"].Value != null)
                {
                    // ParentID links the new record to the check it came from. The BankId and
                    // check-number cells are parsed without null checks, so both must be filled.
                    TblCheck NewTblCheck = new TblCheck()
                    {
                        AccountDetailsID = NewTblAccountDetail.AccountDetailsID,
                        BranchName = (item.Cells["CodeShobe"].Value != null ? item.Cells["CodeShobe"].Value.ToString() : null),
                        BankId = int.Parse(item.Cells["BankId"].Value.ToString()),
                        CheckNumber = long.Parse(item.Cells["clmShomareCheck"].Value.ToString()),
                        CheckType =(int)clsCheckType.PardakhtAsnadeDariaftani,
                        ParentID = long.Parse(item.Cells["clmcheckid"].Value.ToString()),
                        RefrenceID = (int)clsRefrenceId.TashkilAsnadeMoshtari,
                        Amount = Convert.ToInt64(item.Cells["clmMablagh"].Value.ToString()),
                        CheckDate = DateTime.Parse(item.Cells["clmTarikheSarResid"].Value.ToString()),
                        Jari = (item.Cells["clmJarieCheck"].Value != null ? item.Cells["clmJarieCheck"].Value.ToString() : "0")
                    };

                    clsPublic.BellaVanRepositorydbmlDataContextInstance.TblChecks.InsertOnSubmit(NewTblCheck);

                    // Only in save mode is the source check's status set to bank-confirmed. This
                    // Tag comparison is case-sensitive, unlike the one above.
                    if (this.Tag.ToString() == EnumarationAccount.Document_Type.Save_Mode.ToString())
                    {
                        clsPublic.BellaVanRepositorydbmlDataContextInstance.TblCheckStatus.Where(chkId =>
                            chkId.CheckID == long.Parse(item.Cells["clmcheckid"].Value.ToString())).FirstOrDefault().CheckStatus = (byte)EnumarationAccount.TblCheckStatus_CheckStatus.Bankie_Taeed_Shode;
                    }
                    // Submitted once per qualifying row, so each row's insert and status change
                    // are saved together.
                    clsPublic.BellaVanRepositorydbmlDataContextInstance.SubmitChanges();

                }

            }


        }

        /// <summary>
        /// Rebuilds AsnadeTaeedShode from every grid row, filling blank cells with defaults. It
        /// then hands the list to the owner-form property that matches _noeChek.
        /// </summary>
        void SaveAsnad()
        {
            // Cleared first, so saving more than once does not append duplicate entries.
            AsnadeTaeedShode.Clear();
            double Jamchk = 0;
            foreach (GridViewRowInfo item in grdListeCheck.Rows)
            {
                AsnadeTaeedShode.Add(new clsChekProperty()
                {
                    Atf = 12,
                    BankId = item.Cells["Bankid"].Value == null ? 0 : int.Parse(item.Cells["Bankid"].Value.ToString()),
                    dat_tasvee = item.Cells["clmTarikheSarResid"].Value == null ? "00/00/00" : (item.Cells["clmTarikheSarResid"].Value.ToString()),
                    jare_chk = (item.Cells["clmJarieCheck"].Value == null) ? "0" : (item.Cells["clmJarieCheck"].Value.ToString()),
                    Mablagh = (item.Cells["clmMablagh"].Value == null) ? 0 : double.Parse(item.Cells["clmMablagh"].Value.ToString()),
                    shob_chk = (item.Cells["CodeShobe"].Value == null) ? "" : (item.Cells["CodeShobe"].Value.ToString()),
                    shomareCheck = (item.Cells["clmShomareCheck"].Value == null) ? 0 : double.Parse(item.Cells["clmShomareCheck"].Value.ToString()),
                    shr_r = " ",
                    viz = 0
                });

                // Writes 0 back into an empty amount cell, so the double.Parse below always has a
                // value to read.
                if (item.Cells["clmMablagh"].Value == null)
                {
                    item.Cells["clmMablagh"].Value = 0;
                }
                Jamchk = Jamchk + double.Parse(item.Cells["clmMablagh"].Value.ToString());

            }
            // _noeChek 0 fills ListeAsnad, PardakhtAsnadeKhodeman fills ListeAsnadeKhodeman and
            // PardakhtAsnadeMoshtari fills ListeAsnadeMoshtari; any other value leaves the owner
            // untouched. In the else branches an owner that is not frmPayReceipt is cast to
            // frm_PayReceipt_New, and that cast throws InvalidCastException for any other form
            // type.
            if (_noeChek == 0)
            {
                if (this.Owner is Norrora.Forms.frmPayReceipt)
                {
                    ((Norrora.Forms.frmPayReceipt)this.Owner).ListeAsnad = this.AsnadeTaeedShode;
                }
                else
                {
                    ((frm_PayReceipt_New)this.Owner).ListeAsnad = this.AsnadeTaeedShode;
                }
            }
            else if (_noeChek == EnumarationAccount.NoeChek.PardakhtAsnadeKhodeman)
            {
                if (this.Owner is Norrora.Forms.frmPayReceipt)
                {
                    ((Norrora.Forms.frmPayReceipt)this.Owner).ListeAsnadeKhodeman = this.AsnadeTaeedShode;
                }
                else
                {
                    ((frm_PayReceipt_New)this.Owner).ListeAsnadeKhodeman = this.AsnadeTaeedShode;
                }
            }
            else if (_noeChek == EnumarationAccount.NoeChek.PardakhtAsnadeMoshtari)
            {
                if (this.Owner != null && this.Owner is Norrora.Forms.frmPayReceipt)
                {
                    ((Norrora.Forms.frmPayReceipt)this.Owner).ListeAsnadeMoshtari = this.AsnadeTaeedShode;
                }
                else if (((frm_PayReceipt_New)this.Owner) == null)
                {
                    ((Norrora.Forms.frmPayReceipt)this.Owner).ListeAsnadeMoshtari = this.AsnadeTaeedShode;
                }
                else
                {
                    ((frm_PayReceipt_New)this.Owner).ListeAsnadeMoshtari = this.AsnadeTaeedShode;
                }
            }
        }
        /// <summary>
        /// Reports No to the caller and hides the form rather than disposing it, so its data can
        /// still be read.
        /// </summary>
        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.No;
            this.Hide();
        }

        private void grdListeCheck_CellBeginEdit(object sender, GridViewCellCancelEventArgs e)
        {
            // A continued or edited document is read-only, so every cell edit is cancelled.
            if (this.Tag != null && (this.Tag.ToString() == EnumDocType.Document_Cantineu.ToString() || this.Tag.ToString() == EnumDocType.edit_mode.ToString()))
            {
                e.Cancel = true;
                return;
            }
            // The row-number column is never editable. In customer-cheque payment mode, only the
            // check number may be edited.
            if (grdListeCheck.CurrentColumn.Name == "clmRadif" || (_noeChek == EnumarationAccount.NoeChek.PardakhtAsnadeMoshtari && grdListeCheck.CurrentColumn.Name != "clmShomareCheck"))
            {
                e.Cancel = true;
                return;
            }
            // The same restriction applies when cheques are being deposited to an account.
            if (_noeChek == EnumarationAccount.NoeChek.GozashtaneChekBeHesab && grdListeCheck.CurrentColumn.Name != "clmShomareCheck")
            {
                e.Cancel = true;
                return;
            }
        }

        private void grdListeCheck_CellClick(object sender, GridViewCellEventArgs e)
        {
            // Clicking a row-number cell moves focus to the check-number column, where data entry
            // starts.
            if (e.Column.Name == "clmRadif")
            {
                grdListeCheck.ClearSelection();
                grdListeCheck.Columns["clmShomareCheck"].IsCurrent = true;
            }
        }

        private void grdListeCheck_CreateRow(object sender, GridViewCreateRowEventArgs e)
        {
            // Renumbers the existing rows 1..n each time a row is created, so the numbering has no
            // gaps.
            int radif = 1;
            foreach (GridViewRowInfo item in grdListeCheck.Rows)
            {
                item.Cells["clmradif"].Value = radif;
                radif += 1;
            }
        }

        private void grdListeCheck_CurrentCellChanged(object sender, CurrentCellChangedEventArgs e)
        {

            if (grdListeCheck.CurrentRow == null || e.CurrentCell == null || e.CurrentCell.Value == null) return;

            if (_noeChek == EnumarationAccount.NoeChek.PardakhtAsnadeMoshtari || _noeChek == EnumarationAccount.NoeChek.GozashtaneChekBeHesab)
            {
                // The flag is set by CurrentRowChanging or by a jump from the row-number column.
                // It is used once here to put the selection back on the check-number cell.
                if (bolCurrentCellChange && e.CurrentCell.ColumnInfo.HeaderText == "شماره چک")
                {
                    grdListeCheck.CurrentColumn = grdListeCheck.Columns["clmshomareCheck"];
                    grdListeCheck.ClearSelection();
                    grdListeCheck.CurrentRow.Cells["clmshomareCheck"].IsSelected = true;
                    bolCurrentCellChange = false;
                    return;
                }
            }
            if (grdListeCheck.CurrentRow.Cells["clmShomareCheck"].Value != null)
            {
                // An empty or zero check number marks the row for deletion. For example, ""
                // becomes "0", parses to 0 and triggers the prompt, which defaults to No.
                if (double.Parse(grdListeCheck.CurrentRow.Cells["clmShomareCheck"].Value.ToString() == "" ? "0" : grdListeCheck.CurrentRow.Cells["clmShomareCheck"].Value.ToString()) == 0)
                {
                    if (AppMessageBox.Show("آیا این ردیف حذف شود؟", "حذف چک", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        grdListeCheck.Rows.Remove(grdListeCheck.CurrentRow);
                        // After a removal, a blank row is added if the grid is empty or its last
                        // row already has a check number, so there is always a row to type into.
                        // All rows are then renumbered from 1.
                        if (grdListeCheck.Rows.Count() == 0 || grdListeCheck.Rows[grdListeCheck.Rows.Count - 1].Cells["clmShomareCheck"].Value != null)
                        {
                            grdListeCheck.Rows.AddNew();
                        }
                        for (int i = 0; i < grdListeCheck.Rows.Count; i++)
                        {
                            grdListeCheck.Rows[i].Cells["clmradif"].Value = (i + 1);
                        }
                        return;
                    }
                    return;
                }
            }



            if (grdListeCheck.CurrentCell == null) return;
            // Any exception in the navigation below is swallowed, so a failed focus move leaves
            // the grid as it was.
            try
            {
                ////اگر مقدار خارج شدن از ردیف را گرفته باشد
                if (bolExitCell)
                {
                    // bolExitCell moves focus to the due-date column of the new row and is cleared
                    // after one use.
                    grdListeCheck.Rows[e.NewCell.RowInfo.Index].Cells["clmTarikheSarResid"].ColumnInfo.IsCurrent = true;
                    grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].IsSelected = true;
                    bolExitCell = false;
                }

                if (e.NewCell.ColumnInfo.HeaderText == "ردیف")
                {
                    // Landing on the row-number column jumps to the check-number column and sets
                    // bolCurrentCellChange.
                    grdListeCheck.Rows[e.NewCell.RowInfo.Index].Cells["clmShomareCheck"].ColumnInfo.IsCurrent = true;
                    bolCurrentCellChange = true;
                }

                if (e.NewCell.ColumnInfo.Name == "BankId" && grdListeCheck.CurrentRow.Index > 0)
                {
                    // An empty bank cell takes the bank of the row above. The Index > 0 test is
                    // needed because the first row has no row above it.
                    e.NewCell.Value = (e.NewCell.Value == null) ? grdListeCheck.Rows[grdListeCheck.CurrentRow.Index - 1].Cells["Bankid"].Value : e.NewCell.Value;
                }
            }
            catch (Exception)
            {

            }
        }

        private void btnPishnehadeChek_Click(object sender, EventArgs e)
        {
        }

        public void ListeRaseChek(int TedadeChk, RadGridView RadGridView, ObvaVo.Windows.Forms.ComboBox ComboTedadeChek)
        {
        }

        private void grdListeCheck_CurrentRowChanging(object sender, CurrentRowChangingEventArgs e)
        {

            // Does nothing when there is no current row or while a draft snapshot is restoring the
            // grid, so restored values are not overwritten.
            if (e.CurrentRow == null || clsDraftSnapshot.RestoringGrid) return;

            if (_noeChek == 0 ||
                _noeChek == EnumarationAccount.NoeChek.PardakhtAsnadeKhodeman)
            {
                try
                {
                    // When receiving cheques or paying with own cheques, an empty check number on
                    // the next row is filled with the previous number plus one; for example, 1005
                    // gives 1006. A missing or non-numeric previous value throws, and the
                    // exception is ignored.
                    if(e.NewRow.Cells["clmShomareCheck"].Value == null)
                        e.NewRow.Cells["clmShomareCheck"].Value = long.Parse(e.CurrentRow.Cells["clmShomareCheck"].Value.ToString() ?? "0") + 1;
                }
                catch (Exception)
                {
                }
            }

            // Sets the flag that CurrentCellChanged reads, and moves the selection to the
            // check-number cell of the row being entered.
            bolCurrentCellChange = true;
            e.CurrentRow.IsSelected = false;
            grdListeCheck.ClearSelection();
            e.NewRow.Cells["clmshomareCheck"].IsSelected = true;
            grdListeCheck.CurrentColumn = grdListeCheck.Columns["clmshomareCheck"];


        }

    }
}
