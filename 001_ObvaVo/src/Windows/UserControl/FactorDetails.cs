/*
 * Extends the Telerik grid into an invoice line-item editor whose columns are built in
 * InitializeComponent. Overrides steer focus toward the product code column, allow cell editing
 * only after a digit key press, keep the row-number column numbered from 1, and append an empty
 * row once the last row holds a code and a count. Two public flags coordinate the flow:
 * bolAddRowInLastOfGrid turns on the automatic empty row and disables the zero-count check in row
 * validation, while bolNextRow decides whether the current row may be left. Incomplete rows
 * trigger a Yes/No prompt offering to delete them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using System;

namespace ObvaVo.Windows.UserControl
{
    public partial class FactorDetails : RadGridView
    {
        /// <summary>
        /// Set to true when the duplicate scan in OnCellValidating throws, and to false when that
        /// scan finds no duplicate.
        /// </summary>
        bool bolExitCell;
        /// <summary>
        /// When true, an empty row is appended as soon as the last row is filled, and
        /// OnRowValidating skips its zero-count check entirely; the constructor sets it to true.
        /// </summary>
        public bool bolAddRowInLastOfGrid { get; set; }
        bool bolCurrentCellChange = false;
        /// <summary>
        /// Second stage of OnCurrentRowChanging's refusal: it is set on the first refused move, so
        /// the next attempt turns bolNextRow on while still being refused.
        /// </summary>
        bool blbackToOldRow = false;
        public FactorDetails()
        {
            InitializeComponent();


            this.AllowAutoSizeColumns = true;
            this.AutoSizeColumnsMode = Telerik.WinControls.UI.GridViewAutoSizeColumnsMode.Fill;
            this.ColumnChooserSortOrder = Telerik.WinControls.UI.RadSortOrder.None;
            CellEndEdit += FactorDetails_CellEndEdit;

            CellBeginEdit += FactorDetails_CellBeginEdit;
            // Edits open on a keystroke or F2, but FactorDetails_CellBeginEdit still cancels them
            // unless OnPreviewKeyDown saw a digit key, so F2 alone never opens an editor.
            BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditOnKeystrokeOrF2;
            // Starts the grid with one empty row so there is always a row to type into.
            this.Rows.AddNew();
            bolAddRowInLastOfGrid = true;
        }

        protected override void OnResize(EventArgs e)
        {
            // Fill mode would otherwise stretch the row-number column, so its width is reset to
            // the designer's 37 pixels before the base resize runs.
            this.Columns["clmradif"].Width = 37;
            base.OnResize(e);
        }

        private void FactorDetails_CellEndEdit(object sender, GridViewCellEventArgs e)
        {
        }

        bool bolEdit;
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // Records whether the next cell edit may begin. Because && binds tighter than ||,
            // numpad digits (Keys 96–105) count only in the product code column, while top-row
            // digits (48–57) count in any column; Return and every other key clear the flag.
            if (e.KeyCode == Keys.Return)
                bolEdit = false;
            else if (CurrentColumn.Name == "clmProductCode" && ((int)e.KeyCode >= 96 && (int)e.KeyCode <= 105)
                || ((int)e.KeyCode >= 48 && (int)e.KeyCode <= 57))
            {
                bolEdit = true;
            }
            else
                bolEdit = false;
            base.OnPreviewKeyDown(e);
        }

        private void FactorDetails_CellBeginEdit(object sender, GridViewCellCancelEventArgs e)
        {
            if (!bolEdit)
            {
                // Any edit not preceded by a digit key press is refused.
                e.Cancel = true;
            }
            else
            {
                bolEdit = true;
                // Row number and product name stay read-only even after a digit key.
                if (this.CurrentColumn.Name == "clmRadif" ||
                this.CurrentColumn.Name == "clmProductName")
                {
                    e.Cancel = true;
                }
            }
        }

        protected override void OnDefaultValuesNeeded(object sender, GridViewRowEventArgs e)
        {
            // New rows start with a zero price and a row number equal to their zero-based index;
            // the add and delete handlers later renumber rows as index + 1.
            e.Row.Cells["clmPrice"].Value = 0;
            e.Row.Cells["clmRadif"].Value = e.Row.Index;
            base.OnDefaultValuesNeeded(sender, e);
        }

        protected override void OnCellClick(object sender, GridViewCellEventArgs e)
        {
            // Clicks on the read-only row-number or product-name cells move the current column to
            // product code instead.
            if (e.Column.Name == "clmRadif" ||
                    e.Column.Name == "clmProductName")
            {
                ClearSelection();

                Columns["clmProductCode"].IsCurrent = true;
            }
            base.OnCellClick(sender, e);
        }

        protected override void OnCreateRow(object sender, GridViewCreateRowEventArgs e)
        {
            // Existing rows are renumbered 1, 2, 3 and so on before each new row is created, so a
            // three-row grid reads 1 to 3.
            int i = 1;
            foreach (GridViewRowInfo gridViewRow in this.Rows)
            {
                gridViewRow.Cells["clmradif"].Value =
                i++;
            }
            base.OnCreateRow(sender, e);
        }

        protected override void OnCurrentRowChanged(object sender, CurrentRowChangedEventArgs e)
        {
        }

        protected override void OnRowValidating(object sender, RowValidatingEventArgs e)
        {
            // Continues only when a row is given, bolNextRow is true and bolAddRowInLastOfGrid is
            // false; with the constructor's default of true, nothing below executes.
            if (!(e.Row != null && bolNextRow) || bolAddRowInLastOfGrid)
                return;
            // Blank cells count as 0. A row with a positive product code but all three quantities
            // at zero, for example code 1205 with counts 0, 0, 0, is offered for deletion.
            if (double.Parse(e.Row.Cells["clmProductCode"].Value == null ? "0" : e.Row.Cells["clmProductCode"].Value.ToString()) > 0 &&
                (double.Parse(e.Row.Cells["clmProductcount1"].Value == null ? "0" : e.Row.Cells["clmProductcount1"].Value.ToString()) == 0
            && double.Parse(e.Row.Cells["clmProductcount2"].Value == null ? "0" : this.CurrentRow.Cells["clmProductcount2"].Value.ToString()) == 0
            && double.Parse(this.CurrentRow.Cells["clmProductcount3"].Value == null ? "0" : e.Row.Cells["clmProductcount3"].Value.ToString()) == 0
            ))
            {
                if (PersianMessageBox.MessageBox.Show("تعداد در این ردیف وارد نشده است آیا آن را حذف میکنید؟", "حذف ردیف", MessageBoxButtons.YesNo,
                         MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    this.Rows.Remove(e.Row);
                    if (Rows.Count == 0 || Rows[Rows.Count - 1].Cells["clmProductCode"].Value != null)
                    {
                        if (bolAddRowInLastOfGrid)
                            Rows.AddNew();
                        // Making the row-number column current lets OnCurrentCellChanged redirect
                        // focus to the product code cell.
                        Columns["clmRadif"].IsCurrent = true;
                        CurrentRow.Cells["clmRadif"].IsSelected = true;

                    }
                }
                else
                {

                    // Declining keeps the user on the row: focus moves to the description cell,
                    // the next edit again needs a digit key, and e.Cancel blocks leaving the row.
                    CurrentRow.Cells["clmDescription"].IsSelected = true;
                    Columns["clmDescription"].IsCurrent = true;
                    Refresh();
                    this.ClearSelection();
                    bolEdit = false;
                    base.OnRowValidating(sender, e);
                    e.Cancel = true;

                    base.OnRowValidating(sender, e);
                    return;
                }
            }
            base.OnRowValidating(sender, e);
        }

        protected override void OnRowsChanging(object sender, GridViewCollectionChangingEventArgs args)
        {
            if (this.CurrentRow == null)
                return;
            // A row with no product code (blank or 0) but a positive first quantity is treated as
            // incomplete and offered for deletion before the row collection changes.
            if (double.Parse(this.CurrentRow.Cells["clmProductCode"].Value == null ? "0" : this.CurrentRow.Cells["clmProductCode"].Value.ToString()) == 0
                && double.Parse(this.CurrentRow.Cells["clmProductcount1"].Value == null ? "0" : this.CurrentRow.Cells["clmProductcount1"].Value.ToString()) > 0
                )
            {
                if (PersianMessageBox.MessageBox.Show("آیا این ردیف حذف شود؟", "حذف ردیف", MessageBoxButtons.YesNo,
                             MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    this.Rows.Remove(this.CurrentRow);
                    // An empty row is appended only when the grid is now empty or its last row
                    // already has a code, so a blank trailing row is not doubled.
                    if (Rows.Count == 0 || Rows[Rows.Count - 1].Cells["clmProductCode"].Value != null)
                    {
                        if (bolAddRowInLastOfGrid)
                            Rows.AddNew();
                    }

                }
                else
                {

                    // Refusing the deletion cancels the collection change and returns focus to the
                    // product code cell without calling the base handler.
                    args.Cancel = true;
                    this.Columns["clmProductCode"].IsCurrent = true;
                    this.CurrentRow.Cells["clmProductCode"].IsSelected = true;
                    return;
                }

            }
            base.OnRowsChanging(sender, args);
        }

        protected override void OnCurrentCellChanged(object sender, CurrentCellChangedEventArgs e)
        {
            // Precedence groups this as: grid empty, or the last row has a code and a nonzero
            // first or second quantity. For example, code 1205 with counts 3 and blank qualifies,
            // while counts 0 and 0 does not.
            if ((Rows.Count == 0 || Rows[Rows.Count - 1].Cells["clmProductCode"].Value != null
                && (Rows[Rows.Count - 1].Cells["clmProductcount1"].Value != null && Rows[Rows.Count - 1].Cells["clmProductcount1"].Value.ToString() != "0"
                || Rows[Rows.Count - 1].Cells["clmProductcount2"].Value != null && Rows[Rows.Count - 1].Cells["clmProductcount2"].Value.ToString() != "0")))
            {
                try
                {
                    // Rows are appended only to an unbound grid. Clearing bolNextRow makes the
                    // next row change go through the two-step refusal in OnCurrentRowChanging.
                    if (DataSource == null)
                    {
                        bolNextRow = false;
                        if (bolAddRowInLastOfGrid)
                            Rows.AddNew();
                    }
                }
                catch (Exception)
                {

                }
            }


            // The row-number column never keeps focus; it hands focus to product code and ignores
            // a failure to select that cell.
            if (CurrentColumn.Name == "clmRadif")
            {

                ClearSelection();



                Columns["clmProductCode"].IsCurrent = true;
                try
                {
                    CurrentRow.Cells["clmProductCode"].IsSelected = true;
                }
                catch (Exception)
                {

                }
            }

            base.OnCurrentCellChanged(sender, e);
        }

        protected override void OnCurrentRowChanging(object sender, CurrentRowChangingEventArgs e)
        {
            if (e.CurrentRow == null)
                return;
            try
            {
                bolCurrentCellChange = true;
                e.CurrentRow.IsSelected = false;
                try
                {
                    ClearSelection();
                }
                catch (Exception)
                {

                }

                // With bolNextRow false, a move is refused twice: the first attempt sets
                // blbackToOldRow, the second clears it and sets bolNextRow, and only the third
                // move succeeds.
                if (blbackToOldRow)
                {
                    blbackToOldRow = false;
                    bolNextRow = true;
                    e.Cancel = true;
                    return;
                }
                if (bolNextRow)
                {
                    if (e.NewRow == null)
                        return;
                    // An allowed move lands on the new row's product code cell and commits any
                    // pending edit.
                    CurrentColumn = Columns["clmProductCode"];
                    e.NewRow.Cells["clmProductCode"].IsSelected = true;
                    EndEdit();
                }
                else
                {
                    e.Cancel = true;
                    blbackToOldRow = true;
                }

                // A refused first attempt still reaches the base handler with Cancel set; any
                // exception in this method is swallowed.
                base.OnCurrentRowChanging(sender, e);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gates leaving the current row and the zero-count check in OnRowValidating.
        /// OnCurrentCellChanged clears it when it appends a row, and OnCurrentRowChanging sets it
        /// on the second refused move.
        /// </summary>
        public bool bolNextRow { get; set; }

        protected override void OnCellValidating(object sender, CellValidatingEventArgs e)
        {
            if (CurrentColumn == null || CurrentRow == null)
                return;
            // For edits in either the code or the serial column, counts the other rows whose
            // product code text equals the current row's; rows with blank codes are skipped.
            if (CurrentColumn.Name == "clmProductCode" || CurrentColumn.Name == "clmSerial")
            {
                int countRepeat = 0;
                int indexR = 0;
                string codeCountRepeat = null;
                try
                {
                    for (int i = 0; i < Rows.Count; i++)
                    {
                        if (Rows[i].Cells["clmProductCode"].Value != null)
                            if (CurrentRow.Index != -1 && Rows[CurrentRow.Index].Cells["clmProductCode"].Value != null)
                                if (Rows[i].Cells["clmProductCode"].Value.ToString() == Rows[CurrentRow.Index].Cells["clmProductCode"].Value.ToString())
                                {
                                    // Duplicate positions are recorded 1-based, so a code repeated
                                    // at indexes 1 and 4 gives countRepeat 2 and lists rows 2 and
                                    // 5.
                                    if (i != CurrentRow.Index)
                                    {
                                        indexR = i;
                                        countRepeat++;
                                        if (codeCountRepeat == null)
                                            codeCountRepeat = (i + 1).ToString();
                                        else
                                            codeCountRepeat = codeCountRepeat + " ، " + (i + 1).ToString();
                                    }
                                }
                    }
                    // A duplicate ends validation without calling the base method, so base
                    // validation is skipped for that cell.
                    if (countRepeat > 0)
                    {
                        bolCurrentCellChange = true;

                        return;
                    }
                    else
                        bolExitCell = false;
                }
                catch (Exception ex)
                {
                    // Any failure during the scan shows its message and also skips base
                    // validation.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    bolExitCell = true;
                    CellBeginEdit += FactorDetails_CellBeginEdit;
                    return;
                }
            }
            base.OnCellValidating(sender, e);
        }

        #region defaultevents

        /// <summary>
        /// Wired in the designer, this handler complements OnDefaultValuesNeeded: a blank
        /// description becomes an empty string and a missing product ID becomes 0.
        /// </summary>
        private void FactorDetails_DefaultValuesNeeded(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.Cells["clmDescription"].Value == null)
                e.Row.Cells["clmDescription"].Value = "";
            if (e.Row.Cells["ID"].Value == null)
                e.Row.Cells["ID"].Value = 0;
        }

        private void FactorDetails_UserAddedRow(object sender, GridViewRowEventArgs e)
        {
            // Renumbers every row from 1 after the user adds one; the delete handler below does
            // the same, so row numbers stay contiguous.
            for (var i = 0; i < this.Rows.Count; i++)
            {
                this.Rows[i].Cells["clmradif"].Value = i + 1;
            }
        }

        private void FactorDetails_UserDeletedRow(object sender, GridViewRowEventArgs e)
        {
            for (var i = 0; i < this.Rows.Count; i++)
            {
                this.Rows[i].Cells["clmradif"].Value = i + 1;
            }
        }



        private void FactorDetails_Initialized(object sender, EventArgs e)
        {
            // The discount column is hidden again once the grid finishes initializing, matching
            // its designer setting.
            Columns["clmDiscount"].IsVisible = false;
        }


        #endregion

    }
}
