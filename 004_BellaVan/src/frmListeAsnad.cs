/*
 * Shows received checks in a grid where the user ticks rows, and keeps the footer labels in step
 * with those ticks: a result date from clsCheck.Rase_Check_Date plus past, future and overall sums
 * and counts. Load builds a bank lookup column and the row highlight rule. Ticking by Space,
 * double-click or a changed clmSelect cell, and changing the mode combo, all lead to MohasebeRas,
 * which rereads every grid row each time. A search box drives the grid's custom filtering, and F2,
 * Escape and the footer buttons end the dialog through DialogResult.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using BellaVan.Classes;
namespace BellaVan
{
    public partial class frmListeAsnad : frmJaltelin
    {

        /// <summary>
        /// Baseline date passed to Rase_Check_Date and subtracted from its result to get the day
        /// count shown in lblRaseAsnad.
        /// </summary>
        private DateTime _tarikherasecheck { get; set; }
        /// <summary>
        /// Replaces the designer's clmNameBank column in Load so the grid shows bank names while
        /// the underlying field stays BankId.
        /// </summary>
        public GridViewComboBoxColumn comboColumn = new GridViewComboBoxColumn("clmNameBankData");
        /// <summary>
        /// Shared scratch list that MohasebeRas clears and refills on every call, so it only ever
        /// holds the rows of the latest calculation.
        /// </summary>
        List<TblCheck> lstChek = new List<TblCheck>();

        /// <summary>
        /// The start date must be supplied here because MohasebeRas measures every result against
        /// it.
        /// </summary>
        public frmListeAsnad(DateTime TarikheShoroeMohasebeRas)
        {
            InitializeComponent();
            this._tarikherasecheck = TarikheShoroeMohasebeRas;
         }

        /// <summary>
        /// Fill stretches the columns to the grid width; None returns to the fixed designer widths.
        /// </summary>
        private void chkTaghireSizeSoton_CheckedChanged(object sender, EventArgs e)
        {
            if (chkTaghireSizeSoton.Checked)
            {
                grdListeCheck.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.Fill;
            }
            else
            {
                grdListeCheck.AutoSizeColumnsMode = GridViewAutoSizeColumnsMode.None;
            }

        }

        private void frmListeAsnad_Load(object sender, EventArgs e)
        {
            // Setting index 0 raises SelectedIndexChanged, so a first MohasebeRas runs here,
            // before the bank column and the highlight rule exist.
            cmbNahveMOhasebeRas.SelectedIndex = 0; 

            grdListeCheck.EnableHotTracking = false;
            comboColumn.HeaderText = "نام بانک";
            comboColumn.FormatInfo = this.grdListeCheck.Columns["clmNameBank"].FormatInfo;
            comboColumn.FieldName = "BankId";
            comboColumn.DisplayMember = "BankName";
            comboColumn.ValueMember = "BankID";

            // Only banks of Type 1 are loaded; grouping on name and id removes duplicate pairs,
            // and ordering by name sorts the dropdown.
            var bnks = clsPublic.BellaVanRepositorydbmlDataContextInstance.TblBanks.Where(bType => bType.Type == 1)
                     .GroupBy(bnk => new { bnk.BankName, bnk.BankId }).OrderBy(g => g.Key.BankName).Select(g => new { g.Key.BankName, g.Key.BankId }).ToList();
            comboColumn.DataSource = bnks;
            // The column must be added before the Move below, because its Index is only meaningful
            // once it belongs to the grid.
            this.grdListeCheck.Columns.Add(comboColumn);
           
            comboColumn.Width = grdListeCheck.Columns["clmNameBank"].Width;
            // Moving to clmNameBank's index puts the lookup column in the same visual slot, and
            // the old column is then hidden rather than removed.
            grdListeCheck.Columns.Move(this.comboColumn.Index, this.grdListeCheck.Columns["clmNameBank"].Index);
            
             

            this.grdListeCheck.Columns["clmNameBank"].IsVisible = false;
             

            SetConditions();
            this.grdListeCheck.TableElement.TableHeaderHeight += 5;
            grdListeCheck.EnableHotTracking = true;
            // Filtering stays enabled with the filter row hidden, so rows are shown or hidden only
            // by grdListeCheck_CustomFiltering, driven by filterTextBox.
            grdListeCheck.ShowFilteringRow = false;
             

            grdListeCheck.EnableFiltering = true;
            grdListeCheck.EnableCustomFiltering = true;
        }
        private void chkFilter_CheckedChanged(object sender, EventArgs e)
        {
            grdListeCheck.EnableFiltering = chkFilter.Checked;
        }

        private void grdListeCheck_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Convert.ToBoolean turns a null cell into false, so an untouched row becomes ticked
            // on its first Space.
            if (e.KeyChar == (char)Keys.Space && grdListeCheck.CurrentRow != null)
            {
                grdListeCheck.CurrentRow.Cells["clmSelect"].Value = !System.Convert.ToBoolean(grdListeCheck.CurrentRow.Cells["clmSelect"].Value);
            }
             
            // Runs after every key press, not only after Space.
            MohasebeRas();
        }

        /// <summary>
        /// Recomputes the footer labels from the grid. Mode 0 of cmbNahveMOhasebeRas counts only
        /// rows with clmSelect true; any other index counts every row.
        /// </summary>
        private void MohasebeRas()
        {
            BellaVan.Classes.clsCheck ch = new BellaVan.Classes.clsCheck();
            lstChek.Clear();
            if (this.cmbNahveMOhasebeRas.SelectedIndex == 0)
            {
                foreach (GridViewRowInfo item in this.grdListeCheck.Rows.Where(clm => System.Convert.ToBoolean(clm.Cells["clmSelect"].Value)))
                {
                    // The cast to long requires clmMablagh to hold a boxed long, and the sarresid
                    // and CheckID cells must be non-null and parseable, or this throws.
                    lstChek.Add(new TblCheck()
                    {
                        Amount = (long)item.Cells["clmMablagh"].Value,
                        CheckDate = DateTime.Parse(item.Cells["clmTarikheSarResid"].Value.ToString()),
                        CheckID = long.Parse(item.Cells["clmCheckID"].Value.ToString())
                    });
                }

            }
            else
            {
                foreach (GridViewRowInfo item in this.grdListeCheck.Rows)
                {
                    lstChek.Add(new TblCheck()
                    {
                        Amount = (long)item.Cells["clmMablagh"].Value,
                        CheckDate = DateTime.Parse(item.Cells["clmTarikheSarResid"].Value.ToString()),
                        CheckID = long.Parse(item.Cells["clmCheckID"].Value.ToString())
                    });
                }

            }
            // With no rows to send, Rase_Check_Date is skipped and the label shows "0".
            if (lstChek.Count() > 0)
            {

                DateTime? rase = ch.Rase_Check_Date(_tarikherasecheck, lstChek);


                if (rase != null)
                {
                    // The day count is rase minus the baseline in days; e.g. a result 12 days
                    // after the start shows its short date and 12, and a result on or before the
                    // start shows 0.
                    this.lblRaseAsnad.Text = rase.Value.ToShortDateString()
                        + " برابر با "
                        + ((rase.Value - _tarikherasecheck).TotalDays > 0 ? (rase.Value - _tarikherasecheck).TotalDays.ToString() : "0")
                        + " روز ";
                }
                else
                {
                    this.lblRaseAsnad.Text = "0";
                }
            }
            else
            {

                this.lblRaseAsnad.Text = "0";
            }
            #region محاسبه جمع مبالغ و تعداد اسناد مربوطه
            decimal jameAsnadeAyande = 0, jameKoleAsnad = 0;
            int tedadAsnadeAyande = 0, tedadKoleAsnad = 0;
            decimal jameAsnadeGozashte = 0;
            int tedadAsnadeGozashte = 0;

            // Rows split on clmTedadRozeCheck: the text "0" counts as past, any other non-null
            // value as future, and rows with a null amount or null day cell are left out of every
            // sum and count.
            if (this.cmbNahveMOhasebeRas.SelectedIndex == 0)
            {
                // E.g. in mode 0 with ticked rows of 1,000 (days "0") and 2,500 (days "15"):
                // future is 2,500 from one item, past 1,000 from one item, overall 3,500 from two
                // items.
                jameAsnadeAyande = this.grdListeCheck.Rows
                               .Where(sm => sm.Cells["clmMablagh"].Value != null && System.Convert.ToBoolean(sm.Cells["clmSelect"].Value) && sm.Cells["clmTedadRozeCheck"].Value != null && sm.Cells["clmTedadRozeCheck"].Value.ToString() != "0")
                               .Sum(sm => long.Parse(sm.Cells["clmMablagh"].Value.ToString()));

                tedadAsnadeAyande = this.grdListeCheck.Rows.Where(sm => sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null && System.Convert.ToBoolean(sm.Cells["clmSelect"].Value) && sm.Cells["clmTedadRozeCheck"].Value.ToString() != "0").Count();


                jameAsnadeGozashte = this.grdListeCheck.Rows
                               .Where(sm => sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null && System.Convert.ToBoolean(sm.Cells["clmSelect"].Value) && sm.Cells["clmTedadRozeCheck"].Value.ToString() == "0")
                               .Sum(sm => long.Parse(sm.Cells["clmMablagh"].Value.ToString()));

                tedadAsnadeGozashte = this.grdListeCheck.Rows.Where(sm => sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null && System.Convert.ToBoolean(sm.Cells["clmSelect"].Value) && sm.Cells["clmTedadRozeCheck"].Value.ToString() == "0").Count();

                tedadKoleAsnad = this.grdListeCheck.Rows.Where(sm => sm.Cells["clmMablagh"].Value != null && System.Convert.ToBoolean(sm.Cells["clmSelect"].Value) && sm.Cells["clmTedadRozeCheck"].Value != null).Count();
                jameKoleAsnad = this.grdListeCheck.Rows
                              .Where(sm => sm.Cells["clmMablagh"].Value != null && System.Convert.ToBoolean(sm.Cells["clmSelect"].Value) && sm.Cells["clmTedadRozeCheck"].Value != null)
                              .Sum(sm => long.Parse(sm.Cells["clmMablagh"].Value.ToString()));

            }
            else
            {
                jameAsnadeGozashte = this.grdListeCheck.Rows
                               .Where(sm => sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null && sm.Cells["clmTedadRozeCheck"].Value.ToString() == "0")
                               .Sum(sm => long.Parse(sm.Cells["clmMablagh"].Value.ToString()));
                jameAsnadeAyande = this.grdListeCheck.Rows
                               .Where(sm => sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null && sm.Cells["clmTedadRozeCheck"].Value.ToString() != "0")
                               .Sum(sm => long.Parse(sm.Cells["clmMablagh"].Value.ToString()));


                tedadAsnadeAyande = this.grdListeCheck.Rows.Where(sm => sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null && sm.Cells["clmTedadRozeCheck"].Value.ToString() != "0").Count();
                tedadAsnadeGozashte = this.grdListeCheck.Rows.Where(sm => sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null && sm.Cells["clmTedadRozeCheck"].Value.ToString() == "0").Count();
                tedadKoleAsnad = this.grdListeCheck.Rows.Where(sm => sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null).Count();
                jameKoleAsnad = this.grdListeCheck.Rows
                              .Where(sm => sm.Cells["clmMablagh"].Value != null && sm.Cells["clmTedadRozeCheck"].Value != null)
                              .Sum(sm => long.Parse(sm.Cells["clmMablagh"].Value.ToString()));
            }


            #endregion

             
            // The "#,#" format renders a zero sum as an empty string, and the count suffix is
            // added only when the count is above zero.
            this.lblJameAsnadeTarikhAyande.Text = jameAsnadeAyande.ToString("#,#", clsPublic.farsi_Languege_Culture) + (tedadAsnadeAyande > 0 ? "   " + Persian_Number_To_String.GET_Number_To_PersianString(tedadAsnadeAyande.ToString()) + "فقره" : "");
            this.lblJameAsnadeTarikhGozashte.Text = jameAsnadeGozashte.ToString("#,#", clsPublic.farsi_Languege_Culture) + (tedadAsnadeGozashte > 0 ? "   " + Persian_Number_To_String.GET_Number_To_PersianString(tedadAsnadeGozashte.ToString()) + "فقره" : "");
            this.lblJameKoleAsnad.Text = jameKoleAsnad.ToString("#,#", clsPublic.farsi_Languege_Culture) + (tedadKoleAsnad > 0 ? "   " + Persian_Number_To_String.GET_Number_To_PersianString(tedadKoleAsnad.ToString()) + "فقره" : "");

        }

        private void grdListeCheck_CellDoubleClick(object sender, GridViewCellEventArgs e)
        {
            if (grdListeCheck.CurrentRow == null) return;
            // Same toggle as the Space key; a null CurrentRow exits early so nothing is changed.
            grdListeCheck.CurrentRow.Cells["clmSelect"].Value = !System.Convert.ToBoolean(this.grdListeCheck.CurrentRow.Cells["clmSelect"].Value);
            MohasebeRas();
        }
        void SetConditions()
        {
            // The rule sits on clmSelect and compares it to "true", so every ticked row gets the
            // green row and cell background.
            ConditionalFormattingObject condition1 = new ConditionalFormattingObject("Orange, applied to entire row", ConditionTypes.Equal, "true", "", true);
            condition1.RowBackColor = Color.FromArgb(207, 237, 226);
            condition1.CellBackColor =Color.FromArgb(207, 237, 226);
            this.grdListeCheck.Columns["clmSelect"].ConditionalFormattingObjectList.Add(condition1);

        }
        private void btnOpenCondFormatting_Click(object sender, EventArgs e)
        {
            // Opens Telerik's conditional formatting editor modelessly on the master template,
            // themed like the grid.
            ConditionalFormattingForm dialog = new ConditionalFormattingForm((GridViewTemplate)this.grdListeCheck.MasterTemplate, null);
            dialog.Owner = this.FindForm();
            ThemeResolutionService.ApplyThemeToControlTree(dialog, this.grdListeCheck.ThemeName);
            dialog.Show();
        }

        private void cmbNahveMOhasebeRas_SelectedIndexChanged(object sender, EventArgs e)
        {
            MohasebeRas();
        }

        private void frmListeAsnad_Shown(object sender, EventArgs e)
        {
            grdListeCheck.Focus();
        }

        private void frmListeAsnad_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // Yes saves via btnSaveJaltelin_Click, No disposes the form without setting a
                // result, and Cancel leaves the dialog open.
                DialogResult de = AppMessageBox.Show("آیا اطلاعات وارد شده مورد تایید است." + "\n"
                + "در صورت انتخاب گزینه خیر هیچ کدام از اسنادی که انتخاب کرده اید منتقل نمیشود.", "خروج", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                if (de == DialogResult.Yes)
                {
                    btnSaveJaltelin_Click(sender, null);
                }
                else if (de == DialogResult.No)
                {
                    this.Dispose();
                }
            }
            else if (e.KeyCode == Keys.F2)
            {
                btnSaveJaltelin_Click(sender, null);
            }
        }
        #region Jaltelin Region

        #region Event


        /// <summary>
        /// Setting DialogResult closes the form when it was shown with ShowDialog; the caller then
        /// reads the ticked rows from the public grid.
        /// </summary>
        private void btnSaveJaltelin_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        #endregion

        #endregion

        /// <summary>
        /// Only changes in clmSelect trigger a recalculation; edits to other columns leave the
        /// footer as it is.
        /// </summary>
        private void grdListeCheck_CellValueChanged(object sender, GridViewCellEventArgs e)
        {
            if (e.Column.Name == "clmSelect")
            {
                MohasebeRas();
            }
        }

        private void btnCancelJaltelin_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        private void frmListeAsnad_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Called for each row when the template refreshes. An empty search box makes every row
        /// visible and clears any earlier highlight.
        /// </summary>
        private void grdListeCheck_CustomFiltering(object sender, GridViewCustomFilteringEventArgs e)
        {
            if (string.IsNullOrEmpty(this.filterTextBox.Text))
            {
                e.Visible = true;
                for (int i = 0; i < this.grdListeCheck.ColumnCount; i++)
                {
                    e.Row.Cells[i].Style.Reset();
                    e.Row.InvalidateRow();
                }
                return;
            }
            // A row starts hidden and becomes visible if any cell's text contains the search text
            // ignoring case; a null cell counts as an empty string.
            e.Visible = false;
            for (int i = 0; i < this.grdListeCheck.ColumnCount; i++)
            {
                if ((e.Row.Cells[i].Value == null ? "" : e.Row.Cells[i].Value.ToString()).IndexOf(this.filterTextBox.Text, 0, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    e.Visible = true;
                    e.Row.Cells[i].Style.CustomizeFill = true;
                    e.Row.Cells[i].Style.DrawFill = true;
                    // Matching cells get a light blue fill, and non-matching cells are reset so
                    // highlights from a previous search disappear.
                    e.Row.Cells[i].Style.BackColor = Color.FromArgb(201, 252, 254);
                }
                else
                {
                    e.Row.Cells[i].Style.Reset();
                    e.Row.InvalidateRow();
                }
            }
        }

        /// <summary>
        /// Refreshing the master template reruns grdListeCheck_CustomFiltering on every row with
        /// the new text.
        /// </summary>
        private void filterTextBox_TextChanged(object sender, EventArgs e)
        {
            this.grdListeCheck.MasterTemplate.Refresh();
        }
    }
}
