/*
 * Lets the user enter a list of checks in a Telerik grid and save them, with the grid, titles and
 * visible controls set by the check kind passed to the constructor. The constructor replaces the
 * text bank column with a combo column whose bank list depends on the kind. The Load handler
 * adjusts the deposit-specific controls and fills the grid from AsnadeTaeedShode through
 * AsnadEdit. CellEndEdit reformats and checks each due date and adds a new row once a check is
 * complete. The save button checks the rows and calls SaveAsnad; for GozashtaneChekBeHesab it also
 * checks the date and at least one check id, then runs GozashtaneCheckBeHesab inside Db.Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ObvaVo.Windows.Forms;
using BellaVan.Classes;
using Telerik.WinControls.UI;
using BellaVan.Core;

namespace BellaVan
{
    public partial class frmCheck : frmJaltelin
    {
        #region LocalEvent

        /// <summary>
        /// Builds the grid before the form is shown. The bank combo column ends up in the position
        /// of clmNameBank, which is then hidden, and the form title depends on the check kind.
        /// </summary>
        public frmCheck(EnumarationAccount.NoeChek NoeChek)
        {
            // Starts empty here, before InitSayad runs at the end of the constructor.
            sayadHolders = new Dictionary<string, List<Classes.clsSayad.Holder>>();
            InitializeComponent();
            _noeChek = NoeChek;
            grdListeCheck.AutoGenerateColumns = false;
            comboColumn.HeaderText = "نام بانک";
            // Copies the format info of clmNameBank so the combo column shows values the same way
            // as the column it replaces.
            comboColumn.FormatInfo = this.grdListeCheck.Columns["clmNameBank"].FormatInfo;
            comboColumn.FieldName = "BankId";
            // Daryaft, PardakhtAsnadeMoshtari and GozashtaneChekBeHesab list banks with Type 1;
            // every other kind lists banks with Type 0.
            if (NoeChek == EnumarationAccount.NoeChek.Daryaft || NoeChek == EnumarationAccount.NoeChek.PardakhtAsnadeMoshtari || NoeChek == EnumarationAccount.NoeChek.GozashtaneChekBeHesab)
            {
                // Rows with BankId of 0 or less are left out, GroupBy merges repeated name and id
                // pairs into one entry, and ToList runs the query once so the combo binds to a
                // fixed list.
                comboColumn.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBanks.Where(bType => bType.Type == 1 && bType.BankId > 0).GroupBy(bnk => new { bnk.BankName, bnk.BankId })
                                                .OrderBy(g => g.Key.BankName).Select(g => new { g.Key.BankName, g.Key.BankId }).ToList();
            }
            else
            {
                comboColumn.DataSource = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBanks.Where(bType => bType.Type == 0 && bType.BankId > 0).GroupBy(bnk => new { bnk.BankName, bnk.BankId })
                                                .OrderBy(g => g.Key.BankName).Select(g => new { g.Key.BankName, g.Key.BankId }).ToList();
            }
           
            comboColumn.DisplayMember = "BankName";
            comboColumn.ValueMember = "BankID";
            comboColumn.FieldName = "BankId";
            comboColumn.Width = this.grdListeCheck.Columns["clmNameBank"].Width;
            this.grdListeCheck.Columns.Add(comboColumn);
            // Moves the combo column to the index of clmNameBank and then hides the original, so
            // the user sees one bank column in the same place.
            this.grdListeCheck.Columns.Move(this.comboColumn.Index, this.grdListeCheck.Columns["clmNameBank"].Index);
            this.grdListeCheck.Columns["clmNameBank"].IsVisible = false;
            // These FieldName values match clsChekProperty properties, so the columns bind when
            // LoaDaryafteChek sets AsnadEdit as the DataSource.
            this.grdListeCheck.Columns["clmMablagh"].FieldName = "Mablagh";
            this.grdListeCheck.Columns["clmShomareCheck"].FieldName = "shomareCheck";
            this.grdListeCheck.AllowAutoSizeColumns = true;
            this.grdListeCheck.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            this.grdListeCheck.ColumnChooserSortOrder = Telerik.WinControls.UI.RadSortOrder.Descending;
            grdListeCheck.CellBeginEdit += new GridViewCellCancelEventHandler(this.grdListeCheck_CellBeginEdit);
            this.grdListeCheck.Columns["clmShomareCheck"].IsCurrent = true; ;
            this.grdListeCheck.Focus();
            // Kinds not listed here keep the title set in the designer.
            switch (this._noeChek)
            {
                case BellaVan.Classes.EnumarationAccount.NoeChek.Daryaft:
                    this.Text = "اسناد دریافتنی";
                    this.lblTitrJaltelin.Text = "اسـنـاد دریـافـتـنـی";
                    break;
                case BellaVan.Classes.EnumarationAccount.NoeChek.PardakhtAsnadeMoshtari:
                    this.Text = "پرداخت اسناد مشتری";
                    this.lblTitrJaltelin.Text = "پـرداخـت اسـنـاد مـشـتـری";
                    break;
                case BellaVan.Classes.EnumarationAccount.NoeChek.PardakhtAsnadeKhodeman:
                    this.Text = "پرداخت اسناد خودمان";
                    this.lblTitrJaltelin.Text = "پـرداخـت اسـنـاد خـودمـان";
                    break;
                case BellaVan.Classes.EnumarationAccount.NoeChek.GozashtaneChekBeHesab:
                    this.Text = "گذاشتن چک به حساب";
                    this.lblTitrJaltelin.Text = "گـذاشـتـن چـک بـه حـسـاب";
                    break;
            }
            InitSayad();
            InitBankPicker();

            // تاریخ سررسید فاقد مقدار پیش‌فرض
            clsDateInput.MarkRequired(this.grdListeCheck.Columns["clmTarikheSarResid"]);
        }

        void frmCheck_Load(object sender, EventArgs e)
        {
            if (_noeChek == BellaVan.Classes.EnumarationAccount.NoeChek.PardakhtAsnadeMoshtari || _noeChek == BellaVan.Classes.EnumarationAccount.NoeChek.GozashtaneChekBeHesab)
            {
                lblListeAsnad.Visible = true;
            }
            // For every kind except GozashtaneChekBeHesab, the document number, its label and the
            // bank panel are hidden. The title panel shrinks by the bank panel's height so no
            // empty gap is left.
            if (_noeChek != BellaVan.Classes.EnumarationAccount.NoeChek.GozashtaneChekBeHesab)
            {
                lblDocumentNumber.Visible = txtDocumentNumber.Visible = pnlSelectBank.Visible = false;
                pnlTitleJaltelin.Height = pnlTitleJaltelin.Height - pnlSelectBank.Height;
            }
            else
            {
                // For GozashtaneChekBeHesab the document number is filled from
                // clsAccountInstance.MaxDocumentNumber.
                this.txtDocumentNumber.Text = this.clsAccountInstance.MaxDocumentNumber().ToString();
            }

            // Makes sure there is at least one editable row before loading.
            if (this.grdListeCheck.Rows.Count() == 0)
            {
                this.grdListeCheck.Rows.AddNew();
            }
            bolCurrentCellChange = true;
            LoaDaryafteChek();
            // Focus goes to the document number when it is enabled, otherwise to the date mask.
            if (txtDocumentNumber.Enabled)
            {
                this.ActiveControl = this.txtDocumentNumber;
                this.txtDocumentNumber.Focus();
            }
            else
            {
                this.ActiveControl = this.mskTarikheVagozari;
                this.mskTarikheVagozari.Focus();
            }
        }

        #endregion

        /// <summary>
        /// Copies each item of AsnadeTaeedShode into a new clsChekProperty in AsnadEdit, binds the
        /// grid to AsnadEdit, then writes the values into cells row by row. The second loop assumes
        /// the grid rows are in the same order as AsnadEdit, with intRow starting at 0. When
        /// AsnadeTaeedShode is null or empty, AsnadEdit is cleared and the grid keeps or gets one
        /// blank row.
        /// </summary>
        private void LoaDaryafteChek()
        {
            if (AsnadeTaeedShode != null && AsnadeTaeedShode.Count() > 0)
            {
                AsnadEdit.Clear();
                foreach (var item in AsnadeTaeedShode)
                {
                    AsnadEdit.Add(new clsChekProperty
                    {
                        Atf = item.Atf,
                        BankId = item.BankId,
                        dat_tasvee = item.dat_tasvee,
                        jare_chk = item.jare_chk,
                        Mablagh = item.Mablagh,
                        shob_chk = item.shob_chk,
                        shomareCheck = item.shomareCheck,
                        shr_r = item.shr_r,
                        viz = item.viz
                    });
                }
                this.grdListeCheck.DataSource = AsnadEdit;
                int intRow = 0;
                foreach (var item in AsnadEdit)
                {
                    // A BankId of 0 or less leaves the bank cell unset, so the combo shows no bank
                    // for that row.
                    if (item.BankId > 0)
                    {
                        this.grdListeCheck.Rows[intRow].Cells["Bankid"].Value = item.BankId;
                    }
                    this.grdListeCheck.Rows[intRow].Cells["clmTarikheSarResid"].Value = item.dat_tasvee;
                    this.grdListeCheck.Rows[intRow].Cells["clmJarieCheck"].Value = item.jare_chk;
                    this.grdListeCheck.Rows[intRow].Cells["clmMablagh"].Value = item.Mablagh;
                    this.grdListeCheck.Rows[intRow].Cells["CodeShobe"].Value = item.shob_chk;
                    this.grdListeCheck.Rows[intRow].Cells["clmshomareCheck"].Value = item.shomareCheck;
                    intRow++;
                }
            }
            else
            {
                AsnadEdit.Clear();
                if (this.grdListeCheck.Rows.Count == 0)
                {
                    this.grdListeCheck.Rows.AddNew();
                }
            }
        }

        #region Changed

        private void frmCheck_Resize(object sender, EventArgs e)
        {
            // Resets clmradif to 50 pixels after every resize, since the grid uses Fill
            // auto-sizing.
            this.grdListeCheck.Columns["clmradif"].Width = 50;
        }

        private void frmCheck_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

        #endregion

        /// <summary>
        /// Runs in two stages. First, a due date typed as eight digits is reformatted with slashes
        /// and parsed; an early date or a parse failure sets bolExitCell and returns. Second, once
        /// the current row and the last row are complete, a new row is added and selected.
        /// </summary>
        private void grdListeCheck_CellEndEdit(object sender, GridViewCellEventArgs e)
        {
            var dateDef = clsPublic.DefaultInputDate;
            if (e.Column.Name == "clmTarikheSarResid" && grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value != null)
            {
                if (this.grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value.ToString().Contains("/"))
                    this.grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value = this.grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value.ToString();

                // Takes digits 0–3, 4–5 and 6–7 as the parts of the date. For example, "14020715"
                // becomes "1402/07/15"; the value "000000" is left as it is.
                if (this.grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value.ToString() != @"000000")
                    this.grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value = $@"{grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value.ToString().Substring(0, 4)}/{
                            this.grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value.ToString().Substring(4, 2)}/{
                            this.grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value.ToString().Substring(6, 2)}";
                   

                if (this.grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value != null)
                {
                    try
                    {
                        DateTime dtSarResid = new DateTime();
                        dtSarResid = DateTime.Parse(this.grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value.ToString());
                        if (_noeChek == BellaVan.Classes.EnumarationAccount.NoeChek.Daryaft && dblTedadRozeRas == 0 && dtSarResid > dtSarResid.AddDays(5))
                        {
                            ObvaVo.Windows.Forms.AppMessageBox.Show($@"تسویه باید به صورت نقدی انجام شود حداکثر تاریخ سررسید ، قابل دریافت {dtSarResid.AddDays(5)} میباشد."
                                , "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }

                        // Converting both dates to short-date strings and back drops the time of
                        // day, so a due date on the same day as clsPublic.DefaultInputDate does
                        // not count as earlier. PardakhtAsnadeMoshtari skips this prompt.
                        if (e.Column.Name == "clmTarikheSarResid" && DateTime.Parse(dateDef.ToShortDateString()) >
                            DateTime.Parse(dtSarResid.ToShortDateString()) && _noeChek != EnumarationAccount.NoeChek.PardakhtAsnadeMoshtari)
                        {
                            // Answering No marks the cell with bolExitCell and returns before the
                            // row-append stage below.
                            if (AppMessageBox.Show($@"تاریخ سررسید وارد شده کمتر از تاریخ روز می باشد آیا تاریخ صحیح است؟", "اخطار..."
                                    , MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.No)
                            {
                                bolExitCell = true;
                                grdListeCheck.CellBeginEdit += new GridViewCellCancelEventHandler(grdListeCheck_CellBeginEdit);
                                return;
                            }
                        }
                        else
                        {
                            // Reached only when the date is not earlier or the kind is
                            // PardakhtAsnadeMoshtari; it clears bolExitCell.
                            bolExitCell = false;
                        }
                    }
                    catch (Exception exp)
                    {
                        // A parse failure is told apart from other errors by comparing the
                        // exception message text; other errors show their own message.
                        if (exp.Message == @"String was not recognized as a valid DateTime.")
                        {
                            AppMessageBox.Show("تاریخ وارد شده اشتباه است.", "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                        else
                        {
                            AppMessageBox.Show(exp.Message);
                        }

                        bolExitCell = true;
                        grdListeCheck.CellBeginEdit += new GridViewCellCancelEventHandler(grdListeCheck_CellBeginEdit);
                        return;
                    }
                }
            }

            // Appends a row only when the current row has a positive check number, bank id and
            // amount plus a due date, and the last row has a radif, positive amount, bank and
            // check number, and a due date. For example, a current row with check number 123456,
            // bank 3, amount 5000000 and a date, on a last row that is also complete, triggers
            // AddNew. A null check number is parsed as "0" and fails the test. Any parse error is
            // caught and shown in a message.
            try
            {
                if (this.grdListeCheck.CurrentRow.Cells["clmMablagh"].Value != null)
                {
                    if ((double.Parse(this.grdListeCheck.CurrentRow.Cells["clmShomareCheck"].Value == null ? "0" : this.grdListeCheck.CurrentRow.Cells["clmShomareCheck"].Value.ToString()) > 0)
                        && this.grdListeCheck.CurrentRow.Cells["BankId"].Value != null && this.grdListeCheck.CurrentRow.Cells["clmShomareCheck"].Value != null && this.grdListeCheck.CurrentRow.Cells["clmTarikheSarResid"].Value != null
                        && this.grdListeCheck.Rows[this.grdListeCheck.Rows.Count() - 1].Cells["clmRadif"].Value != null
                        && double.Parse(this.grdListeCheck.CurrentRow.Cells["clmMablagh"].Value.ToString()) > 0
                        && double.Parse(this.grdListeCheck.CurrentRow.Cells["BankId"].Value.ToString()) > 0)
                    {
                        if (double.Parse(this.grdListeCheck.Rows[this.grdListeCheck.Rows.Count() - 1].Cells["clmMablagh"].Value == null ? "0" : this.grdListeCheck.Rows[this.grdListeCheck.Rows.Count() - 1].Cells["clmMablagh"].Value.ToString()) > 0)
                        {
                            if (double.Parse(this.grdListeCheck.Rows[this.grdListeCheck.Rows.Count() - 1].Cells["BankId"].Value == null ? "0" : this.grdListeCheck.Rows[this.grdListeCheck.Rows.Count() - 1].Cells["BankId"].Value.ToString()) > 0)
                            {
                                if (double.Parse(this.grdListeCheck.Rows[this.grdListeCheck.Rows.Count() - 1].Cells["clmShomareCheck"].Value == null ? "0" : this.grdListeCheck.Rows[this.grdListeCheck.Rows.Count() - 1].Cells["clmShomareCheck"].Value.ToString()) > 0
                                    && this.grdListeCheck.Rows[this.grdListeCheck.Rows.Count() - 1].Cells["clmTarikheSarResid"].Value != null)
                                {
                                    this.grdListeCheck.Rows.AddNew();
                                    // Moves the current column to clmRadif and selects only that
                                    // cell on the new row.
                                    this.grdListeCheck.CurrentColumn = grdListeCheck.Columns["clmRadif"];
                                    this.grdListeCheck.ClearSelection();
                                    this.grdListeCheck.CurrentRow.Cells["clmRadif"].IsSelected = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ObvaVo.Windows.Forms.AppMessageBox.Show(exc.Message);
            }
        }

        private void cellEditDaryaft()
        {
        }

        public double JameChekeDaryafti()
        {
            try
            {
                double dblJameChek = 0;
                return dblJameChek;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Each new row starts with amount 0, account 0, and a radif equal to the row's Index.
        /// </summary>
        private void grdListeCheck_DefaultValuesNeeded(object sender, GridViewRowEventArgs e)
        {
            e.Row.Cells["clmMablagh"].Value = 0;
            e.Row.Cells["clmRadif"].Value = e.Row.Index;
            e.Row.Cells["clmJarieCheck"].Value = 0;
        }

        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            // EndEdit commits the cell being edited so its value is included in the checks below.
            this.grdListeCheck.EndEdit();
            if (!ValidateSayadRows())
                return;
            //بودن اطلاعات و کامل بودن آن قبل از خالی نذاشتن فیلد ها ساوه کردن
            foreach (GridViewRowInfo item in this.grdListeCheck.Rows)
            {
                // A row that is not the last one, with amount, check number and bank all null,
                // stops the save and selects its second cell. The last row is exempt, so a
                // trailing blank row added by AddNew does not block saving.
                if (item.Index + 1 < this.grdListeCheck.Rows.Count() && item.Cells["clmMablagh"].Value == null
                    && item.Cells["clmShomareCheck"].Value == null && item.Cells["Bankid"].Value == null)
                {
                    AppMessageBox.Show("اطلاعات مرتبط به چک را کامل کنید.", "نقصان در اطلاعات برگه چک"
                        , MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.grdListeCheck.ClearSelection();
                    item.Cells[1].IsSelected = true;
                    this.grdListeCheck.Columns[1].IsCurrent = true;
                    return;
                }
            }
            // Runs for every kind before the GozashtaneChekBeHesab checks below, so it has already
            // run if those checks return early.
            SaveAsnad();

            if (_noeChek == EnumarationAccount.NoeChek.GozashtaneChekBeHesab)
            {
                // The date mask needs at least 10 characters, for example "1402/07/15".
                if (this.mskTarikheVagozari.TextLength < 10)
                {
                    AppMessageBox.Show("تاریخ را کامل وارد کنید.", "اخطار...", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    this.mskTarikheVagozari.Focus();
                    return;
                }
                else if (this.grdListeCheck.Rows.Where(cl => cl.Cells["clmcheckid"].Value != null && cl.Cells["clmcheckid"].Value.ToString() != "0").Count() == 0)
                {
                    AppMessageBox.Show("جهت ذخیره کردن اطلاعات واد کردن حداقل یک چک الزامیست."
                            , "اخطار...", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.grdListeCheck.Focus();
                    return;
                }

                // A false result from Db.Save keeps the form open.
                if (!Db.Save(() => GozashtaneCheckBeHesab()))
                    return;

                this.Close();
                this.Dispose();
            }
            // bolExitFromOkorCancel is true only while DialogResult is being set to OK, and is
            // reset right after.
            bolExitFromOkorCancel = true;
            this.DialogResult = DialogResult.OK;

            bolExitFromOkorCancel = false;
        }
    }
}
